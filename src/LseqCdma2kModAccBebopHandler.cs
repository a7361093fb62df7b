/*
 * Runs a cdma2000 modulation-accuracy analysis on the BebopInterface engine. It uses code-domain
 * analysis (NEXTBOP_CDE), or a FlexDemod EVM analysis when RC1/RC2 is selected on any link other
 * than downlink. ExecuteTaskCompositeAnalysis picks the path from RadioLink and Rc1Rc2State, fills
 * the shared m_parameterDataCde table from the m_Variables settings through an Apply method, then
 * calls CompositeAnalysis or Rc1Rc2Analysis. Each run may analyse the capture twice into two slot
 * tables and publishes the attempt with the better rho into m_Variables. PrepareResources,
 * Initialize(string) and a change of Rc1Rc2State raise m_applyCompositeAnalysisNeeded, which makes
 * the next uplink run redo the full setup.
 */
using System;
using System.Diagnostics;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Bebop;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class takes care of all Bebop calls for LseqCdma2kModAcc measurement.
    /// </summary>
    public class LseqCdma2kModAccBebopHandler : LseqBebopHandlerBase
    {
        #region Enums

        /// <summary>
        /// Codes reported by the engine through reportError are stored raw in
        /// m_errorCompositeAnalysisInSlot. This file compares against none of them and only writes
        /// BEBOP_NO_ERROR when clearing. Values count on from 0, so BEBOP_NO_ERROR_DOWNLINK_PILOT
        /// through BEBOP_NO_ERROR_SIX_SLOT_FOUND are 1 to 8 and
        /// BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND is 9.
        /// </summary>
        public enum BebopError: int
        {
            BEBOP_NO_ERROR = 0,
            BEBOP_NO_ERROR_DOWNLINK_PILOT,
            BEBOP_NO_ERROR_UPLINK_PILOT,
            BEBOP_NO_ERROR_ONE_SLOT_FOUND,
            BEBOP_NO_ERROR_TWO_SLOT_FOUND,
            BEBOP_NO_ERROR_THREE_SLOT_FOUND,
            BEBOP_NO_ERROR_FOUR_SLOT_FOUND,
            BEBOP_NO_ERROR_FIVE_SLOT_FOUND,
            BEBOP_NO_ERROR_SIX_SLOT_FOUND,
            BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND,
            BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT,
            BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND,
            BEBOP_ERROR_NO_PILOT_BURST_FOUND,
            BEBOP_ERROR_NOT_AN_ACTIVE_SLOT,
            BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND,
            BEBOP_ERROR_MEMORY_FAILURE, 
            BEBOP_ERROR_NO_SYNC_CODE_FOUND,
            BEBOP_ERROR_PARM,
            BEBOP_ERROR_GENERIC,
            BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED,
            BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE,
            BEBOP_ERROR_PLL_FAILURE,
            BEBOP_ERROR_ZERO_DATA_LENGTH,
            BEBOP_ERROR_INCOMPLETE_BURST,
            /// <summary>
            /// Each standard-specific group restarts at a fixed base (1000, 2000, 3000, 4000) and
            /// counts up from there, so BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY is 1004 and
            /// BEBOP_LAST_ERROR is 4001.
            /// </summary>
            BEBOP_GSM_ERROR_RC_NO_BURST = 1000,
            BEBOP_GSM_ERROR_RC_SYNC_NOT_FOUND,
            BEBOP_GSM_ERROR_RC_BURST_TOO_SHORT,
            BEBOP_GSM_ERROR_RC_NO_BURST_IN_SPECIFIED_TIMESLOT,
            BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY,
            BEBOP_EDGE_ERROR_AM_TSC_NOT_FOUND = 2000,
            BEBOP_EDGE_ERROR_PM_TSC_NOT_FOUND,
            BEBOP_EDGE_ERROR_AMPM_TSC_NOT_FOUND,
            BEBOP_EDGE_EEROR_AMPM_TSC_INDEX_INCONSISTENT,
            BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000,
            BEBOP_WLAN_EEROR_NO_SDF_FOUND,
            BEBOP_WLAN_EEROR_INVALID_MOD_FMT,
            BEBOP_WLAN_EEROR_DATA_TOO_SHORT,
            BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE,
            BEBOP_GELATO_WARNING_NOT_SUFFICIENT_DATA = 4000,
            BEBOP_LAST_ERROR
        }

        #endregion

        #region Constant Field

        public const int BEBOP_INT_FALSE = 0;
        /// <summary>
        /// Number of analysis attempts kept per run: it sizes the slot result tables and the error
        /// array, whose indexes 0 and 1 hold the first attempt and the retry.
        /// </summary>
        public const int NUM_OF_MAX_SLOTS_FULL_MODE = 2;
        public const int NUM_OF_MERGIN_SLOTS = 7;
        /// <summary>
        /// Applied as a time in seconds. Multiplied by a sampling frequency in Hz it gives samples
        /// per slot, e.g. 7.5e6 × 0.00125 = 9375, and added to a time offset in seconds it shifts
        /// that offset by slots.
        /// </summary>
        private const double INTERVAL_PER_SLOT_IN_USEC = 0.00125;

        #endregion

        #region Members

        /// <summary>
        /// Result tables keyed by the boxed ints 0 and 1, one per attempt; the constructor fills
        /// each with zeroed result keys, and the engine writes into them through getOutputData.
        /// </summary>
        protected Hashtable m_outputDataSlot = new Hashtable();
        /// <summary>
        /// Parameter table shared by the CDE and FlexDemod setups. It is loaded from the engine
        /// only while empty, so clearing it makes the next Apply method fetch the engine's
        /// parameters again before overwriting the values this class controls.
        /// </summary>
        protected Hashtable m_parameterDataCde = new Hashtable();
        /// <summary>
        /// Raw engine error code for each attempt, reset to BEBOP_NO_ERROR at the start of every
        /// analysis run.
        /// </summary>
        protected int[] m_errorCompositeAnalysisInSlot = new int[NUM_OF_MAX_SLOTS_FULL_MODE];

        /// <summary>
        /// When true, the next uplink run in ExecuteTaskCompositeAnalysis sets mediator and
        /// measurement and sends the full parameter set; when false, only a changed sampling
        /// frequency is resent.
        /// </summary>
        private bool m_applyCompositeAnalysisNeeded;

        #endregion
        
        #region Properties

        /// <summary>
        /// The key "Rc1 &amp; Rc2 " ends in a space and must be spelled exactly so in every lookup.
        /// When true, the FlexDemod EVM path is used for any RadioLink other than "cdma2kDownlink".
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public bool Rc1Rc2State
        {
            get
            {
                return (bool)m_Variables["Rc1 & Rc2 "].Value;
            }
            set
            {
                // The other analysis needs its own engine set up again (mediator, measurement and
                // the type of the stored sampling frequency).
                if ((bool)m_Variables["Rc1 & Rc2 "].Value != value)
                    m_applyCompositeAnalysisNeeded = true;
                m_Variables["Rc1 & Rc2 "].Value = value;
            }
        }

        /// <summary>
        /// LongCodeMaskMs
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public double LongCodeMaskMs
        {
            // Read as a double and truncated to a long in ApplyCompositeAnalysis, then expanded
            // bit by bit into the uplink long code mask; e.g. 6.9 becomes 6, binary 110.
            get
            {
                return (double)m_Variables["LongCodeMaskMs"].Value;
            }
            set
            {
                m_Variables["LongCodeMaskMs"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k Rc1Rc2 ModAcc Parameters")]
        public string FlexModulationFormat
        {
            // Sent as flexModulationFormat only by ApplyRc1Rc2Analysis; AddVariables stores
            // "OQPSK" as the default.
            get
            {
                return (string)m_Variables["FlexModulationFormat"].Value;
            }
            set
            {
                m_Variables["FlexModulationFormat"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k Rc1Rc2 ModAcc Parameters")]
        public string MeasFilterType
        {
            // Sent as measFilterType in the RC1/RC2 setup; RefFilterType, ResultLengthInSymbol,
            // SamplesPerSymbol and StandardSetup below are likewise sent only by
            // ApplyRc1Rc2Analysis.
            get
            {
                return (string)m_Variables["MeasFilterType"].Value;
            }
            set
            {
                m_Variables["MeasFilterType"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k Rc1Rc2 ModAcc Parameters")]
        public string RefFilterType
        {
            get
            {
                return (string)m_Variables["RefFilterType"].Value;
            }
            set
            {
                m_Variables["RefFilterType"].Value = value;
            }
        }

        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k Rc1Rc2 ModAcc Parameters")]
        public int ResultLengthInSymbol
        {
            get
            {
                return (int)m_Variables["ResultLengthInSymbol"].Value;
            }
            set
            {
                m_Variables["ResultLengthInSymbol"].Value = value;
            }
        }       

        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k Rc1Rc2 ModAcc Parameters")]
        public int SamplesPerSymbol
        {
            get
            {
                return (int)m_Variables["SamplesPerSymbol"].Value;
            }
            set
            {
                m_Variables["SamplesPerSymbol"].Value = value;
            }
        }   

        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k Rc1Rc2 ModAcc Parameters")]
        public string StandardSetup
        {
            get
            {
                return (string)m_Variables["StandardSetup"].Value;
            }
            set
            {
                m_Variables["StandardSetup"].Value = value;
            }
        }  
        #endregion

        #region Cdma Properties

        /// <summary>
        /// CodeWordLength 2 /4
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int CodeWordLength
        {
            // ApplyRc1Rc2Analysis overwrites this value with 2 before sending it, and the CDE
            // setup does not send it, so a value set here does not reach the engine.
            get
            {
                return (int)m_Variables["codeWordLength"].Value;
            }
            set
            {
                m_Variables["codeWordLength"].Value = value;
            }
        }

        /// <summary>
        /// ActiveIDMode
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int ActiveIDMode
        {
            get
            {
                // The default stored by AddVariables is the enum value FULL_AUTO, which this
                // getter unboxes as int; ApplyCompositeAnalysis passes the stored object on
                // unchanged.
                return (int)m_Variables["activeIDMode"].Value;
            }
            set
            {
                m_Variables["activeIDMode"].Value = value;
            }
        }

        /// <summary>
        /// ActiveIDPowerThresholdInDB
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get
            {
                return (float)m_Variables["activeIDPowerThresholdInDB"].Value;
            }
            set
            {
                m_Variables["activeIDPowerThresholdInDB"].Value = value;
            }
        }

        /// <summary>
        /// Alpha
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public float Alpha
        {
            get
            {
                return (float)m_Variables["alpha"].Value;
            }
            set
            {
                m_Variables["alpha"].Value = value;
            }
        }

        /// <summary>
        /// CodeLevelForPkCDE
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int CodeLevelForPkCDE
        {
            get
            {
                return (int)m_Variables["codeLevelForPkCDE"].Value;
            }
            set
            {
                m_Variables["codeLevelForPkCDE"].Value = value;
            }
        }

        /// <summary>
        /// DemodAnalysisPCGInterval
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int DemodAnalysisPCGInterval
        {
            get
            {
                return (int)m_Variables["demodAnalysisPCGInterval"].Value;
            }
            set
            {
                m_Variables["demodAnalysisPCGInterval"].Value = value;
            }
        }

        /// <summary>
        /// DemodAnalysisPCGOffset
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int DemodAnalysisPCGOffset
        {
            // Used by CompositeAnalysis as the engine's evmSlotIndex for the first attempt, and
            // plus one for the retry; it is not an index into the slot tables.
            set { m_Variables["demodAnalysisPCGOffset"].Value = value; }
            get { return (int)m_Variables["demodAnalysisPCGOffset"].Value; }
        }

        /// <summary>
        /// DoPreFrequencyEstimationFlag
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public bool DoPreFrequencyEstimationFlag
        {
            get
            {
                // Sent as preFrequencyEstimationFlag only in the RC1/RC2 setup.
                return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value;
            }
            set
            {
                m_Variables["doPreFrequencyEstimationFlag"].Value = value;
            }
        }

        /// <summary>
        /// Evm Including IQ Offset
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public bool EvmIncludingIQOffset
        {
            // The CDE setup sends this as evmIncludingIQOffset, while the RC1/RC2 setup sends its
            // negation as compensateIQOffset, so true means no IQ offset compensation there.
            set { m_Variables["evmIncludingIQOffset"].Value = value; }
            get { return (bool)m_Variables["evmIncludingIQOffset"].Value; }
        }

        /// <summary>
        /// MaximumCodeLevel
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int MaximumCodeLevel
        {
            get
            {
                // Sent as maximumCodeLevel in the CDE setup.
                return (int)m_Variables["maximumCodeLevel"].Value;
            }
            set
            {
                m_Variables["maximumCodeLevel"].Value = value;
            }
        }

        /// <summary>
        /// MinimumCodeLevelUplink = 2,4,6
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int MinimumCodeLevelUplink
        {
            // ApplyCompositeAnalysis sends this as minimumCodeLevel for downlink and uplink runs
            // alike.
            set { m_Variables["minimumCodeLevelUplink"].Value = value; }
            get { return (int)m_Variables["minimumCodeLevelUplink"].Value; }
        }

        /// <summary>
        /// PnOffset
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int PnOffset
        {
            get
            {
                // Sent as pnOffset in the CDE setup.
                return (int)m_Variables["pnOffset"].Value;
            }
            set
            {
                m_Variables["pnOffset"].Value = value;
            }
        }

        /// <summary>
        /// Signal chip rate (1.2288 MHz for single; 2.4576 for MC)
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public float SignalChipRate
        {
            get
            {
                // Sent as signalChipRate in the CDE setup and as symbolRate in the RC1/RC2 setup.
                return (float)m_Variables["signalChipRate"].Value;
            }
            set
            {
                m_Variables["signalChipRate"].Value = value;
            }
        }

        /// <summary>
        /// SpectralInversion
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public bool SpectralInversion
        {
            get
            {
                // Sent as spectralInversion in the CDE setup and as spectralInversionFlag in the
                // RC1/RC2 setup.
                return (bool)m_Variables["spectralInversion"].Value;
            }
            set
            {
                m_Variables["spectralInversion"].Value = value;
            }
        }

        /// <summary>
        /// TotalNumSlots
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public int TotalNumSlots
        {
            get
            {
                // ApplyCompositeAnalysis sends a fixed totalNumSlots of 6, not this value (default
                // 16).
                return (int)m_Variables["totalNumSlots"].Value;
            }
            set
            {
                m_Variables["totalNumSlots"].Value = value;
            }
        }

        /// <summary>
        /// UseMultiChannelEstimator
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public bool UseMultiChannelEstimator
        {
            get
            {
                // Sent both as useMultiChannelEstimator and as
                // enableMultiChannelTimingCompensation in the CDE setup.
                return (bool)m_Variables["useMultiChannelEstimator"].Value;
            }
            set
            {
                m_Variables["useMultiChannelEstimator"].Value = value;
            }
        }

        /// <summary>
        /// EstimateC2kTimeOffset
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Parameters")]
        public bool EstimateC2kTimeOffset
        {
            // Sent only by the RC1/RC2 setup.
            set { m_Variables["estimateC2kTimeOffset"].Value = value; }
            get { return (bool)m_Variables["estimateC2kTimeOffset"].Value; }
        }

        #endregion

        #region cdma properties

        /// <summary>
        /// OutputDataSlot
        /// </summary> 
        public Hashtable OutputDataSlot
        {
            // Returns the live table itself, so callers see each run's engine output, including
            // the retry table whose timeOffset Rc1Rc2Analysis has shifted by two slots.
            get { return m_outputDataSlot; }
        }

        /// <summary>
        /// GlobalPeakEVM
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double GlobalPeakEVM
        {
            // Result setters write the same m_Variables entries that RestoreTracesBySlotIndex
            // overwrites after an analysis run, so a value set here lasts only until the next run
            // publishes.
            get { return (double)m_Variables["globalPeakEVM"].Value; }
            set { m_Variables["globalPeakEVM"].Value = value; }
        }

        /// <summary>
        /// GlobalRmsEVM
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double GlobalRmsEVM
        {
            get { return (double)m_Variables["globalRmsEVM"].Value; }
            set { m_Variables["globalRmsEVM"].Value = value; }
        }

        /// <summary>
        /// GlobalRmsMagnitudeError
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double GlobalRmsMagnitudeError
        {
            get { return (double)m_Variables["globalRmsMagnitudeError"].Value; }
            set { m_Variables["globalRmsMagnitudeError"].Value = value; }
        }

        /// <summary>
        /// GlobalRmsPhaseError
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double GlobalRmsPhaseError
        {
            get { return (double)m_Variables["globalRmsPhaseError"].Value; }
            set { m_Variables["globalRmsPhaseError"].Value = value; }
        }

        /// <summary>
        /// GlobalRmsFrequencyError
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double GlobalRmsFrequencyError
        {
            get { return (double)m_Variables["globalRmsFrequencyError"].Value; }
            set { m_Variables["globalRmsFrequencyError"].Value = value; }
        }

        /// <summary>
        /// GlobalIQOffset
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double GlobalIQOffset
        {
            get { return (double)m_Variables["globalIQOffset"].Value; }
            set { m_Variables["globalIQOffset"].Value = value; }
        }

        /// <summary>
        /// GlobalRho
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double GlobalRho
        {
            get { return (double)m_Variables["globalRho"].Value; }
            set { m_Variables["globalRho"].Value = value; }
        }

        /// <summary>
        /// PeakCdeValue
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public float PeakCdeValue
        {
            get { return (float)m_Variables["peakCdeValue"].Value; }
            set { m_Variables["peakCdeValue"].Value = value; }
        }

        /// <summary>
        /// PeakCdeCodeIndex
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public int PeakCdeCodeIndex
        {
            get { return (int)m_Variables["peakCdeCodeIndex"].Value; }
            set { m_Variables["peakCdeCodeIndex"].Value = value; }
        }

        /// <summary>
        /// NumActiveChannels
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public int NumActiveChannels
        {
            get { return (int)m_Variables["numActiveChannels"].Value; }
            set { m_Variables["numActiveChannels"].Value = value; }
        }

        /// <summary>
        /// TimeOffset
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public double TimeOffset
        {
            get { return (double)m_Variables["timeOffset"].Value; }
            set { m_Variables["timeOffset"].Value = value; }
        }

        /// <summary>
        /// ErrorCompositeAnalysisInSlot
        /// </summary> 
        [System.ComponentModel.CategoryAttribute("Lseq Cdma2k ModAcc Results")]
        public int[] ErrorCompositeAnalysisInSlot
        {
            // Returns the array itself, not a copy, so its contents change when the next analysis
            // run clears and refills it.
            get { return m_errorCompositeAnalysisInSlot; }
        } 
        #endregion

        #region Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public LseqCdma2kModAccBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
          // Add the cdma elements.
          AddElementsOutputData();
        }

        /// <summary>
        /// Class variables.
        /// </summary>
        private void AddVariables()
        {
            // The boxed type of each default fixes what the matching getter may cast to; for
            // example activeIDMode starts as an enum value, samplingFrequency as a double and
            // signalChipRate as a float.
            Cdma2kDemodCommon.ActiveIDModeType defaultActiveIDMode = Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO;

            // Class variables initialization.
            m_Variables.Add("Rc1 & Rc2 ", false);
            m_Variables.Add("LongCodeMaskMs", 0.0);
            m_Variables.Add("FlexModulationFormat", "OQPSK");
            m_Variables.Add("MeasFilterType", "NONE");
            m_Variables.Add("RefFilterType", "IS_95_BASE");
            m_Variables.Add("ResultLengthInSymbol", 1536);
            m_Variables.Add("SamplesPerSymbol", 4);
            m_Variables.Add("StandardSetup", "NONSTANDARD");
            m_Variables.Add("activeIDMode", defaultActiveIDMode);
            m_Variables.Add("activeIDPowerThresholdInDB", 0.0f);
            m_Variables.Add("alpha", 0.22f);
            m_Variables.Add("codeLevelForPkCDE", 8);
            m_Variables.Add("codeWordLength", 2);
            m_Variables.Add("demodAnalysisPCGInterval", 1);
            m_Variables.Add("demodAnalysisPCGOffset", 0);
            m_Variables.Add("doPreFrequencyEstimationFlag", true);
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("maximumCodeLevel", 9);
            m_Variables.Add("minimumCodeLevelUplink", 2);
            m_Variables.Add("pnOffset", 0);
            // Sampling frequency in Hz used by both setups; the CDE setup sends it as stored (a
            // double by default) and the RC1/RC2 setup converts it to float.
            m_Variables.Add("samplingFrequency", 7.5e+06);
            m_Variables.Add("signalChipRate", 1.2288e+06f);
            m_Variables.Add("spectralInversion", false);
            m_Variables.Add("totalNumSlots", 16);
            m_Variables.Add("useMultiChannelEstimator", false);
            m_Variables.Add("estimateC2kTimeOffset", false);
            m_Variables.Add("Data", MeasEngineBase.InitArraySegF);
            m_Variables.Add("AcquisitionPoints", 0);
            // Result entries start at zero so the result getters can be read before the first run;
            // their boxed types (double, int, float) must match those getters' casts.
            m_Variables.Add("globalIQOffset", 0.0);
            m_Variables.Add("globalPeakEVM", 0.0);
            m_Variables.Add("globalRho", 0.0);
            m_Variables.Add("globalRmsEVM", 0.0);
            m_Variables.Add("globalRmsFrequencyError", 0.0);
            m_Variables.Add("globalRmsMagnitudeError", 0.0);
            m_Variables.Add("globalRmsPhaseError", 0.0);
            m_Variables.Add("numActiveChannels", 0);      
            m_Variables.Add("peakCdeCodeIndex", 0);
            m_Variables.Add("peakCdeValue", 0.0f);
            m_Variables.Add("timeOffset", 0.0);
        }

        /// <summary>
        /// See MeasHandlerBase::ConstructVariables().
        /// </summary>
        protected override void ConstructVariables()
        {
            // Registers every setting and result key with its default; every getter and Apply
            // method in this class reads keys registered here.
            AddVariables();
        }

        /// <summary>
        /// See INewLseqMeasHandler::Enabled { set; }.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                // The base setter runs first and m_Enabled is assigned last, so while
                // PrepareResources runs the Enabled getter still reports the previous state.
                base.Enabled = value;
                lock (m_lock)
                {
                    // Only enabling prepares resources; disabling leaves the parameter table and
                    // the setup flag as they are.
                    if (value)
                    {
                        PrepareResources();
                    }
                }

                m_Enabled = value;
            }
        }

        /// <summary>
        /// See INewLseqMeasHandler::Setup().
        /// </summary>
        public override void Setup()
        {
        }

        /// <summary>
        /// See INewLseqMeasHandler::Execute().
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// See INewLseqMeasHandler::PrepareResources().
        /// </summary>
        public override void PrepareResources()
        {
            // Forces the next uplink run to repeat the full setup, and clearing the table makes
            // that setup reload the engine's parameters first.
            m_applyCompositeAnalysisNeeded = true;
            ClearBebopInterface();
        }

        /// <summary>
        /// See INewLseqMeasHandler::ReleaseResources().
        /// </summary>
        public override void ReleaseResources()
        {
        }

        /// <summary>
        /// Dummy Initialize method with mac instance.
        /// for ILseqMeasHandler inheritence.
        /// </summary>
        /// <param name="mac"> Mac instance.</param>
        public override void Initialize(IMac mac)
        {
            // Only traces the call; the mediator is set through Initialize(string) or setMediator.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "LseqCdma2kModAccBebopHandler");
            return;
        }

        /// <summary>
        /// Initialize this class.
        /// </summary>
        public virtual void Initialize(string mediatorName)
        {
            // Same reset as PrepareResources plus storing the link; the engine's mediator is
            // switched now only when an engine interface already exists.
            m_applyCompositeAnalysisNeeded = true;
            m_radioLink = mediatorName;
            if (BebopInterface != null)
            {
                ClearBebopInterface();
                BebopInterface.setMediator(mediatorName);
            }
        }

        public void ApplyCompositeAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqCdma2kModAccBebopHandler");

            // Loads the engine's full parameter set once, so keys not overwritten below come from
            // the engine; c2kUplinkLongCodeMask must be present there as a ManagedBitVector for
            // the cast further down.
            if (m_parameterDataCde.Count == 0)
            {
                m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);
            }

            m_parameterDataCde["minimumCodeLevel"] = m_Variables["minimumCodeLevelUplink"].Value;

            // Truncates toward zero; e.g. a mask of 6.0 yields digits ending 1, 1, 0 in the last
            // three entries.
            long longcodemask = (long)LongCodeMaskMs;

            int[] wpsLongCodeMask = new int[MeasModAccBebopConsts.MAX_PN_42];
            wpsLongCodeMask = GetBinLongCodeMask(longcodemask);

            bool[] data = new bool[MeasModAccBebopConsts.MAX_PN_42];
            // Converts the 0/1 digit array into the bool array the bit vector takes; any nonzero
            // entry counts as a set bit.
            for (int index = 0; index < MeasModAccBebopConsts.MAX_PN_42; index++)
            {
                if (wpsLongCodeMask[index] == 0)
                {
                    data[index] = false;
                }
                else
                {
                    data[index] = true;
                }
            }

            ((ManagedBitVector)m_parameterDataCde["c2kUplinkLongCodeMask"]).Data = data;

            // These copy the boxed values unchanged, so the engine receives the same types that
            // AddVariables or the setters stored.
            m_parameterDataCde["activeIDMode"] = m_Variables["activeIDMode"].Value;
            m_parameterDataCde["activeIDPowerThresholdInDB"] = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_parameterDataCde["alpha"] = m_Variables["alpha"].Value;
            m_parameterDataCde["maximumCodeLevel"] = m_Variables["maximumCodeLevel"].Value;
            m_parameterDataCde["codeLevelForPkCDE"] = m_Variables["codeLevelForPkCDE"].Value;
            m_parameterDataCde["evmIncludingIQOffset"] = m_Variables["evmIncludingIQOffset"].Value;
            // Stored unconverted (a double by default); the non-RC1/RC2 branch of
            // ExecuteTaskCompositeAnalysis later unboxes this entry as double.
            m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            m_parameterDataCde["signalChipRate"] = m_Variables["signalChipRate"].Value;
            m_parameterDataCde["useMultiChannelEstimator"] = m_Variables["useMultiChannelEstimator"].Value;
            m_parameterDataCde["enableMultiChannelTimingCompensation"] = m_Variables["useMultiChannelEstimator"].Value;
            m_parameterDataCde["pnOffset"] = m_Variables["pnOffset"].Value;
            m_parameterDataCde["spectralInversion"] = m_Variables["spectralInversion"].Value;
            m_parameterDataCde["totalNumSlots"] = 6;
            // The whole table is sent, then init applies it; m_noError keeps only the result of
            // the latest call.
            m_noError = BebopInterface.setParameterData(m_parameterDataCde);

            // Initialize Bebop for CDE measurement
            m_noError = BebopInterface.init();
        }

        public void ApplyCompositeAnalysisShort()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", "LseqCdma2kModAccBebopHandler");

            // Refreshes only the sampling frequency, keeping the rest of the table from the last
            // full setup, and stores it with the type each path later unboxes: double for CDE,
            // float for RC1/RC2.
            if (Rc1Rc2State == false)
            {
                m_parameterDataCde["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
            }
            else
            {
                m_parameterDataCde["samplingFrequency"] = Convert.ToSingle(m_Variables["samplingFrequency"].Value);
            }
            // The full table is resent and init repeated; mediator and measurement stay as set by
            // the last full setup.
            m_noError = BebopInterface.setParameterData(m_parameterDataCde);

            // Initialize Bebop for CDE measurement
            m_noError = BebopInterface.init();
        }

        /// <summary>
        /// ExecuteTaskCompositeAnalysis
        /// </summary>
        public void CompositeAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis Begin", "LseqCdma2kModAccBebopHandler");
            // Instantiate and set the bebop handlers.
            int indexShot = DemodAnalysisPCGOffset;
            // Index into the slot tables and error array, starting with the first attempt;
            // separate from indexShot, which is the engine's slot number.
            int indexForLeastError = 0;

            // Loads the capture into the engine, then clears both error entries so the retry entry
            // reads BEBOP_NO_ERROR when no retry happens.
            SetInputData();
            ClearErrorCompositeAnalysisInSlot();

            // Do composite analysis for the designated slot.
            m_noError = BebopInterface.setInputData("skipSynchronization", false);
            // The first attempt synchronises on the capture and analyses the slot given by
            // DemodAnalysisPCGOffset, writing into slot table 0.
            m_noError = BebopInterface.setInputData("evmSlotIndex", indexShot);
            BebopInterface.go();
            m_errorCompositeAnalysisInSlot[indexForLeastError] = BebopInterface.reportError();
            m_noError = BebopInterface.getOutputData((Hashtable)m_outputDataSlot[indexForLeastError], false);
            // This is the same table object just filled by getOutputData; its globalRho must be a
            // boxed double for the comparison below.
            Hashtable outputData = (Hashtable)OutputDataSlot[indexForLeastError];

            // Because the data is so bad if the globalRho is not 1.0, escape the second attempt.
            if ((double)outputData["globalRho"] < 0.99)
            {
                // The retry analyses the next slot, reusing the first attempt's synchronisation
                // through skipSynchronization, and writes into slot table 1.
                indexShot += 1;
                indexForLeastError = 1;

                m_noError = BebopInterface.setInputData("skipSynchronization", true);
                m_noError = BebopInterface.setInputData("evmSlotIndex", indexShot);
                BebopInterface.go();
                m_errorCompositeAnalysisInSlot[indexForLeastError] = BebopInterface.reportError();
                m_noError = BebopInterface.getOutputData((Hashtable)m_outputDataSlot[indexForLeastError], false);

                Hashtable outputData2 = (Hashtable)OutputDataSlot[indexForLeastError];

                // double check for lower error.
                if ((double)outputData2["globalRho"] < (double)outputData["globalRho"])
                {
                    // The retry is kept unless its rho is strictly lower; e.g. 0.95 then 0.97
                    // keeps slot 1, 0.95 then 0.90 returns to slot 0, and a tie keeps slot 1.
                    indexForLeastError = 0;
                }
            }

            // Just in case to remove some errors may be caused by the Rho issue.
            if (OutputDataSlot[indexForLeastError] != null)
            {
                // Publishes the chosen slot's values into m_Variables; the constructor creates
                // both entries, so this is null only if an entry is removed from the table.
                RestoreTracesBySlotIndex(indexForLeastError, (Hashtable)OutputDataSlot[indexForLeastError]);
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis End", "LseqCdma2kModAccBebopHandler");
        }

        public void ApplyRc1Rc2Analysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyRc2Rc2", "LseqCdma2kModAccBebopHandler");

            // Same lazy load as the CDE setup; switching Rc1Rc2State does not clear the table, so
            // if it still holds the CDE parameters no reload happens and the FlexDemod keys are
            // added or overwritten in place.
            if (m_parameterDataCde.Count == 0)
            {
                m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);
            }

            // The writes happen under m_lock, the lock the Enabled setter holds while
            // PrepareResources clears this table.
            lock (m_lock)
            {
                m_parameterDataCde["flexModulationFormat"] = m_Variables["FlexModulationFormat"].Value;
                // Forced to 2 both in the variable store and in the table, replacing whatever
                // CodeWordLength held.
                m_Variables["codeWordLength"].Value = 2;
                m_parameterDataCde["codeWordLength"] = m_Variables["codeWordLength"].Value;
                m_parameterDataCde["measFilterType"] = m_Variables["MeasFilterType"].Value;
                m_parameterDataCde["refFilterType"] = m_Variables["RefFilterType"].Value;
                m_parameterDataCde["standardSetup"] = m_Variables["StandardSetup"].Value;
                m_parameterDataCde["symbolRate"] = m_Variables["signalChipRate"].Value;
                m_parameterDataCde["resultLengthInSymbol"] = m_Variables["ResultLengthInSymbol"].Value;
                // Float here, unlike the CDE setup; the RC1/RC2 branch of
                // ExecuteTaskCompositeAnalysis unboxes this entry as float, which throws
                // InvalidCastException for a boxed double.
                m_parameterDataCde["samplingFrequency"] = Convert.ToSingle(m_Variables["samplingFrequency"].Value);
                m_parameterDataCde["spectralInversionFlag"] = m_Variables["spectralInversion"].Value;
                m_parameterDataCde["samplesPerSymbol"] = m_Variables["SamplesPerSymbol"].Value;
                m_parameterDataCde["preFrequencyEstimationFlag"] = m_Variables["doPreFrequencyEstimationFlag"].Value;
                // Inverted: including the IQ offset in EVM means not compensating for it.
                m_parameterDataCde["compensateIQOffset"] = !(bool)m_Variables["evmIncludingIQOffset"].Value;
                m_parameterDataCde["estimateC2kTimeOffset"] = (bool)m_Variables["estimateC2kTimeOffset"].Value;
                m_noError = BebopInterface.setParameterData(m_parameterDataCde);
            }

            bool bandwidth_in_range = BebopInterface.init();
        }

        /// <summary>
        /// Do Rc1Rc2
        /// </summary>
        public void Rc1Rc2Analysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteRc1Rc2 Begin", "LseqCdma2kModAccBebopHandler");
            int indexShot = 0;

            // Same preparation as CompositeAnalysis, but the engine runs once on the whole capture
            // without skipSynchronization or evmSlotIndex being set here.
            SetInputData();
            ClearErrorCompositeAnalysisInSlot();
            BebopInterface.go();
            // indexShot indexes the two-element slot arrays, so it starts at 0 whatever
            // DemodAnalysisPCGOffset holds, and the retry at indexShot + 1 stays inside the
            // arrays.
            m_errorCompositeAnalysisInSlot[indexShot] = BebopInterface.reportError();
            // Output lands in slot table 0; on this path symbolRho, not globalRho, is the quality
            // figure that decides on a retry.
            m_noError = BebopInterface.getOutputData((Hashtable)m_outputDataSlot[indexShot], true);

            Hashtable outputData = (Hashtable)OutputDataSlot[indexShot];

            if ((double)outputData["symbolRho"] < 0.99)
            {
                indexShot += 1;

                // Samples per slot, truncated; e.g. 7.5 MHz gives 9375, so the retry skips 18750
                // entries and covers the rest of the capture.
                int sampleForSlot = (int)(SamplingFrequency * INTERVAL_PER_SLOT_IN_USEC);
                int lengthOfSlot = m_inputDataVector.Length - (sampleForSlot * 2);
                ArraySegmentEx<float> fData = Data;
                // Without capture data the method returns before publishing, so m_Variables keeps
                // the previous run's results while slot table 0 already holds the new first
                // attempt.
                if (fData == null)
                    return;
                ArraySegmentEx<float> newData = fData.GetSubArray((sampleForSlot * 2), lengthOfSlot);
                // The input vector is retargeted to the trimmed view; each analysis run calls
                // SetInputData at its start before using it again.
                m_inputDataVector.Data = newData;
                m_inputDataVector.Type = "Complex";
                m_inputDataVector.Length = lengthOfSlot;

                // Only the input vector is resent; the parameters from the last setup stay in
                // effect.
                m_noError = BebopInterface.setInputData("variableSampledV", m_inputDataVector);
                BebopInterface.go();
                m_errorCompositeAnalysisInSlot[indexShot] = BebopInterface.reportError();
                m_noError = BebopInterface.getOutputData((Hashtable)m_outputDataSlot[indexShot], true);

                Hashtable outputData2 = (Hashtable)OutputDataSlot[indexShot];

                // The retry window starts two slots later in the capture, so 2 x 0.00125 is added to
                // keep its time offset measured against the start of the capture. That value is in
                // seconds, matching the 1e6 scaling applied later in RestoreTracesBySlotIndex.
                outputData2["timeOffset"] = (double)outputData2["timeOffset"] + INTERVAL_PER_SLOT_IN_USEC * 2;

                // Same strict comparison as CompositeAnalysis: a retry with equal or higher
                // symbolRho wins, and only then is its shifted timeOffset published.
                if ((double)outputData2["symbolRho"] < (double)outputData["symbolRho"])
                {
                    // Overwrite the 1st data.
                    indexShot = 0;
                }
            }

            // Just in case to remove some errors may be caused by the Rho issue.
            if (OutputDataSlot[indexShot] != null)
            {
                // Both slot tables stay filled; only the chosen one reaches m_Variables.
                RestoreTracesBySlotIndex(indexShot, (Hashtable)OutputDataSlot[indexShot]);
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteRc2Rc2 End", "LseqCdma2kModAccBebopHandler");
        }

        /// <summary>
        /// Sets the radio link and the Bebop mediator.
        /// </summary>
        /// <param name="radioLink"></param>
        public void setMediator(string radioLink)
        {
            // Sets the RadioLink value read by ExecuteTaskCompositeAnalysis and
            // RestoreTracesBySlotIndex, then switches the engine's mediator at once, without
            // touching the setup flag.
            RadioLink = radioLink;

            BebopInterface.setMediator(radioLink);
        }

        /// <summary>
        /// Copies one attempt's results into m_Variables, from which the result properties read.
        /// </summary>
        private void RestoreTracesBySlotIndex(int slotIndex, Hashtable bebopResults)
        {
            // Get additional measurement results
            if (RadioLink == "cdma2kUplink" && Rc1Rc2State == true)
            {
                // The FlexDemod EVM output names its figures with a symbol prefix; they are first
                // copied under the global names in the results table, so that table carries the
                // same keys as a CDE result, then published.
                bebopResults["globalRmsEVM"] = bebopResults["symbolRmsEVM"];
                bebopResults["globalPeakEVM"] = bebopResults["symbolPeakEVM"];
                bebopResults["globalRmsMagnitudeError"] = bebopResults["symbolRmsMagnitudeError"];
                bebopResults["globalRmsPhaseError"] = bebopResults["symbolRmsPhaseError"];
                bebopResults["globalRmsFrequencyError"] = bebopResults["symbolRmsFrequencyError"];
                bebopResults["globalIQOffset"] = bebopResults["symbolIQOffset"];
                bebopResults["globalRho"] = bebopResults["symbolRho"];

                m_Variables["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
                m_Variables["globalPeakEVM"].Value = bebopResults["globalPeakEVM"];
                m_Variables["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
                m_Variables["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
                m_Variables["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
                m_Variables["globalIQOffset"].Value = bebopResults["globalIQOffset"];
                m_Variables["globalRho"].Value = bebopResults["globalRho"];

                // Multiplied by 1e6 to turn the engine's seconds into microseconds;
                // numActiveChannels and the peak CDE values are not updated on this path and keep
                // their earlier values.
                double timeOffset = (double)bebopResults["timeOffset"];
                m_Variables["timeOffset"].Value = timeOffset * 1e6;
            }
            else 
            {
                // CDE results, and any RC1/RC2 run whose RadioLink is not exactly "cdma2kUplink",
                // are published as read, with timeOffset unscaled.
                m_Variables["globalIQOffset"].Value = bebopResults["globalIQOffset"];
                m_Variables["globalPeakEVM"].Value = bebopResults["globalPeakEVM"];
                m_Variables["globalRho"].Value = bebopResults["globalRho"];
                m_Variables["globalRmsEVM"].Value = bebopResults["globalRmsEVM"];
                m_Variables["globalRmsFrequencyError"].Value = bebopResults["globalRmsFrequencyError"];
                m_Variables["globalRmsMagnitudeError"].Value = bebopResults["globalRmsMagnitudeError"];
                m_Variables["globalRmsPhaseError"].Value = bebopResults["globalRmsPhaseError"];
                m_Variables["numActiveChannels"].Value = bebopResults["numActiveChannels"];
                m_Variables["peakCdeCodeIndex"].Value = bebopResults["peakCdeCodeIndex"];
                m_Variables["peakCdeValue"].Value = bebopResults["peakCdeValue"];
                m_Variables["timeOffset"].Value = bebopResults["timeOffset"];
            }
        }

        public void ClearBebopInterface()
        {
            // Clearing the table makes the next Apply method reload the engine's parameters.
            m_parameterDataCde.Clear();
        }

        public void ExecuteTaskCompositeAnalysis()
        {

            // Any RadioLink other than "cdma2kDownlink" takes the uplink branch. The downlink
            // branch redoes the full CDE setup on every run and ignores
            // m_applyCompositeAnalysisNeeded.
            if (RadioLink == "cdma2kDownlink")
            {
                BebopInterface.setMediator("cdma2kDownlink");
                BebopInterface.setMeasurement("NEXTBOP_CDE");

                ApplyCompositeAnalysis();
                CompositeAnalysis();
            }
            else
            {
                // On the uplink the full setup runs only while m_applyCompositeAnalysisNeeded is
                // set; otherwise only a changed sampling frequency is resent through
                // ApplyCompositeAnalysisShort.
                if (Rc1Rc2State == false)
                {
                    // 214 Q-Rate Full Mode && Rc1Rc2 Analysis not selected, calls BBOP to calc all measurement when first running.
                    if (m_applyCompositeAnalysisNeeded == true)
                    {
                        BebopInterface.setMediator("cdma2kUplink");
                        BebopInterface.setMeasurement("NEXTBOP_CDE");

                        ApplyCompositeAnalysis();
                        // Cleared only after the setup, so an exception during setup leaves the
                        // full setup pending for the next run.
                        m_applyCompositeAnalysisNeeded = false;
                    }
                    else
                    {
                        // The stored value is a double on this path, because
                        // ApplyCompositeAnalysis and ApplyCompositeAnalysisShort store it
                        // unconverted when RC1/RC2 is off. Switching RC1/RC2 asks for the full
                        // setup above (see Rc1Rc2State), so no value of the other type is read here.
                        double SamplingFreqInParameterData = (double)m_parameterDataCde["samplingFrequency"];
                        // Convert accepts whatever numeric type the variable holds; e.g. 7.5e6
                        // stored and 7.5e6 requested are equal and nothing is resent, while 1e7
                        // requested triggers the short setup.
                        double SamplingFreqInVariables = Convert.ToDouble(m_Variables["samplingFrequency"].Value);

                        // For only to changed the sampling frequency
                        if (SamplingFreqInVariables != SamplingFreqInParameterData)
                        {
                            ApplyCompositeAnalysisShort();
                        }
                    }

                    CompositeAnalysis();
                }
                else
                {
                    // Rc1 & Rc2 is selected, calls BBOP , Flex modulation edvice.
                    if (m_applyCompositeAnalysisNeeded == true)
                    {
                        BebopInterface.setMediator("FlexDemod");
                        BebopInterface.setMeasurement("EVM");

                        ApplyRc1Rc2Analysis();
                        m_applyCompositeAnalysisNeeded = false;
                    }
                    else
                    {
                        // The float comparison matches the float stored on this path by
                        // ApplyRc1Rc2Analysis and ApplyCompositeAnalysisShort; two frequencies
                        // that round to the same float count as unchanged.
                        float SamplingFreqInParameterData2 = (float)m_parameterDataCde["samplingFrequency"];
                        float SamplingFreqInVariables2 = Convert.ToSingle(m_Variables["samplingFrequency"].Value);

                        // For only to changed the sampling frequency
                        if (SamplingFreqInVariables2 != SamplingFreqInParameterData2)
                        {
                            ApplyCompositeAnalysisShort();
                        }
                    }

                    Rc1Rc2Analysis();
                }
            }
        }        

        /// <summary>
        /// To get logLongCodeMask.
        /// </summary>
        /// <returns>logLongCodeMask / RESULT</returns>
        public static int[] GetBinLongCodeMask(long longCodeMask)
        {
            // Binary digits of the mask, most significant first, right-aligned in an array of
            // MAX_PN_42 entries; leading entries not reached stay 0.
            int[] BinLonmCodeMask = new int[MeasModAccBebopConsts.MAX_PN_42];
            long CurrentVal = longCodeMask;
            for (int i = 0; i < MeasModAccBebopConsts.MAX_PN_42; i++)
            {
                long remainder = 0;
                // Each step takes the lowest binary digit as the remainder; once the quotient is 0
                // or 1 it is the top digit and is written one place further left before stopping.
                // For 6: 6/2 = 3 r 0 writes 0 at the last index, then 3/2 = 1 r 1 writes 1 and
                // then the quotient 1, giving ...0110.
                long quotient = Math.DivRem(CurrentVal, 2L, out remainder);
                if (quotient <= 1L)
                {
                    BinLonmCodeMask[MeasModAccBebopConsts.MAX_PN_42 - 1 - i] = (int)remainder;
                    BinLonmCodeMask[MeasModAccBebopConsts.MAX_PN_42 - i - 1 - 1] = (int)quotient;
                    break;
                }

                BinLonmCodeMask[MeasModAccBebopConsts.MAX_PN_42 - 1 - i] = (int)remainder;
                CurrentVal = quotient;
            }

            // If no early stop occurs the loop ends after MAX_PN_42 digits and any higher bits are
            // not represented.
            return BinLonmCodeMask;
        }

        protected void CreateOutputDataTable()
        {
            // Replaces both slot entries with empty tables, without the zeroed keys that
            // ConstructOutputDataSlot adds.
            for (int dataIndex = 0; dataIndex < NUM_OF_MAX_SLOTS_FULL_MODE; dataIndex++)
            {
                m_outputDataSlot[dataIndex] = new Hashtable();
            }
        }

        /// <summary>
        /// do AddElementOutputData
        /// </summary>
        protected void AddElementsOutputData()
        {
            // Run by the constructor: both slot tables get the zeroed result keys so
            // CompositeAnalysis and RestoreTracesBySlotIndex find them before any engine output,
            // and both error entries start at BEBOP_NO_ERROR.
            for (int dataIndex = 0; dataIndex < NUM_OF_MAX_SLOTS_FULL_MODE; dataIndex++)
            {
                m_outputDataSlot[dataIndex] = new Hashtable();
                ConstructOutputDataSlot((Hashtable)m_outputDataSlot[dataIndex], false);
                m_errorCompositeAnalysisInSlot[dataIndex] = (int)BebopError.BEBOP_NO_ERROR;
            }
        }
 
        private void ClearErrorCompositeAnalysisInSlot()
        {
            for (int index = 0; index < NUM_OF_MAX_SLOTS_FULL_MODE; index++)
            {
                m_errorCompositeAnalysisInSlot[index] = (int)BebopError.BEBOP_NO_ERROR;
            }
        }

        /// <summary>
        /// ConstructOutputDataSlot
        /// </summary>
        protected void ConstructOutputDataSlot(Hashtable outputData, bool isCaptureLengthTraceRequired)
        {
            // Hashtable.Add throws on an existing key, so the table passed in must not already
            // hold these names; the boxed types (double, int, float) match the casts used when
            // these values are compared or read back.
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalRho", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("peakCdeCodeIndex", 0);
            outputData.Add("peakCdeValue", 0f);
            outputData.Add("timeOffset", 0.0);
        }
           

        #endregion
    }
}
