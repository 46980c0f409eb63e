// Stand-in for the radio player itself, which can't be had: it loads the plugin DLLs named on its
// command line, lists them, and plays the songs typed on standard input through them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Garbetix.Common.PluginFramework;
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Filter;
using Garbetix.Douban.Radio.Handler;
using Garbetix.Douban.Radio.Search;

namespace RadioHost
{
    public class Program : IApplication
    {
        const string PlayUsage = "play ID|TITLE|ARTIST|ALBUM|YEAR|MARK|COVERID|STATE";
        readonly List<IPlugin> _plugins = new List<IPlugin>();
        readonly List<IConfig> _configs = new List<IConfig>();
        Song _currentSong;

        [STAThread]
        public static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());
            Program host = new Program();
            foreach (string path in args)
            {
                host.Load(path);
            }
            host.List();
            string line;
            do
            {
                line = Console.ReadLine();
                line = line == null ? "quit" : line.Trim();
                try
                {
                    host.Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: {0}", e.Message);
                }
            }
            while (line != "quit");
        }

        public void Execute(int command)
        {
            Console.WriteLine("Execute {0}", command);
        }

        /// <summary>
        /// Creates every plugin class of the DLL, as the player does, with the settings class its
        /// [Config] names.
        /// </summary>
        void Load(string path)
        {
            foreach (Type type in Assembly.LoadFrom(path).GetExportedTypes())
            {
                if (type.IsAbstract || !typeof(IPlugin).IsAssignableFrom(type))
                {
                    continue;
                }
                IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
                plugin.Application = this;
                _plugins.Add(plugin);
                ConfigAttribute config = (ConfigAttribute)Find(type, typeof(ConfigAttribute));
                _configs.Add(config == null ? null : (IConfig)Activator.CreateInstance(config.ConfigType));
            }
        }

        void List()
        {
            for (int i = 0; i < _plugins.Count; i++)
            {
                Type type = _plugins[i].GetType();
                Console.WriteLine("{0}. {1} [{2}] {3} ({4}, {5})", i + 1,
                    ((DisplayNameAttribute)Find(type, typeof(DisplayNameAttribute))).DisplayName,
                    ((PluginCategoryAttribute)Find(type, typeof(PluginCategoryAttribute))).Category,
                    ((DescriptionAttribute)Find(type, typeof(DescriptionAttribute))).Description,
                    Find(type, typeof(AuthorAttribute)) ?? "-", Find(type, typeof(VersionAttribute)) ?? "-");
            }
        }

        static object Find(Type type, Type attributeType)
        {
            return Attribute.GetCustomAttribute(type, attributeType, true);
        }

        void Run(string line)
        {
            string[] words = line.Split(new char[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "play":
                    Play(ParseSong(rest));
                    break;
                case "search":
                    Search(rest.Split(' '));
                    break;
                case "config":
                case "reset":
                    Config(words[0], rest);
                    break;
                case "quit":
                    Drop();
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("Unknown command: {0}", words[0]);
                    break;
            }
        }

        static Song ParseSong(string text)
        {
            string[] fields = text.Split('|');
            if (fields.Length != 8)
            {
                throw new FormatException(PlayUsage);
            }
            Album album = new Album();
            album.ArtistString = fields[2];
            album.Name = fields[3];
            album.PublishDate = fields[4];
            album.Mark = double.Parse(fields[5], CultureInfo.InvariantCulture);
            album.CoverID = fields[6];
            Song song = new Song();
            song.SongID = fields[0];
            song.Title = fields[1];
            song.Album = album;
            song.FaveState = (FaveState)Enum.Parse(typeof(FaveState), fields[7]);
            return song;
        }

        /// <summary>
        /// Drops the song playing until now; a song that a filter rejects is skipped, any other is
        /// handed to every handler.
        /// </summary>
        void Play(Song song)
        {
            Drop();
            foreach (IPlugin plugin in _plugins)
            {
                if (plugin is FilterPlugin && ((FilterPlugin)plugin).Filter.Filter(ref song))
                {
                    Console.WriteLine("Skipped {0}", song.Title);
                    return;
                }
            }
            _currentSong = song;
            Console.WriteLine("Playing {0}", song.Title);
            foreach (IPlugin plugin in _plugins)
            {
                if (plugin is HandlerPlugin)
                {
                    ((HandlerPlugin)plugin).Handler.Hand(song);
                }
            }
        }

        void Drop()
        {
            if (_currentSong == null)
            {
                return;
            }
            foreach (IPlugin plugin in _plugins)
            {
                if (plugin is HandlerPlugin)
                {
                    ((HandlerPlugin)plugin).Handler.Drop(_currentSong);
                }
            }
            _currentSong = null;
        }

        void Search(string[] words)
        {
            SearchPlugin plugin = Plugin(words[0]) as SearchPlugin;
            if (plugin == null)
            {
                throw new ArgumentException("plugin " + words[0] + " does not search");
            }
            if (_currentSong == null)
            {
                throw new InvalidOperationException("no song is playing");
            }
            ISearch search = plugin.Search;
            string what = words.Length > 1 ? words[1] : "song";
            if (what == "song")
            {
                search.Search(_currentSong);
            }
            else if (what == "album" && search is ISearchAlbum)
            {
                ((ISearchAlbum)search).Search(_currentSong.Album);
            }
            else if (what == "artist" && search is ISearchArtist)
            {
                ((ISearchArtist)search).SearchArtist(_currentSong.Album.ArtistString);
            }
            else
            {
                throw new ArgumentException(search.Name + " cannot search by " + what);
            }
        }

        /// <summary>
        /// Shows the plugin's dialog and applies a confirmed value, or resets it.
        /// </summary>
        void Config(string command, string number)
        {
            IPlugin plugin = Plugin(number);
            IConfig config = _configs[_plugins.IndexOf(plugin)];
            if (config == null)
            {
                throw new ArgumentException("plugin " + number + " has no settings");
            }
            object value;
            if (command == "reset")
            {
                config.Reset(ref plugin);
            }
            else if (config.Config(ref plugin, out value))
            {
                config.Update(ref plugin, ref value);
            }
            Console.WriteLine("Setting {0}", config.ConfigSetting);
        }

        IPlugin Plugin(string number)
        {
            int n;
            if (!int.TryParse(number, out n) || n < 1 || n > _plugins.Count)
            {
                throw new ArgumentException("no plugin " + number);
            }
            return _plugins[n - 1];
        }
    }
}
