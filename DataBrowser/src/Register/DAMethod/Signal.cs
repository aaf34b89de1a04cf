/*
 * Holds one DAMethod signal with its time range, data type, units and UnkComp settings, and in
 * Link resolves its first peak and UnkComp from the DataFile's Cal lists.
 */
using DataBrowser.DataFileSpace;

namespace DataBrowser.Register.DAMethod
{
    public class Signal
    {
        [Dop] public DataType DataType;
        [Dop] public double Delay;
        [Dop] public string Desc;
        [Dop] public double End;
        public Peak FirstPeak;
        [Dop(Name = "FirstPeak")] private int _iFirstPeak;
        public int Index;
        [Dop] public double Start;
        public Compound UnkComp;
        [Dop(Name = "UnkComp")] private int _iUnkComp;
        [Dop] public UnkCompCalc UnkCompCalc;
        [Dop] public double UnkCompRf;

        public void Link(DataFile data)
        {
            // Offset of two: _iFirstPeak = 2 gives data.CalPeaks[0], and 1 or less leaves it null.
            if (_iFirstPeak > 1) FirstPeak = data.CalPeaks[_iFirstPeak - 2];
            if (_iUnkComp > 1) UnkComp = data.CalCompounds[_iUnkComp - 2];
        }
        [Dop] public string XUnits;
        [Dop] public string YUnits;
        
    }
}
