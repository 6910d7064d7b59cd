/*
 * Describes one detection from a scan and defines how detections are told apart, serialised and
 * shown. Most properties map to short XML element names under the type name FI, while the
 * properties marked XmlIgnore exist only in memory. Equals picks which fields to compare from the
 * found area of the item passed in, and GetHashCode returns a constant, so hashed collections fall
 * back on that Equals. ItemText builds the display text from the same value fields, chosen by
 * area.
 */
using System;
using System.Linq;

namespace ScanEngine.Core
{
    /// <summary>
    /// XmlSerializer writes the type as FI and each mapped property under the element name in its
    /// attribute; ActionToPerform has no attribute, so it is written under its own property name.
    /// </summary>
    [System.Xml.Serialization.XmlType(TypeName = "FI")]
    public class cFoundItems
    {
        /// <summary>
        /// Defaults to cGlobal.UNKNOWN_MALWARE_NAME in both constructors, and is the equality key
        /// for every area that Equals does not single out.
        /// </summary>
        private string m_SpywareName;
        private Int16 m_Category;
        private Int16 m_ThreatLevel;
        private cEnums.eActionType m_ActionPerformed;
        private cEnums.eActionToPerform m_ActionToPerform;
        private cEnums.eDbType m_FoundType;
        private cEnums.eScanArea m_FoundArea;
        private string m_Value_1;
        private string m_Value_2;
        private string m_Value_3;
        private string m_Value_4;
        private string m_Value_5;
        private string m_DisplayValue;
        private cEnums.eWindowsSettingSection m_WindowsSettingSection;
        private cEnums.ePackedType m_PackedType;
        private bool m_IsParent;
        private cEnums.eRestartType m_RebootType;
        private Int32 m_SpywareId;
        private bool m_ScanIn64View;

        /// <summary>
        /// Not serialised, so an item read back from XML has the constructor's default name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string SpywareName
        {
            get { return m_SpywareName; }
            set { m_SpywareName = value; }
        }


        [System.Xml.Serialization.XmlElement("C")]
        public Int16 Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        [System.Xml.Serialization.XmlElement("TL")]
        public Int16 ThreatLevel
        {
            get { return m_ThreatLevel; }
            set { m_ThreatLevel = value; }
        }

        [System.Xml.Serialization.XmlElement("AP")]
        public cEnums.eActionType ActionPerformed
        {
            get { return m_ActionPerformed; }
            set { m_ActionPerformed = value; }
        }

        public cEnums.eActionToPerform ActionToPerform
        {
            get { return m_ActionToPerform; }
            set { m_ActionToPerform = value; }
        }

        [System.Xml.Serialization.XmlElement("FT")]
        public cEnums.eDbType FoundType
        {
            get { return m_FoundType; }
            set { m_FoundType = value; }
        }

        /// <summary>
        /// Value_1 and DisplayValue keep their case, so a found file is reached under its own path;
        /// Value_2 and Value_3 are lowercased on set, and setting null there throws.
        /// </summary>
        [System.Xml.Serialization.XmlElement("V1")]
        public string Value_1
        {
            get { return m_Value_1; }
            set { m_Value_1 = value; }
        }

        [System.Xml.Serialization.XmlElement("V2")]
        public string Value_2
        {
            get { return m_Value_2; }
            // XmlSerializer also goes through this setter, so a Value_2 read back from a log comes
            // out lowercase.
            set { m_Value_2 = value.ToLower(); }
        }

        [System.Xml.Serialization.XmlElement("V3")]
        public string Value_3
        {
            get { return m_Value_3; }
            // Same as Value_2: values read back from XML are lowercased too.
            set { m_Value_3 = value.ToLower(); }
        }

        [System.Xml.Serialization.XmlElement("V4")]
        public string Value_4
        {
            get { return m_Value_4; }
            set { m_Value_4 = value; }
        }

        [System.Xml.Serialization.XmlElement("V5")]
        public string Value_5
        {
            get { return m_Value_5; }
            set { m_Value_5 = value; }
        }

        [System.Xml.Serialization.XmlElement("WSS")]
        public cEnums.eWindowsSettingSection WindowsSettingSection
        {
            get { return m_WindowsSettingSection; }
            set { m_WindowsSettingSection = value; }
        }

        [System.Xml.Serialization.XmlElement("PID")]
        public bool IsParentId
        {
            get { return m_IsParent; }
            set { m_IsParent = value; }
        }

        [System.Xml.Serialization.XmlElement("CMP")]
        public cEnums.ePackedType PackedType
        {
            get { return m_PackedType; }
            set { m_PackedType = value; }
        }

        [System.Xml.Serialization.XmlElement("DV")]
        public string DisplayValue
        {
            get { return m_DisplayValue; }
            set { m_DisplayValue = value; }
        }

        [System.Xml.Serialization.XmlElement("FA")]
        public cEnums.eScanArea FoundArea
        {
            get { return m_FoundArea; }
            set { m_FoundArea = value; }
        }

