/*
 * Exposes a Soso search plugin whose Search property returns a new SosoSearch on each read,
 * configured with a query URL template and a display name.
 */
using System.ComponentModel;
using Garbetix.Douban.Radio.Search;


namespace SosoSearchPlugin
{
    [DisplayName("Soso搜索")]
    [Description("Soso搜索引擎")]
    public class SosoSearchPlugin : SearchPlugin
    {
        protected override ISearch Search
        {
            get { return new SosoSearch(); }
        }
    }


    public class SosoSearch : BaseSearch
    {
        public SosoSearch()
        {
            // The URL template has a single {0} slot in the w query parameter.
            _searchUrl = "http://cgi.music.soso.com/fcgi-bin/m.q?w={0}";
            _name = "搜搜";
        }
    }
}
