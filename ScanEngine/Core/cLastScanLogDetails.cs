namespace ScanEngine.Core
{
    /// <summary>
    /// The summary of one scan as the scan log table keeps it.
    /// </summary>
    public class cLastScanLogDetails
    {
        public int FoundItem { get; set; }
        public int LastScanState { get; set; }
        public string LastScanDate { get; set; }
        public int TotalFixedCount { get; set; }
        public int CurrentFixedCount { get; set; }
        public string LogPath { get; set; }
        public int DbVersion { get; set; }
        public int MaxDamageLevel { get; set; }
        public int ObjectScanned { get; set; }
        public string TimeElapsed { get; set; }
    }
}
