/*
 * The factory, the module and the host's first start are tested here, along with the calls the
 * device receives at startup.
 */
using System;
using System.Linq;
using RaltaLia;
using Xunit;

namespace LV8540Ctrl.Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_HostStartsTheAppAndTheDeviceGetsItsFirstSettings()
        {
            // The factory throws for a type it does not serve.
            Assert.Throws<Exception>(() => new RaltaLia.Instruments.LV8540Ctrl.LV8540CtrlFactory().CreateInstance(typeof(IComparable), null));
            // A module built and disposed without being started must not throw.
            new RaltaLia.Instruments.LV8540Ctrl.LV8540CtrlModule(IntPtr.Zero, null, 1).Dispose();
            using (Host host = new Host())
            {
                Assert.NotNull(host.Proxy);
                Assert.True(host.Ui(() => host.Form.Visible && host.Form.MeterPanel.Visible && host.Form.DiagramPanel.Visible && !host.Form.SettingsPanel.IsHidden));
                string[] expected = { "Start8540", "Set8540Function Brake", "Set8540StartStop", "Set8540Speed 0", "Set8540Torque 0" };
                // The expected calls must appear in this order, with any other calls between them
                // allowed; each is matched by its prefix.
                int at = 0;
                foreach (string call in host.Device.Log)
                    if (at < expected.Length && call.StartsWith(expected[at]))
                        at++;
                Assert.Equal(expected.Length, at);
                Assert.True(host.Ui(() => Host.Field<System.Windows.Forms.Timer>(host.Form, "timerPoll").Enabled));
                Assert.True(Host.Field<RaltaLia.Acq.LVAcqClient>(host.App.Module, "acqClient").IsAlive);
            }
        }
    }
}
