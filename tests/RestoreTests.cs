/*
 * Tests the restore handler and its cache fetcher against a temporary Internet cache and music
 * folder, which are named through environment variables, built afresh for each test and deleted
 * afterwards. The cache holds two copies of song 42 of different sizes and one cover, s123. The
 * tests expect the larger copy to be saved and tagged from the song's fields under artist and
 * album folders. They also expect nothing to be copied for a song missing from the cache, an
 * already saved larger file to be kept, and characters that Windows forbids in names to be mapped.
 */
using System;
using System.IO;
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Handler;
using RestoreHandlerPlugin;
using Xunit;

namespace PluginTests
{
    /// <summary>
    /// Points the Internet cache and the music folder at temporary folders.
    /// </summary>
    public class RestoreTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder under a
        /// fresh GUID.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly string _cache;
        readonly string _music;

        public RestoreTests()
        {
            _cache = Path.Combine(_root, "cache");
            _music = Path.Combine(_root, "music");
            // Environment variables apply to the whole process, one reason HostTests turns off
            // parallel test runs.
            Environment.SetEnvironmentVariable("INTERNET_CACHE", _cache);
            Environment.SetEnvironmentVariable("XDG_MUSIC_DIR", _music);
            // Two copies of song 42 in different cache folders, of 1000 and 2000 bytes; the first
            // test expects the 2000-byte copy to be the one saved.
            Cache("a", "p42[1].mp3", 1000);
            Cache("b", "p42[2].mp3", 2000);
            Cache("c", "s123[1].jpg", 300);
        }

        public void Dispose()
        {
            // Deletes recursively, removing the cache and everything copied into the music folder.
            Directory.Delete(_root, true);
        }

        void Cache(string folder, string name, int length)
        {
            Directory.CreateDirectory(Path.Combine(_cache, folder));
            File.WriteAllBytes(Path.Combine(Path.Combine(_cache, folder), name), new byte[length]);
        }

        [Fact]
        public void SavesTheDroppedSongTaggedAndItsCover()
        {
            IHandler handler = ((HandlerPlugin)new RestoreHandlerPlugin.RestoreHandlerPlugin()).Handler;

            // Drop, not Hand, does the saving, since by then the cached copy is complete.
            handler.Drop(HostTests.Song("晴天", FaveState.UnFaved));

            // WithArtists and WithAlbum give the folders artist then album, and the name format
            // gives artist, a dash and the title plus .mp3.
            string album = Path.Combine(Path.Combine(_music, "周杰伦"), "叶惠美");
            string song = Path.Combine(album, "周杰伦 - 晴天.mp3");
            Assert.Equal(2000, new FileInfo(song).Length);
            MP3 tag = new MP3(album, "周杰伦 - 晴天.mp3");
            MP3Header.ReadHeader(song, ref tag);
            Assert.Equal("晴天", tag.id3Title);
            Assert.Equal("周杰伦", tag.id3Artist);
            Assert.Equal("叶惠美", tag.id3Album);
            Assert.Equal("2003", tag.id3Year);
            // The cached copy has no tag: nothing is read from it.
            MP3 untagged = new MP3(_cache, "p42[1].mp3");
            MP3Header.ReadHeader(Path.Combine(Path.Combine(_cache, "a"), "p42[1].mp3"), ref untagged);
            Assert.False(untagged.hasID3Tag);
            Assert.Null(untagged.id3Title);
            // The cover is named after the album and keeps the 300 bytes of its cached copy.
            Assert.Equal(300, new FileInfo(Path.Combine(album, "叶惠美.jpg")).Length);
        }

        [Fact]
        public void CopiesOnlyWhatItShould()
        {
            IECacheFileFetcher fetcher = new IECacheFileFetcher();
            DirOptions options = DirOptions.WithArtists | DirOptions.WithAlbum;
            Song missing = HostTests.Song("晴天", FaveState.UnFaved);
            // No cached file carries ID 7, so CopySong returns an empty string and creates no
            // music folder.
            missing.SongID = "7";
            Assert.Equal(string.Empty, fetcher.CopySong(missing, _music, "#song", true, options));
            Assert.False(Directory.Exists(_music));

            // A larger copy already saved is kept.
            string saved = Path.Combine(Path.Combine(Path.Combine(_music, "周杰伦"), "叶惠美"), "晴天.mp3");
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            File.WriteAllBytes(saved, new byte[3000]);
            // The saved 3000 bytes beat the larger cached copy of 2000, so its path is returned
            // and its bytes stay as they were.
            Assert.Equal(saved, fetcher.CopySong(HostTests.Song("晴天", FaveState.UnFaved), _music, "#song", true, options));
            Assert.Equal(new byte[3000], File.ReadAllBytes(saved));

            // Characters that Windows forbids in a name are replaced or removed.
            string name = fetcher.CopySong(HostTests.Song("a/b: c? d*", FaveState.UnFaved), _music, "#song", true, DirOptions.None);
            // Traced: / becomes +, : and ? become their full-width forms, * is dropped, and with
            // DirOptions.None the file sits directly in the music folder.
            Assert.Equal(Path.Combine(_music, "a+b： c？ d.mp3"), name);
            Assert.True(File.Exists(name));
        }
    }
}
