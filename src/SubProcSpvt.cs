using System;
using System.Collections;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	public class SubProcSpvt
	{
		/// <summary>
		/// Chips in one slot; with spread code length 16 this gives 704/16 = 44 symbols.
		/// </summary>
		private const int CHIPS_ONE_SLOT = 704;
		public static void CalcResults(bool justDidMeasGo, int spvtPointsPerSymbol,
			Hashtable outputData, IVariables variables)
		{
			// Get spread code length
			int spreadCodeLength = (int)variables["Spread Code Length"].Value;
			// A spread code length of 0 throws DivideByZeroException here.
			int numOfSymbols = CHIPS_ONE_SLOT / spreadCodeLength;

			int numOfChipsPerChip = 0;

			// Create references to variable ArraySegments and check for non-null references
			ArraySegmentEx<float> calculatedSymbolPowerVsTimeV = variables["CalculatedSymbolPowerVsTimeV"].Value as ArraySegmentEx<float>;
			if (calculatedSymbolPowerVsTimeV == null) return;
			ArraySegmentEx<float> calculatedSymbolPowerVsTimeDispV = variables["CalculatedSymbolPowerVsTimeDispV"].Value as ArraySegmentEx<float>;
			if (calculatedSymbolPowerVsTimeDispV == null) return;
			ArraySegmentEx<float> calculatedSymbolPowerVsTimeBebopV = variables["CalculatedSymbolPowerVsTimeBebopV"].Value as ArraySegmentEx<float>;
			if (calculatedSymbolPowerVsTimeBebopV == null) return;
			ArraySegmentEx<float> calculatedChipPowerVsTimeV = variables["CalculatedChipPowerVsTimeV"].Value as ArraySegmentEx<float>;
			if (calculatedChipPowerVsTimeV == null) return;
			ArraySegmentEx<float> calculatedChipPowerVsTimeBebopV = variables["CalculatedChipPowerVsTimeBebopV"].Value as ArraySegmentEx<float>;
			if (calculatedChipPowerVsTimeBebopV == null) return;

			// Clear variables if no measure performed
			if (!justDidMeasGo)
			{
				calculatedSymbolPowerVsTimeV.Resize(0);
				calculatedSymbolPowerVsTimeDispV.Resize(0);
				calculatedSymbolPowerVsTimeBebopV.Resize(0);
				calculatedChipPowerVsTimeV.Resize(0);
				calculatedChipPowerVsTimeBebopV.Resize(0);
				return;
			}

			// Get descrambled points per CHIP from the measurement
			TdMacUitilities.GetBebopIntValue(outputData, ref numOfChipsPerChip, "descrambledPointsPerChip");
			// A missing or negative point count becomes 0, which empties the chip trace.
			if (numOfChipsPerChip <= 0)
			{
				numOfChipsPerChip = 0;
			}

			// Each result is copied into its own buffer before the dB conversion, so the source
			// data stays in V² or volts.
			CopyAndAdjustSize(calculatedSymbolPowerVsTimeV, calculatedSymbolPowerVsTimeBebopV, numOfSymbols);
			CopyAndAdjustSize(calculatedChipPowerVsTimeV, calculatedChipPowerVsTimeBebopV, CHIPS_ONE_SLOT * numOfChipsPerChip);

			// Convert the trace from V²rms to dBm
			double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();
			for (int sampCount = 0; sampCount < calculatedSymbolPowerVsTimeV.Length; sampCount++)
			{
				double voltsSqrValue = (double)calculatedSymbolPowerVsTimeV[sampCount];
				calculatedSymbolPowerVsTimeV[sampCount] = (float)Utilities.TranslateVoltSqrToDb(
					voltsSqrValue, false, 0.0, voltsSqToDbm);
			}
			// The chip values are volts, so they are squared here; the symbol values are already
			// V².
			for (int sampCount = 0; sampCount < calculatedChipPowerVsTimeV.Length; sampCount++)
			{
				double voltsValue = (double)calculatedChipPowerVsTimeV[sampCount];
				double voltsSqrValue = voltsValue * voltsValue;
				calculatedChipPowerVsTimeV[sampCount] = (float)Utilities.TranslateVoltSqrToDb(
					voltsSqrValue, false, 0.0, voltsSqToDbm);
			}

			// Each symbol power repeats spvtPointsPerSymbol times, making a stepped display trace.
			calculatedSymbolPowerVsTimeDispV.Resize(numOfSymbols * spvtPointsPerSymbol);
			for (int symbolCount = 0; symbolCount < numOfSymbols; symbolCount++)
			{
				float nowPower = calculatedSymbolPowerVsTimeV[symbolCount];
				for (int pw = symbolCount * spvtPointsPerSymbol; pw < (symbolCount + 1) * spvtPointsPerSymbol; pw++)
				{
					calculatedSymbolPowerVsTimeDispV[pw] = nowPower;
				}
			}
		}

		// Copy the values from source array to destination array,
		// and change the array size w.r.t the specified value
		// @argument
		// destArray		:	Destination array of type ArraySegmentEx<float>
		// srcArray		:	Source array of type ArraySegmentEx<float>
		// length		:	Length after resize
		private static void CopyAndAdjustSize(ArraySegmentEx<float> destArray, ArraySegmentEx<float> srcArray, int length)
		{
			// Missing source samples are padded with 0, so the destination is always exactly
			// length long.
			destArray.Resize(length);
			for(int i = 0; i < length; i++)
			{
				// The point should be filled with 0 in case the source array has
				// insufficient number of elements
				if(i < srcArray.Length)
				{
					destArray[i] = srcArray[i];
				}
				else
				{
					destArray[i] = 0.0f;
				}
			}
		}
	}
}
