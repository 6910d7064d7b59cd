/*
 * Persists the add-on checkboxes of the form's tree into a SQLite database, then applies home page
 * and search engine settings through oBrowsers, and on Internet Explorer major version 9 runs a
 * hidden external process and kills processes by name. Connection details come from
 * cBrowserCleanerGlobal, the database and two tables are created when missing, and one DataTable
 * is read once and passed to every SaveIndividual call. The tree is read as browser nodes, then
 * add-on type nodes, then add-on leaves, and browsers listed as open are skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Management;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Windows.Forms.VisualStyles;
using System.Diagnostics;
using System.Data.SQLite;

namespace BrowserCleaner
{
  public partial class frmAddonsNewUI : Form
  {
		/// <summary>
		/// Returns true whenever the whole sequence finishes without throwing, because result is
		/// set to true near the end whatever the earlier steps returned; any exception is logged
		/// and leaves false.
		/// </summary>
		public bool Save(List<enumBrowser> oOpenedBrowsers)
    {
      bool result = false;
      cData cData = new cData();
      try
      {
        cData.UserName = cBrowserCleanerGlobal.m_DatabaseUserName;
        cData.Password = cBrowserCleanerGlobal.m_DatabasePassword;
        cData.DatabaseName = cBrowserCleanerGlobal.sDatabaseName;
        cData.DatabasePath = cBrowserCleanerGlobal.sDatabasePath;
        // The database file must exist before OpenDatabase, so it is created first when absent.
        if (!cData.IsDatabaseExists())
        {
          cData.CreateDatabase();
        }
        if (cData.OpenDatabase())
        {
          string commandText = string.Empty;
          // Each table is created only if missing, by reusing the shared oSQLitecommand with new
          // CommandText, so repeated saves leave existing rows alone.
          if (!cData.IsTableExists(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(-2045070895)) ^ 2045955909)))
          {
            commandText = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(288566522 ^ 287615642);
            cData.oSQLitecommand.CommandText = commandText;
            cData.oSQLitecommand.ExecuteNonQuery();
          }
          if (!cData.IsTableExists(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1884346209 ^ 1883721789)))
          {
            commandText = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(-672546523)) ^ 671201617);
            cData.oSQLitecommand.CommandText = commandText;
            cData.oSQLitecommand.ExecuteNonQuery();
          }
          // Add-ons are saved only when both tables exist; the single & evaluates both
          // IsTableExists calls even if the first is false.
          if (cData.IsTableExists(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-800939950 ^ -1065404380 ^ 271194396)) & cData.IsTableExists(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1534946771 ^ -1533733519)))
          {
            // The query result is loaded once into memory and handed to every SaveIndividual call,
            // so each add-on is not looked up with its own query.
            DataTable dataTable = new DataTable();
            commandText = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(572930107 ^ -1228733913 ^ -1796033846);
            SQLiteDataAdapter sQLiteDataAdapter = new SQLiteDataAdapter(commandText, cData.oSQLiteConnection);
            sQLiteDataAdapter.Fill(dataTable);
            foreach (TreeNode node in tvList.Nodes)
            {
              foreach (TreeNode node2 in node.Nodes)
              {
                if (!string.IsNullOrEmpty(node2.Name))
                {
                  // Second-level node names hold the integer of an enumAddonType and top-level
                  // names the integer of an enumBrowser; a non-numeric name makes Convert.ToInt32
                  // throw, which ends the whole save in the catch block.
                  enumAddonType addontype = (enumAddonType)Convert.ToInt32(node2.Name);
                  enumBrowser browser = (enumBrowser)Convert.ToInt32(node.Name);
                  // Settings for a browser in oOpenedBrowsers are not written at all, including
                  // its add-ons.
                  if (!oOpenedBrowsers.Contains(browser))
                  {
                    foreach (TreeNode node3 in node2.Nodes)
                    {
                      string text = string.Empty;
                      // A leaf without a Tag is saved with an empty display name rather than
                      // skipped.
                      if (node3.Tag != null)
                      {
                        text = ((cNodeProperties)node3.Tag).DisplayName;
                      }
                      string keyFromNameAndType = oBrowsers.GetKeyFromNameAndType(text, addontype);
                      // Reset for each leaf; SaveIndividual reports through the ref parameter
                      // whether this entry qualifies for copying to the other browsers.
                      bool isEndPointChecked = false;
                      SaveIndividual(cData, node3.Checked, text, addontype, keyFromNameAndType, browser, dataTable, ref isEndPointChecked);
                      // With "enable/disable all" checked, a qualifying add-on is also saved for
                      // every other browser that is not open. For example, a checked Firefox leaf
                      // while Chrome is open is also written for Internet Explorer, Opera and
                      // Safari, but not Chrome.
                      if (chkEnableDisableAll.Checked & isEndPointChecked)
                      {
                        if (browser != enumBrowser.InternetExplorer && !oOpenedBrowsers.Contains(enumBrowser.InternetExplorer))
                        {
                          SaveIndividual(cData, node3.Checked, text, addontype, keyFromNameAndType, enumBrowser.InternetExplorer, dataTable, ref isEndPointChecked);
                        }
                        if (browser != enumBrowser.Firefox)
                        {
                          if (!oOpenedBrowsers.Contains(enumBrowser.Firefox))
                          {
                            SaveIndividual(cData, node3.Checked, text, addontype, keyFromNameAndType, enumBrowser.Firefox, dataTable, ref isEndPointChecked);
                          }
                        }
                        if (browser != enumBrowser.GoogleChrome & !oOpenedBrowsers.Contains(enumBrowser.GoogleChrome))
                        {
                          SaveIndividual(cData, node3.Checked, text, addontype, keyFromNameAndType, enumBrowser.GoogleChrome, dataTable, ref isEndPointChecked);
                        }
                        if (browser != enumBrowser.Opera)
                        {
                          if (!oOpenedBrowsers.Contains(enumBrowser.Opera))
                          {
                            SaveIndividual(cData, node3.Checked, text, addontype, keyFromNameAndType, enumBrowser.Opera, dataTable, ref isEndPointChecked);
                          }
                        }
                        if (browser != enumBrowser.Safari & !oOpenedBrowsers.Contains(enumBrowser.Safari))
                        {
                          SaveIndividual(cData, node3.Checked, text, addontype, keyFromNameAndType, enumBrowser.Safari, dataTable, ref isEndPointChecked);
                        }
                      }
                    }
                  }
                }
              }
            }
            result = true;
          }
        }
        // The home page text is lowercased, and when it neither starts with the first looked-up
        // string nor contains the second, a looked-up prefix is put in front before it is applied
        // to all browsers.
        if (chkSetHomePage.Checked)
        {
          string text2 = txtHomePage.Text;
          if (!string.IsNullOrEmpty(text2))
          {
            text2 = text2.ToLower();
          }
          if (!string.IsNullOrEmpty(text2) && !text2.StartsWith(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(2086545686) ^ -2085200722))) && !text2.Contains(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-(-672546523) ^ 671270573))))
          {
            text2 = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(1186715316 >> 3 ^ 146862226) + text2;
          }
          oBrowsers.SetHomePage(text2);
        }
        else
        {
          // The same lowercasing and prefix rule applies here, but the text is used only when the
          // default browser is Google Chrome.
          string text3 = txtHomePage.Text;
          if (!string.IsNullOrEmpty(text3))
          {
            text3 = text3.ToLower();
          }
          if (!string.IsNullOrEmpty(text3) && !text3.StartsWith(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1172030477 ^ -1171017289)) && !text3.Contains(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-1359317250 ^ -1360097656)))
          {
            text3 = lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-2084618086 ^ 2086090017) + text3;
          }
          enumBrowser enumBrowser = oDefaultBrowser;
          if (enumBrowser == enumBrowser.GoogleChrome)
          {
            cGoogleChrome cGoogleChrome = new cGoogleChrome();
            // The start page is set only if Chrome is installed and a process with the looked-up
            // name is not running; otherwise nothing changes for Chrome.
            if (cGoogleChrome.Installed && !cBrowserCleanerGlobal.IsProcessRunning(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-1174820424 + 2054141350) ^ 880691060)))
            {
              result = cGoogleChrome.SetStartPageUrl(text3, oBrowsers);
            }
            cGoogleChrome.Dispose();
            cGoogleChrome = null;
          }
        }
        // SelectedItem is cast to KeyValuePair<string, cSearchengineDetail>, so the combo box must
        // be filled with such pairs or the cast throws into the catch block.
        if (chkSetSearchengine.Checked && cmbSearchEngines.SelectedItem != null)
        {
          KeyValuePair<string, cSearchengineDetail> keyValuePair = (KeyValuePair<string, cSearchengineDetail>)cmbSearchEngines.SelectedItem;
          oBrowsers.SetSearchEngine(keyValuePair.Value.DisplayName);
        }
        // On IE 9 only, a looked-up command is started hidden, given 500 ms, then killed if still
        // running; every process with a second looked-up name is then killed, followed by a
        // 2-second wait that holds up the caller.
        if (cBrowserCleanerGlobal.GetIeMajorVersion() == 9)
        {
          Process process = new Process();
          process.StartInfo = new ProcessStartInfo(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(unchecked(-1480107593 - -325000354) ^ -1154388387));
          process.StartInfo.CreateNoWindow = true;
          process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
          process.Start();
          Thread.Sleep(500);
          if (!process.HasExited)
          {
            process.Kill();
            process = null;
          }
          Process[] processesByName = Process.GetProcessesByName(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-465848045 ^ 466837224));
          foreach (Process process3 in processesByName)
          {
            process3.Kill();
          }
          Thread.Sleep(2000);
        }
        result = true;
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(~-1897625975 ^ 1896613650), lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.VSb8aYHvXo(-975607121 ^ -976297735), ex.ToString());
      }
      finally
      {
        // The connection is closed and cData disposed only when the connection is open, so when
        // OpenDatabase failed cData is not disposed here.
        if (cData.oSQLiteConnection != null && ((DbConnection)cData.oSQLiteConnection).State == ConnectionState.Open)
        {
			((DbConnection)cData.oSQLiteConnection).Close();
			cData.Dispose();
          cData = null;
        }
      }
      return result;
    }
  }
}
