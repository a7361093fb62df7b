using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.Shared.InstConfigure;
using Agilent.SA.InstInterfaces;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	/// <summary>
	/// Slices per-sub-frame result vectors, which hold 9 slots per sub-frame, down to the current
	/// analysis sub-frame and derives timing and code-level outputs.
	/// </summary>
	public class TdscdmaModAccCalcResults
	{
		#region variable declarations   
		public enum TimingRefType {Trigger=0, DwPTS =1, UpPTS =2};
		public const double TrigDelayMargin = 100e-6; // Trigger delay margin
		private IVariables m_variables;
		/// <summary>
		/// Slot start positions in chips for the 9 slot entries; SlotBoundary[i] * Tchip converts
		/// them to seconds.
		/// </summary>
		static readonly int[] SlotBoundary = { 0, 864, 1056, 1216, 2080, 2944, 3808, 4672, 5536 };
		/// <summary>
		/// Maps a code level index 0..4 to the spreading factor 1..16.
		/// </summary>
		static readonly int[] CodeLevelTable = { 1, 2, 4, 8, 16 };
		#endregion

		#region Calc routine
		public void CalcResults(IVariables variables, bool continuousBurstMode)
		{
			m_variables = variables;
			if (!continuousBurstMode)
			{
				// Timing results are skipped in continuous burst mode, but code levels are always
				// computed.
				CalcSoaResults();
			}
			CalcDspResults();
		}
		#endregion

		#region SOA Results Calculations
		private void CalcSoaResults()
		{
			float[] tempFltArray;
			double[] tempDblArray;
			int[] tempIntArray;
			int rangeMax = 0;

			int analysisSubFrame = (int)m_variables["AnalysisSubFrame"].Value;

			// Calculate CalculatedTimeOffset=TdscdmaSubFrameRoughTiming(slot) :
			// Note : TdTimeSlot changes from 1...9 but arrays and vectors index from 0..8 so converting
			tempFltArray = (float[])m_variables["TdscdmaSubFrameRoughTimingV"].Value;
			tempDblArray = (double[])m_variables["CalculatedTimeOffsetV"].Value;
			// rangeMax is the last index of this sub-frame's 9 entries; for example sub-frame 2
			// needs indices 18..26, so the vector must hold more than 26 values.
			rangeMax = (analysisSubFrame * 9) + (9-1);
			if (tempFltArray.Length > rangeMax)
			{
				for(int i = 0; i < 9; i++)
				{
					tempDblArray[i] = tempFltArray[i + (analysisSubFrame * 9)];
				}
			}
			else
			{
				for (int i = 0; i < 9; i++)
				{
					// When the vector is too short, negative infinity marks every slot as having
					// no result.
					tempDblArray[i] = double.NegativeInfinity;
				}
			}

			tempFltArray = (float[])m_variables["TdscdmaAbsSubFrameRoughTimingV"].Value;
			tempDblArray = (double[])m_variables["CalculatedTimeOffsetAbsV"].Value;
			rangeMax = (analysisSubFrame * 9) + (9 - 1);
			if (tempFltArray.Length > rangeMax)
			{
				for (int i = 0; i < 9; i++)
				{
					tempDblArray[i] = tempFltArray[i + (analysisSubFrame * 9)];
				}
			}
			else
			{
				for (int i = 0; i < 9; i++)
				{
					tempDblArray[i] = double.NegativeInfinity;
				}
			}
	
			// Compute the CalculatedActiveSlotFlag.
			// Note that the measured- and calculated values are offset by 1, since we want the 
			// most significant bit in the calculation (9). 9 is in slot 0...
			// TdscdmaMaxUserNum0..6, uses output from the mod-format-id vector and the active ID vector
			// The Active Slot FLAG transfers to a SCPI for output
			tempFltArray = (float[])m_variables["ActiveSlotIndicatorV"].Value;
			tempIntArray = (int[])m_variables["CalculatedActiveSlotFlagV"].Value;
			rangeMax = (analysisSubFrame * 9) + (9 - 1);
			if (tempFltArray.Length > rangeMax)
			{
				for (int i = 0; i < 9; i++)
				{
					tempIntArray[i] = (int)tempFltArray[i + (analysisSubFrame * 9)];
				}
			}
			else
			{
				for (int i = 0; i < 9; i++)
				{
					// With no data every slot counts as inactive, so the capture-time search that
					// follows finds no active slot.
					tempIntArray[i] = 0;
				}
			}

			// Calculate DwPTSActiveFlag and UpPTSActiveFlag
			m_variables["CalculatedDwptsActiveFlag"].Value = (tempIntArray[1] == 1);
			m_variables["CalculatedUpptsActiveFlag"].Value = (tempIntArray[2] == 1);

			// Calculate CalculatedTimeSlotIndex. The below computation depends on the "TIMESLOT_NUMBER" being 9.
			// uses output from the mod-format-id vector and the active ID vector
			// The Time Slot SCPI causes the calculation of the Active Slot FLAG, since a control change
			// of the TimeSlot will cause all other values to be recalculated
			switch((int)m_variables["TdTimeSlot"].Value)
			{
				case 1:
				case 2: 
				case 3: 
				case 4: 
				case 5: 
				case 6:
					// Maps TdTimeSlot to its position in the 9-entry vectors: slots 1..6 go to
					// 3..8, slots 7..8 go to 1..2, and anything else goes to 0.
					m_variables["CalculatedTimeSlotIndex"].Value = (int)m_variables["TdTimeSlot"].Value + 2;
					break;
				case 7:
				case 8:
					m_variables["CalculatedTimeSlotIndex"].Value = (int)m_variables["TdTimeSlot"].Value - 6;
					break;
				default:
					m_variables["CalculatedTimeSlotIndex"].Value = 0;
					break;
			}

			// Managing the Capture Time
			CalcCaptureTimeResults();

			// Setting the CalculatedSlotTimeOffset
			// In this case the index CalculatedTimeSlotIndex is 0..8 while the TdTimeSlot is 1..9
			int idx = (int)m_variables["CalculatedTimeSlotIndex"].Value;
			double[] tempOffset = (double[])m_variables["CalculatedTimeOffsetV"].Value;
			m_variables["CalculatedSlotTimeOffset"].Value = tempOffset[idx];
		}

		/// <summary>
		/// CalcCaptureTimeResults - This calculates the approximate capture position for 
		/// either the TTL or VIDEO trigger.  The offset is adjusted to take into account
		/// the frame number selected and the trigger delay of the instrument.
		/// </summary>
		private void CalcCaptureTimeResults()
		{
			double sampleRate = (double)m_variables["SampleRate"].Value;
			int analysisSubFrame = (int)m_variables["AnalysisSubFrame"].Value;
			int subFrUnderTest = (int)m_variables["TdscdmaSubFrameNumberUnderTest"].Value;
			// The result is truncated to whole samples.
			int subFrameTime =  (int)(TdscdmaModAccMeasurement.Tframe * subFrUnderTest * sampleRate);

			// Loop thru the time slots to find the first activated slot.  The active slot must contain the
			// trigger.  We add a safety offset of a couple of symbol lengths to assure that downstream
			// processing is not "off" a bit on the acquisition.
			bool foundActiveSlot;
			int calculatedOffset = 0;
			int[] calcActiveSlotFlagV = (int[])m_variables["CalculatedActiveSlotFlagV"].Value;
			double[] calculatedTimeOffsetAbsV = (double[])m_variables["CalculatedTimeOffsetAbsV"].Value;
			double[] calculatedTimeOffsetV = (double[])m_variables["CalculatedTimeOffsetV"].Value;

			// This calc is key to defining the HW acquisition offset in relation to the Tframe sync position
			// (CalculatedTimeOffset) and the sub-frame position (CalculatedSlotTimeOffset), the calculation
			// must result in the total time difference. CalculatedTimeOffsetAbsV is the raw data to work with.
			int refType = (int)m_variables["TdscdmaRelativeTimingReference"].Value;
			ListSequencerTriggerInput triggerType = (ListSequencerTriggerInput)m_variables["TriggerSource"].Value;
			bool MBD = (bool)m_variables["MBDFlag"].Value;

			foundActiveSlot = false;
			for(int i = 0 ; i < 9 ; i++)
			{
				if (calcActiveSlotFlagV[i] == 1)
				{
					//_______________________________________________________________________________
					//  1.28MHz sampling rate used, slot boundaries at:
					//   [  0,     0,   7*8,   7*16,   81*8,  162*8,  243*8,  324*8,  405*8]
					//   [  0,     0,   56 ,  112 ,    648,    1296,   1944,   2592,   3240]
					//   [864,    864,   z ,   z ,   2080,    2944,   3808,   4672,   5536]
					// The constant term is 0.005
					//_______________________________________________________________________________
					calculatedOffset = (int)(( calculatedTimeOffsetAbsV[i] - 
						(0.005 * analysisSubFrame) - (TdscdmaModAccCalcResults.SlotBoundary[i] * TdscdmaModAccMeasurement.Tchip))
						* sampleRate);
					foundActiveSlot = true;
					break;
				}
			}

			// A negative offset is clamped to the start of the acquisition.
			if (calculatedOffset < 0)
			{
				calculatedOffset = 0;
			}

			//_______________________________________________________________________________
			// Check if the selected reference type is active, set the
			// CalculatedTimeOffset according to the reference type (trigger, DwPTS or UpPTS)
			//_______________________________________________________________________________
			if (foundActiveSlot)
			{
				// For DwPTS/UpPTS ref type. We make sure that the corresponding DwPTS or UpPTS is active,
				// then calculate relative CalculatedTimeOffset according to the active DwPTS or UpPTS
				bool calculatedDwptsActiveFlag = (bool)m_variables["CalculatedDwptsActiveFlag"].Value;
				bool calculatedUpptsActiveFlag = (bool)m_variables["CalculatedUpptsActiveFlag"].Value;

				bool usingDwptsRef = ((refType == (int)TimingRefType.DwPTS) && calculatedDwptsActiveFlag);
				bool usingUpptsRef = ((refType == (int)TimingRefType.UpPTS) && calculatedUpptsActiveFlag);

				if ((refType == (int)TimingRefType.DwPTS) && !calculatedDwptsActiveFlag)
				{
					// The requested DwPTS or UpPTS reference is not active in this sub-frame, so
					// an error code is reported.
					m_variables["CalculatedError"].Value = 20000; // Error code
				}
				else if ((refType == (int)TimingRefType.UpPTS) && !calculatedUpptsActiveFlag)
				{
					m_variables["CalculatedError"].Value = 20000; // Error code
				}
				else
				{
					m_variables["CalculatedError"].Value = 0;
				}

				if (usingDwptsRef || usingUpptsRef)
				{
					// Both cases, the CalculatedTimeOffset set at all positions based on offset
					// between the active DwPTS or UpPTS to all slots
					for (int i = 0; i < 9; i++)
					{
						// Relative offsets are scaled by 1.28e6 per second, which gives units of
						// 1.28 MHz samples.
						calculatedTimeOffsetV[i] = 1.28e6 * calculatedTimeOffsetV[i];
					}
				}
				else 
				{
					// The case of Trigger reference
					if (refType == (int)TimingRefType.Trigger)
					{
						// Both TL1Only choices, set to ABS offset values
						for (int i = 0; i < 9; i++)
						{
							if (MBD)
							{
								calculatedTimeOffsetV[i] = 1.28e6 * calculatedTimeOffsetAbsV[i];
							}
							else
							{
								// Without MBD, the slot's own start in SlotBoundary units is
								// subtracted, so each value is relative to its slot.
								calculatedTimeOffsetV[i] = 1.28e6 * calculatedTimeOffsetAbsV[i]
									- TdscdmaModAccCalcResults.SlotBoundary[i];
							}
						}
					}
					else // Set to NOT A NUMBER, since this is an error condition
					{
						for (int i = 0; i < 9; i++)
						{
							calculatedTimeOffsetV[i] = double.NegativeInfinity;
						}
					}
				}
			

				// In all cases of trigger condition, the CalculatedTimeOffset must be set to not a number when the active
				// slot vector is 0 for that particular slot
				for (int i = 0; i < 9; i++)
				{
					// Inactive slots always end up with negative infinity, whichever reference was
					// used.
					if (calcActiveSlotFlagV[i] == 0)
					{
						calculatedTimeOffsetV[i] = double.NegativeInfinity;
					}
				}
			}
		}
		#endregion

		#region DSP Results Calculations
		/// <summary>
		/// CalcDspResults - This sets the levels within the control manager to setup
		/// the FData information has been measured via the NRMEngine.
		/// </summary>
		private void CalcDspResults()
		{
			// Peak Code Level and Peak Active Code Level calcs
			if ((int)m_variables["TdTimeSlot"].Value < 7) //Only if Time slot 1..6 
			{
				int idx = (int)m_variables["PeakCdeCodeLevel"].Value;
				if (idx >= 0 && idx < CodeLevelTable.Length)
				{
					m_variables["CalculatedPeakCdeCodeLevel"].Value = CodeLevelTable[(int)m_variables["PeakCdeCodeLevel"].Value];
				}
				else
				{
					// int.MinValue marks a level index outside 0..4.
					m_variables["CalculatedPeakCdeCodeLevel"].Value = int.MinValue;
				}

				idx = (int)m_variables["PeakActiveCdeCodeLevel"].Value;
				if (idx >= 0 && idx < CodeLevelTable.Length)
				{
					m_variables["CalculatedPeakActiveCdeCodeLevel"].Value = CodeLevelTable[(int)m_variables["PeakActiveCdeCodeLevel"].Value];
				}
				else
				{
					m_variables["CalculatedPeakActiveCdeCodeLevel"].Value = int.MinValue;
				}
			}
		}
		#endregion
	}
}
