/*
 * Averages WLAN modulation-accuracy results from a list of measurement instances into the instance
 * on which CalculateAverages is called, and hands the averaged arrays out by result number.
 * Prepare must run first: it reads the radio standard and limit settings from the shared variable
 * store and sets m_radioStd, which every later branch keys on. It also returns the sample interval
 * and IF bandwidth the chosen standard needs. CalculateAverages converts dB results to linear
 * units before averaging, holds traces and per-RU user-info blocks, then sets flatness and per-RU
 * EVM pass/fail values that GetMeasurementResultArray returns.
 */
using System;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using ArraySegmentFloatRef = Agilent.Common.MemoryManager.ArraySegmentEx<float>;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Extends the EVM descriptor with averaging across measurements: the instance doing the
    /// averaging keeps running linear-unit accumulators, while the results inherited from the base
    /// hold the dB values shown to callers.
    /// </summary>
    public class WlanModAccuracyMeasurementDescriptor : WlanEvmMeasurementDescriptor
    {
        /// <summary>
        /// Running linear-unit accumulators for DSSS results reported in dB. Each is averaged in
        /// linear form and converted back to dB into the matching result property after every
        /// measurement.
        /// </summary>
        double m_dsssGainImbResultAvg;
        double m_dsssAvgBurstPowerResultAvg;
        double m_dsssPeakBurstPowerResultAvg;
        double m_ofdmAvgBurstPowerResultAvg;
        double m_ofdmPeakBurstPowerResultAvg;

        /// <summary>
        /// Running linear-unit accumulators for the OFDM results reported in dB, used the same way
        /// as the DSSS ones above.
        /// </summary>
        double m_pilotEvmAvg;
        double m_dataEvmAvg;
        double m_iqOffsetAvg;
        double m_gainImbAvg;
        double m_rmsEvmAvg;
        double m_peakEvmAvg;

        /// <summary>
        /// Read in Prepare; GetMeasurementResultArray returns the UserInfo array only while this
        /// flag is true, and a single-NaN array otherwise.
        /// </summary>
        bool m_is11axMfpLicensed;

        /// <summary>
        /// Passes all arguments to the base EVM descriptor; no state of this class is set until
        /// Prepare runs.
        /// </summary>
        public WlanModAccuracyMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base(analysisStep, macVariables, frequency) { }

        /// <summary>
        /// Loads the radio standard and all limit values from the variable store, then picks the
        /// acquisition needs for the standard. In every branch maxRequiredIfbwNoise equals
        /// minRequiredIfbw.
        /// </summary>
        public override void Prepare(Agilent.SA.Types.ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIfbw, out double maxRequiredIfbwNoise)
        {
            IVariables macVars = m_Variables;
            // Both the sequencer standard and the mode name come from the same WlanRadioStandard
            // value, so they always describe the same standard. m_radioStd must be set before the
            // switch below and before CalculateAverages runs.
            m_radioStd = ConvertWlanRadioToListSequencerRadio((WLANRadioStandard)macVars["WlanRadioStandard"].Value);
            m_modeName = ConvertWlanRadioToModName((WLANRadioStandard)macVars["WlanRadioStandard"].Value);

            m_enableBebopMFG = (bool)macVars["Enable WLAN EVM Bebop MFG Mediator"].Value;

            m_wlanEvm_limitOn = (bool)macVars["WLAN EVM limit on"].Value;
            m_limit6MRmsEvm = (float)macVars["Limit6MRmsEvm"].Value;
            m_limit9MRmsEvm = (float)macVars["Limit9MRmsEvm"].Value;
            m_limit12MRmsEvm = (float)macVars["Limit12MRmsEvm"].Value;
            m_limit18MRmsEvm = (float)macVars["Limit18MRmsEvm"].Value;
            m_limit24MRmsEvm = (float)macVars["Limit24MRmsEvm"].Value;
            m_limit36MRmsEvm = (float)macVars["Limit36MRmsEvm"].Value;
            m_limit48MRmsEvm = (float)macVars["Limit48MRmsEvm"].Value;
            m_limit54MRmsEvm = (float)macVars["Limit54MRmsEvm"].Value;
            m_limitFreqError = (float)macVars["LimitFreqError"].Value;
            m_limitIQOffset = (float)macVars["LimitIQOffset"].Value;
            m_limitBpskR1B2RmsEvm = (float)macVars["LimitBpskR1B2RmsEvm"].Value;
            m_limitQpskR1B2RmsEvm = (float)macVars["LimitQpskR1B2RmsEvm"].Value;
            m_limitQpskR3B4RmsEvm = (float)macVars["LimitQpskR3B4RmsEvm"].Value;
            m_limit16QamR1B2RmsEvm = (float)macVars["Limit16QamR1B2RmsEvm"].Value;
            m_limit16QamR3B4RmsEvm = (float)macVars["Limit16QamR3B4RmsEvm"].Value;
            m_limit64QamR2B3RmsEvm = (float)macVars["Limit64QamR2B3RmsEvm"].Value;
            m_limit64QamR3B4RmsEvm = (float)macVars["Limit64QamR3B4RmsEvm"].Value;
            m_limit64QamR5B6RmsEvm = (float)macVars["Limit64QamR5B6RmsEvm"].Value;
            m_limit256QamR3B4RmsEvm = (float)macVars["Limit256QamR3B4RmsEvm"].Value;
            m_limit256QamR5B6RmsEvm = (float)macVars["Limit256QamR5B6RmsEvm"].Value;
            m_upperLimitA = (float)macVars["UpperLimitA"].Value;
            m_lowerLimitA = (float)macVars["LowerLimitA"].Value;
            m_upperLimitB = (float)macVars["UpperLimitB"].Value;
            m_lowerLimitB = (float)macVars["LowerLimitB"].Value;
            m_limitRmsEvm = (float)macVars["LimitRmsEvm"].Value;
            // DSSS
            m_limitChipsEvm = (float)macVars["Limit1000ChipsEvm"].Value;
            m_limitRfCarrSuppress = (float)macVars["LimitRfCarrSuppress"].Value;
            m_limitSymbolClockError = (float)macVars["LimitSymbolClockError"].Value;
            m_limitChipClockError = (float)macVars["LimitChipClockError"].Value;

            m_is11axMfpLicensed = (bool)macVars["Is11AxMFPLicensed"].Value;
            // Each standard gets a sample interval and IF bandwidth whose product is 0.8: 32 ns
            // with 25 MHz, 20 ns with 40 MHz, 10 ns with 80 MHz, 5 ns with 160 MHz. Standards not
            // listed here fall to the default, including OFDM11AX, OFDM11AX_MFP, ON_NEXT_AC_MFP
            // and Dynamic.
            switch (m_radioStd)
            {
                case ListSequencerRadioStandard.OFDM:
                case ListSequencerRadioStandard.OFDM11A:
                case ListSequencerRadioStandard.OFDM11AC:
                case ListSequencerRadioStandard.OFDM11P:
                case ListSequencerRadioStandard.ON_NEXT_AC:
                    minRequiredSampleInterval = 32.0 / 1e9;
                    minRequiredIfbw = 25.0e6;
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;
                case ListSequencerRadioStandard.OFDM11AY:
                case ListSequencerRadioStandard.OFDM11AD:
                case ListSequencerRadioStandard.ON_NEXT_AC_160:
                    minRequiredSampleInterval = 20.0 / 1e9;
                    minRequiredIfbw = 40.0e6;
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;
                case ListSequencerRadioStandard.OFDM11N:
                case ListSequencerRadioStandard.OFDM11AX_160:
                    minRequiredSampleInterval = 10.0 / 1e9;
                    minRequiredIfbw = 80.0e6;
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;
                case ListSequencerRadioStandard.OFDM11J:
                case ListSequencerRadioStandard.OFDM11AX_MFP_160:
                    minRequiredSampleInterval = 5.0 / 1e9;
                    minRequiredIfbw = 160.0e6;
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;
                case ListSequencerRadioStandard.DSSS:
                    // DSSS uses a sample interval of about 36.4 ns with a 22 MHz IF bandwidth.
                    minRequiredSampleInterval = 3.636363636363636e-8;
                    minRequiredIfbw = 22.0e6;
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;
                // Gives the same 32 ns and 25 MHz values as the first group, so an unlisted
                // standard is still acquired with the narrowest settings.
                default:
                    minRequiredSampleInterval = 32.0 / 1e9;
                    minRequiredIfbw = 25.0e6;
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;

            }
        }

        /// <summary>
        /// Walks every measurement, including this instance if it is in the list, and folds each
        /// one into this instance's results. pointsAveraged is counted before use, so the first
        /// measurement is passed as point 1. DSSS and OFDM fill separate result sets; after the
        /// loop, the flatness pass/fail and the per-RU EVM flags are derived from the averaged
        /// data.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int pointsAveraged = 0;
            // The foreach casts each list element to this class, so a list holding another
            // descriptor type throws InvalidCastException.
            foreach (WlanModAccuracyMeasurementDescriptor measurement in measurements)
            {
                pointsAveraged++;
                if (m_radioStd == ListSequencerRadioStandard.DSSS)
                {
                    // Frequency, chip clock error and EVM are averaged linearly; IQ offset and
                    // carrier suppression use the logarithmic method.
                    DsssFreqErrResult = AveragingRemove.DoAverage(measurement.DsssFreqErrResult, DsssFreqErrResult, pointsAveraged, AveragingMethod.Linear);
                    DsssChipClkErrResult = AveragingRemove.DoAverage(measurement.DsssChipClkErrResult, DsssChipClkErrResult, pointsAveraged, AveragingMethod.Linear);
                    DsssIqOffsetResult = AveragingRemove.DoAverage(measurement.DsssIqOffsetResult, DsssIqOffsetResult, pointsAveraged, AveragingMethod.Logarithmic);
                    DsssCarrSuppressionResult = AveragingRemove.DoAverage(measurement.DsssCarrSuppressionResult, DsssCarrSuppressionResult, pointsAveraged, AveragingMethod.Logarithmic);
                    DsssRmsEvmResult = AveragingRemove.DoAverage(measurement.DsssRmsEvmResult, DsssRmsEvmResult, pointsAveraged, AveragingMethod.Linear);
                    // DsssPeakEvmResult
                    DsssPeakEvmResult = AveragingRemove.DoAverage(measurement.DsssPeakEvmResult, DsssPeakEvmResult, pointsAveraged, AveragingMethod.MaxHold);
                    // DsssQuadErrResult
                    DsssQuadErrResult = AveragingRemove.DoAverage(measurement.DsssQuadErrResult, DsssQuadErrResult, pointsAveraged, AveragingMethod.Linear);
                    // GainImbResult
                    double tempDsssGainImbResult = Math.Pow(10.0, (measurement.DsssGainImbResult / 20.0));
                    // Gain imbalance is an amplitude ratio, so dB is divided by 20 before the
                    // linear average; 1 dB becomes about 1.122 and is turned back into dB after
                    // averaging.
                    m_dsssGainImbResultAvg = AveragingRemove.DoAverage(tempDsssGainImbResult, m_dsssGainImbResultAvg, pointsAveraged, AveragingMethod.Linear);
                    DsssGainImbResult = 20.0 * Math.Log10(m_dsssGainImbResultAvg);
                    // AvgBurstPowerResult
                    double tempDsssAvgBurstPowerResult = Math.Pow(10.0, (measurement.DsssAvgBurstPowerResult / 10.0));
                    // Power is divided by 10 instead: 10 dBm and 20 dBm become 10 and 100, a plain
                    // mean of 55 gives about 17.4 dBm, not the 15 dBm a mean of the dB values
                    // gives.
                    m_dsssAvgBurstPowerResultAvg = AveragingRemove.DoAverage(tempDsssAvgBurstPowerResult, m_dsssAvgBurstPowerResultAvg, pointsAveraged, AveragingMethod.Linear);
                    DsssAvgBurstPowerResult = (float)(10.0 * Math.Log10(m_dsssAvgBurstPowerResultAvg));
                    // PeakBurstPowerResult
                    double tempDsssPeakBurstPowerResult = Math.Pow(10.0, (measurement.DsssPeakBurstPowerResult / 10.0));
                    // Peak burst power is max-held in linear form and then converted back to dB.
                    m_dsssPeakBurstPowerResultAvg = AveragingRemove.DoAverage(tempDsssPeakBurstPowerResult, m_dsssPeakBurstPowerResultAvg, pointsAveraged, AveragingMethod.MaxHold);
                    DsssPeakBurstPowerResult = (float)(10.0 * Math.Log10(m_dsssPeakBurstPowerResultAvg));

                    DsssRmsMagErrResult = AveragingRemove.DoAverage(measurement.DsssRmsMagErrResult, DsssRmsMagErrResult, pointsAveraged, AveragingMethod.Linear);
                    DsssPeakMagErrResult = AveragingRemove.DoAverage(measurement.DsssPeakMagErrResult, DsssPeakMagErrResult, pointsAveraged, AveragingMethod.MaxHold);            // err level dB
                    DsssRmsPhaseErrResult = AveragingRemove.DoAverage(measurement.DsssRmsPhaseErrResult, DsssRmsPhaseErrResult, pointsAveraged, AveragingMethod.Linear);
                    DsssPeakPhaseErrResult = AveragingRemove.DoAverage(measurement.DsssPeakPhaseErrResult, DsssPeakPhaseErrResult, pointsAveraged, AveragingMethod.MaxHold);            // deg

                    // The index of the peak phase error is averaged linearly like a measured
                    // value.
                    DsssPeakPhaseErrIndexResult = AveragingRemove.DoAverage(measurement.DsssPeakPhaseErrIndexResult, DsssPeakPhaseErrIndexResult, pointsAveraged, AveragingMethod.Linear);      // index

                    DssschipPeakEvmResult = AveragingRemove.DoAverage(measurement.DssschipPeakEvmResult, DssschipPeakEvmResult, pointsAveraged, AveragingMethod.MaxHold);        // dB
                    DsssDataRateResult = AveragingRemove.DoAverage(measurement.DsssDataRateResult, DsssDataRateResult, pointsAveraged, AveragingMethod.Linear);              // Mbps

                    DsssActutalResultLenResult = AveragingRemove.DoAverage(measurement.DsssActutalResultLenResult, DsssActutalResultLenResult, pointsAveraged, AveragingMethod.Linear);    // bit
                    // Octet count is not averaged; it ends up holding the value from the last DSSS
                    // measurement in the list.
                    WlanOctetsResult = measurement.WlanOctetsResult;
                }
                else // OFDM non-DSSS modulation
                {
                    // OFDM Frequency
                    FreqErrResult = AveragingRemove.DoAverage(measurement.FreqErrResult, FreqErrResult, pointsAveraged, AveragingMethod.Linear);

                    // Symbol Clock Error result
                    SymClkErrResult = AveragingRemove.DoAverage(measurement.SymClkErrResult, SymClkErrResult, pointsAveraged, AveragingMethod.Linear);

                    // IqOffsetResult
                    double tempIqOffsetResult = Math.Pow(10, measurement.IqOffsetResult / 10.0);
                    // IQ offset is a power ratio, so it uses the divide-by-10 conversion before
                    // averaging and the 10·log10 conversion after.
                    m_iqOffsetAvg = AveragingRemove.DoAverage(tempIqOffsetResult, m_iqOffsetAvg, pointsAveraged, AveragingMethod.Linear);
                    IqOffsetResult = (float)(10 * Math.Log10(m_iqOffsetAvg));

                    // OFDM EVM RMS
                    double rmsEvmResult = Math.Pow(10, measurement.RmsEvmResult / 20.0);
                    // EVM is an amplitude ratio: -30 dB becomes 0.0316 and -20 dB becomes 0.1. A
                    // plain mean of the two, 0.0658, is about -23.6 dB rather than -25 dB.
                    m_rmsEvmAvg = AveragingRemove.DoAverage(rmsEvmResult, m_rmsEvmAvg, pointsAveraged, AveragingMethod.Linear);
                    RmsEvmResult = 20.0 * Math.Log10(m_rmsEvmAvg);

                    // OFDM EVM Peak
                    double peakEvmResult = Math.Pow(10, measurement.PeakEvmResult / 20.0);
                    // Peak EVM is max-held in linear form, then reported in dB.
                    m_peakEvmAvg = AveragingRemove.DoAverage(peakEvmResult, m_peakEvmAvg, pointsAveraged, AveragingMethod.MaxHold);
                    PeakEvmResult = 20.0 * Math.Log10(m_peakEvmAvg);

                    // OFDM Amplitude imbalance
                    double gainImbResult = Math.Pow(10, measurement.GainImbResult / 20.0);
                    // Amplitude imbalance uses the max-hold method on its linear value, so the
                    // reported dB follows the held value instead of a running mean.
                    m_gainImbAvg = AveragingRemove.DoAverage(gainImbResult, m_gainImbAvg, pointsAveraged, AveragingMethod.MaxHold);
                    GainImbResult = 20.0 * Math.Log10(m_gainImbAvg);

                    // OFDM I/Q quadrature angle error result
                    QuadErrorResult = AveragingRemove.DoAverage(measurement.QuadErrorResult, QuadErrorResult, pointsAveraged, AveragingMethod.Linear);

                    // OFDM TX power result
                    double ofdmAvgBurstPowerResult = Math.Pow(10.0, (measurement.AvgBurstPowerResult / 10.0));
                    // Average and peak burst power are both averaged linearly after the
                    // divide-by-10 conversion.
                    m_ofdmAvgBurstPowerResultAvg = AveragingRemove.DoAverage(ofdmAvgBurstPowerResult, m_ofdmAvgBurstPowerResultAvg, pointsAveraged, AveragingMethod.Linear);
                    AvgBurstPowerResult = (float)(10.0 * Math.Log10(m_ofdmAvgBurstPowerResultAvg));

                    // OFDM Peak power result
                    double ofdmPeakBurstPowerResult = Math.Pow(10.0, (measurement.PeakBurstPowerResult / 10.0));
                    // Unlike the DSSS peak power, the OFDM peak burst power uses linear averaging,
                    // not max hold.
                    m_ofdmPeakBurstPowerResultAvg = AveragingRemove.DoAverage(ofdmPeakBurstPowerResult, m_ofdmPeakBurstPowerResultAvg, pointsAveraged, AveragingMethod.Linear);
                    PeakBurstPowerResult = (float)(10.0 * Math.Log10(m_ofdmPeakBurstPowerResultAvg));

                    //Data Rate
                    DataRateResult = AveragingRemove.DoAverage(measurement.DataRateResult, DataRateResult, pointsAveraged, AveragingMethod.Linear);
                    // Two data-rate results are kept side by side and both averaged linearly.
                    N_Ac_DataRateResult = AveragingRemove.DoAverage(measurement.N_Ac_DataRateResult, N_Ac_DataRateResult, pointsAveraged, AveragingMethod.Linear);

                    //Payload length
                    ActuralResultLenResult = (int)AveragingRemove.DoAverage(measurement.ActuralResultLenResult, ActuralResultLenResult, pointsAveraged, AveragingMethod.Linear);

                    //EVM -> Pilot
                    double pilotEvm = Math.Pow(10.0, (measurement.PilotEvmResult / 20.0));
                    // Pilot and data EVM use the same divide-by-20 amplitude conversion as RMS
                    // EVM.
                    m_pilotEvmAvg = AveragingRemove.DoAverage(pilotEvm, m_pilotEvmAvg, pointsAveraged, AveragingMethod.Linear);
                    PilotEvmResult = 20.0 * Math.Log10(m_pilotEvmAvg);

                    //EVM -> Data
                    double dataEvm = Math.Pow(10.0, (measurement.DataEvmResult / 20.0));
                    m_dataEvmAvg = AveragingRemove.DoAverage(dataEvm, m_dataEvmAvg, pointsAveraged, AveragingMethod.Linear);
                    DataEvmResult = 20.0 * Math.Log10(m_dataEvmAvg);

                    // PSDU byte and symbol counts come from the latest measurement only for the
                    // plain OFDM standard; every other standard reports -999 for both.
                    if (m_radioStd == ListSequencerRadioStandard.OFDM)
                    {
                        NumPsduBytesResult = measurement.NumPsduBytesResult;
                        NumSymbolsResult = measurement.NumSymbolsResult;
                    }
                    else
                    {
                        NumPsduBytesResult = -999;
                        NumSymbolsResult = -999;
                    }

                    // The first point sizes and fills the flatness trace. The buffer is
                    // reallocated only when it is null or its MaxLength differs from the incoming
                    // trace, so a same-size buffer is reused and overwritten.
                    if (pointsAveraged == 1)
                    {
                        if (m_flatnessTraceV == null || m_flatnessTraceV.MaxLength != measurement.FlatnessIqTraceV.Length)
                        {
                            m_flatnessTraceV = new ArraySegmentFloatRef();

                            this.AllocSegment(m_flatnessTraceV, measurement.FlatnessIqTraceV.Length);
                        }

                        m_flatnessTraceV.CopyFrom(measurement.FlatnessIqTraceV);
                    }
                    else
                    {
                        // A later measurement whose flatness trace length differs skips the rest
                        // of this measurement's OFDM processing, including the EVM symbol trace,
                        // CPE, in-band emission and user-info steps below.
                        if (m_flatnessTraceV.Length != measurement.FlatnessIqTraceV.Length)
                            continue;

                        // Averages the flatness trace point by point, using the same running count
                        // as the scalar results.
                        for (int i = 0; i < measurement.FlatnessIqTraceV.Length; i++)
                        {
                            m_flatnessTraceV[i] = (float)AveragingRemove.DoAverage(measurement.FlatnessIqTraceV[i],
                                                                                 m_flatnessTraceV[i], pointsAveraged, AveragingMethod.Linear);
                        }
                    }
                    // Called on the source measurement once its flatness trace has been copied or
                    // folded in here.
                    measurement.ClearFlatnessTrace();

                    // On the first point the EVM symbol trace is copied element by element into a
                    // buffer sized to match; it is reallocated only when null or of a different
                    // length.
                    if (pointsAveraged == 1)
                    {
                        if (m_evmSymbolTrace == null || m_evmSymbolTrace.Length != measurement.m_evmSymbolTrace.Length)
                        {
                            m_evmSymbolTrace = new float[measurement.m_evmSymbolTrace.Length];
                        }


                        for (int i = 0; i < measurement.m_evmSymbolTrace.Length; i++)
                        {
                            m_evmSymbolTrace[i] = measurement.m_evmSymbolTrace[i];
                        }
                    }
                    else
                    {
                        // A later trace of a different length is ignored for the EVM symbol trace
                        // only; unlike the flatness check there is no continue, so the steps below
                        // still run.
                        if (m_evmSymbolTrace.Length == measurement.m_evmSymbolTrace.Length)
                        for (int i = 0; i < measurement.m_evmSymbolTrace.Length; i++)
                        {
                            m_evmSymbolTrace[i] = (float)AveragingRemove.DoAverage(measurement.m_evmSymbolTrace[i],
                                                                                 m_evmSymbolTrace[i], pointsAveraged, AveragingMethod.Linear);
                        }
                    }


                    // CPE average and maximum are averaged and max-held while the measurement
                    // supplies a number; a NaN average in the measurement sets both to NaN.
                    if (!Double.IsNaN(measurement.m_cpeAvg))
                    {
                        m_cpeAvg = AveragingRemove.DoAverage(measurement.m_cpeAvg, m_cpeAvg, pointsAveraged, AveragingMethod.Linear);
                        m_cpeMax = AveragingRemove.DoAverage(measurement.m_cpeMax, m_cpeMax, pointsAveraged, AveragingMethod.MaxHold);
                    }
                    else
                    {
                        m_cpeAvg = double.NaN;
                        m_cpeMax = double.NaN;
                    }

                    // Same rule for the CPE values in degrees: a NaN in the measurement sets both
                    // to NaN.
                    if (!Double.IsNaN(measurement.m_cpeDegreeAvg))
                    {
                        m_cpeDegreeAvg = AveragingRemove.DoAverage(measurement.m_cpeDegreeAvg, m_cpeDegreeAvg, pointsAveraged, AveragingMethod.Linear);
                        m_cpeDegreeMax = AveragingRemove.DoAverage(measurement.m_cpeDegreeMax, m_cpeDegreeMax, pointsAveraged, AveragingMethod.MaxHold);
                    }
                    else
                    {
                        m_cpeDegreeAvg = double.NaN;
                        m_cpeDegreeMax = double.NaN;
                    }

                    // The average in-band emission pair is max-held and averaged, gated on the
                    // measurement's m_AvgInBandEmissionMax; NaN sets both to NaN.
                    if (!Double.IsNaN(measurement.m_AvgInBandEmissionMax))
                    {
                        m_AvgInBandEmissionMax = AveragingRemove.DoAverage(measurement.m_AvgInBandEmissionMax, m_AvgInBandEmissionMax, pointsAveraged, AveragingMethod.MaxHold);
                        m_AvgInBandEmissionAvg = AveragingRemove.DoAverage(measurement.m_AvgInBandEmissionAvg, m_AvgInBandEmissionAvg, pointsAveraged, AveragingMethod.Linear);
                    }
                    else
                    {
                        m_AvgInBandEmissionMax = double.NaN;
                        m_AvgInBandEmissionAvg = double.NaN;
                    }

                    // The maximum in-band emission pair follows the same rule, gated on
                    // m_MaxInBandEmissionMax.
                    if (!Double.IsNaN(measurement.m_MaxInBandEmissionMax))
                    {
                        m_MaxInBandEmissionMax = AveragingRemove.DoAverage(measurement.m_MaxInBandEmissionMax, m_MaxInBandEmissionMax, pointsAveraged, AveragingMethod.MaxHold);
                        m_MaxInBandEmissionAvg = AveragingRemove.DoAverage(measurement.m_MaxInBandEmissionAvg, m_MaxInBandEmissionAvg, pointsAveraged, AveragingMethod.Linear);
                    }
                    else
                    {
                        m_MaxInBandEmissionMax = double.NaN;
                        m_MaxInBandEmissionAvg = double.NaN;
                    }

                    // Tracks where the maximum in-band emission was found. The first point takes
                    // its RU and symbol indices directly; a NaN maximum in the measurement sets
                    // both indices to NaN.
                    if (!Double.IsNaN(measurement.m_MaxInBandEmissionMax))
                    {
                        if (pointsAveraged == 1)
                        {
                            m_MaxInBandEmissionRuIdx = measurement.m_MaxInBandEmissionRuIdx;
                            m_MaxInBandEmissionSymbolIdx = measurement.m_MaxInBandEmissionSymbolIdx;
                        }
                        else
                        {
                            // m_MaxInBandEmissionMax has already been updated above, so the
                            // indices are taken from this measurement only when its value is not
                            // below the held value just computed.
                            if (m_MaxInBandEmissionMax <= measurement.m_MaxInBandEmissionMax)
                            {
                                m_MaxInBandEmissionRuIdx = measurement.m_MaxInBandEmissionRuIdx;
                                m_MaxInBandEmissionSymbolIdx = measurement.m_MaxInBandEmissionSymbolIdx;
                            }
                        }
                    }
                    else
                    {
                        m_MaxInBandEmissionRuIdx = double.NaN;
                        m_MaxInBandEmissionSymbolIdx = double.NaN;
                    }

                    // User-info and HE-SIG-B arrays are handled only for the 11ax-style standards
                    // listed here.
                    if (m_radioStd == ListSequencerRadioStandard.ON_NEXT_AC ||
                        m_radioStd == ListSequencerRadioStandard.ON_NEXT_AC_160 ||
                        m_radioStd == ListSequencerRadioStandard.OFDM11AX_160 ||
                        m_radioStd == ListSequencerRadioStandard.OFDM11AX_MFP ||
                        m_radioStd == ListSequencerRadioStandard.OFDM11AX_MFP_160)
                    {
                        // mUserInfo is laid out in blocks of 20 floats, one block per RU. i / 20
                        // gives the block and i % 20 the slot, so i = 47 is slot 7 of block 2.
                        int MAX_RU_CNT = 20;
                        // The first point copies the whole array, resized to the measurement's
                        // length if needed; later points treat each slot by its position within
                        // the block.
                        if (pointsAveraged == 1)
                        {
                            if (mUserInfo == null || mUserInfo.Length != measurement.mUserInfo.Length)
                            {
                                mUserInfo = new float[measurement.mUserInfo.Length];
                            }
                            for (int i = 0; i < measurement.mUserInfo.Length; i++)
                            {
                                mUserInfo[i] = measurement.mUserInfo[i];
                            }
                        }
                        else
                        {
                            for (int i = 0; i < measurement.mUserInfo.Length; i++)
                            {
                                int idx = i % MAX_RU_CNT;
                                // Slots 10, 11 and 15 use logarithmic averaging.
                                if (idx == 10 || idx == 11 || idx == 15)
                                {
                                    mUserInfo[i] = (float)AveragingRemove.DoAverage(measurement.mUserInfo[i], mUserInfo[i], pointsAveraged, AveragingMethod.Logarithmic);
                                }
                                else if (idx == 16 || idx == 17)
                                {
                                    mUserInfo[i] = (float)AveragingRemove.DoAverage(measurement.mUserInfo[i], mUserInfo[i], pointsAveraged, AveragingMethod.Linear);
                                }
                                else if (idx == 18 || idx == 19)
                                {
                                    float maxHold = 0;
                                    int base_index = (i / MAX_RU_CNT);
                                    float incomingValue = measurement.mUserInfo[base_index * MAX_RU_CNT + 10];
                                    float previousMaxHold = mUserInfo[base_index * MAX_RU_CNT + 18];
                                    float minHold = mUserInfo[base_index * MAX_RU_CNT + 19];
                                    maxHold = (float)AveragingRemove.DoAverage(incomingValue, previousMaxHold, pointsAveraged, AveragingMethod.MaxHold);
                                    minHold = (float)AveragingRemove.DoAverage(incomingValue, minHold, pointsAveraged, AveragingMethod.MinHold);

                                    mUserInfo[base_index * MAX_RU_CNT + 18] = maxHold;
                                    mUserInfo[base_index * MAX_RU_CNT + 19] = minHold;
                                }
                                else
                                {
                                    mUserInfo[i] = measurement.mUserInfo[i];
                                }
                            }
                        }

                        // HE-SIG-B bit arrays are not averaged: each is resized when its length
                        // changes and overwritten with the latest measurement's values.
                        if (m_ofdm11axSigBBit1 == null || m_ofdm11axSigBBit1.Length != measurement.m_ofdm11axSigBBit1.Length)
                        {
                            m_ofdm11axSigBBit1 = new float[measurement.m_ofdm11axSigBBit1.Length];
                        }
                        if (m_ofdm11axSigBBit2 == null || m_ofdm11axSigBBit2.Length != measurement.m_ofdm11axSigBBit2.Length)
                        {
                            m_ofdm11axSigBBit2 = new float[measurement.m_ofdm11axSigBBit2.Length];
                        }

                        for (int i = 0; i < measurement.m_ofdm11axSigBBit1.Length; i++)
                        {
                            m_ofdm11axSigBBit1[i] = measurement.m_ofdm11axSigBBit1[i];
                        }

                        for (int i = 0; i < measurement.m_ofdm11axSigBBit2.Length; i++)
                        {
                            m_ofdm11axSigBBit2[i] = measurement.m_ofdm11axSigBBit2[i];
                        }

                    }
                }
            }
            // DSSS reports -1.0 as the spectral flatness result. For OFDM, the boolean from
            // CalculateSpectralFlatness is inverted and converted, so true gives 0.0 and false
            // gives 1.0. This instance's flatness trace is then cleared.
            if (m_radioStd == ListSequencerRadioStandard.DSSS)
            {
                m_spectralFlatnessPassFail = -1.0;
            }
            else
            {
                m_spectralFlatnessPassFail = Convert.ToDouble(!CalculateSpectralFlatness(m_flatnessTraceV));
                ClearFlatnessTrace();
            }
            // For the same 11ax-style standards, sets a per-RU flag from the averaged user info,
            // one limit per block.
            if (m_radioStd == ListSequencerRadioStandard.ON_NEXT_AC ||
                        m_radioStd == ListSequencerRadioStandard.ON_NEXT_AC_160 ||
                        m_radioStd == ListSequencerRadioStandard.OFDM11AX_160 ||
                        m_radioStd == ListSequencerRadioStandard.OFDM11AX_MFP_160 ||
                m_radioStd == ListSequencerRadioStandard.OFDM11AX_MFP)
            {
                double[] offsetEvmLimit = GetAxRmsEvmLimit(); // limit defined from 11ax spec, do not change.
                if (offsetEvmLimit != null)
                {
                    const int MAX_RU_CNT = 20;
                    // For block i, slot 11 is compared with the limit and slot 12 gets 0 when
                    // within it and 1 otherwise; for i = 3 this reads index 71 and writes index
                    // 72.
                    for (int i = 0; i < offsetEvmLimit.Length; i++)
                    {
                        if (mUserInfo[i * MAX_RU_CNT + 11] <= offsetEvmLimit[i])
                        {
                            mUserInfo[i * MAX_RU_CNT + 12] = 0f;
                        }
                        else
                        {
                            mUserInfo[i * MAX_RU_CNT + 12] = 1f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each WLAN standard to the sequencer standard of the same name, with DYNAMIC mapped
        /// to Dynamic. An unlisted value raises a debug assertion and returns None.
        /// </summary>
        private static ListSequencerRadioStandard ConvertWlanRadioToListSequencerRadio(WLANRadioStandard std)
        {
            var radio = ListSequencerRadioStandard.None;
            switch (std)
            {
                case WLANRadioStandard.OFDM:
                    radio = ListSequencerRadioStandard.OFDM;
                    break;

                case WLANRadioStandard.DSSS:
                    radio = ListSequencerRadioStandard.DSSS;
                    break;

                case WLANRadioStandard.OFDM11A:
                    radio = ListSequencerRadioStandard.OFDM11A;
                    break;

                case WLANRadioStandard.OFDM11AC:
                    radio = ListSequencerRadioStandard.OFDM11AC;
                    break;

                case WLANRadioStandard.OFDM11AY:
                    radio = ListSequencerRadioStandard.OFDM11AY;
                    break;

                case WLANRadioStandard.OFDM11P:
                    radio = ListSequencerRadioStandard.OFDM11P;
                    break;

                case WLANRadioStandard.OFDM11AD:
                    radio = ListSequencerRadioStandard.OFDM11AD;
                    break;

                case WLANRadioStandard.OFDM11N:
                    radio = ListSequencerRadioStandard.OFDM11N;
                    break;

                case WLANRadioStandard.OFDM11AX:
                    radio = ListSequencerRadioStandard.OFDM11AX;
                    break;

                case WLANRadioStandard.OFDM11J:
                    radio = ListSequencerRadioStandard.OFDM11J;
                    break;

                case WLANRadioStandard.ON_NEXT_AC:
                    radio = ListSequencerRadioStandard.ON_NEXT_AC;
                    break;

                case WLANRadioStandard.ON_NEXT_AC_160:
                    radio = ListSequencerRadioStandard.ON_NEXT_AC_160;
                    break;


                case WLANRadioStandard.OFDM11AX_160:
                    radio = ListSequencerRadioStandard.OFDM11AX_160;
                    break;

                case WLANRadioStandard.OFDM11AX_MFP:
                    radio = ListSequencerRadioStandard.OFDM11AX_MFP;
                    break;

                case WLANRadioStandard.OFDM11AX_MFP_160:
                    radio = ListSequencerRadioStandard.OFDM11AX_MFP_160;
                    break;

                case WLANRadioStandard.ON_NEXT_AC_MFP:
                    radio = ListSequencerRadioStandard.ON_NEXT_AC_MFP;
                    break;

                case WLANRadioStandard.DYNAMIC:
                    radio = ListSequencerRadioStandard.Dynamic;
                    break;

                default:
                    AssertUtil.DebugAssert("Unknown WLANRadioStandard");
                    break;
            }
            return radio;
        }
        /// <summary>
        /// Groups standards into processing modes. DSSS maps to DSSS; OFDM, OFDM11A, ON_NEXT_AC_MFP
        /// and DYNAMIC map to OFDM. The ON_NEXT_AC, OFDM11AX_160 and OFDM11AX_MFP variants map to
        /// OFDM11AX. Every other value, plain OFDM11AX included, falls to OFDM11N_AC.
        /// </summary>
        static WlanModAccuracyBebopHandler.ModeName ConvertWlanRadioToModName(WLANRadioStandard std)
        {
            WlanModAccuracyBebopHandler.ModeName mode = WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC;

            switch (std)
            {
                case WLANRadioStandard.DSSS: mode = WlanModAccuracyBebopHandler.ModeName.DSSS; break;

                case WLANRadioStandard.OFDM:
                case WLANRadioStandard.OFDM11A:
                case WLANRadioStandard.ON_NEXT_AC_MFP:
                case WLANRadioStandard.DYNAMIC: mode = WlanModAccuracyBebopHandler.ModeName.OFDM; break;

                case WLANRadioStandard.ON_NEXT_AC:
                case WLANRadioStandard.ON_NEXT_AC_160:
                case WLANRadioStandard.OFDM11AX_160:
                case WLANRadioStandard.OFDM11AX_MFP:
                case WLANRadioStandard.OFDM11AX_MFP_160: mode = WlanModAccuracyBebopHandler.ModeName.OFDM11AX; break;

                default:
                    mode = WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC;
                    break;

            }
            return mode;
        }

        /// <summary>
        /// Returns the stored array for a result number, not a copy, so a caller that changes it
        /// changes this descriptor's data. A missing or empty array gives a one-element NaN array,
        /// and an unhandled result number gives null.
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] flatnessTrace;

            switch ((ListSequencerWLANEVMResults)resultNumber)
            {
                case ListSequencerWLANEVMResults.FlatnessTrace:
                    // The flatness result returns m_flatnessTrace, a different field from the
                    // m_flatnessTraceV buffer averaged in CalculateAverages.
                    if (this.m_flatnessTrace != null)
                    {
                        flatnessTrace = this.m_flatnessTrace;
                    }
                    else
                    {
                        flatnessTrace = new float[] { System.Single.NaN };
                    }
                    break;
                case ListSequencerWLANEVMResults.EvmSymbolTrace:
                    if (m_evmSymbolTrace != null)
                    {
                        flatnessTrace = m_evmSymbolTrace;
                    }
                    else
                    {
                        flatnessTrace = new float[] { System.Single.NaN };
                    }
                    break;
                case ListSequencerWLANEVMResults.UserInfo:
                    // UserInfo needs a non-empty array and the license flag read in Prepare.
                    if (mUserInfo != null && mUserInfo.Length != 0 && m_is11axMfpLicensed)
                    {
                        flatnessTrace = mUserInfo;
                    }
                    else
                    {
                        flatnessTrace = new float[] { System.Single.NaN };
                    }
                    break;
                // HE-SIG-B arrays hold the values copied from the last 11ax-style measurement
                // processed.
                case ListSequencerWLANEVMResults.HESigB1:
                    if (m_ofdm11axSigBBit1 != null && m_ofdm11axSigBBit1.Length != 0)
                    {
                        flatnessTrace = m_ofdm11axSigBBit1;
                    }
                    else
                    {
                        flatnessTrace = new float[] { System.Single.NaN };
                    }
                    break;
                case ListSequencerWLANEVMResults.HESigB2:
                    if (m_ofdm11axSigBBit2 != null && m_ofdm11axSigBBit2.Length != 0)
                    {
                        flatnessTrace = m_ofdm11axSigBBit2;
                    }
                    else
                    {
                        flatnessTrace = new float[] { System.Single.NaN };
                    }
                    break;
                default:
                    flatnessTrace = null;
                    break;
            }

            return flatnessTrace;
        }



    }
}
