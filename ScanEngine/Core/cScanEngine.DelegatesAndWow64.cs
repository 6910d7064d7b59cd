/*
 * Holds the scan engine's nested helper types: a flag accessor for skipped paths, a holder for a
 * matched rule's name and tags, the callback delegate types the engine raises for findings,
 * progress, quarantine, deletion and confirmation prompts, and native registry access. The
 * registry part opens a key under a predefined hive with query rights plus a chosen 32-bit or
 * 64-bit registry view, reads one value into a fixed buffer as a string, and always closes the
 * opened handle.
 */
using ScanDll;
using ScanEngine.RegistryUtils;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Web.Security;
using Xceed.FileSystem;
using Xceed.Zip;

namespace ScanEngine.Core {
  public partial class cScanEngine {

    public partial class cSkippedFilePath {
      /// <summary>
      /// Reads and writes the m_IsbSkipped field directly, with no validation or notification.
      /// </summary>
      public bool IsbSkipped {
        get {
          return this.m_IsbSkipped;
        }
        set {
          this.m_IsbSkipped = value;
        }
      }
    }

    /// <summary>
    /// RuleTag hands out the stored list instance itself, so changes made through the getter alter
    /// this object's tags.
    /// </summary>
    public class YRuleMatched {
      private string ruleName;
      private List<string> ruleTag;

      public string RuleName {
        get {
          return this.ruleName;
        }
        set {
          this.ruleName = value;
        }
      }

      public List<string> RuleTag {
        get {
          return this.ruleTag;
        }
        set {
          this.ruleTag = value;
        }
      }
    }

    /// <summary>
    /// File, memory and fix-path findings carry a ulong key, while cookie and registry findings
    /// carry a string key; the found item is passed by ref so a handler can replace it.
    /// </summary>
    public delegate void delFileInfectionFound(int nFileFound, ref cFoundItems oFoundFile, ulong sKey);

    public delegate void delMemoryInfectionFound(int nMemoryFound, ref cFoundItems oFoundMemFile, ulong sKey);

    public delegate void delFixFilePathInfectionFound(int nMemoryFound, ref cFoundItems oFoundMemFile, ulong sKey);

    public delegate void delCookieInfectionFound(int nCookieFound, ref cFoundItems oFoundCookie, string sKey);

    public delegate void delRegistryInfectionFound(int nRegistryFound, ref cFoundItems oFoundRegistry, string sKey);

    public delegate void delWinSettingInfectionFound(int nWinSettingsFound, ref cRegistryDetails oRegistryFound);

    public delegate void delScaningProgress(cProgressArgs oProgress);

    public delegate void delUpdateProgress(cProgressArgs oScanProgressClass);

    public delegate void delScanFinished(bool bStarted);

    public delegate void delScanInitialized(bool bStarted);

    public delegate void delShowFileIgnoreList(List<string> olsFileIgnoreList);

    public delegate void delShowDirectoryIgnoreList(List<string> olsDirectoryIgnoreList);

    public delegate void delAddtoIgnoreList_Updating(string sMessage);

    public delegate void delRemoveFromIgnoreList_Updating(string sMessage);

    public delegate void delShowQuarantineList(List<cFoundItems> oLsQItems);

    public delegate void delShowQuarantineProgress(cProgressArgs oQProgressArgs);

    public delegate void delShowDeleteProgress(cProgressArgs oProgressArgs);

    public delegate void delShowQuarantineRestoreProgress(cProgressArgs oProgressArgs);

    public delegate void delShowQuarantineDeleteProgress(cProgressArgs oProgressArgs);

    public delegate void delShowQuarantineRestoreInit(string sMessage);

    public delegate void delShowQuarantineDeleteInit(string sMessage);

    public delegate void delShowQuarantineRestoreFinished(string sMessage);

    public delegate void delShowQuarantineDeleteFinished(string sMessage);

    public delegate void delShowQuarantineProgressFinished(bool bFinished);

    public delegate void delShowDeleteProgressFinished(bool bFinished);

    /// <summary>
    /// These three return the handler's bool, so the caller receives the answer to the question
    /// string.
    /// </summary>
    public delegate bool delDeleteAskForConfirmation(string sQuestion);

    public delegate bool delAskForConfirmation(string sQuestion);

    public delegate bool delAskForCompressedDelConfirmation(string sQuestion);

    public delegate void delScanInitializeResultLoad(string oMessage);

