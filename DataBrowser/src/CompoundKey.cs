/*
 * Holds a compound's name, signal, signal index and Rt, and derives Detector as the signal's first
 * three characters, or the whole signal if it is shorter.
 */
using System.Linq;

namespace DataBrowser
{
    public class CompoundKey
    {
        public string Name;
        public string Signal;

        public string Detector;
        public int SignalIndex;
        public double Rt;

        public CompoundKey(string name, int signalIndex, string signal, double rt)
        {
            this.Name = name;
            this.Signal = signal;

            this.Detector = new string(signal.Take(3).ToArray());
            this.SignalIndex = signalIndex;
            this.Rt = rt;
        }
    }
}
