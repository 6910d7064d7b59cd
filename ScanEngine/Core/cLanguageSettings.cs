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

        /// <summary>
        /// Font size in pixels for text that has to fit a fixed space in this language: the size
        /// given at construction, or 12, the screens' normal size, when that is 0.
        /// </summary>
        public int ReduceFontSize { get; private set; }

        /// <summary>
        /// Captions the update wizard puts before its status text and before its step count, in
        /// the language loaded.
        /// </summary>
        public string StringScanStatus
        {
            get { return cResourceManager.LoadString("STRING_SCAN_STATUS"); }
        }

        public string StringTotalProgress
        {
            get { return cResourceManager.LoadString("STRING_TOTAL_PROGRESS"); }
        }

        public cLanguageSettings(string sDisplayName, string sNativeName, string sNameEn, string sIniName, string sNameAbbv, int nFontSizeOffset, cEnums.LanguageIdentifier eLangIdentifier, Image oFlag, string sHTMLImageName)
        {
            DisplayName = sDisplayName;
            NameEn = sNameEn;
            IniName = sIniName + ".ini";
            NameAbbv = sNameAbbv;
            LangIdentifier = eLangIdentifier;
            HTMLImageName = sHTMLImageName;
            ReduceFontSize = nFontSizeOffset == 0 ? 12 : nFontSizeOffset;
        }
    }
}
