// Stand-in for the radio player's SDK (Garbetix.Douban.Radio.Handler, .Filter and .Search): the
// three kinds of plugin and the interfaces the player calls on them.
using System.Text;
using System.Web;
using Garbetix.Common.PluginFramework;
using Garbetix.Douban.Radio.Assist;

namespace Garbetix.Douban.Radio.Handler
{
    /// <summary>
    /// Hand is called when a song starts, Drop when it ends.
    /// </summary>
    public interface IHandler
    {
        string Name { get; }
        void Hand(Song song);
        void Drop(Song song);
    }

    [PluginCategory(PluginCategory.Handler)]
    public abstract class HandlerPlugin : IPlugin
    {
        public IApplication Application { get; set; }
        protected internal abstract IHandler Handler { get; }
    }
}

namespace Garbetix.Douban.Radio.Filter
{
    /// <summary>
    /// Filter returns true when the song is to be skipped.
    /// </summary>
    public interface IFilter
    {
        string Name { get; }
        bool Filter(ref Song song);
    }

    [PluginCategory(PluginCategory.Filter)]
    public abstract class FilterPlugin : IPlugin
    {
        public IApplication Application { get; set; }
        protected internal abstract IFilter Filter { get; }
    }
}

namespace Garbetix.Douban.Radio.Search
{
    public interface ISearch
    {
        string Name { get; }
        void Search(Song song);
    }

    public interface ISearchAlbum
    {
        void Search(Album album);
    }

    public interface ISearchArtist
    {
        void SearchArtist(string artist);
    }

    /// <summary>
    /// Searches for the song's title: {0} of _searchUrl takes the title URL-encoded in the encoding
    /// named by _encoder.
    /// </summary>
    public abstract class BaseSearch : ISearch
    {
        protected string _searchUrl;
        protected string _name;
        protected string _encoder = "gb2312";

        public string Name
        {
            get { return _name; }
        }

        public void Search(Song song)
        {
            string url = string.Format(_searchUrl, HttpUtility.UrlEncode(song.Title, Encoding.GetEncoding(_encoder)));
            RadioUtility.Browse(url);
        }
    }

    [PluginCategory(PluginCategory.Search)]
    public abstract class SearchPlugin : IPlugin
    {
        public IApplication Application { get; set; }
        protected internal abstract ISearch Search { get; }
    }
}
