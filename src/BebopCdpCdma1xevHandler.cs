/*
 * Runs a multi-slot composite code-domain analysis of a captured EV-DO forward-link signal through
 * the BebopInterface engine and publishes one chosen slot's results into m_Variables.
 * ApplyCompositeAnalysis selects the measurement, pulls the engine's hardware setup and parameter
 * tables, and overwrites the parameters from m_Variables. CompositeAnalysis then sends the samples
 * and runs up to three engine passes per slot (pilot, data, and the selected burst). It copies
 * each pass's output from the shared output hashtables into per-slot buffers held by
 * BebopOutputSlot and BebopOutputSlotData. TakeTracesBySlotOffset hands the buffers of one slot to
 * m_Variables by reference, so a different slot can be shown without measuring again. Initialize,
 * or PrepareResources, must build the slot buffers and hashtables before any measurement runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Bebop;

using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.EVDO;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Per-slot results live in fixed pools of NUM_OF_MAX_SLOTS_FULL_MODE preallocated segments, so
	/// the slot index used anywhere in this class must stay below that count.
	/// </summary>
	public class BebopCdpCdma1xevHandler : FwdDemodBebopHandlerBase
    {
        /// <summary>
        /// Upper bound for totalNumSlots and for the slot offset. Every per-slot array is sized
        /// with it, and the last index (32) also backs the hashtables that receive engine output.
        /// </summary>
        private const int NUM_OF_MAX_SLOTS_FULL_MODE = 33;

        /// <summary>
        /// Parameter table exchanged with the engine. getParameterData fills it, then
        /// ApplyCompositeAnalysis and each pass in CompositeAnalysis overwrite entries before
        /// setParameterData sends it back.
        /// </summary>
        private Hashtable m_parameterData = new Hashtable();

        /// <summary>
        /// Receives the engine output of a pilot or combined pass. Its vectors are bound to the
        /// segments of slot 32, and GetResultsFromHashtable copies from them into the slot being
        /// analysed.
        /// </summary>
        private Hashtable m_OutputDataForOneSlot = new Hashtable();
        /// <summary>
        /// Receives the engine output of a data pass; bound to the data segments of slot 32 in the
        /// same way.
        /// </summary>
        private Hashtable m_OutputDataForOneSlotData = new Hashtable();

        /// <summary>
        /// Table whose keys are mirrored into m_Variables by TakeTracesBySlotOffset. Each key
        /// therefore needs a matching entry registered in ConstructVariables.
        /// </summary>
        private Hashtable m_OutputDataToMac = new Hashtable();
        /// <summary>
        /// Data-pass counterpart of m_OutputDataToMac. Its keys are published under the same name
        /// with "Data" appended, so "demodBitV" goes to "demodBitVData".
        /// </summary>
        private Hashtable m_OutputDataToMacData = new Hashtable();

        /// <summary>
        /// Wraps the captured sample array as the engine's complex input. It is reused on every
        /// measurement, and only its Data, Type and Length are reset.
        /// </summary>
        private ManagedVector m_inputVector = new ManagedVector();
        /// <summary>
        /// Single-trace segments that plotters read directly. Initialize attaches them to
        /// m_Variables, so resizing them changes what the UI sees without reassigning the
        /// variables.
        /// </summary>
        private ArraySegmentEx<float> m_chipPowerVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_DescrambleChipV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_IQSymbolVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_MuxDataBitVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PackedDataBitVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ChanDataBitVr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_PackedChanDataBitVr = new ArraySegmentEx<float>();
        /// <summary>
        /// One segment per slot for each result kind. Initialize creates them and
        /// OnAllocateArraySegments gives them their capacity. BebopOutputSlot and
        /// BebopOutputSlotData keep references to them, so they must not be replaced after the slot
        /// wrappers exist.
        /// </summary>
        private ArraySegmentEx<float>[] m_BebopDemodBitsV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_BebopDataDemodBitsV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_BebopIqSymbolV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_UnnormalizedCDEV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_CdeDenominatorV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_ActiveChannelListV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_UnnormalizedCDPV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_ModFormatListV = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_ActiveChannelListVData = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];
        private ArraySegmentEx<float>[] m_ModFormatListVData = new ArraySegmentEx<float>[NUM_OF_MAX_SLOTS_FULL_MODE];

        /// <summary>
        /// Engine error code per slot from the pilot or combined pass, and from the data pass,
        /// indexed by slot.
        /// </summary>
        private int[] m_ErrorCompositeAnalysisInSlot = new int[NUM_OF_MAX_SLOTS_FULL_MODE];
        private int[] m_DataErrorCompositeAnalysisInSlot = new int[NUM_OF_MAX_SLOTS_FULL_MODE];
        /// <summary>
        /// Exposes the live array rather than a copy, so readers see values change while a
        /// measurement runs.
        /// </summary>
        [System.ComponentModel.Category("EVDO Demod Handler Results")]
        public int[] ErrorCompositeAnalysisInSlot { get { return m_ErrorCompositeAnalysisInSlot; } }
        [System.ComponentModel.Category("EVDO Demod Handler Results")]
        public int[] DataErrorCompositeAnalysisInSlot { get { return m_DataErrorCompositeAnalysisInSlot; } }
        /// <summary>
        /// One wrapper per slot. It is null until ConstructOutputSlots runs and is set back to null
        /// by ClearBebopInterface, which forces a rebuild on the next AddElementsOutputData.
        /// </summary>
        private BebopOutputSlot[] m_BebopOutputSlots;
        private BebopOutputSlotData[] m_BebopOutputSlotsData;

        //
        // Constructor
        //
        public  BebopCdpCdma1xevHandler()
        {
            // The worker thread is named after this instance. AbortTask aborts it.
            m_thread = new EngineThread(this.ToString());
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, 
                "BebopEvmHandler", 
                "BebopEvmHandler");
        }

        /// <summary>
        /// Order matters: the output hashtables are filled before the slot wrappers. Every Add here
        /// throws on a duplicate key, so the tables must have been cleared first, as Initialize and
        /// PrepareResources do through ClearBebopInterface.
        /// </summary>
        private void AddElementsOutputData()
        {
            // Slot index 32 binds the engine output tables to the last slot's segments. Only the
            // pilot table gets the descrambled-chip trace.
            ConstructOutputDataSlot(m_OutputDataForOneSlot, NUM_OF_MAX_SLOTS_FULL_MODE - 1, true);
            ConstructOutputDataSlotData(m_OutputDataForOneSlotData, NUM_OF_MAX_SLOTS_FULL_MODE - 1);
            ConstructOutputDataToMac();
            ConstructOutputSlots();
            ConstructOutputSlotsData();
        }

        /// <summary>
        /// Builds the slot wrappers only once per clear. A second call without ClearBebopInterface
        /// keeps the existing wrappers and their segment bindings.
        /// </summary>
        private void ConstructOutputSlots()
        {
            // The null test makes repeated calls cheap. Because ClearBebopInterface nulls the
            // field, a later rebuild picks up the current segment arrays.
            if (m_BebopOutputSlots == null)
            {
                m_BebopOutputSlots = new BebopOutputSlot[NUM_OF_MAX_SLOTS_FULL_MODE];

                // The position of each array is a contract with the BebopOutputSlot constructor,
                // which reads indexes 0 to 6 in exactly this order: demod bits, IQ symbols, CDP,
                // CDE, CDE denominator, active channels, mod formats.
                ArrayList resultArray = new ArrayList()
                {
                    m_BebopDemodBitsV,
                    m_BebopIqSymbolV,
                    m_UnnormalizedCDPV,
                    m_UnnormalizedCDEV,
                    m_CdeDenominatorV,
                    m_ActiveChannelListV,
                    m_ModFormatListV
                };

                for (int i = 0; i < NUM_OF_MAX_SLOTS_FULL_MODE; i++)
                {
                    m_BebopOutputSlots[i] = new BebopOutputSlot(resultArray, i);
                }
            }
        }

        /// <summary>
        /// Data-pass counterpart of ConstructOutputSlots, guarded by the same null test.
        /// </summary>
        private void ConstructOutputSlotsData()
        {
            if (m_BebopOutputSlotsData == null)
            {
                m_BebopOutputSlotsData = new BebopOutputSlotData[NUM_OF_MAX_SLOTS_FULL_MODE];

                // BebopOutputSlotData reads index 0 as active channels, 1 as demod bits and 2 as
                // mod formats. This order differs from the pilot list and must match that
                // constructor.
                ArrayList resultArray = new ArrayList();
                {
                    resultArray.Add(m_ActiveChannelListVData);
                    resultArray.Add(m_BebopDataDemodBitsV);
                    resultArray.Add(m_ModFormatListVData);
                };

                for (int i = 0; i < NUM_OF_MAX_SLOTS_FULL_MODE; i++)
                {
                    m_BebopOutputSlotsData[i] = new BebopOutputSlotData(resultArray, i);
                }
            }
        }

        /// <summary>
        /// Seeds every key that TakeTracesBySlotOffset later publishes. Vector keys start as empty
        /// ManagedVector objects and scalars as zero, so publishing before any slot has packed its
        /// results still finds every key present.
        /// </summary>
        private void ConstructOutputDataToMac()
        {
            // Output for MAC
            m_OutputDataToMac.Add("activeChannelListV", new ManagedVector());
            m_OutputDataToMac.Add("unnormalizedCDEV",   new ManagedVector());
            m_OutputDataToMac.Add("unnormalizedCDPV",   new ManagedVector());
            m_OutputDataToMac.Add("demodBitV",          new ManagedVector());
            m_OutputDataToMac.Add("modFormatListV",     new ManagedVector());
            m_OutputDataToMac.Add("dataSymbolV",        new ManagedVector());
            m_OutputDataToMac.Add("cdeDenominatorV",    new ManagedVector());
            m_OutputDataToMac.Add("descrambledChipV",   new ManagedVector());
            // Boxed types matter here: counts and indexes are int and the slot power is float,
            // matching what BebopOutputSlot later stores under the same keys.
            m_OutputDataToMac.Add("numActiveChannels",  0);
            m_OutputDataToMac.Add("firstPcgIndex",      0);
            m_OutputDataToMac.Add("EVDOPreambleIndexFound",       0);
            m_OutputDataToMac.Add("EVDOPreambleLengthFound",      0);
            m_OutputDataToMac.Add("totalPowerInThisSlotInDBm", (float)0);

            // Output Data for MAC
            m_OutputDataToMacData.Add("activeChannelListV", new ManagedVector());
            m_OutputDataToMacData.Add("demodBitV", new ManagedVector());
            m_OutputDataToMacData.Add("modFormatListV", new ManagedVector());
            m_OutputDataToMacData.Add("EVDOPreambleIndexFound", 0);
            m_OutputDataToMacData.Add("EVDOPreambleLengthFound", 0);
        }

        /// <summary>
        /// Returns silently on a null table. Otherwise it fills the table with ManagedVector
        /// wrappers whose Data points at the chosen slot's segments, plus zeroed scalars, ready for
        /// getOutputData.
        /// </summary>
        private void ConstructOutputDataSlot(Hashtable outputData,
                                             int slotIndex,
                                             bool isCaptureLengthTraceRequired)
        {
            if (outputData == null)
                return;
 
            ManagedVector demodBitV = new ManagedVector();
            ManagedVector dataSymbolV = new ManagedVector();
            ManagedVector unnormalizedCDEV = new ManagedVector();
            ManagedVector cdeDenominatorV = new ManagedVector();

            // Binding by reference means whatever the engine places in these vectors is read later
            // from the slot's own segments by GetResultsFromHashtable.
            demodBitV.Data = m_BebopDemodBitsV[slotIndex];
            dataSymbolV.Data = m_BebopIqSymbolV[slotIndex];
            unnormalizedCDEV.Data = m_UnnormalizedCDEV[slotIndex];
            cdeDenominatorV.Data = m_CdeDenominatorV[slotIndex];

            ManagedVector activeChannelListV = new ManagedVector();
            activeChannelListV.Data = m_ActiveChannelListV[slotIndex];
            ManagedVector unnormalizedCDPV = new ManagedVector();
            unnormalizedCDPV.Data = m_UnnormalizedCDPV[slotIndex];
            ManagedVector modFormatListV = new ManagedVector();
            modFormatListV.Data = m_ModFormatListV[slotIndex];

            // result
            outputData.Add("activeChannelListV",     activeChannelListV);
            outputData.Add("numActiveChannels", 0);
            outputData.Add("unnormalizedCDEV",      unnormalizedCDEV);
            outputData.Add("unnormalizedCDPV",      unnormalizedCDPV);
            outputData.Add("demodBitV",             demodBitV);
            outputData.Add("firstPcgIndex",         0);
            outputData.Add("EVDOPreambleIndexFound",          0);
            outputData.Add("EVDOPreambleLengthFound",         0);
            outputData.Add("modFormatListV",        modFormatListV);
            outputData.Add("dataSymbolV",           dataSymbolV);
            outputData.Add("cdeDenominatorV",       cdeDenominatorV);
            // A float literal, so the later (float) unboxing in GetResultsFromHashtable succeeds
            // as long as the engine keeps the same type.
            outputData.Add("totalPowerInThisSlotInDBm",       0.0f);

            // Only the pilot table carries the descrambled chips. That vector wraps
            // m_DescrambleChipV, the same segment registered as "descrambledChipV" in m_Variables.
            if (isCaptureLengthTraceRequired)
            {
                ManagedVector descrambledChipV = new ManagedVector();
                descrambledChipV.Data = m_DescrambleChipV;

                outputData.Add("descrambledChipV", descrambledChipV);
            }
        }

        /// <summary>
        /// Data-pass version of ConstructOutputDataSlot. It carries just active channels, demod
        /// bits, mod formats and the two preamble scalars.
        /// </summary>
        private void ConstructOutputDataSlotData(Hashtable outputData,
                                                 int slotIndex)
        {
            if (outputData == null)
                return;

            ManagedVector demodBitV = new ManagedVector();
            demodBitV.Data = m_BebopDataDemodBitsV[slotIndex];

            ManagedVector activeChannelListV = new ManagedVector();
            activeChannelListV.Data = m_ActiveChannelListVData[slotIndex];

            ManagedVector modFormatListV = new ManagedVector();
            modFormatListV.Data = m_ModFormatListVData[slotIndex];

            // Result
            outputData.Add("activeChannelListV", activeChannelListV);
            outputData.Add("demodBitV", demodBitV);
            outputData.Add("EVDOPreambleIndexFound", 0);
            outputData.Add("EVDOPreambleLengthFound", 0);
            outputData.Add("modFormatListV", modFormatListV);
        }

        #region Overrides on FwdDemodBebopHandlerBase
        /// <summary>
        /// Registers every input, output and plotter variable with its default. The boxed default
        /// type fixes which cast later reads need: (int) for totalNumSlots, MeasOffset,
        /// activeIDMode, modFormatIDMode and EVDODownSubtype, (float) for modFormatUserEntryV, and
        /// (string) for burstSelection.
        /// </summary>
        protected override void ConstructVariables()
        {
            // These single-element arrays are shared: every entry given scalarResult, or
            // floatResult, starts out pointing at the same array instance.
            double[] scalarResult = new double[1];
            int[] intResult = new int[1];
            float[] floatResult = new float[1];

            // Input
            m_Variables.Add("Data", new float[1]);
            // Inputs read by ApplyCompositeAnalysis and CompositeAnalysis. The value 9 in
            // activeIDMode or modFormatIDMode selects user-entry vectors built by
            // CreateDataSetupVector.
            m_Variables.Add("WalshCodeNum", 0);
            m_Variables.Add("IQCombined", false);
            m_Variables.Add("IQBranch", IQBranch.IPH);
            m_Variables.Add("MeasOffset", 0);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("MeasType", MeasResultsType.AbsoluteLinear);
            m_Variables.Add("MeasInterval", 0);
            m_Variables.Add("MacPosition", 0);
            m_Variables.Add("DemodBitsTriState", false);
            m_Variables.Add("spectralInversion", false);
            m_Variables.Add("activeIDMode", 0); // Auto
            m_Variables.Add("activeIDThresholdSettingMode", 0); // Auto
            m_Variables.Add("timingEstimationNumChipsScalingFactor", 1);
            m_Variables.Add("alpha", 0.15f);
            m_Variables.Add("oneXEVPreambleLength", 512);
            m_Variables.Add("modFormatUserEntryV", 0f);
            // Must be between 1 and 33. CompositeAnalysis indexes the per-slot arrays with every
            // value below it.
            m_Variables.Add("totalNumSlots", 1);
            m_Variables.Add("burstSelection", "Pilot");
            m_Variables.Add("syncFreqCompensationMode", "SlotBase"); // SlotBase
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("EVDODownSubtype", 2);
            m_Variables.Add("activeFlagUserEntryV", 0);
            m_Variables.Add("useMultiChannelEstimator", false);
            m_Variables.Add("pnOffset", 0);
            m_Variables.Add("EVDOPreambleLength", 512);
            m_Variables.Add("modFormatIDMode", 0);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            m_Variables.Add("activeIDPowerThresholdInDB", -20.0f);
            m_Variables.Add("samplingFrequency", 3750000.0);
            m_Variables.Add("desiredSlotIndex", 0);
            m_Variables.Add("EVDOPreambleIQPowerRatioThreshold", 4.77);
            m_Variables.Add("EVDOPreambleAutoDetect", true);
            m_Variables.Add("signalChipRate", 1228800.0f);
            m_Variables.Add("analysisMode", 0);
            m_Variables.Add("useMultiCarrierFilter", false);
            m_Variables.Add("oneXEVPreambleAutoDetect", true);
            m_Variables.Add("disableFilterDelayTruncation", true);
            m_Variables.Add("printProjectionCDP", true);

            // Output for Data capture
            m_Variables.Add("modFormatListV", floatResult);
            // Names here must match the keys of m_OutputDataToMac exactly, because
            // TakeTracesBySlotOffset writes m_Variables[key] for each of them.
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("totalPowerInThisSlotInDBm", (double)0);
            m_Variables.Add("activeChannelListV", floatResult);
            m_Variables.Add("normalizedCDPV", floatResult);
            m_Variables.Add("dataSymbolV", floatResult);
            m_Variables.Add("dataSymbolListV", floatResult);
            m_Variables.Add("activeChannelThetaV", floatResult);
            // Registered with the segment itself, so the trace follows whatever the engine and
            // ClearArrayElements do to m_DescrambleChipV.
            m_Variables.Add("descrambledChipV", m_DescrambleChipV);
            m_Variables.Add("EVDOPreambleLengthFound", 0);
            m_Variables.Add("globalPhaseOffsetInDegs", (double)0);
            m_Variables.Add("cdeDenominatorV", floatResult);
            m_Variables.Add("demodBitV", intResult);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("EVDOPreambleIndexFound", (double)0);
            m_Variables.Add("unnormalizedCDPV", floatResult);
            m_Variables.Add("unnormalizedCDEV", floatResult);

            // Output for Data
            m_Variables.Add("EVDOPreambleLengthFoundData", 0);
            // The "Data"-suffixed names are the targets of the m_OutputDataToMacData keys after
            // TakeTracesBySlotOffset appends "Data".
            m_Variables.Add("EVDOPreambleIndexFoundData", (double)0);
            m_Variables.Add("demodBitVData", intResult);
            m_Variables.Add("activeChannelListVData", floatResult);
            m_Variables.Add("modFormatListVData", floatResult);

            // Output results to plug-and-play UI
            m_Variables.Add("MuxDataDemodBitList", m_MuxDataBitVr);
            // Plotter variables bound to this handler's segments. Initialize rebinds the
            // segment-backed ones in case the values were replaced.
            m_Variables.Add("ChanDemodBitList", m_ChanDataBitVr);
            m_Variables.Add("SlotPower", scalarResult);
            m_Variables.Add("ChipPower", m_chipPowerVr);
            m_Variables.Add("IQSymble", m_IQSymbolVr);
            m_Variables.Add("MuxDataDemodBitLength", scalarResult);
            m_Variables.Add("MuxDataDemodBitStartp", scalarResult);
            m_Variables.Add("ChanDemodBitLength", scalarResult);
            m_Variables.Add("ChanDemodBitStartp", scalarResult);
            m_Variables.Add("PreambleLength", scalarResult);
            m_Variables.Add("MacIndex", scalarResult);
            m_Variables.Add("ChannelType", scalarResult);
            m_Variables.Add("ModFormatResultList", scalarResult);
            m_Variables.Add("PackedMuxDataDemodBitList", m_PackedDataBitVr);
            m_Variables.Add("PackedMuxDataDemodBitLength", scalarResult);
            m_Variables.Add("PackedMuxDataDemodBitStartp", scalarResult);
            m_Variables.Add("PackedChanDemodBitList", m_PackedChanDataBitVr);
            m_Variables.Add("PackedChanDemodBitLength", scalarResult);
            m_Variables.Add("PackedChanDemodBitStartp", scalarResult);
            m_Variables.Add("FrameOffset", -999);
        }

        //
        //  Manage Array Segments 
        //
        private void ClearArrayElements()
        {
            // Drops the captured samples and empties every trace and per-slot segment to length
            // zero. It dereferences each per-slot element, so those elements must already exist.
            float[] emptyArray = new float[1];

            m_Variables["Data"].Value = emptyArray;

            // Resize(0) empties a segment while keeping the object. Variables and slot wrappers
            // that reference it stay valid.
            m_chipPowerVr.Resize(0);
            m_IQSymbolVr.Resize(0);
            m_MuxDataBitVr.Resize(0);
            m_PackedDataBitVr.Resize(0);
            m_PackedChanDataBitVr.Resize(0);
            m_ChanDataBitVr.Resize(0);
            m_DescrambleChipV.Resize(0);

            // All 33 slots are emptied, not just the ones used by the last totalNumSlots.
            for (int i = 0; i < NUM_OF_MAX_SLOTS_FULL_MODE; i++)
            {
                m_BebopDemodBitsV[i].Resize(0);
                m_BebopDataDemodBitsV[i].Resize(0);
                m_BebopIqSymbolV[i].Resize(0);
                m_UnnormalizedCDEV[i].Resize(0);
                m_CdeDenominatorV[i].Resize(0);
                m_ActiveChannelListV[i].Resize(0);
                m_UnnormalizedCDPV[i].Resize(0);
                m_ModFormatListV[i].Resize(0);
                m_ActiveChannelListVData[i].Resize(0);
                m_ModFormatListVData[i].Resize(0);
            }
        }

        /// <summary>
        /// Empties the engine exchange tables and drops the slot wrappers. This must precede
        /// AddElementsOutputData, whose Hashtable.Add calls would throw on keys left from a
        /// previous build.
        /// </summary>
        private void ClearBebopInterface()
        {
            m_inputData.Clear();

            m_parameterData.Clear();

            if (m_OutputDataForOneSlot != null)
                m_OutputDataForOneSlot.Clear();
            
            if (m_OutputDataForOneSlotData != null)
                m_OutputDataForOneSlotData.Clear();

            // Nulling the field, not only the elements, lets ConstructOutputSlots pass its null
            // test and rebuild.
            if (m_BebopOutputSlots != null)
            {
                for (int i = 0; i < m_BebopOutputSlots.Length; i++)
                    m_BebopOutputSlots[i] = null;

                m_BebopOutputSlots = null;
            }

            if (m_BebopOutputSlotsData != null)
            {
                for (int i = 0; i < m_BebopOutputSlotsData.Length; i++)
                    m_BebopOutputSlotsData[i] = null;

                m_BebopOutputSlotsData = null;
            }

            // m_inputData and m_hwSetupData are base-class tables. Clearing them here means the
            // next ApplyCompositeAnalysis must refetch the hardware setup.
            m_OutputDataToMac.Clear();
            m_OutputDataToMacData.Clear();
            m_hwSetupData.Clear();
        }
        #endregion

        #region IMAC implementation
        /// <summary>
        /// Switching the flag acquires or frees engine resources under m_lock. Setup and Execute do
        /// nothing while it is false.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                lock (m_lock)
                {
                    // PrepareResources rebuilds the tables and sets the mediator. ReleaseResources
                    // clears them and empties every segment.
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }

                // The flag is set after the lock is released, so another thread can briefly see
                // resources changed before the flag follows.
                m_Enabled = value;
           }
        }

        /// <summary>
        /// Aborts the worker thread first and then asks the engine to stop the running measurement.
        /// </summary>
        protected override void AbortTask()
        {
            if (m_thread != null)
                m_thread.SafeAbort();

            if (BebopInterface != null)
                BebopInterface.abortMeas();
        }

        /// <summary>
        /// Must run before any measurement. It binds the plotter traces, creates any missing
        /// per-slot segments and, when an engine is attached, builds the hashtables and slot
        /// wrappers. With no engine attached, the wrappers stay null and CompositeAnalysis would
        /// fail on them.
        /// </summary>
        public override void Initialize(IMac acqHandler)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                              "Initialize",
                              "BebopEvmHandler");

            // Connect traces to plotters
            Variables["ChipPower"].Value = m_chipPowerVr;
            Variables["IQSymble"].Value = m_IQSymbolVr;
            Variables["MuxDataDemodBitList"].Value = m_MuxDataBitVr;
            Variables["PackedMuxDataDemodBitList"].Value = m_PackedDataBitVr;
            Variables["ChanDemodBitList"].Value = m_ChanDataBitVr;
            Variables["PackedChanDemodBitList"].Value = m_PackedChanDataBitVr;

            // Creates each slot segment only when it is missing. Later calls keep existing
            // segments, and with them the slot wrappers that already reference them.
            for (int i = 0; i < NUM_OF_MAX_SLOTS_FULL_MODE; i++)
            {
                if (m_BebopDemodBitsV[i] == null)
                    m_BebopDemodBitsV[i] = new ArraySegmentEx<float>();

                if (m_BebopDataDemodBitsV[i] == null)
                    m_BebopDataDemodBitsV[i] = new ArraySegmentEx<float>();

                if(m_BebopIqSymbolV[i] == null)
                    m_BebopIqSymbolV[i] = new ArraySegmentEx<float>();
                
                if(m_UnnormalizedCDEV[i] == null)
                    m_UnnormalizedCDEV[i] = new ArraySegmentEx<float>();

                if(m_CdeDenominatorV[i] == null)
                    m_CdeDenominatorV[i] = new ArraySegmentEx<float>();

                if(m_ActiveChannelListV[i] == null)
                    m_ActiveChannelListV[i] = new ArraySegmentEx<float>();

                if(m_UnnormalizedCDPV[i] == null)
                    m_UnnormalizedCDPV[i] = new ArraySegmentEx<float>();

                if (m_ModFormatListV[i] == null)
                    m_ModFormatListV[i] = new ArraySegmentEx<float>();

                if (m_ActiveChannelListVData[i] == null)
                    m_ActiveChannelListVData[i] = new ArraySegmentEx<float>();

                if (m_ModFormatListVData[i] == null)
                    m_ModFormatListVData[i] = new ArraySegmentEx<float>();
            }

            // The tables are cleared before they are rebuilt, since a second Initialize would
            // otherwise hit duplicate keys in Hashtable.Add.
            if (BebopInterface != null)
            {
                ClearBebopInterface();
                AddElementsOutputData();

                // Set mediator
                BebopInterface.setMediator(m_radioLink);
            }

            // Sets the backing field directly, so PrepareResources is not run again here.
            m_Enabled = true;
        }
        #endregion


        #region Array Memory Segments for Input and Output
        /// <summary>
        /// Gives each segment its capacity in floats and then sets its length to zero, so traces
        /// start empty and the engine output has room up to those sizes. The slot loops require the
        /// per-slot elements created in Initialize.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // AllocSegment returns the segment passed in, which allows Resize(0) to be chained on
            // the same call.
            AllocSegment<float>(m_chipPowerVr,     65536).Resize(0);
            AllocSegment<float>(m_DescrambleChipV, 131072).Resize(0);
            AllocSegment<float>(m_IQSymbolVr,       8192).Resize(0);
            AllocSegment<float>(m_MuxDataBitVr,    327680).Resize(0);

            // Each of the 33 slots gets 40960 floats for demod bits. The smaller lists (CDE, CDE
            // denominator) get 256 floats and the channel lists 1024.
            foreach (var segment in m_BebopDemodBitsV)
                AllocSegment<float>(segment,       40960).Resize(0);

            foreach (var segment in m_BebopDataDemodBitsV)
                AllocSegment<float>(segment,       40960).Resize(0);

            foreach (var segment in m_BebopIqSymbolV)
                AllocSegment<float>(segment,       16384).Resize(0);

            foreach (var segment in m_UnnormalizedCDEV)
                AllocSegment<float>(segment,       256).Resize(0);

            foreach (var segment in m_CdeDenominatorV)
                AllocSegment<float>(segment,       256).Resize(0);

            foreach (var segment in m_ModFormatListV)
                AllocSegment<float>(segment,       1024).Resize(0);

            foreach (var segment in m_ModFormatListVData)
                AllocSegment<float>(segment,       1024).Resize(0);

            foreach (var segment in m_ActiveChannelListV)
                AllocSegment<float>(segment,       1024).Resize(0);

            foreach (var segment in m_UnnormalizedCDPV)
                AllocSegment<float>(segment,       1024).Resize(0);

            foreach (var segment in m_ActiveChannelListVData)
                AllocSegment<float>(segment,       1024).Resize(0);

            AllocSegment<float>(m_PackedDataBitVr, 65536).Resize(0);
            AllocSegment<float>(m_ChanDataBitVr,   81920).Resize(0);
            AllocSegment<float>(m_PackedChanDataBitVr,  20480).Resize(0);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Clears the abort flag at the start of a run so a previous AbortTask does not cancel the
        /// next Execute. It does nothing while disabled.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
                return;

            // Lock taken so the reset does not interleave with the Enabled setter.
            lock (m_lock)
            {
                // Reset Abort Flag
                m_Aborted = false;
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread. It skips the task when disabled or when an
        /// abort arrived after Setup.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
                return;

            // m_Aborted is read here without the lock. CompositeAnalysis checks it again after
            // each engine run.
            if (!m_Aborted)
                ExecuteTask();
        }

        /// <summary>
        /// Same rebuild as Initialize, but without a null check on BebopInterface, so an engine
        /// must already be attached.
        /// </summary>
        public override void PrepareResources()
        {
            ClearBebopInterface();
            AddElementsOutputData();

            // Set mediator
            BebopInterface.setMediator(m_radioLink);
        }

        /// <summary>
        /// Clears the engine tables and then empties every segment and the captured data.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ClearArrayElements();
        }

        /// <summary>
        /// Always treats the capture as new: the samples are resent and OnCompleted fires.
        /// </summary>
        public void ExecuteTask()
        {
            MeasureCdp(true);
        }

        /// <summary>
        /// Internal method to handle Measure
        /// </summary>
        public void MeasureCdp(bool isCaptureDataChanged)
        {
            // Sa8353A60B common variable for New LTE/GSM/EVDO Application
            SetAnalysisMode("CompositeAnalysis");

            // Parameters are set before CompositeAnalysis starts its per-slot passes. If
            // ApplyCompositeAnalysis returns early on abort, the run still continues into
            // CompositeAnalysis.
            ApplyCompositeAnalysis();
            // With isCaptureDataChanged false, the engine keeps the previously sent samples.
            CompositeAnalysis(isCaptureDataChanged);

            // OnCompleted is reached even when CompositeAnalysis returned early because of an
            // abort.
            if (isCaptureDataChanged)
                OnCompleted();
        }

        /// <summary>
        /// Measure traces by slot offset
        /// </summary>
        public void ExecuteTaskSlotOffsetUpdate()
        {
            // Republishes an already measured slot without calling the engine. MeasOffset must lie
            // in 0..32 and should name a slot filled by the last CompositeAnalysis.
            TakeTracesBySlotOffset((int)m_Variables["MeasOffset"].Value);
        }

        #region Tasks
        /// <summary>
        /// Measure traces only
        /// </summary>
        public void CompositeAnalysis(bool isCaptureDataChanged)
        {
            // For each slot, runs a pilot pass and, depending on burstSelection, a data pass and a
            // selected-burst pass. Each pass is setParameterData, init, input flags, go,
            // reportError and getOutputData, and its results are copied into the slot's own
            // buffers. After the loop, the slot at MeasOffset is published.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                              "ExecuteTaskCompositeAnalysis Begin",
                              "BebopCdpWcdmaHandler");

            // init
            int totalNumSlots = (int) m_Variables["totalNumSlots"].Value;
            // Read before the loop but used only after it, so a MeasOffset change during the run
            // takes effect only at the next run.
            int measOffset = (int)m_Variables["MeasOffset"].Value;

            // The input vector is rebuilt only for a new capture. Otherwise the engine keeps the
            // samples it already has.
            if (isCaptureDataChanged)
            {
                // set input data
                m_inputVector.Data = m_Variables["Data"].Value;
                m_inputVector.Type = "Complex";
                int AcquisitionPoints = (int)m_Variables["AcquisitionPoints"].Value;
                // Length is twice the point count because the complex input holds two floats per
                // point: 1000 acquisition points give 2000.
                m_inputVector.Length = AcquisitionPoints * 2;
                object inputData = m_inputVector;
                m_noError = BebopInterface.setInputData("variableSampledV", inputData);
            }

            // Slot i indexes the 33-element arrays, so totalNumSlots above 33 throws
            // IndexOutOfRangeException.
            for (int i = 0; i < totalNumSlots; i++)
            {
                // load data
                if (i == 0)
                    m_noError = BebopInterface.setInputData("skipSynchronization", false);
                else
                    m_noError = BebopInterface.setInputData("skipSynchronization", true);

                // pilot
                m_parameterData["burstSelection"] = "Pilot";
                // Mode 9 is not passed to the pilot pass, which falls back to mode 0 instead.
                if ((int)m_Variables["activeIDMode"].Value != 9) // measurement type is not data
                {
                    m_parameterData["activeIDMode"] = m_Variables["activeIDMode"].Value;
                }
                else    // measurement type is data
                {
                    m_parameterData["activeIDMode"] = 0;  // Auto
                }
                // Mod-format identification is forced to mode 0 for the pilot pass, whatever the
                // user chose.
                m_parameterData["modFormatIDMode"] = 0;  // Auto
                m_noError = BebopInterface.setParameterData(m_parameterData);

                // analysis
                m_noError = BebopInterface.init();
                // Only the pilot pass estimates parameters. The data and combined passes set this
                // flag to true, relying on the pilot estimate made for the same slot.
                m_noError = BebopInterface.setInputData("skipParameterEstimation", false);
                m_noError = BebopInterface.setInputData("evmSlotIndex", i);
                m_noError = BebopInterface.go();
                // An abort exits the whole method at once, leaving earlier slots filled and the
                // later ones with their previous contents, and nothing is published.
                if (m_Aborted)
                    return;
                // check error
                if ((string)m_Variables["burstSelection"].Value == "Pilot")
                    m_ErrorCompositeAnalysisInSlot[i] = (int)BebopInterface.reportError();

                // store results for pilot
                m_noError = BebopInterface.getOutputData(m_OutputDataForOneSlot, false);
                // Copies from the shared table into slot i's segments. The descrambled-chip vector
                // is kept only for slot 0.
                m_BebopOutputSlots[i].GetResultsFromHashtable(m_OutputDataForOneSlot, (i == 0));

                // data
                if ((string)m_Variables["burstSelection"].Value != "Data")
                {
                    // Runs for every burstSelection except "Data". With "Pilot" this is the only
                    // extra pass; with any other value the combined pass also follows.
                    m_parameterData["burstSelection"] = "Data";

                    // Mode 2 is mapped to mode 0 for the data pass; every other mode passes
                    // through unchanged.
                    if ((int)m_Variables["activeIDMode"].Value == 2)  // EVDONonDataPilot
                        m_parameterData["activeIDMode"] = 0; // Auto
                    else
                        m_parameterData["activeIDMode"] = m_Variables["activeIDMode"].Value;

                    // Unlike the pilot pass, the user's mod-format mode is honoured here.
                    m_parameterData["modFormatIDMode"] = m_Variables["modFormatIDMode"].Value;
                    m_noError = BebopInterface.setParameterData(m_parameterData);

                    // analysis
                    m_noError = BebopInterface.init();
                    // Skips estimation, relying on the pilot pass for the same slot having just
                    // run.
                    m_noError = BebopInterface.setInputData("skipParameterEstimation", true);
                    m_noError = BebopInterface.setInputData("evmSlotIndex", i);
                    m_noError = BebopInterface.go();

                    // Same early exit as after the pilot run: no publishing happens for this
                    // measurement.
                    if (m_Aborted)
                        return;

                    // check error
                    m_DataErrorCompositeAnalysisInSlot[i] = (int)BebopInterface.reportError();
                    // Codes 11, 12 and 2000 are cleared to zero in the data error array, so only
                    // other codes are reported for the data pass.
                    if (m_DataErrorCompositeAnalysisInSlot[i] == 11 ||
                         m_DataErrorCompositeAnalysisInSlot[i] == 12 ||
                         m_DataErrorCompositeAnalysisInSlot[i] == 2000)
                    {
                        // critial error for data measurement mode is only note for pilot
                        m_DataErrorCompositeAnalysisInSlot[i] = 0;
                    }

                    // store results for data
                    m_noError = BebopInterface.getOutputData(m_OutputDataForOneSlotData, false);
                    // Copies into the data wrapper of slot i. With burstSelection "Data" this pass
                    // is skipped and the slot keeps its earlier data results.
                    m_BebopOutputSlotsData[i].GetResultsFromHashtable(m_OutputDataForOneSlotData);
                }

                // data and pilot
                if ((string)m_Variables["burstSelection"].Value != "Pilot")
                {
                    // Runs for every burstSelection except "Pilot", using the user's burst,
                    // activeIDMode and mod-format mode unchanged.
                    m_parameterData["burstSelection"] = m_Variables["burstSelection"].Value;
                    m_parameterData["activeIDMode"] = m_Variables["activeIDMode"].Value;
                    m_parameterData["modFormatIDMode"] = m_Variables["modFormatIDMode"].Value;
                    m_noError = BebopInterface.setParameterData(m_parameterData);

                    // analysis
                    m_noError = BebopInterface.init();
                    // Estimation is skipped again, because the pilot pass of this slot already
                    // performed it.
                    m_noError = BebopInterface.setInputData("skipParameterEstimation", true);
                    m_noError = BebopInterface.setInputData("evmSlotIndex", i);
                    m_noError = BebopInterface.go();

                    if (m_Aborted)
                        return;

                    // check error
                    m_ErrorCompositeAnalysisInSlot[i] = (int)BebopInterface.reportError();

                    // store results for pilot
                    m_noError = BebopInterface.getOutputData(m_OutputDataForOneSlot, false);
                    // Overwrites the pilot results stored for slot i. For any burst other than
                    // "Pilot", the published pilot-side traces therefore come from this pass, and
                    // so does the error code recorded just above.
                    m_BebopOutputSlots[i].GetResultsFromHashtable(m_OutputDataForOneSlot, (i == 0));
                }
            }

            // Publishes one slot only. The rest stay in their buffers for
            // ExecuteTaskSlotOffsetUpdate.
            TakeTracesBySlotOffset(measOffset);

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                              "ExecuteTaskCompositeAnalysis End",
                              "BebopCdpWcdmaHandler");
        }
        #endregion

        #region private methods
        /// <summary>
        /// Selects the measurement, refreshes the hardware setup and parameter tables from the
        /// engine, and then overwrites the parameters with the current m_Variables. It must run
        /// before CompositeAnalysis sends the table back with setParameterData.
        /// </summary>
        public void ApplyCompositeAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                              "ApplyCompositeAnalysis",
                              "BebopCdpWcdmaHandler");

            // The measurement is chosen before the tables are fetched, so the parameter table
            // reflects this measurement.
            BebopInterface.setMeasurement("NEXTBOP_CDE");

            // Get properties from Bebop
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            // Fetching the engine table first leaves entries this method never sets at the
            // engine's values, and gives CreateDataSetupVector existing vectors to fill.
            m_noError = BebopInterface.getParameterData(m_parameterData, true);

            // The abort check comes before the lock, so an aborted run leaves the fetched
            // parameters untouched.
            if (m_Aborted)
                return;

            // Set all parameters
            lock (m_lock)
            {
                // Common
                m_parameterData["EVDODownSubtype"] = m_Variables["EVDODownSubtype"].Value;
                // Copied under m_lock so the values are read consistently while the variables
                // might be changed elsewhere.
                m_parameterData["totalNumSlots"]   = m_Variables["totalNumSlots"].Value;
                m_parameterData["samplingFrequency"] = m_Variables["samplingFrequency"].Value;
                m_parameterData["signalChipRate"]  = m_Variables["signalChipRate"].Value;
                m_parameterData["spectralInversion"] = m_Variables["spectralInversion"].Value;
                m_parameterData["useMultiChannelEstimator"] = m_Variables["useMultiChannelEstimator"].Value;
                m_parameterData["evmIncludingIQOffset"] = m_Variables["evmIncludingIQOffset"].Value;
                m_parameterData["enableMultiChannelTimingCompensation"] = m_Variables["enableMultiChannelTimingCompensation"].Value;

                // Sa8353A60B common variable for New LTE/GSM/EVDO Application
                m_parameterData["analysisMode"] = m_Variables["analysisMode"].Value;
                // End Sa8353A60B

                m_parameterData["activeIDMode"] = m_Variables["activeIDMode"].Value; // Auto
                m_parameterData["pnOffset"] = m_Variables["pnOffset"].Value;
                m_parameterData["alpha"] = m_Variables["alpha"].Value;

                m_parameterData["burstSelection"] = m_Variables["burstSelection"].Value;
                m_parameterData["EVDOPreambleAutoDetect"] = m_Variables["EVDOPreambleAutoDetect"].Value;
                m_parameterData["EVDOPreambleLength"] = m_Variables["EVDOPreambleLength"].Value;
                m_parameterData["disableFilterDelayTruncation"] = m_Variables["disableFilterDelayTruncation"].Value;
                m_parameterData["timingEstimationNumChipsScalingFactor"] = m_Variables["timingEstimationNumChipsScalingFactor"].Value;
                m_parameterData["syncFreqCompensationMode"] = m_Variables["syncFreqCompensationMode"].Value;
                m_parameterData["oneXEVPreambleLength"] = m_Variables["oneXEVPreambleLength"].Value;
                m_parameterData["oneXEVPreambleAutoDetect"] = m_Variables["oneXEVPreambleAutoDetect"].Value;
                m_parameterData["activeIDPowerThresholdInDB"] = m_Variables["activeIDPowerThresholdInDB"].Value;
                m_parameterData["activeIDThresholdSettingMode"] = m_Variables["activeIDThresholdSettingMode"].Value;
                m_parameterData["useMultiCarrierFilter"] = m_Variables["useMultiCarrierFilter"].Value;
                // The engine's halfslotFlag is fed from the MacPosition variable.
                m_parameterData["halfslotFlag"] = m_Variables["MacPosition"].Value; // MacPosition
                m_parameterData["desiredSlotIndex"] = m_Variables["desiredSlotIndex"].Value;
                m_parameterData["printProjectionCDP"] = m_Variables["printProjectionCDP"].Value;

                m_parameterData["modFormatIDMode"] = m_Variables["modFormatIDMode"].Value;  // Auto


                // In user-entry mode (9), the active-flag vector is built with 1.0 in its first 16
                // entries, sized by the EV-DO subtype.
                if ((int)m_Variables["activeIDMode"].Value == 9)
                {
                    int evdoDownSubtype = (int)m_Variables["EVDODownSubtype"].Value;
                    CreateDataSetupVector(evdoDownSubtype, 1.0f, "activeFlagUserEntryV");
                }

                // In user-entry mode (9), the mod-format vector is filled with
                // modFormatUserEntryV, which must be a boxed float for this cast to succeed.
                if ((int)m_Variables["modFormatIDMode"].Value == 9)
                {
                    int evdoDownSubtype = (int)m_Variables["EVDODownSubtype"].Value;
                    CreateDataSetupVector(evdoDownSubtype, (float)m_Variables["modFormatUserEntryV"].Value, "modFormatUserEntryV");
                }
            }
        }

        /// <summary>
        /// Packs the chosen slot into the two publishing tables and then writes each entry into
        /// m_Variables. Vectors are passed as their Data, so the variables refer to the slot's own
        /// segments and no data is copied.
        /// </summary>
        public void TakeTracesBySlotOffset(int slotOffset)
        {
            // Set num slots for MAC capture
            m_BebopOutputSlots[slotOffset].PackResultsToMacHashtable(m_OutputDataToMac, (slotOffset == 0));

            // The key set is fixed by ConstructOutputDataToMac, so each key needs a matching
            // m_Variables entry. descrambledChipV keeps its previous value unless the offset is 0.
            foreach (string result in m_OutputDataToMac.Keys)
            {
                // An exact type match is required. A subclass of either vector type falls to the
                // else branch and is stored as the wrapper object itself.
                if (m_OutputDataToMac[result].GetType() == typeof(ManagedVector))
                {
                    m_Variables[result].Value = ((ManagedVector)m_OutputDataToMac[result]).Data;
                }
                else if (m_OutputDataToMac[result].GetType() == typeof(ManagedBitVector))
                {
                    m_Variables[result].Value = ((ManagedBitVector)m_OutputDataToMac[result]).Data;
                }
                else
                {
                    m_Variables[result].Value = m_OutputDataToMac[result];
                }
            }

            // Set num slots for Data capture
            m_BebopOutputSlotsData[slotOffset].PackResultsToMacHashtable(m_OutputDataToMacData);

            // Each data key is published under its name plus "Data", for example
            // EVDOPreambleIndexFound goes to EVDOPreambleIndexFoundData.
            foreach (string result in m_OutputDataToMacData.Keys)
            {
                if (m_OutputDataToMacData[result].GetType() == typeof(ManagedVector))
                {
                    // As in the pilot loop, only the Data reference is assigned and no copy is
                    // made.
                    m_Variables[result + "Data"].Value = ((ManagedVector)m_OutputDataToMacData[result]).Data;
                }
                else if (m_OutputDataToMacData[result].GetType() == typeof(ManagedBitVector))
                {
                    m_Variables[result + "Data"].Value = ((ManagedBitVector)m_OutputDataToMacData[result]).Data;
                }
                else
                {
                    m_Variables[result + "Data"].Value = m_OutputDataToMacData[result];
                }
            }
        }

        /// <summary>
        /// Replaces the data of the ManagedVector already stored under bebopname in
        /// m_parameterData. That entry must exist from getParameterData, or the null cast makes the
        /// Data assignment throw.
        /// </summary>
        private void CreateDataSetupVector(int evdoDownSubtype,
                                           float inputdata,
                                           string bebopname)
        {
            int i;
            int upperLimit;
            int lowerLimit;

            // Subtype selects an inclusive exponent range: 4..6 for subtype 2, 4..7 for subtype 3,
            // and 4..5 otherwise.
            if (evdoDownSubtype == 2)  // 4.2MhzMcThroughput
            {
                lowerLimit = 4;
                upperLimit = 6;
            }
            else if (evdoDownSubtype == 3) //4.9MhzMcThroughput
            {
                lowerLimit = 4;
                upperLimit = 7;
            }
            else  // 3.5MhzQrcThroughput (evdoDownSubtype == 1) and 1.25MHzSc (evdoDwonSubtype == 0)
            {
                lowerLimit = 4;
                upperLimit = 5;
            }

            // Each step adds 2 << (i - 1), which is 2^i. Subtype 2 gives 16+32+64 = 112 entries,
            // subtype 3 gives 240, and other subtypes give 48.
            int TotalNumberOfData = 0;
            for (i = lowerLimit; i <= upperLimit; i++)
                TotalNumberOfData = TotalNumberOfData + (2 << (i - 1));

            // The first 16 entries take the input value and the remainder are zero. With subtype 2
            // and 1.0, that is 16 ones followed by 96 zeros.
            int FirstPartNumberOfData = 16;

            // A new array is allocated on each call and attached to the existing vector, with
            // Length set to match.
            float[] data = new float[TotalNumberOfData];
            for (i = 0; i < TotalNumberOfData; i++)
            {
                if (i < FirstPartNumberOfData) data[i] = inputdata;
                else data[i] = 0f;
            }

            // The same vector object is written back, so the table entry ends up unchanged apart
            // from the new data and length.
            ManagedVector vectorBase = (ManagedVector)m_parameterData[bebopname];
            vectorBase.Data = data;
            vectorBase.Length = TotalNumberOfData;
            m_parameterData[bebopname] = vectorBase;
        }

        /// <summary>
        /// BebopOutputSlot for wrapping Bebop Hashtable
        /// </summary>
        private class BebopOutputSlot
        {
            /// <summary>
            /// Each vector wraps one slot's preallocated segment, set in the constructor. Results
            /// are copied into those segments rather than replacing the vectors.
            /// </summary>
            private ManagedVector m_ActiveChannelListV;
            private ManagedVector m_UnnormalizedCDEV;
            private ManagedVector m_UnnormalizedCDPV;
            private ManagedVector m_DemodBitListV;
            private ManagedVector m_ModFormatListV;
            private ManagedVector m_DataSymbolListV;
            private ManagedVector m_CdeDenominatorV;
            /// <summary>
            /// Never bound to a segment. It is replaced by reference from the engine table when the
            /// capture-length trace is requested.
            /// </summary>
            private ManagedVector m_DescrambledChipV;

            /// <summary>
            /// Scalar results copied from the last engine table for this slot.
            /// </summary>
            private int m_NumActiveChannels;
            private int m_FirstPcgIndex;
            private int m_EvdoPreambleIndexFound;
            private int m_EvdoPreambleLengthFound;
            private float m_TotalPowerInThisSlotInDBm;

            /// <summary>
            /// Reads the shared segment arrays by fixed position, 0 to 6, as built in
            /// ConstructOutputSlots, and binds each vector to the element for this slot.
            /// </summary>
            public BebopOutputSlot(ArrayList resultArray, int index)
            {
                m_ActiveChannelListV = new ManagedVector();
                m_UnnormalizedCDEV = new ManagedVector();
                m_UnnormalizedCDPV = new ManagedVector();
                m_DemodBitListV    = new ManagedVector();
                m_ModFormatListV   = new ManagedVector();
                m_DataSymbolListV  = new ManagedVector();
                m_CdeDenominatorV  = new ManagedVector();
                m_DescrambledChipV = new ManagedVector();

                // Index 0 holds demod bits and index 1 holds IQ symbols. Swapping the list order
                // in ConstructOutputSlots would mix result kinds.
                m_DemodBitListV.Data = ((ArraySegmentEx<float>[])resultArray[0])[index];
                m_DataSymbolListV.Data = ((ArraySegmentEx<float>[])resultArray[1])[index];
                m_UnnormalizedCDPV.Data = ((ArraySegmentEx<float>[])resultArray[2])[index];
                m_UnnormalizedCDEV.Data = ((ArraySegmentEx<float>[])resultArray[3])[index];
                m_CdeDenominatorV.Data = ((ArraySegmentEx<float>[])resultArray[4])[index];
                m_ActiveChannelListV.Data = ((ArraySegmentEx<float>[])resultArray[5])[index];
                m_ModFormatListV.Data = ((ArraySegmentEx<float>[])resultArray[6])[index];
            }

            /// <summary>
            /// Copies each vector result from the engine table into this slot's segments, and
            /// unboxes the scalars. The table must hold every key with the exact boxed types int
            /// and float, or the casts throw.
            /// </summary>
            public void GetResultsFromHashtable(Hashtable bebopResult, bool isCaptureLengthTraceRequired)
            {
                // The new vector is immediately replaced by the table's entry. Only the casts that
                // follow matter.
                ManagedVector vectorTemp = new ManagedVector();
                ArraySegmentEx<float> segmentTemp;

                // The source Data must be an ArraySegmentEx<float>. CopyTo moves its contents into
                // this slot's segment, so later passes that reuse the shared table do not disturb
                // it.
                vectorTemp = (ManagedVector)bebopResult["activeChannelListV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_ActiveChannelListV.Data);

                vectorTemp = (ManagedVector)bebopResult["demodBitV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_DemodBitListV.Data);

                vectorTemp = (ManagedVector)bebopResult["dataSymbolV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_DataSymbolListV.Data);

                vectorTemp = (ManagedVector)bebopResult["unnormalizedCDPV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_UnnormalizedCDPV.Data);

                vectorTemp = (ManagedVector)bebopResult["unnormalizedCDEV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_UnnormalizedCDEV.Data);
  
                vectorTemp = (ManagedVector)bebopResult["cdeDenominatorV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_CdeDenominatorV.Data);

                vectorTemp = (ManagedVector)bebopResult["modFormatListV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_ModFormatListV.Data);

                // Unboxing requires int values. A double or float stored under these keys would
                // throw InvalidCastException.
                m_NumActiveChannels  = (int)bebopResult["numActiveChannels"];
                m_FirstPcgIndex      = (int)bebopResult["firstPcgIndex"];
                m_EvdoPreambleIndexFound       = (int)bebopResult["EVDOPreambleIndexFound"];
                m_EvdoPreambleLengthFound      = (int)bebopResult["EVDOPreambleLengthFound"];
                m_TotalPowerInThisSlotInDBm = (float)bebopResult["totalPowerInThisSlotInDBm"];

                // When the flag is set, the table's vector is kept by reference rather than
                // copied, so its contents follow later writes to that same vector.
                if (isCaptureLengthTraceRequired)
                {
                    m_DescrambledChipV = (ManagedVector)bebopResult["descrambledChipV"];
                }
            }

            /// <summary>
            /// Stores references to this slot's vectors and its scalars in the given table,
            /// replacing existing values through the indexer. TakeTracesBySlotOffset then exposes
            /// them.
            /// </summary>
            public void PackResultsToMacHashtable(Hashtable macResult,
                                                  bool isCaptureLengthTraceRequired)
            {
                // Indexer assignment adds a key that is missing, so the table does not need to be
                // pre-seeded for these keys.
                macResult["activeChannelListV"] = m_ActiveChannelListV;
                macResult["unnormalizedCDEV"]   = m_UnnormalizedCDEV;
                macResult["unnormalizedCDPV"]   = m_UnnormalizedCDPV;
                macResult["demodBitV"]          = m_DemodBitListV;
                macResult["modFormatListV"]     = m_ModFormatListV;
                macResult["dataSymbolV"]        = m_DataSymbolListV;
                macResult["cdeDenominatorV"]    = m_CdeDenominatorV;
                macResult["numActiveChannels"]  = m_NumActiveChannels;
                macResult["firstPcgIndex"]      = m_FirstPcgIndex;
                macResult["EVDOPreambleIndexFound"]       = m_EvdoPreambleIndexFound;
                macResult["EVDOPreambleLengthFound"]      = m_EvdoPreambleLengthFound;
                macResult["totalPowerInThisSlotInDBm"] = m_TotalPowerInThisSlotInDBm;

                // Without the flag, macResult keeps whatever descrambledChipV it held before.
                if (isCaptureLengthTraceRequired)
                {
                    macResult["descrambledChipV"] = m_DescrambledChipV;
                }
            }
        }

        /// <summary>
        /// BebopOutputSlotData for wrapping Bebop Hashtable
        /// </summary>
        private class BebopOutputSlotData
        {
            /// <summary>
            /// Data-pass results for one slot, each bound to the segment of that slot from
            /// ConstructOutputSlotsData.
            /// </summary>
            private ManagedVector m_ActiveChannelListV;
            private ManagedVector m_DemodBitListV;
            private ManagedVector m_ModFormatListV;

            private int m_EvdoPreambleIndexFound;
            private int m_EvdoPreambleLengthFound;

            /// <summary>
            /// Reads positions 0 to 2 as active channels, demod bits and mod formats, matching the
            /// list built in ConstructOutputSlotsData.
            /// </summary>
            public BebopOutputSlotData(ArrayList resultArray, int index)
            {
                m_ActiveChannelListV = new ManagedVector();
                m_DemodBitListV = new ManagedVector();
                m_ModFormatListV = new ManagedVector();

                // Binding is by reference to the shared per-slot segment, so ClearArrayElements
                // also empties these.
                m_ActiveChannelListV.Data = ((ArraySegmentEx<float>[])resultArray[0])[index];
                m_DemodBitListV.Data = ((ArraySegmentEx<float>[])resultArray[1])[index];
                m_ModFormatListV.Data = ((ArraySegmentEx<float>[])resultArray[2])[index];
            }

            /// <summary>
            /// Same copy scheme as BebopOutputSlot, limited to three vectors and the two preamble
            /// scalars. The table must supply all of them with int scalars.
            /// </summary>
            public void GetResultsFromHashtable(Hashtable bebopResult)
            {
                ManagedVector vectorTemp = new ManagedVector();
                ArraySegmentEx<float> segmentTemp;

                vectorTemp = (ManagedVector)bebopResult["activeChannelListV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_ActiveChannelListV.Data);

                vectorTemp = (ManagedVector)bebopResult["demodBitV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_DemodBitListV.Data);

                vectorTemp = (ManagedVector)bebopResult["modFormatListV"];
                segmentTemp = (ArraySegmentEx<float>)vectorTemp.Data;
                segmentTemp.CopyTo((ArraySegmentEx<float>)m_ModFormatListV.Data);

                // The preamble results must be boxed int for these unboxing casts to succeed.
                m_EvdoPreambleIndexFound = (int)bebopResult["EVDOPreambleIndexFound"];
                m_EvdoPreambleLengthFound = (int)bebopResult["EVDOPreambleLengthFound"];
            }

            /// <summary>
            /// Publishes this slot's data results by reference. The caller adds the "Data" suffix
            /// when writing to m_Variables.
            /// </summary>
            public void PackResultsToMacHashtable(Hashtable macResult)
            {
                macResult["activeChannelListV"] = m_ActiveChannelListV;
                macResult["demodBitV"] = m_DemodBitListV;
                macResult["modFormatListV"] = m_ModFormatListV;
                macResult["EVDOPreambleIndexFound"] = m_EvdoPreambleIndexFound;
                macResult["EVDOPreambleLengthFound"] = m_EvdoPreambleLengthFound;
            }
        }
        #endregion
        #endregion
    }
}
