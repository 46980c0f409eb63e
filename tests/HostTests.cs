/*
 * Shared helpers for the plugin tests and a test of the host's plugin listing. Output captures
 * what an action prints, and Song builds a fixed sample song whose album fields the other tests
 * expect in paths, tags and search addresses. The listing test runs the host's Main over the
 * plugin assemblies with input that only quits, then checks the numbered lines it prints.
 */
using System;
using System.IO;
using Garbetix.Douban.Radio.Assist;
using Xunit;

// The tests redirect the console and set environment variables, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PluginTests
{
    public class HostTests
    {
        /// <summary>
        /// Runs the action and returns what it printed on the console.
        /// </summary>
        public static string Output(Action action)
        {
            // The console is restored in finally, so an action that throws still leaves the
            // console writing to its usual output.
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Every song built here shares SongID 42 and cover ID s123, which match the cached file
        /// names that RestoreTests writes (p42[...].mp3 and s123[1].jpg).
        /// </summary>
        public static Song Song(string title, FaveState state)
        {
            Album album = new Album();
            album.Name = "叶惠美";
            album.ArtistString = "周杰伦";
            album.PublishDate = "2003";
            album.Mark = 8.5;
            album.CoverID = "s123";
            Song song = new Song();
            song.SongID = "42";
            song.Title = title;
            song.Album = album;
            song.FaveState = state;
            return song;
        }

        [Fact]
        public void ListsEveryLoadedPlugin()
        {
            Type[] plugins =
            {
                typeof(AutoFavHandlerPlugin.AutoFavHandlerPlugin), typeof(JuJingSearchPlugin.JuJingSearchPlugin),
                typeof(VeryCDSearchPlugin.VeryCDSearchPlugin), typeof(RestoreHandlerPlugin.RestoreHandlerPlugin),
                typeof(VeryCDSearchPlugin.XiamiSearchPlugin), typeof(GougouSearchPlugin.GougouSearchPlugin),
                typeof(SosoSearchPlugin.SosoSearchPlugin), typeof(FavFilterPlugin.FavFilterPlugin)
            };
            string[] paths = Array.ConvertAll(plugins, delegate(Type type) { return type.Assembly.Location; });
            // The only input is quit, so Main lists the plugins, drops no song because none is
            // playing, and returns after its first read.
            Console.SetIn(new StringReader("quit\n"));

            // Splitting on \n alone can leave a trailing \r on each line, which the TrimEnd calls
            // below remove.
            string[] lines = Output(delegate { RadioHost.Program.Main(paths); }).Split('\n');

            Assert.StartsWith("1. Auto Make Fav [Handler] 在歌曲播放指定时间后", lines[0]);
            // The version text matches the AbstractVersion format, the version followed by key and
            // address in brackets, so this plugin's Version attribute names a subclass.
            Assert.EndsWith("(Plugin Author (http://author.example/), 1.2.0.0 [AutoFav, http://downloads.example/autofav])", lines[0].TrimEnd());
            // A plugin with neither an Author nor a Version attribute shows a dash for each.
            Assert.Equal("2. 巨鲸搜索 [Search] 巨鲸搜索引擎 (-, -)", lines[1].TrimEnd());
            Assert.StartsWith("4. Restore Song [Handler]", lines[3]);
            Assert.Equal("5. 虾米搜索 [Search] 虾米搜索引擎，包括歌曲搜索和专辑搜索。 (示例作者, 1.0.0.0)", lines[4].TrimEnd());
            Assert.Equal("8. Only My Love [Filter] 只播放我喜欢的（启用后，下一歌曲有效。） (Sample Author, 1.0.0.0)", lines[7].TrimEnd());
        }
    }
}
