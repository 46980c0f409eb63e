/*
 * Sets up a search provider when constructed, giving it a query URL template, a display name and a
 * text encoding.
 */
namespace JuJingSearchPlugin
{
    public class JuJingSearch:Garbetix.Douban.Radio.Search.BaseSearch
    {
        public JuJingSearch()
        {
            _searchUrl = "http://www.top100.cn/search/index.aspx?keyword={0}";
            _name = "巨鲸";
            _encoder = "utf-8";
        }
    }
}
