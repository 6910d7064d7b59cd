namespace ASP.Properties {
    // Esta clase fue generada automáticamente por la clase StronglyTypedResourceBuilder
    // a través de una herramienta como ResGen o Visual Studio.
    // Para agregar o quitar un miembro, edite el archivo .ResX y, a continuación, vuelva a ejecutar ResGen
    // con la opción /str o recompile su proyecto de VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() { RuntimeProtection.Guard.Initialize(); }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                   global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ASP.Properties.Resources", typeof(Resources).Assembly);
                   resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon _1 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(830180745 >> 2 ^ 206275556), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon _2 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1359317250 ^ -1360062864), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon _3 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(160091984 ^ 161460166), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon _default {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(526642049 ^ 527862559), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap about_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-2111135409 ^ -2109750787), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string AfterFree24CleanNag {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(288566522 ^ 287722544), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap alert_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1777756658 ^ -1463359385 ^ 1054482077), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap alert_nag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(1162152819 - -1699971041) ^ -1433540008), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap alert_red {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1567578080 ^ 1568290498), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string alttxt {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(572930107 ^ -1228733913 ^ -1796187356), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon ASP {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(448232737 >> 1 ^ 223272920), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ASP1 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(~543388089 ^ -544608492), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap AutoScan_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-984616662 ^ -983920524), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap bottom_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1184209748 ^ -1182857776), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap bottom_middle {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-2111135409 ^ -2109751079), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap bottom_rightNoLogo {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-434085253 ^ -432733233), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap btn_bg {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1567578080 ^ 1568290364), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap btn_close_d {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(851585045 ^ 852969977), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap btn_close_h {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(790430833 - -2137326850) ^ -1365808267), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap btn_close_n {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(1257069751)) ^ -1257782935), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap bullet {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1907833056 ^ -1906465510), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap button_bg {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-2111135409 ^ -2109750523), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Button_bg_popup {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(~-2103123803 ^ 2102295866), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap chinese_simp_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1884346209 ^ 1883616739), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cleannow_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(912843024 ^ 914195384), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cleannow_middle {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1842524340 ^ 1841812082), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cleannow_right {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(30321408 ^ 31181288), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap clock {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(284269820 ^ 283443188), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Close_btn {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(-2103645302)) ^ 2104915808), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Close_btn___dis {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-1932389170 + 495811087) ^ -1437929999), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Close_btn___hover {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1084586098 ^ 30350437 ^ 1098843993), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string countdown {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(unchecked(-1480107593 - -325000354) ^ -1154280147), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap danish_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(~302258597 ^ -303135280), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap description_bg {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(790430833 - -2137326850) ^ -1365808425), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap disable_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1387254072 ^ -1387967220), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string DisableSelection {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(unchecked(1583991784 + 608435919) ^ -2101827241), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string DLG_aboutus {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(284819033 ^ 283941469), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string DLG_FINISH_CLEANED {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(unchecked(-1932389170 + 495811087) ^ -1437930813), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_Finish_Screen_HTML {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(1107626848 ^ 1108373286), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string DLG_HTML_LAST_SCAN_INFO {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(unchecked(-(397288941)) ^ -398147995), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string DLG_HTML_SCAN_RESULTS {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(-1387254072 ^ -1387967904), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_NAG_AFTER_HTML {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(~-406009650 ^ 405165031), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_NAG_AFTER_HTML_PARTIALCLEAN {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(-800939950 ^ -1065404380 ^ 271121544), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_NAG_BEFORE_HTML {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(-1586153209 ^ -1587520441), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_NAG_EXIT_HTML {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(unchecked(-(-105831189)) ^ 106675839), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_NAG_SHIELD_HTML {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(-2101067453 ^ -2100222765), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_NewHome_Screen_HTML {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(1186715316 >> 3 ^ 146939756), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string DLG_Register {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(423588183 >> 3 ^ 53644230), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Dlg_SCAN_PROGRESS_HTML {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(912843024 ^ 914196248), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string DLG_Windows_Settings {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(~-2084618086 ^ 2086000989), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap dutch_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(2110620417 ^ 2111366501), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap enable_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1166371793 ^ -1167068589), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap enable_middle {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-2145147904 ^ -2143894890), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap enable_right {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-988935450 << 6 ^ 1134026548), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap english_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1084586098 ^ 30350437 ^ 1098842823), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Error_Alert {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-1047594964 - -859118684) ^ -187600284), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap feedback {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(1909594533 + -782704109) ^ 1128242366), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap fileSystem {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-160294736 ^ -160989270), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap finnish_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(284269820 ^ 283442126), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string Free24CleanNag {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(-1379351339 ^ -1377983589), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap french_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(2085439892)) ^ -2086153982), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap german_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(284819033 ^ 283941329), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap graybtn_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1567578080 ^ 1568288834), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap graybtn_middle {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1907833056 ^ -1906466658), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap graybtn_right {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(538090762 ^ 537393876), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Green_Arrow {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1208239118 ^ 205185465 ^ -1143718473), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap greenbtn_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-556001399 ^ -557219937), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap greenbtn_middle {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1753245483 ^ 1754599199), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap greenbtn_right {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1379351339 ^ -1377981309), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GreyLine {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1461502943 ^ -1460251561), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap header_Grid_BG {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-975607121 ^ -976485851), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Help_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1907833056 ^ -1906462838), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string HTMLPage1 {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(1479827317 ^ 1478571957), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon Icon_myComputer {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-755220488 - -988993681) ^ 234516575), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icon_trust {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1728296713 << 1 ^ 837679382), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ID_Update_TopBG {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(894198061 ^ 895027261), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ie {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1179634503 ^ 1180344949), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon infacted {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-800939950 ^ -1065404380 ^ 271118668), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap info {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(~-2103123803 ^ 2102294036), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Inner_dialog {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-139934428 ^ -138564482), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string innerSettingsTabs {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(-1184209748 ^ -1182855718), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap intro_bgBottom {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(703149180 ^ 704404960), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap intro_bgTop {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(2086545686)) ^ -2085306538), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap italian_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-556001399 ^ -557220257), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap japanese_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1107626848 ^ 1108370066), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string jquery {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(182836389 ^ 183547573), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string JqueryToolTip {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(1580304288 ^ 1579478400), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap lang_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1924692792 ^ -1923944714), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap left_border {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1293561741 ^ 1292846553), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Left_bottom_Corner {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(~302258597 ^ -303133644), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap left_middle_bmp {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1184209748 ^ -1182855622), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Left_middle1 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(284269820 ^ 283440708), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap left_tab_result {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(1257069751)) ^ -1257780835), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap line {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1084586098 ^ 30350437 ^ 1098845921), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LogSetting_icon_disable {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(834280300 ^ 833581166), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LogSetting_icon_enable {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(1257069751)) ^ -1257781123), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string mainscreen {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(unchecked(-(1890114719)) ^ -1891481595), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap manage_popup_line {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(830180745 >> 2 ^ 206276638), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap menu_divider {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1262271901 ^ 1261033023), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mgcp_popup {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1884346209 ^ 1883618527), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Microsoft_loge {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(2143285323 ^ -2143530872 ^ -6894827), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap navigation_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1166371793 ^ -1167065127), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap norwegian_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(182836389 ^ 183546045), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon notInfected {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-139934428 ^ -138565348), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon notscanned {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1351717857 ^ -1850283884 ^ -1053681881), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ok_alert {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(1120990934 - -1622200859) ^ -1550539621), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap openwithicon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(901660437 + 428825845) ^ 1331228788), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap popup_btn_bg {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-1289295330 - -1126342340) ^ -161684360), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap popup_footor {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-816185914 - -1045275227) ^ 229821591), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Popup_topright {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(-2045070895)) ^ 2045780733), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap portuguese_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(189662523)) ^ -190540233), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap poup_top {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1352950523 ^ -1353781231), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ProblemNotFound_Icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(-105831189)) ^ 106673725), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string RCP {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(unchecked(279863657 - -544443777) ^ 825525182), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap red_errorBox {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-544522520 + -317584923) ^ -863492717), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap red_strip_popup {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-755220488 - -988993681) ^ 234518003), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap red_strip_small {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1270268271 << 6 ^ -307939748), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap report_infection {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(1583991784 + 608435919) ^ -2101827831), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap result_screen {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1351717857 ^ -1850283884 ^ -1053682025), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap right_border {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1567578080 ^ 1568291296), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Right_Bottom_Corner {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-2053366432 ^ -2054589572), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Right_middle {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1529722976 << 6 ^ -881101242), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap right_middle_bmp {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(-720503418)) ^ 719809560), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap russian_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-2053366432 ^ -2054589466), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ScanExtensions {
            get {
                return ResourceManager.GetString(StringProtection.StringDecoder.Decode(284819033 ^ 283939067), resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap scanning_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1605583368 ^ 1604725962), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap setting_tab_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-975607121 ^ -976485297), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap setting_tab_middleH {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-800939950 ^ -1065404380 ^ 271120242), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap setting_tab_right {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1774416030 ^ 1775640496), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap sideIndex_bg_top {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-1932389170 + 495811087) ^ -1437933175), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap spanish_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1352950523 ^ -1353780611), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap splash {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(~781873052 ^ -781123593), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap summaryGradient_bg {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(249608232 ^ 250992524), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap swedish_flag {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(~-1897625975 ^ 1896748730), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap toast_popup_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-581462983 ^ -582812719), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Top_Centre {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(1162152819 - -1699971041) ^ -1433535656), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap top_left {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-891862319 - -1749165027) ^ 856430224), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Top_Left_Corner {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1270268271 << 6 ^ -307942408), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap top_leftborder {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(189662523)) ^ -190543201), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap top_middle {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-1924692792 ^ -1923943246), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap top_middleborder {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(-720503418)) ^ 719811304), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap top_right {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-1268799439 + 1728780656) ^ 461353239), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Top_Right_Corner {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1884346209 ^ 1883613101), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap top_rightboder {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(813873532 ^ 815253900), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Top_shadow_whiteframe {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(-2111135409 ^ -2109747105), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap unlock_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1584733849 << 2 ^ 2042694490), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap update_1 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(249608232 ^ 250988912), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap update_2 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-544522520 + -317584923) ^ -863487583), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap update_3 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-(-105831189)) ^ 106670741), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap update_4 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(1372376091 << 2 ^ 1193689592), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap update_5 {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-1930670580 + 2030757856) ^ 98714692), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Update_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(279863657 - -544443777) ^ 825532246), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap website_icon {
            get {
                object obj = ResourceManager.GetObject(StringProtection.StringDecoder.Decode(unchecked(-891862319 - -1749165027) ^ 856430434), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
