using System;
using System.Collections;
using Agilent.SA.Types;
using Agilent.SA.GPSA;
using Agilent.SA.GpsaTypes;
using Agilent.SA.BackusDsp;
using Agilent.SA.PlatformDatabase;

namespace Agilent.SA.MAC
{
    public class XobtFftDirective : FftDirective
    {
        static private XobtFftDirective xobtFftInstance = null;
        /// <summary>
        /// Constructor that will basically initialize all class variables.
        /// </summary>
        public XobtFftDirective(Hashtable platformConfig, IArrayManagerObserverImpl arrManObserver, FftConfigType cfg = FftConfigType.NoOverlapFft) :
            base(null, platformConfig, arrManObserver, cfg, AcquisitionTech.XobtFft, false)
        {
            // need Xobt specific win cache.
            DspVector.IsCache = true;
        }
        static public XobtFftDirective CreateInstance(Hashtable platformConfig, ArrayManagerObserver arrManObserver, FftConfigType cfg)
        {
            // Only the first call's config is used; later calls just attach another observer to
            // the shared instance.
            if (xobtFftInstance == null)
            {
                xobtFftInstance = new XobtFftDirective(platformConfig, arrManObserver, cfg);
            }
            else
            {
                xobtFftInstance.AddParentArrayManagerObserver(arrManObserver);
            }

            return xobtFftInstance;
        }
        /// <summary>
        /// Overriding base class. 
        /// </summary>
        /// <param name="guessPoints">Points per span.</param>
        /// <param name="actualIFBW">Output requirement.</param>
        /// <returns></returns>
        protected override double GetSampleRate(int guessPoints, out double actualIFBW)
        {
            actualIFBW = m_spec.ifBw;
            return (actualIFBW * 1.25);
        }
        /// <summary>
        /// Given the preset sweepParms, estimate the upper bound of ibw we can get.
        /// So as to make a ibw request. 
        /// </summary>
        /// <param name="dspec"></param>
        /// <param name="requiredMaxRbw"></param>
        /// <param name="requiredAcquisitionBandwidth">IBW requirement.</param>
        /// <param name="requiredSampleRate">Return value IBW*1.25.</param>
        public void GetMinimalRequirement(SweepParms dspec, double requiredMaxRbw, out double requiredAcquisitionBandwidth, out double requiredSampleRate)
        {
            // DataAmount of 0 or 1 would give a zero or negative divisor; the floor of 1 keeps the
            // span scaling finite.
            double dataDivisor = Math.Max(1, dspec.DataAmount - 1);
            int chunksPerPass = dspec.FftPerSpan;

            // Estimated span per chunk.
            double spanPerChunk = dspec.Span * (dspec.DataAmount / dataDivisor) / chunksPerPass;
            // Total chunks equals chunks per pass here, so one pass spans the whole sweep.
            m_totalChunks = chunksPerPass;
            
            double minimalWindowSpacing = 1d * spanPerChunk;

            // Spacing must also be wide enough for the largest RBW times MinIfbwToRbwRatio, so the
            // wider of the two needs wins.
            minimalWindowSpacing = Math.Max(minimalWindowSpacing, requiredMaxRbw * MinIfbwToRbwRatio);
            // We allow 0.5Khz at bottom and chunk spacing should not exceed max one.
            double minIfbw = 500;

            // Clamp to the range 500 Hz to MaxChunkSpacing; the ceiling is applied last, so it
            // wins if MaxChunkSpacing is below 500.
            if (minimalWindowSpacing < minIfbw) minimalWindowSpacing = minIfbw;
            if (minimalWindowSpacing > MaxChunkSpacing) minimalWindowSpacing = MaxChunkSpacing;

            requiredAcquisitionBandwidth = minimalWindowSpacing;
            
            // Sample rate is always 1.25 times the acquisition bandwidth, matching GetSampleRate,
            // e.g. 1 MHz gives 1.25 MHz.
            requiredSampleRate = requiredAcquisitionBandwidth * 1.25;
        }
        //This is the public version for configuring FFT directive

        public void ConfigureFFtDirective(SweepParms dspec, double actualIFBW, int iqSampleLength)
        {
            base.Configure(dspec, 0, actualIFBW);
            m_winShapeFactorGaussNominal = m_spec.winShapeFactorGauss;
            // Averaging passes cover the IQ record at two input lengths per pass, rounded up, e.g.
            // 10000 samples with inpLength 2048 gives ceil(2.44) = 3.
            m_spec.averagePasses = (int)Math.Ceiling(iqSampleLength/(m_spec.inpLength * 2.0));
        }
        internal int IqSamplesPerWindow
        {
            get { return m_spec.inpLength; }
        }
    }
}
