using System.Drawing;

namespace BrowserCleaner
{
    /// <summary>
    /// One search engine of a browser: its key in that browser (IE scope id, Chrome keyword id),
    /// the name shown and its favicon, if the browser keeps one.
    /// </summary>
    public class cSearchengineDetail
    {
        private string m_SearchEngineKey = string.Empty;
        public string SearchEngineKey
        {
            get { return m_SearchEngineKey; }
            set { m_SearchEngineKey = value; }
        }

        private string m_DisplayName = string.Empty;
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        private Image m_FavIconImage;
        public Image FavIconImage
        {
            get { return m_FavIconImage; }
            set { m_FavIconImage = value; }
        }
    }
}
