/*
 * Describes the Xiami search plugin to the plugin framework through its attributes, and supplies
 * the object that carries out the searches.
 */
using System;
using Garbetix.Common.PluginFramework;
using Garbetix.Douban.Radio.Search;

namespace VeryCDSearchPlugin
{
    /// <summary>
    /// 插件描述并提供搜索实现对象的创建。
    /// </summary>
    [System.ComponentModel.DisplayName("虾米搜索")]
    [Author("示例作者")]
    [Garbetix.Common.PluginFramework.Version("1.0.0.0")]
    [PluginCategory(PluginCategory.Search)]
    [System.ComponentModel.Description("虾米搜索引擎，包括歌曲搜索和专辑搜索。")]
    public class XiamiSearchPlugin : SearchPlugin
    {
        /// <summary>
        /// 创建具体的搜索实现类。
        /// </summary>
        protected override ISearch Search
        {
            // Each read of this property returns a new XiamiSearch instance instead of a shared
            // one.
            get { return new XiamiSearch(); }
        }
    }
}
