/*
 * Holds one IntResults row for a peak: its times, area, height, start and end levels, baseline
 * terms, flags and peak type.
 */
using DataBrowser.Register.DAMethod;

namespace DataBrowser.Register.ChromReg
{
    public class IntResults
    {
        [Dop] public string PeakCode;
        [Dop] public double RetTime;
        [Dop] public double Area;
        [Dop] public double Height;
        [Dop] public double Width;
        [Dop] public double Symmetry;
        [Dop] public double Baseline;
        [Dop] public double TimeStart;
        [Dop] public double LevelStart;
        [Dop] public double BaselineStart;
        [Dop] public double TimeEnd;
        [Dop] public double LevelEnd;
        [Dop] public double BaselineEnd;
        [Dop] public double BaselineModel;
        [Dop] public double BaselineParam1;
        [Dop] public double BaselineParam2;
        [Dop] public double BaselineParam3;
        [Dop] public double BaselineParam4;
        [Dop] public double BaselineParam5;
        [Dop] public int Flags;
        [Dop] public PeakType PeakType;
        [Dop] public double AreaPercent;
        /// <summary>
        /// Index is the only field here without the Dop attribute.
        /// </summary>
        public int Index;

        /// <summary>
        /// Link takes no action; Peak.Link finds these rows itself by matching RetTime and
        /// TimeStart against its own times.
        /// </summary>
        public void Link(DataFileSpace.DataFile data)
        {
        }
    }
}
