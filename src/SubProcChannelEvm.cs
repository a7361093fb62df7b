/*
 * Turns the demodulation engine's output table into channel EVM results and writes them into the
 * variable store: RMS and peak EVM, magnitude error and phase error with their peak positions, the
 * detected modulation mode, and a phase offset in degrees. After a fresh measurement, CalcResults
 * copies these scalars and maps the format code to a bits-per-symbol count. It passes that count
 * to CreateIQTrace, which builds constellation traces from the interleaved decision and reference
 * points already held in the variables. Without a measurement, ClearResults writes sentinel values
 * and shrinks every related vector to zero length.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;


namespace Agilent.SA.MAC
{	
    public class SubProcChannelEvm
	{
        /// <summary>
        /// Modulation format the demodulation engine reports in "ModulationFormatOnAnalysis", in
        /// order QPSK, 8PSK, 16QAM, 64QAM.
        /// </summary>
        private enum ModulationFormat
        {
            ModulationFormatOQPSK = 0,
            ModulationFormatOQAM = 1,
            ModulationFormatPi4DQPSK = 2,
            ModulationFormat32QAM = 3
        }

        /// <summary>
        /// Value stored in "CalculatedModMode" for each detected format (int.MinValue: none).
        /// </summary>
        private enum ModulationFormat_Enum
        {
            ModulationFormatOQPSK = 0,
            ModulationFormatOQAM = 1,
            ModulationFormatPi4DQPSK = 2,
            ModulationFormat32QAM = 3
        }

        // ======================================================================================
        // Populate the Channel EVM variables
        // ======================================================================================
        public static void CalcResults(bool justDidMeasGo, Hashtable outputData, IVariables variables) 
		{
			int tempModulationFormat = 0;

            // With no new measurement the output table is not read at all; earlier results are
            // replaced by sentinels and the trace vectors are emptied.
            if( !justDidMeasGo ) 
			{				
                ClearResults(variables);
                return;
            }
			
			int numOfBitsPerSym;
			double tempDouble = 0.0;
			int tempInt = 0;
			  
			TdMacUitilities.GetBebopDoubleValue(outputData, ref tempDouble, "symbolRmsEVM"); 
			variables["CalculatedSymbolEvmRms"].Value = tempDouble;
			
			TdMacUitilities.GetBebopDoubleValue(outputData, ref tempDouble, "symbolPeakEVM");
			variables["CalculatedSymbolEvmPk"].Value = tempDouble;

			TdMacUitilities.GetBebopIntValue(outputData, ref tempInt, "symbolPeakEVMIndex");  
			variables["CalculatedSymbolEvmPkPos"].Value = tempInt; 
			
			TdMacUitilities.GetBebopDoubleValue(outputData, ref tempDouble, "symbolRmsMagnitudeError");
			variables["CalculatedSymbolMagRms"].Value = tempDouble;

			TdMacUitilities.GetBebopDoubleValue(outputData, ref tempDouble, "symbolPeakMagnitudeError");
			variables["CalculatedSymbolMagPk"].Value = tempDouble;

			TdMacUitilities.GetBebopIntValue(outputData, ref tempInt, "symbolPeakMagErrorIndex");
			variables["CalculatedSymbolMagPkPos"].Value = tempInt;  

			TdMacUitilities.GetBebopDoubleValue(outputData, ref tempDouble, "symbolRmsPhaseError");
			variables["CalculatedSymbolPhaseRms"].Value = tempDouble;

			TdMacUitilities.GetBebopDoubleValue(outputData, ref tempDouble, "symbolPeakPhaseError");
			variables["CalculatedSymbolPhasePk"].Value = tempDouble;	  
			
			TdMacUitilities.GetBebopIntValue(outputData, ref tempInt, "symbolPeakPhaseErrorIndex");
			variables["CalculatedSymbolPhasePkPos"].Value = tempInt;

			// Determine modulation mode from Bebop modulation format option value.  
			TdMacUitilities.GetBebopIntValue(outputData, ref tempModulationFormat, "ModulationFormatOnAnalysis");
			// Engine codes 0 to 3 map to 2, 3, 4 and 6 bits per symbol, and CalculatedModMode
			// receives the same integer because both enums share values. Any other code, for
			// example 7, stores int.MinValue in both places, and CreateIQTrace then falls through
			// to its default coefficients.
			switch (tempModulationFormat)
			{
				case (int)(ModulationFormat.ModulationFormatOQPSK):   
					variables["CalculatedModMode"].Value = (int)ModulationFormat_Enum.ModulationFormatOQPSK; 
					numOfBitsPerSym = 2; // QPSK
					break; 
				case (int)(ModulationFormat.ModulationFormatOQAM):  
					variables["CalculatedModMode"].Value = (int)ModulationFormat_Enum.ModulationFormatOQAM;  
					numOfBitsPerSym = 3; // 8PSK
					break;  
				case (int)(ModulationFormat.ModulationFormatPi4DQPSK):  
					variables["CalculatedModMode"].Value = (int)ModulationFormat_Enum.ModulationFormatPi4DQPSK;  
					numOfBitsPerSym = 4; // 16QAM
					break;  
				case (int)(ModulationFormat.ModulationFormat32QAM):  
					variables["CalculatedModMode"].Value = (int)ModulationFormat_Enum.ModulationFormat32QAM;  
					numOfBitsPerSym = 6; // 64QAM
					break; 
				default:
					variables["CalculatedModMode"].Value = int.MinValue;  
					numOfBitsPerSym = int.MinValue; // Undetermined
					break;
			}  
			
			TdMacUitilities.GetBebopDoubleValue(outputData, ref tempDouble, "symbolPhaseOffset");
			// Converts radians to degrees using a truncated pi, so 1.5708 rad gives about 90.0
			// degrees.
			variables["CalculatedCodePhaseErr"].Value = tempDouble/(2*3.1415926) * 360;

			// Create a complex symbol IQ trace
			CreateIQTrace(numOfBitsPerSym, (bool) variables["Normalize"].Value, variables);   
		}

		/// <summary>
		/// Builds three pairs of symbol traces (unnormalized, normalized, corrected) in place in
		/// existing arrays. All eight arrays must be present; if any is missing the method returns
		/// before resizing anything, so traces from an earlier run stay as they were.
		/// </summary>
		private static void CreateIQTrace(int numOfBitsPerSym, bool normalizeOn, IVariables variables)
		{
			int numberOfSymbols;

			// Get measured Symbol decision points
			ArraySegmentEx<float> rmsSymbDecisionPointsV = variables["SymbolDecisionPoints"].Value as ArraySegmentEx<float>;
			if (rmsSymbDecisionPointsV == null) 
			{
				return;
			} 
				
			// Get measured Symbol reference points
			ArraySegmentEx<float> rmsSymbReferencePointsV = variables["SymbolReferencePoints"].Value as ArraySegmentEx<float>;
			if (rmsSymbReferencePointsV == null) 
			{
				return;
			}  

			// Get calculated, unnormalized symbol I vector
			ArraySegmentEx<float> calcdUnnormalizedIV = variables["CalculatedSymbolUnnormalizedIV"].Value as ArraySegmentEx<float>;
			if (calcdUnnormalizedIV == null) 
			{
				return;
			} 
			
			// Get calculated, unnormalized symbol Q vector
			ArraySegmentEx<float> calcdUnnormalizedQV = variables["CalculatedSymbolUnnormalizedQV"].Value as ArraySegmentEx<float>;
			if (calcdUnnormalizedQV == null) 
			{
				return;
			} 

			// Get calculated, normalized symbol I vector
			ArraySegmentEx<float> calcdNormalizedIV = variables["CalculatedSymbolNormalizedIV"].Value as ArraySegmentEx<float>;
			if (calcdNormalizedIV == null) 
			{
				return;
			} 
			
			// Get calculated, normalized symbol Q vector
			ArraySegmentEx<float> calcdNormalizedQV = variables["CalculatedSymbolNormalizedQV"].Value as ArraySegmentEx<float>;
			if (calcdNormalizedQV == null) 
			{
				return;
			} 

			// Get calculated, corrected symbol I vector
			ArraySegmentEx<float> calcdCorrectedIV = variables["CalculatedSymbolCorrectedIV"].Value as ArraySegmentEx<float>;
			if (calcdCorrectedIV == null) 
			{
				return;
			} 
			
			// Get calculated, corrected symbol Q vector
			ArraySegmentEx<float> calcdCorrectedQV = variables["CalculatedSymbolCorrectedQV"].Value as ArraySegmentEx<float>;
			if (calcdCorrectedQV == null) 
			{
				return;
			} 

			// Create traces
			numberOfSymbols = rmsSymbDecisionPointsV.Length / 2;	
			// Decision points are stored as I,Q pairs, so 200 floats give 100 symbols; all six
			// outputs are resized to that count before any index below is written.
			PrepareArray(numberOfSymbols, variables);
			
			// This pass de-interleaves the decision points into the unnormalized traces; the
			// scaling loop below reads those traces, so this pass has to run first.
			for (int i = 0; i < rmsSymbDecisionPointsV.Length; i += 2) 
			{
				calcdUnnormalizedIV[i / 2] = rmsSymbDecisionPointsV[i];
				calcdUnnormalizedQV[i / 2] = rmsSymbDecisionPointsV[i + 1];
			}

			float maxMagn = 0.0f;
			float vectorMagn;
			// Finds the largest squared magnitude among the reference points and takes one square
			// root afterwards. The scale comes from the reference constellation, not from the
			// measured decision points it is applied to.
			for (int i = 0; i < rmsSymbReferencePointsV.Length; i += 2) 
			{
				vectorMagn = rmsSymbReferencePointsV[i] * rmsSymbReferencePointsV[i] + rmsSymbReferencePointsV[i + 1] * rmsSymbReferencePointsV[i + 1];
				if (vectorMagn > maxMagn) 
				{
					maxMagn = vectorMagn;
				}
			}

			maxMagn = (float) Math.Sqrt(maxMagn);  
			
			float normalizeCoef = 0.0f;
			float normalizeCoef1 = 0.0f;
			float normalizeCoef2 = 0.0f;
			float normalizeCoef3 = 0.0f;
			// Each case picks the magnitude the outermost reference point is scaled to: √2 for 2
			// bits, 1 for 3 bits, √3.6 for 4 and 6 bits. For example, 4 bits with maxMagn 0.5
			// gives normalizeCoef ≈ 1.897 / 0.5 ≈ 3.79. The corrected coefficients are 0.9 × √2 /
			// maxMagn, or 0.9 / maxMagn for 3 bits, and an undetermined format uses the 2-bit
			// values.
			switch (numOfBitsPerSym)
			{
				case 2:
					normalizeCoef = (float) Math.Sqrt(2.0) / maxMagn;
					normalizeCoef1 = (float) Math.Sqrt(2.0) / maxMagn;
					normalizeCoef2 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					normalizeCoef3 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					break;
				case 3:
					normalizeCoef = 1.0f / maxMagn;
					normalizeCoef1 = 1.0f / maxMagn;
					normalizeCoef2 = (1.0f / maxMagn) * 0.9f;
					normalizeCoef3 = (1.0f / maxMagn) * 0.9f;
					break;
				case 4:
					normalizeCoef = (float) Math.Sqrt(3.6) / maxMagn;
					normalizeCoef1 = (float) Math.Sqrt(3.6) / maxMagn;
					normalizeCoef2 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					normalizeCoef3 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					break;
				case 6:
					normalizeCoef = (float) Math.Sqrt(3.6) / maxMagn;
					normalizeCoef1 = (float) Math.Sqrt(3.6) / maxMagn;
					normalizeCoef2 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					normalizeCoef3 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					break;
				default:
					normalizeCoef = (float) Math.Sqrt(2.0) / maxMagn;
					normalizeCoef1 = (float) Math.Sqrt(2.0) / maxMagn;
					normalizeCoef2 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					normalizeCoef3 = ((float) Math.Sqrt(2.0) / maxMagn) * 0.9f;
					break;
			}			
			// Normalized traces are scaled on every pass; the corrected traces are scaled only
			// when Normalize is on and are otherwise plain copies of the unnormalized points.
			for (int i = 0; i < numberOfSymbols; i++)
			{
				calcdNormalizedIV[i] = calcdUnnormalizedIV[i] * normalizeCoef;
				calcdNormalizedQV[i] = calcdUnnormalizedQV[i] * normalizeCoef1; 

				if (normalizeOn) 
				{
					calcdCorrectedIV[i] = calcdUnnormalizedIV[i] * normalizeCoef2;  
					calcdCorrectedQV[i] = calcdUnnormalizedQV[i] * normalizeCoef3;
				} 
				else 
				{
					calcdCorrectedIV[i] = calcdUnnormalizedIV[i];  
					calcdCorrectedQV[i] = calcdUnnormalizedQV[i];
				}
			}   
		}   
		
		/// <summary>
		/// Gives all six symbol traces one common length so CreateIQTrace can index them from 0 to
		/// requiredLength - 1; a length of 0 empties them.
		/// </summary>
		private static void PrepareArray(int requiredLength, IVariables variables)
		{
			ResizeArrayVector(requiredLength, variables, "CalculatedSymbolUnnormalizedIV");
			ResizeArrayVector(requiredLength, variables, "CalculatedSymbolUnnormalizedQV");
			ResizeArrayVector(requiredLength, variables, "CalculatedSymbolNormalizedIV");
			ResizeArrayVector(requiredLength, variables, "CalculatedSymbolNormalizedQV");
			ResizeArrayVector(requiredLength, variables, "CalculatedSymbolCorrectedIV");
			ResizeArrayVector(requiredLength, variables, "CalculatedSymbolCorrectedQV");
		}
		
		/// <summary>
		/// Missing keys, and values that are not float segments, are skipped without error; the
		/// other methods here index the variables directly with no such check.
		/// </summary>
		private static void ResizeArrayVector(int requiredLength, IVariables variables, string key) 
		{
			if(variables.Contains( key ) ) 
			{
				ArraySegmentEx<float> variableToResize = variables[key].Value as ArraySegmentEx<float>;
				if (variableToResize != null) 
				{
					variableToResize.Resize( requiredLength );  
				}
			}
		}      
		
		/// <summary>
		/// Doubles are set to negative infinity and integers and positions to int.MinValue,
		/// matching the value CalcResults stores for an undetermined mode. Emptying
		/// SymbolReferencePoints and SymbolDecisionPoints means a later CreateIQTrace produces zero
		/// symbols until those inputs are filled again.
		/// </summary>
		private static void ClearResults(IVariables variables)
		{
			variables["CalculatedSymbolEvmRms"].Value = double.NegativeInfinity;
			variables["CalculatedSymbolEvmPk"].Value = double.NegativeInfinity;
			variables["CalculatedSymbolEvmPkPos"].Value = int.MinValue;

			variables["CalculatedSymbolMagRms"].Value = double.NegativeInfinity;
			variables["CalculatedSymbolMagPk"].Value = double.NegativeInfinity;
			variables["CalculatedSymbolMagPkPos"].Value = int.MinValue;

			variables["CalculatedSymbolPhaseRms"].Value = double.NegativeInfinity;
			variables["CalculatedSymbolPhasePk"].Value = double.NegativeInfinity;
			variables["CalculatedSymbolPhasePkPos"].Value = int.MinValue;

			variables["CalculatedModMode"].Value = int.MinValue;
			variables["CalculatedCodePhaseErr"].Value = double.NegativeInfinity; 
			   
			ResizeArrayVector(0, variables, "CalculatedSymbolEvmV");
			ResizeArrayVector(0, variables, "CalculatedSymbolMagErrV");
			ResizeArrayVector(0, variables, "CalculatedSymbolPhaseErrV");
			ResizeArrayVector(0, variables, "SymbolReferencePoints");
			ResizeArrayVector(0, variables, "SymbolDecisionPoints");  
			PrepareArray(0, variables);
		}
	}
}
