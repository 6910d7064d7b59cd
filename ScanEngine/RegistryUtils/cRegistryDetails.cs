using System;
using System.Linq;

using ScanEngine.Utils;
using ScanEngine.Core;

namespace ScanEngine.RegistryUtils
{
    /// <summary>
    /// Hold details of a specific registry key.
    /// </summary>
    public class cRegistryDetails
    {
        /// <summary>
        /// The field defaults describe AppInit_DLLs under HKEY_LOCAL_MACHINE. The parameterless
        /// constructor therefore yields that entry with empty default data, a delete-value action,
        /// a reset action and no restart.
        /// </summary>
        public cEnums.eWindowsSettingSection    m_Section = cEnums.eWindowsSettingSection.APPINIT_DLLS;
        private String _sRootKey                = "HKEY_LOCAL_MACHINE";
        private String _sRegKey                 = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Windows";
        private String _sRegValueName           = "AppInit_DLLs";
        private String m_RegDefaultValueData    = "";
        private cEnums.eActionType              m_Action = cEnums.eActionType.DELETE_VALUE;
        private cEnums.eActionToPerform         m_ActionToPerform = cEnums.eActionToPerform.RESET_REG_VALUE;
        private cEnums.eRestartType             m_RebootType = cEnums.eRestartType.NONE;
        /// <summary>
        /// Neither ScanIn64View nor ServiceName is set by the full constructor. They keep false and
        /// an empty string unless assigned afterwards.
        /// </summary>
        private bool                            m_ScanIn64View = false;
        private String                          m_ServiceName = "";

        #region Properties

        /// <summary>
        /// Registry section.
        /// </summary>
        public cEnums.eWindowsSettingSection Section
        {
            get { return this.m_Section; }
            set { this.m_Section = value; }
        }

        /// <summary>
        /// Contains the root key.
        /// </summary>
        public String RootKey
        {
            get { return this._sRootKey; }
            set { this._sRootKey = value; }
        }

        /// <summary>
        /// Contains the name of the entry in the registry to check.
        /// </summary>
        public String RegKey
        {
            get { return this._sRegKey; }
            set { this._sRegKey = value; }
        }

        /// <summary>
        /// Contains the registry value name.
        /// </summary>
        public String RegValueName
        {
            get { return this._sRegValueName; }
            set { this._sRegValueName = value; }
        }

        /// <summary>
        /// Containers the registry default value's data.
        /// </summary>
        public String RegDefaultValueData
        {
            get { return this.m_RegDefaultValueData; }
            set { this.m_RegDefaultValueData = value; }
        }

        /// <summary>
        /// Contains what action needs to be performed on the registry.
        /// </summary>
        public cEnums.eActionType Action
        {
            get { return this.m_Action; }
            set { this.m_Action = value; }
        }

        /// <summary>
        /// Contians what action the user has pre-set should be performed upon encounierments with the value.
        /// </summary>
        public cEnums.eActionToPerform ActionToPerform
        {
            get { return this.m_ActionToPerform; }
            set { this.m_ActionToPerform = value; }
        }

        /// <summary>
        /// Which reboot type is required upon acion on the registry key.
        /// </summary>
        public cEnums.eRestartType RebootType
        {
            get { return this.m_RebootType; }
            set { this.m_RebootType = value; }
        }

        /// <summary>
        /// Scan in 64bit view of registry.
        /// </summary>
        public bool ScanIn64View
        {
            get { return this.m_ScanIn64View; }
            set { this.m_ScanIn64View = value; }
        }

        /// <summary>
        /// The name of the service to check for.
        /// </summary>
        public String ServiceName
        {
            get { return this.m_ServiceName;  }
            set { this.m_ServiceName = value; }
        }

        #endregion Properties

        /// <summary>
        /// Two details are equal whenever their Section matches, even if keys, value names or
        /// actions differ. Anything that is not a cRegistryDetails, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            //NOTE: We only need to compare the section enums, if the section enums match then the details
            // were loaded from the registry manager database. 
            if (obj is cRegistryDetails)
            {
                cRegistryDetails oTempDetails = (cRegistryDetails)obj;

                if(oTempDetails.Section.Equals(this.m_Section)) 
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            return this.m_Section.GetHashCode();
        }

        public cRegistryDetails(){}

        /// <summary>
        /// Constructor that  sets all the details required to setup and assess a registry key.
        /// </summary>
        /// <param name="oSection">Registry section.</param>
        /// <param name="oRootKey">The root key.</param>
        /// <param name="oRegKey">The name of the key in the registry.</param>
        /// <param name="oRegValueName">The registry value name.</param>
        /// <param name="oRegDefaultValueData">The registry value's default data.</param>
        /// <param name="oAction">Action to be performed.</param>
        /// <param name="oActionToPerform">Action to be performed when a bad value is found.</param>
        /// <param name="oRebootType">Reboot type.</param>
        public cRegistryDetails(cEnums.eWindowsSettingSection oSection, 
                                   String                     oRootKey, 
                                   String                     oRegKey, 
                                   String                     oRegValueName,
                                   String                     oRegDefaultValueData,
                                   cEnums.eActionType         oAction,
                                   cEnums.eActionToPerform    oActionToPerform,
                                   cEnums.eRestartType        oRebootType)
        {
            // Section, default data and actions go straight to the fields, while the key names
            // pass through their setters, which only store the value.
            this.m_Section                = oSection;
            this.RootKey                  = oRootKey;
            this.RegKey                   = oRegKey;
            this.RegValueName             = oRegValueName;
            this.m_RegDefaultValueData    = oRegDefaultValueData;
            this.m_Action                 = oAction;
            this.m_ActionToPerform        = oActionToPerform;
            this.m_RebootType             = oRebootType;
        }

        /// <summary>
        /// Function used to return the matching windows registry hive.
        /// </summary>
        /// <param name="sRoot">Name of hive.</param>
        /// <returns>The windows registry hive.</returns>
        public Microsoft.Win32.RegistryKey GetRegistryHive(String sRoot)
        {
            // Only the five full hive names are recognised, in any letter case. Short forms such
            // as "HKLM" or any other text return null.
            CUtils oUtils = new CUtils();

            Microsoft.Win32.RegistryKey oKey = null; //Registry key to return.

            // A null sRoot throws here, is logged and also ends with null, so a null result covers
            // both an unknown name and a failure.
            try
            {
                //Root key.
                if (sRoot.ToUpper().Equals("HKEY_CLASSES_ROOT"))
                {
                    oKey = Microsoft.Win32.Registry.ClassesRoot;
                }
                else if (sRoot.ToUpper().Equals("HKEY_CURRENT_USER"))
                {
                    oKey = Microsoft.Win32.Registry.CurrentUser;
                }
                else if (sRoot.ToUpper().Equals("HKEY_LOCAL_MACHINE"))
                {
                    oKey = Microsoft.Win32.Registry.LocalMachine;
                }
                else if (sRoot.ToUpper().Equals("HKEY_USERS"))
                {
                    oKey = Microsoft.Win32.Registry.Users;
                }
                else if (sRoot.ToUpper().Equals("HKEY_CURRENT_CONFIG"))
                {
                    oKey = Microsoft.Win32.Registry.CurrentConfig;
                }
                
            }
            catch(Exception e)
            {
                // Formatting this prints the type name, since ToString is not overridden here.
                oUtils.WriteToFile(String.Format("{0} failed to get registry hive: {1}", this, e.Message));
            }

            return oKey;
        }
    }
}
