/*
 * Holds one PeakSum record of the DAMethod with its time range, factors and the names of its Istd
 * and reference; PostRead clears names that are only placeholders.
 */
using DataBrowser.DataFileSpace;
using System;

namespace DataBrowser.Register.DAMethod
{
    public class PeakSum
    {
        [Dop] public double AmtPerResp;
        [Dop("ISTDName")] public string ISTDName;
        public int Index;
        [Dop("SegName")] public string Name;
        [Dop("Ref")] public string Reference;
        [Dop] public double Multiplier;

        [Dop] public double TimeEnd;
        [Dop] public double TimeStart;

        public void Link(DataFile data)
        {
        }

        public void PostRead()
        {
            // Text equal to None after trimming, in any case, becomes null: " none " is cleared,
            // while "None2" is kept.
            if ((ISTDName != null) && ISTDName.Trim().Equals("None", StringComparison.OrdinalIgnoreCase))
            {
                ISTDName = null;
            }
            if ((Reference != null) && Reference.Trim().Equals("None", StringComparison.OrdinalIgnoreCase))
            {
                Reference = null;
            }
        }
    }
}
