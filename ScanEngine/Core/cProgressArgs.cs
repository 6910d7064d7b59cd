namespace ScanEngine.Core
{
    /// <summary>
    /// Progress of a scan, an extraction, an update or a quarantine step, as the engine hands it
    /// to its progress events.
    /// </summary>
    public class cProgressArgs
    {
        public int Progress { get; set; }
        public int MaxCount { get; set; }
        public string ScanItem { get; set; }
        public cEnums.eScanArea ScanArea { get; set; }
        public bool PrintOnNewLine { get; set; }
        public string CustomMessage { get; set; }

        /// <summary>
        /// The item being worked on, as the quarantine and delete steps report it (ScanItem).
        /// </summary>
        public string CurrentPath
        {
            get { return ScanItem; }
        }

        /// <summary>
        /// The share done, in percent: Progress of MaxCount (0 while MaxCount is not known).
        /// </summary>
        public double Percentage
        {
            get { return MaxCount > 0 ? 100.0 * Progress / MaxCount : 0; }
        }

        public System.DateTime StartTime { get; set; }

        /// <summary>
        /// Update progress: the item being downloaded, its size and state, and the place of that
        /// item among all of them.
        /// </summary>
        public int ItemProgress { get; set; }
        public int TotalSize { get; set; }
        public cEnums.eItemStatus ItemStatus { get; set; }
        public int TotalItemProgress { get; set; }
        public int TotalItemCount { get; set; }
    }
}
