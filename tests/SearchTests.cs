/*
 * Checks the address each search plugin sends to the browser by capturing what Browse prints, and
 * checks the filter that keeps only liked songs. Browsed builds the sample song and calls the
 * song, album or artist search that the caller names. The expected addresses carry the text
 * URL-encoded in UTF-8 for three sites and in GB2312 for the other two.
 */
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Filter;
using Garbetix.Douban.Radio.Search;
using Xunit;

namespace PluginTests
{
    public class SearchTests
    {
        /// <summary>
        /// The casts throw if the plugin's search lacks that interface; only the Xiami plugin is
        /// asked for album and artist.
        /// </summary>
        static string Browsed(SearchPlugin plugin, string what)
        {
            Song song = HostTests.Song("晴天", FaveState.UnFaved);
            ISearch search = plugin.Search;
            // Trim removes the line end that WriteLine adds.
            return HostTests.Output(delegate
            {
                if (what == "album")
                {
                    ((ISearchAlbum)search).Search(song.Album);
                }
                else if (what == "artist")
                {
                    ((ISearchArtist)search).SearchArtist(song.Album.ArtistString);
                }
                else
                {
                    search.Search(song);
                }
            }).Trim();
        }

        [Fact]
        public void SendsTheBrowserToEachSearchAddress()
        {
            // 晴天 in UTF-8 and in GB2312.
            Assert.Equal("Browse http://www.top100.cn/search/index.aspx?keyword=%e6%99%b4%e5%a4%a9",
                Browsed(new JuJingSearchPlugin.JuJingSearchPlugin(), "song"));
            Assert.Equal("Browse http://www.verycd.com/search/folders/%e6%99%b4%e5%a4%a9",
                Browsed(new VeryCDSearchPlugin.VeryCDSearchPlugin(), "song"));
            Assert.Equal("Browse http://www.xiami.com/search/song/?key=%e6%99%b4%e5%a4%a9",
                Browsed(new VeryCDSearchPlugin.XiamiSearchPlugin(), "song"));
            Assert.Equal("Browse http://mp3.gougou.com/search?search=%c7%e7%cc%ec",
                Browsed(new GougouSearchPlugin.GougouSearchPlugin(), "song"));
            Assert.Equal("Browse http://cgi.music.soso.com/fcgi-bin/m.q?w=%c7%e7%cc%ec",
                Browsed(new SosoSearchPlugin.SosoSearchPlugin(), "song"));
        }

        [Fact]
        public void XiamiSearchesTheAlbumAndTheArtist()
        {
            // The album name and ArtistString of the sample song, each URL-encoded in UTF-8.
            Assert.Equal("Browse http://www.xiami.com/search/find?album=%e5%8f%b6%e6%83%a0%e7%be%8e",
                Browsed(new VeryCDSearchPlugin.XiamiSearchPlugin(), "album"));
            Assert.Equal("Browse http://www.xiami.com/search/find?artist=%e5%91%a8%e6%9d%b0%e4%bc%a6",
                Browsed(new VeryCDSearchPlugin.XiamiSearchPlugin(), "artist"));
        }

        [Fact]
        public void FiltersOutEverySongButALikedOne()
        {
            IFilter filter = ((FilterPlugin)new FavFilterPlugin.FavFilterPlugin()).Filter;
            Song liked = HostTests.Song("晴天", FaveState.Favorited);
            Song unliked = HostTests.Song("七里香", FaveState.UnFaved);
            Song unset = Song.DefaultSong;

            // Filter returns true to skip, so the liked song plays, while the unliked one and
            // DefaultSong, whose state is left at zero, are both skipped.
            Assert.False(filter.Filter(ref liked));
            Assert.True(filter.Filter(ref unliked));
            Assert.True(filter.Filter(ref unset));
        }
    }
}
