/*
 * Holds the auto-fav interval as a TimeSpan and exposes it to the plugin framework as a string
 * setting. The value is edited in a modal ConfigForm, which writes back through ConfigSetting.
 * Update and Reset push the current interval into the plugin, which passes it on to its handler.
 */
using System;
using System.Windows.Forms;
using Garbetix.Common.PluginFramework;

namespace AutoFavHandlerPlugin
{
    public class AutoFavConfig : IConfig
    {
        public static readonly TimeSpan DefaultInterval = new TimeSpan(0, 0, 3, 0);
        TimeSpan _interval = DefaultInterval;
        ConfigForm _configForm;

        #region <<IConfig>>

        public bool Config(ref IPlugin plugin, out object config)
        {
            // Set before the dialog opens, so the caller gets the unchanged interval if the dialog
            // is cancelled.
            config = _interval;
            if (_configForm != null && !_configForm.IsDisposed)
            {
                _configForm.Close();
            }
            // The form edits this instance, so after OK, _interval already holds the new value.
            _configForm = new ConfigForm(this);
            if (_configForm.ShowDialog() == DialogResult.OK)
            {
                config = _interval;
                return true;
            }
            return false;
        }
        public object ConfigSetting
        {
            get
            {

                return _interval.ToString();
            }
            // If parsing fails, TryParse leaves _interval at TimeSpan.Zero.
            set { TimeSpan.TryParse(value.ToString(), out _interval); }
        }

        public void Update(ref IPlugin plugin, ref object config)
        {
            ConfigSetting = config;
            var radioPlugin = plugin as AutoFavHandlerPlugin;
            radioPlugin.SetInterval(_interval);
        }

        public void Reset(ref IPlugin plugin)
        {
            _interval = DefaultInterval;
            var radioPlugin = plugin as AutoFavHandlerPlugin;
            radioPlugin.SetInterval(_interval);
        }

        #endregion
    }
}
