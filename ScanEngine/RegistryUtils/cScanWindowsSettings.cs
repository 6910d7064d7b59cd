using System;
using System.Threading;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace ScanEngine.RegistryUtils
{
    /// <summary>
    /// Checks each Windows setting of cRegistrySections.lstRegDetails and keeps in
    /// lstErrorRegDetails those whose value is set and differs from the default.
    /// </summary>
    public class cScanWindowsSettings
    {
        public bool AbortScan { get; set; }
        public bool PauseScan { get; set; }

        public delegate void delWindowsSettingFound(cRegistryDetails oRegistryDetails);
        public event delWindowsSettingFound oWindowsSettingFoundEvent;

        public void ScanWindowsSettings()
        {
            CUtils oUtils = new CUtils();
            cRegistrySections.lstErrorRegDetails.Clear();

            foreach (cRegistryDetails oDetails in cRegistrySections.lstRegDetails)
            {
                while (PauseScan)
                {
                    Thread.Sleep(200);
                }

                if (AbortScan)
                {
                    return;
                }

                try
                {
                    using (Microsoft.Win32.RegistryKey oKey = oDetails.GetRegistryHive(oDetails.RootKey).OpenSubKey(oDetails.RegKey))
                    {
                        object oValue = oKey == null ? null : oKey.GetValue(oDetails.RegValueName);

                        if (oValue != null && !Convert.ToString(oValue).Equals(oDetails.RegDefaultValueData, StringComparison.OrdinalIgnoreCase))
                        {
                            cRegistrySections.lstErrorRegDetails.Add(oDetails);
                            if (oWindowsSettingFoundEvent != null) oWindowsSettingFoundEvent(oDetails);
                        }
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0} : {1}", this, ex.Message));
                }
            }
        }
    }
}
