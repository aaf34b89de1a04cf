namespace DataBrowser.Register
{
    /// <summary>
    /// Codes seven calculation options, from UnkNoKnownCal as 0 to AllUseComp as 6.
    /// </summary>
    public enum UnkCompCalc
    {
        UnkNoKnownCal = 0,
        UnkFixedKnownCal = 1,
        UnkCompKnownCal = 2,
        UnkNotKnownComp = 3,
        UnkNotAndKnownFixed = 4,
        AllUseFixed = 5,
        AllUseComp = 6
    };
}
