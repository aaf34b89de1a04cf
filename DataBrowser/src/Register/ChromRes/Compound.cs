/*
 * Holds one ChromRes compound and, in Link, turns its stored reference numbers into objects from
 * the DataFile lists. Most numbers use an offset of two, so 1 or less means no link, while
 * CalCompound uses an offset of one into the DAMethod compounds. Peaks is filled from the other
 * side, by Peak.Link, and IsDetected reports false while MainPeak is unset.
 */
using System;
using System.Collections.Generic;
using DataBrowser.DataFileSpace;
using DataBrowser.Register.ChromReg;
using DataBrowser.Register.DAMethod;

namespace DataBrowser.Register.ChromRes
{
    public class Compound
    {
        [Dop] public double Amount;
        [Dop] public double AmtLimitHigh;
        [Dop] public double AmtLimitLow;
        [Dop] public double AmtPerResp;

        [Dop("CalCompound")] private int _iCalCompound;
        public DataBrowser.Register.DAMethod.Compound CalCompound;

        [Dop("CompGroup")] private int _iCompGroup;
        public CompoundGroup CompGroup;
        public DataFile DataFile;
        public Peak FirstPeak;

        [Dop("ControlLimits")] private int _iControlLimits;
        [Dop("FirstPeak")] private int _iFirstPeak;
        [Dop("ISTD")] private int _iIstd;
        [Dop("NextCompGroup")] private int _iNextCompGroup;
        [Dop("NextISTD")] private int _iNextIstd;
        [Dop("NextTimeRef")] private int _iNextTimeRef;
        [Dop("TimeRef")] private int _iTimeRef;

        public int Index;
        [Dop] public int IsInLimits;
        [Dop] public bool IsIstd;
        [Dop] public bool IsQualified;
        public Istd Istd;
        [Dop] public bool IsTimeRef;

        public Peak MainPeak;

        [Dop] public double Multiplier;
        [Dop] public string Name;
        public Compound NextCompGroup;
        public Compound NextIstd;
        public Compound NextTimeRef;
        public List<Peak> Peaks = new List<Peak>();
        [Dop] public bool UseQualifiers;

        public bool IsDetected => MainPeak?.IsDetected ?? false;

        public void Link(DataFile data)
        {
            DataFile = data;
            // Example: _iFirstPeak = 2 gives data.Peaks[0]; 5 gives data.Peaks[3].
            if (_iFirstPeak > 1) FirstPeak = data.Peaks[_iFirstPeak - 2];
            if (_iNextIstd > 1) NextIstd = data.Compounds[_iNextIstd - 2];
            // Istd alone also checks that data.Istds is not empty before indexing.
            if (_iIstd > 1 && data.Istds.Count > 0) Istd = data.Istds[_iIstd - 2];
            if (_iNextTimeRef > 1) NextTimeRef = data.Compounds[_iNextTimeRef - 2];
            if (_iNextCompGroup > 1) NextCompGroup = data.Compounds[_iNextCompGroup - 2];
            if (_iCompGroup > 1) CompGroup = data.CompoundGroups[_iCompGroup - 2];
            // Offset of one: _iCalCompound = 1 picks data.CalCompounds[0], and 0 means none.
            if (_iCalCompound > 0) CalCompound = data.CalCompounds[_iCalCompound - 1];
        }

        public int DetectedCompoundsIndex;
    }
}
