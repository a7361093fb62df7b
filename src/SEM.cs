/*
 * Runs a spectrum emission mask measurement. It turns a list of reference carriers and offset
 * regions into a table of sweeps, acquires each sweep through the acquisition handler, measures
 * channel power and peak for the reference regions, and scores each offset region against absolute
 * and relative limit lines. Every region is then merged into one display trace. SetupTask builds
 * the table and programs sweep 0, and ExecuteTask resets the counters and starts acquisition. Each
 * OnAcqDone averages and scores the current sweep, then signals the worker thread to repeat it,
 * move to the next sweep, or finish in FireCompletedEvent. Reference results live in
 * m_resultReference and are read by every offset region that points to them; reference regions
 * come first in the table and in each sweep's region list.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using Agilent.Common.MemoryManager;
    using Agilent.Physics;
    using Agilent.SA.GPSA;
    using Agilent.SA.GPSA.Rules;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.MAC.AverageEnums;
    using Agilent.SA.MAC.PhysicsEnums;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using Keysight.Ccl.Api.UI;
    using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;
    using SignalPathOptimizationMode = Agilent.Physics.SignalPathOptimizationMode;
    using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;

    /// <summary>
    /// Measurement engine built on the gated swept-measurement base. The base supplies
    /// m_AcqHandler, m_Variables, m_Thread, the averaging counters and the trigger, gate and
    /// front-end settings that SetupTask copies into the acquisition handler.
    /// </summary>
    [MacEngineAttribute("Sem Measurement Class", "Measurement")]
    public class Sem : MacGateSweptMeasBase
    {
        /// <summary>
        /// Keys shared by the worker-thread registration in the constructor and by the entries of
        /// the variable table. Code that refers to the constant keeps both sides in step. A few
        /// entries such as "StatusBits", "IfDithering" and "SuppressRegions" are registered and
        /// read with literal strings instead, so those spellings must match by hand.
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// Names of the worker-thread methods registered in the constructor. OnAcqDone signals
            /// FireSubAcquisition, FireOffsetAcquisition and FireCompletedEvent by these names to
            /// drive the sweep loop.
            /// </summary>
            public const string Execute = "Execute";

            public const string FireOffsetAcquisition = "FireOffsetAcquisition";

            public const string FireCompletedEvent = "FireCompletedEvent";

            public const string FireSubAcquisition = "FireSubAcquisition";

            public const string YAxisUnit = "YAxisUnit";

            public const string IfGainAuto = "IfGainAuto";

            public const string IfHighGain = "IfHighGain";

            public const string AverageNumber = "AverageNumber";

            public const string AveragePercentage = "AveragePercentage";

            public const string AverageTypeSelect = "AverageTypeSelect";

            public const string ChannelDetector = "ChannelDetector";

            public const string OffsetDetector = "OffsetDetector";

            public const string VbwAvgType = "VbwAvgType";

            public const string VbwAvgTypeAuto = "VbwAvgTypeAuto";

            public const string MeasType = "MeasType";

            public const string FailMask = "FailMask";

            public const string PassFail = "PassFail";

            public const string RrcFilterState = "RrcFilterState";

            public const string RrcFilterAlpha = "RrcFilterAlpha";

            public const string UseCombinedSweep = "UseCombinedSweep";

            public const string Display = "Display";

            public const string LimitLine = "LimitLine";

            public const string OffsetSide = "OffsetSide";

            public const string IsOffsetAllOff = "IsOffsetAllOff";

            public const string ChanIntegBw = "ChanIntegBw";

            public const string ChanSpan = "ChanSpan";

            public const string ChanSweepTime = "ChanSweepTime";

            public const string ChanSweepTimeState = "ChanSweepTimeState";

            public const string ChanResBw = "ChanResBw";

            public const string ChanFilterType = "ChanFilterType";

            public const string ChanVideoBw = "ChanVideoBw";

            public const string ChanPwrRef = "ChanPwrRef";

            public const string ChanPsdRef = "ChanPSDRef";

            public const string ChanPeakRef = "ChanPeakRef";

            public const string ChanPwrRefState = "ChanPwrRefState";

            public const string ChanNoiseBwRatio = "ChanNoiseBwRatio";

            public const string CalcRefTraceLength = "CalcRefTraceLength";

            public const string RefCarriers = "RefCarriers";

            public const string OffsetParametersTable = "OffsetParametersTable";

            public const string GapCenterFrequency = "GapCenterFrequency";

            public const string CumulateMaskEnable = "CumulateMaskEnable";

            public const string CumulateMaskOffFreqLower = "CumulateMaskOffFreqLower";

            public const string CumulateMaskOffFreqUpper = "CumulateMaskOffFreqUpper";

            public const string ResultCopyPair = "ResultCopyPair";

            public const string MergedTraceStartFreq = "MergedTraceStartFreq";

            public const string MergedTraceStopFreq = "MergedTraceStopFreq";

            public const string ScaledTraceStartFreq = "ScaledTraceStartFreq";

            public const string ScaledTraceStopFreq = "ScaledTraceStopFreq";

            public const string SyncTrace = "SyncTrace";

            public const string ZeroSpanTrace = "ZeroSpanTrace";

            public const string CompensatedGateDelay = "CompensatedGateDelay";

            public const string IsDVBTHMode = "IsDVBTHMode";

            public const string IsDVBTHModeB7M = "IsDVBTHModeB7M";

            public const string IsDVBTHModeB8M = "IsDVBTHModeB8M";

            public const string LimitTypeForDVBTH = "LimitTypeForDVBTH";

            public const string IsISDBTMode = "IsISDBTMode";

            public const string IsJEITA = "IsJEITA";

            public const string IsTSB = "IsTSB";

            public const string IsOneSeg = "IsOneSeg";

            public const string IsThreeSeg = "IsThreeSeg";

            public const string IsTmm = "IsTmm";

            public const string TraceOffsetAll = "TraceOffsetAll";

            public const string TraceLimitRelative = "TraceLimitRelative";

            public const string TraceLimitAbsolute = "TraceLimitAbsolute";

            public const string TraceLimitCombined = "TraceLimitCombined";

            public const string OffsetMinMargin = "OffsetMinMargin";

            public const string OffsetMinMarginLevel = "OffsetMinMarginLevel";

            public const string OffsetMinMarginFrequency = "OffsetMinMarginFrequency";

            public const string OffsetIntegLevel = "OffsetIntegLevel";

            public const string OffsetPSD = "OffsetPSD";

            public const string MsrTotalPowerLinear = "MsrTotalPowerLinear";

            public const string MsrTotalPsdBandwidth = "MsrTotalPsdBandwidth";

            public const string ResultCarrierTable = "ResultCarrierTable";
        }

        /// <summary>
        /// Raised from OnNewDataReady each time the acquisition layer reports new data, unless the
        /// measurement has been aborted.
        /// </summary>
        public event EventHandler Newdata;

        /// <summary>
        /// Raised at the end of CopyAcquiredData after a sweep's regions are scored, but only while
        /// averaging is on, so listeners can redraw intermediate averaged results.
        /// </summary>
        public event EventHandler PartialUpdate;

        /// <summary>
        /// Span threshold in Hz, 350 MHz. In SetupTask a scaled trace span wider than this selects
        /// the Acquisition signal-path optimization instead of None, unless the WLAN 11ac/11ad case
        /// has already chosen Wideband.
        /// </summary>
        private const double SPAN_FOR_SPECTRALMASK = 350000000.0;

        /// <summary>
        /// Standard limits for the IsTdscdmaMode user-device case with standard limit state, read
        /// in UpdateOffsetResult at (ResultOffsetIndex - 2) / 2. Offset indices 2 and 3 share entry
        /// 0, indices 4 and 5 share entry 1, and so on up to entry 5. Relative values are added to
        /// the reference power when the limit line is drawn.
        /// </summary>
        private readonly double[] m_relStartStandard = new double[] { -54, -54, -62, -47, -47, -47 };

        private readonly double[] m_relStopStandard = new double[] { -54, -62, -62, -47, -47, -47 };

        /// <summary>
        /// Absolute limits used when the reference power is 34 or more. The two 26DBm tables below
        /// are used for every lower reference power.
        /// </summary>
        private readonly double[] m_absStartStandard34DBm = new double[] { -20, -20, -28, -13, -13, -13 };

        private readonly double[] m_absStopStandard34DBm = new double[] { -20, -28, -28, -13, -13, -13 };

        private readonly double[] m_absStartStandard26DBm = new double[] { -28, -28, -36, -21, -21, -21 };

        private readonly double[] m_absStopStandard26DBm = new double[] { -28, -36, -36, -21, -21, -21 };

        /// <summary>
        /// Point count of the four merged display traces. SetupTask sets it to TOTAL_TRACE_LENGTH,
        /// and InitMergeTraceValue and RecalcTrace use it.
        /// </summary>
        private int m_MergeTraceNumPoints;

        /// <summary>
        /// Number of sweeps in m_SemSweepParameters that one measurement cycle walks through.
        /// OnAcqDone compares m_offsetCounter against it to choose between the next sweep and
        /// completion. A single sweep may hold a reference region and several offset regions, so
        /// this counts sweeps rather than offset entries.
        /// </summary>
        private int m_numOfTotalOffset;

        /// <summary>
        /// Index of the sweep currently being acquired. ExecuteTask and AbortTask reset it to 0,
        /// and OnAcqDone advances it only after all averages of that sweep are done, so every
        /// average of a sweep lands on the same trace holder.
        /// </summary>
        private int m_offsetCounter;

        /// <summary>
        /// Set at the end of SetupTask and cleared at the end of ExecuteTask. An Execute with no
        /// Setup since the previous cycle therefore reprograms the handler for sweep 0 first.
        /// </summary>
        private bool m_passedSetup;

        /// <summary>
        /// Peak finder over a slice of a trace given by StartOffset and CalculateLength, reporting
        /// PeakResPower and PeakIndex. SetupTask creates it on first use.
        /// </summary>
        private SemEngine m_semEngine;

        /// <summary>
        /// Second channel-power engine, kept apart from m_ChannelPowerEngine so that its trace and
        /// frequency settings survive. It performs per-bin integration over the full acquired sweep
        /// when an offset has MeasBW greater than 1.
        /// </summary>
        private IChannelPowerEngine m_binPowerEngine;

        /// <summary>
        /// Integrates channel power and PSD over an integration bandwidth. Both reference and
        /// offset regions reconfigure it completely before each use.
        /// </summary>
        private ChannelPowerEngine m_ChannelPowerEngine;

        /// <summary>
        /// Frequency-domain RRC filter used for reference regions whose IsRrcFilter is set.
        /// SetupTask creates it only when RrcFilterState is on after the sweep table has been
        /// built.
        /// </summary>
        private FreqDomainFilterEngine m_RrcFilterEngine;

        /// <summary>
        /// Makes Dispose run its body only once.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Data-source settings copied from the variable table at the start of SetupTask and handed
        /// on to the acquisition handler.
        /// </summary>
        private PhysicsEnums.LocationType m_PhysicsLocationType;

        private PhysicsEnums.SimulationType m_PhysicsSimulationType;

        /// <summary>
        /// Swept-acquisition sweep-time calculator, built in Initialize for the local instrument
        /// and used by CalcCoupledSweepTime.
        /// </summary>
        private SweepTimeRule m_SweepTimeRule;

        private string m_PhysicsSourceLocation = string.Empty;

        private string m_PhysicsServerLocation = @"physicsserver.example";

        /// <summary>
        /// Guards SetupTask's configuration against the handler reprogramming done in ExecuteTask
        /// and FireOffsetAcquisition.
        /// </summary>
        private object m_lockValue = new object();

        /// <summary>
        /// Status bits gathered over every sweep of a cycle. ExecuteTask clears it, and OnAcqDone
        /// adds only keys not yet present, so the first value seen for a key is kept and this same
        /// table is published as StatusBits.
        /// </summary>
        private Hashtable m_StatusBitsStoredHashTable = new Hashtable();

        // Number of Ofs/Neg/Pos/Both-Side Meas per Set-up 12 = Total Ofs(6)*2
        private const int NUM_OF_OFFSETS = 12;

        // Entries of the offset table (SemInterface "OffsetParametersTable"), which SEMMeasurementDescriptor walks.
        public const int MAX_NUM_OFFSET_PAIRS = 12;

        /// <summary>
        /// Slot count shared by the sweep table, the per-region trace arrays and the published
        /// per-index result arrays. Sweep counts, ResultRegionTraceIndex and result indices must
        /// stay below 26 to fit these arrays.
        /// </summary>
        private const int TRACE_ARRAY_NUM = 26;

        /// <summary>
        /// Largest sweep length. Every working and region buffer is allocated to this capacity, and
        /// CanCombineRegions rejects any merge that would need more points.
        /// </summary>
        private const int MAX_SWEEP_POINTS = 8192;

        /// <summary>
        /// Lowest point count allowed for an inner offset that is cut at the gap center in
        /// AddOffsetSweepParameters.
        /// </summary>
        public const int MIN_SWEEP_POINTS = 201;
        
        /// <summary>
        /// Tolerance applied before Floor or Ceiling when a frequency is turned into a point index.
        /// A ratio that lands a rounding error past an integer then does not shift by a whole bin.
        /// </summary>
        private const double EPSILON = 0.000000001;

        /// <summary>
        /// Reference slots 0 and 1 are recreated and reset at the start of every conventional
        /// build.
        /// </summary>
        private const int MAX_NUM_OF_REFERENCES = 2;

        /// <summary>
        /// Marker value in CarrierParameter.ResultReferenceIndex. In the default reference branch
        /// it copies the carrier's configured PwrRef, PsdRef and PeakRef into reference slot 0.
        /// </summary>
        public const int UNUSED_MANUAL_REFERENCE_INDEX = -2;

        /// <summary>
        /// Length of the merged display traces: 2001 points across ScaledTraceStartFreq to
        /// ScaledTraceStopFreq.
        /// </summary>
        public const int TOTAL_TRACE_LENGTH = 2001;

        /// <summary>
        /// Scratch trace that UpdateResults fills with the slice of the averaged sweep covering one
        /// region, before handing it to the reference or offset calculation. The 11ac
        /// relative-limit builder also takes its point count from this trace's length.
        /// </summary>
        private ArraySegmentEx<float> m_AcqTrace = new ArraySegmentEx<float>();

        /// <summary>
        /// Merged spectrum and limit traces across the scaled display range. ConstructVariables
        /// registers them as the values of TraceOffsetAll and the three TraceLimit entries, and
        /// every scored region is merged into them.
        /// </summary>
        private ArraySegmentEx<float> m_MergeSpectrumTrace = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_MergeLimitAbsTrace = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_MergeLimitRelTrace = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_MergeLimitCombinedTrace = new ArraySegmentEx<float>();

        /// <summary>
        /// Work buffers for CreateCumulativeLimit. They hold one cumulative offset's absolute and
        /// relative limits, their combination by its fail mask, and the running lowest combined
        /// limit over all cumulative offsets of a region.
        /// </summary>
        private ArraySegmentEx<float> m_CumulateLimitAbsTrace = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_CumulateLimitRelTrace = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_CumulateLimitCombinedTempTrace = new ArraySegmentEx<float>();

        private ArraySegmentEx<float> m_CumulateLimitCombinedTrace = new ArraySegmentEx<float>();

        /// <summary>
        /// Linear-power copy of the current sweep, filled by AverageTrace when the sweep's average
        /// type is RMS.
        /// </summary>
        private ArraySegmentEx<float> m_linAcquiredTrace = new ArraySegmentEx<float>();

        /// <summary>
        /// Per-region traces indexed by ResultRegionTraceIndex. They hold the measured trace, the
        /// absolute limit, the relative limit, and the limit used for the margin.
        /// OnAllocateArraySegments hands the same ArraySegmentEx objects to
        /// _resultRegionTraceCollection.
        /// </summary>
        private ArraySegmentEx<float>[] m_resultTraceArray;

        private ArraySegmentEx<float>[] m_calcOffsetLimitAbsTraceArray;

        private ArraySegmentEx<float>[] m_calcOffsetLimitRelTraceArray;

        private ArraySegmentEx<float>[] m_calcOffsetLimitTraceForMinMarginArray;

        /// <summary>
        /// Published per-index results with TRACE_ARRAY_NUM entries, refreshed in
        /// FireCompletedEvent. Reference slots and offset slots share one index space, keyed by
        /// m_resultReference and m_resultOffset respectively.
        /// </summary>
        private double[] m_OffsetResultsMinMargin;

        private double[] m_OffsetResultsMinMarginLevel;

        private double[] m_OffsetResultsMinMarginFrequency;

        private double[] m_OffsetResultsIntegLevel;

        private double[] m_OffsetResultsPSD;

        /// <summary>
        /// Sum of the sweep times of one cycle, computed by the sweep build. SetupTask multiplies
        /// it by AverageNumber when averaging, or sets it to 0 otherwise; UpdateAveragePercentage
        /// uses it as the denominator.
        /// </summary>
        private double m_totalSweepTime;

        /// <summary>
        /// Sweep time used up so far in the current Execute. UpdateResults adds the sweep's time
        /// each time it runs, including once for every average.
        /// </summary>
        private double m_consSweepTime;

        /// <summary>
        /// Sweep table built in CheckAndBuildCombinedSweep. Each entry programs one acquisition and
        /// lists the reference and offset regions cut from it, in the order they are scored.
        /// </summary>
        private SemSweepParameter[] m_SemSweepParameters;

        private SemResultRegionTraceCollection _resultRegionTraceCollection;

        /// <summary>
        /// Offset results keyed by ResultOffsetIndex. An entry exists only if the last build called
        /// InitResultOffset for that index, and FireCompletedEvent publishes exactly these entries.
        /// </summary>
        private Dictionary<int, SemResultOffset> m_resultOffset;

        /// <summary>
        /// Reference results keyed by reference slot. Their Power, Psd and PeakPower are the levels
        /// that relative offset limits and cumulative limits are built on.
        /// </summary>
        private Dictionary<int, SemResultReference> m_resultReference;

        /// <summary>
        /// Acquisition and running-average buffers for each sweep index. AverageTrace creates them
        /// on first use, and they persist across cycles so that each sweep index keeps its own
        /// average.
        /// </summary>
        private Dictionary<int, SemTraceHolder> m_traceHolderTable;

        /// <summary>
        /// Highest peak level and its index over both segments, in the WLAN 11ac/11ad reference
        /// case of UpdateReferenceResult.
        /// </summary>
        private double m_peakReference;

        private int m_peakIndex;

        /// <summary>
        /// Set in SetupTask from GetLoModeForBeagle1 for the two model-name prefixes checked there.
        /// AcqSetupSemSweepParameters then programs DLN when it is true and Default when it is
        /// false, in place of each sweep's own LoMode.
        /// </summary>
        private bool m_useWideLo;

        #region DVB-T/H Standard Limit Table
        /// <summary>
        /// Limit tables for IsDVBTHMode, chosen by channel width (IsDVBTHModeB7M or
        /// IsDVBTHModeB8M), by Critical or NonCritical, and by reference power. They are indexed by
        /// (ResultOffsetIndex - 2) / 2. Each stop entry equals the next start entry, so adjacent
        /// offsets join into one continuous line. Negative-side regions swap start and stop in
        /// UpdateOffsetResult.
        /// </summary>
        private readonly double[] stdDVBTH_8MHz_NonCritical_AbsLimitStart = new double[] { 11.2, -29, -41, -66, -82, -82 };
        private readonly double[] stdDVBTH_8MHz_NonCritical_AbsLimitStop = new double[] { -29, -41, -66, -82, -82, -82 };
        private readonly double[] stdDVBTH_8MHz_NonCritical_RelLimitStart = new double[] { -32.8, -73, -85, -110, -126, -126 };
        private readonly double[] stdDVBTH_8MHz_NonCritical_RelLimitStop = new double[] { -73, -85, -110, -126, -126, -126 };
        private readonly double[] stdDVBTH_8MHz_Critical_AbsLimitStart = new double[] { 11.2, -39, -51, -76, -82, -82 };
        private readonly double[] stdDVBTH_8MHz_Critical_AbsLimitStop = new double[] { -39, -51, -76, -82, -82, -82 };
        private readonly double[] stdDVBTH_8MHz_Critical_RelLimitStart = new double[] { -32.8, -83, -95, -120, -126, -126 };
        private readonly double[] stdDVBTH_8MHz_Critical_RelLimitStop = new double[] { -83, -95, -120, -126, -126, -126 };
        private readonly double[] stdDVBTH_7MHz_NonCritical_AbsLimitStart = new double[] { 11.8, -29, -41, -66, -82, -82 };
        private readonly double[] stdDVBTH_7MHz_NonCritical_AbsLimitStop = new double[] { -29, -41, -66, -82, -82, -82 };
        private readonly double[] stdDVBTH_7MHz_NonCritical_RelLimitStart = new double[] { -32.2, -73, -85, -110, -126, -126 };
        private readonly double[] stdDVBTH_7MHz_NonCritical_RelLimitStop = new double[] { -73, -85, -110, -126, -126, -126 };
        private readonly double[] stdDVBTH_7MHz_Critical_AbsLimitStart = new double[] { 11.8, -39, -51, -76, -82, -82 };
        private readonly double[] stdDVBTH_7MHz_Critical_AbsLimitStop = new double[] { -39, -51, -76, -82, -82, -82 };
        private readonly double[] stdDVBTH_7MHz_Critical_RelLimitStart = new double[] { -32.2, -83, -95, -120, -126, -126 };
        private readonly double[] stdDVBTH_7MHz_Critical_RelLimitStop = new double[] { -83, -95, -120, -126, -126, -126 };
        #endregion

        #region Jeita Standared Limit Table
        /// <summary>
        /// Relative limit tables for IsISDBTMode with IsJEITA, one pair per reference-power band
        /// and indexed like the other standard tables. In the middle band, entries 2 and 3 are
        /// further lowered by the reference power in UpdateOffsetResult.
        /// </summary>
        private readonly double[] stdJEITA_LowPwr_RelLimitStart = new double[] { -27.4, -47.4, -54.4, -57.4, 50, 50 };
        private readonly double[] stdJEITA_LowPwr_RelLimitStop = new double[] { -47.4, -54.4, -57.4, -57.4, 50, 50 };
        private readonly double[] stdJEITA_MidPwr_RelLimitStart = new double[] { -27.4, -47.4, -54.4, -73.4, 50, 50 };
        private readonly double[] stdJEITA_MidPwr_RelLimitStop = new double[] { -47.4, -54.4, -73.4, -73.4, 50, 50 };
        private readonly double[] stdJEITA_HighPwr_RelLimitStart = new double[] { -27.4, -47.4, -54.4, -77.4, 50, 50 };
        private readonly double[] stdJEITA_HighPwr_RelLimitStop = new double[] { -47.4, -54.4, -77.4, -77.4, 50, 50 };

        #region For TSB
        /// <summary>
        /// Relative limit tables for IsTSB, split into IsOneSeg and IsThreeSeg and then by
        /// reference-power band. In the middle band, entries 2 and 3 are adjusted by the reference
        /// power in UpdateOffsetResult.
        /// </summary>
        private readonly double[] stdISDBTsb_1Seg_LowPwr_RelLimitStart = new double[] { -16.3, -36.3, -46.3, -52, 50, 50 };
        private readonly double[] stdISDBTsb_1Seg_LowPwr_RelLimitStop = new double[] { -36.3, -46.3, -52, -52, 50, 50 };
        private readonly double[] stdISDBTsb_1Seg_MidPwr_RelLimitStart = new double[] { -16.3, -36.3, -46.3, -53.6, 50, 50 };
        private readonly double[] stdISDBTsb_1Seg_MidPwr_RelLimitStop = new double[] { -36.3, -46.3, -53.6, -53.6, 50, 50 };
        private readonly double[] stdISDBTsb_1Seg_HighPwr_RelLimitStart = new double[] { -16.3, -36.3, -46.3, -57.6, 50, 50 };
        private readonly double[] stdISDBTsb_1Seg_HighPwr_RelLimitStop = new double[] { -36.3, -46.3, -57.6, -57.6, 50, 50 };
        private readonly double[] stdISDBTsb_3Seg_LowPwr_RelLimitStart = new double[] { -21, -41, -51, -61, 50, 50 };
        private readonly double[] stdISDBTsb_3Seg_LowPwr_RelLimitStop = new double[] { -41, -51, -61, -61, 50, 50 };
        private readonly double[] stdISDBTsb_3Seg_MidPwr_RelLimitStart = new double[] { -21, -41, -51, -61, 50, 50 };
        private readonly double[] stdISDBTsb_3Seg_MidPwr_RelLimitStop = new double[] { -41, -51, -61, -61, 50, 50 };
        private readonly double[] stdISDBTsb_3Seg_HighPwr_RelLimitStart = new double[] { -21, -41, -51, -71, 50, 50 };
        private readonly double[] stdISDBTsb_3Seg_HighPwr_RelLimitStop = new double[] { -41, -51, -71, -71, 50, 50 };
        #endregion

        #region For Tmm
        /// <summary>
        /// Relative limit tables for IsTmm by reference-power band. As with the other tables, the
        /// middle band's entries 2 and 3 are shifted by the reference power.
        /// </summary>
        private readonly double[] stdTmm_LowPwr_RelLimitStart = new double[] { -31.5, -51.5, -58.5, -57.4, 50, 50 };
        private readonly double[] stdTmm_LowPwr_RelLimitStop = new double[] { -51.5, -58.5, -57.4, -57.4, 50, 50 };
        private readonly double[] stdTmm_MidPwr_RelLimitStart = new double[] { -31.5, -51.5, -58.5, -73.4, 50, 50 };
        private readonly double[] stdTmm_MidPwr_RelLimitStop = new double[] { -51.5, -58.5, -73.4, -73.4, 50, 50 };
        private readonly double[] stdTmm_HighPwr_RelLimitStart = new double[] { -31.5, -51.5, -58.5, -81.5, 50, 50 };
        private readonly double[] stdTmm_HighPwr_RelLimitStop = new double[] { -51.5, -58.5, -81.5, -81.5, 50, 50 };
        #endregion
        #endregion 

        /// <summary>
        /// Registers the four worker-thread methods under their NameStrings keys. OnAcqDone later
        /// signals them by name, so the sweep loop and completion always run on that thread.
        /// </summary>
        public Sem()
        {
            m_Thread.AddMethod(NameStrings.Execute, ExecuteTask);
            m_Thread.AddMethod(NameStrings.FireOffsetAcquisition, FireOffsetAcquisition);
            m_Thread.AddMethod(NameStrings.FireCompletedEvent, FireCompletedEvent);
            m_Thread.AddMethod(NameStrings.FireSubAcquisition, FireSubAcquisition);
        }

        /// <summary>
        /// Registers every measurement variable with its default value, then wraps the table in
        /// SemVariables. The properties below read these entries by key, so each key they use needs
        /// an entry here. The five per-index result arrays are allocated here and registered as
        /// result values, and FireCompletedEvent later writes into these same arrays.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            m_Variables.Add(NameStrings.RrcFilterState, false);
            m_Variables.Add(NameStrings.RrcFilterAlpha, 0.22);
            m_Variables.Add(NameStrings.ChannelDetector, DetectorMode.Average);
            m_Variables.Add(NameStrings.OffsetDetector, DetectorMode.Peak);
            m_Variables.Add(NameStrings.VbwAvgType, Agilent.SA.GPSA.AverageType.Rms);
            m_Variables.Add(NameStrings.VbwAvgTypeAuto, false);
            m_Variables.Add(NameStrings.MeasType, RefType.TPRef);
            m_Variables.Add(NameStrings.FailMask, FailMask.ABSolute);
            m_Variables.Add(NameStrings.PassFail, MiscEnums.OnOff.On);
            m_Variables.Add(NameStrings.AverageNumber, 10);
            m_Variables.Add(NameStrings.AveragePercentage, 0.0);
            m_Variables.Add(NameStrings.AverageTypeSelect, AverageTypeSelection.Average);
            m_Variables.Add(NameStrings.RefCarriers, null);
            m_Variables.Add(NameStrings.OffsetParametersTable, null);
            m_Variables.Add(NameStrings.GapCenterFrequency, 1e9);
            m_Variables.Add(NameStrings.CumulateMaskEnable, true);
            m_Variables.Add(NameStrings.CumulateMaskOffFreqLower, 1e9);
            m_Variables.Add(NameStrings.CumulateMaskOffFreqUpper, 1e9);
            m_Variables.Add(NameStrings.ResultCopyPair, null);
            m_Variables.Add(NameStrings.TraceOffsetAll, m_MergeSpectrumTrace);
            m_Variables.Add(NameStrings.TraceLimitRelative, m_MergeLimitRelTrace);
            m_Variables.Add(NameStrings.TraceLimitAbsolute, m_MergeLimitAbsTrace);
            m_Variables.Add(NameStrings.TraceLimitCombined, m_MergeLimitCombinedTrace);

            // Result arrays sized to the 26 per-index slots. Reference and offset results share
            // this index space, so any index used in the tables must be below 26.
            m_OffsetResultsMinMargin = new double[TRACE_ARRAY_NUM];
            m_OffsetResultsMinMarginLevel = new double[TRACE_ARRAY_NUM];
            m_OffsetResultsMinMarginFrequency = new double[TRACE_ARRAY_NUM];
            m_OffsetResultsIntegLevel = new double[TRACE_ARRAY_NUM];
            m_OffsetResultsPSD = new double[TRACE_ARRAY_NUM];

            m_Variables.Add(NameStrings.OffsetMinMargin, m_OffsetResultsMinMargin);
            m_Variables.Add(NameStrings.OffsetMinMarginLevel, m_OffsetResultsMinMarginLevel);
            m_Variables.Add(NameStrings.OffsetMinMarginFrequency, m_OffsetResultsMinMarginFrequency);
            m_Variables.Add(NameStrings.OffsetIntegLevel, m_OffsetResultsIntegLevel);
            m_Variables.Add(NameStrings.OffsetPSD, m_OffsetResultsPSD);
            m_Variables.Add(NameStrings.MsrTotalPowerLinear, 0.0);
            m_Variables.Add(NameStrings.MsrTotalPsdBandwidth, 0.0);
            m_Variables.Add(NameStrings.ResultCarrierTable, null);

            // StatusBits starts out null. ExecuteTask replaces it with the cleared accumulated
            // hashtable before the first acquisition.
            m_Variables.Add("StatusBits", null);

            // The default merged and scaled range is 987.5 MHz to 1012.5 MHz, a 25 MHz window
            // centered on the 1 GHz gap-center default below.
            m_Variables.Add(NameStrings.MergedTraceStartFreq, 987500000.0);
            m_Variables.Add(NameStrings.MergedTraceStopFreq, 1012500000.0);
            m_Variables.Add(NameStrings.ScaledTraceStartFreq, 987500000.0);
            m_Variables.Add(NameStrings.ScaledTraceStopFreq, 1012500000.0);
            m_Variables.Add(NameStrings.SyncTrace, null);
            m_Variables.Add(NameStrings.ZeroSpanTrace, null);

            m_Variables.Add(NameStrings.UseCombinedSweep, false);
            // Default gate delay used as the compensated delay in the sweep-time rule, 0.0000577 s
            // or 57.7 µs.
            m_Variables.Add(NameStrings.CompensatedGateDelay, 0.0000577);

            m_Variables.Add("SuppressRegionsState", false);
            m_Variables.Add("SuppressRegions", new List<double[]>());

            m_Variables.Add("IfDithering", false);
            m_Variables.Add("ImageProtection", false);
            m_Variables.Add(NameStrings.IsDVBTHMode, false);
            m_Variables.Add(NameStrings.IsDVBTHModeB7M, false);
            m_Variables.Add(NameStrings.IsDVBTHModeB8M, false);
            m_Variables.Add(NameStrings.LimitTypeForDVBTH, enumLimitTypeForDVBTH.NonCritical);
            m_Variables.Add(NameStrings.IsISDBTMode, false);
            m_Variables.Add(NameStrings.IsJEITA, false);
            m_Variables.Add(NameStrings.IsTSB, false);
            m_Variables.Add(NameStrings.IsOneSeg, false);
            m_Variables.Add(NameStrings.IsThreeSeg, false);
            m_Variables.Add(NameStrings.IsTmm, false);

            // Built after every entry exists, so the wrapper works on the complete table.
            SemVariables = new SemVariables(m_Variables);
        }

        /// <summary>
        /// Disposes the three analysis engines only on an explicit dispose. The references are
        /// cleared on both paths and base disposal always follows. Repeated calls return at once
        /// because of m_disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_binPowerEngine != null)
                {
                    m_binPowerEngine.Dispose();
                }

                if (m_ChannelPowerEngine != null)
                {
                    m_ChannelPowerEngine.Dispose();
                }

                if (m_semEngine != null)
                {
                    m_semEngine.Dispose();
                }
            }

            m_binPowerEngine = null;
            m_ChannelPowerEngine = null;
            m_semEngine = null;

            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// Prepares the noise-correction helper before base initialization. Afterwards it switches
        /// the acquisition, zero-span and sync handlers to ArraySegmentEx buffers, and stops the
        /// sweep engine from reallocating when a buffer is resized, so buffers keep their allocated
        /// capacity. It then creates the sweep-time rule and the result dictionaries.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Enterting Initialize()", "SEM");
            InitializeNoiseCorrectionsHelper();
            base.Initialize(handler);

            m_AcqHandler.AllowFftManualSweepTime = true;
            m_AcqHandler.UseArraySegmentEx = true;
            m_AcqHandler.SweepEngine.AlwaysReallocOnResize = false;

            ZeroSpanAcqHandler.UseArraySegmentEx = true;
            SyncTraceAcqHandler.UseArraySegmentEx = true;

            IPhysicsRequestFactories factories = InstrumentServiceProvider.GetService<IPhysicsRequestFactories>();
            PhysicsRequestFactory factory = (PhysicsRequestFactory)factories.SAPhysicsRequestFactory;

            m_SweepTimeRule = new SweepTimeRule(factory, Agilent.Physics.DataSource.LocationType.LocalInstrument, SupportSteppedBucket);
            m_traceHolderTable = new Dictionary<int, SemTraceHolder>();
            // The capacities are only starting sizes. The offset dictionary grows past 24 if
            // needed, and references normally use slots 0 and 1.
            m_resultOffset = new Dictionary<int, SemResultOffset>(24);
            m_resultReference = new Dictionary<int, SemResultReference>(2);
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting Initialize", "SEM");
        }

        /// <summary>
        /// Allocates every working trace to full capacity and then sizes it to zero length, so
        /// later Resize calls within that capacity reuse the storage. The region trace objects are
        /// handed to _resultRegionTraceCollection before their storage is allocated. The collection
        /// therefore holds the same objects that the loop below allocates.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            AllocSegment(m_AcqTrace, MAX_SWEEP_POINTS).Resize(0);
            AllocSegment(m_linAcquiredTrace, MAX_SWEEP_POINTS).Resize(0);
            AllocSegment(m_MergeLimitAbsTrace, TOTAL_TRACE_LENGTH).Resize(0);
            AllocSegment(m_MergeLimitRelTrace, TOTAL_TRACE_LENGTH).Resize(0);
            AllocSegment(m_MergeLimitCombinedTrace, TOTAL_TRACE_LENGTH).Resize(0);
            AllocSegment(m_MergeSpectrumTrace, TOTAL_TRACE_LENGTH).Resize(0);

            AllocSegment(m_CumulateLimitAbsTrace, TOTAL_TRACE_LENGTH).Resize(0);
            AllocSegment(m_CumulateLimitRelTrace, TOTAL_TRACE_LENGTH).Resize(0);
            AllocSegment(m_CumulateLimitCombinedTempTrace, TOTAL_TRACE_LENGTH).Resize(0);
            AllocSegment(m_CumulateLimitCombinedTrace, TOTAL_TRACE_LENGTH).Resize(0);

            var factory = new global::Common.KArray.ArraySegmentExKArrayFactory();
            var size = TRACE_ARRAY_NUM;
            m_resultTraceArray = new ArraySegmentEx<float>[size];
            m_calcOffsetLimitAbsTraceArray = new ArraySegmentEx<float>[size];
            m_calcOffsetLimitRelTraceArray = new ArraySegmentEx<float>[size];
            m_calcOffsetLimitTraceForMinMarginArray = new ArraySegmentEx<float>[size];

            for (var n = 0; n < m_resultTraceArray.Length; n++)
            {
                m_resultTraceArray[n] = new ArraySegmentEx<float>();
                m_calcOffsetLimitAbsTraceArray[n] = new ArraySegmentEx<float>();
                m_calcOffsetLimitRelTraceArray[n] = new ArraySegmentEx<float>();
                m_calcOffsetLimitTraceForMinMarginArray[n] = new ArraySegmentEx<float>();
            }

            _resultRegionTraceCollection = new SemResultRegionTraceCollection(size);
            _resultRegionTraceCollection.Initialize(m_resultTraceArray, m_calcOffsetLimitAbsTraceArray, m_calcOffsetLimitRelTraceArray, m_calcOffsetLimitTraceForMinMarginArray);
            for (var n = 0; n < m_resultTraceArray.Length; n++)
            {
                AllocSegment(m_resultTraceArray[n], MAX_SWEEP_POINTS).Resize(0);
                AllocSegment(m_calcOffsetLimitAbsTraceArray[n], MAX_SWEEP_POINTS).Resize(0);
                AllocSegment(m_calcOffsetLimitRelTraceArray[n], MAX_SWEEP_POINTS).Resize(0);
                AllocSegment(m_calcOffsetLimitTraceForMinMarginArray[n], MAX_SWEEP_POINTS).Resize(0);
            }
        }

        /// <summary>
        /// Prepares one measurement. It takes a snapshot of the data-source settings, creates the
        /// engines and copies trigger, gate, front-end and noise settings into the acquisition
        /// handler. It then builds the sweep table and programs sweep 0, all under m_lockValue.
        /// CheckAndBuildCombinedSweep must come before m_totalSweepTime is scaled, before
        /// GetLoModeForBeagle1 reads the table, before the RRC check, and before
        /// AcqSetupSemSweepParameters(0).
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Setup()", "SEM");

            SetPhysicsIOParams();

            lock (m_lockValue)
            {
                // Reset before the build. The conventional build overwrites it with the count it
                // produces, and the combined build starts again from 1.
                m_numOfTotalOffset = 1;

                m_PhysicsSourceLocation = (string)((string)m_Variables["DataSourceLocation"].Value).Clone();
                m_PhysicsLocationType = (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value;
                m_PhysicsSimulationType = (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value;
                m_PhysicsServerLocation = (string)((string)m_Variables["PhysicsServerLocation"].Value).Clone();

                // The merged traces go back to 2001 points, with the spectrum at -200 and the
                // limits at 500. Parts not yet measured therefore show a floor level under the
                // spectrum and a limit far above it.
                m_MergeTraceNumPoints = TOTAL_TRACE_LENGTH;
                InitMergeTraceValue();

                if (m_semEngine == null)
                {
                    m_semEngine = new SemEngine(true);
                }

                if (m_ChannelPowerEngine == null)
                {
                    m_ChannelPowerEngine = new ChannelPowerEngine();
                }

                if (m_binPowerEngine == null)
                {
                    m_binPowerEngine = new ChannelPowerEngine();
                }

                // This local holds the platform's LOCanSweep entry. When it is false, FFT sweeps
                // are allowed and selected and the trigger holdoff type is copied; when it is
                // true, automatic sweep-mode selection is switched off. The same entry later
                // chooses how UpdateAveragePercentage measures progress.
                var isAnalyzerPreSelectorOnly = (bool)PlatformDatabase["LOCanSweep"];
                if (!isAnalyzerPreSelectorOnly)
                {
                    // Required for shorter sweep time.
                    m_AcqHandler.SweepAllowFft = true;
                    m_AcqHandler.SweepMode = SweepMode.FFT;
                    m_AcqHandler.TriggerHoldoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
                }
                else
                {
                    m_AcqHandler.SweepModeAuto = false;
                }
                m_AcqHandler.GateLengthFftForced = true;

                m_AcqHandler.TriggerType = Utilities.ConvertedTriggerSource(TriggerSource);
                m_AcqHandler.PxiBackplaneTriggerLine = Utilities.ConvertToPxiTriggerLine(TriggerSource);
                
                m_AcqHandler.TriggerDelay = TriggerDelay;
                m_AcqHandler.TriggerDelayState = TriggerDelayState;
                m_AcqHandler.TriggerLevel = TriggerLevel;
                m_AcqHandler.TriggerSlope = TriggerSlope;
                m_AcqHandler.AutoTrigger = TriggerAutoState;
                m_AcqHandler.AutoTriggerTime = TriggerAutoTime;
                m_AcqHandler.TriggerHoldoff = TriggerHoldoff;
                m_AcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
                m_AcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;
                m_AcqHandler.FrameTrigOffsetOnce = FrameTriggerOffsetOnce;
                m_AcqHandler.FrameTriggerSync = FrameTriggerSyncSource;
                m_AcqHandler.RFBurstTriggerBandwidth = RFBurstTriggerBandwidth;
                m_AcqHandler.RfBurstTriggerLevelType = RFBurstTriggerLevelType;
                m_AcqHandler.PreSelectorOffset = PreSelectorOffset;
                m_AcqHandler.LowBandSwitchBypass = LowBandSwitchBypass;
                m_AcqHandler.UsePreSelector = UsePreselector;
                m_AcqHandler.DataSourceLocation = m_PhysicsSourceLocation;
                m_AcqHandler.DataSourceLocationType = m_PhysicsLocationType;
                m_AcqHandler.DataSourceSimulationType = m_PhysicsSimulationType;
                m_AcqHandler.ResourceLock = ResourceLock;
                m_AcqHandler.ScalePerDiv = ScalePerDiv;
                m_AcqHandler.ReferenceLevel = ReferenceLevel;
                // The handler's own noise corrections are used only when the variable is on and no
                // NoiseCorrectionsHelper exists. With a helper, corrections run through the helper
                // in AcqSetupSemSweepParameters and AverageTrace instead.
                var isSweptIfCorrections = NoiseCorrectionsHelper != null;
                m_AcqHandler.NoiseCorrections = (bool)m_Variables["Noise Corrections"].Value && !isSweptIfCorrections;
                m_AcqHandler.NoiseCorrectionsAdaptive = NoiseCorrectionsAdaptive;
                m_AcqHandler.SignalIdActive = SignalIdActive;
                m_AcqHandler.ImageProtect = ImageProtect;
                m_AcqHandler.ActiveTraceTypes = ActiveTraceType;
                m_AcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;

                m_AcqHandler.GateState = GateState;
                m_AcqHandler.GateMethod = GateMethod;
                m_AcqHandler.GateSource = GateSource;
                m_AcqHandler.GateControl = GateControl;
                m_AcqHandler.GatePolarity = GatePolarity;
                m_AcqHandler.GateDelay = GateDelay;
                m_AcqHandler.GateDuration = (double)m_Variables["GateDuration"].Value;
                m_AcqHandler.GateLevel = (double)m_Variables["GateLevel"].Value;
                m_AcqHandler.GateHoldoff = (double)m_Variables["GateHoldoff"].Value;
                m_AcqHandler.GateHoldoffAuto = (bool)m_Variables["GateHoldoffAuto"].Value;
                m_AcqHandler.GateDelayCompensation = MacGateSweptMeasBase.ConvertedGateDelayCompensation(GateDelayCompensation);
                // With a separate sync trace, the main acquisition does not synchronize its frame
                // trigger to any source.
                if (NeedSyncTrace)
                {
                    m_AcqHandler.FrameTriggerSync = PeriodTrigSyncSource.None;
                }

                m_AcqHandler.PreAmpMode = PreAmpMode;
                m_AcqHandler.ElecAttenuation = ElectricalAttenuation;
                m_AcqHandler.BypassElecAttenuation = ElectricalAttenuationBypass;
                m_AcqHandler.SecondInputAttenuation = SecondInputAttenuation;
                m_AcqHandler.FeGain = FeGain;
                m_AcqHandler.FeGainMode = FeGainMode;
                m_AcqHandler.RFInputPowerRange = m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange");
                m_AcqHandler.BandLimitExtension = BandLimitExtension;

                // With a stop frequency of 0, the high-band width is returned only if
                // HighBandThreshold is 0 or below. Otherwise this yields MaxIFBW, or the
                // preselected width when the preselector is used.
                m_AcqHandler.FftWidth = CalcAutoFftWidth(0.0, PlatformDatabase, UsePreselector);

                // Builds the sweep table and sums the cycle's sweep time. Averaging then
                // multiplies the total by AverageNumber; for example, three sweeps of 0.1 s with
                // AverageNumber 10 give 3 s. Without averaging the total becomes 0.
                CheckAndBuildCombinedSweep();
                m_totalSweepTime = AverageState && AverageTypeSelect != AverageTypeSelection.NonAverage ? m_totalSweepTime * AverageNumber : 0.0;

                // For the two model-name prefixes checked here, one LO mode is chosen for the
                // whole cycle from the table just built.
                var systemApp = InstrumentServiceProvider.GetService<ISystemApplication>();
                var model = systemApp.Model;
                // Check lomode for beagle1 - As we can't support wide lo mode for beagle1 
                if (model.ToUpper().StartsWith("E6630") || model.ToUpper().StartsWith("M90XA"))
                {
                    m_useWideLo = GetLoModeForBeagle1();
                }
                // WLAN 11ac/11ad always uses the wideband path. Otherwise a scaled span over 350
                // MHz selects acquisition optimization, and anything narrower selects none.
                var spanForSteppedMode = ScaledTraceStopFreq - ScaledTraceStartFreq;
                if (IsWlanMode && (WlanRadioStd == WLANRadioStandard.WLAN11Ac || WlanRadioStd == WLANRadioStandard.WLAN11Ad))
                {
                    m_AcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.Wideband;
                }
                else if (spanForSteppedMode > SPAN_FOR_SPECTRALMASK)
                {
                    m_AcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.Acquisition;
                }
                else
                {
                    m_AcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.None;
                }

                // The first acquisition after Setup uses table entry 0. FireOffsetAcquisition
                // programs each later entry as m_offsetCounter advances.
                AcqSetupSemSweepParameters(0); // Setup AnalyzerHandler with first Offset parameter

                // GetReferenceRegion may have switched RrcFilterState on while the table was
                // built, so the filter engine is created here whenever any reference region uses
                // RRC.
                if (RrcFilterState)
                {
                    if (m_RrcFilterEngine == null)
                    {
                        m_RrcFilterEngine = new FreqDomainFilterEngine(MAX_SWEEP_POINTS);
                    }

                    m_RrcFilterEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
                }

                // The sync and zero-span handlers are set up after the main handler, because their
                // RBW on non-sweeping-LO platforms is derived from m_AcqHandler.Span, which now
                // holds sweep 0's span.
                if (NeedSyncTrace)
                {
                    SetSyncPhysicsParameters();
                    SyncTraceAcqHandler.Setup();
                }

                if (NeedZeroSpanTrace)
                {
                    SetZeroSpanPhysicsParameters();
                    ZeroSpanAcqHandler.Setup();
                }

                Utilities.SteppedBucketParameterSetup(m_AcqHandler, m_Variables);
            }

            // Marks Setup as done, so ExecuteTask does not reprogram sweep 0 again, and marks the
            // I/O settings as applied.
            m_passedSetup = true;
            IoSettings.Dirty = false;
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting  Setup()", "SEM");
        }

        #region Beagle1 Supports only standrd LOmode
        /// <summary>
        /// Check the LO mode selected for Beagle1
        /// </summary>
        /// <returns>UseWideLO/StandardLo</returns>
        private bool GetLoModeForBeagle1()
        {
            // Returns true as soon as any sweep in the table asks for LOMode.Default, and false
            // when there are no sweeps or none asks for it. The result becomes m_useWideLo, so a
            // single Default sweep makes AcqSetupSemSweepParameters program DLN for every sweep.
            for (int i = 0; i < m_numOfTotalOffset; i++)
            {
                // Beagle1 Supports only "std" mode of Lo 
                if (m_SemSweepParameters[i].LoMode == PhysicsEnums.LOMode.Default)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Applies the base zero-span settings, then centers on segment 1 for WLAN 11ac/11ad. On
        /// platforms whose LO cannot sweep it uses a flattop RBW capped by both the main sweep's
        /// span and MaxIFBW, with a peak detector; for example, a 40 MHz span with MaxIFBW 25 MHz
        /// gives a 25 MHz RBW.
        /// </summary>
        public override void SetZeroSpanPhysicsParameters()
        {
            base.SetZeroSpanPhysicsParameters();

            if (IsWlanMode && (WlanRadioStd == WLANRadioStandard.WLAN11Ac || WlanRadioStd == WLANRadioStandard.WLAN11Ad))
            {
                ZeroSpanAcqHandler.CenterFrequency = CenterFrequencySegment1;
            }

            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                ZeroSpanAcqHandler.ResolutionBW = Math.Min(m_AcqHandler.Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                ZeroSpanAcqHandler.ResolutionBWType = "Flattop";
                ZeroSpanAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            }
        }

        /// <summary>
        /// Same adjustments as for the zero-span handler, applied to the sync-trace handler:
        /// segment-1 centering for WLAN 11ac/11ad, and a flattop, peak-detected RBW capped by span
        /// and MaxIFBW when the LO cannot sweep.
        /// </summary>
        public override void SetSyncPhysicsParameters()
        {
            base.SetSyncPhysicsParameters();

            if (IsWlanMode && (WlanRadioStd == WLANRadioStandard.WLAN11Ac || WlanRadioStd == WLANRadioStandard.WLAN11Ad))
            {
                SyncTraceAcqHandler.CenterFrequency = CenterFrequencySegment1;
            }

            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                SyncTraceAcqHandler.ResolutionBW = Math.Min(m_AcqHandler.Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                SyncTraceAcqHandler.ResolutionBWType = "Flattop";
                SyncTraceAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            }
        }

        /// <summary>
        /// Stops the base acquisition, then the peak and channel-power engines. The sweep index is
        /// rewound so a later Execute starts at sweep 0; ExecuteTask also resets it.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();

            if (m_semEngine != null)
            {
                m_semEngine.Abort();
            }

            m_offsetCounter = 0;

            if (m_ChannelPowerEngine != null)
            {
                m_ChannelPowerEngine.Abort();
            }
        }

        /// <summary>
        /// Enabling and disabling both end with every trace buffer at zero length, since
        /// CreateTraces only calls ClearTraces.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }

            set
            {
                base.Enabled = value;

                if (value)
                {
                    CreateTraces();
                }
                else
                {
                    ClearTraces();
                }
            }
        }

        /// <summary>
        /// Sets every working, per-sweep, per-region, merged and cumulative buffer to zero length
        /// without giving back capacity. OnAllocateArraySegments must already have created the
        /// region arrays, and Initialize the trace-holder table, before this is called.
        /// </summary>
        public void ClearTraces()
        {
            m_AcqTrace.Resize(0);
            m_linAcquiredTrace.Resize(0);

            foreach (var tmpItem in m_traceHolderTable)
            {
                var tmpTable = tmpItem.Value;
                tmpTable.AcqTraceBuffer.Resize(0);
                tmpTable.AveragedTrace.Resize(0);
            }

            for (var n = 0; n < m_resultTraceArray.Length; n++)
            {
                m_resultTraceArray[n].Resize(0);
                m_calcOffsetLimitAbsTraceArray[n].Resize(0);
                m_calcOffsetLimitRelTraceArray[n].Resize(0);
                m_calcOffsetLimitTraceForMinMarginArray[n].Resize(0);
            }

            m_MergeSpectrumTrace.Resize(0);
            m_MergeLimitAbsTrace.Resize(0);
            m_MergeLimitRelTrace.Resize(0);
            m_MergeLimitCombinedTrace.Resize(0);

            m_CumulateLimitAbsTrace.Resize(0);
            m_CumulateLimitRelTrace.Resize(0);
            m_CumulateLimitCombinedTempTrace.Resize(0);
            m_CumulateLimitCombinedTrace.Resize(0);
        }

        public void CreateTraces()
        {
            ClearTraces();
        }

        /// <summary>
        /// Starts one measurement cycle. If Setup has not run since the last cycle and the
        /// measurement is not aborted, sweep 0 is reprogrammed under the lock. Status bits, the
        /// sweep index, the consumed time and the MSR totals are reset before the base starts
        /// acquisition, and m_passedSetup is cleared afterwards.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> ExecuteTask", "SEM");

            if (!m_passedSetup && (!this.m_Aborted))
            {
                lock (m_lockValue)
                {
                    AcqSetupSemSweepParameters(0); // for just make sure. sometimes app. does not call Setup at mode change...
                }
            }

            // clear stored status bits
            m_StatusBitsStoredHashTable.Clear();
            // Publishes the cleared table, so results from the previous cycle do not carry over.
            StatusBits = m_StatusBitsStoredHashTable;

            m_offsetCounter = 0;
            m_consSweepTime = 0;
            InitMsrResults();

            base.ExecuteTask();

            m_passedSetup = false;
        }

        /// <summary>
        /// Publishes the sync handler's raw data as the SyncTrace variable.
        /// </summary>
        protected override void DoSyncTraceProcess()
        {
            m_Variables[NameStrings.SyncTrace].Value = SyncTraceAcqHandler.ExData.InnerObject;
        }

        /// <summary>
        /// Worker-thread step signalled by OnAcqDone once a sweep has finished all its averages. It
        /// programs the handler with the entry at the already advanced m_offsetCounter and starts
        /// it. Abort is checked again after programming, so an abort that arrives during setup
        /// stops before the acquisition starts.
        /// </summary>
        private void FireOffsetAcquisition()
        {
            if (!m_Aborted)
            {
                // Set Physics Parameters
                lock (m_lockValue)
                {
                    AcqSetupSemSweepParameters(m_offsetCounter);
                }
            }

            if (m_Aborted)
            {
                return;
            }

            // Fire sending commands to Analyzer (MAC Event)
            m_AcqHandler.Execute();
        }

        /// <summary>
        /// Repeats the current sweep for its next average with the handler's settings unchanged.
        /// </summary>
        private void FireSubAcquisition()
        {
            if (m_Aborted)
            {
                return;
            }

            m_AcqHandler.Execute();
        }

        // Data Analysis / Fire Events
        private void CopyAcquiredData(int traceIndex)
        {
            // Does nothing when the handler has no data. Otherwise it blanks suppressed ranges,
            // folds the sweep into its trace holder, scores every region of the sweep, and raises
            // PartialUpdate while averaging.
            if (m_AcqHandler.ExData != null)
            {
                // A length mismatch only triggers a debug assertion. Processing continues with
                // DataAmount as the number of valid points.
                if (m_AcqHandler.DataAmount != m_AcqHandler.ExData.Length)
                {
                    // Checks the analyzer mac's result data length should be the same as sem mac's.
                    AssertUtil.DebugAssert("Sem.CopyAcquiredData", false, "SEM MAC data result length unmatch", string.Empty, null);
                }

                int acquiredNumPts = m_AcqHandler.DataAmount;

                // Each suppressed range is clipped to the sweep's own start and stop and turned
                // into point indices with spacing span/(points-1), and those points are set to
                // negative infinity. For example, a 1.0–1.1 GHz sweep of 1001 points (100 kHz
                // spacing) with a range of 1.02–1.03 GHz gives left 200 and right 300, blanking
                // points 200 to 299. A range starting past NumValidBuckets is skipped, and the
                // right edge is clamped to it.
                if (SuppressRegionsState)
                {
                    double inCenter = m_AcqHandler.CenterFrequency;
                    double inSpan = m_AcqHandler.Span;
                    double inStart = inCenter - inSpan / 2.0;
                    double inStop = inCenter + inSpan / 2.0;
                    int numValidBuckets = m_AcqHandler.NumValidBuckets;
                    foreach (var item in SuppressRegions)
                    {
                        double failStart = Math.Max(item[0], inStart);
                        double failStop = Math.Min(item[1], inStop);

                        if (failStart < failStop)
                        {
                            int left = 0;
                            if (failStart > inStart)
                            {
                                left = (int)Math.Floor((failStart - inStart) / (inSpan / (acquiredNumPts - 1)));
                            }

                            if (numValidBuckets < left)
                            {
                                continue;
                            }

                            int right = acquiredNumPts;
                            if (failStop < inStop)
                            {
                                right = (int)Math.Ceiling((failStop - inStart) / (inSpan / (acquiredNumPts - 1)));
                            }

                            if (numValidBuckets < right)
                            {
                                right = numValidBuckets;
                            }

                            for (int j = left; j < right; ++j)
                            {
                                m_AcqHandler.ExData[j] = double.NegativeInfinity;
                            }
                        }
                    }
                }

                // AverageCounter has already been incremented in OnAcqDone, so it is 1 on the
                // first acquisition of a sweep.
                AverageTrace(traceIndex, m_AcqHandler.ExData.InnerObject, acquiredNumPts, this.AverageCounter, this.AverageNumber, this.AverageState, this.AverageTypeSelect);

                UpdateResults(traceIndex);

                if (!m_Aborted && AverageState)
                {
                    // Send Partial Data Event
                    EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Makes sure the sweep table has 26 slots, then clears previous results and chooses a
        /// build. A new array is made only when none exists or it is too small, so existing entries
        /// and their RegionSettings lists are reused. RefCarriers and OffsetParametersTable must be
        /// configured before Setup. The combined build runs only when UseCombinedSweep is on and
        /// there is exactly one reference carrier.
        /// </summary>
        private void CheckAndBuildCombinedSweep()
        {
            if ((m_SemSweepParameters == null) || (m_SemSweepParameters.Length < TRACE_ARRAY_NUM))
            {
                m_SemSweepParameters = new SemSweepParameter[TRACE_ARRAY_NUM];
            }

            if (RefCarriers == null)
            {
                AssertUtil.DebugAssert("Sem.SetupTask", false, "RefCarriers must be configured in advance", string.Empty, null);
            }

            if (OffsetParametersTable == null)
            {
                AssertUtil.DebugAssert("Sem.SetupTask", false, "OffsetParametersTable must be configured in advance", string.Empty, null);
            }

            InitResults();

            if (!UseCombinedSweep || RefCarriers.Count > 1)
            {
                BuildConventionalSweep();
                return;
            }

            BuildCombinedSweep();
        }

        /// <summary>
        /// Lays out the reference sweeps first and the offset sweeps after them. m_numOfTotalOffset
        /// ends as the total sweep count and m_totalSweepTime as the sum of their sweep times.
        /// </summary>
        private void BuildConventionalSweep()
        {
            m_totalSweepTime = 0.0;

            m_numOfTotalOffset = AddReferenceSweepParameters(ref m_totalSweepTime);
            AddOffsetSweepParameters(GapCenterFrequency, ref m_numOfTotalOffset, ref m_totalSweepTime);
        }

        /// <summary>
        /// Resets reference slots 0 and 1, appends sweeps for each reference carrier according to
        /// its PowerReferenceType, and returns the number of sweeps added. Manual with no carrier
        /// list gets one sweep. Manual with a list, even an empty one, gets no sweep, and its fixed
        /// levels become the slot-0 results. MaxPower sweeps once, with one region per carrier.
        /// TotalPower sweeps once, with a whole-band region plus carrier-only regions. Index and
        /// any type without its own case use the default branch.
        /// </summary>
        private int AddReferenceSweepParameters(ref double totalSweepTime)
        {
            for (int i = 0; i < MAX_NUM_OF_REFERENCES; ++i)
            {
                InitResultReference(i);
            }

            int totalNumOfSweeps = 0;
            for (int sweepIndex = 0; sweepIndex < RefCarriers.Count; ++sweepIndex)
            {
                var refCarrier = RefCarriers[sweepIndex];

                CreateOrClearRegionSetting(totalNumOfSweeps);

                RefRegionSetting refRegionSetting;

                switch (refCarrier.PowerReferenceType)
                {
                    case PowerReferenceTypeEnum.Manual:
                        // Manual references always write reference slot 0, regardless of carrier
                        // settings.
                        var resultReferenceIndex = 0;
                        var resultReference = m_resultReference[resultReferenceIndex];
                        if (refCarrier.CarrierParameters == null)
                        {
                            SetSemSweepParameters(ref m_SemSweepParameters[totalNumOfSweeps], refCarrier);

                            refRegionSetting = GetReferenceRegion(refCarrier.CenterFrequency, refCarrier.Span, refCarrier.IntegBW, refCarrier.ResBW, refCarrier.NoiseBWRatio, RrcFilterState, RrcFilterAlpha, totalNumOfSweeps, resultReferenceIndex, refCarrier.PowerReferenceType);
                            m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(refRegionSetting);

                            totalSweepTime += refCarrier.SweepTime;
                            totalNumOfSweeps++;
                        }
                        else
                        {
                            resultReference.OffsetResultsIntegLevel = refCarrier.PwrRef;
                            resultReference.OffsetResultsPSD = refCarrier.PsdRef;
                            resultReference.OffsetResultsMinMarginLevel = refCarrier.PeakRef;
                        }
                        // Manual levels become the reference Power, Psd and PeakPower used by
                        // relative offset limits. UpdateReferenceResult later overwrites the
                        // OffsetResults values with measurements, but never these three for a
                        // Manual region.
                        resultReference.Power = refCarrier.PwrRef;
                        resultReference.Psd = refCarrier.PsdRef;
                        resultReference.PeakPower = refCarrier.PeakRef;
                        break;

                    // The default label sits before the MaxPower and TotalPower cases, which C#
                    // allows. It handles Index and any other type: either one whole-carrier region
                    // into slot 0, or one region per carrier parameter.
                    default:
                        if ((refCarrier.CarrierParameters == null) || refCarrier.CarrierParameters.Count == 0)
                        {
                            SetSemSweepParameters(ref m_SemSweepParameters[totalNumOfSweeps], refCarrier);
                            refRegionSetting = GetReferenceRegion(refCarrier.CenterFrequency, refCarrier.Span, refCarrier.IntegBW, refCarrier.ResBW, refCarrier.NoiseBWRatio, RrcFilterState, RrcFilterAlpha, totalNumOfSweeps, 0, refCarrier.PowerReferenceType);
                            m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(refRegionSetting);
                        }
                        else
                        {
                            SetSemSweepParameters(ref m_SemSweepParameters[totalNumOfSweeps], refCarrier);
                            int i = 1;
                            foreach (var cp in refCarrier.CarrierParameters)
                            {
                                refRegionSetting = GetReferenceRegion(
                                    cp.CenterFrequency,
                                    cp.Span,
                                    cp.IntegBW,
                                    refCarrier.ResBW,
                                    refCarrier.NoiseBWRatio,
                                    cp.FilterState,
                                    cp.FilterAlpha,
                                    totalNumOfSweeps,
                                    cp.ResultReferenceIndex,
                                    refCarrier.PowerReferenceType,
                                    cp.CarrierTableIndex);
                                // i counts carriers from 1, so only the last carrier gets
                                // IsLastCarrierForMax. That flag makes UpdateReferenceResult fill
                                // the limit traces and frequency bounds of the shared sweep-wide
                                // region trace once every carrier slice has been written.
                                if (i++ == refCarrier.CarrierParameters.Count)
                                {
                                    refRegionSetting.IsLastCarrierForMax = true;
                                }
                                m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(refRegionSetting);

                                // A carrier marked with the unused-manual index copies the
                                // configured levels into slot 0, so its offsets use fixed
                                // reference levels while the carrier itself is still measured into
                                // the carrier table.
                                if (cp.ResultReferenceIndex == UNUSED_MANUAL_REFERENCE_INDEX)
                                {
                                    m_resultReference[0].OffsetResultsIntegLevel = refCarrier.PwrRef;
                                    m_resultReference[0].OffsetResultsPSD = refCarrier.PsdRef;
                                    m_resultReference[0].OffsetResultsMinMarginLevel = refCarrier.PeakRef;
                                    m_resultReference[0].Power = refCarrier.PwrRef;
                                    m_resultReference[0].Psd = refCarrier.PsdRef;
                                    m_resultReference[0].PeakPower = refCarrier.PeakRef;
                                }
                            }

                            // Region traces here use the sweep index as ResultRegionTraceIndex.
                            // The region trace is pre-sized to the sweep's DataAmount so every
                            // carrier slice can be written into its place.
                            InitResultTrace(totalNumOfSweeps);
                        }

                        totalSweepTime += refCarrier.SweepTime;
                        totalNumOfSweeps++;
                        break;

                    case PowerReferenceTypeEnum.MaxPower:
                        SetSemSweepParameters(ref m_SemSweepParameters[totalNumOfSweeps], refCarrier);
                        int k = 1;
                        foreach (var cp in refCarrier.CarrierParameters)
                        {
                            refRegionSetting = GetReferenceRegion(
                                cp.CenterFrequency,
                                cp.Span,
                                cp.IntegBW,
                                refCarrier.ResBW,
                                refCarrier.NoiseBWRatio,
                                cp.FilterState,
                                cp.FilterAlpha,
                                totalNumOfSweeps,
                                cp.ResultReferenceIndex,
                                refCarrier.PowerReferenceType,
                                cp.CarrierTableIndex);
                            if (k++ == refCarrier.CarrierParameters.Count)
                            {
                                refRegionSetting.IsLastCarrierForMax = true;
                            }
                            m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(refRegionSetting);

                            // Carriers with a real reference slot get that slot recreated and
                            // marked for a reset every cycle. InitMsrResults then clears the
                            // running maximum before each Execute, so the largest carrier is
                            // chosen anew.
                            if (cp.ResultReferenceIndex >= 0)
                            {
                                InitResultReference(cp.ResultReferenceIndex, true);
                            }
                        }

                        totalSweepTime += refCarrier.SweepTime;
                        InitResultTrace(totalNumOfSweeps);
                        totalNumOfSweeps++;
                        break;

                    // The first region integrates the reference carrier's whole IntegBW into slot
                    // 0. The carrier regions that follow are ResultCarrierMeasOnly: they only fill
                    // ResultCarrierTable and the MSR totals, and then return before touching
                    // references or traces.
                    case PowerReferenceTypeEnum.TotalPower:
                        SetSemSweepParameters(ref m_SemSweepParameters[totalNumOfSweeps], refCarrier);
                        refRegionSetting = GetReferenceRegion(refCarrier.CenterFrequency, refCarrier.Span, refCarrier.IntegBW, refCarrier.ResBW, refCarrier.NoiseBWRatio, RrcFilterState, RrcFilterAlpha, totalNumOfSweeps, 0, refCarrier.PowerReferenceType);
                        m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(refRegionSetting);

                        foreach (var cp in refCarrier.CarrierParameters)
                        {
                            refRegionSetting = GetReferenceRegion(
                                cp.CenterFrequency,
                                cp.Span,
                                cp.IntegBW,
                                refCarrier.ResBW,
                                refCarrier.NoiseBWRatio,
                                cp.FilterState,
                                cp.FilterAlpha,
                                totalNumOfSweeps,
                                cp.ResultReferenceIndex,
                                refCarrier.PowerReferenceType,
                                cp.CarrierTableIndex);
                            refRegionSetting.ResultCarrierMeasOnly = true;
                            m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(refRegionSetting);
                        }

                        totalSweepTime += refCarrier.SweepTime;
                        totalNumOfSweeps++;
                        break;
                }
            }

            return totalNumOfSweeps;
        }

        /// <summary>
        /// Appends sweeps for the offset table. Inner offsets lying wholly on the far side of
        /// GapCenterFrequency get only a reset result. Outer offsets (IsInner false) are swept over
        /// their full range. Inner offsets are swept whole or cut at the gap center, with point
        /// count, sweep time and limits scaled to the part kept. With CumulateMaskEnable, each
        /// inner region also gathers the opposite side's overlapping inner offsets as cumulative
        /// limits.
        /// </summary>
        private void AddOffsetSweepParameters(double gapCenter, ref int totalNumOfSweeps, ref double totalSweepTime)
        {
            for (var i = 0; i < OffsetParametersTable.Count; i++)
            {
                var parameter = OffsetParametersTable[i];
                if (parameter.IsInner)
                {
                    double startFreq;
                    double stopFreq;
                    OffsetRegionSetting regionSetting;

                    // The inner offset lies wholly on its own side of the gap. A positive offset
                    // stops at or below the gap center, and a negative one starts at or above it,
                    // so the entry is swept as configured.
                    if ((parameter.StopFreq <= GapCenterFrequency && !parameter.IsNeg) ||
                        (parameter.StartFreq >= GapCenterFrequency && parameter.IsNeg))
                    {
                        startFreq = parameter.StartFreq;
                        stopFreq = parameter.StopFreq;

                        var span = parameter.StopFreq - parameter.StartFreq;
                        double centerFreq;
                        double spanMultiRbw;

                        // With MeasBW greater than 1, the sweep covers the wider MultiRbw range
                        // while the region keeps the spec range for limits and integration.
                        // Example: spec 10–20 MHz with a MultiRbw range of 9.5–20.5 MHz sweeps 11
                        // MHz centered at 15 MHz.
                        if (parameter.MeasBW > 1)
                        {
                            spanMultiRbw = parameter.StopFreqMultiRbw - parameter.StartFreqMultiRbw;
                            centerFreq = parameter.StartFreqMultiRbw + (spanMultiRbw / 2.0);
                        }
                        else
                        {
                            spanMultiRbw = span;
                            centerFreq = startFreq + (spanMultiRbw / 2.0);
                        }

                        SetSemSweepParameters(
                            ref m_SemSweepParameters[totalNumOfSweeps],
                            centerFreq,
                            spanMultiRbw,
                            parameter.SweepTime,
                            parameter.SweepTimeState,
                            parameter.CalcTraceLength,
                            parameter.ResBW,
                            parameter.RbwFilterType,
                            parameter.AcqTech,
                            OffsetDetector,
                            parameter.VideoBW,
                            this.ConvertToGpsaAverageType(parameter.AverageType),
                            VbwAvgTypeAuto,
                            this.MechanicalAttenuation - parameter.RelAtten, 0.0,
                            parameter.LoMode,
                            parameter.AverageType);

                        CreateOrClearRegionSetting(totalNumOfSweeps);

                        // The trace slice is the whole sweep. The integration band is the spec
                        // range, centered at its midpoint and as wide as the spec span.
                        regionSetting = GetOffsetRegion(
                            totalNumOfSweeps,
                            parameter.ResultOffsetIndex,
                            parameter.RefCarrierIndex,
                            startFreq + (span / 2.0),
                            span,
                            centerFreq - (spanMultiRbw / 2.0),
                            centerFreq + (spanMultiRbw / 2.0),
                            startFreq + (span / 2.0),
                            span,
                            parameter.ResBW,
                            parameter.NoiseBWRatio,
                            parameter.LimitAbsStart,
                            parameter.LimitAbsStop,
                            parameter.LimitRelStart,
                            parameter.LimitRelStop,
                            parameter.FailMask,
                            parameter.IsNeg,
                            parameter.MeasBW);

                        totalSweepTime += parameter.SweepTime;
                        InitResultOffset(parameter.ResultOffsetIndex);
                    }
                    else if ((parameter.StartFreq >= GapCenterFrequency && !parameter.IsNeg) ||
                            (parameter.StopFreq <= GapCenterFrequency && parameter.IsNeg) ||
                            double.IsNaN(parameter.StartFreq))
                    {
                        InitResultOffset(parameter.ResultOffsetIndex);
                        continue;
                    }
                    else
                    {
                        // The offset straddles the gap. A negative offset keeps the range from the
                        // gap center to its StopFreq, and a positive one keeps StartFreq up to the
                        // gap center. With MeasBW greater than 1, the sweep also extends
                        // MeasBW·ResBW/2 past the gap center on the cut side and uses the MultiRbw
                        // edge on the other side.
                        double spanStart;
                        double spanStop;
                        if (parameter.IsNeg)
                        {
                            startFreq = GapCenterFrequency;
                            stopFreq = parameter.StopFreq;
                            if (parameter.MeasBW > 1)
                            {
                                spanStart = GapCenterFrequency - (parameter.MeasBW * parameter.ResBW * 0.5);
                                spanStop = parameter.StopFreqMultiRbw;
                            }
                            else
                            {
                                spanStart = GapCenterFrequency;
                                spanStop = stopFreq;
                            }
                        }
                        else
                        {
                            startFreq = parameter.StartFreq;
                            stopFreq = GapCenterFrequency;
                            if (parameter.MeasBW > 1)
                            {
                                spanStart = parameter.StartFreqMultiRbw;
                                spanStop = GapCenterFrequency + (parameter.MeasBW * parameter.ResBW * 0.5);
                            }
                            else
                            {
                                spanStart = startFreq;
                                spanStop = GapCenterFrequency;
                            }
                        }

                        var centerFreq = (spanStart + spanStop) * 0.5;
                        var span = spanStop - spanStart;
                        var traceSpan = stopFreq - startFreq;
                        var traceCenterFreq = stopFreq - (traceSpan * 0.5);

                        // calculate # of data points
                        double specSpan = parameter.StopFreq - parameter.StartFreq;
                        double spanRatio = traceSpan / specSpan;
                        int dataAmount = (int)(parameter.CalcTraceLength * spanRatio);

                        if (dataAmount < MIN_SWEEP_POINTS)
                        {
                            dataAmount = MIN_SWEEP_POINTS;
                        }

                        // Only flattop offsets add the rejection term to their sweep time,
                        // measured from the nearest reference carrier below the sweep start.
                        var countForBandRejection = parameter.RbwFilterType == FilterType.Flattop;

                        double denominatorOffset;
                        double chanIntegBw;
                        double chanRbw;

                        CalculateDenominatorOffset(centerFreq - (span * 0.5), countForBandRejection, out denominatorOffset, out chanIntegBw, out chanRbw);
                        // The stored sweep time is not reused, because the cut sweep is shorter.
                        // It is recalculated for the new range and point count.
                        var sweepTime = CalcCoupledSweepTime(
                            centerFreq,
                            span,
                            parameter.ResBW,
                            parameter.RbwFilterType,
                            OffsetDetector,
                            parameter.VideoBW,
                            dataAmount,
                            countForBandRejection,
                            denominatorOffset,
                            chanIntegBw,
                            chanRbw,
                            parameter.SweepTimeState,
                            parameter.AcqTech,
                            parameter.LoMode);

                        SetSemSweepParameters(
                            ref m_SemSweepParameters[totalNumOfSweeps],
                            centerFreq,
                            span,
                            sweepTime,
                            parameter.SweepTimeState,
                            dataAmount,
                            parameter.ResBW,
                            parameter.RbwFilterType,
                            parameter.AcqTech,
                            OffsetDetector,
                            parameter.VideoBW,
                            this.ConvertToGpsaAverageType(parameter.AverageType),
                            VbwAvgTypeAuto,
                            this.MechanicalAttenuation - parameter.RelAtten, 0.0,
                            parameter.LoMode,
                            parameter.AverageType);

                        CreateOrClearRegionSetting(totalNumOfSweeps);

                        double limitAbsStart;
                        double limitRelStart;

                        double limitAbsStop;
                        double limitRelStop;
                        // Limits are interpolated to the cut edge along the original line, keeping
                        // the far end unchanged. Example: positive offset with abs limit -30 to
                        // -50 and half the span kept gives limitAbsStop = -30 + (-20·0.5) = -40. A
                        // negative offset keeps its stop and pulls its start toward it.
                        if (parameter.IsNeg)
                        {
                            limitAbsStop = parameter.LimitAbsStop;
                            limitRelStop = parameter.LimitRelStop;
                            limitAbsStart = limitAbsStop - ((limitAbsStop - parameter.LimitAbsStart) * spanRatio);
                            limitRelStart = limitRelStop - ((limitRelStop - parameter.LimitRelStart) * spanRatio);
                        }
                        else
                        {
                            limitAbsStart = parameter.LimitAbsStart;
                            limitRelStart = parameter.LimitRelStart;
                            limitAbsStop = limitAbsStart + ((parameter.LimitAbsStop - limitAbsStart) * spanRatio);
                            limitRelStop = limitRelStart + ((parameter.LimitRelStop - limitRelStart) * spanRatio);
                        }

                        regionSetting = GetOffsetRegion(
                            totalNumOfSweeps,
                            parameter.ResultOffsetIndex,
                            parameter.RefCarrierIndex,
                            traceCenterFreq,
                            traceSpan,
                            spanStart,
                            spanStop,
                            traceCenterFreq,
                            traceSpan,
                            parameter.ResBW,
                            parameter.NoiseBWRatio,
                            limitAbsStart,
                            limitAbsStop,
                            limitRelStart,
                            limitRelStop,
                            parameter.FailMask,
                            parameter.IsNeg,
                            parameter.MeasBW);

                        totalSweepTime += sweepTime;
                        InitResultOffset(parameter.ResultOffsetIndex);
                    }

                    // startFreq and stopFreq hold the range this region covers. For a negative
                    // offset the cumulative range starts no lower than CumulateMaskOffFreqUpper;
                    // for a positive one it stops no higher than CumulateMaskOffFreqLower. An
                    // empty range adds nothing.
                    if (CumulateMaskEnable)
                    {
                        if (parameter.IsNeg)
                        {
                            if (startFreq < CumulateMaskOffFreqUpper)
                            {
                                startFreq = CumulateMaskOffFreqUpper;
                            }
                        }
                        else
                        {
                            if (stopFreq > CumulateMaskOffFreqLower)
                            {
                                stopFreq = CumulateMaskOffFreqLower;
                            }
                        }

                        if (startFreq < stopFreq)
                        {
                            for (int l = 0; l < OffsetParametersTable.Count; l++)
                            {
                                var parameter2 = OffsetParametersTable[l];
                                if (parameter2.IsInner)
                                {
                                    // Only inner offsets from the opposite side that overlap the
                                    // range count. Their limits are added on top of this region's
                                    // limit in CreateCumulativeLimit.
                                    if ((!parameter.IsNeg && parameter2.IsNeg) ||
                                        (parameter.IsNeg && !parameter2.IsNeg))
                                    {
                                        if ((stopFreq <= parameter2.StartFreq) || (parameter2.StopFreq <= startFreq))
                                        {
                                            continue;
                                        }

                                        // RbwRatio is this offset's measurement bandwidth over the
                                        // other one's. For example, 1 MHz against 100 kHz gives
                                        // 10, added as 10·log10(10) = 10 dB to the cumulative
                                        // limit unless the reference type is PSD.
                                        var cumulativeOffset = new CumulativeOffset
                                        {
                                            StartFrequency = parameter2.StartFreq,
                                            StopFrequency = parameter2.StopFreq,
                                            FMask = parameter2.FailMask,
                                            LimitAbsStart = parameter2.LimitAbsStart,
                                            LimitAbsStop = parameter2.LimitAbsStop,
                                            LimitRelStart = parameter2.LimitRelStart,
                                            LimitRelStop = parameter2.LimitRelStop,
                                            RbwRatio = (parameter.MeasBW * parameter.ResBW) / (parameter2.MeasBW * parameter2.ResBW),
                                            ResultReferenceIndex = parameter2.RefCarrierIndex
                                        };

                                        // The other offset's start is clipped to this range and
                                        // its limits interpolated. Example: other offset 0–10 MHz
                                        // with limits -20 to -40, cut at 2.5 MHz, gives ratio 0.25
                                        // and a start limit of -25.
                                        if (parameter2.StartFreq < startFreq)
                                        {
                                            double startRatio = (startFreq - parameter2.StartFreq) / (parameter2.StopFreq - parameter2.StartFreq);
                                            double limitAbsStart = parameter2.LimitAbsStart + (startRatio * (parameter2.LimitAbsStop - parameter2.LimitAbsStart));
                                            double limitRelStart = parameter2.LimitRelStart + (startRatio * (parameter2.LimitRelStop - parameter2.LimitRelStart));
                                            cumulativeOffset.StartFrequency = startFreq;
                                            cumulativeOffset.LimitAbsStart = limitAbsStart;
                                            cumulativeOffset.LimitRelStart = limitRelStart;
                                        }

                                        // The stop end is clipped the same way whenever this range
                                        // stops at or before the other offset's stop.
                                        if (stopFreq <= parameter2.StopFreq)
                                        {
                                            double stopRatio = (stopFreq - parameter2.StartFreq) / (parameter2.StopFreq - parameter2.StartFreq);
                                            double limitAbsStop = parameter2.LimitAbsStart + (stopRatio * (parameter2.LimitAbsStop - parameter2.LimitAbsStart));
                                            double limitRelStop = parameter2.LimitRelStart + (stopRatio * (parameter2.LimitRelStop - parameter2.LimitRelStart));
                                            cumulativeOffset.StopFrequency = stopFreq;
                                            cumulativeOffset.LimitAbsStop = limitAbsStop;
                                            cumulativeOffset.LimitRelStop = limitRelStop;
                                        }

                                        if (regionSetting.CumulativeOffsets == null)
                                        {
                                            regionSetting.CumulativeOffsets = new List<CumulativeOffset>();
                                        }

                                        regionSetting.CumulativeOffsets.Add(cumulativeOffset);
                                    }
                                }
                            }
                        }
                    }

                    // The region is added only after its cumulative offsets are attached, and each
                    // inner offset that gets here takes one new sweep.
                    m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(regionSetting);

                    totalNumOfSweeps++;
                }
                else
                {
                    // Outer offsets are swept over their full range, or the wider MultiRbw range
                    // when MeasBW is greater than 1, with the spec range and limits unchanged.
                    double centerFreq;
                    double span;
                    if (parameter.MeasBW > 1)
                    {
                        span = parameter.StopFreqMultiRbw - parameter.StartFreqMultiRbw;
                        centerFreq = parameter.StartFreqMultiRbw + (span / 2.0);
                    }
                    else
                    {
                        span = parameter.StopFreq - parameter.StartFreq;
                        centerFreq = parameter.StartFreq + (span / 2.0);
                    }
                    
                    SetSemSweepParameters(
                        ref m_SemSweepParameters[totalNumOfSweeps],
                        centerFreq,
                        span,
                        parameter.SweepTime,
                        parameter.SweepTimeState,
                        parameter.CalcTraceLength,
                        parameter.ResBW,
                        parameter.RbwFilterType,
                        parameter.AcqTech,
                        OffsetDetector,
                        parameter.VideoBW,
                        this.ConvertToGpsaAverageType(parameter.AverageType),
                        VbwAvgTypeAuto,
                        this.MechanicalAttenuation - parameter.RelAtten, 
                        0.0,
                        parameter.LoMode,
                        parameter.AverageType);

                    CreateOrClearRegionSetting(totalNumOfSweeps);

                    var tmp = parameter.StopFreq - parameter.StartFreq;
                    m_SemSweepParameters[totalNumOfSweeps].RegionSettings.Add(
                        GetOffsetRegion(
                        totalNumOfSweeps,
                        parameter.ResultOffsetIndex,
                        parameter.RefCarrierIndex,
                        parameter.StartFreq + (tmp / 2.0),
                        tmp,
                        centerFreq - (span / 2.0),
                        centerFreq + (span / 2.0),
                        parameter.StartFreq + (tmp / 2.0),
                        tmp,
                        parameter.ResBW,
                        parameter.NoiseBWRatio,
                        parameter.LimitAbsStart,
                        parameter.LimitAbsStop,
                        parameter.LimitRelStart,
                        parameter.LimitRelStop,
                        parameter.FailMask,
                        parameter.IsNeg,
                        parameter.MeasBW));
                    totalNumOfSweeps++;

                    totalSweepTime += parameter.SweepTime;
                    InitResultOffset(parameter.ResultOffsetIndex);
                }
            }
        }

        /// <summary>
        /// Used only with combined sweep on and a single reference carrier. Sweep 0 is the
        /// reference; each offset is then merged into an earlier compatible sweep or given its own,
        /// and the cycle's sweep time is summed at the end. Point spacing comes from the widest
        /// extent from center spread over 2000 intervals; for example, ±25 MHz gives 50 MHz / 2000
        /// = 25 kHz per point.
        /// </summary>
        private void BuildCombinedSweep()
        {
            double maxStopFreq;
            double minStopFreq;
            FindMaxAndMinFreqOffset(out maxStopFreq, out minStopFreq);

            var targetFreq = maxStopFreq;
            if (-minStopFreq > maxStopFreq)
            {
                targetFreq = -minStopFreq;
            }

            var hzPerPts = (targetFreq + targetFreq) / 2000.0;

            var refCarrier = RefCarriers[0];

            // Build Reference
            SetSemSweepParameters(ref m_SemSweepParameters[0], refCarrier);

            int resultRegionTraceIndex = 0;

            var resultReferenceIndex = 0;
            // The reference region takes region trace 0, and the counter moves to 1 for the
            // offsets.
            var refRegionSetting = GetReferenceRegion(refCarrier.CenterFrequency, refCarrier.Span, refCarrier.IntegBW, refCarrier.ResBW, refCarrier.NoiseBWRatio, RrcFilterState, RrcFilterAlpha, resultRegionTraceIndex++, resultReferenceIndex, refCarrier.PowerReferenceType);
            CreateOrClearRegionSetting(0);
            m_SemSweepParameters[0].RegionSettings.Add(refRegionSetting);

            // The slot is reset before the Manual levels are written, so Manual references keep
            // their configured values and other types start unmeasured.
            InitResultReference(resultReferenceIndex);
            if (refRegionSetting.RefPowerReferenceType == PowerReferenceTypeEnum.Manual)
            {
                m_resultReference[resultReferenceIndex].Power = refCarrier.PwrRef;
                m_resultReference[resultReferenceIndex].Psd = refCarrier.PsdRef;
                m_resultReference[resultReferenceIndex].PeakPower = refCarrier.PeakRef;
            }

            // Marks the sweeps that later offsets may merge into. The reference qualifies only
            // with a coupled sweep time, and an offset sweep qualifies only with a coupled sweep
            // time and no relative attenuation.
            var isAppendable = new bool[m_SemSweepParameters.Length];

            if (refCarrier.SweepTimeState)
            {
                isAppendable[0] = true;
            }

            // Counts the reference sweep. BuildCombinedSweepSub returns the updated count for each
            // offset.
            m_numOfTotalOffset = 1;
            

            // Build Offset
            for (var offsetIndex = 0; offsetIndex < OffsetParametersTable.Count; offsetIndex++)
            {
                var parameter = OffsetParametersTable[offsetIndex];

                double span;
                double traceStartFreq;
                double traceStopFreq;
                if (parameter.MeasBW > 1)
                {
                    traceStartFreq = parameter.StartFreqMultiRbw;
                    traceStopFreq = parameter.StopFreqMultiRbw;
                }
                else
                {
                    traceStartFreq = parameter.StartFreq;
                    traceStopFreq = parameter.StopFreq;
                }

                span = traceStopFreq - traceStartFreq;

                var absCenterFreq = traceStartFreq + (span * 0.5);
                m_numOfTotalOffset = BuildCombinedSweepSub(parameter, absCenterFreq, span, hzPerPts, isAppendable, m_numOfTotalOffset, ref resultRegionTraceIndex);
            }

            m_totalSweepTime = 0;
            // Calc total sweetime
            for (int i = 0; i < m_numOfTotalOffset; ++i)
            {
                m_totalSweepTime += m_SemSweepParameters[i].SweepTime;
            }
        }

        /// <summary>
        /// Tries to fold one offset into an existing sweep. It returns the sweep count, unchanged
        /// on a merge or one higher when a new sweep is added. A merge needs matching RBW, VBW,
        /// filter type, detector, acquisition type, LO mode and average type, and a non-FFT,
        /// appendable target sweep. It is kept only if the points fit, the LO mode allows the
        /// width, and the sweep time spent crossing any gap is under 0.01 s.
        /// </summary>
        private int BuildCombinedSweepSub(OffsetParameter offsetParameter, double absCenterFreq, double span, double hzPerPts, bool[] isAppendable, int currentMaxNumOfSweep, ref int traceRegionCounter)
        {
            double specSpan;

            if (offsetParameter.SweepTimeState && (offsetParameter.RelAtten == 0.0))
            {
                for (int i = 0; i < currentMaxNumOfSweep; ++i)
                {
                    if ((m_SemSweepParameters[i].ResolutionBW == offsetParameter.ResBW) &&
                        (m_SemSweepParameters[i].VideoBW == offsetParameter.VideoBW) &&
                        (m_SemSweepParameters[i].ResolutionBWType == offsetParameter.RbwFilterType) &&
                        (m_SemSweepParameters[i].DetMode == OffsetDetector) &&
                        (m_SemSweepParameters[i].AcqTech == offsetParameter.AcqTech) &&
                        (m_SemSweepParameters[i].AcqTech != AcquisitionTech.Fft) &&
                        (m_SemSweepParameters[i].LoMode == offsetParameter.LoMode) &&
                        (m_SemSweepParameters[i].AverageType == offsetParameter.AverageType) &&
                        isAppendable[i])
                    {
                        // Example: a sweep at 9–11 MHz and an offset at 12–14 MHz give |13−10| − 1
                        // − 1 = 1 MHz of distance, and a merged range of 9–14 MHz.
                        double tempDistance = Math.Abs(absCenterFreq - m_SemSweepParameters[i].CenterFrequency) - (span / 2.0) - (m_SemSweepParameters[i].Span / 2.0);      // Distance is likely a space between the spans. If negative, spans are overlapping.
                        double calcStart = Math.Min(absCenterFreq - (span / 2.0), m_SemSweepParameters[i].CenterFrequency - (m_SemSweepParameters[i].Span / 2.0));
                        double calcStop = Math.Max(absCenterFreq + (span / 2.0), m_SemSweepParameters[i].CenterFrequency + (m_SemSweepParameters[i].Span / 2.0));

                        // Point spacing is no coarser than half the RBW. Example: a 5 MHz merged
                        // range at 25 kHz spacing gives ceil(200 − 1e-9) + 1 = 201 points, where
                        // EPSILON keeps an exact 200 from rounding up to 201 first.
                        double inHzPerPts = Math.Min(hzPerPts, offsetParameter.ResBW / 2.0);
                        int calcDataAmount = (int)Math.Ceiling(((calcStop - calcStart) / inHzPerPts) - EPSILON) + 1;

                        // The same two model-name prefixes as in SetupTask relax the
                        // span-per-point condition in CanCombineRegions.
                        bool isBakerOrBeagle1 = false;
                        string model = InstrumentServiceProvider.GetService<ISystemApplication>().Model;

                        if (model.ToUpper().StartsWith("M90XA") || model.ToUpper().StartsWith("E6630"))
                        {
                            isBakerOrBeagle1 = true;
                        }
                        if (CanCombineRegions(isBakerOrBeagle1, calcDataAmount, inHzPerPts, m_SemSweepParameters[i].Span, span, m_SemSweepParameters[i].LoMode, (calcStop - calcStart)))
                        {
                            var parameterCenterFreq = (calcStart + calcStop) / 2.0;
                            var parameterSpan = calcStop - calcStart;
                            var parameterMinPosOffsetFreq = m_SemSweepParameters[i].MinPosOffsetFreq;

                            var parameterSweepTime = 0.0;

                            // Gaussian sweeps recalculate the merged sweep time without band
                            // rejection. Flattop sweeps include rejection measured from the
                            // reference carrier, with a coupled sweep time assumed regardless of
                            // the stored state.
                            if (m_SemSweepParameters[i].ResolutionBWType == FilterType.Gaussian)
                            {
                                parameterSweepTime = CalcCoupledSweepTime(parameterCenterFreq, parameterSpan, m_SemSweepParameters[i].ResolutionBW, m_SemSweepParameters[i].ResolutionBWType, m_SemSweepParameters[i].DetMode, m_SemSweepParameters[i].VideoBW, calcDataAmount, offsetParameter.SweepTimeState, offsetParameter.AcqTech, m_SemSweepParameters[i].LoMode);
                            }
                            else
                            {
                                //// Calc sweep time with ref to ref bw. ignore sweep time state
                                var distance = absCenterFreq - (span / 2.0) - CenterFrequency;
                                // The smallest positive distance from the measurement center to
                                // the lower edge of any offset in this sweep is tracked. That
                                // distance, less half the reference IntegBW plus RBW, is the
                                // rejection distance for the flattop formula.
                                if (distance > 0.0)
                                {
                                    if (parameterMinPosOffsetFreq <= 0.0 || (distance < parameterMinPosOffsetFreq))
                                    {
                                        parameterMinPosOffsetFreq = distance;
                                    }
                                }

                                var refIntegBw = RefCarriers[offsetParameter.RefCarrierIndex].IntegBW;
                                var refRbw = RefCarriers[offsetParameter.RefCarrierIndex].ResBW;

                                parameterSweepTime = CalcCoupledSweepTime(parameterCenterFreq, parameterSpan, m_SemSweepParameters[i].ResolutionBW, m_SemSweepParameters[i].ResolutionBWType, m_SemSweepParameters[i].DetMode, m_SemSweepParameters[i].VideoBW, calcDataAmount, true, parameterMinPosOffsetFreq - ((refIntegBw + refRbw) / 2.0), refIntegBw, refRbw, offsetParameter.SweepTimeState, offsetParameter.AcqTech, m_SemSweepParameters[i].LoMode);
                            }

                            // Sweep time spent on the gap between the two spans.
                            var gapSweepTime = 0.0;

                            // Time spent sweeping the empty gap is its share of the merged span.
                            // Example: a 1 MHz gap in a 5 MHz merged span at 0.2 s costs 0.04 s,
                            // which is over 0.01 s, so no merge happens and the next candidate is
                            // tried.
                            if (tempDistance > 0.0)
                            {
                                gapSweepTime = tempDistance / parameterSpan * parameterSweepTime;
                            }

                            if (gapSweepTime < 0.01)
                            {
                                // The merged sweep takes the new range, time and point count. The
                                // offset's region is appended to that sweep with the next region
                                // trace index.
                                m_SemSweepParameters[i].CenterFrequency = parameterCenterFreq;
                                m_SemSweepParameters[i].Span = parameterSpan;
                                m_SemSweepParameters[i].SweepTime = parameterSweepTime;
                                m_SemSweepParameters[i].DataAmount = calcDataAmount;
                                m_SemSweepParameters[i].MinPosOffsetFreq = parameterMinPosOffsetFreq;

                                specSpan = offsetParameter.StopFreq - offsetParameter.StartFreq;
                                m_SemSweepParameters[i].RegionSettings.Add(
                                    GetOffsetRegion(
                                        traceRegionCounter++,
                                        offsetParameter.ResultOffsetIndex,
                                        offsetParameter.RefCarrierIndex,
                                        absCenterFreq,
                                        specSpan,
                                        absCenterFreq - (span / 2.0),
                                        absCenterFreq + (span / 2.0),
                                        absCenterFreq,
                                        specSpan,
                                        offsetParameter.ResBW,
                                        offsetParameter.NoiseBWRatio,
                                        offsetParameter.LimitAbsStart,
                                        offsetParameter.LimitAbsStop,
                                        offsetParameter.LimitRelStart,
                                        offsetParameter.LimitRelStop,
                                        offsetParameter.FailMask,
                                        offsetParameter.IsNeg,
                                        offsetParameter.MeasBW));
                                InitResultOffset(offsetParameter.ResultOffsetIndex);
                                return currentMaxNumOfSweep;
                            }
                        }
                    }
                }
            }

            // Could not couple the sweeps...
            SetSemSweepParameters(ref m_SemSweepParameters[currentMaxNumOfSweep], absCenterFreq, span, offsetParameter.SweepTime, offsetParameter.SweepTimeState, offsetParameter.CalcTraceLength, offsetParameter.ResBW, offsetParameter.RbwFilterType, offsetParameter.AcqTech, OffsetDetector, offsetParameter.VideoBW, this.ConvertToGpsaAverageType(offsetParameter.AverageType), VbwAvgTypeAuto, this.MechanicalAttenuation - offsetParameter.RelAtten, 
                GetMinPosOffsetFreq(CenterFrequency, absCenterFreq - (span / 2.0), offsetParameter.RbwFilterType),
                offsetParameter.LoMode,
                offsetParameter.AverageType);

            // No merge was possible, so the offset gets its own sweep with its configured time and
            // point count. For flattop, MinPosOffsetFreq is set from the offset's lower edge. The
            // new sweep can accept later offsets under the same conditions used to test this one.
            if (offsetParameter.SweepTimeState && (offsetParameter.RelAtten == 0.0))
            {
                isAppendable[currentMaxNumOfSweep] = true;
            }

            CreateOrClearRegionSetting(currentMaxNumOfSweep);

            specSpan = offsetParameter.StopFreq - offsetParameter.StartFreq;
            m_SemSweepParameters[currentMaxNumOfSweep].RegionSettings.Add(
                GetOffsetRegion(
                traceRegionCounter++,
                offsetParameter.ResultOffsetIndex,
                offsetParameter.RefCarrierIndex,
                absCenterFreq,
                specSpan,
                absCenterFreq - (span / 2.0),
                absCenterFreq + (span / 2.0),
                absCenterFreq,
                specSpan,
                offsetParameter.ResBW,
                offsetParameter.NoiseBWRatio,
                offsetParameter.LimitAbsStart,
                offsetParameter.LimitAbsStop,
                offsetParameter.LimitRelStart,
                offsetParameter.LimitRelStop,
                offsetParameter.FailMask,
                offsetParameter.IsNeg,
                offsetParameter.MeasBW));
            InitResultOffset(offsetParameter.ResultOffsetIndex);

            // Each new sweep uses the next table slot, so the reference plus all unmerged offsets
            // must fit in the 26 slots.
            return ++currentMaxNumOfSweep;
        }

        /// <summary>
        /// Reference sweeps use the channel detector, the full mechanical attenuation and no
        /// minimum positive offset.
        /// </summary>
        private void SetSemSweepParameters(ref SemSweepParameter semSweepParameters, RefCarrier refCarrier)
        {
            SetSemSweepParameters(
                ref semSweepParameters,
                refCarrier.CenterFrequency,
                refCarrier.Span,
                refCarrier.SweepTime,
                refCarrier.SweepTimeState,
                refCarrier.CalcRefTraceLength,
                refCarrier.ResBW,
                refCarrier.FilterType,
                refCarrier.AcqTech,
                ChannelDetector,
                refCarrier.VideoBW,
                this.ConvertToGpsaAverageType(refCarrier.AverageType),
                VbwAvgTypeAuto,
                this.MechanicalAttenuation,
                0.0,
                refCarrier.LoMode,
                refCarrier.AverageType);
        }

        /// <summary>
        /// Writes through ref, so the table entry itself is updated. The caller decides the
        /// detector and attenuation; offsets pass MechanicalAttenuation minus their RelAtten.
        /// </summary>
        private void SetSemSweepParameters(ref SemSweepParameter semSweepParameters, double centerFrequency, double span, double sweepTime, bool sweepTimeState, int dataAmount, double resolutionBW, FilterType resolutionBWType, AcquisitionTech acqTech, DetectorMode detMode, double videoBW, Agilent.SA.GPSA.AverageType vbwAvgType, bool vbwAvgTypeAuto, double mechAttenuation, double minPosOffsetFreq, PhysicsEnums.LOMode loMode, AverageEnums.AverageType averageType)
        {
            semSweepParameters.CenterFrequency = centerFrequency;    // Hz
            semSweepParameters.Span = span;    // Hz
            semSweepParameters.SweepTime = sweepTime;  // sec
            semSweepParameters.SweepTimeState = sweepTimeState;    // whether it uses calculated or not.
            semSweepParameters.DataAmount = dataAmount;
            semSweepParameters.ResolutionBW = resolutionBW;
            semSweepParameters.ResolutionBWType = resolutionBWType;
            semSweepParameters.DetMode = detMode;
            semSweepParameters.VideoBW = videoBW;
            semSweepParameters.VbwAvgType = vbwAvgType;
            semSweepParameters.VbwAvgTypeAuto = vbwAvgTypeAuto;
            semSweepParameters.MechAttenuation = mechAttenuation;
            semSweepParameters.MinPosOffsetFreq = minPosOffsetFreq;
            semSweepParameters.AcqTech = acqTech;
            semSweepParameters.LoMode = loMode;
            semSweepParameters.AverageType = averageType;
        }

        /// <summary>
        /// Sweep time without any band-rejection term.
        /// </summary>
        private double CalcCoupledSweepTime(double centerFreq, double span, double rbw, FilterType filterType, DetectorMode detMode, double vbw, int numOfSweepPts, bool sweepTimeAuto, AcquisitionTech sweepType, PhysicsEnums.LOMode loMode)
        {
            return this.CalcCoupledSweepTime(centerFreq, span, rbw, filterType, detMode, vbw, numOfSweepPts, false, 0.0, 0.0, 0.0, sweepTimeAuto, sweepType, loMode);
        }

        /// <summary>
        /// Calculates the coupled sweep time.
        /// </summary>
        /// <param name="centerFreq">The center frequency.</param>
        /// <param name="span">The span.</param>
        /// <param name="rbw">The RBW.</param>
        /// <param name="filterType">Type of the filter.</param>
        /// <param name="detMode">The det mode.</param>
        /// <param name="vbw">The VBW.</param>
        /// <param name="numOfSweepPts">The num of sweepPts.</param>
        /// <param name="countForBandRejection">The countForBandRejection.</param>
        /// <param name="offsetDenominator">The offsetDenominator.</param>
        /// <param name="chanIntegBw">The chanIntegBw.</param>
        /// <param name="chanRbw">The chanRbw.</param>
        /// <param name="sweepTimeAuto">if set to <c>true</c> auto.</param>
        /// <param name="sweepType">Type of the sweep.</param>
        /// <param name="loMode"></param>
        /// <returns></returns>
        private double CalcCoupledSweepTime(double centerFreq, double span, double rbw, FilterType filterType, DetectorMode detMode, double vbw, int numOfSweepPts, bool countForBandRejection, double offsetDenominator, double chanIntegBw, double chanRbw, bool sweepTimeAuto, AcquisitionTech sweepType, PhysicsEnums.LOMode loMode)
        {
            // A coupled FFT sweep uses the FFT estimate and skips the rest. Otherwise the swept
            // rule gets the range, an effective RBW, a mapped detector and the gate settings. For
            // flattop regions that count band rejection, the rule's time is combined with a
            // rejection term as a root-sum-square, capped at 100 s and then quantized. The
            // GateControl value must be Edge or Level.
            if (sweepTimeAuto && sweepType == AcquisitionTech.Fft)
            {
                return CalculateCoupledSweepTimeFFT(centerFreq, span, rbw, vbw);
            }

            var startFreq = centerFreq - (span / 2.0);
            var stopFreq = centerFreq + (span / 2.0);

            if (filterType == FilterType.Flattop)
            {
                // Flattop is timed as a narrower filter; for example, 100 kHz is passed to the
                // rule as 37 kHz.
                rbw *= 0.37;
            }

            // Average maps to Average, NegativePeak to Scan, RosenFell to RosenFell, Peak to
            // ReportingPeak and Sample to Sample. Any other detector stays Average.
            Detector detector = Detector.Average;
            switch (detMode)
            {
                case PhysicsEnums.DetectorMode.Average:
                    detector = Detector.Average;
                    break;

                case PhysicsEnums.DetectorMode.NegativePeak:
                    detector = Detector.Scan;
                    break;

                case PhysicsEnums.DetectorMode.RosenFell:
                    detector = Detector.RosenFell;
                    break;

                case PhysicsEnums.DetectorMode.Peak:
                    detector = Detector.ReportingPeak;
                    break;

                case PhysicsEnums.DetectorMode.Sample:
                    detector = Detector.Sample;
                    break;
            }

            Agilent.SA.Types.GateControl tempGateControl;
            // Only Edge and Level are accepted. Any other value triggers a debug assertion and
            // throws InvalidOperationException, which ends the sweep build.
            switch (GateControl)
            {
                case PhysicsEnums.GateControl.Edge:
                    tempGateControl = Agilent.SA.Types.GateControl.Edge;
                    break;

                case PhysicsEnums.GateControl.Level:
                    tempGateControl = Agilent.SA.Types.GateControl.Level;
                    break;

                default:
                    {
                        AssertUtil.DebugAssert("Sem.CalcCoupledSweepTime", false, "Unknown GateControl", "Unknown LO Mode : " + GateControl, null);
                        throw new InvalidOperationException("Sem.CalcCoupledSweepTime detects unknown GateControl : " + GateControl);
                    }
            }

            Agilent.Physics.LOMode tempLoMode = MacEnumConverter.ToPhysicsEnum(loMode);

            double sweepTime = m_SweepTimeRule.CalcSweptAcqSweepTime(startFreq, stopFreq, rbw, vbw, numOfSweepPts, detector, SwpTimeAutoRule.ModeSweepNoFFT, Agilent.SA.Types.GateMethod.Sweep, GateState, CompensatedGateDelay, tempGateControl, tempLoMode);

            if (filterType == FilterType.Flattop && countForBandRejection)
            {
                // The rejection distance is floored at 1% of the larger of the channel IntegBW and
                // RBW. For example, a carrier with IntegBW 5 MHz right at the offset edge uses 50
                // kHz.
                var tempOffsetDenominator = offsetDenominator;
                var tempFilter = 0.01 * Math.Max(chanIntegBw, chanRbw);
                if (tempOffsetDenominator < tempFilter)
                {
                    tempOffsetDenominator = tempFilter;
                }

                // Time for overrejection in case RBW filter type flattop
                var overRejectionTime = 3.0 * (span / tempOffsetDenominator) / (Math.PI * vbw * Math.Log10(Math.E));
                // Example: a 1 MHz span, a 5 MHz distance and a 10 kHz VBW give
                // 3·0.2/(π·1e4·0.4343) ≈ 4.4e-5 s, so the rule's time dominates. A term over 100 s
                // replaces the whole result with 100 s before quantizing.
                if (overRejectionTime > 100.0)
                {
                    sweepTime = 100.0;
                }
                else
                {
                    sweepTime = Math.Sqrt((overRejectionTime * overRejectionTime) + (sweepTime * sweepTime));
                }

                sweepTime = SweepTimeRule.CalcQuantizedSweepTime(sweepTime, numOfSweepPts, span);
            }

            return sweepTime;
        }

        /// <summary>
        /// The FFT segment count is the span divided by the FFT width at the sweep's top frequency,
        /// rounded up. For example, 100 MHz with a 25 MHz width gives 4 segments.
        /// </summary>
        private double CalculateCoupledSweepTimeFFT(double centerFreq, double span, double rbw, double vbw)
        {
            var lastSegmentCutoff = centerFreq + (span * .5);
            var fftWidth = CalcAutoFftWidth(lastSegmentCutoff, PlatformDatabase, UsePreselector);
            var fftCount = (int)Math.Ceiling(span / fftWidth);
            var loTechnology = PlatformDatabase.SafeGet<LOTechnology>("LOTechnology");

            var sweepTime = SweepTimeRule.EstimateFftSweepTime(fftCount, span, lastSegmentCutoff, rbw, vbw, PhaseNoiseOpt.Optimal, loTechnology);
            return sweepTime;
        }

        /// <summary>
        /// Returns FftWidthHi when the platform defines it (not -1) and the stop frequency reaches
        /// HighBandThreshold. Otherwise it returns MaxIFBW, or FftWidthUwPreselected when the
        /// preselector flag is on. Each entry is unboxed as double, so the database must hold these
        /// values as doubles.
        /// </summary>
        public static double CalcAutoFftWidth(double stopFrequency, Hashtable pdb, bool uwPreselectorOn = false)
        {
            var highBandThreshold = (double)pdb["HighBandThreshold"];
            var smallFft = (double)pdb["FftWidthHi"];
            if (smallFft != -1 && stopFrequency >= highBandThreshold)
            {
                return smallFft; 
            }

            var desiredFft = (double)pdb["MaxIFBW"];
            if (uwPreselectorOn)
            {
                desiredFft = (double)pdb["FftWidthUwPreselected"];
            }

            return desiredFft;
        }

        /// <summary>
        /// The list is reused when present, so rebuilding a table entry drops its old regions
        /// without a new allocation.
        /// </summary>
        private void CreateOrClearRegionSetting(int index)
        {
            if (m_SemSweepParameters[index].RegionSettings == null)
            {
                m_SemSweepParameters[index].RegionSettings = new List<RegionSetting>();
            }
            else
            {
                m_SemSweepParameters[index].RegionSettings.Clear();
            }
        }

        /// <summary>
        /// The integration bandwidth is clamped to the span. A region with RRC on also switches
        /// RrcFilterState on for the whole measurement, which makes SetupTask create the filter
        /// engine after the build. A negative resultCarrierTableIndex means the region is not a
        /// carrier-table entry.
        /// </summary>
        private RefRegionSetting GetReferenceRegion(double centerFrequency, double span, double integBW, double rbw, double noiseBWRatio, bool isRrcFilter, double filterAlpha, int resultRegionTraceIndex, int resultReferenceIndex, PowerReferenceTypeEnum powerReferenceType, int resultCarrierTableIndex = -1)
        {
            var refRegionSetting = new RefRegionSetting();

            refRegionSetting.ResultRegionTraceIndex = resultRegionTraceIndex;
            refRegionSetting.ResultReferenceIndex = resultReferenceIndex;
            refRegionSetting.CenterFrequency = centerFrequency;
            refRegionSetting.Span = span;  // In DFF case, span is filter impulse response length, not physical trace length.

            refRegionSetting.CPE_TraceStartFrequency = centerFrequency - (span / 2.0);
            refRegionSetting.CPE_TraceStopFrequency = centerFrequency + (span / 2.0);

            refRegionSetting.CPE_IbwCenterFrequency = centerFrequency;

            if (integBW >= span)
            {
                integBW = span;
            }

            refRegionSetting.CPE_IntegrationBW = integBW;
            refRegionSetting.CPE_ResolutionBW = rbw;
            refRegionSetting.CPE_NoiseBW = noiseBWRatio;
            refRegionSetting.IsRrcFilter = isRrcFilter;
            if (refRegionSetting.IsRrcFilter && (!RrcFilterState))
            {
                RrcFilterState = true;
            }

            refRegionSetting.RrcFilterAlpha = filterAlpha;
            refRegionSetting.MeasBW = 1;
            refRegionSetting.RefPowerReferenceType = powerReferenceType;
            refRegionSetting.ResultCarrierTableIndex = resultCarrierTableIndex;
            refRegionSetting.IsLastCarrierForMax = false;
            refRegionSetting.ResultCarrierMeasOnly = false;

            return refRegionSetting;
        }

        /// <summary>
        /// centerFrequency and span give the spec range used for limits and region bounds. The
        /// trace start and stop pick the slice copied from the sweep, and the IBW center and
        /// integration bandwidth drive channel power. Offset regions never use the RRC filter.
        /// </summary>
        private OffsetRegionSetting GetOffsetRegion(int resultRegionTraceIndex, int resultOffsetIndex, int resultReferenceIndex, double centerFrequency, double span, double traceStartFrequency, double traceStopFrequency, double ibwCenterFrequency, double integrationBW, double resolutionBW, double noiseBW, double limitAbsStart, double limitAbsStop, double limitRelStart, double limitRelStop, FailMask fmask, bool isNeg, int measBW)
        {
            var offsetRegionSetting = new OffsetRegionSetting();

            offsetRegionSetting.ResultRegionTraceIndex = resultRegionTraceIndex;
            offsetRegionSetting.ResultOffsetIndex = resultOffsetIndex;
            offsetRegionSetting.ResultReferenceIndex = resultReferenceIndex;
            offsetRegionSetting.CenterFrequency = centerFrequency;
            offsetRegionSetting.Span = span;  // In DFF case, span is filter impulse response length, not physical trace length.
            offsetRegionSetting.CPE_TraceStartFrequency = traceStartFrequency;
            offsetRegionSetting.CPE_TraceStopFrequency = traceStopFrequency;
            offsetRegionSetting.CPE_IbwCenterFrequency = ibwCenterFrequency;
            offsetRegionSetting.CPE_IntegrationBW = integrationBW;
            offsetRegionSetting.CPE_ResolutionBW = resolutionBW;
            offsetRegionSetting.CPE_NoiseBW = noiseBW;
            offsetRegionSetting.LimitAbsStart = limitAbsStart;
            offsetRegionSetting.LimitAbsStop = limitAbsStop;
            offsetRegionSetting.LimitRelStart = limitRelStart;
            offsetRegionSetting.LimitRelStop = limitRelStop;
            offsetRegionSetting.FMask = fmask;
            offsetRegionSetting.IsNeg = isNeg;
            offsetRegionSetting.MeasBW = measBW;
            offsetRegionSetting.IsRrcFilter = false;
            offsetRegionSetting.RrcFilterAlpha = 0.5;

            return offsetRegionSetting;
        }

        /// <summary>
        /// Finds the lowest and highest edge among the reference carriers and offsets, relative to
        /// CenterFrequency. Example: center 1 GHz, with offsets reaching 1.02 GHz and down to 0.985
        /// GHz, gives +20 MHz and -15 MHz.
        /// </summary>
        private void FindMaxAndMinFreqOffset(out double maxStopFreq, out double minStopFreq)
        {
            maxStopFreq = double.NegativeInfinity;
            minStopFreq = double.PositiveInfinity;

            for (int i = 0; i < RefCarriers.Count; ++i)
            {
                var startFreq = RefCarriers[i].CenterFrequency - (RefCarriers[i].Span * 0.5);
                if (minStopFreq > startFreq)
                {
                    minStopFreq = startFreq;
                }

                var stopFreq = RefCarriers[i].CenterFrequency + (RefCarriers[i].Span * 0.5);
                if (maxStopFreq < stopFreq)
                {
                    maxStopFreq = stopFreq;
                }
            }

            for (int i = 0; i < OffsetParametersTable.Count; ++i)
            {
                var startFreq = OffsetParametersTable[i].StartFreq;
                if (minStopFreq > startFreq)
                {
                    minStopFreq = startFreq;
                }

                var stopFreq = OffsetParametersTable[i].StopFreq;
                if (maxStopFreq < stopFreq)
                {
                    maxStopFreq = stopFreq;
                }
            }

            maxStopFreq -= this.CenterFrequency;
            minStopFreq -= this.CenterFrequency;
        }

        /// <summary>
        /// For flattop only, returns the distance from the center to an offset's lower edge when
        /// that edge lies above the center, and 0 in every other case.
        /// </summary>
        private double GetMinPosOffsetFreq(double centerFreq, double lowerAbs, FilterType filterType)
        {
            var minPosOffsetFreq = 0.0;

            if ((filterType == FilterType.Flattop) && ((lowerAbs - centerFreq) > 0.0))
            {
                minPosOffsetFreq = lowerAbs - centerFreq;
            }

            return minPosOffsetFreq;
        }

        /// <summary>
        /// For flattop band rejection, finds the nearest reference carrier center below the offset
        /// start. It returns that distance with the carrier's IntegBW and RBW, or all zeros when
        /// none is below. Example: carriers at 1.000 and 1.010 GHz with an offset start of 1.0125
        /// GHz pick the second, at 2.5 MHz.
        /// </summary>
        private void CalculateDenominatorOffset(double offsetStartFrequency, bool countForBandRejection, out double denominatorOffset, out double chanIntegBW, out double chanResBW)
        {
            if (!countForBandRejection)
            {
                denominatorOffset = 0.0;
                chanIntegBW = 0.0;
                chanResBW = 0.0;
                return;
            }

            denominatorOffset = double.PositiveInfinity;
            chanIntegBW = 0.0;
            chanResBW = 0.0;

            for (int i = 0; i < RefCarriers.Count; ++i)
            {
                var refCarrier = RefCarriers[i];

                if (((offsetStartFrequency - refCarrier.CenterFrequency) > 0.0) && (denominatorOffset > (offsetStartFrequency - refCarrier.CenterFrequency)))
                {
                    denominatorOffset = offsetStartFrequency - refCarrier.CenterFrequency;
                    chanIntegBW = refCarrier.IntegBW;
                    chanResBW = refCarrier.ResBW;
                }
            }

            if (double.IsPositiveInfinity(denominatorOffset))
            {
                denominatorOffset = 0.0;
            }
        }
        
        /// <summary>
        /// Rejects any merge needing more than 8192 points. The matched models then always go on to
        /// the LO check; other instruments need both spans wider than the point spacing before the
        /// LO check runs.
        /// </summary>
        private bool CanCombineRegions(bool isBakerOrBeagle1, int dataAmount, double minHzPerPts, double refSpan, double targetSpan, PhysicsEnums.LOMode loMode, double margedSpan)
        {
            if (dataAmount > MAX_SWEEP_POINTS)
            {
                return false;
            }

            //Evens beagle1 and baker LOmode "std"  Limit
            if (isBakerOrBeagle1 || (refSpan > minHzPerPts && targetSpan > minHzPerPts))
            {
                if (IsLoModeValid(loMode, margedSpan, minHzPerPts))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// DLN and DLW reject a merged span over 10 MHz when points are more than 1.25 MHz apart.
        /// Every other LO mode passes.
        /// </summary>
        private bool IsLoModeValid(PhysicsEnums.LOMode loMode, double span, double minHzPerPts)
        {
            bool isNotInvalid = true;

            if (loMode == PhysicsEnums.LOMode.DLN || loMode == PhysicsEnums.LOMode.DLW)
            {
                if (span > 10e6  && minHzPerPts > 1.25e6)  
                {
                    isNotInvalid = false;
                }
            }
            return isNotInvalid;
        }

        /// <summary>
        /// Copies one table entry into the acquisition handler and calls Setup. Unknown acquisition
        /// or filter types fall back to Swept and Gaussian. For the two model-name prefixes the LO
        /// mode comes from m_useWideLo instead of the entry. With noise corrections on, the
        /// correction trace is refreshed for this sweep's averaging type after Setup.
        /// </summary>
        private void AcqSetupSemSweepParameters(int sweepIndex)
        {
            var temp = m_SemSweepParameters[sweepIndex];

            m_AcqHandler.MechAttenuation = temp.MechAttenuation;
            m_AcqHandler.DataAmount = temp.DataAmount;
            m_AcqHandler.CenterFrequency = temp.CenterFrequency;
            m_AcqHandler.Span = temp.Span;
            m_AcqHandler.ResolutionBW = temp.ResolutionBW;
            m_AcqHandler.VideoBW = temp.VideoBW;
            m_AcqHandler.SweepTime = temp.SweepTime;
            m_AcqHandler.VbwAvgTypeAuto = temp.VbwAvgTypeAuto;
            m_AcqHandler.VbwAvgType = temp.VbwAvgType;
            m_AcqHandler.DetectorMode = temp.DetMode;
            switch (temp.AcqTech)
            {
                case (AcquisitionTech.Swept):
                    m_AcqHandler.SweepMode = SweepMode.Swept;
                    break;

                case (AcquisitionTech.Fft):
                    m_AcqHandler.SweepMode = SweepMode.FFT;
                    break;

                default:
                    m_AcqHandler.SweepMode = SweepMode.Swept;
                    break;
            }

            switch (temp.ResolutionBWType)
            {
                case FilterType.Gaussian:
                    m_AcqHandler.ResolutionBWType = "Gaussian";
                    break;

                case FilterType.Flattop:
                    m_AcqHandler.ResolutionBWType = "Flattop";
                    break;

                default:
                    m_AcqHandler.ResolutionBWType = "Gaussian";
                    break;
            }

            // Check lomode for beagle1 - As we can't support wide lo mode for beagle1 
            var isystemApp = InstrumentServiceProvider.GetService<ISystemApplication>();
            var model = isystemApp.Model;

            if (model.ToUpper().StartsWith("E6630") || model.ToUpper().StartsWith("M90XA"))
            {
                m_AcqHandler.LoMode = m_useWideLo ? PhysicsEnums.LOMode.DLN : PhysicsEnums.LOMode.Default;
            }
            else
            {
                m_AcqHandler.LoMode = temp.LoMode;
            }

            m_AcqHandler.Setup();
            if (NoiseCorrections)
            {
                NoiseCorrectionsHelper.UpdateCorrectionTrace(m_AcqHandler, AverageState, ConvertToAverageType(AverageTypeSelect, temp.AverageType), AverageNumber);
            }
        }

        protected override void DoPartialDataProcess()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Scores every region of the sweep at traceIndex. It copies the matching slice of the
        /// averaged sweep into m_AcqTrace, then treats the slice as a reference or an offset. Abort
        /// is checked before each step, so an aborted cycle can leave later regions of the sweep
        /// unscored.
        /// </summary>
        private void UpdateResults(int traceIndex)
        {
            if (m_Aborted)
            {
                return;
            }

            var semSweepParameters = m_SemSweepParameters[traceIndex];
            var traceHolder = m_traceHolderTable[traceIndex];

            // Consumed time grows once per acquisition, including every average, matching the
            // AverageNumber scaling of m_totalSweepTime.
            m_consSweepTime += semSweepParameters.SweepTime;
            UpdateAveragePercentage();

            for (int i = 0; i < semSweepParameters.RegionSettings.Count; ++i)
            {
                RegionSetting regionSetting = semSweepParameters.RegionSettings[i];

                if (m_Aborted)
                {
                    return;
                }

                // Regions equal to the whole sweep, or multi-RBW regions whose trace edges are the
                // sweep edges, take every point.
                if ((semSweepParameters.CenterFrequency == regionSetting.CenterFrequency) && ((semSweepParameters.Span == regionSetting.Span)))
                {
                    traceHolder.AcqTraceBuffer.CopyTo(m_AcqTrace);
                }
                else if ((regionSetting.MeasBW > 1) && (regionSetting.CPE_TraceStartFrequency == semSweepParameters.CenterFrequency - (semSweepParameters.Span / 2.0)) && regionSetting.CPE_TraceStopFrequency == semSweepParameters.CenterFrequency + (semSweepParameters.Span / 2.0))
                {
                    traceHolder.AcqTraceBuffer.CopyTo(m_AcqTrace);
                }
                else
                {
                    var start = semSweepParameters.CenterFrequency - (semSweepParameters.Span / 2.0);
                    var stop = semSweepParameters.CenterFrequency + (semSweepParameters.Span / 2.0);
                    var length = traceHolder.AcqTraceBuffer.Length;
                    // Example: a 0–10 MHz sweep of 1001 points with a region of 2.033–4.0 MHz
                    // gives index1 = floor(203.3) = 203 and index2 = 400, copies 198 points, and
                    // snaps the start to 2.03 MHz.
                    var index1 = (int)Math.Floor(((regionSetting.CPE_TraceStartFrequency - start) / (stop - start) * (length - 1)) + EPSILON);
                    var index2 = (int)Math.Ceiling(((regionSetting.CPE_TraceStopFrequency - start) / (stop - start) * (length - 1)) - EPSILON);

                    if (index1 < 0)
                    {
                        index1 = 0;
                    }

                    if (index2 > (length - 1))
                    {
                        index2 = length - 1;
                    }

                    traceHolder.AcqTraceBuffer.CopyTo(m_AcqTrace, index1, 0, index2 - index1 + 1, true);

                    // The snapped edges are written back into the region setting, so later cycles
                    // start from these values.
                    regionSetting.CPE_TraceStartFrequency = (semSweepParameters.Span * index1 / (length - 1)) + start;
                    regionSetting.CPE_TraceStopFrequency = (semSweepParameters.Span * index2 / (length - 1)) + start;

                    // only adjust BW
                    if ((regionSetting.CPE_IbwCenterFrequency - (regionSetting.CPE_IntegrationBW / 2.0) < regionSetting.CPE_TraceStartFrequency) || (regionSetting.CPE_IbwCenterFrequency + (regionSetting.CPE_IntegrationBW / 2.0) > regionSetting.CPE_TraceStopFrequency))
                    {
                        // The integration band is shrunk symmetrically to fit the snapped edges.
                        // Example: center 3 MHz with edges 2.03–4.0 MHz gives min(0.97, 1.0)·2 =
                        // 1.94 MHz.
                        var halfBw = Math.Min(regionSetting.CPE_IbwCenterFrequency - regionSetting.CPE_TraceStartFrequency, regionSetting.CPE_TraceStopFrequency - regionSetting.CPE_IbwCenterFrequency);
                        regionSetting.CPE_IntegrationBW = halfBw + halfBw;
                    }
                }

                if (m_Aborted)
                {
                    return;
                }

                // Dispatch uses the exact runtime type, so only RefRegionSetting itself counts as
                // a reference.
                if (regionSetting.GetType().Equals(typeof(RefRegionSetting)))
                {
                    UpdateReferenceResult((RefRegionSetting)regionSetting, semSweepParameters, m_AcqTrace);
                }
                else
                {
                    UpdateOffsetResult((OffsetRegionSetting)regionSetting, semSweepParameters, m_AcqTrace, traceHolder);
                }
            }
        }

        /// <summary>
        /// Measures one reference region. It applies optional RRC filtering, searches for the peak
        /// inside the integration band, and computes channel power and PSD. It then updates the
        /// reference slot, the carrier table and the MSR totals according to the reference type,
        /// applies the PSD shift, stores the trace with placeholder limits, and merges it into the
        /// display.
        /// </summary>
        private void UpdateReferenceResult(RefRegionSetting regionSetting, SemSweepParameter semSweepParameters, Agilent.Common.MemoryManager.ArraySegmentEx<float> targetTrace)
        {
            double RefStart = regionSetting.CPE_TraceStartFrequency;
            double RefStop = regionSetting.CPE_TraceStopFrequency;

            // The filter is centered on the slice, offset to the IBW center, with the integration
            // bandwidth as its symbol rate. Channel power then integrates twice the filter's
            // pass-band edge, clamped to the region span.
            if (regionSetting.IsRrcFilter)
            {
                double filterCenter = (RefStart + RefStop) / 2.0;
                m_RrcFilterEngine.FilterType = FreqDomainFilterEngine.FilterShape.RRC;
                m_RrcFilterEngine.RollOffFactor = regionSetting.RrcFilterAlpha;
                m_RrcFilterEngine.SymbolRate = regionSetting.CPE_IntegrationBW;
                m_RrcFilterEngine.FilterOffset = regionSetting.CPE_IbwCenterFrequency - filterCenter;
                m_RrcFilterEngine.CenterFrequency = filterCenter;
                m_RrcFilterEngine.Span = RefStop - RefStart;
                m_RrcFilterEngine.InSpectrumArraySegmentFloat = targetTrace;
                m_RrcFilterEngine.NumberOfPoints = targetTrace.Length;
                m_RrcFilterEngine.ValidSweptPoints = targetTrace.Length;
                m_RrcFilterEngine.Setup();
                m_RrcFilterEngine.Execute();
                m_ChannelPowerEngine.TraceDataArraySegmentFloat = m_RrcFilterEngine.OutSpectrumArraySegmentFloat;
                double refIntegBw = m_RrcFilterEngine.OutPassBandFrequency * 2.0;
                if (refIntegBw > regionSetting.Span)
                {
                    refIntegBw = regionSetting.Span;
                }

                m_ChannelPowerEngine.IntegrationBW = refIntegBw;
            }
            else
            {
                m_ChannelPowerEngine.TraceDataArraySegmentFloat = targetTrace;
                m_ChannelPowerEngine.IntegrationBW = regionSetting.CPE_IntegrationBW;
            }

            int numOfPts = targetTrace.Length;
            // These are the first and last points inside the integration band. Example: 1001
            // points over 0–10 MHz with a 5 MHz IBW at 5 MHz give ceil(250 − ε) = 250 to floor(750
            // + ε) = 750.
            int index1 = (int)Math.Ceiling(((regionSetting.CPE_IbwCenterFrequency - (m_ChannelPowerEngine.IntegrationBW * 0.5) - RefStart) / (RefStop - RefStart) * (numOfPts - 1)) - EPSILON);
            int index2 = (int)Math.Floor(((regionSetting.CPE_IbwCenterFrequency + (m_ChannelPowerEngine.IntegrationBW * 0.5) - RefStart) / (RefStop - RefStart) * (numOfPts - 1)) + EPSILON);

            // A band narrower than one point has no point inside it, so the peak search uses the
            // single point nearest the IBW center.
            if (index2 < index1)
            {
                // but keep the MarkerReadback as 50-50 anyway...
                index1 = (int)Math.Round(((regionSetting.CPE_IbwCenterFrequency - RefStart) / (RefStop - RefStart) * (numOfPts - 1)));
                index2 = index1;
            }
            
            m_semEngine.CurrentTraceArraySegmentFloat = targetTrace;
            // WLAN 11ac/11ad searches each segment's band separately and keeps the higher peak and
            // its index.
            if (IsWlanMode && (WlanRadioStd == WLANRadioStandard.WLAN11Ac || WlanRadioStd == WLANRadioStandard.WLAN11Ad))
            {
                index1 = (int)Math.Ceiling(((CenterFrequencySegment1 - (m_ChannelPowerEngine.IntegrationBW * 0.5) - RefStart) / (RefStop - RefStart) * (numOfPts - 1)) - EPSILON);
                index2 = (int)Math.Floor(((CenterFrequencySegment1 + (m_ChannelPowerEngine.IntegrationBW * 0.5) - RefStart) / (RefStop - RefStart) * (numOfPts - 1)) + EPSILON);
                
                m_semEngine.StartOffset = index1;
                m_semEngine.CalculateLength = index2 - index1 + 1;
                m_semEngine.Execute();
                m_peakReference = m_semEngine.PeakResPower;
                m_peakIndex = m_semEngine.PeakIndex;

                index1 = (int)Math.Ceiling(((CenterFrequencySegment2 - (m_ChannelPowerEngine.IntegrationBW * 0.5) - RefStart) / (RefStop - RefStart) * (numOfPts - 1)) - EPSILON);
                index2 = (int)Math.Floor(((CenterFrequencySegment2 + (m_ChannelPowerEngine.IntegrationBW * 0.5) - RefStart) / (RefStop - RefStart) * (numOfPts - 1)) + EPSILON);

                m_semEngine.StartOffset = index1;
                m_semEngine.CalculateLength = index2 - index1 + 1;
                m_semEngine.Execute();

                if (m_peakReference < m_semEngine.PeakResPower)
                {
                    m_peakReference = m_semEngine.PeakResPower;
                    m_peakIndex = m_semEngine.PeakIndex;
                }
            }
            else
            {
                m_semEngine.StartOffset = index1;
                m_semEngine.CalculateLength = index2 - index1 + 1;
                m_semEngine.Execute();
            }
            
            m_ChannelPowerEngine.TraceStartFrequency = RefStart;
            m_ChannelPowerEngine.TraceStopFrequency = RefStop;

            if (IsWlanMode && (WlanRadioStd == WLANRadioStandard.WLAN11Ac || WlanRadioStd == WLANRadioStandard.WLAN11Ad))
            {
                m_ChannelPowerEngine.IbwCenterFrequency = CenterFrequencySegment1;
            }
            else
            {
                m_ChannelPowerEngine.IbwCenterFrequency = regionSetting.CPE_IbwCenterFrequency;
            }
            
            m_ChannelPowerEngine.ResolutionBW = regionSetting.CPE_ResolutionBW;
            m_ChannelPowerEngine.NoiseBW = regionSetting.CPE_NoiseBW;
            m_ChannelPowerEngine.Setup();
            m_ChannelPowerEngine.Execute(typeof(ArraySegmentEx<float>));

            // The peak frequency is the peak's point index mapped onto the slice edges.
            double minPeakFrequency = RefStart + (m_semEngine.PeakIndex * ((RefStop - RefStart) / (targetTrace.Length - 1)));
            double minPeakLevel = m_semEngine.PeakResPower;

            if (IsWlanMode && (WlanRadioStd == WLANRadioStandard.WLAN11Ac || WlanRadioStd == WLANRadioStandard.WLAN11Ad))
            {
                minPeakFrequency = RefStart + (m_peakIndex * ((RefStop - RefStart) / (targetTrace.Length - 1)));
                minPeakLevel = m_peakReference;
            }

            double integLevel = m_ChannelPowerEngine.ChannelPower;
            double psdLevel = m_ChannelPowerEngine.PowerSpectralDensity;

            // se03048 fix for Ref when interval mode on.
            if (IsTdscdmaMode && IsIqMeasPerformed)
            {
                // When an IQ measurement has run in TD-SCDMA mode (IsTdscdmaMode) and the slot is
                // active, the time-domain channel power replaces the integrated spectrum level.
                if (SlotActiveState)
                {
                    integLevel = ChanPwrRefTimeDomain;
                }
            }
            // WLAN 11ac/11ad measures each segment and reports the higher power and the higher
            // PSD. The per-segment values are kept in the ChanPowerSegment and ChanPsdSegment
            // properties.
            if(IsWlanMode && (WlanRadioStd == WLANRadioStandard.WLAN11Ac || WlanRadioStd == WLANRadioStandard.WLAN11Ad))
            {
                ChanPowerSegment1 = m_ChannelPowerEngine.ChannelPower;
                ChanPsdSegment1 = m_ChannelPowerEngine.PowerSpectralDensity;
                m_ChannelPowerEngine.IbwCenterFrequency = CenterFrequencySegment2;
                m_ChannelPowerEngine.Setup();
                m_ChannelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
                ChanPowerSegment2 = m_ChannelPowerEngine.ChannelPower;
                ChanPsdSegment2 = m_ChannelPowerEngine.PowerSpectralDensity;
                integLevel = Math.Max(ChanPowerSegment1, ChanPowerSegment2);
                psdLevel = Math.Max(ChanPsdSegment1, ChanPsdSegment2);
            }

            SemResultReference semResultReference = null;

            if (regionSetting.ResultReferenceIndex >= 0)
            {
                semResultReference = m_resultReference[regionSetting.ResultReferenceIndex];
            }

            // Carrier-table entries are overwritten on every acquisition, so the table always
            // shows the latest, averaged, carrier.
            if (regionSetting.ResultCarrierTableIndex >= 0)
            {
                var index = regionSetting.ResultCarrierTableIndex;
                var temp = new ResultCarrier { Power = integLevel, Psd = psdLevel, PeakPower = minPeakLevel };

                if (ResultCarrierTable.ContainsKey(index))
                {
                    ResultCarrierTable[index] = temp;
                }
                else
                {
                    ResultCarrierTable.Add(index, temp);
                }

                var shouldUpdateRef = true;

                // The reference and MSR totals update only on the last average of a sweep, or on
                // every acquisition when not averaging, so partial averages never become the
                // reference.
                if (AverageState && (AverageTypeSelect != AverageTypeSelection.NonAverage)
                    && (AverageCounter < AverageNumber))
                {
                    shouldUpdateRef = false;
                }

                if (shouldUpdateRef)
                {
                    // MSR totals add linear power and integration bandwidth over carrier regions.
                    // For example, two carriers at 10 dB each add 10 + 10 = 20.
                    if ((regionSetting.RefPowerReferenceType == PowerReferenceTypeEnum.MaxPower) || (regionSetting.RefPowerReferenceType == PowerReferenceTypeEnum.TotalPower))
                    {
                        // Calc Result for MSR (Total power and BW)
                        if (semResultReference != null)
                        {
                            MsrTotalPowerLinear += Math.Pow(10.0, integLevel * 0.1);
                            MsrTotalPsdBandwidth += m_ChannelPowerEngine.IntegrationBW;
                        }

                        if (regionSetting.ResultCarrierMeasOnly)
                        {
                            return;
                        }

                        if (semResultReference != null)
                        {
                            // Keeps a running maximum in the slot, compared on total power, PSD or
                            // peak level according to MeasType. Slots marked to reset each cycle
                            // start from negative infinity.
                            switch (this.MeasType)
                            {
                                case RefType.TPRef:
                                    if (integLevel > semResultReference.OffsetResultsIntegLevel)
                                    {
                                        semResultReference.OffsetResultsMinMarginFrequency = minPeakFrequency;
                                        semResultReference.OffsetResultsMinMarginLevel = minPeakLevel;
                                        semResultReference.OffsetResultsIntegLevel = integLevel;
                                        semResultReference.OffsetResultsPSD = psdLevel;
                                    }

                                    break;

                                case RefType.PSDRef:
                                    if (psdLevel > semResultReference.OffsetResultsPSD)
                                    {
                                        semResultReference.OffsetResultsMinMarginFrequency = minPeakFrequency;
                                        semResultReference.OffsetResultsMinMarginLevel = minPeakLevel;
                                        semResultReference.OffsetResultsIntegLevel = integLevel;
                                        semResultReference.OffsetResultsPSD = psdLevel;
                                    }

                                    break;

                                case RefType.SPKRef:
                                    if (minPeakLevel > semResultReference.OffsetResultsMinMarginLevel)
                                    {
                                        semResultReference.OffsetResultsMinMarginFrequency = minPeakFrequency;
                                        semResultReference.OffsetResultsMinMarginLevel = minPeakLevel;
                                        semResultReference.OffsetResultsIntegLevel = integLevel;
                                        semResultReference.OffsetResultsPSD = psdLevel;
                                    }

                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    else if (semResultReference != null)
                    {
                        MsrTotalPowerLinear = Math.Pow(10.0, integLevel * 0.1);
                        MsrTotalPsdBandwidth = m_ChannelPowerEngine.IntegrationBW;

                        semResultReference.OffsetResultsMinMarginFrequency = minPeakFrequency;
                        semResultReference.OffsetResultsMinMarginLevel = minPeakLevel;
                        semResultReference.OffsetResultsIntegLevel = integLevel;
                        semResultReference.OffsetResultsPSD = psdLevel;
                    }

                    // The chosen maximum becomes the Power, Psd and PeakPower that relative offset
                    // limits are drawn from.
                    if (semResultReference != null)
                    {
                        semResultReference.Power = semResultReference.OffsetResultsIntegLevel;
                        semResultReference.Psd = semResultReference.OffsetResultsPSD;
                        semResultReference.PeakPower = semResultReference.OffsetResultsMinMarginLevel;
                    }
                }

                if (regionSetting.ResultCarrierMeasOnly)
                {
                    return;
                }
            }
            else
            {
                // Regions outside the carrier table overwrite the slot's measured values. Manual
                // regions keep their configured Power, Psd and PeakPower for limits.
                if (semResultReference != null)
                {
                    semResultReference.OffsetResultsIntegLevel = integLevel;
                    semResultReference.OffsetResultsPSD = psdLevel;
                    semResultReference.OffsetResultsMinMarginLevel = minPeakLevel;
                    semResultReference.OffsetResultsMinMarginFrequency = minPeakFrequency;
                    if (regionSetting.RefPowerReferenceType != PowerReferenceTypeEnum.Manual)
                    {
                        semResultReference.Power = integLevel;
                        semResultReference.Psd = psdLevel;
                        semResultReference.PeakPower = minPeakLevel;
                    }
                }
            }

            // The trace is shifted into per-Hz density by -10·log10(RBW); for example, a 1 MHz RBW
            // subtracts 60 dB. This happens after the powers were taken, so the stored reference
            // levels are unaffected.
            if (MeasType == RefType.PSDRef)
            {
                var psdOffset = -(float)(10.0 * Math.Log10(regionSetting.CPE_ResolutionBW));

                for (int i = 0; i < targetTrace.Length; ++i)
                {
                    targetTrace[i] += psdOffset;
                }
            }

            var regionTrace = _resultRegionTraceCollection.ResultRegionTraces[regionSetting.ResultRegionTraceIndex];
            if (IsPartialTraceUpdate(regionSetting))
            {
                // MaxPower and Index carrier slices are written into their place inside a trace as
                // long as the whole sweep. Example: in a 0–10 MHz, 1001-point sweep, a slice of
                // 2.03–4.0 MHz gives offset 203, last index 400 and count 198, which matches the
                // slice, so it is copied; clipping keeps it inside the trace.
                if (regionTrace.ResultTrace.Length != semSweepParameters.DataAmount)
                {
                    regionTrace.ResultTrace.Resize(semSweepParameters.DataAmount);
                }

                var regionStartFrequency = semSweepParameters.CenterFrequency - (semSweepParameters.Span * 0.5);
                var regionSpanPerDataPoints = semSweepParameters.Span / (regionTrace.ResultTrace.Length - 1);
                var offset = (int)Math.Round((RefStart - regionStartFrequency) / regionSpanPerDataPoints);
                var lastIndex = (int)Math.Round((RefStop - regionStartFrequency) / regionSpanPerDataPoints);
                var count = lastIndex - offset + 1;

                if (targetTrace.Length == count)
                {
                    if (offset < 0)
                    {
                        count += offset;
                        offset = 0;
                    }

                    if (offset + count > regionTrace.ResultTrace.Length)
                    {
                        count = regionTrace.ResultTrace.Length - offset;
                    }

                    targetTrace.CopyTo(regionTrace.ResultTrace, 0, offset, count);
                }

                // Only the last carrier sets the limit traces and frequency bounds, and only after
                // every slice is in place.
                if (regionSetting.IsLastCarrierForMax)
                {
                    var length = regionTrace.ResultTrace.Length;
                    if (length != regionTrace.CalcOffsetLimitAbsTrace.Length)
                    {
                        regionTrace.CalcOffsetLimitAbsTrace.Resize(length);
                        regionTrace.CalcOffsetLimitRelTrace.Resize(length);
                        regionTrace.CalcOffsetLimitTraceForMinMargin.Resize(length);
                    }

                    // Reference regions carry no mask. Absolute and margin limits are a flat 999,
                    // and so is the relative one, except with peak reference, where it is drawn
                    // flat at the measured peak level.
                    CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitAbsTrace, 0.0, 999.0, 999.0);
                    if (this.MeasType == RefType.SPKRef && semResultReference != null)
                    {
                        CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitRelTrace, 0.0, semResultReference.OffsetResultsMinMarginLevel, semResultReference.OffsetResultsMinMarginLevel);
                    }
                    else
                    {
                        CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitRelTrace, 0.0, 999.0, 999.0);
                    }

                    CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitTraceForMinMargin, 0.0, 999.0, 999.0);

                    regionTrace.StartFrequency = regionStartFrequency;
                    regionTrace.StopFrequency = regionStartFrequency + semSweepParameters.Span;
                    regionTrace.TraceStartFrequency = regionTrace.StartFrequency;
                    regionTrace.TraceStopFrequency = regionTrace.StopFrequency;
                }
            }
            else
            {
                // Non-partial regions take the slice as their own trace and use the snapped slice
                // edges as trace bounds, with the region bounds from its setting.
                if (regionTrace.ResultTrace.Length != targetTrace.Length)
                {
                    regionTrace.ResultTrace.Resize(targetTrace.Length);
                    regionTrace.CalcOffsetLimitAbsTrace.Resize(targetTrace.Length);
                    regionTrace.CalcOffsetLimitRelTrace.Resize(targetTrace.Length);
                    regionTrace.CalcOffsetLimitTraceForMinMargin.Resize(targetTrace.Length);
                }

                CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitAbsTrace, 0.0, 999.0, 999.0);
                if (this.MeasType == RefType.SPKRef && semResultReference != null)
                {
                    CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitRelTrace, 0.0, semResultReference.OffsetResultsMinMarginLevel, semResultReference.OffsetResultsMinMarginLevel);
                }
                else
                {
                    CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitRelTrace, 0.0, 999.0, 999.0);
                }

                CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitTraceForMinMargin, 0.0, 999.0, 999.0);

                regionTrace.StartFrequency = regionSetting.CenterFrequency - (regionSetting.Span * 0.5);
                regionTrace.StopFrequency = regionSetting.CenterFrequency + (regionSetting.Span * 0.5);
                regionTrace.TraceStartFrequency = RefStart;
                regionTrace.TraceStopFrequency = RefStop;
                targetTrace.CopyTo(regionTrace.ResultTrace);
            }

            // Temporary obj.
            Utilities.RegionTraceHolder regionTraceHolder = new Utilities.RegionTraceHolder(
                regionTrace.TraceStartFrequency,
                regionTrace.TraceStopFrequency,
                regionTrace.StartFrequency,
                regionTrace.StopFrequency,
                regionTrace.ResultTrace,                            // from sa
                regionTrace.CalcOffsetLimitAbsTrace,
                regionTrace.CalcOffsetLimitRelTrace,
                regionTrace.CalcOffsetLimitTraceForMinMargin);

            // Each region is merged into the 2001-point display as soon as it is scored, so the
            // display fills in sweep by sweep. RecalcTrace repeats the same merge for all stored
            // regions.
            Utilities.RegionTraceHolder mergedTraceHolder = new Utilities.RegionTraceHolder(
                ScaledTraceStartFreq,
                ScaledTraceStopFreq,
                ScaledTraceStartFreq,
                ScaledTraceStopFreq,
                m_MergeSpectrumTrace,
                m_MergeLimitAbsTrace,
                m_MergeLimitRelTrace,
                m_MergeLimitCombinedTrace);

            Utilities.AddRegionTraceToMergedTrace(regionTraceHolder, mergedTraceHolder);
        }

        /// <summary>
        /// True for carrier-table regions of type MaxPower or Index, which share one trace that
        /// covers the whole sweep.
        /// </summary>
        private static bool IsPartialTraceUpdate(RefRegionSetting regionSetting)
        {
            // Simulataneous Multiple Measurements case(nrregionSetting.ResultCarrierTableIndex=-1(NonSimulatneous)or 0-2(simulatenous), nrregionSetting.RefPowerReferenceType=PowerReferenceTypeEnum)
            return regionSetting.ResultCarrierTableIndex >= 0 && (regionSetting.RefPowerReferenceType == PowerReferenceTypeEnum.MaxPower || regionSetting.RefPowerReferenceType == PowerReferenceTypeEnum.Index);
        }

        /// <summary>
        /// Scores one offset region. It picks limits (from the region or, in the standard modes,
        /// from tables chosen by reference power), integrates channel power, and rebuilds the trace
        /// as per-bin power when MeasBW is greater than 1. It then builds absolute, relative and
        /// combined limit traces, adds cumulative limits, computes the minimum margin, and merges
        /// the region into the display.
        /// </summary>
        private void UpdateOffsetResult(OffsetRegionSetting regionSetting, SemSweepParameter semSweepParameters, Agilent.Common.MemoryManager.ArraySegmentEx<float> targetTrace, SemTraceHolder traceHolder)
        {
            double offsetStart = regionSetting.CenterFrequency - (regionSetting.Span / 2.0);
            double offsetStop = regionSetting.CenterFrequency + (regionSetting.Span / 2.0);

            double limitAbsStart = regionSetting.LimitAbsStart;
            double limitAbsStop = regionSetting.LimitAbsStop;
            double limitRelStart = regionSetting.LimitRelStart;
            double limitRelStop = regionSetting.LimitRelStop;
            double rbw = semSweepParameters.ResolutionBW;
            int measBw = regionSetting.MeasBW;
            FailMask fmask = regionSetting.FMask;
            int resultReferenceIndex = regionSetting.ResultReferenceIndex;
            // The reference slot must exist. The dictionary indexer throws KeyNotFoundException
            // for a missing key.
            double resultReferencePower = m_resultReference[resultReferenceIndex].Power;
            double resultReferencePsd = m_resultReference[resultReferenceIndex].Psd;
            double resultReferencePeakPower = m_resultReference[resultReferenceIndex].PeakPower;

            #region DVBTH

            // Referred from Beagle1.
            if (IsDVBTHMode)
            {
                // Offset indices 2 and 3 map to table entry 0, indices 4 and 5 to entry 1, and so
                // on, so each pair shares one set of limits.
                int tmpIndex = (regionSetting.ResultOffsetIndex - 2) / 2;

                if (IsDVBTHModeB7M)
                {
                    //NonCritical
                    if (LimitTypeForDVBTH == enumLimitTypeForDVBTH.NonCritical)
                    {
                        // The threshold 10·log10(25000) is about 43.98. Below it the absolute
                        // table applies with an absolute mask; at or above it the relative table
                        // applies with a relative mask. A NaN reference power takes neither branch
                        // and keeps the region's own limits.
                        if (resultReferencePower < 10.0 * Math.Log10(25000))
                        {
                            limitAbsStart = stdDVBTH_7MHz_NonCritical_AbsLimitStart[tmpIndex];
                            limitAbsStop = stdDVBTH_7MHz_NonCritical_AbsLimitStop[tmpIndex];
                            fmask = FailMask.ABSolute;
                        }
                        else if (resultReferencePower >= 10.0 * Math.Log10(25000))
                        {
                            limitRelStart = stdDVBTH_7MHz_NonCritical_RelLimitStart[tmpIndex];
                            limitRelStop = stdDVBTH_7MHz_NonCritical_RelLimitStop[tmpIndex];
                            fmask = FailMask.RELative;
                        }

                        //Reverse
                        if (regionSetting.IsNeg)
                        {
                            var tempDouble = limitRelStart;
                            limitRelStart = limitRelStop;
                            limitRelStop = tempDouble;
                            tempDouble = limitAbsStart;
                            limitAbsStart = limitAbsStop;
                            limitAbsStop = tempDouble;
                        }
                    }
                    //Critical

                    else if (LimitTypeForDVBTH == enumLimitTypeForDVBTH.Critical)
                    {
                        if (resultReferencePower < 10.0 * Math.Log10(25000))
                        {
                            limitAbsStart = stdDVBTH_7MHz_Critical_AbsLimitStart[tmpIndex];
                            limitAbsStop = stdDVBTH_7MHz_Critical_AbsLimitStop[tmpIndex];
                            fmask = FailMask.ABSolute;
                        }
                        else if (resultReferencePower >= 10.0 * Math.Log10(25000))
                        {
                            limitRelStart = stdDVBTH_7MHz_Critical_RelLimitStart[tmpIndex];
                            limitRelStop = stdDVBTH_7MHz_Critical_RelLimitStop[tmpIndex];
                            fmask = FailMask.RELative;
                        }

                        //Reverse
                        if (regionSetting.IsNeg)
                        {
                            var tempDouble = limitRelStart;
                            limitRelStart = limitRelStop;
                            limitRelStop = tempDouble;
                            tempDouble = limitAbsStart;
                            limitAbsStart = limitAbsStop;
                            limitAbsStop = tempDouble;
                        }
                    }
                }

                //B8M
                if (IsDVBTHModeB8M)
                {
                    if (LimitTypeForDVBTH == enumLimitTypeForDVBTH.NonCritical)
                    {
                        if (resultReferencePower < 10.0 * Math.Log10(25000))
                        {
                            limitAbsStart = stdDVBTH_8MHz_NonCritical_AbsLimitStart[tmpIndex];
                            limitAbsStop = stdDVBTH_8MHz_NonCritical_AbsLimitStop[tmpIndex];
                            fmask = FailMask.ABSolute;
                        }
                        else if (resultReferencePower >= 10.0 * Math.Log10(25000))
                        {
                            limitRelStart = stdDVBTH_8MHz_NonCritical_RelLimitStart[tmpIndex];
                            limitRelStop = stdDVBTH_8MHz_NonCritical_RelLimitStop[tmpIndex];
                            fmask = FailMask.RELative;
                        }

                        //Reverse
                        if (regionSetting.IsNeg)
                        {
                            var tempDouble = limitRelStart;
                            limitRelStart = limitRelStop;
                            limitRelStop = tempDouble;
                            tempDouble = limitAbsStart;
                            limitAbsStart = limitAbsStop;
                            limitAbsStop = tempDouble;
                        }
                    }

                    //Critical

                    else if (LimitTypeForDVBTH == enumLimitTypeForDVBTH.Critical)
                    {
                        if (resultReferencePower < 10.0 * Math.Log10(25000))
                        {
                            limitAbsStart = stdDVBTH_8MHz_Critical_AbsLimitStart[tmpIndex];
                            limitAbsStop = stdDVBTH_8MHz_Critical_AbsLimitStop[tmpIndex];
                            fmask = FailMask.ABSolute;
                        }
                        else if (resultReferencePower >= 10.0 * Math.Log10(25000))
                        {
                            limitRelStart = stdDVBTH_8MHz_Critical_RelLimitStart[tmpIndex];
                            limitRelStop = stdDVBTH_8MHz_Critical_RelLimitStop[tmpIndex];
                            fmask = FailMask.RELative;
                        }

                        //Reverse
                        if (regionSetting.IsNeg)
                        {
                            var tempDouble = limitRelStart;
                            limitRelStart = limitRelStop;
                            limitRelStop = tempDouble;
                            tempDouble = limitAbsStart;
                            limitAbsStart = limitAbsStop;
                            limitAbsStop = tempDouble;
                        }
                    }
                }
            }
            #endregion

            #region ISDBT
            
            if (IsISDBTMode)
            {
                int tmpIndex = (regionSetting.ResultOffsetIndex - 2) / 2;

                // JEITA Mode
                if (IsJEITA)
                {
                    // Bands: at or below 10·log10(25) ≈ 13.98 is low, above 10·log10(2500) ≈ 33.98
                    // is high, and in between is middle, where entries 2 and 3 drop by (reference
                    // − 30) dB. Example: a reference of 32 makes the entry-2 stop -73.4 − 2 =
                    // -75.4.
                    if (resultReferencePower <= 10.0 * Math.Log10(25))
                    {
                        limitRelStart = stdJEITA_LowPwr_RelLimitStart[tmpIndex];
                        limitRelStop = stdJEITA_LowPwr_RelLimitStop[tmpIndex];
                    }
                    else if (resultReferencePower > 10.0 * Math.Log10(2500))
                    {
                        limitRelStart = stdJEITA_HighPwr_RelLimitStart[tmpIndex];
                        limitRelStop = stdJEITA_HighPwr_RelLimitStop[tmpIndex];
                    }
                    else
                    {
                        if (tmpIndex == 2)
                        {
                            limitRelStart = stdJEITA_MidPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdJEITA_MidPwr_RelLimitStop[tmpIndex] - (resultReferencePower - 30.0);
                        }
                        else if (tmpIndex == 3)
                        {
                            limitRelStart = stdJEITA_MidPwr_RelLimitStart[tmpIndex] - (resultReferencePower - 30.0);
                            limitRelStop = stdJEITA_MidPwr_RelLimitStop[tmpIndex] - (resultReferencePower - 30.0);
                        }
                        else
                        {
                            limitRelStart = stdJEITA_MidPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdJEITA_MidPwr_RelLimitStop[tmpIndex];
                        }
                    }

                    //Reverse
                    if (regionSetting.IsNeg)
                    {
                        var tempDouble = limitRelStart;
                        limitRelStart = limitRelStop;
                        limitRelStop = tempDouble;
                    }
                }

                // TSB
                if (IsTSB)
                {
                    if (IsOneSeg)
                    {
                        // Bands at 10·log10(500) ≈ 26.99 and 10·log10(5000) ≈ 36.99. In the middle
                        // band, entries 2 and 3 drop by 0.56 dB per dB above 30; for example, a
                        // reference of 34 moves the entry-2 stop to -53.6 − 2.24 = -55.84.
                        if (resultReferencePower <= 10.0 * Math.Log10(500))
                        {
                            limitRelStart = stdISDBTsb_1Seg_LowPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdISDBTsb_1Seg_LowPwr_RelLimitStop[tmpIndex];
                        }
                        else if (resultReferencePower > 10.0 * Math.Log10(5000))
                        {
                            limitRelStart = stdISDBTsb_1Seg_HighPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdISDBTsb_1Seg_HighPwr_RelLimitStop[tmpIndex];
                        }
                        else
                        {
                            if (tmpIndex == 2)
                            {
                                limitRelStart = stdISDBTsb_1Seg_MidPwr_RelLimitStart[tmpIndex];
                                limitRelStop = stdISDBTsb_1Seg_MidPwr_RelLimitStop[tmpIndex] - ((resultReferencePower - 30.0) * 0.56);
                            }
                            else if (tmpIndex == 3)
                            {
                                limitRelStart = stdISDBTsb_1Seg_MidPwr_RelLimitStart[tmpIndex] - ((resultReferencePower - 30.0) * 0.56);
                                limitRelStop = stdISDBTsb_1Seg_MidPwr_RelLimitStop[tmpIndex] - ((resultReferencePower - 30.0) * 0.56);
                            }
                            else
                            {
                                limitRelStart = stdISDBTsb_1Seg_MidPwr_RelLimitStart[tmpIndex];
                                limitRelStop = stdISDBTsb_1Seg_MidPwr_RelLimitStop[tmpIndex];
                            }
                        }
                    }

                    if (IsThreeSeg)
                    {
                        if (resultReferencePower <= 10.0 * Math.Log10(500))
                        {
                            limitRelStart = stdISDBTsb_3Seg_LowPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdISDBTsb_3Seg_LowPwr_RelLimitStop[tmpIndex];
                        }
                        else if (resultReferencePower > 10.0 * Math.Log10(5000))
                        {
                            limitRelStart = stdISDBTsb_3Seg_HighPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdISDBTsb_3Seg_HighPwr_RelLimitStop[tmpIndex];
                        }
                        else
                        {
                            if (tmpIndex == 2)
                            {
                                limitRelStart = stdISDBTsb_3Seg_MidPwr_RelLimitStart[tmpIndex];
                                // The three-segment middle band also adds 10·log10(0.5), about
                                // -3.01 dB, to the adjusted entries.
                                limitRelStop = stdISDBTsb_3Seg_MidPwr_RelLimitStop[tmpIndex] - (resultReferencePower - 30.0) + (10.0 * Math.Log10(0.5));
                            }
                            else if (tmpIndex == 3)
                            {
                                limitRelStart = stdISDBTsb_3Seg_MidPwr_RelLimitStart[tmpIndex] - (resultReferencePower - 30.0) + (10.0 * Math.Log10(0.5));
                                limitRelStop = stdISDBTsb_3Seg_MidPwr_RelLimitStop[tmpIndex] - (resultReferencePower - 30.0) + (10.0 * Math.Log10(0.5));
                            }
                            else
                            {
                                limitRelStart = stdISDBTsb_3Seg_MidPwr_RelLimitStart[tmpIndex];
                                limitRelStop = stdISDBTsb_3Seg_MidPwr_RelLimitStop[tmpIndex];
                            }
                        }
                    }

                    //Reverse
                    if (regionSetting.IsNeg)
                    {
                        var tempDouble = limitRelStart;
                        limitRelStart = limitRelStop;
                        limitRelStop = tempDouble;
                    }
                }

                if (IsTmm)
                {
                    // Bands at 10·log10(63) ≈ 17.99 and 10·log10(6346) ≈ 38.03. In the middle
                    // band, entries 2 and 3 drop by (reference − 30) dB as in the IsJEITA case.
                    if (resultReferencePower <= 10.0 * Math.Log10(63))
                    {
                        limitRelStart = stdTmm_LowPwr_RelLimitStart[tmpIndex];
                        limitRelStop = stdTmm_LowPwr_RelLimitStop[tmpIndex];
                    }
                    else if (resultReferencePower > 10.0 * Math.Log10(6346))
                    {
                        limitRelStart = stdTmm_HighPwr_RelLimitStart[tmpIndex];
                        limitRelStop = stdTmm_HighPwr_RelLimitStop[tmpIndex];
                    }
                    else
                    {
                        if (tmpIndex == 2)
                        {
                            limitRelStart = stdTmm_MidPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdTmm_MidPwr_RelLimitStop[tmpIndex] - (resultReferencePower - 30.0);
                        }
                        else if (tmpIndex == 3)
                        {
                            limitRelStart = stdTmm_MidPwr_RelLimitStart[tmpIndex] - (resultReferencePower - 30.0);
                            limitRelStop = stdTmm_MidPwr_RelLimitStop[tmpIndex] - (resultReferencePower - 30.0);
                        }
                        else
                        {
                            limitRelStart = stdTmm_MidPwr_RelLimitStart[tmpIndex];
                            limitRelStop = stdTmm_MidPwr_RelLimitStop[tmpIndex];
                        }
                    }

                    //Reverse
                    if (regionSetting.IsNeg)
                    {
                        var tempDouble = limitRelStart;
                        limitRelStart = limitRelStop;
                        limitRelStop = tempDouble;
                    }
                }
            }

            #endregion

            #region TdSCDMA

            // For a user device with standard limits, the relative table always applies. The
            // absolute table is the 34 one at or above 34 and the 26 one below. The mask is
            // relative for a reference in the range 26 up to but not including 34, and absolute
            // otherwise.
            if (IsTdscdmaMode
                && (TdscdmaRadioDevice == RadioDevice.Ue)
                && (TdscdmaLimitState == LimitState.STD))
            {
                int tmpIndex = (regionSetting.ResultOffsetIndex - 2) / 2;
                limitRelStart = m_relStartStandard[tmpIndex];
                limitRelStop = m_relStopStandard[tmpIndex];

                if (resultReferencePower >= 34.0)
                {
                    limitAbsStart = m_absStartStandard34DBm[tmpIndex];
                    limitAbsStop = m_absStopStandard34DBm[tmpIndex];
                }
                else
                {
                    limitAbsStart = m_absStartStandard26DBm[tmpIndex];
                    limitAbsStop = m_absStopStandard26DBm[tmpIndex];
                }

                if ((resultReferencePower < 34.0) && (resultReferencePower >= 26.0))
                {
                    fmask = FailMask.RELative;
                }
                else
                {
                    fmask = FailMask.ABSolute;
                }

                // Reverse
                if (regionSetting.IsNeg)
                {
                    var tempDouble = limitRelStart;
                    limitRelStart = limitRelStop;
                    limitRelStop = tempDouble;
                    tempDouble = limitAbsStart;
                    limitAbsStart = limitAbsStop;
                    limitAbsStop = tempDouble;
                }
            }
            #endregion

            m_ChannelPowerEngine.TraceStartFrequency = regionSetting.CPE_TraceStartFrequency;
            m_ChannelPowerEngine.TraceStopFrequency = regionSetting.CPE_TraceStopFrequency;
            m_ChannelPowerEngine.IbwCenterFrequency = regionSetting.CPE_IbwCenterFrequency;
            m_ChannelPowerEngine.IntegrationBW = regionSetting.CPE_IntegrationBW;
            m_ChannelPowerEngine.ResolutionBW = regionSetting.CPE_ResolutionBW;
            m_ChannelPowerEngine.NoiseBW = regionSetting.CPE_NoiseBW;
            var resultRegionTraceIndex = regionSetting.ResultRegionTraceIndex;
            var regionTrace = _resultRegionTraceCollection.ResultRegionTraces[resultRegionTraceIndex];
            regionTrace.StartFrequency = offsetStart;
            regionTrace.StopFrequency = offsetStop;
            // Channel power integrates the region's own slice. The trace itself is then replaced
            // by per-bin power over MeasBW·RBW, computed from the full sweep, and the trace bounds
            // become the spec edges.
            if (measBw > 1)
            {
                m_ChannelPowerEngine.TraceDataArraySegmentFloat = targetTrace;
                m_ChannelPowerEngine.Setup();
                m_ChannelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
                
                m_binPowerEngine.TraceStartFrequency = semSweepParameters.CenterFrequency - (semSweepParameters.Span / 2.0);
                m_binPowerEngine.TraceStopFrequency = semSweepParameters.CenterFrequency + (semSweepParameters.Span / 2.0);
                
                m_binPowerEngine.TraceDataArraySegmentFloat = traceHolder.AcqTraceBuffer;
                        
                //CHN Trace comp
                MeasBwTraceCompensate(targetTrace, rbw, measBw, regionSetting.CPE_NoiseBW, offsetStart, offsetStop);
                regionTrace.TraceStartFrequency = offsetStart;
                regionTrace.TraceStopFrequency = offsetStop;
            }
            else
            {
                m_ChannelPowerEngine.TraceDataArraySegmentFloat = targetTrace;
                m_ChannelPowerEngine.Setup();
                m_ChannelPowerEngine.Execute(typeof(ArraySegmentEx<float>));
                double limitAbsStartTemp = limitAbsStart;
                double limitRelStartTemp = limitRelStart;
                //In DFF, relative limit should be calculated using cornor points of trace. So revert the modification.
                if (!AreEqual(regionSetting.CPE_TraceStartFrequency, offsetStart))
                {
                    double startRatio = (regionSetting.CPE_TraceStartFrequency - offsetStart) / (offsetStop - offsetStart);
                    limitAbsStart += startRatio * (limitAbsStop - limitAbsStart);
                    limitRelStart += startRatio * (limitRelStop - limitRelStart);
                    regionTrace.TraceStartFrequency = regionSetting.CPE_TraceStartFrequency;
                }
                if (!AreEqual(regionSetting.CPE_TraceStopFrequency, offsetStop))
                {
                    // The stop ratio is negative when the slice ends early, and it uses the
                    // original start values saved above. Example: the same line with the slice
                    // ending at 9 MHz gives -40 + (-0.1)·(-20) = -38.
                    double stopRatio = (regionSetting.CPE_TraceStopFrequency - offsetStop) / (offsetStop - offsetStart);
                    limitAbsStop += stopRatio * (limitAbsStop - limitAbsStartTemp);
                    limitRelStop += stopRatio * (limitRelStop - limitRelStartTemp);
                }
                regionTrace.TraceStartFrequency = regionSetting.CPE_TraceStartFrequency;
                regionTrace.TraceStopFrequency = regionSetting.CPE_TraceStopFrequency;
            }

            var numOfPts = targetTrace.Length;
            var tmpIntegrateRes = m_resultOffset[regionSetting.ResultOffsetIndex];
            // Integrated level and PSD come from channel power before any PSD shift is applied to
            // the trace.
            tmpIntegrateRes.OffsetResultsIntegLevel = m_ChannelPowerEngine.ChannelPower;
            tmpIntegrateRes.OffsetResultsPSD = m_ChannelPowerEngine.PowerSpectralDensity;

            // in case of PSD Ref, limit is absolute, not relative, so need to offset the power to Psd
            var psdOffset = 0.00f;
            // The PSD shift uses the full measurement bandwidth RBW·MeasBW; for example, 100 kHz
            // with MeasBW 10 subtracts 60 dB.
            if (MeasType == RefType.PSDRef)
            {
                psdOffset = -(float)(10.0 * Math.Log10(rbw * measBw));

                for (int i = 0; i < targetTrace.Length; ++i)
                {
                    targetTrace[i] += psdOffset;
                }
            }

            if (regionTrace.ResultTrace == null || regionTrace.ResultTrace.Length != numOfPts)
            {
                 // trace length is much greater than acquired data length in new driver
                regionTrace.ResultTrace.Resize(numOfPts);
                
                regionTrace.CalcOffsetLimitAbsTrace.Resize(numOfPts);
                regionTrace.CalcOffsetLimitRelTrace.Resize(numOfPts);
                regionTrace.CalcOffsetLimitTraceForMinMargin.Resize(numOfPts);
            }

            targetTrace.CopyTo(regionTrace.ResultTrace);

            // A relative-only mask gets a flat placeholder level of 999 for its absolute trace.
            // Otherwise the absolute line is drawn, with no reference power added.
            if (fmask == FailMask.RELative)
            {
                CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitAbsTrace, 0.0, 999.0, 999.0);
            }
            else
            {
                CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitAbsTrace, 0.0, limitAbsStart, limitAbsStop);

                //// When ref type is psd, maybe calclimit trace needs to be offset in advance with similar manner to trace values.
                if (MeasType == RefType.PSDRef)
                {
                    for (int i = 0; i < targetTrace.Length; ++i)
                    {
                        regionTrace.CalcOffsetLimitAbsTrace[i] += psdOffset;
                    }
                }
            }

            if (fmask == FailMask.ABSolute)
            {
                CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitRelTrace, 0.0, 999.0, 999.0);  
            }
            else
            {
                // Relative limits sit on the reference quantity chosen by MeasType. Example: a
                // reference of 20 with relative limits -30 to -50 draws a line from -10 to -30.
                double refPower;
                switch (MeasType)
                {
                    case RefType.PSDRef:
                        refPower = resultReferencePsd;
                        break;

                    case RefType.SPKRef:
                        refPower = resultReferencePeakPower;
                        break;

                    default:
                        refPower = resultReferencePower;
                        break;
                }

                //// wlan11ac special limit setup for rel mask.
                if (IsWlanMode && WlanRadioStd == WLANRadioStandard.WLAN11Ac && WlanAutoLimit)
                {
                    // The 11ac builder receives (ResultOffsetIndex - 2) / 2 as its offset
                    // position, along with the side, so it can mirror the line.
                    CreateRelativeLimitTraceForWlan11AcTwo80M(regionTrace.CalcOffsetLimitRelTrace, refPower, limitRelStart, limitRelStop, (regionSetting.ResultOffsetIndex - 2) / 2, regionSetting.IsNeg);
                }
                else
                {
                    CreateOffsetLimitTrace(regionTrace.CalcOffsetLimitRelTrace, refPower, limitRelStart, limitRelStop);
                }
            }

            // Combines the absolute and relative lines by the fail mask into the line the margin
            // is measured against.
            CreateOffsetLimitForCalcMinMargin(regionTrace.CalcOffsetLimitTraceForMinMargin, regionTrace.CalcOffsetLimitAbsTrace, regionTrace.CalcOffsetLimitRelTrace, fmask);

            // this is to make cumulative limit combined for spurious limit test - offset inner mask
            if (regionSetting.CumulativeOffsets != null && regionSetting.CumulativeOffsets.Count > 0)
            {
                CreateCumulativeLimit(regionTrace.CalcOffsetLimitTraceForMinMargin, regionSetting.CumulativeOffsets, regionTrace.TraceStartFrequency, regionTrace.TraceStopFrequency, psdOffset, MeasType == RefType.PSDRef);
            }
           
            // The minimum-margin calculation runs on the final traces, and its return value is
            // stored as the minimum-margin frequency.
            tmpIntegrateRes.OffsetResultsMinMarginFrequency = SemMarginCalcUtil.CalcMinMargin(regionTrace, tmpIntegrateRes);
            if (MeasType == RefType.SPKRef)
            {
                // With peak reference, the PSD result reports the minimum-margin level instead.
                tmpIntegrateRes.OffsetResultsPSD = tmpIntegrateRes.OffsetResultsMinMarginLevel;
            }

            Utilities.RegionTraceHolder regionTraceHolder = new Utilities.RegionTraceHolder(
                regionTrace.TraceStartFrequency,
                regionTrace.TraceStopFrequency,
                regionTrace.StartFrequency,
                regionTrace.StopFrequency,
                regionTrace.ResultTrace,
                regionTrace.CalcOffsetLimitAbsTrace,
                regionTrace.CalcOffsetLimitRelTrace,
                regionTrace.CalcOffsetLimitTraceForMinMargin);

            Utilities.RegionTraceHolder mergedTraceHolder = new Utilities.RegionTraceHolder(
                ScaledTraceStartFreq,
                ScaledTraceStopFreq,
                ScaledTraceStartFreq,
                ScaledTraceStopFreq,
                m_MergeSpectrumTrace,
                m_MergeLimitAbsTrace,
                m_MergeLimitRelTrace,
                m_MergeLimitCombinedTrace);

            Utilities.AddRegionTraceToMergedTrace(regionTraceHolder, mergedTraceHolder);
        }

        /// <summary>
        /// Publishes the cycle's results. Reference and offset slots are copied into the per-index
        /// arrays, with NaN for anything left at negative infinity, and reference slots always get
        /// a NaN margin. ResultCopyPair then copies Key's results into Value's slot, and MSR totals
        /// that stayed at 0 or below become NaN. Finally it either runs the zero-span acquisition
        /// or raises the completed event.
        /// </summary>
        private void FireCompletedEvent()
        {
            foreach (var item in m_resultReference)
            {
                var temp = item.Value;
                var key = item.Key;
                m_OffsetResultsMinMargin[key] = double.NaN;
                if (double.IsNegativeInfinity(temp.OffsetResultsMinMarginLevel))
                {
                    m_OffsetResultsMinMarginLevel[key] = double.NaN;
                    m_OffsetResultsMinMarginFrequency[key] = double.NaN;
                    m_OffsetResultsIntegLevel[key] = double.NaN;
                    m_OffsetResultsPSD[key] = double.NaN;
                }
                else
                {
                    m_OffsetResultsMinMarginLevel[key] = temp.OffsetResultsMinMarginLevel;
                    m_OffsetResultsMinMarginFrequency[key] = temp.OffsetResultsMinMarginFrequency;
                    m_OffsetResultsIntegLevel[key] = temp.OffsetResultsIntegLevel;
                    m_OffsetResultsPSD[key] = temp.OffsetResultsPSD;
                }
            }

            foreach (var item in m_resultOffset)
            {
                var temp = item.Value;
                var key = item.Key;
                // An offset whose margin is still negative infinity was never scored, so all five
                // of its values are published as NaN.
                if (!double.IsNegativeInfinity(temp.OffsetResultsMinMargin))
                {
                    m_OffsetResultsMinMargin[key] = temp.OffsetResultsMinMargin;
                    m_OffsetResultsMinMarginLevel[key] = temp.OffsetResultsMinMarginLevel;
                    m_OffsetResultsMinMarginFrequency[key] = temp.OffsetResultsMinMarginFrequency;
                    m_OffsetResultsIntegLevel[key] = temp.OffsetResultsIntegLevel;
                    m_OffsetResultsPSD[key] = temp.OffsetResultsPSD;
                }
                else
                {
                    m_OffsetResultsMinMargin[key] = double.NaN;
                    m_OffsetResultsMinMarginLevel[key] = double.NaN;
                    m_OffsetResultsMinMarginFrequency[key] = double.NaN;
                    m_OffsetResultsIntegLevel[key] = double.NaN;
                    m_OffsetResultsPSD[key] = double.NaN;
                }
            }

            // Pairs are applied in list order. A slot filled by one pair can therefore be copied
            // onward by a later pair, for example (2,3) followed by (3,5).
            if (ResultCopyPair != null && ResultCopyPair.Count > 0)
            {
                foreach (var pair in ResultCopyPair)
                {
                    m_OffsetResultsMinMargin[pair.Value] = m_OffsetResultsMinMargin[pair.Key];
                    m_OffsetResultsMinMarginLevel[pair.Value] = m_OffsetResultsMinMarginLevel[pair.Key];
                    m_OffsetResultsMinMarginFrequency[pair.Value] = m_OffsetResultsMinMarginFrequency[pair.Key];
                    m_OffsetResultsIntegLevel[pair.Value] = m_OffsetResultsIntegLevel[pair.Key];
                    m_OffsetResultsPSD[pair.Value] = m_OffsetResultsPSD[pair.Key];
                }
            }

            if (MsrTotalPowerLinear <= 0.0)
            {
                MsrTotalPowerLinear = double.NaN;
            }

            if (MsrTotalPsdBandwidth <= 0.0)
            {
                MsrTotalPsdBandwidth = double.NaN;
            }

            if (NeedZeroSpanTrace)
            {
                // it's better to set this at prev stage...
                if (ZeroSpanAcqHandler.LoMode != m_AcqHandler.LoMode)
                {
                    ZeroSpanAcqHandler.LoMode = m_AcqHandler.LoMode;
                    ZeroSpanAcqHandler.Setup();
                }

                ZeroSpanAcqHandler.Execute();
            }
            else
            {
                if (!m_Aborted)
                {
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Publishes the zero-span handler's raw data as the ZeroSpanTrace variable.
        /// </summary>
        protected override void DoZeroSpanTraceProcess()
        {
            m_Variables[NameStrings.ZeroSpanTrace].Value = ZeroSpanAcqHandler.ExData.InnerObject;
        }

        /// <summary>
        /// Rebuilds outputAarray as power integrated over MeasBW·RBW around evenly spaced
        /// frequencies from startFrequency to stopFrequency, using m_binPowerEngine on the full
        /// sweep. The point count matches the full sweep's density over the region,
        /// (length−1)/ratio + 1, with at least 2. Example: a 1001-point, 10 MHz sweep and a 2 MHz
        /// region give 201 points.
        /// </summary>
        private void MeasBwTraceCompensate(Agilent.Common.MemoryManager.ArraySegmentEx<float> outputAarray, double rbw, int measBw, double noiseBw, double startFrequency, double stopFrequency)
        {
            var length = m_binPowerEngine.TraceDataArraySegmentFloat.Length;
            var integrateBw = rbw * measBw;

            var ratio = (m_binPowerEngine.TraceStopFrequency - m_binPowerEngine.TraceStartFrequency) / (stopFrequency - startFrequency);
            
            // To avoid strange sideband spurious.
            var count = (int)((length - 1) / ratio) + 1;
            
            if (count < 2)
            {
                count = 2;
            }

            if (outputAarray.Length != count)
            {
                outputAarray.Resize(count);
            }

            m_binPowerEngine.IntegrationBW = integrateBw;
            m_binPowerEngine.PsdBW = integrateBw;
            m_binPowerEngine.ResolutionBW = rbw;
            m_binPowerEngine.NoiseBW = noiseBw;

            // The integration limits are the region widened by half the measurement bandwidth less
            // half an RBW on each side. Example: MeasBW 10 at 100 kHz widens each side by 450 kHz.
            double start = startFrequency - (integrateBw * 0.5) + (rbw * 0.5);
            double stop = stopFrequency + (integrateBw * 0.5) - (rbw * 0.5);

            var step = 0.0;
            if (count > 1)
            {
                step = (stopFrequency - startFrequency) / (count - 1);
            }

            for (var i = 0; i < count; i++)
            {
                m_binPowerEngine.CalculateBinPower(startFrequency + (step * i), start, stop);
                outputAarray[i] = (float)m_binPowerEngine.ChannelPower;
            }
        }

        /// <summary>
        /// Tolerance comparison delegated to SemMath, so edge checks do not depend on exact
        /// floating-point equality.
        /// </summary>
        private static bool AreEqual(double a, double b)
        {
            return SemMath.AreEqual(a, b);
        }

        #region Sem Cycle Update

        /// <summary>
        /// Folds one acquisition into the trace holder for its sweep. Without averaging, or with
        /// NonAverage, the data is copied. The first count seeds both buffers; later counts apply
        /// max hold, min hold, or a running mean, which is taken in linear power for RMS and in dB
        /// for Log. Noise corrections go on the raw data for max and min hold, and on the result
        /// otherwise.
        /// </summary>
        private void AverageTrace(int traceIndex, ArraySegmentEx<double> sweptData, int currentValidNumberOfPoints, int averageCount, int averageNumber, bool averageState, AverageTypeSelection averageTypeSel)
        {
            int pointLength = sweptData.Length;

            // Copy acquired data to result length working area
            SemTraceHolder trace;
            if (!m_traceHolderTable.ContainsKey(traceIndex))
            {
                trace = new SemTraceHolder(this.ArrayManagerObserver, MAX_SWEEP_POINTS);
                m_traceHolderTable.Add(traceIndex, trace);
            }
            
            trace = m_traceHolderTable[traceIndex];
            // The holder is resized only when its length differs from the sweep, so a new sweep
            // length drops into a buffer with the right size.
            if (trace.AcqTraceBuffer.Length != pointLength || trace.AcqTraceBuffer.Length != currentValidNumberOfPoints)
            {
                trace.AcqTraceBuffer.Resize(pointLength);
            }
            
            var isSweptIfCorrectSwMax = (averageTypeSel == AverageTypeSelection.MaxHold || averageTypeSel == AverageTypeSelection.MinHold);
            if (NoiseCorrections && isSweptIfCorrectSwMax)
            {
                NoiseCorrectionsHelper.Apply(sweptData);
            }

            // RMS or Log comes from the sweep's table entry, so reference and offset sweeps can
            // average differently.
            var isRms = m_SemSweepParameters[traceIndex].AverageType == AverageEnums.AverageType.Rms;
            if (!averageState || averageTypeSel == AverageTypeSelection.NonAverage)
            {
                sweptData.CopyTo(trace.AcqTraceBuffer, 0, 0, pointLength, false);
            }
            else
            {
                if (isRms)
                {
                    if (m_linAcquiredTrace.Length != pointLength)
                    {
                        m_linAcquiredTrace.Resize(pointLength);    
                    }

                    for (var j = 0; j < pointLength; j++)
                    {
                        if (!double.IsInfinity(sweptData[j]) && !double.IsNaN(sweptData[j]))
                        {
                            m_linAcquiredTrace[j] = (float)Math.Pow(10, sweptData[j] / 10.0);
                        }
                    }
                }

                if (trace.AveragedTrace.Length != pointLength)
                {
                    trace.AveragedTrace.Resize(pointLength);
                }

                // AverageCount is 1 on a sweep's first acquisition, so that acquisition seeds the
                // buffers and later ones combine with them.
                if (averageNumber > 1 && averageCount > 1)
                {
                    if (averageTypeSel == AverageTypeSelection.MaxHold)
                    {
                        for (int j = 0; j < pointLength; ++j)
                        {
                            if (sweptData[j] > trace.AcqTraceBuffer[j])
                            {
                                trace.AcqTraceBuffer[j] = (float)sweptData[j];
                            }
                        }
                    }
                    else if (averageTypeSel == AverageTypeSelection.MinHold)
                    {
                        for (int j = 0; j < pointLength; ++j)
                        {
                            if (sweptData[j] < trace.AcqTraceBuffer[j])
                            {
                                trace.AcqTraceBuffer[j] = (float)sweptData[j];
                            }
                        }
                    }
                    else
                    {
                        if (isRms)
                        {
                            for (int j = 0; j < pointLength; ++j)
                            {
                                // Example: a previous average of 1.0 at count 2 with a new value
                                // of 0.5 gives (1·1.0 + 0.5) / 2 = 0.75, or about -1.25 dB after
                                // the log.
                                var lin_prev = (averageCount - 1) * trace.AveragedTrace[j];
                                var lin_acq = m_linAcquiredTrace[j];
                                trace.AveragedTrace[j] = (lin_prev + lin_acq) / (float)averageCount;
                                trace.AcqTraceBuffer[j] = (float)(10.0 * Math.Log10((double)trace.AveragedTrace[j]));
                            }
                        }
                        else
                        {
                            for (int j = 0; j < pointLength; ++j)
                            {
                                var sweep_prev = (averageCount - 1) * trace.AveragedTrace[j];
                                trace.AveragedTrace[j] = (sweep_prev + (float)sweptData[j]) / (float)averageCount;
                            }

                            trace.AveragedTrace.CopyTo(trace.AcqTraceBuffer);
                        }
                    }
                }
                else
                {
                    sweptData.CopyTo(trace.AcqTraceBuffer, 0, 0, pointLength, false);
                    if (isRms)
                    {
                        m_linAcquiredTrace.CopyTo(trace.AveragedTrace, 0, 0, pointLength, false);
                    }
                    else
                    {
                        sweptData.CopyTo(trace.AveragedTrace, 0, 0, pointLength, false);
                    }
                }
            }

            #region support of Noise Correction Rulesets

            // The ImprovedSweptIFCorrection doesn't claim correction against
            // negative inf value when we take MinHold as an averge mode.
            // Here funtion "NoiseCorrectionReady" is called again when we
            // take MinHold to add such negative correction.
            if (NoiseCorrections && !isSweptIfCorrectSwMax)
            {
                NoiseCorrectionsHelper.Apply(trace.AcqTraceBuffer);  // DoKnobNoiseCorrection()
            }

            #endregion
        }

        /// <summary>
        /// When LOCanSweep is true, progress is consumed time over total time; for example, 0.5 s
        /// of 2 s gives 25%, and a total of 0 gives 0. Otherwise it is AverageCounter over
        /// AverageNumber; for example, 3 of 10 gives 30%.
        /// </summary>
        private void UpdateAveragePercentage()
        {
            var isAnalyzerPreSelectorOnly = (bool)PlatformDatabase["LOCanSweep"];
            if (isAnalyzerPreSelectorOnly)
            {
                if (m_totalSweepTime != 0)
                {
                    AveragePercentage = (m_consSweepTime / m_totalSweepTime * 100);
                }
                else
                {
                    AveragePercentage = 0;
                }
            }
            else
            {
                AveragePercentage = (AverageCounter / (double)AverageNumber) * 100;
            }
        }
        #endregion

        #region Sem Start Update

        /// <summary>
        /// Resets the merged traces to m_MergeTraceNumPoints points, with the spectrum at -200 and
        /// all limits at 500.
        /// </summary>
        private void InitMergeTraceValue()
        {
            m_MergeSpectrumTrace.Resize(m_MergeTraceNumPoints);
            m_MergeLimitAbsTrace.Resize(m_MergeTraceNumPoints);
            m_MergeLimitRelTrace.Resize(m_MergeTraceNumPoints);
            m_MergeLimitCombinedTrace.Resize(m_MergeTraceNumPoints);
            for (int n = 0; n < m_MergeTraceNumPoints; ++n)
            {
                m_MergeSpectrumTrace[n] = -200.0f;
                m_MergeLimitAbsTrace[n] = 500.0f;
                m_MergeLimitRelTrace[n] = 500.0f;
                m_MergeLimitCombinedTrace[n] = 500.0f;
            }
        }

        /// <summary>
        /// Marks every region trace as unused by setting its start and stop to NaN, which
        /// RecalcTrace skips. It also empties the carrier table, creating it on first use, and
        /// drops every reference and offset slot so the build recreates exactly the ones it needs.
        /// </summary>
        private void InitResults()
        {
            _resultRegionTraceCollection.SetStartStopNaN();
            if (ResultCarrierTable == null)
            {
                ResultCarrierTable = new Dictionary<int, ResultCarrier>();
            }
            else
            {
                ResultCarrierTable.Clear();
            }

            m_resultReference.Clear();
            m_resultOffset.Clear();
        }

        /// <summary>
        /// The sweep index doubles as the region trace index, so this sizes that region's trace to
        /// the sweep's point count.
        /// </summary>
        private void InitResultTrace(int semSweepParameterIndex)
        {
            int dataAmount = m_SemSweepParameters[semSweepParameterIndex].DataAmount;
            _resultRegionTraceCollection.ResultRegionTraces[semSweepParameterIndex].InitTraceArray(dataAmount);
        }

        /// <summary>
        /// Measured levels start at negative infinity, so any real value wins the running maximum.
        /// Power, Psd and PeakPower stay NaN until they are measured or configured.
        /// </summary>
        private void InitResultReference(int index, bool needResetEachCycle = false)
        {
            if (!m_resultReference.ContainsKey(index))
            {
                m_resultReference.Add(index, new SemResultReference());
            }

            var result = m_resultReference[index];
            result.OffsetResultsIntegLevel = double.NegativeInfinity;
            result.OffsetResultsMinMarginFrequency = double.NaN;
            result.OffsetResultsMinMarginLevel = double.NegativeInfinity;
            result.OffsetResultsPSD = double.NegativeInfinity;
            result.Power = double.NaN;
            result.Psd = double.NaN;
            result.PeakPower = double.NaN;
            result.NeedResetEachCycle = needResetEachCycle;
        }

        /// <summary>
        /// A margin left at negative infinity tells FireCompletedEvent that the offset was never
        /// scored.
        /// </summary>
        private void InitResultOffset(int index)
        {
            if (!m_resultOffset.ContainsKey(index))
            {
                m_resultOffset.Add(index, new SemResultOffset());
            }

            var result = m_resultOffset[index];
            result.OffsetResultsIntegLevel = double.NegativeInfinity;
            result.OffsetResultsMinMargin = double.NegativeInfinity;
            result.OffsetResultsMinMarginFrequency = double.NaN;
            result.OffsetResultsMinMarginLevel = double.NegativeInfinity;
            result.OffsetResultsPSD = double.NegativeInfinity;
        }

        /// <summary>
        /// Clears the MSR totals and the running maxima of slots marked for a per-cycle reset.
        /// Power, Psd and PeakPower keep their last values.
        /// </summary>
        private void InitMsrResults()
        {
            MsrTotalPowerLinear = 0;
            MsrTotalPsdBandwidth = 0;
            foreach (var item in m_resultReference)
            {
                var temp = item.Value;
                if (temp.NeedResetEachCycle)
                {
                    temp.OffsetResultsMinMarginFrequency = double.NaN;
                    temp.OffsetResultsMinMarginLevel = double.NegativeInfinity;
                    temp.OffsetResultsIntegLevel = double.NegativeInfinity;
                    temp.OffsetResultsPSD = double.NegativeInfinity;
                }
            }
        }

        /// <summary>
        /// Max hold and min hold override the sweep's own type. Average and NonAverage keep Log,
        /// and every other type becomes Rms; any other selection throws.
        /// </summary>
        private AverageEnums.AverageType ConvertToAverageType(AverageTypeSelection averageTypeSel, AverageEnums.AverageType averageType)
        {
            switch (averageTypeSel)
            {
                case AverageTypeSelection.MaxHold:
                    return AverageEnums.AverageType.Maximum;

                case AverageTypeSelection.MinHold:
                    return AverageEnums.AverageType.Minimum;

                case AverageTypeSelection.NonAverage:
                case AverageTypeSelection.Average:
                    if (averageType == AverageEnums.AverageType.Log)
                    {
                        return AverageEnums.AverageType.Log;
                    }

                    return AverageEnums.AverageType.Rms;

                default:
                    throw new ArgumentOutOfRangeException("averageTypeSel");
            }
        }

        /// <summary>
        /// Only Log and Rms map to the acquisition type; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Agilent.SA.GPSA.AverageType ConvertToGpsaAverageType(AverageEnums.AverageType averageType)
        {
            switch (averageType)
            {
                case AverageEnums.AverageType.Log:
                    return Agilent.SA.GPSA.AverageType.Log;
                case AverageEnums.AverageType.Rms:
                    return Agilent.SA.GPSA.AverageType.Rms;
                default: 
                    throw new ArgumentOutOfRangeException("averageType");
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the merged display from the stored region traces without new data. Regions with
        /// a NaN start were not measured this build and are skipped.
        /// </summary>
        public void RecalcTrace()
        {
            for (var n = 0; n < m_MergeTraceNumPoints; ++n)
            {
                m_MergeSpectrumTrace[n] = -200.0f;
                m_MergeLimitAbsTrace[n] = 500.0f;
                m_MergeLimitRelTrace[n] = 500.0f;
                m_MergeLimitCombinedTrace[n] = 500.0f;
            }

            for (var index = 0; index < _resultRegionTraceCollection.ResultRegionTraces.Length; index++)
            {
                var regionTrace = _resultRegionTraceCollection.ResultRegionTraces[index];
                if (double.IsNaN(regionTrace.StartFrequency))
                {
                    continue;
                }

                Utilities.RegionTraceHolder regionTraceHolder = new Utilities.RegionTraceHolder(
                    regionTrace.TraceStartFrequency,
                    regionTrace.TraceStopFrequency,
                    regionTrace.StartFrequency,
                    regionTrace.StopFrequency,
                    regionTrace.ResultTrace,
                    regionTrace.CalcOffsetLimitAbsTrace,
                    regionTrace.CalcOffsetLimitRelTrace,
                    regionTrace.CalcOffsetLimitTraceForMinMargin);

                Utilities.RegionTraceHolder mergedTraceHolder = new Utilities.RegionTraceHolder(
                    ScaledTraceStartFreq,
                    ScaledTraceStopFreq,
                    ScaledTraceStartFreq,
                    ScaledTraceStopFreq,
                    m_MergeSpectrumTrace,
                    m_MergeLimitAbsTrace,
                    m_MergeLimitRelTrace,
                    m_MergeLimitCombinedTrace);

                Utilities.AddRegionTraceToMergedTrace(regionTraceHolder, mergedTraceHolder);
            }
        }

        private void CreateOffsetLimitTrace(Agilent.Common.MemoryManager.ArraySegmentEx<float> outTrace, double refPower, double startLevel, double stopLevel)
        {
            CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel, 0, outTrace.Length - 1);
        }

        /// <summary>
        /// Fills startIndex to stopIndex with a straight line from refPower + startLevel to
        /// refPower + stopLevel. A one-point range gets the start level, and a NaN refPower fills
        /// the range with negative infinity. Example: refPower 10 with levels -30 to -50 over 5
        /// points gives -20, -25, -30, -35, -40.
        /// </summary>
        private void CreateOffsetLimitTrace(Agilent.Common.MemoryManager.ArraySegmentEx<float> outTrace, double refPower, double startLevel, double stopLevel, int startIndex, int stopIndex)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> CreateOffsetLimitTrace", "SEM");
            double step = 0.0;
            int length = (stopIndex - startIndex) + 1;
            double limit = 0.0;

            if (length > 1)
            {
                step = (refPower + stopLevel - (refPower + startLevel)) / (length - 1);
            }

            if (!double.IsNaN(refPower))
            {
                for (int index = 0; index < length; ++index)
                {
                    limit = refPower + startLevel + (step * index);
                    outTrace[index + startIndex] = (float)limit;
                }
            }
            else
            {
                for (int index = 0; index < length; ++index)
                {
                    outTrace[index + startIndex] = float.NegativeInfinity;
                }
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< CreateOffsetLimitTrace", "SEM");
        }

        /// <summary>
        /// Builds the relative limit for two 80 MHz segments according to the spacing between their
        /// centers. From 240 MHz apart the plain straight line is used. Closer spacings rebuild
        /// some offset positions as the sum, in linear power, of two masks at each point, converted
        /// back to dB. Points step by deltaFreq over a range derived from the spacing, and
        /// negative-side regions are written mirrored.
        /// </summary>
        private void CreateRelativeLimitTraceForWlan11AcTwo80M(Agilent.Common.MemoryManager.ArraySegmentEx<float> outTrace,
            double refPower, double startLevel, double stopLevel, int offsetIndex, bool isNeg)
        {
            /** the definitions of List:
             * [a/b]: a is level for negative side, b is for positive.
             * [MODE]: DFF means Sa with DFF fucction, Analog means Sa with RBW filter.
             * precondition: rbw=1 Mhz
             * ACLR1	[-20/-28][Analog]
             * ACLR2	[-28/-36][Analog]
             * OFF1	[-20/-28][DFF]
             * OFF2	[-28/-36][DFF]
             * OFF3	[-13/-21][Analog]
             */
             
            double diffCenterFreq = Math.Abs(CenterFrequencySegment1 - CenterFrequencySegment2);
            if(diffCenterFreq >= 240e6)
            {
                CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel);
            }
            else if (diffCenterFreq >= 200e6 && diffCenterFreq < 240e6)
            {
                #region case[200M,240M)
                // From 200 MHz up to but not including 240 MHz, only offset position 1 is rebuilt.
                // Example: a 220 MHz spacing over 1001 points gives deltaFreq (110 − 80) MHz /
                // 1000 = 30 kHz, and round(10 MHz / 30 kHz) = 333 summed points before the plain
                // slope.
                if (offsetIndex != 1)
                {
                    CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel);
                }
                else
                {
                    // power integration: start: value of 80M(which has two segments)
                    // stop: start before the next VHT model value(-80M*0.3-28)
                    int length = m_AcqTrace.Length;
                    int vhtNumLimit = 0;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = (diffCenterFreq / 2 - 80e6) / (length - 1);
                        vhtNumLimit = (int)(Math.Max(1,  Math.Round((120e6 - diffCenterFreq / 2) / deltaFreq)));
                    }

                    for (int n = 0; n < vhtNumLimit; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, (0.3 * ((n * deltaFreq) - diffCenterFreq /2) / 1e6 - 4.0)  / 10.0) + Math.Pow(10.0, (-0.3 * (n * deltaFreq + diffCenterFreq / 2) / 1e6 - 4.0) / 10.0));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }

                    for (int n = vhtNumLimit; n < length; ++n)
                    {
                        double val = refPower + 0.3 * ((n * deltaFreq) - diffCenterFreq / 2) / 1e6 - 4.0;
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                #endregion

            }
            else if (diffCenterFreq >= 161e6 && diffCenterFreq < 200e6)
            {
                #region case[161M,200M)
                // From 161 MHz up to but not including 200 MHz, positions 1 and 2 are rebuilt and
                // positions above 2 keep the straight line.
                if (offsetIndex > 2)
                {
                    //The first noncontiguous model is ok, no more segments involved
                    CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel);
                }
                else if (offsetIndex == 1)
                {
                    // calculation spot for 1st  segment: [OHz, 80M*2-(diffCenterFreq))], power integr.
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = (40e6 - (240e6 - diffCenterFreq) / 2) / (length - 1);
                    }

                    for (int n = 0; n < length - 1; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, (0.3 * ((n * deltaFreq) - diffCenterFreq / 2) / 1e6 - 4.0) / 10.0) + Math.Pow(10.0, (-0.3 * (n * deltaFreq + diffCenterFreq / 2) / 1e6 - 4.0) / 10.0));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                else if (offsetIndex == 2)
                {
                    // calculation spot for 2nd segment: [80M*2-diffCenterFreq, diffCenterFreq], power integr.
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    int vhtNumLimit = 0;
                    if (length > 1)
                    {
                        // Position 2 spans 39 MHz, and the summed part covers round((200 MHz −
                        // spacing) / deltaFreq) points before the straight slope.
                        deltaFreq = 39e6 / (length - 1);
                        vhtNumLimit =(int)Math.Max(1, Math.Round((200e6 - diffCenterFreq) / deltaFreq));
                    }
                    for (int n = 0; n < vhtNumLimit; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, 0.1 * (-0.3 * ((n * deltaFreq) + diffCenterFreq - 80e6) / 1e6 - 4.0)) + Math.Pow(10.0, 0.1 * (8 * (n * deltaFreq) / 1e6 / 39 - 28.0)));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }

                    for (int n = vhtNumLimit; n < length; ++n)
                    {
                        double val = refPower + 8 * (n * deltaFreq) / 1e6 / 39 - 28.0;
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                #endregion
            }
            else if (diffCenterFreq >= 160e6 && diffCenterFreq < 161e6)
            {
                #region case[160M,161M)
                // From 160 MHz up to but not including 161 MHz, position 2 uses the summed form
                // across all its points.
                if (offsetIndex > 2)
                {
                    //The first noncontiguous model is ok, no more segments involved
                    CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel);
                }
                else if (offsetIndex == 1)
                {
                    // calculation spot for 1st  segment: [OHz, 80M*2-(diffCenterFreq))], power integr.
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = (40e6 - (240e6 - diffCenterFreq) / 2) / (length - 1);
                    }

                    for (int n = 0; n < length - 1; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, (0.3 * ((n * deltaFreq) - diffCenterFreq / 2) / 1e6 - 4.0) / 10.0) + Math.Pow(10.0, (-0.3 * (n * deltaFreq + diffCenterFreq / 2) / 1e6 - 4.0) / 10.0));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                         }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                else if (offsetIndex == 2)
                {
                    // calculation spot for 2nd segment: [80M*2-diffCenterFreq, diffCenterFreq], power integr.
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = 39e6 / (length - 1);
                    }

                    for (int n = 0; n < length; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, 0.1 * (-0.3 * ((n * deltaFreq) + diffCenterFreq - 80e6) / 1e6 - 4.0)) + Math.Pow(10.0, 0.1 * (8 * (n * deltaFreq) / 1e6 / 39 - 28.0)));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                #endregion
            }
            else if (diffCenterFreq > 121e6 && diffCenterFreq < 160e6)
            {
                #region case: (121M,160M)
                // Between 121 and 160 MHz, positions 1 and 2 are rebuilt and positions above 2
                // keep the straight line.
                if (offsetIndex > 2)
                {
                    CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel);
                }
                else if (offsetIndex == 1)
                {
                    // calculation spot: [-OHz,80M*2-(diffCenterFreq)], power integr.
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = (80e6 - 0.5 * diffCenterFreq) / (length - 1);
                    }

                    for (int n = 0; n < length; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, 0.1 * (8 * ((n * deltaFreq) - 0.5 * diffCenterFreq + 80e6) / 1e6 / 39 - 28.0)) + Math.Pow(10.0, 0.1 * (8 * (-(n * deltaFreq) - 0.5 * diffCenterFreq + 80e6) / 1e6 / 39 - 28.0)));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                else if (offsetIndex == 2)
                {
                    // calculation spot: [80HzM*2-diffCenterFreq,diffCenterFreq-120MHz], mixed integration&analog filter
                    // mask for 2nd segment
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = (diffCenterFreq - 121e6) / (length - 1);
                    }

                    for (int n = 0; n < length; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, 0.1 * (8 * ((n * deltaFreq) + 160e6 - diffCenterFreq) / 1e6 / 39 - 28.0)) + Math.Pow(10.0, 0.1 * (-0.3 * ((n * deltaFreq) + 80e6) / 1e6 - 4.0)));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                #endregion
            }
            else if (diffCenterFreq > 82e6 && diffCenterFreq <= 121e6)
            {
                #region case: (82M,121M]
                // Above 82 MHz and up to 121 MHz, only position 2 is rebuilt, as a sum of two
                // sloped masks.
                if (offsetIndex > 2)
                {
                    CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel);
                }
                else if (offsetIndex == 2)
                {
                    // calculation spot: [80HzM*2-diffCenterFreq,diffCenterFreq-120MHz], mixed integration&analog filter
                    // mask for 2nd segment
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = (0.5 * diffCenterFreq - 41e6) / (length - 1);
                    }

                    for (int n = 0; n < length; ++n)
                    {
                        double val = refPower + 10.0 * Math.Log10(Math.Pow(10.0, 0.1 * (8 * ((n * deltaFreq) - 0.5 * diffCenterFreq + 80e6) / 1e6 / 39 - 28.0)) + Math.Pow(10.0, 0.1 * (8 * (-(n * deltaFreq) - 0.5 * diffCenterFreq +80e6) / 1e6 / 39 - 28.0)));
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                #endregion
            }
            else if (diffCenterFreq <= 82e6)
            {
                #region case: (-OHz, 82M]
                // At 82 MHz or less, only position 3 is rebuilt, and positions above 3 keep the
                // straight line.
                if (offsetIndex > 3)
                {
                    CreateOffsetLimitTrace(outTrace, refPower, startLevel, stopLevel);
                }
                else if (offsetIndex == 3)
                {
                    // calculation spot: [0Hz~0.5*(ctrfreq2-ctrfreq1)], analog filter
                    // mask for 3nd segment
                    int length = m_AcqTrace.Length;
                    double deltaFreq = 0.0;
                    if (length > 1)
                    {
                        deltaFreq = (0.5 * diffCenterFreq - 39e6) / (length - 1);
                    }
                    for (int n = 0; n < length; ++n)
                    {
                        double val = refPower + 10.0 * ((n * deltaFreq) - diffCenterFreq / 2) / 1e6 + 390.0;
                        if (!isNeg)
                        {
                            outTrace[n] = (float)val;
                        }
                        else
                        {
                            outTrace[length - 1 - n] = (float)val;
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// AND takes the higher of the absolute and relative limits at each point, and OR the
        /// lower; ABSolute or RELative copy one trace. Example: abs -30 with rel -35 gives -30
        /// under AND and -35 under OR. Traces of different lengths reduce the output to one point.
        /// </summary>
        private void CreateOffsetLimitForCalcMinMargin(Agilent.Common.MemoryManager.ArraySegmentEx<float> outTrace, Agilent.Common.MemoryManager.ArraySegmentEx<float> absLimitTrace, Agilent.Common.MemoryManager.ArraySegmentEx<float> relLimitTrace, FailMask failMask)
        {
            if (failMask == FailMask.AND || failMask == FailMask.OR)
            {
                int length = absLimitTrace.Length;
                if (absLimitTrace.Length != relLimitTrace.Length)
                {
                    length = 1;
                }

                if (outTrace.Length != length)
                {
                    outTrace.Resize(length);
                }

                ArraySegmentEx<float> first;
                ArraySegmentEx<float> second;
                if (failMask == FailMask.AND)
                {
                    first = absLimitTrace;
                    second = relLimitTrace;
                }
                else
                {
                    first = relLimitTrace;
                    second = absLimitTrace;
                }

                for (int i = 0; i < length; i++)
                {
                    if (absLimitTrace[i] >= relLimitTrace[i])
                    {
                        outTrace[i] = first[i];
                    }
                    else
                    {
                        outTrace[i] = second[i];
                    }
                }
            }
            else if (failMask == FailMask.ABSolute)
            {
                absLimitTrace.CopyTo(outTrace);
            }
            else if (failMask == FailMask.RELative)
            {
                relLimitTrace.CopyTo(outTrace);
            }
        }

        /// <summary>
        /// For each cumulative offset, builds its absolute and relative limits over the bins it
        /// covers, interpolated to its first and last bin inside the trace. These are combined by
        /// its fail mask, raised by 10·log10(RbwRatio) unless the reference is PSD, and the lowest
        /// is kept across offsets. Wherever one applies, it is added to the existing limit in
        /// linear power; for example, -30 plus -30 gives about -27.
        /// </summary>
        private void CreateCumulativeLimit(Agilent.Common.MemoryManager.ArraySegmentEx<float> inOutLimit, List<CumulativeOffset> cumulativeOffsets, double traceStartFreq, double traceStopFreq, float psdOffset, bool isMeasTypePSD)
        {
            double spacePerTraceDataPoint = 0;
            if (inOutLimit.Length > 1)
            {
                spacePerTraceDataPoint = (traceStopFreq - traceStartFreq) / (inOutLimit.Length - 1);
            }

            if (m_CumulateLimitAbsTrace.Length != inOutLimit.Length)
            {
                m_CumulateLimitAbsTrace.Resize(inOutLimit.Length);
                m_CumulateLimitRelTrace.Resize(inOutLimit.Length);
                m_CumulateLimitCombinedTempTrace.Resize(inOutLimit.Length);
                m_CumulateLimitCombinedTrace.Resize(inOutLimit.Length);
            }

            for (int i = 0; i < m_CumulateLimitCombinedTrace.Length; i++)
            {
                m_CumulateLimitCombinedTrace[i] = float.NegativeInfinity;                
            }

            foreach (var item in cumulativeOffsets)
            {
                int index1 = 0;
                int index2 = inOutLimit.Length - 1;
                double limitAbsStart = item.LimitAbsStart;
                double limitAbsStop = item.LimitAbsStop;
                double limitRelStart = item.LimitRelStart;
                double limitRelStop = item.LimitRelStop;

                // An offset starting before the trace has its start limit interpolated at the
                // trace start. One starting inside the trace begins at the first bin at or after
                // its start, with the limit taken there.
                if (item.StartFrequency < traceStartFreq)
                {
                    limitAbsStart = ((traceStartFreq - item.StartFrequency) / (item.StopFrequency - item.StartFrequency) * (item.LimitAbsStop - item.LimitAbsStart)) + item.LimitAbsStart;
                    limitRelStart = ((traceStartFreq - item.StartFrequency) / (item.StopFrequency - item.StartFrequency) * (item.LimitRelStop - item.LimitRelStart)) + item.LimitRelStart;
                }
                else if (item.StartFrequency > traceStartFreq && spacePerTraceDataPoint > 0)
                {
                    index1 = (int)Math.Ceiling((item.StartFrequency - traceStartFreq) / spacePerTraceDataPoint);
                    double modifiedTrStartInFreq = traceStartFreq + (index1 * spacePerTraceDataPoint);
                    limitAbsStart = ((modifiedTrStartInFreq - item.StartFrequency) / (item.StopFrequency - item.StartFrequency) * (item.LimitAbsStop - item.LimitAbsStart)) + item.LimitAbsStart;
                    limitRelStart = ((modifiedTrStartInFreq - item.StartFrequency) / (item.StopFrequency - item.StartFrequency) * (item.LimitRelStop - item.LimitRelStart)) + item.LimitRelStart;
                }

                // The stop side mirrors the start: the limit is interpolated back from the
                // offset's stop to the trace stop, or to the last bin at or before the offset
                // stop.
                if (item.StopFrequency > traceStopFreq)
                {
                    limitAbsStop = ((item.StopFrequency - traceStopFreq) / (item.StopFrequency - item.StartFrequency) * (item.LimitAbsStart - item.LimitAbsStop)) + item.LimitAbsStop;
                    limitRelStop = ((item.StopFrequency - traceStopFreq) / (item.StopFrequency - item.StartFrequency) * (item.LimitRelStart - item.LimitRelStop)) + item.LimitRelStop;
                }
                else if (item.StopFrequency < traceStopFreq && spacePerTraceDataPoint > 0)
                {
                    index2 = (int)Math.Floor((item.StopFrequency - traceStartFreq) / spacePerTraceDataPoint);
                    double modifiedTrStopInFreq = traceStartFreq + (index2 * spacePerTraceDataPoint);
                    limitAbsStop = ((item.StopFrequency - modifiedTrStopInFreq) / (item.StopFrequency - item.StartFrequency) * (item.LimitAbsStart - item.LimitAbsStop)) + item.LimitAbsStop;
                    limitRelStop = ((item.StopFrequency - modifiedTrStopInFreq) / (item.StopFrequency - item.StartFrequency) * (item.LimitRelStart - item.LimitRelStop)) + item.LimitRelStop;
                }

                // Both per-offset buffers start at negative infinity, so bins outside this
                // offset's range never contribute.
                for (int i = 0; i < m_CumulateLimitAbsTrace.Length; i++)
                {
                    m_CumulateLimitAbsTrace[i] = float.NegativeInfinity;
                }

                m_CumulateLimitAbsTrace.CopyTo(m_CumulateLimitRelTrace);
                if (item.FMask != FailMask.RELative)
                {
                    CreateOffsetLimitTrace(m_CumulateLimitAbsTrace, 0, limitAbsStart, limitAbsStop, index1, index2);
                    if (isMeasTypePSD)
                    {
                        for (int i = index1; i <= index2; i++)
                        {
                            m_CumulateLimitAbsTrace[i] += psdOffset;
                        }
                    }
                }

                if (item.FMask != FailMask.ABSolute)
                {
                    // Relative cumulative limits sit on the reference of the other offset's own
                    // carrier, chosen by MeasType, just like the region's own relative limit.
                    double refPower = 0;
                    switch (this.MeasType)
                    {
                        case RefType.PSDRef:
                            refPower = this.m_resultReference[item.ResultReferenceIndex].Psd;
                            break;

                        case RefType.SPKRef:
                            refPower = this.m_resultReference[item.ResultReferenceIndex].PeakPower;
                            break;

                        default:
                            refPower = this.m_resultReference[item.ResultReferenceIndex].Power;
                            break;
                    }

                    CreateOffsetLimitTrace(m_CumulateLimitRelTrace, refPower, limitRelStart, limitRelStop, index1, index2);
                }

                CreateOffsetLimitForCalcMinMargin(m_CumulateLimitCombinedTempTrace, m_CumulateLimitAbsTrace, m_CumulateLimitRelTrace, item.FMask);

                // For minor adjustment limits of offset inner masks are increased depends on RBW
                double tempRbwRatio = item.RbwRatio;
                if (this.MeasType == RefType.PSDRef)
                {
                    tempRbwRatio = 1; // do not use Rbw ratio
                }

                float tmpPsdOffsetCorrectionRatio = System.Convert.ToSingle(10 * Math.Log10(tempRbwRatio));
                // At each bin the lowest raised cumulative limit is kept, ignoring bins no offset
                // covers.
                for (int i = 0; i < m_CumulateLimitCombinedTrace.Length; i++)
                {
                    // add offset in dB scale
                    if (!float.IsNegativeInfinity(m_CumulateLimitCombinedTempTrace[i]))
                    {
                        // fix of SEM MAC issue of cumulative limit line. (CR-3859, O0003REL49979, BF#159 )
                        if (float.IsNegativeInfinity(m_CumulateLimitCombinedTrace[i]) || m_CumulateLimitCombinedTrace[i] > m_CumulateLimitCombinedTempTrace[i] + tmpPsdOffsetCorrectionRatio)
                        {
                            m_CumulateLimitCombinedTrace[i] = m_CumulateLimitCombinedTempTrace[i] + tmpPsdOffsetCorrectionRatio;
                        }
                    }
                }
            }  // End of foreach

            // Combine the Cumulative limit to limitAbsTrace
            for (int i = 0; i < inOutLimit.Length; i++)
            {
                if (!float.IsNegativeInfinity(m_CumulateLimitCombinedTrace[i]))
                {
                    // limit converted to linear scale
                    double inOutLimitLinear = Math.Pow(10.0, inOutLimit[i] * 0.1);

                    // limit converted to linear scale
                    double tmpCApprecLinear = Math.Pow(10.0, m_CumulateLimitCombinedTrace[i] * 0.1);

                    // add limits in linear scale
                    double tmpSumLinear = (10 * Math.Log10(inOutLimitLinear + tmpCApprecLinear));

                    // convert to dB scale and store
                    inOutLimit[i] = (float)tmpSumLinear;
                }
            }
        }

        #region IPhysics eventhandler

        /// <summary>
        /// Forwards the new-data notification as Newdata unless the measurement has been aborted.
        /// </summary>
        protected override void OnNewDataReady(object sender, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> OnNewdataAcquisited", "SEM");

            if (!m_Aborted)
            {
                EventHelper.SafeInvokeEvent(Newdata, this, args);
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< OnNewdataAcquisited", "SEM");
        }

        /// <summary>
        /// Runs after each acquisition. It counts the average, processes the data for the current
        /// sweep, advances the sweep index once that sweep's averages are done, and gathers status
        /// bits. It then stops on an out-of-range status, repeats the sweep, moves on, or signals
        /// completion. Example: two sweeps with averaging 3 acquire sweep 0 three times, then sweep
        /// 1 three times, then FireCompletedEvent runs.
        /// </summary>
        protected override void OnAcqDone(object source, System.EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> OnAcqDataReady exiting", "SEM");
            AverageCounter++;

            if (!m_Aborted)
            {

                CopyAcquiredData(m_offsetCounter);
            }

            // averaging must be done on the same offset index, so move upward offset index before using it
            if ((AverageCounter == AverageNumber) || (!this.AverageState))
            {
                m_offsetCounter++;
            }

            // Only keys not yet stored are added, so the first value seen during the cycle is
            // kept.
            foreach (object key in m_AcqHandler.StatusBits.Keys)
            {
                if (!this.m_StatusBitsStoredHashTable.ContainsKey(key))
                {
                    this.m_StatusBitsStoredHashTable.Add(key, m_AcqHandler.StatusBits[key]);
                }
            }

            StatusBits = m_StatusBitsStoredHashTable;

            // Report the IllegalSpan fail status bit found. therefore, there's no more data to collect, send complete event signal.
            if (m_StatusBitsStoredHashTable.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
            {
                // On an out-of-range frequency status the completed event is raised directly, so
                // FireCompletedEvent does not run and the published result arrays keep their
                // earlier values.
                this.SafeInvokeCompletedEvent(this, null);
                return;
            }

            if ((AverageCounter < AverageNumber) && AverageState)
            {
                // Fire Event for No-Averaging aqcuistion
                if (!m_Aborted)
                {
                    m_Thread.SignalEvent(NameStrings.FireSubAcquisition);
                }
            }
            else
            {
                // The counter returns to 0 before the next sweep, and OnAcqDone's increment makes
                // it 1 for that sweep's first acquisition.
                AverageCounter = 0;

                if ((!m_Aborted) && (m_offsetCounter < m_numOfTotalOffset))
                {
                    m_Thread.SignalEvent(NameStrings.FireOffsetAcquisition);
                }
                else if (!m_Aborted)
                {
                    // Fire Sem MAC Completed Event
                    m_Thread.SignalEvent(NameStrings.FireCompletedEvent);
                }
            }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< OnAcqDataReady exiting", "SEM");
        }

        #endregion IPhysics eventhandler

        /// <summary>
        /// The measurement settings below forward to the SemVariables wrapper over the variable
        /// table.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool IfGainAuto
        {
            get
            {
                return this.SemVariables.IfGainAuto;
            }

            set
            {
                 this.SemVariables.IfGainAuto = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool IfHighGain
        {
            get
            {
                return this.SemVariables.IfHighGain;
            }

            set
            {
                this.SemVariables.IfHighGain = value;
            }
        }
        /// <summary>
        /// Acquisitions per sweep while averaging. OnAcqDone moves to the next sweep when
        /// AverageCounter reaches this number.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public int AverageNumber
        {
            get
            {
                return this.SemVariables.AverageNumber;
            }

            set
            {
                this.SemVariables.AverageNumber = value;
            }
        }

        /// <summary>
        /// Progress percentage written by UpdateAveragePercentage each time a sweep is scored.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double AveragePercentage
        {
            get
            {
                return this.SemVariables.AveragePercentage;
            }

            set
            {
                this.SemVariables.AveragePercentage = value;
            }
        }

        /// <summary>
        /// Chooses between no averaging, averaging, max hold and min hold in AverageTrace,
        /// OnAcqDone and UpdateReferenceResult.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public AverageTypeSelection AverageTypeSelect
        {
            get
            {
                return this.SemVariables.AverageTypeSelect;
            }

            set
            {
                this.SemVariables.AverageTypeSelect = value;
            }
        }

        /// <summary>
        /// Detector for reference sweeps, copied in by the reference overload of
        /// SetSemSweepParameters.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public DetectorMode ChannelDetector
        {
            get
            {
                return this.SemVariables.ChannelDetector;
            }

            set
            {
                this.SemVariables.ChannelDetector = value;
            }
        }

        /// <summary>
        /// Detector for every offset sweep, and part of the match required when merging offsets in
        /// BuildCombinedSweepSub.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public DetectorMode OffsetDetector
        {
            get
            {
                return this.SemVariables.OffsetDetector;
            }

            set
            {
                this.SemVariables.OffsetDetector = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public Agilent.SA.GPSA.AverageType VbwAvgType
        {
            get
            {
                return this.SemVariables.VbwAvgType;
            }

            set
            {
                this.SemVariables.VbwAvgType = value;
            }
        }

        /// <summary>
        /// Copied unchanged into every sweep's table entry, whether reference or offset.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool VbwAvgTypeAuto
        {
            get
            {
                return this.SemVariables.VbwAvgTypeAuto;
            }

            set
            {
                this.SemVariables.VbwAvgTypeAuto = value;
            }
        }

        /// <summary>
        /// Chooses which reference quantity relative limits use, and turns on the PSD shift for
        /// PSDRef.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public RefType MeasType
        {
            get
            {
                return this.SemVariables.MeasType;
            }

            set
            {
                this.SemVariables.MeasType = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public MiscEnums.OnOff PassFail
        {
            get
            {
                return this.SemVariables.PassFail;
            }

            set
            {
                this.SemVariables.PassFail = value;
            }
        }

        /// <summary>
        /// Filter alpha for reference regions built from a whole carrier; carrier-parameter regions
        /// use their own FilterAlpha.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double RrcFilterAlpha
        {
            get
            {
                return this.SemVariables.RrcFilterAlpha;
            }

            set
            {
                this.SemVariables.RrcFilterAlpha = value;
            }
        }

        /// <summary>
        /// Can be switched on by GetReferenceRegion during the build when any carrier region asks
        /// for RRC.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool RrcFilterState
        {
            get
            {
                return this.SemVariables.RrcFilterState;
            }

            set
            {
                this.SemVariables.RrcFilterState = value;
            }
        }

        /// <summary>
        /// TPRef compares total integrated power, PSDRef compares power spectral density and shifts
        /// traces to per-Hz levels, and SPKRef compares the peak level.
        /// </summary>
        public enum RefType
        {
            TPRef,
            PSDRef,
            SPKRef
        }

        /// <summary>
        /// Selects which limit an offset is scored against. AND combines the two by the higher
        /// level at each point, and OR by the lower.
        /// </summary>
        public enum FailMask
        {
            [ScpiName("ABSolute"), GuiName("Absolute")]
            ABSolute,

            [ScpiName("RELative"), GuiName("Relative")]
            RELative,

            [ScpiName("AND"), GuiName("Abs AND Rel")]
            AND,

            [ScpiName("OR"), GuiName("Abs OR Rel")]
            OR
        }

        public enum Display
        {
            ABSPeakFreq,

            RELPeakFreq,

            IntegPower
        }

        /// <summary>
        /// Side on which an offset is placed; the sweep build itself reads the IsNeg flag of
        /// OffsetParameter.
        /// </summary>
        public enum OffsetSide
        {
            [ScpiName("NEGative"), GuiName("Negative")]
            Neg,

            [ScpiName("BOTH"), GuiName("Both")]
            Both,

            [ScpiName("POSitive"), GuiName("Positive")]
            Pos
        }

        /// <summary>
        /// Reference types handled by AddReferenceSweepParameters. MaxPower keeps the strongest
        /// carrier, Index goes through the default branch, Manual uses configured levels, and
        /// TotalPower integrates the whole band.
        /// </summary>
        public enum PowerReferenceTypeEnum
        {
            MaxPower,
            Index,
            Manual,
            TotalPower
        }
        /// <summary>
        /// Flattop is timed as 0.37 of its RBW and adds the band-rejection term to its sweep time;
        /// it is programmed as "Flattop", and Gaussian as "Gaussian".
        /// </summary>
        public enum FilterType
        {
            Gaussian,

            Flattop
        }

        /// <summary>
        /// NonAverage copies every acquisition, Average keeps a running mean, and MaxHold or
        /// MinHold keep the extreme at each point.
        /// </summary>
        public enum AverageTypeSelection
        {
            NonAverage,
            Average,
            MaxHold,
            MinHold
        }

        public enum PosNeg
        {
            Pos,
            Neg,
        }

        /// <summary>
        /// STD selects the standard tables for the IsTdscdmaMode user-device case in
        /// UpdateOffsetResult.
        /// </summary>
        public enum LimitState
        {
            [ScpiName("STD"), GuiName("Standard")]
            STD,

            [ScpiName("MAN"), GuiName("Manual")]
            MAN
        }

        /// <summary>
        /// Manual matches neither table branch in UpdateOffsetResult, so the region's own limits
        /// are used.
        /// </summary>
        public enum enumLimitTypeForDVBTH
        {
            [GuiName("Manual"), ScpiName("MANual")]
            Manual,
            [GuiName("Non-Critical"), ScpiName("NONCritical")]
            NonCritical,
            [GuiName("Critical"), ScpiName("CRITical")] 
            Critical
        }

        /// <summary>
        /// Offset entries read in order by both sweep builds. It must be set before Setup.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public List<OffsetParameter> OffsetParametersTable
        {
            get
            {
                return this.SemVariables.OffsetParametersTable;
            }

            set
            {
                this.SemVariables.OffsetParametersTable = value;
            }
        }

        /// <summary>
        /// Property-based offset description that carries its own couple states. The sweep builds
        /// in this class read the OffsetParameter struct instead.
        /// </summary>
        public struct OffsetParameters
        {
            private bool m_State;
            private double m_StartFreq;
            private double m_StopFreq;
            private double m_NegFreqDelta;
            private double m_SweepTime;
            private bool m_SweepTimeState;
            private double m_ResBw;
            private bool m_ResBwState;
            private Sem.FilterType m_RbwFilterType;
            private double m_VideoBw;
            private bool m_VideoBwState;
            private int m_MeasBw;
            private double m_RelAtten;
            private double m_LimitAbsStart;
            private double m_LimitAbsStop;

            private bool m_LimitAbsStopCoupleState;
            private double m_LimitRelStart;
            private double m_LimitRelStop;
            private bool m_LimitRelStopCoupleState;
            private Sem.FailMask m_FailMask;
            private Sem.OffsetSide m_OffsetSide;
            private double m_Span;
            private int m_CalcTraceLength;
            private double m_StartFreqMultiRbw;
            private double m_StopFreqMultiRbw;
            private double m_SpanForMultiRbw;
            private double m_NoiseBwRatio;

            public bool State
            {
                get
                {
                    return m_State;
                }

                set
                {
                    m_State = value;
                }
            }

            public double StartFreq
            {
                get
                {
                    return m_StartFreq;
                }

                set
                {
                    m_StartFreq = value;
                }
            }

            public double StopFreq
            {
                get
                {
                    return m_StopFreq;
                }

                set
                {
                    m_StopFreq = value;
                }
            }

            public double NegFreqDelta
            {
                get
                {
                    return m_NegFreqDelta;
                }

                set
                {
                    m_NegFreqDelta = value;
                }
            }

            public double SweepTime
            {
                get
                {
                    return m_SweepTime;
                }

                set
                {
                    m_SweepTime = value;
                }
            }

            public bool SweepTimeState
            {
                get
                {
                    return m_SweepTimeState;
                }

                set
                {
                    m_SweepTimeState = value;
                }
            }

            public double ResBw
            {
                get
                {
                    return m_ResBw;
                }

                set
                {
                    m_ResBw = value;
                }
            }

            public bool ResBwState
            {
                get
                {
                    return m_ResBwState;
                }

                set
                {
                    m_ResBwState = value;
                }
            }

            public Sem.FilterType RbwFilterType
            {
                get
                {
                    return m_RbwFilterType;
                }

                set
                {
                    m_RbwFilterType = value;
                }
            }

            public double VideoBw
            {
                get
                {
                    return m_VideoBw;
                }

                set
                {
                    m_VideoBw = value;
                }
            }

            public bool VideoBwState
            {
                get
                {
                    return m_VideoBwState;
                }

                set
                {
                    m_VideoBwState = value;
                }
            }

            public int MeasBw
            {
                get
                {
                    return m_MeasBw;
                }

                set
                {
                    m_MeasBw = value;
                }
            }

            public double RelAtten
            {
                get
                {
                    return m_RelAtten;
                }

                set
                {
                    m_RelAtten = value;
                }
            }

            public double LimitAbsStart
            {
                get
                {
                    return m_LimitAbsStart;
                }

                set
                {
                    m_LimitAbsStart = value;
                }
            }

            public double LimitAbsStop
            {
                get
                {
                    return m_LimitAbsStop;
                }

                set
                {
                    m_LimitAbsStop = value;
                }
            }

            public bool LimitAbsStopCoupleState
            {
                get
                {
                    return m_LimitAbsStopCoupleState;
                }

                set
                {
                    m_LimitAbsStopCoupleState = value;
                }
            }

            public double LimitRelStart
            {
                get
                {
                    return m_LimitRelStart;
                }

                set
                {
                    m_LimitRelStart = value;
                }
            }

            public double LimitRelStop
            {
                get
                {
                    return m_LimitRelStop;
                }

                set
                {
                    m_LimitRelStop = value;
                }
            }

            public bool LimitRelStopCoupleState
            {
                get
                {
                    return m_LimitRelStopCoupleState;
                }

                set
                {
                    m_LimitRelStopCoupleState = value;
                }
            }

            public Sem.FailMask FailMask
            {
                get
                {
                    return m_FailMask;
                }

                set
                {
                    m_FailMask = value;
                }
            }

            public Sem.OffsetSide OffsetSide
            {
                get
                {
                    return m_OffsetSide;
                }

                set
                {
                    m_OffsetSide = value;
                }
            }

            public double Span
            {
                get
                {
                    return m_Span;
                }

                set
                {
                    m_Span = value;
                }
            }

            public int CalcTraceLength
            {
                get
                {
                    return m_CalcTraceLength;
                }

                set
                {
                    m_CalcTraceLength = value;
                }
            }

            public double StartFreqMultiRbw
            {
                get
                {
                    return m_StartFreqMultiRbw;
                }

                set
                {
                    m_StartFreqMultiRbw = value;
                }
            }

            public double StopFreqMultiRbw
            {
                get
                {
                    return m_StopFreqMultiRbw;
                }

                set
                {
                    m_StopFreqMultiRbw = value;
                }
            }

            public double SpanForMultiRbw
            {
                get
                {
                    return m_SpanForMultiRbw;
                }

                set
                {
                    m_SpanForMultiRbw = value;
                }
            }

            public double NoiseBwRatio
            {
                get
                {
                    return m_NoiseBwRatio;
                }

                set
                {
                    m_NoiseBwRatio = value;
                }
            }
        }

        /// <summary>
        /// One entry of the offset table, in absolute Hz. StartFreq and StopFreq give the spec
        /// range that limits refer to, and the MultiRbw pair gives the wider range swept when
        /// MeasBW is greater than 1. IsInner marks offsets that are cut at GapCenterFrequency.
        /// ResultOffsetIndex picks the result slot, and RefCarrierIndex picks the reference slot
        /// and, in the combined build, the carrier.
        /// </summary>
        public struct OffsetParameter
        {
            public double StartFreq;
            public double StopFreq;
            public double SweepTime;
            public bool SweepTimeState;
            public double ResBW;
            public FilterType RbwFilterType;
            public AcquisitionTech AcqTech;
            public double VideoBW;
            public int MeasBW;
            public double RelAtten;
            public int CalcTraceLength;
            public PhysicsEnums.LOMode LoMode;
            public AverageEnums.AverageType AverageType;

            public double LimitAbsStart;
            public double LimitAbsStop;
            public double LimitRelStart;
            public double LimitRelStop;
            public FailMask FailMask;

            public double StartFreqMultiRbw;
            public double StopFreqMultiRbw;
            public double NoiseBWRatio;
            public int ResultOffsetIndex;
            public int RefCarrierIndex;
            public bool IsInner;
            public bool IsNeg;
        }

        /// <summary>
        /// One reference carrier. PwrRef, PsdRef and PeakRef are used only as manual levels.
        /// CarrierParameters lists the carriers inside this sweep for the MaxPower, TotalPower and
        /// default cases.
        /// </summary>
        public struct RefCarrier
        {
            public double CenterFrequency;
            public double IntegBW;
            public double Span;
            public double SweepTime;
            public bool SweepTimeState;
            public double ResBW;
            public double VideoBW;
            public double PwrRef;
            public double PsdRef;
            public double PeakRef;
            public FilterType FilterType;
            public AcquisitionTech AcqTech;
            public double NoiseBWRatio;
            public int CalcRefTraceLength;
            public PhysicsEnums.LOMode LoMode;
            public AverageEnums.AverageType AverageType;
            public PowerReferenceTypeEnum PowerReferenceType;
            public List<CarrierParameter> CarrierParameters;

            /// <summary>
            /// CarrierTableIndex picks the ResultCarrierTable entry, with a negative value for
            /// none. ResultReferenceIndex picks the reference slot, with a negative value for none
            /// and UNUSED_MANUAL_REFERENCE_INDEX to copy the manual levels.
            /// </summary>
            public struct CarrierParameter
            {
                public double CenterFrequency;
                public double Span;
                public double IntegBW;
                public bool FilterState;
                public double FilterAlpha;
                public int CarrierTableIndex;
                public int ResultReferenceIndex;
            }
        }

        /// <summary>
        /// Per-carrier result stored in ResultCarrierTable: integrated power, PSD and peak level.
        /// </summary>
        public struct ResultCarrier
        {
            public double Power;
            public double Psd;
            public double PeakPower;
        }

        /// <summary>
        /// More than one carrier makes the conventional build run even when combined sweep is on.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public List<RefCarrier> RefCarriers
        {
            get
            {
                return this.SemVariables.RefCarriers;
            }

            set
            {
                this.SemVariables.RefCarriers = value;
            }
        }

        /// <summary>
        /// Frequency where inner offsets are cut. Positive inner offsets keep the part below it,
        /// and negative ones the part above.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double GapCenterFrequency
        {
            get
            {
                return this.SemVariables.GapCenterFrequency;
            }

            set
            {
                this.SemVariables.GapCenterFrequency = value;
            }
        }

        //// Params for Cumulative limit.
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool CumulateMaskEnable
        {
            get
            {
                return this.SemVariables.CumulateMaskEnable;
            }

            set
            {
                this.SemVariables.CumulateMaskEnable = value;
            }
        }

        /// <summary>
        /// Upper stop for the cumulative range of positive inner offsets.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double CumulateMaskOffFreqLower
        {
            get
            {
                return this.SemVariables.CumulateMaskOffFreqLower;
            }

            set
            {
                this.SemVariables.CumulateMaskOffFreqLower = value;
            }
        }

        /// <summary>
        /// Lower start for the cumulative range of negative inner offsets.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double CumulateMaskOffFreqUpper
        {
            get
            {
                return this.SemVariables.CumulateMaskOffFreqUpper;
            }

            set
            {
                this.SemVariables.CumulateMaskOffFreqUpper = value;
            }
        }

        /// <summary>
        /// Pairs applied in FireCompletedEvent, copying the results of slot Key into slot Value.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public List<KeyValuePair<int, int>> ResultCopyPair
        {
            get
            {
                return this.SemVariables.ResultCopyPair;
            }

            set
            {
                this.SemVariables.ResultCopyPair = value;
            }
        }

        /// <summary>
        /// Merged limit and spectrum traces, read back from the variable table.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> TraceLimitRelative
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.TraceLimitRelative].Value;
            }

            set
            {
                m_Variables[NameStrings.TraceLimitRelative].Value = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> TraceLimitAbsolute
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.TraceLimitAbsolute].Value;
            }

            set
            {
                m_Variables[NameStrings.TraceLimitAbsolute].Value = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> TraceLimitCombined
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.TraceLimitCombined].Value;
            }

            set
            {
                m_Variables[NameStrings.TraceLimitCombined].Value = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> TraceOffsetAll
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.TraceOffsetAll].Value;
            }

            set
            {
                m_Variables[NameStrings.TraceOffsetAll].Value = value;
            }
        }

        /// <summary>
        /// Per-region traces and frequency bounds indexed by ResultRegionTraceIndex.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Results")]
        public SemResultRegionTraceCollection ResultRegionTraceCollection
        {
            get
            {
                return _resultRegionTraceCollection;
            }
        }

        /// <summary>
        /// Per-index result arrays published in FireCompletedEvent, with NaN for indices that were
        /// not measured.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Results")]
        public double[] OffsetMinMargin
        {
            get
            {
                return this.SemVariables.OffsetMinMargin;
            }

            set
            {
                this.SemVariables.OffsetMinMargin = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Results")]
        public double[] OffsetMinMarginLevel
        {
            get
            {
                return this.SemVariables.OffsetMinMarginLevel;
            }

            set
            {
                this.SemVariables.OffsetMinMarginLevel = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Results")]
        public double[] OffsetMinMarginFrequency
        {
            get
            {
                return this.SemVariables.OffsetMinMarginFrequency;
            }

            set
            {
                this.SemVariables.OffsetMinMarginFrequency = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Results")]
        public double[] OffsetIntegLevel
        {
            get
            {
                return this.SemVariables.OffsetIntegLevel;
            }

            set
            {
                this.SemVariables.OffsetIntegLevel = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Results")]
        public double[] OffsetPSD
        {
            get
            {
                return this.SemVariables.OffsetPSD;
            }

            set
            {
                this.SemVariables.OffsetPSD = value;
            }
        }

        /// <summary>
        /// Status bits gathered over the cycle, keeping the first value seen for each key.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Results")]
        public Hashtable StatusBits
        {
            get
            {
                return this.SemVariables.StatusBits;
            }

            set
            {
                this.SemVariables.StatusBits = value;
            }
        }

        /// <summary>
        /// When true, CopyAcquiredData sets the points inside SuppressRegions to negative infinity
        /// before averaging.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Results")]
        public bool SuppressRegionsState
        {
            get
            {
                return this.SemVariables.SuppressRegionsState;
            }

            set
            {
                this.SemVariables.SuppressRegionsState = value;
            }
        }

        /// <summary>
        /// Each array holds the start in element 0 and the stop in element 1, in absolute Hz.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Results")]
        public List<double[]> SuppressRegions
        {
            get
            {
                return this.SemVariables.SuppressRegions;
            }

            set
            {
                this.SemVariables.SuppressRegions = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double MergedTraceStartFreq
        {
            get
            {
                return this.SemVariables.MergedTraceStartFreq;
            }

            set
            {
                this.SemVariables.MergedTraceStartFreq = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double MergedTraceStopFreq
        {
            get
            {
                return this.SemVariables.MergedTraceStopFreq;
            }

            set
            {
                this.SemVariables.MergedTraceStopFreq = value;
            }
        }

        /// <summary>
        /// Frequency range of the merged 2001-point display that every region is merged into.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double ScaledTraceStartFreq
        {
            get
            {
                return this.SemVariables.ScaledTraceStartFreq;
            }

            set
            {
                this.SemVariables.ScaledTraceStartFreq = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double ScaledTraceStopFreq
        {
            get
            {
                return this.SemVariables.ScaledTraceStopFreq;
            }

            set
            {
                this.SemVariables.ScaledTraceStopFreq = value;
            }
        }

        /// <summary>
        /// Gate delay passed to the swept sweep-time rule.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public double CompensatedGateDelay
        {
            get
            {
                return this.SemVariables.CompensatedGateDelay;
            }

            set
            {
                this.SemVariables.CompensatedGateDelay = value;
            }
        }

        /// <summary>
        /// Latest sync-trace and zero-span data, published by DoSyncTraceProcess and
        /// DoZeroSpanTraceProcess.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<double> SyncTrace
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.SyncTrace].Value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<double> ZeroSpanTrace
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<double>)m_Variables[NameStrings.ZeroSpanTrace].Value;
            }
        }

        /// <summary>
        /// Asks for the combined build, which runs only with exactly one reference carrier.
        /// </summary>
        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool UseCombinedSweep
        {
            get
            {
                return SemVariables.UseCombinedSweep;
            }

            set
            {
                SemVariables.UseCombinedSweep = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool IfDithering
        {
            get
            {
                return (bool)m_Variables["IfDithering"].Value;
            }

            set
            {
                m_Variables["IfDithering"].Value = value;
            }
        }

        [CategoryAttribute("Spectrum Emission Mask Parameters")]
        public bool ImageProtection
        {
            get
            {
                return (bool)m_Variables["ImageProtection"].Value;
            }

            set
            {
                m_Variables["ImageProtection"].Value = value;
            }
        }
        /// <summary>
        /// Mode flags and inputs set by the caller. UpdateReferenceResult and UpdateOffsetResult
        /// read them to pick standard limits and the time-domain reference.
        /// </summary>
        public bool IsTdscdmaMode { get; set; }
        public LimitState TdscdmaLimitState { get; set; }
        public RadioDevice TdscdmaRadioDevice { get; set; }
        public bool SlotActiveState { get; set; }
        public double ChanPwrRefTimeDomain { get; set; }
        public bool IsIqMeasPerformed { get; set; }
        /// <summary>
        /// With WlanRadioStd set to 11ac or 11ad, the wideband path, the two-segment reference and
        /// the segment-1 centering are used.
        /// </summary>
        [DefaultValue(false)]
        public bool IsWlanMode { get; set; }
        /// <summary>
        /// With 11ac, switches relative limits to the two-segment builder in UpdateOffsetResult.
        /// </summary>
        public bool WlanAutoLimit { get; set; }

        public WLANRadioStandard WlanRadioStd
        {
            get;
            set;
        }

        /// <summary>
        /// Per-segment channel power and PSD from the WLAN 11ac/11ad reference. The larger of each
        /// pair becomes the reference.
        /// </summary>
        public double ChanPowerSegment1 { get; set; }

        public double ChanPsdSegment1 { get; set; }

        public double ChanPowerSegment2 { get; set; }

        public double ChanPsdSegment2 { get; set; }

        /// <summary>
        /// Segment centers used for the WLAN reference bands, and their spacing for the 11ac
        /// limits.
        /// </summary>
        public double CenterFrequencySegment1 { get; set; }

        public double CenterFrequencySegment2 { get; set; }

        /// <summary>
        /// Turns on the standard limit tables in UpdateOffsetResult, which are chosen by
        /// IsDVBTHModeB7M or IsDVBTHModeB8M and by LimitTypeForDVBTH.
        /// </summary>
        [CategoryAttribute("DVB-T/H Parameters")]
        public bool IsDVBTHMode
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsDVBTHMode].Value;
            }

            set
            {
                m_Variables[NameStrings.IsDVBTHMode].Value = value;
            }
        }

        [CategoryAttribute("DVB-T/H Parameters")]
        public bool IsDVBTHModeB7M
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsDVBTHModeB7M].Value;
            }

            set
            {
                m_Variables[NameStrings.IsDVBTHModeB7M].Value = value;
            }
        }

        [CategoryAttribute("DVB-T/H Parameters")]
        public bool IsDVBTHModeB8M
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsDVBTHModeB8M].Value;
            }

            set
            {
                m_Variables[NameStrings.IsDVBTHModeB8M].Value = value;
            }
        }

        [CategoryAttribute("DVB-T/H Parameters")]
        public enumLimitTypeForDVBTH LimitTypeForDVBTH
        {
            get
            {
                return (enumLimitTypeForDVBTH)m_Variables[NameStrings.LimitTypeForDVBTH].Value;
            }

            set
            {
                m_Variables[NameStrings.LimitTypeForDVBTH].Value = value;
            }
        }
        /// <summary>
        /// Turns on the standard relative-limit tables chosen by IsJEITA, IsTSB with IsOneSeg or
        /// IsThreeSeg, and IsTmm.
        /// </summary>
        [CategoryAttribute("ISDB-T Parameters")]
        public bool IsISDBTMode
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsISDBTMode].Value;
            }

            set
            {
                m_Variables[NameStrings.IsISDBTMode].Value = value;
            }
        }

        [CategoryAttribute("ISDB-T mode Parameters")]
        public bool IsJEITA
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsJEITA].Value;
            }

            set
            {
                m_Variables[NameStrings.IsJEITA].Value = value;
            }
        }

        [CategoryAttribute("ISDB-T mode Parameters")]
        public bool IsTSB
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsTSB].Value;
            }

            set
            {
                m_Variables[NameStrings.IsTSB].Value = value;
            }
        }

        [CategoryAttribute("ISDB-T mode Parameters")]
        public bool IsOneSeg
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsOneSeg].Value;
            }

            set
            {
                m_Variables[NameStrings.IsOneSeg].Value = value;
            }
        }

        [CategoryAttribute("ISDB-T mode Parameters")]
        public bool IsThreeSeg
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsThreeSeg].Value;
            }

            set
            {
                m_Variables[NameStrings.IsThreeSeg].Value = value;
            }
        }

        [CategoryAttribute("ISDB-T mode Parameters")]
        public bool IsTmm
        {
            get
            {
                return (bool)m_Variables[NameStrings.IsTmm].Value;
            }

            set
            {
                m_Variables[NameStrings.IsTmm].Value = value;
            }
        }

        /// <summary>
        /// Linear sum, 10^(level/10), of the integrated power of the carrier regions, or of the
        /// single reference. It becomes NaN when it stays at 0.
        /// </summary>
        [CategoryAttribute("MSR Mode Results")]
        public double MsrTotalPowerLinear
        {
            get
            {
                return (double)m_Variables[NameStrings.MsrTotalPowerLinear].Value;
            }

            set
            {
                m_Variables[NameStrings.MsrTotalPowerLinear].Value = value;
            }
        }

        /// <summary>
        /// Sum of the integration bandwidths behind MsrTotalPowerLinear, or NaN when it stays at 0.
        /// </summary>
        [CategoryAttribute("MSR Mode Results")]
        public double MsrTotalPsdBandwidth
        {
            get
            {
                return (double)m_Variables[NameStrings.MsrTotalPsdBandwidth].Value;
            }

            set
            {
                m_Variables[NameStrings.MsrTotalPsdBandwidth].Value = value;
            }
        }

        /// <summary>
        /// Per-carrier results keyed by CarrierTableIndex. InitResults clears the table at every
        /// build.
        /// </summary>
        [CategoryAttribute("MSR Mode Results")]
        public Dictionary<int, ResultCarrier> ResultCarrierTable
        {
            get
            {
                return (Dictionary<int, ResultCarrier>)m_Variables[NameStrings.ResultCarrierTable].Value;
            }

            set
            {
                m_Variables[NameStrings.ResultCarrierTable].Value = value;
            }
        }

        /// <summary>
        /// Wrapper over the variable table, set at the end of ConstructVariables.
        /// </summary>
        public ISemVariables SemVariables { get; set; }
    }
}
