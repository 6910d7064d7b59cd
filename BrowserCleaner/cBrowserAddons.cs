/*
 * Holds plain data records for browser add-ons: cAddonDetailBrowsers links an add-on's name,
 * publisher and enumAddonType to a list of enumBrowser values, and the five cAddonDetail classes
 * with a browser suffix each carry the fields kept for one browser family. The classes have no
 * behaviour beyond get/set properties and a constructor, and none of them refers to another, so
 * any matching or copying between them is done by the caller. Each constructor leaves its text
 * fields as empty strings rather than null and sets AddonEnabled to true. Infected and MalwareName
 * appear in the five per-browser classes but not in cAddonDetailBrowsers.
 */
using System.Collections.Generic;


namespace BrowserCleaner
{
    /// <summary>
    /// Browser-neutral add-on record. Besides Name, Publisher, Type and AddonEnabled, it keeps the
    /// set of browsers the add-on belongs to in Browsers, so one record can stand for the same
    /// add-on found in several browsers.
    /// </summary>
    public class cAddonDetailBrowsers
    {

        #region "Properties"
        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_Publisher = string.Empty;
        public string Publisher
        {
            get { return m_Publisher; }
            set { m_Publisher = value; }
        }

        /// <summary>
        /// No initializer and not set by the constructor, so a new record holds the enum's zero
        /// value until a caller assigns Type; the same holds for Type in every class below.
        /// </summary>
        private enumAddonType m_Type;
        public enumAddonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// Starts as true, so a record counts as enabled unless a caller sets it false.
        /// </summary>
        private bool m_AddonEnabled = true;
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }

        /// <summary>
        /// The setter stores whatever list it is given, null included, and shares that list with
        /// the caller; it does not copy it. Code that reads Browsers after a set must allow for
        /// that.
        /// </summary>
        private List<enumBrowser> m_Browsers;
        public List<enumBrowser> Browsers
        {
            get { return m_Browsers; }
            set { m_Browsers = value; }
        }
        #endregion "Properties"

