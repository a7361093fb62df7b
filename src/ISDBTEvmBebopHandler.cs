/*
 * Runs an external Bebop analysis engine over a block of complex samples to get EVM, MER,
 * magnitude and phase error and related results, and exposes settings and results through the
 * inherited m_Variables collection. Apply copies the settings from m_Variables into a parameter
 * hashtable and passes it to the engine. SetInputData passes in the sample block, and after go()
 * GetOutputData copies the engine's output hashtable back into m_Variables. ConstructOutputData
 * seeds that output hashtable with typed placeholders and with vectors that wrap segments
 * allocated in OnAllocateArraySegments. ExecuteTask calls Apply only after Setup or a restart,
 * then runs the analysis and then OnCompleted, on the caller's thread or on a worker thread
 * signalled by Execute. Enabling the handler rebuilds both hashtables; disabling clears them,
 * restores the default settings and empties every trace.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Agilent.Common.MemoryManager;

using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Bebop;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Holds one engine session through the inherited BebopInterface, one pair of parameter and
	/// output hashtables, and a fixed set of preallocated float segments that receive vector
	/// results. Setup, Execute, AbortTask and the Enabled setter are the entry points that drive
	/// it.
	/// </summary>
	public class ISDBTEvmBebopHandler : BebopHandlerBase, IDisposable
	{

		#region Constants
		/// <summary>
		/// Equals MAX_CARRIER_NUM times 100 (5617 × 100 = 561700). It is the capacity reserved for
		/// the measured, reference and data-segment traces in OnAllocateArraySegments.
		/// </summary>
		private const int IQ_8K_50SYMBOL_CARRIER_NUM = 561700;
        /// <summary>
        /// Sizes m_MERVsCarrier_AS directly. Doubled to 11234, it sizes m_ChanFreqResp_AS.
        /// </summary>
        public const int MAX_CARRIER_NUM = 5617;
        /// <summary>
        /// Times 100 it gives 1,425,700, the capacity of m_MeasV_AS and m_RefV_AS. Alone it sizes
        /// the per-carrier MER and EVM traces, and doubled to 28514 it sizes m_ChanFreqRespV_AS.
        /// </summary>
        public const int MAX_CARRIER_NUM_Tmm = 14257;
        /// <summary>
        /// Times 100 it gives 1,267,200, the capacity of m_DataMeasV_AS and m_DataRefV_AS.
        /// </summary>
        public const int MAX_DATA_NUM_Tmm = 12672;
        /// <summary>
        /// Sizes m_ChanImpulseResp_AS at 16384. Doubled to 32768, it sizes m_ChanImpRespV_AS.
        /// </summary>
        public const int MAX_FFT_SIZE_Tmm = 16384;
		#endregion

		#region NameStrings
		/// <summary>
		/// Each constant is used verbatim as a key in m_Variables, and for engine-facing entries
		/// also as the key in the parameter or output hashtable. Changing a value therefore renames
		/// the variable and the engine key together.
		/// </summary>
		public class NameStrings
		{
			/// <summary>
			/// Data holds the sample block and AcquisitionPoints its length in points. SetInputData
			/// reads both, and Apply never copies either into the parameter table.
			/// </summary>
			public const string Data					 	= "Data";
			public const string AcquisitionPoints		 	= "AcquisitionPoints";
            public const string DeciReferenceV = "DeciReferenceV";
            public const string SegMeasuredV = "SegMeasuredV";
            public const string SegReferenceV = "SegReferenceV";
            /// <summary>
            /// Used only as the input name passed to setInputData, not as a key in m_Variables.
            /// </summary>
            public const string VariableSampledV		 	= "variableSampledV";

            /// <summary>
            /// Std through SymTimeAdj are scalar settings. ConstructVariables and
            /// ResetTracesAndScalarResults give them defaults, and Apply copies each into the
            /// parameter table under the same key.
            /// </summary>
            public const string Std = "dvbStd";
            public const string Mode			       	 	= "dvbMode";
            public const string GuardInterval		     	= "dvbGuardInterval";
            public const string SystemBandwidth       		= "dvbSystemBandwidth"; 
            public const string NumDemodSymbols				= "dvbNumDemodSymbols";  
            public const string MirrorSpectrumFlag			= "dvbMirrorSpectrumFlag";
            public const string SamplingFrequency			= "dvbSamplingFrequency";
            public const string SampleClockAdjust			= "dvbSampleClockAdjust";
            public const string DoBlindEQFlag				= "dvbDoBlindEQFlag";
            public const string PartialReception            = "dvbUsePartialReception";
            public const string SegmentNum                  = "dvbSegmentNum";
            public const string BpfFlag						= "dvbOutofBandRejectionFilteringFlag";
            public const string IsTsbMode					= "dvbIsTsbMode";
            public const string SymTimeAdj					= "dvbSymTimeAdj";

            /// <summary>
            /// These six scalar settings follow the same path as the group above: defaults in
            /// ConstructVariables and ResetTracesAndScalarResults, then copied by Apply.
            /// </summary>
            public const string NumSuperSeg = "TmmNumSuperSeg";
            public const string NumTypeA = "TmmNumTypeA";
            public const string NumTypeC = "TmmNumTypeC";
            public const string TrkAmp = "dvbTrkAmp";
            public const string TrkPhase = "dvbTrkPhase";
            public const string TrkTiming = "dvbTrkTiming";

            // Source Super Segment
            public const string SuperSegTypeV = "TmmSuperSegType";
            /// <summary>
            /// The vector settings in this and the next two groups start as null in m_Variables.
            /// Apply wraps each current value in its own ManagedVector field before placing it in
            /// the parameter table.
            /// </summary>
            public const string NumSegPerSuperSegV = "TmmNumSegPerSuperSeg";
            public const string CtrSubChannelV = "TmmCtrSubChannel";
            public const string CtrFreqDiffV = "TmmCtrFreqDiff";

            // Destination Super Segment
            public const string NumSegPerLayerV = "TmmNumSegPerLayer";
            public const string ModPerLayerV = "TmmModPerLayer";
            public const string TmmPartialReceptionV = "TmmPartialReception";

            // Segment Information
            public const string ModPerSegV = "TmmModPerSeg";

            /// <summary>
            /// CarrierSpacing through PeakMERLocvsSegmentV are result keys. ConstructVariables
            /// registers the scalar and array ones, and Initialize() registers the segment-backed
            /// traces such as MeasuredV and CHImpulseResponseV.
            /// </summary>
            public const string CarrierSpacing				= "dvbCarrierSpacing";
            public const string DataPowerRatio				= "dvbDataPowerRatio";
            public const string DemodSymbolsBV				= "dvbDemodSymbolsBV";
            public const string CHImpulseResponseV			= "dvbCHImpulseResponseV";
            public const string CHFreqResponseV			    = "dvbCHFreqResponseV";
            /// <summary>
            /// EVM, FrequencyError and MER are read back as double in GetOutputData.
            /// </summary>
            public const string EVM                         = "dvbEVM";
            public const string FrequencyError				= "dvbFrequencyError"; 
            public const string MER                         = "dvbMER"; 
            public const string MeasuredV                   = "dvbMeasuredV"; 
            public const string PeakEVMCarrierValuesV		= "dvbPeakEVMCarrierValuesV";
            public const string PeakEVMValuesV				= "dvbPeakEVMValuesV";
            public const string ReferenceV				    = "dvbReferenceV";
            public const string SpectrumV                   = "dvbSpectrumV"; 
            public const string TMCCPowerRatio				= "dvbTMCCPowerRatio";
            public const string WsubI						= "dvbWsubI";
            public const string MERvsCarrier                = "dvbMERvsCarrier";
            public const string MERvsSegmentV               = "dvbMERvsSegmentV";
            public const string MERvsLayerV                 = "dvbMERvsLayerV";
            public const string PeakMERvsSegmentV           = "dvbPeakMERvsSegmentV";
            public const string PeakMERLocvsSegmentV        = "dvbPeakMERLocvsSegmentV";
            public const string DataSegmentV				= "dvbDataSegmentV";
            public const string DataSegRefV                 = "dvbDataSegRefV";
            public const string TMCCbits                    = "dvbTMCCbits";

            public const string ACBits = "isdbACbits";

            /// <summary>
            /// The MERvs entries are read back as double, while AutoFFTSize and AutoGI are read
            /// back as int.
            /// </summary>
            public const string MERvsData                   = "dvbMERvsData";
            public const string MERvsPilot                  = "dvbMERvsPilots";
            public const string MERvsTMCC                   = "dvbMERvsTMCC";
            public const string MERvsAC1                    = "dvbMERvsAC1";
            public const string MERvsAC2                    = "dvbMERvsAC2";
            public const string AutoFFTSize                 = "ISDBTmmMode";
            public const string AutoGI                      = "ISDBTmmGI";
            public const string AIdB                        = "dvbAIdB";
            public const string QE                          = "dvbQE";
            /// <summary>
            /// The ISDBTmm scalar results are read back as float, except the names ending in Idx,
            /// which are int.
            /// </summary>
            public const string OverallMER                  = "ISDBTmmOverallMER";
            public const string PilotsMER                   = "ISDBTmmPilotsMER";
            public const string DataMER                     = "ISDBTmmDataMER";
            public const string TMCCMER = "ISDBTmmTMCCMER";
            public const string ACMER = "ISDBTmmACMER";
            public const string PeakMER = "ISDBTmmPeakMER";
            public const string PeakMERIdx = "ISDBTmmPeakMERIdx";
            public const string OverallEVM = "ISDBTmmOverallEVM";
            public const string PilotsEVM = "ISDBTmmPilotsEVM";
            public const string DataEVM = "ISDBTmmDataEVM";
            public const string TMCCEVM = "ISDBTmmTMCCEVM";
            public const string ACEVM = "ISDBTmmACEVM";
            public const string PeakEVM = "ISDBTmmPeakEVM";
            public const string PeakEVMIdx = "ISDBTmmPeakEVMIdx";
            public const string OverallMagE = "ISDBTmmOverallMagE";
            public const string PeakMagE = "ISDBTmmPeakMagE";
            public const string PeakMagEIdx = "ISDBTmmPeakMagEIdx";
            public const string OverallPhaseE = "ISDBTmmOverallPhaseE";
            public const string PeakPhaseE = "ISDBTmmPeakPhaseE";
            public const string PeakPhaseEIdx = "ISDBTmmPeakPhaseEIdx";
            public const string DataMagE = "ISDBTmmDataMagE";
            public const string DataPhaseE = "ISDBTmmDataPhaseE";
            public const string PeakDataMER = "ISDBTmmPeakDataMER";
            public const string PeakDataEVM = "ISDBTmmPeakDataEVM";
            public const string PeakDataMagE = "ISDBTmmPeakDataMagE";
            public const string PeakDataPhaseE = "ISDBTmmPeakDataPhaseE";

            /// <summary>
            /// TmmFreqErr, TmmAI, TmmQE, TimingSkew and TmmClockError are read back as double.
            /// </summary>
            public const string TmmFreqErr = "ISDBTmmFreqErr";
            public const string TmmAI = "ISDBTmmAI";
            public const string TmmQE = "ISDBTmmQE";
            public const string TimingSkew = "ISDBTmmTimingSkew";

            // Create all results type vectors
            public const string MeasV = "ISDBTmmMeasV";
            /// <summary>
            /// Each vector name here is registered in Initialize() against its own preallocated
            /// segment, and in the output table against a ManagedVector wrapping that same segment.
            /// </summary>
            public const string RefV = "ISDBTmmRefV";
            public const string DataMeasV = "ISDBTmmDataMeasV";
            public const string DataRefV = "ISDBTmmDataRefV";
            public const string ChanFreqRespV = "ISDBTmmChanFreq";
            public const string ChanImpRespV = "ISDBTmmChanImp";
            public const string MERvsCarrV = "ISDBTmmMERvsCarr";
            public const string MERvsSegV = "ISDBTmmMERvsSeg";
            public const string TmmMERvsLayerV = "ISDBTmmMERvsLayer";
            public const string MERvsSuperSegV = "ISDBTmmMERvsSuperSeg";
            public const string EVMvsCarrV = "ISDBTmmEVMvsCarr";
            public const string EVMvsSegV = "ISDBTmmEVMvsSeg";
            public const string EVMvsLayerV = "ISDBTmmEVMvsLayer";
            public const string EVMvsSuperSegV = "ISDBTmmEVMvsSuperSeg";
            public const string MagEvsSegV = "ISDBTmmMagEvsSeg";
            public const string MagEvsLayerV = "ISDBTmmMagEvsLayer";
            public const string MagEvsSuperSegV = "ISDBTmmMagEvsSuperSeg";
            public const string PhaseEvsSegV = "ISDBTmmPhaseEvsSeg";
            public const string PhaseEvsLayerV = "ISDBTmmPhaseEvsLayer";
            public const string PhaseEvsSuperSegV = "ISDBTmmPhaseEvsSuperSeg";
            public const string PeakMERvsSegV = "ISDBTmmPeakMERvsSeg";
            public const string PeakMERvsLayerV = "ISDBTmmPeakMERvsLayer";
            public const string PeakMERvsSuperSegV = "ISDBTmmPeakMERvsSuperSeg";
            public const string PeakEVMvsSegV = "ISDBTmmPeakEVMvsSeg";
            public const string PeakEVMvsLayerV = "ISDBTmmPeakEVMvsLayer";
            public const string PeakEVMvsSuperSegV = "ISDBTmmPeakEVMvsSuperSeg";
            public const string PeakMagEvsSegV = "ISDBTmmPeakMagEvsSeg";
            public const string PeakMagEvsLayerV = "ISDBTmmPeakMagEvsLayer";
            public const string PeakMagEvsSuperSegV = "ISDBTmmPeakMagEvsSuperSeg";
            public const string PeakPhaseEvsSegV = "ISDBTmmPeakPhaseEvsSeg";
            public const string PeakPhaseEvsLayerV = "ISDBTmmPeakPhaseEvsLayer";
            public const string PeakPhaseEvsSuperSegV = "ISDBTmmPeakPhaseEvsSuperSeg";

            // Create all results bit vector
            public const string TmmTMCCbits = "ISDBTmmTMCC";
            /// <summary>
            /// Both bit-vector results are seeded as ManagedBitVector in the output table and
            /// copied out through the ManagedBitVector branch of PutBebopVectorIntoVariable.
            /// </summary>
            public const string TmmACbits = "ISDBTmmAC";

            /// <summary>
            /// Seeded as 0.0 and unboxed as double in GetOutputData.
            /// </summary>
            public const string TmmClockError = "ISDBTmmClockErr";
        }
		#endregion

		#region Class Variables

        /// <summary>
        /// Fixed at construction. True runs ExecuteTask on the caller's thread; false sends it to
        /// m_thread.
        /// </summary>
        protected bool m_isSyncMode;

    	/// <summary>
    	/// Created only when the handler is not in sync mode, so it is null in sync mode and again
    	/// after Dispose.
    	/// </summary>
    	protected EngineThread m_thread;
		
		/// <summary>
		/// Receives the code from reportError after each go(); nothing else in this class writes
		/// it.
		/// </summary>
		protected int				m_error;
		/// <summary>
		/// Every engine call overwrites it. After Apply it holds the result of init, and in
		/// EvmAnalysis the result of getOutputData decides whether GetOutputData runs.
		/// </summary>
		protected bool				m_noError;

		#endregion

		#region Constructor

        /// <summary>
        /// The base constructor receives the server. In asynchronous mode a named worker thread is
        /// created, with ExecuteTask registered under the event name "Execute".
        /// </summary>
        public ISDBTEvmBebopHandler(bool isSync, IBebopServer bebopServer) : base(bebopServer) 
		{
            m_isSyncMode = isSync;
            if (isSync == false)
			{
                // The worker is named with this object's ToString() value.
                m_thread = new EngineThread(ToString());
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
            }
		}
		#endregion

        #region Properties

        /// <summary>
        /// Returns m_thread, which is null when the handler was built in sync mode.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected EngineThread BebopHandlerThread
        {
            get { return m_thread; }
        }

        #region New Get Set Bebop Calls

        /// <summary>
        /// The getter casts the stored object, so it returns null while the default null is in
        /// place. Assigning anything other than an ArraySegmentEx&lt;float&gt; makes the cast
        /// throw.
        /// </summary>
        [System.ComponentModel.Category("ISDBT Bebop Handler Parameters")]
		public ArraySegmentEx<float> Data
		{
			get { return (ArraySegmentEx<float>)(m_Variables[NameStrings.Data].Value); }
			set { m_Variables[NameStrings.Data].Value = value; }
		}

		/// <summary>
		/// The value is unboxed as int, so it must be stored as an int. The default is 20000, and
		/// SetInputData doubles it to get the vector length.
		/// </summary>
		[System.ComponentModel.Category("ISDBT Bebop Handler Parameters")]
		public int AcquisitionPoints
		{
			get { return (int)(m_Variables[NameStrings.AcquisitionPoints].Value); }
			set { m_Variables[NameStrings.AcquisitionPoints].Value = value; }
		}

		#endregion

        /// <summary>
        /// When true, the next ExecuteTask calls Apply before analysing and then sets it back to
        /// false. SetupTask also sets it to true.
        /// </summary>
        [System.ComponentModel.Category("ISDBT Demod Handler HW Setup Data")]
        public bool IsRestart
        {
            get { return m_isRestarted; }
            set { m_isRestarted = value; }
        }

        /// <summary>
        /// Held by the Enabled setter so that preparing and releasing resources, which both rebuild
        /// the shared hashtables, never overlap between callers.
        /// </summary>
        protected object m_lock = new object();
        /// <summary>
        /// Starts true so the very first ExecuteTask sends the settings to the engine through
        /// Apply.
        /// </summary>
        protected bool m_isRestarted = true;
        /// <summary>
        /// Cleared and refilled on each Apply, first from the engine and then with this handler's
        /// settings.
        /// </summary>
        protected Hashtable m_parameterData = new Hashtable();
        /// <summary>
        /// Seeded by ConstructOutputData, filled by getOutputData, and read key by key in
        /// GetOutputData.
        /// </summary>
        protected Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// One wrapper reused by every SetInputData call; its Data, Type and Length are overwritten
        /// each time.
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();

        /// <summary>
        /// These wrappers persist between Apply calls, and only their Data changes, taken from the
        /// matching m_Variables entry.
        /// </summary>
        protected ManagedVector m_SuperSegType_MV = new ManagedVector();
        protected ManagedVector m_NumSegPerSuperSeg_MV = new ManagedVector();
        protected ManagedVector m_CtrSubChannel_MV = new ManagedVector();
        protected ManagedVector m_CtrFreqDiff_MV = new ManagedVector();

        protected ManagedVector m_NumSegPerLayer_MV = new ManagedVector();
        protected ManagedVector m_ModPerLayer_MV = new ManagedVector();
        protected ManagedVector m_TmmPartialReception_MV = new ManagedVector();

        protected ManagedVector m_ModPerSeg_MV = new ManagedVector();

        #endregion

        #region Variables

        /// <summary>
        /// Every segment here is sized in OnAllocateArraySegments, wrapped in ConstructOutputData,
        /// registered under the same key in Initialize(), and cut to zero length by
        /// ResetTracesAndScalarResults.
        /// </summary>
        private ArraySegmentEx<float> m_MeasuredV_AS   = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ReferenceV_AS  = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanImpulseResp_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanFreqResp_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_MERVsCarrier_AS = new ArraySegmentEx<float>();

        // all data carriers
        private ArraySegmentEx<float> m_DataSegmentV_AS  = new ArraySegmentEx<float>();
        /// <summary>
        /// Paired with m_DataSegmentV_AS and given the same 561700 capacity.
        /// </summary>
        private ArraySegmentEx<float> m_DataSegRefV_AS = new ArraySegmentEx<float>();

        // All results type vectors
        private ArraySegmentEx<float> m_MeasV_AS = new ArraySegmentEx<float>();
        /// <summary>
        /// Paired with m_MeasV_AS and given the same 1,425,700 capacity.
        /// </summary>
        private ArraySegmentEx<float> m_RefV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_DataMeasV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_DataRefV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_ChanFreqRespV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanImpRespV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_MERvsCarrV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MERvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_TmmMERvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MERvsSuperSegV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_EVMvsCarrV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EVMvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EVMvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EVMvsSuperSegV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_MagEvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MagEvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MagEvsSuperSegV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_PhaseEvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PhaseEvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PhaseEvsSuperSegV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_PeakMERvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakMERvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakMERvsSuperSegV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_PeakEVMvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakEVMvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakEVMvsSuperSegV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_PeakMagEvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakMagEvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakMagEvsSuperSegV_AS = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_PeakPhaseEvsSegV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakPhaseEvsLayerV_AS = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PeakPhaseEvsSuperSegV_AS = new ArraySegmentEx<float>();
        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Empties both hashtables. ConstructOutputData adds keys with Hashtable.Add, which throws
        /// ArgumentException on a key already present, so this clear must come before every
        /// reseeding.
        /// </summary>
        public void ClearBebopInterface()
        {
            m_parameterData.Clear();
            m_outputData.Clear();

        }

        /// <summary>
        /// Registers every setting with its default and every non-segment result with a
        /// placeholder. The float-array placeholders all refer to the one fArray instance, and the
        /// bool placeholders all refer to bArray.
        /// </summary>
        protected override void  ConstructVariables()
        {
            double[] dArray = new double[1];
            float[] fArray = new float[1];
            int[] iArray = new int[1];
            bool[] bArray = new bool[1];

            m_Variables.Add(NameStrings.Data, null);
            // 20000 points give a vector length of 40000 in SetInputData.
            m_Variables.Add(NameStrings.AcquisitionPoints, 20000);

            m_Variables.Add(NameStrings.Std, 1);
            m_Variables.Add(NameStrings.Mode, 1);
            m_Variables.Add(NameStrings.GuardInterval, 4);
            // These defaults must stay equal to the values ResetTracesAndScalarResults writes;
            // otherwise disabling and re-enabling would change the settings.
            m_Variables.Add(NameStrings.SystemBandwidth, 8000000);
            m_Variables.Add(NameStrings.NumDemodSymbols, 4);
            m_Variables.Add(NameStrings.MirrorSpectrumFlag, false);
            m_Variables.Add(NameStrings.SamplingFrequency, (float)7.5e6);
            m_Variables.Add(NameStrings.SampleClockAdjust, 0.0f);
            m_Variables.Add(NameStrings.DoBlindEQFlag, true);
            m_Variables.Add(NameStrings.PartialReception, false);
            m_Variables.Add(NameStrings.SegmentNum, 13);
            m_Variables.Add(NameStrings.BpfFlag, false);
            m_Variables.Add(NameStrings.IsTsbMode, false);
            // Each value is stored with this exact CLR type (double here, float for
            // SampleClockAdjust and SamplingFrequency), and Apply passes it to the engine
            // unchanged.
            m_Variables.Add(NameStrings.SymTimeAdj, -0.3);

            // Defaults of 5 super-segments, 2 of type A and 0 of type C. These settings are sent
            // separately from the vectors that describe each super-segment.
            m_Variables.Add(NameStrings.NumSuperSeg, 5);
            m_Variables.Add(NameStrings.NumTypeA, 2);
            m_Variables.Add(NameStrings.NumTypeC, 0);
            m_Variables.Add(NameStrings.TrkAmp, true);
            m_Variables.Add(NameStrings.TrkPhase, true);
            m_Variables.Add(NameStrings.TrkTiming, true);

            // These stay null until a caller assigns them. Apply passes whatever they hold, null
            // included, as the Data of a ManagedVector.
            m_Variables.Add(NameStrings.SuperSegTypeV, null);
            m_Variables.Add(NameStrings.NumSegPerSuperSegV, null);
            m_Variables.Add(NameStrings.CtrSubChannelV, null);
            m_Variables.Add(NameStrings.CtrFreqDiffV, null);
            m_Variables.Add(NameStrings.NumSegPerLayerV, null);
            m_Variables.Add(NameStrings.ModPerLayerV, null);
            m_Variables.Add(NameStrings.TmmPartialReceptionV, null);
            m_Variables.Add(NameStrings.ModPerSegV, null);


            m_Variables.Add(NameStrings.CarrierSpacing, 0.0);
            m_Variables.Add(NameStrings.DataPowerRatio, 0.0);
            // A one-element bool placeholder. GetOutputData replaces it with whatever the matching
            // output entry yields through PutBebopVectorIntoVariable.
            m_Variables.Add(NameStrings.DemodSymbolsBV, bArray);
            m_Variables.Add(NameStrings.EVM, 0.0);
            m_Variables.Add(NameStrings.FrequencyError, 0.0);
            m_Variables.Add(NameStrings.MER, 0.0);
            m_Variables.Add(NameStrings.PeakEVMCarrierValuesV, fArray);
            m_Variables.Add(NameStrings.PeakEVMValuesV, fArray);
            m_Variables.Add(NameStrings.SpectrumV, fArray);
            m_Variables.Add(NameStrings.TMCCPowerRatio, 0.0);
            m_Variables.Add(NameStrings.WsubI, fArray);

            m_Variables.Add(NameStrings.MERvsSegmentV, fArray);
            m_Variables.Add(NameStrings.MERvsLayerV, fArray);
            m_Variables.Add(NameStrings.PeakMERvsSegmentV, fArray);
            m_Variables.Add(NameStrings.PeakMERLocvsSegmentV, fArray);
            m_Variables.Add(NameStrings.MERvsData, 0.0);
            m_Variables.Add(NameStrings.MERvsPilot, 0.0);
            m_Variables.Add(NameStrings.MERvsTMCC, 0.0);
            m_Variables.Add(NameStrings.MERvsAC1, 0.0);
            m_Variables.Add(NameStrings.MERvsAC2, 0.0);
            // Stored as int 3 and 4, the same values the output table is seeded with.
            m_Variables.Add(NameStrings.AutoFFTSize, 3);
            m_Variables.Add(NameStrings.AutoGI, 4);
            m_Variables.Add(NameStrings.AIdB, 0.0);
            m_Variables.Add(NameStrings.QE, 0.0);

            // Scalar Output Data
            m_Variables.Add(NameStrings.OverallMER, 0.0f);
            // The scalar result placeholders are float and the Idx placeholders are int.
            // GetOutputData overwrites all of them with values unboxed from the output table.
            m_Variables.Add(NameStrings.PilotsMER, 0.0f);
            m_Variables.Add(NameStrings.DataMER, 0.0f);
            m_Variables.Add(NameStrings.TMCCMER, 0.0f);
            m_Variables.Add(NameStrings.ACMER, 0.0f);
            m_Variables.Add(NameStrings.PeakMER, 0.0f);
            m_Variables.Add(NameStrings.PeakMERIdx, 0);

            m_Variables.Add(NameStrings.OverallEVM, 0.0f);
            m_Variables.Add(NameStrings.PilotsEVM, 0.0f);
            m_Variables.Add(NameStrings.DataEVM, 0.0f);
            m_Variables.Add(NameStrings.TMCCEVM, 0.0f);
            m_Variables.Add(NameStrings.ACEVM, 0.0f);
            m_Variables.Add(NameStrings.PeakEVM, 0.0f);
            m_Variables.Add(NameStrings.PeakEVMIdx, 0);

            m_Variables.Add(NameStrings.OverallMagE, 0.0f);
            m_Variables.Add(NameStrings.PeakMagE, 0.0f);
            m_Variables.Add(NameStrings.PeakMagEIdx, 0);

            m_Variables.Add(NameStrings.OverallPhaseE, 0.0f);
            m_Variables.Add(NameStrings.PeakPhaseE, 0.0f);
            m_Variables.Add(NameStrings.PeakPhaseEIdx, 0);

            m_Variables.Add(NameStrings.DataMagE, 0.0f);
            m_Variables.Add(NameStrings.DataPhaseE, 0.0f);

            m_Variables.Add(NameStrings.PeakDataMER, 0.0f);
            m_Variables.Add(NameStrings.PeakDataEVM, 0.0f);
            m_Variables.Add(NameStrings.PeakDataMagE, 0.0f);
            m_Variables.Add(NameStrings.PeakDataPhaseE, 0.0f);

            // Double placeholders for the frequency, clock, amplitude, quadrature and timing
            // results.
            m_Variables.Add(NameStrings.TmmFreqErr, 0.0);
            m_Variables.Add(NameStrings.TmmClockError, 0.0);
            m_Variables.Add(NameStrings.TmmAI, 0.0);
            m_Variables.Add(NameStrings.TmmQE, 0.0);
            m_Variables.Add(NameStrings.TimingSkew, 0.0);


            // Create all results bit vector
            m_Variables.Add(NameStrings.TmmTMCCbits, bArray);
            // Both bit-vector results start as the shared one-element bool array.
            m_Variables.Add(NameStrings.TmmACbits, bArray);
        }

        /// <summary>
        /// Fills an empty hashtable with one seed per result key, so no Add meets an existing key.
        /// GetOutputData later unboxes scalars with exact casts, and unboxing throws
        /// InvalidCastException when the boxed type differs, for example a boxed float read with
        /// (double). The seeds here use the same types as those casts.
        /// </summary>
        protected void ConstructOutputData(Hashtable outputData)
        {
            // The wrappers are new on each call, but the segments assigned to them below are the
            // same long-lived fields, so every rebuild points at the same storage.
            ManagedVector MeasuredV_MV = new ManagedVector();
            ManagedVector ReferenceV_MV = new ManagedVector();
            ManagedVector ChanImpulseResp_MV = new ManagedVector();
            ManagedVector ChanFreqResp_MV = new ManagedVector();
            ManagedVector MERVsCarrier_MV = new ManagedVector();
            ManagedVector DataSegmentV_MV = new ManagedVector();
            ManagedVector DataSegRefV_MV = new ManagedVector();

            // All results type vectors
            ManagedVector MeasV_MV = new ManagedVector(); 
            ManagedVector RefV_MV = new ManagedVector();

            ManagedVector DataMeasV_MV = new ManagedVector();
            ManagedVector DataRefV_MV = new ManagedVector();

            ManagedVector ChanFreqRespV_MV = new ManagedVector();
            ManagedVector ChanImpRespV_MV = new ManagedVector();

            ManagedVector MERvsCarrV_MV = new ManagedVector();
            ManagedVector MERvsSegV_MV = new ManagedVector();
            ManagedVector TmmMERvsLayerV_MV = new ManagedVector();
            ManagedVector MERvsSuperSegV_MV = new ManagedVector();

            ManagedVector EVMvsCarrV_MV = new ManagedVector();
            ManagedVector EVMvsSegV_MV = new ManagedVector();
            ManagedVector EVMvsLayerV_MV = new ManagedVector();
            ManagedVector EVMvsSuperSegV_MV = new ManagedVector();

            ManagedVector MagEvsSegV_MV = new ManagedVector();
            ManagedVector MagEvsLayerV_MV = new ManagedVector();
            ManagedVector MagEvsSuperSegV_MV = new ManagedVector();

            ManagedVector PhaseEvsSegV_MV = new ManagedVector();
            ManagedVector PhaseEvsLayerV_MV = new ManagedVector();
            ManagedVector PhaseEvsSuperSegV_MV = new ManagedVector();

            ManagedVector PeakMERvsSegV_MV = new ManagedVector();
            ManagedVector PeakMERvsLayerV_MV = new ManagedVector();
            ManagedVector PeakMERvsSuperSegV_MV = new ManagedVector();

            ManagedVector PeakEVMvsSegV_MV = new ManagedVector();
            ManagedVector PeakEVMvsLayerV_MV = new ManagedVector();
            ManagedVector PeakEVMvsSuperSegV_MV = new ManagedVector();

            ManagedVector PeakMagEvsSegV_MV = new ManagedVector();
            ManagedVector PeakMagEvsLayerV_MV = new ManagedVector();
            ManagedVector PeakMagEvsSuperSegV_MV = new ManagedVector();

            ManagedVector PeakPhaseEvsSegV_MV = new ManagedVector();
            ManagedVector PeakPhaseEvsLayerV_MV = new ManagedVector();
            ManagedVector PeakPhaseEvsSuperSegV_MV = new ManagedVector();

            // After this assignment, the output-table entry and the m_Variables entry added in
            // Initialize() refer to the same segment object.
            MeasuredV_MV.Data = m_MeasuredV_AS;
            ReferenceV_MV.Data = m_ReferenceV_AS;
            ChanImpulseResp_MV.Data = m_ChanImpulseResp_AS;
            ChanFreqResp_MV.Data = m_ChanFreqResp_AS;
            MERVsCarrier_MV.Data = m_MERVsCarrier_AS;
            DataSegmentV_MV.Data = m_DataSegmentV_AS;
            DataSegRefV_MV.Data = m_DataSegRefV_AS;

            MeasV_MV.Data = m_MeasV_AS;
            RefV_MV.Data = m_RefV_AS;

            DataMeasV_MV.Data = m_DataMeasV_AS;
            DataRefV_MV.Data = m_DataRefV_AS;

            ChanFreqRespV_MV.Data = m_ChanFreqRespV_AS;
            ChanImpRespV_MV.Data = m_ChanImpRespV_AS;

            MERvsCarrV_MV.Data = m_MERvsCarrV_AS;
            MERvsSegV_MV.Data = m_MERvsSegV_AS;
            TmmMERvsLayerV_MV.Data = m_TmmMERvsLayerV_AS;
            MERvsSuperSegV_MV.Data = m_MERvsSuperSegV_AS;

            EVMvsCarrV_MV.Data = m_EVMvsCarrV_AS;
            EVMvsSegV_MV.Data = m_EVMvsSegV_AS;
            EVMvsLayerV_MV.Data = m_EVMvsLayerV_AS;
            EVMvsSuperSegV_MV.Data = m_EVMvsSuperSegV_AS;

            MagEvsSegV_MV.Data = m_MagEvsSegV_AS;
            MagEvsLayerV_MV.Data = m_MagEvsLayerV_AS;
            MagEvsSuperSegV_MV.Data = m_MagEvsSuperSegV_AS;

            PhaseEvsSegV_MV.Data = m_PhaseEvsSegV_AS;
            PhaseEvsLayerV_MV.Data = m_PhaseEvsLayerV_AS;
            PhaseEvsSuperSegV_MV.Data = m_PhaseEvsSuperSegV_AS;

            PeakMERvsSegV_MV.Data = m_PeakMERvsSegV_AS;
            PeakMERvsLayerV_MV.Data = m_PeakMERvsLayerV_AS;
            PeakMERvsSuperSegV_MV.Data = m_PeakMERvsSuperSegV_AS;

            PeakEVMvsSegV_MV.Data = m_PeakEVMvsSegV_AS;
            PeakEVMvsLayerV_MV.Data = m_PeakEVMvsLayerV_AS;
            PeakEVMvsSuperSegV_MV.Data = m_PeakEVMvsSuperSegV_AS;

            PeakMagEvsSegV_MV.Data = m_PeakMagEvsSegV_AS;
            PeakMagEvsLayerV_MV.Data = m_PeakMagEvsLayerV_AS;
            PeakMagEvsSuperSegV_MV.Data = m_PeakMagEvsSuperSegV_AS;

            PeakPhaseEvsSegV_MV.Data = m_PeakPhaseEvsSegV_AS;
            PeakPhaseEvsLayerV_MV.Data = m_PeakPhaseEvsLayerV_AS;
            PeakPhaseEvsSuperSegV_MV.Data = m_PeakPhaseEvsSuperSegV_AS;

            // The seeds for the scalar values left in the DVB group are double, matching the
            // (double) casts in GetOutputData.
            outputData.Add(NameStrings.CarrierSpacing, 0.0);
            outputData.Add(NameStrings.DataPowerRatio, 0.0);
            // These entries get fresh wrappers with no Data. PutBebopVectorIntoVariable turns a
            // ManagedVector whose Data is neither float[] nor ArraySegmentEx<float> into an empty
            // float[0].
            outputData.Add(NameStrings.DemodSymbolsBV, new ManagedBitVector());
            outputData.Add(NameStrings.CHImpulseResponseV, ChanImpulseResp_MV);
            outputData.Add(NameStrings.CHFreqResponseV, ChanFreqResp_MV);
            outputData.Add(NameStrings.EVM, 0.0);
            outputData.Add(NameStrings.FrequencyError, 0.0);
            outputData.Add(NameStrings.MER, 0.0);
            outputData.Add(NameStrings.MeasuredV, MeasuredV_MV);
            // Without an assigned segment, these four vectors hold only whatever the engine places
            // in them.
            outputData.Add(NameStrings.PeakEVMCarrierValuesV, new ManagedVector());
            outputData.Add(NameStrings.PeakEVMValuesV, new ManagedVector());
            outputData.Add(NameStrings.ReferenceV, ReferenceV_MV);
            outputData.Add(NameStrings.SpectrumV, new ManagedVector());
            outputData.Add(NameStrings.TMCCPowerRatio, 0.0);
            outputData.Add(NameStrings.WsubI, new ManagedVector());
            outputData.Add(NameStrings.MERvsCarrier, MERVsCarrier_MV);
            outputData.Add(NameStrings.MERvsSegmentV, new ManagedVector());
            outputData.Add(NameStrings.MERvsLayerV, new ManagedVector());
            outputData.Add(NameStrings.PeakMERvsSegmentV, new ManagedVector());
            outputData.Add(NameStrings.PeakMERLocvsSegmentV, new ManagedVector());
            outputData.Add(NameStrings.DataSegmentV, DataSegmentV_MV);
            outputData.Add(NameStrings.DataSegRefV, DataSegRefV_MV);


            outputData.Add(NameStrings.MERvsData, 0.0);
            outputData.Add(NameStrings.MERvsPilot, 0.0);
            outputData.Add(NameStrings.MERvsTMCC, 0.0);
            outputData.Add(NameStrings.MERvsAC1, 0.0);
            outputData.Add(NameStrings.MERvsAC2, 0.0);
            // Seeded as int, because GetOutputData reads both back with an (int) unboxing cast.
            outputData.Add(NameStrings.AutoFFTSize, 3);
            outputData.Add(NameStrings.AutoGI, 4);
            outputData.Add(NameStrings.AIdB, 0.0);
            outputData.Add(NameStrings.QE, 0.0);

            // Scalar Output Data

            outputData.Add(NameStrings.OverallMER, 0.0f);
            // Float seeds for the ISDBTmm scalars and int seeds for the three Idx entries,
            // mirroring the casts in GetOutputData.
            outputData.Add(NameStrings.PilotsMER, 0.0f);
            outputData.Add(NameStrings.DataMER, 0.0f);
            outputData.Add(NameStrings.TMCCMER, 0.0f);
            outputData.Add(NameStrings.ACMER, 0.0f);
            outputData.Add(NameStrings.PeakMER, 0.0f);
            outputData.Add(NameStrings.PeakMERIdx, 0);

            outputData.Add(NameStrings.OverallEVM, 0.0f);
            outputData.Add(NameStrings.PilotsEVM, 0.0f);
            outputData.Add(NameStrings.DataEVM, 0.0f);
            outputData.Add(NameStrings.TMCCEVM, 0.0f);
            outputData.Add(NameStrings.ACEVM, 0.0f);
            outputData.Add(NameStrings.PeakEVM, 0.0f);
            outputData.Add(NameStrings.PeakEVMIdx, 0);

            outputData.Add(NameStrings.OverallMagE, 0.0f);
            outputData.Add(NameStrings.PeakMagE, 0.0f);
            outputData.Add(NameStrings.PeakMagEIdx, 0);

            outputData.Add(NameStrings.OverallPhaseE, 0.0f);
            outputData.Add(NameStrings.PeakPhaseE, 0.0f);
            outputData.Add(NameStrings.PeakPhaseEIdx, 0);

            outputData.Add(NameStrings.DataMagE, 0.0f);
            outputData.Add(NameStrings.DataPhaseE, 0.0f);

            outputData.Add(NameStrings.PeakDataMER, 0.0f);
            outputData.Add(NameStrings.PeakDataEVM, 0.0f);
            outputData.Add(NameStrings.PeakDataMagE, 0.0f);
            outputData.Add(NameStrings.PeakDataPhaseE, 0.0f);

            // Double seeds, read back with (double).
            outputData.Add(NameStrings.TmmFreqErr, 0.0);
            outputData.Add(NameStrings.TmmClockError, 0.0);
            outputData.Add(NameStrings.TmmAI, 0.0);
            outputData.Add(NameStrings.TmmQE, 0.0);
            outputData.Add(NameStrings.TimingSkew, 0.0);

            // Each of these vectors wraps a segment sized in OnAllocateArraySegments, from 33
            // entries up to 1,425,700.
            outputData.Add(NameStrings.MeasV, MeasV_MV);
            outputData.Add(NameStrings.RefV, RefV_MV);

            outputData.Add(NameStrings.DataMeasV, DataMeasV_MV);
            outputData.Add(NameStrings.DataRefV, DataRefV_MV);

            outputData.Add(NameStrings.ChanFreqRespV, ChanFreqRespV_MV);
            outputData.Add(NameStrings.ChanImpRespV, ChanImpRespV_MV);

            outputData.Add(NameStrings.MERvsCarrV, MERvsCarrV_MV);
            outputData.Add(NameStrings.MERvsSegV, MERvsSegV_MV);
            outputData.Add(NameStrings.TmmMERvsLayerV, TmmMERvsLayerV_MV);
            outputData.Add(NameStrings.MERvsSuperSegV, MERvsSuperSegV_MV);

            outputData.Add(NameStrings.EVMvsCarrV, EVMvsCarrV_MV);
            outputData.Add(NameStrings.EVMvsSegV, EVMvsSegV_MV);
            outputData.Add(NameStrings.EVMvsLayerV, EVMvsLayerV_MV);
            outputData.Add(NameStrings.EVMvsSuperSegV, EVMvsSuperSegV_MV);

            outputData.Add(NameStrings.MagEvsSegV, MagEvsSegV_MV);
            outputData.Add(NameStrings.MagEvsLayerV, MagEvsLayerV_MV);
            outputData.Add(NameStrings.MagEvsSuperSegV, MagEvsSuperSegV_MV);

            outputData.Add(NameStrings.PhaseEvsSegV, PhaseEvsSegV_MV);
            outputData.Add(NameStrings.PhaseEvsLayerV, PhaseEvsLayerV_MV);
            outputData.Add(NameStrings.PhaseEvsSuperSegV, PhaseEvsSuperSegV_MV);

            outputData.Add(NameStrings.PeakMERvsSegV, PeakMERvsSegV_MV);
            outputData.Add(NameStrings.PeakMERvsLayerV, PeakMERvsLayerV_MV);
            outputData.Add(NameStrings.PeakMERvsSuperSegV, PeakMERvsSuperSegV_MV);

            outputData.Add(NameStrings.PeakEVMvsSegV, PeakEVMvsSegV_MV);
            outputData.Add(NameStrings.PeakEVMvsLayerV, PeakEVMvsLayerV_MV);
            outputData.Add(NameStrings.PeakEVMvsSuperSegV, PeakEVMvsSuperSegV_MV);

            outputData.Add(NameStrings.PeakMagEvsSegV, PeakMagEvsSegV_MV);
            outputData.Add(NameStrings.PeakMagEvsLayerV, PeakMagEvsLayerV_MV);
            outputData.Add(NameStrings.PeakMagEvsSuperSegV, PeakMagEvsSuperSegV_MV);

            outputData.Add(NameStrings.PeakPhaseEvsSegV, PeakPhaseEvsSegV_MV);
            outputData.Add(NameStrings.PeakPhaseEvsLayerV, PeakPhaseEvsLayerV_MV);
            outputData.Add(NameStrings.PeakPhaseEvsSuperSegV, PeakPhaseEvsSuperSegV_MV);

            // Fresh bit vectors; their Data is copied out through the ManagedBitVector branch of
            // PutBebopVectorIntoVariable.
            outputData.Add(NameStrings.TmmTMCCbits, new ManagedBitVector());
            outputData.Add(NameStrings.TmmACbits, new ManagedBitVector());
        }
        #endregion
        #region IBebopHandler Members
        /// <summary>
        /// The getter returns the field this class assigns. The setter informs the base first, then
        /// prepares or releases resources under m_lock, and records the new state last.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // The base class is told first; m_Enabled itself changes only after the resource
                // work below has finished.
                base.Enabled = value;

                // Both branches clear and rebuild the shared hashtables, so two setters running at
                // once must not interleave.
                lock (m_lock)
                {
                    if (value == true)
                    {
                        // Enabling reseeds the output table and, when an engine interface exists,
                        // sets the mediator.
                        PrepareResources();

                    }  
                    else
                    {
                        // Disabling empties both tables, restores default settings and empties
                        // every trace.
                        ReleaseResources();
                    }
                } //end lock
                // Setup and Execute test this field and return at once when it is false, so once
                // enabling has begun they do nothing until this line runs.
                m_Enabled = value;
            }
        }

        /// <summary>
        /// Marks the run as aborted, tells the engine to stop, and in asynchronous mode stops the
        /// worker thread.
        /// </summary>
        protected override void AbortTask()
        {
            // EvmAnalysis checks this flag after go() and skips reading results; it stays set
            // until Setup or SetupTask clears it.
            m_aborted = true;
            BebopInterface.abortMeas();

            // Only the asynchronous mode has a worker thread to stop; m_thread is null in sync
            // mode.
            if (m_isSyncMode == false)
			{
                m_thread.SafeAbort();
            }
        }

        /// <summary>
        /// Only writes a trace line; the parameterless overload does the setup work.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo, 
                "Initialize", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// Rebuilds the engine tables and then registers each result segment in m_Variables under
        /// its result key. These keys are added only here, while GetOutputData and
        /// ResetTracesAndScalarResults index them.
        /// </summary>
        public virtual void Initialize()
        {
            // Reseeds the output table first, so its wrappers and the entries added below refer to
            // the same segments.
            InitBebopInterface();

            // Create the vectors for output data. Pointers to these arrays are stored
            // in m_outputData, which is used for the Bebop calls. Variables in the m_Variable collection
            // are set/reset with the new data as need.

            m_Variables.Add(NameStrings.MeasuredV, m_MeasuredV_AS);
            // The value registered is the segment object itself, so later Resize calls on the
            // field show up through this variable.
            m_Variables.Add(NameStrings.ReferenceV, m_ReferenceV_AS);
            m_Variables.Add(NameStrings.CHImpulseResponseV, m_ChanImpulseResp_AS);
            m_Variables.Add(NameStrings.CHFreqResponseV, m_ChanFreqResp_AS);
            m_Variables.Add(NameStrings.MERvsCarrier, m_MERVsCarrier_AS);

            m_Variables.Add(NameStrings.DataSegmentV, m_DataSegmentV_AS);
            m_Variables.Add(NameStrings.DataSegRefV, m_DataSegRefV_AS);

            // All results type vectors
            m_Variables.Add(NameStrings.MeasV, m_MeasV_AS);
            m_Variables.Add(NameStrings.RefV, m_RefV_AS);

            m_Variables.Add(NameStrings.DataMeasV, m_DataMeasV_AS);
            m_Variables.Add(NameStrings.DataRefV, m_DataRefV_AS);

            m_Variables.Add(NameStrings.ChanFreqRespV, m_ChanFreqRespV_AS);
            m_Variables.Add(NameStrings.ChanImpRespV, m_ChanImpRespV_AS);
            
            m_Variables.Add(NameStrings.MERvsCarrV, m_MERvsCarrV_AS);
            m_Variables.Add(NameStrings.MERvsSegV, m_MERvsSegV_AS);
            m_Variables.Add(NameStrings.TmmMERvsLayerV, m_TmmMERvsLayerV_AS);
            m_Variables.Add(NameStrings.MERvsSuperSegV, m_MERvsSuperSegV_AS);

            m_Variables.Add(NameStrings.EVMvsCarrV, m_EVMvsCarrV_AS);
            m_Variables.Add(NameStrings.EVMvsSegV, m_EVMvsSegV_AS);
            m_Variables.Add(NameStrings.EVMvsLayerV, m_EVMvsLayerV_AS);
            m_Variables.Add(NameStrings.EVMvsSuperSegV, m_EVMvsSuperSegV_AS);

            m_Variables.Add(NameStrings.MagEvsSegV, m_MagEvsSegV_AS);
            m_Variables.Add(NameStrings.MagEvsLayerV, m_MagEvsLayerV_AS);
            m_Variables.Add(NameStrings.MagEvsSuperSegV, m_MagEvsSuperSegV_AS);

            m_Variables.Add(NameStrings.PhaseEvsSegV, m_PhaseEvsSegV_AS);
            m_Variables.Add(NameStrings.PhaseEvsLayerV, m_PhaseEvsLayerV_AS);
            m_Variables.Add(NameStrings.PhaseEvsSuperSegV, m_PhaseEvsSuperSegV_AS);

            m_Variables.Add(NameStrings.PeakMERvsSegV, m_PeakMERvsSegV_AS);
            m_Variables.Add(NameStrings.PeakMERvsLayerV, m_PeakMERvsLayerV_AS);
            m_Variables.Add(NameStrings.PeakMERvsSuperSegV, m_PeakMERvsSuperSegV_AS);

            m_Variables.Add(NameStrings.PeakEVMvsSegV, m_PeakEVMvsSegV_AS);
            m_Variables.Add(NameStrings.PeakEVMvsLayerV, m_PeakEVMvsLayerV_AS);
            m_Variables.Add(NameStrings.PeakEVMvsSuperSegV, m_PeakEVMvsSuperSegV_AS);

            m_Variables.Add(NameStrings.PeakMagEvsSegV, m_PeakMagEvsSegV_AS);
            m_Variables.Add(NameStrings.PeakMagEvsLayerV, m_PeakMagEvsLayerV_AS);
            m_Variables.Add(NameStrings.PeakMagEvsSuperSegV, m_PeakMagEvsSuperSegV_AS);

            m_Variables.Add(NameStrings.PeakPhaseEvsSegV, m_PeakPhaseEvsSegV_AS);
            m_Variables.Add(NameStrings.PeakPhaseEvsLayerV, m_PeakPhaseEvsLayerV_AS);
            m_Variables.Add(NameStrings.PeakPhaseEvsSuperSegV, m_PeakPhaseEvsSuperSegV_AS);

        }
        /// <summary>
        /// Does nothing when BebopInterface is null. Otherwise it clears both tables, reseeds the
        /// output table and sets the "DVB" mediator.
        /// </summary>
        private void InitBebopInterface()
        {
            // Without an engine interface the tables keep their current contents.
            if (BebopInterface != null)
            {
                ClearBebopInterface();
                ConstructOutputData(m_outputData);

                // The mediator is set after the tables are rebuilt, on each call that finds an
                // interface.
                BebopInterface.setMediator("DVB");
            }
        }

        #region Memory Handling
//-----------------------------------------------------------------------------------------
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // Lets the base allocate first, then sizes every result segment and sets each to zero
            // length, so traces read as empty until the engine fills them.
            base.OnAllocateArraySegments(sender, args);

            //---------------------------------------
            //Setting Output Variable Limits
            this.AllocSegment( m_MeasuredV_AS, IQ_8K_50SYMBOL_CARRIER_NUM).Resize(0);
            // Each of these two takes 561700 entries (IQ_8K_50SYMBOL_CARRIER_NUM).
            this.AllocSegment(m_ReferenceV_AS, IQ_8K_50SYMBOL_CARRIER_NUM).Resize(0);

            // 16384 for the impulse response.
            AllocSegment(m_ChanImpulseResp_AS, MAX_FFT_SIZE_Tmm).Resize(0);
            // 2 × 5617 = 11234 for the frequency response.
            AllocSegment(m_ChanFreqResp_AS, 2 * MAX_CARRIER_NUM).Resize(0);

            // One entry per carrier, 5617.
            AllocSegment(m_MERVsCarrier_AS, MAX_CARRIER_NUM).Resize(0);

            // The data-segment pair takes the same 561700 as the measured trace.
            AllocSegment(m_DataSegmentV_AS, IQ_8K_50SYMBOL_CARRIER_NUM).Resize(0);
            AllocSegment(m_DataSegRefV_AS, IQ_8K_50SYMBOL_CARRIER_NUM).Resize(0);

            // 14257 × 100 = 1,425,700 each.
            AllocSegment(m_MeasV_AS, MAX_CARRIER_NUM_Tmm * 100).Resize(0);
            AllocSegment(m_RefV_AS, MAX_CARRIER_NUM_Tmm * 100).Resize(0);


            // 12672 × 100 = 1,267,200 each.
            AllocSegment(m_DataMeasV_AS, MAX_DATA_NUM_Tmm * 100).Resize(0);
            AllocSegment(m_DataRefV_AS, MAX_DATA_NUM_Tmm * 100).Resize(0);

            // 2 × 14257 = 28514.
            AllocSegment(m_ChanFreqRespV_AS, 2 * MAX_CARRIER_NUM_Tmm).Resize(0);

            // 16384 × 2 = 32768.
            AllocSegment(m_ChanImpRespV_AS, MAX_FFT_SIZE_Tmm*2).Resize(0);

            // 14257, one per carrier.
            AllocSegment(m_MERvsCarrV_AS, MAX_CARRIER_NUM_Tmm).Resize(0);

            // Every per-segment, per-layer and per-super-segment trace, here and below, reserves
            // 33 entries, indices 0 to 32.
            AllocSegment(m_MERvsSegV_AS, 33).Resize(0);       // 0-32
            AllocSegment(m_TmmMERvsLayerV_AS, 33).Resize(0);

            // The super-segment traces use the same 33-entry size as the segment and layer traces.
            AllocSegment(m_MERvsSuperSegV_AS, 33).Resize(0);

            AllocSegment(m_EVMvsCarrV_AS, MAX_CARRIER_NUM_Tmm).Resize(0);

            AllocSegment(m_EVMvsSegV_AS, 33).Resize(0);
            AllocSegment(m_EVMvsLayerV_AS, 33).Resize(0);

            AllocSegment(m_EVMvsSuperSegV_AS, 33).Resize(0);
            AllocSegment(m_MagEvsSegV_AS, 33).Resize(0);
            AllocSegment(m_MagEvsLayerV_AS, 33).Resize(0);

            AllocSegment(m_MagEvsSuperSegV_AS, 33).Resize(0);
            AllocSegment(m_PhaseEvsSegV_AS, 33).Resize(0);
            AllocSegment(m_PhaseEvsLayerV_AS, 33).Resize(0);

            AllocSegment(m_PhaseEvsSuperSegV_AS, 33).Resize(0);

            AllocSegment(m_PeakMERvsSegV_AS, 33).Resize(0);
            AllocSegment(m_PeakMERvsLayerV_AS, 33).Resize(0);

            AllocSegment(m_PeakMERvsSuperSegV_AS, 33).Resize(0);
            AllocSegment(m_PeakEVMvsSegV_AS, 33).Resize(0);
            AllocSegment(m_PeakEVMvsLayerV_AS, 33).Resize(0);

            AllocSegment(m_PeakEVMvsSuperSegV_AS, 33).Resize(0);
            AllocSegment(m_PeakMagEvsSegV_AS, 33).Resize(0);
            AllocSegment(m_PeakMagEvsLayerV_AS, 33).Resize(0);

            AllocSegment(m_PeakMagEvsSuperSegV_AS, 33).Resize(0);
            AllocSegment(m_PeakPhaseEvsSegV_AS, 33).Resize(0);
            AllocSegment(m_PeakPhaseEvsLayerV_AS, 33).Resize(0);

            AllocSegment(m_PeakPhaseEvsSuperSegV_AS, 33).Resize(0);
        }
        #endregion   // memory handling
        /// <summary>
        /// Clears and reseeds the output table, then calls InitBebopInterface. When BebopInterface
        /// is non-null, that clears and reseeds once more and sets the mediator; when it is null,
        /// the seeding done here is kept and no mediator is set.
        /// </summary>
        public override void PrepareResources()
        {
            // Clearing first keeps ConstructOutputData's Add calls from meeting keys from an
            // earlier seeding.
            ClearBebopInterface();
            ConstructOutputData(m_outputData);

            // Sets the mediator when an engine interface exists.
            InitBebopInterface();
        }

        /// <summary>
        /// Empties both engine tables and returns every setting and result to its default.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            // Also cuts every result segment to zero length.
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Does nothing while disabled. Otherwise it flags a restart so the next ExecuteTask calls
        /// Apply, and clears any earlier abort.
        /// </summary>
        public override void Setup()
        {
            if(!m_Enabled)
                return;

            // SetupTask sets both m_isRestarted and m_aborted.
            SetupTask();
            m_aborted = false;
        }
      
        /// <summary>
        /// Does nothing while disabled. In sync mode it runs ExecuteTask on the caller's thread
        /// before returning; otherwise it signals the worker's "Execute" event and returns at once.
        /// </summary>
        public override void Execute()
		{
            if (!m_Enabled)
                return;
            
            // The mode was fixed in the constructor, and only the asynchronous mode has m_thread.
            if (m_isSyncMode)
                ExecuteTask();
            else
                m_thread.SignalEvent("Execute");
		}

        /// <summary>
        /// Signals the worker with the event name "Execute" followed by the argument; for example,
        /// "Run" signals "ExecuteRun". The constructor registers only the name "Execute".
        /// </summary>
        public void Execute(string command)
        {
            if (!m_Enabled)
                return;

            // An empty argument gives "Execute", the name bound to ExecuteTask.
            string executeCommand = "Execute" + command;
            m_thread.SignalEvent(executeCommand);
        }

        /// <summary>
        /// Writes back the same setting defaults ConstructVariables uses, zeros the scalar results,
        /// resets array results to the shared placeholders and cuts every segment to zero length.
        /// Data, AcquisitionPoints and the super-segment vector settings are left as they are.
        /// </summary>
        protected void ResetTracesAndScalarResults()
        {
            double[] dArray = new double[1];
            float[] fArray = new float[1];
            int[] iArray = new int[1];
            bool[] bArray = new bool[1];

            // These values must match those in ConstructVariables.
            m_Variables[NameStrings.Std].Value = 1;
            m_Variables[NameStrings.Mode].Value = 1;
            m_Variables[NameStrings.GuardInterval].Value = 4;
            m_Variables[NameStrings.SystemBandwidth].Value = 8000000;
            m_Variables[NameStrings.NumDemodSymbols].Value = 4;
            m_Variables[NameStrings.MirrorSpectrumFlag].Value = false; 
            m_Variables[NameStrings.SamplingFrequency].Value = (float)7.5e6;
            m_Variables[NameStrings.SampleClockAdjust].Value = 0.0f;
            m_Variables[NameStrings.DoBlindEQFlag].Value = true;
            m_Variables[NameStrings.PartialReception].Value = false;
            m_Variables[NameStrings.SegmentNum].Value = 13;
            m_Variables[NameStrings.BpfFlag].Value = false;
            m_Variables[NameStrings.IsTsbMode].Value = false;
            m_Variables[NameStrings.SymTimeAdj].Value = -0.3;

            m_Variables[NameStrings.NumSuperSeg].Value = 5;
            m_Variables[NameStrings.NumTypeA].Value = 2;
            m_Variables[NameStrings.NumTypeC].Value = 0;
            m_Variables[NameStrings.TrkAmp].Value = true;
            m_Variables[NameStrings.TrkPhase].Value = true;
            m_Variables[NameStrings.TrkTiming].Value = true;

            m_Variables[NameStrings.CarrierSpacing].Value = 0.0;
            m_Variables[NameStrings.DataPowerRatio].Value = 0.0;
            m_Variables[NameStrings.DemodSymbolsBV].Value = bArray;
            m_Variables[NameStrings.EVM].Value = 0.0;
            m_Variables[NameStrings.FrequencyError].Value = 0.0;
            m_Variables[NameStrings.MER].Value = 0.0;
            m_Variables[NameStrings.PeakEVMCarrierValuesV].Value = fArray;
            m_Variables[NameStrings.PeakEVMValuesV].Value = fArray;
            m_Variables[NameStrings.SpectrumV].Value = fArray;
            m_Variables[NameStrings.TMCCPowerRatio].Value = 0.0;
            m_Variables[NameStrings.WsubI].Value = fArray;

            m_Variables[NameStrings.MERvsSegmentV].Value = fArray;
            m_Variables[NameStrings.MERvsLayerV].Value = fArray;
            m_Variables[NameStrings.PeakMERvsSegmentV].Value = fArray;
            m_Variables[NameStrings.PeakMERLocvsSegmentV].Value = fArray;
            m_Variables[NameStrings.MERvsData].Value = 0.0;
            m_Variables[NameStrings.MERvsPilot].Value = 0.0;
            m_Variables[NameStrings.MERvsTMCC].Value = 0.0;
            m_Variables[NameStrings.MERvsAC1].Value = 0.0;
            m_Variables[NameStrings.MERvsAC2].Value = 0.0;
            m_Variables[NameStrings.AutoFFTSize].Value = 3;
            m_Variables[NameStrings.AutoGI].Value = 4;
            m_Variables[NameStrings.AIdB].Value = 0.0;
            m_Variables[NameStrings.QE].Value = 0.0;

            // Resizing keeps the same segment objects, so the wrappers in the output table and the
            // entries in m_Variables still refer to them.
            m_MeasuredV_AS.Resize(0);
            m_ReferenceV_AS.Resize(0);
            m_ChanImpulseResp_AS.Resize(0);
            m_ChanFreqResp_AS.Resize(0);
            m_MERVsCarrier_AS.Resize(0);

            m_DataSegmentV_AS.Resize(0);
            m_DataSegRefV_AS.Resize(0);

            // Scalar Output Data
            m_Variables[NameStrings.OverallMER].Value = 0.0f;
            // Float zeros, matching the placeholder types from ConstructVariables.
            m_Variables[NameStrings.PilotsMER].Value = 0.0f;
            m_Variables[NameStrings.DataMER].Value = 0.0f;
            m_Variables[NameStrings.TMCCMER].Value = 0.0f;
            m_Variables[NameStrings.ACMER].Value = 0.0f;
            m_Variables[NameStrings.PeakMER].Value = 0.0f;
            m_Variables[NameStrings.PeakMERIdx].Value = 0;

            m_Variables[NameStrings.OverallEVM].Value = 0.0f;
            m_Variables[NameStrings.PilotsEVM].Value = 0.0f;
            m_Variables[NameStrings.DataEVM].Value = 0.0f;
            m_Variables[NameStrings.TMCCEVM].Value = 0.0f;
            m_Variables[NameStrings.ACEVM].Value = 0.0f;
            m_Variables[NameStrings.PeakEVM].Value = 0.0f;
            m_Variables[NameStrings.PeakEVMIdx].Value = 0;

            m_Variables[NameStrings.OverallMagE].Value = 0.0f;
            m_Variables[NameStrings.PeakMagE].Value = 0.0f;
            m_Variables[NameStrings.PeakMagEIdx].Value = 0;

            m_Variables[NameStrings.OverallPhaseE].Value = 0.0f;
            m_Variables[NameStrings.PeakPhaseE].Value = 0.0f;
            m_Variables[NameStrings.PeakPhaseEIdx].Value = 0;

            m_Variables[NameStrings.DataMagE].Value = 0.0f;
            m_Variables[NameStrings.DataPhaseE].Value = 0.0f;

            m_Variables[NameStrings.PeakDataMER].Value = 0.0f;
            m_Variables[NameStrings.PeakDataEVM].Value = 0.0f;
            m_Variables[NameStrings.PeakDataMagE].Value = 0.0f;
            m_Variables[NameStrings.PeakDataPhaseE].Value = 0.0f;

            m_Variables[NameStrings.TmmFreqErr].Value = 0.0;
            m_Variables[NameStrings.TmmClockError].Value = 0.0;
            m_Variables[NameStrings.TmmAI].Value = 0.0;
            m_Variables[NameStrings.TmmQE].Value = 0.0;
            m_Variables[NameStrings.TimingSkew].Value = 0.0;


            // All results type units
            m_Variables[NameStrings.TmmTMCCbits].Value = bArray;
            // Both bit-vector results go back to the shared one-element bool array.
            m_Variables[NameStrings.TmmACbits].Value = bArray;


            // Set all arrays to 0
            m_MeasV_AS.Resize(0);
            // The remaining segments also go back to zero length without being reallocated.
            m_RefV_AS.Resize(0);

            m_DataMeasV_AS.Resize(0);
            m_DataRefV_AS.Resize(0);

            m_ChanFreqRespV_AS.Resize(0);
            m_ChanImpRespV_AS.Resize(0);

            m_MERvsCarrV_AS.Resize(0);
            m_MERvsSegV_AS.Resize(0);
            m_TmmMERvsLayerV_AS.Resize(0);
            m_MERvsSuperSegV_AS.Resize(0);

            m_EVMvsCarrV_AS.Resize(0);
            m_EVMvsSegV_AS.Resize(0);
            m_EVMvsLayerV_AS.Resize(0);
            m_EVMvsSuperSegV_AS.Resize(0);

            m_MagEvsSegV_AS.Resize(0);
            m_MagEvsLayerV_AS.Resize(0);
            m_MagEvsSuperSegV_AS.Resize(0);

            m_PhaseEvsSegV_AS.Resize(0);
            m_PhaseEvsLayerV_AS.Resize(0);
            m_PhaseEvsSuperSegV_AS.Resize(0);

            m_PeakMERvsSegV_AS.Resize(0);
            m_PeakMERvsLayerV_AS.Resize(0);
            m_PeakMERvsSuperSegV_AS.Resize(0);

            m_PeakEVMvsSegV_AS.Resize(0);
            m_PeakEVMvsLayerV_AS.Resize(0);
            m_PeakEVMvsSuperSegV_AS.Resize(0);

            m_PeakMagEvsSegV_AS.Resize(0);
            m_PeakMagEvsLayerV_AS.Resize(0);
            m_PeakMagEvsSuperSegV_AS.Resize(0);

            m_PeakPhaseEvsSegV_AS.Resize(0);
            m_PeakPhaseEvsLayerV_AS.Resize(0);
            m_PeakPhaseEvsSuperSegV_AS.Resize(0);
        }

        /// <summary>
        /// Selects the engine measurement, collects the engine's current parameters, overwrites
        /// them with this handler's settings, then sends them and initialises the engine.
        /// ExecuteTask calls it only when a restart is flagged.
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo, 
                "Apply", "BebopEVMDigitalVideoHandler");

            // The setting is unboxed as int. With the default 4 the "EVM" measurement is chosen;
            // 408 or more selects "signaling".
            if ((int)(m_Variables[NameStrings.NumDemodSymbols].Value) >= 408)
            {
                m_noError = BebopInterface.setMeasurement("signaling");
            }
            else
            {
                m_noError = BebopInterface.setMeasurement("EVM");
            }

            // The table is emptied and refilled by the engine, so any key the handler does not set
            // below keeps the engine's own value.
            m_parameterData.Clear();
            // Passing true asks the interface to fill this table; the return value is stored in
            // m_noError and overwritten by the next call.
            m_noError = BebopInterface.getParameterData(m_parameterData, true);
            // Each setting keeps the boxed type it was given in m_Variables, so the engine
            // receives exactly that type.
            m_parameterData[NameStrings.Std]                   = m_Variables[NameStrings.Std].Value;
            m_parameterData[NameStrings.Mode]            	   = m_Variables[NameStrings.Mode].Value;
            m_parameterData[NameStrings.GuardInterval]         = m_Variables[NameStrings.GuardInterval].Value;
            m_parameterData[NameStrings.SystemBandwidth]       = m_Variables[NameStrings.SystemBandwidth].Value;
            m_parameterData[NameStrings.NumDemodSymbols]       = m_Variables[NameStrings.NumDemodSymbols].Value;
            m_parameterData[NameStrings.MirrorSpectrumFlag]    = m_Variables[NameStrings.MirrorSpectrumFlag].Value;
            m_parameterData[NameStrings.SamplingFrequency]     = m_Variables[NameStrings.SamplingFrequency].Value;
            m_parameterData[NameStrings.SampleClockAdjust]     = m_Variables[NameStrings.SampleClockAdjust].Value;
            m_parameterData[NameStrings.DoBlindEQFlag]         = m_Variables[NameStrings.DoBlindEQFlag].Value;
            m_parameterData[NameStrings.BpfFlag]               = m_Variables[NameStrings.BpfFlag].Value;
            m_parameterData[NameStrings.SegmentNum]            = m_Variables[NameStrings.SegmentNum].Value;
            m_parameterData[NameStrings.SymTimeAdj]            = m_Variables[NameStrings.SymTimeAdj].Value;
            m_parameterData[NameStrings.PartialReception]      = m_Variables[NameStrings.PartialReception].Value;
            m_parameterData[NameStrings.IsTsbMode]             = m_Variables[NameStrings.IsTsbMode].Value;

            m_parameterData[NameStrings.NumSuperSeg] = m_Variables[NameStrings.NumSuperSeg].Value;
            m_parameterData[NameStrings.NumTypeA] = m_Variables[NameStrings.NumTypeA].Value;
            m_parameterData[NameStrings.NumTypeC] = m_Variables[NameStrings.NumTypeC].Value;
            m_parameterData[NameStrings.TrkAmp] = m_Variables[NameStrings.TrkAmp].Value;
            m_parameterData[NameStrings.TrkPhase] = m_Variables[NameStrings.TrkPhase].Value;
            m_parameterData[NameStrings.TrkTiming] = m_Variables[NameStrings.TrkTiming].Value;

            // SuperSeg vector type inputs.
            
            m_SuperSegType_MV.Data = m_Variables[NameStrings.SuperSegTypeV].Value;  
            // Each wrapper is a field reused across calls, and only its Data changes. A null
            // setting yields a wrapper with null Data.
            m_parameterData[NameStrings.SuperSegTypeV] = m_SuperSegType_MV;

            m_NumSegPerSuperSeg_MV.Data = m_Variables[NameStrings.NumSegPerSuperSegV].Value;  
            m_parameterData[NameStrings.NumSegPerSuperSegV] = m_NumSegPerSuperSeg_MV;

            m_CtrSubChannel_MV.Data = m_Variables[NameStrings.CtrSubChannelV].Value;  
            m_parameterData[NameStrings.CtrSubChannelV] = m_CtrSubChannel_MV;

            m_CtrFreqDiff_MV.Data = m_Variables[NameStrings.CtrFreqDiffV].Value;  
            m_parameterData[NameStrings.CtrFreqDiffV] = m_CtrFreqDiff_MV;

            m_NumSegPerLayer_MV.Data = m_Variables[NameStrings.NumSegPerLayerV].Value;  
            m_parameterData[NameStrings.NumSegPerLayerV] = m_NumSegPerLayer_MV;

            m_ModPerLayer_MV.Data = m_Variables[NameStrings.ModPerLayerV].Value;  
            m_parameterData[NameStrings.ModPerLayerV] = m_ModPerLayer_MV;

            m_TmmPartialReception_MV.Data = m_Variables[NameStrings.TmmPartialReceptionV].Value;  
            m_parameterData[NameStrings.TmmPartialReceptionV] = m_TmmPartialReception_MV;

            m_ModPerSeg_MV.Data = m_Variables[NameStrings.ModPerSegV].Value;  
            m_parameterData[NameStrings.ModPerSegV] = m_ModPerSeg_MV;

            // The parameters are sent before init, and m_noError ends up holding init's result.
            m_noError = BebopInterface.setParameterData(m_parameterData);
            // After init, ExecuteTask clears the restart flag, so later runs use these parameters
            // until Setup or IsRestart flags a restart.
            m_noError = BebopInterface.init();		
        }


        /// <summary>
        /// When disposing, the worker thread is disposed. The reference is cleared in either case
        /// before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                // In sync mode there is no thread to dispose.
                if(this.m_thread != null)
                {
                    m_thread.Dispose();
                }
            }

            // Clearing the reference makes BebopHandlerThread return null from now on.
            this.m_thread = null;
            // The base class disposes last, after this class's thread is gone.
            base.Dispose(disposing);
        }

        /// <summary>
		/// ExecuteTask is the Main method to process this handler. Read a set of IQ samples 
		/// and perform EVM Demodulation
		/// </summary>
		public void ExecuteTask()
		{
            // Runs under the worker's "Execute" event in asynchronous mode, or directly from
            // Execute in sync mode.
            Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo, 
                "ExecuteTask Begin", "BebopEVMDigitalVideoHandler");

            // [BEBOP] Only set/init parameter data after a restart.
            if (m_isRestarted == true)
            {
                // Settings go to the engine only when a restart is flagged, so changes made in
                // m_Variables later take effect only after Setup or IsRestart = true.
                Apply();
            }

	        // Cleared even when Apply's engine calls report failure, so Apply is not repeated
	        // until the next restart.
	        m_isRestarted = false;

            // Sends the current sample block, runs the engine, and copies results back unless the
            // run was aborted.
            EvmAnalysis();

            // Called after every analysis, including an aborted one or one whose output could not
            // be read.
            OnCompleted();

			Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo, 
                "ExecuteTask End", "BebopEVMDigitalVideoHandler");
		}

        /// <summary>
        /// Sends the input, runs the engine and reads its error code. Unless aborted, it fetches
        /// the output table and, if that succeeds, copies the results into m_Variables.
        /// </summary>
        public void EvmAnalysis()
        {
            Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo, 
                "EvmAnalysis Begin", "BebopEVMDigitalVideoHandler");
            
            // The input is sent again on every run, so a new sample block in Data is used without
            // calling Apply.
            SetInputData();
            // The result of go() is overwritten by the getOutputData call below, so it does not
            // decide whether results are read.
            m_noError = BebopInterface.go();
            // Read right after go() and before the abort check, so it is updated even for an
            // aborted run.
            m_error = BebopInterface.reportError();

            // An aborted run leaves every result variable holding the previous run's values.
            if ( m_aborted )
                return;

            // Passing true asks the interface to fill the seeded output table.
            m_noError = BebopInterface.getOutputData(m_outputData, true);

            // On failure the previous results remain in m_Variables.
            if (m_noError)
                GetOutputData();

            Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo, 
                "EvmAnalysis End", "BebopEVMDigitalVideoHandler");
        }

        /// <summary>
        /// Wraps the current Data value as a complex vector of the configured length and passes it
        /// to the engine under the input name VariableSampledV.
        /// </summary>
        public virtual void SetInputData()
        {
            // Whatever object Data holds, null included, becomes the wrapper's Data.
            m_inputDataVector.Data = m_Variables[NameStrings.Data].Value;
            // The type is set to "Complex" on each call because the same wrapper is reused.
            m_inputDataVector.Type = "Complex";
            int acquisitionPoints = (int)(m_Variables[NameStrings.AcquisitionPoints].Value);
            // The length is twice the point count: the default 20000 points give 40000.
            m_inputDataVector.Length = acquisitionPoints*2;
            object param = m_inputDataVector;
            // The input name is the same string on every call.
            m_noError = BebopInterface.setInputData(NameStrings.VariableSampledV, param);
        }

        /// <summary>
        /// Copies each result from the output table into m_Variables. Scalars are unboxed with
        /// exact casts that throw InvalidCastException if the engine stored another type; vectors
        /// go through PutBebopVectorIntoVariable, which falls back to an empty array.
        /// </summary>
        public void GetOutputData()
        {
            // A key missing from the table yields null, and unboxing null to double throws
            // NullReferenceException. These keys must therefore still be present after
            // getOutputData.
            m_Variables[NameStrings.CarrierSpacing].Value = (double)m_outputData[NameStrings.CarrierSpacing];
            m_Variables[NameStrings.DataPowerRatio].Value = (double)m_outputData[NameStrings.DataPowerRatio];
            m_Variables[NameStrings.EVM].Value = (double)m_outputData[NameStrings.EVM];
            m_Variables[NameStrings.FrequencyError].Value = (double)m_outputData[NameStrings.FrequencyError];
            m_Variables[NameStrings.MER].Value = (double)m_outputData[NameStrings.MER];
            m_Variables[NameStrings.TMCCPowerRatio].Value = (double)m_outputData[NameStrings.TMCCPowerRatio];
            
            m_Variables[NameStrings.MERvsData].Value = (double)m_outputData[NameStrings.MERvsData];
            m_Variables[NameStrings.MERvsPilot].Value = (double)m_outputData[NameStrings.MERvsPilot];
            m_Variables[NameStrings.MERvsTMCC].Value = (double)m_outputData[NameStrings.MERvsTMCC];
            m_Variables[NameStrings.MERvsAC1].Value = (double)m_outputData[NameStrings.MERvsAC1];
            m_Variables[NameStrings.MERvsAC2].Value = (double)m_outputData[NameStrings.MERvsAC2];

            // AutoFFTSize and AutoGI are the only int results in this group.
            m_Variables[NameStrings.AutoFFTSize].Value = (int)m_outputData[NameStrings.AutoFFTSize];
            m_Variables[NameStrings.AutoGI].Value = (int)m_outputData[NameStrings.AutoGI];
            m_Variables[NameStrings.QE].Value = (double)m_outputData[NameStrings.QE];
            m_Variables[NameStrings.AIdB].Value = (double)m_outputData[NameStrings.AIdB];
          
            // store into data array
            PutBebopVectorIntoVariable(NameStrings.DemodSymbolsBV,        NameStrings.DemodSymbolsBV);
            // These vectors are seeded without Data, so each variable ends up with the engine's
            // float data or an empty float[0].
            PutBebopVectorIntoVariable(NameStrings.PeakEVMCarrierValuesV, NameStrings.PeakEVMCarrierValuesV);
            PutBebopVectorIntoVariable(NameStrings.PeakEVMValuesV,        NameStrings.PeakEVMValuesV);
            PutBebopVectorIntoVariable(NameStrings.SpectrumV,             NameStrings.SpectrumV);
            PutBebopVectorIntoVariable(NameStrings.WsubI,                 NameStrings.WsubI);

            PutBebopVectorIntoVariable(NameStrings.MERvsSegmentV,         NameStrings.MERvsSegmentV);
            PutBebopVectorIntoVariable(NameStrings.MERvsLayerV,           NameStrings.MERvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.PeakMERvsSegmentV,     NameStrings.PeakMERvsSegmentV);
            PutBebopVectorIntoVariable(NameStrings.PeakMERLocvsSegmentV,  NameStrings.PeakMERLocvsSegmentV);

            // Set all scalar output data into the Variables Collection
            m_Variables[NameStrings.OverallMER].Value = (float)m_outputData[NameStrings.OverallMER];
            // The Idx results are unboxed as int and the rest as float.
            m_Variables[NameStrings.PilotsMER].Value = (float)m_outputData[NameStrings.PilotsMER];
            m_Variables[NameStrings.DataMER].Value = (float)m_outputData[NameStrings.DataMER];
            m_Variables[NameStrings.TMCCMER].Value = (float)m_outputData[NameStrings.TMCCMER];
            m_Variables[NameStrings.ACMER].Value = (float)m_outputData[NameStrings.ACMER];
            m_Variables[NameStrings.PeakMER].Value = (float)m_outputData[NameStrings.PeakMER];
            m_Variables[NameStrings.PeakMERIdx].Value = (int)m_outputData[NameStrings.PeakMERIdx];

            m_Variables[NameStrings.OverallEVM].Value = (float)m_outputData[NameStrings.OverallEVM];
            m_Variables[NameStrings.PilotsEVM].Value = (float)m_outputData[NameStrings.PilotsEVM];
            m_Variables[NameStrings.DataEVM].Value = (float)m_outputData[NameStrings.DataEVM];
            m_Variables[NameStrings.TMCCEVM].Value = (float)m_outputData[NameStrings.TMCCEVM];
            m_Variables[NameStrings.ACEVM].Value = (float)m_outputData[NameStrings.ACEVM];
            m_Variables[NameStrings.PeakEVM].Value = (float)m_outputData[NameStrings.PeakEVM];
            m_Variables[NameStrings.PeakEVMIdx].Value = (int)m_outputData[NameStrings.PeakEVMIdx];

            m_Variables[NameStrings.OverallMagE].Value = (float)m_outputData[NameStrings.OverallMagE];
            m_Variables[NameStrings.PeakMagE].Value = (float)m_outputData[NameStrings.PeakMagE];
            m_Variables[NameStrings.PeakMagEIdx].Value = (int)m_outputData[NameStrings.PeakMagEIdx];

            m_Variables[NameStrings.OverallPhaseE].Value = (float)m_outputData[NameStrings.OverallPhaseE];
            m_Variables[NameStrings.PeakPhaseE].Value = (float)m_outputData[NameStrings.PeakPhaseE];
            m_Variables[NameStrings.PeakPhaseEIdx].Value = (int)m_outputData[NameStrings.PeakPhaseEIdx];

            m_Variables[NameStrings.DataMagE].Value = (float)m_outputData[NameStrings.DataMagE];
            m_Variables[NameStrings.DataPhaseE].Value = (float)m_outputData[NameStrings.DataPhaseE];

            m_Variables[NameStrings.PeakDataMER].Value = (float)m_outputData[NameStrings.PeakDataMER];
            m_Variables[NameStrings.PeakDataEVM].Value = (float)m_outputData[NameStrings.PeakDataEVM];
            m_Variables[NameStrings.PeakDataMagE].Value = (float)m_outputData[NameStrings.PeakDataMagE];
            m_Variables[NameStrings.PeakDataPhaseE].Value = (float)m_outputData[NameStrings.PeakDataPhaseE];

            // This group is unboxed as double.
            m_Variables[NameStrings.TmmFreqErr].Value = (double)m_outputData[NameStrings.TmmFreqErr];
            m_Variables[NameStrings.TmmClockError].Value = (double)m_outputData[NameStrings.TmmClockError];
            m_Variables[NameStrings.TmmAI].Value = (double)m_outputData[NameStrings.TmmAI];
            m_Variables[NameStrings.TmmQE].Value = (double)m_outputData[NameStrings.TmmQE];
            m_Variables[NameStrings.TimingSkew].Value = (double)m_outputData[NameStrings.TimingSkew];

            // All results type vectors
            PutBebopVectorIntoVariable(NameStrings.MeasV, NameStrings.MeasV);
            // These entries wrap the handler's segments, so while Data is still that segment the
            // variable keeps referring to the same object.
            PutBebopVectorIntoVariable(NameStrings.RefV, NameStrings.RefV);

            PutBebopVectorIntoVariable(NameStrings.DataMeasV, NameStrings.DataMeasV);
            PutBebopVectorIntoVariable(NameStrings.DataRefV, NameStrings.DataRefV);

            PutBebopVectorIntoVariable(NameStrings.ChanFreqRespV, NameStrings.ChanFreqRespV);
            PutBebopVectorIntoVariable(NameStrings.ChanImpRespV, NameStrings.ChanImpRespV);

            PutBebopVectorIntoVariable(NameStrings.MERvsCarrV, NameStrings.MERvsCarrV);
            PutBebopVectorIntoVariable(NameStrings.MERvsSegV, NameStrings.MERvsSegV);
            PutBebopVectorIntoVariable(NameStrings.TmmMERvsLayerV, NameStrings.TmmMERvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.MERvsSuperSegV, NameStrings.MERvsSuperSegV);

            PutBebopVectorIntoVariable(NameStrings.EVMvsCarrV, NameStrings.EVMvsCarrV);
            PutBebopVectorIntoVariable(NameStrings.EVMvsSegV, NameStrings.EVMvsSegV );
            PutBebopVectorIntoVariable(NameStrings.EVMvsLayerV, NameStrings.EVMvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.EVMvsSuperSegV, NameStrings.EVMvsSuperSegV);

            PutBebopVectorIntoVariable(NameStrings.MagEvsSegV, NameStrings.MagEvsSegV);
            PutBebopVectorIntoVariable(NameStrings.MagEvsLayerV, NameStrings.MagEvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.MagEvsSuperSegV, NameStrings.MagEvsSuperSegV);

            PutBebopVectorIntoVariable(NameStrings.PhaseEvsSegV, NameStrings.PhaseEvsSegV);
            PutBebopVectorIntoVariable(NameStrings.PhaseEvsLayerV, NameStrings.PhaseEvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.PhaseEvsSuperSegV, NameStrings.PhaseEvsSuperSegV);

            PutBebopVectorIntoVariable(NameStrings.PeakMERvsSegV, NameStrings.PeakMERvsSegV);
            PutBebopVectorIntoVariable(NameStrings.PeakMERvsLayerV, NameStrings.PeakMERvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.PeakMERvsSuperSegV, NameStrings.PeakMERvsSuperSegV);

            PutBebopVectorIntoVariable(NameStrings.PeakEVMvsSegV, NameStrings.PeakEVMvsSegV);
            PutBebopVectorIntoVariable(NameStrings.PeakEVMvsLayerV, NameStrings.PeakEVMvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.PeakEVMvsSuperSegV, NameStrings.PeakEVMvsSuperSegV);

            PutBebopVectorIntoVariable(NameStrings.PeakMagEvsSegV, NameStrings.PeakMagEvsSegV);
            PutBebopVectorIntoVariable(NameStrings.PeakMagEvsLayerV, NameStrings.PeakMagEvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.PeakMagEvsSuperSegV, NameStrings.PeakMagEvsSuperSegV);

            PutBebopVectorIntoVariable(NameStrings.PeakPhaseEvsSegV, NameStrings.PeakPhaseEvsSegV);
            PutBebopVectorIntoVariable(NameStrings.PeakPhaseEvsLayerV, NameStrings.PeakPhaseEvsLayerV);
            PutBebopVectorIntoVariable(NameStrings.PeakPhaseEvsSuperSegV, NameStrings.PeakPhaseEvsSuperSegV);

            // Both keys are seeded as ManagedBitVector, so their Data is copied without a type
            // check.
            PutBebopVectorIntoVariable(NameStrings.TmmTMCCbits, NameStrings.TmmTMCCbits);
            PutBebopVectorIntoVariable(NameStrings.TmmACbits, NameStrings.TmmACbits);
         }

        /// <summary>
        /// Sets the named variable from the output entry. A ManagedVector gives its Data when that
        /// Data is float[] or ArraySegmentEx&lt;float&gt;; a ManagedBitVector gives its Data
        /// unchecked; any other case, including a missing entry, gives an empty float[0].
        /// </summary>
        private void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            // A missing or null entry leads to the empty-array branch at the end.
            if (m_outputData[bebopString] != null)
            {
                // ManagedVector is tested before ManagedBitVector, so an entry of either type
                // takes its own branch.
                if (m_outputData[bebopString] is ManagedVector)
                {
                    object dataReturn = ((ManagedVector)(m_outputData[bebopString])).Data;
                    // For example, a ManagedVector whose Data is still null, as with the fresh
                    // PeakEVMValuesV seed, takes the else branch.
                    if (dataReturn is float[] || dataReturn is ArraySegmentEx<float>)
                    {
                        m_Variables[variableKey].Value = ((ManagedVector)(m_outputData[bebopString])).Data;
                    }
                    else //default empty array
                    {
                        // A new empty array rather than null, so readers of the variable always
                        // get an array object.
                        m_Variables[variableKey].Value = new float[0];
                    }
                }
                else if (m_outputData[bebopString] is ManagedBitVector)
                {
                    // The bit vector's Data is taken as it is, whatever its type.
                    m_Variables[variableKey].Value = ((ManagedBitVector)(m_outputData[bebopString])).Data;
                }
                else //default empty array
                {
                    // Any other object type in the table also yields an empty float array.
                    m_Variables[variableKey].Value = new float[0];
                }
            }
            else //default empty array
            {
                // An absent key gives the same empty result as an unsupported type.
                m_Variables[variableKey].Value = new float[0];
            }
        }

        /// <summary>
        /// Flags the next ExecuteTask to call Apply and clears the abort flag left by an earlier
        /// AbortTask.
        /// </summary>
        public void SetupTask()
        {
            Trace.WriteLineIf(
                Diagnostics.TraceSwitch.TraceInfo, 
                "Setup", "EdgeEvmBebopHandler");

            // EvmAnalysis will read output again after the next go().
            m_aborted = false;
            // The next ExecuteTask resends all settings through Apply before analysing.
            m_isRestarted = true;
        }
        #endregion

    }
}
