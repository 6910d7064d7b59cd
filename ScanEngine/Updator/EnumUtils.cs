using System;
using System.ComponentModel;
using System.Reflection;
using ScanEngine.Core;

namespace ScanEngine.Updator
{
    /// <summary>
    /// Names the updater derives from cEnums values: the database file that holds a signature
    /// table, and the description text of an enum member.
    /// </summary>
    public static class EnumUtils
    {
        #region Constants

        /// <summary>
        /// The definitions database. The signature tables (Cookies, FilePaths, Md5, Registry,
        /// FileSignature, Folders) and the version table read through eDbType.Spyware are all in
        /// this one file, which the complete update unpacks into the database folder and which
        /// the catalog rows of an incremental update name as 'spyware.db'.
        /// </summary>
        private const string DEFINITIONS_DB_FILENAME = "spyware.db";

        #endregion

        #region Public Methods

        /// <summary>
        /// File name, relative to cGlobal.DATABASE_PATH, of the database that holds the table of
        /// the given type. Every type lives in the definitions database, so the same name comes
        /// back for each of them; the table inside it is named after the enum member.
        /// </summary>
        /// <param name="oDbType">signature type whose database is wanted</param>
        /// <returns>database file name, e.g. "spyware.db"</returns>
        public static string DBFileNameValueOf(cEnums.eDbType oDbType)
        {
            return DEFINITIONS_DB_FILENAME;
        }

        /// <summary>
        /// Text of the [Description] attribute on an enum member, or the member name when it has
        /// none. For example eDbType.AddonSafelist, which carries no description, gives
        /// "AddonSafelist". A value with no named member gives its number as text.
        /// </summary>
        /// <param name="oValue">enum value to describe</param>
        /// <returns>description text or member name</returns>
        public static string DescriptionValueOf(Enum oValue)
        {
            if (oValue == null)
                return string.Empty;

            string sName = oValue.ToString();
            FieldInfo oField = oValue.GetType().GetField(sName, BindingFlags.Public | BindingFlags.Static);
            if (oField != null)
            {
                DescriptionAttribute[] oAttributes = (DescriptionAttribute[])oField.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (oAttributes.Length > 0 && !string.IsNullOrEmpty(oAttributes[0].Description))
                    return oAttributes[0].Description;
            }
            return sName;
        }

        #endregion
    }
}
