// Stand-in for the analyzer platform's FFT sweep planning (Agilent.SA.GPSA FftSweepSpec, FftDirective): from the
// sweep settings it works out the IF bandwidth, sample rate, window, window length and FFT length that give the asked
// resolution bandwidth (the window's noise bandwidth) over the asked span and points.
using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;

namespace Agilent.SA.GPSA
{
    /// <summary>
    /// The plan of one FFT sweep. Bin indices (ilower, iupper, imid) count FFT bins in centred order: bin fftLength/2
    /// is the chunk's centre frequency.
    /// </summary>
    public class FftSweepSpec
    {
        public double span;
        public double rbw;
        public double binWidth;
        public int fftLength;
        public double ilower;
        public double iupper;
        public double imid;
        public int bucketsPerFft;
        public int nbuckets;
        public double binsPerBucket;
        public int fftPerSpan = 1;
        public bool doLEBleedthru;
        public bool doREBleedthru;
        public int averagePasses = 1;
        public double ifBw;
        public double sampleRate;
        /// <summary>Complex samples in one window (one FFT input before zero padding).</summary>
        public int inpLength;
        /// <summary>Noise bandwidth of the window in bins of 1/inpLength of the sample rate.</summary>
        public double winShapeFactorGauss;
        public WindowType window = WindowType.Gaussian;
        public Detector detector = Detector.Peak;
        public AverageType averageType = AverageType.Power;
        public ArraySegmentEx<float> binsWorking = new ArraySegmentEx<float>();
    }

    /// <summary>Chooses the acquisition and FFT plan of an FFT sweep from its settings.</summary>
    public class FftDirective : IDisposable
    {
        /// <summary>IF bandwidth over sample rate of the acquisitions the directive asks for.</summary>
        protected const double SampleRateOverIfBw = 1.25;
        private const int MinWindowLength = 16;
        private const int MaxWindowLength = 1 << 20;
        private const int ZeroPadFactor = 4;

        protected FftSweepSpec m_spec = new FftSweepSpec();
        protected int m_totalChunks = 1;
        protected double m_winShapeFactorGaussNominal;
        private readonly Hashtable m_platformConfig;

        public FftDirective(PhysicsRequestFactory factory, Hashtable platformConfig, object arrManObserver, FftConfigType cfg,
            AcquisitionTech tech, bool simulate)
        {
            m_platformConfig = platformConfig;
            ConfigType = cfg;
            AcquisitionTech = tech;
            VideoDec = 1;
        }

        public FftConfigType ConfigType { get; private set; }
        public AcquisitionTech AcquisitionTech { get; private set; }
        public FftSweepSpec Spec => m_spec;
        public double SampleRate { get; private set; }
        public double Acqtime { get; private set; }
        public double IFBW { get; private set; }
        public double HadsActualIFBW { get; private set; }
        public IFTypes SelectedIF { get; private set; }
        public int VideoDec { get; set; }
        public bool ForceSingleChunk { get; set; }
        public int InpLength => m_spec.inpLength;
        public int FftPerSpan => Math.Max(1, m_totalChunks);

        /// <summary>Least IF bandwidth of a chunk in resolution bandwidths.</summary>
        protected double MinIfbwToRbwRatio => 10.0;

        /// <summary>Widest chunk: the platform's widest IQ bandwidth when it names one.</summary>
        protected double MaxChunkSpacing
        {
            get
            {
                object v = m_platformConfig != null && m_platformConfig.ContainsKey("MaxInfoBWForIQMeas")
                    ? m_platformConfig["MaxInfoBWForIQMeas"] : null;
                return v is IConvertible ? Convert.ToDouble(v) : 160e6;
            }
        }

        public void AddParentArrayManagerObserver(object parentArrManObserver)
        {
        }

        /// <summary>
        /// Plans the sweep: span, points and RBW from the settings; the acquisition at least minAcqTime long and
        /// at least minIfBw wide.
        /// </summary>
        public void Configure(SweepParms sweep, double minAcqTime, double minIfBw)
        {
            FftSweepSpec s = m_spec;
            s.span = Math.Abs(sweep.Span);
            s.nbuckets = Math.Max(1, sweep.DataAmount);
            s.detector = sweep.Detector1;
            s.averageType = sweep.VbwAvgType1;
            s.window = sweep.RbwShape == RbwShape.Flat ? WindowType.FlatTop : WindowType.Gaussian;

            int chunks = 1;
            if (!ForceSingleChunk)
            {
                chunks = Math.Max(1, sweep.FftPerSpan);
                chunks = Math.Max(chunks, (int)Math.Ceiling(s.span / MaxChunkSpacing));
            }
            double chunkSpan = s.span / chunks;
            s.ifBw = Math.Max(chunkSpan, Math.Max(minIfBw, 0.0));
            if (s.ifBw <= 0)
            {
                s.ifBw = Math.Max(sweep.ResolutionBW, 1.0) * MinIfbwToRbwRatio;
            }

            double actualIfBw;
            double fs = GetSampleRate(s.nbuckets, out actualIfBw);
            s.ifBw = actualIfBw;
            s.sampleRate = fs;

            // Window length that makes the window's noise bandwidth the asked RBW.
            double rbw = sweep.ResolutionBW > 0 ? sweep.ResolutionBW : fs / 100.0;
            double enbw = DspWindows.Enbw(DspWindows.Create(s.window, 1024));
            double want = Math.Ceiling(enbw * fs / rbw);
            int length = (int)Math.Max(MinWindowLength, Math.Min(MaxWindowLength, want));
            enbw = DspWindows.Enbw(DspWindows.Create(s.window, length));
            s.inpLength = length;
            s.winShapeFactorGauss = enbw;
            s.rbw = enbw * fs / length;

            int n = 1;
            while (n < ZeroPadFactor * length)
            {
                n <<= 1;
            }
            s.fftLength = n;
            s.binWidth = fs / n;
            s.imid = n / 2.0;
            s.ilower = s.imid - chunkSpan / 2.0 / s.binWidth;
            s.iupper = s.imid + chunkSpan / 2.0 / s.binWidth;
            s.bucketsPerFft = (int)Math.Ceiling((double)s.nbuckets / chunks);
            s.binsPerBucket = (s.iupper - s.ilower) / Math.Max(1, s.bucketsPerFft - 1);
            s.fftPerSpan = chunks;
            s.averagePasses = 1;
            m_totalChunks = chunks;

            SampleRate = fs;
            IFBW = actualIfBw;
            HadsActualIFBW = actualIfBw;
            SelectedIF = actualIfBw <= 10e6 ? IFTypes.Narrow : actualIfBw <= 40e6 ? IFTypes.Medium : IFTypes.Wide;
            Acqtime = Math.Max(minAcqTime, length / fs);
        }

        /// <summary>Sample rate for the planned IF bandwidth (m_spec.ifBw), and the IF bandwidth it gives.</summary>
        protected virtual double GetSampleRate(int guessPoints, out double actualIFBW)
        {
            actualIFBW = m_spec.ifBw;
            return actualIFBW * SampleRateOverIfBw;
        }

        /// <summary>Gives back the working memory.</summary>
        public void Compact()
        {
            m_spec.binsWorking.Resize(0);
        }

        public void Dispose()
        {
            Compact();
        }
    }
}
