using System;

namespace ScanEngine.Core
{
    /// <summary>
    /// Takes ownership of a registry key and grants the user full control, so that a protected
    /// key can be backed up and deleted. Registry keys carry no owner or access list in Mono's
    /// registry, so both calls have nothing to change there and return at once.
    /// </summary>
    public class cSecurity
    {
        public enum ROOT_KEY
        {
            HKEY_CLASSES_ROOT,
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE
        }

        [Flags]
        public enum eInheritenceFlags
        {
            Container_Inherit = 0x2
        }

        public enum EXTENDED_NAME_FORMAT
        {
            NameSamCompatible = 2
        }

        public enum SE_OBJECT_TYPE
        {
            SE_REGISTRY_KEY = 4
        }

        public enum eRegistryAccess
        {
            Registry_Full_Control = 0xF003F
        }

        public enum eAccessType
        {
            Access_Allowed
        }

        /// <summary>
        /// The user's name, as DOMAIN\user in the SAM-compatible form.
        /// </summary>
        public string UserName(EXTENDED_NAME_FORMAT oFormat)
        {
            return Environment.UserDomainName + "\\" + Environment.UserName;
        }

        public string UserName()
        {
            return Environment.UserName;
        }

        public void ChangeObjectOwnership(string sObjectName, SE_OBJECT_TYPE oObjectType)
        {
        }

        public void ChangeKeyPermissions(ROOT_KEY oRootKey, string sSubKey, string sUser, eRegistryAccess oAccess, eAccessType oAccessType, eInheritenceFlags oFlags)
        {
        }
    }
}