    public delegate void delScanResultLoadComplete(string oMessage);

    public delegate void delScanResultProgress(cFoundItems oFoundItems);

    /// <summary>
    /// The view flags 0x100 and 0x200 choose the 64-bit or 32-bit registry view on WOW64 systems
    /// and are ORed with access rights.
    /// </summary>
    public enum RegSAM {
      QueryValue = 1,
      SetValue = 2,
      CreateSubKey = 4,
      EnumerateSubKeys = 8,
      Notify = 16, // 0x00000010
      CreateLink = 32, // 0x00000020
      WOW64_32Key = 512, // 0x00000200
      WOW64_64Key = 256, // 0x00000100
      /// <summary>
      /// Alias of WOW64_64Key, so both names share 0x100.
      /// </summary>
      Key64 = WOW64_64Key,
      /// <summary>
      /// Both view bits together, usable as a mask over a flags value.
      /// </summary>
      WOW64_Res = 768, // 0x00000300
      /// <summary>
      /// Read and Execute share 0x20019, so formatting that value may print either name.
      /// </summary>
      Read = 131097, // 0x00020019
      Write = 131078, // 0x00020006
      Execute = 131097, // 0x00020019
      AllAccess = 983103, // 0x000F003F
    }

    public static class RegHive {
      /// <summary>
      /// These are the standard predefined handle values for the two hives, 0x80000002 and
      /// 0x80000001.
      /// </summary>
      public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(2147483650U);
      public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(2147483649U);
    }

    public static class RegistryWOW6432 {
      [DllImport("advapi32.dll", CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true)]
      public static extern uint RegOpenKeyEx(UIntPtr hKey, string lpSubKey, uint ulOptions, int samDesired, out int phkResult);

      [DllImport("advapi32.dll", CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true)]
      public static extern uint RegCloseKey(int hKey);

      [DllImport("advapi32.dll", CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true)]
      public static extern uint RegDeleteKeyEx(UIntPtr hKey, string lpSubKey, int samDesired, int Reserved);

      [DllImport("advapi32.dll", CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true)]
      public static extern uint RegDeleteTree(UIntPtr hKey, string lpSubKey);

      [DllImport("advapi32.dll", CharSet = CharSet.None, ExactSpelling = false, PreserveSig = true)]
      public static extern int RegQueryValueEx(int hKey, string lpValueName, int lpReserved, ref uint lpType, StringBuilder lpData, ref uint lpcbData);

      public static string GetRegKey64(UIntPtr inHive, string inKeyName, string inPropertyName) {
        return cScanEngine.RegistryWOW6432.GetRegKey64(inHive, inKeyName, cScanEngine.RegSAM.WOW64_64Key, inPropertyName);
      }

      /// <summary>
      /// Shares the implementation with the 64-bit reader; only the RegSAM argument differs, so the
      /// overload's name does not fix the view.
      /// </summary>
      public static string GetRegKey32(UIntPtr inHive, string inKeyName, string inPropertyName) {
        return cScanEngine.RegistryWOW6432.GetRegKey64(inHive, inKeyName, cScanEngine.RegSAM.WOW64_32Key, inPropertyName);
      }

      public static string GetRegKey64(UIntPtr inHive, string inKeyName, cScanEngine.RegSAM in32or64key, string inPropertyName) {
        int hKey = 0;
        string str1;
        try {
          // Access is 1, query-value rights, ORed with the view; for WOW64_32Key that gives 0x201,
          // and any nonzero status means the key could not be opened.
          if ((int) cScanEngine.RegistryWOW6432.RegOpenKeyEx(inHive, inKeyName, 0U, 1 | (int) in32or64key, out hKey) != 0) {
            // A failed open yields null, letting callers tell an unreadable key from an empty
            // value string.
            str1 = null;
          } else {
            uint lpType = 0;
            // The byte count starts at the buffer's 1024 capacity and is passed by ref, so the
            // native call may update it.
            uint lpcbData = 1024;
            StringBuilder lpData = new StringBuilder(1024);
            cScanEngine.RegistryWOW6432.RegQueryValueEx(hKey, inPropertyName, 0, ref lpType, lpData, ref lpcbData);
            str1 = lpData.ToString();
          }
        } finally {
          // Closes only when the open produced a nonzero handle, and runs even if the read throws.
          if (hKey != 0)
            cScanEngine.RegistryWOW6432.RegCloseKey(hKey);
        }
        return str1;
      }
    }
  }
}
