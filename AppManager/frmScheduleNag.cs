/*
 * Shows a borderless, topmost popup at the taskbar's edge that lets the user run
 * AppManagerUpdate.exe now, schedule it through cTaskScheduler, or dismiss it. The constructor
 * fills the shared language list, picks the current language from the registry settings, loads
 * localized strings into the labels and combo box, and starts a one-minute timer. OnLoad hands the
 * arguments to the updater and exits if another instance is running; otherwise it places the form
 * and slides it in. Both the button click and the timer reach SetSchedule, which acts on the combo
 * selection and ends by closing the form and exiting the application.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;

using System.Linq;


namespace AppManager
{
    public partial class frmScheduleNag : Form
    {
        /// <summary>
        /// Writes the error log and launches the updater process.
        /// </summary>
        private CUtils oUtils;
        /// <summary>
        /// Empty unless the array constructor runs; joined with spaces and forwarded to
        /// AppManagerUpdate.exe.
        /// </summary>
        private string[] sParams;
        private cTaskbar taskbar;
        private cTaskbar.TaskbarPosition oTaskBarPosition;
        /// <summary>
        /// A System.Timers.Timer, so Elapsed is raised off the UI thread; CloseApp marshals back
        /// before touching the form.
        /// </summary>
        private System.Timers.Timer oCloseTimer;
        private cResourceManager oResManager;

        #region Constructors

        public frmScheduleNag()
        {
            this.oUtils             = new CUtils();
            this.sParams            = new string[0];
            this.taskbar            = new cTaskbar();
            this.oTaskBarPosition   = ScanEngine.Utils.cTaskbar.TaskbarPosition.Unknown;

            this.oCloseTimer        = new System.Timers.Timer();
            
            try
            {
                // InitializeComponent must run before LoadStrings, which writes to the designer
                // controls.
                InitializeComponent();

                // Appends to the shared cGlobal list, so it must come before the lookups below;
                // each construction appends another copy, and First() returns the earliest match.
                this.LoadLanguageDetails();

                // LanguageCode and LanguagePref must be read before a language is chosen.
                cGlobal.oScanSettings.ShowGeneralSettings();
                cGlobal.oScanSettings.GetLanguageFromRegistry();

                if (String.IsNullOrEmpty(cGlobal.oScanSettings.LanguageCode))
                {
                    // With no code set, LanguagePref's text is parsed as a LanguageIdentifier name
                    // or number, e.g. "Lang_Swedish" selects the Svenska entry. If it names no
                    // value, Enum.Parse throws; if no entry matches, First() throws. Either way
                    // the catch below logs it and the timer is never started.
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(x => x.LangIdentifier == ((cEnums.LanguageIdentifier)Enum.Parse(typeof(cEnums.LanguageIdentifier), cGlobal.oScanSettings.LanguagePref.ToString()))).First();
                }
                else
                {
                    // Abbreviations are compared lower-cased, and the code's region ("en-US")
                    // counts only where the abbreviation names one ("zh-tw").
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(x => (cGlobal.oScanSettings.LanguageCode.ToLower() + "-").StartsWith(x.NameAbbv.ToLower() + "-")).First();
                }
                


                // LoadStrings reads through the static cResourceManager.LoadString, so the ini
                // strings for the chosen language are loaded first.
                this.oResManager = new cResourceManager(cGlobal.oScanSettings.CurrentLangSettings);
                this.oResManager.LoadStringsFromIni();

                this.LoadStrings();

                // 60000 ms is one minute; if the user does nothing, the timer applies whatever is
                // selected, index 0 by default.
                this.oCloseTimer.Interval = 60000;
                this.oCloseTimer.Elapsed += new ElapsedEventHandler(this.oCloseTimer_Elapsed);
                this.oCloseTimer.Start(); 
            }
            catch (Exception ex)
            {
                // Failures are only logged; the form still shows with whatever steps completed.
                oUtils.WriteToFile(string.Format("{0}.Constructor >>{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Appends one entry per supported language to the shared cGlobal list, which the
        /// constructor searches by abbreviation or identifier; nothing clears the list first.
        /// </summary>
        public void LoadLanguageDetails()
        {
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("English", "English", "افتراضي", "AM", "en", 0, cEnums.LanguageIdentifier.Lang_English, null, "EN"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Dansk", "Dansk", "Danish (Standard)", "Toast_Danish_(Standard)", "da", 11, cEnums.LanguageIdentifier.Lang_Danish, null, "Dansk"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Nederlands", "Nederlands", "Dutch (Standaard)", "Toast_Dutch_(Standaard)", "nl", 11, cEnums.LanguageIdentifier.Lang_Dutch__Standard_, null, "Nederlands"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("français", "français", "français (NM)", "Toast_français_(NM)", "fr", 10, cEnums.LanguageIdentifier.Lang_French__Standard_, null, "Français"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Deutsch", "Deutsch", "Deutsch (Standard)", "Toast_Deutsch_(Standard)", "de", 11, cEnums.LanguageIdentifier.Lang_German__Standard_, null, "Deutsch"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Italiano", "Italiano", "Italian (Standard)", "Toast_Italian_(Standard)", "it", 12, cEnums.LanguageIdentifier.Lang_Italian__Standard_, null, "Italiano"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("日本語", "日本語", "日本語 (カジュアル)", "Toast_日本語_(カジュアル)", "ja", 12, cEnums.LanguageIdentifier.Lang_Japanese, null, "日本語"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Norsk (Bokmål)", "Norsk (Bokmål)", "Norwegian (Nynorsk)", "Toast_Norwegian_(Nynorsk)", "no", 12, cEnums.LanguageIdentifier.Lang_Norwegian__Nynorsk_, null, "Norsk (Bokmål)"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Português (Brasil)", "Português (Brasil)", "Português (Brasil) (Onça)", "Toast_Português_(Brasil)_(Onça)", "pt", 11, cEnums.LanguageIdentifier.Lang_Portuguese__Brazil_, null, "Português (Brasil)"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Español", "Español", "Spanish (España)", "Toast_Spanish_(España)", "es", 11, cEnums.LanguageIdentifier.Lang_Spanish__Spain_, null, "Español"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Svenska", "Svenska", "Swedish (Standard)", "Toast_Swedish_(Standard)", "sv", 11, cEnums.LanguageIdentifier.Lang_Swedish, null, "Svenska"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("Suomi", "Suomi", "Finnish (kirjakielessä)", "Toast_Finnish_(kirjakielessä)", "fi", 11, cEnums.LanguageIdentifier.Lang_Finnish, null, "Suomi"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("русский", "русский", "Russian (повседневной)", "Toast_Russian_(повседневной)", "ru", 11, cEnums.LanguageIdentifier.Lang_Russian, null, "русский"));
            cGlobal.oScanSettings.LanguageDetails.Add(new cLanguageSettings("繁體中文 (台灣)", "繁体中文(台湾)", "Chinese (台灣)", "Toast_Chinese_(台灣)", "zh-tw", 12, cEnums.LanguageIdentifier.Lang_Chinese__Taiwan_, null, "繁體中文 (台灣)"));
            
        }

        /// <summary>
        /// Index 0 must stay the "now" choice and the last index the "later" choice, because
        /// SetSchedule picks its branch by position. The four middle items share one template, with
        /// its placeholder replaced by the item's key text.
        /// </summary>
        private void LoadStrings()
        {
            try
            {
                this.lblSelectAction.Text = cResourceManager.LoadString("lblSelection");
                lblSchTitle.Text = cResourceManager.LoadString("lblSchTitle");
                cboSchedule.Items.Add(new cKeyValuePair("-9898",cResourceManager.LoadString("lblSchNow")));
                // In SetSchedule this key becomes Math.Abs(Convert.ToInt32("-9999")) = 9999.
                cboSchedule.Items.Add(new cKeyValuePair("-9999", cResourceManager.LoadString("lbltestSchTomorrow").Replace("ReplaceDateWithDateTime","-9999")));
                cboSchedule.Items.Add(new cKeyValuePair("-10075", cResourceManager.LoadString("lbltestSchTomorrow").Replace("ReplaceDateWithDateTime", "-10075")));
                cboSchedule.Items.Add(new cKeyValuePair("-10029", cResourceManager.LoadString("lbltestSchTomorrow").Replace("ReplaceDateWithDateTime","-10029")));
                cboSchedule.Items.Add(new cKeyValuePair("-10026", cResourceManager.LoadString("lbltestSchTomorrow").Replace("ReplaceDateWithDateTime", "-10026")));
                // This key is never parsed: the last index takes the exit branch in SetSchedule.
                cboSchedule.Items.Add(new cKeyValuePair("-10043", cResourceManager.LoadString("lblSchLater")));
                cBtnCustomScan.Text = cResourceManager.LoadString("BtnCustomScan");
                // "Now" is the default, and the timeout applies it too.
                cboSchedule.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Errors here are shown in a message box, not logged like the other handlers.
                MessageBox.Show(ex.ToString());
            }
            
        }
        /// <summary>
        /// this() runs first, so sParams is still the empty array throughout the parameterless
        /// constructor; the arguments are read only later by OnLoad and SetSchedule.
        /// </summary>
        public frmScheduleNag(string[] args)
            : this()
        {
            this.sParams = args;
        }

        #endregion

        #region Events

        private void oCloseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first because the timer would otherwise keep firing every minute.
            this.oCloseTimer.Stop();
            this.CloseApp();
        }

        #endregion

        #region Methods

        /// <summary>
        /// When called from the timer thread it re-enters itself on the UI thread through Invoke.
        /// SetSchedule's finally block already calls Close and Application.Exit before the two
        /// calls below run.
        /// </summary>
        public void CloseApp()
        {

            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(this.CloseApp));
                    return;
                }
                this.SetSchedule();
                APIController.FinalizeLicensingAndUpdates();
                Application.Exit();                
            }
            catch (Exception ex)
            {
                this.oUtils.WriteToFile(this.Name + "::" + ex.Message);
            }

        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                //check for application already running
                if (WinSingleInstance.isApplicationRunning())
                {

                    // Quoted so that a directory containing spaces stays one path.
                    string sFilePath = "\""+System.IO.Path.Combine(System.IO.Path.GetDirectoryName(cGlobal.ASP_PATH), @"AppManagerUpdate.exe") + "\"";
                    string sArgs = string.Join(" ", this.sParams);
                    // The updater gets the same arguments, and this instance exits before the form
                    // is shown.
                    oUtils.ExecuteProcess(sFilePath, sArgs, true, false, false);
                    // close the current instance
                    Application.Exit();
                    return;
                }

                // calcalute starting position const 
                int s = 0;
                // s holds the taskbar's thickness; the form goes to the right or bottom corner,
                // just clear of the taskbar.
                this.oTaskBarPosition = this.taskbar.Position;

                // With an Unknown position no branch runs, and Location keeps its current value.
                if (this.oTaskBarPosition == cTaskbar.TaskbarPosition.Bottom || this.oTaskBarPosition == cTaskbar.TaskbarPosition.Top)
                {
                    s = this.taskbar.Bounds.Height;
                    if (this.oTaskBarPosition == cTaskbar.TaskbarPosition.Top)
                    {
                        this.Location = new Point(taskbar.Bounds.Width - this.Width, s);
                    }
                    else
                    {
                        // E.g. a bottom taskbar at Y 1040, 1920 wide and 40 high: x = 1920 - 254 =
                        // 1666 and y = 1040 + 40 - 193 - 40 = 847, so the form's bottom edge meets
                        // the taskbar's top at 1040.
                        this.Location = new Point(taskbar.Bounds.Width - this.Width, taskbar.Bounds.Y + taskbar.Bounds.Height - this.Height - s);
                    }
                }
                else if (this.oTaskBarPosition == cTaskbar.TaskbarPosition.Left || this.oTaskBarPosition == cTaskbar.TaskbarPosition.Right)
                {
                    s = this.taskbar.Bounds.Width;
                    if (this.oTaskBarPosition == cTaskbar.TaskbarPosition.Right)
                    {
                        // E.g. a right taskbar at X 1860, 60 wide and 1080 high: x = 1860 + 60 -
                        // 254 - 60 = 1606, so the form ends at the taskbar's left edge, and y =
                        // 1080 - 193 = 887.
                        this.Location = new Point(taskbar.Bounds.X + taskbar.Bounds.Width - this.Width - s, taskbar.Bounds.Height - this.Height);
                    }
                    else
                    {
                        this.Location = new Point(s, taskbar.Bounds.Height - this.Height);
                    }
                }

                // remove the window borders
                this.FormBorderStyle = FormBorderStyle.None;
                // AnimateWindow only shows a hidden window, so the form is hidden before the
                // two-second slide that shows and activates it from bottom to top.
                this.Hide();
                base.OnLoad(e);

                cWin32APIs.AnimateWindow(this.Handle, 2000, cEnums.AnimateWindowFlags.AW_VER_NEGATIVE | cEnums.AnimateWindowFlags.AW_ACTIVATE | cEnums.AnimateWindowFlags.AW_SLIDE);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this.Name + "::" + ex.ToString());
            }

        }

        /// <summary>
        /// Applies the combo choice; every path, including an exception, ends in the finally block
        /// with Close and Application.Exit.
        /// </summary>
        public void SetSchedule()
        {
            try
            {
                string sFilePath = "\""+System.IO.Path.Combine(System.IO.Path.GetDirectoryName(cGlobal.ASP_PATH), @"AppManagerUpdate.exe") + "\"";
                string sArgs = string.Join(" ", this.sParams);
                // When another instance is running, the choice is ignored and the updater is
                // launched with the arguments.
                if (!WinSingleInstance.isApplicationRunning())
                {
                    cTaskScheduler oTaskScheduler = new cTaskScheduler();
                    if (this.cboSchedule.SelectedIndex == 0)
                    {
                        // Hide plus DoEvents lets the popup disappear before the updater process
                        // starts.
                        this.Hide();
                        // allow events to execute on UI
                        Application.DoEvents();
                        oUtils.ExecuteProcess(sFilePath, sArgs, true, false, false);
                    }
                    else if (this.cboSchedule.SelectedIndex == this.cboSchedule.Items.Count-1)
                    {
                        APIController.FinalizeLicensingAndUpdates();
                        Application.Exit();
                    }
                    else
                    {
                        cKeyValuePair oKey = ((cKeyValuePair)this.cboSchedule.SelectedItem);
                        // The item's key goes to ApplySchedule together with the original
                        // arguments; the keys are negative, so their size is the delay in minutes.
                        oTaskScheduler.ApplySchedule(Math.Abs(Convert.ToInt32(oKey.Key)), sArgs);
                        // The global close flag is set only on this scheduling path.
                        cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                    }
                    
                }
                else
                {
                    oUtils.ExecuteProcess(sFilePath, sArgs, true, false, false);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(this.Name + "::" + ex.ToString());
            }
            finally
            {
                // Runs on every branch, so this instance always exits after acting on the
                // selection.
                this.Close();
                Application.Exit();
            }
        }


        #endregion

        #region Controls Events

        private void cBtnCustomScan_Click(object sender, EventArgs e)
        {
            // Applies the selection at once instead of waiting for the timer.
            SetSchedule();
        }
        #endregion

        /// <summary>
        /// Pairs a key with display text; the ComboBox shows ToString, so items display Value while
        /// SetSchedule reads Key.
        /// </summary>
        public class cKeyValuePair
        {
            public Object Key;
            public string Value;
            public cKeyValuePair(Object NewValue, string NewDescription)
            {
                this.Key            = NewValue;
                this.Value          = NewDescription;
            }
            public override string ToString()
            {
                return (this.Value);
            }
            
        }

    }
}
