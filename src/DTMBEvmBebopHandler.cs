/*
 * Drives a DTMB EVM measurement through a Bebop analysis interface, using m_Variables as the store
 * that callers read and write. Apply copies parameters from m_Variables into m_parameterData and
 * pushes them to the interface. Each EvmAnalysis pass then sends the IQ vector, runs go(), reads
 * results into m_outputData and copies them back into m_Variables. In async mode a worker
 * EngineThread runs ExecuteTask when signalled; in sync mode Execute calls it directly.
 * Initialize() must run before the handler is enabled, because enabling calls ConstructOutputData,
 * which writes into vectors that InitializeArrays creates. Setup marks a restart so that the next
 * ExecuteTask calls Apply again.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Collections;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Handles events for DTMB Evm.
    /// </summary>
    public class DTMBEvmBebopHandler : BebopHandlerBase
    {
        /// <summary>
        /// Key strings for the handler's variables and Bebop table entries. The value, not the
        /// constant's name, is the key used in the tables, and several values differ from their
        /// names.
        /// </summary>
        public class NameStrings
        {
            //Inputs
            public const string Data = "Data";
            public const string AcquisitionPoints = "AcquisitionPoints";
            public const string EQCoeffHighAccuracy = "EQCoefficientHighAccuracy";
            public const string VariableSampledV = "variableSampledV";
            public const string Alpha = "alpha";
            public const string CodeWordLength = "codeWordLength";
            public const string MeasFilterType = "measFilterType";
            public const string RefFilterType = "refFilterType";
            public const string DataModulationFormat = "dataModulationFormat";
            public const string HeaderModulationFormat = "headerModulationFormat";
            public const string SamplingFrequency = "samplingFrequency";
            public const string SymbolRate = "symbolRate";
            public const string SegmentSizeInChips = "segmentSizeInChips";
            public const string EqualizerOn = "equalizerOn";
            public const string EqualizerUpdate = "equalizerUpdate";
            public const string EqualizerUpdateType = "equalizerUpdateType";
            public const string EqualizerSingleOn = "equalizerSingleOn";
            /// <summary>
            /// The key is "rejectFilterFlag"; only the constant's name says out-of-band filtering.
            /// </summary>
            public const string OutofBandFilteringFlag = "rejectFilterFlag";
            public const string SamplesPerSymbol = "samplesPerSymbol";
            public const string PreFrequencyEstimationFlag = "preFrequencyEstimationFlag";
            public const string IQRemovingFlag = "IQRemovingFlag";
            public const string Headeroffset = "headeroffset";
            public const string RequiredNumbOfFrame = "requiredNumbOfFrame";
            public const string HeaderLength = "headerLength";
            public const string ClientOffset = "clientOffset";
            public const string PNPhaseChange = "PNPhaseChange";
            /// <summary>
            /// Maps to the "modulationMode" key, which EvmAnalysis compares against "MULTICARRIER"
            /// to pick its execution path.
            /// </summary>
            public const string CarrierMode = "modulationMode";
            public const string SCEqLenInSymb = "equalizerLengthInSymbol";
            public const string SCEqAdaptConst = "equalizerAdaptationConstant";
            public const string SCEqReset = "equalizerReset";
            public const string SCEqHold = "equalizerHold";
            public const string clkEstimation = "clkEstimation";
            public const string SCUseClientEqualizer = "useClientEqualizer";
            public const string SCPilotInsertion = "pilotInsertion";
            public const string EnhanceSearch = "EnhanceSearch";
            public const string SIRefMax = "maxSIRefPower";
            public const string IQCompFlag = "IQCompFlag";
            //Outputs
            public const string HeaderPeakEVM = "HeaderPeakEVM";
            public const string HeaderPeakEVMIndex = "HeaderPeakEVMIndex";
            public const string HeaderPeakMagError = "HeaderPeakMagError";
            public const string HeaderPeakPhaseError = "HeaderPeakPhaseError";
            public const string HeaderRmsEVM = "HeaderRmsEVM";
            public const string HeaderRmsFreqError = "HeaderRmsFreqError";
            public const string HeaderRmsMagError = "HeaderRmsMagError";
            public const string HeaderRmsPhaseError = "HeaderRmsPhaseError";

            public const string SIPeakEVM = "SIPeakEVM";
            public const string SIPeakEVMIndex = "SIPeakEVMIndex";
            public const string SIPeakMagError = "SIPeakMagError";
            public const string SIPeakPhaseError = "SIPeakPhaseError";
            public const string SIRmsEVM = "SIRmsEVM";
            public const string SIRmsFreqError = "SIRmsFreqError";
            public const string SIRmsMagError = "SIRmsMagError";
            public const string SIRmsPhaseError = "SIRmsPhaseError";

            public const string UIPeakEVM = "UIPeakEVM";
            public const string UIPeakEVMIndex = "UIPeakEVMIndex";
            public const string UIPeakMagError = "UIPeakMagError";
            public const string UIPeakPhaseError = "UIPeakPhaseError";
            public const string UIRmsEVM = "UIRmsEVM";
            public const string UIRmsFreqError = "UIRmsFreqError";
            public const string UIRmsMagError = "UIRmsMagError";
            public const string UIRmsPhaseError = "UIRmsPhaseError";

            public const string ChannelFrequencyResponseV = "channelFrequencyResponseV";
            public const string channelResponseV = "channelResponseV";
            public const string DemodulateRefHeader = "demodulateRefHeader";
            public const string DemodulateRefSIData = "demodulateRefSIData";
            public const string DemodulateRefUIData = "demodulateRefUIData";
            public const string EqualizedDataV = "equalizedDataV";

            public const string PeakEVM = "PeakEVM";
            public const string PeakEVMIndex = "PeakEVMIndex";
            public const string PeakMagError = "PeakMagError";
            public const string PeakPhaseError = "PeakPhaseError";
            public const string RmsEVM = "RmsEVM";
            public const string RmsFreqError = "RmsFreqError";
            public const string RmsMagError = "RmsMagError";
            public const string RmsPhaseError = "RmsPhaseError";

            public const string dataRefV = "dataRefV";
            public const string instSpectrumV = "instSpectrumV";

            public const string instSpectrumRBW = "instSpectrumENBW";
            public const string clkErrorInHz = "clkErrorInHz";
            public const string AI = "AI";
			public const string QE = "QE";
        }

        /// <summary>
        /// Each trace segment is allocated MAX_RESULT_POINTS * 2 floats in PrepareResources, which
        /// is 500,000 floats per trace.
        /// </summary>
        private const int MAX_RESULT_POINTS = 250000;
        private const int MAX_CARRIER_NUM = 3780;
        /// <summary>
        /// Set once in the constructor. When true, no worker thread is created and Execute runs
        /// ExecuteTask on the caller's thread.
        /// </summary>
        protected bool m_isSyncMode;
        protected EngineThread m_thread;
        /// <summary>
        /// Holds the code from the most recent reportError call. In the ten-pass equalizer loop,
        /// only the last pass's code remains.
        /// </summary>
        protected int m_error;
        /// <summary>
        /// Holds the return value of whichever interface call ran last. Every call overwrites it,
        /// so it reflects only that one call.
        /// </summary>
        protected bool m_noError;
        /// <summary>
        /// Serializes the PrepareResources and ReleaseResources calls made from the Enabled setter.
        /// </summary>
        protected object m_lock = new object();
        /// <summary>
        /// Starts true and is set true again by SetupTask. ExecuteTask calls Apply only while it is
        /// true, then clears it.
        /// </summary>
        protected bool m_isRestarted = true;
        /// <summary>
        /// Parameter table fetched from the interface in Apply, overlaid with values from
        /// m_Variables, and written back. EvmAnalysis reuses it on later runs without fetching it
        /// again.
        /// </summary>
        protected Hashtable m_parameterData = new Hashtable();
        /// <summary>
        /// Rebuilt by ConstructOutputData with typed placeholders before each getOutputData call.
        /// GetOutputData casts its entries to those same types.
        /// </summary>
        protected Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// A single wrapper reused for every input transfer; SetInputData reassigns its data, type
        /// and length on each call.
        /// </summary>
        protected Bebop.ManagedVector m_inputDataVector = new Bebop.ManagedVector();

        /// <summary>
        /// Created in InitializeArrays. ConstructOutputData points each one at the matching segment
        /// below, so trace results land in those preallocated buffers.
        /// </summary>
        private Bebop.ManagedVector m_ChannelFrequencyResponseV_MV;
        private Bebop.ManagedVector m_channelResponseV_MV;
        private Bebop.ManagedVector m_EqualizedDataV_MV;
        private Bebop.ManagedVector dtmbReferenceV_MV;
        private Bebop.ManagedVector m_SpectrumV_MV;

        /// <summary>
        /// These segments are registered directly as variables in InitializeArrays and are also the
        /// Data of the output vectors, so callers reading the variables see the buffers the
        /// interface fills.
        /// </summary>
        private ArraySegmentEx<float> m_ChannelFrequencyResponseV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_channelResponseV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EqualizedDataVArray_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_dtmbReferenceV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_SpectrumV_AS = new ArraySegmentEx<float>();

        [Browsable(false)]
        protected EngineThread BebopHandlerThread => m_thread;

        #region Parameter
        /// <summary>
        /// Gets or sets the represent the raw iq data.
        /// </summary>
        [Category("DigitalVideo Demod Handler Parameters")]
        public ArraySegmentEx<float> Data
        {
            // Throws if the value is not an ArraySegmentEx<float>, and returns null until a caller
            // assigns it, since ConstructVariables registers it as null.
            get { return (ArraySegmentEx<float>)m_Variables["Data"].Value; }
            set { m_Variables["Data"].Value = value; }
        }

        /// <summary>
        /// Gets or sets the AcquisitionPoints.
        /// </summary>
        [Category("DigitalVideo Demod Handler Parameters")]
        public int AcquisitionPoints
        {
            // Counts complex samples. SetInputData sends twice this many values, so the default of
            // 20000 gives a vector length of 40000.
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// Gets or sets the sampling Frequency.
        /// </summary>
        [Category("DigitalVideo Demod Handler Parameters")]
        public float SamplingFrequency
        {
            // Stored under the lowercase key "samplingFrequency" as a float. The default is
            // 15.10e6, and the value must stay boxed as float for this cast to succeed.
            get { return (float)m_Variables["samplingFrequency"].Value; }
            set { m_Variables["samplingFrequency"].Value = value; }
        }

        /// <summary>
        /// Not sent to the interface. It only selects the ten-pass equalizer loop in EvmAnalysis
        /// when equalizerOn is also true and the mode is not MULTICARRIER.
        /// </summary>
        [Category("DigitalVideo Demod Handler Parameters")]
        public bool EQCoeffHighAccuracy
        {
            get { return (bool)m_Variables["EQCoefficientHighAccuracy"].Value; }
            set { m_Variables["EQCoefficientHighAccuracy"].Value = value; }
        }
        #endregion
        #region Construct
        /// <summary>
        /// In async mode, creates the worker thread named after ToString and binds its "Execute"
        /// event to ExecuteTask, which is the event that Execute() signals.
        /// </summary>
        public DTMBEvmBebopHandler(bool isSync, Agilent.SA.InstInterfaces.IBebopServer bebopServer) : base(bebopServer)
        {
            m_isSyncMode = isSync;

            if (!isSync)
            {
                m_thread = new EngineThread(this.ToString());
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            }
        }

        /// <summary>
        /// Empties both tables. It is called before the interface is re-initialized and again when
        /// resources are released.
        /// </summary>
        public void ClearBebopInterface()
        {
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        #endregion 
        #region Variables
        /// <summary>
        /// Registers every scalar variable with its default value. The boxed types matter because
        /// the property getters and GetOutputData cast them (int, float, double, bool, string).
        /// ResetTracesAndScalarResults writes most of the same defaults again, so a change here
        /// usually needs the same change there. The three demodulate entries share one
        /// single-element bool array. The trace variables are registered later, in
        /// InitializeArrays.
        /// </summary>
        protected override void ConstructVariables()
        {
            double[] initArrayDouble = new double[1];
            float[] initArrayFloat = new float[1];
            int[] initArrayInt = new int[1];
            bool[] initArrayBool = new bool[1];

            ArrayManager<float> initArrayManF = new ArrayManager<float>(initArrayFloat);
            initArrayManF.AllocSegment(initArraySegF, initArrayFloat.Length);

            m_Variables.Add("Data", null);
            m_Variables.Add("AcquisitionPoints", 20000);
            m_Variables.Add("EQCoefficientHighAccuracy", false);
            m_Variables.Add("alpha", 0.05f);
            m_Variables.Add("codeWordLength", 2);
            m_Variables.Add("measFilterType", "ROOT_RAISED_COSINE");
            m_Variables.Add("refFilterType", "RAISED_COSINE");
            m_Variables.Add("dataModulationFormat", "QPSK");
            m_Variables.Add("headerModulationFormat", "BPSK");
            m_Variables.Add("samplingFrequency", 15.10e6f);
            m_Variables.Add("symbolRate", 7.56e6f);
            m_Variables.Add("segmentSizeInChips", 35);
            m_Variables.Add("equalizerOn", false);
            m_Variables.Add("equalizerUpdate", false);
            m_Variables.Add("equalizerUpdateType", 2);
            m_Variables.Add("equalizerSingleOn", true);
            m_Variables.Add("rejectFilterFlag", false);
            m_Variables.Add("samplesPerSymbol", 1);
            m_Variables.Add("preFrequencyEstimationFlag", false);
            m_Variables.Add("IQRemovingFlag", false);
            m_Variables.Add("headeroffset", 30);
            m_Variables.Add("requiredNumbOfFrame", 1);
            m_Variables.Add("headerLength", 420);
            m_Variables.Add("clientOffset", 0);
            m_Variables.Add("PNPhaseChange", true);
            m_Variables.Add("modulationMode", "MULTICARRIER");
            m_Variables.Add("equalizerLengthInSymbol", 41);
            m_Variables.Add("equalizerAdaptationConstant", 15f);
            m_Variables.Add("equalizerReset", false);
            m_Variables.Add("equalizerHold", false);
            m_Variables.Add("clkEstimation", false);
            m_Variables.Add("useClientEqualizer", false);
            m_Variables.Add("pilotInsertion", false);
            m_Variables.Add("EnhanceSearch", true);
            m_Variables.Add("maxSIRefPower", true);
            m_Variables.Add("IQCompFlag", false);
            m_Variables.Add("HeaderPeakEVM", 0.0d);
            m_Variables.Add("HeaderPeakEVMIndex", 0);
            m_Variables.Add("HeaderPeakMagError", 0.0d);
            m_Variables.Add("HeaderPeakPhaseError", 0.0d);
            m_Variables.Add("HeaderRmsEVM", 0.0d);
            m_Variables.Add("HeaderRmsFreqError", 0.0d);
            m_Variables.Add("HeaderRmsMagError", 0.0d);
            m_Variables.Add("HeaderRmsPhaseError", 0.0d);
            m_Variables.Add("SIPeakEVM", 0.0d);
            m_Variables.Add("SIPeakEVMIndex", 0);
            m_Variables.Add("SIPeakMagError", 0.0d);
            m_Variables.Add("SIPeakPhaseError", 0.0d);
            m_Variables.Add("SIRmsEVM", 0.0d);
            m_Variables.Add("SIRmsFreqError", 0.0d);
            m_Variables.Add("SIRmsMagError", 0.0d);
            m_Variables.Add("SIRmsPhaseError", 0.0d);
            m_Variables.Add("UIPeakEVM", 0.0d);
            m_Variables.Add("UIPeakEVMIndex", 0);
            m_Variables.Add("UIPeakMagError", 0.0d);
            m_Variables.Add("UIPeakPhaseError", 0.0d);
            m_Variables.Add("UIRmsEVM", 0.0d);
            m_Variables.Add("UIRmsFreqError", 0.0d);
            m_Variables.Add("UIRmsMagError", 0.0d);
            m_Variables.Add("UIRmsPhaseError", 0.0d);
            // All three entries point at the same array instance, so they start out equal to each
            // other.
            m_Variables.Add("demodulateRefHeader", initArrayBool);
            m_Variables.Add("demodulateRefSIData", initArrayBool);
            m_Variables.Add("demodulateRefUIData", initArrayBool);
            m_Variables.Add("PeakEVM", 0.0d);
            m_Variables.Add("PeakEVMIndex", 0);
            m_Variables.Add("PeakMagError", 0.0d);
            m_Variables.Add("PeakPhaseError", 0.0d);
            m_Variables.Add("RmsEVM", 0.0d);
            m_Variables.Add("RmsFreqError", 0.0d);
            m_Variables.Add("RmsMagError", 0.0d);
            m_Variables.Add("RmsPhaseError", 0.0d);
            m_Variables.Add("instSpectrumENBW", 0.0f);
            m_Variables.Add("clkErrorInHz", 0.0f);
			m_Variables.Add("AI", 0.0f);
            m_Variables.Add("QE", 0.0f);
        }

        /// <summary>
        /// Clears the output table and refills it with placeholder values whose types must match
        /// the casts in GetOutputData. Vector entries reuse the member vectors, re-pointed at the
        /// preallocated segments, while the bit-vector entries are new objects on every call. The
        /// member vectors must already exist, which means InitializeArrays has to have run first.
        /// </summary>
        protected void ConstructOutputData(Hashtable outputData)
        {
            outputData.Clear();

            // Reattaches the segments on every call, so any replacement of a vector's Data by the
            // interface is undone before the next fetch.
            m_ChannelFrequencyResponseV_MV.Data = m_ChannelFrequencyResponseV_AS;
            m_channelResponseV_MV.Data = m_channelResponseV_AS;
            m_EqualizedDataV_MV.Data = m_EqualizedDataVArray_AS;
            dtmbReferenceV_MV.Data = m_dtmbReferenceV_AS;
            m_SpectrumV_MV.Data = m_SpectrumV_AS;

            outputData.Add("HeaderPeakEVM", 0.0d);
            outputData.Add("HeaderPeakEVMIndex", 0);
            outputData.Add("HeaderPeakMagError", 0.0d);
            outputData.Add("HeaderPeakPhaseError", 0.0d);
            outputData.Add("HeaderRmsEVM", 0.0d);
            outputData.Add("HeaderRmsFreqError", 0.0d);
            outputData.Add("HeaderRmsMagError", 0.0d);
            outputData.Add("HeaderRmsPhaseError", 0.0d);
            outputData.Add("SIPeakEVM", 0.0d);
            outputData.Add("SIPeakEVMIndex", 0);
            outputData.Add("SIPeakMagError", 0.0d);
            outputData.Add("SIPeakPhaseError", 0.0d);
            outputData.Add("SIRmsEVM", 0.0d);
            outputData.Add("SIRmsFreqError", 0.0d);
            outputData.Add("SIRmsMagError", 0.0d);
            outputData.Add("SIRmsPhaseError", 0.0d);
            outputData.Add("UIPeakEVM", 0.0d);
            outputData.Add("UIPeakEVMIndex", 0);
            outputData.Add("UIPeakMagError", 0.0d);
            outputData.Add("UIPeakPhaseError", 0.0d);
            outputData.Add("UIRmsEVM", 0.0d);
            outputData.Add("UIRmsFreqError", 0.0d);
            outputData.Add("UIRmsMagError", 0.0d);
            outputData.Add("UIRmsPhaseError", 0.0d);
            outputData.Add("channelFrequencyResponseV", m_ChannelFrequencyResponseV_MV);
            outputData.Add("channelResponseV", m_channelResponseV_MV);
            // Fresh bit vectors are created for each fetch. PutBebopVectorIntoVariable later
            // checks them for type and content.
            outputData.Add("demodulateRefHeader", new Bebop.ManagedBitVector());
            outputData.Add("demodulateRefSIData", new Bebop.ManagedBitVector());
            outputData.Add("demodulateRefUIData", new Bebop.ManagedBitVector());
            outputData.Add("equalizedDataV", m_EqualizedDataV_MV);
            outputData.Add("PeakEVM", 0.0d);
            outputData.Add("PeakEVMIndex", 0);
            outputData.Add("PeakMagError", 0.0d);
            outputData.Add("PeakPhaseError", 0.0d);
            outputData.Add("RmsEVM", 0.0d);
            outputData.Add("RmsFreqError", 0.0d);
            outputData.Add("RmsMagError", 0.0d);
            outputData.Add("RmsPhaseError", 0.0d);
            outputData.Add("dataRefV", dtmbReferenceV_MV);
            outputData.Add("instSpectrumV", m_SpectrumV_MV);
            outputData.Add("instSpectrumENBW", 0.0f);
            outputData.Add("clkErrorInHz", 0.0f);
            outputData.Add("AI", 0.0f);
            outputData.Add("QE", 0.0f);
        }

		#endregion 
		#region Enabled
		/// <summary>
		/// The getter returns m_Enabled directly. The setter calls the base setter first, then
		/// prepares or releases resources under m_lock, and only then stores the new value in
		/// m_Enabled.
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
                        PrepareResources();
                    else
                        ReleaseResources();
                }
                m_Enabled = value;
            }
        }
        #endregion 
        #region Abort
        /// <summary>
        /// Sets m_aborted so EvmAnalysis returns before it reads outputs, and asks the interface to
        /// stop the measurement. In async mode it also aborts the worker thread.
        /// </summary>
        protected override void AbortTask()
        {
            m_aborted = true;
            BebopInterface.abortMeas();

            if (!m_isSyncMode)
                m_thread.SafeAbort();
        }
        #endregion 
        #region Initialize
        /// <summary>
        /// Only writes a trace line. The interface and array setup happens in the parameterless
        /// Initialize.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// Selects the mediator and measurement, then creates the output vectors and registers the
        /// trace variables. This must happen before the handler is enabled.
        /// </summary>
        public virtual void Initialize()
        {
            InitBebopInterface();
            InitializeArrays();
        }

        /// <summary>
        /// Does nothing when there is no interface. Otherwise it clears both tables and selects the
        /// "DTMBDemod" mediator with the "EVM" measurement.
        /// </summary>
        private void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                ClearBebopInterface();

                BebopInterface.setMediator("DTMBDemod");
                BebopInterface.setMeasurement("EVM");
            }
        }

        /// <summary>
        /// Creates new output vectors on each call and registers the five trace segments as
        /// variables under their Bebop key names.
        /// </summary>
        private void InitializeArrays()
        {
            m_ChannelFrequencyResponseV_MV = new Bebop.ManagedVector();
            m_channelResponseV_MV = new Bebop.ManagedVector();
            m_EqualizedDataV_MV = new Bebop.ManagedVector();
            dtmbReferenceV_MV = new Bebop.ManagedVector();
            m_SpectrumV_MV = new Bebop.ManagedVector();

            m_Variables.Add("channelFrequencyResponseV", m_ChannelFrequencyResponseV_AS);
            m_Variables.Add("channelResponseV", m_channelResponseV_AS);
            m_Variables.Add("equalizedDataV", m_EqualizedDataVArray_AS);
            m_Variables.Add("dataRefV", m_dtmbReferenceV_AS);
            m_Variables.Add("instSpectrumV", m_SpectrumV_AS);
        }
        #endregion 
        #region Resources
        /// <summary>
        /// Allocates 500,000 floats for each trace segment. It then rebuilds the output table and
        /// re-initializes the interface, in that order, after the tables have been cleared.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            //VAR memory allocations
            AllocSegment(m_ChannelFrequencyResponseV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_channelResponseV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_EqualizedDataVArray_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_dtmbReferenceV_AS, MAX_RESULT_POINTS * 2);
            AllocSegment(m_SpectrumV_AS, MAX_RESULT_POINTS * 2);

            ClearBebopInterface();
            ConstructOutputData(m_outputData);
            InitBebopInterface();
        }

        /// <summary>
        /// Clears the tables and resets variables and trace lengths before the base class releases
        /// its resources.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ResetTracesAndScalarResults();
            base.ReleaseResources();
        }
        #endregion
        #region Execute
        /// <summary>
        /// Ignored while disabled. Otherwise it arms a restart so the next ExecuteTask calls Apply
        /// again.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
                return;

            SetupTask();
            m_aborted = false;
        }

        /// <summary>
        /// Returns without doing anything while the handler is disabled.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
                return;

          // In async mode the analysis runs on the worker thread. This call only signals it and
          // returns before results are available. In sync mode it runs here.
          if (m_isSyncMode)
              ExecuteTask();
          else
              m_thread.SignalEvent("Execute");
        }

        /// <summary>
        /// Signals the worker event named "Execute" plus the command. The constructor registers
        /// only "Execute", which matches an empty command.
        /// </summary>
        public void Execute(string command)
        {
            if (!m_Enabled)
                return;

            string methodName = "Execute" + command;
            m_thread.SignalEvent(methodName);
        }

        /// <summary>
        /// Restores default parameter values, zeroes the scalar results, and sets the three
        /// demodulate results back to the shared single-element array. Data, AcquisitionPoints,
        /// EQCoefficientHighAccuracy, PNPhaseChange, useClientEqualizer, pilotInsertion,
        /// EnhanceSearch and maxSIRefPower keep their current values.
        /// </summary>
        protected void ResetTracesAndScalarResults()
        {
            double[] initArrayDouble = new double[1];
            float[] initArrayFloat = new float[1];
            int[] initArrayInt = new int[1];
            bool[] initArrayBool = new bool[1];

            ArrayManager<float> initArrayManF = new ArrayManager<float>(initArrayFloat);
            initArrayManF.AllocSegment(initArraySegF, initArrayFloat.Length);

            m_Variables["alpha"].Value = 0.05f;
            m_Variables["codeWordLength"].Value = 2;
            m_Variables["measFilterType"].Value = "ROOT_RAISED_COSINE";
            m_Variables["refFilterType"].Value = "RAISED_COSINE";
            m_Variables["dataModulationFormat"].Value = "QPSK";
            m_Variables["headerModulationFormat"].Value = "BPSK";
            m_Variables["samplingFrequency"].Value = 15.10e6f;
            m_Variables["symbolRate"].Value = 7.56e6f;
            m_Variables["segmentSizeInChips"].Value = 35;
            m_Variables["equalizerOn"].Value = false;
            m_Variables["equalizerUpdate"].Value = false;
            m_Variables["equalizerUpdateType"].Value = 2;
            m_Variables["equalizerSingleOn"].Value = true;
            m_Variables["rejectFilterFlag"].Value = false;
            m_Variables["samplesPerSymbol"].Value = 1;
            m_Variables["preFrequencyEstimationFlag"].Value = false;
            m_Variables["IQRemovingFlag"].Value = false;
            m_Variables["headeroffset"].Value = 30;
            m_Variables["requiredNumbOfFrame"].Value = 1;
            m_Variables["headerLength"].Value = 420;
            m_Variables["clientOffset"].Value = 0;
            m_Variables["modulationMode"].Value = "MULTICARRIER";
            m_Variables["equalizerLengthInSymbol"].Value = 41;
            m_Variables["equalizerAdaptationConstant"].Value = 15f;
            m_Variables["equalizerReset"].Value = false;
            m_Variables["equalizerHold"].Value = false;
            m_Variables["clkEstimation"].Value = false;
            m_Variables["IQCompFlag"].Value = false;
            m_Variables["HeaderPeakEVM"].Value = 0.0d;
            m_Variables["HeaderPeakEVMIndex"].Value = 0;
            m_Variables["HeaderPeakMagError"].Value = 0.0d;
            m_Variables["HeaderPeakPhaseError"].Value = 0.0d;
            m_Variables["HeaderRmsEVM"].Value = 0.0d;
            m_Variables["HeaderRmsFreqError"].Value = 0.0d;
            m_Variables["HeaderRmsMagError"].Value = 0.0d;
            m_Variables["HeaderRmsPhaseError"].Value = 0.0d;
            m_Variables["SIPeakEVM"].Value = 0.0d;
            m_Variables["SIPeakEVMIndex"].Value = 0;
            m_Variables["SIPeakMagError"].Value = 0.0d;
            m_Variables["SIPeakPhaseError"].Value = 0.0d;
            m_Variables["SIRmsEVM"].Value = 0.0d;
            m_Variables["SIRmsFreqError"].Value = 0.0d;
            m_Variables["SIRmsMagError"].Value = 0.0d;
            m_Variables["SIRmsPhaseError"].Value = 0.0d;
            m_Variables["UIPeakEVM"].Value = 0.0d;
            m_Variables["UIPeakEVMIndex"].Value = 0;
            m_Variables["UIPeakMagError"].Value = 0.0d;
            m_Variables["UIPeakPhaseError"].Value = 0.0d;
            m_Variables["UIRmsEVM"].Value = 0.0d;
            m_Variables["UIRmsFreqError"].Value = 0.0d;
            m_Variables["UIRmsMagError"].Value = 0.0d;
            m_Variables["UIRmsPhaseError"].Value = 0.0d;
            m_Variables["PeakEVM"].Value = 0.0d;
            m_Variables["PeakEVMIndex"].Value = 0;
            m_Variables["PeakMagError"].Value = 0.0d;
            m_Variables["PeakPhaseError"].Value = 0.0d;
            m_Variables["RmsEVM"].Value = 0.0d;
            m_Variables["RmsFreqError"].Value = 0.0d;
            m_Variables["RmsMagError"].Value = 0.0d;
            m_Variables["RmsPhaseError"].Value = 0.0d;
            m_Variables["clkErrorInHz"].Value = 0.0f;
            m_Variables["instSpectrumENBW"].Value = 0.0f;
			m_Variables["AI"].Value = 0.0f;
            m_Variables["QE"].Value = 0.0f;
            m_Variables["demodulateRefHeader"].Value = initArrayBool;
            m_Variables["demodulateRefSIData"].Value = initArrayBool;
            m_Variables["demodulateRefUIData"].Value = initArrayBool;
            

            // Trace segments are shrunk to zero length, so trace variables read as empty until the
            // next PrepareResources and a successful run.
            m_ChannelFrequencyResponseV_AS.Resize(0);
            m_channelResponseV_AS.Resize(0);
            m_EqualizedDataVArray_AS.Resize(0);
            m_dtmbReferenceV_AS.Resize(0);
            m_SpectrumV_AS.Resize(0);
        }

        #endregion 
        #region Task Control
        /// <summary>
        /// Fetches the interface's current parameter table first, so any keys not overwritten here
        /// keep the interface's own values. It then overlays the listed variables, writes the table
        /// back, and calls init. Data and AcquisitionPoints are not parameters here; they travel
        /// through SetInputData. After this method, m_noError reflects only the init call.
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "BebopEVMDigitalVideoHandler");

            m_noError = BebopInterface.getParameterData(m_parameterData, true);

            // Each value is copied as its boxed object, so its type is whatever was stored in
            // m_Variables, for example a float for alpha or an int for codeWordLength.
            m_parameterData["alpha"] = m_Variables["alpha"].Value;
            m_parameterData["codeWordLength"] = m_Variables["codeWordLength"].Value;
            m_parameterData["measFilterType"] = m_Variables["measFilterType"].Value;
            m_parameterData["refFilterType"] = m_Variables["refFilterType"].Value;
            m_parameterData["dataModulationFormat"] = m_Variables["dataModulationFormat"].Value;
            m_parameterData["headerModulationFormat"] = m_Variables["headerModulationFormat"].Value;
            m_parameterData["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            m_parameterData["symbolRate"] = m_Variables["symbolRate"].Value;
            m_parameterData["segmentSizeInChips"] = m_Variables["segmentSizeInChips"].Value;
            m_parameterData["equalizerOn"] = m_Variables["equalizerOn"].Value;
            m_parameterData["equalizerUpdate"] = m_Variables["equalizerUpdate"].Value;
            m_parameterData["equalizerUpdateType"] = m_Variables["equalizerUpdateType"].Value;
            m_parameterData["equalizerSingleOn"] = m_Variables["equalizerSingleOn"].Value;
            m_parameterData["rejectFilterFlag"] = m_Variables["rejectFilterFlag"].Value;
            m_parameterData["samplesPerSymbol"] = m_Variables["samplesPerSymbol"].Value;
            m_parameterData["preFrequencyEstimationFlag"] = m_Variables["preFrequencyEstimationFlag"].Value;
            m_parameterData["IQRemovingFlag"] = m_Variables["IQRemovingFlag"].Value;
            m_parameterData["headeroffset"] = m_Variables["headeroffset"].Value;
            m_parameterData["requiredNumbOfFrame"] = m_Variables["requiredNumbOfFrame"].Value;
            m_parameterData["headerLength"] = m_Variables["headerLength"].Value;
            m_parameterData["clientOffset"] = m_Variables["clientOffset"].Value;
            m_parameterData["PNPhaseChange"] = m_Variables["PNPhaseChange"].Value;
            m_parameterData["modulationMode"] = m_Variables["modulationMode"].Value;
            m_parameterData["equalizerLengthInSymbol"] = m_Variables["equalizerLengthInSymbol"].Value;
            m_parameterData["equalizerAdaptationConstant"] = m_Variables["equalizerAdaptationConstant"].Value;
            m_parameterData["equalizerReset"] = m_Variables["equalizerReset"].Value;
            m_parameterData["equalizerHold"] = m_Variables["equalizerHold"].Value;
            m_parameterData["clkEstimation"] = m_Variables["clkEstimation"].Value;

            m_parameterData["useClientEqualizer"] = m_Variables["useClientEqualizer"].Value;
            m_parameterData["pilotInsertion"] = m_Variables["pilotInsertion"].Value;
            m_parameterData["EnhanceSearch"] = m_Variables["EnhanceSearch"].Value;
            m_parameterData["maxSIRefPower"] = m_Variables["maxSIRefPower"].Value;
            m_parameterData["IQCompFlag"] = m_Variables["IQCompFlag"].Value;

            m_noError = BebopInterface.setParameterData(m_parameterData);
            m_noError = BebopInterface.init();
        }
        #endregion 
        #region Dispose
        /// <summary>
        /// Disposes the worker thread only when disposing and when it exists, which is async mode.
        /// The reference is cleared in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_thread != null))
                m_thread.Dispose();
            m_thread = null;
       
            base.Dispose(disposing);
        }
        #endregion 
        #region Execute Task
        /// <summary>
        /// Calls Apply only on the first run after Setup or after construction. For example, Setup
        /// followed by three Execute calls applies parameters once and analyzes three times.
        /// OnCompleted runs after EvmAnalysis returns, including its early return on abort.
        /// </summary>
        public void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopEVMDigitalVideoHandler");

            if (m_isRestarted)
            {
                Apply();
            }

            EvmAnalysis();
            OnCompleted();

            m_isRestarted = false;
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// Sends the input vector, clears equalizerReset, and re-pushes parameters and calls init
        /// before every analysis. It then runs go() on one of three paths, and reads results only
        /// if the run was not aborted. The mode test reads m_parameterData, the value from the last
        /// Apply, while equalizerOn is read live from m_Variables.
        /// </summary>
        public void EvmAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis Begin", "BebopEVMDigitalVideoHandler");
            SetInputData();
            // Clearing the flag here means an equalizer reset requested in the variables does not
            // carry into this run's init. Only the high-accuracy loop sets it again.
            m_parameterData["equalizerReset"] = false;
            m_noError = BebopInterface.setParameterData(m_parameterData);
            m_noError = BebopInterface.init();

            if (m_parameterData["modulationMode"].Equals("MULTICARRIER"))
            {
                m_noError = BebopInterface.go();
                m_error = BebopInterface.reportError();
            }
            else if ((bool)m_Variables["equalizerOn"].Value && EQCoeffHighAccuracy)
            {
                // Runs go() ten times. Before the first pass only, it sets equalizerReset and
                // calls init again. Each pass overwrites m_noError and m_error, so after the loop
                // they hold the tenth pass's values.
                for (int i = 0; i < 10; i++)
                {
                    if (i == 0)
                    {
                        m_parameterData["equalizerReset"] = true;
                        m_noError = BebopInterface.setParameterData(m_parameterData);
                        m_noError = BebopInterface.init();
                    }

                    m_noError = BebopInterface.go();
                    m_error = BebopInterface.reportError();
                }
            }
            else
            {
                m_noError = BebopInterface.go();
                m_error = BebopInterface.reportError();
            }
            // An abort during go() leaves the previous results in m_Variables untouched, because
            // nothing below this point runs.
            if (m_aborted)
            {
                return;
            }

            // Placeholders are rebuilt before every fetch, so entries left from the previous run
            // are not mistaken for new results.
            ConstructOutputData(m_outputData);

            m_noError = BebopInterface.getOutputData(m_outputData, true);
            // Variables are updated only when getOutputData reports success; on failure they keep
            // the previous run's results.
            if (m_noError)
                GetOutputData();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EvmAnalysis End", "BebopEVMDigitalVideoHandler");
        }
        #endregion
        #region Input
        /// <summary>
        /// Passes the Data variable's object unchanged as a Complex vector with length
        /// AcquisitionPoints * 2, so 20000 points become a length of 40000. The Length set here
        /// does not depend on the actual size of Data.
        /// </summary>
        public virtual void SetInputData()
        {
            m_inputDataVector.Data = m_Variables["Data"].Value;
            m_inputDataVector.Type = "Complex";
            int acqLength = (int)m_Variables["AcquisitionPoints"].Value;
            m_inputDataVector.Length = acqLength * 2;
            object objectToSendToBeBop = m_inputDataVector;
            m_noError = BebopInterface.setInputData("variableSampledV", objectToSendToBeBop);
        }
        #endregion 
        #region Output
        /// <summary>
        /// Copies each scalar result into its variable. Each unboxing cast requires the table entry
        /// to still have the type that ConstructOutputData placed there; otherwise it throws
        /// InvalidCastException.
        /// </summary>
        public void GetOutputData()
        {
            m_Variables["HeaderPeakEVM"].Value = (double)m_outputData["HeaderPeakEVM"];
            m_Variables["HeaderPeakEVMIndex"].Value = (int)m_outputData["HeaderPeakEVMIndex"];
            m_Variables["HeaderPeakMagError"].Value = (double)m_outputData["HeaderPeakMagError"];
            m_Variables["HeaderPeakPhaseError"].Value = (double)m_outputData["HeaderPeakPhaseError"];
            m_Variables["HeaderRmsEVM"].Value = (double)m_outputData["HeaderRmsEVM"];
            m_Variables["HeaderRmsFreqError"].Value = (double)m_outputData["HeaderRmsFreqError"];
            m_Variables["HeaderRmsMagError"].Value = (double)m_outputData["HeaderRmsMagError"];
            m_Variables["HeaderRmsPhaseError"].Value = (double)m_outputData["HeaderRmsPhaseError"];
            m_Variables["SIPeakEVM"].Value = (double)m_outputData["SIPeakEVM"];
            m_Variables["SIPeakEVMIndex"].Value = (int)m_outputData["SIPeakEVMIndex"];
            m_Variables["SIPeakMagError"].Value = (double)m_outputData["SIPeakMagError"];
            m_Variables["SIPeakPhaseError"].Value = (double)m_outputData["SIPeakPhaseError"];
            m_Variables["SIRmsEVM"].Value = (double)m_outputData["SIRmsEVM"];
            m_Variables["SIRmsFreqError"].Value = (double)m_outputData["SIRmsFreqError"];
            m_Variables["SIRmsMagError"].Value = (double)m_outputData["SIRmsMagError"];
            m_Variables["SIRmsPhaseError"].Value = (double)m_outputData["SIRmsPhaseError"];
            m_Variables["UIPeakEVM"].Value = (double)m_outputData["UIPeakEVM"];
            m_Variables["UIPeakEVMIndex"].Value = (int)m_outputData["UIPeakEVMIndex"];
            m_Variables["UIPeakMagError"].Value = (double)m_outputData["UIPeakMagError"];
            m_Variables["UIPeakPhaseError"].Value = (double)m_outputData["UIPeakPhaseError"];
            m_Variables["UIRmsEVM"].Value = (double)m_outputData["UIRmsEVM"];
            m_Variables["UIRmsFreqError"].Value = (double)m_outputData["UIRmsFreqError"];
            m_Variables["UIRmsMagError"].Value = (double)m_outputData["UIRmsMagError"];
            m_Variables["UIRmsPhaseError"].Value = (double)m_outputData["UIRmsPhaseError"];
            m_Variables["PeakEVM"].Value = (double)m_outputData["PeakEVM"];
            m_Variables["PeakEVMIndex"].Value = (int)m_outputData["PeakEVMIndex"];
            m_Variables["PeakMagError"].Value = (double)m_outputData["PeakMagError"];
            m_Variables["PeakPhaseError"].Value = (double)m_outputData["PeakPhaseError"];
            m_Variables["RmsEVM"].Value = (double)m_outputData["RmsEVM"];
            m_Variables["RmsFreqError"].Value = (double)m_outputData["RmsFreqError"];
            m_Variables["RmsMagError"].Value = (double)m_outputData["RmsMagError"];
            m_Variables["RmsPhaseError"].Value = (double)m_outputData["RmsPhaseError"];
            m_Variables["instSpectrumENBW"].Value = (float)m_outputData["instSpectrumENBW"];
            m_Variables["clkErrorInHz"].Value = (float)m_outputData["clkErrorInHz"];
            m_Variables["AI"].Value = (float)m_outputData["AI"];
			m_Variables["QE"].Value = (float)m_outputData["QE"];
            // The bit-vector results go through a checked helper rather than a direct cast, so
            // missing or unexpected data becomes an empty array.
            PutBebopVectorIntoVariable("demodulateRefHeader", "demodulateRefHeader");
            PutBebopVectorIntoVariable("demodulateRefSIData", "demodulateRefSIData");
            PutBebopVectorIntoVariable("demodulateRefUIData", "demodulateRefUIData");
        }

        /// <summary>
        /// Clears the abort flag and arms a restart, so the next ExecuteTask calls Apply before it
        /// analyzes.
        /// </summary>
        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "EdgeEvmBebopHandler");

            m_aborted = false;
            m_isRestarted = true;
        }

        /// <summary>
        /// Stores the bit vector's Data in the variable when that data is a bool array. If the
        /// entry is null, is not a ManagedBitVector, or holds any other data type, the variable
        /// gets an empty bool array.
        /// </summary>
        private void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            if ((m_outputData[bebopString] != null) && (m_outputData[bebopString] is Bebop.ManagedBitVector))
            {
                object data = (m_outputData[bebopString] as Bebop.ManagedBitVector).Data;
                if (data is bool[])
                {
                    m_Variables[variableKey].Value = (m_outputData[bebopString] as Bebop.ManagedBitVector).Data;
                }
                else
                {
                    m_Variables[variableKey].Value = new bool[0];
                }
            }
            else
            {
                m_Variables[variableKey].Value = new bool[0];
            }
        }
        #endregion 
    }
}
