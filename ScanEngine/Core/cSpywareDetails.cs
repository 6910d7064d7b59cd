/*
 * Holds the name, numeric id, threat level and category of one spyware entry, with equality and
 * hashing based on the name alone.
 */
using System;

namespace ScanEngine.Core
{
    public class cSpywareDetails
    {
        private string m_SpywareName;
        private UInt32 m_SpywareId;
        private Int16 m_ThreatLevel;
        private Int16 m_Category;

        public string SpywareName
        {
            get { return m_SpywareName; }
            set { m_SpywareName = value; }
        }

        public UInt32 SpywareId
        {
            get { return m_SpywareId; }
            set { m_SpywareId = value; }
        }

        public Int16 ThreatLevel
        {
            get { return m_ThreatLevel; }
            set { m_ThreatLevel = value; }
        }

        public Int16 Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        /// <summary>
        /// Compares SpywareName with string.Equals, which is ordinal and case-sensitive; the id,
        /// threat level and category play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ((cSpywareDetails)(obj)).SpywareName.Equals(this.SpywareName);
        }

        /// <summary>
        /// Hash is by SpywareName only, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return m_SpywareName == null ? 0 : m_SpywareName.GetHashCode();
        }
    }

}
