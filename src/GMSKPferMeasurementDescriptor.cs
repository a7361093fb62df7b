using System;
using System.Collections.Generic;
using System.Globalization;

using Agilent.TMFrameworkInternal;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;


namespace Agilent.SA.MAC
{
	/// <summary>
	/// Implements a concrete Phase and Frequency Error measurement.
    /// </summary>
    public class GMSKPferMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// The value is 270833.3333 symbols per second, kept as a public default; the engine rate
        /// is set from the "symbolRate" variable.
        /// </summary>
        public const double DEFAULT_SYMBOL_RATE = 270833.3333; // normal symbol rate (hz)

        
        #region Private Member Attributes
        private double mFrequency;

        #region measurement results
        //Result Values
        private double mPassFailRmsPhase;
        private double mPassFailPeakPhase;
        private double mPassFailFrequency;

        private float mRmsPhaseErrorResult;
        private float mRmsPhaseErrorMaxResult;
        private float mPeakPhaseErrorResult;
        private float mPeakPhaseErrorMaxResult;
        private float mPeakPhaseErrorSymbolPosResult;
        private float mPeakPhaseErrorSymbolPosMaxResult;
        private float mFreqErrorResult;
        private float mFreqErrorMaxResult;
        private float mIQOriginOffsetResult;
        private float mIQOriginOffsetMaxResult;
        private float mT0OffsetResult;
        private float mT0OffsetMaxResult;
        private float mDetectedTSCResult;
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Collect all the commands and data needed to make a Phase and Frequency Error measurement
        /// </summary>
        /// <param name="analysisStep"></param>
        /// <param name="macVariables"></param> 
        /// <param name="frequency"></param> 
        public GMSKPferMeasurementDescriptor(
            IAnalysisStepCompletion analysisStep,
            IVariables macVariables,
            double frequency
            )
            : base(ListSequencerMeasBitMap.PferMeasurement, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            // The carrier frequency is kept only as the denominator for the ppm frequency-error
            // limit.
            this.mFrequency = frequency;
            // The engine is created before the results are cleared, and it is keyed by the
            // measurement name set in the base constructor.
            mMeasEngine = GMSKPferMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }
        #endregion
        
        #region MeasurementDescriptorBase Basic Methods
        #region -- public Prepare method --
        /// <summary>
        /// Sets the prepare values used by the registration logic.
        /// </summary>
        /// <param name="radioStandard"></param>
        /// <param name="minRequiredSampleInterval"></param>
        /// <param name="minRequiredIFBW"></param>
        /// <param name="maxRequiredIFBWNoise"></param>
        public override void Prepare(
            ListSequencerRadioStandard radioStandard,
            out double minRequiredSampleInterval,
            out double minRequiredIFBW,
            out double maxRequiredIFBWNoise)
        {
            // This sample interval is 1/510000 seconds, which matches the 510 kHz IF bandwidth
            // below: 1 / 510000 ≈ 1.5686E-06 s.
            minRequiredSampleInterval = 1.568627450980392E-06; // min sample interval (s), corresponding to 510kHz
            minRequiredIFBW = 510000;
            // The noise bandwidth upper bound is tied to the required IF bandwidth, so both
            // request the same 510 kHz.
            maxRequiredIFBWNoise = minRequiredIFBW;
        }
        #endregion
        #endregion

        #region measurement results
        public double PassFailRmsPhase
        {
            get { return mPassFailRmsPhase; }
            set { mPassFailRmsPhase = value; }
        }

        public double PassFailPeakPhase
        {
            get { return mPassFailPeakPhase; }
            set { mPassFailPeakPhase = value; }
        }

