/*
 * Drives one WLAN spectrum emission mask measurement through a WLANCombinedSEMMeasEngine and keeps
 * its results for later queries. Prepare reads the channel and offset settings from the shared
 * variable store. It widens the span and narrows the RBW to cover every enabled offset, then fills
 * a reusable SweepParms. SetupMeasEngine copies those settings, the offset table and the trace
 * buffer into the engine. RunMeasurement has the engine compute, copies its per-offset arrays into
 * the lower and upper fields here, and scores each enabled offset against its limit, after which
 * GetMeasurementResult and GetFormattedMeasurementResult read only these stored fields.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Collections;
    using System.Globalization;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.MAC.PhysicsEnums;
    using Agilent.SA.GPSA;
    using Agilent.SA.Dsp;
    using Agilent.SA.RathMath;
    using Agilent.SA.Types;
    using Agilent.TMFrameworkInternal;
    using Agilent.SA.Physics.ModulatedBursts;
    using Agilent.SA.Physics.BurstUtilityBaseBand;
    using Agilent.SA.Physics.BurstAcquisition;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using Slope = Agilent.SA.Types.Slope;
    using TriggerSource = Agilent.SA.Types.TriggerSource;

    /// <summary>
    /// Holds every measurement input and output as instance fields, so one object serves one
    /// measurement setup at a time. Data moves from the constructor to Prepare, then
    /// SetupMeasEngine (with TraceDataArraySegmentFloat already assigned), then RunMeasurement,
    /// then the result queries. Calling them out of that order pushes whatever the fields held
    /// before to the engine. Result selectors are ListSequencerSemResults values passed as plain
    /// ints.
    /// </summary>
    public class WLANCombinedSEMMeasurementDescriptor : MacEngineBase
    {
        //Array Observer
        IArrayManagerObserver m_parentArrayMgrObserver;
        protected static readonly double NoiseBW_Factor_Default = 1.06; // Normalized noise bandwidth for a Hanning window.
        protected static readonly double FFT_NormFactor_Flattop = 1.013;
        protected static readonly double FFT_NormFactor_Guassian = 1.0559;
        /// <summary>
        /// Placeholder text for results that NotAvailable rejects. The formatted getter appends a
        /// space and the unit, giving for example "--- dBm", and uses it bare for an unscored
        /// overall pass/fail.
        /// </summary>
        protected static readonly string nanString = "---";

        // archived measurement inputs
        protected double mSpan = 0.0;
        /// <summary>
        /// Sweep RBW after CalculateRBW: the narrowest resolution bandwidth among the channel
        /// setting and every enabled offset. mChanResBW keeps the unmodified channel value for the
        /// engine.
        /// </summary>
        protected double mResolutionBW = 0.0;
        protected double mVideoBW;
        protected double mNoiseBWRatio;
        protected RbwShape mRbwShape;
        protected Types.Detector mDetector;
        /// <summary>
        /// Center frequency fixed at construction. CreateSweepParams uses it both as the sweep
        /// center and to look up the FFT width through SampleRateConstants.GetMaxIFBW.
        /// </summary>
        protected double mFrequency = 0.0;

        /// <summary>
        /// A single SweepParms instance that CreateSweepParams overwrites field by field on each
        /// Prepare. SetupMeasEngine hands this same object to the engine and also copies its center
        /// frequency and span separately.
        /// </summary>
        internal SweepParms mSweepParams = new SweepParms();

        /// <summary>
        /// Integrity flags taken from the engine in CollectResultsFromMeasEngine.
        /// </summary>
        protected IntegrityResult mMeasurementIntegrity;
        /// <summary>
        /// Overall limit verdict held as a double. -1.0 means not evaluated (limits off or no side
        /// enabled), 0.0 means every enabled side passed, and 1.0 means at least one failed.
        /// </summary>
        protected double mMeasOverallPassFail;

        /// <summary>
        /// Offset definitions read from the variable store. The same array object is later assigned
        /// to the engine. GetOffsetValid indexes its first 12 entries, so it must hold at least 12.
        /// </summary>
        private Sem.OffsetParameters[] mOffsetParametersTable;
        /// <summary>
        /// Per-offset flags from GetOffsetValid that decide whether the lower and upper side of
        /// offset i is scored. They are sized 12 to match every offset loop in this class.
        /// </summary>
        private bool[] mLowerOffsetLimitEnabled = new bool[12];
        private bool[] mUpperOffsetLimitEnabled = new bool[12];
        /// <summary>
        /// Raw channel span as configured, passed to the engine as ChanSpan; the sweep itself uses
        /// the widened mSpan.
        /// </summary>
        private double mChanSpan;
        /// <summary>
        /// Span in Hz equal to four point spacings of a 9003-point sweep over mSpan. It is computed
        /// in Prepare and passed to the engine as MinSpan.
        /// </summary>
        private double mMinSpan;
        private double mChanIntegBW;
        private double mChanResBW;
        private Sem.FilterType mChanFilterType;
        private double mChanNoiseBwRatio;
        private double mChanPwrRef;
        private double mChanPeakRef;
        private bool mChanPwrRefState;
        private double mChanPsdRef;
        private bool mRrcFilterState;
        private double mRrcFilterAlpha;
        /// <summary>
        /// Reference type from the variable store. It is sent to the engine and also picks dBm/Hz
        /// or dBm for absolute offset powers in the formatted getter.
        /// </summary>
        private Sem.RefType mMeasType;
        private AmplitudeCorrections m_AmplitudeCorrections;

        // variables passed from GUI
        private bool mWLANSEMLimitOn;

        // variables from SEM Engine
        private double mTotalRefPwr;
        private double mPSDRefLevel;
        private double mPeakFreqRef;
        private double mSpectrumPeakRef;

        /// <summary>
        /// Per-offset results copied from the engine, where index i is offset i (0 for offset A).
        /// Lower arrays come from the engine's even slots and upper arrays from the odd slot after
        /// each. Values that fail NotAvailable are shown as placeholders by the formatted getter
        /// but returned unchanged by GetMeasurementResult.
        /// </summary>
        private double[] mLowerOffsetRelIntPwr = new double[12];
        private double[] mLowerOffsetAbsIntPwr = new double[12];
        private double[] mLowerOffsetAbsIntPwrPDF = new double[12];
        private double[] mLowerOffsetRelPeakPwr = new double[12];
        private double[] mLowerOffsetAbsPeakPwr = new double[12];
        private double[] mLowerOffsetPeakFreq = new double[12];
        private double[] mLowerOffsetLimitDelta = new double[12];
        private double[] mUpperOffsetRelIntPwr = new double[12];
        private double[] mUpperOffsetAbsIntPwr = new double[12];
        private double[] mUpperOffsetAbsIntPwrPDF = new double[12];
        private double[] mUpperOffsetRelPeakPwr = new double[12];
        private double[] mUpperOffsetAbsPeakPwr = new double[12];
        private double[] mUpperOffsetPeakFreq = new double[12];
        private double[] mUpperOffsetLimitDelta = new double[12];
        /// <summary>
        /// Per-offset verdicts using the same -1.0/0.0/1.0 scheme as mMeasOverallPassFail. Only
        /// CalculatePassFailTestResults and DoClearMeasurementResults write them.
        /// </summary>
        private double[] mLowerOffsetLimitPassFail = new double[12];
        private double[] mUpperOffsetLimitPassFail = new double[12];

        /// <summary>
        /// Engine created once in the constructor and reused for every run. Settings reach it
        /// through SetupMeasEngine and results leave it through CollectResultsFromMeasEngine.
        /// </summary>
        private WLANCombinedSEMMeasEngine mMeasEngine;

        private ArraySegmentEx<float> m_TraceDataArraySegmentFloat;

        /// <summary>
        /// Float trace buffer that SetupMeasEngine forwards to the engine. Assign it before that
        /// call, because SetupMeasEngine reads this property only while it runs.
        /// </summary>
        public ArraySegmentEx<float> TraceDataArraySegmentFloat
        {
            get { return m_TraceDataArraySegmentFloat; }
            set { m_TraceDataArraySegmentFloat = value; }
        }

        /// <summary>
        /// Builds the engine from platformConfig and clears results at once. Overall pass/fail,
        /// total reference power and reference peak frequency therefore read as unavailable until
        /// the first run, while the offset arrays start at 0.0.
        /// </summary>
        public WLANCombinedSEMMeasurementDescriptor(IArrayManagerObserver parentArrayMgrObserver, IVariables macVariables, Hashtable platformConfig, double frequency)
        {
            // The as cast leaves m_Variables null when macVariables is not a Variables instance.
            // GetParameters would then throw a NullReferenceException on its first lookup.
            this.m_Variables = macVariables as Variables;
            // The engine must exist before DoClearMeasurementResults below, which calls
            // ClearResults on it.
            this.mMeasEngine = WLANCombinedSEMMeasEngine.CreateInstance("SEM", platformConfig);
            m_parentArrayMgrObserver = parentArrayMgrObserver;
            m_AmplitudeCorrections = new AmplitudeCorrections();
            mFrequency = frequency;
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Refreshes all inputs from the variable store and rebuilds the sweep settings. Call it
        /// before SetupMeasEngine, which copies what this method produced.
        /// </summary>
        public void Prepare()
        {
            // GetParameters must run first, because GetOffsetValid and CreateSweepParams read the
            // offset table, span, RBW and detector that it stores.
            GetParameters();
            GetOffsetValid();
            int sweepLength = 9003;
            // Uses the widened mSpan from CalculateMeasSpan. Example: a 40e6 Hz span gives 4 *
            // 40e6 / 9002, about 17.77e3 Hz.
            mMinSpan = 4 * mSpan / (sweepLength - 1);

            // Relies on mFrequency from the constructor and on the values just read, so it must
            // also follow GetParameters.
            CreateSweepParams();
        }

        /// <summary>
        /// Returns the widest bandwidth any part of the measurement needs: the channel integration
        /// bandwidth, or MeasBw multiplied by ResBw for an enabled offset, whichever is largest.
        /// Disabled offsets are skipped, so with none enabled the result is mChanIntegBW.
        /// </summary>
        private double CalculateIFBWNoise()
        {
            double retval = mChanIntegBW;
            foreach (Sem.OffsetParameters params1 in mOffsetParametersTable)
            {
                if (params1.State)
                {
                    // Example: mChanIntegBW of 18e6 and one enabled offset with MeasBw 1 and ResBw
                    // 100e3 gives max(100e3, 18e6) = 18e6.
                    retval = Math.Max(params1.MeasBw * params1.ResBw, retval);
                }
            }
            return retval;
        }

        /// <summary>
        /// Splits each offset's State and OffsetSide into separate lower and upper enable flags. A
        /// disabled offset turns both off, Pos keeps only the upper side, Neg keeps only the lower
        /// side, and any other side value keeps both.
        /// </summary>
        private void GetOffsetValid()
        {
            // Fixed at 12 to match the flag arrays. A shorter offset table raises
            // IndexOutOfRangeException here. Entries past 12 are ignored by this loop, although
            // CalculateMeasSpan and CalculateRBW still scan them.
            for (int i = 0; i < 12; i++)
            {
                // If state is false, measurement will be off; If state is true and offset side is positive, the measurement will only be on for the upper table.
                mLowerOffsetLimitEnabled[i] = this.mOffsetParametersTable[i].State && !(this.mOffsetParametersTable[i].OffsetSide == Agilent.SA.MAC.Sem.OffsetSide.Pos);
                // The upper measurement will be on unless the offset side is negative.
                mUpperOffsetLimitEnabled[i] = this.mOffsetParametersTable[i].State && (this.mOffsetParametersTable[i].OffsetSide != Agilent.SA.MAC.Sem.OffsetSide.Neg);
            }
        }

        /// <summary>
        /// Reads every setting this descriptor needs from the variable store by name. Each Value is
        /// unboxed with a direct cast, so a value stored under a different type throws
        /// InvalidCastException rather than falling back to a default.
        /// </summary>
        private void GetParameters()
        {
            // This switch alone decides whether CalculatePassFailTestResults scores anything.
            mWLANSEMLimitOn = (bool)m_Variables["WLAN SEM limit on"].Value;

            // Read before the span and RBW lines below, because both of them iterate this table.
            mOffsetParametersTable = (Sem.OffsetParameters[])m_Variables["OffsetParametersTable"].Value;
            // mSpan is the channel span widened to reach every enabled offset, whereas mChanSpan
            // below keeps the raw value.
            mSpan = CalculateMeasSpan((double)m_Variables["ChanSpan"].Value);

            mResolutionBW = CalculateRBW((double)m_Variables["ChanResBw"].Value);

            mVideoBW = (double)m_Variables["ChanVideoBw"].Value;

            mNoiseBWRatio = (double)m_Variables["ChanNoiseBwRatio"].Value;

            // The same ChanFilterType variable is read twice: cast to RbwShape here for the sweep,
            // and to Sem.FilterType below for the engine.
            mRbwShape = (RbwShape)m_Variables["ChanFilterType"].Value;

            // The DetectorMode setting is translated into the sweep detector by MapDetector.
            mDetector = MapDetector((DetectorMode)m_Variables["ChannelDetector"].Value);
            mChanSpan = (double)m_Variables["ChanSpan"].Value;
            // Raw channel values below go to the engine unchanged; mChanIntegBW is also the floor
            // of CalculateIFBWNoise.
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
        /// Returns the larger of the given span and twice the highest StopFreq among enabled
        /// offsets, so a span centered on the carrier reaches each StopFreq on both sides. Example:
        /// a 25e6 channel span with enabled offsets stopping at 9e6 and 20e6 gives 40e6, and a
        /// disabled offset stopping at 50e6 is ignored.
        /// </summary>
        private double CalculateMeasSpan(double initialSpan)
        {
            foreach (Sem.OffsetParameters params1 in mOffsetParametersTable)
            {
                if (params1.State && initialSpan < (params1.StopFreq * 2.0))
                {
                    initialSpan = params1.StopFreq * 2.0;
                }
            }
            return initialSpan;
        }

        /// <summary>
        /// Returns the smallest of the given RBW and the ResBw of every enabled offset. Example: a
        /// channel RBW of 100e3 with enabled offsets at 30e3 and 1e6 gives 30e3. With no offset
        /// enabled the channel value comes back unchanged.
        /// </summary>
        private double CalculateRBW(double initialRBW)
        {
            foreach (Sem.OffsetParameters params1 in mOffsetParametersTable)
            {
                if (params1.State && initialRBW > params1.ResBw)
                {
                    initialRBW = params1.ResBw;
                }
            }
            return initialRBW;
        }

        /// <summary>
        /// Translates the DetectorMode setting into the sweep's Types.Detector. Average and any
        /// unlisted value both map to LogPwrAvg, RmsAverage maps to PowerAverage, and MaxMin
        /// becomes Unknown.
        /// </summary>
        private Types.Detector MapDetector(DetectorMode initialDetector)
        {
            Types.Detector retval;
            switch (initialDetector)
            {
                case DetectorMode.Average:
                    retval = Types.Detector.LogPwrAvg;
                    break;

                case DetectorMode.Peak:
                    retval = Types.Detector.Positive;
                    break;

                case DetectorMode.NegativePeak:
                    retval = Types.Detector.Negative;
                    break;

                case DetectorMode.Sample:
                    retval = Types.Detector.Sample;
                    break;

                case DetectorMode.RosenFell:
                    retval = Types.Detector.RosenFell;
                    break;

                case DetectorMode.MaxMin:
                    retval = Types.Detector.Unknown;
                    break;

                case DetectorMode.QuasiPeak:
                    retval = Types.Detector.QuasiPeak;
                    break;

                case DetectorMode.RmsAverage:
                    retval = Types.Detector.PowerAverage;
                    break;

                case DetectorMode.EmiAverage:
                    retval = Types.Detector.EmiAverage;
                    break;

                default:
                    retval = Types.Detector.LogPwrAvg;
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Copies the engine's results into this descriptor's fields after a calculation. It reads
        /// engine slots 2 through 25 only, so slots 0 and 1 are never copied here.
        /// </summary>
        protected void CollectResultsFromMeasEngine()
        {
            WLANCombinedSEMMeasEngine semMeasurementEngine = mMeasEngine;

            // OR-ed into the existing flags rather than assigned, so a flag raised on any run
            // stays set in this field. DoClearMeasurementResults leaves it untouched.
            mMeasurementIntegrity |= semMeasurementEngine.Integrity;
            // The reference values are stored as the engine reports them. For availability, the
            // formatted getter tests only mTotalRefPwr and mPeakFreqRef.
            mTotalRefPwr = semMeasurementEngine.TotalRefPwr;
            mPeakFreqRef = semMeasurementEngine.PeakFreqRef;
            mPSDRefLevel = semMeasurementEngine.PSDRefLevel;
            mSpectrumPeakRef = semMeasurementEngine.PeakFreqRefLevel;

            // populate offset arrays
            for (int i = 0; i < 12; i++)
            {
                // Offset i maps to engine slot 2*(i+1) for lower and 2*(i+1)+1 for upper. Offset A
                // (i = 0) reads slots 2 and 3 and the last offset (i = 11) reads 24 and 25, so
                // each engine array must hold at least 26 entries.
                mLowerOffsetRelIntPwr[i] = semMeasurementEngine.OffsetRelIntPwr[2 * (i + 1)];
                mLowerOffsetAbsIntPwr[i] = semMeasurementEngine.OffsetAbsIntPwr[2 * (i + 1)];
                mLowerOffsetRelPeakPwr[i] = semMeasurementEngine.OffsetRelPeakPwr[2 * (i + 1)];
                mLowerOffsetAbsPeakPwr[i] = semMeasurementEngine.OffsetAbsPeakPwr[2 * (i + 1)];
                mLowerOffsetPeakFreq[i] = semMeasurementEngine.OffsetPeakFreq[2 * (i + 1)];
                // The lower and upper limit deltas copied here are the only inputs that
                // CalculatePassFailTestResults scores.
                mLowerOffsetLimitDelta[i] = semMeasurementEngine.OffsetLimitDelta[2 * (i + 1)];

                mUpperOffsetRelIntPwr[i] = semMeasurementEngine.OffsetRelIntPwr[2 * (i + 1) + 1];
                mUpperOffsetAbsIntPwr[i] = semMeasurementEngine.OffsetAbsIntPwr[2 * (i + 1) + 1];
                mUpperOffsetRelPeakPwr[i] = semMeasurementEngine.OffsetRelPeakPwr[2 * (i + 1) + 1];
                mUpperOffsetAbsPeakPwr[i] = semMeasurementEngine.OffsetAbsPeakPwr[2 * (i + 1) + 1];
                mUpperOffsetPeakFreq[i] = semMeasurementEngine.OffsetPeakFreq[2 * (i + 1) + 1];
                mUpperOffsetLimitDelta[i] = semMeasurementEngine.OffsetLimitDelta[2 * (i + 1) + 1];
            }
        }

        /// <summary>
        /// Scores each enabled offset side by its limit delta and fills the per-offset arrays and
        /// the overall verdict. A delta above zero fails; zero or below passes. A failure forces
        /// the overall result to 1.0, while a pass only lifts it from -1.0 to 0.0, so no later pass
        /// can overwrite a failure. Returns true when limits are off or the overall result is a
        /// failure, otherwise false.
        /// </summary>
        private bool CalculatePassFailTestResults()
        {
            //overall results
            mMeasOverallPassFail = -1.0;
            //individual results
            for (int i = 0; i < 12; i++)
            {
                // Every verdict starts as not evaluated, so with limits off or no side enabled
                // they all stay -1.0.
                mLowerOffsetLimitPassFail[i] = -1.0;
                mUpperOffsetLimitPassFail[i] = -1.0;
            }

            // With limits off, scoring is skipped and the method returns true with every verdict
            // still at -1.0.
            if (mWLANSEMLimitOn)
            {
                for (int i = 0; i < 12; i++)
                {
                    if (mLowerOffsetLimitEnabled[i])
                    {
                        // Example: a lower delta of 0.7 dB sets this offset and the overall
                        // verdict to 1.0. A delta of -2.5 or exactly 0 takes the else branch, and
                        // a NaN delta also compares false and is scored as a pass.
                        if (mLowerOffsetLimitDelta[i] > 0)
                        {
                            mMeasOverallPassFail = 1.0;
                            mLowerOffsetLimitPassFail[i] = 1.0;
                        }
                        else
                        {
                            // Only promotes the overall verdict from not evaluated to pass; an
                            // earlier 1.0 from another side is kept.
                            mLowerOffsetLimitPassFail[i] = 0.0;
                            if (mMeasOverallPassFail == -1.0)
                                mMeasOverallPassFail = 0.0;
                        }
                    }
                    else
                    {
                        // A side not enabled by GetOffsetValid stays unscored even when the engine
                        // produced a delta for it.
                        mLowerOffsetLimitPassFail[i] = -1.0;
                    }

                    // The upper side is scored the same way, independently of the lower side of
                    // the same offset.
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
                                mMeasOverallPassFail = 0.0;
                            mUpperOffsetLimitPassFail[i] = 0.0;
                        }
                    }
                    else
                    {
                        mUpperOffsetLimitPassFail[i] = -1.0;
                    }
                }

                // Reached only with limits on; the result is true exactly when some enabled side
                // failed.
                if (mMeasOverallPassFail == 1.0)
                    return true;
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Entry point to the same reset that the constructor performs.
        /// </summary>
        internal void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Runs one calculation on the settings last pushed by SetupMeasEngine and refreshes every
        /// stored result. Callers read the verdicts afterwards through GetMeasurementResult.
        /// </summary>
        public void RunMeasurement()
        {
            // Passes the parent array-manager observer to the engine before each calculation.
            mMeasEngine.AddParentArrayManagerObserver(m_parentArrayMgrObserver);
            mMeasEngine.DoMeasSpecificCalculationForWLAN();
            // Collection must come before scoring, because CalculatePassFailTestResults reads the
            // limit deltas copied here.
            CollectResultsFromMeasEngine();
            CalculatePassFailTestResults();
        }

        /// <summary>
        /// Returns one result as display text, chosen by casting resultNumber to
        /// ListSequencerSemResults. Values failing NotAvailable become the placeholder plus a space
        /// and the unit; valid values are formatted with the A4 specifier and the unit attached
        /// without a space. Only offsets A to F (indices 0 to 5) are exposed here. The per-offset
        /// pass/fail selectors have no case, so they reach the default branch and throw.
        /// </summary>
        public string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string retval = nanString;

            // The A4 specifier in the format strings below is handed to this provider.
            IFormatProvider valueFormatter = EngineeringFormatter.Default;

            string measTypeString = "";
            // Absolute offset powers use dBm/Hz under PSD reference and dBm for every other
            // reference type; relative powers and limit deltas are always in dB.
            if (mMeasType == Sem.RefType.PSDRef)
            {
                measTypeString = "dBm/Hz";
            }
            else
            {
                measTypeString = "dBm";
            }

            switch ((ListSequencerSemResults)resultNumber)
            {

                case ListSequencerSemResults.Overall_PassFail:
                    // Maps -1.0 to the bare placeholder, exactly 0.0 to Pass, and any other value
                    // to Fail.
                    retval = (mMeasOverallPassFail == -1.0) ? nanString : (0.0 == mMeasOverallPassFail ? "Pass" : "Fail");
                    break;

                case ListSequencerSemResults.Total_Ref_Pwr:
                    retval = NotAvailable(mTotalRefPwr) ? nanString + " dBm" : string.Format(valueFormatter, "{0:A4}dBm", mTotalRefPwr);
                    break;

                case ListSequencerSemResults.PSD_Ref:
                    // Availability is decided from mTotalRefPwr rather than mPSDRefLevel. This
                    // prints mPSDRefLevel whenever the total reference power is valid, and the
                    // placeholder when it is NaN after a clear.
                    retval = NotAvailable(mTotalRefPwr) ? nanString + " dBm/Hz" : string.Format(valueFormatter, "{0:A4}dBm/Hz", mPSDRefLevel);
                    break;

                case ListSequencerSemResults.Spectrum_Peak_Ref:
                    // Also gated on mTotalRefPwr rather than on mSpectrumPeakRef itself.
                    retval = NotAvailable(mTotalRefPwr) ? nanString + " dBm" : string.Format(valueFormatter, "{0:A4}dBm", mSpectrumPeakRef);
                    break;

                case ListSequencerSemResults.Peak_Freq_Ref:
                    retval = NotAvailable(mPeakFreqRef) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mPeakFreqRef);
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Rel_Int_Pwr:
                    // Offset letter A corresponds to index 0, B to 1 and so on up to F at 5; every
                    // case below follows this pattern for its own field.
                    retval = NotAvailable(mLowerOffsetRelIntPwr[0]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelIntPwr[0]);
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Int_Pwr:
                    // Example: with MeasType PSDRef and a stored value of -999, this returns "---
                    // dBm/Hz"; with -42.3 it returns the A4 rendering of -42.3 followed by dBm/Hz.
                    retval = NotAvailable(mLowerOffsetAbsIntPwr[0]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsIntPwr[0]);
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Rel_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetRelPeakPwr[0]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[0]);
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsPeakPwr[0]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsPeakPwr[0]);
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Peak_Freq:
                    retval = NotAvailable(mLowerOffsetPeakFreq[0]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mLowerOffsetPeakFreq[0]);
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Rel_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetRelIntPwr[0]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelIntPwr[0]);
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsIntPwr[0]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsIntPwr[0]);
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Rel_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetRelPeakPwr[0]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[0]);
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsPeakPwr[0]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsPeakPwr[0]);
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Peak_Freq:
                    retval = NotAvailable(mUpperOffsetPeakFreq[0]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mUpperOffsetPeakFreq[0]);
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Rel_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetRelIntPwr[1]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelIntPwr[1]);
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsIntPwr[1]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsIntPwr[1]);
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Rel_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetRelPeakPwr[1]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[1]);
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsPeakPwr[1]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsPeakPwr[1]);
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Peak_Freq:
                    retval = NotAvailable(mLowerOffsetPeakFreq[1]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mLowerOffsetPeakFreq[1]);
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Rel_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetRelIntPwr[1]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelIntPwr[1]);
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsIntPwr[1]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsIntPwr[1]);
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Rel_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetRelPeakPwr[1]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[1]);
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsPeakPwr[1]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsPeakPwr[1]);
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Peak_Freq:
                    retval = NotAvailable(mUpperOffsetPeakFreq[1]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mUpperOffsetPeakFreq[1]);
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Rel_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetRelIntPwr[2]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelIntPwr[2]);
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsIntPwr[2]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsIntPwr[2]);
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Rel_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetRelPeakPwr[2]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[2]);
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsPeakPwr[2]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsPeakPwr[2]);
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Peak_Freq:
                    retval = NotAvailable(mLowerOffsetPeakFreq[2]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mLowerOffsetPeakFreq[2]);
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetRelIntPwr[2]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelIntPwr[2]);
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsIntPwr[2]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsIntPwr[2]);
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetRelPeakPwr[2]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[2]);
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsPeakPwr[2]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsPeakPwr[2]);
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Peak_Freq:
                    retval = NotAvailable(mUpperOffsetPeakFreq[2]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mUpperOffsetPeakFreq[2]);
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Rel_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetRelIntPwr[3]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelIntPwr[3]);
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsIntPwr[3]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsIntPwr[3]);
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Rel_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetRelPeakPwr[3]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[3]);
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsPeakPwr[3]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsPeakPwr[3]);
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Peak_Freq:
                    retval = NotAvailable(mLowerOffsetPeakFreq[3]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mLowerOffsetPeakFreq[3]);
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetRelIntPwr[3]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelIntPwr[3]);
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsIntPwr[3]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsIntPwr[3]);
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetRelPeakPwr[3]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[3]);
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsPeakPwr[3]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsPeakPwr[3]);
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Peak_Freq:
                    retval = NotAvailable(mUpperOffsetPeakFreq[3]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mUpperOffsetPeakFreq[3]);
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Rel_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetRelIntPwr[4]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelIntPwr[4]);
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsIntPwr[4]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsIntPwr[4]);
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Rel_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetRelPeakPwr[4]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[4]);
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsPeakPwr[4]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsPeakPwr[4]);
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Peak_Freq:
                    retval = NotAvailable(mLowerOffsetPeakFreq[4]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mLowerOffsetPeakFreq[4]);
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetRelIntPwr[4]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelIntPwr[4]);
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsIntPwr[4]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsIntPwr[4]);
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetRelPeakPwr[4]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[4]);
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsPeakPwr[4]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsPeakPwr[4]);
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Peak_Freq:
                    retval = NotAvailable(mUpperOffsetPeakFreq[4]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mUpperOffsetPeakFreq[4]);
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Rel_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetRelIntPwr[5]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelIntPwr[5]);
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Int_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsIntPwr[5]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsIntPwr[5]);
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Rel_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetRelPeakPwr[5]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[5]);
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Peak_Pwr:
                    retval = NotAvailable(mLowerOffsetAbsPeakPwr[5]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mLowerOffsetAbsPeakPwr[5]);
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Peak_Freq:
                    retval = NotAvailable(mLowerOffsetPeakFreq[5]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mLowerOffsetPeakFreq[5]);
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetRelIntPwr[5]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelIntPwr[5]);
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Int_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsIntPwr[5]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsIntPwr[5]);
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetRelPeakPwr[5]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[5]);
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Peak_Pwr:
                    retval = NotAvailable(mUpperOffsetAbsPeakPwr[5]) ? nanString + " " + measTypeString : string.Format(valueFormatter, "{0:A4}" + measTypeString, mUpperOffsetAbsPeakPwr[5]);
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Peak_Freq:
                    retval = NotAvailable(mUpperOffsetPeakFreq[5]) ? nanString + " Hz" : string.Format(valueFormatter, "{0:A4}Hz", mUpperOffsetPeakFreq[5]);
                    break;

                // Limit deltas are shown in dB; a positive value is what
                // CalculatePassFailTestResults scores as a failure.
                case ListSequencerSemResults.Lower_OffsetA_Limit_Delta:
                    retval = NotAvailable(mLowerOffsetLimitDelta[0]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetLimitDelta[0]);
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Limit_Delta:
                    retval = NotAvailable(mUpperOffsetLimitDelta[0]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetLimitDelta[0]);
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Limit_Delta:
                    retval = NotAvailable(mLowerOffsetLimitDelta[1]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetLimitDelta[1]);
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Limit_Delta:
                    retval = NotAvailable(mUpperOffsetLimitDelta[1]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetLimitDelta[1]);
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Limit_Delta:
                    retval = NotAvailable(mLowerOffsetLimitDelta[2]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetLimitDelta[2]);
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Limit_Delta:
                    retval = NotAvailable(mUpperOffsetLimitDelta[2]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetLimitDelta[2]);
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Limit_Delta:
                    retval = NotAvailable(mLowerOffsetLimitDelta[3]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetLimitDelta[3]);
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Limit_Delta:
                    retval = NotAvailable(mUpperOffsetLimitDelta[3]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetLimitDelta[3]);
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Limit_Delta:
                    retval = NotAvailable(mLowerOffsetLimitDelta[4]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetLimitDelta[4]);
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Limit_Delta:
                    retval = NotAvailable(mUpperOffsetLimitDelta[4]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetLimitDelta[4]);
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Limit_Delta:
                    retval = NotAvailable(mLowerOffsetLimitDelta[5]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mLowerOffsetLimitDelta[5]);
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Limit_Delta:
                    retval = NotAvailable(mUpperOffsetLimitDelta[5]) ? nanString + " dB" : string.Format(valueFormatter, "{0:A4}dB", mUpperOffsetLimitDelta[5]);
                    break;

                default:
                    // Any selector without a case throws here, with the message built in the
                    // invariant culture.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected SEMResultSelection value {0}", resultNumber));
            }
            return retval;
        }

        /// <summary>
        /// Returns one result as a raw double for the same selectors, plus the per-offset pass/fail
        /// verdicts. No availability filtering is applied, so callers receive NaN, infinity or -999
        /// exactly as stored and must test for them themselves.
        /// </summary>
        public double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // Every listed selector overwrites this and unlisted ones throw, so the initial NaN is
            // never what gets returned.
            double retval = double.NaN;

            switch ((ListSequencerSemResults)resultNumber)
            {
                // Returns the -1.0/0.0/1.0 verdict as it is, without the text mapping used by the
                // formatted getter.
                case ListSequencerSemResults.Overall_PassFail:
                    retval = mMeasOverallPassFail;
                    break;

                case ListSequencerSemResults.Total_Ref_Pwr:
                    retval = mTotalRefPwr;
                    break;

                case ListSequencerSemResults.PSD_Ref:
                    retval = mPSDRefLevel;
                    break;

                case ListSequencerSemResults.Spectrum_Peak_Ref:
                    retval = mSpectrumPeakRef;
                    break;

                case ListSequencerSemResults.Peak_Freq_Ref:
                    retval = mPeakFreqRef;
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Rel_Int_Pwr:
                    retval = mLowerOffsetRelIntPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Int_Pwr:
                    retval = mLowerOffsetAbsIntPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Rel_Peak_Pwr:
                    retval = mLowerOffsetRelPeakPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Peak_Pwr:
                    retval = mLowerOffsetAbsPeakPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Peak_Freq:
                    retval = mLowerOffsetPeakFreq[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Rel_Int_Pwr:
                    retval = mUpperOffsetRelIntPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Int_Pwr:
                    retval = mUpperOffsetAbsIntPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Rel_Peak_Pwr:
                    retval = mUpperOffsetRelPeakPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Peak_Pwr:
                    retval = mUpperOffsetAbsPeakPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Peak_Freq:
                    retval = mUpperOffsetPeakFreq[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Rel_Int_Pwr:
                    retval = mLowerOffsetRelIntPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Int_Pwr:
                    retval = mLowerOffsetAbsIntPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Rel_Peak_Pwr:
                    retval = mLowerOffsetRelPeakPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Peak_Pwr:
                    retval = mLowerOffsetAbsPeakPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Peak_Freq:
                    retval = mLowerOffsetPeakFreq[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Rel_Int_Pwr:
                    retval = mUpperOffsetRelIntPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Int_Pwr:
                    retval = mUpperOffsetAbsIntPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Rel_Peak_Pwr:
                    retval = mUpperOffsetRelPeakPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Peak_Pwr:
                    retval = mUpperOffsetAbsPeakPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Peak_Freq:
                    retval = mUpperOffsetPeakFreq[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Rel_Int_Pwr:
                    retval = mLowerOffsetRelIntPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Int_Pwr:
                    retval = mLowerOffsetAbsIntPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Rel_Peak_Pwr:
                    retval = mLowerOffsetRelPeakPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Peak_Pwr:
                    retval = mLowerOffsetAbsPeakPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Peak_Freq:
                    retval = mLowerOffsetPeakFreq[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Int_Pwr:
                    retval = mUpperOffsetRelIntPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Int_Pwr:
                    retval = mUpperOffsetAbsIntPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Peak_Pwr:
                    retval = mUpperOffsetRelPeakPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Peak_Pwr:
                    retval = mUpperOffsetAbsPeakPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Peak_Freq:
                    retval = mUpperOffsetPeakFreq[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Rel_Int_Pwr:
                    retval = mLowerOffsetRelIntPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Int_Pwr:
                    retval = mLowerOffsetAbsIntPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Rel_Peak_Pwr:
                    retval = mLowerOffsetRelPeakPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Peak_Pwr:
                    retval = mLowerOffsetAbsPeakPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Peak_Freq:
                    retval = mLowerOffsetPeakFreq[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Int_Pwr:
                    retval = mUpperOffsetRelIntPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Int_Pwr:
                    retval = mUpperOffsetAbsIntPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Peak_Pwr:
                    retval = mUpperOffsetRelPeakPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Peak_Pwr:
                    retval = mUpperOffsetAbsPeakPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Peak_Freq:
                    retval = mUpperOffsetPeakFreq[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Rel_Int_Pwr:
                    retval = mLowerOffsetRelIntPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Int_Pwr:
                    retval = mLowerOffsetAbsIntPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Rel_Peak_Pwr:
                    retval = mLowerOffsetRelPeakPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Peak_Pwr:
                    retval = mLowerOffsetAbsPeakPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Peak_Freq:
                    retval = mLowerOffsetPeakFreq[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Int_Pwr:
                    retval = mUpperOffsetRelIntPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Int_Pwr:
                    retval = mUpperOffsetAbsIntPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Peak_Pwr:
                    retval = mUpperOffsetRelPeakPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Peak_Pwr:
                    retval = mUpperOffsetAbsPeakPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Peak_Freq:
                    retval = mUpperOffsetPeakFreq[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Rel_Int_Pwr:
                    retval = mLowerOffsetRelIntPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Int_Pwr:
                    retval = mLowerOffsetAbsIntPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Rel_Peak_Pwr:
                    retval = mLowerOffsetRelPeakPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Peak_Pwr:
                    retval = mLowerOffsetAbsPeakPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Peak_Freq:
                    retval = mLowerOffsetPeakFreq[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Int_Pwr:
                    retval = mUpperOffsetRelIntPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Int_Pwr:
                    retval = mUpperOffsetAbsIntPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Peak_Pwr:
                    retval = mUpperOffsetRelPeakPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Peak_Pwr:
                    retval = mUpperOffsetAbsPeakPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Peak_Freq:
                    retval = mUpperOffsetPeakFreq[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Limit_Delta:
                    retval = mLowerOffsetLimitDelta[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Limit_Delta:
                    retval = mUpperOffsetLimitDelta[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Limit_Delta:
                    retval = mLowerOffsetLimitDelta[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Limit_Delta:
                    retval = mUpperOffsetLimitDelta[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Limit_Delta:
                    retval = mLowerOffsetLimitDelta[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Limit_Delta:
                    retval = mUpperOffsetLimitDelta[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Limit_Delta:
                    retval = mLowerOffsetLimitDelta[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Limit_Delta:
                    retval = mUpperOffsetLimitDelta[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Limit_Delta:
                    retval = mLowerOffsetLimitDelta[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Limit_Delta:
                    retval = mUpperOffsetLimitDelta[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Limit_Delta:
                    retval = mLowerOffsetLimitDelta[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Limit_Delta:
                    retval = mUpperOffsetLimitDelta[5];
                    break;
                // The per-offset verdicts are reachable only through this method; indices 0 to 5
                // cover offsets A to F.
                case ListSequencerSemResults.Lower_OffsetA_Limit_PassFail:
                    retval = mLowerOffsetLimitPassFail[0];
                    break;
                case ListSequencerSemResults.Upper_OffsetA_Limit_PassFail:
                    retval = mUpperOffsetLimitPassFail[0];
                    break;
                case ListSequencerSemResults.Lower_OffsetB_Limit_PassFail:
                    retval = mLowerOffsetLimitPassFail[1];
                    break;
                case ListSequencerSemResults.Upper_OffsetB_Limit_PassFail:
                    retval = mUpperOffsetLimitPassFail[1];
                    break;
                case ListSequencerSemResults.Lower_OffsetC_Limit_PassFail:
                    retval = mLowerOffsetLimitPassFail[2];
                    break;
                case ListSequencerSemResults.Upper_OffsetC_Limit_PassFail:
                    retval = mUpperOffsetLimitPassFail[2];
                    break;
                case ListSequencerSemResults.Lower_OffsetD_Limit_PassFail:
                    retval = mLowerOffsetLimitPassFail[3];
                    break;
                case ListSequencerSemResults.Upper_OffsetD_Limit_PassFail:
                    retval = mUpperOffsetLimitPassFail[3];
                    break;
                case ListSequencerSemResults.Lower_OffsetE_Limit_PassFail:
                    retval = mLowerOffsetLimitPassFail[4];
                    break;
                case ListSequencerSemResults.Upper_OffsetE_Limit_PassFail:
                    retval = mUpperOffsetLimitPassFail[4];
                    break;
                case ListSequencerSemResults.Lower_OffsetF_Limit_PassFail:
                    retval = mLowerOffsetLimitPassFail[5];
                    break;
                case ListSequencerSemResults.Upper_OffsetF_Limit_PassFail:
                    retval = mUpperOffsetLimitPassFail[5];
                    break;
                // Unlisted selectors throw, the same way as in the formatted getter.
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected SEMResultSelection value {0}", resultNumber));
            }
            return retval;
        }

        /// <summary>
        /// Pushes the settings gathered by Prepare into the engine, property by property, together
        /// with the offset table and the trace buffer. Values are read from the fields at call
        /// time, so run Prepare first and call this again after any later Prepare. Returns true on
        /// every path.
        /// </summary>
        public bool SetupMeasEngine()
        {
            WLANCombinedSEMMeasEngine spectralEmissionMask = mMeasEngine;
            // The engine receives the SweepParms object that CreateSweepParams fills; its center
            // frequency and span are also passed separately below.
            spectralEmissionMask.SweepParams = mSweepParams;
            // Set to zero on every setup.
            spectralEmissionMask.CalcRefTraceLength = 0;
            // Channel values are the raw settings read in GetParameters, not the widened span or
            // narrowed RBW used for the sweep.
            spectralEmissionMask.ChanIntegBw = mChanIntegBW;
            spectralEmissionMask.ChanResBw = mChanResBW;
            spectralEmissionMask.ChanFilterType = mChanFilterType;
            spectralEmissionMask.ChanSpan = mChanSpan;
            spectralEmissionMask.ChanNoiseBwRatio = mChanNoiseBwRatio;
            spectralEmissionMask.ChanPwrRefState = mChanPwrRefState;
            spectralEmissionMask.ChanPwrRef = mChanPwrRef;
            spectralEmissionMask.ChanPsdRef = mChanPsdRef;
            spectralEmissionMask.ChanPeakRef = mChanPeakRef;

            // The same array object that was read in GetParameters, so the engine sees the exact
            // offset definitions that set the enable flags.
            spectralEmissionMask.OffsetParametersTable = mOffsetParametersTable;

            // EngineSpan is the widened mSpan carried by mSweepParams, whereas ChanSpan above is
            // the unwidened channel span.
            spectralEmissionMask.CenterFrequency = mSweepParams.CenterFrequency;
            spectralEmissionMask.EngineSpan = mSweepParams.Span;
            // Derived in Prepare from mSpan, so it goes stale if mSpan changes without another
            // Prepare.
            spectralEmissionMask.MinSpan = mMinSpan;

            spectralEmissionMask.RrcFilterState = mRrcFilterState;
            spectralEmissionMask.RrcFilterAlpha = mRrcFilterAlpha;
            spectralEmissionMask.MeasType = mMeasType;
            // set the memory segment variable that is used to
            // pass trace data from the MAC(s) to the measurement engine
            spectralEmissionMask.TraceDataArraySegmentFloat = TraceDataArraySegmentFloat;

            return true;
        }

        /// <summary>
        /// Treats NaN, positive or negative infinity and exactly -999.0 as no result. Any other
        /// finite value, including 0.0, counts as available.
        /// </summary>
        private static bool NotAvailable(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || (value == (-999.0)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Integer overload that recognises only -999.
        /// </summary>
        private static bool NotAvailable(int value)
        {
            if (value == -999)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Resets the overall and per-offset verdicts, total reference power and reference peak
        /// frequency, then asks the engine to clear its own results. The offset value arrays,
        /// mPSDRefLevel and mSpectrumPeakRef keep their contents. The formatted getter still hides
        /// the reference levels because it keys them on mTotalRefPwr, but GetMeasurementResult
        /// returns the values that were kept.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mMeasOverallPassFail = -1.0;
            mTotalRefPwr = double.NaN;
            mPeakFreqRef = double.NaN;

            // Loop bound matches the 12-entry verdict arrays.
            for (int i = 0; i < 12; i++)
            {
                mLowerOffsetLimitPassFail[i] = -1.0;
                mUpperOffsetLimitPassFail[i] = -1.0;
            }
            WLANCombinedSEMMeasEngine spectralEMaskEngine = mMeasEngine;
            // Requires mMeasEngine to be set already, which is why the constructor creates the
            // engine before clearing.
            spectralEMaskEngine.ClearResults();
        }

        /// <summary>
        /// Fills mSweepParams for a swept-IF acquisition centered on mFrequency, using the
        /// detector, RBW shape, RBW, span and VBW stored by GetParameters. All remaining front-end
        /// and trigger fields get the same fixed values on every call.
        /// </summary>
        private void CreateSweepParams()
        {
            mSweepParams.AcquisitionTech = AcquisitionTech.SweptIF;
            mSweepParams.CenterFrequency = mFrequency;
            // Requests 3001 trace points per sweep.
            mSweepParams.DataAmount = 3001;
            mSweepParams.Detector1 = mDetector;
            mSweepParams.FftPerSpan = 1;
            // FFT width is the largest IF bandwidth that SampleRateConstants reports for this
            // center frequency, with one FFT per span.
            mSweepParams.FftWidth = SampleRateConstants.GetMaxIFBW(mFrequency);

            mSweepParams.RbwShape = mRbwShape;
            mSweepParams.ResolutionBW = mResolutionBW;
            mSweepParams.Span = mSpan;
            // Video filtering averages in voltage.
            mSweepParams.VbwAvgType1 = AverageType.Voltage;
            mSweepParams.VideoBW1 = mVideoBW;
            // Front end fixed at 0 total attenuation with the preamplifier off, while PreampBand
            // is still set to Low.
            mSweepParams.TotalAtten = 0;
            mSweepParams.PreampState = false;
            mSweepParams.PreampBand = PreampBand.Low;
            mSweepParams.PhaseNoiseOpt = PhaseNoiseOpt.PNMax;

            // IF gains are fixed low. The input settings that follow select AC coupling, a 10e6 Hz
            // external reference frequency and the RF input.
            mSweepParams.SweptIfGain = LowHigh.Low;
            mSweepParams.FftIfGain = FftIfGainUI.Low;
            ((ISAInputOutputProperties)mSweepParams.SAInputOutputs).DCCoupled = false;
            ((ISAInputOutputProperties)mSweepParams.SAInputOutputs).ExternalReferenceFrequency = 10.0e6;
            ((ISAInputOutputProperties)mSweepParams.SAInputOutputs).RFSignalInput = RFSignalInput.RFInput;
            mSweepParams.RflOffset = 0;
            mSweepParams.ExtAmpGain = 0;
            // Trigger is immediate; delay, level and slope are still given fixed values of 0, 0
            // and Positive.
            mSweepParams.TriggerType = TriggerSource.Immediate;
            mSweepParams.TriggerDelay = 0;
            mSweepParams.TriggerLevel = 0;
            mSweepParams.TriggerSlope = Slope.Positive;
        }

        /// <summary>
        /// Left empty: this descriptor adds no variables of its own and reads existing ones through
        /// m_Variables.
        /// </summary>
        protected override void ConstructVariables()
        {
        }
    }
}
