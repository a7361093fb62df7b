/*
 * Copies one burst's analysis results out of m_bebop.Variables into this measurement's state: the
 * scalar slots of ModScalerReslutsTable, named m_Variables entries and the vector fields read
 * later. TransferBebopResults picks one of four paths from RadioStd: 11a/j/p/t OFDM, the
 * 11n/ac/ax/af family, 11ah, and a final branch for everything else (DSSS). Along the way it turns
 * linear values into dB or dBm and writes INVALID_RESULT_VALUE where a logarithm has no valid
 * input. _bebopTimeOffset is latched only on burst 0, so later bursts reuse it. If flatness is
 * enabled and the standard allows it, CalculateSpectralFlatness runs last and fills the flatness
 * vectors, per-segment extremes and the worst margin.
 */
using System;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Instrument;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using Agilent.SAPhysics;


namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class is the MAC for Wlan EVM Measurement
    /// </summary>
    public partial class WlanEvmMac : MacIQMeasBase
    {

        /// <summary>
        /// Runs after a burst has been analysed and returns at once if the measurement was aborted.
        /// Each branch fills only the table slots that apply to its standard, so slots a branch
        /// skips keep their earlier contents.
        /// </summary>
        protected virtual void TransferBebopResults()
        {
            // Nothing is read from m_bebop after an abort, so the tables keep their previous
            // values.
            if (m_Aborted)
                return;

            // first run
            m_FirstRunBebop = m_bebop.FirstRunBebop;
            // Burst number
            m_SumBurstNumber = m_bebop.SumBurstNumber;


            // This is the legacy OFDM path. WlanOFDM, WlanAG, WlanP and WlanT share one result
            // layout in ModScalerReslutsTable.
            if (RadioStd == WLANRadioStandard.WlanOFDM || RadioStd == WLANRadioStandard.WlanAG || RadioStd == WLANRadioStandard.WlanP ||
                RadioStd == WLANRadioStandard.WlanT)
            {
            #region 11a/j/p/t
                // burst analysis results for OFDM
                m_Variables["ActuralOFDMModeFormat"].Value = (int)(WlanModAccuracyBebopHandler.DataModFmt)m_bebop.Variables["ofdmModulationFormat"].Value;

                // Rms freq error. Hz
                float rmsFreqErr = (float)m_bebop.Variables["ofdmRMSFrequencyErrorInHz"].Value;
                // Slot 0 holds the RMS frequency error in Hz, taken from the Hz-valued bebop
                // variable.
                double tempResult = rmsFreqErr; // use ofdmRMSFrequencyErrorInHz to replace ofdmRMSFrequencyError.
                ModScalerReslutsTable[0] = tempResult;

                // Symbol clock error ppm
                float symClkErr = (float)m_bebop.Variables["ofdmSymbolClockError"].Value;
                // The bebop value is a fractional error, so multiplying by 1e6 gives ppm; for
                // example, 2e-6 becomes 2 ppm.
                double tempResult2 = symClkErr;
                ModScalerReslutsTable[1] = tempResult2 * 1.0e6; // ppm

                // IQ origin offset, dB
                float iqOffst = (float)m_bebop.Variables["ofdmIQOffset"].Value;
                // The IQ offset is a power ratio, so 10·log10 gives dB; for example, 0.01 becomes
                // -20 dB. Zero or negative input has no logarithm and is marked invalid.
                double tempResult3 = iqOffst;
                if (tempResult3 > 0.0)
                    ModScalerReslutsTable[2] = 10 * Math.Log10(tempResult3);
                else
                    ModScalerReslutsTable[2] = INVALID_RESULT_VALUE;
                // The time offset is captured only on the first burst, with _specialDelay added.
                // Every later burst writes the same latched value into slot 31.
                if (BurstIndex == 0)
                {
                    _bebopTimeOffset = (double)m_bebop.Variables["ofdmTimeOffset"].Value;
                    _bebopTimeOffset += _specialDelay;
                }

                ModScalerReslutsTable[31] = _bebopTimeOffset;
                // In this OFDM path slot 3 is always invalid. Only the DSSS branch writes a real
                // value there.
                ModScalerReslutsTable[3] = INVALID_RESULT_VALUE; // reserved for CDE

                float fevmtemp;
                // Rms EVM: dB
                fevmtemp = (float)m_bebop.Variables["ofdmRMSEVM"].Value;
                // Linear RMS EVM goes to slot 25 and its dB form to slot 4. 20·log10(x) − 40
                // equals 20·log10(x/100); for example, 5 becomes about −26.02 dB. A value of 0 or
                // below makes both slots invalid.
                if (fevmtemp > 0.0f)
                {
                    ModScalerReslutsTable[25] = fevmtemp; // linear EVM
                    ModScalerReslutsTable[4] = 20*Math.Log10(fevmtemp) - 40; // dB EVM
                }
                else
                {
                    ModScalerReslutsTable[4] = INVALID_RESULT_VALUE;
                    ModScalerReslutsTable[25] = INVALID_RESULT_VALUE;
                }
                // Peak EVM
                fevmtemp = (float)m_bebop.Variables["ofdmPeakEVM"].Value;
                // Peak EVM follows the same pattern, with linear in slot 26 and dB in slot 5.
                if (fevmtemp > 0.0f)
                {
                    ModScalerReslutsTable[26] = fevmtemp; // Peak EVM, linear
                    ModScalerReslutsTable[5] = 20 * Math.Log10(fevmtemp) - 40; // dB EVM
                }
                else
                {
                    ModScalerReslutsTable[5] = INVALID_RESULT_VALUE;
                    ModScalerReslutsTable[26] = INVALID_RESULT_VALUE;
                }

                // Peak EVM Location
                int peakEvmIndex = (int)m_bebop.Variables["ofdmPeakEVMIndex"].Value;
                // Slot 6 stores the peak EVM position as a double, so the whole table stays one
                // numeric type.
                double tempResult6 = peakEvmIndex;
                ModScalerReslutsTable[6] = tempResult6;

                // IQ gain Imbalance dB
                double iqImb = (double)m_bebop.Variables["ofdmIQGainImb"].Value;
                // The gain imbalance is an amplitude ratio, so 20·log10 gives dB; for example, 1.0
                // becomes 0 dB. Values of 0 or below are invalid.
                if (iqImb > 0.0)
                    ModScalerReslutsTable[7] = 20 * Math.Log10(iqImb);
                else
                    ModScalerReslutsTable[7] = INVALID_RESULT_VALUE;

                // IQ Quad error deg;
                double iqQuad = (double)m_bebop.Variables["ofdmIQQuadErr"].Value;
                ModScalerReslutsTable[8] = iqQuad;

                // Average Power dBm
                float avgpwr = (float)m_bebop.Variables["ofdmAveragePower"].Value;
                // 10·log10(p) + 10 equals 10·log10(10·p); for example, p = 0.1 becomes 0 dBm. The
                // converted or invalid float is stored in slot 9 either way.
                if (avgpwr > 0.0)
                    avgpwr = (float)(10 * Math.Log10(avgpwr) + 10);  // mw to dBm
                else
                    avgpwr = INVALID_RESULT_FVALUE;
                ModScalerReslutsTable[9] = avgpwr;

                // Peak Power dBm
                float peakpwr = (float)m_bebop.Variables["ofdmPeakPower"].Value;
                // Slot 10 is written only when the peak power is positive. The local peakpwr is
                // still marked invalid otherwise, so the crest factor below can detect it.
                if (peakpwr > 0.0)
                {
                    peakpwr = (float)(10 * Math.Log10(peakpwr) + 10);
                    ModScalerReslutsTable[10] = peakpwr;
                }
                else
                    peakpwr = INVALID_RESULT_FVALUE;

                // Crest Factor dB
                if (peakpwr != INVALID_RESULT_FVALUE && avgpwr != INVALID_RESULT_FVALUE)
                    ModScalerReslutsTable[11] = (peakpwr - avgpwr);  // dB 
                else
                    ModScalerReslutsTable[11] = INVALID_RESULT_VALUE;
                

                // Data Rate in Hz, need use the raw bit rate to calculate.
                int ofdmDataRate = (int)m_bebop.Variables["ofdmDataRate"].Value;

                // For 11p and 11t the bebop rate is an integer. Codes 1, 2, 4 and 13 map to 1.5,
                // 2.25, 4.5 and 13.5 Mb/s, and any other value is stored unchanged.
                if ((RadioStd == WLANRadioStandard.WlanP) | (RadioStd == WLANRadioStandard.WlanT))
                {
                    if (ofdmDataRate == 1)
                    {
                       ModScalerReslutsTable[19] = 1.5;//1.5Mb/s
                    }
                    else if (ofdmDataRate == 2)
                    {
                        ModScalerReslutsTable[19] = 2.25;//2.25Mb/s
                    }
                    else if (ofdmDataRate == 4)
                    {
                        ModScalerReslutsTable[19] = 4.5;//4.5Mb/s
                    }
                    else if (ofdmDataRate == 13)
                    {
                        ModScalerReslutsTable[19] = 13.5;//13.5Mb/s
                    }
                    else
                    {
                        ModScalerReslutsTable[19] = ofdmDataRate;//newly added data rate value
                    }
                }
                else
                {
                    // For 11a/g the integer rate is used directly as Mb/s.
                    ModScalerReslutsTable[19] = ofdmDataRate;
                }


                // Result length out: in user defined units: Num of OFDM symbols
                m_acturalResultLen = (int)m_bebop.Variables["ofdmAnalysisResultLength"].Value;
                // m_acturalResultLen is kept as a field as well as stored in the table slot, so
                // later code can use the symbol count without reading the table.
                ModScalerReslutsTable[USERINFO_ELEMENT_COUNT] = m_acturalResultLen;

                // Pilot EVM: Rms EVM: dB
                fevmtemp = (float)m_bebop.Variables["ofdmPilotRMSEvm"].Value;
                // Pilot RMS EVM uses slot 27 (linear) and slot 22 (dB), with the same conversion
                // and invalid rule as overall EVM.
                if (fevmtemp > 0.0f)
                {
                    ModScalerReslutsTable[27] = fevmtemp; // linear EVM
                    ModScalerReslutsTable[22] = 20 * Math.Log10(fevmtemp) - 40; // dB EVM
                }
                else
                {
                    ModScalerReslutsTable[22] = INVALID_RESULT_VALUE;
                    ModScalerReslutsTable[27] = INVALID_RESULT_VALUE;
                }
                // Data EVM: Rms EVM: dB
                fevmtemp = (float)m_bebop.Variables["ofdmDataRMSEvm"].Value;

                // Data RMS EVM uses slot 28 (linear) and slot 23 (dB).
                if (fevmtemp > 0.0f)
                {
                    ModScalerReslutsTable[28] = fevmtemp; // linear EVM
                    ModScalerReslutsTable[23] = 20 * Math.Log10(fevmtemp) - 40; // dB EVM
                }
                else
                {
                    ModScalerReslutsTable[23] = INVALID_RESULT_VALUE;
                    ModScalerReslutsTable[28] = INVALID_RESULT_VALUE;
                }
                // These three vectors must be assigned before the two Generate calls below. Those
                // calls run before normalization, so they see the measured data as delivered.
                OfdmEvmMeasuredDataV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMMeasuredDataVector"].Value;
                m_evmIqV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMErrorVector"].Value;

                OfdmDemodBitsV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMReferenceDataBitVector"].Value;

                // Preamble, SIG demodulation bits, needn't normal.
                GenerateEvmCarrierVector();
                // OfdmPreFreqErrV is assigned after the Generate calls, so anything those calls
                // read from it is still the previous burst's vector.
                GenerateEvmSymbolVector();
                
                // Block frequency error: Hz
                OfdmPreFreqErrV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmPreFreqErrV"].Value;

                // Normalization to RefLev
                // Normalization
                if (!OFDMIQNormalize)
                {
                    // Each measured IQ element is multiplied in place by the bebop factor, but
                    // only when OFDMIQNormalize is false. A null vector is skipped.
                    float fNorFactor = (float)m_bebop.Variables["ofdmNormalizationFactor"].Value;
                    if (OfdmEvmMeasuredDataV != null)
                    {
                        for (int i = 0; i < OfdmEvmMeasuredDataV.Length; i++)
                        {
                            OfdmEvmMeasuredDataV[i] = (float)(OfdmEvmMeasuredDataV[i] * fNorFactor);
                        }
                    }
                }
                #endregion
                // 11ag ofdm
                if (Is11ag_OFDM(RadioStd))
                {

                    // Only 11a/g-style OFDM fills slot 29, with the SIGNAL symbol length.
                    ModScalerReslutsTable[29] = (int)m_bebop.Variables["ofdmSignalSymbolLength"].Value;//Length = 29;

                }

                // 11/22 add 11p support
                if (RadioStd == WLANRadioStandard.WlanOFDM || RadioStd == WLANRadioStandard.WlanP || RadioStd == WLANRadioStandard.WlanT)
                {
                    // Slot 30 gets the burst length for WlanOFDM, WlanP and WlanT, but not for
                    // WlanAG.
                    ModScalerReslutsTable[30] = (int)m_bebop.Variables["ofdmSignalSymbolBurstLength"].Value; //Length = 30;
                }
                // The SIG and MAC header bit vectors are taken for every legacy OFDM standard.
                SIGBitsVector = (ArraySegmentEx<float>)m_bebop.Variables["SIGBitsVector"].Value;
                MACHEADERVector = (ArraySegmentEx<float>)m_bebop.Variables["MACHEADERVector"].Value;

            }
            else if (Is11n(RadioStd) || Is11ac(RadioStd) || Is11ax(RadioStd) || Is11af(RadioStd))
            {
            #region 11N
                // For the 11n/ac/ax/af family, slot 19 holds the MCS number instead of a data
                // rate.
                int pktModeFormat = (int)m_bebop.Variables["ofdm11acMCS"].Value;
                double tempResultTmp = pktModeFormat;
                ModScalerReslutsTable[19] = tempResultTmp;

                // The bebop integer is cast to the handler's enum before it is stored, so
                // m_Variables holds a typed value.
                m_Variables["ofdm11nSubcarStdSIG"].Value = (WlanModAccuracyBebopHandler.SubCarStd11n)m_bebop.Variables["ofdm11acSubcarStdData"].Value;

                // TransferFofdmCommonResluts is shared with the 11ah branch. It runs after the MCS
                // is stored and before the header states are copied.
                TransferFofdmCommonResluts();

                // The HT-SIG, VHT-SIG-A and VHT-SIG-B states are stored for every standard in this
                // family, not only 11ac.
                m_Variables["OFDM11nHTSIGStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11acHTSIGstat"].Value;

                // new added in 11ac
                m_Variables["Ofdm11acVhtSigAStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11acVHTSIGAStat"].Value;
                m_Variables["Ofdm11acVhtSigBStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11acVHTSIGBStat"].Value;

                // new added in 11ax HE-SIGA, HE-SIGB
                if (Is11ax(RadioStd) )
                {
                    // HE-SIG states and the PE duration are read only for 11ax. For other
                    // standards these entries keep their earlier values.
                    m_Variables["Ofdm11axHESigAStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11axHESIGAStat"].Value;
                    m_Variables["Ofdm11axHESigBStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11axHESIGBStat"].Value;
                    m_Variables["PEDuration"].Value = m_bebop.Variables["ofdm11axTPE"].Value;
                }

                m_Variables["OFDM11nLSIGStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11acLSIGstat"].Value;

                // std of MM format
                m_Variables["OFDM11nStd"].Value = (WlanModAccuracyBebopHandler.Ofdm11nStd)m_bebop.Variables["ofdm11acStd"].Value;

                // streams out of selected MM format
                m_Variables["OFDM11nStreamsOut"].Value = (int)m_bebop.Variables["ofdm11acStreamsOut"].Value;

                // The header bit vectors for HT, VHT and HE are all taken unconditionally,
                // whichever standard is active.
                Ofdm11nHtSigBitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acHTSIGBV"].Value;

                // new added in 11ac
                Ofdm11acVhtSigABitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acVHTSIGABV"].Value;
                Ofdm11acVhtSigBBitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acVHTSIGBBV"].Value;

                Ofdm11axHESigABitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11axHESIGABV"].Value;
                Ofdm11axHESigBBitV1 = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11axHESIGBBV1"].Value;
                Ofdm11axHESigBBitV2 = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11axHESIGBBV2"].Value;

                Ofdm11nLSigBitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acLSIGBV"].Value;
                Ofdm11NBurstInfoV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acBurstInfo"].Value;
                Ofdm11acUserInfoV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acUserInfo"].Value;
                // Called after Ofdm11acUserInfoV is assigned so that it works on this burst's user
                // info.
                updateUserInfoResults();
                // The mode is stored in m_Variables and also decides whether the in-band emission
                // results below are filled.
                WlanModAccuracyBebopHandler.StdModeEnum stdmode = (WlanModAccuracyBebopHandler.StdModeEnum)m_bebop.Variables["ofdm11acStdMode"].Value;
                m_Variables["ofdm11acStdMode"].Value = stdmode;
                // In-band emission results exist only for HE trigger-based packets.
                if (stdmode == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_TRIG_BASED)
                {
                    float tempemi;
                    tempemi = (float)m_bebop.Variables["AvgInBandEmission"].Value;
                    // The threshold is 1e-30 rather than zero, so tiny positive values are also
                    // marked invalid. Above it, 20·log10(x) − 40 applies; for example, 0.1 becomes
                    // −60 dB.
                    if (tempemi > 1.0E-30)
                    {
                        tempemi = (float)(20 * Math.Log10(tempemi) - 40);
                    }
                    else
                    {
                        tempemi = INVALID_RESULT_FVALUE;
                    }
                    ModScalerReslutsTable[32] = tempemi;
                    tempemi = (float)m_bebop.Variables["MaxInBandEmission"].Value;
                    if (tempemi > 1.0E-30)
                    {
                        tempemi = (float)(20 * Math.Log10(tempemi) - 40);
                    }
                    else
                    {
                        tempemi = INVALID_RESULT_FVALUE;
                    }
                    ModScalerReslutsTable[33] = tempemi;
                    // The symbol and RU indices of the worst emission are stored as floats in
                    // slots 34 and 35.
                    ModScalerReslutsTable[34] = (float)m_bebop.Variables["MaxInBandEmissionSymbolIdx"].Value;
                    ModScalerReslutsTable[35] = (float)m_bebop.Variables["MaxInBandEmissionRuIdx"].Value;
                    Ofdm11axInbandEmissionV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11axInBandEmissionV"].Value;
                    // Each element is converted in place to 10·log10(x) + 10; for example, 1.0
                    // becomes 10. Non-positive elements become INVALID_RESULT_FVALUE.
                    for (int i = 0; i < Ofdm11axInbandEmissionV.Length; i++)
                    {
                        if (Ofdm11axInbandEmissionV[i] > 0.0f)
                        {
                            Ofdm11axInbandEmissionV[i] = (float)(10 * Math.Log10(Ofdm11axInbandEmissionV[i]) + 10);
                        }
                        else
                        {
                            Ofdm11axInbandEmissionV[i] = INVALID_RESULT_FVALUE;
                        }
                    }
                    Ofdm11axUnusedToneErrorV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11axUnusedToneEvmV"].Value;
                    // Unused-tone values use the EVM dB form 20·log10(x) − 40, with the same
                    // invalid rule as the emission vector.
                    for (int i = 0; i < Ofdm11axUnusedToneErrorV.Length; i++)
                    {
                        if (Ofdm11axUnusedToneErrorV[i] > 0.0f)
                        {
                            Ofdm11axUnusedToneErrorV[i] = (float)(20 * Math.Log10(Ofdm11axUnusedToneErrorV[i]) - 40);
                        }
                        else
                        {
                            Ofdm11axUnusedToneErrorV[i] = INVALID_RESULT_FVALUE;
                        }
                    }
                    ActiveRuIndex = (int)m_bebop.Variables["ofdm11axIbemActRuIdx"].Value;
                }
                else
                {
                    // For packets that are not trigger-based, all four emission slots are marked
                    // invalid so that results from an earlier burst are not shown.
                    ModScalerReslutsTable[32] = INVALID_RESULT_VALUE;
                    ModScalerReslutsTable[33] = INVALID_RESULT_VALUE;
                    ModScalerReslutsTable[34] = INVALID_RESULT_VALUE;
                    ModScalerReslutsTable[35] = INVALID_RESULT_VALUE;
                }
                // For MIMO usage type 2, the beamforming gain and the calibration angle and
                // magnitude vectors are read.
                if (OFDM11acMIMOUsageType == 2)
                {
                    // 11ac debug signal
                    Ofdm11acTXBFGain = (double)m_bebop.Variables["ofdm11acTXBFGain"].Value;
                    Agilent.Common.MemoryManager.ArraySegmentEx<float> calAngleV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acTXBFCalAngleV"].Value;
                    // The target is resized to the source length before the copy, so m_txBFAngleVr
                    // always matches this burst's length.
                    m_txBFAngleVr.Resize(calAngleV.Length);
                    ((IArraySegmentEx<float>)calAngleV).CopyTo((IArraySegmentEx<float>)m_txBFAngleVr);
                    Agilent.Common.MemoryManager.ArraySegmentEx<float> calMagV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acTXBFCalMagV"].Value;
                    // m_txBFMagV is resized to the source length in the same way before the copy.
                    m_txBFMagV.Resize(calMagV.Length);
                    ((IArraySegmentEx<float>)calMagV).CopyTo((IArraySegmentEx<float>)m_txBFMagV);
                }
                Ofdm11acSubcarTypeV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11acSubcarType"].Value;

                // new added in 11ax
                if (Is11ax(RadioStd))
                {
                    // The 11ax subcarrier type vector is stored in addition to the general
                    // subcarrier type vector above it.
                    m_Ofdm11axSubcarTypeVr = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11axSubCarTypeV"].Value;
                }
            #endregion
            }
            else if (Is11ah(RadioStd))
            {
            #region 11ah
                // The 11ah path reads the travelling-pilot flag and locations before the common
                // OFDM results.
                m_Variables["Ofdm11ahTravelPilot"].Value = (bool)m_bebop.Variables["ofdm11ahTravelPilot"].Value;
                Ofdm11ahTravelPilotLocV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11ahTravelPilotLocV"].Value;
                m_Variables["Ofdm11ahSubcarStdSig"].Value = (WlanModAccuracyBebopHandler.SubCarStd11ah)m_bebop.Variables["ofdm11ahSubcarStdData"].Value;

                // As in the 11n family, slot 19 holds the MCS number.
                int pktModeFormat = (int)m_bebop.Variables["ofdm11ahMCS"].Value;
                double tempResultTmp = pktModeFormat;
                ModScalerReslutsTable[19] = tempResultTmp;

                // TransferFofdmCommonResluts runs here too, after the MCS and before the SIG
                // states.
                TransferFofdmCommonResluts();

                // SIG, SIG-A and SIG-B states are cast to the same header-state enum that the 11n
                // path uses.
                m_Variables["OFDM11ahSIGStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11ahSIGStat"].Value;
                m_Variables["Ofdm11ahSigAStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11ahSIGAStat"].Value;
                m_Variables["Ofdm11ahSigBStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ofdm11ahSIGBStat"].Value;

                // std of MM format
                m_Variables["Ofdm11ahStd"].Value = (WlanModAccuracyBebopHandler.Ofdm11ahStd)m_bebop.Variables["ofdm11ahStdMode"].Value;

                // streams out of selected MM format
                m_Variables["OFDM11nStreamsOut"].Value = (int)m_bebop.Variables["ofdm11ahStreamsOut"].Value;

                Ofdm11ahSigBitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11ahSIGBV"].Value;
                Ofdm11ahSigABitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11ahSIGABV"].Value;
                Ofdm11ahSigBBitV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11ahSIGBBV"].Value;
                // The 11ah burst info goes into Ofdm11NBurstInfoV, the same field the 11n family
                // fills.
                Ofdm11NBurstInfoV = (ArraySegmentEx<float>)m_bebop.Variables["ofdm11ahBurstInfo"].Value;
            #endregion
            }
            else
            {
            #region DSSS
                // The DSSS path stores the detected data modulation format.
                m_Variables["ActuralDSSSModeFormat"].Value = (int)m_bebop.Variables["wlanDataModFmtOut"].Value;

                // Any format code above 7 is replaced by 997; for example, 9 is stored as 997.
                if ((int)m_Variables["ActuralDSSSModeFormat"].Value > 7)
                    m_Variables["ActuralDSSSModeFormat"].Value = 997;

                // Burst DSSS
                // Freq error
                double freqerr = (double)m_bebop.Variables["wlanFreqErr"].Value;
                ModScalerReslutsTable[0] = freqerr;

                // Sym clk error
                double symclkerr = (double)m_bebop.Variables["wlanSymClkErr"].Value;
                // As in the OFDM path, the fractional clock error is scaled to ppm.
                ModScalerReslutsTable[1] = symclkerr * 1.0e6; // ppm

                // IQ offset
                double iqoffst = (double)m_bebop.Variables["wlanIqOffset"].Value;
                double temperemitmp;
                double tempres2tmp;


                // The offset in dB goes to slot 2. Slot 3 gets −9 minus that value; for example,
                // 0.01 gives −20 dB, and slot 3 becomes −9 − (−20) = 11. Both are invalid when the
                // offset is 0 or below.
                if (iqoffst > 0.0)
                {
                    temperemitmp = 10 * Math.Log10(iqoffst);
                    tempres2tmp = -9.0 - temperemitmp;   // "9.0 " is the max average power - ref level of Bebope.
                }
                else
                {
                    temperemitmp = INVALID_RESULT_VALUE;
                    tempres2tmp = INVALID_RESULT_VALUE;
                }
                ModScalerReslutsTable[2] = temperemitmp;
                // The time offset is latched on burst 0 here as well, so all bursts share it.
                if (BurstIndex == 0)
                {
                    _bebopTimeOffset = (double)m_bebop.Variables["wlanTimeOffset"].Value;
                    _bebopTimeOffset += _specialDelay;
                }
                ModScalerReslutsTable[31] = _bebopTimeOffset;
                ModScalerReslutsTable[3] = tempres2tmp;// reserved for CDE
                // IQ error
                ModScalerReslutsTable[4] = (double)m_bebop.Variables["wlanEvmRms"].Value;
                ModScalerReslutsTable[5] = (double)m_bebop.Variables["wlanEvmPk"].Value;

                int indxtmp = (int)m_bebop.Variables["wlanEvmPkIndex"].Value;
                double tempRestmp = indxtmp;
                ModScalerReslutsTable[6] = tempRestmp;

                double magerimb = (double)m_bebop.Variables["wlanIqGainImb"].Value;

                // The DSSS gain imbalance is converted to dB with 20·log10, the same way as in
                // OFDM.
                if (magerimb > 0.0)
                {
                    ModScalerReslutsTable[7] = 20 * Math.Log10(magerimb);
                }
                else
                    ModScalerReslutsTable[7] = INVALID_RESULT_VALUE;

                ModScalerReslutsTable[8] = (double)m_bebop.Variables["wlanIqQuadErr"].Value;

                // Power info
                float avgpwr = (float)m_bebop.Variables["wlanAveragePwr"].Value;
                // Same mW-to-dBm rule as in the OFDM path; for example, 0.1 becomes 0 dBm.
                if (avgpwr > 0.0)
                    avgpwr = (float)(10 * Math.Log10(avgpwr) + 10);
                else
                    avgpwr = INVALID_RESULT_FVALUE;
                ModScalerReslutsTable[9] = avgpwr;

                float peakpwr = (float)m_bebop.Variables["wlanPeakPwr"].Value;
                // Slot 10 is written only for positive peak power, and the crest factor checks
                // both locals for the invalid marker.
                if (peakpwr > 0.0)
                {
                    peakpwr = (float)(10 * Math.Log10(peakpwr) + 10);
                    ModScalerReslutsTable[10] = peakpwr;
                }
                else
                    peakpwr = INVALID_RESULT_FVALUE;

                if (peakpwr != INVALID_RESULT_FVALUE && avgpwr != INVALID_RESULT_FVALUE)
                    ModScalerReslutsTable[11] = peakpwr - avgpwr;
                else
                    ModScalerReslutsTable[11] = INVALID_RESULT_VALUE;

                // IQ mag err
                double iqmagerrrms = (double)m_bebop.Variables["wlanMagErrRms"].Value;
                // Slots 12 to 14 hold the magnitude error RMS, its peak and the peak's position.
                ModScalerReslutsTable[12] = iqmagerrrms;
                double iqmagerrpk = (double)m_bebop.Variables["wlanMagErrPk"].Value;
                ModScalerReslutsTable[13] = iqmagerrpk;
                int indexmagpk = (int)m_bebop.Variables["wlanMagErrPkIndex"].Value;
                double tempResmag = indexmagpk;
                ModScalerReslutsTable[14] = tempResmag;



                // IQ phase
                double iqphaseerrrms = (double)m_bebop.Variables["wlanPhaseErrRms"].Value;
                // Slots 15 to 17 hold the phase error RMS, its peak and the peak's position.
                ModScalerReslutsTable[15] = iqphaseerrrms;
                double iqphaseerrpk = (double)m_bebop.Variables["wlanPhaseErrPk"].Value;
                ModScalerReslutsTable[16] = iqphaseerrpk;
                int indexphasepk = (int)m_bebop.Variables["wlanPhaseErrPkIndex"].Value;
                double tempresphase = indexphasepk;
                ModScalerReslutsTable[17] = tempresphase;

                // rho_k
                ModScalerReslutsTable[18] = (double)m_bebop.Variables["wlan802112007EvmPk"].Value;

                // The bit rate comes in bits per second and is divided by 1e6 to give Mbps; for
                // example, 11e6 becomes 11.
                ModScalerReslutsTable[19] = (double)m_bebop.Variables["wlanBitRate"].Value / 1.0e6; // Mbps

                // For DSSS the result length counts chips. Slot 29 holds the octet count, so it
                // means something different than in 11a/g.
                ModScalerReslutsTable[USERINFO_ELEMENT_COUNT] = (int)m_bebop.Variables["wlanResLenOut"].Value; // numchips
                ModScalerReslutsTable[29] = (int)m_bebop.Variables["wlanOctets"].Value;// len = 29
                DsssEvmV = (ArraySegmentEx<float>)m_bebop.Variables["wlanEVMV"].Value;
                DsssMagErrV = (ArraySegmentEx<float>)m_bebop.Variables["wlanIqMagErrV"].Value;
                DsssPhaseErrV = (ArraySegmentEx<float>)m_bebop.Variables["wlanIqPhaseErrV"].Value;
                DsssEvmMeasuredDataV = (ArraySegmentEx<float>)m_bebop.Variables["wlanIqMeasV"].Value;
                DsssDataUnitDemodBitsV = (ArraySegmentEx<float>)m_bebop.Variables["wlanDataSymBV"].Value;
                DsssPreambleDemodBitsV = (ArraySegmentEx<float>)m_bebop.Variables["wlanPreSymBV"].Value;
                DsssHeaderDemodBitsV = (ArraySegmentEx<float>)m_bebop.Variables["wlanHdrSymBV"].Value;
                // GenerateTotalDemodBits is called after the preamble, header and data bit vectors
                // are assigned.
                GenerateTotalDemodBits();

                // Normalization
                if (DSSSIQNormalize)
                {
                    // When DSSSIQNormalize is true, each measured IQ element is divided in place
                    // by the bebop factor. This is the opposite condition and operation from the
                    // OFDM path.
                    double dNorFactor = (double)m_bebop.Variables["wlanNormFactor"].Value;

                    if (DsssEvmMeasuredDataV != null)
                    {
                        for (int i = 0; i < DsssEvmMeasuredDataV.Length; i++)
                        {
                            DsssEvmMeasuredDataV[i] = (float)(DsssEvmMeasuredDataV[i] / dNorFactor);
                        }
                    }
                }
            #endregion
            }
            //spectral flatness

            if (!EnableFlatness || RadioStd == WLANRadioStandard.WlanAG || IsTwo80(RadioStd))
                return;

            // Flatness is skipped when disabled, for WlanAG, and for IsTwo80 standards. In those
            // cases FlatnessPassFail keeps whatever value it already had.
            FlatnessPassFail = CalculateSpectralFlatness();

        }

        /// <summary>
        /// Turns the averaged per-subcarrier trace into magnitudes, dB levels and flatness values
        /// relative to segment A's mean, checks segments A and B against their limits, and records
        /// the smallest margin. It returns false on any limit violation or when the trace length
        /// does not match the radio format.
        /// </summary>
        private bool CalculateSpectralFlatness()
        {
            // DoAverageTrace runs before m_flatnessAveragedTrace is read, and GetRadioInfo picks
            // the row used in every table lookup below.
            DoAverageTrace();
            int radioFormatType =  GetRadioInfo();
            // The max fields start at INVALID_RESULT_VALUE and the min fields at 999. Each
            // segment's first subcarrier is compared against these starting values.
            MaxInSegA = INVALID_RESULT_VALUE;
            MaxToUpperInSegA = INVALID_RESULT_VALUE;
            MaxIndexInSegA = 0;
            MinInSegA = 999;
            MinToLowerInSegA = INVALID_RESULT_VALUE;
            MinIndexInSegA = 0;

            MaxInSegB = INVALID_RESULT_VALUE;
            MaxToUpperInSegB = INVALID_RESULT_VALUE;
            MaxIndexInSegB = 0;
            MinInSegB = 999;
            MinToLowerInSegB = INVALID_RESULT_VALUE;
            MinIndexInSegB = 0;

            // The trace holds interleaved I/Q pairs, so there are Len/2 subcarriers.
            int Len = m_flatnessAveragedTrace.Length; //divide 2 considering complex numbers
            bool pass = true;
            // The trace must cover subcarriers −comp..+comp, which is (2·comp + 1) pairs. For
            // example, comp = 26 requires 53 pairs, or 106 floats. Any other length clears the
            // vectors and counts as a fail.
            if (Len != ((SubCarrierIndexCompensation[radioFormatType] * 2 + 1) * 2)) //divide 2 because complex numbers
            {
                ClearVectors();
                return false;
            }
            // The output vectors are sized to one entry per subcarrier, so each index is the
            // subcarrier number plus the compensation.
            m_flatnessLevelVr.Resize(Len / 2);
            m_flatnessLevelDBVr.Resize(Len / 2);
            m_specFlatnessVr.Resize(Len / 2);
            m_flatnessUpperLimit.Resize(Len / 2);
            m_flatnessLowerLimit.Resize(Len / 2);

            // The magnitude is √(I² + Q²); for example, I = 3 and Q = 4 give 5, or about 13.98 dB.
            // The limit vectors start at 999 and INVALID_RESULT_FVALUE, and subcarriers outside
            // both segments keep those values.
            for (int i = 0; i < Len; i += 2)
            {
                double res = Math.Sqrt(m_flatnessAveragedTrace[i] * m_flatnessAveragedTrace[i] + m_flatnessAveragedTrace[i + 1] * m_flatnessAveragedTrace[i + 1]);
                m_flatnessLevelVr[i / 2] = (float) res;
                m_flatnessLevelDBVr[i / 2] = (float) (20 * Math.Log10(res));
                m_flatnessUpperLimit[i / 2] = 999f;
                m_flatnessLowerLimit[i / 2] = INVALID_RESULT_FVALUE;
            }


            double sum = 0;
            int count = 0;
            // Segment tables hold begin/end pairs of signed subcarrier numbers, both inclusive.
            // Adding the compensation gives array indices; for example, −16..−1 with comp 26
            // becomes 10..25.
            int SubCarrierInSegmentALength = SubCarrierInSegmentA[radioFormatType].Length;

            for (int i = 0; i < SubCarrierInSegmentALength; i+=2)
            {
                int ibegin = SubCarrierInSegmentA[radioFormatType][i] + SubCarrierIndexCompensation[radioFormatType];
                int iEnd = SubCarrierInSegmentA[radioFormatType][i + 1] + SubCarrierIndexCompensation[radioFormatType];
                for (int j = ibegin; j < iEnd + 1; j++)
                {
                    sum += m_flatnessLevelVr[j];
                    count += 1;
                }
            }
            // The reference is 20·log10 of the mean linear magnitude over segment A only. For
            // example, a sum of 53 over 53 subcarriers gives a mean of 1 and a reference of 0 dB.
            double @ref = 20 * Math.Log10(sum / count);

            // Every subcarrier, including those outside both segments, is expressed relative to
            // the segment A reference.
            for (int i = 0; i < m_specFlatnessVr.Length; i++)
            {
               m_specFlatnessVr[i] = (float) (m_flatnessLevelDBVr[i] - @ref);
            }

            // Strict comparisons keep the first subcarrier on ties. The stored indices are
            // converted back to signed subcarrier numbers by subtracting the compensation.
            for (int i = 0; i < SubCarrierInSegmentALength; i += 2)
            {
                int ibegin = SubCarrierInSegmentA[radioFormatType][i] + SubCarrierIndexCompensation[radioFormatType];
                int iEnd = SubCarrierInSegmentA[radioFormatType][i + 1] + SubCarrierIndexCompensation[radioFormatType];
                for (int j = ibegin; j < iEnd + 1; j++)
                {
                    if (m_specFlatnessVr[j] > MaxInSegA)
                    {
                        MaxInSegA = m_specFlatnessVr[j];
                        MaxIndexInSegA = j - SubCarrierIndexCompensation[radioFormatType];
                    }
                    if (m_specFlatnessVr[j] < MinInSegA)
                    {
                        MinInSegA = m_specFlatnessVr[j];
                        MinIndexInSegA = j - SubCarrierIndexCompensation[radioFormatType];
                    }
                    
                    // Only subcarriers inside segment A get segment A's limits in the limit
                    // vectors.
                    m_flatnessUpperLimit[j] = (float) UpperLimitSegmentA;
                    m_flatnessLowerLimit[j] = (float) LowerLimitSegmentA;
                }
            }
            // Any single subcarrier above the upper limit or below the lower limit fails the whole
            // test.
            if (MinInSegA < LowerLimitSegmentA || MaxInSegA > UpperLimitSegmentA)
            {
                pass = false;
            }

            // MaxToUpper is negative when the maximum is inside the limit, and MinToLower is
            // positive when the minimum is inside the limit.
            MaxToUpperInSegA = MaxInSegA - UpperLimitSegmentA;
            MinToLowerInSegA = MinInSegA - LowerLimitSegmentA;

           
            // Segment B uses the same reference but has its own limits, extremes and indices.
            int SubCarrierInSegmentBLength = SubCarrierInSegmentB[radioFormatType].Length;

            for (int i = 0; i < SubCarrierInSegmentBLength; i += 2)
            {
                int ibegin = SubCarrierInSegmentB[radioFormatType][i] + SubCarrierIndexCompensation[radioFormatType];
                int iEnd = SubCarrierInSegmentB[radioFormatType][i + 1] + SubCarrierIndexCompensation[radioFormatType];
                for (int j = ibegin; j < iEnd + 1; j++)
                {
                    if (m_specFlatnessVr[j] > MaxInSegB)
                    {
                        MaxInSegB = m_specFlatnessVr[j];
                        MaxIndexInSegB = j - SubCarrierIndexCompensation[radioFormatType];
                    }
                    if (m_specFlatnessVr[j] < MinInSegB)
                    {
                        MinInSegB = m_specFlatnessVr[j];
                        MinIndexInSegB = j - SubCarrierIndexCompensation[radioFormatType];
                    }
                    // Where segments overlap, segment B's limits overwrite segment A's in the
                    // limit vectors.
                    m_flatnessUpperLimit[j] = (float)UpperLimitSegmentB;
                    m_flatnessLowerLimit[j] = (float)LowerLimitSegmentB;
                }
            }

            if (MinInSegB < LowerLimitSegmentB || MaxInSegB > UpperLimitSegmentB)
            {
                pass = false;
            }

            // The segment B margins use the same sign convention as segment A.
            MaxToUpperInSegB = MaxInSegB - UpperLimitSegmentB;
            MinToLowerInSegB = MinInSegB - LowerLimitSegmentB;

            // minToUpperLimit is the headroom below the upper limit, taken from the segment with
            // the larger MaxToUpper. For example, A's −0.8 and B's −0.5 give headroom 0.5 at B's
            // max index.
            double minToUpperLimit = 0.0 - MaxToUpperInSegA;
            double minToLowerLimit = MinToLowerInSegA;
            int minToUpperLimitIndex = MaxIndexInSegA;
            int minToLowerLimitIndex = MinIndexInSegA;

            if (MaxToUpperInSegA < MaxToUpperInSegB)
            {
                minToUpperLimit = 0.0 - MaxToUpperInSegB;
                minToUpperLimitIndex = MaxIndexInSegB;
            }
            // The segment whose minimum sits closer to its lower limit wins. For example, A's 0.5
            // and B's 0.1 give 0.1 at B's min index.
            if (MinToLowerInSegA > MinToLowerInSegB)
            {
                minToLowerLimit = MinToLowerInSegB;
                minToLowerLimitIndex = MinIndexInSegB;
            }
            // WorstMargin is the smaller of the two headrooms, with its subcarrier number. With
            // the figures above, 0.1 is less than 0.5, so the lower-limit margin wins. A negative
            // value means a limit was crossed.
            if (minToUpperLimit < minToLowerLimit)
            {
                WorstMargin = minToUpperLimit;
                WorstMarginIndex = minToUpperLimitIndex;
            }
            else
            {
                WorstMargin = minToLowerLimit;
                WorstMarginIndex = minToLowerLimitIndex;
            }
            return pass;
        }
    }

}
