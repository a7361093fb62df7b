/*
 * Drives a Bebop measurement engine for cdma2000 modulation accuracy. It exposes engine settings
 * as named Variables, copies them into a shared parameter table, passes captured complex samples
 * to the engine, runs it, and copies the results back into Variables. ExecuteTaskCompositeAnalysis
 * picks the path. Downlink, or uplink with Rc1Rc2State false, runs the code-domain path
 * (ApplyCompositeAnalysis, then CompositeAnalysis). Uplink with Rc1Rc2State true runs the
 * flex-demod EVM path (ApplyRc1Rc2Analysis, then Rc1Rc2Analysis). Both paths write the same result
 * Variables, so the most recent run decides their contents, and enabling rebuilds the output
 * tables the engine fills.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Drawing.Design;
    using Agilent.Common.MemoryManager;

    using Bebop;

    /// <summary>
    /// MAC Handler to control the Cdma2k Modaluation Accuracy Correction MAC module
    /// </summary>
    /// <include file='plugin.xml' path='plugin/class[@name="BebopCdpCdma2kHandler"]/docs/*'/>
    public class BebopRhoCdma2kHandler : BebopHandlerBase
    {

        /// <summary>
        /// EngineThread for controlling a state machine thread needed for executing/canceling a measurement
        /// </summary>
        protected EngineThread m_thread;

        private Variables m_TracesSlot = new Variables();
        private ManagedVector m_activeChannelListV = new ManagedVector();
        private ManagedVector m_activeChannelTauV = new ManagedVector();
        private ManagedVector m_ActiveChannelThetaV = new ManagedVector();

        /// <summary>
        /// used for all measurements
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();

        /// <summary>
        /// Output table for the code-domain path, filled by getOutputData in CompositeAnalysis.
        /// ResetBebopInterface pre-populates its keys, and RestoreCompositAnalysisTraces reads them
        /// back by name.
        /// </summary>
        private Hashtable m_outputData = new Hashtable();
        /// <summary>
        /// Output table for the flex-demod path, pre-populated by ConstructFlexDemodOutput and
        /// filled by getOutputData in Rc1Rc2Analysis.
        /// </summary>
        private Hashtable m_outputDataFlexDemod = new Hashtable();

        /// <summary>
        /// thread-synchronization mutex
        /// </summary>
        protected object m_lock = new object();

        /// <summary>
        /// hardware setup data shared amoung handlers (shared memory)
        /// </summary>
        protected Hashtable m_hwSetupData = new Hashtable();
        /// <summary>
        /// Nextbop parameter shared amoung handlers (shared memory)
        /// </summary>
        protected Hashtable m_parameterDataCde = new Hashtable();

        /// <summary>
        /// Backing segments for the code-domain vector results. They are bound into m_outputData by
        /// ConstructCompositAnalysisOutput and sized in OnAllocateArraySegments.
        /// </summary>
        private ArraySegmentEx<float> m_globalDesicionPointsArray = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_globalMagErrorArray = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_globalPhaseErrorArray = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_globalEvmArray = new ArraySegmentEx<float>();
        /// <summary>
        /// Backing segments for the flex-demod per-symbol results, bound into m_outputDataFlexDemod
        /// by ConstructFlexDemodOutput.
        /// </summary>
        private ArraySegmentEx<float> m_symbolDecisionPointV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolEVMV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolMagnitudeErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPhaseErrorV = new ArraySegmentEx<float>();

        /// <summary>
        /// True means Execute runs ExecuteTask on the caller's thread and no EngineThread is
        /// created. Execute(string) relies on m_thread and so needs this to be false.
        /// </summary>
        protected bool m_isSyncMode;

        /// <summary>
        /// 'NONSTANDARD' or 'CDMA2000'
        /// </summary>
        protected string m_radioLink;

        /// <summary>
        /// Holds only the result of the most recent engine call, because each call overwrites it.
        /// </summary>
        protected bool m_noError;
        /// <summary>
        /// Engine error code from reportError after the last go(), set by both analysis paths and
        /// exposed through ErrorCompositeAnalysis.
        /// </summary>
        protected int m_errorCompositeAnalysis;

        /// <summary>
        /// Bebop Handler Thread for cdp Cdma2k Demod
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected EngineThread BebopHandlerThread
        {
            // Null when the handler was constructed in synchronous mode.
            get { return m_thread; }
        }

        #region Cdma2kModAcc Parameters

        [System.ComponentModel.Category("Cdma2k ModAcc Parameters")]
        public bool Rc1Rc2State
        {
            // The getter unboxes to the exact stored type, so the key, including its trailing
            // space, must match the one added in ConstructVariables, and the stored value must
            // stay a bool. The same exact-type rule holds for every property backed by
            // m_Variables.
            get { return (bool)m_Variables["Rc1 & Rc2 "].Value; }
            set { m_Variables["Rc1 & Rc2 "].Value = value; }
        }

        [System.ComponentModel.Category("Cdma2k ModAcc Parameters")]
        public double LongCodeMaskMs
        {
            // Truncated to a long in ApplyCompositeAnalysis before being turned into the 42-bit
            // uplink long code mask, so for example 5.9 becomes 5.
            get { return (double)m_Variables["LongCodeMaskMs"].Value; }
            set { m_Variables["LongCodeMaskMs"].Value = value; }
        }

        #endregion Cdma2kModAcc Parameters

        #region RcRc Parameters
        [System.ComponentModel.Category("Cdma2k Rc1Rc2 Handler Parameters")]
        public string FlexModulationFormat
        {
            // Copied into the engine as flexModulationFormat only on the Rc1Rc2 path.
            get { return (string)m_Variables["FlexModulationFormat"].Value; }
            set { m_Variables["FlexModulationFormat"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Rc1Rc2 Handler Parameters")]
        public string MeasFilterType
        {
            get { return (string)m_Variables["MeasFilterType"].Value; }
            set { m_Variables["MeasFilterType"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Rc1Rc2 Handler Parameters")]
        public string RefFilterType
        {
            get { return (string)m_Variables["RefFilterType"].Value; }
            set { m_Variables["RefFilterType"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Rc1Rc2 Handler Parameters")]
        public int ResultLengthInSymbol
        {
            // Default 1536, which matches the 1536-element capacity given to the global error
            // segments in OnAllocateArraySegments.
            get { return (int)m_Variables["ResultLengthInSymbol"].Value; }
            set { m_Variables["ResultLengthInSymbol"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Rc1Rc2 Handler Parameters")]
        public int SamplesPerSymbol
        {
            get { return (int)m_Variables["SamplesPerSymbol"].Value; }
            set { m_Variables["SamplesPerSymbol"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Rc1Rc2 Handler Parameters")]
        public string StandardSetup
        {
            get { return (string)m_Variables["StandardSetup"].Value; }
            set { m_Variables["StandardSetup"].Value = value; }
        }
        #endregion

        #region Cdma2k Demod

        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public string RadioLink
        {
            // Compared case-sensitively with "cdma2kDownlink" to choose the downlink branch. Any
            // other value, including the constructor default, takes the uplink branches.
            // Initialize(string) overwrites it with the mediator name.
            get { return m_radioLink; }
            set { m_radioLink = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public ArraySegmentEx<float> Data
        {
            // The "as" cast returns null when the stored value is not an ArraySegmentEx<float>.
            // This covers the float[] placed there by ConstructVariables and the null set by
            // ClearArrayElements, and the analysis methods return early in that case.
            get { return m_Variables["Data"].Value as ArraySegmentEx<float>; }
            set { m_Variables["Data"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int AcquisitionPoints
        {
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool SkipRxFilter
        {
            get { return (bool)m_Variables["skipRxFilter"].Value; }
            set { m_Variables["skipRxFilter"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int IorQBurst
        {
            get { return (int)m_Variables["IorQBurst"].Value; }
            set { m_Variables["IorQBurst"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public float[] ActiveFlagUserEntryV
        {
            get { return (float[])m_Variables["activeFlagUserEntryV"].Value; }
            set { m_Variables["activeFlagUserEntryV"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables["activeIDMode"].Value; }
            set { m_Variables["activeIDMode"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get { return (float)m_Variables["activeIDPowerThresholdInDB"].Value; }
            set { m_Variables["activeIDPowerThresholdInDB"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables["alpha"].Value; }
            set { m_Variables["alpha"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public float ChannelAnalysisPhaseOffset
        {
            get { return (float)m_Variables["channelAnalysisPhaseOffset"].Value; }
            set { m_Variables["channelAnalysisPhaseOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int CodeLevelForPkCDE
        {
            get { return (int)m_Variables["codeLevelForPkCDE"].Value; }
            set { m_Variables["codeLevelForPkCDE"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool CompensateIQImpairments
        {
            get { return (bool)m_Variables["compensateIQImpairments"].Value; }
            set { m_Variables["compensateIQImpairments"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get { return (int)m_Variables["demodAnalysisCodeIndex"].Value; }
            set { m_Variables["demodAnalysisCodeIndex"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisCodeLevel
        {
            get { return (int)m_Variables["demodAnalysisCodeLevel"].Value; }
            set { m_Variables["demodAnalysisCodeLevel"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public string DemodAnalysisIQPart
        {
            get { return (string)m_Variables["demodAnalysisIQPart"].Value; }
            set { m_Variables["demodAnalysisIQPart"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisPCGInterval
        {
            get { return (int)m_Variables["demodAnalysisPCGInterval"].Value; }
            set { m_Variables["demodAnalysisPCGInterval"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisPCGOffset
        {
            get { return (int)m_Variables["demodAnalysisPCGOffset"].Value; }
            set { m_Variables["demodAnalysisPCGOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool DoPreFrequencyEstimationFlag
        {
            get { return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value; }
            set { m_Variables["doPreFrequencyEstimationFlag"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool EnableDemodOnlyMode
        {
            get { return (bool)m_Variables["enableDemodOnlyMode"].Value; }
            set { m_Variables["enableDemodOnlyMode"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool EnableMultiChannelTimingCompensation
        {
            get { return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; }
            set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool EstimateIQImpairments
        {
            get { return (bool)m_Variables["estimateIQImpairments"].Value; }
            set { m_Variables["estimateIQImpairments"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return (bool)m_Variables["evmIncludingIQOffset"].Value; }
            set { m_Variables["evmIncludingIQOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public float IqVectorRatio
        {
            get { return (float)m_Variables["iqVectorRatio"].Value; }
            set { m_Variables["iqVectorRatio"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool LeastSignificantBitFirst
        {
            get { return (bool)m_Variables["leastSignificantBitFirst"].Value; }
            set { m_Variables["leastSignificantBitFirst"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int MaximumCodeLevel
        {
            get { return (int)m_Variables["maximumCodeLevel"].Value; }
            set { m_Variables["maximumCodeLevel"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int MinimumCodeLevelDownlink
        {
            get { return (int)m_Variables["minimumCodeLevelDownlink"].Value; }
            // Sent as minimumCodeLevel only when RadioLink is "cdma2kDownlink".
            set { m_Variables["minimumCodeLevelDownlink"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int MinimumCodeLevelUplink
        {
            get { return (int)m_Variables["minimumCodeLevelUplink"].Value; }
            // Sent as minimumCodeLevel on the uplink code-domain branch.
            set { m_Variables["minimumCodeLevelUplink"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int ModFormatIDMode
        {
            get { return (int)m_Variables["modFormatIDMode"].Value; }
            set { m_Variables["modFormatIDMode"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public float[] ModFormatUserEntryV
        {
            get { return (float[])m_Variables["modFormatUserEntryV"].Value; }
            set { m_Variables["modFormatUserEntryV"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public Cdma2kDemodCommon.NextBopModFormatType ModFormatUserEntryValue
        {
            // Stored as a NextBopModFormatType enum value, so the getter's cast matches the
            // default added in ConstructVariables.
            get { return (Cdma2kDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value; }
            set { m_Variables["ModFormatUserEntryValue"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int ModFormatIDModeChannel
        {
            get { return (int)m_Variables["modFormatIDModeChannel"].Value; }
            set { m_Variables["modFormatIDModeChannel"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool MultiCarrierFilter
        {
            get { return (bool)m_Variables["multiCarrierFilter"].Value; }
            set { m_Variables["multiCarrierFilter"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int PnOffset
        {
            get { return (int)m_Variables["pnOffset"].Value; }
            // Besides being sent to the engine, this is multiplied by the PN offset step and
            // subtracted from the measured time offset in RestoreCompositAnalysisTraces.
            set { m_Variables["pnOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int PowerBurst
        {
            get { return (int)m_Variables["powerBurst"].Value; }
            set { m_Variables["powerBurst"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int PreambleSignature
        {
            get { return (int)m_Variables["preambleSignature"].Value; }
            set { m_Variables["preambleSignature"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public double SamplingFrequency
        {
            get { return (double)m_Variables["samplingFrequency"].Value; }
            // Stored as a double. ApplyRc1Rc2Analysis narrows it to float for the flex-demod
            // engine, while the composite path passes it unchanged.
            set { m_Variables["samplingFrequency"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool SyncWithInvertedSCH
        {
            get { return (bool)m_Variables["syncWithInvertedSCH"].Value; }
            set { m_Variables["syncWithInvertedSCH"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public float SignalChipRate
        {
            get { return (float)m_Variables["signalChipRate"].Value; }
            // Sent as signalChipRate on the composite path and as symbolRate on the Rc1Rc2 path.
            set { m_Variables["signalChipRate"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables["spectralInversion"].Value; }
            set { m_Variables["spectralInversion"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int SymbolBasedSyncCodeIndex
        {
            get { return (int)m_Variables["symbolBasedSyncCodeIndex"].Value; }
            set { m_Variables["symbolBasedSyncCodeIndex"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int SymbolBasedSyncCodeLevel
        {
            get { return (int)m_Variables["symbolBasedSyncCodeLevel"].Value; }
            set { m_Variables["symbolBasedSyncCodeLevel"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int SyncModeSelectionDownlink
        {
            get { return (int)m_Variables["syncModeSelectionDownlink"].Value; }
            set { m_Variables["syncModeSelectionDownlink"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool SuppressSCHFlag
        {
            get { return (bool)m_Variables["suppressSCHFlag"].Value; }
            set { m_Variables["suppressSCHFlag"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public string SyncSlotFormat
        {
            get { return (string)m_Variables["syncSlotFormat"].Value; }
            set { m_Variables["syncSlotFormat"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public int TotalNumSlots
        {
            get { return (int)m_Variables["totalNumSlots"].Value; }
            set { m_Variables["totalNumSlots"].Value = value; }
        }
        [System.ComponentModel.Category("Cdma2k Demod Handler Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return (bool)m_Variables["useMultiChannelEstimator"].Value; }
            set { m_Variables["useMultiChannelEstimator"].Value = value; }
        }

        [System.ComponentModel.Category("Cdma2k Demod Handler HW Setup Data")]
        public Hashtable HwSetupData
        {
            // Returns the live table, which ApplyCompositeAnalysis refreshes from the engine and
            // ClearBebopInterface empties.
            get { return m_hwSetupData; }
        }

        [System.ComponentModel.Category("Cdma2k Demod Handler Results")]
        public int ErrorCompositeAnalysis
        {
            // Written by both CompositeAnalysis and Rc1Rc2Analysis, so it reports whichever ran
            // last.
            get { return m_errorCompositeAnalysis; }
        }

     #endregion

        /// <summary>
        /// Constructor for a Bebop handler for the MAC Cdma2k module that controls this for UI2.0 operation, i.e. start/stop measurement in MAC, not app, and synchronously, not asynchronously, i.e. no event notification
        /// </summary>
        public BebopRhoCdma2kHandler(bool isSync)
        {
            // Fixed for the handler's lifetime, because the thread is created here or not at all.
            m_isSyncMode = isSync;
            // Does not equal "cdma2kDownlink", so until Initialize(string) or the RadioLink setter
            // changes it, ExecuteTaskCompositeAnalysis takes the uplink branches.
            m_radioLink = "Cdma2kForwardlink";
            // Only the asynchronous mode gets an EngineThread. Execute and Execute(string) signal
            // it by method name.
            if (!isSync)
            {
                // create thread for cdp/engine operation 
                // (handler is split into a Task part and Execute part. Task does the measurement and Execute adds it to a thread for the handler to execute
                m_thread = new EngineThread(this.ToString());

                // add state machine methods for measurement task and for composite analysis
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
                // Registered under "ExecuteCompositeAnalysis", the exact name that
                // Execute("CompositeAnalysis") builds, so the command suffix must match this
                // registration.
                m_thread.AddMethod("ExecuteCompositeAnalysis", new EngineThread.EventDelegate(ExecuteTaskCompositeAnalysis));

            }
        }

        /// <summary>
        /// Construct Variables exported by this Handler
        /// </summary>
        protected override void ConstructVariables()
        {
            // This single-element array is shared as the initial value of several Variables below,
            // so they all start by referring to the same instance.
            float[] initArrayF1 = new float[1];
            bool[] initArrayB = new bool[1];

            var topArrayManager = new ArrayManager<float>(initArrayF1);
            topArrayManager.AllocSegment(initArraySegF, initArrayF1.Length);

            #region RcRc Flex Demod Parameters
            Variables.Add("RunSCHProjection", true);
            // Must match, including the trailing space, the key used by Rc1Rc2State. The default
            // false routes uplink runs to the code-domain path.
            m_Variables.Add("Rc1 & Rc2 ", false);
            m_Variables.Add("LongCodeMaskMs", 0.0);
            m_Variables.Add("FlexModulationFormat", "OQPSK");
            m_Variables.Add("MeasFilterType", "NONE");
            m_Variables.Add("RefFilterType", "IS_95_BASE");
            // Result length default used by the Rc1Rc2 path as resultLengthInSymbol.
            m_Variables.Add("ResultLengthInSymbol", 1536);
            m_Variables.Add("SamplesPerSymbol", 4);
            m_Variables.Add("StandardSetup", "NONSTANDARD");
            // Read in RestoreCompositAnalysisTraces. It is added to 0.00005, scaled by 1e6 and
            // subtracted from the engine time offset.
            m_Variables.Add("TriggerInterpolatorTimeSr", 0.0);
            #endregion

            #region Cdma2kModAcc Parameters
            m_Variables.Add("IorQBurst", 0);
            // Defaults for the Cdma2kModAcc parameters. Their types must match the casts in the
            // corresponding properties, for example float for alpha and double for
            // samplingFrequency.
            m_Variables.Add("activeFlagUserEntryV", initArrayF1);
            m_Variables.Add("activeIDMode", Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO);
            m_Variables.Add("activeIDPowerThresholdInDB", 0.0f);
            m_Variables.Add("alpha", 0.22f);
            m_Variables.Add("skipRxFilter", false);
            m_Variables.Add("channelAnalysisPhaseOffset", 0.0f);
            m_Variables.Add("codeLevelForPkCDE", 8);
            // ApplyRc1Rc2Analysis resets this to 2 before each flex-demod setup, so a different
            // value set here does not reach the engine.
            m_Variables.Add("codeWordLength", 2);
            m_Variables.Add("compensateIQImpairments", false);
            m_Variables.Add("demodAnalysisCodeIndex", 0);
            m_Variables.Add("demodAnalysisCodeLevel", 8);
            m_Variables.Add("demodAnalysisIQPart", "Q_PART");
            m_Variables.Add("demodAnalysisPCGInterval", 1);
            m_Variables.Add("demodAnalysisPCGOffset", 0);
            m_Variables.Add("doPreFrequencyEstimationFlag", true);
            m_Variables.Add("enableDemodOnlyMode", false);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            m_Variables.Add("estimateIQImpairments", false);
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("iqVectorRatio", 1.0f);
            m_Variables.Add("leastSignificantBitFirst", false);
            m_Variables.Add("maximumCodeLevel", 9);
            m_Variables.Add("minimumCodeLevelDownlink", 2);
            m_Variables.Add("minimumCodeLevelUplink", 2);
            m_Variables.Add("modFormatIDMode", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_Variables.Add("modFormatUserEntryV", initArrayF1);
            m_Variables.Add("ModFormatUserEntryValue", Cdma2kDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add("modFormatIDModeChannel", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_Variables.Add("multiCarrierFilter", true);
            m_Variables.Add("pnOffset", 0);
            m_Variables.Add("powerBurst", 0);
            m_Variables.Add("preambleSignature", 0);
            // The double and float literals here fix the stored types that SamplingFrequency and
            // SignalChipRate unbox.
            m_Variables.Add("samplingFrequency", 7.5e6);
            m_Variables.Add("signalChipRate", 3.84e6f);
            m_Variables.Add("spectralInversion", false);
            m_Variables.Add("suppressSCHFlag", true);
            m_Variables.Add("symbolBasedSyncCodeIndex", 0);
            m_Variables.Add("symbolBasedSyncCodeLevel", 9);
            m_Variables.Add("syncModeSelectionDownlink", Cdma2kDemodCommon.NextBopSyncModeDownlinkType.PICH);
            m_Variables.Add("syncSlotFormat", "0");
            m_Variables.Add("syncWithInvertedSCH", true);
            m_Variables.Add("totalNumSlots", 16);
            m_Variables.Add("useMultiChannelEstimator", false);

            // The initial Data value is a float[], not an ArraySegmentEx<float>, so Data reads as
            // null and the analysis methods skip input until a segment is assigned.
            float[] emptyArrayF = new float[1];
            m_Variables.Add("Data", emptyArrayF);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("activeChannelListV", initArrayF1);
            m_Variables.Add("activeChannelTauV", initArrayF1);
            m_Variables.Add("activeChannelThetaV", initArrayF1);
            m_Variables.Add("channelAnalysisDemodulatedSymbolBV", initArrayB);
            m_Variables.Add("ChannelAnalysisDemodulatedSymbolBVCwl", 2);
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV", initArrayF1);
            m_Variables.Add("channelAnalysisDespreadSymbolV", initArrayF1);
            m_Variables.Add("channelAnalysisModFormat", Cdma2kDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add("descrambledChipV", initArrayF1);
            // The four C2KGlobal* Variables receive vectors from either the code-domain results or
            // the flex-demod symbol results, depending on which path ran last.
            m_Variables.Add("C2KGlobalDecisionV", initArraySegF);
            m_Variables.Add("C2KGlobalEVMV", initArraySegF);
            m_Variables.Add("globalIQOffset", 0.0);
            m_Variables.Add("C2KGlobalMagErrorV", initArraySegF);
            m_Variables.Add("globalPeakEVM", 0.0);
            m_Variables.Add("C2KGlobalPhaseErrorV", initArraySegF);
            m_Variables.Add("globalRho", 0.0);
            m_Variables.Add("globalRmsEVM", 0.0);
            m_Variables.Add("globalRmsFrequencyError", 0.0);
            m_Variables.Add("globalRmsMagnitudeError", 0.0);
            m_Variables.Add("globalRmsPhaseError", 0.0);
            m_Variables.Add("normalizedCDEV", initArrayF1);
            m_Variables.Add("normalizedCDPV", initArrayF1);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("peakCdeCodeIndex", 0);
            m_Variables.Add("peakCdeCodeLevel", 0);
            m_Variables.Add("peakCdeIQPart", 1);
            m_Variables.Add("peakCdeValue", 0.0f);
            // Holds the adjusted time offset from RestoreCompositAnalysisTraces, not the raw
            // engine value.
            m_Variables.Add("timeOffset", 0.0);
            #endregion

        }

        /// <summary>
        /// Construct Variables exported by this Handler
        /// </summary>
        protected void ConstructFlexDemodOutput(Hashtable outputData)
        {
            // Builds the result slots the flex-demod engine fills. Hashtable.Add throws on a
            // duplicate key, so the table must be empty first, which ResetBebopInterface ensures
            // by clearing before calling this.
            var symbolDecisionPointV = new ManagedVector();
            var symbolEVMV = new ManagedVector();
            var symbolMagnitudeErrorV = new ManagedVector();
            var symbolPhaseErrorV = new ManagedVector();

            // Each output vector is bound to one of the handler's own segments, so results land in
            // segments sized by OnAllocateArraySegments.
            symbolDecisionPointV.Data = m_symbolDecisionPointV;
            symbolEVMV.Data = m_symbolEVMV;
            symbolMagnitudeErrorV.Data = m_symbolMagnitudeErrorV;
            symbolPhaseErrorV.Data = m_symbolPhaseErrorV;

            // Key names must match what RestoreFlexDemodTraces reads back.
            outputData.Add("symbolDecisionPointV", symbolDecisionPointV);
            outputData.Add("symbolEVMV", symbolEVMV);
            outputData.Add("symbolMagnitudeErrorV", symbolMagnitudeErrorV);
            outputData.Add("symbolPhaseErrorV", symbolPhaseErrorV);
            // Scalar slots start at 0.0, so if the engine writes nothing, the restored values read
            // as zero.
            outputData.Add("symbolRmsEVM", 0.0);
            outputData.Add("symbolPeakEVM", 0.0);
            outputData.Add("symbolRmsMagnitudeError", 0.0);
            outputData.Add("symbolRmsPhaseError", 0.0);
            outputData.Add("symbolRmsFrequencyError", 0.0);
            outputData.Add("symbolIQOffset", 0.0);
            outputData.Add("symbolRho", 0.0);
        }


        /// <summary>
        /// Construct Variables exported by this Handler
        /// </summary>
        protected void ConstructCompositAnalysisOutput(Hashtable outputData)
        {
            // Builds the code-domain result slots. Like the flex-demod table, it must be empty
            // beforehand because Add rejects duplicate keys.
            var globalDesicionPointsVector = new ManagedVector();
            var globalMagErrorVector = new ManagedVector();
            var globalPhaseErrorVector = new ManagedVector();
            var globalEvmVector = new ManagedVector();

            globalEvmVector.Data = m_globalEvmArray;
            globalMagErrorVector.Data = m_globalMagErrorArray;
            globalPhaseErrorVector.Data = m_globalPhaseErrorArray;
            globalDesicionPointsVector.Data = m_globalDesicionPointsArray;

            // The active-channel and normalized CDE/CDP slots get fresh ManagedVectors without
            // handler-owned data, unlike the four global vectors bound to member segments.
            outputData.Add("activeChannelListV", new ManagedVector());
            outputData.Add("activeChannelTauV", new ManagedVector());
            outputData.Add("activeChannelThetaV", new ManagedVector());
            outputData.Add("globalDecisionPointV", globalDesicionPointsVector);
            outputData.Add("globalEVMV", globalEvmVector);
            // Key names here must match those RestoreCompositAnalysisTraces reads and casts. The
            // vector entries are cast to ManagedVector and timeOffset is unboxed as double.
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalMagnitudeErrorV", globalMagErrorVector);
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalPhaseErrorV", globalPhaseErrorVector);
            outputData.Add("globalRho", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("normalizedCDEV", new ManagedVector());
            outputData.Add("normalizedCDPV", new ManagedVector());
            outputData.Add("numActiveChannels", 0);
            outputData.Add("peakCdeCodeIndex", 0);
            outputData.Add("peakCdeCodeLevel", 0);
            outputData.Add("peakCdeIQPart", 1);
            outputData.Add("peakCdeValue", 0.0f);
            outputData.Add("timeOffset", 0.0);



        }

        /// <summary>
        /// Set whether enabled (corrections applied) or disabled
        /// </summary>
        /// <include file='plugin.xml' path='plugin/class[@name="BebopCdpCdma2kHandler"]/docs/methodDoc[@name="Harness.Enabled"]/*'/>
        public override bool Enabled
        {
            set
            {
                // The base state is updated before resources change, so Setup and Execute see the
                // new flag even while preparation is running.
                base.Enabled = value;
                // Shares m_lock with the result-restoring methods, so tables are not rebuilt or
                // cleared in the middle of copying results.
                lock (m_lock)
                {
                    if (value)
                    {
                        // Rebuilds the engine output tables and empties the arrays. Data is reset
                        // to null, so a new capture must be assigned before analysis does
                        // anything.
                        PrepareResources();
                    }
                    else
                        ReleaseResources();

                }
            }

            // Reads the flag directly rather than through base.
            get { return m_Enabled; }
        }


        /// <summary>
        /// Setup before making measurement
        /// </summary>
        public void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopRhoCdma2kHandler");

            // Clearing the abort flag lets the next CompositeAnalysis or Rc1Rc2Analysis copy its
            // results. Both return before reading outputs while m_aborted is true.
            m_aborted = false;
        }


        /// <summary>
        /// Setup before making measurement
        /// </summary>
        /// <include file='plugin.xml' path='plugin/class[@name="BebopCdpCdma2kHandler"]/docs/methodDoc[@name="IHandler.Setup"]/*'/>
        public override void Setup()
        {
            // A disabled handler skips setup entirely, leaving any earlier abort flag in place.
            if (!m_Enabled)
                return;

            SetupTask();

            // Repeats the reset done in SetupTask, so the flag is cleared whichever entry point is
            // used.
            m_aborted = false;
        }

        /// <summary>
        /// Start measurement to calculate new assesments based on current captured data
        /// </summary>
        /// <include file='plugin.xml' path='plugin/class[@name="BebopCdpCdma2kHandler"]/docs/methodDoc[@name="IHandler.Execute"]/*'/>
        public override void Execute()
        {
            if (!m_Enabled)
                return;

            // Sync mode runs ExecuteTask on the calling thread. Async mode queues the "Execute"
            // method registered in the constructor.
            if (m_isSyncMode)
                ExecuteTask();
            else
                m_thread.SignalEvent("Execute");
        }

        /// <summary>
        /// Start command measurement to calculate new assesments based on current captured data
        /// </summary> 
        /// <param name="command"></param>
        public void Execute(string command)
        {
            if (!m_Enabled)
                return;

            // Prefixes the command, so "CompositeAnalysis" becomes "ExecuteCompositeAnalysis", the
            // only other name registered on the thread.
            string commandParam = "Execute" + command;

            // Needs an asynchronous handler, because m_thread is created only when the constructor
            // received isSync false.
            m_thread.SignalEvent(commandParam);
        }

        /// <summary>
        /// Preparte resources for execution, allocate arrays and load Nextbop
        /// </summary>
        public override void PrepareResources()
        {
            // reset all "shared memory" now that we are at the top of the stack
            ResetBebopInterface();
            // Runs after the tables are rebuilt. It sets Data to null and shrinks every result
            // segment to length 0 while keeping the segments that the new output vectors refer to.
            ClearArrayElements();

        }

        /// <summary>
        /// Release all resources this handler uses. This is will release array memory and the Nextbop DLL
        /// </summary>
        public override void ReleaseResources()
        {
            // Unlike PrepareResources, this only empties the tables without re-adding keys.
            // Enabling again, or Initialize(string), must rebuild them before the engine fills
            // them.
            ClearBebopInterface();
            ClearArrayElements();
        }

        /// <summary>
        /// Gets called when wigki wants to allocate any array memory.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void OnAllocateArraySegments(Object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Each segment gets its capacity now and is then resized to length 0, so it starts
            // empty. The decision-point capacity of 3072 is twice the 1536 given to the other
            // global arrays.
            AllocSegment(m_globalDesicionPointsArray, 3072).Resize(0);
            AllocSegment(m_globalMagErrorArray, 1536).Resize(0);
            AllocSegment(m_globalPhaseErrorArray, 1536).Resize(0);
            AllocSegment(m_globalEvmArray, 1536).Resize(0);

            // The per-symbol segments get 6144 elements each, four times the global error
            // capacity, again starting at length 0.
            AllocSegment(m_symbolDecisionPointV, 6144).Resize(0);
            AllocSegment(m_symbolMagnitudeErrorV, 6144).Resize(0);
            AllocSegment(m_symbolPhaseErrorV, 6144).Resize(0);
            AllocSegment(m_symbolEVMV, 6144).Resize(0);
        }

        /// <summary>
        /// One time initialization 
        /// </summary>
        /// <param name="mac"></param>
        /// <include file='plugin.xml' path='plugin/class[@name="BebopCdpCdma2kHandler"]/docs/methodDoc[@name="IHandler.Initialize2"]/*'/>
        public override void Initialize(IMac mac)
        {
            // Only traces. Mediator and radio-link setup happen in Initialize(string).
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopRhoCdma2kHandler");
        }

        /// <summary>
        /// One time initialization 
        /// </summary>
        /// <param name="mediatorName"></param>
        public virtual void Initialize(string mediatorName)
        {
            // The mediator name also becomes RadioLink, so passing "cdma2kDownlink" selects the
            // downlink branch of ExecuteTaskCompositeAnalysis.
            m_radioLink = mediatorName;
           
            // Without an engine interface, only the radio link is recorded and the output tables
            // are not rebuilt here.
            if (BebopInterface != null)
            {
                ResetBebopInterface();
                BebopInterface.setMediator(mediatorName);
            }
        }

        /// <summary>
        ///  apply Composite Analysis
        /// </summary>
        public void ApplyCompositeAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "BebopCdpCdma2kHandler");

            // get back current parameters and overwrite with changes to variables (if in a link).
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            // Both reads pass true and fill the shared tables with the engine's current values.
            // The assignments below then overwrite only the keys this handler controls.
            m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);

            // Exact, case-sensitive match. Any other RadioLink value falls into the uplink branch.
            if (RadioLink == "cdma2kDownlink")
            {
                // set parameters for downlink
                m_parameterDataCde["minimumCodeLevel"] = (int)m_Variables["minimumCodeLevelDownlink"].Value;
                // The downlink branch also turns on the 1xEV-DV and IS-95 feature flags.
                m_parameterDataCde["syncModeSelection"] = m_Variables["syncModeSelectionDownlink"].Value;
                m_parameterDataCde["enableOneXEVDVFeatures"] = true;
                m_parameterDataCde["enableIS95Features"] = true;
            }
            else 
            {
                // set parameters for uplink
                m_parameterDataCde["minimumCodeLevel"] = m_Variables["minimumCodeLevelUplink"].Value;

                // Converts the configured mask to 42 binary digits, most significant first. For
                // example, LongCodeMaskMs 5 gives a mask ending 1,0,1 at indexes 39 to 41, with
                // zeros elsewhere.
                long longCodeMask = (long)LongCodeMaskMs;
                int[] maskBin = new int[42];
                // The array allocated on the previous line is replaced by the one
                // GetBinLongCodeMask returns.
                maskBin = GetBinLongCodeMask(longCodeMask);
                
                bool[] longCodeBinMask = new bool[42];

                // Maps each digit to a bool, where any nonzero digit counts as true. The following
                // cast assumes getParameterData already placed a ManagedBitVector under
                // "c2kUplinkLongCodeMask".
                for (int i = 0; i<42;i++)
                {
                    if (maskBin[i] == 0)
                        longCodeBinMask[i] = false;
                    else
                        longCodeBinMask[i] = true;
                }
                ((ManagedBitVector)m_parameterDataCde["c2kUplinkLongCodeMask"]).Data = longCodeBinMask;
            }

            // These parameters are sent on both link directions. pnOffset and spectralInversion
            // are passed as stored.
            m_parameterDataCde["activeIDMode"] = m_Variables["activeIDMode"].Value;
            m_parameterDataCde["activeIDPowerThresholdInDB"] = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_parameterDataCde["alpha"] = m_Variables["alpha"].Value;
            m_parameterDataCde["maximumCodeLevel"] = m_Variables["maximumCodeLevel"].Value;
            m_parameterDataCde["codeLevelForPkCDE"] = m_Variables["codeLevelForPkCDE"].Value;
            m_parameterDataCde["evmIncludingIQOffset"] = m_Variables["evmIncludingIQOffset"].Value;
            m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            m_parameterDataCde["signalChipRate"] = m_Variables["signalChipRate"].Value;
            m_parameterDataCde["useMultiChannelEstimator"] = m_Variables["useMultiChannelEstimator"].Value;
            m_parameterDataCde["enableMultiChannelTimingCompensation"] = m_Variables["useMultiChannelEstimator"].Value; // just map it to parameters
            m_parameterDataCde["pnOffset"] = m_Variables["pnOffset"].Value;
            m_parameterDataCde["spectralInversion"] = m_Variables["spectralInversion"].Value;
            m_parameterDataCde["totalNumSlots"] = 6;

            // Parameters must be set before init so the engine initialises with them. Only init's
            // result survives in m_noError.
            m_noError = BebopInterface.setParameterData(m_parameterDataCde);
            // Runs after setParameterData so the engine picks up this call's parameters before
            // CompositeAnalysis calls go().
            m_noError = BebopInterface.init();
        }

        /// <summary>
        /// measure ratings
        /// </summary>
        public void CompositeAnalysis(bool IsCaptureDataChanged)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis Begin", "BebopCdpCdma2kHandler");

            if (IsCaptureDataChanged)
            { 
                // When new capture data is flagged but Data is not a segment, the method returns
                // before go(). No results are read, and ErrorCompositeAnalysis keeps its old
                // value.
                ArraySegmentEx<float> data = m_Variables["Data"].Value as ArraySegmentEx<float>;
                if (data == null)
                {
                    return;
                }
                int length = data.Length;
                // The sample count passed to the engine is capped at 200000. For example, a
                // 250000-element segment is sent with Length 200000, while a 1000-element one
                // keeps 1000.
                if (length > 200000)
                {
                    length = 200000;
                }

                // set samples
                //this does not need to be passed to Bebop by value
                //but can be passed by reference to save memory (see BebopRhoScsHandler for an example)
                m_inputDataVector.Data = data;
                // The segment is marked as complex data, and the same m_inputDataVector instance
                // is reused on every run.
                m_inputDataVector.Type = "Complex";
                m_inputDataVector.Length = length;

                // Boxed as object because setInputData receives the vector under the
                // "variableSampledV" input name.
                object mData = m_inputDataVector;

                m_noError = BebopInterface.setInputData("variableSampledV", mData);
            }

            // Synchronisation is re-enabled and the EVM slot index is reset to 0 before every
            // go(), including runs that reuse earlier samples.
            int evmSlotIndex = 0;
            m_noError = BebopInterface.setInputData("skipSynchronization", false);
            m_noError = BebopInterface.setInputData("evmSlotIndex", evmSlotIndex);

            // The error code is read right after go(), before the abort check, so it is kept even
            // when results are discarded.
            BebopInterface.go();
            m_errorCompositeAnalysis = BebopInterface.reportError();

            // An abort during go() skips reading outputs, so the previous results stay in the
            // Variables.
            if (m_aborted)
                return;

            // Passing false fills the pre-built m_outputData, whose vectors are bound to the
            // handler's segments.
            m_noError = BebopInterface.getOutputData(m_outputData, false);

            if (m_outputData != null)
            {
                    // Copies results into Variables and computes the adjusted timeOffset.
                    RestoreCompositAnalysisTraces(m_outputData);
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis End", "BebopRhoCdma2kHandler");
        }

        /// <summary>
        ///  apply Composite Analysis
        /// </summary>
        public void ApplyRc1Rc2Analysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyRc2Rc2", "BebopRhoCdma2kHandler");

            // get back current parameters and overwrite with changes to variables (if in a link).
            m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);

            // we will not pass along any other control values
            lock (m_lock)
            {
                // first set the control parameters from the variables
                // run SCH projection is really a flag
                // no changes from defaults in variables

                //'QPSK'|'OQPSK'|'QAM16'
                m_parameterDataCde["flexModulationFormat"] = m_Variables["FlexModulationFormat"].Value;
                //1|2|3|4 
                m_Variables["codeWordLength"].Value = 2;
                
                // The forced value 2 is written to both the Variable and the engine parameter, so
                // codeWordLength from outside has no effect here.
                m_parameterDataCde["codeWordLength"] = m_Variables["codeWordLength"].Value;
                m_parameterDataCde["measFilterType"] = m_Variables["MeasFilterType"].Value;
                m_parameterDataCde["refFilterType"] = m_Variables["RefFilterType"].Value;
                m_parameterDataCde["standardSetup"] = m_Variables["StandardSetup"].Value;
                m_parameterDataCde["symbolRate"] = m_Variables["signalChipRate"].Value;
                m_parameterDataCde["resultLengthInSymbol"] = m_Variables["ResultLengthInSymbol"].Value;
                // Unboxes as double first, then narrows. A direct float cast would fail because
                // the Variable holds a boxed double.
                m_parameterDataCde["samplingFrequency"] = (float) (double)m_Variables["samplingFrequency"].Value;
                m_parameterDataCde["spectralInversionFlag"] = m_Variables["spectralInversion"].Value;
                m_parameterDataCde["samplesPerSymbol"] = m_Variables["SamplesPerSymbol"].Value;
                m_parameterDataCde["preFrequencyEstimationFlag"] = m_Variables["doPreFrequencyEstimationFlag"].Value;
                
                // Inverts the EVM flag. With the default evmIncludingIQOffset true, the engine
                // receives compensateIQOffset false.
                m_parameterDataCde["compensateIQOffset"] = !(bool)m_Variables["evmIncludingIQOffset"].Value;

                // Sent under m_lock, so parameter setup does not interleave with result
                // restoration on another thread.
                m_noError = BebopInterface.setParameterData(m_parameterDataCde);
            }

            // only re-inits if a needed flag has changed, i.e. code word length, mod type, mod filter type
            bool reInitialized = BebopInterface.init();

            // set samples
            //this does not need to be passed to Bebop by value
            //but can be passed by reference to save memory (see BebopRhoScsHandler for an example)
            ArraySegmentEx<float> data = m_Variables["Data"].Value as ArraySegmentEx<float>;
            // When Data is not a segment, parameters and init have already been applied but no
            // input is passed. Rc1Rc2Analysis would then run on whatever input the engine already
            // holds.
            if (data == null)
            {
                return;
            }
            // Same 200000-sample cap as CompositeAnalysis.
            int length = data.Length;
            if (length > 200000)
            {
                length = 200000;
            }
            m_inputDataVector.Data = data;
            m_inputDataVector.Type = "Complex";
            m_inputDataVector.Length = length;

            object mData = m_inputDataVector;

            m_noError = BebopInterface.setInputData("variableSampledV", mData);
            }

        /// <summary>
        /// measure ratings
        /// </summary>
        public void Rc1Rc2Analysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteRc1Rc2 Begin", "BebopRhoCdma2kHandler");

            // Assumes ApplyRc1Rc2Analysis has just configured the FlexDemod EVM measurement and
            // its input.
            BebopInterface.go();
            m_errorCompositeAnalysis = BebopInterface.reportError();

            // On abort, the flex-demod results are not copied and the Variables keep their earlier
            // values.
            if (m_aborted)
                return;
            // Passes true, unlike the false used on the composite path.
            m_noError = BebopInterface.getOutputData(m_outputDataFlexDemod, true);

            if (m_outputDataFlexDemod != null)
            {
                    RestoreFlexDemodTraces(m_outputDataFlexDemod);
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteRc2Rc2 End", "BebopRhoCdma2kHandler");
        }


        /// <summary>
        /// Restore traces from measurement results
        /// </summary>
        /// <param name="bebopResults"></param>
        private void RestoreCompositAnalysisTraces(Hashtable bebopResults)
        {
            lock (m_lock)
            {
            // Each entry is cast to ManagedVector and its Data is stored, so a missing key would
            // fail here. The pre-built output table supplies every key read.
            m_Variables["C2KGlobalDecisionV"].Value = ((ManagedVector)bebopResults["globalDecisionPointV"]).Data;
            m_Variables["C2KGlobalEVMV"].Value = ((ManagedVector)bebopResults["globalEVMV"]).Data;
            m_Variables["C2KGlobalMagErrorV"].Value = ((ManagedVector)bebopResults["globalMagnitudeErrorV"]).Data;
            m_Variables["C2KGlobalPhaseErrorV"].Value = ((ManagedVector)bebopResults["globalPhaseErrorV"]).Data;

            m_Variables["activeChannelListV"].Value = ((ManagedVector)bebopResults["activeChannelListV"]).Data;
            m_Variables["activeChannelTauV"].Value = ((ManagedVector)bebopResults["activeChannelTauV"]).Data;
            m_Variables["activeChannelThetaV"].Value = ((ManagedVector)bebopResults["activeChannelThetaV"]).Data;
            m_Variables["normalizedCDEV"].Value = ((ManagedVector)bebopResults["normalizedCDEV"]).Data;
            m_Variables["normalizedCDPV"].Value = ((ManagedVector)bebopResults["normalizedCDPV"]).Data;
            
            // Scalars are copied as the engine boxed them.
            m_Variables["globalIQOffset"].Value = bebopResults["globalIQOffset"];
            m_Variables["globalPeakEVM"].Value = bebopResults["globalPeakEVM"];
            m_Variables["globalRho"].Value = bebopResults["globalRho"];
            m_Variables["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
            m_Variables["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
            m_Variables["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
            m_Variables["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
            m_Variables["numActiveChannels"].Value = bebopResults["numActiveChannels"];
            m_Variables["peakCdeCodeIndex"].Value = bebopResults["peakCdeCodeIndex"];
            m_Variables["peakCdeCodeLevel"].Value = bebopResults["peakCdeCodeLevel"];
            m_Variables["peakCdeIQPart"].Value = bebopResults["peakCdeIQPart"];
            m_Variables["peakCdeValue"].Value = bebopResults["peakCdeValue"];
            
            }

            // Adjusts the engine time offset in three steps. It subtracts the trigger time term,
            // wraps the value into one PN period centred on zero, then subtracts the PN offset and
            // wraps again.
            double tauOffset = (double)bebopResults["timeOffset"];
            double ajustedtauOffset = tauOffset;
            // Half the period is 13333.33, which sets the wrapping window. The step equals the
            // period divided by 512.
            double pnPeriod = 26666.6666667;
            double pnOffsetStep = 52.083333333333336;
            // apply trigger interpolator
      
            double TriggerInterpolatorTime = (double) m_Variables["TriggerInterpolatorTimeSr"].Value;
            // For example, a trigger time of 0 subtracts (0 + 0.00005) * 1e6 = 50, turning an
            // offset of 30000 into 29950.
            ajustedtauOffset = ajustedtauOffset - (TriggerInterpolatorTime + 0.00005) * 1000000;
            
            // adjust to be -13333 to 13333
            ajustedtauOffset = System.Math.IEEERemainder(ajustedtauOffset, pnPeriod);
            // IEEERemainder subtracts the nearest multiple of the period, so 29950 becomes 29950 -
            // 26666.67 = 3283.33. The checks wrap anything outside -13333.33 to 13333.33.
            if (ajustedtauOffset < -pnPeriod / 2)
                ajustedtauOffset += pnPeriod;
            else if (ajustedtauOffset > pnPeriod / 2)
                ajustedtauOffset -= pnPeriod;

            // apply PN offset
            int pnOffset = (int)m_Variables["pnOffset"].Value;
            // For example, pnOffset 2 gives 2 * 52.083 = 104.17, so 3283.33 becomes 3179.17.
            double nsPNOffset = pnOffset * pnOffsetStep;
            ajustedtauOffset -= nsPNOffset;

            // adjust to be -13333 to 13333 again
            ajustedtauOffset = System.Math.IEEERemainder(ajustedtauOffset, pnPeriod);
            // Wraps again because subtracting the PN offset can push the value outside the
            // half-period window. For example, pnOffset 300 subtracts 15625 from 3283.33, giving
            // -12341.67, which is still inside.
            if (ajustedtauOffset < -pnPeriod / 2)
                ajustedtauOffset += pnPeriod;
            else if (ajustedtauOffset > pnPeriod / 2)
                ajustedtauOffset -= pnPeriod;

            // Written outside the lock, unlike the other results.
            m_Variables["timeOffset"].Value = ajustedtauOffset;
            }
        /// <summary>
        /// Restore traces from measurement results
        /// </summary>
        /// <param name="bebopResults"></param>
        private void RestoreFlexDemodTraces(Hashtable bebopResults)
        {
            lock (m_lock)
            {
                // Symbol-level flex-demod results are stored under the same Variable names as the
                // code-domain globals, replacing whatever the composite path wrote.
                m_Variables["C2KGlobalDecisionV"].Value = ((ManagedVector)bebopResults["symbolDecisionPointV"]).Data;
                m_Variables["C2KGlobalEVMV"].Value = ((ManagedVector)bebopResults["symbolEVMV"]).Data;
                m_Variables["C2KGlobalMagErrorV"].Value = ((ManagedVector)bebopResults["symbolMagnitudeErrorV"]).Data;
                m_Variables["C2KGlobalPhaseErrorV"].Value = ((ManagedVector)bebopResults["symbolPhaseErrorV"]).Data;
                
                
                // Only these seven scalar globals are refreshed. Active-channel, CDE/CDP, peak CDE
                // and timeOffset Variables keep values from any earlier composite run.
                m_Variables["globalRmsEVM"].Value = bebopResults["symbolRmsEVM"];
                m_Variables["globalPeakEVM"].Value = bebopResults["symbolPeakEVM"];
                m_Variables["globalRmsMagnitudeError"].Value = bebopResults["symbolRmsMagnitudeError"];
                m_Variables["globalRmsPhaseError"].Value = bebopResults["symbolRmsPhaseError"];
                m_Variables["globalRmsFrequencyError"].Value = bebopResults["symbolRmsFrequencyError"];
                m_Variables["globalIQOffset"].Value = bebopResults["symbolIQOffset"];
                m_Variables["globalRho"].Value = bebopResults["symbolRho"];
            }
        }

        /// <summary>
        /// Clear Bebop Interface
        /// </summary> 
        public void ClearBebopInterface()
        {
            // Empties all four shared tables. The output tables lose their keys, so they must be
            // rebuilt by ResetBebopInterface before the engine fills them again.
            m_parameterDataCde.Clear();
            m_hwSetupData.Clear();
            m_outputData.Clear();
            m_outputDataFlexDemod.Clear();
        }

        /// <summary>
        /// Reset Bebop Interface
        /// </summary> 
        public void ResetBebopInterface()
        {
            // Clearing first is required, because the construct methods use Hashtable.Add, which
            // throws on keys that already exist.
            ClearBebopInterface();
            // Rebinds the output vectors to the handler's segments, so results fill them on the
            // next run.
            ConstructCompositAnalysisOutput(m_outputData);
            ConstructFlexDemodOutput(m_outputDataFlexDemod);
        }

        /// <summary>
        /// Execute the measurment: measured by Commondrv during Init
        /// </summary> 
        public void ExecuteTaskCompositeAnalysis()
        {
            // The downlink branch selects the cdma2kDownlink mediator and the NEXTBOP_CDE
            // measurement, then applies parameters before running. The mediator and measurement
            // must be set first, because ApplyCompositeAnalysis reads the engine's current
            // parameters for that measurement.
            if (RadioLink == "cdma2kDownlink")
            {
                {
                    BebopInterface.setMediator("cdma2kDownlink");
                    BebopInterface.setMeasurement("NEXTBOP_CDE");

                    ApplyCompositeAnalysis();
                    CompositeAnalysis(true);
                }
            }
            else  // Cdma2kUplink Cases
            {
                // Uplink with Rc1Rc2State false uses the same code-domain measurement under the
                // cdma2kUplink mediator, which takes the long-code-mask branch in
                // ApplyCompositeAnalysis.
                if (!Rc1Rc2State)
                {
                    BebopInterface.setMediator("cdma2kUplink");
                    BebopInterface.setMeasurement("NEXTBOP_CDE");

                    ApplyCompositeAnalysis();
                    CompositeAnalysis(true);
                }
                else
                {
                    // Rc1Rc2State true switches to the FlexDemod mediator and EVM measurement,
                    // whose results go through RestoreFlexDemodTraces.
                    BebopInterface.setMediator("FlexDemod");
                    BebopInterface.setMeasurement("EVM");

                    ApplyRc1Rc2Analysis();
                    Rc1Rc2Analysis();
                }

            }

            // Runs on every branch, including early returns for missing data or an abort, so
            // listeners are notified even when no new results were stored.
            OnCompleted();
        }

        /// <summary>
        /// Execute the measurment: measured by Commondrv during Init
        /// </summary> 
        public void ExecuteTask()
        {
            // Only traces begin and end. The measurement work is in ExecuteTaskCompositeAnalysis.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "BebopRhoCdma2kHandler");
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "BebopRhoCdma2kHandler");
        }

        /// <summary>
        /// rotiante to return long code mask binary conversion
        /// </summary>
        public static int[] GetBinLongCodeMask(long longCodeMask)
        {
            // Fills 42 digits with the most significant at index 0. Unwritten leading entries stay
            // 0.
            int[] binLongCodeMask = new int[42];

            long remainder = longCodeMask;
            long quotient = 0;
            for (int i = 0; i < 42; i++)
            {
                long divResult = 0;
                // Each step yields the next low bit as the remainder. For 5, the first step gives
                // quotient 2 and remainder 1, so index 41 becomes 1.
                quotient = System.Math.DivRem(remainder, 2, out divResult);
                // Once the quotient is 0 or 1, it is the final high bit. For 5, the second step
                // gives quotient 1 and remainder 0, so index 40 becomes 0, index 39 becomes 1, and
                // the loop stops. Inputs 0 and 1 stop at the first step.
                if (quotient<=1)
                {
                    binLongCodeMask[41 - i] = (int)divResult;
                    binLongCodeMask[41 - i - 1] = (int)quotient;
                    break;
                }
                else
                    binLongCodeMask[41 - i] = (int)divResult;
                // Continues with the quotient, shifting the value right by one bit per step.
                remainder = quotient;
            }
 
            // For non-negative masks that fit in 42 bits, the array holds exactly the binary form
            // of the input.
            return binLongCodeMask;
        }

        private void ClearArrayElements()
        {
            // release memory associated with arrays. 
            m_Variables["Data"].Value = null;
            // Shrinks every result segment to length 0 without releasing the allocations, so the
            // output vectors bound in the construct methods stay valid.
            m_globalDesicionPointsArray.Resize(0);
            m_globalMagErrorArray.Resize(0);
            m_globalPhaseErrorArray.Resize(0);
            m_globalEvmArray.Resize(0);
            m_symbolDecisionPointV.Resize(0);
            m_symbolEVMV.Resize(0);
            m_symbolMagnitudeErrorV.Resize(0);
            m_symbolPhaseErrorV.Resize(0);
        }

    }
}
