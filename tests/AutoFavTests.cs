/*
 * Drives the auto-like handler plugin, with this class as the player: Execute records each command
 * the plugin asks for, and Choose clicks through the settings dialog from the Windows Forms Idle
 * event. The first test sets a 500 ms interval through AutoFavConfig.Update and uses timed waits
 * to check that only a song left playing for the whole interval gets command 360. The second test
 * checks what the dialog shows on opening, what Config returns when the user confirms, and that
 * Reset restores the three-minute default.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using AutoFavHandlerPlugin;
using Garbetix.Common.PluginFramework;
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Handler;
using Xunit;

namespace PluginTests
{
    public class AutoFavTests : IApplication
    {
        /// <summary>
        /// Guarded by a lock because Commands reads it on the test thread while Execute may be
        /// called from another.
        /// </summary>
        readonly List<int> _commands = new List<int>();
        /// <summary>
        /// The text the dialog's up-down control showed when it opened, recorded by Choose before
        /// it picks the new item.
        /// </summary>
        string _opened;

        void IApplication.Execute(int command)
        {
            lock (_commands)
            {
                _commands.Add(command);
            }
        }

        /// <summary>
        /// Waits the given milliseconds, then counts the commands so far; the waits in the first
        /// test add up from the last Hand call.
        /// </summary>
        int Commands(int wait)
        {
            Thread.Sleep(wait);
            lock (_commands)
            {
                return _commands.Count;
            }
        }

        [Fact]
        public void LikesAnUnlikedSongStillPlayingAfterTheInterval()
        {
            AutoFavHandlerPlugin.AutoFavHandlerPlugin plugin = new AutoFavHandlerPlugin.AutoFavHandlerPlugin();
            plugin.Application = this;
            IPlugin iplugin = plugin;
            object interval = TimeSpan.FromMilliseconds(500);
            new AutoFavConfig().Update(ref iplugin, ref interval);
            IHandler handler = ((HandlerPlugin)plugin).Handler;

            // Timing: song A starts at 0 ms and song B at about 300 ms. At about 650 ms no command
            // is expected, although A's 500 ms has passed, so B must have replaced A. B's 500 ms
            // ends near 800 ms, so one command is expected by about 1150 ms.
            handler.Hand(HostTests.Song("晴天", FaveState.UnFaved));
            Thread.Sleep(300);
            handler.Hand(HostTests.Song("七里香", FaveState.UnFaved));
            Assert.Equal(0, Commands(350));
            Assert.Equal(1, Commands(500));
            Assert.Equal(360, _commands[0]);

            // Neither an already liked song nor a song dropped straight away should be liked:
            // after all four calls the count stays at 1.
            handler.Hand(HostTests.Song("晴天", FaveState.UnFaved));
            handler.Hand(HostTests.Song("七里香", FaveState.Favorited));
            handler.Hand(HostTests.Song("晴天", FaveState.UnFaved));
            handler.Drop(HostTests.Song("晴天", FaveState.UnFaved));
            Assert.Equal(1, Commands(800));
        }

        /// <summary>
        /// Opens the dialog, picks the item and confirms it, as the user would.
        /// </summary>
        bool Choose(AutoFavConfig config, IPlugin plugin, string item, out object value)
        {
            // Declared first so that the delegate can refer to itself and unhook from Idle.
            EventHandler pick = null;
            pick = delegate
            {
                // Idle can fire before the dialog is shown, so the delegate waits for a visible
                // form. It unhooks itself at once so it acts only once.
                if (Application.OpenForms.Count == 0 || !Application.OpenForms[0].Visible)
                {
                    return;
                }
                Application.Idle -= pick;
                Form form = Application.OpenForms[0];
                DomainUpDown upDown = (DomainUpDown)form.Controls["intervalUpDown"];
                _opened = upDown.Text;
                upDown.SelectedItem = item;
                ((Button)form.Controls["buttonConfirm"]).PerformClick();
            };
            Application.Idle += pick;
            // Idle fires only while Config runs a message loop for its dialog, which is why the
            // delegate is hooked before this call.
            return config.Config(ref plugin, out value);
        }

        [Fact]
        public void DialogTakesANewIntervalAndResetGivesThreeMinutesBack()
        {
            AutoFavConfig config = new AutoFavConfig();
            IPlugin plugin = new AutoFavHandlerPlugin.AutoFavHandlerPlugin();
            AutoFavHandler handler = (AutoFavHandler)((HandlerPlugin)plugin).Handler;
            object value;

            Assert.True(Choose(config, plugin, "00:00:10", out value));
            // The dialog opens on the three-minute default.
            Assert.Equal("00:03:00", _opened);
            config.Update(ref plugin, ref value);
            Assert.Equal(TimeSpan.FromSeconds(10), handler.Interval);

            // Confirming the interval that is already set gives false, yet value still carries
            // that interval out.
            Assert.False(Choose(config, plugin, "00:00:10", out value));
            Assert.Equal("00:00:10", _opened);
            Assert.Equal(TimeSpan.FromSeconds(10), value);

            config.Reset(ref plugin);
            // After Reset, ConfigSetting reads as the text 00:03:00 and the handler is back at
            // DefaultInterval.
            Assert.Equal("00:03:00", config.ConfigSetting);
            Assert.Equal(AutoFavConfig.DefaultInterval, handler.Interval);
        }
    }
}
