/*
 * Computes per-slot phase, phase discontinuity, EVM, frequency, phase, magnitude and IQ-offset
 * results, plus slot power, for an uplink signal. It hands interleaved IQ data to a baseband
 * handler and post-processes that handler's per-slot output. RunCalculation first maps the user
 * properties into sync slot format, sync mode and analysis mode fields. CalcSlotPhaseResult then
 * calls GoBebop, which pushes every parameter to the handler and runs its measurement. The
 * handler's descrambled chip vector feeds GetSlotPower, and its per-slot results feed either the
 * whole-slot or the half-slot phase routine. All outputs go straight into arrays owned by the
 * measurement descriptor, and status flags accumulate in mIntegrityResult.
 */
using System;
using System.Threading;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;


namespace Agilent.SA.MAC
{
    using Agilent.SA.Instrument.Shared;

    /// <summary>
    /// Used as one shared instance: the constructor is protected and CreateInstance hands out the
    /// static m_PhaseDisconMeasEngine.
    /// </summary>
    class PhaseDisconMeasEngine : MeasEngineBase
    {
        /// <summary>
        /// Returns the single PhaseDisconMeasEngine object
        /// </summary>
        /// <returns></returns>
        public static PhaseDisconMeasEngine CreateInstance(string name)
        {
            // The engine is created on the first call only, so the name argument matters only
            // then; later calls return the existing engine whatever name they pass.
            if (m_PhaseDisconMeasEngine == null)
            {
                m_PhaseDisconMeasEngine = new PhaseDisconMeasEngine(name);
            }
            return m_PhaseDisconMeasEngine;
        }


        #region Private

        // Calcuration parameters:

        #region private_variables

        private static PhaseDisconMeasEngine m_PhaseDisconMeasEngine;

        /// <summary>
        /// Slope Mop for power calc.
        /// </summary>
        private SlopeMop m_slopeMop;

        /// <summary>
        /// Baseband processor
        /// </summary>
        private LseqPowerStepBebopHandler m_PowerStepBebopHandler;


        /// <summary>
        /// Sample rate
        /// </summary>
        private double m_SampleRate = 7500000;

        /// <summary>
        /// The corrected Acquisition data 
        /// </summary>
        private ArraySegmentEx<float> m_correctLengthAcqData;


        /// <summary>
        /// Chip rate
        /// </summary>
        private float m_chipRate;

        /// <summary>
        /// Chip interval (in sec)
        /// </summary>
        private double m_chipInterval;

        /// <summary>
        /// Actual size of acquisition data
        /// </summary>
        private int m_actAcqPoints;

        /// <summary>
        /// Sync Mode Selection
        /// </summary>
        private int m_SyncModeSelectionUplink;

        /// <summary>
        /// Sync slot format
        /// </summary>
        private string m_SyncSlotFormat;

        /// <summary>
        /// Analysis Mode (whole or slotted)
        /// </summary>
        private LseqPowerStepBebopHandler.AnalysisModeEnum m_AnalysisMode;

        /// <summary>
        /// Length of one point in seconds
        /// </summary>
        private double m_pointLength;

        /// <summary>
        /// m_slottedTraces for calculation
        /// </summary>
        private Variables m_BebopTracesSlot = new Variables();

        /// <summary>
        /// Manual-reset event, created unsignaled, which SyncGetSlotPower sets once a slot power
        /// pass has finished; Dispose closes it.
        /// </summary>
        private ManualResetEvent m_SlotPowerComplete = new ManualResetEvent(false);

        /// <summary>
        /// Absolute phase results (180 - 180 [deg])
        /// </summary>
        private float[] m_absPhaseResults;
        /// <summary>
        /// Phase discontinuity results (180 - 180 [deg])
        /// </summary>
        private float[] m_phaseDisconResults;
        /// <summary>
        /// RMS EVM results (0.0 - 100.0 [%])
        /// </summary>
        private float[] m_rmsEvmResults;
        /// <summary>
        /// RMS Frequency errpr results (0.0 - 1000.0 [Hz])
        /// </summary>
        private float[] m_rmsFreqErrorResults;
        /// <summary>
        /// RMS Phase error results (0.0 - 1.0 [deg])
        /// </summary>
        private float[] m_rmsPhaseErrorResults;
        /// <summary>
        /// RMS Magnitude error results (0.0 - 1.0)
        /// </summary>
        private float[] m_rmsMagErrorResults;
        /// <summary>
        /// IQ offset results (0.0 - 100.0 [%])
        /// </summary>
        private float[] m_iqOffsetResults;

