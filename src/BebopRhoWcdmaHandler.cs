/*
 * Extends the WCDMA Bebop handler with per-slot result traces and a timing-difference measurement
 * between two pilot channels. ConstructVariables fills the slot container with one default trace
 * set per slot, PrepareResources fills it again, and ReleaseResources empties the sets. After the
 * base class runs CompositeAnalysis or SyncEVMAnalysis, the Bebop result hashtables are copied
 * into those slot sets, with dBm values shifted by the impedance compensation. On an asynchronous
 * handler, ExecuteTaskSttdMeasure runs two composite analyses with different sync modes and may
 * refine a small result with the multi-channel estimator. It then stores the result under
 * timeOffset, sets the SttdDiffResultValid flag and calls OnCompleted.
 */
using Agilent.Common.MemoryManager;
using System;
using System.Collections;
using System.ComponentModel;
using Agilent.SA.InstInterfaces;
using Bebop;

namespace Agilent.SA.MAC
{
    public class BebopRhoWcdmaHandler : WcdmaBebopHandler
    {
        /// <summary>
        /// Adds two names to the inherited ones: the variables created in AddVariables. It also
        /// adds lowercase-first aliases for the per-slot trace and Bebop result keys that
        /// AddTraceElements, the restore methods and the timing measurement look up.
        /// </summary>
        public new class NameStrings : WcdmaBebopHandler.NameStrings
        {
            public const string RunSCHProjection = "runSCHProjection";
            /// <summary>
            /// Key of the flag wrapped by the SttdDiffResultValid property. ExecuteTaskSttdProc and
            /// ExecuteTaskSttdMeasure set it to tell whether timeOffset holds a real pilot
            /// difference or the sentinel.
            /// </summary>
            public const string SttdDiffResultValid = "STTD Diff Result Valid";

            // This file writes the names in camel case; they stand for the same variables as the common names.
            public const string activeChannelListV = ActiveChannelListV;
            public const string activeChannelTauV = ActiveChannelTauV;
            public const string activeChannelThetaV = ActiveChannelThetaV;
            public const string burstedChannelFlag = BurstedChannelFlag;
            public const string channelAnalysisDemodulatedSymbolBV = ChannelAnalysisDemodulatedSymbolBV;
            public const string channelAnalysisDemodulatedSymbolBVCwl = ChannelAnalysisDemodulatedSymbolBVCwl;
            public const string channelAnalysisDespreadSymbolPowerV = ChannelAnalysisDespreadSymbolPowerV;
            public const string channelAnalysisDespreadSymbolV = ChannelAnalysisDespreadSymbolV;
            public const string channelAnalysisModFormat = ChannelAnalysisModFormat;
            public const string detectedPreambleSignature = DetectedPreambleSignature;
            public const string enableMultiChannelTimingCompensation = EnableMultiChannelTimingCompensation;
            /// <summary>
            /// Unlike the other aliases, this one and skipSynchronization come from
            /// WcdmaDemodCommon.NameStrings; ExecuteTaskSttdProc passes both to Bebop as input
            /// data.
            /// </summary>
            public const string evmSlotIndex = WcdmaDemodCommon.NameStrings.EvmSlotIndex;
            public const string firstPcgIndex = FirstPcgIndex;
            public const string globalDecisionPointV = GlobalDecisionPointV;
            public const string globalEVMPointsPerDecision = GlobalEVMPointsPerDecision;
            public const string globalEVMV = GlobalEVMV;
            public const string globalErrorV = GlobalErrorV;
            public const string globalGainImbalance = GlobalGainImbalance;
            public const string globalIQOffset = GlobalIQOffset;
            public const string globalMagnitudeErrorV = GlobalMagnitudeErrorV;
            public const string globalPeakEVM = GlobalPeakEVM;
            public const string globalPeakEVMIndex = GlobalPeakEVMIndex;
            public const string globalPeakMagErrorIndex = GlobalPeakMagErrorIndex;
            public const string globalPeakMagnitudeError = GlobalPeakMagnitudeError;
            public const string globalPeakPhaseError = GlobalPeakPhaseError;
            public const string globalPeakPhaseErrorIndex = GlobalPeakPhaseErrorIndex;
            public const string globalPhaseErrorV = GlobalPhaseErrorV;
            public const string globalPhaseOffsetInDegs = GlobalPhaseOffsetInDegs;
            public const string globalQuadratureError = GlobalQuadratureError;
            public const string globalReferenceV = GlobalReferenceV;
            public const string globalRho = GlobalRho;
            public const string globalRmsEVM = GlobalRmsEVM;
            public const string globalRmsFrequencyError = GlobalRmsFrequencyError;
            public const string globalRmsMagnitudeError = GlobalRmsMagnitudeError;
            public const string globalRmsPhaseError = GlobalRmsPhaseError;
            public const string modFormatListV = ModFormatListV;
            public const string normalizedCDEV = NormalizedCDEV;
            public const string normalizedCDPV = NormalizedCDPV;
            public const string normalizedPSCHPowerInDB = NormalizedPSCHPowerInDB;
            public const string normalizedSSCHPowerInDB = NormalizedSSCHPowerInDB;
            public const string numActiveChannels = NumActiveChannels;
            public const string peakActiveCdeCodeIndex = PeakActiveCdeCodeIndex;
            public const string peakActiveCdeCodeLevel = PeakActiveCdeCodeLevel;
            public const string peakActiveCdeIQPart = PeakActiveCdeIQPart;
            public const string peakActiveCdeValue = PeakActiveCdeValue;
            public const string peakCdeCodeIndex = PeakCdeCodeIndex;
            public const string peakCdeCodeLevel = PeakCdeCodeLevel;
            public const string peakCdeIQPart = PeakCdeIQPart;
            public const string peakCdeValue = PeakCdeValue;
            public const string pschIsInverted = PschIsInverted;
            public const string relativeCDEV = RelativeCDEV;
            public const string skipSynchronization = WcdmaDemodCommon.NameStrings.SkipSynchronization;
            public const string sschIsInverted = SschIsInverted;
            public const string symbolDecisionPointV = SymbolDecisionPointV;
            public const string symbolEVMV = SymbolEVMV;
            public const string symbolErrorV = SymbolErrorV;
            public const string symbolMagnitudeErrorV = SymbolMagnitudeErrorV;
            public const string symbolPeakEVM = SymbolPeakEVM;
            public const string symbolPeakEVMIndex = SymbolPeakEVMIndex;
            public const string symbolPeakMagErrorIndex = SymbolPeakMagErrorIndex;
            public const string symbolPeakMagnitudeError = SymbolPeakMagnitudeError;
            public const string symbolPeakPhaseError = SymbolPeakPhaseError;
            public const string symbolPeakPhaseErrorIndex = SymbolPeakPhaseErrorIndex;
            public const string symbolPhaseErrorV = SymbolPhaseErrorV;
            public const string symbolPowerOnOffBV = SymbolPowerOnOffBV;
            public const string symbolPowerOnOffBVCwl = SymbolPowerOnOffBVCwl;
            public const string symbolReferenceV = SymbolReferenceV;
            public const string symbolRho = SymbolRho;
            public const string symbolRmsEVM = SymbolRmsEVM;
            public const string symbolRmsMagnitudeError = SymbolRmsMagnitudeError;
            public const string symbolRmsPhaseError = SymbolRmsPhaseError;
            public const string syncFrequencyErrorInHz = SyncFrequencyErrorInHz;
            public const string syncModeSelection = SyncModeSelection;
            public const string syncModeSelectionDownlink = SyncModeSelectionDownlink;
            public const string syncSlotFormatUsed = SyncSlotFormatUsed;
            public const string timeOffset = TimeOffset;
            public const string totalNumSlots = TotalNumSlots;
            public const string totalPowerFullLengthInDBm = TotalPowerFullLengthInDBm;
            public const string totalPowerInThisSlotInDBm = TotalPowerInThisSlotInDBm;
            public const string unnormalizedCDEV = UnnormalizedCDEV;
            public const string unnormalizedCDPV = UnnormalizedCDPV;
            public const string unnormalizedPSCHPowerInDBm = UnnormalizedPSCHPowerInDBm;
            public const string unnormalizedSSCHPowerInDBm = UnnormalizedSSCHPowerInDBm;
            public const string useMultiChannelEstimator = UseMultiChannelEstimator;
        }      

