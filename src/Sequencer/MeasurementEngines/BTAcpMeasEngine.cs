/*
 * Runs a Bluetooth ACP calculation by wrapping a BTAcpFftEngine. Callers set ValidSpan,
 * CenterFrequency and FftMeasMethod. RunCalculation then copies those settings onto the FFT
 * engine, passes it the IQ buffer and sample rate, executes it and marks integrity as OK. The
 * spectrum trace bucket properties read directly from the FFT engine, so they show the latest
 * Execute.
 */
namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    using Agilent.Common.MemoryManager;

    #region using statements
    using System;
    using Agilent.SA.MAC;
    using Agilent.SA.MAC.BTAcpEnums;
    #endregion

    /// <summary>
    /// Bluetooth ACP measurement engine
    /// </summary>
    internal class BtACPMeasEngine : MeasEngineBase
    {
        public double ValidSpan { get; set; }
        public double CenterFrequency { get; set; }
        public FftMeasureMethod FftMeasMethod;

        /// <summary>
        /// Instance that CreateInstance returns; once it is set, the name given on later calls is
        /// ignored.
        /// </summary>
        private static BtACPMeasEngine m_BtACPMeasEngineInstance;
        private BTAcpFftEngine m_BTAcpFftEngine = null;

        /// <summary>
        /// Throws if read before construction finishes, because it reads through m_BTAcpFftEngine.
        /// </summary>
        public double SpecTraceBucketsStartFreq
        {
            get { return m_BTAcpFftEngine.SpecTraceBucketsStartFreq; }
        }

        public double SpecTraceBucketsStopFreq
        {
            get { return m_BTAcpFftEngine.SpecTraceBucketsStopFreq; }
        }

        public ArraySegmentEx<Single> SpecTraceBucketsVas
        {
            get { return m_BTAcpFftEngine.SpecTraceBucketsVas; }
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        #region public methods

        public static BtACPMeasEngine CreateInstance(string name)
        {
            if (m_BtACPMeasEngineInstance == null)
            {
                m_BtACPMeasEngineInstance = new BtACPMeasEngine(name);
            }
            return m_BtACPMeasEngineInstance;
        }

        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            // Settings are copied on every run, so changes to the public members take effect at
            // the next call.
            SetupBtAcpFftEngine();
            m_BTAcpFftEngine.IQDataV = iqSamples;
            // The buffer holds two floats per IQ point, so 2048 floats give 1024 points.
            m_BTAcpFftEngine.ActualIQPts = iqSamples.Length / 2;
            // The sample rate is the reciprocal of the interval: 1e-7 gives 1e7, narrowed to
            // single precision.
            m_BTAcpFftEngine.SampleRate = Convert.ToSingle(1.0 / sampleInterval);
            m_BTAcpFftEngine.Execute(true);
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
        }
        #endregion

        protected BtACPMeasEngine(string name): base(name)
        {
            this.m_BTAcpFftEngine = new BTAcpFftEngine();
            // The FFT engine is linked to this engine's array manager observer and enabled once,
            // here, rather than on each run.
            this.m_BTAcpFftEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            this.m_BTAcpFftEngine.Enabled = true;
        }

        #region private methods
        private void SetupBtAcpFftEngine()
        {
            m_BTAcpFftEngine.ValidSpan = ValidSpan;
            m_BTAcpFftEngine.CenterFrequency = CenterFrequency ;
            m_BTAcpFftEngine.FftMeasMethod = FftMeasMethod ;
        }
        #endregion

        ~BtACPMeasEngine()
        {

        }
    }
}
