/*
 * The 8540's function, setpoints and start/stop are tested here, through the settings grid's
 * property descriptors, the grid's own view, the knob, the menus and the start/stop button. Each
 * test checks the calls that reach the device, the rows the grid shows for the current function,
 * and the enabled state of the menu items. One test uses LV8540CtrlSettings without a host.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RaltaLia.Instruments.LV8540Ctrl;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVEmsCommon.LVEms8540;
using RaltaLia.Windows.Forms;
using Xunit;

namespace LV8540Ctrl.Tests
{
    /// <summary>Function, setpoints and start/stop, through the settings grid and the window.</summary>
    public class SettingsTests
    {
        /// <summary>Edits a setting as the settings grid does.</summary>
        private static void Edit(Host host, string name, string text)
        {
            // The edit goes through TypeDescriptor and the property's converter, as the grid does.
            // Conversion and range checks therefore run, and a refused value throws to the caller.
            host.Ui(() =>
            {
                PropertyDescriptor p = TypeDescriptor.GetProperties(host.Form.Settings8540)[name];
                p.SetValue(host.Form.Settings8540, p.Converter.ConvertFromString(text));
            });
        }

        private static string[] GridRows(Host host)
        {
            // Lists the property names the grid would show; the set changes with the chosen
            // function.
            return host.Ui(() => TypeDescriptor.GetProperties(host.Form.Settings8540).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray());
        }

        [Fact]
        public void J2_AFunctionChosenInTheGridIsWrittenResetsItsSetpointAndStopsTheSupply()
        {
            using (Host host = new Host())
            {
                LV8540CtrlSettings s = host.Form.Settings8540;
                host.Ui(() => { s["Torque"].Value = 2f; s["OpStatus"].Value = StartStopStatus.Start; });
                // Choosing Speed is expected to write the function, reset the torque setpoint to 0
                // and stop the supply.
                Edit(host, "LdType", "Speed");

                Assert.Equal(Function.Speed, host.Device.Function);
                Assert.Equal(0f, host.Device.Torque);
                Assert.Equal(Power.Stop, host.Device.Status);
                // With the Speed function, the grid shows Torque rather than Speed as the setpoint
                // row.
                Assert.Equal(new[] { "LdType", "Torque", "OpStatus" }, GridRows(host));
                Assert.True(host.Ui(() => host.Item(2, 0).Enabled && !host.Item(2, 1).Enabled));
                Assert.Equal("Speed (r/min)", host.Ui(() => host.Form.MeterPanel.Controls.OfType<LVGroupBox>().First(g => g.Name == "knobGroupBox").Text));

                Edit(host, "LdType", "TorqueSpeed");
                Assert.Equal(new[] { "LdType", "Speed", "OpStatus" }, GridRows(host));
            }
        }

        [Fact]
        public void LdTypeStepsPastAFunctionNotAllowedAndWrapsAtTheEnd()
        {
            // No host is needed here. Setting a function that is not allowed gives the next one,
            // so Torque becomes Brake, and ExtPowerCtrl wraps round to Speed.
            LV8540CtrlSettings s = new LV8540CtrlSettings();
            s.LdType = Function.Torque;
            Assert.Equal(Function.Brake, s.LdType);
            s.LdType = Function.ExtPowerCtrl;
            Assert.Equal(Function.Speed, s.LdType);
        }

        [Fact]
        public void J3_SetpointsTypedSteppedOrTurnedWithTheKnobReachTheDevice()
        {
            using (Host host = new Host())
            {
                Edit(host, "Speed", "1200");
                Assert.Equal(1200f, host.Device.Speed);

                PropertyGrid grid = host.Ui(() => host.Form.SettingsPanel.Controls.OfType<PropertyGrid>().Single());
                host.Ui(() =>
                {
                    // Climbs to the root grid item, then takes Speed from two levels below it
                    // (categories, then properties).
                    GridItem root = grid.SelectedGridItem;
                    while (root.Parent != null)
                        root = root.Parent;
                    grid.SelectedGridItem = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).First(i => i.PropertyDescriptor.Name == "Speed");
                    Control view = grid.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Single(c => c.GetType().Name == "PropertyGridView");
                    // 0x020A is WM_MOUSEWHEEL, and 120 in the high word is one notch up. Two
                    // notches add 1 each, so 1200 becomes 1202.
                    for (int notch = 0; notch < 2; notch++)
                        Host.Call(view, "WndProc", Message.Create(view.Handle, 0x020A, new IntPtr(120 << 16), IntPtr.Zero));
                });
                Assert.Equal(1202f, host.Device.Speed);
                // The selection stays on the Speed row after the wheel.
                Assert.Equal("Speed", host.Ui(() => grid.SelectedGridItem.PropertyDescriptor.Name));

                Edit(host, "LdType", "Speed");
                Edit(host, "Torque", "2.5");
                Assert.Equal(2.5f, host.Device.Torque);
                LVKnobBtn knob = host.Ui(() => host.Form.MeterPanel.Controls.OfType<LVGroupBox>().SelectMany(g => g.Controls.OfType<LVKnobBtn>()).Single());
                // The knob is set to 25 without an event, and Up steps it to 26. As a percent of
                // 1800 r/min that is 26 × 1800 / 100 = 468 r/min.
                host.Ui(() => { knob.SetValueNoEvent(25f); Host.Call(knob, "OnKeyDown", new KeyEventArgs(Keys.Up)); });
                Assert.Equal(26f * 1800f / 100f, host.Device.Speed, 3);
            }
        }

        [Fact]
        public void AValueOutOfRangeOrAnEmptyFieldIsRefusedAndTheOldValueStays()
        {
            using (Host host = new Host())
            {
                Edit(host, "Speed", "1500");
                host.Device.Log.Clear();
                // 1800.5 is above the top of the range and -1 is below 0; both are refused, as is
                // an empty field, without any device call.
                Assert.ThrowsAny<Exception>(() => Edit(host, "Speed", "1800.5"));
                Assert.ThrowsAny<Exception>(() => Edit(host, "Speed", "-1"));
                Assert.ThrowsAny<Exception>(() => Edit(host, "Speed", ""));
                Assert.Equal(1500f, host.Form.Settings8540.Speed);
                Assert.Empty(host.Device.Log);
            }
        }

        [Fact]
        public void J4_OptionsMenuStartStopButtonAndStatusStartAndStopTheSupply()
        {
            using (Host host = new Host())
            {
                // Start from the Options menu is expected to start the supply and turn continuous
                // refresh on, after which reads begin.
                host.Click(2, 0);
                Assert.Equal(Power.Start, host.Device.Status);
                Assert.True(host.Ui(() => !host.Item(2, 0).Enabled && host.Item(2, 1).Enabled && host.Item(1, 3).Checked));
                Assert.True(Host.WaitFor(() => host.Device.Log.Contains("Refresh8540")));
                host.Click(2, 1);
                Assert.Equal(Power.Stop, host.Device.Status);
                Assert.True(host.Ui(() => host.Item(2, 0).Enabled && !host.Item(2, 1).Enabled));

                // The meter panel holds one LVButton, which toggles between start and stop.
                Button startStop = host.Ui(() => host.Form.MeterPanel.Controls.OfType<LVButton>().Single());
                host.Ui(() => startStop.PerformClick());
                Assert.Equal(Power.Start, host.Device.Status);
                host.Ui(() => startStop.PerformClick());
                Assert.Equal(Power.Stop, host.Device.Status);

                Edit(host, "OpStatus", "Start");
                Assert.Equal(Power.Start, host.Device.Status);
            }
        }
    }
}
