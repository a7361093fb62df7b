using Bebop;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections;
using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// bebop handler for modulation accuracy
	/// </summary>
	public class OFDMEvmBebopHandler : BebopHandlerBase
	{
		#region Constant
		/// <summary>
		/// Max Number Of Mod Res Length
		/// </summary>
		public const Int32 MAX_NUM_OF_MOD_RES_LENGTH = 1680;
		/// <summary>
		/// Capacity reserved for each channel estimation trace.
		/// </summary>
		public const Int32 MAX_SUBFRAME_INFO_LENGTH = 8400;
		public const Int32 MAX_CHANNEL_ESTIMATION_LENGTH = 512;
		public class BebopError
		{
			/// <summary>
			/// an ID of Bebop GSMError: no burst found
			/// </summary>
			public const Int32 BEBOP_GSM_ERROR_RC_NO_BURST = 1000;
			/// <summary>
			/// an ID of Bebop GSMError: burst detected, but training sequence not found
			/// </summary>  
			public const Int32 BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND = 1001;
			/// <summary>
			/// an ID of Bebop GSMError: burst ends before observation time ends
			/// </summary>  
			public const Int32 BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT = 1002;
			/// <summary>
			/// an ID of Bebop GSMError: no burst name in specified measurement interval
			/// </summary>  
			public const Int32 BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT = 1003;
			/// <summary>
			/// an ID of Bebop GSMError: signal is too noisy
			/// </summary>  
			public const Int32 BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY = 1004;
		}

		/// <summary>
		/// the names of the strings used in the paramter
		/// </summary>
		public class NameStrings
		{

			#region Bebop parameter

			/// <summary>
			/// Parameters
			/// </summary>
			public const string Parameters = "Parameters";
			/// <summary>
			/// Traces
			/// </summary>
			public const string Traces = "Traces";
			/// <summary>
			/// Data
			/// </summary>
			public const string Data = "Data";
			/// <summary>
			/// AcquisitionPoints
			/// </summary>
			public const string AcquisitionPoints = "AcquisitionPoints";
            /// <summary>
            /// BurstMode
            /// </summary>
            public const string BurstMode = "BurstMode";
			/// <summary>
			/// TrackAmplitude
			/// </summary>
			public const string TrackAmplitude = "TrackAmplitude";
			/// <summary>
			/// TrackPhase
			/// </summary>
			public const string TrackPhase = "TrackPhase";
			/// <summary>
			/// TrackTiming
			/// </summary>
			public const string TrackTiming = "TrackTiming";
			/// <summary>
			/// SrchLen
			/// </summary>
			public const string SrchLen = "SrchLen";
			/// <summary>
			/// ModBW
			/// </summary>
			public const string ModBW = "ModBW";
			/// <summary>
			/// BWRatio
			/// </summary>
			public const string BWRatio = "BWRatio";
			/// <summary>
			/// ModFormat
			/// </summary>
			public const string ModFormat = "ModFormat";
			/// <summary>
			/// DataModSel
			/// </summary>
			public const string DataModSel = "DataModSel";
			/// <summary>
			/// EqTraining
			/// </summary>
			public const string EqTraining = "EqTraining";
			/// <summary>
			/// GuardInt
			/// </summary>
			public const string GuardInt = "GuardInt";
			/// <summary>
			/// MeasInt
			/// </summary>
			public const string MeasInt = "MeasInt";
			/// <summary>
			/// MeasOffset
			/// </summary>
			public const string MeasOffset = "MeasOffset";
			/// <summary>
			/// MirrorFreq
			/// </summary>
			public const string MirrorFreq = "MirrorFreq";
			/// <summary>
			/// ResLenSel
			/// </summary>
			public const string ResLenSel = "ResLenSel";
			/// <summary>
			/// ResLen
			/// </summary>
			public const string ResLen = "ResLen";
			/// <summary>
			/// ResLenMax
			/// </summary>
			public const string ResLenMax = "ResLenMax";
			/// <summary>
			/// SmpFreq
			/// </summary>
			public const string SmpFreq = "SmpFreq";
			/// <summary>
			/// SubcarSel
			/// </summary>
			public const string SubcarSel = "SubcarSel";
			/// <summary>
			/// SubcarNum
			/// </summary>
			public const string SubcarNum = "SubcarNum";
			/// <summary>
			/// SubchanIdx
			/// </summary>
			public const string SubchanIdx = "SubchanIdx";
			/// <summary>
			/// SymTimeAdj
			/// </summary>
			public const string SymTimeAdj = "SymTimeAdj";
			/// <summary>
			/// WmanSubframeInfoV
			/// </summary>
			public const string WmanSubframeInfoV = "wmanSubframeInfoV";
			/// <summary>
			/// FofdmEqChanFreqV
			/// </summary>
			public const string FofdmEqChanFreqV = "fofdmEqChanFreqV";
			/// <summary>
			/// WmanEqChanFreqDiffV
			/// </summary>
			public const string WmanEqChanFreqDiffV = "wmanEqChanFreqDiffV";
			/// <summary>
			/// FofdmFreqErr
			/// </summary>
			public const string FofdmFreqErr = "fofdmFreqErr";
			/// <summary>
			/// FofdmSymClkErr
			/// </summary>
			public const string FofdmSymClkErr = "fofdmSymClkErr";
			/// <summary>
			/// FofdmEVM
			/// </summary>
			public const string FofdmEVM = "fofdmEVM";
			/// <summary>
			/// FofdmEVMPk
			/// </summary>
			public const string FofdmEVMPk = "FofdmEVMPk";
			/// <summary>
			/// FofdmEVMPkIdx
			/// </summary>
			public const string FofdmEVMPkIdx = "fofdmEVMPkIdx";
			/// <summary>
			/// FofdmPilotEVM
			/// </summary>
			public const string FofdmPilotEVM = "fofdmPilotEVM";
			/// <summary>
			/// FofdmIQGainImb
			/// </summary>
			public const string FofdmIQGainImb = "fofdmIQGainImb";
			/// <summary>
			/// FofdmIQOffset
			/// </summary>
			public const string FofdmIQOffset = "fofdmIQOffset";
			/// <summary>
			/// FofdmSyncCorr
			/// </summary>
			public const string FofdmSyncCorr = "fofdmSyncCorr";
			/// <summary>
			/// FofdmNormFactor
			/// </summary>
			public const string FofdmNormFactor = "fofdmNormFactor";
			#endregion
		}
        /// <summary>
        /// The numeric values are sent to the engine as Int32 codes, so each value must keep its
        /// number.
        /// </summary>
        public enum BurstInfoSelType
        {
            /// <summary>
            /// AUTO
            /// </summary>
            AUTO = 0,
            /// <summary>
            /// MANUAL
            /// </summary>
            MAN = 1,
            /// <summary>
            /// DECODE
            /// </summary>
            DECODE = 2,
            /// <summary>
            /// AUTO_ONE
            /// </summary>
            AUTO_ONE = 3
        }
        /// <summary>
        /// Sent as an Int32 code through fofdmDataModFmt, so each value must keep its number.
        /// </summary>
        public enum DataModFmtType
        {
            /// <summary>
            /// BPSK
            /// </summary>
            BPSK = 0,
            /// <summary>
            /// QPSK
            /// </summary>
            QBSK = 1,
            /// <summary>
            /// QAM 16
            /// </summary>
            QAM16 = 2,
            /// <summary>
            /// QAM 64
            /// </summary>
            QAM64 = 3
        }
        public enum EqTraininType
        {
            /// <summary>
            /// CHAN_EST
            /// </summary>
            CHAN_EST = 0,
            /// <summary>
            /// CHAN_DATA_EST
            /// </summary>
            CHAN_DATA_EST = 1
        }
        /// <summary>
        /// No explicit values are given, so these are 0, 1 and 2 in declaration order. Reordering
        /// the members changes the codes sent through fofdmSubcarSel.
        /// </summary>
        public enum SubCarSelTyp
        {
            /// <summary>
            /// ALL
            /// </summary>
            ALL,
            /// <summary>
            /// SINGLE
            /// </summary>
            SINGLE,
            /// <summary>
            /// PILOT
            /// </summary>
            PILOT
        }
        public enum SubframeInfoType
        {
            /// <summary>
            /// PMBL
            /// </summary>
            PMBL = 0,
            /// <summary>
            /// FCH
            /// </summary>
            FCH = 1,
            /// <summary>
            /// BURST
            /// </summary>
            BURST = 2,
            /// <summary>
            /// UNKNOWN
            /// </summary>
            UNKNOWN = 3,
            /// <summary>
            /// ALL
            /// </summary>
            ALL = 4
        }
        #endregion

        public OFDMEvmBebopHandler(IBebopServer bebopServer) : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ModAccuracyBebopHandler", "BebopModAccuracyHandlerClassName");
        }

        #region MemberVariable
        private bool m_noError;
        private Int32 m_error;
        private object m_lock = new object();


        /// <summary>
        /// The Parameter Handler Parameter Data
        /// </summary>
        private Hashtable m_parameterData = new Hashtable();
        /// <summary>
        /// Output descriptors keyed by engine result names. Entries are added in
        /// ConstructOutputDataEVM and filled by getOutputData.
        /// </summary>
        private Hashtable m_outputData = new Hashtable();
        private Hashtable m_hwSetupData = new Hashtable();
        private ManagedVector m_inputVector = new ManagedVector();

        /// <summary>
        /// Snapshot of the settings used at the last execution, read by IsInitNeeded.
        /// </summary>
        private Hashtable m_parameterDataLastlook = new Hashtable();
        /// <summary>
        /// Backing storage for the engine's trace outputs. These same instances are placed in
        /// m_Variables and in the output descriptors.
        /// </summary>
        private ArraySegmentEx<Single> m_wmanSubframeInfoV = new ArraySegmentEx<Single>();
        private ArraySegmentEx<Single> m_wmaEqChanFreqDiffV = new ArraySegmentEx<Single>();
        private ArraySegmentEx<Single> m_fofdmEqChanFreqV = new ArraySegmentEx<Single>();
        #endregion

        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "BebopModAccuracyHandlerClassName");

            Double[] tempDouble = new Double[1];
            Single[] tempS = new Single[1];
            Int32[] tempI = new Int32[1];
            Boolean[] tempB = new Boolean[1];

            // These defaults and the snapshot defaults below use the same values. A change to one
            // should be mirrored in the other, or the first comparison in IsInitNeeded reports a
            // change.
            m_Variables.Add("Data", null);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("BurstMode", false);
            m_Variables.Add("TrackAmplitude", false);
            m_Variables.Add("TrackPhase", true);
            m_Variables.Add("TrackTiming", false);
            m_Variables.Add("SrchLen", 0.0048);
            m_Variables.Add("ModBW", 1E7);
            m_Variables.Add("BWRatio", 1.0);
            m_Variables.Add("ModFormat", DataModFmtType.BPSK);
            m_Variables.Add("DataModSel", BurstInfoSelType.AUTO);
            m_Variables.Add("EqTraining", EqTraininType.CHAN_EST);
            m_Variables.Add("GuardInt", 0.25);
            m_Variables.Add("MeasInt", 60);
            m_Variables.Add("MeasOffset", 0);
            m_Variables.Add("MirrorFreq", false);
            m_Variables.Add("ResLenSel", BurstInfoSelType.DECODE);
            m_Variables.Add("ResLen", 60);
            m_Variables.Add("ResLenMax", 60);
            m_Variables.Add("SmpFreq", 22500000d);
            m_Variables.Add("SubcarSel", SubCarSelTyp.ALL);
            m_Variables.Add("SubcarNum", 1);
            m_Variables.Add("SubchanIdx", 16);
            m_Variables.Add("SymTimeAdj", -3.125);
            m_Variables.Add("fofdmFreqErr", 0.0);
            m_Variables.Add("fofdmSymClkErr", 0.0);
            m_Variables.Add("fofdmEVM", 0.0);
            m_Variables.Add("fofdmPilotEVM", 0.0);
            m_Variables.Add("fofdmIQOffset", 0.0);
            m_Variables.Add("fofdmNormFactor", 1.0);
            m_Variables.Add("fofdmSyncCorr", 1.0);
            m_Variables.Add("wmanEqChanFreqDiffV", m_wmaEqChanFreqDiffV);
            m_Variables.Add("wmanSubframeInfoV", m_wmanSubframeInfoV);
            m_Variables.Add("fofdmEqChanFreqV", m_fofdmEqChanFreqV);

            // ContainsKey guards let ConstructVariables run more than once without Hashtable.Add
            // throwing. They also keep an existing snapshot intact.
            if (!m_parameterDataLastlook.ContainsKey("AcquisitionPoints"))
            {
                m_parameterDataLastlook.Add("AcquisitionPoints", 0);
            }
            if (!m_parameterDataLastlook.ContainsKey("BurstMode"))
            {
                m_parameterDataLastlook.Add("BurstMode", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("TrackAmplitude"))
            {
                m_parameterDataLastlook.Add("TrackAmplitude", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("TrackPhase"))
            {
                m_parameterDataLastlook.Add("TrackPhase", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("TrackTiming"))
            {
                m_parameterDataLastlook.Add("TrackTiming", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("SrchLen"))
            {
                m_parameterDataLastlook.Add("SrchLen", 0.0048);
            }
            if (!m_parameterDataLastlook.ContainsKey("ModBW"))
            {
                m_parameterDataLastlook.Add("ModBW", 1E7);
            }
            if (!m_parameterDataLastlook.ContainsKey("BWRatio"))
            {
                m_parameterDataLastlook.Add("BWRatio", 1.0);
            }
            if (!m_parameterDataLastlook.ContainsKey("ModFormat"))
            {
                m_parameterDataLastlook.Add("ModFormat", DataModFmtType.BPSK);
            }
            if (!m_parameterDataLastlook.ContainsKey("DataModSel"))
            {
                m_parameterDataLastlook.Add("DataModSel", BurstInfoSelType.AUTO);
            }
            if (!m_parameterDataLastlook.ContainsKey("EqTraining"))
            {
                m_parameterDataLastlook.Add("EqTraining", EqTraininType.CHAN_EST);
            }
            if (!m_parameterDataLastlook.ContainsKey("GuardInt"))
            {
                m_parameterDataLastlook.Add("GuardInt", 0.25);
            }
            if (!m_parameterDataLastlook.ContainsKey("MeasInt"))
            {
                m_parameterDataLastlook.Add("MeasInt", 60);
            }
            if (!m_parameterDataLastlook.ContainsKey("MeasOffset"))
            {
                m_parameterDataLastlook.Add("MeasOffset", 0);
            }
            if (!m_parameterDataLastlook.ContainsKey("MirrorFreq"))
            {
                m_parameterDataLastlook.Add("MirrorFreq", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("ResLenSel"))
            {
                m_parameterDataLastlook.Add("ResLenSel", BurstInfoSelType.DECODE);
            }
            if (!m_parameterDataLastlook.ContainsKey("ResLen"))
            {
                m_parameterDataLastlook.Add("ResLen", 60);
            }
            if (!m_parameterDataLastlook.ContainsKey("ResLenMax"))
            {
                m_parameterDataLastlook.Add("ResLenMax", 60);
            }
            if (!m_parameterDataLastlook.ContainsKey("SmpFreq"))
            {
                m_parameterDataLastlook.Add("SmpFreq", 22500000d);
            }
            if (!m_parameterDataLastlook.ContainsKey("SubcarSel"))
            {
                m_parameterDataLastlook.Add("SubcarSel", SubCarSelTyp.ALL);
            }
            if (!m_parameterDataLastlook.ContainsKey("SubcarNum"))
            {
                m_parameterDataLastlook.Add("SubcarNum", 1);
            }
            if (!m_parameterDataLastlook.ContainsKey("SubchanIdx"))
            {
                m_parameterDataLastlook.Add("SubchanIdx", 16);
            }
            if (!m_parameterDataLastlook.ContainsKey("SymTimeAdj"))
            {
                m_parameterDataLastlook.Add("SymTimeAdj", -3.125);
            }
        }
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // The base class is told first. The resources are then prepared or released under
                // m_lock, so two concurrent toggles cannot interleave allocation and release.
                // m_Enabled is written last, so the getter reports the new state only after the
                // resources match it.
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

        /// <summary>
        /// Rebuilds the engine bindings only when an interface exists. Without one, the call does
        /// nothing.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopModAccuracyHandlerClassName");

            if (BebopInterface != null)
            {
                // Free the Dsp library's resources.
                ClearBebopInterface();

                // retrieve FOFDM__MODACCURACY measurement data and results from Dsp lib
                // so that their names can be enumerated
                ConstructOutputDataEVM(m_outputData);

                // Setup the measurement and mediator
                InitBebopInterface();
            }
        }

        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopModAccuracyHandlerClassName");

            if (!m_Enabled)
                return;

            // Clears a previous abort so the next Execute can run.
            m_aborted = false;
        }
        /// <summary>
        /// Nothing runs while disabled or after an abort. Only Setup clears the abort flag.
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "BebopModAccuracyHandlerClassName");
            if (!m_Enabled || m_aborted)
                return;

            ExecuteTask();
        }

        /// <summary>
        /// The order matters: parameters go to the engine and init() first, then the snapshot is
        /// taken, then the samples are set, and only then does go() run. Results are read only if
        /// no abort arrived meanwhile.
        /// </summary>
        private void ExecuteTask()
        {
            // Apply the Mediator inputs
            ApplyBebopInputs();

            // update the lastlook data
            UpdateLastlook();

            SetInputData();
            // Process the data with DspLibrary
            BebopInterface.go();

            // The error code is stored before the abort check, so Error reflects the last go()
            // even when the results are discarded.
            m_error = BebopInterface.reportError();

            // An abort that arrives while go() runs is checked only after the engine returns.
            // Returning here leaves the result variables at their previous values and skips
            // OnCompleted, so no partial result is published.
            if (m_aborted)
            {
                return;
            }
            
            // This fills the three output vectors registered in ConstructOutputDataEVM. Their Data
            // are the ArraySegmentEx fields, so the trace results land in the segments that
            // m_Variables already exposes. The scalar results are then copied below.
            m_noError = BebopInterface.getOutputData(m_outputData, true);

            m_Variables["fofdmEVM"].Value = m_outputData["fofdmEVM"];
            m_Variables["fofdmPilotEVM"].Value = m_outputData["fofdmPilotEVM"];
            m_Variables["fofdmSymClkErr"].Value = m_outputData["fofdmSymClkErr"];
            m_Variables["fofdmFreqErr"].Value = m_outputData["fofdmFreqErr"];
            m_Variables["fofdmSyncCorr"].Value = m_outputData["fofdmSyncCorr"];
            m_Variables["fofdmIQOffset"].Value = m_outputData["fofdmIQOffset"];
            m_Variables["fofdmNormFactor"].Value = m_outputData["fofdmNormFactor"];

            OnCompleted();
        }
        /// <summary>
        /// Runs each time the handler is enabled. It sets up storage, rebuilds the output table and
        /// reselects the mediator and measurement.
        /// </summary>
        public override void PrepareResources()
        {
            // The full capacity is allocated up front, then the visible length is set to zero. The
            // engine can then write up to the maximum, while readers see an empty trace until
            // results arrive.
            AllocSegment(m_wmaEqChanFreqDiffV, MAX_CHANNEL_ESTIMATION_LENGTH);
            m_wmaEqChanFreqDiffV.Resize(0);
            AllocSegment(m_wmanSubframeInfoV, MAX_SUBFRAME_INFO_LENGTH);
            m_wmanSubframeInfoV.Resize(0);
            AllocSegment(m_fofdmEqChanFreqV, MAX_CHANNEL_ESTIMATION_LENGTH);
            m_fofdmEqChanFreqV.Resize(0);
            // Free Dsp library's resources
            ClearBebopInterface();

            // retrieve measurement data and results from Dsp lib
            // so that their names can be enumerated
            ConstructOutputDataEVM(m_outputData);

            // Setup the measurement and mediator
            InitBebopInterface();
        }

        /// <summary>
        /// Empties the engine tables, restores the scalar results to their defaults and drops the
        /// acquisition data reference, so no stale result survives a disable.
        /// </summary>
        public override void ReleaseResources()
        {
            // Free Dsp library's resources
            ClearBebopInterface();

            ResetBebopTracesAndScalarResults();

            var dummy = new Single[1];
            m_Variables["Data"].Value = null; 
        }

        /// <summary>
        /// Sets the flag first, so the checks in ApplyBebopInputs, SetInputData and ExecuteTask see
        /// it even if abortMeas returns before the engine stops.
        /// </summary>
        protected override void AbortTask()
        {
            m_aborted = true;
            
            // If the acquisition is in progress, signal the Bebop interface
            // to abort.
            if (BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }

        public void ApplyBebopInputs()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "BebopModAccuracyHandlerClassName");

            if (m_aborted)
            {
                return;
            }

            // The engine's current tables are fetched first, so any keys not overwritten below
            // keep the engine's own values when the table is sent back.
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            m_noError = BebopInterface.getParameterData(m_parameterData, true);

            // Settings are copied from m_Variables under the engine's key names, which differ from
            // the handler names. Enum-typed settings are cast to Int32 because the engine takes
            // numeric codes.
            m_parameterData["fofdmBurstMode"] = m_Variables["BurstMode"].Value;
            m_parameterData["fofdmTrkAmp"] = m_Variables["TrackAmplitude"].Value;
            m_parameterData["fofdmTrkPhase"] = m_Variables["TrackPhase"].Value;
            m_parameterData["fofdmTrkTiming"] = m_Variables["TrackTiming"].Value;
            m_parameterData["fofdmSrchLen"] = m_Variables["SrchLen"].Value;
            m_parameterData["wmanBW"] = m_Variables["ModBW"].Value;
            m_parameterData["wmanBWRatio"] = m_Variables["BWRatio"].Value;
            m_parameterData["fofdmDataModFmt"] = (Int32)m_Variables["ModFormat"].Value;
            m_parameterData["fofdmDataModSel"] = (Int32)m_Variables["DataModSel"].Value;
            m_parameterData["fofdmEqTraining"] = (Int32)m_Variables["EqTraining"].Value;
            m_parameterData["fofdmGuardInt"] = m_Variables["GuardInt"].Value;
            m_parameterData["fofdmMeasInt"] = m_Variables["MeasInt"].Value;
            m_parameterData["fofdmMeasOffset"] = m_Variables["MeasOffset"].Value;
            m_parameterData["fofdmMirrorFreq"] = m_Variables["MirrorFreq"].Value;
            m_parameterData["fofdmResLenSel"] = (Int32)m_Variables["ResLenSel"].Value;
            m_parameterData["fofdmResLen"] = m_Variables["ResLen"].Value;
            m_parameterData["fofdmResLenMax"] = m_Variables["ResLenMax"].Value;
            m_parameterData["fofdmSmpFreq"] = m_Variables["SmpFreq"].Value;
            m_parameterData["fofdmSubcarSel"] = (Int32)m_Variables["SubcarSel"].Value;
            m_parameterData["fofdmSubcarNum"] = m_Variables["SubcarNum"].Value;
            m_parameterData["wmanSubchanIdx"] = m_Variables["SubchanIdx"].Value;
            m_parameterData["fofdmSymTimeAdj"] = m_Variables["SymTimeAdj"].Value;

            // Abort may be raised while the tables are being filled. Checking again here keeps an
            // aborted run from re-initialising the engine.
            if (!m_aborted)
            {
                m_noError = BebopInterface.setParameterData(m_parameterData);
                // init() follows setParameterData so that the engine picks up the new parameters
                // before the next go().
                m_noError = BebopInterface.init();
            }
        }
        /// <summary>
        /// The engine needs the mediator and measurement names before parameters or data are sent.
        /// </summary>
        protected void InitBebopInterface()
        {
            // set the mediator and the measurement
            if (BebopInterface != null)
            {
                // "WMAN" and "EVM" select the engine's mediator and measurement by name, so they
                // must match the names the engine knows.
                BebopInterface.setMediator("WMAN");
                BebopInterface.setMeasurement("EVM");
            }
        }
        protected void ClearBebopInterface()
        {
            // Output entries are later added with Hashtable.Add, which throws on a duplicate key.
            // All three tables must therefore be emptied before ConstructOutputDataEVM runs again.
            m_parameterData.Clear();
            m_outputData.Clear();
            m_hwSetupData.Clear();
        }
        /// <summary>
        /// Wraps the three member segments in ManagedVector descriptors and registers them under
        /// the engine's output names. The engine then writes trace results directly into the
        /// segments that m_Variables holds.
        /// </summary>
        protected void ConstructOutputDataEVM(Hashtable outputData)
        {
            ManagedVector wmanSubframeInfoV = new ManagedVector();
            ManagedVector fofdmEqChanFreqV = new ManagedVector();
            ManagedVector wmanEqChanFreqDiffV = new ManagedVector();

            wmanSubframeInfoV.Data = m_wmanSubframeInfoV;
            fofdmEqChanFreqV.Data = m_fofdmEqChanFreqV;
            wmanEqChanFreqDiffV.Data = m_wmaEqChanFreqDiffV;

            //Resize to zero is an artifact of the MeasHandler architecture.  BebopGsmEvm doesn't have
            //any output data vectors, but KPI does.  With MeasHandler architecture, KPI's OutputDataVectors
            //will get whatever Bebop has allocated unless the output data descriptor values are set to zero.
            m_wmanSubframeInfoV.Resize(0);
            m_fofdmEqChanFreqV.Resize(0);
            m_wmaEqChanFreqDiffV.Resize(0);

            // Each output name is registered once per ClearBebopInterface call. A second Add with
            // the same key throws ArgumentException.
            outputData.Add("wmanSubframeInfoV",
                           wmanSubframeInfoV);
            outputData.Add("fofdmEqChanFreqV",
                           fofdmEqChanFreqV);
            outputData.Add("wmanEqChanFreqDiffV",
                           wmanEqChanFreqDiffV);

        }
        /// <summary>
        /// Restores the same scalar defaults as ConstructVariables: the norm factor and sync
        /// correlation return to 1.0 and the rest to 0.0.
        /// </summary>
        private void ResetBebopTracesAndScalarResults()
        {
            Single[] constEmpty = new Single[1];

            m_Variables["fofdmSymClkErr"].Value = 0.0;
            m_Variables["fofdmFreqErr"].Value = 0.0;
            m_Variables["fofdmPilotEVM"].Value = 0.0;
            m_Variables["fofdmEVM"].Value = 0.0;
            m_Variables["fofdmNormFactor"].Value = 1.0;
            m_Variables["fofdmSyncCorr"].Value = 1.0;
            m_Variables["fofdmIQOffset"].Value = 0.0d;
        }
        /// <summary>
        /// Compares every current setting with the snapshot taken at the last execution. It returns
        /// true on the first difference and false only when all settings match. Each cast must
        /// match the type stored under that key, or the unboxing throws InvalidCastException.
        /// </summary>
        private Boolean IsInitNeeded()
        {
            if (TrackAmp != (Boolean)m_parameterDataLastlook["TrackAmplitude"])
                return true;
            if (TrackPhase != (Boolean)m_parameterDataLastlook["TrackPhase"])
                return true;
            if (TrackTiming != (Boolean)m_parameterDataLastlook["TrackTiming"])
                return true;
            if (BurstMode != (Boolean)m_parameterDataLastlook["BurstMode"])
                return true;
            if (SrchLen != (Double)m_parameterDataLastlook["SrchLen"])
                return true;
            if (ModBW != (Double)m_parameterDataLastlook["ModBW"])
                return true;
            if (BWRatio != (Double)m_parameterDataLastlook["BWRatio"])
                return true;
            if (ModFormat != (Int32)m_parameterDataLastlook["ModFormat"])
                return true;
            if (DataModSel != (Int32)m_parameterDataLastlook["DataModSel"])
                return true;
            if (EqTraining != (Int32)m_parameterDataLastlook["EqTraining"])
                return true;
            if (GuardInt != (Double)m_parameterDataLastlook["GuardInt"])
                return true;
            if (MeasInt != (Int32)m_parameterDataLastlook["MeasInt"])
                return true;
            if (MeasOffset != (Int32)m_parameterDataLastlook["MeasOffset"])
                return true;
            if (MirrorFreq != (Boolean)m_parameterDataLastlook["MirrorFreq"])
                return true;
            if (ResLenSel != (Int32)m_parameterDataLastlook["ResLenSel"])
                return true;
            if (ResLen != (Int32)m_parameterDataLastlook["ResLen"])
                return true;
            if (ResLenMax != (Int32)m_parameterDataLastlook["ResLenMax"])
                return true;
            if (SmpFreq != (Double)m_parameterDataLastlook["SmpFreq"])
                return true;
            if (SubcarSel != (Int32)m_parameterDataLastlook["SubcarSel"])
                return true;
            if (SubcarNum != (Int32)m_parameterDataLastlook["SubcarNum"])
                return true;
            if (SubchanIdx != (Int32)m_parameterDataLastlook["SubchanIdx"])
                return true;
            if (symTimeAdj != (Double)m_parameterDataLastlook["SymTimeAdj"])
                return true;
            if (AcquisitionPoints != (Int32)m_parameterDataLastlook["AcquisitionPoints"])
                return true;
            
            return false;
        }
        /// <summary>
        /// Records the settings used for this run, so the next IsInitNeeded call compares against
        /// them. It runs after the inputs are applied and before the data is sent.
        /// </summary>
        private void UpdateLastlook()
        {
            m_parameterDataLastlook["AcquisitionPoints"] = AcquisitionPoints;
            m_parameterDataLastlook["BurstMode"] = BurstMode;
            m_parameterDataLastlook["TrackAmplitude"] = TrackAmp;
            m_parameterDataLastlook["TrackPhase"] = TrackPhase;
            m_parameterDataLastlook["TrackTiming"] = TrackTiming;
            m_parameterDataLastlook["SrchLen"] = SrchLen;
            m_parameterDataLastlook["ModBW"] = ModBW;
            m_parameterDataLastlook["BWRatio"] = BWRatio;
            m_parameterDataLastlook["ModFormat"] = ModFormat;
            m_parameterDataLastlook["DataModSel"] = DataModSel;
            m_parameterDataLastlook["EqTraining"] = EqTraining;
            m_parameterDataLastlook["GuardInt"] = GuardInt;
            m_parameterDataLastlook["MeasInt"] = MeasInt;
            m_parameterDataLastlook["MeasOffset"] = MeasOffset;
            m_parameterDataLastlook["MirrorFreq"] = MirrorFreq;
            m_parameterDataLastlook["ResLenSel"] = ResLenSel;
            m_parameterDataLastlook["ResLen"] = ResLen;
            m_parameterDataLastlook["ResLenMax"] = ResLenMax;
            m_parameterDataLastlook["SmpFreq"] = SmpFreq;
            m_parameterDataLastlook["SubcarSel"] = SubcarSel;
            m_parameterDataLastlook["SubcarNum"] = SubcarNum;
            m_parameterDataLastlook["SubchanIdx"] = SubchanIdx;
            m_parameterDataLastlook["SymTimeAdj"] = symTimeAdj;
        }
        /// <summary>
        /// The input vector points at the current acquisition data rather than holding its own
        /// samples. Data and AcquisitionPoints must therefore be set consistently before Execute.
        /// </summary>
        private void SetInputData()
        {
            m_inputVector.Data = m_Variables["Data"].Value;
            m_inputVector.Type = "Complex";
            m_inputVector.Length = ((Int32)m_Variables["AcquisitionPoints"].Value) * 2;

            Object sampledInput = m_inputVector;
            // This is the doubled vector length, not the point count. For example, 1000
            // acquisition points send 2000.0 as fofdmBurstPts.
            Double burstPoints = (Double)(m_inputVector.Length);

            //Set Bebop input data
            if (!m_aborted)
            {
                // The input names "variableSampledV" and "fofdmBurstPts" are engine keys and must
                // be spelled exactly.
                m_noError = BebopInterface.setInputData("variableSampledV", sampledInput);
                m_noError = BebopInterface.setInputData("fofdmBurstPts", burstPoints);
            }
        }

        #region Properties
        /// <summary>
        /// Hardware setup data
        /// </summary>
        [Category("WCDMA Demod Handler HW Setup Data")]
        public System.Collections.Hashtable HwSetupData
        {
            get { return m_hwSetupData; }
        }

		#region results
        /// <summary>
		/// Get the Bebop No error status
        /// </summary>
        [Category("DataValid")]
        public bool BebopNoError
        {
            // Holds the status of the most recent engine call that set it, not of the whole run.
            get { return m_noError; }
        }

        /// <summary>
        /// Acquisition data
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public ArraySegmentEx<Single> Data
        {
            // This is null until acquisition data is assigned, and again after ReleaseResources.
            get { return (ArraySegmentEx<Single>)m_Variables["Data"].Value; }
            set
            {
                m_Variables["Data"].Value = value;
            }
        }

        /// <summary>
        /// Set the Acquisition points
        /// </summary>
        public int AcquisitionPoints
        {
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// Turns on modulation amplitude tracking for NCDMA signals when tracking a 
        /// calibrated sync burst or strong signal. 
        /// Valid Inputs: TRUE | FALSE | 1 | 0
        /// </summary>
        public bool TrackAmp
        {
            get { return (bool)m_Variables["TrackAmplitude"].Value; }
            set { m_Variables["TrackAmplitude"].Value = value; }
        }
        /// <summary>
        /// Turns on modulation phase tracking for NCDMA signals when tracking a 
        /// calibrated sync burst or strong signal. 
        /// Valid Inputs: TRUE | FALSE | 1 | 0
        /// </summary>
        public bool TrackPhase
        {
            get { return (bool)m_Variables["TrackPhase"].Value; }
            set { m_Variables["TrackPhase"].Value = value; }
        }
        /// <summary>
        /// Turns on modulation timing tracking for NCDMA signals when tracking a 
        /// calibrated sync burst or strong signal. 
        /// Valid Inputs: TRUE | FALSE | 1 | 0
        /// </summary>
        public bool TrackTiming
        {
            get { return (bool)m_Variables["TrackTiming"].Value; }
            set { m_Variables["TrackTiming"].Value = value; }
        }

        /// <summary>
        /// Multi-Frame Rx
        /// </summary>
        public bool BurstMode
        {
            get { return (bool)m_Variables["BurstMode"].Value; }
            set { m_Variables["BurstMode"].Value = value; }
        }
        /// <summary>
        /// Search length
        /// </summary>
        public double SrchLen
        {
            get { return (double)m_Variables["SrchLen"].Value; }
            set { m_Variables["SrchLen"].Value = value; }
        }

        /// <summary>
        /// Specifies the modulation bandwidth, in Hertz 
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    10 MHz (1E7)
        /// Minimum:    1000 Hz
        /// Maximum:    80 MHz
        /// Increment:  100 Hz
        /// </summary>
        public double ModBW
        {
            get { return (double)m_Variables["ModBW"].Value; }
            set { m_Variables["ModBW"].Value = value; }
        }
        /// <summary>
        /// Specifies the Upstream:Downstream bandwidth ratio for a DOCSIS cable TV signal. 
        /// Note that it only affects the match filter used for demodulation, not the resulting 
        /// bandwidth of the ModAcc measurement. If you select the DEFAULT method, 
        /// the method specified in the latest ModAcc Acquisition command (default=10) is used. 
        /// </summary>
        public double BWRatio
        {
            get { return (double)m_Variables["BWRatio"].Value; }
            set { m_Variables["BWRatio"].Value = value; }
        }
        /// <summary>
        /// The modulation type used in "data" mode, Downstream or Upstream data
        /// See enum Modulation.
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    0
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int ModFormat
        {
            get { return (int)m_Variables["ModFormat"].Value; }
            set { m_Variables["ModFormat"].Value = value; }
        }
        /// <summary>
        /// choice of Auto or Manual burst mode for sync-comparison measurements 
        /// </summary>
        public int DataModSel
        {
            get { return (int)m_Variables["DataModSel"].Value; }
            set { m_Variables["DataModSel"].Value = value; }
        }
        /// <summary>
        /// Equalizer training source for WMAN
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    0
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int EqTraining
        {
            get { return (int)m_Variables["EqTraining"].Value; }
            set { m_Variables["EqTraining"].Value = value; }
        }
        /// <summary>
        /// Guard interval for OFDM
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    0.25
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public double GuardInt
        {
            get { return (double)m_Variables["GuardInt"].Value; }
            set { m_Variables["GuardInt"].Value = value; }
        }
        /// <summary>
        /// Measurement Interval for WMAN measurements.
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    60
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int MeasInt
        {
            get { return (int)m_Variables["MeasInt"].Value; }
            set { m_Variables["MeasInt"].Value = value; }
        }
        /// <summary>
        /// Leading bursts to discard while performing burst measurments.
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    0
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int MeasOffset
        {
            get { return (int)m_Variables["MeasOffset"].Value; }
            set { m_Variables["MeasOffset"].Value = value; }
        }
        /// <summary>
        /// Turns on amplitude phase mirroring to converts lower to upper sideband and vice-versa. 
        /// Mirroring the phase component of the Amplitude/Phase signal only affects forward QAM modes
        /// Valid Inputs: TRUE | FALSE | 1 | 0
        /// </summary>
        public bool MirrorFreq
        {
            get { return (bool)m_Variables["MirrorFreq"].Value; }
            set { m_Variables["MirrorFreq"].Value = value; }
        }
        /// <summary>
        /// Length selection for package evaluation
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    0
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int ResLenSel
        {
            get { return (int)m_Variables["ResLenSel"].Value; }
            set { m_Variables["ResLenSel"].Value = value; }
        }
        /// <summary>
        /// Result length for evaulation in OFDM symbols
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    60
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int ResLen
        {
            get { return (int)m_Variables["ResLen"].Value; }
            set { m_Variables["ResLen"].Value = value; }
        }
        /// <summary>
        /// Maximum length of window evaluated when detecting the packet bursts
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    60
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int ResLenMax
        {
            get { return (int)m_Variables["ResLenMax"].Value; }
            set { m_Variables["ResLenMax"].Value = value; }
        }
        /// <summary>
        /// Sample Frequency 
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    2.25e7
        /// Minimum:    1k
        /// Maximum:    100M
        /// Increment:  100
        /// </summary>
        public double SmpFreq
        {
            get { return (double)m_Variables["SmpFreq"].Value; }
            set { m_Variables["SmpFreq"].Value = value; }
        }
        /// <summary>
        /// Computation mode for evaluating subcarriers: All, Single, or Pilot for operation of OFDM measurements.
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    0
        /// Increment:  1
        /// </summary>
        public int SubcarSel
        {
            get { return (int)m_Variables["SubcarSel"].Value; }
            set { m_Variables["SubcarSel"].Value = value; }
        }
        /// <summary>
        /// Number of subcarriers for evaulation whene estimating equalizer
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    1
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int SubcarNum
        {
            get { return (int)m_Variables["SubcarNum"].Value; }
            set { m_Variables["SubcarNum"].Value = value; }
        }
        /// <summary>
        /// Subchannel index for tracking WMAN
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    16
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public int SubchanIdx
        {
            get { return (int)m_Variables["SubchanIdx"].Value; }
            set { m_Variables["SubchanIdx"].Value = value; }
        }
        /// <summary>
        /// Symbol time adjust for OFDM
        /// Default Parameters
        /// Checkbox:   ON 
        /// Default:    -3.125
        /// Minimum:    -2147483648
        /// Maximum:    2147483647
        /// Increment:  1
        /// </summary>
        public double symTimeAdj
        {
            get { return (double)m_Variables["SymTimeAdj"].Value; }
            set { m_Variables["SymTimeAdj"].Value = value; }
        }


        //Results
        /// <summary>
        /// Bebop error code
        /// </summary>
        [Category("Bebop CWlan ModAccurcay Handler Results")]
        public int Error
        {
            // The code reported by the engine after the last go(). It is updated even when the run
            // was aborted.
            get { return m_error; }
        }
        #endregion
        #endregion
    }
}
