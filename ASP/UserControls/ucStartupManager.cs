using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ScanEngine;
using ScanEngine.StartupManager;

namespace ASP.UserControls
{
    /// <summary>
    /// The startup manager screen of the main window: the programs that start with Windows (Run
    /// keys, startup folders, scheduled tasks), read through cStartupManager. The scan log sent
    /// to the web service carries them (GenerateStartupManagerLogXML).
    /// </summary>
    public class ucStartupManager : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public ucStartupManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The startup programs as XML: one Item element each, with its name, command, file,
        /// publisher, where it is kept and whether it is enabled. Empty when they cannot be read.
        /// It touches no control, so the log sender's thread may call it.
        /// </summary>
        public string GenerateStartupManagerLogXML()
        {
            try
            {
                List<cSMGlobal.STARTUP_PROGRAM> lsPrograms;
                using (cStartupManager oStartupManager = new cStartupManager())
                {
                    // A copy: disposing the manager clears the list it returned.
                    lsPrograms = new List<cSMGlobal.STARTUP_PROGRAM>(oStartupManager.GetStatupInfo() ?? new List<cSMGlobal.STARTUP_PROGRAM>());
                }

                StringBuilder sbXml = new StringBuilder();
                using (XmlWriter oWriter = XmlWriter.Create(sbXml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    oWriter.WriteStartElement("StartupItems");
                    oWriter.WriteAttributeString("Count", lsPrograms.Count.ToString(CultureInfo.InvariantCulture));
                    foreach (cSMGlobal.STARTUP_PROGRAM oProgram in lsPrograms)
                    {
                        oWriter.WriteStartElement("Item");
                        oWriter.WriteAttributeString("Name", oProgram.Item ?? string.Empty);
                        oWriter.WriteAttributeString("Command", oProgram.Command ?? string.Empty);
                        oWriter.WriteAttributeString("FilePath", oProgram.FilePath ?? string.Empty);
                        oWriter.WriteAttributeString("Publisher", oProgram.Publisher ?? string.Empty);
                        oWriter.WriteAttributeString("Location", oProgram.ScheduleLocation.ToString());
                        oWriter.WriteAttributeString("Path", oProgram.SchedulePath ?? string.Empty);
                        oWriter.WriteAttributeString("Status", oProgram.Status.ToString());
                        oWriter.WriteAttributeString("InvalidPath", oProgram.InvalidPath.ToString());
                        oWriter.WriteEndElement();
                    }
                    oWriter.WriteEndElement();
                }
                return sbXml.ToString();
            }
            catch (Exception ex)
            {
                cGlobal.oUtils.WriteToFile(string.Format("{0}.GenerateStartupManagerLogXML : {1}", this, ex.Message));
                return string.Empty;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucStartupManager
            // 
            this.Name = "ucStartupManager";
            this.Size = new System.Drawing.Size(760, 470);
            this.ResumeLayout(false);
        }
    }
}
