/*
 * Starts a one-shot timer when an unfaved song is handed in. When the timer fires after the
 * interval, it calls Execute(360) on the application if the stored song is still unfaved. Hand and
 * Drop stop any pending timer first, so only the latest song can trigger the call.
 */
using System;
using System.Threading;
using Garbetix.Common.PluginFramework;
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Handler;

namespace AutoFavHandlerPlugin
{
    public class AutoFavHandler : IHandler
    {
        public const string Key = "AutoFav";
        Song _currentSong = Song.DefaultSong;
        TimeSpan _interval = AutoFavConfig.DefaultInterval;
        readonly Timer _timer;
        readonly IPlugin _plugin;

        public TimeSpan Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        public AutoFavHandler(IPlugin plugin)
        {
            _timer = new Timer(AutoMakeFav);
            _plugin = plugin;
        }

        public void AutoMakeFav(object state)
        {
            // Disarms the timer before acting on the stored song.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            if (_currentSong.FaveState == FaveState.UnFaved && _plugin != null)
            {
                _plugin.Application.Execute(360);
            }
        }

        #region <<IHanler>>

        public string Name
        {
            get { return Key; }
        }

        public void Hand(Song song)
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            if (song.FaveState == FaveState.UnFaved)
            {
                _currentSong = song;
                // A period of TimeSpan.Zero makes the timer fire once, _interval after this call.
                // A changed Interval takes effect only from the next Hand call.
                _timer.Change(_interval, TimeSpan.Zero);
            }
        }

        public void Drop(Song song)
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            _currentSong = Song.DefaultSong;
        }

        #endregion <<IHanler>>
    }
}
