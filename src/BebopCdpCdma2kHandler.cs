/*
 * Runs a cdma2000 code-domain measurement through a Bebop analysis interface. Typed properties
 * read and write a shared m_Variables table, the Apply methods copy its parameters into the
 * interface's parameter tables, and the analysis methods run the interface and copy its output
 * tables back into m_Variables. Composite analysis loops over the captured slots and stores each
 * slot's output in one of 32 per-slot tables. It then publishes the slot picked by
 * DemodAnalysisPCGOffset, plus slot 0's chip trace. Channel analysis fills one further table. Work
 * runs inline in synchronous mode, or on an EngineThread whose named tasks run the analysis
 * sequences.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;
using Bebop;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Keeps one composite result set and one channel result set for a single radio link. The link
    /// string doubles as the mediator name: Initialize(string) stores the mediator name in
    /// m_radioLink, and PrepareResources passes m_radioLink back to setMediator.
    /// </summary>
    public class BebopCdpCdma2kHandler : BebopHandlerBase
    {
        /// <summary>
        /// Fixed by the constructor. When true, Execute runs its task on the caller's thread and
        /// m_thread stays null; when false, the constructor creates the worker thread and registers
        /// the task names.
        /// </summary>
        protected bool m_isSyncMode;
        /// <summary>
        /// Maps event names to task delegates; it is null in synchronous mode and after Dispose.
        /// </summary>
        protected EngineThread m_thread; 

        /// <summary>
        /// Holds the reportError code from the latest channel-analysis go(); it is written before
        /// the abort check, so an aborted run still updates it.
        /// </summary>
        protected int m_errorChannelAnalysis;
        protected int m_errorCaptureThroughAnalysis;

        /// <summary>
        /// Selects the link-specific parameters in both Apply methods, where only the exact string
        /// cdma2kDownlink takes the forward-link branch.
        /// </summary>
        protected string m_radioLink;
        /// <summary>
        /// Receives the status of each Bebop interface call in turn, so after a sequence it
        /// reflects only the last call made.
        /// </summary>
        protected bool m_noError;
        /// <summary>
        /// Serializes the PrepareResources and ReleaseResources calls that the Enabled setter
        /// makes.
        /// </summary>
        protected object m_lock = new object();

        #region public members

        /// <summary>
        /// Hidden from property browsers; returns null in synchronous mode.
        /// </summary>
        [Browsable(false)]
        protected EngineThread BebopHandlerThread
        {
            get { return m_thread; }
        }

        #region variables
        // Bebop parameter variables
        [Category("Cdma2k Demod Handler Parameters")]
        public string RadioLink
        {
          get { return m_radioLink; }
          set { m_radioLink = value; }
        }

        /// <summary>
        /// Holds the capture record that is sent as complex input. CompositeAnalysis(true) and
        /// SetInputData read it with an as-cast and then take Length, so it must hold an
        /// ArraySegmentEx&lt;float&gt; first. It starts as null in ConstructVariables.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public ArraySegmentEx<float> Data
        {
          get { return (ArraySegmentEx<float>) (m_Variables["Data"].Value); }
          set { m_Variables["Data"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public int AcquisitionPoints
        {
          get { return (int) (m_Variables["AcquisitionPoints"].Value); }
          set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// Each parameter property below reads and writes one m_Variables entry. The key must match
        /// the one registered in ConstructVariables exactly, including case, and the getter's cast
        /// must match the boxed type stored there. Otherwise the access throws.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public float[] ActiveFlagUserEntryV
        {
          // Its default is the same one-element array object as ModFormatUserEntryV's default.
          // Writing into that array's element therefore changes both properties until one of them
          // is given a new array.
          get { return (float[]) (m_Variables["activeFlagUserEntryV"].Value); }
          set { m_Variables["activeFlagUserEntryV"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public int ActiveIDMode
        {
          get { return (int) (m_Variables["activeIDMode"].Value); }
          set { m_Variables["activeIDMode"].Value = value; }
        }

        /// <summary>
        /// Sent only to composite analysis, as activeIDPowerThresholdInDB in the CDE parameter
        /// table.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
          get { return (float) (m_Variables["activeIDPowerThresholdInDB"].Value); }
          set { m_Variables["activeIDPowerThresholdInDB"].Value = value; }
        }

        /// <summary>
        /// Sent only to composite analysis; it defaults to 0.15f, and ResetTracesAndScalarResults
        /// restores that value.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public float Alpha
        {
          get { return (float) (m_Variables["alpha"].Value); }
          set { m_Variables["alpha"].Value = value; }
        }

        /// <summary>
        /// Sent only to composite analysis, as skipRxFilter.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public bool SkipRxFilter
        {
          get { return (bool) (m_Variables["skipRxFilter"].Value); }
          set { m_Variables["skipRxFilter"].Value = value; }
        }

        /// <summary>
        /// Sent only to composite analysis, as codeLevelForPkCDE; it defaults to 6.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int CodeLevelForPkCDE
        {
          get { return (int) (m_Variables["codeLevelForPkCDE"].Value); }
          set { m_Variables["codeLevelForPkCDE"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public int CodeWordLength
        {
          get { return (int) (m_Variables["codeWordLength"].Value); }
          set { m_Variables["codeWordLength"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool CompensateIQImpairments
        {
          get { return (bool) (m_Variables["compensateIQImpairments"].Value); }
          set { m_Variables["compensateIQImpairments"].Value = value; }
        }
    
        /// <summary>
        /// Sent to channel analysis. On cdma2kUplink, ApplyChannelAnalysis clips values above 31 to
        /// 31 in the parameter table; the property itself keeps the value that was set.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisCodeIndex
        {
          get { return (int) (m_Variables["demodAnalysisCodeIndex"].Value); }
          set { m_Variables["demodAnalysisCodeIndex"].Value = value; }
        }

        /// <summary>
        /// Sent to channel analysis. On cdma2kUplink, values above 5 are clipped to 5 in the
        /// parameter table only, and the property is not changed.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisCodeLevel
        {
          get { return (int) (m_Variables["demodAnalysisCodeLevel"].Value); }
          set { m_Variables["demodAnalysisCodeLevel"].Value = value; }
        }

        /// <summary>
        /// Expected as I_PART or Q_PART. ApplyChannelAnalysis maps it through
        /// ConvertToBebopIQPartString and sends it only when the link is not cdma2kDownlink.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public string DemodAnalysisIQPart
        {
          get { return (string) (m_Variables["demodAnalysisIQPart"].Value); }
          set { m_Variables["demodAnalysisIQPart"].Value = value; }
        }

        /// <summary>
        /// Sent to channel analysis as demodAnalysisPCGInterval; it defaults to 1.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisPCGInterval
        {
          get { return (int) (m_Variables["demodAnalysisPCGInterval"].Value); }
          set { m_Variables["demodAnalysisPCGInterval"].Value = value; }
        }

        /// <summary>
        /// Besides being sent to channel analysis, this value indexes the per-slot tables in
        /// TakeTracesBySlotOffset. It must be 0 to 31, and below TotalNumSlots for the published
        /// slot traces to come from the latest composite loop.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int DemodAnalysisPCGOffset
        {
          get { return (int) (m_Variables["demodAnalysisPCGOffset"].Value); }
          set { m_Variables["demodAnalysisPCGOffset"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public int DesiredSlotIndex
        {
          get { return (int) (m_Variables["desiredSlotIndex"].Value); }
          set { m_Variables["desiredSlotIndex"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool DisableFrequencyCompensation
        {
          get { return (bool) (m_Variables["disableFrequencyCompensation"].Value); }
          set { m_Variables["disableFrequencyCompensation"].Value = value; }
        }
    
        [Category("Cdma2k Demod Handler Parameters")]
        public bool DisablePhaseCompensation
        {
          get { return (bool) (m_Variables["disablePhaseCompensation"].Value); }
          set { m_Variables["disablePhaseCompensation"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool EnableDemodOnlyMode
        {
          get { return (bool) (m_Variables["enableDemodOnlyMode"].Value); }
          set { m_Variables["enableDemodOnlyMode"].Value = value; }
        }

        /// <summary>
        /// ApplyCompositeAnalysis reads this through the property, while ApplyChannelAnalysis reads
        /// the m_Variables entry directly; both read the same key, and both send it on the downlink
        /// only.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public bool EnableOneXEVDVFeatures
        {
          get { return (bool) (m_Variables["enableOneXEVDVFeatures"].Value); }
          set { m_Variables["enableOneXEVDVFeatures"].Value = value; }
        }

        /// <summary>
        /// Defaults to true; both Apply methods send it only on the downlink.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public bool EnableIS95Features
        {
          get { return (bool) (m_Variables["enableIS95Features"].Value); }
          set { m_Variables["enableIS95Features"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool EnableMultiChannelTimingCompensation
        {
          get { return (bool) (m_Variables["enableMultiChannelTimingCompensation"].Value); }
          set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool EstimateIQImpairments
        {
          get { return (bool) (m_Variables["estimateIQImpairments"].Value); }
          set { m_Variables["estimateIQImpairments"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool EvmIncludingIQOffset
        {
          get { return (bool) (m_Variables["evmIncludingIQOffset"].Value); }
          set { m_Variables["evmIncludingIQOffset"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public float IqVectorRatio
        {
          get { return (float) (m_Variables["iqVectorRatio"].Value); }
          set { m_Variables["iqVectorRatio"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool LeastSignificantBitFirst
        {
          get { return (bool) (m_Variables["leastSignificantBitFirst"].Value); }
          set { m_Variables["leastSignificantBitFirst"].Value = value; }
        }

        /// <summary>
        /// This key starts with a capital M, unlike the minimum-level keys. Both Apply methods send
        /// it as maximumCodeLevel on the downlink only.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int MaximumCodeLevelDownlink
        {
          get { return (int) (m_Variables["MaximumCodeLevelDownlink"].Value); }
          set { m_Variables["MaximumCodeLevelDownlink"].Value = value; }
        }

        /// <summary>
        /// Has no Category attribute, so a property grid lists it outside the Cdma2k Demod Handler
        /// Parameters group. It is sent as maximumCodeLevel on non-downlink links.
        /// </summary>
        public int MaximumCodeLevelUplink
        {
            get { return (int)(m_Variables["MaximumCodeLevelUplink"].Value); }
            set { m_Variables["MaximumCodeLevelUplink"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public int MinimumCodeLevelDownlink
        {
          get { return (int) (m_Variables["minimumCodeLevelDownlink"].Value); }
          set { m_Variables["minimumCodeLevelDownlink"].Value = value; }
        }

        /// <summary>
        /// ApplyCompositeAnalysis reads it only in the reverse-link branch, while
        /// ApplyChannelAnalysis reads it every time and sends it only off the downlink.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int MinimumCodeLevelUplink
        {
            get { return (int)(m_Variables["minimumCodeLevelUplink"].Value); }
            set { m_Variables["minimumCodeLevelUplink"].Value = value; }
        }

        /// <summary>
        /// Neither Apply method sends this value. Composite analysis always sends modFormatIDMode
        /// 0, and channel analysis sends ModFormatIDModeChannel instead.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int ModFormatIDMode
        {
          get { return (int) (m_Variables["modFormatIDMode"].Value); }
          set { m_Variables["modFormatIDMode"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public float[] ModFormatUserEntryV
        {
          get { return (float[]) (m_Variables["modFormatUserEntryV"].Value); }
          set { m_Variables["modFormatUserEntryV"].Value = value; }
        }

        /// <summary>
        /// Sent as modFormatIDMode by ApplyChannelAnalysis, through an int cast of the stored
        /// value.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int ModFormatIDModeChannel
        {
            get { return (int)(m_Variables["modFormatIDModeChannel"].Value); }
            set { m_Variables["modFormatIDModeChannel"].Value = value; }
        }

        /// <summary>
        /// Sent as pnOffset to both composite and channel analysis, whatever the link.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int PnOffset
        {
          get { return (int) (m_Variables["pnOffset"].Value); }
          set { m_Variables["pnOffset"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public int QofFunction
        {
          get { return (int) (m_Variables["qofFunction"].Value); }
          set { m_Variables["qofFunction"].Value = value; }
        }

        /// <summary>
        /// Boxed as a double with a 7.5e6 default, whereas SignalChipRate is boxed as a float. Each
        /// getter's cast relies on that difference.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public double SamplingFrequency
        {
          get { return (double) (m_Variables["samplingFrequency"].Value); }
          set { m_Variables["samplingFrequency"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public float SignalChipRate
        {
          get { return (float) (m_Variables["signalChipRate"].Value); }
          set { m_Variables["signalChipRate"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool SpectralInversion
        {
          get { return (bool) (m_Variables["spectralInversion"].Value); }
          set { m_Variables["spectralInversion"].Value = value; }
        }

        /// <summary>
        /// Its default shares one single-element bool array with LongCodeMaskBitV and
        /// SymbolPowerOnOffBV.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public bool[] StateCodeWordBitV
        {
          get { return (bool[]) (m_Variables["stateCodeWordBitV"].Value); }
          set { m_Variables["stateCodeWordBitV"].Value = value; }
        }

        /// <summary>
        /// Used only off the downlink. Both Apply methods assign it as the Data of the
        /// ManagedBitVector stored under c2kUplinkLongCodeMask.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public bool[] LongCodeMaskBitV
        {
            get { return (bool[])(m_Variables["longCodeMaskBitV"].Value); }
            set { m_Variables["longCodeMaskBitV"].Value = value; }
        }


        [Category("Cdma2k Demod Handler Parameters")]
        public int StateCodeWordBitVCwl
        {
          get { return (int) (m_Variables["stateCodeWordBitVCwl"].Value); }
          set { m_Variables["stateCodeWordBitVCwl"].Value = value; }
        }

        /// <summary>
        /// Sent as syncModeSelection by both Apply methods, and only on the downlink.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int SyncModeSelectionDownlink
        {
          get { return (int) (m_Variables["syncModeSelectionDownlink"].Value); }
          set { m_Variables["syncModeSelectionDownlink"].Value = value; }
        }

        /// <summary>
        /// Sets how many slots CompositeAnalysis runs, 5 by default, and is also sent to both
        /// measurements. It must not exceed 32, because the per-slot error array and output tables
        /// have 32 entries.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public int TotalNumSlots
        {
          get { return (int) (m_Variables["totalNumSlots"].Value); }
          set { m_Variables["totalNumSlots"].Value = value; }
        }

        [Category("Cdma2k Demod Handler Parameters")]
        public bool UseClientCodeWords
        {
          get { return (bool) (m_Variables["useClientCodeWords"].Value); }
          set { m_Variables["useClientCodeWords"].Value = value; }
        }

        /// <summary>
        /// Sent only to composite analysis, as useMultiChannelEstimator.
        /// </summary>
        [Category("Cdma2k Demod Handler Parameters")]
        public bool UseMultiChannelEstimator
        {
          get { return (bool) (m_Variables["useMultiChannelEstimator"].Value); }
          set { m_Variables["useMultiChannelEstimator"].Value = value; }
        }


        // Bebop output variables (results)
        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> ActiveChannelListV
        {
          // The result properties below are read-only views of m_Variables. TakeTracesBySlotOffset
          // sets the per-slot results from the slot chosen by DemodAnalysisPCGOffset, and
          // ChannelAnalysis sets the symbol and channel-analysis results.
          get { return (ArraySegmentEx<float>) (m_Variables["activeChannelListV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public bool BurstedChannelFlag
        {
          get { return (bool) (m_Variables["burstedChannelFlag"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public bool BurstedChannelFlagI
        {
          get { return (bool) (m_Variables["burstedChannelFlagI"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public bool BurstedChannelFlagQ
        {
          get { return (bool) (m_Variables["burstedChannelFlagQ"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> ChannelAnalysisDemodulatedSymbolBV
        {
          // Holds bits stored as 1.0f and 0.0f. PutBebopBitVectorIntoArraySegment writes them into
          // the segment this entry already holds, which is the handler's own segment.
          get { return (ArraySegmentEx<float>) (m_Variables["channelAnalysisDemodulatedSymbolBV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public int ChannelAnalysisDemodulatedSymbolBVCwl
        {
          // Copied from the CodeWordLength of the output ManagedBitVector after each channel
          // analysis.
          get { return (int) (m_Variables["ChannelAnalysisDemodulatedSymbolBVCwl"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["channelAnalysisDespreadSymbolPowerV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["channelAnalysisDespreadSymbolV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public int ChannelAnalysisModFormat
        {
          get { return (int) (m_Variables["channelAnalysisModFormat"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> DescrambledChipV
        {
          // Always set from slot 0's table by RestoreTracesCaptureThrough, whichever slot offset
          // is chosen.
          get { return (ArraySegmentEx<float>) (m_Variables["descrambledChipV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public int FirstPcgIndex
        {
          // This and the other per-slot scalars below are replaced together whenever a slot is
          // published.
          get { return (int) (m_Variables["firstPcgIndex"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> NormalizedCDEV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["normalizedCDEV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> NormalizedCDPV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["normalizedCDPV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public int NumActiveChannels
        {
          get { return (int) (m_Variables["numActiveChannels"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> SymbolDecisionPointV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["symbolDecisionPointV"].Value); }
        }
    
        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> SymbolEVMV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["symbolEVMV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> SymbolErrorV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["symbolErrorV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> SymbolMagnitudeErrorV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["symbolMagnitudeErrorV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public double SymbolPeakEVM
        {
          get { return (double) (m_Variables["symbolPeakEVM"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["symbolPhaseErrorV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public bool[] SymbolPowerOnOffBV
        {
          get { return (bool[]) (m_Variables["symbolPowerOnOffBV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public int SymbolPowerOnOffBVCwl
        {
          get { return (int) (m_Variables["symbolPowerOnOffBVCwl"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> SymbolReferenceV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["symbolReferenceV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public double SymbolRmsEVM
        {
          get { return (double) (m_Variables["symbolRmsEVM"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public double SymbolRmsMagnitudeError
        {
          get { return (double) (m_Variables["symbolRmsMagnitudeError"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public double SymbolRmsPhaseError
        {
          get { return (double) (m_Variables["symbolRmsPhaseError"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public double TimeOffset
        {
          get { return (double) (m_Variables["timeOffset"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public float TotalPowerInThisSlotInDBm
        {
          get { return (float) (m_Variables["totalPowerInThisSlotInDBm"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> UnnormalizedCDEV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["unnormalizedCDEV"].Value); }
        }

        [Category("Cdma2k Demod Handler Results")]
        public ArraySegmentEx<float> UnnormalizedCDPV
        {
          get { return (ArraySegmentEx<float>) (m_Variables["unnormalizedCDPV"].Value); }
        }

        //    HASHTABLE definitions

        [Category("Cdma2k Demod Handler HW Setup Data")]
        public Hashtable HwSetupData
        {
          // Returns the live table that each Apply method refills through getHWSetupData;
          // ClearBebopInterface empties it.
          get { return m_hwSetupData; }
        }
    
        [Category("Cdma2k Demod Handler Results")]
        public int[] ErrorCompositeAnalysisInSlot
        {
          // Returns the array itself, not a copy. Entry n holds reportError for slot n of the
          // latest composite loop, and entries at or beyond TotalNumSlots keep older values.
          get { return m_errorCompositeAnalysisInSlot; }
        }

        [Category("Cdma2k Demod Handler Results")]
        public int ErrorChannelAnalysis
        {
          get { return m_errorChannelAnalysis; }
        }

        [Category("Cdma2k Demod Handler Results")]
        public int ErrorCaptureThroughAnalysis
        {
            get { return m_errorCaptureThroughAnalysis; }
        }

        #endregion

        #endregion

        #region private members
        // Results Variables
        protected int[] m_errorCompositeAnalysisInSlot = new int[32];
        protected Hashtable m_inputData = new Hashtable();
        /// <summary>
        /// The CDE and CAU parameter tables are each filled by getParameterData, edited key by key,
        /// and sent back with setParameterData in the matching Apply method.
        /// </summary>
        protected Hashtable m_parameterDataCde = new Hashtable();
        protected Hashtable m_parameterDataCau = new Hashtable();
        /// <summary>
        /// Keyed by the boxed int slot index 0 to 31. Each value is a Hashtable built by
        /// ConstructOutputDataSlot, and only slot 0's table carries descrambledChipV.
        /// </summary>
        protected Hashtable m_outputDataSlot = new Hashtable();
        /// <summary>
        /// Output table for channel analysis, built by ConstructOutputDataCau and filled by
        /// getOutputData in ChannelAnalysis.
        /// </summary>
        protected Hashtable m_outputDataCau = new Hashtable();
        protected Hashtable m_hwSetupData = new Hashtable();

        /// <summary>
        /// A single reused input wrapper. CompositeAnalysis(true) and SetInputData point its Data,
        /// Type and Length at the current capture before each setInputData.
        /// </summary>
        protected ManagedVector m_inputDataVector = new ManagedVector();

        #endregion

        #region memory segments
        // Memory segments for download (bebop algorithm for composite)
        private ArraySegmentEx<float> m_symbolEVMV = new ArraySegmentEx<float>();
        /// <summary>
        /// Backing segments for the channel-analysis traces. OnAllocateArraySegments sets their
        /// capacity, and ConstructOutputDataCau wraps each one in a ManagedVector.
        /// </summary>
        private ArraySegmentEx<float> m_symbolMagnituedErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPhaseErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_channelAnalysisDespreadSymbolPowerV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_descrambledChipV = new ArraySegmentEx<float>();

        //arrays of arraysegments
        private ArraySegmentEx<float>[] m_activeChannelListV;
        /// <summary>
        /// Each of these arrays holds 32 per-slot segments. They stay null until the first
        /// OnAllocateArraySegments, and ConstructOutputDataSlot indexes them.
        /// </summary>
        private ArraySegmentEx<float>[] m_normalizedCDEV;
        private ArraySegmentEx<float>[] m_normalizedCDPV;
        private ArraySegmentEx<float>[] m_unnormalizedCDEV;
        private ArraySegmentEx<float>[] m_unnormalizedCDPV;
        /// <summary>
        /// Guards the one-time creation of the per-slot arrays. Later allocation events reuse the
        /// same segment objects, and InitializeArrays skips these arrays until they exist.
        /// </summary>
        private bool m_arraysOfArraySegmentsCreated;

        // Memory segments for download (bebop algorithm for channel)
        private ArraySegmentEx<float> m_channelAnalysisDemodulatedSymbolBV = new ArraySegmentEx<float>();
        /// <summary>
        /// Like the channel segments above, these are wrapped by ConstructOutputDataCau. The
        /// demodulated-bit segment is instead registered directly in m_Variables.
        /// </summary>
        private ArraySegmentEx<float> m_symbolDecisionPointV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolReferenceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_channelAnalysisDespreadSymbolV = new ArraySegmentEx<float>();

        #endregion

        #region ctor
        /// <summary>
        /// In asynchronous mode, each task is registered under a name that Execute(string) builds
        /// by prefixing "Execute"; in synchronous mode no thread exists, so Execute runs its task
        /// directly and Execute(string) cannot be used.
        /// </summary>
        public BebopCdpCdma2kHandler(bool isSync, Agilent.SA.InstInterfaces.IBebopServer bebopServer)
            : base(bebopServer)
        {
            m_isSyncMode = isSync;
            // Default link until Initialize(string) replaces it with the mediator name.
            m_radioLink = "cdma2kDownlink";
            if (!isSync)
            {
                m_thread = new EngineThread(ToString());
                // Each name registered here is a target for Execute(string). For example,
                // Execute("CdpUpdate") signals ExecuteCdpUpdate, which runs ExecuteTaskCdpUpdate
                // on the worker thread.
                m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
                m_thread.AddMethod("ExecuteCdpMeasure", new EngineThread.EventDelegate(ExecuteTaskCdpMeasure));
                m_thread.AddMethod("ExecuteCdpUpdate", new EngineThread.EventDelegate(ExecuteTaskCdpUpdate));
                m_thread.AddMethod("ExecuteChannelUpdate", new EngineThread.EventDelegate(ExecuteTaskChannelUpdate));
                m_thread.AddMethod("ExecuteChannelAndSlotOffsetUpdate", new EngineThread.EventDelegate(ExecuteTaskChannelAndSlotOffsetUpdate));
                m_thread.AddMethod("ExecuteSlotOffsetUpdate", new EngineThread.EventDelegate(ExecuteTaskSlotOffsetUpdate));
                m_thread.AddMethod("ExecuteCompositeAnalysis", new EngineThread.EventDelegate(ExecuteTaskCompositeAnalysis));
            }
        }
        #endregion 

        #region public methods

        #region BEBOP_INTERFACE methods
        /// <summary>
        /// Empties every interface table but leaves m_Variables and the backing segments as they
        /// are. Slot tables are cleared before the outer table, so any reference still held to a
        /// slot table also sees it empty.
        /// </summary>
        public void ClearBebopInterface()
        {
            m_inputData.Clear();
            m_parameterDataCde.Clear();
            m_parameterDataCau.Clear();
            m_outputDataCau.Clear();
            m_hwSetupData.Clear();
            for (int slotNumber = 0; slotNumber < 32; slotNumber++)
            {
                // A Hashtable returns null for an absent key, so slot indexes that were never
                // created are skipped.
                if (m_outputDataSlot[slotNumber] != null)
                {
                    ((Hashtable)m_outputDataSlot[slotNumber]).Clear();
                }
            }
            m_outputDataSlot.Clear();
        }
        /// <summary>
        /// Clearing must come first because ConstructOutputDataCau fills m_outputDataCau with
        /// Hashtable.Add, which throws on a key that is already present.
        /// </summary>
        public void ResetBebopInterface()
        {
            ClearBebopInterface();
            AddElementsOutputData();
        }
        #endregion

        #region active and modulation variables
        //Initializes important class variable
        protected override void ConstructVariables()
        {
        // floatTemp and boolTemp are each registered under several keys below as one shared
        // instance, not as separate copies.
        float[] floatTemp = new float[1];
        bool[] boolTemp = new bool[1]; //to read a bool[] correctly, you need to start with bool[1] (some kind of shifting problem)
        // Passes initArraySegF and the length 1 to a temporary ArrayManager over floatTemp. That
        // segment is then registered as the default of most result traces.
        ArrayManager<float> floatArrayManagerTemp = new ArrayManager<float>(floatTemp);
        floatArrayManagerTemp.AllocSegment(
        initArraySegF, floatTemp.Length);

        // Bebop user input variables
        m_Variables.Add("activeFlagUserEntryV", floatTemp);
        m_Variables.Add("activeIDMode", Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO);
        m_Variables.Add("activeIDPowerThresholdInDB", 0.0f);
        m_Variables.Add("alpha", 0.15f);
        m_Variables.Add("skipRxFilter", false);
        m_Variables.Add("codeLevelForPkCDE", 6);
        m_Variables.Add("codeWordLength", 2);
        m_Variables.Add("compensateIQImpairments", false);
        m_Variables.Add("demodAnalysisCodeIndex", 0);
        m_Variables.Add("demodAnalysisCodeLevel", 6);
        // The default Q_PART maps to BEBOP_Q in ConvertToBebopIQPartString.
        m_Variables.Add("demodAnalysisIQPart", "Q_PART");
        m_Variables.Add("demodAnalysisPCGInterval", 1);
        m_Variables.Add("demodAnalysisPCGOffset", 0);
        m_Variables.Add("desiredSlotIndex", 0);
        m_Variables.Add("disableFrequencyCompensation", false);
        m_Variables.Add("disablePhaseCompensation", false);
        m_Variables.Add("enableDemodOnlyMode", false);
        m_Variables.Add("enableMultiChannelTimingCompensation", false);
        m_Variables.Add("enableOneXEVDVFeatures", false);
        m_Variables.Add("enableIS95Features", true);
        m_Variables.Add("estimateIQImpairments", false);
        m_Variables.Add("evmIncludingIQOffset", true);
        // This default is boxed as a float, matching the property getter's cast, as
        // ResetTracesAndScalarResults also stores 1.0f.
        m_Variables.Add("iqVectorRatio", 1.0f);
        m_Variables.Add("leastSignificantBitFirst", false);
        // Downlink code levels default to 2 through 7 and uplink to 1 through 5. The uplink
        // ceiling of 5 matches the clip applied in ApplyChannelAnalysis.
        m_Variables.Add("MaximumCodeLevelDownlink", 7);
        m_Variables.Add("MaximumCodeLevelUplink", 5);
        m_Variables.Add("minimumCodeLevelDownlink", 2);
        m_Variables.Add("minimumCodeLevelUplink", 1);
        m_Variables.Add("modFormatIDMode", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
        m_Variables.Add("modFormatUserEntryV", floatTemp);
        m_Variables.Add("modFormatIDModeChannel", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
        m_Variables.Add("pnOffset", 0);
        m_Variables.Add("qofFunction", 0);
        m_Variables.Add("samplingFrequency", 7.5e6);
        // This default is a boxed float, matching the SignalChipRate getter's cast; the
        // reset path stores a float too.
        m_Variables.Add("signalChipRate", (float)1.2288e6);
        m_Variables.Add("spectralInversion", true);
        m_Variables.Add("stateCodeWordBitV", boolTemp);
        m_Variables.Add("stateCodeWordBitVCwl", 2);
        m_Variables.Add("longCodeMaskBitV", boolTemp);
        m_Variables.Add("syncModeSelectionDownlink", Cdma2kDemodCommon.NextBopSyncModeDownlinkType.PICH); 
        m_Variables.Add("totalNumSlots", 5);
        m_Variables.Add("useClientCodeWords", false);
        m_Variables.Add("useMultiChannelEstimator", false);

        // Bebop user input variables
        m_Variables.Add("Data", null);
        m_Variables.Add("AcquisitionPoints", 0);

        // Bebop Results
        m_Variables.Add("activeChannelListV", initArraySegF);
        m_Variables.Add("burstedChannelFlag", false);
        m_Variables.Add("burstedChannelFlagI", false);
        m_Variables.Add("burstedChannelFlagQ", false);
        m_Variables.Add("ChannelAnalysisDemodulatedSymbolBVCwl", 2);
        // Defaults to the QPSK enum value. ChannelAnalysis later replaces it with whatever object
        // the output table holds under this key.
        m_Variables.Add("channelAnalysisModFormat", Cdma2kDemodCommon.NextBopModFormatType.QPSK);
        m_Variables.Add("firstPcgIndex", 0);
        m_Variables.Add("normalizedCDEV", initArraySegF);
        m_Variables.Add("normalizedCDPV", initArraySegF);
        m_Variables.Add("numActiveChannels", 0);
        m_Variables.Add("symbolPeakEVM", 0.0);
        m_Variables.Add("symbolPowerOnOffBV", boolTemp);
        m_Variables.Add("symbolPowerOnOffBVCwl", 2);
        m_Variables.Add("symbolRmsEVM", 0.0);
        m_Variables.Add("symbolRmsMagnitudeError", 0.0);
        m_Variables.Add("symbolRmsPhaseError", 0.0);
        m_Variables.Add("timeOffset", 0.0);
        m_Variables.Add("totalPowerInThisSlotInDBm", 0.0f);
        m_Variables.Add("unnormalizedCDEV", initArraySegF);
        m_Variables.Add("unnormalizedCDPV", initArraySegF);

        // Bebop algorithm outputs - arrays for screen display(download)
        m_Variables.Add("symbolEVMV", initArraySegF);
        m_Variables.Add("symbolMagnitudeErrorV", initArraySegF);
        m_Variables.Add("symbolPhaseErrorV", initArraySegF);
        m_Variables.Add("channelAnalysisDespreadSymbolPowerV", initArraySegF);
        m_Variables.Add("descrambledChipV", initArraySegF);
        // This entry starts as the handler's own segment rather than initArraySegF, because the
        // bit conversion writes into the segment this entry holds instead of replacing it.
        // ResetTracesAndScalarResults does not touch it.
        m_Variables.Add("channelAnalysisDemodulatedSymbolBV", m_channelAnalysisDemodulatedSymbolBV);
        m_Variables.Add("symbolDecisionPointV", initArraySegF);
        m_Variables.Add("symbolReferenceV", initArraySegF);
        m_Variables.Add("symbolErrorV", initArraySegF);
        m_Variables.Add("channelAnalysisDespreadSymbolV", initArraySegF);
        }
        #endregion

        #region addElementOutputData methods

        protected void CreateOutputDataTable()
        {
            // Gives every slot 0 to 31 an empty table, so TakeTracesBySlotOffset finds a table,
            // with no keys, even before AddElementsOutputData fills them.
            for (int slotIndex = 0; slotIndex < 32; slotIndex++)
            {
                m_outputDataSlot[slotIndex] = new Hashtable();
            }
        }

        protected void AddElementsOutputData()
        {
            // Needs OnAllocateArraySegments to have created the per-slot segment arrays, since
            // ConstructOutputDataSlot indexes them. The 32 slot tables are replaced with new ones,
            // but m_outputDataCau is added to and must already be empty.
            for (int slotIndex = 0; slotIndex < 32; slotIndex++)
            {
                m_outputDataSlot[slotIndex] = new Hashtable();
                // Only slot 0 carries the capture-length descrambledChipV, which matches
                // RestoreTracesCaptureThrough reading it from slot 0.
                if (slotIndex == 0)
                {
                    ConstructOutputDataSlot(m_outputDataSlot[slotIndex] as Hashtable, slotIndex, true);
                }
                else
                {
                    ConstructOutputDataSlot(m_outputDataSlot[slotIndex] as Hashtable, slotIndex, false);
                }
            }

            ConstructOutputDataCau(m_outputDataCau);
        }

        //    The following reads local memory arrays but expects a ManagedVector type
        //      symbolEVMV, symbolMagnitudeErrorV, symbolPhaseErrorV, symbolDecisionPointV,
        //      symbolReferenceV, symbolErrorV, channelAnalysisDespreadSymbolPowerV,
        //      channelAnalysisDespreadSymbolV

        protected void ConstructOutputDataCau(Hashtable outputData)
        {
            // Each ManagedVector wraps one of the handler's preallocated segments. That segment is
            // then set to length 0, so the table starts with empty traces while keeping its
            // capacity.
            ManagedVector symbolEVMV = new ManagedVector();
            ManagedVector symbolMagnitudeErrorV = new ManagedVector();
            ManagedVector symbolPhaseErrorV = new ManagedVector();
            ManagedVector channelAnalysisDespreadSymbolPowerV = new ManagedVector();
            ManagedVector symbolDecisionPointV = new ManagedVector();
            ManagedVector symbolReferenceV = new ManagedVector();
            ManagedVector symbolErrorV = new ManagedVector();
            ManagedVector channelAnalysisDespreadSymbolV = new ManagedVector();
            symbolEVMV.Data = m_symbolEVMV;
            symbolMagnitudeErrorV.Data = m_symbolMagnituedErrorV;
            symbolPhaseErrorV.Data = m_symbolPhaseErrorV;
            channelAnalysisDespreadSymbolPowerV.Data = m_channelAnalysisDespreadSymbolPowerV;
            symbolDecisionPointV.Data = m_symbolDecisionPointV;
            symbolReferenceV.Data = m_symbolReferenceV;
            symbolErrorV.Data = m_symbolErrorV;
            channelAnalysisDespreadSymbolV.Data = m_channelAnalysisDespreadSymbolV;
            m_symbolEVMV.Resize(0);
            m_symbolMagnituedErrorV.Resize(0);
            m_symbolPhaseErrorV.Resize(0);
            m_channelAnalysisDespreadSymbolPowerV.Resize(0);
            m_symbolDecisionPointV.Resize(0);
            m_symbolReferenceV.Resize(0);
            m_symbolErrorV.Resize(0);
            m_channelAnalysisDespreadSymbolV.Resize(0);

            outputData.Add("symbolEVMV", symbolEVMV);
            outputData.Add("symbolMagnitudeErrorV", symbolMagnitudeErrorV);
            outputData.Add("symbolPhaseErrorV", symbolPhaseErrorV);
            outputData.Add("channelAnalysisDespreadSymbolPowerV", channelAnalysisDespreadSymbolPowerV);
            outputData.Add("symbolDecisionPointV", symbolDecisionPointV);
            outputData.Add("symbolReferenceV", symbolReferenceV);
            outputData.Add("symbolErrorV", symbolErrorV);
            outputData.Add("channelAnalysisDespreadSymbolV", channelAnalysisDespreadSymbolV);

            // The demodulated bits get a fresh ManagedBitVector rather than a handler segment;
            // ChannelAnalysis converts its bool data afterwards.
            outputData.Add("channelAnalysisDemodulatedSymbolBV", new ManagedBitVector());
            // The scalars are seeded with zeros so that their keys exist when ChannelAnalysis
            // copies them into m_Variables.
            outputData.Add("ChannelAnalysisDemodulatedSymbolBVCwl", 0);       // scalar
            outputData.Add("channelAnalysisModFormat", 0);                    // scalar
            outputData.Add("symbolPeakEVM", 0.0);                             // scalar
            outputData.Add("symbolRmsEVM", 0.0);                              // scalar
            outputData.Add("symbolRmsMagnitudeError", 0.0);                   // scalar
            outputData.Add("symbolRmsPhaseError", 0.0);                       // scalar
        }

        //    The following reads local memory arrays but expects a ManagedVector type
        //      activeChannelListV, normalizedCDEV, normalizedCDPV, unnormalizedCDEV, unnormalizedCDPV, descrambledChipV

        protected void ConstructOutputDataSlot(Hashtable outputData, int slotIndex, bool isCaptureLengthTraceRequired)
        {
            ManagedVector activeChannelListV = new ManagedVector();
            ManagedVector normalizedCDEV = new ManagedVector();
            ManagedVector normalizedCDPV = new ManagedVector();
            ManagedVector unnormalizedCDEV = new ManagedVector();
            ManagedVector unnormalizedCDPV = new ManagedVector();
            // Takes index slotIndex of each per-slot array, so slotIndex must be 0 to 31 and the
            // arrays must already be allocated.
            activeChannelListV.Data = m_activeChannelListV[slotIndex];
            normalizedCDEV.Data = m_normalizedCDEV[slotIndex];
            normalizedCDPV.Data = m_normalizedCDPV[slotIndex];
            unnormalizedCDEV.Data = m_unnormalizedCDEV[slotIndex];
            unnormalizedCDPV.Data = m_unnormalizedCDPV[slotIndex];
            m_activeChannelListV[slotIndex].Resize(0);
            m_normalizedCDEV[slotIndex].Resize(0);
            m_normalizedCDPV[slotIndex].Resize(0);
            m_unnormalizedCDEV[slotIndex].Resize(0);
            m_unnormalizedCDPV[slotIndex].Resize(0);

            outputData.Add("activeChannelListV", activeChannelListV);
            outputData.Add("normalizedCDEV", normalizedCDEV);
            outputData.Add("normalizedCDPV", normalizedCDPV);
            outputData.Add("unnormalizedCDEV", unnormalizedCDEV);
            outputData.Add("unnormalizedCDPV", unnormalizedCDPV);
            // TakeTracesBySlotOffset copies these scalar keys into m_Variables as they are,
            // alongside the vector Data.
            outputData.Add("firstPcgIndex", 0);     // scalar
            outputData.Add("numActiveChannels", 0);   // scalar
            outputData.Add("timeOffset", 0.0);    // scalar
            outputData.Add("totalPowerInThisSlotInDBm", 0.0f);    // scalar

            // True only for slot 0 when called from AddElementsOutputData.
            if (isCaptureLengthTraceRequired == true)
            {
              ManagedVector descrambledChipV = new ManagedVector();
              descrambledChipV.Data = m_descrambledChipV;
              m_descrambledChipV.Resize(0);
              outputData.Add("descrambledChipV", descrambledChipV);
            }
        }
        #endregion

        #region Behavioral Methods

        #region AbortTasks and Initialize

        public override bool Enabled
        {
            get
            {
                // Reads the base field directly, bypassing the base getter.
                return base.m_Enabled;
            }
            set
            {
                // The base is updated first. Then, under m_lock, true prepares and false releases;
                // setting true twice prepares twice.
                base.Enabled = value;
                lock(m_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }

        protected override void AbortTask()
        {
            // The flag is set first, so an analysis that checks m_aborted after its current go()
            // stops before reading output. The worker thread then gets SafeAbort, and the
            // interface gets abortMeas.
            m_aborted = true;                                       // set abort flag
            if (!m_isSyncMode)
            {
                m_thread.SafeAbort();
            }
            if (BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }

        public override void Initialize(IMac obj)
        {
        // Only writes a trace line; the tables and mediator are set up by Initialize(string).
        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize",
          "BebopCdpCdma2kHandler");
        }

        public virtual void Initialize(string mediatorName)
        {
            // Without a BebopInterface, the slot tables stay empty and no mediator is set. With
            // one, the tables are cleared and rebuilt, which needs the per-slot segments to exist
            // already.
            m_radioLink = mediatorName;
            CreateOutputDataTable();
            CreateErrorAndWarningTable();
            if (BebopInterface != null)
            {
                ClearBebopInterface();
                AddElementsOutputData();
                BebopInterface.setMediator(mediatorName);
            }
        }

        #endregion

        #region resource management
        private void InitializeArrays()
        {
            // initialize local arrays
            m_symbolEVMV.Resize(0);
            // Sets every backing trace segment to length 0 without releasing its capacity.
            m_symbolMagnituedErrorV.Resize(0);
            m_symbolPhaseErrorV.Resize(0);
            m_channelAnalysisDespreadSymbolPowerV.Resize(0);
            m_descrambledChipV.Resize(0);
            m_channelAnalysisDemodulatedSymbolBV.Resize(0);
            m_symbolDecisionPointV.Resize(0);
            m_symbolReferenceV.Resize(0);
            m_symbolErrorV.Resize(0);
            m_channelAnalysisDespreadSymbolV.Resize(0);
            // Per-slot segments go to length one instead of zero, and only once the per-slot
            // arrays exist.
            if (m_arraysOfArraySegmentsCreated)
            {
                ResizeArraysToOne(m_activeChannelListV);
                ResizeArraysToOne(m_normalizedCDEV);
                ResizeArraysToOne(m_normalizedCDPV);
                ResizeArraysToOne(m_unnormalizedCDEV);
                ResizeArraysToOne(m_unnormalizedCDPV);
            }
        }

        private void ResizeArraysToOne(ArraySegmentEx<float>[] arrays)
        {
            foreach (ArraySegmentEx<float> arraySegment in arrays)
            {
                // Segments whose MaxLength is below one are skipped.
                if (arraySegment.MaxLength >= 1) arraySegment.Resize(1);
            }
        }

        public override void ReleaseResources()
        {
            // Leaves the interface tables empty and restores the parameter and scalar defaults,
            // but does not rebuild the output tables. PrepareResources must run before the next
            // analysis reads them.
            InitializeArrays();
            ClearBebopInterface();
            ResetTracesAndScalarResults();
        }

        public override void PrepareResources()
        {
            // Clears the tables before AddElementsOutputData, because the channel table is filled
            // with Add. The mediator comes from m_radioLink.
            InitializeArrays();
            ClearBebopInterface();
            AddElementsOutputData();
            BebopInterface.setMediator(m_radioLink);
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
        // Capacities are 30000 floats for the EVM, magnitude and phase traces, 120000 for
        // descrambled chips, and 60000 for the rest. Each segment is left at length 0.
        base.OnAllocateArraySegments(sender, args);
                              // Bebop algorithm output for composite
        AllocSegment(m_symbolEVMV, 30000).Resize(0); 
        AllocSegment(m_symbolMagnituedErrorV, 30000).Resize(0); 
        AllocSegment(m_symbolPhaseErrorV, 30000).Resize(0);
        AllocSegment(m_channelAnalysisDespreadSymbolPowerV, 60000).Resize(0);         //real, imag
        AllocSegment(m_descrambledChipV, 120000).Resize(0);
        AllocSegment(m_channelAnalysisDemodulatedSymbolBV, 60000).Resize(0);
        AllocSegment(m_symbolDecisionPointV, 60000).Resize(0);                //ave, peak
        AllocSegment(m_symbolReferenceV, 60000).Resize(0);                    //real, imag
        AllocSegment(m_symbolErrorV, 60000).Resize(0);  
        AllocSegment(m_channelAnalysisDespreadSymbolV, 60000).Resize(0);

        // Segment objects are created only once; later events reallocate them in place, so
        // ManagedVectors built earlier keep referring to the same objects.
        if (!m_arraysOfArraySegmentsCreated)
            {
                // arrays of segments to be downloaded, representing results per slot
                m_activeChannelListV = new ArraySegmentEx<float>[32];
                m_normalizedCDEV = new ArraySegmentEx<float>[32];
                m_normalizedCDPV = new ArraySegmentEx<float>[32];
                m_unnormalizedCDEV = new ArraySegmentEx<float>[32];
                m_unnormalizedCDPV = new ArraySegmentEx<float>[32];
                for (int i = 0; i < 32; i++)
                {
                    m_activeChannelListV[i] = new ArraySegmentEx<float>();
                    m_normalizedCDEV[i] = new ArraySegmentEx<float>();
                    m_normalizedCDPV[i] = new ArraySegmentEx<float>();
                    m_unnormalizedCDEV[i] = new ArraySegmentEx<float>();
                    m_unnormalizedCDPV[i] = new ArraySegmentEx<float>();
                }
                m_arraysOfArraySegmentsCreated = true;
            }

            // Each slot gets 384 floats for its active-channel list and 256 for each CDE and CDP
            // vector.
            for (int i = 0; i < 32; i++)
            {
              AllocSegment(m_activeChannelListV[i], 384).Resize(0);         
              AllocSegment(m_normalizedCDEV[i], 256).Resize(0);
              AllocSegment(m_normalizedCDPV[i], 256).Resize(0);
              AllocSegment(m_unnormalizedCDEV[i], 256).Resize(0);
              AllocSegment(m_unnormalizedCDPV[i], 256).Resize(0);
            }
        }
        #endregion

        #region thread related
        public override void Setup()
        {
            // A disabled handler skips setup entirely and leaves m_aborted as it was.
            if (!m_Enabled) return;
            SetupTask();
            m_aborted = false;
        }

        public override void Execute()
        {
            // A disabled handler returns without running or signalling anything.
            if (!m_Enabled) return;
            // m_thread exists only in asynchronous mode; in synchronous mode the task runs here.
            if (m_isSyncMode)
            {
                ExecuteTask();
                return;
            }
            m_thread.SignalEvent("Execute");
        }

        public void Execute(string command)
        {
            if (!m_Enabled) return;
            // For example, the command CompositeAnalysis becomes ExecuteCompositeAnalysis, which
            // runs ExecuteTaskCompositeAnalysis on the worker thread.
            string cmdString = "Execute"+command;
            m_thread.SignalEvent(cmdString);
        }
        #endregion

        private void CreateErrorAndWarningTable()
        {
            // Passes the field by reference with size 32, to match the 32 slot tables.
            // Initialize(string) calls this.
            Utilities.AllocateArray(ref m_errorCompositeAnalysisInSlot, 32);
        }

        protected void ResetTracesAndScalarResults()
        {
        // Restores the same defaults ConstructVariables registers, using fresh shared temp arrays.
        // The channel trace entries, descrambledChipV, channelAnalysisDemodulatedSymbolBV, Data
        // and AcquisitionPoints are left as they are.
        float[] floatTemp = new float[1];
        bool[] boolTemp = new bool[1];            //to read a bool[] correctly, you need to star with bool[1]
        ArrayManager<float> floatArrayManagerTemp = new ArrayManager<float>(floatTemp);
        floatArrayManagerTemp.AllocSegment(
        initArraySegF, floatTemp.Length);

        // Bebop Variables
        m_Variables["activeFlagUserEntryV"].Value = floatTemp;
        m_Variables["activeIDMode"].Value = Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO;
        m_Variables["activeIDPowerThresholdInDB"].Value = 0.0f;
        m_Variables["alpha"].Value = 0.15f;
        m_Variables["skipRxFilter"].Value = false;
        m_Variables["codeLevelForPkCDE"].Value = 6;
        m_Variables["codeWordLength"].Value = 2;
        m_Variables["compensateIQImpairments"].Value = false;
        m_Variables["demodAnalysisCodeIndex"].Value = 0;
        m_Variables["demodAnalysisCodeLevel"].Value = 6;
        m_Variables["demodAnalysisIQPart"].Value = "Q_PART";
        m_Variables["demodAnalysisPCGInterval"].Value = 1;
        m_Variables["demodAnalysisPCGOffset"].Value = 0;
        m_Variables["desiredSlotIndex"].Value = 0;
        m_Variables["disableFrequencyCompensation"].Value = false;
        m_Variables["disablePhaseCompensation"].Value = false;
        m_Variables["enableDemodOnlyMode"].Value = false;
        m_Variables["enableMultiChannelTimingCompensation"].Value = false;
        m_Variables["enableOneXEVDVFeatures"].Value = false;
        m_Variables["enableIS95Features"].Value = true;
        m_Variables["estimateIQImpairments"].Value = false;
        m_Variables["evmIncludingIQOffset"].Value = true;
        m_Variables["iqVectorRatio"].Value = 1.0f;
        m_Variables["leastSignificantBitFirst"].Value = false;
        m_Variables["MaximumCodeLevelDownlink"].Value = 7;
        m_Variables["MaximumCodeLevelUplink"].Value = 5;
        m_Variables["minimumCodeLevelDownlink"].Value = 2;
        m_Variables["minimumCodeLevelUplink"].Value = 1;
        m_Variables["modFormatIDMode"].Value = Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO;
        m_Variables["modFormatUserEntryV"].Value = floatTemp;
        m_Variables["modFormatIDModeChannel"].Value = Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO;
        m_Variables["pnOffset"].Value = 0;
        m_Variables["qofFunction"].Value = 0;
        m_Variables["samplingFrequency"].Value = 7.5e6;
        m_Variables["signalChipRate"].Value = (float)1.2288e6;
        m_Variables["spectralInversion"].Value = true;
        m_Variables["stateCodeWordBitV"].Value = boolTemp;
        m_Variables["stateCodeWordBitVCwl"].Value = 2; 
        m_Variables["longCodeMaskBitV"].Value = boolTemp;
        m_Variables["syncModeSelectionDownlink"].Value = Cdma2kDemodCommon.NextBopSyncModeDownlinkType.PICH; 
        m_Variables["totalNumSlots"].Value = 5;
        m_Variables["useClientCodeWords"].Value = false;
        m_Variables["useMultiChannelEstimator"].Value = false;

        // Bebop Results
        m_Variables["activeChannelListV"].Value = initArraySegF;
        m_Variables["burstedChannelFlag"].Value = false;
        m_Variables["burstedChannelFlagI"].Value = false;
        m_Variables["burstedChannelFlagQ"].Value = false;
        m_Variables["ChannelAnalysisDemodulatedSymbolBVCwl"].Value = 2;
        m_Variables["channelAnalysisModFormat"].Value = Cdma2kDemodCommon.NextBopModFormatType.QPSK;
        m_Variables["firstPcgIndex"].Value = 0;
        m_Variables["normalizedCDEV"].Value = initArraySegF;
        m_Variables["normalizedCDPV"].Value = initArraySegF;
        m_Variables["numActiveChannels"].Value = 0;
        m_Variables["symbolPeakEVM"].Value = 0.0;
        m_Variables["symbolPowerOnOffBV"].Value = boolTemp;
        m_Variables["symbolPowerOnOffBVCwl"].Value = 2;
        m_Variables["symbolRmsEVM"].Value = 0.0;
        m_Variables["symbolRmsMagnitudeError"].Value = 0.0;
        m_Variables["symbolRmsPhaseError"].Value = 0.0;
        m_Variables["timeOffset"].Value = 0.0;
        m_Variables["totalPowerInThisSlotInDBm"].Value = 0.0f;
        m_Variables["unnormalizedCDEV"].Value = initArraySegF;
        m_Variables["unnormalizedCDPV"].Value = initArraySegF;
        }

        public void SetAnalysisMode(string analysisMode)
        {
          // The strings are compared exactly and case-sensitively; any other value, null included,
          // selects NEXTBOP_CDM.
          if(analysisMode == "CompositeAnalysis")
          {
            BebopInterface.setMeasurement("NEXTBOP_CDE");
          }
            
          else if(analysisMode == "ChannelAnalysis")
          {
            BebopInterface.setMeasurement("NEXTBOP_CAU");
          }

          else
            BebopInterface.setMeasurement("NEXTBOP_CDM");   // signal analyzer capability
        }


        /// <summary>
        /// this method applies the composite analysis parameters to the code domain
        /// </summary>
        public void ApplyCompositeAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysis", 
                "BebopCdpCdma2kHandler");
            // In this function, we apply the new values of the m_parameterData(CDE) in bebop interface
            // before the time when signalAnalysis() been called.
            // We download those arrays to bebop and fill parameters in those arrays with corresponding settings. 
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            // The fetched table is then overwritten key by key, so any entries not set below keep
            // the values that getParameterData returned.
            m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);
       
            // If this is forward link
            int minimumCodeLevel;
            // Any value other than cdma2kDownlink, including cdma2kUplink, takes the reverse-link
            // branch.
            if(RadioLink == "cdma2kDownlink")
            {
                m_parameterDataCde["enableOneXEVDVFeatures"]
                                                                    = EnableOneXEVDVFeatures;
                m_parameterDataCde["enableIS95Features"]
                                                                    = m_Variables["enableIS95Features"].Value;
                m_parameterDataCde["syncModeSelection"]
                                                                    = m_Variables["syncModeSelectionDownlink"].Value;
                minimumCodeLevel = (int)m_Variables["minimumCodeLevelDownlink"].Value;
                m_parameterDataCde["minimumCodeLevel"]
                                                                    = minimumCodeLevel;
                m_parameterDataCde["qofFunction"]
                                                                    = m_Variables["qofFunction"].Value;
                m_parameterDataCde["maximumCodeLevel"]
                                                            = m_Variables["MaximumCodeLevelDownlink"].Value;
            }
            else // Reverse link
            {
                // This branch casts the c2kUplinkLongCodeMask entry to ManagedBitVector, so
                // getParameterData must have supplied one under that key.
                minimumCodeLevel = (int)m_Variables["minimumCodeLevelUplink"].Value;
                m_parameterDataCde["minimumCodeLevel"]
                                                                    = minimumCodeLevel;
                ((ManagedBitVector)m_parameterDataCde["c2kUplinkLongCodeMask"])
                                                                    .Data = m_Variables["longCodeMaskBitV"].Value;
                m_parameterDataCde["maximumCodeLevel"]
                                                              = m_Variables["MaximumCodeLevelUplink"].Value;
            }

            m_parameterDataCde["activeIDMode"]
                                                            = m_Variables["activeIDMode"].Value;
            // Composite analysis always sends 0 here, whatever ModFormatIDMode holds.
            m_parameterDataCde["modFormatIDMode"]
                                                            = 0;
            m_parameterDataCde["activeIDPowerThresholdInDB"]
                                            = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_parameterDataCde["alpha"]
                                                            = m_Variables["alpha"].Value;
            m_parameterDataCde["skipRxFilter"]
                                                            = m_Variables["skipRxFilter"].Value;
            m_parameterDataCde["codeLevelForPkCDE"]
                                                            = m_Variables["codeLevelForPkCDE"].Value;
            m_parameterDataCde["enableMultiChannelTimingCompensation"]
                                                            = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_parameterDataCde["evmIncludingIQOffset"]
                                                            = m_Variables["evmIncludingIQOffset"].Value;
            m_parameterDataCde["samplingFrequency"]
                                                            = m_Variables["samplingFrequency"].Value;
            m_parameterDataCde["signalChipRate"] 
                                                            = m_Variables["signalChipRate"].Value;
            m_parameterDataCde["spectralInversion"]
                                                            = m_Variables["spectralInversion"].Value;
            m_parameterDataCde["totalNumSlots"]
                                                            = (int)m_Variables["totalNumSlots"].Value;
            m_parameterDataCde["useMultiChannelEstimator"]
                                                            = m_Variables["useMultiChannelEstimator"].Value;
            m_parameterDataCde["pnOffset"]
                  = m_Variables["pnOffset"].Value;

            // Perform the setting
            m_noError = BebopInterface.setParameterData(m_parameterDataCde);
            // setParameterData runs before init, so init sees the updated table. The ExecuteTask
            // methods call SetAnalysisMode before this method.
            m_noError = BebopInterface.init();
        }

        public string ConvertToBebopIQPartString(string iqPart)
        {
          string bebopIQPart;
          // For example, I_PART gives BEBOP_I. Any value that is neither I_PART nor Q_PART, null
          // included, gives BEBOP_IQ.
          if (iqPart == "I_PART") bebopIQPart = "BEBOP_I";
          else if (iqPart == "Q_PART") bebopIQPart = "BEBOP_Q";
          else bebopIQPart = "BEBOP_IQ";

          return bebopIQPart;
        }

        /// <summary>
        /// this method applies the channel analysis parameters
        /// </summary>
        public void ApplyChannelAnalysis()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyChannelAnalysis",
                "BebopCdpCdma2kHandler");
            // In this fuction, we apply the new values of the m_parameterData in bebop interface
            // before the time when signalAnalysis() been called.
            // We download those arrays to bebop and fill parameters in those arrays with corresponding settings. 
            m_noError = BebopInterface.getHWSetupData(m_hwSetupData, true);
            // Same fetch-edit-send pattern as ApplyCompositeAnalysis, but applied to the CAU
            // table.
            m_noError = BebopInterface.getParameterData(m_parameterDataCau, true);
            int minimumCodeLevel;
            int minimumCodeLevelUplink;

            // Both minimum levels are read here, and the link branch below decides which one is
            // sent.
            minimumCodeLevel = (int)m_Variables["minimumCodeLevelDownlink"].Value;
            minimumCodeLevelUplink = (int)m_Variables["minimumCodeLevelUplink"].Value;

            if(RadioLink == "cdma2kDownlink")
            {
                m_parameterDataCau["enableOneXEVDVFeatures"]
                                                                    = m_Variables["enableOneXEVDVFeatures"].Value;
                m_parameterDataCau["enableIS95Features"]
                                                                    = m_Variables["enableIS95Features"].Value;
                m_parameterDataCau["minimumCodeLevel"]
                                                                    = minimumCodeLevel;
                m_parameterDataCau["syncModeSelection"]
                                                                    = m_Variables["syncModeSelectionDownlink"].Value;
                m_parameterDataCau["maximumCodeLevel"]
                                                            = m_Variables["MaximumCodeLevelDownlink"].Value;
            }
            else
            {
                // The IQ part is sent only when the link is not cdma2kDownlink.
                m_parameterDataCau["demodAnalysisIQPart"]
                    = ConvertToBebopIQPartString(
                    (string)m_Variables["demodAnalysisIQPart"].Value);
                m_parameterDataCau["minimumCodeLevel"]
                                                                    = minimumCodeLevelUplink;
                ((ManagedBitVector)m_parameterDataCau["c2kUplinkLongCodeMask"])
                .Data = m_Variables["longCodeMaskBitV"].Value;
                m_parameterDataCau["maximumCodeLevel"]
                                                              = m_Variables["MaximumCodeLevelUplink"].Value;
            }

            m_parameterDataCau["pnOffset"]
                  = m_Variables["pnOffset"].Value;

            int codeLevel = (int)m_Variables["demodAnalysisCodeLevel"].Value;
            int codeIndex = (int)m_Variables["demodAnalysisCodeIndex"].Value;
            // Clipping changes only what is sent. With level 7 and index 40 on cdma2kUplink, the
            // table gets 5 and 31 while the properties keep 7 and 40. This test matches
            // cdma2kUplink exactly, whereas the branch above covers every non-downlink value.
            if(RadioLink == "cdma2kUplink")
            {
                if (codeLevel > 5) codeLevel = 5;  // Clip this to uplink range
                if (codeIndex > 31) codeIndex = 31;  // Clip this to uplink range
            }

            m_parameterDataCau["demodAnalysisCodeLevel"]
                                                             = codeLevel;
            m_parameterDataCau["demodAnalysisCodeIndex"]
                                                             = codeIndex;
            m_parameterDataCau["demodAnalysisPCGInterval"]
                                            = m_Variables["demodAnalysisPCGInterval"].Value;
            m_parameterDataCau["demodAnalysisPCGOffset"]
                                            = m_Variables["demodAnalysisPCGOffset"].Value;
            // Unlike composite analysis, channel analysis takes its format mode from
            // ModFormatIDModeChannel.
            int modFormatIDModeChannel = (int)m_Variables["modFormatIDModeChannel"].Value;
            m_parameterDataCau["modFormatIDMode"]
                                                            = modFormatIDModeChannel;
            m_parameterDataCau["totalNumSlots"]
                                                            = (int)m_Variables["totalNumSlots"].Value;
            // Perform the setting
            m_noError = BebopInterface.setParameterData(m_parameterDataCau);
            // init follows setParameterData, so the channel settings apply to the next go() in
            // ChannelAnalysis.
            m_noError = BebopInterface.init();
        }
    #region disposal
    protected override void Dispose(bool disposing)
    {
        // The thread is disposed only on explicit disposal, but the reference is dropped in both
        // cases.
        if (disposing)
        {
            if (m_thread != null)
            {
                m_thread.Dispose();
            }
        }
        m_thread = null;
        base.Dispose(disposing);        // dispose the base object handler
    }
    #endregion
    #endregion

    #region ExecuteTask
    public void ExecuteTask()
    {
    // Registered as the Execute event and run inline by Execute in synchronous mode; its body only
    // writes its begin and end trace lines.
    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin",
      "BebopCdpCdma2kHandler");
      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End",
          "BebopCdpCdma2kHandler");

    }

    public void ExecuteTaskCdpMeasure()
    {
      // Configures composite analysis, loads the capture and runs every slot, then configures
      // channel analysis and runs it once. No abort check sits between the steps, so OnCompleted
      // still runs after an early return from either analysis.
      SetAnalysisMode("CompositeAnalysis");
      ApplyCompositeAnalysis();

      CompositeAnalysis(true);

      SetAnalysisMode("ChannelAnalysis");
      ApplyChannelAnalysis();

      ChannelAnalysis();
      OnCompleted();                  //we are done here 
    }

    public void ExecuteTaskCdpUpdate()
    {
      // Same sequence as ExecuteTaskCdpMeasure, except that CompositeAnalysis gets false, so no
      // setInputData is made for the capture.
      SetAnalysisMode("CompositeAnalysis");
      ApplyCompositeAnalysis();

      CompositeAnalysis(false);

      SetAnalysisMode("ChannelAnalysis");
      ApplyChannelAnalysis();

      ChannelAnalysis();
      OnCompleted();                  //we are done here 
    }

    public void ExecuteTaskChannelUpdate()
    {
      // Runs no composite pass and sets no input, so channel analysis works from the interface's
      // current state and the per-slot traces are not refreshed.
      SetAnalysisMode("ChannelAnalysis");
      ApplyChannelAnalysis();

      ChannelAnalysis();
      OnCompleted();                  //we are done here 
    }

    public void ExecuteTaskChannelAndSlotOffsetUpdate()
    {
      // Republishes the slot traces for the current DemodAnalysisPCGOffset from the stored slot
      // tables, without rerunning composite analysis, and then reruns channel analysis.
      TakeTracesBySlotOffset(DemodAnalysisPCGOffset);

      SetAnalysisMode("ChannelAnalysis");
      ApplyChannelAnalysis();

      ChannelAnalysis();
      OnCompleted();                  //we are done here 
    }

    public void ExecuteTaskSlotOffsetUpdate()
    {
      // Only republishes stored slot traces and does not call OnCompleted.
      TakeTracesBySlotOffset(DemodAnalysisPCGOffset);
    }

    public void ExecuteTaskCompositeAnalysis()
    {
      // Runs composite analysis only; the channel results keep their previous values.
      SetAnalysisMode("CompositeAnalysis");
      ApplyCompositeAnalysis();
      CompositeAnalysis(true);
      OnCompleted(); 
    }

    public virtual void SetInputData()
    {
      // Performs the same loading step as CompositeAnalysis(true). Data must hold an
      // ArraySegmentEx<float>, since a null result from the as-cast fails when Length is read.
      ArraySegmentEx<float> arraySegmentEx = m_Variables["Data"].Value as ArraySegmentEx<float>;
      int length = arraySegmentEx.Length;                                       // number of complex data pairs
      m_inputDataVector.Data = arraySegmentEx;
      m_inputDataVector.Type = "Complex";
      m_inputDataVector.Length = length;                                    // amount of data actually in arraysegement
      object obj = m_inputDataVector;
      m_noError = BebopInterface.setInputData("variableSampledV", obj);
    }

    public virtual void CompositeAnalysis(bool IsCaptureDataChanged)
    {
        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis Begin",
      "BebopCdpCdma2kHandler");

      // Worked case: with totalNumSlots 5 and offset 2, go() runs five times with evmSlotIndex 0
      // to 4. Errors fill entries 0 to 4 and outputs fill slot tables 0 to 4. Slot 2's traces and
      // slot 0's descrambledChipV are then published.
      int numSlots = (int)m_Variables["totalNumSlots"].Value;
      
      //  Just do this once if CaptureData is not changed
      if(IsCaptureDataChanged)
      {
        // The same ManagedVector instance is reused on every call; only its Data, Type and Length
        // change.
        ArraySegmentEx<float> arraySegmentEx = m_Variables["Data"].Value as ArraySegmentEx<float>;
        int length = arraySegmentEx.Length;                                       // number of complex data pairs
        m_inputDataVector.Data = arraySegmentEx;
        m_inputDataVector.Type =  "Complex";
        int length_raw = (int)m_Variables["AcquisitionPoints"].Value;
        m_inputDataVector.Length = length;                                    // amount of data actually in arraysegement
        object obj = m_inputDataVector;
        m_noError = BebopInterface.setInputData("variableSampledV", obj);
      }
      // Loop over the number of slots of capture data for Composite analysis
      // Reason to loop over all slots in one capture record is that provides faster updates to mipi displays
      for (int slot = 0; slot < numSlots; slot++)
      {
        // Skip synchronization after the first slot, because synchronization is performed on the first slot to determine frame offsets
        if(slot == 0)
          m_noError = BebopInterface.setInputData("skipSynchronization", false);
        else
          m_noError = BebopInterface.setInputData("skipSynchronization", true);

        // Select the desired slot 
        m_noError = BebopInterface.setInputData("evmSlotIndex", slot);
        // reportError is read straight after go() and before the abort check, so an aborted slot
        // still records its error code.
        BebopInterface.go();
        m_errorCompositeAnalysisInSlot[slot] = BebopInterface.reportError();

        // An abort returns before this slot's output is read, so this slot's table and later ones
        // keep their previous contents, and nothing is republished.
        if(m_aborted) return;

        // Output goes into this slot's table, whose ManagedVectors wrap this slot's segments.
        m_noError = BebopInterface.getOutputData((Hashtable)(m_outputDataSlot[slot]), false);
      }

      // Order matters here. TakeTracesBySlotOffset copies every key of the chosen slot first.
      // RestoreTracesCaptureThrough then sets descrambledChipV from slot 0, so with a nonzero
      // offset the capture-length trace still comes from slot 0.
      TakeTracesBySlotOffset(DemodAnalysisPCGOffset);
      RestoreTracesCaptureThrough((Hashtable)(m_outputDataSlot[0]));

      Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis End",
      "BebopCdpCdma2kHandler");
    }

    public void ChannelAnalysis()
    {
        // Runs the channel measurement configured by ApplyChannelAnalysis once, then converts the
        // bits and copies each trace and scalar from m_outputDataCau into m_Variables by key.
        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskChannelAnalysisUpdate Begin",
      "BebopCdpCdma2kHandler");

        BebopInterface.go();
        m_errorChannelAnalysis = BebopInterface.reportError();

        // On abort, m_Variables keeps the previous channel results and the output table is not
        // read.
        if(m_aborted) return;

        m_noError = BebopInterface.getOutputData(m_outputDataCau, false);

        // The conversion runs before the copies and writes into the segment held by the
        // channelAnalysisDemodulatedSymbolBV entry.
        PutBebopBitVectorIntoArraySegment("channelAnalysisDemodulatedSymbolBV", m_outputDataCau,
          "channelAnalysisDemodulatedSymbolBV");

        // Each trace entry now refers to whatever Data its ManagedVector holds after
        // getOutputData, rather than to a copy.
        m_Variables["symbolEVMV"].Value =
          ((ManagedVector)(m_outputDataCau["symbolEVMV"])).Data;
        m_Variables["symbolMagnitudeErrorV"].Value =
          ((ManagedVector)(m_outputDataCau["symbolMagnitudeErrorV"])).Data;
        m_Variables["symbolPhaseErrorV"].Value =
          ((ManagedVector)(m_outputDataCau["symbolPhaseErrorV"])).Data;
        m_Variables["channelAnalysisDespreadSymbolPowerV"].Value =
          ((ManagedVector)(m_outputDataCau["channelAnalysisDespreadSymbolPowerV"])).Data;
        m_Variables["symbolDecisionPointV"].Value =
          ((ManagedVector)(m_outputDataCau["symbolDecisionPointV"])).Data;
        m_Variables["symbolReferenceV"].Value =
          ((ManagedVector)(m_outputDataCau["symbolReferenceV"])).Data;
        m_Variables["symbolErrorV"].Value =
          ((ManagedVector)(m_outputDataCau["symbolErrorV"])).Data;
        m_Variables["channelAnalysisDespreadSymbolV"].Value =
          ((ManagedVector)(m_outputDataCau["channelAnalysisDespreadSymbolV"])).Data;

        // The cast needs a ManagedBitVector under this key, which ConstructOutputDataCau placed
        // there.
        m_Variables["ChannelAnalysisDemodulatedSymbolBVCwl"].Value =
          ((ManagedBitVector)m_outputDataCau["channelAnalysisDemodulatedSymbolBV"]).CodeWordLength;
        m_Variables["channelAnalysisModFormat"].Value =
          m_outputDataCau["channelAnalysisModFormat"];
        m_Variables["symbolPeakEVM"].Value =
          m_outputDataCau["symbolPeakEVM"];
        m_Variables["symbolRmsEVM"].Value =
          m_outputDataCau["symbolRmsEVM"];
        m_Variables["symbolRmsMagnitudeError"].Value =
          m_outputDataCau["symbolRmsMagnitudeError"];
        m_Variables["symbolRmsPhaseError"].Value =
          m_outputDataCau["symbolRmsPhaseError"];

        Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskChannelAnalysis End",
       "BebopCdpCdma2kHandler");
    }

    private void PutBebopBitVectorIntoArraySegment(string variableKey, Hashtable m_outputData, string bebopString)
    {
      // Example: a 70000-element bool[] and a segment with MaxLength 60000 give 60000 floats, 1.0f
      // for true and 0.0f for false. A missing entry, a non-ManagedBitVector, or data that is not
      // bool[] empties the segment.
      ArraySegmentEx<float> outputSegment = m_Variables[variableKey].Value as ArraySegmentEx<float>;
      // If the variable does not hold an ArraySegmentEx<float>, it is left alone and nothing else
      // happens.
      if(outputSegment == null) return;

      if (m_outputData[bebopString] != null &&
        m_outputData[bebopString] is ManagedBitVector)
      {
        object bitData = ((ManagedBitVector)m_outputData[bebopString]).Data;
        if (bitData is bool[])
        {
          bool[] boolArray = bitData as bool[];
          int boolArrayLength = boolArray.Length;
          // The output is truncated to the segment's capacity rather than grown beyond it.
          if (boolArrayLength > outputSegment.MaxLength) boolArrayLength = outputSegment.MaxLength;
          outputSegment.Resize(boolArrayLength);
          for (int i = 0; i < boolArrayLength; i++)
          {
            if (boolArray[i] == true) outputSegment[i] = 1.0f;
            else outputSegment[i] = 0.0f;
          }
          return;
        }
        else // some kind of error
        {
          outputSegment.Resize(0);
          return;
        }
      }
      else // some kind of error
      {
        outputSegment.Resize(0);
        return;
      }
    }
    #endregion

    #region  trace put away
    public void SetupTask()
        {
            // Called from Setup, which clears m_aborted again right after this call.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup",
      "BebopCdpCdma2kHandler");
            m_aborted = false;
        }

    private void RestoreTracesCaptureThrough(Hashtable bebopResults)
    {
        // Needs slot 0's table to be built by AddElementsOutputData, because only that table
        // contains descrambledChipV.
        m_Variables["descrambledChipV"].Value = ((ManagedVector)bebopResults["descrambledChipV"]).Data;
    }

    private void TakeTracesBySlotOffset(int slotOffset)
    {
      // slotOffset indexes m_outputDataSlot, so it must be 0 to 31, and every key in the slot
      // table must also exist in m_Variables. A table left empty by CreateOutputDataTable
      // publishes nothing.
      Hashtable slotResults = m_outputDataSlot[slotOffset] as Hashtable;
      foreach (string key in slotResults.Keys)
      {
        // The type test is exact, so a subclass of ManagedVector or ManagedBitVector falls through
        // to the plain-value branch.
        if (slotResults[key].GetType() == typeof(ManagedVector))
        {
          m_Variables[key].Value = ((ManagedVector)slotResults[key]).Data;
        }
        else if (slotResults[key].GetType() == typeof(ManagedBitVector))
        {
          // A bit vector publishes its Data object; any other value is stored as it is.
          m_Variables[key].Value = ((ManagedBitVector)slotResults[key]).Data;
        }
        else
        {
          m_Variables[key].Value = slotResults[key];
        }
      }
    }
    #endregion

    #endregion
    }
}
