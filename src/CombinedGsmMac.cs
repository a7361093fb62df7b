namespace Agilent.SA.MAC
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.Types;
    using Agilent.SA.BackusDsp;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.Instrument.Shared;
    using Agilent.SA.MAC.OrfsMac;
    using Agilent.SA.SystemInternal;
    using Agilent.SA.Utils;
    using Keysight.Ccl.Api.UI;
    using DataSourceLocationType = Agilent.SA.MAC.PhysicsEnums.LocationType;

    //***************************************
    //GSM/EVM single mode measurement
    //***************************************

    [MacEngine("Single Acuisition GSM/EDGE Combined Measurement Class", "Measurement")]
    public partial class CombinedGsm : MacIQMeasBase
    {
        /// <summary>
        /// Keys into m_Variables for every setting and result of this measurement. Several keys
        /// also serve as parameter names on the Bebop handlers: DoBebopProcessPfer and
        /// DoBebopProcessEdge index the handlers' Variables collections with them. Their exact
        /// spelling, including the ones starting in lower case, therefore has to match what those
        /// handlers expect, not just what this class uses.
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// Passed as the category argument of the Trace.WriteLineIf calls in this class, so
            /// every trace line from this engine carries it.
            /// </summary>
            public const string CgsmMacName                         = "GsmCombined";
            public const string IqAcqDataFloat                      = "IqAcqDataFloat";

            /// <summary>
            /// Per-sweep format array. SetupTask and DoMeasLoop read it through the field
            /// m_RadioFormat to choose the Pfer or EDGE path for each sweep index.
            /// </summary>
            public const string RadioFormat                         = "RadioFormat";

            // Timing params
            public const string MeasCycleTime                       = "MeasCycleTime";
            /// <summary>
            /// Count of bursts sliced from each sweep's capture. Bit i of every burst bitmap refers
            /// to burst i, and burst indexes use a stride of MAX_NUM_OF_BURSTS per sweep in the
            /// per-burst arrays.
            /// </summary>
            public const string NumOfBursts                         = "NumOfBursts";
            /// <summary>
            /// Bursts per back-to-back group. SpecifyBurstLocation advances by BurstInterval
            /// between groups and by a fixed 0.000576923076923077 s step inside a group.
            /// </summary>
            public const string NumOfContBursts                     = "NumOfContBursts";
            /// <summary>
            /// Offset from the start of each capture, or of its first list element, to the first
            /// burst. SetupIqAcquisition copies it into m_MeasStartOffset.
            /// </summary>
            public const string MeasOffset                          = "MeasOffset";
            public const string BurstInterval                       = "BurstInterval";
            /// <summary>
            /// Gate source, gate recovery and frequency entries feed the hardware list elements
            /// that SetupIqAcquisition builds; ListFrequency[0] also becomes the capture's
            /// CenterFrequency.
            /// </summary>
            public const string ListGateSource                      = "ListGateSource";
            public const string ListGateRecovery                    = "ListGateRecovery";
            public const string ListFrequency                       = "ListFrequency";

            /// <summary>
            /// Request to split each sweep into an attenuated list element and a non-attenuated
            /// one. SetupIqAcquisition can refuse the request and then captures without the split.
            /// </summary>
            public const string UseEAttenSwitch                     = "UseEAttenSwitch";
            public const string EAttenBurstOffset                   = "EAttenBurstOffset";
            public const string EAttenGateRecovery                  =  "EAttenGateRecovery";

            // Science box params
            public const string BebopState                          = "BebopState";
            /// <summary>
            /// Configured enable flags. SetMeasActiveFlags derives the *StateActive flags from them
            /// on every execution, and the loops read only the active ones.
            /// </summary>
            public const string PvtState                            = "PvtState";
            public const string OrfsState                           = "OrfsState";
            public const string PvtSecondaryState                   = "PvtSecondaryState";
            /// <summary>
            /// Burst selection bitmaps: bit i set includes burst i in that analysis, so the default
            /// 0xffff selects bursts 0 to 15.
            /// </summary>
            public const string PferTestBitMap                      = "PferTestBitMap";
            public const string EdgeTestBitMap                      = "EdgeTestBitMap";
            public const string PvTBitMap                           = "PvTBitMap";
            public const string PvTBitMapBackup                     = "PvTBitMapBackup";
            public const string ORFSBitMap                          = "ORFSBitMap";
            /// <summary>
            /// Number of sweep entries (frequencies) measured from one capture, at most
            /// MAX_NUM_OF_FREQUENCY.
            /// </summary>
            public const string NumOfSweep                          = "NumOfSweep";
            public const string IqConfigToFreqIndex                 = "IqConfigToFreqIndex";
            /// <summary>
            /// Center frequency above which ExecuteTask turns the preamp off for the swept
            /// acquisitions.
            /// </summary>
            public const string PreampMaxFreq                       = "PreampMaxFreq";

            // Averaging
            public const string AverageState                        = "AverageState";
            /// <summary>
            /// Averaging counts. SetMeasActiveFlags compares AverageNumber - AverageCounter with
            /// each per-analysis count to decide which analyses run on this execution.
            /// </summary>
            public const string AverageNumber                       = "AverageNumber";
            public const string AverageCounter                      = "AverageCounter";
            public const string AverageDemodNumber                  = "AverageDemodNumber";
            public const string AverageOrfsNumber                   = "AverageOrfsNumber";
            public const string AveragePvTNumber                    = "AveragePvTNumber";

            /// <summary>
            /// Recomputed on every ExecuteTask by SetMeasActiveFlags. The measurement loops and
            /// MeasurementComplete read these flags, not the configured *State flags.
            /// </summary>
            public const string BebopStateActive                    = "BebopStateActive";    // True/False
            public const string PvtStateActive                      = "PvtStateActive";      // True/False
            public const string OrfsStateActive                     = "OrfsStateActive";     // True/False
            public const string HarmonicsStateActive                = "HarmonicsStateActive";// True/False
            public const string ZeroSpanStateActive                 = "ZeroSpanStateActive"; // True/False
            /// <summary>
            /// Configured request for pipelined acquisition; SetPipelinedAcqEnabled applies it only
            /// when no swept acquisition is active.
            /// </summary>
            public const string PipelinedAcqEnabledLocal            = "PipelinedAcqEnabledLocal"; // True/False
            

            // Acquisition results
            public const string SingleAcqSamples                    = "SingleAcqSamples";
            public const string TriggerInterpolatorTimeSr           = "TriggerInterpolatorTimeSr";
            public const string TriggerDelaySr                      = "TriggerDelaySr";
            public const string IQMagSqr                            = "IQMagSqr";
            public const string MaxRfEnvPower                       = "MaxRfEnvPower";
            
            // Bebop Handler params
            public const string SymbolRate                          = "SymbolRate";
            public const string SpectralInversionFlag               = "SpectralInversionFlag";
            public const string SyncMode                            = "SyncMode";

            // Bebop Pfer Handler params
            public const string MultiCarrierTolerantFilterOnFlag    = "MultiCarrierTolerantFilterOnFlag";
            public const string FlexModulationFormat                = "flexModulationFormat";
            public const string IfFrequency                         = "ifFrequency";
            public const string AutoSync                            = "autoSync";
            public const string CarrierMode                         = "carrierMode";
            public const string BurstAlignGsmHalfBitOffsetFlag      = "burstAlignGSMHalfBitOffsetFlag";
            public const string DemodBitsComputeFlag                = "demodBitsComputeFlag";
            public const string IqConstellationComputeFlag          = "IQConstellationComputeFlag";
            public const string IqOffsetComputeFlag                 = "IQOffsetComputeFlag";
            public const string T0OnlyComputeFlag                   = "T0OnlyComputeFlag";
            public const string TimeSlotNo                          = "timeSlotNo";
            public const string TimeSlotOnFlag                      = "timeSlotOnFlag";
            public const string TimeSlotType                        = "timeSlotType";
            public const string PreTriggerPoints                    = "preTriggerPoints";

            // Bebop EdgeEvm Handler Parameters
            public const string SlotSyncMode                        = "slotSyncMode";
            public const string ManualTscIndex                      = "manualTscIndex";
            public const string CompensatePolarTimeSkew             = "compensatePolarTimeSkew";
            public const string ManualSlotIndex                     = "manualSlotIndex";
            public const string ManualSymbolDelay                   = "manualSymbolDelay";
            public const string TscSyncMode                         = "tscSyncMode";
            public const string CompensateDroop                     = "compensateDroop";

            /// <summary>
            /// EachT0OffsetRaw is the T0 position in samples from the start of each burst slice.
            /// EachFreqStart and EachFreqLength locate each sweep inside the capture, and
            /// EachBurstMeasStart is each slice's start sample.
            /// </summary>
            public const string EachT0OffsetRaw                     = "EachT0OffsetRaw";
            public const string EachFreqStart                       = "EachFreqStart";
            public const string EachFreqLength                      = "EachFreqLength";
            public const string EachBurstMeasStart                  = "EachBurstMeasStart";
            public const string BurstLengthInSample                 = "BurstLengthInSample";

            /// <summary>
            /// Per-burst results indexed sweepIndex * MAX_NUM_OF_BURSTS + burstIndex. EachT0Offset
            /// holds the residue in seconds after the margin, group-delay and interpolator
            /// corrections.
            /// </summary>
            public const string EachIqOffset                        = "EachIqOffset";
            public const string EachT0Offset                        = "EachT0Offset"; // in sec
            public const string EachTSC                             = "EachTSC";

            /// <summary>
            /// Per-sweep Pfer summaries. DoMeasLoopPfer writes them only when every burst it
            /// analysed for that sweep succeeded.
            /// </summary>
            public const string PferAvgRmsPhaseError                = "PferAvgRmsPhaseError";
            public const string PferAvgPeakPhaseError               = "PferAvgPeakPhaseError";
            public const string PferAvgPeakPhaseSymbol              = "PferAvgPeakPhaseSymbol";
            public const string PferAvgFrequencyError               = "PferAvgFrequencyError";
            public const string PferAvgIqOffset                     = "PferAvgIqOffset";
            public const string PferAvgT0Offset                     = "PferAvgT0Offset";
            public const string PferMaxRmsPhaseError                = "PferMaxRmsPhaseError";
            public const string PferMaxPeakPhaseError               = "PferMaxPeakPhaseError";
            public const string PferMaxPeakPhaseSymbol              = "PferMaxPeakPhaseSymbol";
            public const string PferMaxFrequencyError               = "PferMaxFrequencyError";
            public const string PferMaxIqOffset                     = "PferMaxIqOffset";
            public const string PferMaxT0Offset                     = "PferMaxT0Offset";
            public const string PferTSC                             = "PferTSC";

            public const string EachPferRmsPhaseError               = "EachPferRmsPhaseError";
            public const string EachPferPeakPhaseError              = "EachPferPeakPhaseError";
            public const string EachPferPeakPhaseSymbol             = "EachPferPeakPhaseSymbol";
            public const string EachPferFrequencyError              = "EachPferFrequencyError";

            /// <summary>
            /// Per-sweep EDGE summaries: averages over the sweep's bursts, with *Max variants for
            /// the extremes.
            /// </summary>
            public const string EdgeEvm95th                         = "EdgeEvm95th";
            public const string EdgeEvmRms                          = "EdgeEvmRms";
            public const string EdgeEvmRmsMax                       = "EdgeEvmRmsMax";
            public const string EdgeEvmPeak                         = "EdgeEvmPeak";
            public const string EdgeEvmPeakMax                      = "EdgeEvmPeakMax";
            public const string EdgeMagErr                          = "EdgeMagErr";
            public const string EdgeMagErrMax                       = "EdgeMagErrMax";
            public const string EdgeMagPeak                         = "EdgeMagPeak";
            public const string EdgeMagPeakMax                      = "EdgeMagPeakMax";
            public const string EdgePhaseErr                        = "EdgePhaseErr";
            public const string EdgePhaseErrMax                     = "EdgePhaseErrMax";
            public const string EdgePhasePeak                       = "EdgePhasePeak";
            public const string EdgePhasePeakMax                    = "EdgePhasePeakMax";
            public const string EdgeFreqErr                         = "EdgeFreqErr";
            public const string EdgeFreqErrMax                      = "EdgeFreqErrMax";
            public const string EdgeIqOffset                        = "EdgeIqOffset";
            public const string EdgeAmpDroop                        = "EdgeAmpDroop";
            public const string EdgeT0Offset                        = "EdgeT0Offset";
            public const string EdgeAMPMOffset                      = "EdgeAMPMOffset";
            public const string EdgeEvmPeakSym                      = "EdgeEvmPeakSym";
            public const string EdgeTSC                             = "EdgeTSC";
            /// <summary>
            /// Per-burst EDGE values, laid out sweep-major like the other Each* arrays.
            /// </summary>
            public const string EachEdgeEvm95th                     = "EachEdgeEvm95th";
            public const string EachEdgeEvmRms                      = "EachEdgeEvmRms";
            public const string EachEdgeEvmPeak                     = "EachEdgeEvmPeak";
            public const string EachEdgeMagErr                      = "EachEdgeMagErr";
            public const string EachEdgeMagPeak                     = "EachEdgeMagPeak";
            public const string EachEdgePhaseErr                    = "EachEdgePhaseErr";
            public const string EachEdgePhasePeak                   = "EachEdgePhasePeak";
            public const string EachEdgeFreqErr                     = "EachEdgeFreqErr";
            public const string EachEdgeAmpDroop                    = "EachEdgeAmpDroop";
            public const string EachEdgeAMPMOffset                  = "EachEdgeAMPMOffset";
            public const string EachEdgeEvmPeakSym                  = "EachEdgeEvmPeakSym";
            /// <summary>
            /// Per-burst mean magnitude squared over the useful part of the burst, filled by
            /// doPvtProcess.
            /// </summary>
            public const string UsefulPartMagSq                     = "UsefulPartMagSq";

            /// <summary>
            /// ORFS settings. Offsets and RBWs are stored per sweep in blocks of MAX_OFFSETS
            /// entries.
            /// </summary>
            public const string OrfsFastAverage                     = "OrfsFastAverage";
            public const string OrfsFilter                          = "OrfsFilter";
            public const string NumModOffsets                       = "NumModOffsets";
            public const string NumTransOffsets                     = "NumTransOffsets";
            public const string MeasTypeSelection                   = "MeasTypeSelection";
            public const string ModulationAverageMethod             = "ModulationAverageMethod";
            public const string ModulationAverageMethodLog          = "ModulationAverageMethodLog";
            public const string ModulationOffsetFrequency           = "ModulationOffsetFrequency";
            public const string ModulationOffsetRbw                 = "ModulationOffsetRbw";
            public const string SwitchingOffsetFrequency            = "SwitchingOffsetFrequency";
            public const string SwitchingOffsetRbw                  = "SwitchingOffsetRbw";
            /// <summary>
            /// ORFS outputs. MultiOffsetResults holds 60 values per sweep and MultiOffsetAllResults
            /// holds 60 per burst, in the layout OrfsConstructResults writes.
            /// </summary>
            public const string MultiOffsetResults                  = "MultiOffsetResults";
            public const string MultiOffsetAllResults               = "MultiOffsetAllResults";
            /// <summary>
            /// Forwarded unchanged to the swept acquisition handler in SetupTask.
            /// </summary>
            public const string AmplitudeAdjustment                 = "AmplitudeAdjustment";

            //ZeroSpan and Harmonics
            public const string ZeroSpanState                       = "ZeroSpanState";
            public const string ZeroSpanCenterFreq                  = "ZeroSpanCenterFreq";
            public const string ResolutionBW                        = "ResolutionBW";
            public const string ResolutionBWType                    = "ResolutionBWType";
            public const string VideoBW                             = "VideoBW";
            public const string SweepTime                           = "SweepTime";
            public const string SweepPoints                         = "SweepPoints";
            public const string Detector                            = "DetectorMode";
            public const string HarmonicsState                      = "HarmonicsState";
            public const string NumOfHarmonics                      = "NumOfHarmonics";
            public const string HarmonicsInterval                   = "HarmonicsInterval";
            /// <summary>
            /// HarmonicsFreqList supplies one center frequency per harmonic; entry 0 must exist
            /// whenever harmonics are measured.
            /// </summary>
            public const string HarmonicsFreqList                   = "HarmonicsFreqList";
            public const string ZeroSpanTrace                       = "ZeroSpanTrace";
            public const string HarmonicsTraces                     = "HarmonicsTraces";
            /// <summary>
            /// File name that SetupTask joins with the directory of DataSourceLocation when the
            /// sweep reads from a data source instead of hardware.
            /// </summary>
            public const string PhysicsDataForSweep                 = "PhysicsDataForSweep";

            //For SCPI test
            public const string BebopSuccess                        = "BebopSuccess";
            public const string CaptureSuccess                      = "CaptureSuccess";


        };

        /// <summary>
        /// Upper bound on captured samples. GetPhysicsResults rejects larger captures,
        /// SetupIqAcquisition logs when it is exceeded, and m_IqAcqDataFloat and m_EntireMagSqr are
        /// sized from it.
        /// </summary>
        public const int MAX_NUM_OF_SAMPLES = 4000000;  // in Sa
        /// <summary>
        /// Highest sample rate SetupIqAcquisition accepts without logging. It also sizes
        /// m_IqAcqDataBebop for the longest burst slice.
        /// </summary>
        public const double MAX_SAMPLE_RATE = 45e6; // in Hz
        /// <summary>
        /// Floor for IFBW. CalcAndSetIFBW never sets less, and uses exactly this value when no ORFS
        /// burst is selected.
        /// </summary>
        public const double MINIMUM_INFO_BW = 510000.0;
        /// <summary>
        /// Stride of the per-sweep blocks in the ORFS offset and RBW arrays:
        /// InitializeOffsetSettings reads sweep s from entry s * 15 onward.
        /// </summary>
        public const int MAX_OFFSETS = 15;
        /// <summary>
        /// Length of each sweep's row in m_info, the capacity for merged ORFS offsets per sweep.
        /// </summary>
        public const int MAX_OFFSETS_MAC = 30;
        /// <summary>
        /// Length of the ORFS offset and RBW arrays: MAX_NUM_OF_FREQUENCY blocks of MAX_OFFSETS
        /// entries (8 × 15).
        /// </summary>
        public const int MAX_ORFS_PARAMS = 120;
        /// <summary>
        /// RBW multiplier in CalcAndSetIFBW: the required IF bandwidth is twice the offset plus 4.5
        /// RBWs.
        /// </summary>
        public const double RBW_BW_FACTOR = 4.5;
        /// <summary>
        /// Minimum width of the band GetInversFFTRecord keeps around each offset, so that narrow
        /// filters still get enough points.
        /// </summary>
        public const double MINIMUM_ORFS_BW = 1.5E6;
        /// <summary>
        /// Maximum number of sweep entries; it sizes the per-sweep result arrays and the outer
        /// dimension of m_info.
        /// </summary>
        public const int MAX_NUM_OF_FREQUENCY = 8;
        public const int MAX_NUM_OF_FREQ_LIST = 16;
        /// <summary>
        /// Also the stride of the per-burst arrays (readIndex in the measurement loops).
        /// </summary>
        public const int MAX_NUM_OF_BURSTS = 16;
        public const double MARGIN_R = 4000.0 / 10000.0;
        /// <summary>
        /// Tukey window alpha that Initialize hands to the FFT conductor.
        /// </summary>
        private const double TUKEY_R = 2500.0 / 10000.0;
        /// <summary>
        /// Length in seconds of each burst slice. GetPhysicsResults converts it to
        /// m_BurstLengthInSample, and half of it is the expected T0 position in both Transfer
        /// checks.
        /// </summary>
        public const double SINGLE_CAPTURE_TIME = 0.0009615384615384617; // in seconds
        /// <summary>
        /// Largest FFT size; every ORFS working buffer is allocated from it.
        /// </summary>
        private const int MAX_FFT_LENGTH = 65536;
        /// Used for Half Margin in measure time units.
        private const double HALF_MARGIN = 0.00019230769230769236;
        /// <summary>
        /// Half the taper length in seconds. GetInversFFTRecord adds it to the filter group delay
        /// to find where usable inverse-FFT output begins, and subtracts it from the returned time
        /// offset.
        /// </summary>
        private const double HALF_TAPER = 0.00012019230769230771;
        /// Used if It couldn't find t0 correctly.
        private const double DEFAULT_T0 = 0.00027323076923076926;
        /// If peakFreq is above this limit, FFT would be used for loosing IF BW.
        public const double MAX_FREQ_USING_FFT = 6e6;

        /// Max Number of RBW filter buffer for ORFS meas.
        private const int MAX_RBWFILTER_BUFFER = 30;

        /// <summary>
        /// Symbol count that turns the EDGE per-symbol droop rate into droop over a whole burst.
        /// </summary>
        private const int EDGE_TOTAL_SYMBOL = 142;
        /// <summary>
        /// Markers stored in results that could not be computed. INVALID_FREQ_VALUE is used for
        /// frequency errors and for several phase quantities.
        /// </summary>
        public const int INVALID_RESULT_INTVALUE = -999;
        public const double INVALID_RESULT_VALUE = -999.0;
        public const double INVALID_FREQ_VALUE = -9.99e9;
        /// <summary>
        /// Capacity of the zero-span buffer and of each harmonic trace buffer.
        /// </summary>
        public const int MAX_SWEEP_POINTS = 20001;
        public const int MAX_NUM_OF_HARMONICS = 10;

        #region //Instance
        // IDisposable
        private bool m_disposed = false;
        #region BebopPfer Handler vars
        /// <summary>
        /// Created once in Initialize and driven one burst at a time from the measurement loops;
        /// their Completed handlers deliver the results.
        /// </summary>
        private BebopPferHandler m_BebopPfer = null;
        private EventHandler m_BebopPferCompletedEventHandler = null;
        /// <summary>
        /// Per-sweep success flags, the same array published as BebopSuccess. Execute clears it and
        /// DoMeasLoop fills it.
        /// </summary>
        private volatile bool[] m_DataValid = null;
        /// <summary>
        /// Result of the latest Bebop run. Each DoBebopProcess* call resets it to false, and
        /// OnBebopDonePfer or OnBebopDoneEdge set it.
        /// </summary>
        private volatile bool m_BebopResult = false;
        #endregion BebopPfer Handler vars

        #region BebopEdge Handler vars
        private EdgeForCgsmBebopHandler m_BebopEdge = null;
        private EventHandler m_BebopEdgeCompletedEventHandler = null;
        #endregion BebopEdge Handler vars

        /// <summary>
        /// Serializes SetupTask, the Execute signal and the resource changes made by the Enabled
        /// setter.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Snapshot of NumOfSweep taken in SetupTask. The loops use this value, not the property.
        /// </summary>
        private int m_NumOfSweep = 1;
        //for internal use
        private ArraySegmentEx<float> m_IqAcqDataFloat = new ArraySegmentEx<float>();
        /// <summary>
        /// One burst slice copied out of the capture as Bebop input; the same buffer is reused for
        /// every burst.
        /// </summary>
        private ArraySegmentEx<float> m_IqAcqDataBebop = new ArraySegmentEx<float>();
        /// <summary>
        /// m_HwIqList is the hardware list handed to the acquisition. Its entries are taken from
        /// the pre-built pool m_HwIqListElements.
        /// </summary>
        private ListInfo.ListIqInfo[] m_HwIqList = null;
        private ListInfo.ListIqInfo[] m_HwIqListElements = null;
        /// <summary>
        /// Acquisition facts that GetPhysicsResults refreshes from the IQ handler after each
        /// capture.
        /// </summary>
        private double m_actualIFBw = 1;
        private double m_sampleInterval = 1;
        private double m_sampleRate = 1;
        /// <summary>
        /// Samples per burst slice: SINGLE_CAPTURE_TIME at the actual sample rate.
        /// </summary>
        private int m_BurstLengthInSample = 1;
        /// <summary>
        /// Trigger delay compensation from CalcTriggerDelay. It is added to the IQ trigger delay
        /// and to every T0 residue.
        /// </summary>
        private double m_groupDelayAdjust = 0.0;
        private int m_actualAcquisitionPoints = 0;
        /// <summary>
        /// Effective split setting after SetupIqAcquisition has validated UseEAttenSwitch.
        /// </summary>
        private bool m_UseEAttenSwitch = false;
        /// <summary>
        /// T0 in seconds of the burst under ORFS processing, read by AvgResults to place the
        /// modulation window.
        /// </summary>
        private double m_GsmT0Bebop;

        private RadioFormatType[] m_RadioFormat;
        /// <summary>
        /// Per-sweep start and length, in samples, of each sweep's part of the capture.
        /// </summary>
        private int[] m_EachFreqStart;
        private int[] m_EachFreqLength;
        /// <summary>
        /// Slice start sample of every burst, sweep-major with stride MAX_NUM_OF_BURSTS. It is -1
        /// until SpecifyBurstLocation sets it.
        /// </summary>
        private int[] m_EachBurstMeasStart;
        /// <summary>
        /// True until the first Bebop call of a sweep has copied the configuration into the
        /// handler.
        /// </summary>
        private bool m_firstBurst = true;
        /// <summary>
        /// Per-burst validity for the sweep being analysed, cleared at the start of DoMeasLoopPfer
        /// and DoMeasLoopEdge.
        /// </summary>
        private bool[] m_EachDataValid = null;
        /// <summary>
        /// Rounding residue of each burst start in samples (rounded minus exact); the loops later
        /// add it back into the T0 offset in time.
        /// </summary>
        private double[] m_EachMeasResidue = null;
        /// <summary>
        /// m_MeasStartOffset, m_FreqListOffset and m_FreqListLength are indexed by hardware list
        /// element, not by sweep; with the split there are two elements per sweep.
        /// </summary>
        private double[] m_MeasStartOffset = null;
        private int[] m_FreqListOffset = null;
        private int[] m_FreqListLength = null;
        /// <summary>
        /// Guards m_iqComplete and m_zeroSpanComplete so the completed event is raised by whichever
        /// half reports second.
        /// </summary>
        private object m_measCompleteLock = new object();
        private bool m_iqComplete = false;
        private bool m_zeroSpanComplete = false;
        /// <summary>
        /// Guards the m_PferLast* and m_EdgeLast* values shared between the completion handlers and
        /// the measurement loops.
        /// </summary>
        private object m_bebopResultLock = new object();
        /// <summary>
        /// Limits PostAdvisoryMessageOfTriggerDelay to one message per setup.
        /// </summary>
        private bool _isErrorMessagePosted;

        /// <summary>
        /// Per-burst arrays bound to their result variables in PrepareVectors.
        /// </summary>
        private double[] m_EachT0OffsetRaw;
        private double[] m_EachT0Offset;
        private double[] m_EachIqOffset;
        private int[] m_EachTSC;

        private double[] m_EachPferRmsPhaseError;
        private double[] m_EachPferPeakPhaseError;
        private double[] m_EachPferPeakPhaseSymbol;
        private double[] m_EachPferFrequencyError;
        /// <summary>
        /// Values of the latest Pfer run, copied from the handler by TransferBebopResultsPfer under
        /// m_bebopResultLock.
        /// </summary>
        private double m_PferLastRmsPhaseError;
        private double m_PferLastPeakPhaseError;
        private double m_PferLastPeakPhaseSymbol;
        private double m_PferLastFrequencyError;
        private double m_PferLastIqOffset;
        private double m_PferLastT0OffsetTime;
        private int m_PferLastTSC;


        private double[] m_EachEdgeEvm95th;
        private double[] m_EachEdgeEvmRms;
        private double[] m_EachEdgeEvmPeak;
        private double[] m_EachEdgeMagErr;
        private double[] m_EachEdgeMagPeak;
        private double[] m_EachEdgePhaseErr;
        private double[] m_EachEdgePhasePeak;
        private double[] m_EachEdgeFreqErr;
        private double[] m_EachEdgeAmpDroop;
        private double[] m_EachEdgeAMPMOffset;
        private int[] m_EachEdgeEvmPeakSym;

        /// <summary>
        /// Values of the latest EDGE run, copied by TransferBebopResultsEdge under
        /// m_bebopResultLock.
        /// </summary>
        private double m_EdgeLastNinetyFifthPercentileEVM;
        private double m_EdgeLastSymbolRmsEVM;
        private double m_EdgeLastSymbolRmsMagnitudeError;
        private double m_EdgeLastSymbolRmsPhaseError;
        private double m_EdgeLastSymbolRmsFrequencyError;
        private double m_EdgeLastSymbolPeakEVM;
        private int m_EdgeLastSymbolPeakEVMIndex;
        private double m_EdgeLastSymbolPeakMagnitudeError;
        private double m_EdgeLastSymbolPeakPhaseError;
        private double m_EdgeLastSymbolIQOffset;
        private double m_EdgeLastSymbolDroopRate;
        private double m_EdgeLastT0OffsetTime;
        private int m_EdgeLastTSC;
        private double m_EdgeLastAmPmTimeSkewInSymbols;
        private double[] m_EachUsefulPartPwr;

        /// <summary>
        /// Magnitude squared of every captured sample. It is published as IQMagSqr and read by the
        /// PvT useful-part average.
        /// </summary>
        private ArraySegmentEx<float> m_EntireMagSqr = new ArraySegmentEx<float>();

        #region OrfsMac vars
        /// <summary>
        /// ORFS buffers: one burst of IQ, its spectrum, the filtered band, the trimmed time
        /// envelope and the magnitude-squared envelope being measured.
        /// </summary>
        private ArraySegmentEx<float> m_IqAcqDataOrfs = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_fftDataInVolts = new ArraySegmentEx<float>();
        private FftConductor<ArraySegmentEx<float>> m_fftConductor;
        private ResultsConductor m_resultsConductor;
        private ArraySegmentEx<float> m_filteredData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_windowRemovedRfEnvelope = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_truncatedIFftRfEnvelopeTrace = new ArraySegmentEx<float>();
        /// <summary>
        /// Padding values placed around the filtered band before the inverse FFT;
        /// ConstructOrfsStructures fills them with 1e-9.
        /// </summary>
        private ArraySegmentEx<float> m_filterInitial = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_tempAvgTrace = new ArraySegmentEx<float>();
        private SyncTunedFilterMop m_syncTunedFilterMop;
        /// <summary>
        /// ORFS offsets per sweep as [sweep][merged offset], with powers per side and per burst.
        /// </summary>
        private CgsmOffsetInformationType[][] m_info = null;
        /// <summary>
        /// Snapshots of the ORFS settings taken in SetupTask.
        /// </summary>
        private bool m_execFastAverage;
        /// <summary>
        /// Index of the ORFS burst being processed and the number of ORFS bursts in the sweep. The
        /// last index triggers the final averaging and dBm conversion in CalcResults.
        /// </summary>
        private int m_OrfsBurstAverageCount;
        private int m_OrfsBurstAverageNumber;
        private OrfsFilterType m_OrfsFilterType;
        /// <summary>
        /// Merged offset count per sweep, written by InitializeOffsetSettings.
        /// </summary>
        private int[] m_numberOfOffsets = null;
        /// <summary>
        /// Cache of filter coefficients, matched on RBW, filter type and length.
        /// </summary>
        private List<RbwFilterCoefType> m_filterCoef = null;

        private ArraySegmentEx<double> m_MultiOffsetResults = new ArraySegmentEx<double>();
        private ArraySegmentEx<double> m_MultiOffsetAllResults = new ArraySegmentEx<double>();

        /// <summary>
        /// Template of invalid markers copied over the ORFS outputs before each execution.
        /// </summary>
        private ArraySegmentEx<double> m_MultiOffsetAllResultsInitial = new ArraySegmentEx<double>();
        #endregion OrfsMac vars

        #region SA SweepAcq vars
        private SASweepAcqHandler m_saSweepAcqHandler = null;
        private EventHandler m_saSweepAcqCompletedEventHandler = null;
        private HwDataHandler m_hwDataHandler = null;
        /// <summary>
        /// -1 while the zero-span acquisition is pending; otherwise the index of the harmonic being
        /// acquired.
        /// </summary>
        private int m_sweepAcqCount = 0;
        private ArraySegmentEx<double> m_zeroSpanTraceBuffer = new ArraySegmentEx<double>();
        /// <summary>
        /// One buffer per possible harmonic, allocated in PrepareResources and registered as
        /// HarmonicsTraces.
        /// </summary>
        private ArraySegmentEx<double>[] m_harmonicsTraceBuffer = new ArraySegmentEx<double>[MAX_NUM_OF_HARMONICS].Initialize(()=> new ArraySegmentEx<double>());
        #endregion SA SweepAcq vars
        #endregion Instance

        #region Instance method
        /// <summary>
        /// Constructor
        /// </summary>
        public CombinedGsm()
        {
            // Only logs. Variables are registered in ConstructVariables and the handlers are
            // created in Initialize.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "CombinedGsmMac", NameStrings.CgsmMacName);

            // warming up dsp vector before setting a flag.
            Agilent.SA.BackusDsp.DspVector.IsCache = true;
        }

        /// <summary>
        /// makes overrides
        /// </summary>
        protected override void ConstructVariables()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", NameStrings.CgsmMacName);

            // AcquisitionTime, IFBW and TriggerDelay are not added in this method, so
            // base.ConstructVariables has to register them before the indexer assignments below.
            base.ConstructVariables();

            #region Main
            // One one-element double array and one one-element int array are registered as
            // placeholders under many names below. PrepareVectors gives each entry its own sized
            // array, because ConfigureVariables reallocates whenever the stored length differs.
            double[] tmpDouble1Array = new double[1];
            int[] tmpIqConfigToFreqIndex = new int[MAX_NUM_OF_FREQUENCY];
            int[] tmpInt1Array = new int[1];
            // Default capture length and minimum IF bandwidth until SetupTask computes the real
            // values.
            m_Variables["AcquisitionTime"].Value = SINGLE_CAPTURE_TIME;
            m_Variables["IFBW"].Value = MINIMUM_INFO_BW;
            m_Variables["TriggerDelay"].Value = -100E-6;
            m_Variables.Add(NameStrings.SingleAcqSamples, 0);
            m_Variables.Add(NameStrings.TriggerInterpolatorTimeSr, 0.0);
            m_Variables.Add(NameStrings.TriggerDelaySr, 0.0);
            m_Variables.Add(NameStrings.IqAcqDataFloat, null);
            m_Variables.Add(NameStrings.IQMagSqr, null);
            m_Variables.Add(NameStrings.MaxRfEnvPower, INVALID_RESULT_VALUE);
            m_RadioFormat = new RadioFormatType[MAX_NUM_OF_FREQUENCY];
            // The field and the entry share one array, so element writes through RadioFormat reach
            // SetupTask and DoMeasLoop, which read the field.
            m_Variables.Add(NameStrings.RadioFormat, m_RadioFormat);
            // MeasCycleTime defaults to 0.000576923076923077 s and BurstInterval to twice that.
            m_Variables.Add(NameStrings.MeasCycleTime, 0.000576923076923077);
            m_Variables.Add(NameStrings.NumOfBursts, 1);
            m_Variables.Add(NameStrings.NumOfContBursts, 1);
            m_Variables.Add(NameStrings.MeasOffset, 0.0);
            m_Variables.Add(NameStrings.BurstInterval, 0.001153846153846154);
            m_Variables.Add(NameStrings.ListGateSource, ListInfo.ListInfoGateSource.RFBurst);
            m_Variables.Add(NameStrings.ListGateRecovery, 1e-3);
            m_Variables.Add(NameStrings.ListFrequency, tmpDouble1Array);
            m_Variables.Add(NameStrings.UseEAttenSwitch, false);
            m_Variables.Add(NameStrings.EAttenBurstOffset, 0);
            m_Variables.Add(NameStrings.EAttenGateRecovery, 2E-6);
            
            m_Variables.Add(NameStrings.AverageState, false);
            m_Variables.Add(NameStrings.AverageNumber, 10);
            m_Variables.Add(NameStrings.AverageCounter, 0);
            m_Variables.Add(NameStrings.AverageDemodNumber, 10);
            m_Variables.Add(NameStrings.AverageOrfsNumber, 10);
            m_Variables.Add(NameStrings.AveragePvTNumber, 10);

            m_Variables.Add(NameStrings.BebopStateActive, true);
            m_Variables.Add(NameStrings.OrfsStateActive, true);
            m_Variables.Add(NameStrings.PvtStateActive, true);
            m_Variables.Add(NameStrings.HarmonicsStateActive, true);
            m_Variables.Add(NameStrings.ZeroSpanStateActive, true);
            m_Variables.Add(NameStrings.PipelinedAcqEnabledLocal, false);

            m_Variables.Add(NameStrings.BebopState, true);
            m_Variables.Add(NameStrings.PvtState, true);
            m_Variables.Add(NameStrings.OrfsState, true);
            m_Variables.Add(NameStrings.PvtSecondaryState, false);
            // 0xffff selects bursts 0 to 15 in every analysis by default.
            m_Variables.Add(NameStrings.PferTestBitMap, 0xffff);
            m_Variables.Add(NameStrings.EdgeTestBitMap, 0xffff);
            // Two words of PvT selection, ORed at use with the two words of PvTBitMapBackup.
            m_Variables.Add(NameStrings.PvTBitMap, new int[2] { 0xffff, 0xffff });
            m_Variables.Add(NameStrings.PvTBitMapBackup, new int[2]);
            m_Variables.Add(NameStrings.ORFSBitMap, 0xffff);
            m_Variables.Add(NameStrings.NumOfSweep, 1);
            m_Variables.Add(NameStrings.IqConfigToFreqIndex, tmpIqConfigToFreqIndex);

            #endregion Main

            #region Bebop Handler Parameters
            // Stays null until assigned. Initialize passes it to both handler constructors, so it
            // must be set before Initialize runs.
            m_Variables.Add("BebopServer", null);
            m_Variables.Add(NameStrings.PreampMaxFreq, 0.0);
            // Registering m_DataValid itself means BebopSuccess reads the flags DoMeasLoop writes,
            // without any copy.
            m_DataValid = new bool[MAX_NUM_OF_FREQUENCY];
            m_Variables.Add(NameStrings.BebopSuccess, m_DataValid);
            m_Variables.Add(NameStrings.CaptureSuccess, false);
            m_Variables.Add(NameStrings.EachFreqStart, tmpInt1Array);
            m_Variables.Add(NameStrings.EachFreqLength, tmpInt1Array);
            m_Variables.Add(NameStrings.EachBurstMeasStart, tmpInt1Array);
            m_Variables.Add(NameStrings.BurstLengthInSample, 1);

            // Common
            m_Variables.Add(NameStrings.SymbolRate, 270833.3333333333);
            m_Variables.Add(NameStrings.SpectralInversionFlag, false);
            m_Variables.Add(NameStrings.SyncMode, 0);

            // Bebop Pfer Specific
            m_Variables.Add(NameStrings.MultiCarrierTolerantFilterOnFlag, false);
            m_Variables.Add(NameStrings.FlexModulationFormat, "GSM");
            m_Variables.Add(NameStrings.IfFrequency, 0.0);
            m_Variables.Add(NameStrings.AutoSync, true);
            m_Variables.Add(NameStrings.CarrierMode, 0);
            m_Variables.Add(NameStrings.BurstAlignGsmHalfBitOffsetFlag, false);
            m_Variables.Add(NameStrings.DemodBitsComputeFlag, false);
            m_Variables.Add(NameStrings.IqConstellationComputeFlag, false);
            m_Variables.Add(NameStrings.IqOffsetComputeFlag, true);
            m_Variables.Add(NameStrings.T0OnlyComputeFlag, false);
            m_Variables.Add(NameStrings.TimeSlotNo , 0);
            m_Variables.Add(NameStrings.TimeSlotOnFlag, false);
            m_Variables.Add(NameStrings.TimeSlotType, 0);
            m_Variables.Add(NameStrings.PreTriggerPoints, 0);

            // Bebop Edge Specific
            m_Variables.Add(NameStrings.SlotSyncMode, 0);
            m_Variables.Add(NameStrings.ManualTscIndex, 0);
            m_Variables.Add(NameStrings.CompensatePolarTimeSkew, false);
            m_Variables.Add(NameStrings.ManualSlotIndex, 0);
            m_Variables.Add(NameStrings.ManualSymbolDelay, 0);
            m_Variables.Add(NameStrings.TscSyncMode, 2);
            m_Variables.Add(NameStrings.CompensateDroop,true);

            m_Variables.Add(NameStrings.EachT0OffsetRaw, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachIqOffset, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachT0Offset, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachTSC, tmpInt1Array);

            m_Variables.Add(NameStrings.PferAvgRmsPhaseError, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferAvgPeakPhaseError, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferAvgPeakPhaseSymbol, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferAvgFrequencyError, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferAvgIqOffset, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferAvgT0Offset, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferMaxRmsPhaseError, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferMaxPeakPhaseError, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferMaxPeakPhaseSymbol, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferMaxFrequencyError, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferMaxIqOffset, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferMaxT0Offset, tmpDouble1Array);
            m_Variables.Add(NameStrings.PferTSC, tmpInt1Array);

            m_Variables.Add(NameStrings.EachPferRmsPhaseError, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachPferPeakPhaseError, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachPferPeakPhaseSymbol, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachPferFrequencyError, tmpDouble1Array);

            m_Variables.Add(NameStrings.EdgeEvm95th, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeEvmRms, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeEvmRmsMax, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeEvmPeak, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeEvmPeakMax, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeMagErr, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeMagErrMax, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeMagPeak, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeMagPeakMax, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgePhaseErr, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgePhaseErrMax, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgePhasePeak, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgePhasePeakMax, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeFreqErr, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeFreqErrMax, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeIqOffset, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeAmpDroop, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeT0Offset, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeAMPMOffset, tmpDouble1Array);
            m_Variables.Add(NameStrings.EdgeEvmPeakSym, tmpInt1Array);
            m_Variables.Add(NameStrings.EdgeTSC, tmpInt1Array);

            m_Variables.Add(NameStrings.EachEdgeEvm95th, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeEvmRms, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeEvmPeak, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeMagErr, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeMagPeak, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgePhaseErr, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgePhasePeak, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeFreqErr, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeAmpDroop, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeAMPMOffset, tmpDouble1Array);
            m_Variables.Add(NameStrings.EachEdgeEvmPeakSym, tmpInt1Array);
            m_Variables.Add(NameStrings.UsefulPartMagSq, tmpDouble1Array);
            #endregion Bebop Handler Parameters

            #region Orfs
            m_Variables.Add(NameStrings.OrfsFastAverage, false);
            m_Variables.Add(NameStrings.OrfsFilter, OrfsFilterType.SyncTuned5);

            m_Variables.Add(NameStrings.MeasTypeSelection, MeasType.Modulation);
            m_Variables.Add(NameStrings.ModulationAverageMethod, ModAverage.PowerAverage);
            m_Variables.Add(NameStrings.ModulationAverageMethodLog, ModAvgTypeLog.Legacy);

            m_Variables.Add(NameStrings.NumModOffsets, tmpInt1Array);
            m_Variables.Add(NameStrings.NumTransOffsets, tmpInt1Array);

            m_Variables.Add(NameStrings.ModulationOffsetFrequency, tmpDouble1Array);
            m_Variables.Add(NameStrings.ModulationOffsetRbw, tmpDouble1Array);
            m_Variables.Add(NameStrings.SwitchingOffsetFrequency, tmpDouble1Array);
            m_Variables.Add(NameStrings.SwitchingOffsetRbw, tmpDouble1Array);

            // Null until PrepareVectors stores the ORFS result buffers here.
            m_Variables.Add(NameStrings.MultiOffsetResults, null);
            m_Variables.Add(NameStrings.MultiOffsetAllResults, null);
            
            #endregion Orfs

            #region Residual Level params
            m_Variables.Add(NameStrings.AmplitudeAdjustment, 0.0);
            #endregion Residual Level params

            #region SA SweepAcq params
            //common
            m_Variables.Add(NameStrings.ZeroSpanState, true);
            m_Variables.Add(NameStrings.ZeroSpanCenterFreq, 0.0);
            m_Variables.Add(NameStrings.ResolutionBW, 0.0);
            m_Variables.Add(NameStrings.ResolutionBWType, PhysicsEnums.RBWType.Gaussian);
            m_Variables.Add(NameStrings.VideoBW, 0.0);
            m_Variables.Add(NameStrings.SweepTime, 0.0);
            m_Variables.Add(NameStrings.SweepPoints, 0);
            m_Variables.Add(NameStrings.Detector, PhysicsEnums.DetectorMode.RosenFell);
            // Harmonics Params
            m_Variables.Add(NameStrings.HarmonicsState, true);
            m_Variables.Add(NameStrings.NumOfHarmonics, 3);
            m_Variables.Add(NameStrings.HarmonicsInterval, 0.0);
            m_Variables.Add(NameStrings.HarmonicsFreqList, new double[0]);
            m_Variables.Add(NameStrings.PhysicsDataForSweep, "");
            // The trace buffers are registered by reference; OnSaSweepAcqCompleted fills them in
            // place.
            m_Variables.Add(NameStrings.ZeroSpanTrace, m_zeroSpanTraceBuffer);
            m_Variables.Add(NameStrings.HarmonicsTraces, m_harmonicsTraceBuffer);
            #endregion SA SweepAcq params
        }

        protected override void Dispose(bool disposing)
        {            
            // Repeated calls return at once.
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Each handler is detached from its Completed delegate before it is disabled and
                // disposed, so no completion reaches this object afterwards.
                if (m_BebopPfer != null)
                {
                    m_BebopPfer.Completed -= m_BebopPferCompletedEventHandler;
                    m_BebopPfer.Enabled = false;
                    m_BebopPfer.Dispose();
                }
                if (m_BebopEdge != null)
                {
                    m_BebopEdge.Completed -= m_BebopEdgeCompletedEventHandler;
                    m_BebopEdge.Enabled = false;
                    m_BebopEdge.Dispose();
                }
                if (m_saSweepAcqHandler != null)
                {
                    m_saSweepAcqHandler.Completed -= m_saSweepAcqCompletedEventHandler;
                    m_saSweepAcqHandler.Dispose();
                }
                if (m_hwDataHandler != null)
                {
                    m_hwDataHandler.Dispose();
                }
            }
            //Release all referce because for example ScpiSever dosn't
            // call all destructor at all.
            m_BebopPfer = null;
            m_BebopEdge = null;
            m_saSweepAcqHandler = null;
            m_hwDataHandler = null;
            // The references above are dropped even when disposing is false. base.Dispose runs
            // next, and m_disposed is set only after it returns.
            base.Dispose(disposing);
            m_disposed = true;
        }

        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                // Initialize must have run first, because the setter dereferences every handler
                // Initialize creates without a null check.
                m_Enabled = value;
                m_IQAcqHandler.Enabled = value;
                m_BebopPfer.Enabled = value;
                m_BebopEdge.Enabled = value;
                m_saSweepAcqHandler.Enabled = value;
                // Under m_lock, so buffers are not allocated or released while SetupTask runs
                // under the same lock.
                lock (m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        public override void Initialize(Agilent.SA.MAC.IMac handler)
        {
            // Base initialization first; it provides m_IQAcqHandler and the array manager used
            // below.
            base.Initialize(handler);

            // Handlers survive repeated Initialize calls and are only re-initialized and
            // re-subscribed.
            if (m_BebopPfer == null) m_BebopPfer = new BebopPferHandler(BebopServer);
            m_BebopPfer.Initialize(null);
            // Kept in a field so Dispose can detach the same delegate instance.
            m_BebopPferCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopDonePfer), true);
            m_BebopPfer.Completed += m_BebopPferCompletedEventHandler;

            if (m_BebopEdge == null) m_BebopEdge = new EdgeForCgsmBebopHandler(true, BebopServer);
            m_BebopEdge.Initialize(null);
            m_BebopEdgeCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopDoneEdge), true);
            m_BebopEdge.Completed += m_BebopEdgeCompletedEventHandler;

            // FFT buffers sized for MAX_FFT_LENGTH, shared by the forward and inverse ORFS
            // transforms.
            var fftConductorArraySegmentExArrays = new FftConductorArraySegmentExArrays<float>(this.ArrayManagerObserver, CombinedGsm.MAX_FFT_LENGTH);
            fftConductorArraySegmentExArrays.Allocate();
            m_fftConductor = new FftConductor<ArraySegmentEx<float>>(new ArraySegmentExFloatOperationsFactory(), new DspVectorToArraySegmentExFloatOperationsFactory(), fftConductorArraySegmentExArrays);
            m_fftConductor.AlphaForTukeyWindow = TUKEY_R;
            m_resultsConductor = new ResultsConductor(m_arrManObserver, MAX_FFT_LENGTH);
            m_syncTunedFilterMop = new SyncTunedFilterMop();
            // Loads the default ORFS offsets and RBWs for every sweep block.
            InitializeMultiOffsetParams();

            // Sweep handler for the zero-span and harmonics traces. Span 0 makes every acquisition
            // a zero-span trace at the CenterFrequency that ExecuteTask sets.
            m_saSweepAcqHandler = new SASweepAcqHandler(PhysicsServerLocation, 40001, PhysicsEnums.DataFormatSwept.Double, false);
            m_saSweepAcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_saSweepAcqCompletedEventHandler = new EventHandler(this.OnSaSweepAcqCompleted);
            m_saSweepAcqHandler.Completed += m_saSweepAcqCompletedEventHandler;
            m_saSweepAcqHandler.Initialize(null);
            m_saSweepAcqHandler.Span = 0.0;
            m_saSweepAcqHandler.ForceFrameTrigSync = true;

            m_saSweepAcqHandler.SAInputOutputs.DebugName = "CgsmAcq";
            // Run once here so that MaxElecAttenFreq is available to ExecuteTask.
            m_hwDataHandler = new HwDataHandler(PhysicsServerLocation);
            m_hwDataHandler.Setup();
            m_hwDataHandler.Execute();

            // Publishes the harmonic buffer array under HarmonicsTraces.
            HarmonicsTraces = m_harmonicsTraceBuffer;
           
        }

        public override void Setup()
        {
            // A disabled instance ignores Setup.
            if (!m_Enabled) return;

            // Clears any previous abort so the new run's tasks proceed.
            m_Aborted = false;
            lock (m_lock)
            {
                SetupTask();
            }
        }

        /// <summary>
        /// Sets up acquisation by calling other MAC or langauge handlers.
        /// </summary>
        /// <remarks>
        /// This function should be implemented in worker thread in consideration of measurment time.
        /// </remarks>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", NameStrings.CgsmMacName);
            //1st step: configure
            SetPhysicsIOParams();
            // Restarts the averaging sequence; SetMeasActiveFlags measures progress from this
            // counter.
            AverageCounter = 0;
            //Pfer and Edge
            if (BebopState || PvtState || OrfsState)
            {
                // Snapshots used for the whole run; later changes to these properties only take
                // effect at the next setup.
                m_NumOfSweep = NumOfSweep;
                m_execFastAverage = OrfsFastAverage;
                m_OrfsFilterType = OrfsFilter;
                // Order matters: InitializeOffsetSettings fills m_info and m_numberOfOffsets,
                // CalcAndSetIFBW reads them to choose IFBW, and SetupIqAcquisition then configures
                // the capture with that IFBW.
                InitializeOffsetSettings(m_NumOfSweep);
                CalcAndSetIFBW(m_NumOfSweep);
                SetupIqAcquisition();
                //set trig delay
                //based on cal result, we can append trigger delay or filter impulse response delay itself. 
                m_groupDelayAdjust = CalcTriggerDelay();
                // CalcTriggerDelay reads the IF bandwidth the IQ handler resolved during
                // SetupIqAcquisition's PreviewSettings, so it has to follow that call. The same
                // adjustment is later added into every T0 residue.
                m_IQAcqHandler.TriggerDelay = TriggerDelay + m_groupDelayAdjust;
                // Allows one trigger-delay advisory for this setup.
                _isErrorMessagePosted = false;

                // Each handler is configured at most once per setup, however many sweeps share its
                // format; other formats configure nothing.
                bool bebopPferIsPrepared = false;
                bool bebopEdgeIsPrepared = false;
                for (int ii = 0; ii < m_NumOfSweep; ++ii)
                {
                    switch (m_RadioFormat[ii])
                    {
                        case RadioFormatType.GSM:
                            if (bebopPferIsPrepared)
                                continue;

                            m_BebopPfer.Setup();
                            bebopPferIsPrepared = true;
                            break;
                        case RadioFormatType.EDGE:
                            if (bebopEdgeIsPrepared)
                                continue;

                            m_BebopEdge.Setup();
                            bebopEdgeIsPrepared = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            //ZeroSpan and Harmonics
            if (ZeroSpanState || HarmonicsState)
            {
                // The swept acquisition mirrors the IQ data source. When a source is set, the
                // sweep reads PhysicsDataForSweep from the same directory.
                m_saSweepAcqHandler.DataSourceLocationType = DataSourceLocationType;
                if (DataSourceLocationType != DataSourceLocationType.Notset)
                {
                    m_saSweepAcqHandler.DataSourceSimulationType = base.DataSourceSimulationType;
                    m_saSweepAcqHandler.DataSourceLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(base.DataSourceLocation), PhysicsDataForSweep);
                }

                // Set SA params
                m_saSweepAcqHandler.MechAttenuation = MechAttenuation;
                // Front-end settings copied from this measurement. ExecuteTask can still override
                // ElecAttenuation and PreAmpMode for each center frequency.
                m_saSweepAcqHandler.ElecAttenuation = ElecAttenuation;
                m_saSweepAcqHandler.PreSelectorOffset = PreSelectorOffset;
                m_saSweepAcqHandler.PreAmpMode = PreAmpMode;
                m_saSweepAcqHandler.ADCDither = false;
                m_saSweepAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
                m_saSweepAcqHandler.UsePreSelector = UsePreSelector;
                m_saSweepAcqHandler.LowBandSwitchBypass = LowBandSwitchBypass;

                // Sweep settings; SweepPoints becomes DataAmount, the number of trace points
                // requested.
                m_saSweepAcqHandler.ResolutionBW = ResolutionBW;
                m_saSweepAcqHandler.ResolutionBWType = ResolutionBWType.ToString();
                m_saSweepAcqHandler.VideoBW = VideoBW;
                m_saSweepAcqHandler.SweepTime = SweepTime;
                m_saSweepAcqHandler.DataAmount = SweepPoints;
                m_saSweepAcqHandler.DetectorMode = DetectorMode;
                // Trigger settings copied from this measurement. When harmonics are on, the frame
                // trigger period is replaced below.
                m_saSweepAcqHandler.TriggerType = SASweepAcqHandler.ConvertTriggerSourceEnum(TriggerSource);
                m_saSweepAcqHandler.TriggerLevel = TriggerLevel;
                m_saSweepAcqHandler.TriggerDelay = TriggerDelay;
                m_saSweepAcqHandler.TriggerDelayState = TriggerDelayState;
                m_saSweepAcqHandler.TriggerSlope = TriggerSlope;
                m_saSweepAcqHandler.FrameTriggerPeriod = FrameTriggerPeriod;// For above acq.
                m_saSweepAcqHandler.FrameTrigOffsetOnce = FrameTrigOffsetOnce;// For above acq.
                m_saSweepAcqHandler.FrameTriggerSync = FrameTriggerSync;
                m_saSweepAcqHandler.TriggerHoldoff = TriggerHoldoff;
                m_saSweepAcqHandler.TriggerHoldoffMode = TriggerHoldoffMode;
                m_saSweepAcqHandler.TriggerHoldoffType = TriggerHoldoffType;
                m_saSweepAcqHandler.AutoTrigger = AutoTrigger;
                m_saSweepAcqHandler.AutoTriggerTime = AutoTriggerTime;
                m_saSweepAcqHandler.RFBurstTriggerBandwidth = RfBurstTriggerBandwidth;
                m_saSweepAcqHandler.RfBurstTriggerLevelType = RfBurstTriggerLevelType;
                if (HarmonicsState)
                {
                    // To conveniently do FreqSynch or FrameTrigSync during harmonics meas, we always sync with 
                    // User specified Harmonics interval.
                    m_saSweepAcqHandler.FrameTriggerPeriod = HarmonicsInterval;
                    SetFrameTriggerSyncForHarmMeas();
                }
                
            }

            // Marks the IO settings as applied.
            m_IoSettings.Dirty = false;
        }

        /// <summary> 
        /// executes acquisation by calling other MAC or langauge handlers.
        /// </summary>
        public override void Execute()
        {
            //Put this token manipulation on Hotcore thread.
            if (!m_Enabled) return;

            // If the measurement's trigger level differs from what the IQ handler holds, it is
            // copied to both handlers, so a level changed since setup takes effect without a new
            // setup.
            double tempEachPlmTrigLevel = (double)m_Variables["TriggerLevel"].Value;
            double tempIqTrigLevel = (double)m_IQAcqHandler.Variables["TriggerLevel"].Value;
            if (tempEachPlmTrigLevel != tempIqTrigLevel)
            {
                m_IQAcqHandler.Variables["TriggerLevel"].Value = tempEachPlmTrigLevel;
                m_saSweepAcqHandler.TriggerLevel = tempEachPlmTrigLevel;
            }
            // Published results are reset to invalid markers before the worker starts, so a failed
            // or aborted run leaves markers rather than the previous run's values.
            PferAndEdgeClearResults();
            OrfsClearResults();
            StatusBits.Clear();
            // Sweep success flags start false; DoMeasLoop sets them.
            Array.Clear(m_DataValid, 0, m_DataValid.Length);
            lock (m_lock)
            {
                // Hands the run to the worker thread while holding m_lock.
                m_Thread.SignalEvent("Execute");
            }
        }

        protected override void ExecuteTask()
        {
            // An abort between Execute and here skips the whole run.
            if (m_Aborted) return;
            // Both completion flags start false; MeasurementComplete sets them.
            m_iqComplete = false;
            m_zeroSpanComplete = false;
            // The active flags must be computed before SetPipelinedAcqEnabled and the branches
            // below read them.
            SetMeasActiveFlags();
            SetPipelinedAcqEnabled();
            //Pfer and Edge
            if (BebopStateActive || PvtStateActive || OrfsStateActive)
                base.ExecuteTask();
            else
                m_Variables[NameStrings.CaptureSuccess].Value = false;

            //ZeroSpan and Harmonics
            if (ZeroSpanStateActive || HarmonicsStateActive)
            {
                SpeedMarker.Mark("CGsmMac.ZspOrHarmStart");
                // When zero span is active it goes first, and OnSaSweepAcqCompleted then chains
                // the harmonics using m_sweepAcqCount.
                if (ZeroSpanStateActive)
                {
                    m_saSweepAcqHandler.CenterFrequency = (double)m_Variables[NameStrings.ZeroSpanCenterFreq].Value;
                    // -1 means Zero span acqisition is not completed.
                    m_sweepAcqCount = -1;
                }
                else
                {
                    // Without zero span the first acquisition is harmonic 0, so HarmonicsFreqList
                    // must hold at least one entry.
                    m_saSweepAcqHandler.CenterFrequency = HarmonicsFreqList[0];
                    // Go next acq immeadiately when HarmonicsState is true but ZeroSpanState is false.
                    m_sweepAcqCount = 0;
                }
                //If this is SweptSA swpHandler, then we need to impose update of TriggerType depending on measState.
                //There might be a setting missmatch between Physics initial and following  such as "Gated".
                //Either Hw with "FrameAllowedButTriggerNotSpecified" and not Hw.
                m_saSweepAcqHandler.TriggerType = SASweepAcqHandler.ConvertTriggerSourceEnum(TriggerSource);
                // Frame trigger sync is set again for this run's trigger source.
                SetFrameTriggerSyncForHarmMeas();
                
                // Electronic attenuation is forced to 0 above the frequency limit the hardware
                // handler reported at Initialize. Only this first acquisition's frequency is
                // checked here.
                if (m_saSweepAcqHandler.CenterFrequency > m_hwDataHandler.MaxElecAttenFreq)
                {
                    m_saSweepAcqHandler.ElecAttenuation = 0.0;
                }
                else
                {
                    m_saSweepAcqHandler.ElecAttenuation = ElecAttenuation;
                }
                
                // Likewise, the preamp is turned off above PreampMaxFreq.
                if (m_saSweepAcqHandler.CenterFrequency > this.PreampMaxFreq)
                {
                    m_saSweepAcqHandler.PreAmpMode = PhysicsEnums.PreAmpMode.Off;
                }
                else
                {
                    m_saSweepAcqHandler.PreAmpMode = this.PreAmpMode;
                }

                // Setup and then Execute start the acquisition; its completion arrives in
                // OnSaSweepAcqCompleted.
                m_saSweepAcqHandler.Setup();
                m_saSweepAcqHandler.Execute();
            }

        }
        
        protected override void AbortTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", NameStrings.CgsmMacName);
            // Base abort first, then each handler that exists.
            base.AbortTask();
            if (m_saSweepAcqHandler != null)
            {
                m_saSweepAcqHandler.Abort();
            }
            if (this.m_BebopPfer != null)
            {
                m_BebopPfer.Abort();
            }
            if (this.m_BebopEdge != null)
            {
                m_BebopEdge.Abort();
            }
        }

        /// <summary>
        // Execute post acquisation process by calling other MAC or langauge handlers.
        /// </summary>
        /// <remarks>
        /// This function should be implemented in worker thread in consideration of measurment time.
        /// </remarks>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", NameStrings.CgsmMacName);
            //If not completed it' based phys error. Let upper layer check Aborted
            //because it only knows relation between measObject and MeasCompleteEvent.
            if (m_Aborted)
            {
                return;
            }

            // Status bits start as a copy of the IQ handler's. The Bebop completion handlers add
            // BurstNotFound or SyncError to this copy, not to the handler's table.
            StatusBits = (Hashtable) m_IQAcqHandler.StatusBits.Clone();
            // On a rejected capture no analysis runs and the results keep the invalid markers that
            // Execute wrote.
            if (!GetPhysicsResults())
            {
                m_Variables[NameStrings.CaptureSuccess].Value = false;
            }
            else
            {
                m_Variables[NameStrings.CaptureSuccess].Value = true;
                //Sliceing are done in each measloop.

                //Measurement loop
                DoMeasLoop(m_DataValid);

                // ORFS results are assembled after all sweeps, because OrfsConstructResults reads
                // m_DataValid, which DoMeasLoop fills.
                OrfsConstructResults();
            }
            // Reported in both branches, so a rejected capture still completes the measurement.
            MeasurementComplete( AcquisitionType.IQ );
        }


        private void SetMeasActiveFlags()
        {
            // [Avg]
            // In one Average unit a measurement loop runs as below.
            // Ph1:["Pfer","Pfer","Pfer"]      ["Edge","Edge","Edge"]   : 10 measLoops consisting of one 
            // Ph2:["Pvt","Pvt","Pfer"]        ["Edge","Edge","Edge"]   : one measLoop consists of 3 elements.
            // Ph3:["Pfer"]                    ["Orfs"]
            if (AverageState)
            {
                // preSessionAction is the number of averaging steps remaining, and an analysis
                // runs only while that count is within its own average number. Example:
                // AverageNumber 10, AverageDemodNumber 3 and AverageCounter 6 leave 4 steps, so
                // Bebop stays off until the counter reaches 7.
                int tmpAverageCounter = AverageCounter;
                int preSessionAction = AverageNumber - tmpAverageCounter;
                //Check Pfer etc. state
                bool bebopStateActive = false;
                if (BebopState && ((preSessionAction) <= AverageDemodNumber))
                {
                    bebopStateActive = true;
                }
                BebopStateActive = bebopStateActive;
                
                bool orfsStateActive = false;
                if (OrfsState && ((preSessionAction) <= AverageOrfsNumber))
                {
                    orfsStateActive = true;
                }
                OrfsStateActive = orfsStateActive;

                bool pvtStateActive = false;
                if (PvtState && ((preSessionAction) <= AveragePvTNumber))
                {
                    pvtStateActive = true;
                }
                PvtStateActive = pvtStateActive;
                
                bool harmonicsStateActive = false;
                // Harmonics and zero span run only when at most one step remains, that is, on the
                // final averaging step.
                if (HarmonicsState && ((preSessionAction) <= 1))
                {
                    harmonicsStateActive = true;
                }
                HarmonicsStateActive = harmonicsStateActive;
                
                bool zeroSpanStateActive = false;
                if (ZeroSpanState && ((preSessionAction) <= 1))
                {
                    zeroSpanStateActive = true;
                }
                ZeroSpanStateActive = zeroSpanStateActive;
            }
            else
            {
                // Without averaging, every configured analysis runs on each execution.
                BebopStateActive = BebopState;
                OrfsStateActive = OrfsState;
                PvtStateActive = PvtState;
                HarmonicsStateActive = HarmonicsState;
                ZeroSpanStateActive = ZeroSpanState;
            }
        }

        private void SetPipelinedAcqEnabled()
        {
            // Pipelined acquisition is used only when it is requested, at least one IQ analysis is
            // active, and neither swept acquisition is active.
            this.PipelinedAcqEnabled =
                PipelinedAcqEnabledLocal
                && (BebopStateActive || OrfsStateActive || PvtStateActive)
                && !HarmonicsStateActive
                && !ZeroSpanStateActive;
        }

        private bool GetPhysicsResults()
        {
            // Result
            m_actualAcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            int IqAcqDataFloatLength = m_actualAcquisitionPoints + m_actualAcquisitionPoints;
            if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length< IqAcqDataFloatLength)
            {
                MessageLogger.Instance.Publish("Cgsm.GetPhysicsResults: Couldn't IQ captured correctly.", EventLogEntryType.Warning);
                return false;
            }
            // Captures longer than MAX_NUM_OF_SAMPLES are refused, because m_IqAcqDataFloat and
            // m_EntireMagSqr are sized for that many samples.
            if(m_actualAcquisitionPoints > MAX_NUM_OF_SAMPLES)
            {
                MessageLogger.Instance.Publish("Cgsm.GetPhysicsResults: Captured length exceed the limit(4MSa)", EventLogEntryType.Warning);
                return false;
            }

            // Copies the capture into this engine's own buffer; all slicing reads from this copy.
            this.m_IqAcqDataFloat.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, IqAcqDataFloatLength, true);
            m_Variables["ActualAcquisitionPoints"].Value = m_actualAcquisitionPoints;

            m_actualIFBw = m_IQAcqHandler.ActualIFBw;
            m_Variables["ActualIFBW"].Value = m_actualIFBw;
            m_sampleInterval = m_IQAcqHandler.SampleInterval;
            // The sample rate is derived from the interval the handler reports.
            m_sampleRate = 1 / m_sampleInterval;
            m_Variables["SampleInterval"].Value = m_sampleInterval;
            // Span from the first sample to the last: 1000 points at 1 µs give 999 µs.
            m_Variables["ActualAcqTime"].Value = m_sampleInterval * (m_actualAcquisitionPoints-1);
            
            
            // SingleAcqSamples is one sweep's sample count: the cycle time in samples, or with the
            // split the two list elements' counts added, each rounded up.
            if (!m_UseEAttenSwitch)
            {
                m_Variables[NameStrings.SingleAcqSamples].Value = (int)Math.Ceiling(MeasCycleTime * m_sampleRate);
            }
            else
            {
                int singleAcqSamples = (int)Math.Ceiling(m_HwIqList[0].Time * m_sampleRate)
                                                                        + (int)Math.Ceiling(m_HwIqList[1].Time * m_sampleRate);
                m_Variables[NameStrings.SingleAcqSamples].Value = singleAcqSamples;
            }
            // Burst slice length. At 4 MHz, 0.00096154 s gives 3846 samples.
            m_BurstLengthInSample = Convert.ToInt32(SINGLE_CAPTURE_TIME * m_sampleRate);
            m_Variables[NameStrings.BurstLengthInSample].Value = m_BurstLengthInSample;
            // If the handler delivered a different point count than requested, the list element
            // offsets and lengths are rebuilt from the actual rate and length.
            if (m_IQAcqHandler.AcquisitionPoints != m_actualAcquisitionPoints)
                CalcAcqPointAndBuildFreqList(m_sampleRate, m_sampleInterval * m_actualAcquisitionPoints);
            m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = m_IQAcqHandler.TriggerInterpolatorTime;
            m_Variables[NameStrings.TriggerDelaySr].Value = m_IQAcqHandler.TriggerDelay;
            // Magnitude squared of the whole capture for PvT; ConvertToMagSqr also records the
            // peak as MaxRfEnvPower.
            ConvertToMagSqr(m_IqAcqDataFloat, m_EntireMagSqr);
            m_Variables["IQMagSqr"].Value = m_EntireMagSqr;
            SpeedMarker.Mark("CGSM.MAC.GetPhysicsResults");
            // Every sweep needs SingleAcqSamples points. For example, 3 sweeps of 2500 need 7500,
            // so a 7000-point capture is refused.
            if (SingleAcqSamples * m_NumOfSweep > m_actualAcquisitionPoints)
            {
                MessageLogger.Instance.Publish("Cgsm.GetPhysicsResults: Captured length is too short to measure", EventLogEntryType.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wrapper that mimic ExecutePostAcqProcess of other mac.
        /// calculation process (Old ExecutePostAcqProcess)
        /// </summary>
        private void DoMeasLoop(bool[] retValue)
        {
            // After an abort, every sweep is reported as failed.
            if (m_Aborted)
            {
                Array.Clear(retValue, 0, retValue.Length);
                return;
            }

            // Every sweep starts as valid. DoMeasLoopPfer or DoMeasLoopEdge overwrite the entry
            // for their sweep, and sweeps of any other format stay true.
            for (int ii = 0; ii < retValue.Length; ii++)
                retValue[ii] = true;

            // Internal per-burst state and slice positions are reset before slicing.
            PferAndEdgeClearInternalResults();

            int numOfBursts = NumOfBursts;
            //ORFS
            int orfsBurstCount = 0;
            // ORFS bursts are counted once here. For example, bitmap 0b1011 with 3 bursts gives 2
            // (bits 0 and 1), and the second of them triggers the final conversion in CalcResults.
            int tempOrfsBitMap = (OrfsStateActive) ? ORFSBitMap : 0;
            for (int ii = 0; ii < numOfBursts; ii++)
            {
                if ((tempOrfsBitMap & (1 << ii)) != 0)
                    orfsBurstCount++;
            }
            m_OrfsBurstAverageNumber = orfsBurstCount;

            // Without the split, all bursts of a sweep come from one list element.
            int burstNumberInIq = numOfBursts;
            int burstOffsetIndex = 0;

            if (this.m_UseEAttenSwitch)
            {
                // With the split, the first EAttenBurstOffset bursts come from the attenuated
                // element and the rest from the element after it. For example, 8 bursts with
                // offset 3 take bursts 0-2 from the first element and bursts 3-7 from the second.
                burstNumberInIq = EAttenBurstOffset;
                burstOffsetIndex = numOfBursts - burstNumberInIq;
            }

            //measure result of each burst can possibley calculate here.
            //copy from final result buffer to each freq buffer.
            int iqFreqListIndex = 0;
            // Slices every sweep. iqFreqListIndex walks the list elements, one or two per sweep,
            // and a sweep's length is the sum of its elements' lengths.
            for (int ii = 0; ii < m_NumOfSweep; ii++)
            {
                m_EachFreqStart[ii] = m_FreqListOffset[iqFreqListIndex];
                int tempEachFreqLength = m_FreqListLength[iqFreqListIndex];
                SpecifyBurstLocation(ii, iqFreqListIndex, burstNumberInIq, 0);
                iqFreqListIndex++;
                if (this.m_UseEAttenSwitch)
                {
                    tempEachFreqLength += m_FreqListLength[iqFreqListIndex];
                    SpecifyBurstLocation(ii, iqFreqListIndex, burstOffsetIndex, burstNumberInIq);
                    iqFreqListIndex++;
                }
                m_EachFreqLength[ii] = tempEachFreqLength;
            }
            SpeedMarker.Mark("CGSM.MAC.Misc.Slicing");

            // PvT bursts: the union of both PvT bitmap words and both backup words.
            int tempMeasBurst = (PvtStateActive) ? PvTBitMap[0] | PvTBitMapBackup[0] |
                                                   PvTBitMap[1] | PvTBitMapBackup[1]
                                                 : 0;
            for (int sweepIndex = 0; sweepIndex < m_NumOfSweep; sweepIndex++)
            {
                // The format-specific analysis runs first, because PvT and ORFS place their
                // windows at the T0 offsets it stores in m_EachT0OffsetRaw.
                RadioFormatType tempRadioFormat = m_RadioFormat[sweepIndex];
                switch (tempRadioFormat)
                {
                    case RadioFormatType.GSM:
                        retValue[sweepIndex] = this.DoMeasLoopPfer(sweepIndex);
                        SpeedMarker.Mark("CGSM.MAC.Bebop.Pfer" + sweepIndex.ToString());
                        break;
                    case RadioFormatType.EDGE:
                        retValue[sweepIndex] = this.DoMeasLoopEdge(sweepIndex);
                        SpeedMarker.Mark("CGSM.MAC.Bebop.Edge" + sweepIndex.ToString());
                        break;
                    default:
                        break;
                }

                // PvT
                m_OrfsBurstAverageCount = 0;
                // PvT and ORFS for each burst, using the slice positions from
                // SpecifyBurstLocation.
                for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
                {
                    int readIndex = sweepIndex * MAX_NUM_OF_BURSTS + burstIndex;
                    if ((tempMeasBurst & (1 << (burstIndex))) != 0)
                    {
                        // T0 in capture samples: the slice start plus the T0 found within the
                        // slice.
                        double tempT0 = m_EachBurstMeasStart[readIndex] + m_EachT0OffsetRaw[readIndex];
                        doPvtProcess(sweepIndex, burstIndex, tempT0);
                    }

                    if ((tempOrfsBitMap & (1 << (burstIndex))) != 0)
                    {
                        // Copies the burst slice into the ORFS buffer; the factor 2 turns sample
                        // positions into interleaved float positions.
                        m_IqAcqDataFloat.CopyTo(m_IqAcqDataOrfs, m_EachBurstMeasStart[readIndex] * 2, 0, m_BurstLengthInSample * 2, true);
                        OrfsProcess(sweepIndex, burstIndex, m_BurstLengthInSample);
                        m_OrfsBurstAverageCount++;
                    }
                }
                SpeedMarker.Mark("CGSM.MAC.PvtAndOrfs." + sweepIndex.ToString());
            }
        }

        private void SpecifyBurstLocation(int freqIndex, int freqListIndex, int numOfBursts, int burstOffsetIndex)
        {
            // Bounds of this list element inside the capture, from CalcAcqPointAndBuildFreqList.
            int freqOffset = m_FreqListOffset[freqListIndex];
            int freqLength = m_FreqListLength[freqListIndex];
            double burstInterval = BurstInterval;
            // Slices start HALF_MARGIN before the nominal burst position, which leaves room before
            // the burst.
            double tempMeasStartOffset = m_MeasStartOffset[freqListIndex] - HALF_MARGIN;
            //it's no need to think about averaging.
            for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
            {
                // burstOffsetIndex shifts the write position so that a second list element
                // continues the sweep's burst numbering.
                int readIndex = freqIndex * MAX_NUM_OF_BURSTS + burstIndex + burstOffsetIndex;
                // Start time within the element: groups of NumOfContBursts are BurstInterval
                // apart, and members of a group step by 0.000576923076923077 s. Example with
                // offset 0.0003 s, one burst per group, burst 2 and 2 MHz: (0.0003 - 0.00019231 +
                // 2 × 0.00115385) × 2e6 = 4830.77 samples.
                double tempBurstMeasStart = (tempMeasStartOffset + (burstIndex / NumOfContBursts) * burstInterval
                                             + (burstIndex % NumOfContBursts) * 0.000576923076923077) * m_sampleRate;
                int roundedBurstMeasStart = (int)Math.Round(tempBurstMeasStart);
                // The residue is rounded minus exact, 4831 - 4830.77 = 0.23 in the example. The
                // Pfer and EDGE loops add it back when they convert T0 to time.
                m_EachMeasResidue[readIndex] = roundedBurstMeasStart - tempBurstMeasStart;

                // A slice running past its own element is only logged; the position is still used.
                if (roundedBurstMeasStart + m_BurstLengthInSample > freqLength)
                {
                    MessageLogger.Instance.Publish("Cgsm.DoMeasLoop", EventLogEntryType.Warning,
                        "Sliced burst location exceeds the boundary.");
                }
                // Converts from element-relative to capture-relative samples.
                roundedBurstMeasStart = roundedBurstMeasStart + freqOffset;

                // A slice past the end of the capture is pulled back so that it ends at the last
                // sample.
                if (roundedBurstMeasStart + m_BurstLengthInSample > m_actualAcquisitionPoints)
                {
                    MessageLogger.Instance.Publish("Cgsm.DoMeasLoop", EventLogEntryType.Warning,
                        "Sliced burst location exceeds the captured range.");
                    roundedBurstMeasStart = m_actualAcquisitionPoints - m_BurstLengthInSample;
                }
                // A negative start is clamped to 0. This check runs after the end clamp, so a
                // capture shorter than one slice yields 0.
                if (roundedBurstMeasStart < 0)
                {
                    MessageLogger.Instance.Publish("Cgsm.DoMeasLoop", EventLogEntryType.Warning,
                        "Sliced burst location exceeds the captured range.");
                    roundedBurstMeasStart = 0;
                }
                m_EachBurstMeasStart[readIndex] = roundedBurstMeasStart;
            }
        }

        private void MeasurementComplete(AcquisitionType acqType)
        {
            // An aborted run raises no completion.
            if (m_Aborted) return;
            // Both acquisition paths call in here. The lock makes each flag update and the check
            // that follows it one step, so whichever half arrives second sees both flags.
            lock (m_measCompleteLock)
            {
                switch (acqType)
                {
                    case AcquisitionType.IQ:
                        m_iqComplete = true;
                        break;
                    case AcquisitionType.Sweep:
                        m_zeroSpanComplete = true;
                        break;
                    default:
                        break;
                }

                // A half counts as done when it completed or when none of its analyses is active.
                // For example, zero span alone completes from the sweep callback without any IQ
                // result.
                if (m_iqComplete || (!BebopStateActive && !PvtStateActive && !OrfsStateActive))
                {
                    if (m_zeroSpanComplete || (!ZeroSpanStateActive && !HarmonicsStateActive))
                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                }
            }
        }

        private bool DoMeasLoopPfer(int sweepIndex)
        {
            bool retValue = true;
            // Forces DoBebopProcessPfer to copy the configuration into the handler on this sweep's
            // first burst.
            m_firstBurst = true;

            // Accumulators start as invalid markers. If no burst is selected for Pfer, retValue
            // stays true and these markers are published as the sweep's results.
            double tempRmsPE = INVALID_RESULT_VALUE;
            double tempPkPE = INVALID_RESULT_VALUE;
            double tempPkPS = INVALID_RESULT_VALUE;
            double tempFE = INVALID_FREQ_VALUE;
            double tempIQOffset = INVALID_RESULT_VALUE;
            double tempT0Offset = INVALID_RESULT_VALUE;
            double tempMaxRmsPE = INVALID_RESULT_VALUE;
            double tempMaxPkPE = INVALID_RESULT_VALUE;
            double tempMaxPkPS = INVALID_RESULT_VALUE;
            double tempMaxFE = INVALID_FREQ_VALUE;
            double tempMaxIQOffset = INVALID_RESULT_VALUE;
            double tempMaxT0Offset = INVALID_RESULT_VALUE;
            int tempTSC = INVALID_RESULT_INTVALUE;

            // Sum of the T0 values in samples over every successful burst, used to fill in the T0
            // of bursts that lack one.
            double tempT0Total = 0.0;

            int validDataCount = 0;

            //clear result
            Array.Clear(m_EachDataValid, 0, m_EachDataValid.Length);

            //get bitmaps for each sweep (0:nothing 1:everything)
            int tempPferMeasBurst = (BebopStateActive) ? PferTestBitMap : 0;
            // Bursts that PvT or ORFS need, whatever the Pfer selection.
            int tempMeasBurst = (PvtStateActive) ? PvTBitMap[0] | PvTBitMapBackup[0] |
                                                   PvTBitMap[1] | PvTBitMapBackup[1]
                                                 : 0;
            tempMeasBurst |= (OrfsStateActive) ? ORFSBitMap : 0;
            // bothMeasBurst holds bursts selected by both. The XOR leaves the bursts PvT or ORFS
            // need that Pfer skipped. Example: Pfer 0b0011 and PvT/ORFS 0b0110 give both = 0b0010,
            // and burst 2 (0b0100) gets a T0-only pass.
            int bothMeasBurst = tempPferMeasBurst & tempMeasBurst;
            int onlyPferBurst = tempMeasBurst ^ bothMeasBurst;

            int numOfBursts = NumOfBursts;
            // bitPattern stands for burst i as bit i during the first pass.
            int bitPattern = 1;
            for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
            {
                int readIndex = sweepIndex * MAX_NUM_OF_BURSTS + burstIndex;
                if ((tempPferMeasBurst & bitPattern) != 0)
                {
                    //note that sliced data is stored in the top portion of iqAcqeDataFloat at GetPhysicsResults,
                    m_IqAcqDataFloat.CopyTo(m_IqAcqDataBebop, m_EachBurstMeasStart[readIndex] * 2, 0, m_BurstLengthInSample * 2, true);

                    // Full analysis. The success value comes from the handler's completion through
                    // m_BebopResult.
                    m_EachDataValid[burstIndex] = DoBebopProcessPfer(false);

                    //for Pfer each results
                    if (m_EachDataValid[burstIndex])
                    {
                        double tempRmsPEe;
                        double tempPkPEe;
                        double tempPkPSe;
                        double tempFEe;
                        double tempIQOffsete;
                        double tempT0Offsete;
                        int tempTSCe;

                        // Reads the handler's latest values under the lock shared with
                        // TransferBebopResultsPfer.
                        lock (m_bebopResultLock)
                        {
                            tempRmsPEe = m_PferLastRmsPhaseError;
                            tempPkPEe = m_PferLastPeakPhaseError;
                            tempPkPSe = m_PferLastPeakPhaseSymbol;
                            tempFEe = m_PferLastFrequencyError;
                            tempIQOffsete = m_PferLastIqOffset;
                            tempT0Offsete = m_PferLastT0OffsetTime;
                            tempTSCe = m_PferLastTSC;
                        }

                        // Residue in seconds: T0 plus the rounding residue (in samples) times the
                        // sample interval, minus the HALF_MARGIN lead, plus the group-delay
                        // adjustment. Example: T0 1000, residue 0.23, 0.5 µs interval, 5 µs
                        // adjustment gives 500.115 - 192.31 + 5 = 312.81 µs.
                        double tempEachResidue = (tempT0Offsete + m_EachMeasResidue[readIndex]) * m_sampleInterval
                            - HALF_MARGIN + m_groupDelayAdjust;
                        // Only the first sweep subtracts the trigger interpolator time.
                        if (sweepIndex == 0)
                        {
                            tempEachResidue -= TriggerInterpolatorTimeSr;
                        }

                        // T0 is shifted by half a symbol in samples before it is stored for PvT
                        // and ORFS: at 4 samples per symbol that is +2. The residue above was
                        // computed before this shift.
                        tempT0Offsete += 0.5 * m_sampleRate / SymbolRate;
                        tempT0Total += tempT0Offsete;

                        // The shifted T0 feeds PvT, ORFS and the fill-in average below.
                        m_EachT0OffsetRaw[readIndex] = tempT0Offsete;
                        m_EachTSC[readIndex] = tempTSCe;

                        //for plotting
                        m_EachPferRmsPhaseError[readIndex] = tempRmsPEe;
                        m_EachPferPeakPhaseError[readIndex] = tempPkPEe;
                        m_EachPferPeakPhaseSymbol[readIndex] = tempPkPSe;
                        m_EachPferFrequencyError[readIndex] = tempFEe;
                        m_EachIqOffset[readIndex] = tempIQOffsete;
                        m_EachT0Offset[readIndex] = tempEachResidue;

                        //Averaging
                        if (validDataCount > 0)
                        {
                            // Maxima. The peak phase symbol follows the burst with the largest
                            // peak phase error, and frequency error is compared by magnitude while
                            // keeping its sign.
                            if (tempMaxRmsPE < tempRmsPEe) tempMaxRmsPE = tempRmsPEe;
                            if (tempMaxPkPE < tempPkPEe)
                            {
                                tempMaxPkPE = tempPkPEe;
                                tempMaxPkPS = tempPkPSe;
                            }
                            if (Math.Abs(tempMaxFE) < Math.Abs(tempFEe)) tempMaxFE = tempFEe;
                            if (tempMaxIQOffset < tempIQOffsete) tempMaxIQOffset = tempIQOffsete;
                            if (tempMaxT0Offset < tempEachResidue) tempMaxT0Offset = tempEachResidue;

                            // Running mean. With 2 earlier bursts averaging 3.0 and a new 6.0:
                            // (3.0 × 2 + 6.0) / 3 = 4.0.
                            int avgDenom = validDataCount + 1;
                            tempRmsPE = (tempRmsPE * validDataCount + tempRmsPEe) / avgDenom;
                            tempPkPE = (tempPkPE * validDataCount + tempPkPEe) / avgDenom;
                            // The average peak phase symbol is simply the latest burst's value.
                            tempPkPS = tempPkPSe;
                            tempFE = (tempFE * validDataCount + tempFEe) / avgDenom;
                            tempT0Offset = (tempT0Offset * validDataCount + tempEachResidue) / avgDenom;

                            // average power IQ offset with tempRFEPower
                            double tempLinerIQOffset = ConvertDbmToLinear(tempIQOffset);
                            // IQ offset is averaged in linear power: -30 and -40 become 0.001 and
                            // 0.0001, whose mean 0.00055 converts back to -32.6.
                            double tempEachLinerIQOffset = ConvertDbmToLinear(tempIQOffsete);
                            tempLinerIQOffset = (tempLinerIQOffset * validDataCount + tempEachLinerIQOffset)
                                                / avgDenom;
                            tempIQOffset = ConvertLinearToDbm(tempLinerIQOffset);
                        }
                        else
                        {
                            // The first valid burst seeds every average and every maximum.
                            tempRmsPE = tempRmsPEe;
                            tempPkPE = tempPkPEe;
                            tempPkPS = tempPkPSe;
                            tempFE = tempFEe;
                            tempIQOffset = tempIQOffsete;
                            tempT0Offset = tempEachResidue;
                            tempMaxRmsPE = tempRmsPEe;
                            tempMaxPkPE = tempPkPEe;
                            tempMaxPkPS = tempPkPSe;
                            tempMaxFE = tempFEe;
                            tempMaxIQOffset = tempIQOffsete;
                            tempMaxT0Offset = tempEachResidue;
                        }

                        // The TSC reported for the sweep is that of the last valid burst.
                        tempTSC = tempTSCe;
                        validDataCount++;
                    }
                    else
                    {
                        // One failed burst marks the whole sweep as failed and withholds its
                        // summary results.
                        retValue = false;
                    }
                }
                bitPattern <<= 1;
            }

            // Second pass: T0-only analysis for the bursts PvT or ORFS need that the first pass
            // skipped.
            if (onlyPferBurst != 0)
            {
                for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
                {
                    // onlyPferBurst is shifted right at every step, so bit 0 refers to the current
                    // burstIndex.
                    if ((onlyPferBurst & 1) != 0)
                    {
                        int readIndex = sweepIndex * MAX_NUM_OF_BURSTS + burstIndex;
                        m_IqAcqDataFloat.CopyTo(m_IqAcqDataBebop, m_EachBurstMeasStart[readIndex] * 2, 0, m_BurstLengthInSample * 2, true);
                        // t0CalcOnly asks the handler for T0 alone.
                        m_EachDataValid[burstIndex] = DoBebopProcessPfer(true);
                        if (m_EachDataValid[burstIndex])
                        {
                            double tempT0Offsete;
                            lock (m_bebopResultLock)
                            {
                                tempT0Offsete = m_PferLastT0OffsetTime;
                            }
                            // The same half-symbol shift as in the first pass.
                            tempT0Offsete += 0.5 * m_sampleRate / SymbolRate;
                            tempT0Total += tempT0Offsete;
                            m_EachT0OffsetRaw[readIndex] = tempT0Offsete;
                            validDataCount++;
                        }
                        else
                        {
                            retValue = false;
                        }
                    }
                    onlyPferBurst = onlyPferBurst >> 1;
                }
            }

            // Bursts without a T0, whether failed or never analysed, get the mean T0 of the valid
            // ones, or DEFAULT_T0 in samples when none succeeded, so PvT and ORFS still have a
            // window position.
            if (validDataCount != numOfBursts)
            {
                double tempT0 = 0;
                if (validDataCount != 0)
                {
                    tempT0 = tempT0Total / validDataCount;
                }
                else
                {
                    tempT0 = DEFAULT_T0 / m_sampleInterval;
                }

                for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
                {
                    if (m_EachDataValid[burstIndex] == false)
                    {
                        int readIndex = sweepIndex * MAX_NUM_OF_BURSTS + burstIndex;
                        m_EachT0OffsetRaw[readIndex] = tempT0;
                    }
                }
            }

            // Summary results are published only when every analysed burst succeeded; otherwise
            // the markers from PferAndEdgeClearResults remain.
            if (retValue)
            {
                PferAvgRmsPhaseError[sweepIndex] = tempRmsPE;
                PferAvgPeakPhaseError[sweepIndex] = tempPkPE;
                PferAvgPeakPhaseSymbol[sweepIndex] = tempPkPS;
                PferAvgFrequencyError[sweepIndex] = tempFE;
                PferAvgIqOffset[sweepIndex] = tempIQOffset;
                PferAvgT0Offset[sweepIndex] = tempT0Offset;
                PferMaxRmsPhaseError[sweepIndex] = tempMaxRmsPE;
                PferMaxPeakPhaseError[sweepIndex] = tempMaxPkPE;
                PferMaxPeakPhaseSymbol[sweepIndex] = tempMaxPkPS;
                PferMaxFrequencyError[sweepIndex] = tempMaxFE;
                PferMaxIqOffset[sweepIndex] = tempMaxIQOffset;
                PferMaxT0Offset[sweepIndex] = tempMaxT0Offset;
                PferTSC[sweepIndex] = tempTSC;
            }
            return retValue;
        }

        private bool DoBebopProcessPfer(bool t0CalcOnly)
        {
            // Reset before the run, so false is returned unless OnBebopDonePfer reports success.
            m_BebopResult = false;

            //configure bebop settings for compact meas
            if (m_firstBurst)
            {
                //Common
                double samplingFrequency = 1 / m_sampleInterval;
                double symbolRate = (double)(m_Variables[NameStrings.SymbolRate].Value);

                m_BebopPfer.Variables[NameStrings.FlexModulationFormat].Value
                    = m_Variables[NameStrings.FlexModulationFormat].Value;
                // The Pfer handler takes the sample rate, symbol rate and IF frequency as float.
                m_BebopPfer.Variables["samplingFrequency"].Value = (float)samplingFrequency;
                m_BebopPfer.Variables["symbolRate"].Value = (float)symbolRate;
                double ifFrequency = (double)(m_Variables[NameStrings.IfFrequency].Value);
                // demod center is on fixed IF frequency.
                m_BebopPfer.Variables["ifFrequency"].Value = (float)ifFrequency;
                m_BebopPfer.Variables[NameStrings.AutoSync].Value = m_Variables[NameStrings.AutoSync].Value;
                m_BebopPfer.Variables[NameStrings.CarrierMode].Value = m_Variables[NameStrings.CarrierMode].Value;
                m_BebopPfer.Variables["syncMode"].Value = m_Variables[NameStrings.SyncMode].Value;
                m_BebopPfer.Variables[NameStrings.BurstAlignGsmHalfBitOffsetFlag].Value = m_Variables[NameStrings.BurstAlignGsmHalfBitOffsetFlag].Value;
                m_BebopPfer.Variables[NameStrings.DemodBitsComputeFlag].Value = m_Variables[NameStrings.DemodBitsComputeFlag].Value;
                m_BebopPfer.Variables[NameStrings.IqConstellationComputeFlag].Value = m_Variables[NameStrings.IqConstellationComputeFlag].Value;
                m_BebopPfer.Variables[NameStrings.IqOffsetComputeFlag].Value = m_Variables[NameStrings.IqOffsetComputeFlag].Value;
                m_BebopPfer.Variables["spectralInversionFlag"].Value = m_Variables[NameStrings.SpectralInversionFlag].Value;
                // The time slot number is sent as 0, whatever the TimeSlotNo property holds.
                m_BebopPfer.Variables[NameStrings.TimeSlotNo].Value =0;
                m_BebopPfer.Variables[NameStrings.TimeSlotOnFlag].Value = m_Variables[NameStrings.TimeSlotOnFlag].Value;
                m_BebopPfer.Variables[NameStrings.TimeSlotType].Value = m_Variables[NameStrings.TimeSlotType].Value;
                m_BebopPfer.Variables[NameStrings.PreTriggerPoints].Value = m_Variables[NameStrings.PreTriggerPoints].Value;
                m_BebopPfer.Variables["multiCarrierTolerantFilterOnFlag"].Value = m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value;
                // The configuration is copied once per sweep; later bursts change only the T0 flag
                // and the input data.
                m_firstBurst = false;
            }

            // Especially only for Pfer. Of course this parameter doesnt' exist for Edge handler.
            m_BebopPfer.Variables[NameStrings.T0OnlyComputeFlag].Value = t0CalcOnly;

            // The same slice buffer serves every burst; the caller copies the burst into it before
            // each call.
            m_BebopPfer.Variables["InputData"].Value = m_IqAcqDataBebop;

            // An abort skips the handler and reports failure.
            if (m_Aborted)
            {
                return false;
            }
            else
            {
                // m_BebopResult is read as soon as Execute returns, so OnBebopDonePfer must have
                // set it by then.
                m_BebopPfer.Execute();
            }
            return m_BebopResult;
        }

        /// <summary>
        /// bebop completed event handler
        /// If completed successfully then store its results into
        /// slall measurement model variables[EachAcq*].Value and post complete event.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        private void OnBebopDonePfer(Object source, EventArgs args)
        {
            // Error codes 1000 to 1003 mean the handler produced no usable result. Any other code
            // goes on to the result transfer and its T0 check.
            bool syncFailDetectedFlag = IsSyncFailDetectedPfer();
            if (syncFailDetectedFlag)
            {
                m_BebopResult = false;
                if (m_BebopPfer.Error == 1000) // Valid IQ data is not captured.
                {
                    // Each status bit is added once per run. The first BurstNotFound also requests
                    // the trigger-delay advisory.
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.BurstNotFound))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.BurstNotFound, "");
                        PostAdvisoryMessageOfTriggerDelay();
                    }
                }
                else if (m_BebopPfer.Error == 1001 || m_BebopPfer.Error == 1002 || m_BebopPfer.Error == 1003) // Success got IQ data, but interpolator failed.
                {
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.SyncError))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.SyncError, "");
                    }
                }
            }
            else
            {
                //transfer bebop results to cgsm results.
                m_BebopResult = TransferBebopResultsPfer();
                // A T0 outside the allowed window is reported as SyncError too.
                if (!m_BebopResult)
                {
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.SyncError))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.SyncError, "");
                    }
                }
            }
        }

        private bool TransferBebopResultsPfer()
        {
            // Bebop has passed the 16 bit integer results.
            //We should convert an integer number to real number if It must have some information,
            //because GSM acceptance tests have easy pass or fail dicision scheme with 16 bit integer accuracy.
            //For Integer type of results, remember -1 means invalid value.
            int syncMode = this.SyncMode;
            // All last-value fields change together under the lock, so a reader holding the same
            // lock sees one burst's values.
            lock (m_bebopResultLock)
            {
                m_PferLastRmsPhaseError = m_BebopPfer.RmsPhaseError;
                m_PferLastPeakPhaseError = m_BebopPfer.PeakPhaseError;
                // The peak phase position is converted as position / 10 + 0.5, so 235 becomes
                // 24.0.
                float peakPhasePosInSample = (float)m_BebopPfer.PeakPhasePosition;
                m_PferLastPeakPhaseSymbol = (peakPhasePosInSample / 10) + 0.5;
                m_PferLastFrequencyError = m_BebopPfer.FrequencyError;
                m_PferLastIqOffset = m_BebopPfer.IqOffset;
                m_PferLastT0OffsetTime = m_BebopPfer.T0OffsetPoints;
                m_PferLastTSC = m_BebopPfer.DetectedTsc;
                // With SyncMode 1 no TSC is reported. Otherwise 0 to 7 pass through, 8 becomes 10,
                // 9 becomes 20, and anything else becomes the invalid marker.
                if (syncMode == 1)
                {
                    m_PferLastTSC = INVALID_RESULT_INTVALUE;
                }
                else if (!(m_PferLastTSC >= 0 && m_PferLastTSC <= 7))
                {
                    if (m_PferLastTSC == 8)//No training sequence detected.
                    {
                        m_PferLastTSC = 10;
                    }
                    else if( m_PferLastTSC == 9)
                    {// Multiple sequences detected, with valid phase errors only; and no unique sequence to latch to.
                        m_PferLastTSC = 20;
                    }
                    else
                    {
                        m_PferLastTSC = INVALID_RESULT_INTVALUE;
                    }
                }
            }
            Boolean returnResult = true;
            //calc peak location
            double MAX_T0_deviation_permits_time = 7.211538461538465E-05;
            // T0 has to lie within about 72 µs of the slice centre, half of SINGLE_CAPTURE_TIME or
            // 480.8 µs. Example: T0 1500 samples at 0.25 µs is 375 µs, 105.8 µs from the centre,
            // so the burst fails.
            double t0OffsetTime =  Math.Abs(SINGLE_CAPTURE_TIME / 2.0 - m_PferLastT0OffsetTime * this.m_sampleInterval); 
            if (t0OffsetTime > MAX_T0_deviation_permits_time)
            {
                returnResult = false;
            }
            return returnResult;
        }


        private bool IsSyncFailDetectedPfer()
        {
            // Codes 1000 to 1003 count as sync failures for the Pfer handler.
            if (m_BebopPfer.Error == 1000 || m_BebopPfer.Error == 1001 || m_BebopPfer.Error == 1002 || m_BebopPfer.Error == 1003)
            {
                return true;
            }
            return false;
        }


        private bool DoMeasLoopEdge(int sweepIndex)
        {
            bool retValue = true;
            // Same structure as DoMeasLoopPfer, driving the EDGE handler and its result set; this
            // resets the per-sweep configuration copy.
            m_firstBurst = true;

            double tempEvm95th = INVALID_RESULT_VALUE;
            double tempEvmRms = INVALID_RESULT_VALUE;
            double tempEvmRmsMax = INVALID_RESULT_VALUE;
            double tempEvmPeak = INVALID_RESULT_VALUE;
            double tempEvmPeakMax = INVALID_RESULT_VALUE;
            double tempMagErr = INVALID_RESULT_VALUE;
            double tempMagErrMax = INVALID_RESULT_VALUE;
            double tempMagPeak = INVALID_RESULT_VALUE;
            double tempMagPeakMax = INVALID_RESULT_VALUE;
            // Phase quantities start with the frequency invalid marker, which matches
            // PferAndEdgeClearResults.
            double tempPhaseErr = INVALID_FREQ_VALUE;
            double tempPhaseErrMax = INVALID_FREQ_VALUE;
            double tempPhasePeak = INVALID_FREQ_VALUE;
            double tempPhasePeakMax = INVALID_FREQ_VALUE;
            double tempFreqErr = INVALID_FREQ_VALUE;
            double tempFreqErrMax = INVALID_FREQ_VALUE;
            double tempIqOffset = INVALID_RESULT_VALUE;
            double tempAmpDroop = INVALID_RESULT_VALUE;
            double tempT0Offset = INVALID_RESULT_VALUE;
            double tempAmpmOffset = INVALID_RESULT_VALUE;
            int tempEvmPeakSym = INVALID_RESULT_INTVALUE;
            int tempTSC = INVALID_RESULT_INTVALUE;

            double tempT0Total = 0.0;

            int validDataCount = 0;

            //clear result
            Array.Clear(m_EachDataValid, 0, m_EachDataValid.Length);

            //get bitmaps for each sweep (0:nothing 1:everything)
            int tempEdgeMeasBurst = (BebopStateActive) ? EdgeTestBitMap : 0;
            int tempMeasBurst = (PvtStateActive) ? PvTBitMap[0] | PvTBitMapBackup[0] |
                                                   PvTBitMap[1] | PvTBitMapBackup[1]
                                                 : 0;
            tempMeasBurst |= (OrfsStateActive) ? ORFSBitMap : 0;
            int bothMeasBurst = tempEdgeMeasBurst & tempMeasBurst;
            // Bursts that PvT or ORFS need but EDGE analysis skipped get a T0-only pass below.
            int onlyEdgeBurst = tempMeasBurst ^ bothMeasBurst;

            int numOfBursts = NumOfBursts;
            int bitPattern = 1;
            for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
            {
                int readIndex = sweepIndex * MAX_NUM_OF_BURSTS + burstIndex;
                if ((tempEdgeMeasBurst & bitPattern) != 0)
                {
                    //note that sliced data is stored in the top portion of iqAcqeDataFloat at GetPhysicsResults,
                    m_IqAcqDataFloat.CopyTo(m_IqAcqDataBebop, m_EachBurstMeasStart[readIndex] * 2, 0, m_BurstLengthInSample * 2, true);

                    // Full EDGE analysis of this slice.
                    m_EachDataValid[burstIndex] = DoBebopProcessEdge(false);

                    //for Edge each results
                    if (m_EachDataValid[burstIndex])
                    {
                        double tempEvm95thEach;
                        double tempEvmRmsEach;
                        double tempEvmPeakEach;
                        double tempMagErrEach;
                        double tempMagPeakEach;
                        double tempPhaseErrEach;
                        double tempPhasePeakEach;
                        double tempFreqErrEach;
                        double tempIqOffsetEach;
                        double tempAmpDroopEach;
                        double tempT0OffsetEach;
                        double tempAmpmOffsetEach;
                        int tempEvmPeakSymEach;
                        int tempTSCEach;

                        lock (m_bebopResultLock)
                        {
                            tempEvm95thEach = m_EdgeLastNinetyFifthPercentileEVM;
                            tempEvmRmsEach = m_EdgeLastSymbolRmsEVM;
                            tempMagErrEach = m_EdgeLastSymbolRmsMagnitudeError;
                            tempPhaseErrEach = m_EdgeLastSymbolRmsPhaseError;
                            tempFreqErrEach = m_EdgeLastSymbolRmsFrequencyError;
                            tempEvmPeakEach = m_EdgeLastSymbolPeakEVM;
                            tempEvmPeakSymEach = m_EdgeLastSymbolPeakEVMIndex;
                            // Peak magnitude and peak phase errors are stored as absolute values.
                            tempMagPeakEach = Math.Abs(m_EdgeLastSymbolPeakMagnitudeError);
                            tempPhasePeakEach = Math.Abs(m_EdgeLastSymbolPeakPhaseError);
                            tempIqOffsetEach = m_EdgeLastSymbolIQOffset;
                            // Droop over the burst is the per-symbol rate times 142, so 0.001
                            // becomes 0.142.
                            tempAmpDroopEach = m_EdgeLastSymbolDroopRate * EDGE_TOTAL_SYMBOL;
                            tempAmpmOffsetEach = m_EdgeLastAmPmTimeSkewInSymbols;
                            tempT0OffsetEach = m_EdgeLastT0OffsetTime;
                            tempTSCEach = m_EdgeLastTSC;
                        }

                        // Unlike the Pfer path, the raw EDGE T0 is stored without a half-symbol
                        // shift; the half symbol is instead subtracted from the residue in time
                        // below.
                        tempT0Total += tempT0OffsetEach;

                        m_EachT0OffsetRaw[readIndex] = tempT0OffsetEach;
                        // Residue adjust
                        double tempEachResidue = (tempT0OffsetEach + m_EachMeasResidue[readIndex]) * m_sampleInterval
                                                 - HALF_MARGIN - 0.5 / SymbolRate + m_groupDelayAdjust; // half symbol offset should be removed
                        // Only the first sweep subtracts the trigger interpolator time.
                        if (sweepIndex == 0)
                        {
                            tempEachResidue -= TriggerInterpolatorTimeSr;
                        }
                        m_EachTSC[readIndex] = tempTSCEach;

                        //for plotting
                        m_EachEdgeEvm95th[readIndex] = tempEvm95thEach;
                        m_EachEdgeEvmRms[readIndex] = tempEvmRmsEach;
                        m_EachEdgeEvmPeak[readIndex] = tempEvmPeakEach;
                        m_EachEdgeMagErr[readIndex] = tempMagErrEach;
                        m_EachEdgeMagPeak[readIndex] = tempMagPeakEach;
                        m_EachEdgePhaseErr[readIndex] = tempPhaseErrEach;
                        m_EachEdgePhasePeak[readIndex] = tempPhasePeakEach;
                        m_EachEdgeFreqErr[readIndex] = tempFreqErrEach;
                        m_EachEdgeAmpDroop[readIndex] = tempAmpDroopEach;
                        m_EachEdgeAMPMOffset[readIndex] = tempAmpmOffsetEach;
                        m_EachEdgeEvmPeakSym[readIndex] = tempEvmPeakSymEach;
                        m_EachIqOffset[readIndex] = tempIqOffsetEach;
                        m_EachT0Offset[readIndex] = tempEachResidue;

                        //Averaging
                        if (validDataCount > 0)
                        {
                            // Maxima over the bursts. The peak EVM symbol follows the burst with
                            // the largest peak EVM.
                            if (tempEvmRmsMax < tempEvmRmsEach) tempEvmRmsMax = tempEvmRmsEach;
                            if (tempEvmPeakMax < tempEvmPeakEach)
                            {
                                tempEvmPeakMax = tempEvmPeakEach;
                                tempEvmPeakSym = tempEvmPeakSymEach;
                            }
                            if (tempMagErrMax < tempMagErrEach) tempMagErrMax = tempMagErrEach;
                            if (tempMagPeakMax < tempMagPeakEach) tempMagPeakMax = tempMagPeakEach;
                            if (tempPhaseErrMax < tempPhaseErrEach) tempPhaseErrMax = tempPhaseErrEach;
                            if (tempPhasePeakMax < tempPhasePeakEach) tempPhasePeakMax = tempPhasePeakEach;
                            // The frequency error maximum is chosen by magnitude and keeps its
                            // sign.
                            if (Math.Abs(tempFreqErrMax) < Math.Abs(tempFreqErrEach))
                                tempFreqErrMax = tempFreqErrEach;

                            // Running means, with each valid burst weighted equally.
                            int avgDenom = validDataCount + 1;
                            tempEvm95th = (tempEvm95th * validDataCount + tempEvm95thEach) / avgDenom;
                            tempEvmRms = (tempEvmRms * validDataCount + tempEvmRmsEach) / avgDenom;
                            tempEvmPeak = (tempEvmPeak * validDataCount + tempEvmPeakEach) / avgDenom;
                            tempMagErr = (tempMagErr * validDataCount + tempMagErrEach) / avgDenom;
                            tempMagPeak = (tempMagPeak * validDataCount + tempMagPeakEach) / avgDenom;
                            tempPhaseErr = (tempPhaseErr * validDataCount + tempPhaseErrEach) / avgDenom;
                            tempPhasePeak = (tempPhasePeak * validDataCount + tempPhasePeakEach) / avgDenom;
                            tempFreqErr = (tempFreqErr * validDataCount + tempFreqErrEach) / avgDenom;
                            tempAmpDroop = (tempAmpDroop * validDataCount + tempAmpDroopEach) / avgDenom;
                            tempT0Offset = (tempT0Offset * validDataCount + tempEachResidue) / avgDenom;
                            tempAmpmOffset = (tempAmpmOffset * validDataCount + tempAmpmOffsetEach) / avgDenom;

                            // average power IQ offset with tempRFEPower
                            double tempLinerIQOffset = ConvertDbmToLinear(tempIqOffset);
                            // IQ offset is averaged in linear power, as in the Pfer path.
                            double tempEachLinerIQOffset = ConvertDbmToLinear(tempIqOffsetEach);
                            tempLinerIQOffset = (tempLinerIQOffset * validDataCount + tempEachLinerIQOffset)
                                                / avgDenom;
                            tempIqOffset = ConvertLinearToDbm(tempLinerIQOffset);
                        }
                        else
                        {
                            // The first valid burst seeds every value.
                            tempEvm95th = tempEvm95thEach;
                            tempEvmRms = tempEvmRmsEach;
                            tempEvmRmsMax = tempEvmRmsEach;
                            tempEvmPeak = tempEvmPeakEach;
                            tempEvmPeakMax = tempEvmPeakEach;
                            tempMagErr = tempMagErrEach;
                            tempMagErrMax = tempMagErrEach;
                            tempMagPeak = tempMagPeakEach;
                            tempMagPeakMax = tempMagPeakEach;
                            tempPhaseErr = tempPhaseErrEach;
                            tempPhaseErrMax = tempPhaseErrEach;
                            tempPhasePeak = tempPhasePeakEach;
                            tempPhasePeakMax = tempPhasePeakEach;
                            tempFreqErr = tempFreqErrEach;
                            tempFreqErrMax = tempFreqErrEach;
                            tempIqOffset = tempIqOffsetEach;
                            tempAmpDroop = tempAmpDroopEach;
                            tempT0Offset = tempEachResidue;
                            tempAmpmOffset = tempAmpmOffsetEach;
                            tempEvmPeakSym = tempEvmPeakSymEach;
                        }

                        // TSC of the last valid burst.
                        tempTSC = tempTSCEach;
                        validDataCount++;
                    }
                    else
                    {
                        // Any failure withholds the sweep's summary results.
                        retValue = false;
                    }
                }
                bitPattern <<= 1;
            }

            // T0-only pass for the remaining PvT or ORFS bursts.
            if (onlyEdgeBurst != 0)
            {
                for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
                {
                    if ((onlyEdgeBurst & 1) != 0)
                    {
                        int readIndex = sweepIndex * MAX_NUM_OF_BURSTS + burstIndex;
                        m_IqAcqDataFloat.CopyTo(m_IqAcqDataBebop, m_EachBurstMeasStart[readIndex] * 2, 0, m_BurstLengthInSample * 2, true);
                        // With true, fastT0ModeFlag asks the handler for T0 only.
                        m_EachDataValid[burstIndex] = DoBebopProcessEdge(true);
                        if (m_EachDataValid[burstIndex])
                        {
                            double tempT0OffsetEach;
                            lock (m_bebopResultLock)
                            {
                                tempT0OffsetEach = m_EdgeLastT0OffsetTime;
                            }
                            tempT0Total += tempT0OffsetEach;
                            m_EachT0OffsetRaw[readIndex] = tempT0OffsetEach;
                            validDataCount++;
                        }
                        else
                        {
                            retValue = false;
                        }
                    }
                    onlyEdgeBurst = onlyEdgeBurst >> 1;
                }
            }

            // Missing T0 values are filled with the mean of the valid ones, or with DEFAULT_T0 in
            // samples when none succeeded.
            if (validDataCount != numOfBursts)
            {
                double tempT0 = 0;
                if (validDataCount != 0)
                {
                    tempT0 = tempT0Total / validDataCount;
                }
                else
                {
                    tempT0 = DEFAULT_T0 / m_sampleInterval;
                }

                for (int burstIndex = 0; burstIndex < numOfBursts; burstIndex++)
                {
                    if (m_EachDataValid[burstIndex] == false)
                    {
                        int readIndex = sweepIndex * MAX_NUM_OF_BURSTS + burstIndex;
                        m_EachT0OffsetRaw[readIndex] = tempT0;
                    }
                }
            }

            // Published only when all analysed bursts succeeded.
            if (retValue)
            {
                EdgeEvm95th[sweepIndex] = tempEvm95th;
                EdgeEvmRms[sweepIndex] = tempEvmRms;
                EdgeEvmRmsMax[sweepIndex] = tempEvmRmsMax;
                EdgeEvmPeak[sweepIndex] = tempEvmPeak;
                EdgeEvmPeakMax[sweepIndex] = tempEvmPeakMax;
                EdgeMagErr[sweepIndex] = tempMagErr;
                EdgeMagErrMax[sweepIndex] = tempMagErrMax;
                EdgeMagPeak[sweepIndex] = tempMagPeak;
                EdgeMagPeakMax[sweepIndex] = tempMagPeakMax;
                EdgePhaseErr[sweepIndex] = tempPhaseErr;
                EdgePhaseErrMax[sweepIndex] = tempPhaseErrMax;
                EdgePhasePeak[sweepIndex] = tempPhasePeak;
                EdgePhasePeakMax[sweepIndex] = tempPhasePeakMax;
                EdgeFreqErr[sweepIndex] = tempFreqErr;
                EdgeFreqErrMax[sweepIndex] = tempFreqErrMax;
                EdgeIqOffset[sweepIndex] = tempIqOffset;
                EdgeAmpDroop[sweepIndex] = tempAmpDroop;
                EdgeT0Offset[sweepIndex] = tempT0Offset;
                EdgeAMPMOffset[sweepIndex] = tempAmpmOffset;
                EdgeEvmPeakSym[sweepIndex] = tempEvmPeakSym;
                EdgeTSC[sweepIndex] = tempTSC;
            }
            return retValue;
        }

        private bool DoBebopProcessEdge(bool t0CalcOnly)
        {
            // Reset so that a failed or missing completion reports false.
            m_BebopResult = false;

            //configure bebop settings for compact meas
            if (m_firstBurst)
            {
                double samplingFrequency = 1 / m_sampleInterval;
                double symbolRate = (double)(m_Variables[NameStrings.SymbolRate].Value);

                // Unlike the Pfer handler, the EDGE handler takes the rates as double.
                m_BebopEdge.Variables["samplingFrequency"].Value = samplingFrequency;
                m_BebopEdge.Variables["symbolRate"].Value = symbolRate;
                // Fixed analysis settings passed on the first burst of each sweep.
                m_BebopEdge.Variables["samplesPerSymbol"].Value = 4;
                m_BebopEdge.Variables["stateCodeWordBitV"].Value = new bool[1];
                m_BebopEdge.Variables["multiCarrierTolerantFilterOnFlag"].Value = m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value;
                m_BebopEdge.Variables["useDefaultGrayCodeWords"].Value = false;
                m_BebopEdge.Variables["ampmCurveFitOrder"].Value = 7;
                m_BebopEdge.Variables["gatedAnalysisFlag"].Value = false;
                m_BebopEdge.Variables["codeWordLength"].Value = 2;
                // SlotSyncMode and ManualSlotIndex are sent as 0 here, whatever their properties
                // hold.
                m_BebopEdge.Variables[NameStrings.SlotSyncMode].Value = 0;
                m_BebopEdge.Variables["spectralInversionFlag"].Value = m_Variables[NameStrings.SpectralInversionFlag].Value;
                m_BebopEdge.Variables[NameStrings.ManualTscIndex].Value = m_Variables[NameStrings.ManualTscIndex].Value;
                m_BebopEdge.Variables["useClientCodeWords"].Value = false;
                m_BebopEdge.Variables["derivedSpecFlag"].Value = false;
                m_BebopEdge.Variables["syncMode"].Value = m_Variables[NameStrings.SyncMode].Value;
                m_BebopEdge.Variables[NameStrings.CompensatePolarTimeSkew].Value = m_Variables[NameStrings.CompensatePolarTimeSkew].Value;
                m_BebopEdge.Variables[NameStrings.ManualSlotIndex].Value = 0;
                m_BebopEdge.Variables[NameStrings.ManualSymbolDelay].Value = m_Variables[NameStrings.ManualSymbolDelay].Value;
                m_BebopEdge.Variables["onePortNAMode"].Value = 0;
                m_BebopEdge.Variables[NameStrings.TscSyncMode].Value = m_Variables[NameStrings.TscSyncMode].Value;
                m_BebopEdge.Variables["mAryModemPhaseOffset"].Value = 0.0;
                m_BebopEdge.Variables["amamCurveFitOrder"].Value = 7;
                m_BebopEdge.Variables["burstThresholdInDB"].Value = -30.0;
                m_BebopEdge.Variables["leastSignificantBitFirst"].Value = false;
                m_BebopEdge.Variables["iqVectorRatio"].Value = (float)1.0;
                m_BebopEdge.Variables[NameStrings.CompensateDroop].Value = m_Variables[NameStrings.CompensateDroop].Value;
                m_BebopEdge.Variables["demodOscDLSlotFlag"].Value = false;
                // The remaining bursts of the sweep reuse this configuration.
                m_firstBurst = false;
            }

            // Bebop does not have such a parameter for real-time scpi, but simply have t0only.
            m_BebopEdge.Variables["fastT0ModeFlag"].Value = t0CalcOnly;
            // Input is the shared slice buffer, refilled by the caller for each burst.
            m_BebopEdge.Variables["Data"].Value = m_IqAcqDataBebop;

            if (m_Aborted)
            {
                return false;
            }
            else
            {
                // ExecuteTask is called directly and m_BebopResult is read right after it returns,
                // so OnBebopDoneEdge must have run by then.
                m_BebopEdge.ExecuteTask();
            }
            return m_BebopResult;
        }

        private void OnBebopDoneEdge(Object source, EventArgs args)
        {
            // The EDGE handler counts codes 1000 to 1004 as sync failures.
            bool syncFailDetectedFlag = IsSyncFailDetectedEdge();
            if (syncFailDetectedFlag)
            {
                m_BebopResult = false;
                if (m_BebopEdge.Error == 1000) // Valid data is not captured.
                {
                    // BurstNotFound is added once per run; on this path no advisory is posted for
                    // it.
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.BurstNotFound))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.BurstNotFound, "");
                    }
                }
                else if (m_BebopEdge.Error == 1001 || m_BebopEdge.Error == 1002 || m_BebopEdge.Error == 1003 || m_BebopEdge.Error == 1004) // Success got IQ data, but interpolator failed.
                {
                    // The first SyncError caused by a failed sync also requests the trigger-delay
                    // advisory.
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.SyncError))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.SyncError, "");
                        PostAdvisoryMessageOfTriggerDelay();
                    }
                }
            }
            else
            {
                //transfer bebop results to cgsm results.
                m_BebopResult = TransferBebopResultsEdge();
                // A failed T0 check also counts as SyncError.
                if (!m_BebopResult)
                {
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.SyncError))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.SyncError, "");
                    }
                }
            }
        }

        private void PostAdvisoryMessageOfTriggerDelay()
        {
            double tempMeasOffset = MeasOffset;
            // The total delay is TriggerDelay plus MeasOffset.
            double absTotalTrigDelay = Math.Abs(TriggerDelay + tempMeasOffset);
            // Posted only for RF burst triggering when the total delay exceeds 40 µs, MeasOffset
            // is below 0.000576923076923077 s, and none has been posted since SetupTask. Example:
            // TriggerDelay -100 µs with MeasOffset 0 gives 100 µs, so it is posted.
            if ((TriggerSource == PhysicsEnums.TriggerSource.RFBurst) && (absTotalTrigDelay > 40e-6)
                && (tempMeasOffset < 0.000576923076923077) && (!_isErrorMessagePosted))
            {
                _isErrorMessagePosted = true;//To send this meesage once.
                IMessageService msgService =
                    InstrumentServiceProvider.GetService<IMessageService>();
                // The suggested value is the negated MeasOffset in microseconds; a MeasOffset of
                // 20 µs suggests -20.
                msgService.PostAdvisoryMsg("Adjust RF Burst Trigger Delay (" + (-tempMeasOffset*1e6).ToString() + "us is suggested)");
            }
        }

        private bool TransferBebopResultsEdge()
        {
            // All last-value fields are updated together under the lock that DoMeasLoopEdge reads
            // with.
            lock (m_bebopResultLock)
            {
                m_EdgeLastNinetyFifthPercentileEVM = m_BebopEdge.NinetyFifthPercentileEVM;
                m_EdgeLastSymbolRmsEVM = m_BebopEdge.SymbolRmsEVM;
                m_EdgeLastSymbolRmsMagnitudeError = m_BebopEdge.SymbolRmsMagnitudeError;
                m_EdgeLastSymbolRmsPhaseError = m_BebopEdge.SymbolRmsPhaseError;
                m_EdgeLastSymbolRmsFrequencyError = m_BebopEdge.SymbolRmsFrequencyError;
                m_EdgeLastSymbolPeakEVM = m_BebopEdge.SymbolPeakEVM;
                m_EdgeLastSymbolPeakEVMIndex = m_BebopEdge.SymbolPeakEVMIndex;
                m_EdgeLastSymbolPeakMagnitudeError = m_BebopEdge.SymbolPeakMagnitudeError;
                m_EdgeLastSymbolPeakPhaseError = m_BebopEdge.SymbolPeakPhaseError;
                m_EdgeLastSymbolIQOffset = m_BebopEdge.SymbolIQOffset;
                m_EdgeLastSymbolDroopRate = m_BebopEdge.SymbolDroopRate;
                m_EdgeLastT0OffsetTime = m_BebopEdge.GSMT0;
                m_EdgeLastTSC = m_BebopEdge.TSC;
                // TSC values outside 0-7 become the invalid marker; there is no mapping for 8 or 9
                // here.
                if ((m_EdgeLastTSC < 0) || (m_EdgeLastTSC > 7))
                {
                    m_EdgeLastTSC = INVALID_RESULT_INTVALUE;
                }
                m_EdgeLastAmPmTimeSkewInSymbols = m_BebopEdge.AmpmTimeSkewInSymbols;
            }

            bool retValue = true;
            double MAX_T0_deviation_permits_time = 7.211538461538465E-05;
            // Same window as the Pfer check: T0 within about 72 µs of the slice centre.
            double t0OffsetTime = Math.Abs(SINGLE_CAPTURE_TIME / 2.0 - m_EdgeLastT0OffsetTime * this.m_sampleInterval);
            // NaN fails every comparison, so it is tested explicitly; otherwise a NaN T0 would
            // pass the range test.
            if (Double.IsNaN(m_EdgeLastT0OffsetTime) || t0OffsetTime > MAX_T0_deviation_permits_time)
            {
                retValue = false;
                return retValue;
            }
            return retValue;
        }


        private bool IsSyncFailDetectedEdge()
        {
            if (m_BebopEdge.Error == 1000 || m_BebopEdge.Error == 1001 || m_BebopEdge.Error == 1002 || m_BebopEdge.Error == 1003 || m_BebopEdge.Error == 1004)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Convert I and Q to its Magnitude squared.
        /// </summary>
        /// <param name="inputIQ"></param>
        /// <param name="outputMagSqr"></param>
        private void ConvertToMagSqr(ArraySegmentEx<float> inputIQ, ArraySegmentEx<float> outputMagSqr)
        {
            // One output value per I/Q pair: 8000 floats give 4000 values.
            int inputTraceLength = inputIQ.Length / 2;
            // The output is resized only when its length differs.
            if (outputMagSqr.Length != inputTraceLength)
            {
                outputMagSqr.Resize(inputTraceLength);
            }
            // Works on the inner arrays directly, starting at each segment's InnerLowerBound.
            float[] inputIQArray = inputIQ.InnerArray();
            float[] outputMagSqrArray = outputMagSqr.InnerArray();
            // The peak starts at 0, so an all-zero capture reports 0.
            float tempMaxRfEnvPower = 0f;
            int iqArrayPointer = inputIQ.InnerLowerBound;
            for (int ii = outputMagSqr.InnerLowerBound;
                ii < outputMagSqr.InnerLowerBound + inputTraceLength;
                ii++)
            {
                float tempIData = inputIQArray[iqArrayPointer++];
                float tempQData = inputIQArray[iqArrayPointer++];
                float tempMagSqr = tempIData * tempIData + tempQData * tempQData;
                if (tempMaxRfEnvPower < tempMagSqr) tempMaxRfEnvPower = tempMagSqr;
                outputMagSqrArray[ii] = tempMagSqr;
            }

            // Peak magnitude squared of the whole capture.
            m_Variables["MaxRfEnvPower"].Value = (double)(tempMaxRfEnvPower);
        }

        /// <summary>
        /// Calcurate average magnitude-squared power of useful part of each burst.
        /// </summary>
        private void doPvtProcess(int sweepIndex, int burstIndex, double t0InSample)
        {

            // Useful-part duration for the burst type chosen from TimeSlotType.
            double tempUsefulTime = GsmDefs.BurstTimes[GetGsmBurstTypeIndex(TimeSlotType)].UsefulTime;
            // Window of that duration centred on T0. At 2 MHz a 0.0005 s useful time spans 500
            // samples each side, so T0 1923 gives 1423 to 2423.
            int tempStartPoint = (int)Math.Round(t0InSample
                                       + (-tempUsefulTime * 0.5) * m_sampleRate);
            int tempStopPoint = (int)Math.Round(t0InSample
                                                + (tempUsefulTime * 0.5) * m_sampleRate);

            //sampling times lies here.
            double tempRFEnvelopePower = CalculateAvgMagSqrOfUsefulPart(m_EntireMagSqr, tempStartPoint, tempStopPoint);
            // Stored per burst at sweepIndex * MAX_NUM_OF_BURSTS + burstIndex.
            m_EachUsefulPartPwr[sweepIndex * MAX_NUM_OF_BURSTS + burstIndex] = tempRFEnvelopePower;
        }
        private double CalculateAvgMagSqrOfUsefulPart(ArraySegmentEx<float> magSqArray, int startPoint, int stopPoint)
        {
            // Out-of-range ends are clamped and logged; a window lying wholly outside the array
            // returns 0.
            if (startPoint < 0)
            {
                startPoint = 0;
                MessageLogger.Instance.Publish("Cgsm.CalculateAvgMagSqrOfUsefulPart",
                    EventLogEntryType.Error, "OutOfArray range");
            }
            else if (startPoint >= magSqArray.Length)
            {
                MessageLogger.Instance.Publish("Cgsm.CalculateAvgMagSqrOfUsefulPart",
                    EventLogEntryType.Error, "OutOfArray range");
                return 0.0;
            }
            if (stopPoint < 0)
            {
                MessageLogger.Instance.Publish("Cgsm.CalculateAvgMagSqrOfUsefulPart",
                    EventLogEntryType.Error, "OutOfArray range");
                return 0.0;
            }
            else if (stopPoint >= magSqArray.Length)
            {
                stopPoint = magSqArray.Length - 1;
                MessageLogger.Instance.Publish("Cgsm.CalculateAvgMagSqrOfUsefulPart",
                    EventLogEntryType.Error, "OutOfArray range");
            }

            //calc avg
            float usefulPartPower = 0f;
            // The sum is accumulated in float over the inclusive range.
            for (int ii = startPoint; ii <= stopPoint; ii++)
            {
                usefulPartPower = usefulPartPower + magSqArray[ii];
            }

            // Inclusive count: start 1423 to stop 2423 averages 1001 values.
            return (((double)usefulPartPower) / (stopPoint - startPoint + 1));
        }

        private int GetGsmBurstTypeIndex(Int32 timeSlotType)
        {
            
            // Types below 8 map to 0, type 8 to 1, type 9 to 2, and 10 or more back to 0.
            if (timeSlotType < 8)
            {
                timeSlotType = 0;
            }
            else
            {
                timeSlotType -= 7;
                if (timeSlotType > 2)
                {
                    timeSlotType = 0;
                }
            }
            return timeSlotType;
        }

        #region IQ Acquisition
        /// <summary>
        /// Calculates the trigger delay compensation for the IF filter group delay.
        /// </summary>
        private double CalcTriggerDelay()
        {
            // Trigger sources not listed below get no compensation.
            double groupDelay = 0.0;
            double actualIFBw = m_IQAcqHandler.ActualIFBw;
            switch (TriggerSource)
            {
                case PhysicsEnums.TriggerSource.RFBurst:
                case PhysicsEnums.TriggerSource.ExtFront:
                case PhysicsEnums.TriggerSource.ExtRear:
                    groupDelay = CalcGroupDelay(FilterType.Flattop, actualIFBw);
                    break;
                case PhysicsEnums.TriggerSource.Period:
                    // Periodic triggering adds FrameTrigOffsetOnce on top of the filter delay.
                    groupDelay = FrameTrigOffsetOnce + CalcGroupDelay(FilterType.Flattop, actualIFBw);
                    break;
            }
            return groupDelay;
        }

        /// <summary>
        /// Group delay of a filter with the given bandwidth.
        /// </summary>
        private double CalcGroupDelay(FilterType filterType, double rbw)
        {
            // Zero bandwidth yields no delay.
            if (rbw == 0.0)
            {
                return 0.0;
            }
            double flattopBaseDelay = 1.2806 / rbw;
            double groupDelay = 0.0;
            switch (filterType)
            {
                case FilterType.SyncTuned5:
                    // SyncTuned5 delay is 0.5 / rbw: 30 kHz gives 16.7 µs.
                    groupDelay = 0.5 / rbw;
                    break;
                case FilterType.Flattop:
                    // Flattop delay is 7.2 µs at exactly 500 kHz and 3.72 / rbw otherwise, plus
                    // 1.2806 / rbw in both cases. At 1 MHz that is 3.72 + 1.28 = 5.0 µs; at 500
                    // kHz it is 7.2 + 2.56 = 9.76 µs.
                    if (rbw == 500e3)
                    {
                        groupDelay = 7.2e-6;
                    }
                    else
                    {
                        groupDelay = 3.72 / rbw;
                    }
                    groupDelay += flattopBaseDelay;
                    break;
                case FilterType.Gaussian:
                    // Gaussian adds no delay.
                    groupDelay = 0.0;
                    break;
            }
            return groupDelay;
        }

        /// <summary>
        /// Configures the IQ acquisition, either as a single capture or as a hardware frequency list.
        /// </summary>
        private void SetupIqAcquisition()
        {
            double totalAcqTime = 0.0;
            // Working copy of the split request; it is cleared below whenever the split cannot be
            // used.
            m_UseEAttenSwitch = UseEAttenSwitch;
            double measCycleTime = MeasCycleTime;
            ListInfo.ListInfoGateSource gateSource = ListGateSource;
            double gateRecovery = ListGateRecovery;
            double measOffset = MeasOffset;
            int eAttenBurstOffset = 0;
            double eAttenGateRecovery = 0.0;
            double secondCycleTime = 0.0;
            double secondMeasStartOffset = 0.0;
            // The first list frequency is also the capture's center frequency.
            CenterFrequency = ListFrequency[0];

            if (m_UseEAttenSwitch)
            {
                eAttenBurstOffset = EAttenBurstOffset;
                // The split needs 1 <= EAttenBurstOffset < NumOfBursts.
                if (NumOfBursts <= eAttenBurstOffset || eAttenBurstOffset < 1)
                {
                    m_UseEAttenSwitch = false;
                }
                eAttenGateRecovery = EAttenGateRecovery;
                // The first element covers MeasOffset, the bursts before the switch, one more
                // burst and HALF_MARGIN; the second takes what remains of MeasCycleTime after the
                // gate recovery. Example: offset 0.1 ms, EAttenBurstOffset 2, interval 1.1538 ms,
                // cycle 10 ms, recovery 2 µs give 2.023 ms, 7.975 ms and a second start of 0.383
                // ms.
                secondCycleTime = measCycleTime;
                double burstInterval = BurstInterval;
                measCycleTime = measOffset + (eAttenBurstOffset - 1) * burstInterval + 0.000576923076923077 + HALF_MARGIN;
                secondCycleTime -= measCycleTime + eAttenGateRecovery;
                secondMeasStartOffset = burstInterval - 0.000576923076923077 - eAttenGateRecovery - HALF_MARGIN;
                // Any unusable combination, including grouped bursts, restores the full cycle time
                // and disables the split.
                if (!m_UseEAttenSwitch || measCycleTime <= 0.0 || secondCycleTime <= 0.0 || secondMeasStartOffset < HALF_MARGIN || NumOfContBursts > 1)
                {
                    measCycleTime = MeasCycleTime;
                    m_UseEAttenSwitch = false;
                }
            }

            if (!m_UseEAttenSwitch)
            {
                // One sweep without the split is captured as one block, with no list and no
                // gating.
                if (m_NumOfSweep == 1)
                {
                    totalAcqTime = measCycleTime;
                    m_MeasStartOffset[0] = measOffset;
                    HWAccListIqConfig = null;
                    GateMethod = PhysicsEnums.PhysicsGateMethod.None;
                }
                else
                {
                    // Several sweeps use a hardware list with one LO-gated element per frequency,
                    // and electronic attenuation bypassed.
                    if (m_HwIqList == null || m_HwIqList.Length != m_NumOfSweep)
                    {
                        m_HwIqList = new ListInfo.ListIqInfo[m_NumOfSweep];
                    }
                    for (int ii = 0; ii < m_NumOfSweep; ii++)
                    {
                        // Elements come from the pool built in PrepareVectors, indexed by list
                        // position.
                        ListInfo.ListIqInfo listElement = m_HwIqListElements[ii];
                        listElement.Frequency = ListFrequency[ii];
                        listElement.Time = measCycleTime;
                        listElement.EAtten = 0.0;
                        listElement.GateSource = gateSource;
                        listElement.GateRecovery = gateRecovery;
                        m_HwIqList[ii] = listElement;
                        m_MeasStartOffset[ii] = measOffset;
                        totalAcqTime += measCycleTime;
                    }
                    HWAccListIqConfig = m_HwIqList;
                    GateMethod = PhysicsEnums.PhysicsGateMethod.LO;
                    ElecAttenuation = 0.0;
                    ElecAttBypass = true;
                }
            }
            else
            {
                // With the split, each frequency gets two elements: a gated, attenuated first part
                // with the split's own gate recovery, then a non-gated part without attenuation.
                int listLength = m_NumOfSweep * 2;
                if (m_HwIqList == null || m_HwIqList.Length != listLength)
                {
                    m_HwIqList = new ListInfo.ListIqInfo[listLength];
                }
                int listIndex = 0;
                for (int ii = 0; ii < m_NumOfSweep; ii++)
                {
                    // attenuated part
                    ListInfo.ListIqInfo listElement = m_HwIqListElements[listIndex];
                    listElement.Frequency = ListFrequency[ii];
                    listElement.Time = measCycleTime;
                    // The attenuated element uses 20, and ElecAttenuation is also set to 20 below.
                    listElement.EAtten = 20.0;
                    listElement.GateSource = gateSource;
                    listElement.GateRecovery = eAttenGateRecovery;
                    m_MeasStartOffset[listIndex] = measOffset;
                    m_HwIqList[listIndex++] = listElement;

                    // non attenuated part
                    listElement = m_HwIqListElements[listIndex];
                    listElement.Frequency = ListFrequency[ii];
                    listElement.Time = secondCycleTime;
                    listElement.EAtten = 0.0;
                    listElement.GateSource = ListInfo.ListInfoGateSource.None;
                    listElement.GateRecovery = gateRecovery;
                    // Bursts in the second element start secondMeasStartOffset into it.
                    m_MeasStartOffset[listIndex] = secondMeasStartOffset;
                    m_HwIqList[listIndex++] = listElement;

                    totalAcqTime += measCycleTime + secondCycleTime;
                }
                HWAccListIqConfig = m_HwIqList;
                GateMethod = PhysicsEnums.PhysicsGateMethod.LO;
                ElecAttenuation = 20.0;
                ElecAttBypass = false;
            }

            // The total time is the sum of all list element times.
            AcquisitionTime = totalAcqTime;
            // Points stay 0 here and are set after the handler previews the resulting sample
            // interval.
            AcquisitionPoints = 0;
            // Fixed capture format: manual decimation of 2, no trigger-delay points, flat-top
            // filter and float data.
            VideoDecimation = 2;
            VideoDecimationMode = PhysicsEnums.AutoManual.Manual;
            TriggerDelayPoints = 0;
            FilterShape = PhysicsEnums.RBWType.FlatTop;
            DataFormat = PhysicsEnums.DataFormat.Float;
            // The base setup applies these settings to the IQ handler.
            base.SetupTask();
            // PreviewSettings resolves the sample interval used to count the points below.
            m_IQAcqHandler.PreviewSettings();
            double sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
            // The point count comes from the list element times, or from totalAcqTime without a
            // list; AcquisitionTime is then set to 0 on the handler.
            int acquisitionPoints = CalcAcqPointAndBuildFreqList(sampleRate, totalAcqTime);
            m_IQAcqHandler.AcquisitionPoints = acquisitionPoints;
            m_IQAcqHandler.AcquisitionTime = 0.0;
            // Exceeding either limit is only logged, and setup continues.
            if (MAX_SAMPLE_RATE < Math.Round(sampleRate) || MAX_NUM_OF_SAMPLES < acquisitionPoints)
            {
                MessageLogger.Instance.Publish("Cgsm.SetupTask: Sampling rate or Acq samples exceeds the limit.", EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Calculates the total acquisition points and the offset and length of each list element.
        /// </summary>
        private int CalcAcqPointAndBuildFreqList(double samplerate, double totalAcqTime)
        {
            int totalPoints = 0;
            // With a hardware list, each element's length is its time in samples rounded up, and
            // offsets are running sums: two 1 ms elements at 2 MHz give offsets 0 and 2000 and a
            // total of 4000.
            if (HWAccListIqConfig != null)
            {
                for (int ii = 0; ii < m_HwIqList.Length; ii++)
                {
                    m_FreqListOffset[ii] = totalPoints;
                    int elementPoints = (int)Math.Ceiling(m_HwIqList[ii].Time * samplerate);
                    m_FreqListLength[ii] = elementPoints;
                    totalPoints += elementPoints;
                }
            }
            else
            {
                // Without a list, one element spans the whole capture.
                totalPoints = (int)Math.Ceiling(totalAcqTime * samplerate);
                m_FreqListOffset[0] = 0;
                m_FreqListLength[0] = totalPoints;
            }
            return totalPoints;
        }
        #endregion IQ Acquisition

        #region ORFS

        private void ConstructOrfsStructures()
        {
            // Built once; later calls keep the existing arrays.
            if (m_info == null)
            {// one d is the number of sweeps (multiple measurements), and the as jugged array is for the number of
                // offsets.  
                m_info = new CgsmOffsetInformationType[MAX_NUM_OF_FREQUENCY][];
                for (int ii = 0; ii < MAX_NUM_OF_FREQUENCY; ii++)
                {
                    // m_info[ii][jj] is an array element, so setting its properties changes the
                    // stored struct in place.
                    m_info[ii] = new CgsmOffsetInformationType[MAX_OFFSETS_MAC];
                    for (int jj = 0; jj < m_info[ii].Length; jj++)
                    {
                        if (m_info[ii][jj].ModPwr == null ||
                            m_info[ii][jj].ModPwr.Length != 2)
                            m_info[ii][jj].ModPwr = new double[2];
                        if (m_info[ii][jj].TransPwr == null ||
                            m_info[ii][jj].TransPwr.Length != 2)
                            m_info[ii][jj].TransPwr = new double[2];
                        // Only the two per-side slots are created here; OrfsClearResults allocates
                        // each side's burst array of MAX_NUM_OF_BURSTS.
                        if (m_info[ii][jj].ModPwrBurst == null ||
                            m_info[ii][jj].ModPwrBurst.Length != 2)
                            m_info[ii][jj].ModPwrBurst = new double[2][];
                        if (m_info[ii][jj].TransPwrBurst == null ||
                            m_info[ii][jj].TransPwrBurst.Length != 2)
                            m_info[ii][jj].TransPwrBurst = new double[2][];
                    }
                }
            }

            //check filter memory and recalc if needed
            if (m_filterCoef == null) m_filterCoef = new List<RbwFilterCoefType>(MAX_RBWFILTER_BUFFER);

            // add number of offsets
            if (m_numberOfOffsets == null) m_numberOfOffsets = new int[MAX_NUM_OF_FREQUENCY];

            // The filter initial is used for filtering "padding" data for the portion that
            // wraps around the FFT length.
            m_filterInitial.Resize(m_filterInitial.MaxLength);	// prepare the filter initial to the model maximum

            // Actual initial values to apply filter to the initial condition
            for (int ii = 0; ii < m_filterInitial.Length; ii++)
            {
                // Every padding value is 1e-9, so GetInversFFTRecord surrounds the filtered band
                // with this small constant rather than zeros.
                m_filterInitial[ii] = 1e-9f;
            }
        }
        /// <summary>
        /// initialize measure offset params.
        /// </summary>
        private void InitializeMultiOffsetParams()
        {
            // Arrays are replaced only when absent or of the wrong length; the values below are
            // written in either case.
            if (ModulationOffsetFrequency == null ||
                ModulationOffsetFrequency.Length != MAX_ORFS_PARAMS)
                ModulationOffsetFrequency = new double[MAX_ORFS_PARAMS];
            if (ModulationOffsetRbw == null ||
                ModulationOffsetRbw.Length != MAX_ORFS_PARAMS)
                ModulationOffsetRbw = new double[MAX_ORFS_PARAMS];
            if (NumModOffsets == null ||
                NumModOffsets.Length != MAX_NUM_OF_FREQUENCY)
                NumModOffsets = new int[MAX_NUM_OF_FREQUENCY];
            if (SwitchingOffsetFrequency == null ||
                SwitchingOffsetFrequency.Length != MAX_ORFS_PARAMS)
                SwitchingOffsetFrequency = new double[MAX_ORFS_PARAMS];
            if (SwitchingOffsetRbw == null ||
                SwitchingOffsetRbw.Length != MAX_ORFS_PARAMS)
                SwitchingOffsetRbw = new double[MAX_ORFS_PARAMS];
            if (NumTransOffsets == null ||
                NumTransOffsets.Length != MAX_NUM_OF_FREQUENCY)
                NumTransOffsets = new int[MAX_NUM_OF_FREQUENCY];

            // Default offsets for each sweep block of MAX_OFFSETS entries.
            for (int sweepIndex = 0; sweepIndex < MAX_NUM_OF_FREQUENCY; sweepIndex++)
            {
                // 3 offsets for Mod
                NumModOffsets[sweepIndex] = 3;
                int offsetIndex = sweepIndex * MAX_OFFSETS;
                // Three modulation offsets, 0, 400 kHz and 600 kHz; the later entries are zero.
                ModulationOffsetFrequency[offsetIndex + 0] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 1] = 400.0e3;
                ModulationOffsetFrequency[offsetIndex + 2] = 600.0e3;
                ModulationOffsetFrequency[offsetIndex + 3] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 4] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 5] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 6] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 7] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 8] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 9] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 10] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 11] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 12] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 13] = 0.0;
                ModulationOffsetFrequency[offsetIndex + 14] = 0.0;

                // Modulation RBW is 30 kHz for entries 0 to 5 and 100 kHz for entries 6 to 13.
                ModulationOffsetRbw[offsetIndex + 0] = 30.0E3;
                for (int ii = 1; ii < 6; ii++)
                    ModulationOffsetRbw[offsetIndex + ii] = 30.0E3;
                for (int ii = 6; ii < 14; ii++)
                    ModulationOffsetRbw[offsetIndex + ii] = 100.0E3;

                // 2 offsets pair for Switching
                NumTransOffsets[sweepIndex] = 2;
                // Two switching offsets, 0 and 400 kHz.
                SwitchingOffsetFrequency[offsetIndex + 0] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 1] = 400.0E3;
                SwitchingOffsetFrequency[offsetIndex + 2] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 3] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 4] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 5] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 6] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 7] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 8] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 9] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 10] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 11] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 12] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 13] = 0.0;
                SwitchingOffsetFrequency[offsetIndex + 14] = 0.0;

                // Switching RBW is 300 kHz at entry 0 and 30 kHz for entries 1 to 4.
                SwitchingOffsetRbw[offsetIndex + 0] = 300.0E3;
                for (int ii = 1; ii < 5; ii++)
                    SwitchingOffsetRbw[offsetIndex + ii] = 30.0E3;
            }
        }

        /// <summary>
        /// Release Orfs arrays.
        /// </summary>
        private void ReleaseOrfsArrays()
        {
            // Drops only the per-burst arrays, which OrfsClearResults recreates on the next run;
            // m_info and the per-side arrays are kept.
            if (m_info != null)
            {
                for (int ii = 0; ii < m_info.Length; ii++)
                {
                    if (m_info[ii] != null)
                    {
                        for (int jj = 0; jj < m_info[ii].Length; jj++)
                        {
                            if (m_info[ii][jj].ModPwrBurst != null)
                            {
                                for (int kk = 0; kk < m_info[ii][jj].ModPwrBurst.Length; kk++)
                                {
                                    m_info[ii][jj].ModPwrBurst[kk] = null;
                                }
                            }
                            if (m_info[ii][jj].TransPwrBurst != null)
                            {
                                for (int kk = 0; kk < m_info[ii][jj].TransPwrBurst.Length; kk++)
                                {
                                    m_info[ii][jj].TransPwrBurst[kk] = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void InitializeOffsetSettings(int numOfSweeps)
        {
            // numer of columns that have been loaded in the vectors.  later we will copy only these
            int fillIn = 0;
            int modIndex = 0;
            int offsetIndex = 0;
            int n = 0;
            int p = 0;
            int q = 0;
            //for multi offsets, we need the offset and rbw pairs paired up as well as the number of offsets for each
            for (int sweep = 0; sweep < numOfSweeps; sweep++)
            {
                // modIndex and fillIn walk the modulation and switching lists of this sweep's
                // block, and q counts the merged entries.
                offsetIndex = sweep * MAX_OFFSETS;
                fillIn = 0;
                modIndex = 0;
                n = 0;
                p = 0;
                q = 0;
                int measTypeLength;
                // n and p are how many modulation and switching offsets remain; MeasTypeSelection
                // decides which list is used.
                switch (MeasTypeSelection)
                {
                    case MeasType.ModAndSwitch:
                        n = NumModOffsets[sweep];
                        p = NumTransOffsets[sweep];
                        break;
                    case MeasType.Switching:
                        n = 0;
                        p = NumTransOffsets[sweep];
                        break;
                    case MeasType.Modulation:
                    default:
                        n = NumModOffsets[sweep];
                        p = 0;
                        break;
                }
                measTypeLength = n + p;

                // Merges the two lists by comparing their current heads, smaller offset first. The
                // defaults give: 0 at 300 kHz switching only, 0 at 30 kHz modulation only, 400 kHz
                // at 30 kHz for both, then 600 kHz modulation only, four entries in all.
                while (measTypeLength > 0) // loop until we captured all the offsets in the lists we were given
                {
                    //////////////////////////////////////////////////
                    // work only with those invole both Including both Mod and Trans
                    // 1) only Mod   Results are x2 in this case.
                    // 2) only Trans Results are the same(double to prevent modifyng result interpreter in CCL)
                    double m = ModulationOffsetFrequency[offsetIndex + modIndex]; //Mod offset
                    double s = SwitchingOffsetFrequency[offsetIndex + fillIn]; // Trans offset
                    double q0 = ModulationOffsetRbw[offsetIndex + modIndex]; //Mod rbw
                    double p1 = SwitchingOffsetRbw[offsetIndex + fillIn]; // Trans rbw
                    // vars to pass to m_info
                    double tempCombFreqOffset = 0.0;
                    double tempCombRBW = 30.0E3;

                    // if both Mod and Trans and also freqOffset is 0.0
                    if (n > 0 && p > 0)
                    {
                        // Equal offsets: with equal RBWs a single entry serves both; otherwise the
                        // list with the larger RBW is taken now and the other offset stays for the
                        // next round.
                        if (m == s)
                        {
                            // Mod and Tran are same
                            if (q0 == p1) //Mod rbw and Trans rbw are the same
                            {
                                modIndex++;
                                fillIn++;
                                tempCombFreqOffset = m;
                                tempCombRBW = q0;
                                m_info[sweep][q].ModSel = m_info[sweep][q].TransSel = true;
                                n--;
                                p--;
                            }
                            //Mod and Tran are same
                            //Mod rbw < Tran rbw
                            //Double Trans ONLY
                            else if (q0 < p1)
                            {
                                fillIn++;
                                tempCombFreqOffset = s;
                                tempCombRBW = p1;
                                m_info[sweep][q].ModSel = false;
                                m_info[sweep][q].TransSel = true;
                                p--;
                            }
                            // Mod and Tran are same
                            // Mod rbw > Tran rbw
                            //Double Mod ONLY
                            else
                            {
                                modIndex++;
                                tempCombFreqOffset = m;
                                tempCombRBW = q0;
                                m_info[sweep][q].ModSel = true;
                                m_info[sweep][q].TransSel = false;
                                n--;
                            }
                        }
                        // Mod and Tran are NOT same
                        // Mod freq < Tran freq
                        else if (m < s)
                        {
                            // Different offsets: the smaller one is taken first.
                            modIndex++;
                            tempCombFreqOffset = m;
                            tempCombRBW = q0;
                            m_info[sweep][q].ModSel = true;
                            m_info[sweep][q].TransSel = false;
                            n--;
                        }
                        // Mod and Tran are NOT same
                        // Mod freq > Tran freq
                        else
                        {
                            fillIn++;
                            tempCombFreqOffset = s;
                            tempCombRBW = p1;
                            m_info[sweep][q].ModSel = false;
                            m_info[sweep][q].TransSel = true;
                            p--;
                        }
                    }
                    else if (n > 0)
                    {
                        // Only modulation offsets remain.
                        modIndex++;
                        tempCombFreqOffset = m;
                        tempCombRBW = q0;
                        m_info[sweep][q].ModSel = true;
                        m_info[sweep][q].TransSel = false;
                        n--;
                    }
                    else // only Trans offsets remain
                    {
                        // Only switching offsets remain.
                        fillIn++;
                        tempCombFreqOffset = s;
                        tempCombRBW = p1;
                        m_info[sweep][q].ModSel = false;
                        m_info[sweep][q].TransSel = true;
                        p--;
                    }

                    m_info[sweep][q].FreqOffset = tempCombFreqOffset;
                    m_info[sweep][q].Rbw = tempCombRBW;
                    q++;

                    measTypeLength = n + p;
                }

                // how many offsets we have
                m_numberOfOffsets[sweep] = q;
            }
        }

        /// <summary>
        /// Calclater IF capture bandwidth and set it.
        /// </summary>
        /// <param name="numOfSweeps"></param>
        private void CalcAndSetIFBW(int numOfSweeps)
        {
            //if no meas, there' no need to get min IF
            if ((ORFSBitMap & ((1 << NumOfBursts) - 1)) == 0)
            {
                // No ORFS burst is selected among the first NumOfBursts bits, so the minimum IFBW
                // is used. (1 << NumOfBursts) - 1 masks those bits, e.g. 0b0111 for 3 bursts.
                this.IFBW = MINIMUM_INFO_BW;
                return;
            }

            //calc IF BW
            bool dtdForCapBwFlag = false;
            // Starts from the minimum and rises to the widest need, twice the offset plus 4.5
            // RBWs: 600 kHz at 30 kHz needs 1.335 MHz.
            double maxFreqOffSetValue = MINIMUM_INFO_BW;
            for (int sweepIndex = 0; sweepIndex < numOfSweeps; sweepIndex++)
            {
                for (int jj = 0; jj < m_numberOfOffsets[sweepIndex]; jj++)
                {
                    // An offset beyond MAX_FREQ_USING_FFT sets a flag that makes this method throw
                    // after IFBW has been set.
                    if (Math.Abs(m_info[sweepIndex][jj].FreqOffset) > MAX_FREQ_USING_FFT) dtdForCapBwFlag = true;
                    double requiredIfBw = m_info[sweepIndex][jj].FreqOffset * 2 + m_info[sweepIndex][jj].Rbw * RBW_BW_FACTOR;
                    if (maxFreqOffSetValue < requiredIfBw) maxFreqOffSetValue = requiredIfBw;
                }
            }

            //if ifbw > 7.5MHz then set ArbFlag to TRUE
            this.IFBW = maxFreqOffSetValue;
            bool tempArbFlag = false;
            // Above 7.5 MHz an arbitrary sample rate is requested.
            if (maxFreqOffSetValue > 7.5e6) tempArbFlag = true;
            this.ArbitrarySampleRate = tempArbFlag;

            //TDA logic
            if (dtdForCapBwFlag) throw new Exception("DTD is NOT supported!");
        }

        /// <summary>
        /// clear Orfs results
        /// </summary>
        private void OrfsClearResults()
        {
            double tempResult = INVALID_RESULT_VALUE;
            //set all to invalid values
            m_MultiOffsetResults.CopyFrom(m_MultiOffsetAllResultsInitial, 0, 0, m_MultiOffsetResults.Length);
            // The all-bursts results are overwritten from the invalid template, and the per-sweep
            // results take as many values as they hold.
            m_MultiOffsetAllResults.CopyFrom(m_MultiOffsetAllResultsInitial);

            // clear m_info also (same as making m_MultiOffsetResults but this is a double array while m_info is (corresponding)
            // a double jugged array
            for (int sweepIndex = 0; sweepIndex < m_NumOfSweep; sweepIndex++)
            {
                // Each offset's side powers go back to the invalid marker and its per-burst arrays
                // to zero, allocated here if ReleaseOrfsArrays dropped them.
                for (int ii = 0; ii < m_info[sweepIndex].Length; ii++)
                {
                    for (int jj = 0; jj < 2; jj++)
                    {
                        m_info[sweepIndex][ii].ModPwr[jj] = tempResult;
                        m_info[sweepIndex][ii].TransPwr[jj] = tempResult;
                        if (m_info[sweepIndex][ii].ModPwrBurst[jj] != null)
                        {
                            Array.Clear(m_info[sweepIndex][ii].ModPwrBurst[jj], 0,
                                        m_info[sweepIndex][ii].ModPwrBurst[jj].Length);
                        }
                        else
                        {
                            m_info[sweepIndex][ii].ModPwrBurst[jj] = new double[MAX_NUM_OF_BURSTS];
                        }
                        if (m_info[sweepIndex][ii].TransPwrBurst[jj] != null)
                        {
                            Array.Clear(m_info[sweepIndex][ii].TransPwrBurst[jj], 0,
                                        m_info[sweepIndex][ii].TransPwrBurst[jj].Length);
                        }
                        else
                        {
                            m_info[sweepIndex][ii].TransPwrBurst[jj] = new double[MAX_NUM_OF_BURSTS];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offset information of the ORFS measurement.
        /// </summary>
        internal struct CgsmOffsetInformationType
        {
            private double m_offset; // offset is in Hz

            /// <summary>
            /// RBW in Hz used to filter this offset.
            /// </summary>
            private double m_rbw;
            private double[] m_modPwr;//negative and positive, multi bursts averaged
            private double[] m_transPwr;//negative and positive, multi bursts averaged
            /// <summary>
            /// Per-burst powers as [side][burst], side 0 for the negative offset and side 1 for the
            /// positive one.
            /// </summary>
            private double[][] m_modPwrBurst;
            private double[][] m_transPwrBurst;
            /// <summary>
            /// Whether this merged entry is measured for modulation, for switching, or for both.
            /// </summary>
            private bool m_modSel;
            private bool m_transSel;

            public CgsmOffsetInformationType(double offset, double rbw, bool modSel, bool transSel)
            {
                m_offset = offset;
                m_rbw = rbw;
                m_modPwr = null;
                m_transPwr = null;
                m_modPwrBurst = null;
                m_transPwrBurst = null;
                m_modSel = modSel;
                m_transSel = transSel;
            }

            public double FreqOffset
            {
                set { m_offset = value; }
                get { return (m_offset); }
            }

            public double Rbw
            {
                set { m_rbw = value; }
                get { return (m_rbw); }
            }

            /// <summary>
            /// The array properties return the stored reference, so writes through a copy of the
            /// struct reach the same arrays.
            /// </summary>
            public double[] ModPwr
            {
                set { m_modPwr = value; }
                get { return (m_modPwr); }
            }

            public double[] TransPwr
            {
                set { m_transPwr = value; }
                get { return (m_transPwr); }
            }

            public double[][] ModPwrBurst
            {
                set { m_modPwrBurst = value; }
                get { return (m_modPwrBurst); }
            }

            public double[][] TransPwrBurst
            {
                set { m_transPwrBurst = value; }
                get { return (m_transPwrBurst); }
            }

            public bool ModSel
            {
                set { m_modSel = value; }
                get { return (m_modSel); }
            }

            public bool TransSel
            {
                set { m_transSel = value; }
                get { return (m_transSel); }
            }

        }

        /// <summary>
        /// Summary description for RbwFilterCoefType.
        ///  This structure group (pairs) RBW Coefs and reused the coefficents
        /// as long as it's been calculated
        /// </summary>
        internal struct RbwFilterCoefType
        {
            private double m_rbw;
            private OrfsFilterType m_filterType;
            /// <summary>
            /// Complex coefficients interleaved as real, imaginary.
            /// </summary>
            private float[] m_coeffs;

            internal RbwFilterCoefType(double rbw, float[] coeffs, OrfsFilterType filterType)
            {
                m_rbw = rbw;
                m_coeffs = coeffs;
                m_filterType = filterType;
            }

            internal double Rbw
            {
                set { m_rbw = value; }
                get { return (m_rbw); }
            }

            internal float[] Coeffs
            {
                set { m_coeffs = value; }
                get { return (m_coeffs); }
            }

            internal OrfsFilterType OrfsFilterType
            {
                set { m_filterType = value; }
                get { return (m_filterType); }
            }
        };

        /// <summary>
        /// ORFS processing of one burst at every offset and both sides.
        /// </summary>
        private void OrfsProcess(int sweepIndex, int burstIndex, int sampleLength)
        {
            // FFT length is the next power of two: 3846 samples give 4096.
            int fftLengthInPoints = 1 << Convert.ToInt32(Math.Ceiling(Math.Log(sampleLength, 2)));
            m_resultsConductor.CalculateSampleRate(m_sampleInterval, m_actualIFBw);
            // This burst's T0 converted from samples to seconds.
            m_GsmT0Bebop = m_EachT0OffsetRaw[sweepIndex * MAX_NUM_OF_BURSTS + burstIndex] * m_sampleInterval;
            // One forward FFT per burst; every offset below filters the same spectrum.
            GetFFTRecord(fftLengthInPoints);
            for (int offsetIndex = 0; offsetIndex < m_numberOfOffsets[sweepIndex]; offsetIndex++)
            {
                for (int negPosIndex = 0; negPosIndex < 2; negPosIndex++)
                {
                    if (m_Aborted)
                    {
                        return;
                    }
                    double rbw = m_info[sweepIndex][offsetIndex].Rbw;
                    double freqOffset = m_info[sweepIndex][offsetIndex].FreqOffset;
                    // At zero offset the positive side copies the negative side's results and the
                    // loop over sides ends.
                    if (freqOffset == 0.0 && negPosIndex == 1)
                    {
                        // The carrier has a single result, so the positive side is a copy of the negative one.
                        m_info[sweepIndex][offsetIndex].ModPwr[1] = m_info[sweepIndex][offsetIndex].ModPwr[0];
                        m_info[sweepIndex][offsetIndex].TransPwr[1] = m_info[sweepIndex][offsetIndex].TransPwr[0];
                        m_info[sweepIndex][offsetIndex].ModPwrBurst[1][m_OrfsBurstAverageCount] = m_info[sweepIndex][offsetIndex].ModPwrBurst[0][m_OrfsBurstAverageCount];
                        m_info[sweepIndex][offsetIndex].TransPwrBurst[1][m_OrfsBurstAverageCount] = m_info[sweepIndex][offsetIndex].TransPwrBurst[0][m_OrfsBurstAverageCount];
                        break;
                    }
                    double ifftedSampleRate;
                    // Negative side first: (2 × 0 - 1) gives -offset, then (2 × 1 - 1) gives
                    // +offset.
                    double timeOffset = GetInversFFTRecord((2 * negPosIndex - 1) * freqOffset, rbw, out ifftedSampleRate);
                    // The last ORFS burst of the sweep averages and then converts; earlier bursts
                    // only accumulate.
                    if (m_OrfsBurstAverageCount == m_OrfsBurstAverageNumber - 1)
                    {
                        CalcResults(m_truncatedIFftRfEnvelopeTrace, m_info[sweepIndex][offsetIndex], negPosIndex, rbw, ifftedSampleRate, timeOffset);
                    }
                    else
                    {
                        AvgResults(m_truncatedIFftRfEnvelopeTrace, m_info[sweepIndex][offsetIndex], negPosIndex, rbw, ifftedSampleRate, timeOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Averages the burst result and converts the final one to dBm.
        /// </summary>
        private void CalcResults(ArraySegmentEx<float> timeVec, CgsmOffsetInformationType infoT, int negPosIndex, double measuredRbw, double ifftedSampleRate, double timeOffset)
        {
            if (m_Aborted)
            {
                return;
            }
            // Adds this burst first, then converts the finished average.
            AvgResults(timeVec, infoT, negPosIndex, measuredRbw, ifftedSampleRate, timeOffset);

            //Moved here from AvgResults.
            if (infoT.ModSel && infoT.Rbw == measuredRbw && ModulationAverageMethod == ModAverage.PowerAverage)
            {
                double tempModPwrAbs = infoT.ModPwr[negPosIndex];
                // Power-averaged modulation results stay linear while averaging and are converted
                // to dBm here.
                infoT.ModPwr[negPosIndex] = 10.0 * Math.Log10(tempModPwrAbs) + ActiveInput.GetVoltsSqToDbm();
            }
            // Carrier switching results are averaged linearly too and convert here; offset
            // switching results are already in dB.
            if (infoT.TransSel && infoT.Rbw == measuredRbw && infoT.FreqOffset == 0.0)
            {
                double tempTransPwrAbs = infoT.TransPwr[negPosIndex];
                infoT.TransPwr[negPosIndex] = 10.0 * Math.Log10(tempTransPwrAbs) + ActiveInput.GetVoltsSqToDbm();
            }
        }

        private void AvgResults(ArraySegmentEx<float> timeVec, CgsmOffsetInformationType infoT, int negPosIndex, double measuredRbw, double ifftedSampleRate, double timeOffset)
        {
            if (m_Aborted)
            {
                return;
            }
            // Only entries whose RBW equals the one just filtered are updated. infoT is a copy,
            // but its arrays are shared, so these writes reach m_info.
            if (infoT.ModSel && infoT.Rbw == measuredRbw)
            {
                // The modulation window is placed at the burst T0 plus the time offset introduced
                // by the inverse-FFT extraction.
                double t0 = m_GsmT0Bebop + timeOffset;
                int modStart1;
                int modStart2;
                int modWidth;
                SetModRange(t0 * ifftedSampleRate, ifftedSampleRate, out modStart1, out modStart2, out modWidth);
                // Log averaging: Legacy averages the logged trace over the window, Standard logs
                // the linear window mean; either result is then averaged in dB across bursts.
                if (ModulationAverageMethod == ModAverage.LogPowerAverage)
                {
                    double tempModPwr = 0;
                    if (ModulationAverageMethodLog == ModAvgTypeLog.Legacy)
                    {
                        m_tempAvgTrace.Resize(timeVec.Length);
                        m_resultsConductor.ConvertToLog10(timeVec, m_tempAvgTrace);// Can't LogPowerAverage mode only have meaning for user, because results are the
                        // same in both case in logscale level.
                        tempModPwr = DoModMeas(m_tempAvgTrace, modStart1, modStart2, modWidth);
                    }
                    else
                    {
                        double tempModPwrAbs = DoModMeas(timeVec, modStart1, modStart2, modWidth);
                        tempModPwr = 10.0 * Math.Log10(tempModPwrAbs) + ActiveInput.GetVoltsSqToDbm();
                    }
                    infoT.ModPwr[negPosIndex] = AverageValue(m_OrfsBurstAverageCount,
                        m_OrfsBurstAverageNumber, infoT.ModPwr[negPosIndex], tempModPwr);

                    infoT.ModPwrBurst[negPosIndex][m_OrfsBurstAverageCount] = tempModPwr;
                }
                else
                {
                    double tempModPwrAbs = DoModMeas(timeVec, modStart1, modStart2, modWidth);
                    // Power averaging keeps the across-burst mean linear, while each burst's own
                    // value is stored in dBm.
                    infoT.ModPwr[negPosIndex] = AverageValue(m_OrfsBurstAverageCount,
                        m_OrfsBurstAverageNumber, infoT.ModPwr[negPosIndex], tempModPwrAbs);
                    infoT.ModPwrBurst[negPosIndex][m_OrfsBurstAverageCount] = 10.0 * Math.Log10(tempModPwrAbs) + ActiveInput.GetVoltsSqToDbm();
                }
            }
            if (infoT.TransSel && infoT.Rbw == measuredRbw)
            {
                // At the carrier, the switching result is a window average like modulation. At
                // other offsets it is the peak of the whole trace, held across bursts.
                if (infoT.FreqOffset == 0.0)
                {
                    double t0 = m_GsmT0Bebop + timeOffset;
                    int modStart1;
                    int modStart2;
                    int modWidth;
                    SetModRange(t0 * ifftedSampleRate, ifftedSampleRate, out modStart1, out modStart2, out modWidth);
                    double tempTransPwrAbs = DoModMeas(timeVec, modStart1, modStart2, modWidth);
                    infoT.TransPwr[negPosIndex] = AverageValue(m_OrfsBurstAverageCount,
                         m_OrfsBurstAverageNumber, infoT.TransPwr[negPosIndex], tempTransPwrAbs);
                    infoT.TransPwrBurst[negPosIndex][m_OrfsBurstAverageCount] = 10.0 * Math.Log10(tempTransPwrAbs) + ActiveInput.GetVoltsSqToDbm();
                }
                else
                {
                    double tempTransPwr = DoTransMeas(timeVec);
                    infoT.TransPwr[negPosIndex] = PeakHoldValue(m_OrfsBurstAverageCount,
                        m_OrfsBurstAverageNumber, infoT.TransPwr[negPosIndex], tempTransPwr);
                    infoT.TransPwrBurst[negPosIndex][m_OrfsBurstAverageCount] = tempTransPwr;
                }
            }
        }

        private double AverageValue(int averageCount, int averageNumber,
                                    double averageValue, double currentVal)
        {
            double result;
            // Running mean; the first burst, or a single-burst count, replaces the value. Example:
            // count 2, previous 3.0, current 6.0 give 4.0.
            if ((averageNumber > 1) && (averageCount != 0))
            {
                result = (averageValue * averageCount + currentVal) / (averageCount + 1);
            }
            else
            {
                result = currentVal;
            }
            return result;
        }

        private double PeakHoldValue(int averageCount, int averageNumber,
                                     double peakHoldValue, double currentVal)
        {
            double result = peakHoldValue;
            // After the first burst the larger value is kept; the first burst, or a single-burst
            // count, takes the current value.
            if ((averageNumber > 1) && (averageCount != 0))
            {
                if (result < currentVal)
                    result = currentVal;
            }
            else
            {
                result = currentVal;
            }
            return result;
        }

        private void SetModRange(double t0, double sampleRate, out int modStart1, out int modStart2, out int modWidth)
        {
            // Windows start 14 symbols either side of T0 and are 45 symbols wide. Example at 4
            // samples per symbol with T0 1000: modStart2 = 1056, width 180, modStart1 = 943 - 180
            // = 763.
            double tempSymCreation = sampleRate / SymbolRate;
            modStart2 = (int)(t0 + 14.0 * tempSymCreation + 0.5);
            modWidth = (int)(45 * tempSymCreation + 0.5);
            modStart1 = (int)(t0 - 14 * tempSymCreation - 0.5) - modWidth;
        }

        /// <summary>
        /// Modulation measurment.
        /// </summary>
        /// <param name="inputTrace"></param>
        /// <param name="modStart1"></param>
        /// <param name="modStart2"></param>
        /// <param name="modWidth"></param>
        /// <returns></returns>
        private double DoModMeas(ArraySegmentEx<float> inputTrace, int modStart1, int modStart2, int modWidth)
        {
            // Returns the invalid marker if summing throws.
            double retVal = INVALID_RESULT_VALUE;
            try
            {
                if (m_execFastAverage) // This is obsolete.
                {
                    retVal =
                        (GetPowerSum(inputTrace, modStart2, modWidth) +
                         GetPowerSum(inputTrace, modStart1, modWidth))
                        / (modWidth + modWidth);
                }
                else
                {
                    // Only the window after T0 is measured; the fast-average path also includes
                    // the window before it.
                    retVal = GetPowerSum(inputTrace, modStart2, modWidth) / modWidth;
                }
            }
            catch (Exception ex)
            {
                MessageLogger.Instance.Publish("Cgsm.DoModMeas ", EventLogEntryType.Error, ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Transient measurment.
        /// </summary>
        /// <param name="inputTrace"></param>
        /// <returns></returns>
        private double DoTransMeas(ArraySegmentEx<float> inputTrace)
        {
            // Peak of the magnitude-squared trace. A peak of zero or below yields the invalid
            // marker instead of a logarithm.
            float tempMax = 0.0f;
            for (int ii = 0; ii < inputTrace.Length; ii++)
            {
                if (tempMax < inputTrace[ii]) tempMax = inputTrace[ii];
            }
            if (tempMax <= 0) return INVALID_RESULT_VALUE;
            double tempPwr = 10.0 * Math.Log10(((double)tempMax)) + ActiveInput.GetVoltsSqToDbm();

            return tempPwr;
        }

        private double GetPowerSum(ArraySegmentEx<float> inputTrace, int start, int length)
        {
            int ii;
            double accumulate = 0;

            // The range is clamped to the trace: start -5 with length 20 becomes start 0 with
            // length 15.
            if (start < 0)
            {
                length = length + start;
                start = 0;
            }
            if (start + length > inputTrace.Length)
            {
                length = inputTrace.Length - start;
                if (length < 0) length = 0;
            }

            if (start >= 0 && start + length <= inputTrace.Length)
            {
                // A clamped range of start 0 and length 0 sums the whole trace instead.
                if (start == 0 && length == 0) length = inputTrace.Length;
                for (ii = start; ii < start + length; ii++)
                {
                    float tempValue = inputTrace[ii];
                    accumulate = accumulate + tempValue;
                }
            }
            return accumulate;
        }

        /// <summary>
        /// Creates results from measured items.
        /// </summary>
        private void OrfsConstructResults()
        {
            if (m_Aborted)
            {
                return;
            }
            // When multiple bursts, we note  which burst we are  averaging
            //(to calculate peak value for Trans and averaging for Mod results)

            //Organize results into a result vector
            for (int sweepIndex = 0; sweepIndex < m_NumOfSweep; sweepIndex++)
            {
                // Only sweeps whose Bebop analysis succeeded publish ORFS averages.
                if (m_DataValid[sweepIndex]) // Valid only if Pfer is master results
                {
                    // Each sweep has 60 slots: modulation pairs from 60 × sweep, switching pairs
                    // from 30 slots further, negative side first.
                    int modWriteIndex = 60 * sweepIndex;
                    int transWriteIndex = modWriteIndex + 30;
                    for (int ii = 0; ii < m_info[sweepIndex].Length; ii++) // m_info[][] are results for each loop 
                    {
                        if (m_info[sweepIndex][ii].ModSel) // Mod
                        {
                            m_MultiOffsetResults[modWriteIndex++] = m_info[sweepIndex][ii].ModPwr[0];
                            m_MultiOffsetResults[modWriteIndex++] = m_info[sweepIndex][ii].ModPwr[1];
                        }
                        if (m_info[sweepIndex][ii].TransSel)  // Trans
                        {
                            m_MultiOffsetResults[transWriteIndex++] = m_info[sweepIndex][ii].TransPwr[0];
                            m_MultiOffsetResults[transWriteIndex++] = m_info[sweepIndex][ii].TransPwr[1];
                        }
                    }
                }
            }
            // Burst individual results 
            for (int sweepIndex = 0; sweepIndex < m_NumOfSweep; sweepIndex++)
            {
                // Per-burst values are written for every sweep, whatever m_DataValid holds.
                for (int ii = 0; ii < m_OrfsBurstAverageNumber; ii++)
                {
                    // make 2 cout pointers, one for each multioffset array
                    int n = 60 * (MAX_NUM_OF_BURSTS * sweepIndex + ii);
                    // The all-bursts layout uses 60 slots per burst with a sweep stride of
                    // MAX_NUM_OF_BURSTS: sweep 1, burst 2 starts at 60 × 18 = 1080, and its
                    // switching values at 1110.
                    int p = n + 30;
                    for (int jj = 0; jj < m_info[sweepIndex].Length; jj++)
                    {
                        if (m_info[sweepIndex][jj].ModSel) //Mod
                        {
                            m_MultiOffsetAllResults[n++] = m_info[sweepIndex][jj].ModPwrBurst[0][ii];
                            m_MultiOffsetAllResults[n++] = m_info[sweepIndex][jj].ModPwrBurst[1][ii];
                        }
                        if (m_info[sweepIndex][jj].TransSel) //Translent
                        {
                            m_MultiOffsetAllResults[p++] = m_info[sweepIndex][jj].TransPwrBurst[0][ii];
                            m_MultiOffsetAllResults[p++] = m_info[sweepIndex][jj].TransPwrBurst[1][ii];
                        }
                    }
                }
            }

            SpeedMarker.Mark("CGSM.MAC.PvtAndOrfs.OrfsConstructResults");
        }
        #region ORFS Fft ifft
        private void GetFFTRecord(int fftLengthInPoints)
        {
            if (m_Aborted)
            {
                return;
            }
            // Windowed forward FFT of the burst in m_IqAcqDataOrfs.
            m_fftConductor.FftLengthInPoints = fftLengthInPoints;
            m_fftConductor.RawData = m_IqAcqDataOrfs;
            ArraySegmentEx<float> resultTrace = m_fftConductor.GoForward();
            // The spectrum is copied into m_fftDataInVolts before the conductor is used again for
            // the inverse FFTs.
            resultTrace.CopyTo(m_fftDataInVolts, 0, 0, resultTrace.Length, true);
        }

        private double GetInversFFTRecord(double offsetFrequency, double rbw, out double ifftedSampleRate)
        {
            // After an abort NaN is returned, with the sample rate left at the capture rate.
            if (m_Aborted)
            {
                ifftedSampleRate = m_sampleRate;
                return double.NaN;
            }
            int fftLengthInPoints = m_fftDataInVolts.Length;
            // Half the spectrum buffer length, made even; offset positions are measured from its
            // middle.
            int lengthForOneSide = fftLengthInPoints / 2;
            if (lengthForOneSide % 2 != 0) lengthForOneSide--;//Ensure that it's not less (number of points in filterdWd < filterSingleSide) 
            //01/30/2007 bug fix. When the number of points of the Interested region < points, its' not work. 
            //So by addeing  an minimumBW checking ,which garantee a bit of under one sigma region. 
            int filterSingleSide;
            // Bin spacing is the sample rate over that half-length; 4 MHz over 2048 gives 1953.125
            // Hz.
            float[] filterCoeffs = getFilter(rbw, m_OrfsFilterType, m_sampleRate / lengthForOneSide, out filterSingleSide);
            //Make longer interested region if needed.
            int filterdWdLength = (int)Math.Ceiling(MINIMUM_ORFS_BW * m_sampleInterval * fftLengthInPoints);
            // The kept band is at least MINIMUM_ORFS_BW wide and at least the filter length, but
            // never wider than the spectrum.
            if (filterdWdLength < filterCoeffs.Length) filterdWdLength = filterCoeffs.Length;
            if (filterdWdLength > fftLengthInPoints) filterdWdLength = fftLengthInPoints;

            // The inverse FFT length is the next power of two at or above the kept band.
            int ifftLengthInPoints = 1 << Convert.ToInt32(Math.Ceiling(Math.Log(filterdWdLength, 2)));
            if (m_filteredData.Length != ifftLengthInPoints)
            {
                m_filteredData.Resize(ifftLengthInPoints);
            }
            // the actual IF position of this frequency offset. 
            int offsetFreqPoint = (int)Math.Round(
                (0.5 + offsetFrequency / m_sampleRate) * lengthForOneSide);
            // direct current: DC 
            int directCurrentPoints = ifftLengthInPoints / 4;
            // if interested spectrum region is out of frequncy from 0 Hz, copy from initial buffer.   
            int filterOffset = offsetFreqPoint - filterSingleSide;
            // The band is centred at a quarter of the inverse-FFT input. The offset's position in
            // the spectrum is (0.5 + f / fs) × half-length: 400 kHz at 4 MHz with 2048 gives
            // 1228.8, rounded to 1229.
            int filterOffsetInInvFft = directCurrentPoints - filterSingleSide;
            // start from the head for freqency 0. Vice-versa. 
            // Not processed region is from 3/4 -> 4/4
            int filterCoeffPointer = 0;
            // When the filter is wider than the space before that centre, its leading taps and the
            // matching spectrum points are skipped.
            if (filterOffsetInInvFft < 0)
            {
                filterCoeffPointer += (-filterOffsetInInvFft) * 2;
                filterOffset += (-filterOffsetInInvFft) * 2;
                filterOffsetInInvFft = 0;
            }
            // Filtering stops at the filter's end or at half the inverse-FFT input, whichever
            // comes first.
            int invFftEnd = directCurrentPoints + filterSingleSide + 1;
            if (invFftEnd > ifftLengthInPoints / 2) invFftEnd = ifftLengthInPoints / 2;
            // push the filter initial
            int invFftbeginAt = filterOffsetInInvFft * 2;
            // Padding fills the input before the band.
            if (filterOffsetInInvFft > 0)
            {
                m_filterInitial.CopyTo(m_filteredData, 0, 0, invFftbeginAt, false);
            }
            int filterOffsetBeginAt = filterOffset * 2;
            // Complex multiply of each spectrum point by its tap: (a + jb)(c + jd) = (ac - bd) +
            // j(ad + bc).
            for (int iii = filterOffsetInInvFft; iii < invFftEnd; iii++)
            {
                float filterReal = filterCoeffs[filterCoeffPointer++];
                float filterImag = filterCoeffs[filterCoeffPointer++];
                float iTms = m_fftDataInVolts[filterOffsetBeginAt++];
                float qTms = m_fftDataInVolts[filterOffsetBeginAt++];
                //pushing not working area
                m_filteredData[invFftbeginAt++] = filterReal * iTms - filterImag * qTms;
                m_filteredData[invFftbeginAt++] = filterReal * qTms + filterImag * iTms;
            }
            // copy the rest of the initial conditions, if necessary
            if (m_filteredData.Length > invFftbeginAt)
            {
                // Padding fills the rest of the input after the band.
                m_filterInitial.CopyTo(m_filteredData, 0, invFftbeginAt, m_filteredData.Length - invFftbeginAt, false);
            }
            // set window removal.
            // we dont' yet pad zeros for the ifft. We are just "chopping" here.
            m_fftConductor.NumberOfValidPoints = m_filteredData.Length;
            // The inverse FFT length is half the float count of the filtered input.
            m_fftConductor.IFftLength = m_filteredData.Length / 2;
            // set the data (see ArbOutputFftConductor, but don't pass the converter that it needs)
            m_fftConductor.RawData = m_filteredData;
            ArraySegmentEx<float> resultTrace = m_fftConductor.GoInvers();
            //Calc ifft sample rate. Actrually the length after multipying 5/4 is larger than want to appear
            ifftedSampleRate = m_sampleRate * resultTrace.Length / m_fftDataInVolts.Length;
            //Calc extract data after windowing
            double tempZeroPadLen = resultTrace.Length * m_fftConductor.WindowZeroPadRatio;
            // absExcessZeroPadLen is a quarter of the output not covered by the zero-pad ratio;
            // the kept length is 0.75 of the zero-pad part, rounded up to an even count.
            double absExcessZeroPadLen = (resultTrace.Length - tempZeroPadLen) / 4;
            tempZeroPadLen = tempZeroPadLen * 0.75;

            int tempZeroPadInt = (int)(Math.Ceiling(tempZeroPadLen));
            if (tempZeroPadInt % 2 != 0) tempZeroPadInt++;

            // Maps the ORFS filter type to the group-delay formula used below.
            FilterType tmpFilterType;
            switch (m_OrfsFilterType)
            {
                case OrfsFilterType.Gaussian:
                    tmpFilterType = FilterType.Gaussian;
                    break;
                case OrfsFilterType.SyncTuned5:
                default:
                    tmpFilterType = FilterType.SyncTuned5;
                    break;
            }

            // Extraction starts after the filter's group delay plus half the taper, in output
            // samples. The fractional part, minus HALF_TAPER, is returned so the caller can shift
            // T0 by it.
            double tempExtractPoint =
                (CalcGroupDelay(tmpFilterType, rbw) + HALF_TAPER) * ifftedSampleRate + absExcessZeroPadLen;
            int tempExtractPointInt = (int)Math.Floor(tempExtractPoint);
            double extractingTimeOffset = (tempExtractPoint - tempExtractPointInt) / ifftedSampleRate - HALF_TAPER;
            // The factor 2 is for interleaved floats.
            int tempExtractPointInd = tempExtractPointInt * 2;
            resultTrace.CopyTo(m_windowRemovedRfEnvelope, tempExtractPointInd, 0, tempZeroPadInt, true);
            //calc
            m_resultsConductor.CalculateIqResults(m_windowRemovedRfEnvelope, m_windowRemovedRfEnvelope.Length / 2);
            // The magnitude squared of the extracted envelope is what the modulation and switching
            // measurements read.
            m_truncatedIFftRfEnvelopeTrace = m_resultsConductor.IqDataInMagSqr;
            return extractingTimeOffset;
        }

        private float[] getFilter(double rbw, OrfsFilterType orfsFilterType, double fftStepFrequency,
                                  out int filterSingleSide)
        {
            double tempScaleFactor = 1.0;
            switch (orfsFilterType)
            {
                case OrfsFilterType.SyncTuned5:
                    // Scale factor for the 5-pole synchronously tuned filter: 2 × f3dB ×
                    // sqrt(10^0.6 - 1), about 3.45 × f3dB. For Gaussian it is rbw × sqrt(ln 10^6 /
                    // ln 2), about 4.46 × rbw.
                    m_syncTunedFilterMop.NumberOfPoles = 5;
                    m_syncTunedFilterMop.Rbw = rbw;
                    m_syncTunedFilterMop.CalcFreq3dB();
                    tempScaleFactor = 2.0
                                      * m_syncTunedFilterMop.Freq3dB
                                      * Math.Sqrt(Math.Pow(10.0, 0.6) - 1.0);
                    break;
                case OrfsFilterType.Gaussian:
                    tempScaleFactor = rbw * Math.Sqrt(Math.Log(1000000) / Math.Log(2.0));
                    break;
            }
            // The taps on each side cover half the scale factor. Example: Gaussian 30 kHz with a
            // 1953.125 Hz step: 133,950 × 0.5 / 1953.125 gives 34 taps per side, 69 complex taps,
            // 138 floats.
            filterSingleSide = (int)(tempScaleFactor * 0.50 / fftStepFrequency);
            int filterLength = (filterSingleSide * 2 + 1) * 2;
            //check cache and calc if required.
            float[] filterCoeffs = null;
            // Cache lookup by RBW, type and length; if several entries match, the last one wins.
            foreach (var cachedFilter in m_filterCoef)
            {
                if (cachedFilter.Rbw == rbw && cachedFilter.OrfsFilterType == orfsFilterType
                    && cachedFilter.Coeffs != null && cachedFilter.Coeffs.Length == filterLength)
                {  //remember that [re, img, re, img, re, img].
                    filterCoeffs = cachedFilter.Coeffs;
                }
            }
            if (filterCoeffs == null)
            {
                float[] filterCoef = new float[filterLength];//real and imag so [re, img, re, img, re, img...]
                switch (orfsFilterType)
                {
                    case OrfsFilterType.SyncTuned5:
                        int tempPtr = 0;
                        // Taps run from -side to +side, evaluated at the negated bin offset.
                        for (int iii = -filterSingleSide; iii <= filterSingleSide; iii++)
                        {
                            double tempOffset = -iii * fftStepFrequency;
                            m_syncTunedFilterMop.Operate(tempOffset);
                            double tempInPhase = m_syncTunedFilterMop.Real;
                            double tempQuadraturePhase = m_syncTunedFilterMop.Imag;
                            filterCoef[tempPtr++] = (float)tempInPhase;
                            filterCoef[tempPtr++] = (float)tempQuadraturePhase;
                        }
                        break;
                    case OrfsFilterType.Gaussian:
                        // Gaussian taps are real and symmetric around the centre tap; their
                        // imaginary parts stay 0.
                        int zeroPointOfAbsTrace = filterSingleSide * 2;
                        filterCoef[zeroPointOfAbsTrace] = 1f;
                        // exp(-4 ln2 f² / rbw²) is 1 at the centre and 0.5 at f = rbw / 2.
                        double tempConst = Math.Log(2.0) * 4.0 / rbw / rbw;
                        for (int iii = 1; iii <= filterSingleSide; iii++)
                        {
                            double tempOffset = iii * fftStepFrequency;
                            double tempCoef = Math.Exp(-tempConst * tempOffset * tempOffset);
                            float tempCoeff = (float)tempCoef;
                            filterCoef[zeroPointOfAbsTrace + iii * 2] = tempCoeff; // This is even for only abs (no phase).
                            filterCoef[zeroPointOfAbsTrace - iii * 2] = tempCoeff;
                        }
                        break;
                }
                //Update cache
                if (m_filterCoef.Count >= MAX_RBWFILTER_BUFFER)
                {
                    //Old element is replaced if necessary
                    m_filterCoef.Clear();
                }
                // When the cache is full it is emptied entirely before the new entry is added.
                m_filterCoef.Add(new RbwFilterCoefType(rbw, filterCoef, orfsFilterType));
                filterCoeffs = filterCoef;
            }

            return filterCoeffs;
        }
        #endregion  ORFS Fft ifft
        #endregion ORFS

        #region SA_SweepAcq
        private void SetFrameTriggerSyncForHarmMeas()
        {
            // Free run drops frame sync, periodic triggering uses this measurement's period and
            // sync, RF burst syncs to RF burst, external triggers leave the current setting, and
            // any other source drops sync.
            switch (this.TriggerSource)
            {
                case PhysicsEnums.TriggerSource.Free:
                    //Assumed that Sweep compelete event is sent off right after Setup becasue of high speed acquisition.
                    m_saSweepAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;
                    break;
                case PhysicsEnums.TriggerSource.Period:
                    m_saSweepAcqHandler.FrameTriggerPeriod = this.FrameTriggerPeriod;
                    m_saSweepAcqHandler.FrameTriggerSync = this.FrameTriggerSync;
                    break;
                case PhysicsEnums.TriggerSource.RFBurst:
                    m_saSweepAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.RFBurst;
                    break;
                case PhysicsEnums.TriggerSource.ExtFront:
                case PhysicsEnums.TriggerSource.ExtRear:
                    break;
                default:
                    m_saSweepAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;
                    break;
            }
        }

        /// <summary>
        /// This is locally syncronous call back and be called starting BW109.
        /// Sweep completion event handler.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSaSweepAcqCompleted(object sender, EventArgs e)
        {
            // After an abort no trace is stored and completion is not reported.
            if (m_Aborted) return;
            // -1 means this callback delivers the zero-span trace.
            if (m_sweepAcqCount == -1)
            {
                // Only NumValidBuckets points are copied, so the trace length follows what the
                // sweep delivered.
                if (!HarmonicsStateActive)
                {
                    //copy into pre-allocated trace model variable.
                    m_zeroSpanTraceBuffer.CopyFrom(m_saSweepAcqHandler.Data,
                        0, 0, m_saSweepAcqHandler.NumValidBuckets, true);
                    ZeroSpanTrace = m_zeroSpanTraceBuffer;
                }
                else
                {
                    m_zeroSpanTraceBuffer.CopyFrom(m_saSweepAcqHandler.Data,
                        0, 0, m_saSweepAcqHandler.NumValidBuckets, true);
                    ZeroSpanTrace = m_zeroSpanTraceBuffer;
                    // With harmonics active, zero span is followed at once by harmonic 0, and
                    // completion waits for the last harmonic.
                    m_sweepAcqCount = 0;
                    //next Acq
                    if (!m_Aborted)
                    {
                        m_saSweepAcqHandler.CenterFrequency = this.HarmonicsFreqList[0];

                        // With Free or RF burst triggering, the harmonic sweeps run free with no
                        // frame sync.
                        if (TriggerSource == PhysicsEnums.TriggerSource.Free ||
                            TriggerSource == PhysicsEnums.TriggerSource.RFBurst)
                        {
                            m_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
                            // This is only for compensating BW109 delay that just changes trigger source.
                            m_saSweepAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;
                        }
                        SpeedMarker.Mark("CGsmMAC.SaSweepAcqHandler acq0");
                        m_saSweepAcqHandler.Setup();
                        m_saSweepAcqHandler.Execute();
                    }
                    // Returns without completing; the next callback continues the chain.
                    return;
                }
            }
            else
            {
                // Harmonic traces copy the whole Data buffer, unlike the zero-span copy.
                m_harmonicsTraceBuffer[m_sweepAcqCount].CopyFrom(m_saSweepAcqHandler.Data,
                    0, 0, m_saSweepAcqHandler.Data.Length, true);
                HarmonicsTraces[m_sweepAcqCount] = m_harmonicsTraceBuffer[m_sweepAcqCount];

                m_sweepAcqCount++;
                // The chain continues until NumOfHarmonics traces are stored. With 3, callbacks
                // store indexes 0, 1 and 2, and the third one completes the swept half.
                if (m_sweepAcqCount != this.NumOfHarmonics)
                {
                    //next Acq
                    if (!m_Aborted)
                    {
                        m_saSweepAcqHandler.CenterFrequency = this.HarmonicsFreqList[m_sweepAcqCount];

                        if (TriggerSource == PhysicsEnums.TriggerSource.Free ||
                            TriggerSource == PhysicsEnums.TriggerSource.RFBurst)
                        {
                            m_saSweepAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
                            // This is only for compensating BW109 delay that just changes trigger source.
                            m_saSweepAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;
                        }
                        SpeedMarker.Mark("CGsmMAC.SaSweepAcqHandler acq"+m_sweepAcqCount.ToString());
                        m_saSweepAcqHandler.Setup();
                        m_saSweepAcqHandler.Execute();
                    }
                    return;
                }
            }
            SpeedMarker.Mark("CGsmMac.ZspOrHarmComplete");
            MeasurementComplete( AcquisitionType.Sweep);
        }
        #endregion

        #region Enums
        /// <summary>
        /// Tells MeasurementComplete which half has finished.
        /// </summary>
        private enum AcquisitionType
        {
            IQ,
            Sweep
        }

        /// <summary>
        /// Selects the group-delay formula in CalcGroupDelay. The IQ trigger compensation uses
        /// Flattop, and ORFS maps its filter type to SyncTuned5 or Gaussian.
        /// </summary>
        private enum FilterType
        {
            SyncTuned5,
            Flattop,
            Gaussian
        }

        /// <summary>
        /// Decides which offset lists InitializeOffsetSettings merges; any other value falls into
        /// the Modulation branch.
        /// </summary>
        public enum MeasType
        {
            [ScpiName("MSWitching")]
            [GuiName("Mod & Switch")]
            ModAndSwitch = 0,
            [ScpiName("MODulation")]
            [GuiName("Modulation")]
            Modulation = 1,
            [ScpiName("SWITching")]
            [GuiName("Switching")]
            Switching = 2,
        }

        /// <summary>
        /// Chooses linear or dB averaging of modulation power across bursts in AvgResults.
        /// </summary>
        public enum ModAverage
        {
            [ScpiName("RMS")]
            [GuiName("PowerAverage")]
            PowerAverage = 0,
            [ScpiName("LOG")]
            [GuiName("LogPowerAverage")]
            LogPowerAverage = 1,
        }

        /// <summary>
        /// Within log averaging, chooses whether the trace is logged before windowing (Legacy) or
        /// the window mean is logged (Standard).
        /// </summary>
        public enum ModAvgTypeLog
        {
            [ScpiName("LEGacy")]
            [GuiName("Legacy")]
            Legacy = 0,
            [ScpiName("STANdard")]
            [GuiName("Standard")]
            Standard = 1,
        }

        /// <summary>
        /// RBW filter shape used by getFilter; it also selects the group delay used for envelope
        /// extraction.
        /// </summary>
        public enum OrfsFilterType
        {
            [ScpiName("FPST")]
            [GuiName("5-P Sync Tuned")]
            SyncTuned5 = 0,
            [ScpiName("GAUSsian")]
            [GuiName("Gaussian")]
            Gaussian = 1,
        }

        /// <summary>
        /// Per-sweep analysis path: GSM runs the Pfer handler, EDGE the EDGE handler.
        /// </summary>
        public enum RadioFormatType
        {
            [ScpiName("PFERror")]
            [GuiName("GSM")]
            GSM = 0,
            [ScpiName("EEVM")]
            [GuiName("EDGE")]
            EDGE = 1,
        }
        #endregion Enums

        #region VectorManagement
        /// <summary>
        /// Materia(prepare/release).
        /// </summary>
        public override void PrepareResources()
        {
            this.AllocSegment<float>(m_IqAcqDataFloat, MAX_NUM_OF_SAMPLES * 2); //No clear, because sufficient zero padding is required

            // Slice buffer for the longest burst: 2 × ceil(0.00096154 × 45e6) = 2 × 43270 = 86540
            // floats.
            this.AllocSegment<float>(m_IqAcqDataBebop, 2 * (int)Math.Ceiling(SINGLE_CAPTURE_TIME * MAX_SAMPLE_RATE));
            this.AllocSegment<float>(m_EntireMagSqr, MAX_NUM_OF_SAMPLES);

            // ORFS working buffers sized for the largest FFT, twice that where the data is
            // complex.
            this.AllocSegment<float>(m_IqAcqDataOrfs, MAX_FFT_LENGTH * 2);
            this.AllocSegment<float>(m_fftDataInVolts, MAX_FFT_LENGTH * 2);
            this.AllocSegment<float>(m_filteredData, MAX_FFT_LENGTH * 2);
            this.AllocSegment<float>(m_filterInitial, MAX_FFT_LENGTH * 2);
            this.AllocSegment<float>(m_windowRemovedRfEnvelope, MAX_FFT_LENGTH);
            this.AllocSegment<float>(m_tempAvgTrace, MAX_FFT_LENGTH);

            // Per-sweep results need 30 × 2 × 8 = 480 values, and the all-bursts results 480 × 16
            // = 7680.
            this.AllocSegment<double>(m_MultiOffsetResults, MAX_OFFSETS_MAC * 2 * MAX_NUM_OF_FREQUENCY);
            this.AllocSegment<double>(m_MultiOffsetAllResults, MAX_OFFSETS_MAC * 2 * MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            this.AllocSegment<double>(m_MultiOffsetAllResultsInitial, m_MultiOffsetAllResults.MaxLength);

            this.AllocSegment<double>(m_zeroSpanTraceBuffer, MAX_SWEEP_POINTS);
            for (int ii = 0; ii < MAX_NUM_OF_HARMONICS; ii++)
            {
                this.AllocSegment<double>(m_harmonicsTraceBuffer[ii], MAX_SWEEP_POINTS);
            }

            // The conductors allocate their own buffers. PrepareVectors then binds arrays to
            // variables and builds the ORFS structures, which OrfsClearResults needs on the next
            // Execute.
            m_fftConductor.PrepareResources();
            m_resultsConductor.PrepareResources();
            PrepareVectors();
            // Cached filters are cleared on every prepare.
            m_filterCoef.Clear();
        }

        /// <summary>
        /// Release all memories.
        /// </summary>
        public override void ReleaseResources()
        {
            // Scalar results are reset and local arrays dropped; the traces are resized to empty.
            ResetTracesAndScalarResults();

            m_fftConductor.ReleaseResources();
            m_resultsConductor.ReleaseResources();

            m_filterCoef.Clear();
            // Per-burst ORFS arrays are dropped; OrfsClearResults rebuilds them.
            ReleaseOrfsArrays();
        }


        /// <summary>
        /// Pepare memory for cgsmParams.
        /// </summary>
        private void PrepareVectors()
        {
            //CgsmTrace
            ConfigureVariables(NameStrings.EachFreqStart, ref m_EachFreqStart, MAX_NUM_OF_FREQUENCY);
            // ConfigureVariables binds each field to an array in m_Variables, creating one when
            // the stored array is missing or sized differently.
            ConfigureVariables(NameStrings.EachFreqLength, ref m_EachFreqLength, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables(NameStrings.EachBurstMeasStart, ref m_EachBurstMeasStart, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);

            // ListFrequency gets room for MAX_NUM_OF_FREQUENCY entries.
            ConfigureVariables<double>(NameStrings.ListFrequency, MAX_NUM_OF_FREQUENCY);

            //Local buffer
            Utilities.AllocateArray(ref m_EachDataValid, MAX_NUM_OF_BURSTS);
            Utilities.AllocateArray(ref m_EachMeasResidue, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            // Indexed by list element: with the split there can be 2 × 8 = 16 elements, which
            // matches MAX_NUM_OF_BURSTS.
            Utilities.AllocateArray(ref m_MeasStartOffset, MAX_NUM_OF_BURSTS);
            //Local Each Frequency
            Utilities.AllocateArray(ref m_FreqListOffset, MAX_NUM_OF_BURSTS);
            Utilities.AllocateArray(ref m_FreqListLength, MAX_NUM_OF_BURSTS);

            ConfigureVariables(NameStrings.EachT0OffsetRaw, ref m_EachT0OffsetRaw, MAX_NUM_OF_BURSTS * MAX_NUM_OF_FREQUENCY);
            ConfigureVariables(NameStrings.UsefulPartMagSq, ref m_EachUsefulPartPwr, MAX_NUM_OF_BURSTS * MAX_NUM_OF_FREQUENCY);

            //PvT
            ConfigureVariables(NameStrings.EachIqOffset, ref m_EachIqOffset, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);

            //Bebop

            //Common
            ConfigureVariables(NameStrings.EachT0Offset, ref m_EachT0Offset, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachTSC, ref m_EachTSC, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);

            //Pfer
            ConfigureVariables<double>(NameStrings.PferAvgRmsPhaseError, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferAvgPeakPhaseError, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferAvgPeakPhaseSymbol, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferAvgFrequencyError, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferAvgIqOffset, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferAvgT0Offset, MAX_NUM_OF_FREQUENCY);

            ConfigureVariables<double>(NameStrings.PferMaxRmsPhaseError, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferMaxPeakPhaseError, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferMaxPeakPhaseSymbol, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferMaxFrequencyError, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferMaxIqOffset, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.PferMaxT0Offset, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<int>(NameStrings.PferTSC, MAX_NUM_OF_FREQUENCY);

            //Local Each Burst
            ConfigureVariables(NameStrings.EachPferRmsPhaseError, ref m_EachPferRmsPhaseError, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachPferPeakPhaseError, ref m_EachPferPeakPhaseError, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachPferPeakPhaseSymbol, ref m_EachPferPeakPhaseSymbol, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachPferFrequencyError, ref m_EachPferFrequencyError, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);

            //Edge
            ConfigureVariables<double>(NameStrings.EdgeEvm95th, MAX_NUM_OF_FREQUENCY);

            ConfigureVariables<double>(NameStrings.EdgeEvmRms, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeEvmRmsMax, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeEvmPeak, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeEvmPeakMax, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeMagErr, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeMagErrMax, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeMagPeak, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeMagPeakMax, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgePhaseErr, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgePhaseErrMax, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgePhasePeak, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgePhasePeakMax, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeFreqErr, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeFreqErrMax, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeIqOffset, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeAmpDroop, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeT0Offset, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<double>(NameStrings.EdgeAMPMOffset, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<int>(NameStrings.EdgeEvmPeakSym, MAX_NUM_OF_FREQUENCY);
            ConfigureVariables<int>(NameStrings.EdgeTSC, MAX_NUM_OF_FREQUENCY);

            //Local Each burst
            ConfigureVariables(NameStrings.EachEdgeEvm95th, ref m_EachEdgeEvm95th, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);

            ConfigureVariables(NameStrings.EachEdgeEvmRms, ref m_EachEdgeEvmRms, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgeEvmPeak, ref m_EachEdgeEvmPeak, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgeMagErr, ref m_EachEdgeMagErr, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgeMagPeak, ref m_EachEdgeMagPeak, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgePhaseErr, ref m_EachEdgePhaseErr, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgePhasePeak, ref m_EachEdgePhasePeak, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgeFreqErr, ref m_EachEdgeFreqErr, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgeAmpDroop, ref m_EachEdgeAmpDroop, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgeAMPMOffset, ref m_EachEdgeAMPMOffset, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);
            ConfigureVariables(NameStrings.EachEdgeEvmPeakSym, ref m_EachEdgeEvmPeakSym, MAX_NUM_OF_FREQUENCY * MAX_NUM_OF_BURSTS);

            #region IQ Settings
            //list
            if (m_HwIqListElements == null ||
                m_HwIqListElements.Length != MAX_NUM_OF_BURSTS)
            {
                // Pool of reusable list entries, one per possible list element.
                m_HwIqListElements = new ListInfo.ListIqInfo[MAX_NUM_OF_BURSTS];
                for (int ii = 0; ii < m_HwIqListElements.Length; ii++)
                {
                    m_HwIqListElements[ii] = new ListInfo.ListIqInfo();
                }
            }
            // set the model variable to the array for the IQ acq data
            m_Variables[NameStrings.IqAcqDataFloat].Value = m_IqAcqDataFloat;
            #endregion IQ Settings


            #region ORFS Settings
            // settings relted to measurement of ORFS
            m_MultiOffsetResults.Resize(m_MultiOffsetResults.MaxLength);
            // Buffers are resized to their capacity before being published, so readers see the
            // full layout.
            m_Variables["MultiOffsetResults"].Value = m_MultiOffsetResults;

            m_MultiOffsetAllResults.Resize(m_MultiOffsetAllResults.MaxLength);
            m_Variables["MultiOffsetAllResults"].Value = m_MultiOffsetAllResults;

            m_MultiOffsetAllResultsInitial.Resize(m_MultiOffsetAllResultsInitial.MaxLength);
            // Template of invalid markers used by OrfsClearResults.
            for (int ii = 0; ii < m_MultiOffsetAllResultsInitial.Length; ii++)
            {
                m_MultiOffsetAllResultsInitial[ii] = INVALID_RESULT_VALUE;
            }
            #endregion ORFS Settings

            #region ORFS Cgsm structures
            // demodulated results for up to 8 frequencies and for the 8 offsets
            //check structures, reconfig if needed.
            ConstructOrfsStructures();
            #endregion
        }

        private void ResetTracesAndScalarResults()
        {
            // Acquisition results go back to their defaults.
            m_Variables[NameStrings.TriggerInterpolatorTimeSr].Value = 0.0;
            m_Variables[NameStrings.TriggerDelaySr].Value = 0.0;
            m_Variables[NameStrings.CaptureSuccess].Value = false;

            // Local arrays are dropped; PrepareVectors passes them to Utilities.AllocateArray
            // again before the next run.
            m_EachDataValid = null;
            m_EachMeasResidue = null;
            m_MeasStartOffset = null;
            m_FreqListOffset = null;
            m_FreqListLength = null;

            m_HwIqList = null;

            // ConstructOrfsStructures creates this array again when it is null.
            m_numberOfOffsets = null;

            // The traces become empty but stay registered in m_Variables.
            m_zeroSpanTraceBuffer.Resize(0);
            for (int ii = 0; ii < m_harmonicsTraceBuffer.Length; ii++)
            {
                m_harmonicsTraceBuffer[ii].Resize(0);
            }
        }

        private void PferAndEdgeClearResults()
        {
            // Fills every element of each published summary array with its marker. SetVariables
            // skips any entry that does not hold an array of the marker's type.
            SetVariables(NameStrings.PferAvgRmsPhaseError, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferAvgPeakPhaseError, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferAvgPeakPhaseSymbol, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferAvgFrequencyError, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.PferAvgIqOffset, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferAvgT0Offset, INVALID_RESULT_VALUE);

            SetVariables(NameStrings.PferMaxRmsPhaseError, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferMaxPeakPhaseError, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferMaxPeakPhaseSymbol, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferMaxFrequencyError, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.PferMaxIqOffset, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.PferMaxT0Offset, INVALID_RESULT_VALUE);
            // The int marker makes T int, which matches the int[] entries for TSC and peak symbol.
            SetVariables(NameStrings.PferTSC, INVALID_RESULT_INTVALUE);

            SetVariables(NameStrings.EdgeEvm95th, INVALID_RESULT_VALUE);

            SetVariables(NameStrings.EdgeEvmRms, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeEvmRmsMax, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeEvmPeak, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeEvmPeakMax, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeMagErr, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeMagErrMax, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeMagPeak, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeMagPeakMax, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgePhaseErr, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.EdgePhaseErrMax, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.EdgePhasePeak, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.EdgePhasePeakMax, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.EdgeFreqErr, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.EdgeFreqErrMax, INVALID_FREQ_VALUE);
            SetVariables(NameStrings.EdgeIqOffset, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeAmpDroop, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeT0Offset, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeAMPMOffset, INVALID_RESULT_VALUE);
            SetVariables(NameStrings.EdgeEvmPeakSym, INVALID_RESULT_INTVALUE);
            SetVariables(NameStrings.EdgeTSC, INVALID_RESULT_INTVALUE);
        }

        private void PferAndEdgeClearInternalResults()
        {
            m_PferLastRmsPhaseError = INVALID_RESULT_VALUE;
            m_PferLastPeakPhaseError = INVALID_RESULT_VALUE;
            m_PferLastPeakPhaseSymbol = INVALID_RESULT_VALUE;
            m_PferLastFrequencyError = INVALID_FREQ_VALUE;
            m_PferLastIqOffset = INVALID_RESULT_VALUE;
            m_PferLastT0OffsetTime = INVALID_RESULT_VALUE;
            m_PferLastTSC = INVALID_RESULT_INTVALUE;

            m_EdgeLastNinetyFifthPercentileEVM = INVALID_RESULT_VALUE;
            m_EdgeLastSymbolRmsEVM = INVALID_RESULT_VALUE;
            m_EdgeLastSymbolRmsMagnitudeError = INVALID_RESULT_VALUE;
            m_EdgeLastSymbolRmsPhaseError = INVALID_FREQ_VALUE;
            m_EdgeLastSymbolRmsFrequencyError = INVALID_FREQ_VALUE;
            m_EdgeLastSymbolPeakEVM = INVALID_RESULT_VALUE;
            m_EdgeLastSymbolPeakEVMIndex = INVALID_RESULT_INTVALUE;
            m_EdgeLastSymbolPeakMagnitudeError = INVALID_RESULT_VALUE;
            m_EdgeLastSymbolPeakPhaseError = INVALID_FREQ_VALUE;
            m_EdgeLastSymbolIQOffset = INVALID_RESULT_VALUE;
            m_EdgeLastSymbolDroopRate = INVALID_RESULT_VALUE;
            m_EdgeLastT0OffsetTime = INVALID_RESULT_VALUE;
            m_EdgeLastTSC = INVALID_RESULT_INTVALUE;
            m_EdgeLastAmPmTimeSkewInSymbols = INVALID_RESULT_VALUE;
            // Sweep bounds and slice starts are cleared; -1 marks a burst that has not been
            // located.
            Array.Clear(m_EachFreqStart, 0, m_EachFreqStart.Length);
            Array.Clear(m_EachFreqLength, 0, m_EachFreqLength.Length);
            for (int ii = 0; ii < m_EachBurstMeasStart.Length; ii++)
            {
                m_EachBurstMeasStart[ii] = -1;
                m_EachMeasResidue[ii] = 0.0;
            }
            // All per-burst arrays share the length MAX_NUM_OF_BURSTS × MAX_NUM_OF_FREQUENCY, so
            // one loop resets them all.
            for (int ii = 0; ii < m_EachT0OffsetRaw.Length; ii++)
            {
                m_EachT0OffsetRaw[ii] = -1.0;
                m_EachUsefulPartPwr[ii] = INVALID_RESULT_VALUE;
                m_EachIqOffset[ii] = INVALID_RESULT_VALUE;
                m_EachT0Offset[ii] = INVALID_RESULT_VALUE;
                m_EachTSC[ii] = INVALID_RESULT_INTVALUE;

                m_EachPferRmsPhaseError[ii] = INVALID_RESULT_VALUE;
                m_EachPferPeakPhaseError[ii] = INVALID_RESULT_VALUE;
                m_EachPferPeakPhaseSymbol[ii] = INVALID_RESULT_VALUE;
                m_EachPferFrequencyError[ii] = INVALID_FREQ_VALUE;
                m_EachEdgeEvm95th[ii] = INVALID_RESULT_VALUE;

                m_EachEdgeEvmRms[ii] = INVALID_RESULT_VALUE;
                m_EachEdgeEvmPeak[ii] = INVALID_RESULT_VALUE;
                m_EachEdgeMagErr[ii] = INVALID_RESULT_VALUE;
                m_EachEdgeMagPeak[ii] = INVALID_RESULT_VALUE;
                m_EachEdgePhaseErr[ii] = INVALID_FREQ_VALUE;
                m_EachEdgePhasePeak[ii] = INVALID_FREQ_VALUE;
                m_EachEdgeFreqErr[ii] = INVALID_FREQ_VALUE;
                m_EachEdgeAmpDroop[ii] = INVALID_RESULT_VALUE;
                m_EachEdgeAMPMOffset[ii] = INVALID_RESULT_VALUE;
                m_EachEdgeEvmPeakSym[ii] = INVALID_RESULT_INTVALUE;
            }
        }

        private double ConvertDbmToLinear(double input)
        {
            // 10^(x / 10): -30 gives 0.001.
            return Math.Pow(10, input / 10.0);
        }

        private double ConvertLinearToDbm(double input)
        {
            // 10 log10(x): 0 gives negative infinity and a negative input gives NaN.
            return 10 * Math.Log10(input);
        }

        private void ConfigureVariables<T>(string name, ref T[] localArray, int arraySize)
        {
            // When the stored array already has the requested length, neither it nor localArray is
            // changed.
            T[] tmpArray = this.m_Variables[name].Value as T[];
            if (tmpArray == null || tmpArray.Length != arraySize)
            {
                localArray = new T[arraySize];
                this.m_Variables[name].Value = localArray;
            }
        }

        private void ConfigureVariables<T>(string name, int arraySize)
        {
            // Same size check for entries that have no local field.
            T[] tmpArray = this.m_Variables[name].Value as T[];
            if (tmpArray == null || tmpArray.Length != arraySize)
            {
                this.m_Variables[name].Value = new T[arraySize];
            }
        }

        private void SetVariables<T>(string name, T defaultValue)
        {
            // Entries that do not hold an array of T are left as they are.
            T[] tmpArray = this.m_Variables[name].Value as T[];
            if (tmpArray != null)
            {
                for (int ii = 0; ii < tmpArray.Length; ii++)
                {
                    tmpArray[ii] = defaultValue;
                }
            }
        }
        #endregion VectorManagement

        #region BebopDebugHandler
        public void StoreBebopParams(string filePath)
        {
            try
            {
                // Writes the Pfer handler's parameters and input signal under filePath. A failure
                // goes to a debug assertion instead of propagating.
                BebopDebug.StoreBebopParams(this.m_BebopPfer, filePath);
                BebopDebug.StoreBebopInputSignal(this.m_BebopPfer, filePath);
            }
            catch (Exception e)
            {
                AssertUtil.DebugAssert("CombinedGsm::StoreBebopParams", false, e.Message, e.StackTrace);
            }
        }

        public void StoreBebopOutputs(string filePath)
        {
            try
            {
                // Makes the same two calls on the Pfer handler as StoreBebopParams.
                BebopDebug.StoreBebopParams(this.m_BebopPfer, filePath);
                BebopDebug.StoreBebopInputSignal(this.m_BebopPfer, filePath);
            }
            catch (Exception e)
            {
                AssertUtil.DebugAssert("CombinedGsm::StoreBebopOutputs", false, e.Message, e.StackTrace);
            }
        }
        #endregion
        #endregion Instance method
    }
}
