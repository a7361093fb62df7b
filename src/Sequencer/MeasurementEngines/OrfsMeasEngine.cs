/*
 * Measures power at frequency offsets around a GSM burst from interleaved I/Q samples and grades
 * it against built-in limit tables. RunCalculation first has the handler find the burst reference,
 * reducing the sample rate first when samples are closer than 200 ns. It then builds a merged list
 * of offset and RBW pairs in m_offsetInfo and measures each pair on both sides, by one of two
 * paths: a forward FFT, an RBW filter per offset and an inverse FFT; or, at a 200 ns sample
 * interval with fast log averaging, direct mixing and recursive filtering. PostProcessResults
 * turns those powers into absolute, relative and margin values per configured slot. It uses limits
 * that ConfigureTestLimits and GetTestLimit look up at the carrier power, and folds every slot's
 * pass flag into one verdict. The single shared engine keeps its configuration lists, scratch
 * segments, filter cache and results between calls, so settings go in before RunCalculation and
 * results are read after it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Agilent.Common;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Keysight.SA.InstConfInterfaces;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// Implements the Orfs measurement calculations
    /// </summary>
    internal class OrfsMeasEngine : MeasEngineBase
    {
        #region enums used for calculations

        /// <summary>
        /// Symbols per second that SetModRange uses to turn a trace sample rate into samples per
        /// symbol. At 5 MHz this gives about 18.46 samples per symbol, which sets the 14-symbol gap
        /// and the 45-symbol width of the modulation windows.
        /// </summary>
        const double SYMBOL_RATE = 270833.3333333333;
        /// <summary>
        /// Carrier count passed to GetTestLimit. Absolute limits get 10*log10(count) added only
        /// when the count exceeds 1, so with 1 the table values are used unchanged.
        /// </summary>
        const int NUM_OF_CARRIERS = 1;
        /// <summary>
        /// BTS type passed to GetTestLimit. It matters only when RadioDevice is BaseStation, where
        /// NormalBts selects the BtsNormal row set of each table.
        /// </summary>
        const Agilent.SA.Types.GsmBtsType BTS_TYPE = Agilent.SA.Types.GsmBtsType.NormalBts;

        /// <summary>
        /// Third index of m_SpecTable. It also decides which offset grid, modulation or transient,
        /// GetTestLimit searches for the offset row.
        /// </summary>
        private enum LimitTableMeasType
        {
            Modulation = 0,
            Transient
        }

        /// <summary>
        /// Second index of m_SpecTable, chosen from RadioBand; any band other than DCS1800 and
        /// PCS1900 maps to GSM900. GSM900's value 0 also serves as the column index of the power
        /// column in each limit table.
        /// </summary>
        private enum LimitTableStandard
        {
            GSM900 = 0,
            DCS1800,
            PCS1900
        }

        /// <summary>
        /// Fourth index of m_SpecTable. GetTestLimit starts from Mobile and replaces it only for a
        /// base station whose BTS type matches one of the five BTS cases.
        /// </summary>
        private enum LimitTableDeviceType
        {
            BtsNormal = 0,
            BtsMicro1,
            BtsMicro2,
            BtsMicro3,
            BtsPico,
            Mobile
        }

        /// <summary>
        /// Fifth index of m_SpecTable and also the slot in the two-element pair GetTestLimit
        /// returns: slot 0 holds the relative limit and slot 1 the absolute limit.
        /// </summary>
        private enum LimitTableValueType
        {
            Relative = 0,
            Absolute
        }

        /// <summary>
        /// Tells the fast algorithm what to extract from one filtered record: a modulation average,
        /// a transient peak, or both at once. With None neither branch runs, so both powers keep
        /// the zero the caller started them at.
        /// </summary>
        private enum MeasModSw
        {
            None = 0,
            ModOnly,
            SwOnly,
            ModAndSw
        }

        /// <summary>
        /// First index of m_SpecTable. GetMeasModeIndex maps GSM to GMSK (0) and EGPRS to EPSK (1);
        /// indices 2 and 3 are chosen directly in GetTestLimit for HSR bursts.
        /// </summary>
        private enum MeasMode
        {
            GMSK = 0,
            EPSK
        }

        #endregion

        #region Member variables

        /// <summary>
        /// Capacity of every per-offset configuration list and result array. The property setters
        /// ignore input beyond this many entries, and PostProcessResults fills exactly this many
        /// modulation and switching results.
        /// </summary>
        internal const int MAX_OFFSETS = 15;
        /// <summary>
        /// Size given to both conductors and the upper limit on complex samples fed to the forward
        /// FFT. Fewer are used only when the capture ends before fftStart plus this length.
        /// </summary>
        const int MAX_FFT_LENGTH = 4096; 

        /// <summary>
        /// Burst reference in seconds: the handler's GSMT0 sample index times the sample interval.
        /// AvgResults subtracts sample_start_time from it to place the modulation windows in the
        /// filtered trace.
        /// </summary>
        double m_GsmT0Bebop;
        /// <summary>
        /// Handler that finds the burst. Its GSMT0 sample index decides where the FFT record starts
        /// and, on the fast path, where each filtered record starts.
        /// </summary>
        private LseqOrfsBebopHandler m_EdgeEvmBebopHandler;

        /// <summary>
        /// Used for both the forward FFT of the burst record and the inverse FFT of each filtered
        /// spectrum, so its length and raw-data settings are set again before every call.
        /// </summary>
        OrfsFftConductor m_fftConductor;
        /// <summary>
        /// Converts forward FFT output to volts and inverse FFT output to magnitude squared.
        /// m_truncatedIFftRfEnvelopeTrace is set to its IqDataInMagSqr result, and CalcResults
        /// reads it right after.
        /// </summary>
        OrfsResultsConductor m_resultsConductor;

        /// <summary>
        /// One entry per distinct offset and RBW pair, with entry 0 the carrier. Each entry holds
        /// two selection flags and two-element power arrays: index 0 is the negative-frequency side
        /// and index 1 the positive side. The constructor assigns into array elements that were
        /// never constructed, so OffsetInformation is a value type. Copies of an entry therefore
        /// share only its power arrays.
        /// </summary>
        OffsetInformation[] m_offsetInfo;
        /// <summary>
        /// Scratch buffer for the log-converted trace in AvgResults, resized to the trace length
        /// before each use.
        /// </summary>
        private ArraySegmentEx<float> m_tempAvgTrace;
        /// <summary>
        /// Forward FFT input: a sub-array of the capture starting at fftStart. RunCalculation sets
        /// it just before GetFFTRecord reads it.
        /// </summary>
        private ArraySegmentEx<float> m_IqAcqDataOrfs;
        /// <summary>
        /// Own copy of the forward FFT result as interleaved complex bins. GetInversFFTRecord reads
        /// it for every entry and side, so it must stay unchanged through the offset loop.
        /// </summary>
        private ArraySegmentEx<float> m_fftDataInVolts;
        /// <summary>
        /// Spectrum after multiplication by the RBW filter around one offset, padded to a
        /// power-of-two length for the inverse FFT.
        /// </summary>
        private ArraySegmentEx<float> m_filteredData;
        /// <summary>
        /// Inverse FFT output with the zero-pad region and both taper ends cut away, shifted by the
        /// filter group delay.
        /// </summary>
        private ArraySegmentEx<float> m_windowRemovedRfEnvelope;
        /// <summary>
        /// Magnitude-squared envelope of the trimmed inverse output, in which AvgResults finds
        /// modulation and transient power.
        /// </summary>
        private ArraySegmentEx<float> m_truncatedIFftRfEnvelopeTrace;

        /// <summary>
        /// Five-pole synchronously tuned filter model. getFilter sets its RBW and samples it at
        /// each bin frequency.
        /// </summary>
        SyncTunedFilterMop m_syncTunedFilterMop;
        /// <summary>
        /// Cache of coefficient arrays keyed by RBW, filter type and array length. It is cleared
        /// entirely once it holds MAX_RBWFILTER_BUFFER entries.
        /// </summary>
        private List<RbwFilterCoefType> m_filterCoef;

        /// <summary>
        /// Taper fraction for the forward window. GetInversFFTRecord trims TUKEY_R/2 of the window
        /// span from each end, and the 0.75 factor in the FFT sweep time equals 1 - TUKEY_R.
        /// </summary>
        const double TUKEY_R = 0.25;
        public const double MARGIN_R = 0.4;
        public const double SINGLE_CAPTURE_TIME = 0.0009615384615384617;
        const double HALF_TAPER = 0.00012019230769230771;

        /// <summary>
        /// Length of m_offsetInfo and the size at which the filter cache is cleared.
        /// </summary>
        private const int MAX_RBWFILTER_BUFFER = 30;

        /// <summary>
        /// Time in seconds of the first FFT-record sample (fftStart times the sample interval).
        /// AvgResults subtracts it so window positions are measured from the start of the filtered
        /// trace.
        /// </summary>
        private double sample_start_time;

        /// <summary>
        /// Limit tables built once by ConstructLimitTable. Each cell is one of three things: rows
        /// of power levels in decreasing order, with power in column 0 and one column per row of
        /// the matching offset grid; a single row {-1, value} giving a flat absolute limit; or null
        /// where no relative limit exists.
        /// </summary>
        readonly double[,,,,][,] m_SpecTable;
        /// <summary>
        /// Offset grid for modulation. Column 0 is the offset in hertz; column 1 is +1 to hold that
        /// row's limit up to the next offset, or -1 to interpolate linearly toward it.
        /// </summary>
        readonly double[,] m_ModOffsetElements;
        /// <summary>
        /// Transient offset grid with the same layout, every row set to hold.
        /// </summary>
        readonly double[,] m_TransOffsetElements;

        /// <summary>
        /// Fixed averaging state. With count 0 and number 1, AverageValue and PeakHoldValue both
        /// return the newest measurement, so each run replaces the previous values.
        /// </summary>
        const int m_averageCount = 0;
        const int m_averageNumber = 1;

        /// <summary>
        /// These three fields, together with m_modSchemeAuto and m_inputIsGmsk, choose among the
        /// four mode blocks of m_SpecTable in GetTestLimit when the standard is not GSM.
        /// </summary>
        private Agilent.SA.Types.GsmModSchemeType m_modScheme;
        private Agilent.SA.Types.GsmBurstType m_burstType;
        private Agilent.SA.Types.GsmHsrPulseShapeFilter m_hsrPulseShapeFilter;

        /// <summary>
        /// Carrier power in dBm. RunCalculation includes AmplitudeCorrection in it. It is the power
        /// at which limits are looked up, so it must be set before PostProcessResults runs.
        /// </summary>
        private double m_transmitPowerResult;
        /// <summary>
        /// Power control level derived from TXP for user equipment; NaN for other devices.
        /// </summary>
        private double m_pcl;
        /// <summary>
        /// Overall verdict: the AND of every modulation and switching PassFail flag.
        /// </summary>
        private bool m_passFail;
        private OrfsOffsetResult[] m_modulationOffsetResults;
        private OrfsOffsetResult[] m_switchingOffsetResults;

        /// <summary>
        /// Lead-in the fast path reads before the measured span. The filters process these samples,
        /// but the peak searches start at this index.
        /// </summary>
        const int initLenOfOrfsFltr = 150;
        /// <summary>
        /// In GetTestLimit, selects the GMSK limit block for a non-GSM standard when the HSR and
        /// manual-GMSK conditions do not apply.
        /// </summary>
        private bool m_inputIsGmsk = true;
        /// <summary>
        /// When false, together with a Normal burst and a GMSK scheme, GetTestLimit uses the GMSK
        /// block.
        /// </summary>
        private bool m_modSchemeAuto = true;

        // Modulation/Switching offset variables
        private bool[] m_modulationOffsetsStateList;
        /// <summary>
        /// All twelve per-slot arrays are allocated once with MAX_OFFSETS entries and share the
        /// same slot index. Slot i of the modulation lists feeds m_modulationOffsetResults[i], and
        /// likewise for switching.
        /// </summary>
        private double[] m_modulationOffsetsFrequencyList;
        private double[] m_modulationOffsetsRbwList;
        private double[] m_modulationOffsetsAbsLimitDeltaList;
        private double[] m_modulationOffsetsRelLimitDeltaList;
        /// <summary>
        /// Per-slot choice of which limit the deltas adjust. Abs adds only the absolute delta, Rel
        /// only the relative delta, and any other value adds both (see ConfigureTestLimits).
        /// </summary>
        private ApplyLimitDelta[] m_modulationApplyLevelOffsetList;
        private bool[] m_switchingOffsetsStateList;
        private double[] m_switchingOffsetsFrequencyList;
        private double[] m_switchingOffsetsRbwList;
        private double[] m_switchingOffsetsAbsLimitDeltaList;
        private double[] m_switchingOffsetsRelLimitDeltaList;
        private ApplyLimitDelta[] m_switchingApplyLevelOffsetList;

        #endregion
        #region constructor

        /// <summary>
        /// The single shared engine, built by CreateInstance on its first call.
        /// </summary>
        private static OrfsMeasEngine m_OrfsMeasEngineInstance;

        /// <summary>
        /// Creates an measurement engine class instance.
        /// </summary>
        public static OrfsMeasEngine CreateInstance(string name)
        {
            // Only the first call's name is used. Later calls return the existing engine whatever
            // name they pass.
            if (m_OrfsMeasEngineInstance == null)
                m_OrfsMeasEngineInstance = new OrfsMeasEngine(name);

            return m_OrfsMeasEngineInstance;
        }

        /// <summary>
        /// Initializes the measurement.
        /// </summary>
        private OrfsMeasEngine(string name)
            : base(name)
        {
            // The arrays keep a fixed size, so the setters copy into existing storage. Callers
            // holding an array from a getter see later updates.
            m_modulationOffsetsStateList = new bool[MAX_OFFSETS];
            m_modulationOffsetsFrequencyList = new double[MAX_OFFSETS];
            m_modulationOffsetsRbwList = new double[MAX_OFFSETS];
            m_modulationApplyLevelOffsetList = new ApplyLimitDelta[MAX_OFFSETS];
            m_modulationOffsetsAbsLimitDeltaList = new double[MAX_OFFSETS];
            m_modulationOffsetsRelLimitDeltaList = new double[MAX_OFFSETS];

            m_switchingOffsetsStateList = new bool[MAX_OFFSETS];
            m_switchingOffsetsFrequencyList = new double[MAX_OFFSETS];
            m_switchingOffsetsRbwList = new double[MAX_OFFSETS];
            m_switchingApplyLevelOffsetList = new ApplyLimitDelta[MAX_OFFSETS];
            m_switchingOffsetsAbsLimitDeltaList = new double[MAX_OFFSETS];
            m_switchingOffsetsRelLimitDeltaList = new double[MAX_OFFSETS];

            // Each entry gets its own two-element power arrays (negative side, positive side).
            // These arrays live as long as the engine and are overwritten in place on every run.
            m_offsetInfo = new OffsetInformation[MAX_RBWFILTER_BUFFER];
            for (int i = 0; i < m_offsetInfo.Length; i++)
            {
                m_offsetInfo[i].ModPwr = new double[2];
                m_offsetInfo[i].TransPwr = new double[2];
            }

            m_fftConductor = new OrfsFftConductor(MAX_FFT_LENGTH);
            m_fftConductor.AddParentArrayManagerObserver(ArrayManagerObserver);
            // The same conductor serves forward and inverse transforms. Its Tukey alpha is
            // TUKEY_R, the fraction that GetInversFFTRecord later trims from the inverse output.
            m_fftConductor.AlphaForTukeyWindow = TUKEY_R;
            
            m_resultsConductor = new OrfsResultsConductor(MAX_FFT_LENGTH);
            m_resultsConductor.AddParentArrayManagerObserver(ArrayManagerObserver);

            // m_IqAcqDataOrfs stays null until RunCalculation takes a sub-array. The other working
            // segments get storage in OnAllocateArraySegments. m_truncatedIFftRfEnvelopeTrace is
            // set from the results conductor's buffer.
            m_IqAcqDataOrfs = null;
            m_tempAvgTrace = new ArraySegmentEx<float>();
            m_fftDataInVolts = new ArraySegmentEx<float>();
            m_filteredData = new ArraySegmentEx<float>();
            m_windowRemovedRfEnvelope = new ArraySegmentEx<float>();

            m_syncTunedFilterMop = new SyncTunedFilterMop();
            m_filterCoef = new List<RbwFilterCoefType>(MAX_RBWFILTER_BUFFER);

            // The limit tables and offset grids are built here once and only read afterward.
            // GetTestLimit searches a clone of the grid and returns a fresh limit pair.
            ConstructLimitTable(out m_SpecTable);                       //Get the spec limit
            ConstructOffsetElements(out m_ModOffsetElements, out m_TransOffsetElements);

            m_modulationOffsetResults = new OrfsOffsetResult[MAX_OFFSETS];
            m_switchingOffsetResults = new OrfsOffsetResult[MAX_OFFSETS];

            // Get an instance of bebop
            IBebopServer bebopInst = (IBebopServer)InstrumentServiceProvider.GetService<IBebopServer>();
            // Create the lseq orfs bebop instance
            m_EdgeEvmBebopHandler = new LseqOrfsBebopHandler(true, bebopInst);
            // The base class gets the same handler object through m_BebopHandlerBase.
            m_BebopHandlerBase = m_EdgeEvmBebopHandler;
            // Set bebop defaults
            m_EdgeEvmBebopHandler.FastT0ModeFlag = true;   
            // The handler's symbol rate differs slightly from SYMBOL_RATE, which is what
            // SetModRange uses to size its windows.
            m_EdgeEvmBebopHandler.SymbolRate = 270833.34375;
            m_EdgeEvmBebopHandler.SamplesPerSymbol = 4;
            m_EdgeEvmBebopHandler.GatedAnalysisFlag = false;
            m_EdgeEvmBebopHandler.CodeWordLength = 2;
            m_EdgeEvmBebopHandler.SlotSyncMode = 0;
            m_EdgeEvmBebopHandler.UseClientCodeWords = false;
            m_EdgeEvmBebopHandler.DerivedSpecFlag = false;
            m_EdgeEvmBebopHandler.ManualSlotIndex = 0;
            m_EdgeEvmBebopHandler.OnePortNAMode = 0;
            m_EdgeEvmBebopHandler.MAryModemPhaseOffset = 0;
            m_EdgeEvmBebopHandler.IqVectorRatio = 1;
            m_EdgeEvmBebopHandler.LeastSignificantBitFirst = false;
            m_EdgeEvmBebopHandler.DemodOscDLSlotFlag = false;
            m_EdgeEvmBebopHandler.UseDefaultGrayCodeWords = false;
            m_EdgeEvmBebopHandler.MultiCarrierTolerantFilterOnFlag = false;
            m_EdgeEvmBebopHandler.AmamCurveFitOrder = 7;
            m_EdgeEvmBebopHandler.AmpmCurveFitOrder = 7;
            m_EdgeEvmBebopHandler.SpectralInversionFlag = false;
            // This default is replaced on every RunCalculation by the BurstThresholdInDB property.
            m_EdgeEvmBebopHandler.BurstThresholdInDB = -30;
            m_EdgeEvmBebopHandler.CompensateDroop = true;
            m_EdgeEvmBebopHandler.ManualTscIndex = 0;
            m_EdgeEvmBebopHandler.SyncMode = 0;
            m_EdgeEvmBebopHandler.CompensatePolarTimeSkew = false;
            m_EdgeEvmBebopHandler.ManualSymbolDelay = 0;
            m_EdgeEvmBebopHandler.TscSyncMode = 2;
            m_EdgeEvmBebopHandler.DemodGsmNormalSlotFlag = true;
        }

        /// <summary>
        /// Allocates the working segments: 4096 floats for the log scratch trace, and 8192 floats
        /// (4096 complex points) each for the FFT copy, the filtered spectrum and the trimmed
        /// inverse output. m_tempAvgTrace and m_filteredData may be resized later.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            this.AllocSegment<float>(m_tempAvgTrace, MAX_FFT_LENGTH);
            this.AllocSegment<float>(m_fftDataInVolts, 8192);
            this.AllocSegment<float>(m_filteredData, 8192);
            this.AllocSegment<float>(m_windowRemovedRfEnvelope, 8192);
        }

        /// <summary>
        /// The finalizer disables the shared handler when the engine is finalized.
        /// </summary>
        ~OrfsMeasEngine()
        {
            m_EdgeEvmBebopHandler.Enabled = false;
        }

        #endregion
        #region Exposed properties

        /// <summary>
        /// fast average/slow average
        /// </summary>
        public bool FastAverage
        {
            // When true, the modulation power averages the windows before and after the burst
            // reference; when false, only the later window is used. This holds on both the FFT
            // path and the fast path.
            get;
            set;
        }

        public bool FastAlgorithm
        {
            // Turns on the fast mixing-and-filtering path. It runs only when ModulationAverage is
            // LogPowerAverage and the sample interval is within 0.1 ns of 200 ns; otherwise the
            // FFT path runs.
            get;
            set;
        }

        /// <summary>
        /// Power average/local maximum
        /// </summary>
        public Orfs.ModAverage ModulationAverage
        {
            // LogPowerAverage averages log-converted samples. CalcResults converts a modulation
            // average to dBm only when this property's underlying value is 0.
            get;
            set;
        }

        public Orfs.FilterType FilterType
        {
            // Chooses the RBW filter shape in getFilter and the group-delay shift in
            // CalcGroupDelay. getFilter builds every type other than Gaussian as the five-pole
            // synchronously tuned filter.
            get;
            set;
        }

        public Orfs.MeasType MeasType
        {
            // Modulation and ModAndSwitch add modulation slots to m_offsetInfo; Switching and
            // ModAndSwitch add switching slots. The carrier entry is added in every case.
            get;
            set;
        }

        public bool[] ModulationOffsetsStateList
        {
            get
            {
                // Getters return the internal array itself, so callers can edit entries in place.
                // Setters copy element by element.
                return m_modulationOffsetsStateList;
            }
            set
            {
                // Copies min(value.Length, MAX_OFFSETS) entries. Slots beyond a shorter input keep
                // their old values, extra input is ignored, and a null value throws.
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_modulationOffsetsStateList[i] = value[i];
            }
        }

        public double[] ModulationOffsetsFrequencyList
        {
            get
            {
                // The two sides are measured at this value times -1 and +1. A negative entry
                // therefore swaps which result lands in Neg and which in Pos, while GetTestLimit
                // uses the magnitude.
                return m_modulationOffsetsFrequencyList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_modulationOffsetsFrequencyList[i] = value[i];
            }
        }

        public double[] ModulationOffsetsRbwList
        {
            get
            {
                // RBW in hertz. Besides shaping the filter, it is part of the exact-match key that
                // merges slots in RunCalculation and finds their results in PostProcessResults.
                // The fast path measures only entries whose RBW is exactly 30 kHz.
                return m_modulationOffsetsRbwList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_modulationOffsetsRbwList[i] = value[i];
            }
        }

        public double[] ModulationOffsetsAbsLimitDeltaList
        {
            get
            {
                // Added to the table's absolute limit by ConfigureTestLimits unless the slot's
                // apply setting is Rel.
                return m_modulationOffsetsAbsLimitDeltaList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_modulationOffsetsAbsLimitDeltaList[i] = value[i];
            }
        }

        public double[] ModulationOffsetsRelLimitDeltaList
        {
            get
            {
                // Added to the table's relative limit by ConfigureTestLimits unless the slot's
                // apply setting is Abs.
                return m_modulationOffsetsRelLimitDeltaList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_modulationOffsetsRelLimitDeltaList[i] = value[i];
            }
        }

        public ApplyLimitDelta[] ModulationApplyLevelOffsetList
        {
            get
            {
                return m_modulationApplyLevelOffsetList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_modulationApplyLevelOffsetList[i] = value[i];
            }
        }

        public bool[] SwitchingOffsetsStateList
        {
            get
            {
                // PostProcessResults processes slot 0 whatever this flag says, because slot 0's
                // absolute power is the reference for every relative switching value.
                return m_switchingOffsetsStateList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_switchingOffsetsStateList[i] = value[i];
            }
        }

        public double[] SwitchingOffsetsFrequencyList
        {
            get
            {
                return m_switchingOffsetsFrequencyList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_switchingOffsetsFrequencyList[i] = value[i];
            }
        }

        public double[] SwitchingOffsetsRbwList
        {
            get
            {
                // Slot 0's RBW is also the RBW of the carrier entry, whose transient power becomes
                // TXP.
                return m_switchingOffsetsRbwList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_switchingOffsetsRbwList[i] = value[i];
            }
        }

        public double[] SwitchingOffsetsAbsLimitDeltaList
        {
            get
            {
                return m_switchingOffsetsAbsLimitDeltaList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_switchingOffsetsAbsLimitDeltaList[i] = value[i];
            }
        }

        public double[] SwitchingOffsetsRelLimitDeltaList
        {
            get
            {
                return m_switchingOffsetsRelLimitDeltaList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_switchingOffsetsRelLimitDeltaList[i] = value[i];
            }
        }

        public ApplyLimitDelta[] SwitchingApplyLevelOffsetList
        {
            get
            {
                return m_switchingApplyLevelOffsetList;
            }
            set
            {
                for (int i = 0; i < value.Length && i < MAX_OFFSETS; i++)
                    m_switchingApplyLevelOffsetList[i] = value[i];
            }
        }

        /// <summary>
        /// Copied to the handler on every RunCalculation, replacing the constructor default of -30.
        /// </summary>
        public double BurstThresholdInDB { get; set; }
        /// <summary>
        /// Added in dB to TXP in RunCalculation and to every reported absolute power. Relative
        /// values are unaffected, because both terms of each difference include it.
        /// </summary>
        public double AmplitudeCorrection { get; set; }

        /// <summary>
        /// UserEquipment turns on PCL reporting and absolute-only switching checks. BaseStation
        /// selects a BTS row set in the limit tables.
        /// </summary>
        public Agilent.SA.Types.RadioDevice RadioDevice { get; set; }
        /// <summary>
        /// GSM selects the GMSK limit block directly. EGPRS leads to the EPSK block unless the
        /// burst type or modulation settings choose another block first.
        /// </summary>
        public Agilent.SA.Types.ListSequencerRadioStandard RadioStandard { get; set; }
        /// <summary>
        /// Chooses both the limit-table standard and the PCL mapping; unlisted bands fall back to
        /// GSM900 in both.
        /// </summary>
        public Agilent.SA.Types.ListSequencerRadioBand RadioBand { get; set; }

        #endregion

        #region Exposed results properties

        internal OffsetInformation[] UnprocessedOffsetResults
        {
            // Raw per-entry powers without AmplitudeCorrection, index 0 the negative side and 1
            // the positive side. Entries beyond those filled in the latest run keep their earlier
            // contents.
            get { return m_offsetInfo; }
        }

        internal double TXP
        {
            // The carrier entry's negative-side transient power plus AmplitudeCorrection, as set
            // by RunCalculation, or the carrier power passed to the PostProcessResults overload.
            get { return m_transmitPowerResult; }
        }

        internal double PCL
        {
            get { return m_pcl; }
        }

        internal bool PassFail
        {
            get { return m_passFail; }
        }

        internal OrfsOffsetResult[] ModulationOffsetResults
        {
            get { return m_modulationOffsetResults; }
        }

        internal OrfsOffsetResult[] SwitchingOffsetResults
        {
            get { return m_switchingOffsetResults; }
        }
        #endregion

        #region Calculation

        /// <summary>
        /// The actual IF BW which will be updated in RunCalculation(). 
        /// The reason is that when data rate is too high (8960), we need to under-sample the data (spectrum inversion), 
        /// so we can't use bandwidth 36MHz directly
        /// </summary>
        double actualIFBW;

        /// <summary>
        /// Runs one measurement on interleaved I/Q samples in four stages: find the burst, build
        /// the merged offset list, measure every entry on both sides, then post-process. If the
        /// handler reports an error or finds no burst reference, it returns early with
        /// mIntegrityResult set, and the previous results stay in place.
        /// </summary>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            Agilent.Common.MemoryManager.ArraySegmentEx<float> iqData;

            // A factor above 1 means samples lie closer than 200 ns. For example, 20 ns gives
            // (int)(200/20) = 10 and takes the reduced-rate branch, while 200 ns gives 1 and 250
            // ns gives 0; both of those use the samples as given.
            double sampleIntervalThreshold = 200e-9; //200ns
            int sampleDecFactor = (int)(sampleIntervalThreshold / sampleInterval);
            if (sampleDecFactor > 1)// trigger under-sampling calculation
            {
                // The handler reduces the capture to a 4 MHz IF span. The new sample interval is
                // read back from its sampling frequency, so every later timing value uses the
                // reduced rate.
                m_EdgeEvmBebopHandler.Data = iqSamples;
                m_EdgeEvmBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
                m_EdgeEvmBebopHandler.SamplingFrequency = 1.0 / sampleInterval;

                // actualIFBW later sets the bin spacing and the offset-to-bin mapping on the FFT
                // path.
                actualIFBW = 4e6;
                m_EdgeEvmBebopHandler.ExecuteTaskIFSpan(actualIFBW);
                sampleInterval = 1.0 / m_EdgeEvmBebopHandler.SamplingFrequency;

                Agilent.Common.MemoryManager.ArraySegmentEx<float> tempUnderSampleIqData = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                #region remove conductor memory manager effect

                // The reduced data is copied into a segment this engine allocates and handed back
                // to the handler, so the handler's main task runs on that copy.
                this.AllocSegment<float>(tempUnderSampleIqData, m_EdgeEvmBebopHandler.DataFloat.Length);
                tempUnderSampleIqData.CopyFrom(m_EdgeEvmBebopHandler.DataFloat, 0, 0, m_EdgeEvmBebopHandler.DataFloat.Length);
                m_EdgeEvmBebopHandler.Data = tempUnderSampleIqData;
                m_EdgeEvmBebopHandler.AcquisitionPoints = tempUnderSampleIqData.Length / 2;
                #endregion
                iqData = tempUnderSampleIqData;
            }
            else
            {
                // At 200 ns or slower, the base class IF bandwidth applies and the handler works
                // on the caller's buffer directly.
                actualIFBW = base.ActualIFBw;
                iqData = iqSamples;
                m_EdgeEvmBebopHandler.Data = iqSamples;
                m_EdgeEvmBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            }

            // Mediator and measurement names are set on every run before the task executes.
            // SamplingFrequency is set again so that both branches end with the rate that matches
            // iqData.
            m_EdgeEvmBebopHandler.BebopInterface.setMediator("EDGE2");
            m_EdgeEvmBebopHandler.BebopInterface.setMeasurement("EDGE2_EVM");
            m_EdgeEvmBebopHandler.SamplingFrequency = 1.0 / sampleInterval;
            m_EdgeEvmBebopHandler.BurstThresholdInDB = BurstThresholdInDB;
            // Execute the task
            if(m_EdgeEvmBebopHandler.Variables["Data"].Value is Agilent.Common.MemoryManager.ArraySegmentEx<float> && m_EdgeEvmBebopHandler.Data.GetHashCode() != iqSamples.GetHashCode())
            {
                    // When the handler holds the engine's own copy, its hash differs from the
                    // incoming segment's. The underlying array is then pinned while ExecuteTask
                    // runs, so the runtime cannot move it during the task.
                    GCHandle dataHandle = GCHandle.Alloc(m_EdgeEvmBebopHandler.Data.StdArray, GCHandleType.Pinned);
                    m_EdgeEvmBebopHandler.ExecuteTask();
                    dataHandle.Free();
            }
            else
            {
                m_EdgeEvmBebopHandler.ExecuteTask();
            }
            // Any handler error ends the run here, and the result arrays keep the values of the
            // previous run.
            this.mIntegrityResult = MeasEngineBase.BebopErrorToIntegrityResult((m_EdgeEvmBebopHandler.Error));
            if (this.mIntegrityResult != IntegrityResult.INTEGRITY_OK)
                return;
            // An empty GSMT0V, or a first entry of -1, means the handler found no burst reference.
            // The run stops with MEAS_SYNC_ERROR added to the integrity flags.
            if (m_EdgeEvmBebopHandler.GSMT0V.Length == 0)
            {
                // Sync error because it we do not have a valid reference
                this.mIntegrityResult |= IntegrityResult.MEAS_SYNC_ERROR;
                return;
            }

            if (m_EdgeEvmBebopHandler.GSMT0V[0] == -1)
            {
                // Sync error because it we do not have a valid reference
                this.mIntegrityResult |= IntegrityResult.MEAS_SYNC_ERROR;
                return;
            }
            // GSMT0 is a sample index; multiplying by the sample interval, possibly reduced, gives
            // seconds. For example, index 3000 at 200 ns is 0.6 ms.
            m_GsmT0Bebop = m_EdgeEvmBebopHandler.GSMT0 * sampleInterval;

            #region Filling up the Offset info vector - the structure that actually specifies how we have to calculate

            // offsetCount counts the filled entries of m_offsetInfo. Entry 0 is the carrier at 0 Hz using
            // the first switching RBW and is always measured as a transient, because its power is
            // the TXP and the relative reference.
            int offsetCount = 0;
            m_offsetInfo[0].FreqOffset = 0;
            m_offsetInfo[0].Rbw = SwitchingOffsetsRbwList[0];
            m_offsetInfo[0].TransSel = true;
            offsetCount++;  // "i" starts at 1 since we have already set the carrier offset info

            // Each enabled modulation slot either joins an existing entry with the same offset and
            // RBW or is appended. For example, if modulation slot 0 is 0 Hz with the same RBW as
            // switching slot 0, it reuses entry 0 and only sets ModSel there, so the carrier is
            // filtered once for both uses.
            if ((MeasType == Orfs.MeasType.Modulation) || (MeasType == Orfs.MeasType.ModAndSwitch))
            {
                for (int j = 0; j < OrfsMeasEngine.MAX_OFFSETS; j++)
                {

                    if (ModulationOffsetsStateList[j] == true)
                    {
                        int i;
                        for (i = 0; i < offsetCount; i++)
                        {
                            // The merge key is exact floating-point equality, so 600e3 and
                            // 600000.0001 become separate entries.
                            if (m_offsetInfo[i].FreqOffset == ModulationOffsetsFrequencyList[j] && m_offsetInfo[i].Rbw == ModulationOffsetsRbwList[j])
                            {
                                break;
                            }
                        }
                        // The search found no match, so the next free entry is claimed. A reused
                        // entry keeps the flags it already had, and only ModSel is added.
                        if (i == offsetCount)
                        {
                            i = offsetCount++;
                        }
                        m_offsetInfo[i].FreqOffset = ModulationOffsetsFrequencyList[j];
                        m_offsetInfo[i].Rbw = ModulationOffsetsRbwList[j];
                        m_offsetInfo[i].ModSel = true;
                    }
                }
            }
            // Switching slots merge the same way, possibly onto entries created by modulation
            // slots. An offset measured for both kinds then needs only one filter pass.
            if ((MeasType == Orfs.MeasType.Switching) || (MeasType == Orfs.MeasType.ModAndSwitch))
            {
                for (int j = 0; j < OrfsMeasEngine.MAX_OFFSETS; j++)
                {
                    if (SwitchingOffsetsStateList[j] == true)
                    {
                        int i;
                        for (i = 0; i < offsetCount; i++)
                        {
                            if (m_offsetInfo[i].FreqOffset == SwitchingOffsetsFrequencyList[j] && m_offsetInfo[i].Rbw == SwitchingOffsetsRbwList[j])
                            {
                                break;
                            }
                        }
                        if (i == offsetCount)
                        {
                            i = offsetCount++;
                        }
                        m_offsetInfo[i].FreqOffset = SwitchingOffsetsFrequencyList[j];
                        m_offsetInfo[i].Rbw = SwitchingOffsetsRbwList[j];
                        m_offsetInfo[i].TransSel = true;
                    }
                }
            }
            #endregion

            #region Simulate 8960

            // The fast path runs only when three things hold: log-power averaging, the fast
            // algorithm switched on, and samples 200 ns apart (within 0.1 ns). That spacing is the
            // 5 MHz rate hard-coded in GenMix, whose half-rate variant reads every second sample
            // at 2.5 MHz.
            if(ModulationAverage == Orfs.ModAverage.LogPowerAverage && FastAlgorithm && Math.Abs(sampleInterval - 2e-7) < 1e-10)
            {
                for (int i = 0; i < offsetCount; i++)
                {
                    for(int j=0;j<2;j++)
                    {
                        double modPwr = 0;
                        double transPwr = 0;
                        // j = 0 gives the negative side (-offset) and j = 1 the positive side
                        // (+offset).
                        double freqOffset = (2 * j - 1) * m_offsetInfo[i].FreqOffset;
                        // At 0 Hz both sides are the same measurement, so side 0's values are
                        // copied instead of measured twice.
                        if(freqOffset == 0 && j == 1)
                        {
                            m_offsetInfo[i].ModPwr[1] = m_offsetInfo[i].ModPwr[0];
                            m_offsetInfo[i].TransPwr[1] = m_offsetInfo[i].TransPwr[0];
                        }
                        else
                        {
                            // Only entries whose RBW is exactly 30 kHz are measured here. All
                            // others report NaN for both modulation and transient power on each
                            // side.
                            if(m_offsetInfo[i].Rbw ==30e3)
                            {
                                bool decBy2 = false;
                                // Offsets within 700 kHz either side take every second sample at
                                // 2.5 MHz and the half-rate filter. Larger offsets use all samples
                                // at 5 MHz.
                                if(Math.Abs(freqOffset) <= 700e3)
                                {
                                    decBy2 = true;
                                }
                                // The two flags decide what one filtered record yields. An entry
                                // with both flags gets modulation and transient power from the
                                // same record.
                                MeasModSw modSw = MeasModSw.None;
                                if (m_offsetInfo[i].ModSel == true && m_offsetInfo[i].TransSel == false)
                                {
                                    modSw = MeasModSw.ModOnly;
                                }
                                else if (m_offsetInfo[i].ModSel == false && m_offsetInfo[i].TransSel == true)
                                {
                                    modSw = MeasModSw.SwOnly;
                                }
                                else if(m_offsetInfo[i].ModSel == true && m_offsetInfo[i].TransSel==true)
                                {
                                    modSw = MeasModSw.ModAndSw;
                                }
                                // modPwr and transPwr start at 0 for each side and are stored even
                                // when the chosen mode leaves one of them untouched. For example,
                                // ModOnly stores a transient power of 0.
                                FastAlgorithmOf8960(iqData, decBy2, freqOffset, modSw, ref modPwr, ref transPwr);
                                m_offsetInfo[i].ModPwr[j]=modPwr;
                                m_offsetInfo[i].TransPwr[j] = transPwr;
                            }
                            else
                            {
                                m_offsetInfo[i].ModPwr[j] = double.NaN;
                                m_offsetInfo[i].TransPwr[j] = double.NaN;
                            }
                        }
                        
                    }
                }
            }
            else
            {
                #region FFT - RBW filter - inverse FFT algorithm
                {
                    // FFT path: one forward FFT of the burst region, then, for every entry and
                    // side, an RBW filter applied in the frequency domain and an inverse FFT back
                    // to a time envelope.
                    int fftStart = 0;
                    int validFftLength = MAX_FFT_LENGTH;

                    double sweepTime = 0.0007692307692307693;

                    //Calculate the position of the burst. Take into account that there may be some filter roll-off due to the rbw filters
                    fftStart = (int)(m_EdgeEvmBebopHandler.GSMT0 - (0.000576923076923077 + sweepTime * TUKEY_R) * 0.5 / sampleInterval);
                    sample_start_time = fftStart * sampleInterval;

                    if (fftStart * 2 + validFftLength * 2 > iqData.Length) //border condition
                        validFftLength = (iqData.Length - fftStart * 2) / 2;

                    m_IqAcqDataOrfs = iqData.GetSubArray(fftStart * 2, validFftLength * 2);

                    // Rounds up to a power of two: 2924 gives ceil(log2 2924) = 12, so 4096, and
                    // exactly 4096 stays 4096.
                    int fftLengthInPoints = 1 << (Convert.ToInt32(Math.Ceiling(Math.Log(validFftLength, 2.0))));
                    m_resultsConductor.CalculateSampleRate(sampleInterval, actualIFBW);
                    // The sweep time covers 0.75 of the record, the same fraction
                    // GetInversFFTRecord keeps after trimming the taper ends. For 4095 intervals
                    // of 200 ns it is about 614 microseconds. AvgResults and GetInversFFTRecord
                    // use it to convert between seconds and trace samples.
                    double actualSweepTime = (validFftLength - 1) * sampleInterval * 0.75;
                    // Must follow the assignment of m_IqAcqDataOrfs above, because it transforms
                    // that sub-array.
                    GetFFTRecord(fftLengthInPoints);

                    for (int j3 = 0; j3 < offsetCount; j3++)
                    {
                        for (int negposIndex = 0; negposIndex < 2; negposIndex++)
                        {
                            double measSetRBW;
                            measSetRBW = m_offsetInfo[j3].Rbw;

                            double freqOffset;
                            freqOffset = m_offsetInfo[j3].FreqOffset;
                            // At 0 Hz, side 1 copies side 0, and the break ends the two-sided
                            // loop, which was on its last pass anyway.
                            if (freqOffset == 0 && negposIndex == 1)
                            {
                                m_offsetInfo[j3].ModPwr[1] = m_offsetInfo[j3].ModPwr[0];
                                m_offsetInfo[j3].TransPwr[1] = m_offsetInfo[j3].TransPwr[0];
                                break;
                            }

                            // Side 0 is filtered at -offset and side 1 at +offset. CalcResults
                            // reads the envelope that this call leaves in
                            // m_truncatedIFftRfEnvelopeTrace, so the two calls must stay paired in
                            // this order.
                            GetInversFFTRecord((2 * negposIndex - 1) * freqOffset, measSetRBW, actualSweepTime);
                            CalcResults(m_truncatedIFftRfEnvelopeTrace, m_offsetInfo[j3], negposIndex, measSetRBW, actualSweepTime);
                        }
                    }
                }
                #endregion
            }
            #endregion

            // TXP is the carrier's negative-side transient power. It must be set before
            // PostProcessResults, because ConfigureTestLimits looks limits up at this power.
            m_transmitPowerResult = m_offsetInfo[0].TransPwr[0] + AmplitudeCorrection;
            PostProcessResults();

            if (iqData != iqSamples)
                iqData = null;

        }

        /// <summary>
        /// Turns m_offsetInfo powers into per-slot results in three steps: limits first, through
        /// ConfigureTestLimits at the current TXP; then absolute, relative and margin values on
        /// both sides for each of the MAX_OFFSETS slots; finally the overall verdict. Slots that
        /// are disabled, at 0 Hz, excluded by MeasType or without a matching entry keep NaN powers
        /// and pass.
        /// </summary>
        private void PostProcessResults()
        {
            // Calculate PCL from power for mobiles
            if (RadioDevice == Agilent.SA.Types.RadioDevice.UserEquipment)
                m_pcl = GetPclFromPower(this.m_transmitPowerResult);
            else
                m_pcl = double.NaN;

            this.ConfigureTestLimits();

            for (int i = 0; i < OrfsMeasEngine.MAX_OFFSETS; i++)
            {
                // Modulation
                this.m_modulationOffsetResults[i].Frequency = ModulationOffsetsFrequencyList[i];
                this.m_modulationOffsetResults[i].RBW = ModulationOffsetsRbwList[i];
                this.m_modulationOffsetResults[i].PassFail = true;
                this.m_modulationOffsetResults[i].NegAbsPower = double.NaN;
                this.m_modulationOffsetResults[i].NegRelPower = double.NaN;
                this.m_modulationOffsetResults[i].NegDeltaFromLimit = double.NaN;
                this.m_modulationOffsetResults[i].PosAbsPower = double.NaN;
                this.m_modulationOffsetResults[i].PosRelPower = double.NaN;
                this.m_modulationOffsetResults[i].PosDeltaFromLimit = double.NaN;
                if (MeasType != Orfs.MeasType.Switching)
                {
                    // Slot 0 is always looked up, because every relative power is measured against
                    // slot 0's negative-side absolute power. Other slots need their state on and a
                    // nonzero offset.
                    if (i == 0 || ModulationOffsetsStateList[i] && ModulationOffsetsFrequencyList[i] != 0) //have set the measure Offset's state
                    {
                        int j;
                        // Searches all MAX_RBWFILTER_BUFFER entries, not only those filled in this
                        // run, for the same offset and RBW with ModSel set. A slot with no match
                        // keeps its NaN results and passes.
                        for (j = 0; j < m_offsetInfo.Length; j++)
                        {
                            if (ModulationOffsetsFrequencyList[i] == m_offsetInfo[j].FreqOffset && ModulationOffsetsRbwList[i] == m_offsetInfo[j].Rbw && m_offsetInfo[j].ModSel)
                            {
                                break;   // We found the result index
                            }
                        }

                        if (j != m_offsetInfo.Length)
                        {

                        // Attempt to pull the actual results
                        this.m_modulationOffsetResults[i].NegAbsPower = m_offsetInfo[j].ModPwr[0] + AmplitudeCorrection;
                        // Both sides are made relative to slot 0's negative side. For example,
                        // slot 0 at -10 dBm and this side at -75 dBm gives -65 dB. Slot 0's own
                        // negative-side relative power is 0, and if slot 0 had no match its NaN
                        // makes every relative value NaN.
                        this.m_modulationOffsetResults[i].NegRelPower = m_modulationOffsetResults[i].NegAbsPower - m_modulationOffsetResults[0].NegAbsPower;
                        this.m_modulationOffsetResults[i].PosAbsPower = m_offsetInfo[j].ModPwr[1] + AmplitudeCorrection;
                        this.m_modulationOffsetResults[i].PosRelPower = m_modulationOffsetResults[i].PosAbsPower - m_modulationOffsetResults[0].NegAbsPower;
                        

                        // A 0 Hz slot, which can only be slot 0 here, reports powers but has no
                        // limits or margins.
                        if (ModulationOffsetsFrequencyList[i] == 0)
                        {

                            this.m_modulationOffsetResults[i].AbsLimit = double.NaN;
                            this.m_modulationOffsetResults[i].RelLimit = double.NaN;
                            this.m_modulationOffsetResults[i].PassFail = true;
                            this.m_modulationOffsetResults[i].NegDeltaFromLimit = double.NaN;
                            this.m_modulationOffsetResults[i].PosDeltaFromLimit = double.NaN;
                        }
                        else
                        {
                            // The margin is the smaller of the absolute and relative margins, so a
                            // side passes if it meets either limit. Example: -75 dBm against -70
                            // gives -5, and -65 dB against -63 gives -2, so the margin is -5 and
                            // the side passes. A NaN relative margin makes the comparison false,
                            // so the absolute margin is taken.
                            double absDelta = m_modulationOffsetResults[i].NegAbsPower - m_modulationOffsetResults[i].AbsLimit;
                            double relDelta = m_modulationOffsetResults[i].NegRelPower - m_modulationOffsetResults[i].RelLimit;
                            m_modulationOffsetResults[i].NegDeltaFromLimit = (relDelta < absDelta) ? relDelta : absDelta;
                            absDelta = m_modulationOffsetResults[i].PosAbsPower - m_modulationOffsetResults[i].AbsLimit;
                            relDelta = m_modulationOffsetResults[i].PosRelPower - m_modulationOffsetResults[i].RelLimit;
                            m_modulationOffsetResults[i].PosDeltaFromLimit = (relDelta < absDelta) ? relDelta : absDelta;
                            // Both sides need a margin of zero or less. A NaN margin fails this
                            // test, because any comparison with NaN is false.
                            if (m_modulationOffsetResults[i].NegDeltaFromLimit <= 0 && m_modulationOffsetResults[i].PosDeltaFromLimit <= 0)
                                m_modulationOffsetResults[i].PassFail = true;
                            else
                                m_modulationOffsetResults[i].PassFail = false;
                        }
                        }
                    }
                }

                // Transient
                this.m_switchingOffsetResults[i].Frequency = SwitchingOffsetsFrequencyList[i];
                this.m_switchingOffsetResults[i].RBW = SwitchingOffsetsRbwList[i];
                this.m_switchingOffsetResults[i].PassFail = true;
                this.m_switchingOffsetResults[i].NegAbsPower = double.NaN;
                this.m_switchingOffsetResults[i].NegRelPower = double.NaN;
                this.m_switchingOffsetResults[i].NegDeltaFromLimit = double.NaN;
                this.m_switchingOffsetResults[i].PosAbsPower = double.NaN;
                this.m_switchingOffsetResults[i].PosRelPower = double.NaN;
                this.m_switchingOffsetResults[i].PosDeltaFromLimit = double.NaN;
                if (MeasType != Orfs.MeasType.Modulation)
                {
                    // Same lookup as for modulation, but against entries with TransSel set. Slot 0
                    // is again the relative reference, taken from its negative-side absolute
                    // power.
                    if (i == 0 || SwitchingOffsetsStateList[i] && SwitchingOffsetsFrequencyList[i] != 0) //have set the measure Offset state
                    {
                        int j;
                        for (j = 0; j < m_offsetInfo.Length; j++)
                        {
                            if (SwitchingOffsetsFrequencyList[i] == m_offsetInfo[j].FreqOffset && SwitchingOffsetsRbwList[i] == m_offsetInfo[j].Rbw && m_offsetInfo[j].TransSel)
                            {
                                break;   // We found the result index
                            }
                        }

                        if (j != m_offsetInfo.Length)
                        {
                            // Attempt to pull the actual results
                            this.m_switchingOffsetResults[i].NegAbsPower = m_offsetInfo[j].TransPwr[0] + AmplitudeCorrection;
                            this.m_switchingOffsetResults[i].NegRelPower = m_switchingOffsetResults[i].NegAbsPower - m_switchingOffsetResults[0].NegAbsPower;
                            this.m_switchingOffsetResults[i].PosAbsPower = m_offsetInfo[j].TransPwr[1] + AmplitudeCorrection;
                            this.m_switchingOffsetResults[i].PosRelPower = m_switchingOffsetResults[i].PosAbsPower - m_switchingOffsetResults[0].NegAbsPower;

                            if (SwitchingOffsetsFrequencyList[i] == 0)
                            {

                                this.m_switchingOffsetResults[i].AbsLimit = double.NaN;
                                this.m_switchingOffsetResults[i].RelLimit = double.NaN;
                                this.m_switchingOffsetResults[i].PassFail = true;
                                this.m_switchingOffsetResults[i].NegDeltaFromLimit = double.NaN;
                                this.m_switchingOffsetResults[i].PosDeltaFromLimit = double.NaN;
                            }
                            else
                            {
                                double absDelta;
                                // THe results are compared against different limit depending on RadioDevice setting
                                if (RadioDevice == Agilent.SA.Types.RadioDevice.UserEquipment)
                                {
                                    // Compare absolute component only (because mobile has an independent limit for relative part of spectrum )
                                    this.m_switchingOffsetResults[i].RelLimit = double.NaN;
                                    this.m_switchingOffsetResults[i].NegRelPower = double.NaN;
                                    this.m_switchingOffsetResults[i].PosRelPower = double.NaN;

                                    // For user equipment only the absolute margin is formed, so
                                    // each side's margin is simply its power minus AbsLimit.
                                    absDelta = m_switchingOffsetResults[i].NegAbsPower - m_switchingOffsetResults[i].AbsLimit;
                                    this.m_switchingOffsetResults[i].NegDeltaFromLimit = absDelta;

                                    absDelta = m_switchingOffsetResults[i].PosAbsPower - m_switchingOffsetResults[i].AbsLimit;
                                    this.m_switchingOffsetResults[i].PosDeltaFromLimit = absDelta;
                                }
                                else
                                {
                                    // Compare the absolute and relative components for the BTS device setting

                                    // Am I a lesser function of my absolute, or my relative position?
                                    absDelta = m_switchingOffsetResults[i].NegAbsPower - m_switchingOffsetResults[i].AbsLimit;
                                    double relDelta = m_switchingOffsetResults[i].NegRelPower - m_switchingOffsetResults[i].RelLimit;
                                    m_switchingOffsetResults[i].NegDeltaFromLimit = (relDelta < absDelta) ? relDelta : absDelta;

                                    absDelta = m_switchingOffsetResults[i].PosAbsPower - m_switchingOffsetResults[i].AbsLimit;
                                    relDelta = m_switchingOffsetResults[i].PosRelPower - m_switchingOffsetResults[i].RelLimit;
                                    m_switchingOffsetResults[i].PosDeltaFromLimit = (relDelta < absDelta) ? relDelta : absDelta;
                                }

                                if (m_switchingOffsetResults[i].NegDeltaFromLimit <= 0 && m_switchingOffsetResults[i].PosDeltaFromLimit <= 0)
                                    m_switchingOffsetResults[i].PassFail = true;
                                else
                                    m_switchingOffsetResults[i].PassFail = false;
                            }
                        }
                    }
                }
            }
            // The verdict starts true and ANDs each slot's two flags. The loop stops at the first
            // failure, since the result can no longer change.
            this.m_passFail = true;
            for (int i = 0; i < OrfsMeasEngine.MAX_OFFSETS && this.m_passFail; i++)
            {
                this.m_passFail &= m_modulationOffsetResults[i].PassFail;
                this.m_passFail &= m_switchingOffsetResults[i].PassFail;
            }
        }

        /// <summary>
        /// Grades externally supplied powers. carrierPower becomes TXP as given, with no
        /// AmplitudeCorrection added here, unlike RunCalculation. Each entry is copied into the
        /// existing m_offsetInfo slots, reusing their power arrays. offsetInfo may hold at most
        /// MAX_RBWFILTER_BUFFER entries, and entries past its length keep earlier contents.
        /// Reported absolute powers still get AmplitudeCorrection in PostProcessResults.
        /// </summary>
        internal void PostProcessResults(double carrierPower, OffsetInformation[] offsetInfo)
        {
            m_transmitPowerResult = carrierPower;
            for (int offsetIndex = 0; offsetIndex < offsetInfo.Length; offsetIndex++)
            {
                m_offsetInfo[offsetIndex].FreqOffset = offsetInfo[offsetIndex].FreqOffset;
                m_offsetInfo[offsetIndex].Rbw = offsetInfo[offsetIndex].Rbw;

                m_offsetInfo[offsetIndex].ModSel = offsetInfo[offsetIndex].ModSel;
                m_offsetInfo[offsetIndex].ModPwr[0] = offsetInfo[offsetIndex].ModPwr[0];
                m_offsetInfo[offsetIndex].ModPwr[1] = offsetInfo[offsetIndex].ModPwr[1];

                m_offsetInfo[offsetIndex].TransSel = offsetInfo[offsetIndex].TransSel;
                m_offsetInfo[offsetIndex].TransPwr[0] = offsetInfo[offsetIndex].TransPwr[0];
                m_offsetInfo[offsetIndex].TransPwr[1] = offsetInfo[offsetIndex].TransPwr[1];
            }
            this.PostProcessResults();
        }

        #region add Fft--rbwFilter--Ifft to replace FFT (fastTolerantFilter+FFT, too complicated) since we have to scale margin in
        /********************************************/
        //***** Setup the FFT conductors settings ***/
        /********************************************/

        private void GetFFTRecord(int fftLengthInPoints)
        {
            // Forward FFT of m_IqAcqDataOrfs at the given power-of-two length. The results
            // conductor converts the raw output to volts, and the result is copied into
            // m_fftDataInVolts, a separate buffer that the later inverse transforms on the same
            // FFT conductor read from.
            m_fftConductor.FftLengthInPoints = fftLengthInPoints;
            m_fftConductor.RawData = m_IqAcqDataOrfs;
            ArraySegmentEx<float> tempFftDataInVolts = m_fftConductor.GoForward();
            m_resultsConductor.CalculateFftResults ( tempFftDataInVolts);
            // Move the results to FFT Data in volts
            int actualFftArrayLength = m_resultsConductor.FftDataInVolts.Length; ;
            m_resultsConductor.FftDataInVolts.CopyTo(m_fftDataInVolts, 0, 0, actualFftArrayLength, true);

        }

        /// <summary>
        /// Delay in seconds that GetInversFFTRecord skips in the inverse output. It is half the
        /// inverse RBW for the synchronously tuned filter, so 30 kHz gives about 16.7 microseconds,
        /// and zero for Gaussian and every other type. An RBW of 0 returns 0 before any division.
        /// </summary>
        private double CalcGroupDelay(Orfs.FilterType filterType,double rbw)
        {
            if (rbw == 0)
                return 0;
            double rbw3dB = 1.2806 / rbw;
            double groupDelayInSeconds = 0;
            switch(filterType)
            {
                case Orfs.FilterType.SyncTuned5:
                    groupDelayInSeconds = 0.5 *1/ rbw;
                    break;
                case Orfs.FilterType.Gaussian:
                    groupDelayInSeconds = 0;
                    break;
                default:
                    break;
            }
            return groupDelayInSeconds;
        }

        /// <summary>
        /// Returns interleaved complex coefficients for 2*filterSingleSide + 1 bins centred on the
        /// offset bin. They are built on first use for a given RBW, type and length, and served
        /// from m_filterCoef afterwards.
        /// </summary>
        private float[] getFilter(double rbw, Orfs.FilterType orfsFilterType,int validDataLength,out int filterSingleSide)
        {
            double rbw3dB = 1;
            switch (orfsFilterType)
            {
                case Orfs.FilterType.Gaussian:
                    // The span scales the RBW by sqrt(log2 1e6), about 4.46, so a 30 kHz RBW spans
                    // about 134 kHz.
                    rbw3dB = rbw * Math.Sqrt(Math.Log(1000000, 2.0));
                    break;
                case Orfs.FilterType.SyncTuned5:
                default:
                    //calc filter function
                    m_syncTunedFilterMop.NumberOfPoles = 5;
                    m_syncTunedFilterMop.Rbw = rbw;
                    m_syncTunedFilterMop.CalcFreq3dB();
                    // The span is 2 * Freq3dB * sqrt(10^0.6 - 1), about 3.45 times the filter's 3
                    // dB frequency.
                    rbw3dB = 2.0 * m_syncTunedFilterMop.Freq3dB * Math.Sqrt(Math.Pow(10.0, ((60.0 - 54.0) / 10.0)) - 1.0);
                    break;
            }
            // Bin spacing in hertz. validDataLength is the number of complex bins here, so 4 MHz
            // over 4096 bins is about 976.6 Hz.
            double dFFT = actualIFBW / validDataLength;
            //calc the original number of filter element;and this filter element can be used 
            //for other measurement in other frequency offset with the same rbw
            filterSingleSide = (int)(rbw3dB * 0.5 / dFFT);
            // filterSingleSide is half the span in bins, truncated. The Gaussian 30 kHz case gives
            // (int)(133900 * 0.5 / 976.6) = 68, so the array holds (2*68 + 1) * 2 = 274 floats.
            int rbwFilterCoefLength = (filterSingleSide * 2 + 1) * 2;
            float[] rbwFilter = null;
            // Length is part of the key, so a different IF bandwidth or FFT size builds new
            // coefficients. There is no break, so if several entries match, the last one wins.
            foreach (RbwFilterCoefType item in m_filterCoef)
            {
                if (item.Rbw == rbw && item.FilterType == orfsFilterType 
                    && item.Coeffs != null && item.Coeffs.Length==rbwFilterCoefLength)
                    rbwFilter = item.Coeffs;
            }
            if (rbwFilter == null)
            {
                float[] rbwFilterCoef = new float[rbwFilterCoefLength];
  #region create one filter
                switch (orfsFilterType)
                {
                    case Orfs.FilterType.Gaussian:
                        // Gaussian coefficients are real: only the even (real) positions are
                        // written, and the imaginary positions stay zero from array creation. The
                        // response exp(-4 ln2 f^2 / rbw^2) is exactly 0.5 at f = rbw/2.
                        int centerIndex = filterSingleSide * 2;
                        rbwFilterCoef[centerIndex] = 1;
                        double c = Math.Log(2.0) * 4.0 / rbw / rbw;
                        for (int j = 1; j <= filterSingleSide; j++)
                        {
                            double freq = j * dFFT;
                            double value = Math.Exp(-c * freq * freq);
                            float singleSidefilterFloat = (float)value;
                            rbwFilterCoef[centerIndex + (j * 2)] = singleSidefilterFloat;
                            rbwFilterCoef[centerIndex - (j * 2)] = singleSidefilterFloat;
                        }
                        break;
                    case Orfs.FilterType.SyncTuned5:
                    default:
                        int index = 0;
                        // Coefficient pair k (k = 0 .. 2*side) is evaluated at frequency (side -
                        // k) * dFFT, so the first pair belongs to the highest frequency.
                        // GetInversFFTRecord multiplies pair k with bin startIndex + k.
                        for (int j = -filterSingleSide; j <= filterSingleSide; j++)
                        {
                            double freq = -j * dFFT;
                            m_syncTunedFilterMop.Operate(freq);
                            double re = m_syncTunedFilterMop.Real;
                            double im = m_syncTunedFilterMop.Imag;
                            rbwFilterCoef[index++] = (float)re;
                            rbwFilterCoef[index++] = (float)im;
                        }
                        break;
                }
 #endregion
                
                // When full, the cache is cleared outright rather than evicting a single entry,
                // and then the new filter is stored.
                if (m_filterCoef.Count >= MAX_RBWFILTER_BUFFER)
                    m_filterCoef.Clear();
                m_filterCoef.Add(new RbwFilterCoefType(rbw, rbwFilterCoef, orfsFilterType));
                rbwFilter = rbwFilterCoef;
            }
            return rbwFilter;
        }

        /// <summary>
        /// Produces the magnitude-squared time envelope seen through the RBW filter at one signed
        /// offset. It filters the stored spectrum around the offset bin, sets every other bin to a
        /// small constant, inverse-transforms, and cuts out the usable middle of the result. The
        /// envelope is left in m_truncatedIFftRfEnvelopeTrace for CalcResults.
        /// </summary>
        private void GetInversFFTRecord(double offsetFrequency, double rbw, double actualSweepTime)
        {
            int validDataLength = m_fftDataInVolts.Length;
            // m_fftDataInVolts holds interleaved complex values, so half its length is the bin
            // count. The count is then forced even; 4095 becomes 4094.
            int singleSideValidDataLength = validDataLength / 2;

            if (((singleSideValidDataLength) % 2) != 0)
            {
                singleSideValidDataLength = singleSideValidDataLength - 1;
            }

            int filterSingleSide;
            float[] rbwFilter = getFilter(rbw, this.FilterType, singleSideValidDataLength, out filterSingleSide);

            //----filter the fft data: filtervoltage * fftdata in volts -----
            int validSingleSideIndex = (int)Math.Round((0.5 + offsetFrequency / actualIFBW) * singleSideValidDataLength);

            //----filtering teh fft data in volts intelligently. 
            int startIndex = validSingleSideIndex - filterSingleSide;
            // The filter is centred on bin round((0.5 + offset/IFBW) * bins), so bin 0 corresponds
            // to -IFBW/2. With 4 MHz and 4096 bins, +600 kHz lands on round(0.65 * 4096) = 2662,
            // and 0 Hz on 2048. If the filter would start before bin 0, its first pairs are
            // skipped, two floats per missing bin, so the remaining ones still line up.
            int skipedIndexInFilter = 0;
            if (startIndex < 0)
            {
                skipedIndexInFilter = (-startIndex) * 2;
                startIndex = 0;
            }

            // The end is clipped to the last bin, and coefficients past it are simply not used.
            int endIndex = validSingleSideIndex + filterSingleSide + 1;
            if (endIndex > (validDataLength / 2))
            {
                endIndex = validDataLength / 2;
            }
            // The filtered buffer length is the next power of two of the float count; it is
            // resized only when that value changes.
            int newLength = 1 << (Convert.ToInt32(Math.Ceiling(Math.Log(validDataLength, 2.0))));
            if(m_filteredData.Length != newLength)
                m_filteredData.Resize(newLength);
            float[] fftDataInVolts = m_fftDataInVolts.InnerArray();
            float[] filteredData = m_filteredData.InnerArray();
            // The raw inner arrays are indexed from each segment's lower bound. Bins are
            // interleaved, so the filter span starts 2*startIndex floats in.
            int fftIndex = m_fftDataInVolts.InnerLowerBound+startIndex+startIndex;
            int filteredIndex = m_filteredData.InnerLowerBound;
            for (int i = 0; i < startIndex; i++)
            {
                filteredData[filteredIndex++] = (float)(1E-9);
                filteredData[filteredIndex++] = (float)(1E-9);
            }
            for (int i = startIndex; i < endIndex; i++)
            {
                float filterRe = rbwFilter[skipedIndexInFilter++];
                float filterIm = rbwFilter[skipedIndexInFilter++];
                float re = fftDataInVolts[fftIndex++];
                float im = fftDataInVolts[fftIndex++];
                // Complex product of the filter coefficient and the bin.
                filteredData[filteredIndex++] = filterRe * re - filterIm * im;
                filteredData[filteredIndex++] = filterRe * im + filterIm * re;
            }
            for (int i = endIndex; i < validDataLength / 2; i++)
            {
                filteredData[filteredIndex++] = (float)(1E-9);
                filteredData[filteredIndex++] = (float)(1E-9);
            }
            //----filtering finished-----------------------------------------------

            //----and then inverse fft--------
            m_fftConductor.NumberOfValidPoints = validDataLength;
            // The inverse length is the complex count of the filtered buffer. Because the forward
            // transform used the same conductor, these settings are written again for every entry
            // and side.
            m_fftConductor.IFftLength = m_filteredData.Length/2;
            m_fftConductor.RawData = m_filteredData;
            ArraySegmentEx<float> InversFFT = m_fftConductor.GoInvers();
            // Get the results.. 
            int actualWindowable = (int)(InversFFT.Length - (InversFFT.Length * m_fftConductor.WindowZeroPadRatio)); // Get the actual zero pad ratio based on what we fft'ed.
            // IFFT is symmetric - so we get all results - even zero padding
            int windowLength = InversFFT.Length - actualWindowable;

            // Copy what we got back from the results
            // TUKEY_R is used here!
            int tukeyAlphaThing = (int)(windowLength * TUKEY_R / 2);
            // windowLength starts as the zero-pad share of the inverse output and then loses
            // TUKEY_R/2 of itself at each end. For example, 8192 floats with a zero-pad ratio of
            // 0.5 give actualWindowable 4096, windowLength 4096 and tukeyAlphaThing 512, leaving
            // 3072 floats.
            windowLength = windowLength - (tukeyAlphaThing * 2); // Subtract off this stuff on the front and end of the array since we should drop this out in the copy

            // make sure the length is divisible by 2 since this is I Q samples
            if (windowLength % 2 != 0)
                windowLength++;

            // Now, we need to find where we want to start this to acquire the data to re-position the window based on the state of the 
            // falloffs on either side of the data.. 
            int skipSamplesForGd = (int)(CalcGroupDelay(this.FilterType, rbw) / actualSweepTime * windowLength);

            int copyWindowOffset = tukeyAlphaThing + (actualWindowable / 2);
            copyWindowOffset += skipSamplesForGd;

            // make sure the length is divisible by 2 since this is I Q samples
            if (copyWindowOffset % 2 != 0)
                copyWindowOffset--;

            //this is the data we are actually going to use for our results
            InversFFT.CopyTo(m_windowRemovedRfEnvelope, copyWindowOffset, 0, windowLength, true);
            // Calculate the results from the Time Domain Data
            // We need to convert to volts^2 to use the results conductor
            m_resultsConductor.CalculateIqResults(m_windowRemovedRfEnvelope, m_windowRemovedRfEnvelope.Length / 2);
            // The results conductor turns the trimmed I/Q into magnitude squared, and the field
            // keeps a reference to that buffer for CalcResults.
            m_truncatedIFftRfEnvelopeTrace = m_resultsConductor.IqDataInMagSqr;
        }
        #endregion add Fft--rbwFilter--Ifft to replace FFT (fastTolerantFilter+FFT, too complicated) since we have to scale margin in
        #region pushsumavg...                                  // We test for modulation results
        //Updates our infovector with given data.
        private void CalcResults(Agilent.Common.MemoryManager.ArraySegmentEx<float> timeVec, OffsetInformation infoT, int negPosIndex, double measuredRbw, double actualSweepTime)
        {

            // AvgResults writes through infoT's ModPwr and TransPwr arrays. These are shared with
            // the m_offsetInfo entry even though infoT is a copy, so the values written here land
            // in the entry. The steps below then convert linear values to dBm in those same
            // arrays.
            AvgResults (timeVec,
                    infoT, negPosIndex, measuredRbw, actualSweepTime);

            double linearPower = 0;
            // Modulation power is converted from volts squared to dBm only when ModulationAverage
            // has the underlying value 0. Otherwise it stays as AvgResults computed it from the
            // log-converted trace.
            if (infoT.ModSel && infoT.Rbw == measuredRbw && ModulationAverage == 0)
            {
                linearPower = infoT.ModPwr[negPosIndex];
                infoT.ModPwr[negPosIndex] = 10.0 * Math.Log10(linearPower) + ActiveInput.GetVoltsSqToDbm();
            }
            if (infoT.TransSel && infoT.Rbw == measuredRbw)
            {
                // Only the carrier's transient power is converted here. At 0 Hz AvgResults stores
                // a linear window average, while other offsets come from DoTransMeas already in
                // dBm.
                if (infoT.FreqOffset == 0)
                {
                linearPower = infoT.TransPwr[negPosIndex]; 
                infoT.TransPwr[negPosIndex] = 10.0 * Math.Log10(linearPower) + ActiveInput.GetVoltsSqToDbm();
                }
            }
        }

        private void AvgResults(Agilent.Common.MemoryManager.ArraySegmentEx<float> timeVec, OffsetInformation infoT, int negPosIndex, double measuredRbw, double actualSweepTime)
        {
            // Envelope samples per second over the sweep time. A 1536-point trace over 614
            // microseconds gives about 2.5 MHz. The RBW checks below always pass for the calls in
            // RunCalculation, which pass the entry's own RBW.
            double sample_rate = ((double)timeVec.Length - 1.0) / actualSweepTime;
            if (infoT.ModSel && infoT.Rbw == measuredRbw)
            {
                // Burst reference measured from the start of the FFT record, less a fixed 9.615e-5
                // s. Multiplied by sample_rate, it becomes the trace index that SetModRange works
                // from.
                double t0 = m_GsmT0Bebop - sample_start_time - 9.615384615384617e-05;

                //we define two modulation average window 
                int modStart1, modStart2, modWidth;
                SetModRange(t0 * sample_rate, sample_rate, out modStart1, out modStart2, out modWidth);
                //It's better to do the modulation power measurement based on IQ signals!!!(via converting power dB back to voltage^2)
                if (ModulationAverage == Orfs.ModAverage.LogPowerAverage)
                {
                    // Log averaging works on a log-converted copy in m_tempAvgTrace, resized to
                    // the trace length. The envelope itself stays intact for the transient
                    // measurement that may follow.
                    m_tempAvgTrace.Resize( timeVec.Length);
                    m_resultsConductor.ConvertToLog10(timeVec, m_tempAvgTrace);

                    double measData = DoModMeas(m_tempAvgTrace, modStart1, modStart2, modWidth);
                    // With the fixed count and number, AverageValue returns measData, so each run
                    // overwrites the previous value.
                    infoT.ModPwr[negPosIndex] = AverageValue(m_averageCount, m_averageNumber, infoT.ModPwr[negPosIndex], measData);
                }
                else
                {
                    double measData = DoModMeas(timeVec, modStart1, modStart2, modWidth);
                    infoT.ModPwr[negPosIndex] = AverageValue(m_averageCount, m_averageNumber, infoT.ModPwr[negPosIndex], measData);
                }
            }


            if (infoT.TransSel && infoT.Rbw == measuredRbw)
            {
                // The carrier's transient power is averaged over the same two windows as
                // modulation rather than taken as a peak. This is why CalcResults converts it to
                // dBm afterwards.
                if (infoT.FreqOffset == 0.0)
                {
                    double t0 = m_GsmT0Bebop - sample_start_time - 9.615384615384617e-05;
                    int modStart1, modStart2, modWidth;
                    SetModRange(t0 * sample_rate, sample_rate, out modStart1, out modStart2, out modWidth);
                    double measData = DoModMeas(timeVec, modStart1, modStart2, modWidth);
                    infoT.TransPwr[negPosIndex] = AverageValue(m_averageCount, m_averageNumber, infoT.TransPwr[negPosIndex], measData);
                }
                else
                {
                    // Other offsets take the trace peak in dBm, and PeakHoldValue with the fixed
                    // count returns it directly.
                    double measData = DoTransMeas(timeVec);
                    infoT.TransPwr[negPosIndex] = PeakHoldValue(m_averageCount, m_averageNumber, infoT.TransPwr[negPosIndex], measData);
                }

            }
        }
        #endregion
        #region push measurement method
        /// <summary>
        /// Running mean over averageCount earlier results: a previous 2.0 over 3 runs and a current
        /// 6.0 give (2*3 + 6)/4 = 3. With averageNumber 1 or count 0, the values passed by every
        /// caller here, it returns currentVal.
        /// </summary>
        private double AverageValue(int averageCount, int averageNumber, double averageValue, double currentVal)
        {
            double resultValue;
            if (averageNumber > 1 && averageCount != 0)
            {
                resultValue = (averageValue * averageCount + currentVal) / (averageCount + 1);
            }
            else
            {
                resultValue = currentVal;
            }
            return resultValue;
        }

        /// <summary>
        /// Keeps the larger of the held and current values once averaging is active. Otherwise, as
        /// with the constants every caller passes, it returns currentVal.
        /// </summary>
        private double PeakHoldValue(int averageCount, int averageNumber, double peakHoldValue, double currentVal)
        {
            double resultValue = peakHoldValue;
            if (averageNumber > 1 && averageCount != 0)
            {
                if (resultValue < currentVal) resultValue = currentVal;
            }
            else
            {
                resultValue = currentVal;
            }
            return resultValue;
        }

        //method for find where to average modulation power
        private void SetModRange(double t0,
            double sampleRate, out int modStart1, out int modStart2, out int modWidth)
        {
            // Two 45-symbol windows flank the burst reference with a 14-symbol gap on each side:
            // the second starts 14 symbols after t0, and the first ends 14 symbols before it. At 5
            // MHz (18.46 samples per symbol) with t0 = 2000: modStart2 = 2258, modWidth = 831, and
            // modStart1 = 1741 - 831 = 910.
            double DsamplesPerSymbol = sampleRate / SYMBOL_RATE;
            modStart2 = (int)(t0 + 14.0 * DsamplesPerSymbol + 0.5);
            modWidth = (int)(45.0 * DsamplesPerSymbol + 0.5);
            modStart1 = (int)(t0 - 14.0 * DsamplesPerSymbol - 0.5) - modWidth;
        }

        //Do one modulation power measurement.
        private double DoModMeas(Agilent.Common.MemoryManager.ArraySegmentEx<float> inputTrace, int modStart1, int modStart2, int modWidth)
        {
            // Starts at INVALID_RESULT_VALUE, which is returned unchanged if GetPowerSum throws,
            // because the catch swallows the exception.
            double measData = INVALID_RESULT_VALUE;
            try
            {
                if (FastAverage)
                {
                    // FastAverage sums both windows and divides by their combined width; otherwise
                    // only the window after t0 counts. The division is done in double, so a zero
                    // width gives NaN or infinity rather than an exception.
                    measData = (GetPowerSum(inputTrace, modStart2, modWidth) + GetPowerSum(inputTrace, modStart1, modWidth)) / (modWidth + modWidth);
                }
                else
                {
                    measData = GetPowerSum(inputTrace, modStart2, modWidth) / modWidth;
                }
            }
            catch
            {
            }
            return measData;
        }
        // Does this by finding the max value in the time vec
        private double DoTransMeas(Agilent.Common.MemoryManager.ArraySegmentEx<float> inputTrace)
        {
            // The peak search starts at 0, so a trace with no positive sample returns
            // INVALID_RESULT_VALUE instead of taking a log.
            float maxVal = 0;
            for (int i = 0; i < inputTrace.Length; i++)
            {
                if (maxVal < inputTrace[i])
                    maxVal = inputTrace[i];
            }
            if (maxVal <= 0)
                return INVALID_RESULT_VALUE;
            else
                return 10.0 * Math.Log10(maxVal) + ActiveInput.GetVoltsSqToDbm();
        }

        /// <summary>
        /// 	Derives the power control level from the measured power.
        /// </summary>
        internal int GetPclFromPower(double power)
        {
            // Maps power in dBm to a power control level in 2 dB steps, each bound exclusive from
            // above. For GSM900, which is also the default for any unlisted band, 33 dBm gives 5
            // and 38 or more gives 2. DCS1800 wraps past 0 to 31, 30 and 29, so 32 dBm gives 31.
            // PCS1900 narrows its last steps to 32.5 and 33.5, so 32 dBm gives 31 and 33 gives 30.
            int pwlvl_MT = 0;

            switch (RadioBand)
            {
                case Agilent.SA.Types.ListSequencerRadioBand.GSM700:
                case Agilent.SA.Types.ListSequencerRadioBand.GSM800:
                case Agilent.SA.Types.ListSequencerRadioBand.GSM850:
                case Agilent.SA.Types.ListSequencerRadioBand.GSM900:
                case Agilent.SA.Types.ListSequencerRadioBand.PGSM900:
                case Agilent.SA.Types.ListSequencerRadioBand.EGSM900:
                case Agilent.SA.Types.ListSequencerRadioBand.R_GSM900:
                default:
                    // GSM900
                    if (power < 6) pwlvl_MT = 19;
                    else if (power < 8) pwlvl_MT = 18;
                    else if (power < 10) pwlvl_MT = 17;
                    else if (power < 12) pwlvl_MT = 16;
                    else if (power < 14) pwlvl_MT = 15;
                    else if (power < 16) pwlvl_MT = 14;
                    else if (power < 18) pwlvl_MT = 13;
                    else if (power < 20) pwlvl_MT = 12;
                    else if (power < 22) pwlvl_MT = 11;
                    else if (power < 24) pwlvl_MT = 10;
                    else if (power < 26) pwlvl_MT = 9;
                    else if (power < 28) pwlvl_MT = 8;
                    else if (power < 30) pwlvl_MT = 7;
                    else if (power < 32) pwlvl_MT = 6;
                    else if (power < 34) pwlvl_MT = 5;
                    else if (power < 36) pwlvl_MT = 4;
                    else if (power < 38) pwlvl_MT = 3;
                    else pwlvl_MT = 2;
                    break;
                case Agilent.SA.Types.ListSequencerRadioBand.DCS1800:
                    // DCS1800
                    if (power < 1) pwlvl_MT = 15;
                    else if (power < 3) pwlvl_MT = 14;
                    else if (power < 5) pwlvl_MT = 13;
                    else if (power < 7) pwlvl_MT = 12;
                    else if (power < 9) pwlvl_MT = 11;
                    else if (power < 11) pwlvl_MT = 10;
                    else if (power < 13) pwlvl_MT = 9;
                    else if (power < 15) pwlvl_MT = 8;
                    else if (power < 17) pwlvl_MT = 7;
                    else if (power < 19) pwlvl_MT = 6;
                    else if (power < 21) pwlvl_MT = 5;
                    else if (power < 23) pwlvl_MT = 4;
                    else if (power < 25) pwlvl_MT = 3;
                    else if (power < 27) pwlvl_MT = 2;
                    else if (power < 29) pwlvl_MT = 1;
                    else if (power < 31) pwlvl_MT = 0;
                    else if (power < 33) pwlvl_MT = 31;
                    else if (power < 35) pwlvl_MT = 30;
                    else pwlvl_MT = 29;
                    break;
                case Agilent.SA.Types.ListSequencerRadioBand.PCS1900:
                    // PCS1900
                    if (power < -1) pwlvl_MT = 16;
                    else if (power < 1) pwlvl_MT = 15;
                    else if (power < 3) pwlvl_MT = 14;
                    else if (power < 5) pwlvl_MT = 13;
                    else if (power < 7) pwlvl_MT = 12;
                    else if (power < 9) pwlvl_MT = 11;
                    else if (power < 11) pwlvl_MT = 10;
                    else if (power < 13) pwlvl_MT = 9;
                    else if (power < 15) pwlvl_MT = 8;
                    else if (power < 17) pwlvl_MT = 7;
                    else if (power < 19) pwlvl_MT = 6;
                    else if (power < 21) pwlvl_MT = 5;
                    else if (power < 23) pwlvl_MT = 4;
                    else if (power < 25) pwlvl_MT = 3;
                    else if (power < 27) pwlvl_MT = 2;
                    else if (power < 29) pwlvl_MT = 1;
                    else if (power < 31) pwlvl_MT = 0;
                    else if (power < 32.5) pwlvl_MT = 31;
                    else if (power < 33.5) pwlvl_MT = 30;
                    else pwlvl_MT = 29;
                    break;
            }
            return pwlvl_MT;
        }
        #endregion
        /// <summary>
        /// Looks up the relative and absolute limits for every slot at the current TXP, applies the
        /// user deltas, and stores the results. It must run after TXP is set and before
        /// PostProcessResults computes margins from AbsLimit and RelLimit.
        /// </summary>
        private void ConfigureTestLimits()
        {
            double[] tempLimitPair;
            double[] tempSpeclimitPair;

            // Configure all limits for both DeltaFromLimit Measurement and the main sweep
            // run off RBW and measurement type
            for (int i = 0; i < OrfsMeasEngine.MAX_OFFSETS; i++)
            {
                // GetTestLimit returns a new pair on each call ([0] relative, [1] absolute), so
                // adding deltas here leaves the tables untouched. Lookups run for every slot,
                // including disabled ones.
                tempLimitPair = GetTestLimit(LimitTableMeasType.Modulation, ModulationOffsetsFrequencyList[i]);
                tempSpeclimitPair = GetTestLimit(LimitTableMeasType.Transient, SwitchingOffsetsFrequencyList[i]);

                // Configure the limit deltas
                // for the mod meas
                if (ModulationApplyLevelOffsetList[i] != ApplyLimitDelta.Abs) // offset applies to REL limit
                    tempLimitPair[(int)LimitTableValueType.Relative] += ModulationOffsetsRelLimitDeltaList[i];

                // Abs adds only the absolute delta, Rel only the relative delta, and any other
                // setting adds both. For example, a table relative limit of -60 with a relative
                // delta of 3 and setting Rel gives -57.
                if (ModulationApplyLevelOffsetList[i] != ApplyLimitDelta.Rel)
                    tempLimitPair[(int)LimitTableValueType.Absolute] += ModulationOffsetsAbsLimitDeltaList[i];

                // for the switching meas
                if (SwitchingApplyLevelOffsetList[i] != ApplyLimitDelta.Abs) // offset applies to REL limit
                    tempSpeclimitPair[(int)LimitTableValueType.Relative] += SwitchingOffsetsRelLimitDeltaList[i];

                if (SwitchingApplyLevelOffsetList[i] != ApplyLimitDelta.Rel)
                    tempSpeclimitPair[(int)LimitTableValueType.Absolute] += SwitchingOffsetsAbsLimitDeltaList[i];

                // set the modulation limits
                if ((ModulationOffsetsFrequencyList[i] != 0) && (ModulationOffsetsStateList[i]))
                {
                    // Limits are stored only for enabled slots with a nonzero offset; all other
                    // slots get NaN.
                    this.m_modulationOffsetResults[i].RelLimit = tempLimitPair[0];
                    this.m_modulationOffsetResults[i].AbsLimit = tempLimitPair[1];
                }
                else
                {
                    this.m_modulationOffsetResults[i].AbsLimit = double.NaN;
                    this.m_modulationOffsetResults[i].RelLimit = double.NaN;
                }
                    
                // Set the switching limits
                if (SwitchingOffsetsFrequencyList[i] != 0 && SwitchingOffsetsStateList[i])
                {
                    this.m_switchingOffsetResults[i].RelLimit = tempSpeclimitPair[0];
                    this.m_switchingOffsetResults[i].AbsLimit = tempSpeclimitPair[1];
                }
                else
                {
                    this.m_switchingOffsetResults[i].AbsLimit = double.NaN;
                    this.m_switchingOffsetResults[i].RelLimit = double.NaN;
                }
            }
        }

        //return the total power of [start,start+length]
        private double GetPowerSum(Agilent.Common.MemoryManager.ArraySegmentEx<float> inputTrace, int start, int length)
        {
            // Sums trace values over [start, start + length) after clipping the range to the
            // trace. For example, start -90 with length 831 becomes start 0 with length 741, and a
            // range entirely past the end sums nothing. When clipping leaves start 0 and length
            // exactly 0, as with start -831 and length 831, the whole trace is summed instead.
            int i;
            double powerSum = 0;
            if (start < 0)
            {
                length += start;
                start = 0;
            }
            if (start + length > inputTrace.Length)
            {
                length = inputTrace.Length - start;
                if (length < 0)
                {
                    length = 0;
                }
            }
            if ((start >= 0) && (start + length <= inputTrace.Length))
            {
                if (start == 0 && length == 0)
                {
                    length = inputTrace.Length;
                }
                for (i = start; i < start + length; i++)
                {
                    float powerLin = inputTrace[i];
                    powerSum += powerLin;
                }
            }
            return powerSum;
        }
        #region Construct offset
        private void ConstructOffsetElements(out double[,] modOffsetElements, out double[,] transOffsetElements)
        {
            // Rows must ascend by offset. The 0.1, 0.2, 0.25 and 0.4 MHz rows are marked -1 to
            // interpolate toward the next row, and the rest hold. The last row holds, so
            // GetTestLimit never needs a row beyond it for offsets above 6 MHz. Ten rows match the
            // eleven columns (power plus ten offsets) of the modulation limit tables.
            modOffsetElements = new double[,]
		{
			{0.0   , 1.0},
			{0.1e6 ,-1.0},
			{0.2e6 ,-1.0},
			{0.25e6,-1.0},
			{0.4e6 ,-1.0},
			{0.6e6 , 1.0},
			{1.2e6 , 1.0},
			{1.8e6 , 1.0},
			{3.0e6 , 1.0},
			{6.0e6 , 1.0}
		};
		    // All five transient rows hold, matching the six columns (power plus five offsets) of
		    // the transient tables.
		    transOffsetElements = new double[,]
		{
			{0.0   , 1.0},
			{0.4e6 , 1.0},
			{0.6e6 , 1.0},
			{1.2e6 , 1.0},
			{1.8e6 , 1.0},
		};
        }
        #endregion
        #region construct limit table
        /// <summary>
        /// Builds the limit tables from fixed data. Index 0 of each local array stays empty. Filled
        /// slots are shared between many cells of specTable, so one array object can appear under
        /// several modes, standards and devices.
        /// </summary>
        private void ConstructLimitTable(out double[,,,,][,] specTable)
        {
            // Relative and absolute modulation data for the GMSK block. The _2, _3 and _4 arrays
            // fill only the relative slots that the EPSK and HSR blocks take from them, and those
            // blocks reuse this array's absolute slots.
            double[][,] modGMSK900NorECleaRbw184 = new double[22][,];
            double[][,] modGMSK900NorECleaRbw184_2 = new double[22][,];
            double[][,] modGMSK900NorECleaRbw184_3 = new double[22][,];
            double[][,] modGMSK900NorECleaRbw184_4 = new double[22][,];
            double[][,] transEGSM900NorECleaRbw185 = new double[7][,];
            double[][,] transEGSM900NorECleaRbw185_6 = new double[7][,];
            #region modGMSK900NorECleaRbw184
            // Power rows run from 43 down to 33 dBm, and columns 1 to 10 follow the modulation
            // offset grid. Column 6 is therefore the 600 kHz limit: -70 dB at 43 dBm, rising to
            // -60 dB at 33 dBm.
            modGMSK900NorECleaRbw184[1] = new double[,]
                {
                    { 43,        .5,     .5,   -30,   -33,   -60,        -70,   -73,   -75,   -75, -80},
                    		{ 41,        .5,     .5,   -30,   -33,   -60,        -68,   -71,   -73,   -73, -80},
                    		{ 39,        .5,     .5,   -30,   -33,   -60,        -66,   -69,   -71,   -71, -80},
                    		{ 37,        .5,     .5,   -30,   -33,   -60,        -64,   -67,   -69,   -69, -80},
                    		{ 35,        .5,     .5,   -30,   -33,   -60,        -62,   -65,   -67,   -67, -80},
                    		{ 33,        .5,     .5,   -30,   -33,   -60,        -60,   -63,   -65,   -65, -80}
                };

            // A first element of -1 marks a flat absolute limit, read from column 1 whatever the
            // power and offset.
            modGMSK900NorECleaRbw184[2] = new double[,]
                    {
                     { -1   ,-65      }
                    };
           
            modGMSK900NorECleaRbw184[3] = new double[,]
                    {
                     { 33  ,  .5,    .5, -30,  -33,  -60, -60,  -63,  -70,  -70,  -70}
                    };

            modGMSK900NorECleaRbw184[4] = new double[,]
                    {
                     { -1   ,-59   }
                    };

            modGMSK900NorECleaRbw184[5] = new double[,]
                    {
                    { -1   ,-64      }
                    };

            modGMSK900NorECleaRbw184[6] = new double[,]
                    {
                    { -1   ,-69      }
                    };

            modGMSK900NorECleaRbw184[7] = new double[,]
                    {
                    { 20  ,  .5,    .5, -30,   -33,  -60,  -60, -63,  -70,  -70, -80}
                    };

            modGMSK900NorECleaRbw184[8] = new double[,]
                    {
                    { -1  ,   -68    }
                    };

            modGMSK900NorECleaRbw184[9] = new double[,]
                    {
                    { 39,      .5,     .5,   -30,   -33,   -60,        -66,   -66,   -69,   -71, -77},
                    { 37,      .5,     .5,   -30,   -33,   -60,        -64,   -64,   -67,   -69, -75},
                    { 35,      .5,     .5,   -30,   -33,   -60,        -62,   -62,   -65,   -67, -73},
                    { 33,      .5,     .5,   -30,   -33,   -60,        -60,   -60,   -63,   -65, -71}
                    };

            // A single row at power 0 applies at any measured power. The power search always ends
            // on this one row with power set to its value, so no power interpolation happens.
            modGMSK900NorECleaRbw184[10] = new double[,]
                    {
                    	{ 0 ,       -36, -36, -36, -36, -36,    -51,    -51,     -46,   -46,   -46}
                    };

            modGMSK900NorECleaRbw184[11] = new double[,]
                    {
                     { -1      , -57    }
                    };

            modGMSK900NorECleaRbw184[12] = new double[,]
                    {
                    { 35,   .5,    .5, -30,   -33,  -60,  -62,  -65,  -76,  -76,  -76 },
                    { 33,   .5,    .5, -30,   -33,  -60,  -60,  -63,  -76,  -76,  -76 }
                    };

            // Slot 13 reuses slot 11, and slot 17 reuses slot 2; these are the same array objects,
            // not copies.
            modGMSK900NorECleaRbw184[13] =modGMSK900NorECleaRbw184[11];

            modGMSK900NorECleaRbw184[14] = new double[,]
                    {
                     { -1  , -62   }
                    };

            modGMSK900NorECleaRbw184[15] = new double[,]
                    {
                    { -1  , -67   }
                    };

            modGMSK900NorECleaRbw184[16] = new double[,]
                    {
                    { 23,   .5,   .5, -30,   -33,  -60,  -60,  -63,  -76,  -76,  -80}
                    };

            modGMSK900NorECleaRbw184[17] =modGMSK900NorECleaRbw184[2];

            modGMSK900NorECleaRbw184[18] = new double[,]
                    {
                    { 23,  .5,   .5, -30,   -33,  -60,  -60,  -63,  -76,  -76,  -76 }
                    };

            modGMSK900NorECleaRbw184[19] = new double[,]
                    {
                    { 36,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -71,  -71,  -79},
                    { 34,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -69,  -69,  -77},
                    { 32,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -67,  -67,  -75},
                    { 30,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -65,  -65,  -73},
                    { 28,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -63,  -63,  -71},
                    { 26,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -61,  -61,  -69},
                    { 24,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -59,  -59,  -67}
                    };

            modGMSK900NorECleaRbw184[20] = new double[,]
                    {
                    { 33, .5,   .5, -30,  -33,  -60, -60, -60,   -68,   -68,    -76},
                    { 32, .5,   .5, -30,  -33,  -60, -60, -60,   -67,   -67,    -75},
                    { 30, .5,   .5, -30,  -33,  -60, -60, -60,   -65,   -65,    -73},
                    { 28, .5,   .5, -30,  -33,  -60, -60, -60,   -63,   -63,    -71},
                    { 26, .5,   .5, -30,  -33,  -60, -60, -60,   -61,   -61,    -69},
                    { 24, .5,   .5, -30,  -33,  -60, -60, -60,   -59,   -59,    -67}
                    };

            modGMSK900NorECleaRbw184[21] = new double[,]
                    {
                    { 0 ,  -36, -36, -36, -36, -36, -56,  -56,  -51,  -51,  -51}
                    };
            #endregion
            #region modGMSK900NorECleaRbw184_2
            modGMSK900NorECleaRbw184_2[1] = new double[,]
                {
                    { 43,        .5,     .5,   -30,   -33,   -56,        -70,   -73,   -75,   -75, -80},
                    		{ 41,        .5,     .5,   -30,   -33,   -56,        -68,   -71,   -73,   -73, -80},
                    		{ 39,        .5,     .5,   -30,   -33,   -56,        -66,   -69,   -71,   -71, -80},
                    		{ 37,        .5,     .5,   -30,   -33,   -56,        -64,   -67,   -69,   -69, -80},
                    		{ 35,        .5,     .5,   -30,   -33,   -56,        -62,   -65,   -67,   -67, -80},
                    		{ 33,        .5,     .5,   -30,   -33,   -56,        -60,   -63,   -65,   -65, -80}
                };

            modGMSK900NorECleaRbw184_2[3] = new double[,]
                    {
                     { 33  ,  .5,    .5, -30,  -33,  -56, -60,  -63,  -70,  -70,  -70}
                    };

           
            modGMSK900NorECleaRbw184_2[7] = new double[,]
                    {
                    { 20  ,  .5,    .5, -30,   -33,  -56,  -60, -63,  -70,  -70, -80}
                    };

           

            modGMSK900NorECleaRbw184_2[9] = new double[,]
                    {
                    { 39,      .5,     .5,   -30,   -33,   -60,        -66,   -66,   -69,   -71, -77},
                    { 37,      .5,     .5,   -30,   -33,   -60,        -64,   -64,   -67,   -69, -75},
                    { 35,      .5,     .5,   -30,   -33,   -60,        -62,   -62,   -65,   -67, -73},
                    { 33,      .5,     .5,   -30,   -33,   -54,        -60,   -60,   -63,   -65, -71}
                    };

           

            modGMSK900NorECleaRbw184_2[12] = new double[,]
                    {
                    { 35,   .5,    .5, -30,   -33,  -56,  -62,  -65,  -76,  -76,  -76 },
                    { 33,   .5,    .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -76 }
                    };

            modGMSK900NorECleaRbw184_2[16] = new double[,]
                    {
                    { 23,   .5,   .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -80}
                    };

         
            modGMSK900NorECleaRbw184_2[18] = new double[,]
                    {
                    { 23,  .5,   .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -76 }
                    };

            modGMSK900NorECleaRbw184_2[19] = new double[,]
                    {
                    { 36,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -71,  -71,  -79},
                    { 34,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -69,  -69,  -77},
                    { 32,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -67,  -67,  -75},
                    { 30,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -65,  -65,  -73},
                    { 28,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -63,  -63,  -71},
                    { 26,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -61,  -61,  -69},
                    { 24,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -59,  -59,  -67}
                    };

            modGMSK900NorECleaRbw184_2[20] = new double[,]
                    {
                    { 36,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -71,  -71,  -79},
                    { 34,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -69,  -69,  -77},
                    { 32,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -67,  -67,  -75},
                    { 30,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -65,  -65,  -73},
                    { 28,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -63,  -63,  -71},
                    { 26,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -61,  -61,  -69},
                    { 24,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -59,  -59,  -67}
                    };

            #endregion
            #region modGMSK900NorECleaRbw184_3
            modGMSK900NorECleaRbw184_3[1] = new double[,]
                {
                    { 43,        .5,     .5,   -30,   -33,   -56,        -70,   -73,   -75,   -75, -80},
                    		{ 41,        .5,     .5,   -30,   -33,   -56,        -68,   -71,   -73,   -73, -80},
                    		{ 39,        .5,     .5,   -30,   -33,   -56,        -66,   -69,   -71,   -71, -80},
                    		{ 37,        .5,     .5,   -30,   -33,   -56,        -64,   -67,   -69,   -69, -80},
                    		{ 35,        .5,     .5,   -30,   -33,   -56,        -62,   -65,   -67,   -67, -80},
                    		{ 33,        .5,     .5,   -30,   -33,   -56,        -60,   -63,   -65,   -65, -80}
                };
          
            modGMSK900NorECleaRbw184_3[3] = new double[,]
                    {
                     { 33  ,  .5,    .5, -30,  -33,  -56, -60,  -63,  -70,  -70,  -70}
                    };

      
            modGMSK900NorECleaRbw184_3[7] = new double[,]
                    {
                    { 20  ,  .5,    .5, -30,   -33,  -56,  -60, -63,  -70,  -70, -80}
                    };

        

            modGMSK900NorECleaRbw184_3[9] = new double[,]
                    {
                    { 39,      .5,     .5,   -30,   -33,   -60,        -66,   -66,   -69,   -71, -77},
                    { 37,      .5,     .5,   -30,   -33,   -60,        -64,   -64,   -67,   -69, -75},
                    { 35,      .5,     .5,   -30,   -33,   -60,        -62,   -62,   -65,   -67, -73},
                    { 33,      .5,     .5,   -30,   -33,   -54,        -60,   -60,   -63,   -65, -71}
                    };

        

            modGMSK900NorECleaRbw184_3[12] = new double[,]
                    {
                    { 35,   .5,    .5, -30,   -33,  -56,  -62,  -65,  -76,  -76,  -76 },
                    { 33,   .5,    .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -76 }
                    };

            modGMSK900NorECleaRbw184_3[16] = new double[,]
                    {
                    { 23,   .5,   .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -80}
                    };

            modGMSK900NorECleaRbw184_3[18] = new double[,]
                    {
                    { 23,  .5,   .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -76 }
                    };

            modGMSK900NorECleaRbw184_3[19] = new double[,]
                    {
                    { 36,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -71,  -71,  -79},
                    { 34,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -69,  -69,  -77},
                    { 32,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -67,  -67,  -75},
                    { 30,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -65,  -65,  -73},
                    { 28,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -63,  -63,  -71},
                    { 26,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -61,  -61,  -69},
                    { 24,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -59,  -59,  -67}
                    };

            modGMSK900NorECleaRbw184_3[20] = new double[,]
                    {
                    { 36,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -71,  -71,  -79},
                    { 34,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -69,  -69,  -77},
                    { 32,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -67,  -67,  -75},
                    { 30,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -65,  -65,  -73},
                    { 28,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -63,  -63,  -71},
                    { 26,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -61,  -61,  -69},
                    { 24,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -59,  -59,  -67}
                    };

            #endregion
            #region modGMSK900NorECleaRbw184_4
            modGMSK900NorECleaRbw184_4[1] = new double[,]
                {
                    { 43,        .5,     .5,   -30,   -33,   -56,        -70,   -73,   -75,   -75, -80},
                    		{ 41,        .5,     .5,   -30,   -33,   -56,        -68,   -71,   -73,   -73, -80},
                    		{ 39,        .5,     .5,   -30,   -33,   -56,        -66,   -69,   -71,   -71, -80},
                    		{ 37,        .5,     .5,   -30,   -33,   -56,        -64,   -67,   -69,   -69, -80},
                    		{ 35,        .5,     .5,   -30,   -33,   -56,        -62,   -65,   -67,   -67, -80},
                    		{ 33,        .5,     .5,   -30,   -33,   -56,        -60,   -63,   -65,   -65, -80}
                };
          
                modGMSK900NorECleaRbw184_4[3] = new double[,]
                    {
                     { 33  ,  .5,    .5, -30,  -33,  -56, -60,  -63,  -70,  -70,  -70}
                    };

         
            modGMSK900NorECleaRbw184_4[7] = new double[,]
                    {
                    { 20  ,  .5,    .5, -30,   -33,  -56,  -60, -63,  -70,  -70, -80}
                    };

            modGMSK900NorECleaRbw184_4[9] = new double[,]
                    {
                    { 39,      .5,     .5,   -30,   -33,   -60,        -66,   -66,   -69,   -71, -77},
                    { 37,      .5,     .5,   -30,   -33,   -60,        -64,   -64,   -67,   -69, -75},
                    { 35,      .5,     .5,   -30,   -33,   -60,        -62,   -62,   -65,   -67, -73},
                    { 33,      .5,     .5,   -30,   -33,   -54,        -60,   -60,   -63,   -65, -71}
                    };

            modGMSK900NorECleaRbw184_4[12] = new double[,]
                    {
                    { 35,   .5,    .5, -30,   -33,  -56,  -62,  -65,  -76,  -76,  -76 },
                    { 33,   .5,    .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -76 }
                    };

            modGMSK900NorECleaRbw184_4[16] = new double[,]
                    {
                    { 23,   .5,   .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -80}
                    };

            modGMSK900NorECleaRbw184_4[18] = new double[,]
                    {
                    { 23,  .5,   .5, -30,   -33,  -56,  -60,  -63,  -76,  -76,  -76 }
                    };

            modGMSK900NorECleaRbw184_4[19] = new double[,]
                    {
                    { 36,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -71,  -71,  -79},
                    { 34,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -69,  -69,  -77},
                    { 32,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -67,  -67,  -75},
                    { 30,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -65,  -65,  -73},
                    { 28,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -63,  -63,  -71},
                    { 26,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -61,  -61,  -69},
                    { 24,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -59,  -59,  -67}
                    };

            modGMSK900NorECleaRbw184_4[20] = new double[,]
                    {
                    { 36,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -71,  -71,  -79},
                    { 34,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -69,  -69,  -77},
                    { 32,  .5,  .5, -30,  -33,  -60,  -60,  -60,  -67,  -67,  -75},
                    { 30,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -65,  -65,  -73},
                    { 28,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -63,  -63,  -71},
                    { 26,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -61,  -61,  -69},
                    { 24,  .5,  .5, -30,  -33,  -54,  -60,  -60,  -59,  -59,  -67}
                    };

            #endregion
            #region transEGSM900NorECleaRbw185
            // Relative transient data here are single rows at power 0, so the same limits hold at
            // any power. The absolute data in slots 3, 5 and 6 depend on power, and slot 2 is a
            // flat -1 row.
            transEGSM900NorECleaRbw185[1] = new double[,]
                {
                { 0,                -57,  -57,  -67,  -74,  -74}
                };

            transEGSM900NorECleaRbw185[2] = new double[,]
                {
                    { -1      ,  -36     }
                };

            transEGSM900NorECleaRbw185[3] = new double[,]
                {
                    { 39,           -13,    -13,    -21,    -21,    -24},
                    { 37,           -15,    -15,    -21,    -21,    -24},
                    { 35,           -17,    -17,    -21,    -21,    -24},
                    { 33,           -19,    -19,    -21,    -21,    -24},
                    { 31,           -21,    -21,    -23,    -23,    -26},
                    { 29,           -23,    -23,    -25,    -25,    -28},
                    { 27,           -23,    -23,    -26,    -27,    -30},
                    { 25,           -23,    -23,    -26,    -29,    -32},
                    { 23,           -23,    -23,    -26,    -31,    -34},
                    { 21,           -23,    -23,    -26,    -32,    -36}
                };

            transEGSM900NorECleaRbw185[4] = new double[,]
                {
                    { 0,            -50,    -50,    -58,    -66,    -66 }
                };
           

            transEGSM900NorECleaRbw185[5] = new double[,]
                {
                    { 36,           -16,    -16,    -21,    -21,    -24},
                    { 34,           -18,    -18,    -21,    -21,    -24},
                    { 32,           -20,    -20,    -22,    -22,    -25},
                    { 30,           -22,    -22,    -24,    -24,    -27},
                    { 28,           -23,    -23,    -25,    -26,    -29},
                    { 26,           -23,    -23,    -26,    -28,    -31},
                    { 24,           -23,    -23,    -26,    -30,    -33},
                    { 22,           -23,    -23,    -26,    -31,    -35},
                    { 20,           -23,    -23,    -26,    -32,    -36}
                };

            transEGSM900NorECleaRbw185[6] = new double[,]
                {
                    { 33,           -19,    -19,    -22,    -22,    -25},
                    { 32,           -20,    -20,    -22,    -22,    -25},
                    { 30,           -22,    -22,    -24,    -24,    -27},
                    { 28,           -23,    -23,    -25,    -26,    -29},
                    { 26,           -23,    -23,    -26,    -28,    -31},
                    { 24,           -23,    -23,    -26,    -30,    -33},
                    { 22,           -23,    -23,    -26,    -31,    -35},
                    { 20,           -23,    -23,    -26,    -32,    -36}
                    };
            #endregion
            #region transEGSM900NorECleaRbw185_6
            // Replaces slot 1 in the GSM900 transient cells of the EPSK and both HSR blocks. The
            // DCS1800 and PCS1900 transient cells of those blocks reuse the GMSK data.
            transEGSM900NorECleaRbw185_6[1] = new double[,]
                {
                { 0,                -52,  -52,  -62,  -74,  -74}
                };
            #endregion

            // Indexed by [meas mode, standard, meas type, device type, value type]
            specTable = new double[,,,,][,]
            {
                // GMSK
                {
                    // GSM900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184[1], modGMSK900NorECleaRbw184[2] },
                            { modGMSK900NorECleaRbw184[3], modGMSK900NorECleaRbw184[4] },
                            { modGMSK900NorECleaRbw184[3], modGMSK900NorECleaRbw184[5] },
                            { modGMSK900NorECleaRbw184[3], modGMSK900NorECleaRbw184[6] },
                            { modGMSK900NorECleaRbw184[7], modGMSK900NorECleaRbw184[8] },
                            { modGMSK900NorECleaRbw184[9], modGMSK900NorECleaRbw184[10] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[1], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[3] }
                        }
                    },
                    // DCS1800
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184[16], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184[19], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[5] }
                        }
                    },
                    // PCS1900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184[18], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184[20], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[6] }
                        }
                    }
                },
                // EPSK
                {
                    // GSM900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_2[1], modGMSK900NorECleaRbw184[2] },
                            { modGMSK900NorECleaRbw184_2[3], modGMSK900NorECleaRbw184[4] },
                            { modGMSK900NorECleaRbw184_2[3], modGMSK900NorECleaRbw184[5] },
                            { modGMSK900NorECleaRbw184_2[3], modGMSK900NorECleaRbw184[6] },
                            { modGMSK900NorECleaRbw184_2[7], modGMSK900NorECleaRbw184[8] },
                            { modGMSK900NorECleaRbw184_2[9], modGMSK900NorECleaRbw184[10] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[3] }
                        }
                    },
                    // DCS1800
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_2[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184_2[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184_2[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184_2[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184_2[16], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184_2[19], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[5] }
                        }
                    },
                    // PCS1900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_2[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184_2[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184_2[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184_2[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184_2[18], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184_2[20], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[5] }
                        }
                    }
                },
                // HSR, RC5 pulse shape filter
                {
                    // GSM900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_3[1], modGMSK900NorECleaRbw184[2] },
                            { modGMSK900NorECleaRbw184_3[3], modGMSK900NorECleaRbw184[4] },
                            { modGMSK900NorECleaRbw184_3[3], modGMSK900NorECleaRbw184[5] },
                            { modGMSK900NorECleaRbw184_3[3], modGMSK900NorECleaRbw184[6] },
                            { modGMSK900NorECleaRbw184_3[7], modGMSK900NorECleaRbw184[8] },
                            { modGMSK900NorECleaRbw184_3[9], modGMSK900NorECleaRbw184[10] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[3] }
                        }
                    },
                    // DCS1800
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_3[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184_3[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184_3[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184_3[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184_3[16], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184_3[19], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[5] }
                        }
                    },
                    // PCS1900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_3[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184_3[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184_3[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184_3[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184_3[18], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184_3[20], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[5] }
                        }
                    }
                },
                // HSR, other pulse shape filter
                {
                    // GSM900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_4[1], modGMSK900NorECleaRbw184[2] },
                            { modGMSK900NorECleaRbw184_4[3], modGMSK900NorECleaRbw184[4] },
                            { modGMSK900NorECleaRbw184_4[3], modGMSK900NorECleaRbw184[5] },
                            { modGMSK900NorECleaRbw184_4[3], modGMSK900NorECleaRbw184[6] },
                            { modGMSK900NorECleaRbw184_4[7], modGMSK900NorECleaRbw184[8] },
                            { modGMSK900NorECleaRbw184_4[9], modGMSK900NorECleaRbw184[10] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185_6[1], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[3] }
                        }
                    },
                    // DCS1800
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_4[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184_4[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184_4[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184_4[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184_4[16], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184_4[19], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[5] }
                        }
                    },
                    // PCS1900
                    {
                        //Mod
                        {
                            { modGMSK900NorECleaRbw184_4[1], modGMSK900NorECleaRbw184[11] },
                            { modGMSK900NorECleaRbw184_4[12], modGMSK900NorECleaRbw184[13] },
                            { modGMSK900NorECleaRbw184_4[12], modGMSK900NorECleaRbw184[14] },
                            { modGMSK900NorECleaRbw184_4[12], modGMSK900NorECleaRbw184[15] },
                            { modGMSK900NorECleaRbw184_4[18], modGMSK900NorECleaRbw184[17] },
                            { modGMSK900NorECleaRbw184_4[20], modGMSK900NorECleaRbw184[21] }
                        },
                        //Trans
                        {
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { transEGSM900NorECleaRbw185[4], transEGSM900NorECleaRbw185[2] },
                            { null, transEGSM900NorECleaRbw185[5] }
                        }
                    }
                }
            };
        }
        #endregion
        /// <summary>
        /// Returns the relative and absolute limits for one offset at one carrier power. It picks a
        /// cell of m_SpecTable, finds the offset row in the matching grid and the power row in each
        /// table, and interpolates linearly wherever the grid or the power calls for it. The
        /// relative limit is INVALID_RESULT_VALUE when the cell has no relative table.
        /// </summary>
        private double[] GetTestLimit(Agilent.SA.Types.ListSequencerRadioStandard standard, Agilent.SA.Types.ListSequencerRadioBand band, Agilent.SA.Types.RadioDevice device,
            Agilent.SA.Types.GsmBtsType btsType, LimitTableMeasType measType, int numOfCarries, double power, double offset)
        {
            int limitTableStandard;
            LimitTableDeviceType limitTableDevice = LimitTableDeviceType.Mobile;
            double[,] limitSegment;
            double[,] specLimitSegment;

            double[] outputLimit = new double[2];
            double[,] excelArray = null;

            // Offsets are looked up by magnitude, so both sides of an offset share one limit pair.
            offset = Math.Abs(offset);

            // Get the standard
            switch (band)
            {
                case Agilent.SA.Types.ListSequencerRadioBand.DCS1800:
                    limitTableStandard = (int)LimitTableStandard.DCS1800;
                    break;
                case Agilent.SA.Types.ListSequencerRadioBand.PCS1900:
                    limitTableStandard = (int)LimitTableStandard.PCS1900;
                    break;
                default:
                    // GSM900 standard fall through
                    limitTableStandard = (int)LimitTableStandard.GSM900;
                    break;
            }

            // Get the device type
            if (device == Agilent.SA.Types.RadioDevice.BaseStation)  // IF not mobile then must be BTS
            {
              // BTS types without a matching case leave the Mobile default in place. A device that
              // is neither BaseStation nor UserEquipment also stays Mobile.
              if (btsType == Agilent.SA.Types.GsmBtsType.NormalBts)
                limitTableDevice = LimitTableDeviceType.BtsNormal;
              if (btsType == Agilent.SA.Types.GsmBtsType.MicroBts1)
                limitTableDevice = LimitTableDeviceType.BtsMicro1;
              if (btsType == Agilent.SA.Types.GsmBtsType.MicroBts2)
                limitTableDevice = LimitTableDeviceType.BtsMicro2;
              if (btsType == Agilent.SA.Types.GsmBtsType.MicroBts3)
                  limitTableDevice = LimitTableDeviceType.BtsMicro3;
              if (btsType == Agilent.SA.Types.GsmBtsType.MicroBts4)
                  limitTableDevice = LimitTableDeviceType.BtsPico;  
            }
            if (device == Agilent.SA.Types.RadioDevice.UserEquipment)
            {
                limitTableDevice = LimitTableDeviceType.Mobile; 
            }

            // Mode block selection goes in priority order. The GSM standard uses GMSK. Otherwise
            // an HSR burst uses block 2 for RC5 pulse shaping and block 3 for anything else.
            // Otherwise a Normal burst with manual GMSK, or m_inputIsGmsk, uses GMSK. Only after
            // all these does the standard's own block, EPSK for EGPRS, apply.
            if (standard == Agilent.SA.Types.ListSequencerRadioStandard.GSM)
            {
                limitSegment = m_SpecTable[GetMeasModeIndex(standard), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Relative];
                specLimitSegment = m_SpecTable[GetMeasModeIndex(standard), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Absolute];
            }
            else if (m_burstType == Agilent.SA.Types.GsmBurstType.Hsr)
            {
                if (m_hsrPulseShapeFilter == Agilent.SA.Types.GsmHsrPulseShapeFilter.Rc5)
                {
                    limitSegment = m_SpecTable[2, limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Relative];
                    specLimitSegment = m_SpecTable[2, limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Absolute];
                }
                else
                {
                    limitSegment = m_SpecTable[3, limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Relative];
                    specLimitSegment = m_SpecTable[3, limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Absolute];
                }
            }
            else if (m_burstType == Agilent.SA.Types.GsmBurstType.Normal && m_modSchemeAuto == false && m_modScheme == Agilent.SA.Types.GsmModSchemeType.Gmsk)
            {
                limitSegment = m_SpecTable[(int)GetMeasModeIndex(Agilent.SA.Types.ListSequencerRadioStandard.GSM), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Relative];
                specLimitSegment = m_SpecTable[(int)GetMeasModeIndex(Agilent.SA.Types.ListSequencerRadioStandard.GSM), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Absolute];
            }
            else if (m_inputIsGmsk)
            {
                limitSegment = m_SpecTable[(int)GetMeasModeIndex(Agilent.SA.Types.ListSequencerRadioStandard.GSM), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Relative];
                specLimitSegment = m_SpecTable[(int)GetMeasModeIndex(Agilent.SA.Types.ListSequencerRadioStandard.GSM), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Absolute];
            }
            else
            {
                limitSegment = m_SpecTable[GetMeasModeIndex(standard), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Relative];
                specLimitSegment = m_SpecTable[GetMeasModeIndex(standard), limitTableStandard, (int)measType, (int)limitTableDevice, (int)LimitTableValueType.Absolute];
            }

            // Get the offset row in the table
            switch (measType)
            {
                case LimitTableMeasType.Modulation:
                    excelArray = (double[,])m_ModOffsetElements.Clone();
                    break;
                case LimitTableMeasType.Transient:
                    excelArray = (double[,])m_TransOffsetElements.Clone();
                    break;
            }

            int offsetRow = 0;
            // Finds the last grid row whose offset is at or below the target: the loop stops at
            // the first larger row and steps back one. For 500 kHz on the modulation grid it stops
            // at 600 kHz (row 5) and uses row 4 (400 kHz). Offsets of 6 MHz or more end on row 9.
            for (offsetRow = 0; offsetRow < excelArray.GetLength(0); offsetRow++)
            {
                if (offset >= excelArray[offsetRow, 0])
                {
                    continue;
                }
                break;
            }
            offsetRow--;
            // Look up the limit
            // limits are ordered by decreasing power
            int numPowerLevels;
            int powerColumn;
            double holdOutPositionValue;

            if (limitSegment == null)
            {
                outputLimit[(int)LimitTableValueType.Relative] = INVALID_RESULT_VALUE;
            }
            else
            {
                numPowerLevels = limitSegment.GetLength(0);

                // Finds the power row the same way. Rows descend, so the search stops at the first
                // row below the measured power and steps back to the last row at or above it. At
                // 38 dBm in the 43 to 33 dBm table it stops at 37 (row 3) and uses row 2 (39 dBm).
                for (powerColumn = 0; powerColumn < numPowerLevels; powerColumn++)
                {
                    if (power > limitSegment[powerColumn, (int)LimitTableStandard.GSM900])
                    {
                        break;
                    }
                }
                powerColumn--;

                if (powerColumn < 0)                    // If the power is too high...
                {
                    power = limitSegment[0, (int)LimitTableStandard.GSM900];      // ...simply treat it as if it was the highest power in the spec table
                    powerColumn = 0;
                }

                // Below the lowest row, power is pinned to that row's value, so the power-equality
                // tests below skip interpolation. The pinned or clamped power carries into the
                // absolute lookup further down.
                if (powerColumn == (numPowerLevels - 1))
                {
                    power = limitSegment[numPowerLevels - 1, (int)LimitTableStandard.GSM900];
                }

                // Column offsetRow + 1 holds this offset's limit, since column 0 is the power.
                // Power interpolation is skipped at or below 400 kHz.
                if (offset == excelArray[offsetRow, 0])
                {
                    if ((power == limitSegment[powerColumn, (int)LimitTableStandard.GSM900]) || (offset <= 400e3))
                    {
                        outputLimit[0] = limitSegment[powerColumn, offsetRow + 1]; // don't bother interpolating, either power must be at beginning or end of array or offset <= 400kHz
                    }
                    else
                    {
                        // Linear interpolation between this power row and the next lower one. At
                        // 38 dBm and 600 kHz, rows 39 and 37 give -66 and -64. The slope is (-64 +
                        // 66)/(37 - 39) = -1, so the limit is -66 - 1*(38 - 39) = -65.
                        double powerValue_1 = limitSegment[powerColumn, 0];      // actual value for first power
                        double powerValue_2 = limitSegment[powerColumn + 1, 0];  // actual value for second power
                        double measValue_1 = limitSegment[powerColumn, offsetRow + 1];  // measured value for first power
                        double measValue_2 = limitSegment[powerColumn + 1, offsetRow + 1];  // measured value for second power
                        double slope = (measValue_2 - measValue_1) / (powerValue_2 - powerValue_1);
                        outputLimit[(int)LimitTableValueType.Relative] = measValue_1 + (slope * (power - powerValue_1));
                    }
                }
                else
                {
                    // Between grid rows, a +1 row holds its own limit and a -1 row interpolates
                    // toward the next offset column. At 300 kHz on the 43 dBm row, the limit lies
                    // between -33 at 250 kHz and -60 at 400 kHz: -33 + (-27/150000)*50000 = -42.
                    if (excelArray[offsetRow, 1] > 0)
                    {
                        holdOutPositionValue = limitSegment[powerColumn, offsetRow + 1];
                    }
                    else
                    {
                        double offsetValue_1 = excelArray[offsetRow, 0];
                        double offsetValue_2 = excelArray[offsetRow + 1, 0];
                        double measValue_1 = limitSegment[powerColumn, offsetRow + 1];
                        double measValue_2 = limitSegment[powerColumn, offsetRow + 2];
                        double slope = (measValue_2 - measValue_1) / (offsetValue_2 - offsetValue_1);
                        holdOutPositionValue = measValue_1 + (slope * (offset - offsetValue_1));
                    }
                    if ((power == limitSegment[powerColumn, (int)LimitTableStandard.GSM900]) || (offset <= 400e3))
                    {
                        outputLimit[(int)LimitTableValueType.Relative] = holdOutPositionValue;
                    }
                    else
                    {
                        // Above 400 kHz and between power rows, the offset-resolved value of the
                        // next lower power row is computed the same way. The two values are then
                        // interpolated across power.
                        double holdOutNegativeValue;
                        if (excelArray[offsetRow, 1] > 0)
                        {
                            holdOutNegativeValue = limitSegment[powerColumn + 1, offsetRow + 1];
                        }

                        else
                        {
                            double offsetValue_1 = excelArray[offsetRow, 0];
                            double offsetValue_2 = excelArray[offsetRow + 1, 0];
                            double negMeasValue_1 = limitSegment[powerColumn + 1, offsetRow + 1];
                            double negMeasValue_2 = limitSegment[powerColumn + 1, offsetRow + 2];
                            double negSlope = (negMeasValue_2 - negMeasValue_1) / (offsetValue_2 - offsetValue_1);
                            holdOutNegativeValue = negMeasValue_1 + (negSlope * (offset - offsetValue_1));
                        }
                        double powerValue_1 = limitSegment[powerColumn, 0];      // actual value for first power
                        double powerValue_2 = limitSegment[powerColumn + 1, 0];  // actual value for second power
                        double measValue_1 = holdOutPositionValue;  // measured value for first power
                        double measValue_2 = holdOutNegativeValue;  // measured value for second power
                        double slope = (measValue_2 - measValue_1) / (powerValue_2 - powerValue_1);
                        outputLimit[(int)LimitTableValueType.Relative] = measValue_1 + (slope * (power - powerValue_1));
                    }		// end find the limit
                }			// end if offsets don't exactly line up
            }	// end else of if(limitSegment == NULL)


            // The absolute spec is just a single number
            if (specLimitSegment[0, 0] < 0)
            {
                // A negative first element marks a flat limit in column 1. More than one carrier
                // raises it by 10*log10(count); two carriers add about 3.01 dB.
                if (numOfCarries > 1)
                    outputLimit[(int)LimitTableValueType.Absolute] = specLimitSegment[0, 1] + (10.0 * Math.Log10(numOfCarries));
                else
                    outputLimit[(int)LimitTableValueType.Absolute] = specLimitSegment[0, 1];
            }
            else
            {

                // Otherwise the absolute table is searched like the relative one, except that
                // power interpolation is not skipped at or below 400 kHz. The power used is the
                // value the relative lookup may already have clamped to its own table.
                numPowerLevels = specLimitSegment.GetLength(0);

                for (powerColumn = 0; powerColumn < numPowerLevels; powerColumn++)
                {
                    if (power > specLimitSegment[powerColumn, (int)LimitTableStandard.GSM900])
                    {
                        break;
                    }
                }
                powerColumn--;

                if (powerColumn < 0)                    // If the power is too high...
                {
                    power = specLimitSegment[0, (int)LimitTableStandard.GSM900];      // ...simply treat it as if it was the highest power in the spec table
                    powerColumn = 0;
                }

                if (powerColumn == (numPowerLevels - 1))
                {
                    power = specLimitSegment[numPowerLevels - 1, (int)LimitTableStandard.GSM900];
                }

                if (offset == excelArray[offsetRow, 0])
                {
                    if (power == specLimitSegment[powerColumn, (int)LimitTableStandard.GSM900])
                    {
                        if (numOfCarries > 1)
                            outputLimit[(int)LimitTableValueType.Absolute] = specLimitSegment[powerColumn, offsetRow + 1] + (10.0 * Math.Log10(numOfCarries));
                        else
                            outputLimit[(int)LimitTableValueType.Absolute] = specLimitSegment[powerColumn, offsetRow + 1];
                    }
                    else
                    {
                        double powerValue_1 = specLimitSegment[powerColumn, 0];      // actual value for first power
                        double powerValue_2 = specLimitSegment[powerColumn + 1, 0];  // actual value for second power
                        double measValue_1 = specLimitSegment[powerColumn, offsetRow + 1];  // measured value for first power
                        double measValue_2 = specLimitSegment[powerColumn + 1, offsetRow + 1];  // measured value for second power
                        double slope = (measValue_2 - measValue_1) / (powerValue_2 - powerValue_1);
                        if (numOfCarries > 1)
                            outputLimit[(int)LimitTableValueType.Absolute] = measValue_1 + (slope * (power - powerValue_1)) + (10.0 * Math.Log10(numOfCarries));
                        else
                            outputLimit[(int)LimitTableValueType.Absolute] = measValue_1 + (slope * (power - powerValue_1));
                    }
                }
                else
                {
                    if (excelArray[offsetRow, 1] > 0)
                    {
                        holdOutPositionValue = specLimitSegment[powerColumn, offsetRow + 1];
                    }
                    else
                    {
                        double offsetValue_1 = excelArray[offsetRow, 0];
                        double offsetValue_2 = excelArray[offsetRow + 1, 0];
                        double measValue_1 = specLimitSegment[powerColumn, offsetRow + 1];
                        double measValue_2 = specLimitSegment[powerColumn, offsetRow + 2];
                        double slope = (measValue_2 - measValue_1) / (offsetValue_2 - offsetValue_1);
                        holdOutPositionValue = measValue_1 + (slope * (offset - offsetValue_1));

                    }
                    if (power == specLimitSegment[powerColumn, (int)LimitTableStandard.GSM900])
                    {
                        if (numOfCarries > 1)
                            outputLimit[(int)LimitTableValueType.Absolute] = holdOutPositionValue + (10.0 * Math.Log10(numOfCarries));
                        else
                            outputLimit[(int)LimitTableValueType.Absolute] = holdOutPositionValue;
                    }
                    else
                    {
                        double holdOutNegativeValue;
                        if (excelArray[offsetRow, 1] > 0)
                        {
                            holdOutNegativeValue = specLimitSegment[powerColumn + 1, offsetRow + 1];
                        }

                        else
                        {
                            double offsetValue_1 = excelArray[offsetRow, 0];
                            double offsetValue_2 = excelArray[offsetRow + 1, 0];
                            double negMeasValue_1 = specLimitSegment[powerColumn + 1, offsetRow + 1];
                            double negMeasValue_2 = specLimitSegment[powerColumn + 1, offsetRow + 2];
                            double negSlope = (negMeasValue_2 - negMeasValue_1) / (offsetValue_2 - offsetValue_1);
                            holdOutNegativeValue = negMeasValue_1 + (negSlope * (offset - offsetValue_1));
                        }
                        double powerValue_1 = specLimitSegment[powerColumn, 0];      // actual value for first power
                        double powerValue_2 = specLimitSegment[powerColumn + 1, 0];  // actual value for second power
                        double measValue_1 = holdOutPositionValue;  // measured value for first power
                        double measValue_2 = holdOutNegativeValue;  // measured value for second power
                        double slope = (measValue_2 - measValue_1) / (powerValue_2 - powerValue_1);
                        if (numOfCarries > 1)
                            outputLimit[(int)LimitTableValueType.Absolute] = measValue_1 + (slope * (power - powerValue_1)) + (10.0 * Math.Log10(numOfCarries));
                        else
                            outputLimit[(int)LimitTableValueType.Absolute] = measValue_1 + (slope * (power - powerValue_1));
                    }		// end find the limit
                } 			// end if offsets don't exactly line up - Absolute
            }
            return outputLimit;
        }

        #region Construct and Get limit table
        /// <summary>
        /// Limit lookup for the current settings at the measured carrier power. ConfigureTestLimits
        /// calls it with each slot's offset, so TXP must already be set.
        /// </summary>
        double[] GetTestLimit(LimitTableMeasType measType, double offset)
        {
            return GetTestLimit(RadioStandard, RadioBand, RadioDevice, BTS_TYPE, measType, NUM_OF_CARRIERS, m_transmitPowerResult, offset);
        }

        /// <summary>
        /// Maps the standard to the first index of m_SpecTable: GSM to 0, EGPRS to 1. Any other
        /// standard raises a debug assertion and returns INVALID_RESULT_INTVALUE.
        /// </summary>
        private int GetMeasModeIndex(Agilent.SA.Types.ListSequencerRadioStandard radioStandard)
        {
            int index = INVALID_RESULT_INTVALUE;
            switch (radioStandard)
            {
                case Agilent.SA.Types.ListSequencerRadioStandard.GSM:
                    index = (int)MeasMode.GMSK;
                    break;
                case Agilent.SA.Types.ListSequencerRadioStandard.EGPRS:
                    index = (int)MeasMode.EPSK;
                    break;
                default:
                    Agilent.SA.Utils.AssertUtil.DebugAssert("Radio Standard Violation.", false, "", "", null);
                    break;
            }
            return index;
        }

        #endregion
        #region fast algorithm
        /// <summary>
        /// Measures one side of one 30 kHz entry directly from the 5 MHz samples. It mixes the
        /// offset down to 0 Hz and runs a recursive low-pass over a fixed-length record placed
        /// relative to GSMT0. Modulation and/or transient power is then read from decimated
        /// samples. Offsets within 700 kHz use every second sample with a step of 9; larger ones
        /// use all samples with a step of 18.
        /// </summary>
        private void FastAlgorithmOf8960(Agilent.Common.MemoryManager.ArraySegmentEx<float> iqSamples, bool decBy2, double freqOffset, MeasModSw modSw, ref double modPwr, ref double transPwr)
        {
            // Record anchors are sample counts relative to GSMT0, each shifted by -0.5 before
            // truncation toward zero. burstStart30k is used only for the second FastAverage
            // modulation record.
            int burstStart = (int)(m_EdgeEvmBebopHandler.GSMT0 - 1366.1538461538462 - 0.5);
            int burstEnd = (int)(m_EdgeEvmBebopHandler.GSMT0 + 258.46153846153845 - 0.5);
            int burstStart30k = (int)(m_EdgeEvmBebopHandler.GSMT0 - 1107.6923076923078 - 0.5);
            if (modSw == MeasModSw.ModOnly)
            {
                if (decBy2 == true)
                {
                    double decFactor = 9.230769230769232;
                    int modFltStart = burstEnd - 300;
                    // The record is 150 + (int)(45 * 9.23 + 0.5) + 40 = 150 + 415 + 40 = 605
                    // samples at the half rate. It starts 300 input samples before burstEnd, which
                    // is 150 samples after halving, matching initLenOfOrfsFltr.
                    int modFltLength = initLenOfOrfsFltr + (int)(45 * decFactor + 0.5) + 40;
                    double[] ReResult = new double[modFltLength];
                    double[] ImResult = new double[modFltLength];
                    // The offset is negated so the oscillator shifts it down to 0 Hz before
                    // low-pass filtering.
                    GenMix(iqSamples, decBy2, 0 - freqOffset, modFltStart, modFltLength, ReResult, ImResult);
                    int newDecFactor = 9;
                    FilterAftDec(newDecFactor, modFltLength, modSw, ReResult, ImResult, ref modPwr, ref transPwr);
                    // With FastAverage, a second record anchored at burstStart30k is measured the
                    // same way, and the two dB averages are averaged.
                    if (FastAverage == true)
                    {
                        double modPwr0 = 0;
                        int modFltStart0 = burstStart30k - 300;
                        int modFltLength0 = initLenOfOrfsFltr + (int)(45 * decFactor + 0.5) + 40;
                        double[] ReResult0 = new double[modFltLength];
                        double[] ImResult0 = new double[modFltLength];
                        GenMix(iqSamples, decBy2, 0 - freqOffset, modFltStart0, modFltLength0, ReResult0, ImResult0);
                        FilterAftDec(newDecFactor, modFltLength0, modSw, ReResult0, ImResult0, ref modPwr0, ref transPwr);
                        modPwr = (modPwr + modPwr0) / 2.0;
                    }
                }
                else
                {
                    // Full-rate variant: 1061 samples starting 150 before burstEnd, stepped by 18.
                    // The FastAverage record is 645 samples long.
                    int modFltStart = burstEnd - initLenOfOrfsFltr;
                    int modFltLength = 1061;
                    double[] ReResult = new double[modFltLength];
                    double[] ImResult = new double[modFltLength];
                    GenMix(iqSamples, decBy2, 0 - freqOffset, modFltStart, modFltLength, ReResult, ImResult);
                    int newDecFactor = 18;
                    FilterWithoutDec(newDecFactor, modFltLength, modSw, ReResult, ImResult, ref modPwr, ref transPwr);
                    if (FastAverage == true)
                    {
                        double modPwr0 = 0;
                        int modFltStart0 = burstStart30k - initLenOfOrfsFltr;
                        int modFltLength0 = 645;
                        double[] ReResult0 = new double[modFltLength];
                        double[] ImResult0 = new double[modFltLength];
                        GenMix(iqSamples, decBy2, 0 - freqOffset, modFltStart0, modFltLength0, ReResult0, ImResult0);
                        FilterWithoutDec(newDecFactor, modFltLength0, modSw, ReResult0, ImResult0, ref modPwr0, ref transPwr);
                        modPwr = (modPwr + modPwr0) / 2.0;
                    }
                }
            }
            else if (modSw == MeasModSw.SwOnly || modSw == MeasModSw.ModAndSw)
            {
                // Transient and combined records start before burstStart and are longer: 1608
                // samples at half rate or 3067 at full rate. They cover the whole span that the
                // filter routines split into regions for the peak and modulation readings.
                if (decBy2 == true)
                {
                    int transFltStart = burstStart - 300;
                    int transFltLength = 1608;
                    double[] ReResult = new double[transFltLength];
                    double[] ImResult = new double[transFltLength];
                    GenMix(iqSamples, decBy2, 0 - freqOffset, transFltStart, transFltLength, ReResult, ImResult);
                    int newDecFactor = 9;
                    FilterAftDec(newDecFactor, transFltLength, modSw, ReResult, ImResult, ref modPwr, ref transPwr);
                }
                else
                {
                    int transFltStart = burstStart - initLenOfOrfsFltr;
                    int transFltLength = 3067;
                    double[] ReResult = new double[transFltLength];
                    double[] ImResult = new double[transFltLength];
                    GenMix(iqSamples, decBy2, 0 - freqOffset, transFltStart, transFltLength, ReResult, ImResult);
                    int newDecFactor = 18;
                    FilterWithoutDec(newDecFactor, transFltLength, modSw, ReResult, ImResult, ref modPwr, ref transPwr);
                }
            }

        }

        /// <summary>
        /// Multiplies each selected complex sample by a unit phasor that advances by
        /// 2*pi*freqOffset/sampleRate per output sample. The phasor is rotated from the previous
        /// one rather than computed with Cos and Sin each time. With decBy2, every second complex
        /// sample is used at 2.5 MHz, otherwise every sample at 5 MHz. For example, -600 kHz at 2.5
        /// MHz advances about -1.508 radians per sample.
        /// </summary>
        private void GenMix(Agilent.Common.MemoryManager.ArraySegmentEx<float> iqSamples, bool decBy2, double freqOffset, int start, int length, double[] m_filteredRe, double[] m_filteredIm)
        {
            double re = 1;
            double im = 0;
            double tempRe, tempIm;
            double sampleRate;
            double ph;
            double cosph, sinph;
            if (decBy2 == true)
            {
                sampleRate = 2.5e6;
                ph = (2 * Math.PI) * freqOffset / sampleRate;
                cosph = Math.Cos(ph);
                sinph = Math.Sin(ph);
                for (int i = 0; i < length; i++)
                {
                    tempRe = iqSamples[2 * (start + 2 * i)];
                    tempIm = iqSamples[2 * (start + 2 * i) + 1];
                    m_filteredRe[i] = tempRe * re - tempIm * im;
                    m_filteredIm[i] = tempIm * re + tempRe * im;
                    tempRe = re;
                    re = tempRe * cosph - im * sinph;
                    /* clockwise will get lowpass low power. 
					   clockwise: positive frequency mixes to DC */
                    im = tempRe * sinph + im * cosph;
                }
            }
            else
            {
                sampleRate = 5e6;
                ph = (2 * Math.PI) * freqOffset / sampleRate;
                cosph = Math.Cos(ph);
                sinph = Math.Sin(ph);
                for (int i = 0; i < length; i++)
                {
                    tempRe = iqSamples[2 * (start + i)];
                    tempIm = iqSamples[2 * (start + i) + 1];
                    m_filteredRe[i] = tempRe * re - tempIm * im;
                    m_filteredIm[i] = tempIm * re + tempRe * im;
                    tempRe = re;
                    re = tempRe * cosph - im * sinph;
                    /* clockwise will get lowpass low power. 
					   clockwise: positive frequency mixes to DC */
                    im = tempRe * sinph + im * cosph;
                }
            }
        }
        /*---------------------------------------------------------------------------*/
        private void FilterWithoutDec(int decFactor, int length, MeasModSw modSw, double[] m_filteredRe, double[] m_filteredIm, ref double modPwr, ref double transPwr)
        {
            // Fifth-order recursive low-pass applied in place in two passes. This feed-forward
            // pass has coefficients in the ratio 1:5:10:10:5:1. It runs from the end backwards, so
            // each output is built from inputs not yet overwritten. Samples 0 to 4 are left
            // unchanged.
            for (int i = length - 1; i >= 5; i--)
            {
                m_filteredRe[i] = 7.806309858868426e-09 * (m_filteredRe[i - 5] + m_filteredRe[i]) +
                          3.903154929434212e-08 * (m_filteredRe[i - 4] + m_filteredRe[i - 1]) +
                          7.806309858868425e-08 * (m_filteredRe[i - 3] + m_filteredRe[i - 2]);
                m_filteredIm[i] = 7.806309858868426e-09 * (m_filteredIm[i - 5] + m_filteredIm[i]) +
                          3.903154929434212e-08 * (m_filteredIm[i - 4] + m_filteredIm[i - 1]) +
                          7.806309858868425e-08 * (m_filteredIm[i - 3] + m_filteredIm[i - 2]);
            }
            // Feedback pass, forward in time: it subtracts five weighted earlier outputs from each
            // sample. It starts at index 10, so the first ten samples receive only the
            // feed-forward pass; measurements begin at index 150 or later.
            for (int i = 10; i <= length - 1; i++)
            {
                m_filteredRe[i] = m_filteredRe[i] - (-4.760949774790607 * (m_filteredRe[i - 1]) +
                              9.06665710323149 * (m_filteredRe[i - 2]) -
                              8.633179818746724 * (m_filteredRe[i - 3]) +
                              4.110213551378902 * (m_filteredRe[i - 4]) -
                              0.7827408112711474 * (m_filteredRe[i - 5]));
                m_filteredIm[i] = m_filteredIm[i] - (-4.760949774790607 * (m_filteredIm[i - 1]) +
                              9.06665710323149 * (m_filteredIm[i - 2]) -
                              8.633179818746724 * (m_filteredIm[i - 3]) +
                              4.110213551378902 * (m_filteredIm[i - 4]) -
                              0.7827408112711474 * (m_filteredIm[i - 5]));
            }
            int filterStart = initLenOfOrfsFltr;
            int filterEnd = length;
            if (modSw == MeasModSw.ModOnly)
            {
                int number = 0;
                modPwr = 0;
                // Mean of log10 power over every decFactor-th sample from index 230, scaled to dB
                // and converted to dBm.
                for (int i = 230; i < length; i = i + decFactor)
                {
                    modPwr = modPwr + Math.Log10(m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i]);
                    number++;
                }
                modPwr = 10 * modPwr / number + ActiveInput.GetVoltsSqToDbm();
            }
            else if (modSw == MeasModSw.SwOnly)
            {
                // Peak power over every decFactor-th sample from index 150, converted to dBm; the
                // search starts from INVALID_RESULT_VALUE.
                transPwr = INVALID_RESULT_VALUE;
                for (int i = filterStart; i < filterEnd; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                transPwr = 10 * Math.Log10(transPwr) + ActiveInput.GetVoltsSqToDbm();
            }
            else if (modSw == MeasModSw.ModAndSw)
            {
                int number = 0;
                modPwr = 0;
                double modPwr0 = 0;
                transPwr = INVALID_RESULT_VALUE;
                // Regions are set relative to index 230 at 18.46 samples per symbol: 488 (14
                // symbols), 1319 (59), 1836 (87) and 2666 (132). The peak covers every region from
                // 150 to the end. Modulation power averages [1836, 2666] and, with FastAverage,
                // also [488, 1319].
                double decFactor2 = 18.461538461538463;
                int burstStart = 230;
                int burstStartDly = burstStart + (int)(14 * decFactor2);
                int burstModStart = burstStart + (int)(59 * decFactor2);
                int burstModEnd = burstStart + (int)(87 * decFactor2);
                int burstEndDly = burstStart + (int)(132 * decFactor2);
                // Each region's loop restarts its step at the region start, so the decimation grid
                // realigns at every boundary.
                for (int i = filterStart; i < burstStartDly; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                if (FastAverage == true)
                {
                    for (int i = burstStartDly; i <= burstModStart; i = i + decFactor)
                    {
                        double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                        modPwr0 = modPwr0 + Math.Log10(samplePower);
                        number++;
                        if (transPwr < samplePower)
                        {
                            transPwr = samplePower;
                        }
                    }
                    modPwr0 = 10 * modPwr0 / number + ActiveInput.GetVoltsSqToDbm();
                }
                else
                {
                    for (int i = burstStartDly; i <= burstModStart; i = i + decFactor)
                    {
                        double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                        if (transPwr < samplePower)
                        {
                            transPwr = samplePower;
                        }
                    }
                }
                for (int i = burstModStart + 1; i < burstModEnd; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                number = 0;
                for (int i = burstModEnd; i <= burstEndDly; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    modPwr = modPwr + Math.Log10(samplePower);
                    number++;
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                modPwr = 10 * modPwr / number + ActiveInput.GetVoltsSqToDbm();
                if (FastAverage == true)
                {
                    // FastAverage averages the two region results, both already in dBm.
                    modPwr = (modPwr + modPwr0) / 2.0;
                }
                for (int i = burstEndDly + 1; i < filterEnd; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                transPwr = 10 * Math.Log10(transPwr) + ActiveInput.GetVoltsSqToDbm();
            }
        }

        private void FilterAftDec(int decFactor, int length, MeasModSw modSw, double[] m_filteredRe, double[] m_filteredIm, ref double modPwr, ref double transPwr)
        {
            // Same two-pass structure as FilterWithoutDec, with its own coefficients for the
            // half-rate record. The feed-forward ratio is again 1:5:10:10:5:1.
            for (int i = length - 1; i >= 5; i--)
            {
                m_filteredRe[i] = 2.226072734371363e-07 * (m_filteredRe[i - 5] + m_filteredRe[i]) +
                          1.1130363671856816e-06 * (m_filteredRe[i - 4] + m_filteredRe[i - 1]) +
                          2.226072734371363e-06 * (m_filteredRe[i - 3] + m_filteredRe[i - 2]);
                m_filteredIm[i] = 2.226072734371363e-07 * (m_filteredIm[i - 5] + m_filteredIm[i]) +
                          1.1130363671856816e-06 * (m_filteredIm[i - 4] + m_filteredIm[i - 1]) +
                          2.226072734371363e-06 * (m_filteredIm[i - 3] + m_filteredIm[i - 2]);
            }
            for (int i = 10; i <= length - 1; i++)
            {
                m_filteredRe[i] = m_filteredRe[i] - (-4.532794582448973 * (m_filteredRe[i - 1]) +
                              8.218490690671501 * (m_filteredRe[i - 2]) -
                              7.450546015716619 * (m_filteredRe[i - 3]) +
                              3.3771794616327067 * (m_filteredRe[i - 4]) -
                              0.6123224307058668 * (m_filteredRe[i - 5]));
                m_filteredIm[i] = m_filteredIm[i] - (-4.532794582448973 * (m_filteredIm[i - 1]) +
                              8.218490690671501 * (m_filteredIm[i - 2]) -
                              7.450546015716619 * (m_filteredIm[i - 3]) +
                              3.3771794616327067 * (m_filteredIm[i - 4]) -
                              0.6123224307058668 * (m_filteredIm[i - 5]));
            }
            int filterStart = initLenOfOrfsFltr;
            int filterEnd = length;
            if (modSw == MeasModSw.ModOnly)
            {
                int number = 0;
                modPwr = 0;
                // Modulation averaging starts at index 190 here, not 230.
                for (int i = 190; i < length; i = i + decFactor)
                {
                    modPwr = modPwr + Math.Log10(m_filteredRe[i] * m_filteredRe[i] +
                                m_filteredIm[i] * m_filteredIm[i]);
                    number++;
                }
                modPwr = 10 * modPwr / number + ActiveInput.GetVoltsSqToDbm();
            }
            else if (modSw == MeasModSw.SwOnly)
            {
                transPwr = INVALID_RESULT_VALUE;
                for (int i = filterStart; i < filterEnd; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                transPwr = 10 * Math.Log10(transPwr) + ActiveInput.GetVoltsSqToDbm();
            }
            else if (modSw == MeasModSw.ModAndSw)
            {
                int number = 0;
                modPwr = 0;
                double modPwr0 = 0;
                transPwr = INVALID_RESULT_VALUE;
                // Regions are set relative to index 190 at 9.23 samples per symbol: 319, 734, 993
                // and 1408 for 14, 59, 87 and 132 symbols, all inside the 1608-sample record.
                double decFactor2 = 9.230769230769232;
                int burstStart = 190;
                int burstStartDly = burstStart + (int)(14 * decFactor2);
                int burstModStart = burstStart + (int)(59 * decFactor2);
                int burstModEnd = burstStart + (int)(87 * decFactor2);
                int burstEndDly = burstStart + (int)(132 * decFactor2);
                for (int i = filterStart; i < burstStartDly; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                if (FastAverage == true)
                {
                    for (int i = burstStartDly; i <= burstModStart; i = i + decFactor)
                    {
                        double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                        modPwr0 = modPwr0 + Math.Log10(samplePower);
                        number++;
                        if (transPwr < samplePower)
                        {
                            transPwr = samplePower;
                        }
                    }
                    modPwr0 = 10 * modPwr0 / number + ActiveInput.GetVoltsSqToDbm();
                }
                else
                {
                    for (int i = burstStartDly; i <= burstModStart; i = i + decFactor)
                    {
                        double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                        if (transPwr < samplePower)
                        {
                            transPwr = samplePower;
                        }
                    }
                }
                for (int i = burstModStart + 1; i < burstModEnd; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                number = 0;
                for (int i = burstModEnd; i <= burstEndDly; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    modPwr = modPwr + Math.Log10(samplePower);
                    number++;
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                modPwr = 10 * modPwr / number + ActiveInput.GetVoltsSqToDbm();
                if (FastAverage == true)
                {
                    modPwr = (modPwr + modPwr0) / 2.0;
                }
                for (int i = burstEndDly + 1; i < filterEnd; i = i + decFactor)
                {
                    double samplePower = m_filteredRe[i] * m_filteredRe[i] + m_filteredIm[i] * m_filteredIm[i];
                    if (transPwr < samplePower)
                    {
                        transPwr = samplePower;
                    }
                }
                transPwr = 10 * Math.Log10(transPwr) + ActiveInput.GetVoltsSqToDbm();
            }
        }
        #endregion
        #endregion

    }
}
