/*
 * Averages one numbered trace at a time into buffers held by an IAcpArraySegmentVariables
 * instance, processing only the points that became valid since the previous call. AverageTrace
 * resizes the stored and averaged buffers to the incoming length and updates StoredAveragedTraces
 * by plain copy, max hold, min hold or log-power averaging. It then copies the same range into
 * AveragedTraces. PreviousValidNumberOfPoints carries the start of the next range between calls,
 * and it returns to zero when an acquisition completes or Initialize runs.
 */
using System;


namespace Agilent.SA.MAC
{
	/// <summary>
	/// Averages swept traces point by point according to the selected average type.
	/// </summary>
	public class TraceManipulator
	{
		private IAcpArraySegmentVariables AcpArraySegmentVariables { get; set;}
		/// <summary>
		/// A single cursor that is shared by every traceNum.
		/// </summary>
		public int PreviousValidNumberOfPoints { get; set; }

		public TraceManipulator(IAcpArraySegmentVariables acpArraySegmentVariables)
		{
			AcpArraySegmentVariables = acpArraySegmentVariables;
		}

		public void Initialize()
		{
			PreviousValidNumberOfPoints = 0;
		}

		/// <summary>
		/// Works on the indexes from PreviousValidNumberOfPoints up to currentValidNumberOfPoints.
		/// For example, a call with 400 valid points processes 0 to 399, and a following completed
		/// call with 800 processes 400 to 799 and resets the cursor to 0. An averageCount of 1
		/// marks the first trace.
		/// </summary>
		public void AverageTrace(int traceNum, bool isAcqCompleted, Agilent.Common.MemoryManager.IArraySegmentExWrapper<float> sweptData, int currentValidNumberOfPoints, int averageCount, int averageNumber, bool averageState, Aclr.AverageModeSelection averageMode, Aclr.AverageTypeSelection averageType)
		{
			int numPoints = sweptData.Length;

			if (averageState && averageType == Aclr.AverageTypeSelection.Average)
			{
				// The linear buffers are sized only when averaging is on with the Average type.
				if( AcpArraySegmentVariables.LinAcquiredTraces[traceNum].Length != numPoints)
				{
					AcpArraySegmentVariables.LinAcquiredTraces[traceNum].Resize(numPoints);
				}

				if( AcpArraySegmentVariables.LinSummedTraces[traceNum].Length != numPoints)
				{
					AcpArraySegmentVariables.LinSummedTraces[traceNum].Resize(numPoints);
				}

				if( AcpArraySegmentVariables.LinAveragedTraces[traceNum].Length != numPoints)
				{
					AcpArraySegmentVariables.LinAveragedTraces[traceNum].Resize(numPoints);
				}
			}

			if (AcpArraySegmentVariables.StoredAveragedTraces[traceNum].Length != numPoints)
			{
				AcpArraySegmentVariables.StoredAveragedTraces[traceNum].Resize(numPoints);
			}

			if (AcpArraySegmentVariables.AveragedTraces[traceNum].Length != numPoints)
			{
				AcpArraySegmentVariables.AveragedTraces[traceNum].Resize(numPoints);
			}

			// With averaging off, the type is ignored and the new points are copied straight
			// through.
			if (!averageState || averageType == Aclr.AverageTypeSelection.NonAverage)
			{
				for (int index = PreviousValidNumberOfPoints; index < currentValidNumberOfPoints; index++)
				{
					AcpArraySegmentVariables.StoredAveragedTraces[traceNum][index] = sweptData[index];
				}
			}
			else if (averageType == Aclr.AverageTypeSelection.MaxHold)
			{
				for (int index = PreviousValidNumberOfPoints; index < currentValidNumberOfPoints; index++)
				{
					// A count of 1 overwrites whatever an earlier run left, so the hold starts
					// afresh.
					if (averageCount == 1 || sweptData[index] > AcpArraySegmentVariables.StoredAveragedTraces[traceNum][index])
					{
						AcpArraySegmentVariables.StoredAveragedTraces[traceNum][index] = sweptData[index];
					}
				}
			}
			else if (averageType == Aclr.AverageTypeSelection.MinHold)
			{
				for (int index = PreviousValidNumberOfPoints; index < currentValidNumberOfPoints; index++)
				{
					if (averageCount == 1 || sweptData[index] < AcpArraySegmentVariables.StoredAveragedTraces[traceNum][index])
					{
						AcpArraySegmentVariables.StoredAveragedTraces[traceNum][index] = sweptData[index];
					}
				}
			}
			else // Assume Log averaging
			{
				// first convert to linear data
				for (int index = 0; index < numPoints; index++)
				{
					// The whole trace is converted, not just the new range, and infinite or NaN
					// readings keep the previous linear value; for example, -30 dB becomes 0.001.
					if (!double.IsInfinity(sweptData[index]) && !Double.IsNaN(sweptData[index]))
					{
						AcpArraySegmentVariables.LinAcquiredTraces[traceNum][index] = (float)Math.Pow(10.0, (sweptData[index] / 10.0));
					}
				}

				// now average linear data
				bool doExpAverage = (((averageCount - 1) >= averageNumber) && averageMode == Aclr.AverageModeSelection.EXP);
				// Exponential averaging starts once averageNumber traces have been summed. With
				// averageNumber 10, the 11th trace subtracts the running average from the sum,
				// adds the new value and divides by 10. Before that, or in the other mode, the sum
				// is divided by averageCount.
				for (int index = PreviousValidNumberOfPoints; index < currentValidNumberOfPoints; index++)
				{
					if (averageCount == 1)
					{
						AcpArraySegmentVariables.LinSummedTraces[traceNum][index] = AcpArraySegmentVariables.LinAcquiredTraces[traceNum][index];
					}
					else
					{
						if (doExpAverage)
						{
							AcpArraySegmentVariables.LinSummedTraces[traceNum][index] -= AcpArraySegmentVariables.LinAveragedTraces[traceNum][index];
						}
						AcpArraySegmentVariables.LinSummedTraces[traceNum][index] += AcpArraySegmentVariables.LinAcquiredTraces[traceNum][index];
					}

					// Averaging is done on linear power and then converted back, so 0.001 and
					// 0.003 average to 0.002, about -26.99 dB, not the mean of the two dB values.
					AcpArraySegmentVariables.LinAveragedTraces[traceNum][index] = AcpArraySegmentVariables.LinSummedTraces[traceNum][index] / (doExpAverage ? averageNumber : averageCount);

					// now convert Linear Averaged to Log Averaged for Amplitude
					AcpArraySegmentVariables.StoredAveragedTraces[traceNum][index] = (float)(10.0 * Math.Log10(AcpArraySegmentVariables.LinAveragedTraces[traceNum][index]));
				}
			}

			// Only the newly processed range is copied into AveragedTraces.
			for (int index = PreviousValidNumberOfPoints; index < currentValidNumberOfPoints; index++)
			{
				AcpArraySegmentVariables.AveragedTraces[traceNum][index] = AcpArraySegmentVariables.StoredAveragedTraces[traceNum][index];
			}

			// A completed acquisition resets the cursor, so the next sweep starts at point 0.
			PreviousValidNumberOfPoints = (isAcqCompleted ? 0 : currentValidNumberOfPoints);
		}
	}
}
