using System;
using System.IO;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// Keeps the files, folders and registry items that could not be removed while Windows runs,
    /// for the native cleaner to remove at the next start. Each entry is one line of
    /// NativeDelete.dat in the application data folder: type, action, spyware name and path,
    /// separated by '|'.
    /// </summary>
    public class cNativeDelete
    {
        public enum eNativeDeleteType
        {
            NATIVE_ENTRY_FILE,
            NATIVE_ENTRY_FOLDER,
            NATIVE_ENTRY_REGISTRY
        }

        public enum eNativeDeleteAction
        {
            NATIVE_ACTION_DELETE
        }

        private CUtils oUtils = new CUtils();

        public string EntriesFilePath
        {
            get { return Path.Combine(oUtils.getAppDataApplicationPath(), "NativeDelete.dat"); }
        }

        public bool AddFileToNativeDelete(string sSpywareName, string sPath, eNativeDeleteType oType, eNativeDeleteAction oAction)
        {
            try
            {
                File.AppendAllText(EntriesFilePath, string.Join("|", oType, oAction, sSpywareName, sPath) + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} : {1}", this, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// sRegistryPath is "root\subkey\value name"; with an empty value name (a path ending in
        /// '\') the whole key is removed. The entry carries no spyware name.
        /// </summary>
        public bool AddRegistryToNativeClean(string sRegistryPath)
        {
            return AddFileToNativeDelete(string.Empty, sRegistryPath, eNativeDeleteType.NATIVE_ENTRY_REGISTRY, eNativeDeleteAction.NATIVE_ACTION_DELETE);
        }
    }
}
