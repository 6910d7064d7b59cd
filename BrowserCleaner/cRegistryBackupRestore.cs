using ScanEngine.Core;

namespace BrowserCleaner
{
    /// <summary>
    /// Backs up registry keys or values to a .reg file and imports such a file again, in the same
    /// way and format as the quarantine does it (cQuarantineSpyware.Backup_Restore_Registry): a
    /// whole key is exported and imported by regedit, a single value is written by hand.
    /// </summary>
    public class cRegistryBackupRestore
    {
        /// <summary>
        /// bBackup true exports sRegKey (only the value sRegValue when one is given) to
        /// sRegistryFilePath; false imports sRegistryFilePath and deletes it after a good import.
        /// </summary>
        public bool Backup_Restore_Registry(string sRegistryFilePath, bool bBackup, string sRegKey, string sRegValue)
        {
            return new cQuarantineSpyware().Backup_Restore_Registry(sRegistryFilePath, bBackup, sRegKey, sRegValue);
        }
    }
}
