namespace ASP
{
    /// <summary>
    /// Tab numbers of the main window's page, as ShowScreen and the page's NavigateTabByURL take
    /// them.
    /// </summary>
    public enum eMenuIndex
    {
        Settings = 5
    }
}