        /// <summary>
        /// Destination for per-slot power in dBm, taken from the descriptor's SlotPower array;
        /// GetSlotPower writes one entry per measured window, up to TotalNumSlots.
        /// </summary>
        private float[] m_slotPowerResults;
        /// <summary>
        /// Acquisition amplitude correction, read from the analysis step on each run and added to
        /// every slot power value after the dBm conversion.
        /// </summary>
        private float m_AmpCorr;

        /// <summary>
        /// Number of chips in one slot
        /// </summary>
        public const int NUM_OF_CHIPS_IN_SLOT = (2 * 1280);

        /// <summary>
        /// Number of slots in one frame
        /// </summary>
        private const int NUM_OF_SLOTS_IN_FLAME = 15;
        
        /// <summary>
        /// Maximum number of Slot
        /// </summary>
        public const int NUM_OF_MAX_SLOTS_FULL_MODE = 90;

        /// <summary>
        /// Default total number of slots
        /// </summary>
        private const int DEFAULT_TOTAL_NUM_SLOTS = 60;

        /// <summary>
        /// Default sampling rate
        /// </summary>
        private const double DEFAULT_SAMPLING_RATE = 15.0 * 1000 * 1000;

        /// <summary>
        /// Default chip rate
        /// </summary>
        private const double DEFAULT_CHIP_RATE = 3.84 * 1000 * 1000;

        /// <summary>
        /// One frame spans 10 ms.
        /// </summary>
        private const double FRAME_INTERVAL_IN_SEC = 0.010;
        /// <summary>
        /// One slot is a fifteenth of a frame, about 666.67 microseconds; the half-slot phase
        /// routine derives its rotation per hertz from half of it.
        /// </summary>
        private const double SLOT_INTERVAL_IN_SEC = 0.010 / PhaseDisconMeasEngine.NUM_OF_SLOTS_IN_FLAME;

        /// <summary>
        /// Degrees in a full turn, used to wrap phases and to restore the wrap offsets in the
        /// discontinuity calculation.
        /// </summary>
        private const float ONE_ROUND = 360.0f;

        /// <summary>
        /// Limit level for power calc.
        /// </summary>
        private const double LIMIT_LEVEL = 0.2511886E-15;

        #endregion

        #endregion

        #region public_methods

        /// <summary>
        ///  Long Scrambling Code Number
        /// </summary>
        public int UplinkLongScramblingCodeNumber { get; set; }

        ///<summary>
        ///  Chip rate of signal
        ///</summary>
        public float SignalChipRate { get; set; }

        /// <summary>
        ///  Total number of slots
        /// </summary>
        public int TotalNumSlots { get; set; }

        /// <summary>
        ///  Active ID Mode. 0=Disable, 1=Auto, 2=Manual
        /// </summary>
        public int ActiveIDMode { get; set; }

        /// <summary>
        ///  Active flag for each slot
        /// </summary>
        public float[] ActiveFlagUserEntryV { get; set; }

        /// <summary>
        ///  Spectral inversion state
        /// </summary>
        public bool SpectralInversion { get; set; }

        /// <summary>
        ///  EVM length in chips
        /// </summary>
        public int EvmLengthInChips { get; set; }

        /// <summary>
        ///  Skip Rx state, it means analyzing signal from Tx-ADC not Rx-ADC.
        /// </summary>
        public bool SkipRxFilter { get; set; }

        /// <summary>
        /// Flag for calculate EVM with exclude the head and tail.
        /// </summary>
        public bool CalculateEVMWithoutHeadAndTail { get; set; }


        /// <summary>
        ///  Measurement type
        /// </summary>
        public PowerStep.MeasTypeEnum MeasType { get; set; }

        /// <summary>
        ///  Coefficient of alpha used for Root Raised Cosine filter
        /// </summary>
        public double RRCFilterAlpha { get; set; }



        /// <summary>
        ///  Start slot number of sync pattern
        /// </summary>
        public int SyncStartSlot { get; set; }

        /// <summary>
        /// State of sync start slot ("true": Manual, "false": Auto)
        /// </summary>
        public bool SyncStartSlotState { get; set; }

        /// <summary>
        ///  Slot Format
        /// </summary>
        public PowerStep.SlotFormatEnum SlotFormat { get; set; }

        /// <summary>
        /// Time from frame marker to slot measurement at sync measurements
        /// </summary>
        public double SlotOffset { get; set; }

        /// <summary>
        ///  Delay from slot marker to measurement at sync measurements
        /// </summary>
        public double MeasDelay { get; set; }

        /// <summary>
        ///  Time interval of sync measurement for a slot
        /// </summary>
        public double MeasInterval { get; set; }

        /// <summary>
        ///  Length in seonds of PCG (Power control group)
        /// </summary>
        public double PCGLength { get; set; }

