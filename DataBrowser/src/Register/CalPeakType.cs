/*
 * Fixes numeric codes zero to four for calibration peak roles.
 */
namespace DataBrowser.Register
{
    public enum CalPeakType
    {
        MainPeak = 0,
        Qualifier = 1,
        IgnorePeak = 2,
        NewMainPeak = 3,
        NewPeakIgnore = 4
    };
}
