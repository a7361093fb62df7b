/*
 * Wraps an LSeqTxPowerEngine in the swept measurement pipeline. Each measurement pass derives the
 * trace edges, integration band and resolution bandwidth from the current sweep parameters. It
 * then runs the inner engine on the single result trace and copies channel power and spectral
 * density into its own results, which are read-only from outside. One shared instance is handed
 * out through CreateInstance. The inner engine is created once along with it and registered with
 * this engine's array manager observer.
 */
using System;
using Agilent.Common.MemoryManager;
using System.Collections;



namespace Agilent.SA.MAC
{
    /// <summary>
    /// Computes channel power and power spectral density over the integration bandwidth, at most the
    /// swept span, using a single result trace.
    /// </summary>
    internal class TxPowerMeasEngine : VariableRBWSpectralMeasEngineBase
    {
        /// <summary>
        /// Created in the constructor and reconfigured by SetTxPowerEngineParams before every
        /// calculation.
        /// </summary>
        private LSeqTxPowerEngine m_TxPowerEngine;
        #region Properties
        /// <summary>
        /// Requested integration bandwidth; SetTxPowerEngineParams writes the span-clamped value
        /// back here, so after a narrow span it stays lowered for later runs even if the span
        /// widens.
        /// </summary>
        internal double IntegrationBW
        {
            get;
            set;
        }

        /// <summary>
        /// Passed unchanged to the inner engine as its NoiseBW.
        /// </summary>
        internal double NoiseBWRatio
        {
            get;
            set;
        }

        #region Power Density

        internal bool EnablePeakDensityPerMHz
        {
            get;
            set;
        }
        #endregion

        #region RRC
        internal bool RRCFilterOnOff
        {
            get;
            set;
        }

        internal double RRCFilterBW
        {
            get;
            set;
        }

        internal double RRCFilterAlpha
        {
            get;
            set;
        }
        #endregion
        internal double ChannelPower
        {
            get;
            private set;
        }

        internal double PowerSpectralDensity
        {
            get;
            private set;
        }


        #endregion

        private TxPowerMeasEngine(string name, Hashtable platformConfig)
            : base(name, platformConfig)
        {
            m_TxPowerEngine = new LSeqTxPowerEngine();
            m_TxPowerEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
        }

        private static TxPowerMeasEngine m_TxPowerMeasEngineInstance = null;
        private static object m_TxPowerMeasEngineObject = new object();
        public static TxPowerMeasEngine CreateInstance(string name, Hashtable platformConfig)
        {
            lock (m_TxPowerMeasEngineObject)
            {
                // The first call creates the shared instance under the lock; later calls return it
                // regardless of their arguments.
                if (m_TxPowerMeasEngineInstance == null)
                {
                    m_TxPowerMeasEngineInstance = new TxPowerMeasEngine(name, platformConfig);
                }
                return m_TxPowerMeasEngineInstance;
            }
        }

        /// <summary>
        /// Parameters are set first, then the calculation runs, then the results are copied, so
        /// both results come from this pass's trace.
        /// </summary>
        protected override void DoMeasSpecificCalculations(MeasurementDescriptorBase measDescriptor)
        {
            SetTxPowerEngineParams();

            m_TxPowerEngine.CalcTxPower(typeof(ArraySegmentEx<float>));
            GetResults();
        }

        protected override void ConfigureRbw()
        {
            //remove any unused traces
            mResultTraces.Clear();
            // The single result trace is added at the sweep RBW, the same value
            // SetTxPowerEngineParams uses to fetch it.
            AddResultTrace(this.mSweepParams.ResolutionBW);

        }

        private void GetResults()
        {
            this.ChannelPower = m_TxPowerEngine.ChannelPower;
            this.PowerSpectralDensity = m_TxPowerEngine.PowerSpectralDensity;
        }

        /// <summary>
        /// The integration band is the one set, at most the span, centred on the sweep centre. For
        /// example, 1 GHz centre, 20 MHz span and a 20 MHz integration bandwidth give 990 to 1010 MHz,
        /// and a 20 MHz integration and PSD bandwidth.
        /// </summary>
        private void SetTxPowerEngineParams()
        {
            double cf = mSweepParams.CenterFrequency;
            double span = mSweepParams.Span;
            double rbw = mSweepParams.ResolutionBW;

            //IBW as set, at most the span
            this.IntegrationBW = Math.Min(this.IntegrationBW, span);
            
            double noiseBWRatio = this.NoiseBWRatio;

            // The trace is taken to cover the sweep symmetrically: a 1 GHz centre with a 10 MHz
            // span covers 995 to 1005 MHz, and a requested 20 MHz integration bandwidth is cut to
            // 10 MHz.
            m_TxPowerEngine.TraceStartFrequency = cf - span / 2;
            m_TxPowerEngine.TraceStopFrequency = cf + span / 2;
            m_TxPowerEngine.IbwCenterFrequency = cf;
            m_TxPowerEngine.IntegrationBW = this.IntegrationBW;
            m_TxPowerEngine.PsdBW = this.IntegrationBW;

            m_TxPowerEngine.ResolutionBW = rbw;
            m_TxPowerEngine.NoiseBW = noiseBWRatio;
            // Peak density per MHz is switched on for every run.
            m_TxPowerEngine.EnablePeakDensityPerMHz = true;
            // Fetches the trace that ConfigureRbw added for the same RBW; CalculateTxPower later
            // unwraps it for the channel power engine.
            m_TxPowerEngine.TraceDataArraySegmentFloat = GetResultTrace(rbw);
        }
    }
}
