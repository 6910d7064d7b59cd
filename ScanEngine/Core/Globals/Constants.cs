namespace ScanEngine.Core.Globals
{
    /// <summary>
    /// Windows folders below a user profile, as the path cache writes them after an environment
    /// variable such as %UserProfile%.
    /// </summary>
    public static class Constants
    {
        public const string strApplicationData = @"\Application Data\";
        public const string strProgramStartMenu = @"\Start Menu\Programs\";
        public const string strStartMenu = @"\Start Menu\";
        public const string strMyDocuments = @"\My Documents\";
        public const string strAllMyDocuments = @"\Documents\";
        public const string strDesktopDirectory = @"\Desktop\";
    }

    public static class StringExtensions
    {
        /// <summary>
        /// The folder path with one trailing backslash; null and empty stay as they are.
        /// </summary>
        public static string AddBackSlash(this string sPath)
        {
            return string.IsNullOrEmpty(sPath) || sPath.EndsWith("\\") ? sPath : sPath + "\\";
        }
    }
}
