/*
 * Registers the favorite-state filter as a filter-category plugin with display metadata, exposing
 * it through the overridden Filter property.
 */
using Garbetix.Common.PluginFramework;
using System.ComponentModel;
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Filter;

namespace FavFilterPlugin
{
    [DisplayName("Only My Love")]
    [AuthorAttribute("Sample Author")]
    [VersionAttribute("1.0.0.0")]
    [PluginCategoryAttribute(PluginCategory.Filter)]
    [Description("只播放我喜欢的（启用后，下一歌曲有效。）")]
    public class FavFilterPlugin:FilterPlugin
    {
        /// <summary>
        /// Created once per plugin instance, so every read of Filter returns this same object.
        /// </summary>
        private FavFilter _filter = new FavFilter();
        protected override IFilter Filter
        {
            get
            {
                return _filter;
            }
        }
    }
}
