/*
 * Holds one DAMethod peak with its expected time, time window, qualifier settings and curve terms,
 * and in Link ties it to its first CalPoint, signal, next peaks and compound. CalPoints is filled
 * by CalPoint.Link, and Link adds this peak to its compound's Peaks.
 */
using System.Collections.Generic;
using DataBrowser.DataFileSpace;

namespace DataBrowser.Register.DAMethod
{
    public class Peak
    {
        [Dop] public CalcBase CalcBase;
        [Dop] public CalPeakType CalPeakType;
        [Dop(Name = "Compound")] private int _iCompound;
        public Compound Compound;
        [Dop] public double CorrCoeff;
        [Dop] public CurveOrigin CurveOrigin;
        [Dop] public double CurveParm1;
        [Dop] public double CurveParm2;
        [Dop] public double CurveParm3;
        [Dop] public double CurveParm4;
        [Dop] public CurveType CurveType;
        [Dop] public CurveWeight CurveWeight;
        [Dop] public double ExpRetTime;
        [Dop(Name = "FirstCalPoint")] private int _iFirstCalPoint;
        public CalPoint FirstCalPoint;
        [Dop] public IdMethod IdMethod;
        public int Index;
        public List<CalPoint> CalPoints = new List<CalPoint>();

        [Dop(Name = "NextPeakComp")] private int _iNextPeakComp;
        public Peak NextPeakComp;

        [Dop(Name = "NextPeakSignal")] private int _iNextPeakSignal;
        public Peak NextPeakSignal;
        [Dop] public double QualRespRatio;
        [Dop] public double QualTolerance;
        [Dop] public int RtWinCount;
        [Dop] public double RtWinHigh;
        [Dop] public double RtWinLow;
        [Dop(Name = "Signal")] private int _iSignal;
        public Signal Signal;

        public void Link(DataFile data)
        {
            // Offset of one here: _iFirstCalPoint = 1 gives data.CalPoints[0], and 0 means none.
            if (_iFirstCalPoint > 0) FirstCalPoint = data.CalPoints[_iFirstCalPoint - 1];
            // The other numbers use an offset of two, so 1 or less leaves the reference null.
            if (_iNextPeakSignal > 1) NextPeakSignal = data.CalPeaks[_iNextPeakSignal - 2];
            if (_iSignal > 1) Signal = data.CalSignals[_iSignal - 2];
            if (_iNextPeakComp > 1) NextPeakComp = data.CalPeaks[_iNextPeakComp - 2];
            // Returns before touching Compound when there is none, so the peak joins no Peaks
            // list.
            if (_iCompound <= 1) return;
            Compound = data.CalCompounds[_iCompound - 2];
            Compound.Peaks.Add(this);
        }
    }
}
