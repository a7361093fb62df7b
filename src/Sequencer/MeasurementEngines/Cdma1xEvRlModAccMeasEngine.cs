/*
 * Runs a code-domain modulation analysis on a captured IQ record by handing it to a Bebop handler,
 * then reduces the per-half-slot traces that come back into scalar results such as EVM, rho, peak
 * code-domain error, timing offset and per-channel power ratios. RunCalculation drives each run in
 * a fixed order. SetupBebopHandler copies the public parameters into m_Variables and then into the
 * handler, and the handler runs the analysis. StoreSlotTrace copies the per-half-slot traces into
 * m_traces, CalcHalfSlotResults reduces each half slot to a HalfSlotResults, and RunCalculation
 * combines those results and converts them to dB for the read-only result properties. The channel
 * helpers share scratch arrays that updateActiveChannelStatus and CreateActiveFlagV must fill
 * before getDataST2ActiveStatus and getMaxInactivePower read them. The physical-layer subtype,
 * read back from the "EVDOUpSubtype" variable, sets the code-level range and decides which
 * channels are measured and how.
 */
using System;

using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.EVDO;
using Agilent.SA.Utils;


namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// Measurement engine obtained only through CreateInstance. Its parameter properties are inputs
    /// that RunCalculation reads at the start of each run. Its result properties read two
    /// HalfSlotResults fields that the most recent run filled, one combined (m_avgResults) and one
    /// for a single half slot (m_specifiedHsResults).
    /// </summary>
    class Cdma1xEvRlModAccMeasEngine : MeasEngineBase
    {
        #region ---------- Defines ----------
        /// <summary>
        /// Sizes the scratch table in updateActiveChannelStatus, which holds four ints per active
        /// channel, so the handler's active-channel list must describe at most 512 channels.
        /// </summary>
        public const int MAX_NUMBER_OF_DATA = 512;
        public const int NUM_OF_SLOTS_IN_FRAME = 16;
        /// <summary>
        /// One frame of 16 slots: 16 × 0.0016667 s = 0.026667 s. The same value is 32768 chips at
        /// 1.2288e6 chips per second.
        /// </summary>
        public const double FRAME_INTERVAL_IN_SEC = 0.026666666666666666666666666666667;
        /// <summary>
        /// One slot: 2048 chips at 1.2288e6 chips per second gives 1/600 s, about 1.6667 ms.
        /// </summary>
        public const double SLOT_INTERVAL_IN_SEC = 0.0016666666666666666666666666666667;
        private const int CODE_CHANNEL_INACTIVE = 0;
        private const int CODE_CHANNEL_ACTIVE = 1;
        private const int BEBOP_I = 0;
        private const int BEBOP_Q = 1;
        private const int BEBOP_IQ = 2;
        /// <summary>
        /// AdjustTimeOffset divides this by the chip rate to get the frame length used for
        /// wrapping: 32768 / 1.2288e6 × 1e6 ≈ 26666.67 µs.
        /// </summary>
        public const int NUM_OF_CHIPS_PER_FRAME = 32768; // 2048 *16
        /// <summary>
        /// Converts seconds to microseconds. Time offsets, analysis offset and interpolator time
        /// are all combined in microseconds.
        /// </summary>
        public const double SEC_TO_USEC_RATE = 1e6;
        private const int RRI_PILOT_CHANNEL_LEVEL = 4;
        private const int RRI_PILOT_CHANNEL_INDEX = 0;
        private const int RRI_PILOT_CHANNEL_AXIS = 0;
        /// <summary>
        /// Each channel constant set is a (level, index, axis) triple. The level picks a block of
        /// the code-domain trace through getLevelOffset, the index picks a code inside that block,
        /// and the axis picks I, Q or their sum. For example, level 4 holds 2^4 = 16 codes, so the
        /// pilot is code 0 of 16, read on I.
        /// </summary>
        private const int PILOT_CHANNEL_LEVEL = 4;
        private const int PILOT_CHANNEL_INDEX = 0;
        private const int PILOT_CHANNEL_AXIS = 0;
        /// <summary>
        /// DRC is read at level 4, code 8, on Q in every half slot, for every subtype.
        /// </summary>
        private const int DRC_CHANNEL_LEVEL = 4;
        private const int DRC_CHANNEL_INDEX = 8;
        private const int DRC_CHANNEL_AXIS = 1;
        private const int ACK_CHANNEL_LEVEL = 3;
        private const int ACK_CHANNEL_INDEX = 4;
        private const int ACK_CHANNEL_AXIS = 0;
        /// <summary>
        /// This code-domain RRI triple is used only for subtypes 2/3. For subtype 0/1, RRI power
        /// comes from the despread symbol-power vector instead.
        /// </summary>
        private const int RRI_CHANNEL_LEVEL = 4;
        private const int RRI_CHANNEL_INDEX = 4;
        private const int RRI_CHANNEL_AXIS = 0;
        private const int ACK_DSC_CHANNEL_LEVEL = 5;
        private const int ACK_DSC_CHANNEL_INDEX = 12;
        private const int ACK_DSC_CHANNEL_AXIS = 0;
        /// <summary>
        /// The auxiliary pilot at level 5, code 28, is measured only for subtypes 2/3. For subtype
        /// 0/1 it is reported as absent (NaN).
        /// </summary>
        private const int AUX_PILOT_CHANNEL_LEVEL = 5;
        private const int AUX_PILOT_CHANNEL_INDEX = 28;
        private const int AUX_PILOT_CHANNEL_AXIS = 0;
        private const int DATA_W4_2_CHANNEL_LEVEL = 2;
        private const int DATA_W4_2_CHANNEL_INDEX = 2;
        private const int DATA_W4_2_CHANNEL_AXIS_ST0_1 = 1;
        private const int DATA_W4_2_CHANNEL_AXIS_ST2 = 2;
        private const int DATA_W2_1_CHANNEL_LEVEL = 1;
        private const int DATA_W2_1_CHANNEL_INDEX = 1;
        private const int DATA_W2_1_CHANNEL_AXIS = 2;
        private const int RRI_PILOT_CHANNEL_RRI_START = 0;
        private const int RRI_PILOT_CHANNEL_RRI_LENGTH = 16;
        private const int RRI_PILOT_CHANNEL_PILOT_START = 16;
        private const int RRI_PILOT_CHANNEL_PILOT_LENGTH = 112;
        private const int TOTAL_SYMBOL_W16 = 128; //2 symbol
        /// <summary>
        /// Number of level-4 symbols in one half slot. The despread symbol-power vector holds two
        /// floats per symbol, so half slot k begins at element 2 × 64 × k.
        /// </summary>
        private const int HALF_SLOT_SYMBOL_W16 = 64; // 1 symbol

        /// <summary>
        /// In even half slots, the subtype 0/1 helpers read the first 16 symbols as RRI and the
        /// remaining 48 (16..63) as pilot. Odd half slots use all 64 symbols as pilot.
        /// </summary>
        private const int PILOT_OFFSET_SYMBOL = 16;

        /// <summary>
        /// Together with the doubled MeasOffset value, this selects which half slots feed
        /// m_avgResults and m_specifiedHsResults. It also selects the three correction multipliers
        /// in RunCalculation.
        /// </summary>
        public enum AvgSlotTypeEnum { Half1stSlot, Half2ndSlot, FullSlot };

        /// <summary>
        /// Cast from the integer "EVDOUpSubtype" variable, so 0 means subtype 0/1, 1 subtype 2 and
        /// 2 subtype 3. Every value other than 0 takes the subtype 2/3 paths, with code levels 1..5
        /// instead of 2..4.
        /// </summary>
        public enum PhysicalLayerSubType { SUB_TYPE_0_1, SUB_TYPE_2, SUB_TYPE_3 };
        #endregion
        #region ---------- Parameters ----------
        /// <summary>
        /// These parameters take effect only when RunCalculation calls SetupBebopHandler. Changing
        /// them afterwards does not alter results that are already stored.
        /// </summary>
        public bool ActiveAutoMan { get; set; }
        public float[] ActiveFlagUserEntryV { get; set; }
        public int ActiveIDMode { get; set; }
        public float ActiveIDPowerThresholdInDB { get; set; }
        public float Alpha { get; set; }
        public int AnalysisMode { get; set; }
        public double AnalysisOffsetTruncateCorr { get; set; }
        public AvgSlotTypeEnum AvgSlot { get; set; }       
        public int CodeLevelForPkCDE { get; set; }
        public int DesiredSlotIndex { get; set; }
        public CodeOrder CodeOrder { get; set; }       
        public bool DoPreFrequencyEstimationFlag { get; set; }
        public bool EnableMultiChannelTimingCompensation { get; set; }
        /// <summary>
        /// Stored unchanged in "EVDOUpSubtype" and read back as PhysicalLayerSubType by every
        /// subtype-dependent helper. For example, 1 selects subtype 2: minimum level 1, maximum
        /// level 5, with DSC and aux pilot measured.
        /// </summary>
        public int EVDOUpSubtype { get; set; }
        public bool EvmIncludingIQOffset { get; set; }
        public bool[] EVDOUpLongCodeMaskBV { get; set; }
        public bool IQCombined { get; set; }
        public int MaximumCodeLevel { get; set; }
        /// <summary>
        /// Doubled and rounded to an int before storage, and RunCalculation compares the stored
        /// value with 0 and 1. Examples: 0 → 0, 0.5 → 1, 1 → 2. Convert.ToInt32 rounds halves to
        /// even, so 0.25 → 0.5 → 0.
        /// </summary>
        public float MeasOffset { get; set; }
        public int MinimumCodeLevel { get; set; }
        public int ModFormatIDMode { get; set; }
        public float[] ModFormatUserEntryV { get; set; }
        public float SignalChipRate { get; set; }
        public bool SpectralInversion { get; set; }
        public int SyncConfig { get; set; }
        public int SyncModeSelection { get; set; }
        public float TimingEstimationNumChipsScalingFactor { get; set; }
        /// <summary>
        /// The handler and the slot loops receive twice this value. The default 1 becomes 2 half
        /// slots, which is also the length of m_traces.
        /// </summary>
        public int TotalNumSlots { get; set; }
        public bool UseMultiChannelEstimator { get; set; }
        #endregion

        #region ---------- Variables ----------
        /// <summary>
        /// One trace set per half slot: index 0 is the first half and index 1 the second.
        /// StoreSlotTrace writes it, and CalcHalfSlotResults and the CDP/CDE readers read it by
        /// half-slot index.
        /// </summary>
        private Cdma1xevBebopTracesSlot[] m_traces = new Cdma1xevBebopTracesSlot[2];
        #endregion

        #region ---------- Results ----------
        /// <summary>
        /// These properties read m_avgResults, the combined or selected half-slot result. The
        /// channel power properties are dB ratios against the matching total power. The relative
        /// powers are differences against the pilot reference chosen in RunCalculation. A channel
        /// that was absent in every half slot used reads NaN.
        /// </summary>
        public double RmsEvm { get { return m_avgResults.rmsEvm; } }
        public double PeakEvm { get { return m_avgResults.peakEvm; } }
        public double MagnitudeError { get { return m_avgResults.rmsMagErr; } }
        public double PhaseError { get { return m_avgResults.rmsPhaseErr; } }
        public double IqOriginOffset { get { return m_avgResults.iqOffset; } }
        public double FrequencyError { get { return m_avgResults.rmsFreqErr; } }
        public double Rho { get { return m_avgResults.rho; } }
        public double PeakCde { get { return m_avgResults.peakCdeValue; } }
        /// <summary>
        /// A combined I/Q numbering from convertPkCDECodeIndexToIndexWithIq: Q codes are shifted up
        /// by 2^level. For example, at level 4, code 5 on Q reads as 21.
        /// </summary>
        public int PeakCdeChanNum { get { return m_avgResults.peakCdeCodeIndex; } }
        public int NumActiveChannels { get { return m_avgResults.numActiveChannels; } }
        /// <summary>
        /// In microseconds, wrapped to within ±half a frame (about ±13333 µs). It is NaN when
        /// m_TimeRefEnabled is false.
        /// </summary>
        public double PilotOffset { get { return m_avgResults.timeOffset; } }
        /// <summary>
        /// Already in dB when getMaxInactivePower returns it. The combined path keeps the larger of
        /// the two half slots, and RunCalculation does not convert it again.
        /// </summary>
        public double MaxInactiveChanCdp { get { return m_avgResults.maxInactiveChanPower; } }

        // PilotRatioBeforeLongCode
        public double PilotPower { get { return m_avgResults.pilotPowerDb; } }
        // ChannelPowerRRI
        public double RriPower { get { return m_avgResults.rriPowerInDb; } }
        // ChannelPowerRatioRRI
        public double RriRelativePower { get { return m_avgResults.rriRelativePowerInDb; } }

        // ChannelPowerDRC
        public double DrcPower { get { return m_avgResults.drcPowerInDb; } }
        // ChannelPowerRatioDRC
        public double DrcRelativePower { get { return m_avgResults.drcRelativePowerInDb; } }

        // ChannelPowerAck
        public double AckPower { get { return m_avgResults.ackPowerInDb; } }
        // ChannelPowerRatioAck
        public double AckRelativePower { get { return m_avgResults.ackRelativePowerInDb; } }

        // ChannelPowerData
        public double DataPower { get { return m_avgResults.dataPowerInDb; } }
        // ChannelPowerRatioData
        public double DataRelativePower { get { return m_avgResults.dataRelativePowerInDb; } }
        // ChannelPowerAuxPilot
        public double AuxPilotPower { get { return m_avgResults.auxPilotPowerInDb; } }
        // ChannelPowerRatioAuxPilot
        public double AuxPilotRelativePower { get { return m_avgResults.auxPilotRelativePowerInDb; } }

        // ChannelPowerInThisSlot
        public double TotalPower { get { return m_avgResults.totalPowerDb; } }
        // ChannelPowerRatioRRIPilot
        public double PilotAndRriPower { get { return m_avgResults.rriPilotPowerInDb; } }

        // ChannelPowerDsc       - available only in ST3
        public double DscPower { get { return m_avgResults.dscPowerInDb; } }
        // ChannelPowerRatioDsc
        public double DscRelativePower { get { return m_avgResults.dscRelativePowerInDb; } }

        // ---------- for half slot
        private HalfSlotResults m_avgResults;
        /// <summary>
        /// The single half slot selected by AvgSlot and MeasOffset. RunCalculation post-processes
        /// only its peak CDE, peak code index, time offset and total power; its other fields keep
        /// their raw half-slot values.
        /// </summary>
        private HalfSlotResults m_specifiedHsResults;

        /// <summary>
        /// These half-slot properties read m_specifiedHsResults, so they can differ from the
        /// averaged properties even after the same run.
        /// </summary>
        public double HalfSlotRmsEvm { get { return m_specifiedHsResults.rmsEvm; } }
        public double HalfSlotPeakEvm { get { return m_specifiedHsResults.peakEvm; } }
        public double HalfSlotMagnitudeError { get { return m_specifiedHsResults.rmsMagErr; } }
        public double HalfSlotPhaseError { get { return m_specifiedHsResults.rmsPhaseErr; } }
        public double HalfSlotIqOriginOffset { get { return m_specifiedHsResults.iqOffset; } }
        public double HalfSlotFrequencyError { get { return m_specifiedHsResults.rmsFreqErr; } }
        public double HalfSlotRho { get { return m_specifiedHsResults.rho; } }
        public double HalfSlotPeakCde { get { return m_specifiedHsResults.peakCdeValue; } }
        /// <summary>
        /// Uses the same Q-shifted numbering as PeakCdeChanNum.
        /// </summary>
        public int HalfSlotPeakCdeChanNum { get { return m_specifiedHsResults.peakCdeCodeIndex; } }
        public int HalfSlotNumActiveChannels { get { return m_specifiedHsResults.numActiveChannels; } }
        public double HalfSlotPilotOffset { get { return m_specifiedHsResults.timeOffset; } }
        public double HalfSlotTotalPower { get { return m_specifiedHsResults.totalPowerDb; } }
        #endregion

        #region ---------- Constructor/Destructor ----------

        // sigleton
        private static Cdma1xEvRlModAccMeasEngine m_Cdma1xEvRlModAccMeasEngineInstance = null; 
        /// <summary>
        /// The name is used only on the first call. Every later call returns the same object,
        /// whatever name it passes.
        /// </summary>
        public static Cdma1xEvRlModAccMeasEngine CreateInstance(string name)
        {
            if (m_Cdma1xEvRlModAccMeasEngineInstance == null)
            {
                m_Cdma1xEvRlModAccMeasEngineInstance = new Cdma1xEvRlModAccMeasEngine(name);
            }
            return m_Cdma1xEvRlModAccMeasEngineInstance;
        }

        /// <summary>
        /// The constructor is private, so CreateInstance is the only way to get an instance. The
        /// handler is created and initialized first. ConstructVariables then runs before
        /// ConstructRelations, so every name that ConstructRelations couples already exists in
        /// m_Variables.
        /// </summary>
        private Cdma1xEvRlModAccMeasEngine(string name) : base(name)
        {
            IBebopServer bebopService = InstrumentServiceProvider.GetService<IBebopServer>();

            m_Cdma1xEvRlModAccBebopHandler = new LseqCdma1xEVRlModAccBebopHandler(bebopService, true);
            m_Cdma1xEvRlModAccBebopHandler.Initialize("EVDOUplink");
            m_Cdma1xEvRlModAccBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            // Gives the base class a reference to the same handler object, so base-class code
            // works on the handler this class configures.
            m_BebopHandlerBase = m_Cdma1xEvRlModAccBebopHandler;   
            
            ConstructVariables();
            ConstructRelations();

            // m_calcResults receives the same m_Variables collection, so its Execute sees the
            // values RunCalculation writes just before calling it.
            m_calcResults = new Cdma1xEvRlModAccCalcResults(m_Variables);
        }
      
        /// <summary>
        /// Turns the handler off at finalization. The static singleton field keeps the instance
        /// reachable, so this can run only once that reference is gone or the runtime shuts down.
        /// </summary>
        ~Cdma1xEvRlModAccMeasEngine()
        {
            m_Cdma1xEvRlModAccBebopHandler.Enabled = false;
        }
        #endregion

        #region ---------- Public methods ----------

        /// <summary>
        /// Run Cdma1xEvRlModAcc Calculation
        /// </summary>
        /// <param name="iqSamples">IQ measurement data</param>
        /// <param name="sampleInterval">1/Fs</param>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            // Setup Bebop command
            SetupBebopHandler();
            // Configure Bebop Input/Output memory
            m_Cdma1xEvRlModAccBebopHandler.Data = iqSamples;
            // Two floats per complex sample, so the point count is half the float count. For
            // example, 4096 floats gives 2048 points.
            m_Cdma1xEvRlModAccBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            //The sample interval is used for the demodulated bandwidth, which is in Hz.
            m_Cdma1xEvRlModAccBebopHandler.SamplingFrequency = 1/sampleInterval;

            // Start analysis
            m_Cdma1xEvRlModAccBebopHandler.ExecuteTaskCompositeAnalysis();

            // Publishes the per-slot error codes from the composite analysis under a variable
            // name, for readers of m_Variables.
            m_Variables["ErrorCompositeAnalysisInSlot"].Value = m_Cdma1xEvRlModAccBebopHandler.ErrorCompositeAnalysisInSlot;

            // Starts at OK, then ORs in the mapped error of every slot and of the channel
            // analysis. Any single nonzero flag is enough to send the run into the reset branch
            // below.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            foreach (int err in m_Cdma1xEvRlModAccBebopHandler.ErrorCompositeAnalysisInSlot)
            {
                //Use the new status check routine
                IntegrityResult tmpError = BebopErrorToIntegrityResult(err);
                mIntegrityResult |= tmpError;
            }
            int errID = m_Cdma1xEvRlModAccBebopHandler.ErrorChannelAnalysis;
            mIntegrityResult |= BebopErrorToIntegrityResult(errID);

            // Results are built only when the handler reports a successful slot run and no
            // integrity flag was raised. Otherwise all traces and both result sets are reset.
            if (m_Cdma1xEvRlModAccBebopHandler.BebopSlotRtn && mIntegrityResult == IntegrityResult.INTEGRITY_OK)
            {
                // For now, copy the result here (but we need to find other way later)
                m_Variables["Bebop Result Traces by Slot"].Value = m_Cdma1xEvRlModAccBebopHandler.Variables["Bebop Result Traces by Slot"].Value;

                // Runs after the slot-trace collection is copied into m_Variables, so Execute
                // works on this run's traces.
                m_calcResults.Execute();

                // Must run before any CalcHalfSlotResults call, because that method reads
                // m_traces, which only this step refreshes.
                StoreSlotTrace();

                // This is the doubled, rounded MeasOffset written by SetupBebopHandler, so the
                // user value 0.5 arrives here as 1.
                Int32 avgMeas = (Int32)m_Variables["MeasOffset"].Value;
                AvgSlotTypeEnum AvgType = (AvgSlotTypeEnum)m_Variables["EVDO TRHO AverageSlot"].Value;
                PhysicalLayerSubType phyLayerSubType = (PhysicalLayerSubType)m_Variables["EVDOUpSubtype"].Value;
                bool isSubType2or3 = (phyLayerSubType != PhysicalLayerSubType.SUB_TYPE_0_1);

                // Three multipliers applied later. slotNumCorVal scales ACK power,
                // pilotPowerCorVal scales DSC power, and totalPowerForRriCorVal scales the subtype
                // 0/1 RRI-to-pilot ratio. FullSlot gives 2, 2 and 7. Half1stSlot gives 1, 0 and 3.
                // Half2ndSlot gives 0, 1 and 0.
                int slotNumCorVal = 0;
                int pilotPowerCorVal = 0;
                int totalPowerForRriCorVal = 0;

                switch (AvgType)
                {
                    case AvgSlotTypeEnum.FullSlot:
                        {
                            slotNumCorVal = 2;// for W16, this value is 2;
                            pilotPowerCorVal = 2;// for W16, this value is 2;
                            totalPowerForRriCorVal = 7;
                        } break;
                    case AvgSlotTypeEnum.Half1stSlot:
                        {
                            slotNumCorVal = 1;
                            pilotPowerCorVal = 0;
                            totalPowerForRriCorVal = 3;
                        } break;
                    case AvgSlotTypeEnum.Half2ndSlot:
                        {
                            slotNumCorVal = 0;
                            pilotPowerCorVal = 1;
                            totalPowerForRriCorVal = 0;
                        } break;
                }
                // Both results are cleared first. The four single-half branches then replace them
                // whole. The combined branch clears m_avgResults again and fills it field by
                // field.
                m_avgResults.Clear();
                m_specifiedHsResults.Clear();

                // avg.
                if (AvgType == AvgSlotTypeEnum.Half1stSlot && avgMeas == 1) // Slot1st Avg
                {
                    // Cases by (AvgSlot, stored MeasOffset): (Half1st, 1) averages the first half
                    // and specifies the second; (Half2nd, 0) the reverse; (Half1st, 0) and
                    // (Half2nd, 1) use one half for both. Each CalcHalfSlotResults call rewrites
                    // the shared channel scratch arrays, so after two calls they describe half
                    // slot 1.
                    HalfSlotResults hs1stResult = CalcHalfSlotResults(0);
                    HalfSlotResults hs2ndResult = CalcHalfSlotResults(1);
                    m_specifiedHsResults = hs2ndResult;
                    m_avgResults = hs1stResult;
                }
                else if (AvgType == AvgSlotTypeEnum.Half2ndSlot && avgMeas == 0)   // Slot2nd Avg
                {
                    HalfSlotResults hs1stResult = CalcHalfSlotResults(0);
                    HalfSlotResults hs2ndResult = CalcHalfSlotResults(1);
                    m_specifiedHsResults = hs1stResult;
                    m_avgResults = hs2ndResult;
                }
                else if (AvgType == AvgSlotTypeEnum.Half1stSlot && avgMeas == 0)  // 1st Slot
                {
                    HalfSlotResults hs1stResult = CalcHalfSlotResults(0);
                    m_specifiedHsResults = hs1stResult;
                    m_avgResults = hs1stResult;
                }
                else if (AvgType == AvgSlotTypeEnum.Half2ndSlot && avgMeas == 1)   // 2nd Slot
                {
                    HalfSlotResults hs2ndResult = CalcHalfSlotResults(1);
                    m_specifiedHsResults = hs2ndResult;
                    m_avgResults = hs2ndResult;
                }
                else // All slot measurement AvgSlot( FULL Slot) , avgSlot (avgMeas==0, 1, 2)
                {
                    // Reached for FullSlot and for any stored MeasOffset other than 0 or 1, for
                    // example user value 1 → 2. The specified result is half 0 only when the
                    // stored value is 0; otherwise it is half 1.
                    HalfSlotResults hs1stResult = CalcHalfSlotResults(0);
                    HalfSlotResults hs2ndResult = CalcHalfSlotResults(1);
                    m_specifiedHsResults = (avgMeas == 0) ? hs1stResult : hs2ndResult;

                    m_avgResults.Clear();
                    // Error metrics, rho, IQ offset and time offset are plain means of the two
                    // halves, for example rmsEvm values of 2.0 and 3.0 give 2.5. Peak EVM takes
                    // the larger of the two.
                    m_avgResults.rmsEvm = (hs1stResult.rmsEvm + hs2ndResult.rmsEvm) / 2.0;
                    m_avgResults.peakEvm = (hs1stResult.peakEvm < hs2ndResult.peakEvm)
                        ? hs2ndResult.peakEvm : hs1stResult.peakEvm;
                    m_avgResults.rmsMagErr = (hs1stResult.rmsMagErr + hs2ndResult.rmsMagErr) / 2.0;
                    m_avgResults.rmsPhaseErr = (hs1stResult.rmsPhaseErr + hs2ndResult.rmsPhaseErr) / 2.0;
                    m_avgResults.rmsFreqErr = (hs1stResult.rmsFreqErr + hs2ndResult.rmsFreqErr) / 2.0;
                    m_avgResults.rho = (hs1stResult.rho + hs2ndResult.rho) / 2.0;
                    m_avgResults.iqOffset = (hs1stResult.iqOffset + hs2ndResult.iqOffset) / 2.0;
                    m_avgResults.timeOffset = (hs1stResult.timeOffset + hs2ndResult.timeOffset) / 2.0;
                    // Integer division truncates: 3 and 4 active channels give 3.
                    m_avgResults.numActiveChannels = (hs1stResult.numActiveChannels + hs2ndResult.numActiveChannels) / 2;
                    double voltSqToDbmOffset = ActiveInput.GetVoltsSqToDbm();
                    // The peaks are compared in dBm but the raw value is stored. The single
                    // conversion to dBm happens after the branch, in the common section.
                    double hs1stPkCdpDbm = Utilities.TranslateVoltSqrToDb(
                        hs1stResult.peakCdeValue, true, 0.0, voltSqToDbmOffset);
                    double hs2ndPkCdpDbm = Utilities.TranslateVoltSqrToDb(
                        hs2ndResult.peakCdeValue, true, 0.0, voltSqToDbmOffset);

                    // When the two peaks are equal in dBm, the second half's peak and its code
                    // location are kept.
                    if (hs1stPkCdpDbm > hs2ndPkCdpDbm)
                    {
                        m_avgResults.peakCdeValue = hs1stResult.peakCdeValue;
                        m_avgResults.peakCdeCodeIndex = hs1stResult.peakCdeCodeIndex;
                        m_avgResults.peakCdeCodeLevel = hs1stResult.peakCdeCodeLevel;
                        m_avgResults.peakCdeIqPart = hs1stResult.peakCdeIqPart;
                    }
                    else
                    {
                        m_avgResults.peakCdeValue = hs2ndResult.peakCdeValue;
                        m_avgResults.peakCdeCodeIndex = hs2ndResult.peakCdeCodeIndex;
                        m_avgResults.peakCdeCodeLevel = hs2ndResult.peakCdeCodeLevel;
                        m_avgResults.peakCdeIqPart = hs2ndResult.peakCdeIqPart;
                    }
                    // maxInactiveChanPower is already in dB from getMaxInactivePower, so it is
                    // compared directly. Ties go to the second half.
                    if (hs1stResult.maxInactiveChanPower > hs2ndResult.maxInactiveChanPower)
                    {
                        m_avgResults.maxInactiveChanPower = hs1stResult.maxInactiveChanPower;
                        m_avgResults.maxInactiveChanCodeIndex = hs1stResult.maxInactiveChanCodeIndex;
                        m_avgResults.maxInactiveChanCodeLevel = hs1stResult.maxInactiveChanCodeLevel;
                        m_avgResults.maxInactiveChanCodeIqPart = hs1stResult.maxInactiveChanCodeIqPart;
                    }
                    else
                    {
                        m_avgResults.maxInactiveChanPower = hs2ndResult.maxInactiveChanPower;
                        m_avgResults.maxInactiveChanCodeIndex = hs2ndResult.maxInactiveChanCodeIndex;
                        m_avgResults.maxInactiveChanCodeLevel = hs2ndResult.maxInactiveChanCodeLevel;
                        m_avgResults.maxInactiveChanCodeIqPart = hs2ndResult.maxInactiveChanCodeIqPart;
                    }

                    // Total power is averaged, but each channel power and its matching total are
                    // summed, so the later ratio is (p1+p2)/(t1+t2). For example, pilot 0.2 and
                    // 0.4 over totals 1.0 and 1.0 gives 0.6/2.0 = 0.3.
                    m_avgResults.totalPowerVSqr = (hs1stResult.totalPowerVSqr + hs2ndResult.totalPowerVSqr) / 2.0;

                    m_avgResults.pilotPowerVSqr = hs1stResult.pilotPowerVSqr + hs2ndResult.pilotPowerVSqr;
                    m_avgResults.totalPowerForPilotVSqr = hs1stResult.totalPowerForPilotVSqr + hs2ndResult.totalPowerForPilotVSqr;
                    m_avgResults.unnormalizedPilotPowerVSqr = hs1stResult.unnormalizedPilotPowerVSqr + hs2ndResult.unnormalizedPilotPowerVSqr;

                    // RRI power and its total are summed only over the halves that carry RRI. If
                    // neither half does, only the total is summed.
                    m_avgResults.rriPresent = hs1stResult.rriPresent || hs2ndResult.rriPresent;
                    if (m_avgResults.rriPresent)
                    {
                        m_avgResults.rriPowerInVSqr = 0.0;
                        m_avgResults.totalPowerForRriVSqr = 0.0;
                        if (hs1stResult.rriPresent)
                        {
                            m_avgResults.rriPowerInVSqr += hs1stResult.rriPowerInVSqr;
                            m_avgResults.totalPowerForRriVSqr += hs1stResult.totalPowerForRriVSqr;
                        }
                        if (hs2ndResult.rriPresent)
                        {
                            m_avgResults.rriPowerInVSqr += hs2ndResult.rriPowerInVSqr;
                            m_avgResults.totalPowerForRriVSqr += hs2ndResult.totalPowerForRriVSqr;
                        }
                    }
                    else m_avgResults.totalPowerForRriVSqr = hs1stResult.totalPowerForRriVSqr + hs2ndResult.totalPowerForRriVSqr;
                    m_avgResults.unnormalizedRriPowerInVSqr = hs1stResult.unnormalizedRriPowerInVSqr ;

                    m_avgResults.rriPilotPowerInVSqr = hs1stResult.rriPilotPowerInVSqr + hs2ndResult.rriPilotPowerInVSqr;
                    m_avgResults.totalPowerForRriPilotVSqr = hs1stResult.totalPowerForRriPilotVSqr + hs2ndResult.totalPowerForRriPilotVSqr;

                    // ACK power is summed from the halves that carry it, but its total always
                    // covers both halves. ACK sits only in even halves, so FullSlot's
                    // slotNumCorVal of 2 restores the single-half ratio. For example, 0.1 over
                    // totals 1.0 + 1.0 gives 2 × 0.1 / 2.0 = 0.1.
                    m_avgResults.ackPresent = hs1stResult.ackPresent || hs2ndResult.ackPresent;
                    if (m_avgResults.ackPresent)
                    {
                        m_avgResults.ackPowerInVSqr = 0.0;
                        if (hs1stResult.ackPresent)
                        {
                            m_avgResults.ackPowerInVSqr += hs1stResult.ackPowerInVSqr;
                        }
                        if (hs2ndResult.ackPresent)
                        {
                            m_avgResults.ackPowerInVSqr += hs2ndResult.ackPowerInVSqr;
                        }
                    }
                    m_avgResults.totalPowerForAckVSqr = hs1stResult.totalPowerForAckVSqr + hs2ndResult.totalPowerForAckVSqr;

                    // DRC is present in every half slot, so its power and total are both summed
                    // with no presence check.
                    m_avgResults.drcPowerInVSqr = hs1stResult.drcPowerInVSqr + hs2ndResult.drcPowerInVSqr;
                    m_avgResults.totalPowerForDrcVSqr = hs1stResult.totalPowerForDrcVSqr + hs2ndResult.totalPowerForDrcVSqr;
                                       
                    // Uses the same pattern as ACK. DSC sits only in odd halves for subtypes 2/3,
                    // and FullSlot's pilotPowerCorVal of 2 restores the single-half ratio.
                    m_avgResults.dscPresent = hs1stResult.dscPresent || hs2ndResult.dscPresent;
                    if (m_avgResults.dscPresent)
                    {
                        m_avgResults.dscPowerInVSqr = 0.0;
                        if (hs1stResult.dscPresent)
                        {
                            m_avgResults.dscPowerInVSqr += hs1stResult.dscPowerInVSqr;
                        }
                        if (hs2ndResult.dscPresent)
                        {
                            m_avgResults.dscPowerInVSqr += hs2ndResult.dscPowerInVSqr;
                        }
                    }
                    m_avgResults.totalPowerForDscVSqr = hs1stResult.totalPowerForDscVSqr + hs2ndResult.totalPowerForDscVSqr;

                    // Unlike ACK and DSC, data and aux-pilot totals are summed only over the
                    // halves where the channel is present, so no correction factor is needed.
                    m_avgResults.dataPresent = hs1stResult.dataPresent || hs2ndResult.dataPresent;
                    if (m_avgResults.dataPresent)
                    {
                        m_avgResults.dataPowerInVSqr = 0.0;
                        m_avgResults.totalPowerForDataVSqr = 0.0;
                        if (hs1stResult.dataPresent)
                        {
                            m_avgResults.dataPowerInVSqr += hs1stResult.dataPowerInVSqr;
                            m_avgResults.totalPowerForDataVSqr += hs1stResult.totalPowerForDataVSqr;
                        }
                        if (hs2ndResult.dataPresent)
                        {
                            m_avgResults.dataPowerInVSqr += hs2ndResult.dataPowerInVSqr;
                            m_avgResults.totalPowerForDataVSqr += hs2ndResult.totalPowerForDataVSqr; 
                        }
                    }

                    // Aux pilot is present in both halves for subtypes 2/3 and in neither for
                    // subtype 0/1. The sum therefore covers both halves or nothing.
                    m_avgResults.auxPilotPresent = hs1stResult.auxPilotPresent || hs2ndResult.auxPilotPresent;
                    if (m_avgResults.auxPilotPresent)
                    {
                        m_avgResults.auxPilotPowerInVSqr = 0.0;
                        m_avgResults.totalPowerForAuxPilotVSqr = 0.0;
                        if (hs1stResult.auxPilotPresent)
                        {
                            m_avgResults.auxPilotPowerInVSqr += hs1stResult.auxPilotPowerInVSqr;
                            m_avgResults.totalPowerForAuxPilotVSqr += hs1stResult.totalPowerForAuxPilotVSqr;
                        }
                        if (hs2ndResult.auxPilotPresent)
                        {
                            m_avgResults.auxPilotPowerInVSqr += hs2ndResult.auxPilotPowerInVSqr;
                            m_avgResults.totalPowerForAuxPilotVSqr += hs2ndResult.totalPowerForAuxPilotVSqr;
                        }
                    }
                }

                // common operation
                m_avgResults.peakCdeValue = Utilities.TranslateVoltSqrToDb(
                    m_avgResults.peakCdeValue, true, 0.0, ActiveInput.GetVoltsSqToDbm());

                // Runs after the branch so that every path, single or combined, reports the peak
                // code in the Q-shifted numbering.
                m_avgResults.peakCdeCodeIndex = convertPkCDECodeIndexToIndexWithIq(
                    m_avgResults.peakCdeCodeLevel, m_avgResults.peakCdeCodeIndex, m_avgResults.peakCdeIqPart);

                // Without a time reference, the offset has no meaning and is reported as NaN
                // instead of being adjusted.
                if (m_TimeRefEnabled == false)
                {
                    m_avgResults.timeOffset = Double.NaN;
                }
                else
                {
                    //////////////////////////////////////////////////////////////////////////
                    // Analysis offset、Interpolator Time、Trigger Delay
                    // Time Offset mest use in LSEQ_MODACC
                    // e.g. Symbol Power 
                    // AnalysisOffset : 10sec(GenController / measurement.c  LSeqovlyInitOffsetTimeAndMinOffsetTime)     OFFSET_TIME_DEFAULTCONST
                    // Interpolator Time : about 20nsec(LSEQ.C)  SetRRITrigger SetBitSyncTrigger // RRI interpolation
                    // Trigger Dealy : delay value (gui's setting value)
                    // turigger timing + Interpolator Timeを  t=0に戻す
                    double analysisOffset = Cdma1xEvRlModAccMeasEngine.SEC_TO_USEC_RATE
                                            * (AnalysisOffset - AnalysisOffsetTruncateCorr);
                    // (AnalysisOffset − AnalysisOffsetTruncateCorr) is converted to µs and added.
                    // CalcAdjustedTimeOffset then subtracts the interpolator/trigger term and
                    // wraps the result. For example, a difference of 1e-5 s adds 10 µs.
                    m_avgResults.timeOffset = CalcAdjustedTimeOffset(m_avgResults.timeOffset + analysisOffset);
                }

                // normalize
                m_avgResults.totalPowerDb = Utilities.TranslateVoltSqrToDb(
                    m_avgResults.totalPowerVSqr, false, 0.0);

                // Pilot power as a ratio to the summed total power for pilot. For subtype 0/1 this
                // is the per-symbol average from the despread symbol vector, not the code-domain
                // value.
                m_avgResults.pilotPowerDb = Utilities.TranslateVoltSqrToDb(
                    m_avgResults.pilotPowerVSqr / m_avgResults.totalPowerForPilotVSqr, true, 0.0);

                m_avgResults.rriPilotPowerInDb = Utilities.TranslateVoltSqrToDb(
                    m_avgResults.rriPilotPowerInVSqr / m_avgResults.totalPowerForRriPilotVSqr, true, 0.0);

                // pilot power after gated long code
                double pilotPowerOrRriPilotPowerInDbAfterGate;
                // Chooses the reference for every relative power: pilot dB for subtypes 2/3, and
                // the combined pilot/RRI code dB for subtype 0/1. The RRI-to-pilot ratio is also
                // computed differently per subtype.
                if (isSubType2or3)
                {
                    m_avgResults.rriPilotRatioInDb = Utilities.TranslateVoltSqrToDb(
                        m_avgResults.rriPowerInVSqr / m_avgResults.pilotPowerVSqr, true, 0.0);
                    pilotPowerOrRriPilotPowerInDbAfterGate = m_avgResults.pilotPowerDb;
                }
                else
                {
                    // The unnormalized values are symbol sums: an even half has 48 pilot symbols
                    // and 16 RRI symbols, and an odd half has 64 pilot symbols. The factor
                    // equalizes the counts. Half1stSlot uses 48/16 = 3, and FullSlot uses
                    // (48+64)/16 = 7, since RRI comes from the first half only.
                    m_avgResults.rriPilotRatioInDb = Utilities.TranslateVoltSqrToDb(totalPowerForRriCorVal 
                        * m_avgResults.unnormalizedRriPowerInVSqr / m_avgResults.unnormalizedPilotPowerVSqr, true, 0.0);
                    pilotPowerOrRriPilotPowerInDbAfterGate = m_avgResults.rriPilotPowerInDb;
                }

                // The reported RRI relative power is the RRI-to-pilot ratio computed above, not a
                // difference of dB values like the other channels.
                if (m_avgResults.rriPresent)
                {
                    m_avgResults.rriPowerInDb = Utilities.TranslateVoltSqrToDb(
                        m_avgResults.rriPowerInVSqr / m_avgResults.totalPowerForRriVSqr, true, 0.0);

                    m_avgResults.rriRelativePowerInDb = m_avgResults.rriPilotRatioInDb;
                }
                else
                {
                    m_avgResults.rriPowerInDb = Double.NaN;
                    m_avgResults.rriRelativePowerInDb = Double.NaN;
                }
                // ACK power is scaled by slotNumCorVal before conversion. Its relative power is
                // the dB difference from the pilot reference chosen above.
                if (m_avgResults.ackPresent)
                {
                    m_avgResults.ackPowerInDb = Utilities.TranslateVoltSqrToDb(slotNumCorVal
                        * m_avgResults.ackPowerInVSqr / m_avgResults.totalPowerForAckVSqr, true, 0.0);
                    m_avgResults.ackRelativePowerInDb = m_avgResults.ackPowerInDb 
                        - pilotPowerOrRriPilotPowerInDbAfterGate;
                }
                else
                {
                    m_avgResults.ackPowerInDb = Double.NaN;
                    m_avgResults.ackRelativePowerInDb = Double.NaN;
                }
                if (m_avgResults.dscPresent)
                {
                    m_avgResults.dscPowerInDb = Utilities.TranslateVoltSqrToDb(pilotPowerCorVal
                        * m_avgResults.dscPowerInVSqr / m_avgResults.totalPowerForDscVSqr, true, 0.0);
                    m_avgResults.dscRelativePowerInDb = m_avgResults.dscPowerInDb
                        - pilotPowerOrRriPilotPowerInDbAfterGate;
                }
                else
                {
                    m_avgResults.dscPowerInDb = Double.NaN;
                    m_avgResults.dscRelativePowerInDb = Double.NaN;
                }
                // DRC always has data, so it is converted without a presence check and never
                // reported as NaN.
                m_avgResults.drcPowerInDb = Utilities.TranslateVoltSqrToDb(
                    m_avgResults.drcPowerInVSqr / m_avgResults.totalPowerForDrcVSqr, true, 0.0);
                m_avgResults.drcRelativePowerInDb = m_avgResults.drcPowerInDb 
                    - pilotPowerOrRriPilotPowerInDbAfterGate;


                // Data dB is recomputed here from the summed raw powers, replacing any
                // dataPowerInDb that CalcHalfSlotResults set.
                if (m_avgResults.dataPresent)
                {
                    m_avgResults.dataPowerInDb = Utilities.TranslateVoltSqrToDb(
                        m_avgResults.dataPowerInVSqr / m_avgResults.totalPowerForDataVSqr, true, 0.0);                                      
                    m_avgResults.dataRelativePowerInDb = m_avgResults.dataPowerInDb
                        - pilotPowerOrRriPilotPowerInDbAfterGate;
                }
                else
                {
                    m_avgResults.dataPowerInDb = Double.NaN;
                    m_avgResults.dataRelativePowerInDb = Double.NaN;
                }

                if (m_avgResults.auxPilotPresent)
                {
                    m_avgResults.auxPilotPowerInDb = Utilities.TranslateVoltSqrToDb(
                        m_avgResults.auxPilotPowerInVSqr / m_avgResults.totalPowerForAuxPilotVSqr, true, 0.0);
                    m_avgResults.auxPilotRelativePowerInDb = m_avgResults.auxPilotPowerInDb
                        - pilotPowerOrRriPilotPowerInDbAfterGate;
                }
                else
                {
                    m_avgResults.auxPilotPowerInDb = Double.NaN;
                    m_avgResults.auxPilotRelativePowerInDb = Double.NaN;
                }

                // ---------- for half slot
                m_specifiedHsResults.peakCdeValue = Utilities.TranslateVoltSqrToDb(
                    m_specifiedHsResults.peakCdeValue, true, 0.0, ActiveInput.GetVoltsSqToDbm());

                // The specified half-slot result receives the same peak-index numbering, time
                // adjustment and total-power conversion as the averaged one. Its channel powers
                // are left as raw half-slot values.
                m_specifiedHsResults.peakCdeCodeIndex = convertPkCDECodeIndexToIndexWithIq(
                    m_specifiedHsResults.peakCdeCodeLevel, m_specifiedHsResults.peakCdeCodeIndex, m_specifiedHsResults.peakCdeIqPart);

                if (m_TimeRefEnabled == false)
                {
                    m_specifiedHsResults.timeOffset = Double.NaN;
                }
                else
                {
                    //////////////////////////////////////////////////////////////////////////
                    // Analysis offset、Interpolator Time、Trigger Delay
                    // Time Offset mest use in LSEQ_MODACC
                    // e.g. Symbol Power 
                    // AnalysisOffset : 10sec(GenController / measurement.c  LSeqovlyInitOffsetTimeAndMinOffsetTime)     OFFSET_TIME_DEFAULTCONST
                    // Interpolator Time : about 20nsec(LSEQ.C)  SetRRITrigger SetBitSyncTrigger // RRI interpolation
                    // Trigger Dealy : delay value (gui's setting value)
                    // turigger timing + Interpolator Timeを  t=0に戻す
                    double analysisOffset = Cdma1xEvRlModAccMeasEngine.SEC_TO_USEC_RATE
                                            * (AnalysisOffset - AnalysisOffsetTruncateCorr);
                    m_specifiedHsResults.timeOffset = CalcAdjustedTimeOffset(m_specifiedHsResults.timeOffset + analysisOffset);

                }
                // normalize
                m_specifiedHsResults.totalPowerDb = Utilities.TranslateVoltSqrToDb(
                    m_specifiedHsResults.totalPowerVSqr, false, 0.0);
            }
            else
            {
                // Bebop error or cancel
                ResetBebopTracesAndScalarResults();

                // Error. Clear all traces.
                ResetTracesAndScalarResults();
                // After a failed or cancelled run, both result sets are cleared, so every result
                // property reads cleared values rather than stale ones.
                m_avgResults.Clear();
                m_specifiedHsResults.Clear();
            }
        }
        
        #endregion

        #region ---------- Private methods ----------

        /// <summary>
        /// Registers every parameter and result name with a default value whose boxed type later
        /// code unboxes. For example, "totalNumSlots" must hold an int and "EVDO TRHO AverageSlot"
        /// an AvgSlotTypeEnum. "MeasOffset" starts as a float but is replaced by an int in
        /// SetupBebopHandler before RunCalculation reads it as Int32. The result names match the
        /// handler's, for ConstructRelations.
        /// </summary>
        private void ConstructVariables()
        {
            // One-element placeholders for array-typed entries. Several names share the same
            // instance, so none of them may be filled in place.
            float[] dummyF = new float[1];
            double[] dummyD = new double[1];
            int[] dummyI = new int[1];
            bool[] dummyB = new bool[1];

            // Variables for setup parameters
            m_Variables.Add("signalChipRate", 1.2288e+6f);
            m_Variables.Add("timingEstimationNumChipsScalingFactor", 1);
            m_Variables.Add("spectralInversion", true);
            m_Variables.Add("useMultiChannelEstimator", false);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("modFormatIDMode", 0);  // MODACC_MFORMAT_AUTO
            m_Variables.Add("codeLevelForPkCDE", 4);
            m_Variables.Add("minimumCodeLevel", 2);
            m_Variables.Add("doPreFrequencyEstimationFlag", false);
            m_Variables.Add("syncConfig", 1); // MODACC_SYNC_DATA_AND_OVSF
            m_Variables.Add("EVDOUpSubtype", (int)PhysicalLayerSubType.SUB_TYPE_0_1);
            m_Variables.Add("maximumCodeLevel", 4);
            m_Variables.Add("activeIDPowerThresholdInDB", -20.0f);
            m_Variables.Add("totalNumSlots", 1);
            m_Variables.Add("alpha", 0.15f);
            m_Variables.Add("activeIDMode", 0); // MODACC_ACTIVE_ID_MODE_AUTO
            m_Variables.Add("analysisMode", 0);
            m_Variables.Add("desiredSlotIndex", 0);            
            m_Variables.Add("syncModeSelection", 0);
            m_Variables.Add("activeFlagUserEntryV", dummyF);
            m_Variables.Add("modFormatUserEntryV", dummyF);
            m_Variables.Add("ActiveAutoMan", true);
            m_Variables.Add("EVDOUpLongCodeMaskBV", dummyB);
            m_Variables.Add("MeasOffset", 0.0f);
            m_Variables.Add("CodeOrder", CodeOrder.Hadmard);
            m_Variables.Add("IQCombined", false);
            m_Variables.Add("EVDO TRHO AverageSlot", AvgSlotTypeEnum.Half1stSlot);

            // Variables for result. Names Variables are same as Bebop, and we don't manage to use Bebop directly for perfomance reason
            m_Variables.Add("activeChannelListV", dummyF);
            m_Variables.Add("activeChannelTauV", dummyF);
            m_Variables.Add("activeChannelThetaV", dummyF);
            m_Variables.Add("activeFlagBV", dummyF);
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV", InitArraySegF);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("globalEVMPointsPerDecision", 1);
            m_Variables.Add("globalGainImbalance", 0.0d);
            m_Variables.Add("globalIQOffset", 0.0d);
            m_Variables.Add("globalPeakEVM", 0.0d);
            m_Variables.Add("globalPeakEVMIndex", 0);
            m_Variables.Add("globalPeakMagErrorIndex", 0);
            m_Variables.Add("globalPeakMagnitudeError", 0.0d);
            m_Variables.Add("globalPeakPhaseError", 0.0d);
            m_Variables.Add("globalPeakPhaseErrorIndex", 0);
            m_Variables.Add("globalPhaseOffsetInDegs", 0.0d);
            m_Variables.Add("globalQuadratureError", 0.0d);
            m_Variables.Add("globalRho", 0.0f);
            m_Variables.Add("globalRmsEVM", 0.0f);
            m_Variables.Add("globalRmsFrequencyError", 0.0d);
            m_Variables.Add("globalRmsMagnitudeError", 0.0d);
            m_Variables.Add("globalRmsPhaseError", 0.0d);
            m_Variables.Add("modFormatListV", dummyF);
            m_Variables.Add("normalizedCDEV", InitArraySegF);
            m_Variables.Add("normalizedCDPV", InitArraySegF);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("NumOfActiveSlotsSr", 0);
            m_Variables.Add("peakCdeCodeIndex", 0);
            m_Variables.Add("peakCdeCodeLevel", 0);
            m_Variables.Add("peakCdeIQPart", WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            m_Variables.Add("peakCdeValue", 0.0f);
            m_Variables.Add("syncFrequencyErrorInHz", 0.0d);
            m_Variables.Add("timeOffset", 0.0d);
            m_Variables.Add("totalPowerFullLengthInDBm", 0.0f);
            m_Variables.Add("totalPowerInThisSlotInDBm", 0.0f);
            m_Variables.Add("unnormalizedCDEV", InitArraySegF);
            m_Variables.Add("unnormalizedCDPV", InitArraySegF);
            // One flag per half slot. StoreSlotTrace copies only the slots whose flag is true.
            bool[] dummyArray = new bool[2];
            m_Variables.Add("IsActiveSlotVr", dummyArray);
            m_Variables.Add("Bebop Error ID", 0);

            // Refer to the head of MeasCalculationManager::MeasIqCalculation() Bin/MAC/MeasCalculationManager.cs
            m_Variables.Add("CalculatingCodeDomainPowerVr", dummyD);
            m_Variables.Add("CalculatingCodeDomainErrorVr", dummyD);
            m_Variables.Add("CalculatingSymbolRateVr", dummyD);
            m_Variables.Add("CalculatingSymbolWidthVr", dummyD);
            m_Variables.Add("CalculatingActiveStateVr", dummyD);
            m_Variables.Add("CalculatingActiveChannelListVr", dummyD);

            // for composite analysis
            m_Variables.Add("Bebop Result Traces by Slot", new Variables());

            // Store the error information for the slot based composite analysis
            m_Variables.Add("ErrorCompositeAnalysisInSlot", dummyI);
        }

        /// <summary>
        /// Couples each result name in the handler's Variables to the same name here. The
        /// parameters, the per-slot trace collection and the per-slot error list are not coupled;
        /// SetupBebopHandler and RunCalculation copy those explicitly.
        /// </summary>
        private void ConstructRelations()
        {
            // Results
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "activeChannelTauV", m_Variables, "activeChannelTauV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "activeChannelThetaV", m_Variables, "activeChannelThetaV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "activeFlagBV", m_Variables, "activeFlagBV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "channelAnalysisDespreadSymbolPowerV", m_Variables, "channelAnalysisDespreadSymbolPowerV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalEVMPointsPerDecision", m_Variables, "globalEVMPointsPerDecision");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalGainImbalance", m_Variables, "globalGainImbalance");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalIQOffset", m_Variables, "globalIQOffset");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalPeakEVM", m_Variables, "globalPeakEVM");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalPeakEVMIndex", m_Variables, "globalPeakEVMIndex");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalPeakMagErrorIndex", m_Variables, "globalPeakMagErrorIndex");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalPeakMagnitudeError", m_Variables, "globalPeakMagnitudeError");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalPeakPhaseError", m_Variables, "globalPeakPhaseError");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalPeakPhaseErrorIndex", m_Variables, "globalPeakPhaseErrorIndex");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalPhaseOffsetInDegs", m_Variables, "globalPhaseOffsetInDegs");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalQuadratureError", m_Variables, "globalQuadratureError");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalRho", m_Variables, "globalRho");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalRmsEVM", m_Variables, "globalRmsEVM");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalRmsFrequencyError", m_Variables, "globalRmsFrequencyError");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalRmsMagnitudeError", m_Variables, "globalRmsMagnitudeError");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "globalRmsPhaseError", m_Variables, "globalRmsPhaseError");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "peakCdeCodeIndex", m_Variables, "peakCdeCodeIndex");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "peakCdeCodeLevel", m_Variables, "peakCdeCodeLevel");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "peakCdeIQPart", m_Variables, "peakCdeIQPart");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "peakCdeValue", m_Variables, "peakCdeValue");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "syncFrequencyErrorInHz", m_Variables, "syncFrequencyErrorInHz");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "timeOffset", m_Variables, "timeOffset");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "totalPowerFullLengthInDBm", m_Variables, "totalPowerFullLengthInDBm");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV");

            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "modFormatListV", m_Variables, "modFormatListV");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "IsActiveSlotVr", m_Variables, "IsActiveSlotVr");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "NumOfActiveSlotsSr", m_Variables, "NumOfActiveSlotsSr");
            Utilities.CoupleVariables(m_Cdma1xEvRlModAccBebopHandler.Variables, "Bebop Error ID", m_Variables, "Bebop Error ID");
        }

        //-------------------------------------------------------------------------------
        private void SetupBebopHandler()
        {
            // Assign all parameter values to Bebop handler.
            m_Variables["signalChipRate"].Value = SignalChipRate;
            // Each parameter is copied twice, first into m_Variables and then from there into the
            // handler. The helpers read values such as "totalNumSlots", "EVDOUpSubtype" and
            // "signalChipRate" from m_Variables, so both copies must stay in step.
            m_Variables["timingEstimationNumChipsScalingFactor"].Value = TimingEstimationNumChipsScalingFactor;
            m_Variables["spectralInversion"].Value = SpectralInversion;
            m_Variables["useMultiChannelEstimator"].Value = UseMultiChannelEstimator;
            m_Variables["enableMultiChannelTimingCompensation"].Value = EnableMultiChannelTimingCompensation;
            m_Variables["evmIncludingIQOffset"].Value = EvmIncludingIQOffset;
            m_Variables["modFormatIDMode"].Value = ModFormatIDMode;
            m_Variables["codeLevelForPkCDE"].Value = CodeLevelForPkCDE;
            m_Variables["minimumCodeLevel"].Value = MinimumCodeLevel;
            m_Variables["doPreFrequencyEstimationFlag"].Value = DoPreFrequencyEstimationFlag;
            m_Variables["syncConfig"].Value = SyncConfig;
            m_Variables["EVDOUpSubtype"].Value = EVDOUpSubtype;
            m_Variables["maximumCodeLevel"].Value = MaximumCodeLevel;
            m_Variables["activeIDPowerThresholdInDB"].Value = ActiveIDPowerThresholdInDB;
            m_Variables["alpha"].Value = Alpha;
            m_Variables["activeIDMode"].Value = ActiveIDMode;
            m_Variables["analysisMode"].Value = AnalysisMode;
            m_Variables["desiredSlotIndex"].Value = DesiredSlotIndex;
            m_Variables["syncModeSelection"].Value = SyncModeSelection;
            m_Variables["activeFlagUserEntryV"].Value = ActiveFlagUserEntryV;
            m_Variables["modFormatUserEntryV"].Value = ModFormatUserEntryV;
            m_Variables["ActiveAutoMan"].Value = ActiveAutoMan;
            m_Variables["EVDOUpLongCodeMaskBV"].Value = EVDOUpLongCodeMaskBV;
            // Stored as the enum itself, which RunCalculation unboxes as AvgSlotTypeEnum.
            m_Variables["EVDO TRHO AverageSlot"].Value = AvgSlot;
            // For savin time, twice as much as total num slots
            m_Variables["totalNumSlots"].Value = TotalNumSlots * 2;
            // If this is covered with *2 value, an exception error is generated in GetSegment.
            m_Variables["MeasOffset"].Value = Convert.ToInt32(MeasOffset * 2);
            

            // Setup bebop handler
            m_Cdma1xEvRlModAccBebopHandler.ActiveAutoMan = (bool)(m_Variables["ActiveAutoMan"].Value);
            // The handler properties are assigned by unboxing the values just stored. Each cast
            // must match the stored type, for example (float) for "alpha", which holds the float
            // Alpha.
            m_Cdma1xEvRlModAccBebopHandler.ActiveFlagUserEntryV = (float[])(m_Variables["activeFlagUserEntryV"].Value);
            m_Cdma1xEvRlModAccBebopHandler.ActiveIDMode = (int)(m_Variables["activeIDMode"].Value);
            m_Cdma1xEvRlModAccBebopHandler.ActiveIDPowerThresholdInDB = (float)(m_Variables["activeIDPowerThresholdInDB"].Value);
            m_Cdma1xEvRlModAccBebopHandler.Alpha = (float)(m_Variables["alpha"].Value);
            m_Cdma1xEvRlModAccBebopHandler.AnalysisMode = (int)(m_Variables["analysisMode"].Value);
            // if Downlink_(long_code mask == 42bit && short_code mask == 80 bit)
            // codeLevelForPkCDE = 5  else codeLevelForPkCDE = 4
            m_Cdma1xEvRlModAccBebopHandler.CodeLevelForPkCDE = (int)(m_Variables["codeLevelForPkCDE"].Value);
            m_Cdma1xEvRlModAccBebopHandler.DesiredSlotIndex = (int)(m_Variables["desiredSlotIndex"].Value);
            m_Cdma1xEvRlModAccBebopHandler.DoPreFrequencyEstimationFlag =
                (bool)(m_Variables["doPreFrequencyEstimationFlag"].Value);
            m_Cdma1xEvRlModAccBebopHandler.EnableMultiChannelTimingCompensation =
                (bool)(m_Variables["enableMultiChannelTimingCompensation"].Value);
            m_Cdma1xEvRlModAccBebopHandler.EVDOUpSubtype = (int)(m_Variables["EVDOUpSubtype"].Value);
            m_Cdma1xEvRlModAccBebopHandler.EvmIncludingIQOffset = (bool)(m_Variables["evmIncludingIQOffset"].Value);
            m_Cdma1xEvRlModAccBebopHandler.EVDOUpLongCodeMaskBV = (bool[])(m_Variables["EVDOUpLongCodeMaskBV"].Value);
            // if Downlink_(long_code mask == 42bit && short_code mask == 80 bit == 10240chip)
            // maximumCodeLevel = 10  else maximumCodeLevel = 5
            m_Cdma1xEvRlModAccBebopHandler.MaximumCodeLevel = (int)(m_Variables["maximumCodeLevel"].Value);
            // Convert.ToInt32 accepts the value whatever numeric type is boxed, unlike the direct
            // casts around it.
            m_Cdma1xEvRlModAccBebopHandler.MeasOffset = Convert.ToInt32(m_Variables["MeasOffset"].Value);
            m_Cdma1xEvRlModAccBebopHandler.MinimumCodeLevel = (int)(m_Variables["minimumCodeLevel"].Value);
            m_Cdma1xEvRlModAccBebopHandler.ModFormatIDMode = (int)(m_Variables["modFormatIDMode"].Value);
            m_Cdma1xEvRlModAccBebopHandler.ModFormatUserEntryV = (float[])(m_Variables["modFormatUserEntryV"].Value);
            m_Cdma1xEvRlModAccBebopHandler.SignalChipRate = (float)(m_Variables["signalChipRate"].Value);
            m_Cdma1xEvRlModAccBebopHandler.SpectralInversion = (bool)(m_Variables["spectralInversion"].Value);
            m_Cdma1xEvRlModAccBebopHandler.SyncConfig = (int)(m_Variables["syncConfig"].Value);
            m_Cdma1xEvRlModAccBebopHandler.SyncModeSelection = (int)(m_Variables["syncModeSelection"].Value);
            m_Cdma1xEvRlModAccBebopHandler.TimingEstimationNumChipsScalingFactor =
                (float)(m_Variables["timingEstimationNumChipsScalingFactor"].Value);
            // The handler receives the doubled count, for example 2 for a single slot, so it
            // analyzes half slots.
            m_Cdma1xEvRlModAccBebopHandler.TotalNumSlots = (int)(m_Variables["totalNumSlots"].Value);
            m_Cdma1xEvRlModAccBebopHandler.UseMultiChannelEstimator =
                (bool)(m_Variables["useMultiChannelEstimator"].Value);
            // Called after every property is assigned, so Setup sees the complete configuration.
            m_Cdma1xEvRlModAccBebopHandler.Setup();
        }
        //-------------------------------------------------------------------------------

       
        /// <summary>
        /// Calc Results of the specified half slot
        /// </summary>
        /// <param name="halfSlotIndex"></param>
        /// <returns></returns>
        private HalfSlotResults CalcHalfSlotResults(int halfSlotIndex)
        {
            // The subtype is re-read from m_Variables and not from the property, so it reflects
            // what SetupBebopHandler stored for this run.
            PhysicalLayerSubType phyLayerSubType = (PhysicalLayerSubType)(m_Variables["EVDOUpSubtype"].Value);
            bool isSubType2or3 = (phyLayerSubType != PhysicalLayerSubType.SUB_TYPE_0_1);

            // check conditions
            bool hasRRI = isSubType2or3 || (halfSlotIndex % 2 == 0);
            // Presence rules: for subtype 0/1, RRI and ACK are in even half slots and DSC never.
            // For subtypes 2/3, RRI is in every half, ACK in even halves and DSC in odd halves.
            // For example, half 1 of subtype 2 has RRI and DSC but no ACK.
            bool hasACK = (halfSlotIndex % 2 == 0);
            bool hasDSC = (isSubType2or3 && halfSlotIndex % 2 == 1);

            // gather code channel info
            int minCodeL = getMinCodeLevel();
            int maxCodeL = getMaxCodeLevel();
            // This call fills m_correctedActiveChannelListV and the m_activeCode arrays.
            // CreateActiveFlagV then builds the flag array from them. getMaxInactivePower and
            // getDataST2ActiveStatus below depend on both calls having run for this half slot.
            updateActiveChannelStatus(halfSlotIndex, minCodeL, maxCodeL);
            // create activeCodeList
            CreateActiveFlagV(maxCodeL, minCodeL);

            // obtain results
            HalfSlotResults ret = new HalfSlotResults();

            // The scalar quality metrics and peak CDE location are copied straight from this half
            // slot's trace. Unit conversion happens later, in RunCalculation.
            ret.rmsEvm = m_traces[halfSlotIndex].GlobalRmsEVM;
            ret.peakEvm = m_traces[halfSlotIndex].GlobalPeakEVM;
            ret.rmsMagErr = m_traces[halfSlotIndex].GlobalRmsMagnitudeError;
            ret.rmsPhaseErr = m_traces[halfSlotIndex].GlobalRmsPhaseError;
            ret.rmsFreqErr = m_traces[halfSlotIndex].GlobalRmsFrequencyError;
            ret.rho = m_traces[halfSlotIndex].GlobalRho;
            ret.iqOffset = m_traces[halfSlotIndex].GlobalIQOffset;
            ret.timeOffset = m_traces[halfSlotIndex].TimeOffset;
            ret.numActiveChannels = m_traces[halfSlotIndex].NumActiveChannels;
            ret.peakCdeValue = m_traces[halfSlotIndex].PeakCdeValue;
            ret.peakCdeCodeIndex = m_traces[halfSlotIndex].PeakCdeCodeIndex;
            ret.peakCdeCodeLevel = m_traces[halfSlotIndex].PeakCdeCodeLevel;
            ret.peakCdeIqPart = m_traces[halfSlotIndex].PeakCdeIQPart;

            // Searches this half slot's normalized CDP at the maximum level for the strongest code
            // not flagged active, and returns it in dB.
            getMaxInactivePower(halfSlotIndex, maxCodeL, out ret.maxInactiveChanPower,
                out ret.maxInactiveChanCodeLevel, out ret.maxInactiveChanCodeIndex, out ret.maxInactiveChanCodeIqPart);

            // total power
            ret.totalPowerVSqr = PowerDbToVSqr(m_traces[halfSlotIndex].TotalPowerInThisSlotInDBm);
            // pilot channel power
            if (isSubType2or3 == false)
            {
                // For subtype 0/1, pilot power is a per-symbol mean from the despread symbol
                // vector, with an unnormalized sum kept for the RRI ratio. For subtypes 2/3 it is
                // a code-domain value, and the unnormalized form is NaN.
                ret.pilotPowerVSqr = getSlotPilotChannelPowerST01InVSqr(halfSlotIndex);
                ret.unnormalizedPilotPowerVSqr = getSlotUnnormalizedPilotChannelPowerST01InVSqr(halfSlotIndex);
            }
            else
            {
                ret.pilotPowerVSqr = getSlotCdpOrCdeInVSqr(
                    true, halfSlotIndex, PILOT_CHANNEL_LEVEL, PILOT_CHANNEL_INDEX, PILOT_CHANNEL_AXIS);
                ret.unnormalizedPilotPowerVSqr = Double.NaN;
            }
            // The CDP-derived total is reused as the denominator for every channel in this half
            // slot.
            ret.totalPowerForPilotVSqr = ret.totalPowerVSqr;

            // RRI
            if (hasRRI)
            {
                // For subtypes 2/3, RRI is read from the code domain. For subtype 0/1, it is the
                // mean of the first 16 despread symbols of the half slot.
                ret.rriPowerInVSqr = isSubType2or3 ? 
                    // W4(1, 4)
                    getSlotCdpOrCdeInVSqr(
                        true, halfSlotIndex, RRI_CHANNEL_LEVEL, RRI_CHANNEL_INDEX, RRI_CHANNEL_AXIS) :
                    // RRI channel
                    getSlotRRIChannelPowerST01InVSqr(halfSlotIndex);
                // Unnormalized RRI Power
                if (isSubType2or3 == false)
                {
                    // The unnormalized subtype 0/1 RRI sum is read at half slot 0 whatever
                    // halfSlotIndex is. It covers the same 16 symbols that the RRI mean uses.
                    ret.unnormalizedRriPowerInVSqr = getSlotUnnormalizedRRIChannelPowerST01InVSqr(0);
                }
                else
                {
                    ret.unnormalizedRriPowerInVSqr = Double.NaN;
                }
                
                // Setting the total and the presence flag is what makes RunCalculation include
                // this half in the summed RRI ratio.
                ret.totalPowerForRriVSqr = ret.totalPowerVSqr;
                ret.rriPresent = true;
            }
            else
            {
                ret.rriPilotPowerInVSqr = Double.NaN;
                ret.totalPowerForRriVSqr = Double.NaN;
                ret.rriPresent = false;
            }

            // RRI Pilot=Pilot+RRI   
            if (isSubType2or3 == false)
            {
                ret.rriPilotPowerInVSqr = getSlotCdpOrCdeInVSqr(
                    true, halfSlotIndex, PILOT_CHANNEL_LEVEL, PILOT_CHANNEL_INDEX, PILOT_CHANNEL_AXIS);
                ret.totalPowerForRriPilotVSqr = ret.totalPowerVSqr;
            }
            else
            {
                ret.totalPowerForRriPilotVSqr = Double.NaN;
                ret.rriPilotPowerInVSqr = Double.NaN;
            }

            // DRC
            ret.drcPowerInVSqr = getSlotCdpOrCdeInVSqr(
                true, halfSlotIndex, DRC_CHANNEL_LEVEL, DRC_CHANNEL_INDEX, DRC_CHANNEL_AXIS);
            // DRC has no presence flag; its power and total are set for every half slot.
            ret.totalPowerForDrcVSqr = ret.totalPowerVSqr;

            // ACK
            if (hasACK)
            {
                // For subtypes 2/3, ACK is read at the shared ACK_DSC code; for subtype 0/1, at
                // level 3, code 4.
                ret.ackPowerInVSqr = isSubType2or3 ? 
                    getSlotCdpOrCdeInVSqr(true, halfSlotIndex, 
                    ACK_DSC_CHANNEL_LEVEL, ACK_DSC_CHANNEL_INDEX, ACK_DSC_CHANNEL_AXIS) :
                    getSlotCdpOrCdeInVSqr(true, halfSlotIndex, 
                    ACK_CHANNEL_LEVEL, ACK_CHANNEL_INDEX, ACK_CHANNEL_AXIS);
                ret.totalPowerForAckVSqr = ret.totalPowerVSqr;
                ret.ackPresent = true;
            }
            else
            {
                ret.ackPowerInVSqr = Double.NaN;
                // The total is set even when ACK is absent, so the summed ACK total in
                // RunCalculation spans both halves. The FullSlot factor of 2 depends on that.
                ret.totalPowerForAckVSqr = ret.totalPowerVSqr;
                ret.ackPresent = false;
            }

            // DSC
            if (hasDSC)
            {
                ret.dscPowerInVSqr = getSlotCdpOrCdeInVSqr(
                    true, halfSlotIndex, ACK_DSC_CHANNEL_LEVEL, ACK_DSC_CHANNEL_INDEX, ACK_DSC_CHANNEL_AXIS);
                ret.totalPowerForDscVSqr = ret.totalPowerVSqr;
                ret.dscPresent = true;
            }
            else
            {
                ret.dscPowerInVSqr = Double.NaN;
                // As with ACK, the total covers absent halves too, so the summed DSC total spans
                // both halves.
                ret.totalPowerForDscVSqr = ret.totalPowerVSqr;
                ret.dscPresent = false;
            }

            // W4(2) [I|Q|I/Q]
            // W2(1,1)            
            // Data Power
            bool isW4_2_I_act = false;
            bool isW4_2_Q_act = false;
            bool isW2_1_IQ_act = false;
            bool isDataActiveStatusST2 = false;

            string dataInfoStr = string.Empty;

            if (isSubType2or3)
            {
                isW4_2_I_act = false;
                isW4_2_Q_act = false;
                isW2_1_IQ_act = false;
                
                // Classifies the data-channel combination from the active-channel arrays filled
                // above. Only the individual I/Q flags and whether the label equals "---" are used
                // afterwards.
                getDataST2ActiveStatus(out isW4_2_I_act, out isW4_2_Q_act, out isW2_1_IQ_act, out dataInfoStr);

                // "---" means the active codes matched none of the recognized combinations, and
                // the data is then treated as absent even if some individual flag is set.
                if (dataInfoStr != "---")
                {
                    isDataActiveStatusST2 = true;
                }
                else
                {
                    // if there is no corresponding channel
                    isDataActiveStatusST2 = false;
                }
            }
            else
            {
                // W4(2) [Q]
                dataInfoStr = "W4(2):Q";
                // Subtype 0/1 has no combination check; the data code is always taken as present
                // on Q.
                isDataActiveStatusST2 = true;
            }

            if (isSubType2or3)
            {
                double dataOnThisSlot, dataInVSqr;
                double totalPowerForDataInVSqr = 0.0;
                double dataInVolts = 0.0;

                // W4(2) [I]
                if (isDataActiveStatusST2 && isW4_2_I_act)
                {
                    // Converting the dB result back with 10^(x/10) lets separate I, Q and I+Q
                    // readings be summed in linear units.
                    dataOnThisSlot = getSlotCdpOrCde(true, halfSlotIndex,
                        DATA_W4_2_CHANNEL_LEVEL, DATA_W4_2_CHANNEL_INDEX, BEBOP_I);
                    // Convert the dB result from Bebop into power in volts.
                    totalPowerForDataInVSqr += Math.Pow(10, dataOnThisSlot / 10);
                    dataInVSqr = getSlotCdpOrCdeInVSqr(true,
                        halfSlotIndex, DATA_W4_2_CHANNEL_LEVEL, DATA_W4_2_CHANNEL_INDEX,
                        BEBOP_I);
                    dataInVolts += dataInVSqr;
                }

                // W4(2) [Q]
                if (isDataActiveStatusST2 && isW4_2_Q_act)
                {
                    dataOnThisSlot = getSlotCdpOrCde(true, halfSlotIndex,
                        DATA_W4_2_CHANNEL_LEVEL, DATA_W4_2_CHANNEL_INDEX, BEBOP_Q); // Q axis
                    totalPowerForDataInVSqr += Math.Pow(10, dataOnThisSlot / 10);

                    dataInVSqr = getSlotCdpOrCdeInVSqr(true,
                        halfSlotIndex, DATA_W4_2_CHANNEL_LEVEL, DATA_W4_2_CHANNEL_INDEX,
                        BEBOP_Q);
                    dataInVolts += dataInVSqr;
                }

                // W2(1,1) [I][Q]
                if (isDataActiveStatusST2 && isW2_1_IQ_act)
                {
                    // W2(1,1) [I+Q]
                    dataOnThisSlot = getSlotCdpOrCde(true, halfSlotIndex,
                        DATA_W2_1_CHANNEL_LEVEL, DATA_W2_1_CHANNEL_INDEX, DATA_W2_1_CHANNEL_AXIS); // I,Q
                    totalPowerForDataInVSqr += Math.Pow(10, dataOnThisSlot / 10);

                    dataInVSqr = getSlotCdpOrCdeInVSqr(true,
                        halfSlotIndex, DATA_W2_1_CHANNEL_LEVEL, DATA_W2_1_CHANNEL_INDEX,
                        DATA_W2_1_CHANNEL_AXIS);
                    dataInVolts += dataInVSqr;
                }

                // Provides power for the Data(W4(2)/W2(1,1) channels. 
                if (isDataActiveStatusST2 && (isW4_2_I_act || isW4_2_Q_act || isW2_1_IQ_act))
                {
                    // Present only when the combination was recognized and at least one data code
                    // is active. dataPowerInDb here is 10·log10 of the linear sum.
                    ret.dataPresent = true;
                    ret.dataPowerInDb = 10.0 * Math.Log10(totalPowerForDataInVSqr);
                    ret.dataPowerInVSqr = dataInVolts;
                }
                else
                {
                    ret.dataPresent = false;
                    ret.dataPowerInDb = Double.NaN;
                    ret.dataPowerInVSqr = Double.NaN;
                }
            }
            else // (isSubType2or3 == false)
            {
                // Subtype 0/1 reads the level 2, code 2 data channel on Q only, and always marks
                // it present.
                ret.dataPowerInVSqr = getSlotCdpOrCdeInVSqr(true, halfSlotIndex,
                    DATA_W4_2_CHANNEL_LEVEL, DATA_W4_2_CHANNEL_INDEX, DATA_W4_2_CHANNEL_AXIS_ST0_1);
                ret.dataPowerInDb = getSlotCdpOrCde(true, halfSlotIndex,
                    DATA_W4_2_CHANNEL_LEVEL, DATA_W4_2_CHANNEL_INDEX, DATA_W4_2_CHANNEL_AXIS_ST0_1);
                ret.dataPresent = true;
            }

            if (ret.dataPresent)
            {
                ret.totalPowerForDataVSqr = ret.totalPowerVSqr;
            }
            else
            {
                ret.totalPowerForDataVSqr = Double.NaN;
            }

            // AuxPilot
            if (isSubType2or3)
            {
                // Aux pilot is measured only for subtypes 2/3. For subtype 0/1 its total is NaN as
                // well, so any ratio built from it stays NaN.
                ret.auxPilotPowerInVSqr = getSlotCdpOrCdeInVSqr(
                    true, halfSlotIndex, AUX_PILOT_CHANNEL_LEVEL, AUX_PILOT_CHANNEL_INDEX, AUX_PILOT_CHANNEL_AXIS);
                ret.totalPowerForAuxPilotVSqr = ret.totalPowerVSqr;
                ret.auxPilotPresent = true;
            }
            else
            {
                ret.auxPilotPowerInVSqr = Double.NaN;
                ret.totalPowerForAuxPilotVSqr = Double.NaN;
                ret.auxPilotPresent = false;
            }

            return ret;
        }

        /// <summary>
        /// Sub-type2 or Sub-Type3
        /// </summary>
        /// <param name="W4_2_I_active">(out)</param>
        /// <param name="W4_2_Q_active">(out)</param>
        /// <param name="W2_1_IQ_active">(out)</param>
        /// <param name="pDataInfoStr">(out)</param>
        private void getDataST2ActiveStatus(out bool W4_2_I_active, out bool W4_2_Q_active, 
            out bool W2_1_IQ_active, out string pDataInfoStr)
        {
            // Scans the first m_numActiveChannels entries. A later entry for the same code
            // overwrites the recorded format of an earlier one.
            W4_2_I_active = false;
            W4_2_Q_active = false;
            W2_1_IQ_active = false;
            int W4_2_ModFormat = 0;
            int W2_1_ModFormat = 0;

            for (int i = 0; i < m_numActiveChannels; i++)
            {
                int codeLevel = m_activeCodeLevel[i];
                int codeIndex = m_activeCodeIndex[i];
                int codeIQ = m_activeCodeIQ[i];
                int codeModFormat = m_activeCodeModFormat[i];
                if (codeLevel == DATA_W4_2_CHANNEL_LEVEL && codeIndex == DATA_W4_2_CHANNEL_INDEX 
                    && codeIQ == BEBOP_I) // W4(2) [I]
                {
                    W4_2_I_active = true;
                    W4_2_ModFormat = codeModFormat;
                }
                else if (codeLevel == DATA_W4_2_CHANNEL_LEVEL && codeIndex == DATA_W4_2_CHANNEL_INDEX 
                    && codeIQ == BEBOP_Q) // W4(2) [Q]
                {
                    W4_2_Q_active = true;
                    W4_2_ModFormat = codeModFormat;
                }
                else if (codeLevel == DATA_W4_2_CHANNEL_LEVEL && codeIndex == DATA_W4_2_CHANNEL_INDEX 
                    && codeIQ == BEBOP_IQ) // W4(2) [I/Q]
                {
                    W4_2_I_active = true;
                    W4_2_Q_active = true;
                    W4_2_ModFormat = codeModFormat;
                }
                else if (codeLevel == DATA_W2_1_CHANNEL_LEVEL && codeIndex == DATA_W2_1_CHANNEL_INDEX 
                    && codeIQ == BEBOP_IQ) // W2(1,1) [I/Q]
                {
                    W2_1_IQ_active = true;
                    W2_1_ModFormat = codeModFormat;
                }
            }

            if (W2_1_IQ_active && W2_1_ModFormat == 22
                && W4_2_I_active && W4_2_Q_active && W4_2_ModFormat == 22)
            {
                pDataInfoStr = "E4E2";
            }
            else if (W2_1_IQ_active && W2_1_ModFormat == 20
                && W4_2_I_active && W4_2_Q_active && W4_2_ModFormat == 20)
            {
                pDataInfoStr = "Q4Q2";
            }
            else if (W2_1_IQ_active && W2_1_ModFormat == 20
                && false == W4_2_I_active && false == W4_2_Q_active)
            {
                pDataInfoStr = "Q2";
            }
            else if (false == W2_1_IQ_active && W4_2_I_active && W4_2_Q_active
                && W4_2_ModFormat == 20)
            {
                pDataInfoStr = "Q4";
            }
            else if (false == W2_1_IQ_active && false == W4_2_I_active
                && W4_2_Q_active && W4_2_ModFormat == 12)
            {
                pDataInfoStr = "B4";
            }
            else
            {
                pDataInfoStr = "---";
            }
        }

        /// <summary>
        /// Adjust the time offset in OPT_WCDMA_MOD_ACC
        /// </summary>
        /// <param name="resultTimeOffset"></param>
        /// <returns></returns>
        private double CalcAdjustedTimeOffset(double resultTimeOffset)
        {
            double dinterpolatorTime;
            float signalChipRate = (float)(m_Variables["signalChipRate"].Value);
            
            // The net correction in seconds, interpolator time minus trigger delay. It is scaled
            // to µs below.
            dinterpolatorTime = TriggerInterpolatorTime - TriggerDelay;

            // For example, an offset of 100 µs with interpolator time 2e-8 s and zero delay
            // becomes 100 − 0.02 = 99.98 µs before wrapping.
            double timeOffSetInUsec = resultTimeOffset - dinterpolatorTime * SEC_TO_USEC_RATE;
            timeOffSetInUsec = AdjustTimeOffset(timeOffSetInUsec, signalChipRate);
            return timeOffSetInUsec;
        }

        /// <summary>
        /// Wraps the time offset into the range of +/- half a frame.
        /// </summary>
        /// <param name="timeOffsetInUsec"></param>
        /// <param name="chipRate"></param>
        /// <returns></returns>
        private double AdjustTimeOffset(double timeOffsetInUsec, double chipRate)
        {
            double retTime = timeOffsetInUsec;
            // The frame length in µs at the given chip rate: 32768 / 1.2288e6 × 1e6 ≈ 26666.67.
            double fCandRpf = NUM_OF_CHIPS_PER_FRAME / chipRate * SEC_TO_USEC_RATE;
            // IEEERemainder subtracts the nearest whole multiple of the frame length. For example,
            // 30000 µs → 3333.33 and 20000 µs → −6666.67, since 20000/26666.67 = 0.75 rounds to 1.
            retTime = Math.IEEERemainder(retTime, fCandRpf);

            // IEEERemainder already returns a value within ±half a frame; these checks keep the
            // result inside that range.
            if (retTime < ((-1.0) * fCandRpf / 2.0))
            {
                // below -1/2 Rpf
                retTime = retTime + fCandRpf;
            }
            else if (retTime > (fCandRpf / 2.0))
            {
                // over 1/2 Rpf
                retTime = retTime - fCandRpf;
            }
            return retTime;
        }

        /// <summary>
        /// Sums the first float of each symbol pair over the pilot symbols of one half slot. That
        /// is symbols 16..63 of an even half (48 symbols) and 0..63 of an odd half, offset by 64 ×
        /// index. For example, half 0 reads elements 32, 34, …, 126. It returns NegativeInfinity
        /// when there is no despread data.
        /// </summary>
        private double getSlotUnnormalizedPilotChannelPowerST01InVSqr(int slotIndex)
        {
            ArraySegmentEx<float> aseChannelAnalysisDespreadSymbolPowerV =
                    (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value;

            //Check there is R99 data.
            if (aseChannelAnalysisDespreadSymbolPowerV == null || aseChannelAnalysisDespreadSymbolPowerV.Length == 0)
            {
                return double.NegativeInfinity;
            }

            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            int chanAnalysisLength = aseChannelAnalysisDespreadSymbolPowerV.Length;
            // The expected length uses the doubled slot count. For example, 2 half slots × 64
            // symbols × 2 floats = 256. The check runs only in debug builds.
            AssertUtil.DebugAssert("ResultsGenerator", chanAnalysisLength == (totalNumSlots * HALF_SLOT_SYMBOL_W16 * 2),
                "getSlotUnnormalizedPilotChannelPowerST01InVSqr", "");

            // pilot channel

            // in 1 slot, slot 0 is composed by two half-slots which has 80 & 32 symbols. 
            // In case of here, which half-slot is the slot 0, halfSlotIndex is considered. 
            // The case is the same as slot 1.
            int pilotSymbolStart, pilotSymbolEnd;
            if (slotIndex % 2 == 0)
            {

                // slot 0,2,4,... -> pilotSymbolStart/End = 144
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16 + PILOT_OFFSET_SYMBOL;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 + HALF_SLOT_SYMBOL_W16;
            }
            else
            {
                // slot 1,3,5,... -> pilotSymbolStart/End = 160
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 + HALF_SLOT_SYMBOL_W16;
            }

            float sumChanAnalysisPilotCh = 0.0f;
            int numSumChanAnalysisPilotCh = 0;

            // vector pair (I, Q)
            for (int i = 2 * pilotSymbolStart; i < 2 * pilotSymbolEnd; i += 2)
            {
                sumChanAnalysisPilotCh += aseChannelAnalysisDespreadSymbolPowerV[i];

                numSumChanAnalysisPilotCh++;
            }
            // The raw sum is returned without dividing by the count. RunCalculation compensates
            // for the differing symbol counts with totalPowerForRriCorVal.
            double pilotCh = sumChanAnalysisPilotCh ;
            return pilotCh;
        }

        /// <summary>
        /// Mean of the first float of each symbol pair over the 16 RRI symbols of an even half slot
        /// (symbols 0..15, offset 64 × index). For an odd index the start and end coincide, the
        /// loop does not run, and the result is NegativeInfinity. CalcHalfSlotResults calls it only
        /// for even halves of subtype 0/1.
        /// </summary>
        private double getSlotRRIChannelPowerST01InVSqr(int slotIndex)
        {
            ArraySegmentEx<float> aseChannelAnalysisDespreadSymbolPowerV =
                    (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value;

            //Check there is R99 data.
            if (aseChannelAnalysisDespreadSymbolPowerV == null || aseChannelAnalysisDespreadSymbolPowerV.Length == 0)
            {
                return double.NegativeInfinity;
            }

            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            int chanAnalysisLength = aseChannelAnalysisDespreadSymbolPowerV.Length;
            AssertUtil.DebugAssert("ResultsGenerator", chanAnalysisLength == (totalNumSlots * HALF_SLOT_SYMBOL_W16 * 2),
                "getSlotUnnormalizedPilotChannelPowerST01InVSqr", "");

            // pilot channel

            // in 1 slot, slot 0 is composed by two half-slots which has 80 & 32 symbols. 
            // In case of here, which half-slot is the slot 0, halfSlotIndex is considered. 
            // The case is the same as slot 1.
            // Since this is powerMeasurement==POWER_MEASUREMENT_ON case, this function is made with ref to
            // getSlotUnnormalizedPilotChannelPowerST01InVSqr() and pilotSymbolStart, pilotSymbolEnd offset is adjusted
            // withn ref to RMCEVM.cpp wcdma.
            int pilotSymbolStart, pilotSymbolEnd;
            // For an even half, the range ends at PILOT_OFFSET_SYMBOL, the boundary where
            // getSlotPilotChannelPowerST01InVSqr begins.
            if (slotIndex % 2 == 0)
            {
                // slot 0,2,4,... -> pilotSymbolStart/End = 80
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16 ;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 + PILOT_OFFSET_SYMBOL;
            }
            else
            {
                // slot 1,3,5,... -> pilotSymbolStart/End = 96 & 160
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16 ;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 ;
            }

            float sumChanAnalysisPilotCh = 0.0f;
            int numSumChanAnalysisPilotCh = 0;

            // vector pair (I, Q)
            for (int i = 2 * pilotSymbolStart; i < 2 * pilotSymbolEnd; i += 2)
            {
                sumChanAnalysisPilotCh += aseChannelAnalysisDespreadSymbolPowerV[i];

                numSumChanAnalysisPilotCh++;
            }
            double pilotCh;
            // For example, 16 symbol powers summing to 3.2 give a mean of 0.2. An empty range
            // yields NegativeInfinity instead of dividing by zero.
            if (numSumChanAnalysisPilotCh > 0)
                pilotCh = sumChanAnalysisPilotCh / numSumChanAnalysisPilotCh;
            else
                pilotCh = double.NegativeInfinity;
            return pilotCh;
        }

        /// <summary>
        /// Same symbol range as getSlotRRIChannelPowerST01InVSqr, but it returns the sum instead of
        /// the mean. This pairs with the unnormalized pilot sum for the RRI-to-pilot ratio.
        /// </summary>
        private double getSlotUnnormalizedRRIChannelPowerST01InVSqr(int slotIndex)
        {
            ArraySegmentEx<float> aseChannelAnalysisDespreadSymbolPowerV =
                    (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value;

            //Check there is R99 data.
            if (aseChannelAnalysisDespreadSymbolPowerV == null || aseChannelAnalysisDespreadSymbolPowerV.Length == 0)
            {
                return double.NegativeInfinity;
            }

            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            int chanAnalysisLength = aseChannelAnalysisDespreadSymbolPowerV.Length;
            AssertUtil.DebugAssert("ResultsGenerator", chanAnalysisLength == (totalNumSlots * HALF_SLOT_SYMBOL_W16 * 2),
                "getSlotUnnormalizedPilotChannelPowerST01InVSqr", "");

            // in 1 slot, slot 0 is composed by two half-slots which has 80 & 32 symbols. 
            // In case of here, which half-slot is the slot 0, halfSlotIndex is considered. 
            // The case is the same as slot 1.
            // Since this is powerMeasurement==POWER_MEASUREMENT_ON case, this function is made with ref to
            // getSlotUnnormalizedPilotChannelPowerST01InVSqr() and pilotSymbolStart, pilotSymbolEnd offset is adjusted
            // withn ref to RMCEVM.cpp wcdma.
            int pilotSymbolStart, pilotSymbolEnd;
            if (slotIndex % 2 == 0)
            {
                // slot 0,2,4,... -> pilotSymbolStart/End = 80
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16 ;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 + PILOT_OFFSET_SYMBOL;
            }
            else
            {
                // slot 1,3,5,... -> pilotSymbolStart/End = 96 & 160
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16 ;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 ;
            }

            float sumChanAnalysisPilotCh = 0.0f;
            int numSumChanAnalysisPilotCh = 0;

            // vector pair (I, Q)
            for (int i = 2 * pilotSymbolStart; i < 2 * pilotSymbolEnd; i += 2)
            {
                sumChanAnalysisPilotCh += aseChannelAnalysisDespreadSymbolPowerV[i];

                numSumChanAnalysisPilotCh++;
            }
            double pilotCh;
            // A nonempty range returns the raw sum; an empty range (odd index) returns
            // NegativeInfinity.
            if (numSumChanAnalysisPilotCh > 0)
                pilotCh = sumChanAnalysisPilotCh ;
            else
                pilotCh = double.NegativeInfinity;
            return pilotCh;
        }

        private void updateActiveChannelStatus(int halfSlotIndex, int minCodeL, int maxCodeL)
        {
            // update bebop trace
            m_activeChannelListV = m_traces[halfSlotIndex].ActiveChannelListV;
            m_modFormatListV = m_traces[halfSlotIndex].ModFormatListV;

            AssertUtil.DebugAssert("ResultsGenerator", m_activeChannelListV != null,
                "updateActiveChannelStatus 1 fail");
            AssertUtil.DebugAssert("ResultsGenerator", (m_activeChannelListV.Length % 3) == 0,
                "updateActiveChannelStatus 2 fail");

            // The list is flat triples of (level, index, IQ), so for example 12 floats describe 4
            // channels.
            m_numActiveChannels = m_activeChannelListV.Length / 3;
            m_numActiveChannelsReal = 0;
            m_numActiveChannelsImag = 0;

            AssertUtil.DebugAssert("ResultsGenerator", m_modFormatListV != null,
                "updateActiveChannelStatus 3 fail");

            // [0]: codeLevel, [1]: codeIndex, [2]: codeIQ, [3]: modFormat
            int[] activeChanList = new int[4 * MAX_NUMBER_OF_DATA];
            // The scratch table has four columns per channel: level, index, IQ and format. It is
            // filled from the triples and then corrected in place.
            for (int i = 0; i < m_numActiveChannels; i++)
            {
                activeChanList[4 * i] = (int)(m_activeChannelListV[3 * i]);
                activeChanList[4 * i + 1] = (int)(m_activeChannelListV[3 * i + 1]);
                activeChanList[4 * i + 2] = (int)(m_activeChannelListV[3 * i + 2]);

                int codeLevel = activeChanList[4 * i];
                int codeIndex = activeChanList[4 * i + 1];
                AssertUtil.DebugAssert("ResultsGenerator",
                    ((codeLevel >= minCodeL) && (codeLevel <= maxCodeL)),
                    "updateActiveChannelStatus 4 fail");
                AssertUtil.DebugAssert("ResultsGenerator",
                    ((codeIndex >= 0) && (codeIndex < (int)(Math.Pow(2, codeLevel)))),
                    "updateActiveChannelStatus 5 fail");

                int numCode = 0;
                int offset = 0;
                for (int m = minCodeL; m < codeLevel; m++)
                {
                    numCode = (int)(Math.Pow(2, m));
                    offset += numCode;
                }
                offset *= 2;

                // The format array uses the same interleaved I/Q layout and level offsets as the
                // CDP traces read through getLevelOffset.
                int realIndex = offset + (2 * codeIndex); // for default 64AVE
                int imagIndex = offset + (2 * codeIndex) + 1;
                int realModFormat = (int)m_modFormatListV[realIndex];
                int imagModFormat = (int)m_modFormatListV[imagIndex];


                switch (activeChanList[4 * i + 2])
                {
                    case 0:
                        // A channel found on I with format 20 or 22 is treated as I/Q.
                        activeChanList[4 * i + 3] = realModFormat;
                        if (realModFormat == 20 || realModFormat == 22)
                        {
                            activeChanList[4 * i + 2] = BEBOP_IQ;
                        }

                        break;
                    case 1:
                        activeChanList[4 * i + 3] = imagModFormat;
                        break;
                    case 2:
                        activeChanList[4 * i + 3] = realModFormat;
                        break;
                }
            }


            // get actual number of active real/imag channels
            for (int i = 0; i < m_numActiveChannels; i++)
            {
                // An I/Q channel counts once toward both the real and the imaginary totals, so the
                // two counts can add up to more than m_numActiveChannels.
                switch (activeChanList[4 * i + 2])
                {
                    case 0:
                        m_numActiveChannelsReal++;
                        break;
                    case 1:
                        m_numActiveChannelsImag++;
                        break;
                    case 2:
                        m_numActiveChannelsReal++;
                        m_numActiveChannelsImag++;
                        break;
                }
            }

            // for Sub-type0,1
            if (maxCodeL == 4)
            {
                // maxCodeL of 4 identifies subtype 0/1. Codes 4 and 12 at level 4 are the two
                // children of code 4 at level 3 (4 and 4 + 2^3). The relabel below reports a lone
                // child as that parent.
                bool isPilotExisting = false;
                int pilotIElement = 0;

                bool isDRCExisting = false;
                int DRCQElement = 0;

                for (int i = 0; i < m_numActiveChannels; i++)
                {
                    int codeLevel = activeChanList[4 * i];
                    int codeIndex = activeChanList[4 * i + 1];
                    int codeIQ = activeChanList[4 * i + 2];
                    // if Pilot 
                    if (codeLevel == 4 && codeIndex == 4 && codeIQ == 0)
                    {
                        isPilotExisting = true;
                        pilotIElement = i;
                    }
                    // if DRC
                    else if (codeLevel == 4 && codeIndex == 12 && codeIQ == 0)
                    {
                        isDRCExisting = true;
                        DRCQElement = i;
                    }
                }

                // If only one of the pair is found, it is reported as W8(4).
                if (isPilotExisting == true && isDRCExisting == false)
                {
                    activeChanList[4 * pilotIElement] = 3;
                    activeChanList[4 * pilotIElement + 1] = 4;
                }
                else if (isPilotExisting == false && isDRCExisting == true)
                {
                    activeChanList[4 * DRCQElement] = 3;
                    activeChanList[4 * DRCQElement + 1] = 4;
                }
            }
            else // for Sub-type 2,3
            {
                // W32(0) [I]
                bool isW32_0_IExisting = false;
                // The six level-5 codes form three pairs, each pair 16 apart: (0, 16) and (4, 20)
                // on I, and (8, 24) on Q. Each pair's members are the children of level-4 codes 0,
                // 4 and 8, which a lone member is relabeled to below.
                int w32_0_IElement = 0;

                // W32(16) [I]
                bool isW32_16_IExisting = false;
                int w32_16_IElement = 0;

                // W32(8) [Q]
                bool isW32_8_QExisting = false;
                int w32_8_QElement = 0;

                // W32(24) [Q]
                bool isW32_24_QExisting = false;
                int w32_24_QElement = 0;

                // W32(4) [I]
                bool isW32_4_IExisting = false;
                int w32_4_IElement = 0;

                // W32(20) [I]
                bool isW32_20_IExisting = false;
                int w32_20_IElement = 0;

                for (int i = 0; i < m_numActiveChannels; i++)
                {
                    int codeLevel = activeChanList[4 * i];
                    int codeIndex = activeChanList[4 * i + 1];
                    int codeIQ = activeChanList[4 * i + 2];

                    if (codeLevel == 5 && codeIndex == 0 && codeIQ == 0)
                    {
                        isW32_0_IExisting = true;
                        w32_0_IElement = i;
                    }
                    if (codeLevel == 5 && codeIndex == 16 && codeIQ == 0)
                    {
                        isW32_16_IExisting = true;
                        w32_16_IElement = i;
                    }
                    if (codeLevel == 5 && codeIndex == 8 && codeIQ == 1)
                    {
                        isW32_8_QExisting = true;
                        w32_8_QElement = i;
                    }
                    if (codeLevel == 5 && codeIndex == 24 && codeIQ == 1)
                    {
                        isW32_24_QExisting = true;
                        w32_24_QElement = i;
                    }
                    if (codeLevel == 5 && codeIndex == 4 && codeIQ == 0)
                    {
                        isW32_4_IExisting = true;
                        w32_4_IElement = i;
                    }
                    if (codeLevel == 5 && codeIndex == 20 && codeIQ == 0)
                    {
                        isW32_20_IExisting = true;
                        w32_20_IElement = i;
                    }
                }

                // If only one of a W32 pair is found, it is reported as the parent W16 code.
                if (isW32_0_IExisting && !isW32_16_IExisting)
                {
                    activeChanList[4 * w32_0_IElement] = 4;
                    activeChanList[4 * w32_0_IElement + 1] = 0;
                }
                else if (!isW32_0_IExisting && isW32_16_IExisting)
                {
                    activeChanList[4 * w32_16_IElement] = 4;
                    activeChanList[4 * w32_16_IElement + 1] = 0;
                }

                if (isW32_8_QExisting && !isW32_24_QExisting)
                {
                    activeChanList[4 * w32_8_QElement] = 4;
                    activeChanList[4 * w32_8_QElement + 1] = 8;
                }
                else if (!isW32_8_QExisting && isW32_24_QExisting)
                {
                    activeChanList[4 * w32_24_QElement] = 4;
                    activeChanList[4 * w32_24_QElement + 1] = 8;
                }

                if (isW32_4_IExisting && !isW32_20_IExisting)
                {
                    activeChanList[4 * w32_4_IElement] = 4;
                    activeChanList[4 * w32_4_IElement + 1] = 4;
                }
                else if (!isW32_4_IExisting && isW32_20_IExisting)
                {
                    activeChanList[4 * w32_20_IElement] = 4;
                    activeChanList[4 * w32_20_IElement + 1] = 4;
                }
            }

            // The corrected triple list is reallocated only when the channel count changes;
            // otherwise it is overwritten in place. It stays valid until the next call and is what
            // CreateActiveFlagV reads.
            if (m_correctedActiveChannelListV == null || m_correctedActiveChannelListV.Length != 3 * m_numActiveChannels)
            {
                m_correctedActiveChannelListV = new int[3 * m_numActiveChannels];
            }
            for (int i = 0; i < m_numActiveChannels; i++)
            {
                m_correctedActiveChannelListV[3 * i] = activeChanList[4 * i];
                m_correctedActiveChannelListV[3 * i + 1] = activeChanList[4 * i + 1];
                m_correctedActiveChannelListV[3 * i + 2] = activeChanList[4 * i + 2];
            }

            // allocate arrays
            if (m_activeCodeLevel == null || m_activeCodeLevel.Length != 4 * m_numActiveChannels)
            {
                // These four parallel arrays are allocated at four times the channel count, but
                // only the first m_numActiveChannels entries are written and read.
                m_activeCodeLevel = new int[4 * m_numActiveChannels];
            }
            if (m_activeCodeIndex == null || m_activeCodeIndex.Length != 4 * m_numActiveChannels)
            {
                m_activeCodeIndex = new int[4 * m_numActiveChannels];
            }
            if (m_activeCodeIQ == null || m_activeCodeIQ.Length != 4 * m_numActiveChannels)
            {
                m_activeCodeIQ = new int[4 * m_numActiveChannels];
            }
            if (m_activeCodeModFormat == null || m_activeCodeModFormat.Length != 4 * m_numActiveChannels)
            {
                m_activeCodeModFormat = new int[4 * m_numActiveChannels];
            }
            for (int i = 0; i < m_numActiveChannels; i++)
            {
                m_activeCodeLevel[i] = activeChanList[4 * i];
                m_activeCodeIndex[i] = activeChanList[4 * i + 1];
                m_activeCodeIQ[i] = activeChanList[4 * i + 2];
                m_activeCodeModFormat[i] = activeChanList[4 * i + 3];
            }
        }

        private void CreateActiveFlagV(int maxCodeLevel, int minCodeLevel)
        {
            int numMaxFlags = (int)(Math.Pow(2, maxCodeLevel));
            if (m_activeStateData == null || m_activeStateData.Length != (2 * numMaxFlags))
            {
                m_activeStateData = new int[2 * numMaxFlags];
            }

            for (int i = 0; i < numMaxFlags; i++)
            {
                m_activeStateData[2 * i] = 0;
                m_activeStateData[2 * i + 1] = 0;
            }

            for (int i = 0; i < m_numActiveChannels; i++)
            {
                int channelCodeLevel = m_correctedActiveChannelListV[i * 3];
                int channelCodeIndex = m_correctedActiveChannelListV[i * 3 + 1];
                int channelCodeTauOrQ = m_correctedActiveChannelListV[i * 3 + 2];

                // A code at level L has 2^(max−L) descendants at the maximum level, at positions
                // j·2^L + index. For example, with max 4, code 2 at level 2 marks codes 2, 6, 10
                // and 14.
                int levelScale = (int)(Math.Pow(2, maxCodeLevel - channelCodeLevel));
                int codeScale = (int)(Math.Pow(2, channelCodeLevel));

                for (int j = 0; j < levelScale; j++)
                {
                    int level = j * codeScale + channelCodeIndex;
                    if (channelCodeTauOrQ == 0) // 0: used I, 1: used Q, 2: used I/Q
                    {
                        m_activeStateData[2 * level] = 1;
                    }
                    else if (channelCodeTauOrQ == 1)
                    {
                        m_activeStateData[2 * level + 1] = 1;
                    }
                    else if (channelCodeTauOrQ == 2)
                    {
                        m_activeStateData[2 * level] = 1;
                        m_activeStateData[2 * level + 1] = 1;
                    }
                }
            }
        }

        private void getMaxInactivePower(int halfSlotIndex, int maxCodeL, out double maxInactivePower,
            out int maxInactiveCodeLevel, out int maxInactiveCodeIndex, out int maxInactiveCodeAxis)
        {
            maxInactivePower = Double.NegativeInfinity;
            maxInactiveCodeLevel = 0;
            maxInactiveCodeIndex = 0;
            maxInactiveCodeAxis = 0;

            ArraySegmentEx<float> normCDP = m_traces[halfSlotIndex].NormalizedCDPV;

            int numMaxFlags = (int)(Math.Pow(2, maxCodeL));
            // Skips the lower levels, twice the code count below maxCodeL. For example, for
            // subtype 0/1: (4 + 8) × 2 = 24, so the scan covers elements 24 to 55.
            int offSet = getLevelOffset(maxCodeL) * 2;
            // Here i counts the interleaved I/Q slots of the flag array and runs over all
            // 2*2^maxCodeL entries.
            for (int i = 0; i < 2 * numMaxFlags; i++)
            {
                if (m_activeStateData[i] == 0)
                {
                    if (normCDP[i + offSet] > maxInactivePower)
                    {
                        maxInactivePower = normCDP[i + offSet];
                        maxInactiveCodeLevel = maxCodeL;
                        // i/2 is already integer division, so Floor does not change the value. For
                        // example, i = 17 gives code 8 on Q.
                        maxInactiveCodeIndex = (int)(Math.Floor((double)(i / 2)));
                        if ((i % 2) == 0)
                        {
                            maxInactiveCodeAxis = 0; // I
                        }
                        else
                        {
                            maxInactiveCodeAxis = 1; // Q
                        }
                    }
                }
            }

            // If every position is flagged active, NegativeInfinity is what gets converted.
            maxInactivePower = Utilities.TranslateVoltSqrToDb(maxInactivePower, true, 0.0);
        }

        #region --- GetCdpAndCde ---
        /// <summary>
        /// Converts dBm to watts, then scales by 50 × 2. For example, 0 dBm → 0.001 W → 0.1, and 10
        /// dBm → 0.01 W → 1.0.
        /// </summary>
        private double PowerDbToVSqr(double powerDb)
        {
            double powerW = Math.Pow(10.0, (powerDb - 30.0) / 10.0);
            double powerPowerVSqr = powerW * 50.0 * 2.0;
            return powerPowerVSqr;
        }

        //--------------------------------------------------------------------------------
        private double getSlotPilotChannelPowerST01InVSqr(int slotIndex)
        {
            // The per-symbol mean over the same pilot range as
            // getSlotUnnormalizedPilotChannelPowerST01InVSqr: 48 symbols in an even half slot and
            // 64 in an odd one. It returns NegativeInfinity when the vector has fewer than two
            // floats.
            ArraySegmentEx<float> aseChannelAnalysisDespreadSymbolPowerV =
                (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value;

            //Check there is R99 data.
            if (aseChannelAnalysisDespreadSymbolPowerV == null || aseChannelAnalysisDespreadSymbolPowerV.Length <= 1)
            {
                return double.NegativeInfinity;
            }

            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            int chanAnalysisLength = aseChannelAnalysisDespreadSymbolPowerV.Length;

            // in 1 slot, slot 0 is composed by two half-slots which has 80 & 32 symbols. 
            // In case of here, which half-slot is the slot 0, halfSlotIndex is considered. 
            // The case is the same as slot 1.
            int pilotSymbolStart, pilotSymbolEnd;
            if (slotIndex % 2 == 0)
            {
                // slot 0,2,4,... -> pilotSymbolStart/End = 144
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16 + PILOT_OFFSET_SYMBOL;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 + HALF_SLOT_SYMBOL_W16;
            }
            else
            {
                // slot 1,3,5,... -> pilotSymbolStart/End = 160
                pilotSymbolStart = slotIndex * HALF_SLOT_SYMBOL_W16;
                pilotSymbolEnd = slotIndex * HALF_SLOT_SYMBOL_W16 + HALF_SLOT_SYMBOL_W16;
            }

            float sumChanAnalysisPilotCh = 0.0f;
            int numSumChanAnalysisPilotCh = 0;

            // vector pair (I, Q)
            for (int i = 2 * pilotSymbolStart; i < 2 * pilotSymbolEnd; i += 2)
            {
                sumChanAnalysisPilotCh += aseChannelAnalysisDespreadSymbolPowerV[i];

                numSumChanAnalysisPilotCh++;
            }
            // The count is 48 or 64 for every half slot, so the division always has a nonzero
            // divisor.
            double pilotCh = sumChanAnalysisPilotCh / numSumChanAnalysisPilotCh;
            return pilotCh;
        }
        #endregion

        #region --- getSlotCdpOrCde ---
        /// <summary>
        /// Get CDP or CDE of the specified code in dB
        /// </summary>
        /// <param name="requestCDP">if true is Cdp, else, Cde</param>
        /// <param name="index">Definition of index is as same of Bebop</param>
        /// <param name="axis">0 is axis0, 1 is axis1, 2 is both of axis 0 and axis 1</param>
        /// <returns></returns>
        private double getSlotCdpOrCde(bool requestCDP, int slot, int depth, int index, int axis)
        {
            // Reads one code's unnormalized CDP or CDE from the given half slot's trace and
            // returns it in dB. The element is 2 × getLevelOffset(depth) + 2 × index, plus 1 for
            // Q. For example, for subtype 0/1, DRC at level 4, code 8, Q is element 24 + 16 + 1 =
            // 41.
            double power = 0.0;

            int levelOffset = getLevelOffset(depth);
            int offsetToEView = 2 * levelOffset;

            ArraySegmentEx<float> dataV;
            if (requestCDP)
            {
                dataV = m_traces[slot].UnnormalizedCDPV;
            }
            else
            {
                dataV = m_traces[slot].UnnormalizedCDEV;
            }

            if(dataV == null || dataV.Length == 0)
            {
                power = double.NegativeInfinity;
            }
            else
            {
                switch (axis)
                {
                    case 0: // I
                        power = dataV[offsetToEView + 2 * index];
                        break;
                    case 1: // Q
                        power = dataV[offsetToEView + 2 * index + 1];
                        break;
                    case 2: // I+Q
                        power = dataV[offsetToEView + 2 * index] + dataV[offsetToEView + 2 * index + 1];
                        break;
                    default:
                        power = double.NegativeInfinity;
                        break;
                }
            }

            // NegativeInfinity (empty trace or unknown axis) is passed through unchanged; any
            // other value is converted to dB.
            power = double.IsNegativeInfinity(power) ?
                 double.NegativeInfinity : Utilities.TranslateVoltSqrToDb(power, true, 0.0);

            return power;
        }

        /// <summary>
        /// Same lookup as getSlotCdpOrCde, but the linear value is returned without dB conversion.
        /// This is what the power sums in CalcHalfSlotResults and RunCalculation require.
        /// </summary>
        private double getSlotCdpOrCdeInVSqr(bool requestCDP, int slot, int depth, int index, int axis)
        {
            double power = 0;

            int levelOffset = getLevelOffset(depth);
            int offsetToEView = 2 * levelOffset;

            ArraySegmentEx<float> dataV;
            if (requestCDP)
            {
                dataV = m_traces[slot].UnnormalizedCDPV;
            }
            else
            {
                dataV = m_traces[slot].UnnormalizedCDEV;
            }

            if (dataV == null || dataV.Length == 0)
            {
                power = Double.NegativeInfinity;
            }
            else
            {
                switch (axis)
                {
                    case 0:
                        power = dataV[offsetToEView + 2 * index];
                        break;
                    case 1:
                        power = dataV[offsetToEView + 2 * index + 1];
                        break;
                    case 2:
                        power = dataV[offsetToEView + 2 * index] + dataV[offsetToEView + 2 * index + 1];
                        break;
                    default:
                        power = Double.NegativeInfinity;
                        break;
                }
            }
            return power;
        }
        #endregion
        #region --- getLevelOffset ---
        /// <summary>
        /// Counts the codes in all levels from the subtype's minimum level up to, but not
        /// including, depth. Callers double the count for the I/Q pairs. For example, for subtypes
        /// 2/3 at depth 5: 2 + 4 + 8 + 16 = 30, so the aux pilot (code 28) is at element 60 + 56 =
        /// 116.
        /// </summary>
        private int getLevelOffset(int depth)
        {
            AssertUtil.DebugAssert("Cdma1xEVRlModAccMeasEngine", getMinCodeLevel() <= depth, "getLevelOffset 1");
            AssertUtil.DebugAssert("Cdma1xEVRlModAccMeasEngine", depth <= getMaxCodeLevel(), "getLevelOffset 2");

            // The range checks are debug-only asserts. In a release build, an out-of-range depth
            // still returns a sum; a depth at or below the minimum returns 0.
            int minCodeLevel = getMinCodeLevel();
            int numSamples;
            int offset = 0;
            for (int i = minCodeLevel; i < depth; i++)
            {
                numSamples = (int)(Math.Pow(2, i));
                offset += numSamples;
            }
            return offset;
        }
        #endregion
        #region --- getMin/MaxCodeLevel ---
        /// <summary>
        /// The minimum code level is 2 for subtype 0/1 and 1 for every other value, including
        /// values outside the enum.
        /// </summary>
        private int getMinCodeLevel()
        {
            int minCodeLevel;
            switch ((PhysicalLayerSubType)(m_Variables["EVDOUpSubtype"].Value))
            {
                case PhysicalLayerSubType.SUB_TYPE_0_1:
                    minCodeLevel = 2;
                    break;
                case PhysicalLayerSubType.SUB_TYPE_2:
                    minCodeLevel = 1;
                    break;
                case PhysicalLayerSubType.SUB_TYPE_3:
                    minCodeLevel = 1;
                    break;
                default:
                    minCodeLevel = 1;
                    break;
            }
            return minCodeLevel;
        }

        /// <summary>
        /// The maximum code level is 4 for subtype 0/1 and 5 for every other value. This maximum
        /// sizes the flag array and selects the block scanned for inactive power.
        /// </summary>
        private int getMaxCodeLevel()
        {
            int numMaxCodeLevel;
            switch ((PhysicalLayerSubType)(m_Variables["EVDOUpSubtype"].Value))
            {
                case PhysicalLayerSubType.SUB_TYPE_0_1:
                    numMaxCodeLevel = 4;
                    break;
                case PhysicalLayerSubType.SUB_TYPE_2:
                    numMaxCodeLevel = 5;
                    break;
                case PhysicalLayerSubType.SUB_TYPE_3:
                    numMaxCodeLevel = 5;
                    break;
                default:
                    numMaxCodeLevel = 5;
                    break;
            }
            return numMaxCodeLevel;
        }
        #endregion

        //-------------------------------------------------------------------------------
        private int convertPkCDECodeIndexToIndexWithIq(int level, int index, int iqFromBebop)
        {
            // Returns INVALID_RESULT_INTVALUE for any IQ value other than 0 or 1.
            int index2 = INVALID_RESULT_INTVALUE;
            AssertUtil.DebugAssert("ResultsGenerator", level == getMaxCodeLevel(), "level = " + level
                + "convertPkCDECodeIndexToIndexWithIq");

            int levelOffset = (int)(Math.Pow(2, level));
            switch (iqFromBebop)
            {
                case 0: // I
                    index2 = index;
                    break;
                case 1: // Q
                    index2 = index + levelOffset;
                    break;

            }
            return index2;
        }
        //-------------------------------------------------------------------------------

        private void ResetBebopTracesAndScalarResults()
        {
            // Restores the coupled result variables to defaults like those in ConstructVariables,
            // then clears every stored slot trace. RunCalculation calls it when the run failed or
            // was cancelled.
            double[] dummyD = new double[1];
            dummyD[0] = INVALID_RESULT_VALUE;

            float[] dummyF = new float[1];
            dummyF[0] = -999f;

            int[] dummyInt = new int[1];
            dummyInt[0] = INVALID_RESULT_INTVALUE;

            // dummy array
            bool[] dummyB = new bool[1];
            dummyB[0] = false;

            // Bebop traces
            m_Variables["activeChannelListV"].Value = dummyF;
            m_Variables["activeChannelTauV"].Value = dummyF;
            m_Variables["activeChannelThetaV"].Value = dummyF;
            m_Variables["activeFlagBV"].Value = false;
            m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = InitArraySegF;
            m_Variables["firstPcgIndex"].Value = 0;
            m_Variables["globalEVMPointsPerDecision"].Value = 1;
            m_Variables["globalGainImbalance"].Value = 0.0d;
            m_Variables["globalIQOffset"].Value = 0.0d;
            m_Variables["globalPeakEVM"].Value = 0.0d;
            m_Variables["globalPeakEVMIndex"].Value = 0;
            m_Variables["globalPeakMagErrorIndex"].Value = 0;
            m_Variables["globalPeakMagnitudeError"].Value = 0.0d;
            m_Variables["globalPeakPhaseError"].Value = 0.0d;
            m_Variables["globalPeakPhaseErrorIndex"].Value = 0;
            m_Variables["globalPhaseOffsetInDegs"].Value = 0.0d;
            m_Variables["globalQuadratureError"].Value = 0.0d;
            m_Variables["globalRho"].Value = 0.0f;
            m_Variables["globalRmsEVM"].Value = 0.0f;
            m_Variables["globalRmsFrequencyError"].Value = 0.0d;
            m_Variables["globalRmsMagnitudeError"].Value = 0.0d;
            m_Variables["globalRmsPhaseError"].Value = 0.0d;
            m_Variables["modFormatListV"].Value = dummyF;
            m_Variables["normalizedCDEV"].Value = InitArraySegF;
            m_Variables["normalizedCDPV"].Value = InitArraySegF;
            m_Variables["numActiveChannels"].Value = 0;
            m_Variables["NumOfActiveSlotsSr"].Value = 0;
            m_Variables["peakCdeCodeIndex"].Value = 0;
            m_Variables["peakCdeCodeLevel"].Value = 0;
            m_Variables["peakCdeIQPart"].Value = WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART;
            m_Variables["peakCdeValue"].Value = 0.0f;
            m_Variables["syncFrequencyErrorInHz"].Value = 0.0d;
            m_Variables["timeOffset"].Value = 0.0d;
            m_Variables["totalPowerFullLengthInDBm"].Value = 0.0f;
            m_Variables["totalPowerInThisSlotInDBm"].Value = 0.0f;
            m_Variables["unnormalizedCDEV"].Value = InitArraySegF;
            m_Variables["unnormalizedCDPV"].Value = InitArraySegF;

            // Loops over the stored "totalNumSlots" value, which is the doubled count from this
            // run's setup.
            ClearSlotTrace();
        }

        /// <summary>
        /// Clears the per-slot activity flags in place, writes the array back, and zeroes the
        /// active-slot count.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            // dummy array
            double[] dummyD = new double[1];
            dummyD[0] = INVALID_RESULT_VALUE;

            float[] dummyF = new float[1];
            dummyF[0] = -999f;

            int[] dummyI = new int[1];
            dummyI[0] = INVALID_RESULT_INTVALUE;

            bool[] dummyB = new bool[1];
            dummyB[0] = false;

            bool[] IsActiveSlotV = (bool[])m_Variables["IsActiveSlotVr"].Value;
            // The flags are reset inside the existing array passed by ref, so every holder of that
            // array sees them cleared.
            Utilities.InitBoolArray(ref IsActiveSlotV, false);
            m_Variables["IsActiveSlotVr"].Value = IsActiveSlotV;
            m_Variables["NumOfActiveSlotsSr"].Value = 0;
        }

        /// <summary>
        /// Clear Slot Traces
        /// </summary>
        private void ClearSlotTrace()
        {
            // The count comes from m_Variables and not from the property, so it matches the
            // doubled value the handler used.
            int totalNumSlots = (int)(m_Variables["totalNumSlots"].Value);
            for (int slotIndex = 0; slotIndex < totalNumSlots; slotIndex++)
            {
                m_traces[slotIndex].ClearTracesSlot();
            }
        }
         /// <summary>
        /// Store Slot Traces
        /// </summary>
        private void StoreSlotTrace()
        {
            // Copies the handler's per-slot Variables into m_traces, indexed by half slot, using
            // the activity flags from the coupled "IsActiveSlotVr".
            int totalNumSlots = (int)(m_Variables["totalNumSlots"].Value);
            bool[] isActive = (bool[])(m_Variables["IsActiveSlotVr"].Value);

            Variables slotTrace = (Variables)m_Variables["Bebop Result Traces by Slot"].Value;

            for (int slotIndex = 0; slotIndex < totalNumSlots; slotIndex++)
            {
                // Inactive slots are skipped, so their m_traces entries keep whatever content they
                // already held.
                if (isActive[slotIndex])
                {
                    Variables oneSlotVals = (Variables)slotTrace[slotIndex];
                    m_traces[slotIndex].StoreTracesSlot(oneSlotVals); 
                }
            }
        }
        #endregion
        #region ---------- Private members ----------
        // Bebop handler
        private LseqCdma1xEVRlModAccBebopHandler m_Cdma1xEvRlModAccBebopHandler;
        // Calc results in Cdma1xEvRlModAcc
        private Cdma1xEvRlModAccCalcResults m_calcResults;

        // The active channel list to be displayed.
        private int[] m_correctedActiveChannelListV;
        // for CDP trace
        private int[] m_activeStateData;

        // temporary variables in arrays
        private float[] m_activeChannelListV;
        /// <summary>
        /// A float copy of this half slot's format list, with the same interleaved per-level layout
        /// used in updateActiveChannelStatus.
        /// </summary>
        private float[] m_modFormatListV;
        /// <summary>
        /// Parallel per-channel arrays holding level, index, IQ (after promotion and relabeling)
        /// and format. Only the first m_numActiveChannels entries are valid, and each
        /// CalcHalfSlotResults call rewrites them.
        /// </summary>
        private int[] m_activeCodeLevel;
        private int[] m_activeCodeIndex;
        private int[] m_activeCodeIQ;
        private int[] m_activeCodeModFormat;

        // Number of active channels in accumulated measurement
        private int m_numActiveChannels;

        // Number of real (I) active channels in accumulated measurement
        private int m_numActiveChannelsReal;

        // Number of imag (Q) active channels in accumulated measurement
        private int m_numActiveChannelsImag;
        #endregion
    }
}
