using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ASP.CustomControls
{
    /// <summary>
    /// Progress bar drawn by the program: the filled part is a gradient from ProgressColor1 (top)
    /// to ProgressColor2 (bottom) with the percentage in ForeColor over it. In Marquee style, or
    /// with Marquee set while the bar has no range yet (Maximum equal to Minimum), a block runs
    /// across the bar instead. Unlike ProgressBar, a Value outside Minimum..Maximum is clamped
    /// rather than refused, since the update wizard sets it from worker-reported counts.
    /// </summary>
    public class cProgressBar : Control
    {
        private int m_Minimum;
        private int m_Maximum = 100;
        private int m_Value;
        private int m_Step = 10;
        private ProgressBarStyle m_Style = ProgressBarStyle.Continuous;
        private Color m_ProgressColor1 = Color.FromArgb(118, 214, 143);
        private Color m_ProgressColor2 = Color.FromArgb(118, 214, 143);
        private bool m_Marquee;
        private int m_MarqueePosition;
        private readonly Timer m_MarqueeTimer;

        public cProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            BackColor = Color.White;
            m_MarqueeTimer = new Timer();
            m_MarqueeTimer.Interval = 40;
            m_MarqueeTimer.Tick += MarqueeTimer_Tick;
        }

        [DefaultValue(0)]
        public int Minimum
        {
            get { return m_Minimum; }
            set
            {
                m_Minimum = value;
                if (m_Maximum < m_Minimum)
                {
                    m_Maximum = m_Minimum;
                }
                Value = m_Value;
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int Maximum
        {
            get { return m_Maximum; }
            set
            {
                m_Maximum = value;
                if (m_Minimum > m_Maximum)
                {
                    m_Minimum = m_Maximum;
                }
                Value = m_Value;
                Invalidate();
            }
        }

        [DefaultValue(0)]
        public int Value
        {
            get { return m_Value; }
            set
            {
                m_Value = Math.Max(m_Minimum, Math.Min(m_Maximum, value));
                Invalidate();
            }
        }

        [DefaultValue(10)]
        public int Step
        {
            get { return m_Step; }
            set { m_Step = value; }
        }

        [DefaultValue(ProgressBarStyle.Continuous)]
        public ProgressBarStyle Style
        {
            get { return m_Style; }
            set
            {
                m_Style = value;
                m_MarqueeTimer.Enabled = m_Marquee || m_Style == ProgressBarStyle.Marquee;
                Invalidate();
            }
        }

        /// <summary>
        /// True runs the marquee block for as long as the bar has no range, for a task whose size
        /// is not known yet; setting a Maximum above Minimum then shows Value.
        /// </summary>
        [DefaultValue(false)]
        public bool Marquee
        {
            get { return m_Marquee; }
            set
            {
                m_Marquee = value;
                m_MarqueeTimer.Enabled = m_Marquee || m_Style == ProgressBarStyle.Marquee;
                Invalidate();
            }
        }

        private bool IsMarqueeShown
        {
            get { return m_Style == ProgressBarStyle.Marquee || (m_Marquee && m_Maximum <= m_Minimum); }
        }

        public Color ProgressColor1
        {
            get { return m_ProgressColor1; }
            set
            {
                m_ProgressColor1 = value;
                Invalidate();
            }
        }

        public Color ProgressColor2
        {
            get { return m_ProgressColor2; }
            set
            {
                m_ProgressColor2 = value;
                Invalidate();
            }
        }

        private void MarqueeTimer_Tick(object sender, EventArgs e)
        {
            if (Visible && IsMarqueeShown)
            {
                m_MarqueePosition = (m_MarqueePosition + Math.Max(1, m_Step)) % Math.Max(1, Width + Width / 4);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle oBar = new Rectangle(1, 1, Width - 2, Height - 2);
            e.Graphics.Clear(BackColor);
            if (oBar.Width > 0 && oBar.Height > 0)
            {
                Rectangle oFill;
                if (IsMarqueeShown)
                {
                    int iBlock = Math.Max(1, oBar.Width / 4);
                    oFill = Rectangle.Intersect(oBar, new Rectangle(oBar.Left + m_MarqueePosition - iBlock, oBar.Top, iBlock, oBar.Height));
                }
                else
                {
                    long lRange = (long)m_Maximum - m_Minimum;
                    int iWidth = lRange <= 0 ? 0 : (int)(oBar.Width * ((long)m_Value - m_Minimum) / lRange);
                    oFill = new Rectangle(oBar.Left, oBar.Top, iWidth, oBar.Height);
                }
                if (oFill.Width > 0 && oFill.Height > 0)
                {
                    using (LinearGradientBrush oBrush = new LinearGradientBrush(oBar, m_ProgressColor1, m_ProgressColor2, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(oBrush, oFill);
                    }
                }
                if (!IsMarqueeShown && m_Maximum > m_Minimum)
                {
                    string sPercent = string.Format("{0}%", (int)(100L * ((long)m_Value - m_Minimum) / ((long)m_Maximum - m_Minimum)));
                    TextRenderer.DrawText(e.Graphics, sPercent, Font, oBar, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.DarkGray, ButtonBorderStyle.Solid);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_MarqueeTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
