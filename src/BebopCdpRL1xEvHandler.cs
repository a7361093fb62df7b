/*
 * Drives the Bebop engine for an EV-DO uplink code-domain measurement. It moves results between
 * Bebop's hashtable form and the named values in m_Variables. Initialize or PrepareResources
 * builds per-slot result segments plus one extra margin index, wraps each index in a
 * BebopOutputSlot, and binds the one-slot, MAC and channel-analysis tables to those segments. A
 * measurement runs CompositeAnalysis once per slot, reading each slot's output through the table
 * bound to the margin index and copying it into that slot's BebopOutputSlot; it then publishes the
 * slot at demodAnalysisPCGOffset and derives per-slot modulation and activity flags in ModuType.
 * ChannelAnalysis then runs Bebop up to three times, once as configured and twice with forced
 * per-code modulation formats, to collect demodulated symbol bits. ClearBebopInterface must
 * precede AddElementsOutputData, because every table is filled with Hashtable.Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Bebop handler to process CDPD signal.
    /// </summary>
    ///
    public class BebopCdpRL1xEvHandler : RevDemodBebopHandlerBase
    {
        #region class variables

        /// <summary>
        /// NUM_OF_MERGIN_SLOTS,used due to the limitation of Bebop work mechanism.
        /// </summary>
        private const int NUM_OF_MERGIN_SLOTS = 1;

        /// <summary>
        /// NUM_OF_CHIPS_IN_SLOT_2560, using a constant number to clarify the code.
        /// </summary>
        private const int NUM_OF_CHIPS_IN_SLOT_2560 = 2560;

        /// <summary>
        /// MAX_SYMBOL_POINTS_FULL_MODE, buffer length for symbole powers.
        /// </summary>
        private const int MAX_SYMBOL_POINTS_FULL_MODE = 138240;

        /// <summary>
        /// MAX_SYMBOL_POINTS_LONG_MODE
        /// </summary>
        private const int MAX_SYMBOL_POINTS_LONG_MODE = 737280;

        /// <summary>
        /// MAX_CHIP_POINTS_LONG_MODE
        /// </summary>
        private const int MAX_CHIP_POINTS_LONG_MODE = 737280;

        #endregion class variables

        #region instance variables

        /// <summary>
        /// BebopOutputSlot contains one captured length trace and several traces with length as slot,
        /// it is used to store output data in same format as BEBOP.
        /// </summary>
        private BebopOutputSlot[] m_BebopOutputSlots;

        // output traces for per slot
        private ArraySegmentEx<float>[] m_ActiveChannelListV;               // Active channel list, slot length
        /// <summary>
        /// Like m_ActiveChannelListV above and the two arrays below, this holds one segment per
        /// slot plus the margin index. CreateResultArrays builds it, each BebopOutputSlot wraps one
        /// index, and OnAllocateArraySegments gives every entry a capacity of 2050 floats. The
        /// active channel list itself is read as consecutive triplets of code level, code index and
        /// IQ flag, where flag 0 is I, 1 is Q and 2 is both.
        /// </summary>
        private ArraySegmentEx<float>[] m_ActiveChannelTauV;                // Timing offset of in individual traffic channel, slot length
        private ArraySegmentEx<float>[] m_ActiveChannelThetaV;              // Phase offset of individual traffic channel code channel, slot length
        private ArraySegmentEx<float>[] m_ModFormatListV;                   // Modulation format list, slot length

        /// <summary>
        /// Every ManagedVector in this table wraps the margin index m_maxTotalNumSlots of the
        /// per-slot arrays. CompositeAnalysis reads each slot's Bebop output through this table
        /// before copying it into that slot. ModuType copies slots back into the same table, one at
        /// a time.
        /// </summary>
        private Hashtable m_OutputDataForOneSlot = new Hashtable();         // always runs with one slot
        /// <summary>
        /// After ConstrutOutputDataToMac fills it with placeholders, PackResultsToMacHashtable
        /// replaces its values with references to one slot's vectors and scalars.
        /// TakeTracesBySlotOffset then copies each entry into the m_Variables key of the same name,
        /// so every key here must exist in m_Variables.
        /// </summary>
        private Hashtable m_OutputDataToMac = new Hashtable();              // contains the data for MAC

        // for output traces for channel analyzer

        private ArraySegmentEx<float> m_symbolEVMV = new ArraySegmentEx<float>();
        /// <summary>
        /// These symbol traces are bound to the channel-analysis output table in
        /// ConstructOutputDataCau. Each gets a capacity of MAX_SYMBOL_POINTS_FULL_MODE floats, and
        /// PrepareResources resets it to length zero before every run.
        /// </summary>
        private ArraySegmentEx<float> m_symbolMagnitudeErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPhaseErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolDecisionPointV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolReferenceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolErrorV = new ArraySegmentEx<float>();
        /// <summary>
        /// This segment is allocated at twice MAX_SYMBOL_POINTS_LONG_MODE, which is 1,474,560
        /// floats. Its vector in the channel-analysis table is published as
        /// channelAnalysisDespreadSymbolV.
        /// </summary>
        private ArraySegmentEx<float> m_channelAnalysisDespreadSymbolV = new ArraySegmentEx<float>();
        /// <summary>
        /// The demod-bit segments below are each allocated at 65536 floats. OnAllocateArraySegments
        /// stores the segment objects themselves in m_Variables, so anything that reads
        /// DemodBitsVr, TotalDemodBitsVr or DemodBitsPackedVr sees these segments.
        /// </summary>
        private ArraySegmentEx<float> m_demodBitsVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_totaldemodBitsVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_demodBitsPackedVr = new ArraySegmentEx<float>();
        /// <summary>
        /// ModuType writes one modulation code from 0 to 4 per slot into this segment and resizes
        /// it to totalNumSlots. Its capacity is 256 entries.
        /// </summary>
        private ArraySegmentEx<float> m_ModSchemeSlotVr = new ArraySegmentEx<float>();
        /// <summary>
        /// ModuType writes 1 here for each slot in which IsChannelActive finds the analysed code,
        /// and 0 otherwise. The segment has the same 256-entry capacity as ModSchemeSlotVr.
        /// </summary>
        private ArraySegmentEx<float> m_ActiveFlagSlotVr = new ArraySegmentEx<float>();
        /// <summary>
        /// Scratch space for UpdateActiveChannelStatus. It holds four floats per active-channel
        /// triplet: level, index, IQ flag and mod format. Its 2048-float capacity therefore covers
        /// 512 triplets.
        /// </summary>
        private ArraySegmentEx<float> m_ActiveChannelListTemp = new ArraySegmentEx<float>();

        #endregion instance variables

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BebopCdpRL1xEvHandler"/> class.
        /// </summary>
        /// <param name="bebopServer">IBebopServer for CDP EV-DO UL Rev Demod meas</param>
        public BebopCdpRL1xEvHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
            // This default radio link lasts until Initialize replaces it with its mediatorName
            // argument. PrepareResources sends the current value to Bebop as the mediator.
            this.RadioLink = "EVDOUplink";
        }

        #endregion constructor

        #region functions

        /// <summary>
        /// Construct all output variables.
        /// </summary>
        protected override void ConstructVariables()
        {
            // Construct all inherited variables first:
            base.ConstructVariables();

            // This is need for all arrays that have data, but
            // that data is unknown at the time we are constructing arrays
            double[] doubleArray = new double[1];
            float[] floatArray = new float[1];
            bool[] boolArray = new bool[1];
            // The ArrayManager carves initArraySegF out of the one-element floatArray. Every trace
            // variable registered below therefore starts with a valid one-element segment.
            ArrayManager<float> memMgr = new ArrayManager<float>(floatArray);
            memMgr.AllocSegment(this.initArraySegF, floatArray.Length);

            // These defaults match the values ResetTracesAndScalarResults writes for the same
            // keys, for example alpha 0.22 and both code levels 2. Variables therefore read the
            // same after ReleaseResources as after construction.
            this.m_Variables.Add("activeIDMode", 0);
            this.m_Variables.Add("alpha", 0.22);
            this.m_Variables.Add("analysisMode", 0);
            this.m_Variables.Add("evmIncludingIQOffset", false);
            this.m_Variables.Add("maximumCodeLevel", 2);
            // With the minimum and maximum code levels both at 2, ChannelAnalysis builds a
            // mod-format list of 2^2 = 4 floats and sets only element 2.
            this.m_Variables.Add("minimumCodeLevel", 2);
            this.m_Variables.Add("spectralInversion", false);
            this.m_Variables.Add("totalNumSlots", 1);
            this.m_Variables.Add("demodAnalysisCodeIndex", 0);
            this.m_Variables.Add("demodAnalysisPCGOffset", 0);
            // This value is passed through ConvertToBebopIQPartString, which maps only "I_PART"
            // and "Q_PART". The stored default "BEBOP_I" therefore falls through to BEBOP_IQ. In
            // IsChannelActive it also matches flags 0, 1 and 2.
            this.m_Variables.Add("demodAnalysisIQPart", "BEBOP_I");
            // With minimum level 2 and this default level 4, ModuType counts 4 + 8 = 12 points for
            // levels 2 and 3. That puts the analysed level's pairs at offset 24.
            this.m_Variables.Add("demodAnalysisCodeLevel", 4);
            this.m_Variables.Add("demodAnalysisPCGInterval", 1);
            this.m_Variables.Add("disableFrequencyCompensation", false);
            this.m_Variables.Add("disablePhaseCompensation", false);

            this.m_Variables.Add("ActiveFlagSlotVr", this.initArraySegF);
            this.m_Variables.Add("burstedChannelFlag", false);
            this.m_Variables.Add("burstedChannelFlagI", false);
            this.m_Variables.Add("burstedChannelFlagQ", false);
            this.m_Variables.Add("channelAnalysisDemodulatedSymbolBV", boolArray);
            this.m_Variables.Add("channelAnalysisDemodulatedSymbolBVCwl", 2);
            this.m_Variables.Add("channelAnalysisDespreadSymbolV", this.initArraySegF);
            this.m_Variables.Add("channelAnalysisModFormat", EVDO.ModFormat.QPSK);
            this.m_Variables.Add("ChanDemodBitLength", doubleArray);
            this.m_Variables.Add("demodBitV", this.initArraySegF);
            this.m_Variables.Add("DemodBitsPackedVr", this.initArraySegF);
            this.m_Variables.Add("DemodBitsVr", this.initArraySegF);
            this.m_Variables.Add("ModSchemeSlotVr", this.initArraySegF);
            this.m_Variables.Add("detectedPreambleSignature", 0);
            this.m_Variables.Add("firstPcgIndex", 0);
            this.m_Variables.Add("normalizedPSCHPowerInDB", 0.0f);
            this.m_Variables.Add("normalizedSSCHPowerInDB", 0.0f);
            this.m_Variables.Add("peakActiveCdeCodeIndex", 0);
            this.m_Variables.Add("peakActiveCdeCodeLevel", 0);
            this.m_Variables.Add("peakActiveCdeIQPart", EVDO.DemodIQPartType.DemodQPart);
            this.m_Variables.Add("peakActiveCdeValue", 0.0f);
            this.m_Variables.Add("PSK8channelAnalysisDemodulatedSymbolBV", boolArray);
            this.m_Variables.Add("QPSKchannelAnalysisDemodulatedSymbolBV", boolArray);
            this.m_Variables.Add("syncSlotFormatUsed", 0);
            this.m_Variables.Add("symbolDecisionPointV", this.initArraySegF);
            this.m_Variables.Add("symbolEVMV", this.initArraySegF);
            this.m_Variables.Add("symbolErrorV", this.initArraySegF);
            this.m_Variables.Add("symbolMagnitudeErrorV", this.initArraySegF);
            this.m_Variables.Add("symbolPeakEVM", 0d);
            this.m_Variables.Add("symbolPeakEVMIndex", 0d);
            this.m_Variables.Add("symbolPeakMagErrorIndex", 0);
            this.m_Variables.Add("symbolPeakMagnitudeError", 0d);
            this.m_Variables.Add("symbolPeakPhaseError", 0d);
            this.m_Variables.Add("symbolPeakPhaseErrorIndex", 0);
            this.m_Variables.Add("symbolPhaseErrorV", this.initArraySegF);
            this.m_Variables.Add("symbolPowerOnOffBV", boolArray);
            this.m_Variables.Add("symbolPowerOnOffBVCwl", 2);
            this.m_Variables.Add("symbolReferenceV", this.initArraySegF);
            this.m_Variables.Add("symbolRho", 0d);
            this.m_Variables.Add("symbolRmsEVM", 0d);
            this.m_Variables.Add("symbolRmsMagnitudeError", 0d);
            this.m_Variables.Add("symbolRmsPhaseError", 0d);
            this.m_Variables.Add("syncConfigUsed", 0);
            this.m_Variables.Add("tDPCHConfidenceLevelInPercent", 0d);
            this.m_Variables.Add("tDPCHNumPilotBits", 0d);
            this.m_Variables.Add("tDPCHStatus", "TBD");
            this.m_Variables.Add("tDPCHValue", 0);
            this.m_Variables.Add("TotalDemodBitsVr", this.initArraySegF);
            this.m_Variables.Add("unnormalizedPSCHPowerInDBm", 0.0f);
            this.m_Variables.Add("unnormalizedSSCHPowerInDBm", 0.0f);
        }

        /// <summary>
        /// Sets the mediator name and slot capacity, builds the per-slot result arrays and the
        /// error table, and then rebuilds the Bebop output tables if a Bebop interface exists. The
        /// result arrays must exist before OnAllocateArraySegments runs, because that method
        /// allocates into each of their entries.
        /// </summary>
        public virtual void Initialize(string mediatorName, int maxTotalNumSlots)
        {
            this.RadioLink = mediatorName;

            // The slot arrays are built with m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS entries. The
            // extra index is the margin entry that the one-slot table reads through.
            this.m_maxTotalNumSlots = maxTotalNumSlots;

            // This must come before AddElementsOutputData, because ConstructOutputDataSlot indexes
            // these arrays at the margin position.
            this.CreateResultArrays();

            this.CreateErrorAndWarningTable();

            // mediatorName is as string like EVDOUplink, it can be used as the value "mediator" in Bebop AcpWCdma class.
            if (this.BebopInterface != null)
            {
                // Clearing empties the tables this class fills with Hashtable.Add and nulls the
                // output slots. Rebuilding them in the next call does not hit duplicate keys, and
                // ConstructOutputSlots sees null and recreates the slots.
                this.ClearBebopInterface();

                this.AddElementsOutputData();

                // The mediator is sent last, after the output tables are bound to their segments.
                this.BebopInterface.setMediator(mediatorName);
            }
        }

        /// <summary>
        /// Each array is created only while its field is null. A later Initialize with a different
        /// maxTotalNumSlots keeps the arrays sized by the first call, while the loops elsewhere use
        /// the new m_maxTotalNumSlots.
        /// </summary>
        private void CreateResultArrays()
        {
            if (this.m_globalEVMV == null)
            {
                // With m_maxTotalNumSlots = 10, the array has 11 entries. Indexes 0 to 9 hold slot
                // results, and index 10 is the margin entry the one-slot table wraps.
                this.m_globalEVMV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_globalEVMV);
            }

            if (this.m_globalMagnitudeErrorV == null)
            {
                this.m_globalMagnitudeErrorV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_globalMagnitudeErrorV);
            }

            if (this.m_globalPhaseErrorV == null)
            {
                this.m_globalPhaseErrorV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_globalPhaseErrorV);
            }

            if (this.m_globalDecisionPointV == null)
            {
                this.m_globalDecisionPointV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_globalDecisionPointV);
            }

            if (this.m_globalErrorV == null)
            {
                this.m_globalErrorV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_globalErrorV);
            }

            if (this.m_globalReferenceV == null)
            {
                this.m_globalReferenceV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_globalReferenceV);
            }

            if (this.m_normalizedCDEV == null)
            {
                this.m_normalizedCDEV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_normalizedCDEV);
            }

            if (this.m_normalizedCDPV == null)
            {
                this.m_normalizedCDPV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_normalizedCDPV);
            }

            if (this.m_unnormalizedCDEV == null)
            {
                this.m_unnormalizedCDEV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_unnormalizedCDEV);
            }

            if (this.m_unnormalizedCDPV == null)
            {
                this.m_unnormalizedCDPV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_unnormalizedCDPV);
            }

            if (this.m_ActiveChannelListV == null)
            {
                this.m_ActiveChannelListV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_ActiveChannelListV);
            }

            if (this.m_ActiveChannelTauV == null)
            {
                this.m_ActiveChannelTauV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_ActiveChannelTauV);
            }

            if (this.m_ActiveChannelThetaV == null)
            {
                this.m_ActiveChannelThetaV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_ActiveChannelThetaV);
            }

            if (this.m_ModFormatListV == null)
            {
                this.m_ModFormatListV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];
                this.CreatResultArray(this.m_ModFormatListV);
            }
        }

        /// <summary>
        /// Fills every entry with an empty ArraySegmentEx. OnAllocateArraySegments later allocates
        /// memory into these objects in place, so the references given to BebopOutputSlot stay
        /// valid.
        /// </summary>
        private void CreatResultArray(ArraySegmentEx<float>[] resultArray)
        {
            for (int i = 0; i < this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS; ++i)
            {
                resultArray[i] = new ArraySegmentEx<float>();
            }
        }

        private void ConstructOutputSlots()
        {
            if (this.m_BebopOutputSlots == null)
            {
                // The slot array has one BebopOutputSlot per entry of the result arrays, margin
                // index included.
                this.m_BebopOutputSlots = new BebopOutputSlot[this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS];

                // The order of these Add calls is the contract with the BebopOutputSlot
                // constructor, which reads position 0 as EVM through position 13 as the mod format
                // list. Reordering either side swaps traces between properties.
                ArrayList resultArray = new ArrayList();
                resultArray.Add(this.m_globalEVMV);
                resultArray.Add(this.m_globalMagnitudeErrorV);
                resultArray.Add(this.m_globalPhaseErrorV);
                resultArray.Add(this.m_globalDecisionPointV);
                resultArray.Add(this.m_globalErrorV);
                resultArray.Add(this.m_globalReferenceV);
                resultArray.Add(this.m_normalizedCDPV);
                resultArray.Add(this.m_normalizedCDEV);
                resultArray.Add(this.m_unnormalizedCDPV);
                resultArray.Add(this.m_unnormalizedCDEV);
                resultArray.Add(this.m_ActiveChannelListV);
                resultArray.Add(this.m_ActiveChannelTauV);
                resultArray.Add(this.m_ActiveChannelThetaV);
                resultArray.Add(this.m_ModFormatListV);

                for (int i = 0; i < this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS; i++)
                {
                    // Each slot wraps the segments at its own index in all fourteen arrays. Copies
                    // into a slot's vectors therefore land directly in the per-slot arrays.
                    this.m_BebopOutputSlots[i] = new BebopOutputSlot(resultArray, i);
                }
            }
        }

        /// <summary>
        /// this function constructs the map
        /// </summary>
        public override void AddElementsOutputData()
        {
            // Slot index m_maxTotalNumSlots + 1 - 1 is the margin entry, so Bebop output for every
            // slot passes through that one set of segments. The true flag adds descrambledChipV
            // bound to the capture-length chip buffer.
            this.ConstructOutputDataSlot(this.m_OutputDataForOneSlot, this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS - 1, true);

            // just to run bebop rev demod task with one slot, and output BEBOP-style vectors.
            this.ConstructOutputSlots();

            // The MAC table starts with placeholder values. TakeTracesBySlotOffset later
            // overwrites them with references to the selected slot.
            this.ConstrutOutputDataToMac();

            // Binds the channel-analysis table to this class's symbol segments. It uses
            // Hashtable.Add, so m_outputDataCau must already be empty.
            this.ConstructOutputDataCau(this.m_outputDataCau);
        }

        /// <summary>
        /// Builds a Bebop-style output table whose vector entries wrap the segments at slotIndex
        /// and whose scalar entries start at typed zeros. When isCaptureLengthTraceRequired is set,
        /// it also adds the capture-length descrambled chip trace.
        /// </summary>
        private void ConstructOutputDataSlot(Hashtable outputData, int slotIndex, bool isCaptureLengthTraceRequired)
        {
            ManagedVector translatedActiveChannel = new ManagedVector();
            ManagedVector translatedActiveChannelTau = new ManagedVector();
            ManagedVector translatedActiveChannelTheta = new ManagedVector();
            ManagedVector translatedGlobalDecisionPoint = new ManagedVector();
            ManagedVector translatedGlobalEvm = new ManagedVector();
            ManagedVector translatedGlobalError = new ManagedVector();
            ManagedVector translatedNormalizedCdp = new ManagedVector();
            ManagedVector translatedNormalizedCde = new ManagedVector();
            ManagedVector translatedUnNormalizedCdp = new ManagedVector();
            ManagedVector translatedUnNormalizedCde = new ManagedVector();
            ManagedVector translatedModFormatList = new ManagedVector();
            ManagedVector translatedGlobalMagnitudeError = new ManagedVector();
            ManagedVector translatedGlobalPhaseError = new ManagedVector();
            ManagedVector translatedGlobalReference = new ManagedVector();

            // Each new ManagedVector holds a reference to the slot's segment rather than a copy.
            // Data written through the table's vectors therefore lands in the per-slot arrays.
            translatedGlobalEvm.Data = this.m_globalEVMV[slotIndex];
            translatedGlobalMagnitudeError.Data = this.m_globalMagnitudeErrorV[slotIndex];
            translatedGlobalPhaseError.Data = this.m_globalPhaseErrorV[slotIndex];
            translatedGlobalDecisionPoint.Data = this.m_globalDecisionPointV[slotIndex];
            translatedGlobalError.Data = this.m_globalErrorV[slotIndex];
            translatedGlobalReference.Data = this.m_globalReferenceV[slotIndex];
            translatedNormalizedCdp.Data = this.m_normalizedCDPV[slotIndex];
            translatedNormalizedCde.Data = this.m_normalizedCDEV[slotIndex];
            translatedUnNormalizedCdp.Data = this.m_unnormalizedCDPV[slotIndex];
            translatedUnNormalizedCde.Data = this.m_unnormalizedCDEV[slotIndex];
            translatedActiveChannel.Data = this.m_ActiveChannelListV[slotIndex];
            translatedActiveChannelTau.Data = this.m_ActiveChannelTauV[slotIndex];
            translatedActiveChannelTheta.Data = this.m_ActiveChannelThetaV[slotIndex];
            translatedModFormatList.Data = this.m_ModFormatListV[slotIndex];

            outputData.Add("activeChannelListV", translatedActiveChannel);
            outputData.Add("activeChannelTauV", translatedActiveChannelTau);
            outputData.Add("activeChannelThetaV", translatedActiveChannelTheta);

            // The boxed type of each placeholder matters. GetResultsFromHashtable unboxes these
            // keys with casts such as (int), (double) and (float), and unboxing a value of another
            // type throws InvalidCastException.
            outputData.Add("detectedPreambleSignature", 0);
            outputData.Add("firstPcgIndex", 0);
            outputData.Add("globalDecisionPointV", translatedGlobalDecisionPoint);
            outputData.Add("globalEVMPointsPerDecision", 1);
            outputData.Add("globalEVMV", translatedGlobalEvm);
            outputData.Add("globalErrorV", translatedGlobalError);
            outputData.Add("globalGainImbalance", 0.0);
            outputData.Add("globalIQOffset", 0.0);
            outputData.Add("globalMagnitudeErrorV", translatedGlobalMagnitudeError);
            outputData.Add("globalPeakEVM", 0.0);
            outputData.Add("globalPeakEVMIndex", 0);
            outputData.Add("globalPeakMagErrorIndex", 0);
            outputData.Add("globalPeakMagnitudeError", 0.0);
            outputData.Add("globalPeakPhaseError", 0.0);
            outputData.Add("globalPeakPhaseErrorIndex", 0);
            outputData.Add("globalPhaseErrorV", translatedGlobalPhaseError);
            outputData.Add("globalPhaseOffsetInDegs", 0.0);
            outputData.Add("globalQuadratureError", 0.0);
            outputData.Add("globalReferenceV", translatedGlobalReference);
            outputData.Add("globalRho", 0.0);
            outputData.Add("globalRmsEVM", 0.0);
            outputData.Add("globalRmsFrequencyError", 0.0);
            outputData.Add("globalRmsMagnitudeError", 0.0);
            outputData.Add("globalRmsPhaseError", 0.0);
            outputData.Add("modFormatListV", translatedModFormatList);
            outputData.Add("normalizedCDEV", translatedNormalizedCde);
            outputData.Add("normalizedCDPV", translatedNormalizedCdp);
            outputData.Add("normalizedPSCHPowerInDB", 0.0f);
            outputData.Add("normalizedSSCHPowerInDB", 0.0f);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("peakActiveCdeCodeIndex", 0);
            outputData.Add("peakActiveCdeCodeLevel", 0);
            // The IQ part is stored here as a boxed int. GetResultsFromHashtable casts it straight
            // to EVDO.DemodIQPartType, which C# allows when the enum's underlying type is int.
            outputData.Add("peakActiveCdeIQPart", 1); // demodQPart
            outputData.Add("peakActiveCdeValue", 0.0f);
            outputData.Add("peakCdeCodeIndex", 0);
            outputData.Add("peakCdeCodeLevel", 0);
            outputData.Add("peakCdeIQPart", 1); // demodQPart
            outputData.Add("peakCdeValue", 0.0f);
            outputData.Add("syncSlotFormatUsed", 0);
            outputData.Add("syncConfigUsed", 0);
            outputData.Add("syncFrequencyErrorInHz", 0.0);
            outputData.Add("timeOffset", 0.0);
            outputData.Add("totalPowerFullLengthInDBm", 0.0f);
            outputData.Add("totalPowerInThisSlotInDBm", 0.0f);
            outputData.Add("unnormalizedCDEV", translatedUnNormalizedCde);
            outputData.Add("unnormalizedCDPV", translatedUnNormalizedCdp);
            outputData.Add("unnormalizedPSCHPowerInDBm", 0.0f);
            outputData.Add("unnormalizedSSCHPowerInDBm", 0.0f);

            // Only the one-slot table created with true carries descrambledChipV. This is why the
            // slot methods handle that key only when their flag is set.
            if (isCaptureLengthTraceRequired)
            {
                ManagedVector translatedDescrambledChip = new ManagedVector();
                translatedDescrambledChip.Data = this.m_descrambledChipV;
                outputData.Add("descrambledChipV", translatedDescrambledChip);
            }
        }

        /// <summary>
        /// Seeds the MAC table with placeholder values under the same keys as the one-slot table.
        /// Unlike that table, it stores the IQ parts as EVDO.DemodIQPartType, so the types match
        /// what PackResultsToMacHashtable writes.
        /// </summary>
        private void ConstrutOutputDataToMac()
        {
            this.m_OutputDataToMac.Add("activeChannelListV", new ManagedVector());
            this.m_OutputDataToMac.Add("activeChannelTauV", new ManagedVector());
            this.m_OutputDataToMac.Add("activeChannelThetaV", new ManagedVector());
            this.m_OutputDataToMac.Add("detectedPreambleSignature", 0);
            this.m_OutputDataToMac.Add("firstPcgIndex", 0);
            this.m_OutputDataToMac.Add("globalDecisionPointV", new ManagedVector());
            this.m_OutputDataToMac.Add("globalEVMPointsPerDecision", 1);
            this.m_OutputDataToMac.Add("globalEVMV", new ManagedVector());
            this.m_OutputDataToMac.Add("globalErrorV", new ManagedVector());
            this.m_OutputDataToMac.Add("globalGainImbalance", 0.0);
            this.m_OutputDataToMac.Add("globalIQOffset", 0.0);
            this.m_OutputDataToMac.Add("globalMagnitudeErrorV", new ManagedVector());
            this.m_OutputDataToMac.Add("globalPeakEVM", 0.0);
            this.m_OutputDataToMac.Add("globalPeakEVMIndex", 0);
            this.m_OutputDataToMac.Add("globalPeakMagErrorIndex", 0);
            this.m_OutputDataToMac.Add("globalPeakMagnitudeError", 0.0);
            this.m_OutputDataToMac.Add("globalPeakPhaseError", 0.0);
            this.m_OutputDataToMac.Add("globalPeakPhaseErrorIndex", 0);
            this.m_OutputDataToMac.Add("globalPhaseErrorV", new ManagedVector());
            this.m_OutputDataToMac.Add("globalPhaseOffsetInDegs", 0.0);
            this.m_OutputDataToMac.Add("globalQuadratureError", 0.0);
            this.m_OutputDataToMac.Add("globalReferenceV", new ManagedVector());
            this.m_OutputDataToMac.Add("globalRho", 0.0);
            this.m_OutputDataToMac.Add("globalRmsEVM", 0.0);
            this.m_OutputDataToMac.Add("globalRmsFrequencyError", 0.0);
            this.m_OutputDataToMac.Add("globalRmsMagnitudeError", 0.0);
            this.m_OutputDataToMac.Add("globalRmsPhaseError", 0.0);
            this.m_OutputDataToMac.Add("modFormatListV", new ManagedVector());
            this.m_OutputDataToMac.Add("normalizedCDEV", new ManagedVector());
            this.m_OutputDataToMac.Add("normalizedCDPV", new ManagedVector());
            this.m_OutputDataToMac.Add("normalizedPSCHPowerInDB", 0.0f);
            this.m_OutputDataToMac.Add("normalizedSSCHPowerInDB", 0.0f);
            this.m_OutputDataToMac.Add("numActiveChannels", 0);
            this.m_OutputDataToMac.Add("peakActiveCdeCodeIndex", 0);
            this.m_OutputDataToMac.Add("peakActiveCdeCodeLevel", 0);
            this.m_OutputDataToMac.Add("peakActiveCdeIQPart", EVDO.DemodIQPartType.DemodQPart);
            this.m_OutputDataToMac.Add("peakActiveCdeValue", 0.0f);
            this.m_OutputDataToMac.Add("peakCdeCodeIndex", 0);
            this.m_OutputDataToMac.Add("peakCdeCodeLevel", 0);
            this.m_OutputDataToMac.Add("peakCdeIQPart", EVDO.DemodIQPartType.DemodQPart);
            this.m_OutputDataToMac.Add("peakCdeValue", 0.0f);
            this.m_OutputDataToMac.Add("syncSlotFormatUsed", 0);
            this.m_OutputDataToMac.Add("syncConfigUsed", 0);
            this.m_OutputDataToMac.Add("syncFrequencyErrorInHz", 0.0);
            this.m_OutputDataToMac.Add("timeOffset", 0.0);
            this.m_OutputDataToMac.Add("totalPowerFullLengthInDBm", 0.0f);
            this.m_OutputDataToMac.Add("totalPowerInThisSlotInDBm", 0.0f);
            this.m_OutputDataToMac.Add("unnormalizedCDEV", new ManagedVector());
            this.m_OutputDataToMac.Add("unnormalizedCDPV", new ManagedVector());
            this.m_OutputDataToMac.Add("unnormalizedPSCHPowerInDBm", 0.0f);
            this.m_OutputDataToMac.Add("unnormalizedSSCHPowerInDBm", 0.0f);
            // This placeholder stays in place until slot 0 is packed. PackResultsToMacHashtable
            // replaces descrambledChipV only when the selected slot offset is 0.
            this.m_OutputDataToMac.Add("descrambledChipV", new ManagedVector());
        }

        /// <summary>
        /// Binds the eight symbol-level traces of the channel-analysis table to segments owned by
        /// this instance. ChannelAnalysis then reads Bebop's output from those vectors.
        /// </summary>
        private void ConstructOutputDataCau(Hashtable outputData)
        {
            ManagedVector translatedSymbolEvm = new ManagedVector();
            ManagedVector translatedSymbolMe = new ManagedVector();
            ManagedVector translatedSymbolPe = new ManagedVector();
            ManagedVector translatedSymbolDp = new ManagedVector();
            ManagedVector translatedSymbolRef = new ManagedVector();
            ManagedVector translatedSymbolError = new ManagedVector();
            ManagedVector translatedChannelAnalysisDespreadSymbolPower = new ManagedVector();
            ManagedVector translatedSymbols = new ManagedVector();

            translatedSymbolEvm.Data = this.m_symbolEVMV;
            translatedSymbolMe.Data = this.m_symbolMagnitudeErrorV;
            translatedSymbolPe.Data = this.m_symbolPhaseErrorV;
            translatedSymbolDp.Data = this.m_symbolDecisionPointV;
            translatedSymbolRef.Data = this.m_symbolReferenceV;
            translatedSymbolError.Data = this.m_symbolErrorV;
            // m_channelAnalysisDespreadSymbolPowerV is not declared in this class. This class only
            // binds it and allocates it in OnAllocateArraySegments.
            translatedChannelAnalysisDespreadSymbolPower.Data = this.m_channelAnalysisDespreadSymbolPowerV;
            translatedSymbols.Data = this.m_channelAnalysisDespreadSymbolV;

            outputData.Add("symbolEVMV", translatedSymbolEvm);
            outputData.Add("symbolMagnitudeErrorV", translatedSymbolMe);
            outputData.Add("symbolPhaseErrorV", translatedSymbolPe);
            outputData.Add("symbolDecisionPointV", translatedSymbolDp);
            outputData.Add("symbolReferenceV", translatedSymbolRef);
            outputData.Add("symbolErrorV", translatedSymbolError);
            outputData.Add("channelAnalysisDespreadSymbolPowerV", translatedChannelAnalysisDespreadSymbolPower);
            outputData.Add("channelAnalysisDespreadSymbolV", translatedSymbols);
        }

        /// <summary>
        /// OnAllocateArraySegments is a virtual event handler that allocates
        /// memory segments within the managed memory block. It is called by
        /// the model component immediately after engine data subscriptions are
        /// establish.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Not used.</param>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // Each segment keeps its full capacity but starts at length zero. Bebop results and
            // Resize calls later set the used length within that capacity.
            this.AllocSegment(this.m_symbolEVMV, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment(this.m_symbolMagnitudeErrorV, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment(this.m_symbolPhaseErrorV, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment(this.m_symbolDecisionPointV, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment(this.m_symbolReferenceV, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment(this.m_symbolErrorV, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment(this.m_channelAnalysisDespreadSymbolPowerV, MAX_SYMBOL_POINTS_LONG_MODE).Resize(0);

            // Both this segment and the descrambled chip buffer get twice the long-mode point
            // count, 1,474,560 floats each.
            this.AllocSegment(this.m_channelAnalysisDespreadSymbolV, MAX_SYMBOL_POINTS_LONG_MODE * 2).Resize(0);
            this.AllocSegment(this.m_descrambledChipV, MAX_CHIP_POINTS_LONG_MODE * 2).Resize(0);

            this.AllocSegment(this.m_demodBitsVr, 65536).Resize(0);
            this.AllocSegment(this.m_totaldemodBitsVr, 65536).Resize(0);
            this.AllocSegment(this.m_demodBitsPackedVr, 65536).Resize(0);
            this.AllocSegment(this.m_ModSchemeSlotVr, 256).Resize(0);
            this.AllocSegment(this.m_ActiveFlagSlotVr, 256).Resize(0);

            // The variables hold the segment objects, not copies. Later resizes such as those in
            // ModuType and PrepareResources are therefore visible through these keys.
            this.Variables["DemodBitsVr"].Value = this.m_demodBitsVr;
            this.Variables["TotalDemodBitsVr"].Value = this.m_totaldemodBitsVr;
            this.Variables["DemodBitsPackedVr"].Value = this.m_demodBitsPackedVr;
            this.Variables["ModSchemeSlotVr"].Value = this.m_ModSchemeSlotVr;
            this.Variables["ActiveFlagSlotVr"].Value = this.m_ActiveFlagSlotVr;

            // This loop runs over every slot index including the margin entry, so the one-slot
            // table's segments get memory too.
            for (int i = 0; i < this.m_maxTotalNumSlots + NUM_OF_MERGIN_SLOTS; ++i)
            {
                // Real-valued per-slot traces get one float per chip, 2560. Decision point, error
                // and reference get twice that, 5120 floats.
                this.AllocSegment(this.m_globalEVMV[i], NUM_OF_CHIPS_IN_SLOT_2560).Resize(0);
                this.AllocSegment(this.m_globalMagnitudeErrorV[i], NUM_OF_CHIPS_IN_SLOT_2560).Resize(0);
                this.AllocSegment(this.m_globalPhaseErrorV[i], NUM_OF_CHIPS_IN_SLOT_2560).Resize(0);
                this.AllocSegment(this.m_globalDecisionPointV[i], NUM_OF_CHIPS_IN_SLOT_2560 * 2).Resize(0);
                this.AllocSegment(this.m_globalErrorV[i], NUM_OF_CHIPS_IN_SLOT_2560 * 2).Resize(0);
                this.AllocSegment(this.m_globalReferenceV[i], NUM_OF_CHIPS_IN_SLOT_2560 * 2).Resize(0);
                this.AllocSegment(this.m_normalizedCDPV[i], 1020).Resize(0);
                this.AllocSegment(this.m_normalizedCDEV[i], 1020).Resize(0);
                this.AllocSegment(this.m_unnormalizedCDPV[i], 1020).Resize(0);
                this.AllocSegment(this.m_unnormalizedCDEV[i], 1020).Resize(0);
                this.AllocSegment(this.m_ActiveChannelTauV[i], 2050).Resize(0);
                this.AllocSegment(this.m_ActiveChannelThetaV[i], 2050).Resize(0);
                this.AllocSegment(this.m_ActiveChannelListV[i], 2050).Resize(0);
                this.AllocSegment(this.m_ModFormatListV[i], 2050).Resize(0);
                this.AllocSegment(this.m_ActiveChannelListTemp, 2048).Resize(0);
            }
        }

        /// <summary>
        /// Callback function containing instructions which must be executed before
        /// setting task type before the first execution.
        /// </summary>
        public override void PrepareResources()
        {
            // The base preparation runs first, then every per-slot and symbol trace is reset. A
            // new run therefore starts without lengths left over from the last one.
            base.PrepareResources();
            // ResizeArraysToOne is applied only to the four arrays declared in this class. The
            // other per-slot arrays are left at their current lengths.
            this.ResizeArraysToOne(this.m_ModFormatListV);
            this.ResizeArraysToOne(this.m_ActiveChannelListV);
            this.ResizeArraysToOne(this.m_ActiveChannelTauV);
            this.ResizeArraysToOne(this.m_ActiveChannelThetaV);
            this.m_symbolEVMV.Resize(0);
            this.m_symbolMagnitudeErrorV.Resize(0);
            this.m_symbolPhaseErrorV.Resize(0);
            this.m_symbolDecisionPointV.Resize(0);
            this.m_symbolReferenceV.Resize(0);
            this.m_symbolErrorV.Resize(0);
            this.m_channelAnalysisDespreadSymbolV.Resize(0);
            this.m_demodBitsVr.Resize(0);
            this.m_demodBitsPackedVr.Resize(0);
            this.m_totaldemodBitsVr.Resize(0);
            this.m_ModSchemeSlotVr.Resize(0);
            this.m_ActiveFlagSlotVr.Resize(0);
            this.m_ActiveChannelListTemp.Resize(0);

            // The output tables are cleared and rebuilt on every preparation because
            // AddElementsOutputData uses Hashtable.Add. Unlike Initialize, this path calls
            // BebopInterface without a null check.
            this.ClearBebopInterface();

            // the mediator is sent to BEBOP here.
            this.AddElementsOutputData();
            // RadioLink is the mediator name given to Initialize, or "EVDOUplink" if Initialize
            // was never called.
            this.BebopInterface.setMediator(this.RadioLink);
        }

        /// <summary>
        /// Empties the two tables this class owns after the base cleanup, and drops every
        /// BebopOutputSlot. Setting m_BebopOutputSlots to null is what lets ConstructOutputSlots
        /// rebuild the slots on the next AddElementsOutputData.
        /// </summary>
        public override void ClearBebopInterface()
        {
            base.ClearBebopInterface();
            this.m_OutputDataForOneSlot.Clear();
            this.m_OutputDataToMac.Clear();
            if (this.m_BebopOutputSlots != null)
            {
                for (int i = 0; i < this.m_BebopOutputSlots.Length; i++)
                {
                    // Slot entries are nulled before the array reference itself, so no remaining
                    // slot keeps its wrapped segments reachable through this array.
                    this.m_BebopOutputSlots[i] = null;
                }

                this.m_BebopOutputSlots = null;
            }
        }

        /// <summary>
        /// Callback function containing instructions which must be executed
        /// before releasing resources for this task.
        /// </summary>
        public override void ReleaseResources()
        {
            // Clears the Bebop tables and slots, then writes default values back into the
            // measurement variables.
            this.ClearBebopInterface();
            this.ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Sets up m_errorCompositeAnalysisInSlot, which CompositeAnalysis fills with one Bebop
        /// error code per analysed slot.
        /// </summary>
        private void CreateErrorAndWarningTable()
        {
            // In BEBOP there are 7 Errors and 1 warnings,
            // but we will introduce 3 additional warning error types
            // Warning errors must be split between two error enumeration value
            // Index       DetailedError      Reported       Description
            // 0            0                   NA            NA (No Error)
            // 1..252       NA                  NA            NA(not used ; there are only 7 Error types in BEBOP)
            // 253          3                   No            BBP_WS_CALCULATION_UNCERTAINTY
            // 254          2                   Yes           BBP_WS_NO_ACTIVE_CHANNEL_DETECTED
            // 255          1                   Yes           BBP_ERR_CALCULATION_UNCERTAINTY
            Utilities.AllocateArray(ref this.m_errorCompositeAnalysisInSlot, 64);
        }

        /// <summary>
        /// Writes default values into every measurement and result variable. Keys such as
        /// EVDOUpSubtype, syncConfig and globalEVMV are not added by ConstructVariables in this
        /// class, so this method relies on them already existing in m_Variables.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            // Fresh one-element placeholders are made on each call. Variables reset here no longer
            // reference arrays that an earlier run handed out.
            float[] floatArray = new float[1];
            bool[] boolArray = new bool[1];
            ArrayManager<float> memMgr = new ArrayManager<float>(floatArray);
            memMgr.AllocSegment(this.initArraySegF, floatArray.Length);

            // Now that variable array are constructed, assign them values here
            this.m_Variables["EVDOUpSubtype"].Value = 0;
            // After this reset, modFormatIDMode and activeIDMode are 0. The Apply methods then
            // skip copying the user-entry lists.
            this.m_Variables["syncModeSelection"].Value = 0;
            this.m_Variables["modFormatIDMode"].Value = 0;
            this.m_Variables["modFormatUserEntryV"].Value = floatArray;
            this.m_Variables["desiredSlotIndex"].Value = 0;
            this.m_Variables["analysisMode"].Value = 0;
            this.m_Variables["activeFlagUserEntryV"].Value = floatArray;
            this.m_Variables["EVDOUpLongCodeMaskBV"].Value = boolArray;
            this.m_Variables["activeIDPowerThresholdInDB"].Value = 0;
            this.m_Variables["samplingFrequency"].Value = 7.5e+6;
            this.m_Variables["spectralInversion"].Value = false;
            this.m_Variables["totalNumSlots"].Value = 1;
            this.m_Variables["evmIncludingIQOffset"].Value = false;
            this.m_Variables["doPreFrequencyEstimationFlag"].Value = false;
            this.m_Variables["enableMultiChannelTimingCompensation"].Value = false;
            this.m_Variables["useMultiChannelEstimator"].Value = false;
            this.m_Variables["activeIDMode"].Value = 0;
            this.m_Variables["maximumCodeLevel"].Value = 2;
            this.m_Variables["syncConfig"].Value = 1;
            this.m_Variables["minimumCodeLevel"].Value = 2;
            this.m_Variables["alpha"].Value = 0.22;
            this.m_Variables["signalChipRate"].Value = 0;
            this.m_Variables["demodAnalysisCodeIndex"].Value = 0;
            this.m_Variables["demodAnalysisPCGOffset"].Value = 0;
            this.m_Variables["demodAnalysisIQPart"].Value = "BEBOP_I";
            this.m_Variables["demodAnalysisCodeLevel"].Value = 4;
            this.m_Variables["demodAnalysisPCGInterval"].Value = 1;
            this.m_Variables["disableFrequencyCompensation"].Value = false;
            this.m_Variables["disablePhaseCompensation"].Value = false;
            // The capture data is set to null. CompositeAnalysis with a changed capture or
            // SetInputData would pass null to Bebop until the Data variable is assigned again.
            this.m_Variables["Data"].Value = null;

            // The list-type results get a plain one-element float array rather than initArraySegF,
            // which is what the scalar-like list keys held before a run.
            this.m_Variables["activeChannelListV"].Value = floatArray;
            this.m_Variables["activeChannelTauV"].Value = floatArray;
            this.m_Variables["activeChannelThetaV"].Value = floatArray;
            this.m_Variables["burstedChannelFlag"].Value = false;
            this.m_Variables["burstedChannelFlagI"].Value = false;
            this.m_Variables["burstedChannelFlagQ"].Value = false;
            this.m_Variables["channelAnalysisDemodulatedSymbolBV"].Value = boolArray;
            this.m_Variables["QPSKchannelAnalysisDemodulatedSymbolBV"].Value = boolArray;
            this.m_Variables["PSK8channelAnalysisDemodulatedSymbolBV"].Value = boolArray;
            this.m_Variables["channelAnalysisDemodulatedSymbolBVCwl"].Value = 2;
            this.m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = this.initArraySegF;
            this.m_Variables["channelAnalysisDespreadSymbolV"].Value = this.initArraySegF;
            this.m_Variables["channelAnalysisModFormat"].Value = EVDO.ModFormat.QPSK;
            this.m_Variables["descrambledChipV"].Value = this.initArraySegF;
            this.m_Variables["detectedPreambleSignature"].Value = 0;
            this.m_Variables["firstPcgIndex"].Value = 0;
            this.m_Variables["globalDecisionPointV"].Value = this.initArraySegF;
            this.m_Variables["globalEVMPointsPerDecision"].Value = 1;
            this.m_Variables["globalEVMV"].Value = this.initArraySegF;
            this.m_Variables["globalErrorV"].Value = this.initArraySegF;
            this.m_Variables["globalGainImbalance"].Value = 0.0;
            this.m_Variables["globalIQOffset"].Value = 0.0;
            this.m_Variables["globalMagnitudeErrorV"].Value = this.initArraySegF;
            this.m_Variables["globalPeakEVM"].Value = 0.0;
            this.m_Variables["globalPeakEVMIndex"].Value = 0;
            this.m_Variables["globalPeakMagErrorIndex"].Value = 0;
            this.m_Variables["globalPeakMagnitudeError"].Value = 0.0;
            this.m_Variables["globalPeakPhaseError"].Value = 0.0;
            this.m_Variables["globalPeakPhaseErrorIndex"].Value = 0;
            this.m_Variables["globalPhaseErrorV"].Value = this.initArraySegF;
            this.m_Variables["globalPhaseOffsetInDegs"].Value = 0.0;
            this.m_Variables["globalQuadratureError"].Value = 0.0;
            this.m_Variables["globalReferenceV"].Value = this.initArraySegF;
            this.m_Variables["globalRho"].Value = 0.0;
            this.m_Variables["globalRmsEVM"].Value = 0.0;
            this.m_Variables["globalRmsFrequencyError"].Value = 0.0;
            this.m_Variables["globalRmsMagnitudeError"].Value = 0.0;
            this.m_Variables["globalRmsPhaseError"].Value = 0.0;
            this.m_Variables["modFormatListV"].Value = floatArray;
            this.m_Variables["normalizedCDEV"].Value = this.initArraySegF;
            this.m_Variables["normalizedCDPV"].Value = this.initArraySegF;
            this.m_Variables["normalizedPSCHPowerInDB"].Value = 0.0f;
            this.m_Variables["normalizedSSCHPowerInDB"].Value = 0.0f;
            this.m_Variables["numActiveChannels"].Value = 0;
            this.m_Variables["peakActiveCdeCodeIndex"].Value = 0;
            this.m_Variables["peakActiveCdeCodeLevel"].Value = 0;
            this.m_Variables["peakActiveCdeIQPart"].Value = EVDO.DemodIQPartType.DemodQPart;
            this.m_Variables["peakActiveCdeValue"].Value = 0.0f;
            this.m_Variables["peakCdeCodeIndex"].Value = 0;
            this.m_Variables["peakCdeCodeLevel"].Value = 0;
            this.m_Variables["peakCdeIQPart"].Value = EVDO.DemodIQPartType.DemodQPart;
            this.m_Variables["peakCdeValue"].Value = 0.0f;
            this.m_Variables["syncSlotFormatUsed"].Value = 0;
            this.m_Variables["symbolDecisionPointV"].Value = this.initArraySegF;
            this.m_Variables["symbolEVMV"].Value = this.initArraySegF;
            this.m_Variables["symbolErrorV"].Value = this.initArraySegF;
            this.m_Variables["symbolMagnitudeErrorV"].Value = this.initArraySegF;
            this.m_Variables["symbolPeakEVM"].Value = 0.0;
            this.m_Variables["symbolPeakEVMIndex"].Value = 0.0;
            this.m_Variables["symbolPeakMagErrorIndex"].Value = 0;
            this.m_Variables["symbolPeakMagnitudeError"].Value = 0.0;
            this.m_Variables["symbolPeakPhaseError"].Value = 0.0;
            this.m_Variables["symbolPeakPhaseErrorIndex"].Value = 0;
            this.m_Variables["symbolPhaseErrorV"].Value = this.initArraySegF;
            this.m_Variables["symbolPowerOnOffBV"].Value = boolArray;
            this.m_Variables["symbolPowerOnOffBVCwl"].Value = 2;
            this.m_Variables["symbolReferenceV"].Value = this.initArraySegF;
            this.m_Variables["symbolRho"].Value = 0.0;
            this.m_Variables["symbolRmsEVM"].Value = 0.0;
            this.m_Variables["symbolRmsMagnitudeError"].Value = 0.0;
            this.m_Variables["symbolRmsPhaseError"].Value = 0.0;
            this.m_Variables["syncFrequencyErrorInHz"].Value = 0.0;
            this.m_Variables["tDPCHConfidenceLevelInPercent"].Value = 0.0;
            this.m_Variables["tDPCHNumPilotBits"].Value = 0.0;
            this.m_Variables["tDPCHStatus"].Value = "TBD";
            this.m_Variables["tDPCHValue"].Value = 0;
            this.m_Variables["timeOffset"].Value = 0.0;
            this.m_Variables["totalPowerFullLengthInDBm"].Value = 0.0f;
            this.m_Variables["totalPowerInThisSlotInDBm"].Value = 0.0f;
            this.m_Variables["unnormalizedCDEV"].Value = this.initArraySegF;
            this.m_Variables["unnormalizedCDPV"].Value = this.initArraySegF;
            this.m_Variables["unnormalizedPSCHPowerInDBm"].Value = 0.0f;
            this.m_Variables["unnormalizedSSCHPowerInDBm"].Value = 0.0f;
            this.m_Variables["syncConfigUsed"].Value = 0;
            this.m_Variables["syncSlotFormatUsed"].Value = 0;
        }

        /// <summary>
        /// Set Bebop Measurement according to the analysisMode.
        /// </summary>
        /// <param name="analysisMode">analysisMode</param>
        public void SetAnalysisMode(string analysisMode)
        {
            // Maps the analysis mode to a Bebop measurement name. Any string other than these two,
            // including "CaptureThroughAnalysis", selects NEXTBOP_CDM.
            if (analysisMode == "CompositeAnalysis")
            {
                this.BebopInterface.setMeasurement("NEXTBOP_CDE");
            }
            else if (analysisMode == "ChannelAnalysis")
            {
                this.BebopInterface.setMeasurement("NEXTBOP_CAU");
            }
            else
            {
                this.BebopInterface.setMeasurement("NEXTBOP_CDM");
            }
        }

        /// <summary>
        /// Apply parameters for CompositeAnalysis.
        /// </summary>
        public void ApplyCompositeAnalysis()
        {
            // Reads Bebop's current composite parameter table first, so any key not overwritten
            // below keeps the value Bebop reports. Each later Bebop call overwrites m_noError, so
            // after the method only the status from init remains.
            this.m_noError = this.BebopInterface.getParameterData(this.m_parameterDataCde, true);

            this.m_parameterDataCde["EVDOUpSubtype"] = this.m_Variables["EVDOUpSubtype"].Value;
            this.m_parameterDataCde["syncModeSelection"] = this.m_Variables["syncModeSelection"].Value;
            this.m_parameterDataCde["modFormatIDMode"] = this.m_Variables["modFormatIDMode"].Value;

            // The user mod-format list is copied only when the ID mode is non-zero. In mode 0 the
            // table keeps whatever list it already held, and its length is taken from the float
            // array, so the variable must hold a float[].
            if ((int)this.m_Variables["modFormatIDMode"].Value != 0)
            {
                ((ManagedVector)this.m_parameterDataCde["modFormatUserEntryV"]).Data = this.m_Variables["modFormatUserEntryV"].Value;
                ((ManagedVector)this.m_parameterDataCde["modFormatUserEntryV"]).Length = ((float[])this.m_Variables["modFormatUserEntryV"].Value).Length;
            }

            // The explicit int cast unboxes the value and throws InvalidCastException if
            // desiredSlotIndex was stored as another numeric type.
            this.m_parameterDataCde["desiredSlotIndex"] = (int)this.m_Variables["desiredSlotIndex"].Value;
            this.m_parameterDataCde["analysisMode"] = this.m_Variables["analysisMode"].Value;

            // Like the mod-format list, the active-flag list is sent only when activeIDMode is
            // non-zero.
            if ((int)this.m_Variables["activeIDMode"].Value != 0)
            {
                ((ManagedVector)this.m_parameterDataCde["activeFlagUserEntryV"]).Data = this.m_Variables["activeFlagUserEntryV"].Value;
                ((ManagedVector)this.m_parameterDataCde["activeFlagUserEntryV"]).Length = ((float[])this.m_Variables["activeFlagUserEntryV"].Value).Length;
            }

            ((ManagedBitVector)this.m_parameterDataCde["EVDOUpLongCodeMaskBV"]).Data = this.m_Variables["EVDOUpLongCodeMaskBV"].Value;
            ((ManagedBitVector)this.m_parameterDataCde["EVDOUpLongCodeMaskBV"]).Length = 42;
            ((ManagedBitVector)this.m_parameterDataCde["EVDOUpLongCodeMaskBV"]).CodeWordLength = 2;
            // The long code mask above is always sent with a fixed length of 42 and code word
            // length 2, whatever size the bool array in EVDOUpLongCodeMaskBV has.
            this.m_parameterDataCde["activeIDPowerThresholdInDB"] = this.m_Variables["activeIDPowerThresholdInDB"].Value;
            this.m_parameterDataCde["samplingFrequency"] = this.m_Variables["samplingFrequency"].Value;
            this.m_parameterDataCde["spectralInversion"] = this.m_Variables["spectralInversion"].Value;

            // Bebop is given at least five more slots when fewer than five are requested. For
            // example 1 becomes 6 and 4 becomes 9, while 5 stays 5. CompositeAnalysis still loops
            // only over the unadjusted totalNumSlots.
            if ((int)this.m_Variables["totalNumSlots"].Value < 5)
            {
                this.m_parameterDataCde["totalNumSlots"] = (int)this.m_Variables["totalNumSlots"].Value + 5;
            }
            else
            {
                this.m_parameterDataCde["totalNumSlots"] = (int)this.m_Variables["totalNumSlots"].Value;
            }

            this.m_parameterDataCde["evmIncludingIQOffset"] = this.m_Variables["evmIncludingIQOffset"].Value;
            this.m_parameterDataCde["doPreFrequencyEstimationFlag"] = this.m_Variables["doPreFrequencyEstimationFlag"].Value;
            this.m_parameterDataCde["enableMultiChannelTimingCompensation"] = this.m_Variables["enableMultiChannelTimingCompensation"].Value;
            this.m_parameterDataCde["useMultiChannelEstimator"] = this.m_Variables["useMultiChannelEstimator"].Value;
            this.m_parameterDataCde["activeIDMode"] = this.m_Variables["activeIDMode"].Value;
            // The same maximum level is sent as codeLevelForPkCDE, so the peak code-domain search
            // uses the deepest analysed level.
            this.m_parameterDataCde["maximumCodeLevel"] = this.GetMaxCodeLevel();
            this.m_parameterDataCde["syncConfig"] = this.m_Variables["syncConfig"].Value;
            this.m_parameterDataCde["codeLevelForPkCDE"] = this.GetMaxCodeLevel();
            this.m_parameterDataCde["minimumCodeLevel"] = this.GetMinCodeLevel();
            this.m_parameterDataCde["alpha"] = this.m_Variables["alpha"].Value;
            this.m_parameterDataCde["signalChipRate"] = this.m_Variables["signalChipRate"].Value;

            // Parameters are committed and the engine is re-initialised before any go call uses
            // them.
            this.m_noError = this.BebopInterface.setParameterData(this.m_parameterDataCde);
            this.m_noError = this.BebopInterface.init();
        }

        /// <summary>
        /// Do Convert to Bebop IQPart string
        /// </summary>
        /// <param name="iqPart">Convert to iqPart value</param>
        /// <returns>the string of iqPart</returns>
        public string ConvertToBebopIQPartString(string iqPart)
        {
            // Converts the measurement's IQ part name to Bebop's. Any value other than "I_PART" or
            // "Q_PART", including null or an already converted "BEBOP_I", yields "BEBOP_IQ".
            string iqPartString;

            if (iqPart == "I_PART")
            {
                iqPartString = "BEBOP_I";
            }
            else if (iqPart == "Q_PART")
            {
                iqPartString = "BEBOP_Q";
            }
            else
            {
                iqPartString = "BEBOP_IQ";
            }

            return iqPartString;
        }

        /// <summary>
        /// Apply parameters for ChannelAnalysis.
        /// </summary>
        public void ApplyChannelAnalysis()
        {
            // Works like ApplyCompositeAnalysis but on the channel-analysis table. Here
            // maximumCodeLevel and totalNumSlots are copied unchanged, without the five-slot
            // adjustment.
            this.m_noError = this.BebopInterface.getParameterData(this.m_parameterDataCau, true);

            this.m_parameterDataCau["minimumCodeLevel"] = this.m_Variables["minimumCodeLevel"].Value;
            this.m_parameterDataCau["demodAnalysisCodeIndex"] = this.m_Variables["demodAnalysisCodeIndex"].Value;
            this.m_parameterDataCau["demodAnalysisPCGOffset"] = this.m_Variables["demodAnalysisPCGOffset"].Value;
            // The stored IQ part is unboxed as string, so demodAnalysisIQPart must hold a string
            // or the cast throws.
            this.m_parameterDataCau["demodAnalysisIQPart"] = this.ConvertToBebopIQPartString((string)this.m_Variables["demodAnalysisIQPart"].Value);
            this.m_parameterDataCau["demodAnalysisCodeLevel"] = this.m_Variables["demodAnalysisCodeLevel"].Value;

            // The user list is sent only in a non-zero mode. ChannelAnalysis later overwrites this
            // entry directly with its own forced lists.
            if ((int)this.m_Variables["modFormatIDMode"].Value != 0)
            {
                ((ManagedVector)this.m_parameterDataCau["modFormatUserEntryV"]).Data = this.m_Variables["modFormatUserEntryV"].Value;
                ((ManagedVector)this.m_parameterDataCau["modFormatUserEntryV"]).Length = ((float[])this.m_Variables["modFormatUserEntryV"].Value).Length;
            }

            this.m_parameterDataCau["signalChipRate"] = this.m_Variables["signalChipRate"].Value;
            this.m_parameterDataCau["demodAnalysisPCGInterval"] = (int)this.m_Variables["demodAnalysisPCGInterval"].Value;
            this.m_parameterDataCau["disableFrequencyCompensation"] = this.m_Variables["disableFrequencyCompensation"].Value;
            this.m_parameterDataCau["EVDOUpSubtype"] = this.m_Variables["EVDOUpSubtype"].Value;
            this.m_parameterDataCau["disablePhaseCompensation"] = this.m_Variables["disablePhaseCompensation"].Value;
            // The level is read here straight from m_Variables, while ApplyCompositeAnalysis goes
            // through GetMaxCodeLevel. Both read the same key.
            this.m_parameterDataCau["maximumCodeLevel"] = this.m_Variables["maximumCodeLevel"].Value;
            ((ManagedBitVector)this.m_parameterDataCau["EVDOUpLongCodeMaskBV"]).Data = this.m_Variables["EVDOUpLongCodeMaskBV"].Value;
            ((ManagedBitVector)this.m_parameterDataCau["EVDOUpLongCodeMaskBV"]).Length = 42;
            ((ManagedBitVector)this.m_parameterDataCau["EVDOUpLongCodeMaskBV"]).CodeWordLength = 2;
            this.m_parameterDataCau["modFormatIDMode"] = this.m_Variables["modFormatIDMode"].Value;
            // The int cast unboxes totalNumSlots before it is stored, so the table gets a boxed
            // int even if the variable held another boxed numeric type that casts to int.
            this.m_parameterDataCau["totalNumSlots"] = (int)this.m_Variables["totalNumSlots"].Value;

            // Committing and re-initialising here leaves the engine ready for the first go in
            // ChannelAnalysis.
            this.m_noError = this.BebopInterface.setParameterData(this.m_parameterDataCau);
            this.m_noError = this.BebopInterface.init();
        }

        /// <summary>
        /// this function executes CDP measurement.
        /// </summary>
        public void ExecuteTaskCdpMeasure()
        {
            // Each analysis needs its measurement selected, then its parameters applied, then its
            // run. CompositeAnalysis(true) loads the new capture before the per-slot loop, and
            // channel analysis reuses the engine state that follows.
            this.SetAnalysisMode("CompositeAnalysis");
            this.ApplyCompositeAnalysis();
            this.CompositeAnalysis(true);

            this.SetAnalysisMode("ChannelAnalysis");
            this.ApplyChannelAnalysis();
            this.ChannelAnalysis();

            // this is hear to update Option mark on header.
            this.OnCompleted();
        }

        /// <summary>
        /// this function executes CDP measurement without full recalculation, it is only for UI update.
        /// </summary>
        public void ExecuteTaskCdpUpdate()
        {
            // This is the same sequence as ExecuteTaskCdpMeasure, except that the capture is not
            // reloaded and OnCompleted is not raised.
            this.SetAnalysisMode("CompositeAnalysis");
            this.ApplyCompositeAnalysis();
            this.CompositeAnalysis(false);

            this.SetAnalysisMode("ChannelAnalysis");
            this.ApplyChannelAnalysis();
            this.ChannelAnalysis();
        }

        /// <summary>
        /// this function executes Channel Analyze measurement only.
        /// </summary>
        public void ExecuteTaskChannelUpdate()
        {
            // gets parameters from mac.
            this.SetAnalysisMode("ChannelAnalysis");
            // Runs only the channel analysis and then ModuType. ModuType recomputes per-slot
            // modulation and activity from the stored slots with the current code level, index and
            // IQ part.
            this.ApplyChannelAnalysis();
            this.ChannelAnalysis();
            this.ModuType();
        }

        /// <summary>
        /// executes ModuType progress for level change.
        /// </summary>
        public void ExecuteTaskModuTypeUpdate()
        {
            // Recomputes per-slot modulation codes, activity flags and pilot power from the
            // already stored slot results, without any Bebop run.
            this.ModuType();
        }

        /// <summary>
        /// this function executes Demod Symbol ( Capture through ) measurement only.
        /// </summary>
        public void ExecuteTaskDemodSymbol()
        {
            // There is no Capture-Through measurement per EVDO now.
            this.SetAnalysisMode("CaptureThroughAnalysis");
            // The mode string falls through to NEXTBOP_CDM in SetAnalysisMode. Completion is then
            // signalled without any parameters applied or go called.
            this.OnCompleted();
        }

        /// <summary>
        /// this function sets InputData.
        /// </summary>
        public virtual void SetInputData()
        {
            // Loads the capture into Bebop without running anything. The steps match the
            // IsCaptureDataChanged branch of CompositeAnalysis.
            this.m_inputDataVector.Data = this.m_Variables["Data"].Value;
            this.m_inputDataVector.Type = "Complex";

            // AcquisitionPoints counts complex samples, and the vector length is in floats. For
            // example 100000 points gives a length of 200000.
            int captureLength = (int)this.m_Variables["AcquisitionPoints"].Value;

            // Complex input vector length is 2*CaptureLength
            this.m_inputDataVector.Length = captureLength * 2;
            this.m_noError = this.BebopInterface.setInputData("variableSampledV", this.m_inputDataVector);
        }

        /// <summary>
        /// this function executes composite analysis by bebop.
        /// </summary>
        /// <param name="IsCaptureDataChanged">bool type, indicate CaptureData change or not</param>
        public virtual void CompositeAnalysis(bool IsCaptureDataChanged)
        {
            // Runs Bebop once per slot and copies each slot's output into its BebopOutputSlot. It
            // then publishes the slot chosen by demodAnalysisPCGOffset, rebuilds the modulation
            // summary, and restores the capture-length chip trace. With IsCaptureDataChanged
            // false, Bebop keeps the capture loaded earlier.
            int totalNumberSlots = (int)this.m_Variables["totalNumSlots"].Value;
            if (IsCaptureDataChanged == true)
            {
                this.m_inputDataVector.Data = this.m_Variables["Data"].Value;
                this.m_inputDataVector.Type = "Complex";

                int captureLength = (int)this.m_Variables["AcquisitionPoints"].Value;

                // Complex input vector length is 2*CaptureLength
                this.m_inputDataVector.Length = captureLength * 2;
                this.m_noError = this.BebopInterface.setInputData("variableSampledV", this.m_inputDataVector);
            }

            // The loop indexes m_BebopOutputSlots and the error table by slot. totalNumSlots must
            // therefore not exceed m_maxTotalNumSlots + 1 or the indexing throws.
            for (int evmSlotIndex = 0; evmSlotIndex < totalNumberSlots; evmSlotIndex++)
            {
                // Only slot 0 is sent with skipSynchronization false. Every later slot of the same
                // run is sent with it true.
                if (evmSlotIndex == 0)
                {
                    this.m_noError = this.BebopInterface.setInputData("skipSynchronization", false);
                }
                else
                {
                    this.m_noError = this.BebopInterface.setInputData("skipSynchronization", true);
                }

                // The slot index tells Bebop which slot to evaluate. Output is always read back
                // through the margin-bound table, whatever the index.
                this.m_noError = this.BebopInterface.setInputData("evmSlotIndex", evmSlotIndex);

                this.m_noError = this.BebopInterface.go();

                // Copy the BEBOP composite analysis error
                this.m_errorCompositeAnalysisInSlot[evmSlotIndex] = this.BebopInterface.reportError();

                // On abort the method returns before copying this slot. This slot and later ones
                // keep earlier results, and the offset publishing, ModuType and the chip restore
                // are skipped.
                if (this.m_aborted)
                {
                    return;
                }

                // The one-slot table's vectors wrap the margin segments, so this read goes into
                // that shared scratch area. The next line copies it out before the following slot
                // reuses the area.
                this.m_noError = this.BebopInterface.getOutputData(this.m_OutputDataForOneSlot, false);
                // Only slot 0 takes the descrambledChipV reference. RestoreTracesCaptureThrough
                // reads it from slot 0.
                this.m_BebopOutputSlots[evmSlotIndex].GetResultsFromHashtable(this.m_OutputDataForOneSlot, evmSlotIndex == 0);
            }

            // The PCG offset is used directly as a slot index. For example offset 2 publishes slot
            // 2, and slot 0's chip trace goes to the MAC table only when the offset is 0.
            this.TakeTracesBySlotOffset((int)this.m_Variables["demodAnalysisPCGOffset"].Value);

            // Construct ModSchemeSlotVr
            this.ModuType();

            // Restore the length traces which are modified by the Channel Analysis
            this.RestoreTracesCaptureThrough(this.m_BebopOutputSlots[0]);
        }

        /// <summary>
        /// this function executes channels analysis by bebop.
        /// </summary>
        public void ChannelAnalysis()
        {
            // Runs channel analysis with the parameters applied just before, copies its traces and
            // scalars into m_Variables, and then runs two more passes. Each extra pass forces a
            // mod-format list and keeps only the demodulated bits from it.
            this.m_noError = this.BebopInterface.go();

            // Copy the BEBOP channel analysis error
            this.m_errorChannelAnalysis = this.BebopInterface.reportError();

            // On abort nothing from this run is published. The previous channel-analysis variables
            // remain.
            if (this.m_aborted)
            {
                return;
            }

            // The table's symbol vectors were bound in ConstructOutputDataCau. The Data objects
            // read below are those bound segments or whatever objects Bebop left in the vectors.
            this.m_noError = this.BebopInterface.getOutputData(this.m_outputDataCau, true);

            // For bit vectors the Data object and the code word length are stored separately. A
            // reader can then split the bits into code words of that length.
            this.m_Variables["channelAnalysisDemodulatedSymbolBV"].Value = ((ManagedBitVector)this.m_outputDataCau["channelAnalysisDemodulatedSymbolBV"]).Data;
            this.m_Variables["channelAnalysisDemodulatedSymbolBVCwl"].Value = ((ManagedBitVector)this.m_outputDataCau["channelAnalysisDemodulatedSymbolBV"]).CodeWordLength;
            this.m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = ((ManagedVector)this.m_outputDataCau["channelAnalysisDespreadSymbolPowerV"]).Data;
            this.m_Variables["channelAnalysisDespreadSymbolV"].Value = ((ManagedVector)this.m_outputDataCau["channelAnalysisDespreadSymbolV"]).Data;
            this.m_Variables["channelAnalysisModFormat"].Value = this.m_outputDataCau["channelAnalysisModFormat"];
            this.m_Variables["symbolDecisionPointV"].Value = ((ManagedVector)this.m_outputDataCau["symbolDecisionPointV"]).Data;
            this.m_Variables["symbolEVMV"].Value = ((ManagedVector)this.m_outputDataCau["symbolEVMV"]).Data;
            this.m_Variables["symbolErrorV"].Value = ((ManagedVector)this.m_outputDataCau["symbolErrorV"]).Data;
            this.m_Variables["symbolMagnitudeErrorV"].Value = ((ManagedVector)this.m_outputDataCau["symbolMagnitudeErrorV"]).Data;
            this.m_Variables["symbolPhaseErrorV"].Value = ((ManagedVector)this.m_outputDataCau["symbolPhaseErrorV"]).Data;
            this.m_Variables["symbolReferenceV"].Value = ((ManagedVector)this.m_outputDataCau["symbolReferenceV"]).Data;
            this.m_Variables["symbolPeakEVM"].Value = this.m_outputDataCau["symbolPeakEVM"];
            this.m_Variables["symbolPeakEVMIndex"].Value = this.m_outputDataCau["symbolPeakEVMIndex"];
            this.m_Variables["symbolPeakMagErrorIndex"].Value = this.m_outputDataCau["symbolPeakMagErrorIndex"];
            this.m_Variables["symbolPeakMagnitudeError"].Value = this.m_outputDataCau["symbolPeakMagnitudeError"];
            this.m_Variables["symbolPeakPhaseError"].Value = this.m_outputDataCau["symbolPeakPhaseError"];
            this.m_Variables["symbolPeakPhaseErrorIndex"].Value = this.m_outputDataCau["symbolPeakPhaseErrorIndex"];
            this.m_Variables["symbolRho"].Value = this.m_outputDataCau["symbolRho"];
            this.m_Variables["symbolRmsEVM"].Value = this.m_outputDataCau["symbolRmsEVM"];
            this.m_Variables["symbolRmsMagnitudeError"].Value = this.m_outputDataCau["symbolRmsMagnitudeError"];
            this.m_Variables["symbolRmsPhaseError"].Value = this.m_outputDataCau["symbolRmsPhaseError"];
            this.m_Variables["tDPCHNumPilotBits"].Value = this.m_outputDataCau["tDPCHNumPilotBits"];
            this.m_Variables["tDPCHStatus"].Value = this.m_outputDataCau["tDPCHStatus"];
            this.m_Variables["tDPCHValue"].Value = this.m_outputDataCau["tDPCHValue"];
            this.m_Variables["tDPCHConfidenceLevelInPercent"].Value = this.m_outputDataCau["tDPCHConfidenceLevelInPercent"];
            this.m_Variables["burstedChannelFlagI"].Value = this.m_outputDataCau["burstedChannelFlagI"];
            this.m_Variables["burstedChannelFlagQ"].Value = this.m_outputDataCau["burstedChannelFlagQ"];

            // After data are prepared by BEBOP, we need to get additional Data for DemodBitsVr.
            // Since mediator is one segment now, we need to do another BEBOP run
            // Set modformat as QPSK and do one more CAU calculation
            int numOfEVMPoints = 0;                             // The total number of EVM points captured in MaxCodeL
            // Adds 2^level for every level from the minimum to the maximum inclusive. With both at
            // 2 the count is 4. With minimum 2 and maximum 3 it is 4 + 8 = 12.
            int maxMinCodeL = 0;
            for (int codeLevel = this.GetMinCodeLevel(); codeLevel < (this.GetMaxCodeLevel() + 1); codeLevel++)
            {
                maxMinCodeL = (int)Math.Pow(2, codeLevel);
                numOfEVMPoints = numOfEVMPoints + maxMinCodeL;
            }

            // C# zero-fills the new array, so every position not set below is 0.
            float[] modformatList = new float[numOfEVMPoints];

            // Mac 64 channel support; positions 6, 8 and 10 (level 2) exist only where the maximum
            // code level lies above the minimum.
            modformatList[2] = 20f;
            if (modformatList.Length > 10)
            {
                modformatList[6] = 20f;
                modformatList[8] = 20f;
                modformatList[10] = 20f;
            }

            // Do the CAU again with QPSK modformat
            ((ManagedVector)this.m_parameterDataCau["modFormatUserEntryV"]).Data = modformatList;
            ((ManagedVector)this.m_parameterDataCau["modFormatUserEntryV"]).Length = modformatList.Length;
            // Mode 9 and the forced list are written straight into the parameter table, which
            // bypasses the non-zero checks in ApplyChannelAnalysis.
            this.m_parameterDataCau["modFormatIDMode"] = 9;

            this.m_noError = this.BebopInterface.setParameterData(this.m_parameterDataCau);
            this.m_noError = this.BebopInterface.init();

            // This second pass runs with the forced value 20. Its demodulated bits go to
            // QPSKchannelAnalysisDemodulatedSymbolBV, and its error code replaces the first pass's
            // value in m_errorChannelAnalysis.
            this.m_noError = this.BebopInterface.go();

            // Copy the BEBOP channel analysis error
            this.m_errorChannelAnalysis = this.BebopInterface.reportError();

            this.m_noError = this.BebopInterface.getOutputData(this.m_outputDataCau, true);

            this.m_Variables["QPSKchannelAnalysisDemodulatedSymbolBV"].Value = ((ManagedBitVector)this.m_outputDataCau["channelAnalysisDemodulatedSymbolBV"]).Data;

            // Abort is checked after the second pass stores its bits. An abort then skips the pass
            // with value 22 and leaves the previous PSK8 bits.
            if (this.m_aborted)
            {
                return;
            }

            // Get demod bits for 8PSK also
            modformatList[2] = 22f;    // For level 1 Code Index 2
            if (modformatList.Length > 10)
            {
                modformatList[6] = 22f;    // For level 2 Code Index 2
                modformatList[8] = 22f;    // For level 2 Code Index 4
                modformatList[10] = 22f;   // For level 2 Code Index 6
            }

            // Do the CAU again with PSK8 modformat
            ((ManagedVector)this.m_parameterDataCau["modFormatUserEntryV"]).Data = modformatList;
            ((ManagedVector)this.m_parameterDataCau["modFormatUserEntryV"]).Length = modformatList.Length;
            this.m_parameterDataCau["modFormatIDMode"] = 9;

            this.m_noError = this.BebopInterface.setParameterData(this.m_parameterDataCau);
            this.m_noError = this.BebopInterface.init();

            // The third pass uses the same list with the set positions changed to 22.
            this.m_noError = this.BebopInterface.go();

            // Copy the BEBOP channel analysis error
            this.m_errorChannelAnalysis = this.BebopInterface.reportError();

            this.m_noError = this.BebopInterface.getOutputData(this.m_outputDataCau, true);

            // m_errorChannelAnalysis now holds this third pass's error, so only the last pass's
            // error remains visible.
            this.m_Variables["PSK8channelAnalysisDemodulatedSymbolBV"].Value = ((ManagedBitVector)this.m_outputDataCau["channelAnalysisDemodulatedSymbolBV"]).Data;

            // This reset changes only the local table. The next ApplyChannelAnalysis rewrites
            // modFormatIDMode from m_Variables before Bebop sees it.
            this.m_parameterDataCau["modFormatIDMode"] = 0; // Reset the mode back to "Auto"
        }

        private void RestoreTracesCaptureThrough(BebopOutputSlot bebopOutput)
        {
            // Slot 0's DescrambledChipV is the vector reference taken from the one-slot table
            // during the first slot. The variable therefore points at the capture-length chip
            // buffer rather than a per-slot copy.
            this.m_Variables["descrambledChipV"].Value = bebopOutput.DescrambledChipV.Data;
        }

        private void TakeTracesBySlotOffset(int slotOffset)
        {
            // PackResultsToMacHashtable stores references to the slot's vectors. The variables set
            // below then share the slot's segments.
            this.m_BebopOutputSlots[slotOffset].PackResultsToMacHashtable(this.m_OutputDataToMac, slotOffset == 0);

            // sends back result to MAC part
            foreach (string key in this.m_OutputDataToMac.Keys)
            {
                // The test compares exact types with GetType, so a subclass of ManagedVector would
                // fall to the last branch and be stored as the vector object itself.
                if (this.m_OutputDataToMac[key].GetType() == typeof(ManagedVector))
                {
                    this.m_Variables[key].Value = ((ManagedVector)this.m_OutputDataToMac[key]).Data;
                }
                else if (this.m_OutputDataToMac[key].GetType() == typeof(ManagedBitVector))
                {
                    this.m_Variables[key].Value = ((ManagedBitVector)this.m_OutputDataToMac[key]).Data;
                }
                else
                {
                    // Scalars, including the enum IQ parts, are stored boxed as they are, and each
                    // key must already exist in m_Variables.
                    this.m_Variables[key].Value = this.m_OutputDataToMac[key];
                }
            }
        }

        /// <summary>
        /// Construct modulation type for each PCG
        /// </summary>
        public void ModuType()
        {
            // Walks every slot and does three things. It sums the pilot power of the slots in the
            // PCG window, flags whether the analysed code is active, and maps the analysed code's
            // mod format to a code from 0 to 4 in ModSchemeSlotVr.
            int modFormat;                                              // get modformat in each PCG in slot.
            int maxMinCodeL = 0;
            int numOfEVMPoints = 0;                                     // The total number of EVM points captured in MaxCodeL
            int miniCodeL = this.GetMinCodeLevel();                     // get the minimum CodeLevel
            // The demod analysis settings are unboxed with int and string casts, so each variable
            // must hold exactly that type.
            int totalNumSlots = (int)this.m_Variables["totalNumSlots"].Value;
            int demodAnalysisPcgInterval = (int)this.m_Variables["demodAnalysisPCGInterval"].Value;
            int demodAnalysisPCGOffset = (int)this.m_Variables["demodAnalysisPCGOffset"].Value;

            // setting output vectors as zeros first
            this.m_ModSchemeSlotVr.Resize(totalNumSlots);
            this.m_ActiveFlagSlotVr.Resize(totalNumSlots);

            // This level is the level of the code under analysis. It chooses how far into the
            // mod-format list the code's pair starts.
            int demodAnalysisCodeLevel = (int)this.m_Variables["demodAnalysisCodeLevel"].Value;
            int demodAnalysisCodeIndex = (int)this.m_Variables["demodAnalysisCodeIndex"].Value;
            string demodAnalysisIQPart = (string)this.m_Variables["demodAnalysisIQPart"].Value;

            float rfPower = 0.0f;

            // Calculate number of EVM points for maxCode Level
            for (int c = miniCodeL; c < demodAnalysisCodeLevel; c++)
            {
                // Only levels below the analysed level are summed. With minimum 2 and analysed
                // level 4 the loop adds 4 and 8, giving 12.
                maxMinCodeL = (int)Math.Pow(2, c);
                numOfEVMPoints = numOfEVMPoints + maxMinCodeL;
            }

            // The list holds two floats per code, one per IQ part. Continuing the example with
            // code index 3: levelOffset = 24, iPartIndex = 30 and qPartIndex = 31.
            int levelOffset = 2 * numOfEVMPoints;
            // With code index 0 at that level the pair is 24 and 25. Each step in code index moves
            // the pair by two floats.
            int iPartIndex = levelOffset + (2 * demodAnalysisCodeIndex);
            int qPartIndex = levelOffset + (2 * demodAnalysisCodeIndex) + 1;

            // Each slot is copied back into the margin-bound table so it can be read under the
            // Bebop key names. That copy overwrites whatever the last CompositeAnalysis slot left
            // there.
            for (int nSlot = 0; nSlot < totalNumSlots; nSlot++)
            {
                // Only slot 0 also copies its DescrambledChipV reference into the table.
                this.m_BebopOutputSlots[nSlot].CopyResultsToHashtable(this.m_OutputDataForOneSlot, nSlot == 0);
                Hashtable bebopResult = this.m_OutputDataForOneSlot;
                ManagedVector modFormatListVector = (ManagedVector)bebopResult["modFormatListV"];
                ManagedVector unNormalizedCdpVector = (ManagedVector)bebopResult["unnormalizedCDPV"];

                ArraySegmentEx<float> modFormatList = (ArraySegmentEx<float>)modFormatListVector.Data;
                ArraySegmentEx<float> unNormalizedCdp = unNormalizedCdpVector.Data as ArraySegmentEx<float>;

                // Power is summed over all codes of the minimum level. For minimum level 2 that is
                // 4 codes, or unnormalized CDP entries 0 to 7.
                int minCodeLength = (int)Math.Pow(2d, this.GetMinCodeLevel());
                // A slot counts toward power only if it lies in the window from the PCG offset to
                // offset plus interval minus one. For example offset 1 and interval 2 take slots 1
                // and 2.
                if ((nSlot - demodAnalysisPCGOffset >= 0) && (nSlot - demodAnalysisPCGOffset < demodAnalysisPcgInterval))
                {
                    float totalPilotPower = 0.0f;
                    for (int code = 0; code < minCodeLength; ++code)
                    {
                        // Both entries of each code pair are added, one per IQ part, as in the
                        // two-floats-per-code layout of the mod-format list.
                        totalPilotPower = totalPilotPower + unNormalizedCdp[(2 * code)];
                        totalPilotPower = totalPilotPower + unNormalizedCdp[(2 * code) + 1];
                    }

                    rfPower = rfPower + totalPilotPower;
                }

                // IsChannelActive first rewrites this slot's active list through
                // UpdateActiveChannelStatus and then searches it. Each ModuType call applies that
                // rewrite to every slot again.
                this.m_ActiveFlagSlotVr[nSlot] = this.IsChannelActive(demodAnalysisCodeLevel, demodAnalysisCodeIndex, nSlot, demodAnalysisIQPart) ? 1 : 0;

                // for Type I_PART, Q_PART, need refilling, only 0 out of 0+1 is testable
                if (demodAnalysisIQPart == "Q_PART")
                {
                    if ((int)modFormatList[iPartIndex] == 0)
                    {
                        modFormat = (int)modFormatList[qPartIndex];
                    }
                    else
                    {
                        modFormat = (int)modFormatList[iPartIndex];
                    }
                }
                else
                {
                    modFormat = (int)modFormatList[iPartIndex];
                }

                // Mod-format values 11 and 12 give 0, 20 gives 1, 22 gives 2, 32 gives 3 and 34
                // gives 4. Any other value leaves the slot's entry as it was after the resize.
                switch (modFormat)
                {
                    case 11:
                    case 12:
                        this.m_ModSchemeSlotVr[nSlot] = 0f;
                        break;
                    case 20:
                        this.m_ModSchemeSlotVr[nSlot] = 1f;
                        break;
                    case 22:
                        this.m_ModSchemeSlotVr[nSlot] = 2f;
                        break;
                    case 32:
                        this.m_ModSchemeSlotVr[nSlot] = 3f;
                        break;
                    case 34:
                        this.m_ModSchemeSlotVr[nSlot] = 4f;
                        break;
                }
            }

            // The summed pilot power is averaged over the interval length. With an interval of 0
            // this float division yields infinity or NaN instead of throwing.
            this.m_Variables["totalPowerFullLengthInDBm"].Value = rfPower / demodAnalysisPcgInterval;
            this.m_Variables["ModSchemeSlotVr"].Value = this.m_ModSchemeSlotVr;
            this.m_Variables["ActiveFlagSlotVr"].Value = this.m_ActiveFlagSlotVr;
        }

        /// <summary>
        /// query if code active
        /// </summary>
        /// <param name="codelength">code length</param>
        /// <param name="codeindex">code index</param>
        /// <param name="slotoffset">slot offset</param>
        /// <param name="iqPhase">IQ Phase</param>
        /// <returns> true if channel is active, false otherwise</returns>
        private bool IsChannelActive(int codelength, int codeindex, int slotoffset, string iqPhase)
        {
            // Updates active channel status
            this.UpdateActiveChannelStatus(this.GetMinCodeLevel(), this.GetMaxCodeLevel(), this.m_BebopOutputSlots[slotoffset]);
            ManagedVector activeChannelListVector = this.m_BebopOutputSlots[slotoffset].ActiveChannelListV;

            // Code length and index Test
            if (activeChannelListVector.Data == null)
            {
                // A slot whose active list has no data counts as inactive.
                return false;
            }

            ArraySegmentEx<float> activeChannelList = (ArraySegmentEx<float>)activeChannelListVector.Data;

            // The list is read in triplets. Integer division ignores any trailing one or two
            // floats.
            for (int i = 0; i < (activeChannelList.Length / 3); i++)
            {
                if ((activeChannelList[3 * i] == codelength) && (activeChannelList[(3 * i) + 1] == codeindex))
                {
                    if (iqPhase == "I_PART")
                    {
                        // The flag checks accept 0 or 2 for I_PART and 1 or 2 for Q_PART. Any
                        // other IQ part name accepts 0, 1 or 2, so a channel counts if present in
                        // either part.
                        if (activeChannelList[(3 * i) + 2] == 0 || activeChannelList[(3 * i) + 2] == 2)
                        {
                            return true;
                        }
                    }
                    else if (iqPhase == "Q_PART")
                    {
                        if (activeChannelList[(3 * i) + 2] == 1 || activeChannelList[(3 * i) + 2] == 2)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (activeChannelList[(3 * i) + 2] == 0 || activeChannelList[(3 * i) + 2] == 1 || activeChannelList[(3 * i) + 2] == 2)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void UpdateActiveChannelStatus(int minCodeL, int maxCodeL, BebopOutputSlot outputSlot)
        {
            int modFormat;
            ManagedVector activeChannelVector1 = outputSlot.ActiveChannelListV;
            ManagedVector activeChannelVector2 = outputSlot.ActiveChannelListV;
            ArraySegmentEx<float> activeChannel1 = (ArraySegmentEx<float>)activeChannelVector1.Data;
            ArraySegmentEx<float> activeChannel2 = (ArraySegmentEx<float>)activeChannelVector2.Data;
            // Both vectors read the same slot list, so the write-back at the end goes into the
            // same segment that was read.
            int numOfCodePairs = activeChannel1.Length / 3;
            ManagedVector modFormatListVector = outputSlot.ModFormatListV;
            ArraySegmentEx<float> modFormatList = (ArraySegmentEx<float>)modFormatListVector.Data;

            // The scratch list gets four floats per triplet. The fourth float holds the mod format
            // looked up for that code.
            this.m_ActiveChannelListTemp.Resize(numOfCodePairs * 4);

            for (int code = 0; code < numOfCodePairs; code++)
            {
                // Values pass through int casts, which drop any fractional part before they are
                // stored again as floats.
                this.m_ActiveChannelListTemp[4 * code] = (float)((int)activeChannel1[3 * code]);
                this.m_ActiveChannelListTemp[(4 * code) + 1] = (float)((int)activeChannel1[(3 * code) + 1]);
                this.m_ActiveChannelListTemp[(4 * code) + 2] = (float)((int)activeChannel1[(3 * code) + 2]);
                int codelength = (int)this.m_ActiveChannelListTemp[(4 * code) + 0];
                int codeindex = (int)this.m_ActiveChannelListTemp[(4 * code) + 1];
                int numOfEVMPoints = 0;
                for (int c = minCodeL; c < codelength; c++)
                {
                    numOfEVMPoints = numOfEVMPoints + (int)Math.Pow(2, c);
                }

                int levelOffset = 2 * numOfEVMPoints;
                int iPartIndex = levelOffset + (2 * codeindex);
                int qPartIndex = levelOffset + (2 * codeindex) + 1;

                modFormat = (int)modFormatList[iPartIndex];
                int qModFormat = (int)modFormatList[qPartIndex];

                int iqPart = (int)this.m_ActiveChannelListTemp[(4 * code) + 2];
                switch (iqPart)
                {
                    case 0:
                    {
                        this.m_ActiveChannelListTemp[(4 * code) + 3] = modFormat;

                        // Here we change the flag to 'Both'
                        if (modFormat == 20 || modFormat == 22)
                        {
                            // An I-only entry whose format is 20 or 22 becomes flag 2.
                            // IsChannelActive will then also match it for Q_PART.
                            this.m_ActiveChannelListTemp[(4 * code) + 2] = 2f;
                        }

                        break;
                    }

                    case 1:
                    {
                        // A Q-only entry keeps its flag and records only the Q format.
                        this.m_ActiveChannelListTemp[(4 * code) + 3] = qModFormat;
                        break;
                    }

                    case 2:
                    {
                        this.m_ActiveChannelListTemp[(4 * code) + 3] = modFormat;
                        break;
                    }
                }
            }

            // Ensure the normalized channel is enabled for Max Code Length == 4
            if (maxCodeL == 4)
            {
                // This pass runs only for maximum level 4. It looks for I-flag entries at level 4
                // with index 4 or 12, and the flag test runs on the rewritten flags, so entries
                // already upgraded to 2 are not matched. If several entries match, the last one
                // wins.
                bool c4i4 = false, c4q12 = false;
                int c4i4Index = 0, c4q12Index = 0;
                for (int i = 0; i < numOfCodePairs; i++)
                {
                    int length = (int)this.m_ActiveChannelListTemp[(4 * i) + 0];
                    int index = (int)this.m_ActiveChannelListTemp[(4 * i) + 1];
                    int iqPart = (int)this.m_ActiveChannelListTemp[(4 * i) + 2];
                    if (length == 4 && index == 4 && iqPart == 0)
                    {
                        c4i4 = true;
                        c4i4Index = i;
                    }
                    else if (length == 4 && index == 12 && iqPart == 0)
                    {
                        c4q12 = true;
                        c4q12Index = i;
                    }
                }

                if (c4i4 && !c4q12)
                {
                    this.m_ActiveChannelListTemp[(4 * c4i4Index) + 0] = 3f;
                    this.m_ActiveChannelListTemp[(4 * c4i4Index) + 1] = 4f;
                }
                else if (!c4i4 & c4q12)
                {
                    this.m_ActiveChannelListTemp[(4 * c4q12Index) + 0] = 3f;
                    this.m_ActiveChannelListTemp[(4 * c4q12Index) + 1] = 4f;
                }
            }

            // Need to make sure that the non-normalized counterparts are also properly set
            else
            {
                // Every maximum level other than 4 takes this branch, but it matches only level-5
                // entries. It checks three pairs: 0 and 16 on I, 8 and 24 on Q, and 4 and 20 on I.
                bool c5i0 = false, c5i16 = false, c5q8 = false, c5q24 = false, c5i4 = false, c5i20 = false;
                int c5i0_index = 0, c5i16_index = 0, c5q8_index = 0, c5q24_index = 0, c5i4_index = 0, c5i20_index = 0;
                for (int i = 0; i < numOfCodePairs; i++)
                {
                    int length = (int)this.m_ActiveChannelListTemp[(4 * i) + 0];
                    int index = (int)this.m_ActiveChannelListTemp[(4 * i) + 1];
                    int iqPart = (int)this.m_ActiveChannelListTemp[(4 * i) + 2];
                    if (length == 5 && index == 0 && iqPart == 0)
                    {
                        c5i0 = true;
                        c5i0_index = i;
                    }

                    if (length == 5 && index == 16 && iqPart == 0)
                    {
                        c5i16 = true;
                        c5i16_index = i;
                    }

                    if (length == 5 && index == 8 && iqPart == 1)
                    {
                        c5q8 = true;
                        c5q8_index = i;
                    }

                    if (length == 5 && index == 24 && iqPart == 1)
                    {
                        c5q24 = true;
                        c5q24_index = i;
                    }

                    if (length == 5 && index == 4 && iqPart == 0)
                    {
                        c5i4 = true;
                        c5i4_index = i;
                    }

                    if (length == 5 && index == 20 && iqPart == 0)
                    {
                        c5i20 = true;
                        c5i20_index = i;
                    }
                }

                // As at level 4, a code whose partner is absent is relabelled one level down.
                // Either of 0 or 16 alone becomes 4/0, 8 or 24 alone becomes 4/8, and 4 or 20
                // alone becomes 4/4.
                if (c5i0 && !c5i16)
                {
                    this.m_ActiveChannelListTemp[(4 * c5i0_index) + 0] = 4f;
                    this.m_ActiveChannelListTemp[(4 * c5i0_index) + 1] = 0f;
                }
                else if (!c5i0 & c5i16)
                {
                    this.m_ActiveChannelListTemp[(4 * c5i16_index) + 0] = 4f;
                    this.m_ActiveChannelListTemp[(4 * c5i16_index) + 1] = 0f;
                }

                if (c5q8 && !c5q24)
                {
                    this.m_ActiveChannelListTemp[(4 * c5q8_index) + 0] = 4f;
                    this.m_ActiveChannelListTemp[(4 * c5q8_index) + 1] = 8f;
                }
                else if (!c5q8 & c5q24)
                {
                    this.m_ActiveChannelListTemp[(4 * c5q24_index) + 0] = 4f;
                    this.m_ActiveChannelListTemp[(4 * c5q24_index) + 1] = 8f;
                }

                if (c5i4 && !c5i20)
                {
                    this.m_ActiveChannelListTemp[(4 * c5i4_index) + 0] = 4f;
                    this.m_ActiveChannelListTemp[(4 * c5i4_index) + 1] = 4f;
                }
                else if (!c5i4 & c5i20)
                {
                    this.m_ActiveChannelListTemp[(4 * c5i20_index) + 0] = 4f;
                    this.m_ActiveChannelListTemp[(4 * c5i20_index) + 1] = 4f;
                }
            }

            // Only the first three floats of each scratch group are written back. The looked-up
            // mod format stays in the scratch list.
            for (int code = 0; code < numOfCodePairs; code++)
            {
                activeChannel2[(3 * code) + 0] = this.m_ActiveChannelListTemp[(4 * code) + 0];
                activeChannel2[(3 * code) + 1] = this.m_ActiveChannelListTemp[(4 * code) + 1];
                activeChannel2[(3 * code) + 2] = this.m_ActiveChannelListTemp[(4 * code) + 2];
            }
        }

        /// <summary>
        /// return max code length
        /// </summary>
        /// <returns>maxCodeLevel</returns>
        private int GetMaxCodeLevel()
        {
            // Unboxes maximumCodeLevel with an int cast, which throws InvalidCastException if the
            // variable holds another boxed type.
            int maxCodeLevel = 0;
            maxCodeLevel = (int)this.m_Variables["maximumCodeLevel"].Value;
            return maxCodeLevel;
        }

        /// <summary>
        /// return min code length
        /// </summary>
        /// <returns>miniCodeLevel</returns>
        private int GetMinCodeLevel()
        {
            // Same unboxing rule as GetMaxCodeLevel, here for minimumCodeLevel.
            int miniCodeLevel = 0;
            miniCodeLevel = (int)this.m_Variables["minimumCodeLevel"].Value;
            return miniCodeLevel;
        }
        #endregion functions

        /// <summary>
        /// This output data contains all the length traces and one set of slot length traces,
        /// it is used to store output data in same format as BEBOP.
        /// </summary>
        private class BebopOutputSlot
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="BebopOutputSlot"/> class.
            /// </summary>
            /// <param name="resultArray">ArrayList which contains all array of results</param>
            /// <param name="index">Array index of the array list</param>
            public BebopOutputSlot(ArrayList resultArray, int index)
            {
                // Scalar properties keep their default values until GetResultsFromHashtable fills
                // them.
                this.ActiveChannelListV = new ManagedVector();
                this.ActiveChannelTauV = new ManagedVector();
                this.ActiveChannelThetaV = new ManagedVector();
                this.ModFormatListV = new ManagedVector();
                this.GlobalDecisionPointV = new ManagedVector();
                this.GlobalEVMV = new ManagedVector();
                this.GlobalErrorV = new ManagedVector();
                this.GlobalMagnitudeErrorV = new ManagedVector();
                this.GlobalPhaseErrorV = new ManagedVector();
                this.GlobalReferenceV = new ManagedVector();
                this.NormalizedCDEV = new ManagedVector();
                this.NormalizedCDPV = new ManagedVector();
                this.UnnormalizedCDEV = new ManagedVector();
                this.UnnormalizedCDPV = new ManagedVector();

                // Each position in resultArray is one of the fourteen per-slot arrays, in the
                // order ConstructOutputSlots adds them. Every vector wraps the segment at this
                // slot's index, not a copy.
                this.GlobalEVMV.Data = ((ArraySegmentEx<float>[])resultArray[0])[index];
                this.GlobalMagnitudeErrorV.Data = ((ArraySegmentEx<float>[])resultArray[1])[index];
                this.GlobalPhaseErrorV.Data = ((ArraySegmentEx<float>[])resultArray[2])[index];
                this.GlobalDecisionPointV.Data = ((ArraySegmentEx<float>[])resultArray[3])[index];
                this.GlobalErrorV.Data = ((ArraySegmentEx<float>[])resultArray[4])[index];
                this.GlobalReferenceV.Data = ((ArraySegmentEx<float>[])resultArray[5])[index];
                this.NormalizedCDPV.Data = ((ArraySegmentEx<float>[])resultArray[6])[index];
                this.NormalizedCDEV.Data = ((ArraySegmentEx<float>[])resultArray[7])[index];
                this.UnnormalizedCDPV.Data = ((ArraySegmentEx<float>[])resultArray[8])[index];
                this.UnnormalizedCDEV.Data = ((ArraySegmentEx<float>[])resultArray[9])[index];
                this.ActiveChannelListV.Data = ((ArraySegmentEx<float>[])resultArray[10])[index];
                this.ActiveChannelTauV.Data = ((ArraySegmentEx<float>[])resultArray[11])[index];
                this.ActiveChannelThetaV.Data = ((ArraySegmentEx<float>[])resultArray[12])[index];
                this.ModFormatListV.Data = ((ArraySegmentEx<float>[])resultArray[13])[index];
            }

            /// <summary>
            /// Gets or sets an output variable at index 0 position.
            /// </summary>
            public ManagedVector ActiveChannelListV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 1 position.
            /// </summary>
            public ManagedVector ActiveChannelTauV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 2 position.
            /// </summary>
            public ManagedVector ActiveChannelThetaV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 3 position.
            /// </summary>
            public int DetectedPreambleSignature { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 4 position.
            /// </summary>
            public int FirstPcgIndex { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 5 position.
            /// </summary>
            public ManagedVector GlobalDecisionPointV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 6 position.
            /// </summary>
            public int GlobalEVMPointsPerDecision { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 7 position.
            /// </summary>
            public ManagedVector GlobalEVMV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 8 position.
            /// </summary>
            public ManagedVector GlobalErrorV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 9 position.
            /// </summary>
            public double GlobalGainImbalance { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 10 position.
            /// </summary>
            public double GlobalIQOffset { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 11 position.
            /// </summary>
            public ManagedVector GlobalMagnitudeErrorV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 12 position.
            /// </summary>
            public double GlobalPeakEVM { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 13 position.
            /// </summary>
            public int GlobalPeakEVMIndex { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 14 position.
            /// </summary>
            public int GlobalPeakMagErrorIndex { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 15 position.
            /// </summary>
            public double GlobalPeakMagnitudeError { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 16 position.
            /// </summary>
            public double GlobalPeakPhaseError { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 17 position.
            /// </summary>
            public int GlobalPeakPhaseErrorIndex { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 18 position.
            /// </summary>
            public ManagedVector GlobalPhaseErrorV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 19 position.
            /// </summary>
            public double GlobalPhaseOffsetInDegs { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 20 position.
            /// </summary>
            public double GlobalQuadratureError { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 21 position.
            /// </summary>
            public ManagedVector GlobalReferenceV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 22 position.
            /// </summary>
            public double GlobalRho { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 23 position.
            /// </summary>
            public double GlobalRmsEVM { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 24 position.
            /// </summary>
            public double GlobalRmsFrequencyError { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 25 position.
            /// </summary>
            public double GlobalRmsMagnitudeError { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 26 position.
            /// </summary>
            public double GlobalRmsPhaseError { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 27 position.
            /// </summary>
            public ManagedVector ModFormatListV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 28 position.
            /// </summary>
            public ManagedVector NormalizedCDEV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 29 position.
            /// </summary>
            public ManagedVector NormalizedCDPV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 30 position.
            /// </summary>
            public float NormalizedPSCHPowerInDB { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 31 position.
            /// </summary>
            public float NormalizedSSCHPowerInDB { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 32 position.
            /// </summary>
            public int NumActiveChannels { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 33 position.
            /// </summary>
            public int PeakActiveCdeCodeIndex { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 34 position.
            /// </summary>
            public int PeakActiveCdeCodeLevel { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 35 position.
            /// </summary>
            public EVDO.DemodIQPartType PeakActiveCdeIQPart { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 36 position.
            /// </summary>
            public float PeakActiveCdeValue { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 37 position.
            /// </summary>
            public int PeakCdeCodeIndex { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 38 position.
            /// </summary>
            public int PeakCdeCodeLevel { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 39 position.
            /// </summary>
            public EVDO.DemodIQPartType PeakCdeIQPart { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 40 position.
            /// </summary>
            public float PeakCdeValue { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 41 position.
            /// </summary>
            public int SyncSlotFormatUsed { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 42 position.
            /// </summary>
            public int SyncConfigUsed { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 43 position.
            /// </summary>
            public double SyncFrequencyErrorInHz { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 44 position.
            /// </summary>
            public double TimeOffset { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 45 position.
            /// </summary>
            public float TotalPowerFullLengthInDBm { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 46 position.
            /// </summary>
            public float TotalPowerInThisSlotInDBm { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 47 position.
            /// </summary>
            public ManagedVector UnnormalizedCDEV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 48 position.
            /// </summary>
            public ManagedVector UnnormalizedCDPV { get; set; }

            /// <summary>
            /// gets or sets an output variable at index 49 position.
            /// </summary>
            public float UnnormalizedPSCHPowerInDBm { get; set; }

            /// <summary>
            /// gets or sets an output variable in length at index 50 position.
            /// </summary>
            public float UnnormalizedSSCHPowerInDBm { get; set; }

            /// <summary>
            /// gets or sets an output variable in length at index 51 position.
            /// </summary>
            public ManagedVector DescrambledChipV { get; set; }

            /// <summary>
            /// Copies one Bebop result out of the margin-bound table into this slot. Traces are
            /// copied segment by segment into this slot's own storage, and scalars are unboxed into
            /// the properties. Each segment copy needs the destination to have room, which the
            /// per-slot capacities from OnAllocateArraySegments provide.
            /// </summary>
            public void GetResultsFromHashtable(Hashtable bebopResult, bool isCaptureLengthTraceRequired)
            {
                ManagedVector translatedOutputData = (ManagedVector)bebopResult["activeChannelListV"];
                ArraySegmentEx<float> translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                // The direction is table to slot. This lets the next CompositeAnalysis slot reuse
                // the margin segments without overwriting this slot's traces.
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.ActiveChannelListV.Data);

                translatedOutputData = (ManagedVector)bebopResult["activeChannelTauV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.ActiveChannelTauV.Data);

                translatedOutputData = (ManagedVector)bebopResult["activeChannelThetaV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.ActiveChannelThetaV.Data);

                translatedOutputData = (ManagedVector)bebopResult["modFormatListV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.ModFormatListV.Data);

                translatedOutputData = (ManagedVector)bebopResult["globalDecisionPointV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.GlobalDecisionPointV.Data);

                translatedOutputData = (ManagedVector)bebopResult["globalEVMV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.GlobalEVMV.Data);

                translatedOutputData = (ManagedVector)bebopResult["globalErrorV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.GlobalErrorV.Data);

                translatedOutputData = (ManagedVector)bebopResult["globalMagnitudeErrorV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.GlobalMagnitudeErrorV.Data);

                translatedOutputData = (ManagedVector)bebopResult["globalPhaseErrorV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.GlobalPhaseErrorV.Data);

                translatedOutputData = (ManagedVector)bebopResult["globalReferenceV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.GlobalReferenceV.Data);

                translatedOutputData = (ManagedVector)bebopResult["normalizedCDEV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.NormalizedCDEV.Data);

                translatedOutputData = (ManagedVector)bebopResult["normalizedCDPV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.NormalizedCDPV.Data);

                translatedOutputData = (ManagedVector)bebopResult["unnormalizedCDEV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.UnnormalizedCDEV.Data);

                translatedOutputData = (ManagedVector)bebopResult["unnormalizedCDPV"];
                translatedOutputArraySegment = (ArraySegmentEx<float>)translatedOutputData.Data;
                translatedOutputArraySegment.CopyTo((ArraySegmentEx<float>)this.UnnormalizedCDPV.Data);

                // Each cast must match the boxed type in the table. For example
                // globalGainImbalance must be a double and normalizedPSCHPowerInDB a float, or
                // unboxing throws.
                this.DetectedPreambleSignature = (int)bebopResult["detectedPreambleSignature"];
                this.FirstPcgIndex = (int)bebopResult["firstPcgIndex"];
                this.GlobalEVMPointsPerDecision = (int)bebopResult["globalEVMPointsPerDecision"];
                this.GlobalGainImbalance = (double)bebopResult["globalGainImbalance"];
                this.GlobalIQOffset = (double)bebopResult["globalIQOffset"];
                this.GlobalPeakEVM = (double)bebopResult["globalPeakEVM"];
                this.GlobalPeakEVMIndex = (int)bebopResult["globalPeakEVMIndex"];
                this.GlobalPeakMagErrorIndex = (int)bebopResult["globalPeakMagErrorIndex"];
                this.GlobalPeakMagnitudeError = (double)bebopResult["globalPeakMagnitudeError"];
                this.GlobalPeakPhaseError = (double)bebopResult["globalPeakPhaseError"];
                this.GlobalPeakPhaseErrorIndex = (int)bebopResult["globalPeakPhaseErrorIndex"];
                this.GlobalPhaseOffsetInDegs = (double)bebopResult["globalPhaseOffsetInDegs"];
                this.GlobalQuadratureError = (double)bebopResult["globalQuadratureError"];
                this.GlobalRho = (double)bebopResult["globalRho"];
                this.GlobalRmsEVM = (double)bebopResult["globalRmsEVM"];
                this.GlobalRmsFrequencyError = (double)bebopResult["globalRmsFrequencyError"];
                this.GlobalRmsMagnitudeError = (double)bebopResult["globalRmsMagnitudeError"];
                this.GlobalRmsPhaseError = (double)bebopResult["globalRmsPhaseError"];
                this.NormalizedPSCHPowerInDB = (float)bebopResult["normalizedPSCHPowerInDB"];
                this.NormalizedSSCHPowerInDB = (float)bebopResult["normalizedSSCHPowerInDB"];
                this.NumActiveChannels = (int)bebopResult["numActiveChannels"];
                this.PeakActiveCdeCodeIndex = (int)bebopResult["peakActiveCdeCodeIndex"];
                this.PeakActiveCdeCodeLevel = (int)bebopResult["peakActiveCdeCodeLevel"];
                this.PeakActiveCdeIQPart = (EVDO.DemodIQPartType)bebopResult["peakActiveCdeIQPart"];
                this.PeakActiveCdeValue = (float)bebopResult["peakActiveCdeValue"];
                this.PeakCdeCodeIndex = (int)bebopResult["peakCdeCodeIndex"];
                this.PeakCdeCodeLevel = (int)bebopResult["peakCdeCodeLevel"];
                this.PeakCdeIQPart = (EVDO.DemodIQPartType)bebopResult["peakCdeIQPart"];
                this.PeakCdeValue = (float)bebopResult["peakCdeValue"];
                this.SyncSlotFormatUsed = (int)bebopResult["syncSlotFormatUsed"];
                this.SyncConfigUsed = (int)bebopResult["syncConfigUsed"];
                this.SyncFrequencyErrorInHz = (double)bebopResult["syncFrequencyErrorInHz"];
                this.TimeOffset = (double)bebopResult["timeOffset"];
                this.TotalPowerFullLengthInDBm = (float)bebopResult["totalPowerFullLengthInDBm"];
                this.TotalPowerInThisSlotInDBm = (float)bebopResult["totalPowerInThisSlotInDBm"];
                this.UnnormalizedPSCHPowerInDBm = (float)bebopResult["unnormalizedPSCHPowerInDBm"];
                this.UnnormalizedSSCHPowerInDBm = (float)bebopResult["unnormalizedSSCHPowerInDBm"];

                if (isCaptureLengthTraceRequired)
                {
                    // Unlike the traces above, the chip vector is kept by reference. Slot 0
                    // therefore shares the table's capture-length chip buffer.
                    this.DescrambledChipV = (ManagedVector)bebopResult["descrambledChipV"];
                }
            }

            /// <summary>
            /// Copies this slot back into the table, the reverse of GetResultsFromHashtable. Traces
            /// are copied from this slot's segments into the table's segments, and scalars are
            /// written boxed under the Bebop keys. ModuType uses this to read any slot through the
            /// one shared table.
            /// </summary>
            public void CopyResultsToHashtable(Hashtable bebopResult, bool isCaptureLengthTraceRequired)
            {
                ArraySegmentEx<float> outputTraceList1 = new ArraySegmentEx<float>();
                ArraySegmentEx<float> outputTraceList2 = new ArraySegmentEx<float>();

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["activeChannelListV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.ActiveChannelListV.Data;
                // The two locals created above with new are replaced before use. Only the segments
                // taken from the table and the slot are involved in the copy.
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["activeChannelTauV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.ActiveChannelTauV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["activeChannelThetaV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.ActiveChannelThetaV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["modFormatListV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.ModFormatListV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["globalEVMV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.GlobalEVMV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["globalErrorV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.GlobalErrorV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["globalMagnitudeErrorV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.GlobalMagnitudeErrorV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["globalDecisionPointV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.GlobalDecisionPointV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["globalPhaseErrorV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.GlobalPhaseErrorV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["globalReferenceV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.GlobalReferenceV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["normalizedCDEV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.NormalizedCDEV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["normalizedCDPV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.NormalizedCDPV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["unnormalizedCDEV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.UnnormalizedCDEV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                outputTraceList1 = (ArraySegmentEx<float>)((ManagedVector)bebopResult["unnormalizedCDPV"]).Data;
                outputTraceList2 = (ArraySegmentEx<float>)this.UnnormalizedCDPV.Data;
                outputTraceList2.CopyTo(outputTraceList1);

                bebopResult["detectedPreambleSignature"] = this.DetectedPreambleSignature;
                bebopResult["firstPcgIndex"] = this.FirstPcgIndex;
                bebopResult["globalEVMPointsPerDecision"] = this.GlobalEVMPointsPerDecision;
                bebopResult["globalGainImbalance"] = this.GlobalGainImbalance;
                bebopResult["globalIQOffset"] = this.GlobalIQOffset;
                bebopResult["globalPeakEVM"] = this.GlobalPeakEVM;
                bebopResult["globalPeakEVMIndex"] = this.GlobalPeakEVMIndex;
                bebopResult["globalPeakMagErrorIndex"] = this.GlobalPeakMagErrorIndex;
                bebopResult["globalPeakMagnitudeError"] = this.GlobalPeakMagnitudeError;
                bebopResult["globalPeakPhaseError"] = this.GlobalPeakPhaseError;
                bebopResult["globalPeakPhaseErrorIndex"] = this.GlobalPeakPhaseErrorIndex;
                bebopResult["globalPhaseOffsetInDegs"] = this.GlobalPhaseOffsetInDegs;
                bebopResult["globalQuadratureError"] = this.GlobalQuadratureError;
                bebopResult["globalRho"] = this.GlobalRho;
                bebopResult["globalRmsEVM"] = this.GlobalRmsEVM;
                bebopResult["globalRmsFrequencyError"] = this.GlobalRmsFrequencyError;
                bebopResult["globalRmsMagnitudeError"] = this.GlobalRmsMagnitudeError;
                bebopResult["globalRmsPhaseError"] = this.GlobalRmsPhaseError;
                bebopResult["normalizedPSCHPowerInDB"] = this.NormalizedPSCHPowerInDB;
                bebopResult["normalizedSSCHPowerInDB"] = this.NormalizedSSCHPowerInDB;
                bebopResult["numActiveChannels"] = this.NumActiveChannels;
                bebopResult["peakActiveCdeCodeIndex"] = this.PeakActiveCdeCodeIndex;
                bebopResult["peakActiveCdeCodeLevel"] = this.PeakActiveCdeCodeLevel;
                // The IQ parts are written back as int, so the table keeps the boxed type that
                // GetResultsFromHashtable's enum unboxing accepts.
                bebopResult["peakActiveCdeIQPart"] = (int)this.PeakActiveCdeIQPart;
                bebopResult["peakActiveCdeValue"] = this.PeakActiveCdeValue;
                bebopResult["peakCdeCodeIndex"] = this.PeakCdeCodeIndex;
                bebopResult["peakCdeCodeLevel"] = this.PeakCdeCodeLevel;
                bebopResult["peakCdeIQPart"] = (int)this.PeakCdeIQPart;
                bebopResult["peakCdeValue"] = this.PeakCdeValue;
                bebopResult["syncSlotFormatUsed"] = this.SyncSlotFormatUsed;
                bebopResult["syncConfigUsed"] = this.SyncConfigUsed;
                bebopResult["syncFrequencyErrorInHz"] = this.SyncFrequencyErrorInHz;
                bebopResult["timeOffset"] = this.TimeOffset;
                bebopResult["totalPowerFullLengthInDBm"] = this.TotalPowerFullLengthInDBm;
                bebopResult["totalPowerInThisSlotInDBm"] = this.TotalPowerInThisSlotInDBm;
                bebopResult["unnormalizedPSCHPowerInDBm"] = this.UnnormalizedPSCHPowerInDBm;
                bebopResult["unnormalizedSSCHPowerInDBm"] = this.UnnormalizedSSCHPowerInDBm;

                if (isCaptureLengthTraceRequired)
                {
                    // With the flag false, the table keeps whatever descrambledChipV it already
                    // holds.
                    bebopResult["descrambledChipV"] = this.DescrambledChipV;
                }
            }

            /// <summary>
            /// Publishes this slot to the MAC table by reference. Vector entries become this slot's
            /// own ManagedVector objects, and scalars are stored boxed, IQ parts as the enum.
            /// Nothing is copied, so later changes to this slot's segments show through the MAC
            /// table and the variables set from it.
            /// </summary>
            public void PackResultsToMacHashtable(Hashtable macResult, bool isCaptureLengthTraceRequired)
            {
                // Indexer assignment adds or replaces keys, so unlike the Add calls elsewhere this
                // method can run repeatedly on the same table.
                macResult["activeChannelListV"] = this.ActiveChannelListV;
                macResult["activeChannelTauV"] = this.ActiveChannelTauV;
                macResult["activeChannelThetaV"] = this.ActiveChannelThetaV;
                macResult["detectedPreambleSignature"] = this.DetectedPreambleSignature;
                macResult["firstPcgIndex"] = this.FirstPcgIndex;
                macResult["globalDecisionPointV"] = this.GlobalDecisionPointV;
                macResult["globalEVMPointsPerDecision"] = this.GlobalEVMPointsPerDecision;
                macResult["globalEVMV"] = this.GlobalEVMV;
                macResult["globalErrorV"] = this.GlobalErrorV;
                macResult["globalGainImbalance"] = this.GlobalGainImbalance;
                macResult["globalIQOffset"] = this.GlobalIQOffset;
                macResult["globalMagnitudeErrorV"] = this.GlobalMagnitudeErrorV;
                macResult["globalPeakEVM"] = this.GlobalPeakEVM;
                macResult["globalPeakEVMIndex"] = this.GlobalPeakEVMIndex;
                macResult["globalPeakMagErrorIndex"] = this.GlobalPeakMagErrorIndex;
                macResult["globalPeakMagnitudeError"] = this.GlobalPeakMagnitudeError;
                macResult["globalPeakPhaseError"] = this.GlobalPeakPhaseError;
                macResult["globalPeakPhaseErrorIndex"] = this.GlobalPeakPhaseErrorIndex;
                macResult["globalPhaseErrorV"] = this.GlobalPhaseErrorV;
                macResult["globalPhaseOffsetInDegs"] = this.GlobalPhaseOffsetInDegs;
                macResult["globalQuadratureError"] = this.GlobalQuadratureError;
                macResult["globalReferenceV"] = this.GlobalReferenceV;
                macResult["globalRho"] = this.GlobalRho;
                macResult["globalRmsEVM"] = this.GlobalRmsEVM;
                macResult["globalRmsFrequencyError"] = this.GlobalRmsFrequencyError;
                macResult["globalRmsMagnitudeError"] = this.GlobalRmsMagnitudeError;
                macResult["globalRmsPhaseError"] = this.GlobalRmsPhaseError;
                macResult["modFormatListV"] = this.ModFormatListV;
                macResult["normalizedCDEV"] = this.NormalizedCDEV;
                macResult["normalizedCDPV"] = this.NormalizedCDPV;
                macResult["normalizedPSCHPowerInDB"] = this.NormalizedPSCHPowerInDB;
                macResult["normalizedSSCHPowerInDB"] = this.NormalizedSSCHPowerInDB;
                macResult["numActiveChannels"] = this.NumActiveChannels;
                macResult["peakActiveCdeCodeIndex"] = this.PeakActiveCdeCodeIndex;
                macResult["peakActiveCdeCodeLevel"] = this.PeakActiveCdeCodeLevel;
                macResult["peakActiveCdeIQPart"] = this.PeakActiveCdeIQPart;
                macResult["peakActiveCdeValue"] = this.PeakActiveCdeValue;
                macResult["peakCdeCodeIndex"] = this.PeakCdeCodeIndex;
                macResult["peakCdeCodeLevel"] = this.PeakCdeCodeLevel;
                macResult["peakCdeIQPart"] = this.PeakCdeIQPart;
                macResult["peakCdeValue"] = this.PeakCdeValue;
                macResult["syncSlotFormatUsed"] = this.SyncSlotFormatUsed;
                macResult["syncConfigUsed"] = this.SyncConfigUsed;
                macResult["syncFrequencyErrorInHz"] = this.SyncFrequencyErrorInHz;
                macResult["timeOffset"] = this.TimeOffset;
                macResult["totalPowerFullLengthInDBm"] = this.TotalPowerFullLengthInDBm;
                macResult["totalPowerInThisSlotInDBm"] = this.TotalPowerInThisSlotInDBm;
                macResult["unnormalizedCDEV"] = this.UnnormalizedCDEV;
                macResult["unnormalizedCDPV"] = this.UnnormalizedCDPV;
                macResult["unnormalizedPSCHPowerInDBm"] = this.UnnormalizedPSCHPowerInDBm;
                macResult["unnormalizedSSCHPowerInDBm"] = this.UnnormalizedSSCHPowerInDBm;

                if (isCaptureLengthTraceRequired)
                {
                    macResult["descrambledChipV"] = this.DescrambledChipV;
                }
            }
        }
    }
}
