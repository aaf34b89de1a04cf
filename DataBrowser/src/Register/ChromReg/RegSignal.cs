/*
 * Groups the IntResults rows of one signal and ties them to the ChromRes signal with the same
 * description, in both directions.
 */
using DataBrowser.Register.ChromRes;
using System.Collections.Generic;
using System.Linq;

namespace DataBrowser.Register.ChromReg
{
    public class RegSignal
    {
        public List<IntResults> IntResults;
        public Signal ResSignal;

        public string SignalDesc;

        public string Detector;
        public string SignalId;

        public RegSignal()
        {
            IntResults = new List<IntResults>();
        }

        public void Link(DataFileSpace.DataFile data)
        {
            // The first case-insensitive Desc match wins; with no match ResSignal stays null, and
            // peaks on that signal get no IntResults.
            ResSignal = data.Signals.FirstOrDefault(i => string.Equals(i.Desc, SignalDesc, System.StringComparison.OrdinalIgnoreCase));
            if (ResSignal != null)
            {
                ResSignal.RegSignal = this;
            }
        }
    }
}
