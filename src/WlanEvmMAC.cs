/*
 * Defines a WLAN modulation-accuracy (EVM) measurement that registers a large set of named
 * measurement variables, reserves result buffers, configures IQ acquisition and trigger delay for
 * each radio standard, and passes setup, execution and abort on to a WlanModAccuracyBebopHandler.
 * Initialize creates the handler if needed, attaches the array-manager observer, initializes the
 * handler and pushes parameters to it. The Enabled setter, Setup and Execute all take m_lock.
 * Setup runs SetupTask, which writes handler and measurement variables before calling
 * m_bebop.Setup(). Execute signals the worker thread, whose ExecuteTask either acquires from the
 * inputs or runs on the capture buffer, while m_Aborted short-circuits each stage.
 */
using System;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.CaptureBufferEnums;
using Agilent.SA.Utils;
using Agilent.Common.MemoryManager;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Linq;


namespace Agilent.SA.MAC
{
    /// <summary>This class is the Wlan Evm MAC.</summary>
    public partial class WlanEvmMac : MacIQMeasBase
    {
        #region Constants
        public const int MAX_NUM_OF_SAMPLES = 4000001;      // maximum number of IQ samples to be captured

        //  these constant are used to report bebop error
        public const int INVALID_RESULT_INTVALUE = -999;        // 11n scaler reults result table error indication, don't change
        public const double INVALID_RESULT_VALUE = -999;        // 11n result burst parameter error, don't change
        public const float INVALID_RESULT_FVALUE = -999;        // this one is used in GetSubErrorArray, get different type variable
        public const double INVALID_FREQ_VALUE = -9.99e+9;      // this one is used in GetSubErrorArray, get different type variable
        public const float VOLTS_SQ_TO_0DBM_FOR_50OHM = 10;          // 0 dBm equals 0.00001 volts-sq for 50 ohms

        public const int SCALER_RESULTS_TALBE_LEN = 38;     //Scaler result table length
        public const int USERINFO_ELEMENT_COUNT = 20;       // Ofdm11ac user info array length
        public const int USERINFO_ELEMENT_COUNT_AC = 6;     // Ofdm11ac user info array length

        #endregion
        #region Fields
        /// <summary>
        /// Serializes the Enabled setter's resource preparation and release, SetupTask, and the
        /// signalling of the execute thread.
        /// </summary>
        object m_lock = new object();
        /// <summary>
        /// Set at the end of Dispose and checked at its start, so a second Dispose call does
        /// nothing.
        /// </summary>
        bool m_disposed = false;
        protected int m_acquisitionPoints;
        /// <summary>
        /// Sets the size of both raw IQ segments; DoOnAllocateArraySegments reserves two floats per
        /// point, so the capacity is 2 * m_maxIQPoints.
        /// </summary>
        protected int m_maxIQPoints = IoUtils.MaxIQPoints;
        /// <summary>
        /// Starts at 60, which matches the default of the "ofdmMaximumResultLength" and
        /// "ofdmResultLengthIn" variables.
        /// </summary>
        protected int m_acturalResultLen = 60;
        protected int m_acturalResultLenSeg2 = 60;
        protected double m_sampleRate = 1.0;

        protected bool m_bebopSuccess; // bebop return measurement result status
        protected bool m_ScalerBebopSuccess; // bebop return Modulation Scaler measurement result status

        // variables for ModAccuracy handler
        protected int m_errorId;
        /// <summary>
        /// Created only once, in Initialize through CreateConcreteBebopHandler. Setup, Abort and
        /// the Enabled setter forward to it, and Dispose disables it, disposes it and sets it to
        /// null.
        /// </summary>
        protected WlanModAccuracyBebopHandler m_bebop;
        /// <summary>
        /// Created in the constructor and readonly, so every instance keeps one error table for its
        /// whole lifetime.
        /// </summary>
        private readonly WlanMacErrorTable m_macErrorTable;
        /// <summary>
        /// The constructor creates m_stopWatch and assigns m_fileName only when this flag is true;
        /// otherwise both stay null.
        /// </summary>
        private bool m_profiling = false;
        System.Diagnostics.Stopwatch m_stopWatch;
        string m_fileName;

