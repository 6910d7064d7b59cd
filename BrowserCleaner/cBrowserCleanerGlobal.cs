using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    /// <summary>
    /// Settings, logger, safe lists and helpers shared by the add-on cleaner's form and the
    /// browser readers.
    /// </summary>
    public static class cBrowserCleanerGlobal
    {
        #region Logger and settings

        /// <summary>
        /// Written to BrowserCleaner.log in the user's log folder of the product. It is the first
        /// field, so every other initializer may already log.
        /// </summary>
        public static readonly cLogger oLogger = CreateLogger();

        private static cLogger CreateLogger()
        {
            cLogger oLog = new cLogger();
            oLog.Area = "BrowserCleaner";
            try
            {
                oLog.LogFileName = Path.Combine(new CUtils().getUserAppDataLogPath(), "BrowserCleaner.log");
            }
            catch
            {
                oLog.LogFileName = Path.Combine(Path.GetTempPath(), "BrowserCleaner.log");
            }
            return oLog;
        }

        /// <summary>
        /// The add-on database (tables Addon, Package, DisableList and the safe lists): it records
        /// the add-ons the cleaner disabled or removed and their backups.
        /// </summary>
        public static string sDatabasePath = Path.Combine(new CUtils().getAppDataApplicationPath(), "BrowserCleaner");
        public static string sDatabaseName = "BrowserCleaner.db";
        public static string m_DatabaseUserName = string.Empty;
        public static string m_DatabasePassword = string.Empty;

        /// <summary>
        /// Folder of the registry exports and archives taken before an add-on is disabled.
        /// </summary>
        public static string sRegistryBackupPath = Path.Combine(sDatabasePath, "Backup");

        /// <summary>
        /// The white list and the safe lists come with the definitions, in their own database.
        /// </summary>
        public static string m_AddonWhitelistPath = Path.Combine(new CUtils().getAppDataApplicationPath(), "Database");
        public static string m_AddonWhitelistFileName = "AddonWhiteList.db";
        public static string TABLENAME_WhiteList = "WhiteList";
        public static string TABLENAME_Safelist = "Top50List";
        public static string TABLENAME_SafelistForLike = "Top50ListLike";

        /// <summary>
        /// The lists the form loads from the white-list database. Rows have the columns name and
        /// type, and may have browser (0 or missing: any browser); in the like list, name is an SQL
        /// LIKE pattern.
        /// </summary>
        public static DataTable oAddonWhiteList = new DataTable();
        public static DataTable oAddonSafeList = new DataTable();
        public static DataTable oAddonSafeLikeList = new DataTable();

        public static string strInternetExplorer = GetEnumDescription(enumBrowser.InternetExplorer);
        public static string strMozillaFirefox = GetEnumDescription(enumBrowser.Firefox);
        public static string strGoogleChrome = GetEnumDescription(enumBrowser.GoogleChrome);
        public static string strOpera = GetEnumDescription(enumBrowser.Opera);
        public static string strSafari = GetEnumDescription(enumBrowser.Safari);

        #endregion

        #region Safe lists

        /// <summary>
        /// False for an add-on of the white list, which is not shown. Otherwise true, with the
        /// safe list that holds the add-on (by exact name, then by pattern), or None.
        /// sBrowser is the browser's number as text, the Name of its root node.
        /// </summary>
        public static bool CanAddItemToList(string sBrowser, enumAddonType oType, string sName, out enumSafeListType oSafeListType)
        {
            oSafeListType = enumSafeListType.None;
            try
            {
                int nBrowser = 0;
                int.TryParse(sBrowser, out nBrowser);

                if (FindInList(oAddonWhiteList, nBrowser, oType, sName, false))
                {
                    return false;
                }
                if (FindInList(oAddonSafeList, nBrowser, oType, sName, false))
                {
                    oSafeListType = enumSafeListType.Top50List;
                }
                else if (FindInList(oAddonSafeLikeList, nBrowser, oType, sName, true))
                {
                    oSafeListType = enumSafeListType.Top50ListLike;
                }
            }
            catch (Exception ex)
            {
                oLogger.WriteLog("cBrowserCleanerGlobal", "CanAddItemToList", ex.Message);
            }
            return true;
        }

        private static bool FindInList(DataTable oTable, int nBrowser, enumAddonType oType, string sName, bool bLike)
        {
            if (oTable == null || !oTable.Columns.Contains("name") || string.IsNullOrEmpty(sName))
            {
                return false;
            }

            foreach (DataRow oRow in oTable.Rows)
            {
                if (oTable.Columns.Contains("type") && oRow["type"] != DBNull.Value && Convert.ToInt32(oRow["type"]) != (int)oType)
                {
                    continue;
                }
                if (oTable.Columns.Contains("browser") && oRow["browser"] != DBNull.Value && Convert.ToInt32(oRow["browser"]) != 0 && Convert.ToInt32(oRow["browser"]) != nBrowser)
                {
                    continue;
                }

                string sListName = Convert.ToString(oRow["name"]);
                if (bLike ? IsLike(sName, sListName) : string.Equals(sName, sListName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SQL LIKE without case: % is any text, _ one character.
        /// </summary>
        private static bool IsLike(string sText, string sPattern)
        {
            if (string.IsNullOrEmpty(sPattern))
            {
                return false;
            }
            string sRegex = "^" + System.Text.RegularExpressions.Regex.Escape(sPattern).Replace("%", ".*").Replace("_", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(sText, sRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The [Description] of an enum value, or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum oValue)
        {
            try
            {
                FieldInfo oField = oValue.GetType().GetField(oValue.ToString());
                if (oField != null)
                {
                    DescriptionAttribute[] oAttributes = (DescriptionAttribute[])oField.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (oAttributes.Length > 0)
                    {
                        return oAttributes[0].Description;
                    }
                }
            }
            catch (Exception ex)
            {
                oLogger.WriteLog("cBrowserCleanerGlobal", "GetEnumDescription", ex.Message);
            }
            return Convert.ToString(oValue);
        }

        /// <summary>
        /// A registry value as text: empty when missing, a DWORD as "0x" and 8 hex digits (a QWORD
        /// 16), binary data as hex pairs, several strings joined by new lines.
        /// </summary>
        public static string GetValueOfRegistryKey(RegistryKey oKey, string sValueName)
        {
            string sValue = string.Empty;
            try
            {
                if (oKey != null)
                {
                    object oValue = oKey.GetValue(sValueName);
                    if (oValue is int)
                    {
                        sValue = "0x" + ((int)oValue).ToString("x8");
                    }
                    else if (oValue is long)
                    {
                        sValue = "0x" + ((long)oValue).ToString("x16");
                    }
                    else if (oValue is byte[])
                    {
                        sValue = BitConverter.ToString((byte[])oValue).Replace("-", string.Empty).ToLower();
                    }
                    else if (oValue is string[])
                    {
                        sValue = string.Join(Environment.NewLine, (string[])oValue);
                    }
                    else if (oValue != null)
                    {
                        sValue = Convert.ToString(oValue);
                    }
                }
            }
            catch (Exception ex)
            {
                oLogger.WriteLog("cBrowserCleanerGlobal", "GetValueOfRegistryKey", ex.Message);
            }
            return sValue;
        }

        /// <summary>
        /// The major version of Internet Explorer (svcVersion, else Version), or 0 when it is not
        /// installed.
        /// </summary>
        public static int GetIeMajorVersion()
        {
            int nVersion = 0;
            try
            {
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer", false);
                if (oKey != null)
                {
                    string sVersion = GetValueOfRegistryKey(oKey, "svcVersion");
                    if (string.IsNullOrEmpty(sVersion))
                    {
                        sVersion = GetValueOfRegistryKey(oKey, "Version");
                    }
                    oKey.Close();

                    if (!string.IsNullOrEmpty(sVersion))
                    {
                        int.TryParse(sVersion.Split('.')[0], out nVersion);
                    }
                }
            }
            catch (Exception ex)
            {
                oLogger.WriteLog("cBrowserCleanerGlobal", "GetIeMajorVersion", ex.Message);
            }
            return nVersion;
        }

        /// <summary>
        /// The organisation (else the common name) of the certificate that signed the file, or
        /// empty for an unsigned or missing file.
        /// </summary>
        public static string GetPublisherFromDigitalSignature(string sFilePath)
        {
            string sPublisher = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(sFilePath) && File.Exists(sFilePath))
                {
                    X509Certificate2 oCert = new X509Certificate2(X509Certificate.CreateFromSignedFile(sFilePath));
                    sPublisher = oCert.GetNameInfo(X509NameType.SimpleName, false);
                    foreach (string sPart in oCert.Subject.Split(','))
                    {
                        string sTrim = sPart.Trim();
                        if (sTrim.StartsWith("O=", StringComparison.OrdinalIgnoreCase))
                        {
                            sPublisher = sTrim.Substring(2).Trim('"');
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Unsigned files throw here: they simply have no signer.
            }
            return sPublisher ?? string.Empty;
        }

        /// <summary>
        /// A string of the file's version resource: "Company" or "CompanyName", "Product",
        /// "Description" and so on (the FileVersionInfo property, with or without "Name").
        /// </summary>
        public static string getPropertyFromFile(string sFilePath, string sProperty)
        {
            string sValue = string.Empty;
            try
            {
                if (File.Exists(sFilePath))
                {
                    FileVersionInfo oInfo = FileVersionInfo.GetVersionInfo(sFilePath);
                    PropertyInfo oProperty = typeof(FileVersionInfo).GetProperty(sProperty) ?? typeof(FileVersionInfo).GetProperty(sProperty + "Name");
                    if (oProperty == null && sProperty == "Description")
                    {
                        oProperty = typeof(FileVersionInfo).GetProperty("FileDescription");
                    }
                    if (oProperty != null)
                    {
                        sValue = Convert.ToString(oProperty.GetValue(oInfo, null));
                    }
                }
            }
            catch (Exception ex)
            {
                oLogger.WriteLog("cBrowserCleanerGlobal", "getPropertyFromFile", ex.Message);
            }
            return sValue ?? string.Empty;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int nBufferMax);

        private const uint LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

        /// <summary>
        /// A string of a DLL's string table ("res://" names in the registry), or empty.
        /// </summary>
        public static string GetStringFromResourceDll(string sDllFile, int nResourceId)
        {
            string sValue = string.Empty;
            try
            {
                if (File.Exists(sDllFile))
                {
                    IntPtr hModule = LoadLibraryEx(sDllFile, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
                    if (hModule != IntPtr.Zero)
                    {
                        StringBuilder sBuffer = new StringBuilder(1024);
                        if (LoadString(hModule, (uint)nResourceId, sBuffer, sBuffer.Capacity) > 0)
                        {
                            sValue = sBuffer.ToString();
                        }
                        FreeLibrary(hModule);
                    }
                }
            }
            catch (Exception ex)
            {
                oLogger.WriteLog("cBrowserCleanerGlobal", "GetStringFromResourceDll", ex.Message);
            }
            return sValue;
        }

        /// <summary>
        /// True when a process of that name runs ("firefox" or "firefox.exe"; no case).
        /// </summary>
        public static bool IsProcessRunning(string sProcessName)
        {
            try
            {
                if (string.IsNullOrEmpty(sProcessName))
                {
                    return false;
                }
                string sName = sProcessName;
                if (sName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                {
                    sName = sName.Substring(0, sName.Length - 4);
                }
                foreach (Process oProcess in Process.GetProcesses())
                {
                    try
                    {
                        if (string.Equals(oProcess.ProcessName, sName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                    catch
                    {
                        // A process that ended meanwhile has no name any more.
                    }
                }
            }
            catch (Exception ex)
            {
                oLogger.WriteLog("cBrowserCleanerGlobal", "IsProcessRunning", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// An object graph of serializable types (the backup records) as bytes.
        /// </summary>
        public static byte[] GetObjectToByteArray(object oObject)
        {
            using (MemoryStream oStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(oStream, oObject);
                return oStream.ToArray();
            }
        }

        public static object GetByteArrayToObject(byte[] arrBytes)
        {
            using (MemoryStream oStream = new MemoryStream(arrBytes))
            {
                return new BinaryFormatter().Deserialize(oStream);
            }
        }

        /// <summary>
        /// An XML node as the UTF-8 bytes of its markup.
        /// </summary>
        public static byte[] GetObjectToByteArrayXml(XmlNode oNode)
        {
            return Encoding.UTF8.GetBytes(oNode.OuterXml);
        }

        /// <summary>
        /// The node written by GetObjectToByteArrayXml, in a document of its own; oType is the
        /// type asked for (XmlNode).
        /// </summary>
        public static object GetByteArrayToObjectXml(byte[] arrBytes, Type oType)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(Encoding.UTF8.GetString(arrBytes));
            return oDoc.DocumentElement;
        }

        #endregion
    }
}
