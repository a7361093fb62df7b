/*
 * A CDMA2k calc engine built on BebopCalcEngine. Setup first runs the base copy of the capture,
 * then reads SampleInterval, updates the sampling frequency and forces Bebop reinitialization only
 * when that frequency changes, and passes the trigger interpolator time on through ParameterData.
 * AverageResults then takes the scalar results from the Bebop output table. It corrects and wraps
 * the time offset, and folds each value into CalcEngineOutputData with linear or max-hold
 * averaging. When the handler reports an error it writes NaN to every result instead.
 */
using System;
using System.Collections;
using Bebop;
using Agilent.SA.Dsp;
using Agilent.SA.MAC;
using Agilent.SA.InstrumentManagement;



namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Calc engine for CDMA2k measurements.
    /// </summary>
    public class BebopCalcEngineCdma2k : BebopCalcEngine
    {
		#region Constructors

		public BebopCalcEngineCdma2k()
		{
		}

		/// <summary>
		/// The base copy constructor does not carry SampleInterval, so it is copied here.
		/// ParameterData and CalcEngineOutputData are assigned by reference in the base, so clones
		/// share those tables.
		/// </summary>
		protected BebopCalcEngineCdma2k(BebopCalcEngineCdma2k original)
			: base(original)
		{
			this.SampleInterval = original.SampleInterval;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Order matters: base.Setup sets TriggerInterpolatorTime, which is then written into
		/// ParameterData.
		/// </summary>
		internal override void Setup(IMacEngine handler)
		{
			base.Setup(handler);
			SetupSamplingFrequency(handler);
			this.ParameterData["TriggerInterpolatorTimeSr"] = this.TriggerInterpolatorTime;
		}

		internal virtual void SetupSamplingFrequency(IMacEngine handler)
		{
			this.SampleInterval = (double)handler.Variables["SampleInterval"].Value;

			// A zero or negative interval leaves the sampling frequency unchanged and avoids a
			// division by zero.
			if (this.SampleInterval > 0.0)
			{
				double samplingFrequency = 1.0 / this.SampleInterval;

				// ParameterData must already hold a double under this key for the unboxing cast.
				// For example, an interval of 1e-7 s gives 1e7 Hz, and the handler is
				// reinitialized only if the stored value differs.
				if ((double)this.ParameterData["samplingFrequency"] != samplingFrequency)
				{
					this.ParameterData["samplingFrequency"] = samplingFrequency;
					this.BebopHandler.ForceInitialization();
				}
			}
		}

		/// <summary>
		/// averageCount is -1 when averaging is off, or the running count when it is on. Every key
		/// read below must be present with exactly the unboxed type.
		/// </summary>
		protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
		{
			double newRmsEvm = (double)bebopOutputData["globalRmsEVM"];
			double newPeakEvm = (double)bebopOutputData["globalPeakEVM"];
			double newRmsMagnitudeError = (double)bebopOutputData["globalRmsMagnitudeError"];
			double newRmsPhaseError = (double)bebopOutputData["globalRmsPhaseError"];
			double newIQOffset = (double)bebopOutputData["globalIQOffset"];
			double newRmsFrequencyError = (double)bebopOutputData["globalRmsFrequencyError"];
			double newRho = (double)bebopOutputData["globalRho"];

			// handle peak code domain
			float tempCdeValue = (float)bebopOutputData["peakCdeValue"];
			int newCdeCodeIndex = (int)bebopOutputData["peakCdeCodeIndex"];
			int newActiveChannels = (int)bebopOutputData["numActiveChannels"];
			double timeOffset = (double)bebopOutputData["timeOffset"];
			// The peak code domain value is converted to dB before max-hold, so peaks are compared
			// in dB.
			double newCdeValue = MathUtilities.LinearPowerToDb(tempCdeValue);

			// current version firmware not support sr calc yet, so need eng adjust the time offset to make data ok
			// in next version firmware, we will get sr calc time offset result, and no more eng adjustment will needed
			timeOffset -= (this.TriggerInterpolatorTime + 5e-05) * (1e6); // in us
			timeOffset = Math.IEEERemainder(timeOffset, 26666.666666666668);       //will be in the range -(chltm/2) to +(chltm/2)

			if (timeOffset < (-13333.333333333334))
				timeOffset += 26666.666666666668;
			else if (timeOffset > (13333.333333333334))
				timeOffset -= 26666.666666666668;


			int pnOffset = (int)ParameterData["pnOffset"];
			// Each PN step is one 512th of the period; for example, pnOffset 10 gives about 520.83
			// us.
			double pnOffsetTime = pnOffset * (26666.666666666668 / 512); // in us, 1 pn = 52.08 us

			timeOffset -= pnOffsetTime;

			// The offset is wrapped again after the PN shift, so the stored value stays within
			// about ±13333.33 us.
			timeOffset = Math.IEEERemainder(timeOffset, 26666.6666667);       //will be in the range -(chltm/2) to +(chltm/2)

			if (timeOffset < (-13333.33333335))
				timeOffset += 26666.6666667;
			else if (timeOffset > (13333.33333335))
				timeOffset -= 26666.6666667;

            // handle the error status
            // always add new status into the old status
            ErrorStatusBits status = ErrorStatusBits.NoError;
            // Any nonzero handler error marks this record as a sync error.
            if (this.BebopHandler.Error != 0)
            {
                status = ErrorStatusBits.SyncError;
            }

			// calc the input average count
			int averageCountIn = averageCount + 1;
			// no average mode
			if (averageCountIn <= 0)
				averageCountIn = 1;

			// if find error, set results to NaN
			if (status != ErrorStatusBits.NoError)
			{
				// On error every result, including the code index and the channel count, is stored
				// as a double NaN.
				this.CalcEngineOutputData["globalRmsEVM"] = double.NaN;
				this.CalcEngineOutputData["globalPeakEVM"] = double.NaN;
				this.CalcEngineOutputData["globalRmsMagnitudeError"] = double.NaN;
				this.CalcEngineOutputData["globalRmsPhaseError"] = double.NaN;
				this.CalcEngineOutputData["globalIQOffset"] = double.NaN;
				this.CalcEngineOutputData["globalRmsFrequencyError"] = double.NaN;
				this.CalcEngineOutputData["globalRho"] = double.NaN;
				this.CalcEngineOutputData["peakCdeValue"] = double.NaN;
				this.CalcEngineOutputData["peakCdeCodeIndex"] = double.NaN;
				this.CalcEngineOutputData["numActiveChannels"] = double.NaN;
				this.CalcEngineOutputData["timeOffset"] = double.NaN;
			}
			else
			{
				// averageCountIn is 1 for the first record and in no-average mode (-1 + 1 = 0,
				// clamped to 1); a running count of 3 gives 4. Previous values are unboxed as
				// double, so each key must already hold a double.
				this.CalcEngineOutputData["globalRmsEVM"] = AveragingRemove.DoAverage(newRmsEvm, (double)this.CalcEngineOutputData["globalRmsEVM"], averageCountIn, AveragingMethod.Linear);
				this.CalcEngineOutputData["globalPeakEVM"] = AveragingRemove.DoAverage(newPeakEvm, (double)this.CalcEngineOutputData["globalPeakEVM"], averageCountIn, AveragingMethod.MaxHold);
				this.CalcEngineOutputData["globalRmsMagnitudeError"] = AveragingRemove.DoAverage(newRmsMagnitudeError, (double)this.CalcEngineOutputData["globalRmsMagnitudeError"], averageCountIn, AveragingMethod.Linear);
				this.CalcEngineOutputData["globalRmsPhaseError"] = AveragingRemove.DoAverage(newRmsPhaseError, (double)this.CalcEngineOutputData["globalRmsPhaseError"], averageCountIn, AveragingMethod.Linear);
				this.CalcEngineOutputData["globalIQOffset"] = AveragingRemove.DoAverage(newIQOffset, (double)this.CalcEngineOutputData["globalIQOffset"], averageCountIn, AveragingMethod.Linear);
				this.CalcEngineOutputData["globalRmsFrequencyError"] = AveragingRemove.DoAverage(newRmsFrequencyError, (double)this.CalcEngineOutputData["globalRmsFrequencyError"], averageCountIn, AveragingMethod.Linear);
				this.CalcEngineOutputData["globalRho"] = AveragingRemove.DoAverage(newRho, (double)this.CalcEngineOutputData["globalRho"], averageCountIn, AveragingMethod.Linear);

				this.CalcEngineOutputData["peakCdeValue"] = AveragingRemove.DoAverage(newCdeValue, (double)this.CalcEngineOutputData["peakCdeValue"], averageCountIn, AveragingMethod.MaxHold);
				// The index is replaced only when this record's peak equals the held maximum. The
				// conditional promotes the int index to double, so the next cast to double
				// succeeds.
				this.CalcEngineOutputData["peakCdeCodeIndex"] = ((double)this.CalcEngineOutputData["peakCdeValue"] == newCdeValue) ? newCdeCodeIndex : (double)this.CalcEngineOutputData["peakCdeCodeIndex"];
				this.CalcEngineOutputData["numActiveChannels"] = AveragingRemove.DoAverage(newActiveChannels, (double)this.CalcEngineOutputData["numActiveChannels"], averageCountIn, AveragingMethod.NotApplicable);

				this.CalcEngineOutputData["timeOffset"] = AveragingRemove.DoAverage(timeOffset, (double)this.CalcEngineOutputData["timeOffset"], averageCountIn, AveragingMethod.Linear);
			}

			// Setting error status
			this.ErrorStatus |= status;
		}

		#endregion

		#region Misc. (ICloneable, overrides)

		/// <summary>
		/// Returns the derived type, so the copy keeps SampleInterval.
		/// </summary>
		public override object Clone()
		{
			return new BebopCalcEngineCdma2k(this);
		}
		#endregion
    }

}
