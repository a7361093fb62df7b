/*
 * Runs the demodulation engine held in m_bebop and copies its outputs into this measurement's
 * variables, result tables and vectors. ExecuteDemodMeasurement pushes parameters and runs a full
 * demodulation. It then either transfers results or resets every header state, format value and
 * result vector to an invalid or null value. ExecuteDemodScalerOnly runs the engine in scalar-only
 * mode and fills ModScalerReslutsTableSegm2 through TransferScalerBebopResults, while
 * TransferFofdmCommonResluts fills ModScalerReslutsTable and the EVM and per-subcarrier vectors,
 * converting linear values to dB. The burst counters set by GetMultiBurstNumber and cleared by
 * ClearMultiBurstNumber are shared by both paths, and most entry points return at once when
 * m_Aborted is set.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument;
using Agilent.SA.Types;
using Agilent.SAPhysics.Interfaces.Algorithms;
using System;

namespace Agilent.SA.MAC
{
    public partial class WlanEvmMac : MacIQMeasBase
    {
        #region INtegrateMAC

        #region Private  Function

        /// <summary>
        /// Runs the engine with ScalerReslutsOnly set and sends its values to the second-segment
        /// table. Success here depends only on BebopErrorID: zero, a negative ID or exactly 3100
        /// counts as success, and any other positive ID takes the reset branch.
        /// </summary>
        private  void ExecuteDemodScalerOnly()
        {
            if (m_Aborted) return;

            m_bebop.Variables["ScalerReslutsOnly"].Value = true;
            // When OFDM11acTwo80AvoidImage is on, the engine's sample frequency is taken from this
            // measurement's SampleRate variable and applied before Execute, so the run uses that
            // rate.
            if(OFDM11acTwo80AvoidImage)
            {
                m_bebop.Variables["fofdmSmpFreq"].Value = m_Variables["SampleRate"].Value;
                m_bebop.Apply11nAcSmpFreq(); 
            }
            m_bebop.Execute();
            m_ScalerBebopSuccess = true;
            if (m_bebop.BebopErrorID > 0 && m_bebop.BebopErrorID != 3100)
                m_ScalerBebopSuccess = false;
            // On success the burst count is read before the scalar values are copied; on failure
            // the counter for the active segment is zeroed instead.
            if (m_ScalerBebopSuccess)
            {
                GetMultiBurstNumber();
                TransferScalerBebopResults();
            }
            else
            {
                // Every scalar status, standard, stream and format variable is set to its none,
                // unknown or invalid value, so nothing from an earlier run is left showing.
                ClearMultiBurstNumber();
                m_Variables["ScalerOfdm11nLSigStat"].Value = WlanModAccuracyBebopHandler.HdrState11n.HdrStatNone;
                m_Variables["ScalerOfdm11acStd"].Value = WlanModAccuracyBebopHandler.Ofdm11nStd.Unknown;
                    
                m_Variables["ScalerOfdm11nStreamsOut"].Value = INVALID_RESULT_INTVALUE;

                m_Variables["ScalerActuralOfdmModeFormat"].Value = (int)WlanModAccuracyBebopHandler.DataModFmt.Unknown;
                m_Variables["ScalerActutalGuardInt"].Value = INVALID_RESULT_VALUE;
            }
        }
        /// <summary>
        /// Full demodulation path: parameters are pushed to the engine first, then the scalar-only
        /// flag is cleared and the standard mode is reset to unknown before Execute.
        /// </summary>
        protected virtual void ExecuteDemodMeasurement()
        {
            if (m_Aborted) return;

            TransferParameterVariablesToBebop();
            m_bebop.Variables["ScalerReslutsOnly"].Value = false;
            m_Variables["ofdm11acStdMode"].Value = WlanModAccuracyBebopHandler.StdModeEnum.StdModeUnknown;
            m_bebop.Execute();
            // CheckError and checkInvalidBurst run before m_bebopSuccess and m_isBurstInvalid are
            // read below, so they must stay between Execute and that test.
            CheckError();

            checkInvalidBurst();
            // An engine burst length below -998 is treated as no result; otherwise the length is
            // divided by m_sampleRate, e.g. 2000 with a rate of 20e6 gives 1e-4.
            if (m_bebop.BurstLength < -998)
                m_BurstLength = INVALID_RESULT_VALUE;
            else
                m_BurstLength = m_bebop.BurstLength / m_sampleRate;

            // Results are transferred only when the run succeeded and the burst is not an invalid
            // one that IgnoreInvalidBurst asks to skip; a valid burst with IgnoreInvalidBurst set
            // is still transferred.
            if (m_bebopSuccess && !(IgnoreInvalidBurst && m_isBurstInvalid))
            {
                GetMultiBurstNumber();
                TransferBebopResults();
            }
            else
            {
                // With IgnoreInvalidBurst set the burst count is still recorded even though no
                // results are transferred; otherwise the counter for the active segment is zeroed.
                if (IgnoreInvalidBurst)
                    GetMultiBurstNumber();
                else
                    ClearMultiBurstNumber();

                // Each header status, the standard, stream count, format and guard interval result
                // are set to their none, unknown or invalid values.
                m_Variables["OFDM11nHTSIGStat"].Value = WlanModAccuracyBebopHandler.HdrState11n.HdrStatNone;
                m_Variables["Ofdm11acVhtSigAStat"].Value = WlanModAccuracyBebopHandler.HdrState11n.HdrStatNone;
                m_Variables["Ofdm11axHESigAStat"].Value = WlanModAccuracyBebopHandler.HdrState11n.HdrStatNone;
                m_Variables["Ofdm11axHESigBStat"].Value = WlanModAccuracyBebopHandler.HdrState11n.HdrStatNone;
                m_Variables["Ofdm11acVhtSigBStat"].Value = WlanModAccuracyBebopHandler.HdrState11n.HdrStatNone;
                m_Variables["OFDM11nLSIGStat"].Value = WlanModAccuracyBebopHandler.HdrState11n.HdrStatNone;
                m_Variables["OFDM11nStd"].Value = WlanModAccuracyBebopHandler.Ofdm11nStd.Unknown;   
                    
                m_Variables["OFDM11nStreamsOut"].Value = INVALID_RESULT_INTVALUE;

                m_Variables["ActuralOFDMModeFormat"].Value = (int)WlanModAccuracyBebopHandler.DataModFmt.Unknown;
                m_Variables["ActuralDSSSModeFormat"].Value = (int)WlanModAccuracyBebopHandler.DataModFmt.Unknown;
                m_Variables["ActutalGuardInt"].Value = INVALID_RESULT_VALUE;
                
                Ofdm11acTXBFGain = INVALID_RESULT_VALUE;

                // Result vectors are dropped or resized to empty rather than left holding the
                // previous burst's data, and ClearVectors is called last.
                OfdmEvmMeasuredDataV = null;
                m_evmVsSymbolDataVr.Resize(0);
                m_evmVsCarrierDataVr.Resize(0);
                m_Ofdm11axSubcarTypeVr.Resize(0);

                OfdmDemodBitsV = null;
                Ofdm11nHtSigBitV = null;
                Ofdm11acVhtSigABitV = null;
                Ofdm11axHESigABitV = null;
                Ofdm11axHESigBBitV1 = null;
                Ofdm11axHESigBBitV2 = null;
                Ofdm11acVhtSigBBitV = null;
                Ofdm11nLSigBitV = null;
                Ofdm11NBurstInfoV = null;
                Ofdm11acUserInfoV = null;

                OfdmPreFreqErrV = null;
                OfdmIqGainImbV = null;
                OfdmIqQuarErrorV = null;
                OfdmIqTimeSkewV = null;
                Ofdm11axInbandEmissionV = null;
                Ofdm11axUnusedToneErrorV = null;
                
                SIGBitsVector = null;
                MACHEADERVector = null;

                // DSSS     
                DsssEvmMeasuredDataV = null;
                DsssMagErrV = null;
                DsssPhaseErrV = null;
                DsssEvmV = null;
                DsssTotalDemodBitsV = null;
                DsssDataUnitDemodBitsV = null;
                DsssHeaderDemodBitsV = null;
                DsssPreambleDemodBitsV = null;

                ClearVectors();
            }
        }

        /// <summary>
        /// Sets every slot of both result tables to INVALID_RESULT_VALUE; any slot a later transfer
        /// does not write keeps this value.
        /// </summary>
        protected void InitBebopResults()
        {
            for (int i = 0; i < ModScalerReslutsTable.Length; i++)
                ModScalerReslutsTable[i] = INVALID_RESULT_VALUE;

            for (int i = 0; i < ModScalerReslutsTableSegm2.Length; i++)
                ModScalerReslutsTableSegm2[i] = INVALID_RESULT_VALUE;
        }

        /// <summary>
        /// The engine's InputDataSegm2 flag picks the counter to zero: the second-segment one when
        /// true, the first-segment one otherwise; the other counter is left as it was.
        /// </summary>
        protected virtual void ClearMultiBurstNumber()
        {
            if ((bool)m_bebop.Variables["InputDataSegm2"].Value)
                m_burstNumberInOnAcqSegm2 = 0;
            else
                m_burstNumberInOneAcq = 0;
        }

        /// <summary>
        /// Reads the engine's burst count only when m_newAcq is set, so calls for further bursts of
        /// the same acquisition leave the counter unchanged. The same InputDataSegm2 flag chooses
        /// both the engine variable read and the counter written.
        /// </summary>
        protected void GetMultiBurstNumber()
        {
            if (m_Aborted) return;

            if (m_newAcq)
            {
                if ((bool)m_bebop.Variables["InputDataSegm2"].Value)
                    m_burstNumberInOnAcqSegm2 = (int)m_bebop.Variables["BurstNumberSegm2"].Value;
                else
                    m_burstNumberInOneAcq = (int)m_bebop.Variables["BurstNumber"].Value;
            }
        }

        /// <summary>
        /// Copies scalar-only engine outputs into ModScalerReslutsTableSegm2 with the same slot
        /// layout and conversions as TransferFofdmCommonResluts, except that slots 31, 36 and 37
        /// are not written and slot 19 takes the MCS index.
        /// </summary>
        private void TransferScalerBebopResults()
        {
            if (m_Aborted) return;

            // Format, guard interval, L-SIG status, standard and stream count go to the
            // Scaler-prefixed variables, kept apart from those set by the full demodulation path.
            m_Variables["ScalerActuralOfdmModeFormat"].Value = (int)m_bebop.Variables["ScalerAcActuralModeFormat"].Value;
            m_Variables["ScalerActutalGuardInt"].Value = (double)m_bebop.Variables["ScalerAcOfdmGuardIntOut"].Value;
            
            m_Variables["ScalerOfdm11nLSigStat"].Value = (WlanModAccuracyBebopHandler.HdrState11n)m_bebop.Variables["ScalerOfdm11acLSigStat"].Value;
            m_Variables["ScalerOfdm11acStd"].Value = (WlanModAccuracyBebopHandler.Ofdm11nStd)m_bebop.Variables["ScalerOfdm11acStd"].Value;
            m_Variables["ScalerOfdm11nStreamsOut"].Value = (int)m_bebop.Variables["ScalerOfdm11acStreamsOut"].Value;
            
            double tmpres;
            float fValue;

            tmpres = (double)m_bebop.Variables["ScalerAcRmsFreqErrInHz"].Value;
            ModScalerReslutsTableSegm2[0] = (tmpres);

            tmpres = (double)m_bebop.Variables["ScalerAcSymbolClockError"].Value;
            // The clock error is scaled by one million, e.g. 2.5e-6 becomes 2.5.
            ModScalerReslutsTableSegm2[1] = (tmpres * 1E+6);

            // IQ offset is converted with 10·log10 as a power ratio, e.g. 0.001 gives -30; zero or
            // negative values cannot be logged and become invalid.
            fValue = (float)m_bebop.Variables["ScalerAcIqOffset"].Value;
            if (fValue > 0.0)
                ModScalerReslutsTableSegm2[2] = (10.0 * Math.Log10(fValue));
            else
                ModScalerReslutsTableSegm2[2] = INVALID_RESULT_VALUE;

            // Slot 3 is always set invalid on this path.
            ModScalerReslutsTableSegm2[3] = INVALID_RESULT_VALUE;

            // RMS EVM: the linear value goes to slot 25 and 20·log10(x) - 40, the same as
            // 20·log10(x/100), goes to slot 4, e.g. 5 gives about -26.02. When OFDMSubcarrierSel
            // is 1 and m_errorId is 3100 both slots are forced invalid.
            fValue = (float)m_bebop.Variables["ScalerAcRmsEvm"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTableSegm2[25] = fValue;
                ModScalerReslutsTableSegm2[4] = (20.0 * Math.Log10(fValue) - 40.0);
                if (OFDMSubcarrierSel == 1)
                    if (m_errorId == 3100)
                    {
                        ModScalerReslutsTableSegm2[4] = INVALID_RESULT_VALUE;
                        ModScalerReslutsTableSegm2[25] = INVALID_RESULT_VALUE;
                    }
            }
            else
            {
                ModScalerReslutsTableSegm2[4] = INVALID_RESULT_VALUE;
                ModScalerReslutsTableSegm2[25] = INVALID_RESULT_VALUE;
            }

            // Peak EVM follows the same rule into slots 26 and 5, including the override for
            // subcarrier selection 1 with error 3100.
            fValue = (float)m_bebop.Variables["ScalerAcPeakEvm"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTableSegm2[26] = fValue;
                ModScalerReslutsTableSegm2[5] = (20.0 * Math.Log10(fValue) - 40.0);
                if (OFDMSubcarrierSel == 1)
                    if (m_errorId == 3100)
                    {
                        ModScalerReslutsTableSegm2[5] = INVALID_RESULT_VALUE;
                        ModScalerReslutsTableSegm2[26] = INVALID_RESULT_VALUE;
                    }
            }
            else
            {
                 ModScalerReslutsTableSegm2[5] = INVALID_RESULT_VALUE;
                ModScalerReslutsTableSegm2[26] = INVALID_RESULT_VALUE;
            }

            // Slot 6 keeps the peak EVM index as a plain number with no validity check.
            int iValue = (int)m_bebop.Variables["ScalerAcPeakEvmIndex"].Value;
            double val = iValue;
            ModScalerReslutsTableSegm2[6] = (val);

            // Gain imbalance is converted with 20·log10 as an amplitude ratio, e.g. 1.01 gives
            // about 0.086; non-positive values become invalid.
            fValue = (float)m_bebop.Variables["ScalerAcIqGainImb"].Value;
            if (fValue > 0.0)
                ModScalerReslutsTableSegm2[7] = (20.0 * Math.Log10(fValue));
            else
                ModScalerReslutsTableSegm2[7] = INVALID_RESULT_VALUE;

            fValue = (float)m_bebop.Variables["ScalerAcIqQuadErr"].Value;
            val = fValue;
            ModScalerReslutsTableSegm2[8] = (val);

            // Powers are converted with 10·log10(p) + 10, e.g. 0.1 gives 0. A non-positive value
            // becomes INVALID_RESULT_FVALUE, which stays in fValue so the difference below can
            // test it.
            fValue = (float)m_bebop.Variables["ScalerNAveragedBurstPower"].Value;
            if (fValue > 0.0)
            {
                fValue = (float)(10.0 * Math.Log10(fValue) + 10);      
            }
            else
                fValue = INVALID_RESULT_FVALUE;
            ModScalerReslutsTableSegm2[9] = (fValue);

            float tempvalue;
            tempvalue = (float)m_bebop.Variables["ScalerNPeakBurstPower"].Value;
            if (tempvalue > 0.0)
            {
                tempvalue= (float)(10.0 * Math.Log10(tempvalue) + 10);
                ModScalerReslutsTableSegm2[10] = (tempvalue);
            }
            else
                tempvalue =  INVALID_RESULT_FVALUE;

            // Slot 11 is peak minus average in dB, e.g. raw peak 3.0 and average 1.0 give 14.77 -
            // 10 = 4.77; if either side holds the float sentinel the slot is marked invalid
            // instead of subtracting it.
            if (tempvalue != INVALID_RESULT_FVALUE && fValue != INVALID_RESULT_FVALUE)
                ModScalerReslutsTableSegm2[11] = (tempvalue - fValue);
            else
                ModScalerReslutsTableSegm2[11] = INVALID_RESULT_VALUE;           

            iValue = (int)m_bebop.Variables["ScalerMcsIndex"].Value;
            double tmpval = iValue;
            ModScalerReslutsTableSegm2[19] = tmpval;

            // The result length is kept in m_acturalResultLen as well as in table slot
            // USERINFO_ELEMENT_COUNT.
            m_acturalResultLen = (int)m_bebop.Variables["ScalerAcActutalResultLen"].Value;
            ModScalerReslutsTableSegm2[USERINFO_ELEMENT_COUNT] = m_acturalResultLen;     

            // Pilot and data RMS EVM use the same percent-to-dB rule into slots 27/22 and 28/23,
            // but without the subcarrier-selection override.
            fValue = (float)m_bebop.Variables["ScalerAcPilotRmsEvm"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTableSegm2[27] = fValue;
                ModScalerReslutsTableSegm2[22] = (20.0 * Math.Log10(fValue) - 40.0);
            }
            else
            {
                ModScalerReslutsTableSegm2[22] = INVALID_RESULT_VALUE;
                ModScalerReslutsTableSegm2[27] = INVALID_RESULT_VALUE;
            }

            fValue = (float)m_bebop.Variables["ScalerAcDataRmsEvm"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTableSegm2[28] = fValue;
                ModScalerReslutsTableSegm2[23] = (20.0 * Math.Log10(fValue) - 40.0); 
            }
            else
            {
                ModScalerReslutsTableSegm2[23] = INVALID_RESULT_VALUE;
                ModScalerReslutsTableSegm2[28] = INVALID_RESULT_VALUE;
            }

            // Timing skew is stored as read, with no dB or unit conversion.
            fValue = (float)m_bebop.Variables["ScalerAcIqTimingSkew"].Value;
            ModScalerReslutsTableSegm2[24] = fValue;
            m_Variables["ScalerOfdm11nSubcarStdSig"].Value = (WlanModAccuracyBebopHandler.SubCarStd11n)m_bebop.Variables["ScalerAcSubCarStdData"].Value;
        }

        /// <summary>
        /// Fills ModScalerReslutsTable and the per-subcarrier and EVM vectors from the
        /// full-demodulation outputs, and sets the actual OFDM format and guard interval variables.
        /// </summary>
        private void TransferFofdmCommonResluts()
        {
            m_Variables["ActuralOFDMModeFormat"].Value = (int)m_bebop.Variables["fofdmDataModFmtOut"].Value;
            m_Variables["ActutalGuardInt"].Value = (double)m_bebop.Variables["fofdmGuardIntOut"].Value;

            // Some engine outputs arrive boxed as either float or double. Unboxing must name the
            // exact type or it throws, so the type is tested first and the value then widened to
            // double.
            object objPhaseNoise = m_bebop.Variables["ofdmRMSFrequencyErrorInHz"].Value;
            double tmpres;
            if (objPhaseNoise is float)
                tmpres = (float)objPhaseNoise;
            else
                tmpres = (double)objPhaseNoise;
            ModScalerReslutsTable[0] = tmpres;

            objPhaseNoise = m_bebop.Variables["ofdmSymbolClockError"].Value;
            double tmpres2;
            if (objPhaseNoise is float)
                tmpres2 = (float)objPhaseNoise;
            else
                tmpres2 = (double)objPhaseNoise;
            // The clock error is scaled by one million, as on the scalar path.
            ModScalerReslutsTable[1] = tmpres2 * 1E+6;

            float fValue = (float)m_bebop.Variables["ofdmIQOffset"].Value;
            if (fValue > 0.0)
                ModScalerReslutsTable[2] = (10.0 * Math.Log10(fValue));
            else
                ModScalerReslutsTable[2] = INVALID_RESULT_VALUE;

            ModScalerReslutsTable[3] = INVALID_RESULT_VALUE;

            // The time offset plus _specialDelay is captured only for burst 0; later bursts reuse
            // that stored value in slot 31.
            if (BurstIndex == 0)
            {
                _bebopTimeOffset = (double)m_bebop.Variables["fofdmTimeOffset"].Value;
                _bebopTimeOffset += _specialDelay;
            }
            ModScalerReslutsTable[31] = _bebopTimeOffset;

            // Slots 36 and 37 take the two CPE outputs, read with the same float-or-double
            // unboxing.
            objPhaseNoise = m_bebop.Variables["fofdmCPE"].Value;
            double tmpres1;
            if (objPhaseNoise is float)
                tmpres1 = (float)objPhaseNoise;
            else
                tmpres1 = (double)objPhaseNoise;
            ModScalerReslutsTable[36] = tmpres1;

            objPhaseNoise = m_bebop.Variables["fofdmCPEDegree"].Value;
            double tmpres3;
            if (objPhaseNoise is float)
                tmpres3 = (float)objPhaseNoise;
            else
                tmpres3 = (double)objPhaseNoise;
            ModScalerReslutsTable[37] = tmpres3;

            // RMS and peak EVM fill slots 25/4 and 26/5 with the percent-to-dB rule and the
            // override for subcarrier selection 1 with error 3100, as on the scalar path.
            fValue = (float)m_bebop.Variables["ofdmRMSEVM"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTable[25] = fValue;
                ModScalerReslutsTable[4] = (20.0 * Math.Log10(fValue) - 40.0);
                if (OFDMSubcarrierSel == 1)
                    if (m_errorId == 3100)
                    {
                        ModScalerReslutsTable[4] = INVALID_RESULT_VALUE;
                        ModScalerReslutsTable[25] = INVALID_RESULT_VALUE;
                    }
            }
            else
            {
                ModScalerReslutsTable[4] = INVALID_RESULT_VALUE;
                ModScalerReslutsTable[25] = INVALID_RESULT_VALUE;
            }

            fValue = (float)m_bebop.Variables["ofdmPeakEVM"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTable[26] = fValue;
                ModScalerReslutsTable[5] = (20.0 * Math.Log10(fValue) - 40.0);
                if (OFDMSubcarrierSel == 1)
                    if (m_errorId == 3100)
                    {
                        ModScalerReslutsTable[5] = INVALID_RESULT_VALUE;
                        ModScalerReslutsTable[26] = INVALID_RESULT_VALUE;
                    }
            }
            else
            {
                ModScalerReslutsTable[5] = INVALID_RESULT_VALUE;
                ModScalerReslutsTable[26] = INVALID_RESULT_VALUE;
            }

            int iValue = (int)m_bebop.Variables["ofdmPeakEVMIndex"].Value;
            double val = iValue;
            ModScalerReslutsTable[6] = (val);

            fValue = (float)m_bebop.Variables["ofdmIQGainImb"].Value;
            if (fValue > 0.0)
                ModScalerReslutsTable[7] = (20.0 * Math.Log10(fValue));
            else
                ModScalerReslutsTable[7] = INVALID_RESULT_VALUE;

            fValue = (float)m_bebop.Variables["ofdmIQQuadErr"].Value;
            val = fValue;
            ModScalerReslutsTable[8] = (val);

            // Average and peak power use the same 10·log10(p) + 10 conversion and sentinel test
            // that feed slot 11.
            fValue = (float)m_bebop.Variables["ofdmAveragePower"].Value;
            if (fValue > 0.0)
            {
                fValue =  (float)(10.0 * Math.Log10(fValue) + 10);      
            }
            else
                fValue = INVALID_RESULT_FVALUE;
            ModScalerReslutsTable[9] = fValue;

            float tempvalue;
            tempvalue = (float)m_bebop.Variables["ofdmPeakPower"].Value;
            if (tempvalue > 0.0)
            {
                tempvalue= (float)(10.0 * Math.Log10(tempvalue) + 10);
                ModScalerReslutsTable[10] = tempvalue;
            }
            else
                tempvalue =  INVALID_RESULT_FVALUE;

            if (tempvalue != INVALID_RESULT_FVALUE && fValue != INVALID_RESULT_FVALUE)
                ModScalerReslutsTable[11] = (tempvalue - fValue);
            else
                ModScalerReslutsTable[11] = INVALID_RESULT_VALUE;           

            // The result length here comes from fofdmMeasIntOut and is stored both in
            // m_acturalResultLen and in slot USERINFO_ELEMENT_COUNT.
            m_acturalResultLen = (int)m_bebop.Variables["fofdmMeasIntOut"].Value;
            ModScalerReslutsTable[USERINFO_ELEMENT_COUNT] = m_acturalResultLen;     

            fValue = (float)m_bebop.Variables["ofdmPilotRMSEvm"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTable[27] = fValue;
                ModScalerReslutsTable[22] = (20.0 * Math.Log10(fValue) - 40.0);
            }
            else
            {
                ModScalerReslutsTable[22] = INVALID_RESULT_VALUE;
                ModScalerReslutsTable[27] = INVALID_RESULT_VALUE;
            }

            fValue = (float)m_bebop.Variables["ofdmDataRMSEvm"].Value;
            if (fValue > 0.0f)
            {
                ModScalerReslutsTable[28] = fValue;
                ModScalerReslutsTable[23] = (20.0 * Math.Log10(fValue) - 40.0); 
            }
            else
            {
                ModScalerReslutsTable[23] = INVALID_RESULT_VALUE;
                ModScalerReslutsTable[28] = INVALID_RESULT_VALUE;
            }

            fValue = (float)m_bebop.Variables["fofdmIQTimingSkew"].Value;
            ModScalerReslutsTable[24] = fValue;

            // The per-subcarrier vectors are taken as the engine returns them and then passed to
            // ConverToDB and ConverToPSecond; their results are not assigned, so any conversion
            // acts on these segments themselves.
            OfdmPreFreqErrV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmPreFreqErrV"].Value;
            OfdmIqGainImbV = (ArraySegmentEx<float>)m_bebop.Variables["fofdmIQGainImbSc"].Value;
            OfdmIqTimeSkewV = (ArraySegmentEx<float>)m_bebop.Variables["fofdmIQTimingSkewSc"].Value;
            OfdmIqQuarErrorV = (ArraySegmentEx<float>)m_bebop.Variables["fofdmIQQuadErrSc"].Value;
            this.ConverToDB(OfdmIqGainImbV);
            this.ConverToPSecond(OfdmIqTimeSkewV);

            // When OFDMSubcarrierSel is 1 and m_errorId is 3100, the EVM, demod-bit and
            // state-position outputs are cleared and the method returns. Only the scalar and
            // IQ-impairment results above are kept.
            if (OFDMSubcarrierSel == 1)
            {
                if (m_errorId == 3100)
                {
                    OfdmEvmMeasuredDataV = null;
                    m_evmVsSymbolDataVr.Resize(0);
                    m_evmVsCarrierDataVr.Resize(0);
                    m_Ofdm11axSubcarTypeVr.Resize(0);
                    OfdmDemodBitsV = null;

                    Ofdm11nStatePos = null;
                    return;
                }
            }

            // The EVM vectors are loaded before GenerateEvmCarrierVector and
            // GenerateEvmSymbolVector run.
            OfdmEvmMeasuredDataV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMMeasuredDataVector"].Value;
            m_evmIqV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMErrorVector"].Value;
            OfdmDemodBitsV = (ArraySegmentEx<float>)m_bebop.Variables["ofdmEVMReferenceDataBitVector"].Value;
            Ofdm11nStatePos = (ArraySegmentEx<float>)m_bebop.Variables["fofdmStatePosV"].Value;
            GenerateEvmCarrierVector();
            GenerateEvmSymbolVector();

            // With IQ normalization off, measured data points are multiplied by the engine's
            // fofdmNormFactor after both Generate calls, e.g. a point of 0.5 with factor 2.0
            // becomes 1.0; a null vector is skipped.
            if (!this.OFDMIQNormalize)
            {
                double fNormFactor = (double)m_bebop.Variables["fofdmNormFactor"].Value;
                if (OfdmEvmMeasuredDataV != null)
                {
                    for (int i = 0; i < OfdmEvmMeasuredDataV.Length; i++)
                        OfdmEvmMeasuredDataV[i] = (float)(OfdmEvmMeasuredDataV[i] * fNormFactor);
                }
            }
        }
        #endregion
        #endregion
    }
}
