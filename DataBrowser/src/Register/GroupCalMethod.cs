namespace DataBrowser.Register
{
    /// <summary>
    /// Codes two group calibration settings, NoGrpCal as 0 and GrpCal as 1.
    /// </summary>
    public enum GroupCalMethod
    {
        NoGrpCal = 0,
        GrpCal = 1
    };
}
