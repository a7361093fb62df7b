/*
 * Holds the settings and result limits of a WCDMA Rho measurement as named, typed variables in the
 * store inherited from MeasInterfaceBase. DoConstructVariables registers each name with a type and
 * a default value. Each property is a thin typed view that reads or writes its entry through the
 * indexer. The keys are free-form strings, including spaced phrases such as "STTD Mode", and must
 * match the registered names exactly. Setters store whatever they are given with no range or
 * consistency checks. The constructor tags the instance with the WcdmaRho bit of
 * ListSequencerMeasBitMap.
 */
using System.ComponentModel;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.Common.MemoryManager;
using System.Collections.Concurrent;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>   
    /// Data Interface for Wcdma Rho Measurement.
    /// </summary>
	public class WcdmaRhoInterface : MeasInterfaceBase
	{
		#region construct

       	/// <summary>
       	/// Passing ListSequencerMeasBitMap.WcdmaRho to the base selects this measurement; no other
       	/// state is set here.
       	/// </summary>
       	public WcdmaRhoInterface()

			: base(ListSequencerMeasBitMap.WcdmaRho)
		{
		}
		#endregion construct

        #region Properties

        /// <summary>
        /// Every setting property below shares the "WCDMA ModAcc Parameters" category, so a
        /// component-model property browser shows them together; the attribute does not change how
        /// values are stored.
        /// </summary>
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoDownlinkPrimaryScramblingCodeNumber
        {
            // The key keeps a "3gpp" prefix that the property name drops; the int cast matches the
            // Add<int> registration, whose default is 0.
            get { return (int)this["3gppDownlinkPrimaryScramblingCodeNumber"].Value; }
            set { this["3gppDownlinkPrimaryScramblingCodeNumber"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
            public int WcdmaRhoUplinkLongScramblingCodeNumber
        {
            get { return (int)this["3gppUplinkLongScramblingCodeNumber"].Value; }
            set { this["3gppUplinkLongScramblingCodeNumber"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoScramblerAutoDetectionFlag
        {
            // Registered as a bool with the default false, so scrambling-code auto-detection
            // starts off until a caller sets this to true.
            get { return (bool)this["scramblerAutoDetectionFlag"].Value; }
            set { this["scramblerAutoDetectionFlag"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoIorQBurst
        {
            get { return (int)this["IorQBurst"].Value; }
            set { this["IorQBurst"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public float[] WcdmaRhoActiveFlagUserEntryV
        {
            // The default is a one-element float array holding 0, so this getter returns that
            // array until a caller assigns a different one.
            get { return (float[])this["activeFlagUserEntryV"].Value; }
            set { this["activeFlagUserEntryV"].Value = value; }
        }
               
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoActiveIDMode
        {
            // The default for this name is registered as a WcdmaDemodCommon.ActiveIDModeType value
            // (FULL_AUTO), while this property reads and writes the entry as an int.
            get { return (int)this["activeIDMode"].Value; }
            set { this["activeIDMode"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public float WcdmaRhoActiveIDPowerThresholdInDB
        {
            get { return (float)this["activeIDPowerThresholdInDB"].Value; }
            set { this["activeIDPowerThresholdInDB"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public float WcdmaRhoAlpha
        {
            // The lower-case key "alpha" belongs to this instance's own store; it starts at 0.22f,
            // the same default the EvmQ interface uses.
            get { return (float)this["alpha"].Value; }
            set { this["alpha"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoSkipRxFilter
        {
            get { return (bool)this["skipRxFilter"].Value; }
            set { this["skipRxFilter"].Value = value; }
        }
     
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoAnalysisMode
        {
            // The default is registered as WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN, while this
            // property exposes the entry as an int.
            get { return (int)this["analysisMode"].Value; }
            set { this["analysisMode"].Value = value; }
        }
              
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoCalculateEVMWithoutHeadAndTail
        {
            get { return (bool)this["calculateEVMWithoutHeadAndTail"].Value; }
            set { this["calculateEVMWithoutHeadAndTail"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoCodeLevelForPkCDE
        {
            // The default is 8. That is one below the default maximumCodeLevel of 9 and matches
            // the default SCCPCHCodeLevel.
            get { return (int)this["codeLevelForPkCDE"].Value; }
            set { this["codeLevelForPkCDE"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoCodeWordLength
        {
            get { return (int)this["codeWordLength"].Value; }
            set { this["codeWordLength"].Value = value; }
        }
       
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoCompensateIQImpairments
        {
            get { return (bool)this["compensateIQImpairments"].Value; }
            set { this["compensateIQImpairments"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoDemodAnalysisPCGInterval
        {
            // The defaults are an interval of 1 with an offset of 0; neither setter rejects zero
            // or negative values.
            get { return (int)this["demodAnalysisPCGInterval"].Value; }
            set { this["demodAnalysisPCGInterval"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoDemodAnalysisPCGOffset
        {
            get { return (int)this["demodAnalysisPCGOffset"].Value; }
            set { this["demodAnalysisPCGOffset"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoDesiredSlotIndex
        {
            get { return (int)this["desiredSlotIndex"].Value; }
            set { this["desiredSlotIndex"].Value = value; }
        }
       
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoDisableSlotBySlotFreqCompen
        {
            get { return (bool)this["disableSlotBySlotFreqCompen"].Value; }
            set { this["disableSlotBySlotFreqCompen"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoDoPreFrequencyEstimationFlag
        {
            get { return (bool)this["doPreFrequencyEstimationFlag"].Value; }
            set { this["doPreFrequencyEstimationFlag"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoEnableDemodOnlyMode
        {
            get { return (bool)this["enableDemodOnlyMode"].Value; }
            set { this["enableDemodOnlyMode"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoEnableHSDPAFeatures
        {
            get { return (bool)this["enableHSDPAFeatures"].Value; }
            set { this["enableHSDPAFeatures"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoEnableEHSPAFeatures
        {
            get { return (bool)this["enableEHSPAFeatures"].Value; }
            set { this["enableEHSPAFeatures"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoEnableMultiChannelTimingCompensation
        {
            get { return (bool)this["enableMultiChannelTimingCompensation"].Value; }
            set { this["enableMultiChannelTimingCompensation"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoEstimateIQImpairments
        {
            get { return (bool)this["estimateIQImpairments"].Value; }
            set { this["estimateIQImpairments"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoEvmIncludingIQOffset
        {
            get { return (bool)this["evmIncludingIQOffset"].Value; }
            set { this["evmIncludingIQOffset"].Value = value; }
        }       

        [Category("WCDMA ModAcc Parameters")]
        public float WcdmaRhoIqVectorRatio
        {
            // The default here is 1.0f, whereas the EvmQ interface registers its own iqVectorRatio
            // as 0f.
            get { return (float)this["iqVectorRatio"].Value; }
            set { this["iqVectorRatio"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoMaximumCodeLevel
        {
            // The defaults are a maximum of 9 and minimums of 2 for both downlink and uplink, but
            // nothing here keeps a minimum at or below the maximum when callers change them.
            get { return (int)this["maximumCodeLevel"].Value; }
            set { this["maximumCodeLevel"].Value = value; }
        }
       
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoMinimumCodeLevelDownlink
        {
            get { return (int)this["minimumCodeLevelDownlink"].Value; }
            set { this["minimumCodeLevelDownlink"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoMinimumCodeLevelUplink
        {
            get { return (int)this["minimumCodeLevelUplink"].Value; }
            set { this["minimumCodeLevelUplink"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoModFormatIDMode
        {
            // The default is registered as WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO and
            // exposed here as an int.
            get { return (int)this["modFormatIDMode"].Value; }
            set { this["modFormatIDMode"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public float[] WcdmaRhoModFormatUserEntryV
        {
            // The default is the same one-element zero array that is passed for
            // activeFlagUserEntryV.
            get { return (float[])this["modFormatUserEntryV"].Value; }
            set { this["modFormatUserEntryV"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoMultiCarrierFilter
        {
            get { return (bool)this["multiCarrierFilter"].Value; }
            set { this["multiCarrierFilter"].Value = value; }
        }
              
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoPowerBurst
        {
            get { return (int)this["powerBurst"].Value; }
            set { this["powerBurst"].Value = value; }
        }
            
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoHSDPCCHBurst
        {
            get { return (int)this["HSDPCCHBurst"].Value; }
            set { this["HSDPCCHBurst"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoPreambleSignature
        {
            get { return (int)this["preambleSignature"].Value; }
            set { this["preambleSignature"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public float WcdmaRhoSignalChipRate
        {
            get { return (float)this["signalChipRate"].Value; }
            // 3.84E6f is 3,840,000 as a float literal, the same value the EvmQ interface uses for
            // its symbol rate.
            set { this["signalChipRate"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoSpectralInversion
        {
            get { return (bool)this["spectralInversion"].Value; }
            set { this["spectralInversion"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoSttdMode
        {
            // The key contains a space, so any lookup by name must include it exactly.
            get { return (bool)this["STTD Mode"].Value; }
            set { this["STTD Mode"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoSuppressSCHFlag
        {
            get { return (bool)this["suppressSCHFlag"].Value; }
            set { this["suppressSCHFlag"].Value = value; }
        }
       
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoSymbolBasedSyncCodeIndex
        {
            get { return (int)this["symbolBasedSyncCodeIndex"].Value; }
            set { this["symbolBasedSyncCodeIndex"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoSymbolBasedSyncCodeLevel
        {
            get { return (int)this["symbolBasedSyncCodeLevel"].Value; }
            set { this["symbolBasedSyncCodeLevel"].Value = value; }
        }
                
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoSyncModeSelectionDownlink
        {
            // Both sync-mode entries are registered with WcdmaDemodCommon enum defaults
            // (CPICH_SYNCFLOW for downlink, DPCCH_SYNC for uplink) but are exposed here as ints.
            get { return (int)this["syncModeSelectionDownlink"].Value; }
            set { this["syncModeSelectionDownlink"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoSyncModeSelectionUplink
        {
            get { return (int)this["syncModeSelectionUplink"].Value; }
            set { this["syncModeSelectionUplink"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public string WcdmaRhoSyncSlotFormat
        {
            // The slot format is stored as text, with "0" as its default, so callers pass a string
            // rather than a number.
            get { return (string)this["syncSlotFormat"].Value; }
            set { this["syncSlotFormat"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoSyncWithInvertedSCH
        {
            get { return (bool)this["syncWithInvertedSCH"].Value; }
            set { this["syncWithInvertedSCH"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoTotalNumSlots
        {
            // The default is 15; the setter accepts any int, including zero or negative values.
            get { return (int)this["totalNumSlots"].Value; }
            set { this["totalNumSlots"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoTxDiversityMode
        {
            // The default is registered as WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED and
            // exposed here as an int.
            get { return (int)this["txDiversityMode"].Value; }
            set { this["txDiversityMode"].Value = value; }
        }
        
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoUseMultiChannelEstimator
        {
            get { return (bool)this["useMultiChannelEstimator"].Value; }
            set { this["useMultiChannelEstimator"].Value = value; }
        }

        [Category("WCDMA ModAcc Parameters")]
        public string WcdmaRhoRadioLink
        {
            // A string with the default "WCDMAUplink"; nothing here restricts which other strings
            // may be stored.
            get { return (string)this["WCDMA RadioLink"].Value; }
            set { this["WCDMA RadioLink"].Value = value; }
        }
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoRunSCHProjection
        {
            get { return (bool)this["RunSCHProjection"].Value; }
            set { this["RunSCHProjection"].Value = value; }
        }
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoSyncConfig
        {
            get { return (int)this["syncConfig"].Value; }
            set { this["syncConfig"].Value = value; }
        }
        [Category("WCDMA ModAcc Parameters")]
        public bool WcdmaRhoFineTimingFlag
        {
            get { return (bool)this["fineTimingFlag"].Value; }
            set { this["fineTimingFlag"].Value = value; }
        }
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoSCCPCHCodeIndex
        {
            get { return (int)this["SCCPCHCodeIndex"].Value; }
            set { this["SCCPCHCodeIndex"].Value = value; }
        }
        [Category("WCDMA ModAcc Parameters")]
        public int WcdmaRhoSCCPCHCodeLevel
        {
            get { return (int)this["SCCPCHCodeLevel"].Value; }
            set { this["SCCPCHCodeLevel"].Value = value; }
        }

       
        /// <summary>
        /// The limit and reference properties have no Category attribute, so a property browser
        /// shows them under its default group; their keys are spaced phrases registered as doubles
        /// with 0.0.
        /// </summary>
        public double WcdmaRhoRmsEvmLimit
        {
            get { return (double)this["WCDMA MODACC RMS EVM Limit"].Value; }
            set { this["WCDMA MODACC RMS EVM Limit"].Value = value; }
        }
        public double WcdmaRhoPeakEvmLimit
        {
            get { return (double)this["WCDMA MODACC Peak EVM Limit"].Value; }
            set { this["WCDMA MODACC Peak EVM Limit"].Value = value; }
        }
        public double WcdmaRhoRhoLimit
        {
            get { return (double)this["WCDMA MODACC Rho (Composite) Limit"].Value; }
            set { this["WCDMA MODACC Rho (Composite) Limit"].Value = value; }
        }
        public double WcdmaRhoPeakCdeLimit
        {
            get { return (double)this["WCDMA MODACC Peak CDE Limit"].Value; }
            set { this["WCDMA MODACC Peak CDE Limit"].Value = value; }
        }
        public double WcdmaRhoFreqErrorLimit
        {
            get { return (double)this["WCDMA MODACC Freq Error Limit"].Value; }
            set { this["WCDMA MODACC Freq Error Limit"].Value = value; }
        }

        /// <summary>
        /// The CPICH reference and tolerance follow the same pattern: both are doubles that start
        /// at 0.0 and are stored without checks.
        /// </summary>
        public double WcdmaRhoCpichReference
        {
            get { return (double)this["WCDMA MODACC Cpich Reference"].Value; }
            set { this["WCDMA MODACC Cpich Reference"].Value = value; }
        }
        public double WcdmaRhoCpichTolerance
        {
            get { return (double)this["WCDMA MODACC Cpich Tolerance"].Value; }
            set { this["WCDMA MODACC Cpich Tolerance"].Value = value; }
        } 
        #endregion

        /// <summary>
        /// Fills the variable store with one Add per key, each giving a type argument and a
        /// default. The property getters cast back to these types, so any change of type here must
        /// be mirrored in the matching accessor.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // A one-element array holding 0, used below as the default for both user-entry
            // vectors.
            float[] floatarray = new float[1];

            ArraySegmentEx<float> tmp = (MeasEngineBase.InitArraySegF); 

            this.Add<int>("3gppDownlinkPrimaryScramblingCodeNumber", 0);
            this.Add<int>("3gppUplinkLongScramblingCodeNumber", 0);
            this.Add<bool>("scramblerAutoDetectionFlag", false);
            this.Add<int>("IorQBurst", 0);
            this.Add<float[]>("activeFlagUserEntryV", floatarray);
            // The enum-typed registrations start here; their properties use int casts, so keep
            // that pairing in mind when changing either side.
            this.Add<WcdmaDemodCommon.ActiveIDModeType>("activeIDMode", WcdmaDemodCommon.ActiveIDModeType.FULL_AUTO);
            this.Add<float>("activeIDPowerThresholdInDB", 0);
            this.Add<float>("alpha", 0.22f);
            this.Add<bool>("skipRxFilter", false);
            this.Add<WcdmaDemodCommon.AnalysisModeEnum>("analysisMode", WcdmaDemodCommon.AnalysisModeEnum.FREE_RUN);
            this.Add<bool>("calculateEVMWithoutHeadAndTail", false);
            this.Add<int>("codeLevelForPkCDE", 8);
            this.Add<int>("codeWordLength", 2);
            this.Add<bool>("compensateIQImpairments", false);
            this.Add<int>("demodAnalysisPCGInterval", 1);
            this.Add<int>("demodAnalysisPCGOffset", 0);
            this.Add<int>("desiredSlotIndex", 0);
            this.Add<bool>("disableSlotBySlotFreqCompen", false);
            this.Add<bool>("doPreFrequencyEstimationFlag", false);
            this.Add<bool>("enableDemodOnlyMode", false);
            this.Add<bool>("enableHSDPAFeatures", true);
            this.Add<bool>("enableEHSPAFeatures", true);
            this.Add<bool>("enableMultiChannelTimingCompensation", false);
            this.Add<bool>("estimateIQImpairments", false);
            this.Add<bool>("evmIncludingIQOffset", true);
            this.Add<float>("iqVectorRatio", 1.0f);
            this.Add<int>("maximumCodeLevel", 9);
            this.Add<int>("minimumCodeLevelDownlink", 2);
            this.Add<int>("minimumCodeLevelUplink", 2);
            this.Add<WcdmaDemodCommon.ModFormatIDModeType>("modFormatIDMode", WcdmaDemodCommon.ModFormatIDModeType.FULL_AUTO);
            this.Add<float[]>("modFormatUserEntryV", floatarray);
            this.Add<bool>("multiCarrierFilter", true);
            this.Add<int>("powerBurst", 0);
            this.Add<int>("HSDPCCHBurst", 0);
            this.Add<string>("WCDMA RadioLink", "WCDMAUplink");
            this.Add<int>("preambleSignature", 0);
            this.Add<bool>("RunSCHProjection", true);
            this.Add<float>("signalChipRate", 3.84E6f);
            this.Add<bool>("spectralInversion", false);
            this.Add<bool>("STTD Mode", false);
            // No property of this class wraps this entry; within this class it is only reachable
            // through the indexer under this exact name, with the default false.
            this.Add<bool>("STTD Diff Result Valid", false);
            this.Add<bool>("suppressSCHFlag", true);
            this.Add<int>("symbolBasedSyncCodeIndex", 0);
            this.Add<int>("symbolBasedSyncCodeLevel", 9);
            this.Add<WcdmaDemodCommon.NextBopSyncModeDownlinkType>("syncModeSelectionDownlink", WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH_SYNCFLOW);
            this.Add<WcdmaDemodCommon.NextBopSyncModeUplinkType>("syncModeSelectionUplink", WcdmaDemodCommon.NextBopSyncModeUplinkType.DPCCH_SYNC);
            this.Add<string>("syncSlotFormat", "0");
            this.Add<bool>("syncWithInvertedSCH", true);
            this.Add<int>("totalNumSlots", 15);
            this.Add<WcdmaDemodCommon.WCDMATxDiversityModeType>("txDiversityMode", WcdmaDemodCommon.WCDMATxDiversityModeType.DISABLED);
            this.Add<bool>("useMultiChannelEstimator", false);
            this.Add<int>("syncConfig", 1);
            this.Add<bool>("fineTimingFlag", false);
            this.Add<int>("SCCPCHCodeIndex", 3);
            this.Add<int>("SCCPCHCodeLevel", 8);
            // All seven limit and CPICH entries start at 0.0, and their key strings must stay
            // identical to those used by the properties above.
            this.Add<double>("WCDMA MODACC RMS EVM Limit", 0.0);
            this.Add<double>("WCDMA MODACC Peak EVM Limit", 0.0);
            this.Add<double>("WCDMA MODACC Rho (Composite) Limit", 0.0);
            this.Add<double>("WCDMA MODACC Peak CDE Limit", 0.0);
            this.Add<double>("WCDMA MODACC Freq Error Limit", 0.0);
            this.Add<double>("WCDMA MODACC Cpich Reference", 0.0);
            this.Add<double>("WCDMA MODACC Cpich Tolerance", 0.0);

        }
    }
}
