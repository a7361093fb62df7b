/*
 * Computes WLAN spectrum emission mask results from a spectrum trace that has already been
 * acquired and placed in TraceDataArraySegmentFloat. DoMeasSpecificCalculationForWLAN first
 * rebuilds a list of sweep slots: one slot for the reference channel and one for each enabled
 * offset side, each holding a single region with its frequency bounds, integration bandwidth and
 * limit levels. UpdateResults then copies each region's part of the shared trace into m_AcqTrace.
 * It computes channel power, PSD, limit lines and worst-case margin using the channel power, bin
 * power and SEM engines, and stores them in a RegionResultHolder chosen by the region's result
 * index. PopulateResultVariables then turns those holders into absolute and relative per-offset
 * outputs. The reference slot is processed first because its results can overwrite the reference
 * levels that the offset regions are measured against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.SAPhysics;
using Agilent.SA.GPSA;
using Agilent.SA.Instrument;
using Agilent.SA.MAC;
using Agilent.SA.Physics;
using Agilent.SA.RathMath;
using Agilent.SA.SAPhysics.Interfaces12;
using Agilent.SA.Types;
using Agilent.SA.Utils;

using Agilent.SA.Instrument.Settings;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// A single shared instance is handed out by CreateInstance. Its working buffers, sweep slots
    /// and result holders are reused from one measurement to the next, and nothing in the class
    /// locks around the calculation itself.
    /// </summary>
    internal class WLANCombinedSEMMeasEngine : VariableRBWSpectralMeasEngineBase
    {
        #region Variable

        /// <summary>
        /// Tolerance used when turning frequencies into trace indices, so that a frequency lying on
        /// a grid point within round-off is not pushed to the neighbouring index by Floor or
        /// Ceiling. isEqual also uses it for frequency comparisons.
        /// </summary>
        private const double EPSILON = 1e-9;
        /// <summary>
        /// Searches the reference integration range for its peak; its PeakIndex and PeakResPower
        /// become the reference peak frequency and level.
        /// </summary>
        private SemEngine m_semEngine;
        //power engine to calculate the power of each bin
        private IChannelPowerEngine m_binPowerEngine;
        // Engine for performing the power measurement
        private ChannelPowerEngine m_ChannelPowerEngine;
        // Holds the parameters that are passed to the gpsa sweep
        
        private SemSweepParameters[] m_SemSweepParameters;
        //RRC filter engine
        private FreqDomainFilterEngine m_RrcFilterEngine = null;//RRC Filter

        /// <summary>
        /// Number of filled slots in m_SemSweepParameters: the reference plus one per enabled
        /// offset side. UpdateResults and PopulateResultVariables iterate over only this many.
        /// </summary>
        private int m_numOfTotalOffset;

        /// <summary>
        /// Largest number of offsets the fixed-size arrays are sized for; TRACE_ARRAY_NUM is
        /// derived from it.
        /// </summary>
        public const int MAX_OFFSET_NUM = 12;

        /// <summary>
        /// Buffers to hold the data to reduce memory allocation at runtime
        /// </summary>

        private ArraySegmentEx<float> m_AcqTrace;
        private ArraySegmentEx<float> m_TraceDataArraySegmentFloat;

        /// <summary>
        /// When true, the reference region does not store its peak, power and PSD results, and its
        /// relative limit line becomes a flat 999.
        /// </summary>
        private bool m_IsMsr;

        /// <summary>
        /// The caller sets this to the acquired trace before each calculation; every sweep slot and
        /// region reads its points from it.
        /// </summary>
        public ArraySegmentEx<float> TraceDataArraySegmentFloat 
        { 
            get { return m_TraceDataArraySegmentFloat; }
            set { m_TraceDataArraySegmentFloat = value; }
        }
        #endregion

        #region Properties

        //Shared Properties

        internal RadioDevice RadioDeviceType { get; set; }

        /// <summary>
        /// Carrier frequency. Every offset region is placed relative to it, and every sweep slot is
        /// centered on it.
        /// </summary>
        internal double CenterFrequency { get; set; }

        /// <summary>
        /// Span of the acquired trace. SetSemSweepParameters gives every sweep slot this span, so
        /// all frequency-to-index mappings in UpdateResults use it.
        /// </summary>
        internal double EngineSpan { get; set; }

        /// <summary>
        /// Smallest trace width an offset region reads. A narrower region still integrates over its
        /// own width but takes a MinSpan-wide stretch of the trace.
        /// </summary>
        internal double MinSpan { get; set; }

        internal int CalcRefTraceLength { get; set; }

        /// <summary>
        /// Reference integration bandwidth; GetReferenceRegion clips it to ChanSpan.
        /// </summary>
        internal double ChanIntegBw { get; set; }

        internal double ChanSpan { get; set; }

        internal double ChanResBw { get; set; }

        internal Sem.FilterType ChanFilterType { get; set; }

        internal double ChanNoiseBwRatio { get; set; }

        /// <summary>
        /// When true, the reference region's measured power, PSD and peak overwrite ChanPwrRef,
        /// ChanPsdRef and ChanPeakRef during the same pass; otherwise the values set by the caller
        /// serve as references.
        /// </summary>
        internal bool ChanPwrRefState { get; set; }

        /// <summary>
        /// Reference levels that relative offset limits are built on: total power for TPRef, PSD
        /// for PSDRef and peak for SPKRef.
        /// </summary>
        internal double ChanPwrRef { get; set; }

        internal double ChanPsdRef { get; set; }

        internal double ChanPeakRef { get; set; }

        /// <summary>
        /// One entry per configured offset. Only entries whose State is true produce sweep slots,
        /// and OffsetSide decides whether the negative side, the positive side or both are
        /// measured.
        /// </summary>
        internal Sem.OffsetParameters[] OffsetParametersTable { get; set; }

        /// <summary>
        /// When true, the reference trace passes through an RRC filter with roll-off RrcFilterAlpha
        /// before its power is integrated.
        /// </summary>
        internal bool RrcFilterState { get; set; }

        internal double RrcFilterAlpha { get; set; }

        /// <summary>
        /// Chooses the level relative limits are built on, which relative peak result is reported,
        /// and whether traces are converted to density.
        /// </summary>
        internal Sem.RefType MeasType { get; set; }

        /// <summary>
        /// When true, offset regions are skipped in UpdateResults, and the reference power may come
        /// from ChanPwrRefTimeDomain.
        /// </summary>
        public bool IsTdscdmaMode { get; set; }

        public Sem.LimitState TdscdmaLimitState { get; set; }

        public RadioDevice TdscdmaRadioDevice { get; set; }

        public bool SlotActiveState { get; set; }

        /// <summary>
        /// Used as the reference power only when IsTdscdmaMode, IsIqMeasPerformed and
        /// SlotActiveState are all true.
        /// </summary>
        public double ChanPwrRefTimeDomain { get; set; }

        public bool IsIqMeasPerformed { get; set; }

        //Out
        internal double TotalRefPwr { get; set; }

        internal double PeakFreqRef { get; set; }

        internal double PSDRefLevel { get; set; }

        internal double PeakFreqRefLevel { get; set; }

        /// <summary>
        /// Output arrays indexed by result index and sized to TRACE_ARRAY_NUM: index 2+2i holds the
        /// negative side of offset i and 3+2i its positive side. Entries that are not measured in a
        /// pass keep their earlier values unless ClearResults has reset them to NaN.
        /// </summary>
        internal double[] OffsetRelIntPwr { get; set; }

        internal double[] OffsetAbsIntPwr { get; set; }

        internal double[] OffsetRelPeakPwr { get; set; }

        internal double[] OffsetAbsPeakPwr { get; set; }

        internal double[] OffsetPeakFreq { get; set; }

        internal double[] OffsetLimitDelta { get; set; }

        #endregion

        /// <summary>
        /// One holder per result index, with the reference at index 0. Holders and their limit
        /// buffers survive between measurements.
        /// </summary>
        private RegionResultHolder[] m_regionResultHolderTable = new RegionResultHolder[TRACE_ARRAY_NUM];

        #region Constructor

        /// <summary>
        /// Private, so instances come only from CreateInstance. The sweep-slot and output arrays
        /// are sized to TRACE_ARRAY_NUM once here; during a measurement only limit buffers whose
        /// length changes are allocated again.
        /// </summary>
        private WLANCombinedSEMMeasEngine(string name, System.Collections.Hashtable platformConfig)
            : base(name, platformConfig)
        {
            IsTdscdmaMode = false;
            m_semEngine = new SemEngine(true);

            m_AcqTrace = new ArraySegmentEx<float>();

            for (int i = 0; i < TRACE_ARRAY_NUM; i++)
            {
                m_regionResultHolderTable[i] = new RegionResultHolder();
            }

            // Two separate channel power engines are used: m_ChannelPowerEngine integrates each
            // region, and m_binPowerEngine computes per-bin powers for measurement-bandwidth
            // regions, so their settings stay apart.
            m_binPowerEngine = new ChannelPowerEngine();
            m_ChannelPowerEngine = new ChannelPowerEngine();
            m_SemSweepParameters = new SemSweepParameters[TRACE_ARRAY_NUM];

            this.OffsetRelIntPwr = new double[TRACE_ARRAY_NUM];
            this.OffsetAbsIntPwr = new double[TRACE_ARRAY_NUM];

            this.OffsetRelPeakPwr = new double[TRACE_ARRAY_NUM];
            this.OffsetAbsPeakPwr = new double[TRACE_ARRAY_NUM];
            this.OffsetPeakFreq = new double[TRACE_ARRAY_NUM];
            this.OffsetLimitDelta = new double[TRACE_ARRAY_NUM];
        }

        #endregion

        #region Overridden functions from VariableRBWSpectralMeasEngineBase

        /// <summary>
        /// Runs when the array manager asks for segments. m_AcqTrace is reserved again with room
        /// for 9003 points and left at zero length until a region is copied into it.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // If this object allocates segments in its constructor, it needs to
            // re-allocate in this method.
            base.OnAllocateArraySegments(sender, args);

            int measPoints = 9003;
            this.AllocSegment<float>(m_AcqTrace, measPoints).Resize(0);
        }

        #endregion

        #region Create Instance For SEm Measurement

        /// <summary>
        /// Creates the single shared instance on first use, under a lock. name and platformConfig
        /// matter only on that first call; later calls return the existing object unchanged.
        /// </summary>
        public static WLANCombinedSEMMeasEngine CreateInstance(string name, System.Collections.Hashtable platformConfig)
        {
            lock (m_SemMeasEngineObject)
            {
                if (m_semMeasEngineInstance == null)
                {
                    m_semMeasEngineInstance = new WLANCombinedSEMMeasEngine(name, platformConfig);
                }
                return m_semMeasEngineInstance;
            }
        }

        #endregion

        #region EMC Measurement Specific Calculation functions

        /// <summary>
        /// Performs the WLAN SEM specific calculations that includes :
        /// - building the sweep regions,
        /// - calculating the results of each region,
        /// - writing out the result variables.
        /// </summary>
        public void DoMeasSpecificCalculationForWLAN()
        {
            // The sweep list is rebuilt from the current properties on every call, so property
            // changes made since the last measurement take effect here.
            CheckAndBuildCombinedSweep();

            // The RRC filter engine is created only the first time a filtered reference is
            // requested and is then kept. It is sized for 9003 points, like m_AcqTrace, and
            // registered with the array manager.
            if (this.RrcFilterState && (m_RrcFilterEngine == null))
            {
                this.m_RrcFilterEngine = new FreqDomainFilterEngine(9003);
                this.m_RrcFilterEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            }

            // Slot 0 is the reference, so it runs before the offsets; when ChanPwrRefState is
            // true, the offsets then compare against the levels just measured.
            for (int i = 0; i < m_numOfTotalOffset; i++)
            {
                UpdateResults(i);
            }

            // The results variables of this class
            PopulateResultVariables();            
        }

        #endregion

        #region Virtual functions

        /// <summary>
        /// Performs calculations after the gpsa engines have finished executing.
        /// </summary>
        /// <param name="measDescriptor">measurement descriptor</param>
        protected override void DoMeasSpecificCalculations(MeasurementDescriptorBase measDescriptor)
        {
            // not applicable at this time
            return;
        }

        /// <summary>
        /// Adds one result trace for the reference RBW and one for each enabled offset's RBW, in
        /// table order. An offset enabled on both sides still adds a single trace.
        /// </summary>
        protected override void ConfigureRbw()
        {
            AddResultTrace(ChanResBw);

            foreach (Sem.OffsetParameters offsetParameters in OffsetParametersTable)
            {
                if (offsetParameters.State)
                {
                    AddResultTrace(offsetParameters.ResBw);
                }
            }           
        }
        #endregion

        #region Create Overall Sweep list for all sweeps used for FFT 

        /// <summary>
        /// Builds the GPSA sweep.
        /// </summary>
        private void CheckAndBuildCombinedSweep()
        {
            BuildConventionalSweep();
        }

        /// <summary>
        /// Builds the GPSA sweep for the conventional sweep, i.e. non custom-, non predicted scan.
        /// </summary>
        private void BuildConventionalSweep()
        {
            double amplRef = double.NaN;
            double freqOffset = double.NaN;
            double freqRef = double.NaN;

            PhysicsEnums.DetectorMode detectorTypeRef = PhysicsEnums.DetectorMode.Average;
            PhysicsEnums.DetectorMode detectorTypeMeas = PhysicsEnums.DetectorMode.Average;
            AverageType averageTypeRef = default(AverageType);

            bool vbwTypeAuto = true;

            // SetSemSweepParameters replaces the center and span it is given with CenterFrequency
            // and EngineSpan. This slot and every offset slot therefore describe the same acquired
            // trace and differ only in RBW, filter type and video bandwidth.
            SetSemSweepParameters(ref m_SemSweepParameters[0],
            this.CenterFrequency, this.ChanSpan, freqOffset, this.CalcRefTraceLength, this.ChanResBw,
            this.ChanFilterType, detectorTypeRef, freqRef, averageTypeRef, true, amplRef, 0);

            // Reuses the slot's region list if one already exists, so repeated measurements do not
            // allocate new lists.
            CreateOrClearRegionSetting(0);

            //Reference Region
            EachRegionSetting referenceRegion = GetReferenceRegion();
            this.m_SemSweepParameters[0].RegionSetting.Add(referenceRegion);

            // Counts filled slots: the reference takes slot 0 and each enabled offset side takes
            // the next one. Slots are packed this way, so a slot number does not equal its
            // region's result index.
            this.m_numOfTotalOffset = 1;

            for (int iOffsetIndex = 0; iOffsetIndex < OffsetParametersTable.Length; iOffsetIndex++)
            {
                if (OffsetParametersTable[iOffsetIndex].State)
                {

                    // Any side other than Pos measures the negative side, so a both-sides setting
                    // adds a negative slot here and a positive slot below.
                    if (OffsetParametersTable[iOffsetIndex].OffsetSide != Sem.OffsetSide.Pos)
                    {
                        double freq = 0;
                        if (OffsetParametersTable[iOffsetIndex].MeasBw > 1)
                        {
                            freq = CenterFrequency -
                                   OffsetParametersTable[iOffsetIndex].StopFreqMultiRbw;

                            SetSemSweepParameters(ref m_SemSweepParameters[m_numOfTotalOffset],
                                                  freq + OffsetParametersTable[iOffsetIndex].SpanForMultiRbw / 2,
                                                  OffsetParametersTable[iOffsetIndex].SpanForMultiRbw,
                                                  OffsetParametersTable[iOffsetIndex].SweepTime,
                                                  OffsetParametersTable[iOffsetIndex].CalcTraceLength,
                                                  OffsetParametersTable[iOffsetIndex].ResBw,
                                                  OffsetParametersTable[iOffsetIndex].RbwFilterType,
                                                  detectorTypeMeas,
                                                  OffsetParametersTable[iOffsetIndex].VideoBw,
                                                  averageTypeRef, vbwTypeAuto, amplRef - OffsetParametersTable[iOffsetIndex].RelAtten,
                                                  0);
                        }
                        else
                        {
                            freq = CenterFrequency -
                                   OffsetParametersTable[iOffsetIndex].StopFreq +
                                   OffsetParametersTable[iOffsetIndex].Span / 2;
                            SetSemSweepParameters(ref m_SemSweepParameters[m_numOfTotalOffset],
                                                  freq,
                                                  OffsetParametersTable[iOffsetIndex].Span,
                                                  OffsetParametersTable[iOffsetIndex].SweepTime,
                                                  OffsetParametersTable[iOffsetIndex].CalcTraceLength,
                                                  OffsetParametersTable[iOffsetIndex].ResBw,
                                                  OffsetParametersTable[iOffsetIndex].RbwFilterType,
                                                  detectorTypeMeas,
                                                  OffsetParametersTable[iOffsetIndex].VideoBw,
                                                  averageTypeRef, vbwTypeAuto, amplRef - OffsetParametersTable[iOffsetIndex].RelAtten,
                                                  0);
                        }

                        CreateOrClearRegionSetting(m_numOfTotalOffset);

                        // Integration bandwidth is the full offset width from StartFreq to
                        // StopFreq; for example, offsets from 10 to 20 MHz give 10 MHz.
                        double integrationBW = (OffsetParametersTable[iOffsetIndex].StopFreq -
                                                OffsetParametersTable[iOffsetIndex].StartFreq);

                        // Result index 2+2i marks the negative side of offset i, and the region is
                        // centered midway between CF−StopFreq and CF−StartFreq. Limit start and
                        // stop are passed swapped because the region's low-frequency edge is the
                        // outer offset. With StartFreq 10 MHz, StopFreq 20 MHz and a 2.44 GHz
                        // carrier, the region spans 2.42 to 2.43 GHz, and its start at 2.42 GHz
                        // takes the stop limit.
                        EachRegionSetting negativeOffsetRegion =
                            GetOffsetRegion((2 + (iOffsetIndex*2)),
                                            (CenterFrequency - OffsetParametersTable[iOffsetIndex].StartFreq) -
                                            integrationBW/2,
                                            integrationBW,
                                            (m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency -
                                             (m_SemSweepParameters[m_numOfTotalOffset].Span/2)),
                                            (m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency +
                                             (m_SemSweepParameters[m_numOfTotalOffset].Span/2)),
                                            (CenterFrequency - OffsetParametersTable[iOffsetIndex].StartFreq) -
                                             integrationBW/2,
                                            integrationBW,
                                            OffsetParametersTable[iOffsetIndex].ResBw,
                                            OffsetParametersTable[iOffsetIndex].NoiseBwRatio,
                                            OffsetParametersTable[iOffsetIndex].LimitAbsStop,
                                            OffsetParametersTable[iOffsetIndex].LimitAbsStart,
                                            OffsetParametersTable[iOffsetIndex].LimitRelStop,
                                            OffsetParametersTable[iOffsetIndex].LimitRelStart,
                                            OffsetParametersTable[iOffsetIndex].FailMask,
                                            true,
                                            OffsetParametersTable[iOffsetIndex].MeasBw);

                        // Every slot receives exactly one region, which the assertion in
                        // PopulateResultVariables relies on.
                        this.m_SemSweepParameters[m_numOfTotalOffset].RegionSetting.Add(negativeOffsetRegion);
                        this.m_numOfTotalOffset++;
                    }

                    // Any side other than Neg measures the positive side.
                    if (OffsetParametersTable[iOffsetIndex].OffsetSide != Sem.OffsetSide.Neg)
                    {
                        double freq = 0;
                        if (OffsetParametersTable[iOffsetIndex].MeasBw > 1)
                        {
                            freq = CenterFrequency +
                                   OffsetParametersTable[iOffsetIndex].StartFreqMultiRbw;

                            SetSemSweepParameters(ref m_SemSweepParameters[m_numOfTotalOffset],
                                                  freq + OffsetParametersTable[iOffsetIndex].SpanForMultiRbw / 2,
                                                  OffsetParametersTable[iOffsetIndex].SpanForMultiRbw,
                                                  OffsetParametersTable[iOffsetIndex].SweepTime,
                                                  OffsetParametersTable[iOffsetIndex].CalcTraceLength,
                                                  OffsetParametersTable[iOffsetIndex].ResBw,
                                                  OffsetParametersTable[iOffsetIndex].RbwFilterType,
                                                  detectorTypeMeas,
                                                  OffsetParametersTable[iOffsetIndex].VideoBw,
                                                  averageTypeRef, vbwTypeAuto, amplRef - OffsetParametersTable[iOffsetIndex].RelAtten,
                                                  0);
                        }
                        else
                        {
                            freq = CenterFrequency +
                                   OffsetParametersTable[iOffsetIndex].StartFreq +
                                   OffsetParametersTable[iOffsetIndex].Span / 2;
                            SetSemSweepParameters(ref m_SemSweepParameters[m_numOfTotalOffset],
                                                  freq,
                                                  OffsetParametersTable[iOffsetIndex].Span,
                                                  OffsetParametersTable[iOffsetIndex].SweepTime,
                                                  OffsetParametersTable[iOffsetIndex].CalcTraceLength,
                                                  OffsetParametersTable[iOffsetIndex].ResBw,
                                                  OffsetParametersTable[iOffsetIndex].RbwFilterType,
                                                  detectorTypeMeas,
                                                  OffsetParametersTable[iOffsetIndex].VideoBw,
                                                  averageTypeRef, vbwTypeAuto, amplRef - OffsetParametersTable[iOffsetIndex].RelAtten,
                                                  0);
                        }

                        CreateOrClearRegionSetting(m_numOfTotalOffset);

                        double integrationBW = (OffsetParametersTable[iOffsetIndex].StopFreq - OffsetParametersTable[iOffsetIndex].StartFreq);
                        // Result index 3+2i marks the positive side. The region runs from
                        // CF+StartFreq to CF+StopFreq, so the limits keep their natural
                        // start-to-stop order.
                        EachRegionSetting positiveOffsetRegion =
                                GetOffsetRegion((3 + (iOffsetIndex * 2)),
                                                (CenterFrequency + OffsetParametersTable[iOffsetIndex].StartFreq +
                                                 integrationBW / 2),
                                                integrationBW,
                                                (m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency -
                                                 (m_SemSweepParameters[m_numOfTotalOffset].Span / 2)),
                                                (m_SemSweepParameters[m_numOfTotalOffset].CenterFrequency +
                                                 (m_SemSweepParameters[m_numOfTotalOffset].Span / 2)),
                                                (CenterFrequency + OffsetParametersTable[iOffsetIndex].StartFreq +
                                                 integrationBW / 2),
                                                integrationBW,
                                                OffsetParametersTable[iOffsetIndex].ResBw,
                                                OffsetParametersTable[iOffsetIndex].NoiseBwRatio,
                                                OffsetParametersTable[iOffsetIndex].LimitAbsStart,
                                                OffsetParametersTable[iOffsetIndex].LimitAbsStop,
                                                OffsetParametersTable[iOffsetIndex].LimitRelStart,
                                                OffsetParametersTable[iOffsetIndex].LimitRelStop,
                                                OffsetParametersTable[iOffsetIndex].FailMask,
                                                false,
                                                OffsetParametersTable[iOffsetIndex].MeasBw);
                        this.m_SemSweepParameters[m_numOfTotalOffset].RegionSetting.Add(positiveOffsetRegion);

                        this.m_numOfTotalOffset++;
                    }
                }
            }
        }

        /// <summary>
        /// Stores center, span, RBW, filter type and video bandwidth in the slot, then sets span
        /// and center to EngineSpan and CenterFrequency so that every slot maps onto the one
        /// acquired trace in UpdateResults. The parameter is passed by ref so that the array
        /// element itself is updated rather than a copy of the struct.
        /// </summary>
        private void SetSemSweepParameters(ref SemSweepParameters semSweepParameters,
            double centerFrequency, double span, double sweepTime,
            int dataAmount, double resolutionBW,
            Sem.FilterType resolutionBWType,
            PhysicsEnums.DetectorMode detMode, double videoBW, AverageType vbwAvgType, bool vbwAvgTypeAuto,
            double mechAttenuation, double minPosOffsetFreq)
        {
            semSweepParameters.CenterFrequency = centerFrequency;
            semSweepParameters.Span = span;
            semSweepParameters.ResolutionBW = resolutionBW;
            semSweepParameters.ResolutionBWType = resolutionBWType;
            semSweepParameters.VideoBW = videoBW;

            semSweepParameters.Span = EngineSpan;
            semSweepParameters.CenterFrequency = CenterFrequency;


            return;
        }

        // We reuse the list every SEM measurement to eliminate the memory allocation

        private void CreateOrClearRegionSetting(int index)
        {
            // Struct entries in a new array start with a null list; later calls clear that list
            // and reuse it.
            if (m_SemSweepParameters[index].RegionSetting == null)
            {
                m_SemSweepParameters[index].RegionSetting = new List<EachRegionSetting>();
            }
            else
            {
                this.m_SemSweepParameters[index].RegionSetting.Clear();
            }
        }

        /// <summary>
        /// The reference region's trace covers ChanSpan around the carrier, and its integration
        /// bandwidth is clipped to that span, so ChanIntegBw 20 MHz with ChanSpan 15 MHz gives 15
        /// MHz. Only the reference carries the RRC settings.
        /// </summary>
        private EachRegionSetting GetReferenceRegion()
        {
            EachRegionSetting retValue = new EachRegionSetting();

            retValue.ResultOffsetIndex = 0;
            retValue.CenterFrequency = this.CenterFrequency;
            retValue.Span = ChanSpan;
            retValue.CPE_TraceStartFrequency = CenterFrequency - ChanSpan / 2;
            retValue.CPE_TraceStopFrequency = CenterFrequency + ChanSpan / 2;
            retValue.CPE_IbwCenterFrequency = CenterFrequency;
            double integ = ChanIntegBw;
            if (integ >= ChanSpan)
            {
                integ = ChanSpan;
            }
            retValue.CPE_IntegrationBW = integ;
            retValue.CPE_ResolutionBW = ChanResBw;
            retValue.CPE_NoiseBW = ChanNoiseBwRatio;
            retValue.MeasBW = 1;
            retValue.IsReference = true;
            retValue.IsRrcFilter = this.RrcFilterState;
            retValue.RrcFilterAlpha = this.RrcFilterAlpha;

            return retValue;
        }

        /// <summary>
        /// Builds an offset region. Limits, fail mask, side and measurement bandwidth are stored as
        /// given, RRC filtering is off, and the trace bounds passed in are replaced below by bounds
        /// derived from the region's own center and span.
        /// </summary>
        private EachRegionSetting GetOffsetRegion(int resultOffsetIndex, double centerFrequency, double span,
                                     double traceStartFrequency, double traceStopFrequency,
                                     double ibwCenterFrequency, double integrationBW,
                                     double resolutionBW, double noiseBW,
                                     double limitAbsStart, double limitAbsStop, double limitRelStart, double limitRelStop,
                                     Sem.FailMask fmask, bool isNeg, int measBW)
        {
            EachRegionSetting retValue;

            retValue.ResultOffsetIndex = resultOffsetIndex;

            retValue.CenterFrequency = centerFrequency;
            retValue.Span = span;
            retValue.CPE_TraceStartFrequency = traceStartFrequency;
            retValue.CPE_TraceStopFrequency = traceStopFrequency;
            retValue.CPE_IbwCenterFrequency = ibwCenterFrequency;
            retValue.CPE_IntegrationBW = integrationBW;
            retValue.CPE_ResolutionBW = resolutionBW;
            retValue.CPE_NoiseBW = noiseBW;
            retValue.LimitAbsStart = limitAbsStart;
            retValue.LimitAbsStop = limitAbsStop;
            retValue.LimitRelStart = limitRelStart;
            retValue.LimitRelStop = limitRelStop;
            retValue.FMask = fmask;
            retValue.IsNeg = isNeg;
            retValue.MeasBW = measBW;

            retValue.IsReference = false;
            retValue.IsRrcFilter = false;
            retValue.RrcFilterAlpha = 0.5;

            // A region narrower than MinSpan reads a MinSpan-wide trace around its center while
            // integrating only over its own span. With Span 1 MHz and MinSpan 2 MHz, the trace
            // covers the center ±1 MHz and the integration bandwidth stays 1 MHz.
            if (retValue.Span < MinSpan)
            {
                retValue.CPE_TraceStartFrequency = retValue.CenterFrequency - MinSpan / 2;
                retValue.CPE_TraceStopFrequency = retValue.CenterFrequency + MinSpan / 2;
            }
            else
            {
                retValue.CPE_TraceStartFrequency = retValue.CenterFrequency - retValue.Span / 2;
                retValue.CPE_TraceStopFrequency = retValue.CenterFrequency + retValue.Span / 2;
            }

            return retValue;
        }

        #endregion

        #region Calculation per sweep
        /// <summary>
        /// Updates the sweep results with calculation specific to sem measurement.
        /// </summary>
        /// <param name="traceIndex">Index of the changed trace</param>
        private void UpdateResults(int traceIndex)
        {
            TraceHolder traces;
            ChannelPowerEngine channelPowerEngine = m_ChannelPowerEngine;
            SemSweepParameters semSweepParameters = m_SemSweepParameters[traceIndex];

            // Every sweep slot reads the same acquired trace; slots differ only in the regions
            // they select from it.
            traces.AcqTraceBuffer = TraceDataArraySegmentFloat;

            int index;
            for (index = 0; index < semSweepParameters.RegionSetting.Count; index++)
            {
                // currentRegion is a copy of the stored struct. The bound snapping and
                // integration-bandwidth narrowing below change only this pass's copy, and the
                // stored region keeps its nominal values for the next measurement.
                EachRegionSetting currentRegion = semSweepParameters.RegionSetting[index];
                int outputResultsIndex = currentRegion.ResultOffsetIndex;

                // copy first
                if (semSweepParameters.CenterFrequency == currentRegion.CenterFrequency && semSweepParameters.Span == currentRegion.Span)
                {
                    // When the region has exactly the sweep's own center and span, the whole trace
                    // is used unchanged.
                    traces.AcqTraceBuffer.CopyTo(m_AcqTrace);
                }
                else if ((currentRegion.MeasBW > 1) && 
                    (currentRegion.CPE_TraceStartFrequency == (semSweepParameters.CenterFrequency - semSweepParameters.Span / 2.0)) &&
                    (currentRegion.CPE_TraceStopFrequency == (semSweepParameters.CenterFrequency + semSweepParameters.Span / 2.0)))
                {
                    // A measurement-bandwidth region whose trace bounds match the sweep bounds
                    // exactly also takes the whole trace, with no index mapping.
                    traces.AcqTraceBuffer.CopyTo(m_AcqTrace);
                }
                else
                {
                    // actual measurement bandwidth region
                    double SemTraceStartFrequency = semSweepParameters.CenterFrequency - semSweepParameters.Span / 2.0;
                    double SemTraceStopFrequency = semSweepParameters.CenterFrequency + semSweepParameters.Span / 2.0;
                    // Points map linearly onto frequency: index = (f − sweep start) / sweep span ×
                    // (aryLen − 1).
                    int aryLen = Convert.ToInt32(traces.AcqTraceBuffer.Length);
                    int loopMin, loopMax;

                    // Reference and measurement-bandwidth regions round outward and take any
                    // partly covered point; other offset regions round inward so every copied
                    // point lies inside the region. With 1001 points over 2.39–2.49 GHz (100 kHz
                    // apart), a start of 2.42005 GHz maps to 300.5, which gives 300 outward and
                    // 301 inward. EPSILON keeps an exact grid frequency such as 2.42 GHz at index
                    // 300 despite round-off.
                    if (currentRegion.IsReference || (currentRegion.MeasBW > 1))
                    {
                        loopMin = (int)Math.Floor((currentRegion.CPE_TraceStartFrequency - SemTraceStartFrequency) / (SemTraceStopFrequency - SemTraceStartFrequency) * (aryLen - 1) + EPSILON);
                        loopMax = (int)Math.Ceiling((currentRegion.CPE_TraceStopFrequency - SemTraceStartFrequency) / (SemTraceStopFrequency - SemTraceStartFrequency) * (aryLen - 1) - EPSILON);
                    }
                    else
                    {
                        loopMin = (int)Math.Ceiling((currentRegion.CPE_TraceStartFrequency - SemTraceStartFrequency) / (SemTraceStopFrequency - SemTraceStartFrequency) * (aryLen - 1) - EPSILON);
                        loopMax = (int)Math.Floor((currentRegion.CPE_TraceStopFrequency - SemTraceStartFrequency) / (SemTraceStopFrequency - SemTraceStartFrequency) * (aryLen - 1) + EPSILON);
                    }

                    // Indices are clamped to the trace, so a region reaching past the acquired
                    // span is cut at the trace edges.
                    if (loopMin < 0)
                    {
                        loopMin = 0;
                    }

                    if (loopMax > (aryLen - 1))
                    {
                        loopMax = aryLen - 1;
                    }

                    // Copies points loopMin through loopMax, loopMax − loopMin + 1 of them, into
                    // m_AcqTrace starting at its first element.
                    traces.AcqTraceBuffer.CopyTo<float>(m_AcqTrace, loopMin, 0, loopMax - loopMin + 1, true);

                    // The region's trace bounds are snapped to the frequencies of the first and
                    // last copied points, so the frequency math that follows matches the grid of
                    // m_AcqTrace.
                    currentRegion.CPE_TraceStartFrequency = (semSweepParameters.Span * loopMin / (aryLen - 1)) + SemTraceStartFrequency;
                    currentRegion.CPE_TraceStopFrequency = (semSweepParameters.Span * loopMax / (aryLen - 1)) + SemTraceStartFrequency;

                    // If the integration range now extends past the snapped bounds, it is narrowed
                    // symmetrically around its center to the distance to the nearer edge. For
                    // example, center 2.425 GHz, IBW 10 MHz and snapped bounds 2.4201–2.4299 GHz
                    // give a half width of 4.9 MHz and an IBW of 9.8 MHz.
                    if (
                        (currentRegion.CPE_IbwCenterFrequency - (currentRegion.CPE_IntegrationBW / 2.0) < currentRegion.CPE_TraceStartFrequency) 
                        || 
                        (currentRegion.CPE_IbwCenterFrequency + (currentRegion.CPE_IntegrationBW / 2.0) > currentRegion.CPE_TraceStopFrequency))
                    {
                        double ibw_half_width = Math.Min(currentRegion.CPE_IbwCenterFrequency - currentRegion.CPE_TraceStartFrequency,
                       currentRegion.CPE_TraceStopFrequency - currentRegion.CPE_IbwCenterFrequency);
                        currentRegion.CPE_IntegrationBW = ibw_half_width + ibw_half_width;
                    }
                }

                // Reference region: measures channel power, PSD and peak, may update the shared
                // reference levels, and builds its limit lines.
                if (currentRegion.IsReference)
                {

                    double region_f_st = currentRegion.CPE_TraceStartFrequency;
                    double region_f_end = currentRegion.CPE_TraceStopFrequency;

                    RegionResultHolder regionResultHolder = this.m_regionResultHolderTable[currentRegion.ResultOffsetIndex];

                    int ibwRange_idx_st;
                    int ibwRange_idx_end;

                    //RRC Filter                    
                    if (currentRegion.IsRrcFilter)
                    {
                        //To make it sure that Integration BW range is inside of filter range
                        double filter_center_freq = (region_f_st + region_f_end) / 2.0;

                        // The filter is centered on the middle of the region's trace and shifted
                        // by FilterOffset to the integration center; its symbol rate is set to the
                        // integration bandwidth.
                        this.m_RrcFilterEngine.FilterType = FreqDomainFilterEngine.FilterShape.RRC;
                        this.m_RrcFilterEngine.RollOffFactor = currentRegion.RrcFilterAlpha;
                        this.m_RrcFilterEngine.SymbolRate = currentRegion.CPE_IntegrationBW;
                        this.m_RrcFilterEngine.FilterOffset = currentRegion.CPE_IbwCenterFrequency - filter_center_freq;
                        this.m_RrcFilterEngine.Enabled = currentRegion.IsRrcFilter;
                        this.m_RrcFilterEngine.CenterFrequency = filter_center_freq;
                        this.m_RrcFilterEngine.Span = region_f_end - region_f_st;
                        this.m_RrcFilterEngine.InSpectrumArraySegmentFloat = m_AcqTrace;
                        this.m_RrcFilterEngine.NumberOfPoints = this.m_AcqTrace.Length;
                        this.m_RrcFilterEngine.ValidSweptPoints = this.m_AcqTrace.Length;
                        this.m_RrcFilterEngine.Setup();
                        this.m_RrcFilterEngine.Execute();

                        // Power is then integrated over the filtered spectrum rather than over
                        // m_AcqTrace.
                        channelPowerEngine.TraceDataArraySegmentFloat = m_RrcFilterEngine.OutSpectrumArraySegmentFloat;

                        // The integration width becomes twice the filter's reported passband
                        // frequency, capped at the region's span.
                        double filterPassband = m_RrcFilterEngine.OutPassBandFrequency * 2.0;
                        if (filterPassband > currentRegion.Span)
                        {
                            filterPassband = currentRegion.Span;
                        }

                        channelPowerEngine.IntegrationBW = filterPassband;

                    }
                    else
                    {
                        channelPowerEngine.TraceDataArraySegmentFloat = m_AcqTrace;
                        channelPowerEngine.IntegrationBW = currentRegion.CPE_IntegrationBW;
                    }
                    // Integration-range indices round inward (Ceiling on the start, Floor on the
                    // end) on the index scale of m_AcqTrace over region_f_st to region_f_end.
                    ibwRange_idx_st = (int)Math.Ceiling((currentRegion.CPE_IbwCenterFrequency - (channelPowerEngine.IntegrationBW * 0.5) - region_f_st) / (region_f_end - region_f_st) * (m_AcqTrace.Length - 1) - EPSILON);
                    ibwRange_idx_end = (int)Math.Floor((currentRegion.CPE_IbwCenterFrequency + (channelPowerEngine.IntegrationBW * 0.5) - region_f_st) / (region_f_end - region_f_st) * (m_AcqTrace.Length - 1) + EPSILON);
                    // An integration range narrower than one point spacing can round to an empty
                    // range; it then falls back to the single point nearest the integration
                    // center. With 101 points over 20 MHz (200 kHz apart) and a 100 kHz range
                    // centered 10.06 MHz above the start, the indices are 50.05 to 50.55, which
                    // round to 51 and 50, so point 50 is used alone.
                    if (ibwRange_idx_end < ibwRange_idx_st)
                    {
                        ibwRange_idx_st = (int)Math.Round((currentRegion.CPE_IbwCenterFrequency - region_f_st) / (region_f_end - region_f_st) * (m_AcqTrace.Length - 1));
                        ibwRange_idx_end = ibwRange_idx_st;
                    }

                    // The SEM engine searches only the integration range, and it searches the
                    // unfiltered m_AcqTrace even when RRC filtering is on.
                    m_semEngine.CurrentTraceArraySegmentFloat = m_AcqTrace;
                    m_semEngine.StartOffset = ibwRange_idx_st;
                    m_semEngine.CalculateLength = ibwRange_idx_end - ibwRange_idx_st + 1;
                    m_semEngine.Execute();

                    channelPowerEngine.TraceStartFrequency = region_f_st;
                    channelPowerEngine.TraceStopFrequency = region_f_end;
                    channelPowerEngine.IbwCenterFrequency = currentRegion.CPE_IbwCenterFrequency;
                    channelPowerEngine.ResolutionBW = currentRegion.CPE_ResolutionBW;
                    channelPowerEngine.NoiseBW = currentRegion.CPE_NoiseBW;

                    // Setup is called after every property above is assigned, and Execute follows;
                    // ChannelPower and PowerSpectralDensity are read from the engine afterwards.
                    channelPowerEngine.Setup();
                    channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));

                    if (m_IsMsr == false)
                    {
                        // PeakIndex is converted to frequency on the grid of the whole region
                        // trace, counting from region_f_st in steps of the point spacing.
                        regionResultHolder.OffsetResultsMinMarginFrequency = region_f_st + m_semEngine.PeakIndex * ((region_f_end - region_f_st) / (m_AcqTrace.Length - 1));
                        regionResultHolder.OffsetResultsMinMarginLevel = m_semEngine.PeakResPower;

                        double refPower = channelPowerEngine.ChannelPower;
                        // For TD-SCDMA with a completed IQ measurement and an active slot, the
                        // time-domain reference power replaces the spectral channel power.
                        if (IsTdscdmaMode && IsIqMeasPerformed && SlotActiveState)
                        {
                            refPower = this.ChanPwrRefTimeDomain;
                        }
                        regionResultHolder.OffsetResultsIntegLevel = refPower;
                        regionResultHolder.OffsetResultsPSD = channelPowerEngine.PowerSpectralDensity;

                        // Copies the new reference results into the shared reference levels, which
                        // offset regions processed later in this pass read.
                        if (ChanPwrRefState)
                        {
                            ChanPwrRef = regionResultHolder.OffsetResultsIntegLevel;
                            ChanPsdRef = regionResultHolder.OffsetResultsPSD;
                            ChanPeakRef = regionResultHolder.OffsetResultsMinMarginLevel;
                        }
                    }


                    // PSD Ref/Limit case, Need to change data for displaying Ref
                    if (MeasType == Sem.RefType.PSDRef)
                    {
                        // In PSD reference mode the reference trace is converted from power per
                        // RBW to density by subtracting 10·log10(RBW), so a 100 kHz RBW subtracts
                        // 50 dB. The power results have already been stored at this point and are
                        // not changed by it.
                        float logrbw = -(float)(10.0 * Math.Log10(ChanResBw));
                        for (int i = 0; i < m_AcqTrace.Length; i++)
                        {
                            m_AcqTrace[i] += logrbw;
                        }
                    }

                    // Limit buffers are reallocated only when their length differs from the trace
                    // length.
                    if (regionResultHolder.CalcOffsetLimitAbsTrace.Length != m_AcqTrace.Length ||
                        regionResultHolder.CalcOffsetLimitRelTrace.Length != m_AcqTrace.Length)
                    {
                        int arrayLength = m_AcqTrace.Length;

                        regionResultHolder.CalcOffsetLimitAbsTrace = new ArraySegmentEx<float>();
                        this.AllocSegment<float>(regionResultHolder.CalcOffsetLimitAbsTrace, arrayLength);

                        regionResultHolder.CalcOffsetLimitRelTrace = new ArraySegmentEx<float>();
                        this.AllocSegment<float>(regionResultHolder.CalcOffsetLimitRelTrace, arrayLength);

                    }
                    // The reference region's absolute limit line is a flat 999.
                    CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitAbsTrace, 0.0, 999.0, 999.0);

                    // Only in SPKRef mode with m_IsMsr false does the reference get a relative
                    // line, flat at its measured peak level; otherwise that line is also a flat
                    // 999.
                    if (MeasType == Sem.RefType.SPKRef)
                    {
                        if (m_IsMsr == false)
                        {
                            CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitRelTrace, 0.0, regionResultHolder.OffsetResultsMinMarginLevel, regionResultHolder.OffsetResultsMinMarginLevel);
                        }
                        else
                        {
                            CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitRelTrace, 0.0, 999.0, 999.0);
                        }
                    }
                    else
                    {
                        CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitRelTrace, 0.0, 999.0, 999.0);
                    }

                    UpdateMergeTrace(m_AcqTrace,
                        regionResultHolder.CalcOffsetLimitAbsTrace,
                        regionResultHolder.CalcOffsetLimitRelTrace,
                        region_f_st, region_f_end);

                }
                else
                {

                    // cf_st and cf_ed are the nominal region bounds from the stored center and
                    // span, before any snapping.
                    double cf_st = currentRegion.CenterFrequency - (currentRegion.Span) / 2;
                    double cf_ed = currentRegion.CenterFrequency + (currentRegion.Span) / 2;

                    double dLimitAbsStart = currentRegion.LimitAbsStart;
                    double dLimitAbsStop = currentRegion.LimitAbsStop;
                    double dLimitRelStart = currentRegion.LimitRelStart;
                    double dLimitRelStop = currentRegion.LimitRelStop;
                    double dSpan = currentRegion.Span;
                    double dBinSpan = dSpan;
                    double dRbw = semSweepParameters.ResolutionBW;
                    
                    int measBw = currentRegion.MeasBW;
                    bool isNeg = currentRegion.IsNeg;

                    Sem.FailMask eFailMask = currentRegion.FMask;

                    //Reference Value
                    double dChanPwrRef = ChanPwrRef;
                    double dChanPsdRef = ChanPsdRef;
                    double dChanPeakRef = ChanPeakRef;

                    // Offset regions are evaluated only outside TD-SCDMA mode; in that mode their
                    // result holders keep whatever they held before.
                    if (IsTdscdmaMode == false)
                    {
                        channelPowerEngine.TraceStartFrequency = currentRegion.CPE_TraceStartFrequency;
                        channelPowerEngine.TraceStopFrequency = currentRegion.CPE_TraceStopFrequency;
                        channelPowerEngine.IbwCenterFrequency = currentRegion.CPE_IbwCenterFrequency;
                        channelPowerEngine.IntegrationBW = currentRegion.CPE_IntegrationBW;
                        channelPowerEngine.ResolutionBW = currentRegion.CPE_ResolutionBW;
                        channelPowerEngine.NoiseBW = currentRegion.CPE_NoiseBW;

                        // With a measurement bandwidth above one, channel power comes from the
                        // copied region trace, and then m_AcqTrace is rebuilt as a trace of bin
                        // powers.
                        if (measBw > 1)
                        {
                            channelPowerEngine.TraceDataArraySegmentFloat = m_AcqTrace;
                            channelPowerEngine.Setup();
                            channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));

                            // The bin power engine is given the whole acquired trace and its full
                            // frequency range rather than the region copy.
                            m_binPowerEngine.TraceStartFrequency = semSweepParameters.CenterFrequency - semSweepParameters.Span / 2;
                            m_binPowerEngine.TraceStopFrequency = semSweepParameters.CenterFrequency + semSweepParameters.Span / 2;
                            m_binPowerEngine.TraceDataArraySegmentFloat = traces.AcqTraceBuffer;

                            MeasBwTraceCompensate(m_AcqTrace, dRbw, measBw, currentRegion.CPE_NoiseBW, cf_st, cf_ed);
                        }
                        else
                        {
                            channelPowerEngine.TraceDataArraySegmentFloat = m_AcqTrace;
                            channelPowerEngine.Setup();
                            channelPowerEngine.Execute(typeof(ArraySegmentEx<float>));

                            // The original start limits and start frequency are kept so that the
                            // stop-side interpolation below uses the unadjusted line.
                            double dTempLimitAbsStart = dLimitAbsStart;
                            double dTempLimitRelStart = dLimitRelStart;
                            double dTempCf_st = cf_st;

                            // When snapping moved the trace start, the limits are interpolated
                            // along the nominal line to the new bound. For a region of 2.42–2.43
                            // GHz with absolute limits −30 to −40, a snapped start of 2.4201 GHz
                            // gives a ratio of 0.01 and a start limit of −30.1.
                            if (isEqual(currentRegion.CPE_TraceStartFrequency, cf_st) == false)
                            {
                                double ratio = (currentRegion.CPE_TraceStartFrequency - cf_st) / (cf_ed - cf_st);
                                dLimitAbsStart += ratio * (dLimitAbsStop - dLimitAbsStart);
                                dLimitRelStart += ratio * (dLimitRelStop - dLimitRelStart);
                                cf_st = currentRegion.CPE_TraceStartFrequency;
                            }
                            if (isEqual(currentRegion.CPE_TraceStopFrequency, cf_ed) == false)
                            {
                                // The stop ratio is measured from the nominal stop and divided by
                                // the nominal width, and the slope uses the original start limits.
                                // For the same region, a snapped stop of 2.4299 GHz gives a ratio
                                // of −0.01 and a stop limit of −39.9.
                                double ratio = (currentRegion.CPE_TraceStopFrequency - cf_ed) / (cf_ed - dTempCf_st);
                                dLimitAbsStop += ratio * (dLimitAbsStop - dTempLimitAbsStart);
                                dLimitRelStop += ratio * (dLimitRelStop - dTempLimitRelStart);
                                cf_ed = currentRegion.CPE_TraceStopFrequency;
                            }
                        }
                        int outputDataLength = m_AcqTrace.Length;

                        // Offset results go into the holder at the region's result index, not the
                        // sweep slot number.
                        RegionResultHolder regionResultHolder = m_regionResultHolderTable[currentRegion.ResultOffsetIndex];

                        regionResultHolder.OffsetResultsIntegLevel = channelPowerEngine.ChannelPower;
                        regionResultHolder.OffsetResultsPSD = channelPowerEngine.PowerSpectralDensity;

                        float logrbw = 0;

                        // In PSD mode the trace and any absolute limit are both shifted by
                        // −10·log10(RBW × measBw), so with RBW 100 kHz and measBw 10 they drop by
                        // 60 dB. Relative limits built on ChanPsdRef are not shifted.
                        if (MeasType == Sem.RefType.PSDRef)
                        {
                            logrbw = (float)(-(10 * Math.Log10(dRbw * measBw)));
                            for (int i = 0; i < m_AcqTrace.Length; i ++)
                            {
                                m_AcqTrace[i] += logrbw;
                            }
                        }
                        //Create Offset Limit trace in Abs.Mode
                        if (regionResultHolder.CalcOffsetLimitAbsTrace.Length != outputDataLength)
                        {
                            // All three buffers are reallocated together when the absolute
                            // buffer's length differs from the current trace length, for example
                            // after measurement-bandwidth compensation has changed it.
                            regionResultHolder.CalcOffsetLimitAbsTrace = new ArraySegmentEx<float>();
                            regionResultHolder.CalcOffsetLimitRelTrace = new ArraySegmentEx<float>();
                            regionResultHolder.CalcOffsetLimitTraceForMinMargin = new ArraySegmentEx<float>();
                            this.AllocSegment<float>(regionResultHolder.CalcOffsetLimitAbsTrace, outputDataLength);
                            this.AllocSegment<float>(regionResultHolder.CalcOffsetLimitRelTrace, outputDataLength);
                            this.AllocSegment<float>(regionResultHolder.CalcOffsetLimitTraceForMinMargin, outputDataLength);
                        }

                        // A RELative mask gives the absolute line a flat 999;
                        // CreateOffsetLimitForCalcMinMargin then copies only the relative line.
                        if (eFailMask == Sem.FailMask.RELative)
                        {
                            CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitAbsTrace,
                                                   0.0,
                                                   999,
                                                   999);
                        }
                        else
                        {
                            // Other masks get a straight absolute line from the start limit to the
                            // stop limit across all points.
                            CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitAbsTrace, 0.0,
                                                       dLimitAbsStart, dLimitAbsStop);

                            if (MeasType == Sem.RefType.PSDRef)
                            {
                                for (int i = 0; i < m_AcqTrace.Length; i++)
                                {
                                    regionResultHolder.CalcOffsetLimitAbsTrace[i] += logrbw;
                                }                                
                            }
                        }
                        //Create Offset Limit trace in Rel.Mode
                        if (eFailMask == Sem.FailMask.ABSolute)
                        {
                            CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitRelTrace,
                                                   0.0,
                                                   999,
                                                   999);
                        }
                        else
                        {
                            // The relative line is offset by the reference level that matches
                            // MeasType; TPRef and any other value use total channel power.
                            double refLevel = 0;

                            switch (MeasType)
                            {
                                case Sem.RefType.PSDRef:
                                    refLevel = dChanPsdRef;
                                    break;
                                case Sem.RefType.SPKRef:
                                    refLevel = dChanPeakRef;
                                    break;
                                case Sem.RefType.TPRef:
                                default:
                                    refLevel = dChanPwrRef;
                                    break;
                            }

                            CreateOffsetLimitTrace(regionResultHolder.CalcOffsetLimitRelTrace, refLevel,
                                                   dLimitRelStart, dLimitRelStop);
                        }
                        //calculate dACPLimitForCalcMinMargin trace
                        CreateOffsetLimitForCalcMinMargin(regionResultHolder.CalcOffsetLimitTraceForMinMargin,
                                                regionResultHolder.CalcOffsetLimitAbsTrace,
                                                regionResultHolder.CalcOffsetLimitRelTrace,
                                                eFailMask);
                        //CalcMinMargin
                        int minMarginIndex;
                        // Finds the point with the largest trace-minus-limit value; its index
                        // gives the frequency below.
                        CalcMinMargin(regionResultHolder, out minMarginIndex, m_AcqTrace,
                                      regionResultHolder.CalcOffsetLimitTraceForMinMargin);

                        // The worst-margin index is mapped onto cf_st..cf_ed, which are the
                        // snapped bounds for ordinary regions and the nominal bounds for
                        // measurement-bandwidth regions. For example, index 50 of 101 over
                        // 2.42–2.43 GHz gives 2.425 GHz.
                        if (outputDataLength > 1)
                        {
                            regionResultHolder.OffsetResultsMinMarginFrequency = cf_st +
                                minMarginIndex * ((cf_ed - cf_st) / (outputDataLength - 1));
                        }
                        else
                        {
                            regionResultHolder.OffsetResultsMinMarginFrequency = cf_st;
                        }
                        
                        // In SPKRef mode the PSD result is replaced by the trace level at the
                        // worst-margin point.
                        if (MeasType == Sem.RefType.SPKRef)
                        {
                            regionResultHolder.OffsetResultsPSD = regionResultHolder.OffsetResultsMinMarginLevel;
                        }


                        UpdateMergeTrace(m_AcqTrace,
                            regionResultHolder.CalcOffsetLimitAbsTrace,
                            regionResultHolder.CalcOffsetLimitRelTrace, cf_st, cf_ed);
                    }

                }
            }
        }

        /// <summary>
        /// Rebuilds outputAarray as a bin-power trace over startFrequency..stopFrequency, using the
        /// same point spacing as the full acquired trace. Each output point is the power the bin
        /// power engine integrates over rbw × measBw around that frequency. m_binPowerEngine must
        /// already hold the full trace and its frequency range.
        /// </summary>
        private void MeasBwTraceCompensate(ArraySegmentEx<float> outputAarray, double rbw, int measBw, double noiseBw, double startFrequency, double stopFrequency)
        {
            int count = m_binPowerEngine.TraceDataArraySegmentFloat.Length;
            double dTemp = m_binPowerEngine.TraceStopFrequency - m_binPowerEngine.TraceStartFrequency;

            double bw;
            double span;

            bw = rbw * measBw;

            span = (stopFrequency - startFrequency);
            double temp = dTemp / span;

            int dataNum;
            // The point count keeps the full trace's spacing: 1001 points over a 100 MHz sweep
            // with a 10 MHz region gives 1000 / 10 + 1 = 101 points. The cast truncates, so a
            // region that is not an exact fraction of the sweep rounds the count down.
            dataNum = (int)((count - 1) / temp) + 1;

            if (outputAarray.Length != dataNum)
                outputAarray.Resize(dataNum);

            m_binPowerEngine.IntegrationBW = bw;
            m_binPowerEngine.ResolutionBW = rbw;
            m_binPowerEngine.NoiseBW = noiseBw;

            //For compensate VNM Bin Power starting and ending point.
            double f_st = startFrequency - (bw * 0.5) + rbw * 0.5;
            // f_st and f_ed widen the region on each side by half the measurement bandwidth minus
            // half an RBW; with rbw 100 kHz and measBw 10, each bound moves outward by 450 kHz.
            double f_ed = stopFrequency + (bw * 0.5) - rbw * 0.5;

            double step = 0;

            // With a single point the step stays zero and only startFrequency is measured.
            if (dataNum > 1)
                step = (stopFrequency - startFrequency) / (dataNum - 1);

            // Output point k lies at startFrequency + k × step and takes the engine's ChannelPower
            // after CalculateBinPower.
            for (int k = 0; k < dataNum; k++)
            {
                m_binPowerEngine.CalculateBinPower(startFrequency + step * k, f_st, f_ed);

                outputAarray[k] = (float)m_binPowerEngine.ChannelPower;
            }
        }

        private void UpdateMergeTrace(ArraySegmentEx<float> inTrace, ArraySegmentEx<float> limitAbsTrace,
            ArraySegmentEx<float> limitRelTrace, double inTraceStartFreq, double inTraceStopFreq)
        {
        }

        /// <summary>
        /// Fills outTrace with a straight line from refPower + startLevel to refPower + stopLevel.
        /// The point count comes from m_AcqTrace, so outTrace must be at least that long. A single
        /// point gets refPower + startLevel, and an empty trace writes nothing. With refPower −10,
        /// start −20, stop −30 and 11 points, the line runs −30, −31 … −40.
        /// </summary>
        private void CreateOffsetLimitTrace(ArraySegmentEx<float> outTrace, double refPower, double startLevel, double stopLevel)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "> CreateOffsetLimitTrace", "SEM");
            int i = 0;
            double stepLevel = 0;
            int dataAmount = m_AcqTrace.Length;
            double limitLevel = 0;

            if (dataAmount > 1)
            {
                stepLevel = (refPower + stopLevel - (refPower + startLevel)) / (dataAmount-1);
            }

            for (i = 0; i < dataAmount; i++)
            {
                limitLevel = refPower + startLevel + stepLevel * i;
                outTrace[i] = (float)limitLevel;
            }

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "< CreateOffsetLimitTrace", "SEM");
        }

        /// <summary>
        /// Merges the absolute and relative limit lines into the single line CalcMinMargin tests
        /// against. AND keeps the higher line at each point, so a point exceeds it only when it
        /// exceeds both; OR keeps the lower line, so exceeding either counts. When the two lengths
        /// differ, only the first point is merged, and any other mask value leaves outTrace
        /// unchanged.
        /// </summary>
        private void CreateOffsetLimitForCalcMinMargin(ArraySegmentEx<float> outTrace,
            ArraySegmentEx<float> absLimitTrace, ArraySegmentEx<float> relLimitTrace, Sem.FailMask failMask)
        {
            int dataAmount = 0;
            int traceOffsetIndex = 0;

            if (failMask == Sem.FailMask.AND)
            {
                if (absLimitTrace.Length == relLimitTrace.Length)
                {
                    dataAmount = absLimitTrace.Length;
                }
                else
                {
                    dataAmount = 1;
                }

                for (traceOffsetIndex = 0; traceOffsetIndex < dataAmount; traceOffsetIndex++)
                {
                    if (absLimitTrace[traceOffsetIndex] >= relLimitTrace[traceOffsetIndex])
                    {
                        outTrace[traceOffsetIndex] = absLimitTrace[traceOffsetIndex];
                    }
                    else
                    {
                        outTrace[traceOffsetIndex] = relLimitTrace[traceOffsetIndex];
                    }
                }
            }
            else if (failMask == Sem.FailMask.OR)
            {
                if(absLimitTrace.Length == relLimitTrace.Length)
                {
                    dataAmount = absLimitTrace.Length;
                }
                else
                {
                    dataAmount = 1;
                }
                
                for (traceOffsetIndex = 0; traceOffsetIndex < dataAmount; traceOffsetIndex++)
                {
                    if (absLimitTrace[traceOffsetIndex] >= relLimitTrace[traceOffsetIndex])
                    {
                        outTrace[traceOffsetIndex] = relLimitTrace[traceOffsetIndex];
                    }
                    else
                    {
                        outTrace[traceOffsetIndex] = absLimitTrace[traceOffsetIndex];
                    }
                }
            }
            else if (failMask == Sem.FailMask.ABSolute)
            {
                // ABSolute and RELative each copy one line unchanged.
                absLimitTrace.CopyTo(outTrace);
            }
            else if (failMask == Sem.FailMask.RELative)
            {
                relLimitTrace.CopyTo(outTrace);
            }
        }

        /// <summary>
        /// Scans every point for the largest inTrace − limitTrace; a positive value means the trace
        /// is above the limit. Ties keep the first index because the comparison is strict. If no
        /// difference exceeds INVALID_RESULT_VALUE, margin and level stay at that value and the
        /// index stays 0. limitTrace must be at least as long as inTrace.
        /// </summary>
        private void CalcMinMargin(RegionResultHolder regionResultHolder, out int outMinMarginIndex, ArraySegmentEx<float> inTrace, ArraySegmentEx<float> limitTrace)
        {
            double minMargine = INVALID_RESULT_VALUE;
            double minMarginLevel = INVALID_RESULT_VALUE;
            int minMarginIndex = 0;
            int loop = 0;

            for (loop = 0; loop < inTrace.Length; loop++)
            {
                if ((minMargine) < (inTrace[loop] - limitTrace[loop]))
                {
                    minMargine = inTrace[loop] - limitTrace[loop];
                    minMarginLevel = (double)inTrace[loop];
                    minMarginIndex = loop;
                }
            }

            regionResultHolder.OffsetResultsMinMargine = minMargine;
            regionResultHolder.OffsetResultsMinMarginLevel = minMarginLevel;

            outMinMarginIndex = minMarginIndex;
        }

        /// <summary>
        /// Compares two frequencies within EPSILON, so tiny round-off left by snapping does not
        /// trigger limit interpolation.
        /// </summary>
        private bool isEqual(double a, double b)
        {
            return Math.Abs(a - b) < EPSILON;
        }

        /// <summary>
        /// Clears the output variables
        /// </summary>
        public void ClearResults()
        {
            //Common Out intermediate Variable...For Saving ACP Ref
            PeakFreqRef = double.NaN;
            // Resets the reference outputs and every result index to NaN.
            // DoMeasSpecificCalculationForWLAN writes only the indices of enabled offsets, so
            // calling this first keeps disabled offsets from showing older values.
            PeakFreqRefLevel = double.NaN;
            TotalRefPwr = double.NaN;
            PSDRefLevel = double.NaN;

            for (int i = 0; i < TRACE_ARRAY_NUM; i++)
            {
                //REL -> Integ PWR - REF Integ Pwr
                OffsetRelIntPwr[i] = double.NaN;
                //ABS -> PSD or Integ Pwr
                OffsetAbsIntPwr[i] = double.NaN;
                //REL -> Peak Pwr - REF Peak Pwr or Integ Pwr            
                OffsetRelPeakPwr[i] = double.NaN;
                //ABS -> Peak Pwr
                OffsetAbsPeakPwr[i] = double.NaN;

                OffsetPeakFreq[i] = double.NaN;

                OffsetLimitDelta[i] = double.NaN;

            }
        }

        /// <summary>
        /// Populates all the class' result variables
        /// </summary>
        private void PopulateResultVariables()
        {            
            // Reference outputs are the peak frequency from holder 0 and the three shared
            // reference levels, which hold the measured values only when ChanPwrRefState was true.
            PeakFreqRef = m_regionResultHolderTable[0].OffsetResultsMinMarginFrequency;
            PeakFreqRefLevel = ChanPeakRef;
            TotalRefPwr = ChanPwrRef;
            PSDRefLevel = ChanPsdRef;

            // Walks the filled sweep slots after the reference and maps each one to its result
            // index through the single region it holds.
            for (int index = 1; index < m_numOfTotalOffset; index++)
            {
                SA.Utils.AssertUtil.DebugAssert("Region count error.", m_SemSweepParameters[index].RegionSetting.Count == 1, "", "", null);

                int iOffsetNo = m_SemSweepParameters[index].RegionSetting[0].ResultOffsetIndex;

                // Relative integrated power is measured against holder 0's integrated power, not
                // against ChanPwrRef, so an offset of −45 and a reference of 5 give −50.
                OffsetRelIntPwr[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsIntegLevel - m_regionResultHolderTable[0].OffsetResultsIntegLevel;

                // The absolute integrated output is PSD in PSDRef mode and total integrated power
                // otherwise.
                if (MeasType == Sem.RefType.PSDRef)
                {
                    OffsetAbsIntPwr[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsPSD;
                }
                else
                {
                    OffsetAbsIntPwr[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsIntegLevel;
                }

                // Relative peak uses the reference peak level in SPKRef mode and the reference
                // integrated power otherwise.
                if (MeasType == Sem.RefType.SPKRef)
                {
                    OffsetRelPeakPwr[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsMinMarginLevel - PeakFreqRefLevel;
                }
                else
                {
                    OffsetRelPeakPwr[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsMinMarginLevel - m_regionResultHolderTable[0].OffsetResultsIntegLevel;
                }

                OffsetAbsPeakPwr[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsMinMarginLevel;
                // Peak frequency is reported as an offset from the carrier, so it is negative for
                // lower-side regions.
                OffsetPeakFreq[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsMinMarginFrequency - CenterFrequency;
                OffsetLimitDelta[iOffsetNo] = m_regionResultHolderTable[iOffsetNo].OffsetResultsMinMargine;
            }
        }

        #endregion

        #region ResultHolder
        /// <summary>
        /// Results and working limit buffers for one result index. The buffers start empty and are
        /// reallocated by UpdateResults only when their length stops matching the region trace.
        /// </summary>
        public class RegionResultHolder
        {
            private ArraySegmentEx<float> m_calcOffsetLimitAbsTrace = new ArraySegmentEx<float>();
            private ArraySegmentEx<float> m_calcOffsetLimitRelTrace = new ArraySegmentEx<float>();
            private ArraySegmentEx<float> m_calcOffsetLimitTraceForMinMargin = new ArraySegmentEx<float>();

            public ArraySegmentEx<float> CalcOffsetLimitAbsTrace
            {
                get { return m_calcOffsetLimitAbsTrace; }
                set { m_calcOffsetLimitAbsTrace = value; }
            }

            public ArraySegmentEx<float> CalcOffsetLimitRelTrace
            {
                get { return m_calcOffsetLimitRelTrace; }
                set { m_calcOffsetLimitRelTrace = value; }
            }             

            public ArraySegmentEx<float> CalcOffsetLimitTraceForMinMargin
            {
                get { return m_calcOffsetLimitTraceForMinMargin; }
                set { m_calcOffsetLimitTraceForMinMargin = value; }
            }

            public double OffsetResultsIntegLevel { get; set; }

            public double OffsetResultsPSD { get; set; }

            /// <summary>
            /// Largest trace-minus-limit value found by CalcMinMargin; a positive value means the
            /// trace is above the limit.
            /// </summary>
            public double OffsetResultsMinMargine { get; set; }

            /// <summary>
            /// Trace level at the worst-margin point; for the reference region it is the SEM
            /// engine's peak power.
            /// </summary>
            public double OffsetResultsMinMarginLevel { get; set; }

            public double OffsetResultsMinMarginFrequency { get; set; }
        }
        #endregion

        #region Variable
        /// <summary>
        /// Backing field for the shared instance; m_SemMeasEngineObject is the lock that
        /// CreateInstance takes.
        /// </summary>
        private static WLANCombinedSEMMeasEngine m_semMeasEngineInstance = null;
        private static object m_SemMeasEngineObject = new object();

        /// <summary>
        /// Two slots for the reference plus two per offset for its negative and positive sides: 2 +
        /// 12 × 2 = 26, covering result indices 0 to 25.
        /// </summary>
        private static readonly int TRACE_ARRAY_NUM = 2 + (MAX_OFFSET_NUM * 2);
        #endregion

        #region RegionSetting
        /// <summary>
        /// Describes one measured region: its nominal center and span, the trace and integration
        /// bounds handed to the channel power engine, limit start and stop levels, fail mask, side,
        /// measurement bandwidth as a multiple of RBW, and RRC settings.
        /// </summary>
        struct EachRegionSetting
        {
            public int ResultOffsetIndex; //Unique index in region sweep for ability to know which result to populate
            public double CenterFrequency;
            public double Span;
            public double CPE_TraceStartFrequency; //For ACP ConvFFT 
            public double CPE_TraceStopFrequency; //For ACP ConvFFT 
            public double CPE_IbwCenterFrequency; //Center freq for ACP, wcdma ConvFFT 
            public double CPE_IntegrationBW; //For ACP, WCDMA ConvFFT 
            public double CPE_ResolutionBW;
            public double CPE_NoiseBW;
            public bool IsReference;
            public int MeasBW;
            public double LimitAbsStart;
            public double LimitAbsStop;
            public double LimitRelStart;
            public double LimitRelStop;
            public Sem.FailMask FMask;
            public bool IsNeg;

            public bool IsRrcFilter;
            public double RrcFilterAlpha;
        }

        /// <summary>
        /// Per-slot sweep description. After SetSemSweepParameters its center and span are the
        /// engine-wide values, and RegionSetting holds the regions read from that trace.
        /// </summary>
        struct SemSweepParameters
        {
            public double CenterFrequency;
            public double Span;
            public double ResolutionBW;
            public Sem.FilterType ResolutionBWType;
            public double VideoBW;
            public List<EachRegionSetting> RegionSetting;
        }
        #endregion

        #region TraceHolder
        /// <summary>
        /// Holds the reference to the acquired trace that UpdateResults copies regions from.
        /// </summary>
        struct TraceHolder
        {
            public ArraySegmentEx<float> AcqTraceBuffer;// Copy and paste for raw data
        }
        #endregion
    }
}
