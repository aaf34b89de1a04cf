/*
 * Named integer data type codes; the values skip from 4 to 12.
 */
namespace DataBrowser.Register
{
    public enum DataType
    {
        /// <summary>
        /// Zero, so an unassigned DataType defaults to UNK.
        /// </summary>
        UNK = 0,
        ABS = 1,
        INT = 2,
        TRANS = 3,
        FLUOR = 4,
        VOLT = 12,
        CURR = 13,
        POWER = 14,
    }
}
