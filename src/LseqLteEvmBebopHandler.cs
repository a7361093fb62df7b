/*
 * Drives an LTE EVM analysis engine reached through BebopInterface. Named inputs live in
 * m_Variables; they are copied into the m_parameterData table, sent with setParameterData and
 * committed with init, and after each go the engine's scalar results are copied back into
 * m_Variables. Setup, PrepareResources and ExecuteTask coordinate through the m_ApplyBebopNeeded
 * flag and through whether m_parameterData is empty or filled: an empty table makes the next
 * PrepareResources reselect the mediator and measurement, and the flag makes the next run send
 * every parameter. A last-look snapshot of the sent inputs, split into downlink and uplink name
 * lists, lets IsInitNeeded spot changes without resending everything. Between full sends,
 * ExecuteTask watches only the sampling frequency and, off downlink, three uplink frequencies, and
 * pushes those through a short re-apply.
 */
using System;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// A parameter usually appears in several places here: its registration in ConstructVariables
    /// or the constructor, its copy into m_parameterData in ApplyBebopInputs, its snapshot line in
    /// UpdateLastlook and a typed property. When adding or renaming a parameter, keep these in
    /// step. A name that is registered but never refreshed in UpdateLastlook keeps its
    /// construction-time snapshot, so IsInitNeeded reports it as changed once its live value moves
    /// away from the default.
    /// </summary>
    public class LseqLteEvmBebopHandler : LseqBebopHandlerBase
    {
        #region constant definition: measure type
        /// <summary>
        /// Error codes compared with the value returned by BebopInterface.reportError. Within this
        /// class only BEBOP_NO_ERROR and BEBOP_ERROR_NO_SYNC_CODE_FOUND take part in any logic;
        /// ExecuteTask uses them when it raises or clears the no-sync result after a run.
        /// </summary>
        public class BebopError
        {
            public const int BEBOP_NO_ERROR = 0;
            /// <summary>
            /// Value 17 is set by ExecuteTask itself when sync checking is on, the correlation is
            /// below SYNC_CORR_MIN and the engine reported no error. When checking is off,
            /// ExecuteTask turns an engine-reported 17 back into 0.
            /// </summary>
            public const int BEBOP_ERROR_NO_SYNC_CODE_FOUND = 17;
            public const int BEBOP_ERROR_PARM = 18;
            public const int BEBOP_ERROR_NOT_IMPLEMENTED = 25;
            public const int BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT = 109;
        }

        /// <summary>
        /// HW_ACC_FFT_EQ equals the bitwise OR of the two values above it: 0x1 | 0x2 = 0x3.
        /// </summary>
        public enum LteHwAccModeType
        {
            HW_ACC_FRAME_ALIGN = 0x1,
            HW_ACC_FFT = 0x2,
            HW_ACC_FFT_EQ = 0x3,
        }

        /// <summary>
        /// ApplyBebopInputs sends this value cast to int, so NORMAL goes out as 1 and EXTREME as 2.
        /// The live variable and its snapshot both keep the enum type, so IsInitNeeded compares
        /// enum with enum.
        /// </summary>
        public enum LteChannelConditionType
        {
            NORMAL = 1,
            EXTREME = 2
        }

        /// <summary>
        /// Keys into m_outputData. AddElementsOutputData seeds them and the underscore-prefixed
        /// result properties read them back. The last constant has no underscore prefix and names
        /// an input parameter registered in ConstructVariables, not an output.
        /// </summary>
        public class NameStringsEx
        {
            public const string _FofdmMagnitudeErr = "fofdmMagnitudeErr";
            public const string _FofdmPhaseErr = "fofdmPhaseErr";
            public const string _LteEqFreqPerSlotV2D = "lteEqFreqPerSlotV2D";
            public const string _FofdmEqFreqV = "fofdmEqFreqV";
            public const string _LteAveragedSpectrumRippleV = "lteAveragedSpectrumRippleV";
            public const string _LteAveInbandEmissionsPwrPerRBLayer0V = "lteAveInbandEmissionsPwrPerRBLayer0V";
            public const string _LteAveInbandEmissionsTestLimitPerRBLayer0V = "lteAveInbandEmissionsTestLimitPerRBLayer0V";
            public const string _LteActiveNumPerRBLayer0V = "lteActiveNumPerRBLayer0V";
            public const string LteEnableExtSpecialDMRS = "lteEnableExtSpecialDMRS";
        }

        /// <summary>
        /// Chooses what InitBebopInterfaceSub asks the engine to measure. EVM selects "EVM", HWACC
        /// selects "HWACCEVM" and BER selects nothing. Setup compares the current value with the
        /// one last configured to decide whether the engine must be reloaded.
        /// </summary>
        internal enum LteMeasType
        {
            EVM = 0,
            BER = 1,
            HWACC = 2,
        }
        #endregion
        #region public variable members

        /// <summary>
        /// Threshold for the no-sync rule in ExecuteTask. With CheckSyncNotFound on, a
        /// fofdmSyncCorr strictly below 0.4 turns a clean run into BEBOP_ERROR_NO_SYNC_CODE_FOUND.
        /// A correlation of exactly 0.4 passes.
        /// </summary>
        internal const double SYNC_CORR_MIN = 0.4;
        /// <summary>
        /// Last error code. It is taken from reportError after each go, may then be adjusted by the
        /// sync rule, and is exposed through Error.
        /// </summary>
        private int m_error;
        #endregion

        #region private variable member
        /// <summary>
        /// Table passed to setParameterData. Whether it is empty also acts as state:
        /// ClearBebopInterface empties it, and PrepareResources selects the mediator and
        /// measurement only while it is empty. ExecuteTask reads the frequencies last sent back
        /// from this table, and ApplyCompositeAnalysisShort resends it with only those keys
        /// updated.
        /// </summary>
        private System.Collections.Hashtable m_parameterData = new System.Collections.Hashtable();
        /// <summary>
        /// Filled by getOutputData after each go and seeded by AddElementsOutputData. The scalar
        /// entries are boxed ints or doubles whose types must match the casts in the result
        /// properties, because unboxing to a different numeric type throws InvalidCastException.
        /// </summary>
        protected System.Collections.Hashtable m_outputData = new System.Collections.Hashtable();
        private Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();
        /// <summary>
        /// Snapshot of the input values as last sent, keyed by the same names as m_Variables. Array
        /// entries are private copies, never the live arrays. That way an in-place edit to a live
        /// array still differs from the snapshot and IsInitNeeded detects it.
        /// </summary>
        private System.Collections.Hashtable m_parameterDataLastlook = new System.Collections.Hashtable();
        /// <summary>
        /// Names whose change triggers a re-init while lteLinkDirection is downlink. The list is
        /// filled from the first flag passed to AddVariableAndDataLastlook, and a name may also be
        /// on m_lastlookUplink.
        /// </summary>
        private List<string> m_lastlookDownlink = new List<string>();
        /// <summary>
        /// Names checked by IsInitNeeded for every link direction other than downlink. The list is
        /// filled from the second flag passed to AddVariableAndDataLastlook.
        /// </summary>
        private List<string> m_lastlookUplink = new List<string>();
        /// <summary>
        /// When true, the next ExecuteTask sends the full parameter set and refreshes the snapshot.
        /// Initialize, PrepareResources and a reloading Setup set it. Only ExecuteTask clears it,
        /// after its full send; InitParametersIfNeeded leaves it set.
        /// </summary>
        private bool m_ApplyBebopNeeded = true;
        /// <summary>
        /// Link direction the engine was last configured for. PrepareResources records it and Setup
        /// compares against it. Its initial value, 2, is also the default of lteLinkDirection in
        /// ConstructVariables, so the two start out equal.
        /// </summary>
        private int m_prevLinkDirection = 2;
        /// <summary>
        /// Switch for the no-sync rule in ExecuteTask, exposed as CheckSyncNotFound.
        /// </summary>
        private bool m_CheckSyncNotFound = true;
        private double[] LteIFBWArray = new double[] { 3.072E6, 6.144E6, 6.144E6, 15.288E6, 24.576E6, 24.576E6 };

        /// <summary>
        /// m_previousMeas is the measurement last configured by InitBebopInterfaceSub.
        /// m_currentMeas is set through LteMeas. If they differ at the next enabled Setup, the
        /// engine is reloaded.
        /// </summary>
        private LteMeasType m_previousMeas = LteMeasType.EVM;
        private LteMeasType m_currentMeas = LteMeasType.EVM;

        /// <summary>
        /// Fixed for the lifetime of the handler. It decides whether the TDD-only names are
        /// registered at all and whether lteDuplexMode is sent as 2 or 1. It also decides whether
        /// the TDD blocks of ApplyBebopInputs and UpdateLastlook run.
        /// </summary>
        protected readonly bool m_isTDD;

        #endregion

        /// <summary>
        /// Delegates to the full constructor with isPolarOn set to false.
        /// </summary>
        public LseqLteEvmBebopHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer, bool isTDD) : this(bebopServer, isTDD, false)
        {
        }

        #region member function definitions
        /// <summary>
        /// The TDD-only names are registered here, after m_isTDD has been assigned.
        /// ConstructVariables registers only the names shared by FDD and TDD.
        /// </summary>
        public LseqLteEvmBebopHandler(Agilent.SA.InstInterfaces.IBebopServer bebopServer, bool isTDD, bool isPolarOn) : base(bebopServer)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BebopLteHandler", "BebopLteFddHandler");

            m_isTDD = isTDD;

            if (m_isTDD)
            {
                // The two flags are passed as the isDL and isUL arguments of
                // AddVariableAndDataLastlook. The first puts a name on the downlink check list and
                // the second on the uplink list. With both true, as here, a change to the name is
                // checked whatever the direction.
                bool blockEnabled = true;
                bool blockDisabled = true;

                AddVariableAndDataLastlook("lteTDDLinkAllocation", 0, blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteTDDSpeSubframe", 0, blockEnabled, blockDisabled);

                AddVariableAndDataLastlook("lteOppDirectionPresent", false, blockEnabled, blockDisabled);

                // block 2500
                blockEnabled = true;
                // Downlink-only from here. These second-frame names are compared by IsInitNeeded
                // only while lteLinkDirection is downlink.
                blockDisabled = false;
                AddVariableAndDataLastlook("ltePhichMiDefinition", 0, blockEnabled, blockDisabled);
                // Each array default is a one-element array. AddVariableAndDataLastlook snapshots
                // a separate copy, so the live array and the snapshot start equal but independent.
                AddVariableAndDataLastlook("lteDataBurstSlotSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstActiveSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstLengthSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstEnabledSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstModFormatSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstScaleFactorSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstRBSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstUserAllocSecondFrameV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteDataBurstScaleFactorUESpecificRSSecondFrameV", new float[1], blockEnabled, blockDisabled);

                // block 3300
                blockEnabled = false;
                // Uplink-only from here. These names are compared only when the direction is not
                // downlink.
                blockDisabled = true;
                AddVariableAndDataLastlook("ltePRACHSyncResourceV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteSRSMaxUpPtsV", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteSRSNraS1V", new float[1], blockEnabled, blockDisabled);
                AddVariableAndDataLastlook("lteSRSNraS6V", new float[1], blockEnabled, blockDisabled);
            }
        }
        #endregion

        #region protected function definition
        /// <summary>
        /// Registers the shared variables. Inputs go through AddVariableAndDataLastlook, which
        /// gives each one a snapshot and direction-list entries. Results are added straight to
        /// m_Variables, so they never take part in change detection. For each input, the pair of
        /// flags decides which direction's IsInitNeeded check includes it.
        /// </summary>
        protected override void ConstructVariables()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ConstructVariables", "BebopLteFddHandler");
            // "Data" is added without a snapshot, and ReleaseResources later replaces it with a
            // fresh one-element array.
            m_Variables.Add("Data", new float[1]);

            // Both flags are true here, so the first block is checked for changes in either
            // direction.
            bool blockEnabled = true;
            bool blockDisabled = true;
            AddVariableAndDataLastlook("fofdmSmpFreq", 15.36E6, blockEnabled, blockDisabled);
            // Seeded from m_prevLinkDirection, so both start at 2 and Setup sees no direction
            // change until one of them moves.
            AddVariableAndDataLastlook("lteLinkDirection", m_prevLinkDirection, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteTransmissionBW", 3, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSyncType", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteCellId", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteCellIdMode", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMeasIntInSlots", 20, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMeasIntInSymbols", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMeasOffsetInSlots", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMeasOffsetInSymbols", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteResLenInSlots", 20, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteAnalysisBoundary", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteRbAutoDetectMode", 2, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteAutoDetectPowerLevels", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludeInactive", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUseDataBurstAnalysis", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUseMcFilt", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteResamplingRate", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePXSCH", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePXCCH", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludeRS", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstEnabledV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstScaleFactorV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstLengthV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstRBV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstSlotV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstModFormatV", new float[1], blockEnabled, blockDisabled);
            // One of two array defaults here with more than one element: three entries, 1, 2 and
            // 3. The snapshot gets its own three-element copy.
            AddVariableAndDataLastlook("lteDataBurstUserAllocV", new float[] { 1, 2, 3 }, blockEnabled, blockDisabled);

            // down link parameters
            blockEnabled = true;
            // Downlink-only block. These names are checked for changes only while the direction is
            // downlink. ApplyBebopInputs sends most of them only in its downlink branch;
            // lteAutoDetectPowerLevelsInPwrMode, ltePwrBstAuto and ltePilotPRS are also sent in
            // its common section.
            blockDisabled = false;
            AddVariableAndDataLastlook("lteAutoDetectPowerLevelsInPwrMode", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePwrBstAuto", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteRaRntiRangeMinVal", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteRaRntiRangeMaxVal", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteTpcRntiRangeMinVal", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteTpcRntiRangeMaxVal", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePilotPRS", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteNumTxAntenna", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteAntennaPort", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUseAntenna", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteIncludeInactivePaths", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteAntennaDetThresholdDb", -36.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSyncSigAntennaPort", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePDSCHCellSpecificRatio", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDciDetectInclude", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePBCHBitVectorSelect", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePCFICHBitVectorSelect", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePDCCHBitVectorSelect", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePDSCHBitVectorSelect", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMIMODecoding", 3, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMIMOAnalysis", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteNormalizeEqChanFreqResp", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePSCH", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludeSSCH", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePBCH", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePCFICH", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePHICH", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePSCHScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSSCHScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePBCHScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePCFICHScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDLRSScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePDCCHScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePDCCHScaleFactorIncr", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePDCCHAllocAutoDetect", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePdcchAllocConst", true, blockEnabled, blockDisabled);
            // Twenty entries, with 3 at every even index and 0 at every odd index. It is sent as a
            // ManagedVector through SetManagedVector and snapshotted through copyParamData.
            AddVariableAndDataLastlook("ltePDCCHSymbolsPerSlotV", new float[] { 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0, 3, 0 }, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePHICHScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePHICHScaleFactorIncr", 1.122018456, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePHICHDespread", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePhichAlloc", 3, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePhichDurationMode", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltepowerBoostRoundingFlag", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstPrecodingV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstNumLayersV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstCodewordsV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstCDDV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstCodebookIdxV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstScaleFactorCW1V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstModFormatCW1V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstCW0EnabledV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstCW1EnabledV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstLayer1EnabledV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstLayer2EnabledV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstLayer3EnabledV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUseSecondFrameAlloc", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUsePerAntennaEPRE", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePositioningRsActive", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEvmIncludePositioningRs", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePositioningRsScaleFactor", 1.0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePositioningRsBandwidth", 6, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePositioningRsConfigIndex", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePositioningRsNumSubframes", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMbsfnActive", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMbsfnAreaId", 0, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteNonMbsfnRegionLength", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMbsfnRSScaleFactor", 1d, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEvmIncludeMBSFNRS", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteMbsfnSfConfigV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEvmIncludePMCH", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePmchActiveV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePmchScaleFactorV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePmchModTypeV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteAntennaElementSpacing", 0.5, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteNumElementsPerAntennaGroup", 4, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteCellRSCompForUERS", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUserRNTIV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUseUESpecificRS", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUserSpecificRSActiveV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUserSpecificRSIncludeV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstScaleFactorUESpecificRSV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUserSpecificRSAntennaPortIndexV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUserNscidV", new float[1], blockEnabled, blockDisabled);

            // block 3000
            blockEnabled = false;
            // Uplink-only block. IsInitNeeded checks these names only when the direction is not
            // downlink.
            blockDisabled = true;
            AddVariableAndDataLastlook("lteULHalfSubcarShift", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePuschDftSwap", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEqMethod", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteUlSelectedUser", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHBitVectorSelect", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePUCCHRS", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludePRACH", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMIncludeSRS", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteULUserEvmExcludeTranTime", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHActive", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHActive", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHActive", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSActive", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteComputeMagPhaseErr", false, blockEnabled, blockDisabled);
            // Stored as the enum. ApplyBebopInputs converts it to int only when building the
            // parameter table.
            AddVariableAndDataLastlook("lteChannelCondition", LteChannelConditionType.NORMAL, blockEnabled, blockDisabled);
            // These three frequencies, together with fofdmSmpFreq, are the values ExecuteTask
            // watches between full sends when the direction is not downlink. A change to any of
            // them triggers ApplyCompositeAnalysisShort.
            AddVariableAndDataLastlook("lteFreqCenter", 1.0E9, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteFreqULLow", 1.0E9, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteFreqULHigh", 1.0E9, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEnableExtSpecialDMRS", true, blockEnabled, blockDisabled);

            AddVariableAndDataLastlook("lteULUserCellIDV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteULUserRntiV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteULUserSystemFrameNumberV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteULUserGrpHopV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteULUserSeqHopV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHUseChannelParamsV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHnDMRS1V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHnDMRS2V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHDeltaSSV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHFreqHoppingV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHFreqHoppingOffsetV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHFreqHoppingNsbV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHSyncSlotModeV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHSyncSlotV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHDmrsAlphaV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHDmrsGroupNumberV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHDmrsSeqNumberV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHDmrsScaleFactorV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUSCHMirroringV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteDataBurstActiveV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHUseChannelParamsV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHNRB2V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHNCS1V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHDeltaShiftV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHN1V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHN2V", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHSyncSlotModeV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHSyncSlotV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHEnabledV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHLengthV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHRBV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHSlotV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHFormatV", new float[1], blockEnabled, blockDisabled);
            // A single array instance backs both ltePUCCHAlphaV and ltePUCCHDmrsAlphaV in
            // m_Variables. An in-place edit through either property therefore shows in both until
            // one of them is replaced through its setter. Their snapshots are separate copies.
            float[] pucchAlphaV = new float[1];
            AddVariableAndDataLastlook("ltePUCCHAlphaV", pucchAlphaV, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHDmrsAlphaV", pucchAlphaV, blockEnabled, blockDisabled);
            // The two OS index names share one array in the same way as the two alpha names above.
            float[] pucchOSIdxV = new float[1];
            AddVariableAndDataLastlook("ltePUCCHOSIdxV", pucchOSIdxV, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHDmrsOSIdxV", pucchOSIdxV, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHDmrsGroupNumberV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHUserAllocV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHActiveV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHScaleFactorV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePUCCHDmrsScaleFactorV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteAutoDetectPUCCHV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHActiveV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHFirstRBV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHConfigIdxV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHLogicalRootSeqIdxV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHCyclicShiftSetV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHCyclicShiftConfigV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHPreambleIDV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePRACHScaleFactorV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSActiveV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSSyncSlotModeV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSSyncSlotV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSCyclicShiftV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSBandwidthConfigV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSBandwidthV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSSubcarOffsetV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSHoppingBandwidthV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSFreqDomainPositionV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSSubframeConfigV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSScaleFactorV", new float[1], blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSRSConfigurationIndexV", new float[1], blockEnabled, blockDisabled);

            // block 4000
            blockEnabled = true;
            // Block 4000 names are checked for changes in both directions.
            blockDisabled = true;
            AddVariableAndDataLastlook("lteCpLengthMode", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteExtendFreqLockRange", false, blockEnabled, blockDisabled);
            // Registered with default 3. ApplyBebopInputs and UpdateLastlook both use the literal
            // 3 rather than reading this variable.
            AddVariableAndDataLastlook("fofdmEqTraining", 3, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEqTrainingMovingAvg", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEqTrainingMovingAvgLength", 19, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteSymTimeAdjMode", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("fofdmSymTimeAdj", -3.125, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEvmWindowLengthMode", 1, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEvmWindowLengthSamp", 32, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("ltePowerBoostNormalize", true, blockEnabled, blockDisabled);
            // Default 2 matches the fixed value ApplyBebopInputs always sends. Timing, Freq and
            // IQOffset below likewise default to true, the value that is always sent for them,
            // while Amp and IQImb are sent from their live values.
            AddVariableAndDataLastlook("lteEVMMinimization", 2, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMMinimizationAmp", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMMinimizationTiming", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMMinimizationFreq", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMMinimizationIQOffset", true, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteEVMMinimizationIQImb", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("lteReportEvmInDb", false, blockEnabled, blockDisabled);
            AddVariableAndDataLastlook("fofdmMirrorFreq", false, blockEnabled, blockDisabled);

            // Result slots from here on. They are added without a snapshot, overwritten by
            // ExecuteTask from m_outputData and zeroed by ResetBebopTracesAndScalarResults. Each
            // slot's boxed type, int 0 or double 0.0, must match the cast in its result property.
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("fofdmMeasIntOut", 0);
            m_Variables.Add("fofdmFreqErr", 0.0);
            m_Variables.Add("fofdmIQOffset", 0.0);
            m_Variables.Add("fofdmIOffset", 0.0);
            m_Variables.Add("fofdmQOffset", 0.0);
            m_Variables.Add("fofdmSyncCorr", 0.0);
            m_Variables.Add("fofdmCPE", 0.0);
            m_Variables.Add("fofdmSymClkErr", 0.0);
            m_Variables.Add("fofdmIQGainImb", 0.0);
            m_Variables.Add("fofdmIQQuadErr", 0.0);
            m_Variables.Add("fofdmIQTimingSkew", 0.0);
            m_Variables.Add("fofdmEVM", 0.0);
            m_Variables.Add("fofdmEVMPk", 0.0);
            m_Variables.Add("fofdmEVMPkIdx", 0);
            m_Variables.Add("fofdmEVMSubcarPkIdx", 0);
            m_Variables.Add("fofdmDataEVM", 0.0);
            m_Variables.Add("fofdmPilotEVM", 0.0);
            m_Variables.Add("lte3gppPxschQpskEVM", 0.0);
            m_Variables.Add("lte3gppPxschQam16EVM", 0.0);
            m_Variables.Add("lte3gppPxschQam64EVM", 0.0);

            m_Variables.Add("lteDetCpLengthMode", 0);
            m_Variables.Add("lteReportedEvmSymTimeAdj", 0);
            m_Variables.Add("lteAnalysisStartSlotIdx", 0);
            m_Variables.Add("lteDetCellIdSector", 0);
            m_Variables.Add("lteDetCellIdGroup", 0);
            m_Variables.Add("lteDetCellId", 0);
            m_Variables.Add("lteDetResLenInSlots", 0);

            m_Variables.Add("lteRSTP", 0.0);
            m_Variables.Add("lteOSTP", 0.0);
            m_Variables.Add("lteRSRP", 0.0);
            m_Variables.Add("lteRSRQ", 0.0);
            m_Variables.Add("fofdmPreDemodStart", 0.0);
        }

        /// <summary>
        /// Adds the live variable and its last-look snapshot, and lists the name under the
        /// directions whose changes should trigger a re-init. initialValue must not be null, because
        /// GetType() is called on it. A duplicate name throws from Hashtable.Add.
        /// </summary>
        private void AddVariableAndDataLastlook(string name, object initialValue, bool isDL, bool isUL)
        {
            m_Variables.Add(name, initialValue);

            // Arrays are snapshotted as a copy, so a later in-place edit of the live array shows
            // up as a difference. Other values are stored as they are, which works for the boxed
            // scalars and enums registered here. For example, the default {1, 2, 3} of
            // lteDataBurstUserAllocV gets its own three-element snapshot.
            if (initialValue.GetType() == typeof(float[]))
            {
                float[] snapshotCopy = new float[((float[])initialValue).Length];
                Array.Copy(((float[])initialValue), snapshotCopy, snapshotCopy.Length);
                m_parameterDataLastlook.Add(name, snapshotCopy);
            }
            else
            {
                m_parameterDataLastlook.Add(name, initialValue);
            }
            // A name can be on both lists, on one, or on neither. A name on neither list is never
            // compared by IsInitNeeded, though its snapshot is still stored.
            if (isDL)
            {
                m_lastlookDownlink.Add(name);
            }
            if (isUL)
            {
                m_lastlookUplink.Add(name);
            }
        }
        /// <summary>
        /// Setting true prepares resources under m_lock. That always sets the full-send flag, and
        /// if m_parameterData is empty it also selects the mediator and measurement. Setting false
        /// releases nothing here. m_Enabled is written last, after base.Enabled and the
        /// preparation.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                }
                m_Enabled = value;
            }
        }
        /// <summary>
        /// Marks the next run for a full parameter send and seeds m_outputData with typed defaults.
        /// The underscore result properties then have values to unbox before the first go.
        /// </summary>
        public override void Initialize(Agilent.SA.MAC.IMac obj)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "BebopLteFddHandler");

            m_ApplyBebopNeeded = true;    // always needed for ADVANCED capture mode

            AddElementsOutputData();
        }

        /// <summary>
        /// Does nothing while disabled. A changed measurement type or link direction first empties
        /// m_parameterData, which lets PrepareResources reselect the mediator and measurement, and
        /// then forces a full send on the next run. m_aborted is cleared on every enabled Setup, so
        /// an earlier abort no longer blocks Execute.
        /// </summary>
        public override void Setup()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BebopLteFddHandler");

            if (!m_Enabled)
                return;

            // Switching between HWAcc and EVM mode we should reload all bebop server
            if ((m_currentMeas != m_previousMeas) || (LteLinkDirection != m_prevLinkDirection))
            {
                // This must come before PrepareResources. If the table were still filled,
                // PrepareResources would skip the mediator and measurement setup.
                ClearBebopInterface();
                PrepareResources();
                m_ApplyBebopNeeded = true;
            }

            m_aborted = false;
        }

        /// <summary>
        /// Skips the run while disabled, or when AbortTask has been called since the last enabled
        /// Setup.
        /// </summary>
        public override void Execute()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "BebopLteFddHandler");

            if (!m_Enabled || m_aborted)
                return;

            ExecuteTask();
        }

        // this function used by external driver for SvciClient only
        public bool InitParametersIfNeeded()
        {
            // Returns true when a full send happened. Unlike ExecuteTask, this path does not clear
            // m_ApplyBebopNeeded, so the next ExecuteTask still sends everything once more. When
            // the flag is already false, a send happens only if IsInitNeeded finds a live value
            // that differs from the snapshot.
            bool initApplied = false;
            // intialize parameterdata for each Execution
            if (m_ApplyBebopNeeded || IsInitNeeded())
            {
                ApplyBebopInputs();        // should be called after bebop setup
                // The snapshot is refreshed right after the send, so it matches what the engine
                // has just received and IsInitNeeded reports no change until a live value moves.
                UpdateLastlook();
                initApplied = true;
            }
            return initApplied;
        }
        /// <summary>
        /// Runs one measurement. It sends either the full parameter set or only the changed
        /// frequencies, hands over the input data, runs the engine, copies the scalar results into
        /// m_Variables, applies the no-sync rule and then raises completion. Changes to parameters
        /// other than the watched frequencies are not detected on this path; only IsInitNeeded,
        /// through InitParametersIfNeeded, compares the whole snapshot.
        /// </summary>
        private void ExecuteTask()
        {
            SpeedMarker.Mark("ClteBebopHandler.ExecuteTask.Start");

            // First run after setup: the full parameter set is always sent. The flag is cleared
            // afterwards.
            if (m_ApplyBebopNeeded)
            {
                ApplyBebopInputs();        // should be called after bebop setup
                UpdateLastlook();
                // Cleared only after the snapshot refresh, so later runs take the cheaper
                // frequency-only path until the flag is set again.
                m_ApplyBebopNeeded = false;
            }
            else
            {
                // Off downlink, four values are compared with those last sent: fofdmSmpFreq,
                // lteFreqCenter, lteFreqULLow and lteFreqULHigh. Any difference triggers a short
                // apply and refreshes those four snapshot entries. Example: 15.36E6 was last sent
                // as the sampling frequency and the live value is now 30.72E6, so the short apply
                // runs.
                if (LteLinkDirection != (int)LteLinkDir.DOWNLINK)
                {
                    // These unboxing casts need the entries to be doubles already present in
                    // m_parameterData. Only the non-downlink branch of ApplyBebopInputs stores the
                    // three uplink frequencies, so the earlier full send must have run in a
                    // non-downlink direction.
                    double parmCenterFreqHz = (double)m_parameterData["fofdmSmpFreq"];
                    double fofdmCenterFreqHz = FoFdmSamplingFrequency;

                    double parmProcLoFreqHz = (double)m_parameterData["lteFreqCenter"];
                    double fofdmProcLoFreqHz = LteFreqCenter;

                    double parmTxStartFreqHz = (double)m_parameterData["lteFreqULLow"];
                    double fofdmTxStartFreqHz = LteFreqULLow;

                    double parmTxStopFreqHz = (double)m_parameterData["lteFreqULHigh"];
                    double fofdmTxStopFreqHz = LteFreqULHigh;

                    if ((fofdmCenterFreqHz != parmCenterFreqHz) || 
                        (fofdmProcLoFreqHz != parmProcLoFreqHz) ||
                        (fofdmTxStopFreqHz != parmTxStopFreqHz)  ||
                        (fofdmTxStartFreqHz != parmTxStartFreqHz))
                    {
                        ApplyCompositeAnalysisShort();
                        UpdateLastlookSamplingFreq();
                    }
                }
                else
                {
                    // In downlink only the sampling frequency is watched, because that is the only
                    // key the short apply updates for downlink.
                    double parmCenterFreqHz = (double)m_parameterData["fofdmSmpFreq"];
                    double fofdmCenterFreqHz = FoFdmSamplingFrequency;

                    if (fofdmCenterFreqHz != parmCenterFreqHz)
                    {
                        ApplyCompositeAnalysisShort();
                        UpdateLastlookSamplingFreq();
                    }
                }
            }

            // Input data is set after any parameter apply and before initFPU and go.
            SetInputData();

            // always needed for ADVANCED-CAPTURE mode
            BebopInterface.initFPU();                        // should be called before go
            SpeedMarker.Mark("CEVM.MAC.Bebop.Start");
            BebopInterface.go();
            SpeedMarker.Mark("CEVM.MAC.Bebop.End");

            // The error code is read before the abort check. An aborted run therefore still leaves
            // its code in Error, but skips the result copy and OnCompleted, and m_Variables keeps
            // the previous run's results.
            m_error = BebopInterface.reportError();
            if (m_aborted)
                return;

            // output from bebop
            m_noError = BebopInterface.getOutputData(m_outputData, false);

            // The boxed objects are copied as they are. Their types are checked only later, when a
            // result property casts them; for example, FofdmMeasIntOut requires an int and
            // FofdmFreqErr a double.
            m_Variables["fofdmMeasIntOut"].Value = m_outputData["fofdmMeasIntOut"];
            m_Variables["fofdmFreqErr"].Value = m_outputData["fofdmFreqErr"];
            m_Variables["fofdmIQOffset"].Value = m_outputData["fofdmIQOffset"];
            m_Variables["fofdmIOffset"].Value = m_outputData["fofdmIOffset"];
            m_Variables["fofdmQOffset"].Value = m_outputData["fofdmQOffset"];
            m_Variables["fofdmSyncCorr"].Value = m_outputData["fofdmSyncCorr"];
            m_Variables["fofdmCPE"].Value = m_outputData["fofdmCPE"];
            m_Variables["fofdmSymClkErr"].Value = m_outputData["fofdmSymClkErr"];
            m_Variables["fofdmIQGainImb"].Value = m_outputData["fofdmIQGainImb"];
            m_Variables["fofdmIQQuadErr"].Value = m_outputData["fofdmIQQuadErr"];
            m_Variables["fofdmIQTimingSkew"].Value = m_outputData["fofdmIQTimingSkew"];
            m_Variables["fofdmEVM"].Value = m_outputData["fofdmEVM"];
            m_Variables["fofdmEVMPk"].Value = m_outputData["fofdmEVMPk"];
            m_Variables["fofdmEVMPkIdx"].Value = m_outputData["fofdmEVMPkIdx"];
            m_Variables["fofdmEVMSubcarPkIdx"].Value = m_outputData["fofdmEVMSubcarPkIdx"];
            m_Variables["fofdmDataEVM"].Value = m_outputData["fofdmDataEVM"];
            m_Variables["fofdmPilotEVM"].Value = m_outputData["fofdmPilotEVM"];
            m_Variables["lte3gppPxschQpskEVM"].Value = m_outputData["lte3gppPxschQpskEVM"];
            m_Variables["lte3gppPxschQam16EVM"].Value = m_outputData["lte3gppPxschQam16EVM"];
            m_Variables["lte3gppPxschQam64EVM"].Value = m_outputData["lte3gppPxschQam64EVM"];
            m_Variables["lteDetCpLengthMode"].Value = m_outputData["lteDetCpLengthMode"];
            m_Variables["lteReportedEvmSymTimeAdj"].Value = m_outputData["lteReportedEvmSymTimeAdj"];
            m_Variables["lteAnalysisStartSlotIdx"].Value = m_outputData["lteAnalysisStartSlotIdx"];
            m_Variables["lteDetCellIdSector"].Value = m_outputData["lteDetCellIdSector"];
            m_Variables["lteDetCellIdGroup"].Value = m_outputData["lteDetCellIdGroup"];
            m_Variables["lteDetCellId"].Value = m_outputData["lteDetCellId"];
            m_Variables["lteDetResLenInSlots"].Value = m_outputData["lteDetResLenInSlots"];
            m_Variables["lteRSTP"].Value = m_outputData["lteRSTP"];
            m_Variables["lteOSTP"].Value = m_outputData["lteOSTP"];
            m_Variables["lteRSRP"].Value = m_outputData["lteRSRP"];
            m_Variables["lteRSRQ"].Value = m_outputData["lteRSRQ"];
            m_Variables["fofdmPreDemodStart"].Value = m_outputData["fofdmPreDemodStart"];

            // report no sync found error
            if (m_CheckSyncNotFound == true && FofdmSyncCorr < SYNC_CORR_MIN && m_error == BebopError.BEBOP_NO_ERROR)
            {
                m_error = BebopError.BEBOP_ERROR_NO_SYNC_CODE_FOUND;
            }
            else if (m_CheckSyncNotFound == false && m_error == BebopError.BEBOP_ERROR_NO_SYNC_CODE_FOUND)
            {
                m_error = BebopError.BEBOP_NO_ERROR;
            }

            // Completion is raised only after the results and the final error code are in place.
            OnCompleted();
        }

        /// <summary>
        /// Configures the engine only while m_parameterData is empty. It selects the uplink or
        /// downlink mediator, records the direction and picks the measurement. A direction matching
        /// neither constant selects no mediator but is still recorded and still leads to the
        /// measurement setup. The full-send flag is set on every call, whether the table was empty
        /// or not.
        /// </summary>
        public override void PrepareResources()
        {
            // Bebop Setup should be done onece for each Setup
            if (m_parameterData.Count == 0)
            {
                if (LteLinkDirection == (int)LteLinkDir.UPLINK)
                {
                    BebopInterface.setMediator("LTEUplink", "MFG");
                }
                else if (LteLinkDirection == (int)LteLinkDir.DOWNLINK)
                {
                    BebopInterface.setMediator("LTEDownlink", "MFG");
                }
                m_prevLinkDirection = LteLinkDirection;
                InitBebopInterfaceSub();
            }
            m_ApplyBebopNeeded = true;
        }

        /// <summary>
        /// Empties the parameter table, so the next PrepareResources reconfigures the engine. It
        /// also zeroes the result variables and replaces Data with a one-element array. The
        /// snapshot and m_ApplyBebopNeeded are left as they are.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterface();
            ResetBebopTracesAndScalarResults();

            float[] dataV = new float[1];
            m_Variables["Data"].Value = dataV;
        }

        /// <summary>
        /// Sets the flag first, so Execute, ApplyBebopInputs and the result copy in ExecuteTask all
        /// see it. It then asks the engine to stop if an interface exists. The flag stays set until
        /// the next enabled Setup.
        /// </summary>
        protected override void AbortTask()
        {
            m_aborted = true;
            if (this.BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }

        #endregion

        #region property definition: Bebop parameter setup

        /// <summary>
        /// Result of the most recent call that stored m_noError: getOutputData after a run, or init
        /// after a full apply, a short apply or UpdateHwSetupData.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("DataValid")]
        public bool BebopNoError
        {
            get { return m_noError; }
        }

        /// <summary>
        /// Like every parameter property, the getter unboxes its m_Variables entry with a fixed
        /// type. The typed setter keeps that type consistent; storing a differently typed object
        /// into the variable by another route would make this cast throw InvalidCastException.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTransmissionBW
        {
            get { return (int)m_Variables["lteTransmissionBW"].Value; }
            set { m_Variables["lteTransmissionBW"].Value = value; }
        }

        /// <summary>
        /// Setup, PrepareResources, ExecuteTask, ApplyBebopInputs, IsInitNeeded and UpdateLastlook
        /// all read this to choose per-direction behaviour. A new value reaches the engine
        /// configuration only at the next enabled Setup, which compares it with m_prevLinkDirection
        /// and reloads on a mismatch.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteLinkDirection
        {
            get { return (int)m_Variables["lteLinkDirection"].Value; }
            set { m_Variables["lteLinkDirection"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteCpLengthMode
        {
            get { return (int)m_Variables["lteCpLengthMode"].Value; }
            set { m_Variables["lteCpLengthMode"].Value = value; }
        }

        /// <summary>
        /// Backed by a name that only the TDD constructor path registers.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTDDLinkAllocation
        {
            get { return (int)m_Variables["lteTDDLinkAllocation"].Value; }
            set { m_Variables["lteTDDLinkAllocation"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTDDSpeSubframe
        {
            get { return (int)m_Variables["lteTDDSpeSubframe"].Value; }
            set { m_Variables["lteTDDSpeSubframe"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteCellIdMode
        {
            get { return (int)m_Variables["lteCellIdMode"].Value; }
            set { m_Variables["lteCellIdMode"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteCellId
        {
            get { return (int)m_Variables["lteCellId"].Value; }
            set { m_Variables["lteCellId"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePilotPRS
        {
            get { return (int)m_Variables["ltePilotPRS"].Value; }
            set { m_Variables["ltePilotPRS"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteUseSecondFrameAlloc
        {
            get { return (bool)m_Variables["lteUseSecondFrameAlloc"].Value; }
            set { m_Variables["lteUseSecondFrameAlloc"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteRaRntiRangeMinVal
        {
            get { return (int)m_Variables["lteRaRntiRangeMinVal"].Value; }
            set { m_Variables["lteRaRntiRangeMinVal"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteRaRntiRangeMaxVal
        {
            get { return (int)m_Variables["lteRaRntiRangeMaxVal"].Value; }
            set { m_Variables["lteRaRntiRangeMaxVal"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTpcRntiRangeMinVal
        {
            get { return (int)m_Variables["lteTpcRntiRangeMinVal"].Value; }
            set { m_Variables["lteTpcRntiRangeMinVal"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteTpcRntiRangeMaxVal
        {
            get { return (int)m_Variables["lteTpcRntiRangeMaxVal"].Value; }
            set { m_Variables["lteTpcRntiRangeMaxVal"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteSyncSigAntennaPort
        {
            get { return (int)m_Variables["lteSyncSigAntennaPort"].Value; }
            set { m_Variables["lteSyncSigAntennaPort"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePSCHScaleFactor
        {
            get { return (double)m_Variables["ltePSCHScaleFactor"].Value; }
            set { m_Variables["ltePSCHScaleFactor"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LteSSCHScaleFactor
        {
            get { return (double)m_Variables["lteSSCHScaleFactor"].Value; }
            set { m_Variables["lteSSCHScaleFactor"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePBCHScaleFactor
        {
            get { return (double)m_Variables["ltePBCHScaleFactor"].Value; }
            set { m_Variables["ltePBCHScaleFactor"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePCFICHScaleFactor
        {
            get { return (double)m_Variables["ltePCFICHScaleFactor"].Value; }
            set { m_Variables["ltePCFICHScaleFactor"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePHICHScaleFactor
        {
            get { return (double)m_Variables["ltePHICHScaleFactor"].Value; }
            set { m_Variables["ltePHICHScaleFactor"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePHICHScaleFactorIncr
        {
            get { return (double)m_Variables["ltePHICHScaleFactorIncr"].Value; }
            set { m_Variables["ltePHICHScaleFactorIncr"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePDCCHScaleFactor
        {
            get { return (double)m_Variables["ltePDCCHScaleFactor"].Value; }
            set { m_Variables["ltePDCCHScaleFactor"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LtePDCCHScaleFactorIncr
        {
            get { return (double)m_Variables["ltePDCCHScaleFactorIncr"].Value; }
            set { m_Variables["ltePDCCHScaleFactorIncr"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LteDLRSScaleFactor
        {
            get { return (double)m_Variables["lteDLRSScaleFactor"].Value; }
            set { m_Variables["lteDLRSScaleFactor"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteUseAntenna
        {
            get { return (bool)m_Variables["lteUseAntenna"].Value; }
            set { m_Variables["lteUseAntenna"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteIncludeInactivePaths
        {
            get { return (bool)m_Variables["lteIncludeInactivePaths"].Value; }
            set { m_Variables["lteIncludeInactivePaths"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public double LteAntennaDetThresholdDb
        {
            get { return (double)m_Variables["lteAntennaDetThresholdDb"].Value; }
            set { m_Variables["lteAntennaDetThresholdDb"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePDSCHCellSpecificRatio
        {
            get { return (int)m_Variables["ltePDSCHCellSpecificRatio"].Value; }
            set { m_Variables["ltePDSCHCellSpecificRatio"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteDciDetectInclude
        {
            get { return (int)m_Variables["lteDciDetectInclude"].Value; }
            set { m_Variables["lteDciDetectInclude"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePBCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePBCHBitVectorSelect"].Value; }
            set { m_Variables["ltePBCHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePCFICHBitVectorSelect
        {
            get { return (int)m_Variables["ltePCFICHBitVectorSelect"].Value; }
            set { m_Variables["ltePCFICHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePDCCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePDCCHBitVectorSelect"].Value; }
            set { m_Variables["ltePDCCHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePDSCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePDSCHBitVectorSelect"].Value; }
            set { m_Variables["ltePDSCHBitVectorSelect"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteMIMODecoding
        {
            get { return (int)m_Variables["lteMIMODecoding"].Value; }
            set { m_Variables["lteMIMODecoding"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteMIMOAnalysis
        {
            get { return (bool)m_Variables["lteMIMOAnalysis"].Value; }
            set { m_Variables["lteMIMOAnalysis"].Value = value; }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteNormalizeEqChanFreqResp
        {
            get { return (bool)m_Variables["lteNormalizeEqChanFreqResp"].Value; }
            set { m_Variables["lteNormalizeEqChanFreqResp"].Value = value; }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePSCH
        {
            get { return (bool)m_Variables["lteEVMIncludePSCH"].Value; }
            set { m_Variables["lteEVMIncludePSCH"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludeSSCH
        {
            get { return (bool)m_Variables["lteEVMIncludeSSCH"].Value; }
            set { m_Variables["lteEVMIncludeSSCH"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePBCH
        {
            get { return (bool)m_Variables["lteEVMIncludePBCH"].Value; }
            set { m_Variables["lteEVMIncludePBCH"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePCFICH
        {
            get { return (bool)m_Variables["lteEVMIncludePCFICH"].Value; }
            set { m_Variables["lteEVMIncludePCFICH"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePHICH
        {
            get { return (bool)m_Variables["lteEVMIncludePHICH"].Value; }
            set { m_Variables["lteEVMIncludePHICH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePDCCHAllocAutoDetect
        {
            get { return (bool)m_Variables["ltePDCCHAllocAutoDetect"].Value; }
            set { m_Variables["ltePDCCHAllocAutoDetect"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePdcchAllocConst
        {
            get { return (bool)m_Variables["ltePdcchAllocConst"].Value; }
            set { m_Variables["ltePdcchAllocConst"].Value = value; }
        }

        /// <summary>
        /// The getter returns the live array itself. Because the snapshot is a separate copy, an
        /// in-place edit is still detected by IsInitNeeded.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePDCCHSymbolsPerSlotV
        {
            get { return (float[])m_Variables["ltePDCCHSymbolsPerSlotV"].Value; }
            set { m_Variables["ltePDCCHSymbolsPerSlotV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtePHICHDespread
        {
            get { return (bool)m_Variables["ltePHICHDespread"].Value; }
            set { m_Variables["ltePHICHDespread"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePhichDurationMode
        {
            get { return (int)m_Variables["ltePhichDurationMode"].Value; }
            set { m_Variables["ltePhichDurationMode"].Value = value; }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePhichAlloc
        {
            get { return (int)m_Variables["ltePhichAlloc"].Value; }
            set { m_Variables["ltePhichAlloc"].Value = value; }
        }
        /// <summary>
        /// Backed by a name registered only for TDD, and sent only by the TDD downlink block of
        /// ApplyBebopInputs.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePhichMiDefinition
        {
            get { return (int)m_Variables["ltePhichMiDefinition"].Value; }
            set { m_Variables["ltePhichMiDefinition"].Value = value; }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtepowerBoostRoundingFlag
        {
            get { return (bool)m_Variables["ltepowerBoostRoundingFlag"].Value; }
            set { m_Variables["ltepowerBoostRoundingFlag"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstPrecodingV
        {
            get { return (float[])m_Variables["lteDataBurstPrecodingV"].Value; }
            set { m_Variables["lteDataBurstPrecodingV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstNumLayersV
        {
            get { return (float[])m_Variables["lteDataBurstNumLayersV"].Value; }
            set { m_Variables["lteDataBurstNumLayersV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCodewordsV
        {
            get { return (float[])m_Variables["lteDataBurstCodewordsV"].Value; }
            set { m_Variables["lteDataBurstCodewordsV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCDDV
        {
            get { return (float[])m_Variables["lteDataBurstCDDV"].Value; }
            set { m_Variables["lteDataBurstCDDV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCodebookIdxV
        {
            get { return (float[])m_Variables["lteDataBurstCodebookIdxV"].Value; }
            set { m_Variables["lteDataBurstCodebookIdxV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstScaleFactorCW1V
        {
            get { return (float[])m_Variables["lteDataBurstScaleFactorCW1V"].Value; }
            set { m_Variables["lteDataBurstScaleFactorCW1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstModFormatCW1V
        {
            get { return (float[])m_Variables["lteDataBurstModFormatCW1V"].Value; }
            set { m_Variables["lteDataBurstModFormatCW1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCW0EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstCW0EnabledV"].Value; }
            set { m_Variables["lteDataBurstCW0EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCW1EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstCW1EnabledV"].Value; }
            set { m_Variables["lteDataBurstCW1EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLayer1EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstLayer1EnabledV"].Value; }
            set { m_Variables["lteDataBurstLayer1EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLayer2EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstLayer2EnabledV"].Value; }
            set { m_Variables["lteDataBurstLayer2EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLayer3EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstLayer3EnabledV"].Value; }
            set { m_Variables["lteDataBurstLayer3EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteCellRSCompForUERS
        {
            get { return (bool)m_Variables["lteCellRSCompForUERS"].Value; }
            set { m_Variables["lteCellRSCompForUERS"].Value = value; }
        }

        /// <summary>
        /// The second-frame properties from here are backed by names registered only for TDD. They
        /// are sent and snapshotted only when the handler is TDD and the direction value is 1.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstSlotSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstSlotSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstSlotSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstActiveSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstActiveSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstActiveSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLengthSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstLengthSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstLengthSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstEnabledSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstEnabledSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstEnabledSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstModFormatSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstModFormatSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstModFormatSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstScaleFactorSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstScaleFactorSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstScaleFactorSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstRBSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstRBSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstRBSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstUserAllocSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstUserAllocSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstUserAllocSecondFrameV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteUserRNTIV
        {
            get { return (float[])m_Variables["lteUserRNTIV"].Value; }
            set { m_Variables["lteUserRNTIV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteUseUESpecificRS
        {
            get { return (bool)m_Variables["lteUseUESpecificRS"].Value; }
            set { m_Variables["lteUseUESpecificRS"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public double LteAntennaElementSpacing
        {
            get { return (double)m_Variables["lteAntennaElementSpacing"].Value; }
            set { m_Variables["lteAntennaElementSpacing"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteNumElementsPerAntennaGroup
        {
            get { return (int)m_Variables["lteNumElementsPerAntennaGroup"].Value; }
            set { m_Variables["lteNumElementsPerAntennaGroup"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteUserSpecificRSActiveV
        {
            get { return (float[])m_Variables["lteUserSpecificRSActiveV"].Value; }
            set { m_Variables["lteUserSpecificRSActiveV"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteUserSpecificRSIncludeV
        {
            get { return (float[])m_Variables["lteUserSpecificRSIncludeV"].Value; }
            set { m_Variables["lteUserSpecificRSIncludeV"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstScaleFactorUESpecificRSV
        {
            get { return (float[])m_Variables["lteDataBurstScaleFactorUESpecificRSV"].Value; }
            set { m_Variables["lteDataBurstScaleFactorUESpecificRSV"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstScaleFactorUESpecificRSSecondFrameV
        {
            get { return (float[])m_Variables["lteDataBurstScaleFactorUESpecificRSSecondFrameV"].Value; }
            set { m_Variables["lteDataBurstScaleFactorUESpecificRSSecondFrameV"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteUserSpecificRSAntennaPortIndexV
        {
            get { return (float[])m_Variables["lteUserSpecificRSAntennaPortIndexV"].Value; }
            set { m_Variables["lteUserSpecificRSAntennaPortIndexV"].Value = value; }
        }
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteUserNscidV
        {
            get { return (float[])m_Variables["lteUserNscidV"].Value; }
            set { m_Variables["lteUserNscidV"].Value = value; }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteAntennaPort
        {
            get { return (int)m_Variables["lteAntennaPort"].Value; }
            set { m_Variables["lteAntennaPort"].Value = value; }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteNumTxAntenna
        {
            get { return (int)m_Variables["lteNumTxAntenna"].Value; }
            set { m_Variables["lteNumTxAntenna"].Value = value; }
        }

        /// <summary>
        /// Checked for changes only off downlink, but ApplyBebopInputs sends it in its common
        /// section for both directions.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteULHalfSubcarShift
        {
            get { return (bool)m_Variables["lteULHalfSubcarShift"].Value; }
            set { m_Variables["lteULHalfSubcarShift"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEqTrainingMovingAvg
        {
            get { return (bool)m_Variables["lteEqTrainingMovingAvg"].Value; }
            set { m_Variables["lteEqTrainingMovingAvg"].Value = value; }
        }
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasIntInSlots
        {
            get { return (int)m_Variables["lteMeasIntInSlots"].Value; }
            set { m_Variables["lteMeasIntInSlots"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasIntInSymbols
        {
            get { return (int)m_Variables["lteMeasIntInSymbols"].Value; }
            set { m_Variables["lteMeasIntInSymbols"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasOffsetInSlots
        {
            get { return (int)m_Variables["lteMeasOffsetInSlots"].Value; }
            set { m_Variables["lteMeasOffsetInSlots"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteMeasOffsetInSymbols
        {
            get { return (int)m_Variables["lteMeasOffsetInSymbols"].Value; }
            set { m_Variables["lteMeasOffsetInSymbols"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteAnalysisBoundary
        {
            get { return (int)m_Variables["lteAnalysisBoundary"].Value; }
            set { m_Variables["lteAnalysisBoundary"].Value = value; }
        }

        /// <summary>
        /// The stored value is kept, but ApplyBebopInputs and UpdateLastlook both use the literal 3
        /// in its place.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int FofdmEqTraining
        {
            get { return (int)m_Variables["fofdmEqTraining"].Value; }
            set { m_Variables["fofdmEqTraining"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteEqMethod
        {
            get { return (int)m_Variables["lteEqMethod"].Value; }
            set { m_Variables["lteEqMethod"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteSymTimeAdjMode
        {
            get { return (int)m_Variables["lteSymTimeAdjMode"].Value; }
            set { m_Variables["lteSymTimeAdjMode"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteEvmWindowLengthMode
        {
            get { return (int)m_Variables["lteEvmWindowLengthMode"].Value; }
            set { m_Variables["lteEvmWindowLengthMode"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteEvmWindowLengthSamp
        {
            get { return (int)m_Variables["lteEvmWindowLengthSamp"].Value; }
            set { m_Variables["lteEvmWindowLengthSamp"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteEqTrainingMovingAvgLength
        {
            get { return (int)m_Variables["lteEqTrainingMovingAvgLength"].Value; }
            set { m_Variables["lteEqTrainingMovingAvgLength"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteSyncType
        {
            get { return (int)m_Variables["lteSyncType"].Value; }
            set { m_Variables["lteSyncType"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteRbAutoDetectMode
        {
            get { return (int)m_Variables["lteRbAutoDetectMode"].Value; }
            set { m_Variables["lteRbAutoDetectMode"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtePuschDftSwap
        {
            get { return (bool)m_Variables["ltePuschDftSwap"].Value; }
            set { m_Variables["ltePuschDftSwap"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteReportEvmInDb
        {
            get { return (bool)m_Variables["lteReportEvmInDb"].Value; }
            set { m_Variables["lteReportEvmInDb"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtePowerBoostNormalize
        {
            get { return (bool)m_Variables["ltePowerBoostNormalize"].Value; }
            set { m_Variables["ltePowerBoostNormalize"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteExtendFreqLockRange
        {
            get { return (bool)m_Variables["lteExtendFreqLockRange"].Value; }
            set { m_Variables["lteExtendFreqLockRange"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteAutoDetectPowerLevels
        {
            get { return (bool)m_Variables["lteAutoDetectPowerLevels"].Value; }
            set { m_Variables["lteAutoDetectPowerLevels"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteAutoDetectPowerLevelsInPwrMode
        {
            get { return (bool)m_Variables["lteAutoDetectPowerLevelsInPwrMode"].Value; }
            set { m_Variables["lteAutoDetectPowerLevelsInPwrMode"].Value = value; }
        }

        /// <summary>
        /// Backed by the ltePwrBstAuto key rather than a key matching the property name.
        /// UpdateLastlook snapshots it under ltePwrBstAuto too.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteAutoDetectCtrlChannelLevels
        {
            get { return (bool)m_Variables["ltePwrBstAuto"].Value; }
            set { m_Variables["ltePwrBstAuto"].Value = value; }
        }

        /// <summary>
        /// ApplyBebopInputs always sends 2 and UpdateLastlook always records 2, whatever is stored
        /// here.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteEVMMinimization
        {
            get { return (int)m_Variables["lteEVMMinimization"].Value; }
            set { m_Variables["lteEVMMinimization"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMMinimizationAmp
        {
            get { return (bool)m_Variables["lteEVMMinimizationAmp"].Value; }
            set { m_Variables["lteEVMMinimizationAmp"].Value = value; }
        }

        /// <summary>
        /// The engine always receives true for this flag, and also for the Freq and IQOffset flags
        /// below, regardless of the stored value.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMMinimizationTiming
        {
            get { return (bool)m_Variables["lteEVMMinimizationTiming"].Value; }
            set { m_Variables["lteEVMMinimizationTiming"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMMinimizationFreq
        {
            get { return (bool)m_Variables["lteEVMMinimizationFreq"].Value; }
            set { m_Variables["lteEVMMinimizationFreq"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMMinimizationIQOffset
        {
            get { return (bool)m_Variables["lteEVMMinimizationIQOffset"].Value; }
            set { m_Variables["lteEVMMinimizationIQOffset"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMMinimizationIQImb
        {
            get { return (bool)m_Variables["lteEVMMinimizationIQImb"].Value; }
            set { m_Variables["lteEVMMinimizationIQImb"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludeRS
        {
            get { return (bool)m_Variables["lteEVMIncludeRS"].Value; }
            set { m_Variables["lteEVMIncludeRS"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePUCCHRS
        {
            get { return (bool)m_Variables["lteEVMIncludePUCCHRS"].Value; }
            set { m_Variables["lteEVMIncludePUCCHRS"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePXSCH
        {
            get { return (bool)m_Variables["lteEVMIncludePXSCH"].Value; }
            set { m_Variables["lteEVMIncludePXSCH"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePXCCH
        {
            get { return (bool)m_Variables["lteEVMIncludePXCCH"].Value; }
            set { m_Variables["lteEVMIncludePXCCH"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludePRACH
        {
            get { return (bool)m_Variables["lteEVMIncludePRACH"].Value; }
            set { m_Variables["lteEVMIncludePRACH"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludeSRS
        {
            get { return (bool)m_Variables["lteEVMIncludeSRS"].Value; }
            set { m_Variables["lteEVMIncludeSRS"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteEVMIncludeInactive
        {
            get { return (bool)m_Variables["lteEVMIncludeInactive"].Value; }
            set { m_Variables["lteEVMIncludeInactive"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteULUserEvmExcludeTranTime
        {
            get { return (bool)m_Variables["lteULUserEvmExcludeTranTime"].Value; }
            set { m_Variables["lteULUserEvmExcludeTranTime"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteUseDataBurstAnalysis
        {
            get { return (bool)m_Variables["lteUseDataBurstAnalysis"].Value; }
            set { m_Variables["lteUseDataBurstAnalysis"].Value = value; }
        }

        /// <summary>
        /// The engine always receives true here, independent of this property.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteUseMcFilt
        {
            get { return (bool)m_Variables["lteUseMcFilt"].Value; }
            set { m_Variables["lteUseMcFilt"].Value = value; }
        }

        /// <summary>
        /// Backed by a name registered only for TDD. It is checked for changes in both directions.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteOppDirectionPresent
        {
            get { return (bool)m_Variables["lteOppDirectionPresent"].Value; }
            set { m_Variables["lteOppDirectionPresent"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstEnabledV
        {
            get { return (float[])m_Variables["lteDataBurstEnabledV"].Value; }
            set { m_Variables["lteDataBurstEnabledV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstScaleFactorV
        {
            get { return (float[])m_Variables["lteDataBurstScaleFactorV"].Value; }
            set { m_Variables["lteDataBurstScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstLengthV
        {
            get { return (float[])m_Variables["lteDataBurstLengthV"].Value; }
            set { m_Variables["lteDataBurstLengthV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstRBV
        {
            get { return (float[])m_Variables["lteDataBurstRBV"].Value; }
            set { m_Variables["lteDataBurstRBV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstSlotV
        {
            get { return (float[])m_Variables["lteDataBurstSlotV"].Value; }
            set { m_Variables["lteDataBurstSlotV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstModFormatV
        {
            get { return (float[])m_Variables["lteDataBurstModFormatV"].Value; }
            set { m_Variables["lteDataBurstModFormatV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstUserAllocV
        {
            get { return (float[])m_Variables["lteDataBurstUserAllocV"].Value; }
            set { m_Variables["lteDataBurstUserAllocV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LteUlSelectedUser
        {
            get { return (int)m_Variables["lteUlSelectedUser"].Value; }
            set { m_Variables["lteUlSelectedUser"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public int LtePUSCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePUSCHBitVectorSelect"].Value; }
            set { m_Variables["ltePUSCHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteDataBurstActiveV
        {
            get { return (float[])m_Variables["lteDataBurstActiveV"].Value; }
            set { m_Variables["lteDataBurstActiveV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteULUserCellIDV
        {
            get { return (float[])m_Variables["lteULUserCellIDV"].Value; }
            set { m_Variables["lteULUserCellIDV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteULUserRntiV
        {
            get { return (float[])m_Variables["lteULUserRntiV"].Value; }
            set { m_Variables["lteULUserRntiV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteULUserSystemFrameNumberV
        {
            get { return (float[])m_Variables["lteULUserSystemFrameNumberV"].Value; }
            set { m_Variables["lteULUserSystemFrameNumberV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteULUserGrpHopV
        {
            get { return (float[])m_Variables["lteULUserGrpHopV"].Value; }
            set { m_Variables["lteULUserGrpHopV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LteULUserSeqHopV
        {
            get { return (float[])m_Variables["lteULUserSeqHopV"].Value; }
            set { m_Variables["lteULUserSeqHopV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHUseChannelParamsV
        {
            get { return (float[])m_Variables["ltePUSCHUseChannelParamsV"].Value; }
            set { m_Variables["ltePUSCHUseChannelParamsV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHnDMRS1V
        {
            get { return (float[])m_Variables["ltePUSCHnDMRS1V"].Value; }
            set { m_Variables["ltePUSCHnDMRS1V"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHnDMRS2V
        {
            get { return (float[])m_Variables["ltePUSCHnDMRS2V"].Value; }
            set { m_Variables["ltePUSCHnDMRS2V"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHDeltaSSV
        {
            get { return (float[])m_Variables["ltePUSCHDeltaSSV"].Value; }
            set { m_Variables["ltePUSCHDeltaSSV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHFreqHoppingV
        {
            get { return (float[])m_Variables["ltePUSCHFreqHoppingV"].Value; }
            set { m_Variables["ltePUSCHFreqHoppingV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHFreqHoppingOffsetV
        {
            get { return (float[])m_Variables["ltePUSCHFreqHoppingOffsetV"].Value; }
            set { m_Variables["ltePUSCHFreqHoppingOffsetV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHFreqHoppingNsbV
        {
            get { return (float[])m_Variables["ltePUSCHFreqHoppingNsbV"].Value; }
            set { m_Variables["ltePUSCHFreqHoppingNsbV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHSyncSlotModeV
        {
            get { return (float[])m_Variables["ltePUSCHSyncSlotModeV"].Value; }
            set { m_Variables["ltePUSCHSyncSlotModeV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHSyncSlotV
        {
            get { return (float[])m_Variables["ltePUSCHSyncSlotV"].Value; }
            set { m_Variables["ltePUSCHSyncSlotV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsAlphaV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsAlphaV"].Value; }
            set { m_Variables["ltePUSCHDmrsAlphaV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsGroupNumberV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsGroupNumberV"].Value; }
            set { m_Variables["ltePUSCHDmrsGroupNumberV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsSeqNumberV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsSeqNumberV"].Value; }
            set { m_Variables["ltePUSCHDmrsSeqNumberV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsScaleFactorV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsScaleFactorV"].Value; }
            set { m_Variables["ltePUSCHDmrsScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUSCHMirroringV
        {
            get { return (float[])m_Variables["ltePUSCHMirroringV"].Value; }
            set { m_Variables["ltePUSCHMirroringV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHUseChannelParamsV
        {
            get { return (float[])m_Variables["ltePUCCHUseChannelParamsV"].Value; }
            set { m_Variables["ltePUCCHUseChannelParamsV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHNRB2V
        {
            get { return (float[])m_Variables["ltePUCCHNRB2V"].Value; }
            set { m_Variables["ltePUCCHNRB2V"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHNCS1V
        {
            get { return (float[])m_Variables["ltePUCCHNCS1V"].Value; }
            set { m_Variables["ltePUCCHNCS1V"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHDeltaShiftV
        {
            get { return (float[])m_Variables["ltePUCCHDeltaShiftV"].Value; }
            set { m_Variables["ltePUCCHDeltaShiftV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHN1V
        {
            get { return (float[])m_Variables["ltePUCCHN1V"].Value; }
            set { m_Variables["ltePUCCHN1V"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHN2V
        {
            get { return (float[])m_Variables["ltePUCCHN2V"].Value; }
            set { m_Variables["ltePUCCHN2V"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHSyncSlotModeV
        {
            get { return (float[])m_Variables["ltePUCCHSyncSlotModeV"].Value; }
            set { m_Variables["ltePUCCHSyncSlotModeV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHSyncSlotV
        {
            get { return (float[])m_Variables["ltePUCCHSyncSlotV"].Value; }
            set { m_Variables["ltePUCCHSyncSlotV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHEnabledV
        {
            get { return (float[])m_Variables["ltePUCCHEnabledV"].Value; }
            set { m_Variables["ltePUCCHEnabledV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHLengthV
        {
            get { return (float[])m_Variables["ltePUCCHLengthV"].Value; }
            set { m_Variables["ltePUCCHLengthV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHRBV
        {
            get { return (float[])m_Variables["ltePUCCHRBV"].Value; }
            set { m_Variables["ltePUCCHRBV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHSlotV
        {
            get { return (float[])m_Variables["ltePUCCHSlotV"].Value; }
            set { m_Variables["ltePUCCHSlotV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHFormatV
        {
            get { return (float[])m_Variables["ltePUCCHFormatV"].Value; }
            set { m_Variables["ltePUCCHFormatV"].Value = value; }
        }

        /// <summary>
        /// Starts out as the same array object as LtePUCCHDmrsAlphaV. Assigning a new array through
        /// either setter separates them.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHAlphaV
        {
            get { return (float[])m_Variables["ltePUCCHAlphaV"].Value; }
            set { m_Variables["ltePUCCHAlphaV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHOSIdxV
        {
            get { return (float[])m_Variables["ltePUCCHOSIdxV"].Value; }
            set { m_Variables["ltePUCCHOSIdxV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHDmrsAlphaV
        {
            get { return (float[])m_Variables["ltePUCCHDmrsAlphaV"].Value; }
            set { m_Variables["ltePUCCHDmrsAlphaV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHDmrsOSIdxV
        {
            get { return (float[])m_Variables["ltePUCCHDmrsOSIdxV"].Value; }
            set { m_Variables["ltePUCCHDmrsOSIdxV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHDmrsGroupNumberV
        {
            get { return (float[])m_Variables["ltePUCCHDmrsGroupNumberV"].Value; }
            set { m_Variables["ltePUCCHDmrsGroupNumberV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHUserAllocV
        {
            get { return (float[])m_Variables["ltePUCCHUserAllocV"].Value; }
            set { m_Variables["ltePUCCHUserAllocV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public float[] LtePUCCHActiveV
        {
            get { return (float[])m_Variables["ltePUCCHActiveV"].Value; }
            set { m_Variables["ltePUCCHActiveV"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtePUSCHActive
        {
            get { return (bool)m_Variables["ltePUSCHActive"].Value; }
            set { m_Variables["ltePUSCHActive"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtePUCCHActive
        {
            get { return (bool)m_Variables["ltePUCCHActive"].Value; }
            set { m_Variables["ltePUCCHActive"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LtePRACHActive
        {
            get { return (bool)m_Variables["ltePRACHActive"].Value; }
            set { m_Variables["ltePRACHActive"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteSRSActive
        {
            get { return (bool)m_Variables["lteSRSActive"].Value; }
            set { m_Variables["lteSRSActive"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public bool LteComputeMagPhaseErr
        {
            get { return (bool)m_Variables["lteComputeMagPhaseErr"].Value; }
            set { m_Variables["lteComputeMagPhaseErr"].Value = value; }
        }

        /// <summary>
        /// Stored and compared as the enum. It is converted to int only in the parameter table sent
        /// to the engine.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public LteChannelConditionType LteChannelCondition
        {
            get { return (LteChannelConditionType)m_Variables["lteChannelCondition"].Value; }
            set { m_Variables["lteChannelCondition"].Value = value; }
        }

        /// <summary>
        /// Watched by ExecuteTask when the direction is not downlink. A change between full sends
        /// triggers a short apply.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LteFreqCenter
        {
            get { return (double)m_Variables["lteFreqCenter"].Value; }
            set { m_Variables["lteFreqCenter"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LteFreqULLow
        {
            get { return (double)m_Variables["lteFreqULLow"].Value; }
            set { m_Variables["lteFreqULLow"].Value = value; }
        }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Parameters")]
        public double LteFreqULHigh
        {
            get { return (double)m_Variables["lteFreqULHigh"].Value; }
            set { m_Variables["lteFreqULHigh"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEnableExtSpecialDMRS
        {
            get { return (bool)m_Variables["lteEnableExtSpecialDMRS"].Value; }
            set { m_Variables["lteEnableExtSpecialDMRS"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHScaleFactorV
        {
            get { return (float[])m_Variables["ltePUCCHScaleFactorV"].Value; }
            set { m_Variables["ltePUCCHScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHDmrsScaleFactorV
        {
            get { return (float[])m_Variables["ltePUCCHDmrsScaleFactorV"].Value; }
            set { m_Variables["ltePUCCHDmrsScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteAutoDetectPUCCHV
        {
            get { return (float[])m_Variables["lteAutoDetectPUCCHV"].Value; }
            set { m_Variables["lteAutoDetectPUCCHV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHActiveV
        {
            get { return (float[])m_Variables["ltePRACHActiveV"].Value; }
            set { m_Variables["ltePRACHActiveV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHFirstRBV
        {
            get { return (float[])m_Variables["ltePRACHFirstRBV"].Value; }
            set { m_Variables["ltePRACHFirstRBV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHConfigIdxV
        {
            get { return (float[])m_Variables["ltePRACHConfigIdxV"].Value; }
            set { m_Variables["ltePRACHConfigIdxV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHLogicalRootSeqIdxV
        {
            get { return (float[])m_Variables["ltePRACHLogicalRootSeqIdxV"].Value; }
            set { m_Variables["ltePRACHLogicalRootSeqIdxV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHCyclicShiftSetV
        {
            get { return (float[])m_Variables["ltePRACHCyclicShiftSetV"].Value; }
            set { m_Variables["ltePRACHCyclicShiftSetV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHCyclicShiftConfigV
        {
            get { return (float[])m_Variables["ltePRACHCyclicShiftConfigV"].Value; }
            set { m_Variables["ltePRACHCyclicShiftConfigV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHPreambleIDV
        {
            get { return (float[])m_Variables["ltePRACHPreambleIDV"].Value; }
            set { m_Variables["ltePRACHPreambleIDV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHScaleFactorV
        {
            get { return (float[])m_Variables["ltePRACHScaleFactorV"].Value; }
            set { m_Variables["ltePRACHScaleFactorV"].Value = value; }
        }

        /// <summary>
        /// Backed by a name registered only for TDD. It is sent only by the TDD block for direction
        /// values other than 1. The three SRS arrays at the end of this group share that rule.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePRACHSyncResourceV
        {
            get { return (float[])m_Variables["ltePRACHSyncResourceV"].Value; }
            set { m_Variables["ltePRACHSyncResourceV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSActiveV
        {
            get { return (float[])m_Variables["lteSRSActiveV"].Value; }
            set { m_Variables["lteSRSActiveV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSSyncSlotModeV
        {
            get { return (float[])m_Variables["lteSRSSyncSlotModeV"].Value; }
            set { m_Variables["lteSRSSyncSlotModeV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSSyncSlotV
        {
            get { return (float[])m_Variables["lteSRSSyncSlotV"].Value; }
            set { m_Variables["lteSRSSyncSlotV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSCyclicShiftV
        {
            get { return (float[])m_Variables["lteSRSCyclicShiftV"].Value; }
            set { m_Variables["lteSRSCyclicShiftV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSBandwidthConfigV
        {
            get { return (float[])m_Variables["lteSRSBandwidthConfigV"].Value; }
            set { m_Variables["lteSRSBandwidthConfigV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSBandwidthV
        {
            get { return (float[])m_Variables["lteSRSBandwidthV"].Value; }
            set { m_Variables["lteSRSBandwidthV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSSubcarOffsetV
        {
            get { return (float[])m_Variables["lteSRSSubcarOffsetV"].Value; }
            set { m_Variables["lteSRSSubcarOffsetV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSHoppingBandwidthV
        {
            get { return (float[])m_Variables["lteSRSHoppingBandwidthV"].Value; }
            set { m_Variables["lteSRSHoppingBandwidthV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSFreqDomainPositionV
        {
            get { return (float[])m_Variables["lteSRSFreqDomainPositionV"].Value; }
            set { m_Variables["lteSRSFreqDomainPositionV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSSubframeConfigV
        {
            get { return (float[])m_Variables["lteSRSSubframeConfigV"].Value; }
            set { m_Variables["lteSRSSubframeConfigV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSScaleFactorV
        {
            get { return (float[])m_Variables["lteSRSScaleFactorV"].Value; }
            set { m_Variables["lteSRSScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSConfigurationIndexV
        {
            get { return (float[])m_Variables["lteSRSConfigurationIndexV"].Value; }
            set { m_Variables["lteSRSConfigurationIndexV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSMaxUpPtsV
        {
            get { return (float[])m_Variables["lteSRSMaxUpPtsV"].Value; }
            set { m_Variables["lteSRSMaxUpPtsV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSNraS1V
        {
            get { return (float[])m_Variables["lteSRSNraS1V"].Value; }
            set { m_Variables["lteSRSNraS1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteSRSNraS6V
        {
            get { return (float[])m_Variables["lteSRSNraS6V"].Value; }
            set { m_Variables["lteSRSNraS6V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteResLenInSlots
        {
            get { return (int)m_Variables["lteResLenInSlots"].Value; }
            set { m_Variables["lteResLenInSlots"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool FofdmMirrorFreq
        {
            get { return (bool)m_Variables["fofdmMirrorFreq"].Value; }
            set { m_Variables["fofdmMirrorFreq"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public double FofdmSymTimeAdj
        {
            get { return (double)m_Variables["fofdmSymTimeAdj"].Value; }
            set { m_Variables["fofdmSymTimeAdj"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteUsePerAntennaEPRE
        {
            get { return (bool)m_Variables["lteUsePerAntennaEPRE"].Value; }
            set { m_Variables["lteUsePerAntennaEPRE"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePositioningRsActive
        {
            get { return (bool)m_Variables["ltePositioningRsActive"].Value; }
            set { m_Variables["ltePositioningRsActive"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEvmIncludePositioningRs
        {
            get { return (bool)m_Variables["lteEvmIncludePositioningRs"].Value; }
            set { m_Variables["lteEvmIncludePositioningRs"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public double LtePositioningRsScaleFactor
        {
            get { return (double)m_Variables["ltePositioningRsScaleFactor"].Value; }
            set { m_Variables["ltePositioningRsScaleFactor"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePositioningRsBandwidth
        {
            get { return (int)m_Variables["ltePositioningRsBandwidth"].Value; }
            set { m_Variables["ltePositioningRsBandwidth"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePositioningRsConfigIndex
        {
            get { return (int)m_Variables["ltePositioningRsConfigIndex"].Value; }
            set { m_Variables["ltePositioningRsConfigIndex"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePositioningRsNumSubframes
        {
            get { return (int)m_Variables["ltePositioningRsNumSubframes"].Value; }
            set { m_Variables["ltePositioningRsNumSubframes"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteMbsfnActive
        {
            get { return (bool)m_Variables["lteMbsfnActive"].Value; }
            set { m_Variables["lteMbsfnActive"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteMbsfnAreaId
        {
            get { return (int)m_Variables["lteMbsfnAreaId"].Value; }
            set { m_Variables["lteMbsfnAreaId"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteNonMbsfnRegionLength
        {
            get { return (int)m_Variables["lteNonMbsfnRegionLength"].Value; }
            set { m_Variables["lteNonMbsfnRegionLength"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public double LteMbsfnRSScaleFactor
        {
            get { return (double)m_Variables["lteMbsfnRSScaleFactor"].Value; }
            set { m_Variables["lteMbsfnRSScaleFactor"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEvmIncludeMBSFNRS
        {
            get { return (bool)m_Variables["lteEvmIncludeMBSFNRS"].Value; }
            set { m_Variables["lteEvmIncludeMBSFNRS"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteMbsfnSfConfigV
        {
            get { return (float[])m_Variables["lteMbsfnSfConfigV"].Value; }
            set { m_Variables["lteMbsfnSfConfigV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEvmIncludePMCH
        {
            get { return (bool)m_Variables["lteEvmIncludePMCH"].Value; }
            set { m_Variables["lteEvmIncludePMCH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePmchActiveV
        {
            get { return (float[])m_Variables["ltePmchActiveV"].Value; }
            set { m_Variables["ltePmchActiveV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePmchScaleFactorV
        {
            get { return (float[])m_Variables["ltePmchScaleFactorV"].Value; }
            set { m_Variables["ltePmchScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePmchModTypeV
        {
            get { return (float[])m_Variables["ltePmchModTypeV"].Value; }
            set { m_Variables["ltePmchModTypeV"].Value = value; }
        }

        #endregion

        #region properly definition: Bebop parameter setup other
        /// <summary>
        /// When true, a low sync correlation is reported as an error. When false, an
        /// engine-reported no-sync error is cleared to no error. Read by ExecuteTask after every
        /// non-aborted run.
        /// </summary>
        [System.ComponentModel.Category("LTE Parameters")]
        public bool CheckSyncNotFound
        {
            get { return m_CheckSyncNotFound; }
            set { m_CheckSyncNotFound = value; }
        }

        /// <summary>
        /// Watched by ExecuteTask in every direction. A change between full sends triggers
        /// ApplyCompositeAnalysisShort.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("LTE Parameters")]
        public double FoFdmSamplingFrequency 
        { 
            get { return (double)m_Variables["fofdmSmpFreq"].Value; }
            set { m_Variables["fofdmSmpFreq"].Value = value; }
        }

        #endregion

        #region property definition : Bebop result
        /// <summary>
        /// The result getters read m_Variables. ExecuteTask fills them after each non-aborted run
        /// and ReleaseResources zeroes them. Before the first run they return the 0 or 0.0
        /// registered in ConstructVariables.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Results")]
        public int FofdmMeasIntOut { get { return (int)m_Variables["fofdmMeasIntOut"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmFreqErr { get { return (double)m_Variables["fofdmFreqErr"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQOffset { get { return (double)m_Variables["fofdmIQOffset"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIOffset { get { return (double)m_Variables["fofdmIOffset"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmQOffset { get { return (double)m_Variables["fofdmQOffset"].Value; } }

        /// <summary>
        /// ExecuteTask compares this value with SYNC_CORR_MIN for the no-sync rule.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmSyncCorr { get { return (double)m_Variables["fofdmSyncCorr"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmCPE { get { return (double)m_Variables["fofdmCPE"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmSymClkErr { get { return (double)m_Variables["fofdmSymClkErr"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQGainImb { get { return (double)m_Variables["fofdmIQGainImb"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQQuadErr { get { return (double)m_Variables["fofdmIQQuadErr"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQTimingSkew { get { return (double)m_Variables["fofdmIQTimingSkew"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmEVM { get { return (double)m_Variables["fofdmEVM"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmEVMPk { get { return (double)m_Variables["fofdmEVMPk"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int FofdmEVMPkIdx { get { return (int)m_Variables["fofdmEVMPkIdx"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int FofdmEVMSubcarPkIdx { get { return (int)m_Variables["fofdmEVMSubcarPkIdx"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmDataEVM { get { return (double)m_Variables["fofdmDataEVM"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmPilotEVM { get { return (double)m_Variables["fofdmPilotEVM"].Value; } }

        [System.ComponentModel.CategoryAttribute("Bebop LTE Results")]
        public double Lte3gppPxschQpskEVM { get { return (double)m_Variables["lte3gppPxschQpskEVM"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double Lte3gppPxschQam16EVM { get { return (double)m_Variables["lte3gppPxschQam16EVM"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double Lte3gppPxschQam64EVM { get { return (double)m_Variables["lte3gppPxschQam64EVM"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCpLengthMode { get { return (int)m_Variables["lteDetCpLengthMode"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteReportedEvmSymTimeAdj { get { return (int)m_Variables["lteReportedEvmSymTimeAdj"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteAnalysisStartSlotIdx { get { return (int)m_Variables["lteAnalysisStartSlotIdx"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCellIdSector { get { return (int)m_Variables["lteDetCellIdSector"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCellIdGroup { get { return (int)m_Variables["lteDetCellIdGroup"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCellId { get { return (int)m_Variables["lteDetCellId"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetResLenInSlots { get { return (int)m_Variables["lteDetResLenInSlots"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteRSTP { get { return (double)m_Variables["lteRSTP"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteOSTP { get { return (double)m_Variables["lteOSTP"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteRSRP { get { return (double)m_Variables["lteRSRP"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteRSRQ { get { return (double)m_Variables["lteRSRQ"].Value; } }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmPreDemodStart { get { return (double)m_Variables["fofdmPreDemodStart"].Value; } }

        /// <summary>
        /// A new value takes effect at the next enabled Setup, which reloads the engine when it
        /// differs from the measurement last configured.
        /// </summary>
        internal LteMeasType LteMeas
        {
            get { return m_currentMeas; }
            set { m_currentMeas = value; }
        }

        #endregion

        #region property definition: Bebop Handler result
        /// <summary>
        /// Final error code of the last run, after the no-sync rule has been applied.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Bebop Pfer Handler Results")]
        public int Error { get { return m_error; } }

        #endregion

        #region property definition: result interface
        /// <summary>
        /// Read straight from m_outputData, not from m_Variables. The value stays -999.0 from
        /// AddElementsOutputData until getOutputData stores something else. Unboxing throws if
        /// Initialize has not yet seeded the key.
        /// </summary>
        public double _MagnitudeError
        {
            get { return (double)m_outputData[NameStringsEx._FofdmMagnitudeErr]; }
        }

        public double _PhaseError
        {
            get { return (double)m_outputData[NameStringsEx._FofdmPhaseErr]; }
        }

        /// <summary>
        /// The as cast returns null, instead of throwing, when the entry is missing or of another
        /// type.
        /// </summary>
        public Bebop.Managed2DVector _LteEqFreqPerSlotV2D
        {
            get { return m_outputData[NameStringsEx._LteEqFreqPerSlotV2D] as Bebop.Managed2DVector; }
        }

        public Bebop.ManagedVector _LteAveEqFreqV
        {
            get { return m_outputData[NameStringsEx._FofdmEqFreqV] as Bebop.ManagedVector; }
        }

        public Bebop.ManagedVector _LteAveragedSpectrumRippleV
        {
            get { return m_outputData[NameStringsEx._LteAveragedSpectrumRippleV] as Bebop.ManagedVector; }
        }
        public Bebop.ManagedVector _LteAveInbandEmissionsPwrPerRBLayer0V
        {
            get { return m_outputData[NameStringsEx._LteAveInbandEmissionsPwrPerRBLayer0V] as Bebop.ManagedVector; }
        }
        public Bebop.ManagedVector _LteAveInbandEmissionTestLimitPerRBLayer0V
        {
            get { return m_outputData[NameStringsEx._LteAveInbandEmissionsTestLimitPerRBLayer0V] as Bebop.ManagedVector; }
        }
        public Bebop.ManagedVector _LteActiveNumPerRBLayer0V
        {
            get { return m_outputData[NameStringsEx._LteActiveNumPerRBLayer0V] as Bebop.ManagedVector; }
        }
        /// <summary>
        /// The key is written out here rather than taken from NameStringsEx. AddElementsOutputData
        /// seeds it as an empty vector.
        /// </summary>
        public Bebop.ManagedVector _lteTimingOffsetPerAntennaV
        {
            get { return m_outputData["lteTimingOffsetPerAntennaV"] as Bebop.ManagedVector; }
        }

        #endregion

        #region protected function definition
        /// <summary>
        /// Selects the engine measurement for m_currentMeas and records it as m_previousMeas, the
        /// value Setup compares next time. For BER no measurement is selected, but the type is
        /// still recorded, so Setup does not reload again on that account.
        /// </summary>
        private void InitBebopInterfaceSub()
        {
            if (m_currentMeas == LteMeasType.EVM)
            {
                BebopInterface.setMeasurement("EVM");
            }
            else if (m_currentMeas == LteMeasType.BER)
            {
                // EVM should be set before AbortMeasurementFromHandler
            }
            else if (m_currentMeas == LteMeasType.HWACC)
            {
                BebopInterface.setMeasurement("HWACCEVM");
            }
            m_previousMeas = m_currentMeas;
        }

        /// <summary>
        /// Only empties the local table; nothing is sent to the engine. The empty table makes the
        /// next PrepareResources reconfigure, and the next full send makes SetManagedVector create
        /// fresh vectors.
        /// </summary>
        protected void ClearBebopInterface()
        {
            m_parameterData.Clear();
        }

        /// <summary>
        /// Restores each result to its ConstructVariables default with the same boxed type, int 0
        /// or double 0.0, so the casts in the result properties keep working.
        /// </summary>
        protected void ResetBebopTracesAndScalarResults()
        {
            m_Variables["fofdmMeasIntOut"].Value = 0;
            m_Variables["fofdmFreqErr"].Value = 0.0;
            m_Variables["fofdmIQOffset"].Value = 0.0;
            m_Variables["fofdmIOffset"].Value = 0.0;
            m_Variables["fofdmQOffset"].Value = 0.0;
            m_Variables["fofdmSyncCorr"].Value = 0.0;
            m_Variables["fofdmCPE"].Value = 0.0;
            m_Variables["fofdmSymClkErr"].Value = 0.0;
            m_Variables["fofdmIQGainImb"].Value = 0.0;
            m_Variables["fofdmIQQuadErr"].Value = 0.0;
            m_Variables["fofdmIQTimingSkew"].Value = 0.0;
            m_Variables["fofdmEVM"].Value = 0.0;
            m_Variables["fofdmEVMPk"].Value = 0.0;
            m_Variables["fofdmEVMPkIdx"].Value = 0;
            m_Variables["fofdmEVMSubcarPkIdx"].Value = 0;
            m_Variables["fofdmDataEVM"].Value = 0.0;
            m_Variables["fofdmPilotEVM"].Value = 0.0;
            m_Variables["lte3gppPxschQpskEVM"].Value = 0.0;
            m_Variables["lte3gppPxschQam16EVM"].Value = 0.0;
            m_Variables["lte3gppPxschQam64EVM"].Value = 0.0;

            m_Variables["lteDetCpLengthMode"].Value = 0;
            m_Variables["lteReportedEvmSymTimeAdj"].Value = 0;
            m_Variables["lteAnalysisStartSlotIdx"].Value = 0;
            m_Variables["lteDetCellIdSector"].Value = 0;
            m_Variables["lteDetCellIdGroup"].Value = 0;
            m_Variables["lteDetCellId"].Value = 0;
            m_Variables["lteDetResLenInSlots"].Value = 0;

            m_Variables["lteRSTP"].Value = 0.0;
            m_Variables["lteOSTP"].Value = 0.0;
            m_Variables["lteRSRP"].Value = 0.0;
            m_Variables["lteRSRQ"].Value = 0.0;
            m_Variables["fofdmPreDemodStart"].Value = 0.0;
        }

        /// <summary>
        /// Overwrites the scalar outputs with -999. Index, mode and cell-id outputs are boxed as
        /// int and the rest as double, matching the seeds of AddElementsOutputData, so later casts
        /// still succeed. The magnitude, phase and vector outputs are left unchanged.
        /// </summary>
        protected void SetBebopOutputsAsInvaid()
        {
            double invalidDoubleValue = -999;
            int invalidIntValue = -999;

            m_outputData["fofdmMeasIntOut"] = invalidIntValue;
            m_outputData["fofdmFreqErr"] = invalidDoubleValue;
            m_outputData["fofdmIQOffset"] = invalidDoubleValue;
            m_outputData["fofdmIOffset"] = invalidDoubleValue;
            m_outputData["fofdmQOffset"] = invalidDoubleValue;
            m_outputData["fofdmSyncCorr"] = invalidDoubleValue;
            m_outputData["fofdmCPE"] = invalidDoubleValue;
            m_outputData["fofdmSymClkErr"] = invalidDoubleValue;
            m_outputData["fofdmIQGainImb"] = invalidDoubleValue;
            m_outputData["fofdmIQQuadErr"] = invalidDoubleValue;
            m_outputData["fofdmIQTimingSkew"] = invalidDoubleValue;
            m_outputData["fofdmEVM"] = invalidDoubleValue;
            m_outputData["fofdmEVMPk"] = invalidDoubleValue;
            m_outputData["fofdmEVMPkIdx"] = invalidIntValue;
            m_outputData["fofdmEVMSubcarPkIdx"] = invalidIntValue;
            m_outputData["fofdmDataEVM"] = invalidDoubleValue;
            m_outputData["fofdmPilotEVM"] = invalidDoubleValue;
            m_outputData["lte3gppPxschQpskEVM"] = invalidDoubleValue;
            m_outputData["lte3gppPxschQam16EVM"] = invalidDoubleValue;
            m_outputData["lte3gppPxschQam64EVM"] = invalidDoubleValue;

            m_outputData["lteDetCpLengthMode"] = invalidIntValue;
            m_outputData["lteReportedEvmSymTimeAdj"] = invalidIntValue;
            m_outputData["lteAnalysisStartSlotIdx"] = invalidIntValue;
            m_outputData["lteDetCellIdSector"] = invalidIntValue;
            m_outputData["lteDetCellIdGroup"] = invalidIntValue;
            m_outputData["lteDetCellId"] = invalidIntValue;
            m_outputData["lteDetResLenInSlots"] = invalidIntValue;

            m_outputData["lteRSTP"] = invalidDoubleValue;
            m_outputData["lteOSTP"] = invalidDoubleValue;

            m_outputData["lteRSRP"] = invalidDoubleValue;
            m_outputData["lteRSRQ"] = invalidDoubleValue;
            m_outputData["fofdmPreDemodStart"] = invalidDoubleValue;
        }
        #endregion

        /// <summary>
        /// Runs init again without first calling setParameterData, and stores its result in
        /// m_noError.
        /// </summary>
        public void UpdateHwSetupData()
        {
            m_noError = BebopInterface.init();
        }


        #region private function definition
        /// <summary>
        /// Walks the check list for the current direction and returns true at the first name whose
        /// live value differs from its snapshot. A name missing from either table is skipped. So is
        /// a pair whose runtime types differ, which therefore never counts as a change. Arrays are
        /// compared by length and element; all other values are compared with Equals.
        /// </summary>
        public bool IsInitNeeded()
        {
            bool isNeededApplyInitBebop = false;
            List<String> tempLastlookVariableList;
            // Any direction other than the downlink constant uses the uplink list.
            if (LteLinkDirection == (int)LteLinkDir.DOWNLINK)
            {
                tempLastlookVariableList = m_lastlookDownlink;
            }
            else
            {
                tempLastlookVariableList = m_lastlookUplink;
            }
            foreach (string key in tempLastlookVariableList)
            {
                if (m_Variables.Contains(key) && m_parameterDataLastlook.Contains(key))
                {
                    object tempVal = m_Variables[key].Value;
                    Object templ = m_parameterDataLastlook[key];
                    // Example: a live boxed int 3 against a snapshot boxed double 3.0 is skipped
                    // rather than reported as a change.
                    if (tempVal.GetType() == templ.GetType())
                    {
                        if (tempVal.GetType() == typeof(float[]))
                        {
                            float[] tempVar = (float[])tempVal;
                            float[] tempLastlook = (float[])templ;
                            // Example: snapshot {0} and live {1, 2} differ in length, so the
                            // result is true. Live {0} edited in place to {5} differs at element
                            // 0, so the result is true. A NaN element never equals itself, so an
                            // array holding NaN always reads as changed.
                            if (tempVar.Length != tempLastlook.Length)
                            {
                                return true;
                            }
                            else
                            {
                                for (int i = 0; i < tempVar.Length; i++)
                                {
                                    if (tempVar[i] != tempLastlook[i])
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        else if (tempVal.Equals(templ) == false)
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached only when nothing differed, so the value returned here is false.
            return isNeededApplyInitBebop;
        }
        /// <summary>
        /// Copies into the snapshot the values ApplyBebopInputs sends, using the same direction and
        /// TDD branches, so a following IsInitNeeded finds no difference. Where ApplyBebopInputs
        /// sends a fixed value instead of the live one, the snapshot records that fixed value as
        /// well.
        /// </summary>
        private void UpdateLastlook()
        {

            m_parameterDataLastlook["fofdmSmpFreq"] = FoFdmSamplingFrequency;
            m_parameterDataLastlook["lteLinkDirection"] = LteLinkDirection;
            m_parameterDataLastlook["lteTransmissionBW"] = LteTransmissionBW;
            m_parameterDataLastlook["lteSyncType"] = LteSyncType;
            m_parameterDataLastlook["lteCellId"] = LteCellId;
            m_parameterDataLastlook["lteCellIdMode"] = LteCellIdMode;
            m_parameterDataLastlook["lteMeasIntInSlots"] = LteMeasIntInSlots;
            m_parameterDataLastlook["lteMeasIntInSymbols"] = LteMeasIntInSymbols;
            m_parameterDataLastlook["lteMeasOffsetInSlots"] = LteMeasOffsetInSlots;
            m_parameterDataLastlook["lteMeasOffsetInSymbols"] = LteMeasOffsetInSymbols;
            m_parameterDataLastlook["lteResLenInSlots"] = LteResLenInSlots;
            m_parameterDataLastlook["lteAnalysisBoundary"] = LteAnalysisBoundary;
            m_parameterDataLastlook["lteRbAutoDetectMode"] = LteRbAutoDetectMode;
            m_parameterDataLastlook["lteAutoDetectPowerLevels"] = LteAutoDetectPowerLevels;
            m_parameterDataLastlook["lteAutoDetectPowerLevelsInPwrMode"] = LteAutoDetectPowerLevelsInPwrMode;
            m_parameterDataLastlook["ltePwrBstAuto"] = LteAutoDetectCtrlChannelLevels;
            m_parameterDataLastlook["lteEVMIncludeInactive"] = LteEVMIncludeInactive;
            m_parameterDataLastlook["lteUseDataBurstAnalysis"] = LteUseDataBurstAnalysis;
            // These literals mirror the fixed values ApplyBebopInputs sends for the same keys.
            m_parameterDataLastlook["lteUseMcFilt"] = true;
            m_parameterDataLastlook["lteResamplingRate"] = 1;
            m_parameterDataLastlook["lteEVMIncludePXSCH"] = LteEVMIncludePXSCH;
            m_parameterDataLastlook["lteEVMIncludePXCCH"] = LteEVMIncludePXCCH;
            m_parameterDataLastlook["lteEVMIncludeRS"] = LteEVMIncludeRS;
            copyParamData("lteDataBurstEnabledV");
            copyParamData("lteDataBurstScaleFactorV");
            copyParamData("lteDataBurstLengthV");
            copyParamData("lteDataBurstRBV");
            copyParamData("lteDataBurstSlotV");
            copyParamData("lteDataBurstModFormatV");
            copyParamData("lteDataBurstUserAllocV");

            // The branch taken must match ApplyBebopInputs. Only the current direction's snapshot
            // entries are refreshed; the other direction's entries keep their older values until a
            // send in that direction.
            if (LteLinkDirection == (int)LteLinkDir.DOWNLINK)
            {
                m_parameterDataLastlook["lteRaRntiRangeMinVal"] = LteRaRntiRangeMinVal;
                m_parameterDataLastlook["lteRaRntiRangeMaxVal"] = LteRaRntiRangeMaxVal;
                m_parameterDataLastlook["lteTpcRntiRangeMinVal"] = LteTpcRntiRangeMinVal;
                m_parameterDataLastlook["lteTpcRntiRangeMaxVal"] = LteTpcRntiRangeMaxVal;
                m_parameterDataLastlook["ltePilotPRS"] = LtePilotPRS;
                m_parameterDataLastlook["lteNumTxAntenna"] = LteNumTxAntenna;
                m_parameterDataLastlook["lteAntennaPort"] = LteAntennaPort;
                m_parameterDataLastlook["lteUseAntenna"] = LteUseAntenna;
                m_parameterDataLastlook["lteIncludeInactivePaths"] = LteIncludeInactivePaths;
                m_parameterDataLastlook["lteAntennaDetThresholdDb"] = LteAntennaDetThresholdDb;
                m_parameterDataLastlook["lteSyncSigAntennaPort"] = LteSyncSigAntennaPort;
                m_parameterDataLastlook["ltePDSCHCellSpecificRatio"] = LtePDSCHCellSpecificRatio;
                m_parameterDataLastlook["lteDciDetectInclude"] = LteDciDetectInclude;
                m_parameterDataLastlook["ltePBCHBitVectorSelect"] = LtePBCHBitVectorSelect;
                m_parameterDataLastlook["ltePCFICHBitVectorSelect"] = LtePCFICHBitVectorSelect;
                m_parameterDataLastlook["ltePDCCHBitVectorSelect"] = LtePDCCHBitVectorSelect;
                m_parameterDataLastlook["ltePDSCHBitVectorSelect"] = LtePDSCHBitVectorSelect;
                m_parameterDataLastlook["lteMIMODecoding"] = LteMIMODecoding;
                m_parameterDataLastlook["lteMIMOAnalysis"] = LteMIMOAnalysis;
                m_parameterDataLastlook["lteNormalizeEqChanFreqResp"] = LteNormalizeEqChanFreqResp;
                m_parameterDataLastlook["lteEVMIncludePSCH"] = LteEVMIncludePSCH;
                m_parameterDataLastlook["lteEVMIncludeSSCH"] = LteEVMIncludeSSCH;
                m_parameterDataLastlook["lteEVMIncludePBCH"] = LteEVMIncludePBCH;
                m_parameterDataLastlook["lteEVMIncludePCFICH"] = LteEVMIncludePCFICH;
                m_parameterDataLastlook["lteEVMIncludePHICH"] = LteEVMIncludePHICH;
                m_parameterDataLastlook["ltePSCHScaleFactor"] = LtePSCHScaleFactor;
                m_parameterDataLastlook["lteSSCHScaleFactor"] = LteSSCHScaleFactor;
                m_parameterDataLastlook["ltePBCHScaleFactor"] = LtePBCHScaleFactor;
                m_parameterDataLastlook["ltePCFICHScaleFactor"] = LtePCFICHScaleFactor;
                m_parameterDataLastlook["lteDLRSScaleFactor"] = LteDLRSScaleFactor;
                m_parameterDataLastlook["ltePDCCHScaleFactor"] = LtePDCCHScaleFactor;
                m_parameterDataLastlook["ltePDCCHScaleFactorIncr"] = LtePDCCHScaleFactorIncr;
                m_parameterDataLastlook["ltePDCCHAllocAutoDetect"] = LtePDCCHAllocAutoDetect;
                m_parameterDataLastlook["ltePdcchAllocConst"] = LtePdcchAllocConst;
                copyParamData("ltePDCCHSymbolsPerSlotV");
                m_parameterDataLastlook["ltePHICHScaleFactor"] = LtePHICHScaleFactor;
                m_parameterDataLastlook["ltePHICHScaleFactorIncr"] = LtePHICHScaleFactorIncr;
                m_parameterDataLastlook["ltePHICHDespread"] = LtePHICHDespread;
                m_parameterDataLastlook["ltePhichAlloc"] = LtePhichAlloc;
                m_parameterDataLastlook["ltePhichDurationMode"] = LtePhichDurationMode;
                m_parameterDataLastlook["ltepowerBoostRoundingFlag"] = LtepowerBoostRoundingFlag;
                
                m_parameterDataLastlook["lteUsePerAntennaEPRE"] = LteUsePerAntennaEPRE;
                m_parameterDataLastlook["ltePositioningRsActive"] = LtePositioningRsActive;
                m_parameterDataLastlook["lteEvmIncludePositioningRs"] = LteEvmIncludePositioningRs;
                m_parameterDataLastlook["ltePositioningRsScaleFactor"] = LtePositioningRsScaleFactor;
                m_parameterDataLastlook["ltePositioningRsBandwidth"] = LtePositioningRsBandwidth;
                m_parameterDataLastlook["ltePositioningRsConfigIndex"] = LtePositioningRsConfigIndex;
                m_parameterDataLastlook["ltePositioningRsNumSubframes"] = LtePositioningRsNumSubframes;
                m_parameterDataLastlook["lteMbsfnActive"] = LteMbsfnActive;
                m_parameterDataLastlook["lteMbsfnAreaId"] = LteMbsfnAreaId;
                m_parameterDataLastlook["lteNonMbsfnRegionLength"] = LteNonMbsfnRegionLength;
                m_parameterDataLastlook["lteMbsfnRSScaleFactor"] = LteMbsfnRSScaleFactor;
                m_parameterDataLastlook["lteEvmIncludeMBSFNRS"] = LteEvmIncludeMBSFNRS;
                m_parameterDataLastlook["lteEvmIncludePMCH"] = LteEvmIncludePMCH;

                m_parameterDataLastlook["lteAntennaElementSpacing"] = LteAntennaElementSpacing;
                m_parameterDataLastlook["lteNumElementsPerAntennaGroup"] = LteNumElementsPerAntennaGroup;
                m_parameterDataLastlook["lteUseUESpecificRS"] = LteUseUESpecificRS;
                m_parameterDataLastlook["lteCellRSCompForUERS"] = LteCellRSCompForUERS;

                copyParamData("lteDataBurstPrecodingV");
                copyParamData("lteDataBurstNumLayersV");
                copyParamData("lteDataBurstCodewordsV");
                copyParamData("lteDataBurstCDDV");
                copyParamData("lteDataBurstCodebookIdxV");
                copyParamData("lteDataBurstScaleFactorCW1V");
                copyParamData("lteDataBurstModFormatCW1V");
                copyParamData("lteDataBurstCW0EnabledV");
                copyParamData("lteDataBurstCW1EnabledV");
                copyParamData("lteDataBurstLayer1EnabledV");
                copyParamData("lteDataBurstLayer2EnabledV");
                copyParamData("lteDataBurstLayer3EnabledV");
                copyParamData("lteMbsfnSfConfigV");
                copyParamData("ltePmchActiveV");
                copyParamData("ltePmchScaleFactorV");
                copyParamData("ltePmchModTypeV");
                copyParamData("lteUserRNTIV");
                copyParamData("lteUserSpecificRSActiveV");
                copyParamData("lteUserSpecificRSIncludeV");
                copyParamData("lteDataBurstScaleFactorUESpecificRSV");
                copyParamData("lteUserSpecificRSAntennaPortIndexV");
                copyParamData("lteUserNscidV");

                // Records false, matching the false always sent for this key by the downlink
                // branch of ApplyBebopInputs.
                m_parameterDataLastlook["ltePRACHActive"] = false;
                m_parameterDataLastlook["lteUseSecondFrameAlloc"] = LteUseSecondFrameAlloc;
            }
            else 
            {
                // uplink
                m_parameterDataLastlook["lteULHalfSubcarShift"] = LteULHalfSubcarShift;
                m_parameterDataLastlook["ltePuschDftSwap"] = LtePuschDftSwap;
                m_parameterDataLastlook["lteEqMethod"] = LteEqMethod;
                m_parameterDataLastlook["lteUlSelectedUser"] = LteUlSelectedUser;
                m_parameterDataLastlook["ltePUSCHBitVectorSelect"] = LtePUSCHBitVectorSelect;
                m_parameterDataLastlook["lteEVMIncludePUCCHRS"] = LteEVMIncludePUCCHRS;
                m_parameterDataLastlook["lteEVMIncludePRACH"] = LteEVMIncludePRACH;
                m_parameterDataLastlook["lteEVMIncludeSRS"] = LteEVMIncludeSRS;
                m_parameterDataLastlook["lteULUserEvmExcludeTranTime"] = LteULUserEvmExcludeTranTime;
                m_parameterDataLastlook["ltePUSCHActive"] = LtePUSCHActive;
                m_parameterDataLastlook["ltePUCCHActive"] = LtePUCCHActive;
                m_parameterDataLastlook["ltePRACHActive"] = LtePRACHActive;
                m_parameterDataLastlook["lteSRSActive"] = LteSRSActive;
                m_parameterDataLastlook["lteComputeMagPhaseErr"] = LteComputeMagPhaseErr;
                m_parameterDataLastlook["lteChannelCondition"] = LteChannelCondition;
                m_parameterDataLastlook["lteFreqCenter"] = LteFreqCenter;
                m_parameterDataLastlook["lteFreqULLow"] = LteFreqULLow;
                m_parameterDataLastlook["lteFreqULHigh"] = LteFreqULHigh;
                m_parameterDataLastlook["lteEnableExtSpecialDMRS"] = LteEnableExtSpecialDMRS;
                copyParamData("lteULUserCellIDV");
                copyParamData("lteULUserRntiV");
                copyParamData("lteULUserSystemFrameNumberV");
                copyParamData("lteULUserGrpHopV");
                copyParamData("lteULUserSeqHopV");
                copyParamData("ltePUSCHUseChannelParamsV");
                copyParamData("ltePUSCHnDMRS1V");
                copyParamData("ltePUSCHnDMRS2V");
                copyParamData("ltePUSCHDeltaSSV");
                copyParamData("ltePUSCHFreqHoppingV");
                copyParamData("ltePUSCHFreqHoppingOffsetV");
                copyParamData("ltePUSCHFreqHoppingNsbV");
                copyParamData("ltePUSCHSyncSlotModeV");
                copyParamData("ltePUSCHSyncSlotV");
                copyParamData("lteDataBurstActiveV");
                copyParamData("ltePUSCHDmrsAlphaV");
                copyParamData("ltePUSCHDmrsGroupNumberV");
                copyParamData("ltePUSCHDmrsSeqNumberV");
                copyParamData("ltePUSCHDmrsScaleFactorV");
                copyParamData("ltePUSCHMirroringV");
                copyParamData("ltePUCCHUseChannelParamsV");
                copyParamData("ltePUCCHNRB2V");
                copyParamData("ltePUCCHNCS1V");
                copyParamData("ltePUCCHDeltaShiftV");
                copyParamData("ltePUCCHN1V");
                copyParamData("ltePUCCHN2V");
                copyParamData("ltePUCCHSyncSlotModeV");
                copyParamData("ltePUCCHSyncSlotV");
                copyParamData("ltePUCCHEnabledV");
                copyParamData("ltePUCCHActiveV");
                copyParamData("ltePUCCHLengthV");
                copyParamData("ltePUCCHRBV");
                copyParamData("ltePUCCHSlotV");
                copyParamData("ltePUCCHFormatV");
                copyParamData("ltePUCCHAlphaV");
                copyParamData("ltePUCCHOSIdxV");
                copyParamData("ltePUCCHDmrsAlphaV");
                copyParamData("ltePUCCHDmrsOSIdxV");
                copyParamData("ltePUCCHDmrsGroupNumberV");
                copyParamData("ltePUCCHUserAllocV");
                copyParamData("ltePUCCHScaleFactorV");
                copyParamData("ltePUCCHDmrsScaleFactorV");
                copyParamData("lteAutoDetectPUCCHV");
                copyParamData("lteSRSActiveV");
                copyParamData("lteSRSSyncSlotModeV");
                copyParamData("lteSRSSyncSlotV");
                copyParamData("lteSRSCyclicShiftV");
                copyParamData("lteSRSBandwidthConfigV");
                copyParamData("lteSRSBandwidthV");
                copyParamData("lteSRSSubcarOffsetV");
                copyParamData("lteSRSHoppingBandwidthV");
                copyParamData("lteSRSFreqDomainPositionV");
                copyParamData("lteSRSSubframeConfigV");
                copyParamData("lteSRSScaleFactorV");
                copyParamData("lteSRSConfigurationIndexV");
                copyParamData("ltePRACHActiveV");
                copyParamData("ltePRACHFirstRBV");
                copyParamData("ltePRACHConfigIdxV");
                copyParamData("ltePRACHLogicalRootSeqIdxV");
                copyParamData("ltePRACHCyclicShiftSetV");
                copyParamData("ltePRACHCyclicShiftConfigV");
                copyParamData("ltePRACHPreambleIDV");
                copyParamData("ltePRACHScaleFactorV");

            }

            // Tail shared by both directions, in the same order as the tail of ApplyBebopInputs.
            m_parameterDataLastlook["lteCpLengthMode"] = LteCpLengthMode;
            m_parameterDataLastlook["lteExtendFreqLockRange"] = LteExtendFreqLockRange;
            m_parameterDataLastlook["fofdmEqTraining"] = 3;
            m_parameterDataLastlook["lteEqTrainingMovingAvg"] = LteEqTrainingMovingAvg;
            m_parameterDataLastlook["lteEqTrainingMovingAvgLength"] = LteEqTrainingMovingAvgLength;
            m_parameterDataLastlook["lteSymTimeAdjMode"] = LteSymTimeAdjMode;
            m_parameterDataLastlook["fofdmSymTimeAdj"] = FofdmSymTimeAdj;
            m_parameterDataLastlook["lteEvmWindowLengthMode"] = LteEvmWindowLengthMode;
            m_parameterDataLastlook["lteEvmWindowLengthSamp"] = LteEvmWindowLengthSamp;
            m_parameterDataLastlook["ltePowerBoostNormalize"] = LtePowerBoostNormalize;

            // EVM minimization can affect the LStandardSpecAnalysis spectrum, so using Max for all cases
            m_parameterDataLastlook["lteEVMMinimization"] = 2;
            m_parameterDataLastlook["lteEVMMinimizationAmp"] = LteEVMMinimizationAmp;
            m_parameterDataLastlook["lteEVMMinimizationTiming"] = true;
            m_parameterDataLastlook["lteEVMMinimizationFreq"] = true;
            m_parameterDataLastlook["lteEVMMinimizationIQOffset"] = true;
            m_parameterDataLastlook["lteEVMMinimizationIQImb"] = LteEVMMinimizationIQImb;
            m_parameterDataLastlook["lteReportEvmInDb"] = LteReportEvmInDb;

            m_parameterDataLastlook["fofdmMirrorFreq"] = FofdmMirrorFreq;
            // TDD entries. As in ApplyBebopInputs, the literal 1 selects the second-frame names,
            // which are on the downlink check list; any other value selects the uplink PRACH and
            // SRS arrays.
            if (m_isTDD)
            {
                m_parameterDataLastlook["lteTDDLinkAllocation"] = LteTDDLinkAllocation;
                m_parameterDataLastlook["lteTDDSpeSubframe"] = LteTDDSpeSubframe;

                m_parameterDataLastlook["lteOppDirectionPresent"] = LteOppDirectionPresent;

                if (LteLinkDirection == 1)
                {
                    m_parameterDataLastlook["ltePhichMiDefinition"] = LtePhichMiDefinition;
                    copyParamData("lteDataBurstSlotSecondFrameV");
                    copyParamData("lteDataBurstActiveSecondFrameV");
                    copyParamData("lteDataBurstLengthSecondFrameV");
                    copyParamData("lteDataBurstEnabledSecondFrameV");
                    copyParamData("lteDataBurstModFormatSecondFrameV");
                    copyParamData("lteDataBurstScaleFactorSecondFrameV");
                    copyParamData("lteDataBurstRBSecondFrameV");
                    copyParamData("lteDataBurstUserAllocSecondFrameV");
                    copyParamData("lteDataBurstScaleFactorUESpecificRSSecondFrameV");
                }
                else
                {
                    copyParamData("ltePRACHSyncResourceV");
                    copyParamData("lteSRSMaxUpPtsV");
                    copyParamData("lteSRSNraS1V");
                    copyParamData("lteSRSNraS6V");
                }
            }
        }
        /// <summary>
        /// Refreshes exactly the snapshot keys that ApplyCompositeAnalysisShort sends, so after a
        /// short apply those entries match what was sent. All other snapshot entries stay as they
        /// were.
        /// </summary>
        private void UpdateLastlookSamplingFreq()
        {
            if (LteLinkDirection != (int)LteLinkDir.DOWNLINK)
            {
                m_parameterDataLastlook["fofdmSmpFreq"] = FoFdmSamplingFrequency;
                m_parameterDataLastlook["lteFreqCenter"] = LteFreqCenter;
                m_parameterDataLastlook["lteFreqULHigh"] = LteFreqULHigh;
                m_parameterDataLastlook["lteFreqULLow"] = LteFreqULLow;
            }
            else
            {
                m_parameterDataLastlook["fofdmSmpFreq"] = FoFdmSamplingFrequency;
            }
        }
        /// <summary>
        /// Keeps the existing snapshot array when the lengths match and overwrites it element by
        /// element; otherwise it swaps in a new array of the live length. Either way the snapshot
        /// never becomes the live array itself. Both entries must already exist; a missing snapshot
        /// makes the Length access throw. Example: live {4, 5, 6} against snapshot {0} gives a new
        /// three-element snapshot {4, 5, 6}.
        /// </summary>
        private void copyParamData(string key)
        {
            float[] src = (float[])m_Variables[key].Value;
            float[] dest = (float[])this.m_parameterDataLastlook[key];
            if (src.Length != dest.Length)
            {
                dest = new float[src.Length];
                m_parameterDataLastlook[key] = dest;
            }
            Array.Copy(src, dest, src.Length);
        }
        #endregion

        #region protected function definition

        /// <summary>
        /// Puts the live array stored under name into the table as a ManagedVector. An existing
        /// vector is reused and refilled, and its buffer is reallocated only when the length
        /// changed. An existing entry of another type that matches the live value's type is
        /// replaced by the live value itself. Any other existing entry is left alone. A missing or
        /// null entry gets a new vector only when createVectorIfNotExist is true.
        /// </summary>
        private void SetManagedVector(System.Collections.Hashtable table, string name, bool createVectorIfNotExist)
        {
            bool createVector = true;
            if (table.ContainsKey(name) && table[name] != null)
            {
                createVector = false;
                if (table[name].GetType() == typeof(Bebop.ManagedVector))
                {
                    Bebop.ManagedVector tempVector = (Bebop.ManagedVector)table[name];
                    float[] tempData = (float[])m_Variables[name].Value;
                    // Example: a vector of length 1 and a live array {2, 4, 6} give a new
                    // three-element buffer with Length 3; the data is copied and the start index
                    // set to 0.
                    if (tempVector.Length != tempData.Length)
                    {
                        tempVector.Data = new float[tempData.Length];
                        tempVector.Length = tempData.Length;
                    }
                    System.Array.Copy(tempData, (float[])tempVector.Data, tempData.Length);
                    // The start index is reset on every refill, including when the buffer was
                    // kept.
                    tempVector.DataStartIndex = 0;
                }
                else if (table[name].GetType() == m_Variables[name].Value.GetType())
                {
                    table[name] = m_Variables[name].Value;
                }
            }

            if (createVector && createVectorIfNotExist)
            {
                // A new vector gets its own buffer, so later edits to the live array do not reach
                // the table until the next send copies them.
                Bebop.ManagedVector tempVector = new Bebop.ManagedVector();
                float[] tempData = (float[])m_Variables[name].Value;
                tempVector.Data = new float[tempData.Length];
                tempVector.Length = tempData.Length;
                System.Array.Copy(tempData, (float[])tempVector.Data, tempData.Length);
                tempVector.DataStartIndex = 0;
                table[name] = tempVector;
            }
        }


        /// <summary>
        /// Works like the other overload, except that the live value is read under nameSrc and
        /// stored under nameDest, so one variable can feed a differently named engine key.
        /// </summary>
        private void SetManagedVector(System.Collections.Hashtable table, string nameSrc, string nameDest, bool createVectorIfNotExist)
        {
            bool createVector = true;
            if (table.ContainsKey(nameDest) && table[nameDest] != null)
            {
                createVector = false;
                if (table[nameDest].GetType() == typeof(Bebop.ManagedVector))
                {
                    Bebop.ManagedVector tempVector = (Bebop.ManagedVector)table[nameDest];
                    float[] tempData = (float[])m_Variables[nameSrc].Value;
                    if (tempVector.Length != tempData.Length)
                    {
                        tempVector.Data = new float[tempData.Length];
                        tempVector.Length = tempData.Length;
                    }
                    System.Array.Copy(tempData, (float[])tempVector.Data, tempData.Length);
                    tempVector.DataStartIndex = 0;
                }
                else if (table[nameDest].GetType() == m_Variables[nameSrc].Value.GetType())
                {
                    table[nameDest] = m_Variables[nameSrc].Value;
                }
            }

            if (createVector && createVectorIfNotExist)
            {
                Bebop.ManagedVector tempVector = new Bebop.ManagedVector();
                float[] tempData = (float[])m_Variables[nameSrc].Value;
                tempVector.Data = new float[tempData.Length];
                tempVector.Length = tempData.Length;
                System.Array.Copy(tempData, (float[])tempVector.Data, tempData.Length);
                tempVector.DataStartIndex = 0;
                table[nameDest] = tempVector;
            }
        }

        protected void ApplyBebopOutputs()
        { }
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        { }

        /// <summary>
        /// Seeds every output key that ExecuteTask copies or an underscore property reads. Scalars
        /// get 0 or 0.0 with the boxed type their casts expect. Magnitude and phase error get
        /// -999.0. The vector outputs each get their own empty vector from GetTempVector.
        /// </summary>
        protected void AddElementsOutputData()
        {
            m_outputData["fofdmMeasIntOut"] = 0;
            m_outputData["fofdmFreqErr"] = 0.0;
            m_outputData["fofdmIQOffset"] = 0.0;
            m_outputData["fofdmIOffset"] = 0.0;
            m_outputData["fofdmQOffset"] = 0.0;
            m_outputData["fofdmSyncCorr"] = 0.0;
            m_outputData["fofdmCPE"] = 0.0;
            m_outputData["fofdmSymClkErr"] = 0.0;
            m_outputData["fofdmIQGainImb"] = 0.0;
            m_outputData["fofdmIQQuadErr"] = 0.0;
            m_outputData["fofdmIQTimingSkew"] = 0.0;
            m_outputData["fofdmEVM"] = 0.0;
            m_outputData["fofdmEVMPk"] = 0.0;
            m_outputData["fofdmEVMPkIdx"] = 0;
            m_outputData["fofdmEVMSubcarPkIdx"] = 0;
            m_outputData["fofdmDataEVM"] = 0.0;
            m_outputData["fofdmPilotEVM"] = 0.0;
            m_outputData["lte3gppPxschQpskEVM"] = 0.0;
            m_outputData["lte3gppPxschQam16EVM"] = 0.0;
            m_outputData["lte3gppPxschQam64EVM"] = 0.0;

            m_outputData["lteDetCpLengthMode"] = 0;
            m_outputData["lteReportedEvmSymTimeAdj"] = 0;
            m_outputData["lteAnalysisStartSlotIdx"] = 0;
            m_outputData["lteDetCellIdSector"] = 0;
            m_outputData["lteDetCellIdGroup"] = 0;
            m_outputData["lteDetCellId"] = 0;
            m_outputData["lteDetResLenInSlots"] = 0;

            m_outputData["lteRSTP"] = 0.0;
            m_outputData["lteOSTP"] = 0.0;

            m_outputData["lteRSRP"] = 0.0;
            m_outputData["lteRSRQ"] = 0.0;
            m_outputData["fofdmPreDemodStart"] = 0.0;

            m_outputData[NameStringsEx._FofdmMagnitudeErr] = -999.0;
            m_outputData[NameStringsEx._FofdmPhaseErr] = -999.0;

            // The two-dimensional vector starts with an empty buffer and a length of 0.
            Bebop.Managed2DVector tmpVec2D = new Bebop.Managed2DVector();
            tmpVec2D.Data = new float[0];
            tmpVec2D.Length = 0;
            m_outputData[NameStringsEx._LteEqFreqPerSlotV2D] = tmpVec2D;
            m_outputData[NameStringsEx._FofdmEqFreqV] = GetTempVector();
            m_outputData[NameStringsEx._LteAveragedSpectrumRippleV] = GetTempVector();
            m_outputData[NameStringsEx._LteAveInbandEmissionsPwrPerRBLayer0V] = GetTempVector();
            m_outputData[NameStringsEx._LteAveInbandEmissionsTestLimitPerRBLayer0V] = GetTempVector();
            m_outputData[NameStringsEx._LteActiveNumPerRBLayer0V] = GetTempVector();
            m_outputData["lteTimingOffsetPerAntennaV"] = GetTempVector();
        }
        #endregion

        #region public function definition

        /// <summary>
        /// Builds the full parameter table from the live variables and sends it. The order is the
        /// common keys, then one direction's keys, then the tail shared by both, then the TDD keys,
        /// and finally setParameterData followed by init. Arrays go through SetManagedVector, so
        /// vectors already in the table are reused. Keys left over from an earlier send in the
        /// other direction stay in the table, because nothing here removes them.
        /// </summary>
        public void ApplyBebopInputs()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopInputs", "BebopLteFddHandler");

            // An abort before the call leaves the table and the engine untouched. An abort while
            // the table is being built still skips the send at the end.
            if (m_aborted)
                return;

            // Not a registered variable. It is derived from m_isTDD alone, 2 for TDD and 1
            // otherwise, and it has no snapshot entry.
            m_parameterData["lteDuplexMode"] = m_isTDD ? 2 : 1;
            m_parameterData["fofdmSmpFreq"] = m_Variables["fofdmSmpFreq"].Value;
            m_parameterData["lteLinkDirection"] = m_Variables["lteLinkDirection"].Value;
            m_parameterData["lteTransmissionBW"] = m_Variables["lteTransmissionBW"].Value;
            m_parameterData["lteSyncType"] = m_Variables["lteSyncType"].Value;
            m_parameterData["lteCellId"] = m_Variables["lteCellId"].Value;
            m_parameterData["lteCellIdMode"] = m_Variables["lteCellIdMode"].Value;
            m_parameterData["lteMeasIntInSlots"] = m_Variables["lteMeasIntInSlots"].Value;
            m_parameterData["lteMeasIntInSymbols"] = m_Variables["lteMeasIntInSymbols"].Value;
            m_parameterData["lteMeasOffsetInSlots"] = m_Variables["lteMeasOffsetInSlots"].Value;
            m_parameterData["lteMeasOffsetInSymbols"] = m_Variables["lteMeasOffsetInSymbols"].Value;
            m_parameterData["lteResLenInSlots"] = m_Variables["lteResLenInSlots"].Value;
            m_parameterData["lteAnalysisBoundary"] = m_Variables["lteAnalysisBoundary"].Value;
            m_parameterData["lteRbAutoDetectMode"] = m_Variables["lteRbAutoDetectMode"].Value;
            m_parameterData["lteAutoDetectPowerLevels"] = m_Variables["lteAutoDetectPowerLevels"].Value;
            m_parameterData["lteAutoDetectPowerLevelsInPwrMode"] = m_Variables["lteAutoDetectPowerLevelsInPwrMode"].Value;
            m_parameterData["ltePwrBstAuto"] = m_Variables["ltePwrBstAuto"].Value;
            m_parameterData["lteEVMIncludeInactive"] = m_Variables["lteEVMIncludeInactive"].Value;
            m_parameterData["lteUseDataBurstAnalysis"] = m_Variables["lteUseDataBurstAnalysis"].Value;
            // Fixed values, independent of the live lteUseMcFilt and lteResamplingRate variables.
            m_parameterData["lteUseMcFilt"] = true;
            m_parameterData["lteResamplingRate"] = 1;
            m_parameterData["lteEVMIncludePXSCH"] = m_Variables["lteEVMIncludePXSCH"].Value;
            m_parameterData["lteEVMIncludeRS"] = m_Variables["lteEVMIncludeRS"].Value;
            m_parameterData["lteEVMIncludePXCCH"] = m_Variables["lteEVMIncludePXCCH"].Value;
            m_parameterData["lteULHalfSubcarShift"] = m_Variables["lteULHalfSubcarShift"].Value;

            SetManagedVector(m_parameterData, "lteDataBurstEnabledV", true);
            SetManagedVector(m_parameterData, "lteDataBurstLengthV", true);
            SetManagedVector(m_parameterData, "lteDataBurstRBV", true);
            SetManagedVector(m_parameterData, "lteDataBurstSlotV", true);
            SetManagedVector(m_parameterData, "lteDataBurstScaleFactorV", true);
            SetManagedVector(m_parameterData, "lteDataBurstModFormatV", true);
            SetManagedVector(m_parameterData, "lteDataBurstUserAllocV", true);

            m_parameterData["ltePilotPRS"] = m_Variables["ltePilotPRS"].Value;

            // Downlink keys. Any other direction value falls into the else branch and gets the
            // uplink keys.
            if (LteLinkDirection == (int)LteLinkDir.DOWNLINK)
            {
                m_parameterData["lteRaRntiRangeMinVal"] = m_Variables["lteRaRntiRangeMinVal"].Value;
                m_parameterData["lteRaRntiRangeMaxVal"] = m_Variables["lteRaRntiRangeMaxVal"].Value;
                m_parameterData["lteTpcRntiRangeMinVal"] = m_Variables["lteTpcRntiRangeMinVal"].Value;
                m_parameterData["lteTpcRntiRangeMaxVal"] = m_Variables["lteTpcRntiRangeMaxVal"].Value;
                m_parameterData["ltePilotPRS"] = m_Variables["ltePilotPRS"].Value;
                m_parameterData["lteNumTxAntenna"] = m_Variables["lteNumTxAntenna"].Value;
                m_parameterData["lteAntennaPort"] = m_Variables["lteAntennaPort"].Value;
                m_parameterData["lteUseAntenna"] = m_Variables["lteUseAntenna"].Value;
                m_parameterData["lteIncludeInactivePaths"] = m_Variables["lteIncludeInactivePaths"].Value;
                m_parameterData["lteAntennaDetThresholdDb"] = m_Variables["lteAntennaDetThresholdDb"].Value;
                m_parameterData["lteSyncSigAntennaPort"] = m_Variables["lteSyncSigAntennaPort"].Value;
                m_parameterData["ltePDSCHCellSpecificRatio"] = m_Variables["ltePDSCHCellSpecificRatio"].Value;
                m_parameterData["lteDciDetectInclude"] = m_Variables["lteDciDetectInclude"].Value;
                m_parameterData["ltePBCHBitVectorSelect"] = m_Variables["ltePBCHBitVectorSelect"].Value;
                m_parameterData["ltePCFICHBitVectorSelect"] = m_Variables["ltePCFICHBitVectorSelect"].Value;
                m_parameterData["ltePDCCHBitVectorSelect"] = m_Variables["ltePDCCHBitVectorSelect"].Value;
                m_parameterData["ltePDSCHBitVectorSelect"] = m_Variables["ltePDSCHBitVectorSelect"].Value;
                m_parameterData["lteMIMODecoding"] = m_Variables["lteMIMODecoding"].Value;
                m_parameterData["lteMIMOAnalysis"] = m_Variables["lteMIMOAnalysis"].Value;
                m_parameterData["lteNormalizeEqChanFreqResp"] = m_Variables["lteNormalizeEqChanFreqResp"].Value;
                m_parameterData["lteEVMIncludePSCH"] = m_Variables["lteEVMIncludePSCH"].Value;
                m_parameterData["lteEVMIncludeSSCH"] = m_Variables["lteEVMIncludeSSCH"].Value;
                m_parameterData["lteEVMIncludePBCH"] = m_Variables["lteEVMIncludePBCH"].Value;
                m_parameterData["lteEVMIncludePCFICH"] = m_Variables["lteEVMIncludePCFICH"].Value;
                m_parameterData["lteEVMIncludePHICH"] = m_Variables["lteEVMIncludePHICH"].Value;
                m_parameterData["ltePSCHScaleFactor"] = m_Variables["ltePSCHScaleFactor"].Value;
                m_parameterData["lteSSCHScaleFactor"] = m_Variables["lteSSCHScaleFactor"].Value;
                m_parameterData["ltePBCHScaleFactor"] = m_Variables["ltePBCHScaleFactor"].Value;
                m_parameterData["ltePCFICHScaleFactor"] = m_Variables["ltePCFICHScaleFactor"].Value;
                m_parameterData["lteDLRSScaleFactor"] = m_Variables["lteDLRSScaleFactor"].Value;
                m_parameterData["ltePDCCHScaleFactor"] = m_Variables["ltePDCCHScaleFactor"].Value;
                m_parameterData["ltePDCCHScaleFactorIncr"] = m_Variables["ltePDCCHScaleFactorIncr"].Value;
                m_parameterData["ltePDCCHAllocAutoDetect"] = m_Variables["ltePDCCHAllocAutoDetect"].Value;
                m_parameterData["ltePdcchAllocConst"] = m_Variables["ltePdcchAllocConst"].Value;
                SetManagedVector(m_parameterData, "ltePDCCHSymbolsPerSlotV", true);
                m_parameterData["ltePHICHScaleFactor"] = m_Variables["ltePHICHScaleFactor"].Value;
                m_parameterData["ltePHICHScaleFactorIncr"] = m_Variables["ltePHICHScaleFactorIncr"].Value;
                m_parameterData["ltePHICHDespread"] = m_Variables["ltePHICHDespread"].Value;
                m_parameterData["ltePhichAlloc"] = m_Variables["ltePhichAlloc"].Value;
                m_parameterData["ltePhichDurationMode"] = m_Variables["ltePhichDurationMode"].Value;
                m_parameterData["ltepowerBoostRoundingFlag"] = m_Variables["ltepowerBoostRoundingFlag"].Value;
                m_parameterData["lteUsePerAntennaEPRE"] = m_Variables["lteUsePerAntennaEPRE"].Value;
                m_parameterData["ltePositioningRsActive"] = m_Variables["ltePositioningRsActive"].Value;
                m_parameterData["lteEvmIncludePositioningRs"] = m_Variables["lteEvmIncludePositioningRs"].Value;
                m_parameterData["ltePositioningRsScaleFactor"] = m_Variables["ltePositioningRsScaleFactor"].Value;
                m_parameterData["ltePositioningRsBandwidth"] = m_Variables["ltePositioningRsBandwidth"].Value;
                m_parameterData["ltePositioningRsConfigIndex"] = m_Variables["ltePositioningRsConfigIndex"].Value;
                m_parameterData["ltePositioningRsNumSubframes"] = m_Variables["ltePositioningRsNumSubframes"].Value;
                m_parameterData["lteMbsfnActive"] = m_Variables["lteMbsfnActive"].Value;
                m_parameterData["lteMbsfnAreaId"] = m_Variables["lteMbsfnAreaId"].Value;
                m_parameterData["lteNonMbsfnRegionLength"] = m_Variables["lteNonMbsfnRegionLength"].Value;
                m_parameterData["lteMbsfnRSScaleFactor"] = m_Variables["lteMbsfnRSScaleFactor"].Value;
                m_parameterData["lteEvmIncludeMBSFNRS"] = m_Variables["lteEvmIncludeMBSFNRS"].Value;
                m_parameterData["lteEvmIncludePMCH"] = m_Variables["lteEvmIncludePMCH"].Value;

                m_parameterData["lteAntennaElementSpacing"] = m_Variables["lteAntennaElementSpacing"].Value;
                m_parameterData["lteNumElementsPerAntennaGroup"] = m_Variables["lteNumElementsPerAntennaGroup"].Value;
                m_parameterData["lteCellRSCompForUERS"] = m_Variables["lteCellRSCompForUERS"].Value;
                m_parameterData["lteUseUESpecificRS"] = m_Variables["lteUseUESpecificRS"].Value;

                SetManagedVector(m_parameterData, "lteDataBurstPrecodingV", true);
                SetManagedVector(m_parameterData, "lteDataBurstNumLayersV", true);
                SetManagedVector(m_parameterData, "lteDataBurstCodewordsV", true);
                SetManagedVector(m_parameterData, "lteDataBurstCDDV", true);
                SetManagedVector(m_parameterData, "lteDataBurstCodebookIdxV", true);
                SetManagedVector(m_parameterData, "lteDataBurstCW0EnabledV", true);
                SetManagedVector(m_parameterData, "lteDataBurstCW1EnabledV", true);
                SetManagedVector(m_parameterData, "lteDataBurstLayer1EnabledV", true);
                SetManagedVector(m_parameterData, "lteDataBurstLayer2EnabledV", true);
                SetManagedVector(m_parameterData, "lteDataBurstLayer3EnabledV", true);
                SetManagedVector(m_parameterData, "lteDataBurstScaleFactorCW1V", true);
                SetManagedVector(m_parameterData, "lteDataBurstModFormatCW1V", true);
                SetManagedVector(m_parameterData, "lteMbsfnSfConfigV", true);
                SetManagedVector(m_parameterData, "ltePmchActiveV", true);
                SetManagedVector(m_parameterData, "ltePmchScaleFactorV", true);
                SetManagedVector(m_parameterData, "ltePmchModTypeV", true);
                SetManagedVector(m_parameterData, "lteUserRNTIV", true);
                SetManagedVector(m_parameterData, "lteUserSpecificRSActiveV", true);
                SetManagedVector(m_parameterData, "lteUserSpecificRSIncludeV", true);
                SetManagedVector(m_parameterData, "lteDataBurstScaleFactorUESpecificRSV", true);
                SetManagedVector(m_parameterData, "lteUserSpecificRSAntennaPortIndexV", true);
                SetManagedVector(m_parameterData, "lteUserNscidV", true);

                // Always false in downlink, whatever the live ltePRACHActive holds.
                m_parameterData["ltePRACHActive"] = false;
                m_parameterData["lteUseSecondFrameAlloc"] = m_Variables["lteUseSecondFrameAlloc"].Value;
            }
            else
            {
                m_parameterData["ltePuschDftSwap"] = m_Variables["ltePuschDftSwap"].Value;
                m_parameterData["lteEqMethod"] = m_Variables["lteEqMethod"].Value;
                m_parameterData["lteUlSelectedUser"] = m_Variables["lteUlSelectedUser"].Value;
                m_parameterData["ltePUSCHBitVectorSelect"] = m_Variables["ltePUSCHBitVectorSelect"].Value;
                m_parameterData["lteEVMIncludePUCCHRS"] = m_Variables["lteEVMIncludePUCCHRS"].Value;
                m_parameterData["lteEVMIncludePRACH"] = m_Variables["lteEVMIncludePRACH"].Value;
                m_parameterData["lteEVMIncludeSRS"] = m_Variables["lteEVMIncludeSRS"].Value;
                m_parameterData["lteULUserEvmExcludeTranTime"] = m_Variables["lteULUserEvmExcludeTranTime"].Value;

                m_parameterData["ltePUSCHActive"] = m_Variables["ltePUSCHActive"].Value;
                m_parameterData["ltePUCCHActive"] = m_Variables["ltePUCCHActive"].Value;
                m_parameterData["ltePRACHActive"] = m_Variables["ltePRACHActive"].Value;
                m_parameterData["lteSRSActive"] = m_Variables["lteSRSActive"].Value;
                m_parameterData["lteComputeMagPhaseErr"] = (bool)m_Variables["lteComputeMagPhaseErr"].Value;
                // The enum is converted to its int value, so EXTREME is sent as 2.
                m_parameterData["lteChannelCondition"] = (int)m_Variables["lteChannelCondition"].Value;
                m_parameterData["lteFreqCenter"] = m_Variables["lteFreqCenter"].Value;
                m_parameterData["lteFreqULLow"] = m_Variables["lteFreqULLow"].Value;
                m_parameterData["lteFreqULHigh"] = m_Variables["lteFreqULHigh"].Value;
                m_parameterData["lteEnableExtSpecialDMRS"] = m_Variables["lteEnableExtSpecialDMRS"].Value;

                SetManagedVector(m_parameterData, "lteULUserCellIDV", true);
                SetManagedVector(m_parameterData, "lteULUserRntiV", true);
                SetManagedVector(m_parameterData, "lteULUserSystemFrameNumberV", true);
                SetManagedVector(m_parameterData, "lteULUserGrpHopV", true);
                SetManagedVector(m_parameterData, "lteULUserSeqHopV", true);
                SetManagedVector(m_parameterData, "ltePUSCHUseChannelParamsV", true);
                SetManagedVector(m_parameterData, "ltePUSCHnDMRS1V", true);
                SetManagedVector(m_parameterData, "ltePUSCHnDMRS2V", true);
                SetManagedVector(m_parameterData, "ltePUSCHDeltaSSV", true);
                SetManagedVector(m_parameterData, "ltePUSCHFreqHoppingV", true);
                SetManagedVector(m_parameterData, "ltePUSCHFreqHoppingOffsetV", true);
                SetManagedVector(m_parameterData, "ltePUSCHFreqHoppingNsbV", true);
                SetManagedVector(m_parameterData, "ltePUSCHSyncSlotModeV", true);
                SetManagedVector(m_parameterData, "ltePUSCHSyncSlotV", true);
                SetManagedVector(m_parameterData, "lteDataBurstActiveV", true);
                SetManagedVector(m_parameterData, "ltePUSCHDmrsAlphaV", true);
                SetManagedVector(m_parameterData, "ltePUSCHDmrsGroupNumberV", true);
                SetManagedVector(m_parameterData, "ltePUSCHDmrsSeqNumberV", true);
                SetManagedVector(m_parameterData, "ltePUSCHDmrsScaleFactorV", true);
                SetManagedVector(m_parameterData, "ltePUSCHMirroringV", true);
                SetManagedVector(m_parameterData, "ltePUCCHUseChannelParamsV", true);
                SetManagedVector(m_parameterData, "ltePUCCHNRB2V", true);
                SetManagedVector(m_parameterData, "ltePUCCHNCS1V", true);
                SetManagedVector(m_parameterData, "ltePUCCHDeltaShiftV", true);
                SetManagedVector(m_parameterData, "ltePUCCHN1V", true);
                SetManagedVector(m_parameterData, "ltePUCCHN2V", true);
                SetManagedVector(m_parameterData, "ltePUCCHSyncSlotModeV", true);
                SetManagedVector(m_parameterData, "ltePUCCHSyncSlotV", true);
                SetManagedVector(m_parameterData, "ltePUCCHEnabledV", true);
                SetManagedVector(m_parameterData, "ltePUCCHActiveV", true);
                SetManagedVector(m_parameterData, "ltePUCCHRBV", true);
                SetManagedVector(m_parameterData, "ltePUCCHSlotV", true);
                SetManagedVector(m_parameterData, "ltePUCCHLengthV", true);
                SetManagedVector(m_parameterData, "ltePUCCHFormatV", true);
                SetManagedVector(m_parameterData, "ltePUCCHAlphaV", true);
                SetManagedVector(m_parameterData, "ltePUCCHOSIdxV", true);
                SetManagedVector(m_parameterData, "ltePUCCHDmrsAlphaV", true);
                SetManagedVector(m_parameterData, "ltePUCCHDmrsOSIdxV", true);
                SetManagedVector(m_parameterData, "ltePUCCHDmrsGroupNumberV", true);
                SetManagedVector(m_parameterData, "ltePUCCHUserAllocV", true);
                SetManagedVector(m_parameterData, "ltePUCCHScaleFactorV", true);
                SetManagedVector(m_parameterData, "ltePUCCHDmrsScaleFactorV", true);
                SetManagedVector(m_parameterData, "lteAutoDetectPUCCHV", true);
                SetManagedVector(m_parameterData, "lteSRSActiveV", true);
                SetManagedVector(m_parameterData, "lteSRSSyncSlotModeV", true);
                SetManagedVector(m_parameterData, "lteSRSSyncSlotV", true);
                SetManagedVector(m_parameterData, "lteSRSCyclicShiftV", true);
                SetManagedVector(m_parameterData, "lteSRSBandwidthConfigV", true);
                SetManagedVector(m_parameterData, "lteSRSBandwidthV", true);
                SetManagedVector(m_parameterData, "lteSRSSubcarOffsetV", true);
                SetManagedVector(m_parameterData, "lteSRSHoppingBandwidthV", true);
                SetManagedVector(m_parameterData, "lteSRSFreqDomainPositionV", true);
                SetManagedVector(m_parameterData, "lteSRSSubframeConfigV", true);
                SetManagedVector(m_parameterData, "lteSRSScaleFactorV", true);
                SetManagedVector(m_parameterData, "lteSRSConfigurationIndexV", true);
                SetManagedVector(m_parameterData, "ltePRACHActiveV", true);
                SetManagedVector(m_parameterData, "ltePRACHFirstRBV", true);
                SetManagedVector(m_parameterData, "ltePRACHConfigIdxV", true);
                SetManagedVector(m_parameterData, "ltePRACHLogicalRootSeqIdxV", true);
                SetManagedVector(m_parameterData, "ltePRACHCyclicShiftSetV", true);
                SetManagedVector(m_parameterData, "ltePRACHCyclicShiftConfigV", true);
                SetManagedVector(m_parameterData, "ltePRACHPreambleIDV", true);
                SetManagedVector(m_parameterData, "ltePRACHScaleFactorV", true);

            }

            m_parameterData["lteCpLengthMode"] = m_Variables["lteCpLengthMode"].Value;
            m_parameterData["lteExtendFreqLockRange"] = m_Variables["lteExtendFreqLockRange"].Value;
            m_parameterData["fofdmEqTraining"] = 3;
            m_parameterData["lteEqTrainingMovingAvg"] = m_Variables["lteEqTrainingMovingAvg"].Value;
            m_parameterData["lteEqTrainingMovingAvgLength"] = m_Variables["lteEqTrainingMovingAvgLength"].Value;
            m_parameterData["lteSymTimeAdjMode"] = m_Variables["lteSymTimeAdjMode"].Value;
            m_parameterData["fofdmSymTimeAdj"] = m_Variables["fofdmSymTimeAdj"].Value;
            m_parameterData["lteEvmWindowLengthMode"] = m_Variables["lteEvmWindowLengthMode"].Value;
            m_parameterData["lteEvmWindowLengthSamp"] = m_Variables["lteEvmWindowLengthSamp"].Value;
            m_parameterData["ltePowerBoostNormalize"] = m_Variables["ltePowerBoostNormalize"].Value;

            // EVM minimization can affect the LStandardSpecAnalysis spectrum, so using Max for all cases
            m_parameterData["lteEVMMinimization"] = 2;
            m_parameterData["lteEVMMinimizationAmp"] = m_Variables["lteEVMMinimizationAmp"].Value;
            m_parameterData["lteEVMMinimizationTiming"] = true;
            m_parameterData["lteEVMMinimizationFreq"] = true;
            m_parameterData["lteEVMMinimizationIQOffset"] = true;
            m_parameterData["lteEVMMinimizationIQImb"] = m_Variables["lteEVMMinimizationIQImb"].Value;
            m_parameterData["lteReportEvmInDb"] = m_Variables["lteReportEvmInDb"].Value;

            m_parameterData["fofdmMirrorFreq"] = m_Variables["fofdmMirrorFreq"].Value;
            if (m_isTDD)
            {
                m_parameterData["lteTDDLinkAllocation"] = m_Variables["lteTDDLinkAllocation"].Value;
                m_parameterData["lteTDDSpeSubframe"] = m_Variables["lteTDDSpeSubframe"].Value;

                m_parameterData["lteOppDirectionPresent"] = m_Variables["lteOppDirectionPresent"].Value;

                // General parameter use by LTE FDD and Downlink TDD mode (block 2500)
                if (LteLinkDirection == 1)
                {
                    // The TDD downlink block also sets ltePdcchAllocConst to false, replacing the
                    // live value sent earlier in the downlink branch.
                    m_parameterData["ltePhichMiDefinition"] = m_Variables["ltePhichMiDefinition"].Value;

                    // Downlink parameters, DATA burst analysis parameters (block 2600)
                    m_parameterData["ltePdcchAllocConst"] = false;
                    SetManagedVector(m_parameterData, "lteDataBurstSlotSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstActiveSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstLengthSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstEnabledSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstModFormatSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstScaleFactorSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstRBSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstUserAllocSecondFrameV", true);
                    SetManagedVector(m_parameterData, "lteDataBurstScaleFactorUESpecificRSSecondFrameV", true);
                }
                else
                {
                    // Uplink parameters
                    SetManagedVector(m_parameterData, "ltePRACHSyncResourceV", true);
                    SetManagedVector(m_parameterData, "lteSRSMaxUpPtsV", true);
                    SetManagedVector(m_parameterData, "lteSRSNraS1V", true);
                    SetManagedVector(m_parameterData, "lteSRSNraS6V", true);
                }
            }

            // m_noError ends up holding only the init result, because that assignment overwrites
            // the result of setParameterData.
            if (m_aborted == false)
            {
                m_noError = this.BebopInterface.setParameterData(m_parameterData);
                SpeedMarker.Mark("CEVM.MAC.Bebop.Init.Start");
                m_noError = this.BebopInterface.init();
                SpeedMarker.Mark("CEVM.MAC.Bebop.Init.End");
            }
        }

        /// <summary>
        /// Updates only the frequency keys in the existing table, then resends the whole table
        /// followed by init. It relies on an earlier full send having filled the rest of the table;
        /// on an empty table it would send just these keys.
        /// </summary>
        public void ApplyCompositeAnalysisShort()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyCompositeAnalysisShort", "LseqLteEvmBebopHandler");

            if (LteLinkDirection != (int)LteLinkDir.DOWNLINK)
            {
                m_parameterData["fofdmSmpFreq"] = m_Variables["fofdmSmpFreq"].Value;
                m_parameterData["lteFreqCenter"] = m_Variables["lteFreqCenter"].Value;
                m_parameterData["lteFreqULHigh"] = m_Variables["lteFreqULHigh"].Value;
                m_parameterData["lteFreqULLow"] = m_Variables["lteFreqULLow"].Value;
            }
            else 
            {
                m_parameterData["fofdmSmpFreq"] = m_Variables["fofdmSmpFreq"].Value;
            }

            m_noError = this.BebopInterface.setParameterData(m_parameterData);
            m_noError = this.BebopInterface.init();
        }

        /// <summary>
        /// Passes the string straight to setMeasurement. It does not update m_currentMeas or
        /// m_previousMeas, so Setup's reload check is unaffected.
        /// </summary>
        public void SetAnalysisMode(string analysisMode)
        {
            BebopInterface.setMeasurement(analysisMode);
        }

        /// <summary>
        /// Fills vectorData in order with the numbers in a text file, across all lines. It splits
        /// on spaces, tabs, line breaks and commas and drops empty tokens. Parsing uses the current
        /// culture. A file with more numbers than the array throws IndexOutOfRangeException, fewer
        /// numbers leave the tail unchanged, and a non-numeric token throws FormatException.
        /// Example: the line "1.5, 2\t3" fills indices 0 to 2 with 1.5, 2 and 3.
        /// </summary>
        public static void ReadVectorData(string pathAndName, float[] vectorData)
        {
            System.IO.StreamReader fs = new System.IO.StreamReader(pathAndName);
            char[] delimiter = new char[] { ' ', '\t', '\r', '\n', ',' };
            int ii = 0;
            while (true)
            {
                string line = fs.ReadLine();
                if (line == null)
                    break;
                string[] contents = line.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in contents)
                {
                    vectorData[ii++] = float.Parse(s);
                }
            }
            fs.Close();
        }

        /// <summary>
        /// Same parsing as the float overload, but into a double array.
        /// </summary>
        public static void ReadVectorData(string pathAndName, double[] vectorData)
        {
            System.IO.StreamReader fs = new System.IO.StreamReader(pathAndName);
            char[] delimiter = new char[] { ' ', '\t', '\r', '\n', ',' };
            int ii = 0;
            while (true)
            {
                string line = fs.ReadLine();
                if (line == null)
                    break;
                string[] contents = line.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in contents)
                {
                    vectorData[ii++] = double.Parse(s);
                }
            }
            fs.Close();
        }
        /// <summary>
        /// Returns a new empty vector on each call, so no two output slots share an instance.
        /// </summary>
        private Bebop.ManagedVector GetTempVector()
        {
            Bebop.ManagedVector tmp = new Bebop.ManagedVector();
            tmp.Data = new float[0];
            tmp.Length = 0;
            return tmp;
        }
        #endregion
    }
}
