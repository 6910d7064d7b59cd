/*
 * Settings-control logic for scan paths and updates: one-statement helpers add entries to the
 * custom-path checklist and the deep-scan list, switch update buttons, reset the two progress bars
 * and set the wizard arrow images. Nested helper classes each pair an owner reference with some
 * state (progress arguments, a message, an update status, colors and fonts). Their parameterless
 * methods copy that state onto the owner's controls, so the fields must be filled in before a
 * method runs. Checklist entries are text/integer pairs, and the integer becomes the check state
 * through Convert.ToBoolean. Message and day texts come from cResourceManager.LoadString, keyed by
 * the string a helper call returns.
 */
using System;
using System.Security;
using System.Windows.Forms;
using ASP.UserControls;
using ASP.Properties;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Microsoft.Win32.TaskScheduler;
namespace ASP.UserControls
{
	public partial class ucSettings : System.Windows.Forms.UserControl
	{
		static ucSettings()
		{
			JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
		}

		/// <summary>
		/// Convert.ToBoolean on an int gives false only for zero, so a value of 0 adds the path
		/// unchecked and any other value, such as 1 or 2, adds it checked.
		/// </summary>
		private void AddCustomPathToList(System.Collections.Generic.KeyValuePair<string, int> x)
		{
			this.chkLstCustomPath.Items.Add(x.Key, System.Convert.ToBoolean(x.Value));
		}

		/// <summary>
		/// Always records the path with value 1 and returns true, so the result carries no
		/// information.
		/// </summary>
		private bool AddDeepScanPath(string x)
		{
			this.oLsDeepScanList.Add(new System.Collections.Generic.KeyValuePair<string, int>(x, 1));
			return true;
		}

		/// <summary>
		/// Keeps the global scan parameters and the visible checklist in step by adding the same
		/// key to both; the check state follows the nonzero rule of Convert.ToBoolean.
		/// </summary>
		private void AddCustomScanItem(System.Collections.Generic.KeyValuePair<string, int> x)
		{
			cGlobal.oScanParams.CustomScanItems.Add(new System.Collections.Generic.KeyValuePair<string, int>(x.Key, (int)x.Value));
			this.chkLstCustomPath.Items.Add(x.Key, System.Convert.ToBoolean(x.Value));
		}

		/// <summary>
		/// Returns true whatever the write does, so the result cannot be used to detect a failed
		/// write.
		/// </summary>
		private bool WriteLogLine(string x)
		{
			this.oUtils.WriteToFile(x);
			return true;
		}

		private void ShowMainScreen()
		{
			this.ofrmMainObj.ShowScreen(1, 1);
		}

		private void EnableDownloadUpdateNow()
		{
			this.cBtnDownloadUpdateNow.Enabled = true;
		}

		private void RefreshWebStrings()
		{
			// The script function name is the string returned for the computed argument, and the
			// result of GetStrings is passed as the script arguments; the browser Document must
			// already be loaded here.
			this.ofrmMainObj.webMainWindow.Document.InvokeScript(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1174820424 + 2054141350 ^ 880672312), this.ofrmMainObj.GetStrings());
		}

		private void ResetUpdatorMinimum()
		{
			this.prgBarUpdator.Minimum = 0;
		}

		private void DisableUpdateStop()
		{
			this.cBtnUpdateStop.Enabled = false;
		}

		private void StartUpdatorMarquee()
		{
			// Maximum is set to 0 and then to 100 because a lower Maximum pulls Minimum and Value
			// down with it, so the bar restarts from 0 within a 0..100 range.
			this.prgBarUpdator.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.prgBarUpdator.Step = 10;
			this.prgBarUpdator.Maximum = 0;
			this.prgBarUpdator.Maximum = 100;
		}

		private void HideTotalProgress()
		{
			this.prgBarTotalProgress.Visible = false;
		}

		private void ClearTotalProgressText()
		{
			this.clblUpdateTotalProgress.Text = string.Empty;
		}

