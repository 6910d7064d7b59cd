using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using BrowserCleaner;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Updator;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Browser profiles and Internet Explorer keys made under this user's folders and Mono's
    /// registry, and a definitions database that lists one file of an add-on of each browser;
    /// Dispose removes what it made.
    /// </summary>
    public sealed class BrowserFixture : IDisposable
    {
        public const string BhoId = "{5E3C1A2B-7D4F-4E61-9A0B-1C2D3E4F5A6B}";
        public const string ToolbarId = "{8A9B0C1D-2E3F-4A5B-8C6D-7E8F9A0B1C2D}";
        public const string ExampleScope = "{0A1B2C3D-4E5F-4061-8293-A4B5C6D7E8F9}";
        public const string SampleScope = "{1B2C3D4E-5F60-4172-93A4-B5C6D7E8F90A}";
        public const string CouponId = "cpnbarcpnbarcpnbarcpnbarcpnbarcp";
        public const string TabSaverId = "tabsavertabsavertabsavertabsaver";

        private static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static readonly string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public readonly string FirefoxProfile = Path.Combine(AppData, "Mozilla", "Firefox", "Profiles", "bc4test.default");
        public readonly string ChromeProfile = Path.Combine(LocalAppData, "Google", "Chrome", "User Data", "Default");
        public readonly string AddonFolder = Path.Combine(LocalAppData, "Deal Finder");
        public string BhoFile { get { return Path.Combine(AddonFolder, "DealFinderHelper.dll"); } }
        public string ToolbarFile { get { return Path.Combine(AddonFolder, "WeatherBar.dll"); } }
        public string ShoppingXpi { get { return Path.Combine(FirefoxProfile, "extensions", "shopping-helper@example.org.xpi"); } }
        public string NotesXpi { get { return Path.Combine(FirefoxProfile, "extensions", "notes@example.org.xpi"); } }
        public string CouponFolder { get { return Path.Combine(ChromeProfile, "Extensions", CouponId, "1.4_0"); } }

        private static readonly string[][] Keys =
        {
            new[] { "HKEY_LOCAL_MACHINE", @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\" + BhoId },
            new[] { "HKEY_LOCAL_MACHINE", @"Software\Microsoft\Internet Explorer\Toolbar" },
            new[] { "HKEY_CLASSES_ROOT", @"CLSID\" + BhoId + @"\InprocServer32" },
            new[] { "HKEY_CLASSES_ROOT", @"CLSID\" + ToolbarId + @"\InprocServer32" },
            new[] { "HKEY_CURRENT_USER", @"Software\Microsoft\Windows\CurrentVersion\Extstempext\" + BhoId + @"\Enabled" },
            new[] { "HKEY_CURRENT_USER", @"Software\Microsoft\Windows\CurrentVersion\Ext\Settings" },
            new[] { "HKEY_CURRENT_USER", @"Software\Microsoft\Internet Explorer\Main" },
            new[] { "HKEY_CURRENT_USER", @"Software\Microsoft\Internet Explorer\SearchScopes\" + ExampleScope },
            new[] { "HKEY_CURRENT_USER", @"Software\Microsoft\Internet Explorer\SearchScopes\" + SampleScope },
            new[] { "HKEY_CURRENT_USER", @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice" },
            new[] { "HKEY_CURRENT_USER", cGlobal.VersionIndependentRegKey },
        };

        // The first key of each path and the first folder of each profile that was not there
        // before, and the definitions files as they were.
        private readonly List<string[]> m_NewKeys = new List<string[]>();
        private readonly List<string> m_NewFolders = new List<string>();
        private readonly string m_DefinitionsBackup = Path.Combine(Path.GetTempPath(), "bc4test-definitions-" + Guid.NewGuid().ToString("N"));
        private readonly object m_OldShowBc = cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_BROWSER_CLEANER_ENABLED);

        public BrowserFixture()
        {
            foreach (string[] asKey in Keys)
            {
                string sMissing = FirstMissing(asKey[1], '\\', s => Hive(asKey[0]).OpenSubKey(s) != null);
                if (sMissing != null)
                    m_NewKeys.Add(new[] { asKey[0], sMissing });
                Hive(asKey[0]).CreateSubKey(asKey[1]).Close();
            }
            foreach (string sFolder in new[] { FirefoxProfile, ChromeProfile, AddonFolder })
            {
                string sMissing = FirstMissing(sFolder, Path.DirectorySeparatorChar, Directory.Exists);
                if (sMissing != null)
                    m_NewFolders.Add(sMissing);
            }
            Directory.CreateDirectory(m_DefinitionsBackup);
            if (Directory.Exists(cGlobal.DATABASE_PATH))
                foreach (string sFile in Directory.GetFiles(cGlobal.DATABASE_PATH).Where(s => s.EndsWith(".bin") || s.EndsWith("spyware.db") || s.EndsWith("AddonWhiteList.db")))
                    File.Copy(sFile, Path.Combine(m_DefinitionsBackup, Path.GetFileName(sFile)));
            if (!Directory.Exists(cBrowserCleanerGlobal.sDatabasePath))
                m_NewFolders.Add(cBrowserCleanerGlobal.sDatabasePath);

            try
            {
                MakeInternetExplorer();
                MakeFirefox();
                MakeChrome();
                MakeDefinitions();
                cGlobal.SetUserAppDataRegistryValue(cRegistrySettings.REGSTR_BROWSER_CLEANER_ENABLED, "1", RegistryValueKind.String);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private static RegistryKey Hive(string sName)
        {
            return sName == "HKEY_LOCAL_MACHINE" ? Registry.LocalMachine : sName == "HKEY_CLASSES_ROOT" ? Registry.ClassesRoot : Registry.CurrentUser;
        }

        private static string FirstMissing(string sPath, char cSeparator, Func<string, bool> fExists)
        {
            string sMissing = null;
            for (string s = sPath; s.Length > 0 && !fExists(s); s = s.Substring(0, Math.Max(0, s.LastIndexOf(cSeparator))))
                sMissing = s;
            return sMissing;
        }

        /// <summary>A library whose version resource names its company and product, as an
        /// add-on's DLL does.</summary>
        private static void WriteLibrary(string sFile, string sCompany, string sProduct)
        {
            AssemblyName oName = new AssemblyName(Path.GetFileNameWithoutExtension(sFile)) { Version = new Version(2, 1, 0, 0) };
            AssemblyBuilder oAssembly = AppDomain.CurrentDomain.DefineDynamicAssembly(oName, AssemblyBuilderAccess.Save, Path.GetDirectoryName(sFile));
            oAssembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyCompanyAttribute).GetConstructor(new[] { typeof(string) }), new object[] { sCompany }));
            oAssembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyProductAttribute).GetConstructor(new[] { typeof(string) }), new object[] { sProduct }));
            oAssembly.DefineVersionInfoResource();
            oAssembly.DefineDynamicModule(oName.Name, Path.GetFileName(sFile)).DefineType("Helper").CreateType();
            oAssembly.Save(Path.GetFileName(sFile));
        }

        private void MakeInternetExplorer()
        {
            Directory.CreateDirectory(AddonFolder);
            WriteLibrary(BhoFile, "Deal Finder Ltd", "Deal Finder Helper");
            WriteLibrary(ToolbarFile, "Weather Bar Inc", "Weather Bar");

            Registry.SetValue(@"HKEY_CLASSES_ROOT\CLSID\" + BhoId, "", "Deal Finder Helper");
            Registry.SetValue(@"HKEY_CLASSES_ROOT\CLSID\" + BhoId + @"\InprocServer32", "", BhoFile);
            Registry.SetValue(@"HKEY_CLASSES_ROOT\CLSID\" + ToolbarId, "", "Weather Bar");
            Registry.SetValue(@"HKEY_CLASSES_ROOT\CLSID\" + ToolbarId + @"\InprocServer32", "", ToolbarFile);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Internet Explorer\Toolbar", ToolbarId, "", RegistryValueKind.String);
            // The state IE keeps per add-on; the writers switch Flags where this names the add-on.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Extstempext\" + BhoId + @"\Enabled", "iexplore", 1, RegistryValueKind.DWord);
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main", "Start Page", "http://www.example.org/");
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\SearchScopes", "DefaultScope", ExampleScope);
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\SearchScopes\" + ExampleScope, "DisplayName", "Example Search");
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\SearchScopes\" + ExampleScope, "URL", "http://search.example.org/?q={searchTerms}");
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\SearchScopes\" + SampleScope, "DisplayName", "Sample Find");
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\SearchScopes\" + SampleScope, "URL", "http://find.example.net/?q={searchTerms}");
            // Firefox opens web links.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "ProgId", "FirefoxURL");
        }

        private void MakeFirefox()
        {
            string sFirefox = Path.GetDirectoryName(Path.GetDirectoryName(FirefoxProfile));
            Directory.CreateDirectory(Path.Combine(FirefoxProfile, "extensions"));
            File.WriteAllText(Path.Combine(sFirefox, "profiles.ini"), "[General]\nStartWithLastProfile=1\n\n[Profile0]\nName=default\nIsRelative=1\nPath=Profiles/bc4test.default\nDefault=1\n");
            File.WriteAllText(ShoppingXpi, "shopping helper package");
            File.WriteAllText(NotesXpi, "quick notes package");
            File.WriteAllText(Path.Combine(FirefoxProfile, "extensions.json"), JSON.JsonEncode(new System.Collections.Hashtable
            {
                { "schemaVersion", 31 },
                { "addons", new System.Collections.ArrayList
                    {
                        FirefoxAddon("shopping-helper@example.org", "Shopping Helper", "Deal Finder Ltd", ShoppingXpi, true),
                        FirefoxAddon("notes@example.org", "Quick Notes", "Notes Team", NotesXpi, false),
                    }
                },
            }));
            File.WriteAllText(Path.Combine(FirefoxProfile, "prefs.js"), "user_pref(\"browser.startup.homepage\", \"http://www.example.com/\");\n");
        }

        private static System.Collections.Hashtable FirefoxAddon(string sId, string sName, string sCreator, string sPath, bool bActive)
        {
            return new System.Collections.Hashtable
            {
                { "id", sId }, { "type", "extension" }, { "version", "2.1" }, { "visible", true }, { "active", bActive },
                { "userDisabled", !bActive }, { "appDisabled", false }, { "path", sPath },
                { "defaultLocale", new System.Collections.Hashtable { { "name", sName }, { "creator", sCreator } } },
            };
        }

        private void MakeChrome()
        {
            Directory.CreateDirectory(CouponFolder);
            File.WriteAllText(Path.Combine(CouponFolder, "manifest.json"), "{\"name\":\"Coupon Bar\",\"version\":\"1.4\",\"author\":\"Coupon Bar Co\"}");
            File.WriteAllText(Path.Combine(CouponFolder, "content.js"), "/* coupon bar content script */");
            string sTabSaver = Path.Combine(ChromeProfile, "Extensions", TabSaverId, "3.0_0");
            Directory.CreateDirectory(sTabSaver);
            File.WriteAllText(Path.Combine(sTabSaver, "manifest.json"), "{\"name\":\"Tab Saver\",\"version\":\"3.0\",\"author\":\"Tab Tools\"}");

            File.WriteAllText(Path.Combine(ChromeProfile, "Preferences"), JSON.JsonEncode(new System.Collections.Hashtable
            {
                { "homepage", "http://start.example.net/" },
                { "default_search_provider", new System.Collections.Hashtable { { "id", "3" }, { "name", "Lookup Web" } } },
                { "extensions", new System.Collections.Hashtable { { "settings", new System.Collections.Hashtable
                    {
                        { CouponId, ChromeExtension("Coupon Bar", "1.4", "Coupon Bar Co", CouponId + "/1.4_0", 1) },
                        { TabSaverId, ChromeExtension("Tab Saver", "3.0", "Tab Tools", TabSaverId + "/3.0_0", 0) },
                    } } }
                },
            }));

            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(ChromeProfile, "Web Data")))
            {
                oConnection.Open();
                new SQLiteCommand("CREATE TABLE keywords (id INTEGER PRIMARY KEY, short_name TEXT, keyword TEXT, url TEXT);" +
                    "INSERT INTO keywords VALUES (2, 'Example Search', 'example.org', 'http://search.example.org/?q={searchTerms}');" +
                    "INSERT INTO keywords VALUES (3, 'Lookup Web', 'lookup.example', 'http://lookup.example.com/?q={searchTerms}');", oConnection).ExecuteNonQuery();
            }
            SQLiteConnection.ClearAllPools();
        }

        private static System.Collections.Hashtable ChromeExtension(string sName, string sVersion, string sAuthor, string sPath, int nState)
        {
            return new System.Collections.Hashtable
            {
                { "manifest", new System.Collections.Hashtable { { "name", sName }, { "version", sVersion }, { "author", sAuthor } } },
                { "path", sPath }, { "state", nState }, { "install_time", "13300000000000000" },
            };
        }

        /// <summary>The definitions list the helper DLL, the Firefox package and a script of the
        /// Chrome extension by path; their version is above zero, so the cleaner scans.</summary>
        private void MakeDefinitions()
        {
            using (new Definitions()
                .Spyware(41, "Adware.DealFinder", 2).Crc("FilePaths", 41, Definitions.PathKey(BhoFile))
                .Spyware(42, "Adware.ShoppingHelper", 2).Crc("FilePaths", 42, Definitions.PathKey(ShoppingXpi))
                .Spyware(43, "Adware.CouponBar", 3).Crc("FilePaths", 43, Definitions.PathKey(Path.Combine(CouponFolder, "content.js"))))
            {
            }
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(cGlobal.DATABASE_PATH, "spyware.db")))
            {
                oConnection.Open();
                string sTable = cStrings.Get(1427678), sField = cStrings.Get(1427712);
                new SQLiteCommand(string.Format("CREATE TABLE IF NOT EXISTS {0}({1} INTEGER); DELETE FROM {0}; INSERT INTO {0} VALUES (7)", sTable, sField), oConnection).ExecuteNonQuery();
            }
            SQLiteConnection.ClearAllPools();
        }

        public void Dispose()
        {
            foreach (string[] asKey in m_NewKeys)
            {
                if (Hive(asKey[0]).OpenSubKey(asKey[1]) != null)
                    Hive(asKey[0]).DeleteSubKeyTree(asKey[1]);
            }
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentRegKey, true))
            {
                if (oKey != null && m_OldShowBc == null)
                    oKey.DeleteValue(cRegistrySettings.REGSTR_BROWSER_CLEANER_ENABLED, false);
                else if (oKey != null)
                    oKey.SetValue(cRegistrySettings.REGSTR_BROWSER_CLEANER_ENABLED, m_OldShowBc);
            }
            foreach (string sFolder in m_NewFolders.Where(Directory.Exists))
                Directory.Delete(sFolder, true);
            foreach (string sFile in Directory.Exists(cGlobal.DATABASE_PATH) ? Directory.GetFiles(cGlobal.DATABASE_PATH).Where(s => s.EndsWith(".bin") || s.EndsWith("spyware.db") || s.EndsWith("AddonWhiteList.db")) : new string[0])
                File.Delete(sFile);
            foreach (string sFile in Directory.GetFiles(m_DefinitionsBackup))
                File.Copy(sFile, Path.Combine(cGlobal.DATABASE_PATH, Path.GetFileName(sFile)));
            Directory.Delete(m_DefinitionsBackup, true);
        }
    }

    /// <summary>
    /// The add-on cleaner on the profiles and keys of BrowserFixture: the form is created and shown
    /// under Xvfb as the cleaner screen opens it, its list is awaited, and its controls and
    /// handlers are reached as the user's clicks reach them.
    /// </summary>
    public class BrowserCleanerUiTests : IDisposable
    {
        private readonly BrowserFixture m_Fixture = new BrowserFixture();
        private frmAddonsNewUI m_Form;

        public BrowserCleanerUiTests()
        {
            string sIni = Path.Combine(Path.GetDirectoryName(typeof(cGlobal).Assembly.Location), "AM");
            cGlobal.oScanSettings.CurrentLangSettings = new cLanguageSettings("English", "English", "English", sIni, "en", 0, cEnums.LanguageIdentifier.Lang_English, null, "EN");
            new cResourceManager(cGlobal.oScanSettings.CurrentLangSettings).LoadStringsFromIni();
            // The main window's updater reads the definitions' version at start, as here.
            new cUpdator();
        }

        public void Dispose()
        {
            if (m_Form != null)
                m_Form.Dispose();
            m_Fixture.Dispose();
        }

        private static T Field<T>(object oForm, string sName)
        {
            return (T)typeof(frmAddonsNewUI).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
        }

        private static object Call(object oForm, string sName, params object[] aoArgs)
        {
            return typeof(frmAddonsNewUI).GetMethod(sName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, aoArgs);
        }

        private TreeView Tree { get { return Field<TreeView>(m_Form, "tvList"); } }

        private cBrowsers Browsers { get { return Field<cBrowsers>(m_Form, "oBrowsers"); } }

        /// <summary>Runs the message loop until the background listing has filled the tree
        /// again.</summary>
        private void WaitForList(Action oStart)
        {
            Tree.Nodes.Clear();
            oStart();
            DateTime dEnd = DateTime.Now.AddSeconds(90);
            while ((Tree.Nodes.Count == 0 || Field<System.ComponentModel.BackgroundWorker>(m_Form, "backgroundWorker1").IsBusy) && DateTime.Now < dEnd)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        private void OpenForm()
        {
            m_Form = new frmAddonsNewUI();
            WaitForList(m_Form.Show);
        }

        private static string Text(TreeNode oNode)
        {
            return ((cNodeProperties)oNode.Tag).DisplayName;
        }

        private TreeNode Addon(string sBrowser, string sName)
        {
            return Tree.Nodes.Cast<TreeNode>().Single(o => o.Name == sBrowser).Nodes.Cast<TreeNode>().SelectMany(o => o.Nodes.Cast<TreeNode>()).Single(o => Text(o) == sName);
        }

        [Fact]
        public void List_ShowsEachBrowserWithItsAddonsByType_TheDefaultFirst()
        {
            OpenForm();

            // Firefox opens web links, so it comes first; then the others in their order.
            Assert.Equal(new[] { "2", "1", "3" }, Tree.Nodes.Cast<TreeNode>().Select(o => o.Name));
            Assert.Equal("Mozilla Firefox(Default)", Text(Tree.Nodes[0]));
            TreeNode oIe = Tree.Nodes[1];
            Assert.Equal(new[] { "Browser helper objects", "Toolbars" }, oIe.Nodes.Cast<TreeNode>().Select(Text));
            Assert.Equal(new[] { "Deal Finder Helper" }, oIe.Nodes[0].Nodes.Cast<TreeNode>().Select(Text));
            Assert.Equal(new[] { "Weather Bar" }, oIe.Nodes[1].Nodes.Cast<TreeNode>().Select(Text));
            Assert.Equal(new[] { "Extensions" }, Tree.Nodes[2].Nodes.Cast<TreeNode>().Select(Text));

            // The tick is the enabled state.
            Assert.True(Addon("2", "Shopping Helper").Checked);
            Assert.False(Addon("2", "Quick Notes").Checked);
            Assert.True(Addon("3", "Coupon Bar").Checked);
            Assert.False(Addon("3", "Tab Saver").Checked);

            // The publisher the tooltip shows: the DLL's company, the package's creator, the
            // manifest's author.
            Assert.Equal("Deal Finder Ltd", Browsers.IEAddonList["deal finder helper|2"][0].Publisher);
            Assert.Equal("Weather Bar Inc", Browsers.IEAddonList["weather bar|4"][0].Publisher);
            Assert.Equal("Notes Team", Browsers.FFAddonList["quick notes|3"][0].Publisher);
            Assert.Equal("Coupon Bar Co", Browsers.GoogleChromeAddonList["coupon bar|3"][0].Publisher);
        }

        [Fact]
        public void EnableDisable_TheIeHelperIsReadBackAsTheWriterLeftIt()
        {
            using (cInternetExplorer oIe = new cInternetExplorer())
                Assert.True(oIe.EnableDisableBHO(BrowserFixture.BhoId, 1, enumAddonType.AddonTypeBho));
            using (cBrowsers oBrowsers = new cBrowsers())
            {
                oBrowsers.ListAllAddons();
                Assert.False(oBrowsers.IEAddonList["deal finder helper|2"][0].AddonEnabled);
            }

            using (cInternetExplorer oIe = new cInternetExplorer())
                Assert.True(oIe.EnableDisableBHO(BrowserFixture.BhoId, 0, enumAddonType.AddonTypeBho));
            using (cBrowsers oBrowsers = new cBrowsers())
            {
                oBrowsers.ListAllAddons();
                Assert.True(oBrowsers.IEAddonList["deal finder helper|2"][0].AddonEnabled);
            }
        }

        [Fact]
        public void HomePage_IsWrittenForEachBrowser_AndUseDefaultResetsIt()
        {
            OpenForm();
            Assert.Equal("http://www.example.com/", Field<TextBox>(m_Form, "txtHomePage").Text);

            Assert.True(Browsers.SetHomePage("http://home.example.org/"));
            using (cInternetExplorer o = new cInternetExplorer()) Assert.Equal("http://home.example.org/", o.GetStartPageUrl());
            using (cFireFox o = new cFireFox()) Assert.Equal("http://home.example.org/", o.GetStartPageUrl());
            using (cGoogleChrome o = new cGoogleChrome()) Assert.Equal("http://home.example.org/", o.GetStartPageUrl());

            // "Use default": each browser's own start page again.
            Assert.True(Browsers.SetHomePage(string.Empty));
            using (cInternetExplorer o = new cInternetExplorer()) Assert.Equal("about:blank", o.GetStartPageUrl());
            using (cFireFox o = new cFireFox()) Assert.Equal(string.Empty, o.GetStartPageUrl());
            using (cGoogleChrome o = new cGoogleChrome()) Assert.Equal(string.Empty, o.GetStartPageUrl());
            Assert.Equal("about:blank", Browsers.GetHomePage());
        }

        [Fact]
        public void SearchEngines_AreListed_AndTheChosenOneBecomesTheDefault()
        {
            OpenForm();
            ComboBox oEngines = Field<ComboBox>(m_Form, "cmbSearchEngines");
            Assert.Equal(new[] { "Example Search", "Lookup Web", "Sample Find" }, oEngines.Items.Cast<KeyValuePair<string, cSearchengineDetail>>().Select(o => o.Value.DisplayName).OrderBy(s => s));
            Assert.Equal("Example Search", ((KeyValuePair<string, cSearchengineDetail>)oEngines.SelectedItem).Value.DisplayName);

            Assert.True(Browsers.SetSearchEngine("Sample Find"));
            string sDefault;
            using (cInternetExplorer o = new cInternetExplorer()) o.GetSearchEngines(out sDefault);
            Assert.Equal(BrowserFixture.SampleScope, sDefault);

            Assert.True(Browsers.SetSearchEngine("Lookup Web"));
            using (cGoogleChrome o = new cGoogleChrome()) o.GetSearchEngines(out sDefault);
            Assert.Equal("CHROME:3", sDefault);
        }

        [Fact]
        public void Clean_ListedAddonsAreShownInfected_AndCleaningRemovesThem()
        {
            OpenForm();
            Assert.Equal(3, Field<int>(m_Form, "nInfectionCount"));
            Assert.True(Field<Button>(m_Form, "btnCleanInfections").Visible);
            Assert.Equal("Adware.DealFinder", Browsers.IEAddonList["deal finder helper|2"][0].MalwareName);
            Assert.Equal(eScanStatus.Infected, Browsers.FFAddonList["shopping helper|3"][0].Infected);
            Assert.Equal(eScanStatus.Infected, Browsers.GoogleChromeAddonList["coupon bar|3"][0].Infected);
            Assert.Equal(eScanStatus.NotScanned, Browsers.GoogleChromeAddonList["tab saver|3"][0].Infected);

            // An unregistered copy gets the trial prompt instead; the cleaning behind it:
            Assert.False(cGlobal.cRegDetails.IsRegistered);
            Assert.True((bool)Call(m_Form, "CleanInfections"));
            Assert.False(File.Exists(m_Fixture.BhoFile));
            Assert.False(File.Exists(m_Fixture.ShoppingXpi));
            Assert.False(Directory.Exists(m_Fixture.CouponFolder));
            Assert.True(File.Exists(m_Fixture.NotesXpi));

            WaitForList(() => Call(m_Form, "LoadList", string.Empty));
            Assert.Equal(0, Field<int>(m_Form, "nInfectionCount"));
            Assert.DoesNotContain("shopping helper|3", Browsers.FFAddonList.Keys);
            Assert.DoesNotContain("coupon bar|3", Browsers.GoogleChromeAddonList.Keys);
        }

        [Fact]
        public void Refresh_ListsAgain_AndScanAddonsGivesTheAddonXml()
        {
            OpenForm();
            Assert.False(Addon("2", "Quick Notes").Checked);
            using (cFireFox o = new cFireFox())
                o.EnableExtensions1(m_Fixture.NotesXpi, "notes@example.org", true, false);

            WaitForList(() => Call(m_Form, "lnkRefresh_LinkClicked", null, null));
            Assert.True(Addon("2", "Quick Notes").Checked);

            // As the log upload asks for it: no header and no scan.
            System.Xml.XmlDocument oXml = new System.Xml.XmlDocument();
            oXml.LoadXml(new frmAddonsNewUI().ScanAddons(false, false));
            Assert.Equal(new[] { "Internet Explorer", "Mozilla Firefox", "Google Chrome" }, oXml.SelectNodes("/BrowserAddons/Browser/@Name").Cast<System.Xml.XmlNode>().Select(o => o.Value));
            System.Xml.XmlElement oHelper = (System.Xml.XmlElement)oXml.SelectSingleNode("//Addon[@Name='Deal Finder Helper']");
            Assert.Equal("AddonTypeBho", oHelper.GetAttribute("Type"));
            Assert.Equal("Deal Finder Ltd", oHelper.GetAttribute("Publisher"));
            Assert.Equal("True", oHelper.GetAttribute("Enabled"));
            Assert.Equal(m_Fixture.BhoFile, oHelper.GetAttribute("Path"));
            Assert.Equal("False", ((System.Xml.XmlElement)oXml.SelectSingleNode("//Addon[@Name='Tab Saver']")).GetAttribute("Enabled"));
        }
    }
}
