using Agilent.SA.Instrument;
using Agilent.SA.Instrument.Shared;
using Keysight.NativeMemory.Arrays;
using System;

namespace Agilent.SA.MAC
{
    public partial class BebopLteHandler : BebopHandlerBase, IDisposable
    {
        public partial class NameStrings
        {
        }
        /// <summary>
        /// String keys for NB-IoT settings and results exchanged with the demodulation engine; the
        /// values must match the engine's names exactly, so renaming a constant is harmless but
        /// editing a string breaks the lookup.
        /// </summary>
        public class NBIoTNameStrings
        {
            public const string SubcarSpacingMode = @"nbiotSubcarSpacingMode";
            public const string OperationMode = @"nbiotOperationMode";

            public const string NumTones = @"nbiotNumTones";
            public const string LinkDirection = @"nbiotLinkDirection";

            public const string CellIdMode = @"nbiotCellIdMode";
            public const string CellId = @"nbiotCellId";

            public const string HalfSubCarrierShift = @"nbiotHalfSubcarShift";
            public const string ExcludeLteREs = @"nbiotExcludeLteRE";

            /// <summary>
            /// Same engine key as NBIoTAntennaDetThresholdDb further down; both constants address
            /// one setting.
            /// </summary>
            public const string AntennaDetThresholdDb = @"nbiotAntennaDetThresholdDb";

            public const string RbAutoDetectMode = @"nbiotRbAutoDetectMode";
            public const string MeasIntInSymbols = @"nbiotMeasIntInSymbols";

            public const string ResLenInSlots = @"nbiotResLenInSlots";
            public const string MeasIntInSlots = @"nbiotMeasIntInSlots";
            public const string MeasOffsetInSlots = @"nbiotMeasOffsetInSlots";
            public const string MeasOffsetInSymbols = @"nbiotMeasOffsetInSymbols";
            public const string AnalysisBoundary = @"nbiotAnalysisBoundary";

            public const string ExtendFreqLockRange = @"nbiotExtendFreqLockRange";

            public const string NormalizeEqChanFreqResp = @"nbiotNormalizeEqChanFreqResp";

            public const string PowerBoostNormalize = @"nbiotPowerBoostNormalize";

            public const string EVMMinimizationFreq = @"nbiotEVMMinimizationFreq";
            public const string EVMMinimization = @"nbiotEVMMinimization";
            public const string EVMMinimizationTiming = @"nbiotEVMMinimizationTiming";
            public const string EVMMinimizationAmp = @"nbiotEVMMinimizationAmp";
            public const string EVMMinimizationIQOffset = @"nbiotEVMMinimizationIQOffset";
            public const string EVMMinimizationIQImb = @"nbiotEVMMinimizationIQImb";

            public const string SymTimeAdjMode = @"nbiotSymTimeAdjMode";
            /// <summary>
            /// This key carries no nbiot prefix, so it names a setting outside the NB-IoT group.
            /// </summary>
            public const string fofdmUseMcFilt = @"fofdmUseMcFilt";

            public const string EVMIncludeV = @"nbiotEVMIncludeV";
            public const string EVMIncludeUserV = @"nbiotEVMIncludeUserV";

            public const string NpuschFormat = @"nbiotNpuschFormat";
            public const string NpuschT1ModType = @"nbiotNpuschSingleToneModFormat";

            public const string Nrnti = @"nbiotNrnti";
            public const string NpuschAllSymbols = @"nbiotNpuschAllSymbols";

            public const string NpuschThreeToneCyclicShift = @"nbiotNpuschThreeToneCyclicShift";
            public const string NpuschSixToneCyclicShift = @"nbiotNpuschSixToneCyclicShift";

