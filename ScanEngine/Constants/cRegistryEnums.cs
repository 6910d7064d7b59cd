namespace ScanEngine.Constants
{
    /// <summary>
    /// Names of the values under the product's registry key that change how the scan runs.
    /// </summary>
    public static class cRegistryEnums
    {
        /// <summary>
        /// "Yes" when the rule-set scan log of the previous run is to be deleted before a scan.
        /// </summary>
        public const string REG_YARA_LOG_FILE = "YaraLogFile";

        /// <summary>
        /// The default a registry read returns when the value is missing.
        /// </summary>
        public const string NAME = "";
    }
}
