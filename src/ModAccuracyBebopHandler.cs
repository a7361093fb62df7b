/*
 * Drives a Bebop measurement server for WLAN modulation accuracy in one of three modes, chosen by
 * the "WlanBebopModeName" variable: OFDM, OFDM11N, and DSSS for any other value.
 * ConstructVariables registers the settings, scalar results and trace segments in the base
 * m_Variables table. Each run, ApplyBebopInputs copies those settings into a per-mode Hashtable,
 * renaming keys and converting types for Bebop, then calls init. SetInputData hands over the
 * sample vector, and ExecuteTask calls go and copies the outputs back into m_Variables. Enabling
 * allocates the trace segments and rebuilds the Bebop tables, disabling clears them and restores
 * defaults, and an m_aborted flag set by AbortTask is checked between the Bebop calls.
 */
using System;
using System.ComponentModel;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// CWlanBebopModHandler class
	/// </summary>
	/// 
	public class ModAccuracyBebopHandler :  BebopHandlerBase , IDisposable
    {
        #region NameStrings
        
        /// <summary>
        /// Key strings for the mode selector and the input, acquisition-length, parameter and trace
        /// categories. The methods in this class write the same keys as string literals rather than
        /// through these constants, so renaming a constant does not rename the key the code
        /// actually uses.
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// Key under which ConstructVariables stores the ModeName enum value that Setup,
            /// ExecuteTask, ApplyBebopInputs, SetInputData and InitBebopInterface all branch on.
            /// </summary>
            public const string ModeName = "WlanBebopModeName";
            /// <summary>
            /// Same text as the category argument of every Trace.WriteLineIf call in this class.
            /// </summary>
            public const string BebopModAccuracyHandlerClassName = "CWlanBebopModHandler";
            /// <summary>
            /// InputData holds the float sample buffer and AcquisitionPoints its point count;
            /// SetInputData combines the two into one complex ManagedVector whose length is twice
            /// the point count.
            /// </summary>
            public const string InputData = "InputData";
            public const string AcquisitionPoints = "AcquisitionPoints";
            public const string Parameters = "Parameters";
            public const string Traces = "Traces";
        }
        /// <summary>
        /// Three groups of keys: the 11a/g settings sent in OFDM mode, the 11n settings (mostly
        /// fofdm-prefixed, some ofdm11n-prefixed) sent in OFDM11N mode, and the scalar-result and
        /// trace keys. In 11n mode the results arrive under fofdm keys but are stored back under
        /// the ofdm result keys, so readers see one set of result names for both OFDM modes.
        /// </summary>
        public class OFDMNameStrings
        {
            //scalar out
            public const string DataModAuto = "ofdmDataModAuto";
            /// <summary>
            /// Holds a DataModFmt value; in OFDM mode ApplyBebopInputs passes it to Bebop
            /// unchanged, as the boxed enum or int that is stored.
            /// </summary>
            public const string DataModFmtIn = "ofdmDataModFmtIn";
            /// <summary>
            /// ApplyBebopInputs always sends false under this key in both OFDM modes, whatever
            /// m_Variables holds.
            /// </summary>
            public const string DoBurstSearching = "ofdmDoBurstSearching";
            public const string EqTraining = "ofdmEqTraining";
            public const string GuardIntervalLength = "ofdmGuardIntervalLength";
            public const string MaximumResultLength = "ofdmMaximumResultLength";
            /// <summary>
            /// Value "ofdmMeasInt" is both the m_Variables key and the Bebop parameter key;
            /// ConstructVariables defaults it to MAX_SYMBOL_LENGTH (60).
            /// </summary>
            public const string MeasInterval = "ofdmMeasInt";
            public const string MeasOffset = "ofdmMeasOffset";
            public const string MirrorFreq = "ofdmMirrorFreq";
            public const string ResultLengthAuto = "ofdmResultLengthAuto";
            public const string ResLenIn = "ofdmResultLengthIn";
            public const string SmpFreq = "ofdmSamplingFrequency";
            public const string OFDMStd = "ofdmStd";
            public const string SubcarrierIndex = "ofdmSubcarrierIndex";
            public const string SubcarrierSel = "ofdmSubcarrierSelect";
            public const string SubcarrierSpacing = "ofdmSubcarrierSpacing";
            public const string SymTimeAdj = "ofdmSymbolTimeAdjust";
            public const string SyncType = "ofdmSyncType";
            public const string TrkAmp = "ofdmTrkAmp";
            public const string TrkPhase = "ofdmTrkPhase";
            public const string TrkTiming = "ofdmTrkTiming";
            public const string UndoEq = "ofdmUndoEq";
            public const string VariableSampledV = "ofdmVariableSampledV";
            public const string BurstLengthPointsHint = "ofdmBurstLengthPointsHint";
            //scalar out 11n
            public const string N_DataModSel = "fofdmDataModSel";
            /// <summary>
            /// Converted by GetModFmtInBebop(true) into Bebop's integer code before sending, e.g.
            /// QAM16 becomes 2.
            /// </summary>
            public const string N_DataModFmt = "fofdmDataModFmt";
            /// <summary>
            /// Carries the same string as DoBurstSearching, so 11n mode sends the burst-search flag
            /// under the ofdm key, and it is forced to false there as well.
            /// </summary>
            public const string N_DoBurstSearching = "ofdmDoBurstSearching";
            public const string N_EqTraining = "fofdmEqTraining";
            /// <summary>
            /// Defaults to MAX_SUBCARRIER_LENGTH (64); exposed read/write through the FFTLength
            /// property and passed to Bebop unchanged.
            /// </summary>
            public const string N_FFTLength = "ofdm11nFFTLen";
            public const string N_GuardInterval = "fofdmGuardInt";
            /// <summary>
            /// ApplyBebopInputs does not read this entry from m_Variables; it derives the value
            /// from fofdmGuardInt instead, sending 2 when the guard interval is zero and 1
            /// otherwise.
            /// </summary>
            public const string N_GuardIntervalSel = "ofdm11nGuardIntSel";
            public const string N_MaximumResultLength = "fofdmResLenMax";
            public const string N_MeasInterval = "fofdmMeasInt";
            public const string N_MeasOffset = "fofdmMeasOffset";
            public const string N_MirrorFreq = "fofdmMirrorFreq";
            /// <summary>
            /// Stored as a bool but sent as 2 when true and 1 when false, the same mapping as
            /// N_DataModSel.
            /// </summary>
            public const string N_ResultLengthAuto = "fofdmResLenSel";
            public const string N_ResLenIn = "fofdmResLen";
            public const string N_SmpFreq = "fofdmSmpFreq";
            public const string N_SubcarrierNum = "fofdmSubcarNum";
            public const string N_SubcarrierSel = "fofdmSubcarSel";
            public const string N_SubcarrierSpacing = "fofdmSubcarSpacing";
            public const string N_SymTimeAdj = "fofdmSymTimeAdj";
            public const string N_TrkAmp = "fofdmTrkAmp";
            public const string N_TrkPhase = "fofdmTrkPhase";
            public const string N_TrkTiming = "fofdmTrkTiming";
            public const string N_UndoEq = "fofdmUndoEq";
            /// <summary>
            /// In OFDM11N and DSSS modes SetInputData sends the sample vector under this lower-case
            /// key, while OFDM mode uses "ofdmVariableSampledV".
            /// </summary>
            public const string N_VariableSampledV = "variableSampledV";
            /// <summary>
            /// Sent by SetInputData in 11n mode as a double copy of AcquisitionPoints, e.g. 5000
            /// points gives 5000.0.
            /// </summary>
            public const string N_BurstPoints = "fofdmBurstPts";
            // Scalar Out
            public const string BurstSearchStart = "ofdmBurstSearchStart";
            public const string BurstSearchEnd = "ofdmBurstSearchEnd";
            public const string CodingRateDen = "ofdmCodingRateDen";
            public const string CodingRateNum = "ofdmCodingRateNum";
            public const string CpeRMS = "ofdmCpeRMS";
            public const string InputDataIndex = "ofdmInputDataIndex";
            public const string IQGainImb = "ofdmIQGainImb";
            public const string IQOffset = "ofdmIQOffset";
            public const string IQQuadErr = "ofdmIQQuadErr";
            public const string LongSyncRMSEvm = "ofdmLongSyncRMSEvm";
            public const string ModulationFormat = "ofdmModulationFormat";
            public const string PeakEVM = "ofdmPeakEVM";
            public const string PeakEVMIndex = "ofdmPeakEVMIndex";
            public const string PilotRMSEVM = "ofdmPilotRMSEvm";
            public const string ResultLength = "ofdmAnalysisResultLength";
            public const string RMSEVM = "ofdmRMSEVM";
            public const string RMSFreqErrInHz = "ofdmRMSFrequencyErrorInHz";
            public const string SignalSymbolBurstLength = "ofdmSignalSymbolBurstLength";
            public const string SymbolClockError = "ofdmSymbolClockError";
            public const string SyncCorrFactor = "ofdmSyncCorrelationFactor";
            public const string SyncStabOffsetTime = "ofdmSyncStabOffsetTime";
            public const string SyncStabSampTime = "ofdmSyncStabSampTime";
            // Traces
            public const string CommonPilotErrorV = "ofdmCommonPilotErrorVector";
            public const string EqualizationFreqResponseV = "ofdmEqualizationFrequencyResponseVector";
            public const string EVMErrorV = "ofdmEVMErrorVector";
            public const string EVMMeasuredDataV = "ofdmMeasuredDataVector";
            public const string EVMReferenceDataBitV = "ofdmEVMReferenceDataBitVector";
            public const string EVMReferenceDataV = "ofdmEVMReferenceDataVector";
            public const string PreFreqErrV = "ofdmPreFreqErrV";
            public const string SyncStabilityV = "ofdmSyncStabilityV";
            /// <summary>
            /// In 11n mode ExecuteTask reads this output as an array of ManagedVector and stores
            /// the Data of its first element.
            /// </summary>
            public const string EQFreqErrVforN = "fofdmEqChanFreqV";
        }
        /// <summary>
        /// The first block names DSSS settings in m_Variables. ApplyBebopInputs sends them to Bebop
        /// under different names, such as "symbolRate", "wlanClkAdjust" and "measFilterType", so
        /// these strings are m_Variables keys only. The second block names keys that are used both
        /// in m_outputData and in m_Variables.
        /// </summary>
        public class DSSSNameStrings
        {
            public const string ChipRate = "DsssChipRate";
            public const string ClockAdjust = "DsssClockAdjust";
            public const string DataModAuto = "DsssDataModAuto";
            public const string DataModFmtIn = "DsssDataModFmtIn";
            public const string Descramble = "DsssDescramble";
            public const string EqFilt = "DsssEqFilter";
            public const string EqFiltLen = "DsssEqFiltLen";
            public const string EqFiltAlpha = "DsssEqFiltAlpha";
            public const string MeasFilter = "DsssMeasFilter";
            public const string MeasInterval = "DsssMeasInterval";
            public const string MeasOffset = "DsssMeasOffset";
            public const string MirrorFreq = "DsssMirrorFreq";
            public const string RefFilter = "DsssRefFilter";
            public const string ResultLengthAuto = "DsssResultLengthAuto";
            public const string ResLenIn = "DsssResLenIn";
            public const string ResLenMax = "DsssResLenMax";
            public const string SmpFreq = "DsssSmpFreq";
            public const string TrkPhase = "DsssTrkPhase";
            public const string TrkPhaseLen = "DsssTrkPhaseLen";
            public const string VariableSampledV = "VariableSampledV";
            // Scalar Out
            public const string FreqErrWlan = "wlanFreqErr";
            public const string ChipClockErr = "wlanSymClkErr";
            public const string PeakEVMWlan = "wlanEvmPk";
            public const string PeakEVMIndexWlan = "wlanEvmPkIndex";
            public const string RMSEVMWlan = "wlanEvmRms";
            public const string IQOffsetWlan = "wlanIqOffset";
            public const string GainImblanceWlan = "wlanIqGainImb";
            public const string QuadErrWlan = "wlanIqQuadErr";
            public const string ChipsPeakEVM = "wlan802112007EvmPk";
        }
        /// <summary>
        /// Five integer codes numbered 3000 through 3004. The Error property exposes the raw int
        /// returned by reportError after each go, and that int can be compared with these names.
        /// </summary>
        public class BebopError
        {
            public const int BEBOP_WLAN_EEROR_NO_BURST_FOUND =  3000;
            public const int BEBOP_WLAN_EEROR_NO_SDF_FOUND =  3001;
            public const int BEBOP_WLAN_EEROR_INVALID_MOD_FMT =  3002;
            public const int BEBOP_WLAN_EEROR_DATA_TOO_SHORT =  3003;
            public const int BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE = 3004;
        }

        /// <summary>
        /// Mode selector stored in m_Variables. Setup, ExecuteTask, ApplyBebopInputs, SetInputData
        /// and InitBebopInterface test for OFDM and then OFDM11N, and treat every other value as
        /// DSSS. IsInitNeeded and UpdateLastlook test only for OFDM, so OFDM11N takes their
        /// non-OFDM branch.
        /// </summary>
        public enum ModeName
        {
            OFDM,
            DSSS,
            OFDM11N
        }
        /// <summary>
        /// Ordinals run from BPSK = 0 to QAM1024 = 5. For BPSK through QAM256 the 11n codes from
        /// GetModFmtInBebop equal these ordinals, and DataModeFmtIn exposes the raw int.
        /// </summary>
        public enum DataModFmt
        {
            BPSK,
            QPSK,
            QAM16,
            QAM64,
            QAM256,
            QAM1024
        }

        /// <summary>
        /// Default BAKER1; in DSSS mode the stored value is sent as "wlanDataModFmt" without
        /// conversion.
        /// </summary>
        public enum DSSSDataModFormat
        {
            BAKER1,
            BAKER2,
            CCK5_5,
            CCK11,
            PBCC5_5,
            PBCC11,
            PBCC22,
            PBCC33
        }

        /// <summary>
        /// Sent unchanged as "ofdmStd" in OFDM mode; default STD_11A.
        /// </summary>
        public enum OFDMStd
        {
            STD_11A,
            STD_HIPERLAN2,
            STD_11G_DSSSOFDM
        }


        /// <summary>
        /// Sent unchanged as "ofdmSyncType"; default SHORT.
        /// </summary>
        public enum SyncType
        {
            SHORT,
            LONG
        }

        /// <summary>
        /// Used for both "ofdmEqTraining" and "fofdmEqTraining", each passed to Bebop unchanged;
        /// default CHAN_EST.
        /// </summary>
        public enum EqTraininType
        {
            CHAN_EST,
            CHAN_DATA_EST
        }

        /// <summary>
        /// Used for "ofdmSubcarrierSelect" and "fofdmSubcarSel", which are passed through
        /// unchanged; ALL is the default for both.
        /// </summary>
        public enum SubCarSelType { ALL, ONE, PILOT }

        /// <summary>
        /// Default ON; sent unchanged as "wlanDescr".
        /// </summary>
        public enum DescrType { OFF, PRE, PRE_HDR, ON }

        /// <summary>
        /// ApplyBebopInputs turns this into a string: NONE becomes "NONE", and any other value,
        /// which means RRC for a named member, becomes "ROOT_RAISED_COSINE".
        /// </summary>
        public enum MeasFilterType
        {
            NONE,
            RRC
        }

        /// <summary>
        /// Mapped to strings in ApplyBebopInputs: GAUSSIAN to "GAUSSIAN", RECTANGLE to "RECT", and
        /// RAISED_COS or any other value to "ROOT_RAISED_COSINE" through the final else.
        /// </summary>
        public enum RefFilterType
        {
            GAUSSIAN,
            RECTANGLE,
            RAISED_COS
        }

       
        #endregion

        #region Private members

        // Thare are three sets of configurable parameters corresponding to three different modes: OFDM, OFDM11n and DSSS
        Hashtable m_inputData = new Hashtable();
        /// <summary>
        /// OFDM parameter table. getParameterData fills it from Bebop, the code overwrites the keys
        /// it sets, and the table goes back through setParameterData, so keys the code never writes
        /// keep the values Bebop reported. ClearBebopInterface empties it.
        /// </summary>
        Hashtable m_parameterData = new Hashtable();    // Parameters for OFDM
        /// <summary>
        /// Same pattern for 11n; besides the user settings it receives four fixed MIMO entries on
        /// every run.
        /// </summary>
        Hashtable m_parameterDataN = new Hashtable();    // Paramters for WLAN 11n
        /// <summary>
        /// Same pattern for DSSS, but the keys written here are Bebop's names, not the
        /// Dsss-prefixed m_Variables keys.
        /// </summary>
        Hashtable m_parameterDataDSSS = new Hashtable(); //Parameters for DSSS
        /// <summary>
        /// Result table. It holds the equalization ManagedVector added by ConstructOutputDataEVM
        /// and is then filled by getOutputData; ExecuteTask reads it by key and casts each entry to
        /// the type it expects.
        /// </summary>
        Hashtable m_outputData = new Hashtable();

        /// <summary>
        /// Each Bebop call in a run overwrites this flag, so it reflects only the last call. That
        /// is getOutputData after a normal run, and SetInputData's setInputData when an abort is
        /// seen after go. BebopNoError exposes it.
        /// </summary>
        bool m_noError = false;
        /// <summary>
        /// Only the Enabled setter takes this lock, so concurrent enable and disable requests
        /// cannot run PrepareResources and ReleaseResources at the same time.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Set from reportError right after every go, before the abort check, so Error is updated
        /// even for a run that is then abandoned.
        /// </summary>
        int m_error;

        /// <summary>
        /// One vector object reused across runs; SetInputData overwrites its Data, Type and Length
        /// before each hand-off to Bebop.
        /// </summary>
        Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();
        /// <summary>
        /// Snapshot of settings that IsInitNeeded compares against and UpdateLastlook writes.
        /// ConstructVariables seeds it with defaults, and ClearBebopInterface leaves it alone.
        /// </summary>
        Hashtable m_parameterDataLastlook = new Hashtable();
        #endregion

        #region Private memory segments
        /// <summary>
        /// PrepareResources allocates each segment to a fixed capacity and then resizes it to zero
        /// length. ConstructVariables registers these same objects as trace values in m_Variables.
        /// </summary>
        private ArraySegmentEx<float> m_commonPilotErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_equalizationFreqResponseV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EVMErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_EqFreqVFor11N = new ArraySegmentEx<float>();
        #endregion

        /* SPECIAL case here:
         * The max analysisResults would be:
         *   64 = MAX symbol = Subcarrier lenth 
         * But preambles, signal and header are not 64 subcarriers so the max lenth below 
         * is a compromise that satisfies the need of 11a and 11n.
         */
        /* 11a uses 80 (SUBFRAME_INF) points of pre-amble and header
         * 11n uses 160 (MAX_SUBFRAME_INFO_LENGTH is defined for 11n) points of 
         * legacy preamble and header.
         */
        public const int MAX_SUBFRAME_INFO_LENGTH = 6360;
        /// <summary>
        /// Default for the OFDM and 11n result lengths and measurement interval (60), in
        /// ConstructVariables, the last-look seed and the reset.
        /// </summary>
        public const int MAX_SYMBOL_LENGTH = 60;
        /// <summary>
        /// Default 11n FFT length and the base for segment capacities: 64 + 56 = 120 for common
        /// pilot error, 2 * 64 = 128 for equalization response, and 2 * 64 * 2 = 256 for the 11n
        /// channel vector.
        /// </summary>
        public const int MAX_SUBCARRIER_LENGTH = 64;

        #region Constructors
        /// <summary>
        /// Hands the Bebop server to the base class and only traces here; the variables, tables and
        /// segments are set up by ConstructVariables, field initializers and PrepareResources.
        /// </summary>
        public ModAccuracyBebopHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer)
            :base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ModAccuracyBebopHandler", "CWlanBebopModHandler");
        }
        #endregion Constructors

        #region Miscellaneous methods

        /// <summary>
        /// Registers every key this class later reads from m_Variables, with its default value and
        /// boxed type, then seeds m_parameterDataLastlook. The boxed type matters: the property
        /// getters unbox with exact casts, so a bool stored here must be read as bool and an int as
        /// int.
        /// </summary>
        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "CWlanBebopModHandler");

            // A one-element placeholder for InputData until a caller assigns a real buffer;
            // SetInputData takes the vector length from AcquisitionPoints, not from the array
            // length.
            double[] emptyDblArray = new double[1];
            float[] emptyFloatArray = new float[1];
            int[] emptyIntArray = new int[1];
            bool[] emptyBoolArray = new bool[1];

            // constants
            m_Variables.Add("WlanBebopModeName", ModeName.OFDM);

            // Input:
            m_Variables.Add("InputData", emptyFloatArray);

            // Parameters: the syntax: =newParameterName[oldName]
            //             the default: =Variables.Add(parameterName,defaultValue)
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("ofdmDataModAuto", true);
            m_Variables.Add("ofdmDataModFmtIn", DataModFmt.BPSK);
            m_Variables.Add("ofdmDoBurstSearching", false);
            m_Variables.Add("ofdmEqTraining", EqTraininType.CHAN_EST);
            m_Variables.Add("ofdmGuardIntervalLength", (float)0.25);
            m_Variables.Add("ofdmMaximumResultLength", MAX_SYMBOL_LENGTH);
            m_Variables.Add("ofdmMeasInt", MAX_SYMBOL_LENGTH);
            m_Variables.Add("ofdmMeasOffset", 0);
            m_Variables.Add("ofdmMirrorFreq", false);
            m_Variables.Add("ofdmResultLengthAuto", true);
            m_Variables.Add("ofdmResultLengthIn", MAX_SYMBOL_LENGTH);
            m_Variables.Add("ofdmSamplingFrequency", (float)40E6);
            m_Variables.Add("ofdmStd", OFDMStd.STD_11A);
            m_Variables.Add("ofdmSubcarrierIndex", 2);
            m_Variables.Add("ofdmSubcarrierSelect", SubCarSelType.ALL);
            m_Variables.Add("ofdmSubcarrierSpacing", (float)312.5E3);
            // Stored as a double, unlike the float-typed frequencies beside it.
            m_Variables.Add("ofdmSymbolTimeAdjust", -3.125); // In 11ag in the uext, this was ~DELAY
            m_Variables.Add("ofdmSyncType", SyncType.SHORT);
            m_Variables.Add("ofdmTrkAmp", false);
            m_Variables.Add("ofdmTrkPhase", true);
            m_Variables.Add("ofdmTrkTiming", false);
            m_Variables.Add("ofdmUndoEq", false);

            // The 11n block mirrors the OFDM settings under separate keys, so changing the OFDM
            // entries has no effect in OFDM11N mode and the reverse also holds.
            m_Variables.Add("fofdmDataModSel", true);   // Value corresponds to "ofdmDataModAuto"
            m_Variables.Add("fofdmDataModFmt", DataModFmt.BPSK); // Value corresponds to "ofdmDataModFmtIn"
            m_Variables.Add("fofdmEqTraining", EqTraininType.CHAN_EST); // Value corresponds to "ofdmEqTraining"
            m_Variables.Add("fofdmGuardInt", (float)0.25);   // Value corresponds to "ofdmGuardIntervalLength"
            m_Variables.Add("ofdm11nGuardIntSel", true);  // Value true if ofdmGuardIntervalLength is 0.25, otherwise false
            m_Variables.Add("fofdmResLenMax", MAX_SYMBOL_LENGTH); // Value corresponds to "ofdmMaximumReulstLength"
            m_Variables.Add("ofdm11nFFTLen", MAX_SUBCARRIER_LENGTH); // value corresponds to number of subcarriers, default is 64
            m_Variables.Add("fofdmMeasInt", MAX_SYMBOL_LENGTH);  // Value corresponds to "ofdmMeasInt"
            m_Variables.Add("fofdmMeasOffset", 0);// Value corresponds to "ofdmMeasOffset"
            m_Variables.Add("fofdmMirrorFreq", false); // Value corresponds to "ofdmMirrorFreq"
            m_Variables.Add("fofdmResLenSel", true);   // Value corresponds to "ofdmResultLengthAuto"
            m_Variables.Add("fofdmResLen", MAX_SYMBOL_LENGTH); // Value corresponds to "ofdmResultLengthIn"
            m_Variables.Add("fofdmSmpFreq", (float)40E6); // Value corresponds to "ofdmSamplingFrequency"
            m_Variables.Add("fofdmSubcarNum", 2);  	// Value corresponds to "ofdmSubcarrierIndex"
            m_Variables.Add("fofdmSubcarSel", SubCarSelType.ALL); // Value corresponds to "ofdmSubcarrierSelect"
            m_Variables.Add("fofdmSubcarSpacing", (float)312.5E3); // Value corresponds to "ofdmSubcarrierSpacing"
            // Stored as a boxed double; ApplyBebopInputs unboxes it with a direct (double) cast,
            // so it must stay a double.
            m_Variables.Add("fofdmSymTimeAdj", -3.125); // Value corresponds to "ofdmSymbolTimeAdjust"
            m_Variables.Add("fofdmTrkAmp", false); // Value corresponds to "ofdmTrkAmp"
            m_Variables.Add("fofdmTrkPhase", true); // Value corresponds to "ofdmTrkPhase"
            m_Variables.Add("fofdmTrkTiming", false); // Value corresponds to "ofdmTrkTiming"
            m_Variables.Add("fofdmUndoEq", false); // Value corresponds to "ofdmUndoEq"

            // DSSS
            m_Variables.Add("DsssChipRate", (float)11E6);
            m_Variables.Add("DsssClockAdjust", 0);
            m_Variables.Add("DsssDataModAuto", true);
            m_Variables.Add("DsssDataModFmtIn", DSSSDataModFormat.BAKER1);
            m_Variables.Add("DsssDescramble", DescrType.ON);
            m_Variables.Add("DsssEqFilter", false);
            m_Variables.Add("DsssEqFiltLen", 21);
            m_Variables.Add("DsssEqFiltAlpha", (float)0.22);
            m_Variables.Add("DsssMeasFilter", MeasFilterType.NONE);
            // The interval, offset and phase-track length defaults (2794, 22, 221) are ints passed
            // straight through as "wlanMeasInt", "wlanMeasOffset" and "wlanTrkPhaseLen".
            m_Variables.Add("DsssMeasInterval", 2794);
            m_Variables.Add("DsssMeasOffset", 22);
            m_Variables.Add("DsssMirrorFreq", false);
            m_Variables.Add("DsssRefFilter", RefFilterType.RECTANGLE);
            m_Variables.Add("DsssResultLengthAuto", true);
            // 8.0 * 352.0 evaluates to 2816.0 and is truncated to the int 2816, the same value as
            // DsssResLenMax, so the manual length starts equal to the maximum.
            m_Variables.Add("DsssResLenIn", (int)(8.0 * 352.0));
            m_Variables.Add("DsssResLenMax", (int)(8.0 * 352.0));
            m_Variables.Add("DsssSmpFreq", (float)44E6);
            m_Variables.Add("DsssTrkPhase", false);
            m_Variables.Add("DsssTrkPhaseLen", 221);

            // Output
            m_Variables.Add("ofdmBurstSearchStart", 0.0 );
            m_Variables.Add("ofdmBurstSearchEnd", 0.0 );
            m_Variables.Add("ofdmCodingRateNum", 0.0 );
            m_Variables.Add("ofdmCodingRateDen", 0.0 );
            m_Variables.Add("ofdmCpeRMS", 0.0 );
            m_Variables.Add("ofdmInputDataIndex", 0.0 );
            m_Variables.Add("ofdmIQGainImb", 0.0 );
            m_Variables.Add("ofdmIQOffset", 0.0 );
            m_Variables.Add("ofdmIQQuadErr", 0.0 );
            m_Variables.Add("ofdmLongSyncRMSEvm", 0.0 );
            m_Variables.Add("ofdmModulationFormat", DataModFmt.QAM64 );
            m_Variables.Add("ofdmPeakEVM", 0.0 );
            m_Variables.Add("ofdmPeakEVMIndex", 0.0 );
            m_Variables.Add("ofdmAnalysisResultLength", 0.0 );
            m_Variables.Add("ofdmRMSEVM", 0.0 );
            m_Variables.Add("ofdmPilotRMSEvm", 0.0 );
            m_Variables.Add("ofdmRMSFrequencyErrorInHz", 0.0 );
            m_Variables.Add("ofdmSignalSymbolBurstLength", 0.0 );
            m_Variables.Add("ofdmSymbolClockError", 0.0 );
            m_Variables.Add("ofdmSyncCorrelationFactor", 0.0 );
            m_Variables.Add("ofdmSyncStabOffsetTime", 0.0 );
            m_Variables.Add("ofdmSyncStabSampTime", 0.0 );

            m_Variables.Add("wlanFreqErr", 0.0 );
            m_Variables.Add("wlanSymClkErr", 0.0 );
            m_Variables.Add("wlanEvmPk", 0.0 );
            m_Variables.Add("wlanEvmPkIndex", 0.0 );
            m_Variables.Add("wlanEvmRms", 0.0 );
            m_Variables.Add("wlanIqOffset", 0.0 );
            m_Variables.Add("wlanIqGainImb", 0.0 );
            m_Variables.Add("wlanIqQuadErr", 0.0 );
            m_Variables.Add("wlan802112007EvmPk", 0.0);
            // Trace Output
            m_Variables.Add( "ofdmCommonPilotErrorVector", m_commonPilotErrorV );
            m_Variables.Add( "ofdmEqualizationFrequencyResponseVector", m_equalizationFreqResponseV );
            m_Variables.Add( "ofdmEVMErrorVector", m_EVMErrorV );
            m_Variables.Add("fofdmEqChanFreqV", m_EqFreqVFor11N);

            //set up last look data
            if (!m_parameterDataLastlook.ContainsKey("AcquisitionPoints"))
            {
                m_parameterDataLastlook.Add("AcquisitionPoints", 0);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmDataModAuto"))
            {
                m_parameterDataLastlook.Add("ofdmDataModAuto", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmDataModFmtIn"))
            {
                // This seed is QAM64 while the m_Variables default is BPSK. IsInitNeeded compares
                // both as ints (3 against 0), so it reports a change on this key until
                // UpdateLastlook runs.
                m_parameterDataLastlook.Add("ofdmDataModFmtIn", DataModFmt.QAM64);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmDoBurstSearching"))
            {
                m_parameterDataLastlook.Add("ofdmDoBurstSearching", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmEqTraining"))
            {
                m_parameterDataLastlook.Add("ofdmEqTraining", EqTraininType.CHAN_EST);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmGuardIntervalLength"))
            {
                // Seeded as a boxed float, the same type as the m_Variables default.
                m_parameterDataLastlook.Add("ofdmGuardIntervalLength", (float)0.25);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmMaximumResultLength"))
            {
                m_parameterDataLastlook.Add("ofdmMaximumResultLength", MAX_SYMBOL_LENGTH);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmMeasOffset"))
            {
                m_parameterDataLastlook.Add("ofdmMeasOffset", 0);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmMirrorFreq"))
            {
                m_parameterDataLastlook.Add("ofdmMirrorFreq", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmResultLengthAuto"))
            {
                m_parameterDataLastlook.Add("ofdmResultLengthAuto", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmResultLengthIn"))
            {
                m_parameterDataLastlook.Add("ofdmResultLengthIn", MAX_SYMBOL_LENGTH);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmSamplingFrequency"))
            {
                m_parameterDataLastlook.Add("ofdmSamplingFrequency", (float)40E6);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmStd"))
            {
                m_parameterDataLastlook.Add("ofdmStd", OFDMStd.STD_11A);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmSubcarrierIndex"))
            {
                m_parameterDataLastlook.Add("ofdmSubcarrierIndex", 2);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmSubcarrierSelect"))
            {
                m_parameterDataLastlook.Add("ofdmSubcarrierSelect", SubCarSelType.ALL);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmSubcarrierSpacing"))
            {
                m_parameterDataLastlook.Add("ofdmSubcarrierSpacing", (float)312.5E3);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmSymbolTimeAdjust"))
            {
                m_parameterDataLastlook.Add("ofdmSymbolTimeAdjust", -3.125);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmSyncType"))
            {
                m_parameterDataLastlook.Add("ofdmSyncType", SyncType.SHORT);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmTrkAmp"))
            {
                m_parameterDataLastlook.Add("ofdmTrkAmp", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmTrkPhase"))
            {
                m_parameterDataLastlook.Add("ofdmTrkPhase", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdmTrkTiming"))
            {
                m_parameterDataLastlook.Add("ofdmTrkTiming", false);
            }

            if (!m_parameterDataLastlook.ContainsKey("ofdmUndoEq"))
            {
                m_parameterDataLastlook.Add("ofdmUndoEq", false);
            }
            
            // AcquisitionPoints was already added at the top of this block, so this guard always
            // finds the key and adds nothing.
            if (!m_parameterDataLastlook.ContainsKey("AcquisitionPoints"))
            {
                m_parameterDataLastlook.Add("AcquisitionPoints", 0);
            }

            // DSSS last-look seeds use the same values and boxed types as the DSSS defaults
            // registered above.
            if (!m_parameterDataLastlook.ContainsKey("DsssChipRate"))
            {
                m_parameterDataLastlook.Add("DsssChipRate", (float)11E6);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssClockAdjust"))
            {
                m_parameterDataLastlook.Add("DsssClockAdjust", 0);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssDataModAuto"))
            {
                m_parameterDataLastlook.Add("DsssDataModAuto", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssDataModFmtIn"))
            {
                m_parameterDataLastlook.Add("DsssDataModFmtIn", DSSSDataModFormat.BAKER1);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssDescramble"))
            {
                m_parameterDataLastlook.Add("DsssDescramble", DescrType.ON);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssEqFilter"))
            {
                m_parameterDataLastlook.Add("DsssEqFilter", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssEqFiltLen"))
            {
                m_parameterDataLastlook.Add("DsssEqFiltLen", 21);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssEqFiltAlpha"))
            {
                m_parameterDataLastlook.Add("DsssEqFiltAlpha", (float)0.22);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssMeasFilter"))
            {
                m_parameterDataLastlook.Add("DsssMeasFilter", MeasFilterType.NONE);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssMeasInterval"))
            {
                m_parameterDataLastlook.Add("DsssMeasInterval", 2794);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssMeasOffset"))
            {
                m_parameterDataLastlook.Add("DsssMeasOffset", 22);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssMirrorFreq"))
            {
                m_parameterDataLastlook.Add("DsssMirrorFreq", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssRefFilter"))
            {
                m_parameterDataLastlook.Add("DsssRefFilter", RefFilterType.RECTANGLE);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssResultLengthAuto"))
            {
                m_parameterDataLastlook.Add("DsssResultLengthAuto", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssResLenIn"))
            {
                m_parameterDataLastlook.Add("DsssResLenIn", (int)(8.0 * 352.0));
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssResLenMax"))
            {
                m_parameterDataLastlook.Add("DsssResLenMax", (int)(8.0 * 352.0));
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssSmpFreq"))
            {
                m_parameterDataLastlook.Add("DsssSmpFreq", (float)44E6);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssTrkPhase"))
            {
                m_parameterDataLastlook.Add("DsssTrkPhase", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("DsssTrkPhaseLen"))
            {
                m_parameterDataLastlook.Add("DsssTrkPhaseLen", 221);
            }

            // All the parameters in this region are to align Last Look with changes of measurement modes (OFDM(11a/g)/OFDM(11n)/DSSS)

            // WLAN 11n mode
            if (!m_parameterDataLastlook.ContainsKey("fofdmDataModFmt"))
            {
                m_parameterDataLastlook.Add("fofdmDataModFmt", DataModFmt.BPSK);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmDataModSel"))
            {
                m_parameterDataLastlook.Add("fofdmDataModSel", true);
            }
            // "ofdmDoBurstSearching" was already seeded in the OFDM block, so this guard finds the
            // key and adds nothing.
            if (!m_parameterDataLastlook.ContainsKey("ofdmDoBurstSearching"))
            {
                m_parameterDataLastlook.Add("ofdmDoBurstSearching", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmEqTraining"))
            {
                m_parameterDataLastlook.Add("fofdmEqTraining", EqTraininType.CHAN_EST);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdm11nFFTLen"))
            {
                m_parameterDataLastlook.Add("ofdm11nFFTLen", MAX_SUBCARRIER_LENGTH);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmGuardInt"))
            {
                m_parameterDataLastlook.Add("fofdmGuardInt", (float)0.25);
            }
            if (!m_parameterDataLastlook.ContainsKey("ofdm11nGuardIntSel"))
            {
                // Seeded as false, while the m_Variables default for this key is true.
                m_parameterDataLastlook.Add("ofdm11nGuardIntSel", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmMeasOffset"))
            {
                m_parameterDataLastlook.Add("fofdmMeasOffset", 0);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmMirrorFreq"))
            {
                m_parameterDataLastlook.Add("fofdmMirrorFreq", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmResLenSel"))
            {
                m_parameterDataLastlook.Add("fofdmResLenSel", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmResLen"))
            {
                m_parameterDataLastlook.Add("fofdmResLen", MAX_SYMBOL_LENGTH);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmSmpFreq"))
            {
                m_parameterDataLastlook.Add("fofdmSmpFreq", (float)40E6);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmResLenMax"))
            {
                m_parameterDataLastlook.Add("fofdmResLenMax", MAX_SYMBOL_LENGTH);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmSubcarNum"))
            {
                m_parameterDataLastlook.Add("fofdmSubcarNum", 2);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmSubcarSel"))
            {
                m_parameterDataLastlook.Add("fofdmSubcarSel", SubCarSelType.ALL);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmSubcarSpacing"))
            {
                m_parameterDataLastlook.Add("fofdmSubcarSpacing", (float)312.5E3);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmSymTimeAdj"))
            {
                m_parameterDataLastlook.Add("fofdmSymTimeAdj", -3.125);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmTrkAmp"))
            {
                m_parameterDataLastlook.Add("fofdmTrkAmp", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmTrkPhase"))
            {
                m_parameterDataLastlook.Add("fofdmTrkPhase", true);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmTrkTiming"))
            {
                m_parameterDataLastlook.Add("fofdmTrkTiming", false);
            }
            if (!m_parameterDataLastlook.ContainsKey("fofdmUndoEq"))
            {
                m_parameterDataLastlook.Add("fofdmUndoEq", false);
            }
        }
        #endregion Miscellaneous methods

        #region Enable and Initialize methods
        /// <summary>
        /// The setter informs the base class first, then prepares or releases resources under
        /// m_lock, and only then stores m_Enabled. Setup and Execute test m_Enabled, so they see
        /// the new state only after the resources have been prepared or released. Setting true on
        /// an already enabled handler runs PrepareResources again.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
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

        // This method allocate the Hashtable that the measurement mediator uses to store
        // the results data before being sent to the measurement interface of "analyzer API"
        public override void Initialize(IMac obj)
        {
            // Does nothing while BebopInterface is null. Otherwise it runs the same clear, rebuild
            // and mediator steps as the end of PrepareResources.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "CWlanBebopModHandler");

            if (BebopInterface != null)
			{
				// Clearing has to come first: ConstructOutputDataEVM uses Hashtable.Add, which
				// throws if the equalization key is still in m_outputData.
				ClearBebopInterface();
                ConstructOutputDataEVM(m_outputData);
				InitBebopInterface();
			}
        }
        #endregion Enable and Initialize methods

        #region Setup methods
        /// <summary>
        /// Selects the Bebop mediator by mode ("OFDM", "OFDM11n", or "WLAN" for DSSS) and always
        /// the "EVM" measurement. It does this even while disabled, but clears the abort flag only
        /// when enabled.
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "CWlanBebopModHandler");

            if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM)
            {
               	BebopInterface.setMediator( "OFDM" );
				BebopInterface.setMeasurement( "EVM" );
            }
            else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N)
            {
               	BebopInterface.setMediator("OFDM11n");
				BebopInterface.setMeasurement( "EVM" );
            }
            else
            {
               	BebopInterface.setMediator( "WLAN" );
				BebopInterface.setMeasurement( "EVM" );
            }

            // A disabled handler leaves m_aborted as it is, so an abort raised earlier still
            // blocks Execute after the handler is enabled again, until the next Setup.
            if (!m_Enabled) return;

			m_aborted = false;
        }
        #endregion Setup methods

        #region Execute methods

        /// <summary>
        /// Runs nothing and raises no OnCompleted when the handler is disabled or an abort is
        /// pending.
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "CWlanBebopModHandler");
            if (!m_Enabled || m_aborted) 
                return;

            ExecuteTask();
        }

        /// <summary>
        /// One measurement pass: send the parameters and init, send the samples, run, capture the
        /// error code, then collect results and raise OnCompleted. ApplyBebopInputs and
        /// SetInputData skip their Bebop calls once m_aborted is set, but neither reports that back
        /// here, so go is still called; the check after go is what stops result collection.
        /// </summary>
        private void ExecuteTask()
        {
            ApplyBebopInputs();
            SetInputData();

			BebopInterface.go();
            // Captured before the abort check, so Error reflects this run even when its results
            // are discarded.
            m_error = BebopInterface.reportError();	

			// On abort, getOutputData and OnCompleted are skipped, and the result entries in
			// m_Variables keep the previous run's values.
			if (m_aborted) return;

			m_noError = BebopInterface.getOutputData( m_outputData, true );

            //put results to hashtable m_Variables   
            if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM)    // OFDM
            {
                // OFDM results are copied as the boxed objects Bebop put in m_outputData, with no
                // conversion, so their types depend on Bebop.
                m_Variables["ofdmRMSFrequencyErrorInHz"].Value = m_outputData["ofdmRMSFrequencyErrorInHz"];
                m_Variables["ofdmSymbolClockError"].Value = m_outputData["ofdmSymbolClockError"];
                m_Variables["ofdmIQOffset"].Value = m_outputData["ofdmIQOffset"];
                m_Variables["ofdmRMSEVM"].Value = m_outputData["ofdmRMSEVM"];
                m_Variables["ofdmPeakEVM"].Value = m_outputData["ofdmPeakEVM"];
                m_Variables["ofdmIQGainImb"].Value = m_outputData["ofdmIQGainImb"];
                m_Variables["ofdmIQQuadErr"].Value = m_outputData["ofdmIQQuadErr"];
                // This entry is the ManagedVector that ConstructOutputDataEVM added; its Data, not
                // the wrapper, is stored as the trace value.
                m_Variables["ofdmEqualizationFrequencyResponseVector"].Value = ((Bebop.ManagedVector)m_outputData["ofdmEqualizationFrequencyResponseVector"]).Data;
            }
            else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N)  // OFDM11n
            {
                // 11n frequency and clock errors come from fofdm keys but are stored under the
                // ofdm result keys, so callers read the same result names in both OFDM modes.
                m_Variables["ofdmRMSFrequencyErrorInHz"].Value = m_outputData["fofdmFreqErr"];
                m_Variables["ofdmSymbolClockError"].Value = m_outputData["fofdmSymClkErr"];
                                
                // Each 11n scalar arrives as a ManagedVector. Its Data is cast to float[] and
                // element 0 is stored, and a null Data stores -999.0f instead. For example, Data
                // {0.8f, ...} stores 0.8f.
                object iQOffset = ((Bebop.ManagedVector)m_outputData["fofdmIQOffset"]).Data;
                if (iQOffset != null)
                {
                    m_Variables["ofdmIQOffset"].Value = ((float[])iQOffset)[0];
                }
                else
                {
                    m_Variables["ofdmIQOffset"].Value = -999.0f;
                }

                object inEVM = ((Bebop.ManagedVector)m_outputData["fofdmEVM"]).Data;
                if (inEVM != null)
                {
                    m_Variables["ofdmRMSEVM"].Value = ((float[])inEVM)[0];
                }
                else
                {
                    m_Variables["ofdmRMSEVM"].Value = -999.0f;
                }

                object peakEvm = ((Bebop.ManagedVector)m_outputData["fofdmEVMPk"]).Data;
                if (peakEvm != null)
                {
                    m_Variables["ofdmPeakEVM"].Value = ((float[])peakEvm)[0];
                }
                else
                {
                    m_Variables["ofdmPeakEVM"].Value = -999.0f;
                }


                // The 11n channel response arrives as a ManagedVector array; only the first
                // vector's Data is kept, replacing the registered segment as the trace value.
                m_Variables["fofdmEqChanFreqV"].Value = ((Bebop.ManagedVector[])m_outputData["fofdmEqChanFreqV"])[0].Data;
                
                object inGainImb = ((Bebop.ManagedVector)m_outputData["fofdmIQGainImb"]).Data;
                if (inGainImb != null)
                {
                    m_Variables["ofdmIQGainImb"].Value = ((float[])inGainImb)[0];
                }
                else
                {
                    m_Variables["ofdmIQGainImb"].Value = -999.0f;
                }
                
                object quadErr = ((Bebop.ManagedVector)m_outputData["fofdmIQQuadErr"]).Data;
                if (quadErr != null)
                {
                    m_Variables["ofdmIQQuadErr"].Value = ((float[])quadErr)[0];
                }
                else
                {
                    m_Variables["ofdmIQQuadErr"].Value = -999.0f;
                }
                
            }
            else // DSSS (WLAN)
            {
                // DSSS results keep their wlan names and Bebop's boxed types; all nine result keys
                // are copied.
                m_Variables["wlanFreqErr"].Value = m_outputData["wlanFreqErr"];
                m_Variables["wlanSymClkErr"].Value = m_outputData["wlanSymClkErr"];
                m_Variables["wlanEvmPk"].Value = m_outputData["wlanEvmPk"];
                m_Variables["wlanEvmPkIndex"].Value = m_outputData["wlanEvmPkIndex"];
                m_Variables["wlanEvmRms"].Value = m_outputData["wlanEvmRms"];
                m_Variables["wlanIqOffset"].Value = m_outputData["wlanIqOffset"];
                m_Variables["wlanIqGainImb"].Value = m_outputData["wlanIqGainImb"];
                m_Variables["wlanIqQuadErr"].Value = m_outputData["wlanIqQuadErr"];
                m_Variables["wlan802112007EvmPk"].Value = m_outputData["wlan802112007EvmPk"];
            }
            // Reached only when no abort was seen after go, so listeners are notified only for
            // runs whose results were copied.
            OnCompleted();

        }
        #endregion Execute methods

        #region Resource management

        /// <summary>
        /// Gives the four trace segments fixed capacities and zero logical length, then rebuilds
        /// the Bebop tables and mediator exactly as Initialize does. It runs from the Enabled
        /// setter while m_lock is held.
        /// </summary>
        public override void PrepareResources()
        {
            // Input Data
            AllocSegment(m_commonPilotErrorV, MAX_SUBCARRIER_LENGTH + 56);
            // The allocation above reserves MAX_SUBCARRIER_LENGTH + 56 = 120 floats; resizing to
            // zero keeps that capacity while the segment reports no data.
            m_commonPilotErrorV.Resize(0);

            // Equalization response capacity is 2 * 64 = 128 floats; this is the segment
            // ConstructOutputDataEVM wraps for Bebop.
            AllocSegment(m_equalizationFreqResponseV, 2 * MAX_SUBCARRIER_LENGTH);
            m_equalizationFreqResponseV.Resize(0);
            // Allocate a fixed length, then resize it to 0.
            AllocSegment(m_EVMErrorV, MAX_SUBFRAME_INFO_LENGTH);
            // EVM error segment capacity is MAX_SUBFRAME_INFO_LENGTH, 6360 floats.
            m_EVMErrorV.Resize(0);

            // 11n channel vector capacity is 2 * 64 * 2 = 256 floats.
            AllocSegment(m_EqFreqVFor11N, 2 * MAX_SUBCARRIER_LENGTH * 2);
            m_EqFreqVFor11N.Resize(0);

            // Clear before construct, because ConstructOutputDataEVM adds its key with
            // Hashtable.Add and would throw on a leftover entry.
            ClearBebopInterface();
            ConstructOutputDataEVM(m_outputData);
            InitBebopInterface();
        }

        /// <summary>
        /// Empties the Bebop tables and restores the OFDM and DSSS settings and scalar results to
        /// defaults. The trace segments are not released here.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ResetBebopTracesAndScalarResults();

            // don't need this anymore:
            float[] emptyFloatArray = new float[1];
            // Replaces the caller's sample buffer with a one-element array so that this handler no
            // longer holds a reference to it.
            m_Variables["InputData"].Value = emptyFloatArray;
			
        }

        #endregion Resource management

        #region Abort task
        /// <summary>
        /// Sets the flag before asking Bebop to stop, so a run that is between steps sees it at its
        /// next check, even when BebopInterface is null and abortMeas cannot be called.
        /// </summary>
        protected override void AbortTask()
        {
            m_aborted = true;
            if( BebopInterface != null )
            {
                BebopInterface.abortMeas();
            }
        }
        #endregion Abort task

        #region MISC private method
        /// <summary>
        /// Builds the parameter table for the current mode and sends it, calling init, unless an
        /// abort is pending. In every branch, getParameterData first loads Bebop's current table,
        /// so only the keys written below differ from what Bebop reported. Each Bebop call
        /// overwrites m_noError, leaving init's result when the table is sent.
        /// </summary>
        public void ApplyBebopInputs()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "CWlanBebopModHandler");
            // Ok, we can set the parameters that are needed (from mediator):
            if (m_aborted == true) return;
            if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM)    // OFDM
            {
                // Loading the table from Bebop first keeps every key the code does not set at
                // Bebop's own value when the table is sent back.
                m_noError = BebopInterface.getParameterData(m_parameterData, true);

                // Pass the configurable parameters from SCPI to mediator:
                m_parameterData["ofdmDataModAuto"] = m_Variables["ofdmDataModAuto"].Value;
                m_parameterData["ofdmDataModFmtIn"] = m_Variables["ofdmDataModFmtIn"].Value;
                m_parameterData["ofdmDoBurstSearching"] = false; // No dynamic lookback and Auto are defined for this parameter. We need it to be false all the time
                m_parameterData["ofdmEqTraining"] = m_Variables["ofdmEqTraining"].Value;

                float fGuardIntervalLength = (float)Convert.ToDouble(m_Variables["ofdmGuardIntervalLength"].Value);
                m_parameterData["ofdmGuardIntervalLength"] = fGuardIntervalLength;

                m_parameterData["ofdmMaximumResultLength"] = m_Variables["ofdmMaximumResultLength"].Value;
                m_parameterData["ofdmMeasInt"] = m_Variables["ofdmMeasInt"].Value;
                m_parameterData["ofdmMeasOffset"] = m_Variables["ofdmMeasOffset"].Value;
                m_parameterData["ofdmMirrorFreq"] = m_Variables["ofdmMirrorFreq"].Value;
                m_parameterData["ofdmResultLengthAuto"] = m_Variables["ofdmResultLengthAuto"].Value;
                m_parameterData["ofdmResultLengthIn"] = m_Variables["ofdmResultLengthIn"].Value;
                float fSmpFreq = (float)Convert.ToDouble(m_Variables["ofdmSamplingFrequency"].Value); // must be 40 all the time
                m_parameterData["ofdmSamplingFrequency"] = fSmpFreq; 
                m_parameterData["ofdmStd"] = m_Variables["ofdmStd"].Value; // OFDMStandard
                m_parameterData["ofdmSubcarrierIndex"] = m_Variables["ofdmSubcarrierIndex"].Value;
                m_parameterData["ofdmSubcarrierSelect"] = m_Variables["ofdmSubcarrierSelect"].Value;
                // Same float conversion as the guard interval; the default 312.5E3f passes through
                // as 312500f.
                float fSubcarrierSpacing = (float)Convert.ToDouble(m_Variables["ofdmSubcarrierSpacing"].Value);// must be 312.5E3 all the time

                m_parameterData["ofdmSubcarrierSpacing"] = fSubcarrierSpacing; 
                double dSymTimeAdj = (double)m_Variables["ofdmSymbolTimeAdjust"].Value;
                float fSymTimeAdj = (float)SymTimeAdj;
                m_parameterData["ofdmSymbolTimeAdjust"] = fSymTimeAdj; 
                m_parameterData["ofdmSyncType"] = m_Variables["ofdmSyncType"].Value;
                m_parameterData["ofdmTrkAmp"] = m_Variables["ofdmTrkAmp"].Value;
                m_parameterData["ofdmTrkPhase"] = m_Variables["ofdmTrkPhase"].Value;
                m_parameterData["ofdmTrkTiming"] = m_Variables["ofdmTrkTiming"].Value;
                m_parameterData["ofdmUndoEq"] = m_Variables["ofdmUndoEq"].Value;

                // The table is built even when an abort is pending, but it is neither sent nor
                // initialized, and m_noError keeps getParameterData's result.
                if (m_aborted == false)
                {
                    m_noError = BebopInterface.setParameterData(m_parameterData);
                    m_noError = BebopInterface.init();
                }
            }
            else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N)    // OFDM11n
            {
                // The 11n branch sends the 11n-specific keys, and some shared ofdm keys, from the
                // separate m_parameterDataN table.
                m_noError = BebopInterface.getParameterData(m_parameterDataN, true);
                // Bebop expects integer selectors here: auto (true) is sent as 2 and manual
                // (false) as 1.
                if ((bool)m_Variables["fofdmDataModSel"].Value == true)
                {
                    m_parameterDataN["fofdmDataModSel"] = 2;     // Auto
                }
                else
                {
                    m_parameterDataN["fofdmDataModSel"] = 1;     // Manual
                }
                // Replaces the enum with Bebop's integer code; for example QAM64 gives 3, and
                // QAM1024 gives 0 because no case matches it.
                m_parameterDataN["fofdmDataModFmt"] = GetModFmtInBebop(true);
                m_parameterDataN["ofdmDoBurstSearching"] = false;     // No dynamic lookback and Auto are defined for this parameter. We need it to be false all the time
                m_parameterDataN["fofdmEqTraining"] = m_Variables["fofdmEqTraining"].Value;

                // Unlike OFDM mode, 11n sends the guard interval as a double. The float copy is
                // used only for the zero test below: 0.25 sends selector 1, 0 sends selector 2.
                double dGuardIntervalLength = Convert.ToDouble(m_Variables["fofdmGuardInt"].Value);
                float fGuardIntervalLength = (float)dGuardIntervalLength;
                // Bebop handle accepts double type
                m_parameterDataN["fofdmGuardInt"] = dGuardIntervalLength;
                if (fGuardIntervalLength == 0)
                {
                    m_parameterDataN["ofdm11nGuardIntSel"] = 2;     // Value of ofdm11nGuardIntSel corresponds to value of ofdmGuardIntervalLength; 2=0, 1=0.25
                }
                else
                {
                    m_parameterDataN["ofdm11nGuardIntSel"] = 1;
                }

                // One way to implement burst searching
                // However, the length of the passing burst data is not knwon yet
                bool bSearchAutoOrManual = (bool)(m_Variables["fofdmResLenSel"].Value);
                if (bSearchAutoOrManual == true)
                {
                    m_parameterDataN["fofdmResLenSel"] = 2;  // Auto  
                }
                else
                {
                    m_parameterDataN["fofdmResLenSel"] = 1;  // Manual
                }
                // These 11n lengths, offset and mirror flag are passed through with their stored
                // boxed types.
                m_parameterDataN["fofdmResLenMax"] = m_Variables["fofdmResLenMax"].Value;
                m_parameterDataN["fofdmMeasInt"] = m_Variables["fofdmMeasInt"].Value;
                m_parameterDataN["fofdmMeasOffset"] = m_Variables["fofdmMeasOffset"].Value;
                m_parameterDataN["fofdmMirrorFreq"] = m_Variables["fofdmMirrorFreq"].Value;
                m_parameterDataN["fofdmResLen"] = m_Variables["fofdmResLen"].Value;

                // Convert into double
                double smpFreq = Convert.ToDouble(m_Variables["fofdmSmpFreq"].Value);
                // fSmpFreq must be set to 40E6 all the time in Bebop because Bebop hard code to allow only 40Mhz
                m_parameterDataN["fofdmSmpFreq"] = smpFreq;

                // Input user selection of FFTLength into Bebop
                m_parameterDataN["ofdm11nFFTLen"] = m_Variables["ofdm11nFFTLen"].Value;

                m_parameterDataN["fofdmSubcarNum"] = m_Variables["fofdmSubcarNum"].Value;
                m_parameterDataN["fofdmSubcarSel"] = m_Variables["fofdmSubcarSel"].Value;
                // Convert into double
                double subcarrierSpacing = Convert.ToDouble(m_Variables["fofdmSubcarSpacing"].Value);
                // fSubcarrierSpacing must be set to 312.5E3 in Bebop all the time because Bebop hard code to allow only 312.5 kHz
                m_parameterDataN["fofdmSubcarSpacing"] = subcarrierSpacing;


                // Convert into double
                double symTimeAdj = (double)(m_Variables["fofdmSymTimeAdj"].Value);
                m_parameterDataN["fofdmSymTimeAdj"] = symTimeAdj;
                m_parameterDataN["fofdmTrkAmp"] = m_Variables["fofdmTrkAmp"].Value;
                m_parameterDataN["fofdmTrkPhase"] = m_Variables["fofdmTrkPhase"].Value;
                m_parameterDataN["fofdmTrkTiming"] = m_Variables["fofdmTrkTiming"].Value;
                m_parameterDataN["fofdmUndoEq"] = m_Variables["fofdmUndoEq"].Value;

                // Support 2x2 mimo
                m_parameterDataN["ofdm11nInChans"] = 1;
                m_parameterDataN["ofdm11nStreams"] = 1;
                m_parameterDataN["ofdm11nInChanMap"] = 3;
                m_parameterDataN["ofdm11nStreamsSel"] = 0;

                // As in the OFDM branch, an abort pending at this point leaves the built table
                // unsent.
                if (m_aborted == false)
                {
                    m_noError = BebopInterface.setParameterData(m_parameterDataN);
                    m_noError = BebopInterface.init();
                }
                
            }
            else  // DSSS
            {
                // DSSS sends Bebop-named keys, so none of the Dsss-prefixed m_Variables keys
                // appears in this table.
                m_noError = BebopInterface.getParameterData( m_parameterDataDSSS, true );

				// DSSS parameters                
				double d_chipRate = Convert.ToDouble( m_Variables["DsssChipRate"].Value );
				// The chip rate becomes Bebop's "symbolRate" as a float; for example the default
				// 11E6 is sent as 11000000f.
				float chipRate = (float)( d_chipRate );
				m_parameterDataDSSS["symbolRate"] = chipRate;

                // These settings go through with their stored boxed types: an int clock adjust,
                // bools, and the DSSSDataModFormat and DescrType enums, or ints if set through the
                // int properties.
                m_parameterDataDSSS["wlanClkAdjust"] = m_Variables["DsssClockAdjust"].Value;
                m_parameterDataDSSS["wlanDataModAuto"] = m_Variables["DsssDataModAuto"].Value;
                m_parameterDataDSSS["wlanDataModFmt"] = m_Variables["DsssDataModFmtIn"].Value;
                m_parameterDataDSSS["wlanDescr"] = m_Variables["DsssDescramble"].Value;
                m_parameterDataDSSS["wlanEqFilt"] = m_Variables["DsssEqFilter"].Value;
                m_parameterDataDSSS["wlanEqFiltLen"] = m_Variables["DsssEqFiltLen"].Value;

                // The filter alpha is narrowed to float; the default 0.22f is sent as 0.22f.
                double d_alpha = Convert.ToDouble( m_Variables["DsssEqFiltAlpha"].Value );
                m_parameterDataDSSS["alpha"] = (float)( d_alpha );

                // --------------------------------------------------------------------------

                MeasFilterType f_measFilter = (MeasFilterType)( m_Variables["DsssMeasFilter"].Value );
                // The cast also accepts an int written through DSSSMeasFilter: 0 sends "NONE", and
                // any other value sends "ROOT_RAISED_COSINE".
                if( f_measFilter == MeasFilterType.NONE )
                    m_parameterDataDSSS["measFilterType"] = "NONE";
                else
                    m_parameterDataDSSS["measFilterType"] = "ROOT_RAISED_COSINE";

                m_parameterDataDSSS["wlanMeasInt"] = m_Variables["DsssMeasInterval"].Value;
                m_parameterDataDSSS["wlanMeasOffset"] = m_Variables["DsssMeasOffset"].Value;
                // Bebop's name for the mirror setting is "spectralInversionFlag".
                m_parameterDataDSSS["spectralInversionFlag"] = m_Variables["DsssMirrorFreq"].Value;

                RefFilterType f_refFilter = (RefFilterType)( m_Variables["DsssRefFilter"].Value );
                // An int from DSSSRefFilter works the same way: 0 sends "GAUSSIAN", 1 sends
                // "RECT", and anything else sends "ROOT_RAISED_COSINE".
                if( f_refFilter == RefFilterType.GAUSSIAN )
                    m_parameterDataDSSS["refFilterType"] = "GAUSSIAN";
                else if( f_refFilter == RefFilterType.RECTANGLE )
                    m_parameterDataDSSS["refFilterType"] = "RECT";
                else
                    m_parameterDataDSSS["refFilterType"] = "ROOT_RAISED_COSINE";

                // The manual length, the auto flag and the maximum are all sent on every run,
                // whichever of auto or manual is selected.
                m_parameterDataDSSS["wlanResLen"] = m_Variables["DsssResLenIn"].Value;
                m_parameterDataDSSS["wlanResLenAuto"] = m_Variables["DsssResultLengthAuto"].Value;
                m_parameterDataDSSS["wlanResLenMax"] = m_Variables["DsssResLenMax"].Value;

                // The sampling frequency is narrowed to float; the default 44E6 is sent as
                // 44000000f.
                double d_smpFreq = Convert.ToDouble( m_Variables["DsssSmpFreq"].Value );
                m_parameterDataDSSS["samplingFrequency"] = (float)( d_smpFreq );

                m_parameterDataDSSS["wlanTrkPhase"] = m_Variables["DsssTrkPhase"].Value;
                m_parameterDataDSSS["wlanTrkPhaseLen"] = m_Variables["DsssTrkPhaseLen"].Value;

				if (m_aborted != true)
				{
					m_noError = BebopInterface.setParameterData(m_parameterDataDSSS);
					m_noError = BebopInterface.init();
				}
            }
        }

        /// <summary>
        /// Chooses the same mediator and measurement as Setup, but does nothing when BebopInterface
        /// is null. Initialize and PrepareResources call it after the tables have been rebuilt.
        /// </summary>
        protected void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM)    // OFDM
                {
                    BebopInterface.setMediator("OFDM");
                    BebopInterface.setMeasurement("EVM");
                }
                else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N)    // OFDM11n
                {
                    BebopInterface.setMediator("OFDM11n");
                    BebopInterface.setMeasurement("EVM");
                }
                else
                {
                    BebopInterface.setMediator("WLAN");
                    BebopInterface.setMeasurement("EVM");
                }

            }
        }

        /// <summary>
        /// Empties the three parameter tables and the result table. m_parameterDataLastlook and
        /// m_Variables are left untouched.
        /// </summary>
        protected void ClearBebopInterface()
        {
            m_parameterData.Clear();
            m_parameterDataN.Clear();
            m_parameterDataDSSS.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// Wraps the preallocated equalization segment in a new ManagedVector and adds it to the
        /// given table; in OFDM mode ExecuteTask later reads this entry's Data. The table must not
        /// already hold the key, because Hashtable.Add throws on duplicates.
        /// </summary>
        protected void ConstructOutputDataEVM(Hashtable outputData)
        {
            Bebop.ManagedVector managedVector = new Bebop.ManagedVector();
            managedVector.Data = m_equalizationFreqResponseV;
            // Resetting the logical length to zero on every rebuild means no data from a previous
            // run is presented before Bebop writes new data.
            m_equalizationFreqResponseV.Resize(0);
            outputData.Add("ofdmEqualizationFrequencyResponseVector", managedVector);

        }

        /// <summary>
        /// Restores the OFDM and DSSS settings and every ofdm and wlan scalar result. The 11n
        /// settings, the mode, AcquisitionPoints, InputData and the trace entries keep their
        /// current values.
        /// </summary>
        protected void ResetBebopTracesAndScalarResults()
        {
            float[] emptyFloatArray = new float[1];

            // configurable ones:
            m_Variables["ofdmDataModAuto"].Value = true;
            m_Variables["ofdmDataModFmtIn"].Value = DataModFmt.BPSK;
            m_Variables["ofdmDoBurstSearching"].Value = false;
            m_Variables["ofdmEqTraining"].Value = EqTraininType.CHAN_EST;
            m_Variables["ofdmGuardIntervalLength"].Value = (float)0.25;
            m_Variables["ofdmMaximumResultLength"].Value = MAX_SYMBOL_LENGTH;
            m_Variables["ofdmMeasInt"].Value = MAX_SYMBOL_LENGTH;
            m_Variables["ofdmMeasOffset"].Value = 0;
            m_Variables["ofdmMirrorFreq"].Value = false;
            m_Variables["ofdmResultLengthAuto"].Value = true;
            m_Variables["ofdmResultLengthIn"].Value = MAX_SYMBOL_LENGTH;
            m_Variables["ofdmSamplingFrequency"].Value = (float)40E6;
            m_Variables["ofdmStd"].Value = OFDMStd.STD_11A;
            // The reset value is 1, while ConstructVariables and the last-look seed use 2.
            m_Variables["ofdmSubcarrierIndex"].Value = 1;
            m_Variables["ofdmSubcarrierSelect"].Value = SubCarSelType.ALL;
            m_Variables["ofdmSubcarrierSpacing"].Value = (float)312.5E3;
            m_Variables["ofdmSymbolTimeAdjust"].Value = -3.125;
            m_Variables["ofdmSyncType"].Value = SyncType.SHORT;
            m_Variables["ofdmTrkAmp"].Value = false;
            m_Variables["ofdmTrkPhase"].Value = true;
            m_Variables["ofdmTrkTiming"].Value = false;
            m_Variables["ofdmUndoEq"].Value = false;


            // DSSS
            m_Variables["DsssChipRate"].Value = (float)11E6;
            m_Variables["DsssClockAdjust"].Value = 0;
            m_Variables["DsssDataModAuto"].Value = true;
            m_Variables["DsssDataModFmtIn"].Value = DSSSDataModFormat.BAKER1;
            m_Variables["DsssDescramble"].Value = DescrType.ON;
            m_Variables["DsssEqFilter"].Value = false;
            m_Variables["DsssEqFiltLen"].Value = 21;
            m_Variables["DsssEqFiltAlpha"].Value = (float)0.22;
            m_Variables["DsssMeasFilter"].Value = MeasFilterType.NONE;
            m_Variables["DsssMeasInterval"].Value = 2794;
            m_Variables["DsssMeasOffset"].Value = 22;
            m_Variables["DsssMirrorFreq"].Value = false;
            m_Variables["DsssRefFilter"].Value = RefFilterType.RECTANGLE;
            m_Variables["DsssResultLengthAuto"].Value = true;
            m_Variables["DsssResLenIn"].Value = (int)(8.0 * 352.0);
            m_Variables["DsssResLenMax"].Value = (int)(8.0 * 352.0);
            m_Variables["DsssSmpFreq"].Value = (float)44E6;
            m_Variables["DsssTrkPhase"].Value = false;
            m_Variables["DsssTrkPhaseLen"].Value = 221;
            //outputs
            m_Variables["ofdmBurstSearchStart"].Value = 0.0;
            m_Variables["ofdmBurstSearchEnd"].Value = 0.0;
            m_Variables["ofdmCodingRateNum"].Value = 0.0;
            m_Variables["ofdmCodingRateDen"].Value = 0.0;
            m_Variables["ofdmCpeRMS"].Value = 0.0;
            m_Variables["ofdmInputDataIndex"].Value = 0.0;
            m_Variables["ofdmIQGainImb"].Value = 0.0;
            m_Variables["ofdmIQOffset"].Value = 0.0;
            m_Variables["ofdmIQQuadErr"].Value = 0.0;
            m_Variables["ofdmLongSyncRMSEvm"].Value = 0.0;
            // The reset value is BPSK, while ConstructVariables registers QAM64 as this result's
            // starting value.
            m_Variables["ofdmModulationFormat"].Value = DataModFmt.BPSK;
            m_Variables["ofdmPeakEVM"].Value = 0.0;
            m_Variables["ofdmPeakEVMIndex"].Value = 0.0;
            m_Variables["ofdmAnalysisResultLength"].Value = 0.0;
            m_Variables["ofdmRMSEVM"].Value = 0.0;
            m_Variables["ofdmPilotRMSEvm"].Value = 0.0;
            m_Variables["ofdmRMSFrequencyErrorInHz"].Value = 0.0;
            m_Variables["ofdmSignalSymbolBurstLength"].Value = 0.0;
            m_Variables["ofdmSymbolClockError"].Value = 0.0;
            m_Variables["ofdmSyncCorrelationFactor"].Value = 0.0;
            m_Variables["ofdmSyncStabOffsetTime"].Value = 0.0;
            m_Variables["ofdmSyncStabSampTime"].Value = 0.0;
            m_Variables["wlanFreqErr"].Value = 0.0;
            m_Variables["wlanSymClkErr"].Value = 0.0;
            m_Variables["wlanEvmPk"].Value = 0.0;
            m_Variables["wlanEvmPkIndex"].Value = 0.0;
            m_Variables["wlanEvmRms"].Value = 0.0;
            m_Variables["wlanIqOffset"].Value = 0.0;
            m_Variables["wlanIqGainImb"].Value = 0.0;
            m_Variables["wlanIqQuadErr"].Value = 0.0;
            m_Variables["wlan802112007EvmPk"].Value = 0.0;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Compares the current settings with the last-look snapshot and returns true at the first
        /// difference, or false when every compared key matches. For example, changing
        /// ofdmMeasOffset from 0 to 5 returns true before the later keys are read. OFDM mode uses
        /// the ofdm keys; every other mode, OFDM11N included, uses the Dsss keys.
        /// </summary>
        private bool IsInitNeeded() 
        {
            // increase performance when checking
            if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM)    //OFDM
            {
                    if ((bool)m_Variables["ofdmDataModAuto"].Value != (bool)m_parameterDataLastlook["ofdmDataModAuto"]) return true;
                    if ((int)m_Variables["ofdmDataModFmtIn"].Value != (int)m_parameterDataLastlook["ofdmDataModFmtIn"]) return true;
                    if ((bool)m_Variables["ofdmDoBurstSearching"].Value != (bool)m_parameterDataLastlook["ofdmDoBurstSearching"]) return true;
                    if ((int)m_Variables["ofdmEqTraining"].Value != (int)m_parameterDataLastlook["ofdmEqTraining"]) return true;
                    if ((double)m_Variables["ofdmGuardIntervalLength"].Value != (double)m_parameterDataLastlook["ofdmGuardIntervalLength"]) return true;
                    if ((int)m_Variables["ofdmMaximumResultLength"].Value != (int)m_parameterDataLastlook["ofdmMaximumResultLength"]) return true;
                    if ((int)m_Variables["ofdmMeasInt"].Value != (int)m_parameterDataLastlook["ofdmMeasInt"]) return true;
                    if ((int)m_Variables["ofdmMeasOffset"].Value != (int)m_parameterDataLastlook["ofdmMeasOffset"]) return true;
                    if ((bool)m_Variables["ofdmMirrorFreq"].Value != (bool)m_parameterDataLastlook["ofdmMirrorFreq"]) return true;
                    if ((bool)m_Variables["ofdmResultLengthAuto"].Value != (bool)m_parameterDataLastlook["ofdmResultLengthAuto"]) return true;
                    if ((int)m_Variables["ofdmResultLengthIn"].Value != (int)m_parameterDataLastlook["ofdmResultLengthIn"]) return true;
                    if ((double)m_Variables["ofdmSamplingFrequency"].Value != (double)m_parameterDataLastlook["ofdmSamplingFrequency"]) return true;
                    if ((int)m_Variables["ofdmStd"].Value != (int)m_parameterDataLastlook["ofdmStd"]) return true;
                    if ((int)m_Variables["ofdmSubcarrierIndex"].Value != (int)m_parameterDataLastlook["ofdmSubcarrierIndex"]) return true;
                    if ((int)m_Variables["ofdmSubcarrierSelect"].Value != (int)m_parameterDataLastlook["ofdmSubcarrierSelect"]) return true;
                    if ((double)m_Variables["ofdmSymbolTimeAdjust"].Value != (double)m_parameterDataLastlook["ofdmSymbolTimeAdjust"]) return true;
                    if ((int)m_Variables["ofdmSyncType"].Value != (int)m_parameterDataLastlook["ofdmSyncType"]) return true;
                    // AcquisitionPoints is compared in both branches, so a change in capture
                    // length alone makes this return true.
                    if ((int)m_Variables["AcquisitionPoints"].Value != (int)m_parameterDataLastlook["AcquisitionPoints"]) return true;
                    if ((bool)m_Variables["ofdmTrkAmp"].Value != (bool)m_parameterDataLastlook["ofdmTrkAmp"]) return true;
                    if ((bool)m_Variables["ofdmTrkPhase"].Value != (bool)m_parameterDataLastlook["ofdmTrkPhase"]) return true;
                    if ((bool)m_Variables["ofdmTrkTiming"].Value != (bool)m_parameterDataLastlook["ofdmTrkTiming"]) return true;
                    if ((bool)m_Variables["ofdmUndoEq"].Value != (bool)m_parameterDataLastlook["ofdmUndoEq"]) return true;
                
                }
                else  //DSSS
                {
                    if ((double)m_Variables["DsssChipRate"].Value != (double)m_parameterDataLastlook["DsssChipRate"]) return true;
                    if ((double)m_Variables["DsssClockAdjust"].Value != (double)m_parameterDataLastlook["DsssClockAdjust"]) return true;
                    if ((bool)m_Variables["DsssDataModAuto"].Value != (bool)m_parameterDataLastlook["DsssDataModAuto"]) return true;
                    if ((int)m_Variables["DsssDataModFmtIn"].Value != (int)m_parameterDataLastlook["DsssDataModFmtIn"]) return true;
                    if ((int)m_Variables["DsssDescramble"].Value != (int)m_parameterDataLastlook["DsssDescramble"]) return true;
                    if ((bool)m_Variables["DsssEqFilter"].Value != (bool)m_parameterDataLastlook["DsssEqFilter"]) return true;
                    if ((double)m_Variables["DsssEqFiltAlpha"].Value != (double)m_parameterDataLastlook["DsssEqFiltAlpha"]) return true;
                    if ((int)m_Variables["DsssEqFiltLen"].Value != (int)m_parameterDataLastlook["DsssEqFiltLen"]) return true;
                    if (!DSSSMeasFilter.Equals((string)m_parameterDataLastlook["DsssMeasFilter"])) return true;
                    if ((int)m_Variables["DsssMeasInterval"].Value != (int)m_parameterDataLastlook["DsssMeasInterval"]) return true;
                    if ((int)m_Variables["DsssMeasOffset"].Value != (int)m_parameterDataLastlook["DsssMeasOffset"]) return true;
                    if ((bool)m_Variables["DsssMirrorFreq"].Value != (bool)m_parameterDataLastlook["DsssMirrorFreq"]) return true;
                    if (!DSSSRefFilter.Equals((string)m_parameterDataLastlook["DsssRefFilter"])) return true;
                    if ((bool)m_Variables["DsssResultLengthAuto"].Value != (bool)m_parameterDataLastlook["DsssResultLengthAuto"]) return true;
                    if ((int)m_Variables["DsssResLenIn"].Value != (int)m_parameterDataLastlook["DsssResLenIn"]) return true;
                    if ((int)m_Variables["DsssResLenMax"].Value != (int)m_parameterDataLastlook["DsssResLenMax"]) return true;
                    if ((int)m_Variables["AcquisitionPoints"].Value != (int)m_parameterDataLastlook["AcquisitionPoints"]) return true;
                    if ((double)m_Variables["DsssSmpFreq"].Value != (double)m_parameterDataLastlook["DsssSmpFreq"]) return true;
                    if ((bool)m_Variables["DsssTrkPhase"].Value != (bool)m_parameterDataLastlook["DsssTrkPhase"]) return true;
                    if ((int)m_Variables["DsssTrkPhaseLen"].Value != (int)m_parameterDataLastlook["DsssTrkPhaseLen"]) return true;
                }
                
            return false;
        }

        /// <summary>
        /// Copies the current OFDM settings and AcquisitionPoints into the snapshot through the
        /// typed property getters. Both branches write the same 23 keys, so the DSSS and 11n
        /// last-look entries keep their seeded values.
        /// </summary>
        private void UpdateLastlook() 
        {
            // sync the data
            if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM)    //OFDM
            {
                m_parameterDataLastlook["ofdmDataModAuto"] = DataModeAuto;
                m_parameterDataLastlook["ofdmDataModFmtIn"] = DataModeFmtIn;
                m_parameterDataLastlook["ofdmDoBurstSearching"] = DoBurstSearching;
                m_parameterDataLastlook["ofdmEqTraining"] = EqTraining;
                m_parameterDataLastlook["ofdmGuardIntervalLength"] = GuardIntervalLength;
                m_parameterDataLastlook["ofdmMaximumResultLength"] = MaximumResultLength;
                m_parameterDataLastlook["ofdmMeasInt"] = MeasInterval;
                m_parameterDataLastlook["ofdmMeasOffset"] = MeasOffset;
                m_parameterDataLastlook["ofdmMirrorFreq"] = MirrorFreq;
                m_parameterDataLastlook["ofdmResultLengthAuto"] = ResultLengthAuto;
                m_parameterDataLastlook["ofdmResultLengthIn"] = ResLenIn;
                m_parameterDataLastlook["ofdmSamplingFrequency"] = SampleFreq;
                m_parameterDataLastlook["ofdmStd"] = OFDMStandard;
                m_parameterDataLastlook["ofdmSubcarrierIndex"] = SubcarrierIndex;
                m_parameterDataLastlook["ofdmSubcarrierSelect"] = SubcarrierSel;
                m_parameterDataLastlook["ofdmSubcarrierSpacing"] = SubcarrierSpacing;
                m_parameterDataLastlook["ofdmSymbolTimeAdjust"] = SymTimeAdj;
                m_parameterDataLastlook["ofdmSyncType"] = SyncTyp;
                m_parameterDataLastlook["ofdmTrkAmp"] = TrkAmp;
                m_parameterDataLastlook["ofdmTrkPhase"] = TrkPhase;
                m_parameterDataLastlook["ofdmTrkTiming"] = TrkTiming;
                m_parameterDataLastlook["ofdmUndoEq"] = UndoEq;
                m_parameterDataLastlook["AcquisitionPoints"] = AcquisitionPoints;

            }
            else //DSSS
            {
                m_parameterDataLastlook["ofdmDataModAuto"] = DataModeAuto;
                m_parameterDataLastlook["ofdmDataModFmtIn"] = DataModeFmtIn;
                m_parameterDataLastlook["ofdmDoBurstSearching"] = DoBurstSearching;
                m_parameterDataLastlook["ofdmEqTraining"] = EqTraining;
                m_parameterDataLastlook["ofdmGuardIntervalLength"] = GuardIntervalLength;
                m_parameterDataLastlook["ofdmMaximumResultLength"] = MaximumResultLength;
                m_parameterDataLastlook["ofdmMeasInt"] = MeasInterval;
                m_parameterDataLastlook["ofdmMeasOffset"] = MeasOffset;
                m_parameterDataLastlook["ofdmMirrorFreq"] = MirrorFreq;
                m_parameterDataLastlook["ofdmResultLengthAuto"] = ResultLengthAuto;
                m_parameterDataLastlook["ofdmResultLengthIn"] = ResLenIn;
                m_parameterDataLastlook["ofdmSamplingFrequency"] = SampleFreq;
                m_parameterDataLastlook["ofdmStd"] = OFDMStandard;
                m_parameterDataLastlook["ofdmSubcarrierIndex"] = SubcarrierIndex;
                m_parameterDataLastlook["ofdmSubcarrierSelect"] = SubcarrierSel;
                m_parameterDataLastlook["ofdmSubcarrierSpacing"] = SubcarrierSpacing;
                m_parameterDataLastlook["ofdmSymbolTimeAdjust"] = SymTimeAdj;
                m_parameterDataLastlook["ofdmSyncType"] = SyncTyp;
                m_parameterDataLastlook["ofdmTrkAmp"] = TrkAmp;
                m_parameterDataLastlook["ofdmTrkPhase"] = TrkPhase;
                m_parameterDataLastlook["ofdmTrkTiming"] = TrkTiming;
                m_parameterDataLastlook["ofdmUndoEq"] = UndoEq;
                m_parameterDataLastlook["AcquisitionPoints"] = AcquisitionPoints;
            }
            return;
        }


        /// <summary>
        /// Points the reused vector at the InputData array and sets its length to twice
        /// AcquisitionPoints, e.g. 4096 points gives 8192. It then sends the vector under the
        /// mode's input key. The vector fields are updated even when an abort is pending; only the
        /// Bebop calls are skipped.
        /// </summary>
        private void SetInputData()
        {
            // Read input vector
            m_inputVector.Data = m_Variables["InputData"].Value;
            m_inputVector.Type = "Complex";
            // The length comes from AcquisitionPoints, not from the InputData array, so the two
            // must be kept consistent by the caller.
            m_inputVector.Length = ((int)m_Variables["AcquisitionPoints"].Value) * 2;

            object value = m_inputVector;

            if (m_aborted != true)
            {
                if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM)    //OFDM
                {
                    // Ok, set the data:
                    m_noError = BebopInterface.setInputData("ofdmVariableSampledV", value);
                }
                else if ((ModeName)m_Variables["WlanBebopModeName"].Value == ModeName.OFDM11N)    //OFDM11n
                {
                    // 11n sends the samples under the lower-case "variableSampledV" key and then a
                    // burst-length hint.
                    this.m_noError = this.BebopInterface.setInputData("variableSampledV", value);

                    // Pass the Burst length directly into Bebop as hint       
                    int acquisitionPoints = (int)m_Variables["AcquisitionPoints"].Value;
                    // The hint is the acquisition point count converted to a boxed double.
                    double BurstLength = acquisitionPoints;
                    m_noError = BebopInterface.setInputData("fofdmBurstPts", BurstLength);
                    

                }
                else //DSSS
                {
                    m_noError = BebopInterface.setInputData("variableSampledV", value);                    
                }
            }
        }

        /* Convert user's (SCPI) selection of modulation format into Bebop
        * For OFDM (11a/b) there is a SCPI sub command called "DATA:FORMat", its syntax is
        * "DATA:FORMat auto|BPSK|QPSK|QAM16|QAM64|QAM256|QAM1024". This auto option is optional.
        * Additionally, in SCPI there is another sub command called "INPut:BURSt:FORMat"
        * Its syntax is "INPut:BURSt:FORMat BPSK|QPSK|QAM16|QAM64|QAM256|QAM1024"
        * which is mendatory at anytime.
        * For OFDM11n, SCPI sub command is FOFDM:DATA:MODulation:FORMat:SELect
        * Its syntax is FOFDM:DATA:MODulation:FORMat:SELect auto|manual
         */

        // isN is true only if 11n mode (ie. case OPER_WLAN_11N:)
        // Otherwise (ie. case OPER_WLAN:) isN = false
        private int GetModFmtInBebop( bool isN )
        {
            // Starts at 0, which is what the 11n branch returns for a format with no matching
            // case, such as QAM1024.
            int bebopValueModFmt = 0;

            // 11a/g mapping: QPSK gives 1, QAM16 gives 2, QAM64 gives 3, and everything else, BPSK
            // included, falls to the default of 1. The only call in this class passes true, so
            // this branch is not reached from ApplyBebopInputs.
            if( isN !=  true )    // Modulation format in 11ag
            {
                ModAccuracyBebopHandler.DataModFmt value = (ModAccuracyBebopHandler.DataModFmt)( m_Variables[ "ofdmDataModFmtIn" ].Value );

                switch( value )   // the values of value are from Common.cs
                {
                    case ModAccuracyBebopHandler.DataModFmt.QPSK:
                        bebopValueModFmt = 1;
                        break;

                    case ModAccuracyBebopHandler.DataModFmt.QAM16:
                        bebopValueModFmt = 2;
                        break;

                    case ModAccuracyBebopHandler.DataModFmt.QAM64:
                        bebopValueModFmt = 3;
                        break;

                    default:
                        bebopValueModFmt = 1;
                        break;
                }
                return bebopValueModFmt;

            }
            else    // Modulation format in 11n
            {
                ModAccuracyBebopHandler.DataModFmt value = (ModAccuracyBebopHandler.DataModFmt)( m_Variables[ "fofdmDataModFmt" ].Value );

                // 11n codes match the DataModFmt ordinals for BPSK through QAM256, e.g. QAM256
                // gives 4.
                switch( value )   // the values are from Common.cs: See type DataFormat
                {
                    case DataModFmt.BPSK:
                        bebopValueModFmt = 0;
                        break;

                    case ModAccuracyBebopHandler.DataModFmt.QPSK:
                        bebopValueModFmt = 1;
                        break;

                    case ModAccuracyBebopHandler.DataModFmt.QAM16:
                        bebopValueModFmt = 2;
                        break;

                    case ModAccuracyBebopHandler.DataModFmt.QAM64:
                        bebopValueModFmt = 3;
                        break;

                    case ModAccuracyBebopHandler.DataModFmt.QAM256:
                        bebopValueModFmt = 4;
                        break;
                }
                return bebopValueModFmt;
            }
        }

        // NEVER be called
        // 11n wlan burst type
        private int GetBurstInfoSel()
        {
            // always use SPECIFIC type for 11n
            return 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Result of whichever Bebop call last assigned m_noError, not a summary of the whole run.
        /// </summary>
        [Category("DataValid")]
        public bool BebopNoError
        {
            get{ return m_noError; }
        }

        /// <summary>
        /// The setter stores the array reference; SetInputData hands it to Bebop on the next run,
        /// and ReleaseResources replaces it with a one-element array.
        /// </summary>
        [Category("Bebop CWlan Handler Parameters")]
        public float[] InputData
        {
            get { return ((float[])m_Variables["InputData"].Value); }
            set { m_Variables["InputData"].Value = value; }
        }

        /// <summary>
        /// Sets the input vector length (twice this value) and the 11n burst-length hint, and is
        /// compared by IsInitNeeded; the getter expects a boxed int.
        /// </summary>
        [Category("Bebop CWlan Handler Parameters")]
        public int AcquisitionPoints
        {
            get { return ((int)m_Variables["AcquisitionPoints"].Value); }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// Returns the error value of the bebop plugin. 
        /// 0: The algorithm carried out successfully.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Results")]
        public int Error
        {
            // Raw code from reportError after the most recent go, assigned whether or not that run
            // was then aborted.
            get { return m_error; }
        }

        #region ModAcc Parameters

		#region OFDM
        /// <summary>
        /// The OFDM setting properties read and write m_Variables entries directly; a new value
        /// reaches Bebop only at the next ApplyBebopInputs, which happens during Execute.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool DataModeAuto
        {
            get { return ((bool)m_Variables["ofdmDataModAuto"].Value); }
            set { m_Variables["ofdmDataModAuto"].Value = value; }
        }

        /// <summary>
        /// The setter stores a boxed int in place of the enum. Code that casts the value back to
        /// DataModFmt still works, because the runtime allows unboxing between an enum and its
        /// underlying int type.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DataModeFmtIn
        {
            get { return ((int)m_Variables["ofdmDataModFmtIn"].Value); }
            set { m_Variables["ofdmDataModFmtIn"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool DoBurstSearching
        {
            get { return ((bool)m_Variables["ofdmDoBurstSearching"].Value); }
            set { m_Variables["ofdmDoBurstSearching"].Value = value; }
        }        

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int EqTraining
        {
            get { return ((int)m_Variables["ofdmEqTraining"].Value); }
            set { m_Variables["ofdmEqTraining"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double GuardIntervalLength
        {
            get { return ((double)m_Variables["ofdmGuardIntervalLength"].Value); }
            set { m_Variables["ofdmGuardIntervalLength"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int MaximumResultLength
        {
            get { return ((int)m_Variables["ofdmMaximumResultLength"].Value); }
            set { m_Variables["ofdmMaximumResultLength"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int MeasInterval
        {
            get { return ((int)m_Variables["ofdmMeasInt"].Value); }
            set { m_Variables["ofdmMeasInt"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int MeasOffset
        {
            get { return ((int)m_Variables["ofdmMeasOffset"].Value); }
            set { m_Variables["ofdmMeasOffset"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool MirrorFreq
        {
            get { return ((bool)m_Variables["ofdmMirrorFreq"].Value); }
            set { m_Variables["ofdmMirrorFreq"].Value = value; }
        }
        
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool ResultLengthAuto
        {
            get { return ((bool)m_Variables["ofdmResultLengthAuto"].Value); }
            set { m_Variables["ofdmResultLengthAuto"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int ResLenIn
        {
            get { return ((int)m_Variables["ofdmResultLengthIn"].Value); }
            set { m_Variables["ofdmResultLengthIn"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double SampleFreq
        {
            get { return ((double)m_Variables["ofdmSamplingFrequency"].Value); }
            set { m_Variables["ofdmSamplingFrequency"].Value = value; }
        }

        /// <summary>
        /// Holds an OFDMStd ordinal as an int, e.g. 1 for STD_HIPERLAN2; the value is sent to Bebop
        /// unchanged.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int OFDMStandard
        {
            get { return ((int)m_Variables["ofdmStd"].Value); }
            set { m_Variables["ofdmStd"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int SubcarrierIndex
        {
            get { return ((int)m_Variables["ofdmSubcarrierIndex"].Value); }
            set { m_Variables["ofdmSubcarrierIndex"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int SubcarrierSel
        {
            get { return ((int)m_Variables["ofdmSubcarrierSelect"].Value); }
            set { m_Variables["ofdmSubcarrierSelect"].Value = value; }
        }             
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double SubcarrierSpacing
        {
            get { return ((double)m_Variables["ofdmSubcarrierSpacing"].Value); }
            set { m_Variables["ofdmSubcarrierSpacing"].Value = value; }
        }

        /// <summary>
        /// ApplyBebopInputs reads this property and narrows the result to float for
        /// "ofdmSymbolTimeAdjust", so a value written here is what OFDM mode sends.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double SymTimeAdj
        {
            get { return ((double)m_Variables["ofdmSymbolTimeAdjust"].Value); }
            set { m_Variables["ofdmSymbolTimeAdjust"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int SyncTyp
        {
            get { return ((int)m_Variables["ofdmSyncType"].Value); }
            set { m_Variables["ofdmSyncType"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool TrkAmp
        {
            get { return ((bool)m_Variables["ofdmTrkAmp"].Value); }
            set { m_Variables["ofdmTrkAmp"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool TrkPhase
        {
            get { return ((bool)m_Variables["ofdmTrkPhase"].Value); }
            set { m_Variables["ofdmTrkPhase"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool TrkTiming
        {
            get { return ((bool)m_Variables["ofdmTrkTiming"].Value); }
            set { m_Variables["ofdmTrkTiming"].Value = value; }
        } 
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool UndoEq
        {
            get { return ((bool)m_Variables["ofdmUndoEq"].Value); }
            set { m_Variables["ofdmUndoEq"].Value = value; }
        }
        #endregion

        #region WLAN 11n
        /// <summary>
        /// The only 11n setting exposed as a property; it is sent unchanged as "ofdm11nFFTLen" in
        /// OFDM11N mode.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int FFTLength
        {
            get { return ((int)m_Variables["ofdm11nFFTLen"].Value); }
            set { m_Variables["ofdm11nFFTLen"].Value = value; }
        }
        #endregion
        #region DSSS
        /// <summary>
        /// DSSS setting properties. Values written here take effect at the next ApplyBebopInputs,
        /// where they are renamed to Bebop's keys and, for the float-typed ones, narrowed to float.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double DSSSChipRate
        {
            get { return ((double)m_Variables["DsssChipRate"].Value); }
            set { m_Variables["DsssChipRate"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double DSSSClockAdjust
        {
            get { return ((double)m_Variables["DsssClockAdjust"].Value); }
            set { m_Variables["DsssClockAdjust"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool DSSSDataModAuto
        {
            get { return ((bool)m_Variables["DsssDataModAuto"].Value); }
            set { m_Variables["DsssDataModAuto"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSDataModFmtIn
        {
            get { return ((int)m_Variables["DsssDataModFmtIn"].Value); }
            set { m_Variables["DsssDataModFmtIn"].Value = value; }
        }

        /// <summary>
        /// Holds a DescrType ordinal as an int, e.g. 3 for ON, and is sent as "wlanDescr".
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSDescramble
        {
            get { return ((int)m_Variables["DsssDescramble"].Value); }
            set { m_Variables["DsssDescramble"].Value = value; }
        }

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool DSSSEqFilt
        {
            get { return ((bool)m_Variables["DsssEqFilter"].Value); }
            set { m_Variables["DsssEqFilter"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSEqFiltLen
        {
            get { return ((int)m_Variables["DsssEqFiltLen"].Value); }
            set { m_Variables["DsssEqFiltLen"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double DSSSEqFiltAlpha
        {
            get { return ((double)m_Variables["DsssEqFiltAlpha"].Value); }
            set { m_Variables["DsssEqFiltAlpha"].Value = value; }
        }
        
        /// <summary>
        /// Holds a MeasFilterType ordinal; ApplyBebopInputs turns 0 into "NONE" and any other value
        /// into "ROOT_RAISED_COSINE".
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSMeasFilter
        {
            get { return ((int)m_Variables["DsssMeasFilter"].Value); }
            set { m_Variables["DsssMeasFilter"].Value = value; }
        }       

        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSMeasInterval
        {
            get { return ((int)m_Variables["DsssMeasInterval"].Value); }
            set { m_Variables["DsssMeasInterval"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSMeasOffset
        {
            get { return ((int)m_Variables["DsssMeasOffset"].Value); }
            set { m_Variables["DsssMeasOffset"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool DSSSMirrorFreq
        {
            get { return ((bool)m_Variables["DsssMirrorFreq"].Value); }
            set { m_Variables["DsssMirrorFreq"].Value = value; }
        }
        /// <summary>
        /// Holds a RefFilterType ordinal: 0 becomes "GAUSSIAN", 1 becomes "RECT", and any other
        /// value becomes "ROOT_RAISED_COSINE".
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSRefFilter
        {
            get { return ((int)m_Variables["DsssRefFilter"].Value); }
            set { m_Variables["DsssRefFilter"].Value = value; }
        }
        /// <summary>
        /// Sent as "wlanResLen" together with "wlanResLenAuto" and "wlanResLenMax"; both default to
        /// 2816.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSResLenIn
        {
            get { return ((int)m_Variables["DsssResLenIn"].Value); }
            set { m_Variables["DsssResLenIn"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool DSSSResultLengthAuto
        {
            get { return ((bool)m_Variables["DsssResultLengthAuto"].Value); }
            set { m_Variables["DsssResultLengthAuto"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSResLenMax
        {
            get { return ((int)m_Variables["DsssResLenMax"].Value); }
            set { m_Variables["DsssResLenMax"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public double DSSSSmpFreq
        {
            get { return ((double)m_Variables["DsssSmpFreq"].Value); }
            set { m_Variables["DsssSmpFreq"].Value = value; }
        }
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public bool DSSSTrkPhase
        {
            get { return ((bool)m_Variables["DsssTrkPhase"].Value); }
            set { m_Variables["DsssTrkPhase"].Value = value; }
        }
        /// <summary>
        /// Sent unchanged as "wlanTrkPhaseLen"; the default is 221.
        /// </summary>
        [Category("Bebop CWlan ModAccuracy Handler Settings")]
        public int DSSSTrkPhaseLen
        {
            get { return ((int)m_Variables["DsssTrkPhaseLen"].Value); }
            set { m_Variables["DsssTrkPhaseLen"].Value = value; }
        }
        #endregion

        #endregion ModAcc Parameters

        #region ModAcc Traces

        #endregion ModAcc Traces
        #endregion Properties
	}
}
