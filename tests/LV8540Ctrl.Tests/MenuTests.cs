/*
 * These tests cover the View, Options, Help and friction menus and the front panel, through Host's
 * index paths of top menu and then item. A submenu is opened before its checked state is read,
 * because that state is expected to be refreshed when the submenu pops up. Items that show a
 * message box are clicked with ClickAsync, because the box is modal, and CloseMessageBox reads the
 * box and closes it.
 */
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace LV8540Ctrl.Tests
{
    public class MenuTests
    {
        [Fact]
        public void J10_ShowFrontPanelOpensTheFrontPanelAndClosingHidesIt()
        {
            using (Host host = new Host())
            {
                // The diagram panel is expected to hold exactly one button.
                Button show = host.Ui(() => host.Form.DiagramPanel.Controls.OfType<Button>().Single());
                host.Ui(() => show.PerformClick());
                Assert.True(host.Ui(() => host.Form.FrontPanel.Visible && host.Form.FrontPanel.TopMost && host.Form.FrontPanel.Picture != null));
                Assert.Equal("Front Panel", host.Ui(() => host.Form.FrontPanel.Text));

                host.Ui(() => host.Form.FrontPanel.Close());
                // Closing by the user only hides the front panel; the form is not disposed, so the
                // next click shows the same one.
                Assert.False(host.Ui(() => host.Form.FrontPanel.Visible || host.Form.FrontPanel.IsDisposed));
                host.Ui(() => show.PerformClick());
                Assert.True(host.Ui(() => host.Form.FrontPanel.Visible));

                // A close for application exit must go through with Cancel still false, so the
                // front panel cannot hold up shutdown.
                FormClosingEventArgs exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
                host.Ui(() => Host.Call(host.Form.FrontPanel, "OnFormClosing", exit));
                Assert.False(exit.Cancel);
            }
        }

        [Fact]
        public void J11_ViewSettingsHidesAndShowsTheSettingsPanel()
        {
            using (Host host = new Host())
            {
                host.Open(1);
                host.Click(1, 0);
                Assert.True(host.Ui(() => host.Form.SettingsPanel.IsHidden));

                host.Open(1);
                // The Settings item's check mark is read after the popup, which brings it up to
                // date with the hidden panel.
                Assert.False(host.Ui(() => host.Item(1, 0).Checked));
                host.Click(1, 0);
                Assert.False(host.Ui(() => host.Form.SettingsPanel.IsHidden));
                host.Open(1);
                Assert.True(host.Ui(() => host.Item(1, 0).Checked));

                DockPanel dockPanel = Host.Field<DockPanel>(host.Form, "dockPanel");
                host.Ui(() => host.Form.SettingsPanel.Show(dockPanel, DockState.DockLeft));
                // Docking the settings panel on the left gives a left portion of 230.
                Assert.Equal(230, dockPanel.DockLeftPortion);
            }
        }

        [Fact]
        public void J12_HelpContentsSaysHelpIsUnavailable()
        {
            using (Host host = new Host())
            {
                // ClickAsync is used because a synchronous Click would block until the modal box
                // closed.
                host.ClickAsync(4, 0);
                Assert.Equal(new[] { "Help", "Help is not available for this instrument." }, host.CloseMessageBox());
            }
        }

        [Fact]
        public void J13_CopyDefaultFrictionAsksItsQuestionAndQcModeAddsTheOverwriteItem()
        {
            using (Host host = new Host())
            {
                // In normal mode the menu has four items; QC mode adds a fifth at index 4.
                Assert.Equal(4, host.Ui(() => host.Item(3).MenuItems.Count));
                host.ClickAsync(3, 3);
                Assert.Equal("Replace the friction compensation table with the default one?", host.CloseMessageBox()[1]);
            }
            using (Host host = new Host(qc: true))
            {
                Assert.Equal("[QC]:Overwrite default friction compensation table", host.Ui(() => host.Item(3, 4).Text));
                host.ClickAsync(3, 4);
                Assert.Equal("Overwrite the default friction compensation table with the current one?", host.CloseMessageBox()[1]);
            }
        }
    }
}