		private void EnableUpdateStop()
		{
			this.cBtnUpdateStop.Enabled = true;
		}

		private void ResetUpdatorProgress()
		{
			// Setting Maximum to 0 first forces Value to 0 and Minimum to 0, leaving an empty
			// range before the style returns to Continuous.
			this.prgBarUpdator.Maximum = 0;
			this.prgBarUpdator.Minimum = 0;
			this.prgBarUpdator.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
		}

		private void ResetTotalProgress()
		{
			this.prgBarTotalProgress.Maximum = 0;
			this.prgBarTotalProgress.Maximum = 0;
			this.prgBarTotalProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
		}

		private void ClearTotalProgressLabel()
		{
			this.clblUpdateTotalProgress.Text = string.Empty;
		}

		private void ClickUpdateSettingsTab()
		{
			// Runs the click handler directly with a null EventArgs, so that handler must not read
			// its event argument.
			this.cTabUpdateSettings_Click(this, null);
		}

		private void CheckUpdateSettingsTab()
		{
			this.cTabUpdateSettings.Checked = true;
		}

		private void SelectUpdateSettingsPage()
		{
			this.cTabMainSettings.SelectedIndex = 5;
		}

		private void ShowUpdateMessage()
		{
			// The message text is loaded from the resource key returned for the computed argument,
			// and the title is the product name.
			System.Windows.Forms.MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-963896368 ^ -963059920)), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
		}

		private void DisableUpdateStopButton()
		{
			this.cBtnUpdateStop.Enabled = false;
		}

		/// <summary>
		/// Each stage has its own set of three arrow setters, and every set assigns all three
		/// arrows, so no image from an earlier stage stays visible.
		/// </summary>
		private void SetCheckArrow1()
		{
			this.pbUpdateArrow1.Image = ASP.Properties.Resources.update_2;
		}

		private void SetCheckArrow2()
		{
			this.pbUpdateArrow2.Image = ASP.Properties.Resources.update_4;
		}

		private void SetCheckArrow3()
		{
			this.pbUpdateArrow3.Image = ASP.Properties.Resources.update_3;
		}

		private void SetDownloadArrow1()
		{
			this.pbUpdateArrow1.Image = ASP.Properties.Resources.update_1;
		}

		private void SetDownloadArrow2()
		{
			this.pbUpdateArrow2.Image = ASP.Properties.Resources.update_2;
		}

		private void SetDownloadArrow3()
		{
			this.pbUpdateArrow3.Image = ASP.Properties.Resources.update_3;
		}

		private void SetInstallArrow1()
		{
			this.pbUpdateArrow1.Image = ASP.Properties.Resources.update_4;
		}

		private void SetInstallArrow2()
		{
			this.pbUpdateArrow2.Image = ASP.Properties.Resources.update_1;
		}

		private void SetInstallArrow3()
		{
			this.pbUpdateArrow3.Image = ASP.Properties.Resources.update_5;
		}

		private void AddSavedCustomPath(System.Collections.Generic.KeyValuePair<string, int> x)
		{
			this.chkLstCustomPath.Items.Add(x.Key, System.Convert.ToBoolean(x.Value));
		}

		/// <summary>
		/// Copies the entry with its own integer value, unlike the deep-scan add methods, which
		/// always store 1.
		/// </summary>
		private void CopyDeepScanItem(System.Collections.Generic.KeyValuePair<string, int> x)
		{
			this.oLsDeepScanList.Add(new System.Collections.Generic.KeyValuePair<string, int>(x.Key, x.Value));
		}

		private bool AddDeepScanFolder(string x)
		{
			this.oLsDeepScanList.Add(new System.Collections.Generic.KeyValuePair<string, int>(x, 1));
			return true;
		}

		private void AddLoadedCustomPath(System.Collections.Generic.KeyValuePair<string, int> x)
		{
			this.chkLstCustomPath.Items.Add(x.Key, System.Convert.ToBoolean(x.Value));
		}

		private void AddRestoredCustomPath(System.Collections.Generic.KeyValuePair<string, int> x)
		{
			this.chkLstCustomPath.Items.Add(x.Key, System.Convert.ToBoolean(x.Value));
		}

		private sealed class DayTranslator
		{
			public System.Collections.Generic.List<string> arrTranslatedDays;

			public DayTranslator()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			/// <summary>
			/// Enum.Parse needs a valid DaysOfTheWeek name or number and throws ArgumentException
			/// otherwise; arrTranslatedDays must be assigned before the call. A combined value such
			/// as "Monday, Friday" parses but matches no case and adds nothing. Returns true in
			/// every case, so only the side effect matters.
			/// </summary>
			internal bool TranslateDay(string x)
			{
				switch ((Microsoft.Win32.TaskScheduler.DaysOfTheWeek)System.Enum.Parse(typeof(Microsoft.Win32.TaskScheduler.DaysOfTheWeek), x))
				{
				case Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Friday:
					// Each day appends the text loaded for its own key, so the list keeps the
					// order in which days are passed in.
					this.arrTranslatedDays.Add(ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1347277441 ^ 1347999985)));
					break;
				case Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Monday:
					this.arrTranslatedDays.Add(ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1890114719 ^ -1891489431)));
					break;
				case Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Saturday:
					this.arrTranslatedDays.Add(ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(894198061 ^ 895052711)));
					break;
				case Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Sunday:
					this.arrTranslatedDays.Add(ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1372376091 << 2 ^ 1193687752)));
					break;
				case Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Thursday:
					this.arrTranslatedDays.Add(ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1047594964 - -859118684 ^ -187621666)));
					break;
				case Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Tuesday:
					this.arrTranslatedDays.Add(ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-433977350 ^ -432599592)));
					break;
				case Microsoft.Win32.TaskScheduler.DaysOfTheWeek.Wednesday:
					this.arrTranslatedDays.Add(ScanEngine.Core.cResourceManager.LoadString(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1909594533 + -782704109 ^ 1128264068)));
					break;
				}
				return true;
			}
		}

		[Serializable]
		private sealed class LanguageMatcher
		{
			/// <summary>
			/// A single shared instance is created in the static constructor.
			/// </summary>
			public static readonly ucSettings.LanguageMatcher Instance;

			/// <summary>
			/// Not assigned here; its type matches IsPreferredLanguage, so it can hold a delegate
			/// to that method.
			/// </summary>
			public static System.Func<ScanEngine.Core.cLanguageSettings, bool> CachedLanguageFilter;

			static LanguageMatcher()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
				ucSettings.LanguageMatcher.Instance = new ucSettings.LanguageMatcher();
			}

			public LanguageMatcher()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			internal bool IsPreferredLanguage(ScanEngine.Core.cLanguageSettings x)
			{
				// Casts the settings' language identifier to int and compares it with the stored
				// preference; for example, identifier 3 matches only when LanguagePref is 3.
				return (int)x.LangIdentifier == ScanEngine.cGlobal.oScanSettings.LanguagePref;
			}
		}

		private sealed class TotalProgressUpdater
		{
			public ScanEngine.Core.cProgressArgs oProgress;

			public ucSettings owner;

			public TotalProgressUpdater()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			/// <summary>
			/// Maximum is set before Value because Value must lie within Minimum..Maximum; with
			/// MaxCount 50 and Progress 20 the bar shows 40 percent, while Progress above MaxCount
			/// throws ArgumentOutOfRangeException.
			/// </summary>
			internal void ApplyProgress()
			{
				this.owner.prgBarTotalProgress.Minimum = 0;
				this.owner.prgBarTotalProgress.Maximum = this.oProgress.MaxCount;
				this.owner.prgBarTotalProgress.Value = this.oProgress.Progress;
			}

			internal void ApplyMessage()
			{
				this.owner.clblUpdateTotalProgress.Text = this.oProgress.CustomMessage;
			}
		}

		private sealed class TotalProgressShower
		{
			public ScanEngine.Core.cProgressArgs oProgress;

			public ucSettings owner;

			public TotalProgressShower()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			internal void ShowProgress()
			{
				// Same range update as TotalProgressUpdater, but it also makes the bar visible,
				// for the first progress report after the bar was hidden.
				this.owner.prgBarTotalProgress.Visible = true;
				this.owner.prgBarTotalProgress.Minimum = 0;
				this.owner.prgBarTotalProgress.Maximum = this.oProgress.MaxCount;
				this.owner.prgBarTotalProgress.Value = this.oProgress.Progress;
			}

			internal void ApplyMessage()
			{
				this.owner.clblUpdateTotalProgress.Text = this.oProgress.CustomMessage;
			}
		}

		private sealed class UpdatorProgressUpdater
		{
			public ScanEngine.Core.cProgressArgs oProgress;

			public ucSettings owner;

			public UpdatorProgressUpdater()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			internal void ApplyMessage()
			{
				this.owner.clblStatus.Text = this.oProgress.CustomMessage;
			}

			/// <summary>
			/// Minimum is not set here, so Progress must fit between the bar's current Minimum and
			/// MaxCount.
			/// </summary>
			internal void ApplyProgress()
			{
				this.owner.prgBarUpdator.Maximum = this.oProgress.MaxCount;
				this.owner.prgBarUpdator.Value = this.oProgress.Progress;
			}
		}

		private sealed class StatusTextSetter
		{
			public string sMessage;

			public ucSettings owner;

			public StatusTextSetter()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			/// <summary>
			/// Identical in effect to StatusLabelSetter: both copy sMessage into the status label.
			/// </summary>
			internal void ApplyMessage()
			{
				this.owner.clblStatus.Text = this.sMessage;
			}
		}

		private sealed class StatusLabelSetter
		{
			public string sMessage;

			public ucSettings owner;

			public StatusLabelSetter()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			internal void ApplyMessage()
			{
				this.owner.clblStatus.Text = this.sMessage;
			}
		}

		private sealed class MessageShower
		{
			public string sMessage;

			public ucSettings owner;

			public MessageShower()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			internal void ShowMessage()
			{
				System.Windows.Forms.MessageBoxEx.Show(this.owner, this.sMessage, ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
		}

		private sealed class UpdatePrompt
		{
			public System.Windows.Forms.DialogResult odlgRes;

			public ucSettings.UpdateStatusHolder statusHolder;

			public UpdatePrompt()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			/// <summary>
			/// Chooses the text by the holder's status: NewUpdateAvailable uses the first key and
			/// any other status uses the second. The Yes/No answer is stored in odlgRes for the
			/// caller to read afterwards, and statusHolder and its owner must be set before the
			/// call.
			/// </summary>
			internal void AskToProceed()
			{
				this.odlgRes = System.Windows.Forms.MessageBoxEx.Show(this.statusHolder.owner, ScanEngine.Core.cResourceManager.LoadString((this.statusHolder.oUpdateStatus == ScanEngine.Core.cEnums.eUpdateStatus.NewUpdateAvailable) ? lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1848155749 ^ -1849638819) : lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1293561741 ^ 1292733981)), ScanEngine.cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Shared by reference through UpdatePrompt.statusHolder, so its status must be set before
		/// AskToProceed runs.
		/// </summary>
		private sealed class UpdateStatusHolder
		{
			public ScanEngine.Core.cEnums.eUpdateStatus oUpdateStatus;

			public ucSettings owner;

			public UpdateStatusHolder()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}
		}

		/// <summary>
		/// For each stage exactly one of the three step labels gets the selected color and font and
		/// the other two get the normal ones: step 1 for check, step 2 for download, step 3 for
		/// install.
		/// </summary>
		private sealed class WizardStepHighlighter
		{
			public System.Drawing.Color oSelectedColor;

			public System.Drawing.Font oSelectedFont;

			public System.Drawing.Color oNormalColor;

			public System.Drawing.Font oNormalFont;

			public ucSettings owner;

			public WizardStepHighlighter()
			{
				JOoSTcUQYrhd3hbI7F.iehh7boeaNq3xAaFC6.S1LxfwTi6();
			}

			internal void CheckStep1Color()
			{
				this.owner.clblUpdateStep1.BackColor = this.oSelectedColor;
			}

			internal void CheckStep1Font()
			{
				this.owner.clblUpdateStep1.Font = this.oSelectedFont;
			}

			internal void CheckStep2Color()
			{
				this.owner.clblUpdateStep2.BackColor = this.oNormalColor;
			}

			internal void CheckStep2Font()
			{
				this.owner.clblUpdateStep2.Font = this.oNormalFont;
			}

			internal void CheckStep3Color()
			{
				this.owner.clblUpdateStep3.BackColor = this.oNormalColor;
			}

			internal void CheckStep3Font()
			{
				this.owner.clblUpdateStep3.Font = this.oNormalFont;
			}

			internal void DownloadStep1Color()
			{
				this.owner.clblUpdateStep1.BackColor = this.oNormalColor;
			}

			internal void DownloadStep1Font()
			{
				this.owner.clblUpdateStep1.Font = this.oNormalFont;
			}

			internal void DownloadStep2Color()
			{
				this.owner.clblUpdateStep2.BackColor = this.oSelectedColor;
			}

			internal void DownloadStep2Font()
			{
				this.owner.clblUpdateStep2.Font = this.oSelectedFont;
			}

			internal void DownloadStep3Color()
			{
				this.owner.clblUpdateStep3.BackColor = this.oNormalColor;
			}

			internal void DownloadStep3Font()
			{
				this.owner.clblUpdateStep3.Font = this.oNormalFont;
			}

			internal void InstallStep1Color()
			{
				this.owner.clblUpdateStep1.BackColor = this.oNormalColor;
			}

			internal void InstallStep1Font()
			{
				this.owner.clblUpdateStep1.Font = this.oNormalFont;
			}

			internal void InstallStep2Color()
			{
				this.owner.clblUpdateStep2.BackColor = this.oNormalColor;
			}

			internal void InstallStep2Font()
			{
				this.owner.clblUpdateStep2.Font = this.oNormalFont;
			}

			internal void InstallStep3Color()
			{
				this.owner.clblUpdateStep3.BackColor = this.oSelectedColor;
			}

			internal void InstallStep3Font()
			{
				this.owner.clblUpdateStep3.Font = this.oSelectedFont;
			}
		}

		/// <summary>
		/// Members take implicit values from 0 (TASK_TIME_TRIGGER_ONCE) to 8
		/// (TASK_EVENT_TRIGGER_AT_NEVER), so inserting or reordering members changes every later
		/// value.
		/// </summary>
		public enum TASK_TRIGGER_TYPE
		{
			TASK_TIME_TRIGGER_ONCE,
			TASK_TIME_TRIGGER_DAILY,
			TASK_TIME_TRIGGER_WEEKLY,
			TASK_TIME_TRIGGER_MONTHLYDATE,
			TASK_TIME_TRIGGER_MONTHLYDOW,
			TASK_EVENT_TRIGGER_ON_IDLE,
			TASK_EVENT_TRIGGER_AT_SYSTEMSTART,
			TASK_EVENT_TRIGGER_AT_LOGON,
			TASK_EVENT_TRIGGER_AT_NEVER
		}

		public enum eIPMScheduleStatus
		{
			Create,
			Delete,
			Enable,
			Disable,
			Exit,
			Show,
			Generate_UID
		}

		/// <summary>
		/// Implicit values 0, 1 and 2 follow the same check, download, install order as the step
		/// highlighters and arrow setters.
		/// </summary>
		public enum eWizardState
		{
			CheckUpdates,
			DownloadUpdates,
			InstallUpdates
		}
	}
}
