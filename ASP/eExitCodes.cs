namespace ScanEngine.HomeClient
{
    /// <summary>
    /// Exit codes the program reports to the host program with each HomeClient state call.
    /// </summary>
    public enum eExitCodes
    {
        SAV_EXIT_SUCCESS = 0
    }
}
