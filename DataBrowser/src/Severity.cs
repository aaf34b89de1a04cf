namespace DataBrowser
{
    /// <summary>
    /// Ranks message severity from Debug as 0 up to Critical as 4.
    /// </summary>
    public enum Severity
    {
        Debug,
        Info,
        Warning,
        Error,
        Critical,
    }
}
