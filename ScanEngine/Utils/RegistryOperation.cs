using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ScanEngine.Utils
{
    /// <summary>
    /// Registry access through advapi32 with an explicit 32-bit or 64-bit view. Also has reflection
    /// helpers that wrap raw handles in RegistryKey objects.
    /// </summary>
    public partial class RegistryOperation
    {
        /// <summary>
        /// Held position openSubKey in the registry
        /// </summary>
        private UIntPtr hkResult;
        /// <summary>
        /// Registry key handle HKEY_CLASSES_ROOT
        /// </summary>
        private static readonly UIntPtr HKEY_CLASSES_ROOT = new UIntPtr(0x80000000);
        /// <summary>
        /// Registry key handle HKEY_CURRENT_USER
        /// </summary>
        public static readonly UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001;
        /// <summary>
        /// Registry key handle HKEY_LOCAL_MACHINE
        /// </summary>
        public static readonly UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002;
        /// <summary>
        /// Registry key handle HKEY_USERS
        /// </summary>
        private static readonly UIntPtr HKEY_USERS = new UIntPtr(0x80000003);
        /// <summary>
        /// Registry key handle HKEY_PERFORMANCE_DATA
        /// </summary>
        private static readonly UIntPtr HKEY_PERFORMANCE_DATA = new UIntPtr(0x80000004);
        /// <summary>
        /// Registry key handle HKEY_CURRENT_CONFIG
        /// </summary>
        private static readonly UIntPtr HKEY_CURRENT_CONFIG = new UIntPtr(0x80000005);
        /// <summary>
        /// Registry key HKEY_DYN_DATA
        /// </summary>
        private static readonly UIntPtr HKEY_DYN_DATA = new UIntPtr(0x80000006);
        /// <summary>
        /// The value of the hiding opened registry key operation
        /// </summary>
        public static int KEY_QUERY_VALUE = 0x0001;
        /// <summary>
        /// Reading the value of operation
        /// </summary>
        public static int KEY_READ = 131097;
        /// <summary>
        /// Setting the value of operation
        /// </summary>
        public static int KEY_SET_VALUE = 0x0002;
        /// <summary>
        /// Create child key operation
        /// </summary>
        public static int KEY_CREATE_SUB_KEY = 0X0004;
        /// <summary>
        /// Enumerate child key operation
        /// </summary>
        public static int KEY_ENUMERATE_SUB_KEYS = 0x0008;
        /// <summary>
        /// OR-ed into the access mask to choose the 64-bit (0x0100) or 32-bit (0x0200) registry
        /// view.
        /// </summary>
        public static int KEY_WOW64_64KEY = 0x0100;
        public static int KEY_WOW64_32KEY = 0x0200;
        private bool bIs64BitKey;
        /// <summary>
        /// Win32 error codes returned by the registry functions. NoMoreEntries ends subkey
        /// enumeration.
        /// </summary>
        public const int Success = 0;
        public const int FileNotFound = 2;
        public const int AccessDenied = 5;
        public const int InvalidParameter = 87;
        public const int MoreData = 234;
        public const int NoMoreEntries = 259;
        public const int MarkedForDeletion = 1018;
        /// <summary>
        /// Character capacity of the subkey name buffer in GetSubKeys.
        /// </summary>
        public const int BufferMaxLength = 2048;
        /// <summary>
        /// Return value by path the root Enum
        /// </summary>
        /// <param name="strHive">Root of the path</param>
        /// <returns></returns>
        private UIntPtr retRegHive(string strHive)
        {
            // The match is exact and case-sensitive. Any other string, including null, falls back
            // to HKEY_LOCAL_MACHINE.
            switch (strHive)
            {
                case "HKEY_CLASSES_ROOT":
                    return HKEY_CLASSES_ROOT;
                case "HKEY_CURRENT_CONFIG":
                    return HKEY_CURRENT_CONFIG;
                case "HKEY_CURRENT_USER":
                    return HKEY_CURRENT_USER;
                case "HKEY_DYN_DATA":
                    return HKEY_DYN_DATA;
                case "HKEY_LOCAL_MACHINE":
                    return HKEY_LOCAL_MACHINE;
                case "HKEY_PERFORMANCE_DATA":
                    return HKEY_PERFORMANCE_DATA;
                case "HKEY_USERS":
                    return HKEY_USERS;
            }
            return HKEY_LOCAL_MACHINE;
        }
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegOpenKeyExW(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);
        [DllImport("advapi32.dll")]
        private static extern int RegCloseKey(UIntPtr hKey);
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegEnumKeyW(
            UIntPtr keyBase,
            int index,
            System.Text.StringBuilder nameBuffer,
            int bufferLength);
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", ExactSpelling = false)]
        public static extern int RegQueryValueEx_DllImport(
            UIntPtr hKey,
            string lpValueName,
            int lpReserved,
            out uint lpType,
            System.Text.StringBuilder lpData,
            ref int lpcbData);
        /// <summary>
        /// Change the registry lookup path information
        /// </summary>
        /// <param name="strKey">Current Save the corresponding key path</param>
        /// <param name="strData">Current value subkey lookup path needs to be modified</param>
        /// <param name="osBit">6432, the only button</param>
        /// <returns>Return string to find the registry path corresponding value, if not, return null</returns>
        public string RegFind(string strKey, string strData, int osBit)
        {
            // strKey must have the form "HIVE\subkey"; without a backslash Remove throws
            // ArgumentOutOfRangeException. Example: "HKEY_LOCAL_MACHINE\Software\X" gives hive
            // "HKEY_LOCAL_MACHINE" and subkey "Software\X".
            string[] strSpl = strKey.Split(new char[] {
                '\\'
            });
            string strSubKey = strKey.Remove(0, strSpl[0].Length + 1);
            int reg_keyval;
            // 32 selects the 32-bit view; any other value selects the 64-bit view.
            if (osBit == 32)
            {
                reg_keyval = KEY_WOW64_32KEY;
            }
            else
            {
                reg_keyval = KEY_WOW64_64KEY;
            }
            // KEY_READ is 0x20019, which already includes KEY_QUERY_VALUE (0x1), so the mask is
            // KEY_READ plus the view flag. The opened handle replaces whatever the hkResult field
            // held before.
            if (RegOpenKeyExW(retRegHive(strSpl[0]), strSubKey, 0, KEY_READ | KEY_QUERY_VALUE | reg_keyval, out hkResult) == 0)
            {
                uint lpType;
                // The buffer capacity is 100. The ANSI query takes lpcbData as a byte count equal
                // to that capacity. An empty strData reads the key's default value.
                System.Text.StringBuilder lpResult = new System.Text.StringBuilder(100);
                int lpcbData = lpResult.Capacity;
                RegQueryValueEx_DllImport(hkResult, strData, 0, out lpType, lpResult, ref lpcbData);
                RegCloseKey(hkResult);
                return lpResult.ToString();
            }
            else
            {
                // Null means only that the key could not be opened.
                return null;
            }
        }
        public UIntPtr GetRegistryKeyHandle(string regKeyPath)
        {
            if (string.IsNullOrEmpty(regKeyPath))
            {
                throw new ArgumentNullException("regKeyPath", "Registry key path is null or empty");
            }
            
            // Tries the 64-bit view of HKEY_CURRENT_USER first, then the 32-bit view. bIs64BitKey
            // records which view succeeded, and GetSubKeys reuses it. The exception is thrown only
            // when both views fail.
            bIs64BitKey = true;
            UIntPtr hkResult;

            if (RegOpenKeyExW(HKEY_CURRENT_USER, regKeyPath, 0, KEY_READ | KEY_QUERY_VALUE | KEY_WOW64_64KEY, out hkResult) != 0)
            {
                bIs64BitKey = false;
                if (RegOpenKeyExW(HKEY_CURRENT_USER, regKeyPath, 0, KEY_READ | KEY_QUERY_VALUE | KEY_WOW64_32KEY, out hkResult) != 0)
                {
                    throw new ApplicationException(string.Format("Registry key '{0}\\{1}' doesn't exist", Registry.LocalMachine, regKeyPath));
                }
            }
            return hkResult;
        }
        /// <summary>
        /// RegistryHandle must be an already-open key, such as one from GetRegistryKeyHandle; this
        /// method does not close it. It uses the same 100-character buffer as RegFind.
        /// </summary>
        public string GetRegValue(UIntPtr RegistryHandle, string ValueName)
        {
            uint lpType;
            StringBuilder lpResult = new StringBuilder(100);
            int lpcbData = lpResult.Capacity;
            RegQueryValueEx_DllImport(RegistryHandle, ValueName, 0, out lpType, lpResult, ref lpcbData);
            return lpResult.ToString();
            
        }
        /// <summary>
        /// Get subkeys under a certain registry key,while include their values
        /// </summary>
        /// <param name="regKey">The registry key</param>
        /// <returns></returns>
        public Dictionary<string, string> GetSubKeys(string sKeyPath)
        {
            // Throws if sKeyPath is null or empty, or if the key opens in neither view.
            Dictionary<string, string> subKeys = new Dictionary<string, string>();
            UIntPtr regKeyHandle = GetRegistryKeyHandle(sKeyPath);
            StringBuilder result = new StringBuilder(BufferMaxLength);
            int i = 0;
            // The index starts at 0 and rises by one until NoMoreEntries. Any other error code
            // throws.
            while (true)
            {
                int ret = RegEnumKeyW(regKeyHandle, i, result, result.Capacity);
                if (ret == 0)
                {
                    // Each subkey's default value is read through RegFind in the same view the
                    // parent was opened in. A subkey that cannot be opened maps to null.
                    subKeys.Add(result.ToString(), RegFind(@"HKEY_CURRENT_USER\" + sKeyPath + "\\" + result.ToString(), "", bIs64BitKey ? 64 : 32));
                    Console.WriteLine(result.ToString());
                    // Resets the buffer before the next enumeration call.
                    result.Length = 0;
                }
                else if (ret == NoMoreEntries)
                {
                    break;
                }
                else
                {
                    throw new ApplicationException("Getting sub keys error occurred");
                }
                i++;
            }
            return subKeys;
        }
        /// <summary>
        /// Opens a sub registry key from the given registry key
        /// </summary>
        /// <param name="parentKey">Registry key from which we need to open sub registry key</param>
        /// <param name="subKeyName">Sub registry key which we need to open</param>
        /// <param name="writable">If we need write access</param>
        /// <param name="options">Options determining whether we are looking into 32- or 64-bit registry</param>
        /// <returns>Requested registry key or null</returns>
        public static RegistryKey _openSubKey(RegistryKey parentKey, string subKeyName, bool writable, RegWow64Options options)
        {
            // Returns null for a null parent, a parent whose handle is zero, or a failed open.
            if ((parentKey == null) || (_getRegistryKeyHandle(parentKey) == IntPtr.Zero))
            {
                return null;
            }

            // The base mask is ReadKey (0x20019) or WriteKey (0x20006). KEY_QUERY_VALUE and the
            // view flag from options are added to either.
            int samDesired = (int)RegistryRights.ReadKey;
            if (writable)
            {
                samDesired = (int)RegistryRights.WriteKey;
            }

            IntPtr hkResult;
            if (RegOpenKeyEx(_getRegistryKeyHandle(parentKey), subKeyName, 0, KEY_QUERY_VALUE | samDesired | (int)options, out hkResult) != 0)
            {
                return null;
            }

            // ownsHandle is false, so disposing the returned key leaves the native handle open.
            return _pointerToRegistryKey(hkResult, writable, false);
        }
        public static IntPtr _getRegistryKeyHandle(RegistryKey registryKey)
        {
            // Reads the non-public "hkey" field of RegistryKey. If that field does not exist,
            // fieldInfo is null and GetValue throws.
            var fieldInfo = typeof(RegistryKey).GetField("hkey", BindingFlags.NonPublic | BindingFlags.Instance);

            var handle = (SafeHandle)fieldInfo.GetValue(registryKey);

            return handle.DangerousGetHandle();
        }
        public static RegistryKey _pointerToRegistryKey(IntPtr hKey, bool writable, bool ownsHandle)
        {
            const BindingFlags privateConstructors = BindingFlags.Instance | BindingFlags.NonPublic;
            // Builds a SafeRegistryHandle and then a RegistryKey through their non-public (IntPtr,
            // bool) and (SafeRegistryHandle, bool) constructors. If either constructor is missing
            // on the running framework, its ConstructorInfo is null and Invoke throws.
            Type safeRegistryHandleType = typeof(SafeHandleZeroOrMinusOneIsInvalid).Assembly.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");

            Type[] safeRegistryHandleConstructorTypes = { typeof(IntPtr), typeof(bool) };
            ConstructorInfo safeRegistryHandleConstructor = safeRegistryHandleType.GetConstructor(privateConstructors, null,
                                                                                                  safeRegistryHandleConstructorTypes, null);
            Object safeHandle = safeRegistryHandleConstructor.Invoke(new Object[] { hKey, ownsHandle });

            Type[] registryKeyConstructorTypes = { safeRegistryHandleType, typeof(bool) };
            ConstructorInfo registryKeyConstructor = typeof(Microsoft.Win32.RegistryKey).GetConstructor(privateConstructors, null, registryKeyConstructorTypes, null);

            return (RegistryKey)registryKeyConstructor.Invoke(new Object[] { safeHandle, writable });
        }
        /// <summary>
        /// CharSet.Auto resolves to the Unicode entry point on NT-based Windows.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegOpenKeyEx(
            IntPtr hKey,
            string subKey,
            int ulOptions,
            int samDesired,
            out IntPtr phkResult);

        public enum RegistryRights // ReSharper disable InconsistentNaming
        {
            /// <summary>
            /// 131097 is 0x20019 (KEY_READ) and 131078 is 0x20006 (KEY_WRITE: 0x20000 |
            /// KEY_SET_VALUE | KEY_CREATE_SUB_KEY).
            /// </summary>
            ReadKey = 131097,
            WriteKey = 131078
        }
        public enum RegWow64Options
        {
            /// <summary>
            /// These values are OR-ed into the access mask. None leaves the view at the process
            /// default.
            /// </summary>
            None = 0,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200
        }
    }
}
