using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ScanEngine.Utils
{
    /// <summary>
    /// Wraps the kernel32 private-profile functions for the settings file in Path. Path must be set
    /// before any read or write; the parameterless constructor leaves it null.
    /// </summary>
    public class cIniFile
    {
        //Section max size, defined by retrieving a entire section
        public const int MaxSectionSize = 2097152;
        //Value max size, defined when retrieving one single value
        public const int MaxValueSize = 16384;

        public string path;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, IntPtr lpReturnedString, uint nSize, string lpFileName);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName);

        public string Path
        {
            //Path property
            get { return path; }
            set { path = value; }
        }
        //Constructor with a path
        public cIniFile(string INIPath)
        {
            path = INIPath;
        }
        //Constructo that needs the Path
        public cIniFile()
        {

        }

        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <param name="Section">Section name</param>
        /// <param name="Key">Key name</param>
        /// <param name="Value">Value Name</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        /// <param name="Section">Single session name</param>
        /// <param name="Key">Single Key Name</param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            // A missing key returns the "" default, so callers cannot tell a missing key from an
            // empty value. Surrounding whitespace is trimmed from the result.
            StringBuilder value = new StringBuilder(MaxValueSize);
            GetPrivateProfileString(Section, Key, "", value, MaxValueSize - 1, path);
            return value.ToString().Trim();
        }
        /// <summary>
        /// Reads all key names of a section
        /// </summary>
        /// <param name="sectionName"> [Section]</param>
        /// <returns>Key names</returns>
        public string[] IniReadSections(string sectionName)
        {
            int valLength = 0;
            string[] values = new string[0];

            // Any failure leaves values as the empty array.
            try
            {
                //Allocate max section space
                IntPtr pointer = Marshal.AllocCoTaskMem(cIniFile.MaxSectionSize * sizeof(char));
                try
                {
                    //Get section
                    valLength = GetPrivateProfileString(sectionName, null, null, pointer, Convert.ToUInt32(MaxSectionSize - 1), path);
                    //Convert to string array
                    values = ConvertNullSeperatedStringToStringArray(pointer, valLength);
                }
                finally
                {
                    //Frees the memory space
                    Marshal.FreeCoTaskMem(pointer);
                }
            }
            catch (Exception ex)
            {
            }

            return values;
        }
        //This is the reuntine that converts the null seperated string to string array.
        private static string[] ConvertNullSeperatedStringToStringArray(IntPtr ptr, int valLength)
        {
            string[] values;
            // Nothing there, return a completely 0 length list
            if (valLength == 0)
            {
                values = new string[0];
            }
            else
            {
                //From Text to String
                String sectionString = Marshal.PtrToStringUni(ptr, valLength - 1);
                //Split into string array;
                values = sectionString.Split('\0');
            }
            return values;
        }
        /// <summary>
        /// Returns a string array with all section names
        /// </summary>
        /// <returns></returns>
        public string[] GetSectionNames()
        {
            // Default array has no values
            string[] values = new string[0];
            // Number of cahracters copies to the return buffer
            int charLength;
            // Allocate memory
            IntPtr pointer = Marshal.AllocCoTaskMem(cIniFile.MaxSectionSize * sizeof(char));
            try
            {
                //Returns all Section names from the ini fle
                charLength = GetPrivateProfileSectionNames(pointer, MaxSectionSize, path);
                // Convert the buffer to array
                values = ConvertNullSeperatedStringToStringArray(pointer, charLength);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Release allocated memory
                Marshal.FreeCoTaskMem(pointer);
            }
            return values;
        }
        /// <summary>
        /// Returns a generic collection of all key-value pairs in a selected session
        /// </summary>
        /// <param name="sessionName"></param>
        /// <returns></returns>
        public List<KeyValuePair<string, string>> GetSectionValuesAsList(string sectionName)
        {
            List<KeyValuePair<string, string>> sectionCollection = new List<KeyValuePair<string, string>>(); ;
            string[] keyValuePairs = new string[0];
            //Check Section 
            try
            {
                // The outer catch handles this exception, so a null name returns an empty list.
                if (sectionName == null)
                {
                    throw new System.ArgumentNullException("sectionName");
                }
                // Allocate memory
                IntPtr pointer = Marshal.AllocCoTaskMem(cIniFile.MaxSectionSize * sizeof(char));
                try
                {
                    //Gets all session values
                    int charLength = GetPrivateProfileSection(sectionName, pointer, MaxSectionSize, path);
                    // Convert the buffer to array
                    keyValuePairs = ConvertNullSeperatedStringToStringArray(pointer, charLength);
                    // Memory is freed on both the normal path and the failure path. After a
                    // failure keyValuePairs stays empty.
                    Marshal.FreeCoTaskMem(pointer);
                }
                catch (Exception ex)
                {
                    Marshal.FreeCoTaskMem(pointer);
                }
                //Array length
                sectionCollection = new List<KeyValuePair<string, string>>(keyValuePairs.Length);
                //Builds a generic collection key-value and adds to the list
                for (int i = 0; i < keyValuePairs.Length; i++)
                {
                    //Searches for =
                    int lastRoute = keyValuePairs[i].IndexOf('=');
                    if (lastRoute != -1)
                    {
                        string key = keyValuePairs[i].Substring(0, lastRoute);
                        string value = keyValuePairs[i].Substring(lastRoute + 1, keyValuePairs[i].Length - lastRoute - 1);
                        //Starts with
                        if (value.StartsWith("\""))
                        {
                            value = value.Substring(1);
                        }
                        if (value.EndsWith("\""))
                        {
                            value = value.Substring(0, value.Length - 1);
                        }
                        //Adds to the collection
                        sectionCollection.Add(new KeyValuePair<string, string>(key, value));
                    }
                    else
                    {
                        // A line without '=' is kept as a key with an empty value.
                        string key = keyValuePairs[i];
                        string value = "";
                        sectionCollection.Add(new KeyValuePair<string, string>(key, value));
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return sectionCollection;
        }
        /// <summary>
        /// Returns a generic collection of all key-value pairs in a selected session with no duplicates
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetSectionValues(string sectionName)
        {
            List<KeyValuePair<string, string>> sectionValues = this.GetSectionValuesAsList(sectionName);
            Dictionary<string, string> sectionCollection = new Dictionary<string, string>(sectionValues.Count);
            //For each key-value pair in the list
            foreach (KeyValuePair<string, string> kvPair in sectionValues)
            {
                // When a key repeats, the first occurrence wins. Keys are compared
                // case-sensitively.
                if (!sectionCollection.ContainsKey(kvPair.Key))
                {
                    sectionCollection.Add(kvPair.Key, kvPair.Value);
                }
            }
            return sectionCollection;
        }
        /// <summary>
        /// Returns a list of all section keys, with no values, will capture duplicates
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public List<string> GetSectionKeys(string sectionName)
        {
            List<string> sectionKeysValues = new List<string>();
            List<KeyValuePair<string, string>> sectionValues = this.GetSectionValuesAsList(sectionName);
            // The dictionary only tracks keys already seen, so each key is listed once, in file
            // order. Comparison is case-sensitive.
            Dictionary<string, string> sectionCollection = new Dictionary<string, string>(sectionValues.Count);
            //For each key-value pair in the list
            foreach (KeyValuePair<string, string> kvPair in sectionValues)
            {
                if (!sectionCollection.ContainsKey(kvPair.Key))
                {
                    sectionCollection.Add(kvPair.Key, kvPair.Value);
                    sectionKeysValues.Add(kvPair.Key);
                }
            }
            sectionCollection.Clear();
            return sectionKeysValues;
        }
    }
}
