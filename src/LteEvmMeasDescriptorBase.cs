/*
 * Runs the LTE EVM step of a list sequence. SetupMeasEngine sets resource-block and subcarrier
 * counts from the bandwidth, copies LteCevmInterface handler settings into the engine handler
 * through the MS or BTS branch, and then SetupListSequencerParamter overwrites the slot count.
 * CollectResultsFromMeasEngine clears every result field and refills it from the engine,
 * converting to dB, percent or dBm and using NOT_AVAILABLE_DOUBLE, NaN or -1 for missing data.
 * Pass/fail, amplitude correction and averaging then rework those fields, which the Get methods
 * read by ListSequencerLteEvmResults index. mLteEvmMeasEngineBase is not assigned here, yet setup
 * and collection both dereference it.
 */
namespace Agilent.SA.MAC
{
    using Agilent.SA.MAC.Sequencer;
    using Agilent.SA.MAC.Sequencer.MeasurementEngines;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using Agilent.TMFrameworkInternal;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public abstract class LteEvmMeasDescriptorBase : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Load resistance in ohms; it enters only the COMPENSATION offset that
        /// CollectResultsFromMeasEngine adds to the downlink power results.
        /// </summary>
        private const double IMPEDANCE = 50.0;
        /// <summary>
        /// Capacity of the per-RB arrays m_PwrPerRbAvg and m_PwrMarginPerRbAvg, and the RB count
        /// SetupMeasEngine assigns for BW_20; loops that index those arrays must stay below it.
        /// </summary>
        protected const int MAX_NUMBER_OF_RB_PER_SLOT = 100;
        /// <summary>
        /// 0x4b0 is 1200, twelve subcarriers for each of the 100 RBs above, the same 12:1 ratio
        /// every bandwidth case in SetupMeasEngine uses; it sizes m_EqFreqPerSlogAvg.
        /// </summary>
        protected const int MAX_NUMBER_OF_SUBCARRIER_PER_SLOT = 0x4b0;
        /// <summary>
        /// Upper bound for slot counts: both setup branches clamp the interface's LteMeasIntInSlots
        /// to it, SetupListSequencerParamter clamps nSlots to it, and collection asserts the
        /// per-slot equalizer rows stay within it.
        /// </summary>
        protected const int MAX_SUPPORTED_SLOTS = 20;
        public const int MAX_NUMBER_OF_INPUTCHANNEL = 8;
        /// <summary>
        /// Multiplied by the literal 8 it gives the 32-entry starting capacity of
        /// m_LteTimingOffsetPerAntennaAvgV and the bound its collection assert checks.
        /// </summary>
        public const int MAX_NUMBER_OF_RSPORT = 4;
        /// <summary>
        /// Set once in the constructor; when true, both setup branches also copy the TDD-only
        /// handler settings.
        /// </summary>
        protected bool m_isTDD;
        protected double m_IQOffset;
        protected double m_IQQuadError;
        protected double m_MagnitudeError;
        /// <summary>
        /// The four EC_F fields hold 10·log10 of ripple vector entries 14 to 17 and are set only
        /// when that vector has at least 18 entries.
        /// </summary>
        protected double m_MaxEC_F1;
        protected double m_MinEC_F1;
        protected double m_MaxEC_F2;
        protected double m_MinEC_F2;
        protected double m_PhaseError;
        protected double m_QOffset;
        /// <summary>
        /// Ripple results arrive as value/verdict pairs: the value fields hold linear numbers from
        /// ConverResultFromBebop (NaN when unavailable), and the _PassFail fields use -1 for no
        /// result, 0 for Pass and 1 for Fail.
        /// </summary>
        protected double m_RP12Avg;
        protected double m_RP12Avg_PassFail;
        protected double m_RP1Avg;
        protected double m_RP1Avg_PassFail;
        protected double m_RP2Avg;
        protected double m_RP2Avg_PassFail;
        protected double m_RP21Avg;
        protected double m_RP21Avg_PassFail;
        /// <summary>
        /// Active RB and subcarrier counts for the configured bandwidth, set by SetupMeasEngine and
        /// left alone by DoClearMeasurementResults; m_NumRBPerSlot bounds the in-band emission
        /// loop, and both counts bound the array loops in CalculateAverages.
        /// </summary>
        protected int m_NumSubCarrierPerSlot;
        protected int m_NumRBPerSlot;
        /// <summary>
        /// DoClearMeasurementResults writes (int)NOT_AVAILABLE_DOUBLE into these integer codes;
        /// GetMeasurementResult widens them back to double.
        /// </summary>
        protected int m_ResCellId;
        protected int m_ResPilotPRS;
        protected int m_ResSyncType;
        /// <summary>
        /// LTE time units in seconds, from a 0.5 ms slot up to a 10 ms frame;
        /// SetupListSequencerParamter subtracts one of them from AnalysisInterval and divides the
        /// rest by the slot duration.
        /// </summary>
        public const double LTE_SLOT_DURATION = 0.0005;
        public const double LTE_SUBFRAME_DURATION = 0.001;
        public const double LTE_HALFFRAME_DURATION = 0.005;
        public const double LTE_FRAME_DURATION = 0.01;
        protected int m_ResCpLengthMode;
        protected int m_ResSymTimeAdjust;
        /// <summary>
        /// Detected cell-ID group plus (sector − 1)/10, so group 12 and sector 2 give 12.1, which
        /// ResCellIdGroSecToString shows as "12/1".
        /// </summary>
        protected double m_ResCellIdGroSec;
        /// <summary>
        /// Filled from the in-band emission limit of allocated RBs in dB; clearing sets it to NaN
        /// rather than the sentinel, so CalculateAmplitudeCorrectedResults skips it when nothing
        /// was collected.
        /// </summary>
        protected double m_AllocatedRbPowerAverage;
        protected double m_DataEVM;
        /// <summary>
        /// A double because it takes the largest float active count among allocated RBs and is
        /// later averaged linearly across runs.
        /// </summary>
        protected double m_DetectedSlotsNum;
        protected double m_EVM;
        protected double m_EVMPk;
        protected double m_FreqErr;
        protected double m_IOffset;
        /// <summary>
        /// RB index of the smallest power margin among unallocated RBs, stored as a double so NaN
        /// can mean that no such RB was seen.
        /// </summary>
        protected double m_MinPwrMarginIndexAvg;
        protected double m_IQGainImbalance;
        protected double m_IQTimingSkew;
        protected double m_OSTxPower;
        protected double m_RefRxPower;
        protected double m_RefRxQuality;
        protected double m_RSEVM;
        protected double m_RSTxPower;
        protected double m_SymClkErr;
        protected double m_SyncCorr;
        /// <summary>
        /// Peak EVM positions: m_EVMPkIdx is a symbol index shifted by the analysis start and
        /// offset, and m_EVMSubcarPkIdx is a subcarrier index shifted by half the RB span; after
        /// averaging, both come from the run that supplied the held EVM peak.
        /// </summary>
        protected int m_EVMPkIdx;
        protected int m_EVMSubcarPkIdx;
        protected double m_TgppQam16EVM;
        protected double m_TgppQam64EVM;
        protected double m_TgppQpskEVM;
        /// <summary>
        /// Equalizer response in dB per subcarrier, filled only for uplink; entries past the
        /// collected length stay NaN from clearing.
        /// </summary>
        protected float[] m_EqFreqPerSlogAvg = new float[MAX_NUMBER_OF_SUBCARRIER_PER_SLOT];
        /// <summary>
        /// Starts with 32 entries, but a downlink collection points this field at the engine's
        /// vector, so its length can change and code that indexes it must use its current Length,
        /// not the constant.
        /// </summary>
        protected float[] m_LteTimingOffsetPerAntennaAvgV = new float[8*MAX_NUMBER_OF_RSPORT];
        /// <summary>
        /// Per-RB margin of emission limit over power, in dB; NaN for allocated RBs and for RBs
        /// past the valid count.
        /// </summary>
        protected float[] m_PwrMarginPerRbAvg = new float[MAX_NUMBER_OF_RB_PER_SLOT];
        /// <summary>
        /// Per-RB in-band emission power in dB, offset by PwrPerRBPye during collection and later
        /// by any amplitude correction.
        /// </summary>
        protected float[] m_PwrPerRbAvg = new float[MAX_NUMBER_OF_RB_PER_SLOT];
        /// <summary>
        /// Center frequency from the constructor; for MS it becomes LteFreqCenter and, for a
        /// user-specified band, both ends of the uplink range.
        /// </summary>
        private double mFrequency;
        /// <summary>
        /// SetupMeasEngine sets these to 50/600 for bandwidths of up to 50 RBs and to 100/1200
        /// above that.
        /// </summary>
        protected int mMaxNumberOfSupportedRB;
        protected int mMaxNumberOfSupportedSubcarriers;
        /// <summary>
        /// Length of the timing-offset vector from the latest downlink collection that had one;
        /// clearing does not reset it.
        /// </summary>
        protected int mSizeOflteTimingOffsetPerAntennaV;
        /// <summary>
        /// Engine whose handler the setup branches fill and whose result vectors collection reads,
        /// while most scalar results are read through mMeasEngine instead.
        /// </summary>
        protected LteEvmMeasEngineBase mLteEvmMeasEngineBase;
        /// <summary>
        /// USER_SPECIFIED turns off the ripple results and collapses the uplink frequency range to
        /// mFrequency.
        /// </summary>
        private Agilent.SA.Types.ListSequencerRadioBand mRadioBand;
        protected double m_CommonTrackingError;
        protected double m_TimeOffset;

        public double Frequency
        {
            get { return mFrequency; }
        }

        /// <summary>
        /// Returns 50 or 100 as decided in SetupMeasEngine, or, after CalculateAverages, the value
        /// held across runs.
        /// </summary>
        public int MaxSupportedNumberofRB
        {
            get { return mMaxNumberOfSupportedRB; }
        }

        public int MaxSupportedNumberofSubCarriers
        {
            get { return mMaxNumberOfSupportedSubcarriers; }
        }

        /// <summary>
        /// Number of timing-offset entries that the last downlink collection with a vector
        /// delivered, as opposed to the array's starting capacity of 32.
        /// </summary>
        public int SizeOflteTimingOffsetPerAntennaV
        {
            get { return mSizeOflteTimingOffsetPerAntennaV; }
        }

        /// <summary>
        /// Registers the descriptor under the LTE_EVM bitmap for both MS and BTS devices, stores
        /// the TDD flag, frequency and band the setup branches read, and clears results so that
        /// readers see unavailable markers before any run.
        /// </summary>
        public LteEvmMeasDescriptorBase(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency,
            Agilent.SA.Types.ListSequencerRadioBand radioBand, bool isTdd) : base(ListSequencerMeasBitMap.LTE_EVM, 
            analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            m_isTDD = isTdd;
            mFrequency = frequency;
            mRadioBand = radioBand;
            this.DoClearMeasurementResults();
        }

        /// <summary>
        /// Reports the IFBW variable as both the minimum IF bandwidth and the noise bandwidth
        /// limit; the unboxing cast throws InvalidCastException unless the stored value is a boxed
        /// double.
        /// </summary>
        public override void Prepare(Agilent.SA.Types.ListSequencerRadioStandard radioStandard,
            out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredIFBW = (double) m_Variables["IFBW"].Value;

            maxRequiredIFBWNoise = minRequiredIFBW;
            // Negative infinity sets no finite lower bound on the sample interval.
            minRequiredSampleInterval = double.NegativeInfinity;
        }

        /// <summary>
        /// Internal sampling rate is 2.5 times IFBW, so 10 MHz gives 25 MHz; it reads the same
        /// variable as Prepare, so the two stay consistent.
        /// </summary>
        public override double GetBebopInternalSamplingFrequency(Agilent.SA.Types.ListSequencerRadioStandard radioStandard)
        {
            double maxIFBW = (double) m_Variables["IFBW"].Value;

            return 2.5*maxIFBW;
        }

        /// <summary>
        /// Formats one scalar result for display by index: each case shows "---" plus the unit when
        /// NotAvailable flags the value, and otherwise shows the engineering-formatted value with
        /// its unit. Indices that GetMeasurementResult serves but this switch lacks, such as
        /// IOffset, DetectedSlotsNum or Min_ECF_1, reach the default branch and throw.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedResult = null;
            IFormatProvider EngFormatter = EngineeringFormatter.Default;

