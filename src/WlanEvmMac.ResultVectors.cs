/*
 * Turns the demodulator's error results into trace vectors: per-subcarrier and per-symbol EVM in
 * dB built from the interleaved I/Q error vector m_evmIqV, a running-average spectral flatness
 * trace, and one DSSS bit stream joined from three parts. GetRadioInfo and GetDCArray turn
 * RadioStd plus the signalled sub-standard into a flatness table selector and a list of DC carrier
 * offsets, and the carrier and symbol generators use that DC list. PrepareResources empties the
 * vectors, pins the raw I/Q array and allocates the scalar tables, and ReleaseResources undoes
 * this. The 11n paths read ModScalerReslutsTable, so they need PrepareResources first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Agilent.Common;
using Agilent.Common.MemoryManager;
using n = Agilent.Common.MemoryManager;

using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Keysight.Ccl.Api.UI.Scpi;
using Agilent.SAPhysics;

namespace Agilent.SA.MAC
{
    public partial class WlanEvmMac : MacIQMeasBase
    {
        #region Moved from WlanEvmMeas

        #region AM-PM
        /// <summary>
        /// Refreshes m_flatnessAveragedTrace from the equalizer's channel frequency response. The
        /// 802.11a/g/bg/Japan standards read one result variable, and every other standard reads
        /// the other.
        /// </summary>
        private void DoAverageTrace()
        {
            ArraySegmentEx<float> newTrace;

            if ((RadioStd == WLANRadioStandard.Std80211a)
                || (RadioStd == WLANRadioStandard.Std80211g)
                || (RadioStd == WLANRadioStandard.Std80211bg)
                || (RadioStd == WLANRadioStandard.StdJapan)) {
                newTrace
                    = (ArraySegmentEx<float>)
                        m_bebop.Variables["ofdmEqualizationFrequencyResponseVector"]
                            .Value;
            } else {
                newTrace
                    = (ArraySegmentEx<float>)
                        m_bebop.Variables["fofdmEqChanFreqV"].Value;
            }

            // Resizing first keeps the indexes below in range when the new response has a
            // different number of points. With averaging off, the new trace is copied over whole.
            m_flatnessAveragedTrace.Resize(newTrace.Length);
            if (!AverageState) {
                newTrace.CopyTo(m_flatnessAveragedTrace);
            } else {
                for (int i = 0; i < newTrace.Length; i++) {
                    // A counter of zero means there is no earlier trace to blend with, so the new
                    // values are taken as they are.
                    if (AverageCounter == 0) {
                        m_flatnessAveragedTrace[i] = newTrace[i];
                    } else {
                        // The weight follows the counter but stops at AverageNumber. With
                        // AverageNumber 10, counter 3 gives weight 3 and counter 15 gives weight
                        // 10.
                        int traceWeight
                            = (AverageCounter > AverageNumber)
                            ? AverageNumber
                            : AverageCounter;

                        // Blends old and new with the old value weighted traceWeight-1. Example:
                        // old 2.0, new 5.0, weight 3 gives (2*2.0 + 5.0)/3 = 3.0. Weight 1 reduces
                        // to the new value alone.
                        m_flatnessAveragedTrace[i]
                            = (((float)(traceWeight - 1) * m_flatnessAveragedTrace[i])
                                + newTrace[i])
                                / (float)traceWeight;
                    }
                }
            }
        }

        #endregion AM-PM

        /// <summary>
        /// Init and release These Vector
        /// </summary>
        protected void ClearVectors()
        {
            // C101108
            // Need to clear/init AM/PM
            m_specFlatnessVr.Resize(1);
            // The flatness trace and both limit lines are cut to a single point, like the spectral
            // flatness result above them, so nothing from the previous run stays in them until the
            // next measurement resizes them.
            m_flatnessAveragedTrace.Resize(1);
            m_flatnessUpperLimit.Resize(1);
            m_flatnessLowerLimit.Resize(1);

            // C101108
            // Init AM/PM Limits as well

            MaxInSegA = INVALID_RESULT_VALUE;
            // Segment A extremes start over: the maxima and both limit distances get the invalid
            // marker, both indexes go back to 0, and the minimum starts at 999.
            MaxToUpperInSegA = INVALID_RESULT_VALUE;
            MaxIndexInSegA = 0;
            MinInSegA = 999;
            MinToLowerInSegA = INVALID_RESULT_VALUE;
            MinIndexInSegA = 0;

            // Segment B is reset field for field in the same way as segment A.
            MaxInSegB = INVALID_RESULT_VALUE;
            MaxToUpperInSegB = INVALID_RESULT_VALUE;
            MaxIndexInSegB = 0;
            MinInSegB = 999;
            MinToLowerInSegB = INVALID_RESULT_VALUE;
            MinIndexInSegB = 0;
        }

        // for 11ac/ax the index (11ac,11ah,11ax )
        // for 11ax DL/UL multiple type RU(SU), RU(MU), RU(ER), RU(ER-DCM) different spectral flatness table
        public int GetRadioInfo()
        {
            // A standard that matches no case leaves the result at 0, and that 0 is returned.
            int rsType = 0;
            // The 11n/11ac downlink version is read from m_Variables, while the 11ah sub-standard
            // further down comes from m_bebop.Variables. Both casts expect the variable to hold
            // the matching enum.
            WlanModAccuracyBebopHandler.Ofdm11nStd ofdm11ac_11n_DLVersion
                    = (WlanModAccuracyBebopHandler.Ofdm11nStd)m_Variables["OFDM11nStd"].Value;

            switch (RadioStd) {
                case WLANRadioStandard.Std80211a:
                case WLANRadioStandard.Std80211g:
                case WLANRadioStandard.Std80211bg:
                case WLANRadioStandard.StdJapan:
                    // The legacy a/g/bg/Japan standards all share the 11a flatness table.
                    rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11a;
                    break;
                case WLANRadioStandard.Std80211p:
                case WLANRadioStandard.Std80211jp10M:
                    // For 802.11p and the Japan 10 MHz mode, any nonzero downlink version selects
                    // the 11p table, and zero falls back to the 11a table.
                    if (ofdm11ac_11n_DLVersion != 0) {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11p;
                    } else {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11a;
                    }
                    break;
                case WLANRadioStandard.Std80211n:
                case WLANRadioStandard.Std80211nD1_0:
                case WLANRadioStandard.Std80211acFinal:
                case WLANRadioStandard.Std80211ac80p80:
                case WLANRadioStandard.Std80211acD1_1_80p80:
                    // A value of 32 in the NUM_OF_SYMBOLS_POS slot of ModScalerReslutsTable, or
                    // the 40 MHz downlink version, selects the 40 MHz 11n table. This indexing
                    // needs the table allocated by PrepareVectors.
                    if (ModScalerReslutsTable[(int)PropertyPosition.NUM_OF_SYMBOLS_POS] == 32
                        || (ofdm11ac_11n_DLVersion
                            == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40DL)) {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11n_40;
                    } else {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11n;
                    }
                    break;
                case WLANRadioStandard.Std80211ac:
                case WLANRadioStandard.Std80211acD1_0:
                    // Only the 80 MHz downlink version picks the 80 MHz table; every other version
                    // shares the 20/40 table.
                    if (ofdm11ac_11n_DLVersion == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac80DL) {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11ac_80;
                    } else {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11ac_20_40;
                    }
                    break;
                case WLANRadioStandard.Std80211ac160:
                    // Only the 160 downlink version gives the 160 table; any other version of this
                    // standard is mapped to the 80+80 table.
                    if (ofdm11ac_11n_DLVersion
                        == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac160DL) {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11ac_160;
                    } else {
                        rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_802_11ac_80p80;
                    }
                    break;
                case WLANRadioStandard.Std80211ah:
                case WLANRadioStandard.Std80211ahD7_0:
                case WLANRadioStandard.Std80211ahD6_0:
                case WLANRadioStandard.Std80211ahVHT:
                case WLANRadioStandard.Std80211ahTurbo:
                    // The 11ah sub-standard is mapped on its own by Get11ahInfoTypeInt.
                    WlanModAccuracyBebopHandler.SubCarStd11ah ofdm11ah_DLVersion
                            = (WlanModAccuracyBebopHandler.SubCarStd11ah)m_bebop.Variables["ofdm11ahSubcarStdData"].Value;
                    rsType = Get11ahInfoTypeInt(ofdm11ah_DLVersion);
                    break;
                #region 11ax _Mod
                // Each 11ax variant picks its own flatness table, except that DL SU and DL MU
                // share one.
                case WLANRadioStandard.Std80211ax:
                    rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_Spect_Flatness_11ax;
                    break;
                case WLANRadioStandard.Std80211ax_RU:
                    rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_Spect_Flatness_11ax_RU;
                    break;
                case WLANRadioStandard.Std80211axdl_SU:
                case WLANRadioStandard.Std80211axdl_MU:
                    rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_Spect_Flatness_11ax_DL_SU;
                    break;

                case WLANRadioStandard.Std80211axul_SU:
                    rsType = (int)SpectralFlatnessWlan.RadioFormatInfoType.Type_Spect_Flatness_11ax_UL_SU;
                    break;
                #endregion 11ax_Mod
            }

            return rsType;
        }

        /// <summary>
        /// Maps each 11ah sub-standard one to one onto an AH_* flatness format and returns its
        /// integer value, the form GetRadioInfo returns.
        /// </summary>
        private int Get11ahInfoTypeInt(
            WlanModAccuracyBebopHandler.SubCarStd11ah stdData)
        {
            // Starts from AH_1, so a sub-standard outside the twelve tested below falls back to
            // AH_1.
            SpectralFlatnessWlan.RadioFormatInfoType type =
                SpectralFlatnessWlan.RadioFormatInfoType.AH_1;

            if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd1M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_1;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd2M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_2;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd2M_D1M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_2_D1;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_4;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M_D1M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_4_D1;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M_D2M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_4_D2;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_8;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M_D1M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_8_D1;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M_D2M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_8_D2;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_16;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M_D1M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_16_D1;
            } else if (stdData == WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M_D2M) {
                type = SpectralFlatnessWlan.RadioFormatInfoType.AH_16_D2;
            }
            return (int)type;
        }

        /// <summary>
        /// Generates carrier vs EVM vector in dB scale
        /// </summary>
        private void GenerateEvmCarrierVector()
        {
            // Travel Pilots scaler is calculated only for 11ah and when Travel Pilots are ON
            if ((RadioStd == WLANRadioStandard.Std80211ah)
                || (RadioStd == WLANRadioStandard.Std80211ahD7_0)
                || (RadioStd == WLANRadioStandard.Std80211ahD6_0)
                || (RadioStd == WLANRadioStandard.Std80211ahVHT)
                || (RadioStd == WLANRadioStandard.Std80211ahTurbo)) {
                // Travel pilots come first. When the 11ah travel pilot setting is on and the
                // subcarrier selection is 2, the travel pilot layout replaces the normal
                // per-carrier average and the method returns.
                if (((bool)m_Variables["Ofdm11ahTravelPilot"].Value == true)
                    && (OFDMSubcarrierSel == 2)) {
                    GenerateEvmCarVforTravelPilot(
                        m_evmVsCarrierDataVr,
                        m_evmIqV,
                        m_acturalResultLen);
                    return;
                }
            }

            // for 11ax pilot
            if (Is11ax(RadioStd) && (OFDMSubcarrierSel == 2)) {
                // For 11ax with selection 2, the carrier EVM is placed onto the 11ax subcarrier
                // type map instead of one entry per measured subcarrier.
                GenerateEvmCarrierVfor11axPilot(
                    m_evmVsCarrierDataVr,
                    m_evmIqV,
                    m_acturalResultLen);
                return;
            }

            // All remaining cases use the plain per-carrier average over m_acturalResultLen
            // symbols, including 11ah with travel pilots off.
            GenerateEvmCarrierVector(m_evmVsCarrierDataVr, m_evmIqV, m_acturalResultLen);
            return;
        }

        /// <summary>
        /// Convert the given array into dBs
        /// </summary>
        /// <param name="array">The array to be converted to dBs</param>
        protected void ConverToDB(ArraySegmentEx<float> array)
        {
            // Works in place. A positive magnitude becomes 20*log10(value), so 0.1 gives -20 dB
            // and 1.0 gives 0 dB. Zero or negative values have no logarithm and are set to
            // INVALID_RESULT_FVALUE.
            for (int iRow = array.Length, i = 0; i < iRow; i++) {
                if (array[i] <= 0) {
                    array[i] = INVALID_RESULT_FVALUE;
                    continue;
                }

                array[i] = (float)(20 * System.Math.Log10(array[i]));
            }
        }

        // V125675_236 convert to times of 10^-12 of the unit second
        protected void ConverToPSecond(ArraySegmentEx<float> array)
        {
            // Scales each value in place by 1e12, turning seconds into picoseconds; 2.5e-9 becomes
            // 2500. The result is still a float with about seven significant digits.
            for (int iRow = array.Length, i = 0; i < iRow; i++) {
                array[i] = array[i] * 1000000000000F;
            }
        }

        /// <summary>
        /// Generate carrier vs EVM from the Travel Pilots for a packet of acturalReslutLen symbols.
        /// </summary>
        /// <param name="evmvsCar">The carrier vs EVM vector</param>
        /// <param name="evmIq">The symbol vs suncarrier vector</param>
        /// <param name="acturalResultLen">The number of symbols</param>
        protected void GenerateEvmCarVforTravelPilot(ArraySegmentEx<float> evmvsCar,
            ArraySegmentEx<float> evmIq, int acturalResultLen)
        {

            int iqSize = 1;
            if ((acturalResultLen > 0) && (evmIq.Length > 0)) {
                iqSize = (evmIq.Length / 2) / acturalResultLen;
            } else {
                if (evmvsCar.Length != 0) {
                    evmvsCar.Resize(0);
                }
                return;
            }

            int evmSize = 0;
            // Finding the largest length from Ofdm11ahTravelPilotLocV
            // to determine the size of evmvsCar

            WlanModAccuracyBebopHandler.SubCarStd11ah dlVer = Ofdm11ahSubcarStdSIG;
            // The 11ah sub-standard signalled in SIG sets the half-width of the output. A
            // sub-standard not listed leaves it at 0.
            switch (dlVer) {
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd1M:
                    evmSize = 13;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd2M:
                    evmSize = 28;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd2M_D1M:
                    evmSize = 29;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M:
                    evmSize = 58;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M_D1M:
                    evmSize = 61;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M_D2M:
                    evmSize = 60;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M:
                    evmSize = 122;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M_D1M:
                    evmSize = 125;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M_D2M:
                    evmSize = 124;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M:
                    evmSize = 250;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M_D1M:
                    evmSize = 253;
                    break;
                case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M_D2M:
                    evmSize = 252;
                    break;
            }
            // The output covers both sides of a centre slot, 2n+1 entries; for SubcarStd1M, 13
            // gives 27 slots, and an unlisted sub-standard gives 1.
            evmSize = evmSize * 2 + 1;
            if (evmvsCar.Length != evmSize) {
                evmvsCar.Resize(evmSize);
            }

            // m_symbNumTravelPilot counts, per output slot, how many values have been folded in.
            // It is reallocated only when the size changes and is zeroed together with the output
            // below.
            if ((m_symbNumTravelPilot == null) || (m_symbNumTravelPilot.Length != evmSize)) {
                m_symbNumTravelPilot = new int[evmSize];
            }
            // Every slot starts invalid with a count of 0, so a slot that no travel pilot maps to
            // stays invalid.
            for (int i = 0; i < evmSize; i++) {
                evmvsCar[i] = INVALID_RESULT_FVALUE;
                m_symbNumTravelPilot[i] = 0;
            }

            for (int uiSymb = 0; uiSymb < acturalResultLen; uiSymb++) {
                float evmTemp;
                for (int j = 0; j < iqSize; j++) {
                    evmTemp = 0;
                    // iSubCarrier is the flat position of this value in the symbol-major input.
                    int iSubCarrier = j + (uiSymb * iqSize);
                    int iSubCarPos;

                    // The position is shifted by OFDMMeasOffset symbols' worth of values and
                    // wrapped modulo the length of Ofdm11ahTravelPilotLocV, whose entry then gives
                    // the output slot. With 2 values per symbol, offset 1 and a table of 8, value
                    // 7 uses entry (7+2) mod 8 = 1.
                    System.Math.DivRem((iSubCarrier + (OFDMMeasOffset * iqSize)), Ofdm11ahTravelPilotLocV.Length, out iSubCarPos);

                    int iCarIdx = (int)Ofdm11ahTravelPilotLocV[iSubCarPos];
                    // A slot that already holds a dB value is turned back into power: 10^(dB/20),
                    // then squared.
                    if (evmvsCar[iCarIdx] != INVALID_RESULT_FVALUE) {
                        evmTemp = (float)System.Math.Pow(10, evmvsCar[iCarIdx] / 20.0);
                        evmTemp *= evmTemp;
                    }

                    float x = evmIq[2 * iSubCarrier];
                    float y = evmIq[2 * iSubCarrier + 1];
                    evmTemp += (x * x) + (y * y);
                    // After the new value's power is added, the sum is divided by the slot's count
                    // when that count is nonzero. Trace: first value 0.01 is stored as -20 dB with
                    // count 1; a second value of 0.03 gives (0.01 + 0.03)/1 = 0.04, about -14 dB,
                    // with count 2.
                    if (m_symbNumTravelPilot[iCarIdx] != 0) {
                        evmTemp /= m_symbNumTravelPilot[iCarIdx];
                    }

                    // Only a positive power is stored, as 20*log10 of its square root, and only
                    // then does the count grow. A zero result leaves the slot and its count
                    // unchanged.
                    if (evmTemp > 0) {
                        float evmCurrTemp = (float)System.Math.Sqrt(evmTemp);
                        evmCurrTemp = (float)(20 * System.Math.Log10(evmCurrTemp));

                        evmvsCar[iCarIdx] = evmCurrTemp;
                        m_symbNumTravelPilot[iCarIdx]++;
                    }
                }

            }
        }

        /// <summary> Generate carrier vs EVM from symbol vs subcarrier for a packet of acturalReslutLen symbols.
        /// </summary>
        /// <param name="aseEVC">The carrier vs EVM vector</param>
        /// <param name="aseEVIq">The symbol vs suncarrier vector</param>
        /// <param name="acturalResultLen">The number of symbols</param>
        protected void GenerateEvmCarrierVector(ArraySegmentEx<float> aseEVC,
            ArraySegmentEx<float> aseEVIq, int acturalResultLen)
        {
            // Same iqSize rule as above. The output gets one entry per subcarrier, and with no
            // symbols or no error data it is emptied before returning.
            int iqSize = 1;
            if ((acturalResultLen > 0) && (aseEVIq.Length > 0)) {
                iqSize = (aseEVIq.Length / 2) / acturalResultLen;
            } else {
                if(aseEVC.Length != 0) {
                    aseEVC.Resize(0);
                }
                return;
            }

            if ((aseEVC.Length != iqSize) && (iqSize > 0))
                aseEVC.Resize(iqSize);

            float evmTemp = 0;
            float evmCurrTemp;
            int resuldLen = acturalResultLen;

            for (int j = 0; j < iqSize; j++) {
                evmTemp = 0;

                for (int i = 0; i < resuldLen; i++) {
                    // Values are stored symbol by symbol, each symbol holding iqSize I/Q pairs, so
                    // subcarrier j of symbol i starts at float 2*(i*iqSize+j).
                    int iq = 2 * (i * iqSize + j);
                    float x = aseEVIq[iq];
                    float y = aseEVIq[iq + 1];
                    evmTemp = evmTemp + x * x + y * y;
                }

                if (evmTemp > 0) {
                    // RMS error of this subcarrier across all symbols, in dB. The factor 10000
                    // inside the root adds 40 dB, which the -40 removes. Example: mean power 0.01
                    // gives sqrt(100) = 10, which is 20 dB, and minus 40 gives -20 dB, the same as
                    // 20*log10(0.1).
                    evmCurrTemp = (float)System.Math.Sqrt(evmTemp * 10000 / resuldLen);
                    evmCurrTemp = (float)(20.0f * System.Math.Log10(evmCurrTemp) - 40);
                    aseEVC[j] = evmCurrTemp;
                }
                else {
                    // A subcarrier with zero error power in every symbol has no finite dB value,
                    // so it is marked invalid.
                    evmCurrTemp = INVALID_RESULT_FVALUE;
                    aseEVC[j] = evmCurrTemp;
                }
            }

            // Replace DC EVM value with "--" when DC is ON (no effect in DC OFF mode)
            if (OFDMSubcarrierSel == 0) {
                // DC offsets from GetDCArray are relative to the centre index (iqSize-1)/2. With
                // iqSize 53 the centre is 26, so offsets -1, 0 and 1 land on 25, 26 and 27. The
                // offsets have to fall inside the vector for the current layout.
                int iqSizeBy2 = (iqSize - 1) / 2;
                foreach (int dcOffset in this.GetDCArray()) {
                    aseEVC[dcOffset + iqSizeBy2] = INVALID_RESULT_FVALUE;
                }
            }
        }

        /// <summary> Generate carrier vs EVM from symbol vs subcarrier for a packet of acturalReslutLen symbols.
        /// </summary>
        /// <param name="aseEVC">The carrier vs EVM vector</param>
        /// <param name="aseEVIq">The symbol vs suncarrier vector</param>
        /// <param name="acturalResultLen">The number of symbols</param>
        protected void GenerateEvmCarrierVfor11axPilot(ArraySegmentEx<float> aseEVC,
            ArraySegmentEx<float> aseEVIq, int acturalResultLen)
        {
            // Same iqSize and empty-input handling as GenerateEvmCarrierVector.
            int iqSize = 1;
            if ((acturalResultLen > 0) && (aseEVIq.Length > 0)) {
                iqSize = (aseEVIq.Length / 2) / acturalResultLen;
            } else {
                if(aseEVC.Length != 0) {
                    aseEVC.Resize(0);
                }
                return;
            }

            // Per-subcarrier EVM goes into a scratch array first, because the output is sized to
            // the full 11ax subcarrier type map, m_Ofdm11axSubcarTypeVr, rather than to iqSize.
            float[] carrierEvm = new float[iqSize];
            int resizeLen = m_Ofdm11axSubcarTypeVr.Length;
            if ((aseEVC.Length != resizeLen) && (iqSize > 0))
                aseEVC.Resize(resizeLen);

            float evmTemp = 0;

            float evmCurrTemp;
            int resuldLen = acturalResultLen;

            for (int j = 0; j < iqSize; j++) {
                evmTemp = 0;

                for (int i = 0; i < resuldLen; i++) {
                    int iq = 2 * (i * iqSize + j);
                    float x = aseEVIq[iq];
                    float y = aseEVIq[iq + 1];
                    evmTemp = evmTemp + x * x + y * y;
                }

                if (evmTemp > 0) {
                    // Same RMS-in-dB formula as GenerateEvmCarrierVector, averaged over symbols.
                    evmCurrTemp = (float)System.Math.Sqrt(evmTemp * 10000 / resuldLen);
                    evmCurrTemp = (float)(20.0f * System.Math.Log10(evmCurrTemp) - 40);
                    carrierEvm[j] = evmCurrTemp;
                }
                else {
                    evmCurrTemp = INVALID_RESULT_FVALUE;
                    carrierEvm[j] = evmCurrTemp;
                }
            }

            // k steps through the measured values in order. Each map position whose type is
            // EmptyToneRU or higher takes the next value while values remain, and every other
            // position is invalid. Example: types below, at, at, below with iqSize 2 give invalid,
            // value 0, value 1, invalid.
            int k = 0;
            for (int i = 0; i < resizeLen; i++) {
                if (m_Ofdm11axSubcarTypeVr[i] >= (int)WlanModAccuracyBebopHandler.Ofdm11axSubcarType.EmptyToneRU && k < iqSize) {
                    aseEVC[i] = carrierEvm[k];
                    k = k + 1;
                }
                else {
                    aseEVC[i] = INVALID_RESULT_FVALUE;
                }
                if (k > iqSize) {
                    i = resizeLen; break;
                }
            }
        }

        /// <summary>
        /// Gets the location of the DC carriers
        /// </summary>
        /// <returns>Returns an array holding the location of all the DC carriers.</returns>
        private int[] GetDCArray()
        {
            // Offsets are relative to the centre subcarrier, and each list is in ascending order.
            // GenerateEvmSymbolVector walks a list with a single forward index, so any list added
            // here has to keep that order.
            int[] returnVal;
            // Legacy, 11p and base 11ah standards have a single DC carrier at offset 0. For the
            // 11ah D7_0, D6_0, VHT and Turbo modes, the list depends on the 11ah sub-standard
            // signalled in SIG.
            switch (this.RadioStd) {
                case (WLANRadioStandard.Std80211a):
                case (WLANRadioStandard.Std80211g):
                case (WLANRadioStandard.Std80211bg):
                case (WLANRadioStandard.StdJapan):
                    returnVal = new int[] { 0 };
                    break;
                case (WLANRadioStandard.Std80211p):
                case (WLANRadioStandard.Std80211jp10M):
                    returnVal = new int[] { 0 };
                    break;
                case (WLANRadioStandard.Std80211ah):
                    returnVal = new int[] { 0 };
                    break;
                case (WLANRadioStandard.Std80211ahD7_0):
                    switch (this.Ofdm11ahSubcarStdSIG) {
                        case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd2M_D1M:
                            returnVal = new int[] { -16, -2, -1, 0, 1, 2, 16 };
                            break;
                        default:
                            returnVal = new int[] { 0 };
                            break;
                    }
                    break;
                case (WLANRadioStandard.Std80211ahD6_0):
                    switch (this.Ofdm11ahSubcarStdSIG) {
                        case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M_D2M:
                            returnVal = new int[] { -32, -3, -2, -1, 0, 1, 2, 3, 32 };
                            break;
                        case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd4M_D1M:
                            returnVal = new int[] { -48, -34, -33, -32, -31, -30, -16, -2, -1, 0, 1, 2, 16, 30, 31, 32, 33, 34, 48 };
                            break;
                        default:
                            returnVal = new int[] { -1, 0, 1 };
                            break;
                    }
                    break;
                case (WLANRadioStandard.Std80211ahVHT):
                    switch (this.Ofdm11ahSubcarStdSIG) {
                        case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M_D2M:
                            returnVal = new int[] { -96, -67, -66, -65, -64, -63, -62, -61, -32, -3, -2, -1, 0, 1, 2, 3, 32, 61, 62, 63, 64, 65, 66, 67, 96 };
                            break;
                        case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd8M_D1M:
                            returnVal = new int[] { -112, -98, -97, -96, -95, -94, -80, -66, -65, -64, -63, -62, -48, -34, -33, -32, -31, -30, -16, -2, -1, 0, 1, 2, 16, 30, 31, 32, 33, 34, 48, 62, 63, 64, 65, 66, 80, 94, 95, 96, 97, 98, 112 };
                            break;
                        default:
                            returnVal = new int[] { -1, 0, 1 };
                            break;
                    }
                    break;
                case (WLANRadioStandard.Std80211ahTurbo):
                    switch (this.Ofdm11ahSubcarStdSIG) {
                        case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M_D2M:
                            returnVal = new int[] { -224, -195, -194, -193, -192, -191, -190, -189, -160, -131, -130, -129, -128, -127, -126, -125, -96, -67, -66, -65, -64, -63, -62, -61, -32, -3, -2, -1, 0, 1, 2, 3, 32, 61, 62, 63, 64, 65, 66, 67, 96, 125, 126, 127, 128, 129, 130, 131, 160, 189, 190, 191, 192, 193, 194, 195, 224 };
                            break;
                        case WlanModAccuracyBebopHandler.SubCarStd11ah.SubcarStd16M_D1M:
                            returnVal = new int[] { -240, -226, -225, -224, -223, -222, -208, -194, -193, -192, -191, -190, -176, -162, -161, -160, -159, -158, -144, -130, -129, -128, -127, -126, -112, -98, -97, -96, -95, -94, -80, -66, -65, -64, -63, -62, -48, -34, -33, -32, -31, -30, -16, -2, -1, 0, 1, 2, 16, 30, 31, 32, 33, 34, 48, 62, 63, 64, 65, 66, 80, 94, 95, 96, 97, 98, 112, 126, 127, 128, 129, 130, 144, 158, 159, 160, 161, 162, 176, 190, 191, 192, 193, 194, 208, 222, 223, 224, 225, 226, 240 };
                            break;
                        default:
                            returnVal = new int[] { -129, -128, -127, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 127, 128, 129 };
                            break;
                    }
                    break;
                case (WLANRadioStandard.Std80211n):
                case (WLANRadioStandard.Std80211nD1_0):
                case (WLANRadioStandard.Std80211acFinal):
                case (WLANRadioStandard.Std80211ac80p80):
                case (WLANRadioStandard.Std80211acD1_1_80p80):
                    // Reads the NUM_OF_SYMBOLS_POS slot of ModScalerReslutsTable, so the table
                    // must have been allocated by PrepareVectors. A value of 32 or the 40 MHz SIG
                    // setting selects the wider list.
                    int size = (int)this.ModScalerReslutsTable[(int)PropertyPosition.NUM_OF_SYMBOLS_POS];

                    if (size == 32 || this.Ofdm11nSubcarStdSIG
                        == WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211n40D) {        // 40M  wlan
                        returnVal = new int[] { -32, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 32 };
                    } else  // 20M
                     {
                        returnVal = new int[] { -1, 0, 1 };
                    }
                    break;
                case (WLANRadioStandard.Std80211ac):
                case (WLANRadioStandard.Std80211acD1_0):
                    // Only the 80 MHz SIG setting gives the long list; every other setting uses
                    // the three central carriers.
                    if (this.Ofdm11nSubcarStdSIG
                        == WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211ac80D) { // 80MHz wlan
                        returnVal = new int[] { -96, -69, -68, -67, -66, -65, -64, -63, -62, -61, -60, -59, -32, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 32, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 96 };
                    } else {// 20M wlan
                        returnVal = new int[] { -1, 0, 1 };
                    }
                    break;
                case (WLANRadioStandard.Std80211ac160):
                    int[] RCTemp = null;

                    // Add for 160DL 80p80 DL has the same carrier as the 160DL
                    if (Ofdm11nSubcarStdSIG == WlanModAccuracyBebopHandler.SubCarStd11n.SubcarStd80211ac160D) {
                        // The 160 MHz SIG setting gets the full list. Any other setting of this
                        // standard gets the shorter list that is also the Turbo default.
                        RCTemp = new int[] {-224, -197, -196, -195, -194, -193, -192, -191, -190, -189,
                                            -188, -187, -160, -133, -132, -131, -130, -129, -128, -127,
                                            -126, -125, -124, -123, -96, -69, -68, -67, -66, -65,
                                            -64, -63, -62, -61, -60, -59, -32, -5, -4, -3,
                                            -2, -1, 0, 1, 2, 3, 4, 5, 32, 59,
                                            60, 61, 62, 63, 64, 65, 66, 67, 68, 69,
                                            96, 123, 124, 125, 126, 127, 128, 129, 130, 131,
                                            132, 133, 160, 187, 188, 189, 190, 191, 192, 193, 194, 195,
                                            196, 197, 224};
                    }
                    else {
                        RCTemp = new int[] {-129, -128, -127, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 127, 128, 129};
                    }
                    returnVal = RCTemp;
                    break;
                // Any standard without a case here gets a single DC carrier at offset 0.
                default:
                    returnVal = new int[] { 0 };
                    break;
            }
            return returnVal;
        }

        /// <summary>
        /// Generate symbol vs EVM vector from the subcarrier vs symbol vector
        /// </summary>
        private void GenerateEvmSymbolVector()
        {
            // 11ax uses the variant that finds unused carriers from the data itself, and every
            // other standard uses the DC list from GetDCArray.
            if (Is11ax(RadioStd)) {
                GenerateEvmSymbolVectorFor11ax(
                    m_evmVsSymbolDataVr,
                    m_evmIqV,
                    m_acturalResultLen);
            } else {
                GenerateEvmSymbolVector(m_evmVsSymbolDataVr, m_evmIqV, m_acturalResultLen);
            }
            return;
        }

        /// <summary>
        /// Generate symbol vs EVM from the given subcarrier vs symbol vector
        /// </summary>
        /// <param name="aseEVS">The symbol vs EVM vector</param>
        /// <param name="aseEVIq">The subcarrier vs symbol vector</param>
        /// <param name="acturalResultLen">The number of subcarriers</param>
        protected void GenerateEvmSymbolVectorFor11ax(ArraySegmentEx<float> aseEVS,
            ArraySegmentEx<float> aseEVIq, int acturalResultLen)
        {
            // iqSizeNoDC is recounted for each symbol from the data instead of being taken from a
            // DC list.
            int iqSize = 1;
            int iqSizeNoDC = 0;

            if ((acturalResultLen > 0) && (aseEVIq.Length > 0)) {
                iqSize = (aseEVIq.Length / 2) / acturalResultLen;
            } else {
                if(aseEVS.Length != 0) {
                    aseEVS.Resize(0);
                }
                return;
            }

            float evmTemp = 0;

            int resuldLen = acturalResultLen;

            // The output can grow only up to its MaxLength. When there are more symbols than that,
            // only the first MaxLength symbols are written.
            if ((aseEVS.Length != resuldLen) && (resuldLen > 0)) {
                // The output can hold at most MaxLength entries. If the symbol count equals
                // MaxLength, the else branch runs and produces the same length.
                if (aseEVS.MaxLength > resuldLen) {
                    aseEVS.Resize(resuldLen);
                 }else{
                    aseEVS.Resize(aseEVS.MaxLength);
                    resuldLen = aseEVS.MaxLength;
                     }
            }

            float evmCurrTemp;

            for (int i = 0; i < resuldLen; i++) {
                evmTemp = 0;
                iqSizeNoDC = 0;
                for (int j = 0; j < iqSize; j++) {
                    // Same symbol-major layout: subcarrier j of symbol i starts at float
                    // 2*(i*iqSize+j).
                    int iq = 2 * (i * iqSize + j);
                    float x = aseEVIq[iq];
                    float y = aseEVIq[iq + 1];

                    if (System.Math.Abs(x) > 1e-100 && System.Math.Abs(y) > 1e-100) {
                        evmTemp = evmTemp + x * x + y * y;
                        iqSizeNoDC++;
                    }
                }

                // Only Num NO DC carriers
                if (evmTemp > 0 && iqSizeNoDC > 0) {
                    // RMS over the counted subcarriers of this symbol, in dB. Example: 4 counted
                    // carriers with total power 0.04 give a mean of 0.01, which is -20 dB.
                    evmCurrTemp = (float)System.Math.Sqrt((evmTemp * 10000) / (iqSizeNoDC));
                    evmCurrTemp = (float)(20 * System.Math.Log10(evmCurrTemp) - 40);
                    aseEVS[i] = evmCurrTemp;
                } else {
                    // A symbol with no counted carrier or zero power is marked invalid.
                    evmCurrTemp = INVALID_RESULT_FVALUE;
                    aseEVS[i] = evmCurrTemp;
                }
            }
        }

        /// <summary> Generate symbol vs EVM from subcarrier vs symbol for a packet of acturalReslutLen carriers.
        /// </summary>
        /// <param name="aseEVS">The symbol vs EVM vector</param>
        /// <param name="aseEVIq">The subcarrier vs symbol vector</param>
        /// <param name="acturalResultLen">The number of subcarriers</param>
        protected void GenerateEvmSymbolVector(ArraySegmentEx<float> aseEVS,
            ArraySegmentEx<float> aseEVIq, int acturalResultLen)
        {
            int iqSize = 1;
            int iqSizeNoDC = 0;
            // DC exclusion applies only when the subcarrier selection is 0. The DC carriers are
            // then left out of each symbol's sum, and the divisor drops by the number of DC
            // offsets.
            int[] dcArray = GetDCArray();
            bool isDCCancel = (OFDMSubcarrierSel == 0);

            if ((acturalResultLen > 0) && (aseEVIq.Length > 0)) {
                iqSize = (aseEVIq.Length / 2) / acturalResultLen;
            } else {
                if (aseEVS.Length != 0) {
                    aseEVS.Resize(0);
                }
                return;
            }

            if (isDCCancel == true) {
                int count = dcArray.Length;
                // Example: iqSize 53 with offsets -1, 0 and 1 gives 50 carriers in the divisor.
                iqSizeNoDC = iqSize - count;
            }
             else {
                iqSizeNoDC = iqSize;
            }

            float evmTemp = 0;

            int resuldLen = acturalResultLen;

            // The output is sized to the symbol count but cannot go past MaxLength. When it is
            // capped, only the first MaxLength symbols are computed.
            if ((aseEVS.Length != resuldLen) && (resuldLen > 0)) {
                if (aseEVS.MaxLength > resuldLen) {
                    aseEVS.Resize(resuldLen);
                } else {
                    aseEVS.Resize(aseEVS.MaxLength);
                    resuldLen = aseEVS.MaxLength;
                }
            }

            float evmCurrTemp;

            for (int i = 0; i < resuldLen; i++) {
                evmTemp = 0;
                // count points at the next DC offset to skip. It only moves forward, which relies
                // on the ascending lists from GetDCArray.
                int count = 0;
                for (int j = 0; j < iqSize; j++) {
                    // Skip DC carriers
                    if (isDCCancel == true && (j - ((iqSize - 1) / 2) == dcArray[count])) {
                        // On a match the carrier is skipped. The index stops on the last offset
                        // once it gets there, so it never runs past the array.
                        if (count < dcArray.Length - 1)
                            count = count + 1;
                    }
                    else {
                        int iq = 2 * (i * iqSize + j);
                        float x = aseEVIq[iq];
                        float y = aseEVIq[iq + 1];
                        evmTemp = evmTemp + x * x + y * y;
                    }
                }

                // Only Num NO DC carriers
                if (evmTemp > 0 && iqSizeNoDC > 0) {
                    // Same RMS formula as the carrier vector, but averaged over the non-DC
                    // carriers of this symbol rather than over symbols.
                    evmCurrTemp = (float)System.Math.Sqrt((evmTemp * 10000) / (iqSizeNoDC));
                    evmCurrTemp = (float)(20.0f * System.Math.Log10(evmCurrTemp) - 40);
                    aseEVS[i] = evmCurrTemp;
                }
                else {
                    evmCurrTemp = INVALID_RESULT_FVALUE;
                    aseEVS[i] = evmCurrTemp;
                }
            }
        }

        /// <summary>
        /// Helper function to generate the total demod bits from three sets of bits
        /// 1. Preamble
        /// 2. Header
        /// 3. Data
        /// </summary>
        private void GenerateTotalDemodBits()
        {
            // Joins preamble, header and data bits end to end, and empties the total if any of the
            // three is null. Example: lengths 144, 48 and 800 give 992 bits, with the header
            // starting at 144 and the data at 192.
            if ((DsssPreambleDemodBitsV != null) && (DsssHeaderDemodBitsV != null) && (DsssDataUnitDemodBitsV != null)) {
                int preLen = DsssPreambleDemodBitsV.Length;
                int interLen = DsssHeaderDemodBitsV.Length;
                int dataLen = DsssDataUnitDemodBitsV.Length;
                int newLen = preLen + interLen + dataLen;

                // Resizes only when the length changes; the three copies below then overwrite
                // every element.
                if (m_dsssTotalDemodBitsVr.Length != newLen) {
                    m_dsssTotalDemodBitsVr.Resize(newLen);
                }
                for (int i = 0; i < preLen; i++) {
                    m_dsssTotalDemodBitsVr[i] = DsssPreambleDemodBitsV[i];
                }
                int index = preLen;
                for (int i = 0; i < interLen; i++) {
                    m_dsssTotalDemodBitsVr[index] = DsssHeaderDemodBitsV[i];
                    index++;
                }
                int dataIndex = preLen + interLen;
                for (int i = 0; i < dataLen; i++) {
                    m_dsssTotalDemodBitsVr[dataIndex] = DsssDataUnitDemodBitsV[i];
                    dataIndex++;
                }
            } else {
                m_dsssTotalDemodBitsVr.Resize(0);
            }
        }

        /// <summary>
        /// Puts the status table, in the MAC, into use
        /// N.B. - this table seems to inserted into the instrument as a result property which is then
        /// returned from the MAC
        /// </summary>
        protected void CopyStatusTable(Hashtable sourceTable, Hashtable destTable)
        {
            // Each key is cast to StatusBit, so a key of another type throws InvalidCastException.
            // Hashtable.Add throws ArgumentException if destTable already holds the key, so the
            // destination has to be empty or share no keys with the source.
            foreach (StatusBit key in sourceTable.Keys) {
                destTable.Add(key, sourceTable[key]);
            }
        }

        /// <summary>
        /// Prepare all measurement resources.
        /// This includes allocating new resource from the memory manager or resizing existing resoutce
        /// </summary>
        public override void PrepareResources()
        {
            // Pins the raw I/Q array so it stays at a fixed address. The handle is kept in _gch
            // and freed by ReleaseResources, so the two calls have to be used in pairs.
            _gch = GCHandle.Alloc(m_iqRawDataVr.StdArray, GCHandleType.Pinned);

            // Prepare input vectors
            if (m_iqRawDataVr != null) {
                // Each vector that exists is emptied here, so no result from an earlier run
                // carries over. The generators above size them again from the new data.
                m_iqRawDataVr.Resize(0);
            }
            if (m_iqRawDataSeg2Vr != null) {
                m_iqRawDataSeg2Vr.Resize(0);
            }
            if (m_evmIqV != null) {
                m_evmIqV.Resize(0);
            }

            // Prepare output vector
            if (m_evmVsCarrierDataVr != null) {
                m_evmVsCarrierDataVr.Resize(0);
            }
            if (m_Ofdm11axSubcarTypeVr != null) {
                m_Ofdm11axSubcarTypeVr.Resize(0);
            }
            if (m_evmVsSymbolDataVr != null) {
                m_evmVsSymbolDataVr.Resize(0);
            }
            if (m_dsssTotalDemodBitsVr != null) {
                m_dsssTotalDemodBitsVr.Resize(0);
            }

            // Prepare output vectors like EVM vs carrier and symbol
            // scaler list and also whatever that is linked to theses things
            PrepareVectors();
        }

        /// <summary>
        /// Release all the measurement resources.
        /// This includes releasing the resources ack to the memory manager or resizing the resource to zero.
        /// </summary>
        public override void ReleaseResources()
        {
            // Frees the pin taken in PrepareResources. The IsAllocated check skips the free when
            // no handle is held.
            if (_gch.IsAllocated) {
                _gch.Free();
            }
            // Release input vectors
            if (m_iqRawDataVr != null) {
                m_iqRawDataVr.Resize(0);
            }
            if (m_iqRawDataSeg2Vr != null) {
                m_iqRawDataSeg2Vr.Resize(0);
            }
            if (m_evmIqV != null) {
                m_evmIqV.Resize(0);
            }
            if (m_evmVsCarrierDataVr != null) {
                m_evmVsCarrierDataVr.Resize(0);
            }
            if (m_Ofdm11axSubcarTypeVr != null) {
                m_Ofdm11axSubcarTypeVr.Resize(0);
            }
            if (m_evmVsSymbolDataVr != null) {
                m_evmVsSymbolDataVr.Resize(0);
            }
            if (m_dsssTotalDemodBitsVr != null) {
                m_dsssTotalDemodBitsVr.Resize(0);
            }
            
            // Reset the trace and scalar results
            ResetTracesAndScalarResults();

            // With the table dropped, GetRadioInfo and GetDCArray must not take their 11n paths
            // until PrepareResources runs again.
            ModScalerReslutsTable = null;
        }

        /// <summary>
        /// Prepares the various arrays such as EVM vs Symbol & EVM vs Subcarrier and the scaler arrays
        /// </summary>
        protected void PrepareVectors()
        {

            // Both scalar tables are allocated fresh with SCALER_RESULTS_TALBE_LEN zero-filled
            // entries, indexed by PropertyPosition values.
            ModScalerReslutsTable = new double[(int)PropertyPosition.SCALER_RESULTS_TALBE_LEN];
            // Don't removed -- Evm Vs symbol/carrier is still passed as two segmenyts or not
            // The member data it goes into is dependent on which segment
            // We only ever prepare to step 1 and throw away for step 2
            ModScalerReslutsTableSegm2 = new double[(int)PropertyPosition.SCALER_RESULTS_TALBE_LEN];
        }

        /// <summary>
        /// Only clears the CaptureSuccess variable, marking the capture as unsuccessful; no trace
        /// or scalar data is touched here.
        /// </summary>
        protected void ResetTracesAndScalarResults()
        {
            m_Variables["CaptureSuccess"].Value = false;
        }

        #endregion Moved from WlanEvmMeas
    }
}
