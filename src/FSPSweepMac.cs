/*
 * Runs the FSP sweep measurement on top of the swept-measurement base class, passing each acquired
 * sweep through an FSPSweepEngine for averaging or hold. Initialize creates the engine from the
 * base's float array manager, subscribes to its Completed event and registers its Execute method
 * on m_Thread under the name ExecuteEngine. After acquisition, DoPostProcess hands the data, the
 * averaging settings and the previous trace to the engine and signals ExecuteEngine.
 * OnCalculationDone then publishes the engine's trace as SpectrumTrace and raises this
 * measurement's completed event. Settings and results live partly in private fields and partly in
 * the base's m_Variables entries created in ConstructVariables.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

using Agilent.SA.Types;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Main class of FSP Sweep measurement
    /// </summary>
    [MacEngineAttribute("FSP Sweep Measurement Class", "Measurement")]
    public class FSPSweepMac : MacGateSweptMeasBase
    {
        #region Private members
        /// <summary>
        /// Created in Initialize and null until then, so members that use it without a null check
        /// need Initialize to have run first.
        /// </summary>
        private FSPSweepEngine m_FspSweepEngine;	// Measurment engine for FSP Sweep Measurement

        private double[] m_Data;					// Data array storing the Frequency of the input signal.
        /// <summary>
        /// Copied into the engine on each sweep while averaging is on; 0 or less turns averaging
        /// off in the engine, and 1 marks the first sweep.
        /// </summary>
        private int m_averageCount;
        private int m_averageNumber = 10;
        private AverageModeEnum m_averageMode;
        private AverageTypeEnum m_averageType;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor of FSPSweepMac
        /// </summary>
        public FSPSweepMac() : base()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor FSPSweepMac()", "FSPSweep");
        }
        #endregion

        #region Public methods
        public FSPSweepEngine FSPSwpEngine
        {
            get
            {
                return m_FspSweepEngine;
            }
            set
            {
                m_FspSweepEngine = value;
            }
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
                // The engine follows the measurement's enabled state; disabling it also drops the
                // engine's TraceData.
                if (null != m_FspSweepEngine)
                {
                    m_FspSweepEngine.Enabled = value;
                }

                // Enabling allocates the engine's buffers through PrepareResources, which needs
                // the engine created in Initialize; disabling releases the published traces.
                if (value)
                {
                    PrepareResources();
                }
                else
                {
                    ReleaseResources();
                }
            }
        }

        public override void PrepareResources()
        {
            base.PrepareResources();
            // The engine's buffers are taken after the base's resources, from the array manager
            // the engine received in Initialize.
            this.m_FspSweepEngine.PrepareResource();
        }

        public override void ReleaseResources()
        {
            // Immediately clean our data to release memory
            m_Variables["SpectrumTrace"].Value = null;
            // Both trace references held in m_Variables are dropped before the base releases its
            // own resources.
            PreviousSpectrumTrace = null;
            
            base.ReleaseResources();
        }
        #endregion

        #region FSP Sweep Paramters (input)

        /// <summary>
        /// These four averaging properties use private fields, not the m_Variables entries of the
        /// same names, so writing one does not change the other.
        /// </summary>
        [Category("FSP Sweep Parameters")]
        public int AverageCount
        {
            get
            {
                return m_averageCount;
            }
            set
            {
                this.m_averageCount = value;
            }
        }
        
        [Category("FSP Sweep Parameters")]
        public int AverageNumber
        {
            get
            {
                return m_averageNumber;
            }
            set
            {
                this.m_averageNumber = value;
            }
        }

        [Category("FSP Sweep Parameters")]
        public AverageModeEnum AverageMode
        {
            get
            {
                return m_averageMode;
            }
            set
            {
                this.m_averageMode = value;
            }
        }

        [Category("FSP Sweep Parameters")]
        public AverageTypeEnum AverageType
        {
            get
            {
                return m_averageType;
            }

            set
            {
                m_averageType = value;
            }
        }

        /// <summary>
        /// Gets or sets the noise BW ratio.
        /// </summary>
        /// <value>Noise BW ratio.</value>
        [Category("FSP Sweep Parameters")]
        public double NoiseBwRatio
        {
            get
            {
                // The cast works with the default value because that value is registered as the
                // double 1.06.
                return (double)m_Variables["NoiseBwRatio"].Value;
            }

            set
            {
                m_Variables["NoiseBwRatio"].Value = value;
            }
        }
        #endregion

        #region Other parameter (input)
        [Category("FSP Sweep Parameters")]
        public double[] PreviousSpectrumTrace
        {
            get
            {
                // DoPostProcess reads this as the previous sweep to average against; a null value
                // skips that copy.
                return (double[])m_Variables["PreviousSpectrumTrace"].Value;
            }
            set
            {
                m_Variables["PreviousSpectrumTrace"].Value = value;
            }
        }
        #endregion
        #region FSP Sweep values (Result)
        /// <summary>
        /// Gets the spectrum trace.  Contains the frequency domain measurement result.
        /// </summary>
        /// <value>The spectrum trace.</value>
        [Category("FSP Sweep Results")]
        public double[] SpectrumTrace
        {
            get
            {
                return (double[])m_Variables["SpectrumTrace"].Value;
            }
        }

        /// <summary>
        /// Gets the status bits.  Contains the measurement status flags gathered from the analysis chain.
        /// </summary>
        /// <value>The status bits.</value>
        [Category("FSP Sweep Results")]
        public System.Collections.Hashtable StatusBits
        {
            get
            {
                return (Hashtable)m_Variables["StatusBits"].Value;
            }
        }

        [Category("FSP Sweep Results")]
        public System.Collections.Hashtable ErrorStatus
        {
            get
            {
                return (Hashtable)m_Variables["ErrorStatus"].Value;
            }
        }

        /// <summary>
        /// Frequency array storing the Frequency value of the input signal.
        /// </summary>
        [Category("FSP Sweep Results")]
        public double[] Data
        {
            get
            {
                return (this.m_Data);
            }
            set
            {
                m_Data = value;
            }
        }

        [Category("FSP Sweep Results")]
        public double[] SyncTrace
        {
            get
            {
                return (double[])m_Variables["SyncTrace"].Value;
            }
        }

        [Category("FSP Sweep Results")]
        public double[] ZeroSpanTrace
        {
            get
            {
                return (double[])m_Variables["ZeroSpanTrace"].Value;
            }
        }
        #endregion
        #region Overridden virtual functions
        /// <summary>
        /// Construct all variables  properties 
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // Registers the default variable values. SpectrumTrace, PreviousSpectrumTrace,
            // SyncTrace and ZeroSpanTrace all start on one shared zero-length array, so filling
            // one in place cannot affect the others before they are replaced.
            m_Variables.Add("NoiseBwRatio", 1.06);
            m_Variables.Add("AverageNumber", 10);
            m_Variables.Add("AverageCount", 0);
            m_Variables.Add("AverageState", false);
            m_Variables.Add("AverageMode", "Exp");
            // Stored as FSPSweepEngine.AverageTypeSelection, while the AverageType property holds
            // an AverageTypeEnum in its own field.
            m_Variables.Add("AverageType", FSPSweepEngine.AverageTypeSelection.Average);
            double[] spectrumTrace = new double[0];
            m_Variables.Add("SpectrumTrace", spectrumTrace);
            m_Variables.Add("PreviousSpectrumTrace", spectrumTrace);
            m_Variables.Add("StatusBits", null);
            m_Variables.Add("ErrorStatus", null);
            m_Variables.Add("SyncTrace", spectrumTrace);
            m_Variables.Add("ZeroSpanTrace", spectrumTrace);
        }

        /// <summary>
        /// SetupTask
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "FSPSweep");
			// m_LockValue is static, so setup of every FSPSweepMac instance is serialized on one
			// lock.
			lock( m_LockValue)
			{
				if (this.PreviousSpectrumTrace != null)
				{
					// initialize the previoussweep with a very small number
					for (int loopCount = 0; loopCount < PreviousSpectrumTrace.Length; loopCount++)
					{
						// Each point of the previous trace becomes the lowest double before the
						// base setup runs; with the default empty array this loop does nothing.
						PreviousSpectrumTrace[loopCount] = double.MinValue;
					}
				}
				base.SetupTask();
			}
        }

        /// <summary>
        /// SetPhysicsParams
        /// </summary>
        protected override void SetPhysicsParams()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetPhysicsParams", "FSPSweep");

            base.SetPhysicsParams();
        }
		/// <summary>
		/// Shared objects mutex.
		/// </summary>
		private static object m_LockValue = new object();

        /// <summary>
        /// ExecuteTask
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "FSPSweep");

            // An aborted measurement skips the base execute step.
            if (!m_Aborted)
            {
                base.ExecuteTask();

            }
        }

        /// <summary>
        /// Ends the measurement if one is in progress.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Abort", "FSPSweep");
            // The base abort runs first, then the engine raises its Aborted event if the engine
            // exists.
            base.AbortTask();

            if (null != m_FspSweepEngine)
            {
                m_FspSweepEngine.Abort();
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="handler"></param>
        public override void Initialize(IMac handler)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "FSPSweep");
            base.Initialize(handler);

            // The engine uses the base's float array manager and the engine's default 11000-point
            // capacity.
            m_FspSweepEngine = new FSPSweepEngine(GetArrayManagerMac<float>());
            // Engine completion is routed to OnCalculationDone, which publishes SpectrumTrace.
            m_FspSweepEngine.Completed += OnCalculationDone;

            if (m_AcqHandler != null)
            {
                // Selects the FFT configuration the acquisition handler uses for this
                // measurement's sweeps.
                m_AcqHandler.SweepFftConfigType = FftConfigType.TfifSplitFftMux;
            }

            // The name ExecuteEngine must match the SignalEvent call in DoPostProcess, or the
            // engine never runs.
            m_Thread.AddMethod("ExecuteEngine", new EngineThread.EventDelegate(m_FspSweepEngine.Execute));
        }

        // Data Process when Adc Status are Adc_Saturated, Adc_Zero, and Ok
        protected override void DoPartialDataProcess()
        {
            // Not applicable to FSP Sweep
        }

        protected override void DoSyncTraceProcess()
        {
            //
            // Get the data after the sweep completed.
            //
            m_Variables["SyncTrace"].Value = SyncTraceAcqHandler.Data;
        }

        protected override void DoZeroSpanTraceProcess()
        {
            //
            // Get the data after the sweep completed.
            //
            m_Variables["ZeroSpanTrace"].Value = ZeroSpanAcqHandler.Data;
        }


        // Generic trace process
        protected override void DoTraceProcess()
        {
        }

        protected override void DoPostProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqDataReady", "FSPSweep");
            // Nothing is handed to the engine after an abort.
            if (m_Aborted)
            {
                return;
            }

            double[] data = null;

            if (m_AcqHandler != null)
            {
                data = m_AcqHandler.Data;
                // The status and error tables come from the same handler as the data and are
                // published before the engine runs.
                m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;
                m_Variables["ErrorStatus"].Value = m_AcqHandler.ErrorsAndWarnings;
            }     
       
            // When no acquisition data arrives, a placeholder filled with -999 is built and handed
            // to the engine, so the sweep still completes.
            if (data == null)
            {
                // The placeholder length is DataAmount; a DataAmount of 0 gives an empty trace.
                data = new double[this.DataAmount];
                for (int loopCounter = 0; loopCounter < this.DataAmount; loopCounter++)
                {
                    data[loopCounter] = -999;
                }
            }

			// The engine holds this array by reference and rewrites it in place when averaging
			// applies.
			m_FspSweepEngine.TraceData = data;
			m_FspSweepEngine.AverageType = this.AverageType;
			// Type and state are set on every sweep, but the count only while averaging is on; a
			// stale count has no effect, because the engine's Execute checks the state first.
			m_FspSweepEngine.AverageStateOn = this.AverageState;

			if (this.AverageState)
			{                
				m_FspSweepEngine.AverageCount = this.AverageCount;
				// The previous sweep is copied only from the second sweep on; with a count of 1
				// the engine reseeds its previous buffer itself, and with 0 or less it skips
				// averaging. Example: a count of 3 with a 1001-point previous trace resizes the
				// engine buffer to 1001 points before the copy.
				if ((this.AverageCount > 1) && (PreviousSpectrumTrace != null))
				{
					m_FspSweepEngine.PreviousTraceDataArraySegmentFloat.Resize(PreviousSpectrumTrace.Length);
					m_FspSweepEngine.PreviousTraceDataArraySegmentFloat.CopyFrom(PreviousSpectrumTrace);
				}
			}

			if (false == m_Aborted)
			{
				// A second abort check after the setup above; the signal starts the engine's
				// Execute through the method registered in Initialize.
				m_Thread.SignalEvent("ExecuteEngine");
			}
        }

        /// <summary>
        /// Called when calculation engine finished.
        /// </summary>
        /// <param name="source">source object of the event</param>
        /// <param name="args">event arguments</param>
        private void OnCalculationDone(object source, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnCalculationDone", "FSPSweep");
            // Completed is raised from here only when the measurement was not aborted.
            if (!m_Aborted)
            {
                // SpectrumTrace receives the engine's trace reference, which holds the averaged or
                // held values when averaging ran.
                m_Variables["SpectrumTrace"].Value = m_FspSweepEngine.TraceData;
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Key names for the measurement variables; most match the entries registered in
        /// ConstructVariables.
        /// </summary>
        public class NameStrings
        {
            public const string AverageCount = "AverageCount";
            public const string AverageNumber = "AverageNumber";
            public const string AverageState = "AverageState";
            public const string AveragePercentage = "AveragePercentage";
            public const string AverageType = "AverageType";
            public const string AverageMode = "AverageMode";
            public const string NoiseBwRatio = "NoiseBwRatio";
            public const string SpectrumTrace = "SpectrumTrace";
            public const string SyncTrace = "SyncTrace";
            public const string ZeroSpanTrace = "ZeroSpanTrace";
            public const string PreviousSpectrumTrace = "PreviousSpectrumTrace";
            public const string NumValidBuckets = "NumValidBuckets";
            public const string ErrorStatus = "ErrorStatus";
        }
    }
}
