/*
 * Backs up, removes, restores and toggles Opera add-ons for the current user. A widget is found in
 * one of two ways. The first is the profile's Extensions\widgets.xml: the matching entry is
 * serialized with its resource and folder paths into a byte array, and its files go into a zip.
 * The second is an HKCU registry subkey of type "widget": that key is exported to a ".bak" file
 * and zipped with the widget folder. Each restore method takes the byte array and zip made by its
 * matching backup method and puts the files, XML entry or registry key back. Most methods check
 * m_Installed first and log any exception under "Opera" instead of throwing, returning false.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using System.Xml;
using System.ServiceProcess;
using ScanEngine.Utils;
namespace BrowserCleaner
{
    public partial class cOpera : IDisposable
    {
        /// <summary>
        /// Backup Opera widget of a given widget ID.
        /// </summary>
        /// <param name="sWidgetIdToRemove">widget ID</param>
        /// <param name="sExtensionPath">path to widget</param>
        /// <param name="objData">return object data to backup/restore</param>
        /// <param name="sBackupFileName">zip file name with complete path - widget files only</param>
        /// <returns></returns>
        public bool BackupOperaExtensions(string sWidgetIdToRemove, string sExtensionPath, ref byte[] objData, string sBackupFileName)
        {
            // Holds success
            bool bSuccess = false;

            // Without Opera installed, nothing is read or written and the caller gets false.
            if (m_Installed == false)
            {
                return false;
            }

            // An empty or null widget id returns false before any file is touched.
            if (string.IsNullOrEmpty(sWidgetIdToRemove))
            {
                return bSuccess;
            }

            try
            {
                // Get the widget.xml file
                string sXMLFile=Path.Combine(sLocalProfileFolderPath, "Extensions\\widgets.xml");

                bool bWidgetFound=false;
                // If widgets.xml does not exist, bSuccess stays false and no archive is made.
                if (File.Exists(sXMLFile))
                {
                    XmlDocument oDoc = new XmlDocument();
                    // A null resolver stops the load from fetching any external DTD or entity the
                    // file refers to.
                    oDoc.XmlResolver = null;
                    oDoc.Load(sXMLFile);

                    if (oDoc.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode oNode in oDoc.ChildNodes)
                        {

                            // Only a top-level element named "widgets", compared
                            // case-insensitively, that has children is searched.
                            if (oNode.Name.ToLower() == "widgets" && oNode.ChildNodes.Count > 0)
                            {
                                foreach (XmlNode oChild in oNode.ChildNodes)
                                {
                                    // Each widget element with children is read through its "id"
                                    // attribute; if that attribute is absent, Attributes["id"] is
                                    // null and the NullReferenceException ends up in the catch
                                    // below.
                                    if (oChild.ChildNodes.Count > 0)
                                    {
                                        string sId = string.Empty;
                                        sId = oChild.Attributes["id"].Value;
                                        // Ids are matched case-insensitively, so "ABC" matches
                                        // "abc".
                                        if (sId.ToLower() == sWidgetIdToRemove.ToLower())
                                        {
                                            string sResource = string.Empty;
                                            string sLocation = string.Empty;
                                            string sIcon = string.Empty;
                                            string sType = string.Empty;
                                            string sAccessKey = string.Empty;
                                            string sPublicKey = string.Empty;
                                            string sPath = string.Empty;

                                            // Each property child is identified by its "name"
                                            // attribute and gives its first text node as the
                                            // value; names not listed here are ignored.
                                            foreach (XmlNode oPropNode in oChild.ChildNodes)
                                            {
                                                string sValue = string.Empty;
                                                // A property element with no content yields an empty
                                                // value.
                                                if (oPropNode.ChildNodes.Count > 0)
                                                {
                                                    sValue = oPropNode.FirstChild.Value;
                                                }

                                                string sName = oPropNode.Attributes["name"].Value;
                                                if (!string.IsNullOrEmpty(sName))
                                                {
                                                    sName = sName.ToLower();
                                                }

                                                if (sName == "resource")
                                                {
                                                    sResource = sValue;
                                                }
                                                else if (sName == "location")
                                                {
                                                    sLocation = sValue;
                                                }
                                                else if (sName == "icon")
                                                {
                                                    sIcon = sValue;
                                                }
                                                else if (sName == "type")
                                                {
                                                    sType = sValue;
                                                }
                                                else if (sName == "access_key")
                                                {
                                                    sAccessKey = sValue;
                                                }
                                                else if (sName == "public_key")
                                                {
                                                    sPublicKey = sValue;
                                                }
                                            }

                                            // Get the complete widget path
                                            if (!string.IsNullOrEmpty(sResource))
                                            {
                                                // Relative resource paths are resolved against the
                                                // profile folders. For example, "../widgets/w.zip"
                                                // becomes sLocalProfileFolderPath combined with
                                                // "widgets/w.zip". Replace removes every occurrence
                                                // of the marker, not only the leading one.
                                                if (sResource.StartsWith("../"))
                                                {
                                                    sResource = sResource.Replace("../", string.Empty);
                                                    sResource = Path.Combine(sLocalProfileFolderPath, sResource);
                                                }
                                                else if (sResource.StartsWith("/~/"))
                                                {
                                                    sResource = sResource.Replace("/~/", string.Empty);
                                                    sResource = Path.Combine(sRomingProfileFolderPath, sResource);
                                                }

                                                // The widget's folder is taken to be
                                                // Extensions\<id>, beside widgets.xml; it is only
                                                // set when a resource value exists.
                                                sPath = Path.Combine(Path.GetDirectoryName(sXMLFile), sId);
                                            }

                                            // Initialize the log objects
                                            ArrayList objLogData = new ArrayList();
                                            // The item order is a contract with
                                            // RestoreOperaExtensions, which reads index 0 as id, 1
                                            // as resource, 2 as folder and 3 as the XML bytes of
                                            // the widget element.
                                            objLogData.Add(sWidgetIdToRemove);
                                            objLogData.Add(sResource);
                                            objLogData.Add(sPath);
                                            byte[] newXmlData = cBrowserCleanerGlobal.GetObjectToByteArrayXml(oChild);
                                            objLogData.Add(newXmlData);
                                            // objData is only replaced when a matching widget is
                                            // found.
                                            objData = cBrowserCleanerGlobal.GetObjectToByteArray(objLogData);

                                            // Compress the widget files
                                            cXceedZip oZip = new cXceedZip();
                                            // An existing archive is deleted so the new one holds
                                            // only this widget's files.
                                            if (File.Exists(sBackupFileName))
                                            {
                                                File.Delete(sBackupFileName);
                                            }
                                            // The archive gets the widget folder's contents first.
                                            oZip.CreateArchive(sBackupFileName, sPath);
                                            // The resource file is then appended under its bare
                                            // file name; RestoreOperaExtensions looks for it there
                                            // after extraction.
                                            oZip.Append(sBackupFileName, sResource, "\\" + Path.GetFileName(sResource));
                                            oZip.Dispose();

                                            bWidgetFound = true;
                                            // Stops at the first matching widget; the flag below
                                            // also breaks the outer loop.
                                            break;
                                        }
                                    }
                                }
                                if (bWidgetFound)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    oDoc = null;
                    // True whenever widgets.xml exists and loads, even if no widget matched, in
                    // which case objData is unchanged and no archive is written.
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the method returns false.
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to backup", ex.Message);
            }
            return bSuccess;
        }


        /// <summary>
        /// Restore Opera widget from its backup data.
        /// </summary>
        /// <param name="sExtensionPath">path to widget</param>
        /// <param name="objData">have widget data to restore widget.xml</param>
        /// <param name="sBackupFileName">zip file name with complete path - widget files only</param>
        /// <returns></returns>
        public bool RestoreOperaExtensions(string sExtensionPath, ref byte[] objData, string sBackupFileName)
        {
            // Holds success
            bool bSuccess = false;

            // Without Opera installed, nothing is restored.
            if (m_Installed == false)
            {
                return false;
            }

            try
            {
                // Get the widget.xml file
                string sXMLFile = Path.Combine(sLocalProfileFolderPath, "Extensions\\widgets.xml");

                // The widgets.xml file must still exist; otherwise the method returns false and
                // neither files nor entry are restored.
                if (File.Exists(sXMLFile))
                {
                    XmlDocument oDoc = new XmlDocument();
                    oDoc.XmlResolver = null;
                    oDoc.Load(sXMLFile);

                    if (oDoc.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode oNode in oDoc.ChildNodes)
                        {

                            // objData is deserialized and its entry appended for every top-level
                            // "widgets" element found.
                            if (oNode.Name.ToLower() == "widgets")
                            {
                                // Index layout comes from BackupOperaExtensions: 0 id, 1 resolved
                                // resource path, 2 widget folder, 3 serialized XML element.
                                ArrayList objLogData = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);
                                string sWidgetId = Convert.ToString(objLogData[0]);
                                string sResource = Convert.ToString(objLogData[1]);
                                string sPath = Convert.ToString(objLogData[2]);
                                XmlNode oXmlNode = (XmlNode)cBrowserCleanerGlobal.GetByteArrayToObjectXml((byte[])objLogData[3], typeof(XmlNode));
                                // The deserialized node belongs to a different XmlDocument, and
                                // AppendChild rejects foreign nodes, so it is imported into this
                                // document first.
                                XmlNode importNode = oNode.OwnerDocument.ImportNode(oXmlNode, true);
                                // The entry is appended as the last child, not at its former
                                // position.
                                oNode.AppendChild(importNode);

                                // Un compress the widget files
                                cXceedZip oZip = new cXceedZip();

                                // The widget folder is recreated when absent so extraction has a
                                // target.
                                if (Directory.Exists(sPath) == false)
                                {
                                    Directory.CreateDirectory(sPath);
                                }
                                // Extracts every file into the widget folder, including the
                                // resource file stored at the archive root.
                                oZip.ExtractArchive(sBackupFileName, sPath, "*.*", string.Empty);

                                string sFileName = Path.GetFileName(sResource);
                                string sNewFilePath = Path.Combine(sPath, sFileName);
                                // The extracted resource file is moved back to its original
                                // location; File.Move throws if a file already exists there, and
                                // that exception skips the Save below.
                                if (File.Exists(sNewFilePath))
                                {
                                    // Move all the files back
                                    File.Move(sNewFilePath, sResource);
                                }
                                oZip.Dispose();
                            }
                        }
                    }
                    // widgets.xml is only rewritten after the entry is appended and the files are
                    // extracted.
                    oDoc.Save(sXMLFile);
                    oDoc = null;
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and false is returned; an unsaved XML change is discarded
                // with oDoc.
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to restore", ex.Message);
            }
            return bSuccess;
        }


        /// <summary>
        /// Removes Opera widget.
        /// </summary>
        /// <param name="sLocationToRemove"></param>
        /// <returns></returns>
        public bool RemoveWidgets(string sLocationToRemove)
        {
            // Holds success
            bool bSuccess = false;

            // Without Opera installed, nothing is removed.
            if (m_Installed == false)
            {
                return false;
            }

            // An empty location could match nothing, so the call returns false at once.
            if (string.IsNullOrEmpty(sLocationToRemove))
            {
                return bSuccess;
            }

            try
            {
                // Delete the Widget entries
                RegistryKey oRootKey = Registry.CurrentUser.OpenSubKey("Software\\Opera Software\\Opera Browser Extensions", true);
                // A missing extensions key means there is nothing to remove, and the method still
                // returns true.
                if (oRootKey != null)
                {
                    // The names are taken as an array up front, so deleting a subkey inside the
                    // loop does not disturb the enumeration.
                    string[] sSubKeyNames = oRootKey.GetSubKeyNames();
                    foreach (string sSubKey in sSubKeyNames)
                    {
                        RegistryKey oKey = oRootKey.OpenSubKey(sSubKey, true);
                        if (oKey != null)
                        {
                            object objValue = oKey.GetValue("type");
                            if (objValue != null)
                            {
                                string sType = Convert.ToString(objValue);
                                // The type must equal "widget" exactly (case-sensitive), while the
                                // location below is compared case-insensitively.
                                if (string.IsNullOrEmpty(sType) == false && sType == "widget")
                                {
                                    object objLocationValue = oKey.GetValue("location");
                                    if (objLocationValue != null)
                                    {
                                        string sLocationValue = Convert.ToString(objLocationValue);
                                        if (string.IsNullOrEmpty(sLocationValue) == false && sLocationValue.ToLower() == sLocationToRemove.ToLower())
                                        {
                                            // The widget folder is deleted recursively before its
                                            // registry entry; if the delete throws, the key is
                                            // kept and false is returned.
                                            Directory.Delete(sLocationValue, true);
                                            // The subkey handle is closed before its tree is
                                            // deleted through the parent key.
                                            oKey.Close();
                                            oRootKey.DeleteSubKeyTree(sSubKey);
                                            // Only the first widget with that location is removed;
                                            // the key is already closed, so skipping the Close
                                            // below is harmless.
                                            break;
                                        }
                                    }
                                }
                            }
                            oKey.Close();
                        }
                        oKey = null;
                    }
                    oRootKey.Close();
                }
                oRootKey = null;
                // True when the scan finishes, whether or not a widget matched.
                bSuccess = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to remove widgets", ex.Message);
            }
            return bSuccess;
        }

        /// <summary>
        /// Backup Opera widget
        /// </summary>
        /// <param name="sLocationToRemove"></param>
        /// <returns></returns>
        public bool BackupWidgets(string sLocationToRemove, ref byte[] objData, string sBackupFileName)
        {
            // Holds success
            bool bSuccess = false;

            // Without Opera installed, nothing is backed up.
            if (m_Installed == false)
            {
                return false;
            }

            // An empty location returns false without scanning the registry.
            if (string.IsNullOrEmpty(sLocationToRemove))
            {
                return bSuccess;
            }

            try
            {
                // Find the widget
                RegistryKey oRootKey = Registry.CurrentUser.OpenSubKey("Software\\Opera Software\\Opera Browser Extensions", true);
                if (oRootKey != null)
                {
                    string[] sSubKeyNames = oRootKey.GetSubKeyNames();
                    foreach (string sSubKey in sSubKeyNames)
                    {
                        RegistryKey oKey = oRootKey.OpenSubKey(sSubKey, true);
                        if (oKey != null)
                        {
                            object objValue = oKey.GetValue("type");
                            if (objValue != null)
                            {
                                string sType = Convert.ToString(objValue);
                                if (string.IsNullOrEmpty(sType) == false && sType == "widget")
                                {
                                    object objLocationValue = oKey.GetValue("location");
                                    if (objLocationValue != null)
                                    {
                                        string sLocationValue = Convert.ToString(objLocationValue);
                                        if (string.IsNullOrEmpty(sLocationValue) == false && sLocationValue.ToLower() == sLocationToRemove.ToLower())
                                        {
                                            // oKey.Name is the full key path, beginning with
                                            // HKEY_CURRENT_USER, which is what the export
                                            // receives.
                                            string sPath = oKey.Name;
                                            oKey.Close();

                                            string sBackupFileQuery = sBackupFileName;
                                            string sTempDir = Path.GetDirectoryName(sBackupFileQuery);
                                            string sTempFileName = Path.GetFileNameWithoutExtension(sBackupFileQuery) + ".bak";
                                            // The registry export path keeps the archive's folder
                                            // and base name with a ".bak" extension, e.g.
                                            // C:\B\w1.zip gives C:\B\w1.bak.
                                            sTempDir = Path.Combine(sTempDir, sTempFileName);

                                            // An empty value name exports the whole widget key.
                                            bool bResult = BackupRegistryItem(sTempDir, sPath, string.Empty);
                                            if (bResult == false)
                                            {
                                                // If the registry export fails, no archive is made
                                                // and the method returns false.
                                                oRootKey.Close();
                                                return false;
                                            }

                                            // Compress
                                            cXceedZip oZip = new cXceedZip();
                                            if (File.Exists(sBackupFileName))
                                            {
                                                File.Delete(sBackupFileName);
                                            }
                                            // The archive holds the widget folder's contents plus
                                            // the .bak file at its root under its file name.
                                            oZip.CreateArchive(sBackupFileName, sLocationToRemove);
                                            oZip.Append(sBackupFileName, sTempDir, "\\" + sTempFileName);
                                            oZip.Dispose();

                                            // The standalone .bak file is removed once it is
                                            // inside the archive.
                                            if (File.Exists(sTempDir))
                                            {
                                                File.Delete(sTempDir);
                                            }

                                            // Add the path name for removal
                                            ArrayList objLogData = new ArrayList();
                                            // RestoreWidgets reads index 1 for the .bak name;
                                            // index 0 holds the widget location.
                                            objLogData.Add(sLocationToRemove);
                                            objLogData.Add(sTempFileName);
                                            objData = cBrowserCleanerGlobal.GetObjectToByteArray(objLogData);

                                            // Only the first widget with that location is backed
                                            // up.
                                            break;
                                        }
                                    }
                                }
                            }
                            oKey.Close();
                        }
                        oKey = null;
                    }
                    oRootKey.Close();
                }
                oRootKey = null;
                // True even when no widget matched; in that case objData is unchanged and no
                // archive exists.
                bSuccess = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to backup", ex.Message);
            }
            return bSuccess;
        }


        /// <summary>
        /// Restore Opera widget
        /// </summary>
        /// <param name="sLocationToRemove"></param>
        /// <param name="objData"></param>
        /// <param name="sBackupFileName"></param>
        /// <returns></returns>
        public bool RestoreWidgets(string sLocationToRemove, ref byte[] objData, string sBackupFileName)
        {
            // Holds success
            bool bSuccess = false;

            if (m_Installed == false)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sLocationToRemove))
            {
                return bSuccess;
            }

            try
            {
                // objData must be the list written by BackupWidgets, with the .bak file name at
                // index 1.
                ArrayList objLogData = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);
                string sTempFileName = Convert.ToString(objLogData[1]);

                // Uncompress
                cXceedZip oZip = new cXceedZip();

                // The widget folder is recreated when absent, since it is also the extraction
                // target.
                if (Directory.Exists(sLocationToRemove) == false)
                {
                    Directory.CreateDirectory(sLocationToRemove);
                }

                // Extraction puts the folder contents back and leaves the .bak file at
                // location\<name>.bak.
                oZip.ExtractArchive(sBackupFileName, sLocationToRemove,"*.*",string.Empty);

                string sTempDir = Path.Combine(sLocationToRemove, sTempFileName);

                // The registry key is imported only when the .bak file was extracted. The file is
                // deleted only after a successful import; otherwise it stays in the widget folder.
                if (File.Exists(sTempDir))
                {
                    bool bResult = RestoreRegistryItem(sTempDir);
                    if (bResult == true)
                    {
                        File.Delete(sTempDir);
                    }
                }
                oZip.Dispose();

                // True once extraction finishes, even if the .bak file was missing or the import
                // failed.
                bSuccess = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to restore", ex.Message);
            }
            return bSuccess;
        }


        /// <summary>
        /// Backup reg item.
        /// </summary>
        /// <param name="sBackupFileName"></param>
        /// <param name="sRegPath"></param>
        /// <param name="sValueName"></param>
        /// <returns></returns>
        public bool BackupRegistryItem(string sBackupFileName, string sRegPath, string sValueName)
        {
            // Holds success
            bool bSuccess = false;

            try
            {
                if (m_Installed == false)
                {
                    return false;
                }

                cRegistryBackupRestore oRegBackupRestore = new cRegistryBackupRestore();
                // Passing true selects export mode: sRegPath is written to sBackupFileName, and an
                // empty value name covers the whole key.
                bSuccess = oRegBackupRestore.Backup_Restore_Registry(sBackupFileName, true, sRegPath, sValueName);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to backup", ex.Message);
            }
            return bSuccess;
        }


        /// <summary>
        /// Restore Reg item.
        /// </summary>
        /// <param name="sBackupFileName"></param>
        /// <returns></returns>
        public bool RestoreRegistryItem(string sBackupFileName)
        {
            // Holds success
            bool bSuccess = false;

            try
            {
                if (m_Installed == false)
                {
                    return false;
                }

                cRegistryBackupRestore oRegBackupRestore = new cRegistryBackupRestore();
                // Passing false selects import mode; the key path and value come from the backup
                // file, so both are empty here.
                bSuccess = oRegBackupRestore.Backup_Restore_Registry(sBackupFileName, false, string.Empty, string.Empty);

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to restore", ex.Message);

            }
            return bSuccess;
        }

        /// <summary>
        /// Enable/Disable extension.
        /// </summary>
        /// <param name="sKeyToEnable"></param>
        /// <param name="State"></param>
        public void EnDisExtensions(string sKeyToEnable, int State)
        {
            if (m_Installed == true)
            {
                try
                {
                    // Without a roaming profile folder no profile is changed.
                    if (Directory.Exists(sRomingProfileFolderPath))
                    {
                        // The loop runs once for each profile subfolder and writes that profile's
                        // managed items file.
                        string[] sPInfs = Directory.GetDirectories(sRomingProfileFolderPath);
                        foreach (string sPInfPath in sPInfs)
                        {
                            // m_Stop is read before each profile, so setting it skips the
                            // remaining profiles.
                            if (m_Stop == false)
                            {
                                EnableDisableOperaExtensions(Path.Combine(sPInfPath, "Extensions\\managed_items.json"), sKeyToEnable, State);
                            }
                        }
                    }
                    return;
                }
                catch (Exception ex)
                {
                    cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Failed to Enable/Dsiable extensions", ex.Message);
                }
            }
        }


        /// <summary>
        /// Enable/Disable extensions.
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="state"></param>
        public bool EnableDisableOperaExtensions(string sFilePath, string sKeyToEnable,int state)
        {
            // Holds the status
            bool bIsDone = false;

            try
            {
                if (File.Exists(sFilePath))
                {

                    // The parsed result is expected to be nested Hashtables; a different shape
                    // makes the casts below throw, and the catch turns that into false.
                    object jsonString = JSON.JsonDecode(File.ReadAllText((sFilePath)));

                    if (jsonString != null)
                    {
                        Hashtable toplevel = (Hashtable)jsonString;

                        // The path explicitly_installed -> ADMIN -> sKeyToEnable must exist;
                        // otherwise the file is left untouched.
                        if (toplevel.ContainsKey("explicitly_installed") == true)
                        {
                            Hashtable strings = (Hashtable)toplevel["explicitly_installed"];

                            if (strings.ContainsKey("ADMIN") == true)
                            {
                                Hashtable strings2 = (Hashtable)strings["ADMIN"];

                                if (strings2.ContainsKey(sKeyToEnable) == true)
                                {
                                    Hashtable strings3 = (Hashtable)strings2[sKeyToEnable];
                                    {
                                        // Only entries with more than one property are rewritten.
                                        if (strings3.Count > 1)
                                        {
                                            // State 1 writes incognito = 0, and any other state
                                            // writes 1; for example, state 0 gives 1.
                                            strings3["incognito"] = state == 1 ? 0 : 1;

                                            // The whole document is re-encoded and overwrites the
                                            // file, so every other setting in it is written back
                                            // as parsed.
                                            string toStr = JSON.JsonEncode(toplevel);
                                            File.WriteAllText(sFilePath, toStr);
                                        }
                                        // The tables are cleared only after encoding, so this does
                                        // not affect what was written.
                                        strings3.Clear();
                                        strings3 = null;
                                    }
                                }
                                strings2.Clear();
                                strings2 = null;
                            }
                            strings.Clear();
                            strings = null;
                        }
                        toplevel.Clear();
                        toplevel = null;
                    }
                }
                // True also when the file does not exist or the key path is absent, since neither
                // counts as a failure.
                bIsDone = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to enable/disable extension", ex.Message);
            }
            // Return the result
            return bIsDone;
        }

        public delegate void delAddonFoundProgress(cAddonDetailOpera oAddonDetailOpera);

        public delegate void delItemFoundProgress(object[] drFoundItems);

        /// <summary>
        /// Callback signature that receives a cProgressEventArg snapshot.
        /// </summary>
        public delegate void delShowProgress(cProgressEventArg oProgress);

        /// <summary>
        /// Widgets are removed through RemoveWidgets, with sPath matched against the registry
        /// "location" value; plugins by deleting the file at sPath. Any other type leaves bSuccess
        /// false.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sWidgetId, string sPath)
        {
            // Holds success
            bool bSuccess = false;

            try
            {
                switch (oType)
                {
                    case enumAddonType.AddonTypeWidget:
                        bSuccess = RemoveWidgets(sPath);
                        break;
                    case enumAddonType.AddonTypePlugin:
                        {
                            // A plugin file that is already gone still counts as cleaned.
                            if (File.Exists(sPath))
                            {
                                File.Delete(sPath);
                            }
                            bSuccess = true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "Fail to clean", ex.Message);

            }
            return bSuccess;
        }

        
        public void Dispose()
        {
        }
    }
}
