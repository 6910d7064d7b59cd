using System;
using System.Security;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace ScanEngine.Utils
{
    /// <summary>
    /// Value access on a key handle opened in the 64-bit view (as _openSubKey with
    /// KEY_WOW64_64KEY gives), through RegistryKey. The handle stays the caller's.
    /// </summary>
    public partial class RegistryOperation
    {
        /// <summary>
        /// Win32 error code for a null key handle.
        /// </summary>
        public const int InvalidHandle = 6;

        /// <summary>
        /// Reads a value as text; sDefaultValue when the handle is null or the value is missing.
        /// Static counterpart of the instance GetRegValue, without its 100-character limit; the
        /// optional parameter is what tells the two apart.
        /// </summary>
        public static string GetRegValue(UIntPtr hKey, string lpValueName, string sDefaultValue = "")
        {
            if (hKey == UIntPtr.Zero)
                return sDefaultValue;

            using (RegistryKey key = _handleToRegistryKey(new IntPtr((long)hKey.ToUInt64())))
            {
                object oValue = key.GetValue(lpValueName);
                if (oValue == null)
                    return sDefaultValue;

                return oValue.ToString();
            }
        }

        /// <summary>
        /// Writes a string value. Returns false when the handle is null or the key refuses the
        /// write.
        /// </summary>
        public static bool SetRegValue(UIntPtr hKey, string lpValueName, string lpData)
        {
            if (hKey == UIntPtr.Zero)
                return false;

            try
            {
                using (RegistryKey key = _handleToRegistryKey(new IntPtr((long)hKey.ToUInt64())))
                {
                    key.SetValue(lpValueName, lpData ?? string.Empty, RegistryValueKind.String);
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (SecurityException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes a value and returns a Win32 code as the API of that name does: Success,
        /// FileNotFound when there is no such value, AccessDenied or InvalidHandle.
        /// </summary>
        public static int RegDeleteValue(IntPtr hKey, string lpValueName)
        {
            if (hKey == IntPtr.Zero)
                return InvalidHandle;

            try
            {
                using (RegistryKey key = _handleToRegistryKey(hKey))
                {
                    key.DeleteValue(lpValueName, true);
                }
            }
            catch (ArgumentException)
            {
                return FileNotFound;
            }
            catch (UnauthorizedAccessException)
            {
                return AccessDenied;
            }
            catch (SecurityException)
            {
                return AccessDenied;
            }

            return Success;
        }

        /// <summary>
        /// Wraps a key handle without taking it over, so disposing the result leaves it open.
        /// </summary>
        private static RegistryKey _handleToRegistryKey(IntPtr hKey)
        {
            return RegistryKey.FromHandle(new SafeRegistryHandle(hKey, false), RegistryView.Registry64);
        }
    }
}
