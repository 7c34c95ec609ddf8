/*
 * Device readings are tested here, from the acquisition client's thread through to the four
 * meters: speed, torque, power and energy. Continuous refresh is driven from the window's thread,
 * while a single refresh comes from the View menu. Energy builds up only between continuous
 * readings. Each meter's display precision is expected to change with the size of its value.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Acq;
using RaltaLia.Instruments.LV8540Ctrl;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.Windows.Forms;
using Xunit;

namespace LV8540Ctrl.Tests
{
    /// <summary>Readings from the device, through the acquisition client thread, on the meters.</summary>
    public class MeterTests
    {
        [Fact]
        public void J5_ARefreshedReadingShowsSpeedTorquePowerAndEnergyAndResetClearsEnergy()
        {
            using (Host host = new Host())
            {
                LV8540CtrlGraphicPanel panel = host.Form.MeterPanel;
                host.Ui(() =>
                {
                    // The setpoints are 1500 r/min and 2 N•m, with the supply started.
                    host.Form.Settings8540["Speed"].Value = 1500f;
                    host.Form.Settings8540["Torque"].Value = 2f;
                    host.Form.Settings8540["OpStatus"].Value = StartStopStatus.Start;
                });
                // Continuous refresh is switched off first, so the single refresh below is the
                // only read that gets logged.
                host.Click(1, 3);
                Assert.False(host.Ui(() => host.Item(1, 3).Checked || panel.ContRefreshButton.Checked));
                host.Device.Log.Clear();
                host.Click(1, 2);

                // The power is written after speed and torque, on the acquisition thread.
                Assert.True(Host.WaitFor(() => panel.Meter3.Value > 0));
                Assert.Equal(new object[] { "Refresh8540" }, host.Device.Log.ToArray());
                Assert.Equal(1500, panel.Meter1.Value);
                Assert.Equal(2, panel.Meter2.Value);
                // Power = 1500 r/min × 2π/60 × 2 N•m ≈ 314.16 W, which rounds to 314.2.
                Assert.Equal(314.2, Math.Round(panel.Meter3.Value, 1));
                // A single refresh adds nothing to energy; only continuous readings add to it.
                Assert.Equal(0, panel.Meter4.Value);

                // The button's OnClick is called directly. It turns continuous refresh on, and the
                // menu item's check mark follows.
                host.Ui(() => Host.Call(panel.ContRefreshButton, "OnClick", EventArgs.Empty));
                Assert.True(host.Ui(() => host.Item(1, 3).Checked));
                Assert.True(Host.WaitFor(() => host.Device.Log.Count >= 3 && panel.Meter4.Value > 0));
                // While the window thread sleeps for 1.2 s, no reads are logged, so continuous
                // polling runs from that thread's message loop.
                Assert.Equal(0, host.Ui(() => { host.Device.Log.Clear(); Thread.Sleep(1200); return host.Device.Log.Count; }));

                host.Click(1, 3);
                int sent = 0;
                host.App.TableSettingChanged += delegate { sent++; };
                // The energy meter's first context item resets energy to 0, and the table settings
                // are sent to the host once.
                host.Ui(() => panel.Meter4.ContextMenu.MenuItems[0].PerformClick());
                Assert.Equal(0, panel.Meter4.Value);
                Assert.Equal(1, sent);
            }
        }

        [Fact]
        public void EnergyAddsPowerTimesTheTimeSinceTheLastContinuousReadingAndPrecisionFollowsMagnitude()
        {
            using (Host host = new Host())
            {
                LV8540CtrlGraphicPanel panel = host.Form.MeterPanel;
                System.Reflection.FieldInfo lastTime = panel.GetType().GetField("lastTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                host.Ui(() =>
                {
                    // Even with lastTime an hour back, the first reading after continuous refresh
                    // is switched on adds about nothing.
                    lastTime.SetValue(panel, DateTime.Now.Ticks - TimeSpan.FromHours(1).Ticks);
                    panel.ContRefreshButton.Checked = true;
                    panel.SetMeterData(new[] { 1500f, 2f });
                });
                Assert.True(panel.Meter4.Value < 0.1);
                host.Ui(() =>
                {
                    lastTime.SetValue(panel, DateTime.Now.Ticks - TimeSpan.FromHours(1).Ticks);
                    panel.SetMeterData(new[] { 1500f, 2f });
                });
                // The second reading, an hour after lastTime, adds about 314.16 W × 1 h = 314.16
                // W•h.
                Assert.Equal(314.16, panel.Meter4.Value, 1);
                Assert.Equal(new[] { "#0", "#0.000", "#0.0", "#0.0" },
                    new[] { panel.Meter1.Precision, panel.Meter2.Precision, panel.Meter3.Precision, panel.Meter4.Precision });

                // For -1500 r/min and 12.5 N•m, power is about -1963.5 W. Torque then gets two
                // decimals and power none, so a larger magnitude gives fewer decimals.
                host.Ui(() => panel.SetMeterData(new[] { -1500f, 12.5f }));
                Assert.Equal(new[] { "#0.00", "#0" }, new[] { panel.Meter2.Precision, panel.Meter3.Precision });
            }
        }

        [Fact]
        public void AnEmptyOrMissingBatchIsIgnored()
        {
            using (Host host = new Host())
            {
                host.Ui(() => host.Form.MeterPanel.Meter1.Value = 42);
                // UpdateData is called off the window thread with an empty batch and then with
                // null; meter 1 must keep its 42.
                Host.Call(host.App.Module, "UpdateData", new object[] { new LVAcqData[0] });
                Host.Call(host.App.Module, "UpdateData", new object[] { null });
                Assert.Equal(42, host.Form.MeterPanel.Meter1.Value);
            }
        }
    }
}