            public const string NpuschGroupHoppingEnabled = @"nbiotNpuschGroupHoppingEnabled";
            public const string NpuschGroupAssignment = @"nbiotNpuschGroupAssignment";
            public const string NpuschSyncSlotMode = @"nbiotNpuschSyncSlotMode";
            public const string NpuschSyncSlot = @"nbiotNpuschSyncSlot";
            public const string NpuschBaseSeqIndex = @"nbiotNpuschBaseSeqIndex";
            public const string NpuschScIndicationField = @"nbiotNpuschScIndicationField";

            public const string DataBurstSlotV = @"nbiotDataBurstSlotV";
            public const string DataBurstUserAllocV = @"nbiotDataBurstUserAllocV";
            public const string DLAllocationPerSubframeV = @"nbiotAllocationPerSfV";
            public const string NUseDataBurstAnalysis = @"nbiotUseDataBurstAnalysis";
            public const string NDataBurstEnabledV = @"nbiotDataBurstEnabledV";
            public const string NDataBurstActiveV = @"nbiotDataBurstActiveV";

            public const string NNarrowerFilterStopBand = @"nbiotNarrowerStopBandFilter";

            public const string NpuschRepetitionNumber = @"nbiotNpuschRepetitionNumberField";
            public const string NpuschRUCount = @"nbiotNpuschResourceAssignmentField";

            public const string NNumCrsPorts = @"nbiotNumCrsPorts";
            public const string NEutraControlRegionSize = @"nbiotEutraControlRegionSize";

            public const string NSyncType = @"nbiotSyncType";
            public const string NPrachScOffset = @"nbiotNprachscOffset";
            public const string NPrachScCount = @"nbiotNprachnumSubcarr";
            public const string NPrachPreambleFormat = @"nbiotNprachFormat";
            public const string NPrachNumReps = @"nbiotNprachnumRep";

            public const string NPrachActive = @"nbiotNprachActive";
            public const string NPuschActive = @"nbiotNpuschActive";
            public const string NRSPower = @"nbiotRSPower";
            public const string NDetCellId = @"nbiotDetNcellId";
            public const string NDetCellIdSector = @"nbiotDetNCellIdSector";
            public const string NDetCellIdGroup = @"nbiotDetNCellIdGroup";

            public const string NPowerInTimeDomain = @"nbiotPowerInTimeDomain";

            public const string NPSSEVM = @"nbiotNpssEVM";
            public const string NPSSPower = @"nbiotNpssPower";
            public const string NPSSNumRb = @"nbiotPSCHNumRb";

            public const string NSSSEVM = @"nbiotNsssEVM";
            public const string NSSSPower = @"nbiotNsssPower";
            public const string NSSSNumRb = @"nbiotSSCHNumRb";

            public const string NPBCHEVM = @"nbiotNpbchEVM";
            public const string NPBCHPower = @"nbiotNpbchPower";
            public const string NPBCHNumRb = @"nbiotPBCHNumRb";

            public const string NPDCCHEVM = @"nbiotNpdcchEVM";
            public const string NPDCCHPower = @"nbiotNpdcchPower";
            public const string NPDCCHNumRb = @"nbiotPXCCHNumRb";

            /// <summary>
            /// The NPXCCH names reuse the NPDCCH keys, so both sets of constants read the same
            /// three engine values.
            /// </summary>
            public const string NPXCCHEVM = @"nbiotNpdcchEVM";
            public const string NPXCCHPower = @"nbiotNpdcchPower";
            public const string NPXCCHNumRb = @"nbiotPXCCHNumRb";

            /// <summary>
            /// Data EVM is read through a shared fofdm key rather than an nbiot-prefixed one,
            /// unlike the power and RB count beside it.
            /// </summary>
            public const string NPXSCHEVM = @"fofdmDataEVM";
            public const string NPXSCHPower = @"nbiotPXSCHPower";
            public const string NPXSCHNumRb = @"nbiotPXSCHNumRb";

            public const string FofdmEqV = @"fofdmEqV";
            public const string FofdmErrIdftVectV = @"fofdmErrIdftVectV";

