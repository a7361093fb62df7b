/*
 * Holds the QPSK EVM results for one sequencer measurement and moves them between the measurement
 * engine, limits and the caller. Pass/fail flags start at -1 and numeric results at NaN, which the
 * getters report as "---". SetupMeasEngine copies step variables into the engine, and
 * CollectResultsFromMeasEngine copies the engine's outputs back into the fields. CalculateAverages
 * folds other descriptors' results into this one with linear averaging and max hold.
 * CalculatePassFailTestResults judges RMS EVM and frequency error against limits, and
 * GetMeasurementResult and GetFormattedMeasurementResult read the fields back by result number.
 */
using Agilent.SA.GpsaTypes;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.TMFrameworkInternal;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.SA.MAC
{
	#region MeasDescriptor
	/// <summary>
	/// Describes and implements QPSK EVM measurements.
	/// </summary>
	public class QpskEvmMeasDescriptor : MeasurementDescriptorNotThreadSafe
	{
		/// <summary>
		/// Pass/fail flags use -1 for not evaluated, 0 for pass and any other value for fail, which
		/// is how GetFormattedMeasurementResult reads them.
		/// </summary>
		private double mPassFailEvmRms;
		private double mPassFailEvmPeak;
		private double mPassFailMagErrorRms;
		private double mPassFailPhaseErrorRms;
		private double mPassFailFreqErrorRms;
		private double mPassFailIqOriginOffset;

		/// <summary>
		/// Numeric results hold NaN until the engine supplies a value. Each Max field pairs with
		/// the field before it, and IQ origin offset has no Max counterpart.
		/// </summary>
		private double mRmsEvmResult;
		private double mRmsEvmResultMax;
		private double mPeakEvmResult;
		private double mPeakEvmResultMax;
		private double mMagnitudeErrorResult;
		private double mMagnitudeErrorResultMax;
		private double mPhaseErrorResult;
		private double mPhaseErrorResultMax;
		private double mFrequencyErrorResult;
		private double mFrequencyErrorResultMax;
		private double mIQOriginOffsetResult;

		/// <summary>
		/// Recorded by Prepare; starts as User, which Prepare's switch sends to its default branch.
		/// </summary>
		private ListSequencerRadioStandard mRadioStandard = ListSequencerRadioStandard.User;

		public QpskEvmMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables)
			: base(ListSequencerMeasBitMap.SAME_ACP_N6245A, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
		{
			// The engine is created from the base class's measurement name. Clearing then sets
			// every result to its sentinel so the getters show "---" before any measurement.
			this.mMeasEngine = QpskEvmMeasEngine.CreateInstance(mMeasurementName);
			DoClearMeasurementResults();
		}

		#region Properties

		/// <summary>
		/// Flags are not averaged, so their averaging method is NotApplicable, unlike the Linear
		/// and MaxHold numeric results below.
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

		/// <summary>
		/// Backed by the field named MagErrorRms. The same pattern holds for the phase and
		/// frequency flags below.
		/// </summary>
		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.NotApplicable)]
		public double PassFailMagError
		{
			get { return mPassFailMagErrorRms; }
			set { mPassFailMagErrorRms = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.NotApplicable)]
		public double PassFailPhaseError
		{
			get { return mPassFailPhaseErrorRms; }
			set { mPassFailPhaseErrorRms = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.NotApplicable)]
		public double PassFailFreqError
		{
			get { return mPassFailFreqErrorRms; }
			set { mPassFailFreqErrorRms = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.NotApplicable)]
		public double PassFailIqOriginOffset
		{
			get { return mPassFailIqOriginOffset; }
			set { mPassFailIqOriginOffset = value; }
		}

		/// <summary>
		/// Linear-averaged results pair with MaxHold results of the same quantity, matching the two
		/// DoAverage calls per quantity in CalculateAverages.
		/// </summary>
		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.Linear)]
		public double RmsEvm
		{
			get { return mRmsEvmResult; }
			set { mRmsEvmResult = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.MaxHold)]
		public double RmsEvmMax
		{
			get { return mRmsEvmResultMax; }
			set { mRmsEvmResultMax = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.Linear)]
		public double PeakEvm
		{
			get { return mPeakEvmResult; }
			set { mPeakEvmResult = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.MaxHold)]
		public double PeakEvmMax
		{
			get { return mPeakEvmResultMax; }
			set { mPeakEvmResultMax = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.Linear)]
		public double MagnitudeError
		{
			get { return mMagnitudeErrorResult; }
			set { mMagnitudeErrorResult = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.MaxHold)]
		public double MagnitudeErrorMax
		{
			get { return mMagnitudeErrorResultMax; }
			set { mMagnitudeErrorResultMax = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.Linear)]
		public double PhaseError
		{
			get { return mPhaseErrorResult; }
			set { mPhaseErrorResult = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.MaxHold)]
		public double PhaseErrorMax
		{
			get { return mPhaseErrorResultMax; }
			set { mPhaseErrorResultMax = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.Linear)]
		public double FrequencyError
		{
			get { return mFrequencyErrorResult; }
			set { mFrequencyErrorResult = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.MaxHold)]
		public double FrequencyErrorMax
		{
			get { return mFrequencyErrorResultMax; }
			set { mFrequencyErrorResultMax = value; }
		}

		[StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.Linear)]
		public double IqOriginOffset
		{
			get { return mIQOriginOffsetResult; }
			set { mIQOriginOffsetResult = value; }
		}

		#endregion

		#region Methods
		/// <summary>
		/// Shared by the constructor and ClearMeasurementResults so both reset to the same
		/// sentinels.
		/// </summary>
		private void DoClearMeasurementResults()
		{
			// The overall flag lives in the base class, but it uses the same -1, 0 and nonzero
			// meaning as this class's flags.
			mMeasOverallPassFail = -1.0;

			mPassFailEvmRms = -1.0;
			mPassFailEvmPeak = -1.0;
			mPassFailMagErrorRms = -1.0;
			mPassFailPhaseErrorRms = -1.0;
			mPassFailFreqErrorRms = -1.0;
			mPassFailIqOriginOffset = -1.0;

			mRmsEvmResult = double.NaN;
			mRmsEvmResultMax = double.NaN;
			mPeakEvmResult = double.NaN;
			mPeakEvmResultMax = double.NaN;
			mMagnitudeErrorResult = double.NaN;
			mMagnitudeErrorResultMax = double.NaN;
			mPhaseErrorResult = double.NaN;
			mPhaseErrorResultMax = double.NaN;
			mFrequencyErrorResult = double.NaN;
			mFrequencyErrorResultMax = double.NaN;
			mIQOriginOffsetResult = double.NaN;
		}

		/// <summary>
		/// Selects the sample interval and IF bandwidth requirements for the given radio standard.
		/// </summary>
		/// <param name="radioStandard"></param>
		/// <param name="minRequiredSampleInterval"></param>
		/// <param name="minRequiredIFBW"></param>
		/// <param name="maxRequiredIFBWNoise"></param>
		public override void Prepare(ListSequencerRadioStandard radioStandard,
			out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
		{
			// Stored before the switch, so the standard is recorded even when it falls to the
			// default requirements.
			mRadioStandard = radioStandard;

			// Each listed standard sets its own minimum sample interval and IF bandwidth. Any
			// other value, including User, gets the default pair.
			switch (radioStandard)
			{
				case ListSequencerRadioStandard.EdgeEvo:
					minRequiredSampleInterval = 5.161290322580646e-07;
					minRequiredIFBW = 1.55e6;
					break;
				case ListSequencerRadioStandard.Wlan_80211a:
					minRequiredSampleInterval = 1.6e-07;
					minRequiredIFBW = 5.0e6;
					break;
				case ListSequencerRadioStandard.Wlan_WS3:
					minRequiredSampleInterval = 5.333333333333333e-07;
					minRequiredIFBW = 1.5e6;
					break;
				default:
					minRequiredSampleInterval = 8e-07;
					minRequiredIFBW = 1.0e6;
					break;
			}

			// The noise bandwidth limit is always set equal to the minimum IF bandwidth, so both
			// outputs carry the same number for every standard.
			maxRequiredIFBWNoise = minRequiredIFBW;
		}

		/// <summary>
		/// Copies the measurement results from the measurement engine.
		/// </summary>
		protected override void CollectResultsFromMeasEngine()
		{
			// A direct cast throws InvalidCastException if the engine is not a QpskEvmMeasEngine.
			QpskEvmMeasEngine mQpskEvmMeasEngine = (QpskEvmMeasEngine)mMeasEngine;

			// The engine's integrity bits are OR-ed in, so flags already set, such as insufficient
			// data from SetupMeasEngine, are kept.
			mMeasurementIntegrity |= mQpskEvmMeasEngine.Integrity;

			mRmsEvmResult = mQpskEvmMeasEngine.RmsEvm;
			// For a single measurement the max equals the value itself. CalculateAverages later
			// max-holds these across descriptors.
			mRmsEvmResultMax = mRmsEvmResult;

			mPeakEvmResult = mQpskEvmMeasEngine.PeakEvm;
			mPeakEvmResultMax = mPeakEvmResult;

			mMagnitudeErrorResult = mQpskEvmMeasEngine.MagnitudeError;
			mMagnitudeErrorResultMax = mMagnitudeErrorResult;

			mPhaseErrorResult = mQpskEvmMeasEngine.PhaseError;
			mPhaseErrorResultMax = mPhaseErrorResult;

			mFrequencyErrorResult = mQpskEvmMeasEngine.FrequencyError;
			mFrequencyErrorResultMax = mFrequencyErrorResult;

			// IQ origin offset is copied without a max partner.
			mIQOriginOffsetResult = mQpskEvmMeasEngine.IqOriginOffset;
		}

		/// <summary>
		/// Clears the measurement results.
		/// </summary>
		internal override void ClearMeasurementResults()
		{
			// Goes through the shared reset so that cleared results match a newly constructed
			// descriptor.
			DoClearMeasurementResults();
		}

		/// <summary>
		/// Query the formatted measurement results.
		/// </summary>
		/// <param name="resultNumber"></param>
		/// <param name="extension"></param>
		public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
		{
			string result = null;

			IFormatProvider Formatter = EngineeringFormatter.Default;
			switch ((ListSequencerQpskEvmResults)resultNumber)
			{
				case ListSequencerQpskEvmResults.Overall_PassFail:
					// -1 gives "---", 0.0 gives "Pass" and anything else gives "Fail". For
					// example, the 1.0 stored by CalculatePassFailTestResults for a failed test
					// shows as "Fail".
					result = (mMeasOverallPassFail == -1) ? "---" : ((0.0 == mMeasOverallPassFail) ? "Pass" : "Fail");
					break;
				case ListSequencerQpskEvmResults.RmsEvm_PassFail:
					result = (mPassFailEvmRms == -1) ? "---" : ((0.0 == mPassFailEvmRms) ? "Pass" : "Fail");
					break;
				case ListSequencerQpskEvmResults.PeakEvm_PassFail:
					result = (mPassFailEvmPeak == -1) ? "---" : ((0.0 == mPassFailEvmPeak) ? "Pass" : "Fail");
					break;
				case ListSequencerQpskEvmResults.MagnitudeError_PassFail:
					result = (mPassFailMagErrorRms == -1) ? "---" : ((0.0 == mPassFailMagErrorRms) ? "Pass" : "Fail");
					break;
				case ListSequencerQpskEvmResults.PhaseError_PassFail:
					result = (mPassFailPhaseErrorRms == -1) ? "---" : ((0.0 == mPassFailPhaseErrorRms) ? "Pass" : "Fail");
					break;
				case ListSequencerQpskEvmResults.FrequencyError_PassFail:
					result = (mPassFailFreqErrorRms == -1) ? "---" : ((0.0 == mPassFailFreqErrorRms) ? "Pass" : "Fail");
					break;
				case ListSequencerQpskEvmResults.IQOriginOffset_PassFail:
					result = (mPassFailIqOriginOffset == -1) ? "---" : ((0.0 == mPassFailIqOriginOffset) ? "Pass" : "Fail");
					break;

				case ListSequencerQpskEvmResults.RmsEvm_Average:
					// A NaN result prints only dashes with the unit. Otherwise the value is
					// formatted through EngineeringFormatter with the same A4 format and a unit of
					// %, °, Hz or dB by quantity.
					result = (double.IsNaN(mRmsEvmResult)) ? "--- %" : string.Format(Formatter, "{0:A4}%", mRmsEvmResult);
					break;
				case ListSequencerQpskEvmResults.RmsEvm_Max:
					result = (double.IsNaN(mRmsEvmResultMax)) ? "--- %" : string.Format(Formatter, "{0:A4}%", mRmsEvmResultMax);
					break;
				case ListSequencerQpskEvmResults.PeakEvm_Average:
					result = (double.IsNaN(mPeakEvmResult)) ? "--- %" : string.Format(Formatter, "{0:A4}%", mPeakEvmResult);
					break;
				case ListSequencerQpskEvmResults.PeakEvm_Max:
					result = (double.IsNaN(mPeakEvmResultMax)) ? "--- %" : string.Format(Formatter, "{0:A4}%", mPeakEvmResultMax);
					break;
				case ListSequencerQpskEvmResults.MagnitudeError_Average:
					result = (double.IsNaN(mMagnitudeErrorResult)) ? "--- %" : string.Format(Formatter, "{0:A4}%", mMagnitudeErrorResult);
					break;
				case ListSequencerQpskEvmResults.MagnitudeError_Max:
					result = (double.IsNaN(mMagnitudeErrorResultMax)) ? "--- %" : string.Format(Formatter, "{0:A4}%", mMagnitudeErrorResultMax);
					break;
				case ListSequencerQpskEvmResults.PhaseError_Average:
					result = (double.IsNaN(mPhaseErrorResult)) ? "--- °" : string.Format(Formatter, "{0:A4}°", mPhaseErrorResult);
					break;
				case ListSequencerQpskEvmResults.PhaseError_Max:
					result = (double.IsNaN(mPhaseErrorResultMax)) ? "--- °" : string.Format(Formatter, "{0:A4}°", mPhaseErrorResultMax);
					break;
				case ListSequencerQpskEvmResults.FrequencyError_Average:
					result = (double.IsNaN(mFrequencyErrorResult)) ? "--- Hz" : string.Format(Formatter, "{0:A4}Hz", mFrequencyErrorResult);
					break;
				case ListSequencerQpskEvmResults.FrequencyError_Max:
					result = (double.IsNaN(mFrequencyErrorResultMax)) ? "--- Hz" : string.Format(Formatter, "{0:A4}Hz", mFrequencyErrorResultMax);
					break;
				case ListSequencerQpskEvmResults.IQOriginOffset_Average:
					result = (double.IsNaN(mIQOriginOffsetResult)) ? "--- dB" : string.Format(Formatter, "{0:A4}dB", mIQOriginOffsetResult);
					break;

				default:
					// An unknown result number throws rather than returning null. The message uses
					// invariant culture so it reads the same under any locale.
					throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected QpskEvmResultSelection value {0}", resultNumber));
			}

			return result;
		}

		/// <summary>
		/// Query the raw measurement results.
		/// </summary>
		/// <param name="resultNumber"></param>
		/// <param name="extension"></param>
		public override double GetMeasurementResult(int resultNumber, object extension = null)
		{
			// Values are returned as stored, so callers must treat -1 flags and NaN results as not
			// yet measured.
			double result = double.NaN;

			switch ((ListSequencerQpskEvmResults)resultNumber)
			{
				case ListSequencerQpskEvmResults.Overall_PassFail: result = mMeasOverallPassFail; break;
				case ListSequencerQpskEvmResults.RmsEvm_PassFail: result = mPassFailEvmRms; break;
				case ListSequencerQpskEvmResults.PeakEvm_PassFail: result = mPassFailEvmPeak; break;
				case ListSequencerQpskEvmResults.MagnitudeError_PassFail: result = mPassFailMagErrorRms; break;
				case ListSequencerQpskEvmResults.PhaseError_PassFail: result = mPassFailPhaseErrorRms; break;
				case ListSequencerQpskEvmResults.FrequencyError_PassFail: result = mPassFailFreqErrorRms; break;
				case ListSequencerQpskEvmResults.IQOriginOffset_PassFail: result = mPassFailIqOriginOffset; break;

				case ListSequencerQpskEvmResults.RmsEvm_Average: result = mRmsEvmResult; break;
				case ListSequencerQpskEvmResults.RmsEvm_Max: result = mRmsEvmResultMax; break;
				case ListSequencerQpskEvmResults.PeakEvm_Average: result = mPeakEvmResult; break;
				case ListSequencerQpskEvmResults.PeakEvm_Max: result = mPeakEvmResultMax; break;
				case ListSequencerQpskEvmResults.MagnitudeError_Average: result = mMagnitudeErrorResult; break;
				case ListSequencerQpskEvmResults.MagnitudeError_Max: result = mMagnitudeErrorResultMax; break;
				case ListSequencerQpskEvmResults.PhaseError_Average: result = mPhaseErrorResult; break;
				case ListSequencerQpskEvmResults.PhaseError_Max: result = mPhaseErrorResultMax; break;
				case ListSequencerQpskEvmResults.FrequencyError_Average: result = mFrequencyErrorResult; break;
				case ListSequencerQpskEvmResults.FrequencyError_Max: result = mFrequencyErrorResultMax; break;
				case ListSequencerQpskEvmResults.IQOriginOffset_Average: result = mIQOriginOffsetResult; break;

				default:
					// Uses the same result numbering and error as the formatted getter, so both
					// accept exactly the same numbers.
					throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected QpskEvmResultSelection value {0}", resultNumber));
			}

			return result;
		}

		/// <summary>
		/// Averages the given descriptors.
		/// </summary>
		/// <param name="measurements"></param>
		public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
		{
			// The count starts at 1 on the first descriptor and rises by one per element, and it
			// is passed to DoAverage along with the running value held in this descriptor's own
			// field.
			int iterationCount = 0;
			// foreach casts each list element to QpskEvmMeasDescriptor, so a list holding another
			// descriptor type throws InvalidCastException.
			foreach (QpskEvmMeasDescriptor qpskEvm in measurements)
			{
				iterationCount++;
				mRmsEvmResult = AveragingRemove.DoAverage(qpskEvm.mRmsEvmResult, mRmsEvmResult, iterationCount, AveragingMethod.Linear);
				// The max-hold fields are fed from each descriptor's average field, not its Max
				// field. Pass/fail flags are not combined here.
				mRmsEvmResultMax = AveragingRemove.DoAverage(qpskEvm.mRmsEvmResult, mRmsEvmResultMax, iterationCount, AveragingMethod.MaxHold);
				mPeakEvmResult = AveragingRemove.DoAverage(qpskEvm.mPeakEvmResult, mPeakEvmResult, iterationCount, AveragingMethod.Linear);
				mPeakEvmResultMax = AveragingRemove.DoAverage(qpskEvm.mPeakEvmResult, mPeakEvmResultMax, iterationCount, AveragingMethod.MaxHold);
				mMagnitudeErrorResult = AveragingRemove.DoAverage(qpskEvm.mMagnitudeErrorResult, mMagnitudeErrorResult, iterationCount, AveragingMethod.Linear);
				mMagnitudeErrorResultMax = AveragingRemove.DoAverage(qpskEvm.mMagnitudeErrorResult, mMagnitudeErrorResultMax, iterationCount, AveragingMethod.MaxHold);
				mPhaseErrorResult = AveragingRemove.DoAverage(qpskEvm.mPhaseErrorResult, mPhaseErrorResult, iterationCount, AveragingMethod.Linear);
				mPhaseErrorResultMax = AveragingRemove.DoAverage(qpskEvm.mPhaseErrorResult, mPhaseErrorResultMax, iterationCount, AveragingMethod.MaxHold);
				mFrequencyErrorResult = AveragingRemove.DoAverage(qpskEvm.mFrequencyErrorResult, mFrequencyErrorResult, iterationCount, AveragingMethod.Linear);
				mFrequencyErrorResultMax = AveragingRemove.DoAverage(qpskEvm.mFrequencyErrorResult, mFrequencyErrorResultMax, iterationCount, AveragingMethod.MaxHold);
				mIQOriginOffsetResult = AveragingRemove.DoAverage(qpskEvm.mIQOriginOffsetResult, mIQOriginOffsetResult, iterationCount, AveragingMethod.Linear);
			}
		}

		/// <summary>
		/// Set up the QPSK EVM measurement engine with the given parameters.
		/// </summary>
		protected override bool SetupMeasEngine()
		{
			bool success = true;
			// Read from the base class's RadioDevice property.
			RadioDevice selectedRadioDevice = this.RadioDevice;

			// Pass the variable data as input for measurement engine.
			float symbolRateOut;
			int symbolNumber;

			// With an "as" cast, an engine of another type yields null, and the next assignment
			// then throws NullReferenceException.
			QpskEvmMeasEngine qpskEvmMeasEngine = mMeasEngine as QpskEvmMeasEngine;
			// Each variable is unboxed with a direct cast, so the stored value's type must match
			// exactly. For example, a boxed double cast to float throws InvalidCastException.
			qpskEvmMeasEngine.Alpha = (float)m_Variables["Alpha"].Value;
			qpskEvmMeasEngine.CodeWordLength = (int)m_Variables["CodeWordLength"].Value;
			qpskEvmMeasEngine.FlexModulationFormat = (string)m_Variables["FlexModulationFormat"].Value;
			qpskEvmMeasEngine.IqVectorRatio = (float)m_Variables["iqVectorRatio"].Value;
			qpskEvmMeasEngine.MeasFilterType = (string)m_Variables["MeasFilterType"].Value;
			qpskEvmMeasEngine.QPSKEvmResultIQOffset = (bool)m_Variables["QPSKEvmResultIQOffset"].Value;
			qpskEvmMeasEngine.RefFilterType = (string)m_Variables["RefFilterType"].Value;
			// The value is also kept in symbolNumber, but the engine's ResultLengthInSymbol set
			// here is replaced further down by the length derived from the analysis interval.
			symbolNumber = (int)m_Variables["ResultLengthInSymbol"].Value;
			qpskEvmMeasEngine.ResultLengthInSymbol = symbolNumber;
			qpskEvmMeasEngine.SamplesPerSymbol = (int)m_Variables["SamplesPerSymbol"].Value;
			qpskEvmMeasEngine.SpectralInversionFlag = (QpskEvmEnum.SpectralInversionType)m_Variables["SpectralInversionFlag"].Value;
			qpskEvmMeasEngine.StandardSetup = (string)m_Variables["StandardSetup"].Value;
			symbolRateOut = (float)m_Variables["SymbolRate"].Value;
			qpskEvmMeasEngine.SymbolRate = symbolRateOut;
			qpskEvmMeasEngine.SyncMode = (int)m_Variables["SyncMode"].Value;
			
			// This key comes from the shared name constants, while the keys above are string
			// literals.
			qpskEvmMeasEngine.PreFrequencyEstimationFlag = (bool)m_Variables[ListSequencerMac.NameStrings.EVMQ.PreFrequencyEstimationFlag].Value;

			double CorrStrengthThreshold = double.NegativeInfinity;

			// The result length is half the analysis interval times the symbol rate, rounded by
			// Convert.ToInt32 to the nearest integer with ties going to even. For example, an
			// interval of 4 and a rate of 250 give (4/2)*250 = 500 symbols.
			int newMeasurementInterval = Convert.ToInt32((AnalysisInterval / 2) * symbolRateOut);

			qpskEvmMeasEngine.ResultLengthInSymbol = newMeasurementInterval;

			//sample data is not sufficient
			if (AnalysisInterval < CorrStrengthThreshold)
			{
				// Marks the integrity with insufficient data and reports the setup failure through
				// the return value, leaving the caller to act on it.
				mMeasurementIntegrity |= IntegrityResult.MEAS_INSUFFICIENT_DATA;
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Compute Pass/Fail test results for the solutions
		/// </summary>
		/// <returns>true if failed, false otherwise.</returns>
		public override bool CalculatePassFailTestResults()
		{
			IVariables vars = m_Variables;
			// Only these two limits are read, so only the RMS EVM and frequency error flags are
			// set here. The other flags keep their cleared or property-set values.
			double rmsEvmLimit = (double)vars[ListSequencerMac.NameStrings.EVMQ.RmsEvmLimit].Value;
			double freqErrLimit = (double)vars[ListSequencerMac.NameStrings.EVMQ.FreqErrLimit].Value;

			// A value equal to the limit counts as a failure. A NaN RMS EVM compares false and so
			// is recorded as a pass.
			bool rmsEvmFail = mRmsEvmResult >= rmsEvmLimit;
			// The absolute value is compared, so negative and positive frequency offsets are
			// judged alike. For example, with a limit of 1000, an error of -1200 fails.
			bool freqErrFail = EngMath.Abs(mFrequencyErrorResult) >= freqErrLimit;
			bool overAllFailed = rmsEvmFail || freqErrFail;

			mPassFailEvmRms = Convert.ToDouble(rmsEvmFail);
			mPassFailFreqErrorRms = Convert.ToDouble(freqErrFail);
			mMeasOverallPassFail = Convert.ToDouble(overAllFailed);
			// Returns true when either check failed, which matches the overall flag just stored.
			return overAllFailed;
		}

		#endregion
	}
	#endregion
}
