/*
 * Runs a code-domain power measurement for cdma2000 signals by passing acquired or supplied IQ
 * samples to a Bebop handler and turning its output into trace and scalar results. Parameters,
 * results and I/O settings live as keys in the shared m_Variables set and are exposed as typed
 * properties. Initialize builds the handler, output keys and key couplings, Setup sizes the
 * acquisition, and Execute either starts a full acquire-and-demodulate pass or re-runs only the
 * stages whose parameters changed. A snapshot of the parameters used by the last run decides which
 * stage to redo. CalcResultsCdpCdma2k computes the final results once the handler completes.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using Keysight.NativeMemory.Arrays;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Measurement engine registered under the attribute's name. Each public parameter and result
    /// is a typed view of one key in m_Variables, so a getter's cast must match the type stored
    /// under that key. Otherwise reading the property throws InvalidCastException.
    /// </summary>
    [MacEngineAttribute("CdpCdma2k Measurement Class", "Measurement")]
    public class CdpCdma2k : MacIQMeasBase
    {
        /// <summary>
        /// Demodulation handler. Initialize creates it once from BebopServer, and Dispose detaches,
        /// disables and disposes it. Enabled, Setup, abort, measurement and post-processing all
        /// call through it.
        /// </summary>
        BebopCdpCdma2kHandler m_Bebop = null;
        /// <summary>
        /// Kept so the same delegate can be detached in a later construction-mode Initialize and in
        /// Dispose. A freshly created delegate would not match the attached one and could not
        /// remove it.
        /// </summary>
        EventHandler m_BebopCompletedEventHandler = null;
        /// <summary>
        /// Serializes the resource switch in the Enabled setter, the abort-flag reset in Setup and
        /// the work done in Execute. This keeps buffers and the snapshot from being reset while a
        /// post-process pass runs.
        /// </summary>
        private object m_lock = new Object();
        /// <summary>
        /// Sets the default link, builds the last-executed snapshot and the 32 per-slot result
        /// sets, and registers the BebopDone thread method. The handler, output keys and couplings
        /// do not exist yet, so Initialize has to run before Enabled, Setup or Execute are used.
        /// </summary>
        public CdpCdma2k() : base()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MacCdpCdma2k", "MacCdpCdma2k");

            // Downlink is the default. Only the exact string cdma2kUplink turns on the
            // demod-analysis clamps in TransferParameterVariablesToBebop. Any value other than
            // cdma2kDownlink selects the uplink base code level and the IQ-part comparison in the
            // change checks.
            m_radioLink = "cdma2kDownlink";

            // Initialize variables.
            ConstructLastExecutedParameterVariables();
            ConstructSlottedTraces();

            // Relations.
            ConstructThreadRelations();
        }

        #region Properties
        // Cdp Cdma2k parameters
        private string m_radioLink;
        [Category("CdpCdma2k Parameters")]
        public string RadioLink { get { return m_radioLink; } set { m_radioLink = value; } }

        /// <summary>
        /// With CONSTRUCTION, Initialize runs base initialization, attaches the completion handler,
        /// adds the output keys and creates the calc environment. Any other mode skips those steps
        /// and only reinitializes the handler, measurement settings, parameters and couplings, then
        /// resets the scalar results.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public Cdma2kDemodCommon.InitializeModeType InitializeMode { get { return (Cdma2kDemodCommon.InitializeModeType)m_Variables["InitializeMode"].Value; } set { m_Variables["InitializeMode"].Value = value; } }

        /// <summary>
        /// DEMOD_RESTARTING makes Execute signal a new acquisition and lets CalculatingResults
        /// raise Completed. Any other mode makes Execute re-run only the changed analysis stages,
        /// synchronously, on data the handler already holds; in that mode no Completed is raised.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public Cdma2kDemodCommon.DemodExecutionModeType DemodExecutionMode { get { return (Cdma2kDemodCommon.DemodExecutionModeType)m_Variables["DemodExecutionMode"].Value; } set { m_Variables["DemodExecutionMode"].Value = value; } }
        /// <summary>
        /// Added by ConstructVariables with a default of 50.0 under the key StdImpedanceForBBIQ,
        /// which differs in case from the property name.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public double StdImpedanceForBbiq { get { return (double)m_Variables["StdImpedanceForBBIQ"].Value; } set { m_Variables["StdImpedanceForBBIQ"].Value = value; } }
        /// <summary>
        /// Reads the key FrameTrigOffsetOnce, which is spelled differently from the property, so
        /// direct lookups in m_Variables must use that key.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public double FrameTriggerOffsetOnce { get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; } set { m_Variables["FrameTrigOffsetOnce"].Value = value; } }

        /// <summary>
        /// The three Physics properties read keys named with a DataSource prefix rather than
        /// Physics, so those key names are the ones to use in m_Variables.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.SimulationType PhysicsSimulationType { get { return (Agilent.SA.MAC.PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value; } set { m_Variables["DataSourceSimulationType"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public Agilent.SA.MAC.PhysicsEnums.LocationType PhysicsLocationType { get { return (Agilent.SA.MAC.PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value; } set { m_Variables["DataSourceLocationType"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public string PhysicsSourceLocation { get { return (string)m_Variables["DataSourceLocation"].Value; } set { m_Variables["DataSourceLocation"].Value = value; } }

        [Category("CdpCdma2k Parameters")]
        public double RfGain { get { return (double)m_Variables["RFGain"].Value; } set { m_Variables["RFGain"].Value = value; } }

        [Category("CdpCdma2k Parameters")]
        public Cdma2kDemodCommon.NextBopModFormatType ModFormatUserEntryValue { get { return (Cdma2kDemodCommon.NextBopModFormatType)m_Variables["ModFormatUserEntryValue"].Value; } set { m_Variables["ModFormatUserEntryValue"].Value = value; } }

        /// <summary>
        /// Defaults to a one-element array. In the snapshot this key keeps its own array, and
        /// CopyVariables writes into that array element by element instead of replacing it.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public float[] ActiveFlagUserEntryV { get { return (float[])m_Variables["activeFlagUserEntryV"].Value; } set { m_Variables["activeFlagUserEntryV"].Value = value; } }
        /// <summary>
        /// Stored as an ActiveIDModeType enum value by ConstructVariables but read back as int. Any
        /// change forces composite re-analysis. When the value is USER_ENTERED, the power threshold
        /// is compared as well.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int ActiveIDMode { get { return (int)m_Variables["activeIDMode"].Value; } set { m_Variables["activeIDMode"].Value = value; } }
        /// <summary>
        /// A change counts toward composite re-analysis only while ActiveIDMode is USER_ENTERED. In
        /// every mode the value is still sent to the handler on each transfer.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public float ActiveIDPowerThresholdInDB { get { return (float)m_Variables["activeIDPowerThresholdInDB"].Value; } set { m_Variables["activeIDPowerThresholdInDB"].Value = value; } }
        /// <summary>
        /// Roll-off value sent to the handler on every transfer, with a default of 0.15. None of
        /// the change checks compare it.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public float Alpha { get { return (float)m_Variables["alpha"].Value; } set { m_Variables["alpha"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool SkipRxFilter { get { return (bool)m_Variables["skipRxFilter"].Value; } set { m_Variables["skipRxFilter"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int CodeLevelForPkCDE { get { return (int)m_Variables["codeLevelForPkCDE"].Value; } set { m_Variables["codeLevelForPkCDE"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int CodeWordLength { get { return (int)m_Variables["codeWordLength"].Value; } set { m_Variables["codeWordLength"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool CompensateIQImpairments { get { return (bool)m_Variables["compensateIQImpairments"].Value; } set { m_Variables["compensateIQImpairments"].Value = value; } }
        /// <summary>
        /// A change triggers channel re-analysis. On the uplink, values above 31 reach the handler
        /// as 31, while this property keeps the entered value, so later change checks still compare
        /// what the user set.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int DemodAnalysisCodeIndex { get { return (int)m_Variables["demodAnalysisCodeIndex"].Value; } set { m_Variables["demodAnalysisCodeIndex"].Value = value; } }
        /// <summary>
        /// Default 6, which TransferParameterVariablesToBebop sends as 5 when the link is the
        /// uplink string. The property keeps 6. A change triggers channel re-analysis on either
        /// link.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int DemodAnalysisCodeLevel { get { return (int)m_Variables["demodAnalysisCodeLevel"].Value; } set { m_Variables["demodAnalysisCodeLevel"].Value = value; } }
        /// <summary>
        /// Compared for channel re-analysis only when RadioLink is not the downlink string. On the
        /// downlink a change is sent to the handler at the next transfer but selects no stage by
        /// itself.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public string DemodAnalysisIQPart { get { return (string)m_Variables["demodAnalysisIQPart"].Value; } set { m_Variables["demodAnalysisIQPart"].Value = value; } }
        /// <summary>
        /// Together with the PCG offset, this bounds post-processing. IsNotConsistentForPostProcess
        /// checks acquisition length only when offset plus interval fits within TotalNumSlots. A
        /// change here triggers channel re-analysis.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int DemodAnalysisPCGInterval { get { return (int)m_Variables["demodAnalysisPCGInterval"].Value; } set { m_Variables["demodAnalysisPCGInterval"].Value = value; } }
        /// <summary>
        /// The only parameter that upgrades channel re-analysis to the slot-offset variant, because
        /// it appears in both the channel check and the slot-offset check.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int DemodAnalysisPCGOffset { get { return (int)m_Variables["demodAnalysisPCGOffset"].Value; } set { m_Variables["demodAnalysisPCGOffset"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int DesiredSlotIndex { get { return (int)m_Variables["desiredSlotIndex"].Value; } set { m_Variables["desiredSlotIndex"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool DisableFrequencyCompensation { get { return (bool)m_Variables["disableFrequencyCompensation"].Value; } set { m_Variables["disableFrequencyCompensation"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool DisablePhaseCompensation { get { return (bool)m_Variables["disablePhaseCompensation"].Value; } set { m_Variables["disablePhaseCompensation"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool EnableDemodOnlyMode { get { return (bool)m_Variables["enableDemodOnlyMode"].Value; } set { m_Variables["enableDemodOnlyMode"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool EnableIS95Features { get { return (bool)m_Variables["enableIS95Features"].Value; } set { m_Variables["enableIS95Features"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool EnableOneXEVDVFeatures { get { return (bool)m_Variables["enableOneXEVDVFeatures"].Value; } set { m_Variables["enableOneXEVDVFeatures"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool EnableMultiChannelTimingCompensation { get { return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value; } set { m_Variables["enableMultiChannelTimingCompensation"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool EstimateIQImpairments { get { return (bool)m_Variables["estimateIQImpairments"].Value; } set { m_Variables["estimateIQImpairments"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool EvmIncludingIQOffset { get { return (bool)m_Variables["evmIncludingIQOffset"].Value; } set { m_Variables["evmIncludingIQOffset"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public float IqVectorRatio { get { return (float)m_Variables["iqVectorRatio"].Value; } set { m_Variables["iqVectorRatio"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool LeastSignificantBitFirst { get { return (bool)m_Variables["leastSignificantBitFirst"].Value; } set { m_Variables["leastSignificantBitFirst"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int MaximumCodeLevelDownlink { get { return (int)m_Variables["MaximumCodeLevelDownlink"].Value; } set { m_Variables["MaximumCodeLevelDownlink"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int MaximumCodeLevelUplink { get { return (int)m_Variables["MaximumCodeLevelUplink"].Value; } set { m_Variables["MaximumCodeLevelUplink"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int MinimumCodeLevelDownlink { get { return (int)m_Variables["minimumCodeLevelDownlink"].Value; } set { m_Variables["minimumCodeLevelDownlink"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int MinimumCodeLevelUplink { get { return (int)m_Variables["minimumCodeLevelUplink"].Value; } set { m_Variables["minimumCodeLevelUplink"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int ModFormatIDMode { get { return (int)m_Variables["modFormatIDMode"].Value; } set { m_Variables["modFormatIDMode"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public float[] ModFormatUserEntryV { get { return (float[])m_Variables["modFormatUserEntryV"].Value; } set { m_Variables["modFormatUserEntryV"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int ModFormatIDModeChannel { get { return (int)m_Variables["modFormatIDModeChannel"].Value; } set { m_Variables["modFormatIDModeChannel"].Value = value; } }
        /// <summary>
        /// A change forces full composite re-analysis of the stored data rather than a channel-only
        /// update.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int PnOffset { get { return (int)m_Variables["pnOffset"].Value; } set { m_Variables["pnOffset"].Value = value; } }
        /// <summary>
        /// A change forces full composite re-analysis, the same as a PN offset or chip rate change.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int QofFunction { get { return (int)m_Variables["qofFunction"].Value; } set { m_Variables["qofFunction"].Value = value; } }
        /// <summary>
        /// Used as the sample rate only for capture-buffer data. For acquired data, the handler's
        /// samplingFrequency comes from the measured sample interval instead, and this value is
        /// still not changed.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public double SamplingFrequency { get { return (double)m_Variables["samplingFrequency"].Value; } set { m_Variables["samplingFrequency"].Value = value; } }
        /// <summary>
        /// Divisor in every needed-points calculation. For example, 7.5e6 samples/s over 1.2288e6
        /// chips/s gives about 6.1035 samples per chip. A change forces composite re-analysis.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public float SignalChipRate { get { return (float)m_Variables["signalChipRate"].Value; } set { m_Variables["signalChipRate"].Value = value; } }
        /// <summary>
        /// Defaults to true. A change forces composite re-analysis of the stored data.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public bool SpectralInversion { get { return (bool)m_Variables["spectralInversion"].Value; } set { m_Variables["spectralInversion"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool[] StateCodeWordBitV { get { return (bool[])m_Variables["stateCodeWordBitV"].Value; } set { m_Variables["stateCodeWordBitV"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool[] LongCodeMaskBitV { get { return (bool[])m_Variables["longCodeMaskBitV"].Value; } set { m_Variables["longCodeMaskBitV"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int StateCodeWordBitVCwl { get { return (int)m_Variables["stateCodeWordBitVCwl"].Value; } set { m_Variables["stateCodeWordBitVCwl"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public int SyncModeSelectionDownlink { get { return (int)m_Variables["syncModeSelectionDownlink"].Value; } set { m_Variables["syncModeSelectionDownlink"].Value = value; } }
        /// <summary>
        /// Drives acquisition time in SetupTask and the points needed before analysis runs. For
        /// example, 5 slots mean 5 × 1536 = 7680 chips. The value is also passed to
        /// CalcResultsCdpCdma2k and compared against PCG offset plus interval.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int TotalNumSlots { get { return (int)m_Variables["totalNumSlots"].Value; } set { m_Variables["totalNumSlots"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool UseClientCodeWords { get { return (bool)m_Variables["useClientCodeWords"].Value; } set { m_Variables["useClientCodeWords"].Value = value; } }
        [Category("CdpCdma2k Parameters")]
        public bool UseMultiChannelEstimator { get { return (bool)m_Variables["useMultiChannelEstimator"].Value; } set { m_Variables["useMultiChannelEstimator"].Value = value; } }
        /// <summary>
        /// Added with the output keys, so this key exists only after a construction-mode
        /// Initialize. It is part of the snapshot but is not among the compared parameters.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public bool Composite { get { return (bool)m_Variables["Composite"].Value; } set { m_Variables["Composite"].Value = value; } }
        /// <summary>
        /// A change alone needs only recalculation of results from existing handler output, the
        /// cheapest post-process stage.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public Cdma2kDemodCommon.MeasResultsType MeasType { get { return (Cdma2kDemodCommon.MeasResultsType)m_Variables["MeasType"].Value; } set { m_Variables["MeasType"].Value = value; } }
        /// <summary>
        /// A change alone selects the calc-only stage, so the handler is not re-run.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public Cdma2kDemodCommon.CodeOrderType CodeOrder { get { return (Cdma2kDemodCommon.CodeOrderType)m_Variables["CodeOrder"].Value; } set { m_Variables["CodeOrder"].Value = value; } }
        /// <summary>
        /// Compared for the calc-only stage only when RadioLink is exactly the downlink string. The
        /// default is 6.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int BaseCodeLevelDownlink { get { return (int)m_Variables["BaseCodeLevelDownlink"].Value; } set { m_Variables["BaseCodeLevelDownlink"].Value = value; } }
        /// <summary>
        /// Compared for the calc-only stage whenever RadioLink is anything other than the downlink
        /// string. The default is 5.
        /// </summary>
        [Category("CdpCdma2k Parameters")]
        public int BaseCodeLevelUplink { get { return (int)m_Variables["BaseCodeLevelUplink"].Value; } set { m_Variables["BaseCodeLevelUplink"].Value = value; } }

        // Cdp Cdma2k results
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> ActiveChannelListV { get { return (ArraySegmentEx<float>)m_Variables["activeChannelListV"].Value; } }
        /// <summary>
        /// The result properties from here through UnnormalizedCDPV read keys that
        /// ConstructRelations couples to same-named handler keys, so they reflect the handler's
        /// latest analysis. ResetBebopTracesAndScalarResults returns most of them to neutral
        /// defaults.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public bool BurstedChannelFlag { get { return (bool)m_Variables["burstedChannelFlag"].Value; } }
        [Category("CdpCdma2k Results")]
        public bool BurstedChannelFlagI { get { return (bool)m_Variables["burstedChannelFlagI"].Value; } }
        [Category("CdpCdma2k Results")]
        public bool BurstedChannelFlagQ { get { return (bool)m_Variables["burstedChannelFlagQ"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> ChannelAnalysisDemodulatedSymbolBV { get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDemodulatedSymbolBV"].Value; } }
        [Category("CdpCdma2k Results")]
        public int ChannelAnalysisDemodulatedSymbolBVCwl { get { return (int)m_Variables["ChannelAnalysisDemodulatedSymbolBVCwl"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolPowerV { get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolPowerV"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> ChannelAnalysisDespreadSymbolV { get { return (ArraySegmentEx<float>)m_Variables["channelAnalysisDespreadSymbolV"].Value; } }
        [Category("CdpCdma2k Results")]
        public Cdma2kDemodCommon.NextBopModFormatType ChannelAnalysisModFormat { get { return (Cdma2kDemodCommon.NextBopModFormatType)m_Variables["channelAnalysisModFormat"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> DescrambledChipV { get { return (ArraySegmentEx<float>)m_Variables["descrambledChipV"].Value; } }
        [Category("CdpCdma2k Results")]
        public int FirstPcgIndex { get { return (int)m_Variables["firstPcgIndex"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> NormalizedCDEV { get { return (ArraySegmentEx<float>)m_Variables["normalizedCDEV"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> NormalizedCDPV { get { return (ArraySegmentEx<float>)m_Variables["normalizedCDPV"].Value; } }
        [Category("CdpCdma2k Results")]
        public int NumActiveChannels { get { return (int)m_Variables["numActiveChannels"].Value; } }
        [Category("CdpCdma2k Results")]
        public int PeakActiveCdeCodeIndex { get { return (int)m_Variables["peakActiveCdeCodeIndex"].Value; } }
        [Category("CdpCdma2k Results")]
        public int PeakActiveCdeCodeLevel { get { return (int)m_Variables["peakActiveCdeCodeLevel"].Value; } }
        [Category("CdpCdma2k Results")]
        public int PeakActiveCdeIQPart { get { return (int)m_Variables["peakActiveCdeIQPart"].Value; } }
        [Category("CdpCdma2k Results")]
        public float PeakActiveCdeValue { get { return (float)m_Variables["peakActiveCdeValue"].Value; } }
        [Category("CdpCdma2k Results")]
        public int PeakCdeCodeIndex { get { return (int)m_Variables["peakCdeCodeIndex"].Value; } }
        [Category("CdpCdma2k Results")]
        public int PeakCdeCodeLevel { get { return (int)m_Variables["peakCdeCodeLevel"].Value; } }
        [Category("CdpCdma2k Results")]
        public int PeakCdeIQPart { get { return (int)m_Variables["peakCdeIQPart"].Value; } }
        [Category("CdpCdma2k Results")]
        public float PeakCdeValue { get { return (float)m_Variables["peakCdeValue"].Value; } }
        [Category("CdpCdma2k Results")]
        public bool PschIsInverted { get { return (bool)m_Variables["pschIsInverted"].Value; } }
        [Category("CdpCdma2k Results")]
        public bool SschIsInverted { get { return (bool)m_Variables["sschIsInverted"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolDecisionPointV { get { return (ArraySegmentEx<float>)m_Variables["symbolDecisionPointV"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolEVMV { get { return (ArraySegmentEx<float>)m_Variables["symbolEVMV"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolErrorV { get { return (ArraySegmentEx<float>)m_Variables["symbolErrorV"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolMagnitudeErrorV { get { return (ArraySegmentEx<float>)m_Variables["symbolMagnitudeErrorV"].Value; } }
        [Category("CdpCdma2k Results")]
        public double SymbolPeakEVM { get { return (double)m_Variables["symbolPeakEVM"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorV { get { return (ArraySegmentEx<float>)m_Variables["symbolPhaseErrorV"].Value; } }
        [Category("CdpCdma2k Results")]
        public bool[] SymbolPowerOnOffBV { get { return (bool[])m_Variables["symbolPowerOnOffBV"].Value; } }
        [Category("CdpCdma2k Results")]
        public int SymbolPowerOnOffBVCwl { get { return (int)m_Variables["symbolPowerOnOffBVCwl"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolReferenceV { get { return (ArraySegmentEx<float>)m_Variables["symbolReferenceV"].Value; } }
        [Category("CdpCdma2k Results")]
        public double SymbolRmsEVM { get { return (double)m_Variables["symbolRmsEVM"].Value; } }
        [Category("CdpCdma2k Results")]
        public double SymbolRmsMagnitudeError { get { return (double)m_Variables["symbolRmsMagnitudeError"].Value; } }
        [Category("CdpCdma2k Results")]
        public double SymbolRmsPhaseError { get { return (double)m_Variables["symbolRmsPhaseError"].Value; } }
        [Category("CdpCdma2k Results")]
        public double TimeOffset { get { return (double)m_Variables["timeOffset"].Value; } }
        [Category("CdpCdma2k Results")]
        public float TotalPowerInThisSlotInDBm { get { return (float)m_Variables["totalPowerInThisSlotInDBm"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> UnnormalizedCDEV { get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDEV"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> UnnormalizedCDPV { get { return (ArraySegmentEx<float>)m_Variables["unnormalizedCDPV"].Value; } }

        // Cdp Cdma2k Errors and Warnings
        [Category("Cdma2k Demod Handler Errors And Warnings")]
        public int[] ErrorCompositeAnalysisInSlot { get { return (int[])m_Variables["ErrorCompositeAnalysisInSlot"].Value; } }
        /// <summary>
        /// The three error values are copied from the handler at the start of OnBebopDone, before
        /// results are calculated, so they belong to the same run as the results.
        /// </summary>
        [Category("Cdma2k Demod Handler Errors And Warnings")]
        public int ErrorChannelAnalysis { get { return (int)m_Variables["ErrorChannelAnalysis"].Value; } }
        [Category("Cdma2k Demod Handler Errors And Warnings")]
        public int ErrorCaptureThroughAnalysis { get { return (int)m_Variables["ErrorCaptureThroughAnalysis"].Value; } }
        /// <summary>
        /// False when the consistency check refused a post-process pass. True after a completed
        /// pass, including one that chose no stage. An aborted pass leaves the previous value in
        /// place.
        /// </summary>
        [Category("Cdma2k Demod Handler Errors And Warnings")]
        public bool IsPassOnPostProcess { get { return (bool)m_Variables["IsPassOnPostProcess"].Value; } }

        // Cdp Cdma2k 1xEV/DV Traces
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> IqRawDataVr { get { return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value; } }
        /// <summary>
        /// The plain-array traces start as a one-element array and are reset to a one-element array
        /// holding -999. An array of length one holding -999 therefore means no computed trace.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public float[] CodeDomainPowerVr { get { return (float[])m_Variables["CodeDomainPowerVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public float[] CodeDomainErrorVr { get { return (float[])m_Variables["CodeDomainErrorVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public float[] SymbolRateVr { get { return (float[])m_Variables["SymbolRateVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public float[] SymbolWidthVr { get { return (float[])m_Variables["SymbolWidthVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public float[] ActiveStateVr { get { return (float[])m_Variables["ActiveStateVr"].Value; } }
        /// <summary>
        /// Registered with the internal m_symbolEvmVr buffer in ConstructOutputVariables. Its
        /// capacity comes from OnAllocateArraySegments, and InitializeArrays sets its length back
        /// to zero.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolEvmVr { get { return (ArraySegmentEx<float>)m_Variables["SymbolEvmVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolMagErrorVr { get { return (ArraySegmentEx<float>)m_Variables["SymbolMagErrorVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorVr { get { return (ArraySegmentEx<float>)m_Variables["SymbolPhaseErrorVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> CorrectedIqVr { get { return (ArraySegmentEx<float>)m_Variables["CorrectedIqVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> CorrectedIqDispVr { get { return (ArraySegmentEx<float>)m_Variables["CorrectedIqDispVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> SymbolPowerVr { get { return (ArraySegmentEx<float>)m_Variables["SymbolPowerVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double[] SymbolPowerDispVr { get { return (double[])m_Variables["SymbolPowerDispVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> ChipPowerVr { get { return (ArraySegmentEx<float>)m_Variables["ChipPowerVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> DemodBitsAllVr { get { return (ArraySegmentEx<float>)m_Variables["DemodBitsAllVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> DemodBitsVr { get { return (ArraySegmentEx<float>)m_Variables["DemodBitsVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public ArraySegmentEx<float> DemodBitsIorQVr { get { return (ArraySegmentEx<float>)m_Variables["DemodBitsIorQVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public float[] DemodBitsPackedVr { get { return (float[])m_Variables["DemodBitsPackedVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public float[] ModSchemeSlotVr { get { return (float[])m_Variables["ModSchemeSlotVr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double TimeOffsetSr { get { return (double)m_Variables["TimeOffsetSr"].Value; } }
        /// <summary>
        /// Counts IQ points for acquired data but holds the full two-sided buffer length for
        /// capture-buffer data, so its meaning depends on DataSource. The value is 0 after a reset.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public int ActualAcquisitionPointsSr { get { return (int)m_Variables["ActualAcquisitionPointsSr"].Value; } }
        /// <summary>
        /// Set to 1 / SampleInterval of the last acquisition, or to SamplingFrequency for
        /// capture-buffer data. It reads -999 after a reset and feeds the post-process consistency
        /// check.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public double SampleRateSr { get { return (double)m_Variables["SampleRateSr"].Value; } }
        /// <summary>
        /// Filled only after an input acquisition, from the acquisition handler's actual IF
        /// bandwidth. Capture-buffer runs leave it unchanged, and a reset sets it to 0.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public double IFBWSr { get { return (double)m_Variables["IFBWSr"].Value; } }
        /// <summary>
        /// Unlike the other results, this one is writable and grouped under a different category.
        /// After each input acquisition it is overwritten with the acquisition handler's
        /// TriggerInterpolatorTime.
        /// </summary>
        [Category("Cdma2k ModAcc Results")]
        public double TriggerInterpolatorTimeSr { get { return (double)m_Variables["TriggerInterpolatorTimeSr"].Value; } set { m_Variables["TriggerInterpolatorTimeSr"].Value = value; } }
        [Category("CdpCdma2k Results")]
        public double SymbolEvmRmsSr { get { return (double)m_Variables["SymbolEvmRmsSr"].Value; } }
        /// <summary>
        /// Reads the key SymboEvmPeakSr, the spelling used where the key is added and reset. Any
        /// new code that writes this result must use that same key.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public double SymbolEvmPeakSr { get { return (double)m_Variables["SymboEvmPeakSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double SymbolMagErrorSr { get { return (double)m_Variables["SymbolMagErrorSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double SymbolPhaseErrorSr { get { return (double)m_Variables["SymbolPhaseErrorSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double TotalPowerByChipSr { get { return (double)m_Variables["TotalPowerByChipSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double AvgChanPowerSr { get { return (double)m_Variables["AvgChanPowerSr"].Value; } }
        /// <summary>
        /// With baseband input active, re-references the stored power from 50 Ω to the actual input
        /// impedance Z by subtracting 10·log10(Z/50) dB. For example, Z = 100 Ω subtracts about
        /// 3.01 dB and Z = 25 Ω adds about 3.01 dB. RF input returns the stored value unchanged.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public double TotalPowerByCdpSr { get 
	    {
		double dbm = 0.0;
		dbm = (double)m_Variables["TotalPowerByCdpSr"].Value;
		if(ActiveInput.BasebandIsActive)
		{
			double actualZinBBIQInput = ActiveInput.BasebandReferenceImpedance;
			// An impedance of exactly 50.0 skips the logarithm, which gives the same result as
			// subtracting 0 dB.
			if(actualZinBBIQInput != 50.0)
			{
				dbm -= 10 * System.Math.Log10(actualZinBBIQInput/50.0);
			}
		}
		return dbm;
	    } }

        // Cdp Cdma2k Power Scalar Results
        [Category("CdpCdma2k Results")]
        public double TotalActivePowerSr { get { return (double)m_Variables["TotalActivePowerSr"].Value; } }
        /// <summary>
        /// The power scalars from here down start at -999 and return to -999 whenever
        /// ResetTracesAndScalarResults runs, so -999 marks a value not computed since the last
        /// reset.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public double PilotPowerSr { get { return (double)m_Variables["PilotPowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double MaxActivePowerSr { get { return (double)m_Variables["MaxActivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double AvgActivePowerSr { get { return (double)m_Variables["AvgActivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double MaxInactivePowerSr { get { return (double)m_Variables["MaxInactivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double AvgInactivePowerSr { get { return (double)m_Variables["AvgInactivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public int NumOfActiveChannelsSr { get { return (int)m_Variables["NumOfActiveChannelsSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double PSchPowerSr { get { return (double)m_Variables["PSchPowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double SSchPowerSr { get { return (double)m_Variables["SSchPowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double IChanAvgActivePowerSr { get { return (double)m_Variables["IChanAvgActivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double QChanAvgActivePowerSr { get { return (double)m_Variables["QChanAvgActivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double IChanMaxActivePowerSr { get { return (double)m_Variables["IChanMaxActivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double QChanMaxActivePowerSr { get { return (double)m_Variables["QChanMaxActivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double IChanMaxInactivePowerSr { get { return (double)m_Variables["IChanMaxInactivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double QChanMaxInactivePowerSr { get { return (double)m_Variables["QChanMaxInactivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double IChanAvgInactivePowerSr { get { return (double)m_Variables["IChanAvgInactivePowerSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double QChanAvgInactivePowerSr { get { return (double)m_Variables["QChanAvgInactivePowerSr"].Value; } }
        /// <summary>
        /// Resets to QPSK rather than to a sentinel, so a reset value cannot be told apart from a
        /// measured QPSK result by this property alone.
        /// </summary>
        [Category("CdpCdma2k Results")]
        public Cdma2kDemodCommon.DemodModSchemeType ModSchemeSr { get { return (Cdma2kDemodCommon.DemodModSchemeType)m_Variables["ModSchemeSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public int FirstSlotNumSr { get { return (int)m_Variables["FirstSlotNumSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public int FirstSlotNumChSr { get { return (int)m_Variables["FirstSlotNumChSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public double ChannelCdeSr { get { return (double)m_Variables["ChannelCdeSr"].Value; } }
        [Category("CdpCdma2k Results")]
        public int NumPilotBitsSr { get { return (int)m_Variables["NumPilotBitsSr"].Value; } }

        // Cdma2k IO Parameters
        [Category("CdpCdma2k Input/Output")]
        public Agilent.SA.MAC.CaptureBufferEnums.DataSourceType DataSource { get { return (Agilent.SA.MAC.CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; } set { m_Variables["DataSource"].Value = value; } }
        /// <summary>
        /// Each read first copies the acquisition handler's current variable table into the key and
        /// then returns it. Until the first read, the key holds the shared empty table.
        /// </summary>
        [Category("CdpCdma2k Input/Output")]
        public Hashtable IQAcquisitionTable { get { m_Variables["IQAcquisitionTable"].Value = ((Agilent.SA.MAC.Variables)(m_IQAcqHandler.Variables)).Table; return (Hashtable)m_Variables["IQAcquisitionTable"].Value; } }
        /// <summary>
        /// Not stored in m_Variables, and read only when DataSource is not Inputs. If it is null,
        /// the capture-buffer run returns at once without analysis and without raising Completed.
        /// </summary>
        [Category("CdpCdma2k Input/Output")]
        public SingleArray CaptureBuffer { get; set; }

        // Cdp Cdma2k BebopServer
        [Category("CdpCdma2k BebopServer")]
        public IBebopServer BebopServer { get { return (IBebopServer)m_Variables["BebopServer"].Value; } set { m_Variables["BebopServer"].Value = value; } }

        #endregion

        #region Data
        Variables m_LastExecutedParameters = new Variables();   // Keeps some parameters which were executed last. This is used for post process judgment.
        Variables m_PostProcessType = new Variables();  // Keep status for post process, whether post process is needed or not.
        Variables m_BebopTracesSlot = new Variables();  // Keeps the results of the Bebop engine analyzed for each slot
        /// <summary>
        /// Working state for CalcResultsCdpCdma2k. It is created on construction-mode Initialize,
        /// re-prepared by PrepareResources and ReleaseResources, given buffers in
        /// OnAllocateArraySegments, and passed to every Execute.
        /// </summary>
        Hashtable m_calcEnvironment = new Hashtable();
        /// <summary>
        /// Shared empty table. It is the initial IQAcquisitionTable value and is written to
        /// StatusBits for capture-buffer runs, where no acquisition produced status bits.
        /// </summary>
        Hashtable m_emptyTable = new Hashtable();
        #endregion

        #region Internal Traces
        ArraySegmentEx<float> m_iqRawData = new ArraySegmentEx<float>();    // Data for raw waveform.
        /// <summary>
        /// Internal trace buffers. OnAllocateArraySegments sizes them once, InitializeArrays
        /// truncates them to zero length, and ConstructOutputVariables registers them under the
        /// matching Vr keys.
        /// </summary>
        ArraySegmentEx<float> m_symbolEvmVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_symbolMagErrorVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_symbolPhaseErrorVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_symbolPowerVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_chipPowerVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_demodBitsAllVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_demodBitsVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_demodBitsIorQVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_correctedIqVr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_correctedIqDispVr = new ArraySegmentEx<float>();
        #endregion

        #region Protected Methods
        /// <summary>
        /// Adds every input parameter key with its default. The scalar defaults repeat those in
        /// ConstructLastExecutedParameterVariables, so a parameter compared by a change check
        /// should be added to both lists with the same default.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            double[] double1 = new double[1];
            float[] float1 = new float[1];
            int[] int1 = new int[1];
            bool[] bool1 = new bool[1];

            m_Variables.Add("InitializeMode", Cdma2kDemodCommon.InitializeModeType.CONSTRUCTION);
            m_Variables.Add("DemodExecutionMode", Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING);
            m_Variables.Add("StdImpedanceForBBIQ", 50.0);

            m_Variables.Add("ModFormatUserEntryValue", Cdma2kDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add("activeFlagUserEntryV", float1);
            // Mode values are stored as enum values here, while ActiveIDMode and ModFormatIDMode
            // read them back as int, which unboxing an enum to its underlying type allows.
            m_Variables.Add("activeIDMode", Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO);
            m_Variables.Add("activeIDPowerThresholdInDB", 0.0f);
            m_Variables.Add("alpha", (float)0.15);
            m_Variables.Add("skipRxFilter", false);
            m_Variables.Add("codeLevelForPkCDE", 6);
            m_Variables.Add("codeWordLength", 2);
            m_Variables.Add("compensateIQImpairments", false);
            m_Variables.Add("demodAnalysisCodeIndex", 0);
            m_Variables.Add("demodAnalysisCodeLevel", 6);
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
            m_Variables.Add("iqVectorRatio", (float)1.0);
            m_Variables.Add("leastSignificantBitFirst", false);
            m_Variables.Add("MaximumCodeLevelDownlink", 7);
            m_Variables.Add("MaximumCodeLevelUplink", 5);
            m_Variables.Add("minimumCodeLevelDownlink", 2);
            m_Variables.Add("minimumCodeLevelUplink", 1);
            m_Variables.Add("modFormatIDMode", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_Variables.Add("modFormatUserEntryV", float1);
            m_Variables.Add("modFormatIDModeChannel", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_Variables.Add("pnOffset", 0);
            m_Variables.Add("qofFunction", 0);
            // A 7.5e6 default with the 1.2288e6 chip rate gives about 6.1035 samples per chip in
            // the capture-buffer needed-points formula.
            m_Variables.Add("samplingFrequency", 7.5e6);
            m_Variables.Add("signalChipRate", (float)1.2288e6);
            m_Variables.Add("spectralInversion", true);
            m_Variables.Add("stateCodeWordBitV", bool1);
            m_Variables.Add("stateCodeWordBitVCwl", 2);
            m_Variables.Add("longCodeMaskBitV", bool1);
            m_Variables.Add("syncModeSelectionDownlink", Cdma2kDemodCommon.NextBopSyncModeDownlinkType.PICH);
            // Five slots by default, which makes SetupTask request (5 + 4) × 1.25 ms + 50 µs =
            // 11.3 ms of acquisition.
            m_Variables.Add("totalNumSlots", 5);
            m_Variables.Add("useClientCodeWords", false);
            m_Variables.Add("useMultiChannelEstimator", false);
            // Null until a server is assigned. Initialize passes whatever value is here when it
            // first creates the handler and does not pick up later changes.
            m_Variables.Add("BebopServer", null);
        }

        /// <summary>
        /// Adds the result, trace, error and I/O keys. It is called only from construction-mode
        /// Initialize, so none of these keys exist before then. Coupled handler keys start as null,
        /// zero or false, and the Sr scalars start at -999. The internal buffers are registered
        /// directly.
        /// </summary>
        private void ConstructOutputVariables()
        {
            double[] double1 = new double[1];
            float[] float1 = new float[1];
            int[] int1 = new int[1];
            bool[] bool1 = new bool[1];

            // Output variables.            
            m_Variables.Add("activeChannelListV", null);
            m_Variables.Add("burstedChannelFlag", false);
            m_Variables.Add("burstedChannelFlagI", false);
            m_Variables.Add("burstedChannelFlagQ", false);
            m_Variables.Add("channelAnalysisDemodulatedSymbolBV", null);
            m_Variables.Add("ChannelAnalysisDemodulatedSymbolBVCwl", 2);
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV", null);
            m_Variables.Add("channelAnalysisDespreadSymbolV", null);
            m_Variables.Add("channelAnalysisModFormat", Cdma2kDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add("descrambledChipV", null);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("normalizedCDEV", null);
            m_Variables.Add("normalizedCDPV", null);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("symbolDecisionPointV", null);
            m_Variables.Add("symbolEVMV", null);
            m_Variables.Add("symbolErrorV", null);
            m_Variables.Add("symbolMagnitudeErrorV", null);
            m_Variables.Add("symbolPeakEVM", 0.0);
            m_Variables.Add("symbolPhaseErrorV", null);
            m_Variables.Add("symbolPowerOnOffBV", bool1);
            m_Variables.Add("symbolPowerOnOffBVCwl", 2);
            m_Variables.Add("symbolReferenceV", null);
            m_Variables.Add("symbolRmsEVM", 0.0);
            m_Variables.Add("symbolRmsMagnitudeError", 0.0);
            m_Variables.Add("symbolRmsPhaseError", 0.0);
            m_Variables.Add("timeOffset", 0.0);
            m_Variables.Add("totalPowerInThisSlotInDBm", (float)0.0);
            m_Variables.Add("unnormalizedCDEV", null);
            m_Variables.Add("unnormalizedCDPV", null);
            
            // Composite, MeasType, CodeOrder and the base code levels are settings even though
            // they are added here. The snapshot also holds them, which is how the calc-only stage
            // detects their changes.
            m_Variables.Add("Composite", true);
            m_Variables.Add("MeasType", Cdma2kDemodCommon.MeasResultsType.RELATIVE);
            m_Variables.Add("CodeOrder", Cdma2kDemodCommon.CodeOrderType.HADMRD);
            m_Variables.Add("BaseCodeLevelDownlink", 6);
            m_Variables.Add("BaseCodeLevelUplink", 5);

            m_Variables.Add("IqRawDataVr", null);
            m_Variables.Add("CodeDomainPowerVr", float1);
            m_Variables.Add("CodeDomainErrorVr", float1);
            m_Variables.Add("SymbolRateVr", float1);
            m_Variables.Add("SymbolWidthVr", float1);
            m_Variables.Add("ActiveStateVr", float1);
            m_Variables.Add("SymbolEvmVr", m_symbolEvmVr);
            m_Variables.Add("SymbolMagErrorVr", m_symbolMagErrorVr);
            m_Variables.Add("SymbolPhaseErrorVr", m_symbolPhaseErrorVr);
            m_Variables.Add("CorrectedIqVr", m_correctedIqVr);
            m_Variables.Add("CorrectedIqDispVr", m_correctedIqDispVr);
            m_Variables.Add("SymbolPowerVr", m_symbolPowerVr);
            m_Variables.Add("SymbolPowerDispVr", double1);
            m_Variables.Add("ChipPowerVr", m_chipPowerVr);
            m_Variables.Add("DemodBitsAllVr", m_demodBitsAllVr);
            m_Variables.Add("DemodBitsVr", m_demodBitsVr);
            m_Variables.Add("DemodBitsIorQVr", m_demodBitsIorQVr);
            m_Variables.Add("DemodBitsPackedVr", float1);
            m_Variables.Add("ModSchemeSlotVr", float1);
            // -999 marks a scalar not computed yet. ResetTracesAndScalarResults writes the same
            // values back, so the defaults here and there must stay aligned.
            m_Variables.Add("TimeOffsetSr", -999.0);
            m_Variables.Add("SymbolEvmRmsSr", -999.0);
            m_Variables.Add("SymboEvmPeakSr",  -999.0);
            m_Variables.Add("SymbolMagErrorSr",  -999.0);
            m_Variables.Add("SymbolPhaseErrorSr",  -999.0);
            m_Variables.Add("TotalPowerByChipSr", -999.0);
            m_Variables.Add("AvgChanPowerSr", -999.0);
            m_Variables.Add("TotalPowerByCdpSr", -999.0);
            m_Variables.Add("TotalActivePowerSr", -999.0);
            m_Variables.Add("PilotPowerSr", -999.0);
            m_Variables.Add("MaxActivePowerSr", -999.0);
            m_Variables.Add("AvgActivePowerSr", -999.0);
            m_Variables.Add("MaxInactivePowerSr", -999.0);
            m_Variables.Add("AvgInactivePowerSr", -999.0);
            m_Variables.Add("NumOfActiveChannelsSr", -999);
            m_Variables.Add("PSchPowerSr", -999.0);
            m_Variables.Add("SSchPowerSr", -999.0);
            m_Variables.Add("IChanAvgActivePowerSr", -999.0);
            m_Variables.Add("QChanAvgActivePowerSr", -999.0);
            m_Variables.Add("IChanMaxActivePowerSr", -999.0);
            m_Variables.Add("QChanMaxActivePowerSr", -999.0);
            m_Variables.Add("IChanAvgInactivePowerSr", -999.0);
            m_Variables.Add("QChanAvgInactivePowerSr", -999.0);
            m_Variables.Add("IChanMaxInactivePowerSr", -999.0);
            m_Variables.Add("QChanMaxInactivePowerSr", -999.0);
            m_Variables.Add("ModSchemeSr", Cdma2kDemodCommon.DemodModSchemeType.QPSK);
            m_Variables.Add("FirstSlotNumSr", -999);
            m_Variables.Add("FirstSlotNumChSr", -999);
            m_Variables.Add("ChannelCdeSr", -999.0);
            m_Variables.Add("ActualAcquisitionPointsSr", 0);
            m_Variables.Add("SampleRateSr", -999.0);
            m_Variables.Add("IFBWSr", 0.0);
            m_Variables.Add("TriggerInterpolatorTimeSr", 0.0);
            m_Variables.Add("NumPilotBitsSr", 0);

            // Error and post-process status start neutral: a one-element error array, zero error
            // codes and no post-process pass.
            m_Variables.Add("ErrorCompositeAnalysisInSlot", int1);
            m_Variables.Add("ErrorChannelAnalysis", 0);
            m_Variables.Add("ErrorCaptureThroughAnalysis", 0);
            m_Variables.Add("IsPassOnPostProcess", false);

            // Cdma2k IO
            m_Variables.Add("DataSource", Agilent.SA.MAC.CaptureBufferEnums.DataSourceType.Inputs);
            // Placeholder value that the IQAcquisitionTable getter replaces with the acquisition
            // handler's table on each read.
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
        }

        /// <summary>
        /// Rebuilds the snapshot with default values. CopyVariables later fills only the keys added
        /// here, so a parameter must appear in this list for a change check to compare against it.
        /// Both the constructor and PrepareResources call this.
        /// </summary>
        private void ConstructLastExecutedParameterVariables()
        {
            // Cleared first because PrepareResources calls this again on every enable, and each
            // call must start from an empty set before the keys are added.
            m_LastExecutedParameters.Clear();

            double[] double1 = new double[1];
            float[] float1 = new float[1];
            int[] int1 = new int[1];
            bool[] bool1 = new bool[1];

            m_LastExecutedParameters.Add("DemodExecutionMode", Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING);

            m_LastExecutedParameters.Add("ModFormatUserEntryValue", Cdma2kDemodCommon.NextBopModFormatType.QPSK);
            m_LastExecutedParameters.Add("activeFlagUserEntryV", float1);
            m_LastExecutedParameters.Add("activeIDMode", Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO);
            m_LastExecutedParameters.Add("activeIDPowerThresholdInDB", 0.0f);
            m_LastExecutedParameters.Add("alpha", (float)0.15);
            m_LastExecutedParameters.Add("skipRxFilter", false);
            m_LastExecutedParameters.Add("codeLevelForPkCDE", 6);
            m_LastExecutedParameters.Add("codeWordLength", 2);
            m_LastExecutedParameters.Add("compensateIQImpairments", false);
            m_LastExecutedParameters.Add("demodAnalysisCodeIndex", 0);
            m_LastExecutedParameters.Add("demodAnalysisCodeLevel", 6);
            m_LastExecutedParameters.Add("demodAnalysisIQPart", "Q_PART");
            m_LastExecutedParameters.Add("demodAnalysisPCGInterval", 1);
            m_LastExecutedParameters.Add("demodAnalysisPCGOffset", 0);
            m_LastExecutedParameters.Add("desiredSlotIndex", 0);
            m_LastExecutedParameters.Add("disableFrequencyCompensation", false);
            m_LastExecutedParameters.Add("disablePhaseCompensation", false);
            m_LastExecutedParameters.Add("enableDemodOnlyMode", false);
            m_LastExecutedParameters.Add("enableOneXEVDVFeatures", false);
            m_LastExecutedParameters.Add("enableIS95Features", true);
            m_LastExecutedParameters.Add("enableMultiChannelTimingCompensation", false);
            m_LastExecutedParameters.Add("estimateIQImpairments", false);
            m_LastExecutedParameters.Add("evmIncludingIQOffset", true);
            m_LastExecutedParameters.Add("iqVectorRatio", (float)1.0);
            m_LastExecutedParameters.Add("leastSignificantBitFirst", false);
            m_LastExecutedParameters.Add("MaximumCodeLevelDownlink", 7);
            m_LastExecutedParameters.Add("MaximumCodeLevelUplink", 5);
            m_LastExecutedParameters.Add("minimumCodeLevelDownlink", 2);
            m_LastExecutedParameters.Add("minimumCodeLevelUplink", 1);
            m_LastExecutedParameters.Add("modFormatIDMode", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_LastExecutedParameters.Add("modFormatUserEntryV", float1);
            m_LastExecutedParameters.Add("modFormatIDModeChannel", Cdma2kDemodCommon.ModFormatIDModeType.FULL_AUTO);
            m_LastExecutedParameters.Add("pnOffset", 0);
            m_LastExecutedParameters.Add("qofFunction", 0);
            m_LastExecutedParameters.Add("samplingFrequency", 7.5e6);
            m_LastExecutedParameters.Add("signalChipRate", (float)1.2288e6);
            m_LastExecutedParameters.Add("spectralInversion", true);
            m_LastExecutedParameters.Add("stateCodeWordBitV", bool1);
            m_LastExecutedParameters.Add("stateCodeWordBitVCwl", 2);
            m_LastExecutedParameters.Add("longCodeMaskBitV", bool1);
            m_LastExecutedParameters.Add("syncModeSelectionDownlink", Cdma2kDemodCommon.NextBopSyncModeDownlinkType.PICH);
            m_LastExecutedParameters.Add("totalNumSlots", 5);
            m_LastExecutedParameters.Add("useClientCodeWords", false);
            m_LastExecutedParameters.Add("useMultiChannelEstimator", false);

            m_LastExecutedParameters.Add("Composite", true);
            m_LastExecutedParameters.Add("MeasType", Cdma2kDemodCommon.MeasResultsType.RELATIVE);
            m_LastExecutedParameters.Add("CodeOrder", Cdma2kDemodCommon.CodeOrderType.HADMRD);
            m_LastExecutedParameters.Add("BaseCodeLevelDownlink", 6);
            m_LastExecutedParameters.Add("BaseCodeLevelUplink", 5);
        }

        /// <summary>
        /// Creates 32 empty result sets in m_BebopTracesSlot, keyed by the integers 0 through 31.
        /// </summary>
        private void ConstructSlottedTraces()
        {
            for (int i = 0; i < 32; i++)
                m_BebopTracesSlot[i] = new Variables();
        }

        /// <summary>
        /// Registers CalculatingResults on m_Thread under the method name BebopDone.
        /// </summary>
        private void ConstructThreadRelations()
        {
            m_Thread.AddMethod("BebopDone", new EngineThread.EventDelegate(CalculatingResults));
        }

        /// <summary>
        /// Couples each listed handler output key to the same-named key in m_Variables, which is
        /// how the coupled result properties see the handler's results. It runs on every Initialize
        /// after the handler exists, so m_Bebop must not be null here.
        /// </summary>
        private void ConstructRelations()
        {
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            Utilities.CoupleVariables(m_Bebop.Variables, "burstedChannelFlag", m_Variables, "burstedChannelFlag");
            Utilities.CoupleVariables(m_Bebop.Variables, "burstedChannelFlagI", m_Variables, "burstedChannelFlagI");
            Utilities.CoupleVariables(m_Bebop.Variables, "burstedChannelFlagQ", m_Variables, "burstedChannelFlagQ");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDemodulatedSymbolBV", m_Variables, "channelAnalysisDemodulatedSymbolBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "ChannelAnalysisDemodulatedSymbolBVCwl", m_Variables, "ChannelAnalysisDemodulatedSymbolBVCwl");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDespreadSymbolPowerV", m_Variables, "channelAnalysisDespreadSymbolPowerV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDespreadSymbolV", m_Variables, "channelAnalysisDespreadSymbolV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisModFormat", m_Variables, "channelAnalysisModFormat");
            Utilities.CoupleVariables(m_Bebop.Variables, "descrambledChipV", m_Variables, "descrambledChipV");
            Utilities.CoupleVariables(m_Bebop.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolDecisionPointV", m_Variables, "symbolDecisionPointV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolEVMV", m_Variables, "symbolEVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolErrorV", m_Variables, "symbolErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolMagnitudeErrorV", m_Variables, "symbolMagnitudeErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakEVM", m_Variables, "symbolPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPhaseErrorV", m_Variables, "symbolPhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPowerOnOffBV", m_Variables, "symbolPowerOnOffBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPowerOnOffBVCwl", m_Variables, "symbolPowerOnOffBVCwl");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolReferenceV", m_Variables, "symbolReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsEVM", m_Variables, "symbolRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsMagnitudeError", m_Variables, "symbolRmsMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsPhaseError", m_Variables, "symbolRmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "timeOffset", m_Variables, "timeOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV");
        }

        /// <summary>
        /// Pushes acquisition settings first and then copies the current parameters to the handler.
        /// This needs m_Bebop to exist and the measurement settings already written.
        /// </summary>
        void InitializeParams()
        {
            SetupParameterForIqAcqHandler();
            TransferParameterVariablesToBebop();
        }

        /// <summary>
        /// Sets each internal buffer's length to zero so traces from a previous run are not
        /// reported. Capacity still comes from OnAllocateArraySegments.
        /// </summary>
        private void InitializeArrays()
        {
            m_iqRawData.Resize(0);
            m_symbolEvmVr.Resize(0);
            m_symbolMagErrorVr.Resize(0);
            m_symbolPhaseErrorVr.Resize(0);
            m_symbolPowerVr.Resize(0);
            m_chipPowerVr.Resize(0);
            m_demodBitsAllVr.Resize(0);
            m_demodBitsVr.Resize(0);
            m_demodBitsIorQVr.Resize(0);
            m_correctedIqVr.Resize(0);
            m_correctedIqDispVr.Resize(0);
        }

        /// <summary>
        /// When disposing, detaches the completion handler and disables the handler before
        /// disposing it, so no Completed callback reaches this engine afterwards. m_Bebop is set to
        /// null on both disposing paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Bebop != null)
            {
                m_Bebop.Completed -= m_BebopCompletedEventHandler;
                m_Bebop.Enabled = false;
                m_Bebop.Dispose();
            }

            m_Bebop = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Forwards the flag to base and to the handler, then under m_lock prepares resources when
        /// enabling or releases them when disabling. The setter dereferences m_Bebop, so Initialize
        /// must have created it first.
        /// </summary>
        public override bool Enabled { get { return m_Enabled; } set { base.Enabled = value; m_Bebop.Enabled = value; lock (m_lock) { if (value) PrepareResources(); else ReleaseResources(); } } }

        /// <summary>
        /// Does nothing while disabled. It clears the abort flag under m_lock before SetupTask, so
        /// an abort from the previous cycle does not carry into the next one.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
                return;

            lock (m_lock)
            {
                m_Aborted = false;
                SetupTask();
            }
        }

        /// <summary>
        /// Aborts base work first, then the handler if one has been created. Later steps that check
        /// m_Aborted stop without refreshing the snapshot or raising Completed.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLine("MacCdpCdma2k.AbortTask() called");

            base.AbortTask();

            if (m_Bebop != null)
                m_Bebop.Abort();
        }

        /// <summary>
        /// Does nothing while disabled. In DEMOD_RESTARTING mode it only signals the Execute event
        /// on m_Thread and returns. In any other mode it runs PostProcessData on the caller's
        /// thread while holding m_lock, unless an abort is pending.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
                return;

            lock (m_lock)
            {
                if (this.DemodExecutionMode == Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING)
                {
                    m_Thread.SignalEvent("Execute");
                }
                else
                {
                    if (!m_Aborted)
                        PostProcessData();
                }
            }
        }

        /// <summary>
        /// Can be called more than once. The handler is created only on the first call, but its
        /// initialization, measurement settings, parameter transfer, couplings and scalar reset run
        /// on every call. Steps that need output keys rely on a construction-mode call having
        /// happened first.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            if(this.InitializeMode == Cdma2kDemodCommon.InitializeModeType.CONSTRUCTION)
                base.Initialize(handler);

            if (m_Bebop == null)
                m_Bebop = new BebopCdpCdma2kHandler(true, this.BebopServer); // make sure to set members needed for creation first

            m_Bebop.Initialize(RadioLink);
            // Gives the handler the same ArrayManagerObserver that OnAllocateArraySegments later
            // passes to CalcResultsCdpCdma2k.
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);

            if (this.InitializeMode == Cdma2kDemodCommon.InitializeModeType.CONSTRUCTION)
            {
                // Bebop completed event handlers, in place of the one an earlier Initialize attached.
                m_Bebop.Completed -= m_BebopCompletedEventHandler;
                m_BebopCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnBebopDone), true);
                m_Bebop.Completed += m_BebopCompletedEventHandler;

                // Setup variables.                
                ConstructOutputVariables();
            }

            // Fixes SampleTime and IFBW before InitializeParams pushes acquisition settings, so
            // the acquisition handler is set up with these values.
            InitializeMeasSettings(m_Variables);
            InitializeParams();

            // Relations
            ConstructRelations();

            // Sets the field directly rather than through the Enabled property, so neither
            // PrepareResources nor the handler's Enabled setter runs here.
            m_Enabled = true;

            if (this.InitializeMode == Cdma2kDemodCommon.InitializeModeType.CONSTRUCTION)
                CalcResultsCdpCdma2k.CreateEnvironment(m_calcEnvironment);

            // Scalar results return to -999 after every Initialize. Handler-coupled results are
            // not reset here.
            this.ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Restores each plain-array trace to a one-element array holding -999 and each scalar
        /// result to its sentinel. One array instance is assigned to several keys, so writing into
        /// one of those arrays would change all of them.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            double[] double1 = new double[1];
            double1[0] = -999.0;
            float[] float1 = new float[1];
            float1[0] = -999.0f;
            int[] int1 = new int[1];
            int1[0] = -999;
            bool[] bool1 = new bool[1];
            bool1[0] = false;

            m_Variables["CodeDomainPowerVr"].Value = float1;
            m_Variables["CodeDomainErrorVr"].Value = float1;
            m_Variables["SymbolRateVr"].Value = float1;
            m_Variables["SymbolWidthVr"].Value = float1;
            m_Variables["ActiveStateVr"].Value = float1;
            m_Variables["SymbolPowerDispVr"].Value = double1;
            m_Variables["DemodBitsPackedVr"].Value = float1;
            m_Variables["ModSchemeSlotVr"].Value = float1;

            m_Variables["TimeOffsetSr"].Value = -999.0;
            m_Variables["ActualAcquisitionPointsSr"].Value = 0;
            m_Variables["SampleRateSr"].Value = -999.0;
            m_Variables["IFBWSr"].Value = 0.0;
            m_Variables["TriggerInterpolatorTimeSr"].Value = 0.0;
            m_Variables["SymbolEvmRmsSr"].Value = -999.0;
            m_Variables["SymboEvmPeakSr"].Value = -999.0;
            m_Variables["SymbolMagErrorSr"].Value = -999.0;
            m_Variables["SymbolPhaseErrorSr"].Value = -999.0;
            m_Variables["TotalPowerByChipSr"].Value = -999.0;
            m_Variables["AvgChanPowerSr"].Value = -999.0;
            m_Variables["TotalPowerByCdpSr"].Value = -999.0;
            m_Variables["TotalActivePowerSr"].Value = -999.0;
            m_Variables["PilotPowerSr"].Value = -999.0;
            m_Variables["MaxActivePowerSr"].Value = -999.0;
            m_Variables["AvgActivePowerSr"].Value = -999.0;
            m_Variables["MaxInactivePowerSr"].Value = -999.0;
            m_Variables["AvgInactivePowerSr"].Value = -999.0;
            m_Variables["NumOfActiveChannelsSr"].Value = -999;
            m_Variables["PSchPowerSr"].Value = -999.0;
            m_Variables["SSchPowerSr"].Value = -999.0;
            m_Variables["IChanAvgActivePowerSr"].Value = -999.0;
            m_Variables["QChanAvgActivePowerSr"].Value = -999.0;
            m_Variables["IChanMaxActivePowerSr"].Value = -999.0;
            m_Variables["QChanMaxActivePowerSr"].Value = -999.0;
            m_Variables["IChanMaxInactivePowerSr"].Value = -999.0;
            m_Variables["QChanMaxInactivePowerSr"].Value = -999.0;
            m_Variables["IChanAvgInactivePowerSr"].Value = -999.0;
            m_Variables["QChanAvgInactivePowerSr"].Value = -999.0;
            m_Variables["ModSchemeSr"].Value = Cdma2kDemodCommon.DemodModSchemeType.QPSK;
            m_Variables["FirstSlotNumSr"].Value = -999;
            m_Variables["FirstSlotNumChSr"].Value = -999;
            m_Variables["ChannelCdeSr"].Value = -999.0;
            m_Variables["NumPilotBitsSr"].Value = 0;
        }

        /// <summary>
        /// Returns the handler-coupled results to neutral values: one-element -999 vectors, false
        /// flags, zeros and QPSK. Only ReleaseResources calls it, so Initialize leaves earlier
        /// handler results visible.
        /// </summary>
        private void ResetBebopTracesAndScalarResults()
        {
            double[] double1 = new double[1];
            double1[0] = -999.0;
            float[] float1 = new float[1];
            float1[0] = -999.0f;
            int[] int1 = new int[1];
            int1[0] = -999;
            bool[] bool1 = new bool[1];
            bool1[0] = false;
                    
            m_Variables["activeChannelListV"].Value = float1;
            m_Variables["burstedChannelFlag"].Value = false;
            m_Variables["burstedChannelFlagI"].Value = false;
            m_Variables["burstedChannelFlagQ"].Value = false;
            m_Variables["ChannelAnalysisDemodulatedSymbolBVCwl"].Value = 2;
            m_Variables["channelAnalysisModFormat"].Value = Cdma2kDemodCommon.NextBopModFormatType.QPSK;
            m_Variables["firstPcgIndex"].Value = 0;
            m_Variables["normalizedCDEV"].Value = float1;
            m_Variables["normalizedCDPV"].Value = float1;
            m_Variables["numActiveChannels"].Value = 0;
            m_Variables["symbolPeakEVM"].Value = 0.0;
            m_Variables["symbolPowerOnOffBV"].Value = bool1;
            m_Variables["symbolPowerOnOffBVCwl"].Value = 2;
            m_Variables["symbolRmsEVM"].Value = 0.0;
            m_Variables["symbolRmsMagnitudeError"].Value = 0.0;
            m_Variables["symbolRmsPhaseError"].Value = 0.0;
            m_Variables["timeOffset"].Value = 0.0;
            m_Variables["totalPowerInThisSlotInDBm"].Value = (float)0.0;
            m_Variables["unnormalizedCDEV"].Value = float1;
            m_Variables["unnormalizedCDPV"].Value = float1;
        }

        /// <summary>
        /// Runs when the engine is enabled. It empties the internal buffers, resets the snapshot to
        /// defaults and prepares the calc environment. Because the snapshot is back at defaults,
        /// the next post-process pass compares against defaults rather than the last real run.
        /// </summary>
        public override void PrepareResources()
        {
            InitializeArrays();
            this.ConstructLastExecutedParameterVariables();

            CalcResultsCdpCdma2k.PrepareEnvironment(m_calcEnvironment);
        }

        /// <summary>
        /// Runs when the engine is disabled. It re-prepares the calc environment, empties the
        /// buffers, resets both groups of results and leaves the snapshot with no keys until the
        /// next PrepareResources.
        /// </summary>
        public override void ReleaseResources()
        {
            CalcResultsCdpCdma2k.PrepareEnvironment(m_calcEnvironment);
            InitializeArrays();
            this.ResetBebopTracesAndScalarResults();
            this.ResetTracesAndScalarResults();
            m_LastExecutedParameters.Clear();
        }

        /// <summary>
        /// Copies one value between two key sets whose key names may differ.
        /// </summary>
        private void CopyVariable(IVariables sourceVariables, string sourceKeyName, IVariables destVariables, string destKeyName)
        {
            destVariables[destKeyName].Value = sourceVariables[sourceKeyName].Value;
        }

        /// <summary>
        /// Copies only the overlapping length. Extra elements in destination keep their old values, and
        /// extra elements in source are dropped.
        /// </summary>
        private void CopyVector(float[] destination, float[] source)
        {
            // Copies only the overlapping length; for example, a one-element destination and a
            // four-element source copy only index 0.
            int length = Math.Min(destination.Length, source.Length);

            for (int i = 0; i < length; i++)
                destination[i] = source[i];
        }

        /// <summary>
        /// Walks the destination's keys, so only keys already in dest are copied, and each of them
        /// must exist in source. For the last-executed snapshot this means every key added in
        /// ConstructLastExecutedParameterVariables is refreshed from m_Variables.
        /// </summary>
        private void CopyVariables(IVariables source, IVariables dest)
        {
            foreach (string keyName in dest.Keys)
            {
                // This key is written element by element into the array the destination already
                // holds, limited to the shorter length. Every other key is assigned the source's
                // Value.
                if(keyName == "activeFlagUserEntryV") {
                    CopyVector((float[])dest[keyName].Value, (float[])source[keyName].Value);
                } else {
                    dest[keyName].Value = source[keyName].Value;
                }
            }
        }

        /// <summary>
        /// Copies the parameters the handler needs before every measurement and post-process pass,
        /// together with the link name. On the uplink it clamps the demod code level to 5 and code
        /// index to 31. For example, level 6 and index 40 reach the handler as 5 and 31, while
        /// m_Variables keeps 6 and 40.
        /// </summary>
        private void TransferParameterVariablesToBebop()
        {
            m_Bebop.RadioLink = m_radioLink;
            m_Bebop.Variables["activeIDMode"].Value = m_Variables["activeIDMode"].Value;
            m_Bebop.Variables["activeIDPowerThresholdInDB"].Value = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_Bebop.Variables["alpha"].Value = m_Variables["alpha"].Value;
            m_Bebop.Variables["skipRxFilter"].Value = m_Variables["skipRxFilter"].Value;
            m_Bebop.Variables["codeLevelForPkCDE"].Value = m_Variables["codeLevelForPkCDE"].Value;
            int demodAnalysisCodeLevel = (int)m_Variables["demodAnalysisCodeLevel"].Value;
            int demodAnalysisCodeIndex = (int)m_Variables["demodAnalysisCodeIndex"].Value;
            // Only the exact uplink string applies these clamps. Any other link value passes the
            // entered level and index through.
            if (RadioLink == "cdma2kUplink")
            {
                if (demodAnalysisCodeLevel > 5)
                    demodAnalysisCodeLevel = 5;
                if (demodAnalysisCodeIndex > 31)
                    demodAnalysisCodeIndex = 31;
            }
            // The clamped locals are what the handler receives. The change checks read
            // m_Variables, so they still see the unclamped values.
            m_Bebop.Variables["demodAnalysisCodeLevel"].Value = demodAnalysisCodeLevel;
            m_Bebop.Variables["demodAnalysisCodeIndex"].Value = demodAnalysisCodeIndex;
            m_Bebop.Variables["demodAnalysisIQPart"].Value = m_Variables["demodAnalysisIQPart"].Value;
            m_Bebop.Variables["demodAnalysisPCGInterval"].Value = m_Variables["demodAnalysisPCGInterval"].Value;
            m_Bebop.Variables["demodAnalysisPCGOffset"].Value = m_Variables["demodAnalysisPCGOffset"].Value;
            m_Bebop.Variables["enableIS95Features"].Value = m_Variables["enableIS95Features"].Value;
            m_Bebop.Variables["enableOneXEVDVFeatures"].Value = m_Variables["enableOneXEVDVFeatures"].Value;
            m_Bebop.Variables["enableMultiChannelTimingCompensation"].Value = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_Bebop.Variables["evmIncludingIQOffset"].Value = m_Variables["evmIncludingIQOffset"].Value;
            m_Bebop.Variables["MaximumCodeLevelDownlink"].Value = m_Variables["MaximumCodeLevelDownlink"].Value;
            m_Bebop.Variables["MaximumCodeLevelUplink"].Value = m_Variables["MaximumCodeLevelUplink"].Value;
            int minCodeLevelDownlink = (int)m_Variables["minimumCodeLevelDownlink"].Value;
            m_Bebop.Variables["minimumCodeLevelDownlink"].Value = minCodeLevelDownlink;
            int minCodeLevelUplink = (int)m_Variables["minimumCodeLevelUplink"].Value;
            m_Bebop.Variables["minimumCodeLevelUplink"].Value = minCodeLevelUplink;
            Cdma2kDemodCommon.ModFormatIDModeType modFormatIDMode = (Cdma2kDemodCommon.ModFormatIDModeType)m_Variables["modFormatIDMode"].Value;
            m_Bebop.Variables["modFormatIDMode"].Value = modFormatIDMode;
            Cdma2kDemodCommon.ModFormatIDModeType modFormatIDModeChannel = (Cdma2kDemodCommon.ModFormatIDModeType)m_Variables["modFormatIDModeChannel"].Value;
            m_Bebop.Variables["modFormatIDModeChannel"].Value = modFormatIDModeChannel;
            m_Bebop.Variables["pnOffset"].Value = m_Variables["pnOffset"].Value;
            m_Bebop.Variables["qofFunction"].Value = m_Variables["qofFunction"].Value;
            m_Bebop.Variables["signalChipRate"].Value = m_Variables["signalChipRate"].Value;
            m_Bebop.Variables["spectralInversion"].Value = m_Variables["spectralInversion"].Value;
            m_Bebop.Variables["stateCodeWordBitV"].Value = m_Variables["stateCodeWordBitV"].Value;
            m_Bebop.Variables["longCodeMaskBitV"].Value = m_Variables["longCodeMaskBitV"].Value;
            m_Bebop.Variables["syncModeSelectionDownlink"].Value = m_Variables["syncModeSelectionDownlink"].Value;
            m_Bebop.Variables["totalNumSlots"].Value = m_Variables["totalNumSlots"].Value;
            m_Bebop.Variables["useMultiChannelEstimator"].Value = m_Variables["useMultiChannelEstimator"].Value;
        }

        /// <summary>
        /// Static so it can be applied to any key set. It writes a sample time of 2.6666…e-7 s,
        /// which is the period of a 3.75 MHz sample rate, and an IFBW of 1.5 MHz. The set must
        /// already contain SampleTime and IFBW.
        /// </summary>
        public static void InitializeMeasSettings(IVariables parameters)
        {
            parameters["SampleTime"].Value = 2.6666666666666667E-07;
            parameters["IFBW"].Value = 1.5e6;
        }

        /// <summary>
        /// Picks the cheapest stage that covers the changes, testing composite first, then channel,
        /// then calc-only. For example, a changed PN offset gives composite analysis even if the
        /// code index also changed. A changed code index alone gives channel-only analysis, and a
        /// changed CodeOrder alone gives calc-only.
        /// </summary>
        private Cdma2kDemodCommon.DemodPostProcessType DecidePostProcessType()
        {
            Cdma2kDemodCommon.DemodPostProcessType postProcessType = Cdma2kDemodCommon.DemodPostProcessType.NO_POSTPROCESS;

            if (IsParameterChangedForCompositeAnalysis())
            {
                postProcessType = Cdma2kDemodCommon.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED;
            }
            else if (IsParameterChangedForChannelAnalysis())
            {
                // Reached only when a channel parameter changed. Because the PCG offset is also a
                // channel parameter, a changed offset always ends in the slot-offset variant.
                if (IsParameterChangedForSlotOffset())
                    postProcessType = Cdma2kDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE;
                else
                    postProcessType = Cdma2kDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_ONLY;
            }
            else if (IsParameterChangedForCalcResults())
            {
                postProcessType = Cdma2kDemodCommon.DemodPostProcessType.CALC_RESULTS_ONLY;
            }
            else
            {
                postProcessType = Cdma2kDemodCommon.DemodPostProcessType.NO_POSTPROCESS;
            }

            return postProcessType;
        }

        /// <summary>
        /// Sets the flag without returning early, so every comparison runs, and any single
        /// difference from the snapshot is enough. The comparisons cover the active-ID mode, the
        /// threshold in user-entered mode, spectral inversion, chip rate, PN offset, long-code mask
        /// and Q function.
        /// </summary>
        private bool IsParameterChangedForCompositeAnalysis()
        {
            bool isChanged = false;

            if ((int)m_LastExecutedParameters["activeIDMode"].Value != (int)m_Variables["activeIDMode"].Value)
            {
                isChanged = true;
            }

            // Tests the current mode rather than the snapshot's, so the threshold is compared
            // whenever USER_ENTERED is selected now.
            if (this.ActiveIDMode == (int)Cdma2kDemodCommon.ActiveIDModeType.USER_ENTERED)
            {
                if ((float)m_LastExecutedParameters["activeIDPowerThresholdInDB"].Value != (float)m_Variables["activeIDPowerThresholdInDB"].Value)
                {
                    isChanged = true;
                }
            }

            if ((bool)m_LastExecutedParameters["spectralInversion"].Value != (bool)m_Variables["spectralInversion"].Value)
            {
                isChanged = true;
            }

            // Exact float comparison, so any difference in the stored value counts as a change,
            // however small.
            if ((float)m_LastExecutedParameters["signalChipRate"].Value != (float)m_Variables["signalChipRate"].Value)
            {
                isChanged = true;
            }

            if ((int)m_LastExecutedParameters["pnOffset"].Value != (int)m_Variables["pnOffset"].Value)
            {
                isChanged = true;
            }

            // Compares array references with !=, not contents. Assigning a different array counts
            // as a change even with identical bits, and changing bits inside the same array does
            // not.
            if ((bool[])m_LastExecutedParameters["longCodeMaskBitV"].Value != (bool[])m_Variables["longCodeMaskBitV"].Value)
            {
                isChanged = true;
            }

            if ((int)m_LastExecutedParameters["qofFunction"].Value != (int)m_Variables["qofFunction"].Value)
            {
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Any difference in code index, code level, PCG interval or PCG offset counts as a change.
        /// The IQ part counts only off the downlink.
        /// </summary>
        private bool IsParameterChangedForChannelAnalysis()
        {
            bool isChanged = false;

            if ((int)m_LastExecutedParameters["demodAnalysisCodeIndex"].Value != (int)m_Variables["demodAnalysisCodeIndex"].Value)
            {
                isChanged = true;
            }

            if ((int)m_LastExecutedParameters["demodAnalysisCodeLevel"].Value != (int)m_Variables["demodAnalysisCodeLevel"].Value)
            {
                isChanged = true;
            }

            if ((int)m_LastExecutedParameters["demodAnalysisPCGInterval"].Value != (int)m_Variables["demodAnalysisPCGInterval"].Value)
            {
                isChanged = true;
            }

            if ((int)m_LastExecutedParameters["demodAnalysisPCGOffset"].Value != (int)m_Variables["demodAnalysisPCGOffset"].Value)
            {
                isChanged = true;
            }

            // On the downlink the IQ part is skipped, so changing only it selects no stage there.
            if (this.RadioLink != "cdma2kDownlink")
            {
                if ((string)m_LastExecutedParameters["demodAnalysisIQPart"].Value != (string)m_Variables["demodAnalysisIQPart"].Value)
                {
                    isChanged = true;
                }
            }

            return isChanged;
        }

        /// <summary>
        /// Narrow check used only to choose the slot-offset variant within channel re-analysis.
        /// </summary>
        private bool IsParameterChangedForSlotOffset()
        {
            bool isChanged = false;

            if ((int)m_LastExecutedParameters["demodAnalysisPCGOffset"].Value != (int)m_Variables["demodAnalysisPCGOffset"].Value)
            {
                isChanged = true;
            }

            return isChanged;
        }

        /// <summary>
        /// Any difference in MeasType or CodeOrder, or in the base code level for the current link,
        /// needs only recalculation of results from existing handler output.
        /// </summary>
        private bool IsParameterChangedForCalcResults()
        {
            bool isChanged = false;

            if ((Cdma2kDemodCommon.MeasResultsType)m_LastExecutedParameters["MeasType"].Value != (Cdma2kDemodCommon.MeasResultsType)m_Variables["MeasType"].Value)
            {
                isChanged = true;
            }

            if ((Cdma2kDemodCommon.CodeOrderType)m_LastExecutedParameters["CodeOrder"].Value != (Cdma2kDemodCommon.CodeOrderType)m_Variables["CodeOrder"].Value)
            {
                isChanged = true;
            }

            // Only the current link's base level is compared. A change to the other link's level
            // is seen only after RadioLink switches.
            if (RadioLink == "cdma2kDownlink")
            {
                if ((int)m_LastExecutedParameters["BaseCodeLevelDownlink"].Value != (int)m_Variables["BaseCodeLevelDownlink"].Value)
                {
                    isChanged = true;
                }
            }
            else
            {
                if ((int)m_LastExecutedParameters["BaseCodeLevelUplink"].Value != (int)m_Variables["BaseCodeLevelUplink"].Value)
                {
                    isChanged = true;
                }
            }

            return isChanged;
        }

        // called by MacEngine.Setup()
        protected override void SetupTask()
        {
            // Sizes the acquisition from TotalNumSlots and sets up the acquisition handler before
            // the demodulation handler, then clears the I/O dirty flag.
            Trace.WriteLine("MacCdpCdma2k.SetupTask() called");

            SetPhysicsIOParams();

            double slotTime = (TotalNumSlots + 4) * 0.00125;

            // Adds 4 slots of 1.25 ms plus 50 µs, which matches moving the trigger delay 50 µs
            // earlier below. For example, 5 slots give (5 + 4) × 0.00125 = 0.01125 s, and the
            // acquisition time becomes 0.0113 s.
            AcquisitionTime = slotTime + 0.00005;
            AcquisitionPoints = 0;

            SetupParameterForIqAcqHandler();
            // SampleTime was written by InitializeMeasSettings as the period of a 3.75 MHz sample
            // rate.
            m_IQAcqHandler.SampleTime = (double)m_Variables["SampleTime"].Value;
            m_IQAcqHandler.TriggerDelay = TriggerDelay - 0.00005;
            m_IQAcqHandler.VideoDecimation = 2;
            m_IQAcqHandler.Setup();

            // Handler setup follows acquisition setup, after the acquisition parameters have been
            // pushed.
            m_Bebop.Setup();

            // Cleared only after both setups, so the I/O settings count as applied.
            m_IoSettings.Dirty = false;
        }

        // called by MacEngine.Execute()
        protected override void ExecuteTask()
        {
            // Acts only in DEMOD_RESTARTING mode. With Inputs it starts an acquisition, and with
            // any other data source it analyzes CaptureBuffer directly.
            Trace.WriteLine("MacCdpCdma2k.ExecuteTask() called");
            if (this.DemodExecutionMode == Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING)
            {
                if (this.DataSource == Agilent.SA.MAC.CaptureBufferEnums.DataSourceType.Inputs)
                {
                    m_IQAcqHandler.Execute();
                }
                else
                {
                    RunBebopEngineForCaptureBuffer();
                }
            }
        }

        /// <summary>
        /// Full measurement path shared by both data sources. It pushes the current parameters,
        /// runs the handler's measurement, and then records the parameters the run used.
        /// </summary>
        private void ProcessData()
        {
            TransferParameterVariablesToBebop();

            m_Bebop.ExecuteTaskCdpMeasure();
            // An abort skips the snapshot, so the next post-process pass still compares against
            // the previous completed run.
            if (m_Aborted)
                return;

            CopyVariables(m_Variables, m_LastExecutedParameters);
        }

        /// <summary>
        /// Re-runs only what changed since the last run, on data the handler already holds. When no
        /// stage is chosen, nothing runs, but the snapshot is still refreshed and the pass is
        /// marked successful.
        /// </summary>
        private void PostProcessData()
        {
            // A refused pass leaves the snapshot untouched, so the same changes are still detected
            // on the next attempt.
            if (this.IsNotConsistentForPostProcess())
            {
                m_Variables["IsPassOnPostProcess"].Value = false;
                return;
            }

            // Parameters are sent before the stage is chosen, so whichever handler update runs
            // uses the current values.
            TransferParameterVariablesToBebop();
            Cdma2kDemodCommon.DemodPostProcessType postProcessType = this.DecidePostProcessType();

            if (postProcessType == Cdma2kDemodCommon.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED)
            {
                m_Bebop.ExecuteTaskCdpUpdate();
            }
            else if (postProcessType == Cdma2kDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_ONLY)
            {
                m_Bebop.ExecuteTaskChannelUpdate();
            }
            else if (postProcessType == Cdma2kDemodCommon.DemodPostProcessType.CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE)
            {
                m_Bebop.ExecuteTaskChannelAndSlotOffsetUpdate();
            }
            else if (postProcessType == Cdma2kDemodCommon.DemodPostProcessType.CALC_RESULTS_ONLY)
            {
                // This path runs only outside DEMOD_RESTARTING mode, so CalculatingResults
                // recalculates without raising Completed.
                CalculatingResults();
            }

            // On abort, neither the snapshot nor IsPassOnPostProcess is updated.
            if (m_Aborted)
                return;

            CopyVariables(m_Variables, m_LastExecutedParameters);
            m_Variables["IsPassOnPostProcess"].Value = true;
        }

        /// <summary>
        /// Returns false, which lets PostProcessData continue, only when PCG offset plus interval
        /// fits in totalNumSlots and the stored point count exceeds what those slots need. For
        /// example, 5 slots at 7.5e6 samples/s and 1.2288e6 chips/s need (int)(5 × 1536 × 7.5e6 /
        /// 1.2288e6) = 46875 points, so 50000 points return false and 40000 return true.
        /// </summary>
        private bool IsNotConsistentForPostProcess()
        {
            bool isPostProcessPossible = true;

            double sampleRateSr = (double)m_Variables["SampleRateSr"].Value;
            int actualAcquisitionPointsSr = (int)m_Variables["ActualAcquisitionPointsSr"].Value;
            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            int demodAnalysisPCGInterval = (int)m_Variables["demodAnalysisPCGInterval"].Value;
            int demodAnalysisPCGOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;
            float signalChipRate = (float)m_Variables["signalChipRate"].Value;

            // With offset 4 and interval 2 on 5 slots, 5 >= 6 fails, so the method returns true
            // without looking at the point count.
            if (totalNumSlots >= demodAnalysisPCGOffset + demodAnalysisPCGInterval)
            {
                // Uses the sample rate and point count stored by the last acquisition or
                // capture-buffer run, not the current settings, and the cast truncates toward
                // zero.
                int neededAcqPoints = (int)(totalNumSlots * 1536 * sampleRateSr / signalChipRate);
                
                // If the acquired IQ points exceed the points needed for the slots, post processing is possible.
                if (actualAcquisitionPointsSr > neededAcqPoints)
                {
                    isPostProcessPossible = false;
                }
            }

            return isPostProcessPossible;
        }

        // Handler for Bebop.Completed event
        private void OnBebopDone(object source, EventArgs args)
        {
            // Runs when the handler raises Completed. It copies the handler's three error values
            // into m_Variables and then calculates results, which raises this engine's own
            // Completed in DEMOD_RESTARTING mode.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "CdpCdma2k");

            // Copy the error first.
            m_Variables["ErrorCompositeAnalysisInSlot"].Value = m_Bebop.ErrorCompositeAnalysisInSlot;
            m_Variables["ErrorChannelAnalysis"].Value = m_Bebop.ErrorChannelAnalysis;
            m_Variables["ErrorCaptureThroughAnalysis"].Value = m_Bebop.ErrorCaptureThroughAnalysis;

            CalculatingResults();
        }

        /// <summary>
        /// After base allocation, reserves the internal trace buffers and sets each length to zero
        /// so no trace reads as filled before a run. Raw IQ gets 1,400,000 floats, which is 700,000
        /// points at two floats each. Symbol traces get 30000 floats, and chip, bit and
        /// corrected-IQ traces get 60000.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // allocate internal traces
            AllocSegment(m_iqRawData, 1400000).Resize(0);
            AllocSegment(m_symbolEvmVr, 30000).Resize(0);
            AllocSegment(m_symbolMagErrorVr, 30000).Resize(0);
            AllocSegment(m_symbolPhaseErrorVr, 30000).Resize(0);
            AllocSegment(m_symbolPowerVr, 30000).Resize(0);
            AllocSegment(m_chipPowerVr, 60000).Resize(0);
            AllocSegment(m_demodBitsAllVr, 60000).Resize(0);
            AllocSegment(m_demodBitsVr, 60000).Resize(0);
            AllocSegment(m_demodBitsIorQVr, 60000).Resize(0);
            AllocSegment(m_correctedIqVr, 60000).Resize(0);
            AllocSegment(m_correctedIqDispVr, 60000).Resize(0);

            // The calc environment receives its buffers through the same observer used for the
            // handler.
            CalcResultsCdpCdma2k.OnAllocateArraySegments(m_calcEnvironment, ArrayManagerObserver);
        }

        /// <summary>
        /// Runs after an input acquisition. It checks that the handler, data and point count exist,
        /// publishes the raw IQ and acquisition scalars, and runs the full measurement only when
        /// enough points were captured. Each failed check trips a debug assert and returns without
        /// raising Completed.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "RunBebopEngine", "MacCdpCdma2k");

            if (m_IQAcqHandler == null)
            {
                Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null", "", null);
                return;
            }

            if (m_IQAcqHandler.DataFloat == null)
            {
                Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null", "", null);
                return;
            }

            if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
            {
                Agilent.SA.Utils.AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0", "", null);
                return;
            }

            int acqPoints = m_IQAcqHandler.ActualAcquisitionPoints;

            // use single-sided bandwidth instead of DSA IFBW; otherwise, sample rate can drop to DSA IFBW during next acquisition
            double sampleRateSr = 1.0 / m_IQAcqHandler.SampleInterval;
            double iFBWSr = m_IQAcqHandler.ActualIFBw;
            double triggerDelaySr = m_IQAcqHandler.TriggerInterpolatorTime;
            // Needed points use the measured rate. For example, 5 slots at 7.5e6 samples/s and
            // 1.2288e6 chips/s need 46875 points.
            int needAcqPointCdp = (int)(TotalNumSlots * 1536 * sampleRateSr / SignalChipRate);

            // Each acquired point occupies two floats, so both the resize and the copy use twice
            // acqPoints.
            m_iqRawData.Resize(2 * acqPoints);
            m_iqRawData.CopyFrom((Array)m_IQAcqHandler.DataFloat, 0, 0, 2*acqPoints, true);
            // Raw data and scalars are published before the length check, so they reflect a short
            // capture as well.
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            m_Variables["IqRawDataVr"].Value = m_iqRawData;
            m_Variables["SampleRateSr"].Value = sampleRateSr;
            m_Variables["ActualAcquisitionPointsSr"].Value = acqPoints;
            m_Variables["IFBWSr"].Value = iFBWSr;
            m_Variables["TriggerInterpolatorTimeSr"].Value = triggerDelaySr;

            // With too few points for TotalNumSlots, Completed is raised immediately and neither
            // the handler nor result calculation runs. For example, 40000 points against 46875
            // needed ends here.
            if (acqPoints < needAcqPointCdp)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // The handler receives the raw buffer, the single-sided point count and the measured
            // rate before ProcessData sends the remaining parameters.
            m_Bebop.Variables["Data"].Value = m_iqRawData;
            m_Bebop.Variables["AcquisitionPoints"].Value = acqPoints;
            m_Bebop.Variables["samplingFrequency"].Value = sampleRateSr;

            // An abort between capture and analysis stops here, after the raw data and scalars
            // have already been published.
            if (m_Aborted)
                return;

            ProcessData();
        }

        /// <summary>
        /// Analyzes user-supplied samples instead of an acquisition. It copies CaptureBuffer into
        /// the raw IQ buffer, publishes it with SamplingFrequency as the rate, and runs the full
        /// measurement when the buffer holds enough points.
        /// </summary>
        private void RunBebopEngineForCaptureBuffer()
        {
            if (CaptureBuffer == null)
                return;

            // Needed points use the configured SamplingFrequency, since no measured sample
            // interval exists for a supplied buffer.
            int needAcqPointCdp = (int)(TotalNumSlots * 1536 * SamplingFrequency / SignalChipRate);

            // Acquisition time and points are adjust by Bebop Engine
            m_iqRawData.Resize(CaptureBuffer.Length);
            // The segment is resized to the buffer length first, then Length floats are copied
            // starting at the segment's lower bound in its inner array.
            NativeArray.CopyTo(CaptureBuffer, m_iqRawData.InnerArray(), 0, m_iqRawData.InnerLowerBound, CaptureBuffer.Length);
            // No acquisition took place, so StatusBits receives the empty table.
            m_Variables["StatusBits"].Value = m_emptyTable;
            m_Variables["IqRawDataVr"].Value = m_iqRawData;
            m_Variables["SampleRateSr"].Value = SamplingFrequency;
            m_Variables["ActualAcquisitionPointsSr"].Value = CaptureBuffer.Length;   // CaptureBuffer.Length is a two-sided length.

            // Compared against half the length because the buffer holds two floats per point. For
            // example, a 93750-float buffer gives 46875 points and proceeds, while 93748 floats
            // give 46874 and raise Completed without analysis.
            if (needAcqPointCdp > CaptureBuffer.Length / 2)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            m_Bebop.Variables["Data"].Value = m_iqRawData;
            m_Bebop.Variables["AcquisitionPoints"].Value = CaptureBuffer.Length / 2; // Use single-sided for BebopEngine.
            m_Bebop.Variables["samplingFrequency"].Value = SamplingFrequency;

            if (m_Aborted)
                return;

            ProcessData();
        }

        /// <summary>
        /// Final stage for full runs and for calc-only post-processing. It stops on abort,
        /// otherwise computes results from m_Variables with the current link and slot count through
        /// the calc environment.
        /// </summary>
        private void CalculatingResults()
        {
            if (m_Aborted)
                return;

            CalcResultsCdpCdma2k.Execute(RadioLink, TotalNumSlots, m_Variables, m_calcEnvironment);

            // Only DEMOD_RESTARTING raises Completed here, so synchronous post-processing finishes
            // without an event.
            if (DemodExecutionMode == Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }  
        #endregion
    }
}
