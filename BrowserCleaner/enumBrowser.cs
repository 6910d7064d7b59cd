using System.ComponentModel;

namespace BrowserCleaner
{
    /// <summary>
    /// The browsers the cleaner handles. The number is the Name of a browser's root node and is
    /// stored in the add-on database; the description is the browser's display name.
    /// </summary>
    public enum enumBrowser
    {
        [Description("None")]
        None = 0,
        [Description("Internet Explorer")]
        InternetExplorer = 1,
        [Description("Mozilla Firefox")]
        Firefox = 2,
        [Description("Google Chrome")]
        GoogleChrome = 3,
        [Description("Opera")]
        Opera = 4,
        [Description("Safari")]
        Safari = 5
    }
}
