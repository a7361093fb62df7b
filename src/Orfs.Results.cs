/*
 * Turns finished swept (DTD) acquisitions into ORFS modulation and transmit power results and
 * drives the measurement forward one step at a time. Each step ends by signalling "MeasDtd" or
 * "SetupDtdAndFireAcquisition" on m_Thread, or by calling DoPosOffsetMeas or DoNegOffsetMeas.
 * Counters, flags and the per-offset m_info entries carry the state from one acquisition to the
 * next. For MWR base stations, carrier reference powers are first gathered at three RBWs per
 * carrier; PublishMacCompleteEvent and ConstructResults later pack them into MultiOffsetResults.
 * The file also copies instrument and trigger settings into the IQ acquisition handler.
 */
#region "Imports"

using System;
using System.Collections.Generic;
using Agilent.Common;
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.InstConfig;
using Agilent.SA.Dsp;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using MacPhysicsEnums = Agilent.SA.MAC.PhysicsEnums;

#endregion

namespace Agilent.SA.MAC
{
    public partial class Orfs : MacMeasBase, ISAInputOutput
    {

        #region ORFS Measurement methods

        //********************************* (012) *********************************
        /// <summary>
        /// Handler for acquisition completed in the ORFS measurement.
        /// </summary>
        private void ProcessDtdResults()
        {
            #region Entry Conditions
            // An aborted measurement drops the acquisition without touching counters, so no
            // further step is signalled from here.
            if (m_Aborted) return;

            // Check if sweep acquisition or Multi Offset
            if (m_skipDtd == false)
            {
                // When DTD is not skipped, a missing handler or missing data ends processing
                // silently, and the state machine does not advance.
                if ((m_sweepAcqHandler == null) || (m_sweepAcqHandler.ExData == null)) return;
            }
            #endregion

            // Errors, warnings and status bits from the sweep handler become this measurement's
            // own, so later checks such as the one below see them.
            SetErrorsAndWarnings(m_sweepAcqHandler.ErrorsAndWarnings);
            SetStatusBits(m_sweepAcqHandler.StatusBits);

            // A frequency out of range ends the whole measurement at once: the completed event
            // fires and no results are calculated or packed.
            if (StatusBits.ContainsKey(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // The trace is handled as log data throughout; DoModMeas and DoTransMeas rely on this.
            TraceUnit dataUnits = TraceUnit.Log;

            // Averaging.
            if (((m_averageCount + 1) < m_averageNumber) && !m_skipDtd)
            {
                // The next averaging acquisition is started before the current data are copied and
                // processed below. It only starts while averages remain: with m_averageNumber 10,
                // a count of 7 gives 8 < 10 and executes, while a count of 8 gives 9 < 10 false
                // and does not.
                if (m_Aborted)
                    return;
                m_sweepAcqHandler.Execute();
            }

            // Calc results only if there is no Zero IF exclusion.
            if (!m_skipDtd)
            {
                // The trace is sized to the buckets the handler marks as valid. Data are copied
                // only when the handler has some, so an empty ExData leaves the resized trace with
                // whatever it held.
                m_dtdTrace.Resize(m_sweepAcqHandler.NumValidBuckets);
                if (m_sweepAcqHandler.ExData.Length > 0)
                {
                    m_sweepAcqHandler.ExData.CopyTo(m_dtdTrace);
                }

                m_actualSweepTime = m_sweepAcqHandler.ActualSweepTime;

                // Averaged transmit reference power applies only to offset 0 with transmit
                // selected. Every other case passes false and DoTransMeas then takes the peak
                // value.
                bool isTransRefPowerTypeAverage = false;
                if ((m_offsetIndex == 0) && (m_info[m_offsetIndex].TransSel) &&
                    (TransRefPowerTypeSelection == TransRefPowerType.Average))
                {
                    isTransRefPowerTypeAverage = true;
                }

                // True on the last average of a set (count 9 of 10). Only then are reference
                // powers stored and the sequence advanced; earlier averages go to the else branch
                // further down.
                if (m_averageCount >= (m_averageNumber - 1)) // For multi offset, accumulate results till last average done.
                {
                    // MWR modulation reference sub-sequence: each carrier is measured at the
                    // carrier RBW, then 100 kHz, then 300 kHz, in that order. The results go into
                    // three per-carrier lists that GetDbc later picks from by RBW.
                    if ((BtsClass == GsmBtsClass.BaseStationMwr) &&
                        (m_info[0].ModSel) &&
                        (m_doneWithMod == false))
                    {
                        //Need to make a Modulation Reference Power measurement, with MWR only.
                        if ((m_carrierIndex < NumOfCarriers) &&
                            ((m_multiOffsetModRefPowerMeasuredFor30kRbw == false) ||
                            (m_multiOffsetModRefPowerMeasuredFor100kRbw == false) ||
                            (m_multiOffsetModRefPowerMeasuredFor300kRbw == false)))
                        {
                            // The first RBW step uses 30 kHz when the RBW is auto and the offset
                            // list is not custom. It uses ModulationOffsetRbw[0] for a custom
                            // multi-offset list, and ModCarrierRbw otherwise.
                            if (m_multiOffsetModRefPowerMeasuredFor30kRbw == false)
                            {
                                if ((ModCarrierRbwAuto == true) &&
                                    ((MeasMethodSelection != MeasMethod.MultiOffset) ||
                                    (MultiOffsetFrequencyList != MultiOffsetFreqencyList.Custom)))
                                {
                                    CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, 30000.0, 30000.0, false, m_averageNumber, -1, false);
                                }
                                else
                                {
                                    if ((MeasMethodSelection == MeasMethod.MultiOffset) &&
                                        (MultiOffsetFrequencyList == MultiOffsetFreqencyList.Custom))
                                    {
                                        CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, ModulationOffsetRbw[0], ModulationOffsetRbw[0], false, m_averageNumber, -1, false);
                                    }
                                    else
                                    {
                                        CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, ModCarrierRbw, ModCarrierRbw, false, m_averageNumber, -1, false);
                                    }
                                }
                                // CalcResults leaves its modulation power in m_info[0].ModDBm[0],
                                // which becomes this carrier's reference for the first RBW list.
                                ModCarrRefPowerList[m_carrierIndex] = m_info[0].ModDBm[0];
                            }
                            else if (m_multiOffsetModRefPowerMeasuredFor100kRbw == false)
                            {
                                CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, 100000.0, 100000.0, false, m_averageNumber, -1, false);
                                ModCarrRefPowerFor100kRbwList[m_carrierIndex] = m_info[0].ModDBm[0];
                            }
                            else if (m_multiOffsetModRefPowerMeasuredFor300kRbw == false)
                            {
                                CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, 300000.0, 300000.0, false, m_averageNumber, -1, false);
                                ModCarrRefPowerFor300kRbwList[m_carrierIndex] = m_info[0].ModDBm[0];
                            }

                            // Each RBW step is a fresh averaging set, so the count restarts at 0
                            // before the next acquisition.
                            m_averageCount = 0;
                            // Prepare for next RBW setting.
                            if (m_multiOffsetModRefPowerMeasuredFor30kRbw == false)
                            {
                                m_multiOffsetModRefPowerMeasuredFor30kRbw = true;
                                m_info[0].ModRbw = 100000.0;
                                m_info[0].ModVbw = 100000.0;
                            }
                            else if (m_multiOffsetModRefPowerMeasuredFor100kRbw == false)
                            {
                                m_multiOffsetModRefPowerMeasuredFor100kRbw = true;
                                m_info[0].ModRbw = 300000.0;
                                m_info[0].ModVbw = 300000.0;
                            }
                            else if (m_multiOffsetModRefPowerMeasuredFor300kRbw == false)
                            {
                                m_multiOffsetModRefPowerMeasuredFor300kRbw = true;
                                if ((ModCarrierRbwAuto == true) && (MultiOffsetFrequencyList != MultiOffsetFreqencyList.Custom))
                                {
                                    m_info[0].ModRbw = 30000.0;
                                    m_info[0].ModVbw = 30000.0;
                                }
                                else if (MultiOffsetFrequencyList == MultiOffsetFreqencyList.Custom)
                                {
                                    m_info[0].ModRbw = ModulationOffsetRbw[0];
                                    m_info[0].ModVbw = ModulationOffsetRbw[0];
                                }
                                else
                                {
                                    m_info[0].ModRbw = ModCarrierRbw;
                                    m_info[0].ModVbw = ModCarrierRbw;
                                }
                            }

                            // On the last carrier this branch signals "MeasDtd" after every RBW
                            // step. The reference is resolved only once all three flags are set.
                            if (m_carrierIndex == (NumOfCarriers - 1))
                            {
                                if ((m_multiOffsetModRefPowerMeasuredFor30kRbw == true) &&
                                    (m_multiOffsetModRefPowerMeasuredFor100kRbw == true) &&
                                    (m_multiOffsetModRefPowerMeasuredFor300kRbw == true))
                                {
                                    // With every carrier measured at all three RBWs, the
                                    // modulation RBW is restored to the first-step value before
                                    // the offset measurements proceed.
                                    m_multiOffsetModRefPowerMeasured = true;
                                    if ((ModCarrierRbwAuto == true) &&
                                        (MultiOffsetFrequencyList != MultiOffsetFreqencyList.Custom))
                                    {
                                        m_info[0].ModRbw = 30000.0;
                                        m_info[0].ModVbw = 30000.0;
                                    }
                                    else if (MultiOffsetFrequencyList == MultiOffsetFreqencyList.Custom)
                                    {
                                        m_info[0].ModRbw = ModulationOffsetRbw[0];
                                        m_info[0].ModVbw = ModulationOffsetRbw[0];
                                    }
                                    else
                                    {
                                        m_info[0].ModRbw = ModCarrierRbw;
                                        m_info[0].ModVbw = ModCarrierRbw;
                                    }

                                    // A manual ModRefPower replaces the measured reference on both
                                    // sides, and the carrier lists are not consulted.
                                    if (ModRefPowerAuto == false)
                                    {
                                        m_info[0].ModDBm[0] = ModRefPower;
                                        m_info[0].ModDBm[1] = ModRefPower;
                                    }
                                    else
                                    {
                                        PowRefCarrierType carrTypeInCurrRange = PowerRefCarrierType;
                                        if (carrTypeInCurrRange == PowRefCarrierType.MaxPowerCarrier)
                                        {
                                            // The strongest carrier with power present becomes the
                                            // reference, numbered from 1. For example, powers
                                            // {-10, -5, -8} with all carriers present give
                                            // ActualRefCarrier 2. If no carrier qualifies, it
                                            // stays 1.
                                            double maxCarrPower = double.MinValue;
                                            ActualRefCarrier = 1;

                                            for (int i = 0; i < NumOfCarriers; i++)
                                            {
                                                if ((CarrierPwrPresentArray[i] == YesNoType.Yes) &&
                                                    (CarrPowerList[i] > maxCarrPower))
                                                {
                                                    maxCarrPower = CarrPowerList[i];
                                                    ActualRefCarrier = i + 1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ActualRefCarrier = RefCarrier;
                                        }

                                        // ActualRefCarrier is 1-based, so 1 is subtracted to index
                                        // the list. The same value is used for both sides.
                                        m_info[0].ModDBm[0] = (ModCarrRefPowerList)[ActualRefCarrier - 1];
                                        m_info[0].ModDBm[1] = m_info[0].ModDBm[0];
                                    }
                                    m_carrierIndex = 0;
                                }
                                // Returning here skips the m_averageCount increment at the end of
                                // the method; the count was already reset above.
                                m_carProgressCounter++;
                                m_Thread.SignalEvent("MeasDtd");
                                return;
                            }
                            else
                            {
                                // On earlier carriers, the index moves to the next carrier only
                                // after all three RBWs are done. The flags are cleared so that
                                // carrier starts again at the first step.
                                if ((m_multiOffsetModRefPowerMeasuredFor30kRbw == true) &&
                                    (m_multiOffsetModRefPowerMeasuredFor100kRbw == true) &&
                                    (m_multiOffsetModRefPowerMeasuredFor300kRbw == true))
                                {
                                    m_multiOffsetModRefPowerMeasuredFor30kRbw = false;
                                    m_multiOffsetModRefPowerMeasuredFor100kRbw = false;
                                    m_multiOffsetModRefPowerMeasuredFor300kRbw = false;
                                    m_carrierIndex++;
                                }
                                m_carProgressCounter++;
                                m_Thread.SignalEvent("SetupDtdAndFireAcquisition");
                                return;

                            }
                        }
                    }

                    //Need to make a Transmit Reference Power measurement, with MWR and TRx.
                    int m_numCarriers = (BtsClass == GsmBtsClass.BaseStation) ? 1 : NumOfCarriers;
                    // Transmit reference sub-sequence: one acquisition per carrier, with only one
                    // carrier for a plain base station. Each carrier's value is read back from
                    // m_info[0].TransDBm[0] after CalcResults.
                    if (m_info[m_offsetIndex].TransSel && (m_doneWithTrans == false) &&
                        (m_carrierIndex < m_numCarriers))
                    {
                        CalcResults(m_dtdTrace, dataUnits, m_info[m_offsetIndex], m_dtdNegPos, m_currentRbw, m_currentVbw, isTransRefPowerTypeAverage, m_averageNumber, -1, false);
                        TransCarrRefPowerList[m_carrierIndex] = m_info[0].TransDBm[0];
                        m_averageCount = 0;
                        m_carrierIndex++;
                        // After the last carrier, the reference is resolved the same way as for
                        // modulation. The step then moves to the next offset and signals
                        // "MeasDtd".
                        if (m_carrierIndex == m_numCarriers)
                        {
                            if (TransRefPowerAuto == false)
                            {
                                m_info[0].TransDBm[0] = TransRefPower;
                                m_info[0].TransDBm[1] = TransRefPower;
                            }
                            else
                            {
                                PowRefCarrierType carrTypeInCurrRange = PowerRefCarrierType;
                                if (carrTypeInCurrRange == PowRefCarrierType.MaxPowerCarrier)
                                {
                                    double maxCarrPower = double.MinValue;
                                    ActualRefCarrier = 1;

                                    for (int i = 0; i < m_numCarriers; i++)
                                    {
                                        if ((CarrierPwrPresentArray[i] == YesNoType.Yes) &&
                                            (CarrPowerList[i] > maxCarrPower))
                                        {
                                            maxCarrPower = CarrPowerList[i];
                                            ActualRefCarrier = i + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    // A plain base station has a single carrier, so RefCarrier is
                                    // ignored there.
                                    ActualRefCarrier = (BtsClass == GsmBtsClass.BaseStation) ? 1 : RefCarrier;
                                }

                                m_info[0].TransDBm[0] = (TransCarrRefPowerList)[ActualRefCarrier - 1];
                                m_info[0].TransDBm[1] = m_info[0].TransDBm[0];
                            }
                            m_multiOffsetTransRefPowerMeasured = true;
                            m_offsetIndex++;
                            m_dtdProgressCounter++;
                            m_Thread.SignalEvent("MeasDtd");
                            return;
                        }
                        else
                        {
                            // More carriers remain, so another acquisition is set up for the next
                            // carrier index.
                            m_doneWithTrans = false;
                            m_carProgressCounter++;
                            m_Thread.SignalEvent("SetupDtdAndFireAcquisition");
                            return;
                        }
                    }

                    // The final CalcResults argument is true only for a modulation exception at a
                    // non-zero offset while modulation is still pending.
                    if ((m_offsetIndex > 0) && (m_info[m_offsetIndex].ModSel) && (m_doneWithMod == false) && m_info[m_offsetIndex].IsModException)
                    {
                        CalcResults(m_dtdTrace, dataUnits, m_info[m_offsetIndex], m_dtdNegPos, m_currentRbw, m_currentVbw, isTransRefPowerTypeAverage, m_averageNumber, -1, true);
                    }
                    else
                    {
                        CalcResults(m_dtdTrace, dataUnits, m_info[m_offsetIndex], m_dtdNegPos, m_currentRbw, m_currentVbw, isTransRefPowerTypeAverage, m_averageNumber, -1, false);
                    }

                    // A manual transmit reference at offset 0 overwrites whatever CalcResults just
                    // stored in TransDBm.
                    if ((m_offsetIndex == 0) && (TransRefPowerAuto == false))
                    {
                        m_info[0].TransDBm[0] = TransRefPower;
                        m_info[0].TransDBm[1] = TransRefPower;
                    }
                }
                else
                {
                    // Intermediate averages for the MWR modulation reference still go through
                    // CalcResults, using the RBW of the current step. They store nothing in the
                    // carrier lists and change no flags.
                    if ((BtsClass == GsmBtsClass.BaseStationMwr) &&
                        (m_info[0].ModSel) && (m_doneWithMod == false) &&
                        (m_multiOffsetModRefPowerMeasured == false) &&
                        (m_carrierIndex < NumOfCarriers))
                    {
                        if (m_multiOffsetModRefPowerMeasuredFor30kRbw == false)
                        {
                            if ((ModCarrierRbwAuto == true) &&
                                (MultiOffsetFrequencyList != MultiOffsetFreqencyList.Custom))
                            {
                                CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, 30000.0, 30000.0, false, m_averageNumber, -1, false);
                            }
                            else if (MultiOffsetFrequencyList == MultiOffsetFreqencyList.Custom)
                            {
                                CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, ModulationOffsetRbw[0], ModulationOffsetRbw[0], false, m_averageNumber, -1, false);
                            }
                            else
                            {
                                CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, ModCarrierRbw, ModCarrierRbw, false, m_averageNumber, -1, false);
                            }
                        }
                        else if (m_multiOffsetModRefPowerMeasuredFor100kRbw == false)
                        {
                            CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, 100000.0, 100000.0, false, m_averageNumber, -1, false);
                        }
                        else if (m_multiOffsetModRefPowerMeasuredFor300kRbw == false)
                        {
                            CalcResults(m_dtdTrace, dataUnits, m_info[0], 0, 300000.0, 300000.0, false, m_averageNumber, -1, false);
                        }
                    }
                    else
                    {
                        // All other intermediate averages use the RBW/VBW and side of the current
                        // offset.
                        CalcResults(m_dtdTrace, dataUnits, m_info[m_offsetIndex], m_dtdNegPos, m_currentRbw, m_currentVbw, isTransRefPowerTypeAverage, m_averageNumber, -1, false);
                    }
                }

