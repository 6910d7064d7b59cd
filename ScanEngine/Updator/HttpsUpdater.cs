/*
 * Two mutable data holders with no logic: one for a single update's name, location, sizes, hash
 * and flags, one for a default phone number plus a string-to-string phone map; every property
 * passes straight through to its backing field.
 */
using System.Collections.Generic;

namespace ScanEngine.Updator
{
    public class cUpdateDetails
    {
        #region Properties

        private string m_UpdateName;
        public string UpdateName
        {
            get { return m_UpdateName; }
            set { m_UpdateName = value; }
        }

        private string m_UpdateUrl;
        public string UpdateUrl
        {
            get { return m_UpdateUrl; }
            set { m_UpdateUrl = value; }
        }

        private string m_LocalDownloadPath;
        public string LocalDownloadPath
        {
            get { return m_LocalDownloadPath; }
            set { m_LocalDownloadPath = value; }
        }
        /// <summary>
        /// Sizes are plain int with no range check, so negative values or a DownloadedSize above
        /// TotalSize are stored as given.
        /// </summary>
        private int m_TotalSize;
        public int TotalSize
        {
            get { return m_TotalSize; }
            set { m_TotalSize = value; }
        }
        private int m_DownloadedSize;
        public int DownloadedSize
        {
            get { return m_DownloadedSize; }
            set { m_DownloadedSize = value; }
        }
        private int m_Secquence;
        public int Secquence
        {
            get { return m_Secquence; }
            set { m_Secquence = value; }
        }
        private int m_UpdateType;
        public int UpdateType
        {
            get { return m_UpdateType; }
            set { m_UpdateType = value; }
        }
        /// <summary>
        /// OpenInBrowser and IsMandatoryUpdate are int rather than bool, so any integer is
        /// accepted; nothing here defines which values count as set.
        /// </summary>
        private int m_OpenInBrowser;
        public int OpenInBrowser
        {
            get { return m_OpenInBrowser; }
            set { m_OpenInBrowser = value; }
        }
        /// <summary>
        /// Stored as given, with no format or length check on the hash text.
        /// </summary>
        private string m_UpdateSha1;
        public string UpdateSha1
        {
            get { return m_UpdateSha1; }
            set { m_UpdateSha1 = value; }
        }
        private int m_UpdateVersion;
        public int UpdateVersion
        {
            get { return m_UpdateVersion; }
            set { m_UpdateVersion = value; }
        }

        private int m_IsMandatoryUpdate;
        public int IsMandatoryUpdate
        {
            get { return m_IsMandatoryUpdate; }
            set { m_IsMandatoryUpdate = value; }
        }
        #endregion
    }

    public class cPhoneNoDetails
    {
        #region Properties

        private string m_DefaultPhoneNo;

        public string DefaultPhoneNo
        {
            get { return m_DefaultPhoneNo; }
            set { m_DefaultPhoneNo = value; }
        }

        /// <summary>
        /// Null until assigned, since no constructor creates it; the getter returns the same
        /// instance, so callers that add entries change this object's map, and each key can appear
        /// only once.
        /// </summary>
        private Dictionary<string, string> m_PhoneListForUpdate;

        public Dictionary<string, string> PhoneListForUpdate
        {
            get { return m_PhoneListForUpdate; }
            set { m_PhoneListForUpdate = value; }
        }

        #endregion
    }
}
