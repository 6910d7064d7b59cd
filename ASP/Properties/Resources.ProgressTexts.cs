namespace ASP.Properties
{
    /// <summary>
    /// The texts of the progress column, which Resources.Designer.cs does not hold.
    /// </summary>
    internal partial class Resources
    {
        internal static string txt_NoScan { get { return ResourceManager.GetString("txt_NoScan", resourceCulture); } }
        internal static string txt_Completed { get { return ResourceManager.GetString("txt_Completed", resourceCulture); } }
        internal static string txt_Progress { get { return ResourceManager.GetString("txt_Progress", resourceCulture); } }
        internal static string txt_Paused { get { return ResourceManager.GetString("txt_Paused", resourceCulture); } }
        internal static string txt_Cancelled { get { return ResourceManager.GetString("txt_Cancelled", resourceCulture); } }
    }
}
