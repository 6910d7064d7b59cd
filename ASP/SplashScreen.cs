using System;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine.Utils;

namespace ASP
{
    /// <summary>
    /// The picture shown in the middle of the screen while the main window loads its page. It
    /// lives on the main window's thread, which LoadMain keeps pumping while it waits for the
    /// page, and closes when the page has loaded.
    /// </summary>
    internal static class SplashScreen
    {
        private static Form m_oSplash;

        internal static void ShowSplashScreen()
        {
            try
            {
                if (m_oSplash != null && !m_oSplash.IsDisposed)
                {
                    return;
                }
                Image oPicture = ASP.Properties.Resources.splash;
                m_oSplash = new Form
                {
                    FormBorderStyle = FormBorderStyle.None,
                    StartPosition = FormStartPosition.CenterScreen,
                    ShowInTaskbar = false,
                    TopMost = true,
                    BackgroundImage = oPicture,
                    BackgroundImageLayout = ImageLayout.Stretch,
                    ClientSize = oPicture.Size
                };
                m_oSplash.Show();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                CUtils.WriteStaticToFile("SplashScreen.ShowSplashScreen : " + ex.Message);
            }
        }

        internal static void CloseSplashScreen()
        {
            try
            {
                if (m_oSplash != null && !m_oSplash.IsDisposed)
                {
                    m_oSplash.Close();
                }
                m_oSplash = null;
            }
            catch (Exception ex)
            {
                CUtils.WriteStaticToFile("SplashScreen.CloseSplashScreen : " + ex.Message);
            }
        }
    }
}
