/*
 * Runs a WCDMA code-domain measurement. It captures I/Q samples from hardware, or copies them from
 * a caller-supplied capture buffer, and hands them with its parameters to a WcdmaBebopHandler for
 * demodulation. WcdmaCalcResults then turns the handler's outputs into trace and scalar results.
 * Every parameter and result is a named entry in m_Variables, exposed through thin typed
 * properties. A restarting run goes SetupTask, ExecuteTask, ExecutePostAcqProcess or
 * RunBebopEngineForCaptureBuffer, then ProcessData, and the handler's Completed event drives
 * OnBebopDone. A non-restarting Execute compares current parameters with m_LastExecutedParameters
 * and re-runs only the stage that the change needs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
  /// <summary>
  /// Measurement engine built on MacIQMeasBase. The base type supplies m_Variables, the acquisition
  /// handler m_IQAcqHandler, the worker thread, the abort flag and the Completed event. This class
  /// adds WCDMA parameters, results and the handler that does the demodulation. Every property
  /// below reads or writes m_Variables by a string key, so that key must match, letter for letter,
  /// the key added in ConstructVariables.
  /// </summary>
  [MacEngineAttribute("CdpWcdma Measurement Class", "Measurement" ) ]
  public class CdpWcdma : MacIQMeasBase
  {
  /// <summary>
  /// Slot count used when the handler is initialised and when ConstructSlottedTraces builds
  /// per-slot tables. CalculatingResults also uses it as the long-mode threshold: with
  /// TotalNumSlots 46 or more, SetValuesForLongMode replaces per-channel results with -999 markers.
  /// </summary>
  public const int       NUM_OF_MAX_SLOTS_FULL_MODE   = 45;
  /// <summary>
  /// Sizes the long-mode buffers: 240 × 1536 gives 368640 symbol points, and twice that gives
  /// 737280 chip points.
  /// </summary>
  public const int       NUM_OF_MAX_SLOTS_LONG_MODE   = 240;
  /// <summary>
  /// Default totalNumSlots. In PERFORMANCE_MEASURE analysis mode, ExecutePostAcqProcess and
  /// IsNotConsistentForPostProcess also add it as extra slots to the minimum sample count.
  /// </summary>
  public const int       DEFAULT_TOTAL_NUM_SLOTS     = 15;
  /// <summary>
  /// Feeds DEFAULT_ACQUISITION_POINTS below. The same 19 appears implicitly in
  /// DEFAULT_ACQUISITION_TIME.
  /// </summary>
  public const int       DEFAULT_NUM_OF_CAPTURE_SLOTS = 19;
  /// <summary>
  /// Chip rate used as the default signalChipRate. It divides the sampling rate to give samples per
  /// chip.
  /// </summary>
  public const double    DEFAULT_CHIP_RATE            = 3.84e+6;
  public const double    DEFAULT_CENTER_FREQUENCY     = 1e+9;
  public const double    DEFAULT_IFBW                 = 6e+6;
  public const double    DEFAULT_PREFILTER_BW         = 7e+6;
  /// <summary>
  /// ConstructVariables and ConstructLastExecutedParameterVariables write 9, 8, 9, 2 and 8 as
  /// literals instead of these constants. Editing a constant here does not change those registered
  /// defaults.
  /// </summary>
  public const int       DEFAULT_BASE_CODE_LEVEL_DOWNLINK = 9;
  public const int       DEFAULT_BASE_CODE_LEVEL_UPLINK   = 8;
  public const int       DEFAULT_MAX_CODE_LEVEL       = 9;
  public const int       DEFAULT_MIN_CODE_LEVEL       = 2;
  public const int       DEFAULT_COMPOSITE_OFF_CODE_LEVEL = 8;

  public const double    DEFAULT_STD_IMPEDANCE_FOR_BBIQ   = 50.0;  // In Ohm

  // The following code level and code index are for downlink TestModel 5 with 64kSPS (SF16)
  public const int       DEFAULT_PICH_CODE_INDEX      = 16;
  /// <summary>
  /// Matches the literal MichCodeIndex default of 2 in both variable tables. PichCodeIndex likewise
  /// defaults to a literal 16.
  /// </summary>
  public const int       DEFAULT_MICH_CODE_INDEX      = 2;

  //Code Level of HS-PDSCH. Fixed at 4 for WCDMA demod
  public const int       CODE_LEVEL_OF_HS_PDSCH           = 4;

  /// <summary>
  /// Numerically equal to 19 slots × 2560 chips ÷ 3.84e6 chips/s, which is 0.0126667 s.
  /// </summary>
  public const double DEFAULT_ACQUISITION_TIME             = 0.012666666666666666;

  /// <summary>
  /// Extra samples added to MAX_ACQUISITION_POINTS and to the handler's reported minimum record
  /// length in GetHwMinimumRecordLengthInSec.
  /// </summary>
  public const int MERGIN_POINTS                      = 100;
  public const int MERGIN_FRAMES_FOR_ALLOC            = 2;

  public const int MAX_NUM_OF_FRAMES          = 16;
  /// <summary>
  /// Upper bound on capture length. Multiplied by the default sampling rate, it sizes the raw I/Q
  /// buffer allocated in OnAllocateArraySegments.
  /// </summary>
  public const double MAX_ACQUISITION_TIME     = 0.18;

  private const int MAX_SYMBOL_POINTS_SLOT            = 1280;
  /// <summary>
  /// 45 × 1536 = 69120 points. This sizes the symbol EVM, magnitude-error and phase-error segments,
  /// and the corrected I/Q segments at double that size.
  /// </summary>
  private const int MAX_SYMBOL_POINTS_FULL_MODE       = NUM_OF_MAX_SLOTS_FULL_MODE * 1536;
  /// <summary>
  /// 240 × 1536 = 368640 points. This sizes the symbol power segment and, times four, the demod-bit
  /// segments.
  /// </summary>
  private const int MAX_SYMBOL_POINTS_LONG_MODE       = NUM_OF_MAX_SLOTS_LONG_MODE * 1536;
  /// <summary>
  /// 368640 × 2 = 737280 points. This sizes the chip power segment and the symbol power display
  /// segment.
  /// </summary>
  private const int MAX_CHIP_POINTS_LONG_MODE       = NUM_OF_MAX_SLOTS_LONG_MODE * 1536 * 2;

  /// <summary>
  /// The -999 markers below fill scalar and trace results that have not been computed or do not
  /// apply. They are written at construction, on reset and in long mode.
  /// </summary>
  public const double  INVALID_SCALAR_RESULT_DOUBLE = -999;
  public const float  INVALID_SCALAR_RESULT_FLOAT = -999;
  public const int  INVALID_SCALAR_RESULT_INT       = -999;

  /// <summary>
  /// Static initialisers run in textual order, so this must stay above the three fields that divide
  /// or multiply by it. The value comes from IoUtils for a requested 7.5e6 rate, so the actual
  /// hardware default may differ from 7.5e6.
  /// </summary>
  public static readonly double  DEFAULT_SAMPLING_RATE    = IoUtils.DetermineHwDefaultFs(7.5e+6, NonFractionFsIndex.IQ_1000);
  public static readonly double  DEFAULT_NORMALIZED_SAMPLING_RATE    = DEFAULT_SAMPLING_RATE / DEFAULT_CHIP_RATE;
  /// <summary>
  /// Example: if the default rate is 7.5e6, the normalised rate is 7.5e6 / 3.84e6 = 1.953125. The
  /// result is then 19 × 2560 × 1.953125 = 95000 points.
  /// </summary>
  public static readonly int     DEFAULT_ACQUISITION_POINTS = (int)(DEFAULT_NUM_OF_CAPTURE_SLOTS * 2560 * DEFAULT_NORMALIZED_SAMPLING_RATE);

  /// <summary>
  /// Example: at a 7.5e6 default rate, this is 0.18 × 7.5e6 = 1350000 points plus 100.
  /// m_iqRawDataVr reserves twice this many floats, because each acquisition point occupies two
  /// floats.
  /// </summary>
  public static readonly int     MAX_ACQUISITION_POINTS         = (int)(MAX_ACQUISITION_TIME * DEFAULT_SAMPLING_RATE) + MERGIN_POINTS;
  public static readonly int     MAX_ACQUISITION_POINTS_NO_MARGIN         = (int)(MAX_ACQUISITION_TIME * DEFAULT_SAMPLING_RATE);

  /// <summary>
  /// Handler that owns demodulation. It is created lazily in Initialize or ChangeDeviceType and set
  /// to null in Dispose. Most methods below dereference it without a null check, so Initialize must
  /// run first.
  /// </summary>
  private WcdmaBebopHandler m_Bebop = null;
  private bool m_disposed = false;
  /// <summary>
  /// Handler subscribed to m_Bebop.Completed. It is kept in a field so that Initialize can detach
  /// the previous one and Dispose can unsubscribe it.
  /// </summary>
  private EventHandler m_BebopCompletedEventHandler;
  /// <summary>
  /// Held in a plain field instead of m_Variables. It therefore never appears in
  /// m_LastExecutedParameters, and a change of radio link alone is not detected by the
  /// IsParameterChanged methods.
  /// </summary>
  private string m_radioLink;
  /// <summary>
  /// Passed to WcdmaDemodCommon.SetupEqualizer in SetupTask. Its array segments are allocated
  /// alongside this class's segments in OnAllocateArraySegments.
  /// </summary>
  private LteFreqChResponseConverter m_lteFreqChResponseConverter;

  /// <summary>
  /// One-element -999 arrays. SetValuesForLongMode reuses these same instances for several trace
  /// keys instead of allocating new arrays on each call.
  /// </summary>
  private readonly double[] INVALID_TRACE_DOUBLE = new double[]{ INVALID_SCALAR_RESULT_DOUBLE };
  private readonly float[] INVALID_TRACE_FLOAT = new float[]{ INVALID_SCALAR_RESULT_FLOAT };

  /// <summary>
  /// Code-index tables with two, four and eight entries. Entries are written as sums, so for
  /// example 6+6 evaluates to 12.
  /// </summary>
  public readonly int[] codeIndexOfTestModel5w2 = new int[] { 4, 6+6 };
  public readonly int[] codeIndexOfTestModel5w4 = new int[] { 4, 5, 6+6, 7+6 };
  public readonly int[] codeIndexOfTestModel5w8 = new int[] { 4, 5, 6, 7, 6+6, 7+6, 8+6, 9+6 };

  // Parameters
  [Category("CdpWcdma Parameters")]
  public string RadioLink
  {
    // Compared throughout as the literal strings "WCDMADownlink" and "WCDMAUplink". The
    // IsParameterChanged methods test only for "WCDMADownlink", so any other value takes their
    // uplink branches. The code-level clamp in TransferParameterVariablesToBebop and
    // IsPrachMessageSync need exactly "WCDMAUplink".
    get{ return m_radioLink; }
    set
    {
      // Only stores the value. The handler receives it later, from
      // TransferParameterVariablesToBebop or ChangeDeviceType.
      m_radioLink = value;
    }
  }

  /// <summary>
  /// Initialize compares this with CONSTRUCTION. Only in that mode does it replace the Completed
  /// subscription and create the WcdmaCalcResults environment, so other modes reuse both from an
  /// earlier Initialize.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public WcdmaDemodCommon.InitializeModeType InitializeMode
  {
    get{ return (WcdmaDemodCommon.InitializeModeType)m_Variables["InitializeMode"].Value; }
    set{ m_Variables["InitializeMode"].Value = value; }
  }

  /// <summary>
  /// DEMOD_RESTARTING makes Execute signal the worker thread for a fresh acquisition and makes
  /// CalculatingResults raise Completed. Any other value makes Execute post-process the data
  /// already captured.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public WcdmaDemodCommon.DemodExecutionModeType DemodExecutionMode
  {
    get{ return (WcdmaDemodCommon.DemodExecutionModeType)m_Variables["DemodExecutionMode"].Value; }
    set{ m_Variables["DemodExecutionMode"].Value = value; }
  }

  /// <summary>
  /// SLOT_BY_SLOT selects composite and channel analysis. THROUGH_CAPTURE_INTERVAL selects symbol
  /// demodulation. ProcessData and PostProcessData reset the handler interface when this differs
  /// from the last executed value.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public WcdmaDemodCommon.DemodFlowModeType DemodFlowMode
  {
    get{ return (WcdmaDemodCommon.DemodFlowModeType)m_Variables["DemodFlowMode"].Value; }
    set{ m_Variables["DemodFlowMode"].Value = value; }
  }

  /// <summary>
  /// Backed by the key "UpdatedParameterName", not "UpdateParameterName". The value is stored in
  /// the last-executed table, but no change check reads it.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public string UpdateParameterName
  {
    get{ return (string)m_Variables["UpdatedParameterName"].Value; }
    set{ m_Variables["UpdatedParameterName"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public PhysicsEnums.SimulationType PhysicsSimulationType
  {
    get{ return  ( PhysicsEnums.SimulationType) m_Variables["DataSourceSimulationType"].Value; }
    set{ m_Variables["DataSourceSimulationType"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public PhysicsEnums.LocationType PhysicsLocationType
  {
    get{ return  ( PhysicsEnums.LocationType) m_Variables["DataSourceLocationType"].Value; }
    set{ m_Variables["DataSourceLocationType"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public string PhysicsSourceLocation
  {
    get{ return (string)m_Variables["DataSourceLocation"].Value; }
    set{ m_Variables["DataSourceLocation"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public PhysicsEnums.ADCAutoRangeMode ADCAutoRangeMode
  {
    get{ return (PhysicsEnums.ADCAutoRangeMode)m_Variables["ADCAutoRangeMode"].Value; }
    set{ m_Variables["ADCAutoRangeMode"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public PhysicsEnums.AdcDither AdcDither
  {
    get{ return (PhysicsEnums.AdcDither)m_Variables["ADCDither"].Value; }
    set{ m_Variables["ADCDither"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public PhysicsEnums.IFTypes IfType
  {
    get{ return (PhysicsEnums.IFTypes)m_Variables["IFType"].Value; }
    set{ m_Variables["IFType"].Value = value; }
  }

  /// <summary>
  /// Typed accessors for input-path settings kept in m_Variables. This class's own methods do not
  /// read them directly.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public double RfGain
  {
    get{ return (double)m_Variables["RFGain"].Value; }
    set{ m_Variables["RFGain"].Value = value; }
  }

  /// <summary>
  /// A change counts as a composite-analysis change. TransferParameterVariablesToBebop always sends
  /// NO_MODEL to the handler instead of this value, and IsTestModel5 reads it for the three
  /// test-model-5 IDs.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public WcdmaTestModelEntry.TestModelIdOf3gpp TestModelId
  {
    get{ return (WcdmaTestModelEntry.TestModelIdOf3gpp)m_Variables["TestModelId"].Value; }
    set{ m_Variables["TestModelId"].Value = value; }
  }

  /// <summary>
  /// Compared in both the channel-analysis and demod-symbol checks, and sent to the handler on
  /// every transfer.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public WcdmaDemodCommon.NextBopModFormatType ModFormatUserEntryValue
  {
    get{ return (WcdmaDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value; }
    set{ m_Variables["ModFormatUserEntryValue"].Value = value; }
  }

  /// <summary>
  /// Sent to the handler on every transfer but not compared in any IsParameterChanged method. In
  /// post-process mode, a change to it alone leads DecidePostProcessType to NO_POSTPROCESS, and the
  /// change applies on the next restarting run.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int DownlinkPrimaryScramblingCodeNumber
  {
    get{ return (int)m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value; }
    set{ m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value = value; }
  }

  /// <summary>
  /// Sent to the handler but not kept in m_LastExecutedParameters, so changing it never selects a
  /// post-process step.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public bool ScramblerAutoDetectionFlag
  {
    get{ return (bool)m_Variables["scramblerAutoDetectionFlag"].Value; }
    set{ m_Variables["scramblerAutoDetectionFlag"].Value = value; }
  }

  /// <summary>
  /// Like the downlink code number, this is transferred but not compared, so only a restarting run
  /// applies a change.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int UplinkLongScramblingCodeNumber
  {
    get{ return (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value; }
    set{ m_Variables["3gppUplinkLongScramblingCodeNumber"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public int HSDPAConstellationVersion
  {
    get{ return (int)m_Variables["HSDPAConstellationVersion"].Value; }
    set{ m_Variables["HSDPAConstellationVersion"].Value = value; }
  }

  /// <summary>
  /// Downlink-only trigger: a change causes composite re-analysis in slot-by-slot mode and symbol
  /// re-demodulation in through-capture mode.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int IorQBurst
  {
    get{ return (int)m_Variables["IorQBurst"].Value; }
    set{ m_Variables["IorQBurst"].Value = value; }
  }

  /// <summary>
  /// The baseline copy of this array is filled element-wise by CopyVector. A change is only
  /// checked, with Utilities.IsVectorChanged, while ActiveIDMode is MANUAL_BASED_EVM.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public float[] ActiveFlagUserEntryV
  {
    get{ return (float[])m_Variables["activeFlagUserEntryV"].Value; }
    set{ m_Variables["activeFlagUserEntryV"].Value = value; }
  }

  /// <summary>
  /// Stored as an int, although ConstructVariables registers an ActiveIDModeType value. A change
  /// always forces composite analysis, and the value also decides whether the threshold or the user
  /// flag vector is compared.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int ActiveIDMode
  {
    get{ return (int)m_Variables["activeIDMode"].Value; }
    set{ m_Variables["activeIDMode"].Value = value; }
  }

  /// <summary>
  /// Compared only while ActiveIDMode equals THRESHOLD_THEN_EVM. In other modes, a threshold edit
  /// alone triggers no post-processing.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public float ActiveIDPowerThresholdInDB
  {
    get{ return (float)m_Variables["activeIDPowerThresholdInDB"].Value; }
    set{ m_Variables["activeIDPowerThresholdInDB"].Value = value; }
  }

  /// <summary>
  /// Sent to the handler but not compared. The default is 0.22f.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public float Alpha
  {
    get{ return (float)m_Variables["alpha"].Value; }
    set{ m_Variables["alpha"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public bool SkipRxFilter
  {
    get{ return (bool)m_Variables["skipRxFilter"].Value; }
    set{ m_Variables["skipRxFilter"].Value = value; }
  }

  /// <summary>
  /// A change forces composite analysis. GetAcquisitionTime adds 0.01 s when this is 1.
  /// ExecutePostAcqProcess and IsNotConsistentForPostProcess add DEFAULT_TOTAL_NUM_SLOTS extra
  /// slots when it equals PERFORMANCE_MEASURE.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int AnalysisMode
  {
    get{ return (int)m_Variables["analysisMode"].Value; }
    set{ m_Variables["analysisMode"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public bool CalculateEVMWithoutHeadAndTail
  {
    get{ return (bool)m_Variables["calculateEVMWithoutHeadAndTail"].Value; }
    set{ m_Variables["calculateEVMWithoutHeadAndTail"].Value = value; }
  }

  /// <summary>
  /// Compared in both the channel-analysis and demod-symbol checks.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public float ChannelAnalysisPhaseOffset
  {
    get{ return (float)m_Variables["channelAnalysisPhaseOffset"].Value; }
    set{ m_Variables["channelAnalysisPhaseOffset"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public int CodeLevelForPkCDE
  {
    get{ return (int)m_Variables["codeLevelForPkCDE"].Value; }
    set{ m_Variables["codeLevelForPkCDE"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public int CodeWordLength
  {
    get{ return (int)m_Variables["codeWordLength"].Value; }
    set{ m_Variables["codeWordLength"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public bool CompensateIQImpairments
  {
    get{ return (bool)m_Variables["compensateIQImpairments"].Value; }
    set{ m_Variables["compensateIQImpairments"].Value = value; }
  }

  /// <summary>
  /// The value stored here stays unclamped. TransferParameterVariablesToBebop limits the copy it
  /// sends to 255 on "WCDMAUplink", so the change checks still compare the user's value.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int DemodAnalysisCodeIndex
  {
    get{ return (int)m_Variables["demodAnalysisCodeIndex"].Value; }
    set{ m_Variables["demodAnalysisCodeIndex"].Value = value; }
  }

  /// <summary>
  /// As with the code index, only the transferred copy is clamped, to 8 on "WCDMAUplink". A user
  /// value of 9 is sent as 8 but compared as 9.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int DemodAnalysisCodeLevel
  {
    get{ return (int)m_Variables["demodAnalysisCodeLevel"].Value; }
    set{ m_Variables["demodAnalysisCodeLevel"].Value = value; }
  }

  /// <summary>
  /// Compared only when the radio link is not "WCDMADownlink". The baseline starts as "Q_PART"
  /// while the live default is "IQ_PART". Until a run copies the live value into the baseline, that
  /// uplink comparison reports a change.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public string DemodAnalysisIQPart
  {
    get{ return (string)m_Variables["demodAnalysisIQPart"].Value; }
    set{ m_Variables["demodAnalysisIQPart"].Value = value; }
  }

  /// <summary>
  /// Together with the offset, the interval takes part in the consistency gate: totalNumSlots must
  /// be at least offset plus interval before post-processing is allowed.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int DemodAnalysisPCGInterval
  {
    get{ return (int)m_Variables["demodAnalysisPCGInterval"].Value; }
    set{ m_Variables["demodAnalysisPCGInterval"].Value = value; }
  }

  /// <summary>
  /// This is the only key IsParameterChangedForSlotOffset checks. Because the channel check also
  /// compares it, a change to the offset alone yields CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int DemodAnalysisPCGOffset
  {
    get{ return (int)m_Variables["demodAnalysisPCGOffset"].Value; }
    set{ m_Variables["demodAnalysisPCGOffset"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool DerivedSpecFlag
  {
    get{ return (bool)m_Variables["derivedSpecFlag"].Value; }
    set{ m_Variables["derivedSpecFlag"].Value = value; }
  }

  /// <summary>
  /// A change forces composite analysis.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int DesiredSlotIndex
  {
    get{ return (int)m_Variables["desiredSlotIndex"].Value; }
    set{ m_Variables["desiredSlotIndex"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool DisableFrequencyCompensation
  {
    get{ return (bool)m_Variables["disableFrequencyCompensation"].Value; }
    set{ m_Variables["disableFrequencyCompensation"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool DisablePhaseCompensation
  {
    get{ return (bool)m_Variables["disablePhaseCompensation"].Value; }
    set{ m_Variables["disablePhaseCompensation"].Value = value; }
  }

  /// <summary>
  /// An uplink-branch trigger for both composite analysis and symbol demodulation.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public bool DisableSlotBySlotFreqCompen
  {
    get{ return (bool)m_Variables["disableSlotBySlotFreqCompen"].Value; }
    set{ m_Variables["disableSlotBySlotFreqCompen"].Value = value; }
  }

  /// <summary>
  /// Compared in the uplink branch of the composite check only.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public bool DoPreFrequencyEstimationFlag
  {
    get{ return (bool)m_Variables["doPreFrequencyEstimationFlag"].Value; }
    set{ m_Variables["doPreFrequencyEstimationFlag"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public bool EnableDemodOnlyMode
  {
    get{ return (bool)m_Variables["enableDemodOnlyMode"].Value; }
    set{ m_Variables["enableDemodOnlyMode"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool EnableHSDPAFeatures
  {
    get{ return (bool)m_Variables["enableHSDPAFeatures"].Value; }
    set{ m_Variables["enableHSDPAFeatures"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool EnableEHSPAFeatures
  {
    get{ return (bool)m_Variables["enableEHSPAFeatures"].Value; }
    set{ m_Variables["enableEHSPAFeatures"].Value = value; }
  }

  /// <summary>
  /// Triggers composite analysis in slot-by-slot mode and symbol demodulation in through-capture
  /// mode.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public bool EnableMultiChannelTimingCompensation
  {
    get{ return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; }
    set{ m_Variables["enableMultiChannelTimingCompensation"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool EstimateIQImpairments
  {
    get{ return (bool)m_Variables["estimateIQImpairments"].Value; }
    set{ m_Variables["estimateIQImpairments"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool EvmIncludingIQOffset
  {
    get{ return (bool)m_Variables["evmIncludingIQOffset"].Value; }
    set{ m_Variables["evmIncludingIQOffset"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public float IqVectorRatio
  {
    get{ return (float)m_Variables["iqVectorRatio"].Value; }
    set{ m_Variables["iqVectorRatio"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool LeastSignificantBitFirst
  {
    get{ return (bool)m_Variables["leastSignificantBitFirst"].Value; }
    set{ m_Variables["leastSignificantBitFirst"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public double MAryModemPhaseOffset
  {
    get{ return (double)m_Variables["mAryModemPhaseOffset"].Value; }
    set{ m_Variables["mAryModemPhaseOffset"].Value = value; }
  }

  /// <summary>
  /// Transferred on every run. The minimum downlink and uplink levels are read into locals before
  /// being sent, and none of the three is compared.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int MaximumCodeLevel
  {
    get{ return (int)m_Variables["maximumCodeLevel"].Value; }
    set{ m_Variables["maximumCodeLevel"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int MinimumCodeLevelDownlink
  {
    get{ return (int)m_Variables["minimumCodeLevelDownlink"].Value; }
    set{ m_Variables["minimumCodeLevelDownlink"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int MinimumCodeLevelUplink
  {
    get{ return (int)m_Variables["minimumCodeLevelUplink"].Value; }
    set{ m_Variables["minimumCodeLevelUplink"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public int ModFormatIDMode
  {
    get{ return (int)m_Variables["modFormatIDMode"].Value; }
    set{ m_Variables["modFormatIDMode"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public float[] ModFormatUserEntryV
  {
    get{ return (float[])m_Variables["modFormatUserEntryV"].Value; }
    set{ m_Variables["modFormatUserEntryV"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int ModFormatIDModeChannel
  {
    get{ return (int)m_Variables["modFormatIDModeChannel"].Value; }
    set{ m_Variables["modFormatIDModeChannel"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool MultiCarrierFilter
  {
    get{ return (bool)m_Variables["multiCarrierFilter"].Value; }
    set{ m_Variables["multiCarrierFilter"].Value = value; }
  }

  /// <summary>
  /// Sent to the handler but not compared.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int PnOffset
  {
    get{ return (int)m_Variables["pnOffset"].Value; }
    set{ m_Variables["pnOffset"].Value = value; }
  }

  /// <summary>
  /// The downlink branch compares this in both the composite and demod-symbol checks.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int PowerBurst
  {
    get{ return (int)m_Variables["powerBurst"].Value; }
    set{ m_Variables["powerBurst"].Value = value; }
  }

  /// <summary>
  /// The uplink branch compares this in both the composite and demod-symbol checks.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int HSDPCCHBurst
  {
     get { return (int)m_Variables["HSDPCCHBurst"].Value; }
     set { m_Variables["HSDPCCHBurst"].Value = value; }
  }

  /// <summary>
  /// Compared in the uplink branches. The detected signature comes back separately through
  /// DetectedPreambleSignature.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int PreambleSignature
  {
    get{ return (int)m_Variables["preambleSignature"].Value; }
    set{ m_Variables["preambleSignature"].Value = value; }
  }

  /// <summary>
  /// This key holds the requested rate. The handler's own samplingFrequency is overwritten with the
  /// measured rate in ExecutePostAcqProcess, or with this value in RunBebopEngineForCaptureBuffer.
  /// It also divides into GetHwMinimumRecordLengthInSec.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public double SamplingFrequency
  {
    get{ return (double)m_Variables["samplingFrequency"].Value; }
    set{ m_Variables["samplingFrequency"].Value = value; }
  }

  /// <summary>
  /// Stored as float. It divides into every minimum-sample calculation, and a change triggers
  /// composite analysis or symbol demodulation depending on the flow mode.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public float SignalChipRate
  {
    get{ return (float)m_Variables["signalChipRate"].Value; }
    set{ m_Variables["signalChipRate"].Value = value; }
  }

  /// <summary>
  /// Compared in the composite and demod-symbol checks.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public bool SpectralInversion
  {
    get{ return (bool)m_Variables["spectralInversion"].Value; }
    set{ m_Variables["spectralInversion"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool[] StateCodeWordBitV
  {
    get{ return (bool[])m_Variables["stateCodeWordBitV"].Value; }
    set{ m_Variables["stateCodeWordBitV"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int StateCodeWordBitVCwl
  {
    get{ return (int)m_Variables["stateCodeWordBitVCwl"].Value; }
    set{ m_Variables["stateCodeWordBitVCwl"].Value = value; }
  }

  /// <summary>
  /// Downlink trigger in both the composite and demod-symbol checks.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public bool SuppressSCHFlag
  {
    get{ return (bool)m_Variables["suppressSCHFlag"].Value; }
    set{ m_Variables["suppressSCHFlag"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int SymbolBasedSyncCodeIndex
  {
    get{ return (int)m_Variables["symbolBasedSyncCodeIndex"].Value; }
    set{ m_Variables["symbolBasedSyncCodeIndex"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int SymbolBasedSyncCodeLevel
  {
    get{ return (int)m_Variables["symbolBasedSyncCodeLevel"].Value; }
    set{ m_Variables["symbolBasedSyncCodeLevel"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int SyncModeSelectionDownlink
  {
    get{ return (int)m_Variables["syncModeSelectionDownlink"].Value; }
    set{ m_Variables["syncModeSelectionDownlink"].Value = value; }
  }

  /// <summary>
  /// IsPrachMessageSync treats the value 2 on "WCDMAUplink" as its case. SetValuesForLongMode then
  /// keeps the detected preamble signature instead of -999.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int SyncModeSelectionUplink
  {
    get{ return (int)m_Variables["syncModeSelectionUplink"].Value; }
    set{ m_Variables["syncModeSelectionUplink"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public string SyncSlotFormat
  {
    get{ return (string)m_Variables["syncSlotFormat"].Value; }
    set{ m_Variables["syncSlotFormat"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool SyncWithInvertedSCH
  {
    get{ return (bool)m_Variables["syncWithInvertedSCH"].Value; }
    set{ m_Variables["syncWithInvertedSCH"].Value = value; }
  }

  /// <summary>
  /// The mode and the user entry value are compared in both the channel-analysis and demod-symbol
  /// checks.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int TDPCHDetectionMode
  {
    get{ return (int)m_Variables["tDPCHDetectionMode"].Value; }
    set{ m_Variables["tDPCHDetectionMode"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int TDPCHUserEntryValue
  {
    get{ return (int)m_Variables["tDPCHUserEntryValue"].Value; }
    set{ m_Variables["tDPCHUserEntryValue"].Value = value; }
  }

  /// <summary>
  /// Drives the whole run. It sets acquisition time as (slots + 4) slot periods, the minimum sample
  /// count as (slots + 1) slots, and the long-mode switch above 45. It is also transferred to the
  /// handler.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int TotalNumSlots
  {
    get{ return (int)m_Variables["totalNumSlots"].Value; }
    set{ m_Variables["totalNumSlots"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public int TxDiversityMode
  {
    get{ return (int)m_Variables["txDiversityMode"].Value; }
    set{ m_Variables["txDiversityMode"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool UseClientCodeWords
  {
    get{ return (bool)m_Variables["useClientCodeWords"].Value; }
    set{ m_Variables["useClientCodeWords"].Value = value; }
  }

  [Category("CdpWcdma Parameters") ]
  public bool UseMultiChannelEstimator
  {
    get{ return (bool)m_Variables["useMultiChannelEstimator"].Value; }
    set{ m_Variables["useMultiChannelEstimator"].Value = value; }
  }

  /// <summary>
  /// Downlink-only composite trigger. It is not checked in through-capture mode.
  /// </summary>
  [Category("CdpWcdma Parameters") ]
  public int SyncConfig
  {
    get{ return (int)m_Variables["syncConfig"].Value; }
    set{ m_Variables["syncConfig"].Value = value; }
  }

  /// <summary>
  /// Downlink-only composite trigger, like syncConfig and the SCCPCH code index and level below.
  /// </summary>
  [Category("WCDMA Demod Handler Parameters") ]
  public bool FineTimingFlag
  {
    get{ return (bool)m_Variables["fineTimingFlag"].Value; }
    set{ m_Variables["fineTimingFlag"].Value = value; }
  }

  [Category("WCDMA Demod Handle Parameters") ]
  public int SCCPCHCodeIndex
  {
    get{ return (int)m_Variables["SCCPCHCodeIndex"].Value; }
    set{ m_Variables["SCCPCHCodeIndex"].Value = value; }
  }

  [Category("WCDMA Demod Handle Parameters") ]
  public int SCCPCHCodeLevel
  {
    get{ return (int)m_Variables["SCCPCHCodeLevel"].Value; }
    set{ m_Variables["SCCPCHCodeLevel"].Value = value; }
  }

  /// <summary>
  /// Passed with MirrorSpectrumOn to WcdmaDemodCommon.SetupEqualizer in SetupTask. Neither value is
  /// kept in m_LastExecutedParameters.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public bool EqualizerOn
  {
      get { return (bool)m_Variables["EqualizerOn"].Value; }
      set { m_Variables["EqualizerOn"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public bool MirrorSpectrumOn
  {
      get { return (bool)m_Variables["MirrorSpectrumOn"].Value; }
      set { m_Variables["MirrorSpectrumOn"].Value = value; }
  }

  /// <summary>
  /// Composite, MeasType, CompositeOffCodeLevel and DemodBitsPackMode are compared only by
  /// IsParameterChangedForCalcResults. A change to them alone recalculates results without
  /// re-running the handler.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public bool Composite
  {
      get { return (bool)m_Variables["Composite"].Value; }
      set { m_Variables["Composite"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public WcdmaDemodCommon.MeasResultsType MeasType
  {
      get { return (WcdmaDemodCommon.MeasResultsType)m_Variables["MeasType"].Value; }
      set { m_Variables["MeasType"].Value = value; }
  }

  /// <summary>
  /// The base code levels are kept in both tables but are neither transferred nor compared here.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int BaseCodeLevelDownlink
  {
      get { return (int)m_Variables["BaseCodeLevelDownlink"].Value; }
      set { m_Variables["BaseCodeLevelDownlink"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public int BaseCodeLevelUplink
  {
      get { return (int)m_Variables["BaseCodeLevelUplink"].Value; }
      set { m_Variables["BaseCodeLevelUplink"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public int CompositeOffCodeLevel
  {
      get { return (int)m_Variables["CompositeOffCodeLevel"].Value; }
      set { m_Variables["CompositeOffCodeLevel"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public WcdmaDemodCommon.DemodBitsPackModeType DemodBitsPackMode
  {
      get { return (WcdmaDemodCommon.DemodBitsPackModeType)m_Variables["DemodBitsPackMode"].Value; }
      set { m_Variables["DemodBitsPackMode"].Value = value; }
  }

  /// <summary>
  /// The downlink calc-results check compares PichCodeIndex, MichCodeIndex and MichCodeEnable. The
  /// uplink check compares UplinkDpchConfig instead.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public int PichCodeIndex
  {
      get { return (int)m_Variables["PichCodeIndex"].Value; }
      set { m_Variables["PichCodeIndex"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public WcdmaDemodCommon.UplinkDpchConfigType UplinkDpchConfig
  {
      get { return (WcdmaDemodCommon.UplinkDpchConfigType)m_Variables["UplinkDpchConfig"].Value; }
      set { m_Variables["UplinkDpchConfig"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public bool MichCodeEnable
  {
      get { return (bool)m_Variables["MichCodeEnable"].Value; }
      set { m_Variables["MichCodeEnable"].Value = value; }
  }

  [Category("CdpWcdma Parameters")]
  public int MichCodeIndex
  {
      get { return (int)m_Variables["MichCodeIndex"].Value; }
      set { m_Variables["MichCodeIndex"].Value = value; }
  }

  /// <summary>
  /// Registered in both tables but not transferred or compared by this class.
  /// </summary>
  [Category("CdpWcdma Parameters")]
  public bool HsupaChannelDecodeRequired
  {
      get { return (bool)m_Variables["HsupaChannelDecodeRequired"].Value; }
      set { m_Variables["HsupaChannelDecodeRequired"].Value = value; }
  }

  // Results
  [Category("CdpWcdma Results")]
  public float[] ActiveChannelListV
  {
    // The result keys from activeChannelListV through unnormalizedSSCHPowerInDBm are passed, name
    // for name, to Utilities.CoupleVariables in ConstructRelations.
    // ResetBebopTracesAndScalarResults sets them back to placeholders. These properties only read
    // them.
    get { return (float[])m_Variables["activeChannelListV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float[] ActiveChannelTauV
  {
    get { return (float[])m_Variables["activeChannelTauV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float[] ActiveChannelThetaV
  {
    get { return (float[])m_Variables["activeChannelThetaV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public bool BurstedChannelFlag
  {
    get { return (bool)m_Variables["burstedChannelFlag"].Value; }
  }

  [Category("CdpWcdma Results")]
  public bool BurstedChannelFlagI
  {
    get { return (bool)m_Variables["burstedChannelFlagI"].Value; }
  }

  [Category("CdpWcdma Results")]
  public bool BurstedChannelFlagQ
  {
    get { return (bool)m_Variables["burstedChannelFlagQ"].Value; }
  }

  [Category("CdpWcdma Results")]
  public bool[] ChannelAnalysisDemodulatedSymbolBV
  {
    get { return (bool[])m_Variables["channelAnalysisDemodulatedSymbolBV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int ChannelAnalysisDemodulatedSymbolBVCwl
  {
    get { return (int)m_Variables["channelAnalysisDemodulatedSymbolBVCwl"].Value; }
  }

  /// <summary>
  /// Vector results typed as ArraySegmentEx&lt;float&gt; cast whatever object the key holds. After
  /// ResetBebopTracesAndScalarResults, that object is initArraySegF. At construction, some of these
  /// keys hold null or a float[] instead.
  /// </summary>
  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV
  {
    get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV
  {
    get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public WcdmaDemodCommon.NextBopModFormatType ChannelAnalysisModFormat
  {
    get { return (WcdmaDemodCommon.NextBopModFormatType)m_Variables["channelAnalysisModFormat"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> DescrambledChipV
  {
    get { return (ArraySegmentEx<float>)m_Variables["descrambledChipV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int DetectedPreambleSignature
  {
    get { return (int)m_Variables["detectedPreambleSignature"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int DownlinkPrimaryScramblingCodeNoDetected
  {
    get { return (int)m_Variables["3gppDownlinkPrimaryScramblingCodeNoDetected"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int FirstPcgIndex
  {
    get { return (int)m_Variables["firstPcgIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> GlobalDecisionPointV
  {
    get { return (ArraySegmentEx<float>)m_Variables["globalDecisionPointV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int GlobalEVMPointsPerDecision
  {
    get { return (int)m_Variables["globalEVMPointsPerDecision"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> GlobalEVMV
  {
    get { return (ArraySegmentEx<float>)m_Variables["globalEVMV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> GlobalErrorV
  {
    get { return (ArraySegmentEx<float>)m_Variables["globalErrorV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalGainImbalance
  {
    get { return (double)m_Variables["globalGainImbalance"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalIQOffset
  {
    get { return (double)m_Variables["globalIQOffset"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> GlobalMagnitudeErrorV
  {
    get { return (ArraySegmentEx<float>)m_Variables["globalMagnitudeErrorV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalPeakEVM
  {
    get { return (double)m_Variables["globalPeakEVM"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int GlobalPeakEVMIndex
  {
    get { return (int)m_Variables["globalPeakEVMIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int GlobalPeakMagErrorIndex
  {
    get { return (int)m_Variables["globalPeakMagErrorIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalPeakMagnitudeError
  {
    get { return (double)m_Variables["globalPeakMagnitudeError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalPeakPhaseError
  {
    get { return (double)m_Variables["globalPeakPhaseError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int GlobalPeakPhaseErrorIndex
  {
    get { return (int)m_Variables["globalPeakPhaseErrorIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> GlobalPhaseErrorV
  {
    get { return (ArraySegmentEx<float>)m_Variables["globalPhaseErrorV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalPhaseOffsetInDegs
  {
    get { return (double)m_Variables["globalPhaseOffsetInDegs"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalQuadratureError
  {
    get { return (double)m_Variables["globalQuadratureError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> GlobalReferenceV
  {
    get { return (ArraySegmentEx<float>)m_Variables["globalReferenceV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalRho
  {
    get { return (double)m_Variables["globalRho"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalRmsEVM
  {
    get { return (double)m_Variables["globalRmsEVM"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalRmsFrequencyError
  {
    get { return (double)m_Variables["globalRmsFrequencyError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalRmsMagnitudeError
  {
    get { return (double)m_Variables["globalRmsMagnitudeError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double GlobalRmsPhaseError
  {
    get { return (double)m_Variables["globalRmsPhaseError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float[] ModFormatListV
  {
    get { return (float[])m_Variables["modFormatListV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> NormalizedCDEV
  {
    get { return (ArraySegmentEx<float>)m_Variables["normalizedCDEV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> NormalizedCDPV
  {
    get { return (ArraySegmentEx<float>)m_Variables["normalizedCDPV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float NormalizedPSCHPowerInDB
  {
    get { return (float)m_Variables["normalizedPSCHPowerInDB"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float NormalizedSSCHPowerInDB
  {
    get { return (float)m_Variables["normalizedSSCHPowerInDB"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int NumActiveChannels
  {
    get { return (int)m_Variables["numActiveChannels"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int PeakActiveCdeCodeIndex
  {
    get { return (int)m_Variables["peakActiveCdeCodeIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int PeakActiveCdeCodeLevel
  {
    get { return (int)m_Variables["peakActiveCdeCodeLevel"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int PeakActiveCdeIQPart
  {
    get { return (int)m_Variables["peakActiveCdeIQPart"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float PeakActiveCdeValue
  {
    get { return (float)m_Variables["peakActiveCdeValue"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int PeakCdeCodeIndex
  {
    get { return (int)m_Variables["peakCdeCodeIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int PeakCdeCodeLevel
  {
    get { return (int)m_Variables["peakCdeCodeLevel"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int PeakCdeIQPart
  {
    get { return (int)m_Variables["peakCdeIQPart"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float PeakCdeValue
  {
    get { return (float)m_Variables["peakCdeValue"].Value; }
  }

  [Category("CdpWcdma Results")]
  public bool PschIsInverted
  {
    get { return (bool)m_Variables["pschIsInverted"].Value; }
  }

  [Category("CdpWcdma Results")]
  public bool SschIsInverted
  {
    get { return (bool)m_Variables["sschIsInverted"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int SyncSlotFormatUsed
  {
    get { return (int)m_Variables["syncSlotFormatUsed"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolDecisionPointV
  {
    get { return (ArraySegmentEx<float>)m_Variables["symbolDecisionPointV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolEVMV
  {
    get { return (ArraySegmentEx<float>)m_Variables["symbolEVMV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolErrorV
  {
    get { return (ArraySegmentEx<float>)m_Variables["symbolErrorV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolMagnitudeErrorV
  {
    get { return (ArraySegmentEx<float>)m_Variables["symbolMagnitudeErrorV"].Value; }
  }

  /// <summary>
  /// Symbol-level scalars that SetValuesForLongMode copies into the Sr results when TotalNumSlots
  /// exceeds 45.
  /// </summary>
  [Category("CdpWcdma Results")]
  public double SymbolPeakEVM
  {
    get { return (double)m_Variables["symbolPeakEVM"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int SymbolPeakEVMIndex
  {
    get { return (int)m_Variables["symbolPeakEVMIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int SymbolPeakMagErrorIndex
  {
    get { return (int)m_Variables["symbolPeakMagErrorIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolPeakMagnitudeError
  {
    get { return (double)m_Variables["symbolPeakMagnitudeError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolPeakPhaseError
  {
    get { return (double)m_Variables["symbolPeakPhaseError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int SymbolPeakPhaseErrorIndex
  {
    get { return (int)m_Variables["symbolPeakPhaseErrorIndex"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolPhaseErrorV
  {
    get { return (ArraySegmentEx<float>)m_Variables["symbolPhaseErrorV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public bool[] SymbolPowerOnOffBV
  {
    get { return (bool[])m_Variables["symbolPowerOnOffBV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int SymbolPowerOnOffBVCwl
  {
    get { return (int)m_Variables["symbolPowerOnOffBVCwl"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolReferenceV
  {
    get { return (ArraySegmentEx<float>)m_Variables["symbolReferenceV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolRho
  {
    get { return (double)m_Variables["symbolRho"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolRmsEVM
  {
    get { return (double)m_Variables["symbolRmsEVM"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolRmsMagnitudeError
  {
    get { return (double)m_Variables["symbolRmsMagnitudeError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolRmsPhaseError
  {
    get { return (double)m_Variables["symbolRmsPhaseError"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SyncFrequencyErrorInHz
  {
    get { return (double)m_Variables["syncFrequencyErrorInHz"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double TDPCHConfidenceLevelInPercent
  {
    get { return (double)m_Variables["tDPCHConfidenceLevelInPercent"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int TDPCHNumPilotBits
  {
    get { return (int)m_Variables["tDPCHNumPilotBits"].Value; }
  }

  [Category("CdpWcdma Results")]
  public string TDPCHStatus
  {
    get { return (string)m_Variables["tDPCHStatus"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int TDPCHValue
  {
    get { return (int)m_Variables["tDPCHValue"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double TimeOffset
  {
    get { return (double)m_Variables["timeOffset"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float TotalPowerFullLengthInDBm
  {
    get { return (float)m_Variables["totalPowerFullLengthInDBm"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float TotalPowerInThisSlotInDBm
  {
    get { return (float)m_Variables["totalPowerInThisSlotInDBm"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> UnnormalizedCDEV
  {
    get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDEV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> UnnormalizedCDPV
  {
    get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDPV"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float UnnormalizedPSCHPowerInDBm
  {
    get { return (float)m_Variables["unnormalizedPSCHPowerInDBm"].Value; }
  }

  [Category("CdpWcdma Results")]
  public float UnnormalizedSSCHPowerInDBm
  {
    get { return (float)m_Variables["unnormalizedSSCHPowerInDBm"].Value; }
  }

  /// <summary>
  /// Filled by OnBebopDone from the handler after each completed demodulation. The default values
  /// set in ConstructVariables stay until the first completion.
  /// </summary>
  [Category("WCDMA Demod Handler Errors And Warnings")]
  public int[] ErrorCompositeAnalysisInSlot
  {
    get{ return (int[])m_Variables["ErrorCompositeAnalysisInSlot"].Value; }
  }

  [Category("WCDMA Demod Handler Errors And Warnings")]
  public int ErrorChannelAnalysis
  {
    get{ return (int)m_Variables["ErrorChannelAnalysis"].Value; }
  }

  [Category("WCDMA Demod Handler Errors And Warnings")]
  public int ErrorCaptureThroughAnalysis
  {
    get{ return (int)m_Variables["ErrorCaptureThroughAnalysis"].Value; }
  }

  [Category("WCDMA Demod Handler Errors And Warnings")]
  public bool IsPassOnPostProcess
  {
    // PostProcessData sets this to false when the consistency gate fails. It sets it to true only
    // after a non-aborted post-process finishes and the baseline has been updated.
    get{ return (bool)m_Variables["IsPassOnPostProcess"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> IqRawDataVr
  {
    // Holds two floats per acquisition point. It is filled from the acquisition handler or from
    // CaptureBuffer and then handed to the handler as its Data.
    get { return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double[] CodeDomainPowerVr
  {
    // Double-array traces start as a shared one-element array and are reset to one holding -999.
    // In long mode they point at INVALID_TRACE_DOUBLE.
    get { return (double[])m_Variables["CodeDomainPowerVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double[] CodeDomainErrorVr
  {
    get { return (double[])m_Variables["CodeDomainErrorVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double[] SymbolRateVr
  {
    get { return (double[])m_Variables["SymbolRateVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double[] SymbolWidthVr
  {
    get { return (double[])m_Variables["SymbolWidthVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double[] ActiveStateVr
  {
    get { return (double[])m_Variables["ActiveStateVr"].Value; }
  }

  /// <summary>
  /// These segment traces are the field instances allocated in OnAllocateArraySegments. Resets and
  /// long mode resize them in place rather than replacing them.
  /// </summary>
  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolEvmVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["SymbolEvmVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolMagErrorVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["SymbolMagErrorVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolPhaseErrorVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["SymbolPhaseErrorVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> CorrectedIqVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["CorrectedIqVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> CorrectedIqDispVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["CorrectedIqDispVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolPowerVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["SymbolPowerVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> SymbolPowerDispVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["SymbolPowerDispVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> ChipPowerVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["ChipPowerVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> DemodBitsAllVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["DemodBitsAllVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> DemodBitsVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["DemodBitsVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> DemodBitsIorQVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["DemodBitsIorQVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public ArraySegmentEx<float> DemodBitsPackedVr
  {
    get { return (ArraySegmentEx<float>)m_Variables["DemodBitsPackedVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double[] ModSchemeSlotVr
  {
    get { return (double[])m_Variables["ModSchemeSlotVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int[] SlotHarqCqiVr
  {
    get { return (int[])m_Variables["SlotHarqCqiVr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int ActualAcquisitionPointsSr
  {
    // Written by ExecutePostAcqProcess or RunBebopEngineForCaptureBuffer.
    // IsNotConsistentForPostProcess reads it to decide whether captured data can be reprocessed.
    get { return (int)m_Variables["ActualAcquisitionPointsSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SampleRateSr
  {
    // This is -999 until a capture stores the real rate. The consistency gate requires it to be
    // positive, so post-processing is refused right after a reset.
    get { return (double)m_Variables["SampleRateSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double IFBWSr
  {
    get { return (double)m_Variables["IFBWSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolEvmRmsSr
  {
    get { return (double)m_Variables["SymbolEvmRmsSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolEvmPeakSr
  {
    // Reads the key "SymboEvmPeakSr", spelled as registered in ConstructVariables and written in
    // SetValuesForLongMode. All three spellings must stay identical.
    get { return (double)m_Variables["SymboEvmPeakSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolMagErrorSr
  {
    get { return (double)m_Variables["SymbolMagErrorSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SymbolPhaseErrorSr
  {
    get { return (double)m_Variables["SymbolPhaseErrorSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double TotalPowerByChipSr
  {
    get { return (double)m_Variables["TotalPowerByChipSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double AvgChanPowerSr
  {
    get { return (double)m_Variables["AvgChanPowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int TDpchSr
  {
    // The backing key is "tDPCHSr", with different casing from the property name.
    get { return (int)m_Variables["tDPCHSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int THsDpcchSr
  {
    get { return (int)m_Variables["THsDpcchSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double TotalPowerByCdpSr
  {
    get { return (double)m_Variables["TotalPowerByCdpSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double TotalActivePowerSr
  {
    get { return (double)m_Variables["TotalActivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double PilotPowerSr
  {
    get { return (double)m_Variables["PilotPowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double MaxActivePowerSr
  {
    get { return (double)m_Variables["MaxActivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double AvgActivePowerSr
  {
    get { return (double)m_Variables["AvgActivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double MaxInactivePowerSr
  {
    get { return (double)m_Variables["MaxInactivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double AvgInactivePowerSr
  {
    get { return (double)m_Variables["AvgInactivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int NumOfActiveChannelsSr
  {
    get { return (int)m_Variables["NumOfActiveChannelsSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double PSchPowerSr
  {
    get { return (double)m_Variables["PSchPowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double SSchPowerSr
  {
    get { return (double)m_Variables["SSchPowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpcchPowerSr
  {
    get { return (double)m_Variables["DpcchPowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpcchBetaMeasuredSr
  {
    get { return (double)m_Variables["DpcchBetaMeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpcchBetaNominalSr
  {
    get { return (double)m_Variables["DpcchBetaNominalSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpdchBetaNominalSr
  {
    get { return (double)m_Variables["DpdchBetaNominalSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpdchBeta1MeasuredSr
  {
    get { return (double)m_Variables["DpdchBeta1MeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpdchBeta2MeasuredSr
  {
    get { return (double)m_Variables["DpdchBeta2MeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpdchBeta3MeasuredSr
  {
    get { return (double)m_Variables["DpdchBeta3MeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpdchBeta4MeasuredSr
  {
    get { return (double)m_Variables["DpdchBeta4MeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpdchBeta5MeasuredSr
  {
    get { return (double)m_Variables["DpdchBeta5MeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double DpdchBeta6MeasuredSr
  {
    get { return (double)m_Variables["DpdchBeta6MeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double IChanAvgActivePowerSr
  {
    get { return (double)m_Variables["IChanAvgActivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double QChanAvgActivePowerSr
  {
    get { return (double)m_Variables["QChanAvgActivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double IChanMaxActivePowerSr
  {
    get { return (double)m_Variables["IChanMaxActivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double QChanMaxActivePowerSr
  {
    get { return (double)m_Variables["QChanMaxActivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double IChanMaxInactivePowerSr
  {
    get { return (double)m_Variables["IChanMaxInactivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double QChanMaxInactivePowerSr
  {
    get { return (double)m_Variables["QChanMaxInactivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double IChanAvgInactivePowerSr
  {
    get { return (double)m_Variables["IChanAvgInactivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double QChanAvgInactivePowerSr
  {
    get { return (double)m_Variables["QChanAvgInactivePowerSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double HsDpcchBetaNominalSr
  {
    get { return (double)m_Variables["HsDpcchBetaNominalSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double HsDpcchBetaMeasuredSr
  {
    get { return (double)m_Variables["HsDpcchBetaMeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public WcdmaDemodCommon.DemodModSchemeType ModSchemeSr
  {
    // Reset to QPSK, not to a -999 marker, because the value is an enum.
    get { return (WcdmaDemodCommon.DemodModSchemeType)m_Variables["ModSchemeSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int FirstSlotNumSr
  {
    get { return (int)m_Variables["FirstSlotNumSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int FirstSlotNumChSr
  {
    get { return (int)m_Variables["FirstSlotNumChSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double ChannelCdeSr
  {
    get { return (double)m_Variables["ChannelCdeSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public WcdmaCodeSearch.WcdmaChannelType ChannelTypeSr
  {
    get { return (WcdmaCodeSearch.WcdmaChannelType)m_Variables["ChannelTypeSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int NumPilotBitsSr
  {
    get { return (int)m_Variables["NumPilotBitsSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int PreambleSignatureSr
  {
    get { return (int)m_Variables["PreambleSignatureSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int DpcchSlotFormatSr
  {
    get { return (int)m_Variables["DpcchSlotFormatSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double EDpcchBetaNominalSr
  {
    get { return (double)m_Variables["EDpcchBetaNominalSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double EDpcchBetaMeasuredSr
  {
    get { return (double)m_Variables["EDpcchBetaMeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double EDpdchBeta1IMeasuredSr
  {
    get { return (double)m_Variables["EDpdchBeta1IMeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double EDpdchBeta1QMeasuredSr
  {
    get { return (double)m_Variables["EDpdchBeta1QMeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double EDpdchBeta2IMeasuredSr
  {
    get { return (double)m_Variables["EDpdchBeta2IMeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public double EDpdchBeta2QMeasuredSr
  {
    get { return (double)m_Variables["EDpdchBeta2QMeasuredSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int HsDpcchCodeLevelSr
  {
    get { return (int)m_Variables["HsDpcchCodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int HsDpcchCodeNumberSr
  {
    get { return (int)m_Variables["HsDpcchCodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public string HsDpcchCodeIqPhaseSr
  {
    // The default "-" is a string placeholder, since -999 would not fit this type.
    get { return (string)m_Variables["HsDpcchCodeIqPhaseSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int MeasOffsetSlotIndexSr
  {
    get { return (int)m_Variables["MeasOffsetSlotIndexSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch1CodeLevelSr
  {
    get { return (int)m_Variables["Dpdch1CodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch1CodeNumberSr
  {
    get { return (int)m_Variables["Dpdch1CodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch2CodeLevelSr
  {
    get { return (int)m_Variables["Dpdch2CodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch2CodeNumberSr
  {
    get { return (int)m_Variables["Dpdch2CodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch3CodeLevelSr
  {
    get { return (int)m_Variables["Dpdch3CodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch3CodeNumberSr
  {
    get { return (int)m_Variables["Dpdch3CodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch4CodeLevelSr
  {
    get { return (int)m_Variables["Dpdch4CodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch4CodeNumberSr
  {
    get { return (int)m_Variables["Dpdch4CodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch5CodeLevelSr
  {
    get { return (int)m_Variables["Dpdch5CodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch5CodeNumberSr
  {
    get { return (int)m_Variables["Dpdch5CodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch6CodeLevelSr
  {
    get { return (int)m_Variables["Dpdch6CodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int Dpdch6CodeNumberSr
  {
    get { return (int)m_Variables["Dpdch6CodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch1ICodeLevelSr
  {
    get { return (int)m_Variables["EDpdch1ICodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch1ICodeNumberSr
  {
    get { return (int)m_Variables["EDpdch1ICodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch1QCodeLevelSr
  {
    get { return (int)m_Variables["EDpdch1QCodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch1QCodeNumberSr
  {
    get { return (int)m_Variables["EDpdch1QCodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch2ICodeLevelSr
  {
    get { return (int)m_Variables["EDpdch2ICodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch2ICodeNumberSr
  {
    get { return (int)m_Variables["EDpdch2ICodeNumberSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch2QCodeLevelSr
  {
    get { return (int)m_Variables["EDpdch2QCodeLevelSr"].Value; }
  }

  [Category("CdpWcdma Results")]
  public int EDpdch2QCodeNumberSr
  {
    get { return (int)m_Variables["EDpdch2QCodeNumberSr"].Value; }
  }
  // I/O Settings
  #region I/O Settings

  // Data Source, Average Input, Capture Length, Slot Offset Type, and Slot Offset are supported on parent interface
  [Category("CdpWcdma Input/Output")]
  public Agilent.SA.MAC.CaptureBufferEnums.DataSourceType DataSource
  {
    // Inputs makes ExecuteTask acquire from hardware. Any other source makes it read CaptureBuffer
    // through RunBebopEngineForCaptureBuffer.
    get{return (Agilent.SA.MAC.CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value;}
    set{m_Variables["DataSource"].Value = value;}
  }

  // Updated IQ acquisition table
  [Category("CdpWcdma Input/Output")]
  public Hashtable IQAcquisitionTable
  {
    get
    {
      // Each read refreshes the stored value from the acquisition handler's variables, so callers
      // always see the handler's current table rather than the empty table registered at
      // construction.
      m_Variables["IQAcquisitionTable"].Value = ((Variables)m_IQAcqHandler.Variables).Table;
      return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
    }
  }

  [Category("CdpWcdma Input/Output")]
  public SingleArray CaptureBuffer
  {
    // Not stored in m_Variables. It must hold at least twice the computed acquisition points in
    // floats, or the run produces a single -999 sample and raises Completed without demodulating.
    get;
    set;
  }
  #endregion


  // Bebop Server
  #region Bebop Server
  [Category("CdpWcdma BebopServer")]
  public IBebopServer BebopServer
  {
    get
    {
      // Read only when the handler is constructed, in Initialize or ChangeDeviceType. Setting it
      // after the handler exists does not reach that handler.
      return (IBebopServer)m_Variables["BebopServer"].Value;
    }
    set
    {
    m_Variables["BebopServer"].Value = value;
    }
  }
  #endregion
  #region CdpWcdma Contruction, Destruction, etc.
  //
  // Construction, Destruction, Clone
  //

private readonly object    m_lock = new object();
/// <summary>
/// Snapshot of the parameters used by the last successful run. ProcessData and PostProcessData
/// refresh it with CopyVariables, and every IsParameterChanged method compares m_Variables against
/// it. Cleared by ReleaseResources and rebuilt by PrepareResources.
/// </summary>
private Variables          m_LastExecutedParameters = new Variables();
/// <summary>
/// This table and m_BebopTracesSlot, beyond its construction, are not read by the methods in this
/// class.
/// </summary>
private Variables          m_PostProcessType = new Variables();
private Variables          m_BebopTracesSlot = new Variables();
/// <summary>
/// Environment table handed to every WcdmaCalcResults call. It is created on CONSTRUCTION
/// initialisation, prepared and released with the Enabled state, and given array segments in
/// OnAllocateArraySegments.
/// </summary>
private Hashtable          m_calcEnvironment = new Hashtable();
/// <summary>
/// Empty table used as the initial IQAcquisitionTable value and as StatusBits on capture-buffer
/// runs.
/// </summary>
private Hashtable          m_emptyTable = new Hashtable();
/// <summary>
/// Result segments registered once in m_Variables and reused for every run. They get their capacity
/// in OnAllocateArraySegments, and their length changes only through Resize.
/// </summary>
private ArraySegmentEx<float>      m_iqRawDataVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_symbolEvmVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_symbolMagErrorVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_symbolPhaseErrorVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_correctedIqVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_correctedIqDispVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_symbolPowerVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_symbolPowerDispVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_chipPowerVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_demodBitsAllVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_demodBitsVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_demodBitsIorQVr = new ArraySegmentEx<float>();
private ArraySegmentEx<float>      m_demodBitsPackedVr = new ArraySegmentEx<float>();

/// <summary>
/// Sets the downlink radio link, then builds the last-executed baseline and the per-slot tables.
/// The handler itself is not created until Initialize.
/// </summary>
public CdpWcdma()
{
    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CdpWcdma", "CdpWcdma");
  m_radioLink = "WCDMADownlink";

  ConstructLastExecutedParameterVariables();
  ConstructSlottedTraces();
  // Constructed with the same array-manager observer the class uses, so that its segments are
  // allocated in OnAllocateArraySegments.
  m_lteFreqChResponseConverter = new LteFreqChResponseConverter(this.ArrayManagerObserver);
}

/// <summary>
/// Registers every parameter and result key with its default after the base keys. Any key a
/// property, reset or IsParameterChanged method reads must be added here first, or lookups of that
/// key fail.
/// </summary>
protected override void ConstructVariables()
{
  base.ConstructVariables();
  // These one-element dummies are shared. The same array instance is the initial value of many
  // keys, so writing into one element would show through all of them.
  double[] dummyDoubleArray = new double[ 1 ];
  float[] dummyFloatArray = new float[ 1 ];
  int[] dummyIntArray = new int[ 1 ];
  bool[] dummyBoolArray = new bool[ 1 ];

  m_Variables.Add( "InitializeMode", WcdmaDemodCommon.InitializeModeType.CONSTRUCTION );
  m_Variables.Add( "DemodExecutionMode", WcdmaDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING);
  m_Variables.Add( "DemodFlowMode", WcdmaDemodCommon.DemodFlowModeType.SLOT_BY_SLOT );
  m_Variables.Add( "UpdatedParameterName", "NONE" );
  m_Variables.Add( "ADCAutoRangeMode", PhysicsEnums.ADCAutoRangeMode.None );
  m_Variables.Add( "TestModelId", WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL );
  m_Variables.Add( "ModFormatUserEntryValue", WcdmaDemodCommon.NextBopModFormatType.QPSK );
  m_Variables.Add( "3gppDownlinkPrimaryScramblingCodeNumber", 0 );
  m_Variables.Add( "scramblerAutoDetectionFlag", false );
  m_Variables.Add( "3gppUplinkLongScramblingCodeNumber", 0 );
  m_Variables.Add( "HSDPAConstellationVersion", 0  );
  m_Variables.Add( "IorQBurst", 0  );
  m_Variables.Add( "activeFlagUserEntryV", dummyFloatArray );
  m_Variables.Add( "activeIDMode", WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO );
  m_Variables.Add( "activeIDPowerThresholdInDB", 0.0f );
  m_Variables.Add( "alpha", 0.22f );
  m_Variables.Add( "skipRxFilter", false );
  m_Variables.Add( "analysisMode", WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
  m_Variables.Add( "calculateEVMWithoutHeadAndTail", false );
  m_Variables.Add( "channelAnalysisPhaseOffset", 0f );
  m_Variables.Add( "codeLevelForPkCDE", 8 );
  m_Variables.Add( "codeWordLength", 2 );
  m_Variables.Add( "compensateIQImpairments", false );
  m_Variables.Add( "demodAnalysisCodeIndex", 0 );
  m_Variables.Add( "demodAnalysisCodeLevel", 8 );
  m_Variables.Add( "demodAnalysisIQPart", "IQ_PART" );
  m_Variables.Add( "demodAnalysisPCGInterval", 1 );
  m_Variables.Add( "demodAnalysisPCGOffset", 0 );
  m_Variables.Add( "derivedSpecFlag", false );
  m_Variables.Add( "desiredSlotIndex", 0  );
  m_Variables.Add( "disableFrequencyCompensation", false );
  m_Variables.Add( "disablePhaseCompensation", false );
  m_Variables.Add( "disableSlotBySlotFreqCompen", false );
  m_Variables.Add( "doPreFrequencyEstimationFlag", false );
  m_Variables.Add( "enableDemodOnlyMode", false );
  m_Variables.Add( "enableHSDPAFeatures", true );
  m_Variables.Add( "enableEHSPAFeatures", true );
  m_Variables.Add( "enableMultiChannelTimingCompensation", false );
  m_Variables.Add( "estimateIQImpairments", false );
  m_Variables.Add( "evmIncludingIQOffset", true );
  m_Variables.Add( "iqVectorRatio", 1.0f );
  m_Variables.Add( "leastSignificantBitFirst", false );
  m_Variables.Add( "mAryModemPhaseOffset", 0.0 );
  m_Variables.Add( "maximumCodeLevel", 9 );
  m_Variables.Add( "minimumCodeLevelDownlink", 2 );
  m_Variables.Add( "minimumCodeLevelUplink", 2 );
  m_Variables.Add( "modFormatIDMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO );
  m_Variables.Add( "modFormatUserEntryV", dummyFloatArray );
  m_Variables.Add( "modFormatIDModeChannel", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO );
  m_Variables.Add( "multiCarrierFilter", true );
  m_Variables.Add( "pnOffset", 0 );
  m_Variables.Add( "powerBurst", 0 );
  m_Variables.Add( "HSDPCCHBurst", 0 );
  m_Variables.Add( "preambleSignature", 0 );
  m_Variables.Add( "samplingFrequency", 7.5e+6 );
  m_Variables.Add( "signalChipRate", (float)DEFAULT_CHIP_RATE);
  m_Variables.Add( "spectralInversion", false );
  m_Variables.Add( "stateCodeWordBitV", dummyBoolArray );
  m_Variables.Add( "stateCodeWordBitVCwl", 2 );
  m_Variables.Add( "suppressSCHFlag", true  );
  m_Variables.Add( "symbolBasedSyncCodeIndex", 0 );
  m_Variables.Add( "symbolBasedSyncCodeLevel", 9  );
  m_Variables.Add( "syncModeSelectionDownlink", WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW );
  m_Variables.Add( "syncModeSelectionUplink", WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC );
  m_Variables.Add( "syncSlotFormat", "0" );
  m_Variables.Add( "syncWithInvertedSCH", true );
  m_Variables.Add( "tDPCHDetectionMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO );
  m_Variables.Add( "tDPCHUserEntryValue", 0 );
  m_Variables.Add( "totalNumSlots", DEFAULT_TOTAL_NUM_SLOTS);
  m_Variables.Add( "txDiversityMode", WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED );
  m_Variables.Add( "useClientCodeWords", false );
  m_Variables.Add( "useMultiChannelEstimator", false );
  m_Variables.Add( "syncConfig", 1 );
  m_Variables.Add( "fineTimingFlag", false );
  m_Variables.Add( "SCCPCHCodeIndex", 3);
  m_Variables.Add( "SCCPCHCodeLevel", 8);
  m_Variables.Add( "EqualizerOn", false );
  m_Variables.Add( "MirrorSpectrumOn", false );

  // Result keys start with zero or placeholder values. Keys that the reset methods later fill with
  // segments may start as null or as a float[].
  m_Variables.Add( "activeChannelListV", dummyFloatArray );
  m_Variables.Add( "activeChannelTauV", dummyFloatArray );
  m_Variables.Add( "activeChannelThetaV", dummyFloatArray );
  m_Variables.Add( "burstedChannelFlag", false );
  m_Variables.Add( "burstedChannelFlagI", false );
  m_Variables.Add( "burstedChannelFlagQ", false );
  m_Variables.Add( "channelAnalysisDemodulatedSymbolBV", dummyBoolArray );
  m_Variables.Add( "channelAnalysisDemodulatedSymbolBVCwl", 2 );
  m_Variables.Add( "channelAnalysisDespreadSymbolPowerV", null );
  m_Variables.Add( "channelAnalysisDespreadSymbolV", dummyFloatArray );
  m_Variables.Add( "channelAnalysisModFormat", WcdmaDemodCommon.NextBopModFormatType.QPSK );
  m_Variables.Add( "descrambledChipV", null );
  m_Variables.Add( "detectedPreambleSignature", 0 );
  m_Variables.Add( "3gppDownlinkPrimaryScramblingCodeNoDetected", 0 );
  m_Variables.Add( "firstPcgIndex", 0 );
  m_Variables.Add( "globalDecisionPointV", dummyFloatArray );
  m_Variables.Add( "globalEVMPointsPerDecision", 1 );
  m_Variables.Add( "globalEVMV", dummyFloatArray );
  m_Variables.Add( "globalErrorV", dummyFloatArray );
  m_Variables.Add( "globalGainImbalance", 0.0 );
  m_Variables.Add( "globalIQOffset", 0.0 );
  m_Variables.Add( "globalMagnitudeErrorV", dummyFloatArray );
  m_Variables.Add( "globalPeakEVM", 0.0 );
  m_Variables.Add( "globalPeakEVMIndex", 0 );
  m_Variables.Add( "globalPeakMagErrorIndex", 0 );
  m_Variables.Add( "globalPeakMagnitudeError", 0.0 );
  m_Variables.Add( "globalPeakPhaseError", 0.0 );
  m_Variables.Add( "globalPeakPhaseErrorIndex", 0 );
  m_Variables.Add( "globalPhaseErrorV", dummyFloatArray );
  m_Variables.Add( "globalPhaseOffsetInDegs", 0.0 );
  m_Variables.Add( "globalQuadratureError", 0.0 );
  m_Variables.Add( "globalReferenceV", dummyFloatArray );
  m_Variables.Add( "globalRho", 0.0f );
  m_Variables.Add( "globalRmsEVM", 0.0f );
  m_Variables.Add( "globalRmsFrequencyError", 0.0 );
  m_Variables.Add( "globalRmsMagnitudeError", 0.0 );
  m_Variables.Add( "globalRmsPhaseError", 0.0 );
  m_Variables.Add( "modFormatListV", dummyFloatArray );
  m_Variables.Add( "normalizedCDEV", dummyFloatArray );
  m_Variables.Add( "normalizedCDPV", dummyFloatArray );
  m_Variables.Add( "normalizedPSCHPowerInDB", 0.0f );
  m_Variables.Add( "normalizedSSCHPowerInDB", 0.0f );
  m_Variables.Add( "numActiveChannels", 0 );
  m_Variables.Add( "peakActiveCdeCodeIndex", 0 );
  m_Variables.Add( "peakActiveCdeCodeLevel", 0 );
  m_Variables.Add( "peakActiveCdeIQPart", WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART );
  m_Variables.Add( "peakActiveCdeValue", 0.0f );
  m_Variables.Add( "peakCdeCodeIndex", 0 );
  m_Variables.Add( "peakCdeCodeLevel", 0 );
  m_Variables.Add( "peakCdeIQPart", WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART );
  m_Variables.Add( "peakCdeValue", 0.0f );
  m_Variables.Add( "pschIsInverted", true );
  m_Variables.Add( "sschIsInverted", true );
  m_Variables.Add( "syncSlotFormatUsed", 0 );
  m_Variables.Add( "symbolDecisionPointV", dummyFloatArray );
  m_Variables.Add( "symbolEVMV", null );
  m_Variables.Add( "symbolErrorV", null );
  m_Variables.Add( "symbolMagnitudeErrorV", null );
  m_Variables.Add( "symbolPeakEVM", 0.0 );
  m_Variables.Add( "symbolPeakEVMIndex", 0 );
  m_Variables.Add( "symbolPeakMagErrorIndex", 0 );
  m_Variables.Add( "symbolPeakMagnitudeError", 0.0 );
  m_Variables.Add( "symbolPeakPhaseError", 0.0 );
  m_Variables.Add( "symbolPeakPhaseErrorIndex", 0 );
  m_Variables.Add( "symbolPhaseErrorV", dummyFloatArray );
  m_Variables.Add( "symbolPowerOnOffBV", dummyBoolArray );
  m_Variables.Add( "symbolPowerOnOffBVCwl", 2 );
  m_Variables.Add( "symbolReferenceV", dummyFloatArray );
  m_Variables.Add( "symbolRho", 0.0 );
  m_Variables.Add( "symbolRmsEVM", 0.0 );
  m_Variables.Add( "symbolRmsMagnitudeError", 0.0 );
  m_Variables.Add( "symbolRmsPhaseError", 0.0 );
  m_Variables.Add( "syncFrequencyErrorInHz", 0.0 );
  m_Variables.Add( "tDPCHConfidenceLevelInPercent", 0.0 );
  m_Variables.Add( "tDPCHNumPilotBits", 0 );
  m_Variables.Add( "tDPCHStatus", "TBD" );
  m_Variables.Add( "tDPCHValue", 0 );
  m_Variables.Add( "timeOffset", 0.0 );
  m_Variables.Add( "totalPowerFullLengthInDBm", 0.0f );
  m_Variables.Add( "totalPowerInThisSlotInDBm", 0.0f );
  m_Variables.Add( "unnormalizedCDEV", dummyFloatArray );
  m_Variables.Add( "unnormalizedCDPV", dummyFloatArray);
  m_Variables.Add( "unnormalizedPSCHPowerInDBm", 0.0f );
  m_Variables.Add( "unnormalizedSSCHPowerInDBm", 0.0f );
  m_Variables.Add( "Composite", true );
  m_Variables.Add( "MeasType", WcdmaDemodCommon.MeasResultsType.RELATIVE );
  m_Variables.Add( "BaseCodeLevelDownlink", 9 );
  m_Variables.Add( "BaseCodeLevelUplink", 8 );
  m_Variables.Add( "CompositeOffCodeLevel", 8 );
  m_Variables.Add( "DemodBitsPackMode", WcdmaDemodCommon.DemodBitsPackModeType.PACK_OFF );
  m_Variables.Add( "PichCodeIndex", 16 );
  m_Variables.Add( "MichCodeEnable", false );
  m_Variables.Add( "MichCodeIndex", 2 );
  m_Variables.Add( "UplinkDpchConfig", WcdmaDemodCommon.UplinkDpchConfigType.UplinkDpchConfig1 );
  m_Variables.Add( "HsupaChannelDecodeRequired", true );

  // The segment keys are registered with the field instances, so readers see the same objects that
  // the reset methods and ExecutePostAcqProcess resize in place.
  m_Variables.Add( "IqRawDataVr", m_iqRawDataVr );
  m_Variables.Add( "CodeDomainPowerVr", dummyDoubleArray );
  m_Variables.Add( "CodeDomainErrorVr", dummyDoubleArray );
  m_Variables.Add( "SymbolRateVr", dummyDoubleArray );
  m_Variables.Add( "SymbolWidthVr", dummyDoubleArray );
  m_Variables.Add( "ActiveStateVr", dummyDoubleArray );
  m_Variables.Add( "SymbolEvmVr", m_symbolEvmVr );
  m_Variables.Add( "SymbolMagErrorVr", m_symbolMagErrorVr );
  m_Variables.Add( "SymbolPhaseErrorVr", m_symbolPhaseErrorVr );
  m_Variables.Add( "CorrectedIqVr", m_correctedIqVr );
  m_Variables.Add( "CorrectedIqDispVr", m_correctedIqDispVr );
  m_Variables.Add( "SymbolPowerVr", m_symbolPowerVr );
  m_Variables.Add( "SymbolPowerDispVr", m_symbolPowerDispVr );
  m_Variables.Add( "ChipPowerVr", m_chipPowerVr );
  m_Variables.Add( "DemodBitsAllVr", m_demodBitsAllVr );
  m_Variables.Add( "DemodBitsVr", m_demodBitsVr );
  m_Variables.Add( "DemodBitsIorQVr", m_demodBitsIorQVr );
  m_Variables.Add( "DemodBitsPackedVr", m_demodBitsPackedVr );
  m_Variables.Add( "ModSchemeSlotVr", dummyDoubleArray );
  m_Variables.Add( "SlotHarqCqiVr", dummyIntArray );

  // Scalar results start at the -999 markers, matching what ResetTracesAndScalarResults writes
  // later.
  m_Variables.Add( "SymbolEvmRmsSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "SymboEvmPeakSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "SymbolMagErrorSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "SymbolPhaseErrorSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "TotalPowerByChipSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "AvgChanPowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "tDPCHSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "THsDpcchSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "TotalPowerByCdpSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "TotalActivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "PilotPowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "MaxActivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "AvgActivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "MaxInactivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "AvgInactivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "NumOfActiveChannelsSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "PSchPowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "SSchPowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpcchPowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpcchBetaNominalSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpcchBetaMeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpdchBetaNominalSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpdchBeta1MeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpdchBeta2MeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpdchBeta3MeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpdchBeta4MeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpdchBeta5MeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "DpdchBeta6MeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "IChanAvgActivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "QChanAvgActivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "IChanMaxActivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "QChanMaxActivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "IChanAvgInactivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "QChanAvgInactivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "IChanMaxInactivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "QChanMaxInactivePowerSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "HsDpcchBetaNominalSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "HsDpcchBetaMeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "ModSchemeSr", WcdmaDemodCommon.DemodModSchemeType.QPSK );
  m_Variables.Add( "FirstSlotNumSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "FirstSlotNumChSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "ChannelCdeSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "PreambleSignatureSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "DpcchSlotFormatSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "EDpcchBetaNominalSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "EDpcchBetaMeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "EDpdchBeta1IMeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "EDpdchBeta1QMeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "EDpdchBeta2IMeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "EDpdchBeta2QMeasuredSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "ActualAcquisitionPointsSr", 0 );
  m_Variables.Add( "SampleRateSr", INVALID_SCALAR_RESULT_DOUBLE );
  m_Variables.Add( "IFBWSr", 0.0 );
  m_Variables.Add( "ChannelTypeSr", WcdmaCodeSearch.WcdmaChannelType.BASE_CPICH );
  m_Variables.Add( "NumPilotBitsSr", 0 );
  m_Variables.Add( "HsDpcchCodeLevelSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "HsDpcchCodeNumberSr", INVALID_SCALAR_RESULT_INT );
  m_Variables.Add( "HsDpcchCodeIqPhaseSr", "-" );
  m_Variables.Add( "MeasOffsetSlotIndexSr", 0 );
  m_Variables.Add( "Dpdch1CodeLevelSr", 0 );
  m_Variables.Add( "Dpdch1CodeNumberSr", 0 );
  m_Variables.Add( "Dpdch2CodeLevelSr", 0 );
  m_Variables.Add( "Dpdch2CodeNumberSr", 0 );
  m_Variables.Add( "Dpdch3CodeLevelSr", 0 );
  m_Variables.Add( "Dpdch3CodeNumberSr", 0 );
  m_Variables.Add( "Dpdch4CodeLevelSr", 0 );
  m_Variables.Add( "Dpdch4CodeNumberSr", 0 );
  m_Variables.Add( "Dpdch5CodeLevelSr", 0 );
  m_Variables.Add( "Dpdch5CodeNumberSr", 0 );
  m_Variables.Add( "Dpdch6CodeLevelSr", 0 );
  m_Variables.Add( "Dpdch6CodeNumberSr", 0 );
  m_Variables.Add( "EDpdch1ICodeLevelSr", 0 );
  m_Variables.Add( "EDpdch1ICodeNumberSr", 0 );
  m_Variables.Add( "EDpdch1QCodeLevelSr", 0 );
  m_Variables.Add( "EDpdch1QCodeNumberSr", 0 );
  m_Variables.Add( "EDpdch2ICodeLevelSr", 0 );
  m_Variables.Add( "EDpdch2ICodeNumberSr", 0 );
  m_Variables.Add( "EDpdch2QCodeLevelSr", 0 );
  m_Variables.Add( "EDpdch2QCodeNumberSr", 0 );
  m_Variables.Add( "ErrorCompositeAnalysisInSlot", dummyIntArray );
  m_Variables.Add( "ErrorChannelAnalysis", 0 );
  m_Variables.Add( "ErrorCaptureThroughAnalysis", 0 );
  m_Variables.Add( "IsPassOnPostProcess", false );

  m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs );
  m_Variables.Add("IQAcquisitionTable", m_emptyTable );
  m_Variables.Add("BebopServer", null);
}

/// <summary>
/// Builds the comparison baseline. CopyVariables iterates this table's keys, so only keys added
/// here are tracked, and each must also exist in m_Variables. Values mirror the ConstructVariables
/// defaults except demodAnalysisIQPart, so a fresh baseline shows no changes on other keys.
/// </summary>
private void ConstructLastExecutedParameterVariables()
{
  // Clear first, because this is also called from PrepareResources on a table that may already
  // hold keys, and re-adding an existing key could conflict.
  m_LastExecutedParameters.Clear();
  double[] dummyDoubleArray = new double[ 1 ];
  float[] dummyFloatArray = new float[ 1 ];
  int[] dummyIntArray = new int[ 1 ];
  bool[] dummyBoolArray = new bool[ 1 ];

  m_LastExecutedParameters.Add( "DemodExecutionMode", WcdmaDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING);
  m_LastExecutedParameters.Add( "DemodFlowMode", WcdmaDemodCommon.DemodFlowModeType.SLOT_BY_SLOT );
  m_LastExecutedParameters.Add( "UpdatedParameterName", "NONE" );
  m_LastExecutedParameters.Add( "TestModelId", WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL );
  m_LastExecutedParameters.Add( "ModFormatUserEntryValue", WcdmaDemodCommon.NextBopModFormatType.QPSK );
  m_LastExecutedParameters.Add( "3gppDownlinkPrimaryScramblingCodeNumber", 0 );
  m_LastExecutedParameters.Add( "3gppUplinkLongScramblingCodeNumber", 0 );
  m_LastExecutedParameters.Add( "HSDPAConstellationVersion", 0  );
  m_LastExecutedParameters.Add( "IorQBurst", 0  );
  m_LastExecutedParameters.Add( "activeFlagUserEntryV", dummyFloatArray );
  m_LastExecutedParameters.Add( "activeIDMode", WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO );
  m_LastExecutedParameters.Add( "activeIDPowerThresholdInDB", 0.0f );
  m_LastExecutedParameters.Add( "alpha", 0.22f );
  m_LastExecutedParameters.Add( "skipRxFilter", false );
  m_LastExecutedParameters.Add( "analysisMode", WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
  m_LastExecutedParameters.Add( "calculateEVMWithoutHeadAndTail", false );
  m_LastExecutedParameters.Add( "channelAnalysisPhaseOffset", 0f );
  m_LastExecutedParameters.Add( "codeLevelForPkCDE", 8 );
  m_LastExecutedParameters.Add( "codeWordLength", 2 );
  m_LastExecutedParameters.Add( "compensateIQImpairments", false );
  m_LastExecutedParameters.Add( "demodAnalysisCodeIndex", 0 );
  m_LastExecutedParameters.Add( "demodAnalysisCodeLevel", 8 );
  m_LastExecutedParameters.Add( "demodAnalysisIQPart", "Q_PART" );
  m_LastExecutedParameters.Add( "demodAnalysisPCGInterval", 1 );
  m_LastExecutedParameters.Add( "demodAnalysisPCGOffset", 0 );
  m_LastExecutedParameters.Add( "derivedSpecFlag", false );
  m_LastExecutedParameters.Add( "desiredSlotIndex", 0  );
  m_LastExecutedParameters.Add( "disableFrequencyCompensation", false );
  m_LastExecutedParameters.Add( "disablePhaseCompensation", false );
  m_LastExecutedParameters.Add( "disableSlotBySlotFreqCompen", false );
  m_LastExecutedParameters.Add( "doPreFrequencyEstimationFlag", false );
  m_LastExecutedParameters.Add( "enableDemodOnlyMode", false );
  m_LastExecutedParameters.Add( "enableHSDPAFeatures", true );
  m_LastExecutedParameters.Add( "enableEHSPAFeatures", true );
  m_LastExecutedParameters.Add( "enableMultiChannelTimingCompensation", false );
  m_LastExecutedParameters.Add( "estimateIQImpairments", false );
  m_LastExecutedParameters.Add( "evmIncludingIQOffset", true );
  m_LastExecutedParameters.Add( "iqVectorRatio", 1.0f );
  m_LastExecutedParameters.Add( "leastSignificantBitFirst", false );
  m_LastExecutedParameters.Add( "mAryModemPhaseOffset", 0.0 );
  m_LastExecutedParameters.Add( "maximumCodeLevel", 9 );
  m_LastExecutedParameters.Add( "minimumCodeLevelDownlink", 2 );
  m_LastExecutedParameters.Add( "minimumCodeLevelUplink", 2 );
  m_LastExecutedParameters.Add( "modFormatIDMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO );
  m_LastExecutedParameters.Add( "modFormatUserEntryV", dummyFloatArray );
  m_LastExecutedParameters.Add( "modFormatIDModeChannel", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO );
  m_LastExecutedParameters.Add( "multiCarrierFilter", true );
  m_LastExecutedParameters.Add( "pnOffset", 0 );
  m_LastExecutedParameters.Add( "powerBurst", 0 );
  m_LastExecutedParameters.Add( "HSDPCCHBurst", 0 );
  m_LastExecutedParameters.Add( "preambleSignature", 0 );
  m_LastExecutedParameters.Add( "samplingFrequency", 7.5e+6 );
  m_LastExecutedParameters.Add( "signalChipRate", (float)DEFAULT_CHIP_RATE);
  m_LastExecutedParameters.Add( "spectralInversion", false );
  m_LastExecutedParameters.Add( "stateCodeWordBitV", dummyBoolArray );
  m_LastExecutedParameters.Add( "stateCodeWordBitVCwl", 2 );
  m_LastExecutedParameters.Add( "suppressSCHFlag", true  );
  m_LastExecutedParameters.Add( "symbolBasedSyncCodeIndex", 0 );
  m_LastExecutedParameters.Add( "symbolBasedSyncCodeLevel", 9  );
  m_LastExecutedParameters.Add( "syncModeSelectionDownlink", WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW );
  m_LastExecutedParameters.Add( "syncModeSelectionUplink", WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC );
  m_LastExecutedParameters.Add( "syncSlotFormat", "0" );
  m_LastExecutedParameters.Add( "syncWithInvertedSCH", true );
  m_LastExecutedParameters.Add( "tDPCHDetectionMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO );
  m_LastExecutedParameters.Add( "tDPCHUserEntryValue", 0 );
  m_LastExecutedParameters.Add( "totalNumSlots", DEFAULT_TOTAL_NUM_SLOTS);
  m_LastExecutedParameters.Add( "txDiversityMode", WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED );
  m_LastExecutedParameters.Add( "useClientCodeWords", false );
  m_LastExecutedParameters.Add( "useMultiChannelEstimator", false );
  m_LastExecutedParameters.Add( "syncConfig", 1 );
  m_LastExecutedParameters.Add( "fineTimingFlag", false );
  m_LastExecutedParameters.Add( "SCCPCHCodeIndex", 3);
  m_LastExecutedParameters.Add( "SCCPCHCodeLevel", 8);

  m_LastExecutedParameters.Add( "Composite", true );
  m_LastExecutedParameters.Add( "MeasType", WcdmaDemodCommon.MeasResultsType.RELATIVE );
  m_LastExecutedParameters.Add( "BaseCodeLevelDownlink", 9 );
  m_LastExecutedParameters.Add( "BaseCodeLevelUplink", 8 );
  m_LastExecutedParameters.Add( "CompositeOffCodeLevel", 8 );
  m_LastExecutedParameters.Add( "DemodBitsPackMode", WcdmaDemodCommon.DemodBitsPackModeType.PACK_OFF );
  m_LastExecutedParameters.Add( "PichCodeIndex", 16 );
  m_LastExecutedParameters.Add( "MichCodeEnable", false );
  m_LastExecutedParameters.Add( "MichCodeIndex", 2 );
  m_LastExecutedParameters.Add( "UplinkDpchConfig", WcdmaDemodCommon.UplinkDpchConfigType.UplinkDpchConfig1 );
  m_LastExecutedParameters.Add( "HsupaChannelDecodeRequired", true );
}

/// <summary>
/// Fills indices 0 through 44 of m_BebopTracesSlot with empty Variables tables, one per full-mode
/// slot.
/// </summary>
private void ConstructSlottedTraces()
{
    for (int i = 0; i < NUM_OF_MAX_SLOTS_FULL_MODE; i++)
      m_BebopTracesSlot[i] = new Variables();
}

/// <summary>
/// Links each handler result key to the key of the same name in m_Variables. It needs m_Bebop to
/// exist, which is why Initialize calls it only after the handler is created and initialised.
/// </summary>
private void ConstructRelations()
{
  // Traces
  Utilities.CoupleVariables( m_Bebop.Variables, "activeChannelListV", m_Variables, "activeChannelListV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "activeChannelTauV", m_Variables, "activeChannelTauV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "activeChannelThetaV", m_Variables, "activeChannelThetaV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "burstedChannelFlag", m_Variables, "burstedChannelFlag" );
  Utilities.CoupleVariables( m_Bebop.Variables, "burstedChannelFlagI", m_Variables, "burstedChannelFlagI" );
  Utilities.CoupleVariables( m_Bebop.Variables, "burstedChannelFlagQ", m_Variables, "burstedChannelFlagQ" );
  Utilities.CoupleVariables( m_Bebop.Variables, "channelAnalysisDemodulatedSymbolBV", m_Variables, "channelAnalysisDemodulatedSymbolBV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "channelAnalysisDemodulatedSymbolBVCwl", m_Variables, "channelAnalysisDemodulatedSymbolBVCwl" );
  Utilities.CoupleVariables( m_Bebop.Variables, "channelAnalysisDespreadSymbolPowerV", m_Variables, "channelAnalysisDespreadSymbolPowerV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "channelAnalysisDespreadSymbolV", m_Variables, "channelAnalysisDespreadSymbolV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "channelAnalysisModFormat", m_Variables, "channelAnalysisModFormat" );
  Utilities.CoupleVariables( m_Bebop.Variables, "descrambledChipV", m_Variables, "descrambledChipV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "detectedPreambleSignature", m_Variables, "detectedPreambleSignature" );
  Utilities.CoupleVariables( m_Bebop.Variables, "3gppDownlinkPrimaryScramblingCodeNoDetected", m_Variables, "3gppDownlinkPrimaryScramblingCodeNoDetected" );
  Utilities.CoupleVariables( m_Bebop.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalDecisionPointV", m_Variables, "globalDecisionPointV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalEVMPointsPerDecision", m_Variables, "globalEVMPointsPerDecision" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalEVMV", m_Variables, "globalEVMV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalErrorV", m_Variables, "globalErrorV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalGainImbalance", m_Variables, "globalGainImbalance" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalIQOffset", m_Variables, "globalIQOffset" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalMagnitudeErrorV", m_Variables, "globalMagnitudeErrorV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPeakEVM", m_Variables, "globalPeakEVM" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPeakEVMIndex", m_Variables, "globalPeakEVMIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPeakMagErrorIndex", m_Variables, "globalPeakMagErrorIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPeakMagnitudeError", m_Variables, "globalPeakMagnitudeError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPeakPhaseError", m_Variables, "globalPeakPhaseError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPeakPhaseErrorIndex", m_Variables, "globalPeakPhaseErrorIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPhaseErrorV", m_Variables, "globalPhaseErrorV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalPhaseOffsetInDegs", m_Variables, "globalPhaseOffsetInDegs" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalQuadratureError", m_Variables, "globalQuadratureError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalReferenceV", m_Variables, "globalReferenceV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalRho", m_Variables, "globalRho" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalRmsEVM", m_Variables, "globalRmsEVM" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalRmsFrequencyError", m_Variables, "globalRmsFrequencyError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalRmsMagnitudeError", m_Variables, "globalRmsMagnitudeError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "globalRmsPhaseError", m_Variables, "globalRmsPhaseError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "modFormatListV", m_Variables, "modFormatListV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "normalizedPSCHPowerInDB", m_Variables, "normalizedPSCHPowerInDB" );
  Utilities.CoupleVariables( m_Bebop.Variables, "normalizedSSCHPowerInDB", m_Variables, "normalizedSSCHPowerInDB" );
  Utilities.CoupleVariables( m_Bebop.Variables, "numActiveChannels", m_Variables, "numActiveChannels" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakActiveCdeCodeIndex", m_Variables, "peakActiveCdeCodeIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakActiveCdeCodeLevel", m_Variables, "peakActiveCdeCodeLevel" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakActiveCdeIQPart", m_Variables, "peakActiveCdeIQPart" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakActiveCdeValue", m_Variables, "peakActiveCdeValue" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakCdeCodeIndex", m_Variables, "peakCdeCodeIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakCdeCodeLevel", m_Variables, "peakCdeCodeLevel" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakCdeIQPart", m_Variables, "peakCdeIQPart" );
  Utilities.CoupleVariables( m_Bebop.Variables, "peakCdeValue", m_Variables, "peakCdeValue" );
  Utilities.CoupleVariables( m_Bebop.Variables, "pschIsInverted", m_Variables, "pschIsInverted" );
  Utilities.CoupleVariables( m_Bebop.Variables, "sschIsInverted", m_Variables, "sschIsInverted" );
  Utilities.CoupleVariables( m_Bebop.Variables, "syncSlotFormatUsed", m_Variables, "syncSlotFormatUsed" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolDecisionPointV", m_Variables, "symbolDecisionPointV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolEVMV", m_Variables, "symbolEVMV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolErrorV", m_Variables, "symbolErrorV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolMagnitudeErrorV", m_Variables, "symbolMagnitudeErrorV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPeakEVM", m_Variables, "symbolPeakEVM" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPeakEVMIndex", m_Variables, "symbolPeakEVMIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPeakMagErrorIndex", m_Variables, "symbolPeakMagErrorIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPeakMagnitudeError", m_Variables, "symbolPeakMagnitudeError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPeakPhaseError", m_Variables, "symbolPeakPhaseError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPeakPhaseErrorIndex", m_Variables, "symbolPeakPhaseErrorIndex" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPhaseErrorV", m_Variables, "symbolPhaseErrorV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPowerOnOffBV", m_Variables, "symbolPowerOnOffBV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolPowerOnOffBVCwl", m_Variables, "symbolPowerOnOffBVCwl" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolReferenceV", m_Variables, "symbolReferenceV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolRho", m_Variables, "symbolRho" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolRmsEVM", m_Variables, "symbolRmsEVM" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolRmsMagnitudeError", m_Variables, "symbolRmsMagnitudeError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "symbolRmsPhaseError", m_Variables, "symbolRmsPhaseError" );
  Utilities.CoupleVariables( m_Bebop.Variables, "syncFrequencyErrorInHz", m_Variables, "syncFrequencyErrorInHz" );
  Utilities.CoupleVariables( m_Bebop.Variables, "tDPCHConfidenceLevelInPercent", m_Variables, "tDPCHConfidenceLevelInPercent" );
  Utilities.CoupleVariables( m_Bebop.Variables, "tDPCHNumPilotBits", m_Variables, "tDPCHNumPilotBits" );
  Utilities.CoupleVariables( m_Bebop.Variables, "tDPCHStatus", m_Variables, "tDPCHStatus" );
  Utilities.CoupleVariables( m_Bebop.Variables, "tDPCHValue", m_Variables, "tDPCHValue" );
  Utilities.CoupleVariables( m_Bebop.Variables, "timeOffset", m_Variables, "timeOffset" );
  Utilities.CoupleVariables( m_Bebop.Variables, "totalPowerFullLengthInDBm", m_Variables, "totalPowerFullLengthInDBm" );
  Utilities.CoupleVariables( m_Bebop.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm" );
  Utilities.CoupleVariables( m_Bebop.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV" );
  Utilities.CoupleVariables( m_Bebop.Variables, "unnormalizedPSCHPowerInDBm", m_Variables, "unnormalizedPSCHPowerInDBm" );
  Utilities.CoupleVariables( m_Bebop.Variables, "unnormalizedSSCHPowerInDBm", m_Variables, "unnormalizedSSCHPowerInDBm" );
}

/// <summary>
/// Sets up acquisition parameters on the base, then pushes the current parameters to the handler.
/// It runs before ConstructRelations during Initialize.
/// </summary>
private void InitializeParams()
{
  // Setup IQ acquisition parameters
  base.SetupParameterForIqAcqHandler ();

  // Initial Demod Parameters
  // transfer parameters
  TransferParameterVariablesToBebop();
}

/// <summary>
/// Runs once; m_disposed guards repeat calls. Managed teardown detaches the Completed handler
/// before disabling and disposing the handler, so no completion reaches this object mid-teardown.
/// m_Bebop is nulled on both paths before the base disposes.
/// </summary>
protected override void Dispose( bool disposing )
{
    if ( m_disposed )
  return;

  if ( disposing )
  {
      if ( m_Bebop != null )
      {
    m_Bebop.Completed -= m_BebopCompletedEventHandler;
          // This cant be moved off of the main thread, race arises
      m_Bebop.Enabled = false;
      m_Bebop.Dispose();
      }
  }

  m_Bebop = null;
  base.Dispose( disposing );

  m_disposed = true;
}

// Enabled
public override bool Enabled
{
  get{ return (m_Enabled);}
  // Propagates the flag to the base and the handler first, then prepares or releases resources
  // under m_lock. Execute takes the same lock, so a toggle waits for an Execute call already
  // inside the lock.
  set
  {
    base.Enabled = value;
    this.m_Bebop.Enabled = value;

    lock (this.m_lock)
    {
      if (value)
      {
        this.PrepareResources();
      }
      else
      {
        this.ReleaseResources();
      }
    }
  }
}
#endregion

#region MacBase overrides

/// <summary>
/// Aborts the base task first, then the handler if one exists. The code after each handler call
/// checks m_Aborted to skip updating the baseline.
/// </summary>
protected override void AbortTask()
{
    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "CdpWcdma");
  base.AbortTask();
  if (m_Bebop != null)
  {
    m_Bebop.Abort();
  }
}

/// <summary>
/// Does nothing while disabled. In DEMOD_RESTARTING mode, it signals the worker thread with
/// "Execute" and returns. Otherwise, it post-processes the captured data synchronously under the
/// lock, unless an abort is pending.
/// </summary>
public override void Execute ()
{
    if (!m_Enabled)
          return;

    lock (this.m_lock)
    {
      int wcdmaExecutionMode = (int )this.DemodExecutionMode;
      if (wcdmaExecutionMode == (int)WcdmaDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING)
      {
        // Execute in separate thread
        this.m_Thread.SignalEvent("Execute");
      }
      else
      {
        if (!this.m_Aborted)
          PostProcessData();

      }
    }
  }
#endregion

#region IMacEvents overrides

/// <summary>
/// Creates the handler if needed, initialises it for 45 slots, and registers the array observer. In
/// CONSTRUCTION mode it also replaces the Completed subscription. It then prepares measurement
/// settings and parameters, links result keys, creates the calculation environment in construction
/// mode, and resets all results.
/// </summary>
public override void Initialize(IMac handler)
{
  base.Initialize(handler);

  // Create bebop
  if( m_Bebop == null )
    m_Bebop = new WcdmaBebopHandler( true, BebopServer );
  m_Bebop.Initialize(RadioLink, NUM_OF_MAX_SLOTS_FULL_MODE );

  // Create Event handlers, subscribe to completed event
  m_Bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);

  // Only construction-mode initialisation rebinds Completed to OnBebopDone.
  // EventHandlerFactory.Create wraps the handler, and the new wrapper is kept in
  // m_BebopCompletedEventHandler for the next removal.
  if (InitializeMode == (int)WcdmaDemodCommon.InitializeModeType.CONSTRUCTION)
  {
      m_Bebop.Completed -= this.m_BebopCompletedEventHandler;   // the one an earlier Initialize attached
      m_BebopCompletedEventHandler = EventHandlerFactory.Create(
        new EventHandler( this.OnBebopDone), true);
    m_Bebop.Completed += this.m_BebopCompletedEventHandler;
  }

    // Runs before InitializeParams, so whatever it writes into m_Variables is in place for
    // SetupParameterForIqAcqHandler and the transfer to the handler.
    IQAcqHandlerUtilWcdma.InitializeMeasSettings(m_Variables);

  InitializeParams();
  ConstructRelations();
  if (InitializeMode == (int)WcdmaDemodCommon.InitializeModeType.CONSTRUCTION)
  {
    WcdmaCalcResults.CreateEnvironment(m_calcEnvironment);
  }

  // Results are reset last, after ConstructRelations, so that the final values seen through
  // m_Variables are the placeholders.
  ResetTracesAndScalarResults();
}

/// <summary>
/// Reserves each segment's full capacity, then resizes it to zero length. Later Resize calls up to
/// that capacity reuse the memory. Sizes follow the constants, for example 2 ×
/// MAX_ACQUISITION_POINTS floats for raw I/Q and 368640 × 4 for each demod-bit segment.
/// </summary>
protected override void OnAllocateArraySegments(object sender, EventArgs args)
{
  base.OnAllocateArraySegments(sender, args);
  this.AllocSegment<float>(this.m_iqRawDataVr, 2 * MAX_ACQUISITION_POINTS).Resize(0);
  this.AllocSegment<float>(this.m_symbolEvmVr, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
  this.AllocSegment<float>(this.m_symbolMagErrorVr, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
  this.AllocSegment<float>(this.m_symbolPhaseErrorVr, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
  this.AllocSegment<float>(this.m_correctedIqVr, MAX_SYMBOL_POINTS_FULL_MODE * 2).Resize(0);
  this.AllocSegment<float>(this.m_correctedIqDispVr, MAX_SYMBOL_POINTS_FULL_MODE * 2).Resize(0);
  this.AllocSegment<float>(this.m_symbolPowerVr, MAX_SYMBOL_POINTS_LONG_MODE).Resize(0);
  this.AllocSegment<float>(this.m_symbolPowerDispVr, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
  this.AllocSegment<float>(this.m_chipPowerVr, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
  this.AllocSegment<float>(this.m_demodBitsAllVr, MAX_SYMBOL_POINTS_LONG_MODE * 4).Resize(0);
  this.AllocSegment<float>(this.m_demodBitsVr, MAX_SYMBOL_POINTS_LONG_MODE * 4).Resize(0);
  this.AllocSegment<float>(this.m_demodBitsIorQVr, MAX_SYMBOL_POINTS_LONG_MODE * 4).Resize(0);
  this.AllocSegment<float>(this.m_demodBitsPackedVr, MAX_SYMBOL_POINTS_LONG_MODE * 4).Resize(0);

  // Sizes for the calculation environment and the equaliser converter use the same observer, so
  // all of them are allocated in this single callback.
  WcdmaCalcResults.OnAllocateArraySegments( m_calcEnvironment, this.ArrayManagerObserver, MAX_SYMBOL_POINTS_FULL_MODE, MAX_SYMBOL_POINTS_LONG_MODE, MAX_CHIP_POINTS_LONG_MODE);
  m_lteFreqChResponseConverter.OnAllocateArraySegments(this.ArrayManagerObserver);
}

/// <summary>
/// Empties the thirteen segment traces and re-registers them. It points double and int traces at
/// fresh one-element -999 arrays, and sets the Sr scalars back to -999, zero or their enum
/// defaults.
/// </summary>
private void ResetTracesAndScalarResults()
{
  // A single -999 double array is shared by every double trace key set below.
  double[] tempDoubleArray = new double[ 1 ];
  tempDoubleArray[0] = INVALID_SCALAR_RESULT_DOUBLE;
  float[] tempFloatArray = new float[ 1 ];
  tempFloatArray[0] = INVALID_SCALAR_RESULT_FLOAT;
  int[] tempIntArray     = new int[ 1 ];
  tempIntArray[0] = INVALID_SCALAR_RESULT_INT;
  bool[] valActiveFlagUserEntryV = new bool[ 1 ];
  valActiveFlagUserEntryV[0] = false;

  m_iqRawDataVr.Resize(0);
  m_symbolEvmVr.Resize(0);
  m_symbolMagErrorVr.Resize(0);
  m_symbolPhaseErrorVr.Resize(0);
  m_correctedIqVr.Resize(0);
  m_correctedIqDispVr.Resize(0);
  m_symbolPowerVr.Resize(0);
  m_symbolPowerDispVr.Resize(0);
  m_chipPowerVr.Resize(0);
  m_demodBitsAllVr.Resize(0);
  m_demodBitsVr.Resize(0);
  m_demodBitsIorQVr.Resize(0);
  m_demodBitsPackedVr.Resize(0);

  m_Variables["IqRawDataVr"].Value = this.m_iqRawDataVr;
  m_Variables["CodeDomainPowerVr"].Value = tempDoubleArray;
  m_Variables["CodeDomainErrorVr"].Value = tempDoubleArray;
  m_Variables["SymbolRateVr"].Value = tempDoubleArray;
  m_Variables["SymbolWidthVr"].Value = tempDoubleArray;
  m_Variables["ActiveStateVr"].Value = tempDoubleArray;
  m_Variables["SymbolEvmVr"].Value = this.m_symbolEvmVr;
  m_Variables["SymbolMagErrorVr"].Value = this.m_symbolMagErrorVr;
  m_Variables["SymbolPhaseErrorVr"].Value = this.m_symbolPhaseErrorVr;
  m_Variables["CorrectedIqVr"].Value = this.m_correctedIqVr;
  m_Variables["CorrectedIqDispVr"].Value = this.m_correctedIqDispVr;
  m_Variables["SymbolPowerVr"].Value = this.m_symbolPowerVr;
  m_Variables["SymbolPowerDispVr"].Value = this.m_symbolPowerDispVr;
  m_Variables["ChipPowerVr"].Value = this.m_chipPowerVr;
  m_Variables["DemodBitsAllVr"].Value = this.m_demodBitsAllVr;
  m_Variables["DemodBitsVr"].Value = this.m_demodBitsVr;
  m_Variables["DemodBitsIorQVr"].Value = this.m_demodBitsIorQVr;
  m_Variables["DemodBitsPackedVr"].Value = this.m_demodBitsPackedVr;
  m_Variables["ModSchemeSlotVr"].Value = tempDoubleArray;
  m_Variables["SlotHarqCqiVr"].Value = tempIntArray;

  m_Variables["ActualAcquisitionPointsSr"].Value = 0;
  m_Variables["SampleRateSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["IFBWSr"].Value = 0.0;
  m_Variables["SymbolEvmRmsSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["SymboEvmPeakSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["SymbolMagErrorSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["SymbolPhaseErrorSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["TotalPowerByChipSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["AvgChanPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["tDPCHSr"].Value = INVALID_SCALAR_RESULT_INT;
  m_Variables["THsDpcchSr"].Value = INVALID_SCALAR_RESULT_INT;
  m_Variables["TotalPowerByCdpSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["TotalActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["PilotPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["MaxActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["AvgActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["MaxInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["AvgInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["NumOfActiveChannelsSr"].Value = INVALID_SCALAR_RESULT_INT;
  m_Variables["PSchPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["SSchPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpcchPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpcchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpcchBetaMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpdchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpdchBeta1MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpdchBeta2MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpdchBeta3MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpdchBeta4MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpdchBeta5MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["DpdchBeta6MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["IChanAvgActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["QChanAvgActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["IChanMaxActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["QChanMaxActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["IChanAvgInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["QChanAvgInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["IChanMaxInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["QChanMaxInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["HsDpcchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["HsDpcchBetaMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["ModSchemeSr"].Value = WcdmaDemodCommon.DemodModSchemeType.QPSK;
  m_Variables["FirstSlotNumSr"].Value = INVALID_SCALAR_RESULT_INT;
  m_Variables["FirstSlotNumChSr"].Value = INVALID_SCALAR_RESULT_INT;
  m_Variables["ChannelCdeSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["PreambleSignatureSr"].Value = INVALID_SCALAR_RESULT_INT;
  m_Variables["DpcchSlotFormatSr"].Value = INVALID_SCALAR_RESULT_INT;
  m_Variables["EDpcchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["EDpcchBetaMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["EDpdchBeta1IMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["EDpdchBeta1QMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["EDpdchBeta2IMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["EDpdchBeta2QMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
  m_Variables["ChannelTypeSr"].Value = WcdmaCodeSearch.WcdmaChannelType.BASE_CPICH;
  m_Variables["NumPilotBitsSr"].Value = 0;
}

/// <summary>
/// Resets the results linked to handler keys. Vector results point at initArraySegF, backed by a
/// one-element -999 array, or at a shared -999 float array. Scalars go back to their construction
/// defaults.
/// </summary>
private void ResetBebopTracesAndScalarResults()
{
  double[] tempDoubleArray = new double[ 1 ];
  tempDoubleArray[0] = INVALID_SCALAR_RESULT_DOUBLE;
  float[] tempFloatArray = new float[ 1 ];
  tempFloatArray[0] = INVALID_SCALAR_RESULT_FLOAT;
  int[] tempIntArray     = new int[ 1 ];
  tempIntArray[0] = INVALID_SCALAR_RESULT_INT;
  bool[] valActiveFlagUserEntryV = new bool[ 1 ];
  valActiveFlagUserEntryV[0] = false;

  // initArraySegF is allocated from a manager built over the one-element array, so every vector
  // key set to it below views that single -999 value.
  ArrayManager<float> tempMgr = new ArrayManager<float>(tempFloatArray);
  tempMgr.AllocSegment(this.initArraySegF, tempFloatArray.Length);

  m_Variables["activeChannelListV"].Value = tempFloatArray;
  m_Variables["activeChannelTauV"].Value = tempFloatArray;
  m_Variables["activeChannelThetaV"].Value = tempFloatArray;
  m_Variables["burstedChannelFlag"].Value = false;
  m_Variables["burstedChannelFlagI"].Value = false;
  m_Variables["burstedChannelFlagQ"].Value = false;
  m_Variables["channelAnalysisDemodulatedSymbolBV"].Value = valActiveFlagUserEntryV;
  m_Variables["channelAnalysisDemodulatedSymbolBVCwl"].Value = 2;
  m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = this.initArraySegF;
  m_Variables["channelAnalysisDespreadSymbolV"].Value = this.initArraySegF;
  m_Variables["channelAnalysisModFormat"].Value = WcdmaDemodCommon.NextBopModFormatType.QPSK ;
  m_Variables["descrambledChipV"].Value = this.initArraySegF;
  m_Variables["detectedPreambleSignature"].Value = 0;
  m_Variables["3gppDownlinkPrimaryScramblingCodeNoDetected"].Value = 0;
  m_Variables["firstPcgIndex"].Value = 0;
  m_Variables["globalDecisionPointV"].Value = this.initArraySegF;
  m_Variables["globalEVMPointsPerDecision"].Value = 1;
  m_Variables["globalEVMV"].Value = this.initArraySegF;
  m_Variables["globalErrorV"].Value = this.initArraySegF;
  m_Variables["globalGainImbalance"].Value = 0.0;
  m_Variables["globalIQOffset"].Value = 0.0;
  m_Variables["globalMagnitudeErrorV"].Value = this.initArraySegF;
  m_Variables["globalPeakEVM"].Value = 0.0;
  m_Variables["globalPeakEVMIndex"].Value = 0;
  m_Variables["globalPeakMagErrorIndex"].Value = 0;
  m_Variables["globalPeakMagnitudeError"].Value = 0.0;
  m_Variables["globalPeakPhaseError"].Value = 0.0;
  m_Variables["globalPeakPhaseErrorIndex"].Value = 0;
  m_Variables["globalPhaseErrorV"].Value = this.initArraySegF;
  m_Variables["globalPhaseOffsetInDegs"].Value = 0.0;
  m_Variables["globalQuadratureError"].Value = 0.0;
  m_Variables["globalReferenceV"].Value = this.initArraySegF;
  m_Variables["globalRho"].Value = 0.0f;
  m_Variables["globalRmsEVM"].Value = 0.0f;
  m_Variables["globalRmsFrequencyError"].Value = 0.0;
  m_Variables["globalRmsMagnitudeError"].Value = 0.0;
  m_Variables["globalRmsPhaseError"].Value = 0.0;
  m_Variables["modFormatListV"].Value = tempFloatArray;
  m_Variables["normalizedCDEV"].Value = this.initArraySegF;
  m_Variables["normalizedCDPV"].Value = this.initArraySegF;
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
  m_Variables["symbolDecisionPointV"].Value = this.initArraySegF;
  m_Variables["symbolEVMV"].Value = this.initArraySegF;
  m_Variables["symbolErrorV"].Value = this.initArraySegF;
  m_Variables["symbolMagnitudeErrorV"].Value = this.initArraySegF;
  m_Variables["symbolPeakEVM"].Value = 0.0;
  m_Variables["symbolPeakEVMIndex"].Value = 0;
  m_Variables["symbolPeakMagErrorIndex"].Value = 0;
  m_Variables["symbolPeakMagnitudeError"].Value = 0.0;
  m_Variables["symbolPeakPhaseError"].Value = 0.0;
  m_Variables["symbolPeakPhaseErrorIndex"].Value = 0;
  m_Variables["symbolPhaseErrorV"].Value = this.initArraySegF;
  m_Variables["symbolPowerOnOffBV"].Value = valActiveFlagUserEntryV;
  m_Variables["symbolPowerOnOffBVCwl"].Value = 2;
  m_Variables["symbolReferenceV"].Value = this.initArraySegF;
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
  m_Variables["unnormalizedCDEV"].Value = this.initArraySegF;
  m_Variables["unnormalizedCDPV"].Value = this.initArraySegF;
  m_Variables["unnormalizedPSCHPowerInDBm"].Value = 0.0f;
  m_Variables["unnormalizedSSCHPowerInDBm"].Value = 0.0f;
}

/// <summary>
/// Empties the result segments, rebuilds the comparison baseline and prepares the calculation
/// environment. It runs inside the Enabled setter's lock when the engine is enabled.
/// </summary>
public override void PrepareResources()
{
  m_iqRawDataVr.Resize(0);
  m_symbolEvmVr.Resize(0);
  m_symbolMagErrorVr.Resize(0);
  m_symbolPhaseErrorVr.Resize(0);
  m_correctedIqVr.Resize(0);
  m_correctedIqDispVr.Resize(0);
  m_symbolPowerVr.Resize(0);
  m_symbolPowerDispVr.Resize(0);
  m_chipPowerVr.Resize(0);
  m_demodBitsAllVr.Resize(0);
  m_demodBitsVr.Resize(0);
  m_demodBitsIorQVr.Resize(0);
  m_demodBitsPackedVr.Resize(0);

  ConstructLastExecutedParameterVariables();
  WcdmaCalcResults.PrepareEnvironment(m_calcEnvironment);
}

/// <summary>
/// Releases the calculation environment and resets all results. It then clears the baseline; until
/// PrepareResources or the constructor rebuilds it, lookups of its keys in the IsParameterChanged
/// methods fail.
/// </summary>
public override void ReleaseResources()
{
  WcdmaCalcResults.ReleaseEnvironment(m_calcEnvironment);
  ResetBebopTracesAndScalarResults();
  ResetTracesAndScalarResults();
  m_LastExecutedParameters.Clear();
}
#endregion

#region ChangeDeviceType

/// <summary>
/// Creates the handler if Initialize has not, pushes the current RadioLink to it, then asks it to
/// set its radio device. Only this path pushes RadioLink without a full parameter transfer.
/// </summary>
public void ChangeDeviceType()
{
    if (m_Bebop == null)
    {
        m_Bebop = new WcdmaBebopHandler( true, BebopServer );
    m_Bebop.Initialize(RadioLink, NUM_OF_MAX_SLOTS_FULL_MODE );
    }

    m_Bebop.RadioLink = RadioLink;

  m_Bebop.SetRadioDevice();
}

#endregion

#region CdpWcdma Private Members

/// <summary>
/// Copies one value between two tables, which may use different key names. The object reference is
/// assigned, not duplicated.
/// </summary>
private void CopyVariable( IVariables sourceVariables, string sourceKeyName, IVariables destVariables, string destKeyName )
{
  destVariables[destKeyName].Value = sourceVariables[sourceKeyName].Value;
}

/// <summary>
/// Copies element by element up to the shorter length. Example: with a baseline of length 1 and a
/// source of length 4, only element 0 is copied.
/// </summary>
private void CopyVector(float[] dest, float[] source)
{
  int len = Math.Min(dest.Length, source.Length);
  for (int i = 0; i < len; i++)
  {
    dest[i] = source[i];
  }
}

/// <summary>
/// Walks the destination's keys, so only tracked keys are copied and each must exist in the source.
/// activeFlagUserEntryV is copied into the baseline's own array; storing the reference would make
/// later in-place edits to the live array also change the baseline. Every other key copies the
/// reference or value.
/// </summary>
private void CopyVariables(IVariables source, IVariables dest)
{
  string key;
  foreach (string key1 in dest.Keys)
  {
    key = key1;
    if (key == "activeFlagUserEntryV")
    {
      CopyVector( (float[])dest[key].Value, (float[])source[key].Value);
    }
    else
    {
      dest[key].Value = source[key].Value;
    }
  }
}

/// <summary>
/// True for the three test-model-5 IDs, with two, four or eight high-speed channels. Any other ID
/// returns false.
/// </summary>
private bool IsTestModel5()
{
  WcdmaTestModelEntry.TestModelIdOf3gpp value = (WcdmaTestModelEntry.TestModelIdOf3gpp)this.m_Variables["TestModelId"].Value;

  if (value == WcdmaTestModelEntry.TestModelIdOf3gpp.MODEL_5_HSPDSCH_2_DPCH_6
      || value == WcdmaTestModelEntry.TestModelIdOf3gpp.MODEL_5_HSPDSCH_4_DPCH_14
      || value == WcdmaTestModelEntry.TestModelIdOf3gpp.MODEL_5_HSPDSCH_8_DPCH_30)
    return true;
  return false;
}

/// <summary>
/// Pushes the current parameters to the handler before every demodulation, post-process and
/// hardware-length query. samplingFrequency is not sent here; the acquisition paths set it from the
/// measured rate. MeasType, Composite and the other calc-results keys stay in m_Variables, which
/// CalculatingResults passes to WcdmaCalcResults.Execute.
/// </summary>
private void TransferParameterVariablesToBebop()
{
  // Always transfer parameter to Bebop device for initial demodulation
  // These should be same except test model transfer to Bebop, but not GUI (to avoid auto mode set)
  m_Bebop.Variables["TestModelId"].Value = WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL;

  // The radio link is sent on every transfer, so a RadioLink change applies on the next run even
  // though no change check sees it.
  m_Bebop.RadioLink = m_radioLink;
  m_Bebop.Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value = m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value;
  m_Bebop.Variables["scramblerAutoDetectionFlag"].Value = m_Variables["scramblerAutoDetectionFlag"].Value;
  m_Bebop.Variables["3gppUplinkLongScramblingCodeNumber"].Value = m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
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

  // Transfer impedance parameter value to Bebop
  m_Bebop.Variables["ImpedanceCompensationInDBm"].Value = (float)WcdmaDemodCommon.GetImpedanceCompensationBebopOutputInDbm();

  // put some limitation for the parameter, demodAnalysisCodeLevel and demodAnalysisCodeIndex
  int tempDemodAnalysisCodeLevel = (int)m_Variables["demodAnalysisCodeLevel"].Value;
  // The clamp applies only to the copy sent to the handler, and only on "WCDMAUplink". Example:
  // level 9 and index 300 are sent as 8 and 255, while m_Variables keeps 9 and 300. Downlink
  // values pass through unchanged.
  int tempDemodAnalysisCodeIndex = (int)m_Variables["demodAnalysisCodeIndex"].Value;
  if (RadioLink == "WCDMAUplink")
  {
      if (tempDemodAnalysisCodeLevel > 8)
      {
        tempDemodAnalysisCodeLevel = 8;
      }
      if (tempDemodAnalysisCodeIndex > 255)
      {
        tempDemodAnalysisCodeIndex = 255;
      }
  }

  m_Bebop.Variables["demodAnalysisCodeLevel"].Value = tempDemodAnalysisCodeLevel;
  m_Bebop.Variables["demodAnalysisCodeIndex"].Value = tempDemodAnalysisCodeIndex;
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
  WcdmaDemodCommon.ModFormatIDModeType autoDetectFlagResult = (WcdmaDemodCommon.ModFormatIDModeType)m_Variables["modFormatIDMode"].Value;
  m_Bebop.Variables["modFormatIDMode"].Value = autoDetectFlagResult;
  m_Bebop.Variables["modFormatUserEntryV"].Value = m_Variables["modFormatUserEntryV"].Value;

  WcdmaDemodCommon.ModFormatIDModeType autoDetectFlagResultChannel = (WcdmaDemodCommon.ModFormatIDModeType)m_Variables["modFormatIDModeChannel"].Value;
  m_Bebop.Variables["modFormatIDModeChannel"].Value = autoDetectFlagResultChannel;

  WcdmaDemodCommon.NextBopModFormatType bebopModFormatUserEntryValue = (WcdmaDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value;
  m_Bebop.Variables["ModFormatUserEntryValue"].Value = bebopModFormatUserEntryValue;
  m_Bebop.Variables["multiCarrierFilter"].Value = m_Variables["multiCarrierFilter"].Value;
  m_Bebop.Variables["pnOffset"].Value = m_Variables["pnOffset"].Value;
  m_Bebop.Variables["powerBurst"].Value = m_Variables["powerBurst"].Value;
  m_Bebop.Variables["HSDPCCHBurst"].Value = m_Variables["HSDPCCHBurst"].Value;
  m_Bebop.Variables["preambleSignature"].Value = m_Variables["preambleSignature"].Value;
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
/// Picks the cheapest update that covers every change since the last run. In slot-by-slot mode,
/// composite changes win, then channel changes split by slot offset, then calc-results changes.
/// Through-capture mode offers only symbol re-demodulation. Example: a change to MeasType alone
/// gives CALC_RESULTS_ONLY, but MeasType together with activeIDMode gives
/// COMPOSITE_ANALYSIS_REQUIRED.
/// </summary>
private WcdmaDemodCommon.DemodPostProcessType DecidePostProcessType(WcdmaDemodCommon.DemodFlowModeType flowMode)
{
  WcdmaDemodCommon.DemodPostProcessType retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.NO_POSTPROCESS;

  if (flowMode == (int)WcdmaDemodCommon.DemodFlowModeType.SLOT_BY_SLOT)
  {
    if(IsParameterChangedForCompositeAnalysis())
    {
      retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED ;
    }
    else if(IsParameterChangedForChannelAnalysis())
    {
      if(IsParameterChangedForSlotOffset())
      {
        retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE ;
      }
      else
      {
        retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_ONLY ;
      }
    }
    else if(IsParameterChangedForCalcResults())
    {
      retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.CALC_RESULTS_ONLY ;
    }
    else
    {
      retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.NO_POSTPROCESS ;
    }
  }
  else if(flowMode == WcdmaDemodCommon.DemodFlowModeType.THROUGH_CAPTURE_INTERVAL)
  {
    if(IsParameterChangedForDemodSymbol())
    {
      retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.DEMOD_SYMBOL;
    }
    else
    {
      retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.NO_POSTPROCESS;
    }
  }
  else
  {
    retPostProcessType = WcdmaDemodCommon.DemodPostProcessType.NO_POSTPROCESS ;
  }

  return retPostProcessType;
}

/// <summary>
/// True when the flow mode differs from the baseline. Callers run it before CopyVariables refreshes
/// the baseline, otherwise the change would never be seen.
/// </summary>
private bool IsDemodFlowModeChanged()
{
  bool isChanged = false;

  if( (WcdmaDemodCommon.DemodFlowModeType)m_LastExecutedParameters["DemodFlowMode"].Value != (WcdmaDemodCommon.DemodFlowModeType)m_Variables["DemodFlowMode"].Value )
  {
    isChanged = true;
  }

  return isChanged;
}

/// <summary>
/// Collects every check instead of returning at the first change. The threshold and the flag vector
/// count only in the ActiveIDMode states that use them. Downlink adds burst, SCH, sync and SCCPCH
/// settings; any other radio link adds preamble and frequency-estimation settings.
/// </summary>
private bool IsParameterChangedForCompositeAnalysis()
{
  bool isChanged = false;

    if ((int)m_LastExecutedParameters["activeIDMode"].Value != (int)m_Variables["activeIDMode"].Value)
  {
      isChanged = true;
  }
  if ((int)m_LastExecutedParameters["TestModelId"].Value != (int)m_Variables["TestModelId"].Value)
  {
    isChanged = true;
  }
    if (this.ActiveIDMode == (int)WcdmaDemodCommon.ActiveIDModeType.THRESHOLD_THEN_EVM
      && (float)m_LastExecutedParameters["activeIDPowerThresholdInDB"].Value != (float)m_Variables["activeIDPowerThresholdInDB"].Value)
    {
      isChanged = true;
    }
    if (this.ActiveIDMode == (int)WcdmaDemodCommon.ActiveIDModeType.MANUAL_BASED_EVM
      &&   Utilities.IsVectorChanged( (float[])m_LastExecutedParameters["activeFlagUserEntryV"].Value, (float[]) m_Variables["activeFlagUserEntryV"].Value))
    {
      isChanged = true;
    }
    if ((bool)m_LastExecutedParameters["enableMultiChannelTimingCompensation"].Value != (bool)m_Variables["enableMultiChannelTimingCompensation"].Value)
    {
      isChanged = true;
    }
    if ((bool)m_LastExecutedParameters["spectralInversion"].Value != (bool)m_Variables["spectralInversion"].Value)
    {
      isChanged = true;
    }
    if ((bool)m_LastExecutedParameters["useMultiChannelEstimator"].Value != (bool)m_Variables["useMultiChannelEstimator"].Value)
    {
      isChanged = true;
    }
    if ((float)m_LastExecutedParameters["signalChipRate"].Value != (float)m_Variables["signalChipRate"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["analysisMode"].Value != (int)m_Variables["analysisMode"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["desiredSlotIndex"].Value != (int)m_Variables["desiredSlotIndex"].Value)
    {
      isChanged = true;
    }

    if (this.RadioLink == "WCDMADownlink")
    {
      if ((int)m_LastExecutedParameters["IorQBurst"].Value != (int)m_Variables["IorQBurst"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["powerBurst"].Value != (int)m_Variables["powerBurst"].Value)
      {
        isChanged = true;
      }
      if ((bool)m_LastExecutedParameters["suppressSCHFlag"].Value != (bool)m_Variables["suppressSCHFlag"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["syncConfig"].Value != (int)m_Variables["syncConfig"].Value)
      {
        isChanged = true;
      }
      if ((bool)m_LastExecutedParameters["fineTimingFlag"].Value != (bool)m_Variables["fineTimingFlag"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["SCCPCHCodeIndex"].Value != (int)m_Variables["SCCPCHCodeIndex"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["SCCPCHCodeLevel"].Value != (int)m_Variables["SCCPCHCodeLevel"].Value)
      {
        isChanged = true;
      }
    }
    else
    {
      if ((bool)m_LastExecutedParameters["doPreFrequencyEstimationFlag"].Value != (bool)m_Variables["doPreFrequencyEstimationFlag"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["preambleSignature"].Value != (int)m_Variables["preambleSignature"].Value)
      {
        isChanged = true;
      }
      if ((bool)m_LastExecutedParameters["disableSlotBySlotFreqCompen"].Value != (bool)m_Variables["disableSlotBySlotFreqCompen"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["HSDPCCHBurst"].Value != (int)m_Variables["HSDPCCHBurst"].Value)
      {
        isChanged = true;
      }
    }

  return isChanged;
}

/// <summary>
/// Compares the demod analysis selection, compensation switches, phase offset, channel modulation
/// format and TDPCH settings. Because the PCG offset is in this set,
/// IsParameterChangedForSlotOffset can only be true when this method is also true.
/// </summary>
private bool IsParameterChangedForChannelAnalysis()
{
  bool isChanged = false;

    if ((int)m_LastExecutedParameters["demodAnalysisCodeIndex"].Value != (int)m_Variables["demodAnalysisCodeIndex"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["demodAnalysisCodeLevel"].Value != (int)m_Variables["demodAnalysisCodeLevel"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["demodAnalysisPCGInterval"].Value != (int)m_Variables["demodAnalysisPCGInterval"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["demodAnalysisPCGOffset"].Value != (int)m_Variables["demodAnalysisPCGOffset"].Value)
    {
      isChanged = true;
    }
    if ((bool)m_LastExecutedParameters["disableFrequencyCompensation"].Value != (bool)m_Variables["disableFrequencyCompensation"].Value)
    {
      isChanged = true;
    }
    if ((bool)m_LastExecutedParameters["disablePhaseCompensation"].Value != (bool)m_Variables["disablePhaseCompensation"].Value)
    {
      isChanged = true;
    }
    if ((float)m_LastExecutedParameters["channelAnalysisPhaseOffset"].Value != (float)m_Variables["channelAnalysisPhaseOffset"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["modFormatIDModeChannel"].Value != (int)m_Variables["modFormatIDModeChannel"].Value)
    {
      isChanged = true;
    }
    if ((WcdmaDemodCommon.NextBopModFormatType)m_LastExecutedParameters["ModFormatUserEntryValue"].Value != (WcdmaDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["tDPCHDetectionMode"].Value != (int)m_Variables["tDPCHDetectionMode"].Value)
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["tDPCHUserEntryValue"].Value != (int)m_Variables["tDPCHUserEntryValue"].Value)
    {
      isChanged = true;
    }

    if (this.RadioLink != "WCDMADownlink")
    {
      // For the Downlink, this parameter is actually "ignored," although not
      // removed from the parameters perhaps for platform code development.
      // As long as the parameter is changed here for downlink, the channel
      // analysis is going to get executed in this post-processing even when
      // re-extracting should not be done, especially considering that the
      // post-processing type decision is based on isChanged, so the cause for
      // setting it needs to be specific to the channel analysis.
      //
      // Other code might not be targeted for specifically channel analysis like this.
      // For now, here only checking for this extra parameter for uplink...
      if ((string)m_LastExecutedParameters["demodAnalysisIQPart"].Value != (string)m_Variables["demodAnalysisIQPart"].Value)
      {
        isChanged = true;
      }
  }

  return isChanged;
}

/// <summary>
/// The through-capture counterpart of the composite and channel checks. It merges their
/// symbol-affecting keys, including chip rate and spectral inversion, and splits the rest by radio
/// link in the same way.
/// </summary>
private bool IsParameterChangedForDemodSymbol()
{
  bool isChanged = false;

  if ((float)m_LastExecutedParameters["channelAnalysisPhaseOffset"].Value != (float)m_Variables["channelAnalysisPhaseOffset"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["demodAnalysisCodeIndex"].Value != (int)m_Variables["demodAnalysisCodeIndex"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["demodAnalysisCodeLevel"].Value != (int)m_Variables["demodAnalysisCodeLevel"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["demodAnalysisPCGInterval"].Value != (int)m_Variables["demodAnalysisPCGInterval"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["demodAnalysisPCGOffset"].Value != (int)m_Variables["demodAnalysisPCGOffset"].Value)
  {
      isChanged = true;
  }
  if ((bool)m_LastExecutedParameters["disableFrequencyCompensation"].Value != (bool)m_Variables["disableFrequencyCompensation"].Value)
  {
    isChanged = true;
  }
  if ((bool)m_LastExecutedParameters["disablePhaseCompensation"].Value != (bool)m_Variables["disablePhaseCompensation"].Value)
  {
    isChanged = true;
  }
  if ((bool)m_LastExecutedParameters["enableMultiChannelTimingCompensation"].Value != (bool)m_Variables["enableMultiChannelTimingCompensation"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["modFormatIDModeChannel"].Value != (int)m_Variables["modFormatIDModeChannel"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["ModFormatUserEntryValue"].Value != (int)m_Variables["ModFormatUserEntryValue"].Value)
  {
    isChanged = true;
  }
  if ((float)m_LastExecutedParameters["signalChipRate"].Value != (float)m_Variables["signalChipRate"].Value)
  {
    isChanged = true;
  }
  if ((bool)m_LastExecutedParameters["spectralInversion"].Value != (bool)m_Variables["spectralInversion"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["tDPCHDetectionMode"].Value != (int)m_Variables["tDPCHDetectionMode"].Value)
  {
    isChanged = true;
  }
  if ((int)m_LastExecutedParameters["tDPCHUserEntryValue"].Value != (int)m_Variables["tDPCHUserEntryValue"].Value)
  {
    isChanged = true;
  }

    if (this.RadioLink == "WCDMADownlink")
    {
      if ((int)m_LastExecutedParameters["IorQBurst"].Value != (int)m_Variables["IorQBurst"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["powerBurst"].Value != (int)m_Variables["powerBurst"].Value)
      {
        isChanged = true;
      }
      if ((bool)m_LastExecutedParameters["suppressSCHFlag"].Value != (bool)m_Variables["suppressSCHFlag"].Value)
      {
        isChanged = true;
      }
    }
    else
    {
      if ((string)m_LastExecutedParameters["demodAnalysisIQPart"].Value != (string)m_Variables["demodAnalysisIQPart"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["preambleSignature"].Value != (int)m_Variables["preambleSignature"].Value)
      {
        isChanged = true;
      }
      if ((bool)m_LastExecutedParameters["disableSlotBySlotFreqCompen"].Value != (bool)m_Variables["disableSlotBySlotFreqCompen"].Value)
      {
        isChanged = true;
      }
      if ((int)m_LastExecutedParameters["HSDPCCHBurst"].Value != (int)m_Variables["HSDPCCHBurst"].Value)
      {
        isChanged = true;
      }
    }

  return isChanged;
}

/// <summary>
/// Consulted only after a channel-analysis change, to choose between the plain channel update and
/// the one that also moves the slot offset.
/// </summary>
private bool IsParameterChangedForSlotOffset()
{
  bool isChanged = false;

  if ((int)m_LastExecutedParameters["demodAnalysisPCGOffset"].Value != (int)m_Variables["demodAnalysisPCGOffset"].Value)
  {
    isChanged = true;
  }

  return isChanged;
}

/// <summary>
/// A change here affects only the final calculation, so PostProcessData calls CalculatingResults
/// directly without running the handler.
/// </summary>
private bool IsParameterChangedForCalcResults()
{
  bool isChanged = false;

  if ((WcdmaDemodCommon.MeasResultsType)m_LastExecutedParameters["MeasType"].Value != (WcdmaDemodCommon.MeasResultsType)m_Variables["MeasType"].Value)
  {
    isChanged = true;
  }

  if ((bool)m_LastExecutedParameters["Composite"].Value != (bool)m_Variables["Composite"].Value)
  {
    isChanged = true;
  }

  if ((int)m_LastExecutedParameters["CompositeOffCodeLevel"].Value != (int)m_Variables["CompositeOffCodeLevel" ].Value)
  {
    isChanged = true;
  }

  if ((WcdmaDemodCommon.DemodBitsPackModeType)m_LastExecutedParameters["DemodBitsPackMode"].Value != (WcdmaDemodCommon.DemodBitsPackModeType)m_Variables["DemodBitsPackMode"].Value)
  {
    isChanged = true;
  }
  if (this.RadioLink == "WCDMADownlink")
  {
    if ((int)m_LastExecutedParameters["PichCodeIndex"].Value != (int)m_Variables["PichCodeIndex"].Value )
    {
      isChanged = true;
    }
    if ((int)m_LastExecutedParameters["MichCodeIndex"].Value != (int)m_Variables["MichCodeIndex"].Value )
    {
      isChanged = true;
    }
    if ((bool)m_LastExecutedParameters["MichCodeEnable"].Value != (bool)m_Variables["MichCodeEnable"].Value )
    {
      isChanged = true;
    }
  }
  else
  {
    if ((WcdmaDemodCommon.UplinkDpchConfigType)m_LastExecutedParameters["UplinkDpchConfig"].Value != (WcdmaDemodCommon.UplinkDpchConfigType)m_Variables["UplinkDpchConfig"].Value )
    {
      isChanged = true;
    }
  }

  return isChanged;
}
#endregion

#region MacEngine

  //
  // MacEngine Public Members
  //
  #region Task Methods
  protected override void SetupTask()
  {
      // Order matters: the acquisition time must be computed before the acquisition handler is set
      // up. The explicit SampleTime, trigger delay and decimation are assigned after
      // SetupParameterForIqAcqHandler so they override what it writes, and Setup then applies
      // them.
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "CdpWcdma");

    this.SetPhysicsIOParams();

    this.AcquisitionTime = GetAcquisitionTime();
    this.AcquisitionPoints = 0;

    base.SetupParameterForIqAcqHandler();
    m_IQAcqHandler.SampleTime = (double)m_Variables["SampleTime"].Value;
    // Starts the capture 0.00005 s early. GetAcquisitionTime adds the same 0.00005 s, so the extra
    // lead-in does not shorten the analysed span.
    m_IQAcqHandler.TriggerDelay = this.TriggerDelay - 0.00005;
    m_IQAcqHandler.VideoDecimation = 2;
    m_IQAcqHandler.Setup();

    // to know whether is has been referred certain channel
    m_Bebop.Setup();

    // Equaliser setup runs after the acquisition handler is configured, because it receives that
    // handler along with the converter and the requested sampling frequency.
    WcdmaDemodCommon.SetupEqualizer(this.EqualizerOn, this.PlatformDatabase, this.m_IQAcqHandler, m_lteFreqChResponseConverter, this.SamplingFrequency, this.MirrorSpectrumOn);

            // Commit fixed I/O properties
            m_IoSettings.Dirty = false;
  }

    /// <summary>
    /// Example: TotalNumSlots 15 gives (15 + 4) × 0.6667e-3 = 0.012667 s, plus 0.00005 gives
    /// 0.0127167 s. AnalysisMode 1 adds 0.01 s, giving 0.0227167 s.
    /// </summary>
    private double GetAcquisitionTime()
    {
      // Calculate the acquisition time for demodulation
      double acquisitionTimeForDemod = (TotalNumSlots + 4) * 0.6666666666666666e-3;

      // When CDE properties are measured, capture buffer length corresponding
      // to 2 slots is added
      if (this.AnalysisMode == 1)
      {
        acquisitionTimeForDemod += 0.01;
      }

      acquisitionTimeForDemod += 0.00005 ;

      return acquisitionTimeForDemod;
    }

  /// <summary>
  /// Acts only in DEMOD_RESTARTING mode. Hardware input aligns the trigger level and then starts
  /// the acquisition. Any other data source processes CaptureBuffer directly on this thread.
  /// </summary>
  protected override void ExecuteTask()
  {
      // In the slot-by-slot mode, message will be sent to bebopHandler in Completed event handler method
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "CdpWcdma");
      if (DemodExecutionMode == (int)WcdmaDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING)
      {
        if (this.DataSource == CaptureBufferEnums.DataSourceType.Inputs)
        {
            SyncTriggerLevel();
            m_IQAcqHandler.Execute();
          }
          else
          {
            this.RunBebopEngineForCaptureBuffer();
          }
      }
    }

     /// <summary>
     /// Pushes parameters, applies composite or capture-through analysis according to the flow
     /// mode, then converts the handler's minimum sample count plus 100 to seconds. Example: 80000
     /// reported samples at 7.5e6 Hz gives 80100 / 7.5e6 = 0.01068 s.
     /// </summary>
     private double GetHwMinimumRecordLengthInSec()
     {
       TransferParameterVariablesToBebop();

       if (DemodFlowMode == (int)WcdmaDemodCommon.DemodFlowModeType.SLOT_BY_SLOT )
       {
         m_Bebop.SetAnalysisMode("CompositeAnalysis");
         m_Bebop.ApplyCompositeAnalysis();
       }
       else
       {
         m_Bebop.SetAnalysisMode("CaptureThroughAnalysis");
         m_Bebop.ApplyCaptureThroughAnalysis();
       }

       // HwSetupData is indexed by string and cast to int. The value is only meaningful after one
       // of the Apply calls above has run.
       int hwMinimumRecordLengthInSamples = (int)m_Bebop.HwSetupData["hwMinimumRecordLengthInSamples"] + MERGIN_POINTS;
       double hwMinimumRecordLengthInSec = hwMinimumRecordLengthInSamples / SamplingFrequency;

       return hwMinimumRecordLengthInSec;
    }

    /// <summary>
    /// Full demodulation of newly captured data. It resets the handler interface on a flow-mode
    /// change, transfers parameters and runs the slot-by-slot or symbol task. After an abort it
    /// skips the baseline update, so the next comparison still sees the pending changes.
    /// </summary>
    private void ProcessData()
    {
      if(IsDemodFlowModeChanged())
      {
        m_Bebop.ResetBebopInterface();
      }

      TransferParameterVariablesToBebop();

      // Execute lower level driver for demodulation
      if (DemodFlowMode == (int)WcdmaDemodCommon.DemodFlowModeType.SLOT_BY_SLOT)
      {
        m_Bebop.ExecuteTaskCdpMeasure();
      }
      else
      {
        m_Bebop.ExecuteTaskDemodSymbol();
      }

      if (m_Aborted)
      {
        return;
      }

      CopyVariables(m_Variables, m_LastExecutedParameters);
    }

    /// <summary>
    /// Reprocesses already captured data. The consistency gate runs first, then a handler reset on
    /// a flow-mode change, then a parameter transfer, then the step DecidePostProcessType chose.
    /// The baseline and IsPassOnPostProcess are updated only when no abort occurred.
    /// </summary>
    private void PostProcessData()
    {
      // Prevent to re-calculate CDE-related properties with different IQ impairments for long capturebuffer
      // They will be satisfied on GUI side to repeatedly enter Execute method again.
      if (IsNotConsistentForPostProcess())
      {
        m_Variables["IsPassOnPostProcess"].Value = false;
        return ;
      }

      if(IsDemodFlowModeChanged())
      {
        m_Bebop.ResetBebopInterface();
      }

      TransferParameterVariablesToBebop();

      // Decided after the transfer but against the unchanged baseline, because CopyVariables runs
      // only at the end.
      WcdmaDemodCommon.DemodPostProcessType postProcessType = DecidePostProcessType(DemodFlowMode);
      if (DemodFlowMode == (int)WcdmaDemodCommon.DemodFlowModeType.SLOT_BY_SLOT)
      {
        if(postProcessType == WcdmaDemodCommon.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED)
        {
          m_Bebop.ExecuteTaskCdpUpdate();
        }
        else if(postProcessType == WcdmaDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_ONLY)
        {
          m_Bebop.ExecuteTaskChannelUpdate();
        }
        else if(postProcessType == WcdmaDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE)
        {
          m_Bebop.ExecuteTaskChannelAndSlotOffsetUpdate();
        }
        else if(postProcessType == WcdmaDemodCommon.DemodPostProcessType.CALC_RESULTS_ONLY)
        {
          // Reached only through Execute's non-restarting branch, so CalculatingResults does not
          // raise Completed from here.
          CalculatingResults();
        }
      }
      else
      {
        if (postProcessType == WcdmaDemodCommon.DemodPostProcessType.DEMOD_SYMBOL)
        {
          m_Bebop.ExecuteTaskDemodSymbolUpdate();
        }
      }

      if (m_Aborted)
      {
        return;
      }

      CopyVariables(m_Variables, m_LastExecutedParameters);
      m_Variables["IsPassOnPostProcess"].Value = true;
    }

    /// <summary>
    /// Returns false only when slots cover the PCG offset plus interval, the stored rate is
    /// positive, and the stored point count exceeds the slots needed. Example: 15 slots, interval 1
    /// and offset 0 at 7.5e6 Hz need more than (15 + 1) × 2560 × 1.953125 = 80000 points.
    /// </summary>
    private bool IsNotConsistentForPostProcess()
    {
        bool inconsistent = true;
    double currentSamplingFrequency = (double)m_Variables["SampleRateSr"].Value;
    int currentAcquisitionPoints = (int)m_Variables["ActualAcquisitionPointsSr"].Value;
    int newTotalNumSlots         = (int)m_Variables["totalNumSlots"].Value;
    int newDemodAnalysisPCGInterval     = (int)m_Variables["demodAnalysisPCGInterval"].Value;
    int newDemodAnalysisPCGOffset       = (int)m_Variables["demodAnalysisPCGOffset"].Value;
    float newSignalChipRate = (float)m_Variables["signalChipRate"].Value;

    // For slot-by-slot analysis
    if (newTotalNumSlots >= newDemodAnalysisPCGOffset + newDemodAnalysisPCGInterval)
    {
      int addNumOfSlotInCDEProperties = 0;
      if (this.AnalysisMode == (int)WcdmaDemodCommon.AnalysisModeEnum.PERFORMANCE_MEASURE)
      {
        addNumOfSlotInCDEProperties = DEFAULT_TOTAL_NUM_SLOTS;
      }
      // PERFORMANCE_MEASURE adds 15 more slots. With the example above, that raises the
      // requirement to 31 × 2560 × 1.953125 = 155000 points.
      int numOfChipInTargetSlots = (int)((newTotalNumSlots + 1 + addNumOfSlotInCDEProperties) * 2560 * currentSamplingFrequency / newSignalChipRate);

      if (currentSamplingFrequency > 0 && currentAcquisitionPoints > numOfChipInTargetSlots)
      {
        inconsistent = false;
      }
    }
    return inconsistent;
  }

  /// <summary>
  /// Raised through the Completed subscription set up in Initialize. It copies the handler's error
  /// codes into m_Variables first, so they are current when CalculatingResults runs and, in
  /// restarting mode, when Completed fires.
  /// </summary>
  private void OnBebopDone(Object source, EventArgs args)
  {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone", "CdpWcdma");

    // Message added for error messages from down-level driver
    m_Variables["ErrorCompositeAnalysisInSlot"].Value = m_Bebop.ErrorCompositeAnalysisInSlot;
    m_Variables["ErrorChannelAnalysis"].Value = m_Bebop.ErrorChannelAnalysis;
    m_Variables["ErrorCaptureThroughAnalysis"].Value = m_Bebop.ErrorCaptureThroughAnalysis;

    CalculatingResults();

  }

  /// <summary>
  /// Called once an acquisition finishes. It rejects aborted, missing or empty acquisitions, copies
  /// the samples and stores the measured rate, IF bandwidth and point count. It then either
  /// completes early for short captures or hands the data to ProcessData.
  /// </summary>
  protected override void ExecutePostAcqProcess()
  {
      // Called by base class
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "CdpWcdma");

    // If this has been aborted get out
    if (m_Aborted)
    {
      return;
    }

    if (m_IQAcqHandler == null)
    {
      AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null", "", null);
      return;
    }

    int actualAqcuisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
    if (actualAqcuisitionPoints == 0)
    {
      AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0", "", null);
      return;
    }

    // The actual rate comes from the handler's sample interval, not from SamplingFrequency.
    // Example: an interval of 1/7.5e6 s gives 7.5e6 Hz.
    double currentSamplingFrequency = 1 / (double)m_IQAcqHandler.SampleInterval;
    double currentIFBW = m_IQAcqHandler.ActualIFBw;

    // Avoid entering to Bebop, wait until data acquisition is complete
    if (currentSamplingFrequency < currentIFBW)
    {
      return;
    }

    int addNumOfSlotInCDEProperties = 0;
    if (this.AnalysisMode == (int)WcdmaDemodCommon.AnalysisModeEnum.PERFORMANCE_MEASURE)
    {
      addNumOfSlotInCDEProperties = DEFAULT_TOTAL_NUM_SLOTS;
    }
    // Example: 15 slots at 7.5e6 Hz with a chip rate of 3.84e6 need (15 + 1) × 2560 × 1.953125 =
    // 80000 points, or 155000 in PERFORMANCE_MEASURE mode.
    int minAcquisitionPoints = (int)((TotalNumSlots + 1 + addNumOfSlotInCDEProperties) * 2560 * currentSamplingFrequency / SignalChipRate);

      // resize
    m_iqRawDataVr.Resize(2 * actualAqcuisitionPoints);

      // Copy
    m_iqRawDataVr.CopyFrom ((Array)m_IQAcqHandler.DataFloat, 0, 0, 2 * actualAqcuisitionPoints);

    // Update
    m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
    // Scalars are stored before the length check, so a short capture still reports its rate and
    // point count and can satisfy the consistency gate later.
    m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
    m_Variables["SampleRateSr"].Value = currentSamplingFrequency;
    m_Variables["ActualAcquisitionPointsSr"].Value = actualAqcuisitionPoints;
    m_Variables["IFBWSr"].Value = currentIFBW;

    // Check if we got enough acquisition points for one half slot measurement
    if (actualAqcuisitionPoints < minAcquisitionPoints)
    {
      // Fire and forget, for safety
      SafeInvokeCompletedEvent(this, EventArgs.Empty);
      return;
    }

    // Setup and Execute on behalf of caller
    m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
    // The handler receives the same segment object this class exposes as IqRawDataVr, along with
    // the measured count and rate.
    m_Bebop.Variables["AcquisitionPoints"].Value = actualAqcuisitionPoints;
    m_Bebop.Variables["samplingFrequency"].Value = currentSamplingFrequency;

    // Do the Bebop work
    if (!m_Aborted)
    {
      ProcessData();
    }
  }

  /// <summary>
  /// Capture-buffer counterpart of ExecutePostAcqProcess. The point count comes from
  /// GetAcquisitionTime and SamplingFrequency, not from the buffer length. Example: 0.0127167 s at
  /// 7.5e6 Hz gives 95375 points, which needs 190750 floats and exceeds the 80000-point minimum.
  /// </summary>
  private void RunBebopEngineForCaptureBuffer()
  {
    if (CaptureBuffer == null)
    {
      return;
    }

    // Unlike the hardware path, this minimum never adds the PERFORMANCE_MEASURE slots.
    int minAcquisitionPoints = (int)((TotalNumSlots + 1) * 2560 * SamplingFrequency / SignalChipRate );
    int actualAcquisitionPoints = (int)(this.GetAcquisitionTime() * this.SamplingFrequency);

    if( CaptureBuffer.Length  >= 2 * actualAcquisitionPoints )
    {
      m_iqRawDataVr.Resize(2 * actualAcquisitionPoints );
      NativeArray.CopyTo( CaptureBuffer, m_iqRawDataVr.InnerArray(), 0, m_iqRawDataVr.InnerLowerBound, 2 * actualAcquisitionPoints );
    }
    else
    {
      // A short buffer leaves a single -999 sample and a zero point count. That count is always
      // below the minimum, so the run completes without demodulation.
      actualAcquisitionPoints = 0;
      m_iqRawDataVr.Resize(1);
      m_iqRawDataVr[0] = INVALID_SCALAR_RESULT_FLOAT;
    }

    // Update
    m_Variables["StatusBits"].Value = m_emptyTable;
    m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
    m_Variables["SampleRateSr"].Value = this.SamplingFrequency;
    m_Variables["ActualAcquisitionPointsSr"].Value = actualAcquisitionPoints;

    // Check if we got enough acquisition points for one half slot measurement
    if (actualAcquisitionPoints < minAcquisitionPoints)
    {
      // Fire and forget, for safety
      SafeInvokeCompletedEvent(this, EventArgs.Empty);
      return;
    }

    // Setup and Execute on behalf of caller
    m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
    m_Bebop.Variables["AcquisitionPoints"].Value = actualAcquisitionPoints;
    // The requested rate stands in for a measured one, because no hardware sample interval exists
    // on this path.
    m_Bebop.Variables["samplingFrequency"].Value = this.SamplingFrequency ;

    // Do the Bebop work
    if (!m_Aborted)
    {
      ProcessData();
    }
  }

  /// <summary>
  /// Does nothing after an abort. Otherwise it computes results from m_Variables, applies long-mode
  /// overrides when TotalNumSlots exceeds 45, and raises Completed only in DEMOD_RESTARTING mode.
  /// Example: 60 slots apply the overrides; 45 slots do not.
  /// </summary>
  private void CalculatingResults()
  {
    if (m_Aborted)
    {
      return;
    }

    WcdmaCalcResults.Execute(RadioLink, TotalNumSlots, m_Variables, m_calcEnvironment);

    bool skipLongModeSpecialOutput = (TotalNumSlots > NUM_OF_MAX_SLOTS_FULL_MODE)? false : true;
    if (skipLongModeSpecialOutput == false)
    {
        SetValuesForLongMode();
    }

    if (DemodExecutionMode == (int)WcdmaDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING)
    {
      SafeInvokeCompletedEvent(this, EventArgs.Empty);
    }
  }

  /// <summary>
  /// Must run after WcdmaCalcResults.Execute, because it overwrites what that call stored. It keeps
  /// the symbol EVM, magnitude and phase scalars, sets per-channel power, beta and code-domain
  /// results to -999, and shrinks four traces to a single -999 entry.
  /// </summary>
  private void SetValuesForLongMode()
  {
    m_Variables["SymbolEvmRmsSr"].Value = this.SymbolRmsEVM;
    m_Variables["SymboEvmPeakSr"].Value = this.SymbolPeakEVM;
    m_Variables["SymbolMagErrorSr"].Value = this.SymbolRmsMagnitudeError;
    m_Variables["SymbolPhaseErrorSr"].Value = this.SymbolRmsPhaseError;

    m_Variables["TotalPowerByCdpSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["TotalActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["PilotPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["MaxActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["AvgActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["MaxInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["AvgInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["NumOfActiveChannelsSr"].Value = INVALID_SCALAR_RESULT_INT;
    m_Variables["PSchPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["SSchPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpcchPowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;

    m_Variables["DpcchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpcchBetaMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpdchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpdchBeta1MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpdchBeta2MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpdchBeta3MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpdchBeta4MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpdchBeta5MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["DpdchBeta6MeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["IChanAvgActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["IChanMaxInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["QChanAvgActivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["QChanMaxInactivePowerSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;

    m_Variables["HsDpcchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["HsDpcchBetaMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["ChannelCdeSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["syncSlotFormatUsed"].Value = INVALID_SCALAR_RESULT_INT;
    // The detected preamble signature is kept only when IsPrachMessageSync is true; otherwise this
    // result is also -999.
    m_Variables["PreambleSignatureSr"].Value = IsPrachMessageSync()? this.DetectedPreambleSignature: INVALID_SCALAR_RESULT_INT;
    m_Variables["EDpcchBetaNominalSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["EDpcchBetaMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["EDpdchBeta1IMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["EDpdchBeta1QMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["EDpdchBeta2IMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;
    m_Variables["EDpdchBeta2QMeasuredSr"].Value = INVALID_SCALAR_RESULT_DOUBLE;

    // The segments are resized in place to one element rather than replaced, so anyone holding the
    // registered objects sees the -999 marker.
    m_symbolEvmVr.Resize(1);
    m_symbolEvmVr[0] = INVALID_SCALAR_RESULT_FLOAT;
    m_symbolMagErrorVr.Resize(1);
    m_symbolMagErrorVr[0] = INVALID_SCALAR_RESULT_FLOAT;
    m_symbolPhaseErrorVr.Resize(1);
    m_symbolPhaseErrorVr[0] = INVALID_SCALAR_RESULT_FLOAT;
    m_correctedIqVr.Resize(1);
    m_correctedIqVr[0] = INVALID_SCALAR_RESULT_FLOAT;

    m_Variables["CodeDomainPowerVr"].Value = this.INVALID_TRACE_DOUBLE;
    m_Variables["SymbolRateVr"].Value = this.INVALID_TRACE_DOUBLE;
    m_Variables["ActiveStateVr"].Value = this.INVALID_TRACE_DOUBLE;
    m_Variables["SymbolEvmVr"].Value = this.m_symbolEvmVr;
    m_Variables["SymbolMagErrorVr"].Value = this.m_symbolMagErrorVr;
    m_Variables["SymbolPhaseErrorVr"].Value = this.m_symbolPhaseErrorVr;
    m_Variables["CorrectedIqVr"].Value = this.m_correctedIqVr;
    m_Variables["CodeDomainErrorVr"].Value = this.INVALID_TRACE_DOUBLE;
  }

  /// <summary>
  /// True only on "WCDMAUplink" with SyncModeSelectionUplink equal to 2. SetValuesForLongMode uses
  /// it to decide whether the detected preamble signature survives long mode.
  /// </summary>
  private bool IsPrachMessageSync()
  {
    bool isPrachMessageSync = false;

    if (RadioLink == "WCDMAUplink" && SyncModeSelectionUplink == 2)
    {
      isPrachMessageSync = true;
    }

    return isPrachMessageSync;
  }
#endregion
#endregion
}
}
