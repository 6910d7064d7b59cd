namespace ScanEngine.Constants
{
    /// <summary>
    /// Keys of the language strings the scan shows while it runs.
    /// </summary>
    public static class UIConstants
    {
        public const string INITIALIZING = "SCAN_INITIALIZING";
        public const string SCAN_COMPLETED = "SCAN_COMPLETED";
        public const string PLEASE_WAIT = "SCAN_PLEASE_WAIT";
        public const string DONE = "SCAN_DONE";
    }
}
