/*
 * Measures the Orfs offsets along two paths. In the swept path, SetupDtdAndFireAcquisition picks
 * the RBW, VBW, detector, sweep time and centre frequency for the current offset and side, then
 * either fires the sweep handler or, when nothing is pending, goes straight to ProcessDtdResults.
 * In the IQ path, IqPostProcess takes one acquisition and runs a single forward FFT. It then calls
 * GetInversFFTRecord once for each offset and side, and each call filters the spectrum and turns
 * it back into a time envelope. CalcResults builds the modulation and transition powers from those
 * envelopes across passes counted by m_averageCount. The m_offsetIndex, m_averageCount and
 * m_doneWith flags are shared state that tie these steps together.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.Types;
using Agilent.SA.BackusDsp;
using Agilent.Physics;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Exceptions;
using Agilent.SA.GpsaTypes;
using Agilent.SAPhysics.Interfaces5;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using System.Runtime.CompilerServices;


#endregion

namespace Agilent.SA.MAC
{
	public partial class Orfs
	{
		#region custom methods

        /// <summary>
        /// Returns true only for a Bts3 multi-carrier setup with the limit exception on, a Manual
        /// or Custom exception rule and a LimitedCustom offset list. The current offset must also
        /// be in a pending or finished state that the code accepts, and its RBW target must be
        /// neither Both nor Upper.
        /// </summary>
        private bool IsPosSkipped()
        {
            // Manual and Custom are the only exception-rule types that allow items to be skipped.
            bool bSkipItems = (TestLimitExceptionRuleType == TestLimitExceptionType.Manual || TestLimitExceptionRuleType == TestLimitExceptionType.Custom);

            // Because && binds tighter than ||, the state test is (modulation selected and not yet
            // done) or (modulation and transition both selected and both finished).
            return (BtsClass == GsmBtsClass.Bts3 && MultiCarrierLimitException
                    && bSkipItems && MultiOffsetFrequencyList == MultiOffsetFreqencyList.LimitedCustom
                    && ((m_info[m_offsetIndex].ModSel && !m_doneWithMod ||
                      m_info[m_offsetIndex].ModSel && m_info[m_offsetIndex].TransSel && m_doneWithMod && m_doneWithTrans)
                     && (m_offsetRbwTarget[m_offsetIndex] != TargetOffset.Both && m_offsetRbwTarget[m_offsetIndex] != TargetOffset.Upper))); // skip 60k and down for pos1~6         
        }      

		/// <summary>
		/// Picks the swept parameters for the current offset and side, sets the detector, sweep
		/// time, point count, centre frequency, LO mode and trigger, and starts the sweep handler.
		/// When there is nothing to measure, it calls ProcessDtdResults directly so the offset
		/// sequence keeps moving.
		/// </summary>
		private void SetupDtdAndFireAcquisition()
		{
			// An abort stops the setup before any state is changed.
			if (m_Aborted) { return; }

            // When no branch below assigns them, offset, RBW and VBW stay 0. That case always goes
            // with m_skipDtd set to true.
            double rbw = 0.0, vbw = 0.0, offset = 0.0, measuredRbw = 0.0;
			m_skipDtd = false;		

            // Modulation takes priority over transition. Transition settings are used only after
            // m_doneWithMod is set or when modulation is not selected for this offset.
            if (m_info[m_offsetIndex].ModSel && !m_doneWithMod)
            {
                if (BtsClass == GsmBtsClass.Bts2)
                {
                    offset = m_info[m_offsetIndex].ModOffset;
                    rbw = m_info[m_offsetIndex].ModRbw;
                    vbw = m_info[m_offsetIndex].ModVbw;
                }
                else
                {
                    // neg1 with reference processing or mod pos
                    if (m_offsetIndex == 0 && m_multiOffsetModRefPowerMeasured && !m_multiOffsetTransRefPowerMeasured)
                    {
                        // At offset index 0 with the modulation reference already measured but the
                        // transition reference not yet measured, the transition offset, RBW and
                        // VBW are used even though this is the modulation branch.
                        offset = m_info[0].TransOffset;
                        rbw = m_info[0].TransRbw;
                        vbw = m_info[0].TransVbw;
                    }
                    else
                    {
                        offset = m_info[m_offsetIndex].ModOffset;
                        rbw = m_info[m_offsetIndex].ModRbw;
                        vbw = m_info[m_offsetIndex].ModVbw;
                    }
                }
            }
            else if (m_info[m_offsetIndex].TransSel && !m_doneWithTrans)
            {
                offset = m_info[m_offsetIndex].TransOffset;
                rbw = m_info[m_offsetIndex].TransRbw;
                vbw = m_info[m_offsetIndex].TransVbw;
            }
            else
            {
                // Neither measurement is pending for this offset, so no sweep is taken.
                m_skipDtd = true;
            }
            
            // An offset of 0 on side 1 puts the sweep on the carrier itself. Bts3 still sweeps it
            // while any of the three reference-power flags is unset. Otherwise the carrier
            // reference already exists and the sweep is dropped.
            if (offset == 0.0 && m_dtdNegPos == 1)
            {
                if (BtsClass == GsmBtsClass.Bts3
                   &&  (!m_multiOffsetModRefPowerMeasuredFor30kRbw
                          || !m_multiOffsetModRefPowerMeasuredFor100kRbw
                          || !m_multiOffsetModRefPowerMeasuredFor300kRbw))
                {
                    m_skipDtd = false;

                }
                else // offset 0 and Rbw rel ref measured, skip it.
                {
                    m_skipDtd = true;
                }

            }


            // SWEPT_POINTS is only a default. The FullFrameMod branch or the non-skip path below
            // replaces it.
            DataAmount = SWEPT_POINTS;
            // The attenuation is derived from the offset chosen above, so this call must follow
            // the parameter selection.
            m_internalElecAttenuation = CalcElecAttenuation(offset, ElecAttenuation, BypassElecAttenuation);

            #region Set internal Detector

            // Modulation always uses the average detector. Its sweep time follows the same index-0
            // reference case as the parameter selection, so the timing matches the transition
            // settings picked there.
            if (m_info[m_offsetIndex].ModSel && !m_doneWithMod)
            {
                m_internalDetectorMode = PhysicsEnums.DetectorMode.Average;

                if (MeasTypeSelection == MeasType.ModAndSwitch && m_offsetIndex == 0 && m_multiOffsetModRefPowerMeasured && !m_multiOffsetTransRefPowerMeasured)
                {
                    m_internalSweepTime = m_dtdTransSweepTime;
                }
                else
                {
                    m_internalSweepTime = m_dtdModSweepTime; // use mod time
                }
            }
            else if (m_info[m_offsetIndex].TransSel && !m_doneWithTrans)
            {
                // A transition sweep at offset 0 uses the average detector; any non-zero offset
                // uses peak.
                if (offset == 0.0)
                {
                    m_internalDetectorMode = PhysicsEnums.DetectorMode.Average;
                }
                else
                {
                    m_internalDetectorMode = PhysicsEnums.DetectorMode.Peak;
                }

                m_internalSweepTime = m_dtdTransSweepTime;
            }
            else
            {
                // When nothing is pending, the peak detector and transition time are still set, so
                // the internal state stays defined even though the sweep is skipped.
                m_internalDetectorMode = PhysicsEnums.DetectorMode.Peak;
                m_internalSweepTime = m_dtdTransSweepTime;
            }

            SetupVbwAvgType();

            // FullFrameMod replaces the detector and sweep time chosen above. The replacement
            // comes after SetupVbwAvgType has run.
            if (MeasTypeSelection == MeasType.FullFrameMod)
            {
                m_internalDetectorMode = PhysicsEnums.DetectorMode.Average;
                m_internalSweepTime = m_dtdFfmodSweepTime;
                DataAmount = 8001; // to make the same length as bebop trace
            }
            else if (AverageState && FastPeakDet && MeasTypeSelection == MeasType.Switching && !TimeSlotState)
            {
                // With fast peak averaging on Switching, the carrier at offset 0 is averaged over
                // AverageBursts passes. At other offsets, all bursts are folded into one long
                // sweep instead.
                if (offset == 0.0)
                {
                    m_averageNumber = AverageBursts;
                }
                else
                {
                    m_averageNumber = 1;
                    // For example, with AverageBursts = 5 and a transition sweep time t, the code
                    // does a single pass with a sweep time of 5t.
                    m_internalSweepTime = m_dtdTransSweepTime * AverageBursts;
                }
            }

            #endregion

            // measuredRbw is taken from the requested RBW, not from anything SetSweptRbw may
            // change.
            SetSweptRbw(rbw, vbw);

            measuredRbw = rbw;

            // The skip path does no acquisition; results are processed straight away from the
            // existing state.
            if (m_skipDtd)
            {
                ProcessDtdResults();
            }
            else
            {
                // A swept span of 0 makes this a time-domain sweep at a fixed centre frequency.
                m_internalSweptSpan = 0;
                if (MeasTypeSelection != MeasType.FullFrameMod)
                {
                    // FullFrameMod keeps its 8001 points; every other type switches to
                    // DtdSweptPoints here.
                    DataAmount = DtdSweptPoints;
                }

                // The flag is true while Bts3 still lacks a reference power at any of the three
                // RBWs.
                bool isMod30k300k = false;
                if (BtsClass == GsmBtsClass.Bts3
                   && (!m_multiOffsetModRefPowerMeasuredFor100kRbw
                      || !m_multiOffsetModRefPowerMeasuredFor30kRbw
                      || !m_multiOffsetModRefPowerMeasuredFor300kRbw))
                {
                    isMod30k300k = true;
                }

                
                // Transition on Bts3, or modulation while references are still missing, sweeps
                // centred on a carrier rather than on an offset. m_carrierIndex must be below
                // NumOfCarriers both to take this path and to index CarrierFrequencyOffsetList.
                if ((m_info[m_offsetIndex].TransSel && !m_doneWithTrans &&
                     BtsClass == GsmBtsClass.Bts3 && m_carrierIndex < NumOfCarriers) ||
                    ((m_info[m_offsetIndex].ModSel &&
                      isMod30k300k && BtsClass == GsmBtsClass.Bts3 && m_carrierIndex < NumOfCarriers)))
                {
                    // For example, with CenterFrequency = 1 GHz, CenterFrequencyOffset = 0 and a
                    // carrier offset of +600 kHz, the sweep is centred at 1.0006 GHz.
                    m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[m_carrierIndex];
                }
                else if (m_dtdNegPos == 1)
                {
                    // Side 1 measures above the carriers. A non-contiguous inner region starts
                    // from the carrier just below the break point, a single carrier starts from
                    // carrier 0, and otherwise the offset is added to the highest carrier.
                    if (GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers) && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous && NonContiguousRegionSelection == NonContiguousRegion.Inner)
                    {
                        m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[CarrFreqAllocBreakPt - 1] + offset;
                    }
                    else if (GsmDefs.IsSingleCarrier(BtsClass, NumOfCarriers))
                    {
                        m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[0] + offset;
                    }
                    else
                    {
                        m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[NumOfCarriers - 1] + offset;
                    }
                }
                else
                {
                    // The other side measures below the carriers, subtracting the offset from
                    // either the carrier at the break point or carrier 0.
                    if (GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers) && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous && NonContiguousRegionSelection == NonContiguousRegion.Inner)
                    {
                        m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[CarrFreqAllocBreakPt] - offset;
                    }
                    else
                    {
                        m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[0] - offset;
                    }
                }

                // MaxFreqRange is twice the distance from the measurement centre plus the RBW. For
                // example, a sweep 1.8 MHz away with a 30 kHz RBW gives 3.63 MHz.
                double MaxFreqRange = Math.Abs(m_internalSweptCenterFrequency - CenterFrequency) * 2 + measuredRbw;
                m_internalLOMode = Utilities.GetLoMode(PhysicsEnums.LOMode.Auto, PhaseNoiseOpt, MaxFreqRange, AcquisitionTech.Lo2fIntegerN, PlatformDatabase);
                // The trigger override must come before the swept parameters are handed to the
                // handler, or the handler would get the unmodified trigger source.
                OverwriteInternalTriggerParameters();                
                HandleSweptParametersToSweepAcqHandler();
                m_sweepAcqHandler.Setup();
                // An abort can arrive during Setup; this check keeps Execute from starting.
                if (m_Aborted) { return; }
                m_sweepAcqHandler.Execute();
            }
        }

        /// <summary>
        /// Rewrites the internal trigger source and sync source. It must run before
        /// HandleSweptParametersToSweepAcqHandler copies those fields into the handler.
        /// </summary>
        private void OverwriteInternalTriggerParameters()
        {

            // This is a workaround for RF-25453 , BtsClass is checked since GSM and Evo ORFS use
            // same code path.
            // GSM doesn't has this RF-25453 issue, periodic timer behavior is correct

            if (BtsClass == GsmBtsClass.Bts3
                && UsePeriodicTimerForAcquisition())
            {
                // Only the internal copies change; TriggerSourceSelection and
                // FrameTriggerSyncSource stay as the user set them.
                m_internalTriggerSource = PhysicsEnums.TriggerSource.Period;
                m_internalPeriodicTrigSyncSource = PhysicsEnums.PeriodTrigSyncSource.None;
            }
        }

        // Control a workaround path for RF-25453 , refer to OverwriteInternalTriggerParameters comments for detail.
        // In Evo ORFS period: Sync Source None can't provide desired delay time between IF signals response

        // Evo ORFS period: Sync Source None + RF burst can provide desired delay time between IF signals response

        // This workaround is not necessary for Frame trigger mode.
        private bool UsePeriodicTimerForAcquisition()
        {
            bool isExternalRFBurstTriggerSource = TriggerSourceSelection == Agilent.SA.MAC.PhysicsEnums.TriggerSource.RFBurst;
            bool isPeriodWithRFBurstSettingOnFramTrigSyncSourceElement
                = FrameTriggerSyncSource == PhysicsEnums.PeriodTrigSyncSource.RFBurst;

            // Returns true for an RF burst trigger, or for a Frame or Period trigger whose frame
            // sync source is RF burst.
            return isExternalRFBurstTriggerSource 
                || (IsTriggerSourcePeriodicTimer() && isPeriodWithRFBurstSettingOnFramTrigSyncSourceElement);
        }

        private bool IsTriggerSourcePeriodicTimer()
        {
            // Frame and Period both count as the periodic timer for this check.
            return TriggerSourceSelection == PhysicsEnums.TriggerSource.Frame
                        || TriggerSourceSelection == PhysicsEnums.TriggerSource.Period;
        }

        /// <summary>
        /// Handles a finished IQ acquisition. It takes a forward FFT once, then for each selected
        /// offset and side it filters and inverse-transforms the spectrum and feeds the envelope to
        /// CalcResults. After the last average, it hands control back to the multi-offset sequence.
        /// </summary>
        private void IqPostProcess()
		{
			if (m_Aborted) { return; }

			int i;

			// Without a handler or float data there is nothing to process, and no completion event
			// is raised on this path.
			if (m_iqAcqHandler == null || m_iqAcqHandler.DataFloat == null)
			{
				return;
			}
            
            LogTimeToFile("IQ Acquisition: ");

			TraceUnit traceUnit = TraceUnit.Lin;
		    double modRbw, modOffset;
		    double ifftedSampleRate;
		    double lastRbw = -1.0;

			// Merging keeps the first value for any key, so earlier errors and status bits are not
			// overwritten by this acquisition.
			SetErrorsAndWarnings(m_iqAcqHandler.ErrorsAndWarnings);
			SetStatusBits(m_iqAcqHandler.StatusBits);

            // An out-of-range frequency ends the measurement at once, with a completed event and
            // no results computed.
            if (StatusBits.ContainsKey(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
				return;
            }

            // Demodulation takes a separate route: the data is frequency-shifted and handed to
            // ProcessResultsWithBebop, and the offset loops below are not run.
            if (m_demodRequired)
			{
				GetAcqDataAndSetToResultVariables();
				CopyBebopIqDataWithFreqShift();
				ProcessResultsWithBebop();
				return;
			}

			// While more averages remain, the next acquisition is requested before this one is
			// processed.
			if (m_averageCount + 1 < m_averageNumber)
			{
				if (m_Aborted) { return; }

				m_iqAcqHandler.Execute();
            }

			// The order matters. Copying the data sets m_sampleInterval and the FFT length,
			// GetIqDataResults derives m_sampleRate from them, and GetFFTRecord fills the spectrum
			// that every inverse record reads.
			GetAcqDataAndSetToResultVariables();
			GetIqDataResults();
            LogTimeToFile("IQ data handling: ");

			GetFFTRecord();
            LogTimeToFile("FFT process: ");

            /* Starting the computation of the negative side 
            by loopking through the frequency offsets */

			#region Neg 1
            i = 0;
            // Offset entry 0 is the carrier reference. Its RBW and selection flags are copied into
            // m_carrierOffsetInfo[0] so the carrier result is kept apart from m_info.
            m_carrierOffsetInfo[i].ModRbw = m_info[0].ModRbw;
            m_carrierOffsetInfo[i].ModSel = m_info[0].ModSel;
            m_carrierOffsetInfo[i].ModVbw = m_info[0].ModVbw;
            m_carrierOffsetInfo[i].TransRbw = m_info[0].TransRbw;
            m_carrierOffsetInfo[i].TransSel = m_info[0].TransSel;
            m_carrierOffsetInfo[i].TransVbw = m_info[0].TransVbw;
            modRbw = m_info[0].ModRbw;
            // The carrier's own frequency offset is used, so the filter is centred on carrier 0
            // instead of an adjacent channel.
            modOffset = CarrierFrequencyOffsetList[i];
            m_currentRbw = modRbw;
            m_currentFilterType = FilterType.SyncTuned5;

            GetInversFFTRecord(modOffset, modRbw, lastRbw, out ifftedSampleRate);
            lastRbw = modRbw;
            m_actualSweepTime = m_truncatedIFftRfEnvelopeTrace.Length / ifftedSampleRate;
            // A sample interval of 1/ifftedSampleRate is passed explicitly, so CalcResults does
            // not fall back to m_actualSweepTime.
            CalcResults(m_truncatedIFftRfEnvelopeTrace, traceUnit, m_carrierOffsetInfo[i], 0, modRbw, modRbw, false, m_averageNumber, 1.0/ifftedSampleRate);

            // The reference powers are published only on the final average, once CalcResults has
            // finished the running sum.
            if (m_averageCount >= (m_averageNumber - 1))
			{
                ModCarrRefPowerList[i] = m_carrierOffsetInfo[i].ModDBm[0];
                TransCarrRefPowerList[i] = m_carrierOffsetInfo[i].TransDBm[0];

                // With a manual reference, only the modulation reference is replaced, for both
                // sides. The transition reference keeps whatever values it already had.
                if (!ModRefPowerAuto)
                {
                    m_info[0].ModDBm[0] = ModRefPower;
                    m_info[0].ModDBm[1] = ModRefPower;
                }
                else
                {
                    m_info[0].ModDBm[0] = ModCarrRefPowerList[0];
                    m_info[0].TransDBm[0] = TransCarrRefPowerList[0];
                    m_info[0].ModDBm[1] = m_info[0].ModDBm[0];
                    m_info[0].TransDBm[1] = m_info[0].TransDBm[0];
                }
			}

            // Each processed offset side adds one to the counter that drives AveragePercentage.
            m_fftProgressCounter++;
			#endregion

            /* Frequency Offset List includes all the 3GPP relevant frequency Offsets but only 
             * those with the selected MeasTypeSelection parameters ON*/
            #region Neg 2:6 and Pos 1:6
            for (m_offsetIndex = 1; m_offsetIndex < m_numberOfOffsets && m_info[m_offsetIndex].FftSel; m_offsetIndex++)
			{                
                // Side 0 uses a negative frequency and side 1 a positive one. The loop over
                // offsets stops at the first offset whose FftSel is false.
                for (int negPos = 0; negPos < 2; negPos++)
				{
					if (m_Aborted) { return; }

                    modRbw = m_info[m_offsetIndex].ModRbw;
                    modOffset = m_info[m_offsetIndex].ModOffset;
                    m_currentRbw = modRbw;
					m_currentFilterType = FilterType.SyncTuned5;

                    // The factor (2*negPos - 1) gives -1 then +1. For example, a 400 kHz offset
                    // with CenterFrequencyOffset = 0 filters at -400 kHz and then at +400 kHz.
                    GetInversFFTRecord((2 * negPos - 1) * (modOffset + Math.Abs(CenterFrequencyOffset)),
                        modRbw, lastRbw, out ifftedSampleRate);

				    lastRbw = modRbw;
                    m_actualSweepTime = m_truncatedIFftRfEnvelopeTrace.Length / ifftedSampleRate;
                    LogTimeToFile("InvFFT process, FreqOffset = " + modOffset.ToString() + " Avg = " + m_averageCount.ToString()  + ": ");

                    CalcResults(m_truncatedIFftRfEnvelopeTrace, traceUnit, m_info[m_offsetIndex], negPos, modRbw, modRbw, false, m_averageNumber, 1.0/ifftedSampleRate);

                    LogTimeToFile("Avg/CalcResults: ");

					m_fftProgressCounter++;
				}	
			}

            #endregion

            // For example, 13 processed sides out of m_total = 26 gives 50 percent.
            AveragePercentage = 100.0 * m_fftProgressCounter / m_total;


			// Partial updates are raised only when averaging is on and no abort happened.
			if (!m_Aborted && AverageState)
			{
				EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
			}

			// The counter is advanced after every offset has used the current value. CalcResults
			// relies on it to tell the first, middle and final passes apart.
			m_averageCount++;
			if (m_averageCount >= m_averageNumber)
			{
				m_doneWithFft = true;
				m_averageCount = 0;
				m_dtdNegPos = 0;
                // For ModAndSwitch with a non-Custom list, the offset index goes back to 0 so the
                // swept stage starts over. Otherwise it keeps the value the loop ended on.
                if (MeasTypeSelection == MeasType.ModAndSwitch && MultiOffsetFrequencyList != MultiOffsetFreqencyList.Custom)
                {
                    m_offsetIndex = 0;
                }

				// Signalling this event hands control back to the multi-offset thread after the
				// FFT stage is marked done.
				m_Thread.SignalEvent("ExecuteMultiOffsetMeas");
			}
		}

		private void SetStatusBits(Hashtable statusBits)
		{
			AddHashtableElements(statusBits, StatusBits);
		}

		private void SetErrorsAndWarnings(Hashtable errorsAndWarnings)
		{
			AddHashtableElements(errorsAndWarnings, ErrorsAndWarnings);
		}

		/// <summary>
		/// Copies entries from source to destination, skipping keys that already exist. A duplicate
		/// key keeps the destination's value, and source is left unchanged.
		/// </summary>
		private static void AddHashtableElements(Hashtable source, Hashtable destination)
		{
			foreach (DictionaryEntry item in source)
			{
				if (!destination.Contains(item.Key))
				{
					destination.Add(item.Key, item.Value);
				}
			}
		}

        /// <summary>
        /// Folds one time trace into infoT for side negPosIndex. Modulation power is averaged
        /// across passes by summing and dividing on the last one, and transition power is either
        /// averaged or peak-held. Both are converted to dBm and stored as dBc against the entry-0
        /// reference.
        /// </summary>
        private void CalcResults(ArraySegmentEx<float> timeDomainTrace, TraceUnit traceUnit, OffsetInformationType infoT, int negPosIndex, double measuredRbw, double measuredVbw, bool isTransRefPowerTypeAverage,
			int numberOfAverage, double sampleInterval = -1, bool isModExceptionApplied = false)
		{
			double actualSampleRate = 0.0;
			double dBm = -999.0;

		    // A non-positive interval means the caller did not supply one. For example, a 1 ms
		    // sweep over 1001 points gives 1 µs.
		    if (sampleInterval <= 0.0)
		    {      
		        sampleInterval = m_actualSweepTime / (timeDomainTrace.Length - 1);                
		    }

            // A zero interval leaves actualSampleRate at 0 instead of dividing by zero.
            if (sampleInterval != 0.0)
			{
				actualSampleRate = 1 / sampleInterval;
			}

			// The trace is converted in place, so the transition branch below sees whatever unit
			// this branch leaves behind; traceUnit tracks that change.
			if (infoT.ModSel && !m_doneWithMod)
			{
				if (traceUnit == TraceUnit.Log)
				{
                    // The Standard method always measures on a linear trace. Legacy does so only
                    // with power averaging.
                    if (RadioDevice == RadioDevice.Bts && ModAvgMethodLogBts == ModAvgTypeLogBts.Standard ||
                        RadioDevice == RadioDevice.Ms && ModAvgMethodLogMs == ModAvgTypeLogMs.Standard ||
                        ((RadioDevice == RadioDevice.Bts && ModAvgMethodLogBts == ModAvgTypeLogBts.Legacy ||
                          RadioDevice == RadioDevice.Ms && ModAvgMethodLogMs == ModAvgTypeLogMs.Legacy) &&
                         ModulationAverageMethod == ModAverage.PowerAverage))
					{
						m_resultsConductor.Log10ToMagSqr(timeDomainTrace, timeDomainTrace);
						traceUnit = TraceUnit.Lin;
					}
				}
				else
				{
                    // Legacy with log-power averaging converts a linear trace to log before the
                    // measurement.
                    if (RadioDevice == RadioDevice.Bts && ModAvgMethodLogBts == ModAvgTypeLogBts.Legacy ||
                        RadioDevice == RadioDevice.Ms && ModAvgMethodLogMs == ModAvgTypeLogMs.Legacy)
					{
                        if (ModulationAverageMethod == ModAverage.LogPowerAverage)
						{
							m_resultsConductor.ConvertToLog10(timeDomainTrace, timeDomainTrace);
							traceUnit = TraceUnit.Log;
						}
					}
				}

				// The start time is turned into a sample index. For example, m_t0Sec = 100 µs at 1
				// MHz gives 100 samples.
				SetModRange(m_t0Sec * actualSampleRate, sampleInterval);

				if (MeasTypeSelection == MeasType.FullFrameMod && MeasMethodSelection == MeasMethod.Gate)
				{
					// Here the constant is divided by the sample interval and truncated to an
					// integer sample count for the gated measurement.
					dBm = DoModMeas(timeDomainTrace, (int)(0.000576923076923077 / sampleInterval));
				}
				else
				{
					dBm = DoModMeas(timeDomainTrace);
				}

                // Under the Standard method the result is linear, so log-power averaging converts
                // each pass to dBm before it is summed.
                if (RadioDevice == RadioDevice.Bts && ModAvgMethodLogBts == ModAvgTypeLogBts.Standard ||
                    RadioDevice == RadioDevice.Ms && ModAvgMethodLogMs == ModAvgTypeLogMs.Standard)
				{
                    if (ModulationAverageMethod == ModAverage.LogPowerAverage)
					{
						dBm = (10 * Math.Log10(dBm) + ActiveInput.GetVoltsSqToDbm());
					}
				}
                
				// The first pass overwrites any value left from an earlier measurement.
				if (m_averageCount == 0)
				{
					infoT.ModDBm[negPosIndex] = dBm;
				}

				// Middle passes only add. For example, with 3 averages, pass 0 stores d0, pass 1
				// adds d1, and pass 2 adds d2 and divides by 3.
				if (m_averageCount < numberOfAverage - 1)
				{
					if (m_averageCount != 0)
					{
						infoT.ModDBm[negPosIndex] += dBm;
					}
				}
				else
				{
					if (m_averageCount != 0)
					{
						infoT.ModDBm[negPosIndex] += dBm;
						infoT.ModDBm[negPosIndex] /= numberOfAverage;
					}

                    // Power averaging keeps the sum linear and converts it to dBm only once, after
                    // the division.
                    if (ModulationAverageMethod == ModAverage.PowerAverage)
					{
						infoT.ModDBm[negPosIndex] = 10 * Math.Log10(infoT.ModDBm[negPosIndex]) + ActiveInput.GetVoltsSqToDbm();
					}

                    // Subtracting 10·log10(2) lowers the result by about 3.01 dB.
                    if(isModExceptionApplied)
                    {
                        infoT.ModDBm[negPosIndex] -= 10 * Math.Log10(2);

                    }
				}

				// dBc is taken against the current side-0 reference stored in m_info[0].
				infoT.ModDBc[negPosIndex] = infoT.ModDBm[negPosIndex] - m_info[0].ModDBm[0];
			}

			// The transition result is updated only when this trace was taken with the transition
			// RBW and VBW.
			if (infoT.TransSel && infoT.TransRbw == measuredRbw && infoT.TransVbw == measuredVbw && !m_doneWithTrans)
			{
				// The transition measurement works on a log trace, so a linear trace is converted
				// in place.
				if (traceUnit == TraceUnit.Lin)
				{
					m_resultsConductor.ConvertToLog10(timeDomainTrace, timeDomainTrace);
				}

				dBm = DoTransMeas(timeDomainTrace, isTransRefPowerTypeAverage);

				if (isTransRefPowerTypeAverage)
				{
					if (ModulationAverageMethod == ModAverage.PowerAverage)
					{
						// With power averaging, each dBm result is turned back into linear power,
						// 10^((dBm - k)/10), so the average is taken on power. It is converted
						// back to dBm on the final pass.
						dBm = Math.Pow(10, (dBm - ActiveInput.GetVoltsSqToDbm()) / 10.0);
					}

					if (m_averageCount == 0)
					{
						infoT.TransDBm[negPosIndex] = dBm;
					}

					if (m_averageCount < numberOfAverage - 1)
					{
						if (m_averageCount != 0)
						{
							infoT.TransDBm[negPosIndex] += dBm;
						}
					}
					else
					{
						if (m_averageCount != 0)
						{
							infoT.TransDBm[negPosIndex] += dBm;
							infoT.TransDBm[negPosIndex] /= numberOfAverage;
						}
						if (ModulationAverageMethod == ModAverage.PowerAverage)
						{
							infoT.TransDBm[negPosIndex] = 10 * Math.Log10(infoT.TransDBm[negPosIndex]) + ActiveInput.GetVoltsSqToDbm();
						}
					}
				}
				else
				{
					// The non-averaging mode holds the highest dBm seen over all passes.
					if (m_averageCount == 0)
					{
						infoT.TransDBm[negPosIndex] = dBm;
					}
					else if (infoT.TransDBm[negPosIndex] < dBm)
					{
						infoT.TransDBm[negPosIndex] = dBm;
					}
				}

				// Transition dBc is taken against the transition reference, not the modulation
				// one.
				infoT.TransDBc[negPosIndex] = infoT.TransDBm[negPosIndex] - m_info[0].TransDBm[0];
			}
		}

		/// <summary>
		/// Keeps per-side display traces: modulation traces are averaged in the unit the averaging
		/// method needs, and transition traces are peak-held under the same RBW and VBW match as
		/// CalcResults.
		/// </summary>
		private void AverageSingleOffsetTrace(ArraySegmentEx<float> timeVec, TraceUnit traceUnit, OffsetInformationType infoT, int negPosIndex, double measuredRbw, double measuredVbw)
		{
			// The scratch buffer is resized to the input so the unit conversions below can write
			// into it.
			m_tempAvgTrace.Resize(timeVec.Length);

			// The modulation trace is averaged in log for log-power averaging and in linear
			// otherwise, converting into m_tempAvgTrace only when the input unit differs.
			if (infoT.ModSel)
			{
                if (ModulationAverageMethod == ModAverage.LogPowerAverage)
				{
					if (traceUnit == TraceUnit.Lin)
					{
						m_resultsConductor.ConvertToLog10(timeVec, m_tempAvgTrace);
						infoT.ModAverageTrace = AverageTheTrace(m_tempAvgTrace, infoT.ModAverageTrace, negPosIndex);
					}
					else
					{
						infoT.ModAverageTrace = AverageTheTrace(timeVec, infoT.ModAverageTrace, negPosIndex);
					}
				}
				else
				{
					if (traceUnit == TraceUnit.Log)
					{
						m_resultsConductor.Log10ToMagSqr(timeVec, m_tempAvgTrace);
						infoT.ModAverageTrace = AverageTheTrace(m_tempAvgTrace, infoT.ModAverageTrace, negPosIndex);
					}
					else
					{
						infoT.ModAverageTrace = AverageTheTrace(timeVec, infoT.ModAverageTrace, negPosIndex);
					}
				}
			}

			if (infoT.TransSel && infoT.TransRbw == measuredRbw && infoT.TransVbw == measuredVbw)
			{
				infoT.TransPeakHoldTrace = PeakHoldTheTrace(timeVec, infoT.TransPeakHoldTrace, negPosIndex);
			}
		}

		/// <summary>
		/// Updates one row of a two-dimensional trace with a running mean and returns the same
		/// array.
		/// </summary>
		private float[,] AverageTheTrace(ArraySegmentEx<float> currentTrace, float[,] averageTrace, int negPosIndex)
		{
			if (m_averageNumber > 1)
			{
				float avgValue;
				float freshValue;
				// Length/2 is the row length only when the array has exactly two rows, one per
				// side.
				for (int i = 0; i < averageTrace.Length / 2; i++)
				{
					avgValue = averageTrace[negPosIndex, i];
					freshValue = (float)currentTrace[i];
					if (m_averageCount == 0)
					{
						averageTrace[negPosIndex, i] = freshValue;
					}
					else
					{
						// The running mean weights the old value by the passes already done. For
						// example, avg = 10 after 2 passes and fresh = 13 gives (20 + 13)/3 = 11.
						averageTrace[negPosIndex, i] = (avgValue * m_averageCount + freshValue) / (m_averageCount + 1);
					}
				}
			}
			else
			{
				for (int i = 0; i < averageTrace.Length / 2; i++)
				{
					averageTrace[negPosIndex, i] = (float)currentTrace[i];
				}
			}

			return averageTrace;
		}

		/// <summary>
		/// Same shape as AverageTheTrace, but later passes keep the larger value instead of
		/// averaging.
		/// </summary>
		private float[,] PeakHoldTheTrace(ArraySegmentEx<float> currentTrace, float[,] averageTrace, int negPosIndex)
		{
			if (m_averageNumber > 1)
			{
				float avgValue;
				float freshValue;
				for (int i = 0; i < averageTrace.Length / 2; i++)
				{
					avgValue = averageTrace[negPosIndex, i];
					freshValue = (float)currentTrace[i];
					if (m_averageCount == 0)
					{
						averageTrace[negPosIndex, i] = freshValue;
					}
					else
					{
						averageTrace[negPosIndex, i] = (avgValue > freshValue) ? avgValue : freshValue;
					}
				}
			}
			else
			{
				for (int i = 0; i < averageTrace.Length / 2; i++)
				{
					averageTrace[negPosIndex, i] = (float)currentTrace[i];
				}
			}

			return averageTrace;
		}

		/// <summary>
		/// Averages a swept trace into the caller's buffers. It returns sweptTempAverageTrace,
		/// which is one of those buffers, not a new array.
		/// </summary>
		private ArraySegmentEx<float> AverageSweptTrace(ArraySegmentEx<double> currentTrace, ArraySegmentEx<float> sweptAverageTrace, ArraySegmentEx<float> sweptTempTrace, ArraySegmentEx<float> sweptTempAverageTrace)
		{
			sweptAverageTrace.Resize(currentTrace.Length);
			sweptTempTrace.Resize(currentTrace.Length);
			sweptTempAverageTrace.Resize(currentTrace.Length);

			// With a single average, the input is copied through unchanged.
			if (m_averageNumber > 1)
			{
                // Power averaging works on linear magnitude squared; any other method works on the
                // trace as given.
                if (ModulationAverageMethod == ModAverage.PowerAverage)
				{
					m_resultsConductor.Log10ToMagSqr(currentTrace, sweptTempTrace);
				}
				else
				{
					currentTrace.CopyTo<float>(sweptTempTrace);
				}

                {
                    float avgValue;
                    float freshValue;
                    for (int i = 0; i < sweptTempTrace.Length; i++)
                    {
                        avgValue = sweptAverageTrace[i];
                        freshValue = sweptTempTrace[i];
                        // Only the Modulation type takes a running mean; every other type holds
                        // the maximum.
                        if (MeasTypeSelection == MeasType.Modulation)
                        {
                            if (m_averageCount == 0)
                            {
                                sweptAverageTrace[i] = freshValue;
                            }
                            else
                            {
                                sweptAverageTrace[i] = (avgValue * m_averageCount + freshValue) / (m_averageCount + 1);
                            }
                        }
                        else
                        {
                            if (m_averageCount == 0)
                            {
                                sweptAverageTrace[i] = freshValue;
                            }
                            else
                            {
                                sweptAverageTrace[i] = (avgValue > freshValue) ? avgValue : freshValue;
                            }
                        }
                    }
                }

				// The linear average is converted back to log so the returned trace is in the same
				// unit as the input.
				if (ModulationAverageMethod == ModAverage.PowerAverage)
				{
					m_resultsConductor.ConvertToLog10(sweptAverageTrace, sweptTempAverageTrace);
				}
				else
				{
					sweptAverageTrace.CopyTo<float>(sweptTempAverageTrace);
				}
			}
			else
			{
				currentTrace.CopyTo<float>(sweptTempAverageTrace);
			}

			return sweptTempAverageTrace;
		}

		/// <summary>
		/// Reads the acquisition's point count, IF bandwidth, format, sample interval and trigger
		/// time, and derives the acquisition time and FFT length. It then copies the raw IQ data
		/// into m_iqData.
		/// </summary>
		private void GetAcqDataAndSetToResultVariables()
		{
			if (m_Aborted) { return; }

			ActualAcquisitionPoints = m_iqAcqHandler.ActualAcquisitionPoints;
			ActualIFBW = m_iqAcqHandler.ActualIFBw;
			IqRequestDataFormat = m_iqAcqHandler.DataFormat;
			m_sampleInterval = m_iqAcqHandler.SampleInterval;
            TriggerInterpolatorTime = m_iqAcqHandler.TriggerInterpolatorTime;
			// N points span N - 1 intervals. For example, 1001 points at 1 µs give 1 ms.
			ActualAcquisitionTime = m_sampleInterval * (ActualAcquisitionPoints - 1);
            // The FFT length rounds the point count up to a power of two. For example, 3000
            // becomes 4096, and 4096 stays 4096.
            FftLengthInPoints = (int)Math.Pow(2, Math.Ceiling(Math.Log(ActualAcquisitionPoints) / Math.Log(2)));
			CopyExactIqDataPoints();
		}

		private void CopyExactIqDataPoints()
		{
			if (m_Aborted) { return; }

			if (m_iqAcqHandler.DataFloat == null)
			{
				return;
			}

			// Each IQ point takes two floats, real then imaginary.
			int dataLength = 2 * ActualAcquisitionPoints;
			if (dataLength >= m_iqData.MaxLength)
			{
				dataLength = m_iqData.MaxLength;			
				// A clamp to an odd MaxLength drops one float. For example, 1001 becomes 1000, so
				// no half pair is copied.
				dataLength = (dataLength / 2) * 2;			// ensure it's a value divisible by 2 (sum_re/sum_im)
			}

			m_iqData.CopyFrom(m_iqAcqHandler.DataFloat, 0, 0, dataLength, true);			
		}
        
        /// <summary>
        /// Rotates each IQ sample by a phase that grows linearly. This shifts the whole record by
        /// the difference between the handler's centre and CenterFrequency, and the result is
        /// written to m_iqDataForBebop. It reads m_iqData, so it must follow CopyExactIqDataPoints.
        /// </summary>
        private void CopyBebopIqDataWithFreqShift()
        {
            if (m_Aborted)
            {
                return;
            }

            // Apply freq shift for bebop
            double freqShiftDifference = m_iqAcqHandler.CenterFrequency - CenterFrequency;
            double sampleIntv = m_iqAcqHandler.SampleInterval;
            double twoPi = 2 * Math.PI;


            // The phase step per sample is 2π·Δf·dt. For example, Δf = 100 kHz and dt = 1 µs give
            // 0.2π radians per sample.
            double expCoeff = freqShiftDifference * sampleIntv * twoPi;

            int iqPair;
            int rePos = 0; // Index of the real part
            int imPos = 1; // Index of the imaginary part
            int maxPair = m_iqAcqHandler.ActualAcquisitionPoints;
            double phaseChannel = 0;

            m_iqDataForBebop.Resize(maxPair * 2);

            for (iqPair = 0; iqPair < maxPair; iqPair++)
            {
                float realVal = m_iqData[rePos];
                float imgVal  = m_iqData[imPos];
                
                float c = (float)Math.Cos(phaseChannel);
                float s = (float)Math.Sin(phaseChannel);

                // This is the complex product (re + j·im)·e^{jφ}.
                m_iqDataForBebop[rePos] = realVal * c - imgVal * s;
                m_iqDataForBebop[imPos] = realVal * s + imgVal * c;

                rePos += 2;
                imPos += 2;
                phaseChannel = phaseChannel + expCoeff;
            }

        }

        /// <summary>
        /// m_sampleRate comes from the results conductor, computed from the sample interval and IF
        /// bandwidth.
        /// </summary>
        private void GetIqDataResults()
		{
			if (m_Aborted) { return; }

            m_resultsConductor.CalculateSampleRate(m_sampleInterval, ActualIFBW);
			m_sampleRate = m_resultsConductor.SampleRate;
        }

		/// <summary>
		/// Applies a Tukey window and a forward FFT to m_iqData, padded to FftLengthInPoints, and
		/// keeps the spectrum in m_fftDataInVolts. Every later inverse record for this acquisition
		/// reads it.
		/// </summary>
		private void GetFFTRecord()
		{
			if (m_Aborted) { return; }

			m_fftConductor.WindowShape = WindowType.Tukey;
			m_fftConductor.AlphaForTukeyWindow = TUKEY_R;
			m_fftConductor.FftLengthInPoints = FftLengthInPoints;
			m_fftConductor.RawData = m_iqData;
			ArraySegmentEx<float> fftData = m_fftConductor.GoForward();
			fftData.CopyTo<float>(m_fftDataInVolts, 0, 0, fftData.Length, true);
		}

        
        /// <summary>
        /// Cuts an RBW-filtered band centred at offsetFrequency out of the stored spectrum,
        /// inverse-transforms it on a smaller power-of-two grid, and trims the window padding. It
        /// leaves the power envelope in m_truncatedIFftRfEnvelopeTrace and returns the reduced
        /// sample rate.
        /// </summary>
        private void GetInversFFTRecord(double offsetFrequency, double rbw, double lastRbw, out double ifftedSampleRate)
		{

            int fftLength;

            if (m_Aborted)
            {
                // On abort the full sample rate is returned so the out parameter is always
                // assigned.
                ifftedSampleRate = m_sampleRate;
                return;
            }

            // full length
            fftLength = m_fftDataInVolts.Length;

            // half the length
            int halfFftLength = fftLength / 2; // each IQ data point requires 2 pts in the array
                        
            if (halfFftLength % 2 != 0)        // For efficiency of the filtering (interpolation/downsampling) loops, want
            {                                  // halfFftLength to be an even number.
                halfFftLength--;               // Subtract one because it's more efficient to do this adjustment now, rather 
            }                                  // than wait until the loop is executing and make numerous checks.

            /* The structure of filter is
               <--------halfLength ---------> 0 <-------------halfLength --------->
               Filter Block RE/IM lane for each.
             */
            int filterHalfLength;
            // filterHalfLength is in complex bins; the filter array holds interleaved real and
            // imaginary values.
            float[] filter = GetFilter(rbw, halfFftLength, out filterHalfLength);

           
            /*The filtered FFT must have enough points to provide a de-modulated time record which is at least as long
             as the orginal acquisition.  The factor of 1.5e6*m_sampleInterval*fftLength provides a sufficiently long spectrum
             so the de-modulated time record has a long enough tail for the entire acquisition from offent to offend regardless
             of the offsetFrequency*/

            int filteredFftLength = (int)Math.Ceiling(1.5e6 * m_sampleInterval * fftLength); 
            // The output grid is never smaller than the filter and never larger than the source
            // spectrum.
            if(filteredFftLength < filter.Length)
            {
                filteredFftLength = filter.Length;
            }

            if(filteredFftLength > fftLength)
            {
                filteredFftLength = fftLength;
            }

            // pads the filtered spectrum to a power of 2.
            int n2FilteredFftLength = 1 << Convert.ToInt32(Math.Ceiling(Math.Log(filteredFftLength, 2)));

            //resize the filtered FFT array correspondingly
            if (m_filteredData.Length != n2FilteredFftLength)
            {
                // The filtered buffer is resized only when the power-of-two length changes. For
                // example, 3000 rounds up to 4096.
                m_filteredData.Resize(n2FilteredFftLength);
            }

            /*Here is the heart of the interpolation/filter/decimation code:
             * Consider the source FFT spectrum as an array,
             * each spectrum point has a value at m_fftDataInVolts[2*bin],
             * where bin is the index into source FFT spectrum.
             * halfFftLength is the half points of the FFT spectrum.
             * The center bin is 0.  To factor in frequency offset:
             * the array element would be m_fftDataInVolts[2*((bin - offs) mod halfFftLength)]
             * (because the spcetrum is a circular array)
             * the array offset index offs is obtained by
             * offs = (int)(0.5 + offsetFrequency/m_sampleRate) * halfFftLength
             */
            int centerbin = (int)(Math.Round((0.5 + offsetFrequency / m_sampleRate) * halfFftLength)); 
            
            /*  A convolution of the source spectrum with the filter point by point will result in 
             * a filtered spectrum centered at offsetFrequency, the leakages on both sides of the 
             * filtered spectrum will be attenuated down to the noise floor of the filter.
             * 
             * offcenter is the center bin of the filtered fft. The filter is placed around it,
             * starting at bin = offcenter - filterHalfLength, while the source spectrum is read
             * starting at inFactBin = centerbin - filterHalfLength.
             */
            int offcenter = n2FilteredFftLength / 4;
            // n2FilteredFftLength counts floats, so n2/4 is the middle complex bin. Source and
            // output both start filterHalfLength bins before their centres.
            int inFactBin = centerbin - filterHalfLength;
            int bin = offcenter - filterHalfLength;

            //m_filteredData's filled with enough points, just in case this index cross the boundary
            int filterBin = 0;
            // When the filter would start before bin 0, the filter and source starts move forward
            // by the same number of bins. filterBin counts floats, hence the factor of 2.
            if (bin < 0)
            {
                filterBin += -bin * 2;
                inFactBin += -bin; //bin must be positive
                bin = 0;
            }

            #region Filter created here

            //fill the filter
            int index = bin * 2;
            int inFactIndex;           
            float filterReal;
            float filterImag;
            float fftReal;
            float fftImag;
            int maxBin;


            // Floats before the first filtered bin are set to 1e-9 instead of left holding values
            // from an earlier offset.
            if (bin > 0) // fill up to FFT data, with small values to aviod error
            {
                for (int n2FilteredFftLengthCopy = 0;
                    n2FilteredFftLengthCopy < index;
                    n2FilteredFftLengthCopy++)
                {
                    m_filteredData[n2FilteredFftLengthCopy] = 1e-9f;
                }
            }

            inFactIndex = inFactBin * 2;
            //fill the valid bins
            maxBin = offcenter + filterHalfLength + 1;
            // The end bin is capped at the output's complex length.
            if (maxBin > n2FilteredFftLength / 2)
            {
                maxBin = n2FilteredFftLength / 2;
            }

            for (int k = bin; k < maxBin; k++)
            {

                filterReal = filter[filterBin++];
                filterImag = filter[filterBin++];
                fftReal = m_fftDataInVolts[inFactIndex++];
                fftImag = m_fftDataInVolts[inFactIndex++];
                                                                                                
                // Each output bin is the complex product of one filter tap and one source bin.
                m_filteredData[index++] = filterReal * fftReal - filterImag * fftImag;
                m_filteredData[index++] = filterReal * fftImag + filterImag * fftReal;
                                
            }

            // Keeps the rest of the data as a very small value as to not cause and error

            if (n2FilteredFftLength > index)
            {
                // Everything after the last filtered bin also becomes 1e-9.
                for (int k = index; k < n2FilteredFftLength; k++)
                {
                    m_filteredData[k] = 1e-9f; //keep the rest of the data as a very small value
                }               
            }
            #endregion
            

            //since it was a forward FFT, we need to inverse the FFT (sets up the object)

            m_fftConductor.NumberOfValidPoints = m_filteredData.Length;
			// The inverse length is half the float count, the number of complex points.
			m_fftConductor.IFftLength = m_filteredData.Length / 2;
			m_fftConductor.RawData = m_filteredData;
            ArraySegmentEx<float> windowRemovedRfEnvelopeInVolts = m_fftConductor.GoInvers();

            
            // The rate scales with the ratio of lengths. For example, a 65536-float spectrum
            // inverted to 4096 floats gives one sixteenth of m_sampleRate.
            ifftedSampleRate = m_sampleRate * windowRemovedRfEnvelopeInVolts.Length / m_fftDataInVolts.Length; // Scale is simple ratio           

            int zeroBeginningPadLength;
            int ifftdTimeTraceBeginPos;            

            int windowRemovedRfEnvelopeInVoltsLength = windowRemovedRfEnvelopeInVolts.Length;
            // The float length that is not window is split across both ends. Dividing by 4 gives
            // complex points per side, matching zeroBeginningPadLength, which is later doubled
            // into a float index.
            double windowZeroPadLength = windowRemovedRfEnvelopeInVoltsLength * m_fftConductor.WindowZeroPadRatio;
            double zeroPadLengthSum = windowRemovedRfEnvelopeInVoltsLength - windowZeroPadLength;
            double eachSideZeroPadLength = zeroPadLengthSum / 4;
            windowZeroPadLength = windowZeroPadLength * 0.75;
            int windowLengthInPoints = (int)Math.Ceiling(windowZeroPadLength);
            
            // An odd float count is bumped up by one so only whole IQ pairs are copied.
            if (windowLengthInPoints % 2 != 0)      // For efficiency of averaging loop, want
            {
                windowLengthInPoints++;  // windowLengthInPoints to be an even number.
            }

            // The copy start skips the filter group delay and taper time, converted to points at
            // the reduced rate, plus the leading pad.
            zeroBeginningPadLength = (int)Math.Round((CalcGroupDelay() + m_taperTime) * ifftedSampleRate + eachSideZeroPadLength);
            ifftdTimeTraceBeginPos = zeroBeginningPadLength * 2;

            // Only windowLengthInPoints floats, three quarters of the windowed length, are kept,
            // starting at that float offset.
            windowRemovedRfEnvelopeInVolts.CopyTo<float>(m_windowRemovedRfEnvelope, ifftdTimeTraceBeginPos, 0, windowLengthInPoints, true);

            // Converts the interleaved pairs to magnitude squared; the conductor's IqDataInMagSqr
            // becomes the envelope that CalcResults reads.
            m_resultsConductor.CalculateIqResults(m_windowRemovedRfEnvelope, m_windowRemovedRfEnvelope.Length / 2);
            m_truncatedIFftRfEnvelopeTrace = m_resultsConductor.IqDataInMagSqr;
        }

	   
		#endregion
	}
}