            public const string NBIoTMeasIdftLayer0V = @"nbiotMeasIdftLayer0V";
            public const string NBIoTChanTypeLayer0V = @"nbiotChanTypeLayer0V";
            public const string NBIoTRefV = @"nbiotRefV";
            public const string NBIoTMeasLayer0V = @"nbiotMeasLayer0V";

            public const string NBIoTRefIdftLayer0V = @"nbiotRefIdftLayer0V";
            public const string NBIoTMeasDeRotIdftLayer0V = @"nbiotMeasDeRotIdftLayer0V";
            public const string NBIoTRefDeRotIdftLayer0V = @"nbiotRefDeRotIdftLayer0V";
            public const string NBIoTDerotatedStatePosV = @"nbiotDerotatedStatePosV";

            public const string NBIoTRefPower = @"nbiotRefPower";

            public const string NEvmPerUserV = @"nbiotEvmPerUserV";
            public const string NPowerPerUserV = @"nbiotPowerPerUserV";
            public const string NNumRbPerUserV = @"nbiotNumRbPerUserV";
            public const string NModFormatPerUserV = @"nbiotModFormatPerUserV";

            public const string NRSNumRB = @"nbiotRSNumRb";
            public const string NBIoTInactiveEVM = @"nbiotInactiveEVM";
            public const string NEvmPerRbV = @"nbiotEvmPerRbV";
            public const string NPowerPerRbV = @"nbiotPowerPerRbV";
						/// <summary>
						/// Per-RB channel-type vector for layer 0; its entries are channel codes
						/// such as those in NBIoTChanType.
						/// </summary>
						public const string NChanTypePerRBLayer0V = @"nbiotChanTypePerRBLayer0V";

            public const string NTimingOffset = @"nbiotTimingOffset";

            public const string NRSTP = @"nbiotRSTP";
            public const string NOSTP = @"nbiotOSTP";
            public const string NRSRP = @"nbiotRSRP";
            public const string NRSRQ = @"nbiotRSRQ";
            public const string NRSSI = @"nbiotRSSI";
            public const string NSingleToneRUIndex = @"nbiotSingleToneRUIndex";

            public const string NBIoTNumNrsPorts = @"nbiotNumNrsPorts";
            public const string NBIoTUseAntenna = @"nbiotUseAntenna";
            public const string NBIoTAntennaPort = @"nbiotAntennaPort";
            public const string NBIoTSyncSigAntennaPort = @"nbiotSyncSigAntennaPort";
            public const string NBIoTAntennaDetThresholdDb = @"nbiotAntennaDetThresholdDb";
            public const string NBIoTIncludeInactivePaths = @"nbiotIncludeInactivePaths";
            public const string NBIoTMIMODecoding = @"nbiotMIMODecoding";

            public const string NBIoTDetAntennaV = @"nbiotDetAntennaV";
            public const string NBIoTPowerPerAntennaV = @"nbiotPowerPerAntennaV";
            public const string NBIoTTimingOffsetPerAntennaV = @"nbiotTimingOffsetPerAntennaV";
            public const string NBIoTPhaseOffsetPerAntennaV = @"nbiotPhaseOffsetPerAntennaV";
            public const string NBIoTFreqOffsetPerAntennaV = @"nbiotFreqOffsetPerAntennaV";
            public const string NBIoTSymClkOffsetPerAntennaV = @"nbiotSymClkOffsetPerAntennaV";
            public const string NBIoTRSEvmPerAntennaV = @"nbiotRSEvmPerAntennaV";
            public const string NBIoTCpePerAntennaV = @"nbiotCpePerAntennaV";

