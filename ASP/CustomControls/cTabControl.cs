using System;
using System.Drawing;
using System.Windows.Forms;

namespace ASP.CustomControls
{
    /// <summary>
    /// Borderless tab control (cTab) whose tab strip is hidden: the screen that holds it shows a
    /// page through its own tab buttons, which call ShowTab with the page's name.
    /// </summary>
    public class cTabControl : cTab
    {
        public cTabControl()
        {
            Appearance = TabAppearance.FlatButtons;
            SizeMode = TabSizeMode.Fixed;
            ItemSize = new Size(0, 1);
        }

        /// <summary>
        /// Selects the page whose Name or Text is sTabName, in any case. A name no page has leaves
        /// the selection as it is.
        /// </summary>
        public void ShowTab(string sTabName)
        {
            foreach (TabPage oPage in TabPages)
            {
                if (string.Equals(oPage.Name, sTabName, StringComparison.OrdinalIgnoreCase) || string.Equals(oPage.Text, sTabName, StringComparison.OrdinalIgnoreCase))
                {
                    SelectedTab = oPage;
                    return;
                }
            }
        }
    }
}
