using System.ComponentModel;

namespace BrowserCleaner
{
    /// <summary>
    /// Kind of a browser add-on. The number is stored in the add-on database and is the Name of a
    /// type node in the tree ("3" for extensions), so the values must not change. Each description
    /// is the language-string key of the type's title in the tree.
    /// </summary>
    public enum enumAddonType
    {
        [Description("AddonTypeNone")]
        AddonTypeNone = 0,
        [Description("AddonTypeActiveX")]
        AddonTypeActiveX = 1,
        [Description("AddonTypeBho")]
        AddonTypeBho = 2,
        [Description("AddonTypeExtension")]
        AddonTypeExtension = 3,
        [Description("AddonTypeToolbar")]
        AddonTypeToolbar = 4,
        [Description("AddonTypePlugin")]
        AddonTypePlugin = 5,
        [Description("AddonTypeWidget")]
        AddonTypeWidget = 6,
        [Description("AddonTypeApps")]
        AddonTypeApps = 7
    }
}