            switch ((ListSequencerLteEvmResults) resultNumber)
            {
                // mMeasOverallPassFail uses -1 for no verdict, 0 for Pass and any other value for
                // Fail, as CalculatePassFailTestResults sets it.
                case ListSequencerLteEvmResults.Overall_PassFail:
                    formattedResult = (mMeasOverallPassFail == -1 ? "---" :
                        (0 == mMeasOverallPassFail ? "Pass" : "Fail"));
                    break;
                case ListSequencerLteEvmResults.EVM:
                    formattedResult = (NotAvailable(m_EVM) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_EVM));
                    break;
                case ListSequencerLteEvmResults.ResSymTimeAdjust:
                    // The code shown here is the engine's reported adjustment minus 2, mapped to a
                    // label by ResSymTimeAdjustToString.
                    formattedResult = (NotAvailable(m_ResSymTimeAdjust) ? "--- " : ResSymTimeAdjustToString(m_ResSymTimeAdjust));
                    break;
                case ListSequencerLteEvmResults.EVMPk:
                    formattedResult = (NotAvailable(m_EVMPk) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_EVMPk));
                    break;
                case ListSequencerLteEvmResults.EVMPkIdx:
                    formattedResult = (NotAvailable(m_EVMPkIdx) ? "--- " : m_EVMPkIdx.ToString());
                    break;
                case ListSequencerLteEvmResults.EVMSubcarPkIdx:
                    formattedResult = (NotAvailable(m_EVMSubcarPkIdx) ? "--- " : m_EVMSubcarPkIdx.ToString());
                    break;
                case ListSequencerLteEvmResults.DataEVM:
                    formattedResult = (NotAvailable(m_DataEVM) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_DataEVM));
                    break;
                case ListSequencerLteEvmResults.TgppQpskEVM:
                    formattedResult = (NotAvailable(m_TgppQpskEVM) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_TgppQpskEVM));
                    break;
                case ListSequencerLteEvmResults.TgppQam16EVM:
                    formattedResult = (NotAvailable(m_TgppQam16EVM) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_TgppQam16EVM));
                    break;
                case ListSequencerLteEvmResults.TgppQam64EVM:
                    formattedResult = (NotAvailable(m_TgppQam64EVM) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_TgppQam64EVM));
                    break;
                case ListSequencerLteEvmResults.RSEVM:
                    formattedResult = (NotAvailable(m_RSEVM) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_RSEVM));
                    break;
                case ListSequencerLteEvmResults.RSTxPower:
                    formattedResult = (NotAvailable(m_RSTxPower) ? "--- dBm" : string.Format(EngFormatter, "{0:A4}dBm", m_RSTxPower));
                    break;
                case ListSequencerLteEvmResults.OSTxPower:
                    formattedResult = (NotAvailable(m_OSTxPower) ? "--- dBm" : string.Format(EngFormatter, "{0:A4}dBm", m_OSTxPower));
                    break;
                case ListSequencerLteEvmResults.FreqErr:
                    formattedResult = (NotAvailable(m_FreqErr) ? "--- Hz" : string.Format(EngFormatter, "{0:A4}Hz", m_FreqErr));
                    break;
                case ListSequencerLteEvmResults.SyncCorr:
                    // m_SyncCorr is already scaled to percent during collection, so only the sign
                    // is appended.
                    formattedResult = (NotAvailable(m_SyncCorr) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_SyncCorr));
                    break;
                case ListSequencerLteEvmResults.ResSyncType:
                    // The value comes from the engine handler's LteSyncType after
                    // DoPostProcessSyncType's downlink remap.
                    formattedResult = (NotAvailable(m_ResSyncType) ? "--- " : SyncTypeToStrig(m_ResSyncType));
                    break;
                case ListSequencerLteEvmResults.CommonTrackingError:
                    formattedResult = (NotAvailable(m_CommonTrackingError) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_CommonTrackingError));
                    break;
                case ListSequencerLteEvmResults.SymClkErr:
                    formattedResult = (NotAvailable(m_SymClkErr) ? "--- ppm" : string.Format(EngFormatter, "{0:A4}ppm", m_SymClkErr));
                    break;
                case ListSequencerLteEvmResults.TimeOffset:
                    formattedResult = (NotAvailable(m_TimeOffset) ? "--- s" : string.Format(EngFormatter, "{0:A4}s", m_TimeOffset));
                    break;
                case ListSequencerLteEvmResults.IQOffset:
                    formattedResult = (NotAvailable(m_IQOffset) ? "--- dB" : string.Format(EngFormatter, "{0:A4}dB", m_IQOffset));
                    break;
                case ListSequencerLteEvmResults.IQGainImbalance:
                    formattedResult = (NotAvailable(m_IQGainImbalance) ? "--- dB" : string.Format(EngFormatter, "{0:A4}dB", m_IQGainImbalance));
                    break;
                case ListSequencerLteEvmResults.IQQuadError:
                    // Quadrature error is shown in degrees exactly as the engine reports it; no
                    // conversion is applied.
                    formattedResult = (NotAvailable(m_IQQuadError) ? "--- °" : string.Format(EngFormatter, "{0:A4}°", m_IQQuadError));
                    break;
                case ListSequencerLteEvmResults.IQTimingSkew:
                    formattedResult = (NotAvailable(m_IQTimingSkew) ? "--- s" : string.Format(EngFormatter, "{0:A4}s", m_IQTimingSkew));
                    break;
                case ListSequencerLteEvmResults.ResCpLengthMode:
                    formattedResult = (NotAvailable(m_ResCpLengthMode) ? "--- " : CPLengthModeToString(m_ResCpLengthMode));
                    break;
                case ListSequencerLteEvmResults.ResCellIdGroSec:
                    // The group.sector double is shown as group/sector through
                    // ResCellIdGroSecToString.
                    formattedResult = (NotAvailable(m_ResCellIdGroSec) ? "--- " : ResCellIdGroSecToString(m_ResCellIdGroSec));
                    break;
                case ListSequencerLteEvmResults.ResCellId:
                    formattedResult = (NotAvailable(m_ResCellId) ? "--- " : m_ResCellId.ToString());
                    break;
                case ListSequencerLteEvmResults.ResPilotPRS:
                    formattedResult = (NotAvailable(m_ResPilotPRS) ? "--- %" : ResPilotPRSToString(m_ResPilotPRS));
                    break;
                case ListSequencerLteEvmResults.RefRxPower:
                    formattedResult = (NotAvailable(m_RefRxPower) ? "--- dBm" : string.Format(EngFormatter, "{0:A4}dBm", m_RefRxPower));
                    break;
                case ListSequencerLteEvmResults.RefRxQuality:
                    formattedResult = (NotAvailable(m_RefRxQuality) ? "--- dB" : string.Format(EngFormatter, "{0:A4}dB", m_RefRxQuality));
                    break;
                case ListSequencerLteEvmResults.MagnitudeError:
                    formattedResult = (NotAvailable(m_MagnitudeError) ? "--- %" : string.Format(EngFormatter, "{0:A4}%", m_MagnitudeError));
                    break;
                case ListSequencerLteEvmResults.PhaseError:
                    formattedResult = (NotAvailable(m_PhaseError) ? "--- rad" : string.Format(EngFormatter, "{0:A4}rad", m_PhaseError));
                    break;
                case ListSequencerLteEvmResults.RP1Avg:
                    formattedResult = (NotAvailable(m_RP1Avg) ? "--- " : string.Format(EngFormatter, "{0:A4}", m_RP1Avg));
                    break;
                case ListSequencerLteEvmResults.RP2Avg:
                    formattedResult = (NotAvailable(m_RP2Avg) ? "--- " : string.Format(EngFormatter, "{0:A4}", m_RP2Avg));
                    break;
                case ListSequencerLteEvmResults.RP12Avg:
                    formattedResult = (NotAvailable(m_RP12Avg) ? "--- " : string.Format(EngFormatter, "{0:A4}", m_RP12Avg));
                    break;
                case ListSequencerLteEvmResults.RP21Avg:
                    formattedResult = (NotAvailable(m_RP21Avg) ? "--- " : string.Format(EngFormatter, "{0:A4}", m_RP21Avg));
                    break;
                case ListSequencerLteEvmResults.RP1Avg_PassFail:
                    // The four ripple verdicts share the -1/0/1 coding from
                    // ConvertPassFailFromBebop, and after CalculateAverages they hold their
                    // MaxHold result.
                    formattedResult = (-1 == m_RP1Avg_PassFail ? "---" : (0 == m_RP1Avg_PassFail ? "Pass" : "Fail"));
                    break;
                case ListSequencerLteEvmResults.RP2Avg_PassFail:
                    formattedResult = (-1 == m_RP2Avg_PassFail ? "---" : (0 == m_RP2Avg_PassFail ? "Pass" : "Fail"));
                    break;
                case ListSequencerLteEvmResults.RP12Avg_PassFail:
                    formattedResult = (-1 == m_RP12Avg_PassFail ? "---" : (0 == m_RP12Avg_PassFail ? "Pass" : "Fail"));
                    break;
                case ListSequencerLteEvmResults.RP21Avg_PassFail:
                    formattedResult = (-1 == m_RP21Avg_PassFail ? "---" : (0 == m_RP21Avg_PassFail ? "Pass" : "Fail"));
                    break;
                default:
                    // Invariant culture keeps the message independent of the host's number format.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                        "Unexpected ListSequencerLteEvmResults value {0}", resultNumber));
            }
            return formattedResult;
        }

        /// <summary>
        /// Maps the pilot PRS code: 1 gives "3GPP", 4 gives "Custom", and any other value,
        /// including the unavailable marker, gives "--- ".
        /// </summary>
        private string ResPilotPRSToString(int resPilotPRS)
        {
            string strResult = null;

            switch (resPilotPRS)
            {
                case 1:
                    strResult = "3GPP";
                    break;
                case 4:
                    strResult = "Custom";
                    break;
                default:
                    strResult = "--- ";
                    break;
            }

            return strResult;
        }

        /// <summary>
        /// Renders the group.sector encoding with a slash, so 12.1 becomes "12/1"; when the sector
        /// is 1 the fraction is zero, and group 12 prints as just "12".
        /// </summary>
        private string ResCellIdGroSecToString(double resCellIdGroSec)
        {
            string strResult = resCellIdGroSec.ToString();

            strResult = strResult.Replace('.', '/');

            return strResult;
        }

        /// <summary>
        /// Codes 1 to 4 map to Start, End, Center and Custom; because collection subtracts 2 from
        /// the engine value, an engine report of 5 becomes 3 and shows "Center".
        /// </summary>
        private string ResSymTimeAdjustToString(int resSymTimeAdjust)
        {
            string strResult = null;
            switch (resSymTimeAdjust)
            {
                case 1:
                    strResult = "Start";
                    break;
                case 2:
                    strResult = "End";
                    break;
                case 3:
                    strResult = "Center";
                    break;
                case 4:
                    strResult = "Custom";
                    break;
                default:
                    strResult = "--- ";
                    break;
            }

            return strResult;
        }

        /// <summary>
        /// Maps sync-type codes to labels: 1 to 5 are signal types, 20 to 23 are RS on antenna
        /// ports 0 to 3, and unknown codes show "--- ".
        /// </summary>
        private string SyncTypeToStrig(int syncType)
        {
            string strResult = null;

            switch (syncType)
            {
                case 1: strResult = "P-SS"; break;
                case 2: strResult = "PUSCH-DMRS"; break;
                case 20: strResult = "Ant Port 0 RS"; break;
                case 21: strResult = "Ant Port 1 RS"; break;
                case 22: strResult = "Ant Port 2 RS"; break;
                case 23: strResult = "Ant Port 3 RS"; break;
                case 3: strResult = "PUCCH-DMRS"; break;
                case 4: strResult = "SRS"; break;
                case 5: strResult = "PRACH"; break;
                default: strResult = "--- "; break;
            }

            return strResult;
        }

        /// <summary>
        /// Labels only the two values DoPostProcessCPLength lets through; its unavailable marker
        /// falls to the default branch.
        /// </summary>
        private string CPLengthModeToString(int mode)
        {
            string strResult = null;

            switch (mode)
            {
                case (int)EvmCyclicPrefixMode.NORMAL: strResult = "Normal"; break;
                case (int)EvmCyclicPrefixMode.EXTENDED: strResult = "Extended"; break;
                default: strResult = "--- "; break;
            }

            return strResult;
        }

        /// <summary>
        /// Returns the stored value for an index with no formatting or unit conversion, so
        /// unavailable results come back as the raw NOT_AVAILABLE_DOUBLE or NaN, with integer
        /// fields widened to double; unknown indices throw.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = double.NaN;

            switch ((ListSequencerLteEvmResults) resultNumber)
            {
                case ListSequencerLteEvmResults.Overall_PassFail:
                    result = mMeasOverallPassFail;
                    break;
                case ListSequencerLteEvmResults.EVM:
                    result = m_EVM;
                    break;
                case ListSequencerLteEvmResults.ResSymTimeAdjust:
                    result = m_ResSymTimeAdjust;
                    break;
                case ListSequencerLteEvmResults.EVMPk:
                    result = m_EVMPk;
                    break;
                case ListSequencerLteEvmResults.EVMPkIdx:
                    result = m_EVMPkIdx;
                    break;
                case ListSequencerLteEvmResults.EVMSubcarPkIdx:
                    result = m_EVMSubcarPkIdx;
                    break;
                case ListSequencerLteEvmResults.DataEVM:
                    result = m_DataEVM;
                    break;
                case ListSequencerLteEvmResults.TgppQpskEVM:
                    result = m_TgppQpskEVM;
                    break;
                case ListSequencerLteEvmResults.TgppQam16EVM:
                    result = m_TgppQam16EVM;
                    break;
                case ListSequencerLteEvmResults.TgppQam64EVM:
                    result = m_TgppQam64EVM;
                    break;
                case ListSequencerLteEvmResults.RSEVM:
                    result = m_RSEVM;
                    break;
                case ListSequencerLteEvmResults.RSTxPower:
                    result = m_RSTxPower;
                    break;
                case ListSequencerLteEvmResults.OSTxPower:
                    result = m_OSTxPower;
                    break;
                case ListSequencerLteEvmResults.FreqErr:
                    result = m_FreqErr;
                    break;
                case ListSequencerLteEvmResults.SyncCorr:
                    result = m_SyncCorr;
                    break;
                case ListSequencerLteEvmResults.ResSyncType:
                    result = m_ResSyncType;
                    break;
                case ListSequencerLteEvmResults.CommonTrackingError:
                    result = m_CommonTrackingError;
                    break;
                case ListSequencerLteEvmResults.SymClkErr:
                    result = m_SymClkErr;
                    break;
                case ListSequencerLteEvmResults.TimeOffset:
                    result = m_TimeOffset;
                    break;
                case ListSequencerLteEvmResults.IQOffset:
                    result = m_IQOffset;
                    break;
                case ListSequencerLteEvmResults.IOffset:
                    result = m_IOffset;
                    break;
                case ListSequencerLteEvmResults.QOffset:
                    result = m_QOffset;
                    break;
                case ListSequencerLteEvmResults.IQGainImbalance:
                    result = m_IQGainImbalance;
                    break;
                case ListSequencerLteEvmResults.IQQuadError:
                    result = m_IQQuadError;
                    break;
                case ListSequencerLteEvmResults.IQTimingSkew:
                    result = m_IQTimingSkew;
                    break;
                case ListSequencerLteEvmResults.ResCpLengthMode:
                    result = m_ResCpLengthMode;
                    break;
                case ListSequencerLteEvmResults.ResCellIdGroSec:
                    result = m_ResCellIdGroSec;
                    break;
                case ListSequencerLteEvmResults.ResCellId:
                    result = m_ResCellId;
                    break;
                case ListSequencerLteEvmResults.ResPilotPRS:
                    result = m_ResPilotPRS;
                    break;
                case ListSequencerLteEvmResults.RefRxPower:
                    result = m_RefRxPower;
                    break;
                case ListSequencerLteEvmResults.RefRxQuality:
                    result = m_RefRxQuality;
                    break;
                case ListSequencerLteEvmResults.MagnitudeError:
                    result = m_MagnitudeError;
                    break;
                case ListSequencerLteEvmResults.PhaseError:
                    result = m_PhaseError;
                    break;
                case ListSequencerLteEvmResults.DetectedSlotsNum:
                    result = m_DetectedSlotsNum;
                    break;
                case ListSequencerLteEvmResults.NumOfRbPerSlot:
                    result = m_NumRBPerSlot;
                    break;
                case ListSequencerLteEvmResults.NumOfSubCarrierPerSlot:
                    result = m_NumSubCarrierPerSlot;
                    break;
                case ListSequencerLteEvmResults.RP1Avg:
                    result = m_RP1Avg;
                    break;
                case ListSequencerLteEvmResults.RP2Avg:
                    result = m_RP2Avg;
                    break;
                case ListSequencerLteEvmResults.RP12Avg:
                    result = m_RP12Avg;
                    break;
                case ListSequencerLteEvmResults.RP21Avg:
                    result = m_RP21Avg;
                    break;
                // Min/Max EC_F values are in dB and stay unavailable unless the ripple vector had
                // 18 or more entries.
                case ListSequencerLteEvmResults.Min_ECF_1:
                    result = m_MinEC_F1;
                    break;
                case ListSequencerLteEvmResults.Max_ECF_1:
                    result = m_MaxEC_F1;
                    break;
                case ListSequencerLteEvmResults.Min_ECF_2:
                    result = m_MinEC_F2;
                    break;
                case ListSequencerLteEvmResults.Max_ECF_2:
                    result = m_MaxEC_F2;
                    break;
                case ListSequencerLteEvmResults.RP1Avg_PassFail:
                    result = m_RP1Avg_PassFail;
                    break;
                case ListSequencerLteEvmResults.RP2Avg_PassFail:
                    result = m_RP2Avg_PassFail;
                    break;
                case ListSequencerLteEvmResults.RP12Avg_PassFail:
                    result = m_RP12Avg_PassFail;
                    break;
                case ListSequencerLteEvmResults.RP21Avg_PassFail:
                    result = m_RP21Avg_PassFail;
                    break;
                // Returns m_AllocatedRbPowerAverage, which collection fills from the emission
                // limit of allocated RBs in dB and amplitude correction may shift.
                case ListSequencerLteEvmResults.AllocatedRbPowerAverage:
                    result = m_AllocatedRbPowerAverage;
                    break;
                // The lowest-margin RB index is returned as a double, and it is NaN when no
                // unallocated RB was seen.
                case ListSequencerLteEvmResults.MinPwrMarginIndexAverage:
                    result = m_MinPwrMarginIndexAvg;
                    break;
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                        "Unexpected ListSequencerLteEvmResults value {0}", resultNumber));
            }
            return result;
        }

        /// <summary>
        /// Returns the descriptor's own arrays rather than copies, so a caller that writes into
        /// them changes stored results; unknown indices give null instead of throwing. Lengths are
        /// the array capacities, not the valid counts: entries past m_NumRBPerSlot or the collected
        /// subcarrier count are NaN after clearing.
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] result = null;

            switch ((ListSequencerLteEvmResults)resultNumber)
            {
                case ListSequencerLteEvmResults.EqFreqAverage_Array:
                    result = m_EqFreqPerSlogAvg;
                    break;
                case ListSequencerLteEvmResults.PwrPerRbAverage_Array:
                    result = m_PwrPerRbAvg;
                    break;
                case ListSequencerLteEvmResults.PwrMarginPerRbAverage_Array:
                    result = m_PwrMarginPerRbAvg;
                    break;
                case ListSequencerLteEvmResults.LteTimingOffsetPerAntennaAverage_Array:
                    result = m_LteTimingOffsetPerAntennaAvgV;
                    break;
                default:
                    result = null;
                    break;
            }

            return result;
        }

        /// <summary>
        /// A verdict of -1 counts as neither Pass nor Fail, so four -1 verdicts leave the overall
        /// value at -1. For example, -1, 0, -1, -1 gives Pass (0), and 0, 1, 0, 0 gives Fail (1).
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            // Resetting first stops a verdict from an earlier call from surviving when no ripple
            // test produced a result.
            mMeasOverallPassFail = -1;

            // Overall pass/fail is FAIL if any indvidual test result is FAIL.
            if (m_RP1Avg_PassFail == 1 || m_RP2Avg_PassFail == 1 || m_RP12Avg_PassFail == 1 || m_RP21Avg_PassFail == 1)
            {
                mMeasOverallPassFail = 1;
            }
            else if (m_RP1Avg_PassFail == 0 || m_RP2Avg_PassFail == 0 || m_RP12Avg_PassFail == 0 || m_RP21Avg_PassFail == 0)
            {
                // Otherwise PASS if any individual test result is PASS.
                mMeasOverallPassFail = 0;
            }

            // Returns true if the overall pass/fail result is FAIL.
            if (mMeasOverallPassFail == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads one run's results from the engine. Integrity flags are merged before clearing. The
        /// sync type and CP length are post-processed first because the peak-index arithmetic
        /// depends on them. Downlink (isDL) and uplink then get different result sets, and fields a
        /// path leaves untouched keep the markers DoClearMeasurementResults wrote.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // The as cast gives null for any other engine type, and the next line would then throw
            // NullReferenceException.
            var mLteEvmMeasEngine = mMeasEngine as LteEvmMeasEngineBase;

            // OR-ing keeps flags already set on the descriptor; clearing below does not touch
            // integrity, and the uplink row check may add MEAS_INSUFFICIENT_DATA later.
            mMeasurementIntegrity |= mLteEvmMeasEngine.Integrity;


            // Clearing before reading means any result the engine does not supply on this path
            // reports unavailable instead of a value from an earlier run.
            DoClearMeasurementResults();

            // EVM header results
            m_EVM = mLteEvmMeasEngine.BebopHandler.FofdmEVM;
            // The time-adjust code is reported only alongside a valid EVM, and NaN counts as
            // unavailable the same way the sentinel does.
            if (m_EVM == BebopMeasConstants.NOT_AVAILABLE_DOUBLE || double.IsNaN(m_EVM))
            {
                m_ResSymTimeAdjust = (int)BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            }
            else
            {
                // Engine values sit 2 above the 1-to-4 codes that ResSymTimeAdjustToString labels,
                // so an engine value of 3 becomes 1, "Start".
                m_ResSymTimeAdjust = mLteEvmMeasEngine.BebopHandler.LteReportedEvmSymTimeAdj - 2;
            }

            m_EVMPk = mLteEvmMeasEngine.BebopHandler.FofdmEVMPk;

            // isDL is true when the link direction is not LteLinkDir.UPLINK, and every branch below
            // keys off this flag: power, cell-ID and timing-offset results are filled only when it
            // is true, and the per-subcarrier flatness only when it is false. Changing the
            // comparison swaps which results each device gets.
            var isDL = (mLteEvmMeasEngine.BebopHandler.LteLinkDirection != (int) LteLinkDir.UPLINK) ? true : false;

            // fix bebop return for sync type
            var syncType = DoPostProcessSyncType(isDL);

            // In case of auto detect, update the cp length mode in interface
            // based on what is detected in Bebop measurement
            var cpLength = DoPostProcessCPLength();

            // Symbols per slot are 6 only for extended CP and 7 otherwise, including when the
            // detected CP is unavailable.
            var measIntInSymbols = cpLength == (int) EvmCyclicPrefixMode.EXTENDED ? 6 : 7;
            // Measurement offset
            var measOffsetInSlots = mLteEvmMeasEngine.BebopHandler.LteMeasOffsetInSlots;
            // add everything for generic slots
            var slotIdx = measIntInSymbols*mLteEvmMeasEngine.BebopHandler.LteAnalysisStartSlotIdx;
            // Converts the offset to symbols too: with normal CP, 1 offset slot and 3 offset
            // symbols give 7 + 3 = 10, so an engine peak index of 4 becomes 10 + 14 + 4 = 28
            // below.
            measOffsetInSlots = (measOffsetInSlots*measIntInSymbols) + mLteEvmMeasEngine.BebopHandler.LteMeasOffsetInSymbols;
            // Calculate Subcarrier offset
            var subCarOffset = (((int) m_Variables["MaxRbIndex"].Value + 1)*12)/2;
            // fix needed only for SRS in case of LTE
            if (syncType == (int) EvmSyncType.SRS)
            {
                // For SRS the offset grows twelvefold, so 600 becomes 7200, before it is
                // subtracted from the peak subcarrier index.
                subCarOffset *= 12;
            }

            // Both peak positions are withheld when the peak EVM itself is unavailable, so an
            // index never appears without its value.
            if (m_EVMPk == BebopMeasConstants.NOT_AVAILABLE_DOUBLE || double.IsNaN(m_EVMPk))
            {
                m_EVMPkIdx = BebopMeasConstants.NOT_AVAILABLE_INT32;

                m_EVMSubcarPkIdx = BebopMeasConstants.NOT_AVAILABLE_INT32;
            }
            else
            {
                // Adding the slot index, measurement offset and the evm peak index
                // dependency on measIntInSymbols to handle extended CP slots of 6 
                m_EVMPkIdx = measOffsetInSlots + slotIdx + (int) mLteEvmMeasEngine.BebopHandler.FofdmEVMPkIdx;

                // Subtracting the half span re-centres the index: an engine index of 650 with
                // offset 600 reports 50, and indices below the offset turn negative.
                m_EVMSubcarPkIdx = (int) mLteEvmMeasEngine.BebopHandler.FofdmEVMSubcarPkIdx - subCarOffset;
            }

            // Data, 3GPP per-modulation and RS EVM values are copied unchanged, sentinels
            // included.
            m_DataEVM = mLteEvmMeasEngine.BebopHandler.FofdmDataEVM;

            m_TgppQpskEVM = mLteEvmMeasEngine.BebopHandler.Lte3gppPxschQpskEVM;

            m_TgppQam16EVM = mLteEvmMeasEngine.BebopHandler.Lte3gppPxschQam16EVM;

            m_TgppQam64EVM = mLteEvmMeasEngine.BebopHandler.Lte3gppPxschQam64EVM;

            m_RSEVM = mLteEvmMeasEngine.BebopHandler.FofdmPilotEVM;

            // Downlink-only block: three absolute powers get the dBm offset and the cell identity
            // results are filled, while the uplink path leaves RefRxPower, RefRxQuality and the
            // cell fields at their cleared markers.
            if (isDL)
            {
                // -10·log10(50) + 30 ≈ -16.99 + 30 = 13.01 dB. The first term is the dB form of
                // dividing by the 50-ohm IMPEDANCE, and +30 steps from watts to milliwatts,
                // matching the dBm units these results are formatted with.
                double COMPENSATION = -10.0*Math.Log10(IMPEDANCE) + 30.0;      // -10*log10(impedance) + 30
                var rsTxPower = mLteEvmMeasEngine.BebopHandler.LteRSTP;

                // An unavailable reading keeps the sentinel instead of receiving the offset, so a
                // sentinel is never shifted into a plausible-looking dBm value.
                if (rsTxPower == BebopMeasConstants.NOT_AVAILABLE_DOUBLE || double.IsNaN(rsTxPower))
                {
                    m_RSTxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                }
                else
                {
                    m_RSTxPower = rsTxPower + COMPENSATION;
                }

                var osTxPower = mLteEvmMeasEngine.BebopHandler.LteOSTP;

                if (osTxPower == BebopMeasConstants.NOT_AVAILABLE_DOUBLE || double.IsNaN(osTxPower))
                {
                    m_OSTxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                }
                else
                {
                    m_OSTxPower = osTxPower + COMPENSATION;
                }

                var refRxPower = mLteEvmMeasEngine.BebopHandler.LteRSRP;

                if (refRxPower == BebopMeasConstants.NOT_AVAILABLE_DOUBLE || double.IsNaN(refRxPower))
                {
                    m_RefRxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                }
                else
                {
                    m_RefRxPower = refRxPower + COMPENSATION;
                }

                // Copied without COMPENSATION and formatted in dB rather than dBm.
                m_RefRxQuality = mLteEvmMeasEngine.BebopHandler.LteRSRQ;

                // Encodes group and sector in one double; for example, group 30 and sector 3 give
                // 30 + 2/10 = 30.2.
                m_ResCellIdGroSec = mLteEvmMeasEngine.BebopHandler.LteDetCellIdGroup + (mLteEvmMeasEngine.BebopHandler.LteDetCellIdSector - 1)/10.0;
                
                m_ResCellId = mLteEvmMeasEngine.BebopHandler.LteDetCellId;

                m_ResPilotPRS = mLteEvmMeasEngine.BebopHandler.LtePilotPRS;

                // Read through mLteEvmMeasEngineBase rather than the local engine reference used
                // above; a null vector leaves the current array as clearing left it.
                var lteTimingOffsetPerAntennaV = mLteEvmMeasEngineBase.BebopHandler._lteTimingOffsetPerAntennaV;
                if (lteTimingOffsetPerAntennaV != null)
                {
                    var data = (float[])lteTimingOffsetPerAntennaV.Data;
                    // The field now refers to the array that Data returned, so its length,
                    // recorded in the size property, follows the engine vector rather than the
                    // 32-entry capacity.
                    m_LteTimingOffsetPerAntennaAvgV = data;
                    mSizeOflteTimingOffsetPerAntennaV = m_LteTimingOffsetPerAntennaAvgV.Length;
                    // The assertion checks that the vector fits the 8 × MAX_NUMBER_OF_RSPORT = 32
                    // capacity; the assignment above has already happened either way.
                    AssertUtil.DebugAssert("lteTimingOffsetPerAntennaV", data.Length <= 8*MAX_NUMBER_OF_RSPORT);
                }
            }
            else
            {
                // Uplink results carry no transmit power figures, and these two are set explicitly
                // even though clearing has already marked them.
                m_RSTxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_OSTxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            }

            // Frequency error, common tracking error and symbol-clock error are taken as reported;
            // only SyncCorr among these is rescaled.
            m_FreqErr = mLteEvmMeasEngine.BebopHandler.FofdmFreqErr;

            var bebopSyncCorr = mLteEvmMeasEngine.BebopHandler.FofdmSyncCorr;
            // The correlation is scaled by 100 to match its percent display, so 0.97 becomes 97;
            // NaN or the sentinel stays unavailable.
            if (bebopSyncCorr == BebopMeasConstants.NOT_AVAILABLE_DOUBLE || double.IsNaN(bebopSyncCorr))
            {
                m_SyncCorr = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            }
            else
            {
                m_SyncCorr = bebopSyncCorr*100.0;
            }
            
            m_CommonTrackingError = mLteEvmMeasEngine.BebopHandler.FofdmCPE;

            m_SymClkErr = mLteEvmMeasEngine.BebopHandler.FofdmSymClkErr;

            // TimeOffset
            m_TimeOffset = mLteEvmMeasEngine.ResTimeOffset;

            // IQOffset is reported as raw value in Bebop.  Need to convert to dB here.
            if (mLteEvmMeasEngine.BebopHandler.FofdmIQOffset > 0)
            {
                // A raw offset of 0.001 gives -30 dB; zero or negative values have no logarithm
                // and are marked unavailable instead.
                m_IQOffset = 10.0*Math.Log10(mLteEvmMeasEngine.BebopHandler.FofdmIQOffset);
            }
            else
            {
                m_IQOffset = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            }

            m_IOffset = mLteEvmMeasEngine.BebopHandler.FofdmIOffset;

            m_QOffset = mLteEvmMeasEngine.BebopHandler.FofdmQOffset;

            // IQGainImbalance is reported as raw value in Bebop.  Need to convert to dB here.
            if (mLteEvmMeasEngine.BebopHandler.FofdmIQGainImb > 0)
            {
                // The 20·log10 form treats the imbalance as an amplitude ratio: 1.01 gives about
                // 0.086 dB and 1 gives 0 dB, and non-positive values are marked unavailable.
                m_IQGainImbalance = 20.0*Math.Log10(mLteEvmMeasEngine.BebopHandler.FofdmIQGainImb);
            }
            else
            {
                m_IQGainImbalance = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            }

            m_IQQuadError = mLteEvmMeasEngine.BebopHandler.FofdmIQQuadErr;

            m_IQTimingSkew = mLteEvmMeasEngine.BebopHandler.FofdmIQTimingSkew;

            // pick up extended diagnostics results if they are computed
            if (mLteEvmMeasEngine.BebopHandler.LteComputeMagPhaseErr)
            {
                // The engine handler's LteComputeMagPhaseErr is copied from the interface only for
                // MS, in SetupListSequencerParamter.
                m_MagnitudeError = mLteEvmMeasEngine.BebopHandler._MagnitudeError;

                m_PhaseError = mLteEvmMeasEngine.BebopHandler._PhaseError;
            }
            else
            {
                m_MagnitudeError = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;

                m_PhaseError = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            }

            // Get EQ Coeff. 1. Get number of slots
            var loopCnt = mLteEvmMeasEngineBase.BebopHandler.LteMeasIntInSlots;

            // 10·log10(20/1) ≈ 13.01 dB, added to every per-RB emission power and limit below;
            // 20/1 is integer division and evaluates to 20.
            double PwrPerRBPye = (10.0*Math.Log10(20/1));

            // Uplink only: the equalizer vectors are read and the row count checked, while
            // downlink leaves m_EqFreqPerSlogAvg at NaN.
            if (!isDL)  // not downlink
            {
                var lteEqFreqPerSlotResult = mLteEvmMeasEngineBase.BebopHandler._LteEqFreqPerSlotV2D;
                if (lteEqFreqPerSlotResult != null)
                {
                    var tempMat = (float[])lteEqFreqPerSlotResult.Data;
                    AssertUtil.DebugAssert("LTE-FDD slots out of range", lteEqFreqPerSlotResult.Rows <= MAX_SUPPORTED_SLOTS);
                    AssertUtil.DebugAssert("LTE-FDD subcarriers out of range",
                        lteEqFreqPerSlotResult.Cols <= MAX_NUMBER_OF_SUBCARRIER_PER_SLOT);

                    // Any row count different from the requested slots, such as 18 rows for a
                    // 20-slot request, flags insufficient data, yet the results below are still
                    // collected.
                    if (lteEqFreqPerSlotResult.Rows != loopCnt)
                    {
                        mMeasurementIntegrity |= IntegrityResult.MEAS_INSUFFICIENT_DATA;
                    }
                }

                // The averaged equalizer vector interleaves real and imaginary parts, so N complex
                // values occupy 2N floats and an odd trailing float is dropped by the integer
                // division.
                var lteAveEqFreqResult = mLteEvmMeasEngineBase.BebopHandler._LteAveEqFreqV;
                if (lteAveEqFreqResult != null)
                {
                    var tempMat = (float[]) lteAveEqFreqResult.Data;
                    AssertUtil.DebugAssert("LTE-FDD subcarriers out of range",
                        tempMat.Length/2 <= MAX_NUMBER_OF_SUBCARRIER_PER_SLOT);

                    // Each entry is |z|² in dB, which equals 20·log10|z|: re = im = 0.5 gives
                    // 10·log10(0.5) ≈ -3.01 dB, and a zero coefficient gives negative infinity.
                    for (var i = 0; i < tempMat.Length/2; i++)
                    {
                        var tempRealPart = tempMat[2*i];
                        var tempImagPart = tempMat[2*i + 1];
                        var tempSqrAbsValue = tempRealPart*tempRealPart + tempImagPart*tempImagPart;
                        m_EqFreqPerSlogAvg[i] = (float) (10*Math.Log10(tempSqrAbsValue));
                    }
                }
            }

            // Ripple results need both a vector and a named band, so for USER_SPECIFIED the values
            // become unavailable and the verdicts -1; a present but empty vector keeps the cleared
            // markers, which are the same values.
            var lteAveSpecRippleResult = mLteEvmMeasEngineBase.BebopHandler._LteAveragedSpectrumRippleV;
            if (lteAveSpecRippleResult != null && mRadioBand != ListSequencerRadioBand.USER_SPECIFIED)
            {
                var tempMat = (float[])lteAveSpecRippleResult.Data;
                var tempMatLength = tempMat.Length;
                var minAveSpectrumRippleECF1 = 0.0;
                var maxAveSpectrumRippleECF1 = 0.0;
                var minAveSpectrumRippleECF2 = 0.0;
                var maxAveSpectrumRippleECF2 = 0.0;
                if (tempMatLength != 0)
                {
                    // Entries 0 to 7 are four value/verdict pairs in the order RP1, RP2, RP12,
                    // RP21, and the assertion expects at least 14 entries.
                    AssertUtil.DebugAssert("LTE-FDD averaged Ripple out of range", lteAveSpecRippleResult.Length >= 14);
                    m_RP1Avg = ConverResultFromBebop(tempMat[0]);
                    m_RP1Avg_PassFail = ConvertPassFailFromBebop(tempMat[1]);
                    m_RP2Avg = ConverResultFromBebop(tempMat[2]);
                    m_RP2Avg_PassFail = ConvertPassFailFromBebop(tempMat[3]);
                    m_RP12Avg = ConverResultFromBebop(tempMat[4]);
                    m_RP12Avg_PassFail = ConvertPassFailFromBebop(tempMat[5]);
                    m_RP21Avg = ConverResultFromBebop(tempMat[6]);
                    m_RP21Avg_PassFail = ConvertPassFailFromBebop(tempMat[7]);
                    // Entries 14 to 17 are linear and are converted to dB, so 0.5 gives about
                    // -3.01 dB and 0 gives negative infinity; shorter vectors leave the four EC_F
                    // results unavailable.
                    if (lteAveSpecRippleResult.Length >= 18)
                    {
                        minAveSpectrumRippleECF1 = tempMat[14];
                        maxAveSpectrumRippleECF1 = tempMat[15];
                        minAveSpectrumRippleECF2 = tempMat[16];
                        maxAveSpectrumRippleECF2 = tempMat[17];
                        m_MinEC_F1 = 10*Math.Log10(minAveSpectrumRippleECF1);
                        m_MaxEC_F1 = 10*Math.Log10(maxAveSpectrumRippleECF1);
                        m_MinEC_F2 = 10*Math.Log10(minAveSpectrumRippleECF2);
                        m_MaxEC_F2 = 10*Math.Log10(maxAveSpectrumRippleECF2);
                    }
                }
            }
            else
            {
                m_RP1Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_RP2Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_RP12Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_RP21Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_MinEC_F1 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_MaxEC_F1 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_MinEC_F2 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_MaxEC_F2 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
                m_RP1Avg_PassFail = -1;
                m_RP2Avg_PassFail = -1;
                m_RP12Avg_PassFail = -1;
                m_RP21Avg_PassFail = -1;
            }

            // Inband emission result
            var lteAveInbandEmissionResult = mLteEvmMeasEngineBase.BebopHandler._LteAveInbandEmissionsPwrPerRBLayer0V;
            var lteAveInbandEmissionTestResult = mLteEvmMeasEngineBase.BebopHandler._LteAveInbandEmissionTestLimitPerRBLayer0V;
            var lteActiveNumResult = mLteEvmMeasEngineBase.BebopHandler._LteActiveNumPerRBLayer0V;
            if (lteAveInbandEmissionResult != null)
            {
                var emissionPower = (float[])lteAveInbandEmissionResult.Data;
                var emissionLimit = (float[])lteAveInbandEmissionTestResult.Data;
                var activeCounts = (float[])lteActiveNumResult.Data;
                AssertUtil.DebugAssert("LTE-FDD slots out of range", m_NumRBPerSlot <= MAX_NUMBER_OF_RB_PER_SLOT);

                var minPwrMargin = double.MaxValue;
                // The loop covers the smaller of the limit vector length and the bandwidth's RB
                // count, so 50 RBs against 100 limits gives 50, and entries past it stay NaN.
                var validCount = Math.Min(emissionLimit.Length, m_NumRBPerSlot);
                var allocatedRbLimitDb = double.NaN;

	            // Reset from the cleared marker to 0 so the largest-active-count search below
	            // starts from zero; it stays 0 if no RB is allocated.
	            m_DetectedSlotsNum = 0;
                for (var i = 0; i < validCount; i++)
                {
                    var Pwr_avg = emissionPower[i];
                    // An average of 1e-4 becomes -40 + 13.01 = -26.99 dB, and a limit of 1e-3
                    // becomes -16.99 dB, which leaves a 10 dB margin for an unallocated RB.
                    var Pwr_avg_dB = 10*Math.Log10(Pwr_avg) + PwrPerRBPye;
                    m_PwrPerRbAvg[i] = (float)Pwr_avg_dB;
                    var limit = emissionLimit[i];
                    var limitDb = 10*Math.Log10(limit) + PwrPerRBPye;
                    var PwrMarginTemp = double.NaN;
                    // A zero active count marks an unallocated RB. Only these get a margin, and
                    // because the test is strict, the first RB with the smallest margin supplies
                    // m_MinPwrMarginIndexAvg.
                    if (activeCounts[i] == 0)
                    {
                        PwrMarginTemp = limitDb - Pwr_avg_dB;
                        if (minPwrMargin > PwrMarginTemp)
                        {
                            minPwrMargin = PwrMarginTemp;
                            m_MinPwrMarginIndexAvg = i;
                        }
                    }
                    else
                    {
                        // For allocated RBs the limit of the last one in range is kept, so with
                        // several allocated RBs the final one wins; the inequality test only skips
                        // rewriting an equal value.
                        if (allocatedRbLimitDb != limitDb)
                        {
                            allocatedRbLimitDb = limitDb;
                        }

                        // m_DetectedSlotsNum keeps the largest active count seen among allocated
                        // RBs.
                        if(m_DetectedSlotsNum < activeCounts[i])
                            m_DetectedSlotsNum = activeCounts[i];
                    }
                    // Allocated RBs store NaN here, which later lets the minimum-margin search
                    // after averaging skip them.
                    m_PwrMarginPerRbAvg[i] = (float)PwrMarginTemp;
                }
                // NaN when no RB in range was allocated.
                m_AllocatedRbPowerAverage = allocatedRbLimitDb;
            }
        }

        /// <summary>
        /// Shifts absolute power results by AcqAmpCorr dB, skipping NaN entries, and leaves
        /// margins, RefRxQuality and EVM values alone. The correction is cast to float before the
        /// add, so a double result gets a float-rounded offset; 0.1 adds about 0.100000001.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // All 100 entries are visited; those past the valid RB count are NaN from clearing and
            // stay unchanged.
            for (var i = 0; i < MAX_NUMBER_OF_RB_PER_SLOT; i++)
            {
                if (!float.IsNaN(m_PwrPerRbAvg[i]))
                {
                    m_PwrPerRbAvg[i] += (float) AcqAmpCorr;
                }
            }

            if (!double.IsNaN(m_AllocatedRbPowerAverage))
            {
                // This field holds the allocated-RB limit in dB and is shifted the same way as the
                // powers.
                m_AllocatedRbPowerAverage += (float)AcqAmpCorr;
            }

            if (!double.IsNaN(m_OSTxPower))
            {
                m_OSTxPower += (float) AcqAmpCorr;
            }

            if (!double.IsNaN(m_RSTxPower))
            {
                m_RSTxPower += (float) AcqAmpCorr;
            }

            if (!double.IsNaN(m_RefRxPower))
            {
                m_RefRxPower += (float) AcqAmpCorr;
            }
        }

        /// <summary>
        /// Folds every descriptor in the list into this one with AveragingRemove.DoAverage, passing
        /// a 1-based repeatNumber as the count of runs seen so far. Counts, peaks and verdicts use
        /// hold methods, absolute dBm powers Logarithmic, most codes LastValue, and other values
        /// Linear. An empty list leaves values as they are, but the minimum-margin search at the
        /// end still runs.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            var repeatNumber = 0;

            // The foreach casts each element, so a list holding any other descriptor type throws
            // InvalidCastException.
            foreach (LteEvmMeasDescriptorBase current in measurements)
            {
                repeatNumber++;

                // The counts are combined before the arrays within each pass, so the array loops
                // below use the combined counts.
                m_NumSubCarrierPerSlot = (int) AveragingRemove.DoAverage(current.m_NumSubCarrierPerSlot,
                    m_NumSubCarrierPerSlot, repeatNumber, AveragingMethod.MinHold);

                m_NumRBPerSlot = (int) AveragingRemove.DoAverage(current.m_NumRBPerSlot, m_NumRBPerSlot,
                    repeatNumber, AveragingMethod.MinHold);

                mMaxNumberOfSupportedRB = (int) AveragingRemove.DoAverage(current.mMaxNumberOfSupportedRB, mMaxNumberOfSupportedRB,
                    repeatNumber, AveragingMethod.MaxHold);

                mMaxNumberOfSupportedSubcarriers = (int) AveragingRemove.DoAverage(current.mMaxNumberOfSupportedSubcarriers, mMaxNumberOfSupportedSubcarriers,
                    repeatNumber, AveragingMethod.MaxHold);

                m_EVM = AveragingRemove.DoAverage(current.m_EVM, m_EVM, repeatNumber, AveragingMethod.Linear);

                // Casting the averaged code to int truncates toward zero, so 2.5 becomes 2.
                m_ResSymTimeAdjust = (int) AveragingRemove.DoAverage(current.m_ResSymTimeAdjust, m_ResSymTimeAdjust, repeatNumber, AveragingMethod.Linear);

                m_EVMPk = AveragingRemove.DoAverage(current.m_EVMPk, m_EVMPk, repeatNumber, AveragingMethod.MaxHold);

                // Peak positions follow the run whose peak equals the held peak by exact double
                // comparison, and on a tie the later run's positions win.
                if (m_EVMPk == current.m_EVMPk)
                {
                    m_EVMPkIdx = current.m_EVMPkIdx;
                    m_EVMSubcarPkIdx = current.m_EVMSubcarPkIdx;
                }

                m_DataEVM = AveragingRemove.DoAverage(current.m_DataEVM, m_DataEVM, repeatNumber, AveragingMethod.Linear);

                m_TgppQpskEVM = AveragingRemove.DoAverage(current.m_TgppQpskEVM, m_TgppQpskEVM, repeatNumber, AveragingMethod.Linear);

                m_TgppQam16EVM = AveragingRemove.DoAverage(current.m_TgppQam16EVM, m_TgppQam16EVM, repeatNumber, AveragingMethod.Linear);

                m_TgppQam64EVM = AveragingRemove.DoAverage(current.m_TgppQam64EVM, m_TgppQam64EVM, repeatNumber, AveragingMethod.Linear);

                m_RSEVM = AveragingRemove.DoAverage(current.m_RSEVM, m_RSEVM, repeatNumber, AveragingMethod.Linear);

                // Absolute powers use Logarithmic averaging, while dB-valued offsets and errors
                // such as m_IQOffset use Linear.
                m_RSTxPower = AveragingRemove.DoAverage(current.m_RSTxPower, m_RSTxPower, repeatNumber, AveragingMethod.Logarithmic);

                m_OSTxPower = AveragingRemove.DoAverage(current.m_OSTxPower, m_OSTxPower, repeatNumber, AveragingMethod.Logarithmic);

                m_FreqErr = AveragingRemove.DoAverage(current.m_FreqErr, m_FreqErr, repeatNumber, AveragingMethod.Linear);

                m_SyncCorr = AveragingRemove.DoAverage(current.m_SyncCorr, m_SyncCorr, repeatNumber, AveragingMethod.Linear);

                // Codes that GetFormattedMeasurementResult maps to labels use LastValue, except
                // m_ResSymTimeAdjust and m_ResCellIdGroSec, which are averaged Linear.
                m_ResSyncType = (int) AveragingRemove.DoAverage(current.m_ResSyncType, m_ResSyncType, repeatNumber,
                    AveragingMethod.LastValue);

                m_SymClkErr = AveragingRemove.DoAverage(current.m_SymClkErr, m_SymClkErr, repeatNumber, AveragingMethod.Linear);

                m_CommonTrackingError = AveragingRemove.DoAverage(current.m_CommonTrackingError, m_CommonTrackingError, repeatNumber, AveragingMethod.Linear);

                m_TimeOffset = AveragingRemove.DoAverage(current.m_TimeOffset, m_TimeOffset, repeatNumber, AveragingMethod.Linear);

                m_IQOffset = AveragingRemove.DoAverage(current.m_IQOffset, m_IQOffset, repeatNumber, AveragingMethod.Linear);

                m_IOffset = AveragingRemove.DoAverage(current.m_IOffset, m_IOffset, repeatNumber, AveragingMethod.Linear);

                m_QOffset = AveragingRemove.DoAverage(current.m_QOffset, m_QOffset, repeatNumber, AveragingMethod.Linear);

                m_IQGainImbalance = AveragingRemove.DoAverage(current.m_IQGainImbalance, m_IQGainImbalance, repeatNumber, AveragingMethod.Linear);

                m_IQQuadError = AveragingRemove.DoAverage(current.m_IQQuadError, m_IQQuadError, repeatNumber,
                    AveragingMethod.Linear);

                m_IQTimingSkew = AveragingRemove.DoAverage(current.m_IQTimingSkew, m_IQTimingSkew, repeatNumber,
                    AveragingMethod.Linear);

                m_ResCpLengthMode = (int) AveragingRemove.DoAverage(current.m_ResCpLengthMode, m_ResCpLengthMode,
                    repeatNumber, AveragingMethod.LastValue);

                m_ResCellIdGroSec = AveragingRemove.DoAverage(current.m_ResCellIdGroSec, m_ResCellIdGroSec, repeatNumber, AveragingMethod.Linear);

                m_ResCellId = (int) AveragingRemove.DoAverage(current.m_ResCellId, m_ResCellId, repeatNumber, AveragingMethod.LastValue);

                m_ResPilotPRS = (int) AveragingRemove.DoAverage(current.m_ResPilotPRS, m_ResPilotPRS, repeatNumber,
                    AveragingMethod.LastValue);

                m_RefRxPower = AveragingRemove.DoAverage(current.m_RefRxPower, m_RefRxPower, repeatNumber, AveragingMethod.Logarithmic);

                m_RefRxQuality = AveragingRemove.DoAverage(current.m_RefRxQuality, m_RefRxQuality, repeatNumber, AveragingMethod.Linear);

                m_MagnitudeError = AveragingRemove.DoAverage(current.m_MagnitudeError, m_MagnitudeError, repeatNumber,
                    AveragingMethod.Linear);

                m_PhaseError = AveragingRemove.DoAverage(current.m_PhaseError, m_PhaseError, repeatNumber, AveragingMethod.Linear);

                m_DetectedSlotsNum = AveragingRemove.DoAverage(current.m_DetectedSlotsNum, m_DetectedSlotsNum, repeatNumber, AveragingMethod.Linear);

                m_RP1Avg = AveragingRemove.DoAverage(current.m_RP1Avg, m_RP1Avg, repeatNumber, AveragingMethod.Linear);

                m_RP2Avg = AveragingRemove.DoAverage(current.m_RP2Avg, m_RP2Avg, repeatNumber, AveragingMethod.Linear);

                m_RP12Avg = AveragingRemove.DoAverage(current.m_RP12Avg, m_RP12Avg, repeatNumber, AveragingMethod.Linear);

                m_RP21Avg = AveragingRemove.DoAverage(current.m_RP21Avg, m_RP21Avg, repeatNumber, AveragingMethod.Linear);

                m_MinEC_F1 = AveragingRemove.DoAverage(current.m_MinEC_F1, m_MinEC_F1, repeatNumber, AveragingMethod.Linear);

                m_MaxEC_F1 = AveragingRemove.DoAverage(current.m_MaxEC_F1, m_MaxEC_F1, repeatNumber, AveragingMethod.Linear);

                m_MinEC_F2 = AveragingRemove.DoAverage(current.m_MinEC_F2, m_MinEC_F2, repeatNumber, AveragingMethod.Linear);

                m_MaxEC_F2 = AveragingRemove.DoAverage(current.m_MaxEC_F2, m_MaxEC_F2, repeatNumber, AveragingMethod.Linear);

                // Ripple verdicts use MaxHold on the -1/0/1 coding, in which Fail is the largest
                // value and no-result the smallest.
                m_RP1Avg_PassFail = AveragingRemove.DoAverage(current.m_RP1Avg_PassFail, m_RP1Avg_PassFail, repeatNumber, AveragingMethod.MaxHold);

                m_RP2Avg_PassFail = AveragingRemove.DoAverage(current.m_RP2Avg_PassFail, m_RP2Avg_PassFail, repeatNumber, AveragingMethod.MaxHold);

                m_RP12Avg_PassFail = AveragingRemove.DoAverage(current.m_RP12Avg_PassFail, m_RP12Avg_PassFail, repeatNumber, AveragingMethod.MaxHold);

                m_RP21Avg_PassFail = AveragingRemove.DoAverage(current.m_RP21Avg_PassFail, m_RP21Avg_PassFail, repeatNumber, AveragingMethod.MaxHold);


                // Only entries below the combined subcarrier count are averaged; the rest of the
                // 1200 keep this object's own values.
                for (var i = 0; i < m_NumSubCarrierPerSlot; i++)
                {
                    m_EqFreqPerSlogAvg[i] = (float)AveragingRemove.DoAverage(current.m_EqFreqPerSlogAvg[i], m_EqFreqPerSlogAvg[i],
                                        repeatNumber, AveragingMethod.Linear);
                }

                // The loop bound is the shorter of the current run's vector and this object's own
                // array, which can differ after CollectResultsFromMeasEngine replaced either.
                for (var i = 0; i < Math.Min(current.m_LteTimingOffsetPerAntennaAvgV.Length, m_LteTimingOffsetPerAntennaAvgV.Length); i++)
                {
                    m_LteTimingOffsetPerAntennaAvgV[i] = (float)AveragingRemove.DoAverage(current.m_LteTimingOffsetPerAntennaAvgV[i], m_LteTimingOffsetPerAntennaAvgV[i],
                                        repeatNumber, AveragingMethod.Linear);
                }

                m_AllocatedRbPowerAverage = AveragingRemove.DoAverage(current.m_AllocatedRbPowerAverage, m_AllocatedRbPowerAverage, repeatNumber, AveragingMethod.Linear);

                // Per-RB power and margin are averaged over the combined RB count, and in each run
                // the margins of allocated RBs are NaN.
                for(var i = 0; i < m_NumRBPerSlot; i++)
                {
                    m_PwrPerRbAvg[i] = (float) AveragingRemove.DoAverage(current.m_PwrPerRbAvg[i], m_PwrPerRbAvg[i],
                        repeatNumber, AveragingMethod.Linear);

                    m_PwrMarginPerRbAvg[i] = (float) AveragingRemove.DoAverage(current.m_PwrMarginPerRbAvg[i], m_PwrMarginPerRbAvg[i],
                        repeatNumber, AveragingMethod.Linear);
                }
            }

            // After averaging, the lowest-margin RB is searched again over the averaged margins,
            // skipping NaN. The first smallest wins, and if every margin is NaN the index keeps
            // its previous value.
            var minPwrMargin = float.MaxValue;
            for (var i = 0; i < m_NumRBPerSlot; i++)
            {
                if (!float.IsNaN(m_PwrMarginPerRbAvg[i]) && m_PwrMarginPerRbAvg[i] < minPwrMargin)
                {
                    minPwrMargin = m_PwrMarginPerRbAvg[i];
                    m_MinPwrMarginIndexAvg = i;
                }
            }
        }

        /// <summary>
        /// Public clearing path; the constructor and collection call the private routine directly.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            this.DoClearMeasurementResults();
        }

        /// <summary>
        /// Maps the interface's transmission bandwidth to RB and subcarrier counts, picks the
        /// supported maximums, then fills the engine handler through the device branch. Always
        /// returns true.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            var retVal = true;

            var radioDevice = RadioDevice;

            // Settings come from the mode's LteCevmInterface registered under this measurement's
            // name, and SetupListSequencerParamter repeats the same lookup.
            var lteCevmInterface = ModeInterface.GetMeasInterface<LteCevmInterface>(mMeasurementName);
                
            var bandWidth = (LteBWType) lteCevmInterface.BebopHandler.LteTransmissionBW;

            // Set NumRBPerSlot
            m_NumRBPerSlot = 0;
            m_NumSubCarrierPerSlot = 0;
            // Each case keeps 12 subcarriers per RB (6/72, 15/180, 25/300, 50/600, 75/900 and
            // 100/1200); a bandwidth outside these cases leaves both counts at 0.
            switch (bandWidth)
            {
                case LteBWType.BW_1_PT4:
                    m_NumRBPerSlot = 6;
                    m_NumSubCarrierPerSlot = 72;
                    break;
                case LteBWType.BW_3:
                    m_NumRBPerSlot = 15;
                    m_NumSubCarrierPerSlot = 180;
                    break;
                case LteBWType.BW_5:
                    m_NumRBPerSlot = 25;
                    m_NumSubCarrierPerSlot = 300;
                    break;
                case LteBWType.BW_10:
                    m_NumRBPerSlot = 50;
                    m_NumSubCarrierPerSlot = 600;
                    break;
                case LteBWType.BW_15:
                    m_NumRBPerSlot = 75;
                    m_NumSubCarrierPerSlot = 900;
                    break;
                case LteBWType.BW_20:
                    //extra check to the max value of m_NumRBPerSlot.
                    m_NumRBPerSlot = MAX_NUMBER_OF_RB_PER_SLOT;
                    m_NumSubCarrierPerSlot = MAX_NUMBER_OF_SUBCARRIER_PER_SLOT;
                    break;
            }

            // Bandwidths of up to 50 RBs, including the unmatched 0 case, report 50 RBs and 600
            // subcarriers as the supported maximum, and larger ones report 100 and 1200.
            if (m_NumRBPerSlot <= 50)
			{
                mMaxNumberOfSupportedRB = 50;
                mMaxNumberOfSupportedSubcarriers = 600;
            }
            else
            {
                mMaxNumberOfSupportedRB = MAX_NUMBER_OF_RB_PER_SLOT;
                mMaxNumberOfSupportedSubcarriers = MAX_NUMBER_OF_SUBCARRIER_PER_SLOT;
            }
            // MS and BTS are tested separately, so a device that is neither skips all engine setup
            // and the method still returns true.
            if (radioDevice == RadioDevice.MS)
            {
                SetupMeasEngine_MS(lteCevmInterface);
                // SetupListSequencerParamter has to follow the device branch because it overwrites
                // the slot interval, result length and slot offset that the branch copied.
                SetupListSequencerParamter();
            }

            if (radioDevice == RadioDevice.BTS)
            {
                SetupMeasEngine_BTS(lteCevmInterface);
                SetupListSequencerParamter();
            }

            return retVal;
        }

        /// <summary>
        /// Copies MS settings one to one from the interface handler into the engine handler, after
        /// clamping the interface's slot interval to MAX_SUPPORTED_SLOTS.
        /// </summary>
        private void SetupMeasEngine_MS(LteCevmInterface lteCevmInterface)
        {
            // this is for special forcing of MeasInterval to be an exact intiger that supported and not overclock it
            // this will not be needed once measurement interval is passed with slot number not time
            var measInterval = lteCevmInterface.BebopHandler.LteMeasIntInSlots;
            // The clamp writes back into the interface handler itself, so the interface keeps the
            // clamped value; 25 becomes 20, since MAX_SUPPORTED_SLOTS - 0 equals 20.
            if (measInterval > MAX_SUPPORTED_SLOTS)
            {
                lteCevmInterface.BebopHandler.LteMeasIntInSlots = MAX_SUPPORTED_SLOTS - 0;
            }

            // Analysis offsets come from the base descriptor, not from the interface.
            mLteEvmMeasEngineBase.AnalysisOffset = AnalysisOffset;
            mLteEvmMeasEngineBase.AnalysisOffsetTruncateCorr = AnalysisOffsetTruncateCorr;
            // The source and target property names differ in spelling (FofdmSmpFreq into
            // FoFdmSamplingFrequency), so a search by one name misses the other.
            mLteEvmMeasEngineBase.BebopHandler.FoFdmSamplingFrequency = lteCevmInterface.BebopHandler.FofdmSmpFreq;
            mLteEvmMeasEngineBase.BebopHandler.LteTransmissionBW = lteCevmInterface.BebopHandler.LteTransmissionBW;
            mLteEvmMeasEngineBase.BebopHandler.LteLinkDirection = lteCevmInterface.BebopHandler.LteLinkDirection;
            mLteEvmMeasEngineBase.BebopHandler.LteCpLengthMode = lteCevmInterface.BebopHandler.LteCpLengthMode;
            mLteEvmMeasEngineBase.BebopHandler.LteCellIdMode = lteCevmInterface.BebopHandler.LteCellIdMode;
            mLteEvmMeasEngineBase.BebopHandler.LteCellId = lteCevmInterface.BebopHandler.LteCellId;
            mLteEvmMeasEngineBase.BebopHandler.LteULHalfSubcarShift = lteCevmInterface.BebopHandler.LteULHalfSubcarShift;
            mLteEvmMeasEngineBase.BebopHandler.LteEqTrainingMovingAvg = lteCevmInterface.BebopHandler.LteEqTrainingMovingAvg;
            // SetupListSequencerParamter overwrites this value and the slot offset two lines down;
            // the two symbol-based values are not overwritten and keep these copies.
            mLteEvmMeasEngineBase.BebopHandler.LteMeasIntInSlots = lteCevmInterface.BebopHandler.LteMeasIntInSlots;
            mLteEvmMeasEngineBase.BebopHandler.LteMeasIntInSymbols = lteCevmInterface.BebopHandler.LteMeasIntInSymbols;
            mLteEvmMeasEngineBase.BebopHandler.LteMeasOffsetInSlots = lteCevmInterface.BebopHandler.LteMeasOffsetInSlots;
            mLteEvmMeasEngineBase.BebopHandler.LteMeasOffsetInSymbols = lteCevmInterface.BebopHandler.LteMeasOffsetInSymbols;
            mLteEvmMeasEngineBase.BebopHandler.LteAnalysisBoundary = lteCevmInterface.BebopHandler.LteAnalysisBoundary;
            mLteEvmMeasEngineBase.BebopHandler.LteEqMethod = lteCevmInterface.BebopHandler.LteEqMethod;
            mLteEvmMeasEngineBase.BebopHandler.LteSymTimeAdjMode = lteCevmInterface.BebopHandler.LteSymTimeAdjMode;
            mLteEvmMeasEngineBase.BebopHandler.LteEvmWindowLengthMode = lteCevmInterface.BebopHandler.LteEvmWindowLengthMode;
            mLteEvmMeasEngineBase.BebopHandler.LteEvmWindowLengthSamp = lteCevmInterface.BebopHandler.LteEvmWindowLengthSamp;
            mLteEvmMeasEngineBase.BebopHandler.LteEqTrainingMovingAvgLength = lteCevmInterface.BebopHandler.LteEqTrainingMovingAvgLength;
            // The engine handler's LteSyncType is what DoPostProcessSyncType later reads back as
            // the reported sync type.
            mLteEvmMeasEngineBase.BebopHandler.LteSyncType = lteCevmInterface.BebopHandler.LteSyncType;
            mLteEvmMeasEngineBase.BebopHandler.LteRbAutoDetectMode = lteCevmInterface.BebopHandler.LteRbAutoDetectMode;
            mLteEvmMeasEngineBase.BebopHandler.LtePuschDftSwap = lteCevmInterface.BebopHandler.LtePuschDftSwap;
            mLteEvmMeasEngineBase.BebopHandler.LteReportEvmInDb = lteCevmInterface.BebopHandler.LteReportEvmInDb;
            mLteEvmMeasEngineBase.BebopHandler.LtePowerBoostNormalize = lteCevmInterface.BebopHandler.LtePowerBoostNormalize;
            mLteEvmMeasEngineBase.BebopHandler.LteExtendFreqLockRange = lteCevmInterface.BebopHandler.LteExtendFreqLockRange;
            mLteEvmMeasEngineBase.BebopHandler.LteAutoDetectPowerLevels = lteCevmInterface.BebopHandler.LteAutoDetectPowerLevels;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMMinimizationAmp = lteCevmInterface.BebopHandler.LteEVMMinimizationAmp;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludeRS = lteCevmInterface.BebopHandler.LteEVMIncludeRS;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePUCCHRS = lteCevmInterface.BebopHandler.LteEVMIncludePUCCHRS;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePXSCH = lteCevmInterface.BebopHandler.LteEVMIncludePXSCH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePXCCH = lteCevmInterface.BebopHandler.LteEVMIncludePXCCH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePRACH = lteCevmInterface.BebopHandler.LteEVMIncludePRACH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludeSRS = lteCevmInterface.BebopHandler.LteEVMIncludeSRS;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludeInactive = lteCevmInterface.BebopHandler.LteEVMIncludeInactive;
            mLteEvmMeasEngineBase.BebopHandler.LteULUserEvmExcludeTranTime = lteCevmInterface.BebopHandler.LteULUserEvmExcludeTranTime;
            mLteEvmMeasEngineBase.BebopHandler.LteUseDataBurstAnalysis = lteCevmInterface.BebopHandler.LteUseDataBurstAnalysis;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstEnabledV = lteCevmInterface.BebopHandler.LteDataBurstEnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstScaleFactorV = lteCevmInterface.BebopHandler.LteDataBurstScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstLengthV = lteCevmInterface.BebopHandler.LteDataBurstLengthV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstRBV = lteCevmInterface.BebopHandler.LteDataBurstRBV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstSlotV = lteCevmInterface.BebopHandler.LteDataBurstSlotV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstModFormatV = lteCevmInterface.BebopHandler.LteDataBurstModFormatV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstUserAllocV = lteCevmInterface.BebopHandler.LteDataBurstUserAllocV;
            mLteEvmMeasEngineBase.BebopHandler.LteUlSelectedUser = lteCevmInterface.BebopHandler.LteUlSelectedUser;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHBitVectorSelect = lteCevmInterface.BebopHandler.LtePUSCHBitVectorSelect;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstActiveV = lteCevmInterface.BebopHandler.LteDataBurstActiveV;
            mLteEvmMeasEngineBase.BebopHandler.LteULUserCellIDV = lteCevmInterface.BebopHandler.LteULUserCellIDV;
            mLteEvmMeasEngineBase.BebopHandler.LteULUserRntiV = lteCevmInterface.BebopHandler.LteULUserRntiV;
            mLteEvmMeasEngineBase.BebopHandler.LteULUserSystemFrameNumberV = lteCevmInterface.BebopHandler.LteULUserSystemFrameNumberV;
            mLteEvmMeasEngineBase.BebopHandler.LteULUserGrpHopV = lteCevmInterface.BebopHandler.LteULUserGrpHopV;
            mLteEvmMeasEngineBase.BebopHandler.LteULUserSeqHopV = lteCevmInterface.BebopHandler.LteULUserSeqHopV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHUseChannelParamsV = lteCevmInterface.BebopHandler.LtePUSCHUseChannelParamsV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHnDMRS1V = lteCevmInterface.BebopHandler.LtePUSCHnDMRS1V;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHnDMRS2V = lteCevmInterface.BebopHandler.LtePUSCHnDMRS2V;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHDeltaSSV = lteCevmInterface.BebopHandler.LtePUSCHDeltaSSV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHFreqHoppingV = lteCevmInterface.BebopHandler.LtePUSCHFreqHoppingV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHFreqHoppingOffsetV = lteCevmInterface.BebopHandler.LtePUSCHFreqHoppingOffsetV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHFreqHoppingNsbV = lteCevmInterface.BebopHandler.LtePUSCHFreqHoppingNsbV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHSyncSlotModeV = lteCevmInterface.BebopHandler.LtePUSCHSyncSlotModeV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHSyncSlotV = lteCevmInterface.BebopHandler.LtePUSCHSyncSlotV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHDmrsAlphaV = lteCevmInterface.BebopHandler.LtePUSCHDmrsAlphaV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHDmrsGroupNumberV = lteCevmInterface.BebopHandler.LtePUSCHDmrsGroupNumberV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHDmrsSeqNumberV = lteCevmInterface.BebopHandler.LtePUSCHDmrsSeqNumberV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHDmrsScaleFactorV = lteCevmInterface.BebopHandler.LtePUSCHDmrsScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHMirroringV = lteCevmInterface.BebopHandler.LtePUSCHMirroringV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHUseChannelParamsV = lteCevmInterface.BebopHandler.LtePUCCHUseChannelParamsV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHNRB2V = lteCevmInterface.BebopHandler.LtePUCCHNRB2V;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHNCS1V = lteCevmInterface.BebopHandler.LtePUCCHNCS1V;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHDeltaShiftV = lteCevmInterface.BebopHandler.LtePUCCHDeltaShiftV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHN1V = lteCevmInterface.BebopHandler.LtePUCCHN1V;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHN2V = lteCevmInterface.BebopHandler.LtePUCCHN2V;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHSyncSlotModeV = lteCevmInterface.BebopHandler.LtePUCCHSyncSlotModeV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHSyncSlotV = lteCevmInterface.BebopHandler.LtePUCCHSyncSlotV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHEnabledV = lteCevmInterface.BebopHandler.LtePUCCHEnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHLengthV = lteCevmInterface.BebopHandler.LtePUCCHLengthV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHRBV = lteCevmInterface.BebopHandler.LtePUCCHRBV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHSlotV = lteCevmInterface.BebopHandler.LtePUCCHSlotV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHFormatV = lteCevmInterface.BebopHandler.LtePUCCHFormatV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHAlphaV = lteCevmInterface.BebopHandler.LtePUCCHAlphaV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHOSIdxV = lteCevmInterface.BebopHandler.LtePUCCHOSIdxV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHDmrsAlphaV = lteCevmInterface.BebopHandler.LtePUCCHDmrsAlphaV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHDmrsOSIdxV = lteCevmInterface.BebopHandler.LtePUCCHDmrsOSIdxV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHDmrsGroupNumberV = lteCevmInterface.BebopHandler.LtePUCCHDmrsGroupNumberV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHUserAllocV = lteCevmInterface.BebopHandler.LtePUCCHUserAllocV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHActiveV = lteCevmInterface.BebopHandler.LtePUCCHActiveV;
           
            // Acitive
            mLteEvmMeasEngineBase.BebopHandler.LtePUSCHActive = lteCevmInterface.BebopHandler.LtePUSCHActive;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHActive = lteCevmInterface.BebopHandler.LtePUCCHActive;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHActive = lteCevmInterface.BebopHandler.LtePRACHActive;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSActive = lteCevmInterface.BebopHandler.LteSRSActive;

            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHScaleFactorV = lteCevmInterface.BebopHandler.LtePUCCHScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LtePUCCHDmrsScaleFactorV = lteCevmInterface.BebopHandler.LtePUCCHDmrsScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LteAutoDetectPUCCHV = lteCevmInterface.BebopHandler.LteAutoDetectPUCCHV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHActiveV = lteCevmInterface.BebopHandler.LtePRACHActiveV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHFirstRBV = lteCevmInterface.BebopHandler.LtePRACHFirstRBV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHConfigIdxV = lteCevmInterface.BebopHandler.LtePRACHConfigIdxV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHLogicalRootSeqIdxV = lteCevmInterface.BebopHandler.LtePRACHLogicalRootSeqIdxV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHCyclicShiftSetV = lteCevmInterface.BebopHandler.LtePRACHCyclicShiftSetV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHCyclicShiftConfigV = lteCevmInterface.BebopHandler.LtePRACHCyclicShiftConfigV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHPreambleIDV = lteCevmInterface.BebopHandler.LtePRACHPreambleIDV;
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHScaleFactorV = lteCevmInterface.BebopHandler.LtePRACHScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSActiveV = lteCevmInterface.BebopHandler.LteSRSActiveV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSSyncSlotModeV = lteCevmInterface.BebopHandler.LteSRSSyncSlotModeV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSSyncSlotV = lteCevmInterface.BebopHandler.LteSRSSyncSlotV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSCyclicShiftV = lteCevmInterface.BebopHandler.LteSRSCyclicShiftV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSBandwidthConfigV = lteCevmInterface.BebopHandler.LteSRSBandwidthConfigV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSBandwidthV = lteCevmInterface.BebopHandler.LteSRSBandwidthV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSSubcarOffsetV = lteCevmInterface.BebopHandler.LteSRSSubcarOffsetV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSHoppingBandwidthV = lteCevmInterface.BebopHandler.LteSRSHoppingBandwidthV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSFreqDomainPositionV = lteCevmInterface.BebopHandler.LteSRSFreqDomainPositionV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSSubframeConfigV = lteCevmInterface.BebopHandler.LteSRSSubframeConfigV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSScaleFactorV = lteCevmInterface.BebopHandler.LteSRSScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LteSRSConfigurationIndexV = lteCevmInterface.BebopHandler.LteSRSConfigurationIndexV;

            // SetupListSequencerParamter later overwrites this with nSlots.
            mLteEvmMeasEngineBase.BebopHandler.LteResLenInSlots = lteCevmInterface.BebopHandler.LteResLenInSlots;
            mLteEvmMeasEngineBase.BebopHandler.FofdmMirrorFreq = lteCevmInterface.BebopHandler.FofdmMirrorFreq;
            mLteEvmMeasEngineBase.BebopHandler.FofdmSymTimeAdj = lteCevmInterface.BebopHandler.FofdmSymTimeAdj;
            mLteEvmMeasEngineBase.BebopHandler.AcquisitionPoints = lteCevmInterface.BebopHandler.AcquisitionPoints;
            // AcquisitionPoints and CheckSyncNotFound are copied only on this MS path.
            mLteEvmMeasEngineBase.BebopHandler.CheckSyncNotFound = lteCevmInterface.BebopHandler.CheckSyncNotFound;
            mLteEvmMeasEngineBase.BebopHandler.LtePilotPRS = lteCevmInterface.BebopHandler.LtePilotPRS;
            
            // TDD specific
            if (m_isTDD)
            {
                // TDD frame settings are copied only when the constructor's isTdd flag was true;
                // otherwise the engine handler keeps whatever values it held.
                mLteEvmMeasEngineBase.BebopHandler.LteTDDLinkAllocation = lteCevmInterface.BebopHandler.LteTDDLinkAllocation;
                mLteEvmMeasEngineBase.BebopHandler.LteTDDSpeSubframe = lteCevmInterface.BebopHandler.LteTDDSpeSubframe;
                mLteEvmMeasEngineBase.BebopHandler.LteOppDirectionPresent = lteCevmInterface.BebopHandler.LteOppDirectionPresent;
                mLteEvmMeasEngineBase.BebopHandler.LtePRACHSyncResourceV = lteCevmInterface.BebopHandler.LtePRACHSyncResourceV;
                mLteEvmMeasEngineBase.BebopHandler.LteSRSMaxUpPtsV = lteCevmInterface.BebopHandler.LteSRSMaxUpPtsV;
                mLteEvmMeasEngineBase.BebopHandler.LteSRSNraS1V = lteCevmInterface.BebopHandler.LteSRSNraS1V;
                mLteEvmMeasEngineBase.BebopHandler.LteSRSNraS6V = lteCevmInterface.BebopHandler.LteSRSNraS6V; 
            }
        }

        /// <summary>
        /// Copies BTS settings from the interface handler into the engine handler with the same
        /// slot clamp and analysis offsets as the MS branch, but a different field set: antenna and
        /// MIMO settings, downlink channel scale factors, positioning RS and MBSFN. Two values are
        /// forced rather than copied: LtePRACHActive is always false, and for TDD
        /// LtePdcchAllocConst is set to false after its earlier copy.
        /// </summary>
        private void SetupMeasEngine_BTS(LteCevmInterface lteCevmInterface)
        {
            // this is for special forcing of MeasInterval to be an exact intiger that supported and not overclock it
            // this will not be needed once measurement interval is passed with slot number not time
            var measInterval = lteCevmInterface.BebopHandler.LteMeasIntInSlots;
            // Same write-back clamp as the MS branch, so 30 becomes 20.
            if (measInterval > MAX_SUPPORTED_SLOTS)
            {
                lteCevmInterface.BebopHandler.LteMeasIntInSlots = MAX_SUPPORTED_SLOTS - 0;
            }

            mLteEvmMeasEngineBase.AnalysisOffset = AnalysisOffset;
            mLteEvmMeasEngineBase.AnalysisOffsetTruncateCorr = AnalysisOffsetTruncateCorr;
            mLteEvmMeasEngineBase.BebopHandler.FoFdmSamplingFrequency = lteCevmInterface.BebopHandler.FofdmSmpFreq;
            mLteEvmMeasEngineBase.BebopHandler.LteTransmissionBW = lteCevmInterface.BebopHandler.LteTransmissionBW;
            mLteEvmMeasEngineBase.BebopHandler.LteLinkDirection = lteCevmInterface.BebopHandler.LteLinkDirection;
            mLteEvmMeasEngineBase.BebopHandler.LteCpLengthMode = lteCevmInterface.BebopHandler.LteCpLengthMode;
            mLteEvmMeasEngineBase.BebopHandler.LteCellIdMode = lteCevmInterface.BebopHandler.LteCellIdMode;
            mLteEvmMeasEngineBase.BebopHandler.LteCellId = lteCevmInterface.BebopHandler.LteCellId;
            mLteEvmMeasEngineBase.BebopHandler.LteSyncType = lteCevmInterface.BebopHandler.LteSyncType;
            // The slot interval, slot offset and result length copied in this group are
            // overwritten by SetupListSequencerParamter.
            mLteEvmMeasEngineBase.BebopHandler.LteMeasIntInSlots = lteCevmInterface.BebopHandler.LteMeasIntInSlots;
            mLteEvmMeasEngineBase.BebopHandler.LteMeasIntInSymbols = lteCevmInterface.BebopHandler.LteMeasIntInSymbols;
            mLteEvmMeasEngineBase.BebopHandler.LteMeasOffsetInSlots = lteCevmInterface.BebopHandler.LteMeasOffsetInSlots;
            mLteEvmMeasEngineBase.BebopHandler.LteMeasOffsetInSymbols = lteCevmInterface.BebopHandler.LteMeasOffsetInSymbols;
            mLteEvmMeasEngineBase.BebopHandler.LteResLenInSlots = lteCevmInterface.BebopHandler.LteResLenInSlots;
            mLteEvmMeasEngineBase.BebopHandler.LteAnalysisBoundary = lteCevmInterface.BebopHandler.LteAnalysisBoundary;
            mLteEvmMeasEngineBase.BebopHandler.LteRbAutoDetectMode = lteCevmInterface.BebopHandler.LteRbAutoDetectMode;
            mLteEvmMeasEngineBase.BebopHandler.LteAutoDetectPowerLevels = lteCevmInterface.BebopHandler.LteAutoDetectPowerLevels;
            mLteEvmMeasEngineBase.BebopHandler.LteAutoDetectPowerLevelsInPwrMode = lteCevmInterface.BebopHandler.LteAutoDetectPowerLevelsInPwrMode;
            mLteEvmMeasEngineBase.BebopHandler.LteAutoDetectCtrlChannelLevels = lteCevmInterface.BebopHandler.LteAutoDetectCtrlChannelLevels;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludeInactive = lteCevmInterface.BebopHandler.LteEVMIncludeInactive;
            mLteEvmMeasEngineBase.BebopHandler.LteUseDataBurstAnalysis = lteCevmInterface.BebopHandler.LteUseDataBurstAnalysis;
            mLteEvmMeasEngineBase.BebopHandler.LteUseMcFilt = lteCevmInterface.BebopHandler.LteUseMcFilt;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePXSCH = lteCevmInterface.BebopHandler.LteEVMIncludePXSCH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludeRS = lteCevmInterface.BebopHandler.LteEVMIncludeRS;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePXCCH = lteCevmInterface.BebopHandler.LteEVMIncludePXCCH;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstEnabledV = lteCevmInterface.BebopHandler.LteDataBurstEnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstScaleFactorV = lteCevmInterface.BebopHandler.LteDataBurstScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstLengthV = lteCevmInterface.BebopHandler.LteDataBurstLengthV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstRBV = lteCevmInterface.BebopHandler.LteDataBurstRBV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstSlotV = lteCevmInterface.BebopHandler.LteDataBurstSlotV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstModFormatV = lteCevmInterface.BebopHandler.LteDataBurstModFormatV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstUserAllocV = lteCevmInterface.BebopHandler.LteDataBurstUserAllocV;
            mLteEvmMeasEngineBase.BebopHandler.LteRaRntiRangeMinVal = lteCevmInterface.BebopHandler.LteRaRntiRangeMinVal;
            mLteEvmMeasEngineBase.BebopHandler.LteRaRntiRangeMaxVal = lteCevmInterface.BebopHandler.LteRaRntiRangeMaxVal;
            mLteEvmMeasEngineBase.BebopHandler.LteTpcRntiRangeMinVal = lteCevmInterface.BebopHandler.LteTpcRntiRangeMinVal;
            mLteEvmMeasEngineBase.BebopHandler.LteTpcRntiRangeMaxVal = lteCevmInterface.BebopHandler.LteTpcRntiRangeMaxVal;

            mLteEvmMeasEngineBase.BebopHandler.LtePilotPRS = lteCevmInterface.BebopHandler.LtePilotPRS;
            mLteEvmMeasEngineBase.BebopHandler.LteNumTxAntenna = lteCevmInterface.BebopHandler.LteNumTxAntenna;
            // The handler's LteAntennaPort is the value DoPostProcessSyncType uses to pick the
            // PUCCH port code on downlink.
            mLteEvmMeasEngineBase.BebopHandler.LteAntennaPort = lteCevmInterface.BebopHandler.LteAntennaPort;
            mLteEvmMeasEngineBase.BebopHandler.LteUseAntenna = lteCevmInterface.BebopHandler.LteUseAntenna;
            mLteEvmMeasEngineBase.BebopHandler.LteIncludeInactivePaths = lteCevmInterface.BebopHandler.LteIncludeInactivePaths;
            mLteEvmMeasEngineBase.BebopHandler.LteAntennaDetThresholdDb = lteCevmInterface.BebopHandler.LteAntennaDetThresholdDb;
            mLteEvmMeasEngineBase.BebopHandler.LteSyncSigAntennaPort = lteCevmInterface.BebopHandler.LteSyncSigAntennaPort;
            mLteEvmMeasEngineBase.BebopHandler.LtePDSCHCellSpecificRatio = lteCevmInterface.BebopHandler.LtePDSCHCellSpecificRatio;
            mLteEvmMeasEngineBase.BebopHandler.LteDciDetectInclude = lteCevmInterface.BebopHandler.LteDciDetectInclude;
            mLteEvmMeasEngineBase.BebopHandler.LteMIMODecoding = lteCevmInterface.BebopHandler.LteMIMODecoding;
            mLteEvmMeasEngineBase.BebopHandler.LteNormalizeEqChanFreqResp = lteCevmInterface.BebopHandler.LteNormalizeEqChanFreqResp;   

            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePSCH = lteCevmInterface.BebopHandler.LteEVMIncludePSCH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludeSSCH = lteCevmInterface.BebopHandler.LteEVMIncludeSSCH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePBCH = lteCevmInterface.BebopHandler.LteEVMIncludePBCH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePCFICH = lteCevmInterface.BebopHandler.LteEVMIncludePCFICH;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMIncludePHICH = lteCevmInterface.BebopHandler.LteEVMIncludePHICH;

            mLteEvmMeasEngineBase.BebopHandler.LtePSCHScaleFactor = lteCevmInterface.BebopHandler.LtePSCHScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LteSSCHScaleFactor = lteCevmInterface.BebopHandler.LteSSCHScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LtePBCHScaleFactor = lteCevmInterface.BebopHandler.LtePBCHScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LtePCFICHScaleFactor = lteCevmInterface.BebopHandler.LtePCFICHScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LteDLRSScaleFactor = lteCevmInterface.BebopHandler.LteDLRSScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LtePDCCHScaleFactor = lteCevmInterface.BebopHandler.LtePDCCHScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LtePDCCHScaleFactorIncr = lteCevmInterface.BebopHandler.LtePDCCHScaleFactorIncr;
            mLteEvmMeasEngineBase.BebopHandler.LtePDCCHAllocAutoDetect = lteCevmInterface.BebopHandler.LtePDCCHAllocAutoDetect;
            // For TDD this copy is replaced by false further down, so the interface value applies
            // only to FDD.
            mLteEvmMeasEngineBase.BebopHandler.LtePdcchAllocConst = lteCevmInterface.BebopHandler.LtePdcchAllocConst;
            mLteEvmMeasEngineBase.BebopHandler.LtePDCCHSymbolsPerSlotV = lteCevmInterface.BebopHandler.LtePDCCHSymbolsPerSlotV;
            mLteEvmMeasEngineBase.BebopHandler.LtePHICHScaleFactor = lteCevmInterface.BebopHandler.LtePHICHScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LtePHICHScaleFactorIncr = lteCevmInterface.BebopHandler.LtePHICHScaleFactorIncr;
            mLteEvmMeasEngineBase.BebopHandler.LtePHICHDespread = lteCevmInterface.BebopHandler.LtePHICHDespread;
            mLteEvmMeasEngineBase.BebopHandler.LtePhichAlloc = lteCevmInterface.BebopHandler.LtePhichAlloc;
            mLteEvmMeasEngineBase.BebopHandler.LtePhichDurationMode = lteCevmInterface.BebopHandler.LtePhichDurationMode;
            mLteEvmMeasEngineBase.BebopHandler.LtepowerBoostRoundingFlag = lteCevmInterface.BebopHandler.LtepowerBoostRoundingFlag;
            mLteEvmMeasEngineBase.BebopHandler.LteUsePerAntennaEPRE = lteCevmInterface.BebopHandler.LteUsePerAntennaEPRE;
            mLteEvmMeasEngineBase.BebopHandler.LtePositioningRsActive = lteCevmInterface.BebopHandler.LtePositioningRsActive;
            mLteEvmMeasEngineBase.BebopHandler.LteEvmIncludePositioningRs = lteCevmInterface.BebopHandler.LteEvmIncludePositioningRs;
            mLteEvmMeasEngineBase.BebopHandler.LtePositioningRsScaleFactor = lteCevmInterface.BebopHandler.LtePositioningRsScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LtePositioningRsBandwidth = lteCevmInterface.BebopHandler.LtePositioningRsBandwidth;
            mLteEvmMeasEngineBase.BebopHandler.LtePositioningRsConfigIndex = lteCevmInterface.BebopHandler.LtePositioningRsConfigIndex;
            mLteEvmMeasEngineBase.BebopHandler.LtePositioningRsNumSubframes = lteCevmInterface.BebopHandler.LtePositioningRsNumSubframes;
            mLteEvmMeasEngineBase.BebopHandler.LteMbsfnActive = lteCevmInterface.BebopHandler.LteMbsfnActive;
            mLteEvmMeasEngineBase.BebopHandler.LteMbsfnAreaId = lteCevmInterface.BebopHandler.LteMbsfnAreaId;
            mLteEvmMeasEngineBase.BebopHandler.LteNonMbsfnRegionLength = lteCevmInterface.BebopHandler.LteNonMbsfnRegionLength;
            mLteEvmMeasEngineBase.BebopHandler.LteMbsfnRSScaleFactor = lteCevmInterface.BebopHandler.LteMbsfnRSScaleFactor;
            mLteEvmMeasEngineBase.BebopHandler.LteEvmIncludeMBSFNRS = lteCevmInterface.BebopHandler.LteEvmIncludeMBSFNRS;
            mLteEvmMeasEngineBase.BebopHandler.LteEvmIncludePMCH = lteCevmInterface.BebopHandler.LteEvmIncludePMCH;
            mLteEvmMeasEngineBase.BebopHandler.LteAntennaElementSpacing = lteCevmInterface.BebopHandler.LteAntennaElementSpacing;
            mLteEvmMeasEngineBase.BebopHandler.LteNumElementsPerAntennaGroup = lteCevmInterface.BebopHandler.LteNumElementsPerAntennaGroup;
            mLteEvmMeasEngineBase.BebopHandler.LteCellRSCompForUERS = lteCevmInterface.BebopHandler.LteCellRSCompForUERS;
            mLteEvmMeasEngineBase.BebopHandler.LteUseUESpecificRS = lteCevmInterface.BebopHandler.LteUseUESpecificRS;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstPrecodingV = lteCevmInterface.BebopHandler.LteDataBurstPrecodingV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstNumLayersV = lteCevmInterface.BebopHandler.LteDataBurstNumLayersV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstCodewordsV = lteCevmInterface.BebopHandler.LteDataBurstCodewordsV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstCDDV = lteCevmInterface.BebopHandler.LteDataBurstCDDV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstCodebookIdxV = lteCevmInterface.BebopHandler.LteDataBurstCodebookIdxV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstCW0EnabledV = lteCevmInterface.BebopHandler.LteDataBurstCW0EnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstCW1EnabledV = lteCevmInterface.BebopHandler.LteDataBurstCW1EnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstLayer1EnabledV = lteCevmInterface.BebopHandler.LteDataBurstLayer1EnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstLayer2EnabledV = lteCevmInterface.BebopHandler.LteDataBurstLayer2EnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstLayer3EnabledV = lteCevmInterface.BebopHandler.LteDataBurstLayer3EnabledV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstScaleFactorCW1V = lteCevmInterface.BebopHandler.LteDataBurstScaleFactorCW1V;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstModFormatCW1V = lteCevmInterface.BebopHandler.LteDataBurstModFormatCW1V;
            mLteEvmMeasEngineBase.BebopHandler.LteMbsfnSfConfigV = lteCevmInterface.BebopHandler.LteMbsfnSfConfigV;
            mLteEvmMeasEngineBase.BebopHandler.LtePmchActiveV = lteCevmInterface.BebopHandler.LtePmchActiveV;
            mLteEvmMeasEngineBase.BebopHandler.LtePmchScaleFactorV = lteCevmInterface.BebopHandler.LtePmchScaleFactorV;
            mLteEvmMeasEngineBase.BebopHandler.LtePmchModTypeV = lteCevmInterface.BebopHandler.LtePmchModTypeV;
            mLteEvmMeasEngineBase.BebopHandler.LteUserRNTIV = lteCevmInterface.BebopHandler.LteUserRNTIV;
            mLteEvmMeasEngineBase.BebopHandler.LteUserSpecificRSActiveV = lteCevmInterface.BebopHandler.LteUserSpecificRSActiveV;
            mLteEvmMeasEngineBase.BebopHandler.LteUserSpecificRSIncludeV = lteCevmInterface.BebopHandler.LteUserSpecificRSIncludeV;
            mLteEvmMeasEngineBase.BebopHandler.LteDataBurstScaleFactorUESpecificRSV = lteCevmInterface.BebopHandler.LteDataBurstScaleFactorUESpecificRSV;
            mLteEvmMeasEngineBase.BebopHandler.LteUserSpecificRSAntennaPortIndexV = lteCevmInterface.BebopHandler.LteUserSpecificRSAntennaPortIndexV;
            mLteEvmMeasEngineBase.BebopHandler.LteUserNscidV = lteCevmInterface.BebopHandler.LteUserNscidV;

            // PRACH is always off for BTS, whatever the interface holds.
            mLteEvmMeasEngineBase.BebopHandler.LtePRACHActive = false;

            mLteEvmMeasEngineBase.BebopHandler.LteUseSecondFrameAlloc = lteCevmInterface.BebopHandler.LteUseSecondFrameAlloc;
            mLteEvmMeasEngineBase.BebopHandler.LteCpLengthMode = lteCevmInterface.BebopHandler.LteCpLengthMode;
            mLteEvmMeasEngineBase.BebopHandler.LteExtendFreqLockRange = lteCevmInterface.BebopHandler.LteExtendFreqLockRange;
            mLteEvmMeasEngineBase.BebopHandler.FofdmEqTraining = lteCevmInterface.BebopHandler.FofdmEqTraining;
            mLteEvmMeasEngineBase.BebopHandler.LteEqTrainingMovingAvg = lteCevmInterface.BebopHandler.LteEqTrainingMovingAvg;
            mLteEvmMeasEngineBase.BebopHandler.LteEqTrainingMovingAvgLength = lteCevmInterface.BebopHandler.LteEqTrainingMovingAvgLength;
            mLteEvmMeasEngineBase.BebopHandler.LteSymTimeAdjMode = lteCevmInterface.BebopHandler.LteSymTimeAdjMode;
            mLteEvmMeasEngineBase.BebopHandler.FofdmSymTimeAdj = lteCevmInterface.BebopHandler.FofdmSymTimeAdj;
            mLteEvmMeasEngineBase.BebopHandler.LteEvmWindowLengthMode = lteCevmInterface.BebopHandler.LteEvmWindowLengthMode;
            mLteEvmMeasEngineBase.BebopHandler.LteEvmWindowLengthSamp = lteCevmInterface.BebopHandler.LteEvmWindowLengthSamp;

            mLteEvmMeasEngineBase.BebopHandler.LtePowerBoostNormalize = lteCevmInterface.BebopHandler.LtePowerBoostNormalize;
            // The BTS branch copies the individual EVM minimization switches, whereas the MS
            // branch copies only LteEVMMinimizationAmp.
            mLteEvmMeasEngineBase.BebopHandler.LteEVMMinimization = lteCevmInterface.BebopHandler.LteEVMMinimization;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMMinimizationAmp = lteCevmInterface.BebopHandler.LteEVMMinimizationAmp;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMMinimizationTiming = lteCevmInterface.BebopHandler.LteEVMMinimizationTiming;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMMinimizationFreq = lteCevmInterface.BebopHandler.LteEVMMinimizationFreq;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMMinimizationIQOffset = lteCevmInterface.BebopHandler.LteEVMMinimizationIQOffset;
            mLteEvmMeasEngineBase.BebopHandler.LteEVMMinimizationIQImb = lteCevmInterface.BebopHandler.LteEVMMinimizationIQImb;
            mLteEvmMeasEngineBase.BebopHandler.LteReportEvmInDb = lteCevmInterface.BebopHandler.LteReportEvmInDb;
            mLteEvmMeasEngineBase.BebopHandler.FofdmMirrorFreq = lteCevmInterface.BebopHandler.FofdmMirrorFreq;

            // TDD specific
            if (m_isTDD)
            {

                // The TDD additions include the second-frame data-burst vectors, which are skipped
                // entirely for FDD.
                mLteEvmMeasEngineBase.BebopHandler.LteTDDLinkAllocation = lteCevmInterface.BebopHandler.LteTDDLinkAllocation;
                mLteEvmMeasEngineBase.BebopHandler.LteTDDSpeSubframe = lteCevmInterface.BebopHandler.LteTDDSpeSubframe;
                mLteEvmMeasEngineBase.BebopHandler.LteOppDirectionPresent = lteCevmInterface.BebopHandler.LteOppDirectionPresent;
                mLteEvmMeasEngineBase.BebopHandler.LtePhichMiDefinition = lteCevmInterface.BebopHandler.LtePhichMiDefinition;
                // Overrides the LtePdcchAllocConst copied earlier, so TDD always runs with it
                // false.
                mLteEvmMeasEngineBase.BebopHandler.LtePdcchAllocConst = false;

                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstSlotSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstSlotSecondFrameV;
                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstActiveSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstActiveSecondFrameV;
                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstLengthSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstLengthSecondFrameV;
                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstEnabledSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstEnabledSecondFrameV;
                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstModFormatSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstModFormatSecondFrameV;
                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstScaleFactorSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstScaleFactorSecondFrameV;
                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstRBSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstRBSecondFrameV;
                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstUserAllocSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstUserAllocSecondFrameV;

                mLteEvmMeasEngineBase.BebopHandler.LteDataBurstScaleFactorUESpecificRSSecondFrameV = lteCevmInterface.BebopHandler.LteDataBurstScaleFactorUESpecificRSSecondFrameV;
            }
        }

        /// <summary>
        /// Turns a float ripple value into a double and maps NOT_AVAILABLE_FLOAT and 999 to NaN
        /// rather than NOT_AVAILABLE_DOUBLE, so GetMeasurementResult returns NaN for an unavailable
        /// ripple value.
        /// </summary>
        private double ConverResultFromBebop(float bebopValue)
        {
            if (bebopValue == BebopMeasConstants.NOT_AVAILABLE_FLOAT || bebopValue == 999f)
            {
                return double.NaN;
            }
            else
            {
                return bebopValue;
            }
        }

        /// <summary>
        /// Maps the engine's ripple verdict to this class's coding: 1 becomes Pass (0), 0 becomes
        /// no-result (-1), and anything else becomes Fail (1). NaN is included in that last group
        /// because NaN equals nothing, and an engine value of 2 also reads as Fail.
        /// </summary>
        private float ConvertPassFailFromBebop(float bebopValue)
        {
            // The initial -1 is always overwritten by one of the branches.
            var AttribPassFail = -1f;
            if (bebopValue == 1f)
            {
                AttribPassFail = 0f;
            }
            else if (bebopValue == 0f)
            {
                AttribPassFail = -1f;
            }
            else
            {
                AttribPassFail = 1f;
            }
            return AttribPassFail;
        }

        /// <summary>
        /// Derives the slot count from AnalysisInterval, writes it as both the result length and
        /// the measurement interval, and resets the slot offset to 0. For MS it also sets
        /// magnitude/phase error computation, channel condition, special DMRS, the center frequency
        /// and the uplink frequency range.
        /// </summary>
        private void SetupListSequencerParamter()
        {
            var lteCevmInterface = ModeInterface.GetMeasInterface<LteCevmInterface>(mMeasurementName);
            
            var radioDevice = RadioDevice;

           

            // AnalysisInterval is in seconds, like the LTE duration constants subtracted from it.
            var eLteInterval = AnalysisInterval;

            // subtract the boundary adjustment below the nominal analysis length.
            switch (lteCevmInterface.BebopHandler.LteAnalysisBoundary)
            {
                // Boundary values other than these four subtract nothing.
                case (int) EvmAnalysisBoundaryAdjust.FRAME:
                    eLteInterval -= LTE_FRAME_DURATION;
                    break;

                case (int) EvmAnalysisBoundaryAdjust.HALF_FRAME:
                    eLteInterval -= LTE_HALFFRAME_DURATION;
                    break;

                case (int) EvmAnalysisBoundaryAdjust.SUBFRAME:
                    eLteInterval -= LTE_SUBFRAME_DURATION;
                    break;

                case (int) EvmAnalysisBoundaryAdjust.SLOT:
                    eLteInterval -= LTE_SLOT_DURATION;
                    break;
            }

            // Subtract 1/2 of an IQ filter length.
            eLteInterval -= 0.0002500;

            // For slot-based analysis, round the number of slots to just below the accumulated value.
            // This prevents including the partial slot at the end of the interval with some of the decimation modes.
            // A small amount is subtracted before rounding.
            var nSlots = (int) Math.Round((eLteInterval/LTE_SLOT_DURATION), 2);

            // Last, ensure a minimum number of 1 and at most the maximum number of supported slots.
            if (nSlots <= 0)
            {
                // Worked example: 0.0105 s with the SLOT boundary gives 0.0105 - 0.0005 - 0.00025
                // = 0.00975 s, or 19.5 slots, which the int cast truncates to 19. Rounding to two
                // decimals first turns a result like 19.9999999 into 20 before truncation. An
                // interval at or below the subtractions gives 0 or less and is raised to 1.
                nSlots = 1;
            }
            if (nSlots > MAX_SUPPORTED_SLOTS)
            {
                // Long intervals are capped: 0.1 s with no boundary gives 199 slots before
                // becoming 20.
                nSlots = MAX_SUPPORTED_SLOTS;
            }

            // Assign to Bebop interval parameter.
            mLteEvmMeasEngineBase.BebopHandler.LteResLenInSlots = nSlots;

            // Assign to Bebop interval parameter. 
            mLteEvmMeasEngineBase.BebopHandler.LteMeasIntInSlots = nSlots;

            // Assign to Bebop interval parameter. (offsetInSlots is never used for this app)
            mLteEvmMeasEngineBase.BebopHandler.LteMeasOffsetInSlots = 0;

           

            // MS-only settings; for BTS the engine handler's LteComputeMagPhaseErr is not set
            // here, so the magnitude/phase branch in collection depends on whatever value the
            // handler already holds.
            if (radioDevice == RadioDevice.MS)
            {
                mLteEvmMeasEngineBase.BebopHandler.LteComputeMagPhaseErr = lteCevmInterface.BebopHandler.LteComputeMagPhaseErr;

                mLteEvmMeasEngineBase.BebopHandler.LteChannelCondition = lteCevmInterface.BebopHandler.LteChannelCondition;

                mLteEvmMeasEngineBase.BebopHandler.LteEnableExtSpecialDMRS = lteCevmInterface.BebopHandler.LteEnableExtSpecialDMRS;

                // The center frequency passed to the engine is the constructor's value, not one
                // read from the interface.
                mLteEvmMeasEngineBase.BebopHandler.LteFreqCenter = mFrequency;
                double upLinkFreqHigh;
                double upLinkFreqLow;
                ListSequencerRadioBand radioBand = mRadioBand;

                // For a USER_SPECIFIED band both ends of the uplink range equal the center
                // frequency; otherwise ChannelPlan supplies the MS band edges by band name.
                if (radioBand == ListSequencerRadioBand.USER_SPECIFIED)
                {
                    upLinkFreqHigh = mFrequency;
                    upLinkFreqLow = mFrequency;
                }
                else
                {
                    upLinkFreqLow = ChannelPlan.Instance.MinFrequency(radioBand.ToString(), RadioDevice.MS);
                    upLinkFreqHigh = ChannelPlan.Instance.MaxFrequency(radioBand.ToString(), RadioDevice.MS);
                }

                mLteEvmMeasEngineBase.BebopHandler.LteFreqULLow = upLinkFreqLow;
                mLteEvmMeasEngineBase.BebopHandler.LteFreqULHigh = upLinkFreqHigh;
            }
        }

        /// <summary>
        /// Resets every scalar result to NOT_AVAILABLE_DOUBLE (cast to int for the code fields),
        /// the ripple verdicts and the overall verdict to -1, and all array entries to NaN. RB and
        /// subcarrier counts, the timing-offset size and the integrity flags are not touched.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            m_EVM = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_ResSymTimeAdjust = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_EVMPk = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_EVMPkIdx = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_EVMSubcarPkIdx = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_DataEVM = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_TgppQpskEVM = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_TgppQam16EVM = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_TgppQam64EVM = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RSEVM = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RSTxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_OSTxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_FreqErr = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_SyncCorr = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_ResSyncType = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_SymClkErr = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_CommonTrackingError = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_TimeOffset = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_IQOffset = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_IOffset = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_QOffset = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_IQGainImbalance = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_IQQuadError = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_IQTimingSkew = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_ResCpLengthMode = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_ResCellIdGroSec = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_ResCellId = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_ResPilotPRS = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RefRxPower = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RefRxQuality = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_MagnitudeError = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_PhaseError = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_DetectedSlotsNum = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RP1Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RP2Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RP12Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RP21Avg = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_MinEC_F1 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_MaxEC_F1 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_MinEC_F2 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_MaxEC_F2 = BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            m_RP1Avg_PassFail = -1;
            m_RP2Avg_PassFail = -1;
            m_RP12Avg_PassFail = -1;
            m_RP21Avg_PassFail = -1;
            // All 1200 equalizer entries are reset, not just the active subcarrier count, so
            // entries beyond the current bandwidth never keep data from a wider earlier run.
            for (var j = 0; j < MAX_NUMBER_OF_SUBCARRIER_PER_SLOT; j++)
            {
                m_EqFreqPerSlogAvg[j] = float.NaN;
            }

            for (var j = 0; j < MAX_NUMBER_OF_RB_PER_SLOT; j++)
            {
                m_PwrPerRbAvg[j] = float.NaN;
                m_PwrMarginPerRbAvg[j] = float.NaN;
            }

            // Loops over the array's current length, which after a downlink collection is the
            // engine vector's length rather than 32.
            for (var j = 0; j < m_LteTimingOffsetPerAntennaAvgV.Length; j++)
            {
                m_LteTimingOffsetPerAntennaAvgV[j] = float.NaN;
            }
            
            // NaN rather than the sentinel lets the NaN test in CalculateAmplitudeCorrectedResults
            // skip these values, and GetMeasurementResult returns NaN for them.
            m_AllocatedRbPowerAverage = double.NaN;
            m_MinPwrMarginIndexAvg = double.NaN;

            // The overall verdict stays -1 until CalculatePassFailTestResults runs.
            mMeasOverallPassFail = -1;
        }

        /// <summary>
        /// Reads the sync type from the engine handler. For downlink with UL_DMRS_PUSCH it
        /// substitutes a PUCCH port code chosen from LteAntennaPort: 1, 2 and 3 give ports 0, 1 and
        /// 2, and any other value gives port 3. The result is stored in m_ResSyncType after
        /// clearing, so it survives, and is returned for the SRS test in collection.
        /// </summary>
        private int DoPostProcessSyncType(bool isDL)
        {
            // Uses mMeasEngine, like the scalar reads in collection, not mLteEvmMeasEngineBase.
            var lteEvmMeasEngine = mMeasEngine as LteEvmMeasEngineBase;
            var resSyncType = lteEvmMeasEngine.BebopHandler.LteSyncType;

            if (isDL && (resSyncType == (int) EvmSyncType.UL_DMRS_PUSCH))
            {
                switch (lteEvmMeasEngine.BebopHandler.LteAntennaPort)
                {
                    case 1:
                        resSyncType = (int) EvmSyncType.PUCCH_PORT_0;
                        break;
                    case 2:
                        resSyncType = (int) EvmSyncType.PUCCH_PORT_1;
                        break;
                    case 3:
                        resSyncType = (int) EvmSyncType.PUCCH_PORT_2;
                        break;
                    default:
                        resSyncType = (int) EvmSyncType.PUCCH_PORT_3;
                        break;
                }
            }

            m_ResSyncType = resSyncType;
            return resSyncType;
        }

        /// <summary>
        /// Keeps the adjusted detected CP mode only if it lies between EvmCyclicPrefixMode.NORMAL
        /// and EXTENDED, and turns anything else into (int)NOT_AVAILABLE_DOUBLE. The stored value
        /// feeds CPLengthModeToString, and the returned value selects 6 or 7 symbols per slot.
        /// </summary>
        private int DoPostProcessCPLength()
        {
            var lteEvmMeasEngine = mMeasEngine as LteEvmMeasEngineBase;
            // The engine's detected mode is taken one above the EvmCyclicPrefixMode values, so a
            // report of EXTENDED + 1 yields EXTENDED.
            var cpLengthMode = lteEvmMeasEngine.BebopHandler.LteDetCpLengthMode - 1;

            if ((cpLengthMode < (int) EvmCyclicPrefixMode.NORMAL) || (cpLengthMode > (int) EvmCyclicPrefixMode.EXTENDED))
            {
                cpLengthMode = (int) BebopMeasConstants.NOT_AVAILABLE_DOUBLE;
            }

            m_ResCpLengthMode = cpLengthMode;
            return cpLengthMode;
        }
    }
}
