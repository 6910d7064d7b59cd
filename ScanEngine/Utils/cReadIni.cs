/*
 * Reads and writes values in an INI file through the Windows profile-string API, decoding the byte
 * results with the encoding found when FileName is set. ReadFromIni does the reading: given a key,
 * it first lists the section's key names and asks for the value only if one matches without regard
 * to case; given no key, it returns the raw list instead. GetSectionNames and GetValue wrap it and
 * swallow exceptions. SetValue writes through WritePrivateProfileString. Set FileName before any
 * call, because the constructor leaves it empty.
 */
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

namespace ScanEngine.Utils
{
    public class cReadINI
    {
        private string m_FileName;
        private Encoding m_CurrentEncoding;

        /// <summary>
        /// No CharSet is given, so the ANSI form is called and fills a byte buffer; the returned
        /// count is then used as a byte length when decoding.
        /// </summary>
        [DllImport("kernel32", SetLastError=true)]
        private static extern int GetPrivateProfileString(
            string sSection, 
            string sKey,
            string sDefault,
            byte[] bReturnBuffer,
            int nBufferSize,
            string sFile);

        [DllImport("Kernel32.dll", SetLastError=true)]
        private static extern bool WritePrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpString,
            string lpFileName);
        /// <summary>
        /// Get or sets the filename for the file to work with
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set
            {
                m_FileName = value;
                // If the file is missing, m_CurrentEncoding keeps its earlier value, or stays null
                // until ReadFromIni falls back to Encoding.Default.
                if (File.Exists(m_FileName))
                {
                    // Peek makes the reader look at the first bytes, so CurrentEncoding reflects
                    // any byte order mark; without one it remains Encoding.Default.
                    StreamReader sr = new StreamReader(m_FileName, Encoding.Default, true);
                    sr.Peek();
                    m_CurrentEncoding = sr.CurrentEncoding;
                    sr.Close();
                    sr.Dispose();
                    sr = null;
                }
            }
        }
        /// <summary>
        /// Returns file sections
        /// </summary>
        /// <returns></returns>
        public string GetSectionNames()
        {
            string sresult = string.Empty;
            try
            {
                ReadFromIni(null, null, ref sresult);
            }
            catch
            {
            }
            finally
            {
            }
            return sresult;
        }
        /// <summary>
        /// Reads ini File and gets value for section and keyName
        /// </summary>
        /// <param name="sSection"></param>
        /// <param name="sKeyName"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public bool GetValue(string sSection, string sKeyName, out string sValue)
        {
            bool bresult = false;
            sValue = string.Empty;
            try
            {
                bresult = ReadFromIni(sSection, sKeyName, ref sValue);
            }
            catch
            {
            }
            finally
            {
            }
            return bresult;
        }
        /// <summary>
        /// Gets Section and  key Value
        /// </summary>
        /// <param name="sSection"></param>
        /// <param name="sKeyName"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public bool ReadFromIni(
            string sSection,
            string sKeyName,
            ref string sValue)
        {
            // Results longer than this buffer are cut off by the API.
            byte[] buffer = new byte[32767]; // 32k
            bool bResult = false;
            int iRet = -1;

            try
            {
                if (m_CurrentEncoding == null)
                {
                    m_CurrentEncoding = Encoding.Default;
                }
                if (sKeyName != null)
                {
                    // A null key makes the API return every key name in the section, each ending
                    // in a null, with an extra null at the end. For keys a and b the buffer holds
                    // "a\0b\0\0"; TrimEnd and Split then give ["a", "b"].
                    iRet = GetPrivateProfileString(sSection, null, string.Empty, buffer, 32767, m_FileName);
                    if (iRet > 0)
                    {
                        string Keys = m_CurrentEncoding.GetString(buffer, 0, iRet).TrimEnd('\0');
                        string[] arrKey = Keys.Split('\0');
                        foreach (string K in arrKey)
                        {
                            // Case-insensitive, so a request for "Name" matches a stored "NAME".
                            if (K.ToLower() == sKeyName.ToLower())
                            {
                                bResult = true;
                            }
                        }
                    }
                }
                else
                {
                    // With no key to check, the second call returns the list itself: section names
                    // when sSection is also null, otherwise key names, still null-separated after
                    // TrimEnd.
                    bResult = true;
                }
                if (bResult)
                {
                    iRet = GetPrivateProfileString(sSection, sKeyName, string.Empty, buffer, 32767, m_FileName);
                    // A key that exists with an empty value yields true while sValue stays
                    // unchanged.
                    if (iRet > 0)
                    {
                        sValue = m_CurrentEncoding.GetString(buffer, 0, iRet).TrimEnd('\0');
                    }
                }
            }
            catch
            {
            }
            finally
            {
            }
            return bResult;
        }
        /// <summary>
        /// Sets the value for the specified section and key in an INI file
        /// </summary>
        /// <param name="sSection"></param>
        /// <param name="sKeyName"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public bool SetValue(
            string sSection,
            string sKeyName,
            string sValue)
        {
            bool bResult = false;

            try
            {
                // Returns the API's success flag, so false means the write failed.
                bResult = WritePrivateProfileString(sSection, sKeyName, sValue, m_FileName);
            }
            catch (System.Exception e)
            {
                e.GetType();
            }
            return bResult;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public cReadINI()
        {
            m_FileName = string.Empty;
        }

    }
}
