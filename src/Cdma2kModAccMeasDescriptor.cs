/*
 * Runs one cdma2000 modulation-accuracy step for the list sequencer. It configures a
 * Cdma2kModAccMeasEngine from named MAC variables, copies the engine's readings into its own
 * result fields, combines several descriptors into averaged results, and judges the readings
 * against limits. SetupMeasEngine writes the engine's settings, while CollectResultsFromMeasEngine
 * and CalculatePassFailTestResults read the engine's outputs, so the settings have to be in place
 * before the readings mean anything. All methods share the result fields: NaN marks a numeric
 * result with no value yet, and -1 marks a verdict not yet judged. GetMeasurementResult and
 * GetFormattedMeasurementResult read those fields by ListSequencerC2KModAccResults index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Each result property's ResultAveragingMethod attribute names how that result is combined.
    /// CalculateAverages applies the same Linear or MaxHold choice per field by hand and leaves out
    /// the NotApplicable verdict fields.
    /// </summary>
    public class Cdma2kModAccMeasDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// A verdict field holds -1 for not judged, 0 for pass and 1 for fail. The float literal
        /// -1.0f widens exactly to -1.0, so the == -1 tests in GetFormattedMeasurementResult match
        /// it.
        /// </summary>
        private double mPassFailEvmRms = -1.0f;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailEvmRms
        {
            get { return mPassFailEvmRms; }
            set { mPassFailEvmRms = value; }
        }

        private double mPassFailEvmPeak = -1.0f;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailEvmPeak
        {
            get { return mPassFailEvmPeak; }
            set { mPassFailEvmPeak = value; }
        }

        private double mPassFailRho = -1.0f;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailRho
        {
            get { return mPassFailRho; }
            set { mPassFailRho = value; }
        }

        private double mPassFailPeakCde = -1.0f;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailPeakCde
        {
            get { return mPassFailPeakCde; }
            set { mPassFailPeakCde = value; }
        }

        /// <summary>
        /// Numeric results start as NaN. An unmeasured value therefore reads as NaN from
        /// GetMeasurementResult and as dashes plus its unit from GetFormattedMeasurementResult.
        /// </summary>
        private double mRmsEvmResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double RmsEvm
        {
            get { return mRmsEvmResult; }
            set { mRmsEvmResult = value; }
        }

        /// <summary>
        /// Peak EVM is combined with max hold rather than a linear mean when descriptors are
        /// averaged.
        /// </summary>
        private double mPeakEvmResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double PeakEvm
        {
            get { return mPeakEvmResult; }
            set { mPeakEvmResult = value; }
        }

        private double mMagnitudeErrorResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double MagnitudeError
        {
            get { return mMagnitudeErrorResult; }
            set { mMagnitudeErrorResult = value; }
        }

        private double mPhaseErrorResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PhaseError
        {
            get { return mPhaseErrorResult; }
            set { mPhaseErrorResult = value; }
        }
        
        private double mIQOriginOffsetResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double IqOriginOffset
        {
            get { return mIQOriginOffsetResult; }
            set { mIQOriginOffsetResult = value; }
        }

        private double mFrequencyErrorResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double FrequencyError
        {
            get { return mFrequencyErrorResult; }
            set { mFrequencyErrorResult = value; }
        }
        
        private double mRhoResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double Rho
        {
            get { return mRhoResult; }
            set { mRhoResult = value; }
        }

        /// <summary>
        /// Peak CDE is combined with max hold. Its channel number follows whichever descriptor
        /// matches the combined value.
        /// </summary>
        private double mPeakCdeResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double PeakCde
        {
            get { return mPeakCdeResult; }
            set { mPeakCdeResult = value; }
        }

        /// <summary>
        /// The channel number is never averaged. CalculateAverages copies it from a descriptor
        /// whose own peak CDE equals the combined peak CDE.
        /// </summary>
        private double mPeakCdeChannelNumberResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PeakCdeChanNum
        {
            get { return mPeakCdeChannelNumberResult; }
            set { mPeakCdeChannelNumberResult = value; }
        }

        /// <summary>
        /// This field counts channels but is stored as a double. CalculateAverages truncates it to
        /// a whole number after each averaging step.
        /// </summary>
        private double mNumberActiveChannelsResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double NumActiveChannels
        {
            get { return mNumberActiveChannelsResult; }
            set { mNumberActiveChannelsResult = value; }
        }

        private double mTimeOffsetResult = double.NaN;
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double TimeOffset
        {
            get { return mTimeOffsetResult; }
            set { mTimeOffsetResult = value; }
        }
        /// <summary>
        /// The step registers under the two OR-ed sequencer flags and is limited to mobile-station
        /// signals by MS_ONLY. The engine is created from mMeasurementName, which holds whatever
        /// the base constructor set, because base constructors run first. Results are then cleared
        /// so that the inherited overall verdict also starts at -1.
        /// </summary>
        public Cdma2kModAccMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables)
            : base(ListSequencerMeasBitMap.DO_PA_PROFILE|ListSequencerMeasBitMap.DO_C2K_MOD_ACC_MEAS, analysisStep, macVariables, MeasRadioDeviceSupported.MS_ONLY)
        {
            mMeasEngine = Cdma2kModAccMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Every result is reset to its sentinel, including the inherited mMeasOverallPassFail,
        /// which no field initializer here sets. The constructor and ClearMeasurementResults both
        /// use this method, so they always reset the same set.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mMeasOverallPassFail = -1.0f;
            mPassFailEvmRms = -1.0f;
			mPassFailEvmPeak = -1.0f;
            mPassFailRho = -1.0f;
            mPassFailPeakCde = -1.0f;
            mRmsEvmResult = double.NaN;
            mPeakEvmResult = double.NaN;
            mMagnitudeErrorResult = double.NaN;
            mPhaseErrorResult = double.NaN;
            mIQOriginOffsetResult = double.NaN;
            mFrequencyErrorResult = double.NaN;
            mRhoResult = double.NaN;
            mPeakCdeResult = double.NaN;
            mPeakCdeChannelNumberResult = double.NaN;
            mNumberActiveChannelsResult = double.NaN;
            mTimeOffsetResult = double.NaN;
        }

        /// <summary>
        /// The radio standard is ignored and fixed capture needs are returned. A 0.160 µs sample
        /// interval equals a sample rate of 1 / 0.160e-6 = 6.25 MHz, and the IF bandwidth must be
        /// at least 5 MHz. The noise-bandwidth ceiling is set equal to that minimum, so both bounds
        /// sit at 5 MHz.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredSampleInterval = 0.160e-6;
            minRequiredIFBW = 5.0e6;
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

        protected override void CollectResultsFromMeasEngine()
        {
            // The cast relies on mMeasEngine holding a Cdma2kModAccMeasEngine, as the constructor
            // creates it. Any other engine type makes the cast throw InvalidCastException.
            Cdma2kModAccMeasEngine actualMeasEng = (Cdma2kModAccMeasEngine)(mMeasEngine);
            // Integrity flags are OR-ed in rather than assigned. Flags raised earlier, such as
            // MEAS_MEASUREMENT_ERROR from SetupMeasEngine, therefore survive this copy.
            mMeasurementIntegrity |= actualMeasEng.Integrity;
            // Only the raw readings are copied. Verdict fields are left alone and are set only by
            // CalculatePassFailTestResults.
            mRmsEvmResult = actualMeasEng.RmsEvm;
            mPeakEvmResult = actualMeasEng.PeakEvm;
            mMagnitudeErrorResult = actualMeasEng.MagnitudeError;
            mPhaseErrorResult = actualMeasEng.PhaseError;
            mIQOriginOffsetResult = actualMeasEng.IqOriginOffset;
            mFrequencyErrorResult = actualMeasEng.FrequencyError;
            mRhoResult = actualMeasEng.Rho;
            mPeakCdeResult = actualMeasEng.PeakCde;
            mPeakCdeChannelNumberResult = actualMeasEng.PeakCdeChanNum;
            mNumberActiveChannelsResult = actualMeasEng.NumActiveChannels;
            mTimeOffsetResult = actualMeasEng.TimeOffset;
        }

        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Each result index is turned into display text. A verdict becomes "---" for -1, "Pass"
        /// for 0 and "Fail" for any other value. Numbers use EngineeringFormatter.Default with the
        /// A4 format followed by a unit, and NaN shows "---" with that same unit. An index with no
        /// case here, Reserved_PassFail among them, reaches default and throws
        /// ApplicationException.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string result = null;
            IFormatProvider provider = EngineeringFormatter.Default;
            switch ((ListSequencerC2KModAccResults)resultNumber)
            {
            // The -1 test must come first. Otherwise the not-judged sentinel would fall into the
            // nonzero branch and show "Fail".
            case ListSequencerC2KModAccResults.Overall_PassFail:
                result = mMeasOverallPassFail == -1 ? "---" :
                    (mMeasOverallPassFail == 0) ? "Pass" : "Fail";
                break;
            case ListSequencerC2KModAccResults.RmsEvm_PassFail:
                result = mPassFailEvmRms == -1 ? "---" :
                    (mPassFailEvmRms == 0) ? "Pass" : "Fail";
                break;
            case ListSequencerC2KModAccResults.PeakEvm_PassFail:
                result = mPassFailEvmPeak == -1 ? "---" :
                    (mPassFailEvmPeak == 0) ? "Pass" : "Fail";
                break;
            case ListSequencerC2KModAccResults.Rho_PassFail:
                result = mPassFailRho == -1 ? "---" :
                    (mPassFailRho == 0) ? "Pass" : "Fail";
                break;
            case ListSequencerC2KModAccResults.PeakCde_PassFail:
                result = mPassFailPeakCde == -1 ? "---" :
                    (mPassFailPeakCde == 0) ? "Pass" : "Fail";
                break;
            case ListSequencerC2KModAccResults.RmsEvm_Average:
                result = double.IsNaN(mRmsEvmResult) ? "--- %" :
                    string.Format(provider, "{0:A4}%", mRmsEvmResult);
                break;
            case ListSequencerC2KModAccResults.PeakEvm_PeakHold:
                result = double.IsNaN(mPeakEvmResult) ? "--- %" :
                    string.Format(provider, "{0:A4}%", mPeakEvmResult);
                break;
            case ListSequencerC2KModAccResults.MagnitudeError_Average:
                result = double.IsNaN(mMagnitudeErrorResult) ? "--- %" :
                    string.Format(provider, "{0:A4}%", mMagnitudeErrorResult);
                break;
            case ListSequencerC2KModAccResults.PhaseError_Average:
                result = double.IsNaN(mPhaseErrorResult) ? "--- °" :
                    string.Format(provider, "{0:A4}°", mPhaseErrorResult);
                break;
            case ListSequencerC2KModAccResults.IQOriginOffset_Average:
                result = double.IsNaN(mIQOriginOffsetResult) ? "--- dB" :
                    string.Format(provider, "{0:A4}dB", mIQOriginOffsetResult);
                break;
            case ListSequencerC2KModAccResults.FrequencyError_Average:
                result = double.IsNaN(mFrequencyErrorResult) ? "--- Hz" :
                    string.Format(provider, "{0:A4}Hz", mFrequencyErrorResult);
                break;
            case ListSequencerC2KModAccResults.Rho_Average:
                // Rho and the two channel figures are unitless, so their NaN text is a bare "---".
                result = double.IsNaN(mRhoResult) ? "---" :
                    string.Format(provider, "{0:A4}", mRhoResult);
                break;
            case ListSequencerC2KModAccResults.PeakCde_PeakHold:
                result = double.IsNaN(mPeakCdeResult) ? "--- dB" :
                    string.Format(provider, "{0:A4}dB", mPeakCdeResult);
                break;
            case ListSequencerC2KModAccResults.PeakCdeChannelNumber:
                result = double.IsNaN(mPeakCdeChannelNumberResult) ? "---" :
                    string.Format(provider, "{0:A4}", mPeakCdeChannelNumberResult);
                break;
            case ListSequencerC2KModAccResults.NumberOfActiveChannels:
                result = double.IsNaN(mNumberActiveChannelsResult) ? "---" :
                    string.Format(provider, "{0:A4}", mNumberActiveChannelsResult);
                break;
            case ListSequencerC2KModAccResults.TimeOffset_Average:
                // Time offset alone uses the F4 format instead of A4 and puts a space before its
                // unit.
                result = double.IsNaN(mTimeOffsetResult) ? "--- us" :
                    string.Format(provider, "{0:F4} us", mTimeOffsetResult);
                break;
            default:
                // The message is built with the invariant culture so the index digits do not
                // depend on the current locale.
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected WcdmaModAccResultSelection value {0}", resultNumber));
            }
            return result;
        }

        /// <summary>
        /// The stored field is returned unformatted, so callers receive the sentinels themselves:
        /// NaN for an unmeasured number and -1 for an unjudged verdict.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = double.NaN;
            switch ((ListSequencerC2KModAccResults)resultNumber)
            {
            case ListSequencerC2KModAccResults.Overall_PassFail:
                result = mMeasOverallPassFail;
                break;
            case ListSequencerC2KModAccResults.RmsEvm_PassFail:
                result = mPassFailEvmRms;
                break;
            case ListSequencerC2KModAccResults.PeakEvm_PassFail:
                result = mPassFailEvmPeak;
                break;
            case ListSequencerC2KModAccResults.Rho_PassFail:
                result = mPassFailRho;
                break;
            case ListSequencerC2KModAccResults.PeakCde_PassFail:
                result = mPassFailPeakCde;
                break;
            case ListSequencerC2KModAccResults.Reserved_PassFail:
                // Reserved_PassFail reads as -1, the same value as an unjudged verdict.
                result = -1.0f; //Reserved_PassFail currently unused
                break;
            case ListSequencerC2KModAccResults.RmsEvm_Average:
                result = mRmsEvmResult;
                break;
            case ListSequencerC2KModAccResults.PeakEvm_PeakHold:
                result = mPeakEvmResult;
                break;
            case ListSequencerC2KModAccResults.MagnitudeError_Average:
                result = mMagnitudeErrorResult;
                break;
            case ListSequencerC2KModAccResults.PhaseError_Average:
                result = mPhaseErrorResult;
                break;
            case ListSequencerC2KModAccResults.IQOriginOffset_Average:
                result = mIQOriginOffsetResult;
                break;
            case ListSequencerC2KModAccResults.FrequencyError_Average:
                result = mFrequencyErrorResult;
                break;
            case ListSequencerC2KModAccResults.Rho_Average:
                result = mRhoResult;
                break;
            case ListSequencerC2KModAccResults.PeakCde_PeakHold:
                result = mPeakCdeResult;
                break;
            case ListSequencerC2KModAccResults.PeakCdeChannelNumber:
                result = mPeakCdeChannelNumberResult;
                break;
            case ListSequencerC2KModAccResults.NumberOfActiveChannels:
                result = mNumberActiveChannelsResult;
                break;
            case ListSequencerC2KModAccResults.TimeOffset_Average:
                result = mTimeOffsetResult;
                break;
            default:
                throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected WcdmaModAccResultSelection value {0}", resultNumber));
            }
            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments for public methods")]
        public override void CalculateAverages(System.Collections.Generic.List<MeasurementDescriptorBase> measurements)
        {
            // This descriptor's own fields act as the running value, and every descriptor in the
            // list is folded into them in turn. avgCount is the 1-based position of the descriptor
            // being folded in, and it is passed to AveragingRemove.DoAverage. An empty list leaves
            // every field unchanged, and a null list throws at the foreach. Integrity flags and
            // verdicts are not combined.
            int avgCount = 0;
            foreach (var measGeneric in measurements)
            {
                avgCount++; // Number of traces averaged
                // Every element must be a Cdma2kModAccMeasDescriptor, or this cast throws
                // InvalidCastException.
                var measCdma2k = (Cdma2kModAccMeasDescriptor)measGeneric;
                mRmsEvmResult = AveragingRemove.DoAverage(measCdma2k.mRmsEvmResult, mRmsEvmResult, avgCount, AveragingMethod.Linear);
                mPeakEvmResult = AveragingRemove.DoAverage(measCdma2k.mPeakEvmResult, mPeakEvmResult, avgCount, AveragingMethod.MaxHold);
                mMagnitudeErrorResult = AveragingRemove.DoAverage(measCdma2k.mMagnitudeErrorResult, mMagnitudeErrorResult, avgCount, AveragingMethod.Linear);
                mPhaseErrorResult = AveragingRemove.DoAverage(measCdma2k.mPhaseErrorResult, mPhaseErrorResult, avgCount, AveragingMethod.Linear);
                mIQOriginOffsetResult = AveragingRemove.DoAverage(measCdma2k.mIQOriginOffsetResult, mIQOriginOffsetResult, avgCount, AveragingMethod.Linear);
                mFrequencyErrorResult = AveragingRemove.DoAverage(measCdma2k.mFrequencyErrorResult, mFrequencyErrorResult, avgCount, AveragingMethod.Linear);
                mRhoResult = AveragingRemove.DoAverage(measCdma2k.mRhoResult, mRhoResult, avgCount, AveragingMethod.Linear);
                mPeakCdeResult = AveragingRemove.DoAverage(measCdma2k.mPeakCdeResult, mPeakCdeResult, avgCount, AveragingMethod.MaxHold);
                // The channel number follows the descriptor whose value equals the combined peak
                // after this step. For example, take A at -30 dB on channel 5, then B at -25 dB on
                // channel 9. If the combined value after B is -25, it equals B's value and the
                // channel becomes 9. On equal values, the later descriptor's channel wins.
                if (mPeakCdeResult == measCdma2k.mPeakCdeResult)
                    mPeakCdeChannelNumberResult = measCdma2k.mPeakCdeChannelNumberResult;

                mNumberActiveChannelsResult = AveragingRemove.DoAverage(measCdma2k.mNumberActiveChannelsResult, mNumberActiveChannelsResult, avgCount, AveragingMethod.Linear);
                // Truncation happens inside the loop, so the next descriptor is folded into the
                // truncated value. A combined 2.5 is stored as 2, and the following step averages
                // from 2, not 2.5.
                mNumberActiveChannelsResult = Math.Truncate(mNumberActiveChannelsResult);

                mTimeOffsetResult = AveragingRemove.DoAverage(measCdma2k.mTimeOffsetResult, mTimeOffsetResult, avgCount, AveragingMethod.Linear);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool SetupMeasEngine()
        {
            // The engine is configured only for an uplink signal from a mobile station. The method
            // returns false and flags a measurement error for any other link or device.
            bool returnValue = true;
            RadioDevice radioDevice = RadioDevice;
            // Variable values are unboxed with exact casts, so a value boxed as another type, such
            // as a double read as float, throws InvalidCastException. totalNumSlots is read before
            // the link check, so its cast runs on the failing path too.
            string radioLink = (string)m_Variables["CDMA RadioLink"].Value;
            int totalSlots = (int)m_Variables["totalNumSlots"].Value;
            var actualMeasEng = mMeasEngine as Cdma2kModAccMeasEngine;
            // The link is matched by exact, case-sensitive string equality. Any other pairing
            // skips every engine setting below.
            if (radioLink == "cdma2kUplink" && radioDevice == Agilent.SA.Types.RadioDevice.MS)
            {
                actualMeasEng.ActiveIDMode = (int)m_Variables["activeIDMode"].Value;
                actualMeasEng.ActiveIDPowerThresholdInDB = (float)m_Variables["activeIDPowerThresholdInDB"].Value;
                actualMeasEng.Alpha = (float)m_Variables["alpha"].Value;
                // The truncation correction and the analysis offset come from this descriptor's
                // inherited properties, not from the variables.
                actualMeasEng.AnalysisOffsetTruncateCorr = AnalysisOffsetTruncateCorr;
                actualMeasEng.CodeLevelForPkCDE = (int)m_Variables["codeLevelForPkCDE"].Value;
                actualMeasEng.CodeWordLength = (int)m_Variables["codeWordLength"].Value;
                actualMeasEng.DemodAnalysisPCGInterval = (int)m_Variables["demodAnalysisPCGInterval"].Value;
                actualMeasEng.DemodAnalysisPCGOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;
                actualMeasEng.DoPreFrequencyEstimationFlag = (bool)m_Variables["doPreFrequencyEstimationFlag"].Value;
                actualMeasEng.EvmIncludingIQOffset = (bool)m_Variables["evmIncludingIQOffset"].Value;
                actualMeasEng.MaximumCodeLevel = (int)m_Variables["maximumCodeLevel"].Value;
                actualMeasEng.MinimumCodeLevelUplink = (int)m_Variables["minimumCodeLevelUplink"].Value;
                actualMeasEng.PnOffset = (int)m_Variables["pnOffset"].Value;
                actualMeasEng.RadioLink = radioLink;
                // This key ends in a space and must match exactly. CalculatePassFailTestResults
                // reads the same key to decide whether peak CDE is judged.
                actualMeasEng.Rc1Rc2State = (bool)m_Variables["Rc1 & Rc2 "].Value;
                actualMeasEng.SignalChipRate = (float)m_Variables["signalChipRate"].Value;
                actualMeasEng.SpectralInversion = (bool)m_Variables["spectralInversion"].Value;
                actualMeasEng.TotalNumSlots = totalSlots;
                actualMeasEng.UseMultiChannelEstimator = (bool)m_Variables["useMultiChannelEstimator"].Value;
                // AnalysisOffset is set through the base-typed reference, after the
                // engine-specific settings.
                mMeasEngine.AnalysisOffset = AnalysisOffset;
                returnValue = true;
            }
            else
            {
                // Flags are OR-ed so that integrity bits already set are kept.
                // CollectResultsFromMeasEngine later OR-s in the engine's own integrity on top of
                // them.
                mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// The engine's latest readings are compared against four limits read from the variables.
        /// The fields that CalculateAverages may have combined are not used here. Each flag is true
        /// when its reading lies on the failing side of its limit, and it is stored as 1 (Fail) or
        /// 0 (Pass). The method returns true when the overall result fails.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            IVariables variables = m_Variables;
            Cdma2kModAccMeasEngine measEngine = (Cdma2kModAccMeasEngine)(mMeasEngine);
            double evmRmsLimit = (double)variables["CDMA RHO RMS EVM Limit"].Value;
            double evmPeakLimit = (double)variables["CDMA RHO Peak EVM Limit"].Value;
            double rhoLimit = (double)variables["CDMA RHO Rho (Composite) Limit"].Value;
            double cdePeakLimit = (double)variables["CDMA RHO Peak CDE Limit"].Value;
            bool RC1_RC2state = (bool)variables["Rc1 & Rc2 "].Value;
            // Take an RMS EVM limit of 17.5 and a reading of 20. Then 17.5 < 20 is true, the flag
            // stores 1, and the result shows "Fail". A NaN reading makes the comparison false, so
            // it counts as passing.
            bool isPassRmsEvm = (evmRmsLimit < measEngine.RmsEvm);
            bool isPassPeakEvm = (evmPeakLimit < measEngine.PeakEvm);
            // Rho compares the other way because a higher rho is better. With a limit of 0.912, a
            // reading of 0.95 gives false (Pass), and 0.9 gives true (Fail).
            bool isPassRho = (rhoLimit > measEngine.Rho);
            bool isPassCde = (cdePeakLimit < measEngine.PeakCde);
            // The peak CDE comparison is left out of the overall verdict when its own verdict is
            // reported as -1 below.
            bool isFail = (isPassRmsEvm || isPassPeakEvm || isPassRho || (isPassCde && !RC1_RC2state)); //will be true if any of the measurements fail

            PassFailEvmRms = Convert.ToDouble(isPassRmsEvm);
            PassFailEvmPeak = Convert.ToDouble(isPassPeakEvm);
            PassFailRho = Convert.ToDouble(isPassRho);
            if (RC1_RC2state == true)
            {
                 // With the RC1 & RC2 state on, the peak CDE verdict is stored as -1 and therefore
                 // displays as "---".
                 PassFailPeakCde = -1.0f;
            }
            else if (RC1_RC2state == false)
            {
                PassFailPeakCde = Convert.ToDouble(isPassCde);
            }
            // The inherited overall verdict is stored as 1 for fail or 0 for pass, and never as -1
            // once this method runs.
            mMeasOverallPassFail = Convert.ToDouble(isFail);

            return isFail;

        }
    }
}