        int m_caputreCounter = 0;      // how many times did we capture IQ data
        protected bool m_newAcq = true;
        /// <summary>
        /// SetupTask copies this flag into the "DoBurstSearching" variable on every setup.
        /// </summary>
        bool m_BurstSearchOnOff = false;
        /// <summary>
        /// SetupTask copies this flag into the "EvmNoiseCorrection" variable on every setup.
        /// </summary>
        bool m_EvmNoiseCorrection = false;
        protected int m_burstNumberInOneAcq;
        protected int m_burstNumberInOnAcqSegm2;
        bool m_RadioStdAuto;
        protected bool m_isBurstInvalid;   // valid or invalid bursts are detected
        private double fx_center;
        /// <summary>
        /// Starts at the -999 sentinel INVALID_RESULT_VALUE, which marks that no time offset has
        /// been obtained yet.
        /// </summary>
        double _bebopTimeOffset = INVALID_RESULT_VALUE;
        /// <summary>
        /// SetupTask recomputes this only when the trigger source is not free run; otherwise it
        /// keeps its last value.
        /// </summary>
        protected double _specialDelay;    // the special delay for bebop for different modes
        private double m_BurstLength = INVALID_RESULT_VALUE;
        private bool m_FirstRunBebop = false;
        private int m_SumBurstNumber;

        /// <summary>
        /// Starts as a two-element segment so it is non-null before allocation.
        /// DoOnAllocateArraySegments later reserves 2 * m_maxIQPoints floats for it, and
        /// ConstructVariables registers it as "IqRawDataVr".
        /// </summary>
        protected readonly ArraySegmentEx<float> m_iqRawDataVr = (new ArrayManager<float>(new float[2])).GetSegment(2);
        protected readonly ArraySegmentEx<float> m_iqRawDataSeg2Vr = (new ArrayManager<float>(new float[2])).GetSegment(2);
        ArraySegmentEx<float> m_evmIqV = new ArraySegmentEx<float>();
        readonly ArraySegmentEx<float> m_evmVsSymbolDataVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_Ofdm11axSubcarTypeVr = new ArraySegmentEx<float>();
        readonly ArraySegmentEx<float> m_evmVsCarrierDataVr = new ArraySegmentEx<float>();
        readonly ArraySegmentEx<float> m_dsssTotalDemodBitsVr = new ArraySegmentEx<float>();
        int[] m_symbNumTravelPilot = null;    // 11ah TP info, OFDMSYMNUM_IN_PACKET_MAX = 2800

        protected ArraySegmentEx<float> m_specFlatnessVr = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_flatnessLevelVr = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_flatnessLevelDBVr = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_flatnessAveragedTrace = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_flatnessUpperLimit = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> m_flatnessLowerLimit = new ArraySegmentEx<float>();
        protected GCHandle _gch;

        ArraySegmentEx<float> m_txBFAngleVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_txBFMagV = new ArraySegmentEx<float>();
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Only traces the construction and creates the error table. The bebop handler is created
        /// later, in Initialize.
        /// </summary>
        public WlanEvmMac()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Construct WlanMac", "WlanMacName");
            m_macErrorTable = new WlanMacErrorTable();
            if (m_profiling)
            {
                m_stopWatch = new System.Diagnostics.Stopwatch();
                m_fileName = @"C:\temp\Speed\wlanStopWatch_mac.txt";
            }
        }
        #endregion

        #region IMac Methods

