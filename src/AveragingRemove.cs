using System;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Running-average helper: folds one new reading into the value accumulated over the previous
	/// count-1 readings.
	/// </summary>
	internal class AveragingRemove
	{
		internal static double DoAverage(double input,
				double averaged,
				int count,
				AveragingMethod averagingMethod)
		{
			// count 1 seeds the result with the reading (its magnitude for AbsLinear), so a hold
			// or average starts from the first value.
			if (count == 1)
			{   // First time through
				averaged = (averagingMethod == AveragingMethod.AbsLinear) ? Math.Abs(input) : input;
			}
			else
			{
				if (averagingMethod == AveragingMethod.Linear)
				{
					if (count <= 0) {
						averaged = Double.NegativeInfinity;
					} else {
						averaged = ((count-1) * averaged + input) / count;
					}
				}
				else if (averagingMethod == AveragingMethod.Logarithmic)
				{
					// Inputs are treated as dB; averaging in linear power then converting back.
					// Example: 0 dB and 10 dB at count 2 give powers 1 and 10, mean 5.5, result
					// about 7.4 dB, not 5 dB.
					double inputPower    = Math.Pow(10.0, input/10.0);
					double averagedPower = Math.Pow(10.0, averaged/10.0);
					averagedPower = ((count-1) * averagedPower + inputPower) / count;
					averaged = 10.0 * Math.Log10(averagedPower);
				}
				else if (averagingMethod == AveragingMethod.LastValue)
				{
					averaged = input;
				}
				else if (averagingMethod == AveragingMethod.MinHold)
				{
					if (count <= 1 || input < averaged)
						averaged = input;
				}
				else if (averagingMethod == AveragingMethod.MaxHold)
				{
					if (count <= 1 || input > averaged)
						averaged = input;
				}
				else if (averagingMethod == AveragingMethod.AbsLinear)
				{
					if (count <= 0) {
						averaged = Double.NegativeInfinity;
					} else {
						averaged = ((count-1) * averaged + Math.Abs(input)) / count;
					}
				}
				else if (averagingMethod == AveragingMethod.AbsMinHold)
				{
					// Replacements keep the signed reading, so the hold reports the extreme
					// with its sign, as the callers show it.
					if (count <= 1)
					{
						averaged = Math.Abs(input);
					}
					else if (Math.Abs(input) < Math.Abs(averaged))
					{
						averaged = input;
					}
				}
				else if (averagingMethod == AveragingMethod.AbsMaxHold)
				{
					if (count <= 1)
				    {
						averaged = Math.Abs(input);
				    }
					else if (Math.Abs(input) > Math.Abs(averaged))
					{
						averaged = input;
					}
				}
			}
			return averaged;
		}
	}
}
