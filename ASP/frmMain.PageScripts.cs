/*
 * Private helpers on the main form that drive its screens. Some switch elements of the embedded
 * page in webMainWindow between shown and hidden, or call that page's scripts. Others refresh
 * child screens and raise them, set labels and the progress bar of the cleaner screen, or enable
 * and disable the third tray menu item. The language update runs in two steps: the phone details
 * must be saved first, and only then is the page given the current language and strings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.ServiceProcess;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using Xceed.Zip;
using static ScanEngine.Core.cEnums;
using static ScanEngine.cGlobal;
using Control = System.Windows.Forms.Control;


namespace ASP
{
	public partial class frmMain : Form
	{
		/// <summary>
		/// Shows the summary and hides the result area; SetVisibilityHiddenResultArea does the
		/// reverse, so switching between the two keeps one of the pair displayed.
		/// </summary>
		private void SetVisibilityListView()
		{
			// GetElementById returns null for an id the loaded page lacks, so setting Style would
			// throw; these helpers rely on the page holding these ids.
			webMainWindow.Document.GetElementById("MainSummary").Style = "display:inline";
			webMainWindow.Document.GetElementById("HiddenResultArea").Style = "display:none";
		}

		private void SetVisibilityHiddenResultArea()
		{
			webMainWindow.Document.GetElementById("MainSummary").Style = "display:none";
			webMainWindow.Document.GetElementById("HiddenResultArea").Style = "display:inline";
		}

		private void SetPreAndPostScript()
		{
			webMainWindow.Document.GetElementById("pwsHL").Style = "display:none";
		}

		/// <summary>
		/// Undoes SetPreAndPostScript for pwsHL and also hides pws.
		/// </summary>
		private void ResetPreAndPostScript()
		{
			webMainWindow.Document.GetElementById("pwsHL").Style = "display:inline";
			webMainWindow.Document.GetElementById("pws").Style = "display:none";
		}

		private void HiddenScanning()
		{
			// Runs the script in the scanner's own web view, not in webMainWindow.
			oScannerUI.webScaner.Document.InvokeScript("SelectBoxAnimateHide", new object[] { "pws" });
		}

		private void ShowResultScreen()
		{
			// Details are refreshed before the screen is shown and raised, so it first appears
			// with current data.
			oFinishUI.refreshDetails();
			oFinishUI.Visible = true;
			oFinishUI.BringToFront();
		}

		private void ShowFinshCleanedScreen()
		{
			oFinishCleanUI.refreshDetails();
			oFinishCleanUI.Visible = true;
			oFinishCleanUI.BringToFront();
		}

		private void clearCleaningDetails()
		{
            oCleanerUI.clblCleanItem.Text = String.Empty;
		}

		private void setCleaningTitle()
		{
			oCleanerUI.clblCleanTitle.Text = cResourceManager.LoadString("strBusyRemovingMsg");
		}

		private void SetProgressBarToMarquee()
		{
			oCleanerUI.prgBarClean.Style = ProgressBarStyle.Marquee;
		}

		private void setProgress()
		{
			// Only Maximum is set here and only Minimum in resetProgress; neither changes Value.
			oCleanerUI.prgBarClean.Maximum = 100;
		}

		private void resetProgress()
		{
			oCleanerUI.prgBarClean.Minimum = 0;
		}

		private void ShowIndexPage()
		{
			ShowScreen(10, 2);
		}

		private void setScanAll()
		{
			// Quarantine is allowed before removal is requested, so the setting is already in
			// place when RemoveSpywares runs.
			oScannerUI.oScanEngine.AllowQuarantine = true;
			oScannerUI.oScanEngine.RemoveSpywares(true);
		}

		private void GotoViewChangesPage()
		{
			ShowScreen(10, 2);
		}

#pragma warning disable CC0022
		private void setRemoveOptionalSpywares()
#pragma warning restore CC0022
		{
			oScannerUI.oScanEngine.AllowQuarantine = true;
			oScannerUI.oScanEngine.RemoveOptionalSpywares();
		}

		private void SetTimeElapsed()
		{
			// Takes the inner HTML of the scanner page's progress cell, markup included, as the
			// elapsed time text.
			oScannerUI.TimeElapsed = Convert.ToString(oScannerUI.webScaner.Document.GetElementById("tblProgValue").InnerHtml);
		}

		private void GotoResultPage()
		{
            oResultScreenUI.Visible = true;
            oResultScreenUI.LoadScreen();
            oResultScreenUI.BringToFront();
        }

		private void RefreshCleaningHeading()
		{
			oCleanerUI.clblCleanTitle.Text = cResourceManager.LoadString("strSearch");
		}

		private void DisableExitCommand()
		{
			// The count check skips menus with fewer than three items, where index 2 would throw.
			if(this.NotifyIconContextMenu.Items.Count > 2)
			this.NotifyIconContextMenu.Items[2].Enabled = false;
		}

		private void EnableExitCommand()
		{
			if (this.NotifyIconContextMenu.Items.Count > 2)
			this.NotifyIconContextMenu.Items[2].Enabled = true;
		}

		private void showMainWindow()
		{
			// Raises this form, then calls CloseAll on the progress window holder.
			Activate();
			oShowProgressTrans.CloseAll();
		}

#pragma warning disable CC0022
		private void EnableExitProg()
#pragma warning restore CC0022
		{
            if (NotifyIconContextMenu.Items.Count > 2)
            NotifyIconContextMenu.Items[2].Enabled = true;
		}

		private void StartScan()
		{
			// Passes 5 to the page's fillTable script; startReanalysis makes the same call.
			webMainWindow.Document.InvokeScript("fillTable", new object[] { 5 });
		}

		private void GoToAdvSettings()
		{
			oSettingsUI.BringToFront();
		}

		private void setAlarmAndCloseOptions()
		{
			oSettingsUI.BringToFront();
		}

		private void SetLanguage()
		{
			oSettingsUI.BringToFront();
		}

		private void UpdateLanguage()
		{
			// Saves the phone details through the updater; the phone number and page language are
			// refreshed only when this returns true.
			var result = oSettingsUI.oUpdator.UpdateTelephoneNo(oSettingsUI.oUpdator.PhoneDetails);
			if (result)
			{
			    cResourceManager.SetPhoneNo();
			    // Step two goes through webMainWindow.UIThread rather than a direct call, since it
			    // works on the browser's document.
			    webMainWindow.UIThread(SetLanguageStep2);
			}
		}

		private void SetLanguageStep2()
		{
			// Gives the page the current language abbreviation, then passes the result of
			// GetStrings as the arguments of its Strings script.
			webMainWindow.Document.InvokeScript("getSelectedLangFromExe", new object[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() });
			webMainWindow.Document.InvokeScript("Strings", GetStrings());
		}

		private void ShowLangMsg()
		{
			MessageBoxEx.Show(this, cResourceManager.LoadString("strScanLanguageChange"), cGlobal.GetProductNameFromDesc(),
										   MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void DisplayMessage()
		{
			MessageBoxEx.Show(this, cResourceManager.LoadString("LCScanFoundNotLoaded"), cGlobal.GetProductNameFromDesc(),
											   MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void startReanalysis()
		{
			webMainWindow.Document.InvokeScript("fillTable", new object[] { 5 });
		}

		private void RefereshSettingsUI()
		{
			oSettingsUI.BringToFront();
		}
	}
}
