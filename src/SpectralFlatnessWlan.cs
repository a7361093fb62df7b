/*
 * Measures how flat the spectrum of a WLAN OFDM burst is. The IQ samples come either from a live
 * acquisition or from a text file. They go to a SpectralFlatnessBebopHandler, which demodulates
 * them and returns an equalized channel response. That response is optionally averaged and then
 * judged against two pairs of dB limits. SetupTask chooses the handler mode from RadioStd and
 * shifts the trigger delay, while ExecuteTask picks between the base acquisition, whose samples
 * ExecutePostAcqProcess copies, and the file reader RunBebopEngineForCaptureBuffer. Both paths
 * meet in TransferBebopToMac, and results are published through the shared m_Variables store, with
 * m_lock serializing setup, the Execute signal and enable changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;

using System.Diagnostics;

using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.MAC;
using Agilent.SA.MAC.CaptureBufferEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.InstInterfaces;
using Keysight.Ccl.Api;
using Keysight.NativeMemory.Arrays;
namespace Agilent.SA.MAC {
  /// <summary>
  /// Holds the per-format subcarrier tables, the measurement variables and the flatness
  /// calculation. Flatness is the dB level of each subcarrier of the equalized response minus a
  /// reference level: the dB value of the mean linear magnitude over segment 1. Segment 1
  /// subcarriers are checked against LimitALower and LimitAUpper, and segment 2 subcarriers against
  /// LimitBLower and LimitBUpper.
  /// </summary>
  [MacEngineAttribute("Wlan Flatness Measurement Class", "Measurement")]
  /// <summary>
  /// Implementation of IMac.
  /// </summary>
  public class SpectralFlatnessWlan : MacIQMeasBase {
    /// <summary>
    /// Highest subcarrier number for each RadioFormatInfoType value, which is used directly as the
    /// array index, so the 24 entries must stay in the enum's order. A format's trace covers
    /// subcarriers -Max..+Max, which is 2*Max+1 complex points or 2*(2*Max+1) floats; for
    /// AG_OR_N_20_LEGACY, 26 gives 53 points and 106 floats. Subcarrier k sits at array position k
    /// + Max.
    /// </summary>
    public static int[] Max_Subcarr = { 26, 28, 58, 58, 122, 122, 250, 250, 
                                                 13, 28, 29, 58, 61, 60, 122, 125, 124, 250, 253, 252, 
                                                 122, 244, 500, 1012 };

    /// <summary>
    /// Segment 1 ranges for each RadioFormatInfoType row, stored as consecutive inclusive [start,
    /// end] pairs of signed subcarrier numbers in ascending order, so every row has an even length.
    /// Every value must lie within ±Max_Subcarr of its row, or the index falls outside the trace.
    /// The span from one pair's end to the next pair's start (for row 0, -1..1) gets flatness
    /// values but no limit test.
    /// </summary>
    public static int[][] Segment1_subCarr = { 
      new int[] { -16,-1, 1,16 },  //AG_OR_N_20_LEGACY
      new int[] { -16,-1, 1,16 },  //N_AC_20
      new int[] { -42,-33,-31,-6, 6,31,33,42 },  //N_AC_40_NONHT_OR_MCS32
      new int[] { -42,-2, 2,42 }, //N_AC_40
      new int[] { -84,-70,-58,-33,-31,-6, 6,31,33,58,70,84 },  //AC_80_NONHT
      new int[] { -84,-2, 2,84 },  //AC_80
      new int[] { -172,-161,-159,-134,-122,-97,-95,-70,-58,-44, 44,58,70,95,97,122,134,159,161,172 },  //AC_160_NONHT
      new int[] { -172,-130,-126,-44, 44,126,130,172 },  //AC_160
      new int[] { -8,-1, 1, 8 },  //AH_1
      new int[] { -16,-1, 1, 16 },  //AH_2
      new int[] { -15,-3, 3, 15 },  //AH_2_D1
      new int[] { -42,-2, 2, 42 },  //AH_4
      new int[] { -42,-35,-29,-17,-15,-3, 3,15,17,29,35,42 },  //AH_4_D1
      new int[] { -42,-33,-31,-6, 6,31,33,42 },  //AH_4_D2
      new int[] { -84,-2, 2,84 },  //AH_8
      new int[] { -84,-81,-79,-67,-61,-49,-47,-35,-29,-17,-15,-3, 3,15,17,29,35,47,49,61,67,79,81,84 },  //AH_8_D1
      new int[] { -84,-70,-58,-33,-31,-6, 6,31,33,58,70,84 },  //AH_8_D2
      new int[] { -172,-130,-126,-44, 44,126,130,172 },  //AH_16
      new int[] { -172,-163,-157,-145,-143,-131,-125,-113,-111,-99,-93,-81,-79,-67,-61,-49,-47,-44, 44,47,49,61,67,79,81,93,99,111,113,125,131,143,145,157,163,172 },  //AH_16_D1
      new int[] { -172,-161,-159,-134,-122,-97,-95,-70,-58,-44, 44,58,70,95,97,122,134,159,161,172 },  //AH_16_D2
      new int[] { -84,-2, 2,84 },  //AX_20
      new int[] { -168,-3, 3,168 },  //AX_40
      new int[] { -344,-3, 3,344 },  //AX_80
      new int[] { -696,-515,-509,-166, 166,509,515,696 },  //AX_160
    };

    /// <summary>
    /// Segment 2 ranges, in the same pair layout and row order as Segment1_subCarr, with the same
    /// bound of ±Max_Subcarr per row. Their subcarriers are measured against the segment 1
    /// reference and tested against the B limits; the spans between these pairs are neither filled
    /// nor tested.
    /// </summary>
    public static int[][] Segment2_subCarr = { 
      new int[] { -26,-17,17,26 }, //AG_OR_N_20_LEGACY
      new int[] { -28,-17,17,28 }, //N_AC_20
      new int[] { -58,-43,43,58 }, //N_AC_40_NONHT_OR_MCS32
      new int[] { -58,-43,43,58 }, //N_AC_40
      new int[] { -122,-97,-95,-85,85,95,97,122 }, //AC_80_NONHT
      new int[] { -122,-85,85,122 }, //AC_80
      new int[] { -250,-225,-223,-198,-186,-173,-43,-33,-31,-6, 6,31,33,43,173,186,198,223,225,250 }, //AC_160_NONHT
      new int[] { -250,-173,-43,-6, 6,43,173,250 }, //AC_160
      new int[] { -13,-9, 9,13 }, //AH_1
      new int[] { -28,-17,17,28 }, //AH_2
      new int[] { -29,-17,17,29 }, //AH_2_D1
      new int[] { -58,-43,43,58 }, //AH_4
      new int[] { -61,-49,-47,-43,43,47,49,61 }, //AH_4_D1
      new int[] { -58,-43,43,58 }, //AH_4_D2
      new int[] { -122,-85,85,122 }, //AH_8
      new int[] { -125,-113,-111,-99,-93,-85,85,93,99,111,113,125 }, //AH_8_D1
      new int[] { -122,-97,-95,-85,85,95,97,122 }, //AH_8_D2
      new int[] { -250,-173,-43,-6, 6,43,173,250 }, //AH_16
      new int[] { -253,-241,-239,-227,-221,-209,-207,-195,-189,-177,-175,-173,-43,-35,-29,-17,-15,-3, 3,15,17,29,35,43,173,175,177,189,195,207,209,221,227,239,241,253 }, //AH_16_D1
      new int[] { -250,-225,-223,-198,-186,-173,-43,-33,-31,-6, 6,31,33,43,173,186,198,223,225,250 }, //AH_16_D2
      new int[] { -122,-85,85,122 }, //AX_20
      new int[] { -244,-169,169,244 }, //AX_40
      new int[] { -500,-345,345,500 }, //AX_80
      new int[] { -1012,-697,-165,-12, 12,165,697,1012 }, //AX_160
    };

    /// <summary>
    /// Keys into m_Variables. Some values differ from their constant names, for example IsPassed is
    /// "PassFailTest" and OFDMMeasInterval is "ofdmMeasInt". Several methods and properties use the
    /// literal strings instead of these constants, so changing a key here also means changing the
    /// matching literals in ConstructVariables and the result properties.
    /// </summary>
    public class NameStrings {
      public const string SpectralFlatnessWlanMacName = "SpectralFlatnessWlan";

      public const string TxOutputSpecOn = "TxOutputSpecOn";
      public const string ModAccuracyOn = "ModAccuracyOn";
      public const string RadioStd = "RadioStd";
      public const string MeasOptimization = "MeasOptimization";
      public const string IqRawDataAllVr = "IqRawDataAllVr";
      public const string SpectrumTrace = "SpectrumTrace";
      public const string RfEnvelopeTrace = "RfEnvelopeTrace";
      public const string RfEnvelopeOn = "RfEnvelopeOn";
      public const string TxPowerResultsTable = "TxPowerResultsTable";
      public const string CaptureOffset = "CaptureOffset";
      public const string FartherOffsetEnable = "FartherOffsetEnable";
      public const string TxOutputLimitState = "TxOutputLimitState";
      public const string TxPowerAverageState = "TxPowerAverageState";

      public const string IqAcqDataDouble = "IqAcqDataDouble";
      public const string RadioFormat = "RadioFormat";
      public const string MeasCycleTime = "MeasCycleTime";
      public const string TriggerInterpolatorTimeSr = "TriggerInterpolatorTimeSr";
      public const string TriggerDelaySr = "TriggerDelaySr";
      public const string IQMagSqr = "IQMagSqr";
      public const string MaxRfEnvPower = "MaxRfEnvPower";
      public const string SymbolRate = "SymbolRate";
      public const string SpectralInversionFlag = "SpectralInversionFlag";
      public const string SyncMode = "SyncMode";
      public const string OFDMDataModAuto = "ofdmDataModAuto";
      public const string OFDMDataModFmtIn = "ofdmDataModFmtIn";
      public const string OFDMDoBurstSearching = "ofdmDoBurstSearching";
      public const string OFDMEqTraining = "ofdmEqTraining";
      public const string OFDMGuardIntervalLength = "ofdmGuardIntervalLength";
      public const string OFDMMaximumResultLength = "ofdmMaximumResultLength";
      public const string OFDMMeasInterval = "ofdmMeasInt";
      public const string OFDMMeasOffset = "ofdmMeasOffset";
      public const string OFDMMirrorFreq = "ofdmMirrorFreq";
      public const string OFDMResultLengthAuto = "ofdmResultLengthAuto";
      public const string OFDMResLenIn = "ofdmResultLengthIn";
      public const string OFDMSmpFreq = "ofdmSamplingFrequency";
      public const string OFDMStd = "ofdmStd";
      public const string OFDMSubcarrierIndex = "ofdmSubcarrierIndex";
      public const string OFDMSubcarrierSel = "ofdmSubcarrierSelect";
      public const string OFDMSubcarrierSpacing = "ofdmSubcarrierSpacing";
      public const string OFDMSymTimeAdj = "ofdmSymbolTimeAdjust";
      public const string OFDMSyncType = "ofdmSyncType";
      public const string OFDMTrkAmp = "ofdmTrkAmp";
      public const string OFDMTrkPhase = "ofdmTrkPhase";
      public const string OFDMTrkTiming = "ofdmTrkTiming";
      public const string OFDMUndoEq = "ofdmUndoEq";
      public const string OFDM11AXDataSubcarrierSpacing = "ofdm11axDataSubcarSpacing";
      public const string OFDMGuardIntervalSel = "ofdmGuardIntervalSel";
      public const string OFDM11AXHELtfMode = "ofdm11AXHELtfMode";
      public const string OFDM11AXHELtfModeSel = "ofdm11AXHELtfModeSel";

      public const string SpecFlatnessV = "SpecFlatnessV";
      public const string SpecFlatnessMean = "SpecFlatnessMean";
      public const string SpecFlatnessAbs = "SpecFlatnessAbs";
      public const string IsPassed = "PassFailTest";
      public const string OFDMStdOut = "OFDMStdOut";
      public const string InfoType = "InfoType";
      public const string MCSIndex = "MCSIndex";
      public const string OFDMFFTLength = "ofdmFftLength";
      public const string BebopSuccess = "BebopSuccess";
      public const string CaptureSuccess = "CaptureSuccess";

      public const string MaxIndexToUpperInA = "MaxIndexToUpperInA";
      public const string MinIndexToLowerInA = "MinIndexToLowerInA";
      public const string MaxValueToUpperInA = "MaxValueToUpperInA";
      public const string MinValueToLowerInA = "MinValueToLowerInA";
      public const string MaxDeltaToUpperInA = "MaxDeltaToUpperInA";
      public const string MinDeltaToLowerInA = "MinDeltaToLowerInA";
      public const string MaxIndexToUpperInB = "MaxIndexToUpperInB";
      public const string MinIndexToLowerInB = "MinIndexToLowerInB";
      public const string MaxValueToUpperInB = "MaxValueToUpperInB";
      public const string MinValueToLowerInB = "MinValueToLowerInB";
      public const string MaxDeltaToUpperInB = "MaxDeltaToUpperInB";
      public const string MinDeltaToLowerInB = "MinDeltaToLowerInB";

      public const string WorstMargin = "WorstMargin";
      public const string WorstMarginIndex = "WorstMarginIndex";

      public const string SampleRate = "SampleRate";

      public const string Actual_DataFormat = "ActualDataFormat";
      public const string Actual_IFBW = "ActualIFBW";
      public const string Actual_SampleInterval = "ActualSampleInterval";
      public const string Actual_AcquisitionTime = "ActualAcquisitionTime";
      public const string Actual_AcquisitionPoints = "ActualAcquisitionPoints";

      public const string MeasuredBurstPoints = "MeasuredBurstPoints";
      public const string FullBurstWidth = "FullBurstWidth";
      public const string MeasuredBurstStartTime = "MeasuredBurstStartTime";
      public const string MeasuredBurstStopTime = "MeasuredBurstStopTime";

      public const string CurrentOutputPwr_Averaged = "CurrentOutputPwr_Averaged";
      public const string ErrorsAndWarnings = "ErrorsAndWarnings";

    }
    /// <summary>
    /// The standard and bandwidth the user selects, read through RadioStd. It decides the
    /// trigger-delay shift and handler mode in SetupTask, and which branch CalcaulteLimits takes.
    /// Its member order differs from RadioFormatInfoType, so the code maps one to the other in
    /// branches and never by cast.
    /// </summary>
    public enum RadioStandType {
      STD_A,
      G_OFDM,
      STD_N_20,
      STD_N_40,
      STD_AC_20,
      STD_AC_40,
      STD_AC_80,
      STD_AC_160,
      STD_AH_1,
      STD_AH_2,
      STD_AH_4,
      STD_AH_8,
      STD_AH_16,
      STD_AX_20,
      STD_AX_40,
      STD_AX_80,
      STD_AX_160
    };

    /// <summary>
    /// CalcaulteLimits casts the handler's ofdm11ahSubcarStdData output to this enum, so member
    /// order fixes which integer means which layout. Get11ahInfoTypeInt maps 1M, 2M and 2M_D1M,
    /// plus the plain, D1M and D2M members for 4M, 8M and 16M. The _Sig members and SubcarStdUnknow
    /// fall through to AH_1.
    /// </summary>
    public enum Ofdm11ahSubcarStdDataType {
      SubcarStd1M,
      SubcarStd2M,
      SubcarStd2M_D1M,
      SubcarStd2M_Sig,

      SubcarStd4M,
      SubcarStd4M_D1M,
      SubcarStd4M_D2M,
      SubcarStd4M_Sig,

      SubcarStd8M,
      SubcarStd8M_D1M,
      SubcarStd8M_D2M,
      SubcarStd8M_Sig,

      SubcarStd16M,
      SubcarStd16M_D1M,
      SubcarStd16M_D2M,
      SubcarStd16M_Sig,

      SubcarStdUnknow
    };

    /// <summary>
    /// Row index into Max_Subcarr, Segment1_subCarr and Segment2_subCarr. The explicit values 0..23
    /// must match the table rows, because CalculateSpectralFlatness indexes all three tables with
    /// the value directly. CalcaulteLimits chooses the row and publishes it as InfoType.
    /// </summary>
    public enum RadioFormatInfoType {
      AG_OR_N_20_LEGACY = 0,
      N_AC_20 = 1,
      N_AC_40_NONHT_OR_MCS32 = 2,
      N_AC_40 = 3,
      AC_80_NONHT = 4,
      AC_80 = 5,
      AC_160_NONHT = 6,
      AC_160 = 7,
      AH_1 = 8,
      AH_2 = 9,
      AH_2_D1 = 10,
      AH_4 = 11,
      AH_4_D1 = 12,
      AH_4_D2 = 13,
      AH_8 = 14,
      AH_8_D1 = 15,
      AH_8_D2 = 16,
      AH_16 = 17,
      AH_16_D1 = 18,
      AH_16_D2 = 19,
      AX_20 = 20,
      AX_40 = 21,
      AX_80 = 22,
      AX_160 = 23,
      // The names WlanEvmMac uses, on the rows of their subcarrier layout.
      Type_802_11a = AG_OR_N_20_LEGACY,
      /// <summary>
      /// Several aliases share one value; for example, 802.11a and 802.11p both name row 0, so
      /// turning a value back into a name can yield any of its aliases.
      /// </summary>
      Type_802_11p = AG_OR_N_20_LEGACY,
      Type_802_11n = N_AC_20,
      Type_802_11n_40 = N_AC_40,
      Type_802_11ac_20_40 = N_AC_20,
      Type_802_11ac_80 = AC_80,
      Type_802_11ac_160 = AC_160,
      Type_802_11ac_80p80 = AC_80,
      Type_Spect_Flatness_11ax = AX_20,
      Type_Spect_Flatness_11ax_RU = AX_20,
      Type_Spect_Flatness_11ax_DL_SU = AX_20,
      Type_Spect_Flatness_11ax_UL_SU = AX_20
    };

    /// <summary>
    /// Severity stored with each error table entry; CheckBebopError decides success from the
    /// numeric code alone and does not read this level.
    /// </summary>
    private enum WlanErrorLevel {
      ERROR,
      WARNING,
      INFO
    }

    /// <summary>
    /// Counts floats, not complex points: GetPhysicsResults compares it with twice the acquisition
    /// points, so at most 2,000,000 IQ pairs are accepted.
    /// </summary>
    public const int MAX_NUM_OF_SAMPLES = 4000000;
    /// <summary>
    /// 25 MHz, written into the base IFBW variable as its default in ConstructVariables.
    /// </summary>
    public const double INFO_BW = 25000000;
    /// <summary>
    /// Written into every published result value by ClearVectors when there is no valid flatness
    /// result.
    /// </summary>
    public const int INVALID_RESULT_INTVALUE = -999;
    public const double INVALID_RESULT_VALUE = Double.NaN;
    public const double INVALID_FREQ_VALUE = -999.0 * 10000000;
    public const float VOLTS_SQ_TO_0DBM_FOR_50OHM = 10;
    private const double INTERNAL_PRE_TRIGGER_VALUE = 0;

    /// <summary>
    /// Cleared in Execute and set only after the handler succeeds and results have been
    /// transferred; ExecutePostAcqProcess publishes it as BebopSuccess. Declared volatile so that a
    /// write on one thread is seen on another.
    /// </summary>
    private volatile bool m_dataValid;
    /// <summary>
    /// Guards SetupTask, the Execute signal, and the preparation or release of resources in the
    /// Enabled setter.
    /// </summary>
    private object m_lock = new Object();
    private bool m_disposed = false;

    /// <summary>
    /// Sample rate as the reciprocal of the acquisition handler's SampleInterval; for example, an
    /// interval of 1e-8 gives 1e8. It stays at 1 until the first capture arrives.
    /// </summary>
    private double m_sampleRate = 1d;
    // The trigger delay the capture takes: the user's, moved earlier for the standard in SetupTask.
    private double m_triggerDelay;
    /// <summary>
    /// Whether the adjusted delay is applied. SetupTask turns it on whenever it shifts the delay,
    /// even if the user had the delay off.
    /// </summary>
    private bool m_triggerDelayState;
    // This is used for the mode 'CaptureBuffer'
    private int m_maxIQPoints = IoUtils.MaxIQPoints;
    private int m_actualAcquisitionPoints = 0;
    /// <summary>
    /// Interleaved I/Q floats passed to the handler as InputData; filled from the acquisition or
    /// from a capture file.
    /// </summary>
    private ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();
    /// <summary>
    /// Flatness per subcarrier in dB relative to the segment 1 reference, at position subcarrier +
    /// Max_Subcarr; registered as the SpecFlatnessV output.
    /// </summary>
    private ArraySegmentEx<float> m_specFlatnessVr = new ArraySegmentEx<float>();
    /// <summary>
    /// Linear magnitude sqrt(I²+Q²) of each subcarrier of the averaged trace.
    /// </summary>
    private ArraySegmentEx<float> m_flatnessLevelVr = new ArraySegmentEx<float>();
    /// <summary>
    /// The same magnitudes in dB, as 20·log10 of the amplitude.
    /// </summary>
    private ArraySegmentEx<float> m_flatnessLevelDBVr = new ArraySegmentEx<float>();
    /// <summary>
    /// Equalized channel response as interleaved I/Q after optional averaging; this is the input
    /// CalculateSpectralFlatness judges.
    /// </summary>
    private ArraySegmentEx<float> m_averagedTrace = new ArraySegmentEx<float>();
    /// <summary>
    /// Maps handler error codes to a status bit and a message for CheckBebopError.
    /// </summary>
    private readonly WlanMacErrorTable m_macErrorTable = null;

    /// <summary>
    /// Outcome of the last handler run. CheckBebopError sets it from the error code, and
    /// ExecuteDemodMeasurement resets it to false after a successful transfer.
    /// </summary>
    private bool m_bebopSuccess = false;
    /// <summary>
    /// Demodulation handler, created in Initialize. The Enabled setter, SetupTask, the processing
    /// path and Dispose all use it.
    /// </summary>
    private SpectralFlatnessBebopHandler m_bebop = null;
    /// <summary>
    /// The handler comes from EventHandlerFactory.Create, so the instance is kept here to let
    /// Dispose unsubscribe exactly the delegate that Initialize added.
    /// </summary>
    private EventHandler m_bebopCompletedEventHandler = null;
    #region Limit parameter
    /// <summary>
    /// Limits in dB relative to the segment 1 reference, set through the Limit properties. All four
    /// start at 0, so until they are set, any tested subcarrier that is not exactly at the
    /// reference fails.
    /// </summary>
    double m_limitAUpper = 0.0;
    double m_limitBUpper = 0.0;
    double m_limitALower = 0.0;
    double m_limitBLower = 0.0;
    #endregion

    #region Data transfer parameters
    /// <summary>
    /// Latest results of CalculateSpectralFlatness for segment A (segment 1) and segment B (segment
    /// 2). For each segment they hold the highest and lowest relative dB value, the signed
    /// subcarrier number of each, and each value's distance to its limit. CalcaulteLimits copies
    /// them into the published variables.
    /// </summary>
    private int m_maxIndexToUpperInA = 0;
    private int m_minIndexToLowerInA = 0;
    private double m_maxValueToUpperInA = 0.0f;
    private double m_minValueToLowerInA = 0.0f;
    private double m_maxDeltaToUpperInA = 0.0f;
    private double m_minDeltaToLowerInA = 0.0f;
    private int m_maxIndexToUpperInB = 0;
    private int m_minIndexToLowerInB = 0;
    private double m_maxValueToUpperInB = 0.0f;
    private double m_minValueToLowerInB = 0.0f;
    private double m_maxDeltaToUpperInB = 0.0f;
    private double m_minDeltaToLowerInB = 0.0f;
    #endregion

    /// <summary>
    /// Builds only the error table. Variables are set up in ConstructVariables and the handler in
    /// Initialize.
    /// </summary>
    public SpectralFlatnessWlan() {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SpectralFlatnessWlan", "SpectralFlatnessWlan");
      m_macErrorTable = new WlanMacErrorTable();
    }

    /// <summary>
    /// Registers this measurement's variables with their defaults: handler settings, averaging
    /// state, the success flags, and the output and result values that later steps overwrite.
    /// </summary>
    protected override void ConstructVariables() {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "SpectralFlatnessWlan");
      // Must run before the lines below, which assign IFBW and TriggerDelay by index rather than
      // adding them, so those entries must already exist.
      base.ConstructVariables();

      // Mac Blackboard variables

      m_Variables.Add("RadioStd", RadioStandType.STD_A);

      m_Variables.Add("CaptureOffset", 0.0);
      m_Variables["IFBW"].Value = INFO_BW;
      // -100 µs. For a triggered capture, SetupTask moves this further: with the delay enabled,
      // 802.11n turns -100 µs into -102 µs.
      m_Variables["TriggerDelay"].Value = -100e-6;
      m_Variables.Add("TriggerInterpolatorTimeSr", 0.0);
      m_Variables.Add("TriggerDelaySr", 0.0);
      m_Variables.Add("SampleRate", 0.0);
      // Null until a server is assigned. Initialize passes this value to the handler's constructor
      // only when it creates the handler, so it has to be set before Initialize.
      m_Variables.Add("BebopServer", null);

      // Capture Buffer Variables
      m_Variables.Add("DataSource", DataSourceType.Inputs);

      // Variables
      m_Variables.Add("Average State", false);
      // Average Number is stored but not read in the averaging shown here; Average Counter is the
      // weight that DoAverageTrace uses.
      m_Variables.Add("Average Number", 10);
      m_Variables.Add("Average Counter", 0);
      m_Variables.Add("BebopSuccess", false);
      m_Variables.Add("CaptureSuccess", false);

      // OFDM flatness-specific parameters
      m_Variables.Add("ofdmDataModAuto", true);      // Be able to detect the modulation
      m_Variables.Add("ofdmDataModFmtIn", SpectralFlatnessBebopHandler.DataModFmt.BPSK);
      m_Variables.Add("ofdmDoBurstSearching", false);
      m_Variables.Add("ofdmEqTraining", SpectralFlatnessBebopHandler.EqTraininType.CHAN_EST);
      m_Variables.Add("ofdmGuardIntervalLength", 0.25);   // 1/4
      m_Variables.Add("ofdmMaximumResultLength", 60);     // Default: 60
      m_Variables.Add("ofdmMeasInt", 60);                 // Default: 60
      m_Variables.Add("ofdmMeasOffset", 0);
      m_Variables.Add("ofdmMirrorFreq", false);
      m_Variables.Add("ofdmResultLengthAuto", true);
      m_Variables.Add("ofdmResultLengthIn", 60);
      m_Variables.Add("ofdmStd", SpectralFlatnessBebopHandler.OFDMStd.STD_11A);
      m_Variables.Add("ofdmSubcarrierIndex", 1);
      m_Variables.Add("ofdmSubcarrierSelect", SpectralFlatnessBebopHandler.SubCarSelType.ALL);
      // 312.5 kHz.
      m_Variables.Add("ofdmSubcarrierSpacing", 312500.0);
      m_Variables.Add("ofdmSymbolTimeAdjust", -3.125);
      m_Variables.Add("ofdmSyncType", SpectralFlatnessBebopHandler.SyncType.SHORT);
      m_Variables.Add("ofdmTrkAmp", false);
      m_Variables.Add("ofdmTrkPhase", true);   // Default: true
      m_Variables.Add("ofdmTrkTiming", false);
      m_Variables.Add("ofdmUndoEq", false);
      m_Variables.Add("ofdmFftLength", 64);    // 1M

      // OFDM flatness-specific extra parameters for 2x LTE
      m_Variables.Add("ofdm11axDataSubcarSpacing", 78125.0);
      m_Variables.Add("ofdm11AXHELtfMode", 2);
      m_Variables.Add("ofdm11AXHELtfModeSel", SpectralFlatnessBebopHandler.BurstInfoSel.Man);
      m_Variables.Add("ofdmGuardIntervalSel", SpectralFlatnessBebopHandler.BurstInfoSel.Man);

      // Output Variables
      m_Variables.Add("SpecFlatnessV", m_specFlatnessVr);
      m_Variables.Add("PassFailTest", false);
      // CalcaulteLimits overwrites this with the detected standard code, and
      // ExecuteDemodMeasurement writes 2 when demodulation fails.
      m_Variables.Add("OFDMStdOut", 0);
      m_Variables.Add("InfoType", 0);
      m_Variables.Add("MCSIndex", 0);

      // Measure result variables
      //   Result Settings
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
    }

    /// <summary>
    /// Runs only once, because the m_disposed guard turns repeat calls into no-ops. Only the
    /// disposing path touches the handler: it unsubscribes OnBebopDone, disables the handler and
    /// disposes it. The reference is dropped on both paths before the base class releases its own
    /// resources.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (m_disposed) return;

      if (disposing) {
        if (m_bebop != null) {
          m_bebop.Completed -= m_bebopCompletedEventHandler;
          m_bebop.Enabled = false;
          m_bebop.Dispose();
        }
      }
      m_bebop = null;

      base.Dispose(disposing);
      m_disposed = true;
    }

    /// <summary>
    /// True to enable; false to disable.
    /// </summary>
    public override bool Enabled {
      get {
        return m_Enabled;
      }
      // Passes the state to the base class and the handler, then prepares or releases resources
      // under m_lock so this cannot interleave with SetupTask or the Execute signal. m_bebop is
      // used without a null check, so Initialize must have run first.
      set {
        base.Enabled = value;
        m_bebop.Enabled = value;

        lock (m_lock) {
          if (value)
            PrepareResources();
          else
            ReleaseResources();
        }
      }
    }

    /// <summary>
    /// Initializes the IMac object with the measurement handler.
    /// </summary>
    /// <param name="handler">IMac handler to bind this object to.</param>
    public override void Initialize(IMac handler) {
      // Creates the handler only on the first call, with the BebopServer current at that moment.
      // Every call then registers the array manager observer, initializes the handler and
      // subscribes OnBebopDone.
      base.Initialize(handler);
      if (m_bebop == null) {
        m_bebop = new SpectralFlatnessBebopHandler(BebopServer);
      }
      m_bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
      m_bebop.Initialize(handler);

      m_bebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
      m_bebop.Completed += m_bebopCompletedEventHandler;
    }

    /// <summary>
    /// Reserves capacity, then sets each length to 0. The 2048 floats cover the widest format,
    /// AX_160, whose Max of 1012 gives 2025 subcarriers. The averaged trace's 2 * 2048 = 4096
    /// floats hold that format's 4050 interleaved I/Q values, and the raw buffer holds
    /// m_maxIQPoints complex points.
    /// </summary>
    protected override void OnAllocateArraySegments(object sender, EventArgs args) {
      base.OnAllocateArraySegments(sender, args);
      AllocSegment(m_iqRawDataVr, 2 * m_maxIQPoints).Resize(0);
      AllocSegment(m_specFlatnessVr, 2048).Resize(0);
      AllocSegment(m_flatnessLevelVr, 2048).Resize(0);
      AllocSegment(m_flatnessLevelDBVr, 2048).Resize(0);
      AllocSegment(m_averagedTrace, 2 * 2048).Resize(0);
    }

    /// <summary>
    /// Called to prepare this object for execution.
    /// </summary>
    public override void Setup() {
      // Does nothing while disabled. Otherwise it clears the abort flag, so a run aborted earlier
      // can execute again, and then runs SetupTask under m_lock.
      if (!m_Enabled)
        return;

      m_Aborted = false;
      lock (m_lock) {
        SetupTask();
      }
    }

    /// <summary>
    /// Sets the trigger delay for the capture, then runs the base setup, chooses the handler mode
    /// and the burst-search flag from RadioStd and the trigger source, and finally sets up the
    /// handler. Any RadioStd value outside the branches leaves the handler mode as it was.
    /// </summary>
    protected override void SetupTask() {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "SpectralFlatnessWlan");
      ADCDither = AdcDither.Auto;

      // The trigger delay is moved earlier to capture the preamble ahead of the trigger. It moves
      // 2 µs for the n/ac/ax/ah standards and 1 µs for a/g. When a delay is already enabled, the
      // offset adds to it; the user's setting stays as set.
      m_triggerDelay = TriggerDelay;
      m_triggerDelayState = TriggerDelayState;
      // With an immediate trigger the delay is not shifted, and further down burst searching is
      // switched on instead.
      if (TriggerSource != Agilent.SA.MAC.PhysicsEnums.TriggerSource.Immediate) {
        // Calculate Trigger delay to compensate additional fft cost 
        if (RadioStd == RadioStandType.STD_N_20 || RadioStd == RadioStandType.STD_N_40
          || RadioStd == RadioStandType.STD_AC_20 || RadioStd == RadioStandType.STD_AC_40
          || RadioStd == RadioStandType.STD_AC_80 || RadioStd == RadioStandType.STD_AC_160
          || RadioStd == RadioStandType.STD_AX_20 || RadioStd == RadioStandType.STD_AX_40
          || RadioStd == RadioStandType.STD_AX_80 || RadioStd == RadioStandType.STD_AX_160
          || RadioStd == RadioStandType.STD_AH_1 || RadioStd == RadioStandType.STD_AH_2
          || RadioStd == RadioStandType.STD_AH_4 || RadioStd == RadioStandType.STD_AH_8
          || RadioStd == RadioStandType.STD_AH_16) {
          // For example, an enabled delay of 5 µs becomes 3 µs, and a disabled delay becomes an
          // enabled -2 µs.
          if (m_triggerDelayState) {
            m_triggerDelay -= 2e-6;
          }
          else {
            m_triggerDelayState = true;
            m_triggerDelay = (-2e-6);
          }
        }

        else if (RadioStd == RadioStandType.STD_A || RadioStd == RadioStandType.G_OFDM) {
          // The same rule with 1 µs: an enabled 5 µs becomes 4 µs, and a disabled delay becomes an
          // enabled -1 µs.
          if (m_triggerDelayState) {
            m_triggerDelay -= 1e-6;
          }
          else {
            m_triggerDelayState = true;
            m_triggerDelay = (-1e-6);
          }
        }
      }
      base.SetupTask();

      // Mode selection decide
      if (RadioStd == RadioStandType.STD_A || RadioStd == RadioStandType.G_OFDM) {
        // Standards a and g use the OFDM mode and also overwrite OFDMStd with 11A or DSSSOFDM on
        // every setup, so a user value for OFDMStd does not survive for them. n/ac use FOFDM, ax
        // uses FOFDM11ax and ah uses FOFDM11ah.
        m_bebop.Variables["WlanBebopModeName"].Value
          = SpectralFlatnessBebopHandler.ModeName.OFDM;
        if (RadioStd == RadioStandType.STD_A) {
          m_Variables[NameStrings.OFDMStd].Value = SpectralFlatnessBebopHandler.OFDMStd.STD_11A;
        }
        else {
          m_Variables[NameStrings.OFDMStd].Value = SpectralFlatnessBebopHandler.OFDMStd.DSSSOFDM;
        }
      }

      else if (RadioStd == RadioStandType.STD_N_20 || RadioStd == RadioStandType.STD_N_40
        || RadioStd == RadioStandType.STD_AC_20 || RadioStd == RadioStandType.STD_AC_40
        || RadioStd == RadioStandType.STD_AC_80 || RadioStd == RadioStandType.STD_AC_160) {
        m_bebop.Variables["WlanBebopModeName"].Value
          = SpectralFlatnessBebopHandler.ModeName.FOFDM;
      }
      else if (RadioStd == RadioStandType.STD_AX_20 || RadioStd == RadioStandType.STD_AX_40
        || RadioStd == RadioStandType.STD_AX_80 || RadioStd == RadioStandType.STD_AX_160) {
        m_bebop.Variables["WlanBebopModeName"].Value
          = SpectralFlatnessBebopHandler.ModeName.FOFDM11ax;
      }
      else if (RadioStd == RadioStandType.STD_AH_1 || RadioStd == RadioStandType.STD_AH_2
        || RadioStd == RadioStandType.STD_AH_4 || RadioStd == RadioStandType.STD_AH_8
        || RadioStd == RadioStandType.STD_AH_16) {
        m_bebop.Variables["WlanBebopModeName"].Value
          = SpectralFlatnessBebopHandler.ModeName.FOFDM11ah;
      }

      // Obtain the burst info from MAC or bebop directly
      if (TriggerSource == Agilent.SA.MAC.PhysicsEnums.TriggerSource.Immediate) {
        // Burst searching is on only for an immediate trigger. The flag reaches the handler as
        // both ofdmDoBurstSearching and fofdmBurstMode in TransferParameterVariablesToBebop.
        m_Variables[NameStrings.OFDMDoBurstSearching].Value = true;
      }
      else {
        m_Variables[NameStrings.OFDMDoBurstSearching].Value = false;
      }

      // Setup Bebop
      m_bebop.Setup();
      m_IoSettings.Dirty = false;
    }

    /// <summary>
    /// The base class fills the acquisition handler first. The two assignments after it must stay
    /// after that call, because they replace the user's trigger delay with the one SetupTask
    /// adjusted.
    /// </summary>
    protected override void SetupParameterForIqAcqHandler() {
      base.SetupParameterForIqAcqHandler();
      m_IQAcqHandler.TriggerDelay = m_triggerDelay;
      m_IQAcqHandler.TriggerDelayState = m_triggerDelayState;
    }

    /// <summary>
    /// Returns at once when disabled or aborted. Otherwise it pushes the current TriggerLevel to
    /// the acquisition handler only if the value differs, clears the status bits and the valid
    /// flag, and signals m_Thread's Execute event under m_lock.
    /// </summary>
    public override void Execute() {
      if (!m_Enabled || m_Aborted)
        return;

      // Forward the trigger level to the IQ acquisition handler
      var level = (double)m_Variables["TriggerLevel"].Value;
      var bebopLevel = (double)m_IQAcqHandler.Variables["TriggerLevel"].Value;
      if (level != bebopLevel) {
        m_IQAcqHandler.Variables["TriggerLevel"].Value = level;
      }

      StatusBits.Clear();
      m_dataValid = false;
      lock (m_lock) {
        m_Thread.SignalEvent("Execute");
      }    
    }

    /// <summary>
    /// Chooses where samples come from. With the Inputs source, the adjusted trigger settings go to
    /// the acquisition handler before the base acquisition runs; any other source reads a capture
    /// file instead.
    /// </summary>
    protected override void ExecuteTask() {
      if (m_Aborted) {
        return;
      }
      if (DataSource == DataSourceType.Inputs) {

        // Transfer MAC parameters to Iq Acq Handler
        SetupParameterForIqAcqHandler();
        base.ExecuteTask();
      }
      else {
        RunBebopEngineForCaptureBuffer();
        
      }
    }

    /// <summary>
    /// The flag is set before the handler is aborted, so ExecutePostAcqProcess and
    /// RunBebopEngineForCaptureBuffer, which both check m_Aborted, stop before publishing results.
    /// </summary>
    protected override void AbortTask() {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "SpectralFlatnessWlan");

      // Set Aborted
      m_Aborted = true;

      // Abort bebop
      if (m_bebop != null) m_bebop.Abort();

      // Call base AbortTask();
      base.AbortTask();
    }

    protected override void OnAcqDataReady(object source, EventArgs args) {
      base.OnAcqDataReady(source, args);
    }

    /// <summary>
    /// Copies the acquired IQ and rejects captures that are too short, setting CaptureSuccess. It
    /// then records the actual acquisition values and status, runs the handler and publishes
    /// BebopSuccess. Every exit after the abort and null-handler checks raises the completed event,
    /// except the second abort check, which sits just before the handler runs.
    /// </summary>
    protected override void ExecutePostAcqProcess() {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "SpectralFlatnessWlan");

      if (m_Aborted)
        return;

      if (m_IQAcqHandler == null)
        return;

      // Copy IQ capture from Physics
      if (GetPhysicsResults() == false) {
        // Completion is still signalled, with CaptureSuccess false and the result values left over
        // from the previous run.
        m_Variables[SpectralFlatnessWlan.NameStrings.CaptureSuccess].Value = false;
        SafeInvokeCompletedEvent(this, EventArgs.Empty);
        return;
      }

      // Store result to variables
      m_sampleRate = 1 / m_IQAcqHandler.SampleInterval;

      // Minimum number of captured points required
      int ofdmMinBurstLen = 106;
      int ofdmMeasureOffset = 0;
      int minLen = ofdmMinBurstLen + ofdmMeasureOffset;
      if ((m_IQAcqHandler.ActualAcquisitionPoints - ofdmMeasureOffset) < minLen || m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null) {
        m_Variables[SpectralFlatnessWlan.NameStrings.CaptureSuccess].Value = false;
        SafeInvokeCompletedEvent(this, EventArgs.Empty);
        return;
      }
      else {
        m_Variables[SpectralFlatnessWlan.NameStrings.CaptureSuccess].Value = true;
      }

      // These keys back the Actual_* result properties.
      m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
      m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
      m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
      m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;

      // Copy errors and Warnings
      StatusBits.Clear();
      // StatusBits was cleared just before this call, which matters because CopyStatusTable uses
      // Hashtable.Add, and that throws on a key that is already present.
      CopyStatusTable(m_IQAcqHandler.StatusBits, StatusBits);

      if (m_Aborted) return;

      // Call Bebop
      TransferBebopToMac();
      // Mirrors m_dataValid, which ExecuteDemodMeasurement sets true only when the handler
      // succeeded.
      m_Variables[NameStrings.BebopSuccess].Value = m_dataValid;

      SafeInvokeCompletedEvent(this, null);
    }

    private bool GetPhysicsResults() {
      m_actualAcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints * 2;
      if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null) {
        MessageLogger.Instance.Publish("SpectralFlatnessWlan.GetPhysicsResults: Couldn't IQ captured correctly.", System.Diagnostics.EventLogEntryType.Warning);
        return false;
      }

      if (m_actualAcquisitionPoints > MAX_NUM_OF_SAMPLES)
      {
        MessageLogger.Instance.Publish("SpectralFlatnessWlan.GetPhysicsResults: Captured length exceed the limit(4MSa)", System.Diagnostics.EventLogEntryType.Warning);
        return false;
      }

      if (m_iqRawDataVr.Length != m_actualAcquisitionPoints) {
        m_iqRawDataVr.Resize(m_actualAcquisitionPoints);
      }

      m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_actualAcquisitionPoints);

      return true;
    }

    /// <summary>
    /// Shared by the acquisition, file and reprocess paths. SampleRate must be stored before
    /// ExecuteDemodMeasurement, because TransferParameterVariablesToBebop sends it to the handler
    /// as ofdmSamplingFrequency and fofdmSmpFreq. AcquisitionPoints is the complex count, half the
    /// float length, so 2,000 floats give 1,000 points.
    /// </summary>
    private void TransferBebopToMac() {
      // Transfer capture parameters
      m_sampleRate = 1 / m_IQAcqHandler.SampleInterval;
      m_Variables[NameStrings.SampleRate].Value = m_sampleRate;

      // Transfer Inpur IQ to Bebop Data
      int length = m_iqRawDataVr.Length;
      m_bebop.Variables["InputData"].Value = m_iqRawDataVr;
      m_bebop.Variables["AcquisitionPoints"].Value = length / 2;

      // Execute Demodulation
      ExecuteDemodMeasurement();
    }

    /// <summary>
    /// Sends the parameters, runs the handler, and reads its error code with CheckBebopError as
    /// soon as Execute returns. On success the trace is averaged and judged, m_dataValid is set,
    /// and m_bebopSuccess is reset for the next run. On failure PassFail becomes false, OFDMStdOut
    /// becomes 2, and ClearVectors resets the vectors and the published values.
    /// </summary>
    private void ExecuteDemodMeasurement() {

      // Setup Bebop parameter
      TransferParameterVariablesToBebop();

      // Execute Demodulation
      m_bebop.Execute();

      // Check Bebop result
      CheckBebopError();
      if (m_bebopSuccess) {
        // Transfer Bebop results
        TransferBebopResults();
        m_dataValid = true;
        m_bebopSuccess = false;
      }
      else {
        PassFail = false;
        OFDMStdOut = 2;
        ClearVectors();
        return;
      }
    }

    private void DoAverageTrace() {
      // Average equalized channel response averaged some number of time.
      ArraySegmentEx<float> measuredEqTrace;
      if (RadioStd == RadioStandType.STD_A || RadioStd == RadioStandType.G_OFDM) {
        measuredEqTrace = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEqualizationFrequencyResponseVector"].Value;
      }
      else {
        measuredEqTrace = (ArraySegmentEx<float>)m_bebop.Variables["fofdmEqChanFreqV"].Value;
      }
      // The length follows the current trace. When n is 0, or averaging is off, the old contents
      // are replaced outright. The counter is only read here, never advanced.
      m_averagedTrace.Resize(measuredEqTrace.Length);
      // -------------------
      if (AverageState == false) {
        measuredEqTrace.CopyTo(m_averagedTrace);
      }
      else {
        for (int i = 0; i < measuredEqTrace.Length; i++) {
          if (AverageCounter == 0) {
            m_averagedTrace[i] = (float)measuredEqTrace[i];
          }
          else {
            m_averagedTrace[i] = ((AverageCounter - 1) * (float)m_averagedTrace[i] + (float)measuredEqTrace[i]) / AverageCounter;
          }
        }
      }
    }
    /// <summary>
    /// Averaging must come first, because CalcaulteLimits judges m_averagedTrace.
    /// </summary>
    private void TransferBebopResults() {
      // Average trace
      DoAverageTrace();
      // Flatness Calculation
      CalcaulteLimits();

    }

    /// <summary>
    /// Picks the table row from RadioStd and the format the handler detected, runs
    /// CalculateSpectralFlatness, and publishes PassFail, InfoType, OFDMStdOut and the twelve
    /// segment values. For 20 MHz n/ac, a nonzero ofdm11acStd selects N_AC_20 and zero selects the
    /// legacy row. For 40 MHz, MCS 32 or ofdm11acStd 5 selects the non-HT row. At 80 and 160 MHz,
    /// ofdm11acStd 10 or 11 selects the non-HT row. a and g stay on row 0 with code 0.
    /// </summary>
    private void CalcaulteLimits() {
      int infoType = 0;
      int ofdmStd = 0;
      if (RadioStd == RadioStandType.STD_A || RadioStd == RadioStandType.G_OFDM) {
        ofdmStd = 0;
        infoType = 0;
      }
      else if (RadioStd == RadioStandType.STD_N_20 || RadioStd == RadioStandType.STD_AC_20) {
        // Fetch updated result from Bebop      
        ofdmStd = (int)m_bebop.Variables["ofdm11acStd"].Value;
        int ofdm11acMCS = (int)m_bebop.Variables["ofdm11acMCS"].Value;
        MCSIndex = ofdm11acMCS;
        // Detect/Assign info type according to ofdm11acStd
        if (ofdmStd != 0) {
          infoType = (int)RadioFormatInfoType.N_AC_20;
        }
        else {
          infoType = (int)RadioFormatInfoType.AG_OR_N_20_LEGACY;
        }
      }

      else if (RadioStd == RadioStandType.STD_N_40 || RadioStd == RadioStandType.STD_AC_40) {
        // Fetch updated result from Bebop
        int ofdm11acMCS = (int)m_bebop.Variables["ofdm11acMCS"].Value;
        ofdmStd = (int)m_bebop.Variables["ofdm11acStd"].Value;
        MCSIndex = ofdm11acMCS;
        // Detect/Assign info type according to ofdm11acStd and ofdm11acMCS
        if (ofdm11acMCS == 32 || ofdmStd == 5) {
          infoType = (int)RadioFormatInfoType.N_AC_40_NONHT_OR_MCS32;
        }
        else {
          infoType = (int)RadioFormatInfoType.N_AC_40;
        }
      }
      else if (RadioStd == RadioStandType.STD_AC_80) {
        // Fetch updated result from Bebop
        ofdmStd = (int)m_bebop.Variables["ofdm11acStd"].Value;
        // Detect/Assign info type according to ofdm11acStd
        if (ofdmStd == 10) {
          infoType = (int)RadioFormatInfoType.AC_80_NONHT;
        }
        else {
          infoType = (int)RadioFormatInfoType.AC_80;
        }
      }
      else if (RadioStd == RadioStandType.STD_AC_160) {
        // Fetch updated result from Bebop
        ofdmStd = (int)m_bebop.Variables["ofdm11acStd"].Value;
        // Detect/Assign info type according to ofdm11acStd
        if (ofdmStd == 11) {
          infoType = (int)RadioFormatInfoType.AC_160_NONHT;
        }
        else {
          infoType = (int)RadioFormatInfoType.AC_160;
        }
      }
      else if (RadioStd == RadioStandType.STD_AH_1 || RadioStd == RadioStandType.STD_AH_2 ||
          RadioStd == RadioStandType.STD_AH_4 || RadioStd == RadioStandType.STD_AH_8
          || RadioStd == RadioStandType.STD_AH_16) {
        // Fetch updated result from Bebop
        Ofdm11ahSubcarStdDataType ohofdm11ahSubcarStdData = (Ofdm11ahSubcarStdDataType)m_bebop.Variables["ofdm11ahSubcarStdData"].Value;
        infoType = Get11ahInfoTypeInt(ohofdm11ahSubcarStdData);
        // The ah output code starts at 12 for AH_1 and rises with the row: AH_4_D1 (row 12) gives
        // 12 + (12 - 8) = 16.
        ofdmStd = 12 + (infoType - (int)RadioFormatInfoType.AH_1);
      }
      else if (RadioStd == RadioStandType.STD_AX_20) {
        infoType = (int)RadioFormatInfoType.AX_20;
        // ax codes are the row plus 4: AX_20 (row 20) gives 24 and AX_160 (row 23) gives 27.
        ofdmStd = infoType + 4;
      }
      else if (RadioStd == RadioStandType.STD_AX_40) {
        infoType = (int)RadioFormatInfoType.AX_40;
        ofdmStd = infoType + 4;
      }
      else if (RadioStd == RadioStandType.STD_AX_80) {
        infoType = (int)RadioFormatInfoType.AX_80;
        ofdmStd = infoType + 4;
      }
      else if (RadioStd == RadioStandType.STD_AX_160) {
        infoType = (int)RadioFormatInfoType.AX_160;
        ofdmStd = infoType + 4;
      }
      // PassFail is the result of the limit checks, or false when the trace length does not match
      // the chosen row.
      PassFail = CalculateSpectralFlatness(m_averagedTrace, infoType);
      InfoType = infoType;
      OFDMStdOut = ofdmStd;

      // Results
      MaxValueInSegA = m_maxValueToUpperInA;
      MaxDeltaToUpperInSegA = m_maxDeltaToUpperInA;
      MaxValueIndexSegA = m_maxIndexToUpperInA;
      MinValueInSegA = m_minValueToLowerInA;
      MinDeltaToLowerInSegA = m_minDeltaToLowerInA;
      MinValueIndexInSegA = m_minIndexToLowerInA;
      MaxValueInSegB = m_maxValueToUpperInB;
      MaxDeltaToUpperInSegB = m_maxDeltaToUpperInB;
      MaxValueIndexSegB = m_maxIndexToUpperInB;
      MinValueInSegB = m_minValueToLowerInB;
      MinDeltaToLowerInSegB = m_minDeltaToLowerInB;
      MinValueIndexInSegB = m_minIndexToLowerInB;
    }

    /// <summary>
    /// Maps the handler's 11ah layout to a table row. Any member without a branch, including the
    /// _Sig members and SubcarStdUnknow, yields AH_1 (row 8). For example, SubcarStd8M_D2M returns
    /// 16.
    /// </summary>
    private int Get11ahInfoTypeInt(Ofdm11ahSubcarStdDataType stdData) {
      RadioFormatInfoType typeInfo = RadioFormatInfoType.AH_1;
      if (stdData == Ofdm11ahSubcarStdDataType.SubcarStd1M) {
        typeInfo = RadioFormatInfoType.AH_1;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd2M) {
        typeInfo = RadioFormatInfoType.AH_2;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd2M_D1M) {
        typeInfo = RadioFormatInfoType.AH_2_D1;
      }

      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd4M) {
        typeInfo = RadioFormatInfoType.AH_4;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd4M_D1M) {
        typeInfo = RadioFormatInfoType.AH_4_D1;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd4M_D2M) {
        typeInfo = RadioFormatInfoType.AH_4_D2;
      }

      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd8M) {
        typeInfo = RadioFormatInfoType.AH_8;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd8M_D1M) {
        typeInfo = RadioFormatInfoType.AH_8_D1;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd8M_D2M) {
        typeInfo = RadioFormatInfoType.AH_8_D2;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd16M) {
        typeInfo = RadioFormatInfoType.AH_16;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd16M_D1M) {
        typeInfo = RadioFormatInfoType.AH_16_D1;
      }
      else if(stdData == Ofdm11ahSubcarStdDataType.SubcarStd16M_D2M) {
        typeInfo = RadioFormatInfoType.AH_16_D2;
      }
      return (int)typeInfo;
    }

    /// <summary>
    /// Judges the current m_averagedTrace again, for example after the limits change, without
    /// demodulating or averaging. It re-reads the handler's last detected format.
    /// </summary>
    public void ReCalcaulteLimits() {
      CalcaulteLimits();
    }
    /// <summary>
    /// Copies the settings into the handler under its OFDM names and again under its fofdm, 11ac,
    /// 11ah and 11ax names, on every run and whichever mode SetupTask chose. Some targets take a
    /// flag in place of a value: fofdmDataModSel gets the auto-modulation flag, fofdmBurstMode the
    /// burst-search flag and fofdmResLenSel the auto result-length flag. ofdmSyncType has no fofdm
    /// counterpart.
    /// </summary>
    private void TransferParameterVariablesToBebop() {
      // OFDM-specific parameters
      m_bebop.Variables["ofdmDataModAuto"].Value
        = m_Variables[NameStrings.OFDMDataModAuto].Value;
      m_bebop.Variables["ofdmDataModFmtIn"].Value
        = m_Variables[NameStrings.OFDMDataModFmtIn].Value;
      m_bebop.Variables["ofdmDoBurstSearching"].Value
        = m_Variables[NameStrings.OFDMDoBurstSearching].Value;
      m_bebop.Variables["ofdmEqTraining"].Value
        = m_Variables[NameStrings.OFDMEqTraining].Value;
      m_bebop.Variables["ofdmGuardIntervalLength"].Value
        = m_Variables[NameStrings.OFDMGuardIntervalLength].Value;
      m_bebop.Variables["ofdmMaximumResultLength"].Value
        = m_Variables[NameStrings.OFDMMaximumResultLength].Value;
      m_bebop.Variables["ofdmMeasInt"].Value
        = m_Variables[NameStrings.OFDMMeasInterval].Value;
      m_bebop.Variables["ofdmMeasOffset"].Value
        = m_Variables[NameStrings.OFDMMeasOffset].Value;
      m_bebop.Variables["ofdmMirrorFreq"].Value
        = m_Variables[NameStrings.OFDMMirrorFreq].Value;
      m_bebop.Variables["ofdmResultLengthAuto"].Value
        = m_Variables[NameStrings.OFDMResultLengthAuto].Value;
      m_bebop.Variables["ofdmResultLengthIn"].Value
        = m_Variables[NameStrings.OFDMResLenIn].Value;
      m_bebop.Variables["ofdmSamplingFrequency"].Value
        = m_Variables[NameStrings.SampleRate].Value;
      m_bebop.Variables["ofdmStd"].Value
        = m_Variables[NameStrings.OFDMStd].Value;
      m_bebop.Variables["ofdmSubcarrierIndex"].Value
        = m_Variables[NameStrings.OFDMSubcarrierIndex].Value;
      m_bebop.Variables["ofdmSubcarrierSelect"].Value
        = m_Variables[NameStrings.OFDMSubcarrierSel].Value;
      m_bebop.Variables["ofdmSubcarrierSpacing"].Value
        = m_Variables[NameStrings.OFDMSubcarrierSpacing].Value;
      m_bebop.Variables["ofdmSymbolTimeAdjust"].Value
        = m_Variables[NameStrings.OFDMSymTimeAdj].Value;
      m_bebop.Variables["ofdmSyncType"].Value
        = m_Variables[NameStrings.OFDMSyncType].Value;
      m_bebop.Variables["ofdmTrkAmp"].Value
        = m_Variables[NameStrings.OFDMTrkAmp].Value;
      m_bebop.Variables["ofdmTrkPhase"].Value
        = m_Variables[NameStrings.OFDMTrkPhase].Value;
      m_bebop.Variables["ofdmTrkTiming"].Value
        = m_Variables[NameStrings.OFDMTrkTiming].Value;
      m_bebop.Variables["ofdmUndoEq"].Value
        = m_Variables[NameStrings.OFDMUndoEq].Value;

      // For flatness only
      m_bebop.Variables["fofdmDataModFmt"].Value
        = m_Variables[NameStrings.OFDMDataModFmtIn].Value;
      m_bebop.Variables["fofdmDataModSel"].Value
        = m_Variables[NameStrings.OFDMDataModAuto].Value;
      m_bebop.Variables["fofdmBurstMode"].Value
        = m_Variables[NameStrings.OFDMDoBurstSearching].Value;
      m_bebop.Variables["fofdmEqTraining"].Value
        = m_Variables[NameStrings.OFDMEqTraining].Value;
      // One FFT length setting feeds both the 11ac input and the 11ah input.
      m_bebop.Variables["ofdm11acFFTLen"].Value
        = m_Variables[NameStrings.OFDMFFTLength].Value;
      m_bebop.Variables["ofdm11ahFFTLen"].Value
        = m_Variables[NameStrings.OFDMFFTLength].Value;

      m_bebop.Variables["fofdmGuardInt"].Value
        = m_Variables[NameStrings.OFDMGuardIntervalLength].Value;
      m_bebop.Variables["ofdm11acGuardIntervalSel"].Value
        = m_Variables[NameStrings.OFDMGuardIntervalSel].Value;
      m_bebop.Variables["ofdm11ahGuardIntervalSel"].Value
        = m_Variables[NameStrings.OFDMGuardIntervalSel].Value;
      m_bebop.Variables["fofdmResLenMax"].Value
        = m_Variables[NameStrings.OFDMMaximumResultLength].Value;
      m_bebop.Variables["fofdmMeasInt"].Value
        = m_Variables[NameStrings.OFDMMeasInterval].Value;
      m_bebop.Variables["fofdmMeasOffset"].Value
        = m_Variables[NameStrings.OFDMMeasOffset].Value;
      m_bebop.Variables["fofdmMirrorFreq"].Value
        = m_Variables[NameStrings.OFDMMirrorFreq].Value;
      m_bebop.Variables["fofdmResLen"].Value
        = m_Variables[NameStrings.OFDMResLenIn].Value;
      m_bebop.Variables["fofdmResLenSel"].Value
        = m_Variables[NameStrings.OFDMResultLengthAuto].Value;
      m_bebop.Variables["fofdmSmpFreq"].Value
        = m_Variables[NameStrings.SampleRate].Value;
      m_bebop.Variables["fofdmSubcarNum"].Value
        = m_Variables[NameStrings.OFDMSubcarrierIndex].Value;
      m_bebop.Variables["fofdmSubcarSel"].Value
        = m_Variables[NameStrings.OFDMSubcarrierSel].Value;
      m_bebop.Variables["fofdmSubcarSpacing"].Value
        = m_Variables[NameStrings.OFDMSubcarrierSpacing].Value;
      m_bebop.Variables["fofdmSymTimeAdj"].Value
        = m_Variables[NameStrings.OFDMSymTimeAdj].Value;
      m_bebop.Variables["fofdmTrkAmp"].Value
        = m_Variables[NameStrings.OFDMTrkAmp].Value;
      m_bebop.Variables["fofdmTrkPhase"].Value
        = m_Variables[NameStrings.OFDMTrkPhase].Value;
      m_bebop.Variables["fofdmTrkTiming"].Value
        = m_Variables[NameStrings.OFDMTrkTiming].Value;
      m_bebop.Variables["fofdmUndoEq"].Value
        = m_Variables[NameStrings.OFDMUndoEq].Value;
      m_bebop.Variables["ofdm11axDataSubcarSpacing"].Value
        = m_Variables[NameStrings.OFDM11AXDataSubcarrierSpacing].Value;
      m_bebop.Variables["ofdm11axHELTFMode"].Value
        = m_Variables[NameStrings.OFDM11AXHELtfMode].Value;
      m_bebop.Variables["ofdm11axHELTFModeSel"].Value
        = m_Variables[NameStrings.OFDM11AXHELtfModeSel].Value;
    }

    /// <summary>
    /// Judges an interleaved I/Q trace against row radioInfo. It returns false and clears results
    /// unless the trace holds exactly 2·(2·Max+1) floats, for example 106 for row 0. It then takes
    /// each subcarrier's magnitude in dB and subtracts a reference, the dB level of the mean linear
    /// magnitude over segment 1. A segment 1 value outside the A limits, or a segment 2 value
    /// outside the B limits, makes the result false.
    /// </summary>
    private bool CalculateSpectralFlatness(ArraySegmentEx<float> IQArray, int radioInfo) {
      int length = IQArray.Length;
      if (length != (2 * (Max_Subcarr[radioInfo] * 2 + 1))) {
        ClearVectors();
        return false;
      }

      // Initialize Variables.
      m_flatnessLevelVr.Resize(length / 2);
      m_flatnessLevelDBVr.Resize(length / 2);
      m_specFlatnessVr.Resize(length / 2);

      double tempI, tempQ, tmpbuf, sum, mag;
      int segNum, segSize, startIndex, endIndex, i;
      bool pass = true;

      // Calculate the squared root and the mag level in dB.
      for (int index = 0; index < length; index += 2) {
        tempI = IQArray[index];
        tempQ = IQArray[index + 1];
        tmpbuf = Math.Sqrt(tempI * tempI + tempQ * tempQ);
        m_flatnessLevelVr[index / 2] = (float)tmpbuf;
        m_flatnessLevelDBVr[index / 2] = (float)(20 * Math.Log10(tmpbuf));
      }

      // Calculate segment 1
      sum = 0;
      segNum = 0;
      segSize = Segment1_subCarr[radioInfo].Length;
      for (int index = 0; index < segSize; index += 2) {
        startIndex = Segment1_subCarr[radioInfo][index] + Max_Subcarr[radioInfo];
        endIndex = Segment1_subCarr[radioInfo][index + 1] + Max_Subcarr[radioInfo];
        // Range ends are inclusive, hence endIndex + 1. Linear magnitudes are summed, so the
        // reference is the dB value of their mean: magnitudes 1 and 3 give 20·log10(2) ≈ 6.02 dB,
        // not 4.77 dB, the mean of their dB values.
        for (i = startIndex; i < (endIndex + 1); i++) {
          sum = sum + m_flatnessLevelVr[i];
          segNum++;
        }
      }
      // Convert it to dB or Linear
      mag = (20 * Math.Log10(sum / segNum));
      // Fill the gaps between the segment 1 ranges
      for (int index = 1; index < segSize - 1; index += 2) {
        startIndex = Segment1_subCarr[radioInfo][index] + Max_Subcarr[radioInfo];
        endIndex = Segment1_subCarr[radioInfo][index + 1] + Max_Subcarr[radioInfo];
        for (i = startIndex; i < (endIndex + 1); i++) {
          tmpbuf = m_flatnessLevelDBVr[i] - mag;
          m_specFlatnessVr[i] = (float)tmpbuf;
        }
      }
      // Calcualte segment 1
      m_maxValueToUpperInA = -999;
      m_minValueToLowerInA = 999;
      for (int index = 0; index < segSize; index += 2) {
        startIndex = Segment1_subCarr[radioInfo][index] + Max_Subcarr[radioInfo];
        endIndex = Segment1_subCarr[radioInfo][index + 1] + Max_Subcarr[radioInfo];
        for (i = startIndex; i < (endIndex + 1); i++) {
          tmpbuf = m_flatnessLevelDBVr[i] - mag;
          m_specFlatnessVr[i] = (float)tmpbuf;

          if (tmpbuf > m_maxValueToUpperInA) {
            m_maxValueToUpperInA = tmpbuf;
            // Stored as the signed subcarrier number; for example, position 10 in row 0 is
            // reported as -16.
            m_maxIndexToUpperInA = i - Max_Subcarr[radioInfo];
          }
          if (tmpbuf < m_minValueToLowerInA) {
            m_minValueToLowerInA = tmpbuf;
            m_minIndexToLowerInA = i - Max_Subcarr[radioInfo];
          }

          // A failure clears pass but the loop keeps going, so the extremes still cover every
          // segment 1 subcarrier.
          if (tmpbuf < LimitALower) {
            pass = false;
          }
          if (tmpbuf > LimitAUpper) {
            pass = false;
          }
        }
      }
      // Evaluate 
      m_maxDeltaToUpperInA = m_maxValueToUpperInA - LimitAUpper;
      m_minDeltaToLowerInA = m_minValueToLowerInA - LimitALower;

      // ========
      // Calculate segment 2
      m_maxValueToUpperInB = -999;
      m_minValueToLowerInB = 999;
      {
        int segSizeB = Segment2_subCarr[radioInfo].Length;
        for (int index = 0; index < segSizeB; index += 2) {
          startIndex = Segment2_subCarr[radioInfo][index] + Max_Subcarr[radioInfo];
          endIndex = Segment2_subCarr[radioInfo][index + 1] + Max_Subcarr[radioInfo];
          for (i = startIndex; i < (endIndex + 1); i++) {
            tmpbuf = m_flatnessLevelDBVr[i] - mag;
            if (tmpbuf > m_maxValueToUpperInB) {
              m_maxValueToUpperInB = tmpbuf;
              m_maxIndexToUpperInB = i - Max_Subcarr[radioInfo];
            }
            if (tmpbuf < m_minValueToLowerInB) {
              m_minValueToLowerInB = tmpbuf;
              m_minIndexToLowerInB = i - Max_Subcarr[radioInfo];
            }

            m_specFlatnessVr[i] = (float)tmpbuf;

            if (tmpbuf < LimitBLower) {
              pass = false;
            }
            if (tmpbuf > LimitBUpper) {
              pass = false;
            }
          }
        }
      }
      // Same sign convention as for segment A, using the B limits.
      m_maxDeltaToUpperInB = m_maxValueToUpperInB - LimitBUpper;
      m_minDeltaToLowerInB = m_minValueToLowerInB - LimitBLower;
      return pass;
    }

    /// <summary>
    /// Runs the handler again on the IQ already held in m_iqRawDataVr, using the acquisition
    /// handler's current SampleInterval, then raises the completed event; nothing new is acquired.
    /// BebopSuccess is not updated on this path.
    /// </summary>
    public void ReProcessResults() {
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ReProcess", "SpectralFlatnessWlan");
      if (m_Aborted)
        return;

      StatusBits.Clear();

      // Doing wlan packet analysis
      TransferBebopToMac();

      SafeInvokeCompletedEvent(this, null);
    }

    private void RunBebopEngineForCaptureBuffer() {
      // Only Trigger file

      if (DataSourceLocationType == LocationType.File && DataSourceSimulationType == SimulationType.Triggered) {
        if (File.Exists(DataSourceLocation)) {
          // The first pass only counts lines, to size the buffer; the file is then reopened and
          // parsed.
          int count = 0;
          System.IO.StreamReader file = new System.IO.StreamReader(DataSourceLocation);
          while (file.ReadLine() != null) {
            count++;
          }
          file.Close();
          // An even count or a single line leaves m_iqRawDataVr and SampleInterval as they were,
          // and the handler below still runs on that data.
          if (count > 1 && (count % 2) != 0) {
            file = System.IO.File.OpenText(DataSourceLocation);
            string line = file.ReadLine();
            // The first line becomes the acquisition handler's SampleInterval, which
            // TransferBebopToMac turns into the sample rate.
            m_IQAcqHandler.SampleInterval = Convert.ToDouble(line);

            // Leave 1st input of sampling rate which is double type
            // Be careful, count also include 1st input
            m_iqRawDataVr.Resize(count - 1);
            // Values fill the buffer in file order, matching the interleaved layout of acquired
            // data.
            for (int ii = 0; ii < count - 1; ii++) {
              string line2 = file.ReadLine();
              m_iqRawDataVr[ii] = (float)Convert.ToDouble(line2);
            }
            file.Close();
          }
        }
        else {
          // A missing file posts a file-not-found error, and processing then continues with the
          // existing buffer.
          var messageService = InstrumentServiceProvider.GetService<IMessageService>();
          if (messageService != null) {
            messageService.PostErrorMsg(ScpiStatusNumber.FileNameNotFound, DataSourceLocation);
          }
        }
        // Runs whether or not the file was read.
        TransferBebopToMac();
      }

      if (!m_Aborted)
        SafeInvokeCompletedEvent(this, EventArgs.Empty);
    }

    /// <summary>
    /// Shrinks every vector to one element rather than to zero.
    /// </summary>
    private void ClearArraySegment() {
      m_iqRawDataVr.Resize(1);
      m_specFlatnessVr.Resize(1);
      m_flatnessLevelVr.Resize(1);
      m_flatnessLevelDBVr.Resize(1);
      m_averagedTrace.Resize(1);
    }

    /// <summary>
    /// Base preparation runs first, then the vectors are shrunk.
    /// </summary>
    public override void PrepareResources() {
      base.PrepareResources();
      ClearArraySegment();
    }

    /// <summary>
    /// Called when demodulation fails or the trace length does not match. It shrinks the flatness
    /// and averaged vectors to one element, sets the published values to -999 and the published
    /// indexes to 0. The private m_* result fields are not changed here.
    /// </summary>
    private void ClearVectors() {
      m_specFlatnessVr.Resize(1);
      m_averagedTrace.Resize(1);
      MaxValueInSegA = INVALID_RESULT_INTVALUE;
      MaxDeltaToUpperInSegA = INVALID_RESULT_INTVALUE;
      MaxValueIndexSegA = 0;
      MinValueInSegA = INVALID_RESULT_INTVALUE;
      MinDeltaToLowerInSegA = INVALID_RESULT_INTVALUE;
      MinValueIndexInSegA = 0;
      MaxValueInSegB = INVALID_RESULT_INTVALUE;
      MaxDeltaToUpperInSegB = INVALID_RESULT_INTVALUE;
      MaxValueIndexSegB = 0;
      MinValueInSegB = INVALID_RESULT_INTVALUE;
      MinDeltaToLowerInSegB = INVALID_RESULT_INTVALUE;
      MinValueIndexInSegB = 0;
    }

    // Convert the dbm to linear
    private double ConvertDbmToLinear(double input) {
      // Computes 10^(x/10); for example, 20 gives 100. ConvertLinearToDbm below is the inverse,
      // and an input of 0 gives negative infinity there.
      double output = Math.Pow(10, input / 10);
      return output;
    }

    private double ConvertLinearToDbm(double input) {
      double output = 10 * Math.Log10(input);
      return output;
    }
    #region Debug
    public void StoreBebopParams(string filePath) {
    }

    public void StoreBebopOutputs(string filePath) {
    }

    #endregion

    /// <summary>
    /// Sets the success flag when the handler reports completion. CheckBebopError sets the same
    /// flag to true before testing the error code, so the outcome rests on the code.
    /// </summary>
    private void OnBebopDone(object source, EventArgs args) {
      m_bebopSuccess = true;
    }

    /// <summary>
    /// Any code above 0 other than 3100 counts as a failure, including codes 1 to 8, whose enum
    /// names say no error. A status bit is added at most once per status id, so a later error that
    /// shares DemodError or SyncError keeps the first message. Codes missing from the table, and
    /// code 25, have no status id, so they fail without adding a status bit.
    /// </summary>
    private void CheckBebopError() {
      m_bebopSuccess = true;
      int err = m_bebop.BebopErrorID;
      if (err > (int)SpectralFlatnessWlan.WlanBebopReturnErrors.BEBOP_RESULT_NO_ERROR
           && err != 3100) {
          m_bebopSuccess = false;
          // Record latest error
          WlanMacErrorInfo macErrorInfo = m_macErrorTable.GetErrorInfo(err);
          if (macErrorInfo.StatusId != null) {
            if (!((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(macErrorInfo.StatusId)) {
              ((Hashtable)m_Variables["StatusBits"].Value).Add(
                macErrorInfo.StatusId, macErrorInfo.Error);
            }
        }
      }
        // Check the reported format for 11n
        if ((RadioStd == RadioStandType.STD_N_20) ||
          (RadioStd == RadioStandType.STD_N_40)) {
          // For 11n only, a successful run whose ofdm11acStd is above 5 is turned into a failure
          // and records the invalid-format status.
          if (m_bebopSuccess == true) {
            int ofdm11acStd = (int)m_bebop.Variables["ofdm11acStd"].Value;
            // Reported mod format is invalid
            if (ofdm11acStd > 5) {
              WlanMacErrorInfo macErrorInfo = m_macErrorTable.GetErrorInfo((int)SpectralFlatnessWlan.WlanBebopReturnErrors.BEBOP_WLAN_EEROR_INVALID_MOD_FMT);
              if (!((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(macErrorInfo.StatusId)) {
                ((Hashtable)m_Variables["StatusBits"].Value).Add(
                  macErrorInfo.StatusId, macErrorInfo.Error);
              }
              m_bebopSuccess = false;
            }
        }
      }
    }

    /// <summary>
    /// Adds each source entry with Hashtable.Add, which throws if the destination already holds the
    /// key, so callers clear the destination first.
    /// </summary>
    private void CopyStatusTable(Hashtable sourceTable, Hashtable destTable) {
      foreach (StatusBit statusBit in sourceTable.Keys) {
        destTable.Add(statusBit, sourceTable[statusBit]);
      }
    }

    // Public Properties
    public RadioStandType RadioStd {
      // SetupTask uses the value for the mode and trigger delay, while CalcaulteLimits reads it on
      // every judgement. After a change, the mode stays as set until the next setup.
      get {
        return (RadioStandType)m_Variables[NameStrings.RadioStd].Value;
      }
      set {
        m_Variables[NameStrings.RadioStd].Value = value;
      }
    }

    /// <summary>
    /// Returns the internal buffer itself, which the next acquisition or file read resizes and
    /// overwrites.
    /// </summary>
    public ArraySegmentEx<float> IqRawDataVr {
      get {
        return m_iqRawDataVr;
      }
    }

    public DataSourceType DataSource
    {
      get
      {
        return (DataSourceType)m_Variables["DataSource"].Value;
      }
      set
      {
        m_Variables["DataSource"].Value = value;
      }
    }

    // Capture Buffer file IQ 
    public SingleArray CaptureBuffer { get; set; }

    public ArraySegmentEx<double> RfEnvelopeTrace {
      get {
        return (ArraySegmentEx<double>)m_Variables[NameStrings.RfEnvelopeTrace].Value;
      }
      set {
        m_Variables[NameStrings.RfEnvelopeTrace].Value = value;
      }
    }

    public bool RfEnvelopeOn {
      get {
        return (bool)m_Variables[NameStrings.RfEnvelopeOn].Value;
      }
      set {
        m_Variables[NameStrings.RfEnvelopeOn].Value = value;
      }
    }

    public double CaptureOffset {
      get {
        return (double)m_Variables[NameStrings.CaptureOffset].Value;
      }
      set {
        m_Variables[NameStrings.CaptureOffset].Value = value;
      }
    }

    public bool FartherOffsetEnable {
      get {
        return (bool)m_Variables[NameStrings.FartherOffsetEnable].Value;
      }
      set {
        m_Variables[NameStrings.FartherOffsetEnable].Value = value;
      }
    }

    public bool TxOutputLimitState {
      get {
        return (bool)m_Variables[NameStrings.TxOutputLimitState].Value;
      }
      set {
        m_Variables[NameStrings.TxOutputLimitState].Value = value;
      }
    }

    /// <summary>
    /// When false, DoAverageTrace copies the new trace and ignores AverageCounter.
    /// </summary>
    public bool AverageState {
      get {
        return (bool)m_Variables["Average State"].Value;
      }
      set {
        m_Variables["Average State"].Value = value;
    }
  }

    public int AverageNumber {
      get {
        return (int)m_Variables["Average Number"].Value;
      }
      set {
        m_Variables["Average Number"].Value = value;
      }
    }

    /// <summary>
    /// The weight n in DoAverageTrace's running mean. Both 0 and 1 keep only the new trace, since
    /// (0·old + new)/1 = new.
    /// </summary>
    public int AverageCounter {
      get {
        return (int)m_Variables["Average Counter"].Value;
      }
      set {
        m_Variables["Average Counter"].Value = value;
      }
    }

    [Category("RF Results")]
    public DataFormat Actual_DataFormat {
      get {
        return (DataFormat)m_Variables["DataFormat"].Value;
      }
    }

    [Category("RF Results")]
    public double Actual_IFBW {
      get {
        return (double)m_Variables["ActualIFBW"].Value;
      }
    }

    /// <summary>
    /// Written from the acquisition handler in ExecutePostAcqProcess.
    /// </summary>
    [Category("RF Results")]
    public double Actual_SampleInterval {
      get {
        return (double)m_Variables["SampleInterval"].Value;
      }
    }

    [Category("RF Results")]
    public int Actual_AcquisitionPoints {
      get {
        return (int)m_Variables["ActualAcquisitionPoints"].Value;
      }
    }

    [Category("RF Results")]
    public int MeasuredBurstPoints {
      get {
        return (int)m_Variables[NameStrings.MeasuredBurstPoints].Value;
      }
    }
    
    /// <summary>
    /// Set in TransferBebopToMac as 1/SampleInterval.
    /// </summary>
    [Category("RF Results")]
    public double SampleRate {
      get {
        return (double)m_Variables[NameStrings.SampleRate].Value;
      }
    }

    // BebopServer for remote process
    [Category("BebopServer")]
    public IBebopServer BebopServer {
      // Read by Initialize only when it creates the handler, so a later change does not reach a
      // handler that already exists.
      get {
        return (IBebopServer)m_Variables["BebopServer"].Value;
      }
      set {
        m_Variables["BebopServer"].Value = value;
      }
    }

    #region OFDM Public attributes
    /// <summary>
    /// Set from m_dataValid after each acquisition run; the file and reprocess paths leave it
    /// unchanged.
    /// </summary>
    [Category("Flatness Mac Parameters")]
    public bool BebopSuccess {
      get {
        return (bool)m_Variables[NameStrings.BebopSuccess].Value;
      }
    }
    /// <summary>
    /// False when the IQ copy fails or the capture has 105 points or fewer.
    /// </summary>
    [Category("Flatness Mac Parameters")]
    public bool CaptureSuccess {
      get {
        return (bool)m_Variables[NameStrings.CaptureSuccess].Value;
      }
    }

    [Category("Flatness Mac Parameters")]
    public double MeasCycleTime {
      get {
        return (double)m_Variables[NameStrings.MeasCycleTime].Value;
      }
      set {
        m_Variables[NameStrings.MeasCycleTime].Value = value;
      }
    }

    [Category("Flatness Mac Parameters")]
    public bool OFDMDataModAuto {
      get {
        return (bool)(m_Variables[NameStrings.OFDMDataModAuto].Value);
      }
      set {
        m_Variables[NameStrings.OFDMDataModAuto].Value = value;
      }
    }

    [Category("Flatness Mac Parameters")]
    public int OFDMDataModFmtIn {
      get {
        return (int)(m_Variables[NameStrings.OFDMDataModFmtIn].Value);
      }
      set {
        m_Variables[NameStrings.OFDMDataModFmtIn].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public bool OFDMDoBurstSearching {
      get {
        return (bool)(m_Variables[NameStrings.OFDMDoBurstSearching].Value);
      }
      set {
        m_Variables[NameStrings.OFDMDoBurstSearching].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public double OFDMGuardIntervalLength {
      get {
        return (double)(m_Variables[NameStrings.OFDMGuardIntervalLength].Value);
      }
      set {
        m_Variables[NameStrings.OFDMGuardIntervalLength].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public bool OFDMMirrorFreq {
      get {
        return (bool)(m_Variables[NameStrings.OFDMMirrorFreq].Value);
      }
      set {
        m_Variables[NameStrings.OFDMMirrorFreq].Value = value;
      }
    }
    /// <summary>
    /// For a and g, SetupTask overwrites this on every setup.
    /// </summary>
    [Category("Flatness Mac Parameters")]
    public int OFDMStd {
      get {
        return (int)(m_Variables[NameStrings.OFDMStd].Value);
      }
      set {
        m_Variables[NameStrings.OFDMStd].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public double OFDMSubcarrierSpacing {
      get {
        return (double)(m_Variables[NameStrings.OFDMSubcarrierSpacing].Value);
      }
      set {
        m_Variables[NameStrings.OFDMSubcarrierSpacing].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public double OFDM11AXDataSubcarrierSpacing {
      get {
        return (double)(m_Variables[NameStrings.OFDM11AXDataSubcarrierSpacing].Value);
      }
      set {
        m_Variables[NameStrings.OFDM11AXDataSubcarrierSpacing].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public int OFDM11AXHELtfMode {
      get {
        return (int)(m_Variables[NameStrings.OFDM11AXHELtfMode].Value);
      }
      set {
        m_Variables[NameStrings.OFDM11AXHELtfMode].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public int OFDM11AXHELtfModeSel {
      get {
        return (int)(m_Variables[NameStrings.OFDM11AXHELtfModeSel].Value);
      }
      set {
        m_Variables[NameStrings.OFDM11AXHELtfModeSel].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public double OFDMSymTimeAdj {
      get {
        return (double)(m_Variables[NameStrings.OFDMSymTimeAdj].Value);
      }
      set {
        m_Variables[NameStrings.OFDMSymTimeAdj].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public int OFDMSyncType {
      get {
        return (int)(m_Variables[NameStrings.OFDMSyncType].Value);
      }
      set {
        m_Variables[NameStrings.OFDMSyncType].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public int OFDMFFTLength {
      get {
        return (int)(m_Variables[NameStrings.OFDMFFTLength].Value);
      }
      set {
        m_Variables[NameStrings.OFDMFFTLength].Value = value;
      }
    }
    /// <summary>
    /// The detected-standard code from CalcaulteLimits, for example 24 for AX_20, or 2 after a
    /// failed demodulation.
    /// </summary>
    [Category("Flatness Mac Parameters")]
    public int OFDMStdOut {
      get {
        return (int)(m_Variables[NameStrings.OFDMStdOut].Value);
      }
      set {
        m_Variables[NameStrings.OFDMStdOut].Value = value;
      }
    }
    /// <summary>
    /// The RadioFormatInfoType row used for the last judgement, as an int.
    /// </summary>
    [Category("Flatness Mac Parameters")]
    public int InfoType {
      get {
        return (int)(m_Variables[NameStrings.InfoType].Value);
      }
      set {
        m_Variables[NameStrings.InfoType].Value = value;
      }
    }
    /// <summary>
    /// Updated only for n/ac at 20 and 40 MHz; other standards leave the previous value.
    /// </summary>
    [Category("Flatness Mac Parameters")]
    public int MCSIndex {
      get {
        return (int)(m_Variables[NameStrings.MCSIndex].Value);
      }
      set {
        m_Variables[NameStrings.MCSIndex].Value = value;
      }
    }
    [Category("Flatness Mac Parameters")]
    public int OFDMGuardIntervalSel {
      get {
        return (int)(m_Variables[NameStrings.OFDMGuardIntervalSel].Value);
      }
      set {
        m_Variables[NameStrings.OFDMGuardIntervalSel].Value = value;
      }
    }

    [Category("Measurement Results")]
    public double TriggerInterpolatorTimeSr {
      get {
        return (double)m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value;
      }
    }
    [Category("Measurement Results")]
    public double TriggerDelaySr {
      get {
        return (double)m_Variables[NameStrings.TriggerDelaySr].Value;
      }
    }


    // Measurement Results
    [Category("Measurement Results")]
    public ArraySegmentEx<float> SpectralFlatnessV {
      get {
        return (ArraySegmentEx<float>)m_Variables[NameStrings.SpecFlatnessV].Value;
      }
      set {
        m_Variables[NameStrings.SpecFlatnessV].Value = value;
      }
    }
    /// <summary>
    /// Written by CalcaulteLimits, and set to false when demodulation fails.
    /// </summary>
    [Category("Measurement Results")]
    public bool PassFail {
      get {
        return (bool)m_Variables["PassFailTest"].Value;
      }
      set {
        m_Variables["PassFailTest"].Value = value;
      }
    }
    /// <summary>
    /// Highest segment 1 flatness in dB, or -999 after ClearVectors. These properties store under
    /// the "...ToUpper/ToLower..." keys, not under their own names.
    /// </summary>
    [Category("Measurement Results")]
    public double MaxValueInSegA {
      get {
        return (double)m_Variables["MaxValueToUpperInA"].Value;
      }
      set {
        m_Variables["MaxValueToUpperInA"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public double MinValueInSegA {
      get {
        return (double)m_Variables["MinValueToLowerInA"].Value;
      }
      set {
        m_Variables["MinValueToLowerInA"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public double MaxDeltaToUpperInSegA {
      get {
        return (double)m_Variables["MaxDeltaToUpperInA"].Value;
      }
      set {
        m_Variables["MaxDeltaToUpperInA"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public double MinDeltaToLowerInSegA {
      get {
        return (double)m_Variables["MinDeltaToLowerInA"].Value;
      }
      set {
        m_Variables["MinDeltaToLowerInA"].Value = value;
      }
    }
    /// <summary>
    /// Signed subcarrier number of the segment 1 maximum, or 0 after ClearVectors.
    /// </summary>
    [Category("Measurement Results")]
    public int MaxValueIndexSegA {
      get {
        return (int)m_Variables["MaxIndexToUpperInA"].Value;
      }
      set {
        m_Variables["MaxIndexToUpperInA"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public int MinValueIndexInSegA {
      get {
        return (int)m_Variables["MinIndexToLowerInA"].Value;
      }
      set {
        m_Variables["MinIndexToLowerInA"].Value = value;
      }
    }
    // B
    [Category("Measurement Results")]
    public double MaxValueInSegB {
      get {
        return (double)m_Variables["MaxValueToUpperInB"].Value;
      }
      set {
        m_Variables["MaxValueToUpperInB"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public double MinValueInSegB {
      get {
        return (double)m_Variables["MinValueToLowerInB"].Value;
      }
      set {
        m_Variables["MinValueToLowerInB"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public double MaxDeltaToUpperInSegB {
      get {
        return (double)m_Variables["MaxDeltaToUpperInB"].Value;
      }
      set {
        m_Variables["MaxDeltaToUpperInB"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public double MinDeltaToLowerInSegB {
      get {
        return (double)m_Variables["MinDeltaToLowerInB"].Value;
      }
      set {
        m_Variables["MinDeltaToLowerInB"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public int MaxValueIndexSegB {
      get {
        return (int)m_Variables["MaxIndexToUpperInB"].Value;
      }
      set {
        m_Variables["MaxIndexToUpperInB"].Value = value;
      }
    }
    [Category("Measurement Results")]
    public int MinValueIndexInSegB {
      get {
        return (int)m_Variables["MinIndexToLowerInB"].Value;
      }
      set {
        m_Variables["MinIndexToLowerInB"].Value = value;
      }
    }

    // Calculated parameters
    [Category("Calculation Parameter")]
    public double LimitAUpper {
      // Upper bound in dB for segment 1 values. A value equal to the limit passes, because only
      // values strictly greater fail.
      get {
        return m_limitAUpper;
      }
      set {
        m_limitAUpper = value;
      }
    }
    [Category("Calculation Parameter")]
    public double LimitBUpper {
      // Upper bound in dB for segment 2 values, measured against the segment 1 reference.
      get {
        return m_limitBUpper;
      }
      set {
        m_limitBUpper = value;
      }
    }
    [Category("Calculation Parameter")]
    public double LimitALower {
      // Lower bound in dB for segment 1 values; only values strictly below it fail.
      get {
        return m_limitALower;
      }
      set {
        m_limitALower = value;
      }
    }
    [Category("Calculation Parameter")]
    public double LimitBLower {
      // Lower bound in dB for segment 2 values.
      get {
        return m_limitBLower;
      }
      set {
        m_limitBLower = value;
      }
    }

    #endregion

    #region WlanMacErrorTable
    /// <summary>
    /// Codes reported through the handler's BebopErrorID. CheckBebopError compares them as ints,
    /// using 0 as the success bound and 3002 for the 11n format check. WlanMacErrorTable has
    /// entries for only some of these codes.
    /// </summary>
    private enum WlanBebopReturnErrors {
      BEBOP_RESULT_NO_ERROR = 0,
      BEBOP_NO_ERROR_DOWNLINK_PILOT = 1,
      BEBOP_NO_ERROR_UPLINK_PILOT = 2,
      BEBOP_NO_ERROR_ONE_SLOT_FOUND = 3,
      BEBOP_NO_ERROR_TWO_SLOT_FOUND = 4,
      BEBOP_NO_ERROR_THREE_SLOT_FOUND = 5,
      BEBOP_NO_ERROR_FOUR_SLOT_FOUND = 6,
      BEBOP_NO_ERROR_FIVE_SLOT_FOUND = 7,
      BEBOP_NO_ERROR_SIX_SLOT_FOUND = 8,
      BEBOP_ERROR_ONLY_UPLINKSLOT_NOT_FOUND = 9,
      BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT = 10,
      BEBOP_ERROR_NO_ACTIVE_CHANNEL_FOUND = 11,
      BEBOP_ERROR_NO_PILOT_BURST_FOUND = 12,
      BEBOP_ERROR_NOT_AN_ACTIVE_SLOT = 13,
      BEBOP_ERROR_SUB_FRAME_INDEX_OUT_OF_BOUND = 14,
      BEBOP_ERROR_NO_FULL_SUB_FRAME_FOUND = 15,
      BEBOP_ERROR_MEMORY_FAILURE = 16,
      BEBOP_ERROR_NO_SYNC_CODE_FOUND = 17,
      BEBOP_ERROR_PARM = 18,
      BEBOP_ERROR_GENERIC = 19,
      BEBOP_ERROR_MORE_THAN_ONE_MIDAMBLE_SHIFT_DETECTED = 20,
      BEBOP_ERROR_FREQUENCY_REFERENCE_PILOT_BUSRT_NOT_ACTIVE = 21,
      BEBOP_ERROR_PLL_FAILURE = 22,
      BEBOP_ERROR_ZERO_DATA_LENGTH = 23,
      BEBOP_ERROR_INCOMPLETE_BURST = 24,
      BEBOP_ERROR_NOT_IMPLEMENTED = 25,
      BEBOP_ERROR_DURING_SET_MEDIATOR = 100,
      BEBOP_ERROR_DURING_SET_MEASUREMENT = 101,
      BEBOP_ERROR_DURING_INIT = 102,
      BEBOP_ERROR_DURING_SET_INPUT = 103,
      BEBOP_ERROR_DURING_GET_INPUT = 104,
      BEBOP_ERROR_DURING_SET_PARAMS = 105,
      BEBOP_ERROR_DURING_GET_PARAMS = 106,
      BEBOP_ERROR_DURING_GET_OUTPUTS = 107,
      BEBOP_ERROR_DURING_GET_HWSETUP = 108,
      BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT = 109,
      BEBOP_WLAN_EEROR_NO_BURST_FOUND = 3000,
      BEBOP_WLAN_EEROR_NO_SDF_FOUND = 3001,
      BEBOP_WLAN_EEROR_INVALID_MOD_FMT = 3002,
      BEBOP_WLAN_EEROR_DATA_TOO_SHORT = 3003,
      BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE = 3004,
      BEBOP_WLAN_ERROR_NO_SYNC_FOUND = 3005,
      BEBOP_WLAN_ERROR_BURST_TOO_SHORT = 3006,
      BEBOP_WLAN_ERROR_NO_STF_FOUND = 3007,
      BEBOP_WLAN_ERROR_NO_LTF_FOUND = 3008,
      UNKNOWN_ERROR = 30000
    }
    /// <summary>
    /// One table entry: code, severity, message and status bit. StatusId can be null, and then
    /// CheckBebopError records no status bit for that code.
    /// </summary>
    class WlanMacErrorInfo {
      readonly int m_id;
      string m_error;
      readonly WlanErrorLevel m_level;
      readonly StatusBit m_status_id;

      public WlanMacErrorInfo(int id, WlanErrorLevel level, string error, StatusBit status_id) {
        m_id = id;
        m_error = error;
        m_level = level;
        m_status_id = status_id;
      }

      public int Id {
        get { return m_id; }
      }

      public string Error {
        get { return m_error; }
        set { m_error = value; }
      }
      public WlanErrorLevel Level {
        get { return m_level; }
      }
      public StatusBit StatusId {
        get { return m_status_id; }
      }
    }
    /// <summary>
    /// A Hashtable keyed by the boxed int code; lookups with an int box to an equal key, so
    /// ContainsKey finds the entry.
    /// </summary>
    class WlanMacErrorTable {
      Hashtable m_ErrorTable = new Hashtable();
      WlanMacErrorInfo m_UnknownError;

      /// <summary>
      /// Entries with an empty message still set their status bit, just with empty text.
      /// </summary>
      public WlanMacErrorTable() {
        m_UnknownError = new WlanMacErrorInfo(30000, WlanErrorLevel.ERROR,
                           "Unknown Bebop error: ", null);
        m_ErrorTable.Add(18, new WlanMacErrorInfo(
                              18, WlanErrorLevel.ERROR,
                              "Wrong Parameter Setting",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(19, new WlanMacErrorInfo(
                              19, WlanErrorLevel.ERROR,
                              "Gegenic Bebop Error",
                              StatusQuestionableIntegritySignal.DemodError
                            ));
        m_ErrorTable.Add(22, new WlanMacErrorInfo(
                              22, WlanErrorLevel.ERROR,
                              "Bebop error Pll Failure",
                              StatusQuestionableIntegritySignal.DemodError
                            ));
        m_ErrorTable.Add(23, new WlanMacErrorInfo(
                              23, WlanErrorLevel.ERROR,
                              "Zero Data Length",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(24, new WlanMacErrorInfo(
                              24, WlanErrorLevel.ERROR,
                              "Imcomplete Burst",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        // Code 25 has no status bit, so it fails without adding a StatusBits entry.
        m_ErrorTable.Add(25, new WlanMacErrorInfo(
                              25, WlanErrorLevel.INFO,
                              "No implemented",null
                              ));
        m_ErrorTable.Add(9, new WlanMacErrorInfo(
                              9, WlanErrorLevel.WARNING,
                              "Sync with midamble fail due to not find uplink slot",
                              StatusQuestionableIntegritySignal.SyncError
                              ));
        m_ErrorTable.Add(10, new WlanMacErrorInfo(
                              10, WlanErrorLevel.ERROR,
                              "Input data vector too short",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(11, new WlanMacErrorInfo(
                              11, WlanErrorLevel.WARNING,
                              "No active channel",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(12, new WlanMacErrorInfo(
                              12, WlanErrorLevel.WARNING,
                              "No Pilot burst found",
                              StatusQuestionableIntegritySignal.SyncError
                              ));
        m_ErrorTable.Add(13, new WlanMacErrorInfo(     //13 
                              13, WlanErrorLevel.WARNING,
                              "Not an active slot",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(15, new WlanMacErrorInfo(      //15 
                              15, WlanErrorLevel.ERROR,
                              "No full subframe found",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(16, new WlanMacErrorInfo(      //16 
                              16, WlanErrorLevel.ERROR,
                              "Shorten capture intvl",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(17, new WlanMacErrorInfo(    //17 
                              17, WlanErrorLevel.WARNING,
                              "No sync code is found in the selected timeslot",
                              StatusQuestionableIntegritySignal.SyncError
                              ));
        m_ErrorTable.Add(21, new WlanMacErrorInfo(    //21 
                              21, WlanErrorLevel.WARNING,
                              "Frequency reference pilot burst not active",
                              StatusQuestionableIntegritySignal.SyncError
                              ));
        m_ErrorTable.Add(100, new WlanMacErrorInfo(     //100 
                              100, WlanErrorLevel.ERROR,
                              "Set Bebop Mediator failed",
                              StatusQuestionableIntegritySignal.DemodError
                               ));
        m_ErrorTable.Add(101, new WlanMacErrorInfo(      //101 
                              101, WlanErrorLevel.ERROR,
                              "Set Bebop Measurement failed",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(102, new WlanMacErrorInfo(      //102 
                              102, WlanErrorLevel.ERROR,
                              "Sey Bebop Init Failed",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(103, new WlanMacErrorInfo(      //103 
                              103, WlanErrorLevel.ERROR,
                              "Set Bebop input failed",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(104, new WlanMacErrorInfo(      //104 
                              104, WlanErrorLevel.ERROR,
                              "Get Bebop input failed",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(105, new WlanMacErrorInfo(      //105 
                              105, WlanErrorLevel.ERROR,
                              "Set Bebop params failed",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(106, new WlanMacErrorInfo(     //106 
                                106, WlanErrorLevel.ERROR,
                                "Get Bebop params failed",
                                StatusQuestionableIntegritySignal.DemodError
                                ));
        m_ErrorTable.Add(107, new WlanMacErrorInfo(

                              107, WlanErrorLevel.ERROR,
                              "Get Bebop output failed",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(108, new WlanMacErrorInfo(     //108 
                                108, WlanErrorLevel.ERROR,
                                "Get Bebop hardware setup failed",
                                StatusQuestionableIntegritySignal.DemodError
                                ));
        m_ErrorTable.Add(109, new WlanMacErrorInfo(     //109 
                                109, WlanErrorLevel.ERROR,
                                "Bbbeop go exception",
                                StatusQuestionableIntegritySignal.DemodError
                                ));
        m_ErrorTable.Add(3000, new WlanMacErrorInfo(     //3000 
                               3000, WlanErrorLevel.ERROR,
                               "",
                               StatusQuestionableIntegritySignal.BurstNotFound
                               ));
        m_ErrorTable.Add(3001, new WlanMacErrorInfo(     //3001 
                               3001, WlanErrorLevel.ERROR,
                               "No SDF Found",
                               StatusQuestionableIntegritySignal.DemodError
                               ));
        m_ErrorTable.Add(3002, new WlanMacErrorInfo(     //3002 
                              3002, WlanErrorLevel.ERROR,
                              "No Valid Mod Format",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(3003, new WlanMacErrorInfo(     //3003 
                              3003, WlanErrorLevel.ERROR,
                              "Data Too Short",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(3004, new WlanMacErrorInfo(     //3004 
                              3004, WlanErrorLevel.ERROR,
                              "Meas Offset Too Large",
                              StatusQuestionableIntegritySignal.DemodError
                              ));
        m_ErrorTable.Add(3005, new WlanMacErrorInfo(     //3005 
                              3005, WlanErrorLevel.ERROR,
                              "",
                              StatusQuestionableIntegritySignal.SyncError
                              ));
        m_ErrorTable.Add(3008, new WlanMacErrorInfo(     //3008 
                              3008, WlanErrorLevel.ERROR,
                              "",
                              StatusQuestionableIntegritySignal.SyncError
                              ));
        m_ErrorTable.Add(3007, new WlanMacErrorInfo(     //3007 
                              3007, WlanErrorLevel.ERROR,
                              "",
                              StatusQuestionableIntegritySignal.SyncError
                              ));
        m_ErrorTable.Add(3006, new WlanMacErrorInfo(     //3006 
                             3006, WlanErrorLevel.ERROR,
                             "Data Too Short",
                             StatusQuestionableIntegritySignal.DemodError
                             ));
      }

      /// <summary>
      /// Codes not in the table get a new entry on each call, with the code appended to the
      /// message: 4242 gives "Unknown Bebop error: 4242", severity ERROR, and no status bit.
      /// </summary>
      public WlanMacErrorInfo GetErrorInfo(int index) {
        if (m_ErrorTable.ContainsKey(index)) {
          return (WlanMacErrorInfo)m_ErrorTable[index];
        }
        return new WlanMacErrorInfo(m_UnknownError.Id, m_UnknownError.Level,
                                    m_UnknownError.Error + index, m_UnknownError.StatusId);
      }
    }
    #endregion
  }
}
