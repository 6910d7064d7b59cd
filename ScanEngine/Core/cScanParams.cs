/*
 * Holds the settings for one scan (its type, which areas to check, and custom string/int items); a
 * new instance defaults to a deep scan of every area with no custom items.
 */
using System.Collections.Generic;

namespace ScanEngine.Core
{
  public class cScanParams
  {
    #region Properties

    public cEnums.eScanType ScanType { get; set; }

    public bool ScanFileSystem { get; set; }

    public bool ScanCookies { get; set; }

    public bool ScanRegistry { get; set; }

    public bool ScanMemory { get; set; }

    public bool ScanWindowsSettings { get; set; }

    public List<KeyValuePair<string, int>> CustomScanItems { get; set; }

    #endregion Properties

    public cScanParams()
    {
      this.ScanType = cEnums.eScanType.DeepScan;
      this.ScanFileSystem = this.ScanCookies = this.ScanRegistry = this.ScanMemory = this.ScanWindowsSettings = true;
      // The list starts empty, not null, so callers can add items without creating it first.
      this.CustomScanItems = new List<KeyValuePair<string, int>>();
    }
  }
}