        /// <summary>
        /// Code level and index that the second pass of ExecuteTaskSttdProc accepts, as an
        /// alternative to the CPICH1 pair, when deciding that pilot 2 is present.
        /// </summary>
        public const int CPICH_CODE_LEVEL = 8;
        public const int CPICH_CODE_INDEX = 0;

        /// <summary>
        /// Level and index pairs are matched against the (level, index, IQ part) triples of the
        /// active channel list. The two pilots share level 9 and differ only in index, so one list
        /// entry can never match both.
        /// </summary>
        public const int CPICH1_CODE_LEVEL = 9;
        public const int CPICH2_CODE_LEVEL = 9;
        public const int CPICH1_CODE_INDEX = 0;
        public const int CPICH2_CODE_INDEX = 1;

        /// <summary>
        /// Sentinel returned by ExecuteTaskSttdProc when either pilot is missing, and by
        /// TimeOffsetInMultiChanEst in negated form. Because 3,840,000 is below 2^24, it passes
        /// through the float conversion there without rounding and compares equal again as a
        /// double.
        /// </summary>
        public const double INVALID_TIMEOFFSET_VALUE = 3.84e+6;

        /// <summary>
        /// Scale factors for ConvertUSecToChip and ConvertChipToUSec, which pair them with
        /// SignalChipRate taken as chips per second.
        /// </summary>
        public const double RATIO_USEC_TO_SEC = 1.0e-6;
        public const double RATIO_SEC_TO_USEC = 1.0e+6;

        /// <summary>
        /// Backed by the variable created in AddVariables rather than by a field. Convert.ToBoolean
        /// turns a stored null into false and any nonzero stored number into true.
        /// </summary>
        [Category("WCDMA ModAcc Results")]
        public bool SttdDiffResultValid
        {
            get { return System.Convert.ToBoolean(m_Variables[NameStrings.SttdDiffResultValid].Value); }
            set { m_Variables[NameStrings.SttdDiffResultValid].Value = value; }
        }

        /// Member variable declarations /////////////////////////////////////////////////////////////////////////////
        Variables m_TracesSlot = new Variables();
        #region (bebop variables)
        /// <summary>
        /// Kept as a field and passed by reference to BebopInterfaceUtil.GetOutputDataInArray in
        /// the first pilot pass of ExecuteTaskSttdProc.
        /// </summary>
        ManagedVector m_activeChannelListV = new ManagedVector();
        ManagedVector m_activeChannelTauV = new ManagedVector();
        float[] m_zeroVector = new float[ 1 ];
        #endregion (bebop variables)
  

        #region (constructor and initializers)
        /// Constructor ////////////////////////////////////////////////////////////////////////////////////////
        public BebopRhoWcdmaHandler(bool isSync, Agilent.SA.InstInterfaces.IBebopServer bebopServer) : base(isSync, bebopServer)
        {
            // Only an asynchronous handler gets a worker thread. ExecuteTaskSttdMeasure is
            // registered on it under the task name "ExecuteSttdMeasure" and ends by calling
            // OnCompleted.
            if (isSync == false)
            {
                m_thread = new EngineThread(this.ToString());
                m_thread.AddMethod("ExecuteSttdMeasure", ExecuteTaskSttdMeasure);
            }
        }
            
        /// <summary>
        /// SttdDiffResultValid reads and writes the entry added here, which starts as false until a
        /// timing measurement sets it.
        /// </summary>
        private void AddVariables()
        {
            this.Variables.Add(NameStrings.RunSCHProjection, true); // Default
            this.Variables.Add(NameStrings.SttdDiffResultValid, false);    // Don't Remove
        }

        /// <summary>
        /// Order matters: base variables come first, then the slot trace sets are built and the
        /// slot container is registered under its name, and this class's own two variables come
        /// last.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            ConstructSlotTraces();
            this.Variables.Add("Bebop Result Traces by Slot", m_TracesSlot);
            AddVariables();
        }

