/*
 * Holds one row of a peak-sum table. Importer.TransferTable fills the Dop fields from matching
 * columns, and Link then resolves the stored signal number.
 */
#pragma warning disable 649

using DataBrowser.DataFileSpace;

namespace DataBrowser.Register.ChromRes
{
    public class PeakSum
    {
        public int Index;

        [Dop] public double Area;

        [Dop] public double Height;

        [Dop("SegName")] public string Name;

        [Dop(Name = "Signal")] private short _iSignal;

        [Dop] public double Ppm;

        [Dop] public double Rf;

        public Signal Signal;

        [Dop] public double TimeEnd;

        [Dop] public double TimeStart;

        public void Link(DataFile data)
        {
            // Signal numbers are 1-based; zero or less leaves Signal unset.
            if (_iSignal > 0)
            {
                Signal = data.Signals[_iSignal - 1];
            }
        }
    }
}
