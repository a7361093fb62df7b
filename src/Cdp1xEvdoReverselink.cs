/*
 * Runs a reverse-link code-domain measurement. It sets up an IQ acquisition, passes the captured
 * samples and the user's parameters to a BebopCdpRL1xEvHandler engine, and turns the engine's
 * output into trace and scalar results through CalcResultsCdpRlCdma1xev. All parameters and
 * results live in the inherited m_Variables table; the public properties are casts over that
 * table, and ConstructRelations couples the engine's own variables to same-named entries in it.
 * Initialize must run before Enabled, SetupTask or any processing, because it creates the engine,
 * wires its Completed event and builds the calc environment. ProcessData runs the full measurement
 * and snapshots the parameters into m_LastExecutedParameters. PostProcessData compares the live
 * parameters with that snapshot and reruns only the narrowest engine stage the difference calls
 * for.
 */
using System.Diagnostics;
using System.ComponentModel;
using Agilent.SA.Utils;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Agilent.SA.BackusDsp;
using Agilent.Physics;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Extends RevDemodMacBase, which supplies m_Variables, m_IQAcqHandler, m_iqRawDataVr,
    /// m_Thread, Lock and the acquisition hooks overridden below. Every property reads or writes
    /// one m_Variables entry by string key, so a key that was never added, or a value stored with
    /// another type, shows up only at run time as a failed lookup or cast.
    /// </summary>
    public class Cdp1xEvdoReverselink : RevDemodMacBase
    {
        /// <summary>
        /// The demodulation settings below are sent to the engine by
        /// TransferParameterVariablesToBebop before each run. IsParameterChangedForChannelAnalysis
        /// compares them with the snapshot, so changing one makes the next PostProcessData rerun
        /// channel analysis instead of the full composite analysis.
        /// </summary>
        public int DemodAnalysisCodeIndex
        {
            get => (int)m_Variables["demodAnalysisCodeIndex"].Value;
            set => m_Variables["demodAnalysisCodeIndex"].Value = value;
        }

        /// <summary>
        /// This setting is also checked in IsParameterChangedForCompositeAnalysis, so changing it
        /// forces a full composite rerun. CalculatingResults uses it to choose which slot's engine
        /// error reaches StatusBits. IsNotConsistentForPostProcess requires offset plus interval
        /// not to exceed totalNumSlots.
        /// </summary>
        public int DemodAnalysisPCGOffset
        {
            get => (int)m_Variables["demodAnalysisPCGOffset"].Value;
            set => m_Variables["demodAnalysisPCGOffset"].Value = value;
        }

        /// <summary>
        /// Defaults to "BEBOP_I" and is compared by string value in the channel check. The snapshot
        /// starts with an empty string, so comparing against a freshly built snapshot always counts
        /// as a change.
        /// </summary>
        public string DemodAnalysisIQPart
        {
            get => (string)m_Variables["demodAnalysisIQPart"].Value;
            set => m_Variables["demodAnalysisIQPart"].Value = value;
        }

        /// <summary>
        /// Defaults to 4 in ConstructVariables, while the freshly built snapshot holds 0.
        /// </summary>
        public int DemodAnalysisCodeLevel
        {
            get => (int)m_Variables["demodAnalysisCodeLevel"].Value;
            set => m_Variables["demodAnalysisCodeLevel"].Value = value;
        }

        /// <summary>
        /// Defaults to 1. Together with the PCG offset it bounds the demod window that
        /// IsNotConsistentForPostProcess checks against totalNumSlots.
        /// </summary>
        public int DemodAnalysisPCGInterval
        {
            get => (int)m_Variables["demodAnalysisPCGInterval"].Value;
            set => m_Variables["demodAnalysisPCGInterval"].Value = value;
        }

        /// <summary>
        /// Sent to the engine as is. A change alone leads to channel analysis, not composite
        /// analysis.
        /// </summary>
        public bool DisableFrequencyCompensation
        {
            get => (bool)m_Variables["disableFrequencyCompensation"].Value;
            set => m_Variables["disableFrequencyCompensation"].Value = value;
        }

        /// <summary>
        /// Treated like the frequency compensation flag: it is sent to the engine and a change
        /// triggers channel analysis only.
        /// </summary>
        public bool DisablePhaseCompensation
        {
            get => (bool)m_Variables["disablePhaseCompensation"].Value;
            set => m_Variables["disablePhaseCompensation"].Value = value;
        }

        /// <summary>
        /// Not sent to the engine. It only feeds IsParameterChangedForCalcResults, where a change
        /// on its own leads to ExecuteTaskModuTypeUpdate plus result recalculation rather than a
        /// demodulation rerun.
        /// </summary>
        [Category("CdpCdma1xEvRev Parameters")]
        public RLMeasType MeasType
        {
            get => (RLMeasType)m_Variables["MeasType"].Value;
            set => m_Variables["MeasType"].Value = value;
        }

        [Category("CdpCdma1xEvRev Parameters")]
        public int BaseCodeLevelUplink
        {
            get => (int)m_Variables["BaseCodeLevelUplink"].Value;
            set => m_Variables["BaseCodeLevelUplink"].Value = value;
        }

        /// <summary>
        /// Coupled to the engine's channelAnalysisModFormat in ConstructRelations.
        /// ResetBebopTracesAndScalarResults puts it back to QPSK, the same value it starts with.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public EVDO.ModFormat ChannelAnalysisModFormat => (EVDO.ModFormat)m_Variables["channelAnalysisModFormat"].Value;

        /// <summary>
        /// The stored firstPcgIndex comes from the engine through the coupling. The property halves
        /// it with integer division, so a stored 7 reads as 3 and a stored 1 reads as 0.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public int FirstPcgIndex => (int)m_Variables["firstPcgIndex"].Value / 2;

        /// <summary>
        /// PostProcessData sets this false when IsNotConsistentForPostProcess rejects the data. It
        /// becomes true only after CalculatingResults and the snapshot copy finish, so an abort
        /// partway through leaves the previous value.
        /// </summary>
        [Category("CdpCdma1xEvRev Demod Handler Errors And Warnings")]
        public bool IsPassOnPostProcess => (bool)m_Variables["IsPassOnPostProcess"].Value;

        /// <summary>
        /// Coupled to the engine variable of the same name. It is only read here, never written.
        /// </summary>
        public double[] ChanDemodBitLength => (double[])m_Variables["ChanDemodBitLength"].Value;

        /// <summary>
        /// After ResetTracesAndScalarResults this and the next four traces all hold one shared
        /// {-999.0} array instance. Changing one of them in place would show in all five until the
        /// engine or calc module stores new arrays.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public double[] CodeDomainPowerVr => (double[])m_Variables["CodeDomainPowerVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double[] CodeDomainErrorVr => (double[])m_Variables["CodeDomainErrorVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double[] SymbolRateVr => (double[])m_Variables["SymbolRateVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double[] SymbolWidthVr => (double[])m_Variables["SymbolWidthVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double[] ActiveStateVr => (double[])m_Variables["ActiveStateVr"].Value;

        /// <summary>
        /// Backed by the preallocated segment m_symbolEvmVr. Its capacity comes from
        /// OnAllocateArraySegments, and every reset brings its length back to zero while keeping
        /// the same instance.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> SymbolEvmVr => (ArraySegmentEx<float>)m_Variables["SymbolEvmVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> SymbolMagErrorVr => (ArraySegmentEx<float>)m_Variables["SymbolMagErrorVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> SymbolPhaseErrorVr => (ArraySegmentEx<float>)m_Variables["SymbolPhaseErrorVr"].Value;

        /// <summary>
        /// m_correctedIqVr reserves twice the full-mode symbol count, 2 × 98304 = 196608 floats,
        /// which leaves room for two values per symbol.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> CorrectedIqVr => (ArraySegmentEx<float>)m_Variables["CorrectedIqVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> SymbolPowerVr => (ArraySegmentEx<float>)m_Variables["SymbolPowerVr"].Value;

        /// <summary>
        /// m_chipPowerVr is sized for long-mode chips, 737280 floats, the largest capacity reserved
        /// in this class.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> ChipPowerVr => (ArraySegmentEx<float>)m_Variables["ChipPowerVr"].Value;

        /// <summary>
        /// ConstructRelations couples the engine's TotalDemodBitsVr to this key. It is the only
        /// coupling whose two names differ.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> DemodBitsAllVr => (ArraySegmentEx<float>)m_Variables["DemodBitsAllVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> DemodBitsVr => (ArraySegmentEx<float>)m_Variables["DemodBitsVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> DemodBitsPackedVr => (ArraySegmentEx<float>)m_Variables["DemodBitsPackedVr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public ArraySegmentEx<float> ModSchemeSlotVr => (ArraySegmentEx<float>)m_Variables["ModSchemeSlotVr"].Value;

        /// <summary>
        /// Scalar results start at -999.0 in ConstructVariables. ResetTracesAndScalarResults does
        /// not touch them, so they keep their last calculated value until the calc module writes a
        /// new one.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public double SymbolEvmRmsSr => (double)m_Variables["SymbolEvmRmsSr"].Value;

        /// <summary>
        /// Reads the key "SymboEvmPeakSr", spelled exactly as ConstructVariables adds it. Renaming
        /// only one of the two would make this lookup fail.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public double SymbolEvmPeakSr => (double)m_Variables["SymboEvmPeakSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double SymbolMagErrorSr => (double)m_Variables["SymbolMagErrorSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double SymbolPhaseErrorSr => (double)m_Variables["SymbolPhaseErrorSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double TotalPowerByChipSr => (double)m_Variables["TotalPowerByChipSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double TotalSlotPowerByChipSr => (double)m_Variables["TotalSlotPowerByChipSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double AvgChanPowerSr => (double)m_Variables["AvgChanPowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double TotalPowerByCdpSr => (double)m_Variables["TotalPowerByCdpSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double TotalSlotPowerByCdpSr => (double)m_Variables["TotalSlotPowerByCdpSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double TotalActivePowerSr => (double)m_Variables["TotalActivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double PilotPowerSr => (double)m_Variables["PilotPowerSr"].Value;

        /// <summary>
        /// Integer sentinel -999 until the calc module stores a channel count.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public int NumOfActiveChannelsSr => (int)m_Variables["NumOfActiveChannelsSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double IChanAvgActivePowerSr => (double)m_Variables["IChanAvgActivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double QChanAvgActivePowerSr => (double)m_Variables["QChanAvgActivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double IChanMaxActivePowerSr => (double)m_Variables["IChanMaxActivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double QChanMaxActivePowerSr => (double)m_Variables["QChanMaxActivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double IChanMaxInactivePowerSr => (double)m_Variables["IChanMaxInactivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double QChanMaxInactivePowerSr => (double)m_Variables["QChanMaxInactivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double IChanAvgInactivePowerSr => (double)m_Variables["IChanAvgInactivePowerSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public double QChanAvgInactivePowerSr => (double)m_Variables["QChanAvgInactivePowerSr"].Value;

        /// <summary>
        /// Starts at 0, not -999, and ResetTracesAndScalarResults sets it back to 0.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public int ModSchemeSr => (int)m_Variables["ModSchemeSr"].Value;

        /// <summary>
        /// Starts at -999 in ConstructVariables, and no reset in this class writes it again.
        /// </summary>
        [Category("CdpCdma1xEvRev Results")]
        public int FirstSlotNumSr => (int)m_Variables["FirstSlotNumSr"].Value;

        [Category("CdpCdma1xEvRev Results")]
        public int FirstSlotNumChSr => (int)m_Variables["FirstSlotNumChSr"].Value;


        [Category("CdpCdma1xEvRev Results")]
        public double ChannelCdeSr => (double)m_Variables["ChannelCdeSr"].Value;

        /// <summary>
        /// Read only in Initialize, and only while m_Bebop is still null. Setting a new server
        /// after the engine exists does not reach the engine, because Initialize reuses the
        /// existing instance.
        /// </summary>
        [Category("CdpCdma1xEvRev BebopServer")]
        public IBebopServer BebopServer
        {
            get => (IBebopServer)m_Variables["BebopServer"].Value;
            set => m_Variables["BebopServer"].Value = value;
        }


        /// <summary>
        /// Number of per-slot Variables that ConstructSlottedTraces builds, and the slot count
        /// passed to the engine in Initialize.
        /// </summary>
        private const int NUM_OF_MAX_SLOTS_FULL_MODE = 64;
        private const int MAX_SYMBOL_POINTS_SLOT     = 1280;
        /// <summary>
        /// Capacity for the full-mode symbol segments. Several segments reserve twice this, 196608
        /// floats.
        /// </summary>
        private const int MAX_SYMBOL_POINTS_FULL_MODE = 98304;
        /// <summary>
        /// Long-mode capacities, used for the power and bit segments here and also passed to the
        /// calc module's own allocation.
        /// </summary>
        private const int MAX_SYMBOL_POINTS_LONG_MODE = 368640;
        private const int MAX_CHIP_POINTS_LONG_MODE = 737280;
        /// <summary>
        /// Extra slots added when AnalysisMode is 1. SetupTask lengthens the acquisition by 32 slot
        /// intervals, and IsNotConsistentForPostProcess adds 32 slots to its expected point count.
        /// </summary>
        private const double NUM_OF_HALF_SLOTS_IN_FLAME = 32;
        /// <summary>
        /// 5 / 6000 s equals 1/1200 s, about 833.3 µs per slot. SetupTask multiplies slot counts by
        /// this value to get the acquisition time.
        /// </summary>
        private const double SLOT_INTERVAL_IN_SEC = 5.0 / 6000;
        private const double NUM_OF_MERGIN_SLOTS_FOR_BEBOP = 5;
        /// <summary>
        /// Engine instance. It is created lazily in Initialize and kept across later Initialize
        /// calls. It is null before the first Initialize and again after Dispose.
        /// </summary>
        private BebopCdpRL1xEvHandler m_Bebop;

        /// <summary>
        /// Turns the positive error codes from the engine's per-slot error array into status ids
        /// and messages in CalculatingResults.
        /// </summary>
        private EvdoMacErrorTable m_MacErrorTable;

        /// <summary>
        /// Holds the exact delegate that was subscribed to m_Bebop.Completed. Unsubscribing needs
        /// that same instance, so Initialize and Dispose read it from here.
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler;

        /// <summary>
        /// Snapshot of the parameters used in the last engine run, which CopyVariables fills after
        /// ProcessData and PostProcessData. CopyVariables walks only this table's keys, so a
        /// parameter is tracked for change detection only if
        /// ConstructLastExecutedParameterVariables adds it here.
        /// </summary>
        private Variables m_LastExecutedParameters = new Variables();
        private Variables m_PostProcessType        = new Variables();
        /// <summary>
        /// ConstructSlottedTraces fills it with one empty Variables per slot, keyed by the integers
        /// 0 to 63.
        /// </summary>
        private Variables m_BebopTracesSlot        = new Variables();

        /// <summary>
        /// State owned by CalcResultsCdpRlCdma1xev. It is created in Initialize, given segments in
        /// OnAllocateArraySegments, prepared and released with Enabled, and passed to every Execute
        /// call.
        /// </summary>
        Hashtable m_calcEnvironment                = new Hashtable();

        /// <summary>
        /// Result segments. They start empty here, get capacity in OnAllocateArraySegments and are
        /// stored under their keys in ConstructVariables. Resets only set the length to zero, so
        /// the same instances stay behind those keys.
        /// </summary>
        private ArraySegmentEx<float> m_symbolEvmVr          = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolMagErrorVr     = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPhaseErrorVr   = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_correctedIqVr        = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_correctedIqDispVr    = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPowerVr        = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_symbolPowerDispVr    = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_chipPowerVr          = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_demodBitsAllVr       = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_demodBitsVr          = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_demodBitsIorQVr      = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_demodBitsPackedVr    = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_ModSchemeSlotVr      = new ArraySegmentEx<float>();

        /// <summary>
        /// Sets RadioLink, which Initialize later passes to the engine and CalculatingResults
        /// passes to the calc module. The engine is not created here, so members that use m_Bebop
        /// without a null check, such as Enabled and SetupTask, need Initialize first.
        /// </summary>
        public Cdp1xEvdoReverselink() : base()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "CdpCdma1xEvdoRev", "CdpCdma1xEvdoRev" );

            RadioLink                = "EVDOUplink";
            m_MacErrorTable          = new EvdoMacErrorTable();

            ConstructLastExecutedParameterVariables();
            ConstructSlottedTraces();
        }

        /// <summary>
        /// Clears the table before calling the base, so a repeat call starts from empty and the
        /// base's entries are rebuilt along with these. Every key the class later reads by indexer
        /// must be added either here or by the base.
        /// </summary>
        protected override void ConstructVariables()
        {

            m_Variables.Clear();
            base.ConstructVariables();

            // One-element placeholders. Each array object is shared by every entry it is added
            // under below, until the engine or a reset stores other values.
            double[] dvec                        = new double[1];
            float[] vec                          = new float[1];
            int[] ivec                           = new int[1];
            bool[] bvec                          = new bool[1];


            m_Variables.Add("demodAnalysisCodeIndex", 0);
            m_Variables.Add("demodAnalysisPCGOffset", 0);
            m_Variables.Add("demodAnalysisIQPart", "BEBOP_I");
            m_Variables.Add("demodAnalysisCodeLevel", 4);
            m_Variables.Add("demodAnalysisPCGInterval", 1);

            m_Variables.Add("disableFrequencyCompensation", false);
            m_Variables.Add("disablePhaseCompensation", false);
            m_Variables.Add("channelAnalysisPhaseOffset", false);
            m_Variables.Add("modFormatIDModeChannel", 0);
            m_Variables.Add("activeChannelListV", vec);
            m_Variables.Add("activeChannelTauV", vec);
            m_Variables.Add("activeChannelThetaV", vec);
            m_Variables.Add("burstedChannelFlag", false);
            m_Variables.Add("burstedChannelFlagI", false);
            m_Variables.Add("burstedChannelFlagQ", false);
            m_Variables.Add("channelAnalysisDemodulatedSymbolBV", bvec);
            m_Variables.Add("QPSKchannelAnalysisDemodulatedSymbolBV", bvec);
            m_Variables.Add("PSK8channelAnalysisDemodulatedSymbolBV", bvec);
            m_Variables.Add("channelAnalysisDemodulatedSymbolBVCwl", 2);
            // These entries start as null. ResetBebopTracesAndScalarResults later replaces them
            // with initArraySegF, so code reading them before the first reset must allow for null.
            m_Variables.Add("channelAnalysisDespreadSymbolPowerV", null);
            m_Variables.Add("channelAnalysisDespreadSymbolV", vec);
            m_Variables.Add("channelAnalysisModFormat", EVDO.ModFormat.QPSK);
            m_Variables.Add("descrambledChipV", null);
            m_Variables.Add("detectedPreambleSignature", 0);
            m_Variables.Add("firstPcgIndex", 0);
            m_Variables.Add("globalDecisionPointV", vec);
            m_Variables.Add("globalEVMPointsPerDecision", 1);
            m_Variables.Add("globalEVMV", vec);
            m_Variables.Add("globalErrorV", vec);
            m_Variables.Add("globalGainImbalance", 0.0);
            m_Variables.Add("globalIQOffset", 0.0);
            m_Variables.Add("globalMagnitudeErrorV", vec);
            m_Variables.Add("globalPeakEVM", 0.0);
            m_Variables.Add("globalPeakEVMIndex", 0);
            m_Variables.Add("globalPeakMagErrorIndex", 0);
            m_Variables.Add("globalPeakMagnitudeError", 0.0);
            m_Variables.Add("globalPeakPhaseError", 0.0);
            m_Variables.Add("globalPeakPhaseErrorIndex", 0);
            m_Variables.Add("globalPhaseErrorV", vec);
            m_Variables.Add("globalPhaseOffsetInDegs", 0.0);
            m_Variables.Add("globalQuadratureError", 0.0);
            m_Variables.Add("globalReferenceV", vec);
            m_Variables.Add("globalRho", (float)0.0);
            m_Variables.Add("globalRmsEVM", (float)0.0);
            m_Variables.Add("globalRmsFrequencyError", 0.0);
            m_Variables.Add("globalRmsMagnitudeError", 0.0);
            m_Variables.Add("globalRmsPhaseError", 0.0);
            m_Variables.Add("modFormatListV", vec);
            m_Variables.Add("normalizedCDEV", vec);
            m_Variables.Add("normalizedCDPV", vec);
            m_Variables.Add("normalizedPSCHPowerInDB", (float)0.0);
            m_Variables.Add("normalizedSSCHPowerInDB", (float)0.0);
            m_Variables.Add("numActiveChannels", 0);
            m_Variables.Add("peakActiveCdeCodeIndex", 0);
            m_Variables.Add("peakActiveCdeCodeLevel", 0);
            m_Variables.Add("peakActiveCdeIQPart", EVDO.DemodIQPartType.DemodQPart);
            m_Variables.Add("peakActiveCdeValue", (float)0.0);
            m_Variables.Add("peakCdeCodeIndex", 0);
            m_Variables.Add("peakCdeCodeLevel", 0);
            m_Variables.Add("peakCdeIQPart", EVDO.DemodIQPartType.DemodQPart);
            m_Variables.Add("peakCdeValue", (float)0.0);
            m_Variables.Add("syncSlotFormatUsed", 0);
            m_Variables.Add("symbolDecisionPointV", vec);
            m_Variables.Add("symbolEVMV", null);
            m_Variables.Add("symbolErrorV", null);
            m_Variables.Add("symbolMagnitudeErrorV", null);
            m_Variables.Add("symbolPeakEVM", 0.0);
            m_Variables.Add("symbolPeakEVMIndex", 0);
            m_Variables.Add("symbolPeakMagErrorIndex", 0);
            m_Variables.Add("symbolPeakMagnitudeError", 0.0);
            m_Variables.Add("symbolPeakPhaseError", 0.0);
            m_Variables.Add("symbolPeakPhaseErrorIndex", 0);
            m_Variables.Add("symbolPhaseErrorV", vec);
            m_Variables.Add("symbolPowerOnOffBV", bvec);
            m_Variables.Add("symbolPowerOnOffBVCwl", 2);
            m_Variables.Add("symbolReferenceV", vec);
            m_Variables.Add("symbolRho", 0.0);
            m_Variables.Add("symbolRmsEVM", 0.0);
            m_Variables.Add("symbolRmsMagnitudeError", 0.0);
            m_Variables.Add("symbolRmsPhaseError", 0.0);
            m_Variables.Add("syncFrequencyErrorInHz", 0.0);
            m_Variables.Add("tDPCHConfidenceLevelInPercent", 0.0);
            m_Variables.Add("tDPCHNumPilotBits", 0);
            m_Variables.Add("tDPCHStatus", "TBD");
            m_Variables.Add("tDPCHValue", 0);
            m_Variables.Add("timeOffset", 0.0);
            m_Variables.Add("totalPowerFullLengthInDBm", (float)0.0);
            m_Variables.Add("totalPowerInThisSlotInDBm", (float)0.0);
            m_Variables.Add("unnormalizedCDEV", vec);
            m_Variables.Add("unnormalizedCDPV", vec);
            m_Variables.Add("unnormalizedPSCHPowerInDBm", (float)0.0);
            m_Variables.Add("unnormalizedSSCHPowerInDBm", (float)0.0);

            // Defaults for the measurement type and the result keys read by the public properties.
            // Scalar results use -999.0, or -999 for integers, as a marker that no calculation has
            // run yet.
            m_Variables.Add("MeasType", RLMeasType.Rel);
            m_Variables.Add("BaseCodeLevelUplink", 8);
            m_Variables.Add("CodeDomainPowerVr", dvec);
            m_Variables.Add("CodeDomainErrorVr", dvec);
            m_Variables.Add("SymbolRateVr", dvec);
            m_Variables.Add("SymbolWidthVr", dvec);
            m_Variables.Add("ActiveStateVr", dvec);
            m_Variables.Add("SymbolEvmVr", m_symbolEvmVr);
            m_Variables.Add("SymbolMagErrorVr", m_symbolMagErrorVr);
            m_Variables.Add("SymbolPhaseErrorVr", m_symbolPhaseErrorVr);
            m_Variables.Add("CorrectedIqVr", m_correctedIqVr);
            m_Variables.Add("CorrectedIqDispVr", m_correctedIqDispVr);
            m_Variables.Add("SymbolPowerVr", m_symbolPowerVr);
            m_Variables.Add("SymbolPowerDispVr", m_symbolPowerDispVr);
            m_Variables.Add("ChipPowerVr", m_chipPowerVr);
            m_Variables.Add("DemodBitsAllVr", m_demodBitsAllVr);
            m_Variables.Add("DemodBitsVr", m_demodBitsVr);
            m_Variables.Add("DemodBitsIorQVr", m_demodBitsIorQVr);
            m_Variables.Add("DemodBitsPackedVr", m_demodBitsPackedVr);
            m_Variables.Add("ModSchemeSlotVr", m_ModSchemeSlotVr);
            // SlotHarqCqiVr is the only integer-array trace. ResetTracesAndScalarResults sets it
            // to {-999}.
            m_Variables.Add("SlotHarqCqiVr", ivec);
            m_Variables.Add("ChanDemodBitLength", dvec);
            m_Variables.Add("ActiveFlagSlotVr", dvec);
            m_Variables.Add("SymbolEvmRmsSr", -999.0 );
            m_Variables.Add("SymboEvmPeakSr", -999.0 );
            m_Variables.Add("SymbolMagErrorSr", -999.0 );
            m_Variables.Add("SymbolPhaseErrorSr", -999.0);
            m_Variables.Add("TotalPowerByChipSr", -999.0);
            m_Variables.Add("TotalSlotPowerByChipSr", -999.0);
            m_Variables.Add("AvgChanPowerSr", -999.0);
            m_Variables.Add("TotalPowerByCdpSr", -999.0);
            m_Variables.Add("TotalSlotPowerByCdpSr", -999.0);
            m_Variables.Add("TotalActivePowerSr", -999.0);
            m_Variables.Add("PilotPowerSr", -999.0);
            m_Variables.Add("MaxActivePowerSr", -999.0);
            m_Variables.Add("AvgActivePowerSr", -999.0);
            m_Variables.Add("MaxInactivePowerSr", -999.0);
            m_Variables.Add("AvgInactivePowerSr", -999.0);
            m_Variables.Add("NumOfActiveChannelsSr", -999);
            m_Variables.Add("IChanAvgActivePowerSr", -999.0 );
            m_Variables.Add("QChanAvgActivePowerSr", -999.0);
            m_Variables.Add("IChanMaxActivePowerSr", -999.0);
            m_Variables.Add("QChanMaxActivePowerSr", -999.0);
            m_Variables.Add("IChanAvgInactivePowerSr", -999.0);
            m_Variables.Add("QChanAvgInactivePowerSr",-999.0);
            m_Variables.Add("IChanMaxInactivePowerSr", -999.0);
            m_Variables.Add("QChanMaxInactivePowerSr", -999.0);
            m_Variables.Add("ModSchemeSr", 0);
            m_Variables.Add("FirstSlotNumSr", -999);
            m_Variables.Add("FirstSlotNumChSr", -999);
            m_Variables.Add("ChannelCdeSr", -999.0);
            m_Variables.Add("PreambleSignatureSr", -999);
            m_Variables.Add("ActualAcquisitionPointsSr", 0);
            m_Variables.Add("SampleRateSr", -999.0);
            m_Variables.Add("MeasOffsetSlotIndexSr", 0);
            m_Variables.Add("IsPassOnPostProcess", false);
            // The data source defaults to the instrument inputs. The capture-buffer path in
            // RunBebopEngineForCaptureBuffer is the alternative.
            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);

            // Must be set before the first Initialize, which hands it to the engine's constructor.
            m_Variables.Add("BebopServer", null);
        }

        /// <summary>
        /// Rebuilds the snapshot with default values. The constructor and PrepareResources call it.
        /// Until CopyVariables overwrites these defaults, PostProcessData compares live values
        /// against them, and any difference selects the broadest rerun that it calls for.
        /// </summary>
        private void ConstructLastExecutedParameterVariables()
        {
            m_LastExecutedParameters.Clear();

            float[] fVec                         = new float[1];
            // The long code mask snapshot is a fixed 81-element array. CopyBoolVector writes into
            // it element by element, and the composite check counts any other live mask length as
            // a change.
            bool[] bVec                          = new bool[81];

            // Each value here must have the same type as the live entry, because the change checks
            // unbox both with one cast. For example, activeIDPowerThresholdInDB and alpha are
            // stored as float.
            m_LastExecutedParameters.Add("EVDOUpSubtype", 0 );
            m_LastExecutedParameters.Add("syncModeSelection", 0);
            m_LastExecutedParameters.Add("modFormatIDMode", 0);
            m_LastExecutedParameters.Add("modFormatUserEntryV", fVec);
            m_LastExecutedParameters.Add("desiredSlotIndex", 0);
            m_LastExecutedParameters.Add("analysisMode", 0);
            m_LastExecutedParameters.Add("activeFlagUserEntryV", fVec);
            m_LastExecutedParameters.Add("EVDOUpLongCodeMaskBV", bVec);
            m_LastExecutedParameters.Add("activeIDPowerThresholdInDB", (float)0.0);
            m_LastExecutedParameters.Add("samplingFrequency", 7.5e6);
            m_LastExecutedParameters.Add("spectralInversion", false);
            m_LastExecutedParameters.Add("totalNumSlots", 1 );
            m_LastExecutedParameters.Add("evmIncludingIQOffset", false);
            m_LastExecutedParameters.Add("doPreFrequencyEstimationFlag", false);
            m_LastExecutedParameters.Add("enableMultiChannelTimingCompensation", false);
            m_LastExecutedParameters.Add("useMultiChannelEstimator", false);
            m_LastExecutedParameters.Add("activeIDMode", 0);
            m_LastExecutedParameters.Add("maximumCodeLevel", 2);
            m_LastExecutedParameters.Add("syncConfig", 1);
            m_LastExecutedParameters.Add("minimumCodeLevel", 2);
            m_LastExecutedParameters.Add("alpha", 0.22f);
            m_LastExecutedParameters.Add("signalChipRate", (float)0);
            m_LastExecutedParameters.Add("demodAnalysisCodeIndex", 0);
            m_LastExecutedParameters.Add("demodAnalysisCodeLevel", 0);
            m_LastExecutedParameters.Add("demodAnalysisPCGInterval", 0);
            m_LastExecutedParameters.Add("demodAnalysisPCGOffset", 0);
            m_LastExecutedParameters.Add("disableFrequencyCompensation", false);
            m_LastExecutedParameters.Add("disablePhaseCompensation", false);
            m_LastExecutedParameters.Add("channelAnalysisPhaseOffset", false);
            m_LastExecutedParameters.Add("modFormatIDModeChannel", 0);
            m_LastExecutedParameters.Add("demodAnalysisIQPart", "");

            // Entries used only for calculation. The engine never receives them; they only drive
            // IsParameterChangedForCalcResults.
            m_LastExecutedParameters.Add("CodeOrder", EVDO.CodeOrder.Hadmard);
            m_LastExecutedParameters.Add("MeasType", RLMeasType.Rel);
            m_LastExecutedParameters.Add("IQCombined", false);
        }

        /// <summary>
        /// Builds the 64 per-slot containers through the indexer, keyed by the integers 0 to 63.
        /// </summary>
        private void ConstructSlottedTraces()
        {
            for ( int i = 0; i < NUM_OF_MAX_SLOTS_FULL_MODE; i++ )
            {
                m_BebopTracesSlot[i] = new Variables();
            }
        }

        /// <summary>
        /// Couples each engine variable to the m_Variables entry of the same name, so the engine's
        /// outputs appear under the keys this class and the calc module read. It needs m_Bebop, so
        /// only Initialize calls it, after the engine exists.
        /// </summary>
        private void ConstructRelations()
        {
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelTauV", m_Variables, "activeChannelTauV");
            Utilities.CoupleVariables(m_Bebop.Variables, "activeChannelThetaV", m_Variables, "activeChannelThetaV");
            Utilities.CoupleVariables(m_Bebop.Variables, "burstedChannelFlag", m_Variables, "burstedChannelFlag");
            Utilities.CoupleVariables(m_Bebop.Variables, "burstedChannelFlagI", m_Variables, "burstedChannelFlagI");
            Utilities.CoupleVariables(m_Bebop.Variables, "burstedChannelFlagQ", m_Variables, "burstedChannelFlagQ");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDemodulatedSymbolBV", m_Variables, "channelAnalysisDemodulatedSymbolBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "QPSKchannelAnalysisDemodulatedSymbolBV", m_Variables, "QPSKchannelAnalysisDemodulatedSymbolBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "PSK8channelAnalysisDemodulatedSymbolBV", m_Variables, "PSK8channelAnalysisDemodulatedSymbolBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDemodulatedSymbolBVCwl", m_Variables, "channelAnalysisDemodulatedSymbolBVCwl");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDespreadSymbolPowerV", m_Variables, "channelAnalysisDespreadSymbolPowerV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisDespreadSymbolV", m_Variables, "channelAnalysisDespreadSymbolV");
            Utilities.CoupleVariables(m_Bebop.Variables, "channelAnalysisModFormat", m_Variables, "channelAnalysisModFormat");
            Utilities.CoupleVariables(m_Bebop.Variables, "descrambledChipV", m_Variables, "descrambledChipV");
            Utilities.CoupleVariables(m_Bebop.Variables, "detectedPreambleSignature", m_Variables, "detectedPreambleSignature");
            Utilities.CoupleVariables(m_Bebop.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalDecisionPointV", m_Variables, "globalDecisionPointV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalEVMPointsPerDecision", m_Variables, "globalEVMPointsPerDecision");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalEVMV", m_Variables, "globalEVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalErrorV", m_Variables, "globalErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalGainImbalance", m_Variables, "globalGainImbalance");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalIQOffset", m_Variables, "globalIQOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalMagnitudeErrorV", m_Variables, "globalMagnitudeErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakEVM", m_Variables, "globalPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakEVMIndex", m_Variables, "globalPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakMagErrorIndex", m_Variables, "globalPeakMagErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakMagnitudeError", m_Variables, "globalPeakMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakPhaseError", m_Variables, "globalPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPeakPhaseErrorIndex", m_Variables, "globalPeakPhaseErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPhaseErrorV", m_Variables, "globalPhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalPhaseOffsetInDegs", m_Variables, "globalPhaseOffsetInDegs");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalQuadratureError", m_Variables, "globalQuadratureError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalReferenceV", m_Variables, "globalReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRho", m_Variables, "globalRho");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsEVM", m_Variables, "globalRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsFrequencyError", m_Variables, "globalRmsFrequencyError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsMagnitudeError", m_Variables, "globalRmsMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "globalRmsPhaseError", m_Variables, "globalRmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "modFormatListV", m_Variables, "modFormatListV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedPSCHPowerInDB", m_Variables, "normalizedPSCHPowerInDB");
            Utilities.CoupleVariables(m_Bebop.Variables, "normalizedSSCHPowerInDB", m_Variables, "normalizedSSCHPowerInDB");
            Utilities.CoupleVariables(m_Bebop.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeCodeIndex", m_Variables, "peakActiveCdeCodeIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeCodeLevel", m_Variables, "peakActiveCdeCodeLevel");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeIQPart", m_Variables, "peakActiveCdeIQPart");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakActiveCdeValue", m_Variables, "peakActiveCdeValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeIndex", m_Variables, "peakCdeCodeIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeCodeLevel", m_Variables, "peakCdeCodeLevel");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeIQPart", m_Variables, "peakCdeIQPart");
            Utilities.CoupleVariables(m_Bebop.Variables, "peakCdeValue", m_Variables, "peakCdeValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "syncSlotFormatUsed", m_Variables, "syncSlotFormatUsed");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolDecisionPointV", m_Variables, "symbolDecisionPointV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolEVMV", m_Variables, "symbolEVMV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolErrorV", m_Variables, "symbolErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolMagnitudeErrorV", m_Variables, "symbolMagnitudeErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakEVM", m_Variables, "symbolPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakEVMIndex", m_Variables, "symbolPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakMagErrorIndex", m_Variables, "symbolPeakMagErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakMagnitudeError", m_Variables, "symbolPeakMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakPhaseError", m_Variables, "symbolPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPeakPhaseErrorIndex", m_Variables, "symbolPeakPhaseErrorIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPhaseErrorV", m_Variables, "symbolPhaseErrorV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPowerOnOffBV", m_Variables, "symbolPowerOnOffBV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolPowerOnOffBVCwl", m_Variables, "symbolPowerOnOffBVCwl");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolReferenceV", m_Variables, "symbolReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRho", m_Variables, "symbolRho");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsEVM", m_Variables, "symbolRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsMagnitudeError", m_Variables, "symbolRmsMagnitudeError");
            Utilities.CoupleVariables(m_Bebop.Variables, "symbolRmsPhaseError", m_Variables, "symbolRmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, "syncFrequencyErrorInHz", m_Variables, "syncFrequencyErrorInHz");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHConfidenceLevelInPercent", m_Variables, "tDPCHConfidenceLevelInPercent");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHNumPilotBits", m_Variables, "tDPCHNumPilotBits");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHStatus", m_Variables, "tDPCHStatus");
            Utilities.CoupleVariables(m_Bebop.Variables, "tDPCHValue", m_Variables, "tDPCHValue");
            Utilities.CoupleVariables(m_Bebop.Variables, "timeOffset", m_Variables, "timeOffset");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerFullLengthInDBm", m_Variables, "totalPowerFullLengthInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedPSCHPowerInDBm", m_Variables, "unnormalizedPSCHPowerInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "unnormalizedSSCHPowerInDBm", m_Variables, "unnormalizedSSCHPowerInDBm");
            Utilities.CoupleVariables(m_Bebop.Variables, "DemodBitsVr", m_Variables, "DemodBitsVr");
            Utilities.CoupleVariables(m_Bebop.Variables, "DemodBitsPackedVr", m_Variables, "DemodBitsPackedVr");
            Utilities.CoupleVariables(m_Bebop.Variables, "ModSchemeSlotVr", m_Variables, "ModSchemeSlotVr");
            // The only pair whose names differ: the engine's TotalDemodBitsVr maps to the result
            // key DemodBitsAllVr.
            Utilities.CoupleVariables(m_Bebop.Variables, "TotalDemodBitsVr", m_Variables, "DemodBitsAllVr");
            Utilities.CoupleVariables(m_Bebop.Variables, "ChanDemodBitLength", m_Variables, "ChanDemodBitLength");
            Utilities.CoupleVariables(m_Bebop.Variables, "ActiveFlagSlotVr", m_Variables, "ActiveFlagSlotVr");

        }
        
        /// <summary>
        /// Applies the base's acquisition-handler setup once during Initialize. SetupTask applies
        /// it again before each acquisition.
        /// </summary>
        private void InitializeParams()
        {
            SetupParameterForIqAcqHandler();
        }

        /// <summary>
        /// Detaches the completion handler before disabling and disposing the engine, so
        /// OnBebopDone is no longer subscribed when the engine goes away. m_Bebop is set to null
        /// whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Bebop != null)
                {
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }
            m_Bebop = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The setter passes the value to the base and to the engine first. It then, under Lock,
        /// prepares resources when enabling and releases them when disabling. It needs m_Bebop, so
        /// Initialize must already have run. Setting true twice prepares twice, because the current
        /// value is not checked.
        /// </summary>
        public override bool Enabled
        {
            get => m_Enabled;
            set
            {
                base.Enabled = value;
                m_Bebop.Enabled = value;

                lock ( Lock )
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }
            }
        }

        /// <summary>
        /// Aborts the base task first, then the engine. The null check covers an abort that arrives
        /// before Initialize or after Dispose.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "CdpCdma1xEvRev" );

            base.AbortTask();

            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }
        }

        /// <summary>
        /// Step order matters. The engine must exist before its observer, event handler and
        /// couplings are set up. The parameter transfer and the resets then fill both tables, and
        /// the calc environment is created last.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            // The engine is created only on the first call. Later calls reinitialize the same
            // instance.
            if (m_Bebop == null)
            {
                m_Bebop = new BebopCdpRL1xEvHandler(BebopServer);
            }
            m_Bebop.Initialize(RadioLink, NUM_OF_MAX_SLOTS_FULL_MODE);
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);

            // Removes the handler from an earlier Initialize so that repeated calls do not deliver
            // Completed to OnBebopDone more than once.
            if (m_BebopCompletedEventHandler != null)
            {
                m_Bebop.Completed -= m_BebopCompletedEventHandler;
            }
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            // Starting acquisition settings: a sample time of 1/7.5e6 s, about 133.3 ns, and a 1.5
            // MHz IF bandwidth. SetupTask later gives SampleTime to the acquisition handler.
            m_Variables["SampleTime"].Value = 1 / 7.5e6;
            m_Variables["IFBW"].Value = 1.5e6;

            InitializeParams();
            ConstructRelations();
            TransferParameterVariablesToBebop();
            ResetTracesAndScalarResults();

            CalcResultsCdpRlCdma1xev.CreateEnvironment(m_calcEnvironment);
        }
        
        /// <summary>
        /// Reserves each segment's capacity from the array manager and then resizes it to length
        /// zero, so it starts empty while its storage is already held. The calc module reserves its
        /// own segments with the long-mode sizes and 512.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, System.EventArgs args)
        {

            base.OnAllocateArraySegments(sender, args);

            // Example: the three symbol error segments each reserve 98304 floats, the corrected IQ
            // segments 196608, and the chip power segment 737280.
            this.AllocSegment<float>(m_symbolEvmVr, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment<float>(m_symbolMagErrorVr, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment<float>(m_symbolPhaseErrorVr, MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment<float>(m_correctedIqVr, 2 * MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment<float>(m_correctedIqDispVr, 2 * MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment<float>(m_symbolPowerVr, MAX_SYMBOL_POINTS_LONG_MODE).Resize(0);
            this.AllocSegment<float>(m_symbolPowerDispVr, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            this.AllocSegment<float>(m_chipPowerVr, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            this.AllocSegment<float>(m_demodBitsAllVr, 2 * MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment<float>(m_demodBitsVr, 2 * MAX_SYMBOL_POINTS_FULL_MODE).Resize(0);
            this.AllocSegment<float>(m_demodBitsIorQVr, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            this.AllocSegment<float>(m_demodBitsPackedVr, MAX_CHIP_POINTS_LONG_MODE).Resize(0);
            // The per-slot mod scheme trace needs only 256 entries, far fewer than the
            // symbol-sized segments.
            this.AllocSegment<float>(m_ModSchemeSlotVr, 256).Resize(0);

            CalcResultsCdpRlCdma1xev.OnAllocateArraySegments(m_calcEnvironment, ArrayManagerObserver, MAX_SYMBOL_POINTS_LONG_MODE, MAX_CHIP_POINTS_LONG_MODE, 512);
        }

        /// <summary>
        /// Sets every result segment to length zero and stores the same instances back under their
        /// keys. It replaces the double-array traces with one shared {-999.0} and SlotHarqCqiVr
        /// with {-999}, and resets the acquisition scalars. The engine-coupled keys are left to
        /// ResetBebopTracesAndScalarResults.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            double[] vecD = { -999.0 };
            float[] vecF = { -999f };
            int[] vecI   = { -999 };
            bool[] vecB  = { false };

            m_iqRawDataVr.Resize(0);
            m_symbolEvmVr.Resize(0);
            m_symbolMagErrorVr.Resize(0);
            m_symbolPhaseErrorVr.Resize(0);
            m_correctedIqVr.Resize(0);
            m_correctedIqDispVr.Resize(0);
            m_symbolPowerVr.Resize(0);
            m_symbolPowerDispVr.Resize(0);
            m_chipPowerVr.Resize(0);
            m_demodBitsAllVr.Resize(0);
            m_demodBitsVr.Resize(0);
            m_demodBitsIorQVr.Resize(0);
            m_demodBitsPackedVr.Resize(0);
            m_ModSchemeSlotVr.Resize(0);

            // Storing the instances again puts these segments back under their keys, even if
            // something else had stored other objects there since.
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;

            m_Variables["CodeDomainPowerVr"].Value = vecD;
            m_Variables["CodeDomainErrorVr"].Value = vecD;
            m_Variables["SymbolRateVr"].Value = vecD;
            m_Variables["SymbolWidthVr"].Value = vecD;
            m_Variables["ActiveStateVr"].Value = vecD;
            m_Variables["SymbolEvmVr"].Value = m_symbolEvmVr;
            m_Variables["SymbolMagErrorVr"].Value = m_symbolMagErrorVr;
            m_Variables["SymbolPhaseErrorVr"].Value = m_symbolPhaseErrorVr;
            m_Variables["CorrectedIqVr"].Value = m_correctedIqVr;
            m_Variables["CorrectedIqDispVr"].Value = m_correctedIqDispVr;
            m_Variables["SymbolPowerVr"].Value = m_symbolPowerVr;
            m_Variables["SymbolPowerDispVr"].Value = m_symbolPowerDispVr;
            m_Variables["ChipPowerVr"].Value = m_chipPowerVr;
            m_Variables["DemodBitsAllVr"].Value = m_demodBitsAllVr;
            m_Variables["DemodBitsVr"].Value = m_demodBitsVr;
            m_Variables["DemodBitsIorQVr"].Value = m_demodBitsIorQVr;
            m_Variables["DemodBitsPackedVr"].Value = m_demodBitsPackedVr;
            m_Variables["ModSchemeSlotVr"].Value = m_ModSchemeSlotVr;
            m_Variables["SlotHarqCqiVr"].Value = vecI;

            // IsNotConsistentForPostProcess reads these values, so after a reset, post-processing
            // decisions rest on them until ExecutePostAcqProcess writes the real point count and
            // rate.
            m_Variables["ActualAcquisitionPointsSr"].Value = 0;
            m_Variables["SampleRateSr"].Value = -999.0;
            m_Variables["IFBWSr"].Value = 0.0;
            m_Variables["ModSchemeSr"].Value = 0;
        }

        /// <summary>
        /// Writes defaults into the engine-coupled keys, so output from an earlier engine run is
        /// not shown after a failed or fresh acquisition. Vector keys get either vecF, a
        /// one-element {-999f} array, or initArraySegF.
        /// </summary>
        private void ResetBebopTracesAndScalarResults()
        {
            double[] vecD  = { -999.0 };
            float[] vecF   = { -999f };
            int[] vecI     = { -999 };
            bool[] vecB    = { false };
            // A new array manager over vecF is built on every call, and initArraySegF is allocated
            // from it with vecF's length of one.
            ArrayManager<float> arrayMngr = new ArrayManager<float>(vecF);
            arrayMngr.AllocSegment(initArraySegF, vecF.Length);

            m_Variables["activeChannelListV"].Value = vecF;
            m_Variables["activeChannelTauV"].Value = vecF;
            m_Variables["activeChannelThetaV"].Value = vecF;
            m_Variables["burstedChannelFlag"].Value = false;
            m_Variables["burstedChannelFlagI"].Value = false;
            m_Variables["burstedChannelFlagQ"].Value = false;
            m_Variables["channelAnalysisDemodulatedSymbolBV"].Value = vecB;
            m_Variables["QPSKchannelAnalysisDemodulatedSymbolBV"].Value = vecB;
            m_Variables["PSK8channelAnalysisDemodulatedSymbolBV"].Value = vecB;
            m_Variables["channelAnalysisDespreadSymbolPowerV"].Value = initArraySegF;
            m_Variables["channelAnalysisDespreadSymbolV"].Value = initArraySegF;
            m_Variables["channelAnalysisModFormat"].Value = EVDO.ModFormat.QPSK;
            m_Variables["descrambledChipV"].Value = initArraySegF;
            m_Variables["detectedPreambleSignature"].Value = 0;
            m_Variables["firstPcgIndex"].Value = 0;
            m_Variables["globalDecisionPointV"].Value = initArraySegF;
            m_Variables["globalEVMPointsPerDecision"].Value = 1;
            m_Variables["globalEVMV"].Value = initArraySegF;
            m_Variables["globalErrorV"].Value = initArraySegF;
            m_Variables["globalGainImbalance"].Value = 0.0;
            m_Variables["globalIQOffset"].Value = 0.0;
            m_Variables["globalMagnitudeErrorV"].Value = initArraySegF;
            m_Variables["globalPeakEVM"].Value = 0.0;
            m_Variables["globalPeakEVMIndex"].Value = 0;
            m_Variables["globalPeakMagErrorIndex"].Value = 0;
            m_Variables["globalPeakMagnitudeError"].Value = 0.0;
            m_Variables["globalPeakPhaseError"].Value = 0.0;
            m_Variables["globalPeakPhaseErrorIndex"].Value = 0;
            m_Variables["globalPhaseErrorV"].Value = initArraySegF;
            m_Variables["globalPhaseOffsetInDegs"].Value = 0.0;
            m_Variables["globalQuadratureError"].Value = 0.0;
            m_Variables["globalReferenceV"].Value = initArraySegF;
            m_Variables["globalRho"].Value = 0f;
            m_Variables["globalRmsEVM"].Value = 0f;
            m_Variables["globalRmsFrequencyError"].Value = 0.0;
            m_Variables["globalRmsMagnitudeError"].Value = 0.0;
            m_Variables["globalRmsPhaseError"].Value = 0.0;
            m_Variables["modFormatListV"].Value = vecF;
            m_Variables["normalizedCDEV"].Value = initArraySegF;
            m_Variables["normalizedCDPV"].Value = initArraySegF;
            m_Variables["normalizedPSCHPowerInDB"].Value = 0f;
            m_Variables["normalizedSSCHPowerInDB"].Value = 0f;
            m_Variables["numActiveChannels"].Value = 0;
            m_Variables["peakActiveCdeCodeIndex"].Value = 0;
            m_Variables["peakActiveCdeCodeLevel"].Value = 0;
            m_Variables["peakActiveCdeValue"].Value = 0f;
            m_Variables["peakCdeCodeIndex"].Value = 0;
            m_Variables["peakCdeCodeLevel"].Value = 0;
            m_Variables["peakCdeValue"].Value = 0f;
            m_Variables["syncSlotFormatUsed"].Value = 0;
            m_Variables["symbolDecisionPointV"].Value = initArraySegF;
            m_Variables["symbolEVMV"].Value = initArraySegF;
            m_Variables["symbolErrorV"].Value = initArraySegF;
            m_Variables["symbolMagnitudeErrorV"].Value = initArraySegF;
            m_Variables["symbolPeakEVM"].Value = 0.0;
            m_Variables["symbolPeakEVMIndex"].Value = 0;
            m_Variables["symbolPeakMagErrorIndex"].Value = 0;
            m_Variables["symbolPeakMagnitudeError"].Value = 0.0;
            m_Variables["symbolPeakPhaseError"].Value = 0.0;
            m_Variables["symbolPeakPhaseErrorIndex"].Value = 0;
            m_Variables["symbolPhaseErrorV"].Value = initArraySegF;
            m_Variables["symbolPowerOnOffBV"].Value = vecB;
            m_Variables["symbolPowerOnOffBVCwl"].Value = 2;
            m_Variables["symbolReferenceV"].Value = initArraySegF;
            m_Variables["symbolRho"].Value = 0.0;
            m_Variables["symbolRmsEVM"].Value = 0.0;
            m_Variables["symbolRmsMagnitudeError"].Value = 0.0;
            m_Variables["symbolRmsPhaseError"].Value = 0.0;
            m_Variables["syncFrequencyErrorInHz"].Value = 0.0;
            m_Variables["tDPCHConfidenceLevelInPercent"].Value = 0.0;
            m_Variables["tDPCHNumPilotBits"].Value = 0;
            m_Variables["tDPCHStatus"].Value = "TBD";
            m_Variables["tDPCHValue"].Value = 0;
            m_Variables["timeOffset"].Value = 0.0;
            m_Variables["totalPowerFullLengthInDBm"].Value = 0f;
            m_Variables["totalPowerInThisSlotInDBm"].Value = 0f;
            m_Variables["unnormalizedCDEV"].Value = initArraySegF;
            m_Variables["unnormalizedCDPV"].Value = initArraySegF;
            m_Variables["unnormalizedPSCHPowerInDBm"].Value = 0f;
            m_Variables["unnormalizedSSCHPowerInDBm"].Value = 0f;
        }

        /// <summary>
        /// The Enabled setter calls this under Lock when enabling. It empties the segments,
        /// rebuilds the snapshot that ReleaseResources cleared, and prepares the calc environment.
        /// </summary>
        public override void PrepareResources()
        {
            m_iqRawDataVr.Resize(0);
            m_symbolEvmVr.Resize(0);
            m_symbolMagErrorVr.Resize(0);
            m_symbolPhaseErrorVr.Resize(0);
            m_correctedIqVr.Resize(0);
            m_correctedIqDispVr.Resize(0);
            m_symbolPowerVr.Resize(0);
            m_symbolPowerDispVr.Resize(0);
            m_chipPowerVr.Resize(0);
            m_demodBitsAllVr.Resize(0);
            m_demodBitsVr.Resize(0);
            m_demodBitsIorQVr.Resize(0);
            m_demodBitsPackedVr.Resize(0);
            m_ModSchemeSlotVr.Resize(0);

            // Rebuilding the snapshot here matters because every change check indexes snapshot
            // keys, and those keys were removed by ReleaseResources.
            ConstructLastExecutedParameterVariables();
            CalcResultsCdpRlCdma1xev.PrepareResources( m_calcEnvironment );
        }

        /// <summary>
        /// Releases the calc resources first, then resets the engine-coupled and result entries and
        /// clears the snapshot completely. The next change check needs PrepareResources to run
        /// first.
        /// </summary>
        public override void ReleaseResources()
        {
            CalcResultsCdpRlCdma1xev.ReleaseResources(m_calcEnvironment);

            ResetBebopTracesAndScalarResults();
            ResetTracesAndScalarResults();
            m_LastExecutedParameters.Clear();
        }

        /// <summary>
        /// Copies vec2 into vec1 up to the shorter length. A 100-element source copies 81 values
        /// into the 81-element snapshot and drops the rest, while a 40-element source leaves the
        /// snapshot's last 41 values as they were.
        /// </summary>
        private void CopyBoolVector(bool[] vec1, bool[] vec2)
        {
            var count = Math.Min(vec1.Length, vec2.Length);
            for (var i = 0; i < count; i++)
            {
                vec1[i] = vec2[i];
            }
        }

        /// <summary>
        /// Copies each key of dest from source; keys that exist only in source are ignored. The two
        /// float vectors and the bool mask are copied into the arrays dest already holds. Plain
        /// assignment, as used for the other keys, would make the snapshot refer to the live array,
        /// and an in-place edit would then compare equal to itself.
        /// </summary>
        private void CopyVariables(IVariables source, IVariables dest)
        {
            foreach ( string key in dest.Keys )
            {
                if ( key == "activeFlagUserEntryV" || key == "modFormatUserEntryV"  )
                {
                    EVDOMacUitilities.CopyVector((float[])dest[key].Value, (float[])source[key].Value);
                }
                else if ( key == "EVDOUpLongCodeMaskBV" )
                {
                    CopyBoolVector((bool[])dest[key].Value, (bool[])source[key].Value);
                }
                else
                {
                    dest[key].Value = source[key].Value;
                }
            }
        }

        /// <summary>
        /// Returns the broadest rerun that any difference needs, checking composite, then channel,
        /// then calc. For example, a changed MeasType alone gives CALC_RESULTS_ONLY, while a
        /// changed demodAnalysisPCGOffset gives COMPOSITE_ANALYSIS_REQUIRED, because the composite
        /// check is asked first.
        /// </summary>
        private EVDO.DemodPostProcessType DecidePostProcessType()
        {
            EVDO.DemodPostProcessType result;

            if (IsParameterChangedForCompositeAnalysis())
            {
                result = EVDO.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED;
            }
            else if (IsParameterChangedForChannelAnalysis())
            {
                result = EVDO.DemodPostProcessType.CHANNEL_ANALYSIS_ONLY;
            }
            else if (IsParameterChangedForCalcResults())
            {
                result = EVDO.DemodPostProcessType.CALC_RESULTS_ONLY;
            }
            else
            {
                result = EVDO.DemodPostProcessType.NO_POSTPROCESS;
            }

            return result;
        }

        /// <summary>
        /// Every comparison runs even after one has set result, so the method only reports whether
        /// anything in its list differs. Each cast must match the type stored in both tables;
        /// unboxing a stored double as float, for example, throws InvalidCastException.
        /// </summary>
        private bool IsParameterChangedForCompositeAnalysis()
        {
            bool result = false;

            if ((int)m_LastExecutedParameters["EVDOUpSubtype"].Value != (int)m_Variables["EVDOUpSubtype"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["syncModeSelection"].Value != (int)m_Variables["syncModeSelection"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["modFormatIDMode"].Value != (int)m_Variables["modFormatIDMode"].Value)
            {
                result = true;
            }
            {
                // Arrays are compared element by element when their lengths match, and count as
                // changed when they don't. For example, a live long code mask of 42 entries
                // against the 81-element snapshot is always a change.
                var modFormatUserEntryV = (float[])m_Variables["modFormatUserEntryV"].Value;
                var lastModFormatUserEntryV = (float[])m_LastExecutedParameters["modFormatUserEntryV"].Value;
                var num_of_elements = modFormatUserEntryV.Length;
                if (num_of_elements == lastModFormatUserEntryV.Length)
                {
                    for (int i = 0; i < num_of_elements; i++)
                    {
                        if (modFormatUserEntryV[i] != lastModFormatUserEntryV[i])
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    result = true;
                }

                var EVDOUpLongCodeMaskBV = (bool[])m_Variables["EVDOUpLongCodeMaskBV"].Value;
                var LastEVDOUpLongCodeMaskBV = (bool[])m_LastExecutedParameters["EVDOUpLongCodeMaskBV"].Value;
                if (EVDOUpLongCodeMaskBV.Length == LastEVDOUpLongCodeMaskBV.Length)
                {
                    for (int i = 0; i < LastEVDOUpLongCodeMaskBV.Length; i++)
                    {
                        if (LastEVDOUpLongCodeMaskBV[i] != EVDOUpLongCodeMaskBV[i])
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    result = true;
                }
            }

            if ((int)m_LastExecutedParameters["desiredSlotIndex"].Value != (int)m_Variables["desiredSlotIndex"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["analysisMode"].Value != (int)m_Variables["analysisMode"].Value)
            {
                result = true;
            }
            // Floats are compared with exact equality, so any difference at all in the threshold
            // counts as a change.
            if ( (float)m_LastExecutedParameters["activeIDPowerThresholdInDB"].Value != (float)m_Variables["activeIDPowerThresholdInDB"].Value )
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["spectralInversion"].Value != (bool)m_Variables["spectralInversion"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["totalNumSlots"].Value != (int)m_Variables["totalNumSlots"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["evmIncludingIQOffset"].Value != (bool)m_Variables["evmIncludingIQOffset"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["doPreFrequencyEstimationFlag"].Value != (bool)m_Variables["doPreFrequencyEstimationFlag"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["enableMultiChannelTimingCompensation"].Value != (bool)m_Variables["enableMultiChannelTimingCompensation"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["useMultiChannelEstimator"].Value != (bool)m_Variables["useMultiChannelEstimator"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["activeIDMode"].Value != (int)m_Variables["activeIDMode"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["maximumCodeLevel"].Value != (int)m_Variables["maximumCodeLevel"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["syncConfig"].Value != (int)m_Variables["syncConfig"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["minimumCodeLevel"].Value != (int)m_Variables["minimumCodeLevel"].Value)
            {
                result = true;
            }
            if ((float)m_LastExecutedParameters["alpha"].Value != (float)m_Variables["alpha"].Value)
            {
                result = true;
            }
            if ( (float)m_LastExecutedParameters["signalChipRate"].Value != (float)m_Variables["signalChipRate"].Value)
            {
                result = true;
            }
            // demodAnalysisPCGOffset is in both this list and the channel list. Because this check
            // runs first, an offset change always leads to a composite rerun.
            if ((int)m_LastExecutedParameters["demodAnalysisPCGOffset"].Value != (int)m_Variables["demodAnalysisPCGOffset"].Value)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Covers the per-channel demodulation settings. A difference here without a
        /// composite-level difference leads to ExecuteTaskChannelUpdate only.
        /// </summary>
        private bool IsParameterChangedForChannelAnalysis()
        {
            bool result = false;

            if ((int)m_LastExecutedParameters["demodAnalysisCodeIndex"].Value != (int)m_Variables["demodAnalysisCodeIndex"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["demodAnalysisCodeLevel"].Value != (int)m_Variables["demodAnalysisCodeLevel"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["demodAnalysisPCGInterval"].Value != (int)m_Variables["demodAnalysisPCGInterval"].Value)
            {
                result = true;
            }
            if ((int)m_LastExecutedParameters["demodAnalysisPCGOffset"].Value != (int)m_Variables["demodAnalysisPCGOffset"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["disableFrequencyCompensation"].Value != (bool)m_Variables["disableFrequencyCompensation"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["disablePhaseCompensation"].Value != (bool)m_Variables["disablePhaseCompensation"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["channelAnalysisPhaseOffset"].Value != (bool)m_Variables["channelAnalysisPhaseOffset"].Value)
            {
                result = true;
            }
            // String == compares by value, so "BEBOP_I" against the snapshot's initial empty
            // string counts as a change.
            if ((string)m_LastExecutedParameters["demodAnalysisIQPart"].Value != (string)m_Variables["demodAnalysisIQPart"].Value)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Covers settings that affect only the calculated results. A difference here without any
        /// demodulation-level difference leads to ExecuteTaskModuTypeUpdate and a recalculation.
        /// </summary>
        private bool IsParameterChangedForCalcResults()
        {
            bool result = false;

            if ((RLMeasType)m_LastExecutedParameters["MeasType"].Value != (RLMeasType)m_Variables["MeasType"].Value)
            {
                result = true;
            }
            if ((EVDO.CodeOrder)m_LastExecutedParameters["CodeOrder"].Value != (EVDO.CodeOrder)m_Variables["CodeOrder"].Value)
            {
                result = true;
            }
            if ((bool)m_LastExecutedParameters["IQCombined"].Value != (bool)m_Variables["IQCombined"].Value)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Derives the capture length from the slot count. Example: TotalNumSlots 16 in
        /// AnalysisMode 0 gives (16 + 7.5) / 1200 ≈ 19.58 ms, and AnalysisMode 1 adds 32 / 1200 ≈
        /// 26.67 ms, for about 46.25 ms.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "CdpCdma1xEvRev");

            base.SetupTask();

            double acquisitionTime = (TotalNumSlots + 7.5) * SLOT_INTERVAL_IN_SEC;
            if (AnalysisMode == 1)
            {
                acquisitionTime += NUM_OF_HALF_SLOTS_IN_FLAME * SLOT_INTERVAL_IN_SEC;
            }
            // Adds 50 µs to the length, and the trigger delay below is moved 50 µs earlier to
            // match. Capture therefore starts that much sooner and still reaches the same end
            // point.
            AcquisitionTime = acquisitionTime + 5e-05;
            AcquisitionPoints = 0;

            SetupParameterForIqAcqHandler();

            // Decimation is set before Setup so the handler's setup sees it.
            m_IQAcqHandler.VideoDecimation = 2;
            m_IQAcqHandler.Setup();

            // The base setup runs a second time after the handler has been set up. SampleTime and
            // TriggerDelay are written after it, so they replace anything that call may have set.
            base.SetupTask();

            m_IQAcqHandler.SampleTime = (double)m_Variables["SampleTime"].Value;
            m_IQAcqHandler.TriggerDelay = TriggerDelay - 5e-05;
            // The engine is set up last, after the acquisition parameters are fixed.
            m_Bebop.Setup();
        }

        /// <summary>
        /// Runs the full engine measurement with the current parameters. The snapshot is taken only
        /// when the run was not aborted, so after an abort the next PostProcessData still compares
        /// against the last completed run.
        /// </summary>
        protected override void ProcessData()
        {
            TransferParameterVariablesToBebop();

            m_Bebop.ExecuteTaskCdpMeasure();

            if ( m_Aborted )
            {
                return;
            }
            
            CopyVariables(m_Variables, m_LastExecutedParameters);
        }

        /// <summary>
        /// Reruns only the engine stage that the parameter changes need, recalculates the results
        /// and takes a new snapshot. Inconsistent acquisition data stops everything, and the engine
        /// is not touched.
        /// </summary>
        protected override void PostProcessData()
        {

            if (IsNotConsistentForPostProcess() == true)
            {
                m_Variables["IsPassOnPostProcess"].Value = false;
                return;
            }

            // Parameters are sent before the decision, so whichever stage runs sees the current
            // values.
            TransferParameterVariablesToBebop();

            // NO_POSTPROCESS runs no engine stage, but results are still recalculated below.
            EVDO.DemodPostProcessType postProcessType = DecidePostProcessType();

            if (postProcessType == EVDO.DemodPostProcessType.COMPOSITE_ANALYSIS_REQUIRED)
            {
                m_Bebop.ExecuteTaskCdpUpdate();
            }
            else if (postProcessType == EVDO.DemodPostProcessType.CHANNEL_ANALYSIS_ONLY)
            {
                m_Bebop.ExecuteTaskChannelUpdate();
            }
            else if (postProcessType == EVDO.DemodPostProcessType.CALC_RESULTS_ONLY)
            {
                m_Bebop.ExecuteTaskModuTypeUpdate();
            }

            // An abort here skips the calculation and leaves both the snapshot and
            // IsPassOnPostProcess as they were.
            if (m_Aborted)
            {
                return;
            }
            CalculatingResults();

            CopyVariables(m_Variables, m_LastExecutedParameters);

            m_Variables["IsPassOnPostProcess"].Value = true;
        }

        /// <summary>
        /// Sends the 28 demodulation and sync parameters to the engine's table under the same keys.
        /// MeasType, CodeOrder and IQCombined are not sent, because only the result calculation
        /// uses them.
        /// </summary>
        private void TransferParameterVariablesToBebop()
        {
            m_Bebop.Variables["EVDOUpSubtype"].Value = m_Variables["EVDOUpSubtype"].Value;
            m_Bebop.Variables["syncModeSelection"].Value = m_Variables["syncModeSelection"].Value;
            m_Bebop.Variables["modFormatIDMode"].Value = m_Variables["modFormatIDMode"].Value;
            m_Bebop.Variables["modFormatUserEntryV"].Value = m_Variables["modFormatUserEntryV"].Value;
            m_Bebop.Variables["desiredSlotIndex"].Value = m_Variables["desiredSlotIndex"].Value;
            m_Bebop.Variables["analysisMode"].Value = m_Variables["analysisMode"].Value;
            m_Bebop.Variables["activeFlagUserEntryV"].Value = m_Variables["activeFlagUserEntryV"].Value;
            m_Bebop.Variables["EVDOUpLongCodeMaskBV"].Value = m_Variables["EVDOUpLongCodeMaskBV"].Value;
            m_Bebop.Variables["activeIDPowerThresholdInDB"].Value = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_Bebop.Variables["spectralInversion"].Value = m_Variables["spectralInversion"].Value;
            m_Bebop.Variables["totalNumSlots"].Value = m_Variables["totalNumSlots"].Value;
            m_Bebop.Variables["evmIncludingIQOffset"].Value = m_Variables["evmIncludingIQOffset"].Value;
            m_Bebop.Variables["doPreFrequencyEstimationFlag"].Value = m_Variables["doPreFrequencyEstimationFlag"].Value;
            m_Bebop.Variables["enableMultiChannelTimingCompensation"].Value = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_Bebop.Variables["useMultiChannelEstimator"].Value = m_Variables["useMultiChannelEstimator"].Value;
            m_Bebop.Variables["activeIDMode"].Value = m_Variables["activeIDMode"].Value;
            m_Bebop.Variables["maximumCodeLevel"].Value = m_Variables["maximumCodeLevel"].Value;
            m_Bebop.Variables["syncConfig"].Value = m_Variables["syncConfig"].Value;
            m_Bebop.Variables["minimumCodeLevel"].Value = m_Variables["minimumCodeLevel"].Value;
            m_Bebop.Variables["alpha"].Value = m_Variables["alpha"].Value;
            m_Bebop.Variables["signalChipRate"].Value = m_Variables["signalChipRate"].Value;
            m_Bebop.Variables["demodAnalysisCodeIndex"].Value = m_Variables["demodAnalysisCodeIndex"].Value;
            m_Bebop.Variables["demodAnalysisPCGOffset"].Value = m_Variables["demodAnalysisPCGOffset"].Value;
            m_Bebop.Variables["demodAnalysisIQPart"].Value = m_Variables["demodAnalysisIQPart"].Value;
            m_Bebop.Variables["demodAnalysisCodeLevel"].Value = m_Variables["demodAnalysisCodeLevel"].Value;
            m_Bebop.Variables["demodAnalysisPCGInterval"].Value = m_Variables["demodAnalysisPCGInterval"].Value;
            m_Bebop.Variables["disableFrequencyCompensation"].Value = m_Variables["disableFrequencyCompensation"].Value;
            m_Bebop.Variables["disablePhaseCompensation"].Value = m_Variables["disablePhaseCompensation"].Value;
        }

        /// <summary>
        /// Returns true (inconsistent) unless the demod window fits in the analysed slots and the
        /// acquisition has more points than those slots need. Example: totalNumSlots 16, offset 15,
        /// interval 2 gives 17 &gt; 16, so the result is inconsistent without looking at the point
        /// count.
        /// </summary>
        private bool IsNotConsistentForPostProcess()
        {
            bool result = true;

            double sampleRateSr = (double)m_Variables["SampleRateSr"].Value;
            int actualAcquisitionPointsSr = (int)m_Variables["ActualAcquisitionPointsSr"].Value;

            int totalNumSlots = (int)m_Variables["totalNumSlots"].Value;
            int demodPcgInterval = (int)m_Variables["demodAnalysisPCGInterval"].Value;
            int demodPcgOffset = (int)m_Variables["demodAnalysisPCGOffset"].Value;

            float sigChipRate = (float)m_Variables["signalChipRate"].Value;

            if (totalNumSlots >= demodPcgOffset + demodPcgInterval)
            {
                int addedSlots = 0;

                if (AnalysisMode == 1)
                {
                    addedSlots = (int)NUM_OF_HALF_SLOTS_IN_FLAME;
                }

                // Expected count = (slots + 1 + added) × 1024 × sample rate / chip rate. For 16
                // slots in mode 0 at 7.5e6 samples/s and 1.2288e6 chips/s: 17 × 1024 = 17408, and
                // 17408 × 7.5e6 / 1.2288e6 = 106250.
                int expectedAcquisitionPoints = (int)(((totalNumSlots + 1 + addedSlots) * 1024) * sampleRateSr / sigChipRate);

                // The actual count must be strictly greater. Exactly 106250 points in the example
                // above still counts as inconsistent.
                if (actualAcquisitionPointsSr > expectedAcquisitionPoints)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Handles the end of an acquisition. Copying, publishing and resetting happen only when
        /// the handler reports at least one error or warning. Otherwise it just signals AcqDone to
        /// the worker thread.
        /// </summary>
        protected override void OnAcqDataReady(object sender, EventArgs e)
        {
            if( m_Aborted == false )
            {
                if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
                {
                    EVDOMacUitilities.CopyStatusTable(m_IQAcqHandler.StatusBits, (Hashtable)m_Variables["StatusBits"].Value);

                    // Two floats per acquired point, limited to the raw segment's capacity. For
                    // example, 60000 points need 120000 floats and are cut to MaxLength if that is
                    // smaller.
                    int returnLength = m_IQAcqHandler.ActualAcquisitionPoints * 2;
                    if (returnLength > m_iqRawDataVr.MaxLength)
                    {
                        returnLength = m_iqRawDataVr.MaxLength;
                    }

                    // With no data, or a frequency-out-of-range status, it resets all results,
                    // empties the raw data and raises Completed. It then returns without
                    // signalling AcqDone.
                    if ((m_IQAcqHandler == null) || (m_IQAcqHandler.DataFloat == null) ||
                        StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
                    {
                        if ((m_IQAcqHandler == null) || (m_IQAcqHandler.DataFloat == null))
                        {
                            AssertUtil.DebugAssert(Name, false, "Acquisition fail");
                        }
                        ResetBebopTracesAndScalarResults();
                        ResetTracesAndScalarResults();
                        m_iqRawDataVr.Resize(0);
                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        return;
                    }

                    m_iqRawDataVr.Resize(returnLength);
                    m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, returnLength);

                    // The rate is the reciprocal of the handler's sample interval; an interval of
                    // 1/7.5e6 s gives 7.5e6.
                    double samplingFrequency = 1.0 / m_IQAcqHandler.SampleInterval;
                    m_Variables["samplingFrequency"].Value = samplingFrequency;
                    m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                    m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                    m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                    ResetBebopTracesAndScalarResults();
                    ResetTracesAndScalarResults();
                }
                // Reached both after the copy above and when no errors or warnings were reported.
                m_Thread.SignalEvent("AcqDone");
            }
        }

        /// <summary>
        /// Runs when the engine raises Completed. Unless the task was aborted, it calculates
        /// results and raises this object's Completed. It takes no parameter snapshot.
        /// </summary>
        private void OnBebopDone(Object source, EventArgs args)
        {
            if( m_Aborted == false )
            {
                CalculatingResults();
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }
        #region AcquisitionPostProcessing

        /// <summary>
        /// Checks the acquired data and publishes its rate and point count. When the capture is
        /// long enough, it passes the samples to the engine and runs ProcessData. Each early return
        /// on missing data skips both the engine and the Completed event.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf( Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "CdpCdma1xEvRev" );

            if( m_Aborted == true )
            {
                return;
            }
            if(m_IQAcqHandler == null)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler == null");
                return;
            }
            if(m_IQAcqHandler.DataFloat == null)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.DataFloat == null");
                return;
            }
            if(m_IQAcqHandler.ActualAcquisitionPoints == 0)
            {
                AssertUtil.DebugAssert(Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0");
                return;
            }
            int acquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            double sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;
            double ifBw = (double)m_IQAcqHandler.ActualIFBw;

            // In AnalysisMode 1 this path adds 15 slots, while SetupTask and
            // IsNotConsistentForPostProcess use 32.
            int addedSlots = 0;

            if (AnalysisMode == 1)
            {
                addedSlots = 15;
            }

            // Example: TotalNumSlots 16 at 7.5e6 samples/s and 1.2288e6 chips/s expects 17 × 1024
            // × 7.5e6 / 1.2288e6 = 106250 points in mode 0, and 32 × 1024 × 7.5e6 / 1.2288e6 =
            // 200000 in mode 1.
            int expectedAcquisitionPoints = (int)(((TotalNumSlots + 1 + addedSlots) * 1024) * sampleRate / SignalChipRate);
            // Copies two floats per point, the same layout OnAcqDataReady uses.
            m_iqRawDataVr.Resize(2 * acquisitionPoints);
            m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, 2 * acquisitionPoints);
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            // These Sr values are the ones IsNotConsistentForPostProcess reads later.
            m_Variables["SampleRateSr"].Value = sampleRate;
            m_Variables["ActualAcquisitionPointsSr"].Value = acquisitionPoints;
            m_Variables["IFBWSr"].Value = ifBw;
            m_Variables["samplingFrequency"].Value = sampleRate;

            // A short capture raises Completed without running the engine, so results stay as the
            // last reset left them.
            if (acquisitionPoints < expectedAcquisitionPoints)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // The engine gets the raw segment, the point count and the measured rate before
            // ProcessData sends the remaining parameters.
            m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
            m_Bebop.Variables["AcquisitionPoints"].Value = acquisitionPoints;
            m_Bebop.Variables["samplingFrequency"].Value = sampleRate;
            if (!m_Aborted)
            {
                ProcessData();
            }
        }

        #endregion //end of AcquisitionPostProcessing.

        #region CaptureBufferPostProcessing

        /// <summary>
        /// Same engine path as ExecutePostAcqProcess, but the samples come from the capture buffer.
        /// The base helper copies and validates them; a failure returns without running the engine.
        /// </summary>
        protected override void RunBebopEngineForCaptureBuffer()
        {
            bool isSuccess = CopyAndCheckCaptureBuffer();

            if( isSuccess == false )
            {
                return;
            }

            m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
            // The buffer holds two floats per point, so the point count is half its length; a
            // 200000-float buffer gives 100000 points.
            m_Bebop.Variables["AcquisitionPoints"].Value = CaptureBuffer.Length / 2;
            m_Bebop.Variables["samplingFrequency"].Value = SamplingFrequency;

            if (!m_Aborted)
            {
                ProcessData();
            }
        }
        #endregion //End CaptureBufferPostProcessing

        
        /// <summary>
        /// Copies the engine's composite-analysis error for the selected slot into StatusBits, then
        /// runs the result calculation unless aborted. Both ProcessData's completion handler and
        /// PostProcessData end here.
        /// </summary>
        private void CalculatingResults()
        {
            int[] errorArray = m_Bebop.ErrorCompositeAnalysisInSlot;

            // Each index is a slot, and only positive codes are looked up. With
            // demodAnalysisPCGOffset 3, a code 5 at index 3 is added, while the same code at index
            // 2 is ignored.
            for (var i = 0; i < errorArray.Length; i++)
            {
                if (errorArray[i] > 0)
                {
                    var errorInfo = m_MacErrorTable.GetErrorInfo(errorArray[i]);
                    {
                        if ((errorInfo!=null) && (errorInfo.StatusId != null))
                        {
                            if (i == (Int32)m_Variables["demodAnalysisPCGOffset"].Value)
                            {
                                // Hashtable.Add throws on a duplicate key, so the guard skips a
                                // status id that is already present. The first message stored for
                                // an id is the one kept.
                                if (!((Hashtable)m_Variables["StatusBits"].Value).ContainsKey(errorInfo.StatusId))
                                {
                                    ((Hashtable)m_Variables["StatusBits"].Value).Add(errorInfo.StatusId, errorInfo.Error);
                                }
                            }
                        }
                    }
                }
            }

            // The abort check comes after the status update, so error status is still recorded for
            // an aborted run.
            if(m_Aborted == true)
            {
                return;
            }

            CalcResultsCdpRlCdma1xev.Execute( RadioLink, TotalNumSlots, m_Variables, m_calcEnvironment );
        }

        /// <summary>
        /// Values are stored in m_Variables as the enum itself and unboxed with a cast. Rel is the
        /// default in both the live table and the snapshot.
        /// </summary>
        public enum RLMeasType
        {
            Rel = 0,
            Abs = 2
        }
    }
}
