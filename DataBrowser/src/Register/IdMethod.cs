namespace DataBrowser.Register
{
    /// <summary>
    /// Codes two identification methods, ClosestPeak as 0 and LargestPeak as 1.
    /// </summary>
    public enum IdMethod
    {
        ClosestPeak = 0,
        LargestPeak = 1
    };
}