        /// <summary>
        /// Replaces every slot entry from 0 to m_maxTotalNumSlots - 1 with a fresh Variables
        /// holding the defaults from AddTraceElements. It runs at construction and again in
        /// PrepareResources, so each measurement starts from default traces instead of an earlier
        /// run's results.
        /// </summary>
        protected void ConstructSlotTraces()
        {
            for (int slot = 0; slot < m_maxTotalNumSlots; slot++)
            {
                m_TracesSlot[slot] = new Variables();
                AddTraceElements((Variables)m_TracesSlot[slot]);
            }
        }

        /// <summary>
        /// Empties each slot's trace set but leaves the slot entries in place, so the container
        /// keeps its count until ConstructSlotTraces replaces them. An empty container returns at
        /// once.
        /// </summary>
        protected void DestructSlotTraces()
        {
            int slotCount = m_TracesSlot.Count;
            if (slotCount == 0) return;

            for (int index = 0; index < slotCount; index++)
            {
                ((Variables)m_TracesSlot[index]).Clear();
            }
        }

        /// <summary>
        /// Set the possible combination of traces
        /// </summary>
        /// <seealso cref="WcdmaDemodCommon.CreateMemberForEachSysVar"/>
        /// <param name="traceVariables"></param>
        public void AddTraceElements(Variables traceVariables)
        {
            // Clearing first means a set that already holds entries starts over with only the
            // defaults added below.
            traceVariables.Clear();

            //Dummy data to allocate a segment
            double[] dummyDouble = new double[1];
            float[] dummyFloat = new float[1];
            int[] dummyInt = new int[1];
            bool[] dummyBool = new bool[1];
            // Allocates a one-element segment from the dummy float array using initArraySegF,
            // which then serves as the default value for each segment-typed trace below.
            ArrayManager<float> argArrayManager = new ArrayManager<float>(dummyFloat);
            argArrayManager.AllocSegment(initArraySegF, dummyFloat.Length);

            #region Instantiate each trace/result parameter with corresponding name detailed in the "Results Name Table" doc
            // Vector results start as one-element arrays, and RestoreTracesBySlotIndex later
            // overwrites them from ManagedVector.Data. Scalars start at zero, false or a fixed
            // enum value. The power entries use (float)0.0 to match the float sums written on
            // restore.
            traceVariables.Add(NameStrings.activeChannelListV, dummyFloat);
            traceVariables.Add(NameStrings.activeChannelTauV, dummyFloat);
            traceVariables.Add(NameStrings.activeChannelThetaV, dummyFloat);
            traceVariables.Add(NameStrings.burstedChannelFlag, false);
            traceVariables.Add(NameStrings.channelAnalysisDemodulatedSymbolBV, dummyBool);
            traceVariables.Add(NameStrings.channelAnalysisDemodulatedSymbolBVCwl, 2);
            traceVariables.Add(NameStrings.channelAnalysisDespreadSymbolPowerV, initArraySegF);
            traceVariables.Add(NameStrings.channelAnalysisDespreadSymbolV, initArraySegF);
            traceVariables.Add(NameStrings.channelAnalysisModFormat, WcdmaDemodCommon.NextBopModFormatType.QPSK);
            traceVariables.Add(NameStrings.firstPcgIndex, 0);
            traceVariables.Add(NameStrings.globalDecisionPointV, initArraySegF);
            traceVariables.Add(NameStrings.globalEVMPointsPerDecision, 1);
            traceVariables.Add(NameStrings.globalEVMV, initArraySegF);
            traceVariables.Add(NameStrings.globalErrorV, initArraySegF);
            traceVariables.Add(NameStrings.globalGainImbalance, 0.0);
            traceVariables.Add(NameStrings.globalIQOffset, 0.0);
            traceVariables.Add(NameStrings.globalMagnitudeErrorV, initArraySegF);
            traceVariables.Add(NameStrings.globalPeakEVM, 0.0);
            traceVariables.Add(NameStrings.globalPeakEVMIndex, 0);
            traceVariables.Add(NameStrings.globalPeakMagErrorIndex, 0);
            traceVariables.Add(NameStrings.globalPeakMagnitudeError, 0.0);
            traceVariables.Add(NameStrings.globalPeakPhaseError, 0.0);
            traceVariables.Add(NameStrings.globalPeakPhaseErrorIndex, 0);
            traceVariables.Add(NameStrings.globalPhaseErrorV, initArraySegF);
            traceVariables.Add(NameStrings.globalPhaseOffsetInDegs, 0.0);
            traceVariables.Add(NameStrings.globalQuadratureError, 0.0);
            traceVariables.Add(NameStrings.globalReferenceV, initArraySegF);
            traceVariables.Add(NameStrings.globalRho, 0.0);
            traceVariables.Add(NameStrings.globalRmsEVM, 0.0);
            traceVariables.Add(NameStrings.globalRmsFrequencyError, 0.0);
            traceVariables.Add(NameStrings.globalRmsMagnitudeError, 0.0);
            traceVariables.Add(NameStrings.globalRmsPhaseError, 0.0);
            traceVariables.Add(NameStrings.modFormatListV, dummyFloat);
            traceVariables.Add(NameStrings.normalizedCDEV, initArraySegF);
            traceVariables.Add(NameStrings.normalizedCDPV, initArraySegF);
            traceVariables.Add(NameStrings.relativeCDEV, initArraySegF);
            traceVariables.Add(NameStrings.normalizedPSCHPowerInDB, (float)0.0);
            traceVariables.Add(NameStrings.normalizedSSCHPowerInDB, (float)0.0);
            traceVariables.Add(NameStrings.numActiveChannels, 0);
            traceVariables.Add(NameStrings.peakActiveCdeCodeIndex, 0);
            traceVariables.Add(NameStrings.peakActiveCdeCodeLevel, 0);
            traceVariables.Add(NameStrings.peakActiveCdeIQPart, WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            traceVariables.Add(NameStrings.peakActiveCdeValue, 0.0);
            traceVariables.Add(NameStrings.peakCdeCodeIndex, 0);
            traceVariables.Add(NameStrings.peakCdeCodeLevel, 0);
            traceVariables.Add(NameStrings.peakCdeIQPart, WcdmaDemodCommon.DemodIQPartType.DEMOD_Q_PART);
            traceVariables.Add(NameStrings.peakCdeValue, 0.0);
            traceVariables.Add(NameStrings.pschIsInverted, false);
            traceVariables.Add(NameStrings.sschIsInverted, false);
            traceVariables.Add(NameStrings.syncSlotFormatUsed, 0);
            traceVariables.Add(NameStrings.symbolDecisionPointV, initArraySegF);
            traceVariables.Add(NameStrings.symbolEVMV, initArraySegF);
            traceVariables.Add(NameStrings.symbolErrorV, initArraySegF);
            traceVariables.Add(NameStrings.symbolMagnitudeErrorV, initArraySegF);
            traceVariables.Add(NameStrings.symbolPeakEVM, 0.0);
            traceVariables.Add(NameStrings.symbolPeakEVMIndex, 0);
            traceVariables.Add(NameStrings.symbolPeakMagErrorIndex, 0);
            traceVariables.Add(NameStrings.symbolPeakMagnitudeError, 0.0);
            traceVariables.Add(NameStrings.symbolPeakPhaseError, 0.0);
            traceVariables.Add(NameStrings.symbolPeakPhaseErrorIndex, 0);
            traceVariables.Add(NameStrings.symbolPhaseErrorV, initArraySegF);
            traceVariables.Add(NameStrings.symbolPowerOnOffBV, dummyBool);
            traceVariables.Add(NameStrings.symbolPowerOnOffBVCwl, 2);
            traceVariables.Add(NameStrings.symbolReferenceV, initArraySegF);
            traceVariables.Add(NameStrings.symbolRho, 0.0);
            traceVariables.Add(NameStrings.symbolRmsEVM, 0.0);
            traceVariables.Add(NameStrings.symbolRmsMagnitudeError, 0.0);
            traceVariables.Add(NameStrings.symbolRmsPhaseError, 0.0);
            traceVariables.Add(NameStrings.syncFrequencyErrorInHz, 0.0);
            traceVariables.Add(NameStrings.timeOffset, 0.0);
            traceVariables.Add(NameStrings.totalPowerFullLengthInDBm, (float)0.0);
            traceVariables.Add(NameStrings.totalPowerInThisSlotInDBm, (float)0.0);
            traceVariables.Add(NameStrings.unnormalizedCDEV, initArraySegF);
            traceVariables.Add(NameStrings.unnormalizedCDPV, initArraySegF);
            traceVariables.Add(NameStrings.unnormalizedPSCHPowerInDBm, (float)0.0);
            traceVariables.Add(NameStrings.unnormalizedSSCHPowerInDBm, (float)0.0);
            traceVariables.Add(NameStrings.IOffset, 0.0);
            traceVariables.Add(NameStrings.QOffset, 0.0);
            // Literal key rather than a NameStrings constant; RestoreTracesBySlotIndex reads and
            // writes it under the same spelling.
            traceVariables.Add("3gppDownlinkPrimaryScramblingCodeNoDetected", 0);
            traceVariables.Add(NameStrings.detectedPreambleSignature, 0);
            #endregion Instantiate each trace/result parameter with corresponding name detailed in the "Results Name Table" doc
        }


        /// <summary>
        /// System hook that gets executed whenever a measurement is about to start
        /// </summary>
        /// <seealso cref="IEngineHandler.PrepareResources"/>
        public override void PrepareResources()
        {
            // Base preparation runs first. Every slot trace set is then rebuilt with defaults, so
            // slots that the new run leaves without output do not show results from an earlier
            // measurement.
            base.PrepareResources();
            ConstructSlotTraces();
        }

        /// <summary>
        /// System hook that gets executed whenever a measurement is stopped before completion
        /// </summary>
        /// <seealso cref="IEngineHandler.ReleaseResources"/>
        public override void ReleaseResources()
        {
            // Only the contents of each slot set are cleared; the next PrepareResources or
            // ConstructVariables rebuilds them.
            base.ReleaseResources();
            DestructSlotTraces();
        }
        #endregion (constructor and initializers)

        #region (measurement related)
        /// <summary>
        /// Public pass-through, so ExecuteTaskSttdProc can apply the full composite parameter set
        /// before its first pilot pass.
        /// </summary>
        public void ApplyCompositeAnalysis()
        {
           base.ApplyCompositeAnalysis();
        }

        /// <summary>
        /// Perform a composite analysis
        /// </summary>
        /// <param name="IsCaptureDataChanged"></param>
        public override void CompositeAnalysis(bool IsCaptureDataChanged)
        {
            // The base analysis runs first; the loop below then copies whatever it left in
            // OutputDataSlot into the slot trace sets.
            base.CompositeAnalysis(IsCaptureDataChanged);

            // Copy the hashtable of the output data from Bebop to member variables

            object totalNumSlotObj = this.Variables[NameStrings.totalNumSlots].Value;
            // The slot count comes from the totalNumSlots variable. A slot whose OutputDataSlot
            // entry is null is skipped and keeps its previous traces. Example: with 3 slots and
            // output only for slots 0 and 2, slot 1 keeps the defaults set by PrepareResources.
            int totalNumSlots = System.Convert.ToInt32(totalNumSlotObj);

            for(int slot=0; slot<totalNumSlots; slot++)
            {
                if(OutputDataSlot[slot] != null)
                {
                    RestoreTracesBySlotIndex(slot, (Hashtable)OutputDataSlot[slot]);
                }
            }
        }

        public override void SyncEVMAnalysis(bool IsCaptureDataChanged)
        {
            base.SyncEVMAnalysis(IsCaptureDataChanged);

            // Copy the hashtable of the output data from Bebop to member variables
            if(m_outputDataSyncEVM != null)
            {
                // Only slot 0 is refreshed, and only when the base analysis left a non-null sync
                // EVM result table.
                RestoreTracesForSyncEVM(m_outputDataSyncEVM);
            }
        }
        #endregion (measurement related)

        /// <summary>
        /// Treats activeChannelList as consecutive triples of (code level, code index, IQ part),
        /// one per active channel. It reports whether any of the first numOfActiveChannels triples
        /// matches all three values. Example: with a count of 2, the second channel is read from
        /// elements 3, 4 and 5. A count of zero or less returns false without touching the array;
        /// otherwise the array must hold at least 3 × count elements.
        /// </summary>
        bool IsChannelActive(float[] activeChannelList, int numOfActiveChannels, int codeLevel, int codeIndex, WcdmaDemodCommon.DemodIQPartType iqPart)
        {
            if (numOfActiveChannels <= 0)
                return false;

            // The float elements are compared with the int arguments for exact equality, so a
            // stored value must be a whole number to match.
            for (int i = 0; i < numOfActiveChannels; i++)
                if ((activeChannelList[(3 * i)] == codeLevel) && (activeChannelList[(3 * i) + 1] == codeIndex)
                    && (activeChannelList[(3 * i) + 2] == (int)iqPart))
                    return true;

            return false;
        }

        /// <summary>
        /// Runs on the engine thread and starts from the pilot difference returned by
        /// ExecuteTaskSttdProc. When that difference is valid and within half a chip either way, it
        /// is replaced by the multi-channel estimator's tau difference, converted back to
        /// microseconds. If the estimator finds only one pilot, the result becomes the sentinel and
        /// the flag is cleared.
        /// </summary>
        public void ExecuteTaskSttdMeasure()
        {
            double timeOffset = ExecuteTaskSttdProc(true);

            if( SttdDiffResultValid == true)
            {
                // Example: if SignalChipRate is 3.84e6, a difference of 0.1 µs is 0.384 chips,
                // inside the window, so the estimator is consulted. A difference of 0.2 µs is
                // 0.768 chips and is kept unchanged.
                double timeOffsetInChip = ConvertUSecToChip(timeOffset);

                if( (timeOffsetInChip <= 0.5) && (timeOffsetInChip >= -0.5) )
                {
                    timeOffsetInChip = TimeOffsetInMultiChanEst();
                    // The estimator signals a missing pilot with the negated sentinel, so the sign
                    // checked here must match its return value.
                    if (timeOffsetInChip == -INVALID_TIMEOFFSET_VALUE)
                    {
                        timeOffset = INVALID_TIMEOFFSET_VALUE;
                        SttdDiffResultValid = false;
                    }
                    else
                        timeOffset = ConvertChipToUSec(timeOffsetInChip);
                }
            }

            // Written on every path, including the invalid ones, so readers of timeOffset must
            // check SttdDiffResultValid before using the value.
            m_Variables[NameStrings.timeOffset].Value = timeOffset;
            OnCompleted();
        }

        /// <summary>
        /// Multiplies by 1e-6 to get seconds and then by SignalChipRate to get chips;
        /// ConvertChipToUSec is its inverse.
        /// </summary>
        public double ConvertUSecToChip(double usecValue)
        {
            return (usecValue * RATIO_USEC_TO_SEC) * SignalChipRate;
        }

        /// <summary>
        /// Divides by chips per microsecond. Example: 0.5 chip at a rate of 3.84e6 gives 0.5 / 3.84
        /// ≈ 0.13 µs.
        /// </summary>
        public double ConvertChipToUSec(double chipValue)
        {
            return (chipValue / (SignalChipRate / RATIO_SEC_TO_USEC));
        }

        /// <summary>
        /// Runs two passes. The first synchronizes with downlink sync mode 4 and reads the time
        /// offset straight from Bebop if the CPICH2 pair is listed with the IQ part. The second
        /// uses the CPICH sync flow through CompositeAnalysis and reads the offset from the
        /// variable table if the CPICH1 or CPICH pair is active. Only when both passes find their
        /// pilot does it return the first offset minus the second and set SttdDiffResultValid.
        /// Otherwise it returns the sentinel and clears the flag.
        /// </summary>
        public double ExecuteTaskSttdProc(bool isApplyAllParameters)
        {
            bool usePilot1 = false;
            bool usePilot2 = false;
            bool ch1Active = false;
            bool ch2Active = false;
            double pilot1TimeOffsetInChip = 0.0;
            double pilot2TimeOffsetInChip = 0.0;
            double sttdDiffInUsec;

            #region Pilot 1 Measurement

            SetAnalysisMode("CompositeAnalysis");

            // With isApplyAllParameters, the downlink sync mode variable is set and the whole
            // composite parameter set is applied. Otherwise only the sync mode parameter is handed
            // to Bebop before init.
            if (isApplyAllParameters)
            {
                this.Variables[NameStrings.syncModeSelectionDownlink].Value = 4;
                ApplyCompositeAnalysis();
            }
            else
            {
                // set only necessary traces.
                int value = 4;
                BebopInterface.setParameterData(NameStrings.syncModeSelection, value);
                BebopInterface.init();
            }

            // Input data
            SetInputData();

            BebopInterface.setInputData(NameStrings.skipSynchronization, false);    // core will execute synchronization.

            BebopInterface.setInputData(NameStrings.evmSlotIndex, 0);   // core starts synchronization in idle slot.

            BebopInterface.go();

            // Recover output data
            float[] activeList1 = BebopInterfaceUtil.GetOutputDataInArray(BebopInterface, NameStrings.activeChannelListV,
                ref m_activeChannelListV);

            int numActiveChannels1 = BebopInterfaceUtil.GetOutputDataInInt(BebopInterface, NameStrings.numActiveChannels);

            // Pilot 1 counts only when the CPICH2 level and index are listed with the IQ part.
            // Otherwise its offset stays 0.0 and the final result becomes invalid.
            usePilot1 = IsChannelActive(activeList1, numActiveChannels1, CPICH2_CODE_LEVEL, CPICH2_CODE_INDEX,
                                WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART);

            if (usePilot1 == true)
                pilot1TimeOffsetInChip = BebopInterfaceUtil.GetOutputDataInDouble(BebopInterface, NameStrings.timeOffset);
            else
                pilot1TimeOffsetInChip = 0.0;

            #endregion

            #region Pilot 2 Measurement

            // The second pass switches to the CPICH sync flow and calls this class's
            // CompositeAnalysis override, so the slot traces are refreshed as a side effect.
            // ActiveChannelListV, NumActiveChannels and timeOffset are read after this pass.
            SetAnalysisMode("CompositeAnalysis");

            int value_ = /*0*/(int)WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW;
            BebopInterface.setParameterData(NameStrings.syncModeSelection, value_);
            BebopInterface.init();

            // Input data
            CompositeAnalysis(true);

            // Recover output data

            ch1Active = IsChannelActive(ActiveChannelListV, NumActiveChannels, CPICH1_CODE_LEVEL, CPICH1_CODE_INDEX,
                WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART);

            // Pilot 2 is accepted on either the CPICH1 pair or the CPICH pair, both with the IQ
            // part.
            ch2Active = IsChannelActive(ActiveChannelListV, NumActiveChannels, CPICH_CODE_LEVEL, CPICH_CODE_INDEX,
                WcdmaDemodCommon.DemodIQPartType.DEMOD_IQ_PART);

            if (ch1Active | ch2Active)
            {
                usePilot2 = true;
                // The unboxing cast needs the timeOffset variable to hold a boxed double; any
                // other stored type throws InvalidCastException.
                pilot2TimeOffsetInChip = (double)(this.Variables[NameStrings.timeOffset].Value);
            }
            else
            {
                usePilot2 = false;
                pilot2TimeOffsetInChip = 0.0;
            }

            #endregion

            // Example: pilot offsets of 1.25 and 1.0 give 0.25. If either pilot is missing, the
            // sentinel is returned whatever offsets were read.
            if (usePilot1 & usePilot2)
            {
                sttdDiffInUsec = (pilot1TimeOffsetInChip - pilot2TimeOffsetInChip);
                SttdDiffResultValid = true;
            }
            else
            {
                sttdDiffInUsec = INVALID_TIMEOFFSET_VALUE;
                SttdDiffResultValid = false;
            }

            return sttdDiffInUsec;
        }

        /// <summary>
        /// Reruns the composite analysis with the multi-channel estimator and timing compensation
        /// turned on, then looks up the tau of the CPICH1 and CPICH2 pairs. The tau list has one
        /// entry per channel, so the triple starting at 3i pairs with tauList[i]. Unlike
        /// IsChannelActive, the IQ part is not checked here. Returns tau2 − tau1 when both pilots
        /// are found, else the negated sentinel.
        /// </summary>
        private double TimeOffsetInMultiChanEst()
        {
            int value_ = /*0*/(int)WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW;
            BebopInterface.setParameterData(NameStrings.syncModeSelection, value_);
            BebopInterface.setParameterData(NameStrings.useMultiChannelEstimator, true);
            BebopInterface.setParameterData(NameStrings.enableMultiChannelTimingCompensation, true);
            BebopInterface.init();

            CompositeAnalysis(true);

            float[] activeList = ActiveChannelListV;
            float[] tauList = ActiveChannelTauV;
            int numActiveChannels = NumActiveChannels;

            bool pilot1Active = false;
            bool pilot2Active = false;
            float tauDiffValue = 0.0f;
            float tau1 = 0.0f;
            float tau2 = 0.0f;

            // The loop stops as soon as both pilots have been seen; a pilot listed twice before
            // the other appears keeps the later tau. Example: a tau of 0.30 for CPICH1 and 0.55
            // for CPICH2 returns 0.25.
            for (int i = 0; i < numActiveChannels; i++)
            {
                if (((int)activeList[(3 * i)] == CPICH1_CODE_LEVEL)
                    && ((int)activeList[(3 * i) + 1] == CPICH1_CODE_INDEX))
                {
                    tau1 = tauList[(i)];
                    pilot1Active = true;
                }

                if (((int)activeList[(3 * i)] == CPICH2_CODE_LEVEL)
                    && ((int)activeList[(3 * i) + 1] == CPICH2_CODE_INDEX))
                {
                    tau2 = tauList[(i)];
                    pilot2Active = true;
                }

                if (pilot1Active && pilot2Active)
                    break;
            }

            if (pilot1Active && pilot2Active)
                tauDiffValue = tau2 - tau1;
            else
                tauDiffValue = (float)-INVALID_TIMEOFFSET_VALUE;

            return tauDiffValue;
        }

        void RestoreTracesBySlotIndex(int slotIndex, Hashtable bebopResults)
        {
            // The unboxing cast requires ImpedanceCompensationInDBm to hold a boxed float. The
            // offset is added to every dBm power copied below. Example: a Bebop total power of -20
            // dBm with a compensation of 1.5 is stored as -18.5.
            float impedance = (float)(m_Variables["ImpedanceCompensationInDBm"].Value);

            // The slot's own trace set is edited in place; the write-back at the end stores the
            // same reference again.
            Variables tempTraces = m_TracesSlot[slotIndex] as Variables;

            // Each vector key must be present in bebopResults. Hashtable returns null for a
            // missing key, the cast passes the null through, and reading .Data then throws
            // NullReferenceException. A missing scalar key is stored as null instead.
            tempTraces[NameStrings.activeChannelListV].Value = ((ManagedVector)bebopResults[NameStrings.activeChannelListV]).Data;
            tempTraces[NameStrings.activeChannelTauV].Value = ((ManagedVector)bebopResults[NameStrings.activeChannelTauV]).Data;
            tempTraces[NameStrings.activeChannelThetaV].Value = ((ManagedVector)bebopResults[NameStrings.activeChannelThetaV]).Data;
            tempTraces[NameStrings.globalDecisionPointV].Value = ((ManagedVector)bebopResults[NameStrings.globalDecisionPointV]).Data;
            tempTraces[NameStrings.globalEVMV].Value = ((ManagedVector)bebopResults[NameStrings.globalEVMV]).Data;
            tempTraces[NameStrings.globalErrorV].Value = ((ManagedVector)bebopResults[NameStrings.globalErrorV]).Data;
            tempTraces[NameStrings.globalMagnitudeErrorV].Value = ((ManagedVector)bebopResults[NameStrings.globalMagnitudeErrorV]).Data;
            tempTraces[NameStrings.globalPhaseErrorV].Value = ((ManagedVector)bebopResults[NameStrings.globalPhaseErrorV]).Data;
            tempTraces[NameStrings.globalReferenceV].Value = ((ManagedVector)bebopResults[NameStrings.globalReferenceV]).Data;
            tempTraces[NameStrings.normalizedCDEV].Value = ((ManagedVector)bebopResults[NameStrings.normalizedCDEV]).Data;
            tempTraces[NameStrings.normalizedCDPV].Value = ((ManagedVector)bebopResults[NameStrings.normalizedCDPV]).Data;
            tempTraces[NameStrings.relativeCDEV].Value = ((ManagedVector)bebopResults[NameStrings.relativeCDEV]).Data;
            tempTraces[NameStrings.unnormalizedCDEV].Value = ((ManagedVector)bebopResults[NameStrings.unnormalizedCDEV]).Data;
            tempTraces[NameStrings.unnormalizedCDPV].Value = ((ManagedVector)bebopResults[NameStrings.unnormalizedCDPV]).Data;
            tempTraces[NameStrings.firstPcgIndex].Value = bebopResults[NameStrings.firstPcgIndex];
            tempTraces[NameStrings.globalEVMPointsPerDecision].Value = bebopResults[NameStrings.globalEVMPointsPerDecision];
            tempTraces[NameStrings.globalGainImbalance].Value = bebopResults[NameStrings.globalGainImbalance];
            tempTraces[NameStrings.globalIQOffset].Value = bebopResults[NameStrings.globalIQOffset];
            tempTraces[NameStrings.globalPeakEVM].Value = bebopResults[NameStrings.globalPeakEVM];
            tempTraces[NameStrings.globalPeakEVMIndex].Value = bebopResults[NameStrings.globalPeakEVMIndex];
            tempTraces[NameStrings.globalPeakMagErrorIndex].Value = bebopResults[NameStrings.globalPeakMagErrorIndex];
            tempTraces[NameStrings.globalPeakMagnitudeError].Value = bebopResults[NameStrings.globalPeakMagnitudeError];
            tempTraces[NameStrings.globalPeakPhaseError].Value = bebopResults[NameStrings.globalPeakPhaseError];
            tempTraces[NameStrings.globalPeakPhaseErrorIndex].Value = bebopResults[NameStrings.globalPeakPhaseErrorIndex];
            tempTraces[NameStrings.globalPhaseOffsetInDegs].Value = bebopResults[NameStrings.globalPhaseOffsetInDegs];
            tempTraces[NameStrings.globalQuadratureError].Value = bebopResults[NameStrings.globalQuadratureError];
            tempTraces[NameStrings.globalRho].Value = bebopResults[NameStrings.globalRho];
            tempTraces[NameStrings.globalRmsEVM].Value = bebopResults[NameStrings.globalRmsEVM];
            tempTraces[NameStrings.globalRmsFrequencyError].Value = bebopResults[NameStrings.globalRmsFrequencyError];
            tempTraces[NameStrings.globalRmsMagnitudeError].Value = bebopResults[NameStrings.globalRmsMagnitudeError];
            tempTraces[NameStrings.globalRmsPhaseError].Value = bebopResults[NameStrings.globalRmsPhaseError];
            tempTraces[NameStrings.numActiveChannels].Value = bebopResults[NameStrings.numActiveChannels];
            tempTraces[NameStrings.peakActiveCdeCodeIndex].Value = bebopResults[NameStrings.peakActiveCdeCodeIndex];
            tempTraces[NameStrings.peakActiveCdeCodeLevel].Value = bebopResults[NameStrings.peakActiveCdeCodeLevel];
            tempTraces[NameStrings.peakActiveCdeIQPart].Value = bebopResults[NameStrings.peakActiveCdeIQPart];
            tempTraces[NameStrings.peakActiveCdeValue].Value = bebopResults[NameStrings.peakActiveCdeValue];
            tempTraces[NameStrings.peakCdeCodeIndex].Value = bebopResults[NameStrings.peakCdeCodeIndex];
            tempTraces[NameStrings.peakCdeCodeLevel].Value = bebopResults[NameStrings.peakCdeCodeLevel];
            tempTraces[NameStrings.peakCdeIQPart].Value = bebopResults[NameStrings.peakCdeIQPart];
            tempTraces[NameStrings.peakCdeValue].Value = bebopResults[NameStrings.peakCdeValue];
            tempTraces[NameStrings.syncFrequencyErrorInHz].Value = bebopResults[NameStrings.syncFrequencyErrorInHz];
            tempTraces[NameStrings.timeOffset].Value = bebopResults[NameStrings.timeOffset];
            tempTraces[NameStrings.IOffset].Value = bebopResults[NameStrings.IOffset];
            tempTraces[NameStrings.QOffset].Value = bebopResults[NameStrings.QOffset];
            tempTraces["3gppDownlinkPrimaryScramblingCodeNoDetected"].Value = bebopResults["3gppDownlinkPrimaryScramblingCodeNoDetected"];
            // Convert.ToSingle accepts whatever numeric type Bebop returns, so the sum with the
            // float impedance offset stays a float, like the defaults in AddTraceElements.
            float valueInDBm = Convert.ToSingle(bebopResults[NameStrings.totalPowerFullLengthInDBm]);
            tempTraces[NameStrings.totalPowerFullLengthInDBm].Value = valueInDBm + impedance;
            valueInDBm = Convert.ToSingle(bebopResults[NameStrings.totalPowerInThisSlotInDBm]);
            tempTraces[NameStrings.totalPowerInThisSlotInDBm].Value = valueInDBm + impedance;

            // Downlink results add the modulation format list, the synchronization channel powers
            // and their inversion flags. Any other radio link stores the preamble signature and
            // sync slot format instead, and the unused group keeps its previous values.
            if (RadioLink == "WCDMADownlink")
            {
                tempTraces[NameStrings.modFormatListV].Value = ((ManagedVector)bebopResults[NameStrings.modFormatListV]).Data;
                tempTraces[NameStrings.normalizedPSCHPowerInDB].Value = bebopResults[NameStrings.normalizedPSCHPowerInDB];
                tempTraces[NameStrings.normalizedSSCHPowerInDB].Value = bebopResults[NameStrings.normalizedSSCHPowerInDB];
                valueInDBm = Convert.ToSingle(bebopResults[NameStrings.unnormalizedPSCHPowerInDBm]);
                tempTraces[NameStrings.unnormalizedPSCHPowerInDBm].Value = valueInDBm + impedance;
                valueInDBm = Convert.ToSingle(bebopResults[NameStrings.unnormalizedSSCHPowerInDBm]);
                tempTraces[NameStrings.unnormalizedSSCHPowerInDBm].Value = valueInDBm + impedance;
                tempTraces[NameStrings.pschIsInverted].Value = bebopResults[NameStrings.pschIsInverted];
                tempTraces[NameStrings.sschIsInverted].Value = bebopResults[NameStrings.sschIsInverted];
            }
            else
            {
                tempTraces[NameStrings.detectedPreambleSignature].Value = bebopResults[NameStrings.detectedPreambleSignature];
                tempTraces[NameStrings.syncSlotFormatUsed].Value = bebopResults[NameStrings.syncSlotFormatUsed];
            }

            m_TracesSlot[slotIndex] = tempTraces;
        }

        void RestoreTracesForSyncEVM(Hashtable bebopResults)
        {
            float impedance = (float)(m_Variables["ImpedanceCompensationInDBm"].Value);

            Variables tempTraces = m_TracesSlot[0] as Variables;

            tempTraces[NameStrings.globalDecisionPointV].Value = ((ManagedVector)bebopResults[NameStrings.globalDecisionPointV]).Data;
            tempTraces[NameStrings.globalEVMV].Value = ((ManagedVector)bebopResults[NameStrings.globalEVMV]).Data;
            tempTraces[NameStrings.globalErrorV].Value = ((ManagedVector)bebopResults[NameStrings.globalErrorV]).Data;
            tempTraces[NameStrings.globalMagnitudeErrorV].Value = ((ManagedVector)bebopResults[NameStrings.globalMagnitudeErrorV]).Data;
            tempTraces[NameStrings.globalPhaseErrorV].Value = ((ManagedVector)bebopResults[NameStrings.globalPhaseErrorV]).Data;
            tempTraces[NameStrings.globalReferenceV].Value = ((ManagedVector)bebopResults[NameStrings.globalReferenceV]).Data;
            tempTraces[NameStrings.firstPcgIndex].Value = bebopResults[NameStrings.firstPcgIndex];
            tempTraces[NameStrings.globalEVMPointsPerDecision].Value = bebopResults[NameStrings.globalEVMPointsPerDecision];
            tempTraces[NameStrings.globalGainImbalance].Value = bebopResults[NameStrings.globalGainImbalance];
            tempTraces[NameStrings.globalIQOffset].Value = bebopResults[NameStrings.globalIQOffset];
            tempTraces[NameStrings.globalPeakEVM].Value = bebopResults[NameStrings.globalPeakEVM];
            tempTraces[NameStrings.globalPeakEVMIndex].Value = bebopResults[NameStrings.globalPeakEVMIndex];
            tempTraces[NameStrings.globalPeakMagErrorIndex].Value = bebopResults[NameStrings.globalPeakMagErrorIndex];
            tempTraces[NameStrings.globalPeakMagnitudeError].Value = bebopResults[NameStrings.globalPeakMagnitudeError];
            tempTraces[NameStrings.globalPeakPhaseError].Value = bebopResults[NameStrings.globalPeakPhaseError];
            tempTraces[NameStrings.globalPeakPhaseErrorIndex].Value = bebopResults[NameStrings.globalPeakPhaseErrorIndex];
            tempTraces[NameStrings.globalPhaseOffsetInDegs].Value = bebopResults[NameStrings.globalPhaseOffsetInDegs];
            tempTraces[NameStrings.globalQuadratureError].Value = bebopResults[NameStrings.globalQuadratureError];
            tempTraces[NameStrings.globalRho].Value = bebopResults[NameStrings.globalRho];
            tempTraces[NameStrings.globalRmsEVM].Value = bebopResults[NameStrings.globalRmsEVM];
            tempTraces[NameStrings.globalRmsFrequencyError].Value = bebopResults[NameStrings.globalRmsFrequencyError];
            tempTraces[NameStrings.globalRmsMagnitudeError].Value = bebopResults[NameStrings.globalRmsMagnitudeError];
            tempTraces[NameStrings.globalRmsPhaseError].Value = bebopResults[NameStrings.globalRmsPhaseError];
            tempTraces[NameStrings.numActiveChannels].Value = 0;
            tempTraces[NameStrings.peakActiveCdeCodeIndex].Value = 0;
            tempTraces[NameStrings.peakActiveCdeCodeLevel].Value = 0;
            // Writing 0 here stores a plain int in place of the enum default from
            // AddTraceElements.
            tempTraces[NameStrings.peakActiveCdeIQPart].Value = 0;
            tempTraces[NameStrings.peakActiveCdeValue].Value = 0.0;
            tempTraces[NameStrings.peakCdeCodeIndex].Value = 0;
            tempTraces[NameStrings.peakCdeCodeLevel].Value = 0;
            tempTraces[NameStrings.peakCdeIQPart].Value = 0;
            tempTraces[NameStrings.peakCdeValue].Value = 0.0;
            tempTraces[NameStrings.syncFrequencyErrorInHz].Value = bebopResults[NameStrings.syncFrequencyErrorInHz];
            tempTraces[NameStrings.timeOffset].Value = bebopResults[NameStrings.timeOffset];
            tempTraces[NameStrings.IOffset].Value = 0.0;
            tempTraces[NameStrings.QOffset].Value = 0.0;
            // As in the per-slot restore, the full-length power gets the impedance offset added.
            float valueInDBm = Convert.ToSingle(bebopResults[NameStrings.totalPowerFullLengthInDBm]);
            tempTraces[NameStrings.totalPowerFullLengthInDBm].Value = valueInDBm + impedance;
            tempTraces[NameStrings.detectedPreambleSignature].Value = bebopResults[NameStrings.detectedPreambleSignature];
            tempTraces[NameStrings.syncSlotFormatUsed].Value = bebopResults[NameStrings.syncSlotFormatUsed];

            m_TracesSlot[0] = tempTraces;
        }
    }
}
