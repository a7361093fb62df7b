/*
 * Wraps a reverse-link modulation-accuracy engine for one list-sequencer step. It pushes named
 * variables into the engine, copies the engine's outputs into private fields, and reports them
 * raw, as display text, averaged across several descriptors and judged against limits. The
 * constructor creates the engine and resets every field. SetupMeasEngine configures the engine,
 * CollectResultsFromMeasEngine snapshots its results, and CalculateAmplitudeCorrectedResults and
 * CalculateAverages then adjust that snapshot in place. Pass-fail fields share one encoding across
 * methods: -1 means not evaluated, 0 means pass and 1 means fail. The engine's EVDOUpSubtype
 * decides whether the DSC and auxiliary-pilot checks and displays apply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Every field is read and written by plain assignment with no locking anywhere in the class.
    /// Results from one run stay in the fields until the next collect, clear or averaging call
    /// overwrites them.
    /// </summary>
    public class Cdma1xEvRlModAccMeasDescriptor : MeasurementDescriptorNotThreadSafe
    {
        #region Private Fields
        /// <summary>
        /// Per-limit pass-fail flags, stored as doubles so GetMeasurementResult can return them
        /// directly. DoClearMeasurementResults sets them to -1 (not evaluated);
        /// CalculatePassFailTestResults sets them to 0 (pass) or 1 (fail), or back to -1 where a
        /// check is skipped or its result is NaN.
        /// </summary>
        private double mPassFailEvmRms;
        private double mPassFailEvmPeak;
        private double mPassFailRho;
        private double mPassFailPeakCde;
        private double mPassFailFrequencyError;
        private double mPassFailPilotOffset;
        private double mPassFailInactiveChanCdp;
        private double mPassFailRriRelativePower;
        private double mPassFailAckRelativePower;
        private double mPassFailDrcRelativePower;
        private double mPassFailDataRelativePower;
        private double mPassFailDscRelativePower;
        private double mPassFailAuxPilotRelativePower;
        /// <summary>
        /// Carrier frequency passed to the constructor. DoClearMeasurementResults leaves it
        /// untouched, so it survives every result reset.
        /// </summary>
        private double mFrequency;
        /// <summary>
        /// Snapshot of the engine's full-measurement results. Each holds NaN until
        /// CollectResultsFromMeasEngine fills it, and the formatting code relies on that NaN to
        /// print "---" with the unit.
        /// </summary>
        private double mRmsEvmResult;
        private double mPeakEvmResult;
        private double mMagnitudeErrorResult;
        private double mPhaseErrorResult;
        private double mIQOriginOffsetResult;
        private double mFrequencyErrorResult;
        private double mRhoResult;
        private double mPeakCdeResult;
        private double mPeakCdeChannelNumberResult;
        private double mNumberActiveChannelsResult;
        private double mPilotOffsetResult;
        private double mMaxInactiveChanCdpResult;
        private double mPilotPowerResult;
        private double mRriPowerResult;
        private double mRriRelativePowerResult;
        private double mDrcPowerResult;
        private double mDrcRelativePowerResult;
        private double mAckPowerResult;
        private double mAckRelativePowerResult;
        private double mDataPowerResult;
        private double mDataRelativePowerResult;
        private double mAuxPilotPowerResult;
        private double mAuxPilotRelativePowerResult;
        private double mTotalPowerResult;
        private double mPilotAndRriPowerResult;
        private double mDscPowerResult;
        private double mDscRelativePowerResult;
        /// <summary>
        /// Half-slot counterparts of the results above. They are collected, cleared, averaged and
        /// formatted alongside the full-slot fields, so a new half-slot field needs a matching line
        /// in each of those methods.
        /// </summary>
        private double mHalfSlotRmsEvmResult;
        private double mHalfSlotPeakEvmResult;
        private double mHalfSlotMagnitudeErrorResult;
        private double mHalfSlotPhaseErrorResult;
        private double mHalfSlotIQOriginOffsetResult;
        private double mHalfSlotFrequencyErrorResult;
        private double mHalfSlotRhoResult;
        private double mHalfSlotPeakCdeResult;
        private double mHalfSlotPeakCdeChannelNumberResult;
        private double mHalfSlotNumberActiveChannelsResult;
        private double mHalfSlotPilotOffsetResult;
        private double mHalfSlotTotalPowerResult;
        #endregion

        /// <summary>
        /// The base receives the EV-DO measurement bit and MS_ONLY, which matches SetupMeasEngine
        /// accepting only the mobile-station radio device. The frequency argument is only stored.
        /// </summary>
        public Cdma1xEvRlModAccMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, 
            double frequency)
            : base(Agilent.SA.Types.ListSequencerMeasBitMap.LSMEAS_1X_EVDO_T12, analysisStep, macVariables,
            MeasRadioDeviceSupported.MS_ONLY)
        {
            // mMeasurementName is a base-class field, and the base constructor has finished before
            // this body runs. The cast in CollectResultsFromMeasEngine and the casts in pass-fail
            // checking assume mMeasEngine keeps this concrete engine type.
            mMeasEngine = Cdma1xEvRlModAccMeasEngine.CreateInstance(mMeasurementName);
            mFrequency = frequency;
            // Puts every flag at -1 and every result at NaN, so a descriptor that is formatted
            // before any run prints "---" instead of 0.
            DoClearMeasurementResults();
        }

        #region Pass Fail Limit Results
        /// <summary>
        /// The pass-fail properties carry NotApplicable averaging because they are 0/1/-1 verdicts,
        /// not measured quantities. Their setters are public, and CalculatePassFailTestResults
        /// writes through them.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailEvmRms
        {
            get { return mPassFailEvmRms; }
            set { mPassFailEvmRms = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailEvmPeak
        {
            get { return mPassFailEvmPeak; }
            set { mPassFailEvmPeak = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailRho
        {
            get { return mPassFailRho; }
            set { mPassFailRho = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailPeakCde
        {
            get { return mPassFailPeakCde; }
            set { mPassFailPeakCde = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailFrequencyError
        {
            get { return mPassFailFrequencyError; }
            set { mPassFailFrequencyError = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailPilotOffset
        {
            get { return mPassFailPilotOffset; }
            set { mPassFailPilotOffset = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailInactiveChanCdp
        {
            get { return mPassFailInactiveChanCdp; }
            set { mPassFailInactiveChanCdp = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailRriRelativePower
        {
            get { return mPassFailRriRelativePower; }
            set { mPassFailRriRelativePower = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailAckRelativePower
        {
            get { return mPassFailAckRelativePower; }
            set { mPassFailAckRelativePower = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailDrcRelativePower
        {
            get { return mPassFailDrcRelativePower; }
            set { mPassFailDrcRelativePower = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailDataRelativePower
        {
            get { return mPassFailDataRelativePower; }
            set { mPassFailDataRelativePower = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailDscRelativePower
        {
            get { return mPassFailDscRelativePower; }
            set { mPassFailDscRelativePower = value; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PassFailAuxPilotRelativePower
        {
            get { return mPassFailAuxPilotRelativePower; }
            set { mPassFailAuxPilotRelativePower = value; }
        }
        #endregion

        #region Measurement Results

        #region ACT::Modulation Accuracy Results

        /// <summary>
        /// Read-only views of the collected fields. The ResultAveragingMethod attribute tags each
        /// result for the framework, while CalculateAverages below names an averaging method per
        /// field in its own calls, so both places need updating when one changes.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double RmsEvm
        {
            get { return mRmsEvmResult; }
        }

        /// <summary>
        /// Peak EVM is tagged MaxHold, so across runs it keeps an extreme value instead of a mean,
        /// unlike RMS EVM above.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double PeakEvm
        {
            get { return mPeakEvmResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double MagnitudeError
        {
            get { return mMagnitudeErrorResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PhaseError
        {
            get { return mPhaseErrorResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double IqOriginOffset
        {
            get { return mIQOriginOffsetResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double FrequencyError
        {
            get { return mFrequencyErrorResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double Rho
        {
            get { return mRhoResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double PeakCde
        {
            get { return mPeakCdeResult; }
        }

        /// <summary>
        /// A channel index cannot be averaged, so it is tagged NotApplicable. CalculateAverages
        /// instead copies it from whichever measurement supplied the held peak CDE.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double PeakCdeChanNum
        {
            get { return mPeakCdeChannelNumberResult; }
        }

        /// <summary>
        /// Averaged linearly like a measured value. CalculateAverages truncates the running average
        /// after each step, so it stays a whole number.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double NumActiveChannels
        {
            get { return mNumberActiveChannelsResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PilotOffset
        {
            get { return mPilotOffsetResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double MaxInactiveChanCdp
        {
            get { return mMaxInactiveChanCdpResult; }
        }

        #endregion

        #region Channel Power Results
        /// <summary>
        /// Channel powers formatted in dBc or dB are relative values. These getters return the
        /// stored numbers unchanged, including any NaN left by a reset.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PilotPower
        {
            get { return mPilotPowerResult; }
        }

        /// <summary>
        /// Logarithmic averaging is used for the per-channel powers, which are stored in dB units.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double RriPower
        {
            get { return mRriPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double RriRelativePower
        {
            get { return mRriRelativePowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double DrcPower
        {
            get { return mDrcPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double DrcRelativePower
        {
            get { return mDrcRelativePowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double AckPower
        {
            get { return mAckPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double AckRelativePower
        {
            get { return mAckRelativePowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double DataPower
        {
            get { return mDataPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double DataRelativePower
        {
            get { return mDataRelativePowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double AuxPilotPower
        {
            get { return mAuxPilotPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double AuxPilotRelativePower
        {
            get { return mAuxPilotRelativePowerResult; }
        }

        /// <summary>
        /// One of only two results expressed in dBm. CalculateAmplitudeCorrectedResults shifts it
        /// by the acquisition correction.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double TotalPower
        {
            get { return mTotalPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double PilotAndRriPower
        {
            get { return mPilotAndRriPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double DscPower
        {
            get { return mDscPowerResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Logarithmic)]
        public double DscRelativePower
        {
            get { return mDscRelativePowerResult; }
        }
        #endregion

        #region Half Slot Results

        /// <summary>
        /// Half-slot results mirror the full-slot ones and use the same averaging tags as their
        /// full-slot counterparts.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotRmsEvm
        {
            get { return mHalfSlotRmsEvmResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double HalfSlotPeakEvm
        {
            get { return mHalfSlotPeakEvmResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotMagnitudeError
        {
            get { return mHalfSlotMagnitudeErrorResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotPhaseError
        {
            get { return mHalfSlotPhaseErrorResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotIqOriginOffset
        {
            get { return mHalfSlotIQOriginOffsetResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotFrequencyError
        {
            get { return mHalfSlotFrequencyErrorResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotRho
        {
            get { return mHalfSlotRhoResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.MaxHold)]
        public double HalfSlotPeakCde
        {
            get { return mHalfSlotPeakCdeResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.NotApplicable)]
        public double HalfSlotPeakCdeChanNum
        {
            get { return mHalfSlotPeakCdeChannelNumberResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotNumActiveChannels
        {
            get { return mHalfSlotNumberActiveChannelsResult; }
        }

        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotPilotOffset
        {
            get { return mHalfSlotPilotOffsetResult; }
        }
        #endregion

        /// <summary>
        /// The second dBm result. It receives the same amplitude correction as TotalPower.
        /// </summary>
        [StepPropertyType(StepPropertyType.Result)]
        [ResultAveragingMethod(AveragingMethod.Linear)]
        public double HalfSlotTotalPower
        {
            get { return mHalfSlotTotalPowerResult; }
        }
        #endregion

        #region Private Worker Methods
        /// <summary>
        /// Shared by the constructor and ClearMeasurementResults, so both paths produce exactly the
        /// same empty state.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            // The overall verdict is a base-class field that uses the same -1/0/1 encoding as the
            // per-limit flags below. GetFormattedMeasurementResult turns -1 into "---".
            mMeasOverallPassFail = -1;
            mPassFailEvmRms = -1;
            mPassFailEvmPeak = -1;
            mPassFailRho = -1;
            mPassFailPeakCde = -1;
            mPassFailFrequencyError = -1;
            mPassFailPilotOffset = -1;
            mPassFailInactiveChanCdp = -1;
            mPassFailRriRelativePower = -1;
            mPassFailAckRelativePower = -1;
            mPassFailDrcRelativePower = -1;
            mPassFailDataRelativePower = -1;
            mPassFailDscRelativePower = -1;
            mPassFailAuxPilotRelativePower = -1;

            // NaN rather than 0 marks missing data. A NaN passes through the double.IsNaN checks
            // in formatting and makes ConvertToDoublePassFail report -1.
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
            mPilotOffsetResult = double.NaN;
            mMaxInactiveChanCdpResult = double.NaN;
            mPilotPowerResult = double.NaN;
            mRriPowerResult = double.NaN;
            mRriRelativePowerResult = double.NaN;
            mDrcPowerResult = double.NaN;
            mDrcRelativePowerResult = double.NaN;
            mAckPowerResult = double.NaN;
            mAckRelativePowerResult = double.NaN;
            mDataPowerResult = double.NaN;
            mDataRelativePowerResult = double.NaN;
            mAuxPilotPowerResult = double.NaN;
            mAuxPilotRelativePowerResult = double.NaN;
            mTotalPowerResult = double.NaN;
            mPilotAndRriPowerResult = double.NaN;
            mDscPowerResult = double.NaN;
            mDscRelativePowerResult = double.NaN;

            mHalfSlotRmsEvmResult = double.NaN;
            mHalfSlotPeakEvmResult = double.NaN;
            mHalfSlotMagnitudeErrorResult = double.NaN;
            mHalfSlotPhaseErrorResult = double.NaN;
            mHalfSlotIQOriginOffsetResult = double.NaN;
            mHalfSlotFrequencyErrorResult = double.NaN;
            mHalfSlotRhoResult = double.NaN;
            mHalfSlotPeakCdeResult = double.NaN;
            mHalfSlotPeakCdeChannelNumberResult = double.NaN;
            mHalfSlotNumberActiveChannelsResult = double.NaN;
            mHalfSlotPilotOffsetResult = double.NaN;

            mHalfSlotTotalPowerResult = double.NaN;
        }

        /// <summary>
        /// Copies each engine output into its field. Later formatting, averaging and amplitude
        /// correction then work on this snapshot and not on the live engine.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // A direct cast, so a different engine type would throw InvalidCastException here
            // instead of silently yielding nulls.
            Cdma1xEvRlModAccMeasEngine me = (Cdma1xEvRlModAccMeasEngine)mMeasEngine;
            // Integrity flags are OR-ed into the existing value, so an error bit raised earlier,
            // for example by SetupMeasEngine, is kept and not overwritten by a clean engine
            // result.
            mMeasurementIntegrity |= me.Integrity;
            // Values are copied as-is, NaN included. Any NaN reported by the engine therefore
            // shows up as "---" in the formatted output.
            mRmsEvmResult = me.RmsEvm;
            mPeakEvmResult = me.PeakEvm;
            mMagnitudeErrorResult = me.MagnitudeError;
            mPhaseErrorResult = me.PhaseError;
            mIQOriginOffsetResult = me.IqOriginOffset;
            mFrequencyErrorResult = me.FrequencyError;
            mRhoResult = me.Rho;
            mPeakCdeResult = me.PeakCde;
            mPeakCdeChannelNumberResult = me.PeakCdeChanNum;
            mNumberActiveChannelsResult = me.NumActiveChannels;
            mPilotOffsetResult = me.PilotOffset;
            mMaxInactiveChanCdpResult = me.MaxInactiveChanCdp;
            mPilotPowerResult = me.PilotPower;
            mRriPowerResult = me.RriPower;
            mRriRelativePowerResult = me.RriRelativePower;
            mDrcPowerResult = me.DrcPower;
            mDrcRelativePowerResult = me.DrcRelativePower;
            mAckPowerResult = me.AckPower;
            mAckRelativePowerResult = me.AckRelativePower;
            mDataPowerResult = me.DataPower;
            mDataRelativePowerResult = me.DataRelativePower;
            mAuxPilotPowerResult = me.AuxPilotPower;
            mAuxPilotRelativePowerResult = me.AuxPilotRelativePower;
            mTotalPowerResult = me.TotalPower;
            mPilotAndRriPowerResult = me.PilotAndRriPower;
            mDscPowerResult = me.DscPower;
            mDscRelativePowerResult = me.DscRelativePower;

            // Half-slot results come from the same engine instance in the same pass, so both sets
            // always describe one acquisition.
            mHalfSlotRmsEvmResult = me.HalfSlotRmsEvm;
            mHalfSlotPeakEvmResult = me.HalfSlotPeakEvm;
            mHalfSlotMagnitudeErrorResult = me.HalfSlotMagnitudeError;
            mHalfSlotPhaseErrorResult = me.HalfSlotPhaseError;
            mHalfSlotIQOriginOffsetResult = me.HalfSlotIqOriginOffset;
            mHalfSlotFrequencyErrorResult = me.HalfSlotFrequencyError;
            mHalfSlotRhoResult = me.HalfSlotRho;
            mHalfSlotPeakCdeResult = me.HalfSlotPeakCde;
            mHalfSlotPeakCdeChannelNumberResult = me.HalfSlotPeakCdeChanNum;
            mHalfSlotNumberActiveChannelsResult = me.HalfSlotNumActiveChannels;
            mHalfSlotPilotOffsetResult = me.HalfSlotPilotOffset;

            mHalfSlotTotalPowerResult = me.HalfSlotTotalPower;
        }

        /// <summary>
        /// Adds a correction to the absolute dBm powers only. For example, a total power of -10.3
        /// with AcqAmpCorr 1.5 becomes -8.8. A NaN stays NaN because NaN plus any number is NaN.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // Each call adds again, so calling this twice on one snapshot applies the correction
            // twice. CollectResultsFromMeasEngine is what restores uncorrected values.
            mTotalPowerResult += AcqAmpCorr;
            mHalfSlotTotalPowerResult += AcqAmpCorr;
        }

        /// <summary>
        /// Override entry point for the framework; it delegates to the same reset the constructor
        /// uses.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Maps a ListSequencer1xEvdoModAccResults number to display text. Pass-fail items become
        /// "---", "Pass" or "Fail"; numeric items get a unit suffix, or "---" plus the unit when
        /// the value is NaN.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            var resultString = "";
            // Custom format strings such as A4 are handled by this EngineeringFormatter provider
            // and not by the standard numeric format rules.
            System.IFormatProvider useProvider = EngineeringFormatter.Default;
            // An as-cast, so me is only consulted for EVDOUpSubtype in the DSC and auxiliary-pilot
            // cases.
            Cdma1xEvRlModAccMeasEngine me = mMeasEngine as Cdma1xEvRlModAccMeasEngine;

            switch ((ListSequencer1xEvdoModAccResults)resultNumber)
            {
                case ListSequencer1xEvdoModAccResults.Overall_PassFail:
                    // Worked mapping: -1 gives "---", 0 gives "Pass", and any other value,
                    // normally 1, gives "Fail".
                    resultString = mMeasOverallPassFail == -1 ? "---" : ((mMeasOverallPassFail == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.RmsEvm_PassFail:
                    resultString = mPassFailEvmRms == -1 ? "---" : ((mPassFailEvmRms == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.PeakEvm_PassFail:
                    resultString = mPassFailEvmPeak == -1 ? "---" : ((mPassFailEvmPeak == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.Rho_PassFail:
                    resultString = mPassFailRho == -1 ? "---" : ((mPassFailRho == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.PeakCde_PassFail:
                    resultString = mPassFailPeakCde == -1 ? "---" : ((mPassFailPeakCde == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.FrequencyError_PassFail:
                    resultString = mPassFailFrequencyError == -1 ? "---" : ((mPassFailFrequencyError == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.PilotOffset_PassFail:
                    resultString = mPassFailPilotOffset == -1 ? "---" : ((mPassFailPilotOffset == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.MaxInactiveChannelCdp_PassFail:
                    resultString = mPassFailInactiveChanCdp == -1 ? "---" : ((mPassFailInactiveChanCdp == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.RriRelativePower_PassFail:
                    resultString = mPassFailRriRelativePower == -1 ? "---" : ((mPassFailRriRelativePower == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.AckRelativePower_PassFail:
                    resultString = mPassFailAckRelativePower == -1 ? "---" : ((mPassFailAckRelativePower == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.DrcRelativePower_PassFail:
                    resultString = mPassFailDrcRelativePower == -1 ? "---" : ((mPassFailDrcRelativePower == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.DataRelativePower_PassFail:
                    resultString = mPassFailDataRelativePower == -1 ? "---" : ((mPassFailDataRelativePower == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.DscRelativePower_PassFail:
                    // With EVDOUpSubtype 0 the DSC flag shows "---" even if a value is stored.
                    // This matches CalculatePassFailTestResults, which sets the flag to -1 in that
                    // branch.
                    resultString = ( (mPassFailDscRelativePower == -1) || (me.EVDOUpSubtype == 0) ) ? "---" : ((mPassFailDscRelativePower == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.AuxPilotRelativePower_PassFail:
                    resultString = ((mPassFailAuxPilotRelativePower == -1) || (me.EVDOUpSubtype == 0) ) ? "---" : ((mPassFailAuxPilotRelativePower == 0) ? "Pass" : "Fail");
                    break;
                case ListSequencer1xEvdoModAccResults.RmsEvm_Average:
                    // A NaN result keeps its unit in the placeholder, here "--- %", so display
                    // columns keep the same suffix whether or not data exists.
                    resultString = double.IsNaN(mRmsEvmResult) ? "--- %" : string.Format(useProvider, "{0:A4}%", mRmsEvmResult);
                    break;
                case ListSequencer1xEvdoModAccResults.PeakEvm_PeakHold:
                    resultString = double.IsNaN(mPeakEvmResult) ? "--- %" : string.Format(useProvider, "{0:A4}%", mPeakEvmResult);
                    break;
                case ListSequencer1xEvdoModAccResults.MagnitudeError_Average:
                    resultString = double.IsNaN(mMagnitudeErrorResult) ? "--- %" : string.Format(useProvider, "{0:A4}%", mMagnitudeErrorResult);
                    break;
                case ListSequencer1xEvdoModAccResults.PhaseError_Average:
                    resultString = double.IsNaN(mPhaseErrorResult) ? "--- °" : string.Format(useProvider, "{0:A4}°", mPhaseErrorResult);
                    break;
                case ListSequencer1xEvdoModAccResults.IQOriginOffset_Average:
                    resultString = double.IsNaN(mIQOriginOffsetResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mIQOriginOffsetResult);
                    break;
                case ListSequencer1xEvdoModAccResults.FrequencyError_Average:
                    resultString = double.IsNaN(mFrequencyErrorResult) ? "--- Hz" : string.Format(useProvider, "{0:A4}Hz", mFrequencyErrorResult);
                    break;
                case ListSequencer1xEvdoModAccResults.Rho_Average:
                    resultString = double.IsNaN(mRhoResult) ? "---" : string.Format(useProvider, "{0:A4}", mRhoResult);
                    break;
                case ListSequencer1xEvdoModAccResults.PeakCde_PeakHold:
                    resultString = double.IsNaN(mPeakCdeResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mPeakCdeResult);
                    break;
                case ListSequencer1xEvdoModAccResults.PeakCdeChannelNumber:
                    // The channel number is stored as a double and cast to int before printing, so
                    // 12.0 prints as "12". The cast truncates toward zero.
                    resultString = double.IsNaN(mPeakCdeChannelNumberResult) ? "---" : string.Format(useProvider, "{0}", (int)mPeakCdeChannelNumberResult);
                    break;
                case ListSequencer1xEvdoModAccResults.NumberOfActiveChannels_Average:
                    resultString = double.IsNaN(mNumberActiveChannelsResult) ? "---" : string.Format(useProvider, "{0}", (int)mNumberActiveChannelsResult);
                    break;
                case ListSequencer1xEvdoModAccResults.PilotOffset_Average:
                    // Pilot offset uses the F4 format string and a "us" suffix, while most other
                    // values use A4.
                    resultString = double.IsNaN(mPilotOffsetResult) ? "--- us" : string.Format(useProvider, "{0:F4}us", mPilotOffsetResult);
                    break;
                case ListSequencer1xEvdoModAccResults.MaxInactiveChannelPower_PeakHold:
                    resultString = double.IsNaN(mMaxInactiveChanCdpResult) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mMaxInactiveChanCdpResult);
                    break;
                case ListSequencer1xEvdoModAccResults.PilotPower_Average:
                    resultString = double.IsNaN(mPilotPowerResult) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mPilotPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.RriPower_Average:
                    resultString = double.IsNaN(mRriPowerResult) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mRriPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.RriRelativePower_Average:
                    resultString = double.IsNaN(mRriRelativePowerResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mRriRelativePowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.DrcPower_Average:
                    resultString = double.IsNaN(mDrcPowerResult) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mDrcPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.DrcRelativePower_Average:
                    resultString = double.IsNaN(mDrcRelativePowerResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mDrcRelativePowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.AckPower_Average:
                    resultString = double.IsNaN(mAckPowerResult) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mAckPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.AckRelativePower_Average:
                    resultString = double.IsNaN(mAckRelativePowerResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mAckRelativePowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.DataPower_Average:
                    resultString = double.IsNaN(mDataPowerResult) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mDataPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.DataRelativePower_Average:
                    resultString = double.IsNaN(mDataRelativePowerResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mDataRelativePowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.AuxPilotPower_Average:
                    // Auxiliary-pilot and DSC powers are hidden as "---" whenever EVDOUpSubtype is
                    // 0, whatever value the engine produced.
                    resultString = double.IsNaN(mAuxPilotPowerResult) || (me.EVDOUpSubtype == 0) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mAuxPilotPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.AuxPilotRelativePower_Average:
                    resultString = double.IsNaN(mAuxPilotRelativePowerResult) || (me.EVDOUpSubtype == 0) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mAuxPilotRelativePowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.TotalPower_Average:
                    resultString = double.IsNaN(mTotalPowerResult) ? "--- dBm" : string.Format(useProvider, "{0:A4}dBm", mTotalPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.PilotAndRriPower_Average:
                    resultString = double.IsNaN(mPilotAndRriPowerResult) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mPilotAndRriPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.DscPower_Average:
                    resultString = double.IsNaN(mDscPowerResult) || (me.EVDOUpSubtype == 0) ? "--- dBc" : string.Format(useProvider, "{0:A4}dBc", mDscPowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.DscRelativePower_Average:
                    resultString = double.IsNaN(mDscRelativePowerResult) || (me.EVDOUpSubtype == 0) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mDscRelativePowerResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_RmsEvm_Average:
                    resultString = double.IsNaN(mHalfSlotRmsEvmResult) ? "--- %" : string.Format(useProvider, "{0:A4}%", mHalfSlotRmsEvmResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PeakEvm_PeakHold:
                    resultString = double.IsNaN(mHalfSlotPeakEvmResult) ? "--- %" : string.Format(useProvider, "{0:A4}%", mHalfSlotPeakEvmResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_MagnitudeError_Average:
                    resultString = double.IsNaN(mHalfSlotMagnitudeErrorResult) ? "--- %" : string.Format(useProvider, "{0:A4}%", mHalfSlotMagnitudeErrorResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PhaseError_Average:
                    resultString = double.IsNaN(mHalfSlotPhaseErrorResult) ? "--- °" : string.Format(useProvider, "{0:A4}°", mHalfSlotPhaseErrorResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_IQOriginOffset_Average:
                    resultString = double.IsNaN(mHalfSlotIQOriginOffsetResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mHalfSlotIQOriginOffsetResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_FrequencyError_Average:
                    resultString = double.IsNaN(mHalfSlotFrequencyErrorResult) ? "--- Hz" : string.Format(useProvider, "{0:A4}Hz", mHalfSlotFrequencyErrorResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_Rho_Average:
                    resultString = double.IsNaN(mHalfSlotRhoResult) ? "---" : string.Format(useProvider, "{0:A4}", mHalfSlotRhoResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PeakCde_PeakHold:
                    resultString = double.IsNaN(mHalfSlotPeakCdeResult) ? "--- dB" : string.Format(useProvider, "{0:A4}dB", mHalfSlotPeakCdeResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PeakCdeChannelNumber:
                    resultString = double.IsNaN(mHalfSlotPeakCdeChannelNumberResult) ? "---" : string.Format(useProvider, "{0}", mHalfSlotPeakCdeChannelNumberResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_NumberOfActiveChannels_Average:
                    resultString = double.IsNaN(mHalfSlotNumberActiveChannelsResult) ? "---" : string.Format(useProvider, "{0}", mHalfSlotNumberActiveChannelsResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PilotOffset_Average:
                    resultString = double.IsNaN(mHalfSlotPilotOffsetResult) ? "---" : string.Format(useProvider, "{0:A4}", mHalfSlotPilotOffsetResult);
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_TotalPower_Average:
                    resultString = double.IsNaN(mHalfSlotTotalPowerResult) ? "--- dBm" : string.Format(useProvider, "{0:A4}dBm", mHalfSlotTotalPowerResult);
                    break;
                default:
                    // Any number outside the handled enum values throws, so a new enum member
                    // needs a case here as well as in GetMeasurementResult.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected WcdmaModAccResultSelection value {0}", resultNumber));

            }
            return resultString;
        }

        /// <summary>
        /// Returns the raw stored value for the same result numbers: -1/0/1 for pass-fail items and
        /// NaN for missing results. Unlike the formatted version, it does not hide DSC or
        /// auxiliary-pilot values when EVDOUpSubtype is 0.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // Every listed case assigns rc, and unknown numbers throw, so this NaN start value is
            // never returned as is.
            double rc = double.NaN;
            switch ((ListSequencer1xEvdoModAccResults)resultNumber)
            {
                // Pass-fail items return the double flag itself, so a caller sees 1 for a failure
                // and -1 where no verdict was made.
                case ListSequencer1xEvdoModAccResults.Overall_PassFail:
                    rc = mMeasOverallPassFail;
                    break;
                case ListSequencer1xEvdoModAccResults.RmsEvm_PassFail:
                    rc = mPassFailEvmRms;
                    break;
                case ListSequencer1xEvdoModAccResults.PeakEvm_PassFail:
                    rc = mPassFailEvmPeak;
                    break;
                case ListSequencer1xEvdoModAccResults.Rho_PassFail:
                    rc = mPassFailRho;
                    break;
                case ListSequencer1xEvdoModAccResults.PeakCde_PassFail:
                    rc = mPassFailPeakCde;
                    break;
                case ListSequencer1xEvdoModAccResults.FrequencyError_PassFail:
                    rc = mPassFailFrequencyError;
                    break;
                case ListSequencer1xEvdoModAccResults.PilotOffset_PassFail:
                    rc = mPassFailPilotOffset;
                    break;
                case ListSequencer1xEvdoModAccResults.MaxInactiveChannelCdp_PassFail:
                    rc = mPassFailInactiveChanCdp;
                    break;
                case ListSequencer1xEvdoModAccResults.RriRelativePower_PassFail:
                    rc = mPassFailRriRelativePower;
                    break;
                case ListSequencer1xEvdoModAccResults.AckRelativePower_PassFail:
                    rc = mPassFailAckRelativePower;
                    break;
                case ListSequencer1xEvdoModAccResults.DrcRelativePower_PassFail:
                    rc = mPassFailDrcRelativePower;
                    break;
                case ListSequencer1xEvdoModAccResults.DataRelativePower_PassFail:
                    rc = mPassFailDataRelativePower;
                    break;
                case ListSequencer1xEvdoModAccResults.DscRelativePower_PassFail:
                    rc = mPassFailDscRelativePower;
                    break;
                case ListSequencer1xEvdoModAccResults.AuxPilotRelativePower_PassFail:
                    rc = mPassFailAuxPilotRelativePower;
                    break;
                case ListSequencer1xEvdoModAccResults.RmsEvm_Average:
                    rc = mRmsEvmResult;
                    break;
                case ListSequencer1xEvdoModAccResults.PeakEvm_PeakHold:
                    rc = mPeakEvmResult;
                    break;
                case ListSequencer1xEvdoModAccResults.MagnitudeError_Average:
                    rc = mMagnitudeErrorResult;
                    break;
                case ListSequencer1xEvdoModAccResults.PhaseError_Average:
                    rc = mPhaseErrorResult;
                    break;
                case ListSequencer1xEvdoModAccResults.IQOriginOffset_Average:
                    rc = mIQOriginOffsetResult;
                    break;
                case ListSequencer1xEvdoModAccResults.FrequencyError_Average:
                    rc = mFrequencyErrorResult;
                    break;
                case ListSequencer1xEvdoModAccResults.Rho_Average:
                    rc = mRhoResult;
                    break;
                case ListSequencer1xEvdoModAccResults.PeakCde_PeakHold:
                    rc = mPeakCdeResult;
                    break;
                case ListSequencer1xEvdoModAccResults.PeakCdeChannelNumber:
                    rc = mPeakCdeChannelNumberResult;
                    break;
                case ListSequencer1xEvdoModAccResults.NumberOfActiveChannels_Average:
                    rc = mNumberActiveChannelsResult;
                    break;
                case ListSequencer1xEvdoModAccResults.PilotOffset_Average:
                    rc = mPilotOffsetResult;
                    break;
                case ListSequencer1xEvdoModAccResults.MaxInactiveChannelPower_PeakHold:
                    rc = mMaxInactiveChanCdpResult;
                    break;
                case ListSequencer1xEvdoModAccResults.PilotPower_Average:
                    rc = mPilotPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.RriPower_Average:
                    rc = mRriPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.RriRelativePower_Average:
                    rc = mRriRelativePowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.DrcPower_Average:
                    rc = mDrcPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.DrcRelativePower_Average:
                    rc = mDrcRelativePowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.AckPower_Average:
                    rc = mAckPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.AckRelativePower_Average:
                    rc = mAckRelativePowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.DataPower_Average:
                    rc = mDataPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.DataRelativePower_Average:
                    rc = mDataRelativePowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.AuxPilotPower_Average:
                    rc = mAuxPilotPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.AuxPilotRelativePower_Average:
                    rc = mAuxPilotRelativePowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.TotalPower_Average:
                    rc = mTotalPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.PilotAndRriPower_Average:
                    rc = mPilotAndRriPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.DscPower_Average:
                    rc = mDscPowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.DscRelativePower_Average:
                    rc = mDscRelativePowerResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_RmsEvm_Average:
                    rc = mHalfSlotRmsEvmResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PeakEvm_PeakHold:
                    rc = mHalfSlotPeakEvmResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_MagnitudeError_Average:
                    rc = mHalfSlotMagnitudeErrorResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PhaseError_Average:
                    rc = mHalfSlotPhaseErrorResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_IQOriginOffset_Average:
                    rc = mHalfSlotIQOriginOffsetResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_FrequencyError_Average:
                    rc = mHalfSlotFrequencyErrorResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_Rho_Average:
                    rc = mHalfSlotRhoResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PeakCde_PeakHold:
                    rc = mHalfSlotPeakCdeResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PeakCdeChannelNumber:
                    rc = mHalfSlotPeakCdeChannelNumberResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_NumberOfActiveChannels_Average:
                    rc = mHalfSlotNumberActiveChannelsResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_PilotOffset_Average:
                    rc = mHalfSlotPilotOffsetResult;
                    break;
                case ListSequencer1xEvdoModAccResults.HalfSlot_TotalPower_Average:
                    rc = mHalfSlotTotalPowerResult;
                    break;
                default:
                    // Same guard as the formatted lookup: unknown result numbers raise
                    // ApplicationException with the number in invariant culture.
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected 1xEVDOModAccResultSelection value {0}", resultNumber));
            }
            return rc;
        }

        /// <summary>
        /// Folds each listed descriptor into this instance's fields, which serve as the running
        /// accumulator. Each DoAverage call receives the item's value, the running value and a
        /// 1-based count, so the first item is passed with count 1.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // The count advances once per item before any averaging, so every result in one
            // iteration shares the same weight index.
            int count = 0;
            // The foreach casts each element to this descriptor type. An element of any other
            // MeasurementDescriptorBase subtype throws InvalidCastException partway through,
            // leaving the fields partly updated.
            foreach (Cdma1xEvRlModAccMeasDescriptor m in measurements)
            {
                count++;
                // Each field is averaged with the method named in the call, independently of the
                // other fields.
                mRmsEvmResult = AveragingRemove.DoAverage(m.mRmsEvmResult, mRmsEvmResult, count, AveragingMethod.Linear);
                mPeakEvmResult = AveragingRemove.DoAverage(m.mPeakEvmResult, mPeakEvmResult, count, AveragingMethod.MaxHold);
                mMagnitudeErrorResult = AveragingRemove.DoAverage(m.mMagnitudeErrorResult, mMagnitudeErrorResult, count, AveragingMethod.Linear);
                mPhaseErrorResult = AveragingRemove.DoAverage(m.mPhaseErrorResult, mPhaseErrorResult, count, AveragingMethod.Linear);
                mIQOriginOffsetResult = AveragingRemove.DoAverage(m.mIQOriginOffsetResult, mIQOriginOffsetResult, count, AveragingMethod.Linear);
                mFrequencyErrorResult = AveragingRemove.DoAverage(m.mFrequencyErrorResult, mFrequencyErrorResult, count, AveragingMethod.Linear);
                mRhoResult = AveragingRemove.DoAverage(m.mRhoResult, mRhoResult, count, AveragingMethod.Linear);
                mPeakCdeResult = AveragingRemove.DoAverage(m.mPeakCdeResult, mPeakCdeResult, count, AveragingMethod.MaxHold);
                // The channel number follows the held peak. When the held value equals this item's
                // own peak, this item's channel is copied. With held peaks -30, -25 and -28 in
                // turn, the second item's channel stays. A NaN peak never compares equal, so no
                // channel is copied from it.
                if (mPeakCdeResult == m.mPeakCdeResult)
                {
                    mPeakCdeChannelNumberResult = m.mPeakCdeChannelNumberResult;
                }
                // The channel count is averaged and then truncated after each step. For example, a
                // running average of 4.67 becomes 4 before the next item is folded in.
                mNumberActiveChannelsResult = AveragingRemove.DoAverage(m.mNumberActiveChannelsResult, mNumberActiveChannelsResult, count, AveragingMethod.Linear);
                mNumberActiveChannelsResult = Math.Truncate(mNumberActiveChannelsResult);
                mPilotOffsetResult = AveragingRemove.DoAverage(m.mPilotOffsetResult, mPilotOffsetResult, count, AveragingMethod.Linear);
                mMaxInactiveChanCdpResult = AveragingRemove.DoAverage(m.mMaxInactiveChanCdpResult, mMaxInactiveChanCdpResult, count, AveragingMethod.MaxHold);
                // Power results in this block are passed with Logarithmic, since they are dB
                // quantities.
                mPilotPowerResult = AveragingRemove.DoAverage(m.mPilotPowerResult, mPilotPowerResult, count, AveragingMethod.Logarithmic);
                mRriPowerResult = AveragingRemove.DoAverage(m.mRriPowerResult, mRriPowerResult, count, AveragingMethod.Logarithmic);
                mRriRelativePowerResult = AveragingRemove.DoAverage(m.mRriRelativePowerResult, mRriRelativePowerResult, count, AveragingMethod.Logarithmic);
                mDrcPowerResult = AveragingRemove.DoAverage(m.mDrcPowerResult, mDrcPowerResult, count, AveragingMethod.Logarithmic);
                mDrcRelativePowerResult = AveragingRemove.DoAverage(m.mDrcRelativePowerResult, mDrcRelativePowerResult, count, AveragingMethod.Logarithmic);
                mAckPowerResult = AveragingRemove.DoAverage(m.mAckPowerResult, mAckPowerResult, count, AveragingMethod.Logarithmic);
                mAckRelativePowerResult = AveragingRemove.DoAverage(m.mAckRelativePowerResult, mAckRelativePowerResult, count, AveragingMethod.Logarithmic);
                mDataPowerResult = AveragingRemove.DoAverage(m.mDataPowerResult, mDataPowerResult, count, AveragingMethod.Logarithmic);
                mDataRelativePowerResult = AveragingRemove.DoAverage(m.mDataRelativePowerResult, mDataRelativePowerResult, count, AveragingMethod.Logarithmic);
                mAuxPilotPowerResult = AveragingRemove.DoAverage(m.mAuxPilotPowerResult, mAuxPilotPowerResult, count, AveragingMethod.Logarithmic);
                mAuxPilotRelativePowerResult = AveragingRemove.DoAverage(m.mAuxPilotRelativePowerResult, mAuxPilotRelativePowerResult, count, AveragingMethod.Logarithmic);
                mTotalPowerResult = AveragingRemove.DoAverage(m.mTotalPowerResult, mTotalPowerResult, count, AveragingMethod.Logarithmic);
                mPilotAndRriPowerResult = AveragingRemove.DoAverage(m.mPilotAndRriPowerResult, mPilotAndRriPowerResult, count, AveragingMethod.Logarithmic);
                mDscPowerResult = AveragingRemove.DoAverage(m.mDscPowerResult, mDscPowerResult, count, AveragingMethod.Logarithmic);
                mDscRelativePowerResult = AveragingRemove.DoAverage(m.mDscRelativePowerResult, mDscRelativePowerResult, count, AveragingMethod.Logarithmic);

                // The half-slot block repeats the full-slot rules: MaxHold for peaks, the matching
                // channel number copy, truncation of the channel count and Logarithmic for total
                // power.
                mHalfSlotRmsEvmResult = AveragingRemove.DoAverage(m.mHalfSlotRmsEvmResult, mHalfSlotRmsEvmResult, count, AveragingMethod.Linear);
                mHalfSlotPeakEvmResult = AveragingRemove.DoAverage(m.mHalfSlotPeakEvmResult, mHalfSlotPeakEvmResult, count, AveragingMethod.MaxHold);
                mHalfSlotMagnitudeErrorResult = AveragingRemove.DoAverage(m.mHalfSlotMagnitudeErrorResult, mHalfSlotMagnitudeErrorResult, count, AveragingMethod.Linear);
                mHalfSlotPhaseErrorResult = AveragingRemove.DoAverage(m.mHalfSlotPhaseErrorResult, mHalfSlotPhaseErrorResult, count, AveragingMethod.Linear);
                mHalfSlotIQOriginOffsetResult = AveragingRemove.DoAverage(m.mHalfSlotIQOriginOffsetResult, mHalfSlotIQOriginOffsetResult, count, AveragingMethod.Linear);
                mHalfSlotFrequencyErrorResult = AveragingRemove.DoAverage(m.mHalfSlotFrequencyErrorResult, mHalfSlotFrequencyErrorResult, count, AveragingMethod.Linear);
                mHalfSlotRhoResult = AveragingRemove.DoAverage(m.mHalfSlotRhoResult, mHalfSlotRhoResult, count, AveragingMethod.Linear);
                mHalfSlotPeakCdeResult = AveragingRemove.DoAverage(m.mHalfSlotPeakCdeResult, mHalfSlotPeakCdeResult, count, AveragingMethod.MaxHold);
                // Same equality test as the full-slot peak CDE, so ties resolve to the later item
                // in the list.
                if (mHalfSlotPeakCdeResult == m.mHalfSlotPeakCdeResult)
                {
                    mHalfSlotPeakCdeChannelNumberResult = m.mHalfSlotPeakCdeChannelNumberResult;
                }
                mHalfSlotNumberActiveChannelsResult = AveragingRemove.DoAverage(m.mHalfSlotNumberActiveChannelsResult, mHalfSlotNumberActiveChannelsResult, count, AveragingMethod.Linear);
                mHalfSlotNumberActiveChannelsResult = Math.Truncate(mHalfSlotNumberActiveChannelsResult);
                mHalfSlotPilotOffsetResult = AveragingRemove.DoAverage(m.mHalfSlotPilotOffsetResult, mHalfSlotPilotOffsetResult, count, AveragingMethod.Linear);
                mHalfSlotTotalPowerResult = AveragingRemove.DoAverage(m.mHalfSlotTotalPowerResult, mHalfSlotTotalPowerResult, count, AveragingMethod.Logarithmic);
            }
        }

        /// <summary>
        /// Pushes every engine setting from the step variables. It returns false and raises
        /// MEAS_MEASUREMENT_ERROR unless the link is EV-DO uplink on a mobile station.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool result = true;
            IVariables theVars = m_Variables;
            RadioDevice radioDevice = RadioDevice;
            // Each variable is unboxed with a direct cast, which needs an exact runtime type. A
            // stored double under an int key, or a missing key, throws here instead of converting.
            string radioLink = (string)theVars["RadioLink"].Value;
            int totalNumSlots = (int)theVars["totalNumSlots"].Value;

            // Ordinal, case-sensitive string comparison: only the exact text "EVDOUplink" with
            // RADIO_MS configures the engine.
            if ((radioLink == "EVDOUplink") && (radioDevice == RadioDevice.RADIO_MS))
            {
                var evRlModAccMeasEngine = mMeasEngine as Cdma1xEvRlModAccMeasEngine;
                // The mMeasEngine field is reached through an as-cast here, so a different engine
                // type would surface as a NullReferenceException on this first assignment.
                evRlModAccMeasEngine.ActiveAutoMan = (bool)(theVars["ActiveAutoMan"].Value);
                evRlModAccMeasEngine.ActiveFlagUserEntryV = (float[])(theVars["activeFlagUserEntryV"].Value);
                evRlModAccMeasEngine.ActiveIDMode = (int)(theVars["activeIDMode"].Value);
                evRlModAccMeasEngine.ActiveIDPowerThresholdInDB = (float)(theVars["activeIDPowerThresholdInDB"].Value);
                evRlModAccMeasEngine.Alpha = (float)(theVars["alpha"].Value);
                evRlModAccMeasEngine.AnalysisMode = (int)(theVars["analysisMode"].Value);
                // This value comes from the descriptor's own AnalysisOffsetTruncateCorr, not from
                // the variable set.
                evRlModAccMeasEngine.AnalysisOffsetTruncateCorr = AnalysisOffsetTruncateCorr;
                evRlModAccMeasEngine.AvgSlot = (Cdma1xEvRlModAccMeasEngine.AvgSlotTypeEnum)(theVars["EVDO TRHO AverageSlot"].Value);
                evRlModAccMeasEngine.CodeLevelForPkCDE = (int)(theVars["codeLevelForPkCDE"].Value);
                evRlModAccMeasEngine.DesiredSlotIndex = (int)(theVars["desiredSlotIndex"].Value);
                evRlModAccMeasEngine.CodeOrder = (EVDO.CodeOrder)(theVars["CodeOrder"].Value);
                evRlModAccMeasEngine.DoPreFrequencyEstimationFlag = (bool)(theVars["doPreFrequencyEstimationFlag"].Value);
                evRlModAccMeasEngine.EnableMultiChannelTimingCompensation = (bool)(theVars["enableMultiChannelTimingCompensation"].Value);
                // This subtype later steers both the pass-fail branch and the "---" masking in
                // GetFormattedMeasurementResult, so those methods read it back from the engine.
                evRlModAccMeasEngine.EVDOUpSubtype = (int)(theVars["EVDOUpSubtype"].Value);
                evRlModAccMeasEngine.EvmIncludingIQOffset = (bool)(theVars["evmIncludingIQOffset"].Value);
                evRlModAccMeasEngine.EVDOUpLongCodeMaskBV = (bool[])(theVars["EVDOUpLongCodeMaskBV"].Value);
                evRlModAccMeasEngine.IQCombined = (bool)(theVars["IQCombined"].Value);
                evRlModAccMeasEngine.MaximumCodeLevel = (int)(theVars["maximumCodeLevel"].Value);
                evRlModAccMeasEngine.MeasOffset = (float)(theVars["MeasOffset"].Value);
                evRlModAccMeasEngine.MinimumCodeLevel = (int)(theVars["minimumCodeLevel"].Value);
                evRlModAccMeasEngine.ModFormatIDMode = (int)(theVars["modFormatIDMode"].Value);
                evRlModAccMeasEngine.ModFormatUserEntryV = (float[])(theVars["modFormatUserEntryV"].Value);
                evRlModAccMeasEngine.SignalChipRate = (float)(theVars["signalChipRate"].Value);
                evRlModAccMeasEngine.SpectralInversion = (bool)(theVars["spectralInversion"].Value);
                evRlModAccMeasEngine.SyncConfig = (int)(theVars["syncConfig"].Value);
                evRlModAccMeasEngine.SyncModeSelection = (int)(theVars["syncModeSelection"].Value);
                evRlModAccMeasEngine.TimingEstimationNumChipsScalingFactor = (float)(theVars["timingEstimationNumChipsScalingFactor"].Value);
                evRlModAccMeasEngine.TotalNumSlots = (int)(theVars["totalNumSlots"].Value);
                evRlModAccMeasEngine.UseMultiChannelEstimator = (bool)(theVars["useMultiChannelEstimator"].Value);
                // Set last, through the base engine reference, from the descriptor's
                // AnalysisOffset.
                mMeasEngine.AnalysisOffset = AnalysisOffset;
                result = true;
            }
            else
            {
                // Integrity bits are OR-ed in, so this error bit joins any bits already set and is
                // kept when CollectResultsFromMeasEngine OR-s in the engine's own flags.
                mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Judges the engine's current results against limits from the step variables. It sets
        /// every pass-fail field and the overall verdict, and returns true when any check fails. It
        /// reads the engine directly, so averaged or amplitude-corrected descriptor fields are not
        /// what is judged.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            IVariables theVars = m_Variables;
            var evRlModAccMeasEngine = (Cdma1xEvRlModAccMeasEngine)mMeasEngine;

            // Limits are unboxed as double. A variable stored with another numeric type throws
            // InvalidCastException before any flag is set.
            double evmRmsLimit = (double)theVars["EVDO TRHO RMS EVM Limit"].Value;
            double peakEvmLimit = (double)theVars["EVDO TRHO Peak EVM Limit"].Value;
            double rhoLimit = (double)theVars["EVDO TRHO Rho (Composite) Limit"].Value;
            double peakCdeLimit = (double)theVars["EVDO TRHO Peak CDE Limit"].Value;
            double frequErrLimit = (double)theVars["EVDO TRHO Freq Error Limit"].Value;
            double pilotOffsetLimit = (double)theVars["EVDO TRHO Pilot Offset Limit"].Value;
            double cdpLimit = (double)theVars["EVDO TRHO Cdp Power Limit"].Value;
            double activeChanTol = (double)theVars["EVDO TRHO Active CDP Tolerance"].Value;
            double rriPilotPowerTol = (double)theVars["EVDO TRHO RRI Plt Pwr Tolerance"].Value;
            double rriChanGain = (double)theVars["EVDO TRHO RRI Chan Gain"].Value;
            double ackChanGain = (double)theVars["EVDO TRHO ACK Chan Gain"].Value;
            double drcChanGain = (double)theVars["EVDO TRHO DRC Chan Gain"].Value;
            double dataChanGain = (double)theVars["EVDO TRHO Data Chan Gain"].Value;
            double dscChanGain = (double)theVars["EVDO TRHO DSC Chan Gain"].Value;
            double totalChannelPower = (double)theVars["EVDO TRHO T2P Total"].Value;
            double auxPilotGain = (double)theVars["EVDO TRHO Aux Pilot Gain"].Value;
            double diffToLimit;
            bool failTest, failEvmRms, failEvmPeak, failRho, failPeakCde, failFrequErr, failPilotOff, failCdp,
                failAckPow, failDrcPow, failDataPow, failRriPow, failDscPow, failAuxPt;

            // Upper-limit checks fail only when the result exceeds the limit. Any comparison with
            // NaN is false, so a NaN result never fails these checks.
            failEvmRms = (evmRmsLimit < evRlModAccMeasEngine.RmsEvm);
            failEvmPeak = (peakEvmLimit < evRlModAccMeasEngine.PeakEvm);
            // Rho is a lower-limit check. With a limit of 0.98, a rho of 0.975 fails and a rho of
            // 0.99 passes.
            failRho = (rhoLimit > evRlModAccMeasEngine.Rho);
            failPeakCde = (peakCdeLimit < evRlModAccMeasEngine.PeakCde);
            // Frequency error is checked by magnitude, so -120 Hz and +120 Hz both fail against a
            // limit of 100.
            failFrequErr = (frequErrLimit < Math.Abs(evRlModAccMeasEngine.FrequencyError));
            // The limit is scaled by 1e6 before the comparison. For example, a limit of 2e-6
            // becomes 2 and is compared with the absolute PilotOffset, which the formatter shows
            // with a "us" suffix.
            failPilotOff = ((pilotOffsetLimit * 1e6) < Math.Abs(evRlModAccMeasEngine.PilotOffset));
            failCdp = (cdpLimit < evRlModAccMeasEngine.MaxInactiveChanCdp);

            // A non-zero subtype adds the DSC and auxiliary-pilot checks. Subtype 0 skips them and
            // marks their flags -1.
            if (evRlModAccMeasEngine.EVDOUpSubtype != 0)
            {
                // Symmetric tolerance band around the expected gain. With DRC relative power -3.8,
                // gain -3.0 and tolerance 0.5, the difference is -0.8, which is below -0.5, so it
                // fails. At -3.2 the difference is -0.2 and it passes.
                diffToLimit = evRlModAccMeasEngine.DrcRelativePower - drcChanGain;
                failDrcPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                diffToLimit = evRlModAccMeasEngine.RriRelativePower - rriChanGain;
                failRriPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                diffToLimit = evRlModAccMeasEngine.AckRelativePower - ackChanGain;
                failAckPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                diffToLimit = evRlModAccMeasEngine.DscRelativePower - dscChanGain;
                failDscPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                // In this branch, data relative power is measured against the value read from
                // "EVDO TRHO T2P Total" and not against the data channel gain used in the else
                // branch.
                diffToLimit = evRlModAccMeasEngine.DataRelativePower - totalChannelPower;
                failDataPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                diffToLimit = evRlModAccMeasEngine.AuxPilotRelativePower - auxPilotGain;
                failAuxPt = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                failTest = (failEvmRms || failEvmPeak || failRho || failPeakCde || failFrequErr || failPilotOff || failCdp || failDrcPow || failRriPow || failAckPow || failDscPow || failDataPow || failAuxPt);
                // DSC goes through ConvertToDoublePassFail, so a NaN DSC result reports -1 instead
                // of a pass.
                PassFailDscRelativePower = ConvertToDoublePassFail(failDscPow, evRlModAccMeasEngine.DscRelativePower);
                PassFailAuxPilotRelativePower = Convert.ToDouble(failAuxPt);
            }
            else
            {
                // For subtype 0, RRI is checked against its own tolerance centred on zero. With
                // tolerance 0.25, a relative power of 0.3 fails and -0.2 passes.
                failRriPow = ((rriPilotPowerTol < evRlModAccMeasEngine.RriRelativePower) || ((-rriPilotPowerTol) > evRlModAccMeasEngine.RriRelativePower));
                diffToLimit = evRlModAccMeasEngine.AckRelativePower - ackChanGain;
                failAckPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                diffToLimit = evRlModAccMeasEngine.DrcRelativePower - drcChanGain;
                failDrcPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                diffToLimit = evRlModAccMeasEngine.DataRelativePower - dataChanGain;
                failDataPow = ((activeChanTol < diffToLimit) || ((-activeChanTol) > diffToLimit));
                failTest = (failEvmRms || failEvmPeak || failRho || failPeakCde || failFrequErr || failPilotOff || failCdp || failRriPow || failAckPow || failDrcPow || failDataPow);
                // Written as -1 so the display shows "---" for checks that do not exist in this
                // subtype.
                PassFailDscRelativePower = -1;
                PassFailAuxPilotRelativePower = -1;
            }

            PassFailEvmRms = Convert.ToDouble(failEvmRms);
            PassFailEvmPeak = Convert.ToDouble(failEvmPeak);
            PassFailRho = Convert.ToDouble(failRho);
            PassFailPeakCde = Convert.ToDouble(failPeakCde);
            PassFailFrequencyError = Convert.ToDouble(failFrequErr);
            PassFailInactiveChanCdp = Convert.ToDouble(failCdp);
            PassFailDrcRelativePower = Convert.ToDouble(failDrcPow);
            PassFailDataRelativePower = Convert.ToDouble(failDataPow);
            // These three flags pass through ConvertToDoublePassFail, so a NaN measurement reports
            // -1 instead of the pass that a false comparison would otherwise give.
            PassFailPilotOffset = ConvertToDoublePassFail(failPilotOff, evRlModAccMeasEngine.PilotOffset);
            PassFailRriRelativePower = ConvertToDoublePassFail(failRriPow, evRlModAccMeasEngine.RriRelativePower);
            PassFailAckRelativePower = ConvertToDoublePassFail(failAckPow, evRlModAccMeasEngine.AckRelativePower);

            // The overall verdict is 1 if any included check failed and 0 otherwise. It never
            // becomes -1 here, even when individual flags are -1.
            mMeasOverallPassFail = Convert.ToDouble(failTest);
            return failTest;

        }

        /// <summary>
        /// Turns a fail flag into the stored encoding. A NaN measurement gives -1 whatever the
        /// flag; otherwise true gives 1 and false gives 0.
        /// </summary>
        private double ConvertToDoublePassFail(bool passFail, double measResult)
        {            
            double rc;
            // This test comes first because NaN comparisons are false and would otherwise show up
            // as a pass.
            if (double.IsNaN(measResult))
            {
                rc = -1;
            }
            else
            {
                rc = Convert.ToDouble(passFail);
            }
            return rc;
        }

        /// <summary>
        /// Reports fixed acquisition requirements whatever radioStandard is. The noise bandwidth
        /// limit equals the 5 MHz minimum IF bandwidth.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            minRequiredIFBW = 5.0e6;
            maxRequiredIFBWNoise = minRequiredIFBW;
            // A 1.6e-7 s sample interval corresponds to 6.25e6 samples per second (1 / 1.6e-7).
            minRequiredSampleInterval = 1.6e-7;
        }
        #endregion
    }
}
