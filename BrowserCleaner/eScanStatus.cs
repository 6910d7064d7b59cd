namespace BrowserCleaner
{
    /// <summary>
    /// Scan result of one add-on's file. NotScanned is the zero value, so a new add-on starts
    /// unscanned.
    /// </summary>
    public enum eScanStatus
    {
        NotScanned = 0,
        Clean = 1,
        Infected = 2
    }
}
