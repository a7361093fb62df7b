/*
 * Runs a WCDMA code domain measurement through one shared engine instance. Settings are staged in
 * properties, copied into the variable table and onto an LseqWcdmaCdpBebopHandler, and then
 * WcdmaCalcResults runs. The constructor registers every variable key and creates the calculation
 * environment. It then builds and initializes the handler and couples the result keys of the
 * handler's table and this engine's table. Each RunCalculation refreshes the handler, hands over
 * the IQ buffer and sample rate, and runs the CDP task for the HSDPA flow only. It then executes
 * the result calculation and folds the handler's error codes into one integrity result. Enabled
 * prepares or releases the calculation environment, and OnAllocateArraySegments sizes its result
 * buffers.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// implements wcdma (3GPP) uplink code domain measurement engine.
    /// </summary>
    internal class WcdmaCdpMeasEngine : MeasEngineBase
    {
        #region const
        /// <summary>
        /// Defines the number of maximum slots for full mode calculation.
        /// Max. slots in 10ms PCCPCH(with open loop tx power control)
        /// </summary>
        public const int NUM_OF_MAX_SLOTS_FULL_MODE = 1;
        /// <summary>
        /// Long-mode counterpart of the full-mode slot count; the long-mode symbol and chip sizes
        /// below are also zero.
        /// </summary>
        public const int NUM_OF_MAX_SLOTS_LONG_MODE = 0;

        /// <summary>
        /// Registered under "BaseCodeLevelUplink" when variables are constructed; nothing in this
        /// class writes that key afterwards.
        /// </summary>
        public const int DEFAULT_BASE_CODE_LEVEL_UPLINK = 8;
        /// <summary>
        /// Registered under "CompositeOffCodeLevel"; like the base code levels, no property
        /// refreshes it before a run.
        /// </summary>
        public const int DEFAULT_COMPOSITE_OFF_CODE_LEVEL = 8;
        /// <summary>
        /// Registered under "StdImpedanceForBBIQ" and copied into the handler's own variable table
        /// on every SetupBebopHandler call.
        /// </summary>
        public const double DEFAULT_STD_IMPEDANCE_FOR_BBIQ = 50.0;

        /// <summary>
        /// Not referenced elsewhere in this class; only the full-mode and long-mode sizes are
        /// passed on when array segments are allocated.
        /// </summary>
        private const int MAX_SYMBOL_POINTS_SLOT = 1280;
        /// <summary>
        /// Passed to WcdmaCalcResults.OnAllocateArraySegments together with the two long-mode sizes
        /// below, which are zero.
        /// </summary>
        private const int MAX_SYMBOL_POINTS_FULL_MODE = 1536;
        private const int MAX_SYMBOL_POINTS_LONG_MODE = 0;
        private const int MAX_CHIP_POINTS_LONG_MODE = 0;
        /// <summary>
        /// Registered under "BaseCodeLevelDownlink" next to the uplink default of 8.
        /// </summary>
        public const int DEFAULT_BASE_CODE_LEVEL_DOWNLINK = 9;
        /// <summary>
        /// Registered as the initial "PichCodeIndex"; SetupBebopHandler later overwrites that key
        /// with the PichCodeIndex property, which starts at 0.
        /// </summary>
        public const int DEFAULT_PICH_CODE_INDEX = 16;
        /// <summary>
        /// Registered as the initial "MichCodeIndex"; it is later overwritten by the MichCodeIndex
        /// property in the same way.
        /// </summary>
        public const int DEFAULT_MICH_CODE_INDEX = 2;
        #endregion

        #region singleton
        /// <summary>
        /// Holds the one engine built by CreateInstance; the constructor is private, so this is the
        /// only route to an instance.
        /// </summary>
        private static WcdmaCdpMeasEngine m_WcdmaCdpMeasEngine;
        #endregion

        #region public members

        /// <summary>
        /// Setting Enabled also prepares or releases the calculation environment, so toggling it is
        /// what brings WcdmaCalcResults up or down.
        /// </summary>
        public override bool Enabled
        {
            // Reads straight through to the base class, so the setter's branch sees whatever the
            // base actually stored.
            get { return base.Enabled; }
            set
            {
                // Stored first so that the following check reads the effective state back through
                // the getter rather than the raw value passed in.
                base.Enabled = value;

                // A true state prepares the environment; any other state releases it, so assigning
                // false twice releases it twice.
                if (Enabled)
                {
                    // Preparation uses the same Hashtable that the constructor filled through
                    // CreateEnvironment.
                    WcdmaCalcResults.PrepareEnvironment(m_calcEnvironment);
                }
                else
                {
                    // The finalizer releases this same environment as well.
                    WcdmaCalcResults.ReleaseEnvironment(m_calcEnvironment);
                }
            }
        }
        /// <summary>
        /// These settings are plain auto-properties; none reaches the handler or the variable table
        /// until SetupBebopHandler runs at the start of RunCalculation.
        /// </summary>
        public float[] ActiveFlagUserEntryV { get; set; }
        public int ActiveIDMode { get; set; }
        public float ActiveIDPowerThresholdInDB { get; set; }
        public float Alpha { get; set; }
        /// <summary>
        /// Copied onto the handler unchanged on each run.
        /// </summary>
        public int AnalysisMode { get; set; }
        public bool CalculateEVMWithoutHeadAndTail { get; set; }
        public int CodeLevelForPkCDE { get; set; }
        public int CodeWordLength { get; set; }
        public bool CompensateIQImpairments { get; set; }
        public int DemodAnalysisCodeIndex { get; set; }
        public int DemodAnalysisCodeLevel { get; set; }
        public string DemodAnalysisIQPart { get; set; }
        /// <summary>
        /// SetupBebopHandler does not read this property; the handler's PCG interval is filled from
        /// TotalNumSlots instead.
        /// </summary>
        public int DemodAnalysisPCGInterval { get; set; }
        public int DemodAnalysisPCGOffset { get; set; }
        public WcdmaDemodCommon.DemodBitsPackModeType DemodBitsPackMode { get; set; }
        /// <summary>
        /// Only the HSDPA_DEMOD value makes RunCalculation call ExecuteTaskCdpMeasure on the
        /// handler.
        /// </summary>
        public WcdmaDemodCommon.DemodFlowModeType DemodFlowModeType { get; set; }
        public int DesiredSlotIndex { get; set; }
        public bool DisableFrequencyCompensation { get; set; }
        // RAS using, Feature 3401 Enhanced FingerLock 
        public bool DisableSlotBySlotFreqCompen { get; set; }
        public bool DoPreFrequencyEstimationFlag { get; set; }
        public bool EnableDemodOnlyMode { get; set; }
        public bool EnableHSDPAFeatures { get; set; }
        public bool EnableEHSPAFeatures { get; set; }
        public bool EnableMultiChannelTimingCompensation { get; set; }
        public bool EstimateIQImpairments { get; set; }
        public bool EvmIncludingIQOffset { get; set; }
        public int HSDPCCHBurst { get; set; }
        public int IorQBurst { get; set; }
        public float IqVectorRatio { get; set; }
        public int MaximumCodeLevel { get; set; }
        public WcdmaDemodCommon.MeasResultsType MeasResultsType { get; set; }
        public int MinimumCodeLevelUplink { get; set; }
        public int ModFormatIDMode { get; set; }
        public float[] ModFormatUserEntryV { get; set; }
        public bool MultiCarrierFilter { get; set; }
        public int PreambleSignature { get; set; }
        /// <summary>
        /// Passed both to the handler's setMediator and to WcdmaCalcResults.Execute, so one value
        /// steers both stages.
        /// </summary>
        public string RadioLink { get; set; }
        public float SignalChipRate { get; set; }
        public bool SkipRxFilter { get; set; }
        public bool SpectralInversion { get; set; }
        public int SymbolBasedSyncCodeIndex { get; set; }
        public int SymbolBasedSyncCodeLevel { get; set; }
        public int SyncModeSelectionUplink { get; set; }
        public string SyncSlotFormat { get; set; }
        public bool SyncWithInvertedSCH { get; set; }
        /// <summary>
        /// Written to the "totalNumSlots" key as is, but sent to the handler minus one; for example
        /// 15 becomes 14 there.
        /// </summary>
        public int TotalNumSlots { get; set; }
        public int TxDiversityMode { get; set; }
        public WcdmaDemodCommon.UplinkDpchConfigType UplinkDpchConfigType { get; set; }
        public int UplinkLongScramblingCodeNumber { get; set; }
        public bool UseMultiChannelEstimator { get; set; }

        /* 2011.11.01 for DownLink Demod. Add Here  : Start */
        public int SyncConfig { get; set; } // 1:Slot bit based, 2:Chip based sync     
        /// <summary>
        /// These downlink settings are mirrored into the variable table first, and several are then
        /// read back from the table by cast when the handler is configured.
        /// </summary>
        public bool FineTimingFlag { get; set; }
        public int SCCPCHCodeIndex { get; set; }
        public int SCCPCHCodeLevel { get; set; }
        public int DownlinkPrimaryScramblingCodeNumber { get; set; }
        public bool ScramblerAutoDetectionFlag { get; set; }
        /// <summary>
        /// The "MichCodeEnable" key starts as a literal false and takes this property's value on
        /// the first SetupBebopHandler call.
        /// </summary>
        public bool MichCodeEnable { get; set; }
        public int MichCodeIndex { get; set; }
        public int MinimumCodeLevelDownlink { get; set; }
        public int ModFormatIDModeChannel { get; set; }
        public int PichCodeIndex { get; set; }
        public int PowerBurst { get; set; }
        /// <summary>
        /// Read back from the table as a bool, so the key must keep holding a boxed bool.
        /// </summary>
        public bool SuppressSCHFlag { get; set; }
        public int SyncModeSelectionDownlink { get; set; }
        /* 2011.11.01 for DownLink Demod. Add Here  : End */
        #endregion

        #region LSEQ CONNECTION START
        public static WcdmaCdpMeasEngine CreateInstance(string name)
        {
            // Only the first call builds the engine; later calls return that instance and ignore
            // the name they pass.
            if (null == m_WcdmaCdpMeasEngine)
            {
                m_WcdmaCdpMeasEngine = new WcdmaCdpMeasEngine(name);
            }
            return m_WcdmaCdpMeasEngine;
        }

        #endregion LSEQ CONNECTION END

        /// <summary>
        /// Field initializers run before the base constructor, so this table already exists when
        /// the constructor hands it to CreateEnvironment.
        /// </summary>
        Hashtable m_calcEnvironment = new Hashtable();
        /// <summary>
        /// constructor of WcdmaCdpMeasEngine
        /// </summary>
        /// <param name="name">engine name.  created by singleton. 
        /// <see cref="CreateInstance"/>
        /// </param>
        private WcdmaCdpMeasEngine(string name):base(name)
	    {
            // The variables must be registered before ConstructRelations couples keys, because the
            // coupling names keys in this table. The properties are still at their defaults here
            // (0, false, null), so those defaults are what gets registered.
            ConstructVariables();
            //ConstructRelations() called at the end of this ctor
            //intentionally instantiated here, in constructor.
            // includes the new WcdmaCalcResults()
            //and also the various null settings for the results
            WcdmaCalcResults.CreateEnvironment(m_calcEnvironment);
            // LSEQ CONNECTION START
            IBebopServer bServer = InstrumentServiceProvider.GetService<IBebopServer>();
            // The handler is built with the service-provider server, so the server must be
            // registered before the engine is first created.
            m_WcdmaCdpBebopHandler = new LseqWcdmaCdpBebopHandler(true, bServer);
            // LSEQ CONNECTION END
            m_WcdmaCdpBebopHandler.Initialize("WCDMAUplink", NUM_OF_MAX_SLOTS_FULL_MODE);
            // Lets the handler's arrays share the array manager observer that this engine also
            // passes to WcdmaCalcResults.
            m_WcdmaCdpBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

            // Publishes the handler to the base class under its generic handler field.
            m_BebopHandlerBase = m_WcdmaCdpBebopHandler;
            // Runs last because it needs both the handler's Variables table and this engine's
            // registered keys.
            ConstructRelations();
        }

        /// <summary>
        /// The base allocation runs first, and then the result buffers are sized. Full mode gets
        /// 1536 symbol points, and the long-mode symbol and chip sizes are 0.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            WcdmaCalcResults.OnAllocateArraySegments(m_calcEnvironment, ArrayManagerObserver, MAX_SYMBOL_POINTS_FULL_MODE, MAX_SYMBOL_POINTS_LONG_MODE, MAX_CHIP_POINTS_LONG_MODE);
        }

        /// <summary>
        /// Created once in the constructor and reused for every run; it receives all settings and
        /// IQ data.
        /// </summary>
        private LseqWcdmaCdpBebopHandler m_WcdmaCdpBebopHandler;
        /// <summary>
        /// On collection, the handler is disabled and the calculation environment is released, as
        /// the Enabled setter does.
        /// </summary>
        ~WcdmaCdpMeasEngine()
        {
            m_WcdmaCdpBebopHandler.Enabled = false;
            WcdmaCalcResults.ReleaseEnvironment(m_calcEnvironment);
        }

        /// <summary>
        /// Registers every key that the later steps look up by string. SetupBebopHandler, the casts
        /// that read values back, the coupling and the result accessors all use these keys, so a
        /// missing or renamed key breaks them at run time.
        /// </summary>
        private void ConstructVariables()
        {
            // One-element placeholders used as initial values for array-typed keys; the same array
            // object is registered under several keys.
            double[] zeroDoubles = new double[1] { 0};
            float[] zeroFloats = new float[1] { 0 };
            int[] zeroInts = new int[1] { 0 };
            bool[] zeroBools = new bool[1] { false };

            //public Properties
            m_Variables.Add("StdImpedanceForBBIQ", DEFAULT_STD_IMPEDANCE_FOR_BBIQ);
            // No property in this class updates this key, so the handler receives the registered
            // QPSK value on every run.
            m_Variables.Add("ModFormatUserEntryValue", WcdmaDemodCommon.NextBopModFormatType.QPSK);
            m_Variables.Add("demodAnalysisCodeIndex", DemodAnalysisCodeIndex);
            m_Variables.Add("demodAnalysisCodeLevel", DemodAnalysisCodeLevel);
            m_Variables.Add("demodAnalysisIQPart", DemodAnalysisIQPart);
            m_Variables.Add("demodAnalysisPCGOffset", DemodAnalysisPCGOffset);
            m_Variables.Add("enableHSDPAFeatures", EnableHSDPAFeatures);
            m_Variables.Add("MeasType", MeasResultsType);
            m_Variables.Add("minimumCodeLevelUplink", MinimumCodeLevelUplink);
            m_Variables.Add("syncModeSelectionUplink", SyncModeSelectionUplink);
            m_Variables.Add("totalNumSlots", TotalNumSlots);
            m_Variables.Add("txDiversityMode", TxDiversityMode);
            m_Variables.Add("UplinkDpchConfig", UplinkDpchConfigType);
            m_Variables.Add("3gppUplinkLongScramblingCodeNumber", UplinkLongScramblingCodeNumber);
            m_Variables.Add("useMultiChannelEstimator", UseMultiChannelEstimator);

            /*Add for Popo*/
            m_Variables.Add("syncConfig", SyncConfig);
            // These keys start from the property defaults and are refreshed from the properties at
            // the start of each run.
            m_Variables.Add("fineTimingFlag", FineTimingFlag);
            m_Variables.Add("SCCPCHCodeIndex", SCCPCHCodeIndex);
            m_Variables.Add("SCCPCHCodeLevel", SCCPCHCodeLevel);
            m_Variables.Add("3gppDownlinkPrimaryScramblingCodeNumber", DownlinkPrimaryScramblingCodeNumber);
            m_Variables.Add("scramblerAutoDetectionFlag", ScramblerAutoDetectionFlag);
            m_Variables.Add("IorQBurst", IorQBurst);
            // Registered as a literal rather than from the property, which starts as false anyway.
            m_Variables.Add("MichCodeEnable", false);
            // Registered from the constants, while SetupBebopHandler later writes the properties
            // into these keys.
            m_Variables.Add("MichCodeIndex", DEFAULT_MICH_CODE_INDEX);
            m_Variables.Add("minimumCodeLevelDownlink", MinimumCodeLevelDownlink);
            m_Variables.Add("modFormatIDMode", ModFormatIDMode);
            m_Variables.Add("modFormatUserEntryV", ModFormatUserEntryV);
            m_Variables.Add("modFormatIDModeChannel", ModFormatIDModeChannel);
            m_Variables.Add("PichCodeIndex", DEFAULT_PICH_CODE_INDEX);
            m_Variables.Add("powerBurst", PowerBurst);
            m_Variables.Add("suppressSCHFlag", SuppressSCHFlag);
            m_Variables.Add("syncModeSelectionDownlink", SyncModeSelectionDownlink);
            /*Add for Popo : end*/

        #region Undocumented in XML-based DLP, not in public Properties
            m_Variables.Add("activeChannelListV", zeroFloats);                    //Agilent.Common.MemoryManager.ArraySegmentEx<float>
            // These keys appear in ConstructRelations, which shares them with the handler's table
            // so values written on either side are visible to the engine.
            m_Variables.Add("detectedPreambleSignature", 0);                         //integer
            m_Variables.Add("firstPcgIndex", 0);                                     //integer
            m_Variables.Add("normalizedCDEV", zeroFloats);                    //Agilent.Common.MemoryManager.ArraySegmentEx<float>
            m_Variables.Add("normalizedCDPV", zeroFloats);                    //Agilent.Common.MemoryManager.ArraySegmentEx<float>
            m_Variables.Add("numActiveChannels", 0);                                 //integer
            m_Variables.Add("syncSlotFormatUsed", 0);                                //integer
            m_Variables.Add("totalPowerInThisSlotInDBm", 0.0f);                          //float
            m_Variables.Add("unnormalizedCDEV", zeroFloats);                      //Agilent.Common.MemoryManager.ArraySegmentEx<float>
            m_Variables.Add("unnormalizedCDPV", zeroFloats);                      //Agilent.Common.MemoryManager.ArraySegmentEx<float>

            /*Add for Popo*/
            m_Variables.Add("Composite", true); // Not use any more, BopWcdma uses Theta
            // Base code levels are registered from constants and, unlike the settings above, are
            // not refreshed from properties.
            m_Variables.Add("BaseCodeLevelUplink", DEFAULT_BASE_CODE_LEVEL_UPLINK); // 0 -> Popo finds automatically
            m_Variables.Add("CompositeOffCodeLevel", DEFAULT_COMPOSITE_OFF_CODE_LEVEL);
            m_Variables.Add("HsupaChannelDecodeRequired", true);
            m_Variables.Add("unnormalizedPSCHPowerInDBm", 0.0f);
            m_Variables.Add("unnormalizedSSCHPowerInDBm", 0.0f);

            // Not use normalized CDE,CDP for BopWcdma any more (PeakCEm0 is cal'ed in UI)
            m_Variables.Add("BaseCodeLevelDownlink", DEFAULT_BASE_CODE_LEVEL_DOWNLINK); // 0 -> Popo finds automatically //DL
            // The two accessors at the end of the class cast these entries to double[], so any
            // value stored under them must be a double array.
            m_Variables.Add("CodeDomainPowerVr", zeroDoubles);
            m_Variables.Add("CodeDomainErrorVr", zeroDoubles);
            m_Variables.Add("SymbolRateVr", zeroDoubles);
            m_Variables.Add("SymbolWidthVr", zeroDoubles);
            m_Variables.Add("ActiveStateVr", zeroDoubles);
            // Scalar results start at the base class's invalid markers, so a read before any
            // result is stored returns that marker rather than zero.
            m_Variables.Add("TotalPowerByCdpSr", INVALID_RESULT_VALUE);
            m_Variables.Add("TotalActivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("PilotPowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("MaxActivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("AvgActivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("MaxInactivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("AvgInactivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("NumOfActiveChannelsSr", INVALID_RESULT_INTVALUE);
            m_Variables.Add("PSchPowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("SSchPowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpcchPowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpcchBetaNominalSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpcchBetaMeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpdchBetaNominalSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpdchBeta1MeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpdchBeta2MeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpdchBeta3MeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpdchBeta4MeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpdchBeta5MeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("DpdchBeta6MeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("IChanAvgActivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("QChanAvgActivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("IChanMaxActivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("QChanMaxActivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("IChanAvgInactivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("QChanAvgInactivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("IChanMaxInactivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("QChanMaxInactivePowerSr", INVALID_RESULT_VALUE);
            m_Variables.Add("HsDpcchBetaNominalSr", INVALID_RESULT_VALUE);
            m_Variables.Add("HsDpcchBetaMeasuredSr", INVALID_RESULT_VALUE);

            // Integer-valued results use the integer invalid marker instead of the floating one.
            m_Variables.Add("FirstSlotNumSr", INVALID_RESULT_INTVALUE);
            m_Variables.Add("ChannelCdeSr", INVALID_RESULT_VALUE);
            m_Variables.Add("PreambleSignatureSr", INVALID_RESULT_INTVALUE);
            m_Variables.Add("DpcchSlotFormatSr", INVALID_RESULT_INTVALUE);
            m_Variables.Add("EDpcchBetaNominalSr", INVALID_RESULT_VALUE);
            m_Variables.Add("EDpcchBetaMeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("EDpdchBeta1IMeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("EDpdchBeta1QMeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("EDpdchBeta2IMeasuredSr", INVALID_RESULT_VALUE);
            m_Variables.Add("EDpdchBeta2QMeasuredSr", INVALID_RESULT_VALUE);

            // LSEQ CONNECTION START
            m_Variables.Add("HsDpcchCodeLevelSr", INVALID_RESULT_INTVALUE);
            // Code level and number results for HS-DPCCH start invalid, while the DPDCH and
            // E-DPDCH entries below start at 0.
            m_Variables.Add("HsDpcchCodeNumberSr", INVALID_RESULT_INTVALUE);
            // The IQ phase result is a string, so its placeholder is a dash instead of a numeric
            // marker.
            m_Variables.Add("HsDpcchCodeIqPhaseSr", "-");
            // Starts at 0, so an unset slot offset cannot be told apart from a real offset of 0.
            m_Variables.Add("MeasOffsetSlotIndexSr", 0);
            m_Variables.Add("Dpdch1CodeLevelSr", 0);
            m_Variables.Add("Dpdch1CodeNumberSr", 0);
            m_Variables.Add("Dpdch2CodeLevelSr", 0);
            m_Variables.Add("Dpdch2CodeNumberSr", 0);
            m_Variables.Add("Dpdch3CodeLevelSr", 0);
            m_Variables.Add("Dpdch3CodeNumberSr", 0);
            m_Variables.Add("Dpdch4CodeLevelSr", 0);
            m_Variables.Add("Dpdch4CodeNumberSr", 0);
            m_Variables.Add("Dpdch5CodeLevelSr", 0);
            m_Variables.Add("Dpdch5CodeNumberSr", 0);
            m_Variables.Add("Dpdch6CodeLevelSr", 0);
            m_Variables.Add("Dpdch6CodeNumberSr", 0);
            m_Variables.Add("EDpdch1ICodeLevelSr", 0);
            m_Variables.Add("EDpdch1ICodeNumberSr", 0);
            m_Variables.Add("EDpdch1QCodeLevelSr", 0);
            m_Variables.Add("EDpdch1QCodeNumberSr", 0);
            m_Variables.Add("EDpdch2ICodeLevelSr", 0);
            m_Variables.Add("EDpdch2ICodeNumberSr", 0);
            m_Variables.Add("EDpdch2QCodeLevelSr", 0);
            m_Variables.Add("EDpdch2QCodeNumberSr", 0);
            // Starts false, so a run that never sets it reads as not passed.
            m_Variables.Add("IsPassOnPostProcess", false);
            // Registered with no value; the handler is built from the service provider, not from
            // this key.
            m_Variables.Add("BebopServer", null);
            // LSEQ CONNECTION END
            /*Add for Popo : end*/
        #endregion Undocumented in XML-based DLP, not in public Properties

        }

        /// <summary>
        /// sets up the IVariables so their underlying m_variables hashtables are the same hashtable object.  This allows changes in one
        /// hashtable to be propagated to the other.
        /// </summary>
        private void ConstructRelations()
        {
            // Couples twelve keys, covering only the keys listed in this method.
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "activeChannelListV", m_Variables, "activeChannelListV");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "detectedPreambleSignature", m_Variables, "detectedPreambleSignature");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "firstPcgIndex", m_Variables, "firstPcgIndex");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "normalizedCDEV", m_Variables, "normalizedCDEV");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "normalizedCDPV", m_Variables, "normalizedCDPV");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "numActiveChannels", m_Variables, "numActiveChannels");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "syncSlotFormatUsed", m_Variables, "syncSlotFormatUsed");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "totalPowerInThisSlotInDBm", m_Variables, "totalPowerInThisSlotInDBm");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "unnormalizedCDEV", m_Variables, "unnormalizedCDEV");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "unnormalizedCDPV", m_Variables, "unnormalizedCDPV");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "unnormalizedPSCHPowerInDBm", m_Variables, "unnormalizedPSCHPowerInDBm");
            Utilities.CoupleVariables(m_WcdmaCdpBebopHandler.Variables, "unnormalizedSSCHPowerInDBm", m_Variables, "unnormalizedSSCHPowerInDBm");
        }

        //LSEQ INTEGRATION CHANGES
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            //pass down data

            SetupBebopHandler();

            //LSEQ CONNECTION START
            m_WcdmaCdpBebopHandler.Data = iqSamples;
            // Treats the float buffer as two values per acquisition point; for example 2048 floats
            // give 1024 points.
            m_WcdmaCdpBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            // The rate is the reciprocal of the sample interval; 1e-7 s gives 1e7, narrowed to
            // float. A zero interval gives double infinity, which stays infinity as a float.
            m_WcdmaCdpBebopHandler.SamplingFrequency = Convert.ToSingle(1 / sampleInterval);
            //LSEQ CONNECTION END

            if (DemodFlowModeType == WcdmaDemodCommon.DemodFlowModeType.HSDPA_DEMOD)
            {
                /* Later on IQSRAM ArraySegment and VirtualMemory will be 
                 * passed down to BebopHandler for better memory handling strategy.
                 */
                m_WcdmaCdpBebopHandler.ExecuteTaskCdpMeasure();
            }

            // This read unboxes the table entry as int, so the "totalNumSlots" key must hold a
            // boxed int.
            int nTotalSlots = (int)m_Variables["totalNumSlots"].Value;

            // Runs after the handler received its settings and data, and for the HSDPA flow after
            // the CDP task, so it sees this run's state.
            WcdmaCalcResults.Execute(RadioLink, m_Variables, m_calcEnvironment);

            // The result is reset for each run, so errors from the previous run do not carry over.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;

            // Each slot's error code is converted and OR-combined, so once any flag is set no
            // later slot can clear it; an empty array adds nothing.
            int[] errorCompositeAnalysisInSlot = m_WcdmaCdpBebopHandler.ErrorCompositeAnalysisInSlot;

            foreach (int i in errorCompositeAnalysisInSlot)
            {
                // Converts the handler's numeric error code into the integrity flag type before it
                // is combined.
                IntegrityResult conveted_result = MeasEngineBase.BebopErrorToIntegrityResult(i);
                mIntegrityResult |= conveted_result;
            }

            // The channel analysis and capture-through-analysis errors are folded into the same
            // combined result after the per-slot ones.
            int errorChAnalysis = m_WcdmaCdpBebopHandler.ErrorChannelAnalysis;
            mIntegrityResult |= MeasEngineBase.BebopErrorToIntegrityResult(errorChAnalysis);

            // Read after the calculation ran, so it reflects this run's handler state.
            int errorCapThroughAnalysis = m_WcdmaCdpBebopHandler.ErrorCaptureThroughAnalysis;
            mIntegrityResult |= MeasEngineBase.BebopErrorToIntegrityResult(errorCapThroughAnalysis);
        }





        /// <summary>
        /// copies IVariables to LSEQ_HANDLER_BASE_NAMEBebopHandler.
        /// </summary>
        private void SetupBebopHandler()
        {
            //copy all specifiers from Variables hashtable to LSEQ_HANDLER_BASE_NAMEBebopHandler, where 
            //the cast converts the Variables hashtable's key subkey Item objects from:
            //     object value {get;set;}
            //to
            //     specifier_type value {get;set;} 
            //allowing compiler type safety and avoiding value setting or retrieval errors.
            //first we're converting the set methods from logic to pass down significant
            //variables from the measurement engine (this) to the bebop handler, while the (bebop handler'd) bebop handler 
            //continues to convert my LSEQ_HANDLER_BASE_NAMEVariables table keys to its own properties.  The middle of these two steps
            //uses the copies of the hashtable keys, which are then converted logic converted to properties.

            m_Variables["demodAnalysisCodeIndex"].Value = DemodAnalysisCodeIndex;
            // The table is refreshed from the properties before any handler property is set,
            // because several handler settings below are read back from these keys by cast.
            m_Variables["demodAnalysisCodeLevel"].Value = DemodAnalysisCodeLevel;
            m_Variables["demodAnalysisIQPart"].Value = DemodAnalysisIQPart;
            m_Variables["demodAnalysisPCGOffset"].Value = DemodAnalysisPCGOffset;
            m_Variables["enableHSDPAFeatures"].Value = EnableHSDPAFeatures;
            m_Variables["MeasType"].Value = MeasResultsType;
            m_Variables["minimumCodeLevelUplink"].Value = MinimumCodeLevelUplink;
            m_Variables["syncModeSelectionUplink"].Value = SyncModeSelectionUplink;
            m_Variables["totalNumSlots"].Value = TotalNumSlots;
            m_Variables["txDiversityMode"].Value = TxDiversityMode;
            m_Variables["3gppUplinkLongScramblingCodeNumber"].Value = UplinkLongScramblingCodeNumber;
            m_Variables["useMultiChannelEstimator"].Value = UseMultiChannelEstimator;

            /*Add for Popo*/
            m_Variables["syncConfig"].Value = SyncConfig;
            // These downlink keys must hold the boxed types that the later casts expect, such as
            // int and bool.
            m_Variables["fineTimingFlag"].Value = FineTimingFlag;
            m_Variables["SCCPCHCodeIndex"].Value = SCCPCHCodeIndex;
            m_Variables["SCCPCHCodeLevel"].Value = SCCPCHCodeLevel;
            m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value = DownlinkPrimaryScramblingCodeNumber;
            m_Variables["scramblerAutoDetectionFlag"].Value = ScramblerAutoDetectionFlag;
            m_Variables["IorQBurst"].Value = IorQBurst;
            m_Variables["MichCodeEnable"].Value = MichCodeEnable;
            m_Variables["MichCodeIndex"].Value = MichCodeIndex;
            m_Variables["minimumCodeLevelDownlink"].Value = MinimumCodeLevelDownlink;
            m_Variables["modFormatIDMode"].Value = ModFormatIDMode;
            m_Variables["modFormatUserEntryV"].Value = ModFormatUserEntryV;
            m_Variables["modFormatIDModeChannel"].Value = ModFormatIDModeChannel;
            m_Variables["PichCodeIndex"].Value = PichCodeIndex;
            m_Variables["powerBurst"].Value = PowerBurst;
            m_Variables["suppressSCHFlag"].Value = SuppressSCHFlag;
            m_Variables["syncModeSelectionDownlink"].Value = SyncModeSelectionDownlink;
            /*Add for Popo : end*/


            m_WcdmaCdpBebopHandler.setMediator(RadioLink);
            // setMediator receives RadioLink before any of the other handler settings are
            // assigned.
            m_WcdmaCdpBebopHandler.ActiveFlagUserEntryV = ActiveFlagUserEntryV;
            m_WcdmaCdpBebopHandler.ActiveIDMode = ActiveIDMode;
            m_WcdmaCdpBebopHandler.ActiveIDPowerThresholdInDB = ActiveIDPowerThresholdInDB;
            m_WcdmaCdpBebopHandler.Alpha = Alpha;
            m_WcdmaCdpBebopHandler.AnalysisMode = AnalysisMode;
            m_WcdmaCdpBebopHandler.CalculateEVMWithoutHeadAndTail = CalculateEVMWithoutHeadAndTail;
            m_WcdmaCdpBebopHandler.CodeLevelForPkCDE = CodeLevelForPkCDE;
            m_WcdmaCdpBebopHandler.CodeWordLength = CodeWordLength;
            m_WcdmaCdpBebopHandler.CompensateIQImpairments = CompensateIQImpairments;
            m_WcdmaCdpBebopHandler.DemodAnalysisCodeLevel = DemodAnalysisCodeLevel;
            m_WcdmaCdpBebopHandler.DemodAnalysisCodeIndex = DemodAnalysisCodeIndex;
            m_WcdmaCdpBebopHandler.DemodAnalysisIQPart = DemodAnalysisIQPart;
            // The handler's PCG interval takes the slot count, not the DemodAnalysisPCGInterval
            // property.
            m_WcdmaCdpBebopHandler.DemodAnalysisPCGInterval = TotalNumSlots;
            m_WcdmaCdpBebopHandler.DemodAnalysisPCGOffset = DemodAnalysisPCGOffset;
            m_WcdmaCdpBebopHandler.DesiredSlotIndex = DesiredSlotIndex;
            // RAS using, Feature 3401 Enhanced FingerLock 
            m_WcdmaCdpBebopHandler.DisableSlotBySlotFreqCompen = DisableSlotBySlotFreqCompen;
            m_WcdmaCdpBebopHandler.DoPreFrequencyEstimationFlag = DoPreFrequencyEstimationFlag;
            /*Add for Popo*/
            m_WcdmaCdpBebopHandler.DownlinkPrimaryScramblingCodeNumber = ((int)(m_Variables["3gppDownlinkPrimaryScramblingCodeNumber"].Value));
            // This value comes back from the table key written a few steps earlier, so it equals
            // the ScramblerAutoDetectionFlag property.
            m_WcdmaCdpBebopHandler.ScramblerAutoDetectionFlag = ((bool)(m_Variables["scramblerAutoDetectionFlag"].Value));
            /*Add for Popo : end*/

            m_WcdmaCdpBebopHandler.EnableDemodOnlyMode = EnableDemodOnlyMode;
            m_WcdmaCdpBebopHandler.EnableHSDPAFeatures = EnableHSDPAFeatures;
            m_WcdmaCdpBebopHandler.EnableEHSPAFeatures = EnableEHSPAFeatures;
            m_WcdmaCdpBebopHandler.EnableMultiChannelTimingCompensation = EnableMultiChannelTimingCompensation;
            m_WcdmaCdpBebopHandler.EstimateIQImpairments = EstimateIQImpairments;
            m_WcdmaCdpBebopHandler.EvmIncludingIQOffset = EvmIncludingIQOffset;
            m_WcdmaCdpBebopHandler.HSDPCCHBurst = HSDPCCHBurst;
            // Unboxed as int from the table; it holds the IorQBurst property just written above.
            m_WcdmaCdpBebopHandler.IorQBurst = ((int)(m_Variables["IorQBurst"].Value));
            m_WcdmaCdpBebopHandler.IqVectorRatio = IqVectorRatio;
            m_WcdmaCdpBebopHandler.MaximumCodeLevel = MaximumCodeLevel;
            /* 2011.11.01: for DownLink demod : modified */
            m_WcdmaCdpBebopHandler.MinimumCodeLevelDownlink = ((int)(m_Variables["minimumCodeLevelDownlink"].Value));
            m_WcdmaCdpBebopHandler.MinimumCodeLevelUplink = MinimumCodeLevelUplink;
            m_WcdmaCdpBebopHandler.ModFormatIDMode = ModFormatIDMode;
            // Read back by cast from the table; any non-int value under this key would throw
            // InvalidCastException here.
            m_WcdmaCdpBebopHandler.ModFormatIDModeChannel = ((int)(m_Variables["modFormatIDModeChannel"].Value));
            m_WcdmaCdpBebopHandler.ModFormatUserEntryV = ModFormatUserEntryV;
            // Casts the stored enum back to its type, which is QPSK unless something writes the
            // table key.
            m_WcdmaCdpBebopHandler.ModFormatUserEntryValue = ((WcdmaDemodCommon.NextBopModFormatType)(m_Variables["ModFormatUserEntryValue"].Value));
            m_WcdmaCdpBebopHandler.MultiCarrierFilter = MultiCarrierFilter;
            m_WcdmaCdpBebopHandler.PowerBurst = ((int)(m_Variables["powerBurst"].Value));
            m_WcdmaCdpBebopHandler.PreambleSignature = PreambleSignature;
            m_WcdmaCdpBebopHandler.SignalChipRate = SignalChipRate;
            m_WcdmaCdpBebopHandler.SkipRxFilter = SkipRxFilter;
            m_WcdmaCdpBebopHandler.SpectralInversion = SpectralInversion;
            // Copied between the two variable tables rather than through a handler property, so
            // the handler's table must already contain this key.
            m_WcdmaCdpBebopHandler.Variables["StdImpedanceForBBIQ"].Value = m_Variables["StdImpedanceForBBIQ"].Value;
            m_WcdmaCdpBebopHandler.SuppressSCHFlag = ((bool)(m_Variables["suppressSCHFlag"].Value));
            m_WcdmaCdpBebopHandler.SymbolBasedSyncCodeIndex = SymbolBasedSyncCodeIndex;
            m_WcdmaCdpBebopHandler.SymbolBasedSyncCodeLevel = SymbolBasedSyncCodeLevel;
            /* 2011.11.01: for DownLink demod : modified */
            m_WcdmaCdpBebopHandler.SyncModeSelectionDownlink = ((int)(m_Variables["syncModeSelectionDownlink"].Value));
            m_WcdmaCdpBebopHandler.SyncModeSelectionUplink = SyncModeSelectionUplink;
            m_WcdmaCdpBebopHandler.SyncSlotFormat = SyncSlotFormat;
            m_WcdmaCdpBebopHandler.SyncWithInvertedSCH = SyncWithInvertedSCH;
            // The test model is always set to none for this engine, whatever the other settings
            // are.
            m_WcdmaCdpBebopHandler.TestModelId = WcdmaTestModelEntry.TestModelIdOf3gpp.NO_MODEL;
            // The handler gets one less than the configured slot count; with TotalNumSlots at 0 it
            // receives -1.
            m_WcdmaCdpBebopHandler.TotalNumSlots = TotalNumSlots - 1;
            m_WcdmaCdpBebopHandler.TxDiversityMode = TxDiversityMode;
            m_WcdmaCdpBebopHandler.UplinkLongScramblingCodeNumber = UplinkLongScramblingCodeNumber;
            m_WcdmaCdpBebopHandler.UseMultiChannelEstimator = UseMultiChannelEstimator;

            /*Add for Popo*/
            m_WcdmaCdpBebopHandler.SyncConfig = SyncConfig;
            // Pushed after the table refresh, so the handler and the variable table carry the same
            // values for these keys.
            m_WcdmaCdpBebopHandler.FineTimingFlag = FineTimingFlag;
            m_WcdmaCdpBebopHandler.SCCPCHCodeIndex = SCCPCHCodeIndex;
            m_WcdmaCdpBebopHandler.SCCPCHCodeLevel = SCCPCHCodeLevel;

        }
		
        #region calc results accessors
        /// <summary>
        /// Returns whatever array is stored under "CodeDomainPowerVr", which is the one-element
        /// zero placeholder until a result replaces it.
        /// </summary>
        internal double[] CodeDomainPower
        {
            get { return (double[])m_Variables["CodeDomainPowerVr"].Value; }
        }
        /// <summary>
        /// Like CodeDomainPower, this throws InvalidCastException if the stored value is not a
        /// double array.
        /// </summary>
        internal double[] CodeDomainError
        {
            get { return (double[])m_Variables["CodeDomainErrorVr"].Value; }
        }
        #endregion calc results accessors
    }
}
