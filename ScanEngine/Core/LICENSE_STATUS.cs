namespace ScanEngine.Core
{
    /// <summary>
    /// Licence states as the licensing helper reports them; the helper's status text is compared
    /// with these names, so they stay as written.
    /// </summary>
    public enum LICENSE_STATUS
    {
        ACTIVE,
        DISABLED,
        EXPIRED,
        FRAUD,
        TRIAL
    }
}
