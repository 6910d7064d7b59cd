namespace System.Windows.Forms
{
    /// <summary>
    /// Calls on controls from any thread.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the code on the thread that owns the control and returns when it has run, so the
        /// caller can read what the code set: through Invoke from another thread, at once on the
        /// control's own.
        /// </summary>
        public static void UIThread(this Control oControl, Action oCode)
        {
            if (oControl.InvokeRequired)
            {
                oControl.Invoke(oCode);
            }
            else
            {
                oCode();
            }
        }

        /// <summary>
        /// Draws the page again as the program has changed it. WebBrowser.Refresh would load the
        /// page anew, which for a page set through DocumentText loses it and what the program
        /// wrote into it.
        /// </summary>
        public static void RefreshWebpage(this WebBrowser oBrowser)
        {
            oBrowser.Invalidate(true);
            oBrowser.Update();
        }
    }
}
