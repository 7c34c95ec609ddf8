/*
 * The host's calls through IWindowsFormProxy are tested here, mostly from the test thread, while
 * Stop8540 and Close go through host.Ui to run on the window thread as the host program does. Each
 * test reads the results back from the window, from the app's stored settings and from the device
 * log of the shared acquisition server. Every test builds its own Host in a using block, so the
 * window is closed and its thread joined before the next test starts.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using RaltaLia;
using RaltaLia.Acq;
using RaltaLia.Instruments.LV8540Ctrl;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEms8540;
using Xunit;

namespace LV8540Ctrl.Tests
{
    /// <summary>The host's calls through the proxy, made from the host's own thread.</summary>
    public class HostCallTests
    {
        [Fact]
        public void J7_SetLanguageTranslatesTheOpenWindowsAndStoresTheLanguage()
        {
            using (Host host = new Host())
            {
                // The caption, the second top menu and the diagram's third control are set to "?"
                // first, so the check below shows that SetLanguage rewrote them rather than that
                // they kept their startup text.
                host.Ui(() => { host.Form.Text = "?"; host.Item(1).Text = "?"; host.Form.DiagramPanel.Controls[2].Text = "?"; });
                host.Proxy.SetLanguage("fr");
                // The culture is read on the window thread, because that is the thread whose UI
                // culture the call has to change.
                Assert.Equal("fr", host.Ui(() => CultureInfo.CurrentUICulture.Name));
                Assert.Equal("fr", host.App.Settings[LVApp.SETTING_LANGUAGE].Value);
                Assert.Equal(new[] { "Four-Quadrant Dynamometer/Power Supply", "&View", "Show Front Panel" },
                    host.Ui(() => new[] { host.Form.Text, host.Item(1).Text, host.Form.DiagramPanel.Controls[2].Text }));

                // A SetLanguage that arrives while the window is closing must not be stored: the
                // stored language is expected to stay "fr".
                host.Ui(() => host.Form.FormClosing += delegate { host.Proxy.SetLanguage("de"); });
                host.Ui(() => host.Form.Close());
                Assert.Equal("fr", host.App.Settings[LVApp.SETTING_LANGUAGE].Value);
            }
            // Clears the process-wide default UI culture so that threads started by later tests do
            // not begin in the language set here.
            CultureInfo.DefaultThreadCurrentUICulture = null;
        }

        [Fact]
        public void J8_TheDataTableListsTheVisibleMetersWithTheirUnitsAndShownValues()
        {
            using (Host host = new Host())
            {
                // These values show rounding: 1234.4 is expected back as 1234 and 1.256 as 1.26,
                // so the table holds each value as the meter shows it. Meters 3 and 4 stay at 0.
                host.Ui(() => { host.Form.MeterPanel.Meter1.Value = 1234.4; host.Form.MeterPanel.Meter2.Value = 1.256; });
                // Both strings start as null; GetTableSetting fills them through ref.
                string instrument = null, name = null;
                ArrayList setting = new ArrayList(), data = new ArrayList();
                host.Proxy.GetTableSetting(ref instrument, ref name, ref setting);
                host.Proxy.GetTableData(ref data);

                Assert.Equal("LV8540Ctrl", instrument);
                Assert.Equal("Four-Quadrant Dynamometer/Power Supply", name);
                Assert.Equal(new[] { "Speed r/min", "Torque N•m", "Power W", "Energy W•h" },
                    setting.Cast<LVRecordSetting>().Select(s => s.Description + " " + s.Units));
                // The data rows come in the same order as the setting rows, one for each meter.
                Assert.Equal(new[] { 1234f, 1.26f, 0f, 0f }, data.Cast<LVRecordData>().Select(d => d.Value));
            }
        }

        [Fact]
        public void J9_SavedSettingsComeBackAndTheStatusIsReset()
        {
            using (Host host = new Host())
            {
                LV8540CtrlSettings s = host.Form.Settings8540;
                host.Ui(() =>
                {
                    s["LdType"].Value = Function.TorqueSpeed;
                    s["Speed"].Value = 900f;
                    s["Torque"].Value = 1.5f;
                    // OpStatus Start goes into the saved settings, yet after the restore the
                    // status is expected to be Stop and the device stopped.
                    s["OpStatus"].Value = StartStopStatus.Start;
                    host.Form.Location = new Point(40, 30);
                    host.Form.Size = new Size(900, 500);
                });
                // The settings are round-tripped through BinaryFormatter as the host's save and
                // load do, so the object has to be serializable.
                MemoryStream saved = new MemoryStream();
                new BinaryFormatter().Serialize(saved, host.Proxy.GetSettings());
                // These changes are made after the save, so that the restore can be seen undoing
                // them.
                host.Ui(() => { s["LdType"].Value = Function.Speed; s["Torque"].Value = 0.5f; host.Form.Size = new Size(1000, 600); });

                saved.Position = 0;
                host.Proxy.SetSettings((IEmsSerializable)new BinaryFormatter().Deserialize(saved), "");
                // The size is polled because it may reach the window after SetSettings returns.
                Assert.True(Host.WaitFor(() => host.Ui(() => host.Form.Size) == new Size(900, 500)));
                Assert.Equal(new object[] { Function.TorqueSpeed, 900f, 1.5f, new Point(40, 30) },
                    host.Ui(() => new object[] { s.LdType, s.Speed, s.Torque, host.Form.Location }));
                Assert.Equal(StartStopStatus.Stop, s.OpStatus);
                Assert.Equal(Power.Stop, host.Device.Status);
            }
        }

        [Fact]
        public void J14_PackagesReselectTheLoadAndStop8540StopsTheSupply()
        {
            using (Host host = new Host())
            {
                LV8540CtrlSettings s = host.Form.Settings8540;
                host.Ui(() => { s["Speed"].Value = 500f; s["OpStatus"].Value = StartStopStatus.Start; });
                host.Device.Log.Clear();
                // With an empty package list and 1, the function is expected to be set back to
                // Brake and the speed setpoint to 0.
                host.Proxy.AvailablePackages(new int[0], 1);
                Assert.Contains("Set8540Function Brake", host.Device.Log.Cast<string>());
                Assert.Equal(0f, host.Device.Speed);

                // The supply is started again so that Stop8540 has something to stop.
                host.Ui(() => s["OpStatus"].Value = StartStopStatus.Start);
                host.Ui(() => host.Proxy.Stop8540());
                Assert.Equal(Power.Stop, host.Device.Status);
                // After the stop, Start (2,0) is enabled again and Stop (2,1) is disabled.
                Assert.True(host.Ui(() => host.Item(2, 0).Enabled && !host.Item(2, 1).Enabled));
            }
        }

        [Fact]
        public void J15_CloseSavesStopsClosesTheDeviceAndEndsTheThreads()
        {
            // The same checks cover both ways of closing: the proxy's Close and the first item of
            // the first menu.
            foreach (bool fromMenu in new[] { false, true })
            {
                using (Host host = new Host())
                {
                    int saved = 0;
                    host.App.StateSaved += delegate { saved++; };
                    // The client is taken before the close so that its thread can still be checked
                    // once the window is gone.
                    LVAcqClient client = Host.Field<LVAcqClient>(host.App.Module, "acqClient");
                    host.Ui(() => host.Form.Settings8540["OpStatus"].Value = StartStopStatus.Start);
                    host.Device.Log.Clear();
                    if (fromMenu)
                        host.Click(0, 0);
                    else
                        host.Ui(() => host.Proxy.Close());

                    Assert.True(host.WindowThreadEnded);
                    // The state is expected to be saved exactly once, whichever way the close was
                    // started.
                    Assert.Equal(1, saved);
                    string[] log = host.Device.Log.Cast<string>().ToArray();
                    // Close8540 must be the last device call, coming after the stop that the close
                    // sends.
                    Assert.Equal("Close8540", log.Last());
                    Assert.Contains("Set8540StartStop Stop", log);
                    Assert.False(client.IsAlive);
                    Assert.False(Host.Field<System.Windows.Forms.Timer>(host.Form, "timerPoll").Enabled);
                }
            }
        }
    }
}
