/*
 * Configures and reads out a spectrum emission measurement built from channel settings and an
 * offset table whose entries each have a lower and an upper side. Prepare loads those settings
 * from the variables store, widens the span, picks the narrowest and widest RBW over enabled
 * offsets and sets per-side enable flags. SetupMeasEngine then passes the raw settings and the
 * same table to a SEMMeasEngine. After a sweep, the engine's per-slot results are copied into
 * lower and upper arrays, judged into -1/0/1 pass/fail codes and averaged across descriptors.
 * Results are read back by enum number as doubles, text or a float trace.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using Agilent.TMFrameworkInternal;
using Keysight.Ccl.Api.UI.Scpi;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.GPSA;
using Agilent.SA.Utils;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Holds one measurement's settings and results. Per-offset results live in parallel arrays
    /// indexed by offset number, with lower and upper sides kept separately. The engine is reached
    /// only through the base mMeasEngine field cast to SEMMeasEngine, so that field must hold a
    /// SEMMeasEngine whenever any method here runs.
    /// </summary>
    public class SEMMeasurementDescriptor : VariableRBWSpectralMeasDescriptorBase
    {
        /// <summary>
        /// Exposes the working trace segment itself, not a copy. It is null after
        /// CleareMergedSpectrum runs, which CalculateAverages does at its end, so after averaging
        /// the values are only available through GetMeasurementResultArray. The setter replaces the
        /// reference without releasing the previous segment.
        /// </summary>
        public ArraySegmentEx<float> WlanRbw100KSemTrace
        {
            set { m_wlanRbw100kSemTrace = value; }
            get { return m_wlanRbw100kSemTrace; }
        }

        /// <summary>
        /// FFT normalization factor associated with Flattop window
        /// </summary>
        protected static readonly double FFT_NormFactor_Flattop = 1.013;

        protected static readonly double FFT_NormFactor_Guassian = 1.0559;

        protected static readonly double NoiseBW_Factor_Default = 1.06;
      

        /// <summary>
        /// The WLAN flag is fixed for the life of the descriptor: it is stored here and pushed to
        /// the engine once, and later methods read only the stored copy. Until a collect, the
        /// overall pass/fail reads -1 and the total reference power reads NaN, because of the reset
        /// at the end.
        /// </summary>
        public SEMMeasurementDescriptor ( IAnalysisStepCompletion analysisStep, IVariables macVariables, System.Collections.Hashtable platformConfig, double frequency, bool outputWlanSemTraceRbw100K = false)
            : base( 
                    ListSequencerMeasBitMap.Spectrum,
                    analysisStep,
                    macVariables,
                    frequency
            )
        {
            // Must come before the IsWlanMode assignment and DoClearMeasurementResults. Both cast
            // mMeasEngine to SEMMeasEngine and use it, so they would throw if it were still null.
            mMeasEngine = SEMMeasEngine.CreateInstance( this.mMeasurementName, platformConfig );
            m_AmplitudeCorrections = new AmplitudeCorrections();
            m_outputWlanSemTraceRbw100k = outputWlanSemTraceRbw100K;
            ((SEMMeasEngine)this.mMeasEngine).IsWlanMode = outputWlanSemTraceRbw100K;
            // Puts the pass/fail codes at -1 and the total reference power and peak reference
            // frequency at NaN, then clears the engine; ClearMeasurementResults performs the same
            // reset.
            DoClearMeasurementResults();
        }


        /// <summary>
        /// Derives the acquisition requirements for this measurement. The steps run in a fixed
        /// order because each one reads fields the previous one fills: first the offset table and
        /// channel settings, then the per-side enable flags, then span cooperation and the sweep
        /// directive, and last the noise bandwidth, which the caller receives through
        /// maxRequiredIFBWNoise.
        /// </summary>
        public override void Prepare( ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise )
        {

            // Loads mOffsetParametersTable first. GetOffsetValid, CalculateIFBWNoise and the span
            // and RBW helpers all iterate that table and would throw on a null reference if it
            // were not set.
            GetParameters();

            // Recomputed on every Prepare, so a change to an offset's State or side affects
            // pass/fail and averaging only after the next Prepare.
            GetOffsetValid();

            // Runs after mSpan, mResolutionBW and mMaximumResBW hold the values GetParameters
            // derived from the offset table.
            GetSpanForCooperation();

            // The first two out parameters are filled by this base-class step; the third comes
            // from CalculateIFBWNoise below.
            CreateDirectiveAndSweepParams( out minRequiredSampleInterval, out minRequiredIFBW );

            maxRequiredIFBWNoise = CalculateIFBWNoise();
        }

        /// <summary>
        /// Returns the widest bandwidth the IF path must pass: the channel integration bandwidth
        /// or, if larger, the product MeasBw × ResBw of any enabled offset. Example: ChanIntegBw
        /// 3.84e6 and one enabled offset with MeasBw 50 and ResBw 100e3 give 5e6, because 50 ×
        /// 100e3 exceeds 3.84e6. With that offset disabled, the result stays 3.84e6.
        /// </summary>
        private double CalculateIFBWNoise()
        {
            double ret = this.mChanIntegBW;
            foreach ( Agilent.SA.MAC.Sem.OffsetParameters tmp in mOffsetParametersTable )
            {
                // Disabled offsets never widen the result, whatever their bandwidth values.
                if ( tmp.State )
                {
                    ret = Math.Max( tmp.MeasBw * tmp.ResBw, ret );
                }
            }
            return ret;
        }


        /// <summary>
        /// Splits each offset's side setting into two flags. Lower is enabled when the offset is on
        /// and its side is not Pos; upper is enabled when it is on and its side is not Neg. So Neg
        /// enables lower only, Pos enables upper only, and any other side value enables both. An
        /// offset with State false enables neither.
        /// </summary>
        private void GetOffsetValid()
        {
            // Indexes the table directly, so it must have at least MAX_NUM_OFFSET_PAIRS entries; a
            // shorter array throws IndexOutOfRangeException here.
            for ( int i = 0; i < Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS; i++ )
            {
                mLowerOffsetLimitEnabled[i] = this.mOffsetParametersTable[i].State
                                              && ( Agilent.SA.MAC.Sem.OffsetSide.Pos != this.mOffsetParametersTable[i].OffsetSide );


                mUpperOffsetLimitEnabled[i] = this.mOffsetParametersTable[i].State
                                              && ( Agilent.SA.MAC.Sem.OffsetSide.Neg != this.mOffsetParametersTable[i].OffsetSide );
            }
        }

        /// <summary>
        /// Per-offset enable flags written only by GetOffsetValid. CalculatePassFailTestResults and
        /// CalculateAverages read this descriptor's flags, not those of other descriptors, to
        /// decide which sides to judge and average.
        /// </summary>
        private bool[] mLowerOffsetLimitEnabled = new bool[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        /// <summary>
        /// Upper-side counterpart. A side disabled here gets pass/fail code -1 and keeps its
        /// previous values through averaging.
        /// </summary>
        private bool[] mUpperOffsetLimitEnabled = new bool[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];

        /// <summary>
        /// Extract Variable Values
        /// </summary>
        private void GetParameters()
        {
            // Unboxing casts on the variable values throw InvalidCastException if a value is
            // stored as another type, for example a boxed int where a double is expected. The
            // array cast here does not copy, so this descriptor and, after setup, the engine share
            // the array object the Value property returned.
            mOffsetParametersTable = (Agilent.SA.MAC.Sem.OffsetParameters[])this.m_Variables["OffsetParametersTable"].Value;

            // mSpan becomes the larger of the channel span and twice the stop frequency of each
            // enabled offset, so the acquisition reaches the outermost enabled offset on both
            // sides of the center.
            this.mSpan = CalculateMeasSpan((double)this.m_Variables["ChanSpan"].Value);
            // mResolutionBW becomes the narrowest RBW among the channel and all enabled offsets,
            // so mResolutionBW ≤ ChanResBw ≤ mMaximumResBW holds once this block finishes.
            this.mResolutionBW = CalculateRBW((double)this.m_Variables["ChanResBw"].Value);
            // It starts from the channel RBW setting, not the narrowed mResolutionBW.
            this.mMaximumResBW = CalculateMaximumRBW();
            // Video bandwidth and noise-bandwidth ratio are taken as set for the channel; the
            // offsets do not modify them.
            this.mVideoBW = (double)this.m_Variables["ChanVideoBw"].Value;
            this.mNoiseBWRatio = (double)this.m_Variables["ChanNoiseBwRatio"].Value;
            // The filter-type variable is unboxed here as RbwShape for the sweep settings and
            // again below as Sem.FilterType for the engine. Both casts must succeed against the
            // same stored value.
            this.mRbwShape = (RbwShape)this.m_Variables["ChanFilterType"].Value;
            // The stored DetectorMode is translated to the sweep's Detector enum; unlisted modes
            // fall back to the average detector.
            this.mDetector = MapDetector((DetectorMode)this.m_Variables["ChannelDetector"].Value);



            // The raw channel values are kept apart from the derived mSpan and mResolutionBW.
            // SetupMeasEngineParameters passes these unmodified settings to the engine, while the
            // derived ones shape the acquisition.
            mChanSpan = (double)this.m_Variables["ChanSpan"].Value;
            mChanIntegBW = (double)this.m_Variables["ChanIntegBw"].Value;
            mChanResBW = (double)this.m_Variables["ChanResBw"].Value;
            mChanFilterType = (Sem.FilterType)this.m_Variables["ChanFilterType"].Value;
            mChanNoiseBwRatio = (double)this.m_Variables["ChanNoiseBwRatio"].Value;
            // Reference settings: a fixed power reference with its on/off state, plus PSD and peak
            // references. All are forwarded as they are to the engine.
            mChanPwrRef = (double)this.m_Variables["ChanPwrRef"].Value;
            mChanPeakRef = (double)this.m_Variables["ChanPeakRef"].Value;
            mChanPwrRefState = (bool)this.m_Variables["ChanPwrRefState"].Value;
            mChanPsdRef = (double)this.m_Variables["ChanPSDRef"].Value;
            // RRC filter state and roll-off alpha are read here and only forwarded to the engine.
            mRrcFilterState = (bool)this.m_Variables["RrcFilterState"].Value;
            mRrcFilterAlpha = (double)this.m_Variables["RrcFilterAlpha"].Value;
            // MeasType also controls text formatting: PSDRef switches absolute offset powers from
            // dBm to dBm/Hz in GetFormattedMeasurementResult.
            mMeasType = (Sem.RefType)this.m_Variables["MeasType"].Value;
        }

        /// <summary>
        /// Calculates the final measurement span required by the overall measurement
        /// </summary>
        /// <param name="initialSpan"></param>
        /// <returns></returns>
        private double CalculateMeasSpan( double initialSpan )
        {
            // Each enabled offset's StopFreq is doubled because the span covers both sides of the
            // center. Example: channel span 10e6 with enabled offsets stopping at 4e6 and 12.5e6
            // gives 25e6; the 4e6 offset needs only 8e6 and changes nothing. With no enabled
            // offsets, the channel span is returned as given. A null table throws
            // NullReferenceException at the foreach.
            foreach ( Agilent.SA.MAC.Sem.OffsetParameters tmp in mOffsetParametersTable )
            {
                if ( tmp.State && initialSpan < tmp.StopFreq * 2 )
                {
                    initialSpan = tmp.StopFreq * 2;
                }
            }
            return initialSpan;
        }

        /// <summary>
        /// Returns the minimum of the channel RBW and every enabled offset's ResBw. Example: a
        /// channel RBW of 30e3 with enabled offsets at 100e3 and 10e3 returns 10e3; a disabled
        /// offset at 1e3 is ignored. With no enabled offsets the channel value comes back
        /// unchanged.
        /// </summary>
        private double CalculateRBW( double initialRBW )
        {
            foreach ( Agilent.SA.MAC.Sem.OffsetParameters tmp in mOffsetParametersTable )
            {
                if ( tmp.State && ( initialRBW > tmp.ResBw ) )
                {
                    initialRBW = tmp.ResBw;
                }
            }
            return initialRBW;
        }

        /// <summary>
        /// Returns the widest RBW among the channel RBW setting and all enabled
        /// offsets.
        /// </summary>
        private double CalculateMaximumRBW()
        {
            // Reads ChanResBw again from the variables store instead of taking a parameter.
            // Example: a channel RBW of 30e3 with enabled offsets at 100e3 and 1e6 returns 1e6;
            // with every offset disabled it returns 30e3.
            double ret = (double)this.m_Variables["ChanResBw"].Value;
            foreach ( Agilent.SA.MAC.Sem.OffsetParameters tmp in mOffsetParametersTable )
            {
                if ( tmp.State && ( ret < tmp.ResBw ) )
                {
                    ret = tmp.ResBw;
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps the stored detector mode onto the sweep's Detector values one to one for the nine
        /// listed modes. Every other mode maps to average, so the switch always assigns detector
        /// before returning.
        /// </summary>
        private Detector MapDetector( PhysicsEnums.DetectorMode initialDetector )
        {
            Detector detector;

            switch ( initialDetector )
            {
                case PhysicsEnums.DetectorMode.Average:
                    detector = Detector.Av;
                    break;

                case PhysicsEnums.DetectorMode.Peak:
                    detector = Detector.Pos;
                    break;

                case PhysicsEnums.DetectorMode.NegativePeak:
                    detector = Detector.Neg;
                    break;

                case PhysicsEnums.DetectorMode.Sample:
                    detector = Detector.Smp;
                    break;

                case PhysicsEnums.DetectorMode.RosenFell:
                    detector = Detector.PosNegSmpAv;
                    break;

                case PhysicsEnums.DetectorMode.MaxMin:
                    detector = Detector.MaxMin;
                    break;

                case PhysicsEnums.DetectorMode.QuasiPeak:
                    detector = Detector.EmiPeak;
                    break;

                case PhysicsEnums.DetectorMode.RmsAverage:
                    detector = Detector.EmiRms;
                    break;

                case PhysicsEnums.DetectorMode.EmiAverage:
                    detector = Detector.EmiAv;
                    break;

                // A DetectorMode value not listed above measures with the average detector rather
                // than raising an error.
                default:
                    detector = Detector.Av;
                    break;
            }

            return detector;
        }


        /// <summary>
        /// Copies one sweep's results out of the engine. The engine's per-slot arrays are laid out
        /// in pairs starting at slot 2: offset i's lower side is at 2(i+1) and its upper side at
        /// 2(i+1)+1, so slots 0 and 1 are never read here. Example: offset 0 reads slots 2 and 3,
        /// offset 1 reads 4 and 5. All sides are copied whether enabled or not; enablement only
        /// matters later, for pass/fail and averaging.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            SEMMeasEngine measEngine = (SEMMeasEngine)mMeasEngine;


            // Integrity flags are ORed in, so a flag raised by the engine stays set in
            // mMeasurementIntegrity until something outside this method clears it.
            this.mMeasurementIntegrity |= measEngine.Integrity;
            // The engine's PeakFreqRefLevel feeds mSpectrumPeakRef, while its PeakFreqRef feeds
            // mPeakFreqRef, which is formatted in Hz.
            mTotalRefPwr = measEngine.TotalRefPwr;
            mPeakFreqRef = measEngine.PeakFreqRef;
            mPSDRefLevel = measEngine.PSDRefLevel;
            mSpectrumPeakRef = measEngine.PeakFreqRefLevel;


            // The engine arrays must have at least 2 × MAX_NUM_OFFSET_PAIRS + 2 entries, or the
            // last upper-side read throws.
            for ( int i = 0; i < Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS; i++ )
            {
                this.mLowerOffsetRelIntPwr[i] = measEngine.OffsetRelIntPwr[2 * ( i + 1 )];
                this.mLowerOffsetAbsIntPwr[i] = measEngine.OffsetAbsIntPwr[2 * ( i + 1 )];
                this.mLowerOffsetRelPeakPwr[i] = measEngine.OffsetRelPeakPwr[2 * ( i + 1 )];
                this.mLowerOffsetAbsPeakPwr[i] = measEngine.OffsetAbsPeakPwr[2 * ( i + 1 )];
                this.mLowerOffsetPeakFreq[i] = measEngine.OffsetPeakFreq[2 * ( i + 1 )];
                this.mLowerOffsetLimitDelta[i] = measEngine.OffsetLimitDelta[2 * ( i + 1 )];
                this.mUpperOffsetRelIntPwr[i] = measEngine.OffsetRelIntPwr[2 * ( i + 1 ) + 1];
                this.mUpperOffsetAbsIntPwr[i] = measEngine.OffsetAbsIntPwr[2 * ( i + 1 ) + 1];
                this.mUpperOffsetRelPeakPwr[i] = measEngine.OffsetRelPeakPwr[2 * ( i + 1 ) + 1];
                this.mUpperOffsetAbsPeakPwr[i] = measEngine.OffsetAbsPeakPwr[2 * ( i + 1 ) + 1];
                this.mUpperOffsetPeakFreq[i] = measEngine.OffsetPeakFreq[2 * ( i + 1 ) + 1];
                this.mUpperOffsetLimitDelta[i] = measEngine.OffsetLimitDelta[2 * ( i + 1 ) + 1];
            }

            // The trace is gathered only for Push or None cooperation. For any other cooperation
            // type, both trace fields keep whatever they held before, and no NaN placeholder is
            // written.
            if (CooperationType == Agilent.SA.Types.ListSequencerCooperationType.Push
                || CooperationType == Agilent.SA.Types.ListSequencerCooperationType.None)
            {
                // The flag set at construction, not the engine's current IsWlanMode, decides
                // whether the trace is collected.
                if (m_outputWlanSemTraceRbw100k)
                {
                    // A null or empty engine trace goes to the else branch, which stores
                    // one-element NaN placeholders instead.
                    if (null != measEngine.WlanSemTraceRbw100K
                        && measEngine.WlanSemTraceRbw100K.Length > 0)
                    {
                        if (null == m_wlanRbw100kSemTrace)
                        {
                            m_wlanRbw100kSemTrace = new ArraySegmentEx<float>();
                        }

                        // The segment is reallocated only when its capacity differs from the
                        // incoming length, so repeated sweeps of equal length reuse the same
                        // buffer.
                        if (m_wlanRbw100kSemTrace.MaxLength
                            != measEngine.WlanSemTraceRbw100K.Length)
                        {
                            AllocSegment<float>(m_wlanRbw100kSemTrace,
                                measEngine.WlanSemTraceRbw100K.Length);
                        }
                        // The segment copy is the buffer CalculateAverages works with for this
                        // descriptor; the plain array below holds the same values separately.
                        m_wlanRbw100kSemTrace.CopyFrom(measEngine.WlanSemTraceRbw100K);

                        // A second, plain copy is kept because CleareMergedSpectrum releases the
                        // segment; this array survives that. It is what GetMeasurementResultArray
                        // returns and what CalculateAverages reads from other descriptors. It is
                        // reused in place when the length is unchanged, so an array a caller got
                        // earlier sees the new values.
                        if (null == m_wlanRbw100kSemTraceResult
                            || m_wlanRbw100kSemTraceResult.Length != measEngine.WlanSemTraceRbw100K.Length)
                        {
                            m_wlanRbw100kSemTraceResult = new float[measEngine.WlanSemTraceRbw100K.Length];
                        }
                        for (int k = 0; k < measEngine.WlanSemTraceRbw100K.Length; k++)
                        {
                            m_wlanRbw100kSemTraceResult[k] = measEngine.WlanSemTraceRbw100K[k];
                        }
                    }
                    else
                    {
                        // Fallback for a missing trace: both the segment and the array become a
                        // single NaN element, so readers always get a non-empty array with a
                        // distinct no-data value. A fresh segment is created each time rather than
                        // reusing the existing one.
                        m_wlanRbw100kSemTrace = new ArraySegmentEx<float>();
                        AllocSegment<float>(m_wlanRbw100kSemTrace, 1);
                        m_wlanRbw100kSemTrace[0] = float.NaN;
                        m_wlanRbw100kSemTraceResult = new float[1];
                        m_wlanRbw100kSemTraceResult[0] = float.NaN;
                    }
                }
            }
        }

        /// <summary>
        /// Judges every enabled side against its limit delta and encodes each as -1 (not tested), 0
        /// (pass) or 1 (fail). The overall code starts at -1, drops to 0 at the first passing
        /// enabled side and becomes 1 at any failing one, which no later pass undoes. Example:
        /// lower delta -3 and upper delta 0.5 on one enabled offset give codes 0 and 1, overall 1,
        /// and the method returns true. With no enabled sides everything stays -1 and it returns
        /// false.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            this.mMeasOverallPassFail = -1.0;

            for ( int i = 0; i < Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS; i++ )
            {
                if ( mLowerOffsetLimitEnabled[i] )
                {
                    // Only a strictly positive delta fails; exactly 0.0 passes. A NaN delta also
                    // passes, since NaN > 0.0 is false.
                    if ( this.mLowerOffsetLimitDelta[i] > 0.0 )
                    {
                        this.mMeasOverallPassFail = 1.0;
                        this.mLowerOffsetLimitPassFail[i] = 1.0;
                    }
                    else
                    {
                        this.mLowerOffsetLimitPassFail[i] = 0.0;
                        // The overall code moves from -1 to 0 only if nothing has failed yet; a 1
                        // already set stays 1.
                        if ( this.mMeasOverallPassFail == -1.0 )
                        {
                            this.mMeasOverallPassFail = 0.0;
                        }
                    }
                }
                else
                {
                    // A disabled side is marked -1 regardless of any delta the engine reported for
                    // it.
                    this.mLowerOffsetLimitPassFail[i] = -1.0;
                }

                if ( mUpperOffsetLimitEnabled[i] )
                {
                    if ( this.mUpperOffsetLimitDelta[i] > 0.0 )
                    {
                        this.mMeasOverallPassFail = 1.0;
                        this.mUpperOffsetLimitPassFail[i] = 1.0;
                    }
                    else
                    {
                        // Same rule as for the lower side: a pass never overrides an overall fail.
                        if ( this.mMeasOverallPassFail == -1.0 )
                        {
                            this.mMeasOverallPassFail = 0.0;
                        }
                        this.mUpperOffsetLimitPassFail[i] = 0.0;
                    }
                }
                else
                {
                    this.mUpperOffsetLimitPassFail[i] = -1.0;
                }
            }

            // Overall -1 and 0 both return false, so false does not tell "nothing tested" from
            // "all passed"; Overall_PassFail keeps the distinction.
            if ( this.mMeasOverallPassFail == 1.0 )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Folds a list of descriptors into this one, element by element, with numAvg counting 1,
        /// 2, 3 and so on as each is passed to AveragingRemove.DoAverage. Integrated powers and
        /// limit deltas use Logarithmic averaging; peak powers, the spectrum peak and the peak
        /// reference frequency use MaxHold. This descriptor's enable flags decide which sides are
        /// averaged, and disabled sides keep their current values. mPSDRefLevel is not averaged and
        /// keeps this descriptor's collected value.
        /// </summary>
        public override void CalculateAverages( List<MeasurementDescriptorBase> measurements )
        {
            int numAvg = 0;
            SEMMeasEngine meanMeasEng = (SEMMeasEngine)( this.mMeasEngine );

            // The foreach declares SEMMeasurementDescriptor, so each list element is cast and any
            // other descriptor type throws InvalidCastException.
            foreach ( SEMMeasurementDescriptor measDescr in measurements )
            {
                numAvg++;

                mTotalRefPwr = AveragingRemove.DoAverage( measDescr.mTotalRefPwr, mTotalRefPwr, numAvg, AveragingMethod.Logarithmic );
                mSpectrumPeakRef = AveragingRemove.DoAverage( measDescr.mSpectrumPeakRef, mSpectrumPeakRef, numAvg, AveragingMethod.MaxHold );
                mPeakFreqRef = AveragingRemove.DoAverage( measDescr.mPeakFreqRef, mPeakFreqRef, numAvg, AveragingMethod.MaxHold );

                for ( int i = 0; i < Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS; i++ )
                {
                    if ( this.mLowerOffsetLimitEnabled[i] )
                    {
                        this.mLowerOffsetAbsPeakPwr[i] = AveragingRemove.DoAverage( measDescr.mLowerOffsetAbsPeakPwr[i], mLowerOffsetAbsPeakPwr[i], numAvg, AveragingMethod.MaxHold );
                        this.mLowerOffsetRelIntPwr[i] = AveragingRemove.DoAverage( measDescr.mLowerOffsetRelIntPwr[i], mLowerOffsetRelIntPwr[i], numAvg, AveragingMethod.Logarithmic );
                        this.mLowerOffsetAbsIntPwr[i] = AveragingRemove.DoAverage( measDescr.mLowerOffsetAbsIntPwr[i], mLowerOffsetAbsIntPwr[i], numAvg, AveragingMethod.Logarithmic );
                        this.mLowerOffsetRelPeakPwr[i] = AveragingRemove.DoAverage( measDescr.mLowerOffsetRelPeakPwr[i], mLowerOffsetRelPeakPwr[i], numAvg, AveragingMethod.MaxHold );
                        // The peak frequency is copied from the element only when the held abs
                        // peak power now equals that element's value exactly, so it follows the
                        // peak that was kept. On equal peaks the later element's frequency wins.
                        // The frequency itself is never averaged.
                        if ( this.mLowerOffsetAbsPeakPwr[i] == measDescr.mLowerOffsetAbsPeakPwr[i] )
                        {
                            this.mLowerOffsetPeakFreq[i] = measDescr.mLowerOffsetPeakFreq[i];
                        }
                        // Limit deltas are averaged logarithmically like powers;
                        // CalculatePassFailTestResults, if called afterwards, judges these
                        // averaged deltas.
                        this.mLowerOffsetLimitDelta[i] = AveragingRemove.DoAverage( measDescr.mLowerOffsetLimitDelta[i], mLowerOffsetLimitDelta[i], numAvg, AveragingMethod.Logarithmic );
                    }

                    if ( this.mUpperOffsetLimitEnabled[i] )
                    {
                        this.mUpperOffsetAbsPeakPwr[i] = AveragingRemove.DoAverage( measDescr.mUpperOffsetAbsPeakPwr[i], mUpperOffsetAbsPeakPwr[i], numAvg, AveragingMethod.MaxHold );
                        this.mUpperOffsetRelIntPwr[i] = AveragingRemove.DoAverage( measDescr.mUpperOffsetRelIntPwr[i], mUpperOffsetRelIntPwr[i], numAvg, AveragingMethod.Logarithmic );
                        this.mUpperOffsetAbsIntPwr[i] = AveragingRemove.DoAverage( measDescr.mUpperOffsetAbsIntPwr[i], mUpperOffsetAbsIntPwr[i], numAvg, AveragingMethod.Logarithmic );
                        this.mUpperOffsetRelPeakPwr[i] = AveragingRemove.DoAverage( measDescr.mUpperOffsetRelPeakPwr[i], mUpperOffsetRelPeakPwr[i], numAvg, AveragingMethod.MaxHold );
                        // Same rule as for the lower side: the upper peak frequency is taken only
                        // on an exact match with this element's peak power.
                        if ( this.mUpperOffsetAbsPeakPwr[i] == measDescr.mUpperOffsetAbsPeakPwr[i] )
                        {
                            this.mUpperOffsetPeakFreq[i] = measDescr.mUpperOffsetPeakFreq[i];
                        }
                        this.mUpperOffsetLimitDelta[i] = AveragingRemove.DoAverage( measDescr.mUpperOffsetLimitDelta[i], mUpperOffsetLimitDelta[i], numAvg, AveragingMethod.Logarithmic );
                    }
                }

                // Trace averaging requires every element to carry a non-null
                // m_wlanRbw100kSemTraceResult, which CollectResultsFromMeasEngine provides under
                // Push or None cooperation.
                if (m_outputWlanSemTraceRbw100k)
                {
                    // On the first element, a fresh segment sized to that element's trace becomes
                    // the accumulator; later elements must match that length.
                    if (numAvg == 1)
                    {
                        m_wlanRbw100kSemTrace = new ArraySegmentEx<float>();
                        AllocSegment<float>(m_wlanRbw100kSemTrace, measDescr.m_wlanRbw100kSemTraceResult.Length);
                    }

                    AssertUtil.DebugAssert("measEngine.WlanSemTraceRbw100K.Length should be consistent",
                        m_wlanRbw100kSemTrace.Length == measDescr.m_wlanRbw100kSemTraceResult.Length);

                    // The same length check as the assertion guards the loop, so an element whose
                    // trace length differs is skipped, and its segment is not cleared.
                    if (m_wlanRbw100kSemTrace.Length == measDescr.m_wlanRbw100kSemTraceResult.Length)
                    {
                        for (int k = 0; k < m_wlanRbw100kSemTrace.Length; k++)
                        {
                            // Each bin is averaged logarithmically in double and narrowed back to
                            // float.
                            m_wlanRbw100kSemTrace[k] =
                                (float)AveragingRemove.DoAverage(measDescr.m_wlanRbw100kSemTraceResult[k],
                                m_wlanRbw100kSemTrace[k], numAvg, AveragingMethod.Logarithmic);
                        }

                        // The element's segment is released once it has been folded in; its plain
                        // result array is untouched and still readable.
                        measDescr.CleareMergedSpectrum();
                    }
                }
            }

            // After all elements, the averaged segment is copied into this descriptor's plain
            // array, reallocating only if the length changed, and the segment is then released.
            // From then on, the averaged trace exists only in m_wlanRbw100kSemTraceResult.
            if (m_outputWlanSemTraceRbw100k)
            {
                if (null == m_wlanRbw100kSemTraceResult
                    || m_wlanRbw100kSemTraceResult.Length != m_wlanRbw100kSemTrace.Length)
                {
                    m_wlanRbw100kSemTraceResult = new float[m_wlanRbw100kSemTrace.Length];
                }
                for (int k = 0; k < m_wlanRbw100kSemTraceResult.Length; k++)
                {
                    m_wlanRbw100kSemTraceResult[k] = m_wlanRbw100kSemTrace[k];
                }
                CleareMergedSpectrum();
            }
        }

        /// <summary>
        /// Shares its reset with the constructor, so both start from the same sentinel values.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }


        /// <summary>
        /// Formats one result, picked by its ListSequencerSemResults number, as text. Unavailable
        /// values print "---" followed by the unit. Relative powers and limit deltas are in dB,
        /// frequencies in Hz, reference powers in dBm, and absolute offset powers in dBm, or in
        /// dBm/Hz when MeasType is PSDRef. Per-offset pass/fail codes and the trace have no case
        /// here and throw ApplicationException, as does any unknown number.
        /// </summary>
        public override string GetFormattedMeasurementResult( int resultNumber, object @extension = null )
        {
            string resultString = null;
            IFormatProvider formatter = EngineeringFormatter.Default;
            string unit = "";
            // The unit chosen here applies only to absolute offset powers; the reference power
            // results below always print dBm or dBm/Hz regardless of MeasType.
            if (mMeasType == Agilent.SA.MAC.Sem.RefType.PSDRef)
            {
                unit = "dBm/Hz";
            }
            else
            {
                unit = "dBm";
            }
            switch ( (ListSequencerSemResults)resultNumber )
            {
                case ListSequencerSemResults.Overall_PassFail:
                    // -1 prints "---", 0 prints "Pass", and any other code, in practice 1, prints
                    // "Fail".
                    resultString = mMeasOverallPassFail == -1 ? "---" : (0.0 == mMeasOverallPassFail ? "Pass" : "Fail" );
                    break;


                case ListSequencerSemResults.Total_Ref_Pwr:
                    resultString = (MeasurementDescriptorBase.NotAvailable( mTotalRefPwr )
                                    ? "--- dBm"
                                    :string.Format(formatter, "{0:A4}dBm", mTotalRefPwr));
                    break;

                case ListSequencerSemResults.PSD_Ref:
                    // The availability test uses mTotalRefPwr, not mPSDRefLevel, so the PSD
                    // reference shows dashes exactly when the total reference power is
                    // unavailable, even if a PSD value exists.
                    resultString = MeasurementDescriptorBase.NotAvailable(mTotalRefPwr)
                                        ? "--- dBm/Hz"
                                        : string.Format(formatter, "{0:A4}dBm/Hz", mPSDRefLevel);
                    break;

                case ListSequencerSemResults.Spectrum_Peak_Ref:
                    // Also keyed on mTotalRefPwr rather than on mSpectrumPeakRef itself.
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mTotalRefPwr )
                                    ? "--- dBm"
                                    :string.Format(formatter, "{0:A4}dBm", mSpectrumPeakRef));
                    break;

                case ListSequencerSemResults.Peak_Freq_Ref:
                    // Tested on its own value, the peak reference frequency can show dashes
                    // independently of the power results.
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mPeakFreqRef )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mPeakFreqRef));
                    break;

                // Offset A is array index 0: its lower side was read from engine slot 2 and its
                // upper side from slot 3 in CollectResultsFromMeasEngine. Each offset has five
                // formatted results per side: relative and absolute integrated power, relative and
                // absolute peak power, and peak frequency.
                case ListSequencerSemResults.Lower_OffsetA_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[0] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[0]));
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Int_Pwr:
                    // Absolute powers use the unit chosen above, so they print dBm/Hz under PSDRef
                    // and dBm otherwise, including in the "---" placeholder.
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[0] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[0]));
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[0] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[0]));
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[0] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[0]));
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Peak_Freq:
                    // The peak frequency here was either collected from the engine or, after
                    // averaging, taken from the element whose peak power matched the held peak.
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[0] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[0]));
                    break;

                // Upper side of offset A, read from engine slot 3.
                case ListSequencerSemResults.Upper_OffsetA_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[0] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[0]));
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[0] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[0]));
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[0] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[0]));
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[0] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[0]));
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[0] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[0]));
                    break;

                // Offset B is index 1, read from engine slots 4 (lower) and 5 (upper).
                case ListSequencerSemResults.Lower_OffsetB_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[1] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[1]));
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[1] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[1]));
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[1] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[1]));
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[1] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[1]));
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[1] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[1]));
                    break;

                // Values are shown even for a disabled side, since formatting checks only
                // NotAvailable and never the enable flags.
                case ListSequencerSemResults.Upper_OffsetB_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[1] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[1]));
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[1] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[1]));
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[1] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[1]));
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[1] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[1]));
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[1] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[1]));
                    break;

                // Offset C is index 2, read from engine slots 6 and 7.
                case ListSequencerSemResults.Lower_OffsetC_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[2] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[2]));
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[2] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[2]));
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[2] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[2]));
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[2] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[2]));
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[2] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[2]));
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[2] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[2]));
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[2] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[2]));
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[2] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[2]));
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[2] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[2]));
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[2] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[2]));
                    break;

                // Offset D is index 3, read from engine slots 8 and 9.
                case ListSequencerSemResults.Lower_OffsetD_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[3] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[3]));
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[3] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[3]));
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[3] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[3]));
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[3] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[3]));
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[3] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[3]));
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[3] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[3]));
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[3] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[3]));
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[3] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[3]));
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[3] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[3]));
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[3] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[3]));
                    break;

                // Offset E is index 4, read from engine slots 10 and 11.
                case ListSequencerSemResults.Lower_OffsetE_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[4] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[4]));
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[4] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[4]));
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[4] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[4]));
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[4] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[4]));
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[4] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[4]));
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[4] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[4]));
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[4] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[4]));
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[4] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[4]));
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[4] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[4]));
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[4] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[4]));
                    break;

                // Offset F is index 5, read from engine slots 12 and 13.
                case ListSequencerSemResults.Lower_OffsetF_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[5] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[5]));
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[5] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[5]));
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[5] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[5]));
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[5] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[5]));
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[5] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[5]));
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[5] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[5]));
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[5] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[5]));
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[5] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[5]));
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[5] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[5]));
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[5] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[5]));
                    break;

                // Offset G is index 6, read from engine slots 14 and 15.
                case ListSequencerSemResults.Lower_OffsetG_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[6] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[6]));
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[6] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[6]));
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[6] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[6]));
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[6] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[6]));
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[6] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[6]));
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[6] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[6]));
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[6] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[6]));
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[6] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[6]));
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[6] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[6]));
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[6] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[6]));
                    break;

                // Offset H is index 7, read from engine slots 16 and 17.
                case ListSequencerSemResults.Lower_OffsetH_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[7] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[7]));
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[7] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[7]));
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[7] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[7]));
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[7] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[7]));
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[7] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[7]));
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[7] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[7]));
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[7] )
                                    ? "--- " + unit
                                    : string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[7]));
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[7] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[7]));
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[7] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[7]));
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[7] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[7]));
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[8] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[8]));
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[8] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[8]));
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[8] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[8]));
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[8] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[8]));
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[8] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[8]));
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[8] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[8]));
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[8] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[8]));
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[8] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[8]));
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[8] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[8]));
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[8] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[8]));
                    break;

                // Offset J is index 9, read from engine slots 20 and 21.
                case ListSequencerSemResults.Lower_OffsetJ_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[9] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[9]));
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[9] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[9]));
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[9] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[9]));
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[9] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[9]));
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[9] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[9]));
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[9] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[9]));
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[9] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[9]));
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[9] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[9]));
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[9] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[9]));
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[9] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[9]));
                    break;

                // Offset K is index 10, read from engine slots 22 and 23.
                case ListSequencerSemResults.Lower_OffsetK_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[10] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[10]));
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[10] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[10]));
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[10] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[10]));
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[10] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[10]));
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[10] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[10]));
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[10] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[10]));
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[10] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[10]));
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[10] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[10]));
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[10] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[10]));
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[10] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[10]));
                    break;

                // Offset L is index 11, the last offset with result numbers, read from engine
                // slots 24 and 25. The per-offset arrays must therefore hold at least 12 entries,
                // or these cases throw.
                case ListSequencerSemResults.Lower_OffsetL_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelIntPwr[11] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelIntPwr[11]));
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsIntPwr[11] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsIntPwr[11]));
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetRelPeakPwr[11] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetRelPeakPwr[11]));
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetAbsPeakPwr[11] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mLowerOffsetAbsPeakPwr[11]));
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetPeakFreq[11] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mLowerOffsetPeakFreq[11]));
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Rel_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelIntPwr[11] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelIntPwr[11]));
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Abs_Int_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsIntPwr[11] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsIntPwr[11]));
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Rel_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetRelPeakPwr[11] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetRelPeakPwr[11]));
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Abs_Peak_Pwr:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetAbsPeakPwr[11] )
                                    ? "--- " + unit
                                    :string.Format(formatter, "{0:A4}" + unit, mUpperOffsetAbsPeakPwr[11]));
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Peak_Freq:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetPeakFreq[11] )
                                    ? "--- Hz"
                                    :string.Format(formatter, "{0:A4}Hz", mUpperOffsetPeakFreq[11]));
                    break;

                // Limit deltas are grouped after all power results and alternate lower and upper
                // per offset. A positive delta is what CalculatePassFailTestResults counts as a
                // fail for an enabled side.
                case ListSequencerSemResults.Lower_OffsetA_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[0] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[0]));
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[0] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[0]));
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[1] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[1]));
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[1] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[1]));
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[2] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[2]));
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[2] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[2]));
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[3] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[3]));
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[3] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[3]));
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[4] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[4]));
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[4] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[4]));
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[5] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[5]));
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[5] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[5]));
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[6] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[6]));
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[6] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[6]));
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[7] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[7]));
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[7] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[7]));
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[8] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[8]));
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[8] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[8]));
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[9] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[9]));
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[9] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[9]));
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[10] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[10]));
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[10] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[10]));
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mLowerOffsetLimitDelta[11] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mLowerOffsetLimitDelta[11]));
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Limit_Delta:
                    resultString = ( MeasurementDescriptorBase.NotAvailable( mUpperOffsetLimitDelta[11] )
                                    ? "--- dB"
                                    :string.Format(formatter, "{0:A4}dB", mUpperOffsetLimitDelta[11]));
                    break;

                // Reached for unknown numbers and also for valid enum members without a text form,
                // such as the per-offset pass/fail codes and Wlan_Sem_Trace.
                default:
                    throw new System.ApplicationException( string.Format( CultureInfo.InvariantCulture, "Unexpected SEMResultSelection value {0}", resultNumber ) );
            }
            return resultString;
        }

        /// <summary>
        /// Returns the raw double for a result number, with no availability test or unit handling,
        /// so callers see NaN or sentinel values directly. Unlike the text form, it also serves the
        /// per-offset pass/fail codes (-1, 0, 1). Wlan_Sem_Trace and unknown numbers throw
        /// ApplicationException; the trace is only available through GetMeasurementResultArray.
        /// </summary>
        public override double GetMeasurementResult( int resultNumber, object @extension = null )
        {
            double result = Double.NaN;
            switch ( (ListSequencerSemResults)resultNumber )
            {
                case ListSequencerSemResults.Overall_PassFail:
                    // The overall code as left by CalculatePassFailTestResults, or -1 after a
                    // reset.
                    result = this.mMeasOverallPassFail;
                    break;

                case ListSequencerSemResults.Total_Ref_Pwr:
                    // NaN until the first collect, since DoClearMeasurementResults resets it.
                    result = mTotalRefPwr;
                    break;

                case ListSequencerSemResults.PSD_Ref:
                    // Not touched by the reset, so it reads 0.0 before the first collect and
                    // afterwards keeps its last collected value across ClearMeasurementResults.
                    result = mPSDRefLevel;
                    break;

                case ListSequencerSemResults.Spectrum_Peak_Ref:
                    result = mSpectrumPeakRef;
                    break;

                case ListSequencerSemResults.Peak_Freq_Ref:
                    result = mPeakFreqRef;
                    break;

                // Per-offset results follow the same letter-to-index mapping as the text form,
                // from A at 0 up to L at 11.
                case ListSequencerSemResults.Lower_OffsetA_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetA_Peak_Freq:
                    result = mLowerOffsetPeakFreq[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Peak_Freq:
                    result = mUpperOffsetPeakFreq[0];
                    break;

                // Offset B values, index 1. Sides disabled by GetOffsetValid still return whatever
                // the last collect copied, because neither collection nor this switch checks the
                // enable flags.
                case ListSequencerSemResults.Lower_OffsetB_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Peak_Freq:
                    result = mLowerOffsetPeakFreq[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Peak_Freq:
                    result = mUpperOffsetPeakFreq[1];
                    break;

                // Offset C, index 2. Its absolute powers are in dBm or dBm/Hz depending on
                // MeasType, but the returned double carries no unit.
                case ListSequencerSemResults.Lower_OffsetC_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Peak_Freq:
                    result = mLowerOffsetPeakFreq[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Peak_Freq:
                    result = mUpperOffsetPeakFreq[2];
                    break;

                // Offset D, index 3. After CalculateAverages, the integrated powers here are
                // log-averaged and the peak powers max-held.
                case ListSequencerSemResults.Lower_OffsetD_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Peak_Freq:
                    result = mLowerOffsetPeakFreq[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Peak_Freq:
                    result = mUpperOffsetPeakFreq[3];
                    break;

                // Offset E, index 4. After averaging, the peak frequency here follows the held
                // peak power rather than being averaged itself.
                case ListSequencerSemResults.Lower_OffsetE_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Peak_Freq:
                    result = mLowerOffsetPeakFreq[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Peak_Freq:
                    result = mUpperOffsetPeakFreq[4];
                    break;

                // Offset F, index 5.
                case ListSequencerSemResults.Lower_OffsetF_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Peak_Freq:
                    result = mLowerOffsetPeakFreq[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Peak_Freq:
                    result = mUpperOffsetPeakFreq[5];
                    break;

                // Offset G, index 6.
                case ListSequencerSemResults.Lower_OffsetG_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[6];
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[6];
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[6];
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[6];
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Peak_Freq:
                    result = mLowerOffsetPeakFreq[6];
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[6];
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[6];
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[6];
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[6];
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Peak_Freq:
                    result = mUpperOffsetPeakFreq[6];
                    break;

                // Offset H, index 7.
                case ListSequencerSemResults.Lower_OffsetH_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[7];
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[7];
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[7];
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[7];
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Peak_Freq:
                    result = mLowerOffsetPeakFreq[7];
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[7];
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[7];
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[7];
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[7];
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Peak_Freq:
                    result = mUpperOffsetPeakFreq[7];
                    break;

                // Offset I, index 8.
                case ListSequencerSemResults.Lower_OffsetI_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[8];
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[8];
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[8];
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[8];
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Peak_Freq:
                    result = mLowerOffsetPeakFreq[8];
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[8];
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[8];
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[8];
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[8];
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Peak_Freq:
                    result = mUpperOffsetPeakFreq[8];
                    break;

                // Offset J, index 9.
                case ListSequencerSemResults.Lower_OffsetJ_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[9];
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[9];
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[9];
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[9];
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Peak_Freq:
                    result = mLowerOffsetPeakFreq[9];
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[9];
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[9];
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[9];
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[9];
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Peak_Freq:
                    result = mUpperOffsetPeakFreq[9];
                    break;

                // Offset K, index 10.
                case ListSequencerSemResults.Lower_OffsetK_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[10];
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[10];
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[10];
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[10];
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Peak_Freq:
                    result = mLowerOffsetPeakFreq[10];
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[10];
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[10];
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[10];
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[10];
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Peak_Freq:
                    result = mUpperOffsetPeakFreq[10];
                    break;

                // Offset L, index 11.
                case ListSequencerSemResults.Lower_OffsetL_Rel_Int_Pwr:
                    result = mLowerOffsetRelIntPwr[11];
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Abs_Int_Pwr:
                    result = mLowerOffsetAbsIntPwr[11];
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Rel_Peak_Pwr:
                    result = mLowerOffsetRelPeakPwr[11];
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Abs_Peak_Pwr:
                    result = mLowerOffsetAbsPeakPwr[11];
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Peak_Freq:
                    result = mLowerOffsetPeakFreq[11];
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Rel_Int_Pwr:
                    result = mUpperOffsetRelIntPwr[11];
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Abs_Int_Pwr:
                    result = mUpperOffsetAbsIntPwr[11];
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Rel_Peak_Pwr:
                    result = mUpperOffsetRelPeakPwr[11];
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Abs_Peak_Pwr:
                    result = mUpperOffsetAbsPeakPwr[11];
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Peak_Freq:
                    result = mUpperOffsetPeakFreq[11];
                    break;

                // Limit deltas in dB, log-averaged by CalculateAverages for enabled sides; a
                // positive value means the side exceeded its limit.
                case ListSequencerSemResults.Lower_OffsetA_Limit_Delta:
                    result = mLowerOffsetLimitDelta[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Limit_Delta:
                    result = mUpperOffsetLimitDelta[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Limit_Delta:
                    result = mLowerOffsetLimitDelta[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Limit_Delta:
                    result = mUpperOffsetLimitDelta[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Limit_Delta:
                    result = mLowerOffsetLimitDelta[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Limit_Delta:
                    result = mUpperOffsetLimitDelta[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Limit_Delta:
                    result = mLowerOffsetLimitDelta[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Limit_Delta:
                    result = mUpperOffsetLimitDelta[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Limit_Delta:
                    result = mLowerOffsetLimitDelta[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Limit_Delta:
                    result = mUpperOffsetLimitDelta[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Limit_Delta:
                    result = mLowerOffsetLimitDelta[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Limit_Delta:
                    result = mUpperOffsetLimitDelta[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Limit_Delta:
                    result = mLowerOffsetLimitDelta[6];
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Limit_Delta:
                    result = mUpperOffsetLimitDelta[6];
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Limit_Delta:
                    result = mLowerOffsetLimitDelta[7];
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Limit_Delta:
                    result = mUpperOffsetLimitDelta[7];
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Limit_Delta:
                    result = mLowerOffsetLimitDelta[8];
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Limit_Delta:
                    result = mUpperOffsetLimitDelta[8];
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Limit_Delta:
                    result = mLowerOffsetLimitDelta[9];
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Limit_Delta:
                    result = mUpperOffsetLimitDelta[9];
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Limit_Delta:
                    result = mLowerOffsetLimitDelta[10];
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Limit_Delta:
                    result = mUpperOffsetLimitDelta[10];
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Limit_Delta:
                    result = mLowerOffsetLimitDelta[11];
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Limit_Delta:
                    result = mUpperOffsetLimitDelta[11];
                    break;

                // Per-offset pass/fail codes exist only in numeric form: -1 for a disabled side or
                // when no judgement has run since the last reset, 0 for pass, 1 for fail.
                case ListSequencerSemResults.Lower_OffsetA_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[0];
                    break;

                case ListSequencerSemResults.Upper_OffsetA_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[0];
                    break;

                case ListSequencerSemResults.Lower_OffsetB_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[1];
                    break;

                case ListSequencerSemResults.Upper_OffsetB_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[1];
                    break;

                case ListSequencerSemResults.Lower_OffsetC_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[2];
                    break;

                case ListSequencerSemResults.Upper_OffsetC_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[2];
                    break;

                case ListSequencerSemResults.Lower_OffsetD_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[3];
                    break;

                case ListSequencerSemResults.Upper_OffsetD_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[3];
                    break;

                case ListSequencerSemResults.Lower_OffsetE_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[4];
                    break;

                case ListSequencerSemResults.Upper_OffsetE_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[4];
                    break;

                case ListSequencerSemResults.Lower_OffsetF_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[5];
                    break;

                case ListSequencerSemResults.Upper_OffsetF_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[5];
                    break;

                case ListSequencerSemResults.Lower_OffsetG_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[6];
                    break;

                case ListSequencerSemResults.Upper_OffsetG_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[6];
                    break;

                case ListSequencerSemResults.Lower_OffsetH_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[7];
                    break;

                case ListSequencerSemResults.Upper_OffsetH_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[7];
                    break;

                case ListSequencerSemResults.Lower_OffsetI_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[8];
                    break;

                case ListSequencerSemResults.Upper_OffsetI_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[8];
                    break;

                case ListSequencerSemResults.Lower_OffsetJ_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[9];
                    break;

                case ListSequencerSemResults.Upper_OffsetJ_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[9];
                    break;

                case ListSequencerSemResults.Lower_OffsetK_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[10];
                    break;

                case ListSequencerSemResults.Upper_OffsetK_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[10];
                    break;

                case ListSequencerSemResults.Lower_OffsetL_Limit_PassFail:
                    result = this.mLowerOffsetLimitPassFail[11];
                    break;

                case ListSequencerSemResults.Upper_OffsetL_Limit_PassFail:
                    result = this.mUpperOffsetLimitPassFail[11];
                    break;

                // Wlan_Sem_Trace also lands here, because its data is an array.
                default:
                    throw new System.ApplicationException( string.Format( CultureInfo.InvariantCulture, "Unexpected SEMResultSelection value {0}", resultNumber ) );
            }

            return result;
        }

        /// <summary>
        /// Always reports success; the only work is pushing settings into the engine.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            SetupMeasEngineParameters();

            return true;
        }

        /// <summary>
        /// Copies the settings gathered by Prepare into the engine and clears its old results, so
        /// Prepare must have run first. The engine gets the raw channel values and the offset table
        /// object itself, not a copy. It also gets derived values: the center frequency from the
        /// sweep parameters and a minimum span of 4 × mSpan / 3000.
        /// </summary>
        private void SetupMeasEngineParameters()
        {
            Agilent.SA.Types.RadioDevice radioDevice = this.RadioDevice;

            SEMMeasEngine measEngine = (SEMMeasEngine)this.mMeasEngine;

            measEngine.SweepParams = this.mSweepParams;
            measEngine.CalcRefTraceLength = 0;
            measEngine.ChanIntegBw = this.mChanIntegBW;
            measEngine.ChanResBw = this.mChanResBW;
            measEngine.ChanFilterType = this.mChanFilterType;
            measEngine.ChanSpan = this.mChanSpan;
            measEngine.ChanNoiseBwRatio = this.mChanNoiseBwRatio;
            measEngine.ChanPwrRefState = this.mChanPwrRefState;
            measEngine.ChanPwrRef = this.mChanPwrRef;
            measEngine.ChanPsdRef = this.mChanPsdRef;
            measEngine.ChanPeakRef = this.mChanPeakRef;
            // The same array the descriptor walks in GetParameters and its helpers, so changes
            // made to it elsewhere are visible to both.
            measEngine.OffsetParametersTable = mOffsetParametersTable;
            measEngine.RadioDeviceType = radioDevice;
            measEngine.CenterFrequency = this.mSweepParams.CenterFrequency;
            // Uses the widened mSpan, so enabling an offset with a far stop frequency raises
            // MinSpan too. Example: StopFreq 12.5e6 gives mSpan 25e6 and MinSpan 4 × 25e6 / 3000 ≈
            // 33,333.
            measEngine.MinSpan = 4 * this.mSpan / 3000.0;
            measEngine.RrcFilterState = this.mRrcFilterState;
            measEngine.RrcFilterAlpha = this.mRrcFilterAlpha;
            measEngine.MeasType = this.mMeasType;
            // FftMethod and TimeStampState are static, so the values current at setup time are
            // shared by every descriptor of this class.
            measEngine.FftMethod = FftMethod;
            measEngine.TimeStampState = TimeStampState;

            // Clearing last means the engine starts the sweep without results left from a previous
            // configuration.
            measEngine.ClearResults();
        }

        /// <summary>
        /// Serves array-valued results. Only Wlan_Sem_Trace has one; every other number returns
        /// null rather than throwing. The trace array is returned by reference, not copied, so
        /// later collects or averaging of the same length overwrite what the caller holds.
        /// </summary>
        public override float[] GetMeasurementResultArray( int resultNumber )
        {
            float[] result = null;

            switch ((ListSequencerSemResults)resultNumber)
            {
                case ListSequencerSemResults.Wlan_Sem_Trace:
                    // With the trace disabled at construction, a fresh one-element NaN array is
                    // returned on each call.
                    if (!m_outputWlanSemTraceRbw100k)
                    {
                        result = new float[1];
                        result[0] = float.NaN;
                    }
                    else
                    {
                        // When the trace is enabled but was never collected, for example under a
                        // cooperation type other than Push or None, the array is still null and
                        // the same NaN placeholder is returned.
                        if (null != m_wlanRbw100kSemTraceResult)
                        {
                            result = m_wlanRbw100kSemTraceResult;
                        }
                        else
                        {
                            result = new float[1];
                            result[0] = float.NaN;
                        }
                    }
                    break;

                default:
                    result = null;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Static, so one setting applies to all instances; SetupMeasEngineParameters reads it, so
        /// it must be set before that call.
        /// </summary>
        public static ListSequencerSpectrumFftMethod FftMethod { get; set; }

        /// <summary>
        /// Also static and copied into the engine at setup.
        /// </summary>
        public static bool TimeStampState { get; set; }

        /// <summary>
        /// Releases the trace segment after the base class has cleared its own data: resize to
        /// zero, drop KeepAlive, then null the reference. The plain result array is kept, so
        /// GetMeasurementResultArray still works afterwards, and CollectResultsFromMeasEngine
        /// creates a new segment when needed.
        /// </summary>
        public override void CleareMergedSpectrum()
        {
            base.CleareMergedSpectrum();
            if (null != m_wlanRbw100kSemTrace)
            {
                m_wlanRbw100kSemTrace.Resize(0);
                m_wlanRbw100kSemTrace.KeepAlive = false;
                m_wlanRbw100kSemTrace = null;
            }
        }

        /// <summary>
        /// Resets the overall and per-offset pass/fail codes to -1 and the total reference power
        /// and peak reference frequency to NaN, then clears the engine. The per-offset power,
        /// frequency and delta arrays, the PSD and spectrum peak references and the trace are left
        /// as they are, so they keep old values until the next collect.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mMeasOverallPassFail = -1.0;
            mTotalRefPwr = Double.NaN;
            mPeakFreqRef = Double.NaN;
           
            for ( int i = 0; i < Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS; i++ )
            {
                this.mLowerOffsetLimitPassFail[i] = -1.0;
                this.mUpperOffsetLimitPassFail[i] = -1.0;
            }
            // The cast requires mMeasEngine to be a SEMMeasEngine; the constructor creates it
            // before calling this.
            SEMMeasEngine measEngine = (SEMMeasEngine)mMeasEngine;
            measEngine.ClearResults();
        }

        #region Fields

        /// <summary>
        /// Per-offset result arrays, each MAX_NUM_OFFSET_PAIRS long and indexed by offset number.
        /// CollectResultsFromMeasEngine fills them and CalculateAverages updates the enabled sides.
        /// </summary>
        private double[] mLowerOffsetRelIntPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mLowerOffsetAbsIntPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mLowerOffsetAbsIntPwrPDF = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mLowerOffsetRelPeakPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mLowerOffsetAbsPeakPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mLowerOffsetPeakFreq = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        /// <summary>
        /// Limit deltas: a value above 0.0 on an enabled side counts as a fail.
        /// </summary>
        private double[] mLowerOffsetLimitDelta = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetRelIntPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetAbsIntPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetAbsIntPwrPDF = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetRelPeakPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetAbsPeakPwr = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetPeakFreq = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetLimitDelta = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];

        /// <summary>
        /// Pass/fail codes per side: -1 for untested or disabled, 0 for pass, 1 for fail.
        /// </summary>
        private double[] mLowerOffsetLimitPassFail = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        private double[] mUpperOffsetLimitPassFail = new double[Agilent.SA.MAC.Sem.MAX_NUM_OFFSET_PAIRS];
        /// <summary>
        /// Working trace buffer; null between CleareMergedSpectrum and the next collect or
        /// averaging pass.
        /// </summary>
        private ArraySegmentEx<float> m_wlanRbw100kSemTrace;
        /// <summary>
        /// Plain copy of the trace, kept across CleareMergedSpectrum and returned directly by
        /// GetMeasurementResultArray.
        /// </summary>
        private float[] m_wlanRbw100kSemTraceResult;

        /// <summary>
        /// Set in GetParameters and shared by reference with the engine. The helpers that walk it
        /// require it to be non-null, and GetOffsetValid requires at least MAX_NUM_OFFSET_PAIRS
        /// entries.
        /// </summary>
        protected Sem.OffsetParameters[] mOffsetParametersTable;

        /// <summary>
        /// Initialized to 0.0, but the constructor's reset sets it to NaN, so NaN is its real
        /// starting value.
        /// </summary>
        private double mTotalRefPwr = 0.0;

        /// <summary>
        /// Not touched by the reset or by averaging; it changes only when a collect copies the
        /// engine's PSDRefLevel.
        /// </summary>
        private double mPSDRefLevel = 0.0;

        /// <summary>
        /// Like the total reference power, it starts as NaN after the constructor's reset despite
        /// the 0.0 initializer.
        /// </summary>
        private double mPeakFreqRef = 0.0;

        /// <summary>
        /// Max-held across descriptors in CalculateAverages and not reset by
        /// DoClearMeasurementResults.
        /// </summary>
        private double mSpectrumPeakRef = 0.0;

        #endregion Fields

        #region    Variables / Settings

        /// <summary>
        /// Raw channel settings from GetParameters, forwarded unchanged to the engine.
        /// </summary>
        private double mChanSpan;
        private double mChanIntegBW;
        private double mChanResBW;
        private Sem.FilterType mChanFilterType;
        private double mChanNoiseBwRatio;
        private double mChanPwrRef;
        private double mChanPeakRef;
        private bool mChanPwrRefState;
        private double mChanPsdRef;
        /// <summary>
        /// Fixed at construction; gates trace collection, trace averaging and the array result.
        /// </summary>
        private bool m_outputWlanSemTraceRbw100k;
        private bool mRrcFilterState;
        private double mRrcFilterAlpha;

        /// <summary>
        /// Chooses dBm/Hz over dBm for absolute offset powers in text results.
        /// </summary>
        private Sem.RefType mMeasType;
        private AmplitudeCorrections m_AmplitudeCorrections = null;
        #endregion Variables / Settings

    }
}