        /// <summary>
        ///  Preamble signature
        /// </summary>
        public int PreambleSignature { get; set; }


        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        ///
        protected PhaseDisconMeasEngine(string name)
            : base(name)
        {
            // Set up objects
            m_slopeMop = new SlopeMop();
            
            // Looks up the shared baseband server that is handed to the handler below.
            var bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();

            // The handler receives the full-mode maximum slot count of 90.
            m_PowerStepBebopHandler = new LseqPowerStepBebopHandler(true, bebopServer, NUM_OF_MAX_SLOTS_FULL_MODE);
            // Link the data processor for this application with the main data processor from the
            // persistence layer.
            // This creates a hierarchy of data processors allowing to set/get properties up
            // and down the chain.
            m_PowerStepBebopHandler.Initialize("WCDMAUplink");

            // Receive array manager events from Bebop handler
            m_PowerStepBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            // The same handler is also stored in the inherited m_BebopHandlerBase field.
            m_BebopHandlerBase = m_PowerStepBebopHandler;

            // Pre-fills the slot trace table with 180 entries, twice the maximum slot count, so
            // half-slot indexes up to 179 already have an entry.
            ConstructSlottedTraces();
        }


        #endregion Construction

        #region methods


        // ==========
        // OVERRIDES
        // ==========
        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // The wait handle is closed only when disposing is true and it still exists; the
            // reference is dropped either way before the base class runs its own dispose.
            if (disposing && (m_SlotPowerComplete != null))
            {
                m_SlotPowerComplete.Close();
            }
            this.m_SlotPowerComplete = null;
            base.Dispose(disposing);
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
        }

