namespace ASP
{
    /// <summary>
    /// Registry values (under the user's application key) that the program and its installer
    /// share.
    /// </summary>
    internal static class strings
    {
        /// <summary>
        /// Set to a non-zero number when closing the window must end the program without the
        /// on-close prompt.
        /// </summary>
        internal const string INSTALEER_EXIT_PN = "InstallerExit";

        /// <summary>
        /// Set to 1 before the program restarts itself, so that the installer lets the new copy
        /// start and the old one end.
        /// </summary>
        internal const string INSTALEER_ALLOW_START_PN = "InstallerAllowStart";
        internal const string INSTALEER_ALLOW_END_PN = "InstallerAllowEnd";
    }
}
