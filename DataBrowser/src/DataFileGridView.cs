/*
 * Names two grid views, Review and Export, numbered 0 and 1.
 */
namespace DataBrowser
{
    public enum DataFileGridView
    {
        Review,
        Export,
    }
}