            public const string NBIoTChanEstPerAntennaV2D = @"nbiotChanEstPerAntennaV2D";
            public const string NBIoTChanEstDiffPerAntennaV2D = @"nbiotChanEstDiffPerAntennaV2D";
            public const string NBIoTChanEstImpPerAntennaV2D = @"nbiotChanEstImpPerAntennaV2D";
            public const string NBIoTCpePerAntennaV2D = @"nbiotCpePerAntennaV2D";
            public const string NBIoTAnalysisStartSlotIdx = @"nbiotanalysisStartSlotIdx";

            public const string NBIoTInbandEmissionsPwrPerToneLayer0V = @"nbiotInbandEmissionsPwrPerToneLayer0V";
            public const string NBIoTInbandEmissionsTestLimitPerToneLayer0V = @"nbiotInbandEmissionsTestLimitPerToneLayer0V";

            public const string NBIoTChanTypePerToneLayer0V = @"nbiotChanTypePerToneLayer0V";
            public const string NBIoTAveInbandEmissionsPwrPerToneLayer0V = @"nbiotAveInbandEmissionsPwrPerToneLayer0V";
            public const string NBIoTAveInbandEmissionsTestLimitPerToneLayer0V = @"nbiotAveInbandEmissionsTestLimitPerToneLayer0V";
            public const string NBIoTActiveNumPerToneLayer0V = @"nbiotActiveNumPerToneLayer0V";
            
            public const string NPRACHEVM = @"nbiotNprachEVM";
            public const string NPRACHPower = @"nbiotNprachPower";
            public const string NPRACHNumRb = @"nbiotPRACHNumRb";

        }


        /// <summary>
        /// Names for results produced after the engine returns rather than read from it directly.
        /// </summary>
        public class PostProcessNameStrings
        {
            public const string LteChanTypeLayer0VShuffle2D = @"LteChanTypeLayer0VShuffle2D";
        }

        // DigDemodLTESubcarType replaces LteChanType
        public enum DigDemodLTESubcarType
        {
            /// <summary>
            /// Several members share a value (PSCH and PUCCHRS are 3, SSCH and PRACH are 5, PBCH
            /// and SRS are 6), so a subcarrier code alone cannot tell these pairs apart; the
            /// meaning depends on link direction or signal context.
            /// </summary>
            DigDemodLTESubcarTypeUnused = 0,            // For unused subcarriers
            DigDemodLTESubcarTypePSCH = 3,              // For PSCH symbls only
            DigDemodLTESubcarTypePUCCHRS = 3,           // For PUCCH DMRS and Uplink Sounding SCs
            /// <summary>
            /// Values are not in ascending order; add new members by checking the numbers already
            /// taken, not by position.
            /// </summary>
            DigDemodLTESubcarTypeInactive = 15,           // Subcrarriers with Rs in a differnet antenna port
            DigDemodLTESubcarTypePRS = 4,      // For LTE Positioning RS in DL ( has the same value as DEMOD_SUBCAR_LTE_FOR_SSCH) 
            DigDemodLTESubcarTypeSSCH = 5,             // For SSCH symbols only
            DigDemodLTESubcarTypePRACH = 5,             // For PRACH symbols only
            DigDemodLTESubcarTypePBCH = 6,              // For PBCH and reference signal subcarriers associated with PBCH locations
            DigDemodLTESubcarTypeSRS = 6,               // For SRS
            DigDemodLTESubcarTypePCFICH = 12,              // For PCFICH and reference signal subcarriers associated with PCFICH locations
            DigDemodLTESubcarTypeMBSFNRS = 13,             // For MBSFN RS reference signal subcarriers associated with MBSFN RS locations
            DigDemodLTESubcarTypePMCH = 16,             // For PMCH data
            DigDemodLTESubcarTypePHICH = 10,            // PHICH subcarriers containing PHICH bit groups and the associated reference subcarriers
            DigDemodLTESubcarTypePXCCH = 7,             // PDCCH
            DigDemodLTESubcarTypePilot = 8,             // Pilot symbols
            DigDemodLTESubcarTypeUERS = 11,             // UE Specific RS
            DigDemodLTESubcarTypeComp = 14,             // Composite bits, sometimes unused, sometimes with bits that 
                                                        // span multiple subcarriers, need to later replace with proper subcarriers
            DigDemodLTESubcarTypeCSIRS = 17,
            DigDemodLTESubcarTypeInactiveDc = 19,           // Subcrarriers with Rs in a differnet antenna port
            DigDemodLTESubcarTypeInactiveRs = 20,           // Subcrarriers with Rs in a differnet antenna port
            /// <summary>
            /// Data burst UE allocations start at 33 and count upward, so per-UE codes run from
            /// this base; they must not collide with Mpdcch at 34 and MpdcchRs at 35 when more than
            /// one allocation is present.
            /// </summary>
            DigDemodLTESubcarTypeDataBrstColBase = 33,  //! Base of data burst UE allocations. DataBrst to UE
            DigDemodLTESubcarTypeMpdcch = 34,
            DigDemodLTESubcarTypeMpdcchRs = 35,
            /// <summary>
            /// UE RS allocations start at 83 and count upward from this base.
            /// </summary>
            DigDemodLTESubcarTypeUERSColBase = 83,      //! Base of UE RS allocations for Release 190 DMRS type 1.  

