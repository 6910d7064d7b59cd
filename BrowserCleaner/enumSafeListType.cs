namespace BrowserCleaner
{
    /// <summary>
    /// Which safe list an add-on was found in: none, the list of well-known add-ons by exact name,
    /// or the list of name patterns.
    /// </summary>
    public enum enumSafeListType
    {
        None = 0,
        Top50List = 1,
        Top50ListLike = 2
    }
}
