/*
 * Runs one TD-SCDMA modulation-accuracy measurement step in the list sequencer and stores its
 * results. SetupMeasEngine copies sequencer variables onto the engine and works out how many
 * subframes to analyse from the analysis interval. After the engine runs,
 * CollectResultsFromMeasEngine copies its outputs into the result fields, turning infinities and
 * integer sentinels into NaN and code-domain error values into dB. CalculatePassFailTestResults
 * then compares those fields with the limits, so it must run after collection. CalculateAverages
 * folds other descriptors' fields into this one, and the two Get methods read the fields by result
 * number; NaN and -1 mean there is no value.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Agilent.TMFrameworkInternal;
using Agilent.SA.MAC;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Definition of TDSCDMA results measurement object
	/// </summary>
	public class TdscdmaModAccMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
	{
        /// <summary>
        /// Length of one subframe in seconds. SetupMeasEngine divides the analysis interval, less
        /// the acquisition margin, by this value to get how many subframes the engine analyses.
        /// </summary>
        private const double TDSCDMA_MODACC_SUBFRAME_LENGTH_INSECOND = 5.0e-3;

        // extra acquire time written to buffer to deal with arb->amu time differences
        private const double TDSCDMA_MODACC_ACQUISITION_MARGIN = 5.55e-3;

        /// <summary>
        /// Creates the engine under the base class's measurement name and keeps the frequency
        /// passed in, which CalculatePassFailTestResults later uses to scale the frequency error
        /// limit. Clearing at the end means every result reads NaN and every pass/fail reads -1
        /// until a measurement is collected.
        /// </summary>
        public TdscdmaModAccMeasurementDescriptor( IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency )
           : base( ListSequencerMeasBitMap.Tdscdma, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH )
        {
            this.mMeasEngine = TdscdmaModAccMeasEngine.CreateInstance( this.mMeasurementName );
            mFrequency = frequency; 

            this.DoClearMeasurementResults();
        }

		// trivially short class, but needed to store and restore result values to and from database;

		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PassFailEvmRms { get { return mPassFailEvmRms; } set { mPassFailEvmRms = value; } }
		/// <summary>
		/// Each of the five pass/fail properties holds -1 when not evaluated, 0.0 for pass and 1.0
		/// for fail, as written by CalculatePassFailTestResults.
		/// </summary>
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PassFailEvmPeak { get { return mPassFailEvmPeak; } set { mPassFailEvmPeak = value; } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PassFailRho { get { return mPassFailRho; } set { mPassFailRho = value; } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PassFailPeakCde { get { return mPassFailPeakCde; } set { mPassFailPeakCde = value; } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PassFailFreqError { get { return mPassFailFreqError; } set { mPassFailFreqError = value; } }
		// Measurement Results
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double RmsEvm                     { get { return mRmsEvmResult;                } set { mRmsEvmResult = value;               } }
		/// <summary>
		/// Peak values are marked MaxHold and RMS values Linear, matching the averaging calls for
		/// these fields in CalculateAverages.
		/// </summary>
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.MaxHold )]
		public double PeakEvm                    { get { return mPeakEvmResult;               } set { mPeakEvmResult = value;              } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double RmsMagnitudeError          { get { return mRmsMagnitudeErrorResult;     } set { mRmsMagnitudeErrorResult = value;    } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.MaxHold )]
		public double PeakMagnitudeError         { get { return mPeakMagnitudeErrorResult;    } set { mPeakMagnitudeErrorResult = value;   } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double RmsPhaseError              { get { return mRmsPhaseErrorResult;         } set { mRmsPhaseErrorResult = value;        } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.MaxHold )]
		public double PeakPhaseError             { get { return mPeakPhaseErrorResult;        } set { mPeakPhaseErrorResult = value;       } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double IqOriginOffset             { get { return mIQOriginOffsetResult;        } set { mIQOriginOffsetResult = value;       } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double FrequencyError             { get { return mFrequencyErrorResult;        } set { mFrequencyErrorResult = value;       } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double Rho                        { get { return mRhoResult;                   } set { mRhoResult = value;                  } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double QuadratureError            { get { return mQuadErrorResult;             } set { mQuadErrorResult = value;            } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double GainImbalance              { get { return mGainImbalanceResult;         } set { mGainImbalanceResult = value;        } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.MaxHold )]
		public double PeakCde                    { get { return mPeakCdeResult;               } set { mPeakCdeResult = value;              } }
		/// <summary>
		/// The code level and index are not averaged. CalculateAverages copies them from whichever
		/// measurement supplied the held peak CDE, so they describe the same code channel as
		/// PeakCde.
		/// </summary>
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PeakCdeCodeLevel           { get { return mPeakCdeCodeLevelResult;      } set { mPeakCdeCodeLevelResult = value;     } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PeakCdeCodeIndex           { get { return mPeakCdeCodeIndexResult;      } set { mPeakCdeCodeIndexResult = value;     } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.MaxHold )]
		public double PeakActiveCde              { get { return mPeakActiveCdeResult;         } set { mPeakActiveCdeResult = value;        } }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PeakActiveCdeCodeLevel     { get { return mPeakActiveCdeCodeLevelResult;} set { mPeakActiveCdeCodeLevelResult = value;} }
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.NotApplicable )]
		public double PeakActiveCdeCodeIndex     { get { return mPeakActiveCdeCodeIndexResult;} set { mPeakActiveCdeCodeIndexResult = value;} }
		/// <summary>
		/// The count is stored as a double so that NaN can mark a missing engine value.
		/// CalculateAverages truncates its average to a whole number.
		/// </summary>
		[StepPropertyType( StepPropertyType.Result )]
		[ResultAveragingMethod( AveragingMethod.Linear )]
		public double NumActiveChannels          { get { return mNumberActiveChannelsResult;  } set { mNumberActiveChannelsResult = value; } }
        [StepPropertyType(StepPropertyType.Result)]
		[ResultAveragingMethod(AveragingMethod.Linear)]
        public double TimeOffset                  { get { return mTimeOffsetResult;           } set { mTimeOffsetResult = value;          } }

        /// <summary>
        /// Frequency given to the constructor. CalculatePassFailTestResults divides it by 1E6 to
        /// scale the per-MHz frequency error limit, so the frequency is read as Hz.
        /// </summary>
        double mFrequency;

        //=============================
        //PassFail
        double mPassFailEvmRms;
        double mPassFailEvmPeak;
        double mPassFailRho;
        double mPassFailPeakCde;
        double mPassFailFreqError;
        //=============================

        double mRmsEvmResult;
        double mPeakEvmResult;
        /// <summary>
        /// Slot-averaged peak EVM. It has no property and is read only through GetMeasurementResult
        /// with PeakEvm_Average. CalculateAverages combines it with MaxHold.
        /// </summary>
        double mPeakEvmSlotAvgResult;
        double mRmsMagnitudeErrorResult;
        double mPeakMagnitudeErrorResult;
        double mRmsPhaseErrorResult;
        double mPeakPhaseErrorResult;
        double mIQOriginOffsetResult;
        /// <summary>
        /// Running linear-amplitude value behind the averaged IQ origin offset. CalculateAverages
        /// averages in this linear domain and recomputes mIQOriginOffsetResult in dB from it on
        /// each iteration.
        /// </summary>
        double m_iqOffsetOutput;
        double mFrequencyErrorResult;
        double mRhoResult;
        double mQuadErrorResult;
        double mGainImbalanceResult;
        /// <summary>
        /// Plays the same role as m_iqOffsetOutput, but for gain imbalance.
        /// </summary>
        double m_gainImbOutput;
        double mPeakCdeResult;
        double mPeakCdeCodeLevelResult;
        double mPeakCdeCodeIndexResult;
        double mPeakActiveCdeResult;
        double mPeakActiveCdeCodeLevelResult;
        double mPeakActiveCdeCodeIndexResult;
        double mNumberActiveChannelsResult;
        double mTimeOffsetResult;

		/// <summary>
		/// Resets the pass/fail markers and the result fields. The constructor and
		/// ClearMeasurementResults both call it.
		/// </summary>
		void DoClearMeasurementResults()
		{
            // -1 is the "not evaluated" marker that GetFormattedMeasurementResult shows as "---".
            // The values 0 and 1 are kept for pass and fail.
            mMeasOverallPassFail = -1;

            mPassFailEvmRms = -1;
            mPassFailEvmPeak = -1;
            mPassFailRho = -1;
            mPassFailPeakCde = -1;
            mPassFailFreqError = -1;

            // NaN marks a result with no value. GetFormattedMeasurementResult shows it as "---"
            // followed by the unit, the same text an unusable engine output produces after
            // CollectResultsFromMeasEngine maps it to NaN.
            mRmsEvmResult = Double.NaN;
            mPeakEvmResult = Double.NaN;
            mPeakEvmSlotAvgResult = Double.NaN;
            mRmsMagnitudeErrorResult = Double.NaN;
            mPeakMagnitudeErrorResult = Double.NaN;
            mRmsPhaseErrorResult = Double.NaN;
            mPeakPhaseErrorResult = Double.NaN;
            mIQOriginOffsetResult = Double.NaN;
            mFrequencyErrorResult = Double.NaN;
            mRhoResult = Double.NaN;
            mQuadErrorResult = Double.NaN;
            mGainImbalanceResult = Double.NaN;
            mPeakCdeResult = Double.NaN;
            mPeakCdeCodeLevelResult = Double.NaN;
            mPeakCdeCodeIndexResult = Double.NaN;
            mPeakActiveCdeResult = Double.NaN;
            mPeakActiveCdeCodeLevelResult = Double.NaN;
            mPeakActiveCdeCodeIndexResult = Double.NaN;
            mNumberActiveChannelsResult = Double.NaN;
            mTimeOffsetResult = Double.NaN; //In chip offset (-0.5 chip to 0.5 chip)  
		}

		// optional IFBW defaults to Double.NaN in interface definition
        public override void Prepare( ListSequencerRadioStandard radioStandard,
								      out double minRequiredSampleInterval,
                                      out double minRequiredIFBW,
                                      out double maxRequiredIFBWNoise )
        {
            // An interval of 5.333e-7 s corresponds to a sample rate of 1.875 MHz. The noise
            // bandwidth limit is set equal to the minimum IF bandwidth, so the sequencer gets 1.5
            // MHz both as the lower bound and as the noise upper bound.
            minRequiredSampleInterval = 5.333333333333333e-7;
            minRequiredIFBW = 1.5e+6;      // for all calculations
            maxRequiredIFBWNoise = minRequiredIFBW;
        }

		protected override void CollectResultsFromMeasEngine()
		{
            // The cast expects the engine created in the constructor and throws
            // InvalidCastException if mMeasEngine holds another type.
            TdscdmaModAccMeasEngine measEngine = (TdscdmaModAccMeasEngine)mMeasEngine;
            // The engine's integrity flags are OR-ed in, so any flag already set on the descriptor
            // stays set alongside the engine's flags.
            mMeasurementIntegrity |= measEngine.Integrity;

			// Each floating-point result maps positive or negative infinity to NaN, so it is
			// reported as "---". A NaN from the engine ends up as NaN either way.
			if ( Double.IsInfinity( measEngine.GlobalRmsEvm ) )
				mRmsEvmResult = Double.NaN;
			else
				mRmsEvmResult = measEngine.GlobalRmsEvm;

			if ( Double.IsInfinity( measEngine.GlobalPeakEvm ) )
				mPeakEvmResult = Double.NaN;
			else
				mPeakEvmResult = measEngine.GlobalPeakEvm;

            if (Double.IsInfinity(measEngine.GlobalPeakEvmSlotAvg))
                mPeakEvmSlotAvgResult = Double.NaN;
            else
                mPeakEvmSlotAvgResult = measEngine.GlobalPeakEvmSlotAvg;

            if (Double.IsInfinity(measEngine.GlobalRmsMagnitudeError))
                mRmsMagnitudeErrorResult = Double.NaN;
            else
                mRmsMagnitudeErrorResult = measEngine.GlobalRmsMagnitudeError;

            if (Double.IsInfinity(measEngine.GlobalPeakMagnitudeError))
                mPeakMagnitudeErrorResult = Double.NaN;
            else
                mPeakMagnitudeErrorResult = measEngine.GlobalPeakMagnitudeError;

            if (Double.IsInfinity(measEngine.GlobalRmsPhaseError))
                mRmsPhaseErrorResult = Double.NaN;
            else
                mRmsPhaseErrorResult = measEngine.GlobalRmsPhaseError;

            if (Double.IsInfinity(measEngine.GlobalPeakPhaseError))
                mPeakPhaseErrorResult = Double.NaN;
            else
                mPeakPhaseErrorResult = measEngine.GlobalPeakPhaseError;

			if ( Double.IsInfinity( measEngine.GlobalIqOffset ) )
				mIQOriginOffsetResult = Double.NaN;
			else
				mIQOriginOffsetResult = measEngine.GlobalIqOffset;

			if ( Double.IsInfinity( measEngine.GlobalRmsFrequencyError ) )
				mFrequencyErrorResult = Double.NaN;
			else
				mFrequencyErrorResult = measEngine.GlobalRmsFrequencyError;

			if ( Double.IsInfinity( measEngine.GlobalRho ) )
				mRhoResult = Double.NaN;
			else
				mRhoResult = measEngine.GlobalRho;

			if ( Double.IsInfinity( measEngine.GlobalIqQuadratureSkewInDegs ) || Double.IsNaN(measEngine.GlobalIqQuadratureSkewInDegs))
				mQuadErrorResult = Double.NaN;
			else
				mQuadErrorResult = measEngine.GlobalIqQuadratureSkewInDegs;

			if ( Double.IsInfinity( measEngine.GlobalIqGainImbalanceInDB ) || Double.IsNaN(measEngine.GlobalIqGainImbalanceInDB) )
				mGainImbalanceResult = Double.NaN;
			else
				mGainImbalanceResult = measEngine.GlobalIqGainImbalanceInDB;

			// The engine's peak CDE is treated as a power ratio and converted to dB by
			// TranslateVoltSqrToDb. For example, 1e-4 gives 10·log10(1e-4) = -40 dB, and anything
			// below 2.5e-15, including zero, is floored near -146 dB.
			if ( Double.IsInfinity( measEngine.PeakCdeValue ) || Double.IsNaN( measEngine.PeakCdeValue))
				mPeakCdeResult = Double.NaN;
			else
				mPeakCdeResult = TranslateVoltSqrToDb(measEngine.PeakCdeValue);

			// Integer outputs cannot hold NaN, so Int32.MaxValue and Int32.MinValue are read as
			// "no value" and mapped to NaN. Any other integer, such as a code level of 4, is
			// stored as 4.0.
			if ( ( measEngine.PeakCdeCodeLevel == Int32.MaxValue ) || ( measEngine.PeakCdeCodeLevel == Int32.MinValue ) )
				mPeakCdeCodeLevelResult = Double.NaN;
			else
				mPeakCdeCodeLevelResult = measEngine.PeakCdeCodeLevel;

			if ( ( measEngine.PeakCdeCodeIndex == Int32.MaxValue ) || ( measEngine.PeakCdeCodeIndex == Int32.MinValue ) )
				mPeakCdeCodeIndexResult = Double.NaN;
			else
				mPeakCdeCodeIndexResult = measEngine.PeakCdeCodeIndex;

			if ( Double.IsInfinity( measEngine.PeakActiveCdeValue ) || Double.IsNaN( measEngine.PeakActiveCdeValue ) )
				mPeakActiveCdeResult = Double.NaN;
			else
                mPeakActiveCdeResult = TranslateVoltSqrToDb(measEngine.PeakActiveCdeValue);

			if ( ( measEngine.PeakActiveCdeCodeLevel == Int32.MaxValue ) || ( measEngine.PeakActiveCdeCodeLevel == Int32.MinValue ) )
				mPeakActiveCdeCodeLevelResult = Double.NaN;
			else
				mPeakActiveCdeCodeLevelResult = measEngine.PeakActiveCdeCodeLevel;

			if ( ( measEngine.PeakActiveCdeCodeIndex == Int32.MaxValue ) || ( measEngine.PeakActiveCdeCodeIndex == Int32.MinValue ) )
				mPeakActiveCdeCodeIndexResult = Double.NaN;
			else
				mPeakActiveCdeCodeIndexResult = measEngine.PeakActiveCdeCodeIndex;

            
			// The active-channel count follows the same sentinel rule as the code level and index,
			// written here as a conditional expression.
			mNumberActiveChannelsResult = (measEngine.NumActiveChannels == Int32.MaxValue) 
				|| (measEngine.NumActiveChannels == Int32.MinValue) 
				? Double.NaN : measEngine.NumActiveChannels;

			if ( Double.IsInfinity( measEngine.TimeOffset ) )
				mTimeOffsetResult = Double.NaN;
			else
				mTimeOffsetResult = measEngine.TimeOffset;

		}

		internal override void ClearMeasurementResults()
		{
			// Calls the same routine as the constructor, so clearing resets the same fields to the
			// same NaN and -1 markers as construction.
			DoClearMeasurementResults();
		}
		public override string GetFormattedMeasurementResult( int resultNumber, object extension=null )
		{
			string formattedResult = null;
			// EngineeringFormatter.Default supplies the A4 format used by every numeric case
			// below.
			IFormatProvider formatProvider = EngineeringFormatter.Default;

			// resultNumber is cast to the enum without a range check. Any value without a case
			// reaches the default branch and throws ApplicationException. The extension argument
			// is not used.
			switch ( (ListSequencerTdscdmaModAccResults)resultNumber )
			{
				case ListSequencerTdscdmaModAccResults.Overall_PassFail:
					// -1 shows "---", exactly 0.0 shows "Pass", and any other value, including the
					// 1.0 written on failure, shows "Fail".
					formattedResult = ( mMeasOverallPassFail == -1 ? "---" : ( 0.0 == mMeasOverallPassFail ? "Pass" : "Fail" ) );
					break;
				case ListSequencerTdscdmaModAccResults.RmsEvm_PassFail:
					formattedResult = ( mPassFailEvmRms == -1 ? "---" : ( 0.0 == mPassFailEvmRms ? "Pass" : "Fail" ) );
					break;
				case ListSequencerTdscdmaModAccResults.PeakEvm_PassFail:
					formattedResult = ( mPassFailEvmPeak == -1 ? "---" : ( 0.0 == mPassFailEvmPeak ? "Pass" : "Fail" ) );
					break;
				case ListSequencerTdscdmaModAccResults.Rho_PassFail:
					formattedResult = (mPassFailRho == -1 ? "---" : (0.0 == mPassFailRho ? "Pass" : "Fail"));
					break;
				case ListSequencerTdscdmaModAccResults.PeakCde_PassFail:
					formattedResult = (mPassFailPeakCde == -1 ? "---" : (0.0 == mPassFailPeakCde ? "Pass" : "Fail"));
					break;
				case ListSequencerTdscdmaModAccResults.FrequencyError_PassFail:
					formattedResult = (mPassFailFreqError == -1 ? "---" : (0.0 == mPassFailFreqError ? "Pass" : "Fail"));
					break;
                case ListSequencerTdscdmaModAccResults.RmsEvm_Average:
                    // NaN shows as "---" followed by the unit. Otherwise the value is formatted
                    // with the A4 format and the unit is appended with no space.
                    formattedResult = double.IsNaN(mRmsEvmResult) ? "--- %" : string.Format(formatProvider, "{0:A4}%", mRmsEvmResult);
					break;
                case ListSequencerTdscdmaModAccResults.PeakEvm_PeakHold:
                    formattedResult = double.IsNaN(mPeakEvmResult) ? "--- %" : string.Format(formatProvider, "{0:A4}%", mPeakEvmResult);
					break;
                case ListSequencerTdscdmaModAccResults.MagnitudeError_Average:
                    formattedResult = double.IsNaN(mRmsMagnitudeErrorResult) ? "--- %" : string.Format(formatProvider, "{0:A4}%", mRmsMagnitudeErrorResult);
					break;
                case ListSequencerTdscdmaModAccResults.MagnitudeError_PeakHold:
                    formattedResult = double.IsNaN(mPeakMagnitudeErrorResult) ? "--- %" : string.Format(formatProvider, "{0:A4}%", mPeakMagnitudeErrorResult);
					break;
                case ListSequencerTdscdmaModAccResults.PhaseError_Average:
                    formattedResult = double.IsNaN(mRmsPhaseErrorResult) ? "--- °" : string.Format(formatProvider, "{0:A4}°", mRmsPhaseErrorResult);
					break;
                case ListSequencerTdscdmaModAccResults.PhaseError_PeakHold:
                    formattedResult = double.IsNaN(mPeakPhaseErrorResult) ? "--- °" : string.Format(formatProvider, "{0:A4}°", mPeakPhaseErrorResult);
					break;
                case ListSequencerTdscdmaModAccResults.IQOriginOffset_Average:
                    formattedResult = double.IsNaN(mIQOriginOffsetResult) ? "--- dB" : string.Format(formatProvider, "{0:A4}dB", mIQOriginOffsetResult);
					break;
                case ListSequencerTdscdmaModAccResults.FrequencyError_Average:
                    formattedResult = double.IsNaN(mFrequencyErrorResult) ? "--- Hz" : string.Format(formatProvider, "{0:A4}Hz", mFrequencyErrorResult);
					break;
                case ListSequencerTdscdmaModAccResults.Rho_Average:
                    // Rho and the code level, code index and channel-count results have no unit,
                    // so their NaN text is a bare "---".
                    formattedResult = double.IsNaN(mRhoResult) ? "---" : string.Format(formatProvider, "{0:A4}", mRhoResult);
					break;
                case ListSequencerTdscdmaModAccResults.QuadratureError_Average:
                    formattedResult = double.IsNaN(mQuadErrorResult) ? "--- °" : string.Format(formatProvider, "{0:A4}°", mQuadErrorResult);
					break;
                case ListSequencerTdscdmaModAccResults.GainImbalance_Average:
                    formattedResult = double.IsNaN(mGainImbalanceResult) ? "--- dB" : string.Format(formatProvider, "{0:A4}dB", mGainImbalanceResult);
					break;
                case ListSequencerTdscdmaModAccResults.PeakCde_PeakHold:
                    formattedResult = double.IsNaN(mPeakCdeResult) ? "--- dB" : string.Format(formatProvider, "{0:A4}dB", mPeakCdeResult);
					break;
                case ListSequencerTdscdmaModAccResults.PeakCdeCodeLevel:
                    formattedResult = double.IsNaN(mPeakCdeCodeLevelResult) ? "---" : string.Format(formatProvider, "{0:A4}", mPeakCdeCodeLevelResult);
					break;
                case ListSequencerTdscdmaModAccResults.PeakCdeCodeIndex:
                    formattedResult = double.IsNaN(mPeakCdeCodeIndexResult) ? "---" : string.Format(formatProvider, "{0:A4}", mPeakCdeCodeIndexResult);
					break;
                case ListSequencerTdscdmaModAccResults.PeakActiveCde_PeakHold:
                    formattedResult = double.IsNaN(mPeakActiveCdeResult) ? "--- dB" : string.Format(formatProvider, "{0:A4}dB", mPeakActiveCdeResult);
					break;
                case ListSequencerTdscdmaModAccResults.PeakActiveCdeCodeLevel:
                    formattedResult = double.IsNaN(mPeakActiveCdeCodeLevelResult) ? "---" : string.Format(formatProvider, "{0:A4}", mPeakActiveCdeCodeLevelResult);
					break;
                case ListSequencerTdscdmaModAccResults.PeakActiveCdeCodeIndex:
                    formattedResult = double.IsNaN(mPeakActiveCdeCodeIndexResult) ? "---" : string.Format(formatProvider, "{0:A4}", mPeakActiveCdeCodeIndexResult);
					break;
                case ListSequencerTdscdmaModAccResults.NumberOfActiveChannels:
                    formattedResult = double.IsNaN(mNumberActiveChannelsResult) ? "---" : string.Format(formatProvider, "{0:A4}", mNumberActiveChannelsResult);
					break;
                case ListSequencerTdscdmaModAccResults.TimeOffset_Average:
                    formattedResult = double.IsNaN(mTimeOffsetResult) ? "--- chips" : string.Format(formatProvider, "{0:A4}chips", mTimeOffsetResult);
					break;
				default:
					throw new ApplicationException( String.Format( CultureInfo.InvariantCulture, "Unexpected WcdmaModAccResultSelection value {0}", resultNumber ) );
			}
			return formattedResult;
		}
		public override double GetMeasurementResult( int resultNumber, object extension=null )
		{
            // Returns stored values unformatted: pass/fail entries give -1, 0 or 1, and measured
            // entries may be NaN. An unmatched result number throws ApplicationException from the
            // default branch.
            double result = Double.NaN;

			switch ( (ListSequencerTdscdmaModAccResults)resultNumber )
			{
				case ListSequencerTdscdmaModAccResults.Overall_PassFail:
					result = mMeasOverallPassFail;
					break;
				case ListSequencerTdscdmaModAccResults.RmsEvm_PassFail:
					result = mPassFailEvmRms;
					break;
				case ListSequencerTdscdmaModAccResults.PeakEvm_PassFail:
					result = mPassFailEvmPeak;
					break;
				case ListSequencerTdscdmaModAccResults.Rho_PassFail:
					result = mPassFailRho;
					break;
				case ListSequencerTdscdmaModAccResults.PeakCde_PassFail:
					result = mPassFailPeakCde;
					break;
                case ListSequencerTdscdmaModAccResults.FrequencyError_PassFail:
                    result = mPassFailFreqError;
					break;
                case ListSequencerTdscdmaModAccResults.RmsEvm_Average:
                    result = mRmsEvmResult;
					break;
                case ListSequencerTdscdmaModAccResults.PeakEvm_PeakHold:
                    result = mPeakEvmResult;
					break;
                case ListSequencerTdscdmaModAccResults.MagnitudeError_Average:
                    result = mRmsMagnitudeErrorResult;
					break;
                case ListSequencerTdscdmaModAccResults.MagnitudeError_PeakHold:
                    result = mPeakMagnitudeErrorResult;
					break;
                case ListSequencerTdscdmaModAccResults.PhaseError_Average:
                    result = mRmsPhaseErrorResult;
					break;
                case ListSequencerTdscdmaModAccResults.PhaseError_PeakHold:
                    result = mPeakPhaseErrorResult;
					break;
                case ListSequencerTdscdmaModAccResults.IQOriginOffset_Average:
                    result = mIQOriginOffsetResult;
					break;
                case ListSequencerTdscdmaModAccResults.FrequencyError_Average:
                    result = mFrequencyErrorResult;
					break;
                case ListSequencerTdscdmaModAccResults.Rho_Average:
                    result = mRhoResult;
					break;
                case ListSequencerTdscdmaModAccResults.QuadratureError_Average:
                    result = mQuadErrorResult;
					break;
                case ListSequencerTdscdmaModAccResults.GainImbalance_Average:
                    result = mGainImbalanceResult;
					break;
                case ListSequencerTdscdmaModAccResults.PeakCde_PeakHold:
                    result = mPeakCdeResult;
					break;
                case ListSequencerTdscdmaModAccResults.PeakCdeCodeLevel:
                    result = mPeakCdeCodeLevelResult;
					break;
                case ListSequencerTdscdmaModAccResults.PeakCdeCodeIndex:
                    result = mPeakCdeCodeIndexResult;
					break;
                case ListSequencerTdscdmaModAccResults.PeakActiveCde_PeakHold:
                    result = mPeakActiveCdeResult;
					break;
                case ListSequencerTdscdmaModAccResults.PeakActiveCdeCodeLevel:
                    result = mPeakActiveCdeCodeLevelResult;
					break;
                case ListSequencerTdscdmaModAccResults.PeakActiveCdeCodeIndex:
                    result = mPeakActiveCdeCodeIndexResult;
					break;
                case ListSequencerTdscdmaModAccResults.NumberOfActiveChannels:
                    result = mNumberActiveChannelsResult;
					break;
                case ListSequencerTdscdmaModAccResults.TimeOffset_Average:
                    result = mTimeOffsetResult;
                    break;
				// PeakEvm_Average has no matching property and reads the slot-averaged peak EVM
				// field.
				case ListSequencerTdscdmaModAccResults.PeakEvm_Average:
                        result = mPeakEvmSlotAvgResult;
					break;
				default:
					throw new ApplicationException( String.Format( CultureInfo.InvariantCulture, "Unexpected TdscdmaModAccResultSelection value {0}", resultNumber ) );
			}
			return result;
		}
        /// <summary>
        /// Folds each listed descriptor into this one in list order, using this descriptor's own
        /// fields as the running values. Whatever those fields hold when the call starts is
        /// therefore the starting state.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // count is the 1-based position of the current element and is passed to every
            // DoAverage call along with the new and running values.
            int count = 0;
            // The foreach casts every element to TdscdmaModAccMeasurementDescriptor, so a list
            // holding another descriptor type throws InvalidCastException. An empty list leaves
            // all fields unchanged.
            foreach (TdscdmaModAccMeasurementDescriptor eh in measurements)
            {
                ++count;

                mRmsEvmResult = AveragingRemove.DoAverage(eh.mRmsEvmResult, mRmsEvmResult, count, AveragingMethod.Linear);
                mPeakEvmResult = AveragingRemove.DoAverage(eh.mPeakEvmResult, mPeakEvmResult, count, AveragingMethod.MaxHold);
                mPeakEvmSlotAvgResult = AveragingRemove.DoAverage(eh.mPeakEvmSlotAvgResult, mPeakEvmSlotAvgResult, count, AveragingMethod.MaxHold);
                mRmsMagnitudeErrorResult = AveragingRemove.DoAverage(eh.mRmsMagnitudeErrorResult, mRmsMagnitudeErrorResult, count, AveragingMethod.Linear);
                // Peak magnitude error and peak phase error use AbsMaxHold here, while peak EVM
                // and the peak CDE values use MaxHold.
                mPeakMagnitudeErrorResult = AveragingRemove.DoAverage(eh.mPeakMagnitudeErrorResult, mPeakMagnitudeErrorResult, count, AveragingMethod.AbsMaxHold);
                mRmsPhaseErrorResult = AveragingRemove.DoAverage(eh.mRmsPhaseErrorResult, mRmsPhaseErrorResult, count, AveragingMethod.Linear);
                mPeakPhaseErrorResult = AveragingRemove.DoAverage(eh.mPeakPhaseErrorResult, mPeakPhaseErrorResult, count, AveragingMethod.AbsMaxHold);

                //IqOriginOffset Averaging
                double iqOffsetMeasuredLinearized = Math.Pow(10, (eh.mIQOriginOffsetResult / 20));
                // The dB value is first converted to linear amplitude with 10^(dB/20) and averaged
                // linearly. It is then returned to dB by squaring and taking 10·log10, which
                // equals 20·log10 of the amplitude. For a single -40 dB input the amplitude is
                // 0.01, its square is 1e-4, and the result is -40 dB again.
                m_iqOffsetOutput = AveragingRemove.DoAverage(iqOffsetMeasuredLinearized, m_iqOffsetOutput, count, AveragingMethod.Linear);
                mIQOriginOffsetResult = TranslateVoltSqrToDb(m_iqOffsetOutput * m_iqOffsetOutput);

                mFrequencyErrorResult = AveragingRemove.DoAverage(eh.mFrequencyErrorResult, mFrequencyErrorResult, count, AveragingMethod.Linear);
                mRhoResult = AveragingRemove.DoAverage(eh.mRhoResult, mRhoResult, count, AveragingMethod.Linear);
                mQuadErrorResult = AveragingRemove.DoAverage(eh.mQuadErrorResult, mQuadErrorResult, count, AveragingMethod.Linear);

                //mGainImbalanceResult Averaging
                double gainImbMeasuredLinearized = Math.Pow(10, (eh.mGainImbalanceResult / 20));
                // Gain imbalance makes the same linear-amplitude round trip as the IQ origin
                // offset, with m_gainImbOutput holding its running linear value.
                m_gainImbOutput = AveragingRemove.DoAverage(gainImbMeasuredLinearized, m_gainImbOutput, count, AveragingMethod.Linear);
                mGainImbalanceResult = TranslateVoltSqrToDb(m_gainImbOutput * m_gainImbOutput);
                //============================

                mPeakCdeResult = AveragingRemove.DoAverage(eh.mPeakCdeResult, mPeakCdeResult, count, AveragingMethod.MaxHold);
                // Exact equality means the code level and index are taken from this measurement
                // only when its CDE became, or tied, the held peak. On a tie, the later
                // measurement's channel wins.
                if (mPeakCdeResult == eh.mPeakCdeResult)
                {
                    mPeakCdeCodeLevelResult = eh.mPeakCdeCodeLevelResult;
                    mPeakCdeCodeIndexResult = eh.mPeakCdeCodeIndexResult;
                }
                mPeakActiveCdeResult = AveragingRemove.DoAverage(eh.mPeakActiveCdeResult, mPeakActiveCdeResult, count, AveragingMethod.MaxHold);
                // The peak active CDE code level and index are taken in the same way as for peak
                // CDE.
                if (mPeakActiveCdeResult == eh.mPeakActiveCdeResult)
                {
                    mPeakActiveCdeCodeLevelResult = eh.mPeakActiveCdeCodeLevelResult;
                    mPeakActiveCdeCodeIndexResult = eh.mPeakActiveCdeCodeIndexResult;
                }
                mNumberActiveChannelsResult = AveragingRemove.DoAverage(eh.mNumberActiveChannelsResult, mNumberActiveChannelsResult, count, AveragingMethod.Linear); // Changed to linear from AVG ON to support IR Histogram 9/22/17
                // Truncation toward zero happens on every iteration, so the next iteration
                // averages against the truncated value. For example, a running 2.7 becomes 2.
                mNumberActiveChannelsResult = Math.Truncate(mNumberActiveChannelsResult);
                
                mTimeOffsetResult = AveragingRemove.DoAverage(eh.mTimeOffsetResult, mTimeOffsetResult, count, AveragingMethod.Linear);
            }
        }

        #region "Support functions"

        /// <summary>
        /// Helper function to clamp outputs to floor and convert to dB.
        /// </summary>
        private double TranslateVoltSqrToDb(double voltSqrVal)
        {
            //min clamp that avoids (approximately) log(0) = -inf;
            if (voltSqrVal < 2.5e-15) {
                // A floor of 2.5e-15 gives 10·log10(2.5e-15) ≈ -146.0 dB, so zero or negative
                // inputs return that value instead of -infinity or NaN. A NaN input fails the
                // comparison and comes back as NaN.
                voltSqrVal = 2.5e-15;
            }
            double translatedVal = 10 * Math.Log10(voltSqrVal);
            
            return translatedVal;
        }

        #endregion

        protected override bool SetupMeasEngine()
        {
            bool fIsSetupOk = true;
            // The radio device is read once and decides below whether MBDFlag comes from the
            // variables.
            RadioDevice radioDevice = this.RadioDevice;

            // The as-cast gives null for another engine type, and the first property assignment
            // would then throw NullReferenceException.
            TdscdmaModAccMeasEngine meEngine = (mMeasEngine as TdscdmaModAccMeasEngine);

            //GenericMeasEngine.cs setup
            meEngine.DisableFilterDelayTruncation = (bool)m_Variables["DisableFilterDelayTruncation"].Value;
            
            //TdscdmaModAccMeasEngine.vb setup
            meEngine.Alpha = (float)m_Variables["Alpha"].Value;
            // Each variable is unboxed with a cast that must match the stored type exactly. For
            // example, a boxed double where float is expected throws InvalidCastException, and
            // setup stops at that line.
            meEngine.SignalChipRate = (float)m_Variables["SignalChipRate"].Value;
            meEngine.SpectralInversion = (bool)m_Variables["SpectralInversion"].Value;
            meEngine.Enable8PSKFeatures = (bool)m_Variables["Enable8PSKFeatures"].Value;
            meEngine.EnableHSDPAFeatures = (bool)m_Variables["EnableHSDPAFeatures"].Value; //HS-DSCH Feature
            meEngine.ModFormatIDMode = (int)m_Variables["ModFormatIDMode"].Value;
            meEngine.ModFormatUserEntryV = (int[])m_Variables["ModFormatUserEntryV"].Value;


            //extra acquisition margin is written to buffer to deal with arb->amu time differences
            int adjAcqLenInMsec = (int)Math.Floor((this.AnalysisInterval - TDSCDMA_MODACC_ACQUISITION_MARGIN) / TDSCDMA_MODACC_SUBFRAME_LENGTH_INSECOND);
            // Subtracting the margin and flooring gives the number of whole 5 ms subframes left. A
            // 20 ms interval gives (0.020 - 0.00555) / 0.005 = 2.89, so 2. Any interval under
            // 10.55 ms gives 0 or less and is raised to 1.
            if (adjAcqLenInMsec < 1) {
                meEngine.TdscdmaSubFrameNumberUnderTest = 1; //need subframe count to be at least 1
            }
            else
            {
                meEngine.TdscdmaSubFrameNumberUnderTest = adjAcqLenInMsec; //AnalysisInterval is suppose to equal to frame numbers x 5 ms per frame
            }


            meEngine.TdscdmaSubFrameUnderTest = (int)m_Variables["TdscdmaSubFrameUnderTest"].Value;
            meEngine.TdscdmaSlotUnderTest = (string)m_Variables["TdscdmaSlotUnderTest"].Value;

            meEngine.TdscdmaMaxUserNum = (int)m_Variables["TdscdmaMaxUserNum"].Value;

            meEngine.ActiveIDThresholdSettingMode = (int)m_Variables["ActiveIDThresholdSettingMode"].Value;

            meEngine.ActiveIDPowerThreshold = (float)m_Variables["ActiveIDPowerThreshold"].Value;

            meEngine.TdscdmaScrambleCodeID = (int)m_Variables["TdscdmaScrambleCodeID"].Value;
            meEngine.TdscdmaBaseMidAmbleID = (int)m_Variables["TdscdmaBaseMidAmbleID"].Value;
            meEngine.PhaseRotateEstimateFlag = (bool)m_Variables["phaseRotateEstimateFlag"].Value;
            //TdscdmaModAccMeasEngine.vb setup 2
            meEngine.FrequencyReference = (int)m_Variables["FrequencyReference"].Value;
            meEngine.UpDnSwitchPoint = (int)m_Variables["UpDnSwitchPoint"].Value;
            meEngine.TdscdmaDLPilotID = (int)m_Variables["TdscdmaDLPilotID"].Value;
            meEngine.EvmIncludingIQOffset = (bool)m_Variables["EvmIncludingIQOffset"].Value;
            meEngine.UseMultiChannelEstimator = (bool)m_Variables["UseMultiChannelEstimator"].Value;
            meEngine.ActiveIDMode = (int)m_Variables["ActiveIDMode"].Value;
            meEngine.ActiveStatusV = (int[])m_Variables["ActiveStatusV"].Value;

            meEngine.MidambleShiftPowerMode = (int)m_Variables["MidambleShiftPowerMode"].Value;
            meEngine.MidambleShiftsCodeChannelEntryV = (int[])m_Variables["MidambleShiftsCodeChannelEntryV"].Value;

            meEngine.PhaseRotateCodeChannelEntryV = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
            meEngine.TdscdmaMidAmbleDerivationDirection = (bool)m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
            meEngine.TdscdmaSubFrameBoundaryStart = (int)m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
            meEngine.TdscdmaSubFrameOffset = (int)m_Variables["TdscdmaSubFrameOffset"].Value;
            meEngine.TdscdmaSOADLPilotID = (int)m_Variables["TdscdmaSOADLPilotID"].Value;
            meEngine.TdscdmaULPilotID = (int)m_Variables["TdscdmaULPilotID"].Value;

            meEngine.TdscdmaRelativeTimingReference = (int)m_Variables["TdscdmaRelativeTimingReference"].Value;

            meEngine.TdscdmaMaxUserNum0 = (int)m_Variables["TdscdmaMaxUserNum0"].Value;
            meEngine.TdscdmaMaxUserNum1 = (int)m_Variables["TdscdmaMaxUserNum1"].Value;
            meEngine.TdscdmaMaxUserNum2 = (int)m_Variables["TdscdmaMaxUserNum2"].Value;
            meEngine.TdscdmaMaxUserNum3 = (int)m_Variables["TdscdmaMaxUserNum3"].Value;
            meEngine.TdscdmaMaxUserNum4 = (int)m_Variables["TdscdmaMaxUserNum4"].Value;
            meEngine.TdscdmaMaxUserNum5 = (int)m_Variables["TdscdmaMaxUserNum5"].Value;
            meEngine.TdscdmaMaxUserNum6 = (int)m_Variables["TdscdmaMaxUserNum6"].Value;

            meEngine.ActiveSlotThresholdIndB = (float)m_Variables["ActiveSlotThresholdIndB"].Value;

            meEngine.NoPilot = (bool)m_Variables["NoPilot"].Value;

            // The variable key is spelled TdscdmaMultiCarrierFilterOn, which differs in case from
            // the engine property it sets.
            meEngine.TDSCDMAMultiCarrierFilterOn = (bool)m_Variables["TdscdmaMultiCarrierFilterOn"].Value;

            //TdscdmaModAccMeasEngine.vb setup 3
            meEngine.MidambleShiftMode = (int)m_Variables["MidambleShiftMode"].Value;
            meEngine.MidambleShiftsUserEntryV = (int[])m_Variables["MidambleShiftsUserEntryV"].Value;

            meEngine.FrameTriggerOn = (bool)m_Variables["FrameTriggerOn"].Value;
            meEngine.FrameTriggerDelayInSeconds = (float)m_Variables["FrameTriggerDelayInSeconds"].Value;

            meEngine.CarrierFreqShiftFlag = (bool)m_Variables["CarrierFreqShiftFlag"].Value;
            meEngine.CarrierFreqOffset = (float)m_Variables["CarrierFreqOffset"].Value;

            meEngine.AnalysisSubFrame = (int)m_Variables["AnalysisSubFrame"].Value;

            meEngine.TdTimeSlot = (int)m_Variables["TdTimeSlot"].Value;
            meEngine.Normalize = (bool)m_Variables["Normalize"].Value;
            meEngine.SpreadCodeLen = (int)m_Variables["SpreadCodeLen"].Value;
            meEngine.CodeChannel = (int)m_Variables["CodeChannel"].Value;


            // MBDFlag reads its variable only on the A89600 radio device. On every other device it
            // is forced to false and the variable is never read.
            if (radioDevice == RadioDevice.A89600) {
                meEngine.MBDFlag = (bool)m_Variables["Advanced Tdscdma Evm Fast Algorithm"].Value;
           }
            else {
                meEngine.MBDFlag = false;
            }
            // The remaining advanced flags are read on every device.
            meEngine.PreFrequencyFlag = (bool)m_Variables["Advanced Tdscdma Evm PreFrequency Estimation Flag"].Value;
            meEngine.ContinuousBurstMode = (bool)m_Variables["Advanced Tdscdma Evm Continuous Burst Mode"].Value;

            // Both analysis offset values come from the base descriptor rather than from the
            // variables. AnalysisOffset is set through the base engine reference.
            meEngine.AnalysisOffsetTruncateCorr = this.AnalysisOffsetTruncateCorr;
            mMeasEngine.AnalysisOffset = this.AnalysisOffset;

            fIsSetupOk = true;

            // Returns true whenever every assignment above succeeds. A failed cast throws instead
            // of returning false.
            return fIsSetupOk;
        }

        public override bool CalculatePassFailTestResults()
        {
            IVariables vars = m_Variables;
            // Limits are looked up by their display names, and each is unboxed as a double.
            double RmsEvmLimit = ((double)vars["TDSCDMA MODACC RMS EVM Limit"].Value);
            double PeakEvmLimit = ((double)vars["TDSCDMA MODACC Peak EVM Limit"].Value);
            double RhoLimit = ((double)vars["TDSCDMA MODACC Rho (Composite) Limit"].Value);
            double PeakCdeLimit = ((double)vars["TDSCDMA MODACC Peak CDE Limit"].Value);
            double FreqErrorLimit = ((double)vars["TDSCDMA MODACC Freq Error Limit"].Value);


            // determine overall meas pass fail value
            bool fRho = Rho < RhoLimit;
            // Rho fails when below its limit; the other tests fail when above theirs. Any
            // comparison with NaN is false, so a NaN result counts as passing its test.
            bool fRmsEvm = RmsEvm > RmsEvmLimit;
            bool fPeakEvm = PeakEvm > PeakEvmLimit;
            bool fPeakCde = PeakCde > PeakCdeLimit;
            // The limit is per MHz of mFrequency. A 0.05 limit at 2.01e9 Hz allows 0.05 × 2010 =
            // 100.5 Hz, so an error of -120 Hz fails because its absolute value exceeds that.
            double frequencyErrorLimitInHz = FreqErrorLimit * (mFrequency / 1E6);   // freq error limit is per MHz
            bool fFreqError = frequencyErrorLimitInHz < Math.Abs(FrequencyError);
            // The measurement fails overall when any one of the five tests fails.
            bool fFail = fRho | fRmsEvm | fPeakEvm | fPeakCde | fFreqError;

            // display pass fail values
            this.PassFailRho = Convert.ToDouble(fRho);
            this.PassFailEvmRms = Convert.ToDouble(fRmsEvm);
            this.PassFailEvmPeak = Convert.ToDouble(fPeakEvm);
            this.PassFailPeakCde = Convert.ToDouble(fPeakCde);
            this.PassFailFreqError = Convert.ToDouble(fFreqError);
            base.mMeasOverallPassFail = Convert.ToDouble(fFail);
            // Returns true when the measurement failed.
            return fFail;
        }
    }
}
