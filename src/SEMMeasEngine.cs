/*
 * Computes a spectrum emission mask result from per-RBW swept spectrum traces, one reference
 * channel plus up to two regions (below and above the carrier) for each enabled offset.
 * DoMeasSpecificCalculations drives each pass: BuildConventionalSweep turns the channel and offset
 * settings into m_SemSweepParameters, UpdateResults cuts each region out of the trace for its RBW
 * and fills a result holder, and PopulateResultVariables copies the holders into the public result
 * arrays. The reference region is processed first because it may write ChanPwrRef, ChanPsdRef and
 * ChanPeakRef, which the offset regions then use as the base for their relative limit lines.
 * Scratch traces and holders are allocated once and reused across passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Agilent.Common.MemoryManager;
using Agilent.SA.GPSA;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Utils;


using Keysight.SA.Data;

using Sem = Agilent.SA.MAC.Sem;
using TraceDetector = Agilent.SA.MAC.PhysicsEnums.DetectorMode;

using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Spectrum emission mask measurement engine.
    /// </summary>
    internal class SEMMeasEngine : VariableRBWSpectralMeasEngineBase
    {
        #region Constant fields
       
        /// <summary>
        /// Absolute tolerance for IsEqual and for the floor/ceiling index rounding, so
        /// floating-point noise on an exact grid position does not move an index by one.
        /// </summary>
        private const double EPSILON = 1e-9;

        /// <summary>
        /// Twelve offsets with both sides enabled give result indices 2 to 25 (2 + 2*11 and 3 +
        /// 2*11), which fit the 26 slots of TRACE_ARRAY_NUM.
        /// </summary>
        public const int MAX_OFFSET_NUM = 12;

        /// <summary>
        /// Size of the holder table, the sweep parameter array and every per-offset result array.
        /// Slot 0 is the reference and slots 2 and up hold offsets.
        /// </summary>
        private static readonly int TRACE_ARRAY_NUM = 26;

       #endregion

        #region Private fields

        /// <summary>
        /// Runs a peak search on the reference trace; UpdateResults reads PeakIndex and
        /// PeakResPower from it.
        /// </summary>
        private SemEngine m_semEngine;
        /// <summary>
        /// Computes the bin powers that MeasBwTraceCompensate writes into the trace of a multi-RBW
        /// offset region.
        /// </summary>
        private IChannelPowerEngine m_binPowerEngine;
        /// <summary>
        /// Shared by every region in UpdateResults; each region sets all its inputs again before
        /// calling Setup and Execute.
        /// </summary>
        private ChannelPowerEngine m_ChannelPowerEngine;

        /// <summary>
        /// Sweep parameters: [0] for the reference measurement,
        /// then one entry per enabled offset side.
        /// </summary>
        private SemSweepParameters[] m_SemSweepParameters;

        /// <summary>
        /// Created on first use in DoMeasSpecificCalculations, and only while RrcFilterState is
        /// true. Only the reference region uses it.
        /// </summary>
        private FreqDomainFilterEngine m_RrcFilterEngine;

        /// <summary>
        /// Number of filled m_SemSweepParameters entries, including the reference at index 0, so
        /// offsets occupy 1 to m_numOfTotalOffset - 1.
        /// </summary>
        private int m_numOfTotalOffset;

        #region Internal fields
        
        internal Agilent.SA.Types.RadioDevice RadioDeviceType { get; set; }
        /// <summary>
        /// Indexed by EachRegionSetting.ResultOffsetIndex, not by sweep index: 0 is the reference,
        /// 2 + 2i is the negative side of offset i and 3 + 2i its positive side.
        /// </summary>
        private SemRegionResultHolder[] m_regionResultHolderTable =
            new SemRegionResultHolder[TRACE_ARRAY_NUM];

        /// <summary>
        /// Carrier frequency in Hz. Every offset region is placed relative to it, below for the
        /// negative side and above for the positive side.
        /// </summary>
        internal double CenterFrequency { get; set; }
        /// <summary>
        /// Narrowest trace span that GetOffsetRegion allows for an offset region; narrower regions
        /// are widened to this value.
        /// </summary>
        internal double MinSpan { get; set; }
        /// <summary>
        /// When it differs from the reference trace length, UpdateResults reallocates the reference
        /// limit traces to the actual length.
        /// </summary>
        internal int CalcRefTraceLength { get; set; }
        internal double ChanIntegBw { get; set; }
        internal double ChanSpan { get; set; }
        internal double ChanResBw { get; set; }
        internal Sem.FilterType ChanFilterType { get; set; }
        internal double ChanNoiseBwRatio { get; set; }
        /// <summary>
        /// When true, UpdateResults overwrites ChanPwrRef, ChanPsdRef and ChanPeakRef with the
        /// measured reference values. Otherwise those values are left as set and used unchanged as
        /// the relative base.
        /// </summary>
        internal bool ChanPwrRefState { get; set; }
        internal double ChanPwrRef { get; set; }
        internal double ChanPsdRef { get; set; }
        internal double ChanPeakRef { get; set; }
        /// <summary>
        /// Every entry is read by ConfigureRbw and BuildConventionalSweep; only entries whose State
        /// is true produce sweeps and regions.
        /// </summary>
        internal Sem.OffsetParameters[] OffsetParametersTable { get; set; }
        internal bool RrcFilterState { get; set; }
        internal double RrcFilterAlpha { get; set; }
        /// <summary>
        /// Chooses which reference value (total power, PSD or peak) relative limits are built on,
        /// and whether trace levels are converted to per-Hz density.
        /// </summary>
        internal Sem.RefType MeasType { get; set; }

        public bool IsTdscdmaMode { get; set; }
        public Sem.LimitState TdscdmaLimitState { get; set; }
        public Agilent.SA.Types.RadioDevice TdscdmaRadioDevice { get; set; }
        public bool SlotActiveState { get; set; }
        /// <summary>
        /// Replaces the measured reference channel power only when IsTdscdmaMode, IsIqMeasPerformed
        /// and SlotActiveState are all true.
        /// </summary>
        public double ChanPwrRefTimeDomain { get; set; }
        public bool IsIqMeasPerformed { get; set; }
        /// <summary>
        /// Scratch trace holding the current region's slice of the swept trace; UpdateResults
        /// rebuilds it for every region and may rescale or replace its points.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_AcqTrace;
        // For WLAN SEM Specgram Cache
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_wlanSemTraceRbw100k;
        /// <summary>
        /// Filled by PopulateResultVariables in WLAN mode with a 3001-point copy of the 100 kHz RBW
        /// result trace; null until the first such pass.
        /// </summary>
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> WlanSemTraceRbw100K
        {
            get { return m_wlanSemTraceRbw100k; }
            set { m_wlanSemTraceRbw100k = value; }
        }

        private bool m_isWlan;
        public bool IsWlanMode
        {
            get { return m_isWlan; }
            set { m_isWlan = value; }
        }
        private bool m_IsMsr;
        #endregion

        #region Public fields
        // Result 
        internal double TotalRefPwr { get; set; }
        /// <summary>
        /// Frequency of the reference peak found by m_semEngine, taken from holder 0.
        /// </summary>
        internal double PeakFreqRef { get; set; }
        internal double PSDRefLevel { get; set; }
        internal double PeakFreqRefLevel { get; set; }
        /// <summary>
        /// Each of these arrays is indexed by ResultOffsetIndex (2 + 2i negative, 3 + 2i positive);
        /// slots without an enabled offset keep their earlier or NaN values.
        /// </summary>
        internal double[] OffsetRelIntPwr { get; set; }
        internal double[] OffsetAbsIntPwr { get; set; }
        internal double[] OffsetRelPeakPwr { get; set; }
        internal double[] OffsetAbsPeakPwr { get; set; }
        internal double[] OffsetPeakFreq { get; set; }
        internal double[] OffsetLimitDelta { get; set; }

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        private SEMMeasEngine(string name, Hashtable platformConfig)
            : base(name, platformConfig)
        {
            // The reference region uses the time-domain channel power only in TD-SCDMA mode, so it
            // starts off.
            IsTdscdmaMode = false;

            m_semEngine = new SemEngine(true);

            m_AcqTrace = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
           
            // Every holder gets three empty segments up front so UpdateResults can resize them in
            // place without null checks.
            for (int i = 0; i < TRACE_ARRAY_NUM; i++)
            {
                m_regionResultHolderTable[i] = new SemRegionResultHolder(
                    null,
                    new Agilent.Common.MemoryManager.ArraySegmentEx<float>(),
                    new Agilent.Common.MemoryManager.ArraySegmentEx<float>(),
                    new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            }

            m_binPowerEngine = new ChannelPowerEngine();
            m_ChannelPowerEngine = new ChannelPowerEngine();

            // Entries are reused across passes; CreateOrClearRegionSetting creates or empties
            // their region lists.
            m_SemSweepParameters = new SemSweepParameters[TRACE_ARRAY_NUM];

            // Sized to TRACE_ARRAY_NUM so they can be indexed directly by ResultOffsetIndex.
            OffsetRelIntPwr = new double[TRACE_ARRAY_NUM];
            OffsetAbsIntPwr = new double[TRACE_ARRAY_NUM];
            OffsetRelPeakPwr = new double[TRACE_ARRAY_NUM];
            OffsetAbsPeakPwr = new double[TRACE_ARRAY_NUM];
            OffsetPeakFreq = new double[TRACE_ARRAY_NUM];
            OffsetLimitDelta = new double[TRACE_ARRAY_NUM];
        }

        #endregion

        #region Create Instance
        /// <summary>
        /// Single shared instance; both fields are static, so every caller gets the same engine and
        /// its cached traces.
        /// </summary>
        private static SEMMeasEngine m_semMeasEngineInstance = null;
        private static object m_SemMeasEngineObject = new object(); 

        /// <summary>
        /// Returns the existing engine when there is one. The name and platformConfig of later
        /// calls are then ignored and only the first call's arguments take effect. The lock keeps
        /// two threads from each building an engine.
        /// </summary>
        public static SEMMeasEngine CreateInstance(string name, Hashtable platformConfig)
        {
            lock (m_SemMeasEngineObject)
            {
                if (m_semMeasEngineInstance == null)
                {
                    m_semMeasEngineInstance = new SEMMeasEngine(name, platformConfig);
                }
                return m_semMeasEngineInstance;
            }
        }
        #endregion

        #region Implement Abstract methods

        /// <summary>
        /// Fixed order: build sweeps and regions, make sure the RRC filter exists, process sweep 0
        /// (the reference) before the offsets, then publish. The filter must exist before
        /// UpdateResults because the reference region reads IsRrcFilter from the same
        /// RrcFilterState. Offsets must come after the reference because they read the
        /// ChanPwrRef/ChanPsdRef/ChanPeakRef values it may update.
        /// </summary>
        protected override void DoMeasSpecificCalculations(
            MeasurementDescriptorBase measDescriptor)
        {
            this.CheckAndBuildCombinedSweep();

            if (this.RrcFilterState && (null == m_RrcFilterEngine))
            {
                m_RrcFilterEngine = new FreqDomainFilterEngine(33011);
                m_RrcFilterEngine.AddParentArrayManagerObserver(ArrayManagerObserver);
            }

            // m_numOfTotalOffset counts the reference too, so i = 0 processes the reference sweep.
            for (int i = 0; i < m_numOfTotalOffset; i++)
            {
                UpdateResults(i);
            }

            PopulateResultVariables();
        }

        /// <summary>
        /// Registers one result trace per RBW: first the reference RBW, then the RBW of each
        /// enabled offset. UpdateResults later fetches them through GetResultTrace by RBW, so
        /// regions with the same RBW read the same swept trace.
        /// </summary>
        protected override void ConfigureRbw()
        {
            // ref
            AddResultTrace(ChanResBw);

            // offset
            foreach (var offsetParam in OffsetParametersTable)
            {
                if (offsetParam.State)
                {
                    AddResultTrace(offsetParam.ResBw);
                }
            }

            return;
        }

        #endregion

        #region 
        /// <summary>
        /// Rebuilds the whole sweep and region layout on every measurement pass, so changes to the
        /// offset table take effect on the next pass.
        /// </summary>
        private void CheckAndBuildCombinedSweep()
        {
            BuildConventionalSweep();
            return;
        }

        /// <summary>
        /// Fills m_SemSweepParameters[0] with the reference sweep, then appends one entry per
        /// enabled offset side and gives each entry exactly one EachRegionSetting. An offset whose
        /// side is neither Pos nor Neg passes both checks below and yields two entries, negative
        /// first. The sweep window (Span, or SpanForMultiRbw when MeasBw &gt; 1) can be wider than
        /// the measured range StartFreq..StopFreq; the region describes the range.
        /// </summary>
        private void BuildConventionalSweep()
        {
            // Convert parameters
            
            double refLevel = double.NaN;
            double vbw = double.NaN;
            double mechAtten = double.NaN;

            DetectorMode detMode_ref
                = Agilent.SA.MAC.PhysicsEnums.DetectorMode.Average;
            DetectorMode detMode_offset
                = Agilent.SA.MAC.PhysicsEnums.DetectorMode.Average;

            AverageType vbwAvgType = default(AverageType);

            bool vbwAvgTypeAuto = true;
            double minPosOffsetFreq = 0.0;
            
            // Make SendSemRegSweepParam ============================================
            // for ref.
            SetSemSweepParameters
                (ref m_SemSweepParameters[0], CenterFrequency, 
                ChanSpan,/* SweepTime*/0.0, CalcRefTraceLength, 
                ChanResBw, ChanFilterType, 
                detMode_ref, vbw, vbwAvgType, 
                vbwAvgTypeAuto, refLevel - mechAtten, minPosOffsetFreq);
            CreateOrClearRegionSetting(0);
            EachRegionSetting refRegion = GetReferenceRegion();
            m_SemSweepParameters[0].RegionSetting.Add(refRegion);

            // for offset
            m_numOfTotalOffset = 1; // Skip RefTrace
            for (int i = 0; i < OffsetParametersTable.Length; i++)
            {
                if (OffsetParametersTable[i].State)
                {
                    // True for the negative side and for an offset covering both sides.
                    if (OffsetParametersTable[i].OffsetSide != Sem.OffsetSide.Pos)
                    {
                        // Negative Offset Setting
                        if(OffsetParametersTable[i].MeasBw > 1)
                        {
                            // For a multi-RBW offset the sweep window ends at CenterFrequency -
                            // StopFreqMultiRbw and extends SpanForMultiRbw upward from there.
                            double stopFreq = CenterFrequency - OffsetParametersTable[i].StopFreqMultiRbw;
                            SetSemSweepParameters
                                 (ref m_SemSweepParameters[m_numOfTotalOffset],
                                  stopFreq + 
                                 (OffsetParametersTable[i].SpanForMultiRbw / 2.0), 
                                 OffsetParametersTable[i].SpanForMultiRbw,
                                 OffsetParametersTable[i].SweepTime,
                                 OffsetParametersTable[i].CalcTraceLength,
                                 OffsetParametersTable[i].ResBw,
                                 OffsetParametersTable[i].RbwFilterType,
                                 detMode_offset,
                                 OffsetParametersTable[i].VideoBw,
                                 vbwAvgType,
                                 vbwAvgTypeAuto,
                                 refLevel - OffsetParametersTable[i].RelAtten,
                                 minPosOffsetFreq
                                 );
                        }
                        else
                        {
                            // Single-RBW negative sweep starts at CenterFrequency - StopFreq and
                            // extends Span upward, so it begins at the outer edge of the offset.
                            SetSemSweepParameters
                                 (ref m_SemSweepParameters[m_numOfTotalOffset],
                                  (CenterFrequency - OffsetParametersTable[i].StopFreq + (OffsetParametersTable[i].Span / 2.0)),
                                 OffsetParametersTable[i].Span,
                                 OffsetParametersTable[i].SweepTime, 
                                 OffsetParametersTable[i].CalcTraceLength, 
                                 OffsetParametersTable[i].ResBw,
                                 OffsetParametersTable[i].RbwFilterType,
                                 detMode_offset,
                                 OffsetParametersTable[i].VideoBw,
                                 vbwAvgType,
                                 vbwAvgTypeAuto,
                                 refLevel - OffsetParametersTable[i].RelAtten,
                                 minPosOffsetFreq
                                );
                        }

                        CreateOrClearRegionSetting(m_numOfTotalOffset);

                        // Width of the measured range. For example StartFreq 2.5 MHz and StopFreq
                        // 7.5 MHz give 5 MHz.
                        double rangeWidth = OffsetParametersTable[i].StopFreq
                            - OffsetParametersTable[i].StartFreq;

                        // Region centre is the midpoint of [CenterFrequency - StopFreq,
                        // CenterFrequency - StartFreq]; with a 1 GHz carrier and the 2.5/7.5 MHz
                        // example that is 995 MHz, 5 MHz wide. The Stop limits are passed as the
                        // region's start limits because on this side the lower frequency is the
                        // far edge of the offset. The limit line, built from low to high
                        // frequency, therefore runs from the far edge to the near edge, mirroring
                        // the positive side.
                        m_SemSweepParameters[m_numOfTotalOffset].RegionSetting.Add(
                            GetOffsetRegion
                            (2 + (i * 2), // 2:From First Offset
                            CenterFrequency - OffsetParametersTable[i].StartFreq
                            - rangeWidth / 2.0,
                              rangeWidth,
                              m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency
                              - (m_SemSweepParameters[m_numOfTotalOffset].Span / 2.0),
                              m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency
                              + (m_SemSweepParameters[m_numOfTotalOffset].Span / 2.0),
                            
                            CenterFrequency - OffsetParametersTable[i].StartFreq
                                - rangeWidth / 2.0,
                            rangeWidth,
                            OffsetParametersTable[i].ResBw,
                            OffsetParametersTable[i].NoiseBwRatio,

                            OffsetParametersTable[i].LimitAbsStop,
                            OffsetParametersTable[i].LimitAbsStart,
                            OffsetParametersTable[i].LimitRelStop,
                            OffsetParametersTable[i].LimitRelStart,

                            OffsetParametersTable[i].FailMask,
                            true,
                            OffsetParametersTable[i].MeasBw
                            )); // "true" means NEG side.

                        // Advanced only after the entry is filled, so a both-sided offset uses two
                        // consecutive sweep slots.
                        m_numOfTotalOffset++;
                    }

                    // True for the positive side and for an offset covering both sides.
                    if (OffsetParametersTable[i].OffsetSide != Sem.OffsetSide.Neg)
                    {
                        // Positive Offset Setting
                        if (OffsetParametersTable[i].MeasBw > 1)
                        {
                            // Multi-RBW positive sweep starts at CenterFrequency +
                            // StartFreqMultiRbw and extends SpanForMultiRbw upward.
                            double startFreq = CenterFrequency + OffsetParametersTable[i].StartFreqMultiRbw;
                            SetSemSweepParameters
                                 (ref m_SemSweepParameters[m_numOfTotalOffset],
                                 startFreq + 
                                 (OffsetParametersTable[i].SpanForMultiRbw / 2.0), 
                                 OffsetParametersTable[i].SpanForMultiRbw,
                                 OffsetParametersTable[i].SweepTime,
                                 OffsetParametersTable[i].CalcTraceLength,
                                 OffsetParametersTable[i].ResBw,
                                 OffsetParametersTable[i].RbwFilterType,
                                 detMode_offset,
                                 OffsetParametersTable[i].VideoBw,
                                 vbwAvgType,
                                 vbwAvgTypeAuto,
                                 refLevel - OffsetParametersTable[i].RelAtten,
                                 minPosOffsetFreq
                                 );
                        }
                        else
                        {
                            // Single-RBW positive sweep starts at CenterFrequency + StartFreq, the
                            // near edge of the offset, and extends Span upward.
                            SetSemSweepParameters
                                 (ref m_SemSweepParameters[m_numOfTotalOffset],
                                  (CenterFrequency + OffsetParametersTable[i].StartFreq + (OffsetParametersTable[i].Span / 2.0)),
                                 OffsetParametersTable[i].Span,
                                 OffsetParametersTable[i].SweepTime,
                                 OffsetParametersTable[i].CalcTraceLength,
                                 OffsetParametersTable[i].ResBw,
                                 OffsetParametersTable[i].RbwFilterType,
                                 detMode_offset,
                                 OffsetParametersTable[i].VideoBw,
                                 vbwAvgType,
                                 vbwAvgTypeAuto,
                                 refLevel - OffsetParametersTable[i].RelAtten,
                                 minPosOffsetFreq
                                );
                        }

                        CreateOrClearRegionSetting(m_numOfTotalOffset);

                        double rangeWidth = OffsetParametersTable[i].StopFreq 
                            - OffsetParametersTable[i].StartFreq;

                        // Region spans [CenterFrequency + StartFreq, CenterFrequency + StopFreq];
                        // with the same example that is 1002.5 to 1007.5 MHz, centred on 1005 MHz.
                        // Limits keep their natural start/stop order here.
                        m_SemSweepParameters[m_numOfTotalOffset].RegionSetting.Add(
                            GetOffsetRegion(
                            3 + (i * 2), // 3:From First Offset
                            CenterFrequency + OffsetParametersTable[i].StartFreq
                            + rangeWidth / 2.0,
                            rangeWidth,
                            m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency
                            - (m_SemSweepParameters[m_numOfTotalOffset].Span / 2.0),
                            m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency
                            + (m_SemSweepParameters[m_numOfTotalOffset].Span / 2.0),

                            CenterFrequency + OffsetParametersTable[i].StartFreq
                            + rangeWidth / 2.0,
                            rangeWidth,
                            OffsetParametersTable[i].ResBw,
                            OffsetParametersTable[i].NoiseBwRatio,

                            OffsetParametersTable[i].LimitAbsStart,
                            OffsetParametersTable[i].LimitAbsStop,
                            OffsetParametersTable[i].LimitRelStart,
                            OffsetParametersTable[i].LimitRelStop,

                            OffsetParametersTable[i].FailMask,
                            false,
                            OffsetParametersTable[i].MeasBw
                            )); // "false" means not NEG side.

                        m_numOfTotalOffset++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the centre, span, RBW, RBW filter type and VBW fields of the passed entry. It is
        /// passed by ref so the array element itself is updated.
        /// </summary>
        private void SetSemSweepParameters(
            ref SemSweepParameters semSweepParameters,
            double centerFrequency, double span, double sweepTime, 
            int dataAmount, 
            double resolutionBW, Sem.FilterType resolutionBWType,
            DetectorMode detMode, double videoBW, AverageType vbwAvgType,
            bool vbwAvgTypeAuto, double mechAttenuation, double minPosOffsetFreq)
        {
            semSweepParameters.CenterFrequency = centerFrequency;
            semSweepParameters.Span = span;
            semSweepParameters.ResolutionBW = resolutionBW;
            semSweepParameters.ResolutionBWType = resolutionBWType;
            semSweepParameters.VideoBW = videoBW;

            semSweepParameters.Span = Span;
            semSweepParameters.CenterFrequency = CenterFrequency;
        }

        /// <summary>
        /// Reuses the region list of an entry across passes; without the Clear, the regions from
        /// the previous pass would remain and be processed again.
        /// </summary>
        private void CreateOrClearRegionSetting(int index)
        {
            if (m_SemSweepParameters[index].RegionSetting == null)
            {
                m_SemSweepParameters[index].RegionSetting
                    = new List<EachRegionSetting>();
            }
            else
            {
                m_SemSweepParameters[index].RegionSetting.Clear();
            }
        }

        // Reference
        private EachRegionSetting GetReferenceRegion()
        {
            EachRegionSetting re = new EachRegionSetting();
            re.ResultOffsetIndex = 0;
            re.CenterFrequency = CenterFrequency;
            re.Span = ChanSpan;

            // CalcPartialTrace
            re.CPE_TraceStartFrequency = CenterFrequency - ChanSpan / 2.0;
            re.CPE_TraceStopFrequency = CenterFrequency + ChanSpan / 2.0;

            re.CPE_IbwCenterFrequency = CenterFrequency;
            double integBw = ChanIntegBw;

            // For the case IntegBW is determined from "x-dB" configured number.
            if (integBw >= ChanSpan)
            {
                integBw = ChanSpan;
            }

            re.CPE_IntegrationBW = integBw;
            re.CPE_ResolutionBW = ChanResBw;
            re.CPE_NoiseBW = ChanNoiseBwRatio;

            // A MeasBW of 1 keeps the reference out of the multi-RBW paths in UpdateResults.
            re.MeasBW = 1;
            re.IsReference = true;

            re.IsRrcFilter = RrcFilterState;
            re.RrcFilterAlpha = RrcFilterAlpha;
            return re;
        }

        /// <summary>
        /// Copies the offset settings into a new region. The trace edges are then recomputed from
        /// the region centre and span, or widened to MinSpan when the span is narrower, while the
        /// window is kept inside the engine's own Span around CenterFrequency.
        /// </summary>
        private EachRegionSetting GetOffsetRegion(
            int resultOffsetIndex,
            double centerFrequency, double span,
            double traceStartFrequency, double traceStopFrequency,
            double ibwCenterFrequency, double integrationBW,
            double resolutionBW, double noiseBW,

            double limitAbsStart, double limitAbsStop,
            double limitRelStart, double limitRelStop,
            Sem.FailMask fmask, bool isNeg,

            int measBW
            )
        {
            EachRegionSetting re = new EachRegionSetting();
            re.ResultOffsetIndex = resultOffsetIndex;
            re.CenterFrequency = centerFrequency;
            re.Span = span;

            re.CPE_TraceStartFrequency = traceStartFrequency;
            re.CPE_TraceStopFrequency = traceStopFrequency;

            re.CPE_IbwCenterFrequency = ibwCenterFrequency;
            re.CPE_IntegrationBW = integrationBW;
            re.CPE_ResolutionBW = resolutionBW;
            re.CPE_NoiseBW = noiseBW;

            re.LimitAbsStart = limitAbsStart;
            re.LimitAbsStop = limitAbsStop;
            re.LimitRelStart = limitRelStart;
            re.LimitRelStop = limitRelStop;

            re.FMask = fmask;
            re.IsNeg = isNeg;
            re.MeasBW = measBW;
            re.IsReference = false;

            re.IsRrcFilter = false; // Not used in offset region
            re.RrcFilterAlpha = 0.5; // Not used in offset region

            // This limitation is to satisfy the x[y] of "SCF=x[y][z]" operation:
            // "clamp the calc trace frequency with regard of y not to get smaller than z" :
            //
            if (re.Span < this.MinSpan)
            {
                // Widens symmetrically to MinSpan. Example: MinSpan 1 MHz around 995.2 MHz gives
                // 994.7 to 995.7 MHz.
                double newStartFreq = re.CenterFrequency - this.MinSpan / 2.0;
                double newStopFreq = re.CenterFrequency + this.MinSpan / 2.0;

                // If the widened window falls below the lower edge of the overall span, it is
                // shifted up to start at that edge while keeping MinSpan. For instance, a 990.1
                // MHz centre with a 990 MHz lower edge gives 990 to 991 MHz.
                if (newStartFreq < CenterFrequency - Span / 2.0)
                {
                    newStartFreq = CenterFrequency - Span / 2.0;
                    newStopFreq = newStartFreq + MinSpan;
                }

                // Same shift at the upper edge. When MinSpan exceeds the whole Span, this check
                // runs last, so the window ends at the upper edge and may start below the lower
                // edge.
                if (newStopFreq > CenterFrequency + Span / 2.0)
                {
                    newStopFreq = CenterFrequency + Span / 2.0;
                    newStartFreq = newStopFreq - MinSpan;
                }

                re.CPE_TraceStartFrequency = newStartFreq;
                re.CPE_TraceStopFrequency = newStopFreq;

                // Both the region centre and the integration centre follow the shifted window, so
                // the integration band stays centred in the trace slice.
                re.CenterFrequency = re.CPE_IbwCenterFrequency = (newStopFreq + newStartFreq) / 2.0;
            }
            else
            {
                // Without this limitation even when the span is set 1MHz by the "y" in "SCF=x[y][z]" operation.
                re.CPE_TraceStartFrequency = re.CenterFrequency - re.Span / 2.0;
                re.CPE_TraceStopFrequency = re.CenterFrequency + re.Span / 2.0;
            }
            return re;
        }

        /// <summary>
        /// Processes every region of sweep traceIndex. For each one it copies the matching part of
        /// the RBW trace into m_AcqTrace, measures it, and fills the holder at the region's
        /// ResultOffsetIndex. The reference path measures channel power, PSD and peak and may
        /// refresh the Chan*Ref values. The offset path builds absolute and relative limit lines,
        /// combines them by the fail mask and finds the point closest to failing.
        /// </summary>
        private void UpdateResults(int traceIndex)
        {
            // ** attributes
            TraceHolder tb;

            ChannelPowerEngine chPwr = m_ChannelPowerEngine;

            // ** trace preparation
            if (!VariableRBWSpectralMeasEngineBase.OverlappedSpectrumState)
            {
                AllocSegment(m_AcqTrace, 3001 * mMaxCooperatedCount).Resize(0);
            }
            else
            {
                int traceLength
                    = (int)((((3000.0 * Math.Floor(mMaxCooperatedCount / 2.0)) + 1.0)));
                AllocSegment(m_AcqTrace, traceLength).Resize(0);
            }

            SemSweepParameters par = m_SemSweepParameters[traceIndex];

            // Selects the swept trace registered for this sweep's RBW in ConfigureRbw.
            tb.AcqTraceBuffer = GetResultTrace(par.ResolutionBW);

            for (int region = 0; region < par.RegionSetting.Count; region++)
            {
                EachRegionSetting regionTmp = par.RegionSetting[region];
                int ri = regionTmp.ResultOffsetIndex;

                // *1 copy trace if measurement sweep parameter equals trace parameter.
                if (par.CenterFrequency == regionTmp.CenterFrequency
                    && par.Span == regionTmp.Span)
                {
                    tb.AcqTraceBuffer.CopyTo(m_AcqTrace);
                }
                else if (regionTmp.MeasBW > 1
                     && regionTmp.CPE_TraceStartFrequency
                        == (par.CenterFrequency - par.Span / 2.0)
                     && regionTmp.CPE_TraceStopFrequency
                        == (par.CenterFrequency + par.Span / 2.0))
                {
                    tb.AcqTraceBuffer.CopyTo(m_AcqTrace);
                }
                else
                {
                    // *2 Calculate trace part which requested
                    double startFreq = par.CenterFrequency - par.Span / 2.0;
                    double stopFreq = par.CenterFrequency + par.Span / 2.0;
                    int totalLength = tb.AcqTraceBuffer.Length;
                    int startOffset, stopOffset;

                    // Maps the region edges onto trace point indices. The reference and multi-RBW
                    // regions round outward (floor start, ceiling stop) so partly covered points
                    // are included; ordinary offsets round inward so only points inside the region
                    // count. Example: a 0 to 10 MHz sweep with 1001 points and a region starting
                    // at 2.504 MHz gives index 250.4, so outward rounding starts at 250 and inward
                    // rounding at 251.
                    if (regionTmp.IsReference || regionTmp.MeasBW > 1)
                    {
                        startOffset = (int)Math.Floor(
                            (regionTmp.CPE_TraceStartFrequency - startFreq) / (stopFreq - startFreq)
                            * (totalLength - 1) + EPSILON);
                        stopOffset = (int)Math.Ceiling(
                            (regionTmp.CPE_TraceStopFrequency - startFreq) / (stopFreq - startFreq)
                            * (totalLength - 1) - EPSILON);
                    }
                    else
                    {
                        startOffset = (int)Math.Ceiling(
                            (regionTmp.CPE_TraceStartFrequency - startFreq) / (stopFreq - startFreq)
                            * (totalLength - 1) - EPSILON);
                        stopOffset = (int)Math.Floor(
                            (regionTmp.CPE_TraceStopFrequency - startFreq) / (stopFreq - startFreq)
                            * (totalLength - 1) + EPSILON);
                    }

                    // Clamped so a region reaching past the sweep edges cannot index outside the
                    // trace.
                    if (startOffset < 0) startOffset = 0;
                    if (stopOffset > totalLength - 1) stopOffset = totalLength - 1;

                    tb.AcqTraceBuffer.CopyTo(m_AcqTrace, startOffset, 0, stopOffset - startOffset + 1, true);

                    // The region edges are moved onto the frequencies of the chosen points, so
                    // later frequency-to-index conversions line up exactly with the slice.
                    regionTmp.CPE_TraceStartFrequency = par.Span * startOffset / (totalLength - 1) + startFreq;
                    regionTmp.CPE_TraceStopFrequency = par.Span * stopOffset / (totalLength - 1) + startFreq;

                    // If the integration band no longer fits inside the snapped slice, it is
                    // narrowed symmetrically to the distance from its centre to the nearer edge.
                    // Example: centre 5 MHz, band 6 MHz, slice 2.5 to 7.5 MHz gives min(2.5, 2.5)
                    // * 2 = 5 MHz.
                    if (regionTmp.CPE_IbwCenterFrequency - regionTmp.CPE_IntegrationBW / 2.0
                        < regionTmp.CPE_TraceStartFrequency
                        || regionTmp.CPE_IbwCenterFrequency + regionTmp.CPE_IntegrationBW / 2.0
                        > regionTmp.CPE_TraceStopFrequency)
                    {
                        double tmp = Math.Min(
                            regionTmp.CPE_IbwCenterFrequency - regionTmp.CPE_TraceStartFrequency,
                            regionTmp.CPE_TraceStopFrequency - regionTmp.CPE_IbwCenterFrequency);
                        regionTmp.CPE_IntegrationBW = 2.0 * tmp;
                    }
                }

                if (regionTmp.IsReference)
                {
                    double osTraceStartFreq = regionTmp.CPE_TraceStartFrequency;
                    double osTraceStopFreq = regionTmp.CPE_TraceStopFrequency;
                    SemRegionResultHolder holder
                        = m_regionResultHolderTable[regionTmp.ResultOffsetIndex];

                    // The RRC filter works on m_AcqTrace with the integration bandwidth as its
                    // symbol rate, offset from the slice centre by the integration centre. The
                    // filtered spectrum, not the raw slice, then feeds the channel power engine.
                    // The integration bandwidth becomes twice the filter's pass-band frequency,
                    // limited to the region span.
                    if (regionTmp.IsRrcFilter)
                    {
                        double centerFreq = (osTraceStartFreq + osTraceStopFreq) / 2.0;

                        m_RrcFilterEngine.FilterType = FreqDomainFilterEngine.FilterShape.RRC;
                        m_RrcFilterEngine.RollOffFactor = regionTmp.RrcFilterAlpha;
                        m_RrcFilterEngine.SymbolRate = regionTmp.CPE_IntegrationBW;
                        m_RrcFilterEngine.FilterOffset = regionTmp.CPE_IbwCenterFrequency - centerFreq;
                        m_RrcFilterEngine.Enabled = regionTmp.IsRrcFilter;
                        m_RrcFilterEngine.CenterFrequency = centerFreq;
                        m_RrcFilterEngine.Span = (osTraceStopFreq - osTraceStartFreq);
                        m_RrcFilterEngine.InSpectrumArraySegmentFloat = m_AcqTrace;

                        m_RrcFilterEngine.NumberOfPoints = m_AcqTrace.Length;
                        m_RrcFilterEngine.ValidSweptPoints = m_AcqTrace.Length;

                        m_RrcFilterEngine.Setup();
                        m_RrcFilterEngine.Execute();

                        chPwr.TraceDataArraySegmentFloat = m_RrcFilterEngine.OutSpectrumArraySegmentFloat;

                        double intBw = m_RrcFilterEngine.OutPassBandFrequency * 2.0;
                        if (intBw > regionTmp.Span) intBw = regionTmp.Span;

                        chPwr.IntegrationBW = intBw;
                    }
                    else
                    {
                        chPwr.TraceDataArraySegmentFloat = m_AcqTrace;
                        chPwr.IntegrationBW = regionTmp.CPE_IntegrationBW;
                    }

                    // chPwr.Execute part {
                    int calculateIndexStart = (int)Math.Ceiling((regionTmp.CPE_IbwCenterFrequency
                                                      - chPwr.IntegrationBW * 0.5 - osTraceStartFreq)
                                                     / (osTraceStopFreq - osTraceStartFreq)
                                                     * (m_AcqTrace.Length - 1) - EPSILON);
                    int calculateIndexStop = (int)Math.Floor((regionTmp.CPE_IbwCenterFrequency
                                                      + chPwr.IntegrationBW * 0.5 - osTraceStartFreq)
                                                     / (osTraceStopFreq - osTraceStartFreq)
                                                     * (m_AcqTrace.Length - 1) + EPSILON);
                    if (calculateIndexStop < calculateIndexStart)
                    {
                        calculateIndexStart = (int)Math.Round((regionTmp.CPE_IbwCenterFrequency - osTraceStartFreq)
                                               / (osTraceStopFreq - osTraceStartFreq)
                                               * (m_AcqTrace.Length - 1));
                        calculateIndexStop = calculateIndexStart;
                    }

                    // The peak search runs only over the integration window computed above, not
                    // over the whole slice.
                    m_semEngine.CurrentTraceArraySegmentFloat = m_AcqTrace;
                    m_semEngine.StartOffset = calculateIndexStart;
                    m_semEngine.CalculateLength
                        = calculateIndexStop - calculateIndexStart + 1;
                    m_semEngine.Execute();
                    chPwr.TraceStartFrequency = osTraceStartFreq;
                    chPwr.TraceStopFrequency = osTraceStopFreq;
                    chPwr.IbwCenterFrequency = regionTmp.CPE_IbwCenterFrequency;
                    chPwr.ResolutionBW = regionTmp.CPE_ResolutionBW;
                    chPwr.NoiseBW = regionTmp.CPE_NoiseBW;
                    chPwr.Setup();
                    chPwr.Execute(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>));
                    // } chPwr.Execute part


                    if (!m_IsMsr)
                    {
                        holder.OffsetResultsMinMarginFrequency
                            = osTraceStartFreq
                            + m_semEngine.PeakIndex
                            * ((osTraceStopFreq - osTraceStartFreq) / (m_AcqTrace.Length - 1.0));

                        holder.OffsetResultsMinMarginLevel
                            = m_semEngine.PeakResPower;

                        double intLevel_dBm = chPwr.ChannelPower;
                        if (IsTdscdmaMode && IsIqMeasPerformed && SlotActiveState)//IQ measurement case.
                        {
                            intLevel_dBm = ChanPwrRefTimeDomain;
                        }

                        holder.OffsetResultsIntegLevel = intLevel_dBm;
                        holder.OffsetResultsPSD = chPwr.PowerSpectralDensity;

                        // This is how the reference becomes the base for later offsets: the offset
                        // branch below copies these three values before building relative limits.
                        if (ChanPwrRefState)
                        {
                            ChanPwrRef = holder.OffsetResultsIntegLevel;
                            ChanPsdRef = holder.OffsetResultsPSD;
                            ChanPeakRef = holder.OffsetResultsMinMarginLevel;
                        }
                    }

                    // For PSD reference the trace is converted from power per RBW to power per Hz.
                    // A 30 kHz RBW lowers every point by 10*log10(30000), about 44.8 dB.
                    if (MeasType == Sem.RefType.PSDRef)
                    {
                        float calcCorrection = -(float)(10.0 * Math.Log10(ChanResBw));

                        for (int i = 0; i < m_AcqTrace.Length; i++)
                        {
                            m_AcqTrace[i] += calcCorrection;
                        }
                    }

                    // Local Ref. trace
                    if (CalcRefTraceLength != m_AcqTrace.Length)
                    {
                        int newLength = m_AcqTrace.Length;

                        AllocSegment(holder.CalcOffsetLimitAbsTrace, newLength);
                        AllocSegment(holder.CalcOffsetLimitRelTrace, newLength);
                    }

                    // CreateOffsetLimitTrace sizes its output by m_AcqTrace.Length, so the limit
                    // traces must already hold that many points.
                    CreateOffsetLimitTrace(holder.CalcOffsetLimitAbsTrace,
                                           0, 999, 999);

                    // For peak reference the relative limit line is flat at the reference peak
                    // level; otherwise it gets the same constant as the absolute line.
                    if (MeasType == Sem.RefType.SPKRef && !m_IsMsr)
                    {
                        CreateOffsetLimitTrace(holder.CalcOffsetLimitRelTrace,
                                               0, holder.OffsetResultsMinMarginLevel,
                                               holder.OffsetResultsMinMarginLevel);
                    }
                    else
                    {
                        CreateOffsetLimitTrace(holder.CalcOffsetLimitRelTrace,
                                               0, 999, 999);
                    }

                    UpdateMergeTrace(m_AcqTrace,
                                     holder.CalcOffsetLimitAbsTrace,
                                     holder.CalcOffsetLimitRelTrace,
                                     osTraceStartFreq,
                                     osTraceStopFreq);

                }
                else
                {
                    // Region edges before snapping. In the single-RBW path they are replaced below
                    // by the snapped edges, with the limits interpolated to match.
                    double startFreq = regionTmp.CenterFrequency
                        - regionTmp.Span / 2.0;
                    double stopFreq = regionTmp.CenterFrequency
                        + regionTmp.Span / 2.0;

                    double limitAbsStart = regionTmp.LimitAbsStart;
                    double limitAbsStop = regionTmp.LimitAbsStop;
                    double limitRelStart = regionTmp.LimitRelStart;
                    double limitRelStop = regionTmp.LimitRelStop;
                    double span = regionTmp.Span;


                    double resBw = par.ResolutionBW;

                    int measBw = regionTmp.MeasBW;
                    Sem.FailMask fmask = regionTmp.FMask;

                    // Copied here, after the reference sweep may have refreshed them, so every
                    // offset in this pass uses the same base values.
                    double chRefPower = ChanPwrRef;
                    double chRefPsd = ChanPsdRef;
                    double chRefPeak = ChanPeakRef;

                    // In TD-SCDMA mode the whole offset computation is skipped and the holders for
                    // these regions are left unchanged.
                    if (IsTdscdmaMode == false)
                    {
                        chPwr.TraceStartFrequency = regionTmp.CPE_TraceStartFrequency;
                        chPwr.TraceStopFrequency = regionTmp.CPE_TraceStopFrequency;
                        chPwr.IbwCenterFrequency = regionTmp.CPE_IbwCenterFrequency;
                        chPwr.IntegrationBW = regionTmp.CPE_IntegrationBW;
                        chPwr.ResolutionBW = regionTmp.CPE_ResolutionBW;
                        chPwr.NoiseBW = regionTmp.CPE_NoiseBW;

                        // For multi-RBW regions the channel power is measured on the slice first.
                        // MeasBwTraceCompensate then overwrites m_AcqTrace with bin powers
                        // computed from the full swept trace, so limits and margin below use the
                        // compensated trace.
                        if (measBw > 1)
                        {
                            chPwr.TraceDataArraySegmentFloat = m_AcqTrace;
                            chPwr.Setup();
                            chPwr.Execute(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>));

                            // The bin engine is given the whole sweep window and the unsliced
                            // trace, because each bin may need points outside the region slice.
                            m_binPowerEngine.TraceStartFrequency
                                = par.CenterFrequency - par.Span / 2.0;
                            m_binPowerEngine.TraceStopFrequency
                                = par.CenterFrequency + par.Span / 2.0;
                            m_binPowerEngine.TraceDataArraySegmentFloat = tb.AcqTraceBuffer.InnerObject;

                            MeasBwTraceCompensate(m_AcqTrace, resBw, measBw, regionTmp.CPE_NoiseBW,
                                                  startFreq, stopFreq);
                        }
                        else
                        {
                            chPwr.TraceDataArraySegmentFloat = m_AcqTrace;
                            chPwr.Setup();
                            chPwr.Execute(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>));

                            double origLimitAbsStart = limitAbsStart; // Save for better limit trace.
                            double origLimitRelStart = limitRelStart;
                            double origStartFreq = startFreq;

                            // When snapping moved the start edge, the start limits are
                            // interpolated along the original line. Example: region 1 to 2 MHz,
                            // limit -30 to -40 dB, snapped start 1.1 MHz gives ratio 0.1 and a
                            // start limit of -31 dB.
                            if (!IsEqual(regionTmp.CPE_TraceStartFrequency, startFreq))
                            {
                                double ratio = (regionTmp.CPE_TraceStartFrequency - startFreq) / (stopFreq - startFreq);
                                limitAbsStart = limitAbsStart + ratio * (limitAbsStop - limitAbsStart);
                                limitRelStart = limitRelStart + ratio * (limitRelStop - limitRelStart);
                                startFreq = regionTmp.CPE_TraceStartFrequency;
                            }

                            // The stop ratio and slope use the original start frequency and start
                            // limits, so the line keeps its slope even after the start was
                            // changed. Example: snapped stop 1.9 MHz gives ratio -0.1 and stop
                            // limit -40 + (-0.1)(-10) = -39 dB.
                            if (!IsEqual(regionTmp.CPE_TraceStopFrequency, stopFreq))
                            {
                                double ratio = (regionTmp.CPE_TraceStopFrequency - stopFreq) / (stopFreq - origStartFreq);
                                limitAbsStop = limitAbsStop + ratio * (limitAbsStop - origLimitAbsStart);
                                limitRelStop = limitRelStop + ratio * (limitRelStop - origLimitRelStart);
                                stopFreq = regionTmp.CPE_TraceStopFrequency;
                            }
                        }

                        int len = m_AcqTrace.Length;
                        SemRegionResultHolder holder
                            = m_regionResultHolderTable[ri];
                        holder.OffsetResultsIntegLevel
                            = chPwr.ChannelPower;
                        holder.OffsetResultsPSD
                            = chPwr.PowerSpectralDensity;
                        float psdOffset = 0.0f;

                        if (MeasType == Sem.RefType.PSDRef)
                        {
                            // PSD reference scales by the full measurement bandwidth RBW * MeasBW.
                            // With 30 kHz and MeasBW 10 the offset is -10*log10(300000), about
                            // -54.8 dB.
                            psdOffset = -(float)(10.0 * Math.Log10(resBw * measBw));
                            for (int i = 0; i < m_AcqTrace.Length; i++)
                            {
                                m_AcqTrace[i] += (float)psdOffset;
                            }
                        }

                        // All three limit traces are resized together, keyed on the absolute trace
                        // length.
                        if (holder.CalcOffsetLimitAbsTrace.Length != len)
                        {
                            AllocSegment(holder.CalcOffsetLimitAbsTrace, len);
                            AllocSegment(holder.CalcOffsetLimitRelTrace, len);
                            AllocSegment(holder.CalcOffsetLimitTraceForMinMargin, len);
                        }

                        // A purely relative mask gets a constant absolute line, so only the
                        // relative line can matter for that mask.
                        if (fmask == Sem.FailMask.RELative)
                        {
                            CreateOffsetLimitTrace(holder.CalcOffsetLimitAbsTrace,
                               0, 999, 999);
                        }
                        else
                        {
                            CreateOffsetLimitTrace(holder.CalcOffsetLimitAbsTrace,
                                0, limitAbsStart, limitAbsStop);
                            // Absolute limits are shifted by the same PSD offset as the trace so
                            // both are on the same scale.
                            if (MeasType == Sem.RefType.PSDRef)
                            {
                                for (int i = 0; i < m_AcqTrace.Length; i++)
                                {
                                    holder.CalcOffsetLimitAbsTrace[i] += (float)psdOffset;
                                }
                            }
                        }

                        if (fmask == Sem.FailMask.ABSolute)
                        {
                            CreateOffsetLimitTrace(holder.CalcOffsetLimitRelTrace,
                               0, 999, 999);
                        }
                        else
                        {
                            // The relative line is raised by the reference value chosen by
                            // MeasType; any type other than PSDRef or SPKRef uses total reference
                            // power.
                            double sweepRefLevel = 0.0;
                            switch (MeasType)
                            {
                                case Sem.RefType.PSDRef:
                                    sweepRefLevel = chRefPsd;
                                    break;
                                case Sem.RefType.SPKRef:
                                    sweepRefLevel = chRefPeak;
                                    break;
                                case Sem.RefType.TPRef:
                                default:
                                    sweepRefLevel = chRefPower;
                                    break;
                            }

                            CreateOffsetLimitTrace(holder.CalcOffsetLimitRelTrace,
                               sweepRefLevel, limitRelStart, limitRelStop);
                        }

                        // Combines the two lines into the one used for the margin search,
                        // according to the fail mask.
                        CreateOffsetLimitForCalcMinMargin(
                            holder.CalcOffsetLimitTraceForMinMargin,
                            holder.CalcOffsetLimitAbsTrace,
                            holder.CalcOffsetLimitRelTrace,
                            fmask
                            );

                        int minMarginIndex = 0;
                        CalcMinMargin(holder, out minMarginIndex, m_AcqTrace, holder.CalcOffsetLimitTraceForMinMargin);

                        // Converts the margin index to frequency over the snapped edges
                        // (single-RBW) or the region edges (multi-RBW); a one-point trace reports
                        // the start frequency.
                        if (len > 1)
                        {
                            holder.OffsetResultsMinMarginFrequency
                                = startFreq
                                + minMarginIndex
                                * ((stopFreq - startFreq) / (len - 1.0));
                        }
                        else
                        {
                            holder.OffsetResultsMinMarginFrequency = startFreq;
                        }

                        // For peak reference the PSD result is replaced by the level of the point
                        // closest to the limit.
                        if (MeasType == Sem.RefType.SPKRef)
                        {
                            holder.OffsetResultsPSD
                                = holder.OffsetResultsMinMarginLevel;
                        }

                        UpdateMergeTrace(m_AcqTrace, holder.CalcOffsetLimitAbsTrace,
                                         holder.CalcOffsetLimitRelTrace, startFreq, stopFreq);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the region trace as bin powers over RBW * measBw. The point count is scaled
        /// from the full trace by the ratio of sweep span to region span. Example: 1001 points over
        /// 10 MHz and a 2 MHz region give n = 5 and (1000 / 5) + 1 = 201 points. The bin edges
        /// extend half a bin beyond the region edges minus half an RBW on each side.
        /// </summary>
        private void MeasBwTraceCompensate(Agilent.Common.MemoryManager.ArraySegmentEx<float> outputAarray,
                                       double rbw, int measBw, double noiseBw,
                                       double startFrequency, double stopFrequency)
        {
            int totalCn = m_binPowerEngine.TraceDataArraySegmentFloat.Length;
            double binBw = rbw * measBw;
            double n = (m_binPowerEngine.TraceStopFrequency
                        - m_binPowerEngine.TraceStartFrequency)
                       / (stopFrequency - startFrequency);

            int calcCn = (int)((totalCn - 1) / n) + 1;

            if (outputAarray.Length != calcCn)
            {
                outputAarray.Resize(calcCn);
            }

            m_binPowerEngine.IntegrationBW = binBw;
            m_binPowerEngine.ResolutionBW = rbw;
            m_binPowerEngine.NoiseBW = noiseBw;

            // With RBW 30 kHz and measBw 10 the bin is 300 kHz, so the bounds reach 135 kHz beyond
            // each region edge.
            double tmpStart = startFrequency - binBw * 0.5 + rbw * 0.5;
            double tmpStop = stopFrequency + binBw * 0.5 - rbw * 0.5;

            double offsetFrequency = 0.0;
            // With a single output point the spacing stays 0 and the one bin sits at
            // startFrequency.
            if (calcCn > 1)
            {
                offsetFrequency = (stopFrequency - startFrequency) / (calcCn - 1.0); // Offset Freq is same from now.
            }

            // Each output point is the bin power around its own frequency, computed from the full
            // trace given to m_binPowerEngine before this call.
            for (int i = 0; i < calcCn; i++)
            {
                m_binPowerEngine.CalculateBinPower(startFrequency + offsetFrequency * i, tmpStart, tmpStop);
                outputAarray[i] = (float)m_binPowerEngine.ChannelPower;
            }
        }

        private void UpdateMergeTrace(Agilent.Common.MemoryManager.ArraySegmentEx<float> inTrace,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> limitAbsTrace,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> limitRelTrace,
            double inTraceStartFreq, double inTraceStopFreq)
        {
        }

        /// <summary>
        /// Writes a straight line from refPower + startLevel to refPower + stopLevel, with as many
        /// points as m_AcqTrace has, not outTrace. Example: refPower -10, startLevel -30, stopLevel
        /// -50 over 5 points gives -40, -45, -50, -55, -60. With one point the step stays 0 and the
        /// single value is refPower + startLevel; with zero points nothing is written.
        /// </summary>
        private void CreateOffsetLimitTrace(Agilent.Common.MemoryManager.ArraySegmentEx<float> outTrace,
                                            double refPower,
                                            double startLevel,
                                            double stopLevel)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> CreateOffsetLimitTrace","SEM");

            int totalLen = 0, i;
            double step = 0.0;
            totalLen = m_AcqTrace.Length;

            double tmp = 0.0;

            if (totalLen > 1)
            {
                step = ((refPower + stopLevel) - (refPower + startLevel)) / (totalLen - 1.0);
            }

            for (i = 0; i < totalLen; i++)
            {
                tmp = refPower + startLevel + step * i;
                outTrace[i] = (float)tmp;
            }
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< CreateOffsetLimitTrace","SEM");
        }

        /// <summary>
        /// AND takes the higher of the two lines at each point, OR takes the lower, and ABSolute or
        /// RELative copies one line. If the two lines differ in length under AND or OR, only the
        /// first point is written. Any other mask value leaves outTrace unchanged.
        /// </summary>
        private void CreateOffsetLimitForCalcMinMargin(Agilent.Common.MemoryManager.ArraySegmentEx<float> outTrace,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> absLimitTrace,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> relLimitTrace, Sem.FailMask failMask)
        {
            int length = 0, i = 0;

            if (failMask == Sem.FailMask.AND)
            {
                if (absLimitTrace.Length == relLimitTrace.Length)
                {
                    length = absLimitTrace.Length;
                }
                else
                {
                    length = 1;
                }

                for (i = 0; i < length; i++)
                {
                    if (absLimitTrace[i] >= relLimitTrace[i])
                    {
                        outTrace[i] = absLimitTrace[i];
                    }
                    else
                    {
                        outTrace[i] = relLimitTrace[i];
                    }
                }
            }
            else if (failMask == Sem.FailMask.OR)
            {
                if (absLimitTrace.Length == relLimitTrace.Length)
                {
                    length = absLimitTrace.Length;
                }
                else
                {
                    length = 1;
                }

                for (i = 0; i < length; i++)
                {
                    if (absLimitTrace[i] >= relLimitTrace[i])
                    {
                        outTrace[i] = relLimitTrace[i];
                    }
                    else
                    {
                        outTrace[i] = absLimitTrace[i];
                    }
                }
            }
            else if (failMask == Sem.FailMask.ABSolute)
            {
                absLimitTrace.CopyTo(outTrace);
            }
            else if (failMask == Sem.FailMask.RELative)
            {
                relLimitTrace.CopyTo(outTrace);
            }
        }

        /// <summary>
        /// Finds the point where the trace rises most above (or comes closest to) the limit, by
        /// taking the largest trace-minus-limit difference. Ties keep the first index because the
        /// test is strict. The search starts from INVALID_RESULT_VALUE, so with an empty trace, or
        /// no difference above that value, the holder gets INVALID_RESULT_VALUE and index 0.
        /// </summary>
        private void CalcMinMargin(SemRegionResultHolder regionResultHolder, out int outMinMarginIndex,
            Agilent.Common.MemoryManager.ArraySegmentEx<float> inTrace, Agilent.Common.MemoryManager.ArraySegmentEx<float> limitTrace)
        {
            double minMargin = INVALID_RESULT_VALUE;
            double minMarginLevel = INVALID_RESULT_VALUE;
            int minMarginIndex = 0;

            // min margin calc part
            for (int i = 0; i < inTrace.Length; i++)
            {
                if (minMargin < inTrace[i] - limitTrace[i])
                {
                    minMargin = inTrace[i] - limitTrace[i];
                    minMarginLevel = inTrace[i];
                    minMarginIndex = i;
                }
            }

            regionResultHolder.OffsetResultsMinMargin = minMargin;
            regionResultHolder.OffsetResultsMinMarginLevel = minMarginLevel;

            outMinMarginIndex = minMarginIndex;
        }

        /// <summary>
        /// Absolute tolerance of 1e-9, used on frequencies in Hz.
        /// </summary>
        private bool IsEqual(double a, double b)
        {
            return Math.Abs(a - b) < EPSILON;
        }

        /// <summary>
        /// Sets every published result to NaN so slots that the next pass does not fill show no
        /// stale value.
        /// </summary>
        public void ClearResults()
        {
            PeakFreqRef = double.NaN;
            PeakFreqRefLevel = double.NaN;
            TotalRefPwr = double.NaN;
            PSDRefLevel = double.NaN;

            for (int i = 0; i < TRACE_ARRAY_NUM; i++)
            {
                OffsetRelIntPwr[i] = double.NaN;
                OffsetAbsIntPwr[i] = double.NaN;
                OffsetRelPeakPwr[i] = double.NaN;
                OffsetAbsPeakPwr[i] = double.NaN;
                OffsetPeakFreq[i] = double.NaN;
                OffsetLimitDelta[i] = double.NaN;
            }
        }

        /// <summary>
        /// Publishes the holders. Reference values come from holder 0 and the Chan*Ref fields. Each
        /// offset sweep from index 1 has exactly one region, whose ResultOffsetIndex selects both
        /// the holder and the result slot. Relative integrated and peak powers are taken against
        /// the reference holder's integrated level, and the peak frequency is given relative to
        /// CenterFrequency.
        /// </summary>
        private void PopulateResultVariables()
        {
            PeakFreqRef = m_regionResultHolderTable[0].OffsetResultsMinMarginFrequency;
            PeakFreqRefLevel = ChanPeakRef;

            TotalRefPwr = ChanPwrRef;
            PSDRefLevel = ChanPsdRef;

            for (int i = 1; i < m_numOfTotalOffset; i++)
            {
                AssertUtil.DebugAssert("Region count error.",
                                       m_SemSweepParameters[i].RegionSetting.Count == 1);

                int resultOffsetIndex = m_SemSweepParameters[i].RegionSetting[0].ResultOffsetIndex;
                SemRegionResultHolder holder = m_regionResultHolderTable[resultOffsetIndex];

                OffsetRelIntPwr[resultOffsetIndex] = holder.OffsetResultsIntegLevel
                                                    - m_regionResultHolderTable[0].OffsetResultsIntegLevel;

                // For PSD reference the absolute result reports the density, otherwise the
                // integrated power.
                OffsetAbsIntPwr[resultOffsetIndex]
                    = MeasType == Sem.RefType.PSDRef
                    ? holder.OffsetResultsPSD
                    : holder.OffsetResultsIntegLevel;

                OffsetRelPeakPwr[resultOffsetIndex] = holder.OffsetResultsMinMarginLevel
                                                    - m_regionResultHolderTable[0].OffsetResultsIntegLevel;

                OffsetAbsPeakPwr[resultOffsetIndex] = holder.OffsetResultsMinMarginLevel;

                OffsetPeakFreq[resultOffsetIndex] = holder.OffsetResultsMinMarginFrequency
                    - CenterFrequency;

                OffsetLimitDelta[resultOffsetIndex] = holder.OffsetResultsMinMargin;
            }

            // Everything below only prepares the cached 100 kHz WLAN trace.
            if (!m_isWlan) return;

            foreach(KeyValuePair<double, IArraySegmentExWrapper<float>> item in mResultTraces)
            {
                double rbw = item.Key;

                // 100kHz RBW 
                if (rbw == (100000.0))
                {
                    IArraySegmentExWrapper<float> resultTemp = item.Value;

                    // The trace must have one of the three lengths this code knows how to reduce
                    // to 3001 points: 3001 itself, the non-overlapped length, or the overlapped
                    // length. Any other length ends the search without touching the cache.
                    if (
                        (resultTemp.Length != (3000.0 * Math.Floor(mMaxCooperatedCount / 2.0)) + 1.0)
                        && (resultTemp.Length != 3001 * mMaxCooperatedCount)
                        && (resultTemp.Length != 3001)
                        )
                    {
                        break;
                    }

                    // Prepare temporaray container
                    if (m_wlanSemTraceRbw100k == null
                        || m_wlanSemTraceRbw100k.MaxLength != 3001
                        )
                    {
                        m_wlanSemTraceRbw100k = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                        AllocSegment(m_wlanSemTraceRbw100k, 3001);
                    }
                    m_wlanSemTraceRbw100k.Resize(3001);

                    // Populating temporaray container which contains dechimated spectrogam data.
                    if (resultTemp.Length == 3001)
                    {
                        m_wlanSemTraceRbw100k.CopyFrom(resultTemp.InnerObject);
                    }
                    else if(!VariableRBWSpectralMeasEngineBase.OverlappedSpectrumState)
                    {
                        // Without overlap, every mMaxCooperatedCount-th point is taken starting at
                        // index 1; with a count of 4 that is indices 1, 5, 9 and so on up to
                        // 12001.
                        for (int i = 0; i < 3001; i++)
                        {
                            m_wlanSemTraceRbw100k[i] = resultTemp[i * mMaxCooperatedCount + 1];
                        }
                    }
                    else
                    {
                        // With overlap, the step is floor(mMaxCooperatedCount / 2) starting at 0;
                        // with a count of 4 that is indices 0, 2, 4 up to 6000, the last point of
                        // a 6001-point trace.
                        int overLappedLength
                            = (int)(Math.Floor(mMaxCooperatedCount / 2.0));
                        for (int i = 0; i < 3001; i++)
                        {
                            m_wlanSemTraceRbw100k[i] = resultTemp[i * overLappedLength];
                        }
                    }
                    break;
                }
            }
        }

        #endregion

        #region Structures

        /// <summary>
        /// Holds the RBW trace selected for the sweep being processed; UpdateResults assigns the
        /// field before any read.
        /// </summary>
        private struct TraceHolder
        {
            public IArraySegmentExWrapper<float> AcqTraceBuffer;
        }

        #endregion
    }
}
