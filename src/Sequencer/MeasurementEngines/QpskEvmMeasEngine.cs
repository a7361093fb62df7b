/*
 * Runs a QPSK EVM measurement by delegating to a single handler built on the instrument's
 * IBebopServer service. Each RunCalculation copies this engine's configuration properties onto the
 * handler, passes in the IQ samples and sampling rate, executes it, and caches the scalar results
 * and an integrity result. Callers then read those cached values through the internal properties.
 * One shared instance is created lazily, and enabling or disabling the engine also switches the
 * handler.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    internal class QpskEvmMeasEngine : MeasEngineBase
    {
        /// <summary>
        /// Shared instance returned by CreateInstance; once set, it is reused for every later call.
        /// </summary>
        private static QpskEvmMeasEngine m_QpskEvmMeasEngineInstance;
        private LseqQpskEvmBebopHandler m_bebopHandler;

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // The handler is switched before the base state so the two stay in step.
            set
            {
                m_bebopHandler.Enabled = value;
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Configuration properties are only read by SetupBebopHandler, so a change takes effect on
        /// the next RunCalculation rather than immediately.
        /// </summary>
        public float Alpha
        {
            get;
            set;
        }

        public int CodeWordLength
        {
            get;
            set;
        }

        public string FlexModulationFormat
        {
            get;
            set;
        }

        public float IqVectorRatio
        {
            get;
            set;
        }

        public string MeasFilterType
        {
            get;
            set;
        }

        public string RefFilterType
        {
            get;
            set;
        }

        public int ResultLengthInSymbol
        {
            get;
            set;
        }

        public bool QPSKEvmResultIQOffset
        {
            get;
            set;
        }

        public bool PreFrequencyEstimationFlag
        {
            get;
            set;
        }

        public int SamplesPerSymbol
        {
            get;
            set;
        }

        public QpskEvmEnum.SpectralInversionType SpectralInversionFlag
        {
            get;
            set;
        }

        public string StandardSetup
        {
            get;
            set;
        }

        public float SymbolRate
        {
            get;
            set;
        }

        public int SyncMode
        {
            get;
            set;
        }

        /// <summary>
        /// Result properties return the values cached by the most recent RunCalculation, and are 0
        /// before the first run.
        /// </summary>
        internal double RmsEvm
        {
            get
            {
                return m_rmsEvm;
            }
        }

        internal double PeakEvm
        {
            get
            {
                return m_peakEvm;
            }
        }

        internal double MagnitudeError
        {
            get
            {
                return m_magError;
            }
        }

        internal double PhaseError
        {
            get
            {
                return m_phaseError;
            }
        }

        internal double FrequencyError
        {
            get
            {
                return m_freqError;
            }
        }

        internal double IqOriginOffset
        {
            get
            {
                return m_iqOffset;
            }
        }

        double m_rmsEvm;
        double m_peakEvm;
        double m_magError;
        double m_phaseError;
        double m_freqError;
        double m_iqOffset;
        

        /// <summary>
        /// The name is only used when the instance is first created; later calls return the
        /// existing instance whatever name they pass.
        /// </summary>
        public static QpskEvmMeasEngine CreateInstance(string name)
        {
            if (m_QpskEvmMeasEngineInstance == null)
            {
                m_QpskEvmMeasEngineInstance = new QpskEvmMeasEngine(name);
            }
            return m_QpskEvmMeasEngineInstance;
        }

        private QpskEvmMeasEngine(string name)
            : base(name)
        {
            // The handler registers this engine's ArrayManagerObserver as its parent observer.
            IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
            m_bebopHandler = new LseqQpskEvmBebopHandler(bebopServer);
            m_bebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
        }

        ~QpskEvmMeasEngine()
        {
            // Disables the handler when the engine is finalized.
            m_bebopHandler.Enabled = false;
        }

        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval,
                                            MeasurementDescriptorBase measDescriptor)
        {
            // Configuration is pushed first so Execute sees the current property values.
            SetupBebopHandler();
            m_bebopHandler.Data = iqSamples;
            // Two floats make one acquisition point, so 2048 floats give 1024 points.
            m_bebopHandler.AcquisitionPoints = iqSamples.Length/2;
            // The sample interval is converted to a rate, so an interval of 1e-6 seconds gives
            // 1,000,000 samples per second.
            m_bebopHandler.SamplingFrequency = 1.0/sampleInterval;

            m_bebopHandler.Execute();

            // Results are copied out after Execute, so the properties keep this run's values until
            // the next run.
            m_rmsEvm = m_bebopHandler.RmsEvm;
            m_peakEvm = m_bebopHandler.PeakEvm;
            m_magError = m_bebopHandler.RmsMagError;
            m_phaseError = m_bebopHandler.RmsPhaseError;
            m_freqError = m_bebopHandler.RmsFreqError;
            m_iqOffset = m_bebopHandler.IQOffset;

            // The handler's error is mapped onto the base class integrity result for this
            // measurement.
            mIntegrityResult = BebopErrorToIntegrityResult(m_bebopHandler.Error);
        }

        /// <summary>
        /// Copies each configuration property one to one onto the handler, with no validation or
        /// conversion.
        /// </summary>
        private void SetupBebopHandler()
        {
            m_bebopHandler.Alpha = Alpha;  
            m_bebopHandler.CodeWordLength = CodeWordLength;
            m_bebopHandler.FlexModulationFormat = FlexModulationFormat;
            m_bebopHandler.IqVectorRatio = IqVectorRatio;
            m_bebopHandler.MeasFilterType = MeasFilterType;
            m_bebopHandler.QPSKEvmResultIQOffset = QPSKEvmResultIQOffset;
            m_bebopHandler.PreFrequencyEstimationFlag = PreFrequencyEstimationFlag;
            m_bebopHandler.RefFilterType = RefFilterType;
            m_bebopHandler.ResultLengthInSymbol = ResultLengthInSymbol;
            m_bebopHandler.SamplesPerSymbol = SamplesPerSymbol;
            m_bebopHandler.SpectralInversionFlag = SpectralInversionFlag;
            m_bebopHandler.StandardSetup = StandardSetup;
            m_bebopHandler.SymbolRate = SymbolRate;
            m_bebopHandler.SyncMode = SyncMode;
        }
    }
}
