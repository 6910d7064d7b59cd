/*
 * Loads the program's language strings from INI files into the shared cGlobal dictionaries, and
 * answers string lookups from them. It also builds per-language INI files in the AU folder from
 * .ADU templates, and draws the arrow images used by the update wizard. A cResourceManager is
 * bound to one INI file when it is constructed, and its load methods read from that file.
 * LoadStringsFromIni must run before LoadString, because LoadString reads only cGlobal.dResStrings
 * and looks up upper-cased keys. The CreateOtherLanguage methods match keys from a reference
 * section of the bound file against translated INI files, and write the matching pairs into each
 * .INI file's "Strings" section.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// This class is used to read and write info from AM.ini.
    /// </summary>
    public class cResourceManager
    {
        /// <summary>
        /// Used only to log caught exceptions through WriteToFile, so the load methods never throw.
        /// </summary>
        private CUtils oUtils;
        /// <summary>
        /// Reader for the INI file chosen by the constructor. LoadCategoryFromIni does not use it;
        /// it opens AM.ini itself.
        /// </summary>
        private cIniFile oIniReader;
        /// <summary>
        /// Static, so every instance shares it. Only ShiftString fills it, with keys kept in their
        /// original case.
        /// </summary>
        private static Dictionary<string, string> UniqueStrings = new Dictionary<string, string>();

        /// <summary>
        /// Placeholder in the language strings that the screens replace with the product name,
        /// e.g. "Close the window, keep [PRODUCT_NAME] running".
        /// </summary>
        public const string STRING_PRODUCT_NAME = "[PRODUCT_NAME]";

        /// <summary>
        /// Cache for the lazily drawn arrows; each stays null until its property is first read.
        /// </summary>
        private static System.Drawing.Image m_SelectedArrow;
        private static System.Drawing.Image m_NormalArrow;

        /// <summary>
        /// Arrow beside an update-wizard step that is running or done. The library holds no
        /// images, so it is drawn on first use (16 x 16, the wizard's highlight colour).
        /// </summary>
        public static System.Drawing.Image SelectedArrow
        {
            // Draws the arrow on the first read and returns that same cached image on every later
            // read.
            get { return m_SelectedArrow ?? (m_SelectedArrow = DrawArrow(System.Drawing.Color.FromArgb(254, 204, 38))); }
        }

        /// <summary>
        /// Arrow beside an update-wizard step that has not started, in the wizard's normal colour.
        /// </summary>
        public static System.Drawing.Image NormalArrow
        {
            get { return m_NormalArrow ?? (m_NormalArrow = DrawArrow(System.Drawing.Color.FromArgb(255, 239, 187))); }
        }

        /// <summary>
        /// Draws a filled right-pointing triangle on a transparent 16 x 16 bitmap. The caller owns
        /// the bitmap; the graphics and brush are disposed here.
        /// </summary>
        private static System.Drawing.Image DrawArrow(System.Drawing.Color oColor)
        {
            System.Drawing.Bitmap oArrow = new System.Drawing.Bitmap(16, 16);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oArrow))
            using (System.Drawing.SolidBrush oBrush = new System.Drawing.SolidBrush(oColor))
            {
                // Anti-aliasing smooths the slanted edges of the triangle at this small size.
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The three points (4,2), (13,8) and (4,14) make a triangle whose tip sits at the
                // vertical middle of the right side.
                g.FillPolygon(oBrush, new[] { new System.Drawing.Point(4, 2), new System.Drawing.Point(13, 8), new System.Drawing.Point(4, 14) });
            }
            return oArrow;
        }

        /// <summary>
        /// Binds the instance to AM.ini in the application's startup folder, not the current
        /// directory.
        /// </summary>
        public cResourceManager()
        {
            oUtils = new CUtils();
            oIniReader = new cIniFile(Path.Combine(Application.StartupPath, "AM.ini"));
        }

        /// <summary>
        /// Binds the instance to the language's own INI file, named by IniName, in the startup
        /// folder.
        /// </summary>
        public cResourceManager(cLanguageSettings oLanguageSettings)
        {
            oUtils = new CUtils();
            oIniReader = new cIniFile(Path.Combine(Application.StartupPath, oLanguageSettings.IniName));
        }

        /// <summary>
        /// Merges every section of AM_EN.ini into the static UniqueStrings. Within each section
        /// only the first occurrence of a key is kept.
        /// </summary>
        public void ShiftString()
        {
            cIniFile oIniReaderEN = new cIniFile(Path.Combine(Application.StartupPath, "AM_EN.ini"));
            string[] ss = oIniReaderEN.GetSectionNames();
            foreach (string item in ss)
            {
                // Union drops pairs whose key and value both match an existing entry. ToDictionary
                // throws if the same key arrives with a different value from another section.
                UniqueStrings = UniqueStrings.Union(oIniReaderEN.GetSectionValuesAsList(item).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
            }
        }

        /// <summary>
        /// To Load all the string resources to dResStrings dictionary.
        /// </summary>
        public bool LoadStringsFromIni()
        {
            // Every failure is logged and swallowed, so the method always returns true, even when
            // nothing was loaded.
            try
            {
                string sSectionName;

                // Sections are merged one at a time, so an error in one section loses only that
                // section's strings.
                string[] SectionNames = oIniReader.GetSectionNames();
                foreach (string section in SectionNames)
                {
                    try
                    {
                        // Keys are upper-cased here, which is why LoadString upper-cases its
                        // argument. Suppose an earlier section gave "TITLE" = "Scan" and this one
                        // gives "Title" = "Run". The pairs differ, so Union keeps both,
                        // ToDictionary throws on the duplicate "TITLE", and this section is
                        // skipped.
                        cGlobal.dResStrings = cGlobal.dResStrings.Union(oIniReader.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key.ToUpper(), y => y.Value);
                    }
                    catch (Exception ex)
                    {
                        // Logs the failed section and moves on to the next one.
                        oUtils.WriteToFile(string.Format("Error while loading sections - {0}", ex.Message));
                    }
                }//END Foreach

                //Getting the phone no
                sSectionName = (cGlobal.GetCommonAppDataRegistryValue("SuppPhoneNo", String.Empty)).ToString();
                // The CH and KR language settings replace the default phone number with their own
                // registry values. The value stays empty when the registry holds none.
                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv == "CH")
                { sSectionName = (cGlobal.GetCommonAppDataRegistryValue("SuppPhoneNoCH", String.Empty)).ToString(); }
                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv == "KR")
                { sSectionName = (cGlobal.GetCommonAppDataRegistryValue("SuppPhoneNoKR", String.Empty)).ToString(); }
                // The number is applied only if it is non-empty and the loaded strings contain
                // STRMOREINFO. With a number of 123 the entry becomes "STRMOREINFO - 123".
                if (!string.IsNullOrEmpty(sSectionName) && cGlobal.dResStrings.ContainsKey("STRMOREINFO"))
                {
                    cGlobal.dResStrings["STRMOREINFO"] = "STRMOREINFO - " + sSectionName;
                    // Stores the bare number as its own entry, so screens can look it up by the
                    // key SUPPPHONENO.
                    cGlobal.dResStrings["SUPPPHONENO"] = sSectionName;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null language setting, ends up here after some sections
                // may already be merged.
                oUtils.WriteToFile(string.Format("Exception : Loading resources from INI : {0}", ex.Message));
            }//END try..catch
            return true;
        }//END LoadStringsFromIni()

        /// <summary>
        /// Static version of the phone-number step in LoadStringsFromIni. It ignores the language
        /// and can run without an instance. It does nothing if the registry value is null or empty,
        /// or if no strings are loaded.
        /// </summary>
        public static void SetPhoneNo()
        {
            object oValue = cGlobal.GetCommonAppDataRegistryValue("SuppPhoneNo", String.Empty);
            if (oValue != null)
            {
                string sValue = oValue.ToString();
                if (!string.IsNullOrEmpty(sValue) && cGlobal.dResStrings != null && cGlobal.dResStrings.ContainsKey("STRMOREINFO"))
                {
                    cGlobal.dResStrings["STRMOREINFO"] = "STRMOREINFO - " + sValue;
                    cGlobal.dResStrings["SUPPPHONENO"] = sValue;
                }
            }
        }//END SetPhoneNo()

        public void CreateOtherLanguageFROMRCP_INI()
        {
            string[] SectionNames = oIniReader.GetSectionNames();
            Dictionary<string, string> lsRCPStrings = new Dictionary<string, string>();
            foreach (string section in SectionNames)
            {
                // Only the section named exactly "EN" supplies keys, so the result is empty if
                // that section is missing.
                if (section == "EN")
                    lsRCPStrings = lsRCPStrings.Union(oIniReader.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
            }

            // READ ALL THE INI2 FILES
            foreach (string filename in Directory.GetFiles("AU", "*.ADU"))
            {
                // The abbreviation is the part of the name before the first underscore:
                // "DE_Strings.ADU" gives "DE". A name with no underscore makes Substring throw,
                // and nothing catches it.
                string abb = Path.GetFileNameWithoutExtension(filename);
                abb = abb.Substring(0, abb.IndexOf("_"));

                // Uses the first file whose name starts with the abbreviation. If there is none,
                // First throws.
                cIniFile oIAILang = new cIniFile(Directory.GetFiles("INI", abb + "*.INI").First());
                string[] SectionNamesAU = oIAILang.GetSectionNames();
                Dictionary<string, string> lsAUStrings = new Dictionary<string, string>();
                foreach (string section in SectionNamesAU)
                {
                    // Merges every section of the translated file into one map, keeping the first
                    // value for a key within a section.
                    lsAUStrings = lsAUStrings.Distinct().Union(oIAILang.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
                }

                Dictionary<string, string> lsResultCommonStrings = new Dictionary<string, string>();
                // All is used only to loop: the lambda always returns true, so every reference key
                // is visited. Keys missing from the translation are left out.
                bool l = lsRCPStrings.All(x =>
                {
                    if (lsAUStrings.ContainsKey(x.Key))
                        lsResultCommonStrings.Add(x.Key, lsAUStrings[x.Key]);

                    return true;
                });

                // The output starts as a copy of the template and is never overwritten by a new
                // copy. Later runs only update its "Strings" entries.
                string NewIni2File = filename.Replace(".ADU", ".INI");
                if (!File.Exists(NewIni2File))
                {
                    File.Copy(filename, NewIni2File);
                }
                foreach (var item in lsResultCommonStrings)
                {
                    // Each pair is written into the "Strings" section of the output file, whatever
                    // section the key came from.
                    cWin32APIs.IniWriteValue("Strings", item.Key, item.Value, NewIni2File);
                }
            }
        }

        /// <summary>
        /// Same flow as CreateOtherLanguageFROMRCP_INI. The reference keys come from the
        /// "INI\Categories\EN" section, and the translations come from
        /// AU/&lt;abbreviation&gt;_Categories.ini.
        /// </summary>
        public void CreateOtherLanguageFROMADU_INI()
        {
            string[] SectionNames = oIniReader.GetSectionNames();
            Dictionary<string, string> lsRCPStrings = new Dictionary<string, string>();
            foreach (string section in SectionNames)
            {
                if (section == "INI\\Categories\\EN")
                    lsRCPStrings = lsRCPStrings.Union(oIniReader.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
            }

            // READ ALL THE INI2 FILES
            foreach (string filename in Directory.GetFiles("AU", "*.ADU"))
            {
                string abb = Path.GetFileNameWithoutExtension(filename);
                abb = abb.Substring(0, abb.IndexOf("_"));

                // Unlike the INI lookup in the RCP variant, this pattern has no wildcard, so it
                // matches only that exact file name.
                cIniFile oIAILang = new cIniFile(Directory.GetFiles("AU", abb + "_Categories.ini").First());
                string[] SectionNamesAU = oIAILang.GetSectionNames();
                Dictionary<string, string> lsAUStrings = new Dictionary<string, string>();
                foreach (string section in SectionNamesAU)
                {
                    lsAUStrings = lsAUStrings.Distinct().Union(oIAILang.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
                }

                Dictionary<string, string> lsResultCommonStrings = new Dictionary<string, string>();
                bool l = lsRCPStrings.All(x =>
                {
                    if (lsAUStrings.ContainsKey(x.Key))
                        lsResultCommonStrings.Add(x.Key, lsAUStrings[x.Key]);

                    return true;
                });

                string NewIni2File = filename.Replace(".ADU", ".INI");
                if (!File.Exists(NewIni2File))
                {
                    File.Copy(filename, NewIni2File);
                }

                foreach (var item in lsResultCommonStrings)
                {
                    cWin32APIs.IniWriteValue("Strings", item.Key, item.Value, NewIni2File);
                }
            }
        }

        /// <summary>
        /// Same flow as CreateOtherLanguageFROMRCP_INI, with translations from
        /// AU/&lt;abbreviation&gt;_PB.ini. It then adds the English value for every reference key
        /// that has no translation, so each output holds all the reference keys.
        /// </summary>
        public void CreateOtherLanguageFROMPB_INI()
        {
            string[] SectionNames = oIniReader.GetSectionNames();
            Dictionary<string, string> lsRCPStrings = new Dictionary<string, string>();
            foreach (string section in SectionNames)
            {
                if (section == "EN")
                    lsRCPStrings = lsRCPStrings.Union(oIniReader.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
            }

            // READ ALL THE INI2 FILES
            foreach (string filename in Directory.GetFiles("AU", "*.ADU"))
            {
                string abb = Path.GetFileNameWithoutExtension(filename);
                abb = abb.Substring(0, abb.IndexOf("_"));

                cIniFile oIAILang = new cIniFile(Directory.GetFiles("AU", abb + "_PB.ini").First());
                string[] SectionNamesAU = oIAILang.GetSectionNames();
                Dictionary<string, string> lsAUStrings = new Dictionary<string, string>();
                foreach (string section in SectionNamesAU)
                {
                    lsAUStrings = lsAUStrings.Distinct().Union(oIAILang.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
                }

                Dictionary<string, string> lsResultCommonStrings = new Dictionary<string, string>();
                bool l = lsRCPStrings.All(x =>
                {
                    if (lsAUStrings.ContainsKey(x.Key))
                        lsResultCommonStrings.Add(x.Key, lsAUStrings[x.Key]);

                    return true;
                });

                // Runs after the translated pass, so a translated value is never replaced by the
                // English one.
                bool lads = lsRCPStrings.All(x =>
                {
                    if (!lsResultCommonStrings.ContainsKey(x.Key))
                        lsResultCommonStrings.Add(x.Key, x.Value);

                    return true;
                });

                string NewIni2File = filename.Replace(".ADU", ".INI");
                if (!File.Exists(NewIni2File))
                {
                    File.Copy(filename, NewIni2File);
                }
                foreach (var item in lsResultCommonStrings)
                {
                    cWin32APIs.IniWriteValue("Strings", item.Key, item.Value, NewIni2File);
                }
            }
        }
        public void AddMissingStringFROMADU_INI()
        {
            string[] SectionNames = oIniReader.GetSectionNames();
            Dictionary<string, string> lsRCPStrings = new Dictionary<string, string>();
            foreach (string section in SectionNames)
            {
                if (section == "INI\\Categories\\EN")
                    lsRCPStrings = lsRCPStrings.Union(oIniReader.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
            }
            // Narrows the reference set to the single key "Platform"; every other category key is
            // dropped.
            lsRCPStrings = lsRCPStrings.Where(x => x.Key == "Platform").ToDictionary(x => x.Key, y => y.Value);
            // READ ALL THE INI2 FILES
            foreach (string filename in Directory.GetFiles("AU", "*.INI"))
            {
                string abb = Path.GetFileNameWithoutExtension(filename);
                abb = abb.Substring(0, abb.IndexOf("_"));

                cIniFile oIAILang = new cIniFile(Directory.GetFiles("AU", abb + "_Categories.ini").First());
                string[] SectionNamesAU = oIAILang.GetSectionNames();
                Dictionary<string, string> lsAUStrings = new Dictionary<string, string>();
                foreach (string section in SectionNamesAU)
                {
                    lsAUStrings = lsAUStrings.Distinct().Union(oIAILang.GetSectionValuesAsList(section).GroupBy(x => x.Key).Select(y => y.First())).ToDictionary(x => x.Key, y => y.Value);
                }

                Dictionary<string, string> lsResultCommonStrings = new Dictionary<string, string>();
                bool l = lsRCPStrings.All(x =>
                {
                    if (lsAUStrings.ContainsKey(x.Key))
                        lsResultCommonStrings.Add(x.Key, lsAUStrings[x.Key]);

                    return true;
                });

                foreach (var item in lsResultCommonStrings)
                {
                    cWin32APIs.IniWriteValue("Strings", item.Key, item.Value, filename);
                }
            }
        }

        /// <summary>
        /// Populate the Scan engine category list.
        /// </summary>
        public bool LoadCategoryFromIni()
        {
            // The first exception stops the whole load, and the categories added before it stay in
            // place. The method still returns true.
            try
            {
                // This local reader always opens AM.ini and hides the field, whichever file the
                // constructor chose.
                cIniFile oIniReader = new cIniFile(Path.Combine(Application.StartupPath, "AM.ini")); ;

                string[] SectionNames = oIniReader.GetSectionNames();
                foreach (string section in SectionNames)
                {
                    oIniReader.GetSectionValuesAsList(section).ForEach(x =>
                    {
                        // Entries without a comma are skipped. "Malware,Harmful files" is split at
                        // its first comma into the pair ("Malware", "Harmful files").
                        if(x.Value.IndexOf(",")!=-1)
                            cGlobal.dCategoryStrings.Add(x.Key, new KeyValuePair<string, string>(x.Value.Substring(0, x.Value.IndexOf(",")), x.Value.Substring(x.Value.IndexOf(",") + 1)));
                    });
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error while loading ScanEngine categories - {0}", ex.Message));
            }
            return true;
        }

        /// <summary>
        /// Writes every loaded string into AM_EN.AMU in the startup folder, under the first section
        /// name of the bound INI. Keys are written upper-cased, as they were stored. The bound file
        /// needs at least one section, or ss[0] throws.
        /// </summary>
        public void WriteNewINI()
        {
            string[] ss = oIniReader.GetSectionNames();
            foreach (var item in cGlobal.dResStrings)
            {
                cWin32APIs.IniWriteValue(ss[0], item.Key, item.Value, Path.Combine(Application.StartupPath, "AM_EN.AMU"));
            }

        }
        /// <summary>
        /// Returns the value stored in the dictionary for the key supplied.
        /// </summary>
        /// <param name="sKey">Key whose value you need.</param>
        /// <returns>Value of the key.</returns>
        public static string LoadString(string sKey)
        {
            // Upper-cases the key to match the keys stored by LoadStringsFromIni. A null key
            // throws here.
            sKey = sKey.ToUpper();
            // A missing key returns a fixed text rather than null, so callers always get a
            // displayable string.
            if (cGlobal.dResStrings.ContainsKey(sKey))
            {
                string sValue = cGlobal.dResStrings[sKey];
                // Swaps a fixed console name for the name cGlobal derives from the product
                // description.
                if (sValue.IndexOf("GaldeRel Response Console") != -1)
                {
                    sValue = sValue.Replace("GaldeRel Response Console", cGlobal.GetProductNameFromDesc());
                }
                // Removes two literal markup fragments from the text.
                if (sValue.IndexOf("<RECON Name Agent> Name>") != -1)
                {
                    sValue = sValue.Replace("<RECON Name Agent> Name>", "");
                }
                // The upper-case console name is changed to mixed case only when " the Agent"
                // follows it. All upper-case occurrences in the value are then replaced.
                if (sValue.IndexOf("GALDEREL RESPONSE CONSOLE the Agent") != -1)
                {
                    sValue = sValue.Replace("GALDEREL RESPONSE CONSOLE", "GaldeRel Response Console");
                }
                if (sValue.IndexOf("{RECON Run}") != -1)
                {
                    sValue = sValue.Replace("{RECON Run}", "");
                }
                // Needs RECFILLNAME to be loaded; otherwise the indexer throws.
                if (sValue.IndexOf("r e c") != -1)
                {
                    sValue = sValue.Replace("r e c", cGlobal.dResStrings["RECFILLNAME"]);
                }
                // The longer phrase only triggers the change. Every "REC." in the value is then
                // replaced, not only the one inside the phrase.
                if (sValue.IndexOf("REC. le Foundation") != -1)
                {
                    sValue = sValue.Replace("REC.", cGlobal.dResStrings["RECFILLNAME"]);
                }
                return sValue;
            }
            else
                return "Resource Not found";
        }
    }//END Class
}//END Namespace