        public double PassFailFrequency
        {
            get { return mPassFailFrequency; }
            set { mPassFailFrequency = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public float RmsPhaseErrorMax
        {
            get { return mRmsPhaseErrorMaxResult; }
            set { mRmsPhaseErrorMaxResult = value; }
        }
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public float PeakPhaseErrorMax
        {
            get { return mPeakPhaseErrorMaxResult; }
            set { mPeakPhaseErrorMaxResult = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public float FreqErrorMax
        {
            get { return mFreqErrorMaxResult; }
            set { mFreqErrorMaxResult = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public float IQOriginOffsetMax
        {
            get { return mIQOriginOffsetMaxResult; }
            set { mIQOriginOffsetMaxResult = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public float T0OffsetMax
        {
            get { return mT0OffsetMaxResult; }
            set { mT0OffsetMaxResult = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public float DetectedTSC
        {
            get { return mDetectedTSCResult; }
            set { mDetectedTSCResult = value; }
        }
        #endregion


        #region MeasurementDescriptorBase Abstract methods, that need to be virtual
        /// <summary>
        /// Pass/fail fields are reset to -1 (untested) and numeric results to NaN (no result); the
        /// display and limit code rely on these sentinel values.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mMeasOverallPassFail = -1d;
            mPassFailRmsPhase = -1d;
            mPassFailPeakPhase = -1d;
            mPassFailFrequency = -1d;
            mRmsPhaseErrorResult = float.NaN;
            mRmsPhaseErrorMaxResult = float.NaN;
            mPeakPhaseErrorResult = float.NaN;
            mPeakPhaseErrorMaxResult = float.NaN;
            // The symbol position fields are cleared to NaN, not int.MinValue. Casting NaN to int
            // is unspecified in C#, so the formatter checks for NaN before casting.
            mPeakPhaseErrorSymbolPosResult = float.NaN;
            mPeakPhaseErrorSymbolPosMaxResult = float.NaN;
            mFreqErrorResult = float.NaN;
            mFreqErrorMaxResult = float.NaN;
            mIQOriginOffsetResult = float.NaN;
            mIQOriginOffsetMaxResult = float.NaN;
            mT0OffsetResult = float.NaN;
            mT0OffsetMaxResult = float.NaN;
            mDetectedTSCResult = float.NaN;
        }

        /// <summary>
        /// Collect calculated measurement results from the measurement engine
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            GMSKPferMeasEngine engine = (GMSKPferMeasEngine)mMeasEngine;

            // Engine integrity flags are OR-ed in before the sync check, so they are kept even
            // when the results are discarded.
            mMeasurementIntegrity |= engine.Integrity; // add integrity records from measurement engine

            // After a sync failure all results are cleared and the sync error is added to the
            // integrity flags, so no partial engine values are reported.
            if (engine.SyncFailDetected == true)
            {
                DoClearMeasurementResults();
                mMeasurementIntegrity |= IntegrityResult.MEAS_SYNC_ERROR;
                return;
            }
            mDetectedTSCResult = engine.DetectedTSC;
            // Each engine value seeds both its average field and its max field, because a single
            // acquisition is its own average and its own maximum.
            mRmsPhaseErrorResult = engine.RmsPhaseError;
            mRmsPhaseErrorMaxResult = engine.RmsPhaseError;
            mPeakPhaseErrorResult = engine.PeakPhaseError;
            mPeakPhaseErrorMaxResult = engine.PeakPhaseError;
            mPeakPhaseErrorSymbolPosResult = engine.PeakPhaseErrorSymbolPos;
            mPeakPhaseErrorSymbolPosMaxResult = engine.PeakPhaseErrorSymbolPos;
            mFreqErrorResult = engine.FreqError;
            mFreqErrorMaxResult = engine.FreqError;
            mIQOriginOffsetResult = engine.IQOriginOffset;
            mIQOriginOffsetMaxResult = engine.IQOriginOffset;
            mT0OffsetResult = engine.T0Offset;
            mT0OffsetMaxResult = engine.T0Offset;
        }
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Format a usefully human readable string for each measurement result element.
        /// We also use this display strings to conserve on the number of results that have to
        /// be specially handled.
        /// </summary>
        /// <param name="resultNumber"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            #region GMSK Pfer
            string retString = null;
            System.IFormatProvider formatter = EngineeringFormatter.Default;
            switch ((ListSequencerGmskPferResults)resultNumber)
            {
                case ListSequencerGmskPferResults.Overall_PassFail:
                    // The -1 sentinel means no limit test was run; otherwise 0 is Pass and any
                    // other value is Fail.
                    retString = (mMeasOverallPassFail == -1d) ? "---" :
                                ((0.0 == mMeasOverallPassFail) ? "Pass" : "Fail");
                    break;

                case ListSequencerGmskPferResults.RmsPhaseError_PassFail:
                    retString = (mPassFailRmsPhase == -1d) ? "---" : (0.0 == mPassFailRmsPhase) ? "Pass" : "Fail";
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_PassFail:
                    retString = (mPassFailPeakPhase == -1d) ? "---" : (0.0 == mPassFailPeakPhase) ? "Pass" : "Fail";
                    break;

                case ListSequencerGmskPferResults.FrequencyError_PassFail:
                    retString = (mPassFailFrequency == -1d) ? "---" : (0.0 == mPassFailFrequency) ? "Pass" : "Fail";
                    break;

                case ListSequencerGmskPferResults.RmsPhaseError_Average:
                    retString = float.IsNaN(mRmsPhaseErrorResult) ? "--- °" :
                                 string.Format(formatter, "{0:A4}°", mRmsPhaseErrorResult);
                    break;

                case ListSequencerGmskPferResults.RmsPhaseError_Max:
                    retString = float.IsNaN(mRmsPhaseErrorMaxResult) ? "--- °" :
                                 string.Format(formatter, "{0:A4}°", mRmsPhaseErrorMaxResult);
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_Average:
                    retString = float.IsNaN(mPeakPhaseErrorResult) ? "--- °" :
                                 string.Format(formatter, "{0:A4}°", mPeakPhaseErrorResult);
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_Max:
                    retString = float.IsNaN(mPeakPhaseErrorMaxResult) ? "--- °" :
                                 string.Format(formatter, "{0:A4}°", mPeakPhaseErrorMaxResult);
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_SymbolPos:
                    // NaN or int.MinValue is treated as the marker for no symbol position; any other
                    // value is shown as a whole symbol index.
                    retString = (float.IsNaN(mPeakPhaseErrorSymbolPosResult) || int.MinValue == (int)mPeakPhaseErrorSymbolPosResult) ? "---" :
                                 ((int)mPeakPhaseErrorSymbolPosResult).ToString();
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_SymbolPos_Max:
                    retString = (float.IsNaN(mPeakPhaseErrorSymbolPosMaxResult) || int.MinValue == (int)mPeakPhaseErrorSymbolPosMaxResult) ? "---" :
                                 ((int)mPeakPhaseErrorSymbolPosMaxResult).ToString();
                    break;

                case ListSequencerGmskPferResults.FrequencyError_Average:
                    retString = float.IsNaN(mFreqErrorResult) ? "--- Hz" :
                                 string.Format(formatter, "{0:A4}Hz", mFreqErrorResult);
                    break;

                case ListSequencerGmskPferResults.FrequencyError_Max:
                    retString = float.IsNaN(mFreqErrorMaxResult) ? "--- Hz" :
                                 string.Format(formatter, "{0:A4}Hz", mFreqErrorMaxResult);
                    break;

                case ListSequencerGmskPferResults.IQOriginOffset_Average:
                    retString = float.IsNaN(mIQOriginOffsetResult) ? "--- dB" :
                                 string.Format(formatter, "{0:A4}dB", mIQOriginOffsetResult);
                    break;

                case ListSequencerGmskPferResults.IQOriginOffset_Max:
                    retString = float.IsNaN(mIQOriginOffsetMaxResult) ? "--- dB" :
                                 string.Format(formatter, "{0:A4}dB", mIQOriginOffsetMaxResult);
                    break;

                case ListSequencerGmskPferResults.T0Offset_Average:
                    retString = float.IsNaN(mT0OffsetResult) ? "--- s" :
                                 string.Format(formatter, "{0:A4}s", mT0OffsetResult);
                    break;

                case ListSequencerGmskPferResults.T0Offset_Max:
                    retString = float.IsNaN(mT0OffsetMaxResult) ? "--- s" :
                                 string.Format(formatter, "{0:A4}s", mT0OffsetMaxResult);
                    break;

                case ListSequencerGmskPferResults.DetectedTSC:
                     // The detected training sequence code has no NaN check, so a cleared value is
                     // formatted as NaN rather than "---".
                     retString = string.Format(formatter, "{0:A5}", mDetectedTSCResult);
                    break;

                default:
                    // An unknown result number is treated as a programming error rather than
                    // reported as an empty result.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected GMSKPferResultSelection value {0}", resultNumber));
            }
            return retString;
            #endregion
        }

        /// <summary>
        /// Return the requested element of the measurement result as a double.
        /// </summary>
        /// <param name="resultNumber"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            #region GMSK Pfer
            double retDouble = double.NaN;
            switch ((ListSequencerGmskPferResults)resultNumber)
            {
                case ListSequencerGmskPferResults.Overall_PassFail:
                    retDouble = mMeasOverallPassFail;
                    break;

                case ListSequencerGmskPferResults.RmsPhaseError_PassFail:
                    retDouble = mPassFailRmsPhase;
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_PassFail:
                    retDouble = mPassFailPeakPhase;
                    break;

                case ListSequencerGmskPferResults.FrequencyError_PassFail:
                    retDouble = mPassFailFrequency;
                    break;

                case ListSequencerGmskPferResults.RmsPhaseError_Average:
                    retDouble = mRmsPhaseErrorResult;
                    break;

                case ListSequencerGmskPferResults.RmsPhaseError_Max:
                    retDouble = mRmsPhaseErrorMaxResult;
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_Average:
                    retDouble = mPeakPhaseErrorResult;
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_Max:
                    retDouble = mPeakPhaseErrorMaxResult;
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_SymbolPos:
                    retDouble = mPeakPhaseErrorSymbolPosResult;
                    break;

                case ListSequencerGmskPferResults.PeakPhaseError_SymbolPos_Max:
                    retDouble = mPeakPhaseErrorSymbolPosMaxResult;
                    break;

                case ListSequencerGmskPferResults.FrequencyError_Average:
                    retDouble = mFreqErrorResult;
                    break;

                case ListSequencerGmskPferResults.FrequencyError_Max:
                    retDouble = mFreqErrorMaxResult;
                    break;

                case ListSequencerGmskPferResults.IQOriginOffset_Average:
                    retDouble = mIQOriginOffsetResult;
                    break;

                case ListSequencerGmskPferResults.IQOriginOffset_Max:
                    retDouble = mIQOriginOffsetMaxResult;
                    break;

                case ListSequencerGmskPferResults.T0Offset_Average:
                    retDouble = mT0OffsetResult;
                    break;

                case ListSequencerGmskPferResults.T0Offset_Max:
                    retDouble = mT0OffsetMaxResult;
                    break;

                case ListSequencerGmskPferResults.DetectedTSC:
                    retDouble = mDetectedTSCResult;
                    break;

                default:
                    // Unknown result numbers throw, matching GetFormattedMeasurementResult, so
                    // both accessors accept the same set of results.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected GMSKPferResultSelection value {0}", resultNumber));
            }
            return retDouble;
            #endregion
        }
        
        /// <summary>
        /// Calculate the averages of the measurement results
        /// for this acqusition type and update the results.
        /// </summary>
        /// <param name="measurements"></param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // The count is the 1-based number of descriptors processed so far, and it is passed to
            // DoAverage as the averaging weight.
            int count = 0; 

            // Each entry is cast to GMSKPferMeasurementDescriptor, so a list holding any other
            // descriptor type throws InvalidCastException. When the list is empty, the current
            // results are left unchanged.
            foreach (GMSKPferMeasurementDescriptor descriptor in measurements)
            {
                count++;
                // The first descriptor seeds both the running and the max values, because NaN (the
                // cleared state) would otherwise poison every later average. The detected training
                // sequence code is seeded here as well.
                if (count == 1) // first time, set values
                {
                    mRmsPhaseErrorResult = descriptor.mRmsPhaseErrorResult;
                    mRmsPhaseErrorMaxResult = descriptor.mRmsPhaseErrorResult;
                    mPeakPhaseErrorResult = descriptor.mPeakPhaseErrorResult;
                    mPeakPhaseErrorMaxResult = descriptor.mPeakPhaseErrorResult;
                    mPeakPhaseErrorSymbolPosResult = descriptor.mPeakPhaseErrorSymbolPosResult;
                    mPeakPhaseErrorSymbolPosMaxResult = descriptor.mPeakPhaseErrorSymbolPosResult;
                    mFreqErrorResult = descriptor.mFreqErrorResult;
                    mFreqErrorMaxResult = descriptor.mFreqErrorResult;
                    mIQOriginOffsetResult = descriptor.mIQOriginOffsetResult;
                    mIQOriginOffsetMaxResult = descriptor.mIQOriginOffsetResult;
                    mT0OffsetResult = (float)AdjustTimeOffset(descriptor.mT0OffsetResult);
                    mT0OffsetMaxResult = mT0OffsetResult;
                    mDetectedTSCResult = descriptor.mDetectedTSCResult;
                }
                else
                {
                    mRmsPhaseErrorResult = (float)AveragingRemove.DoAverage(descriptor.mRmsPhaseErrorResult, mRmsPhaseErrorResult, count, AveragingMethod.Linear);
                    mRmsPhaseErrorMaxResult = (float)AveragingRemove.DoAverage(descriptor.mRmsPhaseErrorResult, mRmsPhaseErrorMaxResult, count, AveragingMethod.MaxHold);
                    mPeakPhaseErrorResult = (float)AveragingRemove.DoAverage(descriptor.mPeakPhaseErrorResult, mPeakPhaseErrorResult, count, AveragingMethod.Linear);
                    mPeakPhaseErrorMaxResult = (float)AveragingRemove.DoAverage(descriptor.mPeakPhaseErrorResult, mPeakPhaseErrorMaxResult, count, AveragingMethod.MaxHold);
                    // The symbol position follows the max-hold peak: whenever this descriptor's
                    // peak equals the held maximum, its symbol position becomes the max position.
                    // This must stay after the max-hold update on the previous line, or it would
                    // compare against the old maximum.
                    if(mPeakPhaseErrorMaxResult==descriptor.mPeakPhaseErrorResult)
                        mPeakPhaseErrorSymbolPosMaxResult = descriptor.mPeakPhaseErrorSymbolPosResult;

                    // The averaged symbol position keeps the last value because averaging symbol
                    // indices would give a position where no peak was found.
                    mPeakPhaseErrorSymbolPosResult = (float)AveragingRemove.DoAverage(descriptor.mPeakPhaseErrorSymbolPosResult, mPeakPhaseErrorSymbolPosResult, count, AveragingMethod.LastValue);
                    mFreqErrorResult = (float)AveragingRemove.DoAverage(descriptor.mFreqErrorResult, mFreqErrorResult, count, AveragingMethod.Linear);
                    // Frequency error is signed, so its maximum is held by absolute value. A -80
                    // Hz reading therefore replaces a +50 Hz maximum.
                    mFreqErrorMaxResult = (float)AveragingRemove.DoAverage(descriptor.mFreqErrorResult, mFreqErrorMaxResult, count, AveragingMethod.AbsMaxHold);
                    // IQ origin offset is in dB, so it is averaged logarithmically rather than
                    // linearly.
                    mIQOriginOffsetResult = (float)AveragingRemove.DoAverage(descriptor.mIQOriginOffsetResult, mIQOriginOffsetResult, count, AveragingMethod.Logarithmic);
                    mIQOriginOffsetMaxResult = (float)AveragingRemove.DoAverage(descriptor.mIQOriginOffsetResult, mIQOriginOffsetMaxResult, count, AveragingMethod.MaxHold);
                    // Offsets are wrapped here and for the first descriptor alike. A value near one
                    // end of the acquisition is folded toward zero so that the linear average does not
                    // mix offsets from opposite ends.
                    double t0Off = AdjustTimeOffset(descriptor.mT0OffsetResult);
                    mT0OffsetResult = (float)AveragingRemove.DoAverage(t0Off, mT0OffsetResult, count, AveragingMethod.Linear);
                    mT0OffsetMaxResult = (float)AveragingRemove.DoAverage(t0Off, mT0OffsetMaxResult, count, AveragingMethod.MaxHold);
                    mDetectedTSCResult = (float)AveragingRemove.DoAverage(descriptor.mDetectedTSCResult, mDetectedTSCResult, count, AveragingMethod.LastValue);
                }

            }
        }
        #endregion
        // Handles wrap of t0 offset at ends of main acquisition
        private double AdjustTimeOffset(double timeOffsetInSec)
        {
            double result = timeOffsetInSec;
            double acquisitionDuration = mAnalysisStep.AcquisitionDuration;

            // Math.IEEERemainder returns a value within half an acquisition duration of zero, so
            // the checks below only correct values that land exactly on the boundary. For example,
            // with a 10 ms acquisition, an offset of 9 ms becomes -1 ms rather than staying near
            // the far end. If the duration is zero, IEEERemainder returns NaN and that NaN flows
            // into the averages.
            result = Math.IEEERemainder(result, acquisitionDuration);
            if (result < -acquisitionDuration / 2.0)
                result += acquisitionDuration;
            else if (result > acquisitionDuration / 2.0)
                result -= acquisitionDuration;

            return result;
        }
        
        #region Protected and Private Methods

        /// <summary>
        /// Gets all of the variable values we need so that we can set up and run the measurement engine.
        /// </summary>
        /// <returns>true once the engine values have been set</returns>
        protected override bool SetupMeasEngine()
        {
            bool ok = true;

            // The "as" cast yields null if the engine is of another type, which would surface as a
            // NullReferenceException on the next line.
            GMSKPferMeasEngine measEngine = mMeasEngine as GMSKPferMeasEngine;
            
            measEngine.AnalysisOffset = this.AnalysisOffset;
            measEngine.AnalysisOffsetTruncateCorr = this.AnalysisOffsetTruncateCorr;
            // Each variable is unboxed with a direct cast, so a missing name or a mismatched
            // stored type throws here instead of returning false.
            measEngine.FlexModulationFormat = (string)m_Variables["flexModulationFormat"].Value;
            measEngine.SymbolRate = (double)m_Variables["symbolRate"].Value;
            measEngine.IfFrequency = (double)m_Variables["ifFrequency"].Value;
            measEngine.AutoSync = (bool)m_Variables["autoSync"].Value;
			measEngine.CarrierMode = (int)m_Variables["carrierMode"].Value;
			measEngine.SyncMode = (int)m_Variables["syncMode"].Value;
            measEngine.BurstAlignGsmHalfBitOffsetFlag = (bool)m_Variables["burstAlignGSMHalfBitOffsetFlag"].Value;
            measEngine.DemodBitsComputeFlag = (bool)m_Variables["demodBitsComputeFlag"].Value;
            measEngine.IqConstellationComputeFlag = (bool)m_Variables["IQConstellationComputeFlag"].Value;
            measEngine.IqOffsetComputeFlag = (bool)m_Variables["IQOffsetComputeFlag"].Value;
            measEngine.SpectralInversionFlag = (bool)m_Variables["spectralInversionFlag"].Value;
            measEngine.T0OnlyComputeFlag = (bool)m_Variables["T0OnlyComputeFlag"].Value;
            measEngine.TimeSlotOnFlag = (bool)m_Variables["timeSlotOnFlag"].Value;
            measEngine.TimeSlotType = (int)m_Variables["timeSlotType"].Value; 
            measEngine.PreTriggerPoints = (int)m_Variables["preTriggerPoints"].Value;
            measEngine.MultiCarrierTolerantFilterOnFlag = (bool)m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
            measEngine.BurstSearchThreshold = (float)m_Variables["burstSearchThreshold"].Value;
            measEngine.DecimateState = (bool)m_Variables["Advanced Gsm PFER Decimate State"].Value;

            // This method can only return true; a failure shows up as an exception from the
            // variable lookups above.
            ok = true; // if execution has gotten this far, it means that var values were set OK
            return ok;
        }

        /// <summary>
        /// Sets up anything we need to in order to determine whether the measurement passes or fails
        /// Sets test limits for each test, and overall pass/fail, to -1 (undefined) value if we are not limit-testing
        /// If we are limit values then sets define values for individual tests and overall test, and return true if overall test failed
        /// </summary>
        /// <returns>true if Overall limit test failed, false otherwise</returns>
        public override bool CalculatePassFailTestResults()
        {
            IVariables v = this.m_Variables;

            bool anyFailed = false;
            // Every flag is reset to -1 before reading the limit state, so that turning limit
            // testing off shows "---" instead of a stale verdict.
            PassFailRmsPhase = -1d;
            PassFailPeakPhase = -1d;
            PassFailFrequency = -1d;
            mMeasOverallPassFail = -1d;
            // get limit test settings/values for pass/fail test
            bool limitTest = (bool)v["GSM PFER LimitTestState"].Value;

            if (limitTest == true)
            {
                double rmsPhase = (double)v["GSM PFER LimitRmsPhaseErrMs"].Value;
                double peakPhase = (double)v["GSM PFER LimitPeakPhaseErrMs"].Value;
                double frequency = (double)v["GSM PFER LimitFreqErrMs"].Value;
                
                // The comparisons below are false when a result is NaN (after a sync failure), so
                // missing results count as passes.
                bool rms = Math.Abs(mRmsPhaseErrorResult) > rmsPhase;
                bool peak = Math.Abs(mPeakPhaseErrorResult) > peakPhase;
                // The frequency limit is in ppm of the carrier: error in Hz times 1E6 divided by
                // the carrier frequency. For example, 90 Hz at 900 MHz gives 0.1 ppm. A zero
                // carrier frequency gives Infinity or NaN here.
                bool freq = Math.Abs(mFreqErrorResult *1E6 / mFrequency) > frequency;

                // The non-short-circuit | operator evaluates all three tests so that each
                // individual flag is recorded.
                bool anyFail = rms | peak | freq;

                // The pass/fail fields use 0 for pass and 1 for fail, with -1 meaning not tested;
                // the formatting switch depends on these exact values.
                this.PassFailRmsPhase = Convert.ToDouble(rms);
                this.PassFailPeakPhase = Convert.ToDouble(peak);
                this.PassFailFrequency = Convert.ToDouble(freq);
                this.mMeasOverallPassFail = Convert.ToDouble(anyFail);
                anyFailed = anyFail;
            }

            return anyFailed;

        }
        #endregion

    }
    #region other related attribute classes

    // this attribute is used as a metadata descriptor for the magic mapping between measurement results and
    // hierarchical step results
    internal sealed class StepPropertyTypeAttribute : Attribute
    {
        internal StepPropertyTypeAttribute(StepPropertyType StepPropertyType) { this.PropertyType = StepPropertyType; }
        internal StepPropertyType PropertyType { get; set; }
    }

    // this attribute defines the averaging method that should be applied when computing the average
    // of a series of identical measurements or when accumulating the average for the spectrum analyzer display
    // it is used in both cases
    internal sealed class ResultAveragingMethod : Attribute
    {
        internal ResultAveragingMethod(AveragingMethod method) { AveragingMethod = method; }
        internal AveragingMethod AveragingMethod { get; set; }
    }
    #endregion
    /// <summary>
    /// The type used to report the completion of the list sequencer measurement cycle.
    /// Includes the test status.
    /// </summary>
    public class MeasurementCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// True if any of the active limit tests applied to the measurements
        /// have failed.  Failed tests will appear as red items in the MAC results panel.
        /// </summary>
        public bool LimitFailed { get; set; }
        /// <summary>
        /// The combined integrity result from all of the measurements that contribute
        /// to the completion of the measurement.
        /// </summary>
        public IntegrityResult MeasIntegrity { get; set; }
    }
}
