/*
 * Turns alignment tables into DANL (noise floor) corrections and processes a finished list
 * sequence. GetDANL and GetDANLMPAdapter load their tables from alignment data on first use, then
 * pick and interpolate a value by input path, instrument gain and frequency. SequenceComplete
 * first turns physics errors into integrity flags and aborts the Sequence. It then either feeds
 * captured samples to each pending analysis step (normal mode) or writes decimated I/Q files
 * (slow-IQ mode). It ends by releasing buffers, unlocking the DIF, mapping integrity to status
 * bits, running the combined-measurement hook and raising the completed event.
 */
namespace Agilent.SA.MAC
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using Agilent.SA.MAC.Sequencer;
	using Agilent.SA.Types;
	using Agilent.SA.Types.LSeq;
	using Agilent.SAPhysics.ListSequence;
	using Agilent.SA.Utils;
	using Agilent.SAPhysics.RF;
	using Agilent.Common.MemoryManager;

	/// <summary>
	/// Represents the MAC class implementation for the ListSequencerDescriptor sequence.
	/// </summary>
	public partial class ListSequencerMac : MacLseqMeasBase
	{
		#region Private methods
		/// <summary>
		/// Calculate the Peak-to-Mean ratio from the radio standard
		/// </summary>
		private double CalcPeakToMeanRatioFromRadioStd(ListSequencerRadioStandard mode, RadioDevice radioDevice, ModeInterfaceBase acqModeInterface)
		{
			// Each radio standard maps to a fixed ratio, and some split on base station versus
			// other devices. CW gives 0, and any standard not listed gives 10.
			double peakToMeanRatio = 0;
			switch(mode)
			{
				case ListSequencerRadioStandard.BT:
					peakToMeanRatio = 0.1; 
					break;

				case ListSequencerRadioStandard.IS95A:	
					peakToMeanRatio = 3.5;
					break;

				case ListSequencerRadioStandard.WCDMA:	
				case ListSequencerRadioStandard.WCDMAENV:
					if (radioDevice == RadioDevice.BaseStation)
						peakToMeanRatio = 11.5; 
					else
						peakToMeanRatio = 8.5;
					break;

				case ListSequencerRadioStandard.CDMA1X:	
					if (radioDevice == RadioDevice.BaseStation)
						peakToMeanRatio = 12.4;
					else
						peakToMeanRatio = 6; 
					break;

				case ListSequencerRadioStandard.CDMA2000:	
					if (radioDevice == RadioDevice.BaseStation)
						peakToMeanRatio = 11;
					else
						peakToMeanRatio = 8.8; 
					break;

				case ListSequencerRadioStandard.TDSCDMA:
					peakToMeanRatio = 8.8; 
					break;

				case ListSequencerRadioStandard.WLAN:
					// The WLAN ratio depends on the WLAN EVM radio standard held by the
					// acquisition mode interface, so that interface is read as a WlanInterface
					// here.
					WlanInterface WlanInterfaceObj = acqModeInterface as WlanInterface;
					WLANRadioStandard std = WlanInterfaceObj.WlanEvm.RadioStandard;
					// see WlanEvm.CalcPeakToMeanRatioFromRadioStd()
					if (std == WLANRadioStandard.IEEE80211p_OFDM) 
						peakToMeanRatio = 2;
					else
						peakToMeanRatio = 10;
					break;

				case ListSequencerRadioStandard.AWGN:	
					peakToMeanRatio = 0.1;
					break;

				case ListSequencerRadioStandard.P25:	
					if (radioDevice == RadioDevice.BaseStation)
						peakToMeanRatio = 12.4;
					else
						peakToMeanRatio = 7.5; 
					break;

				case ListSequencerRadioStandard.CW:	
				peakToMeanRatio = 0;
					break;

				default:	
				peakToMeanRatio = 10;
					break;
				}
			return peakToMeanRatio;
		}

		/// <summary>
		/// Optimize element attenuation per measurement attenuation
		/// </summary>
		protected virtual void OptimizeEAttByMAtt(double MaxExtraMechRequired, Agilent.Common.MemoryManager.ArraySegmentEx<double> ExtraMechRequiredArray)
		{
		}		

		/// <summary>
		/// Returns the smallest DANL margin among every entry except cur. An entry with negative
		/// gain first has min(|gain|, mAtten) added back. Example: margins [5, 3, 8], gains [0, -4,
		/// 0], cur 0, mAtten 2 gives index 1 as 3 + 2 = 5 and index 2 as 8, so the result is 5.
		/// </summary>
		private double getMinDANLMarginExcludingCurrent(int cur, double mAtten, int length)
		{
			double minDANLMargin = 0;
			// This is the starting value for the minimum search, and it is returned unchanged when
			// length is 0 or 1 or when every margin is larger.
			double tempMargin = 999;
			double reverterGain = 0;
			if (length > 1)
			{
				for (int i = 0; i < length; i++)
				{
					if (i != cur)
					{
						minDANLMargin = m_DANLMargin[i];
						if (m_GainArray[i] < 0)
						{
							reverterGain = System.Math.Min(System.Math.Abs(m_GainArray[i]), mAtten);
							minDANLMargin += reverterGain;
						}
						if (minDANLMargin < tempMargin)
						{
							tempMargin = minDANLMargin;
						}
					}
				}
			}
			return tempMargin;
		}

		/// <summary>
		/// Blends valueArray1 toward valueArray2 in place, using gain as a position between 0
		/// (valueArray1) and -20 (valueArray2). Example: gain -10 moves each element halfway, so 4
		/// and 10 become 7.
		/// </summary>
		private void GetValueArrayByInstGain(double[] valueArray1, double[] valueArray2, double gain)
		{
			int number = valueArray1.Length;
			int index = 0;
			double tempValue = 0;

			// A gain of 0 leaves valueArray1 untouched, and -20 is copied directly so no
			// arithmetic is needed at either end point.
			if (gain == 0)
			{
				return;
			}
			else if (gain == -20)
			{
				for (index = 0; index < number; index++)
				{
					valueArray1[index] = valueArray2[index];
				}
			}
			else
			{
				for(index = 0; index < number; index++)
				{
					// A gain outside the range -20 to 0 goes through this same linear formula and
					// extrapolates. For example, gain 10 moves each element half the difference
					// away from valueArray2.
					tempValue = valueArray1[index] + (valueArray2[index] - valueArray1[index]) * (0 - gain) / 20;
					valueArray1[index] = tempValue;
				}
			}
		}

		/// <summary>
		/// Looks up the DANL correction for a path, frequency and instrument gain. The table is
		/// laid out as one 18-entry block per path, each block as three 6-entry gain rows (below 0,
		/// equal to 0, above 0), and each row as six frequency columns. The method returns 0 when
		/// no alignment data is available.
		/// </summary>
		private double GetDANL(RfInputPort RfPath, double freq, double InstGain)
		{
			if (!(bool)PlatformDatabase["AlignmentDataAvailable"])
				return 0;
			// The table is read only once and kept until something sets m_DANLTableReloadFlag
			// again. Alignment indices start at 1 while the array starts at 0.
			if (m_DANLTableReloadFlag)
			{
				Agilent.SAPhysics.AlignmentData.AlignmentDataAccess physicsDataAccess = new Agilent.SAPhysics.AlignmentData.AlignmentDataAccess("localHost");
				for (int index = 1; index <= DANL_TABLE_LENGTH; index++)
				{
					m_DANLTable[index - 1] = (double)physicsDataAccess.ReadValue(620, index);
				}
				m_DANLTableReloadFlag = false;
			}
			double danl = 0;
			double[] freqTable = new double[2];
			double[] instGainTable = new double[2];
			double[] danlValueArray = new double[2];
			double[] interpGainArray = new double[2];
			bool interpGainFlag = false;
			bool interpFreqFlag = false;

			int startIndex = 0;
			//Select Path
			switch (RfPath)
			{
				case RfInputPort.RF_PORT:
					startIndex = 0;
					break;
				case RfInputPort.MMWAVE_PORT: 
					// The path block offsets are 0, 18 and 36. A path not listed falls back to the
					// RF block.
					startIndex = 6 * 3;
					break;
				case RfInputPort.MULTIPORTADAPTER_PORT:
					startIndex = 6 * 3 * 2;
					break;
				default:
					startIndex = 0;
					break;
			}

			//Select Inst Gain
			if (InstGain < 0)
			{
				startIndex += 0;
				// A negative gain other than exactly -20 is interpolated between the -20 row and
				// the 0 row, which sits six entries further on.
				if (InstGain != -20)
				{
					instGainTable[0] = -20;
					instGainTable[1] = 0;
					interpGainFlag = true;
				}
			}
			else if (InstGain == 0)
			{
				startIndex += 6;
			}
			else if (InstGain > 0)
			{
				startIndex += 12;
			}

			//Select Freq Range
			if (freq < m_DANLTableFreqPointArray[0])
			{
				startIndex += 0;
			}
			else if (freq < m_DANLTableFreqPointArray[1])
			{
				startIndex += 0;
				if (freq != m_DANLTableFreqPointArray[0])
				{
					freqTable[0] = m_DANLTableFreqPointArray[0];
					freqTable[1] = m_DANLTableFreqPointArray[1];
					interpFreqFlag = true;
				}
			}
			else if ((freq < m_DANLTableFreqPointArray[2]) || (((PathGainLossParams.FreqMax == 3.9e9) || (PathGainLossParams.FreqMax == 3.7e9)) && (freq < PathGainLossParams.FreqMax)))
			{
				startIndex += 1;
				if (freq != m_DANLTableFreqPointArray[1])
				{
					freqTable[0] = m_DANLTableFreqPointArray[1];
					freqTable[1] = m_DANLTableFreqPointArray[2];
					interpFreqFlag = true;
				}
			}
			else if (freq < m_DANLTableFreqPointArray[3])
			{
				// Between points 2 and 3 there is no interpolation: exactly point 2 uses column 2,
				// and anything above it uses column 3.
				if (freq == m_DANLTableFreqPointArray[2])
				{
					startIndex += 2;
				}
				else
				{
					startIndex += 3;
				}
			}
			else if (freq < m_DANLTableFreqPointArray[4])
			{
				startIndex += 3;
				if (freq != m_DANLTableFreqPointArray[3])
				{
					freqTable[0] = m_DANLTableFreqPointArray[3];
					freqTable[1] = m_DANLTableFreqPointArray[4];
					interpFreqFlag = true;
				}
			}
			else if (freq < m_DANLTableFreqPointArray[5])
			{
				startIndex += 4;
				if (freq != m_DANLTableFreqPointArray[4])
				{
					freqTable[0] = m_DANLTableFreqPointArray[4];
					freqTable[1] = m_DANLTableFreqPointArray[5];
					interpFreqFlag = true;
				}
			}
			else if (freq >= m_DANLTableFreqPointArray[5])
			{
				startIndex += 5;
			}

			//Calculate DANL Correction
			if(interpFreqFlag)
			{
				// Example: RF path, gain -10, frequency between points 1 and 2 gives startIndex 1.
				// Columns 1 and 2 are interpolated in frequency, then columns 7 and 8 of the 0 dB
				// row, and the two results are averaged because -10 lies midway between -20 and 0.
				danlValueArray[0] = m_DANLTable[startIndex];
				danlValueArray[1] = m_DANLTable[startIndex + 1];
				danl = Interpolate(freqTable[0], danlValueArray[0], freqTable[1], danlValueArray[1], freq);

				if (interpGainFlag)
				{
					interpGainArray[0] = danl;
					danlValueArray[0] = m_DANLTable[startIndex + 6];
					danlValueArray[1] = m_DANLTable[startIndex + 6 + 1];
					interpGainArray[1] = Interpolate(freqTable[0], danlValueArray[0], freqTable[1], danlValueArray[1], freq);
					danl = Interpolate(instGainTable[0], interpGainArray[0], instGainTable[1], interpGainArray[1], InstGain);
				}
			}
			else
			{
				// With no frequency interpolation, only the gain axis may need interpolating,
				// between the selected entry and the same column in the 0 dB row.
				if (interpGainFlag)
				{
					danlValueArray[0] = m_DANLTable[startIndex];
					danlValueArray[1] = m_DANLTable[startIndex + 6];
					danl = Interpolate(instGainTable[0], danlValueArray[0], instGainTable[1], danlValueArray[1], InstGain);
				}
				else
				{
					danl = m_DANLTable[startIndex];
				}
			}

			return danl;
		}


		/// <summary>
		/// Same lookup as GetDANL, but it uses the multiport adapter table, read once from its own
		/// alignment entry. Its two 18-entry blocks are chosen by adapter preamp state (on gives 0,
		/// off gives 18) instead of by input path. Unlike GetDANL, it does not check whether
		/// alignment data is available.
		/// </summary>
		private double GetDANLMPAdapter(double freq, double InstGain, bool mpAdapterPreampOn)
		{
			if (m_DANLTableMPAdapterReloadFlag)
			{
				Agilent.SAPhysics.AlignmentData.AlignmentDataAccess physicsDataAccess = new Agilent.SAPhysics.AlignmentData.AlignmentDataAccess("localHost");
				for (int index = 1; index <= DANL_TABLE_LENGTH_MULTIPORTADAPTER; index++)
				{
					m_DANLTableMPAdapter[index - 1] = (double)physicsDataAccess.ReadValue(621, index);
				}
				m_DANLTableMPAdapterReloadFlag = false;
			}
			double danl = 0;
			double[] freqTable = new double[2];
			double[] instGainTable = new double[2];
			double[] danlValueArray = new double[2];
			double[] interpGainArray = new double[2];
			bool interpGainFlag = false;
			bool interpFreqFlag = false;
			int startIndex = 0;

			//Select Preamp ON or Preamp off
			if (mpAdapterPreampOn)
			{
				startIndex = 0;
			}
			else
			{
				startIndex = 6 * 3;
			}

			//Select Inst Gain
			if (InstGain < 0)
			{
				startIndex += 0;
				if (InstGain != -20)
				{
					instGainTable[0] = -20;
					instGainTable[1] = 0;
					interpGainFlag = true;
				}
			}
			else if (InstGain == 0)
			{
				startIndex += 6;
			}
			else if (InstGain > 0)
			{
				startIndex += 12;
			}

			//Select Freq Range
			if (freq < m_DANLTableMPAdapterFreqPointArray[0])
			{
				startIndex += 0;
			}
			else if (freq < m_DANLTableMPAdapterFreqPointArray[1])
			{
				startIndex += 0;
				if (freq != m_DANLTableMPAdapterFreqPointArray[0])
				{
					freqTable[0] = m_DANLTableMPAdapterFreqPointArray[0];
					freqTable[1] = m_DANLTableMPAdapterFreqPointArray[1];
					interpFreqFlag = true;
				}
			}
			else if ((freq < m_DANLTableMPAdapterFreqPointArray[2]) || (((PathGainLossParams.FreqMax == 3.9e9) || (PathGainLossParams.FreqMax == 3.7e9)) && (freq < PathGainLossParams.FreqMax)))
			{
				startIndex += 1;
				if (freq != m_DANLTableMPAdapterFreqPointArray[1])
				{
					freqTable[0] = m_DANLTableMPAdapterFreqPointArray[1];
					freqTable[1] = m_DANLTableMPAdapterFreqPointArray[2];
					interpFreqFlag = true;
				}
			}
			else if (freq < m_DANLTableMPAdapterFreqPointArray[3])
			{
				if (freq == m_DANLTableMPAdapterFreqPointArray[2])
				{
					startIndex += 2;
				}
				else
				{
					startIndex += 3;
				}
			}
			else if (freq < m_DANLTableMPAdapterFreqPointArray[4])
			{
				startIndex += 3;
				if (freq != m_DANLTableMPAdapterFreqPointArray[3])
				{
					freqTable[0] = m_DANLTableMPAdapterFreqPointArray[3];
					freqTable[1] = m_DANLTableMPAdapterFreqPointArray[4];
					interpFreqFlag = true;
				}
			}
			else if (freq < m_DANLTableMPAdapterFreqPointArray[5])
			{
				startIndex += 4;
				if (freq != m_DANLTableMPAdapterFreqPointArray[4])
				{
					freqTable[0] = m_DANLTableMPAdapterFreqPointArray[4];
					freqTable[1] = m_DANLTableMPAdapterFreqPointArray[5];
					interpFreqFlag = true;
				}
			}
			else if (freq >= m_DANLTableMPAdapterFreqPointArray[5])
			{
				startIndex += 5;
			}

			//Calculate DANL Correction
			if (interpFreqFlag)
			{
				danlValueArray[0] = m_DANLTableMPAdapter[startIndex];
				danlValueArray[1] = m_DANLTableMPAdapter[startIndex + 1];
				danl = Interpolate(freqTable[0], danlValueArray[0], freqTable[1], danlValueArray[1], freq);

				if (interpGainFlag)
				{
					interpGainArray[0] = danl;
					danlValueArray[0] = m_DANLTableMPAdapter[startIndex + 6];
					danlValueArray[1] = m_DANLTableMPAdapter[startIndex + 6 + 1];
					interpGainArray[1] = Interpolate(freqTable[0], danlValueArray[0], freqTable[1], danlValueArray[1], freq);
					danl = Interpolate(instGainTable[0], interpGainArray[0], instGainTable[1], interpGainArray[1], InstGain);
				}
			}
			else
			{
				if (interpGainFlag)
				{
					danlValueArray[0] = m_DANLTableMPAdapter[startIndex];
					danlValueArray[1] = m_DANLTableMPAdapter[startIndex + 6];
					danl = Interpolate(instGainTable[0], danlValueArray[0], instGainTable[1], danlValueArray[1], InstGain);
				}
				else
				{
					danl = m_DANLTableMPAdapter[startIndex];
				}
			}

			return danl;
		}

		/// <summary>
		/// Evaluates at xNew the straight line through (x1, y1) and (x2, y2). A point outside the
		/// two x values is extrapolated, not clamped. Example: (0, 2), (10, 4) at xNew 5 gives 3.
		/// </summary>
		private static double Interpolate(double x1, double y1, double x2, double y2, double xNew)
		{

			double slope = (y2 - y1) / (x2 - x1);
			double intercept = y2 - slope * x2;
			double result = slope * xNew + intercept;
			return result;
		}

		void UpdatePredictSettingsVariables()
		{
		}
		#endregion
		#region Protected methods

		/// <summary>
		/// Starts the sequence on the instrument.
		/// </summary>
		protected override void ExecuteTask()
		{
			base.ExecuteTask();
		}

		/// <summary>
		/// Aborts the sequence currently executing on the Instrument Manager.
		/// </summary>
		protected override void AbortTask()
		{

			// The Sequence is aborted before the base class runs, and the DIF is unlocked last,
			// after both.
			Sequence.Abort();
			base.AbortTask();
			m_LseqAcqHandler.UnlockDIF();
		}

		private void MapIntegrityToStatusBits()
		{
			// Starts from the acquisition handler's status bits, then adds one bit for each
			// integrity flag the sequence reports, skipping bits already present.
			m_Variables["StatusBits"].Value = m_LseqAcqHandler.StatusBits;
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.ACQ_TRIGGER_ERROR) != 0 && !StatusBits.Contains(StatusQuestionableIntegrity.TriggerProblem))
				StatusBits.Add(StatusQuestionableIntegrity.TriggerProblem, "Trigger Timeout");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.ACQ_INPUT_OVERLOAD) != 0 && !StatusBits.Contains(StatusQuestionableIntegrity.ADCOverRange))
				StatusBits.Add(StatusQuestionableIntegrity.ADCOverRange, "");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.ACQ_MEMORY_ERROR) != 0 && !StatusBits.Contains(StatusQuestionableIntegrity.MemoryProblem))
				StatusBits.Add(StatusQuestionableIntegrity.MemoryProblem, "");
			// ACQ_FAILURE and MEAS_MEASUREMENT_ERROR both map to MeasurementError. Because this
			// check runs first, the "Acquisition Failure" text wins when both flags are set.
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.ACQ_FAILURE) != 0 && !StatusBits.Contains(StatusQuestionableIntegrity.MeasurementError))
				StatusBits.Add(StatusQuestionableIntegrity.MeasurementError, "Acquisition Failure");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.MEAS_BURST_NOT_FOUND) != 0 && !StatusBits.Contains(StatusQuestionableIntegritySignal.BurstNotFound))
				StatusBits.Add(StatusQuestionableIntegritySignal.BurstNotFound, "");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.MEAS_SYNC_ERROR) != 0 && !StatusBits.Contains(StatusQuestionableIntegritySignal.SyncError))
				StatusBits.Add(StatusQuestionableIntegritySignal.SyncError, "");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.MEAS_SIGNAL_TOO_NOISY) != 0 && !StatusBits.Contains(StatusQuestionableIntegritySignal.SignalTooNoisy))
				StatusBits.Add(StatusQuestionableIntegritySignal.SignalTooNoisy, "");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.MEAS_INSUFFICIENT_DATA) != 0 && !StatusBits.Contains(StatusQuestionableIntegrity.InsufficientData))
				StatusBits.Add(StatusQuestionableIntegrity.InsufficientData, "");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.MEAS_MEASUREMENT_ERROR) != 0 && !StatusBits.Contains(StatusQuestionableIntegrity.MeasurementError))
				StatusBits.Add(StatusQuestionableIntegrity.MeasurementError, "");
			if ((uint)(Sequence.SequenceIntegrity & IntegrityResult.CF_OUT_OF_BANDS) != 0 && !StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
				StatusBits.Add(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange, "");
		}

		/// <summary>
		/// Called when the LSeq task gets complete.
		/// </summary>
		/// <param name="args"></param>
		/// <see cref="Agilent.SAPhysics.Interfaces.Control.ITask.Complete"/>
		protected override void SequenceComplete(Object args)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SequenceComplete", "ListSequencerMac");

			// After an abort, the method returns here, so buffers are not cleared, the DIF is not
			// unlocked, status bits are not mapped and no completed event is raised from this
			// call.
			if (m_Aborted)
			{
				Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Has Aborted", "ListSequencerMac");
				return;
			}
        
			// Every error code branch below sets an integrity flag and calls Sequence.Abort. The
			// acquisition loops further down stop once Sequence.HasAborted is set.
			if (m_LseqAcqHandler.ErrorsAndWarnings.Count > 0)
			{
				foreach (int errNum in m_LseqAcqHandler.ErrorsAndWarnings.Keys)
				{
					String errStr = m_LseqAcqHandler.ErrorsAndWarnings[errNum] as String;
					switch (errNum)
					{
						case 1008:
							if (errStr.Contains("Capture memory"))
							{
								// The acquisition number is taken from token 10 of the message
								// split on space, '.', '#' and ':', and falls back to 0 if it does
								// not parse.
								String[] contents = errStr.Split(new char[] { ' ', '.', '#', ':' });
								int acq;
								if (!int.TryParse(contents[10], out acq))
								{
									acq = 0;
								}
								PostLseqSettingsConflictMessage(string.Format("Sequence too long"), acq, 0);
							}
							Sequence.SequenceIntegrity |= IntegrityResult.ACQ_FAILURE;
							Sequence.Abort();
							break;
						case 1004:
							if (errStr.Contains("minimum acquisition recovery"))
							{
								// For recovery-time messages, token 12 is the transition number
								// and token 21 the time in seconds. The minimum is shown in
								// microseconds and the maximum in seconds.
								String[] contents = errStr.Split(new char[] { ' ', '#', ':' });
								int transition = Convert.ToInt32(contents[12]);
								double transitionTime = Convert.ToDouble(contents[21]);
								PostLseqSettingsConflictMessage(string.Format("Transition Time should be greater than {0:F2} us", (transitionTime * 1000000)), transition, 0);
							}
							if (errStr.Contains("maximum acquisition recovery"))
							{
								String[] contents = errStr.Split(new char[] { ' ', '#', ':' });
								int transition = Convert.ToInt32(contents[12]);
								double transitionTime = Convert.ToDouble(contents[21]);
								PostLseqSettingsConflictMessage(string.Format("Transition Time should be less than {0:F4} s", transitionTime), transition, 0);
							}
							if (errStr.Contains("Power accumulation delay"))
							{                                
								// The acquisition and measurement numbers in the message count
								// from 1, so both are reduced by one. The measurement is then
								// mapped to its analysis step number for the conflict message. The
								// trailing "s" is stripped from token 26 before it is parsed as
								// seconds.
								String[] contents = errStr.Split(new char[] { ' ', ',', '#', ':' });
								int acq = Convert.ToInt32(contents[8]);
								int measNum = Convert.ToInt32(contents[18]);
								int stepNum = Sequence.Acquisition(acq - 1).PhysicalPowerAccMeas(measNum - 1).AnalysisStep.AnalysisStepNumber;
								contents[26] = contents[26].Replace("s", "");
								double measurementOffset = Convert.ToDouble(contents[26]);
								PostLseqSettingsConflictMessage(string.Format("Analysis Offset should be greater than {0:F2} us", (measurementOffset * 1000000)), acq, stepNum);
							}
							Sequence.SequenceIntegrity |= IntegrityResult.ACQ_FAILURE;
							Sequence.Abort();
							break;
						case 1022:
							// Only a trigger timeout is reported as a trigger error, and any other
							// message for this code counts as a general acquisition failure.
							if (errStr.Contains("TRIGGER_TIMEOUT"))
							{
								Sequence.SequenceIntegrity |= IntegrityResult.ACQ_TRIGGER_ERROR;
							}
							else
							{
								Sequence.SequenceIntegrity |= IntegrityResult.ACQ_FAILURE;
							}
							Sequence.Abort();
							break;
						case 1007:// license error
							if (errStr.Contains("CenterFrequency is outside of licensed bands"))
							{
								Sequence.SequenceIntegrity |= IntegrityResult.CF_OUT_OF_BANDS;
							}
							else
							{
								Sequence.SequenceIntegrity |= IntegrityResult.ACQ_FAILURE;                                
							}
							Sequence.Abort();
							break;
						default:
							Sequence.SequenceIntegrity |= IntegrityResult.ACQ_FAILURE;
							Sequence.Abort();
							AssertUtil.DebugAssert("ListSequencer", false, string.Format("Unknown Physics Error: ErrNum = {0}, ErrStr = {1}", errNum, errStr));
							break;
					}
				}

				// Any entry in the error and warning map marks initialisation as unsuccessful,
				// whatever its code.
				m_InitSuccessfully = false;
			}

			if (SeqAnalyzerOpMode == ListSequencerOperationMode.NORMAL)
			{
				// In normal mode the completion arguments carry per-acquisition results, and these
				// are copied into each AcquisitionDescriptor before its analysis steps run.
				CompleteEventArgs eventArgs = (CompleteEventArgs)args;
				for (int i = 0; ((i < Sequence.NumberOfAcquisitions) && (!Sequence.HasAborted)); i++)
				{
					Trace.WriteLineIf(DiagHelper.TimeStampEnabled,
						DiagHelper.DateTimeNowString() + ": [MAC    ] Red bar (" + (i + 1).ToString() + ") Starts", "LSEQ Time Stamp");

					AcquisitionDescriptor ad = Sequence.Acquisition(i);
					IntegrityResult integrity = IntegrityResult.INTEGRITY_OK;
					if (eventArgs.Acquisitions != null)
					{
						// Acquisitions up to and including m_CompletedAcq already have their
						// results, so only later ones get power results (with the noise floor
						// removed), overload flags and actual capture settings written here.
						if (i > m_CompletedAcq)
						{
							AssertUtil.DebugAssert("ListSequencer", (ad.NumberOfPowerAccumulations) == eventArgs.Acquisitions[i].PowerAccumulations.Length, "", "");
							BasicPowerMeasurementDescriptor pwrMeas = null;
							for (int k = 0; k < ad.NumberOfPowerAccumulations; k++)
							{
								pwrMeas = ad.PhysicalPowerAccMeas(k);
								pwrMeas.Power = ad.PowerResultsRemoveNoiseFloor(eventArgs.Acquisitions[i].PowerAccumulations[k]);
                                pwrMeas.ADCOverRange = eventArgs.Acquisitions[i].PwrAccADCOverRange[k];
								pwrMeas.RunMeasurement();
							}
							ad.ActualSampleInterval = eventArgs.Acquisitions[i].SampleInterval;
							ad.ActualIFBw = eventArgs.Acquisitions[i].ActualIFBW;
							ad.TriggerInterpolatorTime = eventArgs.Acquisitions[i].TriggerInterpolatorTime;
                            ad.AcquisitionPoints = eventArgs.Acquisitions[i].AcquisitionPoints;
						}
					}
					else
					{
						// Without acquisition results, every step of this acquisition carries
						// ACQ_FAILURE and is therefore skipped below.
						integrity |= IntegrityResult.ACQ_FAILURE;
					}
					for (int j = 0; ((j < ad.NumberOfPhysicalAnalysisSteps) && (!Sequence.HasAborted)); j++)
					{
						IntegrityResult aggregateStepIntegrity = IntegrityResult.INTEGRITY_OK;
						// Together these three tests process only the pairs (i, j) that come
						// strictly after (m_CurrentProcessingAcq, m_CurrentProcessingStep).
						// Example: with current pair (2, 1), steps 0 and 1 of acquisition 2 are
						// skipped, step 2 runs, and every step of acquisition 3 runs.
						if (i >= m_CurrentProcessingAcq)
						{
							if (i != m_CurrentProcessingAcq || j >= m_CurrentProcessingStep)
							{
								if (i != m_CurrentProcessingAcq || j != m_CurrentProcessingStep)
								{
									aggregateStepIntegrity |= integrity;
									// A step whose integrity has any bit in ACQ_ERROR_MASK is not
									// processed at all, so Process is never called for it.
									if ((aggregateStepIntegrity & IntegrityResult.ACQ_ERROR_MASK) == 0)
									{
										bool buffetAllocated = AllocateBuffer(false);
										if (buffetAllocated == true)
										{                                        
											bool inputOverloadDetected = false;
											if (!IsSimulated)
											{
												// A simulated instrument skips the sample fetch, so
												// neither the memory error nor the overload flag can
												// be raised here.
												if (!m_LseqAcqHandler.GetSamples(out inputOverloadDetected))
												{
													aggregateStepIntegrity |= IntegrityResult.ACQ_MEMORY_ERROR;
												}
											}								
											if (inputOverloadDetected == true)
											{
												aggregateStepIntegrity |= IntegrityResult.ACQ_INPUT_OVERLOAD;
											}
											//Begin processing here
											if (m_ClientSideBufferList.Count > 0)
											{
												// The task manager is reset before the steps are
												// queued, and the call then blocks until every
												// queued Process call has finished. This keeps the
												// buffers alive until then.
												SequenceTaskMgr.TaskMgr.Reset();
												foreach (ClientSideBufferHolder holder in m_ClientSideBufferList)
												{
													// A holder with no samples whose analysis step still
													// needs an array is flagged with a memory error, but
													// it is still passed to Process.
													if (holder.Samples.Length == 0 && holder.AnalysisStep.ReAllocateArrayRequired())
														aggregateStepIntegrity |= IntegrityResult.ACQ_MEMORY_ERROR;
													Trace.WriteLineIf(DiagHelper.TimeStampEnabled,
													DiagHelper.DateTimeNowString() + ": [Play-Back] Sequence Playback for Red(" + holder.Acquisition.AcquisitionNumber + ") Blue(" + holder.AnalysisStep.AnalysisStepNumber + ")", "LSEQ Time Stamp");
													holder.AnalysisStep.Process(aggregateStepIntegrity, holder.Samples, holder.Acquisition.ActualSampleInterval);
												}
												SequenceTaskMgr.TaskMgr.GoAndWaitForCompelte();
											}
										}
										else
										{
											aggregateStepIntegrity |= IntegrityResult.ACQ_MEMORY_ERROR;
										}
									}
								}
							}
						}
					}
					Trace.WriteLineIf(DiagHelper.TimeStampEnabled,
						DiagHelper.DateTimeNowString() + ": [MAC    ] Red bar (" + (i + 1).ToString() + ") complete", "LSEQ Time Stamp");
				}               
				Trace.WriteLineIf(DiagHelper.TimeStampEnabled,
						DiagHelper.DateTimeNowString() + ": [MAC    ] Sequence complete", "LSEQ Time Stamp");
			}
			else
			{
				ProcessSequenceSlowIQMode(args);
			}

			// Once the Sequence has aborted, the acquisition handler is aborted too, before its
			// buffers are cleared.
			if (Sequence.HasAborted)
			{
				m_LseqAcqHandler.Abort();
			}

			// Cleanup runs in a fixed order: buffers are freed, the DIF is unlocked, then status
			// bits are mapped. Both the combined-measurement hook and the completed event
			// therefore see the final integrity.
			ClearBuffer();
			m_LseqAcqHandler.UnlockDIF();
			MapIntegrityToStatusBits();
			
			ProcessCombinedMeas();
						
			SafeInvokeCompletedEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// Hook that runs after status bits are mapped and before the completed event. It does
		/// nothing here.
		/// </summary>
		protected virtual void ProcessCombinedMeas()
		{

		}

		/// <summary>
		/// Writes each acquisition to its own file, SLIQData&lt;n&gt;.bin, with n counting from 1,
		/// in a directory created under SlowIQStoringPath. The header is a completeness flag, the
		/// point count, the sample rate, the decimation factor and the count of written pairs.
		/// After the header come the decimated I/Q pairs as floats.
		/// </summary>
		private void ProcessSequenceSlowIQMode(Object args)
		{
			CompleteEventArgs eventArgs = (CompleteEventArgs)args;
			if (eventArgs.Acquisitions != null)
			{
				AssertUtil.DebugAssert("ListSequencer", eventArgs.Acquisitions.Length == Sequence.NumberOfAcquisitions, "", "");
				
				DirectoryInfo dirInfo= null;
				try
				{
					dirInfo = Directory.CreateDirectory(SlowIQStoringPath);
				}
				catch (Exception ex)
				{
					Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, ex.Message, "LSEQ SlowIQ");
					Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Create Directory Failed. Return", "LSEQ SlowIQ");
					// If the directory cannot be created, no file is written for any acquisition.
					return;
				}
				SlowIQAcqNumber = Sequence.NumberOfAcquisitions;

				for (int i = 0; i < eventArgs.Acquisitions.Length; i++)
				{
					AcquisitionResults acqRst = eventArgs.Acquisitions[i];
					// Samples are interleaved I/Q floats, so each point takes two elements. The
					// chunk buffer is capped at MAX_ANALYSIS_INTERVAL_ELEMENTS_FLOAT, and longer
					// acquisitions are read in several chunks.
					int bufSize = Math.Min(acqRst.AcquisitionPoints * 2, MAX_ANALYSIS_INTERVAL_ELEMENTS_FLOAT);

					// Segments are cleared before each acquisition, so every file reuses the same
					// array memory instead of stacking allocations.
					GetArrayManager<float>().ClearSegments();
                    GetArrayManager<double>().ClearSegments();

					ArraySegmentEx<float> buf = new ArraySegmentEx<float>();
					AllocSegment(buf, bufSize);

					AcquisitionDescriptor ad = Sequence.Acquisition(i);
					ad.ActualSampleInterval = acqRst.SampleInterval;
					ad.AcquisitionPoints = acqRst.AcquisitionPoints;

					FileStream fs = null;
					BinaryWriter bw = null;
					double sampleRate = 1.0 / ad.ActualSampleInterval;

					try
					{
						fs = new FileStream(dirInfo.FullName + "\\SLIQData" + (i + 1) + ".bin", FileMode.Create, FileAccess.ReadWrite, FileShare.None);
						bw = new BinaryWriter(fs);

						bool completeFileStatus;
						// The flag is written as true first and is set back to false only if a
						// sample read fails partway through.
						completeFileStatus = true;//this will be invalidated if the read from database fails
						bw.Write(completeFileStatus);
						bw.Write(ad.AcquisitionPoints);
						bw.Write(sampleRate);
						bw.Write(ad.SlowIQDecimationFactor);

						int realAcqPoints = 0;
						// This is a placeholder for the number of written pairs, which is only
						// known after the loop.
						bw.Write(realAcqPoints);//we will come back and overwrite this later

						int totalPointsRetrieved = 0;
						while (totalPointsRetrieved < ad.AcquisitionPoints)
						{
							// Each read takes at most half the buffer length in points, because
							// every point fills two buffer elements.
							int samplesToRetrieve = Math.Min(ad.AcquisitionPoints - totalPointsRetrieved, buf.MaxLength / 2);
							bool readSucessful;
							if (!m_LseqAcqHandler.GetSamples(Sequence.Acquisition(i).UniqueIdentifier, totalPointsRetrieved, samplesToRetrieve, 0, buf, out readSucessful))
							{
								completeFileStatus = false;
								break;
							}
							totalPointsRetrieved += samplesToRetrieve;

							// This picks the first pair in the chunk that falls on the decimation
							// grid, so the pairs kept are at global indices DF-1, 2·DF-1, and so
							// on. Example: DF 4 and chunk start 0 gives element 6 (point 3). With
							// a chunk start of 10, 10 % 4 = 2 gives element 2, which is global
							// point 11.
							int firstWantedSlowIQPoint = 2 * (ad.SlowIQDecimationFactor - 1 - ((totalPointsRetrieved - samplesToRetrieve) % ad.SlowIQDecimationFactor));
							for (int j = firstWantedSlowIQPoint; j < samplesToRetrieve * 2; j += 2 * ad.SlowIQDecimationFactor)
							{
								bw.Write(buf[j]);
								bw.Write(buf[j + 1]);
								realAcqPoints++;
							}
						}

						// Byte offset 17 is the placeholder: 1 byte for the bool, 4 for the point
						// count, 8 for the double rate and 4 for the decimation factor. This holds
						// only while those values keep those sizes.
						bw.Seek(17, SeekOrigin.Begin);
						bw.Write(realAcqPoints);

						if (completeFileStatus == false)
						{
							bw.Seek(0, SeekOrigin.Begin);
							bw.Write(completeFileStatus);
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Acquisition_" + (i + 1) + " " + ex.Message, "LSEQ SlowIQ");
						// A failure in one acquisition is traced and the loop moves on to the
						// next. The finally block still closes the writer and stream.
						continue;
					}
					finally
					{
						if (bw != null) bw.Close();
						if (fs != null) fs.Close();
					}
				}
			}
			else
			{
				Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Acquisition result is null", "LSEQ SlowIQ");
			}
		}

		/// <summary>
		/// Converts an analysis step's offset and interval from seconds into whole samples, and
		/// sizes buf for the interval as interleaved I/Q floats. It returns false and leaves buf at
		/// zero length when the interval is too long or the allocation fails.
		/// </summary>
		private bool AllocateClientSideBuffer(AcquisitionDescriptor ad, AnalysisStepDescriptor asd, ArraySegmentEx<float> buf, ref int measOffsetSamples, ref int measIntervalSamples)
		{
			bool success = true;
			// Rounding to five decimals keeps a value like 9.9999999 from truncating to 9.
			// Example: an offset of 10.25 µs at a 1 µs interval gives 10 samples, and
			// AnalysisOffsetTruncateCorr is 0.25 µs.
			double offset = Math.Round(asd.MeasurementOffset / ad.ActualSampleInterval, 5);
			measOffsetSamples = Convert.ToInt32(Math.Truncate(offset));
			asd.AnalysisOffsetTruncateCorr = (offset - measOffsetSamples) * ad.ActualSampleInterval;
			measIntervalSamples = Convert.ToInt32(Math.Truncate(asd.MeasurementInterval / ad.ActualSampleInterval));
			int length = measIntervalSamples * 2;
			if (length > MAX_ANALYSIS_INTERVAL_ELEMENTS_FLOAT)
			{
				length = 0;
				success = false;
			}
			try
			{
				AllocSegment(buf, length);
			}
			catch (InsufficientSizeException)
			{
				// A failed allocation is replaced with an empty segment, so buf is still in a
				// defined state for the caller.
				AllocSegment(buf, 0);
				success = false;
			}
			return success;
		}

		/// <summary>
		/// Releases all float and double segments, resets the handler's data-marshalling buffer and
		/// empties the client-side holder list. This must happen once a sequence's processing has
		/// finished.
		/// </summary>
		private void ClearBuffer()
		{
			Trace.WriteLineIf(DiagHelper.TimeStampEnabled,
				DiagHelper.DateTimeNowString() + ": [MAC] Clear Client-Side_Buffer", "LSEQ Time Stamp");
			GetArrayManager<float>().ClearSegments();
			GetArrayManager<double>().ClearSegments();
			m_LseqAcqHandler.ResetDataMarshallingAcqBuffer();
			ClearClientSideBufferHolder();
		}
		/// <summary>
		/// Each holder is reset before the list is cleared, so no holder keeps its segment or step
		/// references.
		/// </summary>
		private void ClearClientSideBufferHolder()
		{
			for (int i = 0; i < m_ClientSideBufferList.Count; i++)
			{
				m_ClientSideBufferList[i].Reset();
			}
			m_ClientSideBufferList.Clear();
		}
		#endregion

	}
}
