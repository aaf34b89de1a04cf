/*
 * Holds one DAMethod compound and, in Link, resolves its stored numbers against the DataFile lists
 * CalPeaks, CalCompounds, CalIstds and CalCompoundGroups. Peaks is filled by DAMethod Peak.Link,
 * not here.
 */
using System.Collections.Generic;
using DataBrowser.DataFileSpace;

namespace DataBrowser.Register.DAMethod
{
    public class Compound
    {
        [Dop] public double AmtLimitHigh;
        [Dop] public double AmtLimitLow;

        [Dop(Name = "CalRefComp")] private int _iCalRefComp;
        public Compound CalRefComp;

        [Dop(Name = "CompGroup")] private int _iCompGroup;
        public CompoundGroup CompGroup;

        [Dop(Name = "ControlLimits")] private int _iControlLimits;

        [Dop(Name = "FirstLevelAmt")] private int _iFirstLevelAmt;
        [Dop(Name = "FirstPeak")] private int _iFirstPeak;
        [Dop(Name = "Istd")] private int _iIstd;

        [Dop(Name = "NextCompGroup")] private int _iNextCompGroup;
        [Dop(Name = "NextIstd")] private int _iNextIstd;
        [Dop(Name = "NextTimeRef")] private int _iNextTimeRef;

        [Dop(Name = "RtRatioRefComp")] private int _iRtRatioRefComp;
        [Dop(Name = "TimeRef")] private int _iTimeRef;
        public Peak FirstPeak;
        /// <summary>
        /// Peaks grows, in call order, as each DAMethod peak that names this compound is linked.
        /// </summary>
        public List<Peak> Peaks = new List<Peak>();

        public int Index;
        [Dop] public bool IsCalRef;
        [Dop] public bool IsIstd;
        [Dop] public bool IsRtRatioRef;
        public Istd Istd;
        [Dop] public bool IsTimeRef;
        [Dop] public double Multiplier;
        [Dop] public string Name;
        public Compound NextCompGroup;
        public Compound NextIstd;
        public Compound NextTimeRef;
        [Dop] public bool UseQualifiers;

        public void Link(DataFile data)
        {
            // Offset of two throughout: _iFirstPeak = 2 gives data.CalPeaks[0], and 1 or less
            // leaves the reference null.
            if (_iFirstPeak > 1) FirstPeak = data.CalPeaks[_iFirstPeak - 2];
            if (_iNextIstd > 1) NextIstd = data.CalCompounds[_iNextIstd - 2];
            // Istd is the DAMethod Istd from data.CalIstds; _iIstd = 3 gives CalIstds[1].
            if (_iIstd > 1) Istd = data.CalIstds[_iIstd - 2];
            if (_iNextTimeRef > 1) NextTimeRef = data.CalCompounds[_iNextTimeRef - 2];
            // NextCompGroup points to another DAMethod compound, not to a group.
            if (_iNextCompGroup > 1) NextCompGroup = data.CalCompounds[_iNextCompGroup - 2];
            if (_iCompGroup > 1) CompGroup = data.CalCompoundGroups[_iCompGroup - 2];
        }
    }
}
