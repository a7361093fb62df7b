/*
 * Wraps a Bebop WCDMA demodulation handler as a measurement engine. Every setting and result lives
 * as an entry of the m_Variables table, and the typed properties read and write those entries.
 * Initialize creates the handler, subscribes OnBebopDone to its Completed event, copies the
 * settings across and couples the handler's result entries to same-named engine entries. SetupTask
 * sizes the IQ capture from the slot count, the analysis mode and a 100 µs trigger margin. A
 * DEMOD_RESTARTING run takes IQ samples from the acquisition handler or from CaptureBuffer, checks
 * that enough points arrived, passes them to the handler and starts the routine chosen by
 * DemodFlowMode; CalculatingResults then derives results and per-slot traces. The Enabled setter
 * prepares and releases the preallocated buffers under a lock, and the reset methods write -999 or
 * zero defaults.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.SA.BackusDsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;
using System.Runtime.Remoting.Messaging;
using Keysight.NativeMemory.Arrays;
using Keysight.SA.InstConfInterfaces;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// RhoWcdmaMac wrapper class of engine's bebop library.<br/>
    /// </summary>
    [MacEngineAttribute("WCDMA ModAcc Measurement Class", "Measurement")]
    public class RhoWcdmaMac: MacIQMeasBase
    {

        #region constants

        /// <summary>
        /// These static readonly fields are initialised in textual order when the type loads,
        /// unlike the consts further down, which are compile-time values and can be used from
        /// anywhere. DEFAULT_SAMPLING_RATE must stay above the three fields that read it, or they
        /// would read 0.0 and come out as zero. Its value comes from IoUtils.DetermineHwDefaultFs
        /// for a 7.5 MHz request, so every point count below follows whatever rate that call
        /// returns.
        /// </summary>
        private static readonly double DEFAULT_SAMPLING_RATE = IoUtils.DetermineHwDefaultFs(7.5E6, NonFractionFsIndex.FsThird);
        /// <summary>
        /// Samples per chip at the default rate. Worked with a returned rate of 7.5e6: 7.5e6 /
        /// 3.84e6 = 1.953125 samples per chip.
        /// </summary>
        private static readonly double DEFAULT_NORMALIZED_SAMPLING_RATE = DEFAULT_SAMPLING_RATE / DEFAULT_CHIP_RATE;
        /// <summary>
        /// Samples in DEFAULT_NUM_OF_CAPTURE_SLOTS slots, truncated to int: 19 * 2560 = 48640
        /// chips, times 1.953125 in the 7.5e6 example, gives 95000 points.
        /// </summary>
        private static readonly int DEFAULT_ACQUISITION_POINTS = (int)(DEFAULT_NUM_OF_CAPTURE_SLOTS * NUM_CHIP_PER_SLOT * DEFAULT_NORMALIZED_SAMPLING_RATE);
        /// <summary>
        /// Samples in MAX_ACQUISITION_TIME (34 slots, about 22.667 ms) at the default rate. In the
        /// 7.5e6 example this is 87040 / 3.84e6 * 7.5e6 = 170000.
        /// </summary>
        private static readonly int MAX_ACQUISITION_POINTS_NO_MARGIN = (int)(MAX_ACQUISITION_TIME * DEFAULT_SAMPLING_RATE);
        private static readonly int MAX_ACQUISITION_POINTS = (int)(MAX_ACQUISITION_TIME * DEFAULT_SAMPLING_RATE) + MERGIN_POINTS;

        /// <summary>
        /// Slot capacity of the per-slot storage. m_traces and the IsActiveSlotVr flag array are
        /// both created with this many entries, and the handler is initialised with it in
        /// Initialize and ChangeDeviceType. StoreSlotTrace indexes both arrays by slot number,
        /// walking up to totalNumSlots.
        /// </summary>
        private const int NUM_OF_MAX_SLOTS_RHO = 15;
        /// <summary>
        /// Default for the totalNumSlots entry. GetAcquisitionTime adds NUM_EXTRA_ACQUISITION_SLOTS
        /// to it, so the default capture covers 15 + 4 = 19 slots, which equals
        /// DEFAULT_NUM_OF_CAPTURE_SLOTS.
        /// </summary>
        private const int DEFAULT_TOTAL_NUM_SLOTS = 15;
        private const int DEFAULT_NUM_OF_CAPTURE_SLOTS = 19;
        /// <summary>
        /// Chips per second. One slot of NUM_CHIP_PER_SLOT chips lasts 2560 / 3.84e6 ≈ 666.67 µs,
        /// and every slot-to-time conversion in GetAcquisitionTime uses this constant.
        /// </summary>
        private const double DEFAULT_CHIP_RATE = 3.84E6;
        private const double DEFAULT_CENTER_FREQUENCY = 1E9;
        private const double DEFAULT_IFBW = 6E6;
        private const double DEFAULT_PREFILTER_BW = 7E6;
        /// <summary>
        /// The two base code levels and CompositeOffCodeLevel are registered from these constants
        /// in ConstructVariables. DEFAULT_MAX_CODE_LEVEL and DEFAULT_MIN_CODE_LEVEL carry the same
        /// numbers (9 and 2) as the literals used there for maximumCodeLevel and the two minimum
        /// code level entries.
        /// </summary>
        private const int DEFAULT_BASE_CODE_LEVEL_DOWNLINK = 9;
        private const int DEFAULT_BASE_CODE_LEVEL_UPLINK = 8;
        private const int DEFAULT_MAX_CODE_LEVEL = 9;
        private const int DEFAULT_MIN_CODE_LEVEL = 2;
        private const int DEFAULT_COMPOSITE_OFF_CODE_LEVEL = 8;
        private const double DEFAULT_STD_IMPEDANCE_FOR_BBIQ = 50.0;
        private const int DEFAULT_PICH_CODE_INDEX = 16;
        private const int NUM_CHIP_PER_SLOT = 2560;
        /// <summary>
        /// Chips in one preamble. GetAcquisitionTime uses it for the single access-slot capture:
        /// 4096 chips last about 1.0667 ms at 3.84 Mchip/s.
        /// </summary>
        private const int NUM_CHIP_PER_PREAMBLE = 4096;
        /// <summary>
        /// Slot count behind the result buffer capacities: the symbol and chip capacities below are
        /// this count times their per-slot maximum.
        /// </summary>
        private const int NUM_MAX_CAPTURE_SLOTS = 18;
        /// <summary>
        /// Slot count behind MAX_ACQUISITION_TIME, and through it the capacity reserved for the raw
        /// IQ buffer.
        /// </summary>
        private const int NUM_MAX_ACQUISITION_SLOTS = 34;
        /// <summary>
        /// Slots GetAcquisitionTime adds to totalNumSlots for a slotted capture. It adds the same
        /// four slots once to the preamble capture as well.
        /// </summary>
        private const int NUM_EXTRA_ACQUISITION_SLOTS = 4;
        /// <summary>
        /// Extra slots counted in ALIGNED analysis mode when deciding how many points are needed.
        /// ExecutePostAcqProcess and IsNotConsistentForPostProcess both add it.
        /// RunBebopEngineForCaptureBuffer does not add it.
        /// </summary>
        private const int NUM_EXTRA_SLOTS_ALIGNED = 15;
        /// <summary>
        /// The capture starts this long (100 us, the margin the TD measurements take) before the
        /// trigger point and is that much longer.
        /// </summary>
        private const double TRIGGER_MARGIN_TIME = 0.0001;
        /// <summary>
        /// Default capture length: 19 * 2560 / 3.84e6 ≈ 12.667 ms. The integer product 48640 is
        /// formed first and then divided by the double rate, so no integer division takes place.
        /// </summary>
        private const double DEFAULT_ACQUISITION_TIME = DEFAULT_NUM_OF_CAPTURE_SLOTS * NUM_CHIP_PER_SLOT / DEFAULT_CHIP_RATE;
        /// <summary>
        /// 34 slots: 87040 / 3.84e6 ≈ 22.667 ms.
        /// </summary>
        private const double MAX_ACQUISITION_TIME = NUM_MAX_ACQUISITION_SLOTS * NUM_CHIP_PER_SLOT / DEFAULT_CHIP_RATE;
        /// <summary>
        /// Margin in samples. It is added to the maximum acquisition size and, in
        /// GetHwMinimumRecordLengthInSec, to the handler's minimum record length.
        /// </summary>
        private const int MERGIN_POINTS = 5000;
        private const int MAX_SYMBOL_POINTS_SLOT = 1280; //Maximum number of symbols per slot (SF=4)
        /// <summary>
        /// Capacity for each per-symbol trace: 1280 * 18 = 23040 values.
        /// </summary>
        private const int MAX_SYMBOL_POINTS = MAX_SYMBOL_POINTS_SLOT * NUM_MAX_CAPTURE_SLOTS; //Maximum number of symbols per capture interval (SF=4)
        /// <summary>
        /// Capacity for each chip-rate trace: 2560 * 18 = 46080 values. The two corrected IQ
        /// buffers and the calculation environment are sized with it.
        /// </summary>
        private const int MAX_CHIP_POINTS = (NUM_CHIP_PER_SLOT * NUM_MAX_CAPTURE_SLOTS); //Maximum number of chips per capture interval

        #endregion constants

        #region fields

        /// <summary>
        /// Object of BeboRhoWcdmaHandler class.
        /// </summary>
        private BebopRhoWcdmaHandler m_Bebop;

        /// <summary>
        /// Completed event handler on MeasEngineWcdma(engine's tread).
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler;

        /// <summary>
        /// whether this instance is disposed or not.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// name of signal link.
        /// </summary>
        private string m_radioLink;

        /// <summary>
        /// Converter Complex Float(Bebop output) into Complex Double (for Equalizer)
        /// </summary>
        private LteFreqChResponseConverter _lteFreqChReponseConverter;
        #endregion fields

        #region properties

        #region Input Parameters

        /// <summary>
        /// Kept in a plain field rather than the variable table, and set to "WCDMADownlink" by the
        /// constructor. The code here compares it with the exact strings "WCDMADownlink" and
        /// "WCDMAUplink": StoreSlotTrace treats only the first as downlink, and
        /// IsPrachPreambleEVMSyncMode requires the second. A change made after Initialize reaches
        /// the handler on the next TransferParameterVariablesToBebop or ChangeDeviceType call.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public string RadioLink
        {
            get { return m_radioLink; }
            set { m_radioLink = value; }
        }

        /// <summary>
        /// InitializeMode : mode to determine Variables.
        /// </summary>
        [Category("CdpWcdma Parameters")]
        public WcdmaDemodCommon.InitializeModeType InitializeMode
        {
            // Only CONSTRUCTION makes Initialize replace the handler's Completed subscription and
            // create a new calculation environment. Any other value reuses both from an earlier
            // Initialize call.
            get { return (WcdmaDemodCommon.InitializeModeType)m_Variables["InitializeMode"].Value; }
            set { m_Variables["InitializeMode"].Value = value; }
        }

        /// <summary>
        /// DEMOD_RESTARTING makes Execute signal the worker thread for a fresh acquisition and
        /// analysis, and lets CalculatingResults store slot traces and raise the completed event.
        /// Any other value makes Execute run PostProcessData at once under the lock, reusing the
        /// stored acquisition.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public DemodExecutionModeType DemodExecutionMode
        {
            get { return (DemodExecutionModeType)m_Variables["DemodExecutionMode"].Value; }
            set { m_Variables["DemodExecutionMode"].Value = value; }
        }

        /// <summary>
        /// Selects the handler routine. SLOT_BY_SLOT runs composite analysis, or the STTD
        /// measurement when SttdMode is set. SYNC_EVM runs sync EVM analysis. Any other value runs
        /// symbol demodulation. GetHwMinimumRecordLengthInSec maps the same three cases to the
        /// handler's analysis modes.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public DemodFlowModeType DemodFlowMode
        {
            get { return (DemodFlowModeType)m_Variables["DemodFlowMode"].Value; }
            set { m_Variables["DemodFlowMode"].Value = value; }
        }

        /// <summary>
        /// Stored under the key "STTD Mode". ProcessData reads it only in the SLOT_BY_SLOT branch,
        /// where true replaces composite analysis with the STTD measurement and copies that
        /// measurement's validity flag into SttdDiffResultValid.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public bool SttdMode
        {
            get { return (bool)m_Variables["STTD Mode"].Value; }
            set { m_Variables["STTD Mode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public string UpdateParameterName
        {
            get { return (string)m_Variables["UpdatedParameterName"].Value; }
            set { m_Variables["UpdatedParameterName"].Value = value; }
        }

        /// <summary>
        /// SetupTask reads this together with MirrorSpectrumOn and passes both to
        /// WcdmaDemodCommon.SetupEqualizer, along with the acquisition handler, the
        /// frequency-response converter and SamplingFrequency.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public bool EqualizerOn
        {
            get { return (bool)m_Variables["EqualizerOn"].Value; }
            set { m_Variables["EqualizerOn"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool MirrorSpectrumOn
        {
            get { return (bool)m_Variables["MirrorSpectrumOn"].Value; }
            set { m_Variables["MirrorSpectrumOn"].Value = value; }
        }

        /// <summary>
        /// IQ Acquisition   for IOParams in PhysicsEng.IQacq
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public double RFGain
        {
            get { return (double)m_Variables["RFGain"].Value; }
            set { m_Variables["RFGain"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public double FrameTriggerOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public PeriodTrigSyncSource FrameTriggerSyncSource
        {
            get { return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public double FrameTrigOffset
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }

        /// <summary>
        /// Maps the PreAmpMode entry to a flag. Any mode other than Off reads as true. Writing true
        /// always stores Full, so a mode other than Off or Full reads as true and is replaced by
        /// Full if that value is written back.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public bool Preamp
        {
            get
            {
                PreAmpMode preAmpMode = (PreAmpMode)m_Variables["PreAmpMode"].Value;

                if (preAmpMode == PreAmpMode.Off)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value)
                {
                    m_Variables["PreAmpMode"].Value = PreAmpMode.Full;
                }
                else
                {
                    m_Variables["PreAmpMode"].Value = PreAmpMode.Off;
                }
            }
        }

        /// <summary>
        /// Test Model ID (3gpp Entry)
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public WcdmaTestModelEntry.TestModelIdOf3gpp TestModelId
        {
            // The handler never receives this value: TransferParameterVariablesToBebop always
            // writes NO_MODEL to the handler's TestModelId entry.
            get { return (WcdmaTestModelEntry.TestModelIdOf3gpp)m_Variables["TestModelId"].Value; }
            set { m_Variables["TestModelId"].Value = value; }
        }

        /// <summary>
        /// Modulation Format (UserEntry)
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public WcdmaDemodCommon.NextBopModFormatType ModFormatUserEntryValue
        {
            get { return (WcdmaDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value; }
            set { m_Variables["ModFormatUserEntryValue"].Value = value; }
        }

        /// <summary>
        /// Downlink code number (3gpp Entry)
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int DownlinkPrimaryScramblingCodeNumber
        {
            // Copied to the handler under the same "3gpp"-prefixed key on every
            // TransferParameterVariablesToBebop call, so a change takes effect at the next
            // analysis or post-process.
            get { return (int)m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value; }
            set { m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value = value; }
        }

        /// <summary>
        /// Uplink code number(3gpp entry)
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int UplinkLongScramblingCodeNumber
        {
            get { return (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value; }
            set { m_Variables["3gppUplinkLongScramblingCodeNumber"].Value = value; }
        }

        /// <summary>
        /// ScramblerAutoDetectionFlag
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public bool ScramblerAutoDetectionFlag
        {
            get { return (bool)m_Variables["scramblerAutoDetectionFlag"].Value; }
            set { m_Variables["scramblerAutoDetectionFlag"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int HSDPAConstellationVersion
        {
            get { return (int)m_Variables["HSDPAConstellationVersion"].Value; }
            set { m_Variables["HSDPAConstellationVersion"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int IorQBurst
        {
            get { return (int)m_Variables["IorQBurst"].Value; }
            set { m_Variables["IorQBurst"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public float[] ActiveFlagUserEntryV
        {
            get { return (float[])m_Variables["activeFlagUserEntryV"].Value; }
            set { m_Variables["activeFlagUserEntryV"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int ActiveIDMode
        {
            get { return (int)m_Variables["activeIDMode"].Value; }
            set { m_Variables["activeIDMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get { return (float)m_Variables["activeIDPowerThresholdInDB"].Value; }
            set { m_Variables["activeIDPowerThresholdInDB"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables["alpha"].Value; }
            set { m_Variables["alpha"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool SkipRxFilter
        {
            get { return (bool)m_Variables["skipRxFilter"].Value; }
            set { m_Variables["skipRxFilter"].Value = value; }
        }

        /// <summary>
        /// Compared with the int value of AnalysisModeEnum.ALIGNED. In that mode GetAcquisitionTime
        /// adds 10 ms to the capture, and the point checks in ExecutePostAcqProcess and
        /// IsNotConsistentForPostProcess count NUM_EXTRA_SLOTS_ALIGNED more slots. The entry is
        /// registered as an AnalysisModeEnum value and read back through an int cast.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int AnalysisMode
        {
            get { return (int)m_Variables["analysisMode"].Value; }
            set { m_Variables["analysisMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool CalculateEVMWithoutHeadAndTail
        {
            get { return (bool)m_Variables["calculateEVMWithoutHeadAndTail"].Value; }
            set { m_Variables["calculateEVMWithoutHeadAndTail"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public float ChannelAnalysisPhaseOffset
        {
            get { return (float)m_Variables["channelAnalysisPhaseOffset"].Value; }
            set { m_Variables["channelAnalysisPhaseOffset"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int CodeLevelForPkCDE
        {
            get { return (int)m_Variables["codeLevelForPkCDE"].Value; }
            set { m_Variables["codeLevelForPkCDE"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int CodeWordLength
        {
            get { return (int)m_Variables["codeWordLength"].Value; }
            set { m_Variables["codeWordLength"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool CompensateIQImpairments
        {
            get { return (bool)m_Variables["compensateIQImpairments"].Value; }
            set { m_Variables["compensateIQImpairments"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool ReceiverMode
        {
            get { return (bool)m_Variables["receiverMode"].Value; }
            set { m_Variables["receiverMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int DemodAnalysisCodeIndex
        {
            get { return (int)m_Variables["demodAnalysisCodeIndex"].Value; }
            set { m_Variables["demodAnalysisCodeIndex"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int DemodAnalysisCodeLevel
        {
            get { return (int)m_Variables["demodAnalysisCodeLevel"].Value; }
            set { m_Variables["demodAnalysisCodeLevel"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public string DemodAnalysisIQPart
        {
            get { return (string)m_Variables["demodAnalysisIQPart"].Value; }
            set { m_Variables["demodAnalysisIQPart"].Value = value; }
        }

        /// <summary>
        /// Forwarded to the handler. IsNotConsistentForPostProcess does not read it and uses a
        /// fixed interval of 1 instead.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int DemodAnalysisPCGInterval
        {
            get { return (int)m_Variables["demodAnalysisPCGInterval"].Value; }
            set { m_Variables["demodAnalysisPCGInterval"].Value = value; }
        }

        /// <summary>
        /// Forwarded to the handler and also read by IsNotConsistentForPostProcess, which compares
        /// point counts only when totalNumSlots is at least this offset plus one.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int DemodAnalysisPCGOffset
        {
            get { return (int)m_Variables["demodAnalysisPCGOffset"].Value; }
            set { m_Variables["demodAnalysisPCGOffset"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool DerivedSpecFlag
        {
            get { return (bool)m_Variables["derivedSpecFlag"].Value; }
            set { m_Variables["derivedSpecFlag"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int DesiredSlotIndex
        {
            get { return (int)m_Variables["desiredSlotIndex"].Value; }
            set { m_Variables["desiredSlotIndex"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool DisableFrequencyCompensation
        {
            get { return (bool)m_Variables["disableFrequencyCompensation"].Value; }
            set { m_Variables["disableFrequencyCompensation"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool DisablePhaseCompensation
        {
            get { return (bool)m_Variables["disablePhaseCompensation"].Value; }
            set { m_Variables["disablePhaseCompensation"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool DisableSlotBySlotFreqCompen
        {
            get { return (bool)m_Variables["disableSlotBySlotFreqCompen"].Value; }
            set { m_Variables["disableSlotBySlotFreqCompen"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool DoPreFrequencyEstimationFlag
        {
            get { return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value; }
            set { m_Variables["doPreFrequencyEstimationFlag"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool EnableDemodOnlyMode
        {
            get { return (bool)m_Variables["enableDemodOnlyMode"].Value; }
            set { m_Variables["enableDemodOnlyMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool EnableHSDPAFeatures
        {
            get { return (bool)m_Variables["enableHSDPAFeatures"].Value; }
            set { m_Variables["enableHSDPAFeatures"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool EnableEHSPAFeatures
        {
            get { return (bool)m_Variables["enableEHSPAFeatures"].Value; }
            set { m_Variables["enableEHSPAFeatures"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool EnableMultiChannelTimingCompensation
        {
            get { return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; }
            set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool EstimateIQImpairments
        {
            get { return (bool)m_Variables["estimateIQImpairments"].Value; }
            set { m_Variables["estimateIQImpairments"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool EvmIncludingIQOffset
        {
            get { return (bool)m_Variables["evmIncludingIQOffset"].Value; }
            set { m_Variables["evmIncludingIQOffset"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public float IqVectorRatio
        {
            get { return (float)m_Variables["iqVectorRatio"].Value; }
            set { m_Variables["iqVectorRatio"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool LeastSignificantBitFirst
        {
            get { return (bool)m_Variables["leastSignificantBitFirst"].Value; }
            set { m_Variables["leastSignificantBitFirst"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public double MAryModemPhaseOffset
        {
            get { return (double)m_Variables["mAryModemPhaseOffset"].Value; }
            set { m_Variables["mAryModemPhaseOffset"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int MaximumCodeLevel
        {
            get { return (int)m_Variables["maximumCodeLevel"].Value; }
            set { m_Variables["maximumCodeLevel"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int MinimumCodeLevelDownlink
        {
            get { return (int)m_Variables["minimumCodeLevelDownlink"].Value; }
            set { m_Variables["minimumCodeLevelDownlink"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int MinimumCodeLevelUplink
        {
            get { return (int)m_Variables["minimumCodeLevelUplink"].Value; }
            set { m_Variables["minimumCodeLevelUplink"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int ModFormatIDMode
        {
            get { return (int)m_Variables["modFormatIDMode"].Value; }
            set { m_Variables["modFormatIDMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public float[] ModFormatUserEntryV
        {
            get { return (float[])m_Variables["modFormatUserEntryV"].Value; }
            set { m_Variables["modFormatUserEntryV"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool MultiCarrierFilter
        {
            get { return (bool)m_Variables["multiCarrierFilter"].Value; }
            set { m_Variables["multiCarrierFilter"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int PnOffset
        {
            get { return (int)m_Variables["pnOffset"].Value; }
            set { m_Variables["pnOffset"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int PowerBurst
        {
            get { return (int)m_Variables["powerBurst"].Value; }
            set { m_Variables["powerBurst"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int HSDPCCHBurst
        {
            get { return (int)m_Variables["HSDPCCHBurst"].Value; }
            set { m_Variables["HSDPCCHBurst"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int PreambleSignature
        {
            get { return (int)m_Variables["preambleSignature"].Value; }
            set { m_Variables["preambleSignature"].Value = value; }
        }

        /// <summary>
        /// Not copied by TransferParameterVariablesToBebop. RunBebopEngineForCaptureBuffer treats
        /// it as the sample rate of CaptureBuffer and sends it to the handler.
        /// GetHwMinimumRecordLengthInSec divides by it, and SetupTask passes it to the equaliser
        /// setup. After a live acquisition the handler instead receives the rate measured by the
        /// acquisition handler.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public double SamplingFrequency
        {
            get { return (double)m_Variables["samplingFrequency"].Value; }
            set { m_Variables["samplingFrequency"].Value = value; }
        }

        /// <summary>
        /// Stored as float. It is the chip rate in every samples-per-slot conversion (required
        /// points, capture-buffer offset), and GetAcquisitionTime inverts it to get the chip period
        /// for the preamble capture.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public float SignalChipRate
        {
            get { return (float)m_Variables["signalChipRate"].Value; }
            set { m_Variables["signalChipRate"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool SpectralInversion
        {
            get { return (bool)m_Variables["spectralInversion"].Value; }
            set { m_Variables["spectralInversion"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool[] StateCodeWordBitV
        {
            get { return (bool[])m_Variables["stateCodeWordBitV"].Value; }
            set { m_Variables["stateCodeWordBitV"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int StateCodeWordBitVCwl
        {
            get { return (int)m_Variables["stateCodeWordBitVCwl"].Value; }
            set { m_Variables["stateCodeWordBitVCwl"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool SuppressSCHFlag
        {
            get { return (bool)m_Variables["suppressSCHFlag"].Value; }
            set { m_Variables["suppressSCHFlag"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int SymbolBasedSyncCodeIndex
        {
            get { return (int)m_Variables["symbolBasedSyncCodeIndex"].Value; }
            set { m_Variables["symbolBasedSyncCodeIndex"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int SymbolBasedSyncCodeLevel
        {
            get { return (int)m_Variables["symbolBasedSyncCodeLevel"].Value; }
            set { m_Variables["symbolBasedSyncCodeLevel"].Value = value; }
        }

        /**
         * Default downlink CPICH mode might displayed as '0'
         */
        [Category("WCDMA ModAcc Parameters")]
        public int SyncModeSelectionDownlink
        {
            get { return (int)m_Variables["syncModeSelectionDownlink"].Value; }
            set { m_Variables["syncModeSelectionDownlink"].Value = value; }
        }

        /**
         * Default uplink DPCCH mode might displayed as '0'
         */
        [Category("WCDMA ModAcc Parameters")]
        public int SyncModeSelectionUplink
        {
            // On the uplink, the value 1 makes IsPrachPreambleEVMSyncMode true. That switches the
            // acquisition time, the result calculation and the trace storage to their
            // single-preamble branches.
            get { return (int)m_Variables["syncModeSelectionUplink"].Value; }
            set { m_Variables["syncModeSelectionUplink"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public string SyncSlotFormat
        {
            get { return (string)m_Variables["syncSlotFormat"].Value; }
            set { m_Variables["syncSlotFormat"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool SyncWithInvertedSCH
        {
            get { return (bool)m_Variables["syncWithInvertedSCH"].Value; }
            set { m_Variables["syncWithInvertedSCH"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int TDPCHDetectionMode
        {
            get { return (int)m_Variables["tDPCHDetectionMode"].Value; }
            set { m_Variables["tDPCHDetectionMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int TDPCHUserEntryValue
        {
            get { return (int)m_Variables["tDPCHUserEntryValue"].Value; }
            set { m_Variables["tDPCHUserEntryValue"].Value = value; }
        }

        /// <summary>
        /// Drives the capture length (plus four slots), the required-point checks (plus one slot,
        /// and 15 more in ALIGNED mode) and the number of slots StoreSlotTrace walks.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int TotalNumSlots
        {
            get { return (int)m_Variables["totalNumSlots"].Value; }
            set { m_Variables["totalNumSlots"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int TxDiversityMode
        {
            get { return (int)m_Variables["txDiversityMode"].Value; }
            set { m_Variables["txDiversityMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool UseClientCodeWords
        {
            get { return (bool)m_Variables["useClientCodeWords"].Value; }
            set { m_Variables["useClientCodeWords"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool UseMultiChannelEstimator
        {
            get { return (bool)m_Variables["useMultiChannelEstimator"].Value; }
            set { m_Variables["useMultiChannelEstimator"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool RunSCHProjection
        {
            get { return (bool)m_Variables["RunSCHProjection"].Value; }
            set { m_Variables["RunSCHProjection"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int SyncConfig
        {
            get { return (int)m_Variables["syncConfig"].Value; }
            set { m_Variables["syncConfig"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool FineTimingFlag
        {
            get { return (bool)m_Variables["fineTimingFlag"].Value; }
            set { m_Variables["fineTimingFlag"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int SCCPCHCodeIndex
        {
            get { return (int)m_Variables["SCCPCHCodeIndex"].Value; }
            set { m_Variables["SCCPCHCodeIndex"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int SCCPCHCodeLevel
        {
            get { return (int)m_Variables["SCCPCHCodeLevel"].Value; }
            set { m_Variables["SCCPCHCodeLevel"].Value = value; }
        }


        // Option Properties
        [Category("WCDMA ModAcc Parameters")]
        public bool Composite
        {
            get { return (bool)m_Variables["Composite"].Value; }
            set { m_Variables["Composite"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public MeasResultsType MeasType
        {
            get { return (MeasResultsType)m_Variables["MeasType"].Value; }
            set { m_Variables["MeasType"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int BaseCodeLevelDownlink
        {
            get { return (int)m_Variables["BaseCodeLevelDownlink"].Value; }
            set { m_Variables["BaseCodeLevelDownlink"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int BaseCodeLevelUplink
        {
            get { return (int)m_Variables["BaseCodeLevelUplink"].Value; }
            set { m_Variables["BaseCodeLevelUplink"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int CompositeOffCodeLevel
        {
            get { return (int)m_Variables["CompositeOffCodeLevel"].Value; }
            set { m_Variables["CompositeOffCodeLevel"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public DemodBitsPackModeType DemodBitsPackMode
        {
            get { return (DemodBitsPackModeType)m_Variables["DemodBitsPackMode"].Value; }
            set { m_Variables["DemodBitsPackMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool MichCodeEnable
        {
            get { return (bool)m_Variables["MichCodeEnable"].Value; }
            set { m_Variables["MichCodeEnable"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int MichCodeIndex
        {
            get { return (int)m_Variables["MichCodeIndex"].Value; }
            set { m_Variables["MichCodeIndex"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int PichCodeIndex
        {
            get { return (int)m_Variables["PichCodeIndex"].Value; }
            set { m_Variables["PichCodeIndex"].Value = value; }
        }

        #endregion Input Parameters

        #region Output Results

        /// <summary>
        /// Returns the m_traces array itself, which StoreSlotTrace fills slot by slot. Entries for
        /// slots that were not active in the last run are left untouched by that run.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public WcdmaBebopTracesSlot[] BebopTraces { get { return m_traces; } }
        
        /// <summary>
        /// Registered with the shared one-element float array. ConstructRelations does not couple
        /// it to the handler, unlike activeChannelListV.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public float[] ActiveChannelListAdjusted { get { return (float[])m_Variables["Active Channel List Adjusted"].Value; } }

        /// <summary>
        /// Coupled to the handler entry of the same name in ConstructRelations.
        /// ResetBebopTracesAndScalarResults sets it to a single -999 element.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public float[] ActiveChannelListV { get { return (float[])m_Variables["activeChannelListV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public bool BurstedChannelFlag { get { return (bool)m_Variables["burstedChannelFlag"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public Boolean[] ChannelAnalysisDemodulatedSymbolBV { get { return (Boolean[])m_Variables["channelAnalysisDemodulatedSymbolBV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int ChannelAnalysisDemodulatedSymbolBVCwl { get { return (int)m_Variables["channelAnalysisDemodulatedSymbolBVCwl"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV { get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV { get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public WcdmaDemodCommon.NextBopModFormatType ChannelAnalysisModFormat { get { return (WcdmaDemodCommon.NextBopModFormatType)m_Variables["channelAnalysisModFormat"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int DetectedPreambleSignature { get { return (int)m_Variables["detectedPreambleSignature"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int FirstPcgIndex { get { return (int)m_Variables["firstPcgIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> GlobalDecisionPointV { get { return (ArraySegmentEx<float>)m_Variables["globalDecisionPointV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int GlobalEVMPointsPerDecision { get { return (int)m_Variables["globalEVMPointsPerDecision"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> GlobalEVMV { get { return (ArraySegmentEx<float>)m_Variables["globalEVMV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> GlobalErrorV { get { return (ArraySegmentEx<float>)m_Variables["globalErrorV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalGainImbalance { get { return (double)m_Variables["globalGainImbalance"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalIQOffset { get { return (double)m_Variables["globalIQOffset"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> GlobalMagnitudeErrorV { get { return (ArraySegmentEx<float>)m_Variables["globalMagnitudeErrorV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalPeakEVM { get { return (double)m_Variables["globalPeakEVM"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int GlobalPeakEVMIndex { get { return (int)m_Variables["globalPeakEVMIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int GlobalPeakMagErrorIndex { get { return (int)m_Variables["globalPeakMagErrorIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalPeakMagnitudeError { get { return (double)m_Variables["globalPeakMagnitudeError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalPeakPhaseError { get { return (double)m_Variables["globalPeakPhaseError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int GlobalPeakPhaseErrorIndex { get { return (int)m_Variables["globalPeakPhaseErrorIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> GlobalPhaseErrorV { get { return (ArraySegmentEx<float>)m_Variables["globalPhaseErrorV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalPhaseOffsetInDegs { get { return (double)m_Variables["globalPhaseOffsetInDegs"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalQuadratureError { get { return (double)m_Variables["globalQuadratureError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> GlobalReferenceV { get { return (ArraySegmentEx<float>)m_Variables["globalReferenceV"].Value; } }

        // Rho value that is obtained from EVM when Quad Error and GainImbalance Compensations have performed,
        /// depending on one way to calc.
        [Category("WCDMA ModAcc Results")]
        public double GlobalRho { get { return (double)m_Variables["globalRho"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalRmsEVM { get { return (double)m_Variables["globalRmsEVM"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalRmsFrequencyError { get { return (double)m_Variables["globalRmsFrequencyError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalRmsMagnitudeError { get { return (double)m_Variables["globalRmsMagnitudeError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double GlobalRmsPhaseError { get { return (double)m_Variables["globalRmsPhaseError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float[] ModFormatListV { get { return (float[])m_Variables["modFormatListV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> NormalizedCDEV { get { return (ArraySegmentEx<float>)m_Variables["normalizedCDEV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> NormalizedCDPV { get { return (ArraySegmentEx<float>)m_Variables["normalizedCDPV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> RelativeCDEV { get { return (ArraySegmentEx<float>)m_Variables["relativeCDEV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float NormalizedPSCHPowerInDB { get { return (float)m_Variables["normalizedPSCHPowerInDB"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float NormalizedSSCHPowerInDB { get { return (float)m_Variables["normalizedSSCHPowerInDB"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int NumActiveChannels { get { return (int)m_Variables["numActiveChannels"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int PeakActiveCdeCodeIndex { get { return (int)m_Variables["peakActiveCdeCodeIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int PeakActiveCdeCodeLevel { get { return (int)m_Variables["peakActiveCdeCodeLevel"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int PeakActiveCdeIQPart { get { return (int)m_Variables["peakActiveCdeIQPart"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float PeakActiveCdeValue { get { return (float)m_Variables["peakActiveCdeValue"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int PeakCdeCodeIndex { get { return (int)m_Variables["peakCdeCodeIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int PeakCdeCodeLevel { get { return (int)m_Variables["peakCdeCodeLevel"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int PeakCdeIQPart { get { return (int)m_Variables["peakCdeIQPart"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float PeakCdeValue { get { return (float)m_Variables["peakCdeValue"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public bool PschIsInverted { get { return (bool)m_Variables["pschIsInverted"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public bool SschIsInverted { get { return (bool)m_Variables["sschIsInverted"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolDecisionPointV { get { return (ArraySegmentEx<float>)m_Variables["symbolDecisionPointV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolEVMV { get { return (ArraySegmentEx<float>)m_Variables["symbolEVMV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolErrorV { get { return (ArraySegmentEx<float>)m_Variables["symbolErrorV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolMagnitudeErrorV { get { return (ArraySegmentEx<float>)m_Variables["symbolMagnitudeErrorV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolPeakEVM { get { return (double)m_Variables["symbolPeakEVM"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int SymbolPeakEVMIndex { get { return (int)m_Variables["symbolPeakEVMIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int SymbolPeakMagErrorIndex { get { return (int)m_Variables["symbolPeakMagErrorIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolPeakMagnitudeError { get { return (double)m_Variables["symbolPeakMagnitudeError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolPeakPhaseError { get { return (double)m_Variables["symbolPeakPhaseError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int SymbolPeakPhaseErrorIndex { get { return (int)m_Variables["symbolPeakPhaseErrorIndex"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorV { get { return (ArraySegmentEx<float>)m_Variables["symbolPhaseErrorV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public Boolean[] SymbolPowerOnOffBV { get { return (Boolean[])m_Variables["symbolPowerOnOffBV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int SymbolPowerOnOffBVCwl { get { return (int)m_Variables["symbolPowerOnOffBVCwl"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolReferenceV { get { return (ArraySegmentEx<float>)m_Variables["symbolReferenceV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolRho { get { return (double)m_Variables["symbolRho"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolRmsEVM { get { return (double)m_Variables["symbolRmsEVM"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolRmsMagnitudeError { get { return (double)m_Variables["symbolRmsMagnitudeError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolRmsPhaseError { get { return (double)m_Variables["symbolRmsPhaseError"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SyncFrequencyErrorInHz { get { return (double)m_Variables["syncFrequencyErrorInHz"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int SyncSlotFormatUsed { get { return (int)m_Variables["syncSlotFormatUsed"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double TDPCHConfidenceLevelInPercent { get { return (double)m_Variables["tDPCHConfidenceLevelInPercent"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int TDPCHNumPilotBits { get { return (int)m_Variables["tDPCHNumPilotBits"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public string TDPCHStatus { get { return (string)m_Variables["tDPCHStatus"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int TDPCHValue { get { return (int)m_Variables["tDPCHValue"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double TimeOffset { get { return (double)m_Variables["timeOffset"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float TotalPowerFullLengthInDBm { get { return (float)m_Variables["totalPowerFullLengthInDBm"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float TotalPowerInThisSlotInDBm { get { return (float)m_Variables["totalPowerInThisSlotInDBm"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> UnnormalizedCDEV { get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDEV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> UnnormalizedCDPV { get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDPV"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float UnnormalizedPSCHPowerInDBm { get { return (float)m_Variables["unnormalizedPSCHPowerInDBm"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public float UnnormalizedSSCHPowerInDBm { get { return (float)m_Variables["unnormalizedSSCHPowerInDBm"].Value; } }

        /// <summary>
        /// Holds the handler's per-slot trace table, which CalculatingResults takes from the
        /// handler after each analysis. StoreSlotTrace indexes it by slot number.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public Variables TracesSlot { get { return (Variables)m_Variables["Bebop Result Traces by Slot"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> IqRawDataVr { get { return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value; } }

        /// <summary>
        /// The entry holds an int and is unboxed as int before widening to double. Storing any
        /// other numeric type in it would make this getter and IsNotConsistentForPostProcess fail
        /// their casts.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public double ActualAcquisitionPointsSr { get { return (int)m_Variables["ActualAcquisitionPointsSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SampleRateSr { get { return (double)m_Variables["SampleRateSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double IFBWSr { get { return (double)m_Variables["IFBWSr"].Value; } }

        /// <summary>
        /// Unlike most results it has a setter. ExecutePostAcqProcess writes it from the
        /// acquisition handler, and ResetTracesAndScalarResults sets it to 0.0.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public double TriggerInterpolatorTimeSr
        {
           get { return (double)m_Variables["TriggerInterpolatorTimeSr"].Value; }
           set { m_Variables["TriggerInterpolatorTimeSr"].Value = value; }
        }
        /// <summary>
        /// One of the double traces that ResetTracesAndScalarResults sets to a single -999 element.
        /// The same reset array instance is stored in every such trace.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public double[] CodeDomainPowerVr { get { return (double[])m_Variables["CodeDomainPowerVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] CodeDomainErrorVr { get { return (double[])m_Variables["CodeDomainErrorVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] SymbolRateVr { get { return (double[])m_Variables["SymbolRateVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] SymbolWidthVr { get { return (double[])m_Variables["SymbolWidthVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] ActiveStateVr { get { return (double[])m_Variables["ActiveStateVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolEvmVr { get { return (ArraySegmentEx<float>)m_Variables["SymbolEvmVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolMagErrorVr { get { return (ArraySegmentEx<float>)m_Variables["SymbolMagErrorVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorVr { get { return (ArraySegmentEx<float>)m_Variables["SymbolPhaseErrorVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> CorrectedIqVr { get { return (ArraySegmentEx<float>)m_Variables["CorrectedIqVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public ArraySegmentEx<float> CorrectedIqDispVr { get { return (ArraySegmentEx<float>)m_Variables["CorrectedIqDispVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] SymbolPowerVr { get { return (double[])m_Variables["SymbolPowerVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] SymbolPowerDispVr { get { return (double[])m_Variables["SymbolPowerDispVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] ChipPowerVr { get { return (double[])m_Variables["ChipPowerVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] DemodBitsAllVr { get { return (double[])m_Variables["DemodBitsAllVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] DemodBitsVr { get { return (double[])m_Variables["DemodBitsVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double[] ModSchemeSlotVr { get { return (double[])m_Variables["ModSchemeSlotVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolEvmRmsSr { get { return (double)m_Variables["SymbolEvmRmsSr"].Value; } }

        /// <summary>
        /// Reads the key "SymboEvmPeakSr". ConstructVariables registers this result under that
        /// spelling and ResetTracesAndScalarResults resets it there, so renaming the key means
        /// changing all three places.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public double SymbolEvmPeakSr { get { return (double)m_Variables["SymboEvmPeakSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolMagErrorSr { get { return (double)m_Variables["SymbolMagErrorSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SymbolPhaseErrorSr { get { return (double)m_Variables["SymbolPhaseErrorSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double TotalPowerByChipSr { get { return (double)m_Variables["TotalPowerByChipSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double AvgChanPowerSr { get { return (double)m_Variables["AvgChanPowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double TDpchSr { get { return (double)m_Variables["tDPCHSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double TotalPowerByCdpSr { get { return (double)m_Variables["TotalPowerByCdpSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double TotalActivePowerSr { get { return (double)m_Variables["TotalActivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double PilotPowerSr { get { return (double)m_Variables["PilotPowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double MaxActivePowerSr { get { return (double)m_Variables["MaxActivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double AvgActivePowerSr { get { return (double)m_Variables["AvgActivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double MaxInactivePowerSr { get { return (double)m_Variables["MaxInactivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double AvgInactivePowerSr { get { return (double)m_Variables["AvgInactivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double NumOfActiveChannelsSr { get { return (double)m_Variables["NumOfActiveChannelsSr"].Value; } }

        /// <summary>
        /// Reset to 0, not -999. In preamble mode CalculatingResults sets it to 1.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public int NumOfActiveSlotsSr { get { return (int)m_Variables["NumOfActiveSlotsSr"].Value; } }

        /// <summary>
        /// A fixed array of 15 flags that resets clear in place. StoreSlotTrace stores a slot's
        /// traces only when its flag here is set.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public bool[] IsActiveSlotVr { get { return (bool[])m_Variables["IsActiveSlotVr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double PSchPowerSr { get { return (double)m_Variables["PSchPowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double SSchPowerSr { get { return (double)m_Variables["SSchPowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpcchPowerSr { get { return (double)m_Variables["DpcchPowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpcchBetaMeasuredSr { get { return (double)m_Variables["DpcchBetaMeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpcchBetaNominalSr { get { return (double)m_Variables["DpcchBetaNominalSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpdchBetaNominalSr { get { return (double)m_Variables["DpdchBetaNominalSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpdchBeta1MeasuredSr { get { return (double)m_Variables["DpdchBeta1MeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpdchBeta2MeasuredSr { get { return (double)m_Variables["DpdchBeta2MeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpdchBeta3MeasuredSr { get { return (double)m_Variables["DpdchBeta3MeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpdchBeta4MeasuredSr { get { return (double)m_Variables["DpdchBeta4MeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpdchBeta5MeasuredSr { get { return (double)m_Variables["DpdchBeta5MeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double DpdchBeta6MeasuredSr { get { return (double)m_Variables["DpdchBeta6MeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double IChanAvgActivePowerSr { get { return (double)m_Variables["IChanAvgActivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double QChanAvgActivePowerSr { get { return (double)m_Variables["QChanAvgActivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double IChanMaxActivePowerSr { get { return (double)m_Variables["IChanMaxActivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double QChanMaxActivePowerSr { get { return (double)m_Variables["QChanMaxActivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double IChanMaxInactivePowerSr { get { return (double)m_Variables["IChanMaxInactivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double QChanMaxInactivePowerSr { get { return (double)m_Variables["QChanMaxInactivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double IChanAvgInactivePowerSr { get { return (double)m_Variables["IChanAvgInactivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double QChanAvgInactivePowerSr { get { return (double)m_Variables["QChanAvgInactivePowerSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double HsDpcchBetaNominalSr { get { return (double)m_Variables["HsDpcchBetaNominalSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double HsDpcchBetaMeasuredSr { get { return (double)m_Variables["HsDpcchBetaMeasuredSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public DemodModSchemeType ModSchemeSr { get { return (DemodModSchemeType)m_Variables["ModSchemeSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int FirstSlotNumSr { get { return (int)m_Variables["FirstSlotNumSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int FirstSlotNumChSr { get { return (int)m_Variables["FirstSlotNumChSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public double ChannelCdeSr { get { return (double)m_Variables["ChannelCdeSr"].Value; } }

        /// <summary>
        /// In preamble mode StoreSlotTrace copies slot 0's detected signature into it. Otherwise it
        /// keeps the -999 from the last reset unless the result calculation writes it.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public int PreambleSignatureSr { get { return (int)m_Variables["PreambleSignatureSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public int DpcchSlotFormatSr { get { return (int)m_Variables["DpcchSlotFormatSr"].Value; } }

        [Category("WCDMA ModAcc Results")]
        public WcdmaCodeSearch.WcdmaChannelType ChannelTypeSr { get { return (WcdmaCodeSearch.WcdmaChannelType)m_Variables["ChannelTypeSr"].Value; } }

        [Category("CdpWcdma Results")]
        public int NumPilotBitsSr { get { return (int)m_Variables["NumPilotBitsSr"].Value; } }

        /// <summary>
        /// ProcessData sets it from the handler after each STTD measurement. Neither reset method
        /// clears it.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public bool SttdDiffResultValid
        {
           get { return (bool)m_Variables["STTD Diff Result Valid"].Value;   }
           set { m_Variables["STTD Diff Result Valid"].Value = value; }
        }
        #endregion Output Results
        #region PostProc Accessors

        /// <summary>
        /// OnBebopDone copies it from the handler before calculating results.
        /// </summary>
        [Category("WCDMA Demod Handler Errors And Warnings")]
        public int[] ErrorCompositeAnalysisInSlot { get { return (int[])m_Variables["ErrorCompositeAnalysisInSlot"].Value; } }

        /// <summary>
        /// Written by PostProcessData: false when the consistency check rejects the stored
        /// acquisition, true after the slot offset update and result calculation have run.
        /// </summary>
        [Category("WCDMA Demod Handler Errors And Warnings")]
        public bool IsPassOnPostProcess { get { return (bool)m_Variables["IsPassOnPostProcess"].Value; } }

        #endregion PostProc Accessors
        #region IO Properties
        
        /// <summary>
        /// Inputs makes ExecuteTask start a live IQ acquisition. Any other value makes it read
        /// samples from CaptureBuffer instead.
        /// </summary>
        [Category("WCDMA ModAcc Input/Output")]
        public CaptureBufferEnums.DataSourceType DataSource
        {
            get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
            set { m_Variables["DataSource"].Value = value; }
        }
		
		[Category("WCDMA ModAcc Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            get
            {
               // Each read first stores the acquisition handler's current table in the entry, so
               // the value returned is that table rather than the empty table registered at
               // construction. m_IQAcqHandler must exist when this getter runs.
               m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table;
               return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }

        /// <summary>
        /// Not a table entry. RunBebopEngineForCaptureBuffer reads it as interleaved floats, two
        /// per sample, and returns without publishing anything or raising the completed event when
        /// it is null.
        /// </summary>
        [Category("WCDMA ModAcc Input/Output")]
        public SingleArray CaptureBuffer { get; set; }

        /// <summary>
        /// Start position in slots, not samples. RunBebopEngineForCaptureBuffer converts it at 2560
        /// chips per slot and SamplingFrequency / SignalChipRate samples per chip.
        /// </summary>
        [Category("WCDMA ModAcc Input/Output")]
        public int CaptureBufferOffset
        {
            get { return (int)m_Variables["CaptureBufferOffset"].Value; }
            set { m_Variables["CaptureBufferOffset"].Value = value; }
        }

        #endregion IO Properties

        #region Bebop Backdoor

        /// <summary>
        /// Bebop Server is used for doing RemoteCal in SSSW
        /// This value is passed to Engine Bebop.
        /// </summary>
        [Category("CdpWcdma BebopServer")]
        public IBebopServer BebopServer
        {
            // Used only when Initialize or ChangeDeviceType constructs the handler because none
            // exists yet. Changing it later does not reach an existing handler.
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }
        #endregion
        #endregion properties

        #region private variables
        /// <summary>
        /// One entry per slot, filled by StoreSlotTrace and returned by BebopTraces.
        /// </summary>
        private WcdmaBebopTracesSlot[] m_traces = new WcdmaBebopTracesSlot[NUM_OF_MAX_SLOTS_RHO];
        private Variables m_PostProcessType = new Variables();
        private Variables m_BebopTracesSlot = new Variables();
        /// <summary>
        /// Working state for WcdmaCalcResults. Initialize creates it in CONSTRUCTION mode,
        /// OnAllocateArraySegments gives it arrays, PrepareResources and ReleaseResources prepare
        /// and release it, and CalcResultsRhoWcdmaMac.Execute receives it on every calculation.
        /// </summary>
        private Hashtable m_calcEnvironment = new Hashtable();
        /// <summary>
        /// Held by Execute and by the Enabled setter, so a run start or post-process cannot
        /// interleave with preparing or releasing resources.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Registered as the initial IQAcquisitionTable value and written as StatusBits for
        /// capture-buffer runs, which have no acquisition status of their own.
        /// </summary>
        private Hashtable m_emptyTable = new Hashtable();

        /// <summary>
        /// Raw IQ buffer holding two floats per sample, with 2 * MAX_ACQUISITION_POINTS floats
        /// reserved in OnAllocateArraySegments. Both acquisition paths resize and fill it, publish
        /// it as IqRawDataVr and assign it to the handler's Data entry.
        /// </summary>
        private ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();
        /// <summary>
        /// These trace buffers are registered once in ConstructVariables, given capacity in
        /// OnAllocateArraySegments and emptied in PrepareResources. After
        /// ResetTracesAndScalarResults their table entries refer to initArraySegF instead, until
        /// something writes them again.
        /// </summary>
        private ArraySegmentEx<float> m_symbolEvmVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolMagErrorVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPhaseErrorVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_correctedIqVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_correctedIqDispVr = new ArraySegmentEx<float>();

        #endregion private variables

        #region constructor/destructor

        /// <summary>
        /// RhoWcdmaMac Constructor
        /// </summary>
        public RhoWcdmaMac() : base()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "RhoWcdmaMac", "RhoWcdmaMac");
       		// Downlink is the default link. Initialize passes it to the handler's Initialize, and
       		// TransferParameterVariablesToBebop copies it as well.
       		m_radioLink = "WCDMADownlink";
            // The converter is bound to this engine's array observer, so OnAllocateArraySegments
            // can allocate its arrays along with the engine's own. SetupTask passes it to the
            // equaliser setup.
            _lteFreqChReponseConverter = new LteFreqChResponseConverter(this.ArrayManagerObserver);
        }

        #endregion constructor/destructor

        #region methods
        /// <summary>
        /// Define variables to be registered to table, get from it, set to it
        /// </summary>
        protected override void ConstructVariables()
        {
            // The base entries are registered first. This method then adds every key that the
            // properties and methods below look up. Each getter unboxes with a fixed type, so each
            // default here must match it; for example, ActualAcquisitionPointsSr is registered as
            // int 0 and read back as int. Result scalars start at -999 or zero, the same values
            // the two reset methods write.
            base.ConstructVariables();

            // One-element arrays used as the initial value of many array entries. One instance is
            // shared by every entry that receives it.
            double[] initArrayD = new double[1];
            float[] initArrayF = new float[1];
            int[] initArrayInt1 = new int[1];
            bool[] initArrayBool = new bool[1];

            // create dummy arraymanager
            ArrayManager<float> dummyArrayManager = new ArrayManager<float>(initArrayF);
            // Gives initArraySegF one float of backing storage from initArrayF, so every
            // segment-typed result registered below starts out as a valid one-element segment.
            dummyArrayManager.AllocSegment(initArraySegF, initArrayF.Length);

            m_Variables.Add("InitializeMode", WcdmaDemodCommon.InitializeModeType.CONSTRUCTION);
            m_Variables.Add("DemodExecutionMode", DemodExecutionModeType.DEMOD_RESTARTING);
            m_Variables.Add("DemodFlowMode", DemodFlowModeType.SLOT_BY_SLOT);
            m_Variables.Add("UpdatedParameterName", "NONE");

            // Stays unset until an acquisition path or a reset writes it.
            m_Variables.Add("IqRawDataVr", null);                                             // read only
            m_Variables.Add("ActualAcquisitionPointsSr", 0);              // read only
            // -999.0 marks that no acquisition has been stored. IsNotConsistentForPostProcess then
            // computes a negative required-point count and refuses to post-process.
            m_Variables.Add("SampleRateSr", -999.0);                    // read only
            m_Variables.Add("IFBWSr", 0.0);                             // read only
            m_Variables.Add("TriggerInterpolatorTimeSr", 0.0);          //read only

            m_Variables.Add("TestModelId", WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL);              // write
            m_Variables.Add("ModFormatUserEntryValue", WcdmaDemodCommon.NextBopModFormatType.QPSK);                       // write
            m_Variables.Add("3gppDownlinkPrimaryScramblingCodeNumber", 0);// write
            m_Variables.Add("3gppUplinkLongScramblingCodeNumber", 0);     // write
            m_Variables.Add("scramblerAutoDetectionFlag", false);         // write

            m_Variables.Add("HSDPAConstellationVersion", 0);                              // write
            m_Variables.Add("IorQBurst", 0);                                              // write
            m_Variables.Add("activeFlagUserEntryV", initArrayF);                          // write
            // activeIDMode, analysisMode, modFormatIDMode, tDPCHDetectionMode and the two
            // sync-mode entries are registered as enum values, while their properties read them
            // through int casts. TransferParameterVariablesToBebop reads modFormatIDMode back as
            // ModFormatIDModeType.
            m_Variables.Add("activeIDMode", WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO);                  // write
            m_Variables.Add("activeIDPowerThresholdInDB", 0.0f);                          // write
            m_Variables.Add("alpha", 0.22f);                                              // write
            m_Variables.Add("skipRxFilter", false);                                       // write
            m_Variables.Add("analysisMode", WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);                          // write
            m_Variables.Add("calculateEVMWithoutHeadAndTail", false);                     // write
            m_Variables.Add("channelAnalysisPhaseOffset", 0.0f);                          // write
            m_Variables.Add("codeLevelForPkCDE", 8);                                      // write
            m_Variables.Add("codeWordLength", 2);                                         // write
            m_Variables.Add("compensateIQImpairments", false);                            // write
            m_Variables.Add("receiverMode", false);                                       // write
            m_Variables.Add("demodAnalysisCodeIndex", 0);                                 // write
            m_Variables.Add("demodAnalysisCodeLevel", 8);                                 // write
            m_Variables.Add("demodAnalysisIQPart", "IQ_PART");                            // write
            m_Variables.Add("demodAnalysisPCGInterval", 1);                               // write
            m_Variables.Add("demodAnalysisPCGOffset", 0);                                 // write
            m_Variables.Add("derivedSpecFlag", false);                                    // write
            m_Variables.Add("desiredSlotIndex", 0);                                       // write
            m_Variables.Add("disableFrequencyCompensation", false);                       // write
            m_Variables.Add("disablePhaseCompensation", false);                           // write
            m_Variables.Add("disableSlotBySlotFreqCompen", false);                        // write
            m_Variables.Add("doPreFrequencyEstimationFlag", false);                       // write
            m_Variables.Add("enableDemodOnlyMode", false);                                // write
            m_Variables.Add("enableHSDPAFeatures", true);                                // write
            m_Variables.Add("enableEHSPAFeatures", true);                                // write
            m_Variables.Add("enableMultiChannelTimingCompensation", false);               // write
            m_Variables.Add("estimateIQImpairments", false);                              // write
            m_Variables.Add("evmIncludingIQOffset", true);                               // write
            m_Variables.Add("iqVectorRatio", 1.0f);                                       // write
            m_Variables.Add("leastSignificantBitFirst", false);                           // write
            m_Variables.Add("mAryModemPhaseOffset", 0.0);                               // write
            m_Variables.Add("maximumCodeLevel", 9);                                       // write
            m_Variables.Add("minimumCodeLevelDownlink", 2);                               // write
            m_Variables.Add("minimumCodeLevelUplink", 2);                                 // write
            m_Variables.Add("modFormatIDMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);                            // write
            m_Variables.Add("modFormatUserEntryV", initArrayF);                           // write
            m_Variables.Add("multiCarrierFilter", true);                                 // write
            m_Variables.Add("pnOffset", 0);                                               // write
            m_Variables.Add("powerBurst", 0);                                             // write
            m_Variables.Add("HSDPCCHBurst", 0);                                           // write
            m_Variables.Add("preambleSignature", 0);                                      // write 
            // Registered with a capital R. ConstructRelations couples it to the handler's
            // lower-case "runSCHProjection" entry; it is the only setting in that list of result
            // pairs.
            m_Variables.Add("RunSCHProjection", true);
            // 7.5 MHz default. The acquisition paths write the measured or configured rate into
            // the handler's own samplingFrequency entry before analysis; this engine entry is only
            // read.
            m_Variables.Add("samplingFrequency", 7.5E6);                                  // write
            m_Variables.Add("signalChipRate", (float)DEFAULT_CHIP_RATE);                  // write
            m_Variables.Add("spectralInversion", false);                                  // write
            m_Variables.Add("stateCodeWordBitV", initArrayBool);                          // write
            m_Variables.Add("stateCodeWordBitVCwl", 2);                                   // write
            m_Variables.Add("STTD Mode", false);                                          // write
            m_Variables.Add("STTD Diff Result Valid", false);                             // read  
            m_Variables.Add("suppressSCHFlag", true);                                    // write
            m_Variables.Add("symbolBasedSyncCodeIndex", 0);                               // write
            m_Variables.Add("symbolBasedSyncCodeLevel", 9);                               // write
            m_Variables.Add("syncModeSelectionDownlink", WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW);  // write
            m_Variables.Add("syncModeSelectionUplink", WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC);        // write
            m_Variables.Add("syncSlotFormat", "0");                                       // write
            m_Variables.Add("syncWithInvertedSCH", true);                                // write
            m_Variables.Add("tDPCHDetectionMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);                         // write
            m_Variables.Add("tDPCHUserEntryValue", 0);                                    // write
            m_Variables.Add("totalNumSlots", DEFAULT_TOTAL_NUM_SLOTS);                    // write
            m_Variables.Add("txDiversityMode", WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED);                       // write
            m_Variables.Add("useClientCodeWords", false);                                 // write
            m_Variables.Add("useMultiChannelEstimator", false);                           // write
            m_Variables.Add("syncConfig", 1);                                             // write
            m_Variables.Add("fineTimingFlag", false);                                     // write
            m_Variables.Add("SCCPCHCodeIndex", 3);                                        // write
            m_Variables.Add("SCCPCHCodeLevel", 8);                                        // write

            m_Variables.Add("activeChannelListV", initArrayF);          // read only
            m_Variables.Add("burstedChannelFlag", false);               // read only
            m_Variables.Add("channelAnalysisDemodulatedSymbolBV", initArrayBool); // read only
            m_Variables.Add("channelAnalysisDemodulatedSymbolBVCwl", 2);    // read only
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV", initArraySegF);    // read only
            m_Variables.Add("channelAnalysisDespreadSymbolV", initArraySegF);         // read only
            m_Variables.Add("channelAnalysisModFormat", WcdmaDemodCommon.NextBopModFormatType.QPSK);            // read only
            m_Variables.Add("detectedPreambleSignature", 0);            // read only
            m_Variables.Add("firstPcgIndex", 0);                        // read only
            m_Variables.Add("globalDecisionPointV", initArraySegF);    // read only
            m_Variables.Add("globalEVMPointsPerDecision", 1);           // read only
            m_Variables.Add("globalEVMV", initArraySegF);              // read only
            m_Variables.Add("globalErrorV", initArraySegF);            // read only
            m_Variables.Add("globalGainImbalance", 0.0);                // read only
            m_Variables.Add("globalIQOffset", 0.0);                     // read only
            m_Variables.Add("globalMagnitudeErrorV", initArraySegF);   // read only
            m_Variables.Add("globalPeakEVM", 0.0);                      // read only
            m_Variables.Add("globalPeakEVMIndex", 0);                   // read only
            m_Variables.Add("globalPeakMagErrorIndex", 0);               // read only
            m_Variables.Add("globalPeakMagnitudeError", 0.0);           // read only
            m_Variables.Add("globalPeakPhaseError", 0.0);               // read only
            m_Variables.Add("globalPeakPhaseErrorIndex", 0);            // read only
            m_Variables.Add("globalPhaseErrorV", initArraySegF);       // read only
            m_Variables.Add("globalPhaseOffsetInDegs", 0.0);            // read only
            m_Variables.Add("globalQuadratureError", 0.0);              // read only
            m_Variables.Add("globalReferenceV", initArraySegF);        // read only
            m_Variables.Add("globalRho", 0.0);                          //read only
            m_Variables.Add("globalRmsEVM", 0.0);                       // read only
            m_Variables.Add("globalRmsFrequencyError", 0.0);            // read only
            m_Variables.Add("globalRmsMagnitudeError", 0.0);            // read only
            m_Variables.Add("globalRmsPhaseError", 0.0);                // read only
            m_Variables.Add("modFormatListV", initArrayF);              // read only
            m_Variables.Add("normalizedCDEV", initArraySegF);          // read only
            m_Variables.Add("normalizedCDPV", initArraySegF);          // read only
            m_Variables.Add("relativeCDEV", initArraySegF);            // read only
            m_Variables.Add("normalizedPSCHPowerInDB", 0.0f); // read only
            m_Variables.Add("normalizedSSCHPowerInDB", 0.0f); // read only
            m_Variables.Add("numActiveChannels", 0);                    // read only
            m_Variables.Add("peakActiveCdeCodeIndex", 0);               // read only
            m_Variables.Add("peakActiveCdeCodeLevel", 0);               // read only
            m_Variables.Add("peakActiveCdeIQPart", WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);             // read only
            m_Variables.Add("peakActiveCdeValue", 0.0f);                // read only
            m_Variables.Add("peakCdeCodeIndex", 0);                     // read only
            m_Variables.Add("peakCdeCodeLevel", 0);                     // read only
            m_Variables.Add("peakCdeIQPart", WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);                   // read only
            m_Variables.Add("peakCdeValue", 0.0f);                      // read only
            // Both inversion flags start as true, and ResetBebopTracesAndScalarResults restores
            // true as well.
            m_Variables.Add("pschIsInverted", true);                  // read only
            m_Variables.Add("sschIsInverted", true);                 // read only
            m_Variables.Add("syncSlotFormatUsed", 0);                   // read only
            m_Variables.Add("symbolDecisionPointV", initArraySegF);    // read only
            m_Variables.Add("symbolEVMV", initArraySegF);              // read only
            m_Variables.Add("symbolErrorV", initArraySegF);            // read only
            m_Variables.Add("symbolMagnitudeErrorV", initArraySegF);   // read only
            m_Variables.Add("symbolPeakEVM", 0.0);                      // read only
            m_Variables.Add("symbolPeakEVMIndex", 0);                   // read only
            m_Variables.Add("symbolPeakMagErrorIndex", 0);               // read only
            m_Variables.Add("symbolPeakMagnitudeError", 0.0);           // read only
            m_Variables.Add("symbolPeakPhaseError", 0.0);               // read only
            m_Variables.Add("symbolPeakPhaseErrorIndex", 0);            // read only
            m_Variables.Add("symbolPhaseErrorV", initArraySegF);       // read only
            m_Variables.Add("symbolPowerOnOffBV", initArrayBool);            // read only
            m_Variables.Add("symbolPowerOnOffBVCwl", 2);                // read only
            m_Variables.Add("symbolReferenceV", initArraySegF);        // read only
            m_Variables.Add("symbolRho", 0.0);                          // read only
            m_Variables.Add("symbolRmsEVM", 0.0);                       // read only
            m_Variables.Add("symbolRmsMagnitudeError", 0.0);            // read only
            m_Variables.Add("symbolRmsPhaseError", 0.0);                // read only
            m_Variables.Add("syncFrequencyErrorInHz", 0.0);             // read only
            m_Variables.Add("tDPCHConfidenceLevelInPercent", 0.0);      // read only
            m_Variables.Add("tDPCHNumPilotBits", 0);                    // read only
            m_Variables.Add("tDPCHStatus", "TBD");                      // read only
            m_Variables.Add("tDPCHValue", 0);                           // read only
            m_Variables.Add("timeOffset", 0.0);                         // read only
            m_Variables.Add("totalPowerFullLengthInDBm", 0.0f);         // read only
            m_Variables.Add("totalPowerInThisSlotInDBm", 0.0f);         // read only
            m_Variables.Add("unnormalizedCDEV", initArraySegF);        // read only
            m_Variables.Add("unnormalizedCDPV", initArraySegF);        // read only
            m_Variables.Add("unnormalizedPSCHPowerInDBm", 0.0f);        // read only
            m_Variables.Add("unnormalizedSSCHPowerInDBm", 0.0f);        // read only

            m_Variables.Add("Composite", true);
            m_Variables.Add("MeasType", MeasResultsType.RELATIVE);
            m_Variables.Add("BaseCodeLevelDownlink", DEFAULT_BASE_CODE_LEVEL_DOWNLINK);     
            m_Variables.Add("BaseCodeLevelUplink", DEFAULT_BASE_CODE_LEVEL_UPLINK);         
            m_Variables.Add("CompositeOffCodeLevel", DEFAULT_COMPOSITE_OFF_CODE_LEVEL);     
            m_Variables.Add("DemodBitsPackMode", DemodBitsPackModeType.PACK_OFF);           
            m_Variables.Add("PichCodeIndex", DEFAULT_PICH_CODE_INDEX);                      
            m_Variables.Add("MichCodeEnable", false);                                       
            m_Variables.Add("MichCodeIndex", 2);                                            

            // The Vr traces from here on start with the shared one-element double array. The five
            // symbol-error and corrected IQ traces are the exception: they start with the engine's
            // own preallocated segments.
            m_Variables.Add("Active Channel List Adjusted", initArrayF);
            m_Variables.Add("CodeDomainPowerVr", initArrayD);
            m_Variables.Add("CodeDomainErrorVr", initArrayD);
            m_Variables.Add("SymbolRateVr", initArrayD);
            m_Variables.Add("SymbolWidthVr", initArrayD);
            m_Variables.Add("ActiveStateVr", initArrayD);
            m_Variables.Add("SymbolEvmVr", m_symbolEvmVr);
            m_Variables.Add("SymbolMagErrorVr", m_symbolMagErrorVr);
            m_Variables.Add("SymbolPhaseErrorVr", m_symbolPhaseErrorVr);
            m_Variables.Add("CorrectedIqVr", m_correctedIqVr);
            m_Variables.Add("CorrectedIqDispVr", m_correctedIqDispVr);
            m_Variables.Add("SymbolPowerVr", initArrayD);
            m_Variables.Add("SymbolPowerDispVr", initArrayD);
            m_Variables.Add("ChipPowerVr", initArrayD);
            m_Variables.Add("DemodBitsAllVr", initArrayD);
            m_Variables.Add("DemodBitsVr", initArrayD);
            m_Variables.Add("ModSchemeSlotVr", initArrayD);

            // A fixed array of NUM_OF_MAX_SLOTS_RHO flags. The resets and CalculatingResults clear
            // and set it in place rather than replacing it, and StoreSlotTrace reads it slot by
            // slot.
            bool[] determInitArrayBool = new bool[NUM_OF_MAX_SLOTS_RHO];
            m_Variables.Add("IsActiveSlotVr", determInitArrayBool);

            // -999 is the reset value for these scalar results, and ResetTracesAndScalarResults
            // writes the same values. A -999 read after a run is therefore the value left by the
            // last reset.
            m_Variables.Add("SymbolEvmRmsSr", -999.0);
            m_Variables.Add("SymboEvmPeakSr", -999.0);
            m_Variables.Add("SymbolMagErrorSr", -999.0);
            m_Variables.Add("SymbolPhaseErrorSr", -999.0);
            m_Variables.Add("TotalPowerByChipSr", -999.0);
            m_Variables.Add("AvgChanPowerSr", -999.0);
            m_Variables.Add("tDPCHSr", -999.0);
            m_Variables.Add("TotalPowerByCdpSr", -999.0);
            m_Variables.Add("TotalActivePowerSr", -999.0);
            m_Variables.Add("PilotPowerSr", -999.0);
            m_Variables.Add("MaxActivePowerSr", -999.0);
            m_Variables.Add("AvgActivePowerSr", -999.0);
            m_Variables.Add("MaxInactivePowerSr", -999.0);
            m_Variables.Add("AvgInactivePowerSr", -999.0);
            m_Variables.Add("NumOfActiveChannelsSr", -999.0);
            m_Variables.Add("NumOfActiveSlotsSr", 0);
            m_Variables.Add("PSchPowerSr", -999.0);
            m_Variables.Add("SSchPowerSr", -999.0);
            m_Variables.Add("DpcchPowerSr", -999.0);
            m_Variables.Add("DpcchBetaNominalSr", -999.0);
            m_Variables.Add("DpcchBetaMeasuredSr", -999.0);
            m_Variables.Add("DpdchBetaNominalSr", -999.0);
            m_Variables.Add("DpdchBeta1MeasuredSr", -999.0);
            m_Variables.Add("DpdchBeta2MeasuredSr", -999.0);
            m_Variables.Add("DpdchBeta3MeasuredSr", -999.0);
            m_Variables.Add("DpdchBeta4MeasuredSr", -999.0);
            m_Variables.Add("DpdchBeta5MeasuredSr", -999.0);
            m_Variables.Add("DpdchBeta6MeasuredSr", -999.0);
            m_Variables.Add("IChanAvgActivePowerSr", -999.0);
            m_Variables.Add("QChanAvgActivePowerSr", -999.0);
            m_Variables.Add("IChanMaxActivePowerSr", -999.0);
            m_Variables.Add("QChanMaxActivePowerSr", -999.0);
            m_Variables.Add("IChanAvgInactivePowerSr", -999.0);
            m_Variables.Add("QChanAvgInactivePowerSr", -999.0);
            m_Variables.Add("IChanMaxInactivePowerSr", -999.0);
            m_Variables.Add("QChanMaxInactivePowerSr", -999.0);
            m_Variables.Add("HsDpcchBetaNominalSr", -999.0);
            m_Variables.Add("HsDpcchBetaMeasuredSr", -999.0);
            m_Variables.Add("ModSchemeSr", DemodModSchemeType.QPSK);
            m_Variables.Add("FirstSlotNumSr", -999);
            m_Variables.Add("FirstSlotNumChSr", -999);
            m_Variables.Add("ChannelCdeSr", -999.0);
            m_Variables.Add("PreambleSignatureSr", -999);
            m_Variables.Add("DpcchSlotFormatSr", -999);
            m_Variables.Add("ChannelTypeSr", WcdmaCodeSearch.WcdmaChannelType.BASE_CPICH);
            m_Variables.Add("NumPilotBitsSr", 0);

            // A fresh empty table. CalculatingResults replaces it with the handler's per-slot
            // trace table.
            m_Variables.Add("Bebop Result Traces by Slot", new Variables());
            m_Variables.Add("ErrorCompositeAnalysisInSlot", initArrayInt1);
            m_Variables.Add("IsPassOnPostProcess", false);

            //Capture Buffer content
            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);
            // Starts as m_emptyTable. The IQAcquisitionTable getter overwrites it on every read.
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
            m_Variables.Add("CaptureBufferOffset", 0);
            
            //server in SSSW.To supply Bebop server
            m_Variables.Add("BebopServer", null);
            m_Variables.Add("EqualizerOn", false);
            m_Variables.Add("MirrorSpectrumOn", false);

        }

        /// <summary>
        /// Specify the variable for sharing between acq handler and engine
        /// </summary>
        private void ConstructRelations()
        {
            //bebop library -> engine assy

            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            // Each call pairs a handler entry (first) with the engine entry of the same name
            // (second), and the result properties read the engine side. Initialize runs this after
            // creating and initialising the handler, because every call dereferences
            // m_Bebop.Variables.
            Utilities.CoupleVariables(m_Bebop.Variables, "burstedChannelFlag", m_Variables, "burstedChannelFlag");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDemodulatedSymbolBV", m_Variables, "channelAnalysisDemodulatedSymbolBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDemodulatedSymbolBVCwl", m_Variables, "channelAnalysisDemodulatedSymbolBVCwl");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDespreadSymbolPowerV", m_Variables, "channelAnalysisDespreadSymbolPowerV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDespreadSymbolV", m_Variables, "channelAnalysisDespreadSymbolV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisModFormat", m_Variables, "channelAnalysisModFormat");
            Utilities.CoupleVariables(m_Bebop.Variables, "detectedPreambleSignature", m_Variables, "detectedPreambleSignature");
            Utilities.CoupleVariables(m_Bebop.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalDecisionPointV", m_Variables, "globalDecisionPointV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalEVMPointsPerDecision", m_Variables, "globalEVMPointsPerDecision");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalEVMV", m_Variables, "globalEVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalErrorV", m_Variables, "globalErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalGainImbalance", m_Variables, "globalGainImbalance");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalIQOffset", m_Variables, "globalIQOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalMagnitudeErrorV", m_Variables, "globalMagnitudeErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakEVM", m_Variables, "globalPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakEVMIndex", m_Variables, "globalPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakMagErrorIndex", m_Variables, "globalPeakMagErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakMagnitudeError", m_Variables, "globalPeakMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakPhaseError", m_Variables, "globalPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakPhaseErrorIndex", m_Variables, "globalPeakPhaseErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPhaseErrorV", m_Variables, "globalPhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPhaseOffsetInDegs", m_Variables, "globalPhaseOffsetInDegs");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalQuadratureError", m_Variables, "globalQuadratureError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalReferenceV", m_Variables, "globalReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRho", m_Variables, "globalRho");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsEVM", m_Variables, "globalRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsFrequencyError", m_Variables, "globalRmsFrequencyError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsMagnitudeError", m_Variables, "globalRmsMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsPhaseError", m_Variables, "globalRmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "modFormatListV", m_Variables, "modFormatListV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "relativeCDEV", m_Variables, "relativeCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedPSCHPowerInDB", m_Variables, "normalizedPSCHPowerInDB");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedSSCHPowerInDB", m_Variables, "normalizedSSCHPowerInDB");
            Utilities.CoupleVariables(m_Bebop.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeCodeIndex", m_Variables, "peakActiveCdeCodeIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeCodeLevel", m_Variables, "peakActiveCdeCodeLevel");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeIQPart", m_Variables, "peakActiveCdeIQPart");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeValue", m_Variables, "peakActiveCdeValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeIndex", m_Variables, "peakCdeCodeIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeLevel", m_Variables, "peakCdeCodeLevel");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeIQPart", m_Variables, "peakCdeIQPart");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeValue", m_Variables, "peakCdeValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "pschIsInverted", m_Variables, "pschIsInverted");
            // The only pair whose keys differ, in the case of the first letter. Both spellings
            // must stay as they are registered.
            Utilities.CoupleVariables(m_Bebop.Variables, "runSCHProjection", m_Variables, "RunSCHProjection");
            Utilities.CoupleVariables(m_Bebop.Variables, "sschIsInverted", m_Variables, "sschIsInverted");
            Utilities.CoupleVariables(m_Bebop.Variables, "syncSlotFormatUsed", m_Variables, "syncSlotFormatUsed");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolDecisionPointV", m_Variables, "symbolDecisionPointV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolEVMV", m_Variables, "symbolEVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolErrorV", m_Variables, "symbolErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolMagnitudeErrorV", m_Variables, "symbolMagnitudeErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakEVM", m_Variables, "symbolPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakEVMIndex", m_Variables, "symbolPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakMagErrorIndex", m_Variables, "symbolPeakMagErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakMagnitudeError", m_Variables, "symbolPeakMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakPhaseError", m_Variables, "symbolPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakPhaseErrorIndex", m_Variables, "symbolPeakPhaseErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPhaseErrorV", m_Variables, "symbolPhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPowerOnOffBV", m_Variables, "symbolPowerOnOffBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPowerOnOffBVCwl", m_Variables, "symbolPowerOnOffBVCwl");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolReferenceV", m_Variables, "symbolReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRho", m_Variables, "symbolRho");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsEVM", m_Variables, "symbolRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsMagnitudeError", m_Variables, "symbolRmsMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsPhaseError", m_Variables, "symbolRmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "syncFrequencyErrorInHz", m_Variables, "syncFrequencyErrorInHz");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHConfidenceLevelInPercent", m_Variables, "tDPCHConfidenceLevelInPercent");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHNumPilotBits", m_Variables, "tDPCHNumPilotBits");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHStatus", m_Variables, "tDPCHStatus");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHValue", m_Variables, "tDPCHValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "timeOffset", m_Variables, "timeOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerFullLengthInDBm", m_Variables, "totalPowerFullLengthInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedPSCHPowerInDBm", m_Variables, "unnormalizedPSCHPowerInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedSSCHPowerInDBm", m_Variables, "unnormalizedSSCHPowerInDBm");

        }

        /// <summary>
        /// Initializes the params to the Bebop
        /// </summary>
        private void InitializeParams()
        {
            // register variables to the Iq Acq handler
            base.SetupParameterForIqAcqHandler();
            // Runs after the base registers its acquisition parameters. It copies the engine
            // settings into the handler so the handler matches them before ConstructRelations and
            // any setup.
            TransferParameterVariablesToBebop();
        }

        /// <summary>
        /// performs release of resource.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here and does nothing.
            if (m_disposed) return;

            if (disposing)
            {
                if (m_Bebop != null)
                {
                    // Detaching first means Completed events raised while the handler is being
                    // disabled and disposed no longer reach OnBebopDone.
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }

            // Cleared on both the disposing and the finalizer path. Initialize and
            // ChangeDeviceType create a new handler whenever this is null.
            m_Bebop = null;

            base.Dispose(disposing);

            m_disposed = true;
        }

        /// <summary>
        /// Get/Set Enabled property.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }

            set
            {
                // Base first, then the handler. m_Bebop is used here without a null check, so
                // Initialize or ChangeDeviceType must have created it before Enabled is set.
                base.Enabled = value;
				m_Bebop.Enabled = value;

                // Taken under m_lock so that preparing or releasing resources cannot interleave
                // with Execute, which holds the same lock while it starts a run.
                lock (m_lock)
                {
                    if (value)
                    {
                        // Enabling empties the preallocated traces and prepares the calculation
                        // environment. Disabling releases that environment and resets every result
                        // to its default.
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }
            }
        }

        /// <summary>
        /// Abort calculation processing, set cdpAbort flag, bej abort, 
        /// and receive pcgIndex
        /// </summary>
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "RhoWcdmaMac");
            // Base abort first, then the handler's own abort. The null check allows an abort
            // before Initialize or after Dispose.
            base.AbortTask();

            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }
        }

        /// <summary>
        /// Starts capturing IQ raw data and analysis.
        /// </summary>
        public override void Execute()
        {
            // Does nothing while disabled, so runs cannot start before the Enabled setter has
            // prepared resources.
            if (!m_Enabled) return;

            lock (m_lock)
            {
                // DEMOD_RESTARTING hands the run to the worker thread by signalling its "Execute"
                // event and returns at once. Otherwise PostProcessData recalculates from the
                // previous acquisition synchronously, still under m_lock, and is skipped after an
                // abort.
                if (DemodExecutionMode == DemodExecutionModeType.DEMOD_RESTARTING)
                {
                    m_Thread.SignalEvent("Execute");
                }
                else
                {
                    if (!m_Aborted)
                    {
                        PostProcessData();
                    }
                }
            }
        }

        /// <summary>
        /// Even called during Initiate.
        /// </summary>
        /// <param name="handler">handler of acquisition</param>
        public override void Initialize(IMac handler)
        {
            // Results are reset before the handler is touched, so values from an earlier run are
            // not visible during or after reinitialisation.
            base.Initialize(handler);

            // reset traces and scalars
            ResetTracesAndScalarResults();

            // The handler is created once and then reused, and this is the only point in
            // Initialize where BebopServer is read. Its Initialize runs on every call with the
            // current RadioLink and the 15-slot limit.
            if (m_Bebop == null)
            {
                m_Bebop = new BebopRhoWcdmaHandler(true, BebopServer);
            }

            m_Bebop.Initialize(RadioLink, NUM_OF_MAX_SLOTS_RHO);
            m_Bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            // The Completed subscription is rebuilt only in CONSTRUCTION mode; other modes keep
            // the subscription from an earlier call. Initialize must therefore have run at least
            // once in CONSTRUCTION mode before OnBebopDone receives completions.
            if (InitializeMode == WcdmaDemodCommon.InitializeModeType.CONSTRUCTION)
            {
                // create handler, in place of the one an earlier Initialize attached
                m_Bebop.Completed -= m_BebopCompletedEventHandler;
                m_BebopCompletedEventHandler = EventHandlerFactory.Create(
                    new EventHandler(OnBebopDone), true);

                m_Bebop.Completed += m_BebopCompletedEventHandler;
            }

            // Measurement settings are written into the engine table before InitializeParams
            // copies them on to the acquisition handler and the Bebop handler.
            IQAcqHandlerUtilWcdma.InitializeMeasSettings(m_Variables);

            // transfer engine variables to bebop.
            InitializeParams();

            // Reads the handler's variable table, so it must follow the handler's Initialize
            // above.
            ConstructRelations();

            if (InitializeMode == WcdmaDemodCommon.InitializeModeType.CONSTRUCTION)
            {
                // Created once per CONSTRUCTION pass. OnAllocateArraySegments, PrepareResources,
                // ReleaseResources and the result calculation all work on this same table.
                WcdmaCalcResults.CreateEnvironment(m_calcEnvironment);
            }
        }

        /// <summary>
        /// Reserves capacity for each engine-owned buffer when the array manager allocates, then
        /// resizes each to length zero, so no buffer counts as holding data until a run fills it.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // create acqHandler array
            AllocSegment(m_iqRawDataVr, 2 * MAX_ACQUISITION_POINTS).Resize(0);
            // Symbol traces get MAX_SYMBOL_POINTS (23040) and chip traces MAX_CHIP_POINTS (46080).
            // The calculation environment below receives the same sizes.
            AllocSegment(m_symbolEvmVr, MAX_SYMBOL_POINTS).Resize(0);
            AllocSegment(m_symbolMagErrorVr, MAX_SYMBOL_POINTS).Resize(0);
            AllocSegment(m_symbolPhaseErrorVr, MAX_SYMBOL_POINTS).Resize(0);
            AllocSegment(m_correctedIqVr, MAX_CHIP_POINTS).Resize(0);
            AllocSegment(m_correctedIqDispVr, MAX_CHIP_POINTS).Resize(0);

            // create calc environment
            WcdmaCalcResults.OnAllocateArraySegments(m_calcEnvironment, this.ArrayManagerObserver, MAX_SYMBOL_POINTS,
                MAX_SYMBOL_POINTS, MAX_CHIP_POINTS);

            _lteFreqChReponseConverter.OnAllocateArraySegments(this.ArrayManagerObserver);
        }

        /// <summary>
        /// allocates some resources for the analysis on engine's thread.
        /// </summary>
        public override void PrepareResources()
        {

            // clear array
            m_iqRawDataVr.Resize(0);
            // Each buffer goes back to length zero, as OnAllocateArraySegments left it, so lengths
            // from the previous run do not carry over.
            m_symbolEvmVr.Resize(0);
            m_symbolMagErrorVr.Resize(0);
            m_symbolPhaseErrorVr.Resize(0);
            m_correctedIqVr.Resize(0);
            m_correctedIqDispVr.Resize(0);

            // prepare calc environment
            WcdmaCalcResults.PrepareEnvironment(m_calcEnvironment);
        }

        /// <summary>
        /// releases some resources after the analysis on engine's thread.
        /// </summary>
        public override void ReleaseResources()
        {
            // to avoid hold memory, release calc environment
            WcdmaCalcResults.ReleaseEnvironment(m_calcEnvironment);

            // reset traces and scalars
            ResetBebopTracesAndScalarResults();
            // Both the handler-coupled results and the engine results return to their defaults, so
            // nothing from the released run can be read after disabling.
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// reset all traces and scalar results
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            // create dummy arraymanager
            double[] initArrayF = new double[1];
            // initArrayF here is a double array despite its name. It and initArrayF2 each hold one
            // -999 value, and the single initArrayF instance is written to every double trace
            // below.
            initArrayF[0] = -999.0;
            float[] initArrayF2 = new float[1];
            initArrayF2[0] = -999.0f;
            // Binds initArraySegF to the one-element -999 float array, so every segment trace
            // reset below reads back a single -999.
            ArrayManager<float> dummyArrayManager = new ArrayManager<float>(initArrayF2);
            dummyArrayManager.AllocSegment(initArraySegF, initArrayF2.Length);

            //IQ data from Iq Acq
            m_Variables["IqRawDataVr"].Value = initArraySegF;

            //Traces
            m_Variables["CodeDomainPowerVr"].Value = initArrayF;
            m_Variables["CodeDomainErrorVr"].Value = initArrayF;
            m_Variables["SymbolRateVr"].Value = initArrayF;
            m_Variables["SymbolWidthVr"].Value = initArrayF;
            m_Variables["ActiveStateVr"].Value = initArrayF;
            // These five entries are switched from the engine's preallocated buffers to
            // initArraySegF.
            m_Variables["SymbolEvmVr"].Value = initArraySegF;
            m_Variables["SymbolMagErrorVr"].Value = initArraySegF;
            m_Variables["SymbolPhaseErrorVr"].Value = initArraySegF;
            m_Variables["CorrectedIqVr"].Value = initArraySegF;
            m_Variables["CorrectedIqDispVr"].Value = initArraySegF;
            m_Variables["SymbolPowerVr"].Value = initArrayF;
            m_Variables["SymbolPowerDispVr"].Value = initArrayF;
            m_Variables["ChipPowerVr"].Value = initArrayF;
            m_Variables["DemodBitsAllVr"].Value = initArrayF;
            m_Variables["DemodBitsVr"].Value = initArrayF;
            m_Variables["ModSchemeSlotVr"].Value = initArrayF;

            // Clears the shared flag array in place and writes the same instance back.
            bool[] isActiveSlot = (bool[])m_Variables["IsActiveSlotVr"].Value;
            Utilities.InitBoolArray(ref isActiveSlot, false);
            m_Variables["IsActiveSlotVr"].Value = isActiveSlot;

            //amount of points in the IQ data
            m_Variables["ActualAcquisitionPointsSr"].Value = 0;
            m_Variables["SampleRateSr"].Value = -999.0;
            m_Variables["IFBWSr"].Value = 0.0;
            m_Variables["TriggerInterpolatorTimeSr"].Value = 0.0;

            //Measurement scalar results
            m_Variables["SymbolEvmRmsSr"].Value = -999.0;
            m_Variables["SymboEvmPeakSr"].Value = -999.0;
            m_Variables["SymbolMagErrorSr"].Value = -999.0;
            m_Variables["SymbolPhaseErrorSr"].Value = -999.0;
            m_Variables["TotalPowerByChipSr"].Value = -999.0;
            m_Variables["AvgChanPowerSr"].Value = -999.0;
            m_Variables["tDPCHSr"].Value = -999.0;
            m_Variables["TotalPowerByCdpSr"].Value = -999.0;
            m_Variables["TotalActivePowerSr"].Value = -999.0;
            m_Variables["PilotPowerSr"].Value = -999.0;
            m_Variables["MaxActivePowerSr"].Value = -999.0;
            m_Variables["AvgActivePowerSr"].Value = -999.0;
            m_Variables["MaxInactivePowerSr"].Value = -999.0;
            m_Variables["AvgInactivePowerSr"].Value = -999.0;
            m_Variables["NumOfActiveChannelsSr"].Value = -999.0;
            m_Variables["NumOfActiveSlotsSr"].Value = 0;
            m_Variables["PSchPowerSr"].Value = -999.0;
            m_Variables["SSchPowerSr"].Value = -999.0;
            m_Variables["DpcchPowerSr"].Value = -999.0;
            m_Variables["DpcchBetaNominalSr"].Value = -999.0;
            m_Variables["DpcchBetaMeasuredSr"].Value = -999.0;
            m_Variables["DpdchBetaNominalSr"].Value = -999.0;
            m_Variables["DpdchBeta1MeasuredSr"].Value = -999.0;
            m_Variables["DpdchBeta2MeasuredSr"].Value = -999.0;
            m_Variables["DpdchBeta3MeasuredSr"].Value = -999.0;
            m_Variables["DpdchBeta4MeasuredSr"].Value = -999.0;
            m_Variables["DpdchBeta5MeasuredSr"].Value = -999.0;
            m_Variables["DpdchBeta6MeasuredSr"].Value = -999.0;
            m_Variables["IChanAvgActivePowerSr"].Value = -999.0;
            m_Variables["QChanAvgActivePowerSr"].Value = -999.0;
            m_Variables["IChanMaxActivePowerSr"].Value = -999.0;
            m_Variables["QChanMaxActivePowerSr"].Value = -999.0;
            m_Variables["IChanAvgInactivePowerSr"].Value = -999.0;
            m_Variables["QChanAvgInactivePowerSr"].Value = -999.0;
            m_Variables["IChanMaxInactivePowerSr"].Value = -999.0;
            m_Variables["QChanMaxInactivePowerSr"].Value = -999.0;
            m_Variables["HsDpcchBetaNominalSr"].Value = -999.0;
            m_Variables["HsDpcchBetaMeasuredSr"].Value = -999.0;
            m_Variables["ModSchemeSr"].Value = DemodModSchemeType.QPSK;
            m_Variables["FirstSlotNumSr"].Value = -999;
            m_Variables["FirstSlotNumChSr"].Value = -999;
            m_Variables["ChannelCdeSr"].Value = -999.0;
            m_Variables["PreambleSignatureSr"].Value = -999;
            m_Variables["DpcchSlotFormatSr"].Value = -999;
            m_Variables["ChannelTypeSr"].Value = WcdmaCodeSearch.WcdmaChannelType.BASE_CPICH;
            m_Variables["NumPilotBitsSr"].Value = 0;
        }
		  
         /// <summary>
         /// Restores each handler-coupled result entry. Most go back to zero, false, "TBD" or the
         /// enum values registered for them; the float list and segment results get one -999
         /// element, and the two inversion flags are set true.
         /// </summary>
         private void ResetBebopTracesAndScalarResults()
        {
            // create dummy arraymanager
            float[] initArrayF2 = new float[1];
            initArrayF2[0] = -999.0f;
            bool[] initArrayBool = new bool[1];
            initArrayBool[0] = false;
            ArrayManager<float> dummyArrayManager = new ArrayManager<float>(initArrayF2);
            dummyArrayManager.AllocSegment(initArraySegF, initArrayF2.Length);

            m_Variables["activeChannelListV"].Value = initArrayF2;
            m_Variables["burstedChannelFlag"].Value = false;
            m_Variables["channelAnalysisDemodulatedSymbolBV"].Value = initArrayBool;
            m_Variables["channelAnalysisDemodulatedSymbolBVCwl"].Value = 2;
            m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = initArraySegF;
            m_Variables["channelAnalysisDespreadSymbolV"].Value = initArraySegF;
            m_Variables["channelAnalysisModFormat"].Value = WcdmaDemodCommon.NextBopModFormatType.QPSK;
            m_Variables["detectedPreambleSignature"].Value = 0;
            m_Variables["firstPcgIndex"].Value = 0;
            m_Variables["globalDecisionPointV"].Value = initArraySegF;
            m_Variables["globalEVMPointsPerDecision"].Value = 1;
            m_Variables["globalEVMV"].Value = initArraySegF;
            m_Variables["globalErrorV"].Value = initArraySegF;
            m_Variables["globalGainImbalance"].Value = 0.0;
            m_Variables["globalIQOffset"].Value = 0.0;
            m_Variables["globalMagnitudeErrorV"].Value = initArraySegF;
            m_Variables["globalPeakEVM"].Value = 0.0;
            m_Variables["globalPeakEVMIndex"].Value = 0;
            m_Variables["globalPeakMagErrorIndex"].Value = 0;
            m_Variables["globalPeakMagnitudeError"].Value = 0.0;
            m_Variables["globalPeakPhaseError"].Value = 0.0;
            m_Variables["globalPeakPhaseErrorIndex"].Value = 0;
            m_Variables["globalPhaseErrorV"].Value = initArraySegF;
            m_Variables["globalPhaseOffsetInDegs"].Value = 0.0;
            m_Variables["globalQuadratureError"].Value = 0.0;
            m_Variables["globalReferenceV"].Value = initArraySegF;
            m_Variables["globalRho"].Value = 0.0;
            m_Variables["globalRmsEVM"].Value = 0.0;
            m_Variables["globalRmsFrequencyError"].Value = 0.0;
            m_Variables["globalRmsMagnitudeError"].Value = 0.0;
            m_Variables["globalRmsPhaseError"].Value = 0.0;
            m_Variables["modFormatListV"].Value = initArrayF2;
            m_Variables["normalizedCDEV"].Value = initArraySegF;
            m_Variables["normalizedCDPV"].Value = initArraySegF;
            m_Variables["relativeCDEV"].Value = initArraySegF;
            m_Variables["normalizedPSCHPowerInDB"].Value = 0.0f;
            m_Variables["normalizedSSCHPowerInDB"].Value = 0.0f;
            m_Variables["numActiveChannels"].Value = 0;
            m_Variables["peakActiveCdeCodeIndex"].Value = 0;
            m_Variables["peakActiveCdeCodeLevel"].Value = 0;
            m_Variables["peakActiveCdeIQPart"].Value = WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables["peakActiveCdeValue"].Value = 0.0f;
            m_Variables["peakCdeCodeIndex"].Value = 0;
            m_Variables["peakCdeCodeLevel"].Value = 0;
            m_Variables["peakCdeIQPart"].Value = WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables["peakCdeValue"].Value = 0.0f;
            m_Variables["pschIsInverted"].Value = true;
            m_Variables["sschIsInverted"].Value = true;
            m_Variables["syncSlotFormatUsed"].Value = 0;
            m_Variables["symbolDecisionPointV"].Value = initArraySegF;
            m_Variables["symbolEVMV"].Value = initArraySegF;
            m_Variables["symbolErrorV"].Value = initArraySegF;
            m_Variables["symbolMagnitudeErrorV"].Value = initArraySegF;
            m_Variables["symbolPeakEVM"].Value = 0.0;
            m_Variables["symbolPeakEVMIndex"].Value = 0;
            m_Variables["symbolPeakMagErrorIndex"].Value = 0;
            m_Variables["symbolPeakMagnitudeError"].Value = 0.0;
            m_Variables["symbolPeakPhaseError"].Value = 0.0;
            m_Variables["symbolPeakPhaseErrorIndex"].Value = 0;
            m_Variables["symbolPhaseErrorV"].Value = initArraySegF;
            m_Variables["symbolPowerOnOffBV"].Value = initArrayBool;
            m_Variables["symbolPowerOnOffBVCwl"].Value = 2;
            m_Variables["symbolReferenceV"].Value = initArraySegF;
            m_Variables["symbolRho"].Value = 0.0;
            m_Variables["symbolRmsEVM"].Value = 0.0;
            m_Variables["symbolRmsMagnitudeError"].Value = 0.0;
            m_Variables["symbolRmsPhaseError"].Value = 0.0;
            m_Variables["syncFrequencyErrorInHz"].Value = 0.0;
            m_Variables["tDPCHConfidenceLevelInPercent"].Value = 0.0;
            m_Variables["tDPCHNumPilotBits"].Value = 0;
            m_Variables["tDPCHStatus"].Value = "TBD";
            m_Variables["tDPCHValue"].Value = 0;
            m_Variables["timeOffset"].Value = 0.0;
            m_Variables["totalPowerFullLengthInDBm"].Value = 0.0f;
            m_Variables["totalPowerInThisSlotInDBm"].Value = 0.0f;
            m_Variables["unnormalizedCDEV"].Value = initArraySegF;
            m_Variables["unnormalizedCDPV"].Value = initArraySegF;
            m_Variables["unnormalizedPSCHPowerInDBm"].Value = 0.0f;
            m_Variables["unnormalizedSSCHPowerInDBm"].Value = 0.0f;
        }

        /// <summary>
        /// Lets the radio link change without a full Initialize. It creates and initialises the
        /// handler if none exists, pushes the current RadioLink and asks the handler to reconfigure
        /// for it. It neither adds a Completed subscription nor couples the result entries.
        /// </summary>
        public void ChangeDeviceType()
        {
           if (m_Bebop == null)
           {
              m_Bebop = new BebopRhoWcdmaHandler(true, BebopServer);
              m_Bebop.Initialize(RadioLink, NUM_OF_MAX_SLOTS_RHO);
           }

           m_Bebop.RadioLink = this.RadioLink;
           m_Bebop.SetRadioDevice();
        }

        /// <summary>
        /// Copies one entry's value from one table to another, possibly under a different key.
        /// </summary>
        private void CopyVariable(IVariables sourceVariables, string sourceKeyName,IVariables destVariables, string destKeyName)
		{
			destVariables[destKeyName].Value = sourceVariables[sourceKeyName].Value;
		}

        /// <summary>
        /// Walks the destination's keys, so only entries present in dest are copied, and each of
        /// those keys is looked up in source.
        /// </summary>
        private void CopyVariables(Variables source, Variables dest)
        {
            foreach (string key in dest.Keys)
            {
                dest[key].Value = source[key].Value;
            }
        }

        /// <summary>
        /// register variables to Bebop
        /// </summary>
        private void TransferParameterVariablesToBebop()
        {
            // Called before every handler operation (Initialize, record-length sizing, each
            // analysis and each post-process), so property changes made after Initialize take
            // effect on the next run. TestModelId is always NO_MODEL here, whatever the engine's
            // own TestModelId entry holds.
            m_Bebop.Variables["TestModelId"].Value = WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL;
            m_Bebop.RadioLink = m_radioLink;
            // The impedance compensation is fetched from WcdmaDemodCommon on every call and
            // narrowed to float for the handler.
            m_Bebop.Variables["ImpedanceCompensationInDBm"].Value = (float)WcdmaDemodCommon.GetImpedanceCompensationBebopOutputInDbm();
            m_Bebop.Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value = m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value;
            m_Bebop.Variables["3gppUplinkLongScramblingCodeNumber"].Value = m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
            m_Bebop.Variables["scramblerAutoDetectionFlag"].Value = m_Variables["scramblerAutoDetectionFlag"].Value;
            m_Bebop.Variables["HSDPAConstellationVersion"].Value = m_Variables["HSDPAConstellationVersion"].Value;
            m_Bebop.Variables["IorQBurst"].Value = m_Variables["IorQBurst"].Value;
            m_Bebop.Variables["activeFlagUserEntryV"].Value = m_Variables["activeFlagUserEntryV"].Value;
            m_Bebop.Variables["activeIDMode"].Value = m_Variables["activeIDMode"].Value;
            m_Bebop.Variables["activeIDPowerThresholdInDB"].Value = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_Bebop.Variables["alpha"].Value = m_Variables["alpha"].Value;
            m_Bebop.Variables["skipRxFilter"].Value = m_Variables["skipRxFilter"].Value;
            m_Bebop.Variables["analysisMode"].Value = m_Variables["analysisMode"].Value;
            m_Bebop.Variables["calculateEVMWithoutHeadAndTail"].Value = m_Variables["calculateEVMWithoutHeadAndTail"].Value;
            m_Bebop.Variables["channelAnalysisPhaseOffset"].Value = m_Variables["channelAnalysisPhaseOffset"].Value;
            m_Bebop.Variables["codeLevelForPkCDE"].Value = m_Variables["codeLevelForPkCDE"].Value;
            m_Bebop.Variables["codeWordLength"].Value = m_Variables["codeWordLength"].Value;
            m_Bebop.Variables["compensateIQImpairments"].Value = m_Variables["compensateIQImpairments"].Value;
            m_Bebop.Variables["receiverMode"].Value = m_Variables["receiverMode"].Value;
            // Values that pass through a local are unboxed with their expected type first, so an
            // entry of the wrong type fails here, before the handler sees it.
            int demodAnalysisCodeIndex = (int)m_Variables["demodAnalysisCodeIndex"].Value;
            m_Bebop.Variables["demodAnalysisCodeIndex"].Value = demodAnalysisCodeIndex;
            int demodAnalysisCodeLevel = (int)m_Variables["demodAnalysisCodeLevel"].Value;
            m_Bebop.Variables["demodAnalysisCodeLevel"].Value = demodAnalysisCodeLevel;
            m_Bebop.Variables["demodAnalysisIQPart"].Value = m_Variables["demodAnalysisIQPart"].Value;
            m_Bebop.Variables["demodAnalysisPCGInterval"].Value = m_Variables["demodAnalysisPCGInterval"].Value;
            m_Bebop.Variables["demodAnalysisPCGOffset"].Value = m_Variables["demodAnalysisPCGOffset"].Value;
            m_Bebop.Variables["derivedSpecFlag"].Value = m_Variables["derivedSpecFlag"].Value;
            m_Bebop.Variables["desiredSlotIndex"].Value = m_Variables["desiredSlotIndex"].Value;
            m_Bebop.Variables["disableFrequencyCompensation"].Value = m_Variables["disableFrequencyCompensation"].Value;
            m_Bebop.Variables["disablePhaseCompensation"].Value = m_Variables["disablePhaseCompensation"].Value;
            m_Bebop.Variables["disableSlotBySlotFreqCompen"].Value = m_Variables["disableSlotBySlotFreqCompen"].Value;
            m_Bebop.Variables["doPreFrequencyEstimationFlag"].Value = m_Variables["doPreFrequencyEstimationFlag"].Value;
            m_Bebop.Variables["enableDemodOnlyMode"].Value = m_Variables["enableDemodOnlyMode"].Value;
            m_Bebop.Variables["enableHSDPAFeatures"].Value = m_Variables["enableHSDPAFeatures"].Value;
            m_Bebop.Variables["enableEHSPAFeatures"].Value = m_Variables["enableEHSPAFeatures"].Value;
            m_Bebop.Variables["enableMultiChannelTimingCompensation"].Value = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_Bebop.Variables["estimateIQImpairments"].Value = m_Variables["estimateIQImpairments"].Value;
            m_Bebop.Variables["evmIncludingIQOffset"].Value = m_Variables["evmIncludingIQOffset"].Value;
            m_Bebop.Variables["iqVectorRatio"].Value = m_Variables["iqVectorRatio"].Value;
            m_Bebop.Variables["leastSignificantBitFirst"].Value = m_Variables["leastSignificantBitFirst"].Value;
            m_Bebop.Variables["mAryModemPhaseOffset"].Value = m_Variables["mAryModemPhaseOffset"].Value;
            m_Bebop.Variables["maximumCodeLevel"].Value = m_Variables["maximumCodeLevel"].Value;
            int minimumCodeLevelDownlink = (int)m_Variables["minimumCodeLevelDownlink"].Value;
            m_Bebop.Variables["minimumCodeLevelDownlink"].Value = minimumCodeLevelDownlink;
            int minimumCodeLevelUplink = (int)m_Variables["minimumCodeLevelUplink"].Value;
            m_Bebop.Variables["minimumCodeLevelUplink"].Value = minimumCodeLevelUplink;
            WcdmaDemodCommon.ModFormatIDModeType modFormatIDMode = (WcdmaDemodCommon.ModFormatIDModeType)m_Variables["modFormatIDMode"].Value;
            m_Bebop.Variables["modFormatIDMode"].Value = modFormatIDMode;
            m_Bebop.Variables["modFormatUserEntryV"].Value = m_Variables["modFormatUserEntryV"].Value;
            m_Bebop.Variables["multiCarrierFilter"].Value = m_Variables["multiCarrierFilter"].Value;
            m_Bebop.Variables["pnOffset"].Value = m_Variables["pnOffset"].Value;
            m_Bebop.Variables["powerBurst"].Value = m_Variables["powerBurst"].Value;  
            m_Bebop.Variables["HSDPCCHBurst"].Value = m_Variables["HSDPCCHBurst"].Value;
            m_Bebop.Variables["preambleSignature"].Value = m_Variables["preambleSignature"].Value;
            // samplingFrequency and stateCodeWordBitVCwl are not among the copied entries. The
            // sampling rate reaches the handler from the two acquisition paths instead.
            m_Bebop.Variables["signalChipRate"].Value = m_Variables["signalChipRate"].Value;
            m_Bebop.Variables["spectralInversion"].Value = m_Variables["spectralInversion"].Value;
            m_Bebop.Variables["stateCodeWordBitV"].Value = m_Variables["stateCodeWordBitV"].Value;
            m_Bebop.Variables["suppressSCHFlag"].Value = m_Variables["suppressSCHFlag"].Value;
            m_Bebop.Variables["symbolBasedSyncCodeIndex"].Value = m_Variables["symbolBasedSyncCodeIndex"].Value;
            m_Bebop.Variables["symbolBasedSyncCodeLevel"].Value = m_Variables["symbolBasedSyncCodeLevel"].Value;
            m_Bebop.Variables["syncModeSelectionDownlink"].Value = m_Variables["syncModeSelectionDownlink"].Value;
            m_Bebop.Variables["syncModeSelectionUplink"].Value = m_Variables["syncModeSelectionUplink"].Value;
            m_Bebop.Variables["syncSlotFormat"].Value = m_Variables["syncSlotFormat"].Value;
            m_Bebop.Variables["syncWithInvertedSCH"].Value = m_Variables["syncWithInvertedSCH"].Value;
            m_Bebop.Variables["tDPCHDetectionMode"].Value = m_Variables["tDPCHDetectionMode"].Value;
            m_Bebop.Variables["tDPCHUserEntryValue"].Value = m_Variables["tDPCHUserEntryValue"].Value;
            m_Bebop.Variables["totalNumSlots"].Value = m_Variables["totalNumSlots"].Value;
            m_Bebop.Variables["txDiversityMode"].Value = m_Variables["txDiversityMode"].Value;
            m_Bebop.Variables["useClientCodeWords"].Value = m_Variables["useClientCodeWords"].Value;
            m_Bebop.Variables["useMultiChannelEstimator"].Value = m_Variables["useMultiChannelEstimator"].Value;
            m_Bebop.Variables["syncConfig"].Value = m_Variables["syncConfig"].Value;
            m_Bebop.Variables["fineTimingFlag"].Value = m_Variables["fineTimingFlag"].Value;
            m_Bebop.Variables["SCCPCHCodeIndex"].Value = m_Variables["SCCPCHCodeIndex"].Value;
            m_Bebop.Variables["SCCPCHCodeLevel"].Value = m_Variables["SCCPCHCodeLevel"].Value;
        }

        /// <summary>
        /// Perform setup process.
        /// </summary>
        protected override void SetupTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "RhoWcdmaMac");

            SetPhysicsIOParams();

            // Capture length follows from the slot count, the analysis mode and the link. For
            // example, the defaults (15 slots, free run, downlink) give 19 slots ≈ 12.667 ms plus
            // the 0.1 ms margin, 12.767 ms in all.
            AcquisitionTime = GetAcquisitionTime();
            AcquisitionPoints = 0;

            // register variables to the Iq Acq handler
            base.SetupParameterForIqAcqHandler();

            // adjust variable for the Iq Acq handler
            m_IQAcqHandler.SampleTime = (double)m_Variables["SampleTime"].Value;
            // The trigger moves 100 µs earlier while GetAcquisitionTime adds the same 100 µs, so
            // the capture starts earlier but ends where it would have without the margin.
            m_IQAcqHandler.TriggerDelay = TriggerDelay - TRIGGER_MARGIN_TIME;
            m_IQAcqHandler.VideoDecimation = 2; //arbitary, it is used so far that  it is set to the same value as preVideoDecimation.

            // setup GPSA
            m_IQAcqHandler.Setup();

            // setup Bebop
            m_Bebop.Setup();

            // Equaliser setup comes after both handlers are set up and uses the configured
            // SamplingFrequency, not a measured rate.
            WcdmaDemodCommon.SetupEqualizer(EqualizerOn, PlatformDatabase, m_IQAcqHandler, _lteFreqChReponseConverter, SamplingFrequency, MirrorSpectrumOn);

            // set Dirty flag
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Get the acquisition time.
        /// </summary>
        /// <returns>acquisition time</returns>
        private double GetAcquisitionTime()
        {
            double acquisitionTime;

            // Slotted captures cover totalNumSlots plus four extra slots. The uplink preamble case
            // covers one 4096-chip access slot plus four slots.
            if (!IsPrachPreambleEVMSyncMode())
            {
                acquisitionTime = (TotalNumSlots + NUM_EXTRA_ACQUISITION_SLOTS)
                                             * (NUM_CHIP_PER_SLOT / DEFAULT_CHIP_RATE);
                // ALIGNED adds a fixed 10 ms. With the 15-slot default, 19 slots ≈ 12.667 ms
                // become ≈ 22.667 ms before the margin.
                if (AnalysisMode == (int)WcdmaDemodCommon.AnalysisModeEnum.ALIGNED)
                {
                    acquisitionTime += 0.010000;
                }
            }
            else
            {
                // chipRate holds 1 / SignalChipRate, the duration of one chip: about 260.4 ns at
                // 3.84e6. The access slot then lasts 4096 * 260.4 ns ≈ 1.0667 ms. The four extra
                // slots use DEFAULT_CHIP_RATE instead, adding 2.6667 ms, for 3.7333 ms before the
                // margin.
                double chipRate = 1.0 / SignalChipRate;
                double accessSlotPeriod = NUM_CHIP_PER_PREAMBLE * chipRate; 
                acquisitionTime = accessSlotPeriod + NUM_EXTRA_ACQUISITION_SLOTS * NUM_CHIP_PER_SLOT / DEFAULT_CHIP_RATE;
            }
            // The trigger margin is added in every case, matching the earlier trigger that
            // SetupTask sets.
            acquisitionTime += TRIGGER_MARGIN_TIME;

            return acquisitionTime;
        }


        /// <summary>
        /// Perform execute processing.
        /// Get raw data and post it acq. 
        /// Receive the results of analysis after that
        /// </summary>
        protected override void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "RhoWcdmaMac");

            // Only DEMOD_RESTARTING does any work; in any other mode this step returns without
            // acquiring.
            if (DemodExecutionMode == DemodExecutionModeType.DEMOD_RESTARTING)
            {
                if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                {
                    // The trigger level is synchronised before the acquisition handler starts.
                    // ExecutePostAcqProcess then takes up the acquired samples.
                    SyncTriggerLevel();
                    
                    // execute analysis
                    m_IQAcqHandler.Execute();
                }
                else
                {
                    // Capture-buffer runs skip the hardware and feed stored samples to the handler
                    // on this thread.
                    RunBebopEngineForCaptureBuffer();       
                }
            }
        }

        private double GetHwMinimumRecordLengthInSec()
        {
            TransferParameterVariablesToBebop(); // This method is called before treated as function of handler.

            // Puts the handler into the analysis mode that matches DemodFlowMode and applies it,
            // so the hardware setup data it reports belongs to that mode.
            if (DemodFlowMode == DemodFlowModeType.SLOT_BY_SLOT)
            {
                m_Bebop.SetAnalysisMode("CompositeAnalysis");
                m_Bebop.ApplyCompositeAnalysis();
            }
            else if (DemodFlowMode == DemodFlowModeType.SYNC_EVM)
            {
                m_Bebop.SetAnalysisMode("SyncEVM");
                m_Bebop.ApplySyncEVM();
            }
            else
            {
                m_Bebop.SetAnalysisMode("CaptureThroughAnalysis");
                m_Bebop.ApplyCaptureThroughAnalysis();
            }

            // The handler's minimum record length in samples gets the 5000-point margin and is
            // converted to seconds at SamplingFrequency. For example, 90000 + 5000 = 95000 samples
            // at 7.5e6 give about 12.667 ms. The boxed value must be an int for the cast.
            int hwMinimumRecordLengthInSamples = (int)m_Bebop.HwSetupData["hwMinimumRecordLengthInSamples"] + MERGIN_POINTS;
            double hwMinimumRecordLengthInSec = hwMinimumRecordLengthInSamples / this.SamplingFrequency;
            return hwMinimumRecordLengthInSec;
        }

        /// <summary>
        /// Perform process of 
        /// calling executeTaskContinuousDemodPart or executeTaskContinuousAnalysis in BebopHandler.
        /// </summary>
        private void ProcessData()
        {
            TransferParameterVariablesToBebop(); // This method is called before treated as function of handler.

            // Starts the handler routine matching DemodFlowMode. Both acquisition paths call this
            // once data and point count are in the handler. Analysis results come back through the
            // handler's Completed event and OnBebopDone.
            if (DemodFlowMode == DemodFlowModeType.SLOT_BY_SLOT)
            {
                if (SttdMode)
                {
                    m_Bebop.ExecuteTaskSttdMeasure();
                    // Returns right after copying the flag, so composite analysis does not also
                    // run in STTD mode.
                    SttdDiffResultValid = m_Bebop.SttdDiffResultValid;
                    return;
                }
                m_Bebop.ExecuteTaskCompositeAnalysis();
            }
            else if (DemodFlowMode ==  DemodFlowModeType.SYNC_EVM)
            {
                m_Bebop.ExecuteTaskSyncEVMAnalysis();
            }
            else
            {  // trough capture
               // continuous demod case
               m_Bebop.ExecuteTaskDemodSymbol();
            }
        }

        private void PostProcessData()
        {
            // Refuses to post-process when the stored acquisition does not cover the configured
            // slots, and records the outcome in IsPassOnPostProcess.
            if ( IsNotConsistentForPostProcess() )
            {
                m_Variables["IsPassOnPostProcess"].Value = false;
                return;
            }
            TransferParameterVariablesToBebop(); // This method is called before treated as function of handler.
            // The handler only recomputes the slot offset. CalculatingResults then derives the
            // results again, but stores no traces and raises no completed event, because this path
            // runs only when DemodExecutionMode is not DEMOD_RESTARTING.
            m_Bebop.ExecuteTaskSlotOffsetUpdate();
            CalculatingResults();
            m_Variables["IsPassOnPostProcess"].Value = true;
        }

        /// <summary>
        /// Returns false only when the last acquisition holds more points than the configured slots
        /// need. Every other case returns true, including the state right after a reset.
        /// </summary>
        private bool IsNotConsistentForPostProcess()
        {
            bool ret = true;
            // These are the entries the acquisition paths and the resets write. After a reset
            // SampleRateSr is -999.0 and ActualAcquisitionPointsSr is 0.
            double sampleRate = (double)m_Variables["SampleRateSr"].Value;
            int actualAcquisitionPoints = (int)m_Variables["ActualAcquisitionPointsSr"].Value;
            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            int demodAnalysisPCGInterval = 1; // always 1 in this engine.
            int demodAnalysisPCGOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;
            float signalChipRate = (float)m_Variables["signalChipRate"].Value;

            // If the PCG offset is not below the slot count, the comparison is skipped and the
            // method returns true.
            if (totalNumSlots >= (demodAnalysisPCGOffset + demodAnalysisPCGInterval))
            {
                int extraSlots = 0;
                // We don't need extra slots when the analysis mode is free run.
                if (AnalysisMode ==(int)WcdmaDemodCommon.AnalysisModeEnum.ALIGNED)
                {
                    extraSlots = NUM_EXTRA_SLOTS_ALIGNED;
                }
                // Worked at 7.5e6 samples/s and 3.84e6 chips/s with 15 slots: free run needs 16 *
                // 2560 * 1.953125 = 80000 points, and ALIGNED needs 31 * 2560 * 1.953125 = 155000.
                // A -999 sample rate gives a negative count, which the next test rejects.
                int numRequiredPoints =
                    (int)((  (totalNumSlots + 1 + extraSlots) * NUM_CHIP_PER_SLOT
                     * sampleRate / signalChipRate));

                // The comparison is strict, so an acquisition of exactly numRequiredPoints still
                // returns true.
                if (numRequiredPoints > 0 && actualAcquisitionPoints > numRequiredPoints)
                {
                    //Too many points acquired for this item measurement
                    ret = false;
                }
            }
            return ret;
        }

        // Event handling
        // Event Handling : OnBebopDone
        private void OnBebopDone(Object source, EventArgs args)
        {
            // Runs when the handler raises Completed. The per-slot composite analysis errors are
            // copied before CalculatingResults, so they are in place when the engine's completed
            // event fires.
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone", "RhoWcdmaMac");

              // output ErrorCompositeAnalysis
            m_Variables["ErrorCompositeAnalysisInSlot"].Value = m_Bebop.ErrorCompositeAnalysisInSlot;

            CalculatingResults();
        }

        /// <summary>
        /// Perform processing after aquisition 
        /// Call executeTaskContinuousDemodPart/Analysis of BebopHandler
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "RhoWcdmaMac");
            // An abort during acquisition ends the run here, with no results and no completed
            // event.
            if (m_Aborted) return;

            // check whether we can use acqisisiton result; 
            // if we can use it, pass IQ raw and go to next step: analysis
            // if not, abort
            int actualAcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            // The sample rate is derived from the acquisition handler's sample interval; an
            // interval of 1 / 7.5e6 s gives 7.5e6.
            double acquisitionSampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
            double actualIFBw = m_IQAcqHandler.ActualIFBw;
            double triggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;

            // A sample rate below the actual IF bandwidth ends the run here without storing data
            // or raising the completed event.
            if (acquisitionSampleRate < actualIFBw)
            {
                return;
            }

            // calculate num required points
            int extraSlots = 0;
            if (AnalysisMode == (int)WcdmaDemodCommon.AnalysisModeEnum.ALIGNED)
            {
                extraSlots = NUM_EXTRA_SLOTS_ALIGNED;
            }
            // Points needed for the configured slots plus one, plus 15 more slots in ALIGNED mode:
            // 80000 or 155000 in the 7.5e6, 15-slot example. Unlike IsNotConsistentForPostProcess,
            // a count equal to this is enough here.
            int numRequiredPoints = (int)((TotalNumSlots + 1 + extraSlots) * NUM_CHIP_PER_SLOT * acquisitionSampleRate / SignalChipRate);

            m_iqRawDataVr.Resize(2*actualAcquisitionPoints);

            // Without acquisition data the run ends here, before anything is published or the
            // completed event is raised.
            if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
            {
                return;
            }
            m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * actualAcquisitionPoints);

            // Store IqRawData to pushdown table
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            // The raw data and acquisition figures are published even when the count check below
            // fails, so the engine still reports what was captured.
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            m_Variables["SampleRateSr"].Value = acquisitionSampleRate;
            m_Variables["ActualAcquisitionPointsSr"].Value = actualAcquisitionPoints;
            m_Variables["IFBWSr"].Value = actualIFBw;
            m_Variables["TriggerInterpolatorTimeSr"].Value = triggerInterpolatorTime;

            // With too few points the engine's completed event is raised over the reset results,
            // and the handler is not started.
            if (actualAcquisitionPoints < numRequiredPoints)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // transfer iq raw data to bebop.
            m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
            // The handler gets the same buffer object, the actual count and the measured rate; the
            // rate written here takes the place of the configured samplingFrequency.
            m_Bebop.Variables["AcquisitionPoints"].Value = actualAcquisitionPoints;
            m_Bebop.Variables["samplingFrequency"].Value = acquisitionSampleRate;

            // Abort is checked again just before the analysis starts.
            if (!m_Aborted)
            {
                ProcessData();
            }
        }

        private void RunBebopEngineForCaptureBuffer()
        {
            // Without a capture buffer nothing is published and no completed event is raised.
            if (CaptureBuffer == null)
            {
                return;
            }

            // Required points use totalNumSlots plus one slot, with no ALIGNED extra: 16 * 2560 *
            // 1.953125 = 80000 at 7.5e6 with 15 slots.
            int numRequiredPoints = (int)((TotalNumSlots + 1) * NUM_CHIP_PER_SLOT * SamplingFrequency / SignalChipRate);
            // Converts CaptureBufferOffset from slots to a sample index. An offset of 2 gives 2 *
            // 2560 * 1.953125 = 10000 samples, which is float index 20000.
            int startingIndex = (int)(CaptureBufferOffset * NUM_CHIP_PER_SLOT * SamplingFrequency / SignalChipRate);
            // The read length is the whole GetAcquisitionTime span at SamplingFrequency: 12.767 ms
            // * 7.5e6 = 95750 samples with the defaults.
            int actualAcquisitionPoints = (int)(GetAcquisitionTime() * SamplingFrequency);

            // copy data from capture buffer
            if (CaptureBuffer.Length >= 2 * (startingIndex + actualAcquisitionPoints))
            {
                // Reached only when the buffer holds at least 2 * (start + length) floats, 2 *
                // (10000 + 95750) = 211500 in the example. The copy starts at float index 2 *
                // startingIndex.
                m_iqRawDataVr.Resize(2 * actualAcquisitionPoints);
                NativeArray.CopyTo(CaptureBuffer, m_iqRawDataVr.InnerArray(), startingIndex * 2, m_iqRawDataVr.InnerLowerBound, 2 * actualAcquisitionPoints);
            }
            else
            {
                // A short buffer leaves a single -999 value and zero points. That fails the
                // required-point check below, so the run ends with a completed event and no
                // analysis.
                actualAcquisitionPoints = 0;
                m_iqRawDataVr.Resize(1);
                m_iqRawDataVr[0] = -999.0f;
            }

            // Store IqRawData to pushdown table
            m_Variables["StatusBits"].Value = m_emptyTable;

            // This path does not write IFBWSr or TriggerInterpolatorTimeSr; they keep their last
            // values.
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            m_Variables["SampleRateSr"].Value = SamplingFrequency;
            m_Variables["ActualAcquisitionPointsSr"].Value = actualAcquisitionPoints;

            if (actualAcquisitionPoints < numRequiredPoints)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // transfer iq raw data to bebop.
            m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
            m_Bebop.Variables["AcquisitionPoints"].Value = actualAcquisitionPoints;
            m_Bebop.Variables["samplingFrequency"].Value = SamplingFrequency;

            if (!m_Aborted)
            {
                ProcessData();
            }
        }
        /// <summary>
        /// If Bebop finish processing, receive the results of analysis.
        /// </summary>
        private void CalculatingResults()
        {
            // Reached from OnBebopDone after an analysis and from PostProcessData. An abort
            // suppresses both the results and the completed event.
            if (m_Aborted) return;

            // copy bebop retults to Engine Variables
            m_Variables["Bebop Result Traces by Slot"].Value = m_Bebop.Variables["Bebop Result Traces by Slot"].Value;

            // The per-slot trace table copied just above is the one StoreSlotTrace reads later.
            // Outside the uplink preamble mode, CalcResultsRhoWcdmaMac.Execute derives the engine
            // results. In that mode only slot 0 is flagged active and NumOfActiveSlotsSr is set to
            // 1.
            if (!IsPrachPreambleEVMSyncMode())
            {
            // do calculation of Engine results
                CalcResultsRhoWcdmaMac.Execute(m_radioLink, m_Variables, m_calcEnvironment);
            }
            else
            {
                //forcing NumOfActiveSlotsSr to 1.
                //OR when STARTUP preamble.
                m_Variables["NumOfActiveSlotsSr"].Value = 1;
                // Cleared in place and then only slot 0 set, so IsActiveSlotVr reports the single
                // preamble slot that StoreSlotTrace stores.
                bool[] isActiveSlot = (bool[])m_Variables["IsActiveSlotVr"].Value;
                Utilities.InitBoolArray(ref isActiveSlot, false);
                isActiveSlot[0] = true;
                m_Variables["IsActiveSlotVr"].Value = isActiveSlot;
            }
            // Store traces only for Calculation Mode
            if (DemodExecutionMode == DemodExecutionModeType.DEMOD_RESTARTING)
            {
                // Traces are stored and the engine's completed event raised only in
                // DEMOD_RESTARTING. Post-process-only runs just refresh the table values.
                StoreSlotTrace();
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        private void StoreSlotTrace()
        {  
            // The loop runs to totalNumSlots and stores a slot only when its IsActiveSlotVr flag
            // is set. The slot number indexes the handler's trace table and m_traces alike.
            int numActiveSlot = (int)m_Variables["totalNumSlots"].Value;
            // Downlink is true only for the exact string "WCDMADownlink".
            bool downLink = (RadioLink == "WCDMADownlink");
            Variables traceVariables = (Variables)m_Variables["Bebop Result Traces by Slot"].Value;

            if (!IsPrachPreambleEVMSyncMode())
            {
                for (int slotSrc = 0; slotSrc < numActiveSlot; slotSrc++)
                {
                    if (IsActiveSlotVr[slotSrc])
                    {
                        Variables slotTraceVariables = (Variables)traceVariables[slotSrc];
                        m_traces[slotSrc].StoreTracesSlot(slotTraceVariables, downLink);
                    }
                }
            }
            else
            {
                // PRACH, store trace only for starup slot
                Variables slotTraceVariables = (Variables)traceVariables[0];
                // Preamble mode always stores slot 0, then copies that slot's detected preamble
                // signature into both detectedPreambleSignature and PreambleSignatureSr. The
                // slot's entry must hold an int for the cast below.
                m_traces[0].StoreTracesSlot(slotTraceVariables, downLink);
                // For display detectedPreambleSignature.
                m_Variables["detectedPreambleSignature"].Value = slotTraceVariables["detectedPreambleSignature"].Value;

                int preambleSignatureSrProxy = (int)m_Variables["detectedPreambleSignature"].Value;
                m_Variables["PreambleSignatureSr"].Value = preambleSignatureSrProxy;
            }
        }
        /// <summary>
        /// True only for RadioLink "WCDMAUplink" with SyncModeSelectionUplink equal to 1. The
        /// acquisition time, the result calculation and the trace storage all branch on it.
        /// </summary>
        private bool IsPrachPreambleEVMSyncMode()
        {
		    bool ret;
            if ((RadioLink == "WCDMAUplink") && (SyncModeSelectionUplink == 1))
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        #endregion methods

        #region nested types

        /// <summary>
        /// Constants for table keys used above. "STTD Mode", "STTD Diff Result Valid" and "Bebop
        /// Result Traces by Slot" contain spaces, so property names cannot serve as their keys.
        /// </summary>
        public class NameStrings : WcdmaDemodCommon.NameStrings
        {
            public const string NumOfActiveSlotsSr = "NumOfActiveSlotsSr";
            public const string IsActiveSlotVr = "IsActiveSlotVr";
            public const string RunSCHProjection = "RunSCHProjection";
            public const string SttdMode = "STTD Mode";
            public const string SttdDiffResultValid = "STTD Diff Result Valid";
            public const string TracesSlot = "Bebop Result Traces by Slot";
            public const string TriggerInterpolatorTimeSr = "TriggerInterpolatorTimeSr";
        }

        /// <summary>
        /// Value type of the DemodBitsPackMode entry, which is registered as PACK_OFF.
        /// </summary>
        public enum DemodBitsPackModeType
        {
            PACK_OFF = 0,
            PACK_MODE1 = 1,
        }

        /// <summary>
        /// DEMOD_RESTARTING runs a full acquisition and analysis. DEMOD_POSTPROCESS_ONLY
        /// recalculates from the previous acquisition. Execute chooses between them.
        /// </summary>
        public enum DemodExecutionModeType
        {
            DEMOD_RESTARTING = 0,
            DEMOD_POSTPROCESS_ONLY = 1,
        }

        /// <summary>
        /// ProcessData and GetHwMinimumRecordLengthInSec test for SLOT_BY_SLOT and SYNC_EVM.
        /// THROUGH_CAPTURE_INTERVAL, like any other value, takes the symbol demodulation branch.
        /// </summary>
        public enum DemodFlowModeType
        {
            SLOT_BY_SLOT = 0,
            THROUGH_CAPTURE_INTERVAL = 1,
            SYNC_EVM = 2,
        }

        /// <summary>
        /// Type of ModSchemeSr, which the reset sets back to QPSK.
        /// </summary>
        public enum DemodModSchemeType
        {
            QPSK = 0,
            QAM16 = 2,
            MOD_SCHEME_NOT_SPECIFIED = -999,
        }

        public enum DemodPostProcessType
        {
            NO_POSTPROCESS = 0,
            COMPOSITE_ANALYSIS_REQUIRED = 1,
            CHANNEL_ANALYSIS_ONLY = 2,
            DEMOD_SYMBOL = 3,
            SLOT_OFFSET_UPDATE = 4,
            CHANNEL_WITH_SLOT_OFFSET_UPDATE = 5,
        }

        /// <summary>
        /// Type of the MeasType entry, which is registered as RELATIVE.
        /// </summary>
        public enum MeasResultsType
        {
            ABOSLUTE = 0,
            RELATIVE = 1,
        }

        #endregion nested types
    }
}
