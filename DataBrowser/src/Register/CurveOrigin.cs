namespace DataBrowser.Register
{
    /// <summary>
    /// Codes four origin treatments, from Ignore as 0 to Connect as 3.
    /// </summary>
    public enum CurveOrigin
    {
        Ignore = 0,
        Include = 1,
        Force = 2,
        Connect = 3
    };
}