        /// <summary>
        /// The top level function that will kick off the TD calculations and result population
        /// </summary>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval,
                                            MeasurementDescriptorBase measDescriptor)
        {
            // Each run starts from an OK status; the sync, measurement and per-slot errors found
            // below are OR-ed into it as flags, so one run can report several.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK; 

            // Setup measurement array destinations
            m_AmpCorr = (float)measDescriptor.AnalysisStep.AcqAmpCorr;
           
            // The result arrays below hold references into the descriptor's arrays, so every value
            // the calculation routines write lands directly in the descriptor's results. Each
            // array must hold at least TotalNumSlots entries, or twice that in half-slot mode.
            PhaseDisconMeasurementDescriptor descriptor = measDescriptor as PhaseDisconMeasurementDescriptor;
            // Setup phase discon results destinations
            m_absPhaseResults       = descriptor.Phase;
            m_phaseDisconResults    = descriptor.PhaseDiscon;
            m_rmsEvmResults         = descriptor.RmsEVM;
            m_rmsFreqErrorResults   = descriptor.FreqError;
            m_rmsPhaseErrorResults  = descriptor.PhaseError;
            m_rmsMagErrorResults    = descriptor.RmsMagError;
            m_iqOffsetResults       = descriptor.IQOffset;
            
            m_slotPowerResults      = descriptor.SlotPower;

            // Setup Bebop parameters.
            SetupSyncSlotFormat();
            // Together with SetupSyncSlotFormat just above, these only fill private fields. The
            // values reach the handler later, when GoBebop calls
            // TransferParameterVariablesToBebop, so these calls must come before
            // CalcSlotPhaseResult.
            SetupSyncModeSelection();
            SetupSyncStartSlotState();

            // Handler setup happens before the data and parameter transfer done in
            // CalcSlotPhaseResult.
            m_PowerStepBebopHandler.Setup();
            

            // Get the (corrected length, possibly oversized) acquisition data.
            m_correctLengthAcqData = iqSamples;
            // Derived from the interval: an interval of 1/15e6 s gives 15 MHz. The value is sent
            // to the handler as SamplingFrequency.
            m_SampleRate = 1.0 / sampleInterval;

            // The chip interval is the reciprocal of the signal chip rate; for example, 3.84e6
            // chips/s gives about 260.4 ns. GetSlotPower uses it as its point length.
            m_chipRate = SignalChipRate;
            m_chipInterval = 1.0f / m_chipRate;
            m_actAcqPoints = (int)iqSamples.Length / 2;
            // This value is replaced by the chip interval as soon as GetSlotPower runs.
            m_pointLength = sampleInterval;

            // Only SlotPhase produces results; enum values not listed here fall through without
            // changing the status.
            switch (MeasType)
            {
                case PowerStep.MeasTypeEnum.SlotPhase:
                    // The descriptor's analysis interval serves as the acquisition time that
                    // bounds how many slot power windows are measured.
                    CalcSlotPhaseResult(descriptor.AnalysisInterval);
                    // Each slot's composite analysis error from the handler is mapped to an
                    // integrity flag and merged. This loop also runs when CalcSlotPhaseResult
                    // returned early on empty data.
                    for(int i = 0 ; i < TotalNumSlots ; i ++)
                    {
                        var integrityResult = BebopErrorToIntegrityResult(m_PowerStepBebopHandler.ErrorCompositeAnalysisInSlot[i]);
                        mIntegrityResult |= integrityResult;
                    }
                    break;
                // Power-only measurement types are flagged with a measurement error, and no
                // results are written.
                case PowerStep.MeasTypeEnum.SlotPower:
                case PowerStep.MeasTypeEnum.PRACHPower:
                    // Only Slot Phase is available.
                    mIntegrityResult |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    break;
            } 
        }

        /// <summary>
        /// Maps the slot format enum to the string the handler expects; Auto and any unlisted value
        /// fall back to "0", the same as SF0.
        /// </summary>
        private void SetupSyncSlotFormat()
        {
            switch (SlotFormat)
            {
                case PowerStep.SlotFormatEnum.SF0:
                    m_SyncSlotFormat = "0";
                    break;
                case PowerStep.SlotFormatEnum.SF1:
                    m_SyncSlotFormat = "1";
                    break;
                case PowerStep.SlotFormatEnum.SF2:
                    m_SyncSlotFormat = "2";
                    break;
                case PowerStep.SlotFormatEnum.SF3:
                    m_SyncSlotFormat = "3";
                    break;
                case PowerStep.SlotFormatEnum.SF4:
                    m_SyncSlotFormat = "4";
                    break;
                case PowerStep.SlotFormatEnum.SF5:
                    m_SyncSlotFormat = "5";
                    break;
                case PowerStep.SlotFormatEnum.Auto:
                default:
                    m_SyncSlotFormat = "0";
                    break;
            }
        }

        /// <summary>
        /// PRACH power uses PRACH chip sync. The other types use slot-format-auto sync when
        /// SlotFormat is Auto and plain DPCCH sync otherwise. PRACHPower still gets its mode here
        /// even though RunCalculation rejects that type.
        /// </summary>
        private void SetupSyncModeSelection()
        {
            switch (MeasType)
            {
                case PowerStep.MeasTypeEnum.PRACHPower:
                    m_SyncModeSelectionUplink = (int)LseqPowerStepBebopHandler.NextBopSyncModeUplinkType.PRACH_CHIP_PVT;
                    break;
                case PowerStep.MeasTypeEnum.SlotPower:
                case PowerStep.MeasTypeEnum.SlotPhase:
                default:
                    if (SlotFormat == PowerStep.SlotFormatEnum.Auto)
                    {
                        // Auto uplink sync mode
                        m_SyncModeSelectionUplink = (int)LseqPowerStepBebopHandler.NextBopSyncModeUplinkType.DPCCH_SYNC_SLOT_FORMAT_AUTO;
                    }
                    else
                    {
                        // Start Slot Pair uplink sync mode 
                        m_SyncModeSelectionUplink = (int)LseqPowerStepBebopHandler.NextBopSyncModeUplinkType.DPCCH_SYNC;
                    }
                    break;
            }
        }

        private void SetupSyncStartSlotState()
        {
            // Manual start slot state selects DESIRED_SLOT analysis and Auto selects FREE_RUN;
            // SyncStartSlot is passed to the handler separately.
            if (SyncStartSlotState)
            {
                m_AnalysisMode = LseqPowerStepBebopHandler.AnalysisModeEnum.DESIRED_SLOT;
            }
            else
            {
                m_AnalysisMode = LseqPowerStepBebopHandler.AnalysisModeEnum.FREE_RUN;
            }
        }

        /// <summary>
        /// Construct Slotted Traces
        /// </summary>
        private void ConstructSlottedTraces()
        {
            // Indexes 0 to 179 cover both the whole-slot and the half-slot layouts; the phase
            // routines overwrite these entries with handler results.
            for (int i = 0; i < (NUM_OF_MAX_SLOTS_FULL_MODE * 2); i++)
            {
                m_BebopTracesSlot[i] = new Variables();
            }
        }

        /// <summary>
        /// Initialize Parameters
        /// </summary>
        private void InitializeParams()
        {
            TransferParameterVariablesToBebop();
        }

        /// <summary>
        /// Transfer Parameter Variables To Bebop
        /// </summary>
        private void TransferParameterVariablesToBebop()
        {
            // Copies the current property values and the derived sync fields to the handler. It
            // runs right before every measurement in GoBebop, so property changes made between
            // runs are picked up each time.
            m_PowerStepBebopHandler.SamplingFrequency = m_SampleRate;

            m_PowerStepBebopHandler.UplinkLongScramblingCodeNumber = UplinkLongScramblingCodeNumber;
            m_PowerStepBebopHandler.RRCFilterAlpha = RRCFilterAlpha;
            m_PowerStepBebopHandler.SkipRxFilter = SkipRxFilter;
            m_PowerStepBebopHandler.PreambleSignature = PreambleSignature;
            m_PowerStepBebopHandler.SignalChipRate = SignalChipRate;
            m_PowerStepBebopHandler.SyncModeSelectionUplink = m_SyncModeSelectionUplink;
            m_PowerStepBebopHandler.SyncSlotFormat = m_SyncSlotFormat;
            m_PowerStepBebopHandler.TotalNumSlots = TotalNumSlots;
            m_PowerStepBebopHandler.AnalysisMode = m_AnalysisMode;
            m_PowerStepBebopHandler.SyncStartSlot = SyncStartSlot;
            m_PowerStepBebopHandler.ActiveIDMode = ActiveIDMode;
            m_PowerStepBebopHandler.ActiveFlagUserEntryV = ActiveFlagUserEntryV;
            m_PowerStepBebopHandler.SpectralInversion = SpectralInversion;
            m_PowerStepBebopHandler.EvmLengthInChips = EvmLengthInChips;
            m_PowerStepBebopHandler.CalculateEVMWithoutHeadAndTail = CalculateEVMWithoutHeadAndTail;
        }

        /// <summary>
        /// Calculate results of SlotPhase
        /// </summary>
        /// <param name="acquisitionTime"></param>
        private void CalcSlotPhaseResult(double acquisitionTime)
        {
            // An empty acquisition leaves every result array unchanged from the previous run and
            // skips the sync check.
            if (m_correctLengthAcqData.Length == 0)
            {
                return;
            }

            m_PowerStepBebopHandler.Data = m_correctLengthAcqData;
            // The handler is told the number of complex points, which is half the interleaved
            // float count.
            m_PowerStepBebopHandler.AcquisitionPoints = (m_correctLengthAcqData.Length / 2);
            GoBebop();

            // No active channel after the handler's measurement is treated as a sync failure, and
            // neither slot power nor phase results are computed.
            if (m_PowerStepBebopHandler.NumActiveChannels == 0)
            {
                mIntegrityResult |= IntegrityResult.MEAS_SYNC_ERROR;
            }
            else
            {
                // Slot power is measured from the handler's descrambled chip vector, with one
                // complex point per chip.
                GetSlotPower(acquisitionTime, (ArraySegmentEx<float>)m_PowerStepBebopHandler.Variables["descrambledChipV"].Value);

                // EvmLengthInChips selects the layout: half-slot mode fills twice as many result
                // entries, two per slot.
                if (UtilPowerStep.IsHalfslotMode(this.EvmLengthInChips))
                {
                    CalcPhaseAndMakeTraceHalfslot();
                }
                else
                {
                    CalcPhaseAndMakeTrace();
                }
            }
        }

        /// <summary>
        /// Thread method for slot power
        /// </summary>
        /// <param name="state">The object state</param>
        private void SyncGetSlotPower(object state)
        {
            // state must be an object array holding the acquisition time as a boxed double and
            // then the chip vector; any other shape throws at the casts.
            object[] args = state as object[];
            double acquisitionTime = (double)args[0];
            ArraySegmentEx<float> descrambledChipV = (ArraySegmentEx<float>)args[1];

            this.GetSlotPower(acquisitionTime, descrambledChipV);

            // Signals waiters after the power pass. This line is reached only when GetSlotPower
            // returns without throwing.
            m_SlotPowerComplete.Set();
        }

        /// <summary>
        /// Get slot power
        /// </summary>
        /// <param name="acquisitionTime">Acquisition time</param>
        /// <param name="descrambledChipV">Descremble chip vector</param>
        private void GetSlotPower(double acquisitionTime, ArraySegmentEx<float> descrambledChipV)
        {
            int i;
            int j;
            double avg;
            int numPoints;

            // The point count is in complex chips; an empty vector writes no slot power.
            numPoints = descrambledChipV.Length / 2;
            if (numPoints <= 0)
            {
                return;
            }

            // The point length becomes the chip interval, so each point below is one chip.
            m_pointLength = m_chipInterval;
            double pointLength = m_pointLength;
            if (pointLength <= 0)
            {
                return;
            }

            // Because both factors are the chip interval, these reduce to SlotOffset, MeasDelay,
            // MeasInterval and PCGLength counted in chips and truncated, with one added to all but
            // the offset. For example, MeasDelay 25.5 gives 26 and PCGLength 2560 gives 2561.
            int slotOffsetPts = (int)((this.SlotOffset * m_chipInterval) / pointLength);
            int measDelayPts = (int)((this.MeasDelay * m_chipInterval) / pointLength) + 1;
            int measIntervalPts = (int)((this.MeasInterval * m_chipInterval) / pointLength) + 1;
            int pcgLengthPts = (int)((this.PCGLength * m_chipInterval) / pointLength) + 1;

            // Negative settings can drive the step or window length to zero or below. They are
            // forced to one point so the windows still advance and the empty-window divisor stays
            // positive.
            if (pcgLengthPts <= 0)
            {
                pcgLengthPts = 1;
            }

            if (measIntervalPts <= 0)
            {
                measIntervalPts = 1;
            }

            // This is the number of windows that fit in the acquisition after the offset. For
            // example, 0.04 s with offset 0 and PCGLength 2560 at 3.84e6 chips/s gives 0.04 /
            // 666.67 us = 60. The count is capped at TotalNumSlots, and a negative count measures
            // nothing.
            int slotNums = (int)((acquisitionTime - (this.SlotOffset / m_chipRate)) 
                                / (this.PCGLength / m_chipRate));

            if (slotNums > this.TotalNumSlots)
            {
                slotNums = this.TotalNumSlots;
            }

            // The first window opens after the slot offset plus the measurement delay and spans
            // measIntervalPts chips.
            int start = slotOffsetPts + measDelayPts;
            int stop = start + measIntervalPts;

            // Scale factor from the active input, handed to magSqTodBm with each average.
            double inputRange = ActiveInput.GetVoltsSqToDbm();

            for (i = 0; i < slotNums; i++)
            {
                // Clamping writes back into start and stop, so later windows step from the clamped
                // positions. Once both reach numPoints, every remaining window is empty and
                // averages to zero.
                if (start < 0)
                {
                    start = 0;
                }

                if (start > numPoints)
                {
                    start = numPoints;
                }

                if (stop < 0)
                {
                    stop = 0;
                }

                if (stop > numPoints)
                {
                    stop = numPoints;
                }

                avg = 0.0;
                for (j = start; j < stop; j++)
                {
                    avg += (descrambledChipV[2 * j] * descrambledChipV[2 * j]
                        + descrambledChipV[2 * j + 1] * descrambledChipV[2 * j + 1]);
                }

                // The divisor is the clamped count, so a clamped window keeps its average power.
                avg /= ((stop - start) > 0) ? (stop - start) : measIntervalPts;

                // Each average is converted with the limit level and the input scale, then shifted
                // by the acquisition amplitude correction.
                m_slotPowerResults[i] =
                    (float)m_slopeMop.magSqTodBm(avg, PhaseDisconMeasEngine.LIMIT_LEVEL, inputRange) + m_AmpCorr;

                // Windows step by pcgLengthPts chips and keep their length.
                start += pcgLengthPts;
                stop += pcgLengthPts;
            }
        }


        /// <summary>
        /// Execute calculation on Bebop side
        /// </summary>
        private void GoBebop()
        {
            // Parameters are sent fresh before each run, so the handler sees the current
            // properties and derived sync fields.
            TransferParameterVariablesToBebop();

            switch (MeasType)
            {
                case PowerStep.MeasTypeEnum.SlotPhase:
                    // Only SlotPhase runs the handler's CDP measurement.
                    m_PowerStepBebopHandler.ExecuteTaskCdpMeasure();
                    break;

                case PowerStep.MeasTypeEnum.SlotPower:
                case PowerStep.MeasTypeEnum.PRACHPower:
                default:
                    // Other types only raise a debug assertion and run nothing; RunCalculation
                    // does not reach this call for them.
                    AssertUtil.DebugAssert("Slow Power and PRACHPower not supported", false);
                    break;
            }
        }

        /// <summary>
        /// Builds the whole-slot phase traces from the handler's per-slot results. Slot 0 sets the
        /// phase reference, and each later slot gets the accumulated rotation from the sync
        /// frequency error added back. Each phase and each slot-to-slot step is then folded into
        /// (-180, 180] degrees.
        /// </summary>
        private void CalcPhaseAndMakeTrace()
        {
            int i;
            int loopMax;

            float frqError = 0.0f;
            frqError = (float)this.m_PowerStepBebopHandler.SyncFrequencyErrorInHz;

            // Degrees turned per hertz of frequency error over one slot: 360 x 10 ms / 15 = 0.24.
            // A 100 Hz sync error therefore gives onePhaseOffset = 24 degrees per slot.
            float onePhaseAngle = 0.24f;
            float onePhaseOffset = onePhaseAngle * frqError;

            int tmp;
            int nowKensin;
            int prevKensin;

            double firstPhase = 0.0;

            loopMax = TotalNumSlots;
            // prevKensin carries the previous slot's fold direction into the next discontinuity
            // correction; it starts at zero for slot 0.
            prevKensin = 0;
            for (i = 0; i < loopMax; i++)
            {
                // SlotResults must hold at least TotalNumSlots entries; each entry is kept in the
                // slot table before its values are read.
                m_BebopTracesSlot[i] = m_PowerStepBebopHandler.SlotResults[i];

                var slottedVar = (Variables)m_BebopTracesSlot[i];

                // Each value is stored by the handler as a boxed double and narrowed to float.
                m_absPhaseResults[i] =
                        (float)((double)slottedVar["globalPhaseOffsetInDegs"].Value);
                m_rmsEvmResults[i] =
                    (float)((double)slottedVar["globalRmsEVM"].Value);
                m_rmsFreqErrorResults[i] =
                    (float)((double)slottedVar["globalRmsFrequencyError"].Value);
                m_rmsPhaseErrorResults[i] =
                    (float)((double)slottedVar["globalRmsPhaseError"].Value);
                m_rmsMagErrorResults[i] =
                    (float)((double)slottedVar["globalRmsMagnitudeError"].Value);
                m_iqOffsetResults[i] =
                    (float)((double)slottedVar["globalIQOffset"].Value);

                // Slot 0 becomes the zero reference. Later slots get i slots of frequency-error
                // rotation added and the first phase removed. Example: raw 30, first 10, offset 24
                // and i = 10 give 30 + 240 - 10 = 260.
                if (i == 0)
                {
                    firstPhase = m_absPhaseResults[i];
                    m_absPhaseResults[i] = 0.0f;
                }
                else
                {
                    m_absPhaseResults[i] += onePhaseOffset * i;
                    m_absPhaseResults[i] -= (float)firstPhase;
                }

                if (m_absPhaseResults[i] != 0)
                {
                    // The int cast truncates toward zero, leaving a value in (-360, 360); 260
                    // stays 260 and 400 becomes 40.
                    tmp = (int)((m_absPhaseResults[i] / ONE_ROUND));
                    m_absPhaseResults[i] -= (tmp * ONE_ROUND);
                }

                nowKensin = 0;
                // Folds into (-180, 180] and records the direction: 260 becomes -100 with
                // nowKensin 1, and -200 becomes 160 with nowKensin -1.
                if (m_absPhaseResults[i] > 180)
                {
                    m_absPhaseResults[i] = m_absPhaseResults[i] - ONE_ROUND;
                    nowKensin = 1;
                }

                if (m_absPhaseResults[i] <= -180)
                {
                    m_absPhaseResults[i] = m_absPhaseResults[i] + ONE_ROUND;
                    nowKensin = -1;
                }

                if (i == 0)
                {
                    m_phaseDisconResults[i] = 0.0f;
                }
                else
                {
                    // The discontinuity is the change from the previous slot, less the rotation
                    // expected from that slot's own RMS frequency error at 0.24 degrees per hertz.
                    m_phaseDisconResults[i] =
                        m_absPhaseResults[i] - m_absPhaseResults[i - 1]
                        - onePhaseAngle * m_rmsFreqErrorResults[i - 1];
                }

                // When this slot was folded and the previous one was not, the 360 removed by the
                // fold is put back into the step.
                if ((nowKensin == 1) && (prevKensin == 0))
                {
                    m_phaseDisconResults[i] += ONE_ROUND;
                }

                if ((nowKensin == -1) && (prevKensin == 0))
                {
                    m_phaseDisconResults[i] -= ONE_ROUND;
                }

                prevKensin = nowKensin;

                // The step is reduced and folded the same way as the phase. For example, previous
                // 170 and current -100 with zero frequency error give -270, which becomes 90.
                tmp = (int)((m_phaseDisconResults[i] / ONE_ROUND));
                m_phaseDisconResults[i] -= (tmp * ONE_ROUND);

                if (m_phaseDisconResults[i] > 180)
                {
                    m_phaseDisconResults[i] -= ONE_ROUND;
                }

                if (m_phaseDisconResults[i] <= -180)
                {
                    m_phaseDisconResults[i] += ONE_ROUND;
                }
            }
        }

        /// <summary>
        /// Same procedure as CalcPhaseAndMakeTrace at half-slot resolution. Index k = 2i + j walks
        /// 2 x TotalNumSlots entries, so the handler results and every result array must hold that
        /// many.
        /// </summary>
        private void CalcPhaseAndMakeTraceHalfslot()
        {
            const int NUM_OF_HALF_SLOTS_IN_ONE_SLOT = 2;

            int numSlots = TotalNumSlots;
            int numSubSlots = numSlots * NUM_OF_HALF_SLOTS_IN_ONE_SLOT;
            int i;
            int j;
            int k;

            float frqError = 0.0f;
            frqError = (float)this.m_PowerStepBebopHandler.SyncFrequencyErrorInHz;

            // Rotation per hertz over half a slot: 360 x (10 ms / 15) / 2 = 0.12 degrees, so 100
            // Hz gives 12 degrees per half slot.
            float subSlotRotationAngle = (ONE_ROUND * (float)(SLOT_INTERVAL_IN_SEC / NUM_OF_HALF_SLOTS_IN_ONE_SLOT));
            float onePhaseOffset = subSlotRotationAngle * frqError;

            int tmp;
            int nowKensin;
            int prevKensin;

            double firstPhase = 0.0;

            prevKensin = 0;

            for (i = 0; i < numSlots; i++)
            {
                for (j = 0; j < NUM_OF_HALF_SLOTS_IN_ONE_SLOT; j++)
                {
                    k = i * NUM_OF_HALF_SLOTS_IN_ONE_SLOT + j;
                    m_BebopTracesSlot[k] = m_PowerStepBebopHandler.SlotResults[k];

                    var slottedVar = (Variables)m_BebopTracesSlot[k];

                    m_absPhaseResults[k] =
                        (float)((double)slottedVar["globalPhaseOffsetInDegs"].Value);
                    m_rmsEvmResults[k] =
                        (float)((double)slottedVar["globalRmsEVM"].Value);
                    m_rmsFreqErrorResults[k] =
                        (float)((double)slottedVar["globalRmsFrequencyError"].Value);
                    m_rmsPhaseErrorResults[k] =
                        (float)((double)slottedVar["globalRmsPhaseError"].Value);
                    m_rmsMagErrorResults[k] =
                        (float)((double)slottedVar["globalRmsMagnitudeError"].Value);
                    m_iqOffsetResults[k] =
                        (float)((double)slottedVar["globalIQOffset"].Value);

                    // Half slot 0 is the reference; later entries add k half slots of rotation and
                    // subtract the first phase.
                    if (k == 0)
                    {
                        firstPhase = m_absPhaseResults[k];
                        m_absPhaseResults[k] = 0.0f;
                    }
                    else
                    {
                        m_absPhaseResults[k] += onePhaseOffset * k;
                        m_absPhaseResults[k] -= (float)firstPhase;
                    }

                    if (m_absPhaseResults[k] != 0)
                    {
                        tmp = (int)((m_absPhaseResults[k] / ONE_ROUND));
                        m_absPhaseResults[k] -= (tmp * ONE_ROUND);
                    }

                    nowKensin = 0;
                    if (m_absPhaseResults[k] > 180)
                    {
                        m_absPhaseResults[k] = m_absPhaseResults[k] - ONE_ROUND;
                        nowKensin = 1;
                    }

                    if (m_absPhaseResults[k] <= -180)
                    {
                        m_absPhaseResults[k] = m_absPhaseResults[k] + ONE_ROUND;
                        nowKensin = -1;
                    }

                    if (k == 0)
                    {
                        m_phaseDisconResults[k] = 0.0f;
                    }
                    else
                    {
                        // The expected rotation for the preceding half slot uses that entry's RMS
                        // frequency error at 0.12 degrees per hertz.
                        m_phaseDisconResults[k] =
                            m_absPhaseResults[k] - m_absPhaseResults[k - 1]
                            - subSlotRotationAngle * m_rmsFreqErrorResults[k - 1];
                    }

                    if ((nowKensin == 1) && (prevKensin == 0))
                    {
                        m_phaseDisconResults[k] += ONE_ROUND;
                    }

                    if ((nowKensin == -1) && (prevKensin == 0))
                    {
                        m_phaseDisconResults[k] -= ONE_ROUND;
                    }

                    // The fold flag carries across whole-slot boundaries, since it is reset only
                    // once, before both loops.
                    prevKensin = nowKensin;

                    tmp = (int)((m_phaseDisconResults[k] / ONE_ROUND));
                    m_phaseDisconResults[k] -= (tmp * ONE_ROUND);

                    if (m_phaseDisconResults[k] > 180)
                    {
                        m_phaseDisconResults[k] -= ONE_ROUND;
                    }

                    if (m_phaseDisconResults[k] <= -180)
                    {
                        m_phaseDisconResults[k] += ONE_ROUND;
                    }
                }
            }
        }
        #endregion

        #endregion

    }
}
