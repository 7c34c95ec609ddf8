// Stand-in for the maker's fork of the WeifenLuo docking library: a DockPanel is a plain panel,
// DockContent.Show(panel, state) embeds the content docked by its state; skins and gradients are
// property bags.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    [Flags]
    public enum DockAreas
    {
        Float = 1, DockLeft = 2, DockRight = 4, DockTop = 8, DockBottom = 16, Document = 32
    }

    public enum DockState
    {
        Unknown, Float, DockTop, DockLeft, DockBottom, DockRight, Document, Hidden
    }

    public enum DocumentStyle { DockingMdi, DockingWindow, DockingSdi, SystemMdi }

    public class TabGradient
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public Color TextColor { get; set; }
        public LinearGradientMode LinearGradientMode { get; set; }
    }

    public class DockPanelGradient
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }

    public class AutoHideStripSkin
    {
        public DockPanelGradient DockStripGradient { get; set; }
        public TabGradient TabGradient { get; set; }
    }

    public class DockPaneStripGradient
    {
        public TabGradient ActiveTabGradient { get; set; }
        public DockPanelGradient DockStripGradient { get; set; }
        public TabGradient InactiveTabGradient { get; set; }
    }

    public class DockPaneStripToolWindowGradient : DockPaneStripGradient
    {
        public TabGradient ActiveCaptionGradient { get; set; }
        public TabGradient InactiveCaptionGradient { get; set; }
    }

    public class DockPaneStripSkin
    {
        public DockPaneStripGradient DocumentGradient { get; set; }
        public DockPaneStripToolWindowGradient ToolWindowGradient { get; set; }
    }

    public class DockPanelSkin
    {
        public AutoHideStripSkin AutoHideStripSkin { get; set; }
        public DockPaneStripSkin DockPaneStripSkin { get; set; }
    }

    /// <summary>
    /// These properties only store values; the real DockPanel uses them to lay out and paint its
    /// panes.
    /// </summary>
    public class DockPanel : Panel
    {
        public DockContent ActiveAutoHideContent { get; set; }
        public Color DockBackColor { get; set; }
        public double DockLeftPortion { get; set; }
        public double DockRightPortion { get; set; }
        public bool DockTabStatusDocument { get; set; }
        public bool DockTabStatusToolWindow { get; set; }
        public DocumentStyle DocumentStyle { get; set; }
        public DockPanelSkin Skin { get; set; }
    }

    public class DockContent : LVForm
    {
        private DockState dockState = DockState.Unknown;
        private bool isHidden = true;

        public DockAreas DockAreas { get; set; }

        public event EventHandler DockStateChanged;

        public DockState DockState
        {
            get { return dockState; }
        }

        public bool IsHidden
        {
            get { return isHidden; }
        }

        /// <summary>Embeds the content in the panel, docked by the state.</summary>
        public void Show(DockPanel dockPanel, DockState state)
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            // The real DockPanel Suite builds panes and tabs, floats a window for Float and
            // rejects a state outside DockAreas; this stub only adds the form as a docked child,
            // and Float, Document and Hidden all fill the panel.
            switch (state)
            {
                case DockState.DockLeft: Dock = DockStyle.Left; break;
                case DockState.DockRight: Dock = DockStyle.Right; break;
                case DockState.DockTop: Dock = DockStyle.Top; break;
                case DockState.DockBottom: Dock = DockStyle.Bottom; break;
                default: Dock = DockStyle.Fill; break;
            }
            dockPanel.Controls.Add(this);
            Show();
            if (dockState != state)
            {
                dockState = state;
                DockStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            isHidden = !value;
            base.SetVisibleCore(value);
        }
    }
}
