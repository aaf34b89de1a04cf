/*
 * Names five column sections, each tagged with a Description attribute whose text is a readable
 * label, such as "Correlated Peaks" for Peak.
 */
using System.ComponentModel;

namespace DataBrowser.Column
{
    public enum ColumnSection
    {
        [Description("Sample")]
        Sample,

        [Description("Compounds")]
        Compound,
        
        [Description("Compound Groups")]
        CompoundGroup,

        [Description("Peak Summing")]
        PeakSumming,
        
        [Description("Correlated Peaks")]
        Peak,
    };
}
