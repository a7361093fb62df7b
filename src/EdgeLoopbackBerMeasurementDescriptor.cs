/*
 * Turns an EDGE loopback bit error rate run from its measurement engine into list sequencer
 * results: bit error rate in percent, total bits, failed bits, and either the matched pattern ID
 * or a discarded bit count. The constructor creates the engine and clears the results.
 * SetupMeasEngine copies stored variables into the engine's BebopHandler before a run, and Prepare
 * caches the display and discard settings. CollectResultsFromMeasEngine then pulls the engine's
 * numbers through a discard test. CalculateAverages pools several descriptors of this type by
 * summing their bit counts. The two getters only read the cached fields, so they report whatever
 * the last collect, average or clear left behind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Rev = Agilent.SA.MAC.Sequencer.MeasurementEngines.EdgeLoopbackBerMeasEngine;
using Agilent.SA.MAC.Sequencer;
using Agilent.TMFrameworkInternal;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Passes the MS_ONLY device set to the base, and SetupMeasEngine then configures only the BBIQ
    /// device, flagging every other device as a measurement error.
    /// </summary>
    public class EdgeLoopbackBerMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Read in Prepare; when false, GetMeasurementResult reports the matched pattern slot as
        /// NaN, while the formatted result does not consult it.
        /// </summary>
        private Boolean mShowMatchedPatternID;
        /// <summary>
        /// When true, the matched pattern slot reports mDiscardedBits instead of mMatchedPatternID,
        /// in both the numeric and the formatted result.
        /// </summary>
        private Boolean mShowDiscard;
        /// <summary>
        /// A fraction rather than a percent: it is multiplied by 100 before being compared with the
        /// engine BER, so 0.05 discards runs whose BER exceeds 5%.
        /// </summary>
        private double mDiscardThreshold;
        /// <summary>
        /// Bit count of the last run that was discarded; zero when the last run was kept or after
        /// clearing.
        /// </summary>
        private Int32 mDiscardedBits;

        /// <summary>
        /// NaN after clearing, which the formatted result shows as "--- %".
        /// </summary>
        private float mBER; //%
        private int mTotalBits;
        private int mFailedBits;
        /// <summary>
        /// -1 means no single pattern; both clearing and CalculateAverages set it.
        /// </summary>
        private int mMatchedPatternID;

        /// <summary>
        /// Creates the engine under this measurement's name, then clears all results so every
        /// getter has a defined value before the first run.
        /// </summary>
        public EdgeLoopbackBerMeasurementDescriptor(IAnalysisStepCompletion analysisStep,
            IVariables macVariables)
            : base(ListSequencerMeasurements.LoopbackBer,
            analysisStep,
            macVariables,
            MeasRadioDeviceSupported.MS_ONLY)
        {
            this.mMeasEngine = Sequencer.MeasurementEngines.EdgeLoopbackBerMeasEngine.CreateInstance(this.mMeasurementName);

            this.DoClearMeasurementResults();
        }

        /// <summary>
        /// Caches three settings and returns fixed acquisition needs; radioStandard is not read.
        /// Each variable must exist and hold a boxed value of exactly the cast type, otherwise
        /// unboxing throws InvalidCastException.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard,
            out double minRequiredSampleInterval,
            out double minRequiredIFBW,
            out double maxRequiredIFBWNoise)
        {
            // This method should correctly handle at least two independent random call sequences: 
            // Prepare-GetHints-CollectAcquiredData-Calculate,
            // Prepare-GetHints-CollectAcquiredData-Calculate-GetResults

            this.mShowMatchedPatternID = (Boolean)this.m_Variables["Advanced GSM or EDGE LBER Show Matched Pattern ID"].Value;
            this.mShowDiscard = (Boolean)this.m_Variables["Advanced Edge LBER Show Discard bits"].Value;
            this.mDiscardThreshold = (double)this.m_Variables["Advanced Edge LBER Threashold"].Value;


            minRequiredSampleInterval = 1.568627450980392E-6;       // 1.6 us (1000/637.5 us)
            minRequiredIFBW = 510e3;                                // Hz
            // The noise bandwidth limit is the same 510 kHz as the required IF bandwidth.
            maxRequiredIFBWNoise = minRequiredIFBW;

        }

        /// <summary>
        /// Runs after each engine run. Integrity flags are ORed in, so a problem flagged during
        /// setup or an earlier step stays flagged.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            Rev measurementEngine = (Rev)this.mMeasEngine;

            this.mMeasurementIntegrity |= measurementEngine.Integrity;

            // Example: with a threshold of 0.1 and an engine BER of 12, 12 > 10, so the run is
            // discarded. Every result field becomes zero and the run's whole bit count is kept as
            // discarded bits. A BER of exactly 10 is kept.
            if (measurementEngine.BER > this.mDiscardThreshold * 100)
            {
                this.mBER = 0;
                this.mTotalBits = 0;
                this.mFailedBits = 0;
                this.mMatchedPatternID = 0;
                this.mDiscardedBits = measurementEngine.TotalBits;
            }
            else
            {
                // A kept run copies the engine's values and resets the discarded count, so an
                // earlier discard is not reported again.
                this.mBER = measurementEngine.BER;
                this.mTotalBits = measurementEngine.TotalBits;
                this.mFailedBits = measurementEngine.FailedBits;
                this.mMatchedPatternID = measurementEngine.MatchedPatternID;
                this.mDiscardedBits = 0;
            }

        }

        /// <summary>
        /// Base-class hook; uses the same reset as the constructor.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            this.DoClearMeasurementResults();
        }

        /// <summary>
        /// Casts resultNumber to ListSequencerLoopbackBerResults and formats that one field with
        /// EngineeringFormatter and its "A4" format; any other value throws ApplicationException.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedString = null;
            IFormatProvider formatter = EngineeringFormatter.Default;

            ListSequencerLoopbackBerResults result = (ListSequencerLoopbackBerResults)resultNumber;
            switch (result)
            {
                case ListSequencerLoopbackBerResults.BER:
                    {
                        // NaN is checked first, so a cleared BER shows dashes instead of a
                        // formatted NaN.
                        formattedString = float.IsNaN(this.mBER) ? "--- %" : String.Format(formatter, "{0:A4}%", this.mBER);
                        break;
                    }
                case ListSequencerLoopbackBerResults.Total_Bits:
                    {
                        formattedString = String.Format(formatter, "{0:A4}", this.mTotalBits);
                        break;
                    }
                case ListSequencerLoopbackBerResults.Failed_Bits:
                    {
                        formattedString = String.Format(formatter, "{0:A4}", this.mFailedBits);
                        break;
                    }
                case ListSequencerLoopbackBerResults.Matched_PatternID:
                    {
                        // Only mShowDiscard decides here, whereas GetMeasurementResult also checks
                        // mShowMatchedPatternID. The trailing asterisk marks the value as a
                        // discarded count rather than a pattern ID.
                        if (mShowDiscard)
                        {
                            formattedString = String.Format(formatter, "{0:A4}*", this.mDiscardedBits);
                        }
                        else
                        {
                            formattedString = String.Format(formatter, "{0:A4}", this.mMatchedPatternID);
                        }
                        break;
                    }
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                        "Unexpected EdgeLoopbackBer value {0}", resultNumber));
            }

            return (formattedString);
        }

        /// <summary>
        /// Numeric counterpart of the formatted getter; it starts from NaN, and an unknown
        /// resultNumber throws ApplicationException.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double retValue = Double.NaN;

            ListSequencerLoopbackBerResults result = (ListSequencerLoopbackBerResults)resultNumber;
            switch (result)
            {
                case ListSequencerLoopbackBerResults.BER:
                    {
                        retValue = this.mBER;
                        break;
                    }
                case ListSequencerLoopbackBerResults.Total_Bits:
                    {
                        retValue = this.mTotalBits;
                        break;
                    }
                case ListSequencerLoopbackBerResults.Failed_Bits:
                    {
                        retValue = this.mFailedBits;
                        break;
                    }
                case ListSequencerLoopbackBerResults.Matched_PatternID:
                    {
                        // Three outcomes: NaN when pattern display is off, the discarded count
                        // when discard display is on, and otherwise the matched pattern ID, which
                        // can be -1 after clearing or averaging.
                        if (this.mShowMatchedPatternID)
                        {
                            if (mShowDiscard)
                            {
                                retValue = this.mDiscardedBits;
                            }
                            else
                            {
                                retValue = this.mMatchedPatternID;
                            }
                        }
                        else
                        {
                            retValue = Double.NaN;
                        }
                        break;
                    }
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                        "Unexpected EdgeLoopbackBerResultSelection value {0}", resultNumber));
            }

            return (retValue);
        }


        /// <summary>
        /// Pools bit counts across the list instead of averaging per-run BER values, so longer runs
        /// weigh more. Every element is cast to this type, so a list holding another descriptor
        /// type throws InvalidCastException. This descriptor's own counts are zeroed first and only
        /// contribute if it is itself in the list.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            this.mTotalBits = 0;
            this.mFailedBits = 0;
            // A pooled result has no single matched pattern.
            this.mMatchedPatternID = -1;

            foreach (EdgeLoopbackBerMeasurementDescriptor mDesc in measurements)
            {
                // Example: 1000 bits with 5 failed plus 3000 bits with 15 failed gives 4000 and
                // 20, so BER = 100*20/4000 = 0.5%. With no bits at all, the float division is 0/0
                // and BER becomes NaN. mDiscardedBits is left as it was.
                this.mTotalBits += mDesc.mTotalBits;
                this.mFailedBits += mDesc.mFailedBits;
            }

            // Calculate average for BER 
            this.mBER = ((float)100 * mFailedBits) / mTotalBits;

        }


        /// <summary>
        /// Copies stored variables one by one into the engine's BebopHandler, but only for the BBIQ
        /// device. Any other device ORs MEAS_MEASUREMENT_ERROR into the integrity, configures
        /// nothing and returns false. As in Prepare, each variable must hold exactly the cast type
        /// or unboxing throws.
        /// </summary>
        protected override Boolean SetupMeasEngine()
        {
            Boolean retVar = true;

            Sequencer.MeasurementEngines.EdgeLoopbackBerMeasEngine meas = (Sequencer.MeasurementEngines.EdgeLoopbackBerMeasEngine)this.mMeasEngine;
            RadioDevice radioDevice = this.RadioDevice;

            if (radioDevice == RadioDevice.BBIQ)
            {
                meas.BebopHandler.SymbolRate = (double)this.m_Variables["symbolRate"].Value;
                meas.BebopHandler.SamplesPerSymbol = (int)this.m_Variables["samplesPerSymbol"].Value;
                meas.BebopHandler.MultiCarrierTolerantFilterOnFlag = (bool)this.m_Variables["multiCarrierTolerantFilterOnFlag"].Value;
                meas.BebopHandler.UseDefaultGrayCodeWords = (bool)this.m_Variables["useDefaultGrayCodeWords"].Value;
                meas.BebopHandler.SamplingFrequency = (double)this.m_Variables["samplingFrequency"].Value;
                meas.BebopHandler.AmpmCurveFitOrder = (int)this.m_Variables["ampmCurveFitOrder"].Value;
                meas.BebopHandler.GatedAnalysisFlag = (bool)this.m_Variables["gatedAnalysisFlag"].Value;
                meas.BebopHandler.CodeWordLength = (int)this.m_Variables["codeWordLength"].Value;
                meas.BebopHandler.SlotSyncMode = (int)this.m_Variables["slotSyncMode"].Value;
                meas.BebopHandler.SpectralInversionFlag = (bool)this.m_Variables["spectralInversionFlag"].Value;
                meas.BebopHandler.ManualTscIndex = (int)this.m_Variables["manualTscIndex"].Value;
                meas.BebopHandler.UseClientCodeWords = (bool)this.m_Variables["useClientCodeWords"].Value;
                meas.BebopHandler.DerivedSpecFlag = (bool)this.m_Variables["derivedSpecFlag"].Value;
                meas.BebopHandler.SyncMode = (int)this.m_Variables["syncMode"].Value;
                meas.BebopHandler.CompensatePolarTimeSkew = (bool)this.m_Variables["compensatePolarTimeSkew"].Value;
                meas.BebopHandler.ManualSlotIndex = (int)this.m_Variables["manualSlotIndex"].Value;
                meas.BebopHandler.ManualSymbolDelay = (int)this.m_Variables["manualSymbolDelay"].Value;
                meas.BebopHandler.OnePortNAMode = (int)this.m_Variables["onePortNAMode"].Value;
                meas.BebopHandler.TscSyncMode = (int)this.m_Variables["tscSyncMode"].Value;
                meas.BebopHandler.MAryModemPhaseOffset = (double)this.m_Variables["mAryModemPhaseOffset"].Value;
                meas.BebopHandler.AmamCurveFitOrder = (int)this.m_Variables["amamCurveFitOrder"].Value;
                meas.BebopHandler.BurstThresholdInDB = (double)this.m_Variables["burstThresholdInDB"].Value;
                meas.BebopHandler.LeastSignificantBitFirst = (bool)this.m_Variables["leastSignificantBitFirst"].Value;
                meas.BebopHandler.IqVectorRatio = (float)this.m_Variables["iqVectorRatio"].Value;
                meas.BebopHandler.CompensateDroop = (bool)this.m_Variables["compensateDroop"].Value;
                // Fixed here rather than read from a variable, like the later CalculateAll and
                // FlexibleInputLength flags and PhaseErrCalcMode.
                meas.BebopHandler.FastT0ModeFlag = false;
                meas.BebopHandler.DemodEdgeSlotFlag = (bool)this.m_Variables["demodEdgeSlotFlag"].Value;
                meas.BebopHandler.DemodGsmNormalSlotFlag = (bool)this.m_Variables["demodGsmNormalSlotFlag"].Value;
                meas.BebopHandler.DemodGsmAccessSlotFlag = (bool)this.m_Variables["demodGsmAccessSlotFlag"].Value;
                meas.BebopHandler.DemodGsmSyncSlotFlag = (bool)this.m_Variables["demodGsmSyncSlotFlag"].Value;
                meas.BebopHandler.DemodEdgeNb16QamSlotFlag = (bool)this.m_Variables["demodEdgeNb16QamSlotFlag"].Value;
                meas.BebopHandler.DemodEdgeNb32QamSlotFlag = (bool)this.m_Variables["demodEdgeNb32QamSlotFlag"].Value;
                meas.BebopHandler.DemodEdgeHbQpskSlotFlag = (bool)this.m_Variables["demodEdgeHbQpskSlotFlag"].Value;
                meas.BebopHandler.DemodEdgeHb16QamSlotFlag = (bool)this.m_Variables["demodEdgeHb16QamSlotFlag"].Value;
                meas.BebopHandler.DemodEdgeHb32QamSlotFlag = (bool)this.m_Variables["demodEdgeHb32QamSlotFlag"].Value;
                meas.BebopHandler.DemodOscDLSlotFlag = (bool)this.m_Variables["demodOscDLSlotFlag"].Value;
                meas.BebopHandler.HighSymbolRateModeFlag = (bool)this.m_Variables["highSymbolRateModeFlag"].Value;
                meas.BebopHandler.EnableEvoFeatures = (bool)this.m_Variables["enableEvoFeatures"].Value;
                meas.BebopHandler.CalculateAllGsmT0Flag = false;
                meas.BebopHandler.CalculateAllEcpFlag = false;
                meas.BebopHandler.FlexibleInputLengthFlag = false;
                float[] tempV = new float[1]; // Bebop.NET donesn't check Array Lenght for Bebop, buffer<float>
                meas.BebopHandler.TailSymbolV = tempV;
                // The variable name differs from the property it feeds: highSymbolRateFilterType
                // sets HsrPulseShapeFilter.
                meas.BebopHandler.HsrPulseShapeFilter = (int)this.m_Variables["highSymbolRateFilterType"].Value;
                meas.BebopHandler.AutoModFmt_NonTscSync = (bool)this.m_Variables["autoModFmt_NonTscSync"].Value;
                meas.BebopHandler.BurstFormatForNonTsc = (int)this.m_Variables["burstFormatForNonTsc"].Value;
                meas.BebopHandler.SelectiveSyncForTscSyncFlag = (bool)this.m_Variables["SelectiveSyncForTscSyncFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectNb8PskSlotFlag = (bool)this.m_Variables["SSyncTsc_selectNb8PskSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectNb16QamSlotFlag = (bool)this.m_Variables["SSyncTsc_selectNb16QamSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectNb32QamSlotFlag = (bool)this.m_Variables["SSyncTsc_selectNb32QamSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectHbQpskSlotFlag = (bool)this.m_Variables["SSyncTsc_selectHbQpskSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectHb16QamSlotFlag = (bool)this.m_Variables["SSyncTsc_selectHb16QamSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectHb32QamSlotFlag = (bool)this.m_Variables["SSyncTsc_selectHb32QamSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectNbGmskSlotFlag = (bool)this.m_Variables["SSyncTsc_selectNbGmskSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectAccessGmskSlotFlag = (bool)this.m_Variables["SSyncTsc_selectAccessGmskSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectSyncGmskSlotFlag = (bool)this.m_Variables["SSyncTsc_selectSyncGmskSlotFlag"].Value;
                meas.BebopHandler.SSyncTsc_selectNbOscDLSlotFlag = (bool)this.m_Variables["SSyncTsc_selectNbOscDLSlotFlag"].Value;
                meas.BebopHandler.SelectiveSyncForNonTscSyncFlag = (bool)this.m_Variables["SelectiveSyncForNonTscSyncFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectNsrGmskFlag = (bool)this.m_Variables["SSyncNonTsc_selectNsrGmskFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectNsr8PskFlag = (bool)this.m_Variables["SSyncNonTsc_selectNsr8PskFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectNsr16QamFlag = (bool)this.m_Variables["SSyncNonTsc_selectNsr16QamFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectNsr32QamFlag = (bool)this.m_Variables["SSyncNonTsc_selectNsr32QamFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectNsrOscDlFlag = (bool)this.m_Variables["SSyncNonTsc_selectNsrOscDlFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectHsrQpskFlag = (bool)this.m_Variables["SSyncNonTsc_selectHsrQpskFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectHsr16QamFlag = (bool)this.m_Variables["SSyncNonTsc_selectHsr16QamFlag"].Value;
                meas.BebopHandler.SSyncNonTsc_selectHsr32QamFlag = (bool)this.m_Variables["SSyncNonTsc_selectHsr32QamFlag"].Value;
                meas.BebopHandler.FreqEstMethodInTscSyncBlock = (int)this.m_Variables["freqEstMethodInTscSyncBlock"].Value;
                meas.BebopHandler.PhaseErrCalcMode = 1;
                meas.BebopHandler.LoopbackMode = (int)this.m_Variables["loopbackMode"].Value;
                // Each of the four pattern variables must hold a bool array, or the cast throws.
                meas.BebopHandler.BitPatternID1 = (bool[])this.m_Variables["bitPatternID1"].Value;
                meas.BebopHandler.BitPatternID2 = (bool[])this.m_Variables["bitPatternID2"].Value;
                meas.BebopHandler.BitPatternID3 = (bool[])this.m_Variables["bitPatternID3"].Value;
                meas.BebopHandler.BitPatternID4 = (bool[])this.m_Variables["bitPatternID4"].Value;
                meas.BebopHandler.MCSNumber = (int)this.m_Variables["MCSNumber"].Value;
                retVar = true;

            }
            else
            {
                // The compound OR keeps any flags already set, and CollectResultsFromMeasEngine
                // later ORs the engine's own integrity on top.
                mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;

                retVar = false;
            }


            return retVar;
        }



        /// <summary>
        /// Resets pass/fail to -1, BER to NaN, the counts to zero and the pattern ID to -1. Called
        /// from the constructor and ClearMeasurementResults; the settings cached by Prepare are
        /// left untouched.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            this.mMeasOverallPassFail = -1;
            this.mBER = Single.NaN;
            this.mTotalBits = 0;
            this.mFailedBits = 0;
            this.mMatchedPatternID = -1;
            this.mDiscardedBits = 0;
        }

    }
}
