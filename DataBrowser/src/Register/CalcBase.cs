/*
 * Codes the calculation base, with Area as 0 and Height as 1.
 */
namespace DataBrowser.Register
{
    public enum CalcBase
    {
        Area = 0,
        Height = 1
    };
}
