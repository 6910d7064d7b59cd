/*
 * Collects the helper routines a file and registry scanning engine depends on. These cover hashing
 * and classifying files, appending log lines to text files with the event log as fallback,
 * building per-user and machine-wide data folders, reading registry subkeys, checking path lists,
 * starting and killing processes, and writing a final XML report that TransformXML can turn into
 * HTML. Many public methods catch their own exceptions, log through WriteToFile and return an
 * empty string, null, 0 or false, so callers test results rather than catch. Shared state is
 * small: the static oLockObject serialises GetRegistryExtWithValue across instances, and the
 * constructor fills the regex patterns read by isFilePE and isShortcutFile. The folder getters
 * chain, and each creates any missing directory on the way, so calling one can create several
 * folders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using ScanEngine.Core;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Text.RegularExpressions;
using System.Management;
using System.Security.Permissions;
using System.Timers;
using System.Configuration;
using System.Threading;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Globalization;
using Microsoft.Win32.TaskScheduler;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Xml;
using System.Xml.Xsl;

namespace ScanEngine.Utils
{
    /// <summary>
    /// Declarative code access security demand on the class, so under CAS every caller of its
    /// members must hold unrestricted file IO permission over all files.
    /// </summary>
    [FileIOPermission(SecurityAction.Demand, Unrestricted = true, AllFiles = FileIOPermissionAccess.AllAccess)]
    public class CUtils
    {
        #region Public Member

        /// <summary>
        /// Created in the constructor with no interval, handler or start here, so it does nothing
        /// until a caller configures and starts it.
        /// </summary>
        public System.Timers.Timer AutoHandleTimer;
        /// <summary>
        /// Static, so one lock covers all CUtils instances; GetRegistryExtWithValue holds it,
        /// allowing only one registry enumeration at a time in the process.
        /// </summary>
        public static object oLockObject = new object();

        /// <summary>
        /// Cache for the MacAddress property; an empty result counts as not cached, so a failed
        /// lookup is retried on the next read.
        /// </summary>
        private string m_MacAddress;
        /// <summary>
        /// Cache for GetSystemInfo in the "name-ips-mac" form built by getNodeInfo; empty results
        /// are not kept, so failures are retried.
        /// </summary>
        private string m_GetSystemInfo;
        /// <summary>
        /// Regex applied by includedpe to the lower-cased full path of files whose header is not
        /// "MZ", so it must be written for lower-case text.
        /// </summary>
        string pattern;
        /// <summary>
        /// Regex applied by isShortcutFile to lower-cased paths.
        /// </summary>
        string patternLnk;
        /// <summary>
        /// One generator per instance, so GetTempExtPathWithRandID draws successive numbers from a
        /// single sequence instead of reseeding on each call.
        /// </summary>
        public Random oRandom;

        #endregion

        /// <summary>
        /// Only builds state: the timer is not started and no I/O happens, so constructing a CUtils
        /// is cheap.
        /// </summary>
        public CUtils()
        {
            AutoHandleTimer = new System.Timers.Timer();
            pattern = "<pe-extension-pattern>";
            patternLnk = "<shortcut-pattern>";
            oRandom = new Random();
        }

        #region Properties

        public string MacAddress
        {
            get
            {
                // getMACAddress returns an empty string on failure, so the ARP lookup reruns on
                // every read until one succeeds.
                if (string.IsNullOrEmpty(m_MacAddress))
                {
                    //Get Local host MAC Address
                    m_MacAddress = getMACAddress(Environment.MachineName);
                }
                return m_MacAddress;
            }
        }

        public string GetSystemInfo
        {
            get
            {
                // getNodeInfo returns empty on any failure, so the DNS and ARP work repeats on
                // each read until it succeeds.
                if (string.IsNullOrEmpty(m_GetSystemInfo))
                {
                    //Get Local System info
                    //Computer Name,IP, MAC
                    m_GetSystemInfo = getNodeInfo(Environment.MachineName);
                }
                return m_GetSystemInfo;
            }
        }
        #endregion
        /// <summary>
        /// Resolves the name through DNS, sends an ARP request for the first resolved address and
        /// formats the six reply bytes as dash-separated hex pairs, for example
        /// "00-1A-2B-3C-4D-5E".
        /// </summary>
        public string getMACAddress(string nodeName)
        {
            try
            {
                //Get ARP table
                IPHostEntry hostEntry = null;
                try
                {
                    // A failed lookup returns empty right away without a log line, unlike failures
                    // later in the method.
                    hostEntry = Dns.GetHostByName(nodeName);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
                IPAddress[] ipAddress = hostEntry.AddressList;
                // The buffer starts zeroed and the string is formatted from it whatever SendARP
                // returns, so no reply gives "00-00-00-00-00-00".
                byte[] addressInByte = new byte[6];
                int macAdrrLen = addressInByte.Length;
                // IPAddress.Address holds an IPv4 address as a long, and the int cast keeps its 32
                // bits; for an IPv6 first address the property throws, which the outer catch logs,
                // and an empty address list fails on the index the same way.
                cWin32APIs.SendARP((int)ipAddress[0].Address, 0, addressInByte, ref macAdrrLen);
                return BitConverter.ToString(addressInByte, 0, 6);
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[MAC ADDRESS ERROR]:{0} {1}", nodeName, ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Get Node info, works on Computer name or Ip address
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns>Computer Name+IP Address+ Mac Address</returns>
        public string getNodeInfo(string nodeName)
        {
            string[] NetInfo = new string[3];

            try
            {
                //Get Computer Name
                NetInfo[0] = nodeName;

                //Get ARP table
                IPHostEntry hostEntry = null;
                try
                {
                    hostEntry = Dns.GetHostByName(nodeName);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
                IPAddress[] ipAddress = hostEntry.AddressList;

                //Get IP+Add
                foreach (IPAddress ip in ipAddress)
                {
                    // Slot 1 starts null, and null plus a string gives that string, so the first
                    // address needs no special case; with no addresses the slot stays null and
                    // EndsWith throws, which ends in the empty-string catch.
                    NetInfo[1] += ip.ToString() + ",";
                }
                if (NetInfo[1].EndsWith(","))
                {
                    NetInfo[1] = NetInfo[1].Substring(0, NetInfo[1].Length - 1);
                }

                //Get MAC
                byte[] addressInByte = new byte[6];
                int macAdrrLen = addressInByte.Length;
                // Only the first address is queried for a MAC, even when several are listed.
                cWin32APIs.SendARP((int)ipAddress[0].Address, 0, addressInByte, ref macAdrrLen);
                string macAddress = BitConverter.ToString(addressInByte, 0, 6);
                NetInfo[2] = macAddress;

                // string.Join treats a null slot as empty text.
                return string.Join("-", NetInfo);
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[NODE INFO ERROR] {0} {1}", nodeName, ex.Message));
                return string.Empty;
            }
        }

        public string getFileSign(string filepath)
        {
            // Kept as a second entry point; both names produce the same signature.
            return this.getNewFileSign(filepath);
        }

        /// <summary>
        /// Copies the path into a StringBuilder for the native GetCRCSigNature call, which writes
        /// its text into a second builder sized to 520 characters.
        /// </summary>
        public string getNewFileSign(string filepath)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(filepath.ToCharArray());
            StringBuilder oStringBuilder = new StringBuilder(520);
            try
            {
                cWin32APIs.GetCRCSigNature(sb, ref oStringBuilder);
                return oStringBuilder.ToString();
            }
            catch (Exception)
            {
            }
            finally
            {
                sb = null;
            }
            // Reached only after an exception, and returns whatever the output builder holds at
            // that point, usually empty; no log line is written.
            return oStringBuilder.ToString();
        }

        /// <summary>
        /// Hashes the string's characters through the native GetStringHash with the string length
        /// as count; failures log and return 0, so 0 cannot tell a failure from a real hash of
        /// zero.
        /// </summary>
        public UInt64 getUnmanagedFileCrc(string sInput)
        {
            try
            {
                return cWin32APIs.GetStringHash(sInput, Convert.ToUInt32(sInput.Length));
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}].[GET UNMANAGED FILE CRC ERROR] {1}", ToString(), ex.Message));
                return 0;
            }
        }

        /// <summary>
        /// Returns the lower-case hex MD5 of the file contents, or empty on any failure after a log
        /// line.
        /// </summary>
        public string getMD5(string sFilepath)
        {
            try
            {
                // FileShare.ReadWrite lets the file be hashed while another process has it open
                // for writing.
                FileStream fs = new FileStream(sFilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                System.Security.Cryptography.MD5CryptoServiceProvider md5CriptoProvider = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] hash = md5CriptoProvider.ComputeHash(fs);
                fs.Close();
                StringBuilder sb = new StringBuilder(33);
                for (int i = 0; i < hash.Length; i++)
                {
                    // PadLeft keeps each byte at two digits, so 0x0A becomes "0a" rather than "a";
                    // 16 hash bytes give 32 characters.
                    sb.Append(Convert.ToString(hash[i], 16).PadLeft(2, '0'));
                }
                hash = null;
                return sb.ToString();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[CALCULATE MD5 FAILED] {0} {1}", sFilepath, ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Same flow as getMD5 with SHA-1; 20 hash bytes give 40 hex characters, and the builder
        /// grows past its initial 33 capacity.
        /// </summary>
        public string getSha1(string sFilepath)
        {
            try
            {
                FileStream fs = new FileStream(sFilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                System.Security.Cryptography.SHA1CryptoServiceProvider sha1CryptoProvider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                byte[] hash = sha1CryptoProvider.ComputeHash(fs);
                fs.Close();
                StringBuilder sb = new StringBuilder(33);
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(Convert.ToString(hash[i], 16).PadLeft(2, '0'));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[CALCULATE SHA128 FAILED] {0} {1}", sFilepath, ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// For callers that do not need the file length.
        /// </summary>
        public cEnums.eFileType isFilePE(string sPath)
        {
            long nSize = 0;
            return this.isFilePE(sPath, out nSize);
        }

        /// <summary>
        /// Classifies a file by its first two bytes: "MZ" means PE; otherwise the path is tested
        /// against the extension pattern, giving PE_BY_EXT on a match and NONPE otherwise. Any I/O
        /// failure logs and returns NONPE.
        /// </summary>
        public cEnums.eFileType isFilePE(string sPath, out long nSize)
        {
            nSize = 0;
            FileStream fs = null;
            try
            {
                fs = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Length is stored before reading, so a failure after this point still leaves
                // nSize set; failures on open leave it at 0.
                nSize = fs.Length;
                // For files shorter than two bytes the unread bytes stay 0, the decoded text holds
                // NUL characters and never equals "MZ", so such files go to the extension test.
                byte[] bdata = new byte[2] { 0, 0 };
                fs.Read(bdata, 0, 2);
                fs.Close();
                fs.Dispose();
                string converter = new System.Text.ASCIIEncoding().GetString(bdata);
                bdata = null;
                // ToUpper means a lower-case "mz" or mixed "Mz" header also counts as PE.
                if (converter.ToUpper() != "MZ")
                {
                    //check if we have executables at other places
                    return (!includedpe(sPath)) ? cEnums.eFileType.NONPE : cEnums.eFileType.PE_BY_EXT;
                }

                return cEnums.eFileType.PE;
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[IS FILE A PE FILE FAILED] {0} {1}", sPath, ex.Message));
                return cEnums.eFileType.NONPE;
            }
        }

        /// <summary>
        /// The path is lower-cased before matching, so pattern text with capitals never matches.
        /// </summary>
        private bool includedpe(string file)
        {
            return Regex.IsMatch(file.ToLower(), pattern);
        }

        /// <summary>
        /// Same lower-case rule as includedpe, with the shortcut pattern.
        /// </summary>
        internal bool isShortcutFile(string sFilePath)
        {
            return Regex.IsMatch(sFilePath.ToLower(), patternLnk);
        }

        /// <summary>
        /// Writes a .lnk into the folder through the WSH COM object; the shortcut only reaches disk
        /// on Save, and any failure is dropped without a log line.
        /// </summary>
        private void CreateShortcut(string folder, string name, string target, string description, string iconPath)
        {
            string shortcutFilename = System.IO.Path.Combine(folder, name + ".lnk");
            try
            {
                var wsh = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut shortcut = wsh.CreateShortcut(shortcutFilename) as IWshRuntimeLibrary.IWshShortcut;
                shortcut.TargetPath = target;
                shortcut.Description = description;
                shortcut.IconLocation = iconPath;
                shortcut.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For an existing .lnk, WshShell.CreateShortcut loads it without writing, so this only
        /// reads TargetPath; the result is empty when loading fails.
        /// </summary>
        public string GetShortcutTargetFile(string shortcutFilename)
        {
            string targetPath = string.Empty;
            try
            {
                var wsh = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut shortcut = wsh.CreateShortcut(shortcutFilename) as IWshRuntimeLibrary.IWshShortcut;
                targetPath = shortcut.TargetPath;
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}][{1}][GET SHORTCUT ERROR] {2}", ToString(), shortcutFilename, ex.Message));
            }

            return targetPath;
        }

        /// <summary>
        /// Shortens detection names that contain "trojan" in any case; other names are returned
        /// unchanged. Example: "TrojanSpy.Win32.Agent!abc" loses "Trojan" to "Spy.Win32.Agent!abc",
        /// takes the text after "win32." as "agent!abc", then cuts at "!" to "agent".
        /// </summary>
        public string FixMalwareName(string detectedName)
        {
            // When the name has no "!", the result stays this original text even if the trojanspy
            // branch changed detectedName.
            string newDetectedName = detectedName;
            if (detectedName.ToLower().IndexOf("trojan") != -1)
            {
                if (detectedName.ToLower().Contains("trojanspy"))
                {
                    if (detectedName.ToLower().Contains("keylogger"))
                    {
                        // Fixed name for keylogger spies; it has no "!" or ":", so the later steps
                        // leave it as set here.
                        newDetectedName = detectedName = "Trojan Spy.win32.keylogger";
                    }
                    else
                    {
                        // Replace is case-sensitive, so only the exact text "Trojan" is removed; a
                        // name written as "trojanspy" keeps it.
                        detectedName = detectedName.Replace("Trojan", "").Trim();
                    }
                }
                // The platform prefix is searched case-insensitively by position, but the
                // extracted part is lower-cased.
                if (detectedName.ToLower().IndexOf("!") != -1)
                {
                    if (detectedName.ToLower().LastIndexOf("win32.") != -1)
                    {
                        newDetectedName = detectedName.Substring(detectedName.ToLower().LastIndexOf("win32.") + 6).ToLower();
                    }
                    else if (detectedName.ToLower().LastIndexOf("w32.") != -1)
                    {
                        newDetectedName = detectedName.Substring(detectedName.ToLower().LastIndexOf("w32.") + 4).ToLower();
                    }
                    else
                    {
                        // With no dot at all, LastIndexOf gives -1, so the substring starts at 0
                        // and the whole name is kept, lower-cased.
                        newDetectedName = detectedName.Substring(detectedName.LastIndexOf(".") + 1).ToLower();
                    }
                }
                if (newDetectedName.ToLower().IndexOf("!") != -1)
                {
                    // Cuts the variant suffix, so "generic!x" becomes "generic".
                    newDetectedName = newDetectedName.Substring(0, newDetectedName.IndexOf("!"));
                }
                if (newDetectedName.ToLower().IndexOf(":") != -1)
                {
                    // Any colon left makes the result empty, so "Trojan:Win32/Foo" yields "".
                    newDetectedName = "";
                }
            }
            return newDetectedName;
        }

        /// <summary>
        /// Counts exact occurrences of one character; a null source throws.
        /// </summary>
        public static int stringCount(string src, char find)
        {
            int count = 0;
            foreach (var c in src)
            {
                if (c == find) count++;
            }
            return count;
        }

        /// <summary>
        /// Appends a timestamped line to the main log at cGlobal.FILE_PATH; any failure goes to the
        /// Windows event log instead, under the source "LogController_WriteToFile". Nothing is
        /// thrown back to the caller.
        /// </summary>
        public void WriteToFile(string msg)
        {
            try
            {
                // CreateNew only runs when the file is missing, so an existing log is never
                // truncated; if the file appears between the check and CreateNew, the throw sends
                // the message to the event log instead.
                if (!File.Exists(cGlobal.FILE_PATH))
                {
                    FileStream fs = new FileStream(cGlobal.FILE_PATH, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter writer = new StreamWriter(cGlobal.FILE_PATH, true);
                // The format uses a 12-hour clock with AM/PM, and "m" leaves the minute unpadded,
                // so 2:07 PM shows as "02:7:..." with the seconds after it.
                writer.WriteLine(String.Format("[{0}]:{1}", DateTime.Now.ToString("dd-MM-yyyy hh:m:ss tt"), msg));
                writer.Close();
                writer.Dispose();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry("LogController_WriteToFile", "Error:" + ex.ToString());
            }
        }

        /// <summary>
        /// Writes to the separate rule-match log at cGlobal.YARA_LOG_FILE_PATH, timestamped to the
        /// minute.
        /// </summary>
        public void WriteToYARAFile(string msg)
        {
            try
            {
                if (!File.Exists(cGlobal.YARA_LOG_FILE_PATH))
                {
                    FileStream fs = new FileStream(cGlobal.YARA_LOG_FILE_PATH, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter writer = new StreamWriter(cGlobal.YARA_LOG_FILE_PATH, true);
                msg = String.Format("[{0}]:{1}", DateTime.Now.ToString("dd-MM-yyyy hh:mm"), msg);
                // Each "|" becomes a line break, so "rule1|rule2" writes two lines, and only the
                // first carries the timestamp.
                msg = msg.Replace("|", Environment.NewLine);
                writer.WriteLine(msg);
                writer.Close();
                writer.Dispose();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Error:" + ex.ToString());
            }
        }

        /// <summary>
        /// Static copy of the main-log writer for code that has no CUtils instance; unlike the
        /// instance version, its timestamp stops at minutes, and failures go to the event log under
        /// the product name.
        /// </summary>
        public static void WriteStaticToFile(string msg)
        {
            try
            {
                if (!File.Exists(cGlobal.FILE_PATH))
                {
                    FileStream fs = new FileStream(cGlobal.FILE_PATH, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter writer = new StreamWriter(cGlobal.FILE_PATH, true);
                writer.WriteLine(String.Format("[{0}]:{1}", DateTime.Now.ToString("dd-MM-yyyy hh:mm"), msg));
                writer.Close();
                writer.Dispose();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Error:" + ex.ToString());
            }
        }

        /// <summary>
        /// Appends msg as a whole line to the given path, with no timestamp.
        /// </summary>
        public void WriteToFile(string msg, string ExcelPath)
        {
            WriteToFile(msg, ExcelPath, true, true);
        }

        /// <summary>
        /// Writes msg raw to any path; Append false truncates an existing file, and bWriteLine
        /// decides whether a line break follows the text.
        /// </summary>
        public void WriteToFile(string msg, string ExcelPath, bool bWriteLine, bool Append)
        {
            try
            {
                if (!File.Exists(ExcelPath))
                {
                    FileStream fs = new FileStream(ExcelPath, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter writer = new StreamWriter(ExcelPath, Append);
                if (bWriteLine)
                {
                    writer.WriteLine(msg);
                }
                else
                {
                    writer.Write(msg);
                }
                writer.Close();
                writer.Dispose();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Error:" + ex.ToString());
            }
        }

        /// <summary>
        /// Same as the overload above with a caller-chosen encoding for the StreamWriter.
        /// </summary>
        public void WriteToFile(string msg, string ExcelPath, bool bWriteLine, bool Append, Encoding oEncoding)
        {
            try
            {
                if (!File.Exists(ExcelPath))
                {
                    FileStream fs = new FileStream(ExcelPath, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter writer = new StreamWriter(ExcelPath, Append, oEncoding);
                if (bWriteLine)
                {
                    writer.WriteLine(msg);
                }
                else
                {
                    writer.Write(msg);
                }
                writer.Close();
                writer.Dispose();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Error:" + ex.ToString());
            }
        }

        /// <summary>
        /// Returns the whole file lower-cased; failures log and give an empty string, so a missing
        /// file and an empty file look the same to callers.
        /// </summary>
        public string ReadFromFile(string sFileName)
        {
            string sFileContents = string.Empty;
            try
            {
                StreamReader oReader = new StreamReader(sFileName);

                sFileContents = oReader.ReadToEnd().ToLower();
                oReader.Close();
                oReader.Dispose();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}] [READ FILE FAILED] {1} {2}", this, sFileName, ex.Message));
            }

            return sFileContents;

        }

        /// <summary>
        /// Reads a file as bytes, optionally starting at offset 78 instead of 0; returns null on
        /// any failure after logging.
        /// </summary>
        public byte[] ReadFromFileAsBinary(string sFileName, bool SkipFirstLineIfFileExists)
        {
            byte[] fContents = null;
            try
            {
                FileStream fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
                BinaryReader oReader = new BinaryReader(fs);
                if (SkipFirstLineIfFileExists)
                {
                    // A file shorter than 78 bytes makes the length below negative, the array
                    // allocation throws, and null is returned; a file of exactly 78 bytes gives an
                    // empty array.
                    fs.Position = 78;
                }
                fContents = new byte[fs.Length - fs.Position];
                oReader.Read(fContents, 0, fContents.Length);
                oReader.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}] [READ FILE AS BIANRY FAILED] {1} {2}", this, sFileName, ex.Message));
            }

            return fContents;
        }

        /// <summary>
        /// Appends raw bytes to the file, creating it when missing; BinaryWriter.Write(byte[]) adds
        /// no length prefix, and the UTF-8 encoding only matters for char or string writes.
        /// bWriteLine is not read.
        /// </summary>
        public void WriteToRegFile(byte[] msg, string ExcelPath, bool bWriteLine)
        {
            try
            {
                FileStream fs = null;
                if (File.Exists(ExcelPath))
                {
                    fs = File.Open(ExcelPath, FileMode.Open, FileAccess.Write);
                    // Seeking to the end makes the open an append; FileMode.Open keeps the
                    // existing contents.
                    fs.Position = fs.Length;
                }
                else
                {
                    fs = File.Open(ExcelPath, FileMode.Create, FileAccess.Write);
                }
                BinaryWriter writer = new BinaryWriter(fs, System.Text.UTF8Encoding.UTF8);
                writer.Write(msg);
                writer.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}] [WRITE TO REG FAILED] {1} {2}", this, ExcelPath, ex.Message));
            }
        }

        /// <summary>
        /// Appends a string through BinaryWriter, which writes a 7-bit-encoded length prefix before
        /// the UTF-8 bytes, so "abc" lands as the byte 3 followed by a, b and c rather than as
        /// plain text.
        /// </summary>
        public void WriteToRegFile(string msg, string ExcelPath, bool bWriteLine)
        {
            try
            {
                FileStream fs = null;
                if (File.Exists(ExcelPath))
                {
                    fs = File.Open(ExcelPath, FileMode.Open, FileAccess.Write);
                    fs.Position = fs.Length;
                }
                else
                {
                    fs = File.Open(ExcelPath, FileMode.Create, FileAccess.Write);
                }
                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(Convert.ToString(msg));
                writer.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}] [WRITE TO REG FAILED] {1} {2}", this, ExcelPath, ex.ToString()));
            }
        }

        /// <summary>
        /// Starts a process hidden and, only when WaitForExit is true, blocks until it ends and
        /// returns its exit code; otherwise 0 comes back at once and the Process object stays
        /// undisposed. Start failures are not caught and reach the caller.
        /// </summary>
        public int ExecuteProcess(string sProcName, string ProcArgs, bool shellExecute, bool CreateNoWindow, bool WaitForExit)
        {
            int nExitCode = 0;

            // Create new instance.
            Process process = new Process();
            // The file name is one value already; Mono's shell execute finds no file under a
            // name that callers quoted.
            process.StartInfo.FileName = sProcName.Trim('"');
            process.StartInfo.Arguments = ProcArgs;
            process.StartInfo.UseShellExecute = shellExecute;
            process.StartInfo.CreateNoWindow = CreateNoWindow;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.RedirectStandardOutput = false;
            process.StartInfo.ErrorDialog = false;

            // Start process.
            process.Start();

            // The exit code is only known after waiting, so non-waiting calls cannot tell success
            // from failure.
            if (WaitForExit)
            {
                process.WaitForExit();

                // Test process.
                nExitCode = process.ExitCode;

                // Process is now dead.
                // Remove all references from the object.
                process.Close();
                process.Dispose();
                process = null;
            }
            return nExitCode;
        }

        /// <summary>
        /// Maps a full hive name, in any case, to its base key; abbreviations such as "HKLM" and
        /// any unknown text fall to HKEY_USERS. A null argument throws on ToLower.
        /// </summary>
        public RegistryKey GetRegistryHive(string sRegistryHive)
        {
            sRegistryHive = sRegistryHive.ToLower();
            RegistryKey key = null;
            if (sRegistryHive == "hkey_classes_root")
            {
                key = Microsoft.Win32.Registry.ClassesRoot;
            }
            else if (sRegistryHive == "hkey_current_user")
            {
                key = Microsoft.Win32.Registry.CurrentUser;
            }
            else if (sRegistryHive == "hkey_local_machine")
            {
                key = Microsoft.Win32.Registry.LocalMachine;
            }
            else if (sRegistryHive == "hkey_current_config")
            {
                key = Microsoft.Win32.Registry.CurrentConfig;
            }
            else if (sRegistryHive == "hkey_users")
            {
                key = Microsoft.Win32.Registry.Users;
            }
            else
            {
                // Same result as the hkey_users branch, so an unrecognised name is not reported to
                // the caller.
                key = Microsoft.Win32.Registry.Users;
            }

            return key;
        }

        /// <summary>
        /// Reads the assembly attribute; if the attribute is absent the lookup returns null and
        /// reading Company throws, as do the product and version getters below.
        /// </summary>
        public string GetCompanyName()
        {
            return ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), true)).Company;
        }

        public string GetProductName()
        {
            return ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute), true)).Product;
        }

        public string GetShortProductName()
        {
            // AppSettings returns null for a missing key and Convert.ToString of a string returns
            // it unchanged, so a missing setting yields null, not "".
            return Convert.ToString(ConfigurationManager.AppSettings["ShortProductName"]);
        }

        public string GetApplicationVersion()
        {
            return ((AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute), true)).Version;
        }

        public string GetUpdateUrl()
        {
            return Convert.ToString(ConfigurationManager.AppSettings["ProductUpdateServerUrl"]);
        }

        /// <summary>
        /// Reads update server URLs from AppSettings. For all servers, keys ProductUpdateServerUrl1
        /// to ProductUpdateServerUrlN are read, with N from TotalUpdateServerUrl; N = 3 reads Url1,
        /// Url2 and Url3. A missing total gives 0 and an empty list, and a non-numeric one throws
        /// before the loop, so the list is again empty.
        /// </summary>
        public List<string> GetUpdateUrlCollection(cEnums.eCheckForUpdateType oCheckForUpdateType)
        {
            List<string> lstUrlCollection = new List<string>();
            try
            {
                switch (oCheckForUpdateType)
                {
                    case cEnums.eCheckForUpdateType.Check_All_Servers:
                        int TotalUrl = Convert.ToInt32(ConfigurationManager.AppSettings["TotalUpdateServerUrl"]);
                        for (int n = 1; n <= TotalUrl; n++)
                        {
                            lstUrlCollection.Add(Convert.ToString(ConfigurationManager.AppSettings["ProductUpdateServerUrl" + n]));
                        }
                        break;
                    case cEnums.eCheckForUpdateType.Check_Primary_Server:
                        // "ProductUpdateServerUrl" + 1 concatenates to the key
                        // "ProductUpdateServerUrl1"; the alternate server uses key 2. Any other
                        // enum value leaves the list empty.
                        lstUrlCollection.Add(Convert.ToString(ConfigurationManager.AppSettings["ProductUpdateServerUrl" + 1]));
                        break;
                    case cEnums.eCheckForUpdateType.Check_Alternate_Server_1:
                        lstUrlCollection.Add(Convert.ToString(ConfigurationManager.AppSettings["ProductUpdateServerUrl" + 2]));
                        break;
                }


            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}][GET URL COLLECTION FAILED] {1}", this, ex.Message));
            }

            return lstUrlCollection;
        }

        /// <summary>
        /// Classifies a URL as primary when it equals the first configured URL, and as Alternate_1
        /// for any other position, including not found (-1).
        /// </summary>
        public cEnums.eCheckForUpdateType GetUrlServerType(string sUrl)
        {
            cEnums.eCheckForUpdateType upType = cEnums.eCheckForUpdateType.Check_Primary_Server;
            try
            {
                // Only the configured URLs are lower-cased, so sUrl must already be lower-case to
                // match; a missing configured key puts null in the list, x.ToLower() throws, and
                // the default Primary is returned after logging.
                if (GetUpdateUrlCollection(cEnums.eCheckForUpdateType.Check_All_Servers).FindIndex(x => x.ToLower() == sUrl) == 0)
                {
                    upType = cEnums.eCheckForUpdateType.Check_Primary_Server;
                }
                else
                {
                    upType = cEnums.eCheckForUpdateType.Check_Alternate_Server_1;
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}][GET URL COLLECTION FAILED] {1}", this, ex.Message));
            }

            return upType;
        }

        public string GetUpdateParamsBasic()
        {
            return Convert.ToString(ConfigurationManager.AppSettings["UpdateParameterBasic"]);
        }

        public string GetUpdateParamsBasic(string m_ApplicationId, string m_ProductName, uint m_CurrentUpdateVersion)
        {

            // The template's {0} receives the product name, {1} the application id and {2} the
            // version, which is not the parameter order of this method.
            return string.Format(Convert.ToString(ConfigurationManager.AppSettings["UpdateParameterBasic"]), m_ProductName, m_ApplicationId, m_CurrentUpdateVersion);
        }

        public string GetUpdateParamsAdvanced()
        {
            return Convert.ToString(ConfigurationManager.AppSettings["UpdateParameterAdvanced"]);
        }

        /// <summary>
        /// Directory of the assembly holding this code, which is not always the directory of the
        /// process executable.
        /// </summary>
        public static string GetApplicationExecutablePath()
        {
            string m_AppPath = Assembly.GetExecutingAssembly().Location;
            m_AppPath = Path.GetDirectoryName(m_AppPath);
            return m_AppPath;
        }

        /// <summary>
        /// Roaming per-user AppData, then company name, then application folder, created when
        /// missing; exceptions propagate to the caller.
        /// </summary>
        public string getAppDataApplicationPath()
        {
            string m_BaseAppDataApplicationPath = string.Empty;
            try
            {
                m_BaseAppDataApplicationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine(cGlobal.GetCompanyName(), cGlobal.DATABASE_DIR_APP_NAME));
                if (!Directory.Exists(m_BaseAppDataApplicationPath))
                {
                    Directory.CreateDirectory(m_BaseAppDataApplicationPath);
                }
            }
            catch (TypeInitializationException)
            {
                throw;
            }

            return m_BaseAppDataApplicationPath;
        }

        /// <summary>
        /// Extraction root under the user's temp folder with a fixed name, created on every call
        /// when missing; GetTempExtPathWithRandID builds below it and ClearTempDir deletes it.
        /// </summary>
        public string getTempExtractionPath()
        {
            string m_BaseAppDataApplicationPath = Path.Combine(Path.GetTempPath(), "xaft21r112");
            if (!Directory.Exists(m_BaseAppDataApplicationPath))
            {
                Directory.CreateDirectory(m_BaseAppDataApplicationPath);
            }
            return m_BaseAppDataApplicationPath;
        }

        /// <summary>
        /// Machine-wide CommonApplicationData counterpart of getAppDataApplicationPath; the
        /// database, update and stylesheet paths build on it.
        /// </summary>
        public string getCommonAppDataApplicationPath()
        {
            string m_BaseAppDataApplicationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine(cGlobal.GetCompanyName(), cGlobal.DATABASE_DIR_APP_NAME));
            if (!Directory.Exists(m_BaseAppDataApplicationPath))
            {
                Directory.CreateDirectory(m_BaseAppDataApplicationPath);
            }
            return m_BaseAppDataApplicationPath;
        }

        /// <summary>
        /// Builds the same per-user ApplicationData path as getAppDataApplicationPath, not the
        /// CommonApplicationData one.
        /// </summary>
        public string getCommonAppDataPath()
        {
            string m_BaseAppDataApplicationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine(cGlobal.GetCompanyName(), cGlobal.DATABASE_DIR_APP_NAME));
            if (!Directory.Exists(m_BaseAppDataApplicationPath))
            {
                Directory.CreateDirectory(m_BaseAppDataApplicationPath);
            }
            return m_BaseAppDataApplicationPath;
        }

        public string getUserAppDataLogPath()
        {
            // Calls getAppDataApplicationPath first, so both the base and the log folder are
            // created when missing.
            string m_BaseAppDataLogApplicationPath = Path.Combine(getAppDataApplicationPath(), cGlobal.LOG_FOLDERNAME);
            if (!Directory.Exists(m_BaseAppDataLogApplicationPath))
            {
                Directory.CreateDirectory(m_BaseAppDataLogApplicationPath);
            }

            return m_BaseAppDataLogApplicationPath;
        }

        public string getAppDataTempPath()
        {
            // Temp subfolder of the per-user data folder, separate from the system-temp extraction
            // root of getTempExtractionPath.
            string m_BaseAppDataLogApplicationPath = Path.Combine(getAppDataApplicationPath(), cGlobal.TEMP_FOLDERNAME);
            if (!Directory.Exists(m_BaseAppDataLogApplicationPath))
            {
                Directory.CreateDirectory(m_BaseAppDataLogApplicationPath);
            }

            return m_BaseAppDataLogApplicationPath;
        }

        public string GetDatabasePath()
        {
            // Database folder under the machine-wide data folder, so all users share one database
            // location.
            string m_BaseDatabaseApplicationPath = Path.Combine(getCommonAppDataApplicationPath(), cGlobal.DATABASE_FOLDERNAME);
            if (!Directory.Exists(m_BaseDatabaseApplicationPath))
            {
                Directory.CreateDirectory(m_BaseDatabaseApplicationPath);
            }

            return m_BaseDatabaseApplicationPath;
        }

        public string GetUpdatePath()
        {
            // Update folder beside the database folder under the machine-wide data folder.
            string m_UpdatePath = Path.Combine(getCommonAppDataApplicationPath(), cGlobal.UPDATE_FOLDERNAME);
            if (!Directory.Exists(m_UpdatePath))
            {
                Directory.CreateDirectory(m_UpdatePath);
            }

            return m_UpdatePath;
        }

        /// <summary>
        /// Program Files folder joined with DATABASE_DIR_APP_NAME followed directly, with no
        /// separator, by a fixed relative executable path.
        /// </summary>
        public string GetASPStandAlonePath()
        {
            return System.IO.Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), cGlobal.DATABASE_DIR_APP_NAME + @"Let's Fix-it\pcekiller-chg\patch-forsylatra\ASP_Patch_1.5.exe");
        }

        /// <summary>
        /// Kills every process with the fixed image name, only when the executable exists, then
        /// always sleeps 200 ms; errors appear in a message box rather than the log.
        /// </summary>
        public void KillASPifExists()
        {
            try
            {
                if (File.Exists(GetASPStandAlonePath()))
                {
                    // All is used as a loop: the lambda always returns true, so every process is
                    // visited; a Kill that throws stops the rest and reaches the catch.
                    Process.GetProcessesByName("ASP_Patch_1.5").All(x => { x.Kill(); return true; });
                }
                Thread.Sleep(200);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:" + ex.Message);
            }
        }

        public void LaunchASPifExists()
        {
            LaunchASPifExists(string.Empty);
        }

        /// <summary>
        /// Starts the executable through the shell with a window, without waiting, and only when
        /// the file exists.
        /// </summary>
        public void LaunchASPifExists(string sParams)
        {
            if (File.Exists(GetASPStandAlonePath()))
            {
                ExecuteProcess(GetASPStandAlonePath(), sParams, true, false, false);
            }
        }

        /// <summary>
        /// Tests for a fixed executable under Program Files; any failure while building the path
        /// logs and gives false.
        /// </summary>
        public bool DoesASOExists()
        {
            try
            {
                return File.Exists(System.IO.Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"Let's" + "\x020" + @"Fix-it\game-complete-ways\go_ptc_frame.exe"));
            }
            catch (Exception ex)
            {
                WriteToFile("[ASO CHECK FAILED] " + ex.Message);
                return false;
            }
        }

        public bool ShowASOOffer()
        {
            // True only for a registered copy with 8 to 367 days left; 7 and 368 are both
            // excluded.
            return (cGlobal.cRegDetails.DaysLeft > 7 && cGlobal.cRegDetails.DaysLeft < 368 && cGlobal.cRegDetails.IsRegistered);
        }

        #region COmmon FUNCTIONS

        /// <summary>
        /// Names a subfolder of the extraction root after a non-negative random int, for example
        /// ...\123456789. The non-short-circuit &amp; always evaluates Directory.Exists, and an
        /// already existing folder is simply returned and shared.
        /// </summary>
        public string GetTempExtPathWithRandID(bool CreateIfNotExists)
        {
            string sTempExtractPath = Path.Combine(getTempExtractionPath(), oRandom.Next().ToString());
            if ((!Directory.Exists(sTempExtractPath)) & CreateIfNotExists)
            {
                Directory.CreateDirectory(sTempExtractPath);
            }

            return sTempExtractPath;
        }

        /// <summary>
        /// Inverts every bit of each UTF-16 character, so 'A' (0x0041) becomes 0xFFBE; running it
        /// again restores the input, so the same method decodes. A null value throws.
        /// </summary>
        public string EncryptString(string Value)
        {
            StringBuilder e = new StringBuilder(1024);
            char[] cValue = Value.ToCharArray();
            for (int n = 0; n < cValue.Length; n++)
            {
                e.Append((char)(~cValue[n]));
            }
            return e.ToString();
        }

        /// <summary>
        /// Applies the same per-character inversion as EncryptString, with no ANSI-specific
        /// handling.
        /// </summary>
        public string EncryptAnsiString(string Value)
        {
            return EncryptString(Value);
        }

        /// <summary>
        /// Compares two signature values; texts are compared without regard to case.
        /// </summary>
        public bool CompareGenericValueType<T>(T oValue, T oOther)
        {
            // When the first value is a string, the second is read with as string, so a non-string
            // second value compares as null and gives false; two null strings compare equal.
            return (oValue is string) ? string.Equals(oValue as string, oOther as string, StringComparison.OrdinalIgnoreCase) : EqualityComparer<T>.Default.Equals(oValue, oOther);
        }

        /// <summary>
        /// Turns "a,b" lists into a regex alternation: entries starting with "." get a backslash so
        /// the dot is literal, and others get ".*" in front; ".exe,setup" gives "\.exe|.*setup". No
        /// other characters are escaped and nothing is anchored.
        /// </summary>
        public string ConvertListToRegexPattern(string sCommaList)
        {
            string retValue = string.Empty;
            string[] sPatternArr = Regex.Split(sCommaList, ",");
            // Entries are not trimmed, so ".exe, .dll" yields ".* .dll" for the second; an empty
            // input splits to one empty entry and gives ".*", which matches every name.
            for (int n = 0; n < sPatternArr.Length; n++)
            {
                if (sPatternArr[n].StartsWith("."))
                {
                    retValue += "\\" + sPatternArr[n] + "|";
                }
                else
                {
                    retValue += ".*" + sPatternArr[n] + "|";
                }
            }

            if (retValue.EndsWith("|"))
            {
                // Removes only the trailing separator added after the last entry.
                retValue = retValue.Remove(retValue.LastIndexOf("|"), 1);
            }

            return retValue;
        }

        /// <summary>
        /// Wraps each item as a self-closing element with one attribute; [1, 2] with "R", "E", "v"
        /// gives &lt;R&gt;&lt;E v="1"/&gt;&lt;E v="2"/&gt;&lt;/R&gt;. Values go in as their
        /// ToString text verbatim, and a null item throws.
        /// </summary>
        public string ConvertToXMLAttributes<T>(List<T> args, string rootName, string elemName, string attribName)
        {
            StringBuilder retValue = new StringBuilder();
            retValue.Append("<" + rootName + ">");
            foreach (var arg in args)
            {
                object dArg = arg;
                retValue.Append("<" + elemName + " " + attribName + "=\"" + dArg.ToString() + "\"/>");
            }
            retValue.Append("</" + rootName + ">");

            return retValue.ToString();
        }

        public string EncodeSpywareName(string sSpywareName)
        {
            // The second substitution is tried only when this call returns -1; any other return
            // value ends the method with the name as rewritten through ref.
            if (cWin32APIs.Replace(sSpywareName, ".virus", "|", ref sSpywareName, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return sSpywareName;
            }
            cWin32APIs.Replace(sSpywareName, ".com.vbs", "&", ref sSpywareName, StringComparison.OrdinalIgnoreCase);

            return sSpywareName;
        }

        /// <summary>
        /// Uses different token pairs from EncodeSpywareName, so it does not undo that method's
        /// changes.
        /// </summary>
        public string DecodeSpywareName(string sSpywareName)
        {
            if (cWin32APIs.Replace(sSpywareName, "--UPDATE", ":update", ref sSpywareName, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return sSpywareName;
            }
            cWin32APIs.Replace(sSpywareName, "--HP", "/homepage", ref sSpywareName, StringComparison.OrdinalIgnoreCase);

            return sSpywareName;
        }

        public void KillProcessSystemItem(cFoundItems oFoundItem)
        {
            try
            {
                // Takes the text after the last backslash and drops the last extension, so
                // "C:\x\foo.bar.exe" gives "foo.bar"; GetProcessesByName expects names without
                // ".exe".
                string sProcessName = oFoundItem.Value_1.Substring(oFoundItem.Value_1.LastIndexOf(@"\") + 1);
                string sActualProcessName = sProcessName;
                if (sProcessName.LastIndexOf(".") != -1)
                {
                    sActualProcessName = sProcessName.Substring(0, sProcessName.LastIndexOf("."));
                }
                Process[] ProcessCollection = Process.GetProcessesByName(sActualProcessName);
                foreach (Process p in ProcessCollection)
                {
                    try
                    {
                        // CloseMainWindow only posts a close request, and Kill follows at once, so
                        // each process ends in the forced way; each one costs about 400 ms of
                        // sleeps.
                        p.CloseMainWindow();
                        p.Kill();
                        Thread.Sleep(200);
                        p.Dispose();
                        Thread.Sleep(200);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one process is logged and the loop moves to the next.
                        WriteToFile(String.Format("[KILL PROCESS FAILED] {0} {1}", sActualProcessName, ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile("[KIll PROCESSES FAILED] " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the file existed and was deleted; a missing file gives false
        /// without a log line.
        /// </summary>
        public bool DeleteFileSystemItem(string sFilePath)
        {
            bool retValue = false;
            try
            {
                if (File.Exists(sFilePath))
                {
                    // File.Delete fails on read-only files, so attributes are reset to Normal
                    // first.
                    File.SetAttributes(sFilePath, FileAttributes.Normal);
                    File.Delete(sFilePath);
                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                WriteToFile("[DeleteFileSystemItem Failed]:" + ex.Message);
            }

            return retValue;
        }

        /// <summary>
        /// Splits a ';' list and returns true only when every entry exists as a folder or file,
        /// stopping at the first missing one. CustomPathList still returns every entry, with those
        /// checked so far adjusted, and an empty input gives one empty entry, which fails.
        /// </summary>
        public bool ValidatePath(string m_CustomFilePath, out string[] CustomPathList)
        {
            bool disableRedirection = false;
            CustomPathList = m_CustomFilePath.Split(';');
            for (int n = 0; n < CustomPathList.Length; n++)
            {
                if (CustomPathList[n].EndsWith(@"\*\"))
                {
                    // An entry ending in "\*\" gets one more backslash.
                    CustomPathList[n] = CustomPathList[n] + @"\";
                }

                string sWin64System32 = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();
                // StartsWith is case-sensitive against the lower-cased System32 path, so only
                // lower-case entries turn off WOW64 redirection, the step that lets a 32-bit
                // process see the real System32.
                if (CustomPathList[n].StartsWith(sWin64System32))
                {
                    disableRedirection = cWin32APIs.DisableWin64FsRedirection();
                }

                // IsFolder returns false for a path that does not exist, so a missing folder is
                // reported through the File.Exists test.
                bool bExists = IsFolder(CustomPathList[n]) == true ? Directory.Exists(CustomPathList[n]) : File.Exists(CustomPathList[n]);

                sWin64System32 = null;
                // Redirection is turned back on before a missing entry ends the check.
                if (disableRedirection)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }
                if (!bExists)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// File-only form of the list check: true only when every ';' entry exists as a file, false
        /// at the first missing one.
        /// </summary>
        public bool ValidateFilePath(string m_CustomFilePath, out string[] CustomPathList)
        {
            bool disableRedirection = false;
            CustomPathList = m_CustomFilePath.Split(';');
            for (int n = 0; n < CustomPathList.Length; n++)
            {
                string sWin64System32 = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();
                if (CustomPathList[n].StartsWith(sWin64System32))
                {
                    disableRedirection = cWin32APIs.DisableWin64FsRedirection();
                }

                if (CustomPathList[n].EndsWith(@"\*"))
                {
                    // An entry ending in "\*" becomes "...\*.*", for example "c:\dir\*" gives
                    // "c:\dir\*.*".
                    CustomPathList[n] = CustomPathList[n] + @".*";
                }

                bool bExists = File.Exists(CustomPathList[n]);

                sWin64System32 = null;
                // Redirection is turned back on before a missing entry ends the check.
                if (disableRedirection)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }
                if (!bExists)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Filters the array in place down to entries that exist as folders or files; returns false
        /// only on an exception, which leaves the ref array unchanged.
        /// </summary>
        public bool ValidatePath(ref string[] CustomPathList)
        {
            try
            {
                bool disableRedirection = false;
                List<string> oCommonStringArr = CustomPathList.ToList<string>();
                // Walking from the end keeps removals from shifting the entries still to visit.
                for (int n = oCommonStringArr.Count - 1; n >= 0; n--)
                {
                    if (oCommonStringArr[n].EndsWith(@"\"))
                    {
                        // An entry ending in "\" becomes "...\.*", and that changed form is what
                        // stays in the result.
                        oCommonStringArr[n] = oCommonStringArr[n] + ".*";
                    }
                    string sWin64System32 = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();
                    if (oCommonStringArr[n].StartsWith(sWin64System32))
                    {
                        disableRedirection = cWin32APIs.DisableWin64FsRedirection();
                    }

                    if (IsFolder(oCommonStringArr[n]) == true)
                    {
                        if (!Directory.Exists(oCommonStringArr[n]))
                        {
                            // Remove deletes the first equal string, which for duplicates can be
                            // an earlier copy, but the remaining contents are the same.
                            oCommonStringArr.Remove(oCommonStringArr[n]);
                            continue;
                        }
                    }
                    else
                    {
                        if (!File.Exists(oCommonStringArr[n]))
                        {
                            oCommonStringArr.Remove(oCommonStringArr[n]);
                        }
                    }

                    sWin64System32 = null;
                }

                CustomPathList = oCommonStringArr.ToArray();
                // Redirection is re-enabled once after the loop, so it stays off for every later
                // entry once any System32 entry turned it off.
                if (disableRedirection)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteToFile(@"[VALIDATE PATH EXISTS METHOD]" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// nType 1 checks a file and nType 0 a folder; any other value gives false. With
        /// CreateIfNotExists a missing item is created, and a failure logs and gives false.
        /// </summary>
        public bool ValidatePath(string m_CustomFilePath, bool CreateIfNotExists, int nType)
        {
            bool Exists_DoesNotExistsOrCreated = false;
            try
            {
                if (nType == 1)
                {
                    Exists_DoesNotExistsOrCreated = File.Exists(m_CustomFilePath);
                    if (!Exists_DoesNotExistsOrCreated)
                    {
                        if (CreateIfNotExists)
                        {
                            if (!m_CustomFilePath.Contains(".*"))
                            {
                                // A path without ".*" gets "\.*" appended, so the folder taken
                                // below is the whole given path: "c:\data\log" gives the folder
                                // "c:\data\log".
                                m_CustomFilePath += @"\.*";
                            }
                            string m_CustomFolderPath = m_CustomFilePath.Substring(0, m_CustomFilePath.LastIndexOf(@"\"));
                            if (!Directory.Exists(m_CustomFolderPath))
                            {
                                Directory.CreateDirectory(m_CustomFolderPath);
                            }
                            File.Create(m_CustomFilePath).Close();
                            Exists_DoesNotExistsOrCreated = true;
                        }
                    }
                }
                if (nType == 0)
                {
                    Exists_DoesNotExistsOrCreated = Directory.Exists(m_CustomFilePath);
                    if (!Exists_DoesNotExistsOrCreated)
                    {
                        if (CreateIfNotExists)
                        {
                            Directory.CreateDirectory(m_CustomFilePath);
                            Exists_DoesNotExistsOrCreated = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[{0}] [GET CUSTOM OR OS FILE PATH EXISTS] [INCORRECT OR NO READ WRITE ACCESS] {1}", m_CustomFilePath, ex.Message));
                Exists_DoesNotExistsOrCreated = false;
            }

            return Exists_DoesNotExistsOrCreated;
        }

        /// <summary>
        /// Appends fixed names and paths to the caller's list with no duplicate check, so calling
        /// it twice adds everything twice; a null list throws on the first Add, which is logged.
        /// </summary>
        public void FillDefaultExclusionFileList(ref List<string> oLsFileList)
        {
            try
            {
                //Manual Exclusion
                oLsFileList.Add("dhclient-script");
                oLsFileList.Add("hosts.");
                oLsFileList.Add("hosts");
                oLsFileList.Add("\\TEMP\\".ToLower());
                oLsFileList.Add("cookies");
                oLsFileList.Add("Local Settings".ToLower());
                oLsFileList.Add("$Recycle.Bin".ToLower());
                oLsFileList.Add("$Recycle.Bin".ToLower() + @"\S-1-5-21-3746213565-435725146-1639849366-1003");
                oLsFileList.Add("hashes.dat");
                oLsFileList.Add("crypto_catalog.dat");
                oLsFileList.Add("desktop.ini");
                oLsFileList.Add(@"Application Data\Microsoft\Crypto\RSA\S-1-5-18\f686aace6942fb7f7ceb231212eef4a4_30f573ae-116c-4e1f-a623-ef7a63c0ea89");
                oLsFileList.Add(@"Application Data\Microsoft\Crypto\RSA\S-1-5-21-3746213565-435725146-1639849366-1003\c03fc52e4b0548e60d5775bf37a0bc92_30f573ae-116c-4e1f-a623-ef7a63c0ea89");
                oLsFileList.Add(cGlobal.YARA_LOG_FILE_PATH);
                oLsFileList.Add(cGlobal.FILE_PATH);
                oLsFileList.Add(Path.Combine(cGlobal.GetApplicationPath(),"AppManager.exe").ToLower());
                oLsFileList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_NETHOOD), @"appProducte.lnk").ToLower());
                oLsFileList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_NETHOOD), @"AppProduct trial.lnk").ToLower());
            }
            catch (Exception ex)
            {
                WriteToFile("[FILL EXCLUDED FILE LIST FAILED]" + ex.Message);
            }
        }

        /// <summary>
        /// Adds the computer caption from WMI plus the application, data, network-neighbourhood and
        /// Recent folders, all lower-cased; a null list is replaced by a new one. Nothing is
        /// caught, so WMI or folder failures reach the caller.
        /// </summary>
        public void FillDefaultExclusionDirectoryList(ref List<string> oLsDirList)
        {
            if (oLsDirList == null)
            {
                oLsDirList = new List<string>();
            }
            string sMachineName = Environment.MachineName;

            // The machine name is formatted into the WQL filter, matching the local
            // Win32_ComputerSystem instance.
            SelectQuery selectQuery = new SelectQuery("Win32_ComputerSystem", string.Format("Name='{0}'", sMachineName));
            ManagementScope managementScope = new ManagementScope(@"\\.\ROOT\CIMV2");
            managementScope.Connect();
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(managementScope, selectQuery);
            foreach (ManagementObject managementObject in managementObjectSearcher.Get())
            {
                oLsDirList.Add(managementObject["Caption"].ToString().ToLower());
            }

            //Add Essential Directories
            oLsDirList.Add(getAppDataApplicationPath().ToLower());
            oLsDirList.Add(getCommonAppDataApplicationPath().ToLower());
            oLsDirList.Add(GetApplicationExecutablePath().ToLower());
            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_NETHOOD).ToLower());
            oLsDirList.Add(String.Format(@"{0}\{1}", Environment.GetEnvironmentVariable("USERPROFILE"), @"Application Data\Microsoft\Windows\Recent").ToLower());
        }

        /// <summary>
        /// Adds the System, profile and Program Files folders, plus the CommonProgramFiles(x86)
        /// value on 64-bit; when that variable is missing, a null entry is added.
        /// </summary>
        public void FillDefaultQuickScanDirectoryList(ref List<string> oLsDirList)
        {
            if (oLsDirList == null)
            {
                oLsDirList = new List<string>();
            }

            //Add Essential Directories
            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM));
            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROFILE));
            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES));
            if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
            {
                oLsDirList.Add(Environment.GetEnvironmentVariable("CommonProgramFiles(x86)"));
            }
        }

        /// <summary>
        /// Returns root names such as "C:\" for ready fixed, network and removable drives formatted
        /// as NTFS or any FAT variant; optical and RAM drives are left out.
        /// </summary>
        public string[] GetSystemDrives()
        {
            List<string> DrivesList = new List<string>();
            foreach (var d in System.IO.DriveInfo.GetDrives())
            {
                if (d.DriveType == DriveType.Fixed || d.DriveType == DriveType.Network  || d.DriveType == DriveType.Removable)
                {
                    try
                    {
                        if (d.IsReady)
                        {
                            // Contains("FAT") takes FAT, FAT32 and exFAT alike.
                            if (d.DriveFormat == "NTFS" || d.DriveFormat.Contains("FAT"))
                            {
                                DrivesList.Add(d.Name);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A drive whose state cannot be read is skipped rather than ending the
                        // listing.
                        continue;
                    }
                }
            }

            return DrivesList.ToArray();
        }

        /// <summary>
        /// Sets a public property by case-insensitive name, re-invoking itself on the UI thread
        /// through the synchronous Invoke when called from another thread. An unknown name changes
        /// nothing, and a wrong value type is logged.
        /// </summary>
        public void SetControlPropertyValue(System.Windows.Forms.Control oControl, string propName, object propValue)
        {
            try
            {
                if (oControl.InvokeRequired)
                {
                    oControl.Invoke(new Action<System.Windows.Forms.Control, string, object>(SetControlPropertyValue), new object[] { oControl, propName, propValue });
                }
                else
                {
                    Type t = oControl.GetType();
                    PropertyInfo[] props = t.GetProperties();
                    foreach (PropertyInfo p in props)
                    {
                        if (p.Name.ToUpper() == propName.ToUpper())
                        {
                            p.SetValue(oControl, propValue, null);
                            // DoEvents pumps pending messages so the change is painted while the
                            // caller keeps the UI thread busy.
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("[{0}][SET PROPERTY VALUE] Control:{1} {2}", this, oControl.Name, ex.Message));
            }
        }

        public Dictionary<string, string> GetRegistryExtWithValue(string sPattern, RegistryKey oRegistryHive, string sSubKey)
        {
            // An empty value name makes GetValue return each subkey's default value.
            return this.GetRegistryExtWithValue(sPattern, oRegistryHive, sSubKey, string.Empty, string.Empty);
        }

        /// <summary>
        /// Under the shared lock, lists the subkeys of sSubKey whose lower-cased names start with
        /// the lower-cased pattern, and maps each to ValueNameToAdd read either from the subkey
        /// itself or from its SubKeyInExtension child. For pattern ".ex", subkeys ".exe", ".EXT"
        /// and ".txt" give keys ".exe" and ".ext".
        /// </summary>
        public Dictionary<string, string> GetRegistryExtWithValue(string sPattern, RegistryKey oRegistryHive, string sSubKey, string ValueNameToAdd, string SubKeyInExtension)
        {
            lock (oLockObject)
            {
                RegistryKey oHive = oRegistryHive;
                HashSet<string> ValueNames = null;
                Dictionary<string, string> retSubKeyValueCollection = null;
                try
                {
                    if (!string.IsNullOrEmpty(sSubKey))
                    {
                        if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                        {
                            // On 64-bit Windows the key is opened through RegistryOperation with
                            // the KEY_WOW64_64KEY view, so a 32-bit process reads the 64-bit
                            // registry.
                            oHive = RegistryOperation._openSubKey(oRegistryHive, sSubKey, false, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        }
                        else
                        {
                            oHive = oRegistryHive.OpenSubKey(sSubKey);
                        }
                    }
                    // When the subkey cannot be opened it is created, so the result is then empty
                    // instead of null.
                    if (oHive == null)
                    {
                        oHive = oRegistryHive.CreateSubKey(sSubKey);
                    }
                    string[] SubKeys = oHive.GetSubKeyNames();
                    if (SubKeys == null)
                    {
                        MessageBox.Show("Could not find the EXT registry:" + sSubKey + "\\" + ValueNameToAdd + "|" + SubKeyInExtension);
                        return new Dictionary<string, string>();
                    }
                    SubKeys = SubKeys.Select(x => x.ToLower()).ToArray();
                    // Names are lower-cased before the HashSet, so subkeys differing only in case
                    // collapse to one entry.
                    ValueNames = new HashSet<string>(SubKeys.Where(oItem => oItem.StartsWith(sPattern.ToLower())).ToList());
                    retSubKeyValueCollection = new Dictionary<string, string>();

                    if (string.IsNullOrEmpty(SubKeyInExtension))
                    {
                        foreach (var SubKeyKeyName in ValueNames)
                        {
                            try
                            {
                                // A subkey that fails to open or read is logged and left out, and
                                // the other entries are still returned.
                                retSubKeyValueCollection.Add(SubKeyKeyName, Convert.ToString(oHive.OpenSubKey(SubKeyKeyName).GetValue(ValueNameToAdd)));
                            }
                            catch (Exception ex)
                            {
                                WriteToFile(string.Format("[GET REGISTRY EXT WITH VALUE] ValueName:{0}:{1} ValueNameToAdd:{2}", SubKeyKeyName, ex.Message, ValueNameToAdd));
                            }
                        }
                    }
                    else
                    {
                        foreach (var SubKeyKeyName in ValueNames)
                        {
                            try
                            {
                                string sSubKeyValue = string.Empty;
                                if (oHive.OpenSubKey(string.Format(@"{0}\{1}", SubKeyKeyName, SubKeyInExtension)) != null)
                                {
                                    sSubKeyValue = Convert.ToString(oHive.OpenSubKey(string.Format(@"{0}\{1}", SubKeyKeyName, SubKeyInExtension)).GetValue(ValueNameToAdd));
                                }
                                // When the nested key is missing, the entry is still added with an
                                // empty value.
                                retSubKeyValueCollection.Add(SubKeyKeyName, sSubKeyValue);
                                sSubKeyValue = null;
                            }
                            catch (Exception ex)
                            {
                                WriteToFile(string.Format("[GET REGISTRY EXT WITH VALUE] SubKeyName:{0}:{1} ", SubKeyInExtension, ex.Message));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WriteToFile(string.Format("[GET REGISTRY EXT WITH VALUE] Pattern:{0} RegHive:{1} SubKey:{2} VName:{3} SubKey:{4} {5}", sPattern, oRegistryHive, sSubKey, ValueNameToAdd, SubKeyInExtension, ex.ToString()));
                }
                finally
                {
                    // When sSubKey is empty, oHive is the caller's key, and it is closed here.
                    if (oHive != null)
                    {
                        oHive.Close();
                    }
                    if (ValueNames != null)
                    {
                        ValueNames = null;
                    }
                }

                // Null when the failure came before the dictionary was created.
                return retSubKeyValueCollection;
            }
        }

        /// <summary>
        /// Pulls URL-like tokens out of a registry value into a one-entry dictionary keyed by
        /// sExtKey; a failure leaves it empty. Each token is a scheme with "://" or an alphanumeric
        /// run, then [=alnum]+, then [.alnum]+, so tokens are at least three characters.
        /// </summary>
        public Dictionary<string, List<string>> MatchRegistryForHomePage(string sExtKey, string sValue)
        {
            Dictionary<string, List<string>> oRetCollection = new Dictionary<string, List<string>>();
            try
            {
                MatchCollection oMatches = Regex.Matches(sValue, @"([a-zA-Z]+://|[a-zA-Z0-9]+)([=a-zA-Z0-9]+)([.a-zA-Z0-9]+)");
                List<string> oMatchValues = new List<string>();
                foreach (object oMatchObj in oMatches)
                {
                    GroupCollection groups = ((Match)oMatchObj).Groups;
                    oMatchValues.Add(groups[0].Value);
                }
                oRetCollection.Add(sExtKey, oMatchValues);
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[{0}] [MATCH HOME PAGE METHOD] {1}", this, ex.Message));
            }

            return oRetCollection;
        }

        /// <summary>
        /// Returns subkey names starting with the pattern, case-sensitively and in their stored
        /// case, unlike GetRegistryExtWithValue. Nothing is caught, so a missing subkey leaves
        /// oHive null and throws at GetSubKeyNames.
        /// </summary>
        public List<string> GetRegistryExt(string sPattern, RegistryKey oRegistryHive, string sSubKey)
        {
            RegistryKey oHive = oRegistryHive;
            if (!string.IsNullOrEmpty(sSubKey))
            {
                oHive = oRegistryHive.OpenSubKey(sSubKey);
            }
            String[] SubKeys = oHive.GetSubKeyNames();
            var SubKeysList = new List<string>(SubKeys.Length);
            SubKeysList.AddRange(SubKeys);
            SubKeysList.RemoveAll(item => !item.StartsWith(sPattern)); //Filter
            SubKeys = null;
            // With an empty sSubKey this closes the caller's key.
            oHive.Close();

            return SubKeysList;
        }

        public bool IsEmailAddressValid(string sEmailAddress)
        {
            string pattern = @"^[-a-zA-Z0-9][-.a-zA-Z0-9]{0,62}@(?:[a-zA-Z0-9]" +
                  @"(?:[-a-zA-Z0-9]{0,62}[a-zA-Z0-9])?\.)+[a-zA-Z](?:[-a-zA-Z0-9]{0,6}[a-zA-Z0-9])?$";

            return Regex.IsMatch(sEmailAddress, pattern);
        }

        public bool VerifyKeyFromClibBoard(string sClipBoardData)
        {
            // Four word runs joined by hyphens, unanchored, so "key: AB12-CD34-EF56-GH78 thanks"
            // passes; \w also takes underscores and non-Latin letters.
            string pattern = @"(\w)+-(\w)+-(\w)+-(\w)+";
            return Regex.IsMatch(sClipBoardData, pattern);
        }

        public List<string> FindKeysFromClibBoard(string sClipBoardData)
        {
            List<string> oRetValues = new List<string>();
            try
            {
                // Non-overlapping matches, so "A-B-C-D-E" yields only "A-B-C-D".
                MatchCollection oMatches = Regex.Matches(sClipBoardData, @"(\w)+-(\w)+-(\w)+-(\w)+");
                foreach (Match oMatchObj in oMatches)
                {
                    oRetValues.Add(oMatchObj.Groups[0].Value);
                }
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[REGEX VERIFY REG KEY FAILED] {0}", ex.Message));
            }

            return oRetValues;
        }

        /// <summary>
        /// Passes type as the Win32Shutdown flags to every Win32_OperatingSystem instance; a
        /// non-zero return becomes a Win32Exception that is logged, not rethrown.
        /// </summary>
        public void SystemShutDown(int type)
        {
            try
            {
                if (type == 6
                    || type == 2
                    || type == 4)
                {
                    // For flag values 2, 4 and 6 a startup cleaning entry is registered before the
                    // system call; other values skip it.
                    cGlobal.oScanSettings.AddInStartupListForClean();
                }

                ManagementClass manager = new ManagementClass("Win32_OperatingSystem");
                // Without enabled privileges WMI refuses the shutdown call, because shutting down
                // needs a privilege the caller must turn on.
                manager.Scope.Options.EnablePrivileges = true;
                foreach (ManagementObject mybject in manager.GetInstances())
                {
                    ManagementBaseObject param = mybject.GetMethodParameters("Win32Shutdown");
                    param["Flags"] = type;
                    param["Reserved"] = 0;
                    int retVal = Convert.ToInt32(mybject.InvokeMethod("Win32Shutdown", param, null)["ReturnValue"]);
                    if (retVal != 0)
                    {
                        throw new Win32Exception(retVal);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[FORCE SYSTEM SHUTDOWN FAILED] {0}", ex.Message));
            }
        }

        public string GetThreatLevelString(cEnums.eThreatLevel oThreatLevel)
        {
            // Gives the enum member name; a value with no defined member gives its digits.
            return oThreatLevel.ToString();
        }

        /// <summary>
        /// Strips a leading run of three backslashes or a "\??\" prefix and reports whether one was
        /// removed; "\??\C:\x.exe" becomes "C:\x.exe" and returns true. The length checks leave a
        /// bare prefix unchanged with false.
        /// </summary>
        private static bool CheckAndRemovePrependedKey(ref string key)
        {
            key.ToUpper();
            if (key.StartsWith("\\\\\\") && (key.Length > 3))
            {
                key = key.Substring(3);
                return true;
            }
            if (key.StartsWith("\\??\\") && (key.Length > 4))
            {
                key = key.Substring(4);
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Writes the final report XML: a stylesheet instruction, integrity messages, machine and
        /// vendor details, then one FileDetail per scan log holding that log's root element with
        /// categories and threat levels replaced by display text. Returns true only when every step
        /// finished.
        /// </summary>
        public bool GenerateFinalLogXML(ref List<cLastScanLogDetails> DtLogFileName, string sFileToSave)
        {
            bool bRetValue = false;
            try
            {
                // Reads the cached property, so the DNS and ARP lookups run at most once per
                // successful read.
                string m_GetSystemInfo = GetSystemInfo;
                string m_RegKeyStatus = cGlobal.cRegDetails.Key;
                StringBuilder xmlDetails = new StringBuilder();
                XmlTextWriter xmlWriter = new XmlTextWriter(sFileToSave, System.Text.Encoding.UTF8);
                xmlWriter.WriteStartDocument(true);  //<?xml version="1.0" encoding="utf-8" standalone="yes"?>
                string sStyleSheetPath = Path.Combine(getCommonAppDataApplicationPath(), "FinalReportStyle.xsl");
                // The href is the absolute local path of FinalReportStyle.xsl in the machine-wide
                // data folder.
                xmlWriter.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + sStyleSheetPath + "\"");
                xmlWriter.WriteStartElement("ReportXML");  //Root Element ReportXML - START 
                //CHeck Integrity
                xmlWriter.WriteStartElement("IntegrityChecks");
                xmlWriter.WriteElementString("ExcludeFilesCheck", cResourceManager.LoadString("CommonLogMessages_ExcludeFileChanged"));
                xmlWriter.WriteElementString("ExcludeDirCheck", cResourceManager.LoadString("CommonLogMessages_ExcludeDirectoryChanged"));
                xmlWriter.WriteElementString("ExitCodeCheck", cResourceManager.LoadString("ExitCodes_ExeCodeNot"));
                xmlWriter.WriteElementString("MemoryDataCheck", cResourceManager.LoadString("CommonLogMessages_MemoryDataNot"));
                xmlWriter.WriteElementString("JSCodeCheck", cResourceManager.LoadString("CommonLogMessages_JavascriptJs"));
                xmlWriter.WriteElementString("VBSCodeCheck", cResourceManager.LoadString("CommonLogMessages_VBSCodeNot"));
                xmlWriter.WriteElementString("PSCodeCheck", cResourceManager.LoadString("CommonLogMessages_PowerShellScriptNot"));
                xmlWriter.WriteElementString("Text", "");
                xmlWriter.WriteEndElement();

                // The latest scan's elapsed time, scanned count and found count fill the
                // TestMachine section.
                cLastScanLogDetails m_LastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();
                xmlWriter.WriteStartElement("TestMachine");
                xmlWriter.WriteElementString("ScanTime", DateTime.Now.ToString());
                xmlWriter.WriteElementString("RegistrationKey", m_RegKeyStatus);
                xmlWriter.WriteElementString("Registered", (!cGlobal.cRegDetails.IsRegistered).ToString());
                xmlWriter.WriteElementString("MachineID", m_GetSystemInfo);
                xmlWriter.WriteElementString("ScanType", cGlobal.oScanParams.ScanType.ToString());
                xmlWriter.WriteElementString("OperatingSystem", String.Format("{0} - {1} - {2}", OSInfo.Name, (cWin32APIs.GetPlatform() == cEnums.Platform.X64 ? "64bit" : "32bit"), Environment.OSVersion.VersionString));
                xmlWriter.WriteElementString("DatabaseVersion", cGlobal.DATABASE_VERSION.ToString());
                xmlWriter.WriteElementString("ExaminationTime", m_LastScan.TimeElapsed);
                xmlWriter.WriteElementString("ApprovedItems", m_LastScan.ObjectScanned.ToString());
                xmlWriter.WriteElementString("UnApprovedItems", m_LastScan.FoundItem.ToString());
                xmlWriter.WriteElementString("CountryCode", CultureInfo.CurrentCulture.EnglishName);
                xmlWriter.WriteElementString("Version", cGlobal.GetApplicationVersion());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Vendor");
                xmlWriter.WriteElementString("CompanyName", cGlobal.GetCompanyName());
                xmlWriter.WriteElementString("ProductName", cGlobal.GetProductNameFromDesc() + " - " + cGlobal.GetApplicationVersion());
                xmlWriter.WriteElementString("Copyright", cGlobal.GetCopyrightDetails());
                xmlWriter.WriteEndElement();

                foreach (cLastScanLogDetails oLog in DtLogFileName)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(oLog.LogPath);
                    foreach (XmlNode x in doc.GetElementsByTagName("Category"))
                    {
                        try
                        {
                            // Each dictionary value is a pair whose Key is the display text; an
                            // unknown category throws KeyNotFoundException, is logged, and the
                            // node keeps its text.
                            var kv = cGlobal.dCategoryStrings[x.InnerXml];
                            x.InnerXml = kv.Key;
                        }
                        catch (Exception ex)
                        {
                            WriteToFile(String.Format("[{0}][CATEGORY STRING] {1}", ToString(), ex.Message));
                            continue;
                        }
                    }
                    foreach (XmlNode x in doc.GetElementsByTagName("ThreatLevel"))
                    {
                        try
                        {
                            // Enum.Parse accepts a member name or its number as text, so "3"
                            // becomes the name of member 3; text that parses to neither is logged
                            // and left.
                            x.InnerXml = GetThreatLevelString((cEnums.eThreatLevel)Enum.Parse(typeof(cEnums.eThreatLevel), x.InnerXml));
                        }
                        catch (Exception ex)
                        {
                            WriteToFile(String.Format("[{0}][THREAT LEVEL STRING] {1}", ToString(), ex.Message));
                            continue;
                        }
                    }
                    // OuterXml of the root leaves out the loaded file's XML declaration, so the
                    // text can be embedded mid-document.
                    string sXSLTData = doc.DocumentElement.OuterXml;
                    doc = null;
                    xmlWriter.WriteStartElement("FileDetail");
                    // Attributes must be written before WriteRaw, since they attach to the open
                    // start element only until content follows.
                    xmlWriter.WriteAttributeString("ScanTime", oLog.LastScanDate);
                    xmlWriter.WriteAttributeString("DatabaseVersion", oLog.DbVersion.ToString());
                    xmlWriter.WriteAttributeString("ObjectScanned", oLog.ObjectScanned.ToString());
                    xmlWriter.WriteAttributeString("TimeTaken", oLog.TimeElapsed);
                    // WriteRaw copies the markup without escaping, so each log's elements become
                    // children of FileDetail.
                    xmlWriter.WriteRaw(sXSLTData);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
                xmlWriter.Close();
                xmlWriter = null;
                bRetValue = true;
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[{0}][GENERATE FINAL XML] {1}", ToString(), ex.Message));
            }

            return bRetValue;
        }

        /// <summary>
        /// Runs the stylesheet over the XML and returns the HTML path, or null after logging on
        /// failure.
        /// </summary>
        public string TransformXML(string sXMLLogFilePath, string sXMLStylesheet, string sDestHTMLPath = "")
        {
            try
            {
                if (string.IsNullOrEmpty(sDestHTMLPath))
                {
                    // With no destination, the output sits beside the input with an .html
                    // extension: "C:\logs\r.xml" gives "C:\logs\r.html".
                    sDestHTMLPath = Path.ChangeExtension(sXMLLogFilePath,"html");
                }

                //Create an XSLT transformer and load the stylesheet.
                XmlUrlResolver lResolver = new XmlUrlResolver();
                // The resolver carries the current user's credentials for the stylesheet load and
                // for resolving document references during the transform.
                lResolver.Credentials = System.Net.CredentialCache.DefaultCredentials;
                XslTransform xslt = new XslTransform();
                xslt.Load(sXMLStylesheet, lResolver);

                //Transform the XML data and output it in HTML.
                xslt.Transform(sXMLLogFilePath, sDestHTMLPath, lResolver);
                return sDestHTMLPath;
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[{0}][TRANSFORM XML FAILED] {1}", this, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Deletes each subfolder of the extraction root separately, logging failures per folder,
        /// then removes the root itself.
        /// </summary>
        public void ClearTempDir()
        {
            try
            {
                // getTempExtractionPath recreates the root when it is missing, so the Exists test
                // below always sees a folder.
                string m_TempDir = getTempExtractionPath();
                if (Directory.Exists(m_TempDir))
                {
                    Directory.GetDirectories(m_TempDir).ToList<string>().ForEach(x => { try { Directory.Delete(x, true); } catch (Exception ex) { WriteToFile(String.Format("[{0}][CLEAR TEMP DIRECTORY METHOD] {1}", this, ex.Message)); } });
                    // If a subfolder could not be removed, this recursive delete usually fails too
                    // and only the outer log line records it.
                    Directory.Delete(m_TempDir, true);
                }
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[{0}][CLEAR TEMP DIRECTORY METHOD] {1}", this, ex.Message));
            }
        }

        public bool IsWindows8OrAbove()
        {
            // Version 6.2 or later counts as Windows 8 or newer; without a compatibility manifest,
            // later Windows versions also report 6.2 here.
            return Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2);
        }

        public bool IsWindowsXP()
        {
            //Window XP Version 2600
            return Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1;
        }

        /// <summary>
        /// Any failure, including a path that does not exist, counts as not a folder.
        /// </summary>
        public bool IsFolder(string path)
        {
            try
            {
                FileAttributes attributes = File.GetAttributes(path);
                return (attributes & FileAttributes.Directory) == FileAttributes.Directory;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds candidate browser cookie and cache folders under LocalApplicationData: fixed
        /// package paths, then three suffixes under each numbered subfolder of "AC". Paths are
        /// added whether or not they exist.
        /// </summary>
        public List<string> Get_EDGE_CookiePath()
        {
            List<string> lstEDGECookiesPath = null;
            try
            {
                lstEDGECookiesPath = new List<string>();
                string sCookiesPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                lstEDGECookiesPath.Add(Path.Combine(sCookiesPath, @"Packages\Microsoft.MicrosoftEdge_8wekyb3d8bbwe\AC"));
                lstEDGECookiesPath.Add(Path.Combine(sCookiesPath, @"Packages\Microsoft.SkypeApp_kzf8qxf38zg5c\LocalCache"));
                lstEDGECookiesPath.Add(Path.Combine(sCookiesPath, @"Microsoft\Windows\INetCache"));
                // The numbered folders are looked for under LocalApplicationData\AC.
                string sNumberpath = Path.Combine(sCookiesPath, @"AC");
                string[] sENDPathArr = { "#!001\\MicrosoftEdge\\Cookies", "#!001\\MicrosoftEdge\\Cache", "#!002\\Microsoft\\INetCookies" };
                Get_NumberPath_EDGE(sNumberpath, ref lstEDGECookiesPath, sENDPathArr);
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[{0}][GET EDGE COOKIEs PATH METHOD] {1}", this, ex.Message));
            }
            return lstEDGECookiesPath;
        }

        /// <summary>
        /// For each subfolder of sNumberpath whose text form does not start with "temp"
        /// (case-sensitive), adds one path per suffix; a missing folder is logged and adds nothing.
        /// </summary>
        private void Get_NumberPath_EDGE(string sNumberpath, ref List<string> lstEDGECookiesPath, string[] sENDPathArr)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(sNumberpath);
                foreach (DirectoryInfo subdi in di.GetDirectories().Where(x => !Convert.ToString(x).StartsWith("temp")))
                {
                    foreach (string sEND_PATH in sENDPathArr)
                    {
                        lstEDGECookiesPath.Add(Path.Combine(sNumberpath, String.Format("{0}\\{1}", subdi, sEND_PATH)));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile(String.Format("[{0}][GET NUMBER EDGE PATH METHOD] {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Check For Task Existance
        /// </summary>
        /// <param name="nTaskName"></param>
        /// <returns></returns>
        public bool IsTaskExists(string nTaskName)
        {
            bool RetValue = false;
            try
            {
                //GetTask will return null when the Task does not exist.
                if (new TaskService().GetTask(nTaskName) != null)
                {
                    RetValue = true;
                }
                else
                {
                    RetValue = false;
                }
            }
            catch (Exception ex)
            {
                RetValue = false;
                WriteToFile(string.Format("[{0}][IS TASK EXIST METHOD] {1}", this, ex.Message));
            }
            finally
            {
            }

            return RetValue;
        }

    }
}
