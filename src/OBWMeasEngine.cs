/*
 * Occupied-bandwidth measurement engine, of which at most one instance is created, lazily and
 * under a lock. When DoMeasSpecificCalculations runs, a nested setup assistant configures an
 * OccupiedBWCalcEngine and points it at this engine's result trace, CalcObw runs, and the OBW,
 * total power, transmit frequency error and X dB bandwidth are copied into result properties. The
 * engine itself supplies the calculation's parameters: center frequency, RBW, percentage, X dB,
 * noise ratio and fixed no-averaging settings.
 */
using System.Collections;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    internal class OBWMeasEngine : VariableRBWSpectralMeasEngineBase, IOccupiedBWCalcUser, INamedComponent
    {
        private static OBWMeasEngine m_obwMeasEngineInstance = null;
        private OccupiedBWCalcEngine m_OccupiedBWEngine;
        private LSeqObwSetupAssistant m_OccupiedBWSetupAssistant;
        
        private static object m_ObwMeasEngineObject = new object();

        /// <summary>
        /// return the pointer to the singleton instance of occupied BW meas object.
        /// if it doesn't exists create it first.
        /// </summary>
        public static OBWMeasEngine CreateInstance(string name, Hashtable platformConfig)
        {
            lock (m_ObwMeasEngineObject)
            {
                if (m_obwMeasEngineInstance == null)
                {
                    m_obwMeasEngineInstance = new OBWMeasEngine(name, platformConfig);
                }
            }
            return m_obwMeasEngineInstance;
        }

        /// <summary>
        /// Setup must come before CalcObw so that the trace and parameters are current, and results
        /// are read only after the calculation.
        /// </summary>
        protected override void DoMeasSpecificCalculations(MeasurementDescriptorBase measDescriptor)
        {
            this.SetOccupiedBWEngineParams();
            m_OccupiedBWEngine.CalcObw(typeof(ArraySegmentEx<float>));
            GetResults();
        }

        private OBWMeasEngine(string name, Hashtable platformConfig) : base(name, platformConfig)
        {

            // The calc engine is linked to this engine's ArrayManagerObserver.
            m_OccupiedBWEngine = new OccupiedBWCalcEngine(true, 33011);
            m_OccupiedBWEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            // Created last because its base constructor receives m_OccupiedBWEngine, which must
            // already exist.
            m_OccupiedBWSetupAssistant = new LSeqObwSetupAssistant(this);
        }
        /// <summary>
        /// Adds one result trace for the sweep RBW; the setup assistant later fetches the same
        /// trace by ResolutionBW.
        /// </summary>
        protected override void ConfigureRbw()
        {
            AddResultTrace(mSweepParams.ResolutionBW);
        }
        private class LSeqObwSetupAssistant : OccupiedBWCalcSetupAssistant
        {
            private OBWMeasEngine m_measEngine;
            public LSeqObwSetupAssistant(OBWMeasEngine measEngine) : base(measEngine, measEngine.m_OccupiedBWEngine)
            {
                m_measEngine = measEngine;
            }

            public override void OnSetupForExecute()
            {
                // The trace is assigned before base setup runs, so that setup sees the current
                // data.
                ObwCalcEngine.TraceDataArraySegmentFloat = m_measEngine.GetResultTrace(User.ResolutionBW);
                base.OnSetupForExecute();
            }
        }

        private void GetResults()
        {
            this.ObwResult = m_OccupiedBWEngine.OccupiedBW;
            this.TotalPowerResult = m_OccupiedBWEngine.TotalPower;
            // Frequency error is the OBW center minus TxFrequency; for example, 1000.05e6 and
            // 1000e6 give +0.05e6.
            this.TransmitFreqErrorResult = m_OccupiedBWEngine.CenterOfOBWRange - TxFrequency;
            this.XdBBandwidthResult = m_OccupiedBWEngine.XdbBandwidth;
        } // end GetResults

        /// <summary>
        /// Both setup steps run, in this order, on every calculation.
        /// </summary>
        private void SetOccupiedBWEngineParams()
        {
            m_OccupiedBWSetupAssistant.OnSetup();
            m_OccupiedBWSetupAssistant.OnSetupForExecute();
        }

        #region Properties
        public double CenterFrequency
        {
            get
            {
                return this.mSweepParams.CenterFrequency;
            }
        }
        public double ResolutionBW
        {
            get
            {
                return this.mSweepParams.ResolutionBW; 
            }
        }
        public double OBWPercentagePwr
        {
            get;
            set;
        }

        public double Xdb
        {
            get;
            set;
        }

        public double NoiseBwRatio
        {
            get;
            set;
        }
        /// <summary>
        /// Averaging is fixed off, with a count of 1 and NonAverage, so each calculation uses a
        /// single trace.
        /// </summary>
        public bool AverageState
        {
            get {return false;}
        }
        public int AverageCounter
        {
            get { return 1; }
        }
        public OccupiedBWCalcEngine.AverageTypeSelection AverageType
        {
            get
            {
                return OccupiedBWCalcEngine.AverageTypeSelection.NonAverage;
            }
        }
        #endregion
        public double TxFrequency
        {
            get;
            set;
        }
        internal double  ObwResult
        {
            get;
            private set;
        }
        internal double  TotalPowerResult
        {
            get;
            private set;
        }
        internal double  TransmitFreqErrorResult
        {
            get;
            private set;
        }
        internal double  XdBBandwidthResult
        {
            get;
            private set;
        }
    }
} // end name space
