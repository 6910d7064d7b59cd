using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// Label with a main and an alternate font. When MainFont is set it is the label's font;
    /// when the text does not fit a fixed-size label at MainFont and AlternateFont is set (for
    /// example a smaller face for a long translation), AlternateFont is used instead. With both
    /// left null the label keeps its own Font.
    /// </summary>
    public class cLabel : Label
    {
        private Font m_MainFont;
        private Font m_AlternateFont;

        public Font MainFont
        {
            get { return m_MainFont; }
            set
            {
                m_MainFont = value;
                ApplyFont();
            }
        }

        public Font AlternateFont
        {
            get { return m_AlternateFont; }
            set
            {
                m_AlternateFont = value;
                ApplyFont();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ApplyFont();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplyFont();
        }

        private void ApplyFont()
        {
            if (m_MainFont == null)
            {
                return;
            }
            Font oFont = m_MainFont;
            // An auto-sized label grows to its text, so only a fixed size can be too small.
            if (m_AlternateFont != null && !AutoSize && Width > 0)
            {
                Size oNeeded = TextRenderer.MeasureText(Text, m_MainFont, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak);
                if (oNeeded.Width > Width || oNeeded.Height > Height)
                {
                    oFont = m_AlternateFont;
                }
            }
            if (!oFont.Equals(Font))
            {
                Font = oFont;
            }
        }
    }
}
