using System.Drawing;
using System.Windows.Forms;

namespace ScanEngine.UIControls
{
    /// <summary>
    /// Label whose background is transparent, so the picture or colour of its parent shows
    /// through behind the text (the title bars of the dialogs).
    /// </summary>
    public class TransparentLabel : Label
    {
        public TransparentLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }
    }
}
