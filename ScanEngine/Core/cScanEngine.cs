/*
 * Parses one command-line parameter at a time and turns it into scan-engine settings. The settings
 * cover the scan type, which areas to scan, quarantine and ignore-list actions, extension filters
 * and log-file destinations. The parameter is lowercased and its lead character normalized, then
 * tested against a fixed sequence of option forms, and the first match sets fields and returns.
 * Flags are only ever set to true, never cleared, so repeated calls accumulate. Several options
 * check `m_ScanType`, `m_StoreLogInFile` or the quarantine flags left by earlier calls, which
 * makes the result depend on argument order. Any exception is logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScanEngine.Core
{
  public partial class cScanEngine
  {
    /// <summary>
    /// Returns true when the parameter was recognized and any path it carries passed validation.
    /// `args` is the full argument list, and its count lets some options refuse to be combined with
    /// others.
    /// </summary>
    private bool InitializeParam(string sParam, List<string> args)
    {
      try
      {
        // Everything after the option name, including paths and item names, is lowercased along
        // with the option itself.
        sParam = sParam.ToLower();
        // A parameter that starts with the tested lead string has its first character dropped and
        // a fixed string prepended, so the comparisons below see one lead form.
        if (sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1848155749 ^ -1849445939)) == 0)
          sParam = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-891862319 - -1749165027 ^ 856496348) + sParam.Substring(1).ToLower();
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(-672546523) ^ 671147033), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1293561741 ^ 1292694879)))
        {
          // The value follows the separator character. Only the two recognized values are
          // accepted, and a missing separator or any other value returns false without changing
          // the load configuration.
          int num = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-581462983 ^ -582873249));
          if (num != -1)
          {
            string str = sParam.Substring(num + 1);
            if (str == lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(-720503418) ^ 720505136))
            {
              cGlobal.LOAD_CONFIGURATION = cEnums.eLoadConfiguration.BEST_SYSTEM_PERFORMANCE;
              return true;
            }
            if (str == lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1848155749 ^ -1848153397))
            {
              cGlobal.LOAD_CONFIGURATION = cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE;
              return true;
            }
          }
          return false;
        }
        // Deep scan turns on all four scan areas and targets a path built from an environment
        // variable plus a fixed suffix. The result is whatever path validation returns, which also
        // fills `m_CustomFilePathList`.
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-975607121 ^ -976244641)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(2085439892) ^ -2086376086)))
        {
          this.m_ScanType = cEnums.eScanType.DeepScan;
          this.m_ScanFileSystem = this.m_ScanRegistry = this.m_ScanCookies = this.m_ScanMemory = true;
          this.m_CustomFilePath = Environment.GetEnvironmentVariable(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1179634503 ^ 1180353845)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2053366432 ^ -2053370940);
          return this.oUtils.ValidatePath(this.m_CustomFilePath, out this.m_CustomFilePathList);
        }
        // Selecting a definition update resets the scan type to None and requests no scan.
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1480107593 - -325000354 ^ -1154437815)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1981257562 ^ -1979796546)))
        {
          this.m_ScanType = cEnums.eScanType.None;
          this.m_UpdateDefinitions = true;
          return true;
        }
        // This and the next two branches each switch on a single scan area under CustomScan.
        // Because earlier flags are kept, passing two of these options scans both areas.
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(830180745 >> 2 ^ 206059592)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1479827317 ^ 1478657095)))
        {
          this.m_ScanType = cEnums.eScanType.CustomScan;
          this.m_ScanMemory = true;
          return true;
        }
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-434085253 ^ -432621249)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-920449262 ^ -919219106)))
        {
          this.m_ScanType = cEnums.eScanType.CustomScan;
          this.m_ScanCookies = true;
          return true;
        }
        if (unchecked (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(-2103645302) ^ 2104872726)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1932389170 + 495811087 ^ -1438034507))))
        {
          this.m_ScanType = cEnums.eScanType.CustomScan;
          this.m_ScanRegistry = true;
          return true;
        }
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1529722976 << 6 ^ -881278082)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1379351339 ^ -1377951907)))
        {
          // Quick scan sets its choices both on this engine and on the global scan parameters. The
          // target list comes from `QuickScanDirectoryList` instead of a custom path.
          cGlobal.oScanParams.ScanType = this.m_ScanType = cEnums.eScanType.QuickScan;
          this.m_ScanFileSystem = this.m_ScanRegistry = this.m_ScanCookies = this.m_ScanMemory = true;
          cScanParams oScanParams1 = cGlobal.oScanParams;
          cScanParams oScanParams2 = cGlobal.oScanParams;
          cScanParams oScanParams3 = cGlobal.oScanParams;
          bool flag;
          // The chained assignments end with `ScanFileSystem`, `ScanWindowsSettings`,
          // `ScanRegistry`, `ScanCookies` and `ScanMemory` of `cGlobal.oScanParams` all set to
          // true.
          bool flag1 = flag = cGlobal.oScanParams.ScanFileSystem = cGlobal.oScanParams.ScanWindowsSettings = true;
          oScanParams3.ScanRegistry = flag = flag1;
          oScanParams1.ScanCookies = oScanParams2.ScanMemory = flag;
          this.CustomFilePathList = this.QuickScanDirectoryList.ToArray<string>();
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1924692792 ^ -1924047000), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~543388089 ^ -544710716)))
        {
          // Single-file scan needs a path after the separator. Without one it returns false,
          // although the scan type and the file-system and log flags have already been set.
          this.m_ScanType = cEnums.eScanType.SingleFileScan;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2056500892 ^ -2055613950));
          this.m_ScanFileSystem = this.oLoadDatabase.AllowStoreLogInFile = true;
          if (startIndex != -1)
          {
            this.m_CustomFilePath = sParam.Substring(startIndex + 1);
            return this.oUtils.ValidateFilePath(this.m_CustomFilePath, out this.m_CustomFilePathList);
          }
          return false;
        }
        if (unchecked (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1583991784 + 608435919 ^ -2101669601), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-(1257069751) ^ -1257998087))))
        {
          // Custom scan takes an optional directory after the separator. With none, it falls back
          // to the same environment-variable-based path as deep scan.
          this.m_ScanType = cEnums.eScanType.CustomScan;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-556001399 ^ -557216529));
          this.m_ScanFileSystem = this.oLoadDatabase.AllowStoreLogInFile = true;
          if (startIndex != -1)
          {
            this.m_CustomFilePath = sParam.Substring(startIndex + 1);
            return this.oUtils.ValidatePath(this.m_CustomFilePath, out this.m_CustomFilePathList);
          }
          this.m_CustomFilePath = Environment.GetEnvironmentVariable(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1184209748 ^ -1182831906)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-1531089300 ^ 1531086647);
          return this.oUtils.ValidatePath(this.m_CustomFilePath, out this.m_CustomFilePathList);
        }
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1372376091 << 2 ^ 1193667538)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1387254072 ^ -1387858688)))
        {
          // The quarantine-list option only counts when quarantine options are enabled. Otherwise
          // control falls through to the later checks, which end in false unless a later form
          // matches.
          if (this.ShowQuarantineOptions)
          {
            // It is refused when an earlier option already chose a scan type and more than one
            // argument was given.
            if (this.m_ScanType != cEnums.eScanType.None && args.Count > 1)
              return false;
            this.m_ScanType = cEnums.eScanType.None;
            this.QuarantineList = true;
            return true;
          }
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(526642049 ^ 527773803), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1469137680 ^ 1468504290)) && this.ShowQuarantineOptions)
        {
          // Restore and delete exclude each other, so whichever of the two arrives second is
          // refused.
          if (this.m_QuarantineDelete)
            return false;
          if (this.m_ScanType != cEnums.eScanType.None && args.Count > 1)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          this.m_QuarantineRestore = true;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(182836389 ^ 183519171));
          // With no separator the item name is empty.
          this.m_QuarantineRestoreItemName = startIndex == -1 ? string.Empty : sParam.Substring(startIndex + 1);
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (1120990934 - -1622200859) ^ -1550379799), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(256209539 ^ 257142435)) && this.ShowQuarantineOptions)
        {
          if (this.m_QuarantineRestore)
            return false;
          // Unlike restore, delete is refused whenever a scan type is already set, whatever the
          // argument count.
          if (this.m_ScanType != cEnums.eScanType.None)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          this.m_QuarantineDelete = true;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1909594533 + -782704109 ^ 1128227038));
          // With no separator the item name is empty.
          this.m_QuarantineDeleteItemName = startIndex == -1 ? string.Empty : sParam.Substring(startIndex + 1);
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (1162152819 - -1699971041) ^ -1433512176), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2056500892 ^ -2055563986)) && this.ShowQuarantineOptions)
        {
          // Quarantining during a scan needs an earlier parameter to have chosen a scan type.
          // Given first, it returns false.
          if (this.m_ScanType == cEnums.eScanType.None)
            return false;
          this.m_Quarantine = true;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-2053366432 ^ -2054584826));
          if (startIndex != -1)
          {
            this.m_QuarantineFolderName = sParam.Substring(startIndex + 1);
            // A folder given after the separator is checked by the three-argument `ValidatePath`
            // overload, and that result becomes the return value. Without a folder, the global
            // default quarantine folder is used.
            return this.oUtils.ValidatePath(this.m_QuarantineFolderName, true, 0);
          }
          this.m_QuarantineFolderName = cGlobal.QUARANTINE_FOLDERNAME;
          return true;
        }
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(959603897 ^ 958707931)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1315946862 >> 5 ^ -40215138)))
        {
          // Like the quarantine-list option, this sets the delete flag only when quarantine
          // options are enabled. Otherwise it falls through.
          if (this.ShowQuarantineOptions)
          {
            this.m_Delete = true;
            return true;
          }
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1665825735 ^ -1667016635), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-988935450 << 6 ^ 1133798668)))
        {
          // This and the other ignore-list options must be the only argument. With two or more
          // arguments they return false.
          if (args.Count > 1)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-2103123803 ^ 2102297660));
          if (startIndex != -1)
          {
            // The remove flag is set before the path is validated, so it stays set even if
            // `ValidateFilePath` rejects the path. Without a path the flag is set with no list
            // loaded.
            this.m_RemoveIgnoreFileList = true;
            return this.oUtils.ValidateFilePath(sParam.Substring(startIndex + 1), out this.m_RemoveIgnoreFileListfromDB);
          }
          this.m_RemoveIgnoreFileList = true;
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-139934428 ^ -138536556), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1321313547 ^ 1322744245)))
        {
          if (args.Count > 1)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-406009650 ^ 405187671));
          if (startIndex != -1)
          {
            // This branch mirrors the file-list removal but validates the path as a directory
            // through `ValidatePath`.
            this.m_RemoveIgnoreDirectoryList = true;
            return this.oUtils.ValidatePath(sParam.Substring(startIndex + 1), out this.m_RemoveIgnoreDirectoryListfromDB);
          }
          this.m_RemoveIgnoreDirectoryList = true;
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1107626848 ^ 1108596620), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-427961085 ^ -429193215)))
        {
          if (args.Count > 1)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          // Showing the file ignore list needs no value.
          this.m_ShowFileIgnoreList = true;
          return true;
        }
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-556001399 ^ -557135189)) || sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (1162152819 - -1699971041) ^ -1433512340)))
        {
          if (args.Count > 1)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          // Showing the directory ignore list works like the file list, including the
          // single-argument rule.
          this.m_ShowDirectoryIgnoreList = true;
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-2103123803 ^ 2102247998), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(590048215)) ^ -591247013)))
        {
          if (args.Count > 1)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-816185914 - -1045275227) ^ 229784391));
          // Adding to the file ignore list needs a value after the separator. The raw text is
          // stored unvalidated, and a missing value returns false after the scan type has been
          // reset to None.
          if (startIndex != -1)
          {
            this.m_IgnoreFileList = sParam.Substring(startIndex + 1);
            this.AddIgnoreFileList = true;
            return true;
          }
          return false;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-816185914 - -1045275227) ^ 229735851), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1084586098 ^ 30350437 ^ 1098692993)))
        {
          if (args.Count > 1)
            return false;
          this.m_ScanType = cEnums.eScanType.None;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-(-672546523)) ^ 671327677));
          if (startIndex != -1)
          {
            // This branch mirrors the file ignore list and stores the raw directory text for
            // `AddIgnoreFolderList`.
            this.m_IgnoreDirectoryList = sParam.Substring(startIndex + 1);
            this.AddIgnoreFolderList = true;
            return true;
          }
          return false;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(30321408 ^ 30963384), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1924692792 ^ -1924048632)))
        {
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(959603897 ^ 958922719));
          // The XML log flag is set before the path is checked, so it remains set even when the
          // path fails validation.
          this.m_StoreLogInFileXML = true;
          if (startIndex != -1)
          {
            this.m_LogFilePathXML = sParam.Substring(startIndex + 1);
            if (this.oUtils.ValidatePath(this.m_LogFilePathXML, true, 1))
            {
              if (File.Exists(this.m_LogFilePathXML))
              {
                try
                {
                  // An existing log file is truncated to zero length so the new run starts empty.
                  // A failure to truncate is only logged, and the option is still accepted.
                  new FileStream(this.m_LogFilePathXML, FileMode.Truncate, FileAccess.ReadWrite, FileShare.Read).Close();
                }
                catch (Exception ex)
                {
                  this.oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(448232737 >> 1 ^ 223175488), (object) this, (object) sParam, (object) ex.Message));
                }
              }
              return true;
            }
            return false;
          }
          // With no path given, the log goes into a directory built from an environment variable
          // and a suffix. The file name is a fixed prefix, the current time in a fixed format, and
          // an extension.
          this.m_LogFilePathXML = Path.Combine(Environment.GetEnvironmentVariable(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(959603897 ^ 958884555)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-581462983 ^ -581467491), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1981257562 ^ -1979795818) + DateTime.Now.ToString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(284269820 ^ 283591358)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-(980053799)) ^ -981391885));
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1084586098 ^ 30350437 ^ 1098693235), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~781873052 ^ -780972529)))
        {
          // Only one plain log-file option may be given. A second one, or the log-all variant
          // after this one, returns false.
          if (this.m_StoreLogInFile)
            return false;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-(-670841029)) ^ 669623203));
          // `oLoadDatabase` gets the same log flag and path as this engine, so both write to the
          // same file.
          this.m_StoreLogInFile = this.oLoadDatabase.AllowStoreLogInFile = true;
          this.m_StoreALLInLogInFile = false;
          if (startIndex != -1)
          {
            this.m_LogFilePath = this.oLoadDatabase.CustomLogFilePath = sParam.Substring(startIndex + 1);
            if (this.oUtils.ValidatePath(this.m_LogFilePath, true, 1))
            {
              if (File.Exists(this.m_LogFilePath))
              {
                try
                {
                  // The file is truncated with read-write sharing, while the XML and JSON branches
                  // use read-only sharing.
                  new FileStream(this.m_LogFilePath, FileMode.Truncate, FileAccess.ReadWrite, FileShare.ReadWrite).Close();
                }
                catch (Exception ex)
                {
                  this.oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(360931438 ^ 362134974), (object) this, (object) sParam, (object) ex.Message));
                }
              }
              return true;
            }
            return false;
          }
          // The default name is built the same way as the XML default. It is stored in both
          // `m_LogFilePath` and the database's `CustomLogFilePath`.
          this.m_LogFilePath = this.oLoadDatabase.CustomLogFilePath = Path.Combine(Environment.GetEnvironmentVariable(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1359317250 ^ -1360037748)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-(-2103645302)) ^ 2103640786), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1777756658 ^ -1463359385 ^ 1054449753) + DateTime.Now.ToString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(448232737 >> 1 ^ 223174866)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1534946771 ^ -1533784919));
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1179634503 ^ 1180243415), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (790430833 - -2137326850) ^ -1366020047)))
        {
          // This variant sets `m_StoreALLInLogInFile` true, whereas the previous branch sets it
          // false. Both share `m_LogFilePath` and the guard against a second log option.
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1208239118 ^ 205185465 ^ -1143684819));
          if (this.m_StoreLogInFile)
            return false;
          this.m_StoreLogInFile = this.oLoadDatabase.AllowStoreLogInFile = this.m_StoreALLInLogInFile = true;
          if (startIndex != -1)
          {
            this.m_LogFilePath = this.oLoadDatabase.CustomLogFilePath = sParam.Substring(startIndex + 1);
            if (this.oUtils.ValidatePath(this.m_LogFilePath, true, 1))
            {
              if (File.Exists(this.m_LogFilePath))
              {
                try
                {
                  new FileStream(this.m_LogFilePath, FileMode.Truncate, FileAccess.ReadWrite, FileShare.ReadWrite).Close();
                }
                catch (Exception ex)
                {
                  this.oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(279863657 - -544443777 ^ 825701178), (object) this, (object) sParam, (object) ex.Message));
                }
              }
              return true;
            }
            return false;
          }
          // The default path is built like the other log defaults, from an environment variable, a
          // suffix, a prefix, a timestamp and an extension.
          this.m_LogFilePath = this.oLoadDatabase.CustomLogFilePath = Path.Combine(Environment.GetEnvironmentVariable(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-1289295330 - -1126342340) ^ -161708400)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1270268271 << 6 ^ -307212956), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1293561741 ^ 1292693949) + DateTime.Now.ToString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1848155749 ^ -1849573415)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1165752086 ^ 1164781970));
          return true;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1293561741 ^ 1292693787), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-(2086545686)) ^ -2085156740)))
        {
          // Exclusion is refused only when a scan type is already set and fewer than two arguments
          // were given. With no scan type yet it is accepted.
          if (this.m_ScanType != cEnums.eScanType.None && args.Count < 2)
            return false;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-434085253 ^ -432670435));
          if (startIndex != -1)
          {
            string convertableList = sParam.Substring(startIndex + 1);
            // The separator-delimited list becomes a regular-expression pattern through
            // `ConvertListToRegexPattern`, and a missing list returns false.
            this.m_ExtentionExcluded = this.oUtils.ConvertListToRegexPattern(convertableList);
            return true;
          }
          return false;
        }
        if (this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-1289295330 - -1126342340) ^ -161524148), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1583627266 >> 2 ^ -395301295)))
        {
          // Included extensions, like compressed-file scanning below, need a scan type chosen by
          // an earlier parameter.
          if (this.m_ScanType == cEnums.eScanType.None)
            return false;
          int startIndex = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1728296713 << 1 ^ 837618312));
          if (startIndex != -1)
          {
            string convertableList = sParam.Substring(startIndex + 1);
            this.m_ExtentionIncluded = this.oUtils.ConvertListToRegexPattern(convertableList);
            return true;
          }
          return false;
        }
        if (sParam.Equals(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1270268271 << 6 ^ -307853960)))
        {
          if (this.m_ScanType == cEnums.eScanType.None)
            return false;
          this.m_ScanCompressedFiles = true;
          return true;
        }
        // The JSON log option is the last form checked. Any parameter that matches none of the
        // forms ends here and returns false.
        if (!this.IsValidParam(sParam, lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-312449888 + -900324408) ^ -1214228802), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-963896368 ^ -962935538)))
          return false;
        int startIndex1 = sParam.IndexOf(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked (-(1890114719)) ^ -1891452921));
        // As with the XML log, the flag is set before the path is validated.
        this.m_StoreLogInFileJSON = true;
        if (startIndex1 != -1)
        {
          this.m_JSONLogFilePath = sParam.Substring(startIndex1 + 1);
          if (this.oUtils.ValidatePath(this.m_JSONLogFilePath, true, 1))
          {
            if (File.Exists(this.m_JSONLogFilePath))
            {
              try
              {
                // An existing JSON log is truncated to empty, and a truncation failure is logged
                // but still accepted.
                new FileStream(this.m_JSONLogFilePath, FileMode.Truncate, FileAccess.ReadWrite, FileShare.Read).Close();
              }
              catch (Exception ex)
              {
                this.oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-465848045 ^ 466787132), (object) this, (object) sParam, (object) ex.Message));
              }
            }
            return true;
          }
          return false;
        }
        // The default JSON path follows the same environment variable, suffix, prefix and
        // timestamp pattern as the other log defaults.
        this.m_JSONLogFilePath = Path.Combine(Environment.GetEnvironmentVariable(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-406009650 ^ 405158211)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-1897625975 ^ 1897623506), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1981257562 ^ -1979795818) + DateTime.Now.ToString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-482128017 >> 3 ^ -58804305)) + lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1172030477 ^ -1171069693));
        return true;
      }
      catch (Exception ex)
      {
        // Any exception during parsing is written out with its message, and the parameter is then
        // reported as invalid.
        this.oUtils.WriteToFile(string.Format(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1179634503 ^ 1180243385), (object) ex.Message));
      }
      return false;
    }
  }
}
