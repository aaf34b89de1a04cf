/*
 * Holds one CalPoint of the DAMethod with its amount, area, height, their ratios and weight, and
 * in Link attaches it to its DAMethod peak.
 */
using DataBrowser.DataFileSpace;

namespace DataBrowser.Register.DAMethod
{
    public class CalPoint
    {
        [Dop] public double Amount;
        [Dop] public double AmountRatio;
        [Dop] public double Area;
        [Dop] public double AreaRatio;
        [Dop] public int Counter;
        [Dop] public double Height;
        [Dop] public double HeightRatio;
        [Dop] public int LastHistory;
        public Peak Peak;
        [Dop(Name = "Peak")] private int _iPeak;
        [Dop] public bool Valid;
        public int Index;
        [Dop] public double Weight;

        public void Link(DataFile data)
        {
            // _iPeak must be at least 2 here; a value of 2 selects data.CalPeaks[0].
            Peak = data.CalPeaks[_iPeak - 2];
            Peak.CalPoints.Add(this);
        }
    }
}
