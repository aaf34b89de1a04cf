/*
 * Holds one ChromRes signal with its time range, units and summed amounts, areas and heights, and
 * links it to its first peak, UnkComp, DAMethod signal and RegSignal.
 */
using DataBrowser.DataFileSpace;
using DataBrowser.Register.ChromReg;
using DataBrowser.Register.DAMethod;

namespace DataBrowser.Register.ChromRes
{
    public class Signal
    {
        public DataBrowser.Register.DAMethod.Signal CalSignal;

        [Dop] public double AmtSum;
        [Dop] public double AmtSumCal;
        [Dop] public double AmtSumUnk;
        [Dop] public double AreaSum;
        [Dop(Name = "CalSignal")] private int _iCalSignal;
        [Dop] public DataType DataType;
        [Dop] public double Delay;
        [Dop] public string Desc;
        [Dop] public double End;
        public Peak FirstPeak;
        [Dop(Name = "FirstPeak")] private int _iFirstPeak;
        [Dop] public double HeightSum;
        public int Index;
        [Dop] public string RawDataFile;
        [Dop] public double Start;

        public Compound UnkComp;
        [Dop(Name = "UnkComp")] private int _iUnkComp;
        [Dop] public UnkCompCalc UnkCompCalc;
        [Dop] public double UnkCompRf;

        public void Link(DataFile data)
        {
            // Each stored number uses an offset of two: _iCalSignal = 2 selects
            // data.CalSignals[0], and 1 or less leaves the reference null.
            if (_iFirstPeak > 1) FirstPeak = data.Peaks[_iFirstPeak - 2];
            if (_iUnkComp > 1) UnkComp = data.Compounds[_iUnkComp - 2];
            if (_iCalSignal > 1) CalSignal = data.CalSignals[_iCalSignal - 2];
        }
        [Dop] public string XUnits;
        [Dop] public string YUnits;
        
        /// <summary>
        /// Link does not set RegSignal; RegSignal.Link sets it on the signal whose Desc matches.
        /// </summary>
        public RegSignal RegSignal;

    }
}
