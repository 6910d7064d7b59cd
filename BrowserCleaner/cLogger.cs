/*
 * Appends timestamped, bracketed entries to the text file named by LogFileName whenever the
 * Logging flag, which the constructor turns on, is set. Area, ClassName and FunctionName are
 * shared state stamped into every entry. The two- and three-argument WriteLog overloads store
 * their names in those fields and then delegate to the one-argument overload, so the names carry
 * over into later calls. Each write opens the file for append, writes and closes it, and Dispose
 * or the finalizer disposes whatever writer the field still holds.
 */
using System.IO;
using System;

namespace BrowserCleaner
{

    public class cLogger : IDisposable
    {

        private string m_LogFileName;
        /// <summary>
        /// When false, every WriteLog overload skips writing and returns true.
        /// </summary>
        private bool m_Logging;
        private string m_Area;
        private string m_ClassName;
        private string m_FunctionName;
        private StreamWriter oStreamWriter;


        public string LogFileName
        {
            get { return m_LogFileName; }
            set { m_LogFileName = value; }
        }

        public bool Logging
        {
            get { return m_Logging; }
            set { m_Logging = value; }
        }

        public string Area
        {
            get { return m_Area; }
            set { m_Area = value; }
        }

        public string ClassName
        {
            get { return m_ClassName; }
            set { m_ClassName = value; }
        }

        public string FunctionName
        {
            get { return m_FunctionName; }
            set { m_FunctionName = value; }
        }

        public cLogger()
        {
            try
            {
                m_Logging = true;
            }
            catch { }
        }

        ~cLogger()
        {
            Dispose(false);
        }

        public bool WriteLog(string sFunctionName, string sMessage)
        {
            bool bRet = true;

            try
            {
                if (m_Logging)
                {
                    // Stored in the field rather than passed along, so later single-argument calls
                    // reuse this function name.
                    m_FunctionName = sFunctionName;
                    return WriteLog(sMessage);
                }
            }
            catch
            {
                bRet = false;
            }

            return bRet;

        }

        public bool WriteLog(string sClassName, string sFunctionName, string sMessage)
        {
            bool bRet = true;

            try
            {
                if (m_Logging)
                {
                    m_ClassName = sClassName;
                    m_FunctionName = sFunctionName;
                    return WriteLog(sMessage);
                }
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        public bool WriteLog(string sMessage)
        {
            bool bRet = true;

            try
            {
                if (m_Logging)
                {
                    // A null LogFileName makes AppendText throw, so the call returns false.
                    string sFile = m_LogFileName;
                    string sDir = Path.GetDirectoryName(m_LogFileName);

                    // GetDirectoryName returns an empty string for a bare file name and throws on
                    // an invalid path. An empty directory means the current one; an invalid path
                    // is caught below and reported as false.
                    if (!String.IsNullOrEmpty(sDir) && !Directory.Exists(sDir))
                    {
                        Directory.CreateDirectory(sDir);
                    }

                    string sEntry = String.Empty;
                    // DateTime.Now is formatted with the current culture; with Area "UI",
                    // ClassName "Main", FunctionName "Load" and message "start" the entry is the
                    // timestamp followed by "[UI][Main][Load][start" and a newline.
                    sEntry = DateTime.Now + "[" + m_Area + "]" + "[" + m_ClassName + "]" + "[" + m_FunctionName + "]" + "[" + sMessage + Environment.NewLine;

                    // AppendText creates the file if it is missing and positions the writer at its
                    // end.
                    oStreamWriter = File.AppendText(sFile);
                    oStreamWriter.WriteLine(sEntry);
                    oStreamWriter.Close();
                }
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shared by Dispose and the finalizer; nulling the field makes a repeated call do nothing.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            if (oStreamWriter != null)
            {
                oStreamWriter.Dispose();
                oStreamWriter = null;
            }
        }

    }

}
