namespace ASP
{
    /// <summary>
    /// Screens of the main window that the program opens by itself, as ShowScreen's numbers.
    /// </summary>
    internal static class SplashScreens
    {
        /// <summary>
        /// The shields, which a registration unlocks.
        /// </summary>
        internal const int FreeShield = 4;
    }
}
