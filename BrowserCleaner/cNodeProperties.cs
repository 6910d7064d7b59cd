namespace BrowserCleaner
{
    /// <summary>
    /// Tag of a node of the add-on tree: the text the owner drawing paints, and the width it last
    /// painted (the tooltip's hit test uses it).
    /// </summary>
    public class cNodeProperties
    {
        private string m_DisplayName = string.Empty;
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        private int m_TextWidth;
        public int TextWidth
        {
            get { return m_TextWidth; }
            set { m_TextWidth = value; }
        }
    }
}
