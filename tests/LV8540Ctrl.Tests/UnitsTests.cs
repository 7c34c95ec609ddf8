/*
 * Checks that torque and power meters, and the settings panel, convert their values when the unit
 * choice changes, either from a host call or from the configuration dialog. Each test builds its
 * own Host and disposes it. The helpers read meter values and unit labels back for comparison. In
 * these tests, choice 0 gives N•m and W, 1 switches only power to hp, 2 switches only torque to
 * lbf•in, and 3 switches both.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RaltaLia.Instruments.LV8540Ctrl;
using Xunit;

namespace LV8540Ctrl.Tests
{
    /// <summary>Units from the host and from Tools > Configuration.</summary>
    public class UnitsTests
    {
        /// <summary>
        /// Rounds to three decimals so that conversion noise does not break exact comparisons, such
        /// as 746 W becoming 1 hp.
        /// </summary>
        private static double[] Shown(Host host)
        {
            return new[] { Math.Round(host.Form.MeterPanel.Meter2.Value, 3), Math.Round(host.Form.MeterPanel.Meter3.Value, 3) };
        }

        /// <summary>
        /// Reads the unit labels through host.Ui, so the controls are read on their UI thread.
        /// </summary>
        private static string[] Units(Host host)
        {
            return host.Ui(() => new[] { host.Form.MeterPanel.Meter2, host.Form.MeterPanel.Meter3 }.Select(m => m.Modes.CurrentUnits.CurrentSingleUnit).ToArray());
        }

        [Fact]
        public void J6_TheHostAndTheConfigurationDialogSwitchTorqueAndPowerUnits()
        {
            using (Host host = new Host())
            {
                host.Ui(() => { host.Form.MeterPanel.Meter2.Value = 10; host.Form.MeterPanel.Meter3.Value = 746; });
                // Clears the device log so that the final check sees only commands sent after this
                // point.
                host.Device.Log.Clear();
                // Choice 3 shows 10 N•m as 88.5 lbf•in and 746 W as 1 hp.
                host.Proxy.UnitsChanged(3);
                Assert.Equal(new[] { 88.5, 1 }, Shown(host));
                Assert.Equal(new[] { "lbf•in", "hp" }, Units(host));

                host.ClickAsync(3, 0);
                // The dialog must open with radio 3 already checked, matching the host's choice,
                // before Apply switches back to choice 0.
                Assert.True(host.CloseModal("LV8540CtrlConfigurationForm", f =>
                {
                    RadioButton[] radios = f.Controls.OfType<GroupBox>().Single().Controls.OfType<RadioButton>().ToArray();
                    bool threeWasSelected = radios[3].Checked;
                    radios[0].Checked = true;
                    f.Controls.OfType<Button>().First(b => b.Name == "buttonApply").PerformClick();
                    return threeWasSelected;
                }));
                Assert.Equal(new[] { 10.0, 746 }, Shown(host));
                Assert.Equal(new[] { "N•m", "W" }, Units(host));
                // A change of units must not send speed or torque setpoints to the device.
                Assert.DoesNotContain(host.Device.Log.Cast<string>(), c => c.StartsWith("Set8540Speed") || c.StartsWith("Set8540Torque"));
            }
        }

        [Fact]
        public void OnlyTheQuantityWhoseUnitsSwitchIsConverted()
        {
            using (Host host = new Host())
            {
                host.Ui(() => { host.Form.MeterPanel.Meter2.Value = 10; host.Form.MeterPanel.Meter3.Value = 746; });
                // Each call only converts the quantity whose unit changes, so the earlier 88.5
                // lbf•in stays when power returns to W.
                host.Proxy.UnitsChanged(1);
                Assert.Equal(new[] { 10.0, 1 }, Shown(host));
                host.Proxy.UnitsChanged(3);
                Assert.Equal(new[] { 88.5, 1 }, Shown(host));
                host.Proxy.UnitsChanged(2);
                Assert.Equal(new[] { 88.5, 746 }, Shown(host));
                Assert.Equal(new[] { "lbf•in", "W" }, Units(host));
            }
        }

        [Fact]
        public void TheSettingsPanelRoundsItsConversionsBothWays()
        {
            using (Host host = new Host())
            {
                SettingPanel panel = host.Form.SettingsPanel;
                host.Ui(() => panel.UnitsChanged(2, true));
                // Choice 2 converts 1.234 N•m to 10.92 lbf•in and 100 degrees to 212.
                Assert.Equal(10.92f, (float)Host.Call(panel, "ConvertTorque", 1.234f));
                Assert.Equal(212f, (float)Host.Call(panel, "ConvertTemperature", 100f));
                host.Ui(() => panel.UnitsChanged(0, true));
                // The reverse conversion must round back to 10 N•m and 100 degrees.
                Assert.Equal(10f, (float)Host.Call(panel, "ConvertTorque", 88.5f));
                Assert.Equal(100f, (float)Host.Call(panel, "ConvertTemperature", 212f));
            }
        }
    }
}
