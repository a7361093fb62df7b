/*
 * Models one WCDMA modulation-accuracy measurement step. It builds a WcdmaModAccMeasEngine when
 * constructed. SetupMeasEngine configures that engine from named variables, but only for an uplink
 * mobile station or a downlink base station. After processing, CollectResultsFromMeasEngine copies
 * the engine's outputs into cached fields; the amplitude correction, averaging across steps and
 * the limit tests then work only on those fields. Results are read back by a
 * ListSequencerWcdmaModAccResults index, either as raw doubles or as formatted strings with units.
 * Until they are filled, every result is NaN and every pass/fail flag is -1.0, and the getters
 * print both as "---".
 */
using System;
using System.Collections.Generic;
using System.Globalization;


using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The WCDMA Modulation Accuracy (WcdmaModAccMeasurementDescriptor) class describes and models the WCDMA Modulation Accuracy Measurement Application. 
    /// </summary>
    /// <remarks>
    /// The Measurement Descriptor object
    /// describes and models the base measurement.
    /// Many aspects of the Measurement Descriptor model are handled and provided by the
    /// Agilent.SA.MAC base classes. Only WCDMA Modulation Accuracy-specific Results are implemented within
    /// the WcdmaModAccMeasurementDescriptor class itself.
    /// </remarks>
    public class WcdmaModAccMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {

        /// <summary>
        /// Delay of the WCDMA pre-filter, in seconds
        /// </summary>
        private const double WCDMA_PRE_FILTER_DELAY = 1.5e-6;

        #region Setup-specific overrides

        /// <summary>
        /// Initializes an instance of the WcdmaModAccMeasurementDescriptor class.
        /// </summary>
        /// <remarks>
        /// Creates the WCDMA Modulation Accuracy measurement engine
        /// and clears all measurement results.
        /// </remarks>
        /// <param name="frequency">Current frequency of analyzer </param>
        /// <param name="analysisStep">Analysis step required by WcdmaModAcc</param>
        /// <param name="macVariables">Variables required by WcdmaModAcc</param>
        /// <remarks>WcdmaModAcc supports both base station and mobile station devices. </remarks>
        public WcdmaModAccMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency) :
            base(ListSequencerMeasBitMap.BITMAP_WCDMA_MODULATION_ACCURACY, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            // The constructor body runs after the base constructor, so base members such as
            // mMeasurementName and m_Variables can be used here. Results are cleared last, so a
            // new descriptor reports NaN and "---" rather than zeros until
            // CollectResultsFromMeasEngine runs.
            mFrequency = frequency;
            // The engine is stored in the base field mMeasEngine. CollectResultsFromMeasEngine
            // casts it back to WcdmaModAccMeasEngine, and SetupMeasEngine converts it with "as",
            // so this must stay an instance of that type.
            mMeasEngine = WcdmaModAccMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }
        #endregion

        #region Measurement descriptor specific results caching
        // measurement specific Limits/Thresholds/Relationships
        private double mPassFailRho;
        private double mPassFailEvmRms;
        private double mPassFailEvmPeak;
        private double mPassFailPeakCde;
        private double mPassFailFreqError;
        private double mPassFailCpichPwr;
        /// <summary>
        /// Analyzer frequency given to the constructor; it is set there and nowhere else in this
        /// class.
        /// </summary>
        private double mFrequency;

        /// <summary>Pass or Fail the Rho measurement.</summary>
        public double PassFailRho { get { return this.mPassFailRho; } set { this.mPassFailRho = value; } }

        /// <summary>Pass or Fail the Evm Rms measurement.</summary>
        public double PassFailEvmRms { get { return this.mPassFailEvmRms; } set { this.mPassFailEvmRms = value; } }

        /// <summary>Pass or Fail the Evm Peak measurement.</summary>
        public double PassFailEvmPeak { get { return this.mPassFailEvmPeak; } set { this.mPassFailEvmPeak = value; } }

        /// <summary>Pass or Fail the Peak Cde measurement.</summary>
        public double PassFailPeakCde { get { return this.mPassFailPeakCde; } set { this.mPassFailPeakCde = value; } }

        /// <summary>Pass or Fail the Frequency Error measurement.</summary>
        public double PassFailFreqError { get { return this.mPassFailFreqError; } set { this.mPassFailFreqError = value; } }

        /// <summary>Pass or Fail the Cpich Tolerance measurement.</summary>
        public double PassFailCpichPwr { get { return this.mPassFailCpichPwr; } set { this.mPassFailCpichPwr = value; } }

        #endregion // Measurement descriptor specific results caching

        #region Step results properties

        // Results
        private double mRmsEvmResult;
        /// <summary>
        /// Every result field uses NaN to mean "no value". DoClearMeasurementResults sets that,
        /// CollectResultsFromMeasEngine overwrites it, and GetFormattedMeasurementResult prints
        /// "---" for it.
        /// </summary>
        private double mPeakEvmResult;
        private double mPeakEvmAvgResult;
        private double mMagnitudeErrorResult;
        private double mPhaseErrorResult;
        private double mIQOriginOffsetResult;
        private double mIOriginOffsetResult;
        private double mQOriginOffsetResult;
        private double mFrequencyErrorResult;
        private double mRhoResult;
        /// <summary>
        /// Although the name has no "Result" suffix, this field is cleared and collected like the
        /// others. In CalculateAverages it is copied from whichever step supplies the held
        /// PeakCdeAtActiveCodeLevel peak, not averaged.
        /// </summary>
        private double mActiveCodeLevel;
        private double mPeakCdeResult;
        private double mPeakCdeAtActiveCodeLevelResult;
        private double mPeakCdeChannelNumberResult;
        private double mPeakCdeChanNumAtActiveCodeLevelResult;
        private double mNumberActiveChannelsResult;
        /// <summary>
        /// The three peak-active-CDE fields have no public property. CollectResultsFromMeasEngine
        /// writes them directly, and they can be read only through GetMeasurementResult, because
        /// GetFormattedMeasurementResult has no case for them.
        /// </summary>
        private double mPeakActiveCdeResult;
        private double mPeakActiveCdeChNumResult;
        private double mPeakActiveCdeCodeLevelResult;
        
        
        /// <summary>
        /// Time offset and the two slot powers are averaged linearly. TotalPowerOverSlot is also
        /// the only result shifted by CalculateAmplitudeCorrectedResults.
        /// </summary>
        private double mTimeOffsetResult;
        private double mCpichPowerOverSlotResult;
        private double mTotalPowerOverSlotResult;
        /// <summary>
        /// These three slot-level values are kept as double so they can use the same NaN "no value"
        /// convention, and they are averaged with LastValue.
        /// </summary>
        private double mFirstSlotNumberResult;
        private double mDpcchSlotFormatResult;
        /// <summary>
        /// CollectResultsFromMeasEngine turns the engine's -999.0 value into NaN before storing it
        /// here, so that value never reaches the getters.
        /// </summary>
        private double mPreambleSignatureResult;

        /// <summary>
        /// Each result property below is tagged as a step result together with an averaging method.
        /// CalculateAverages passes the same methods explicitly rather than reading these
        /// attributes, so a change here has to be repeated there. The NotApplicable ones are copied
        /// from the step that holds the matching peak.
        /// </summary>
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double RmsEvm { get { return mRmsEvmResult; } set { mRmsEvmResult = value; } }

        /// <summary>
        /// PeakEvm keeps the maximum over steps (MaxHold), while PeakEvmAvg, just below, keeps the
        /// linear average of the same per-step peak. Both views come from the engine separately.
        /// </summary>
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double PeakEvm { get { return mPeakEvmResult; } set { mPeakEvmResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PeakEvmAvg { get { return mPeakEvmAvgResult; } set { mPeakEvmAvgResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double MagnitudeError { get { return mMagnitudeErrorResult; } set { mMagnitudeErrorResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PhaseError { get { return mPhaseErrorResult; } set { mPhaseErrorResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double IqOriginOffset { get { return mIQOriginOffsetResult; } set { mIQOriginOffsetResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double IOriginOffset { get { return mIOriginOffsetResult; } set { mIOriginOffsetResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double QOriginOffset { get { return mQOriginOffsetResult; } set { mQOriginOffsetResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double FrequencyError { get { return mFrequencyErrorResult; } set { mFrequencyErrorResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double Rho { get { return mRhoResult; } set { mRhoResult = value; } }

        /// <summary>
        /// ActiveCodeLevel is not averaged. It travels with PeakCdeAtActiveCodeLevel, so after
        /// averaging it names the code level of the step that set that held peak.
        /// </summary>
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double ActiveCodeLevel { get { return mActiveCodeLevel; } set { mActiveCodeLevel = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double PeakCde { get { return mPeakCdeResult; } set { mPeakCdeResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double PeakCdeAtActiveCodeLevel { get { return mPeakCdeAtActiveCodeLevelResult; } set { mPeakCdeAtActiveCodeLevelResult = value; } }

        /// <summary>
        /// The channel number is NotApplicable because averaging channel indices has no meaning.
        /// CalculateAverages copies it from the step whose PeakCde equals the held peak.
        /// </summary>
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PeakCdeChanNum { get { return mPeakCdeChannelNumberResult; } set { mPeakCdeChannelNumberResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PeakCdeChanNumAtActiveCodeLevel { get { return mPeakCdeChanNumAtActiveCodeLevelResult; } set { mPeakCdeChanNumAtActiveCodeLevelResult = value; } }

        /// <summary>
        /// The result is averaged linearly, but CalculateAverages truncates it after every fold.
        /// For example, steps reporting 3 and 4 give 3.5, which is stored as 3.
        /// </summary>
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double NumActiveChannels { get { return mNumberActiveChannelsResult; } set { mNumberActiveChannelsResult = value; } }

        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double TimeOffset { get { return mTimeOffsetResult; } set { mTimeOffsetResult = value; } }
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double CpichPowerOverSlot { get { return mCpichPowerOverSlotResult; } set { mCpichPowerOverSlotResult = value; } }
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double TotalPowerOverSlot { get { return mTotalPowerOverSlotResult; } set { mTotalPowerOverSlotResult = value; } }
        /// <summary>
        /// LastValue results keep the value of the most recently folded step, not a mean.
        /// </summary>
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.LastValue)]
        public double FirstSlotNumber { get { return mFirstSlotNumberResult; } set { mFirstSlotNumberResult = value; } }
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.LastValue)]
        public double DpcchSlotFormat { get { return mDpcchSlotFormatResult; } set { mDpcchSlotFormatResult = value; } }
        /// <summary>
        /// CollectResultsFromMeasEngine compares this property against -999.0 right after setting
        /// it. Because the setter only stores the value, that check sees exactly what the engine
        /// returned.
        /// </summary>
        [StepPropertyTypeAttribute(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.LastValue)]
        public double PreambleSignature { get { return mPreambleSignatureResult; } set { mPreambleSignatureResult = value; } }
        #endregion // Step results properties

        #region Measurement Results Management - The Core Work Of a Measurement Descriptor

        #region Clear Measurement Results

        /// <summary>
        /// Resets all cached state and is shared by the constructor and ClearMeasurementResults.
        /// Pass/fail flags, including the base field mMeasOverallPassFail, go to -1.0 and every
        /// result goes to NaN through one chained assignment. CalculateAverages starts from
        /// whatever this instance already holds, so these values are also its starting point.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            //
            // Overall pass/fail result
            //
            mMeasOverallPassFail = -1.0;
            //
            // Pass/fail results
            //
            mPassFailRho = -1.0;
            mPassFailEvmRms = -1.0;
            mPassFailEvmPeak = -1.0;
            mPassFailPeakCde = -1.0;
            mPassFailFreqError = -1.0;
            mPassFailCpichPwr = -1.0;
            //
            // Measurement Results
            //
            mRmsEvmResult =
            mPeakEvmResult =
            mPeakEvmAvgResult =
            mMagnitudeErrorResult =
            mPhaseErrorResult =
            mIQOriginOffsetResult =
            mIOriginOffsetResult =
            mQOriginOffsetResult =
            mFrequencyErrorResult =
            mRhoResult =
            mPeakCdeResult =
            mPeakCdeChannelNumberResult =
            mPeakActiveCdeChNumResult =
            mPeakActiveCdeCodeLevelResult =
            mPeakActiveCdeResult =
            mPeakCdeAtActiveCodeLevelResult =
            mPeakCdeChanNumAtActiveCodeLevelResult =
            mActiveCodeLevel =
            mNumberActiveChannelsResult =
            mTimeOffsetResult =
            mCpichPowerOverSlotResult =
            mTotalPowerOverSlotResult =
            mFirstSlotNumberResult =
            mDpcchSlotFormatResult =
            mPreambleSignatureResult = double.NaN;
        }
        #endregion // Clear Measurement Results

        #region Prepare

        /// <summary>
        /// Does any preparatory work needed by this measurement before running it.
        /// </summary>
        /// <remarks>Computes minRequiredSampleInterval, minRequiredIFBW, maxRequiredIFBWNoise.</remarks>
        public override void Prepare(Agilent.SA.Types.ListSequencerRadioStandard radioStandard,
            out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            // The same three values are returned for every radioStandard, because the argument is
            // not read. The sample interval is 160 ns and the minimum IF bandwidth is 5 MHz.
            minRequiredSampleInterval = 160.0e-9;
            minRequiredIFBW = 5.0e6;
            // The noise bandwidth limit is tied to the minimum IF bandwidth, so changing the 5 MHz
            // value moves both.
            maxRequiredIFBWNoise = minRequiredIFBW;
        }
        #endregion // Prepare

        #region Post-Process Results

        /// <summary>
        /// Called once the engine has processed data. It merges the engine's integrity flags and
        /// copies every engine output into the cached fields. Later steps (amplitude correction,
        /// pass/fail, averaging and the getters) read only these fields, never the engine.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // This is a direct cast, so it throws InvalidCastException if mMeasEngine is not a
            // WcdmaModAccMeasEngine.
            WcdmaModAccMeasEngine engine = (WcdmaModAccMeasEngine)mMeasEngine;
            // "Or" in any new Integrity conditions that the WcdmaModAccMeasEngine may have detected in this Process cycle
            mMeasurementIntegrity |= engine.Integrity;

            // The properties assigned here only store into their backing fields, so assigning a
            // property is the same as assigning its field.
            RmsEvm = engine.RmsEvm;
            PeakEvm = engine.PeakEvm;
            PeakEvmAvg = engine.PeakEvmAvg;
            MagnitudeError = engine.MagnitudeError;
            PhaseError = engine.PhaseError;
            IqOriginOffset = engine.IqOriginOffset;
            IOriginOffset = engine.IOriginOffset;
            QOriginOffset = engine.QOriginOffset;
            FrequencyError = engine.FrequencyError;
            Rho = engine.Rho;
            ActiveCodeLevel = engine.ActiveCodeLevel;
            PeakCde = engine.PeakCde;
            // The engine names this output PeakCdeValueAtActiveCodeLevel, and the descriptor names
            // it PeakCdeAtActiveCodeLevel.
            PeakCdeAtActiveCodeLevel = engine.PeakCdeValueAtActiveCodeLevel;
            PeakCdeChanNum = engine.PeakCdeChanNum;
            PeakCdeChanNumAtActiveCodeLevel = engine.PeakCdeChanNumAtActiveCodeLevel;
            NumActiveChannels = engine.NumActiveChannels;
            TimeOffset = engine.TimeOffset;
            CpichPowerOverSlot = engine.CpichPowerOverSlot;
            TotalPowerOverSlot = engine.TotalPowerOverSlot;
            FirstSlotNumber = engine.FirstSlotNumber;
            DpcchSlotFormat = engine.DpcchSlotFormat;
            // These three have no descriptor property, so they go straight into their fields.
            mPeakActiveCdeResult = engine.PeakActiveCdeValue;
            mPeakActiveCdeChNumResult = engine.PeakActiveCdeChNum;
            mPeakActiveCdeCodeLevelResult = engine.PeakActiveCdeCodeLevel;
            PreambleSignature = engine.DetectedPreambleSignature;
            // The engine's -999.0 marker is replaced by NaN so the getters print "---". The test
            // is exact equality, so a value such as -999.5 would be stored unchanged.
            if (PreambleSignature == -999.0)
                PreambleSignature = Double.NaN;
        }
        #endregion // Post-Process Results

        #region Calculate Amplitude Corrected Results

        /// <summary>
        /// Applies the acquisition amplitude correction additively, and only to TotalPowerOverSlot,
        /// which is formatted in dBm. For example, -20.3 dBm with a correction of 0.5 becomes -19.8
        /// dBm. A NaN value stays NaN, and each call adds the correction again to the stored value.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            TotalPowerOverSlot += AcqAmpCorr;
        }
        #endregion  // Calculate Amplitude Corrected Results

        #region Clear Results
        /// <summary>
        /// Base-class entry point for clearing; it delegates to the same private reset the
        /// constructor uses.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }
        #endregion // Clear Results

        #region Extract individual results

        /// <summary>
        /// Turns one cached result into display text. Pass/fail indices give "---", "Pass" or
        /// "Fail". Numeric indices give "---" plus the unit when the value is NaN, and otherwise
        /// the value formatted with the A4 specifier through EngineeringFormatter plus a unit
        /// suffix. The extension argument is not read.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string outString = null;
            // String.Format hands the custom "A4" specifier to this provider, so every numeric
            // case below depends on EngineeringFormatter.Default.
            System.IFormatProvider provider = EngineeringFormatter.Default;

            // Casting an int to the enum always succeeds. Values without a case here, including
            // some that GetMeasurementResult accepts, reach the default branch and throw.
            switch ((ListSequencerWcdmaModAccResults)resultNumber)
            {
                case ListSequencerWcdmaModAccResults.Overall_PassFail:
                    // The value -1.0 means not evaluated and 0.0 means pass. Any other value,
                    // normally 1.0, prints "Fail", so the flag 1.0 gives "Fail".
                    outString = (mMeasOverallPassFail == -1.0) ? "---" : (0.0 == mMeasOverallPassFail ? "Pass" : "Fail");
                    break;

                case ListSequencerWcdmaModAccResults.Rho_PassFail:
                    outString = (mPassFailRho == -1.0) ? "---" : (0.0 == mPassFailRho ? "Pass" : "Fail");
                    break;

                case ListSequencerWcdmaModAccResults.RmsEvm_PassFail:
                    outString = (mPassFailEvmRms == -1.0) ? "---" : (0.0 == mPassFailEvmRms ? "Pass" : "Fail");
                    break;

                case ListSequencerWcdmaModAccResults.PeakEvm_PassFail:
                    outString = (mPassFailEvmPeak == -1.0) ? "---" : (0.0 == mPassFailEvmPeak ? "Pass" : "Fail");
                    break;

                case ListSequencerWcdmaModAccResults.PeakCde_PassFail:
                    outString = (mPassFailPeakCde == -1.0) ? "---" : (0.0 == mPassFailPeakCde ? "Pass" : "Fail");
                    break;

                case ListSequencerWcdmaModAccResults.FrequencyError_PassFail:
                    outString = (mPassFailFreqError == -1.0) ? "---" : (0.0 == mPassFailFreqError? "Pass" : "Fail");
                    break;
                // EVM and magnitude-error cases append "%". Phase error appends "°", IQ origin
                // offset and peak CDE "dB", frequency error "Hz", time offset " chips", and the
                // slot powers "dBm".
                case ListSequencerWcdmaModAccResults.RmsEvm_Average:
                    outString = double.IsNaN(mRmsEvmResult) ? "--- %" : String.Format(provider, "{0:A4}%", mRmsEvmResult);
                    break;

                case ListSequencerWcdmaModAccResults.PeakEvm_PeakHold:
                    outString = double.IsNaN(mPeakEvmResult) ? "--- %" : String.Format(provider, "{0:A4}%", mPeakEvmResult);
                    break;

                case ListSequencerWcdmaModAccResults.PeakEvm_Average:
                    outString = double.IsNaN(mPeakEvmAvgResult) ? "--- %" : String.Format(provider, "{0:A4}%", mPeakEvmAvgResult);
                    break;

                case ListSequencerWcdmaModAccResults.MagnitudeError_Average:
                    outString = double.IsNaN(mMagnitudeErrorResult) ? "--- %" : String.Format(provider, "{0:A4}%", mMagnitudeErrorResult);
                    break;

                case ListSequencerWcdmaModAccResults.PhaseError_Average:
                    outString = double.IsNaN(mPhaseErrorResult) ? "--- °" : String.Format(provider, "{0:A4}°", mPhaseErrorResult);
                    break;

                case ListSequencerWcdmaModAccResults.IQOriginOffset_Average:
                    outString = Double.IsNaN(mIQOriginOffsetResult) ? "--- dB" : String.Format(provider, "{0:A4}dB", mIQOriginOffsetResult);
                    break;

                case ListSequencerWcdmaModAccResults.FrequencyError_Average:
                    outString = Double.IsNaN(mFrequencyErrorResult) ? "--- Hz" : String.Format(provider, "{0:A4}Hz", mFrequencyErrorResult);
                    break;

                case ListSequencerWcdmaModAccResults.Rho_Average:
                    outString = Double.IsNaN(mRhoResult) ? "---" : String.Format(provider, "{0:A4}", mRhoResult);
                    break;

                case ListSequencerWcdmaModAccResults.PeakCde_PeakHold:
                    outString = Double.IsNaN(mPeakCdeResult) ? "--- dB" : String.Format(provider, "{0:A4}dB", mPeakCdeResult);
                    break;

                case ListSequencerWcdmaModAccResults.PeakCdeChannelNumber:
                    // Channel numbers, active-channel count, slot number, slot format and preamble
                    // signature are printed without units, but they still go through the A4
                    // engineering formatter.
                    outString = Double.IsNaN(mPeakCdeChannelNumberResult) ? "---" : String.Format(provider, "{0:A4}", mPeakCdeChannelNumberResult);
                    break;

                case ListSequencerWcdmaModAccResults.NumberOfActiveChannels_Average:
                    outString = Double.IsNaN(mNumberActiveChannelsResult) ? "---" :
                        String.Format(provider, "{0:A4}", mNumberActiveChannelsResult);
                    break;

                case ListSequencerWcdmaModAccResults.TimeOffset_Average:
                    outString = Double.IsNaN(mTimeOffsetResult) ? "--- chips" : String.Format(provider, "{0:A4} chips", mTimeOffsetResult);
                    break;

                case ListSequencerWcdmaModAccResults.CPICHPowerOverSlot_Average:
                    outString = Double.IsNaN(mCpichPowerOverSlotResult) ? "--- dBm" : String.Format(provider, "{0:A4}dBm", mCpichPowerOverSlotResult);
                    break;

                case ListSequencerWcdmaModAccResults.TotalPowerOverSlot_Average:
                    outString = Double.IsNaN(mTotalPowerOverSlotResult) ? "--- dBm" : String.Format(provider, "{0:A4}dBm", mTotalPowerOverSlotResult);
                    break;
                case ListSequencerWcdmaModAccResults.FirstSlotNumber:
                    outString = Double.IsNaN(mFirstSlotNumberResult) ? "---" : String.Format(provider, "{0:A4}", mFirstSlotNumberResult);
                    break;
                case ListSequencerWcdmaModAccResults.DPCCHSlotFormat:
                    outString = Double.IsNaN(mDpcchSlotFormatResult) ? "---" : String.Format(provider, "{0:A4}", mDpcchSlotFormatResult);
                    break;

                case ListSequencerWcdmaModAccResults.PreambleSignature:
                    outString = Double.IsNaN(mPreambleSignatureResult) ? "---" : String.Format(provider, "{0:A4}", mPreambleSignatureResult);
                    break;

                // Any index without a case, valid enum or not, throws ApplicationException with
                // the raw integer in the message.
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected WcdmaModAccResultSelection value {0}", resultNumber));
            }
            return outString;
        }

        /// <summary>
        /// Returns the cached double for an index with no formatting. Pass/fail indices return
        /// -1.0, 0.0 or 1.0, and results may be NaN, so callers must test for both sentinels
        /// themselves.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // Every case assigns outResult or the default throws, so this NaN is never returned as
            // it stands.
            double outResult = Double.NaN;

            switch ((ListSequencerWcdmaModAccResults)resultNumber)
            {
                case ListSequencerWcdmaModAccResults.Overall_PassFail:
                    outResult = mMeasOverallPassFail;
                    break;
                case ListSequencerWcdmaModAccResults.Rho_PassFail:
                    outResult = mPassFailRho;
                    break;

                case ListSequencerWcdmaModAccResults.RmsEvm_PassFail:
                    outResult = mPassFailEvmRms;
                    break;

                case ListSequencerWcdmaModAccResults.PeakEvm_PassFail:
                    outResult = mPassFailEvmPeak;
                    break;

                case ListSequencerWcdmaModAccResults.PeakCde_PassFail:
                    outResult = mPassFailPeakCde;
                    break;

                case ListSequencerWcdmaModAccResults.FrequencyError_PassFail:
                    outResult = mPassFailFreqError;
                    break;

                case ListSequencerWcdmaModAccResults.RmsEvm_Average:
                    outResult = mRmsEvmResult;
                    break;

                case ListSequencerWcdmaModAccResults.PeakEvm_PeakHold:
                    outResult = mPeakEvmResult;
                    break;

                case ListSequencerWcdmaModAccResults.PeakEvm_Average:
                    outResult = mPeakEvmAvgResult;
                    break;

                case ListSequencerWcdmaModAccResults.MagnitudeError_Average:
                    outResult = mMagnitudeErrorResult;
                    break;

                case ListSequencerWcdmaModAccResults.PhaseError_Average:
                    outResult = mPhaseErrorResult;
                    break;

                case ListSequencerWcdmaModAccResults.IQOriginOffset_Average:
                    outResult = mIQOriginOffsetResult;
                    break;

                case ListSequencerWcdmaModAccResults.IOriginOffset_Average:
                    outResult = mIOriginOffsetResult;
                    break;

                case ListSequencerWcdmaModAccResults.QOriginOffset_Average:
                    outResult = mQOriginOffsetResult;
                    break;

                case ListSequencerWcdmaModAccResults.FrequencyError_Average:
                    outResult = mFrequencyErrorResult;
                    break;

                case ListSequencerWcdmaModAccResults.Rho_Average:
                    outResult = mRhoResult;
                    break;

                case ListSequencerWcdmaModAccResults.PeakCde_PeakHold:
                    outResult = mPeakCdeResult;
                    break;

                case ListSequencerWcdmaModAccResults.PeakCdeChannelNumber:
                    outResult = mPeakCdeChannelNumberResult;
                    break;

                case ListSequencerWcdmaModAccResults.ActiveCodeLevel:
                    outResult = mActiveCodeLevel;
                    break;

                case ListSequencerWcdmaModAccResults.PeakCdeAtActiveCodeLevel_PeakHold:
                    outResult = mPeakCdeAtActiveCodeLevelResult;
                    break;

                case ListSequencerWcdmaModAccResults.PeakCdeChanNumAtActiveCodeLevel:
                    outResult = mPeakCdeChanNumAtActiveCodeLevelResult;
                    break;

                case ListSequencerWcdmaModAccResults.NumberOfActiveChannels_Average:
                    outResult = mNumberActiveChannelsResult;
                    break;

                case ListSequencerWcdmaModAccResults.TimeOffset_Average:
                    outResult = mTimeOffsetResult;
                    break;

                case ListSequencerWcdmaModAccResults.CPICHPowerOverSlot_Average:
                    outResult = mCpichPowerOverSlotResult;
                    break;

                case ListSequencerWcdmaModAccResults.TotalPowerOverSlot_Average:
                    outResult = mTotalPowerOverSlotResult;
                    break;
                case ListSequencerWcdmaModAccResults.FirstSlotNumber:
                    outResult = mFirstSlotNumberResult;
                    break;
                case ListSequencerWcdmaModAccResults.DPCCHSlotFormat:
                    outResult = mDpcchSlotFormatResult;
                    break;
                case ListSequencerWcdmaModAccResults.PreambleSignature:
                    outResult = mPreambleSignatureResult;
                    break;

                // The peak-active-CDE results can be read only here; GetFormattedMeasurementResult
                // has no case for them.
                case ListSequencerWcdmaModAccResults.PeakActiveCde_PeakHold:
                    outResult = mPeakActiveCdeResult;
                    break;

                case ListSequencerWcdmaModAccResults.PeakActiveCdeChNum:
                    outResult = mPeakActiveCdeChNumResult;
                    break;

                case ListSequencerWcdmaModAccResults.PeakActiveCdeCodeLevel:
                    outResult = mPeakActiveCdeCodeLevelResult;
                    break;

                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                        "Unexpected WcdmaModAccResultSelection value {0}", resultNumber));
            }
            return outResult;
        }

        #endregion // Extract individual results

        #region Calculate Averages Of Measurement Results

        /// <summary>
        /// Folds the listed steps into this instance in list order. The counter starts at zero and
        /// is incremented before each fold, so the first element is folded with count 1. This
        /// instance's current values are the running values, which makes a prior clear matter.
        /// NotApplicable values are not passed to DoAverage. They are copied from the element whose
        /// value equals the newly held MaxHold peak.
        /// </summary>
        public override void CalculateAverages(
            List<MeasurementDescriptorBase> measurements)
        {
            int count = 0;

            // The foreach casts each element to WcdmaModAccMeasurementDescriptor, so any other
            // MeasurementDescriptorBase subtype in the list throws InvalidCastException.
            foreach (WcdmaModAccMeasurementDescriptor measurement in measurements)
            {
                count++;

                // Each line passes the element's value, the running value, the 1-based count and
                // the same AveragingMethod that the property's attribute names.
                mRmsEvmResult = AveragingRemove.DoAverage(measurement.mRmsEvmResult,
                    this.mRmsEvmResult, count, AveragingMethod.Linear);
                mPeakEvmResult = AveragingRemove.DoAverage(measurement.mPeakEvmResult,
                    this.mPeakEvmResult, count, AveragingMethod.MaxHold);
                mPeakEvmAvgResult = AveragingRemove.DoAverage(measurement.mPeakEvmAvgResult,
                    this.mPeakEvmAvgResult, count, AveragingMethod.Linear);
                mMagnitudeErrorResult = AveragingRemove.DoAverage(measurement.mMagnitudeErrorResult,
                    this.mMagnitudeErrorResult, count, AveragingMethod.Linear);
                mPhaseErrorResult = AveragingRemove.DoAverage(measurement.mPhaseErrorResult,
                    this.mPhaseErrorResult, count, AveragingMethod.Linear);
                mIQOriginOffsetResult = AveragingRemove.DoAverage(measurement.mIQOriginOffsetResult,
                    this.mIQOriginOffsetResult, count, AveragingMethod.Linear);
                mIOriginOffsetResult = AveragingRemove.DoAverage(measurement.mIOriginOffsetResult,
                    this.mIOriginOffsetResult, count, AveragingMethod.Linear);
                mQOriginOffsetResult = AveragingRemove.DoAverage(measurement.mQOriginOffsetResult,
                    this.mQOriginOffsetResult, count, AveragingMethod.Linear);
                mFrequencyErrorResult = AveragingRemove.DoAverage(measurement.mFrequencyErrorResult,
                    this.mFrequencyErrorResult, count, AveragingMethod.Linear);

                this.mRhoResult = AveragingRemove.DoAverage(measurement.mRhoResult,
                    this.mRhoResult, count, AveragingMethod.Linear);
                mPeakCdeResult = AveragingRemove.DoAverage(measurement.mPeakCdeResult,
                    this.mPeakCdeResult, count, AveragingMethod.MaxHold);
                // This keeps the channel number paired with the held peak. If the held value
                // becomes -25 dB from the second element, that element's channel is copied. A
                // later element at -28 dB does not match, so the channel stays. An exact tie with
                // a later element moves the channel to that later element.
                if (mPeakCdeResult == measurement.mPeakCdeResult)
                {
                    this.mPeakCdeChannelNumberResult = measurement.mPeakCdeChannelNumberResult;
                }
                this.mPeakActiveCdeResult = AveragingRemove.DoAverage(measurement.mPeakActiveCdeResult,
                    this.mPeakActiveCdeResult, count, AveragingMethod.MaxHold);
                // The code level and the channel number are both copied from the element that
                // supplied the held peak-active-CDE value, so they always describe the same step.
                if (this.mPeakActiveCdeResult == measurement.mPeakActiveCdeResult)
                {
                    mPeakActiveCdeCodeLevelResult = measurement.mPeakActiveCdeCodeLevelResult;
                    mPeakActiveCdeChNumResult = measurement.mPeakActiveCdeChNumResult;
                }
                this.mPeakCdeAtActiveCodeLevelResult = AveragingRemove.DoAverage(measurement.mPeakCdeAtActiveCodeLevelResult,
                    this.mPeakCdeAtActiveCodeLevelResult, count, AveragingMethod.MaxHold);
                // ActiveCodeLevel is updated together with the channel number for the held
                // PeakCdeAtActiveCodeLevel, so both refer to one step.
                if (this.mPeakCdeAtActiveCodeLevelResult == measurement.mPeakCdeAtActiveCodeLevelResult)
                {
                    this.mPeakCdeChanNumAtActiveCodeLevelResult = measurement.mPeakCdeChanNumAtActiveCodeLevelResult;
                    this.mActiveCodeLevel = measurement.mActiveCodeLevel;
                }
                mNumberActiveChannelsResult = AveragingRemove.DoAverage(measurement.mNumberActiveChannelsResult,
                    this.mNumberActiveChannelsResult, count, AveragingMethod.Linear);
                // Truncation happens after every fold, so the next fold starts from the truncated
                // value. For example, 3 and 4 give 3.5, which becomes 3; a third step of 5 then
                // folds with 3 rather than 3.5. Math.Truncate rounds toward zero.
                mNumberActiveChannelsResult = Math.Truncate(mNumberActiveChannelsResult);

                mTimeOffsetResult = AveragingRemove.DoAverage(measurement.mTimeOffsetResult,
                    this.mTimeOffsetResult, count, AveragingMethod.Linear);
                mCpichPowerOverSlotResult = AveragingRemove.DoAverage(measurement.mCpichPowerOverSlotResult,
                    this.mCpichPowerOverSlotResult, count, AveragingMethod.Linear);
                mTotalPowerOverSlotResult = AveragingRemove.DoAverage(measurement.mTotalPowerOverSlotResult,
                    this.mTotalPowerOverSlotResult, count, AveragingMethod.Linear);
                // LastValue results end up holding the value from the last element in the list.
                mFirstSlotNumberResult = AveragingRemove.DoAverage(measurement.mFirstSlotNumberResult,
                    this.mFirstSlotNumberResult, count, AveragingMethod.LastValue);
                mDpcchSlotFormatResult = AveragingRemove.DoAverage(measurement.mDpcchSlotFormatResult,
                    this.mDpcchSlotFormatResult, count, AveragingMethod.LastValue);
                mPreambleSignatureResult = AveragingRemove.DoAverage(measurement.mPreambleSignatureResult,
                    this.mPreambleSignatureResult, count, AveragingMethod.LastValue);
            }
        }
        #endregion // Calculate Averages Of Measurement Results

        #region Set Up Measurement Engine

        /// <summary>
        /// Works out how many slots fit in the analysis interval, then configures the engine for
        /// the only two supported combinations: uplink with a mobile station, or downlink with a
        /// base station. Any other combination returns false and leaves the engine unconfigured.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            // The 50 µs margin is subtracted from the analysis interval together with the
            // pre-filter delay before slots are counted.
            const double xstraUsec = 50.0e-6;   // And extra guesstimated 50usec of analysis is needed
            bool radioAndLinkValid = true;

            // Get the state of the world
            Agilent.SA.Types.RadioDevice radioDevice = this.RadioDevice;
            string radioLink = (string)m_Variables["WCDMA RadioLink"].Value;
            // The slot count uses a slot length of about 0.6667 ms and is truncated. With a 10 ms
            // interval: (0.01 - 50e-6 - 1.5e-6) / 0.6667e-3 ≈ 14.92, which gives 14. Continuous
            // mode makes that 13. Desired-slot mode gives -1, which the clamp below raises to 1.
            int numSlots = (int)Math.Truncate((this.AnalysisInterval - xstraUsec - WCDMA_PRE_FILTER_DELAY) / 0.6666666666666666e-3);
            WcdmaDemodCommon.AnalysisModeEnum analModeVar = (WcdmaDemodCommon.AnalysisModeEnum)
                m_Variables["analysisMode"].Value;
            if (analModeVar == WcdmaDemodCommon.AnalysisModeEnum.DESIRED_SLOT)
            {
                // In desired-slot mode, 15 slots are taken out of the count. With a 12 ms interval
                // the raw count is 17, so this mode leaves 2 slots.
                numSlots -= 15;
            }
            else
            {
                numSlots--;     // Extra slot needed for correct sync timing in continuous demod
            }
            // The count is clamped to the range 1 to 15. A 12 ms interval in continuous mode gives
            // 16, which is cut to 15, and any result below 1 becomes 1.
            if (numSlots > 15)
                numSlots = 15;
            else if (numSlots < 1)
                numSlots = 1;

            // The "as" conversion yields null for any other engine type, and the setup methods
            // would then fail on their first property assignment.
            WcdmaModAccMeasEngine engine = mMeasEngine as WcdmaModAccMeasEngine;

            // Setup common engine folks
            if (radioLink == "WCDMAUplink" &&
                radioDevice == Agilent.SA.Types.RadioDevice.MOB_STATION)
            {
                // The radio link string must match "WCDMAUplink" exactly, with the same case. The
                // device must also be MOB_STATION.
                SetupMeasEngine_MS(engine, radioLink, numSlots);
            }
            else if (radioLink == "WCDMADownlink" &&
                radioDevice == Agilent.SA.Types.RadioDevice.BTS)
            {
                // Downlink needs the exact string "WCDMADownlink" together with the BTS device.
                SetupMeasEngine_BTS(engine, radioLink, numSlots);
            }
            else
            {
                // For a mismatched link and device, neither setup method runs. The engine keeps
                // whatever settings it had before, and false is returned.
                radioAndLinkValid = false;
            }
            return radioAndLinkValid;
        }

        /// <summary>
        /// Copies the uplink configuration from named variables into the engine. Each cast unboxes,
        /// so the stored object must be exactly that type: a boxed double read as float throws
        /// InvalidCastException. Compared with the base-station setup, this adds the uplink
        /// scrambling code, preamble signature, HS-DPCCH burst, sync slot format, the uplink sync
        /// mode and minimum code level, pre-frequency estimation and the head-and-tail EVM option.
        /// </summary>
        private void SetupMeasEngine_MS(WcdmaModAccMeasEngine engine, string radioLink, int totalNumSlots)
        {
            engine.ActiveFlagUserEntryV = (float[])m_Variables["activeFlagUserEntryV"].Value;
            engine.ActiveIDMode = (int)m_Variables["activeIDMode"].Value;
            engine.ActiveIDPowerThresholdInDB = (float)m_Variables["activeIDPowerThresholdInDB"].Value;
            engine.Alpha = (float)m_Variables["alpha"].Value;
            engine.AnalysisMode = (int)m_Variables["analysisMode"].Value;
            // AnalysisOffsetTruncateCorr comes from this descriptor, not from m_Variables.
            engine.AnalysisOffsetTruncateCorr = this.AnalysisOffsetTruncateCorr;
            engine.CalculateEVMWithoutHeadAndTail = (bool)m_Variables["calculateEVMWithoutHeadAndTail"].Value;
            engine.CodeLevelForPkCDE = (int)m_Variables["codeLevelForPkCDE"].Value;
            engine.CodeWordLength = (int)m_Variables["codeWordLength"].Value;
            engine.CompensateIQImpairments = (bool)m_Variables["compensateIQImpairments"].Value;
            engine.DemodAnalysisPCGInterval = (int)m_Variables["demodAnalysisPCGInterval"].Value;
            engine.DemodAnalysisPCGOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;
            engine.DesiredSlotIndex = (int)m_Variables["desiredSlotIndex"].Value;
            engine.DisableSlotBySlotFreqCompen = (bool)m_Variables["disableSlotBySlotFreqCompen"].Value;
            engine.DoPreFrequencyEstimationFlag = (bool)m_Variables["doPreFrequencyEstimationFlag"].Value;
            engine.EnableDemodOnlyMode = (bool)m_Variables["enableDemodOnlyMode"].Value;
            engine.EnableEHSPAFeatures = (bool)m_Variables["enableEHSPAFeatures"].Value;
            engine.EnableHSDPAFeatures = (bool)m_Variables["enableHSDPAFeatures"].Value;
            engine.EnableMultiChannelTimingCompensation = (bool)m_Variables["enableMultiChannelTimingCompensation"].Value;
            engine.EstimateIQImpairments = (bool)m_Variables["estimateIQImpairments"].Value;
            engine.EvmIncludingIQOffset = (bool)m_Variables["evmIncludingIQOffset"].Value;
            engine.HSDPCCHBurst = (int)m_Variables["HSDPCCHBurst"].Value;
            engine.IqVectorRatio = (float)m_Variables["iqVectorRatio"].Value;
            engine.MaximumCodeLevel = (int)m_Variables["maximumCodeLevel"].Value;
            engine.MinimumCodeLevelUplink = (int)m_Variables["minimumCodeLevelUplink"].Value;
            engine.ModFormatIDMode = (int)m_Variables["modFormatIDMode"].Value;
            engine.ModFormatUserEntryV = (float[])m_Variables["modFormatUserEntryV"].Value;
            engine.MultiCarrierFilter = (bool)m_Variables["multiCarrierFilter"].Value;
            // This is the preamble signature requested from the engine. The detected one comes
            // back as DetectedPreambleSignature in CollectResultsFromMeasEngine.
            engine.PreambleSignature = (int)m_Variables["preambleSignature"].Value;
            engine.RadioLink = radioLink;
            engine.SignalChipRate = (float)m_Variables["signalChipRate"].Value;
            engine.SkipRxFilter = (bool)m_Variables["skipRxFilter"].Value;
            engine.SpectralInversion = (bool)m_Variables["spectralInversion"].Value;
            engine.SymbolBasedSyncCodeIndex = (int)m_Variables["symbolBasedSyncCodeIndex"].Value;
            engine.SymbolBasedSyncCodeLevel = (int)m_Variables["symbolBasedSyncCodeLevel"].Value;
            engine.SyncModeSelectionUplink = (int)m_Variables["syncModeSelectionUplink"].Value;
            engine.SyncSlotFormat = (string)m_Variables["syncSlotFormat"].Value;
            engine.SyncWithInvertedSCH = (bool)m_Variables["syncWithInvertedSCH"].Value;
            // TotalNumSlots is the clamped count (1 to 15) from SetupMeasEngine, not a variable.
            engine.TotalNumSlots = totalNumSlots;
            engine.TxDiversityMode = (int)m_Variables["txDiversityMode"].Value;
            engine.UplinkLongScramblingCodeNumber = (int)m_Variables["3gppUplinkLongScramblingCodeNumber"].Value;
            engine.UseMultiChannelEstimator = (bool)m_Variables["useMultiChannelEstimator"].Value;
            engine.SyncConfig = (int)m_Variables["syncConfig"].Value;
            engine.FineTimingFlag = (bool)m_Variables["fineTimingFlag"].Value;
            engine.SCCPCHCodeIndex = (int)m_Variables["SCCPCHCodeIndex"].Value;
            engine.SCCPCHCodeLevel = (int)m_Variables["SCCPCHCodeLevel"].Value;
            // The analysis offset is set last and through the base-typed reference, and it comes
            // from the descriptor.
            mMeasEngine.AnalysisOffset = this.AnalysisOffset;
        }

        /// <summary>
        /// Copies the downlink configuration into the engine using the same unboxing rules. It
        /// differs from the mobile setup in using the downlink primary scrambling code, scrambler
        /// auto-detection, the I-or-Q and power bursts, SCH suppression, and the downlink sync mode
        /// and minimum code level.
        /// </summary>
        private void SetupMeasEngine_BTS(WcdmaModAccMeasEngine engine, string radioLink, int totalNumSlots)
        {
            engine.DownlinkPrimaryScramblingCodeNumber = (int)m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value;
            engine.ScramblerAutoDetectionFlag = (bool)m_Variables["scramblerAutoDetectionFlag"].Value;
            engine.IorQBurst = (int)m_Variables["IorQBurst"].Value;
            engine.ActiveFlagUserEntryV = (float[])m_Variables["activeFlagUserEntryV"].Value;
            engine.ActiveIDMode = (int)m_Variables["activeIDMode"].Value;
            engine.ActiveIDPowerThresholdInDB = (float)m_Variables["activeIDPowerThresholdInDB"].Value;
            engine.Alpha = (float)m_Variables["alpha"].Value;
            engine.AnalysisMode = (int)m_Variables["analysisMode"].Value;
            engine.AnalysisOffsetTruncateCorr = this.AnalysisOffsetTruncateCorr;
            engine.CodeLevelForPkCDE = (int)m_Variables["codeLevelForPkCDE"].Value;
            engine.CodeWordLength = (int)m_Variables["codeWordLength"].Value;
            engine.CompensateIQImpairments = (bool)m_Variables["compensateIQImpairments"].Value;
            engine.DemodAnalysisPCGInterval = (int)m_Variables["demodAnalysisPCGInterval"].Value;
            engine.DemodAnalysisPCGOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;
            engine.DesiredSlotIndex = (int)m_Variables["desiredSlotIndex"].Value;
            engine.DisableSlotBySlotFreqCompen = (bool)m_Variables["disableSlotBySlotFreqCompen"].Value;
            engine.EnableDemodOnlyMode = (bool)m_Variables["enableDemodOnlyMode"].Value;
            engine.EnableEHSPAFeatures = (bool)m_Variables["enableEHSPAFeatures"].Value;
            engine.EnableHSDPAFeatures = (bool)m_Variables["enableHSDPAFeatures"].Value;
            engine.EnableMultiChannelTimingCompensation = (bool)m_Variables["enableMultiChannelTimingCompensation"].Value;
            engine.EstimateIQImpairments = (bool)m_Variables["estimateIQImpairments"].Value;
            engine.EvmIncludingIQOffset = (bool)m_Variables["evmIncludingIQOffset"].Value;
            engine.IqVectorRatio = (float)m_Variables["iqVectorRatio"].Value;
            engine.MaximumCodeLevel = (int)m_Variables["maximumCodeLevel"].Value;
            engine.MinimumCodeLevelDownlink = (int)m_Variables["minimumCodeLevelDownlink"].Value;
            engine.ModFormatIDMode = (int)m_Variables["modFormatIDMode"].Value;
            engine.ModFormatUserEntryV = (float[])m_Variables["modFormatUserEntryV"].Value;
            engine.MultiCarrierFilter = (bool)m_Variables["multiCarrierFilter"].Value;
            engine.PowerBurst = (int)m_Variables["powerBurst"].Value;
            engine.RadioLink = radioLink;
            engine.SignalChipRate = (float)m_Variables["signalChipRate"].Value;
            engine.SkipRxFilter = (bool)m_Variables["skipRxFilter"].Value;
            engine.SpectralInversion = (bool)m_Variables["spectralInversion"].Value;
            engine.SuppressSCHFlag = (bool)m_Variables["suppressSCHFlag"].Value;
            engine.SymbolBasedSyncCodeIndex = (int)m_Variables["symbolBasedSyncCodeIndex"].Value;
            engine.SymbolBasedSyncCodeLevel = (int)m_Variables["symbolBasedSyncCodeLevel"].Value;
            engine.SyncModeSelectionDownlink = (int)m_Variables["syncModeSelectionDownlink"].Value;
            engine.SyncWithInvertedSCH = (bool)m_Variables["syncWithInvertedSCH"].Value;
            // This is the same clamped slot count as in the mobile path.
            engine.TotalNumSlots = totalNumSlots;
            engine.TxDiversityMode = (int)m_Variables["txDiversityMode"].Value;
            engine.UseMultiChannelEstimator = (bool)m_Variables["useMultiChannelEstimator"].Value;
            engine.SyncConfig = (int)m_Variables["syncConfig"].Value;
            engine.FineTimingFlag = (bool)m_Variables["fineTimingFlag"].Value;
            engine.SCCPCHCodeIndex = (int)m_Variables["SCCPCHCodeIndex"].Value;
            engine.SCCPCHCodeLevel = (int)m_Variables["SCCPCHCodeLevel"].Value;
            // As in the mobile setup, the analysis offset is copied last from the descriptor.
            mMeasEngine.AnalysisOffset = this.AnalysisOffset;
        }

        #endregion

        #region Calculate PassFail Test Results

        /// <summary>
        /// Populates the Measurement Descriptor's limit lookup and
        /// pass/fail results as needed.
        /// </summary>
        /// <returns>
        /// Whether or not the measurement result fails.
        /// </returns>
        public override bool CalculatePassFailTestResults()
        {
            // Tests the cached results against limit variables and stores one flag per test plus
            // the overall flag, then returns the overall flag, where true means fail. It reads
            // only the cached properties, so it reflects whatever was collected and averaged
            // before it runs.
            IVariables varList = m_Variables;

            // Get limits
            double evmRmsLimit = (double)varList["WCDMA MODACC RMS EVM Limit"].Value;
            // Each limit is unboxed as double, so each named variable must hold a boxed double or
            // this throws InvalidCastException.
            double evmPkLimit = (double)varList["WCDMA MODACC Peak EVM Limit"].Value;
            double rhoLimit = (double)varList["WCDMA MODACC Rho (Composite) Limit"].Value;
            double pkCdeLimit = (double)varList["WCDMA MODACC Peak CDE Limit"].Value;
            double freqErrLimit = (double)varList["WCDMA MODACC Freq Error Limit"].Value;
            double cpichTol = (double)varList["WCDMA MODACC Cpich Tolerance"].Value;
            // The CPICH reference is subtracted from the measured CPICH power. The tolerance then
            // bounds how far above the reference that power may be.
            double cpichRef = (double)varList["WCDMA MODACC Cpich Reference"].Value;

            // Calculate the values

            bool rhoFail = (rhoLimit > Rho);
            // Rho fails when it is below its limit, and the EVM and CDE results fail when they are
            // above theirs. For example, a Rho of 0.98 against a limit of 0.95 passes. A
            // comparison with NaN is false, so a missing result counts as a pass.
            bool evmRmsFail = (evmRmsLimit < RmsEvm);
            bool evmPkFail = (evmPkLimit < PeakEvm);
            bool pkCdeFail = (pkCdeLimit < PeakCde);
            // Frequency error is checked by magnitude. With a 50 Hz limit, -60 Hz fails because
            // |−60| > 50, while +40 Hz passes.
            bool freqErrFail = (freqErrLimit < Math.Abs(FrequencyError));
            // Only excess power is tested. With a reference of -12 dBm and a tolerance of 1 dB,
            // -10 dBm fails (difference 2 > 1), while -14 dBm passes (difference -2).
            bool cpichPwrFail = (cpichTol < (CpichPowerOverSlot - cpichRef));
            // The overall verdict is the OR of the Rho, RMS EVM, peak EVM, peak CDE and
            // frequency-error tests.
            bool overallPassFail = (rhoFail || evmRmsFail || evmPkFail || pkCdeFail || freqErrFail);

            // Save these results to our internal variables/properties so
            //  we don't have to recalculate them each time we're asked for a
            //  pass/fail result of various forms

            PassFailRho = Convert.ToDouble(rhoFail);
            PassFailEvmRms = Convert.ToDouble(evmRmsFail);
            PassFailEvmPeak = Convert.ToDouble(evmPkFail);
            PassFailPeakCde = Convert.ToDouble(pkCdeFail);
            PassFailFreqError = Convert.ToDouble(freqErrFail);
            PassFailCpichPwr = Convert.ToDouble(cpichPwrFail);
            // The overall flag goes into the base field mMeasOverallPassFail, which the
            // Overall_PassFail getters read.
            mMeasOverallPassFail = Convert.ToDouble(overallPassFail);

            // True means at least one of the five tests in the overall verdict failed.
            return overallPassFail;
        }
        #endregion //Calculate PassFail Test Results


        #endregion // Measurement Results Management
    }
}