                // Progress counts carrier steps while reference powers are still being gathered
                // and offset steps afterwards. The split only affects AveragePercentage.
                if ((BtsClass == GsmBtsClass.BaseStationMwr) &&
                    (m_info[m_offsetIndex].ModSel) && (m_doneWithMod == false))
                {
                    if (((m_multiOffsetModRefPowerMeasured == false) && (m_carrierIndex <= (NumOfCarriers - 1)))
                        || ((m_multiOffsetTransRefPowerMeasured == false) && (m_carrierIndex <= (NumOfCarriers - 1))))
                    {
                        m_carProgressCounter++;
                    }
                    else
                    {
                        m_dtdProgressCounter++;
                    }
                }
                else
                {
                    // For transmit reference, only carriers before the last count as carrier
                    // progress; the last one counts as an offset step.
                    int m_numCarriers = (BtsClass == GsmBtsClass.BaseStation) ? 1 : NumOfCarriers;
                    if (m_info[m_offsetIndex].TransSel && (m_doneWithTrans == false) &&
                        (m_carrierIndex < (m_numCarriers - 1)))
                    {
                        m_carProgressCounter++;
                    }
                    else
                    {
                        m_dtdProgressCounter++;
                    }
                }

                if (BtsClass == GsmBtsClass.BaseStationMwr)
                {
                    // MWR adds NumOfCarriers * AverageBursts to the numerator. For example, fft 0,
                    // dtd 3, car 2, 2 carriers, AverageBursts 10 and m_total 50 give 100 * 25 / 50
                    // = 50 percent.
                    AveragePercentage = 100.0 * (m_fftProgressCounter +
                        m_dtdProgressCounter + m_carProgressCounter + (NumOfCarriers * AverageBursts)) / m_total;
                }
                else
                {
                    AveragePercentage = 100.0 * (m_fftProgressCounter +
                                            m_dtdProgressCounter + m_carProgressCounter) / m_total;
                }

