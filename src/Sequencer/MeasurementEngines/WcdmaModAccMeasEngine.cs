using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    internal class WcdmaModAccMeasEngine : MeasEngineBase
    {
        #region Static Variables and Methods

        /// <summary>
        /// Slot count passed to the handler when it is initialised in the constructor.
        /// </summary>
        private const int NUM_OF_MAX_SLOTS_RHO = 15;
        private static WcdmaModAccMeasEngine m_WcdmaModAccMeasEngineInstance = null;

        /// <summary>
        /// Get an instance of this class, the class is a singleton and so the instance on subsequent calls in the same program should be the same
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static WcdmaModAccMeasEngine CreateInstance(string name)
        {
            // The name is used only on the first call. Later calls return the existing instance
            // whatever name is passed.
            if (m_WcdmaModAccMeasEngineInstance == null)
            {
                m_WcdmaModAccMeasEngineInstance = new WcdmaModAccMeasEngine(name);
            }

            return m_WcdmaModAccMeasEngineInstance;
        }
        #endregion

        #region Class Variables

        private LseqWcdmaModAccBebopHandler m_WcdmaModAccBebopHandler = null;

        
        #endregion

        #region Class Data Properties
        /// <summary>
        /// ActiveFlagUserEntryV [CHOICE] = Set whether to automatically detect active channels.
        /// </summary>		
        public float[] ActiveFlagUserEntryV { get; set; }

        /// <summary>
        /// ActiveIDMode [CHOICE] = Set the options for active channel identification.
        /// </summary>		
        public int ActiveIDMode { get; set; }

        /// <summary>
        /// ActiveIDPowerThresholdInDB [RANGE] = Set the threshold for detecting active codes if ActiveIDMode = Auto.
        /// </summary>		
        public float ActiveIDPowerThresholdInDB { get; set; }

        /// <summary>
        /// Alpha [RANGE] = Set the RRC alpha filter parameter.
        /// </summary>		
        public float Alpha { get; set; }

        /// <summary>
        /// AnalysisMode [CHOICE] = Select which demodulation process should be used on the captured waveform.
        /// </summary>		
        public int AnalysisMode { get; set; }

        /// <summary>
        /// AnalysisOffsetTruncateCorr [RANGE] = Sets The fractional portion of SATriggerAddTimeInserted.
        /// </summary>		
        public double AnalysisOffsetTruncateCorr { get; set; }

        /// <summary>
        /// CalculateEVMWithoutHeadAndTail [BOOLEAN] = Set whether to omit the first 4 and last 2 chips of a slot for EVM calculation.  From 3GPP Rel 7.10.1, EVM should be calculated over slot consisting only of chips #1 through #2556. #0 and #25557-#2559 are typically omitted.
        /// </summary>		
        public bool CalculateEVMWithoutHeadAndTail { get; set; }

        /// <summary>
        /// CodeLevelForPkCDE [RANGE] = Set the code level for Pk CDE
        /// </summary>		
        public int CodeLevelForPkCDE { get; set; }

        /// <summary>
        /// CodeWordLength [RANGE] =  Set the code-word length for the In-phase and Quadrature arms when channelization code is 256.
        /// </summary>		
        public int CodeWordLength { get; set; }

        /// <summary>
        /// CompensateIQImpairments [BOOLEAN] = Compensate impairments
        /// </summary>		
        public bool CompensateIQImpairments { get; set; }

        /// <summary>
        /// DemodAnalysisPCGInterval [RANGE] = Sets the number of pcg to use for demodulation analysis mode.
        /// </summary>		
        public int DemodAnalysisPCGInterval { get; set; }

        /// <summary>
        /// DemodAnalysisPCGOffset [RANGE] = Sets the pcg offset to use demodulation analysis mode.
        /// </summary>		
        public int DemodAnalysisPCGOffset { get; set; }

        /// <summary>
        /// DesiredSlotIndex [RANGE] = Set the index of the slot from a multislot capture to analyze and display (zero based).
        /// </summary>		
        public int DesiredSlotIndex { get; set; }

        /// <summary>
        /// DisableSlotBySlotFreqCompen [BOOLEAN] = Frequency error compensates slot by slot if false.  Frequency error overall compensation target signal if true.
        /// </summary>		
        public bool DisableSlotBySlotFreqCompen { get; set; }


        /// <summary>
        /// DoPreFrequencyEstimationFlag [BOOLEAN] = Frequency estimation compensates slot by slot if false.  Frequency estimation overall compensation if true.
        /// </summary>		
        public bool DoPreFrequencyEstimationFlag { get; set; }

        /// <summary>
        /// DownlinkPrimaryScramblingCodeNumber [RANGE] = Set the primary scrambling code number for the downlink.
        /// </summary>		
        public int DownlinkPrimaryScramblingCodeNumber { get; set; }

        /// <summary>
        /// ScramblerAutoDetectionFlag [BOOLEAN] = If enabled, the downlink scrambling code number will automatically extracted from LTE FDD analysis.  DownlinkPrimaryScramblingCodeNumber will be overwritten.
        /// </summary>		
        public bool ScramblerAutoDetectionFlag { get; set; }

        /// <summary>
        /// EnableDemodOnlyMode [BOOLEAN] = Enable demodulation only mode by passing Triggers.  That results to reset results of banner, CDE plot and EVM plot etc. to improve Demod robustness.
        /// </summary>		
        public bool EnableDemodOnlyMode { get; set; }

        /// <summary>
        /// EnableEHSPAFeatures [BOOLEAN] = Enable E_HSPA modulation formats - Enable EHS-DSCH/E-DSCH/ E-H-ARQ-I/E-DPCCH/HS-SCCH Orders 1, 3, and 4 demodulation features. Otherwise downlink channels are downlink.
        /// </summary>		
        public bool EnableEHSPAFeatures { get; set; }

        /// <summary>
        /// EnableHSDPAFeatures [BOOLEAN] = Enable HSDPA demodulation features.
        /// </summary>		
        public bool EnableHSDPAFeatures { get; set; }

        /// <summary>
        /// EnableMultiChannelTimingCompensation [BOOLEAN] = Enable multichannel timing compensation.
        /// </summary>		
        public bool EnableMultiChannelTimingCompensation { get; set; }

        /// <summary>
        /// EstimateIQImpairments [BOOLEAN] = Estimate impairments
        /// </summary>		
        public bool EstimateIQImpairments { get; set; }

        /// <summary>
        /// EvmIncludingIQOffset [BOOLEAN] = When enabled overall rms EVM and peak EVM include the IQ offset per the standard.  When disabled they do not.
        /// </summary>		
        public bool EvmIncludingIQOffset { get; set; }


        /// <summary>
        /// IorQBurst
        /// </summary>
        public int IorQBurst { get; set; }

        /// <summary>
        /// HSDPCCHBurst
        /// </summary>		
        public int HSDPCCHBurst { get; set; }

        /// <summary>
        /// IqVectorRatio [RANGE] = Specify the Dpdch/Dpcch power ratio of the uplink if the IqRatioMode=(WCDMAIQRATIO.USE_MANUAL_INPUT_VALUE).
        /// </summary>		
        public float IqVectorRatio { get; set; }

        /// <summary>
        /// MaximumCodeLevel [RANGE] = Set the maximum code level that is searched.
        /// </summary>		
        public int MaximumCodeLevel { get; set; }

        /// <summary>
        /// MinimumCodeLevelDownlink [RANGE] = Set the minimum downlink code level that is searched.
        /// </summary>		
        public int MinimumCodeLevelDownlink { get; set; }

        /// <summary>
        /// MinimumCodeLevelUplink [RANGE] = Set the minimum uplink code level that is searched.
        /// </summary>		
        public int MinimumCodeLevelUplink { get; set; }

        /// <summary>
        /// ModFormatIDMode [CHOICE] = Set the options for modulation format identification.
        /// </summary>		
        public int ModFormatIDMode { get; set; }

        /// <summary>
        /// ModFormatUserEntry [CHOICE] = Set the modulation formats for the corresponding active channels.
        /// </summary>		
        public float[] ModFormatUserEntryV { get; set; }

        /// <summary>
        /// MultiCarrierFilter [BOOLEAN] = Always set to false for UE capture since it need to compensate after slot sync.
        /// </summary>		
        public bool MultiCarrierFilter { get; set; }

        /// <summary>
        /// PowerBurst [3GPP TS 25.891] =  Specify the output power offset of the PRACH Message Part with respect to DPCCH output power in the last slot prior to PRACH transmission, dB.
        /// </summary>		
        public int PowerBurst { get; set; }

        /// <summary>
        /// PreambleSignature [3GPP TS 34.121] = Specify whether the demodulation process to run on a signal as if the last captured slot was from a DPCCH slot or PRACH cyclic preamble.
        /// </summary>		
        public int PreambleSignature { get; set; }

        /// <summary>
        /// RadioLink [INSTR] = Select physical link downlink, uplink data, inphase data, quadrature data
        /// </summary>		
        public string RadioLink { get; set; }

        /// <summary>
        /// SignalChipRate [RANGE] = Specify the expected chip rate that the modulation results should be derived from.
        /// </summary>		
        public float SignalChipRate { get; set; }

        /// <summary>
        /// SkipRxFilter [BOOLEAN] = Enable/disable skip of Rx filter
        /// </summary>		
        public bool SkipRxFilter { get; set; }

        /// <summary>
        /// SpectralInversion [BOOLEAN] = When enabled captured data is treated as spectrally inverted and any expected non-inverted signal will not be demodulated.
        /// </summary>		
        public bool SpectralInversion { get; set; }

        /// <summary>
        /// SuppressSCHFlag [BOOLEAN] = If enabled, SCH detection as sync ref was disabled. It is configured under false for default setting.
        /// </summary>		
        public bool SuppressSCHFlag { get; set; }

        /// <summary>
        /// SymbolBasedSyncCodeIndex [RANGE] = Set the code index to be used to generate symbol based sync.
        /// </summary>		
        public int SymbolBasedSyncCodeIndex { get; set; }

        /// <summary>
        /// SymbolBasedSyncCodeLevel [RANGE] = Set the code level to be used to generate symbol based sync.
        /// </summary>		
        public int SymbolBasedSyncCodeLevel { get; set; }

        /// <summary>
        /// SyncModeSelectionDownlink [CHOICE] [DIALOG: DDWDownlinkSettingsDialog ""#Radiolink=(WCDMADDWRADIOLINK.DOWNLINK)""]= Select the synchronization mode to use when demodulating a downlink signal.
        /// </summary>		
        public int SyncModeSelectionDownlink { get; set; }

        /// <summary>
        /// SyncModeSelectionUplink [CHOICE] [DIALOG: DDWUplinkSettingsDialog ""#Radiolink=(WCDMADDWRADIOLINK.UPLINK)""]= Select the synchronization mode to use when demodulating an uplink signal.
        /// </summary>		
        public int SyncModeSelectionUplink { get; set; }


        /// <summary>
        /// SyncSlotFormat [STR] = Set the Slot format for a DPCCH is specified if the last captured slot or the preamble is DPCCH. When preamble is used, both DPCCH and its slot format 'set to 0' must be set.
        /// </summary>		
        public string SyncSlotFormat { get; set; }

        /// <summary>
        /// SyncWithInvertedSCH [BOOLEAN] = If enabled, demodulator detects a sync based on SCHs detection with phase rotated by 90 degree.
        /// </summary>		
        public bool SyncWithInvertedSCH { get; set; }

        /// <summary>
        /// TimeOffset [RANGE] Calculates the time from the captured data to the end of the captured slot which is typically also the start of the first DPCCH slot.
        /// </summary>
        internal double TimeOffset
        {
            // Converts the handler's time offset, in microseconds, into chips at SignalChipRate.
            // For example, 100 µs at 3.84e6 chips/s gives 100e-6 * 3.84e6 = 384 chips.
            get
            {
                double phy = double.NaN;
                double timeOffset, timeOffsetInPhy, timeOffsetInSec;
                double signalRate = SignalChipRate;
                double analysisOffsetInUSec = AnalysisOffset;
                bool isDownlinkLink = RadioLink == "WCDMADownlink";
                // The downlink sync mode is read for every link, but it only matters when
                // RadioLink is "WCDMADownlink".
                LseqWcdmaModAccBebopHandler.DemodSyncTypeBs syncType = (LseqWcdmaModAccBebopHandler.DemodSyncTypeBs)
                    SyncModeSelectionDownlink;

                // The STTD downlink path uses only the handler's own time offset. The
                // analysis-offset, trigger and IF-span corrections below are not applied here.
                if (isDownlinkLink && syncType == LseqWcdmaModAccBebopHandler.DemodSyncTypeBs.STTD)
                {
                    // The handler offset is used only when the STTD difference result is valid.
                    // Otherwise the fixed value below is returned instead of a computed one.
                    if (m_WcdmaModAccBebopHandler.SttdDiffResultValid)
                    {
                        timeOffset = m_WcdmaModAccBebopHandler.TimeOffset;
                        timeOffsetInSec = timeOffset * 1e-6;
                        timeOffsetInPhy = timeOffsetInSec * signalRate;
                        phy = timeOffsetInPhy;
                    }
                    else
                        phy = 3.84e6;
                }
                else
                {
                    // Without a time reference there is nothing to measure from, so the result is
                    // NaN rather than a number. Callers must handle NaN.
                    if (m_TimeRefEnabled == false)
                    {
                        phy = double.NaN;
                    }
                    else
                    {
                        // The whole-number part of the analysis offset is kept here, because
                        // AnalysisOffsetTruncateCorr holds its fractional part. The difference is
                        // scaled by 1e6 so it matches the other terms, which are in microseconds.
                        double analysisOffsetTruncateCorr =1e6*(analysisOffsetInUSec - AnalysisOffsetTruncateCorr
                                                             );
                        // Four corrections are summed in microseconds: the demodulated offset, the
                        // truncated analysis offset, the trigger delay net of interpolator time,
                        // and the offset added by IF-span resampling. Dropping any one of them
                        // shifts the reported timing.
                        timeOffset = m_WcdmaModAccBebopHandler.TimeOffset +
                                     analysisOffsetTruncateCorr +
                                     (TriggerDelay - TriggerInterpolatorTime)*1e6 +
                                     m_WcdmaModAccBebopHandler.IFSpanTimeOffsetUs;
                        // The fine adjustment works in microseconds and depends on the chip rate,
                        // so it must run before the conversion to seconds and chips.
                        timeOffset = WcdmaDemodCommon.AdjustTimeOffset(timeOffset, signalRate);//Make fine adjustment.
                        timeOffsetInSec = timeOffset * 1e-6;
                        timeOffsetInPhy = timeOffsetInSec * signalRate;
                        phy = timeOffsetInPhy;
                    }
                }

                return phy;
            }
        }

        /// <summary>
        /// Use MultiChannelEstimator = Enable or disable all multi-channel estimator.
        /// </summary>		
        public bool UseMultiChannelEstimator { get; set; }

        /// <summary>
        /// UplinkLongScramblingCodeNumber [RANGE] = Set the long spreading code number for the captured WCDMA signal.
        /// </summary>		
        public int UplinkLongScramblingCodeNumber { get; set; }


        /// <summary>
        /// TotalNumSlots [3GPP TS 25.213] = Specify the PRACH cyclic preamble slot length or channel.
        /// </summary>		
        public int TotalNumSlots { get; set; }

        public int TxDiversityMode { get; set; }

        /// <summary>
        /// Bebop sync collocation mode selection
        /// </summary>
        public int SyncConfig { get; set; }

        /// <summary>
        /// Fine Timing functionality
        /// </summary>
        public bool FineTimingFlag { get; set; }


        /// <summary>
        /// SCCPCH CodeIndex
        /// </summary>
        public int SCCPCHCodeIndex { get; set; }

        /// <summary>
        /// SCCPCH CodeLevel
        /// </summary>
        public int SCCPCHCodeLevel { get; set; }
        #endregion

        #region Properties of Calculation Results

        /// <summary>
        /// Get the CPICH power in the Over Slot state 
        /// </summary>
        internal double CpichPowerOverSlot
        {
            get
            {
                return m_WcdmaModAccBebopHandler.CPICHPowerActiveSlotsAverage;
            }
        }
          

        /// <summary>
        /// Get the Total power in the Over Slot state 
        /// </summary>
        internal double TotalPowerOverSlot
        {
            get
            {
                return m_WcdmaModAccBebopHandler.TotalPowerFullLengthInDBm;
            }
        }

        /// <summary>
        /// Get the first slot number in the over slot state 
        /// </summary>
        internal int FirstSlotNumber
        {
            get
            {
                return m_WcdmaModAccBebopHandler.FirstPcgIndex;
            }
        }

        /// <summary>
        /// Get the DPCCH slot format used for synchronization
        /// </summary>
        internal double DpcchSlotFormat 
        {
            get
            {
                return m_WcdmaModAccBebopHandler.SyncSlotFormatUsed;
            }
        }

        /// <summary>
        /// Get the detected PRACH preamble signature
        /// </summary>
        internal double DetectedPreambleSignature
        {
            get
            {
                return m_WcdmaModAccBebopHandler.DetectedPreambleSignature;
            }
        }

        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Private so that instances are created only through CreateInstance.
        /// </summary>
        private WcdmaModAccMeasEngine(string name)
            : base(name)
        {
            IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
            m_WcdmaModAccBebopHandler = new LseqWcdmaModAccBebopHandler(bebopServer);

            // The handler starts out configured for uplink with room for NUM_OF_MAX_SLOTS_RHO
            // slots. SetupBebopHandler later switches the link through setMediator on every run.
            m_WcdmaModAccBebopHandler.Initialize("WCDMAUplink", NUM_OF_MAX_SLOTS_RHO);
            // Setup Banner parent array observer
            m_WcdmaModAccBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            // Shares the same handler with the base class, so base-class logic acts on the WCDMA
            // handler.
            m_BebopHandlerBase = m_WcdmaModAccBebopHandler;
        }


        /// <summary>
        /// Destructor, Will turn off measurements so no unneccesary measure is done to the signal
        /// </summary>
        ~WcdmaModAccMeasEngine()
        {
            // Disables the handler when this engine is finalised, so it runs no further
            // measurements.
            m_WcdmaModAccBebopHandler.Enabled = false;
        }

        #endregion

        /// <summary>
        /// RunCalculation, Run the WCDMA modulation accuracy analysis on the captured IQ samples
        /// </summary>
        /// <param name="iqSamples"></param>
        /// <param name="sampleInterval"></param>
        /// <param name="measDescriptor"></param>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            // Configuration is pushed before the data is assigned, so every run uses the current
            // property values.
            SetupBebopHandler();
            m_WcdmaModAccBebopHandler.Data = iqSamples;
            // The samples are interleaved I/Q floats, so the point count is half the length. For
            // example, 20000 floats give 10000 complex points.
            m_WcdmaModAccBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            // The sample interval is in seconds, so this is the rate in samples per second. For
            // example, 1e-7 s gives 10 MHz.
            m_WcdmaModAccBebopHandler.SamplingFrequency = 1 / sampleInterval;

            // Reset on every run so that, when the branch below is skipped, TimeOffset adds no
            // offset left over from an earlier run.
            m_WcdmaModAccBebopHandler.IFSpanTimeOffsetUs = 0;
            // Captures sampled above 6.25 MHz are first processed through the IF-span task at
            // 4.8828125 MHz. A 10 MHz capture takes this path, while a 5 MHz capture does not.
            if (m_WcdmaModAccBebopHandler.SamplingFrequency > 6.25E6)
            {
                double newSamplingFrequency = 4.8828125E6;
                m_WcdmaModAccBebopHandler.ExecuteTaskIFSpan(newSamplingFrequency);
            }

            // Composite analysis must run after any IF-span processing, because it is the step
            // whose per-slot errors are collected below.
            m_WcdmaModAccBebopHandler.ExecuteTaskCompositeAnalysis();
            // The result is reset on each run and then built up by OR-ing flags, so earlier runs
            // leave nothing behind.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            // The IF-span error is read even when the IF-span task did not run on this call.
            int error = m_WcdmaModAccBebopHandler.ErrorIFSpanAnalysis;
            mIntegrityResult |= BebopErrorToIntegrityResult(error);
            // Indexes slots 0 through TotalNumSlots - 1, so ErrorCompositeAnalysisInSlot must hold
            // at least that many entries. A zero or negative TotalNumSlots adds no slot errors.
            for (int slotNum = 0; slotNum < TotalNumSlots; ++slotNum)
            {
                IntegrityResult integrityResult = BebopErrorToIntegrityResult(m_WcdmaModAccBebopHandler.ErrorCompositeAnalysisInSlot[slotNum]);
                // Any slot's error flags mark the whole measurement, because the flags are
                // combined with OR and never cleared inside the loop.
                mIntegrityResult |= integrityResult;
            }
        }

        /// <summary>
        /// SetupBebopHandler, Populate our BebopHandler with all the data that has been configured from the UI and got from scpi through
        /// our Data properties 
        /// </summary>
        private void SetupBebopHandler()
        {
            // The link is set first, so the settings below apply to the selected radio link.
            m_WcdmaModAccBebopHandler.setMediator(RadioLink);
            m_WcdmaModAccBebopHandler.ActiveFlagUserEntryV = ActiveFlagUserEntryV;
            m_WcdmaModAccBebopHandler.ActiveIDMode = ActiveIDMode;
            m_WcdmaModAccBebopHandler.ActiveIDPowerThresholdInDB = ActiveIDPowerThresholdInDB;
            m_WcdmaModAccBebopHandler.Alpha = Alpha;
            m_WcdmaModAccBebopHandler.AnalysisMode = AnalysisMode;
            m_WcdmaModAccBebopHandler.CalculateEVMWithoutHeadAndTail = CalculateEVMWithoutHeadAndTail;
            m_WcdmaModAccBebopHandler.CodeLevelForPkCDE = CodeLevelForPkCDE;
            m_WcdmaModAccBebopHandler.CodeWordLength = CodeWordLength;
            m_WcdmaModAccBebopHandler.CompensateIQImpairments = CompensateIQImpairments;
            m_WcdmaModAccBebopHandler.DemodAnalysisPCGInterval = DemodAnalysisPCGInterval;
            m_WcdmaModAccBebopHandler.DemodAnalysisPCGOffset = DemodAnalysisPCGOffset;
            m_WcdmaModAccBebopHandler.DesiredSlotIndex = DesiredSlotIndex;
            m_WcdmaModAccBebopHandler.DisableSlotBySlotFreqCompen = DisableSlotBySlotFreqCompen;
            m_WcdmaModAccBebopHandler.DoPreFrequencyEstimationFlag = DoPreFrequencyEstimationFlag;
            m_WcdmaModAccBebopHandler.DownlinkPrimaryScramblingCodeNumber = DownlinkPrimaryScramblingCodeNumber;
            m_WcdmaModAccBebopHandler.ScramblerAutoDetectionFlag = ScramblerAutoDetectionFlag;
            m_WcdmaModAccBebopHandler.EnableDemodOnlyMode = EnableDemodOnlyMode;
            m_WcdmaModAccBebopHandler.EnableEHSPAFeatures = EnableEHSPAFeatures;
            m_WcdmaModAccBebopHandler.EnableHSDPAFeatures = EnableHSDPAFeatures;
            m_WcdmaModAccBebopHandler.EnableMultiChannelTimingCompensation = EnableMultiChannelTimingCompensation;
            m_WcdmaModAccBebopHandler.EstimateIQImpairments = EstimateIQImpairments;
            m_WcdmaModAccBebopHandler.EvmIncludingIQOffset = EvmIncludingIQOffset;
            m_WcdmaModAccBebopHandler.HSDPCCHBurst = HSDPCCHBurst;
            m_WcdmaModAccBebopHandler.IorQBurst = IorQBurst;
            m_WcdmaModAccBebopHandler.IqVectorRatio = IqVectorRatio;
            m_WcdmaModAccBebopHandler.MaximumCodeLevel = MaximumCodeLevel;
            m_WcdmaModAccBebopHandler.MinimumCodeLevelDownlink = MinimumCodeLevelDownlink;
            m_WcdmaModAccBebopHandler.MinimumCodeLevelUplink = MinimumCodeLevelUplink;
            m_WcdmaModAccBebopHandler.ModFormatIDMode = ModFormatIDMode;
            m_WcdmaModAccBebopHandler.ModFormatUserEntryV = ModFormatUserEntryV;
            m_WcdmaModAccBebopHandler.MultiCarrierFilter = MultiCarrierFilter;
            m_WcdmaModAccBebopHandler.PowerBurst = PowerBurst;
            m_WcdmaModAccBebopHandler.PreambleSignature = PreambleSignature;
            m_WcdmaModAccBebopHandler.SignalChipRate = SignalChipRate;
            m_WcdmaModAccBebopHandler.SkipRxFilter = SkipRxFilter;
            m_WcdmaModAccBebopHandler.SpectralInversion = SpectralInversion;
            m_WcdmaModAccBebopHandler.SuppressSCHFlag = SuppressSCHFlag;
            m_WcdmaModAccBebopHandler.SymbolBasedSyncCodeIndex = SymbolBasedSyncCodeIndex;
            m_WcdmaModAccBebopHandler.SymbolBasedSyncCodeLevel = SymbolBasedSyncCodeLevel;
            m_WcdmaModAccBebopHandler.SyncModeSelectionDownlink = SyncModeSelectionDownlink;
            m_WcdmaModAccBebopHandler.SyncModeSelectionUplink = SyncModeSelectionUplink;
            m_WcdmaModAccBebopHandler.SyncSlotFormat = SyncSlotFormat;
            m_WcdmaModAccBebopHandler.SyncWithInvertedSCH = SyncWithInvertedSCH;
            // The handler receives one less than the configured slot count. For example, 15
            // becomes 14. The loop in RunCalculation still uses the full count.
            m_WcdmaModAccBebopHandler.TotalNumSlots = TotalNumSlots - 1;
            m_WcdmaModAccBebopHandler.TxDiversityMode = TxDiversityMode;
            m_WcdmaModAccBebopHandler.UplinkLongScramblingCodeNumber = UplinkLongScramblingCodeNumber;
            m_WcdmaModAccBebopHandler.UseMultiChannelEstimator = UseMultiChannelEstimator;
            m_WcdmaModAccBebopHandler.SyncConfig = SyncConfig;
            m_WcdmaModAccBebopHandler.FineTimingFlag = FineTimingFlag;
            m_WcdmaModAccBebopHandler.SCCPCHCodeIndex = SCCPCHCodeIndex;
            m_WcdmaModAccBebopHandler.SCCPCHCodeLevel = SCCPCHCodeLevel;
            // Setup runs only after every property has been copied, so it sees a complete
            // configuration.
            m_WcdmaModAccBebopHandler.Setup();
        }

        #region UI Display Properties
        /// 
        /// Return the EVM value from the last measurement for the WCDMA measurement engine
        /// 
        /// <returns type="double">Global RMS EVM of the last measurement</returns>
        internal double RmsEvm
        {
            get
            {
                return m_WcdmaModAccBebopHandler.GlobalRmsEVM;
            }
        }

        /// 
        /// Returns the peak EVM property of the UE capture measEngine
        /// 
        /// <returns type="double">PeakEVM of the last measurement</returns>
        internal double PeakEvm
        {
            get
            {
                return m_WcdmaModAccBebopHandler.GlobalPeakEVM;
            }
        }

        /// 
        /// Returns the Peak EVM over the UE capture measures
        /// 
        /// <returns type="double">PeakEVM of the last measurement</returns>
        internal double PeakEvmAvg
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakEVMAvg;
            }
        }

        /// 
        /// Return the global rms magnitude error of the last measurement
        /// 
        /// <returns type="double">The rms magnitude error</returns>
        internal double MagnitudeError
        {
            get
            {
                return m_WcdmaModAccBebopHandler.GlobalRmsMagnitudeError;
            }
        }

        /// 
        /// Return the UE Capture global rms phase error to the engine chain
        /// 
        /// <returns type="double">Global Rms Phase Error</returns>
        internal double PhaseError
        {
            get
            {
                return m_WcdmaModAccBebopHandler.GlobalRmsPhaseError;
            }
        }

        /// 
        /// return the UE Global Rms IQ offset in dB
        /// 
        /// <returns type="double">IQ Offset in dB</returns>
        internal double IqOriginOffset
        {
            get
            {
                return m_WcdmaModAccBebopHandler.GlobalIQOffset;
            }
        }

        /// 
        /// Return the result for rms I Offset in dBm
        /// 
        /// <returns type="double">Rms I Offset in dBm</returns>
        internal double IOriginOffset
        {
            get
            {
                return m_WcdmaModAccBebopHandler.IOffset;
            }
        }

        /// 
        /// Return the rms Q offset in dBc
        /// 
        /// <returns type="double">Rms Q Offset in dBc</returns>
        internal double QOriginOffset
        {
            get
            {
                return m_WcdmaModAccBebopHandler.QOffset;
            }
        }

        /// <summary>
        /// FrequencyError
        /// </summary>
        internal double FrequencyError
        {
            get
            {
                return m_WcdmaModAccBebopHandler.GlobalRmsFrequencyError;
            }
        }

        /// 
        /// Returns the Global Rho from the UECapture measType
        /// This is the whole signal dependant rho value
        /// 
        internal double Rho
        {
            get
            {
                return m_WcdmaModAccBebopHandler.GlobalRho;
            }
        }

        /// 
        /// Get the Peak CDE value
        /// 
        internal double PeakCde
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakCdeValue;
            }
        }

        /// 
        /// Get the Peak CDE Channel Number
        /// 
        internal int PeakCdeChanNum
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakCdeChNum;
            }
        }

        /// 
        /// Get the peak active CDE channel number
        /// 
        internal int PeakActiveCdeChNum
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakActiveCdeChNum;
            }
        }

        /// 
        /// Get the peak active code level
        /// 
        internal int PeakActiveCdeCodeLevel
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakActiveCdeCodeLevel;
            }
        }

        /// 
        /// Get the peak active cde value
        /// 
        internal float PeakActiveCdeValue
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakActiveCdeValue;
            }
        }

        /// 
        /// Get the peak cde channel number at the active code level
        /// 
        internal int PeakCdeChanNumAtActiveCodeLevel
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakCdeChanNumAtActiveCodeLevel;
            }
        }

        /// 
        /// Get the active code level
        /// 
        internal int ActiveCodeLevel
        {
            get
            {
                return m_WcdmaModAccBebopHandler.ActiveCodeLevel;
            }
        }

        /// 
        /// Get the peak cde value at the active code level
        /// 
        internal double PeakCdeValueAtActiveCodeLevel
        {
            get
            {
                return m_WcdmaModAccBebopHandler.PeakCdeValueAtActiveCodeLevel;
            }
        }

        /// 
        /// Get the Num of Active Channels
        /// 
        internal int NumActiveChannels
        {
            get
            {
                return m_WcdmaModAccBebopHandler.NumActiveChannels;
            }
        }
        #endregion
    }

}
