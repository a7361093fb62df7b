/*
 * Runs one power-versus-time analysis of a captured IQ record for GSM-family bursts.
 * RunCalculation may filter and decimate or resample the samples, hands them to
 * m_EdgeEvmBebopHandler for demodulation, and turns them into a magnitude-squared trace. It then
 * locates bursts by RF amplitude, by symbol sync or on a fixed slot grid, and lets
 * PVTResultsGenerator check the trace against the limit-mask region lists. Per-run arrays are
 * created in PrepareResources and AllocateArray and set back to null by ReleaseResources at the
 * end of the same call, so they are valid only while a calculation runs. All settings arrive
 * through public properties before RunCalculation. The handler's Completed event feeds
 * OnBebopDone, which stores the TSC, modulation format and T0 results that burst finding and the
 * getters read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Agilent.SA.Dsp;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    // This file contains the class of the actual measurement calculation
    // for Pvt Measurement and integrity tests
    //
    // ----------------------------------------------------------------
    internal class PVTMeasEngine : MeasEngineBase
    {
        #region Private variables

        /// <summary>
        /// The one engine handed out by CreateInstance. It is created on the first call and
        /// returned unchanged by every later call.
        /// </summary>
        private static PVTMeasEngine mPVTMeasEngineInstance;

        /// <summary>
        /// Used in this class only for its magSqTodBm conversion, which turns a magnitude-squared
        /// sample into a dBm value so it can be compared with NoiseFloor.
        /// </summary>
        protected SlopeMop m_slopeMop;                               // MOP Control
        /// <summary>
        /// Locates rising burst edges in the magnitude-squared trace. Its R_start, R_width, R_level
        /// and R_error results are read by FindBurstGsmEdge and CalculateGsmBurstWidth after every
        /// operate call, so nothing else may run the MOP between the call and those reads.
        /// </summary>
        protected BurstSearchMop m_burstSearchMop;                       // MOP Control
        /// <summary>
        /// Passed as the second argument to m_slopeMop.magSqTodBm in both burst finders. Its effect
        /// is defined inside that method.
        /// </summary>
        protected const double LIMIT_LEVEL = 2.511886e-16;

        /// <summary>
        /// Multiplied by the handler's per-symbol droop rate in OnBebopDone, so m_AmpDroop is the
        /// droop over 142 symbols. For example, a rate of 0.001 gives 0.142.
        /// </summary>
        private const int m_TotalNumSymbols = 142;
        public const int TRACE_POINTS_MEM_LIMIT = 1048576; // 1024 * 1024 
        /// <summary>
        /// Every region list is pre-filled with this many RegionParameters entries in
        /// CreateMaskLists. The same count is passed to each GsmLimitMask copy call and to the
        /// results generator, so all of these must agree.
        /// </summary>
        public const int MAX_NUM_REGIONS = 25;
        /// <summary>
        /// Length of mTimeOffsets and mTimeOffsetsPower. The TimeOffsets setter stops copying at
        /// this count, and the no-burst branch of RunCalculation writes this many NaN values.
        /// </summary>
        public const int NUM_PVT_TIME_OFFSETS = 12;
        /// <summary>
        /// Accumulated point width of the first burst whose edge search returned a nonzero width.
        /// It is reset to 0 at the start of FindBurstGsmEdge, and if it is still 0 the first-burst
        /// width time is reported as 0.
        /// </summary>
        private int m_Gsm1stBurstWidthPoint;
        private double m_Gsm1stBurstWidthTime;
        /// <summary>
        /// Caps the search loops in FindBurstGsmEdge and DontFindBurs and the TimeSlot range check
        /// in GetSelectedSlotIndex. With the value 1 a run places at most one burst, and
        /// AllocateArray requests one element for each per-burst array to match.
        /// </summary>
        private const int MAX_NUM_BURSTS_SUPPORTED = 1;
        /// <summary>
        /// Start point and width in points of each found burst, indexed by burst count rather than
        /// slot. FindBurstGsmEdge first sets them from the edge search and then replaces them with
        /// the useful-part bounds.
        /// </summary>
        private int[] m_BurstStartPoint;
        private int[] m_BurstWidthPoint;
        /// <summary>
        /// Maps the running burst count (0, 1, ...) to the slot position where that burst was
        /// placed. Readers cast the values back to int, so keys and values must stay boxed ints.
        /// </summary>
        private Hashtable m_BurstFoundIndexMap;

        /// <summary>
        /// Is -1 when no burst is selected. Under symbol sync it becomes 0 once a burst is found;
        /// otherwise it is the burst index of the slot chosen by GetSelectedSlotIndex.
        /// </summary>
        private int m_GsmSelectedBurstIndex;
        private int m_GsmSelectedSlotIndex;
        /// <summary>
        /// Useful-part start and stop points per burst. The stop point is inclusive when
        /// CalculateAvgMagSqrOfUsefulPart averages over the range.
        /// </summary>
        private int[] m_GsmBurstStartPointArray;
        private int[] m_GsmBurstStopPointArray;
        /// <summary>
        /// Is -1 when no slot is chosen. RunCalculation multiplies it by the sample interval to get
        /// StartDataPoint, so an unset value becomes minus one sample interval.
        /// </summary>
        private int m_GsmSelectedSlotStartPoint;
        private int m_GsmSelectedSlotStopPoint;

        /// <summary>
        /// Recomputed by InitializeDemodFlags at the start of every run from the Demod*SlotFlag
        /// properties. Under symbol sync with normal or high-rate auto-detection, FindBurstGsmEdge
        /// leaves the burst modes disabled so that RunCalculation can fill them from the detected
        /// TSCs.
        /// </summary>
        private bool m_NormalBurstAutoDetected;
        private bool m_HighRateBurstAutoDetected;
        private bool m_MixBurstAutoDetected;
        /// <summary>
        /// Set to true at the start of each FindBurstGsmEdge. It is cleared when the first burst
        /// sits too close to either edge of its slot window, or when
        /// CalculateLatestDisplayStartPoint has to clamp the display start.
        /// </summary>
        private bool m_IsLastSlotValid;

        /// <summary>
        /// One flag per TSC index 0..133. The highest range in use, 70..133, ends exactly at the
        /// last element.
        /// </summary>
        private const int m_numTscIndices = 134;
        /// <summary>
        /// Filled by InitializeExpectedTscBoolV under symbol sync. The first-look array is
        /// consulted by ExmineReturnedTSCs; the other-slots array is what GetSelectedSlotIndex
        /// checks each slot's TSC against.
        /// </summary>
        private bool[] m_ExpectedTscAtFirstLookSlotBoolV = new bool[m_numTscIndices];
        private bool[] m_ExpectedTscAtOtherSlotsBoolV = new bool[m_numTscIndices];

        private double[] m_BurstStartTime;
        private double[] m_BurstWidthTime;
        /// <summary>
        /// Search level reported by the burst-search MOP for each burst. Bursts placed on the fixed
        /// grid by DontFindBurs get INVALID_RESULT_VALUE instead.
        /// </summary>
        protected double[] m_BurstThresholdResult;
        private bool m_disposed;
        #endregion

        #region Private member variables
        /// <summary>
        /// Starts as true and is rewritten by every OnBebopDone from the handler's error code. The
        /// public SyncFailDetected property can read and overwrite it.
        /// </summary>
        private bool m_SyncFailDetected = true;
        /// <summary>
        /// TSC index per slot as reported in the handler's TscIndexFoundV. Values are floats and
        /// are truncated to int wherever they are compared against a range.
        /// </summary>
        private float[] m_GsmTscIndexArray;
        private int m_NumOfBurstsFound;
        private bool m_BurstFound;
        /// <summary>
        /// Modulation format text produced by GsmDefs.CalcTscAndModFormat in OnBebopDone.
        /// UpdateModScheme turns it into the numeric code kept in m_modFormatDouble.
        /// </summary>
        private string m_modFormat = "";
        /// <summary>
        /// Start time and start point of the display window computed by
        /// CalculateLatestDisplayStartPoint. They are kept between runs and are overwritten on
        /// every run.
        /// </summary>
        private double m_LatestDisplayStartTime;
        private int m_LatestDisplayStartPoint;

        /// <summary>
        /// Created once in Initialize with the engine itself as its source. RunCalculation drives
        /// it through InitializeArrays, GetMacResults, DoAverage and DoLimitChecking, then copies
        /// its results into the cached result fields.
        /// </summary>
        private PVTResultsGenerator m_ResultsGenerator;
        private double m_modFormatDouble;
        private double m_AmpDroop;
        /// <summary>
        /// AM/PM time skew from the handler in symbols divided by SymbolRate, which gives seconds
        /// when SymbolRate is in symbols per second. For example, 0.5 symbols at 250000 symbols per
        /// second gives 2e-6.
        /// </summary>
        private double m_AMPMOffset;
        /// <summary>
        /// The handler's GSMT0 times the analysis sample interval. GSMT0 is used elsewhere in this
        /// class as a sample index, so this is the same position expressed as a time.
        /// </summary>
        private double m_T0Offset;
        /// <summary>
        /// Interval of the samples actually analysed. It differs from the acquisition interval
        /// after decimation or resampling, and every points-to-time conversion in this class uses
        /// it.
        /// </summary>
        private double m_SampleInterval;
        /// <summary>
        /// Per-slot results indexed by slot position: found flag, burst mode as an int GsmBurstMode
        /// value, and mean magnitude squared of the useful part.
        /// </summary>
        private bool[] m_BurstFoundArray;
        private int[] m_BurstModeArray;
        private double[] m_BurstMaqSqArray;
        /// <summary>
        /// Squares of the handler's estimated RMS amplitudes, written in OnBebopDone only when
        /// IsEstimatedCarrierPwrMode is set.
        /// </summary>
        private double[] m_EstimatedMagSqArray;
        private float[] m_EstimatedRmsAmpArray;

        /// <summary>
        /// Main limit-mask region list. The standard mask for the configured burst mode is copied
        /// in, and a valid custom1 user mask overwrites it.
        /// </summary>
        private ArrayList m_RegionParameterList;
        /// <summary>
        /// Per-format mask lists, filled only for a standard mask under symbol sync so each
        /// detected burst format can be checked against its own mask. The custom list receives a
        /// user mask whenever the mask type is not custom1.
        /// </summary>
        private ArrayList m_RegionParameterListForGmsk;
        private ArrayList m_RegionParameterListForEdge;
        private ArrayList m_RegionParameterListForQpsk;
        private ArrayList m_RegionParameterListForCustom;
        private ArrayList m_RegionParameterListForQam16Normal;
        private ArrayList m_RegionParameterListForQam32Normal;
        private ArrayList m_RegionParameterListForQam16Hsr;
        private ArrayList m_RegionParameterListForQam32Hsr;
        private ArrayList m_RegionParameterListForUnknown;
        #endregion

        #region Private member constants filter coefficients

        public float[] FILTER_COEF = new float[FILTER_ORDER]   {0.010798233f, 0.024389600f, 0.047502880f, 0.079780820f, 0.115542110f, 0.144293030f, 0.155386660f, 0.144293030f, 0.115542110f, 0.079780820f, 0.047502880f, 0.024389600f, 0.010798233f};
        public const int FILTER_ORDER = 13;
        public const int Discarded_Points = 0;
        /// <summary>
        /// Recomputed from the sample interval on every RunCalculation. It is forced to 1 before
        /// filtering when HighSampleRate is set.
        /// </summary>
        public int decimationFactor = 1;

        #endregion

        /// <summary>
        /// The caller's original interleaved I,Q buffer from the latest run. It is kept even when a
        /// filtered or resampled copy is the one being analysed.
        /// </summary>
        public ArraySegmentEx<float> IqSamples;

        /// <summary>
        /// Demodulation handler that is also exposed to the base class through m_BebopHandlerBase.
        /// SetupBebopHandler configures it and ExecuteTask runs it; its results are read in
        /// OnBebopDone and directly in RunCalculation and FindBurstGsmEdge.
        /// </summary>
        private LseqPvtBebopHandler m_EdgeEvmBebopHandler;
        /// <summary>
        /// Kept so that Dispose can unsubscribe the same delegate instance that the constructor
        /// added.
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler;

        // Public properties
        #region Public properties
        public double NoiseFloor { get; set; }
        public double DisplayMarginTime { get; set; }
        public double ExtraHeadingCaptureTime { get; set; }
        public double ExpectedBurstSlotTime { get; set; }

        public PvT.BurstSyncType BurstSync { get; set; }
        public GsmBurstType BurstType { get; set; }
        public bool TimeSlotStateOn { get; set; }
        public int TimeSlot { get; set; }
        public GsmTimeSlotLength TimeslotLength { get; set; }

        public GmskEdgePvT.MeasModeEnum MeasMode { get; set; }
        public bool IsEdgeEvo { get; set; }
        public bool IsEdgeEvoOsc { get; set; }

        public GsmBurstMode ManualModSchemeForNormal { get; set; }
        public GsmBurstMode ManualModSchemeForHsr { get; set; }
        public bool ManualMethodStateOn { get; set; }
        public GsmManualMethod ManualMethod { get; set; }

        public bool TscStateAutoDet { get; set; }
        public bool LimitTestOnOff { get; set; }
        public int TscFromUI { get; set; }

        public double BurstSearchThreshold { get; set; }
        public double SlotMarginTime { get; set; }
        public int AcqPts { get; set; }
        public bool IsEstimatedCarrierPwrMode { get; set; }

        public PhysicsEnums.RBWType FilterShape { get; set; }

        private double[] mTimeOffsets;
        /// <summary>
        /// The setter copies element by element into the fixed 12-element array. A longer input is
        /// cut at 12, and a shorter one leaves the remaining entries at their earlier values. The
        /// getter returns the internal array itself, not a copy.
        /// </summary>
        public double[] TimeOffsets
        {
            set
            {
                for (int i = 0; i < value.Length && i < NUM_PVT_TIME_OFFSETS; i++)
                {
                    mTimeOffsets[i] = value[i];
                }
            }
            get
            {
                return mTimeOffsets;
            }
        }
        public bool DecimateState { get; set; }
        public bool TOffsetsRefilter { get; set; }
        public bool HighSampleRate { get; set; }



        // EDGE EVO upgrade
        #region Public member variables - EDGE EVO upgrade & GMSK PVT and POWER SWEEP upgrade

        public double SymbolRate { get; set; }
        public int SamplesPerSymbol { get; set; }
        public bool MultiCarrierTolerantFilterOnFlag { get; set; }
        public bool UseDefaultGrayCodeWords { get; set; }
        public int AmpmCurveFitOrder { get; set; }
        public bool GatedAnalysisFlag { get; set; }
        public int CodeWordLength { get; set; }
        public int SlotSyncMode { get; set; }
        public bool SpectralInversionFlag { get; set; }
        public Int32 ManualTscIndex { get; set; }
        public bool UseClientCodeWords { get; set; }
        public bool DerivedSpecFlag { get; set; }
        public Int32 SyncMode { get; set; }
        public bool CompensatePolarTimeSkew { get; set; }
        public int ManualSlotIndex { get; set; }
        public int ManualSymbolDelay { get; set; }
        public int OnePortNAMode { get; set; }
        public int TscSyncMode { get; set; }
        public double MAryModemPhaseOffset { get; set; }
        public int AmamCurveFitOrder { get; set; }
        public double BurstThresholdInDB { get; set; }
        public bool LeastSignificantBitFirst { get; set; }
        public float IqVectorRatio { get; set; }
        public bool CompensateDroop { get; set; }
        public bool FastT0ModeFlag { get; set; }
        public bool DemodEdgeSlotFlag { get; set; }
        public bool DemodGsmNormalSlotFlag { get; set; }
        public bool DemodGsmAccessSlotFlag { get; set; }
        public bool DemodGsmSyncSlotFlag { get; set; }
        public bool DemodEdgeNb16QamSlotFlag { get; set; }
        public bool DemodEdgeNb32QamSlotFlag { get; set; }
        public bool DemodEdgeHbQpskSlotFlag { get; set; }
        public bool DemodEdgeHb16QamSlotFlag { get; set; }
        public bool DemodEdgeHb32QamSlotFlag { get; set; }
        public bool DemodOscDLSlotFlag { get; set; }
        public bool HighSymbolRateModeFlag { get; set; }
        public bool EnableEvoFeatures { get; set; }
        public bool CalculateAllGsmT0Flag { get; set; }
        public bool CalculateAllEcpFlag { get; set; }
        public bool FlexibleInputLengthFlag { get; set; }
        public float[] TailSymbolV { get; set; }
        public int HsrPulseShapeFilter { get; set; }
        public bool AutoModFmt_NonTscSync { get; set; }
        public int BurstFormatForNonTsc { get; set; }
        public bool SelectiveSyncForTscSyncFlag { get; set; }
        public bool SSyncTsc_selectNb8PskSlotFlag { get; set; }
        public bool SSyncTsc_selectNb16QamSlotFlag { get; set; }
        public bool SSyncTsc_selectNb32QamSlotFlag { get; set; }
        public bool SSyncTsc_selectHbQpskSlotFlag { get; set; }
        public bool SSyncTsc_selectHb16QamSlotFlag { get; set; }
        public bool SSyncTsc_selectHb32QamSlotFlag { get; set; }
        public bool SSyncTsc_selectNbGmskSlotFlag { get; set; }
        public bool SSyncTsc_selectAccessGmskSlotFlag { get; set; }
        public bool SSyncTsc_selectSyncGmskSlotFlag { get; set; }
        public bool SSyncTsc_selectNbOscDLSlotFlag { get; set; }
        public bool SelectiveSyncForNonTscSyncFlag { get; set; }
        public bool SSyncNonTsc_selectNsrGmskFlag { get; set; }
        public bool SSyncNonTsc_selectNsr8PskFlag { get; set; }
        public bool SSyncNonTsc_selectNsr16QamFlag { get; set; }
        public bool SSyncNonTsc_selectNsr32QamFlag { get; set; }
        public bool SSyncNonTsc_selectNsrOscDlFlag { get; set; }
        public bool SSyncNonTsc_selectHsrQpskFlag { get; set; }
        public bool SSyncNonTsc_selectHsr16QamFlag { get; set; }
        public bool SSyncNonTsc_selectHsr32QamFlag { get; set; }
        public Int32 FreqEstMethodInTscSyncBlock { get; set; }
        public bool GmskHalfSymbolOffsetBugFixFlag { get; set; }

        public LimitMaskType LimitMaskType { get; set; }
        public RadioDevice GsmAppRadioDevice { get; set; }
        public ListSequencerRadioBand GsmAppRadioBand { get; set; }
        public double Frequency { get; set; }
        public GsmModSchemeType ModScheme { get; set; }
        public GsmHsrModSchemeType ModSchemeHsr { get; set; }
        public bool ModSchemeAuto { get; set; }
        public bool ModSchemeHsrAuto { get; set; }
        public double UsefulPartRelLimitMaskForNbQam16 { get; set; }
        public double UsefulPartRelLimitMaskForNbQam32 { get; set; }
        public double UsefulPartRelLimitMaskForHbQam16 { get; set; }
        public double UsefulPartRelLimitMaskForHbQam32 { get; set; }
        public int PwrCtrlLvl { get; set; }
        public bool PwrCtrlLvlStateAutorange { get; set; }
        public int[] PowerRefArray { get; set; }

        /// <summary>
        /// Static, so every engine object shares it. RunCalculation replaces it with a new segment
        /// each run, and IQ_Data_MagSqr returns whichever trace was built last.
        /// </summary>
        private static ArraySegmentEx<float> m_EntireMagSqr;
        public ArraySegmentEx<float> IQ_Data_MagSqr
        {
            get { return PVTMeasEngine.m_EntireMagSqr; }
        }

        public GsmMaskRefPowerType MaskRefPowerType { get; set; }
        public bool MaskRefPowerAuto { get; set; }
        public double MaskRefPower { get; set; }
        public double MaskRefOffset { get; set; }
        public double RfSyncDelay { get;  set; }

        public double[] LowerMaskAbsAmpList { get; set; }
        public double[] LowerMaskRelAmpList { get; set; }
        public double[] LowerMaskTimePointsList { get; set; }
        public int LowerMaskPoints { get; set; }
        public double[] UpperMaskAbsAmpList { get; set; }
        public double[] UpperMaskRelAmpList { get; set; }
        public double[] UpperMaskTimePointsList { get; set; }
        public int UpperMaskPoints { get; set; }
        public double AmpCorr { get; set; }
        public bool SyncFailDetected
        {
            get { return m_SyncFailDetected; }
            set { m_SyncFailDetected = value; }
        }

        public PVTResultsGenerator ResultsGen
        {
            get
            {
                return m_ResultsGenerator;
            }
        }

        #endregion


        #region Public access method memory allocation, get methods

        public int NumOfBurstsFound
        {
            set { m_NumOfBurstsFound = value; }
            get { return m_NumOfBurstsFound; }
        }

        public bool[] BurstFoundArray
        {
            get { return m_BurstFoundArray; }
        }

        public int[] BurstModeArray
        {
            get { return m_BurstModeArray; }
        }

        public bool IsLastSlotValid
        {
            get { return m_IsLastSlotValid; }
        }

        public double[] BurstMaqSqArray
        {
            get { return m_BurstMaqSqArray; }
        }

        public double[] BurstStartTime
        {
            get { return m_BurstStartTime; }
        }

        public double[] BurstWidthTime
        {
            get { return m_BurstWidthTime; }
        }

        public double[] BurstThresholdResult
        {
            get { return m_BurstThresholdResult; }
        }

        public double LatestDisplayStartTime
        {
            get { return m_LatestDisplayStartTime; }
        }

        public double[] EstimatedMagSqArray
        {
            get { return m_EstimatedMagSqArray; }
        }

        public int[] GsmBurstStartPointArray
        {
            get { return m_GsmBurstStartPointArray; }
        }

        public int[] GsmBurstStopPointArray
        {
            get { return m_GsmBurstStopPointArray; }
        }

        public double Gsm1stBurstWidthTime
        {
            get { return m_Gsm1stBurstWidthTime; }
        }

        public int GsmSelectedSlotStartPoint
        {
            get { return m_GsmSelectedSlotStartPoint; }
        }

        public int GsmSelectedSlotStopPoint
        {
            get { return m_GsmSelectedSlotStopPoint; }
        }

        public int GsmSelectedBurstIndex
        {
            get { return m_GsmSelectedBurstIndex; }
        }

        /// <summary>
        /// Backed by the double mDetectedTSC, which the getter truncates to int. DontFindBurs sets
        /// it to INVALID_RESULT_INTVALUE, and OnBebopDone sets it from the decoded TSC.
        /// </summary>
        public int DetectedTsc
        {
            get { return (int)mDetectedTSC; }
            set { mDetectedTSC = value; }
        }

        public double SampleInterval
        {
            get { return m_SampleInterval; }
            set { m_SampleInterval = value; }
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The name is used only when the instance is first created. Later calls return the
        /// existing engine and ignore their argument.
        /// </summary>
        public static PVTMeasEngine CreateInstance(string name)
        {
            if (mPVTMeasEngineInstance == null)
            {
                mPVTMeasEngineInstance = new PVTMeasEngine(name);
            }
            return mPVTMeasEngineInstance;
        }

        /// <summary>
        /// Sizes the 12-element time-offset arrays and zeroes the cached margins. It then gets the
        /// IBebopServer service, wraps it in a handler shared with the base class, and subscribes
        /// OnBebopDone before Initialize builds the MOPs, mask lists and results generator.
        /// </summary>
        private PVTMeasEngine(string name)
            : base(name)
        {
            mTimeOffsets = new double[NUM_PVT_TIME_OFFSETS];
            mTimeOffsetsPower = new double[NUM_PVT_TIME_OFFSETS];
            mMinLimitMargin = 0.0;
            m_timeOffsetsInfo = new TimeOffsetInfo();
            mWorstUpperMargin = 0.0;
            mWorstUpperMarginTime = 0.0;
            mWorstLowerMargin = 0.0;
            mWorstLowerMarginTime = 0.0;
            mWorstUpperMarginInUseful = 0.0;
            mWorstUpperMarginTimeInUseful = 0.0;
            mWorstLowerMarginInUseful = 0.0;
            mWorstLowerMarginTimeInUseful = 0.0;
            mPCL = 0.0;

            IqSamples = new ArraySegmentEx<float>();
            m_EntireMagSqr = new ArraySegmentEx<float>();
            // One handler is created per engine and reused for every run. The wrapped OnBebopDone
            // delegate is stored in a field so Dispose can remove exactly that subscription.
            IBebopServer bebop = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IBebopServer>();
            m_EdgeEvmBebopHandler = new LseqPvtBebopHandler(true,bebop);
            m_BebopHandlerBase = m_EdgeEvmBebopHandler;
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
            m_EdgeEvmBebopHandler.Completed += m_BebopCompletedEventHandler;
            Initialize();
        }

        #endregion

        #region Private methods
        private void InitializeArrays()
        {

        }

        /// <summary>
        /// CreateMaskLists must run before the results generator is built so the region lists exist
        /// when RunCalculation hands them over. MeasMode is passed with whatever value it has at
        /// construction.
        /// </summary>
        private void Initialize()
        {
            CreateMops();
            m_LatestDisplayStartPoint = 0;
            m_LatestDisplayStartTime = 0.0;
         
            CreateMaskLists();

            m_ResultsGenerator = new PVTResultsGenerator(this,MAX_NUM_REGIONS, MeasMode, TRACE_POINTS_MEM_LIMIT);
            // Let the parent observer also watch these data
            m_ResultsGenerator.AddParentArrayManagerObserver(ArrayManagerObserver);
        }


        /// <summary>
        /// Both MOPs are created once per engine. Their settings are reapplied on every run by
        /// InitializeBurstSpec and SetBurstSpec.
        /// </summary>
        private void CreateMops()
        {
            m_burstSearchMop = new BurstSearchMop();
            m_slopeMop = new SlopeMop();
        }

        /// <summary>
        /// Resets the burst-search MOP to edge triggering with one attempt and slope calculation
        /// on. SetBurstSpec later sets the level and timing, and FindBurstGsmEdge switches to
        /// hybrid triggering for the per-slot search.
        /// </summary>
        private void InitializeBurstSpec()
        {
            m_burstSearchMop.TrigMode = BurstSearchMop.TrigModeEnum.TRIGedge;
            m_burstSearchMop.TrigHoldOff = 0.00001;
            m_burstSearchMop.Attempts = 1;
            m_burstSearchMop.AlwaysCalcSlope = true;
        }
        /// <summary>
        /// Without EDGE Evo, the GMSK normal flag or the EDGE flag alone enables normal
        /// auto-detection; with EDGE Evo all four normal flags must be set. High-rate
        /// auto-detection needs all three high-rate flags. The mix flag is set when at least one
        /// normal and one high-rate flag are on. Example: IsEdgeEvo true, normal and EDGE on, NB
        /// 32QAM off and HB QPSK on gives normal false, high-rate false and mix true.
        /// </summary>
        private void InitializeDemodFlags()
        {
            #region Deal with NORMAL Slot
            bool normalFlag = DemodGsmNormalSlotFlag;
            bool normalNb16QamFlag = DemodEdgeNb16QamSlotFlag;
            bool normalNb32QamFlag = DemodEdgeNb32QamSlotFlag;
            bool normalEdgeFlag = DemodEdgeSlotFlag;

            if ((!IsEdgeEvo && normalEdgeFlag)
                    || (!IsEdgeEvo && normalFlag)
                    || (IsEdgeEvo && normalFlag && normalEdgeFlag && normalNb16QamFlag && normalNb32QamFlag))
            {
                m_NormalBurstAutoDetected = true;
            }
            else
            {
                m_NormalBurstAutoDetected = false;
            }
            #endregion

            #region HIGH RATE

            bool hsrFlag = DemodEdgeHbQpskSlotFlag;
            bool hsrQam16Flag = DemodEdgeHb16QamSlotFlag;
            bool hsrQam32Flag = DemodEdgeHb32QamSlotFlag;

            if (hsrFlag && hsrQam16Flag && hsrQam32Flag)
            {
                m_HighRateBurstAutoDetected = true;
            }
            else
            {
                m_HighRateBurstAutoDetected = false;
            }

            if ((normalFlag || normalEdgeFlag || normalNb16QamFlag || normalNb32QamFlag) && (hsrFlag || hsrQam16Flag || hsrQam32Flag))
            {
                m_MixBurstAutoDetected = true;
            }
            else
            {
                m_MixBurstAutoDetected = false;
            }
            #endregion
        }

        /// <summary>
        /// Both arrays are cleared, then the TSC ranges allowed by burst type, auto-detect state,
        /// MeasMode and demod flags are set. The index layout matches SetBurstModeFromBebopTsc: 0-7
        /// EDGE normal, 8-15 GMSK normal, 16-18 sync, 19-21 access, 22-29 and 30-37 normal 16QAM
        /// and 32QAM, 38-45, 46-53 and 54-61 high-rate QPSK, 16QAM and 32QAM, and 70-133 OSC
        /// downlink.
        /// </summary>
        private void InitializeExpectedTscBoolV()
        {
            int i;
            // oscMode is a local fixed at true, so every 70..133 block below runs whenever its
            // enclosing branch is taken.
            bool oscMode = true;

            for (i = 0; i < m_numTscIndices; i++)
            {
                m_ExpectedTscAtFirstLookSlotBoolV[i] = false;
                m_ExpectedTscAtOtherSlotsBoolV[i] = false;
            }
            switch (BurstType)
            {
                case GsmBurstType.normal:
                    // With automatic TSC detection whole ranges are enabled for the first-look
                    // slot. With a TSC from the UI only one index per format is marked.
                    if (TscStateAutoDet)
                    {
                        if (m_NormalBurstAutoDetected)
                        {
                            #region SLOT 0
                            // Normal auto-detection enables both GMSK and EDGE normal ranges. The
                            // 16QAM and 32QAM ranges depend on IsEdgeEvo, and the OSC range copies
                            // IsEdgeEvoOsc.
                            for (i = 0; i < 16; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }

                            if (IsEdgeEvo)
                            {
                                for (i = 22; i < 38; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            else
                            {
                                for (i = 22; i < 38; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = false;
                                }
                            }


                            if (oscMode)
                            {
                                for (i = 70; i < m_numTscIndices; i++)
                                {
                                    {
                                        m_ExpectedTscAtFirstLookSlotBoolV[i] = IsEdgeEvoOsc;
                                    }
                                }

                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            // EDGE mode without auto-detection enables only the ranges whose demod
                            // flags are on. The OSC range here is set to true rather than
                            // following IsEdgeEvoOsc.
                            if (DemodGsmNormalSlotFlag)
                            {
                                for (i = 8; i < 16; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeSlotFlag)
                            {
                                for (i = 0; i < 8; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeNb16QamSlotFlag)
                            {
                                for (i = 22; i < 30; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeNb32QamSlotFlag)
                            {
                                for (i = 30; i < 38; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (oscMode)
                            {
                                for (i = 70; i < m_numTscIndices; i++)
                                {
                                    {
                                        m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                    }
                                }
                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.GMSK)
                        {
                            for (i = 8; i < 16; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                        }
                    }
                    else
                    {
                        if (m_NormalBurstAutoDetected)
                        {
                            #region SLOT 0
                            // Manual TSC: one entry per format at TscFromUI plus the range base.
                            // For example, TscFromUI 3 marks 3, 11, 25 and 33. TscFromUI is
                            // expected to be 0..7 so each index stays inside its own range.
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 0] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 8] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 22] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 30] = true;
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            if (DemodGsmNormalSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 8] = true;
                            }
                            if (DemodEdgeSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 0] = true;
                            }
                            if (DemodEdgeNb16QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 22] = true;
                            }
                            if (DemodEdgeNb32QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 30] = true;
                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.GMSK)
                        {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 8] = true;
                        }
                    }

                    // The other-slots array does not depend on TscStateAutoDet: it always receives
                    // whole ranges chosen by the same auto-detect, mode and flag rules as the
                    // automatic first-look case.
                    if (m_NormalBurstAutoDetected)
                    {
                        #region OTHER SLOTS
                        for (i = 0; i < 16; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }

                        if (IsEdgeEvo)
                        {
                            for (i = 22; i < 38; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        else
                        {
                            for (i = 22; i < 38; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = false;
                            }
                        }



                        if (oscMode)
                        {
                            for (i = 70; i < m_numTscIndices; i++)
                            {
                                {
                                    m_ExpectedTscAtOtherSlotsBoolV[i] = IsEdgeEvoOsc;
                                }
                            }
                        }

                        #endregion
                    }
                    else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                    {
                        #region OTHER SLOTS
                        if (DemodGsmNormalSlotFlag)
                        {
                            for (i = 8; i < 16; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeSlotFlag)
                        {
                            for (i = 0; i < 8; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeNb16QamSlotFlag)
                        {
                            for (i = 22; i < 30; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeNb32QamSlotFlag)
                        {
                            for (i = 30; i < 38; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (oscMode)
                        {
                            for (i = 70; i < m_numTscIndices; i++)
                            {
                                {
                                    m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                                }
                            }
                        }

                        #endregion
                    }
                    else if (MeasMode == GmskEdgePvT.MeasModeEnum.GMSK)
                    {
                        for (i = 8; i < 16; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                    }
                    break;
                // Sync and access bursts have no manual TSC choice. Both arrays get the full
                // three-index range for that burst type.
                case GsmBurstType.sync:
                    #region SYNC
                    for (i = 16; i < 19; i++)
                    {
                        m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                        m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                    }
                    #endregion
                    break;
                case GsmBurstType.access:
                    #region ACCESS
                    for (i = 19; i < 22; i++)
                    {
                        m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                        m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                    }
                    #endregion
                    break;
                // High rate uses only the 38..61 ranges. In GMSK mode without high-rate
                // auto-detection nothing is marked, so no TSC can be accepted.
                case GsmBurstType.highRate:
                    #region HIGH RATE FOR EDGE EVO

                    if (TscStateAutoDet)
                    {
                        if (m_HighRateBurstAutoDetected)
                        {
                            #region SLOT 0
                            {
                                for (i = 38; i < 62; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            if (DemodEdgeHbQpskSlotFlag)
                            {
                                for (i = 38; i < 46; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeHb16QamSlotFlag)
                            {
                                for (i = 46; i < 54; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeHb32QamSlotFlag)
                            {
                                for (i = 54; i < 62; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        if (m_HighRateBurstAutoDetected)
                        {
                            #region SLOT 0
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 38] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 46] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 54] = true;
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            if (DemodEdgeHbQpskSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 38] = true;
                            }
                            if (DemodEdgeHb16QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 46] = true;
                            }
                            if (DemodEdgeHb32QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 54] = true;
                            }
                            #endregion
                        }
                    }

                    if (m_HighRateBurstAutoDetected)
                    {
                        {
                            #region OTHER SLOTS
                            for (i = 38; i < 62; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                            #endregion
                        }
                    }
                    else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                    {
                        #region OTHER SLOTS
                        if (DemodEdgeHbQpskSlotFlag)
                        {
                            for (i = 38; i < 46; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeHb16QamSlotFlag)
                        {
                            for (i = 46; i < 54; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeHb32QamSlotFlag)
                        {
                            for (i = 54; i < 62; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        #endregion
                    }
                    #endregion
                    break;
                // The combined case joins the normal and high-rate rules. Normal auto-detection
                // here enables 22..37 and 70..133 without checking IsEdgeEvo or IsEdgeEvoOsc.
                case GsmBurstType.all:
                    #region ALL TSC SEARCH FOR EDGE EVO
                    if (TscStateAutoDet)
                    {
                        if (m_NormalBurstAutoDetected)
                        {
                            #region SLOT 0
                            for (i = 0; i < 16; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (i = 22; i < 38; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            for (i = 70; i < m_numTscIndices; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            if (DemodGsmNormalSlotFlag)
                            {
                                for (i = 8; i < 16; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }

                            if (DemodEdgeSlotFlag)
                            {
                                for (i = 0; i < 8; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeNb16QamSlotFlag)
                            {
                                for (i = 22; i < 30; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeNb32QamSlotFlag)
                            {
                                for (i = 30; i < 38; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (oscMode)
                            {
                                for (i = 70; i < m_numTscIndices; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.GMSK)
                        {
                            #region SLOT 0
                            for (i = 8; i < 16; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            #endregion
                        }

                        if (m_HighRateBurstAutoDetected)
                        {
                            #region SLOT 0
                            for (i = 38; i < 62; i++)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            if (DemodEdgeHbQpskSlotFlag)
                            {
                                for (i = 38; i < 46; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeHb16QamSlotFlag)
                            {
                                for (i = 46; i < 54; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            if (DemodEdgeHb32QamSlotFlag)
                            {
                                for (i = 54; i < 62; i++)
                                {
                                    m_ExpectedTscAtFirstLookSlotBoolV[i] = true;
                                }
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        if (m_NormalBurstAutoDetected)
                        {
                            #region SLOT 0
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 0] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 8] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 22] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 30] = true;
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            if (DemodGsmNormalSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 8] = true;
                            }
                            if (DemodEdgeSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 0] = true;
                            }
                            if (DemodEdgeNb16QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 22] = true;
                            }
                            if (DemodEdgeNb32QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 30] = true;
                            }
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.GMSK)
                        {
                            #region SLOT 0
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 8] = true;
                            #endregion
                        }

                        if (m_HighRateBurstAutoDetected)
                        {
                            #region SLOT 0
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 38] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 46] = true;
                            m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 54] = true;
                            #endregion
                        }
                        else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            #region SLOT 0
                            if (DemodEdgeHbQpskSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 38] = true;
                            }
                            if (DemodEdgeHb16QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 46] = true;
                            }
                            if (DemodEdgeHb32QamSlotFlag)
                            {
                                m_ExpectedTscAtFirstLookSlotBoolV[TscFromUI + 54] = true;
                            }
                            #endregion
                        }
                    }

                    if (m_NormalBurstAutoDetected)
                    {
                        #region OTHER SLOTS
                        for (i = 0; i < 16; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (i = 22; i < 38; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        for (i = 70; i < m_numTscIndices; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                        #endregion
                    }
                    else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                    {
                        #region OTHER SLOTS
                        if (DemodGsmNormalSlotFlag)
                        {
                            for (i = 8; i < 16; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeSlotFlag)
                        {
                            for (i = 0; i < 8; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeNb16QamSlotFlag)
                        {
                            for (i = 22; i < 30; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeNb32QamSlotFlag)
                        {
                            for (i = 30; i < 38; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (oscMode)
                        {
                            for (i = 70; i < m_numTscIndices; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }

                        #endregion
                    }
                    else if (MeasMode == GmskEdgePvT.MeasModeEnum.GMSK)
                    {
                        for (i = 8; i < 16; i++)
                        {
                            m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                        }
                    }

                    if (m_HighRateBurstAutoDetected)
                    {
                        {
                            #region OTHER SLOTS
                            for (i = 38; i < 62; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                            #endregion
                        }
                    }
                    else if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                    {
                        #region OTHER SLOTS
                        if (DemodEdgeHbQpskSlotFlag)
                        {
                            for (i = 38; i < 46; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeHb16QamSlotFlag)
                        {
                            for (i = 46; i < 54; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        if (DemodEdgeHb32QamSlotFlag)
                        {
                            for (i = 54; i < 62; i++)
                            {
                                m_ExpectedTscAtOtherSlotsBoolV[i] = true;
                            }
                        }
                        #endregion
                    }

                    #endregion
                 break;
            }
        }

        /// <summary>
        /// Every per-run array is first replaced by an empty one and the index map by a new
        /// Hashtable, ready for AllocateArray to size them. Limit masks are populated before
        /// GsmLimitMask and the results generator prepare, because they depend on those masks.
        /// </summary>
        private void PrepareResources()
        {

            m_BurstStartPoint = new int[0];
            m_BurstWidthPoint = new int[0];

            m_BurstStartTime = new double[0];
            m_BurstWidthTime = new double[0];
            m_BurstFoundArray = new bool[0];
            m_BurstModeArray = new int[0];
            m_BurstMaqSqArray = new double[0];

            m_EstimatedMagSqArray = new double[0];
            m_EstimatedRmsAmpArray = new float[0];

            m_GsmBurstStartPointArray = new int[0];
            m_GsmBurstStopPointArray = new int[0];

            m_GsmTscIndexArray = new float[0];
            m_BurstFoundIndexMap = new Hashtable();
            m_BurstThresholdResult = new double[0];

            InitializeDemodFlags();

            // Reads the auto-detect flags that InitializeDemodFlags above computed for this run.
            if (BurstSync == PvT.BurstSyncType.Symbol)
            {
                InitializeExpectedTscBoolV();
            }

            // The burst-search MOP is reset here, before FindBursts applies SetBurstSpec and
            // switches trigger modes during the slot loop.
            InitializeBurstSpec();
            InitializeArrays();

            // We need to insert limit checking limits
            StartMaskPopulation();

            GsmLimitMask.PrepareResources(MeasMode);
            m_ResultsGenerator.PrepareResources(); //This needs to go last because actual resources are allocated for limit mask too
        }

        /// <summary>
        /// After this the array properties such as BurstStartTime, BurstFoundArray and
        /// GsmBurstStartPointArray return null until the next run. Consumers must therefore read
        /// them within RunCalculation, before this call.
        /// </summary>
        private void ReleaseResources()
        {
            m_BurstStartPoint = null;
            m_BurstWidthPoint = null;

            m_BurstStartTime = null;
            m_BurstWidthTime = null;
            m_BurstThresholdResult = null;
            m_BurstFoundArray = null;
            m_BurstModeArray = null;
            m_BurstMaqSqArray = null;

            m_EstimatedMagSqArray = null;
            m_EstimatedRmsAmpArray = null;

            m_GsmBurstStartPointArray = null;
            m_GsmBurstStopPointArray = null;

            m_GsmTscIndexArray = null;
            m_BurstFoundIndexMap = null;

            GsmLimitMask.ReleaseResources();

            m_ResultsGenerator.ReleaseResources();
        }

        /// <summary>
        /// Only GMSK and EDGE modes populate masks. A standard mask needs GsmAppRadioBand between
        /// P1 and RRGD inclusive. The band is translated to a GsmRadioBand and the mask for the
        /// configured burst mode is copied into the main list.
        /// </summary>
        private void StartMaskPopulation()
        {
            switch(MeasMode)
            {
                case GmskEdgePvT.MeasModeEnum.GMSK:
                case GmskEdgePvT.MeasModeEnum.EDGE:
                    if (LimitMaskType == LimitMaskType.standard && GsmAppRadioBand >= ListSequencerRadioBand.P1 && GsmAppRadioBand <= ListSequencerRadioBand.RRGD)
                    {
                        GsmBurstMode GsmAppBurstMode = GsmLimitMask.GetBurstMode(BurstType, ModScheme, ModSchemeHsr);
                        GsmRadioBand GsmAppBand = GsmRadioBand.GSM; 
                        switch (GsmAppRadioBand)
                        {
                            case ListSequencerRadioBand.P1: GsmAppBand = GsmRadioBand.GSM; break;
                            case ListSequencerRadioBand.GD: GsmAppBand = GsmRadioBand.GSM900; break;
                            case ListSequencerRadioBand.RD: GsmAppBand = GsmRadioBand.GSM850; break;
                            case ListSequencerRadioBand.RDE: GsmAppBand = GsmRadioBand.DCS1800GSM; break;
                            case ListSequencerRadioBand.RDP: GsmAppBand = GsmRadioBand.PCS1900GSM; break;
                            case ListSequencerRadioBand.RGD: GsmAppBand = GsmRadioBand.E900GSM; break;
                            case ListSequencerRadioBand.RRD: GsmAppBand = GsmRadioBand.T850GSM; break;
                            case ListSequencerRadioBand.RRDE: GsmAppBand = GsmRadioBand.T1800GSM; break;
                            case ListSequencerRadioBand.RRDP: GsmAppBand = GsmRadioBand.T1900GSM; break;
                            case ListSequencerRadioBand.RRGD: GsmAppBand = GsmRadioBand.T900GSM; break;
                        }
                        
                        GsmLimitMask.CopyStandardLimitMask(m_RegionParameterList, MeasMode, GsmAppBand, GsmAppBurstMode, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS,
                                            UsefulPartRelLimitMaskForNbQam16, UsefulPartRelLimitMaskForNbQam32, UsefulPartRelLimitMaskForHbQam16, UsefulPartRelLimitMaskForHbQam32);
                        // Under symbol sync the burst format is known only after demodulation, so
                        // a standard mask is also prepared for each format the TSC can reveal.
                        if(BurstSync == PvT.BurstSyncType.Symbol)
                        {
                           // OR-ing the burst type with a format flag forms the GMSK or EDGE
                           // GsmBurstMode of the same burst type. The Unknown list reuses the EDGE
                           // value still held in tempBurstMode.
                           int tempBurstMode = (int)BurstType | (int)GsmBurstMode.formatGmsk;
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForGmsk, GmskEdgePvT.MeasModeEnum.GMSK, GsmAppBand, (GsmBurstMode)tempBurstMode, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS);
                           tempBurstMode = (int)BurstType | (int)GsmBurstMode.formatEdge;
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForEdge, GmskEdgePvT.MeasModeEnum.EDGE, GsmAppBand, (GsmBurstMode)tempBurstMode, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS);
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForQam16Normal, GmskEdgePvT.MeasModeEnum.EDGE, GsmAppBand, GsmBurstMode.normalNb16Qam, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS,
                                                               UsefulPartRelLimitMaskForNbQam16, UsefulPartRelLimitMaskForNbQam32, UsefulPartRelLimitMaskForHbQam16, UsefulPartRelLimitMaskForHbQam32);
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForQam32Normal, GmskEdgePvT.MeasModeEnum.EDGE, GsmAppBand, GsmBurstMode.normalNb32Qam, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS,
                                                               UsefulPartRelLimitMaskForNbQam16, UsefulPartRelLimitMaskForNbQam32, UsefulPartRelLimitMaskForHbQam16, UsefulPartRelLimitMaskForHbQam32);
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForQpsk, GmskEdgePvT.MeasModeEnum.EDGE, GsmAppBand, GsmBurstMode.highRateQpsk, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS);
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForQam16Hsr, GmskEdgePvT.MeasModeEnum.EDGE, GsmAppBand, GsmBurstMode.highRateNb16Qam, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS,
                                                               UsefulPartRelLimitMaskForNbQam16, UsefulPartRelLimitMaskForNbQam32, UsefulPartRelLimitMaskForHbQam16, UsefulPartRelLimitMaskForHbQam32);
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForQam32Hsr, GmskEdgePvT.MeasModeEnum.EDGE, GsmAppBand, GsmBurstMode.highRateNb32Qam, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS,
                                                               UsefulPartRelLimitMaskForNbQam16, UsefulPartRelLimitMaskForNbQam32, UsefulPartRelLimitMaskForHbQam16, UsefulPartRelLimitMaskForHbQam32);
                           GsmLimitMask.CopyStandardLimitMask(m_RegionParameterListForUnknown, GmskEdgePvT.MeasModeEnum.EDGE, GsmAppBand, (GsmBurstMode)tempBurstMode, GsmAppRadioDevice, (GsmHsrPulseShapeFilter)HsrPulseShapeFilter, PwrCtrlLvl, MAX_NUM_REGIONS);
                        }
                    }
                    // User mask arrays are used only when all six are non-null and each amplitude
                    // list's length equals its point count. The time lists are checked for null
                    // but not for length.
                    if (

                        UpperMaskTimePointsList != null
                        && UpperMaskAbsAmpList != null
                        && UpperMaskRelAmpList != null
                        && UpperMaskPoints == UpperMaskAbsAmpList.Length
                        && UpperMaskPoints == UpperMaskRelAmpList.Length
                        && LowerMaskTimePointsList != null
                        && LowerMaskAbsAmpList != null
                        && LowerMaskRelAmpList != null
                        && LowerMaskPoints == LowerMaskAbsAmpList.Length
                        && LowerMaskPoints == LowerMaskRelAmpList.Length
                        )
                    {
                        int upperMaskNumPoints;
                        double[] upperMaskTimePoints;
                        double[] upperMaskRelAmp;
                        double[] upperMaskAbsAmp;
                        int lowerMaskNumPoints;
                        double[] lowerMaskTimePoints;
                        double[] lowerMaskRelAmp;
                        double[] lowerMaskAbsAmp;
                        bool didInsert = false;

                        // Each call may add end points so the mask spans the needed time range.
                        // The out arrays, not the original properties, feed the conversion below.
                        didInsert = GsmLimitMask.AddMinMaxTimePointsIfNeeded(true, UpperMaskTimePointsList, UpperMaskAbsAmpList,
                            UpperMaskRelAmpList, out upperMaskNumPoints, out upperMaskTimePoints, out upperMaskAbsAmp, out upperMaskRelAmp);
                        didInsert = GsmLimitMask.AddMinMaxTimePointsIfNeeded(false, LowerMaskTimePointsList, LowerMaskAbsAmpList,
                                LowerMaskRelAmpList, out lowerMaskNumPoints, out lowerMaskTimePoints, out lowerMaskAbsAmp, out lowerMaskRelAmp);

                        // Now fill or modify the limit lines
                        int totalNumPoints;
                        double[] finalTimeArr;
                        double[] finalUpperAbsLvlArr;
                        double[] finalUpperRelLvlArr;
                        double[] finalLowerAbsLvlArr;
                        double[] finalLowerRelLvlArr;
                        double[] finalLowerTimeArr;
                        // Upper and lower masks are merged into one set of arrays. The single
                        // returned count is used for both halves in the copy calls.
                        totalNumPoints = GsmLimitMask.ConvertLimitMaskToProperFormat(upperMaskNumPoints, upperMaskTimePoints,
                            upperMaskRelAmp, upperMaskAbsAmp,
                            lowerMaskNumPoints, lowerMaskTimePoints,
                            lowerMaskRelAmp, lowerMaskAbsAmp,
                            out finalTimeArr, out finalUpperAbsLvlArr, out finalUpperRelLvlArr,
                            out finalLowerAbsLvlArr, out finalLowerRelLvlArr, out finalLowerTimeArr);
                        // Pass the limit mask
                        if (LimitMaskType == LimitMaskType.custom1)
                        {
                            GsmLimitMask.CopyCustomLimitMask(m_RegionParameterList, MAX_NUM_REGIONS, totalNumPoints, finalTimeArr,
                                finalUpperAbsLvlArr, finalUpperRelLvlArr, totalNumPoints,
                                finalLowerAbsLvlArr, finalLowerRelLvlArr, finalLowerTimeArr);
                        }
                        else
                        {
                            GsmLimitMask.CopyCustomLimitMask(m_RegionParameterListForCustom, MAX_NUM_REGIONS, totalNumPoints, finalTimeArr,
                                finalUpperAbsLvlArr, finalUpperRelLvlArr, totalNumPoints,
                                finalLowerAbsLvlArr, finalLowerRelLvlArr, finalLowerTimeArr);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Each of the ten lists gets MAX_NUM_REGIONS fresh entries once, at construction. Later
        /// mask copies fill these entries rather than resizing the lists.
        /// </summary>
        private void CreateMaskLists()
        {
            m_RegionParameterList = new ArrayList();
            m_RegionParameterListForGmsk = new ArrayList();
            m_RegionParameterListForEdge = new ArrayList();
            m_RegionParameterListForQpsk = new ArrayList();
            m_RegionParameterListForCustom = new ArrayList();
            m_RegionParameterListForQam16Normal = new ArrayList();
            m_RegionParameterListForQam32Normal = new ArrayList();
            m_RegionParameterListForQam16Hsr = new ArrayList();
            m_RegionParameterListForQam32Hsr = new ArrayList();
            m_RegionParameterListForUnknown = new ArrayList();
            for (int entryIdx = 0;
                entryIdx < MAX_NUM_REGIONS;
                entryIdx++)
            {
                m_RegionParameterList.Add(new RegionParameters());
                m_RegionParameterListForGmsk.Add(new RegionParameters());
                m_RegionParameterListForEdge.Add(new RegionParameters());
                m_RegionParameterListForQpsk.Add(new RegionParameters());
                m_RegionParameterListForCustom.Add(new RegionParameters());
                m_RegionParameterListForQam16Normal.Add(new RegionParameters());
                m_RegionParameterListForQam32Normal.Add(new RegionParameters());
                m_RegionParameterListForQam16Hsr.Add(new RegionParameters());
                m_RegionParameterListForQam32Hsr.Add(new RegionParameters());
                m_RegionParameterListForUnknown.Add(new RegionParameters());
            }
        }
        /// <summary>
        /// Guarded by m_disposed, so a second call returns at once. Managed cleanup unsubscribes
        /// the stored delegate and disables the handler before disposing it; the MOP and handler
        /// references are cleared either way before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            if (disposing)
            {
                if (m_EdgeEvmBebopHandler != null)
                {
                    m_EdgeEvmBebopHandler.Completed -= m_BebopCompletedEventHandler;
                    m_EdgeEvmBebopHandler.Enabled = false;
                    m_EdgeEvmBebopHandler.Dispose();
                }
            }

            m_burstSearchMop = null;
            m_slopeMop = null;
            m_EdgeEvmBebopHandler = null;
            base.Dispose(disposing);
            m_disposed = true;
        }
        /// <summary>
        /// Each output pair k is the 13-tap weighted sum of input pairs k*d through k*d+12, where d
        /// is decimateFactor, and the output holds (N-13)/d pairs for N input pairs. Example: N =
        /// 6240 and d = 7 give 889 pairs, and the last one uses input pairs 6216..6228. The
        /// returned interval is the input interval times d.
        /// </summary>
        private ArraySegmentEx<float> ApplyGaussFilter(ArraySegmentEx<float> iqSamples, double sampleInterval, int decimateFactor, out double sampleIntervalDecimated)
        {
            sampleIntervalDecimated = double.NaN;
            int m_NumberOfIqSamples = iqSamples.Length/2;
            ArraySegmentEx<float> outputIqSamples = new ArraySegmentEx<float>();
            // Two floats are allocated per output pair, so the interleaved I,Q layout of the input
            // is kept.
            AllocSegment(outputIqSamples, ((m_NumberOfIqSamples - FILTER_ORDER) / decimateFactor) * 2);

            for (int k = 0; k < outputIqSamples.Length / 2; k++)
            {
                float tempRe = 0;
                float tempIm = 0;

                for (int i = 0; i < FILTER_ORDER; i++)
                {
                    tempRe += iqSamples[2 * (k * decimateFactor + i)] * FILTER_COEF[i];
                    tempIm += iqSamples[2 * (k * decimateFactor + i) + 1] * FILTER_COEF[i];
                }

                outputIqSamples[2 * k] = tempRe;
                outputIqSamples[2 * k + 1] = tempIm;
            }
            sampleIntervalDecimated = sampleInterval * decimateFactor;
            return outputIqSamples;
        }
          // this is the method to calculate both Normal and High Symbol Rate Mode

        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            // Per-run arrays, masks and flags must be ready before anything else. ReleaseResources
            // at the end undoes this, so each call stands alone.
            PrepareResources();

            // SetupBebopHandler copies every property into the handler and calls Setup. The data,
            // pair count and sampling frequency are then set from the raw record and may be
            // replaced below.
            SetupBebopHandler(); // to avoid Bebop Handler exception
            m_EdgeEvmBebopHandler.Data = iqSamples;
            m_EdgeEvmBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            m_EdgeEvmBebopHandler.SamplingFrequency = 1.0 / sampleInterval;

            IqSamples = iqSamples;
            // Integer truncation of a fixed ratio. A 2e-7 s interval gives 7.84, so 7; 1e-7 s
            // gives 15; any interval above the constant gives 0.
            decimationFactor = (int)(1.568627450980392E-6 / sampleInterval);


            ArraySegmentEx<float> iqSamplesToUse = null;
            double sampleIntervalForUse = Double.NaN;
            // Factor 1, or decimation switched off, analyses the record as captured. The single |
            // evaluates both operands, which has no side effects here.
            if (decimationFactor == 1 | (!DecimateState))
            {
                m_SampleInterval = sampleInterval;
                iqSamplesToUse = iqSamples;
            }
            else
            {
                
                // Resample path for a FlatTop filter shape or any factor other than 7. The handler
                // resamples and switches measurement, and the analysis interval comes from the
                // handler's new sampling frequency. The resampled floats are copied into a fresh
                // segment.
                if ( FilterShape == RBWType.FlatTop || decimationFactor != 7)
                {
                    m_EdgeEvmBebopHandler.ExecuteTaskIFSpan(51E4);
                    m_EdgeEvmBebopHandler.BebopInterface.setMeasurement(LseqEdgeErrVecMagBebopHandlerBase.FacdeEdge2Evm);
                    m_SampleInterval = 1.0 /  m_EdgeEvmBebopHandler.SamplingFrequency;
                    float[] iqdataResampled = m_EdgeEvmBebopHandler.DataFloat;
                    iqSamplesToUse = new ArraySegmentEx<float>();
                    AllocSegment(iqSamplesToUse, iqdataResampled.Length);
                    iqSamplesToUse.CopyFrom(iqdataResampled, 0, 0, iqdataResampled.Length);
                }
                else
                {  
                    // Factor 7 with a non-FlatTop shape uses the local 13-tap filter, with
                    // decimation by 7 or, under HighSampleRate, none. The handler's inputs are
                    // then pointed at the filtered buffer so demodulation sees the same samples as
                    // the magnitude trace.
                    if (!HighSampleRate)
                    {
                        // Get filtered IQ data first.
                        iqSamplesToUse = ApplyGaussFilter(iqSamples, sampleInterval, decimationFactor, out sampleIntervalForUse);
                        m_SampleInterval = sampleIntervalForUse;
                    }
                    else
                    {
                        decimationFactor = 1; // In the case of 1.46*, there is no second-time decimation needed
                        iqSamplesToUse = ApplyGaussFilter(iqSamples, sampleInterval, decimationFactor, out sampleIntervalForUse);
                        m_SampleInterval = sampleIntervalForUse;
                    }
                    m_EdgeEvmBebopHandler.Data = iqSamplesToUse;
                    m_EdgeEvmBebopHandler.AcquisitionPoints = iqSamplesToUse.Length / 2;
                    m_EdgeEvmBebopHandler.SamplingFrequency = 1.0 / sampleIntervalForUse;
                }
             }

            // AcqPts counts I,Q pairs of the buffer actually analysed. AllocateArray must run
            // before FindBursts indexes the per-burst arrays, which PrepareResources left empty.
            AcqPts = iqSamplesToUse.Length / 2;
            AllocateArray();

            // When the handler's data is a separate buffer, such as the filtered copy, its backing
            // array is pinned so the garbage collector cannot move it while ExecuteTask runs. It
            // is released right after the task returns.
            if (m_EdgeEvmBebopHandler.Variables["Data"].Value is ArraySegmentEx<float> &&
                m_EdgeEvmBebopHandler.Data.GetHashCode() != iqSamples.GetHashCode())
            {
                Array unManagedMemoryArr = m_EdgeEvmBebopHandler.Data.StdArray;
                GCHandle _gcHandle = GCHandle.Alloc(unManagedMemoryArr, GCHandleType.Pinned);
                m_EdgeEvmBebopHandler.ExecuteTask();
                _gcHandle.Free();
            }
            else
            {
                m_EdgeEvmBebopHandler.ExecuteTask();
            }

            // This is to allow compensation based on external power compensation scheme
            AmpCorr = measDescriptor.AnalysisStep.AcqAmpCorr;

            // A fresh segment with one float per I,Q pair is allocated each run. ConvertToMagSqr
            // asserts exactly this length.
            m_EntireMagSqr = new ArraySegmentEx<float>();
            AllocSegment(m_EntireMagSqr, iqSamplesToUse.Length / 2);
            ConvertToMagSqr(iqSamplesToUse, m_EntireMagSqr);

            // The integrity result starts clean each run, and later checks OR their error flags
            // into it, so several failures can be reported together.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;

            // Symbol sync counts as failed when the handler returns no T0 values or the first one
            // is -1.
            if (BurstSync == PvT.BurstSyncType.Symbol)
            {
                if (m_EdgeEvmBebopHandler.GSMT0V.Length == 0)
                {
                    mIntegrityResult |= IntegrityResult.MEAS_SYNC_ERROR;
                }
                else
                    if (m_EdgeEvmBebopHandler.GSMT0V[0] == -1.0f)
                    {
                        mIntegrityResult |= IntegrityResult.MEAS_SYNC_ERROR;
                    }
            }

            // The handler's own TSC array replaces the one sized by AllocateArray. Its length, not
            // MAX_NUM_BURSTS_SUPPORTED, bounds the loops in SetBurstModeFromBebopTsc.
            m_GsmTscIndexArray = m_EdgeEvmBebopHandler.TscIndexFoundV;

            bool burstFound = false;
            int numOfBurstsFound = 0;

            // Fills the start and width points, found flags, burst modes and mean magnitudes for
            // this run, and reports whether any usable burst was found.
            FindBursts(m_EntireMagSqr, out burstFound, out numOfBurstsFound);

            m_BurstFound = burstFound;
            m_NumOfBurstsFound = numOfBurstsFound;
            if (m_BurstFound == false)
            {
                mIntegrityResult |= IntegrityResult.MEAS_BURST_NOT_FOUND;
            }

            bool displayMarginFlag = true;
            double entireCaptureTime = m_EntireMagSqr.Length * m_SampleInterval;
            int displayMarginPoints = Convert.ToInt32(DisplayMarginTime / m_SampleInterval);
            int previousLatestDisplayStartPoint = m_LatestDisplayStartPoint;

            // displayMarginFlag is a local fixed at true, so the display start is recomputed from
            // the first burst start point on every run.
            if (displayMarginFlag == true)
            {
                int firstBurstStartPoint = m_BurstStartPoint[0];
                m_LatestDisplayStartPoint = CalculateLatestDisplayStartPoint(firstBurstStartPoint, displayMarginPoints);
                previousLatestDisplayStartPoint = m_LatestDisplayStartPoint;
                m_LatestDisplayStartTime = m_LatestDisplayStartPoint * m_SampleInterval;
            }
            // First-burst width time from FindBurstGsmEdge or DontFindBurs. It is 0 when no width
            // could be measured.
            mBurstWidth = m_Gsm1stBurstWidthTime;
            ShiftBurstStartWidthInfo();
            // Selected slot start in seconds. An unset index of -1 gives minus one sample
            // interval.
            mStartDataPoint = m_GsmSelectedSlotStartPoint * m_SampleInterval;
            // The first burst stop point minus one, clamped to the last trace index, in seconds.
            // For example, stop 7000 on a 6240-point trace gives 6239 times the interval.
            mStopDataPoint = m_SampleInterval * Math.Min(m_GsmBurstStopPointArray[0] - 1, m_EntireMagSqr.Length - 1);

            // The mean magnitude squared of slot 0 in dB, plus the input's volts-squared-to-dBm
            // offset and AmpCorr. For example, 1e-3 gives -30 dB before the offsets. A zero mean
            // gives -Infinity, which is reported as NaN. The average power equals the single-burst
            // power.
            mSingleBurstPower = AmpCorr + 10.0 * Math.Log10(m_BurstMaqSqArray[0]) + ActiveInput.GetVoltsSqToDbm();
            if (double.IsInfinity(mSingleBurstPower))
            {
                mSingleBurstPower = double.NaN;
            }
            mAveragePower = mSingleBurstPower;

            // Runs only when some auto-detect flag is set. With no manual method every slot's mode
            // follows its TSC range. With the TSC manual method the selective-sync flags filter
            // that mapping. With any other manual method, TSCs whose format is not selected fall
            // back to ManualModSchemeForNormal or ManualModSchemeForHsr.
            if (m_NormalBurstAutoDetected || m_HighRateBurstAutoDetected || m_MixBurstAutoDetected)
            {
                if (!ManualMethodStateOn)
                {
                    SetBurstModeFromBebopTsc();
                }
                else
                    if (ManualMethodStateOn && ManualMethod == GsmManualMethod.tsc)
                    {
                        SetBurstModeFromBebopTsc(SelectiveSyncForTscSyncFlag);
                    }
                    else
                    {
                        SetBurstModeFromBebopTsc(SelectiveSyncForTscSyncFlag, ManualModSchemeForNormal, ManualModSchemeForHsr);
                    }
            }

            // The region lists are handed over just before DoLimitChecking, and the pass/fail,
            // margin and power results are read only after it.
            if (m_NumOfBurstsFound > 0)
            {
                m_ResultsGenerator.InitializeArrays();
                m_ResultsGenerator.GetMacResults();
                m_ResultsGenerator.DoAverage();

                m_ResultsGenerator.RegionParameterList = m_RegionParameterList;
                m_ResultsGenerator.RegionParameterListForGmsk = m_RegionParameterListForGmsk;
                m_ResultsGenerator.RegionParameterListForEdge = m_RegionParameterListForEdge;
                m_ResultsGenerator.RegionParameterListForQpsk = m_RegionParameterListForQpsk;
                m_ResultsGenerator.RegionParameterListForCustom = m_RegionParameterListForCustom;
                m_ResultsGenerator.RegionParameterListForQam16Normal = m_RegionParameterListForQam16Normal;
                m_ResultsGenerator.RegionParameterListForQam32Normal = m_RegionParameterListForQam32Normal;
                m_ResultsGenerator.RegionParameterListForQam16Hsr = m_RegionParameterListForQam16Hsr;
                m_ResultsGenerator.RegionParameterListForQam32Hsr = m_RegionParameterListForQam32Hsr;
                m_ResultsGenerator.RegionParameterListForUnknown = m_RegionParameterListForUnknown;

                m_ResultsGenerator.DoLimitChecking();
                mPassFailOverall = m_ResultsGenerator.ClimitsFail;
                mFirstErrorPoint = m_ResultsGenerator.FirstErrorTime;
                mEstimatedCarrierPower = m_ResultsGenerator.EstimatedCarrierPwr;
                mBurstSearchThresh = m_ResultsGenerator.FirstBurstThresholdLvl;
                mMaxPoint = m_ResultsGenerator.MaxPointOfLogTrace;
                mMinPoint = m_ResultsGenerator.MinPointOfLogTrace;
                mTimeOffsetsPower = m_ResultsGenerator.TimeOffsetsPowerdB;
                mMinLimitMargin = m_ResultsGenerator.MinLimitMargin;
                mTimeOffsetsPowerRef = m_ResultsGenerator.TimeOffsetsPowerRef;
                mWorstUpperMargin = m_ResultsGenerator.WorstUpperMargin;
                mWorstUpperMarginTime = m_ResultsGenerator.WorstUpperMarginTime;
                
                mPCL = m_ResultsGenerator.PCL;
                mWorstLowerMargin = m_ResultsGenerator.WorstLowerMargin;
                mWorstLowerMarginTime = m_ResultsGenerator.WorstLowerMarginTime;
                mWorstUpperMarginInUseful = m_ResultsGenerator.WorstUpperMarginInUseful;
                mWorstUpperMarginTimeInUseful = m_ResultsGenerator.WorstUpperMarginTimeInUseful;
                mWorstLowerMarginInUseful = m_ResultsGenerator.WorstLowerMarginInUseful;
                mWorstLowerMarginTimeInUseful = m_ResultsGenerator.WorstLowerMarginTimeInUseful;
               
                
            }
            else
            {
                // Nothing found: pass/fail is -1 and every numeric result is NaN, so callers can
                // tell this apart from a measured failure.
                mPassFailOverall = -1.0;
                mFirstErrorPoint = Double.NaN;
                mEstimatedCarrierPower = Double.NaN;
                mBurstSearchThresh = Double.NaN;
                mMaxPoint = Double.NaN;
                mMinPoint = Double.NaN;
                for (int i = 0; i < NUM_PVT_TIME_OFFSETS; i++)
                {
                    mTimeOffsetsPower[i] = Double.NaN;
                }
                mMinLimitMargin = Double.NaN;
                mWorstUpperMargin = Double.NaN;
                mWorstUpperMarginTime = Double.NaN;
                mWorstLowerMargin = Double.NaN;
                mWorstLowerMarginTime = Double.NaN;;
                mWorstUpperMarginInUseful = Double.NaN;
                mWorstUpperMarginTimeInUseful = Double.NaN;
                mWorstLowerMarginInUseful = Double.NaN;
                mWorstLowerMarginTimeInUseful = Double.NaN;
                mPCL = Double.NaN;
            }

            // Runs after either branch, so the offsets info carries NaN values when no burst was
            // found.
            m_timeOffsetsInfo.OffsetsPower = mTimeOffsetsPower;

            ReleaseResources();
        }

        //
        // INTEGRITY TESTS
        //
        private bool IsSyncFailDetected()
        {
            //Error code for Symbol Sync mode.  
            if (m_EdgeEvmBebopHandler.Error == 1000 || m_EdgeEvmBebopHandler.Error == 1001 || m_EdgeEvmBebopHandler.Error == 1002 || m_EdgeEvmBebopHandler.Error == 1003)
            {
                // Handler error codes 1000 through 1003 count as a sync failure. Any other code
                // makes OnBebopDone go on to decode the TSC and format.
                return true;
            }
            else
            {
                return false;
            }
        }

        // EDGE upgrade
        private void SetupBebopHandler()
        {
            // firstCall is a local set to true, so every call copies the full set of demodulation,
            // sync and selective-sync settings into the handler. Setup runs after the copies so
            // the handler uses this run's values.
            bool firstCall = true;
            if (firstCall)
            {
                // mainly used for EDGE EVO
                m_EdgeEvmBebopHandler.SymbolRate = SymbolRate;
                m_EdgeEvmBebopHandler.SamplesPerSymbol = SamplesPerSymbol;
                m_EdgeEvmBebopHandler.MultiCarrierTolerantFilterOnFlag = MultiCarrierTolerantFilterOnFlag;
                m_EdgeEvmBebopHandler.UseDefaultGrayCodeWords = UseDefaultGrayCodeWords; ;
                m_EdgeEvmBebopHandler.AmpmCurveFitOrder = AmpmCurveFitOrder;
                m_EdgeEvmBebopHandler.GatedAnalysisFlag = GatedAnalysisFlag;
                m_EdgeEvmBebopHandler.CodeWordLength = CodeWordLength;
                m_EdgeEvmBebopHandler.SlotSyncMode = SlotSyncMode;
                m_EdgeEvmBebopHandler.SpectralInversionFlag = SpectralInversionFlag;
                m_EdgeEvmBebopHandler.ManualTscIndex = ManualTscIndex;
                m_EdgeEvmBebopHandler.UseClientCodeWords = UseClientCodeWords;
                m_EdgeEvmBebopHandler.DerivedSpecFlag = DerivedSpecFlag;
                m_EdgeEvmBebopHandler.SyncMode = SyncMode;
                m_EdgeEvmBebopHandler.CompensatePolarTimeSkew = CompensatePolarTimeSkew;
                m_EdgeEvmBebopHandler.ManualSlotIndex = ManualSlotIndex;
                m_EdgeEvmBebopHandler.ManualSymbolDelay = ManualSymbolDelay;
                m_EdgeEvmBebopHandler.OnePortNAMode = OnePortNAMode;
                m_EdgeEvmBebopHandler.TscSyncMode = TscSyncMode;
                m_EdgeEvmBebopHandler.MAryModemPhaseOffset = MAryModemPhaseOffset;


                m_EdgeEvmBebopHandler.AmamCurveFitOrder = AmamCurveFitOrder;
                m_EdgeEvmBebopHandler.BurstThresholdInDB = BurstThresholdInDB;

                m_EdgeEvmBebopHandler.LeastSignificantBitFirst = LeastSignificantBitFirst;
                m_EdgeEvmBebopHandler.IqVectorRatio = IqVectorRatio;
                m_EdgeEvmBebopHandler.CompensateDroop = CompensateDroop;

                m_EdgeEvmBebopHandler.FastT0ModeFlag = FastT0ModeFlag;
                m_EdgeEvmBebopHandler.DemodEdgeSlotFlag = DemodEdgeSlotFlag;
                m_EdgeEvmBebopHandler.DemodGsmNormalSlotFlag = DemodGsmNormalSlotFlag;
                m_EdgeEvmBebopHandler.DemodGsmAccessSlotFlag = DemodGsmAccessSlotFlag;     // GMSK and EDGE PvT have DemodAccessSyncFlag as well
                m_EdgeEvmBebopHandler.DemodGsmSyncSlotFlag = DemodGsmSyncSlotFlag;          // GMSK and EDGE PvT have DemodAccessSyncFlag as well
                m_EdgeEvmBebopHandler.DemodEdgeNb16QamSlotFlag = DemodEdgeNb16QamSlotFlag;
                m_EdgeEvmBebopHandler.DemodEdgeNb32QamSlotFlag = DemodEdgeNb32QamSlotFlag;
                m_EdgeEvmBebopHandler.DemodEdgeHbQpskSlotFlag = DemodEdgeHbQpskSlotFlag;
                m_EdgeEvmBebopHandler.DemodEdgeHb16QamSlotFlag = DemodEdgeHb16QamSlotFlag;
                m_EdgeEvmBebopHandler.DemodEdgeHb32QamSlotFlag = DemodEdgeHb32QamSlotFlag;
                m_EdgeEvmBebopHandler.DemodOscDLSlotFlag = DemodOscDLSlotFlag;

                m_EdgeEvmBebopHandler.HighSymbolRateModeFlag = HighSymbolRateModeFlag;
                m_EdgeEvmBebopHandler.CalculateAllGsmT0Flag = CalculateAllGsmT0Flag;
                m_EdgeEvmBebopHandler.FlexibleInputLengthFlag = FlexibleInputLengthFlag;
                m_EdgeEvmBebopHandler.TailSymbolV = TailSymbolV;
                m_EdgeEvmBebopHandler.HsrPulseShapeFilter = HsrPulseShapeFilter;
                m_EdgeEvmBebopHandler.CalculateAllEcpFlag = CalculateAllEcpFlag;
                m_EdgeEvmBebopHandler.AutoModFmt_NonTscSync = AutoModFmt_NonTscSync;
                m_EdgeEvmBebopHandler.BurstFormatForNonTsc = BurstFormatForNonTsc;

                m_EdgeEvmBebopHandler.SelectiveSyncForTscSyncFlag = SelectiveSyncForTscSyncFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectNb8PskSlotFlag = SSyncTsc_selectNb8PskSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectNb16QamSlotFlag = SSyncTsc_selectNb16QamSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectNb32QamSlotFlag = SSyncTsc_selectNb32QamSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectHbQpskSlotFlag = SSyncTsc_selectHbQpskSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectHb16QamSlotFlag = SSyncTsc_selectHb16QamSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectHb32QamSlotFlag = SSyncTsc_selectHb32QamSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectNbGmskSlotFlag = SSyncTsc_selectNbGmskSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectAccessGmskSlotFlag = SSyncTsc_selectAccessGmskSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectSyncGmskSlotFlag = SSyncTsc_selectSyncGmskSlotFlag;
                m_EdgeEvmBebopHandler.SSyncTsc_selectNbOscDLSlotFlag = SSyncTsc_selectNbOscDLSlotFlag;

                m_EdgeEvmBebopHandler.SelectiveSyncForNonTscSyncFlag = SelectiveSyncForNonTscSyncFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsrGmskFlag = SSyncNonTsc_selectNsrGmskFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsr8PskFlag = SSyncNonTsc_selectNsr8PskFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsr16QamFlag = SSyncNonTsc_selectNsr16QamFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsr32QamFlag = SSyncNonTsc_selectNsr32QamFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectNsrOscDlFlag = SSyncNonTsc_selectNsrOscDlFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectHsrQpskFlag = SSyncNonTsc_selectHsrQpskFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectHsr16QamFlag = SSyncNonTsc_selectHsr16QamFlag;
                m_EdgeEvmBebopHandler.SSyncNonTsc_selectHsr32QamFlag = SSyncNonTsc_selectHsr32QamFlag;
                m_EdgeEvmBebopHandler.FreqEstMethodInTscSyncBlock = FreqEstMethodInTscSyncBlock;
            }
            m_EdgeEvmBebopHandler.Setup();
        }
        /// <summary>
        /// Nonzero only for slot sync modes 1 and 3, where it is ManualSlotIndex times a fixed
        /// constant. For example, index 2 gives 0.001153846.
        /// </summary>
        private double GetSlotOffset()
        {
            double slotOffset = 0.0;

            if (SlotSyncMode == 1 || SlotSyncMode == 3)
            {
                int tempSlotIndex = ManualSlotIndex;
                slotOffset = 0.000576923076923077 * (tempSlotIndex);
            }

            return slotOffset;
        }

        /// <summary>
        /// Maps the decoded format text to a numeric code: 1-3 for normal 8PSK, 16QAM and 32QAM,
        /// 11-13 for high-rate QPSK, 16QAM and 32QAM, and 20 for AQPSK. Any other text, including
        /// an empty string, gives 0.
        /// </summary>
        private double UpdateModScheme()
        {
            double modFormatDouble = 0.0;

            switch (m_modFormat)
            {
                case "NB 8PSK":
                    modFormatDouble = 1.0;
                    break;
                case "NB 16QAM":
                    modFormatDouble = 2.0;
                    break;
                case "NB 32QAM":
                    modFormatDouble = 3.0;
                    break;
                case "HB QPSK":
                    modFormatDouble = 11.0;
                    break;
                case "HB 16QAM":
                    modFormatDouble = 12.0;
                    break;
                case "HB 32QAM":
                    modFormatDouble = 13.0;
                    break;
                case "NB AQPSK":
                    modFormatDouble = 20.0;
                    break;
                default:
                    // do nothing
                    break;
            }

            return modFormatDouble;
        }
        private void ConvertToMagSqr(ArraySegmentEx<float> inputIQ, ArraySegmentEx<float> outputMagSqr)
        {
            AssertUtil.DebugAssert("MacMeasEngineLibrary", outputMagSqr.Length == inputIQ.Length / 2, "", "", null);
            int i = 0;

            for (int k = 0; k < outputMagSqr.Length; k++)
            {
                float RealV = (float)inputIQ[i++];
                float ImagV = (float)inputIQ[i++];
                float temp = RealV * RealV + ImagV * ImagV;
                outputMagSqr[k] = temp;
            }
        }

        /// <summary>
        /// The output is resized to the input length, and each value becomes 10*log10 plus the
        /// input's volts-squared-to-dBm offset. A zero input gives negative infinity.
        /// </summary>
        private void ConvertWattToDBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            int numTrace = input.Length;
            output.Resize(numTrace);
            double VoltsSqToDbm = ActiveInput.GetVoltsSqToDbm();
            for (int i = 0; i < numTrace; i++)
            {
                output[i] = (float)(10 * Math.Log10(input[i]) + VoltsSqToDbm);
            }
        }
        /// <summary>
        /// RF amplitude and symbol sync share the edge-search path. None places bursts on a fixed
        /// slot grid. Any other value trips a debug assert and leaves the outputs at false and 0.
        /// </summary>
        private void FindBursts(ArraySegmentEx<float> magSqArray, out bool burstFound, out int numOfBurstsFound)
        {
            bool syncWordFound = false;
            burstFound = false;
            numOfBurstsFound = 0;

            switch (BurstSync)
            {
                case PvT.BurstSyncType.RFAmptd:
                case PvT.BurstSyncType.Symbol:
                    double entireCaptureTime = magSqArray.Length * m_SampleInterval;
                    FindBurstGsmEdge(magSqArray, entireCaptureTime, out burstFound, out syncWordFound, out numOfBurstsFound);
                    break;
                case PvT.BurstSyncType.None:
                    DontFindBurs(magSqArray, MAX_NUM_BURSTS_SUPPORTED, out burstFound, out numOfBurstsFound);
                    break;
                default:
                    AssertUtil.DebugAssert("PVT FindBursts", false, "BurstSync out of range", "", null);
                    break;
            }
        }

        // BurstSync is either RFAmptd or SymbolSync
        // DemodState is normally ON
        // IF the initial search is not successful then the OFFSET is going forward to search more data.
        
        private void FindBurstGsmEdge(ArraySegmentEx<float> magSqArray, double entireCaptureTime, out bool burstFound, out bool syncWordFound, out int numOfBurstsFound)
        {

            // The method finds the first burst edge after the display margin and aligns a slot
            // grid to it. It then searches slot by slot and refines each burst to its useful part,
            // from symbol T0 or from the burst centre. Finally it selects the slot to report and
            // measures the first burst's width.
            syncWordFound = false;
            burstFound = false;
            m_Gsm1stBurstWidthPoint = 0;
            m_Gsm1stBurstWidthTime = 0.0;
            int traceLength = magSqArray.Length;
            // An empty trace ends the search with nothing found, before any MOP runs.
            if (traceLength == 0)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // The peak sample is converted to dBm. If even the peak is below NoiseFloor the trace
            // is treated as noise and the search stops.
            double maxPower = MathUtilities.Max(magSqArray);
            maxPower = m_slopeMop.magSqTodBm(maxPower, LIMIT_LEVEL);
            if (maxPower < NoiseFloor)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }
            // Convert.ToInt32 rounds to the nearest integer, and halves go to the even neighbour;
            // for example, 2.5 becomes 2 and 3.5 becomes 4.
            int displayMarginPoints = Convert.ToInt32(DisplayMarginTime / m_SampleInterval);
            int extraHeadingCapturePoints = Convert.ToInt32(ExtraHeadingCaptureTime / m_SampleInterval);
            int expectedBurstSlotPoints = Convert.ToInt32(ExpectedBurstSlotTime / m_SampleInterval);
            // Negative and positive start-time tolerances for this sync and burst type, converted
            // to points. They are used when placing later bursts relative to the first.
            GsmPvTDefs.BurstToleranceTime tolerance = GsmPvTDefs.GetBurstToleranceTime(BurstSync, BurstType);
            int expectedToleranceNeg = Convert.ToInt32(tolerance.Negative / m_SampleInterval);
            int expectedTolerancePos = Convert.ToInt32(tolerance.Positive / m_SampleInterval);

            SetBurstSpec();

            numOfBurstsFound = 0;

            int foundFirstBurstStartPoint = -1;
            // The first pass starts at the display margin so the burst found leaves room for the
            // margin on the display.
            m_burstSearchMop.Offset = displayMarginPoints;
            m_burstSearchMop.operate(magSqArray, entireCaptureTime);
            if (m_burstSearchMop.R_error == BurstSearchMop.ErrorTypeEnum.BurstFound)
            {
                foundFirstBurstStartPoint = m_burstSearchMop.R_start;
            }
            // A burst starting inside the leading margin cannot be shown with its margin, so it
            // counts as not found.
            if (foundFirstBurstStartPoint == -1 || foundFirstBurstStartPoint < displayMarginPoints)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // Resets each slot's flag and mean. Without symbol sync the mode comes from burst type
            // and the manual schemes; under symbol sync it is preset for later replacement by
            // TSC-based modes.
            for (int i = 0; i < m_BurstFoundArray.Length; i ++)
            {
                m_BurstFoundArray[i] = false;
                m_BurstMaqSqArray[i] = 0;

                if (BurstSync != PvT.BurstSyncType.Symbol)
                {
                    switch (BurstType)
                    {
                        case GsmBurstType.normal:
                            if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                            {
                                m_BurstModeArray[i] = (int)ManualModSchemeForNormal;
                            }
                            else
                            {
                                m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatGmsk;
                            }
                            break;
                        case GsmBurstType.access:
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.accessFormatGmsk;
                            break;
                        case GsmBurstType.sync:
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.syncFormatGmsk;
                            break;
                        case GsmBurstType.highRate:
                            if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                            {
                                m_BurstModeArray[i] = (int)ManualModSchemeForHsr;
                            }
                            break;
                        default:

                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.burstDetectModeDisable;
                            break;
                    }
                }
                else
                {
                    // With auto-detection the mode is left disabled here. RunCalculation later
                    // sets it from the TSC the handler found.
                    if (m_NormalBurstAutoDetected || m_HighRateBurstAutoDetected)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.burstDetectModeDisable;
                    }
                    else
                    {
                        switch (BurstType)
                        {
                            case GsmBurstType.normal:
                                if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                                {
                                    bool normalFlag = DemodGsmNormalSlotFlag;
                                    bool normalEdgeFlag = DemodEdgeSlotFlag;
                                    bool normalEdgeNb16QamFlag = DemodEdgeNb16QamSlotFlag;
                                    bool normalEdgeNb32QamFlag = DemodEdgeNb32QamSlotFlag;

                                    // Only the ncb manual method picks a fixed normal format here.
                                    // The first enabled flag wins, checked in the order EDGE,
                                    // GMSK, 16QAM, 32QAM.
                                    if (normalEdgeFlag && ManualMethodStateOn && ManualMethod == GsmManualMethod.ncb)
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatEdge;
                                    else if (normalFlag && ManualMethodStateOn && ManualMethod == GsmManualMethod.ncb)
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatGmsk;
                                    else if (normalEdgeNb16QamFlag && ManualMethodStateOn && ManualMethod == GsmManualMethod.ncb)
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb16Qam;
                                    else if (normalEdgeNb32QamFlag && ManualMethodStateOn && ManualMethod == GsmManualMethod.ncb)
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb32Qam;
                                    else
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.burstDetectModeDisable;
                                }
                                else
                                    m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatGmsk;
                                break;
                            case GsmBurstType.access:
                                m_BurstModeArray[i] = (int)GsmDefs.BurstMode.accessFormatGmsk;
                                break;
                            case GsmBurstType.sync:
                                m_BurstModeArray[i] = (int)GsmDefs.BurstMode.syncFormatGmsk;
                                break;
                            case GsmBurstType.highRate:
                                if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                                {
                                    bool hsrHbQpskFlag = DemodEdgeHbQpskSlotFlag;
                                    bool hsrHb16QamFlag = DemodEdgeHb16QamSlotFlag;
                                    bool hsrHb32QamFlag = DemodEdgeHb32QamSlotFlag;

                                    if (hsrHbQpskFlag && ManualMethodStateOn && ManualMethod == GsmManualMethod.ncb)
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateQpsk;
                                    else if (hsrHb16QamFlag && ManualMethodStateOn && ManualMethod == GsmManualMethod.ncb)
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb16Qam;
                                    else if (hsrHb32QamFlag && ManualMethodStateOn && ManualMethod == GsmManualMethod.ncb)
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb32Qam;
                                    else
                                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.burstDetectModeDisable;
                                }
                                break;
                            default:
                                m_BurstModeArray[i] = (int)GsmDefs.BurstMode.burstDetectModeDisable;

                                break;
                        }
                    }
                }
            }

            m_IsLastSlotValid = true;
            m_BurstFoundIndexMap.Clear();

            // Aligns the search grid to the first burst. Example: slot 2000 points, first start
            // 4500 and margin 300 give 4500 % 2000 = 500, which is at least 300, and 1500 points
            // remain, so the last slot stays valid. A start of 4100 gives 100, so the search
            // begins at 2100 and the last slot is marked invalid.
            int firstSearchPoint = foundFirstBurstStartPoint % expectedBurstSlotPoints;
            if (firstSearchPoint < displayMarginPoints)
            {
                firstSearchPoint = firstSearchPoint + expectedBurstSlotPoints;
                m_IsLastSlotValid = false;
            }
            else
            {
                int numExpectedBurstSlotPointsLeftAfterDisplayMargin = expectedBurstSlotPoints - firstSearchPoint;
                if (numExpectedBurstSlotPointsLeftAfterDisplayMargin < displayMarginPoints)
                {
                    m_IsLastSlotValid = false;
                }
            }

            // Per-slot searches use hybrid triggering. SetBurstSpec sets the mode back to edge on
            // the next run.
            m_burstSearchMop.TrigMode = BurstSearchMop.TrigModeEnum.TRIGhybrid;

            int slotPosition = 0;
            int foundSlotPosition = 0;
            int accumulatedBurstWidthPoints = 0;

            int searchPoint = firstSearchPoint;
            // Latest start point a burst may have and still leave a whole slot plus the margin
            // after it. For example, 6240 points, a 2000-point slot and a 300-point margin give
            // 3939.
            int maxSearchPos = magSqArray.Length - expectedBurstSlotPoints - displayMarginPoints - 1;
            // The loop stops at MAX_NUM_BURSTS_SUPPORTED iterations or when a whole slot no longer
            // fits after searchPoint.
            for (int i = 0; i < MAX_NUM_BURSTS_SUPPORTED && (searchPoint + expectedBurstSlotPoints) < magSqArray.Length; i ++)
            {
                m_burstSearchMop.Offset = searchPoint;

                m_burstSearchMop.operate(magSqArray, entireCaptureTime);
                int rangeStart = searchPoint;
                int rangeEnd = searchPoint + expectedBurstSlotPoints;

                if (m_burstSearchMop.R_error == BurstSearchMop.ErrorTypeEnum.BurstFound)
                {
                    // A burst found outside this slot window moves the search forward by whole
                    // slots. Example: searchPoint 500, slot 2000 and R_start 4600 give (4600 -
                    // 500) / 2000 = 2 slots skipped, and i advances so the skipped slots count
                    // toward the loop limit.
                    if (m_burstSearchMop.R_start < rangeStart || m_burstSearchMop.R_start > rangeEnd)
                    {
                        int numCycleSkipped = 1;
                        if (m_burstSearchMop.R_start > rangeEnd)
                        {
                            numCycleSkipped = (m_burstSearchMop.R_start - searchPoint) / expectedBurstSlotPoints;
                        }
                        searchPoint = searchPoint + (expectedBurstSlotPoints * numCycleSkipped);
                        i = i + (numCycleSkipped - 1);
                        continue;
                    }

                    // Records start, width and threshold at index numOfBurstsFound from the MOP
                    // result just obtained, before the start point is checked below.
                    CalculateGsmBurstWidth(expectedBurstSlotPoints, numOfBurstsFound, ref accumulatedBurstWidthPoints);
                    int burstStartPoint = m_BurstStartPoint[numOfBurstsFound];
                    // A start inside the leading margin or past maxSearchPos is discarded, and the
                    // search moves on one slot.
                    if (burstStartPoint < displayMarginPoints || burstStartPoint > maxSearchPos)
                    {
                        searchPoint = searchPoint + expectedBurstSlotPoints;
                        continue;
                    }

                    bool foundBurstFlag = true;
                    // The first burst's slot position is the number of whole slots between the
                    // grid origin and its start. For example, origin 500, start 4520 and slot 2000
                    // give slot 2.
                    if (numOfBurstsFound == 0)
                    {
                        int numSlotCycleSkipped = (burstStartPoint - firstSearchPoint) / expectedBurstSlotPoints;
                        slotPosition += numSlotCycleSkipped;
                        foundSlotPosition = slotPosition;
                    }
                    else
                    {
                        // For later bursts, expected starts step one slot at a time from the first
                        // burst. A burst earlier than expected by less than the negative tolerance
                        // takes slot foundSlotPosition + j; any other early burst is rejected.
                        int firstExpected = m_BurstStartPoint[0] + expectedBurstSlotPoints;

                        int j;
                        for (j = 1; j <= MAX_NUM_BURSTS_SUPPORTED; j++)
                        {
                            if (burstStartPoint <= firstExpected)
                            {
                                int lateTime = firstExpected - burstStartPoint;
                                if (j < MAX_NUM_BURSTS_SUPPORTED && lateTime < expectedToleranceNeg)
                                {
                                    slotPosition = foundSlotPosition + j;
                                    break;
                                }
                                else if (j > MAX_NUM_BURSTS_SUPPORTED && ((burstStartPoint - (firstExpected - expectedBurstSlotPoints)) < expectedTolerancePos))
                                {
                                    slotPosition = foundSlotPosition + j - 1;
                                    break;
                                }
                                else
                                {
                                    foundBurstFlag = false;
                                    break;
                                }
                            }
                            firstExpected = firstExpected + expectedBurstSlotPoints;
                        }

                    }

                    // A burst is recorded only if its slot fits in the per-slot arrays. The map
                    // entry ties this burst index to that slot.
                    if (foundBurstFlag & (slotPosition < m_BurstFoundArray.Length))
                    {
                        m_BurstFoundArray[slotPosition] = true;
                        m_BurstFoundIndexMap.Add(numOfBurstsFound, slotPosition);
                        numOfBurstsFound++;
                    }
                    // The next search starts one slot after this burst's own start, so the grid
                    // follows the actual burst timing.
                    searchPoint = burstStartPoint + expectedBurstSlotPoints;
                    continue;
                }
                else
                {
                    searchPoint = searchPoint + expectedBurstSlotPoints;
                    continue;
                }
            }

            m_GsmSelectedBurstIndex = -1;
            m_GsmSelectedSlotIndex = -1;

            int detectedTscOfTheFirstLookSlot = INVALID_RESULT_INTVALUE; //set to -1, invalid result

            if (numOfBurstsFound > 0)
            {
                // With a fixed time slot, finding bursts counts only if that slot is among them.
                if (TimeSlotStateOn == true)
                {
                    if (TimeSlot >= 0 && TimeSlot < m_BurstFoundArray.Length && m_BurstFoundArray[TimeSlot] == true)
                    {
                        burstFound = true;
                    }
                    else
                    {
                        burstFound = false;
                    }
                }
                else
                {
                    burstFound = true;
                }

                // Under symbol sync the handler's TSC and the first burst index are used. A sync
                // word counts as found when the TSC stored by OnBebopDone is not negative.
                if (burstFound && BurstSync == PvT.BurstSyncType.Symbol)
                {
                    bool  foundTSC;
           
                        detectedTscOfTheFirstLookSlot=m_EdgeEvmBebopHandler.TSC;
                    
                       m_GsmSelectedBurstIndex = 0;
                    if (mDetectedTSC >= 0)
                    {
                        foundTSC = true;
                    }
                    else
                    {
                        foundTSC = false;
                    }
                    if (foundTSC == true)
                    {
                        //in the new case, the sync word found index will always be 0.
                        syncWordFound = true;

                    }
                    else
                    {
                        syncWordFound = false;
                    }
                }

                else
                {
                    // Without symbol sync the reported slot is chosen from the found flags, and
                    // the burst index is that slot's position among the found slots.
                    m_GsmSelectedSlotIndex = GetSelectedSlotIndex();
                    m_GsmSelectedBurstIndex = MapFromSlotIndexToBurstIndex(m_GsmSelectedSlotIndex);
                    syncWordFound = false;
                }
            }
            else
            {
                burstFound = false;
                syncWordFound = false;
            }

            // Bursts are refined when symbol sync also found a sync word, or in any other sync
            // mode.
            if ((burstFound && BurstSync == PvT.BurstSyncType.Symbol && syncWordFound == true) || BurstSync != PvT.BurstSyncType.Symbol)
            {

                for (int i = 0; i < numOfBurstsFound; i++)
                {
                    int dummy;
                    int burstWidthEnd = 0;
                    
                    if (BurstSync == PvT.BurstSyncType.RFAmptd)
                    {
                        // RF amplitude: the useful part is centred on the detected burst. The
                        // input start is passed by value before the out argument overwrites the
                        // same element.
                        CalculateStartStopPointOfUsefulPart(m_BurstStartPoint[i], m_BurstWidthPoint[i], out dummy, out m_BurstStartPoint[i], out burstWidthEnd);
                        m_BurstWidthPoint[i] = burstWidthEnd - m_BurstStartPoint[i];
                    }
                    else
                        if (BurstSync == PvT.BurstSyncType.Symbol)
                        {
                            int burstSlotForT0 = (int)m_BurstFoundIndexMap[i];
                                
                            // Symbol sync: a positive handler T0 places the useful part around T0;
                            // otherwise the detected burst centre is used, as for RF amplitude.
                            float GsmT0 = m_EdgeEvmBebopHandler.GSMT0;
                            if (GsmT0 > 0)
                            {

                                GsmBurstType burstType = BurstType;
                                // With the combined burst type, the type is read from the slot's
                                // mode bits, checked as high rate, then access, then sync, with
                                // normal as the default.
                                if (BurstType == GsmBurstType.all)
                                {
                                    if ((m_BurstModeArray[burstSlotForT0] & (int)GsmBurstMode.highRate) == (int)GsmBurstMode.highRate)
                                    {
                                        burstType = GsmBurstType.highRate;
                                    }
                                    else
                                        if ((m_BurstModeArray[burstSlotForT0] & (int)GsmBurstMode.access) == (int)GsmBurstMode.access)
                                        {
                                            burstType = GsmBurstType.access;
                                        }
                                        else
                                            if ((m_BurstModeArray[burstSlotForT0] & (int)GsmBurstMode.sync) == (int)GsmBurstMode.sync)
                                            {
                                                burstType = GsmBurstType.sync;
                                            }
                                            else
                                            {
                                                burstType = GsmBurstType.normal;
                                            }
                                }
                                CalculateGsmBurstPointsFromT0(GsmT0, burstType, out m_BurstStartPoint[i], out burstWidthEnd);
                                m_BurstWidthPoint[i] = burstWidthEnd - m_BurstStartPoint[i];
                            }
                            else
                            {
                                CalculateStartStopPointOfUsefulPart(m_BurstStartPoint[i],
                                    m_BurstWidthPoint[i], out dummy, out m_BurstStartPoint[i], out burstWidthEnd);
                                m_BurstWidthPoint[i] = burstWidthEnd - m_BurstStartPoint[i];

                            }
                        }
             
                    // A useful part reaching past the trace end cuts the burst list at this burst.
                    // Bursts already refined stay valid, and found becomes false only if none
                    // remain.
                    if (burstWidthEnd >= magSqArray.Length)
                    {
                        numOfBurstsFound = i;
                        if (i == 0)
                        {
                            burstFound = false;
                        }
                        else
                        {
                            burstFound = true;
                        }
                        break;
                    }
     

                    m_GsmBurstStartPointArray[i] = m_BurstStartPoint[i];
                    m_GsmBurstStopPointArray[i] = burstWidthEnd;

                    // The mean is stored under the burst's slot position, not its burst index.
                    double avgBurstMaqSqr = CalculateAvgMagSqrOfUsefulPart(magSqArray, m_GsmBurstStartPointArray[i], m_GsmBurstStopPointArray[i]);
                    int burstSlotForAvgMagSqr = (int)m_BurstFoundIndexMap[i];
                    m_BurstMaqSqArray[burstSlotForAvgMagSqr] = avgBurstMaqSqr;
                }
                m_GsmSelectedSlotStartPoint = -1;
                m_GsmSelectedSlotStopPoint = -1;

                // Without a fixed time slot, the first burst width is measured only when the edge
                // search produced a nonzero width.
                if (TimeSlotStateOn == false)
                {
                    if (m_Gsm1stBurstWidthPoint != 0)
                    {
                        int burstT0forGsm1stBurstWidthTime = 0;
                        int gsmFirstBurstStartPointForSlot = 0;
                        int gsmFirstBurstStopPointForSlot = 0;

                        if (BurstSync == PvT.BurstSyncType.RFAmptd)
                        {
                            gsmFirstBurstStartPointForSlot = m_BurstStartPoint[0];
                            // RF amplitude: the slot window starts at the first burst's start, and
                            // its reference centre lies halfway through the useful time.
                            double usefulTime = GetUsefulTimeFromBurstType(BurstType);
                            int usefulPoint = Convert.ToInt32(usefulTime / m_SampleInterval);
                            gsmFirstBurstStopPointForSlot = gsmFirstBurstStartPointForSlot + usefulPoint;
                            burstT0forGsm1stBurstWidthTime = (gsmFirstBurstStartPointForSlot + gsmFirstBurstStopPointForSlot) / 2;

                        }
                        else //Symbol Sync
                            if (BurstSync == PvT.BurstSyncType.Symbol)
                            {
                                // Symbol sync: the window comes from the handler's T0 and the
                                // selected burst's type, and T0 itself is the reference centre.
                                int burstSlotIndexForGsmFirstBurstStartPointForSlot = (int)m_BurstFoundIndexMap[m_GsmSelectedBurstIndex];
                                GsmBurstType burstType = BurstType;

                                if (BurstType == GsmBurstType.all)
                                {
                                    if ((m_BurstModeArray[burstSlotIndexForGsmFirstBurstStartPointForSlot] & (int)GsmBurstMode.highRate) == (int)GsmBurstMode.highRate)
                                    {
                                        burstType = GsmBurstType.highRate;
                                    }
                                    else
                                        if ((m_BurstModeArray[burstSlotIndexForGsmFirstBurstStartPointForSlot] & (int)GsmBurstMode.access) == (int)GsmBurstMode.access)
                                        {
                                            burstType = GsmBurstType.access;
                                        }
                                        else
                                            if ((m_BurstModeArray[burstSlotIndexForGsmFirstBurstStartPointForSlot] & (int)GsmBurstMode.sync) == (int)GsmBurstMode.sync)
                                            {
                                                burstType = GsmBurstType.sync;
                                            }
                                            else
                                            {
                                                burstType = GsmBurstType.normal;
                                            }
                                }

                                CalculateGsmBurstPointsFromT0(m_EdgeEvmBebopHandler.GSMT0, burstType, out gsmFirstBurstStartPointForSlot, out gsmFirstBurstStopPointForSlot);
                                burstT0forGsm1stBurstWidthTime = (int)m_EdgeEvmBebopHandler.GSMT0;
                            }
                        m_GsmSelectedSlotStartPoint = gsmFirstBurstStartPointForSlot;
                        double avgBurstMaqSqr = CalculateAvgMagSqrOfUsefulPart(magSqArray, gsmFirstBurstStartPointForSlot, gsmFirstBurstStopPointForSlot);
                        // Width is measured where the trace crosses half of the useful-part mean,
                        // searching a window of the accumulated width points around the centre.
                        double gsmFirstBurstWidthTime = CalculateGsmFirstBurstWidthTime(magSqArray, burstT0forGsm1stBurstWidthTime, m_Gsm1stBurstWidthPoint, avgBurstMaqSqr);

                        // Prevent too long stop point
                        if (gsmFirstBurstWidthTime > ExpectedBurstSlotTime*1.0)
                            gsmFirstBurstWidthTime = 0.0;

                        m_Gsm1stBurstWidthTime = gsmFirstBurstWidthTime;
                    }
                    else
                    {
                        m_Gsm1stBurstWidthTime = 0.0;
                    }
                }
                else
                {
                    // With a fixed time slot, the burst mapped to TimeSlot is looked up. If none
                    // maps to it, found becomes false.
                    if (burstFound == true)
                    {

                        int j;
                        for (j = 0; j < numOfBurstsFound; j++)
                        {
                            if (TimeSlot == (int)m_BurstFoundIndexMap[j])
                            {
                                break;
                            }
                        }

                        if (j == numOfBurstsFound)
                        {
                            burstFound = false;
                        }
                        else
                        {
                            m_GsmSelectedSlotStartPoint = m_GsmBurstStartPointArray[j];
                            double avgBurstMaqSqr = CalculateAvgMagSqrOfUsefulPart(magSqArray, m_GsmBurstStartPointArray[j], m_GsmBurstStopPointArray[j]);
                            // The width search here is centred on the useful part and spans one
                            // whole expected slot.
                            int burstT0forGsm1stBurstWidthTime = (m_GsmBurstStartPointArray[j] + m_GsmBurstStopPointArray[j]) / 2;
                            int searchRangePt = Convert.ToInt32((ExpectedBurstSlotTime) / m_SampleInterval);
                            double gsmFirstBurstWidthTime = CalculateGsmFirstBurstWidthTime(magSqArray, burstT0forGsm1stBurstWidthTime, searchRangePt, avgBurstMaqSqr);

                            // Prevent too long stop point
                            if (gsmFirstBurstWidthTime > ExpectedBurstSlotTime * 1.0)
                                gsmFirstBurstWidthTime = 0.0;

                            m_Gsm1stBurstWidthTime = gsmFirstBurstWidthTime;
                        }
                    }

                }
            }


            string modFormatString = "";
            int tscReturn=1;
            int slotIndexInBools =-1;
            bool isHigherSymbolRate = false;
            if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
            {
                isHigherSymbolRate = true;
            }
            // Derives the TSC and modulation format for the first examined slot from the handler's
            // TSC, using the code-word length, sync mode and auto-detect flags.
            GsmDefs.CalcTscAndModFormat(detectedTscOfTheFirstLookSlot, CodeWordLength, TscSyncMode, HighSymbolRateModeFlag, 2, m_NormalBurstAutoDetected, 
                 m_HighRateBurstAutoDetected,  isHigherSymbolRate, out detectedTscOfTheFirstLookSlot, out modFormatString, out tscReturn, out slotIndexInBools);
        }


        /// <summary>
        /// Bursts are not searched for here but placed on a fixed slot grid from the start of the
        /// capture. A slot counts as a burst when the sample at its centre is above NoiseFloor.
        /// </summary>
        protected void DontFindBurs(ArraySegmentEx<float> magSqArray, int numOfBurstsToFind, out bool burstFound, out int numOfBurstsFound)
        {
            int traceLength = magSqArray.Length;
            if (traceLength == 0)
            {
                burstFound = false;
                numOfBurstsFound = 0;
                return;
            }

            // The TSC is reported as invalid because no demodulation result is used on this path.
            DetectedTsc = INVALID_RESULT_INTVALUE; //set it to -1 which is an invalid result
            
            for (int i = 0; i < m_BurstFoundArray.Length; i++)
            {
                m_BurstFoundArray[i] = false;
                m_BurstMaqSqArray[i] = 0;

                // Burst modes come only from burst type, MeasMode and the manual schemes.
                switch (BurstType)
                {
                    case GsmBurstType.normal:
                        if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            m_BurstModeArray[i] = (int)ManualModSchemeForNormal;
                        }
                        else
                        {
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatGmsk;
                        }
                        break;
                    case GsmBurstType.access:
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.accessFormatGmsk;
                        break;
                    case GsmBurstType.sync:
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.syncFormatGmsk;
                        break;
                    case GsmBurstType.highRate:
                        if (MeasMode == GmskEdgePvT.MeasModeEnum.EDGE)
                        {
                            m_BurstModeArray[i] = (int)ManualModSchemeForHsr;
                        }
                        break;
                    default:
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.burstDetectModeDisable;
                        break;
                }
            }

            double burstTotalTime = GetTimeFromBurstType(BurstType);
            int displayMarginPoints = Convert.ToInt32(DisplayMarginTime / m_SampleInterval);
            int extraHeadingCapturePoints = Convert.ToInt32(ExtraHeadingCaptureTime / m_SampleInterval);
            int expectedBurstSlotPoints = Convert.ToInt32(ExpectedBurstSlotTime / m_SampleInterval);
            int numToleranceTimePoints = Convert.ToInt32((burstTotalTime + 20e-6) / m_SampleInterval);
            double usefulTimeFromBurstType = GetUsefulTimeFromBurstType(BurstType);

            m_GsmSelectedSlotStartPoint = -1;
            m_GsmSelectedSlotStopPoint = -1;

            double voltSqToDbm = ActiveInput.GetVoltsSqToDbm();
            // The first slot begins after the extra heading capture and the display margin. For
            // example, 100 and 300 points start the grid at 400.
            int currentPoint = extraHeadingCapturePoints + displayMarginPoints;
            int numOfBurstsSearched = 0;
            for (int i = 0; i < numOfBurstsToFind; i++)
            {
                int numOfPointCheckingModulation = (int)(usefulTimeFromBurstType / m_SampleInterval);
                int burstT0;
                int usefulTimeStart;
                int usefulTimeStop;
                // With currentPoint as the start and the useful length as the width, the useful
                // part starts at currentPoint. For example, 400 with 500 points gives T0 650,
                // start 400 and stop 900.
                CalculateStartStopPointOfUsefulPart(currentPoint, numOfPointCheckingModulation, out burstT0, out usefulTimeStart, out usefulTimeStop);
                // Once a slot's useful part would pass the trace end, the grid stops.
                if (usefulTimeStop >= magSqArray.Length)
                {
                    break;
                }

                if (burstT0 >= 0 && burstT0 < magSqArray.Length)
                {
                    double power = magSqArray[burstT0];

                    // Only the single sample at the slot centre decides whether the slot holds a
                    // burst.
                    power = m_slopeMop.magSqTodBm(power, LIMIT_LEVEL, voltSqToDbm);

                    int ctmSlotOffset = 0;
                    if (power > NoiseFloor)
                    {
                        // Per-burst arrays advance only when a burst is accepted, while the found
                        // flag and the mean are stored by slot number.
                        m_BurstStartPoint[numOfBurstsSearched] = usefulTimeStart;
                        m_BurstWidthPoint[numOfBurstsSearched] = numOfPointCheckingModulation;
                        m_BurstThresholdResult[numOfBurstsSearched] = INVALID_RESULT_VALUE;
                        m_BurstFoundArray[i] = true;

                        m_GsmBurstStartPointArray[numOfBurstsSearched] = usefulTimeStart;
                        m_GsmBurstStopPointArray[numOfBurstsSearched] = usefulTimeStop;
                        double avgBurstMaqSqr = CalculateAvgMagSqrOfUsefulPart(magSqArray, m_GsmBurstStartPointArray[numOfBurstsSearched], m_GsmBurstStopPointArray[numOfBurstsSearched]);
                        m_BurstMaqSqArray[i] = avgBurstMaqSqr;
                        // The first accepted burst also gets its width measured over one slot
                        // length around its centre.
                        if (numOfBurstsSearched == 0)
                        {
                            double ctmTime;
                            if (TimeslotLength == GsmTimeSlotLength.normal)
                            {
                                ctmTime = 0.0005769230769230769;
                            }
                            else
                            {
                                ctmTime = 0.0005796923076923078;
                            }
                            int ctmPointOffset = Convert.ToInt32(ctmTime / m_SampleInterval);
                            m_Gsm1stBurstWidthTime = CalculateGsmFirstBurstWidthTime(magSqArray, burstT0, ctmPointOffset, avgBurstMaqSqr);
                        }
                        numOfBurstsSearched++;
                    }

                    // The grid step depends on TimeslotLength: one fixed step for normal slots,
                    // otherwise a longer step for every fourth slot, starting with slot 0, and a
                    // shorter step for the others.
                    if (TimeslotLength == GsmTimeSlotLength.normal)
                    {
                        ctmSlotOffset = Convert.ToInt32(0.0005769230769230769 / m_SampleInterval);
                    }
                    else
                    {
                        if (i % 4 == 0)
                        {
                            ctmSlotOffset = Convert.ToInt32(0.0005796923076923078 / m_SampleInterval);
                        }
                        else
                        {
                            ctmSlotOffset = Convert.ToInt32(0.000576 / m_SampleInterval);
                        }
                    }

                    // The selected slot start is set for slot 0, or for TimeSlot when a time slot
                    // is fixed, whether or not that slot held a burst.
                    if ((TimeSlotStateOn == false && i == 0) || (TimeSlotStateOn == true && i == TimeSlot))
                    {
                        m_GsmSelectedSlotStartPoint = Math.Max(0, burstT0 - (numOfPointCheckingModulation / 2));
                    }

                    currentPoint = currentPoint + ctmSlotOffset;

                }


                if (currentPoint >= magSqArray.Length)
                {
                    break;
                }
    
            }

            // Found requires at least one accepted slot and, with a fixed time slot, that slot to
            // be among them.
            if (numOfBurstsSearched != 0)
            {
                if (TimeSlotStateOn == true)
                {
                    if (TimeSlot >= 0 && TimeSlot < m_BurstFoundArray.Length && m_BurstFoundArray[TimeSlot] == true)
                    {
                        burstFound = true;
                    }
                    else
                    {
                        burstFound = false;
                    }
                }
                else
                {
                    burstFound = true;
                }
            }
            else
            {
                burstFound = false;
            }
            numOfBurstsFound = numOfBurstsSearched;

        }
        /// <summary>
        /// Checks the TSC of the slot chosen by GetSelectedSlotIndex against the first-look
        /// expected TSCs. With a fixed time slot the overall flag equals the first-look result.
        /// Otherwise a rejected TSC also resets the returned slot to -1.
        /// </summary>
        private int ExmineReturnedTSCs(out bool firstLookSlotTscIsOK, out bool allTSCsAreOK, out int detectedTscOfTheFirstLookSlot)
        {
            detectedTscOfTheFirstLookSlot = INVALID_RESULT_INTVALUE;
            bool allValidFlag = false;
            bool tscIsValidForFirstLookSlot = false;
            // firstLookSlotIndex specified which slot is the first slot to be examined for the TSC.
            // The index is in the BURST index space whereas gsmTscIndexArray and all the elements in m_ExpectedTscAtFirstLookSlotBoolV and m_ExpectedTscAtOtherSlotsBoolV
            // are all in the SLOT index space, DO NOT CONFUSE.
            int slotIndex = GetSelectedSlotIndex(); // after find burst function, GetSelectedSlotIndex will be redirected in the new slot map.

            if (slotIndex == -1)
            {
                firstLookSlotTscIsOK = tscIsValidForFirstLookSlot;
                allTSCsAreOK = allValidFlag;
                return slotIndex;
            }

            // The slot index is checked against the TSC array's length before indexing into it.
            if (slotIndex < m_GsmTscIndexArray.Length) //guard against rounding error
            {
                int tempTscIndex = (int)m_GsmTscIndexArray[slotIndex];
                if (tempTscIndex >= 0d && tempTscIndex < m_ExpectedTscAtFirstLookSlotBoolV.Length && m_ExpectedTscAtFirstLookSlotBoolV[tempTscIndex])
                {
                    tscIsValidForFirstLookSlot = true;
                    detectedTscOfTheFirstLookSlot = tempTscIndex;
                }
            }

            if (TimeSlotStateOn)
            {
                allValidFlag = tscIsValidForFirstLookSlot;
            }
            else
            {
                if (tscIsValidForFirstLookSlot)
                {
                    allValidFlag = true;
                }
                else
                {
                    slotIndex = -1; // we need to reset slotIndex to -1 since this slot is not valid.
                }
            }

            firstLookSlotTscIsOK = tscIsValidForFirstLookSlot;
            allTSCsAreOK = allValidFlag;

            return slotIndex;
        }
        /// <summary>
        /// Converts a slot position to the burst's index among found slots by counting the found
        /// slots before it. For example, found flags [false, true, true] and slot 2 give burst
        /// index 1; a slot without a burst gives -1.
        /// </summary>
        private int MapFromSlotIndexToBurstIndex(int slotIndex)
        {
            int burstIndex = -1;

            for (int i = 0, j = 0; i < m_BurstFoundArray.Length; i++)
            {
                if (m_BurstFoundArray[i])
                {
                    if (i == slotIndex)
                    {
                        burstIndex = j;
                        break;
                    }
                    else
                    {
                        j++;
                    }
                }
            }

            return burstIndex;
        }
        /// <summary>
        /// Under symbol sync, a slot qualifies when it was found, its mode is in the enabled list
        /// from GetBurstMode(), and its TSC is expected for other slots; the first such slot or the
        /// fixed TimeSlot is returned, else -1. Without symbol sync it is the fixed TimeSlot if in
        /// range, otherwise the first found slot, or 0 when none.
        /// </summary>
        private int GetSelectedSlotIndex()
        {

            int slotIndex = -1;
            if (BurstSync == PvT.BurstSyncType.Symbol)
            {
                IList<GsmBurstMode> burstModeList = GetBurstMode();

                if (TimeSlotStateOn)
                {
                    if (TimeSlot >= 0 && TimeSlot < MAX_NUM_BURSTS_SUPPORTED)
                    {
                        

                        foreach (GsmBurstMode s in burstModeList)
                        {

                            if (m_BurstModeArray[TimeSlot] == (int)s)
                            {
                                int tempTscIndex = (int)(m_GsmTscIndexArray[TimeSlot]);
                                if (tempTscIndex >= 0 && tempTscIndex < m_ExpectedTscAtOtherSlotsBoolV.Length && m_ExpectedTscAtOtherSlotsBoolV[tempTscIndex])
                                {
                                    // right now, map from Burst Index to Slot Index
                                       slotIndex = TimeSlot;
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_BurstFoundArray.Length; i++)
                    {
                        if (m_BurstFoundArray[i])
                        {
                            foreach (GsmBurstMode s in burstModeList)
                            {

                                if (m_BurstModeArray[i] == (int)s)
                                {
                                    int tempTscIndex = (int)(m_GsmTscIndexArray[i]);
                                    if (tempTscIndex >= 0 && tempTscIndex < m_ExpectedTscAtOtherSlotsBoolV.Length && m_ExpectedTscAtOtherSlotsBoolV[tempTscIndex])
                                    {
                                        slotIndex = i;
                                        return slotIndex;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (TimeSlotStateOn)
                {
                    if (TimeSlot >= 0 && TimeSlot < MAX_NUM_BURSTS_SUPPORTED)
                    {
                        slotIndex = TimeSlot;
                    }
                }
                else
                {
                    slotIndex = 0;
                    for (int i = 0; i < m_BurstFoundArray.Length; i++)
                    {
                        if (m_BurstFoundArray[i])
                        {
                            slotIndex = i;
                            break;
                        }
                    }
                }
            }
            return slotIndex;
        }
        /// <summary>
        /// Without selective sync, the plain TSC mapping is used. With it, a slot's mode is changed
        /// only when its TSC range's select flag is on; other slots keep their earlier mode, as do
        /// TSCs in 62..69, negative ones and those above 133.
        /// </summary>
        private void SetBurstModeFromBebopTsc(bool selectiveSyncForTscSyncFlag)
        {

            if (!selectiveSyncForTscSyncFlag)
            {
                SetBurstModeFromBebopTsc();
                return;
            }

            if (m_GsmTscIndexArray != null)
            {
                for (int i = 0; i < m_GsmTscIndexArray.Length && i < m_BurstModeArray.Length; i++)
                {
                    int tsc = (int)m_GsmTscIndexArray[i];

                    if (0 <= tsc && tsc <= 7)
                    {
                        if (SSyncTsc_selectNb8PskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb8Psk;
                    }
                    else if (8 <= tsc && tsc <= 15)
                    {
                        if (SSyncTsc_selectNbGmskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatGmsk;
                    }
                    else if (16 <= tsc && tsc <= 18)
                    {
                        if (SSyncTsc_selectSyncGmskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.syncFormatGmsk;
                    }
                    else if (19 <= tsc && tsc <= 21)
                    {
                        if (SSyncTsc_selectAccessGmskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.accessFormatGmsk;
                    }
                    else if (IsEdgeEvo && 22 <= tsc && tsc <= 29)
                    {
                        if (SSyncTsc_selectNb16QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb16Qam;
                    }
                    else if (IsEdgeEvo && 30 <= tsc && tsc <= 37)
                    {
                        if (SSyncTsc_selectNb32QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb32Qam;
                    }
                    else if (IsEdgeEvo && 38 <= tsc && tsc <= 45)
                    {
                        if (SSyncTsc_selectHbQpskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateQpsk;
                    }
                    else if (IsEdgeEvo && 46 <= tsc && tsc <= 53)
                    {
                        if (SSyncTsc_selectHb16QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb16Qam;
                    }
                    else if (IsEdgeEvo && 54 <= tsc && tsc <= 61)
                    {
                        if (SSyncTsc_selectHb32QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb32Qam;
                    }
                    else if (IsEdgeEvoOsc && 70 <= tsc && tsc <= 133)
                    {
                        if (SSyncTsc_selectNbOscDLSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNbOscDownlink;
                    }

                }
            }
        }
        /// <summary>
        /// Same TSC ranges as the selective mapping, but an unselected range falls back to
        /// GetBurstMode with the given normal and high-rate schemes. A TSC outside every range
        /// disables the slot.
        /// </summary>
        private void SetBurstModeFromBebopTsc(bool selectiveSyncForTscSyncFlag, GsmBurstMode modeForNormal, GsmBurstMode modeForHsr)
        {

            if (!selectiveSyncForTscSyncFlag)
            {
                SetBurstModeFromBebopTsc();
                return;
            }

            if (m_GsmTscIndexArray != null)
            {
                for (int i = 0; i < m_GsmTscIndexArray.Length && i < m_BurstModeArray.Length; i++)
                {
                    int tsc = (int)m_GsmTscIndexArray[i];

                    if (0 <= tsc && tsc <= 7)
                    {
                        if (SSyncTsc_selectNb8PskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb8Psk;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.normal, modeForNormal, modeForHsr);
                    }
                    else if (8 <= tsc && tsc <= 15)
                    {
                        if (SSyncTsc_selectNbGmskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatGmsk;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.normal, modeForNormal, modeForHsr);
                    }
                    else if (16 <= tsc && tsc <= 18)
                    {
                        if (SSyncTsc_selectSyncGmskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.syncFormatGmsk;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.sync, modeForNormal, modeForHsr);
                    }
                    else if (19 <= tsc && tsc <= 21)
                    {
                        if (SSyncTsc_selectAccessGmskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.accessFormatGmsk;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.access, modeForNormal, modeForHsr);
                    }
                    else if (22 <= tsc && tsc <= 29)
                    {
                        if (IsEdgeEvo && SSyncTsc_selectNb16QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb16Qam;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.normal, modeForNormal, modeForHsr);
                    }
                    else if (30 <= tsc && tsc <= 37)
                    {
                        if (IsEdgeEvo && SSyncTsc_selectNb32QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb32Qam;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.normal, modeForNormal, modeForHsr);
                    }
                    else if (38 <= tsc && tsc <= 45)
                    {
                        if (IsEdgeEvo && SSyncTsc_selectHbQpskSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateQpsk;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.highRate, modeForNormal, modeForHsr);
                    }
                    else if (46 <= tsc && tsc <= 53)
                    {
                        if (IsEdgeEvo && SSyncTsc_selectHb16QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb16Qam;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.highRate, modeForNormal, modeForHsr);
                    }
                    else if (54 <= tsc && tsc <= 61)
                    {
                        if (IsEdgeEvo && SSyncTsc_selectHb32QamSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb32Qam;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.highRate, modeForNormal, modeForHsr);
                    }
                    else if (70 <= tsc && tsc <= 133)
                    {
                        if (IsEdgeEvoOsc && SSyncTsc_selectNbOscDLSlotFlag)
                            m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNbOscDownlink;
                        else
                            m_BurstModeArray[i] = (int)GetBurstMode(GsmBurstType.normal, modeForNormal, modeForHsr);
                    }
                    else
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.burstDetectModeDisable;
                    }

                }
            }
        }
        /// <summary>
        /// The configured BurstType is checked first: normal and high rate take the given schemes,
        /// and access and sync take their GMSK modes. For any other BurstType, such as the combined
        /// type, the burstType argument decides. Example: combined type and an access TSC without
        /// its select flag give a disabled mode.
        /// </summary>
        private GsmBurstMode GetBurstMode(GsmBurstType burstType, GsmBurstMode modeForNormal, GsmBurstMode modeForHsr)
        {
            GsmBurstMode burstMode;
            switch (BurstType)
            {
                case GsmBurstType.normal:
                    burstMode = modeForNormal;
                    break;
                case GsmBurstType.highRate:
                    burstMode = modeForHsr;
                    break;
                case GsmBurstType.access:
                    burstMode = GsmBurstMode.accessFormatGmsk;
                    break;
                case GsmBurstType.sync:
                    burstMode = GsmBurstMode.syncFormatGmsk;
                    break;

                default:
                    if (burstType == GsmBurstType.normal)
                    {
                        burstMode = modeForNormal;
                    }
                    else
                        if (burstType == GsmBurstType.highRate)
                        {
                            burstMode = modeForHsr;
                        }
                        else
                        {
                            burstMode = (GsmBurstMode)GsmDefs.BurstMode.burstDetectModeDisable;
                        }

                    break;
            }

            return burstMode;
        }
        /// <summary>
        /// Fixed TSC-range-to-mode mapping. 0..21 map regardless of flags; the 16QAM, 32QAM and
        /// high-rate ranges need IsEdgeEvo, and 70..133 needs IsEdgeEvoOsc. Unmatched TSCs leave
        /// the slot's mode unchanged.
        /// </summary>
        private void SetBurstModeFromBebopTsc()
        {

            if (m_GsmTscIndexArray != null)
            {
                for (int i = 0; i < m_GsmTscIndexArray.Length && i < m_BurstModeArray.Length; i++)
                {
                    int tsc = (int)m_GsmTscIndexArray[i];

                    if (0 <= tsc && tsc <= 7)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb8Psk;
                    }
                    else if (8 <= tsc && tsc <= 15)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalFormatGmsk;
                    }
                    else if (16 <= tsc && tsc <= 18)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.syncFormatGmsk;
                    }
                    else if (19 <= tsc && tsc <= 21)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.accessFormatGmsk;
                    }
                    else if (IsEdgeEvo && 22 <= tsc && tsc <= 29)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb16Qam;
                    }
                    else if (IsEdgeEvo && 30 <= tsc && tsc <= 37)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNb32Qam;
                    }
                    else if (IsEdgeEvo && 38 <= tsc && tsc <= 45)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateQpsk;
                    }
                    else if (IsEdgeEvo && 46 <= tsc && tsc <= 53)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb16Qam;
                    }
                    else if (IsEdgeEvo && 54 <= tsc && tsc <= 61)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.highRateNb32Qam;
                    }
                    else if (IsEdgeEvoOsc && 70 <= tsc && tsc <= 133)
                    {
                        m_BurstModeArray[i] = (int)GsmDefs.BurstMode.normalNbOscDownlink;
                    }


                }
            }
        }
        /// <summary>
        /// Burst modes that count as valid when GetSelectedSlotIndex picks a slot. Without
        /// selective sync every listed mode is enabled; with it, only those whose select flag is
        /// on.
        /// </summary>
        public IList<GsmBurstMode> GetBurstMode()
        {
            List<GsmBurstMode> burstModeEnabledList = new List<GsmBurstMode>();

            if (SelectiveSyncForTscSyncFlag)
            {
                if (SSyncTsc_selectNbGmskSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.normalFormatGmsk);
                }
                if (SSyncTsc_selectNb8PskSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.normalNb8Psk);
                }
                if (SSyncTsc_selectNb16QamSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.normalNb16Qam);
                }
                if (SSyncTsc_selectNb32QamSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.normalNb32Qam);
                }
                if (SSyncTsc_selectHbQpskSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.highRateQpsk);
                }
                if (SSyncTsc_selectHb16QamSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.highRateNb16Qam);
                }
                if (SSyncTsc_selectHb32QamSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.highRateNb32Qam);
                }
                if (SSyncTsc_selectNbOscDLSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.normalNbOscDownlink);
                }
                if (SSyncTsc_selectSyncGmskSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.syncFormatGmsk);
                }
                if (SSyncTsc_selectAccessGmskSlotFlag)
                {
                    burstModeEnabledList.Add(GsmBurstMode.accessFormatGmsk);
                }
            }
            else
            {
                burstModeEnabledList.Add(GsmBurstMode.normalFormatGmsk);
                burstModeEnabledList.Add(GsmBurstMode.normalNb8Psk);
                burstModeEnabledList.Add(GsmBurstMode.normalNb16Qam);
                burstModeEnabledList.Add(GsmBurstMode.normalNb32Qam);
                burstModeEnabledList.Add(GsmBurstMode.highRateQpsk);
                burstModeEnabledList.Add(GsmBurstMode.highRateNb16Qam);
                burstModeEnabledList.Add(GsmBurstMode.highRateNb32Qam);
                burstModeEnabledList.Add(GsmBurstMode.normalNbOscDownlink);
                burstModeEnabledList.Add(GsmBurstMode.syncFormatGmsk);
                burstModeEnabledList.Add(GsmBurstMode.accessFormatGmsk);

            }

            return burstModeEnabledList;

        }
        /// <summary>
        /// Triggers a given number of dB below the maximum, with a 22 dB delta and a 10e-6 s edge
        /// time. The allowed on-time is the burst time plus or minus its tolerance; for example,
        /// 5.5e-4 and 2e-5 give 5.3e-4 to 5.7e-4. The trigger mode is set back to edge.
        /// </summary>
        private void SetBurstSpec()
        {
            m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.DBDownMax;          // TRIGdBdown
            m_burstSearchMop.Level = BurstSearchThreshold;
            m_burstSearchMop.TrigDelta = 22.0;
            m_burstSearchMop.EdgeTime = 10e-6;
            m_burstSearchMop.NoiseFloor = NoiseFloor;

            double totalTime = GetTimeFromBurstType(BurstType);
            double onOffTolerance = GetToleranceFromBurstType(BurstType);

            m_burstSearchMop.MinOn = totalTime - onOffTolerance;
            m_burstSearchMop.MaxOn = totalTime + onOffTolerance;
            m_burstSearchMop.TrigMode = BurstSearchMop.TrigModeEnum.TRIGedge; // reset to defult value
            m_burstSearchMop.DetectEdge = BurstSearchMop.DetectEdgeEnum.DetectRising;

        }
        /// <summary>
        /// A measured width is folded into the range around one slot. With a 2000-point slot, 1500
        /// stays 1500, 3500 becomes 1500, and 400 stays 400 because C# % keeps the sign of a
        /// negative operand. A zero width is replaced by the useful time plus 2e-5 s in points,
        /// while a full slot is added to the running total.
        /// </summary>
        private void CalculateGsmBurstWidth(int expectedBurstSlotPoints, int numOfBurstsFound, ref int accumulatedBurstWidthPoints)
        {
            int burstStartPoint = m_burstSearchMop.R_start;
            int burstWidthPoint = m_burstSearchMop.R_width;
            double burstThreshold = m_burstSearchMop.R_level;

            if (burstWidthPoint != 0)
            {
                burstWidthPoint = (int)Math.Floor((double)(burstWidthPoint - 0.5 * expectedBurstSlotPoints + 0.5)) % expectedBurstSlotPoints
                    + (int)Math.Floor((double)(0.5 * expectedBurstSlotPoints + 0.5));

                accumulatedBurstWidthPoints = accumulatedBurstWidthPoints + burstWidthPoint;
                if (m_Gsm1stBurstWidthPoint == 0)
                {
                    m_Gsm1stBurstWidthPoint = accumulatedBurstWidthPoints;
                }
            }
            else
            {
                double usefulTime = GetUsefulTimeFromBurstType(BurstType);
                burstWidthPoint = (int)Math.Floor(((usefulTime + 20e-6) / m_SampleInterval) + 0.5);
                accumulatedBurstWidthPoints = accumulatedBurstWidthPoints + expectedBurstSlotPoints;
            }

            m_BurstStartPoint[numOfBurstsFound] = burstStartPoint;
            m_BurstWidthPoint[numOfBurstsFound] = burstWidthPoint;
            m_BurstThresholdResult[numOfBurstsFound] = burstThreshold;
        }
        /// <summary>
        /// The burst centre is its start plus half its width, and the useful part is centred on it.
        /// For example, start 1000, width 600 and a 500-point useful time give T0 1300, start 1050
        /// and stop 1550.
        /// </summary>
        private void CalculateStartStopPointOfUsefulPart(int burstStartPoint, int burstWidth, out int T0, out int startPoint, out int stopPoint)
        {

            T0 = burstStartPoint + burstWidth / 2;
            double usefulTime = GetUsefulTimeFromBurstType(BurstType);
            startPoint = T0 - Convert.ToInt32(usefulTime / 2.0 / m_SampleInterval);
            stopPoint = startPoint + Convert.ToInt32(usefulTime / m_SampleInterval);

        }
        /// <summary>
        /// Useful time for the given type from GsmDefs.BurstTimes. Unknown types use the normal
        /// burst entry.
        /// </summary>
        private double GetUsefulTimeFromBurstType(GsmBurstType burstType)
        {
            double usefulTime;
            switch (burstType)
            {
                case GsmBurstType.normal:
                    usefulTime = GsmDefs.BurstTimes[(int)GsmBurstType.normal].UsefulTime;
                    break;
                case GsmBurstType.access:
                    usefulTime = GsmDefs.BurstTimes[(int)GsmBurstType.access].UsefulTime;
                    break;
                case GsmBurstType.sync:
                    usefulTime = GsmDefs.BurstTimes[(int)GsmBurstType.sync].UsefulTime;
                    break;
                case GsmBurstType.highRate:
                    usefulTime = GsmDefs.BurstTimes[(int)GsmBurstType.highRate].UsefulTime;
                    break;
                default:
                    usefulTime = GsmDefs.BurstTimes[(int)GsmBurstType.normal].UsefulTime;
                    break;
            }
            return usefulTime;
        }
        /// <summary>
        /// Total burst time from GsmDefs.BurstTimes, chosen by the configured BurstType property.
        /// Unknown types use the normal burst entry.
        /// </summary>
        private double GetTimeFromBurstType(GsmBurstType burstType)
        {
            double time;
            switch (BurstType)
            {
                case GsmBurstType.normal:
                    time = GsmDefs.BurstTimes[(int)GsmBurstType.normal].Time;
                    break;
                case GsmBurstType.access:
                    time = GsmDefs.BurstTimes[(int)GsmBurstType.access].Time;
                    break;
                case GsmBurstType.sync:
                    time = GsmDefs.BurstTimes[(int)GsmBurstType.sync].Time;
                    break;
                case GsmBurstType.highRate:
                    time = GsmDefs.BurstTimes[(int)GsmBurstType.highRate].Time;
                    break;
                default:
                    time = GsmDefs.BurstTimes[(int)GsmBurstType.normal].Time;
                    break;
            }
            return time;
        }
        /// <summary>
        /// Allowed on-time tolerance for the given type. Unknown types use the normal burst entry.
        /// </summary>
        private double GetToleranceFromBurstType(GsmBurstType burstType)
        {
            double tolerance;
            switch (burstType)
            {
                case GsmBurstType.normal:
                    tolerance = GsmDefs.BurstTimes[(int)GsmBurstType.normal].Tolerance;
                    break;
                case GsmBurstType.access:
                    tolerance = GsmDefs.BurstTimes[(int)GsmBurstType.access].Tolerance;
                    break;
                case GsmBurstType.sync:
                    tolerance = GsmDefs.BurstTimes[(int)GsmBurstType.sync].Tolerance;
                    break;
                case GsmBurstType.highRate:
                    tolerance = GsmDefs.BurstTimes[(int)GsmBurstType.highRate].Tolerance;
                    break;
                default:
                    tolerance = GsmDefs.BurstTimes[(int)GsmBurstType.normal].Tolerance;
                    break;
            }
            return tolerance;
        }
        /// <summary>
        /// T0 is a sample index, and the useful part is centred on it with Math.Round, which rounds
        /// halves to even. For example, T0 1500.3 with a 500-point useful time gives 1250 and 1750.
        /// A negative start, such as T0 100, collapses both points onto T0.
        /// </summary>
        private void CalculateGsmBurstPointsFromT0(float T0, GsmBurstType burstType, out int gsmBurstStartPoint, out int gsmBurstStopPoint)
        {
            double usefulTime = GetUsefulTimeFromBurstType(burstType);
            gsmBurstStartPoint = (int)(Math.Round(T0 - usefulTime / 2.0 / m_SampleInterval));
            gsmBurstStopPoint = (int)(Math.Round(gsmBurstStartPoint + usefulTime / m_SampleInterval));
            if (gsmBurstStartPoint < 0)
            {
                gsmBurstStartPoint = (int)T0;
                gsmBurstStopPoint = (int)T0;
            }

        }
        /// <summary>
        /// Mean over an inclusive range. For example, start 10 and stop 12 average three samples.
        /// </summary>
        private double CalculateAvgMagSqrOfUsefulPart(ArraySegmentEx<float> magSqArray, int startPoint, int stopPoint)
        {
            double temp = 0.0;
            for (int i = startPoint; i <= stopPoint; i++)
            {
                temp += magSqArray[i];
            }
            return temp / (stopPoint - startPoint + 1);
        }
        /// <summary>
        /// Scans inward from both ends of a window centred on T0 until a sample reaches half of the
        /// mean (10^-0.3 is about 0.501), stopping at T0 if none does. Example: T0 1000 and length
        /// 800 scan from 600 and 1400; crossings at 650 and 1350 give 1351 - 649 = 702 points,
        /// times the interval.
        /// </summary>
        private double CalculateGsmFirstBurstWidthTime(ArraySegmentEx<float> magSqArray, int T0, int slotPointLength, double avgMagSqr)
        {
            double threshold = avgMagSqr * Math.Pow(10, -0.3);

            int firstCrossPoint;
            int tempStartPoint = T0 - slotPointLength / 2;
            if (tempStartPoint < 0)
            {
                tempStartPoint = 0;
            }
            while ((tempStartPoint < T0) && (magSqArray[tempStartPoint] < threshold))
            {
                tempStartPoint++;
            }
            firstCrossPoint = tempStartPoint;

            int lastCrossPoint;
            tempStartPoint = T0 + slotPointLength / 2;
            if (tempStartPoint > magSqArray.Length - 1)
            {
                tempStartPoint = magSqArray.Length - 1;
            }
            while ((tempStartPoint > T0) && (magSqArray[tempStartPoint] < threshold))
            {
                tempStartPoint--;
            }
            lastCrossPoint = tempStartPoint;

            int widthPoints = (lastCrossPoint + 1) - (firstCrossPoint - 1);
            return widthPoints * m_SampleInterval;
        }
        /// <summary>
        /// Converts start and width points to seconds for the bursts counted this run, using the
        /// analysis sample interval.
        /// </summary>
        private void ShiftBurstStartWidthInfo()
        {
            for (int i = 0; i < m_NumOfBurstsFound; i++)
            {
                m_BurstStartTime[i] = m_BurstStartPoint[i] * m_SampleInterval;
                m_BurstWidthTime[i] = m_BurstWidthPoint[i] * m_SampleInterval;
            }
        }
        /// <summary>
        /// The display starts one margin before the first burst, clamped at 0. It then moves back
        /// one slot for each slot before the first used slot, stopping at the margin. Example:
        /// start 4500, margin 300 and slot 2000 give 4200. A 6240-point trace allows at most 6240 -
        /// 2000 - 600 - 1 = 3639, so the start resets to 300 and the last slot becomes invalid.
        /// </summary>
        private int CalculateLatestDisplayStartPoint(int firstBurstStartPoint, int displayMarginPoints)
        {
            int displayStartPoint = firstBurstStartPoint - displayMarginPoints;
            if (displayStartPoint < 0)
            {
                displayStartPoint = 0;
            }

            int expectedBurstSpacingPoints = Convert.ToInt32(ExpectedBurstSlotTime / m_SampleInterval);

            if (m_BurstFoundIndexMap.Count > 0)
            {
                int firstUsefulBurstSlot = (int)m_BurstFoundIndexMap[0];

                for (int i = 0; i < firstUsefulBurstSlot; i++)
                {
                    int newLatestDisplayStart = displayStartPoint - expectedBurstSpacingPoints;
                    if (newLatestDisplayStart < displayMarginPoints)
                    {
                        displayStartPoint = displayMarginPoints;
                        break;
                    }
                    else
                    {
                        displayStartPoint = newLatestDisplayStart;
                    }
                }

                int maxPossibleDisplayStartPoint = m_EntireMagSqr.Length - expectedBurstSpacingPoints - 2 * displayMarginPoints - 1;

                if (displayStartPoint > maxPossibleDisplayStartPoint)
                {
                    m_IsLastSlotValid = false;
                    displayStartPoint = displayMarginPoints;
                }
            }

            return displayStartPoint;
        }
        /// <summary>
        /// Writes the analysis sample interval on the first line, then one "I Q" line per pair,
        /// stopping after the handler's acquisition point count or at the end of the samples.
        /// </summary>
        private void SaveIqDataToFile(ArraySegmentEx<float> samples, String path)
        {
            double sampleInterval = m_SampleInterval;
            long acqPoints = m_EdgeEvmBebopHandler.AcquisitionPoints;

            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path))
            {
                writer.WriteLine(sampleInterval);
                bool first = true;
                double re = 0;
                double im = 0;
                long i = 0;
                foreach (float floatValue in samples)
                {
                    double value = floatValue;
                    if (first)
                    {
                        re = value;
                        first = false;
                    }
                    else
                    {
                        im = value;
                        writer.WriteLine(String.Format("{0} {1}", re, im));
                        first = true;
                        i++;
                        if (i >= acqPoints) break;
                    }
                }

            }
        }
        private double[] GetIQDataFromFile(out double sampleInt)
        {
            string fname = @"c:\\user\\SAagain\\XOBT\\FDT\\Coding\\SimulationFiles\\dataFiles\\PvtRawDataEdge_sampIntRemoved.txt";
            int len = 6240;
            sampleInt = 2E-7;
            double[] rawval = new double[len * 2];
            System.IO.FileInfo fi = new System.IO.FileInfo(fname);
            System.IO.StreamReader sr = fi.OpenText();
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("\t");
            int i = 0;
            string input = "";
            string[] subval = new string[2];

            try
            {
                do
                {
                    input = sr.ReadLine();
                    if ((input != null) && (r.IsMatch(input)))
                    {
                        subval = r.Split(input);
                        rawval[i++] = Convert.ToDouble(subval[0]);
                        rawval[i++] = Convert.ToDouble(subval[1]);
                    }

                }

                while (input != null);

            }

            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }

            return rawval;
        }
        /// <summary>
        /// Each per-burst array is passed to Utilities.AllocateArray with a count of 1, the same
        /// value as MAX_NUM_BURSTS_SUPPORTED. This must follow PrepareResources, which left the
        /// arrays empty.
        /// </summary>
        private void AllocateArray()
        {
            Utilities.AllocateArray<int>(ref m_BurstStartPoint, 1);
            Utilities.AllocateArray<int>(ref m_BurstWidthPoint, 1);
            Utilities.AllocateArray<double>(ref m_BurstStartTime, 1);
            Utilities.AllocateArray<double>(ref m_BurstWidthTime, 1);
            Utilities.AllocateArray<double>(ref m_BurstThresholdResult, 1);
            Utilities.AllocateArray<bool>(ref m_BurstFoundArray, 1);
            Utilities.AllocateArray<int>(ref m_BurstModeArray, 1);
            Utilities.AllocateArray<double>(ref m_BurstMaqSqArray, 1);
            Utilities.AllocateArray<double>(ref m_EstimatedMagSqArray, 1);
            Utilities.AllocateArray<float>(ref m_EstimatedRmsAmpArray, 1);
            Utilities.AllocateArray<int>(ref m_GsmBurstStartPointArray, 1);
            Utilities.AllocateArray<int>(ref m_GsmBurstStopPointArray, 1);
            Utilities.AllocateArray<float>(ref m_GsmTscIndexArray, 1);
        }

        /// <summary>
        /// Handler completion callback. When sync did not fail, it decodes the first slot's TSC and
        /// modulation format and stores droop, AM/PM skew and T0 offset. In estimated carrier power
        /// mode it also squares the estimated RMS amplitudes, with non-positive ones giving 0.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            m_SyncFailDetected = IsSyncFailDetected();
            if (!m_SyncFailDetected)
            {
                int tscIndexFound = (int)m_EdgeEvmBebopHandler.TscIndexFoundV[0];
                int detectedTsc;
                int tscReturn = 1;
                int slotIndexInBools = -1;
                // TSC sync modes up to 3 use the configured code-word length. Higher modes use the
                // length the handler found during non-TSC sync.
                int codeWordLength = TscSyncMode <= 3 ? CodeWordLength : m_EdgeEvmBebopHandler.ResultCodeWordLengthOfNonTscSync;
                double modFormatValue = 0.0;
                GsmDefs.CalcTscAndModFormat(tscIndexFound, codeWordLength, TscSyncMode, HighSymbolRateModeFlag, 1,
                    out detectedTsc, out m_modFormat, out tscReturn, out slotIndexInBools, out modFormatValue);
                mDetectedTSC = detectedTsc;
                m_modFormatDouble = UpdateModScheme();
                m_AmpDroop = m_TotalNumSymbols * m_EdgeEvmBebopHandler.SymbolDroopRate;
                m_AMPMOffset = m_EdgeEvmBebopHandler.AmpmTimeSkewInSymbols / SymbolRate;
                m_T0Offset = m_EdgeEvmBebopHandler.GSMT0 * m_SampleInterval;

                if (IsEstimatedCarrierPwrMode)
                {
                    m_EstimatedRmsAmpArray = m_EdgeEvmBebopHandler.EstimatedRmsAmpV;
                    for (int i = 0; i < MAX_NUM_BURSTS_SUPPORTED; i++)
                    {
                        if (i < m_EstimatedMagSqArray.Length && m_EstimatedRmsAmpArray[i] > 0)
                        {
                            m_EstimatedMagSqArray[i] = m_EstimatedRmsAmpArray[i] * m_EstimatedRmsAmpArray[i];
                        }
                        else
                        {
                            m_EstimatedMagSqArray[i] = 0.0;
                        }
                    }
                }
            }
        }

        #region public properties
        #region Cached results
        /// <summary>
        /// Results cached by RunCalculation for the internal getters. They keep their values after
        /// ReleaseResources, unlike the per-run arrays.
        /// </summary>
        private double mPassFailOverall;
        private double mSingleBurstPower;
        private double mAveragePower;
        private double mStartDataPoint;
        private double mStopDataPoint;
        private double mBurstWidth;
        private double mMaxPoint;
        private double mMinPoint;
        private double mBurstSearchThresh;
        private double mFirstErrorPoint;
        private double mDetectedTSC;
        private double mEstimatedCarrierPower;
        private TimeOffsetInfo m_timeOffsetsInfo;
        private double[] mTimeOffsetsPower;
        private double mMinLimitMargin;
        private double mTimeOffsetsPowerRef;
        private double mWorstUpperMargin;
        private double mWorstUpperMarginTime;
        private double mWorstLowerMargin;
        private double mWorstLowerMarginTime;
        private double mWorstUpperMarginInUseful;
        private double mWorstUpperMarginTimeInUseful;
        private double mWorstLowerMarginInUseful;
        private double mWorstLowerMarginTimeInUseful;
        private double mPCL;
        #endregion

        /// <summary>
        /// Gives callers in the same assembly direct access to the handler, whose results stay
        /// available after the run.
        /// </summary>
        internal LseqPvtBebopHandler BebopHandler
        {
            get { return m_EdgeEvmBebopHandler; }
        }

        internal double PassFailOverall
        {
            get { return mPassFailOverall; }
        }

        internal double SingleBurstPower
        {
            get { return mSingleBurstPower; }
        }

        internal double AveragePower
        {
            get { return mAveragePower; }
        }

        public double StartDataPoint
        {
            get { return mStartDataPoint; }
        }

        internal double StopDataPoint
        {
            get { return mStopDataPoint; }
        }

        internal double BurstWidth
        {
            get { return mBurstWidth; }
        }

        internal double MaxPoint
        {
            get { return mMaxPoint; }
        }

        internal double MinPoint
        {
            get { return mMinPoint; }
        }

        internal double BurstSearchThresh
        {
            get { return mBurstSearchThresh; }
        }

        internal double FirstErrorPoint
        {
            get { return mFirstErrorPoint; }
        }

        internal double DetectedTSC
        {
            get { return mDetectedTSC; }
        }

        internal double EstimatedCarrierPower
        {
            get { return mEstimatedCarrierPower; }
        }

        internal TimeOffsetInfo TimeOffsetInformation
        {
            get { return m_timeOffsetsInfo; }
        }

        internal double MinLimitMargin
        {
            get { return mMinLimitMargin; }
        }

        internal double TimeOffsetsPowerRef
        {
            get { return mTimeOffsetsPowerRef; }
        }
        internal double WorstUpperMargin
        {
            get { return mWorstUpperMargin; }
        }
        internal double WorstUpperMarginTime
        {
            get { return mWorstUpperMarginTime; }
        }
        internal double WorstLowerMargin
        {
            get { return mWorstLowerMargin; }
        }
        internal double WorstLowerMarginTime
        {
            get { return mWorstLowerMarginTime; }
        }
        internal double WorstUpperMarginInUseful
        {
            get { return mWorstUpperMarginInUseful; }
        }
        internal double WorstUpperMarginTimeInUseful
        {
            get { return mWorstUpperMarginTimeInUseful; }
        }
        internal double WorstLowerMarginInUseful
        {
            get { return mWorstLowerMarginInUseful; }
        }
        internal double WorstLowerMarginTimeInUseful
        {
            get { return mWorstLowerMarginTimeInUseful; }
        }
        internal double PCL
        {
            get { return mPCL; }
        }

        internal double T0Offset
        {
            get { return m_T0Offset; }
        }


        internal double DetectedModScheme
        {
            get { return m_modFormatDouble; }
        }

        internal string DetectedModSchemeString
        {
            get { return m_modFormat; }
        }

        #endregion

        #endregion

    }
}