        /// <summary>
        /// Calls the base first and then adds this measurement's defaults. The string keys are the
        /// lookup names used everywhere else (for example, SetupTask writes "ofdmStd" and
        /// "DoBurstSearching"), so they must be spelled exactly as they are here, including
        /// "ModScalerReslutsTable" and "ActuralOFDMModeFormat".
        /// </summary>
        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "WlanMacName");
            base.ConstructVariables();
           
            //  These variables are used for dual segments
            float[] zero = new float[1];
            // These one-element arrays are shared. The same zero array is registered under six
            // "Vector-" keys, so any in-place write through one key shows up under all of them.
            bool[] falseAry = new bool[1];
            m_Variables.Add("FrequencySegment1", 5.210e9);
            m_Variables.Add("FrequencySegment2", 5.450e9);
            m_Variables.Add("SegmentNum", SegmentType.SEGM1);
            // The second-segment capture values start as null. IsCaptureMatch unboxes them as
            // double and int, so they must be set to boxed values of those types before it is
            // called.
            m_Variables.Add("ActualIFBWSegm2", null);
            m_Variables.Add("ActualAcquisitionPointsSegm2", null);
            m_Variables.Add("SampleIntervalSegm2", null);
            m_Variables.Add("ActualAcqTimeSegm2", null);
            m_Variables.Add("OFDM11acTwo80AvoidImage", false);
            m_Variables.Add("Average State", false);
            m_Variables.Add("Average Counter", 0);
            m_Variables.Add("Average Number", 1);
            m_Variables.Add("RadioStd", WLANRadioStandard.WlanNone);
            m_Variables.Add("Enable Bebop MFG Mediator", false);
            m_Variables.Add("MaxRfEnvPower", INVALID_RESULT_VALUE);
            m_Variables.Add("BurstIndex", 0);
            m_Variables.Add("UseMcFilter", false);
            m_Variables.Add("McFilterPassBW", 18e6);
            m_Variables.Add("McFilterTransBW", 2e6);
            m_Variables.Add("SampleRate", 0.0);

            // Common measurement variables
            m_Variables.Add("ofdm11nSubcarStdSIG", WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211n20HT);
            m_Variables.Add("MeasOffset", 0.0);
            m_Variables.Add("BebopServer", null);
            m_Variables.Add("CaptureSuccess", false);

            m_Variables.Add("DoBurstSearching", true);
            m_Variables.Add("EvmNoiseCorrection", false);
            m_Variables.Add("detAllBursts", true);
            
            m_Variables.Add("detBurstNum", 1);
            m_Variables.Add("ofdmDataModAuto", true);
            m_Variables.Add("ofdmDataModFmtIn", WlanModAccuracyBebopHandler.DataModFmt.BPSK);
            m_Variables.Add("fofdmDataModSel", WlanModAccuracyBebopHandler.BurstInfoSel.Auto);
            m_Variables.Add("ofdmEqTraining", WlanModAccuracyBebopHandler.EqTraininType.CHAN_EST);
            m_Variables.Add("ofdmGuardIntervalLength", 0.25);
            m_Variables.Add("ofdmMaximumResultLength", 60);
            m_Variables.Add("ofdmMeasInt", 60);
            m_Variables.Add("ofdmMeasOffset", 0);
            m_Variables.Add("ofdmMirrorFreq", false);
            m_Variables.Add("ofdmResultLengthAuto", true);
            m_Variables.Add("ofdmResultLengthIn", 60);
            m_Variables.Add("ofdmStd", WlanModAccuracyBebopHandler.OfdmStd.STD_11A);
            m_Variables.Add("ofdmSubcarrierIndex", 1);
            m_Variables.Add("ofdmSubcarrierSelect", WlanModAccuracyBebopHandler.SubCarSelType.ALL);
            m_Variables.Add("ofdmSubcarrierSpacing", 312.5e3);
            m_Variables.Add("ofdmHESubcarrierSpacing", 78.125e3);
            m_Variables.Add("ofdmSymbolTimeAdjust", -3.125);
            m_Variables.Add("ofdmSymbolTimeAdjustSel", 1);
            m_Variables.Add("ofdmSyncType", WlanModAccuracyBebopHandler.SyncType.SHORT);
            m_Variables.Add("ofdmTrkAmp", false);
            m_Variables.Add("ofdmTrkPhase", true);
            m_Variables.Add("ofdmTrkTiming", false);
            m_Variables.Add("ofdmTrkMode", WlanModAccuracyBebopHandler.PilotTrackMode.PostEQ);
            m_Variables.Add("ofdmUndoEq", false);
            m_Variables.Add("OfdmCarrIQEst", false);
            m_Variables.Add("ofdmFFTLength", 64);
            m_Variables.Add("ofdmIQCompensation", false);
            m_Variables.Add("ofdmIqGainImbalanceCompensation", true);
            m_Variables.Add("ofdmIqQuadratureErrorCompensation", true);
            m_Variables.Add("ofdmIqTimingSkewCompensation", true);
            m_Variables.Add("ofdmIQNormalize", true);
            m_Variables.Add("ofdmFromHTSIG", false);
            m_Variables.Add("ofdmGuardIntervalSel", WlanModAccuracyBebopHandler.BurstInfoSel.Man);
            m_Variables.Add("ActuralOFDMModeFormat", (int)WlanModAccuracyBebopHandler.DataModFmt.Unknown);
            m_Variables.Add("ActuralDSSSModeFormat", (int)WlanModAccuracyBebopHandler.StdModeEnum.StdModeUnknown);
            m_Variables.Add("ActutalGuardInt", 0.0);
            m_Variables.Add("OFDM11nHTSIGStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("Ofdm11acVhtSigAStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("Ofdm11axHESigAStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("Ofdm11axHESigBStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("Ofdm11acVhtSigBStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("OFDM11nLSIGStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("OFDM11nStd", WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n20GF);
            m_Variables.Add("OFDM11nStreamsOut", 1);
            m_Variables.Add("ofdmEnableDecode", false);

            // Ofdm11ac 
            m_Variables.Add("ofdm11acMIMOUsageType", 0);   // 0 SU-MIMO, 1 SS-MIMO, 2 MU-MIMO
            m_Variables.Add("ofdm11acTxChans", 1);
            m_Variables.Add("ofdm11acStreams", 1);
            m_Variables.Add("ofdm11acUserSel", 2);
            m_Variables.Add("ofdm11acFreqSync", 1);
            m_Variables.Add("SmoothEqFilter", true);
            m_Variables.Add("SmoothEqFiltLen", 5);

            // Ofdm11ax
            m_Variables.Add("EqUseLLtf", false);
            m_Variables.Add("SymClkErrCompensate", false);
            m_Variables.Add("ofdm11axHELTFMode", (int)WlanModAccuracyBebopHandler.HELTFSize.Size_2X);
            m_Variables.Add("ofdm11axHELTFModeSel", (int)WlanModAccuracyBebopHandler.BurstInfoSel.Man);
            m_Variables.Add("ofdm11axIsR80M", false);
            m_Variables.Add("ofdm11axRuAllocation", true);
            m_Variables.Add("SIG-B Symbols", 1);
            m_Variables.Add("Vector-RU Size", zero);
            m_Variables.Add("Vector-RU State", falseAry);
            m_Variables.Add("Vector-Number of Users Per each RU", zero);
            m_Variables.Add("Vector-Number of Tx Chains Per each RU", zero);
            m_Variables.Add("Vector-Number of STS Per each user in each RU", zero);
            m_Variables.Add("Vector-Modulation Format Per each user in each RU", zero);
            m_Variables.Add("Vector-MCS Per each user in each RU", zero);

            // Dsss modulation
            m_Variables.Add("DsssChipRate", 11e6f);
            m_Variables.Add("DsssClockAdjust", 0);
            m_Variables.Add("DsssDataModAuto", true);
            m_Variables.Add("DsssDataModFmtIn", WlanModAccuracyBebopHandler.DsssDataModFormat.BAKER1);
            m_Variables.Add("DsssDescramble", WlanModAccuracyBebopHandler.DescrType.ON);
            m_Variables.Add("DsssEqFilter", false);
            m_Variables.Add("DsssEqFiltLen", 21);
            m_Variables.Add("DsssEqFiltAlpha", 0.22f);
            m_Variables.Add("DsssMeasFilter", "INVALID");
            m_Variables.Add("DsssMeasInterval", 2794);
            m_Variables.Add("DsssMeasOffset", 22);
            m_Variables.Add("DsssMirrorFreq", false);
            m_Variables.Add("DsssRefFilter", "INVALID");
            m_Variables.Add("DsssResultLengthAuto", true);
            m_Variables.Add("DsssResLenIn", 2816);
            m_Variables.Add("DsssResLenMax", 2816);
            m_Variables.Add("DsssSmpFreq", 44e6f);
            m_Variables.Add("DsssTrkPhase", false);
            m_Variables.Add("DsssTrkPhaseLen", 221);
            m_Variables.Add("DsssIQNormalize", true);

            // Scaler result table
            m_Variables.Add("ModScalerReslutsTable", new double[1]);
            m_Variables.Add("ModScalerReslutsTableSegm2", new double[1]);

            // 11n/ac variables to add as array
            m_Variables.Add("EVMMeasuredDataV", null);
            m_Variables.Add("EVMReferenceV", null);
            m_Variables.Add("DSSSEvmV", null);
            m_Variables.Add("DSSSMagErrV", null);
            m_Variables.Add("DSSSPhaseErrV", null);
            m_Variables.Add("DemodBitsV", null);
            m_Variables.Add("OFDM11nHTSigBitV", null);
            m_Variables.Add("Ofdm11acVhtSigABitV", null);
            m_Variables.Add("Ofdm11axHESigABitV", null);
            m_Variables.Add("Ofdm11axHESigBBitV1", null);
            m_Variables.Add("Ofdm11axHESigBBitV2", null);
            m_Variables.Add("Ofdm11acVhtSigBBitV", null);
            m_Variables.Add("OFDM11nLSigBitV", null);
            m_Variables.Add("OFDM11nBurstInfoV", null);
            m_Variables.Add("OFDM11acUserInfoV", null);
            m_Variables.Add("OFDMPreFreqErrV", null);

            m_Variables.Add("DSSSPreambleDemodBitsV", null);
            m_Variables.Add("DSSSHeaderDemodBitsV", null);
            m_Variables.Add("fofdmStatePosV", null);
            m_Variables.Add("Ofdm11ahTravelPilotLocV", null);
            m_Variables.Add("Ofdm11acSubcarTypeV", null);
            m_Variables.Add("Ofdm11ahTravelPilot", false);

            m_Variables.Add("SIGBitsVector", null);
            m_Variables.Add("MACHEADERVector", null);
            m_Variables.Add("OfdmIqGainImbV", null);
            m_Variables.Add("OfdmIqQuarErrorv", null);
            m_Variables.Add("OfdmIqTimeSkewV", null);
            
            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);

            // IQ Capture data object
            m_Variables.Add("IQAcquisitionTable", null);

            // Registers the field buffers themselves, so readers of these variables see the
            // segments that DoOnAllocateArraySegments sizes and the measurement fills.
            m_Variables.Add("IqRawDataVr", m_iqRawDataVr);
            m_Variables.Add("IqRawDataSeg2Vr", m_iqRawDataSeg2Vr);
            m_Variables.Add("EVMVsCarrierV", m_evmVsCarrierDataVr);
            m_Variables.Add("EVMVsSymbolV", m_evmVsSymbolDataVr);
            m_Variables.Add("DSSSTotalDemodBitsV", m_dsssTotalDemodBitsVr);
            m_Variables.Add("ofdm11acTXBFCalAngleV", m_txBFAngleVr);
            m_Variables.Add("ofdm11acTXBFGain", INVALID_RESULT_VALUE);
            m_Variables.Add("ofdm11acTXBFCalMagV", m_txBFMagV);
            m_Variables.Add("PEDuration", 0.0);

            // OFDM11ac Determine the packet format
            m_Variables.Add("ofdm11acStdMode", WlanModAccuracyBebopHandler.StdModeEnum.StdModeUnknown);

            // OFDM11ax In-Band Emission
            m_Variables.Add("ofdm11axInBandEmissionV", null);
            m_Variables.Add("ofdm11axUnusedToneEvmV", null);
            // Uses the integer sentinel -999 to mean that no in-band-emission resource-unit index
            // has been reported yet.
            m_Variables.Add("ofdm11axIbemActRuIdx", INVALID_RESULT_INTVALUE);

            // ********************* Flip variables for Dual-Segment Scaler Measurement ***************************
            m_Variables.Add("ScalerActuralOfdmModeFormat", (int)WlanModAccuracyBebopHandler.DataModFmt.Unknown);
            m_Variables.Add("ScalerActutalGuardInt", 0.0);
            m_Variables.Add("ScalerOfdm11nLSigStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("ScalerOfdm11acStd", WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n20GF);
            m_Variables.Add("ScalerOfdm11nStreamsOut", 1);
            m_Variables.Add("ScalerOfdm11nSubcarStdSig", WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211n20HT);

            // Ofdm11ah
            m_Variables.Add("OFDM11ahSIGStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("Ofdm11ahSigAStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("Ofdm11ahSigBStat", WlanModAccuracyBebopHandler.HdrState11n.HdrStatOK);
            m_Variables.Add("Ofdm11ahStd", WlanModAccuracyBebopHandler.Ofdm11ahStd.StdModeUnknown);
            m_Variables.Add("OFDM11ahSigBitV", null);
            m_Variables.Add("Ofdm11ahSigABitV", null);
            m_Variables.Add("Ofdm11ahSigBBitV", null);
            m_Variables.Add("Ofdm11ahSubcarStdSig", WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStdUnknow);

            // This is used to ignore invalid bursts for ones with more than 1 burst in the packet
            m_Variables.Add("ignoreInvalidBurst", false);

            // Bebop cliet GUI parameter logging
            m_Variables.Add("DiagLogBebopParameters", false);
            m_Variables.Add("DiagBebopLogOn", false);
            m_Variables.Add("DiagBebopLogOverwrite", true);
           
            //Spec Flatness
            m_Variables.Add("SpecFlatnessV", m_specFlatnessVr);          //Flatness Result
            m_Variables.Add("FlatnessUpperLimitV", m_flatnessUpperLimit);
            m_Variables.Add("FlatnessLowerLimitV", m_flatnessLowerLimit);
            m_Variables.Add("FlatnessPassFail", true);
            m_Variables.Add("EnableFlatness", false);
            m_Variables.Add("UpperLimitSegmentA", 0.0);
            m_Variables.Add("UpperLimitSegmentB", 0.0);
            m_Variables.Add("LowerLimitSegmentA", 0.0);
            m_Variables.Add("LowerLimitSegmentB", 0.0);
             
            //Flatness Metrics
            m_Variables.Add("MaxValueToUpperInA", 0.0);
            m_Variables.Add("MinValueToLowerInA", 0.0);
            m_Variables.Add("MaxDeltaToUpperInA", 0.0);
            m_Variables.Add("MinDeltaToLowerInA", 0.0);
            m_Variables.Add("MaxIndexToUpperInA", 0);
            m_Variables.Add("MinIndexToLowerInA", 0);
            
            m_Variables.Add("MaxValueToUpperInB", 0.0);
            m_Variables.Add("MinValueToLowerInB", 0.0);
            m_Variables.Add("MaxDeltaToUpperInB", 0.0);
            m_Variables.Add("MinDeltaToLowerInB", 0.0);
            m_Variables.Add("MaxIndexToUpperInB", 0);
            m_Variables.Add("MinIndexToLowerInB", 0);

            m_Variables.Add("WorstMargin", 0.0);
            m_Variables.Add("WorstMarginIndex", 0);
         }

        /// <summary>
        /// When disposing is true, the handler is disabled before it is disposed. The m_bebop
        /// reference is cleared on either path, the base is disposed next, and only then is the
        /// flag set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;
            if (disposing)
                if (m_bebop != null)
                {
                    m_bebop.Enabled = false;
                    m_bebop.Dispose();
                }
            m_bebop = null;
            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// The setter changes the base state, then the handler, then prepares or releases resources
        /// under m_lock. It dereferences m_bebop, so Initialize must have run first.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set 
            { 
                base.Enabled = value;
                m_bebop.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        /// <summary>
        /// The order matters here. The base must initialize before "DataFormat" can be set. The
        /// handler must exist before its observer is attached and it is initialized.
        /// InitializeParams runs last, because it copies variables into the already-initialized
        /// handler.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            // DataFormat is defined in the base class, but it's only used in the WLAN MAC.
            m_Variables["DataFormat"].Value = DataFormat.Float;
            // A repeated Initialize reuses the existing handler, but it still attaches the
            // observer again and initializes the handler again.
            if (m_bebop == null)
                m_bebop = CreateConcreteBebopHandler();

            m_bebop.AddParentArrayManagerObserver(ArrayManagerObserver);

            m_bebop.Initialize(handler);
            InitializeParams();
        }

        /// <summary>
        /// Calls the base implementation explicitly rather than the virtual one, so the
        /// ImageProtect and PhaseNoise selection in this class's override is not applied here.
        /// TransferParameterVariablesToBebop then pushes the current parameters to the handler.
        /// </summary>
        private void InitializeParams()
        {
            base.SetupParameterForIqAcqHandler();
            TransferParameterVariablesToBebop();
        }

        /// <summary>
        /// Subclasses override this to supply a specialized handler, and Initialize calls it only
        /// when m_bebop is still null.
        /// </summary>
        protected virtual WlanModAccuracyBebopHandler CreateConcreteBebopHandler()
        {
            return new WlanModAccuracyBebopHandler(BebopServer);// bebopServer has to be set before the first GetModHandler call
        }

        /// <summary>
        /// Lets the base allocate its own segments first, then reserves this measurement's buffers
        /// through the virtual DoOnAllocateArraySegments.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            DoOnAllocateArraySegments();
        }

        /// <summary>
        /// Each buffer is allocated at its maximum size and then resized to length zero, so the
        /// capacity is reserved while no stale data is exposed until results are written. For
        /// example, the raw IQ buffers hold 2 * m_maxIQPoints floats, and the flatness averaged
        /// trace holds 2 * 2048 = 4096 floats.
        /// </summary>
        protected virtual void DoOnAllocateArraySegments()
        {
            var maxCarrIdx = 2048;
            var maxSymbolIdx = 21848;
            var dsssDemodBitsLen = 96360;
            AllocSegment(m_iqRawDataVr, 2 * m_maxIQPoints).Resize(0);
            AllocSegment(m_iqRawDataSeg2Vr, 2 * m_maxIQPoints).Resize(0);
            AllocSegment(m_evmVsCarrierDataVr, maxCarrIdx).Resize(0);
            AllocSegment(m_Ofdm11axSubcarTypeVr, maxCarrIdx).Resize(0);         // subcarrier types for ax units
            AllocSegment(m_evmVsSymbolDataVr, maxSymbolIdx).Resize(0);          //one array per segment
            AllocSegment(m_dsssTotalDemodBitsVr, dsssDemodBitsLen).Resize(0);   //one array per segment
            AllocSegment(m_specFlatnessVr, maxCarrIdx).Resize(0);
            AllocSegment(m_flatnessLevelVr, maxCarrIdx).Resize(0);
            AllocSegment(m_flatnessLevelDBVr, maxCarrIdx).Resize(0);
            AllocSegment(m_flatnessAveragedTrace, maxCarrIdx*2).Resize(0);
            AllocSegment(m_flatnessUpperLimit, maxCarrIdx).Resize(0);
            AllocSegment(m_flatnessLowerLimit, maxCarrIdx).Resize(0);
            AllocSegment(m_txBFAngleVr, 2048 * 8).Resize(0);
            AllocSegment(m_txBFMagV, 2048 * 8).Resize(0);           
        }

        /// <summary>
        /// Returns silently when disabled. It clears m_Aborted before setup so that an earlier
        /// abort does not stop the next Execute.
        /// </summary>
        public override void Setup()
        {
            if (!Enabled)
                return;

            m_Aborted = false;
            lock (m_lock)
                SetupTask();
        }

        protected override void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "WlanMacName");
            // For the two-segment standard, the center frequency is set to segment 1 before the
            // base setup, so the acquisition is configured with that frequency.
            if (IsTwo80(RadioStd))
                CenterFrequency = FreqencySegment1;     // bebop will do the tuning

            base.SetupTask();
            m_IQAcqHandler.PreviewSettings();
            double sampleInterval = m_IQAcqHandler.SampleInterval;
            // This is 28 sample intervals, rounded up to the next 0.1 µs step (1e-7 s) and
            // negated. For example, with a 1e-8 s interval, 28 * 1e-8 * 1e7 = 2.8, which rounds up
            // to 3, giving -3e-7 s.
            double hwdDelay = -(System.Math.Ceiling(28 * sampleInterval * 10000000)) / 10000000.0;
            double triggerDelay = TriggerDelay;
            bool triggerDelayState = TriggerDelayState;

            // Only triggered acquisitions get the extra delay. In free run, the user's
            // TriggerDelay and TriggerDelayState pass through unchanged.
            if (TriggerSource != TriggerSourceType.FreeRun)
            {
                _specialDelay = 0.0;

                // Standards not listed here keep a special delay of 0. For 11ag OFDM with hwdDelay
                // = -3e-7, Min(-1.2e-6, -3e-7) gives -1.2e-6. The 11ah case uses hwdDelay alone,
                // and 11af uses a fixed -3e-6.
                if (RadioStd == WLANRadioStandard.Dsss11Mbps)
                    _specialDelay = System.Math.Min(-3.0e-6, hwdDelay);
                else if (Is11n(RadioStd) || Is11ac(RadioStd) || Is11ax(RadioStd))
                    _specialDelay = System.Math.Min(-3.0e-6, hwdDelay);
                else if (Is11ag_OFDM(RadioStd))
                    _specialDelay = System.Math.Min(-1.2e-6, hwdDelay);
                else if (Is11ah(RadioStd))
                    _specialDelay = hwdDelay;
                else if (Is11af(RadioStd))
                    _specialDelay = -3.0e-6;

                // If the user delay is on, the special delay is added to it. For example, 1e-6 +
                // (-1.2e-6) = -2e-7 s. If it is off, the delay is switched on with only the
                // special delay.
                if (triggerDelayState == true)
                    triggerDelay += _specialDelay;
                else
                {
                    triggerDelayState = true;
                    triggerDelay = _specialDelay;
                }
            }
            m_IQAcqHandler.TriggerDelay = triggerDelay;
            m_IQAcqHandler.TriggerDelayState = triggerDelayState;

            // Cleared on every setup, whatever the "Enable Bebop MFG Mediator" variable holds.
            m_bebop.Variables["WlanBebopEnableMFG"].Value = false;

            // set bebop Mode Name
            if (RadioStd == WLANRadioStandard.Dsss11Mbps)
                m_bebop.Variables["WlanBebopModeName"].Value = WlanModAccuracyBebopHandler.ModeName.DSSS;
            else if (Is11ag_OFDM(RadioStd))
            {
                m_bebop.Variables["WlanBebopModeName"].Value = WlanModAccuracyBebopHandler.ModeName.OFDM;
                if (RadioStd == WLANRadioStandard.Dsss11gOFDM)
                    m_Variables["ofdmStd"].Value = WlanModAccuracyBebopHandler.OfdmStd.STD_11G_DSSSOFDM; 
                else m_Variables["ofdmStd"].Value = WlanModAccuracyBebopHandler.OfdmStd.STD_11A;
            }
            else if (Is11ah(RadioStd))
                m_bebop.Variables["WlanBebopModeName"].Value = WlanModAccuracyBebopHandler.ModeName.OFDM11AH;
            else if (Is11ax(RadioStd))
                m_bebop.Variables["WlanBebopModeName"].Value = WlanModAccuracyBebopHandler.ModeName.OFDM11AX;
            else
                m_bebop.Variables["WlanBebopModeName"].Value = WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC;

            // After these three statements, "DoBurstSearching" simply equals m_BurstSearchOnOff.
            m_Variables["DoBurstSearching"].Value = true;
            if (!m_BurstSearchOnOff)
                m_Variables["DoBurstSearching"].Value = false;
            if (m_BurstSearchOnOff)
                m_Variables["DoBurstSearching"].Value = true;
            
            if(m_EvmNoiseCorrection)
                m_Variables["EvmNoiseCorrection"].Value = true;
            else
                m_Variables["EvmNoiseCorrection"].Value = false;

            // Called last, after the trigger delay, mode name and measurement variables have been
            // written, so the handler is set up with the final values.
            m_bebop.Setup();
        }

        /// <summary>
        /// The two-segment standard always uses ImageProtect. Otherwise, PhaseNoise is chosen only
        /// when the platform database flag is true; if it is false, the mode stays as the base set
        /// it. The flag is unboxed as bool, so the entry must exist and hold a bool.
        /// </summary>
        protected override void SetupParameterForIqAcqHandler()
        {
            base.SetupParameterForIqAcqHandler();

            var sysDataService = InstrumentServiceProvider.SafeGetService<ISystemDataService>();
            var platformDB = sysDataService.DataDictionary.SafeGet<System.Collections.Hashtable>("PlatformDatabase");

            if (IsTwo80(RadioStd))
                m_IQAcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.ImageProtect;
            else if ((bool)platformDB["PhaseNoiseOptimizationEnable"])
                m_IQAcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.PhaseNoise;
        }

        /// <summary>
        /// Does nothing when disabled or aborted. Under m_lock it only signals the worker thread's
        /// "Execute" event; the measurement itself runs in ExecuteTask.
        /// </summary>
        public override void Execute()
        {
            if (!Enabled || m_Aborted) return; 
            lock (m_lock)
                m_Thread.SignalEvent("Execute");
        }

        /// <summary>
        /// Checks m_Aborted again because an abort can arrive between the signal and the run. With
        /// Inputs as the data source, the base acquisition path runs; with any other source, the
        /// handler runs on the capture buffer.
        /// </summary>
        protected override void ExecuteTask()
        {
            if (m_Aborted) return;
            if (DataSource == DataSourceType.Inputs)
                base.ExecuteTask();
            else
                RunBebopEngineForCaptureBuffer();
        }

        /// <summary>
        /// Sets m_Aborted before aborting the handler and the base task, so the checks in Execute,
        /// ExecuteTask and OnAcqDataReady already see the abort.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "WlanMacName");
            m_Aborted = true;
            if (m_bebop != null)
                m_bebop.Abort();
            base.AbortTask();
        }

        /// <summary>
        /// Acquisition data that arrives after an abort is dropped instead of being passed to the
        /// base processing.
        /// </summary>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            if (m_Aborted) return;
            base.OnAcqDataReady(source, args);
        }

        /// <summary> Check if the capure paramters regarding dual-segment captures are the same </summary>
        bool IsCaptureMatch()
        {
            // Returns false as soon as any of the IF bandwidth, point count, sample interval or
            // acquisition time of segment 2 differs from segment 1. The doubles are compared for
            // exact equality, so even a rounding difference counts as a mismatch.
            if ((double)m_Variables["ActualIFBWSegm2"].Value != (double)m_Variables["ActualIFBW"].Value ||
                (int)m_Variables["ActualAcquisitionPointsSegm2"].Value != (int)m_Variables["ActualAcquisitionPoints"].Value ||
                (double)m_Variables["SampleIntervalSegm2"].Value != (double)m_Variables["SampleInterval"].Value ||
                (double)m_Variables["ActualAcqTimeSegm2"].Value != (double)m_Variables["ActualAcqTime"].Value)
                return false;
            return true;
        }
        #endregion
    }
}
