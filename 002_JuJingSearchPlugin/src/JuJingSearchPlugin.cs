/*
 * Publishes the search provider as a plugin with a name and a description.
 */
using System.ComponentModel;
using Garbetix.Douban.Radio.Search;

namespace JuJingSearchPlugin
{
    [DisplayName("巨鲸搜索")]
    [Description("巨鲸搜索引擎")]
    public class JuJingSearchPlugin:SearchPlugin
    {
        protected override ISearch Search
        {
            // Each read of this property creates a new instance.
            get { return new JuJingSearch(); }
        }
    }
}
