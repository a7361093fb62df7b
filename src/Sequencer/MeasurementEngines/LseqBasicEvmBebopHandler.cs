/*
 * Drives a Bebop EVM computation. Settings live in m_Variables under the NameStrings keys and are
 * mirrored into the m_parameterData table before each run. Results are read back from m_outputData
 * into m_Variables. Enabling prepares resources: it selects the flexdemod mediator and evm
 * measurement and fetches the parameter table. ExecuteTask then pushes any changed parameters,
 * sets input data, calls go and converts the outputs according to the modulation format. An abort
 * flag, set by AbortTask and cleared by Setup, stops a run at several checkpoints and skips
 * OnCompleted.
 */
namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    #region using statements
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using Agilent.Common;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.MAC.Sequencer;
    using Bebop;
    #endregion

    public class LseqBasicEvmBebopHandler : LseqBebopHandlerBase
    {
        /// <summary>
        /// True from InitBebopInterface until a run completes. It forces ApplyBebopParameters to
        /// resend the whole table even when no value changed, because that table was just
        /// refetched.
        /// </summary>
        private bool            m_isRestarted;
        /// <summary>
        /// Set during one ApplyBebopParameters pass when any entry in m_parameterData was updated.
        /// </summary>
        private bool            m_parameterChanged;
        #region protected members

        protected EngineThread m_thread;
        /// <summary>
        /// Last code from reportError after go, exposed as BebopErrorID.
        /// </summary>
        protected int m_error;
        protected bool m_paramsChanged;
        /// <summary>
        /// Filled by getParameterData and edited entry by entry in ApplyBebopParameters.
        /// ClearBebopInterface empties this table and m_outputData.
        /// </summary>
        protected Hashtable m_parameterData = new Hashtable();
        protected Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// Static, so every handler shares the path set by the most recent constructor.
        /// </summary>
        private static string m_LogFilePath;
        
        #endregion

        #region public members
        /// <summary>
        /// Each string is both the m_Variables key and, where passed to ApplyBebopParameter or read
        /// in ProcessResults, the key in the Bebop parameter or output table, so renaming one
        /// changes both lookups.
        /// </summary>
        public class NameStrings
        {
            //Name of this measurement handler
            public static readonly string BasicEvmBebopHandler = "BasicEvmBebopHandler";
            public static readonly string BasicEvmBebopDiagLog = "BasicEvmBebopDiagLog";

            ///flex_demod/evm parameters
            public static readonly string Alpha = "alpha";
            public static readonly string BDifferential = "bDifferential";
            public static readonly string CodeWordLength = "codeWordLength";
            public static readonly string CompensateDroop = "compensateDroop";
            public static readonly string CompensateIQOffset = "compensateIQOffset";
            public static readonly string FlexModulationFormat = "flexModulationFormat";
            public static readonly string MeasFilterType = "measFilterType";
            public static readonly string RefFilterType = "refFilterType";
            public static readonly string ResultLengthInSymbol = "resultLengthInSymbol";
            public static readonly string SamplesPerSymbol = "samplesPerSymbol";
            public static readonly string SpectralInversionFlag = "spectralInversionFlag";
            public static readonly string SymbolRate = "symbolRate";
            public static readonly string SyncMode = "syncMode";

            public static readonly string clockErrorEstimationFlag = "clockErrorEstimationFlag";
            public static readonly string preFrequencyEstimationFlag = "preFrequencyEstimationFlag";


            ///flex_demod parameters
            public static readonly string AutoSync = "autoSync";
            public static readonly string CarrierMode = "carrierMode";
            public static readonly string ClockErrorCompensationFlag =
                "clockErrorCompensationFlag";
            public static readonly string DemodBitsComputeFlag =
                "demodBitsComputeFlag";
            public static readonly string IQConstellationComputeFlag =
                "IQConstellationComputeFlag";
            public static readonly string MinBurstLengthSymbols =
                "minBurstLengthSymbols";

            ///evm results
            public static readonly string SymbolRmsEvmRes = "symbolRmsEVM";
            public static readonly string SymbolPeakEvmRes = "symbolPeakEVM";
            public static readonly string SymbolOffsetRmsEvmRes = "symbolOffsetRmsEVM";
            public static readonly string SymbolOffsetPeakEvmRes = "symbolOffsetPeakEVM";

            ///flex_demod results
            public static readonly string FrequencyErrorRes =
                "symbolRmsFrequencyError";
            /// <summary>
            /// Output-only key: read from m_outputData to derive SymbolRateErrorRes and never
            /// stored in m_Variables.
            /// </summary>
            public static readonly string ClkDriftRes = "clkDrift";
            public static readonly string FrequencyDeviationRes =
                "frequencyDeviation";
            public static readonly string SymbolRateErrorRes = "symbolRateError";
        };

        /// <summary>
        /// Getters unbox the stored object, so each m_Variables entry must hold exactly the type
        /// added in ConstructVariables; any other type raises InvalidCastException.
        /// </summary>
        [Category ("Basic Evm Bebop Handler Parameters")]
        public string FlexModulationFormat
        {
            get { return (string)m_Variables[NameStrings.FlexModulationFormat].Value; }
            set { m_Variables[NameStrings.FlexModulationFormat].Value = value; }
        }

        public double SymbolRate
        {
            get { return (double)m_Variables[NameStrings.SymbolRate].Value; }
            set { m_Variables[NameStrings.SymbolRate].Value = value; }
        }

        public int ResultLengthInSymbol
        {
            get { return (int)m_Variables[NameStrings.ResultLengthInSymbol].Value; }
            set { m_Variables[NameStrings.ResultLengthInSymbol].Value = value; }
        }
        
        [Category ("Basic Evm Bebop Handler Parameters")]
        public int CodeWordLength
        {
            get { return (int)m_Variables[NameStrings.CodeWordLength].Value; }
            set { m_Variables[NameStrings.CodeWordLength].Value = value; }
        }

        [Category ("Basic Evm Bebop Handler Parameters")]
        public bool CompensateIQOffset
        {
            get { return (bool)m_Variables[NameStrings.CompensateIQOffset].Value; }
            set { m_Variables[NameStrings.CompensateIQOffset].Value = value; }
        }

        [Category("Basic Evm Bebop Handler Parameters")]
        public string MeasFileter
        {
            get { return (string)m_Variables[NameStrings.MeasFilterType].Value; }
            set { m_Variables[NameStrings.MeasFilterType].Value = value; }
        }

        [Category("Basic Evm Bebop Handler Parameters")]
        public string RefFilter
        {
            get { return (string)m_Variables[NameStrings.RefFilterType].Value; }
            set { m_Variables[NameStrings.RefFilterType].Value = value; }
        }

        [Category("Basic Evm Bebop Handler Parameters")]
        public float FilterAlpha
        {
            get { return (float)m_Variables[NameStrings.Alpha].Value; }
            set { m_Variables[NameStrings.Alpha].Value = value; }
        }

        [Category("Basic Evm Bebop Handler Parameters")]
        public int SyncMode
        {
            get { return (int)m_Variables[NameStrings.SyncMode].Value; }
            set { m_Variables[NameStrings.SyncMode].Value = value; }
        }

        [Category("Basic Evm Bebop Handler Parameters")]
        public int SamplesPerSymbol
        {
            get { return (int)m_Variables[NameStrings.SamplesPerSymbol].Value; }
            set { m_Variables[NameStrings.SamplesPerSymbol].Value = value; }
        }

        [Category("Basic Evm Bebop Handler Parameters")]
        public bool BasicEvmBebopDiagLog
        {
            get { return (bool)m_Variables[NameStrings.BasicEvmBebopDiagLog].Value; }
            set { m_Variables[NameStrings.BasicEvmBebopDiagLog].Value = value; }
        }

        #endregion

        #region Results Outputs

        /// <summary>
        /// These read-only properties expose values that only ProcessResults writes.
        /// </summary>
        [Category ("Basic Evm Bebop Handler Results")]
        public double SymbolRmsEvmRes
        {
            get { return (double)m_Variables[NameStrings.SymbolRmsEvmRes].Value; }
        }

        [Category ("Basic Evm Bebop Handler Results")]
        public double SymbolPeakEvmRes
        {
            get { return (double)m_Variables[NameStrings.SymbolPeakEvmRes].Value; }
        }

        public double SymbolOffsetRmsEvmRes
        {
            get { return (double)m_Variables[NameStrings.SymbolOffsetRmsEvmRes].Value; }
        }

        [Category ("Basic Evm Bebop Handler Results")]
        public double SymbolOffsetPeakEvmRes
        {
            get { return (double)m_Variables[NameStrings.SymbolOffsetPeakEvmRes].Value; }
        }

        [Category ("Basic Evm Bebop Handler Results")]
        public double FrequencyErrorRes
        {
            get { return (double)m_Variables[NameStrings.FrequencyErrorRes].Value; }
        }

        [Category ("Basic Evm Bebop Handler Results")]
        public double FrequencyDeviationRes
        {
            get { return (double)m_Variables[NameStrings.FrequencyDeviationRes].Value; }
        }

        [Category ("Basic Evm Bebop Handler Results")]
        public double SymbolRateErrorRes
        {
            get { return (double)m_Variables[NameStrings.SymbolRateErrorRes].Value; }
        }

        [Category("Basic Evm Bebop Handler Results")]
        public int BebopErrorID
        {
            // Holds the code from the latest go, even when that run was then aborted.
            get
            {
                return m_error;
            }
        }
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Passed to setMediator and setMeasurement, in that order, by InitBebopInterface.
        /// </summary>
        public static readonly string MediatorName = "flexdemod";
        public static readonly string FacadeName = "evm";

        private Bebop.ManagedVector m_inputVector = new ManagedVector();

        #endregion

        #region constructors

        public LseqBasicEvmBebopHandler (IBebopServer bebopServer) : base (bebopServer)
        {
            System.Diagnostics.Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, "LseqBasicEvmBebopHandler", NameStrings.BasicEvmBebopHandler);
            // The log folder sits under the user's Personal folder, and CreateDirectory leaves an
            // existing folder as is. ExecuteTask uses the path only when diagnostic logging is on.
            m_LogFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\SeqAn\data\Log\";
            System.IO.Directory.CreateDirectory(m_LogFilePath);
            // ExecuteTask is registered under the name Execute on a thread object named after this
            // handler.
            m_thread = new EngineThread(this.ToString());
            m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
        }

        #endregion

        #region protected methods

        /// <summary>
        /// These defaults fix each value's boxed type, which the getters and ApplyBebopParameters
        /// unbox exactly: SymbolRate and samplingFrequency are double, Alpha is float, and counts
        /// and modes are int.
        /// </summary>
        protected override void ConstructVariables ()
        {
            this.m_Variables.Add("AcquisitionPoints", 0);

            this.m_Variables.Add("Data", MeasEngineBase.InitArraySegF);
            this.m_Variables.Add(NameStrings.BasicEvmBebopDiagLog, false);
            this.m_Variables.Add(NameStrings.BDifferential, false);
            this.m_Variables.Add(NameStrings.CompensateDroop, false);
            this.m_Variables.Add(NameStrings.MeasFilterType, "NONE");
            this.m_Variables.Add(NameStrings.SpectralInversionFlag, false);

            //parameters mapping to bebop flex_demod measurement
            this.m_Variables.Add(NameStrings.AutoSync, false);
            this.m_Variables.Add(NameStrings.CarrierMode, 1);
            this.m_Variables.Add(NameStrings.ClockErrorCompensationFlag, false);
            this.m_Variables.Add(NameStrings.DemodBitsComputeFlag, false);
            this.m_Variables.Add(NameStrings.IQConstellationComputeFlag, false);
            this.m_Variables.Add(NameStrings.MinBurstLengthSymbols, 1);

            //parameters mapping to bebop evm raw estimator
            this.m_Variables.Add(NameStrings.Alpha, 0.9f);
            this.m_Variables.Add(NameStrings.RefFilterType, "HALF_SINE");

            //parameters mapping to bebop flex_proc
            this.m_Variables.Add(NameStrings.FlexModulationFormat, "OQPSK");
            this.m_Variables.Add(NameStrings.ResultLengthInSymbol, 1001);
            this.m_Variables.Add(NameStrings.CodeWordLength, 1);
            // Has no property or NameStrings key; only ApplyBebopParameters reads it, narrowing
            // 1e7 to Single.
            this.m_Variables.Add("samplingFrequency", 1e7);
            this.m_Variables.Add(NameStrings.SymbolRate, 1e6);
            this.m_Variables.Add(NameStrings.SyncMode, 0);
            this.m_Variables.Add(NameStrings.SamplesPerSymbol, 2);
            this.m_Variables.Add(NameStrings.CompensateIQOffset, false);

            //parameters maping to flexdemod
            this.m_Variables.Add(NameStrings.clockErrorEstimationFlag, true);
            this.m_Variables.Add(NameStrings.preFrequencyEstimationFlag, false);


            //results
            this.m_Variables.Add(NameStrings.SymbolPeakEvmRes, Double.NaN);
            this.m_Variables.Add(NameStrings.SymbolRmsEvmRes, Double.NaN);
            this.m_Variables.Add(NameStrings.SymbolOffsetPeakEvmRes, Double.NaN);
            this.m_Variables.Add(NameStrings.SymbolOffsetRmsEvmRes, Double.NaN);
            this.m_Variables.Add(NameStrings.FrequencyErrorRes, Double.NaN);
            this.m_Variables.Add(NameStrings.SymbolRateErrorRes, Double.NaN);
            this.m_Variables.Add(NameStrings.FrequencyDeviationRes, Double.NaN);
        }

        protected override void OnAllocateArraySegments (object sender, EventArgs args)
        {
            // The base handler runs first, then the overridable hook.
            base.OnAllocateArraySegments (sender, args);
            DoOnAllocateArraySegments ();
        }

        /// <summary>
        /// Empty hooks for derived handlers; PrepareResources, ReleaseResources and Initialize call
        /// them in fixed places.
        /// </summary>
        protected virtual void DoOnAllocateArraySegments ()
        {
        }

        protected virtual void InitializeArrays ()
        {
        }
        #endregion

        #region public methods

        /// <summary>
        /// The getter returns m_Enabled, which changes only after PrepareResources or
        /// ReleaseResources finishes, so Setup and Execute still see the old state during that
        /// work. Setting true again reruns PrepareResources, which clears and refetches the
        /// parameter table.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                        PrepareResources ();
                    else
                        ReleaseResources ();
                }
                m_Enabled = value;
            }
        }


        /// <summary>
        /// Rebuilds the Bebop tables only when an interface exists; without one, only
        /// InitializeArrays runs.
        /// </summary>
        public override void Initialize (IMac obj)
        {
            System.Diagnostics.Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, "Initialize", NameStrings.BasicEvmBebopHandler);
            InitializeArrays ();
            if (BebopInterface != null)
            {
                ClearBebopInterface ();
                InitBebopInterface ();
            }
        }

        /// <summary>
        /// Clears the abort flag left by AbortTask. A disabled handler returns first and keeps the
        /// flag, so it stays aborted until Setup runs while enabled.
        /// </summary>
        public override void Setup ()
        {
            System.Diagnostics.Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, "Setup", NameStrings.BasicEvmBebopHandler);
            if (!m_Enabled)
                return;

            m_aborted = false;
        }

        /// <summary>
        /// Runs on the caller's thread and does nothing when disabled or aborted since the last
        /// Setup.
        /// </summary>
        public override void Execute ()
        {
            System.Diagnostics.Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, "Execute", NameStrings.BasicEvmBebopHandler);

            if (!m_Enabled || m_aborted)
                return;
            ExecuteTask ();
        }

        /// <summary>
        /// Parameters are pushed before input data is set and go is called. If m_aborted is set at
        /// either check, the method returns without processing results, leaves m_isRestarted set
        /// and raises no OnCompleted, so the previous results stay.
        /// </summary>
        protected virtual void ExecuteTask()
        {
            this.ApplyBebopParameters();
            if (m_aborted)
                return;

            SetInputData();
            // The parameter dump comes after ApplyBebopParameters, so it records the values go
            // will use.
            var bDiagLog = (bool) m_Variables[NameStrings.BasicEvmBebopDiagLog].Value;
            if (bDiagLog)
            {
                BebopDebug.StoreBebopParams(this, m_LogFilePath);
            }
            BebopInterface.go();
            // The error code is taken before the abort check, so it is kept even for an aborted
            // run.
            m_error = BebopInterface.reportError();
            if (m_aborted)
                return;

            m_noError = BebopInterface.getOutputData(this.m_outputData, true);
            ProcessResults();
            
            // Cleared only here, after results are stored, so a run that aborted earlier still
            // resends the full table next time.
            m_isRestarted = false;
            OnCompleted();
        }

        /// <summary>
        /// Clearing and then initialising leaves m_parameterData holding a fresh copy from Bebop
        /// and sets m_isRestarted, so the next ApplyBebopParameters always calls setParameterData
        /// and init.
        /// </summary>
        public override void PrepareResources()
        {
            InitializeArrays();
            ClearBebopInterface();
            InitBebopInterface();
            ClearArray();
        }

        /// <summary>
        /// Empties both tables, so ApplyBebopParameter finds no keys until PrepareResources or
        /// Initialize refills them.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ClearArray();
        }

        protected virtual void ClearArray()
        {
        }

        /// <summary>
        /// ApplyBebopParameters checks the flag once and ExecuteTask checks it twice; abortMeas is
        /// called only when an interface exists.
        /// </summary>
        protected override void AbortTask()
        {
            m_aborted = true;
            if (BebopInterface != null)
                BebopInterface.abortMeas();
        }

        protected override void Dispose(bool disposing)
        {
            // The thread is disposed only on the disposing path, but the reference is dropped on
            // both paths before the base handler runs.
            if (disposing && m_thread != null)
                m_thread.Dispose();
            m_thread = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each ApplyBebopParameter call writes only values that differ, and the results are ORed,
        /// so one change anywhere triggers a push. Example: changing SymbolRate from 1e6 to 2e6
        /// updates one entry and sets m_parameterChanged, so setParameterData and then init run. A
        /// pass with no changes after a completed run sends nothing.
        /// </summary>
        public virtual void ApplyBebopParameters()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopParameters", NameStrings.BasicEvmBebopHandler);
            if (m_aborted)
                return;

            m_parameterChanged = false;

            lock (m_lock)
            {
                //parameters mapping to flex_proc
                m_parameterChanged |= this.ApplyBebopParameter<Single>(this.m_parameterData, "samplingFrequency", (Single)(double)m_Variables["samplingFrequency"].Value) ;
                m_parameterChanged|=this.ApplyBebopParameter<Single>(this.m_parameterData, NameStrings.SymbolRate, (Single)(double)m_Variables[NameStrings.SymbolRate].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.clockErrorEstimationFlag, (bool) m_Variables[NameStrings.clockErrorEstimationFlag].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.preFrequencyEstimationFlag, (bool)m_Variables[NameStrings.preFrequencyEstimationFlag].Value);

                //parameters mapping to flex_demod
                m_parameterChanged|=this.ApplyBebopParameter<string>(this.m_parameterData, NameStrings.RefFilterType, (string)m_Variables[NameStrings.RefFilterType].Value);
                m_parameterChanged|=this.ApplyBebopParameter<string>(this.m_parameterData, NameStrings.MeasFilterType, (string)m_Variables[NameStrings.MeasFilterType].Value);
                // Alpha is stored as float, so it unboxes directly.
                m_parameterChanged|=this.ApplyBebopParameter<Single>(this.m_parameterData, NameStrings.Alpha, (Single)m_Variables[NameStrings.Alpha].Value);
                m_parameterChanged|=this.ApplyBebopParameter<string>(this.m_parameterData, NameStrings.FlexModulationFormat, (string)m_Variables[NameStrings.FlexModulationFormat].Value);
                m_parameterChanged|=ApplyBebopParameter<Int32>(m_parameterData, NameStrings.CodeWordLength, (Int32)m_Variables[NameStrings.CodeWordLength].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.AutoSync, (bool)m_Variables[NameStrings.AutoSync].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.BDifferential, (bool) m_Variables[NameStrings.BDifferential].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.CompensateDroop, (bool) m_Variables[NameStrings.CompensateDroop].Value);
                m_parameterChanged|=this.ApplyBebopParameter<Int32>(this.m_parameterData, NameStrings.CarrierMode, (int) m_Variables[NameStrings.CarrierMode].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.ClockErrorCompensationFlag,
                                                     (bool) m_Variables[NameStrings.ClockErrorCompensationFlag].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.CompensateIQOffset,
                                                     (bool) m_Variables[NameStrings.CompensateIQOffset].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.DemodBitsComputeFlag,
                                                     (bool) m_Variables[NameStrings.DemodBitsComputeFlag].Value);
                m_parameterChanged|=this.ApplyBebopParameter<bool>(this.m_parameterData, NameStrings.IQConstellationComputeFlag,
                                                     (bool) m_Variables[NameStrings.IQConstellationComputeFlag].Value);
                m_parameterChanged|=this.ApplyBebopParameter<Int32>(this.m_parameterData, NameStrings.MinBurstLengthSymbols,
                                                      (int) m_Variables[NameStrings.MinBurstLengthSymbols].Value);
                m_parameterChanged|=this.ApplyBebopParameter<Int32>(this.m_parameterData, NameStrings.ResultLengthInSymbol,
                                                       (Int32)m_Variables[NameStrings.ResultLengthInSymbol].Value);
                m_parameterChanged|=this.ApplyBebopParameter<Int32>(this.m_parameterData, NameStrings.SamplesPerSymbol,
                                                      (int) m_Variables[NameStrings.SamplesPerSymbol].Value);
                m_parameterChanged|=ApplyBebopParameter<bool>(m_parameterData, NameStrings.SpectralInversionFlag, (bool) m_Variables[NameStrings.SpectralInversionFlag].Value);
                m_parameterChanged|=this.ApplyBebopParameter<Int32>(this.m_parameterData, NameStrings.SyncMode,
                                                  (int) m_Variables[NameStrings.SyncMode].Value);


                //Apply parameters to bebop
                if (!m_aborted)
                {
                    // Each time the table is sent, init follows it.
                    if (m_isRestarted || m_parameterChanged)
                    {
                        m_noError = BebopInterface.setParameterData(m_parameterData);
                        m_noError = BebopInterface.init();
                    }
                }

            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Tables are emptied, mediator and measurement are selected, and then getParameterData
        /// refills m_parameterData. That supplies the keys ApplyBebopParameter needs, and
        /// m_isRestarted makes the next pass push them.
        /// </summary>
        protected void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                ClearBebopInterface();
                BebopInterface.setMediator(MediatorName);
                BebopInterface.setMeasurement(FacadeName);
                m_noError = BebopInterface.getParameterData(this.m_parameterData, true);
                m_isRestarted = true;
            }
        }

        public void ClearBebopInterface()
        {
            // Empties only the local tables and makes no call on the Bebop interface.
            this.m_parameterData.Clear();
            this.m_outputData.Clear();
        }

        protected virtual void ConstructOutputDataVector(Hashtable outputData)
        {
            
        }

        /// <summary>
        /// Uses Equals on the stored object. The key must already exist, since a missing key yields
        /// null and Equals then throws NullReferenceException. The stored value must have the same
        /// boxed type, or it always counts as different. Example: a stored 1e6f against 1e6f is
        /// equal and nothing is written.
        /// </summary>
        private bool ApplyBebopParameter<T> (Hashtable parameters, String key, T src)
        {
            bool difference = !(parameters[key].Equals (src));
            if (difference)
                parameters[key] = src;
            return difference;
        }

        /// <summary>
        /// Each output read unboxes the exact type in m_outputData: double for the EVM values and
        /// frequency error, float for clkDrift and frequencyDeviation. A missing key yields null
        /// and throws, leaving any m_Variables writes already made in place.
        /// </summary>
        private void ProcessResults ()
        {
            // The result lists calculated by EVM calculator is different, depend on the modulation format which is set. Therefore they
            // should be handled with difference
            var modulation = (string)m_Variables[NameStrings.FlexModulationFormat].Value;
            // Exact, case-sensitive match: only the string OQPSK takes the EVM branch. Any other
            // format reports NaN for the EVM values and reads frequencyDeviation instead.
            if (modulation == "OQPSK")
            {
                this.m_Variables[NameStrings.SymbolRmsEvmRes].Value =
                    (double)this.m_outputData[NameStrings.SymbolRmsEvmRes];
                
                this.m_Variables[NameStrings.SymbolPeakEvmRes].Value =
                    (double)this.m_outputData[NameStrings.SymbolPeakEvmRes];
                
                this.m_Variables[NameStrings.SymbolOffsetRmsEvmRes].Value =
                    (double)this.m_outputData[NameStrings.SymbolOffsetRmsEvmRes];
                
                this.m_Variables[NameStrings.SymbolOffsetPeakEvmRes].Value =
                    (double)this.m_outputData[NameStrings.SymbolOffsetPeakEvmRes];
                
                // Example: clkDrift 3 with SymbolRate 2e6 gives 3 * 1e6 / 2e6 = 1.5. A SymbolRate
                // of 0 gives infinity, or NaN when clkDrift is also 0.
                float clkDrift = (float)this.m_outputData[NameStrings.ClkDriftRes];
                this.m_Variables[NameStrings.SymbolRateErrorRes].Value =
                    (clkDrift * 1e6)/(double)this.m_Variables[NameStrings.SymbolRate].Value;

                this.m_Variables[NameStrings.FrequencyDeviationRes].Value = Double.NaN;
            }
            else
            {
                this.m_Variables[NameStrings.SymbolRmsEvmRes].Value = Double.NaN;
                this.m_Variables[NameStrings.SymbolPeakEvmRes].Value = Double.NaN;
                this.m_Variables[NameStrings.SymbolOffsetRmsEvmRes].Value = Double.NaN;
                this.m_Variables[NameStrings.SymbolOffsetPeakEvmRes].Value =Double.NaN;

                float clkDrift = (float)this.m_outputData[NameStrings.ClkDriftRes];
                this.m_Variables[NameStrings.SymbolRateErrorRes].Value =
                    (clkDrift * 1e6)/(double)this.m_Variables[NameStrings.SymbolRate].Value;

                // Unboxed as float, then widened to double.
                this.m_Variables[NameStrings.FrequencyDeviationRes].Value =
                    (double) (float) this.m_outputData[NameStrings.FrequencyDeviationRes];
            }

            // Set common results
            this.m_Variables[NameStrings.FrequencyErrorRes].Value =
                (double)this.m_outputData[NameStrings.FrequencyErrorRes];

        }

        #endregion
    }
}