						/// <summary>
						/// Noise shares the range with LTE subcarrier types and takes the otherwise
						/// unused value 9.
						/// </summary>
						DigDemodOFDMSubcarTypeNoise = 9,

        }

        public enum LTEAdvModFormat : int
        {
            /// <summary>
            /// Codes start at 500 so they stay clear of ordinary modulation format values.
            /// </summary>
            MOD_DL_CSI = 500,     // Data for CSI (Rel 10) and DMRS (Rel 11) detection ( DMRS might not have been implemented at this time)  
            MOD_DL_DMRS = 501     // Data for CSI (Rel 10) and DMRS (Rel 11) detection
        };

        public enum LteAdVChanType : int
        {
            /// <summary>
            /// Defined relative to the end of the unused UE RS block, so with
            /// LAST_UNUSED_UE_SPECIFIC_RS at 700 these are 800 and 801; moving that member moves
            /// these codes.
            /// </summary>
            CHAN_CSI_RS = (LteChanType.LAST_UNUSED_UE_SPECIFIC_RS + 100),
            CHAN_DMRS = (LteChanType.LAST_UNUSED_UE_SPECIFIC_RS + 101)
        };

        // NOTE ANY CHANGES TO THIS ENUM SHOULD BE MIRRORED IN CcKysLteChanType/
        public enum LteChanType : int
        {
            // RS cell channels
            CHAN_NONE = 0,
            /// <summary>
            /// Values 1 through 17 are active non-data channels; LAST_NON_PXSCH_ACTIVE_CHAN marks
            /// the upper bound of this range for range checks.
            /// </summary>
            CHAN_PSCH = 1,
            CHAN_SSCH = 2,
            CHAN_RS = 3,
            CHAN_PBCH = 4,
            CHAN_PCFICH = 5,
            CHAN_PHICH = 6,
            CHAN_PXCCH = 7,
            CHAN_PUCCH_RS = 8,
            CHAN_SRS = 9,
            CHAN_PRACH = 10,
            CHAN_RS0 = 11,
            CHAN_RS1 = 12,
            CHAN_RS2 = 13,
            CHAN_RS3 = 14,
            CHAN_MBSFNRS = 15,
            CHAN_PMCH = 16,
            CHAN_POSITIONINGRS = 17,
            /// <summary>
            /// Shares 17 with CHAN_POSITIONINGRS, so a new active channel above 17 needs this bound
            /// raised too.
            /// </summary>
            LAST_NON_PXSCH_ACTIVE_CHAN = 17,

