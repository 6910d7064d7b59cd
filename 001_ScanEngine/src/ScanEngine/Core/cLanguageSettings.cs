using System.Drawing;

namespace ScanEngine.Core
{
    /// <summary>
    /// One language the program offers: its names, the strings file it loads and its identifier.
    /// </summary>
    public class cLanguageSettings
    {
        public string DisplayName { get; private set; }
        public string NameEn { get; private set; }
        public string NameAbbv { get; private set; }
        public cEnums.LanguageIdentifier LangIdentifier { get; private set; }
        public string HTMLImageName { get; private set; }

        /// <summary>
        /// File name of the language's strings INI beside the program.
        /// </summary>
        public string IniName { get; private set; }

        public cLanguageSettings(string sDisplayName, string sNativeName, string sNameEn, string sIniName, string sNameAbbv, int nFontSizeOffset, cEnums.LanguageIdentifier eLangIdentifier, Image oFlag, string sHTMLImageName)
        {
            DisplayName = sDisplayName;
            NameEn = sNameEn;
            IniName = sIniName + ".ini";
            NameAbbv = sNameAbbv;
            LangIdentifier = eLangIdentifier;
            HTMLImageName = sHTMLImageName;
        }
    }
}
