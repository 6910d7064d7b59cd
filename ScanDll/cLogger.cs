/*
 * Appends one line per call to a log file in a configurable folder, prefixed with the time, area,
 * class and function name held on the instance. Each write opens, writes and closes the file, so
 * no file stays open between calls. WriteLog(sFunctionName, sMessage) records the function name
 * before delegating to WriteLog(sMessage), and both report failure by returning false instead of
 * throwing.
 */
using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;
using ReadHeader;

namespace ScanDll
{
    public class cLogger : IDisposable
    {
        #region Property accessors for logging values

        private String m_LogPath;
        public String LogPath
        {
            get
            {
                return this.m_LogPath;
            }
            set
            {
                this.m_LogPath = value;

                // Makes the stored path end in a backslash; an empty or null value throws here
                // because the last character is read before any check.
                if (this.m_LogPath[this.m_LogPath.Length - 1].ToString() != "\\")
                {
                    this.m_LogPath += "\\";
                }
            }
        }

        private bool m_Logging;
        public bool Logging
        {
            get
            {
                return this.m_Logging;
            }
            set
            {
                this.m_Logging = value;
            }
        }

        private string m_Area;
        public string Area
        {
            get
            {
                return this.m_Area;
            }
            set
            {
                this.m_Area = value;
            }
        }

        private string m_ClassName;
        public string ClassName
        {
            get
            {
                return this.m_ClassName;
            }
            set
            {
                this.m_ClassName = value;
            }
        }

        private string m_FunctionName;
        public string FunctionName
        {
            get
            {
                return this.m_FunctionName;
            }
            set
            {
                this.m_FunctionName = value;
            }
        }

        #endregion

        StreamWriter oStreamWriter;

        /// <summary>
        /// The folder is read straight into the field, bypassing the setter's backslash check, and
        /// Path.Combine in WriteLog adds the separator either way. Exceptions from cGlobal are
        /// swallowed, which leaves the path null.
        /// </summary>
        public cLogger()
        {
            try
            {
                this.m_Logging = true;

                this.m_LogPath = cGlobal.LogPath;
            }
            catch
            {
            }
        }

        ~cLogger()
        {
            Dispose(false);
        }

        /// <summary>
        /// Write passed parameters to the log file
        /// </summary>
        /// <param name="sFunctionName"></param>
        /// <param name="sMessage"></param>
        public bool WriteLog(String sFunctionName, String sMessage)
        {
            bool bReturn = true;

            try
            {
                if (this.m_Logging)
                {
                    // The name stays on the instance, so later calls to WriteLog(sMessage) reuse
                    // it until it is replaced.
                    this.m_FunctionName = sFunctionName;

                    return (this.WriteLog(sMessage));
                }
            }
            catch
            {
                bReturn = false;
            }

            // This is also true when logging is off, since nothing was attempted.
            return bReturn;
        }

        /// <summary>
        /// Write details in the log file
        /// </summary>
        /// <param name="sMessage"></param>
        public bool WriteLog(String sMessage)
        {
            try
            {
                if (this.m_Logging)
                {
                    String sLogFileName = Path.Combine(this.m_LogPath, cGlobal.LogFileName);

                    // The folder is created on first use so File.AppendText does not fail on a
                    // missing directory.
                    if (Directory.Exists(this.m_LogPath) != true)
                    {
                        Directory.CreateDirectory(this.m_LogPath);
                    }

                    String sLogLine = String.Empty;
                    // Example: area "Hunter" and class "cMd5" give "<time>   Hunter   cMd5
                    // <function>   <message>"; the trailing newline plus WriteLine leaves an empty
                    // line after each entry.
                    sLogLine = System.DateTime.Now + "   " + this.m_Area + "   " + this.m_ClassName + "   " + this.m_FunctionName + "   " + sMessage + Environment.NewLine;

                    oStreamWriter = File.AppendText(sLogFileName);
                    oStreamWriter.WriteLine(sLogLine);
                    oStreamWriter.Close();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the writer is released; WriteLog already closes it after each write, so this
        /// matters only when a write threw before Close.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            if (oStreamWriter != null)
            {
                oStreamWriter.Dispose();
                oStreamWriter = null;
            }
        }

        #endregion
    }
}
