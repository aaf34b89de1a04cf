namespace DataBrowser.Register
{
    /// <summary>
    /// ABS and INT share the value 1, so converting 1 back to a name cannot tell them apart.
    /// </summary>
    public enum DataType
    {
        UNK = 0,
        ABS = 1,
        INT = 1,
        TRANS = 3,
        FLUOR = 4,
        VOLT = 12,
        CURR = 13,
        POWER = 14,
    }
}
