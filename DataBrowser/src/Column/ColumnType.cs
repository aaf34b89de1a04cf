/*
 * Fixes numeric codes zero to five for column value kinds, RowNumber first.
 */
namespace DataBrowser.Column
{
    public enum ColumnType
    {
        RowNumber = 0,
        Int = 1,
        String = 2,
        Double = 3,
        Bool = 4,
        DateTime = 5
    };
}
