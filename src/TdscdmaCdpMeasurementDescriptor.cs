/*
 * Turns a TD-SCDMA code domain run from its measurement engine into four 16-element result arrays:
 * unnormalized and normalized CDE and CDP. SetupMeasEngine copies stored variables into the engine
 * and works out how many 5 ms subframes fit in the analysis interval. CollectResultsFromMeasEngine
 * copies the engine arrays only when integrity is clean, and CalculateAverages folds several
 * descriptors together element by element. The arrays are reachable only through
 * GetMeasurementResultArray; the scalar getter returns NaN and the formatted getter returns
 * "(Remote only)". Clearing fills every element with NaN, which the averaging skips.
 */
using System;
using System.Collections.Generic;
using Rev = Agilent.SA.MAC.Sequencer.MeasurementEngines.TdscdmaCdpMeasEngine;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Dsp;
using Agilent.TMFrameworkInternal;
using Agilent.SA.Types;
using System.Globalization;
using Agilent.SA.Physics.Tdscdma;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Accepts both radio device kinds, and its SetupMeasEngine returns true on every path.
    /// </summary>
    public class TdscdmaCdpMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Length of one subframe, used as the divisor when counting how many fit in the analysis
        /// interval.
        /// </summary>
        private const double TDSCDMA_CDP_SUBFRAME_LENGTH_INSECOND = 5.0 * 1.0e-3;             // 5ms
        /// <summary>
        /// Subtracted from the analysis interval before counting, so holding n subframes takes an
        /// interval of at least 5.55 ms plus n times 5 ms.
        /// </summary>
        private const double TDSCDMA_CDP_ACQUISITION_MARGIN = 5.550 * 1.0e-3;                 // 5.55ms
        /// <summary>
        /// Length of every result array. Engine arrays copied in CollectResultsFromMeasEngine must
        /// not be longer, or the copy throws IndexOutOfRangeException.
        /// </summary>
        private const int NUM_OF_TDSCDMA_CDP_RESULTS = 16;

        /// <summary>
        /// Allocated once in the constructor and overwritten in place afterwards, so a reference
        /// handed out by GetMeasurementResultArray sees later changes.
        /// </summary>
        private float[] CalculatedUnnormalizeCDE;
        private float[] CalculatedUnnormalizeCDP;
        private float[] CalculatedNormalizeCDE;
        private float[] CalculatedNormalizeCDP;

        /// <summary>
        /// The four arrays are allocated before clearing because DoClearMeasurementResults loops
        /// over their lengths.
        /// </summary>
        public TdscdmaCdpMeasurementDescriptor(IAnalysisStepCompletion analysisStep,
            IVariables macVariables,
            double frequency)
            : base(ListSequencerMeasurements.TdscdmaCdp,
            analysisStep,
            macVariables,
            MeasRadioDeviceSupported.BOTH)
        {
            this.CalculatedUnnormalizeCDE = new float[TdscdmaCdpMeasurementDescriptor.NUM_OF_TDSCDMA_CDP_RESULTS];
            this.CalculatedUnnormalizeCDP = new float[TdscdmaCdpMeasurementDescriptor.NUM_OF_TDSCDMA_CDP_RESULTS];
            this.CalculatedNormalizeCDE = new float[TdscdmaCdpMeasurementDescriptor.NUM_OF_TDSCDMA_CDP_RESULTS];
            this.CalculatedNormalizeCDP = new float[TdscdmaCdpMeasurementDescriptor.NUM_OF_TDSCDMA_CDP_RESULTS];

            this.mMeasEngine = Sequencer.MeasurementEngines.TdscdmaCdpMeasEngine.CreateInstance(this.mMeasurementName);
            this.DoClearMeasurementResults();
        }

        /// <summary>
        /// Returns fixed acquisition needs only; no variables are read and radioStandard is
        /// ignored.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard,
            out double minRequiredSampleInterval,
            out double minRequiredIFBW,
            out double maxRequiredIFBWNoise)
        {
            // This method should correctly handle at least two independent random call sequences: 
            // Prepare-GetHints-CollectAcquiredData-Calculate,
            // Prepare-GetHints-CollectAcquiredData-Calculate-GetResults
 
            minRequiredSampleInterval = 5.333333333333333E-7;
            minRequiredIFBW = 15e5;                                 // Hz
            // The noise bandwidth limit is the same 1.5 MHz as the required IF bandwidth.
            maxRequiredIFBWNoise = minRequiredIFBW;
  
        }

        /// <summary>
        /// NaN marks a slot with no result: CalculateAverages skips NaN source elements, and the
        /// arrays are handed out unchanged.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            for (int i = 0; i < this.CalculatedUnnormalizeCDE.Length; ++i)
            {
                this.CalculatedUnnormalizeCDE[i] = Single.NaN;
            }

            for (int i = 0; i < this.CalculatedUnnormalizeCDP.Length; ++i)
            {
                this.CalculatedUnnormalizeCDP[i] = Single.NaN;
            }

            for (int i = 0; i < this.CalculatedNormalizeCDE.Length; ++i)
            {
                this.CalculatedNormalizeCDE[i] = Single.NaN;
            }

            for (int i = 0; i < this.CalculatedNormalizeCDP.Length; ++i)
            {
                this.CalculatedNormalizeCDP[i] = Single.NaN;
            }
        }

        /// <summary>
        /// Integrity is ORed in first, then the combined flags must equal INTEGRITY_OK exactly. Any
        /// earlier flag, including one set before this call, leaves the previous arrays untouched.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            Sequencer.MeasurementEngines.TdscdmaCdpMeasEngine measurementEngine = (Sequencer.MeasurementEngines.TdscdmaCdpMeasEngine)this.mMeasEngine;

            this.mMeasurementIntegrity |= measurementEngine.Integrity;

            if (this.mMeasurementIntegrity == IntegrityResult.INTEGRITY_OK)
            {
                // Each loop runs over the engine array's length, narrowing each element to float.
                // A shorter engine array leaves the remaining slots with their old values; a
                // longer one throws IndexOutOfRangeException.
                for (int i = 0; i < measurementEngine.CalculatedUnnormalizeCDE.Length; ++i)
                {
                    this.CalculatedUnnormalizeCDE[i] = (Single)measurementEngine.CalculatedUnnormalizeCDE[i];
                }

                for (int i = 0; i < measurementEngine.CalculatedUnnormalizeCDP.Length; ++i)
                {
                    this.CalculatedUnnormalizeCDP[i] = (Single)measurementEngine.CalculatedUnnormalizeCDP[i];
                }

                for (int i = 0; i < measurementEngine.CalculatedNormalizeCDE.Length; ++i)
                {
                    this.CalculatedNormalizeCDE[i] = (Single)measurementEngine.CalculatedNormalizeCDE[i];
                }

                for (int i = 0; i < measurementEngine.CalculatedNormalizeCDP.Length; ++i)
                {
                    this.CalculatedNormalizeCDP[i] = (Single)measurementEngine.CalculatedNormalizeCDP[i];
                }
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
        /// Every result here is an array, so the text is always "(Remote only)"; a resultNumber
        /// outside the four throws ApplicationException.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedString = null;
            IFormatProvider formatter = EngineeringFormatter.Default;

            ListSequencerTdscdmaCdpResults result = (ListSequencerTdscdmaCdpResults)resultNumber;
            switch (result)
            {
                case ListSequencerTdscdmaCdpResults.Unnormalized_CDE:
                case ListSequencerTdscdmaCdpResults.Unnormalized_CDP:
                case ListSequencerTdscdmaCdpResults.Normalized_CDE:
                case ListSequencerTdscdmaCdpResults.Normalized_CDP:
                    {
                        formattedString = "(Remote only)";
                        break;
                    }
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                        "Unexpected BasicPowerResultSelection value {0}", resultNumber));
            }

            return (formattedString);
        }

        /// <summary>
        /// These results have no single scalar value, so the four known results return NaN and
        /// anything else throws.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double retValue;

            ListSequencerTdscdmaCdpResults result = (ListSequencerTdscdmaCdpResults)resultNumber;
            switch (result)
            {
                case ListSequencerTdscdmaCdpResults.Unnormalized_CDE:
                case ListSequencerTdscdmaCdpResults.Unnormalized_CDP:
                case ListSequencerTdscdmaCdpResults.Normalized_CDE:
                case ListSequencerTdscdmaCdpResults.Normalized_CDP:
                    {
                        retValue = Double.NaN;
                        break;
                    }
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                        "Unexpected TdscdmaCdpResultSelection value {0}", resultNumber));
            }

            return (retValue);
        }

        /// <summary>
        /// Returns the descriptor's own array, not a copy, so the caller sees later clears,
        /// collects and averages. An unknown resultNumber yields null instead of throwing.
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] retValue;

            ListSequencerTdscdmaCdpResults result = (ListSequencerTdscdmaCdpResults)resultNumber;
            switch (result)
            {
                case ListSequencerTdscdmaCdpResults.Unnormalized_CDE:
                    retValue = this.CalculatedUnnormalizeCDE;
                    break;
                case ListSequencerTdscdmaCdpResults.Unnormalized_CDP:
                    retValue = this.CalculatedUnnormalizeCDP;
                    break;
                case ListSequencerTdscdmaCdpResults.Normalized_CDE:
                    retValue = this.CalculatedNormalizeCDE;
                    break;
                case ListSequencerTdscdmaCdpResults.Normalized_CDP:
                    retValue = this.CalculatedNormalizeCDP;
                    break;
                default:
                    retValue = null;
                    break;
            }

            return (retValue);
        }

        /// <summary>
        /// Leaves all four arrays unchanged.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {

        }


        /// <summary>
        /// Folds each descriptor's arrays into this one with AveragingRemove.DoAverage in
        /// logarithmic mode, passing the running count agedCount: 1 for the first list element, 2
        /// for the second, and so on. The arrays are not reset first, so the fold starts from
        /// whatever this descriptor already holds. NaN source elements are skipped and leave the
        /// accumulated value as it was. Each element is cast to this type, so a list of other
        /// descriptors throws InvalidCastException.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int agedCount = 0;
            foreach (TdscdmaCdpMeasurementDescriptor mDesc in measurements)
            {
                ++agedCount;
                // Calculate for UnnormalizeCDE
                for (int i = 0; i < this.CalculatedUnnormalizeCDE.Length; ++i)
                {
                    // The float element is widened to double for the check, and NaN stays NaN.
                    if (!Double.IsNaN(mDesc.CalculatedUnnormalizeCDE[i]))
                    {
                        this.CalculatedUnnormalizeCDE[i] = (float)AveragingRemove.DoAverage(mDesc.CalculatedUnnormalizeCDE[i],
                            this.CalculatedUnnormalizeCDE[i],
                            agedCount,
                            AveragingMethod.Logarithmic);
                    }
                }

                // Calculate for UnnormalizeCDP
                for (int i = 0; i < this.CalculatedUnnormalizeCDP.Length; ++i)
                {
                    if (!Double.IsNaN(mDesc.CalculatedUnnormalizeCDP[i]))
                    {
                        this.CalculatedUnnormalizeCDP[i] = (float)AveragingRemove.DoAverage(mDesc.CalculatedUnnormalizeCDP[i],
                            this.CalculatedUnnormalizeCDP[i],
                            agedCount,
                            AveragingMethod.Logarithmic);
                    }
                }

                // Calculate for NormalizeCDE
                for (int i = 0; i < this.CalculatedNormalizeCDE.Length; ++i)
                {
                    if (!Double.IsNaN(mDesc.CalculatedNormalizeCDE[i]))
                    {
                        this.CalculatedNormalizeCDE[i] = (float)AveragingRemove.DoAverage(mDesc.CalculatedNormalizeCDE[i],
                            this.CalculatedNormalizeCDE[i],
                            agedCount,
                            AveragingMethod.Logarithmic);
                    }
                }


                // Calculate for NormalizeCDP
                for (int i = 0; i < this.CalculatedNormalizeCDP.Length; ++i)
                {
                    if (!Double.IsNaN(mDesc.CalculatedNormalizeCDP[i]))
                    {
                        this.CalculatedNormalizeCDP[i] = (float)AveragingRemove.DoAverage(mDesc.CalculatedNormalizeCDP[i],
                            this.CalculatedNormalizeCDP[i],
                            agedCount,
                            AveragingMethod.Logarithmic);
                    }
                }
            }
        }


        /// <summary>
        /// Copies stored variables into the engine on every device, then chooses between the fast
        /// path and a path that counts subframes. Returns true on every path.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            Boolean retVar = true;

            RadioDevice radioDevice = this.RadioDevice;

            // The cast uses as, so a different engine type gives null and the first assignment
            // throws NullReferenceException.
            Sequencer.MeasurementEngines.TdscdmaCdpMeasEngine meas = this.mMeasEngine as Sequencer.MeasurementEngines.TdscdmaCdpMeasEngine;

            meas.DisableFilterDelayTruncation = (bool)this.m_Variables["DisableFilterDelayTruncation"].Value;
            meas.Alpha = (float)this.m_Variables["Alpha"].Value;
            meas.SignalChipRate = (float)this.m_Variables["SignalChipRate"].Value;
            meas.SpectralInversion = (bool)this.m_Variables["SpectralInversion"].Value;
            meas.Enable8PSKFeatures = (bool)this.m_Variables["Enable8PSKFeatures"].Value;
            meas.EnableHSDPAFeatures = (bool)this.m_Variables["EnableHSDPAFeatures"].Value;
            meas.ModFormatIDMode = (int)this.m_Variables["ModFormatIDMode"].Value;
            meas.ModFormatUserEntryV = (int[])this.m_Variables["ModFormatUserEntryV"].Value;
            meas.TdscdmaMaxUserNum = (int)this.m_Variables["TdscdmaMaxUserNum"].Value;
            meas.ActiveIDThresholdSettingMode = (int)this.m_Variables["ActiveIDThresholdSettingMode"].Value;
            meas.ActiveIDPowerThreshold = (float)this.m_Variables["ActiveIDPowerThreshold"].Value;
            meas.TdscdmaScrambleCodeID = (int)this.m_Variables["TdscdmaScrambleCodeID"].Value;
            meas.TdscdmaBaseMidAmbleID = (int)this.m_Variables["TdscdmaBaseMidAmbleID"].Value;
            meas.PhaseRotateEstimateFlag = (bool)this.m_Variables["phaseRotateEstimateFlag"].Value;
            meas.FrequencyReference = (int)this.m_Variables["FrequencyReference"].Value;
            meas.UpDnSwitchPoint = (int)this.m_Variables["UpDnSwitchPoint"].Value;
            meas.TdscdmaDLPilotID = (int)this.m_Variables["TdscdmaDLPilotID"].Value;
            meas.EvmIncludingIQOffset = (bool)this.m_Variables["EvmIncludingIQOffset"].Value;
            meas.UseMultiChannelEstimator = (bool)this.m_Variables["UseMultiChannelEstimator"].Value;
            meas.ActiveIDMode = (int)this.m_Variables["ActiveIDMode"].Value;
            meas.ActiveStatusV = (int[])this.m_Variables["ActiveStatusV"].Value;
            meas.MidambleShiftPowerMode = (int)this.m_Variables["MidambleShiftPowerMode"].Value;
            meas.MidambleShiftsCodeChannelEntryV = (int[])this.m_Variables["MidambleShiftsCodeChannelEntryV"].Value;
            meas.PhaseRotateCodeChannelEntryV = (float[])this.m_Variables["PhaseRotateCodeChannelEntryV"].Value;
            meas.TdscdmaMidAmbleDerivationDirection = (bool)this.m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
            meas.TdscdmaSubFrameBoundaryStart = (int)this.m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
            meas.TdscdmaSubFrameOffset = (int)this.m_Variables["TdscdmaSubFrameOffset"].Value;
            meas.TdscdmaSOADLPilotID = (int)this.m_Variables["TdscdmaSOADLPilotID"].Value;
            meas.TdscdmaULPilotID = (int)this.m_Variables["TdscdmaULPilotID"].Value;
            meas.TdscdmaRelativeTimingReference = (int)this.m_Variables["TdscdmaRelativeTimingReference"].Value;
            meas.TdscdmaMaxUserNum0 = (int)this.m_Variables["TdscdmaMaxUserNum0"].Value;
            meas.TdscdmaMaxUserNum1 = (int)this.m_Variables["TdscdmaMaxUserNum1"].Value;
            meas.TdscdmaMaxUserNum2 = (int)this.m_Variables["TdscdmaMaxUserNum2"].Value;
            meas.TdscdmaMaxUserNum3 = (int)this.m_Variables["TdscdmaMaxUserNum3"].Value;
            meas.TdscdmaMaxUserNum4 = (int)this.m_Variables["TdscdmaMaxUserNum4"].Value;
            meas.TdscdmaMaxUserNum5 = (int)this.m_Variables["TdscdmaMaxUserNum5"].Value;
            meas.TdscdmaMaxUserNum6 = (int)this.m_Variables["TdscdmaMaxUserNum6"].Value;
            meas.ActiveSlotThresholdIndB = (float)this.m_Variables["ActiveSlotThresholdIndB"].Value;
            meas.TDSCDMAMultiCarrierFilterOn = (bool)this.m_Variables["TdscdmaMultiCarrierFilterOn"].Value;
            meas.MidambleShiftMode = (int)this.m_Variables["MidambleShiftMode"].Value;
            meas.MidambleShiftsUserEntryV = (int[])this.m_Variables["MidambleShiftsUserEntryV"].Value;
            meas.CarrierFreqShiftFlag = (bool)this.m_Variables["CarrierFreqShiftFlag"].Value;
            meas.CarrierFreqOffset = (float)this.m_Variables["CarrierFreqOffset"].Value;
            meas.AnalysisSubFrame = (int)this.m_Variables["AnalysisSubFrame"].Value;
            meas.TdTimeSlot = (int)this.m_Variables["TdTimeSlot"].Value;
            meas.Normalize = (bool)this.m_Variables["Normalize"].Value;
            meas.SpreadCodeLen = (int)this.m_Variables["SpreadCodeLen"].Value;
            meas.CodeChannel = (int)this.m_Variables["CodeChannel"].Value;
            meas.DemodAnalysisCodeIndex = (int)this.m_Variables["DemodAnalysisCodeIndex"].Value;
            meas.DemodAnalysisCodeLevel = (int)this.m_Variables["DemodAnalysisCodeLevel"].Value;

            // The fast algorithm flag is honoured only on BBIQ; any other device forces it off.
            if (radioDevice == RadioDevice.BBIQ)
            {
                meas.MBDFlag = (Boolean)this.m_Variables["Advanced Tdscdma Cdp Fast Algorithm"].Value;
            }
            else
            {
                meas.MBDFlag = false;
            }

            // Read on every device, whatever the fast algorithm flag is.
            meas.PreFrequencyFlag = (bool)this.m_Variables["Advanced Tdscdma Cdp PreFrequency Estimation Flag"].Value;

            // The fast path analyses a single fixed subframe 0 in slot TS1, with no pilot and no
            // frame trigger. It ignores the matching stored variables and the analysis interval.
            if (meas.MBDFlag)
            {
                meas.TdscdmaSubFrameNumberUnderTest = 1;
                meas.TdscdmaSubFrameUnderTest = 0;
                meas.TdscdmaSlotUnderTest = "TS1";
                meas.NoPilot = true;
                meas.FrameTriggerOn = false;
                meas.FrameTriggerDelayInSeconds = 0;
            }
            else
            {

                // Example: a 20 ms analysis interval gives floor((20 - 5.55) / 5) = floor(2.89) =
                // 2 subframes; 10 ms gives floor(0.89) = 0.
                int currsfNum =
                (int)Math.Floor((this.AnalysisInterval - TDSCDMA_CDP_ACQUISITION_MARGIN) / TDSCDMA_CDP_SUBFRAME_LENGTH_INSECOND);

                // Counts of zero or below, which come from any interval under 10.55 ms including
                // one shorter than the 5.55 ms margin, are raised to 1 so at least one subframe is
                // analysed.
                if (currsfNum < 1)
                {
                    meas.TdscdmaSubFrameNumberUnderTest = 1;
                }
                else
                {
                    meas.TdscdmaSubFrameNumberUnderTest = currsfNum;
                }



                // Only on this path do the subframe, slot, pilot and trigger settings come from
                // stored variables.
                meas.TdscdmaSubFrameUnderTest = (int)this.m_Variables["TdscdmaSubFrameUnderTest"].Value;
                meas.TdscdmaSlotUnderTest = (string)this.m_Variables["TdscdmaSlotUnderTest"].Value;
                meas.NoPilot = (bool)this.m_Variables["NoPilot"].Value;
                meas.FrameTriggerOn = (bool)this.m_Variables["FrameTriggerOn"].Value;
                meas.FrameTriggerDelayInSeconds = (float)this.m_Variables["FrameTriggerDelayInSeconds"].Value;

            }
            retVar = true;

            return retVar;
        }


        /// <summary>
        /// Sets pass/fail to -1 and returns false on every call.
        /// </summary>
        public override Boolean CalculatePassFailTestResults()
        {
            // No such test for TD-SCDMA CDP measurement
            mMeasOverallPassFail = -1;
            return false;
        }
    }
}
