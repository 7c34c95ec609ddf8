// Stand-in for the maker's knob control (RaltaLia.Windows.Forms): a drawn dial from MinValue to
// MaxValue that raises ValueChanged when the user turns it with the wheel, the arrow keys or a drag.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    public class KnobButtonEventArgs : EventArgs
    {
        public KnobButtonEventArgs(float value)
        {
            Value = value;
        }

        public float Value { get; }
    }

    public delegate void KnobValueChangedHandler(KnobButtonEventArgs e);

    public class LVKnobBtn : Control
    {
        private float value;
        private int dragY;

        public LVKnobBtn()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public event KnobValueChangedHandler ValueChanged;

        public DragType DragType { get; set; }
        public float FineStep { get; set; } = 1f;
        public bool Invert { get; set; }
        public float MaxAngle { get; set; }
        public float MinAngle { get; set; }
        public string MaxText { get; set; }
        public string MinText { get; set; }
        public float MaxValue { get; set; } = 100f;
        public float MinValue { get; set; }
        public float Radius { get; set; } = 50f;
        public bool ShowArrows { get; set; }
        public Font TextFont { get; set; }
        public float ThickMarkDegre { get; set; }
        public bool ThickMarkVisible { get; set; }

        public float Value
        {
            get { return value; }
            set { SetValueNoEvent(value); }
        }

        public void SetValueNoEvent(float newValue)
        {
            value = Math.Max(MinValue, Math.Min(MaxValue, newValue));
            Invalidate();
        }

        private void Turn(float delta)
        {
            SetValueNoEvent(value + delta);
            ValueChanged?.Invoke(new KnobButtonEventArgs(value));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Turn(Math.Sign(e.Delta) * FineStep);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Right)
                Turn(FineStep);
            else if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Left)
                Turn(-FineStep);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            dragY = e.Y;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && e.Y != dragY)
            {
                Turn((dragY - e.Y) * (MaxValue - MinValue) / 200f);
                dragY = e.Y;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float r = Math.Min(Radius, Math.Min(Width, Height - 30) / 2f - 2);
            PointF c = new PointF(Width / 2f, r + 2);
            double angle = (135 + 270 * (value - MinValue) / Math.Max(MaxValue - MinValue, 1e-6f)) * Math.PI / 180;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.FillEllipse(Brushes.Gainsboro, c.X - r, c.Y - r, 2 * r, 2 * r);
            e.Graphics.DrawEllipse(Pens.DimGray, c.X - r, c.Y - r, 2 * r, 2 * r);
            e.Graphics.DrawLine(new Pen(Color.Black, 3), c, new PointF(c.X + (float)Math.Cos(angle) * r * 0.8f, c.Y + (float)Math.Sin(angle) * r * 0.8f));
            Font font = TextFont ?? Font;
            e.Graphics.DrawString(MinText, font, Brushes.Black, 0, Height - 20);
            e.Graphics.DrawString(MaxText, font, Brushes.Black, Width - e.Graphics.MeasureString(MaxText, font).Width, Height - 20);
        }
    }
}
