using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;


namespace BrowserCleaner
{
    /// <summary>
    /// Class used to Read and write to Ini files.
    /// </summary>
    public class cReadINI
    {
        // private variables of the ini file name and path.
        private string m_FileName;

        // Encoding used
        private Encoding m_CurrentEncoding;


        /// <summary>
        /// Windows apis for reading  and writing
        /// </summary>
        /// <param name="sSection"></param>
        /// <param name="sKey"></param>
        /// <param name="sDefault"></param>
        /// <param name="bReturnBuffer"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="sFile"></param>
        /// <returns></returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern int GetPrivateProfileString(string sSection, string sKey, string sDefault, byte[] bReturnBuffer, int nBufferSize, string sFile);
      
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// Public property for the filename
        /// </summary>
        public string FileName
        {
            get
            {
                return m_FileName;
            }
            // Setting the name also picks up the file's encoding so later reads decode the bytes
            // the same way.
            set
            {
                m_FileName = value;

                if (File.Exists(m_FileName) == true)
                {
                    // Without a byte order mark the StreamReader keeps the system ANSI code page,
                    // which matches the bytes the profile API returns.
                    StreamReader oSR = new StreamReader(m_FileName, Encoding.Default);
                    oSR.Peek();
                    m_CurrentEncoding = oSR.CurrentEncoding;
                    oSR.Close();
                    oSR.Dispose();
                    oSR = null;
                }
            }
        }

        /// <summary>
        /// Get the section names.
        /// </summary>
        /// <returns></returns>
        public string GetSectionNames()
        {
            string sBuff = string.Empty;
            try
            {
                // A null section lists every section, joined by nulls after trailing nulls are
                // trimmed.
                ReadFromIni(null, null, ref sBuff);
            }
            catch { }
            finally { }
            return sBuff;
        }

        /// <summary>
        /// Read value of a section and key.
        /// </summary>
        /// <param name="sSection"></param>
        /// <param name="sKeyName"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public bool GetValue(string sSection, string sKeyName, out string sValue)
        {
            // Holds the results
            bool bIsDone = false;

            // Initialize the out parameter
            sValue = string.Empty;

            try
            {
                bIsDone = ReadFromIni(sSection, sKeyName, ref sValue);

            }
            catch { }
            finally { }

            return bIsDone;
        }

        /// <summary>
        /// Read key value from the ini file.
        /// </summary>
        /// <param name="sSection"></param>
        /// <param name="sKeyName"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public bool ReadFromIni(string sSection, string sKeyName, ref string sValue)
        {
            // REad buffer
            byte[] bReturnBuffer = new byte[32767];

            // Holds the return
            bool bIsDone = false;

            // String length
            int nStringLen = -1;
            try
            {
                // Encoding.Default, the system ANSI code page, is used when FileName was never set
                // or pointed to a missing file.
                if (m_CurrentEncoding == null)
                {
                    m_CurrentEncoding = Encoding.Default;
                }

                // The key names of the section are listed first to confirm the key exists;
                // GetPrivateProfileString alone cannot tell a missing key from an empty value.
                if (sKeyName != null)
                {
                    nStringLen = GetPrivateProfileString(sSection, null, string.Empty, bReturnBuffer, 32767, m_FileName);

                    if (nStringLen > 0)
                    {
                        // Names come back null-separated with a double null at the end, so the
                        // trailing nulls are trimmed before splitting.
                        string[] sBufferItems = m_CurrentEncoding.GetString(bReturnBuffer, 0, nStringLen).TrimEnd('\0').Split('\0');
                        foreach (string sSectionItem in sBufferItems)
                        {
                            // Key names are matched case-insensitively, as the Windows profile API
                            // matches them.
                            if (sSectionItem.ToLower() == sKeyName.ToLower())
                            {
                                bIsDone = true;
                            }
                        }
                    }
                }
                else
                {
                    // A null key skips the existence check and the next call returns the list
                    // itself.
                    bIsDone = true;
                }

                if (bIsDone)
                {
                    nStringLen = GetPrivateProfileString(sSection, sKeyName, string.Empty, bReturnBuffer, 32767, m_FileName);
                    if (nStringLen > 0)
                    {
                        sValue = m_CurrentEncoding.GetString(bReturnBuffer, 0, nStringLen).TrimEnd('\0');
                    }
                }
            }
            catch { }
            finally { }
            // Return the result
            return bIsDone;
        }

        /// <summary>
        /// Write key and value to ini file.
        /// </summary>
        /// <param name="sSection"></param>
        /// <param name="sKeyName"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public bool SetValue(string sSection, string sKeyName, string sValue)
        {
            // Holds the status
            bool bIsDone = false;
            try
            {
                // A null key deletes the whole section and a null value deletes the key, as
                // WritePrivateProfileString does.
                bIsDone = WritePrivateProfileString(sSection, sKeyName, sValue, m_FileName);

            }
            catch (Exception ex)
            {
                ex.GetType();
            }

            // Return the result
            return bIsDone;
        }

        public cReadINI()
        {
            m_FileName = string.Empty;
        }
    }
}
