/*
 * Exposes a search plugin whose Search property supplies a BaseSearch subclass, configured in its
 * constructor with a URL template, display name and UTF-8 encoding.
 */
using Garbetix.Douban.Radio.Search;
using System.ComponentModel;

namespace VeryCDSearchPlugin
{
    [Description("电骡搜索引擎"), DisplayName("电骡搜索")]
    public class VeryCDSearchPlugin : SearchPlugin
    {
        protected override ISearch Search
        {
            // A new instance is built on every read, so separate callers never share search state.
            get { return new VeryCDSearch(); }
        }
    }

    public class VeryCDSearch : BaseSearch
    {
        public VeryCDSearch()
        {
            _searchUrl = "http://www.verycd.com/search/folders/{0}";
            _name = "电骡";
            this._encoder = "utf-8";
        }

    }
}