            // Inactive channels
            CHAN_INACTIVE = 20,
            /// <summary>
            /// Inactive and unused codes run from 20 upward; 31 is left unassigned.
            /// </summary>
            CHAN_UNUSED_DC = 21,
            CHAN_UNUSED_SYNC = 22,
            CHAN_UNUSED_RS0 = 23,
            CHAN_UNUSED_RS1 = 24,
            CHAN_UNUSED_RS2 = 25,
            CHAN_UNUSED_RS3 = 26,
            CHAN_UNUSED_PBCH = 27,
            CHAN_UNUSED_PCFICH = 28,
            CHAN_UNUSED_PHICH = 29,
            CHAN_UNUSED_PXCCH = 30,
            /// <summary>
            /// Partial, composite and disabled-data codes sit in the inactive range with the unused
            /// markers.
            /// </summary>
            CHAN_UNUSED_PARTIAL_RB = 32,
            CHAN_COMPOSITE_RB = 33,
            CHAN_DISABLED_PXSCH = 34,
            CHAN_UNUSED_PBCH_RS = 35,
            CHAN_UNUSED_SRS = 36,
            CHAN_UNUSED_TDD_OPPOSITE_LINK = 37,

            /// <summary>
            /// CSI-RS ports 0 to 7 take 38 to 45, and their unused forms sit exactly 8 higher.
            /// </summary>
            CHAN_CSI_RS0 = 38,
            CHAN_CSI_RS1 = 39,
            CHAN_CSI_RS2 = 40,
            CHAN_CSI_RS3 = 41,
            CHAN_CSI_RS4 = 42,
            CHAN_CSI_RS5 = 43,
            CHAN_CSI_RS6 = 44,
            CHAN_CSI_RS7 = 45,

            CHAN_UNUSED_CSI_RS0 = 46,
            CHAN_UNUSED_CSI_RS1 = 47,
            CHAN_UNUSED_CSI_RS2 = 48,
            CHAN_UNUSED_CSI_RS3 = 49,
            CHAN_UNUSED_CSI_RS4 = 50,
            CHAN_UNUSED_CSI_RS5 = 51,
            CHAN_UNUSED_CSI_RS6 = 52,
            CHAN_UNUSED_CSI_RS7 = 53,

            /// <summary>
            /// DMRS ports 0 to 7 take 54 to 61, and their unused forms sit exactly 8 higher.
            /// </summary>
            CHAN_DMRS0 = 54,
            CHAN_DMRS1 = 55,
            CHAN_DMRS2 = 56,
            CHAN_DMRS3 = 57,
            CHAN_DMRS4 = 58,
            CHAN_DMRS5 = 59,
            CHAN_DMRS6 = 60,
            CHAN_DMRS7 = 61,

            CHAN_UNUSED_DMRS0 = 62,
            CHAN_UNUSED_DMRS1 = 63,
            CHAN_UNUSED_DMRS2 = 64,
            CHAN_UNUSED_DMRS3 = 65,
            CHAN_UNUSED_DMRS4 = 66,
            CHAN_UNUSED_DMRS5 = 67,
            CHAN_UNUSED_DMRS6 = 68,
            CHAN_UNUSED_DMRS7 = 69,


            // PXSCH block, primarily PDSCH types

            // NOTE: MAC assumes that the number of PDSCH types will end in 0
            CHAN_PXSCH = 100,
            /// <summary>
            /// Data channel codes occupy 100 to 149, 50 slots; a value's index within the block is
            /// value minus 100.
            /// </summary>
            FIRST_PXSCH_TYPE = 100,
            /// <summary>
            /// Upper bound of the active data block; the unused counterparts are offset by
            /// CHAN_UNUSED_PXSCH_OFFSET, so 100 to 149 map to 150 to 199.
            /// </summary>
            LAST_PXSCH_TYPE = 149,

            // NOTE: MAC assumes that the number of unused PDSCH types will end in 0

            CHAN_UNUSED_PXSCH_OFFSET = 50,

