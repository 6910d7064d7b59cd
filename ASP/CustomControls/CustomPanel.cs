using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ScanEngine.UIControls
{
    /// <summary>
    /// Panel that draws a border of BorderColor inside its edge, with corners rounded by
    /// Curvature pixels (0 gives square corners).
    /// </summary>
    public class CustomPanel : Panel
    {
        private Color m_BorderColor = Color.DarkGray;
        private int m_Curvature;

        public CustomPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set
            {
                m_BorderColor = value;
                Invalidate();
            }
        }

        public int Curvature
        {
            get { return m_Curvature; }
            set
            {
                m_Curvature = value < 0 ? 0 : value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle oRect = new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            if (oRect.Width <= 0 || oRect.Height <= 0)
            {
                return;
            }
            // The arc diameter is at most the shorter side, so a large Curvature gives a pill
            // shape rather than a broken path.
            int iDiameter = System.Math.Min(m_Curvature * 2, System.Math.Min(oRect.Width, oRect.Height));
            using (Pen oPen = new Pen(m_BorderColor))
            {
                if (iDiameter == 0)
                {
                    e.Graphics.DrawRectangle(oPen, oRect);
                    return;
                }
                using (GraphicsPath oPath = new GraphicsPath())
                {
                    oPath.AddArc(oRect.Left, oRect.Top, iDiameter, iDiameter, 180, 90);
                    oPath.AddArc(oRect.Right - iDiameter, oRect.Top, iDiameter, iDiameter, 270, 90);
                    oPath.AddArc(oRect.Right - iDiameter, oRect.Bottom - iDiameter, iDiameter, iDiameter, 0, 90);
                    oPath.AddArc(oRect.Left, oRect.Bottom - iDiameter, iDiameter, iDiameter, 90, 90);
                    oPath.CloseFigure();
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawPath(oPen, oPath);
                }
            }
        }
    }
}
