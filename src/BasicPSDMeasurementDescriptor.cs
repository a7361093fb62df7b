/*
 * Runs one list-sequencer PSD measurement step on the SEM engine, from reading settings through to
 * serving results by number. It reads channel and six-offset settings from the shared variables,
 * widens the span and narrows the RBW so one sweep covers every enabled offset, and pushes the
 * settings into the engine. Prepare must run first, because only GetParameters fills the offset
 * table that every later step reads. After a sweep, CollectResultsFromMeasEngine splits the
 * engine's paired results into lower and upper arrays, CalculatePassFailTestResults grades the
 * enabled sides by limit delta, and CalculateAverages folds in other descriptors of this type.
 * Results are then returned as raw doubles or as formatted strings with units.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Agilent.SA.GPSA.RBW;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics.Displays;
using Agilent.Physics;
using Agilent.TMFrameworkInternal;
using Agilent.SA.Types;
using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Holds the settings and results for one measurement. The engine it creates is cast to
    /// SEMMeasEngine in the constructor and in every engine call below, so the factory must return
    /// that type or the first cast throws InvalidCastException.
    /// </summary>
    class BasicPSDMeasurementDescriptor : VariableRBWSpectralMeasDescriptorBase
    {

        #region Member data objects
        /// <summary>
        /// Number of offset rows, A through F, handled on each side. Every per-offset array below
        /// is sized by it, and the loops in GetOffsetValid, CollectResultsFromMeasEngine, the
        /// pass/fail grading and the averaging each run over exactly this many. Result names for
        /// offset A map to index 0, up to offset F at index 5.
        /// </summary>
        public const int BASIC_PSD_NUM_OFFSETS = 6;

        /// <summary>
        /// Offset rows read from the OffsetParametersTable variable in GetParameters, and null
        /// until then. State, OffsetSide, StopFreq, ResBw and MeasBw drive the span, the RBW, the
        /// IF noise bandwidth and the enable flags. The same array reference is handed to the
        /// engine in SetupMeasEngineParameters. It needs at least BASIC_PSD_NUM_OFFSETS rows,
        /// because GetOffsetValid indexes rows 0 to 5 directly.
        /// </summary>
        protected Sem.OffsetParameters[] mOffsetParametersTable;
        /// <summary>
        /// True per offset when that row is on and its side is not Pos. Only lower sides flagged
        /// here are graded in CalculatePassFailTestResults and combined in CalculateAverages.
        /// </summary>
        private readonly bool[] mLowerOffsetLimitEnabled  = new bool[BASIC_PSD_NUM_OFFSETS];
        /// <summary>
        /// Upper-side counterpart: true when the row is on and its side is not Neg.
        /// </summary>
        private readonly bool[] mUpperOffsetLimitEnabled = new bool[BASIC_PSD_NUM_OFFSETS];

        /// <summary>
        /// Channel settings kept exactly as read. Unlike mSpan and mResolutionBW, which are widened
        /// or narrowed for the offsets, these raw values are what SetupMeasEngineParameters passes
        /// as the engine's Chan* properties.
        /// </summary>
        private double mChanSpan;
        /// <summary>
        /// Channel integration bandwidth. It is also the floor of the IF noise bandwidth returned
        /// by CalculateIFBWNoise.
        /// </summary>
        private double mChanIntegBW;
        private double mChanResBW;
        private Sem.FilterType mChanFilterType;
        private double mChanNoiseBwRatio;
        private double mChanPwrRef;
        private double mChanPeakRef;
        private bool mChanPwrRefState;
        private double mChanPsdRef;

        private bool m_outputWlanSemTraceRbw100k;

        /// <summary>
        /// RRC filter on/off state and its alpha, read in GetParameters and forwarded unchanged to
        /// the engine.
        /// </summary>
        private bool mRrcFilterState;
        private double mRrcFilterAlpha;

        /// <summary>
        /// Reference type read from the MeasType variable. Besides going to the engine, the PSDRef
        /// value switches the units of formatted absolute offset powers from dBm to dBm/Hz.
        /// </summary>
        private Sem.RefType mMeasType;

        /// <summary>
        /// Static, so every descriptor of this class shares one value. Each instance copies
        /// whatever it holds at that moment into its engine during SetupMeasEngineParameters, so a
        /// change affects only setups done afterwards, on any instance.
        /// </summary>
        public static Agilent.SA.Types.ListSequencerSpectrumFftMethod FftMethod
        {
            get;
            set;
        }
        #endregion
        #region Member result objects
        
        private AmplitudeCorrections m_AmplitudeCorrections;
        /// <summary>
        /// Lower-side results per offset, where index i is offset letter A+i. They are filled from
        /// the engine's even slots in CollectResultsFromMeasEngine and then combined by
        /// CalculateAverages. Relative values format in dB, absolute values in dBm or dBm/Hz, and
        /// frequencies in Hz.
        /// </summary>
        private readonly double[] mLowerOffsetRelIntPwr  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mLowerOffsetAbsIntPwr  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mLowerOffsetAbsIntPwrPDF = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mLowerOffsetRelPeakPwr  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mLowerOffsetAbsPeakPwr  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mLowerOffsetPeakFreq  = new double[BASIC_PSD_NUM_OFFSETS];
        /// <summary>
        /// Lower-side limit delta. CalculatePassFailTestResults fails an offset whose delta is
        /// above zero and passes one at zero or below.
        /// </summary>
        private readonly double[] mLowerOffsetLimitDelta  = new double[BASIC_PSD_NUM_OFFSETS];

        /// <summary>
        /// Upper-side counterparts of the lower arrays, each filled from the odd engine slot just
        /// after the matching lower slot.
        /// </summary>
        private readonly double[] mUpperOffsetRelIntPwr  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mUpperOffsetAbsIntPwr  = new double[BASIC_PSD_NUM_OFFSETS];        
        private readonly double[] mUpperOffsetAbsIntPwrPDF  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mUpperOffsetRelPeakPwr  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mUpperOffsetAbsPeakPwr  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mUpperOffsetPeakFreq  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mUpperOffsetLimitDelta  = new double[BASIC_PSD_NUM_OFFSETS];


        /// <summary>
        /// Per-side grade written by CalculatePassFailTestResults. It is -1 when the side is
        /// disabled, 0 when its limit delta is zero or negative, and 1 when the delta is positive.
        /// DoClearMeasurementResults resets every entry to -1.
        /// </summary>
        private readonly double[] mLowerOffsetLimitPassFail  = new double[BASIC_PSD_NUM_OFFSETS];
        private readonly double[] mUpperOffsetLimitPassFail  = new double[BASIC_PSD_NUM_OFFSETS];
        /// <summary>
        /// Reference results copied from the engine. CalculateAverages combines the total reference
        /// power and the PSD reference level logarithmically, and the spectrum peak and its
        /// frequency with max-hold.
        /// </summary>
        private double mTotalRefPwr;
        private double mPSDRefLevel;
        private double mPeakFreqRef;
        private double mSpectrumPeakRef;


        #endregion
        #region Measurement Constructor
        /// <summary>
        /// Passes the SEM bit map to the base and creates the SEM engine from platformConfig. The
        /// IsWlanMode assignment and DoClearMeasurementResults both cast mMeasEngine to
        /// SEMMeasEngine, so they must stay below the CreateInstance call.
        /// </summary>
        public BasicPSDMeasurementDescriptor(IAnalysisStepCompletion analysisStep,
            IVariables macVariables,
            Hashtable platformConfig, double frequency)
            : base(ListSequencerMeasBitMap.ListSequencerMeasBitMapSem, analysisStep, macVariables, frequency)
        {
            //Create our measurement engine
            mMeasEngine = SEMMeasEngine.CreateInstance(mMeasurementName, platformConfig);
            m_AmplitudeCorrections = new AmplitudeCorrections();
            m_outputWlanSemTraceRbw100k = false; // default value. corrections and outputs must reset this value
            ((SEMMeasEngine)mMeasEngine).IsWlanMode = false;
            // Starts with the overall and per-side pass/fail at -1 and the PSD reference at NaN,
            // so anything read before the first sweep holds the not-evaluated markers.
            DoClearMeasurementResults();
        }
        #endregion

        #region Overridden Public Methods
        /// <summary>
        /// Order matters here. GetParameters fills the offset table and channel fields, and
        /// GetOffsetValid then derives the enable flags from that table. The span and
        /// sweep-parameter calls run only after those fields are set. The minimum sample interval
        /// and IF bandwidth come back from CreateDirectiveAndSweepParams, and the noise IF
        /// bandwidth from CalculateIFBWNoise.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval,
                                      out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            GetParameters();
            GetOffsetValid();
            GetSpanForCooperation();
            CreateDirectiveAndSweepParams(out minRequiredSampleInterval, out minRequiredIFBW);
            // Computed last from the channel bandwidth and the offset table alone.
            maxRequiredIFBWNoise = CalculateIFBWNoise();
        }

        /// <summary>
        /// Returns the widest noise bandwidth any part of the measurement needs. Any enabled offset
        /// whose MeasBw times ResBw exceeds the channel integration bandwidth raises the result to
        /// that product. For example, ChanIntegBw 3.84e6 with enabled offsets of 1 x 30e3 and 50 x
        /// 100e3 gives max(3.84e6, 30e3, 5e6) = 5e6. Disabled rows are skipped whatever their
        /// values.
        /// </summary>
        private double CalculateIFBWNoise()
        {
            // Seeded with the channel integration bandwidth, so the result is never below it and
            // is returned unchanged when no offset is enabled.
            var noise = mChanIntegBW;
            foreach (var offset in mOffsetParametersTable)
            {
                if (offset.State)
                {
                    noise = Math.Max(offset.MeasBw*offset.ResBw, noise);
                }
            }
            return noise;

        }

        /// <summary>
        /// Derives both enable arrays from the table. A row whose State is off is disabled on both
        /// sides. Otherwise Pos enables only the upper side, Neg only the lower side, and any other
        /// side value enables both. Rows 0 to 5 are read by index, so a shorter table throws
        /// IndexOutOfRangeException, while extra rows are ignored here.
        /// </summary>
        private void GetOffsetValid()
        {
            for (int i = 0; i < BASIC_PSD_NUM_OFFSETS; i++)
            {
                // Both flags share the State test; only the side comparison differs between them.
                mLowerOffsetLimitEnabled[i] = mOffsetParametersTable[i].State && (mOffsetParametersTable[i].OffsetSide != Sem.OffsetSide.Pos);
                mUpperOffsetLimitEnabled[i] = mOffsetParametersTable[i].State && (mOffsetParametersTable[i].OffsetSide != Sem.OffsetSide.Neg);
            }

        }

        /// <summary>
        /// Loads every setting from m_Variables by name. Each value is unboxed with a cast that
        /// throws if the stored value has another type. The offset table is assigned first because
        /// CalculateMeasSpan and CalculateRBW iterate it. ChanSpan and ChanResBw are each read
        /// twice: once adjusted into the base's mSpan and mResolutionBW for the sweep, and once raw
        /// into the Chan* fields that go to the engine.
        /// </summary>
        private void GetParameters()
        {

            mOffsetParametersTable = (Sem.OffsetParameters[])m_Variables["OffsetParametersTable"].Value;
            mSpan = CalculateMeasSpan((double)m_Variables["ChanSpan"].Value);
            mResolutionBW = CalculateRBW((double)m_Variables["ChanResBw"].Value);
            mVideoBW = (double) m_Variables["ChanVideoBw"].Value;
            mNoiseBWRatio = (double) m_Variables["ChanNoiseBwRatio"].Value;
            // The same stored ChanFilterType value is cast twice, to RbwShape here for the sweep
            // and to Sem.FilterType below for the engine. Each cast reinterprets it by its numeric
            // value.
            mRbwShape = (Agilent.SA.GPSA.RbwShape)m_Variables["ChanFilterType"].Value;
            // The channel detector mode is translated to the sweep's detector enum by MapDetector.
            mDetector = MapDetector((DetectorMode)m_Variables["ChannelDetector"].Value);


            mChanSpan = (double)m_Variables["ChanSpan"].Value;
            mChanIntegBW = (double)m_Variables["ChanIntegBw"].Value;
            mChanResBW = (double)m_Variables["ChanResBw"].Value;
            mChanFilterType = (Sem.FilterType)m_Variables["ChanFilterType"].Value;
            mChanNoiseBwRatio = (double)m_Variables["ChanNoiseBwRatio"].Value;
            mChanPwrRef = (double)m_Variables["ChanPwrRef"].Value;
            mChanPeakRef = (double)m_Variables["ChanPeakRef"].Value;
            mChanPwrRefState = (bool)m_Variables["ChanPwrRefState"].Value;
            mChanPsdRef = (double)m_Variables["ChanPSDRef"].Value;
            mRrcFilterState = (bool)m_Variables["RrcFilterState"].Value;
            mRrcFilterAlpha = (double)m_Variables["RrcFilterAlpha"].Value;
            mMeasType = (Sem.RefType)m_Variables["MeasType"].Value;
        }


        /// <summary>
        /// Widens the channel span so the sweep reaches the farthest enabled offset. The result is
        /// the largest of the input and 2 x StopFreq over all enabled rows. Example: ChanSpan 5e6
        /// with enabled stops of 4e6 and 12.5e6 gives 2 x 12.5e6 = 25e6, and a disabled row with a
        /// stop of 40e6 is ignored. The input is never reduced.
        /// </summary>
        private double CalculateMeasSpan(double initialSpan)
        {
            foreach (var offset in mOffsetParametersTable)
            {
                if (offset.State)
                {
                    // Strict comparison, so a stop of exactly half the current span leaves the
                    // span unchanged.
                    if (initialSpan < offset.StopFreq * 2.0)
                    {
                        initialSpan = offset.StopFreq * 2.0;
                    }
                }
            }
            return initialSpan;
        }

        /// <summary>
        /// Narrows the sweep RBW to the finest resolution any enabled offset asks for. It returns
        /// the minimum of the channel RBW and the ResBw of each enabled row. Example: ChanResBw
        /// 100e3 with enabled offsets at 30e3 and 1e6 gives 30e3. The value is never raised.
        /// </summary>
        private double CalculateRBW(double initialRBW)
        {
            foreach (var offset in mOffsetParametersTable)
            {
                if (offset.State)
                {
                    if (initialRBW > offset.ResBw)
                    {
                        initialRBW = offset.ResBw;
                    }
                }
            }
            return initialRBW;
        }

        /// <summary>
        /// Maps each DetectorMode to the Types.Detector of the same name. Two names differ:
        /// RmsAverage becomes RootMeanSquare and EmiAverage becomes Emi. Any value without a case,
        /// including an out-of-range number cast to the enum, falls back to Average instead of
        /// throwing.
        /// </summary>
        private Types.Detector MapDetector(DetectorMode initialDetector)
        {
            Types.Detector finalDetector;
            switch (initialDetector)
            {
                case DetectorMode.Average:
                    finalDetector = Types.Detector.Average;
                    break;

                case DetectorMode.Peak:
                    finalDetector = Types.Detector.Peak;
                    break;

                case DetectorMode.NegativePeak:
                    finalDetector = Types.Detector.NegativePeak;
                    break;

                case DetectorMode.Sample:
                    finalDetector = Types.Detector.Sample;
                    break;

                case DetectorMode.RosenFell:
                    finalDetector = Types.Detector.RosenFell;
                    break;

                case DetectorMode.MaxMin:
                    finalDetector = Types.Detector.MaxMin;
                    break;

                case DetectorMode.QuasiPeak:
                    finalDetector = Types.Detector.QuasiPeak;
                    break;

                case DetectorMode.RmsAverage:
                    finalDetector = Types.Detector.RootMeanSquare;
                    break;
                case DetectorMode.EmiAverage:
                    finalDetector = Types.Detector.Emi;
                    break;

                default:
                    finalDetector = Types.Detector.Average;
                    break;
            }
            return finalDetector;
        }

        /// <summary>
        /// Copies one sweep's results out of the engine. The engine arrays hold lower/upper pairs
        /// starting at index 2: offset i reads slot 2(i+1) for the lower side and 2(i+1)+1 for the
        /// upper side. So offset A (i=0) uses slots 2 and 3, and offset F (i=5) uses slots 12 and
        /// 13. Each engine array therefore needs at least 14 entries, and slots 0 and 1 are not
        /// read here. Every offset is copied whether it is enabled or not.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            var engine = (SEMMeasEngine)mMeasEngine;
            // Bitwise OR keeps any integrity flags already set earlier in this measurement instead
            // of replacing them.
            mMeasurementIntegrity |= engine.Integrity; //If errors were found, make sure to make note

            // Reference values come straight from engine properties. PeakFreqRefLevel feeds the
            // spectrum peak reference and PeakFreqRef its frequency.
            mTotalRefPwr =  engine.TotalRefPwr;
            mPeakFreqRef = engine.PeakFreqRef;
            mPSDRefLevel = engine.PSDRefLevel;
            mSpectrumPeakRef = engine.PeakFreqRefLevel;
            
            for (int i = 0; i < BASIC_PSD_NUM_OFFSETS; i++)
            {

                // Lower side of offset i is the even slot 2(i+1), for example slot 6 for offset C.
                mLowerOffsetRelIntPwr[i] = engine.OffsetRelIntPwr[2 * (i + 1)];
                mLowerOffsetAbsIntPwr[i] = engine.OffsetAbsIntPwr[2 * (i + 1)];
                mLowerOffsetRelPeakPwr[i] = engine.OffsetRelPeakPwr[2 * (i + 1)];
                mLowerOffsetAbsPeakPwr[i] = engine.OffsetAbsPeakPwr[2 * (i + 1)];
                mLowerOffsetPeakFreq[i] = engine.OffsetPeakFreq[2 * (i + 1)];
                mLowerOffsetLimitDelta[i] = engine.OffsetLimitDelta[2 * (i + 1)];

                // Upper side is the odd slot just after it, for example slot 7 for offset C.
                mUpperOffsetRelIntPwr[i] = engine.OffsetRelIntPwr[2 * (i + 1) + 1];
                mUpperOffsetAbsIntPwr[i] = engine.OffsetAbsIntPwr[2 * (i + 1) + 1];
                mUpperOffsetRelPeakPwr[i] = engine.OffsetRelPeakPwr[2 * (i + 1) + 1];
                mUpperOffsetAbsPeakPwr[i] = engine.OffsetAbsPeakPwr[2 * (i + 1) + 1];
                mUpperOffsetPeakFreq[i] = engine.OffsetPeakFreq[2 * (i + 1) + 1];
                mUpperOffsetLimitDelta[i] = engine.OffsetLimitDelta[2 * (i + 1) + 1];

            }

        }

        /// <summary>
        /// Grades each side of each offset from its limit delta and sets the overall flag. The flag
        /// ends at -1 if no side is enabled, 0 if every enabled side has a delta of zero or below,
        /// and 1 if any enabled side has a positive delta. Example: lower A delta -2 sets 0, upper
        /// B delta 0.5 sets 1, and a later passing side leaves 1. The method returns true only for
        /// overall 1, the value formatted as Fail.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            // Reset on every call so an earlier grade does not carry over. It stays -1 only if
            // every side is disabled.
            mMeasOverallPassFail = -1.0;
            for (int i = 0; i < BASIC_PSD_NUM_OFFSETS; i++)
            {
                if (mLowerOffsetLimitEnabled[i])
                {
                    // A strictly positive delta fails; exactly zero passes.
                    if (mLowerOffsetLimitDelta[i] > 0)
                    {
                        mMeasOverallPassFail = 1.0;
                        mLowerOffsetLimitPassFail[i] = 1.0;
                    }
                    else
                    {
                        mLowerOffsetLimitPassFail[i] = 0.0;
                        // Guarded so a passing side only lifts the flag from -1 to 0 and never
                        // overwrites a failure already recorded by an earlier side.
                        if (mMeasOverallPassFail == -1.0)
                        {
                            mMeasOverallPassFail = 0.0;
                        }
                    }
                }
                else
                {
                    // Disabled sides get -1 so they can be told apart from a pass.
                    mLowerOffsetLimitPassFail[i] = -1.0;
                }
                if (mUpperOffsetLimitEnabled[i])
                {
                    if (mUpperOffsetLimitDelta[i] > 0)
                    {
                        mMeasOverallPassFail = 1.0;
                        mUpperOffsetLimitPassFail[i] = 1.0;
                    }
                    else
                    {
                        if (mMeasOverallPassFail == -1.0)
                        {
                            mMeasOverallPassFail = 0.0;
                        }
                        mUpperOffsetLimitPassFail[i] = 0.0;
                    }
                }
                else
                {
                    mUpperOffsetLimitPassFail[i] = -1.0;
                }

            }

            if (mMeasOverallPassFail == 1.0)
            {
                return true;
            }
            else
            {
                return false;  
            }

        }
        /// <summary>
        /// Folds each listed measurement into this instance's results, numbering them 1, 2, 3 and
        /// so on as the count passed to DoAverage. The foreach casts each element to
        /// BasicPSDMeasurementDescriptor, so any other type in the list throws
        /// InvalidCastException. An empty list leaves every result unchanged. Pass/fail grades are
        /// not recomputed here.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int measCount = 0;
            foreach (BasicPSDMeasurementDescriptor measurement in measurements)
            {
                measCount++;

                // Total reference power and PSD reference use the logarithmic method; spectrum
                // peak reference and its frequency use max-hold.
                mTotalRefPwr = AveragingRemove.DoAverage(measurement.mTotalRefPwr, mTotalRefPwr, measCount, AveragingMethod.Logarithmic);
                mSpectrumPeakRef = AveragingRemove.DoAverage(measurement.mSpectrumPeakRef, mSpectrumPeakRef, measCount, AveragingMethod.MaxHold);
                mPeakFreqRef = AveragingRemove.DoAverage(measurement.mPeakFreqRef, mPeakFreqRef, measCount, AveragingMethod.MaxHold);
                mPSDRefLevel = AveragingRemove.DoAverage(measurement.mPSDRefLevel, mPSDRefLevel, measCount, AveragingMethod.Logarithmic);

                // This instance's own enable flags decide which offsets of every listed
                // measurement are combined. The listed measurements' flags are not consulted.
                for (int j = 0; j < BASIC_PSD_NUM_OFFSETS; ++j)
                {
                    if( mLowerOffsetLimitEnabled[j])
                    {
                        // The absolute peak is max-held first because the frequency update below
                        // compares against this freshly held value.
                        mLowerOffsetAbsPeakPwr[j] = AveragingRemove.DoAverage(measurement.mLowerOffsetAbsPeakPwr[j], mLowerOffsetAbsPeakPwr[j], measCount, AveragingMethod.MaxHold);

                        mLowerOffsetRelIntPwr[j] = AveragingRemove.DoAverage(measurement.mLowerOffsetRelIntPwr[j], mLowerOffsetRelIntPwr[j], measCount, AveragingMethod.Logarithmic);
                        mLowerOffsetAbsIntPwr[j] = AveragingRemove.DoAverage(measurement.mLowerOffsetAbsIntPwr[j], mLowerOffsetAbsIntPwr[j], measCount, AveragingMethod.Logarithmic);
                        mLowerOffsetRelPeakPwr[j] = AveragingRemove.DoAverage(measurement.mLowerOffsetRelPeakPwr[j], mLowerOffsetRelPeakPwr[j], measCount, AveragingMethod.MaxHold);

                        // Keeps the peak frequency paired with the peak power. When the held
                        // absolute peak now equals this measurement's value, this measurement's
                        // frequency is taken. The comparison is exact, so an equal value from a
                        // later measurement also moves the frequency.
                        if (mLowerOffsetAbsPeakPwr[j] == measurement.mLowerOffsetAbsPeakPwr[j])
                        {
                            mLowerOffsetPeakFreq[j] = measurement.mLowerOffsetPeakFreq[j];
                        }

                        // Limit delta is combined with the logarithmic method, not with max-hold.
                        mLowerOffsetLimitDelta[j] = AveragingRemove.DoAverage(measurement.mLowerOffsetLimitDelta[j], mLowerOffsetLimitDelta[j], measCount, AveragingMethod.Logarithmic);
                    }                                 
                    
                    if (mUpperOffsetLimitEnabled[j])
                    {
                        mUpperOffsetAbsPeakPwr[j] = AveragingRemove.DoAverage(measurement.mUpperOffsetAbsPeakPwr[j], mUpperOffsetAbsPeakPwr[j], measCount, AveragingMethod.MaxHold);

                        mUpperOffsetRelIntPwr[j] = AveragingRemove.DoAverage(measurement.mUpperOffsetRelIntPwr[j], mUpperOffsetRelIntPwr[j], measCount, AveragingMethod.Logarithmic);
                        mUpperOffsetAbsIntPwr[j] = AveragingRemove.DoAverage(measurement.mUpperOffsetAbsIntPwr[j], mUpperOffsetAbsIntPwr[j], measCount, AveragingMethod.Logarithmic);
                        mUpperOffsetRelPeakPwr[j] = AveragingRemove.DoAverage(measurement.mUpperOffsetRelPeakPwr[j], mUpperOffsetRelPeakPwr[j], measCount, AveragingMethod.MaxHold);

                        if (mUpperOffsetAbsPeakPwr[j] == measurement.mUpperOffsetAbsPeakPwr[j])
                        {
                            mUpperOffsetPeakFreq[j] = measurement.mUpperOffsetPeakFreq[j];
                        }

                        mUpperOffsetLimitDelta[j] = AveragingRemove.DoAverage(measurement.mUpperOffsetLimitDelta[j], mUpperOffsetLimitDelta[j], measCount, AveragingMethod.Logarithmic);
                    }
                }
            } // foreach measurement
        }

        /// <summary>
        /// Override that delegates to the same reset the constructor runs.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Returns the result selected by resultNumber as text. Absolute offset powers use dBm/Hz
        /// when MeasType is PSDRef and dBm otherwise. Relative powers and limit deltas are always
        /// dB, frequencies Hz, and the total and spectrum peak references dBm. A value for which
        /// NotAvailable is true prints as three dashes and the unit, and numbers use
        /// EngineeringFormatter.Default with the A4 format. The per-side Limit_PassFail results
        /// have no case here and reach the default throw; GetMeasurementResult returns them as
        /// numbers.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedResult = null;
            var format = EngineeringFormatter.Default;
            string amplitudeUnitString = "";
            // Chosen once per call; only the absolute offset power cases use it.
            if (mMeasType == Sem.RefType.PSDRef)
            {
                amplitudeUnitString = "dBm/Hz";
            }
            else
            {
                amplitudeUnitString = "dBm";
            }
            switch ((ListSequencerBasicPSDResults)resultNumber)
            {
                case ListSequencerBasicPSDResults.Overall_PassFail:
                    // -1 prints as dashes because nothing was graded, 0 as Pass, and any other
                    // value, in practice 1, as Fail.
                    formattedResult = mMeasOverallPassFail == -1.0 ? "---" : 0.0 == mMeasOverallPassFail ? "Pass" : "Fail";
                    break;
                case ListSequencerBasicPSDResults.Total_Ref_Pwr:
                    if (NotAvailable(mTotalRefPwr))
                        formattedResult = "--- dBm";
                    else
                        formattedResult = string.Format(format, "{0:A4}dBm", mTotalRefPwr);
                    break;
                case ListSequencerBasicPSDResults.PSD_Ref:
                    if (NotAvailable(mTotalRefPwr))
                        formattedResult = "--- dBm/Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}dBm/Hz", mPSDRefLevel);
                    break;
                case ListSequencerBasicPSDResults.Spectrum_Peak_Ref:
                    if (NotAvailable(mTotalRefPwr))
                        formattedResult = "--- dBm";
                    else
                        formattedResult = string.Format(format, "{0:A4}dBm", mSpectrumPeakRef);
                    break;
                case ListSequencerBasicPSDResults.Peak_Freq_Ref:
                    if (NotAvailable(mPeakFreqRef))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mPeakFreqRef);
                    break;
                // Every offset case follows one pattern: offset letter A to F selects array index
                // 0 to 5.
                case ListSequencerBasicPSDResults.Lower_OffsetA_Rel_Int_Pwr:
                    if (NotAvailable(mLowerOffsetRelIntPwr[0]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelIntPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Abs_Int_Pwr:
                    if (NotAvailable(mLowerOffsetAbsIntPwr[0]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsIntPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Rel_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetRelPeakPwr[0]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelPeakPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Abs_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetAbsPeakPwr[0]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsPeakPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Peak_Freq:
                    if (NotAvailable(mLowerOffsetPeakFreq[0]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mLowerOffsetPeakFreq[0]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Rel_Int_Pwr:
                    if (NotAvailable(mUpperOffsetRelIntPwr[0]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelIntPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Abs_Int_Pwr:
                    if (NotAvailable(mUpperOffsetAbsIntPwr[0]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsIntPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Rel_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetRelPeakPwr[0]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelPeakPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Abs_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetAbsPeakPwr[0]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsPeakPwr[0]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Peak_Freq:
                    if (NotAvailable(mUpperOffsetPeakFreq[0]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mUpperOffsetPeakFreq[0]);
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetB_Rel_Int_Pwr:
                    if (NotAvailable(mLowerOffsetRelIntPwr[1]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelIntPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Abs_Int_Pwr:
                    if (NotAvailable(mLowerOffsetAbsIntPwr[1]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsIntPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Rel_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetRelPeakPwr[1]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelPeakPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Abs_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetAbsPeakPwr[1]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsPeakPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Peak_Freq:
                    if (NotAvailable(mLowerOffsetPeakFreq[1]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mLowerOffsetPeakFreq[1]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Rel_Int_Pwr:
                    if (NotAvailable(mUpperOffsetRelIntPwr[1]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelIntPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Abs_Int_Pwr:
                    if (NotAvailable(mUpperOffsetAbsIntPwr[1]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsIntPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Rel_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetRelPeakPwr[1]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelPeakPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Abs_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetAbsPeakPwr[1]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsPeakPwr[1]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Peak_Freq:
                    if (NotAvailable(mUpperOffsetPeakFreq[1]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mUpperOffsetPeakFreq[1]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Rel_Int_Pwr:
                    if (NotAvailable(mLowerOffsetRelIntPwr[2]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelIntPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Abs_Int_Pwr:
                    if (NotAvailable(mLowerOffsetAbsIntPwr[2]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsIntPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Rel_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetRelPeakPwr[2]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelPeakPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Abs_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetAbsPeakPwr[2]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsPeakPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Peak_Freq:
                    if (NotAvailable(mLowerOffsetPeakFreq[2]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mLowerOffsetPeakFreq[2]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Rel_Int_Pwr:
                    if (NotAvailable(mUpperOffsetRelIntPwr[2]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelIntPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Abs_Int_Pwr:
                    if (NotAvailable(mUpperOffsetAbsIntPwr[2]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsIntPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Rel_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetRelPeakPwr[2]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelPeakPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Abs_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetAbsPeakPwr[2]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsPeakPwr[2]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Peak_Freq:
                    if (NotAvailable(mUpperOffsetPeakFreq[2]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mUpperOffsetPeakFreq[2]);
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetD_Rel_Int_Pwr:
                    if (NotAvailable(mLowerOffsetRelIntPwr[3]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelIntPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Abs_Int_Pwr:
                    if (NotAvailable(mLowerOffsetAbsIntPwr[3]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsIntPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Rel_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetRelPeakPwr[3]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelPeakPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Abs_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetAbsPeakPwr[3]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsPeakPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Peak_Freq:
                    if (NotAvailable(mLowerOffsetPeakFreq[3]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mLowerOffsetPeakFreq[3]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Rel_Int_Pwr:
                    if (NotAvailable(mUpperOffsetRelIntPwr[3]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelIntPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Abs_Int_Pwr:
                    if (NotAvailable(mUpperOffsetAbsIntPwr[3]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsIntPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Rel_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetRelPeakPwr[3]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelPeakPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Abs_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetAbsPeakPwr[3]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsPeakPwr[3]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Peak_Freq:
                    if (NotAvailable(mUpperOffsetPeakFreq[3]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mUpperOffsetPeakFreq[3]);
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetE_Rel_Int_Pwr:
                    if (NotAvailable(mLowerOffsetRelIntPwr[4]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelIntPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Abs_Int_Pwr:
                    if (NotAvailable(mLowerOffsetAbsIntPwr[4]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsIntPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Rel_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetRelPeakPwr[4]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelPeakPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Abs_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetAbsPeakPwr[4]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsPeakPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Peak_Freq:
                    if (NotAvailable(mLowerOffsetPeakFreq[4]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mLowerOffsetPeakFreq[4]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Rel_Int_Pwr:
                    if (NotAvailable(mUpperOffsetRelIntPwr[4]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelIntPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Abs_Int_Pwr:
                    if (NotAvailable(mUpperOffsetAbsIntPwr[4]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsIntPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Rel_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetRelPeakPwr[4]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelPeakPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Abs_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetAbsPeakPwr[4]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsPeakPwr[4]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Peak_Freq:
                    if (NotAvailable(mUpperOffsetPeakFreq[4]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mUpperOffsetPeakFreq[4]);
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetF_Rel_Int_Pwr:
                    if (NotAvailable(mLowerOffsetRelIntPwr[5]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelIntPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Abs_Int_Pwr:
                    if (NotAvailable(mLowerOffsetAbsIntPwr[5]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsIntPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Rel_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetRelPeakPwr[5]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetRelPeakPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Abs_Peak_Pwr:
                    if (NotAvailable(mLowerOffsetAbsPeakPwr[5]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mLowerOffsetAbsPeakPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Peak_Freq:
                    if (NotAvailable(mLowerOffsetPeakFreq[5]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mLowerOffsetPeakFreq[5]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Rel_Int_Pwr:
                    if (NotAvailable(mUpperOffsetRelIntPwr[5]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelIntPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Abs_Int_Pwr:
                    if (NotAvailable(mUpperOffsetAbsIntPwr[5]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsIntPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Rel_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetRelPeakPwr[5]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetRelPeakPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Abs_Peak_Pwr:
                    if (NotAvailable(mUpperOffsetAbsPeakPwr[5]))
                        formattedResult = "--- " + amplitudeUnitString;
                    else
                        formattedResult = string.Format(format, "{0:A4}" + amplitudeUnitString, mUpperOffsetAbsPeakPwr[5]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Peak_Freq:
                    if (NotAvailable(mUpperOffsetPeakFreq[5]))
                        formattedResult = "--- Hz";
                    else
                        formattedResult = string.Format(format, "{0:A4}Hz", mUpperOffsetPeakFreq[5]);
                    break;
                    
                // Limit deltas are grouped after all offset powers, lower then upper for each
                // letter.
                case ListSequencerBasicPSDResults.Lower_OffsetA_Limit_Delta:
                    if (NotAvailable(mLowerOffsetLimitDelta[0]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetLimitDelta[0]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Limit_Delta:
                    if (NotAvailable(mUpperOffsetLimitDelta[0]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetLimitDelta[0]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Limit_Delta:
                    if (NotAvailable(mLowerOffsetLimitDelta[1]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetLimitDelta[1]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Limit_Delta:
                    if (NotAvailable(mUpperOffsetLimitDelta[1]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetLimitDelta[1]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Limit_Delta:
                    if (NotAvailable(mLowerOffsetLimitDelta[2]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetLimitDelta[2]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Limit_Delta:
                    if (NotAvailable(mUpperOffsetLimitDelta[2]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetLimitDelta[2]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Limit_Delta:
                    if (NotAvailable(mLowerOffsetLimitDelta[3]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetLimitDelta[3]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Limit_Delta:
                    if (NotAvailable(mUpperOffsetLimitDelta[3]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetLimitDelta[3]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Limit_Delta:
                    if (NotAvailable(mLowerOffsetLimitDelta[4]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetLimitDelta[4]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Limit_Delta:
                    if (NotAvailable(mUpperOffsetLimitDelta[4]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetLimitDelta[4]);
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Limit_Delta:
                    if (NotAvailable(mLowerOffsetLimitDelta[5]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mLowerOffsetLimitDelta[5]);
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Limit_Delta:
                    if (NotAvailable(mUpperOffsetLimitDelta[5]))
                        formattedResult = "--- dB";
                    else
                        formattedResult = string.Format(format, "{0:A4}dB", mUpperOffsetLimitDelta[5]);
                    break;
                // Any result number outside the handled set throws, with the number formatted in
                // the invariant culture.
                default:
                    throw new ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "Unexpected SEMResultSelection value {0}",
                        resultNumber));
            }
            return formattedResult;
        }

        /// <summary>
        /// Returns the stored double for resultNumber with no availability check, so callers see
        /// NaN and -1 markers as raw numbers. Unlike the formatted variant, it also serves the
        /// per-side Limit_PassFail values (-1 disabled, 0 pass, 1 fail). The NaN initial value is
        /// never returned, because every case assigns a value and the default throws.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = Double.NaN;
            switch ((ListSequencerBasicPSDResults)resultNumber)
            {
                // Overall pass/fail comes back as -1, 0 or 1, as left by
                // CalculatePassFailTestResults or the reset.
                case ListSequencerBasicPSDResults.Overall_PassFail:
                    result = mMeasOverallPassFail;
                    break;
                case ListSequencerBasicPSDResults.Total_Ref_Pwr:
                    result = mTotalRefPwr;
                    break;
                case ListSequencerBasicPSDResults.PSD_Ref:
                    result = mPSDRefLevel;
                    break;
                case ListSequencerBasicPSDResults.Spectrum_Peak_Ref:
                    result = mSpectrumPeakRef;
                    break;
                case ListSequencerBasicPSDResults.Peak_Freq_Ref:
                    result = mPeakFreqRef;
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetA_Peak_Freq:
                    result = mLowerOffsetPeakFreq[0];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[0];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Peak_Freq:
                    result = mUpperOffsetPeakFreq[0];
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetB_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Peak_Freq:
                    result = mLowerOffsetPeakFreq[1];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[1];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Peak_Freq:
                    result = mUpperOffsetPeakFreq[1];
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetC_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Peak_Freq:
                    result = mLowerOffsetPeakFreq[2];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[2];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Peak_Freq:
                    result = mUpperOffsetPeakFreq[2];
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetD_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Peak_Freq:
                    result = mLowerOffsetPeakFreq[3];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[3];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Peak_Freq:
                    result = mUpperOffsetPeakFreq[3];
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetE_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Peak_Freq:
                    result = mLowerOffsetPeakFreq[4];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[4];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Peak_Freq:
                    result = mUpperOffsetPeakFreq[4];
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetF_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Peak_Freq:
                    result = mLowerOffsetPeakFreq[5];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[5];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Peak_Freq:
                    result = mUpperOffsetPeakFreq[5];
                    break;

                case ListSequencerBasicPSDResults.Lower_OffsetA_Limit_Delta:
                    result = mLowerOffsetLimitDelta[0];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Limit_Delta:
                    result = mUpperOffsetLimitDelta[0];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Limit_Delta:
                    result = mLowerOffsetLimitDelta[1];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Limit_Delta:
                    result = mUpperOffsetLimitDelta[1];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Limit_Delta:
                    result = mLowerOffsetLimitDelta[2];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Limit_Delta:
                    result = mUpperOffsetLimitDelta[2];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Limit_Delta:
                    result = mLowerOffsetLimitDelta[3];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Limit_Delta:
                    result = mUpperOffsetLimitDelta[3];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Limit_Delta:
                    result = mLowerOffsetLimitDelta[4];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Limit_Delta:
                    result = mUpperOffsetLimitDelta[4];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Limit_Delta:
                    result = mLowerOffsetLimitDelta[5];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Limit_Delta:
                    result = mUpperOffsetLimitDelta[5];
                    break;

                // Per-side grades from CalculatePassFailTestResults. They read -1 until graded and
                // whenever the side is disabled.
                case ListSequencerBasicPSDResults.Lower_OffsetA_Limit_PassFail:
                    result = mLowerOffsetLimitPassFail[0];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetA_Limit_PassFail:
                    result = mUpperOffsetLimitPassFail[0];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetB_Limit_PassFail:
                    result = mLowerOffsetLimitPassFail[1];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetB_Limit_PassFail:
                    result = mUpperOffsetLimitPassFail[1];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetC_Limit_PassFail:
                    result = mLowerOffsetLimitPassFail[2];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetC_Limit_PassFail:
                    result = mUpperOffsetLimitPassFail[2];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetD_Limit_PassFail:
                    result = mLowerOffsetLimitPassFail[3];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetD_Limit_PassFail:
                    result = mUpperOffsetLimitPassFail[3];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetE_Limit_PassFail:
                    result = mLowerOffsetLimitPassFail[4];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetE_Limit_PassFail:
                    result = mUpperOffsetLimitPassFail[4];
                    break;
                case ListSequencerBasicPSDResults.Lower_OffsetF_Limit_PassFail:
                    result = mLowerOffsetLimitPassFail[5];
                    break;
                case ListSequencerBasicPSDResults.Upper_OffsetF_Limit_PassFail:
                    result = mUpperOffsetLimitPassFail[5];
                    break;
                default:
                    throw new ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Unexpected SEMResultSelection value {0}",
                    resultNumber));
            }
            return result;
        }

        /// <summary>
        /// Configures the engine for the next sweep and always reports success.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            SetupMeasEngineParameters();
            return true;
        }

        /// <summary>
        /// Pushes every setting into the SEM engine. Prepare must have run, because this reads the
        /// offset table and the channel fields, and mSweepParams must be set since its
        /// CenterFrequency is read directly. The engine receives both the raw channel span as
        /// ChanSpan and a minimum span derived from the widened mSpan. Results are cleared last.
        /// </summary>
        private void SetupMeasEngineParameters()
        {
            // RadioDevice comes from the base and is forwarded as the engine's radio device type.
            Types.RadioDevice radioDevice = RadioDevice;
            var semEngine = (SEMMeasEngine)mMeasEngine;
            semEngine.SweepParams = mSweepParams;
            // Reference trace length is reset to 0 on every setup.
            semEngine.CalcRefTraceLength = 0;
            semEngine.ChanIntegBw = mChanIntegBW;
            semEngine.ChanResBw = mChanResBW;
            semEngine.ChanFilterType = mChanFilterType;
            semEngine.ChanSpan = mChanSpan;
            semEngine.ChanNoiseBwRatio = mChanNoiseBwRatio;
            semEngine.ChanPwrRefState = mChanPwrRefState;
            semEngine.ChanPwrRef = mChanPwrRef;
            semEngine.ChanPsdRef = mChanPsdRef;
            semEngine.ChanPeakRef = mChanPeakRef; 
            // Passes the table reference itself, so the engine and this descriptor share one array
            // until GetParameters loads a new table.
            semEngine.OffsetParametersTable = mOffsetParametersTable;
            semEngine.RadioDeviceType = radioDevice;
            semEngine.CenterFrequency = mSweepParams.CenterFrequency;
            // Minimum span is 4/3000 of the widened sweep span. For mSpan = 25e6 it is 4 x 25e6 /
            // 3000 = 33,333.3 Hz; for 5e6 it is 6,666.7 Hz.
            semEngine.MinSpan = 4.0 * mSpan / 3000.0;
            semEngine.RrcFilterState = mRrcFilterState;
            semEngine.RrcFilterAlpha = mRrcFilterAlpha;
            semEngine.MeasType = mMeasType;
            // Copies the static FftMethod as it stands now. Later changes reach this engine only
            // at the next setup.
            semEngine.FftMethod = FftMethod;


            // Cleared after configuration so results from an earlier sweep cannot be collected
            // under the new settings.
            semEngine.ClearResults();
        }

        /// <summary>
        /// Resets the markers for not-yet-measured results: the overall pass/fail and every
        /// per-side grade go to -1, and the PSD reference level to NaN. The other result arrays and
        /// reference fields keep their values until the next CollectResultsFromMeasEngine or
        /// averaging overwrites them. It also clears the engine's own results, so mMeasEngine must
        /// already hold a SEMMeasEngine.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mMeasOverallPassFail = -1.0;
            mPSDRefLevel = double.NaN;
            // Arrays handling
            for (int offsetIndex = 0; offsetIndex < BASIC_PSD_NUM_OFFSETS; offsetIndex++)
            {
                mLowerOffsetLimitPassFail[offsetIndex] = -1.0;
                mUpperOffsetLimitPassFail[offsetIndex] = -1.0;
            }

            var semEngine = (SEMMeasEngine)mMeasEngine;
            semEngine.ClearResults();
            
        }
        #endregion
    }
}