            // Rel 8 UE specific RS - note that are For VA; ChanConfig handles all considerations of what type of signaling this should be and which channels should actually be included 

            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS = 200,
            /// <summary>
            /// Each UE RS block spans 50 codes, here 200 to 249, and the blocks must stay aligned
            /// to multiples of 50.
            /// </summary>
            LAST_UE_SPECIFIC_RS = CHAN_UE_SPECIFIC_RS + 49,               // Last one that is colored as PXSCH

            // Release 9 UE specific reference signals (port 7)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_MISC = 250,// Channels that are misc below
            /// <summary>
            /// Port blocks from here start one past a multiple of 50 because that multiple is
            /// taken, here by CHAN_MISC at 250; port 7 spans 251 to 300.
            /// </summary>
            CHAN_UE_SPECIFIC_RS_PORT7 = 251,
            LAST_UE_SPECIFIC_RS_PORT7 = CHAN_UE_SPECIFIC_RS_PORT7 + 49,       // Last one that is colored as PXSCH

            // Release 9 UE specific reference signals (port 8)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS_PORT8 = 301,
            LAST_UE_SPECIFIC_RS_PORT8 = CHAN_UE_SPECIFIC_RS_PORT8 + 49,       // Last one that is colored as PXSCH

            // Release 10 UE specific reference signals (port 9)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS_PORT9 = 351,
            LAST_UE_SPECIFIC_RS_PORT9 = CHAN_UE_SPECIFIC_RS_PORT9 + 49,       // Last one that is colored as PXSCH

            // Release 10 UE specific reference signals (port 10)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS_PORT10 = 401,
            LAST_UE_SPECIFIC_RS_PORT10 = CHAN_UE_SPECIFIC_RS_PORT10 + 49, // Last one that is colored as PXSCH

            // Release 10 UE specific reference signals (port 11)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS_PORT11 = 451,
            LAST_UE_SPECIFIC_RS_PORT11 = CHAN_UE_SPECIFIC_RS_PORT11 + 49, // Last one that is colored as PXSCH

            // Release 10 UE specific reference signals (port 12)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS_PORT12 = 501,
            LAST_UE_SPECIFIC_RS_PORT12 = CHAN_UE_SPECIFIC_RS_PORT12 + 49, // Last one that is colored as PXSCH

            // Release 10 UE specific reference signals (port 13)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS_PORT13 = 551,
            LAST_UE_SPECIFIC_RS_PORT13 = CHAN_UE_SPECIFIC_RS_PORT13 + 49, // Last one that is colored as PXSCH

            // Release 10 UE specific reference signals (port 14)
            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS_PORT14 = 601,
            LAST_UE_SPECIFIC_RS_PORT14 = CHAN_UE_SPECIFIC_RS_PORT14 + 49, // Last one that is colored as PXSCH


            // Unused channels
            CHAN_UNUSED_UE_SPECIFIC_RS = 651,
            /// <summary>
            /// The unused UE RS range 651 to 700 is also the base for LteAdVChanType codes.
            /// </summary>
            LAST_UNUSED_UE_SPECIFIC_RS = 700,
            /// <summary>
            /// Precoding PHICH codes sit at 10000 and above, far outside every ranged block, so
            /// range checks on the other blocks never catch them.
            /// </summary>
            CHAN_PHICH_EVEN_FOR_PRECODING = 10000,   // CHAN_PHICH + ((PhichGroup % 3 == 0) ? UNUSED_LTE_SYMBOL_OFFSET : 0) 
            CHAN_PHICH_ODD_FOR_PRECODING = 10001,   // CHAN_PHICH + ((PhichGroup % 3 == 1) ? UNUSED_LTE_SYMBOL_OFFSET : 0) 
            CHAN_PHICH_EVEN_FOR_PRECODING_UNUSED = 10002,   // CHAN_PHICH + ((PhichGroup % 3 == 0) ? UNUSED_LTE_SYMBOL_OFFSET : 0) + CHAN_UNUSED_OFFSET
            CHAN_PHICH_ODD_FOR_PRECODING_UNUSED = 10003,

