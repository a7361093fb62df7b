/*
 * Runs a switched-antenna MIMO WLAN modulation-accuracy measurement. A primary measurement and its
 * cooperating measurements each capture one antenna, and their IQ acquisitions are joined into one
 * buffer that a shared engine analyses as a multi-stream signal. Prepare reads the radio standard,
 * mode and limits from the MAC variables and sets the stream and channel counts. SetupMeasEngine
 * pushes the OFDM settings into the engine, SaveCooperatedMimoResults fills the combined buffer
 * one antenna block at a time, and CompleteCooperation hands that buffer to the engine and then
 * releases it. CollectResultsFromMeasEngine unpacks the engine's flat result arrays into four-slot
 * per-stream and per-channel arrays. Pass/fail, averaging and the two result getters work on those
 * arrays, with -1 marking an unevaluated verdict and NaN a missing value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;


using Agilent.SA.Utils;
using Agilent.TMFrameworkInternal;
using WlanModAccuracyBebopHandler = Agilent.SA.MAC.WlanModAccuracyBebopHandler;
using WlanSwitchMimoEvmMeasEngine = Agilent.SA.MAC.Sequencer.MeasurementEngines.WlanSwitchMimoEvmMeasEngine;
using MeasRadioDeviceSupported = Agilent.SA.MAC.MeasRadioDeviceSupported;

using StdRadio = Agilent.SA.Types.ListSequencerRadioStandard;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Each instance keeps its own four-slot result arrays. The instance acting as primary also
    /// owns the combined IQ buffer from SaveCooperatedMimoResults until ClearMergedTrace releases
    /// it.
    /// </summary>
    public class WlanSwitchMimoEvmMeasDescriptor : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Prepare sets both counts to PrimaryMaxCooperatedCount, so one stream is assumed per
        /// captured antenna. They bound every result, pass/fail and averaging loop, and
        /// CHANNEL_NUMBER also sizes the combined IQ buffer. The result arrays have four slots,
        /// which matches the largest switch type SetupMeasEngine maps.
        /// </summary>
        public int CHANNEL_NUMBER;
        public int STREAM_NUMBER;
        private const int MAX_CHANNEL_NUMBER = 4;
        private const int MAX_STREAM_NUMBER = 4;
        private const int STRM1 = 0;
        private const int CHAN1 = 0;
        private const int STRM2 = 1;
        private const int CHAN2 = 1;
        private const int STRM3 = 2;
        private const int CHAN3 = 2;
        private const int STRM4 = 3;
        private const int CHAN4 = 3;

        /// <summary>
        /// Holds the RMS EVM limit that ComputeLimitRmsEvm11n chooses for the current MCS during
        /// CalculatePassFailTestResults. The WA/WG branch does not assign it, so in that case it
        /// keeps whatever value an earlier call left.
        /// </summary>
        private double m_ofdmRmsEvmLimit;
        /// <summary>
        /// Carrier frequency fixed at construction. The frequency-error check divides each
        /// channel's error in Hz by this value to get a relative error. A zero frequency makes that
        /// ratio infinite or NaN, and the channel is then marked Fail.
        /// </summary>
        private readonly double m_frequency;
        /// <summary>
        /// Prepare derives both this field and m_radioStd from the single WlanRadioStandard
        /// variable. The mode decides whether SetupMeasEngine configures the engine at all. The
        /// standard picks the sample-rate and bandwidth needs and the branch of the EVM limit
        /// table.
        /// </summary>
        private WlanModAccuracyBebopHandler.ModeName m_modeName;
        private StdRadio m_radioStd;
        /// <summary>
        /// Gates every verdict in CalculatePassFailTestResults. When it is false, all verdicts stay
        /// at -1 and are shown as '---'.
        /// </summary>
        private bool m_wlanEvm_limitOn;
        /// <summary>
        /// Prepare copies these limits from the MAC variables. The constellation and code-rate
        /// limits are what ComputeLimitRmsEvm11n can return. The frequency error, IQ offset and
        /// symbol clock limits are compared directly in CalculatePassFailTestResults.
        /// </summary>
        private float m_limit6MRmsEvm;
        private float m_limit9MRmsEvm;
        private float m_limit12MRmsEvm;
        private float m_limit18MRmsEvm;
        private float m_limit24MRmsEvm;
        private float m_limit36MRmsEvm;
        private float m_limit48MRmsEvm;
        private float m_limit54MRmsEvm;
        private float m_limitFreqError;
        private float m_limitIQOffset;
        private float m_limitBpskR1B2RmsEvm;
        private float m_limitQpskR1B2RmsEvm;
        private float m_limitQpskR3B4RmsEvm;
        private float m_limit16QamR1B2RmsEvm;
        private float m_limit16QamR3B4RmsEvm;
        private float m_limit64QamR2B3RmsEvm;
        private float m_limit64QamR3B4RmsEvm;
        private float m_limit64QamR5B6RmsEvm;
        private float m_limit256QamR3B4RmsEvm;
        private float m_limit256QamR5B6RmsEvm;
        private float m_upperLimitA;
        private float m_lowerLimitA;
        private float m_upperLimitB;
        private float m_lowerLimitB;
        private float m_limitRmsEvm;
        private float m_limitChipsEvm;
        private float m_limitRfCarrSuppress;
        private float m_limitSymbolClockError;
        private float m_limitChipClockError;
        /// <summary>
        /// Combined IQ buffer holding one equal block per antenna, primary first. It is created by
        /// the primary branch of SaveCooperatedMimoResults, shared with the engine by
        /// UpdateMergedTrace, and released by ClearMergedTrace. Between those calls it is the only
        /// place all antennas' samples sit together.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_combinedMimoData;

        #region constructor
        /// <summary>
        /// Registers as the switched-MIMO EVM measurement, supported on both radio device types. It
        /// stores the carrier frequency needed later for the relative frequency-error check.
        /// </summary>
        public WlanSwitchMimoEvmMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency)
            : base(Types.ListSequencerMeasBitMap.WLANSwitchMimoEvm, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            m_frequency = frequency;
            // SWMIMO is the only cooperation method this descriptor declares. The base cooperation
            // limit is set to 3.
            mSupportedCooperationMethod = CooperationMethod.SWMIMO;
            mMaxCooperatedCount = 3;

            // The engine is created after the base constructor has run, so it is keyed by whatever
            // measurement name the base holds by then. Every later method casts mMeasEngine back
            // to this engine type.
            mMeasEngine = Agilent.SA.MAC.Sequencer.MeasurementEngines.WlanSwitchMimoEvmMeasEngine.CreateInstance(mMeasurementName);

        }

        /// <summary>
        /// Assigns this measurement's position in the cooperation after the base has built it. For
        /// the primary, its cooperator record gets index 0. Each cooperating measurement raises
        /// PrimaryMaxCooperatedCount to its own index plus one. If these calls run in ascending
        /// index order, the final value is the total number of antennas: with indices 0, 1 and 2 it
        /// ends at 3. Prepare later copies that value into CHANNEL_NUMBER and STREAM_NUMBER.
        /// </summary>
        public override void ConstructCooperation()
        {
            base.ConstructCooperation();

            // The primary returns early, so the count update below runs only for cooperating
            // measurements.
            if (CooperationType == Types.ListSequencerCooperationType.Primary )
            {
                PrimaryCooperator.CooperatedIndex = 0;
                return;
            }

            // A cooperating measurement must have a positive index, since index 0 is reserved for
            // the primary. This is only a debug assertion, and the count is updated regardless.
            AssertUtil.DebugAssert(" invalide cooperated Index", CooperatedIndex > 0, "");
            PrimaryMaxCooperatedCount = CooperatedIndex + 1;
        }

        /// <summary>
        /// Runs before acquisition. It fixes the stream and channel counts from the cooperation
        /// size and takes a snapshot of the standard, mode and every limit from the MAC variables.
        /// It then reports, through the out parameters, the minimum sample interval and IF
        /// bandwidth the selected standard needs. Later methods read only these snapshots, so a
        /// variable changed after Prepare has no effect until Prepare runs again.
        /// </summary>
        public override void Prepare(StdRadio radioStandard, out double minRequiredSampleInterval, out double minRequiredIfbw, out double maxRequiredIfbwNoise)
        {
            // Depends on ConstructCooperation having already set PrimaryMaxCooperatedCount. With a
            // primary plus two cooperating captures, both counts become 3.
            CHANNEL_NUMBER = STREAM_NUMBER = PrimaryMaxCooperatedCount;

            IVariables vars = m_Variables;

            // Both conversions read the same variable, so the standard and the mode always come
            // from the same setting. An unrecognised value becomes Manual here, and through
            // ConvertWlanRadioToModName's default branch it becomes the 11n/ac mode.
            m_radioStd = ConvertWlanRadioToListSequencerRadio((Types.WLANRadioStandard)vars["WlanRadioStandard"].Value);
            m_modeName = ConvertWlanRadioToModName((Types.WLANRadioStandard)vars["WlanRadioStandard"].Value);
            m_wlanEvm_limitOn =    (Boolean)vars["WLAN EVM limit on"].Value;

            m_limit6MRmsEvm = (float)vars["Limit6MRmsEvm"].Value;
            m_limit9MRmsEvm = (float)vars["Limit9MRmsEvm"].Value;
            m_limit12MRmsEvm = (float)vars["Limit12MRmsEvm"].Value;
            m_limit18MRmsEvm = (float)vars["Limit18MRmsEvm"].Value;
            m_limit24MRmsEvm = (float)vars["Limit24MRmsEvm"].Value;
            m_limit36MRmsEvm = (float)vars["Limit36MRmsEvm"].Value;
            m_limit48MRmsEvm = (float)vars["Limit48MRmsEvm"].Value;
            m_limit54MRmsEvm = (float)vars["Limit54MRmsEvm"].Value;
            m_limitFreqError = (float)vars["LimitFreqError"].Value;
            m_limitIQOffset = (float)vars["LimitIQOffset"].Value;
            m_limitBpskR1B2RmsEvm = (float)vars["LimitBpskR1B2RmsEvm"].Value;
            m_limitQpskR1B2RmsEvm = (float)vars["LimitQpskR1B2RmsEvm"].Value;
            m_limitQpskR3B4RmsEvm = (float)vars["LimitQpskR3B4RmsEvm"].Value;
            m_limit16QamR1B2RmsEvm = (float)vars["Limit16QamR1B2RmsEvm"].Value;
            m_limit16QamR3B4RmsEvm = (float)vars["Limit16QamR3B4RmsEvm"].Value;
            m_limit64QamR2B3RmsEvm = (float)vars["Limit64QamR2B3RmsEvm"].Value;
            m_limit64QamR3B4RmsEvm = (float)vars["Limit64QamR3B4RmsEvm"].Value;
            m_limit64QamR5B6RmsEvm = (float)vars["Limit64QamR5B6RmsEvm"].Value;
            m_limit256QamR3B4RmsEvm = (float)vars["Limit256QamR3B4RmsEvm"].Value;
            m_limit256QamR5B6RmsEvm = (float)vars["Limit256QamR5B6RmsEvm"].Value;
            
            m_upperLimitA = (float)vars["UpperLimitA"].Value;
            m_lowerLimitA = (float)vars["LowerLimitA"].Value;
            m_upperLimitB = (float)vars["UpperLimitB"].Value;
            m_lowerLimitB = (float)vars["LowerLimitB"].Value;
            m_limitRmsEvm = (float)vars["LimitRmsEvm"].Value;
            m_limitChipsEvm = (float)vars["Limit1000ChipsEvm"].Value;
            m_limitRfCarrSuppress = (float)vars["LimitRfCarrSuppress"].Value;
            m_limitSymbolClockError = (float)vars["LimitSymbolClockError"].Value;
            m_limitChipClockError = (float)vars["LimitChipClockError"].Value;

            // Sample interval and IF bandwidth grow with channel width. Each interval gives a
            // sample rate above its bandwidth: 3.2E-8 s is 31.25 MHz against 25 MHz, 2.0E-8 s is
            // 50 MHz against 40 MHz, 1.0E-8 s is 100 MHz against 80 MHz, and 5.0E-9 s is 200 MHz
            // against 160 MHz. In every branch the noise bandwidth equals the required bandwidth.
            switch (m_radioStd)
            {
                case StdRadio.WA:
                case StdRadio.WG:
                // N20_20 and N40_40 share the 25 MHz requirement of 11a/g, while N20_40 is grouped
                // with AC20 at 40 MHz.
                case StdRadio.N20_20:
                case StdRadio.N40_40:
                    minRequiredSampleInterval = 3.2E-8;
                    minRequiredIfbw = 25.0E6;  //25MHz IFBW required for 11a/g & 11n signal
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;

                case StdRadio.N20_40:
                case StdRadio.AC20:
                    minRequiredSampleInterval = 2.0E-8;
                    minRequiredIfbw = 40.0E6;  //40MHz IFBW required for 11n & 11ac signal
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;

                case StdRadio.AC40:
                    minRequiredSampleInterval = 1.0E-8;
                    minRequiredIfbw = 80.0E6;  //80MHz IFBW required for 11ac signal
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;

                // AC80 and AC160 request the same 160 MHz bandwidth and 5 ns sample interval.
                case StdRadio.AC80:
                case StdRadio.AC160:
                    minRequiredSampleInterval = 5.0E-9;
                    minRequiredIfbw = 160.0E6;  //160MHz IFBW required for 11ac 160MHz signal
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;

                case StdRadio.DSSS:
                    // 1/27.5E6 is about 36.4 ns, a 27.5 MHz rate over the 22 MHz bandwidth. DSSS
                    // still reaches the MIMO result and pass/fail code only as a debug assertion.
                    minRequiredSampleInterval = 1.0 / 27.5E6;
                    minRequiredIfbw = 22.0E6;  //22MHz IFBW required for 11b signal
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;

                // Reached by Manual, which ConvertWlanRadioToListSequencerRadio returns for
                // unknown standards. It falls back to the same numbers as 11a/g.
                default:
                    minRequiredSampleInterval = 3.2E-8;
                    minRequiredIfbw = 25.0E6;  //25MHz IFBW by default
                    maxRequiredIfbwNoise = minRequiredIfbw;
                    break;
            }

        }
        #endregion constructors

        #region Results and PassFail
        //results

        public double[] StrmRmsEvmPassFailList
        {
            // Verdict arrays hold -1 for not evaluated, 0 for pass and 1 for fail, one slot per
            // stream or channel index 0 to 3. Each setter replaces the array reference outright. A
            // replacement array therefore needs at least four entries, because
            // ClearMeasurementResults and both result getters index all four.
            get { return this.m_strmRmsEvmPassFailList; }
            set { m_strmRmsEvmPassFailList = value; }
        }
        /// <summary>
        /// Per-channel verdict arrays follow the same -1/0/1 coding. CalculatePassFailTestResults
        /// writes RMS EVM, frequency error, IQ offset and symbol clock verdicts here.
        /// </summary>
        public double[] ChanRmsEvmPassFailList
        {
            get { return this.m_chanRmsEvmPassFailList; }
            set { m_chanRmsEvmPassFailList = value; }
        }
        public double[] ChanFreqErrPassFailList
        {
            get { return this.m_chanFreqErrPassFailList; }
            set { m_chanFreqErrPassFailList = value; }
        }
        public double[] ChanIqOffsetPassFailList
        {
            get { return this.m_chanIqOffsetPassFailList; }
            set { m_chanIqOffsetPassFailList = value; }
        }
        public double[] ChanSymbClkErrPassFailList
        {
            get { return this.m_chanSymbClkErrPassFailList; }
            set { m_chanSymbClkErrPassFailList = value; }
        }

        /// <summary>
        /// Measured values per stream, indexed 0 to 3. CollectResultsFromMeasEngine fills only the
        /// first STREAM_NUMBER slots, so the rest keep the NaN written by ClearMeasurementResults.
        /// </summary>
        public double[] StrmRmsEvmResultList
        {
            get { return this.m_strmRmsEvmResultList; }
            set { m_strmRmsEvmResultList = value; }
        }
        public double[] StrmPeakEvmResultList
        {
            get { return this.m_strmPeakEvmResultList; }
            set { m_strmPeakEvmResultList = value; }
        }
        public double[] StrmPilotEvmResultList
        {
            get { return this.m_strmPilotEvmResultList; }
            set { m_strmPilotEvmResultList = value; }
        }
        public double[] StrmDataEvmResultList
        {
            get { return this.m_strmDataEvmResultList; }
            set { m_strmDataEvmResultList = value; }
        }
        public double[] StrmCpeResultList
        {
            get { return this.m_strmCpeResultList; }
            set { m_strmCpeResultList = value; }
        }
        /// <summary>
        /// Measured values per channel, indexed 0 to 3. Only the first CHANNEL_NUMBER slots are
        /// filled from the engine's channel result block.
        /// </summary>
        public double[] ChanRmsEvmResultList
        {
            get { return this.m_chanRmsEvmResultList; }
            set { m_chanRmsEvmResultList = value; }
        }
        public double[] ChanPeakEvmResultList
        {
            get { return this.m_chanPeakEvmResultList; }
            set { m_chanPeakEvmResultList = value; }
        }
        public double[] ChanPilotEvmResultList
        {
            get { return this.m_chanPilotEvmResultList; }
            set { m_chanPilotEvmResultList = value; }
        }
        public double[] ChanDataEvmResultList
        {
            get { return this.m_chanDataEvmResultList; }
            set { m_chanDataEvmResultList = value; }
        }
        public double[] ChanFreqErrResultList
        {
            get { return this.m_chanFreqErrResultList; }
            set { m_chanFreqErrResultList = value; }
        }
        public double[] ChanSymbClkErrResultList
        {
            get { return this.m_chanSymbClkErrResultList; }
            set { m_chanSymbClkErrResultList = value; }
        }
        public double[] ChanIqGainImbResultList
        {
            get { return this.m_chanIqGainImbResultList; }
            set { m_chanIqGainImbResultList = value; }
        }
        public double[] ChanIqOffsetResultList
        {
            get { return this.m_chanIqOffsetResultList; }
            set { m_chanIqOffsetResultList = value; }
        }
        public double[] ChanIqQuadErrResultList
        {
            get { return this.m_chanIqQuadErrResultList; }
            set { m_chanIqQuadErrResultList = value; }
        }
        public double[] ChanIqTimingSkewResultList
        {
            get { return this.m_chanIqTimingSkewResultList; }
            set { m_chanIqTimingSkewResultList = value; }
        }
        public double[] ChanCrossPwrResultList
        {
            get { return this.m_chanCrossPwrResultList; }
            set { m_chanCrossPwrResultList = value; }
        }
        public double[] ChanSyncCorrResultList
        {
            get { return this.m_chanSyncCorrResultList; }
            set { m_chanSyncCorrResultList = value; }
        } 

        #endregion Results and PassFail
        #region public methods (abstract methods from Measurement Size)
        /// <summary>
        /// The backing arrays are allocated once with four slots each. They start at 0.0, which
        /// GetFormattedMeasurementResult would show as Pass until ClearMeasurementResults or
        /// ClearPassFailResults writes -1.
        /// </summary>
        private double[] m_strmRmsEvmPassFailList = new double[4];
        private double[] m_chanRmsEvmPassFailList = new double[4];
        private double[] m_chanFreqErrPassFailList = new double[4];
        private double[] m_chanIqOffsetPassFailList = new double[4];
        private double[] m_chanSymbClkErrPassFailList = new double[4];

        /// <summary>
        /// Result arrays also start at 0.0 rather than NaN. The first ClearMeasurementResults
        /// replaces that with NaN.
        /// </summary>
        private double[] m_strmRmsEvmResultList = new double[4];
        private double[] m_strmPeakEvmResultList = new double[4];
        private double[] m_strmPilotEvmResultList = new double[4];
        private double[] m_strmDataEvmResultList = new double[4];
        private double[] m_strmCpeResultList = new double[4];
        private double[] m_chanRmsEvmResultList = new double[4];
        private double[] m_chanPeakEvmResultList = new double[4];
        private double[] m_chanPilotEvmResultList = new double[4];
        private double[] m_chanDataEvmResultList = new double[4];
        private double[] m_chanFreqErrResultList = new double[4];
        private double[] m_chanSymbClkErrResultList = new double[4];
        private double[] m_chanIqGainImbResultList = new double[4];
        private double[] m_chanIqOffsetResultList = new double[4];
        private double[] m_chanIqQuadErrResultList = new double[4];
        private double[] m_chanIqTimingSkewResultList = new double[4];
        private double[] m_chanCrossPwrResultList = new double[4];
        private double[] m_chanSyncCorrResultList = new double[4];
        #endregion public methods (abstract methods from MeasurementDescriptorBase)
				#region public methods (extended from IMeasurementDescriptor interface)

				/// <summary>   
				/// Configure the measurement engine from the MAC variables.
				/// </summary>   
				protected override bool SetupMeasEngine() {
					// Only the OFDM11N_AC branch keeps canRun true. Every other mode reports to
					// the caller that the engine cannot measure.
					bool canRun = true;

					// ModeName is pushed before the mode switch, so the engine sees the mode even
					// when setup is refused below.
					WlanSwitchMimoEvmMeasEngine mimoMeasEngine = this.mMeasEngine as WlanSwitchMimoEvmMeasEngine;
					mimoMeasEngine.ModeName = m_modeName;

					switch (m_modeName) {
						case WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC:
							// The switched-MIMO type follows the antenna count: 2, 3 and 4 map to
							// SwitchedMimo2, SwitchedMimo3 and SwitchedMimo4.
							// SaveCooperatedMimoResults later uses that type to choose buffer
							// offsets. Any other count only raises a debug assertion and leaves
							// the engine's previous type in place.
							switch (PrimaryMaxCooperatedCount) {
								case 2:
									mimoMeasEngine.mSwitchMimoType = Types.ListSequencerSwitchMimoType.SwitchedMimo2;
									break;

								case 3:
									mimoMeasEngine.mSwitchMimoType = Types.ListSequencerSwitchMimoType.SwitchedMimo3;
									break;

								case 4:
									mimoMeasEngine.mSwitchMimoType = Types.ListSequencerSwitchMimoType.SwitchedMimo4;
									break;

								default:
									AssertUtil.DebugAssert("invalid max cooperated Count", false);
									break;
							}
							// The remaining assignments copy MAC variables by name onto engine
							// properties, each with a cast to the property's type. They cover data
							// modulation, burst search, equalizer training, guard interval, result
							// length, measurement window, FFT and subcarrier selection, pilot
							// tracking, IQ compensation, MIMO matrix type, frequency sync and user
							// selection.
							mimoMeasEngine.AcDataModSel = (WlanModAccuracyBebopHandler.BurstInfoSel)this.m_Variables["fofdmDataModSel"].Value;
							mimoMeasEngine.AcDataModFmt = (WlanModAccuracyBebopHandler.DataModFmt)this.m_Variables["ofdmDataModFmtIn"].Value;
							mimoMeasEngine.AcBurstMode = (Boolean)this.m_Variables["DoBurstSearching"].Value;
							mimoMeasEngine.AcEqTraining = (WlanModAccuracyBebopHandler.EqTraininType)this.m_Variables["ofdmEqTraining"].Value;
							mimoMeasEngine.AcGuardInterval = (float)this.m_Variables["ofdmGuardIntervalLength"].Value;
							mimoMeasEngine.AcGuardIntervalSel = ((WlanModAccuracyBebopHandler.BurstInfoSel)this.m_Variables["ofdmGuardIntervalSel"].Value);
							mimoMeasEngine.AcMaximumResultLength = (int)this.m_Variables["ofdmMaximumResultLength"].Value;
							mimoMeasEngine.AcMeasInterval = (int)this.m_Variables["ofdmMeasInt"].Value;
							mimoMeasEngine.AcMeasOffset = (int)this.m_Variables["ofdmMeasOffset"].Value;
							mimoMeasEngine.AcMirrorFreq = (Boolean)this.m_Variables["ofdmMirrorFreq"].Value;
							mimoMeasEngine.AcResLenIn = (int)this.m_Variables["ofdmResultLengthIn"].Value;
							mimoMeasEngine.NFromStg = (Boolean)this.m_Variables["ofdmFromHTSIG"].Value;
							mimoMeasEngine.AcResultLengthAuto = (Boolean)this.m_Variables["ofdmResultLengthAuto"].Value;
							mimoMeasEngine.AcFftLength = (int)this.m_Variables["ofdmFFTLength"].Value;
							mimoMeasEngine.AcSubcarrierNum = (int)this.m_Variables["ofdmSubcarrierIndex"].Value;
							mimoMeasEngine.AcSubcarrierSel = (WlanModAccuracyBebopHandler.SubCarSelType)this.m_Variables["ofdmSubcarrierSelect"].Value;
							mimoMeasEngine.AcSubcarrierSpacing = (float)this.m_Variables["ofdmSubcarrierSpacing"].Value;
							mimoMeasEngine.AcSymTimeAdj = (float)this.m_Variables["ofdmSymbolTimeAdjust"].Value;
							mimoMeasEngine.AcSymTimeAdjSel = (Int32)this.m_Variables["ofdmSymbolTimeAdjustSel"].Value;
							mimoMeasEngine.AcTrkAmp = (Boolean)this.m_Variables["ofdmTrkAmp"].Value;
							mimoMeasEngine.AcTrkPhase = (Boolean)this.m_Variables["ofdmTrkPhase"].Value;
							mimoMeasEngine.AcUndoEq = (Boolean)this.m_Variables["ofdmUndoEq"].Value;
							mimoMeasEngine.AcTrkTiming = (Boolean)this.m_Variables["ofdmTrkTiming"].Value;
							mimoMeasEngine.AcTrkMode = (WlanModAccuracyBebopHandler.PilotTrackMode)this.m_Variables["ofdm11acTrkMIMOType"].Value;
							mimoMeasEngine.AcCompensation = (Boolean)this.m_Variables["ofdmIQCompensation"].Value;
							mimoMeasEngine.MimoMatrixType = (Int32)this.m_Variables["MimoMatrixType"].Value;
							mimoMeasEngine.AcFreqSync = (Int32)this.m_Variables["ofdm11acFreqSync"].Value;
							mimoMeasEngine.AcUserSel = (Int32)this.m_Variables["ofdm11acUserSel"].Value;

							break;
												
						// The OFDM (11a/g) and DSSS (11b) modes end up here. The measurement is
						// refused, and the measurement-error integrity bit is ORed in so that
						// earlier integrity bits are kept. CollectResultsFromMeasEngine later
						// accumulates the engine's integrity on top of this.
						default:
							canRun = false;
							this.mMeasurementIntegrity |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
							break;
					}

					return canRun;
				}
				#endregion

        #region public methods (extended from MeasurementDescriptorBase class)

        /// <summary>
        /// Turns one result selector into display text. Verdicts use a three-way mapping: -1 gives
        /// '---', exactly 0 gives 'Pass', and any other value gives 'Fail'. Measured values go
        /// through the engineering formatter with a unit suffix, or become a dashed placeholder
        /// with the same unit when NotAvailable reports the value. The extension argument is not
        /// used.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string displayString = null;
						System.IFormatProvider engFormatter = EngineeringFormatter.Default;
            switch ((ListSequencerWlanSwitchMimoEvmResults)resultNumber)
            {
                case ListSequencerWlanSwitchMimoEvmResults.Overall_PassFail:
                    // For example, after limits-off pass/fail the overall value stays -1 and shows
                    // '---'. After a run where one channel's IQ offset exceeds its limit, it is 1
                    // and shows 'Fail'.
                    displayString = (mMeasOverallPassFail == -1d) ? "---" : ((0.0 == mMeasOverallPassFail) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm1RmsEvmPassFail:
                    // Stream n reads slot n-1. Slots beyond STREAM_NUMBER keep -1 from
                    // ClearPassFailResults and show '---'.
                    displayString = (StrmRmsEvmPassFailList[0] == -1d) ? "---" : ((0.0 == StrmRmsEvmPassFailList[0]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm2RmsEvmPassFail:
                    displayString = (StrmRmsEvmPassFailList[1] == -1d) ? "---" : ((0.0 == StrmRmsEvmPassFailList[1]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm3RmsEvmPassFail:
                    displayString = (StrmRmsEvmPassFailList[2] == -1d) ? "---" : ((0.0 == StrmRmsEvmPassFailList[2]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm4RmsEvmPassFail:
                    displayString = (StrmRmsEvmPassFailList[3] == -1d) ? "---" : ((0.0 == StrmRmsEvmPassFailList[3]) ? "Pass" : "Fail");
                    break;

                // Channel RMS EVM verdicts share the -1/0/1 coding. They are written in the same
                // loop as the stream verdicts.
                case ListSequencerWlanSwitchMimoEvmResults.Chan1RmsEvmPassFail:
                    displayString = (ChanRmsEvmPassFailList[0] == -1d) ? "---" : ((0.0 == ChanRmsEvmPassFailList[0]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan2RmsEvmPassFail:
                    displayString = (ChanRmsEvmPassFailList[1] == -1d) ? "---" : ((0.0 == ChanRmsEvmPassFailList[1]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan3RmsEvmPassFail:
                    displayString = (ChanRmsEvmPassFailList[2] == -1d) ? "---" : ((0.0 == ChanRmsEvmPassFailList[2]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan4RmsEvmPassFail:
                    displayString = (ChanRmsEvmPassFailList[3] == -1d) ? "---" : ((0.0 == ChanRmsEvmPassFailList[3]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1FreqErrPassFail:
                    displayString = (ChanFreqErrPassFailList[0] == -1d) ? "---" : ((0.0 == ChanFreqErrPassFailList[0]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan2FreqErrPassFail:
                    displayString = (ChanFreqErrPassFailList[1] == -1d) ? "---" : ((0.0 == ChanFreqErrPassFailList[1]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan3FreqErrPassFail:
                    displayString = (ChanFreqErrPassFailList[2] == -1d) ? "---" : ((0.0 == ChanFreqErrPassFailList[2]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan4FreqErrPassFail:
                    displayString = (ChanFreqErrPassFailList[3] == -1d) ? "---" : ((0.0 == ChanFreqErrPassFailList[3]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqOffsetPassFail:
                    displayString = (ChanIqOffsetPassFailList[0] == -1d) ? "---" : ((0.0 == ChanIqOffsetPassFailList[0]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqOffsetPassFail:
                    displayString = (ChanIqOffsetPassFailList[1] == -1d) ? "---" : ((0.0 == ChanIqOffsetPassFailList[1]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqOffsetPassFail:
                    displayString = (ChanIqOffsetPassFailList[2] == -1d) ? "---" : ((0.0 == ChanIqOffsetPassFailList[2]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqOffsetPassFail:
                    displayString = (ChanIqOffsetPassFailList[3] == -1d) ? "---" : ((0.0 == ChanIqOffsetPassFailList[3]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1SymbClkErrPassFail:
                    displayString = (ChanSymbClkErrPassFailList[0] == -1d) ? "---" : ((0.0 == ChanSymbClkErrPassFailList[0]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan2SymbClkErrPassFail:
                    displayString = (ChanSymbClkErrPassFailList[1] == -1d) ? "---" : ((0.0 == ChanSymbClkErrPassFailList[1]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan3SymbClkErrPassFail:
                    displayString = (ChanSymbClkErrPassFailList[2] == -1d) ? "---" : ((0.0 == ChanSymbClkErrPassFailList[2]) ? "Pass" : "Fail");
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan4SymbClkErrPassFail:
                    displayString = (ChanSymbClkErrPassFailList[3] == -1d) ? "---" : ((0.0 == ChanSymbClkErrPassFailList[3]) ? "Pass" : "Fail");
                    break;

                // Stream values show RMS, peak, pilot and data EVM in dB and common phase error
                // with a percent sign. Stream n reads slot n-1 of each list.
                case ListSequencerWlanSwitchMimoEvmResults.Strm1RmsEvm:
									displayString = NotAvailable(StrmRmsEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmRmsEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1PeakEvm:
									displayString = NotAvailable(StrmPeakEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPeakEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1PilotEvm:
									displayString = NotAvailable(StrmPilotEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPilotEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1DataEvm:
									displayString = NotAvailable(StrmDataEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmDataEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1CPE:
									displayString = NotAvailable(StrmCpeResultList[0]) ? "--- %" : string.Format(engFormatter, "{0:A4}%", StrmCpeResultList[0]);
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm2RmsEvm:
									displayString = NotAvailable(StrmRmsEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmRmsEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2PeakEvm:
									displayString = NotAvailable(StrmPeakEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPeakEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2PilotEvm:
									displayString = NotAvailable(StrmPilotEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPilotEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2DataEvm:
									displayString = NotAvailable(StrmDataEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmDataEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2CPE:
									displayString = NotAvailable(StrmCpeResultList[1]) ? "--- %" : string.Format(engFormatter, "{0:A4}%", StrmCpeResultList[1]);
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm3RmsEvm:
									displayString = NotAvailable(StrmRmsEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmRmsEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3PeakEvm:
									displayString = NotAvailable(StrmPeakEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPeakEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3PilotEvm:
									displayString = NotAvailable(StrmPilotEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPilotEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3DataEvm:
									displayString = NotAvailable(StrmDataEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmDataEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3CPE:
									displayString = NotAvailable(StrmCpeResultList[2]) ? "--- %" : string.Format(engFormatter, "{0:A4}%", StrmCpeResultList[2]);
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm4RmsEvm:
									displayString = NotAvailable(StrmRmsEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmRmsEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4PeakEvm:
									displayString = NotAvailable(StrmPeakEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPeakEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4PilotEvm:
									displayString = NotAvailable(StrmPilotEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmPilotEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4DataEvm:
									displayString = NotAvailable(StrmDataEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", StrmDataEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4CPE:
									displayString = NotAvailable(StrmCpeResultList[3]) ? "--- %" : string.Format(engFormatter, "{0:A4}%", StrmCpeResultList[3]);
                    break;

                // Channel values show frequency error in Hz, symbol clock error in ppm, IQ gain
                // imbalance, IQ offset and cross power in dB, quadrature error in degrees and
                // timing skew in ps. Channel n reads slot n-1.
                case ListSequencerWlanSwitchMimoEvmResults.Chan1RmsEvm:
									displayString = NotAvailable(ChanRmsEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanRmsEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1PeakEvm:
									displayString = NotAvailable(ChanPeakEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPeakEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1PilotEvm:
									displayString = NotAvailable(ChanPilotEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPilotEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1DataEvm:
									displayString = NotAvailable(ChanDataEvmResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanDataEvmResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1FreqErrHz:
									displayString = NotAvailable(ChanFreqErrResultList[0]) ? "--- Hz" : string.Format(engFormatter, "{0:A4}Hz", ChanFreqErrResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1SymbClkErr:
									displayString = NotAvailable(ChanSymbClkErrResultList[0]) ? "--- ppm" : string.Format(engFormatter, "{0:A4}ppm", ChanSymbClkErrResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqGainImb:
									displayString = NotAvailable(ChanIqGainImbResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqGainImbResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqOffset:
									displayString = NotAvailable(ChanIqOffsetResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqOffsetResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqQuadErr:
									displayString = NotAvailable(ChanIqQuadErrResultList[0]) ? "--- deg" : string.Format(engFormatter, "{0:A4}deg", ChanIqQuadErrResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqTimingSkew:
									displayString = NotAvailable(ChanIqTimingSkewResultList[0]) ? "--- ps" : string.Format(engFormatter, "{0:A4}ps", ChanIqTimingSkewResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1CrossPwr:
									displayString = NotAvailable(ChanCrossPwrResultList[0]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanCrossPwrResultList[0]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1SyncCorrV:
									// Sync correlation has no unit, so its placeholder is '--- '
									// with a trailing space and its value is shown bare.
									displayString = NotAvailable(ChanSyncCorrResultList[0]) ? "--- " : string.Format(engFormatter, "{0:A4}", ChanSyncCorrResultList[0]);
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan2RmsEvm:
									displayString = NotAvailable(ChanRmsEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanRmsEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2PeakEvm:
									displayString = NotAvailable(ChanPeakEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPeakEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2PilotEvm:
									displayString = NotAvailable(ChanPilotEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPilotEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2DataEvm:
									displayString = NotAvailable(ChanDataEvmResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanDataEvmResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2FreqErrHz:
									displayString = NotAvailable(ChanFreqErrResultList[1]) ? "--- Hz" : string.Format(engFormatter, "{0:A4}Hz", ChanFreqErrResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2SymbClkErr:
									displayString = NotAvailable(ChanSymbClkErrResultList[1]) ? "--- ppm" : string.Format(engFormatter, "{0:A4}ppm", ChanSymbClkErrResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqGainImb:
									displayString = NotAvailable(ChanIqGainImbResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqGainImbResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqOffset:
									displayString = NotAvailable(ChanIqOffsetResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqOffsetResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqQuadErr:
									displayString = NotAvailable(ChanIqQuadErrResultList[1]) ? "--- deg" : string.Format(engFormatter, "{0:A4}deg", ChanIqQuadErrResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqTimingSkew:
									displayString = NotAvailable(ChanIqTimingSkewResultList[1]) ? "--- ps" : string.Format(engFormatter, "{0:A4}ps", ChanIqTimingSkewResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2CrossPwr:
									displayString = NotAvailable(ChanCrossPwrResultList[1]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanCrossPwrResultList[1]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2SyncCorrV:
									displayString = NotAvailable(ChanSyncCorrResultList[1]) ? "--- " : string.Format(engFormatter, "{0:A4}", ChanSyncCorrResultList[1]);
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan3RmsEvm:
									displayString = NotAvailable(ChanRmsEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanRmsEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3PeakEvm:
									displayString = NotAvailable(ChanPeakEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPeakEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3PilotEvm:
									displayString = NotAvailable(ChanPilotEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPilotEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3DataEvm:
									displayString = NotAvailable(ChanDataEvmResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanDataEvmResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3FreqErrHz:
									displayString = NotAvailable(ChanFreqErrResultList[2]) ? "--- Hz" : string.Format(engFormatter, "{0:A4}Hz", ChanFreqErrResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3SymbClkErr:
									displayString = NotAvailable(ChanSymbClkErrResultList[2]) ? "--- ppm" : string.Format(engFormatter, "{0:A4}ppm", ChanSymbClkErrResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqGainImb:
									displayString = NotAvailable(ChanIqGainImbResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqGainImbResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqOffset:
									displayString = NotAvailable(ChanIqOffsetResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqOffsetResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqQuadErr:
									displayString = NotAvailable(ChanIqQuadErrResultList[2]) ? "--- deg" : string.Format(engFormatter, "{0:A4}deg", ChanIqQuadErrResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqTimingSkew:
									displayString = NotAvailable(ChanIqTimingSkewResultList[2]) ? "--- ps" : string.Format(engFormatter, "{0:A4}ps", ChanIqTimingSkewResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3CrossPwr:
									displayString = NotAvailable(ChanCrossPwrResultList[2]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanCrossPwrResultList[2]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3SyncCorrV:
									displayString = NotAvailable(ChanSyncCorrResultList[2]) ? "--- " : string.Format(engFormatter, "{0:A4}", ChanSyncCorrResultList[2]);
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan4RmsEvm:
									displayString = NotAvailable(ChanRmsEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanRmsEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4PeakEvm:
									displayString = NotAvailable(ChanPeakEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPeakEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4PilotEvm:
									displayString = NotAvailable(ChanPilotEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanPilotEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4DataEvm:
									displayString = NotAvailable(ChanDataEvmResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanDataEvmResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4FreqErrHz:
									displayString = NotAvailable(ChanFreqErrResultList[3]) ? "--- Hz" : string.Format(engFormatter, "{0:A4}Hz", ChanFreqErrResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4SymbClkErr:
									displayString = NotAvailable(ChanSymbClkErrResultList[3]) ? "--- ppm" : string.Format(engFormatter, "{0:A4}ppm", ChanSymbClkErrResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqGainImb:
									displayString = NotAvailable(ChanIqGainImbResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqGainImbResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqOffset:
									displayString = NotAvailable(ChanIqOffsetResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanIqOffsetResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqQuadErr:
									displayString = NotAvailable(ChanIqQuadErrResultList[3]) ? "--- deg" : string.Format(engFormatter, "{0:A4}deg", ChanIqQuadErrResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqTimingSkew:
									displayString = NotAvailable(ChanIqTimingSkewResultList[3]) ? "--- ps" : string.Format(engFormatter, "{0:A4}ps", ChanIqTimingSkewResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4CrossPwr:
									displayString = NotAvailable(ChanCrossPwrResultList[3]) ? "--- dB" : string.Format(engFormatter, "{0:A4}dB", ChanCrossPwrResultList[3]);
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4SyncCorrV:
									displayString = NotAvailable(ChanSyncCorrResultList[3]) ? "--- " : string.Format(engFormatter, "{0:A4}", ChanSyncCorrResultList[3]);
                    break;

                // A selector outside the handled cases throws instead of returning null. The
                // message is built with invariant culture, so the number reads the same on any
                // locale.
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected ListSequencerWlanSwitchMimoEvmResults selector value {0}", resultNumber));
            }
            return displayString;
        }




        /// <summary>
        /// Clear any results that should be available before the measurement is complete. This 
        /// method must be overridden for completion of measurement stepping.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            // Resets every slot, not only those below STREAM_NUMBER or CHANNEL_NUMBER, so unused
            // antennas show '---' and return NaN. The markers match what the other methods expect:
            // verdicts become -1 and values become NaN. Both CollectResultsFromMeasEngine and
            // CalculateAverages call this before writing new values.
            mMeasOverallPassFail = -1d;
            for (int i = 0; i < 4; i++)
            {
                StrmRmsEvmPassFailList[i] = -1d;
            }

            for (int i = 0; i < 4; i++)
            {
                ChanRmsEvmPassFailList[i] = -1d;
                ChanFreqErrPassFailList[i] = -1d;
                ChanIqOffsetPassFailList[i] = -1d;
                ChanSymbClkErrPassFailList[i] = -1d;
            }

            // Values use NaN rather than zero, so a missing result can never be confused with a
            // measured 0 dB or 0 Hz.
            for (int i = 0; i < 4; i++)
            {
                StrmRmsEvmResultList[i] = double.NaN;
                StrmPeakEvmResultList[i] = double.NaN;
                StrmPilotEvmResultList[i] = double.NaN;
                StrmDataEvmResultList[i] = double.NaN;
                StrmCpeResultList[i] = double.NaN;
            }
            for (int i = 0; i < 4; i++)
            {
                ChanRmsEvmResultList[i] = double.NaN;
                ChanPeakEvmResultList[i] = double.NaN;
                ChanPilotEvmResultList[i] = double.NaN;
                ChanDataEvmResultList[i] = double.NaN;
                ChanFreqErrResultList[i] = double.NaN;
                ChanSymbClkErrResultList[i] = double.NaN;
                ChanIqGainImbResultList[i] = double.NaN;
                ChanIqOffsetResultList[i] = double.NaN;
                ChanIqQuadErrResultList[i] = double.NaN;
                ChanIqTimingSkewResultList[i] = double.NaN;
                ChanCrossPwrResultList[i] = double.NaN;
                ChanSyncCorrResultList[i] = double.NaN;
            }

        }

        /// <summary>
        /// Resets only the verdicts and leaves measured values in place.
        /// CalculatePassFailTestResults calls it first, so verdicts from an earlier run never mix
        /// with new ones. With limits off, or on an assertion branch, every verdict stays at -1.
        /// </summary>
        public void ClearPassFailResults()
        {
            mMeasOverallPassFail = -1d;
            for (int i = 0; i < 4; i++)
            {
                StrmRmsEvmPassFailList[i] = -1d;
            }

            for (int i = 0; i < 4; i++)
            {
                ChanRmsEvmPassFailList[i] = -1d;
                ChanFreqErrPassFailList[i] = -1d;
                ChanIqOffsetPassFailList[i] = -1d;
                ChanSymbClkErrPassFailList[i] = -1d;
            }
        }

        #endregion public methods (abstract methods from measurement base class)

        #region public methods (ICooperatedMeasurement)

        /// <summary>
        /// Releases the combined IQ buffer by shrinking it to zero, turning KeepAlive off and
        /// dropping the reference. The null check makes a second call return at once. That matters
        /// because PrepareCooperation and CompleteCooperation both call it, and an earlier run may
        /// already have released the buffer.
        /// </summary>
        public void ClearMergedTrace()
        {
            if (this.m_combinedMimoData == null)
                return;

            // The buffer is shrunk and its KeepAlive flag cleared before the field is nulled, so
            // those calls still have a reference to act on.
            this.m_combinedMimoData.Resize(0);
            this.m_combinedMimoData.KeepAlive = false;
            this.m_combinedMimoData = null;
        }

        /// <summary>
        /// Gives the engine the same buffer reference rather than a copy. It must run after every
        /// SaveCooperatedMimoResults call and before the engine's cooperated calculation, which
        /// CompleteCooperation guarantees. The direct cast throws InvalidCastException if the
        /// engine is of another type.
        /// </summary>
        public void UpdateMergedTrace()
        {
            WlanSwitchMimoEvmMeasEngine meas = (WlanSwitchMimoEvmMeasEngine  )this.mMeasEngine;

            meas.m_combinedMimoData = this.m_combinedMimoData;
        }

        /// <summary>
        /// Finishes a cooperated run on the primary. The stitched buffer is handed to the engine
        /// and the cooperated calculation runs, receiving this descriptor, only when none of the
        /// integrity bits in mask 8189 are set. Whatever the integrity, the buffer is released
        /// afterwards, so a failed capture does not leave a kept-alive buffer behind for the next
        /// run.
        /// </summary>
        protected override void CompleteCooperation()
        {
            WlanSwitchMimoEvmMeasEngine meas = this.mMeasEngine as WlanSwitchMimoEvmMeasEngine;

            
            // The mask is applied with a bitwise AND, so any set bit inside it skips the analysis,
            // while bits outside it do not.
            if ( (this.mMeasurementIntegrity & (IntegrityResult)8189) == 0)
            {
                UpdateMergedTrace();

                meas.DoCooperatedMeasSpecificCalculations(this);
            }

            this.ClearMergedTrace();
        }

     	
        private void CompleteAveraging()
        {
        }

        /// <summary>
        /// Places one antenna's acquisition into the combined buffer. The role of cooperatedMeas
        /// decides the branch, but the samples always come from this descriptor's own engine
        /// acquisition, and RemainedCooperatedCount is read from this descriptor. The primary
        /// branch must run first, because the cooperated branches write into the buffer it creates.
        /// </summary>
        public void SaveCooperatedMimoResults(MeasurementDescriptorBase cooperatedMeas)
        {
            WlanSwitchMimoEvmMeasDescriptor meas_swmimo = cooperatedMeas as WlanSwitchMimoEvmMeasDescriptor;
            WlanSwitchMimoEvmMeasEngine meas_engine_switched_mimo = this.mMeasEngine as WlanSwitchMimoEvmMeasEngine;

            // The primary creates a fresh buffer and copies its own samples into the first block.
            // Any buffer left from before is simply replaced, so PrepareCooperation clears it
            // first.
            if (cooperatedMeas.CooperationType == Types.ListSequencerCooperationType.Primary)
            {
                Agilent.Common.MemoryManager.ArraySegmentEx<float> data = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
                // The buffer is sized for CHANNEL_NUMBER equal blocks. With 1000 floats acquired
                // and three channels, room is reserved for 3000 floats. KeepAlive keeps the buffer
                // beyond this call until ClearMergedTrace turns it off.
                AllocSegment(data,meas_engine_switched_mimo.m_iqAcqData.Count * CHANNEL_NUMBER);
                data.KeepAlive = true;
                data.CopyFrom(meas_engine_switched_mimo.m_iqAcqData);
                m_combinedMimoData = data;
                return;
            }

            // A cooperated capture goes at offset (antennas - RemainedCooperatedCount) × Count of
            // its own acquisition. Every capture must therefore have the same length as the
            // primary's for the blocks to line up. Resizing to MaxLength before each copy makes
            // the whole reserved length addressable.
            if (cooperatedMeas.CooperationType == Types.ListSequencerCooperationType.Cooperated )
            {
                switch (meas_engine_switched_mimo.mSwitchMimoType)
                {
                    case Types.ListSequencerSwitchMimoType.SwitchedMimo2: 
                        //second half of the array belongs to the cooperated antenna
                        this.m_combinedMimoData.Resize(this.m_combinedMimoData.MaxLength);
                        // With two antennas there is a single cooperated capture. It is written at
                        // offset Count without checking RemainedCooperatedCount.
                        this.m_combinedMimoData.CopyFrom(meas_engine_switched_mimo.m_iqAcqData,
                                                         meas_engine_switched_mimo.m_iqAcqData.Count);
                        break;

                    case Types.ListSequencerSwitchMimoType.SwitchedMimo3:
                        // With three antennas, RemainedCooperatedCount 2 puts this capture at
                        // Count, and 1 puts it at 2 × Count. For 1000 floats that is 1000 to 1999,
                        // then 2000 to 2999. Any other count only asserts and copies nothing.
                        if (RemainedCooperatedCount == 2)
                        {
                            //second third of the array belongs to this antenna
                            this.m_combinedMimoData.Resize(this.m_combinedMimoData.MaxLength);
                            this.m_combinedMimoData.CopyFrom(meas_engine_switched_mimo.m_iqAcqData,
                                                             meas_engine_switched_mimo.m_iqAcqData.Count);
                        }
                        else if (RemainedCooperatedCount == 1)
                        {
                            //Last third belongs to this antenna
                            this.m_combinedMimoData.Resize(this.m_combinedMimoData.MaxLength);
                            this.m_combinedMimoData.CopyFrom(meas_engine_switched_mimo.m_iqAcqData,
                                                             meas_engine_switched_mimo.m_iqAcqData.Count * 2);
                        }
                        else 
                        {
                            AssertUtil.DebugAssert("Invalid SwitchMimo RemainedCooperatedCount", false);
                        }

                        break;

                    case Types.ListSequencerSwitchMimoType.SwitchedMimo4:
                        // With four antennas, remaining counts 3, 2 and 1 select offsets Count, 2
                        // × Count and 3 × Count. For 1000 floats that fills 1000, 2000 and 3000
                        // onward, after the primary's first block.
                        if (RemainedCooperatedCount == 3)
                        {
                            //second quarter of the array belongs to this antenna
                            this.m_combinedMimoData.Resize(this.m_combinedMimoData.MaxLength);
                            this.m_combinedMimoData.CopyFrom(meas_engine_switched_mimo.m_iqAcqData,
                                                             meas_engine_switched_mimo.m_iqAcqData.Count);
                        }
                        else if (RemainedCooperatedCount == 2)
                        {
                            //third quarter of the array belongs to this antenna
                            this.m_combinedMimoData.Resize(this.m_combinedMimoData.MaxLength);
                            this.m_combinedMimoData.CopyFrom(meas_engine_switched_mimo.m_iqAcqData,
                                                             meas_engine_switched_mimo.m_iqAcqData.Count * 2);
                        }
                        else if (RemainedCooperatedCount == 1)
                        {
                            //Last quarter belongs to this antenna
                            this.m_combinedMimoData.Resize(this.m_combinedMimoData.MaxLength);
                            this.m_combinedMimoData.CopyFrom(meas_engine_switched_mimo.m_iqAcqData,
                                                             meas_engine_switched_mimo.m_iqAcqData.Count * 3);
                           
                        }
                        else
                        {
                            AssertUtil.DebugAssert("Invalid SwitchMimo RemainedCooperatedCount", false);
                        }

                        break;

                    // An unknown switch type only asserts. The capture is not copied, and its
                    // block keeps whatever the resized buffer already held.
                    default:
                        AssertUtil.DebugAssert("Invalid Switch Mimo Type", false);
                        break;
                }
                return;
            }

            //I am not suppost to reach here
            AssertUtil.DebugAssert("Unknown position", false);

        }
       

        #endregion

        #region internal methods (extended from MeasurementDescriptorBase)
        /// <summary>
        /// Copies the engine's flat result arrays into the per-stream and per-channel lists after
        /// each acquisition. Verdicts are left at -1 here and are computed separately by
        /// CalculatePassFailTestResults.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            WlanSwitchMimoEvmMeasEngine meas = (WlanSwitchMimoEvmMeasEngine)this.mMeasEngine;

            // With averaging on, nothing is touched until the engine reports its average complete,
            // so intermediate passes do not overwrite the values already held.
            if (this.mAnalysisStep.AverageCount > 1 && (meas.isAverageComplete == false))
                return;

            // Clearing first means that a bad integrity or an assertion branch below leaves NaN
            // and -1 rather than numbers from an earlier run.
            this.ClearMeasurementResults();

            // Integrity is accumulated with OR, so flags set earlier, for example by
            // SetupMeasEngine, are kept. Results are unpacked only when the engine's own integrity
            // is exactly INTEGRITY_OK.
            this.mMeasurementIntegrity |= meas.Integrity;

            if (meas.Integrity== IntegrityResult.INTEGRITY_OK )
            {
                #region switched MIMO results
                if (this.m_radioStd == StdRadio.DSSS)
                {
                    AssertUtil.DebugAssert("11bg not support MIMO", false);
                }
                else
                {
                    // The stream array is laid out metric by metric, each block STREAM_NUMBER
                    // long: RMS, peak, pilot, data, then CPE. With two streams, indices 0 and 1
                    // are RMS EVM, 2 and 3 peak, 4 and 5 pilot, 6 and 7 data, and 8 and 9 CPE. The
                    // assertion checks the length against the handler's stream result names times
                    // the stream count.
                    float[] results = meas.StreamResultList;
                    AssertUtil.DebugAssert("error MIMO result number", results.Length == LseqWlanEvmMimoBebopHandler._streamResultNames.Length * STREAM_NUMBER);

                    int startIndex = 0;

                    for (int i = 0; i < STREAM_NUMBER; i++) StrmRmsEvmResultList[i] = results[startIndex + i];
                    startIndex += STREAM_NUMBER;
                    for (int i = 0; i < STREAM_NUMBER; i++) StrmPeakEvmResultList[i] = results[startIndex + i];
                    startIndex += STREAM_NUMBER;
                    for (int i = 0; i < STREAM_NUMBER; i++) StrmPilotEvmResultList[i] = results[startIndex + i];
                    startIndex += STREAM_NUMBER;
                    for (int i = 0; i < STREAM_NUMBER; i++) StrmDataEvmResultList[i] = results[startIndex + i];
                    startIndex += STREAM_NUMBER;
                    for (int i = 0; i < STREAM_NUMBER; i++) StrmCpeResultList[i] = results[startIndex + i];
                    
                    // The channel array uses the same layout with twelve metric blocks, from RMS
                    // EVM through sync correlation. With three channels it holds 36 values, and
                    // sync correlation sits at 33 to 35. Its length is checked against the channel
                    // result names times CHANNEL_NUMBER.
                    results = meas.ChannelResultList;
                    AssertUtil.DebugAssert("error MIMO result number", results.Length == LseqWlanEvmMimoBebopHandler._channelResultNames.Length * CHANNEL_NUMBER);

                    startIndex = 0;

                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanRmsEvmResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanPeakEvmResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanPilotEvmResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanDataEvmResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanFreqErrResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanSymbClkErrResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanIqGainImbResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanIqOffsetResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanIqQuadErrResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanIqTimingSkewResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanCrossPwrResultList[i] = results[startIndex + i];
                    startIndex += CHANNEL_NUMBER;
                    for (int i = 0; i < CHANNEL_NUMBER; i++) ChanSyncCorrResultList[i] = results[startIndex + i];

                    #endregion //switched MIMO
                }
            }
        }

        /// <summary>
        /// Runs on the primary before a cooperated capture and releases any combined buffer left
        /// from a previous run. The assertion states that only the primary prepares the
        /// cooperation.
        /// </summary>
        protected override void PrepareCooperation()
        {            
            AssertUtil.DebugAssert("I must be Primary Measurement", CooperationType == Types.ListSequencerCooperationType.Primary);

            ClearMergedTrace();
        }

        
        /// <summary>
        /// Turns the measured values into verdicts when limits are on. The stream and channel RMS
        /// EVM are checked against one MCS-dependent limit. Each channel's relative frequency
        /// error, IQ offset and absolute symbol clock error are checked against fixed limits. The
        /// overall verdict is 1 if any check failed and 0 otherwise. Limits off, DSSS, WA and WG
        /// leave all verdicts at -1 from ClearPassFailResults.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            ClearPassFailResults();

            WlanSwitchMimoEvmMeasEngine meas = this.mMeasEngine as WlanSwitchMimoEvmMeasEngine;

            if (this.m_wlanEvm_limitOn)
            {
                if (this.m_radioStd == StdRadio.DSSS)
                {
                    AssertUtil.DebugAssert("11bg does not support MIMO", false );
                }
                else
                {
                    bool StrmRmsEvm_Passed = true;
                    bool ChanFreqErr_Passed = true;
                    bool ChanIqOffset_Passed = true;
                    bool ChanSymbClkErr_Passed = true;
                    bool measPassed = true;

                    // For WA and WG the limit is not recomputed, yet the loops below still run
                    // against the previous m_ofdmRmsEvmLimit.
                    if (this.m_radioStd == StdRadio.WA || this.m_radioStd == StdRadio.WG)
                    {
                        AssertUtil.DebugAssert("11ag, DSSSOFDM do not support MIMO", false);
                    }
                    else
                    {
                        // The MCS index comes from the engine's decoded signal, not from a MAC
                        // variable, so the limit follows what was actually received.
                        int mcsIndex = meas.McsIndex;
                        this.m_ofdmRmsEvmLimit = Convert.ToDouble(ComputeLimitRmsEvm11n(mcsIndex, this.m_radioStd));
                    }

                    // One loop covers both the stream and the channel RMS EVM slots. It uses
                    // STREAM_NUMBER for both, which equals CHANNEL_NUMBER after Prepare.
                    for (int i = 0; i < STREAM_NUMBER; i++)
                    {
                        // Values are cast to float before comparing. A NaN result compares false
                        // and is therefore marked Fail (1), as is every slot when the limit is
                        // -999 and the EVM is above that.
                        if ((float)this.m_strmRmsEvmResultList[i] <= this.m_ofdmRmsEvmLimit)
                        {
                            this.m_strmRmsEvmPassFailList[i] = Convert.ToDouble(false);
                        }
                        else
                        {
                            StrmRmsEvm_Passed = false;
                            this.m_strmRmsEvmPassFailList[i] = Convert.ToDouble(true);
                        }

                        // A channel RMS EVM failure clears the same StrmRmsEvm_Passed flag. Either
                        // kind of RMS EVM failure fails the overall verdict through that one flag.
                        if ((float)this.m_chanRmsEvmResultList[i] <= this.m_ofdmRmsEvmLimit)
                        {
                            this.m_chanRmsEvmPassFailList[i] = Convert.ToDouble(false);
                        }
                        else
                        {
                            StrmRmsEvm_Passed = false;
                            this.m_chanRmsEvmPassFailList[i] = Convert.ToDouble(true);
                        }
                    }

                    //Channel pass/fail for frequency error
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                    {
                        // The error in Hz is divided by the carrier to give a relative error. For
                        // example, 2400 Hz on a 2.4E9 Hz carrier gives 1.0E-6, which passes when
                        // LimitFreqError is at least 1.0E-6. The sign of the error does not matter
                        // because of Math.Abs.
                        if ((float)Math.Abs(this.m_chanFreqErrResultList[i] / this.m_frequency) <= this.m_limitFreqError)
                        {
                            this.m_chanFreqErrPassFailList[i] = Convert.ToDouble(false);
                        }
                        else
                        {
                            ChanFreqErr_Passed = false;
                            this.m_chanFreqErrPassFailList[i] = Convert.ToDouble(true);
                        }
                    }

                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                    {
                        // IQ offset is compared without Math.Abs, so any value at or below the
                        // limit passes. For example, -40 against a limit of -15 passes.
                        if ((float)this.m_chanIqOffsetResultList[i] <= this.m_limitIQOffset)
                        {
                            this.m_chanIqOffsetPassFailList[i] = Convert.ToDouble(false);
                        }
                        else
                        {
                            ChanIqOffset_Passed = false;
                            this.m_chanIqOffsetPassFailList[i] = Convert.ToDouble(true);
                        }
                    }

                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                    {
                        // Symbol clock error is compared in magnitude, so -3 and +3 give the same
                        // verdict against a limit of 5.
                        if ((float)Math.Abs(this.m_chanSymbClkErrResultList[i]) <= this.m_limitSymbolClockError)
                        {
                            this.m_chanSymbClkErrPassFailList[i] = Convert.ToDouble(false);
                        }
                        else
                        {
                            ChanSymbClkErr_Passed = false;
                            this.m_chanSymbClkErrPassFailList[i] = Convert.ToDouble(true);
                        }
                    }

                    measPassed = StrmRmsEvm_Passed && ChanFreqErr_Passed && ChanIqOffset_Passed && ChanSymbClkErr_Passed;
                    this.mMeasOverallPassFail = Convert.ToDouble((!measPassed));
                }
            }
           
            // Returns true on every path, with limits on or off.
            return true;
        }


        /// <summary>
        /// Chooses the RMS EVM limit for an MCS index. 11n standards use the 0 to 32 HT numbering,
        /// and every other standard uses the 0 to 9 VHT numbering. Some engine sub-standards get a
        /// limit of exactly 0.0. When no case matches, the starting value of -999 is returned.
        /// </summary>
        double ComputeLimitRmsEvm11n(int mcsIndex, Types.ListSequencerRadioStandard radioStd)
        {
            double limit = -999;

            WlanSwitchMimoEvmMeasEngine meas = (WlanSwitchMimoEvmMeasEngine)this.mMeasEngine;
            WlanModAccuracyBebopHandler.Ofdm11nStd ac11AStd = meas.Ofdm11acStd;

            // N20_20 and N20_40 use the HT table. The check below runs first, so those two engine
            // sub-standards return 0.0 whatever the MCS.
            if (radioStd == StdRadio.N20_20 || radioStd == StdRadio.N20_40)
            {
                if (ac11AStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac20DL ||
                    ac11AStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40DL)
                {
                    limit = 0.0;
                }
                else
                {
                    // HT indices below 32 repeat the same eight modulations per stream count, so
                    // only the remainder after dividing by 8 matters. For example, MCS 13 gives
                    // quotient 1 and remainder 5, which selects the 64-QAM rate-2/3 limit, and MCS
                    // 31 gives remainder 7, the 64-QAM rate-5/6 limit. A negative index gives a
                    // negative remainder, matches no branch and keeps -999.
                    if (mcsIndex < 32)
                    {
                        int a;
                        int q = Math.DivRem(mcsIndex, 8, out a);
                        if (a == 0)
                        {
                            limit = m_limitBpskR1B2RmsEvm;
                        }
                        else if (a == 1)
                        {
                            limit = m_limitQpskR1B2RmsEvm;
                        }
                        else if (a == 2)
                        {
                            limit = m_limitQpskR3B4RmsEvm;
                        }
                        else if (a == 3)
                        {
                            limit = m_limit16QamR1B2RmsEvm;
                        }
                        else if (a == 4)
                        {
                            limit = m_limit16QamR3B4RmsEvm;
                        }
                        else if (a == 5)
                        {
                            limit = m_limit64QamR2B3RmsEvm;
                        }
                        else if (a == 6)
                        {
                            limit = m_limit64QamR3B4RmsEvm;
                        }
                        else if (a == 7)
                        {
                            limit = m_limit64QamR5B6RmsEvm;
                        }
                    }
                    else if (mcsIndex == 32)
                    {
                        // MCS 32 uses the BPSK rate-1/2 limit. Indices above 32 match nothing and
                        // keep -999.
                        limit = m_limitBpskR1B2RmsEvm;
                    }
                }
            }
            else
            {
                // Standards other than N20_20 and N20_40 use this branch. These four engine
                // sub-standards return 0.0.
                if ((ac11AStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac160DL) ||
                    (ac11AStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac80DL) ||
                    (ac11AStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211n40DL) ||
                    (ac11AStd == WlanModAccuracyBebopHandler.Ofdm11nStd.Std80211ac20DL))
                {
                    limit = 0.0;
                }
                else
                {
                    // The VHT indices 0 to 9 map directly, with 8 and 9 using the 256-QAM limits.
                    // Any other index keeps -999.
                    if (mcsIndex == 0)
                    { limit = m_limitBpskR1B2RmsEvm; }
                    else if (mcsIndex == 1)
                    { limit = m_limitQpskR1B2RmsEvm; }
                    else if (mcsIndex == 2)
                    { limit = m_limitQpskR3B4RmsEvm; }
                    else if (mcsIndex == 3)
                    { limit = m_limit16QamR1B2RmsEvm; }
                    else if (mcsIndex == 4)
                    { limit = m_limit16QamR3B4RmsEvm; }
                    else if (mcsIndex == 5)
                    { limit = m_limit64QamR2B3RmsEvm; }
                    else if (mcsIndex == 6)
                    { limit = m_limit64QamR3B4RmsEvm; }
                    else if (mcsIndex == 7)
                    { limit = m_limit64QamR5B6RmsEvm; }
                    else if (mcsIndex == 8)
                    { limit = m_limit256QamR3B4RmsEvm; }
                    else if (mcsIndex == 9)
                    { limit = m_limit256QamR5B6RmsEvm; }
                }
            }
            // Returns the chosen limit as a double. The caller stores it in m_ofdmRmsEvmLimit
            // before comparing.
            return limit;
        }

        /// <summary>
        /// Rebuilds this descriptor's values as a running linear average over the given
        /// measurements. Verdicts are not averaged: they stay at -1 from ClearMeasurementResults
        /// until CalculatePassFailTestResults runs again.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int numAverages = 0;
            // Every value starts at NaN before the first measurement is folded in.
            ClearMeasurementResults();

            // The foreach casts each element to this descriptor type, so a list holding another
            // descriptor type throws InvalidCastException at that element.
            foreach (WlanSwitchMimoEvmMeasDescriptor otherMeas in measurements)
            {
                // The count is incremented before use, so the first measurement is passed with 1,
                // the second with 2, and so on. The DSSS check is repeated for every element.
                numAverages++;
                if (m_radioStd == StdRadio.DSSS)
                {
                    AssertUtil.DebugAssert("11bg does not support MIMO", false);
                }
                else
                {
                    // Each call passes the other measurement's value, the running value and the
                    // running count. The result replaces the running value, for each stream slot
                    // below STREAM_NUMBER.
                    for (int i = 0; i < STREAM_NUMBER; i++)
                        StrmRmsEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.StrmRmsEvmResultList[i], StrmRmsEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < STREAM_NUMBER; i++)
                        StrmPeakEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.StrmPeakEvmResultList[i], StrmPeakEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < STREAM_NUMBER; i++)
                        StrmPilotEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.StrmPilotEvmResultList[i], StrmPilotEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < STREAM_NUMBER; i++)
                        StrmDataEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.StrmDataEvmResultList[i], StrmDataEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < STREAM_NUMBER; i++)
                        StrmCpeResultList[i] = AveragingRemove.DoAverage(otherMeas.StrmCpeResultList[i], StrmCpeResultList[i], numAverages, AveragingMethod.Linear);

                    // Channel values are folded the same way for each slot below CHANNEL_NUMBER.
                    // Slots beyond the counts stay NaN.
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanRmsEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanRmsEvmResultList[i], ChanRmsEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanPeakEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanPeakEvmResultList[i], ChanPeakEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanPilotEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanPilotEvmResultList[i], ChanPilotEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanDataEvmResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanDataEvmResultList[i], ChanDataEvmResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanFreqErrResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanFreqErrResultList[i], ChanFreqErrResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanSymbClkErrResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanSymbClkErrResultList[i], ChanSymbClkErrResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanIqGainImbResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanIqGainImbResultList[i], ChanIqGainImbResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanIqOffsetResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanIqOffsetResultList[i], ChanIqOffsetResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanIqQuadErrResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanIqQuadErrResultList[i], ChanIqQuadErrResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanIqTimingSkewResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanIqTimingSkewResultList[i], ChanIqTimingSkewResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanCrossPwrResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanCrossPwrResultList[i], ChanCrossPwrResultList[i], numAverages, AveragingMethod.Linear);
                    for (int i = 0; i < CHANNEL_NUMBER; i++)
                        ChanSyncCorrResultList[i] = AveragingRemove.DoAverage(otherMeas.ChanSyncCorrResultList[i], ChanSyncCorrResultList[i], numAverages, AveragingMethod.Linear);
                }
            }
        }

        /// <summary>
        /// Maps the MAC WLAN standard onto the list-sequencer standard that Prepare and the
        /// pass/fail code switch on. B becomes DSSS, A and G become WA and WG, and the N and AC
        /// widths keep their names. Anything else asserts and returns Manual.
        /// </summary>
        private static StdRadio ConvertWlanRadioToListSequencerRadio(Types.WLANRadioStandard std)
        {
            StdRadio result = StdRadio.Manual;
            switch(std)
            {
                case Types.WLANRadioStandard.A:
                    result = StdRadio.WA;
                    break;
                case Types.WLANRadioStandard.B:
                    result = StdRadio.DSSS;
                    break;
                case Types.WLANRadioStandard.G:
                    result = StdRadio.WG;
                    break;
                case Types.WLANRadioStandard.N20_20:
                    result = StdRadio.N20_20;
                    break;
                case Types.WLANRadioStandard.N20_40:
                    result = StdRadio.N20_40;
                    break;
                case Types.WLANRadioStandard.N40_40:
                    result = StdRadio.N40_40;
                    break;
                case Types.WLANRadioStandard.AC20:
                    result = StdRadio.AC20;
                    break;
                case Types.WLANRadioStandard.AC40:
                    result = StdRadio.AC40;
                    break;
                case Types.WLANRadioStandard.AC80:
                    result = StdRadio.AC80;
                    break;
                case Types.WLANRadioStandard.AC160:
                    result = StdRadio.AC160;
                    break;
                default:
                    AssertUtil.DebugAssert("Unknown WLANRadioStandard", false);
                    break;
            }

            return result;

       
        }

        /// <summary>
        /// Chooses the analysis mode. A and G give OFDM, B gives DSSS, and every other value,
        /// including unknown ones, gives OFDM11N_AC, the only mode SetupMeasEngine configures.
        /// </summary>
        private static WlanModAccuracyBebopHandler.ModeName ConvertWlanRadioToModName(Types.WLANRadioStandard std)
        {
            switch (std)
            {
                case Types.WLANRadioStandard.A:
                case Types.WLANRadioStandard.G:            
                    return WlanModAccuracyBebopHandler.ModeName.OFDM;
                case Types.WLANRadioStandard.B:
                    return WlanModAccuracyBebopHandler.ModeName.DSSS;
                default:
                    return WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC;
            }
        }

        /// <summary>
        /// Returns the raw stored number for a selector: verdicts as -1, 0 or 1, and measured
        /// values possibly NaN. Each handled case overwrites the NaN starting value. Selectors
        /// outside the handled cases throw ApplicationException, formatted with invariant culture.
        /// The extension argument is not used.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, Object extension = null)
        {
            double result = double.NaN;
            switch ((ListSequencerWlanSwitchMimoEvmResults)resultNumber)
            {
                case ListSequencerWlanSwitchMimoEvmResults.Overall_PassFail:
                    result = mMeasOverallPassFail;
                    break;

                // Stream and channel verdicts read slot n-1 for index n, just as
                // GetFormattedMeasurementResult does.
                case ListSequencerWlanSwitchMimoEvmResults.Strm1RmsEvmPassFail:
                    result = m_strmRmsEvmPassFailList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2RmsEvmPassFail:
                    result = m_strmRmsEvmPassFailList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3RmsEvmPassFail:
                    result = m_strmRmsEvmPassFailList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4RmsEvmPassFail:
                    result = m_strmRmsEvmPassFailList[3];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1RmsEvmPassFail:
                    result = m_chanRmsEvmPassFailList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2RmsEvmPassFail:
                    result = m_chanRmsEvmPassFailList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3RmsEvmPassFail:
                    result = m_chanRmsEvmPassFailList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4RmsEvmPassFail:
                    result = m_chanRmsEvmPassFailList[3];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1FreqErrPassFail:
                    result = m_chanFreqErrPassFailList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2FreqErrPassFail:
                    result = m_chanFreqErrPassFailList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3FreqErrPassFail:
                    result = m_chanFreqErrPassFailList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4FreqErrPassFail:
                    result = m_chanFreqErrPassFailList[3];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqOffsetPassFail:
                    result = m_chanIqOffsetPassFailList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqOffsetPassFail:
                    result = m_chanIqOffsetPassFailList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqOffsetPassFail:
                    result = m_chanIqOffsetPassFailList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqOffsetPassFail:
                    result = m_chanIqOffsetPassFailList[3];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1SymbClkErrPassFail:
                    result = m_chanSymbClkErrPassFailList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2SymbClkErrPassFail:
                    result = m_chanSymbClkErrPassFailList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3SymbClkErrPassFail:
                    result = m_chanSymbClkErrPassFailList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4SymbClkErrPassFail:
                    result = m_chanSymbClkErrPassFailList[3];
                    break;

                // Measured values come straight from the backing fields, with no unit conversion.
                case ListSequencerWlanSwitchMimoEvmResults.Strm1RmsEvm:
                    result = m_strmRmsEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1PeakEvm:
                    result = m_strmPeakEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1PilotEvm:
                    result = m_strmPilotEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1DataEvm:
                    result = m_strmDataEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm1CPE:
                    result = m_strmCpeResultList[0];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm2RmsEvm:
                    result = m_strmRmsEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2PeakEvm:
                    result = m_strmPeakEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2PilotEvm:
                    result = m_strmPilotEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2DataEvm:
                    result = m_strmDataEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm2CPE:
                    result = m_strmCpeResultList[1];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm3RmsEvm:
                    result = m_strmRmsEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3PeakEvm:
                    result = m_strmPeakEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3PilotEvm:
                    result = m_strmPilotEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3DataEvm:
                    result = m_strmDataEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm3CPE:
                    result = m_strmCpeResultList[2];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Strm4RmsEvm:
                    result = m_strmRmsEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4PeakEvm:
                    result = m_strmPeakEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4PilotEvm:
                    result = m_strmPilotEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4DataEvm:
                    result = m_strmDataEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Strm4CPE:
                    result = m_strmCpeResultList[3];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan1RmsEvm:
                    result = m_chanRmsEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1PeakEvm:
                    result = m_chanPeakEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1PilotEvm:
                    result = m_chanPilotEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1DataEvm:
                    result = m_chanDataEvmResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1FreqErrHz:
                    result = m_chanFreqErrResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1SymbClkErr:
                    result = m_chanSymbClkErrResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqGainImb:
                    result = m_chanIqGainImbResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqOffset:
                    result = m_chanIqOffsetResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqQuadErr:
                    result = m_chanIqQuadErrResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1IqTimingSkew:
                    result = m_chanIqTimingSkewResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1CrossPwr:
                    result = m_chanCrossPwrResultList[0];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan1SyncCorrV:
                    result = m_chanSyncCorrResultList[0];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan2RmsEvm:
                    result = m_chanRmsEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2PeakEvm:
                    result = m_chanPeakEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2PilotEvm:
                    result = m_chanPilotEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2DataEvm:
                    result = m_chanDataEvmResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2FreqErrHz:
                    result = m_chanFreqErrResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2SymbClkErr:
                    result = m_chanSymbClkErrResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqGainImb:
                    result = m_chanIqGainImbResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqOffset:
                    result = m_chanIqOffsetResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqQuadErr:
                    result = m_chanIqQuadErrResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2IqTimingSkew:
                    result = m_chanIqTimingSkewResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2CrossPwr:
                    result = m_chanCrossPwrResultList[1];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan2SyncCorrV:
                    result = m_chanSyncCorrResultList[1];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan3RmsEvm:
                    result = m_chanRmsEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3PeakEvm:
                    result = m_chanPeakEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3PilotEvm:
                    result = m_chanPilotEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3DataEvm:
                    result = m_chanDataEvmResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3FreqErrHz:
                    result = m_chanFreqErrResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3SymbClkErr:
                    result = m_chanSymbClkErrResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqGainImb:
                    result = m_chanIqGainImbResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqOffset:
                    result = m_chanIqOffsetResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqQuadErr:
                    result = m_chanIqQuadErrResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3IqTimingSkew:
                    result = m_chanIqTimingSkewResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3CrossPwr:
                    result = m_chanCrossPwrResultList[2];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan3SyncCorrV:
                    result = m_chanSyncCorrResultList[2];
                    break;

                case ListSequencerWlanSwitchMimoEvmResults.Chan4RmsEvm:
                    result = m_chanRmsEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4PeakEvm:
                    result = m_chanPeakEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4PilotEvm:
                    result = m_chanPilotEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4DataEvm:
                    result = m_chanDataEvmResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4FreqErrHz:
                    result = m_chanFreqErrResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4SymbClkErr:
                    result = m_chanSymbClkErrResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqGainImb:
                    result = m_chanIqGainImbResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqOffset:
                    result = m_chanIqOffsetResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqQuadErr:
                    result = m_chanIqQuadErrResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4IqTimingSkew:
                    result = m_chanIqTimingSkewResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4CrossPwr:
                    result = m_chanCrossPwrResultList[3];
                    break;
                case ListSequencerWlanSwitchMimoEvmResults.Chan4SyncCorrV:
                    result = m_chanSyncCorrResultList[3];
                    break;

                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected ListSequencerWlanSwitchMimoEvmResults value {0}", resultNumber));

            }
            return result;
        }

        /// <summary>
        /// Returns null for every result number, so callers get no array results from this
        /// descriptor.
        /// </summary>
        public override float[] GetMeasurementResultArray(int resultNumber)
        {
            float[] resultArray = null;
            resultArray = null;
            return resultArray;
        }
        #endregion internal methods
    }
}
