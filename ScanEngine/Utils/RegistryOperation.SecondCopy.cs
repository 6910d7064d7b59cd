/*
 * Reads the Windows registry through advapi32 P/Invoke and wraps raw key handles in managed
 * RegistryKey objects by reflection. RegFind opens a key from a hive-prefixed path in a chosen 32-
 * or 64-bit view and reads one value, enlarging its buffer once if the value does not fit.
 * GetSubKeys opens a key under HKEY_LOCAL_MACHINE through GetRegistryKeyHandle, which records in
 * bIs64BitKey the view that worked. It then lists the child names and reads each child's default
 * value with RegFind in that same view. The static helpers open a subkey of an existing
 * RegistryKey natively and build a RegistryKey around the new handle with non-public framework
 * constructors.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using StringTable = System.Collections.Generic.Dictionary<string, string>;
using Microsoft.Win32.SafeHandles;
using System.Text;
using System.Reflection.Emit;

namespace ScanEngine.Utils
{
    public class RegistryOperation
    {
        /// <summary>
        /// Predefined root handles passed as the hKey argument of RegOpenKeyExW; retRegHive maps
        /// the short hive names to these.
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = ((UIntPtr)0x80000001u);
        public static UIntPtr HKEY_LOCAL_MACHINE = ((UIntPtr)0x80000002u);

        public static int KEY_QUERY_VALUE = 0x001;
        /// <summary>
        /// KEY_READ already contains the KEY_QUERY_VALUE bit (0x20019 has bit 0x1 set), so the two
        /// OR'ed together equal KEY_READ.
        /// </summary>
        public static int KEY_READ = 0x20019;
        public static int KEY_SET_VALUE = (0x0002);
        public static int KEY_CREATE_SUB_KEY = (0x0004);
        public static int KEY_ENUMERATE_SUB_KEYS = (0x0008);

        /// <summary>
        /// Access flags that select the 64-bit or the 32-bit registry view; they are OR'ed into the
        /// requested access mask.
        /// </summary>
        public static int KEY_WOW64_64KEY = 0x100;
        public static int KEY_WOW64_32KEY = 0x200;


        /// <summary>
        /// Instance state used only by RegFind to hold the key it opens; calls to RegFind on the
        /// same instance share this field.
        /// </summary>
        private UIntPtr hkResult = new UIntPtr();

        private static UIntPtr HKEY_CLASSES_ROOT = new UIntPtr(0x80000000);
        private static UIntPtr HKEY_USERS = new UIntPtr(0x80000003);
        private static UIntPtr HKEY_PERFORMANCE_DATA = new UIntPtr(0x80000004);
        private static UIntPtr HKEY_CURRENT_CONFIG = new UIntPtr(0x80000005);
        private static UIntPtr HKEY_DYN_DATA = new UIntPtr(0x80000006);
        /// <summary>
        /// Set by GetRegistryKeyHandle to show which view opened the key; GetSubKeys reads it
        /// afterwards to give RegFind the same view.
        /// </summary>
        private bool bIs64BitKey;

        public enum RegistryRights
        {
            /// <summary>
            /// ReadKey equals KEY_READ; WriteKey contains the KEY_SET_VALUE and KEY_CREATE_SUB_KEY
            /// bits.
            /// </summary>
            ReadKey = 0x20019,
            WriteKey = 0x20006
        }
        public enum RegWow64Options
        {
            None = 0,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200
        };

        /// <summary>
        /// Win32 result codes compared against the return values of the registry calls;
        /// NoMoreEntries ends subkey enumeration.
        /// </summary>
        public const int Success = 0;
        public const int FileNotFound = 2;
        public const int AccessDenied = 5;
        public const int InvalidParameter = 87;
        public const int MoreData = 234;
        public const int NoMoreEntries = 259;
        public const int MarkedForDeletion = 1018;
        /// <summary>
        /// Character capacity of the buffer that receives each subkey name in GetSubKeys.
        /// </summary>
        public const int BufferMaxLength = 2048;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public extern static int RegOpenKeyExW(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        public extern static int RegEnumKeyW(
        UIntPtr keyBase,
        int index,
        StringBuilder nameBuffer,
        int bufferLength);

        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx")]
        public extern static int RegQueryValueEx_DllImport(
        UIntPtr hKey,
        string lpValueName,
        int lpReserved,
        out uint lpType,
        System.Text.StringBuilder lpData,
        ref int lpcbData);

        #region Helpers
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegOpenKeyEx(IntPtr hKey, string subKey, int ulOptions, int samDesired, out int phkResult);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, EntryPoint = "RegOpenKeyEx")]
        private static extern int RegOpenKeyExPtr(IntPtr hKey, string subKey, int ulOptions, int samDesired, out IntPtr phkResult);

        [DllImport("advapi32.dll")]
        private static extern int RegCloseKey(UIntPtr hKey);

        private UIntPtr retRegHive(string strHive)
        {
            // Only HKCR, HKCU and HKLM are matched in short form, while the other hives need their
            // full names; any other text, including "HKEY_LOCAL_MACHINE", falls through to HKLM.
            switch (strHive)
            {
                case "HKCR":
                    return HKEY_CLASSES_ROOT;
                case "HKCU":
                    return HKEY_CURRENT_USER;
                case "HKLM":
                    return HKEY_LOCAL_MACHINE;
                case "HKEY_PERFORMANCE_DATA":
                    return HKEY_PERFORMANCE_DATA;
                case "HKEY_CURRENT_CONFIG":
                    return HKEY_CURRENT_CONFIG;
                case "HKEY_DYN_DATA":
                    return HKEY_DYN_DATA;
                case "HKEY_USERS":
                    return HKEY_USERS;
                default:
                    return HKEY_LOCAL_MACHINE;
            }
        }

        #endregion
           
        public string RegFind(string strKey, string strData, int osBit)
        {
            // The first backslash-separated segment names the hive, and the rest is the subkey.
            // For "HKLM\SOFTWARE\X" this gives hive "HKLM" and subkey "SOFTWARE\X". A path with no
            // backslash makes Remove throw, because it asks for one character more than the string
            // has.
            string[] srtSplit = strKey.Split('\\');
            string strSubKey = strKey.Remove(0, srtSplit[0].Length + 1);

            int int32ViewValue = 0;
            // Only 32 selects the 32-bit view; any other osBit value opens the 64-bit view.
            if (osBit == 32)
                int32ViewValue = KEY_WOW64_32KEY;
            else
                int32ViewValue = KEY_WOW64_64KEY;


            // The hive is resolved from the first path segment. Null is returned when the key
            // cannot be opened or the value cannot be read.
            if (RegOpenKeyExW(retRegHive(srtSplit[0]), strSubKey, 0, KEY_READ | KEY_QUERY_VALUE | int32ViewValue, out hkResult) == Success)
            {
                uint lpType;

                System.Text.StringBuilder lpData = new System.Text.StringBuilder(100);
                int lpcbData = lpData.Capacity;

                int lResult = RegQueryValueEx_DllImport(hkResult, strData, 0, out lpType, lpData, ref lpcbData);
                // On MoreData the API has written the needed size into lpcbData. For example, 300
                // means a new builder of capacity 300 and one retry; a second failure makes the
                // method return null.
                if (lResult == MoreData)
                {
                    lpData = new System.Text.StringBuilder(lpcbData);
                    lpcbData = lpData.Capacity;
                    lResult = RegQueryValueEx_DllImport(hkResult, strData, 0, out lpType, lpData, ref lpcbData);
                }
                // The key is closed before returning on every path that opened it, whether or not
                // the read succeeded.
                RegCloseKey(hkResult);

                return lResult == Success ? lpData.ToString() : null;

            }

            return null;
        }


        /// <summary>
        /// Used to Get The Registry Key Handle
        /// </summary>
        /// <param name="regKeyPath">Path To The Key</param>
        /// <returns>A Pointer To The Key Handle</returns>
        public UIntPtr GetRegistryKeyHandle(string regKeyPath)
        {

            if (string.IsNullOrEmpty(regKeyPath))
                throw new ArgumentNullException("regKeyPath", "Registry Key Path is null or empty!");

            UIntPtr returnHandle;
            // The 64-bit view is tried first and the 32-bit view only if that fails. The flag is
            // left matching whichever view succeeded, and an exception is thrown if neither opens.
            // The handle stays open after return.
            bIs64BitKey = true;
            if (RegOpenKeyExW(HKEY_LOCAL_MACHINE, regKeyPath, 0, KEY_READ | KEY_QUERY_VALUE | KEY_WOW64_64KEY, out returnHandle) != Success)
            {
                bIs64BitKey = false;
                if (RegOpenKeyExW(HKEY_LOCAL_MACHINE, regKeyPath, 0, KEY_READ | KEY_QUERY_VALUE | KEY_WOW64_32KEY, out returnHandle) != Success)
                {
                    // Registry.LocalMachine turns into its key name in the message, followed by
                    // the requested path.
                    throw new ApplicationException(string.Format("Handle Is Null For The Key: {0}\\{1}  ", Registry.LocalMachine, regKeyPath)); 
                }
            }

            return returnHandle;
        }

        /// <summary>
        /// Used To Get The Registry Value
        /// </summary>
        /// <param name="RegistryHandle">Registry Key Handle</param>
        /// <param name="ValueName">Registry ValueName</param>
        /// <returns>The Registry Value As A String</returns>
        public string GetRegValue(UIntPtr RegistryHandle, string ValueName)
        {
            uint lpType;

            // The returned text comes from one query into a 100-capacity buffer, and lResult does
            // not change what is returned, unlike RegFind's retry on MoreData.
            System.Text.StringBuilder lpData = new System.Text.StringBuilder(100);
            int lpcbData = lpData.Capacity;

            int lResult = RegQueryValueEx_DllImport(RegistryHandle, ValueName, 0, out lpType, lpData, ref lpcbData);
            return lpData.ToString();
        }

        /// <summary>
        /// Used To Get The SubKeys Of A Registry Key
        /// </summary>
        /// <param name="sKeyPath">Path To The Registry Key, ex. SOFTWARE\Microsoft\EnterpriseCertificates</param>
        /// <returns></returns>
        public StringTable GetSubKeys(string sKeyPath)
        {
            // Maps each child key name to its default value, or to null when RegFind cannot open
            // the child or read that value.
            StringTable RegSubKeys = new StringTable();            
            UIntPtr RegKeyHandle = GetRegistryKeyHandle(sKeyPath);
            StringBuilder subKeyNameBuffer = new StringBuilder(BufferMaxLength);

            // Indices start at 0 and rise by one until RegEnumKeyW reports NoMoreEntries; any
            // other non-success code throws.
            for (int i = 0; ; ++i)
            {
                int result = RegEnumKeyW(
                    RegKeyHandle,
                    i,
                    subKeyNameBuffer,
                    subKeyNameBuffer.Capacity);

                if (result == Success)
                {
                    // An empty value name reads the child's unnamed default value. For sKeyPath
                    // "SOFTWARE\Microsoft\EnterpriseCertificates" and child "Root", the call is
                    // RegFind("HKLM\SOFTWARE\Microsoft\EnterpriseCertificates\Root", "", 64) when
                    // the 64-bit view opened the parent.
                    RegSubKeys.Add(subKeyNameBuffer.ToString(), RegFind("HKLM\\" + sKeyPath + "\\" + subKeyNameBuffer.ToString(), "", bIs64BitKey ? 64 : 32));


                    Console.WriteLine(subKeyNameBuffer.ToString());
                    // Clearing the builder lets the next enumeration write into an empty buffer of
                    // unchanged capacity.
                    subKeyNameBuffer.Length = 0;
                }
                else
                {
                    if (result == NoMoreEntries)
                        break;
                    else
                        throw new ApplicationException("Unable to enumerate registry subkeys.");
                }
            }

            return RegSubKeys;

        }

        public static RegistryKey _openSubKey(RegistryKey parentKey, string subKeyName, bool writable,
         RegWow64Options options)
        {
            // Returns null without a native call if the parent is null or its underlying handle is
            // zero.
            if (parentKey == null || _getRegistryKeyHandle(parentKey) == IntPtr.Zero) return null;
            int winAccess = writable ? (int)RegistryRights.WriteKey : (int)RegistryRights.ReadKey;
            int result = RegOpenKeyExPtr(
                        _getRegistryKeyHandle(parentKey),
                        subKeyName,
                        0,
                        KEY_QUERY_VALUE | winAccess | (int)options,
                        out var subKeyHandle);

            if (result != Success) return null;
            // ownsHandle is false, so the SafeRegistryHandle built here does not close the native
            // key when it is released.
            return _pointerToRegistryKey((IntPtr)subKeyHandle, writable, false);
        }

        public static IntPtr _getRegistryKeyHandle(RegistryKey registryKey)
        {
            // Reads RegistryKey's non-public "hkey" SafeHandle by reflection. If no such field
            // exists, GetField yields null and the call throws. DangerousGetHandle returns the raw
            // pointer without adding a reference.
            return ((SafeHandle)typeof(RegistryKey)
                   .GetField("hkey", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(registryKey)).DangerousGetHandle();
        }

        public static RegistryKey _pointerToRegistryKey(IntPtr hKey, bool writable, bool ownsHandle)
        {
            BindingFlags privateConstructors = BindingFlags.Instance | BindingFlags.NonPublic;
            // SafeRegistryHandle is looked up in the assembly that defines
            // SafeHandleZeroOrMinusOneIsInvalid, and its non-public (IntPtr, bool) constructor
            // wraps the raw handle.
            Type safeRegistryHandleType = typeof(SafeHandleZeroOrMinusOneIsInvalid).Assembly
                   .GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
            Type safeRegistryHandleConstructorTypes = typeof(IntPtr);
            ConstructorInfo safeRegistryHandleConstructor = safeRegistryHandleType.GetConstructor(privateConstructors, null,
         new[] { safeRegistryHandleConstructorTypes, typeof(bool) }, null);
            Object safeHandle =
         safeRegistryHandleConstructor.Invoke(new Object[] { hKey, ownsHandle });

            // Create registry key
            Type registryKeyConstructorTypes = typeof(RegistryKey);
            // The non-public RegistryKey(SafeRegistryHandle, bool) constructor produces the
            // managed key, with writable passed through.
            ConstructorInfo registryKeyConstructor = registryKeyConstructorTypes.GetConstructor(privateConstructors,
         null, new[] { safeRegistryHandleType, typeof(bool) }, null);
            return (RegistryKey)registryKeyConstructor.Invoke(new Object[] { safeHandle, writable });
        }
    }

}