            // eMTC channels
            CHAN_MPDCCH_RS_PORT107 = 708,
            CHAN_MPDCCH_RS_PORT108 = 709,
            CHAN_MPDCCH_RS_PORT109 = 710,
            CHAN_MPDCCH_RS_PORT110 = 711,
            CHAN_MPDCCH_RS_RESERVED = 712,  // placeholder
            CHAN_UNUSED_MPDCCH = 713,
            CHAN_MPDCCH = 714,

        };

        public enum LteChannelConditionType
        {
            NORMAL = 1,
            EXTREME = 2
        }

#if REPEATED_DECLARATIONS // a second LteHwAccModeType of this class, with other members and values; the one in BebopLteHandler.cs, beside the default it sets, is built
        public enum LteHwAccModeType
        { 
            HW_ACC_FRAME_ALIGN =   1,
            HW_ACC_FFT         =   2,
            HW_ACC_FFT_EQ      =   3
        }
#endif

 
        internal enum LteMeasType
        {
            EVM = 0,
            /// <summary>
            /// Values follow each other in order: EVM 0, BER 1, HWACC 2.
            /// </summary>
            BER = EVM + 1,
            HWACC = BER + 1
        }

        public enum NBIoTChanType : int
        {
            CHAN_NONE = 0,
            /// <summary>
            /// NB-IoT codes start at 1001 so they do not overlap the LTE channel codes; 1 through
            /// 17 are LTE only.
            /// </summary>
            CHAN_NPSS = 1001,
            CHAN_NSSS = 1002,
            CHAN_NRS = 1003,
            CHAN_NRS0 = 1004,
            CHAN_NRS1 = 1005,
            CHAN_NPBCH = 1006,
            CHAN_NPDCCH = 1007,
            CHAN_NPRACH = 1008,
            LAST_NON_PXSCH_ACTIVE_CHAN = 1008,

            /// <summary>
            /// Two NB-IoT members reuse LTE values, inactive as 20 and unused NRS as 21, so those
            /// codes mean the same in both tables.
            /// </summary>
            CHAN_INACTIVE = LteChanType.CHAN_INACTIVE, //(int)LteChanType.CHAN_INACTIVE = 20
            CHAN_UNDEFINED = 1010,
            CHAN_LTE_ALLOC_CRS = 1021, 
            CHAN_LTE_UNUSED_CRS = 1022, 
            CHAN_UNUSED_NRS = LteChanType.CHAN_UNUSED_DC, //(int)LteChanType.CHAN_UNUSED_DC = 21

            // NPXSCH block, primarily NPDSCH types

            // NOTE: MAC assumes that the number of PDSCH types will end in 0
            CHAN_NPXSCH = 1100,
            /// <summary>
            /// NB-IoT data codes span 1100 to 1149, and unused forms add 50, giving 1150 to 1199,
            /// just below the UE RS block at 1200.
            /// </summary>
            FIRST_NPXSCH = 1100,
            LAST_NPXSCH = 1149,

            // NOTE: MAC assumes that the number of unused PDSCH types will end in 0

            CHAN_UNUSED_NPXSCH_OFFSET = 50,

            // Rel 8 UE specific RS - note that are For VA; ChanConfig handles all considerations of what type of signaling this should be and which channels should actually be included 

            // NOTE: MAC assumes that the number of PDSCH types will end in 50 * x
            CHAN_UE_SPECIFIC_RS = 1200,
            /// <summary>
            /// Block of 50 codes, 1200 to 1249.
            /// </summary>
            LAST_UE_SPECIFIC_RS = CHAN_UE_SPECIFIC_RS + 49,               // Last one that is colored as PXSCH
        }

        


    }
}
