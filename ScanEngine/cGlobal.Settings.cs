namespace ScanEngine
{
    /// <summary>
    /// The cGlobal members that only the settings screen (ucSettings) uses.
    /// </summary>
    public static partial class cGlobal
    {
        /// <summary>
        /// Name of the DWORD under the product's HKCU key that the settings screen sets to 1 just
        /// before it restarts the program for a language change, so the new instance can tell an
        /// intended restart from a second start.
        /// </summary>
        internal static string REGISTRY_APP_INT_RESTART = "AppIntRestart";
    }
}
