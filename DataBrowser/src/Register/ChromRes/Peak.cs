/*
 * Holds one ChromRes peak with its measured times, sizes, plate counts, resolutions and noise
 * figures, plus links to its signal, compound, neighbouring peaks and DAMethod peak. Link resolves
 * the stored numbers against the DataFile lists, adds the peak to its compound's Peaks, then looks
 * up its IntResults row through the signal. RegSignal.Link must already have run for the same
 * data, since the lookup reads Signal.RegSignal; otherwise IntResults stays null. Calling Link
 * twice adds the peak to Compound.Peaks twice.
 */
using DataBrowser.DataFileSpace;
using DataBrowser.Register.ChromReg;
using DataBrowser.Register.DAMethod;
using System;
using System.Linq;

namespace DataBrowser.Register.ChromRes
{
    public class Peak
    {
        [Dop] public double alpha;
        [Dop] public double Area;
        [Dop] public double AsymmetryFoleyDorsey;
        [Dop] public double backTangentY;
        [Dop] public double backTangEnd;
        [Dop(Name = "CalPeak")] private int _iCalPeak;
        /// <summary>
        /// CalPeak comes from the DAMethod peak list, not from data.Peaks.
        /// </summary>
        public DataBrowser.Register.DAMethod.Peak CalPeak;
        [Dop] public CalcBase CalcBase;
        [Dop] public CalPeakType CalPeakType;
        [Dop(Name = "Compound")] private int _iCompound;
        /// <summary>
        /// Compound is the ChromRes compound, not the DAMethod one.
        /// </summary>
        public Compound Compound;
        [Dop] public double CorrExpRetTime;
        [Dop] public double dataPoints;
        [Dop] public double downslopeHeight;
        [Dop] public double downslopeTime;

        [Dop] public double endIndex;
        [Dop] public double endTime;
        [Dop] public double excess;
        [Dop] public double ExpRetTime;
        [Dop] public double FoleyDorseyPlates;
        [Dop] public double front10percH;
        [Dop] public double frontHalfWidth;
        [Dop] public double frontSigma;
        [Dop] public double frontTail;
        [Dop] public double frontTangEnd;
        [Dop] public double frontTangent;
        [Dop] public double frontTangentY;
        [Dop] public double halfwidth;
        [Dop] public double halfwidthHeight;
        [Dop] public double halfWidthPlates;
        [Dop] public double halfWidthResol;
        [Dop] public double halfWidthResol_118;
        [Dop] public double Height;
        [Dop] public IdMethod IdMethod;
        /// <summary>
        /// Index carries no Dop attribute and is not set by Link.
        /// </summary>
        public int Index;
        [Dop] public string IntPeakType;
        [Dop] public double kPrime;
        [Dop] public double MeasRetTime;
        [Dop] public double moment0;
        [Dop] public double moment1;
        [Dop] public double moment2;
        [Dop] public double moment3;
        [Dop] public double moment4;
        [Dop] public double objNum;

        [Dop(Name = "NextPeakComp")] private int _iNextPeakComp;
        public Peak NextPeakComp;

        [Dop(Name = "NextPeakSignal")] private int _iNextPeakSignal;
        public Peak NextPeakSignal;
        [Dop] public double PkVRatio;
        [Dop] public double PkVRatioFront;
        [Dop] public double PkVRatioTail;
        [Dop] public double refObjNum;
        [Dop] public double RTRatio;
        [Dop] public double RTRatioRefComp;
        [Dop] public double RTRatioT0;
        [Dop] public double S2N_EP;
        [Dop] public double S2N_EP_NoiseFrom;
        [Dop] public double S2N_EP_Noise;
        [Dop] public double S2N_EP_NoiseTo;
        [Dop] public double sigma;
        [Dop] public double sigmaHeight;
        [Dop] public double sigmaPlates;
        [Dop] public double sigmaResol;
        [Dop] public double sigmaWidth;
        [Dop] public double signalNoiseUSP;
        [Dop] public double signalNoise;
        [Dop] public double skew;
        [Dop] public double splineRT;
        [Dop] public double startIndex;
        [Dop] public double startTime;
        [Dop] public double statPlates;
        [Dop] public double statResol;
        [Dop(Name = "Signal")] private int _iSignal;
        /// <summary>
        /// Signal also gives access to the IntResults rows through Signal.RegSignal.
        /// </summary>
        public Signal Signal;
        [Dop] public double Symmetry;
        [Dop] public double tailFact;
        [Dop] public double tailHeight;
        [Dop] public double tailWidth;
        [Dop] public double tangentPlates;
        [Dop] public double tangentResol;
        [Dop] public double tangentWidth;
        [Dop] public double timeIncrement;
        [Dop] public double upslopeHeight;
        [Dop] public double upslopeTime;
        [Dop] public double USPAsymmetry_10PercH;
        [Dop] public double Width;
        [Dop] public double width10percH;
        /// <summary>
        /// A peak counts as detected once IntPeakType holds any non-empty text; Compound.IsDetected
        /// relies on this through MainPeak.
        /// </summary>
        public bool IsDetected => !string.IsNullOrEmpty(IntPeakType);
        public IntResults IntResults;


        public void Link(DataFile data)
        {
            // Every list here except CalPeaks uses an offset of two: _iNextPeakSignal = 4 gives
            // data.Peaks[2], and 1 or less leaves the reference null.
            if (_iNextPeakSignal > 1) NextPeakSignal = data.Peaks[_iNextPeakSignal - 2];
            // Signal must be set before the IntResults lookup at the end, which reads it.
            if (_iSignal > 1) Signal = data.Signals[_iSignal - 2];
            if (_iNextPeakComp > 1) NextPeakComp = data.Peaks[_iNextPeakComp - 2];
            if (_iCompound > 1)
            {
                Compound = data.Compounds[_iCompound - 2];
                // Peaks are added to the compound's list in the order Link is called.
                Compound.Peaks.Add(this);
            }

            // Offset of one: _iCalPeak = 1 selects data.CalPeaks[0], and 0 means no DAMethod peak.
            if (_iCalPeak > 0) CalPeak = data.CalPeaks[_iCalPeak - 1];
            // Retention and start time must both agree within 0.00001, which keeps apart rows that
            // share an apex time. The first match wins. The result is null when there is no match,
            // no signal or the signal has no raw counterpart.
            IntResults = Signal?.RegSignal
                ?.IntResults.FirstOrDefault(r =>
                    Math.Abs(r.RetTime - MeasRetTime) < 0.00001 && Math.Abs(r.TimeStart - startTime) < 0.00001);
        }
    }
}