        [System.Xml.Serialization.XmlElement("RBT")]
        public cEnums.eRestartType RebootType
        {
            get { return m_RebootType; }
            set { m_RebootType = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ScanIn64View
        {
            // Not serialised, so an item read back from XML has it false.
            get { return m_ScanIn64View; }
            set { m_ScanIn64View = value; }
        }

        [System.Xml.Serialization.XmlElement("ID")]
        public Int32 SpywareId
        {
            get { return m_SpywareId; }
            set { m_SpywareId = value; }
        }

        /// <summary>
        /// What the log upload and the optional clean know of the item while the program runs;
        /// not serialised.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public cEnums.eThreatType ThreatType { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public cEnums.DetectionType oDetectionType { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public cEnums.fileStatus FileStatus { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public cEnums.ServerResponseStatus ServerResponseStatus { get; set; }

        /// <summary>
        /// 1 when an older scan log holds the item, 0 for the newest log's own.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int AlreadyExistsInPreviousLog { get; set; }

        /// <summary>
        /// The found file's path, which Value_1 holds.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string sPath
        {
            get { return m_Value_1; }
        }

        /// <summary>
        /// Defaults for a new item: threat level 3, category 2, no action taken or pending, no
        /// database type and not packed. Value_4 and Value_5 stay null, while the other value
        /// fields start empty.
        /// </summary>
        public cFoundItems()
        {
            m_SpywareName = cGlobal.UNKNOWN_MALWARE_NAME;
            m_Value_1 = m_Value_2 = m_Value_3 = m_DisplayValue = string.Empty;
            m_ThreatLevel = Convert.ToInt16(3);
            m_Category = Convert.ToInt16(2);
            m_ActionPerformed = cEnums.eActionType.NoActionTaken;
            m_ActionToPerform = cEnums.eActionToPerform.None;
            m_WindowsSettingSection = cEnums.eWindowsSettingSection.None;
            m_FoundType = cEnums.eDbType.None;
            m_PackedType = cEnums.ePackedType.NotPacked;
        }

        /// <summary>
        /// Assigns the fields directly and bypasses the lowercasing setters, so Value_2 and Value_3
        /// keep the case they are passed in. Threat level and category start at 0 here, and
        /// ActionToPerform and WindowsSettingSection keep their enum zero values.
        /// </summary>
        public cFoundItems(string Value_1, string Value_2, string Value_3, string DisplayValue, cEnums.eDbType eFoundType, cEnums.ePackedType isCompressed)
        {
            m_SpywareName = cGlobal.UNKNOWN_MALWARE_NAME;
            m_Value_1 = Value_1;
            m_Value_2 = Value_2;
            m_Value_3 = Value_3;
            m_DisplayValue = DisplayValue;
            m_FoundType = eFoundType;
            m_PackedType = isCompressed;
            m_ThreatLevel = m_Category = 0;
            m_ActionPerformed = cEnums.eActionType.NoActionTaken;
        }

        /// <summary>
        /// The fields compared depend on the FoundArea of obj, not of this item, so a.Equals(b) and
        /// b.Equals(a) can differ when the two areas differ. String comparisons here are ordinal
        /// and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is cFoundItems))
                return false;

            // Memory and cookie items match when their Value_1 texts match.
            if (((cFoundItems)(obj)).FoundArea == cEnums.eScanArea.Memory || ((cFoundItems)(obj)).FoundArea == cEnums.eScanArea.Cookies)
            {
                return ((cFoundItems)(obj)).Value_1.Equals(this.m_Value_1);
            }
            else if (((cFoundItems)(obj)).FoundArea == cEnums.eScanArea.FileSystem)
            {
                // For a file inside a zip archive, DisplayValue is compared instead of Value_1;
                // other files compare Value_1.
                if (((cFoundItems)(obj)).PackedType == cEnums.ePackedType.CompressedZip)
                {
                    return ((cFoundItems)(obj)).DisplayValue.Equals(this.m_DisplayValue);
                }
                else
                {
                    return ((cFoundItems)(obj)).Value_1.Equals(this.m_Value_1);
                }
            }
            else if (((cFoundItems)(obj)).FoundArea == cEnums.eScanArea.Registry)
            {
                // A registry item matches only when Value_1, Value_2 and Value_3 all match;
                // Value_4 is not compared.
                return ((cFoundItems)(obj)).Value_1.Equals(this.m_Value_1) && ((cFoundItems)(obj)).Value_2.Equals(this.m_Value_2) &&
                    ((cFoundItems)(obj)).Value_3.Equals(this.m_Value_3);
            }
            else
            {
                // Every other area, RegistryValueData and WindowsSettings included, falls back to
                // comparing the spyware name.
                return ((cFoundItems)(obj)).m_SpywareName.Equals(this.m_SpywareName);
            }
        }

        /// <summary>
        /// What the item is, as the pages and the command line show it: the file or cookie, or
        /// the registry key with its value.
        /// </summary>
        public string ItemText()
        {
            // Example: a Registry item with Value_1 'HKEY_LOCAL_MACHINE\Software\X', an empty
            // Value_2 and Value_3 'run' gives 'HKEY_LOCAL_MACHINE\Software\X\run', with the empty
            // part skipped.
            switch (m_FoundArea)
            {
                case cEnums.eScanArea.Registry:
                case cEnums.eScanArea.WindowsSettings:
                    return JoinNonEmpty(m_Value_1, m_Value_2, m_Value_3);
                case cEnums.eScanArea.RegistryValueData:
                    // RegistryValueData adds Value_4 as a fourth part.
                    return JoinNonEmpty(m_Value_1, m_Value_2, m_Value_3, m_Value_4);
                default:
                    // Other areas show DisplayValue when it is set, and Value_1 otherwise.
                    return !string.IsNullOrEmpty(m_DisplayValue) ? m_DisplayValue : m_Value_1;
            }
        }

        /// <summary>
        /// Joins the non-null, non-empty parts with a backslash; if every part is empty, the result
        /// is an empty string.
        /// </summary>
        private static string JoinNonEmpty(params string[] asParts)
        {
            return string.Join(@"\", asParts.Where(s => !string.IsNullOrEmpty(s)));
        }

        /// <summary>
        /// Returns the same value for every item, because Equals may match on Value_1, DisplayValue or
        /// spyware name depending on the argument, so no single field is shared by all equal items.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }

}
