namespace ScanEngine.Core
{
    /// <summary>
    /// One row of the shield events table: a path a shield allowed or blocked.
    /// </summary>
    public class cShieldEventItem
    {
        public int EventID { get; set; }
        public string Path { get; set; }
        public int Allowed { get; set; }
        public cEnums.eShieldType ShieldType { get; set; }
    }
}
