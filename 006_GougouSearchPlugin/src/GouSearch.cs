/*
 * Plugs a search engine into the host by supplying a searcher set up with a query URL template and
 * a name.
 */
using System.ComponentModel;
using Garbetix.Douban.Radio.Search;

namespace GougouSearchPlugin {
  [DisplayName("狗狗搜索")]
  [Description("狗狗搜索引擎")]
  public class GougouSearchPlugin : SearchPlugin {
    protected override ISearch Search
    {
      // Each read builds a new searcher; none is cached.
      get { return new GougouSearch(); }
    }
  }

  public class GougouSearch : BaseSearch
  {
    public GougouSearch()
    {
      _searchUrl = "http://mp3.gougou.com/search?search={0}";
      _name = "狗狗";
    }
  }

}