        //constructor
        public cAddonDetailBrowsers()
        {
            // Each instance gets its own empty list, so a caller can call Browsers.Add straight
            // after construction without a null check, and records never share one list unless the
            // setter is used to make them.
            m_Browsers = new List<enumBrowser>();
        }

    }


    /// <summary>
    /// Per-browser add-on record with identity fields (Name, Id, Path, Description, Publisher,
    /// Version), several state values held as text, install and update dates as text, and the scan
    /// result pair Infected and MalwareName.
    /// </summary>
    public class cAddonDetailFF
    {
        #region "Properties"
        /// <summary>
        /// Not set by the constructor, so Infected starts at eScanStatus's zero value until the
        /// scan result is written here.
        /// </summary>
        private eScanStatus m_Infected;
        public eScanStatus Infected
        {
            get { return m_Infected; }
            set { m_Infected = value; }
        }

        /// <summary>
        /// Empty until a caller records a malware name; an empty string, not null, is the starting
        /// value.
        /// </summary>
        private string m_MalwareName = string.Empty;
        public string MalwareName
        {
            get { return m_MalwareName; }
            set { m_MalwareName = value; }
        }

        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_Id = string.Empty;
        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        private string m_Path = string.Empty;
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        private string m_Description = string.Empty;
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        private string m_Publisher = string.Empty;
        public string Publisher
        {
            get { return m_Publisher; }
            set { m_Publisher = value; }
        }

        private enumAddonType m_Type;
        public enumAddonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// From here to m_UpdateDate the backing fields are public, so a caller can write either
        /// m_Version or Version; both reach the same storage and no check runs either way.
        /// </summary>
        public string m_Version = string.Empty;
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
        /// Visible, Active, UserDisabled, AppDisabled and PendingUninstall are strings, not bools,
        /// so each holds whatever text the caller supplies and stays empty when that value was
        /// never set; nothing here parses or checks it.
        /// </summary>
        public string m_Visible = string.Empty;
        public string Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        public string m_Active = string.Empty;
        public string Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }

        public string m_UserDisabled = string.Empty;
        public string UserDisabled
        {
            get { return m_UserDisabled; }
            set { m_UserDisabled = value; }
        }

        public string m_AppDisabled = string.Empty;
        public string AppDisabled
        {
            get { return m_AppDisabled; }
            set { m_AppDisabled = value; }
        }

        public string m_PendingUninstall = string.Empty;
        public string PendingUninstall
        {
            get { return m_PendingUninstall; }
            set { m_PendingUninstall = value; }
        }

        /// <summary>
        /// InstallDate and UpdateDate are plain strings as well; the class does no date parsing or
        /// formatting.
        /// </summary>
        public string m_InstallDate = string.Empty;
        public string InstallDate
        {
            get { return m_InstallDate; }
            set { m_InstallDate = value; }
        }

        public string m_UpdateDate = string.Empty;
        public string UpdateDate
        {
            get { return m_UpdateDate; }
            set { m_UpdateDate = value; }
        }

        /// <summary>
        /// This bool is kept apart from the text flags above; no code in this class sets it from
        /// Active, UserDisabled or AppDisabled, so a caller must keep them in step if it needs to.
        /// </summary>
        private bool m_AddonEnabled = true;
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion "Properties"

        //constructor
        public cAddonDetailFF()
        {
            // The constructor writes the same start values that the field initializers have
            // already set, so every text field is empty and AddonEnabled is true after
            // construction. It does not set Infected or Type.
            m_Name = string.Empty;
            m_Id = string.Empty;
            m_Path = string.Empty;
            m_Publisher = string.Empty;
            m_Version = string.Empty;
            m_Visible = string.Empty;
            m_Active = string.Empty;
            m_UserDisabled = string.Empty;
            m_AppDisabled = string.Empty;
            m_PendingUninstall = string.Empty;
            m_InstallDate = string.Empty;
            m_UpdateDate = string.Empty;
            m_Description = string.Empty;
            m_AddonEnabled = true;
            m_MalwareName = string.Empty;
        }

    }

    /// <summary>
    /// Per-browser add-on record keyed by Key, with a second key in KeyOfExtension, a Path and a
    /// forward-slash form of that path, State, Version and InstallTime as text, and the Infected
    /// and MalwareName scan result.
    /// </summary>
    public class cAddonDetailGoogleChrome
    {
        #region "Properties"
        /// <summary>
        /// Not set by the constructor, so it starts as false for every new record.
        /// </summary>
        private bool m_PluginWithExtension;
        public bool PluginWithExtension
        {
            get { return m_PluginWithExtension; }
            set { m_PluginWithExtension = value; }
        }

        /// <summary>
        /// Unlike the other text fields this one has no initializer, so without the constructor
        /// line that sets it, it would start as null. Only a value the caller sets gets stored
        /// here; the class does not derive it from Path.
        /// </summary>
        private string m_PathWithForwardSlash;
        public string PathWithForwardSlash
        {
            get { return m_PathWithForwardSlash; }
            set { m_PathWithForwardSlash = value; }
        }

        /// <summary>
        /// Also has no initializer and is made empty only by the constructor. It is held apart from
        /// Key, and nothing here links the two.
        /// </summary>
        private string m_KeyOfExtension;
        public string KeyOfExtension
        {
            get { return m_KeyOfExtension; }
            set { m_KeyOfExtension = value; }
        }

        private eScanStatus m_Infected;
        public eScanStatus Infected
        {
            get { return m_Infected; }
            set { m_Infected = value; }
        }

        private string m_MalwareName = string.Empty;
        public string MalwareName
        {
            get { return m_MalwareName; }
            set { m_MalwareName = value; }
        }

        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_Key = string.Empty;
        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        private string m_Path = string.Empty;
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        private string m_Publisher = string.Empty;
        public string Publisher
        {
            get { return m_Publisher; }
            set { m_Publisher = value; }
        }

        private string m_Description = string.Empty;
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// State is free text with no fixed set of values in this class; it is empty until the
        /// caller assigns it.
        /// </summary>
        private string m_State = string.Empty;
        public string State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        private string m_Version = string.Empty;
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
        /// Kept as text, not as a date or number, so any conversion is the caller's job.
        /// </summary>
        private string m_InstallTime = string.Empty;
        public string InstallTime
        {
            get { return m_InstallTime; }
            set { m_InstallTime = value; }
        }

        private enumAddonType m_Type;
        public enumAddonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        private bool m_AddonEnabled = true;
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion "Properties"

        //constructor
        public cAddonDetailGoogleChrome()
        {
            // Each text field ends up empty and AddonEnabled true. PluginWithExtension, Infected
            // and Type keep their default values.
            m_Name = string.Empty;
            m_Key = string.Empty;
            m_Path = string.Empty;
            m_Description = string.Empty;
            m_State = string.Empty;
            m_Version = string.Empty;
            m_InstallTime = string.Empty;
            m_Publisher = string.Empty;
            m_AddonEnabled = true;
            // These two assignments are the only ones that change a start value here, since
            // m_PathWithForwardSlash and m_KeyOfExtension have no initializer; removing them would
            // leave both null on a new record.
            m_PathWithForwardSlash = string.Empty;
            m_KeyOfExtension = string.Empty;
            m_MalwareName = string.Empty;
        }

    }

    /// <summary>
    /// The smallest per-browser record: Id, Name, Path, Publisher, Type, AddonEnabled and the scan
    /// result pair. It has no version, state or description fields.
    /// </summary>
    public class cAddonDetailIE
    {
        #region "Properties"
        private eScanStatus m_Infected;
        public eScanStatus Infected
        {
            get { return m_Infected; }
            set { m_Infected = value; }
        }

        private string m_MalwareName = string.Empty;
        public string MalwareName
        {
            get { return m_MalwareName; }
            set { m_MalwareName = value; }
        }

        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_Id = string.Empty;
        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        private string m_Path = string.Empty;
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        private string m_Publisher = string.Empty;
        public string Publisher
        {
            get { return m_Publisher; }
            set { m_Publisher = value; }
        }

        private enumAddonType m_Type;
        public enumAddonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        private bool m_AddonEnabled = true;
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion "Properties"

        //constructor
        public cAddonDetailIE()
        {
            // Repeats the field initializers, so the text fields are empty and AddonEnabled is
            // true; Infected and Type are left at their default values.
            m_Name = string.Empty;
            m_Id = string.Empty;
            m_Path = string.Empty;
            m_Publisher = string.Empty;
            m_AddonEnabled = true;
            m_MalwareName = string.Empty;
        }

    }

    /// <summary>
    /// Per-browser add-on record with the same extra fields as cAddonDetailGoogleChrome
    /// (PluginWithExtension, PathWithForwardSlash, KeyOfExtension), plus a text Enabled flag next
    /// to the bool AddonEnabled.
    /// </summary>
    public class cAddonDetailOpera
    {
        #region "Properties"
        /// <summary>
        /// Starts as false, since the constructor does not assign it.
        /// </summary>
        private bool m_PluginWithExtension;
        public bool PluginWithExtension
        {
            get { return m_PluginWithExtension; }
            set { m_PluginWithExtension = value; }
        }

        /// <summary>
        /// No initializer here either; the constructor is what makes this and KeyOfExtension start
        /// as empty rather than null.
        /// </summary>
        private string m_PathWithForwardSlash;
        public string PathWithForwardSlash
        {
            get { return m_PathWithForwardSlash; }
            set { m_PathWithForwardSlash = value; }
        }

        private string m_KeyOfExtension;
        public string KeyOfExtension
        {
            get { return m_KeyOfExtension; }
            set { m_KeyOfExtension = value; }
        }

        private eScanStatus m_Infected;
        public eScanStatus Infected
        {
            get { return m_Infected; }
            set { m_Infected = value; }
        }

        private string m_MalwareName = string.Empty;
        public string MalwareName
        {
            get { return m_MalwareName; }
            set { m_MalwareName = value; }
        }

        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_Path = string.Empty;
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        private string m_Publisher = string.Empty;
        public string Publisher
        {
            get { return m_Publisher; }
            set { m_Publisher = value; }
        }

        private string m_Key = string.Empty;
        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        private enumAddonType m_Type;
        public enumAddonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        private string m_Description = string.Empty;
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// A string, set apart from the bool AddonEnabled below; the class does not convert one
        /// into the other, so the two can disagree unless the caller keeps them in line.
        /// </summary>
        private string m_Enabled = string.Empty;
        public string Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        private string m_Version = string.Empty;
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        private bool m_AddonEnabled = true;
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }

        /// <summary>
        /// Declared after AddonEnabled but set to empty like the other text fields; the order of
        /// declaration has no effect on its value.
        /// </summary>
        private string m_State = string.Empty;
        public string State
        {
            get { return m_State; }
            set { m_State = value; }
        }
        #endregion "Properties"

        //constructor
        public cAddonDetailOpera()
        {
            // After this runs every text field, PathWithForwardSlash and KeyOfExtension included,
            // is empty and AddonEnabled is true; PluginWithExtension, Infected and Type keep their
            // defaults.
            m_Name = string.Empty;
            m_State = string.Empty;
            m_Path = string.Empty;
            m_Publisher = string.Empty;
            m_Key = string.Empty;
            m_Description = string.Empty;
            m_Enabled = string.Empty;
            m_Version = string.Empty;
            m_AddonEnabled = true;
            m_PathWithForwardSlash = string.Empty;
            m_KeyOfExtension = string.Empty;
            m_MalwareName = string.Empty;
        }

    }

    /// <summary>
    /// Per-browser add-on record that keeps file-level details, ArchiveFileName and
    /// BundleDirectoryName, next to Path, with a text Enabled flag, Version, Description and the
    /// scan result pair.
    /// </summary>
    public class cAddonDetailSafari
    {
        #region "Properties"
        private eScanStatus m_Infected;
        public eScanStatus Infected
        {
            get { return m_Infected; }
            set { m_Infected = value; }
        }

        private string m_MalwareName = string.Empty;
        public string MalwareName
        {
            get { return m_MalwareName; }
            set { m_MalwareName = value; }
        }

        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// ArchiveFileName, BundleDirectoryName and Path are three separate strings; none is built
        /// from another in this class, so the caller fills each one.
        /// </summary>
        private string m_ArchiveFileName = string.Empty;
        public string ArchiveFileName
        {
            get { return m_ArchiveFileName; }
            set { m_ArchiveFileName = value; }
        }

        private string m_BundleDirectoryName = string.Empty;
        public string BundleDirectoryName
        {
            get { return m_BundleDirectoryName; }
            set { m_BundleDirectoryName = value; }
        }

        private string m_Publisher = string.Empty;
        public string Publisher
        {
            get { return m_Publisher; }
            set { m_Publisher = value; }
        }

        private enumAddonType m_Type;
        public enumAddonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        private string m_Description = string.Empty;
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// Free text like the Enabled field in cAddonDetailOpera, and just as unlinked to
        /// AddonEnabled.
        /// </summary>
        private string m_Enabled = string.Empty;
        public string Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        private string m_Version = string.Empty;
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        private string m_Path = string.Empty;
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        /// <summary>
        /// Starts as true, like every AddonEnabled in this file, whatever Enabled holds.
        /// </summary>
        private bool m_AddonEnabled = true;
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion "Properties"

        //constructor
        public cAddonDetailSafari()
        {
            // Sets the same start values as the field initializers: every text field empty and
            // AddonEnabled true, with Infected and Type left at their enum defaults.
            m_Name = string.Empty;
            m_ArchiveFileName = string.Empty;
            m_BundleDirectoryName = string.Empty;
            m_Publisher = string.Empty;
            m_Description = string.Empty;
            m_Enabled = string.Empty;
            m_Version = string.Empty;
            m_Path = string.Empty;
            m_AddonEnabled = true;
            m_MalwareName = string.Empty;
        }

    }
}