                if ((m_Aborted == false) && (AverageState == true))
                {
                    // Partial updates are sent only while averaging is on and the measurement is
                    // not aborted.
                    EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
                }
            }

            // The count for the current averaging set is advanced once per acquisition that
            // reaches this point.
            m_averageCount++;

            // A set is complete when the count reaches m_averageNumber, or immediately when DTD is
            // skipped.
            if (m_averageCount >= m_averageNumber || m_skipDtd)
            {
                m_averageCount = 0;

                if (m_dtdNegPos == VcoDtdPosInfo.PositiveOffset)
                {
                    // When both modulation and transmit are selected and neither is done,
                    // modulation is marked done and the same offset is acquired again for
                    // transmit. Otherwise transmit is marked done and the positive-offset sequence
                    // moves on.
                    if (((m_info[m_offsetIndex].ModSel) && (m_info[m_offsetIndex].TransSel) && (!m_doneWithMod)) &&
                        (!m_doneWithTrans))
                    {
                        m_doneWithMod = true;
                        m_Thread.SignalEvent("SetupDtdAndFireAcquisition");
                    }
                    else
                    {
                        m_doneWithTrans = true;
                        DoPosOffsetMeas();
                    }
                }
                else
                {
                    // The negative side follows the same rule, continuing through DoNegOffsetMeas.
                    if (((m_info[m_offsetIndex].ModSel) && (m_info[m_offsetIndex].TransSel) && (!m_doneWithMod)) &&
                        (!m_doneWithTrans))
                    {
                        m_doneWithMod = true;
                        m_Thread.SignalEvent("SetupDtdAndFireAcquisition");
                    }
                    else
                    {
                        m_doneWithTrans = true;
                        DoNegOffsetMeas();
                    }
                }
            }
        }

        /// <summary>
        /// This function carries out calculations on the markers 
        /// placed on the trace passed in the first argument for power modulation.
        /// To get the result in mW, it is necessary to calculate in linear mode first. It is assumed that the trace data passed in is in logarithmic mode.
        /// </summary>
        private double DoModMeas(ArraySegmentEx<float> inputTrace)
        {
            // Fast averaging takes the mean per bucket over two equal windows; otherwise only the
            // window at m_modStart2 is used. For example, width 10 with window sums 50 and 70
            // gives (50 + 70) / 20 = 6.
            double output = 0;
            if (m_execFastAverage)
            {
                // Mod PowerS
                output = (GetPowerSum(inputTrace, m_modStart2, m_modWidth) +
                          GetPowerSum(inputTrace, m_modStart1, m_modWidth)) / (2 * m_modWidth);
            }
            else
            {
                // Mod Power
                output = GetPowerSum(inputTrace, m_modStart2, m_modWidth) / m_modWidth;
            }
            return output;
        }

        /// <summary>
        /// Repeats the single-window calculation for eight slots, each shifted by slot *
        /// slotInterval buckets.
        /// </summary>
        private double DoModMeas(ArraySegmentEx<float> inputTrace, int slotInterval)
        {
            double output = 0;
            int modStart = 0;
            for (int slot = 0; slot < 8; slot++)
            {
                modStart = slot * slotInterval;
                if (m_execFastAverage)
                {
                    //Mod PowerS
                    output += (GetPowerSum(inputTrace, m_modStart2 + modStart, m_modWidth) +
                               GetPowerSum(inputTrace, m_modStart1 + modStart, m_modWidth)) / (2 * m_modWidth);
                }
                else
                {
                    //Mod Power
                    output += GetPowerSum(inputTrace, m_modStart2 + modStart, m_modWidth) / m_modWidth;
                }
                // Halving after every slot but the first gives a running pairwise mean. With slot
                // values a0..a7 the result is (...((a0 + a1) / 2 + a2) / 2 ...), so later slots
                // carry more weight than earlier ones.
                if (slot != 0)
                    output /= 2;
            }

            return output;
        }

        /// <summary>
        /// This function carries out calculations on the markers 
        /// placed on the trace passed in the first argument for transmit power.
        /// To get the result in mW, it is necessary to calculate in linear mode first. 
        /// It is assumed that the trace data passed in is in logarithmic mode.
        /// </summary>
        private double DoTransMeas(ArraySegmentEx<float> inputTrace, bool isTransRefPowerTypeAverage)
        {
            // In peak mode the result starts at -999 and only rises, so an empty trace, or one
            // with all values at or below -999, returns -999.
            double result = 0.0;
            double maxPower = -999;
            int maxPowerIndex = 0;
            if (isTransRefPowerTypeAverage == true)
            {
                double freq = 0.0;
                double sampleTime = 0.0;
                // For example, a 1e-3 s sweep over 1001 points gives a sample time of 1e-6 s. The
                // start offset is then (int)17.077 = 17 buckets, and the window length is the
                // first burst's UsefulTime divided by the sample time.
                sampleTime = m_actualSweepTime / (inputTrace.Length - 1);
                if (sampleTime != 0)
                {
                    freq = 1.0 / sampleTime;
                }
                int begin = (int)(1.7077e-05 / sampleTime);
                int stop = begin + (int)(GsmDefs.BurstTimes[0].UsefulTime / sampleTime);
                // inputTrace is passed as both source and destination of Log10ToMagSqr, so the
                // caller's trace buffer is the one converted.
                m_resultsConductor.Log10ToMagSqr(inputTrace, inputTrace);
                for (int i = begin; i < stop; i++)
                {
                    result += inputTrace[i];
                }
                // The mean of the linear samples in the window is converted back to dBm with the
                // input's volts-squared offset.
                result = result / (stop - begin);
                maxPower = 10 * Math.Log10(result) + ActiveInput.GetVoltsSqToDbm();
            }
            else
            {
                // Peak mode returns the largest log value in the trace without any linear
                // conversion.
                for (int i = 0; i < inputTrace.Length; i++)
                {
                    if (maxPower < inputTrace[i])
                    {
                        maxPower = inputTrace[i];
                        maxPowerIndex = i;
                    }
                }
            }
            return maxPower;
        }

        /// <summary>
        /// The function carries out the sum of power in linear scale.
        /// It is assumed that the data passed in is in log mode. The function returns the result in linear mode. 
        /// The indices of the markers are to be passed in as arguments along with the trace over which the power 
        /// sum is to be carried out.
        /// </summary>
        private double GetPowerSum(ArraySegmentEx<float> inputTrace, int start, int length)
        {
            // Despite the summary, values are summed exactly as stored, with no log-to-linear
            // step. A window that starts below 0 or reaches the trace end returns 0 because of the
            // strict < test.
            double powerSum = 0.0;
            if (start >= 0 && ((start + length) < inputTrace.Length))
            {
                // Start 0 with length 0 means the whole trace. The bounds test has already passed
                // because 0 < Length.
                if ((start == 0) && (length == 0))
                {
                    length = inputTrace.Length;
                }
                for (int ndx = 0; ndx < length; ndx++)
                {
                    powerSum += inputTrace[start + ndx];
                }
            }
            return (powerSum);
        }
        #endregion


        #region Results Building Methods

        //********************************* (067) *********************************
        /// <summary>
        /// This procedure publishes when the measurement ends.
        /// </summary>
        private void PublishMacCompleteEvent()
        {
            // For custom multi-offset modulation-and-switching, the first completion (modulation
            // selected) re-initializes the settings and reruns the offsets from index 0 without
            // publishing. On the later completion, modulation is enabled on every offset before
            // results are built.
            if ((MeasMethodSelection == MeasMethod.MultiOffset) &&
                (MeasTypeSelection == MeasType.ModAndSwitch) &&
                (MultiOffsetFrequencyList == MultiOffsetFreqencyList.Custom))
            {
                if (m_info[0].ModSel == true)
                {
                    InitializeSettingsForMswCustom(true);

                    m_offsetIndex = 0;
                    m_carrierIndex = 0;
                    ExecuteMultiOffsetMeas();
                    return;
                }
                else
                {
                    // Enable Mod measurement for all enabled offsets -- to get reference power value
                    for (int i = 0; i < NumModOffsets; i++)
                        m_info[i].ModSel = true;
                }
            }

            // Packing happens before the abort check, so an abort only suppresses the completed
            // event.
            ConstructResults();

            // Check measurement is still running or has been aborted
            if (m_Aborted)
                return;

            SafeInvokeCompletedEvent(this, EventArgs.Empty);
            return;
        }

        private void ConstructResults()
        {
            // Single-offset and swept methods return without building multi-offset results.
            if (m_Aborted) return;

            if ((MeasMethodSelection == MeasMethod.SingleOffset) || (MeasMethodSelection == MeasMethod.Swept))
            {
                return;
            }

            if (m_info[0].TransSel)
            {
                // Offset 0 has one transmit value, so it is mirrored into the second side.
                m_info[0].TransDBm[1] = m_info[0].TransDBm[0];
                m_info[0].TransDBc[1] = m_info[0].TransDBc[0];
            }

            int maxNumberOfOffsets;
            int indexOfTransDbmItems = 0;
            int index = 0;
            int indexOfModItems = 0;
            // Only manual or custom limit-exception rules, together with MWR, the multi-carrier
            // exception and the limited-custom list, switch to the larger layout. That layout uses
            // MAX_OFFSETS with transmit items starting at index 164; otherwise MAX_OFFSETS_ORG is
            // used with transmit items starting at 60.
            bool normalize = TestLimitExceptionRuleType == TestLimitExceptionType.Manual ||
                            TestLimitExceptionRuleType == TestLimitExceptionType.Custom;
            if (BtsClass == GsmBtsClass.BaseStationMwr && MultiCarrierLimitException && normalize
                && MultiOffsetFrequencyList == MultiOffsetFreqencyList.LimitedCustom)
            {
                maxNumberOfOffsets = MAX_OFFSETS;
                indexOfTransDbmItems = 164;
            }
            else
            {
                maxNumberOfOffsets = MAX_OFFSETS_ORG;
                indexOfTransDbmItems = 60;
            }

            // Selected offsets are packed densely, four values each, in the order [0] dBc, [0]
            // dBm, [1] dBc, [1] dBm. For example, with modulation on offsets 0 and 2 only, offset
            // 2 fills indices 4 to 7.
            for (int ndx = 0; ndx < maxNumberOfOffsets; ndx++)
            {
                if (m_info[ndx].ModSel)
                {
                    // Calculate Mod DBms
                    if (BtsClass == GsmBtsClass.BaseStationMwr && ModRefPowerAuto)
                    {
                        // With automatic reference power, dBc is recomputed from dBm against the
                        // reference list matching each side's RBW. The second side uses
                        // ModUpperRefPwrRbw only when the carrier RBW differs and the RBW is auto
                        // on a non-custom list.
                        if (ModCarrierRbwAuto == true && MultiOffsetFrequencyList != MultiOffsetFreqencyList.Custom && IsCarrRbwDifferent[ndx])
                        {
                            m_info[ndx].ModDBc[0] = GetDbc(m_info[ndx].ModDBm[0], m_info[ndx].ModRefPwrRbw);
                            m_info[ndx].ModDBc[1] = GetDbc(m_info[ndx].ModDBm[1], m_info[ndx].ModUpperRefPwrRbw);
                        }
                        else
                        {
                            m_info[ndx].ModDBc[0] = GetDbc(m_info[ndx].ModDBm[0], m_info[ndx].ModRefPwrRbw);
                            m_info[ndx].ModDBc[1] = GetDbc(m_info[ndx].ModDBm[1], m_info[ndx].ModRefPwrRbw);
                        }
                    }
                    MultiOffsetResults[indexOfModItems*4] = m_info[ndx].ModDBc[0];
                    MultiOffsetResults[indexOfModItems*4 + 1] = m_info[ndx].ModDBm[0];
                    MultiOffsetResults[indexOfModItems*4 + 2] = m_info[ndx].ModDBc[1];
                    MultiOffsetResults[indexOfModItems*4 + 3] = m_info[ndx].ModDBm[1];

                    indexOfModItems++;
                }
                // Transmit items use their own running index, so transmit on offset 1 alone lands
                // at indexOfTransDbmItems through indexOfTransDbmItems + 3.
                if (m_info[ndx].TransSel)
                {
                    MultiOffsetResults[indexOfTransDbmItems + index*4] = m_info[ndx].TransDBc[0];
                    MultiOffsetResults[indexOfTransDbmItems + index*4 + 1] = m_info[ndx].TransDBm[0];
                    MultiOffsetResults[indexOfTransDbmItems + index*4 + 2] = m_info[ndx].TransDBc[1];
                    MultiOffsetResults[indexOfTransDbmItems + index*4 + 3] = m_info[ndx].TransDBm[1];
                    index++;
                }
            }
        }
        #endregion

        #region Setting up the measurement

        /// <summary>
        /// Picks the reference list by exact RBW match: 100000.0 and 300000.0 select their own
        /// lists, and any other RBW uses ModCarrRefPowerList. For example, -60 dBm against a -10
        /// dBm reference gives -50 dBc.
        /// </summary>
        private double GetDbc(double dBm, double modCarrRbw)
        {         
            // Depending on the RBW select the 100k, 300k or default reference power
            // and update dbC accordingly
            double dbC;
            if (modCarrRbw == 100000.0)
                dbC = dBm - ModCarrRefPowerFor100kRbwList[ActualRefCarrier - 1];
            else if (modCarrRbw == 300000.0)
                dbC = dBm - ModCarrRefPowerFor300kRbwList[ActualRefCarrier - 1];
            else
                dbC = dBm - ModCarrRefPowerList[ActualRefCarrier - 1];

            return dbC;
        }

        /// <summary>
        /// Callback to update Trigger Level on the Iq and Sweep Acquisition Handlers.
        /// </summary>
        private void UpdateTriggerLevel()
        {
            // Both handlers receive the same level, so IQ and swept acquisitions trigger alike.
            m_iqAcqHandler.Variables["TriggerLevel"].Value = TriggerLevel;
            m_sweepAcqHandler.Variables["TriggerLevel"].Value = TriggerLevel;
        }

        //********************************* (011) *********************************
        /// <summary>
        /// Fill up Handler Variables.
        /// </summary>
        private void HandleIqParametersToIqAcqHandler()
        {
            // Every value is written into the handler's variable table under the key shown. The
            // handler's next acquisition reads these settings.
            m_iqAcqHandler.Variables["DataSourceLocation"].Value = DataSourceLocation;
            m_iqAcqHandler.Variables["DataSourceLocationType"].Value = DataSourceLocationType;
            m_iqAcqHandler.Variables["DataSourceSimulationType"].Value = DataSourceSimulationType;            
            // The handler is tuned to the center frequency plus its offset, not to CenterFrequency
            // alone.
            m_iqAcqHandler.Variables["CenterFrequency"].Value = CenterFrequency + CenterFrequencyOffset;
            m_iqAcqHandler.Variables["MechAttenuation"].Value = MechAttenuation;
            m_iqAcqHandler.Variables["ElecAttenuation"].Value = m_internalElecAttenuation;
            m_iqAcqHandler.Variables["ElecAttBypass"].Value = BypassElecAttenuation;
            m_iqAcqHandler.Variables["ExternalAtten"].Value = ExternalAtten;            

            m_iqAcqHandler.Variables["PreAmpMode"].Value = PreAmpMode;
            m_iqAcqHandler.Variables["ResourceLock"].Value = ResourceLock;
            m_iqAcqHandler.Variables["UsePreSelector"].Value = UsePreSelector;
            m_iqAcqHandler.Variables["LowBandSwitchBypass"].Value = LowBandSwitchBypass;
            m_iqAcqHandler.Variables["FrontEndGain"].Value = FeGain;
            m_iqAcqHandler.Variables["FrontEndGainMode"].Value = FeGainMode;
            m_iqAcqHandler.Variables["RFInputPowerRange"].Value = RFInputPowerRange;
            //IQ related Variables
            m_iqAcqHandler.Variables["IFBW"].Value = IqRequestIFBW;
            m_iqAcqHandler.Variables["FilterShape"].Value = IqRequestFilterShape;
            m_iqAcqHandler.Variables["PreFilterEnable"].Value = IqRequestPreFilterEnable;
            m_iqAcqHandler.Variables["PreFilterBW"].Value = IqRequestPreFilterBW;
            m_iqAcqHandler.Variables["IFType"].Value = IqRequestIFType;

            m_iqAcqHandler.Variables["AcquisitionTime"].Value = IqRequestAcquisitionTime;
            m_iqAcqHandler.Variables["AcquisitionPoints"].Value = IqRequestAcquisitionPoints;
            m_iqAcqHandler.Variables["DataFormat"].Value = IqRequestDataFormat;
            m_iqAcqHandler.Variables["VideoDecimation"].Value = IqRequestVideoDecimation;
            m_iqAcqHandler.Variables["VideoDecimationMode"].Value = IqRequestVideoDecimationMode;
            m_iqAcqHandler.Variables["ADCDither"].Value = IqRequestADCDither;
            m_iqAcqHandler.Variables["IFGain"].Value = IqRequestIFGain;
            m_iqAcqHandler.Variables["RFGain"].Value = IqRequestRFGain;

            //Trigger Variables
            m_iqAcqHandler.Variables["TriggerSource"].Value = TriggerSourceSelection;
            m_iqAcqHandler.Variables["TriggerLevel"].Value = TriggerLevel;
            m_iqAcqHandler.Variables["TriggerDelay"].Value = m_internalTriggerDelay;
            m_iqAcqHandler.Variables["TriggerDelayState"].Value = m_internalTriggerDelayState;
            m_iqAcqHandler.Variables["TriggerDelayPoints"].Value = TriggerDelayPoints;
            m_iqAcqHandler.Variables["TriggerSlope"].Value = TriggerSlope;            
            m_iqAcqHandler.Variables["FrameTriggerPeriod"].Value = FrameTriggerPeriod;
            m_iqAcqHandler.Variables["FrameTrigOffsetOnce"].Value = m_internalFrameTrigOffset;
            m_iqAcqHandler.Variables["FrameTriggerSync"].Value = m_internalPeriodicTrigSyncSource;
            m_iqAcqHandler.Variables["TriggerTimeout"].Value = TriggerTimeout;
            // A holdoff of 0.0 is sent when holdoff mode is off, whatever TriggerHoldoff holds.
            m_iqAcqHandler.Variables["TriggerHoldoff"].Value = TriggerHoldoffMode ? TriggerHoldoff : 0.0;
            m_iqAcqHandler.Variables["TriggerHoldoffType"].Value = TriggerHoldoffType;
            m_iqAcqHandler.Variables["AutoTriggerTime"].Value = AutoTriggerTime;
            m_iqAcqHandler.Variables["AutoTrigger"].Value = AutoTriggerState;
            m_iqAcqHandler.Variables["RfBurstTriggerBandwidth"].Value = RfBurstTriggerBandwidth;
            m_iqAcqHandler.Variables["RfBurstTriggerLevelType"].Value = RfBurstTriggerLevelType;

            bool arbSampleRate = false;
            // IF bandwidths above 7.5e6 request an arbitrary sample rate; 7.5e6 itself does not.
            if (IqRequestIFBW > 7.5e6)
                arbSampleRate = true;
            m_iqAcqHandler.Variables["ArbitrarySampleRate"].Value = arbSampleRate;

            //Misc
            m_iqAcqHandler.Variables["TimeCorrections"].Value = TimeCorrections;

            // The LO mode is resolved from Auto with the phase-noise option, FFT acquisition and
            // the platform database, rather than copied from a setting.
            var loMode = Utilities.GetLoMode(MacPhysicsEnums.LOMode.Auto, PhaseNoiseOpt, 0.0, AcquisitionTech.Fft, PlatformDatabase);
            m_iqAcqHandler.Variables["LOMode"].Value = loMode;
        }

        #endregion
    }

}
