/*
 * Registers the auto-fav handler as a framework plugin, with AutoFavConfig as its configuration
 * type and AutoFavVersion supplying version metadata. The plugin owns a single AutoFavHandler,
 * created with the plugin itself as its reference. SetInterval is the path by which configuration
 * changes reach that handler.
 */
using System;
using System.ComponentModel;
using Garbetix.Common.PluginFramework;
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Handler;

namespace AutoFavHandlerPlugin
{
    [DisplayName("Auto Make Fav")]
    [Description("在歌曲播放指定时间后，自动将其设为\"我喜欢\"（启用或修改设置后，下一歌曲有效。）")]
    [Config(typeof (AutoFavConfig))]
    [PluginCategory(PluginCategory.Handler)]
    [Author("Plugin Author", "http://author.example/")]
    [Version(typeof(AutoFavVersion), "1.2.0.0")]
    public class AutoFavHandlerPlugin : HandlerPlugin
    {
        readonly AutoFavHandler _autoFaveHandler;
        protected override IHandler Handler
        {
            get { return _autoFaveHandler; }
        }

        public AutoFavHandlerPlugin()
        {
            _autoFaveHandler = new AutoFavHandler(this);
        }

        /// <summary>
        /// Called from AutoFavConfig.Update and Reset. The handler reads the value only when it
        /// schedules the next song.
        /// </summary>
        public void SetInterval(TimeSpan interval)
        {
            _autoFaveHandler.Interval = interval;
        }
    }

    public class AutoFavVersion : AbstractVersion
    {
        readonly string _key = "AutoFav";
        readonly string _downloadUrl = "http://downloads.example/autofav";

        public AutoFavVersion(string versionMark)
            : base(versionMark)
        {

        }
        protected override string key
        {
            get { return _key; }
        }

        protected override string downloadUrl
        {
            get { return _downloadUrl; }
        }
    }
}
