/*
 * Configures a WLAN modulation-accuracy (EVM) measurement engine from a shared variable store,
 * converts the engine's raw outputs into dB, dBm, ppm and Mbps results, checks them against
 * limits, and serves them by numeric selector. Prepare loads the limits and reports the
 * acquisition needs, SetupMeasEngine copies the per-mode settings into a WlanEvmMeasEngine, and
 * CollectResultsFromMeasEngine converts the results, computes the spectral-flatness verdict and
 * rebuilds the per-RU 11ax user table. CalculatePassFailTestResults reads the limits from Prepare
 * and the converted results and flatness verdict from CollectResultsFromMeasEngine, so both must
 * run before it. m_radioStd chooses between a DSSS result set and an OFDM result set at every
 * step, and the set not being measured is filled with NaN.
 */
using System;
using System.Globalization;
using Agilent.Common;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.TMFrameworkInternal;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Every call changes per-instance fields in place with no locking, so one instance should
    /// serve one measurement sequence at a time; mMeasEngine must stay a WlanEvmMeasEngine because
    /// every method casts it to that type.
    /// </summary>
    public class WlanEvmMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        private double m_chipClockErrorPassFail;
        private double m_symbolClockErrorPassFail;
        private double m_rfCarrSuppressPassFail;
        private double m_rmsEvmPassFail;
        private double m_chipsEvmPassFail;
        private double m_iqOffsetPassFail;
        private double m_freqErroPassFail;
        /// <summary>
        /// The OFDM RMS EVM limit last picked by ComputeLimitRmsEvm11ag or ComputeLimitRmsEvm11n;
        /// it is compared with RmsEvmResult after that value has been converted to dB.
        /// </summary>
        private double m_ofdmRmsEvmLimit;
        /// <summary>
        /// Reset to -1 at the start of every collection and set to 0 or 1 only on the OFDM path
        /// with good integrity. The OFDM overall verdict needs exactly 0 here, so a -1 left by an
        /// integrity failure makes the overall result fail.
        /// </summary>
        protected double m_spectralFlatnessPassFail;
        /// <summary>
        /// Carrier frequency given at construction. The frequency error is divided by it, so the
        /// check compares a fractional error with LimitFreqError; a zero frequency makes that ratio
        /// infinite or NaN, and the check then fails.
        /// </summary>
        private readonly double m_frequency;

        /// <summary>
        /// m_modeName picks which block of settings SetupMeasEngine writes to the engine, and
        /// m_radioStd routes collection, formatting and pass/fail between DSSS and OFDM handling;
        /// m_enableBebopMFG starts false and is copied to the engine on each setup.
        /// </summary>
        protected WlanModAccuracyBebopHandler.ModeName m_modeName;
        protected ListSequencerRadioStandard m_radioStd;
        protected bool m_enableBebopMFG = false;

        // Limits.
        protected bool m_wlanEvm_limitOn;
        protected bool m_evm_limitState;
        /// <summary>
        /// Legacy 11a/g RMS EVM limits, one for each data rate in Mbps; ComputeLimitRmsEvm11ag
        /// picks one by exact integer rate, and the 54 Mbps entry also covers any rate it does not
        /// recognize.
        /// </summary>
        protected float m_limit6MRmsEvm;
        protected float m_limit9MRmsEvm;
        protected float m_limit12MRmsEvm;
        protected float m_limit18MRmsEvm;
        protected float m_limit24MRmsEvm;
        protected float m_limit36MRmsEvm;
        protected float m_limit48MRmsEvm;
        protected float m_limit54MRmsEvm;
        /// <summary>
        /// Compared with the absolute value of FreqErrResult / m_frequency, so it is a ratio, not
        /// Hz; for example 2412 Hz of error at 2.412e9 gives 1e-6.
        /// </summary>
        protected float m_limitFreqError;
        protected float m_limitIQOffset;
        /// <summary>
        /// RMS EVM limits for each modulation and coding rate; ComputeLimitRmsEvm11n picks one from
        /// the MCS index, either directly or by MCS modulo 8.
        /// </summary>
        protected float m_limitBpskR1B2RmsEvm;
        protected float m_limitQpskR1B2RmsEvm;
        protected float m_limitQpskR3B4RmsEvm;
        protected float m_limit16QamR1B2RmsEvm;
        protected float m_limit16QamR3B4RmsEvm;
        protected float m_limit64QamR2B3RmsEvm;
        protected float m_limit64QamR3B4RmsEvm;
        protected float m_limit64QamR5B6RmsEvm;
        protected float m_limit256QamR3B4RmsEvm;
        protected float m_limit256QamR5B6RmsEvm;

        /// <summary>
        /// Spectral-flatness bands in dB relative to the average over segment 1: the A pair bounds
        /// the Segment1SubCarr subcarriers and the B pair bounds the Segment2SubCarr subcarriers.
        /// </summary>
        protected float m_upperLimitA;
        protected float m_lowerLimitA;
        protected float m_upperLimitB;
        protected float m_lowerLimitB;

        /// <summary>
        /// DSSS limits, plus the symbol clock limit used on the OFDM path. Carrier suppression must
        /// be strictly above its limit; the clock errors are compared as absolute ppm values; the
        /// chips EVM limit is read from the "Limit1000ChipsEvm" variable.
        /// </summary>
        protected float m_limitRmsEvm;
        protected float m_limitChipsEvm;
        protected float m_limitRfCarrSuppress;
        protected float m_limitSymbolClockError;
        protected float m_limitChipClockError;

        /// <summary>
        /// 11ax limits: the common array is indexed by each RU's MCS, and the two trigger-based
        /// arrays are indexed by m_axTriggerBasedMCS. Which trigger-based array applies depends on
        /// the active RU's power compared with m_maxPowerOfMcs7. GetAxRmsEvmLimit reloads all of
        /// these from the variables.
        /// </summary>
        protected int m_axTriggerBasedMCS;
        protected double[] m_limitAxCommonRmsEvmArray;
        protected double[] m_limitAxTriggerBasedRmsEvmArray;
        protected double[] m_limitAxTriggerBasedMcs7RmsEvmArray;
        protected double m_maxPowerOfMcs7;

        // test results
        private double m_freqErrResult;
        /// <summary>
        /// OFDM results. NaN marks a value that is not available; integer results use -999 or -1
        /// because an int cannot hold NaN.
        /// </summary>
        private double m_symClkErrResult;
        private double m_avgBurstPowerResult;
        private double m_peakBurstPowerResult;
        private double m_iqOffsetResult;
        private double m_parResult;
        private double m_rmsEvmResult;
        private double m_peakEvmResult;
        private double m_peakEvmIndexResult;
        private double m_gainImbResult;
        private double m_quadErrorResult;
        private double m_dataRateResult;
        private double m_n_ac_dataRateResult;
        /// <summary>
        /// One data rate for each RU row of the user table. Index 0 is what DataRate reports for
        /// 11ax, and each entry is also copied into column 13 of its row.
        /// </summary>
        private double[] m_ax_dataRateResult;
        private int m_acturalResultLenResult;
        private WlanModAccuracyBebopHandler.DataModFmt m_acturalModeFormatResult;
        private double m_pilotEvmResult;
        private double m_dataEvmResult;
        private double m_mcsIndexResult;
        /// <summary>
        /// PSDU byte and symbol counts are filled only for N_MIMO_20; every other standard gets
        /// -999.
        /// </summary>
        private int m_numPsduBytesResult;
        private int m_numSymbolsResult;

        // test results
        private double m_dsssFreqErrResult;
        /// <summary>
        /// DSSS results, written only when m_radioStd is DSSS and set to NaN on every other path.
        /// </summary>
        private double m_dsssChipClkErrResult;
        private double m_dsssIqOffsetResult;
        /// <summary>
        /// Derived from the DSSS IQ offset in dB rather than read directly from the engine; see the
        /// conversion in CollectResultsFromMeasEngine.
        /// </summary>
        private double m_dsssCarrSuppressionResult;
        private double m_dsssRmsEvmResult;
        private double m_dsssPeakEvmResult;
        private int m_dsssPeakEvmIndexResult;
        private double m_dsssGainImbResult;
        private double m_dsssQuadErrResult;
        private double m_dsssAvgBurstPowerResult;
        private double m_dsssPeakBurstPowerResult;
        private double m_dsssRmsMagErrResult;
        private double m_dsssPeakMagErrResult;
        private double m_dsssPeakMagErrIndexResult;
        private double m_dsssRmsPhaseErrResult;
        private double m_dsssPeakPhaseErrResult;
        private double m_dsssPeakPhaseErrIndexResult;
        private double m_dssschipPeakEvmResult;
        private double m_dsssDataRateResult;
        private double m_dsssActutalResultLenResult;

        /// <summary>
        /// Common phase error, time offset, PE duration and 11ax mode come straight from the engine
        /// on the OFDM path. Only GetMeasurementResult serves them, and DoClearMeasurementResults
        /// does not reset them.
        /// </summary>
        protected double m_cpeMax;
        protected double m_cpeAvg;
        protected double m_cpeDegreeMax;
        protected double m_cpeDegreeAvg;
        protected double m_timeOffset;
        protected double m_peDuration;
        protected int m_axMode;

        /// <summary>
        /// The engine's standard mode for the last OFDM capture. It chooses the HE-SIG-A bandwidth
        /// bits, chooses between the common and trigger-based 11ax limits, and suppresses the
        /// DataRate result for HE_MU.
        /// </summary>
        protected WlanModAccuracyBebopHandler.StdModeEnum m_Ofdm11acStdMode;

        /// <summary>
        /// Max and Avg variants are both loaded from the same single engine value in
        /// CollectResultsFromMeasEngine.
        /// </summary>
        protected double m_MaxInBandEmissionMax;
        protected double m_MaxInBandEmissionAvg;
        protected double m_AvgInBandEmissionMax;
        protected double m_AvgInBandEmissionAvg;
        protected double m_MaxInBandEmissionRuIdx;
        protected double m_MaxInBandEmissionSymbolIdx;

        private int m_wlanOctetsResult;

        /// <summary>
        /// Holds the engine's equalizer I/Q response as interleaved pairs for
        /// CalculateSpectralFlatness. KeepAlive is set while it is held; ClearFlatnessTrace
        /// releases and nulls it, and the next OFDM collection creates it again.
        /// </summary>
        protected ArraySegmentEx<float> m_flatnessTraceV;
        /// <summary>
        /// Twenty floats for each RU row. It first holds the engine's raw row layout; in the 11ax
        /// path it is then overwritten with the combined layout described by UserInfoElementUI.
        /// </summary>
        protected float[] mUserInfo;
        /// <summary>
        /// Relative flatness in dB for each subcarrier, indexed by subcarrier number plus
        /// MaxSubCarr; CalculateSpectralFlatness allocates it fresh on every call.
        /// </summary>
        protected float[] m_flatnessTrace;
        protected float[] m_evmSymbolTrace;
        protected float[] m_ofdm11axSigBBit1;
        protected float[] m_ofdm11axSigBBit2;
        /// <summary>
        /// Row of mUserInfo whose limit is filled in when the mode is HE_TRIG_BASED; it is read
        /// from the engine before GetAxRmsEvmLimit runs.
        /// </summary>
        protected int m_axActiveRuIndex;

        /// <summary>
        /// Builds a BwWlanEvm descriptor for a given mode and radio standard, creates its own
        /// engine, and clears the results so that every reading starts as NaN or a negative
        /// sentinel.
        /// </summary>
        public WlanEvmMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables,
                                            double frequency, WlanModAccuracyBebopHandler.ModeName ModeName,
                                            ListSequencerRadioStandard RadioStd)
            : base(ListSequencerMeasBitMap.BwWlanEvm, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            this.m_modeName = ModeName;
            this.m_radioStd = RadioStd;
            this.m_frequency = frequency;
            this.mMeasEngine = WlanEvmMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Builds a BwWlanTerminalEvm descriptor. It leaves m_modeName and m_radioStd at their
        /// default enum values, so setup and result routing follow whatever branches those defaults
        /// select.
        /// </summary>
        public WlanEvmMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base(ListSequencerMeasBitMap.BwWlanTerminalEvm, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            this.m_frequency = frequency;
            this.mMeasEngine = WlanEvmMeasEngine.CreateInstance(mMeasurementName);

            DoClearMeasurementResults();
        }

        // properties

        public double FreqErrResult
        {
            // Hz; on the OFDM path it comes from the engine's RmsFreqErrInHz.
            get { return m_freqErrResult; }
            set { m_freqErrResult = value; }
        }

        public double SymClkErrResult
        {
            // The engine's symbol clock error multiplied by 1e6, which the formatter labels ppm.
            get { return m_symClkErrResult; }
            set { m_symClkErrResult = value; }
        }

        public double IqOffsetResult
        {
            // Converted to dB (10·log10) only when the engine value is positive; zero or a
            // negative value is stored unconverted.
            get { return m_iqOffsetResult; }
            set { m_iqOffsetResult = value; }
        }

        public double ParResult
        {
            get { return m_parResult; }
            set { m_parResult = value; }
        }

        public double RmsEvmResult
        {
            // Converted to dB as 20·log10(x) − 40, which equals 20·log10(x/100), and only for a
            // positive x; for example x = 2 gives about −33.98 dB.
            get { return m_rmsEvmResult; }
            set { m_rmsEvmResult = value; }
        }

        public double PeakEvmResult
        {
            get { return m_peakEvmResult; }
            set { m_peakEvmResult = value; }
        }

        public double PeakEvmIndexResult
        {
            get { return m_peakEvmIndexResult; }
            set { m_peakEvmIndexResult = value; }
        }

        public double GainImbResult
        {
            get { return m_gainImbResult; }
            set { m_gainImbResult = value; }
        }

        public double QuadErrorResult
        {
            get { return m_quadErrorResult; }
            set { m_quadErrorResult = value; }
        }

        public double AvgBurstPowerResult
        {
            get { return m_avgBurstPowerResult; }
            set { m_avgBurstPowerResult = value; }
        }

        public double PeakBurstPowerResult
        {
            get { return m_peakBurstPowerResult; }
            set { m_peakBurstPowerResult = value; }
        }

        public double DataRateResult
        {
            // Used for display on N_MIMO_20/40. CalculatePassFailTestResults also casts it to int
            // to pick a legacy limit.
            get { return m_dataRateResult; }
            set { m_dataRateResult = value; }
        }

        public double N_Ac_DataRateResult
        {
            get { return m_n_ac_dataRateResult; }
            set { m_n_ac_dataRateResult = value; }
        }

        public double[] Ax_DataRateResult
        {
            // The setter stores the array reference it is given; it does not copy the array.
            get { return m_ax_dataRateResult; }
            set { m_ax_dataRateResult = value; }
        }

        public int ActuralResultLenResult
        {
            get { return m_acturalResultLenResult; }
            set { m_acturalResultLenResult = value; }
        }

        public WlanModAccuracyBebopHandler.DataModFmt ActuralModeFormatResult
        {
            get { return m_acturalModeFormatResult; }
            set { m_acturalModeFormatResult = value; }
        }

        public double PilotEvmResult
        {
            get { return m_pilotEvmResult; }
            set { m_pilotEvmResult = value; }
        }

        public double DataEvmResult
        {
            get { return m_dataEvmResult; }
            set { m_dataEvmResult = value; }
        }

        public double McsIndexResult
        {
            get { return m_mcsIndexResult; }
            set { m_mcsIndexResult = value; }
        }

        public int NumPsduBytesResult
        {
            get { return m_numPsduBytesResult; }
            set { m_numPsduBytesResult = value; }
        }

        public int NumSymbolsResult
        {
            get { return m_numSymbolsResult; }
            set { m_numSymbolsResult = value; }
        }

        public double DsssFreqErrResult
        {
            get { return m_dsssFreqErrResult; }
            set { m_dsssFreqErrResult = value; }
        }

        public double DsssChipClkErrResult
        {
            get { return m_dsssChipClkErrResult; }
            set { m_dsssChipClkErrResult = value; }
        }

        public double DsssIqOffsetResult
        {
            get { return m_dsssIqOffsetResult; }
            set { m_dsssIqOffsetResult = value; }
        }

        public double DsssCarrSuppressionResult
        {
            get { return m_dsssCarrSuppressionResult; }
            set { m_dsssCarrSuppressionResult = value; }
        }

        public double DsssRmsEvmResult
        {
            get { return m_dsssRmsEvmResult; }
            set { m_dsssRmsEvmResult = value; }
        }

        public double DsssPeakEvmResult
        {
            get { return m_dsssPeakEvmResult; }
            set { m_dsssPeakEvmResult = value; }
        }

        /// <summary>
        /// Kept as an int, so it is cleared to -1 instead of NaN.
        /// </summary>
        public int DsssPeakEvmIndexResult
        {
            get { return m_dsssPeakEvmIndexResult; }
            set { m_dsssPeakEvmIndexResult = value; }
        }

        public double DsssGainImbResult
        {
            get { return m_dsssGainImbResult; }
            set { m_dsssGainImbResult = value; }
        }

        public double DsssQuadErrResult
        {
            get { return m_dsssQuadErrResult; }
            set { m_dsssQuadErrResult = value; }
        }

        public double DsssAvgBurstPowerResult
        {
            get { return m_dsssAvgBurstPowerResult; }
            set { m_dsssAvgBurstPowerResult = value; }
        }

        public double DsssPeakBurstPowerResult
        {
            get { return m_dsssPeakBurstPowerResult; }
            set { m_dsssPeakBurstPowerResult = value; }
        }

        public double DsssRmsMagErrResult
        {
            get { return m_dsssRmsMagErrResult; }
            set { m_dsssRmsMagErrResult = value; }
        }

        public double DsssPeakMagErrResult
        {
            get { return m_dsssPeakMagErrResult; }
            set { m_dsssPeakMagErrResult = value; }
        }

        public double DsssPeakMagErrIndexResult
        {
            get { return m_dsssPeakMagErrIndexResult; }
            set { m_dsssPeakMagErrIndexResult = value; }
        }

        public double DsssRmsPhaseErrResult
        {
            get { return m_dsssRmsPhaseErrResult; }
            set { m_dsssRmsPhaseErrResult = value; }
        }

        public double DsssPeakPhaseErrResult
        {
            get { return m_dsssPeakPhaseErrResult; }
            set { m_dsssPeakPhaseErrResult = value; }
        }

        public double DsssPeakPhaseErrIndexResult
        {
            get { return m_dsssPeakPhaseErrIndexResult; }
            set { m_dsssPeakPhaseErrIndexResult = value; }
        }

        public double DssschipPeakEvmResult
        {
            get { return m_dssschipPeakEvmResult; }
            set { m_dssschipPeakEvmResult = value; }
        }

        public double DsssDataRateResult
        {
            get { return m_dsssDataRateResult; }
            set { m_dsssDataRateResult = value; }
        }

        public double DsssActutalResultLenResult
        {
            get { return m_dsssActutalResultLenResult; }
            set { m_dsssActutalResultLenResult = value; }
        }

        public int WlanOctetsResult
        {
            get { return m_wlanOctetsResult; }
            set { m_wlanOctetsResult = value; }
        }

        public ArraySegmentEx<float> FlatnessIqTraceV
        {
            // Exposes the flatness buffer directly; it is null after ClearFlatnessTrace has run.
            get { return m_flatnessTraceV; }
            set { m_flatnessTraceV = value; }
        }

        /// <summary>
        /// Puts every reading back to its "not available" marker: NaN for doubles, -1 for the
        /// overall verdict and result length, and -999 for byte and symbol counts.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            // test results
            this.mMeasOverallPassFail = -1;
            this.m_freqErrResult = Double.NaN;
            this.m_symClkErrResult = Double.NaN;
            this.m_iqOffsetResult = Double.NaN;
            this.m_parResult = Double.NaN;
            this.m_rmsEvmResult = Double.NaN;
            this.m_peakEvmResult = Double.NaN;
            this.m_peakEvmIndexResult = Double.NaN;
            this.m_gainImbResult = Double.NaN;
            this.m_quadErrorResult = Double.NaN;
            this.m_avgBurstPowerResult = Double.NaN;
            this.m_peakBurstPowerResult = Double.NaN;
            this.m_dataRateResult = Double.NaN;
            this.m_acturalResultLenResult = -1;
            this.m_pilotEvmResult = Double.NaN;
            this.m_dataEvmResult = Double.NaN;
            this.m_mcsIndexResult = Double.NaN;
            // -999 is the integer marker for "not measured"; the OFDM collection writes it again
            // for every standard except N_MIMO_20.
            this.m_numPsduBytesResult = -999;
            this.m_numSymbolsResult = -999;

            // DSSS test results
            this.m_dsssFreqErrResult = Double.NaN;
            this.m_dsssChipClkErrResult = Double.NaN;
            this.m_dsssIqOffsetResult = Double.NaN;
            this.m_dsssCarrSuppressionResult = Double.NaN;
            this.m_dsssRmsEvmResult = Double.NaN;
            this.m_dsssPeakEvmResult = Double.NaN;
            this.m_dsssPeakEvmIndexResult = -1;
            this.m_dsssGainImbResult = Double.NaN;
            this.m_dsssQuadErrResult = Double.NaN;
            this.m_dsssAvgBurstPowerResult = Double.NaN;
            this.m_dsssPeakBurstPowerResult = Double.NaN;
            this.m_dsssRmsMagErrResult = Double.NaN;
            this.m_dsssPeakMagErrResult = Double.NaN;
            this.m_dsssPeakMagErrIndexResult = Double.NaN;
            this.m_dsssRmsPhaseErrResult = Double.NaN;
            this.m_dsssPeakPhaseErrResult = Double.NaN;
            this.m_dsssPeakPhaseErrIndexResult = Double.NaN;
            this.m_dssschipPeakEvmResult = Double.NaN;
            this.m_dsssDataRateResult = Double.NaN;
            this.m_dsssActutalResultLenResult = Double.NaN;
            this.m_wlanOctetsResult = -999;
        }

        /// <summary>
        /// Loads every limit from the variable store and reports the sample interval and IF
        /// bandwidth that the radio standard needs. The noise bandwidth always equals the IF
        /// bandwidth.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval,
                                     out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            IVariables vars = this.m_Variables;

            // Each lookup unboxes with an exact cast, so the variable must exist and hold exactly
            // that boxed type; a boxed double cast to float, for example, throws
            // InvalidCastException.
            this.m_wlanEvm_limitOn = (bool)vars["WLAN EVM limit on"].Value;
            this.m_limit6MRmsEvm = (float)vars["Limit6MRmsEvm"].Value;
            this.m_limit9MRmsEvm = (float)vars["Limit9MRmsEvm"].Value;
            this.m_limit12MRmsEvm = (float)vars["Limit12MRmsEvm"].Value;
            this.m_limit18MRmsEvm = (float)vars["Limit18MRmsEvm"].Value;
            this.m_limit24MRmsEvm = (float)vars["Limit24MRmsEvm"].Value;
            this.m_limit36MRmsEvm = (float)vars["Limit36MRmsEvm"].Value;
            this.m_limit48MRmsEvm = (float)vars["Limit48MRmsEvm"].Value;
            this.m_limit54MRmsEvm = (float)vars["Limit54MRmsEvm"].Value;
            this.m_limitFreqError = (float)vars["LimitFreqError"].Value;
            this.m_limitIQOffset = (float)vars["LimitIQOffset"].Value;

            this.m_limitBpskR1B2RmsEvm = (float)vars["LimitBpskR1B2RmsEvm"].Value;
            this.m_limitQpskR1B2RmsEvm = (float)vars["LimitQpskR1B2RmsEvm"].Value;
            this.m_limitQpskR3B4RmsEvm = (float)vars["LimitQpskR3B4RmsEvm"].Value;
            this.m_limit16QamR1B2RmsEvm = (float)vars["Limit16QamR1B2RmsEvm"].Value;
            this.m_limit16QamR3B4RmsEvm = (float)vars["Limit16QamR3B4RmsEvm"].Value;
            this.m_limit64QamR2B3RmsEvm = (float)vars["Limit64QamR2B3RmsEvm"].Value;
            this.m_limit64QamR3B4RmsEvm = (float)vars["Limit64QamR3B4RmsEvm"].Value;
            this.m_limit64QamR5B6RmsEvm = (float)vars["Limit64QamR5B6RmsEvm"].Value;
            this.m_limit256QamR3B4RmsEvm = (float)vars["Limit256QamR3B4RmsEvm"].Value;
            this.m_limit256QamR5B6RmsEvm = (float)vars["Limit256QamR5B6RmsEvm"].Value;

            this.m_upperLimitA = (float)vars["UpperLimitA"].Value;
            this.m_lowerLimitA = (float)vars["LowerLimitA"].Value;
            this.m_upperLimitB = (float)vars["UpperLimitB"].Value;
            this.m_lowerLimitB = (float)vars["LowerLimitB"].Value;

            this.m_limitRmsEvm = (float)vars["LimitRmsEvm"].Value;
            this.m_limitChipsEvm = (float)vars["Limit1000ChipsEvm"].Value;
            this.m_limitRfCarrSuppress = (float)vars["LimitRfCarrSuppress"].Value;
            this.m_limitSymbolClockError = (float)vars["LimitSymbolClockError"].Value;
            this.m_limitChipClockError = (float)vars["LimitChipClockError"].Value;

            // The 11ax limit arrays are stored by reference and loaded again in GetAxRmsEvmLimit
            // just before use.
            this.m_axTriggerBasedMCS = (int)vars["AxTriggerBasedMCS"].Value;
            this.m_limitAxCommonRmsEvmArray = (double[])vars["LimitAxCommonRmsEvmArray"].Value;
            this.m_limitAxTriggerBasedRmsEvmArray = (double[])vars["LimitAxTriggerBasedRmsEvmArray"].Value;
            this.m_limitAxTriggerBasedMcs7RmsEvmArray = (double[])vars["LimitAxTriggerBasedMcs7RmsEvmArray"].Value;
            m_maxPowerOfMcs7 = (double)vars["MaxPowerOfMcs7"].Value;

            // Switches on the radioStandard parameter, not on m_radioStd.
            switch (radioStandard)
            {
                case ListSequencerRadioStandard.N_MIMO_20:
                case ListSequencerRadioStandard.N_MIMO_40:
                case ListSequencerRadioStandard.N_AC_20:
                case ListSequencerRadioStandard.N_AC_20_NONHT:
                    minRequiredSampleInterval = 3.2e-8; // 32 nsec
                    minRequiredIFBW = 2.5e7; // 25 MHz
                    maxRequiredIFBWNoise = minRequiredIFBW;
                    break;
                case ListSequencerRadioStandard.N_AC_40:
                case ListSequencerRadioStandard.N_AC_40_NONHT:
                    minRequiredSampleInterval = 2e-8; // 20 nsec
                    minRequiredIFBW = 4e7; // 40 MHz
                    maxRequiredIFBWNoise = minRequiredIFBW;
                    break;
                case ListSequencerRadioStandard.DSSS:
                    // 1/27.5e6 is about 36.4 ns.
                    minRequiredSampleInterval = 1 / 27500000.0; // one over DSSS chip clock rate
                    minRequiredIFBW = 2.2e7; // 22 MHz
                    maxRequiredIFBWNoise = minRequiredIFBW;
                    break;
                // Every standard not listed above, including the 11ax standards and N_AC_80/160,
                // gets the same values as the 20 MHz N group.
                default: // use 11g values
                    minRequiredSampleInterval = 3.2e-8; // 32 nsec
                    minRequiredIFBW = 2.5e7; // 25 MHz
                    maxRequiredIFBWNoise = minRequiredIFBW;
                    break;
            }
        }

        /// <summary>
        /// Converts the engine's raw outputs into the result fields. DSSS and OFDM fill separate
        /// sets and set the other set to NaN; OFDM also computes spectral flatness, copies traces
        /// and, for 11ax, rebuilds the per-RU user table.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            WlanEvmMeasEngine theMeasEngine = (WlanEvmMeasEngine)this.mMeasEngine;
            // Reset first, so any path that does not reach the flatness calculation leaves the
            // verdict at "not evaluated".
            m_spectralFlatnessPassFail = -1;
            // Bitwise-ORed in, so integrity flags already on the descriptor are kept.
            this.mMeasurementIntegrity |= theMeasEngine.Integrity;
            // Amplitude correction in dB, added to every power result below.
            double acqAmpCorr = AnalysisStep.AcqAmpCorr;

            if (theMeasEngine.Integrity == IntegrityResult.INTEGRITY_OK)
            {
                if (m_radioStd == Agilent.SA.Types.ListSequencerRadioStandard.DSSS)
                {
                    this.DsssFreqErrResult = theMeasEngine.FreqErrWlan;
                    // Multiplied by 1e6 to give the ppm the formatter shows.
                    this.DsssChipClkErrResult = (theMeasEngine.ChipClockErr) * (1e+6);
                    double IqOffsetResultInDb;
                    double CarrSuppressionResultInDb;
                    // A positive IQ offset becomes dB, and carrier suppression is −9 minus that dB
                    // value; for example 0.001 gives −30 dB and 21 dB. Zero or a negative value
                    // makes both NaN.
                    if (theMeasEngine.IqOffsetWlan > 0)
                    {
                        IqOffsetResultInDb = 10.0 * Math.Log10(theMeasEngine.IqOffsetWlan);
                        CarrSuppressionResultInDb = -9 - IqOffsetResultInDb;
                    }
                    else
                    {
                        IqOffsetResultInDb = Double.NaN;
                        CarrSuppressionResultInDb = Double.NaN;
                    }

                    this.DsssIqOffsetResult = IqOffsetResultInDb;
                    this.DsssCarrSuppressionResult = CarrSuppressionResultInDb;
                    this.DsssRmsEvmResult = theMeasEngine.RmsEvmWlan;
                    this.DsssPeakEvmResult = theMeasEngine.PeakEvmWlan;
                    this.DsssPeakEvmIndexResult = theMeasEngine.PeakEvmIndexWlan;
                    this.DsssQuadErrResult = theMeasEngine.QuadErrWlan;
                    this.DsssGainImbResult = theMeasEngine.GainImblanceWlan;
                    // Converted as an amplitude ratio (20·log10), and only when positive.
                    if (this.DsssGainImbResult > 0)
                    {
                        this.DsssGainImbResult = 20 * Math.Log10(this.DsssGainImbResult);
                    }
                    this.DsssAvgBurstPowerResult = theMeasEngine.AvgPwrWlan;
                    if (this.DsssAvgBurstPowerResult > 0)
                    {
                        // dBm = 10·log10(P) + ActiveInput.GetVoltsSqToDbm() + acqAmpCorr, rounded
                        // through float; a non-positive engine value is stored unconverted.
                        this.DsssAvgBurstPowerResult = (float)(10 * Math.Log10(DsssAvgBurstPowerResult) + ActiveInput.GetVoltsSqToDbm()) + (float)acqAmpCorr;
                    }
                    this.DsssPeakBurstPowerResult = theMeasEngine.PeakPwrWlan;
                    if (this.DsssPeakBurstPowerResult > 0)
                    {
                        this.DsssPeakBurstPowerResult = (float)(10 * Math.Log10(DsssPeakBurstPowerResult) + ActiveInput.GetVoltsSqToDbm()) + (float)acqAmpCorr;
                    }
                    this.DsssRmsMagErrResult = theMeasEngine.RmsMagErrWlan;
                    this.DsssPeakMagErrResult = theMeasEngine.PeakMagErrWlan;
                    this.DsssPeakMagErrIndexResult = theMeasEngine.PeakMagErrIndexWlan;
                    this.DsssRmsPhaseErrResult = theMeasEngine.RmsPhaseErrWlan;
                    this.DsssPeakPhaseErrResult = theMeasEngine.PeakPhaseErrWlan;
                    this.DsssPeakPhaseErrIndexResult = theMeasEngine.PeakPhaseErrIndexWlan;
                    this.DssschipPeakEvmResult = theMeasEngine.Chip1000EvmPeakWlan;
                    this.DsssDataRateResult = theMeasEngine.DataRateWlan;
                    this.DsssActutalResultLenResult = theMeasEngine.ActutalResultLen;
                    this.WlanOctetsResult = theMeasEngine.WlanOctets;
                    // Clears the OFDM readings so that formatting for another standard cannot show
                    // stale values.
                    this.FreqErrResult = Double.NaN;
                    this.SymClkErrResult = Double.NaN;
                    this.IqOffsetResult = Double.NaN;
                    this.RmsEvmResult = Double.NaN;
                    this.PeakEvmResult = Double.NaN;
                    this.PeakEvmIndexResult = Double.NaN;
                    this.GainImbResult = Double.NaN;
                    this.QuadErrorResult = Double.NaN;
                    this.AvgBurstPowerResult = Double.NaN;
                    this.PeakBurstPowerResult = Double.NaN;
                    this.PilotEvmResult = Double.NaN;
                    this.DataEvmResult = Double.NaN;
                }
                else
                {
                    // OFDM path: the same dB, dBm and ppm conversions, each applied only to a
                    // positive engine value.
                    this.FreqErrResult = theMeasEngine.RmsFreqErrInHz;
                    this.SymClkErrResult = (theMeasEngine.SymbolClockError) * (1e+6);
                    this.IqOffsetResult = theMeasEngine.IqOffset;
                    if (this.IqOffsetResult > 0)
                    {
                        this.IqOffsetResult = 10 * Math.Log10(this.IqOffsetResult);
                    }
                    this.RmsEvmResult = theMeasEngine.RmsEvm;
                    if (this.RmsEvmResult > 0)
                    {
                        this.RmsEvmResult = (float)(20 * Math.Log10(this.RmsEvmResult) - 40);
                    }
                    this.PeakEvmResult = theMeasEngine.PeakEvm;
                    if (this.PeakEvmResult > 0)
                    {
                        this.PeakEvmResult = (float)(20 * Math.Log10(this.PeakEvmResult) - 40);
                    }
                    this.PeakEvmIndexResult = theMeasEngine.PeakEvmIndex;
                    this.GainImbResult = theMeasEngine.IqGainImb;
                    if (this.GainImbResult > 0)
                    {
                        this.GainImbResult = 20 * Math.Log10(GainImbResult);
                    }
                    this.QuadErrorResult = theMeasEngine.IqQuadErr;
                    this.AvgBurstPowerResult = theMeasEngine.AverageBurstPower;
                    if (this.AvgBurstPowerResult > 0)
                    {
                        this.AvgBurstPowerResult = (float)(10 * Math.Log10(AvgBurstPowerResult) + ActiveInput.GetVoltsSqToDbm()) + (float)acqAmpCorr;
                    }
                    this.PeakBurstPowerResult = theMeasEngine.PeakBurstPower;
                    if (this.PeakBurstPowerResult > 0)
                    {
                        this.PeakBurstPowerResult = (float)(10 * Math.Log10(PeakBurstPowerResult) + ActiveInput.GetVoltsSqToDbm()) + (float)acqAmpCorr;
                    }
                    // Raw data rates are stored for each family; the formatter and getters choose
                    // among them by m_radioStd.
                    this.DataRateResult = theMeasEngine.DataRate;
                    this.N_Ac_DataRateResult = theMeasEngine.N_Ac_DataRate;
                    this.Ax_DataRateResult = theMeasEngine.Ax_DataRate;
                    this.ActuralResultLenResult = theMeasEngine.AcActutalResultLen;
                    this.PilotEvmResult = theMeasEngine.PilotRmsEvm;
                    if (this.PilotEvmResult > 0)
                    {
                        this.PilotEvmResult = (float)(20 * Math.Log10(this.PilotEvmResult) - 40);
                    }
                    this.DataEvmResult = theMeasEngine.DataRmsEvm;
                    if (this.DataEvmResult > 0)
                    {
                        this.DataEvmResult = (float)(20 * Math.Log10(this.DataEvmResult) - 40);
                    }
                    this.ActuralModeFormatResult = theMeasEngine.ActuralModeFormat;
                    this.McsIndexResult = theMeasEngine.McsIndex;
                    // Created lazily because ClearFlatnessTrace may have nulled it after the
                    // previous capture.
                    if (m_flatnessTraceV == null)
                    {
                        m_flatnessTraceV = new ArraySegmentEx<float>();
                    }
                    m_flatnessTraceV.KeepAlive = true;
                    
                    // Only N_MIMO_20 reports PSDU bytes and symbol count; -999 makes DataLength
                    // and SymbolLength show "---" elsewhere.
                    if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20)
                    {
                        this.NumPsduBytesResult = theMeasEngine.numPdsuBytes;
                        this.NumSymbolsResult = theMeasEngine.numSymbols;
                    }
                    else
                    {
                        this.NumPsduBytesResult = -999;
                        this.NumSymbolsResult = -999;
                    }
                    
                    // prepare the trace and call CalculateSpectralFlatness
                    if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20 ||
                        m_radioStd == ListSequencerRadioStandard.N_MIMO_40 ||
                        m_radioStd == ListSequencerRadioStandard.N1206MG_OFDM ||
                        m_radioStd == ListSequencerRadioStandard.OFDM_11AG)
                    {
                        // The 11a/g and N-MIMO standards take the flatness input from
                        // EqualizationFreqResponseV and all others from AcEqFreqErrV. The buffer
                        // is reallocated only when its length changes, and CopyFrom then fills it.
                        if (m_flatnessTraceV.MaxLength != theMeasEngine.EqualizationFreqResponseV.Length)
                        {
                            AllocSegment(m_flatnessTraceV, theMeasEngine.EqualizationFreqResponseV.Length);
                        }
                        m_flatnessTraceV.CopyFrom(theMeasEngine.EqualizationFreqResponseV);
                    }
                    else
                    {
                        if (m_flatnessTraceV.MaxLength != theMeasEngine.AcEqFreqErrV.Length)
                        {
                            AllocSegment(m_flatnessTraceV, theMeasEngine.AcEqFreqErrV.Length);
                        }
                        m_flatnessTraceV.CopyFrom(theMeasEngine.AcEqFreqErrV);
                    }

                    // clear DSSS/OFDM results
                    this.DsssFreqErrResult = Double.NaN;
                    this.DsssChipClkErrResult = Double.NaN;
                    this.DsssIqOffsetResult = Double.NaN;
                    this.DsssCarrSuppressionResult = Double.NaN;
                    this.DsssRmsEvmResult = Double.NaN;
                    this.DsssPeakEvmResult = Double.NaN;
                    this.DsssQuadErrResult = Double.NaN;
                    this.DsssAvgBurstPowerResult = Double.NaN;
                    this.DsssPeakBurstPowerResult = Double.NaN;
                    this.DsssRmsMagErrResult = Double.NaN;
                    this.DsssPeakMagErrResult = Double.NaN;
                    this.DsssRmsPhaseErrResult = Double.NaN;
                    this.DsssPeakPhaseErrResult = Double.NaN;
                    this.DsssPeakPhaseErrIndexResult = Double.NaN;
                    this.DssschipPeakEvmResult = Double.NaN;
                    this.DsssGainImbResult = Double.NaN;
                    this.WlanOctetsResult = -999;

                    ///calculate the spectral flatness in measumentdescriptor level
                    this.m_spectralFlatnessPassFail = Convert.ToDouble(CalculateSpectralFlatness(m_flatnessTraceV) == false);

                    // The flatness verdict above is 1 whenever CalculateSpectralFlatness returns
                    // false, including when the trace length does not fit the radio format. The
                    // per-symbol EVM trace is then copied, and the array is reallocated only when
                    // its length changes.
                    if ((m_evmSymbolTrace == null) || (m_evmSymbolTrace.Length != theMeasEngine.EvmSymbolTraceV.Length))
                    {
                        m_evmSymbolTrace = new float[theMeasEngine.EvmSymbolTraceV.Length];
                    }
                    theMeasEngine.EvmSymbolTraceV.CopyTo(m_evmSymbolTrace);

                    // With one average, the buffer is released at once; this must come after the
                    // flatness calculation because ClearFlatnessTrace nulls m_flatnessTraceV.
                    if (AnalysisStep.AverageCount == 1)
                    {
                        ClearFlatnessTrace();
                    }

                    // get corrected results
                    m_cpeMax = theMeasEngine.cpe;
                    // Max and Avg both take the single engine value.
                    m_cpeAvg = theMeasEngine.cpe;
                    m_cpeDegreeMax = theMeasEngine.cpeDegree;
                    m_cpeDegreeAvg = theMeasEngine.cpeDegree;
                    m_timeOffset = theMeasEngine.timeOffset;
                    m_peDuration = theMeasEngine.peDuration;
                    m_axMode = theMeasEngine.axMode;

                    m_Ofdm11acStdMode = theMeasEngine.stdMode;

                    m_MaxInBandEmissionMax = theMeasEngine.MaxInBandEmission;
                    m_MaxInBandEmissionAvg = theMeasEngine.MaxInBandEmission;
                    m_AvgInBandEmissionMax = theMeasEngine.AvgInBandEmission;
                    m_AvgInBandEmissionAvg = theMeasEngine.AvgInBandEmission;
                    m_MaxInBandEmissionRuIdx = theMeasEngine.MaxInBandEmissionRuIdx;
                    m_MaxInBandEmissionSymbolIdx = theMeasEngine.MaxInBandEmissionSymbolIdx;

                    // 11ax only: rebuild the per-RU user table and copy the HE-SIG-B bits.
                    // AX_80_80 is included here, although GetRadioInfo does not list it.
                    if (m_radioStd == ListSequencerRadioStandard.AX_20 ||
                        m_radioStd == ListSequencerRadioStandard.AX_40 ||
                        m_radioStd == ListSequencerRadioStandard.AX_80 ||
                        m_radioStd == ListSequencerRadioStandard.AX_80_80 ||
                        m_radioStd == ListSequencerRadioStandard.AX_160)
                    {   
                        //userinfo for ofdm 11ax

                        m_axActiveRuIndex = theMeasEngine.ActiveRuIndex;
                        // Reallocated only when the engine's row count changes; the raw engine
                        // layout is copied in first because GetAxRmsEvmLimit reads it.
                        if ((mUserInfo == null) || (mUserInfo.Length != theMeasEngine.UserInfoV.Length))
                        {
                            mUserInfo = new float[theMeasEngine.UserInfoV.Length];
                        }
                        theMeasEngine.UserInfoV.CopyTo(this.mUserInfo);
                        // Every row of both the raw and the combined table is 20 floats wide,
                        // matching the 20 members of UserInfoElementUI.
                        int nColOfAxUserInfo = 20;  
                        // A table shorter than one row, such as a single -999 marker, is left as
                        // copied and gets no rebuilt rows.
                        if (this.mUserInfo.Length >= nColOfAxUserInfo)
                        {
                            int nRowOfAxUserInfo = this.mUserInfo.Length / nColOfAxUserInfo;
                            // A new float array is zero-filled, so any column not written below
                            // stays 0, including EvmFailStatus when there are no limits.
                            float[] AxCombinedUserInfo = new float[nRowOfAxUserInfo * nColOfAxUserInfo];
                            // Must run after m_Ofdm11acStdMode, m_axActiveRuIndex and the raw
                            // mUserInfo copy above, because it reads all three; it returns one
                            // limit per row, or null to skip the limit check.
                            double[] LimitAxRmsEvmArray = GetAxRmsEvmLimit(); //If it's NULL, it means no limit check.
                            ArraySegmentEx<float> sigABitArray = theMeasEngine.Ofdm11axHESigABitV;
                            // Gives 20, 40, 80 or 160 MHz; this picks the subcarrier offset
                            // applied to each row below.
                            double bandwidthFromSigA = GetBandwidthFromHESigA(sigABitArray, this.m_Ofdm11acStdMode);
                            for (int ruIndex = 0; ruIndex < nRowOfAxUserInfo; ruIndex++)
                            {
                                // Raw columns 0–3 (STAID, Nsts, TxBeamforming, MCS) keep their
                                // positions. The last CopyTo argument is the count, and the two
                                // before it are the source and destination offsets, as the
                                // trailing comments show.
                                theMeasEngine.UserInfoV.CopyTo(AxCombinedUserInfo, ruIndex * nColOfAxUserInfo, ruIndex * nColOfAxUserInfo, 4); //0,1,2,3
                                int mcs = (int)mUserInfo[ruIndex * nColOfAxUserInfo + 3];
                                // Column 4 is inserted from the MCS, so raw columns 4–10 move one
                                // place right to combined columns 5–11.
                                AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 4] = GetModTypeFromMcs(mcs); //4
                                theMeasEngine.UserInfoV.CopyTo(AxCombinedUserInfo, ruIndex * nColOfAxUserInfo + 4, ruIndex * nColOfAxUserInfo + 5, 7); //5,6,7,8,9,10,11
                                // EvmFailStatus is 0 when the row's EVM (column 11) is at or below
                                // its limit and 1 otherwise. A row left at the zero default by
                                // GetAxRmsEvmLimit therefore passes only if its EVM is at most 0.
                                if (LimitAxRmsEvmArray != null)
                                {
                                    if (AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 11] <= LimitAxRmsEvmArray[ruIndex])
                                    {
                                        AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 12] = 0.0f; //EvmFailStatus 
                                    }
                                    else
                                    {
                                        AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 12] = 1.0f; //EvmFailStatus
                                    }
                                }
                                // Ax_DataRate must hold at least one entry for each row, or this
                                // index throws.
                                AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 13] = (float)this.m_ax_dataRateResult[ruIndex]; //Data Rate
                                // Raw columns 11–14 become combined columns 14–17.
                                theMeasEngine.UserInfoV.CopyTo(AxCombinedUserInfo, ruIndex * nColOfAxUserInfo + 11, ruIndex * nColOfAxUserInfo + 14, 4); //14,15,16,17
                                // Raw column 9, the row's power, is copied into both PowerMax and
                                // PowerMin; the same raw column was moved to column 10 (Power)
                                // above.
                                theMeasEngine.UserInfoV.CopyTo(AxCombinedUserInfo, ruIndex * nColOfAxUserInfo + 9, ruIndex * nColOfAxUserInfo + 18, 1); //18
                                theMeasEngine.UserInfoV.CopyTo(AxCombinedUserInfo, ruIndex * nColOfAxUserInfo + 9, ruIndex * nColOfAxUserInfo + 19, 1); //19
                                // Columns 10, 18 and 19 hold powers in dB, so the acquisition
                                // correction is added to each of them.
                                AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 10] = AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 10] + (float)acqAmpCorr;
                                AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 18] = AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 18] + (float)acqAmpCorr;
                                AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 19] = AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 19] + (float)acqAmpCorr;

                                // -999 marks IQ impairment columns that are not measured; the
                                // CarrIQEstimation variable is read again for every row.
                                double iqGainImb = -999;
                                double iqQuadErr = -999;
                                bool carrIQ = (bool)m_Variables["CarrIQEstimation"].Value;
                                if (carrIQ)
                                {
                                    iqGainImb = AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 15];
                                    // A negative gain imbalance becomes -999; otherwise it is
                                    // converted with 20·log10, so a zero gives negative infinity.
                                    if (iqGainImb < 0)
                                    {
                                        iqGainImb = -999;
                                    }
                                    else
                                    {
                                        iqGainImb = 20 * Math.Log10(iqGainImb);
                                    }
                                    AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 15] = (float)iqGainImb;

                                    // Works on column 17, which UserInfoElementUI names
                                    // IQTimingSkewError: a negative value becomes -999 and any
                                    // other is multiplied by 1e12. Column 16 is left as copied.
                                    iqQuadErr = AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 17];
                                    if (iqQuadErr < 0)
                                    {
                                        iqQuadErr = -999;
                                    }
                                    else
                                    {
                                        iqQuadErr = iqQuadErr * 1e12;
                                    }
                                    AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 17] = (float)iqQuadErr;
                                }
                                else
                                {
                                    // With estimation off, all three IQ columns read -999.
                                    AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 15] = -999;
                                    AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 16] = -999;
                                    AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 17] = -999;
                                }

                                // The offsets 245, 489, 1001 and 2025 halve to 122, 244, 500 and
                                // 1012, the same half-widths MaxSubCarr lists for AX_20, AX_40,
                                // AX_80 and AX_160.
                                int shifterBits = 0;
                                if (bandwidthFromSigA < 40e6)
                                {
                                    shifterBits = 245;
                                }
                                else if (bandwidthFromSigA < 80e6)
                                {
                                    shifterBits = 489;
                                }
                                else if (bandwidthFromSigA < 160e6)
                                {
                                    shifterBits = 1001;
                                }
                                else
                                {
                                    shifterBits = 2025;
                                }
                                // Converts 0-based start and stop positions into signed subcarrier
                                // numbers. For 20 MHz, (245 − 1) / 2 = 122, so position 0 becomes
                                // −122 and position 244 becomes 122.
                                AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 8] = AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 8] - (shifterBits - 1) / 2;   //startSubCarrierIndex
                                AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 9] = AxCombinedUserInfo[ruIndex * nColOfAxUserInfo + 9] - (shifterBits - 1) / 2;   //stopSubCarrierIndex
                            }
                            // The combined layout replaces the raw rows in mUserInfo.
                            AxCombinedUserInfo.CopyTo(this.mUserInfo, 0);
                        }

                        // HESIG-B
                        if ((m_ofdm11axSigBBit1 == null) || (m_ofdm11axSigBBit1.Length != theMeasEngine.Ofdm11axHESigBBitV1.Length))
                        {
                            // Both HE-SIG-B bit arrays are resized only when their lengths change
                            // and are then copied from the engine.
                            m_ofdm11axSigBBit1 = new float[theMeasEngine.Ofdm11axHESigBBitV1.Length];
                        }
                        if ((m_ofdm11axSigBBit2 == null) || (m_ofdm11axSigBBit2.Length != theMeasEngine.Ofdm11axHESigBBitV2.Length))
                        {
                            m_ofdm11axSigBBit2 = new float[theMeasEngine.Ofdm11axHESigBBitV2.Length];
                        }
                        theMeasEngine.Ofdm11axHESigBBitV1.CopyTo(this.m_ofdm11axSigBBit1);
                        theMeasEngine.Ofdm11axHESigBBitV2.CopyTo(this.m_ofdm11axSigBBit2);
                    }
                }
            }
            else
            {
                // When integrity is not OK, both DSSS and OFDM readings become NaN, so every
                // formatted result shows "---".
                this.FreqErrResult = Double.NaN;
                this.SymClkErrResult = Double.NaN;
                this.IqOffsetResult = Double.NaN;
                this.RmsEvmResult = Double.NaN;
                this.PeakEvmResult = Double.NaN;
                this.PeakEvmIndexResult = Double.NaN;
                this.GainImbResult = Double.NaN;
                this.QuadErrorResult = Double.NaN;
                this.AvgBurstPowerResult = Double.NaN;
                this.PeakBurstPowerResult = Double.NaN;
                this.PilotEvmResult = Double.NaN;
                this.DataEvmResult = Double.NaN;

                this.DsssFreqErrResult = Double.NaN;
                this.DsssChipClkErrResult = Double.NaN;
                this.DsssIqOffsetResult = Double.NaN;
                this.DsssCarrSuppressionResult = Double.NaN;
                this.DsssRmsEvmResult = Double.NaN;
                this.DsssPeakEvmResult = Double.NaN;
                this.DsssQuadErrResult = Double.NaN;
                this.DsssAvgBurstPowerResult = Double.NaN;
                this.DsssPeakBurstPowerResult = Double.NaN;
                this.DsssRmsMagErrResult = Double.NaN;
                this.DsssPeakMagErrResult = Double.NaN;
                this.DsssRmsPhaseErrResult = Double.NaN;
                this.DsssPeakPhaseErrResult = Double.NaN;
                this.DsssPeakPhaseErrIndexResult = Double.NaN;
                this.DssschipPeakEvmResult = Double.NaN;
                this.DsssGainImbResult = Double.NaN;
            }
        }

        /// <summary>
        /// Left empty; the amplitude correction is already added in CollectResultsFromMeasEngine
        /// from AnalysisStep.AcqAmpCorr.
        /// </summary>
        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
        }

        /// <summary>
        /// Resets the readings through the same routine the constructors use.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Returns a display string with units for a result selector. A value that NotAvailable
        /// rejects becomes a "---" placeholder carrying the same unit, and a selector with no case
        /// here throws ApplicationException.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string result = null;

            IFormatProvider formatVal = EngineeringFormatter.Default;

            // The integer is cast to ListSequencerWLANEVMResults, so a number with no matching
            // case reaches the default branch.
            switch ((ListSequencerWLANEVMResults)resultNumber)
            {
                case ListSequencerWLANEVMResults.FreqErr:
                    // Measurements shared by DSSS and OFDM choose their field by m_radioStd,
                    // because only one of the two sets holds values after collection.
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(DsssFreqErrResult) ? "--- Hz" : string.Format(formatVal, "{0:A4}Hz", DsssFreqErrResult));
                    }
                    else
                    {
                        result = (NotAvailable(FreqErrResult) ? "--- Hz" : string.Format(formatVal, "{0:A4}Hz", FreqErrResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.SymbolClockErr:
                    // Symbol clock error comes only from the OFDM set and chip clock error only
                    // from the DSSS set, so each shows "---" under the other standard.
                    result = (NotAvailable(SymClkErrResult) ? "--- ppm" : string.Format(formatVal, "{0:A4}ppm", SymClkErrResult));
                    break;

                case ListSequencerWLANEVMResults.ChipClockErr:
                    result = (NotAvailable(DsssChipClkErrResult) ? "--- ppm" : string.Format(formatVal, "{0:A4}ppm", DsssChipClkErrResult));
                    break;

                case ListSequencerWLANEVMResults.IQOffset:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(DsssIqOffsetResult) ? "--- dB" : string.Format(formatVal, "{0:A4}dB", DsssIqOffsetResult));
                    }
                    else
                    {
                        result = (NotAvailable(IqOffsetResult) ? "--- dB" : string.Format(formatVal, "{0:A4}dB", IqOffsetResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.CarrierSuppression:
                    result = (NotAvailable(DsssCarrSuppressionResult) ? "--- dB" : string.Format(formatVal, "{0:A4}dB", DsssCarrSuppressionResult));
                    break;

                // DSSS EVM is shown in percent as the engine gives it, while OFDM EVM is shown in
                // dB because collection converted it.
                case ListSequencerWLANEVMResults.RMSEVM:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(DsssRmsEvmResult) ? "--- %" : string.Format(formatVal, "{0:A4}%", DsssRmsEvmResult));
                    }
                    else
                    {
                        result = (NotAvailable(RmsEvmResult) ? "--- dB" : string.Format(formatVal, "{0:A4}dB", RmsEvmResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.PeakEVM:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(DsssPeakEvmResult) ? "--- %" : string.Format(formatVal, "{0:A4}%", DsssPeakEvmResult));
                    }
                    else
                    {
                        result = (NotAvailable(PeakEvmResult) ? "--- dB" : string.Format(formatVal, "{0:A4}dB", PeakEvmResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.Chips1kPeakEVM:
                    result = (NotAvailable(DssschipPeakEvmResult) ? "--- %" : string.Format(formatVal, "{0:A4}%", DssschipPeakEvmResult));
                    break;

                case ListSequencerWLANEVMResults.IQGainImbalance:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(DsssGainImbResult) ? "--- dB" : string.Format(formatVal, "{0:A4}dB", DsssGainImbResult));
                    }
                    else
                    {
                        result = (NotAvailable(GainImbResult) ? "--- dB" : string.Format(formatVal, "{0:A4}dB", GainImbResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.IQQuadErr:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(DsssQuadErrResult) ? "--- deg" : string.Format(formatVal, "{0:A4}deg", DsssQuadErrResult));
                    }
                    else
                    {
                        result = (NotAvailable(QuadErrorResult) ? "--- deg" : string.Format(formatVal, "{0:A4}deg", QuadErrorResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.FreqErrPassFail:
                    // -1 shows "---", 0 shows "Pass", and any other value shows "Fail".
                    result = (m_freqErroPassFail == -1 ? "---" : (0 == m_freqErroPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.SymbolClockErrPassFail:
                    result = (m_symbolClockErrorPassFail == -1 ? "---" : (0 == m_symbolClockErrorPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.ChipClockErrPassFail:
                    result = (m_chipClockErrorPassFail == -1 ? "---" : (0 == m_chipClockErrorPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.IQOffsetPassFail:
                    result = (m_iqOffsetPassFail == -1 ? "---" : (0 == m_iqOffsetPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.SpectralFlatnessPassFail:
                    result = (m_spectralFlatnessPassFail == -1 ? "---" : (0 == m_spectralFlatnessPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.CarrierSuppressionPassFail:
                    result = (m_rfCarrSuppressPassFail == -1 ? "---" : (0 == m_rfCarrSuppressPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.RMSEVMPassFail:
                    result = (m_rmsEvmPassFail == -1 ? "---" : (0 == m_rmsEvmPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.Chips1kPeakEVMPassFail:
                    result = (m_chipsEvmPassFail == -1 ? "---" : (0 == m_chipsEvmPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.Overall_PassFail:
                    result = (mMeasOverallPassFail == -1 ? "---" : (0 == mMeasOverallPassFail ? "Pass" : "Fail"));
                    break;

                case ListSequencerWLANEVMResults.DataRate:
                    // The DSSS rate is divided by 1e6 to give Mbps; the N and AC rates are shown
                    // unscaled.
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable((m_dsssDataRateResult / 1e+6)) ? "--- Mbps" : string.Format(formatVal, "{0:A4}Mbps", m_dsssDataRateResult / 1e+6));
                    }
                    else if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20 || m_radioStd == ListSequencerRadioStandard.N_MIMO_40)
                    {
                        result = (NotAvailable(m_dataRateResult) ? "--- Mbps" : string.Format(formatVal, "{0:A4}Mbps", m_dataRateResult));
                    }
                    else if (m_radioStd == ListSequencerRadioStandard.N_AC_20 || m_radioStd == ListSequencerRadioStandard.N_AC_40 ||
                            m_radioStd == ListSequencerRadioStandard.N_AC_20_NONHT || m_radioStd == ListSequencerRadioStandard.N_AC_40_NONHT ||
                            m_radioStd == ListSequencerRadioStandard.N_AC_80 || m_radioStd == ListSequencerRadioStandard.N_AC_160)
                    {
                        result = (NotAvailable(m_n_ac_dataRateResult) ? "--- Mbps" : string.Format(formatVal, "{0:A4}Mbps", m_n_ac_dataRateResult));
                    }
                    else
                    {
                        // Every standard not handled above reports 11ax rates: HE_MU and a missing
                        // rate array show "---", and otherwise the first RU's rate is shown.
                        if (m_Ofdm11acStdMode == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_MU)
                        {
                            result = "--- Mbps";
                        }
                        else
                        {
                            if (m_ax_dataRateResult != null)
                            {
                                result = (NotAvailable(m_ax_dataRateResult[0]) ? "--- Mbps" : string.Format(formatVal, "{0:A4}Mbps", m_ax_dataRateResult[0]));
                            }
                            else
                            {
                                result = "--- Mbps";
                            }                                    
                        }
                    }
                    break;

                case ListSequencerWLANEVMResults.AverageBurstPower:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(m_dsssAvgBurstPowerResult) ? "--- dBm" : string.Format(formatVal, "{0:A4}dBm", m_dsssAvgBurstPowerResult));
                    }
                    else
                    {
                        result = (NotAvailable(m_avgBurstPowerResult) ? "--- dBm" : string.Format(formatVal, "{0:A4}dBm", m_avgBurstPowerResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.PeakBurstPower:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(m_dsssPeakBurstPowerResult) ? "--- dBm" : string.Format(formatVal, "{0:A4}dBm", m_dsssPeakBurstPowerResult));
                    }
                    else
                    {
                        result = (NotAvailable(m_peakBurstPowerResult) ? "--- dBm" : string.Format(formatVal, "{0:A4}dBm", m_peakBurstPowerResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.DataLength:
                    // DataLength is filled only for DSSS (octets) and N_MIMO_20 (PSDU bytes);
                    // every other standard returns null.
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = (NotAvailable(m_wlanOctetsResult) ? "--- Bytes" : string.Format(formatVal, "{0:A4}Bytes", m_wlanOctetsResult));
                    }
                    else if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20)
                    {
                        result = (NotAvailable(m_numPsduBytesResult) ? "--- Bytes" : string.Format(formatVal, "{0:A4}Bytes", m_numPsduBytesResult));
                    }
                    break;

                case ListSequencerWLANEVMResults.SymbolLength:
                    // Only N_MIMO_20 sets this result; every other standard returns null.
                    if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20)
                    {
                        result = (NotAvailable(m_numSymbolsResult) ? "--- Symbols" : string.Format(formatVal, "{0:A4}Symbols", m_numSymbolsResult));
                    }
                    break;

                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                                                    "Unexpected ListSequencerWLANTxpowerResults selector value {0}", resultNumber));
            }

            return (result);
        }

        /// <summary>
        /// Returns the numeric value for a result selector with the same DSSS/OFDM routing as the
        /// formatter. It starts from NaN, so a case that assigns nothing, such as DataLength for
        /// other standards, returns NaN.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double result = Double.NaN;

            switch ((ListSequencerWLANEVMResults)resultNumber)
            {
                case ListSequencerWLANEVMResults.FreqErr:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = DsssFreqErrResult;
                    }
                    else
                    {
                        result = FreqErrResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.SymbolClockErr:
                    result = SymClkErrResult;
                    break;

                case ListSequencerWLANEVMResults.ChipClockErr:
                    result = DsssChipClkErrResult;
                    break;

                case ListSequencerWLANEVMResults.IQOffset:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = DsssIqOffsetResult;
                    }
                    else
                    {
                        result = IqOffsetResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.CarrierSuppression:
                    result = DsssCarrSuppressionResult;
                    break;

                case ListSequencerWLANEVMResults.RMSEVM:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = DsssRmsEvmResult;
                    }
                    else
                    {
                        result = RmsEvmResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.PeakEVM:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = DsssPeakEvmResult;
                    }
                    else
                    {
                        result = PeakEvmResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.Chips1kPeakEVM:
                    result = DssschipPeakEvmResult;
                    break;

                case ListSequencerWLANEVMResults.IQGainImbalance:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = DsssGainImbResult;
                    }
                    else
                    {
                        result = GainImbResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.IQQuadErr:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = DsssQuadErrResult;
                    }
                    else
                    {
                        result = QuadErrorResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.FreqErrPassFail:
                    // Pass/fail results are returned as their raw -1/0/1 codes.
                    result = m_freqErroPassFail;
                    break;

                case ListSequencerWLANEVMResults.SymbolClockErrPassFail:
                    result = m_symbolClockErrorPassFail;
                    break;

                case ListSequencerWLANEVMResults.ChipClockErrPassFail:
                    result = m_chipClockErrorPassFail;
                    break;

                case ListSequencerWLANEVMResults.IQOffsetPassFail:
                    result = m_iqOffsetPassFail;
                    break;

                case ListSequencerWLANEVMResults.SpectralFlatnessPassFail:
                    result = m_spectralFlatnessPassFail;
                    break;

                case ListSequencerWLANEVMResults.CarrierSuppressionPassFail:
                    result = m_rfCarrSuppressPassFail;
                    break;

                case ListSequencerWLANEVMResults.RMSEVMPassFail:
                    result = m_rmsEvmPassFail;
                    break;

                case ListSequencerWLANEVMResults.Chips1kPeakEVMPassFail:
                    result = m_chipsEvmPassFail;
                    break;

                case ListSequencerWLANEVMResults.Overall_PassFail:
                    result = mMeasOverallPassFail;
                    break;

                case ListSequencerWLANEVMResults.DataRate:
                    // The same rate sources as the formatter; 11ax returns -999 for HE_MU or a
                    // missing rate array.
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = m_dsssDataRateResult / 1e+6;
                    }
                    else if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20 || m_radioStd == ListSequencerRadioStandard.N_MIMO_40)
                    {
                        result = m_dataRateResult;
                    }
                    else if (m_radioStd == ListSequencerRadioStandard.N_AC_20 || m_radioStd == ListSequencerRadioStandard.N_AC_40 ||
                            m_radioStd == ListSequencerRadioStandard.N_AC_20_NONHT || m_radioStd == ListSequencerRadioStandard.N_AC_40_NONHT ||
                            m_radioStd == ListSequencerRadioStandard.N_AC_80 || m_radioStd == ListSequencerRadioStandard.N_AC_160)
                    {
                        result = m_n_ac_dataRateResult;
                    }
                    else
                    {
                        //The HE-MU Data Rate measurement is not supported for now, so just return -999.
                        if (m_Ofdm11acStdMode == WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_MU)
                        {
                            result = -999;
                        }
                        else
                        {
                            if (m_ax_dataRateResult != null)
                            {
                                result = m_ax_dataRateResult[0];
                            }
                            else
                            {
                                result = -999;
                            }
                        }
                    }
                    break;

                case ListSequencerWLANEVMResults.AverageBurstPower:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = m_dsssAvgBurstPowerResult;
                    }
                    else
                    {
                        result = m_avgBurstPowerResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.PeakBurstPower:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = m_dsssPeakBurstPowerResult;
                    }
                    else
                    {
                        result = m_peakBurstPowerResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.DataLength:
                    if (m_radioStd == ListSequencerRadioStandard.DSSS)
                    {
                        result = m_wlanOctetsResult;
                    }
                    else if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20)
                    {
                        result = m_numPsduBytesResult;
                    }
                    break;

                case ListSequencerWLANEVMResults.MaxInBandEmissionAvg:
                    // These 11ax and OFDM extras are served only numerically; the formatter has no
                    // case for them and would throw.
                    result = m_MaxInBandEmissionAvg;
                    break;

                case ListSequencerWLANEVMResults.MaxInBandEmissionMax:
                    result = m_MaxInBandEmissionMax;
                    break;

                case ListSequencerWLANEVMResults.MaxInBandEmissionRuIdx:
                    result = m_MaxInBandEmissionRuIdx;
                    break;

                case ListSequencerWLANEVMResults.MaxInBandEmissionSymbolIdx:
                    result = m_MaxInBandEmissionSymbolIdx;
                    break;

                case ListSequencerWLANEVMResults.CPEAvg:
                    result = m_cpeAvg;
                    break;

                case ListSequencerWLANEVMResults.CPEMax:
                    result = m_cpeMax;
                    break;

                case ListSequencerWLANEVMResults.CPEDegreeAvg:
                    result = m_cpeDegreeAvg;
                    break;

                case ListSequencerWLANEVMResults.CPEDegreeMax:
                    result = m_cpeDegreeMax;
                    break;

                case ListSequencerWLANEVMResults.TimeOffset:
                    result = m_timeOffset;
                    break;

                case ListSequencerWLANEVMResults.PEDuration:
                    result = m_peDuration;
                    break;

                case ListSequencerWLANEVMResults.AxMode:
                    result = m_axMode;
                    break;

                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                                                    "Unexpected WlanEvmResults selector value {0}", resultNumber));
            }

            return (result);
        }

        /// <summary>
        /// Left empty: this class does not combine results across measurements.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
        }

        /// <summary>
        /// Copies the settings for the current m_modeName from the variable store into the engine.
        /// Each lookup needs the variable to exist with the exact boxed type. It always returns
        /// true, so the measurement always runs.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool doMeas = true;

            // An as-cast: if mMeasEngine were some other type, it would give null and the next
            // line would throw.
            WlanEvmMeasEngine theMeasEngine = this.mMeasEngine as WlanEvmMeasEngine;
            theMeasEngine.EnableBebopMFG = this.m_enableBebopMFG;

            /////////////////////////////////////////////////////////////////////
            //MFG part
            theMeasEngine.ModeName = m_modeName;
            theMeasEngine.RadioStd = m_radioStd;
            // Legacy OFDM settings go into the engine's non-prefixed properties.
            if (m_modeName == WlanModAccuracyBebopHandler.ModeName.OFDM)
            {
                theMeasEngine.DataModAuto = (bool)m_Variables["ofdmDataModAuto"].Value;
                theMeasEngine.DataModFmtIn = (WlanModAccuracyBebopHandler.DataModFmt)m_Variables["ofdmDataModFmtIn"].Value;
                theMeasEngine.DoBurstSearching = (bool)m_Variables["DoBurstSearching"].Value;
                theMeasEngine.EqTraining = (WlanModAccuracyBebopHandler.EqTraininType)m_Variables["ofdmEqTraining"].Value;
                theMeasEngine.GuardIntervalLength = (float)m_Variables["ofdmGuardIntervalLength"].Value;
                theMeasEngine.MaximumResultLength = (int)m_Variables["ofdmMaximumResultLength"].Value;
                theMeasEngine.MeasInterval = (int)m_Variables["ofdmMeasInt"].Value;
                theMeasEngine.MeasOffset = (int)m_Variables["ofdmMeasOffset"].Value;
                theMeasEngine.MirrorFreq = (bool)m_Variables["ofdmMirrorFreq"].Value;
                theMeasEngine.ResultLengthAuto = (bool)m_Variables["ofdmResultLengthAuto"].Value;
                theMeasEngine.ResLenIn = (int)m_Variables["ofdmResultLengthIn"].Value;
                theMeasEngine.OfdmStd = (WlanModAccuracyBebopHandler.OfdmStd)m_Variables["ofdmStd"].Value;
                theMeasEngine.SubcarrierIndex = (int)m_Variables["ofdmSubcarrierIndex"].Value;
                theMeasEngine.SubcarrierSel = (WlanModAccuracyBebopHandler.SubCarSelType)m_Variables["ofdmSubcarrierSelect"].Value;
                theMeasEngine.SubcarrierSpacing = (float)m_Variables["ofdmSubcarrierSpacing"].Value;
                theMeasEngine.SymTimeAdj = (float)m_Variables["ofdmSymbolTimeAdjust"].Value;
                theMeasEngine.OfdmSyncType = (WlanModAccuracyBebopHandler.SyncType)m_Variables["ofdmSyncType"].Value;
                theMeasEngine.TrkAmp = (bool)m_Variables["ofdmTrkAmp"].Value;
                theMeasEngine.TrkPhase = (bool)m_Variables["ofdmTrkPhase"].Value;
                theMeasEngine.TrkTiming = (bool)m_Variables["ofdmTrkTiming"].Value;
                theMeasEngine.UndoEq = (bool)m_Variables["ofdmUndoEq"].Value;
            }
            else if (m_modeName == WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC)
            {
                // The 11n/ac block reads the same variable names as legacy OFDM and adds more, but
                // writes them into the engine's Ac-prefixed properties.
                theMeasEngine.AcDataModSel = (WlanModAccuracyBebopHandler.BurstInfoSel)m_Variables["fofdmDataModSel"].Value; ;
                theMeasEngine.AcDataModFmt = (WlanModAccuracyBebopHandler.DataModFmt)m_Variables["ofdmDataModFmtIn"].Value;
                theMeasEngine.AcBurstMode = (bool)m_Variables["DoBurstSearching"].Value;
                theMeasEngine.AcEqTraining = (WlanModAccuracyBebopHandler.EqTraininType)m_Variables["ofdmEqTraining"].Value;
                theMeasEngine.AcGuardInterval = (float)m_Variables["ofdmGuardIntervalLength"].Value;
                theMeasEngine.AcGuardIntervalSel = (WlanModAccuracyBebopHandler.BurstInfoSel)m_Variables["ofdmGuardIntervalSel"].Value;
                theMeasEngine.AcMaximumResultLength = (int)m_Variables["ofdmMaximumResultLength"].Value;
                theMeasEngine.AcMeasInterval = (int)m_Variables["ofdmMeasInt"].Value;
                theMeasEngine.AcMeasOffset = (int)m_Variables["ofdmMeasOffset"].Value;
                theMeasEngine.AcMirrorFreq = (bool)m_Variables["ofdmMirrorFreq"].Value;
                theMeasEngine.AcResLenIn = (int)m_Variables["ofdmResultLengthIn"].Value;
                theMeasEngine.NFromStg = (bool)m_Variables["ofdmFromHTSIG"].Value;
                theMeasEngine.AcResultLengthAuto = (bool)m_Variables["ofdmResultLengthAuto"].Value;
                theMeasEngine.AcFftLength = (int)m_Variables["ofdmFFTLength"].Value;
                theMeasEngine.AcSubcarrierNum = (int)m_Variables["ofdmSubcarrierIndex"].Value;
                theMeasEngine.AcSubcarrierSel = (WlanModAccuracyBebopHandler.SubCarSelType)m_Variables["ofdmSubcarrierSelect"].Value;
                theMeasEngine.AcSubcarrierSpacing = (float)m_Variables["ofdmSubcarrierSpacing"].Value;
                theMeasEngine.AcSymTimeAdj = (float)m_Variables["ofdmSymbolTimeAdjust"].Value;
                theMeasEngine.AcSymTimeAdjSel = (int)m_Variables["ofdmSymbolTimeAdjustSel"].Value;
                theMeasEngine.AcTrkAmp = (bool)m_Variables["ofdmTrkAmp"].Value;
                theMeasEngine.AcTrkPhase = (bool)m_Variables["ofdmTrkPhase"].Value;
                theMeasEngine.AcUndoEq = (bool)m_Variables["ofdmUndoEq"].Value;
                theMeasEngine.AcTrkTiming = (bool)m_Variables["ofdmTrkTiming"].Value;
                theMeasEngine.AcCompensation = (bool)m_Variables["ofdmIQCompensation"].Value;
                theMeasEngine.AcIqGainImbalanceCompensation = (bool)m_Variables["ofdmIqGainImbalanceCompensation"].Value;
                theMeasEngine.AcIqQuadErrorCompensation = (bool)m_Variables["ofdmIqQuadratureErrorCompensation"].Value;
                theMeasEngine.AcIqTimingSkewCompensation = (bool)m_Variables["ofdmIqTimingSkewCompensation"].Value;
                theMeasEngine.AcFreqSync = (int)m_Variables["ofdm11acFreqSync"].Value;
                theMeasEngine.AcUserSel = (int)m_Variables["ofdm11acUserSel"].Value;
                theMeasEngine.AcSmoothEqFiltState = (bool)m_Variables["ofdmSmoothEqFiltState"].Value;
                theMeasEngine.AcSmoothEqFiltLen = (int)m_Variables["ofdmSmoothEqFiltLen"].Value;
                theMeasEngine.AcEqUseLLtf = (bool)m_Variables["ofdmEqUseLLtf"].Value;
                theMeasEngine.AcSymClkErrComp = (bool)m_Variables["ofdmSymClkErrComp"].Value;
                theMeasEngine.OfdmCarrIQEst = (bool)m_Variables["CarrIQEstimation"].Value;
            }
            else if (m_modeName == WlanModAccuracyBebopHandler.ModeName.OFDM11AX)
            {
                // The 11ax block repeats the 11n/ac settings, except the OfdmCarrIQEst line, which
                // it sets at its end, and adds the HE-specific fields.
                theMeasEngine.AcDataModSel = (WlanModAccuracyBebopHandler.BurstInfoSel)m_Variables["fofdmDataModSel"].Value; ;
                theMeasEngine.AcDataModFmt = (WlanModAccuracyBebopHandler.DataModFmt)m_Variables["ofdmDataModFmtIn"].Value;
                theMeasEngine.AcBurstMode = (bool)m_Variables["DoBurstSearching"].Value;
                theMeasEngine.AcEqTraining = (WlanModAccuracyBebopHandler.EqTraininType)m_Variables["ofdmEqTraining"].Value;
                theMeasEngine.AcGuardInterval = (float)m_Variables["ofdmGuardIntervalLength"].Value;
                theMeasEngine.AcGuardIntervalSel = (WlanModAccuracyBebopHandler.BurstInfoSel)m_Variables["ofdmGuardIntervalSel"].Value;
                theMeasEngine.AcMaximumResultLength = (int)m_Variables["ofdmMaximumResultLength"].Value;
                theMeasEngine.AcMeasInterval = (int)m_Variables["ofdmMeasInt"].Value;
                theMeasEngine.AcMeasOffset = (int)m_Variables["ofdmMeasOffset"].Value;
                theMeasEngine.AcMirrorFreq = (bool)m_Variables["ofdmMirrorFreq"].Value;
                theMeasEngine.AcResLenIn = (int)m_Variables["ofdmResultLengthIn"].Value;
                theMeasEngine.NFromStg = (bool)m_Variables["ofdmFromHTSIG"].Value;
                theMeasEngine.AcResultLengthAuto = (bool)m_Variables["ofdmResultLengthAuto"].Value;
                theMeasEngine.AcFftLength = (int)m_Variables["ofdmFFTLength"].Value;
                theMeasEngine.AcSubcarrierNum = (int)m_Variables["ofdmSubcarrierIndex"].Value;
                theMeasEngine.AcSubcarrierSel = (WlanModAccuracyBebopHandler.SubCarSelType)m_Variables["ofdmSubcarrierSelect"].Value;
                theMeasEngine.AcSubcarrierSpacing = (float)m_Variables["ofdmSubcarrierSpacing"].Value;
                theMeasEngine.AcSymTimeAdj = (float)m_Variables["ofdmSymbolTimeAdjust"].Value;
                theMeasEngine.AcSymTimeAdjSel = (int)m_Variables["ofdmSymbolTimeAdjustSel"].Value;
                theMeasEngine.AcTrkAmp = (bool)m_Variables["ofdmTrkAmp"].Value;
                theMeasEngine.AcTrkPhase = (bool)m_Variables["ofdmTrkPhase"].Value;
                theMeasEngine.AcUndoEq = (bool)m_Variables["ofdmUndoEq"].Value;
                theMeasEngine.AcTrkTiming = (bool)m_Variables["ofdmTrkTiming"].Value;
                theMeasEngine.AcCompensation = (bool)m_Variables["ofdmIQCompensation"].Value;
                theMeasEngine.AcIqGainImbalanceCompensation = (bool)m_Variables["ofdmIqGainImbalanceCompensation"].Value;
                theMeasEngine.AcIqQuadErrorCompensation = (bool)m_Variables["ofdmIqQuadratureErrorCompensation"].Value;
                theMeasEngine.AcIqTimingSkewCompensation = (bool)m_Variables["ofdmIqTimingSkewCompensation"].Value;
                theMeasEngine.AcFreqSync = (int)m_Variables["ofdm11acFreqSync"].Value;
                theMeasEngine.AcUserSel = (int)m_Variables["ofdm11acUserSel"].Value;
                theMeasEngine.AcSmoothEqFiltState = (bool)m_Variables["ofdmSmoothEqFiltState"].Value;
                theMeasEngine.AcSmoothEqFiltLen = (int)m_Variables["ofdmSmoothEqFiltLen"].Value;
                theMeasEngine.AcEqUseLLtf = (bool)m_Variables["ofdmEqUseLLtf"].Value;
                theMeasEngine.AcSymClkErrComp = (bool)m_Variables["ofdmSymClkErrComp"].Value;
                theMeasEngine.AxRuAllocationAutoDetect = (bool)m_Variables["Ofdm11axRuAllocation"].Value;
                theMeasEngine.AxHELTFMode = (int)m_Variables["Ofdm11axHELTFMode"].Value;
                // Maps HE-LTF mode 3 to selector 2, mode 4 to selector 0, and every other mode to
                // 1.
                if (theMeasEngine.AxHELTFMode == 3)    //2xLTF + 0.8us GI
                {
                    theMeasEngine.AxHELTFModeSel = 2;
                }
                else if (theMeasEngine.AxHELTFMode == 4)   //4xLTF + 0.8us GI
                {
                    theMeasEngine.AxHELTFModeSel = 0;
                }
                else
                {
                    theMeasEngine.AxHELTFModeSel = 1;
                }
                theMeasEngine.AxIsR80M = (bool)m_Variables["Ofdm11axIsR80M"].Value;
                theMeasEngine.AxSIGBSymbols = (int)m_Variables["Ofdm11axSigBNums"].Value;
                theMeasEngine.HESubcarrierSpacing = (float)m_Variables["Ofdm11axDataSubcarSpacing"].Value;
                // The per-RU arrays are passed to the engine by reference, not copied.
                theMeasEngine.AxRuSizeV = (float[])m_Variables["Ofdm11axRuSizeV"].Value;
                theMeasEngine.AxRuStateV = (bool[])m_Variables["Ofdm11axRuActV"].Value;
                theMeasEngine.AxnumOfUsersPerRuV = (float[])m_Variables["Ofdm11axRuUserV"].Value;
                theMeasEngine.AxNumOfTxChainsPerRuV = (float[])m_Variables["Ofdm11axRuInChanV"].Value;
                theMeasEngine.AxNumOfStsPerUserV = (float[])m_Variables["Ofdm11axRuUserNstsV"].Value;
                theMeasEngine.AxModulationFormatPerUserV = (float[])m_Variables["Ofdm11axRuUserModFmtV"].Value;
                theMeasEngine.AxMcsPerUserV = (float[])m_Variables["Ofdm11axRuUserMcsV"].Value;
                theMeasEngine.OfdmCarrIQEst = (bool)m_Variables["CarrIQEstimation"].Value;
            }
            else
            {
                // Any mode name other than the three OFDM ones configures the DSSS demodulator.
                theMeasEngine.DsssDoBurstSearching = (bool)m_Variables["DoBurstSearching"].Value;
                theMeasEngine.DsssChipRate = (float)m_Variables["DsssChipRate"].Value;
                theMeasEngine.DsssClockAdjust = (float)m_Variables["DsssClockAdjust"].Value;
                theMeasEngine.DsssDataModAuto = (bool)m_Variables["DsssDataModAuto"].Value;
                theMeasEngine.DsssDataModFmtIn = (WlanModAccuracyBebopHandler.DsssDataModFormat)m_Variables["DsssDataModFmtIn"].Value;
                theMeasEngine.DsssDescramble = (WlanModAccuracyBebopHandler.DescrType)m_Variables["DsssDescramble"].Value;
                theMeasEngine.DsssEqFilt = (bool)m_Variables["DsssEqFilter"].Value;
                theMeasEngine.DsssEqFiltLen = (int)m_Variables["DsssEqFiltLen"].Value;
                theMeasEngine.DsssRefFilter = (WlanModAccuracyBebopHandler.RefFilterType)m_Variables["DsssRefFilter"].Value;
                theMeasEngine.DsssEqFiltAlpha = (float)m_Variables["DsssEqFiltAlpha"].Value;
                theMeasEngine.DsssMeasInterval = (int)m_Variables["DsssMeasInterval"].Value;
                theMeasEngine.DsssMeasOffset = (int)m_Variables["DsssMeasOffset"].Value;
                theMeasEngine.DsssMirrorFreq = (bool)m_Variables["DsssMirrorFreq"].Value;
                theMeasEngine.DsssMeasFilter = (WlanModAccuracyBebopHandler.MeasFilterType)m_Variables["DsssMeasFilter"].Value;
                theMeasEngine.DsssResLenIn = (int)m_Variables["DsssResLenIn"].Value;
                theMeasEngine.DsssResultLengthAuto = (bool)m_Variables["DsssResultLengthAuto"].Value;
                theMeasEngine.DsssResLenMax = (int)m_Variables["DsssResLenMax"].Value;
                theMeasEngine.DsssTrkPhase = (bool)m_Variables["DsssTrkPhase"].Value;
                theMeasEngine.DsssTrkPhaseLen = (int)m_Variables["DsssTrkPhaseLen"].Value;
            }

            return (doMeas);
        }

        public override bool CalculatePassFailTestResults()
        {
            // Each verdict is reset to -1, so a check that does not run for this standard shows
            // "---".
            WlanEvmMeasEngine theMeasEngine = (WlanEvmMeasEngine)this.mMeasEngine;
            // initialize pass fail results
            m_chipClockErrorPassFail = -1;
            m_symbolClockErrorPassFail = -1;
            m_rfCarrSuppressPassFail = -1;
            m_rmsEvmPassFail = -1;
            m_chipsEvmPassFail = -1;
            m_iqOffsetPassFail = -1;
            m_freqErroPassFail = -1;

            // When limits are off, passFlag stays true, the method returns false, and
            // mMeasOverallPassFail is left as it was.
            bool passFlag = true;
            if (this.m_wlanEvm_limitOn)
            {
                if (m_radioStd == ListSequencerRadioStandard.DSSS)
                {
                    // Each flag starts true and is set false when its check fails, so passFlag
                    // ends true only if every check passes.
                    bool chipClkFailed = true;
                    bool rmsEvmFailed = true;
                    bool chipsEvmFailed = true;
                    bool carrSuppFailed = true;
                    bool freqErrorFailed = true;

                    // Fractional frequency error: 24 kHz at 2.412 GHz is about 9.95e-6. A NaN
                    // result fails this and every other comparison below, because comparisons with
                    // NaN are false.
                    if (Math.Abs((float)(DsssFreqErrResult / m_frequency)) <= m_limitFreqError)
                    {
                        m_freqErroPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        freqErrorFailed = false;
                        m_freqErroPassFail = Convert.ToDouble(true);
                    }

                    // DSSS EVM stays in percent, so m_limitRmsEvm is a percent limit.
                    if ((float)DsssRmsEvmResult <= m_limitRmsEvm)
                    {
                        m_rmsEvmPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        rmsEvmFailed = false;
                        m_rmsEvmPassFail = Convert.ToDouble(true);
                    }

                    if ((float)DssschipPeakEvmResult <= m_limitChipsEvm)
                    {
                        m_chipsEvmPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        chipsEvmFailed = false;
                        m_chipsEvmPassFail = Convert.ToDouble(true);
                    }

                    // Carrier suppression passes only when strictly above its limit; in the 21 dB
                    // example above, a limit of 15 passes.
                    if ((float)DsssCarrSuppressionResult > m_limitRfCarrSuppress)
                    {
                        m_rfCarrSuppressPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        carrSuppFailed = false;
                        m_rfCarrSuppressPassFail = Convert.ToDouble(true);
                    }

                    // DSSS chip rate is 27.5 MHZ
                    if (Math.Abs((float)DsssChipClkErrResult) <= m_limitChipClockError)
                    {
                        m_chipClockErrorPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        chipClkFailed = false;
                        m_chipClockErrorPassFail = Convert.ToDouble(true);
                    }

                    // The overall verdict is stored as 0 for pass and 1 for fail; the method
                    // returns true when something failed.
                    passFlag = (chipClkFailed && rmsEvmFailed && chipsEvmFailed && carrSuppFailed && freqErrorFailed);
                    mMeasOverallPassFail = Convert.ToDouble((passFlag == false));
                }
                else
                {
                    // Same convention as the DSSS flags. Here carrSuppFailed tracks the IQ offset
                    // check.
                    bool rmsEvmFailed = true;
                    bool carrSuppFailed = true;
                    bool freqErrorFailed = true;
                    bool symbolClockFailed = true;

                    if (Math.Abs((float)(FreqErrResult / m_frequency)) <= m_limitFreqError)
                    {
                        m_freqErroPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        freqErrorFailed = false;
                        m_freqErroPassFail = Convert.ToDouble(true);
                    }

                    // Legacy and N-MIMO standards pick their limit by data rate; every other
                    // standard picks it by the engine's MCS index and standard code.
                    if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20 ||
                        m_radioStd == ListSequencerRadioStandard.N_MIMO_40 ||
                        m_radioStd == ListSequencerRadioStandard.N1206MG_OFDM ||
                        m_radioStd == ListSequencerRadioStandard.OFDM_11AG)
                    {
                        double mimoRate = DataRateResult;
                        // The rate is truncated to int, so 36.0 selects the 36 Mbps limit and 5.5
                        // becomes 5, which falls through to the 54 Mbps limit.
                        m_ofdmRmsEvmLimit = ComputeLimitRmsEvm11ag((int)mimoRate);
                    }
                    else
                    {
                        int mcsIndex = theMeasEngine.McsIndex;
                        m_ofdmRmsEvmLimit = ComputeLimitRmsEvm11n(mcsIndex, m_radioStd);
                    }

                    // The limit is in dB; a limit of 0 passes any EVM at or below 0 dB, and -999
                    // fails almost any EVM.
                    if ((float)RmsEvmResult <= m_ofdmRmsEvmLimit)
                    {
                        m_rmsEvmPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        rmsEvmFailed = false;
                        m_rmsEvmPassFail = Convert.ToDouble(true);
                    }

                    if ((float)IqOffsetResult <= m_limitIQOffset)
                    {
                        m_iqOffsetPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        carrSuppFailed = false;
                        m_iqOffsetPassFail = Convert.ToDouble(true);
                    }

                    // Symbol clock error is compared as an absolute ppm value.
                    if (Math.Abs((float)SymClkErrResult) <= m_limitSymbolClockError)
                    {
                        m_symbolClockErrorPassFail = Convert.ToDouble(false);
                    }
                    else
                    {
                        symbolClockFailed = false;
                        m_symbolClockErrorPassFail = Convert.ToDouble(true);
                    }

                    // OFDM also needs the flatness verdict to be exactly 0; a -1 (not evaluated)
                    // counts as a failure here.
                    passFlag = (rmsEvmFailed && carrSuppFailed && freqErrorFailed && symbolClockFailed && (m_spectralFlatnessPassFail == 0));

                    mMeasOverallPassFail = Convert.ToDouble(passFlag == false);
                    
                }
            }

            return (!passFlag);
        }

        /// <summary>
        /// Maps the radio standard, refined by the engine's standard code and MCS, to a
        /// RadioFormatInfoType index into MaxSubCarr, Segment1SubCarr and Segment2SubCarr.
        /// </summary>
        private int GetRadioInfo()
        {
            WlanEvmMeasEngine theMeasEngine = (WlanEvmMeasEngine)this.mMeasEngine;
            if (m_radioStd == ListSequencerRadioStandard.N_MIMO_20 || m_radioStd == ListSequencerRadioStandard.N_MIMO_40)
            {
                return (int)RadioFormatInfoType.AG_OR_N_20_LEGACY;
            }
            else if (m_radioStd == ListSequencerRadioStandard.N_AC_20 || m_radioStd == ListSequencerRadioStandard.N_AC_20_NONHT)
            {
                // Standard code 0 from the engine selects the legacy 20 MHz layout; any other code
                // selects N_AC_20.
                int stdMode = (int)theMeasEngine.Ofdm11acStd;

                if (0 != stdMode)
                {
                    return (int)RadioFormatInfoType.N_AC_20;
                }
                else
                {
                    return (int)RadioFormatInfoType.AG_OR_N_20_LEGACY;
                }
            }
            else if (m_radioStd == ListSequencerRadioStandard.N_AC_40 || m_radioStd == ListSequencerRadioStandard.N_AC_40_NONHT)
            {
                int mcsIndex = theMeasEngine.McsIndex;
                int stdMode = (int)theMeasEngine.Ofdm11acStd;

                // MCS 32 or standard code 5 selects the 40 MHz non-HT/MCS32 layout.
                if (mcsIndex == 32 || stdMode == 5)
                {
                    return (int)RadioFormatInfoType.N_AC_40_NONHT_OR_MCS32;
                }
                else
                {
                    return (int)RadioFormatInfoType.N_AC_40;
                }
            }
            else if (m_radioStd == ListSequencerRadioStandard.N_AC_80)
            {
                int stdMode = (int)theMeasEngine.Ofdm11acStd;

                if (stdMode == 11)
                {
                    return (int)RadioFormatInfoType.AC_80_NONHT;
                }
                else
                {
                    return (int)RadioFormatInfoType.AC_80;
                }
            }
            else if (m_radioStd == ListSequencerRadioStandard.N_AC_160)
            {
                int stdMode = (int)theMeasEngine.Ofdm11acStd;

                if (stdMode == 11)
                {
                    return (int)RadioFormatInfoType.AC_160_NONHT;
                }
                else
                {
                    return (int)RadioFormatInfoType.AC_160;
                }
            }
            else if (m_radioStd == ListSequencerRadioStandard.AX_20)
            {
                return (int)RadioFormatInfoType.AX_20;
            }
            else if (m_radioStd == ListSequencerRadioStandard.AX_40)
            {
                return (int)RadioFormatInfoType.AX_40;
            }
            else if (m_radioStd == ListSequencerRadioStandard.AX_80)
            {
                return (int)RadioFormatInfoType.AX_80;
            }
            else if (m_radioStd == ListSequencerRadioStandard.AX_160)
            {
                return (int)RadioFormatInfoType.AX_160;
            }
            else
            {
                // Any standard not listed above, including DSSS, OFDM_11AG, N1206MG_OFDM and
                // AX_80_80, maps to index 0.
                return (int)RadioFormatInfoType.AG_OR_N_20_LEGACY;
            }
        }

        /// <summary>
        /// Picks the legacy limit by exact data rate: 6, 9, 12, 18, 24, 36 and 48 each have their
        /// own limit, and every other value gets the 54 Mbps limit.
        /// </summary>
        private double ComputeLimitRmsEvm11ag(int dataRate)
        {
            double limit = 0.0;
            if (dataRate == 6)
            {
                limit = m_limit6MRmsEvm;
            }
            else if (dataRate == 9)
            {
                limit = m_limit9MRmsEvm;
            }
            else if (dataRate == 12)
            {
                limit = m_limit12MRmsEvm;
            }
            else if (dataRate == 18)
            {
                limit = m_limit18MRmsEvm;
            }
            else if (dataRate == 24)
            {
                limit = m_limit24MRmsEvm;
            }
            else if (dataRate == 36)
            {
                limit = m_limit36MRmsEvm;
            }
            else if (dataRate == 48)
            {
                limit = m_limit48MRmsEvm;
            }
            else
            {
                limit = m_limit54MRmsEvm;
            }

            return limit;
        }

        /// <summary>
        /// Returns an RMS EVM limit in dB for an MCS. Some standard codes give 0, and an MCS
        /// outside every table keeps the -999 starting value; the last branch starts from 0
        /// instead.
        /// </summary>
        private double ComputeLimitRmsEvm11n(int mcsIndex, ListSequencerRadioStandard radioStd)
        {
            double myLimit = -999;

            WlanEvmMeasEngine theMeasEngine = (WlanEvmMeasEngine)this.mMeasEngine;
            WlanModAccuracyBebopHandler.Ofdm11nStd Ofdm11acStd = theMeasEngine.Ofdm11acStd;
            // For N_AC_20/40, standard code 0 or Std80211n40DL gives limit 0.
            if (radioStd == ListSequencerRadioStandard.N_AC_20 || radioStd == ListSequencerRadioStandard.N_AC_40)
            {
                if (0 == Ofdm11acStd || Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40DL)
                {
                    myLimit = 0;
                }
                else
                {
                    if (mcsIndex < 32)
                    {
                        int modValue;
                        // The MCS modulo 8 picks the modulation and coding: MCS 13 gives remainder
                        // 5, which selects the 64QAM rate 2/3 limit. A negative MCS gives a
                        // negative remainder, matches no case, and keeps -999.
                        int nssForAc80M = Math.DivRem(mcsIndex, 8, out modValue);
                        if (modValue == 0)
                        {
                            myLimit = m_limitBpskR1B2RmsEvm;
                        }
                        else if (modValue == 1)
                        {
                            myLimit = m_limitQpskR1B2RmsEvm;
                        }
                        else if (modValue == 2)
                        {
                            myLimit = m_limitQpskR3B4RmsEvm;
                        }
                        else if (modValue == 3)
                        {
                            myLimit = m_limit16QamR1B2RmsEvm;
                        }
                        else if (modValue == 4)
                        {
                            myLimit = m_limit16QamR3B4RmsEvm;
                        }
                        else if (modValue == 5)
                        {
                            myLimit = m_limit64QamR2B3RmsEvm;
                        }
                        else if (modValue == 6)
                        {
                            myLimit = m_limit64QamR3B4RmsEvm;
                        }
                        else if (modValue == 7)
                        {
                            myLimit = m_limit64QamR5B6RmsEvm;
                        }
                    }
                    else if (mcsIndex == 32)
                    {
                        // MCS 32 uses the BPSK rate 1/2 limit; MCS above 32 keeps -999.
                        myLimit = m_limitBpskR1B2RmsEvm;
                    }
                }
            }
            else if (Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac160DL ||
                        Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac80DL ||
                        Ofdm11acStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40DL ||
                        0 == Ofdm11acStd)
            {
                // For other radios, the 160 and 80 MHz DL codes, Std80211n40DL and code 0 all give
                // limit 0.
                myLimit = 0;
            }
            else
            {
                // Direct MCS table: 0–9 each have a limit, and 10, 11 or any other value leave 0.
                myLimit = 0;
                if (mcsIndex == 0)
                {
                    myLimit = m_limitBpskR1B2RmsEvm;
                }
                else if (mcsIndex == 1)
                {
                    myLimit = m_limitQpskR1B2RmsEvm;
                }
                else if (mcsIndex == 2)
                {
                    myLimit = m_limitQpskR3B4RmsEvm;
                }
                else if (mcsIndex == 3)
                {
                    myLimit = m_limit16QamR1B2RmsEvm;
                }
                else if (mcsIndex == 4)
                {
                    myLimit = m_limit16QamR3B4RmsEvm;
                }
                else if (mcsIndex == 5)
                {
                    myLimit = m_limit64QamR2B3RmsEvm;
                }
                else if (mcsIndex == 6)
                {
                    myLimit = m_limit64QamR3B4RmsEvm;
                }
                else if (mcsIndex == 7)
                {
                    myLimit = m_limit64QamR5B6RmsEvm;
                }
                else if (mcsIndex == 8)
                {
                    myLimit = m_limit256QamR3B4RmsEvm;
                }
                else if (mcsIndex == 9)
                {
                    myLimit = m_limit256QamR5B6RmsEvm;
                }
                else if ((mcsIndex == 10) || (mcsIndex == 11))
                {
                    myLimit = 0;
                }
            }
            return myLimit;
        }

        /// <summary>
        /// Measures how flat the equalizer response is. It converts each subcarrier's I/Q pair to a
        /// magnitude, takes the average magnitude over segment 1 as a dB reference, and checks the
        /// relative dB values of segment 1 against the A limits and segment 2 against the B limits.
        /// It returns false when the trace length does not fit the format or when any value falls
        /// outside its band, and it writes m_flatnessTrace as it goes.
        /// </summary>
        public bool CalculateSpectralFlatness(ArraySegmentEx<float> iqArray)
        {
            // This index must match the table row layout; GetRadioInfo and the static tables
            // follow the RadioFormatInfoType order.
            int radioIndex = GetRadioInfo();
            int len = iqArray.Length;

            // Flatness trace must hold an I/Q pair for every subcarrier from -MaxSubCarr to +MaxSubCarr
            if (len != 2 * (MaxSubCarr[radioIndex] * 2 + 1))
            {
                return false;
            }

            // For the legacy layout, MaxSubCarr is 26, so 53 subcarriers (−26 to 26) need a
            // 106-float trace; subcarrier k is stored at index k + 26.
            float[] flatnessPowLinearVals = new float[len / 2];
            float[] mycopyOfForLoopFlatnessVals = new float[len / 2];
            m_flatnessTrace = new float[len / 2];
            // Each magnitude is √(I² + Q²), stored both as a linear value and in dB; a zero
            // magnitude gives negative infinity in dB, which then fails the lower limit.
            for (int iloop = 0; iloop < len; iloop += 2)
            {
                double gain = Math.Sqrt(iqArray[iloop] * iqArray[iloop] + iqArray[iloop + 1] * iqArray[iloop + 1]);
                flatnessPowLinearVals[iloop / 2] = (float)gain;
                mycopyOfForLoopFlatnessVals[iloop / 2] = (float)(20.0 * Math.Log10(gain));
            }

            double rmsAvg = 0.0;
            int rmsCounter = 0;
            // The segment tables hold inclusive [start, end] pairs of signed subcarrier numbers,
            // so each loop steps by two.
            int segment1Loops = Segment1SubCarr[radioIndex].Length;

            // Sums the linear magnitudes over every segment 1 pair; for the legacy layout, −16..−1
            // and 1..16 give 32 subcarriers, and if all are 1.0 the reference is 0 dB.
            for (int iloop = 0; iloop < segment1Loops; iloop += 2)
            {
                int start = Segment1SubCarr[radioIndex][iloop] + MaxSubCarr[radioIndex];
                int end = Segment1SubCarr[radioIndex][iloop + 1] + MaxSubCarr[radioIndex];
                for (int jloop = start; jloop < end + 1; jloop++)
                {
                    rmsAvg = rmsAvg + flatnessPowLinearVals[jloop];
                    rmsCounter++;
                }
            }

            // average over the first segment
            double rmsAvgDB = 20 * Math.Log10(rmsAvg / rmsCounter);

            // The reference is 20·log10 of the average linear magnitude, not an average of the dB
            // values.
            double flatnessDbRef = 0.0;
            bool isFlat = true;
            // Fills the gaps between consecutive segment 1 pairs, which are not checked against
            // any limit. For the legacy layout, the only gap starts at −1 + 26 + 1 = 26 and stops
            // before 1 + 26 = 27, so only subcarrier 0 is written.
            for (int iloop = 1; iloop < segment1Loops - 1; iloop += 2)
            {
                int start = Segment1SubCarr[radioIndex][iloop] + MaxSubCarr[radioIndex] + 1;
                int end = Segment1SubCarr[radioIndex][iloop + 1] + MaxSubCarr[radioIndex];
                for (int jloop = start; jloop < end; jloop++)
                {
                    // now get relative value
                    flatnessDbRef = mycopyOfForLoopFlatnessVals[jloop] - rmsAvgDB;
                    m_flatnessTrace[jloop] = (float)flatnessDbRef;
                }
            }

            // compute max & min values of each segment
            double maxVal = -999;
            // The ±999 starting values are replaced by the first subcarrier in each segment, since
            // every table row has at least one pair.
            double minVal = 999;
            double maxVal2 = -999;
            double minVal2 = 999;

            // The A limits apply to segment 1 and the B limits to segment 2; both are relative to
            // the same segment 1 reference.
            float segALowerlimit = m_lowerLimitA;
            float segBLowerlimit = m_lowerLimitB;
            float segAUpperlimit = m_upperLimitA;
            float segBUpperlimit = m_upperLimitB;
            //check malVal against upper limit and minVal against lower limit
            for (int iloop = 0; iloop < segment1Loops; iloop += 2)
            {
                int start = Segment1SubCarr[radioIndex][iloop] + MaxSubCarr[radioIndex];
                int end = Segment1SubCarr[radioIndex][iloop + 1] + MaxSubCarr[radioIndex];
                for (int jloop = start; jloop < end + 1; jloop++)
                {
                    // now get relative value
                    flatnessDbRef = mycopyOfForLoopFlatnessVals[jloop] - rmsAvgDB;
                    m_flatnessTrace[jloop] = (float)flatnessDbRef;
                    if (flatnessDbRef > maxVal)
                    {
                        maxVal = flatnessDbRef;
                    }
                    if (flatnessDbRef < minVal)
                    {
                        minVal = flatnessDbRef;
                    }
                }
            }

            // Segment 1 fails if its lowest value is below the A lower limit or its highest is
            // above the A upper limit.
            if (minVal < segALowerlimit || maxVal > segAUpperlimit) isFlat = false;

            maxVal2 = -999;
            minVal2 = 999;

            {
                // Segment 2 goes through the same min/max scan, and its values are also written
                // into m_flatnessTrace.
                int lenSegment2SubCarr = Segment2SubCarr[radioIndex].Length;
                for (int iloop = 0; iloop < lenSegment2SubCarr; iloop += 2)
                {
                    int start = Segment2SubCarr[radioIndex][iloop] + MaxSubCarr[radioIndex];
                    int end = Segment2SubCarr[radioIndex][iloop + 1] + MaxSubCarr[radioIndex];
                    for (int jloop = start; jloop < end + 1; jloop++)
                    {
                        // now get relative value
                        flatnessDbRef = mycopyOfForLoopFlatnessVals[jloop] - rmsAvgDB;
                        if (flatnessDbRef > maxVal2)
                        {
                            maxVal2 = flatnessDbRef;
                        }
                        if (flatnessDbRef < minVal2)
                        {
                            minVal2 = flatnessDbRef;
                        }
                        m_flatnessTrace[jloop] = (float)flatnessDbRef;
                    }
                }
            }
            // Either segment going out of its band makes the whole trace not flat.
            if (minVal2 < segBLowerlimit || maxVal2 > segBUpperlimit) isFlat = false;

            return isFlat;
        }

        /// <summary>
        /// Gives back the flatness buffer after a single-average capture. It shrinks the buffer to
        /// zero, clears KeepAlive, and nulls the field so the next collection creates a new one.
        /// </summary>
        protected void ClearFlatnessTrace()
        {
            // Here release the memory when Average Count is 1.
            if (m_flatnessTraceV == null)
            {
                return;
            }
            m_flatnessTraceV.Resize(0);
            m_flatnessTraceV.KeepAlive = false;
            m_flatnessTraceV = null;
        }

        /// <summary>
        /// Half-width in subcarriers for each RadioFormatInfoType index; a trace holds 2·(2·n + 1)
        /// floats, for example 234 for n = 58.
        /// </summary>
        private static readonly int[] MaxSubCarr = {
            26,//AG_OR_N_20_LEGACY
            28,//N_AC_20
            58,//N_AC_40_NONHT_OR_MCS32
            58,//N_AC_40
            122,//AC_80_NONHT
            122,//AC_80
            250,//AC_160_NONHT
            250,//AC_160
            122,//AX_20
            244,//AX_40
            500,//AX_80
            1012,//AX_160
        };

        /// <summary>
        /// Segment 1 ranges for each format, as inclusive signed pairs. They are used both for the
        /// average reference and for the A limit check; the gaps between pairs are written to the
        /// trace but not checked.
        /// </summary>
        private static readonly int[][] Segment1SubCarr = {
            new int[] { -16, -1, 1, 16 },
            new int[] { -16, -1, 1, 16 },
            new int[] { -42, -33, -31, -6, 6, 31, 33, 42 },
            new int[] { -42, -2, 2, 42 },
            new int[] { -84, -70, -58, -33, -31, -6, 6, 31, 33, 58, 70, 84 },
            new int[] { -84, -2, 2, 84 },
            new int[] { -172, -161, -159, -134, -122, -97, -95, -70, -58, -44, 44, 58, 70, 95, 97, 122, 134, 159, 161, 172 },
            new int[] { -172, -130, -126, -44, 44, 126, 130, 172 },
            new int[] { -84, -2, 2, 84 },
            new int[] { -168, -3, 3, 168 },
            new int[] { -344, -3, 3, 344 },
            new int[] { -696, -515, -509, -166, 166, 509, 515, 696 },
        };

        /// <summary>
        /// Segment 2 ranges for each format, as inclusive signed pairs, checked against the B
        /// limits; every value lies within ±MaxSubCarr of the same row.
        /// </summary>
        private static readonly int[][] Segment2SubCarr = {
            new int[] { -26, -17, 17, 26 },
            new int[] { -28, -17, 17, 28 },
            new int[] { -58, -43, 43, 58 },
            new int[] { -58, -43, 43, 58 },
            new int[] { -122, -97, -95, -85, 85, 95, 97, 122 },
            new int[] { -122, -85, 85, 122 },
            new int[] { -250, -225, -223, -198, -186, -173, -43, -33, -31, -6, 6, 31, 33, 43, 173, 186, 198, 223, 225, 250 },
            new int[] { -250, -173, -43, -6, 6, 43, 173, 250 },
            new int[] { -122, -85, 85, 122 },
            new int[] { -244, -169, 169, 244 },
            new int[] { -500, -345, 345, 500 },
            new int[] { -1012, -697, -165, -12, 12, 165, 697, 1012 },
        };

        /// <summary>
        /// Maps an MCS to the modulation code used in column 4 of the 11ax user table; for example
        /// MCS 7 gives 3 (64QAM), and any MCS outside 0–11 gives 997.
        /// </summary>
        public static int GetModTypeFromMcs(int MCS)
        {
            int nMCS = MCS;
            int MOD = 0;  //0: BPSK, 1: QPSK, 2: 16QAM, 3: 64QAM, 4: 256QAM, 5: 1024QAM, 6: 4096QAM    

            switch (nMCS)
            {
                case 0:
                    MOD = 0;
                    break;
                case 1:
                case 2:
                    MOD = 1;
                    break;
                case 3:
                case 4:
                    MOD = 2;
                    break;
                case 5:
                case 6:
                case 7:
                    MOD = 3;
                    break;
                case 8:
                case 9:
                    MOD = 4;
                    break;
                case 10:
                case 11:
                    MOD = 5;
                    break;
                default:
                    MOD = 997;
                    break;
            }
            return MOD;
        }

        /// <summary>
        /// Builds one RMS EVM limit for each user-table row, reading the raw row layout, so it must
        /// run before the table is rebuilt. For every mode except HE_TRIG_BASED, each row's limit
        /// comes from the common array by that row's MCS; in HE_TRIG_BASED mode, only the active
        /// RU's row gets a limit.
        /// </summary>
        protected double[] GetAxRmsEvmLimit()
        {
            // A table holding just the single value -999 means there is nothing to check, and the
            // caller skips limit checks when null is returned.
            if ((mUserInfo.Length == 1) && (mUserInfo[0] == -999))
            {
                return null;
            }

            // The limit variables are loaded again here, so changes made after Prepare are picked
            // up.
            this.m_axTriggerBasedMCS = (int)m_Variables["AxTriggerBasedMCS"].Value;
            this.m_limitAxCommonRmsEvmArray = (double[])m_Variables["LimitAxCommonRmsEvmArray"].Value;
            this.m_limitAxTriggerBasedRmsEvmArray = (double[])m_Variables["LimitAxTriggerBasedRmsEvmArray"].Value;
            this.m_limitAxTriggerBasedMcs7RmsEvmArray = (double[])m_Variables["LimitAxTriggerBasedMcs7RmsEvmArray"].Value;
            m_maxPowerOfMcs7 = (double)m_Variables["MaxPowerOfMcs7"].Value;

            int nColOfAxUserInfo = 20;
            int numberOfStations = mUserInfo.Length / (nColOfAxUserInfo);

            // Zero-filled, so a row with no limit assigned, such as one with an out-of-range MCS
            // or any inactive RU in trigger-based mode, gets a limit of 0.
            double[] LimitAxRmsEvmArray = new double[numberOfStations];

            if (m_Ofdm11acStdMode != WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_TRIG_BASED)
            {
                for (int staID = 0; staID < numberOfStations; staID++)
                {
                    // MCS is column 3 in both the raw and the combined layout, so this index is
                    // valid before the rebuild.
                    int mcs = (int)mUserInfo[staID * nColOfAxUserInfo + (int)WlanEvmMeasurementDescriptor.UserInfoElementUI.MCS];
                    if (mcs >= 0 && mcs < this.m_limitAxCommonRmsEvmArray.Length)
                    {
                        LimitAxRmsEvmArray[staID] = this.m_limitAxCommonRmsEvmArray[mcs];
                    }
                }
            }
            else    //The below limit applies to 'I' ideal AP when in HE_TRIG_BASED mode
            {
                int mcs = m_axTriggerBasedMCS;
                // Power − 1 is raw column 9, the power column in the unshifted engine layout. For
                // example, active RU 2 reads index 2·20 + 9 = 49.
                float power = mUserInfo[m_axActiveRuIndex * nColOfAxUserInfo + (int)WlanEvmMeasurementDescriptor.UserInfoElementUI.Power - 1];
                if (mcs >= 0 && mcs < m_limitAxTriggerBasedMcs7RmsEvmArray.Length)
                {
                    // At or below m_maxPowerOfMcs7, the Mcs7 array is used; above it, the general
                    // trigger-based array is used.
                    if (power <= m_maxPowerOfMcs7)
                    {
                        LimitAxRmsEvmArray[m_axActiveRuIndex] = m_limitAxTriggerBasedMcs7RmsEvmArray[mcs];
                    }
                    else
                    {
                        LimitAxRmsEvmArray[m_axActiveRuIndex] = m_limitAxTriggerBasedRmsEvmArray[mcs];
                    }
                }
            }

            return LimitAxRmsEvmArray;
        }

        /// <summary>
        /// Reads the bandwidth field from the HE-SIG-A bits for the given mode and turns it into
        /// Hz. Any other mode, or any code outside 0–7, gives 20 MHz.
        /// </summary>
        public static double GetBandwidthFromHESigA(ArraySegmentEx<float> SigABitArray, WlanModAccuracyBebopHandler.StdModeEnum stdMode)
        {
            WlanModAccuracyBebopHandler.StdModeEnum stdModeLocal = stdMode;
            double smallestUserBandwidth = 0.0;

            int indexOfBWBit = 0;       ///0: 20M  1:40M  2:80M  3:160M                           
            switch (stdMode)
            {
                case WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_SU:
                case WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_EXT:
                    // SU and extended-range take bits 19–20 with bit 19 as the low bit; for
                    // example bit 19 = 1 and bit 20 = 1 give 3, which means 160 MHz.
                    indexOfBWBit = BinToDec(SigABitArray, 19, 20);
                    break;

                case WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_MU:
                    // HE_MU reads a three-bit field, so codes 4 to 7 can also occur.
                    indexOfBWBit = BinToDec(SigABitArray, 15, 17);
                    break;

                case WlanModAccuracyBebopHandler.StdModeEnum.StdModeHE_TRIG_BASED:
                    indexOfBWBit = BinToDec(SigABitArray, 24, 25);
                    break;
            }

            // Codes 0–3 map to 20, 40, 80 and 160 MHz; codes 4 and 5 also give 80 MHz, and 6 and 7
            // give 160 MHz.
            switch (indexOfBWBit)
            {
                case 0:
                    smallestUserBandwidth = 20e6;
                    break;
                case 1:
                    smallestUserBandwidth = 40e6;
                    break;
                case 2:
                    smallestUserBandwidth = 80e6;
                    break;
                case 3:
                    smallestUserBandwidth = 160e6;
                    break;
                case 4:
                    smallestUserBandwidth = 80e6;
                    break;
                case 5:
                    smallestUserBandwidth = 80e6;
                    break;
                case 6:
                    smallestUserBandwidth = 160e6;
                    break;
                case 7:
                    smallestUserBandwidth = 160e6;
                    break;
                default:
                    smallestUserBandwidth = 20e6;
                    break;
            }

            return smallestUserBandwidth;
        }

        /// <summary>
        /// Each value is a row index into MaxSubCarr, Segment1SubCarr and Segment2SubCarr, so the
        /// order must stay aligned with those tables.
        /// </summary>
        public enum RadioFormatInfoType
        {
            AG_OR_N_20_LEGACY = 0,
            N_AC_20 = 1,
            N_AC_40_NONHT_OR_MCS32 = 2,
            N_AC_40 = 3,
            AC_80_NONHT = 4,
            AC_80 = 5,
            AC_160_NONHT = 6,
            AC_160 = 7,
            AX_20 = 8,
            AX_40 = 9,
            AX_80 = 10,
            AX_160 = 11,
        }

        /// <summary>
        /// Column positions inside one 20-float row of the combined user table; GetAxRmsEvmLimit
        /// uses MCS and Power to index rows.
        /// </summary>
        public enum UserInfoElementUI
        {
            STAID,
            Nsts,
            TxBeamforming,
            MCS,
            ModulationFormat,
            DCM,
            Coding,
            RuSize,
            StartSubCarrierIndex,
            StopSubCarrierIndex,
            Power,
            Evm,
            EvmFailStatus,
            DataRate,
            RUIndex,
            IQGainImbalance,
            IQQuadratureError,
            IQTimingSkewError,
            PowerMax,
            PowerMin
        }

        /// <summary>
        /// Reads the bits from startIndex to stopIndex inclusive, least significant first, as an
        /// unsigned integer; for example bits [1, 0, 1] give 1 + 0 + 4 = 5.
        /// </summary>
        public static int BinToDec(ArraySegmentEx<float> array, int startIndex, int stopIndex)
        {
            // The assert needs a field of at least two bits.
            AssertUtil.DebugAssert("stop index is smaller than start index", startIndex < stopIndex);

            int sum = 0;
            for (int i = startIndex; i < stopIndex + 1; i++)
            {
                // Each term is truncated to int, so the result is exact only when every bit holds
                // exactly 0 or 1.
                sum += (int)(Math.Pow(2, i - startIndex) * array[i]);
            }

            return sum;
        }
    }
}
