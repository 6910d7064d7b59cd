/*
 * Holds one record as four plain get/set properties: an integer ID, a browser code, a type code
 * and an add-on name. It only stores the values and does no checking.
 */
namespace BrowserCleaner
{
    public class cBCSafeItems
    {
        private int m_nID;
        public int nID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        private int m_nBrowser;
        public int nBrowser
        {
            get { return m_nBrowser; }
            set { m_nBrowser = value; }
        }

        private int m_nType;
        public int nType
        {
            get { return m_nType; }
            set { m_nType = value; }
        }

        private string m_sAddonName;
        public string sAddonName
        {
            get { return m_sAddonName; }
            set { m_sAddonName = value; }
        }
    }
}
