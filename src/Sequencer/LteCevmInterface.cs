/*
 * Declares the LTE EVM measurement interface that sits on top of MeasInterfaceBase.
 * DoConstructVariables registers two named, typed entries with defaults, IFBW and MaxRbIndex, in
 * the base class's variable store. The IFBW and MaxRbIndex properties read and write those same
 * entries by string key through the base indexer. DoConstructVariables also creates a fresh
 * BebopHandlerParam, a large bag of public fields holding LTE analysis settings, and exposes it
 * through the BebopHandler property. Subclasses pick the measurement kind by passing a
 * ListSequencerMeasBitMap value to the constructor.
 */
using System;
using System.ComponentModel;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Public interface for LTE CEvm metric
    /// 
    /// This class serves as an interface to the LteCevm MAC metric.
    /// It is meant to provide a simple and coherent interface to both
    /// user interface components and the scripting environment, so that
    /// all availabe measurement items will be accessible via their component
    /// names.  Each key/value pair in the variable context is accessible as
    /// a public property of this class.
    /// </summary>
    public abstract class LteCevmInterface : MeasInterfaceBase
    {
        /// <summary>
        /// The class is abstract, so this public constructor only runs through a derived
        /// constructor such as LteCevmTddInterface's, which passes
        /// ListSequencerMeasBitMap.LteEvmTddFDD. The value goes straight to MeasInterfaceBase, and
        /// nothing in this class stores or inspects it.
        /// </summary>
        public LteCevmInterface(ListSequencerMeasBitMap measType)
            : base(measType)
        {
        }

        #region Properties

        /// <summary>
        /// Update the available variables
        /// </summary>
        protected override void DoConstructVariables()
        {
            // Note: any names that you put on the right side of the '=' here won't be translated
            // if they are defined as constants somewhere. They have to be hard code strings.
            this.Add<double>("IFBW", 10e6);
            // Each Add call pairs a key with a type and a default. IFBW starts at 10e6, which is
            // 10,000,000, and MaxRbIndex starts at 0. The key strings must match the ones the
            // properties below use, or those lookups address a different entry.
            this.Add<int>("MaxRbIndex", 0);

            // Create default LSEQ parameters that belong to the BebopHandler, internal use only
            BebopHandler = new BebopHandlerParam();
        }
        #endregion

        #region Subfunctions

        #endregion

        #region Public Interface Properties

        /// <summary>
        /// Typed wrapper over the "IFBW" entry. It holds no field of its own, so reads and writes
        /// go to whatever the base store holds under that key, including values set by other code
        /// through the indexer.
        /// </summary>
        public double IFBW
        {
            get
            {
                // The cast to double only succeeds if the stored value really is a double.
                // Add<double> with 10e6 sets that up. If the entry were later replaced by a boxed
                // int, such as 10000000 without a decimal point, this unboxing cast would throw
                // InvalidCastException.
                return (double)base["IFBW"].Value;
            }
            set
            {
                // The value is written as a boxed double with no range check here, so zero or
                // negative bandwidths pass through unchanged to whatever reads the entry.
                base["IFBW"].Value = value;
            }
        }

        /// <summary>
        /// Typed wrapper over the "MaxRbIndex" entry, registered as an int with default 0. Its
        /// layout matches IFBW, so the same rules apply to how the value is stored and fetched.
        /// </summary>
        public int MaxRbIndex
        {
            get
            {
                // The cast requires an int in the store. A stored long or double, even one with a
                // whole-number value like 5.0, makes this cast throw rather than convert.
                return (int)base["MaxRbIndex"].Value;
            }
            set
            {
                // No bounds are enforced, so negative indices are stored as given.
                base["MaxRbIndex"].Value = value;
            }
        }

        /// <summary>
        /// A class for creating members of the BebopHandler's parameter set
        /// </summary>
        public class BebopHandlerParam
        {
            #region Properties from LseqLteEvmEnums
            /// <summary>
            /// Scalar settings. Nothing in this class assigns them, so each starts at the C#
            /// default until other code sets it: 0 for int, 0.0 for double, false for bool. The
            /// Category attribute from System.ComponentModel only labels a member for tools that
            /// group by category and does not change behaviour. Several int fields, such as
            /// LteLinkDirection and LteCpLengthMode, hold selector codes whose meanings are defined
            /// outside this class.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public double FofdmSmpFreq;
            [Category("Bebop LTE Parameters")]
            public int LteTransmissionBW;
            [Category("Bebop LTE Parameters")]
            public int LteLinkDirection;
            [Category("Bebop LTE Parameters")]
            public int LteCpLengthMode;
            [Category("Bebop LTE Parameters")]
            public bool LteUseSecondFrameAlloc;
            /// <summary>
            /// The TDD link allocation and special-subframe selectors sit beside the FDD settings
            /// in one flat class, so the same object carries both duplex configurations.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteTDDLinkAllocation;
            [Category("Bebop LTE Parameters")]
            public int LteTDDSpeSubframe;

            [Category("Bebop LTE Parameters")]
            public int LteCellIdMode;  // Single/Custom
            [Category("Bebop LTE Parameters")]
            public int LteCellId; // (0-503)
            /// <summary>
            /// The RNTI ranges are separate min/max fields. Nothing here checks that the min is at
            /// or below the max, so a reversed pair is stored as given.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteRaRntiRangeMinVal;
            [Category("Bebop LTE Parameters")]
            public int LteRaRntiRangeMaxVal;
            [Category("Bebop LTE Parameters")]
            public int LteTpcRntiRangeMinVal;
            [Category("Bebop LTE Parameters")]
            public int LteTpcRntiRangeMaxVal;
            [Category("Bebop LTE Parameters")]
            public int LtePilotPRS;
            [Category("Bebop LTE Parameters")]
            public int LteSyncSigAntennaPort;
            /// <summary>
            /// The scale factors are plain doubles with no unit or range attached here. The two
            /// "Incr" fields are kept apart from the base PHICH and PDCCH factors.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public double LteDLRSScaleFactor;
            [Category("Bebop LTE Parameters")]
            public double LtePSCHScaleFactor;
            [Category("Bebop LTE Parameters")]
            public double LteSSCHScaleFactor;
            [Category("Bebop LTE Parameters")]
            public double LtePBCHScaleFactor;
            [Category("Bebop LTE Parameters")]
            public double LtePCFICHScaleFactor;
            [Category("Bebop LTE Parameters")]
            public double LtePHICHScaleFactor;
            [Category("Bebop LTE Parameters")]
            public double LtePHICHScaleFactorIncr;
            [Category("Bebop LTE Parameters")]
            public double LtePDCCHScaleFactor;
            [Category("Bebop LTE Parameters")]
            public double LtePDCCHScaleFactorIncr;
            [Category("Bebop LTE Parameters")]
            public bool LteUseAntenna;
            /// <summary>
            /// Both inactive-path inclusion here and LteEVMIncludeInactive further down exist as
            /// separate flags, and setting one does not change the other.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public bool LteIncludeInactivePaths;
            [Category("Bebop LTE Parameters")]
            public bool LteULHalfSubcarShift ;
            [Category("Bebop LTE Parameters")]
            public bool LteEqTrainingMovingAvg;
            [Category("Bebop LTE Parameters")]
            public bool LteNormalizeEqChanFreqResp;
            /// <summary>
            /// Measurement interval and offset are each given in two units, slots and symbols, as
            /// independent fields. This class does not keep them consistent with each other.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteMeasIntInSlots;
            [Category("Bebop LTE Parameters")]
            public int LteMeasIntInSymbols;
            [Category("Bebop LTE Parameters")]
            public int LteMeasOffsetInSlots;
            [Category("Bebop LTE Parameters")]
            public int LteMeasOffsetInSymbols;
            [Category("Bebop LTE Parameters")]
            public int LteAnalysisBoundary;
            /// <summary>
            /// FofdmEqTraining and LteEqMethod are separate int selectors. Only the name prefix
            /// sets this one apart from the Lte-prefixed settings.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int FofdmEqTraining;
            [Category("Bebop LTE Parameters")]
            public int LteEqMethod;
            [Category("Bebop LTE Parameters")]
            public int LteSymTimeAdjMode;
            [Category("Bebop LTE Parameters")]
            public int LtePhichDurationMode;
            [Category("Bebop LTE Parameters")]
            public int LtePhichAlloc;
            [Category("Bebop LTE Parameters")]
            public int LtePhichMiDefinition;
            /// <summary>
            /// The field name keeps its lowercase "power" as written. Code that looks fields up by
            /// name must use this exact spelling.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public bool LtepowerBoostRoundingFlag;
            [Category("Bebop LTE Parameters")]
            public bool LteUsePerAntennaEPRE;
            /// <summary>
            /// Positioning reference signal settings: an active flag, an EVM-inclusion flag, a
            /// scale factor, and three int configuration values.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public bool LtePositioningRsActive;
            [Category("Bebop LTE Parameters")]
            public bool LteEvmIncludePositioningRs;
            [Category("Bebop LTE Parameters")]
            public double LtePositioningRsScaleFactor;
            [Category("Bebop LTE Parameters")]
            public int LtePositioningRsBandwidth;
            [Category("Bebop LTE Parameters")]
            public int LtePositioningRsConfigIndex;
            [Category("Bebop LTE Parameters")]
            public int LtePositioningRsNumSubframes;
            /// <summary>
            /// MBSFN settings follow the same layout as positioning RS, with an active flag, an
            /// area id, a region length, a scale factor, and an EVM-inclusion flag.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public bool LteMbsfnActive;
            [Category("Bebop LTE Parameters")]
            public int LteMbsfnAreaId;
            [Category("Bebop LTE Parameters")]
            public int LteNonMbsfnRegionLength;
            [Category("Bebop LTE Parameters")]
            public double LteMbsfnRSScaleFactor;
            [Category("Bebop LTE Parameters")]
            public bool LteEvmIncludeMBSFNRS;
            /// <summary>
            /// Unlike the list fields further down, this float array has no initializer, so it
            /// stays null until assigned. Code reading it must handle null, not just an empty
            /// array.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteMbsfnSfConfigV;
            [Category("Bebop LTE Parameters")]
            public bool LteEvmIncludePMCH;
            /// <summary>
            /// The three PMCH arrays also have no initializer and start as null, unlike the empty
            /// arrays used for the data burst, PUCCH, PRACH and SRS lists.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LtePmchActiveV;
            [Category("Bebop LTE Parameters")]
            public float[] LtePmchScaleFactorV;
            [Category("Bebop LTE Parameters")]
            public float[] LtePmchModTypeV;
            /// <summary>
            /// An attribute attaches to the next declaration even across a blank line, so this
            /// Category applies to LteAntennaElementSpacing.
            /// </summary>
            [Category("Bebop LTE Parameters")]

            public double LteAntennaElementSpacing;
            [Category("Bebop LTE Parameters")]
            public int LteNumElementsPerAntennaGroup;

            /// <summary>
            /// The window length has a mode selector and a sample count stored separately. This
            /// class does not tie the count to any particular mode.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteEvmWindowLengthMode;
            [Category("Bebop LTE Parameters")]
            public int LteEvmWindowLengthSamp;

            [Category("Bebop LTE Parameters")]
            public int LteEqTrainingMovingAvgLength;

            [Category("Bebop LTE Parameters")]
            public int LteSyncType;

            /// <summary>
            /// Antenna port, transmit antenna count, MIMO decoding selector, and detection
            /// threshold are independent fields with no cross-checks here.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteAntennaPort;
            [Category("Bebop LTE Parameters")]
            public int LteNumTxAntenna;
            [Category("Bebop LTE Parameters")]
            public int LteMIMODecoding;  // Matrix/Individual
            [Category("Bebop LTE Parameters")]
            public double LteAntennaDetThresholdDb;
            [Category("Bebop LTE Parameters")]
            public bool LtePDCCHAllocAutoDetect;
            [Category("Bebop LTE Parameters")]
            public bool LtePdcchAllocConst;
            /// <summary>
            /// The auto-detect controls are split between an int mode for resource blocks and bool
            /// switches for PDCCH, power levels and control channel levels.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteRbAutoDetectMode;
            [Category("Bebop LTE Parameters")]
            public bool LtePuschDftSwap;
            [Category("Bebop LTE Parameters")]
            public bool LteReportEvmInDb;
            [Category("Bebop LTE Parameters")]
            public bool LtePowerBoostNormalize;
            [Category("Bebop LTE Parameters")]
            public bool LtePHICHDespread;
            [Category("Bebop LTE Parameters")]
            public bool LteExtendFreqLockRange;
            [Category("Bebop LTE Parameters")]
            public bool LteAutoDetectPowerLevels;
            [Category("Bebop LTE Parameters")]
            public bool LteAutoDetectPowerLevelsInPwrMode;
            [Category("Bebop LTE Parameters")]
            public bool LteAutoDetectCtrlChannelLevels;
            /// <summary>
            /// LteEVMMinimization selects the mode, and the five bool fields that follow choose
            /// which impairments (amplitude, timing, frequency, IQ offset, IQ imbalance) are part
            /// of the minimization.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteEVMMinimization;  // None/Uniform
            [Category("Bebop LTE Parameters")]
            public bool LteEVMMinimizationAmp;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMMinimizationTiming;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMMinimizationFreq;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMMinimizationIQOffset;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMMinimizationIQImb;
            /// <summary>
            /// As with the antenna spacing attribute, this Category applies across the blank line
            /// to LteEVMIncludePSCH.
            /// </summary>
            [Category("Bebop LTE Parameters")]

            public bool LteEVMIncludePSCH;
            /// <summary>
            /// Per-channel flags that choose what is counted in the EVM result. All start false, so
            /// a fresh instance includes none of these channels until they are set.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludeSSCH;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludePBCH;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludePCFICH;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludePHICH;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludeRS;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludePUCCHRS;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludePXSCH;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludePXCCH;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludePRACH;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludeSRS;
            [Category("Bebop LTE Parameters")]
            public bool LteEVMIncludeInactive;
            [Category("Bebop LTE Parameters")]
            public bool LteULUserEvmExcludeTranTime;

            /// <summary>
            /// LtePDSCHCellSpecificRatio and LteDciDetectInclude are stored as ints rather than
            /// bools or doubles. Their encodings are defined by the code that consumes them.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LtePDSCHCellSpecificRatio;

            [Category("Bebop LTE Parameters")]
            public int LteDciDetectInclude;

            /// <summary>
            /// The four downlink bit-vector selectors, plus the PUSCH one further down, are ints
            /// chosen between two output formats.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LtePBCHBitVectorSelect;     // BIT/UINT_8 (see LseqLteEvmBebopHandler.cs for value)
            [Category("Bebop LTE Parameters")]
            public int LtePCFICHBitVectorSelect;   // BIT/UINT_8 (see LseqLteEvmBebopHandler.cs for value)
            [Category("Bebop LTE Parameters")]
            public int LtePDCCHBitVectorSelect;    // BIT/UINT_8 (see LseqLteEvmBebopHandler.cs for value)
            [Category("Bebop LTE Parameters")]
            public int LtePDSCHBitVectorSelect;    // BIT/UINT_8 (see LseqLteEvmBebopHandler.cs for value)

            /// <summary>
            /// Feature switches for MIMO analysis, data burst analysis, filtering,
            /// opposite-direction presence, and UE-specific RS handling. Each defaults to false.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public bool LteMIMOAnalysis;
            [Category("Bebop LTE Parameters")]
            public bool LteUseDataBurstAnalysis;
            [Category("Bebop LTE Parameters")]
            public bool LteUseMcFilt;
            [Category("Bebop LTE Parameters")]
            public bool LteOppDirectionPresent;
            [Category("Bebop LTE Parameters")]
            public bool LteUseUESpecificRS;
            [Category("Bebop LTE Parameters")]
            public bool LteCellRSCompForUERS;

            // DL-UL data burst variables
            [Category("Bebop LTE Parameters")]
            public int LteUlSelectedUser;
            /// <summary>
            /// Uplink-side settings. LteUlSelectedUser is an int index with no bounds check against
            /// the lengths of the UL user arrays below.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LtePUSCHBitVectorSelect;    // BIT/UINT_8 (see LseqLteEvmBebopHandler.cs for value)
            // Bits to enable/disable DL control channel items
            [Category("Bebop LTE Parameters")]
            public bool LtePUSCHActive;
            /// <summary>
            /// Channel activity flags for PUCCH, PRACH and SRS. The per-instance list arrays
            /// further down (LtePUCCHActiveV, LtePRACHActiveV, LteSRSActiveV) are separate fields
            /// and are not derived from these.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public bool LtePUCCHActive;
            [Category("Bebop LTE Parameters")]
            public bool LtePRACHActive;
            [Category("Bebop LTE Parameters")]
            public bool LteSRSActive;

            // More features
            [Category("Bebop LTE Parameters")]
            public bool LteComputeMagPhaseErr;
            /// <summary>
            /// The type is an enum nested in LseqLteEvmBebopHandler. A fresh instance holds that
            /// enum's zero value until assigned.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public LseqLteEvmBebopHandler.LteChannelConditionType LteChannelCondition;
            /// <summary>
            /// Center frequency and the UL low/high edges are stored independently. Nothing here
            /// checks that low is below high or that the center falls between them.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public double LteFreqCenter;
            [Category("Bebop LTE Parameters")]
            public double LteFreqULLow;
            [Category("Bebop LTE Parameters")]
            public double LteFreqULHigh;
            [Category("Bebop LTE Parameters")]
            public bool LteEnableExtSpecialDMRS;
            [Category("Bebop LTE Parameters")]
            public int LteResLenInSlots;

            // from AresLteParams Struct

            [Category("Bebop LTE Parameters")]
            public bool FofdmMirrorFreq;
            /// <summary>
            /// FofdmSymTimeAdj is a double, which differs from LteSymTimeAdjMode, an int selector
            /// declared earlier.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public double FofdmSymTimeAdj;
            /// <summary>
            /// LteSyncMode selects how sync is found. LteManualSyncIndex and
            /// LteManualSyncFreqOffset are plain fields that keep their values whatever mode is
            /// set.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteSyncMode;
            [Category("Bebop LTE Parameters")]
            public int LteManualSyncIndex;
            [Category("Bebop LTE Parameters")]
            public double LteManualSyncFreqOffset;
            /// <summary>
            /// Resampling rate is an int selector, and the soft demapper is a bool switch. Both
            /// start at their defaults.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public int LteResamplingRate;
            [Category("Bebop LTE Parameters")]
            public bool LteEnableSoftDemapper;

            // Collected by the sequencer, but needed by the bebop handler
            [Category("Bebop LTE Inputs")]
            public int AcquisitionPoints;
            /// <summary>
            /// This field alone carries the category "LTE Parameters" instead of "Bebop LTE
            /// Parameters", so any tool grouping by category lists it apart from its neighbours.
            /// </summary>
            [Category("LTE Parameters")]
            public bool CheckSyncNotFound;
            #endregion

            #region Properties from LseqLteEvmEnums that are lists

            /// <summary>
            /// List settings are float arrays, even where the names point to flags, indices or
            /// modulation codes, so readers convert each element themselves. Each is initialized
            /// per instance to a zero-length array, so Length is 0 and loops run zero times on a
            /// fresh object, with no null check needed.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LtePDCCHSymbolsPerSlotV = new float[0];
            /// <summary>
            /// Data burst arrays. This class does not enforce a common length across them, so
            /// callers that index several arrays together must check each Length.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstEnabledV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstScaleFactorV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstLengthV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstRBV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstSlotV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstModFormatV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstUserAllocV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstPrecodingV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstNumLayersV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstCodewordsV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstCDDV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstCodebookIdxV = new float[0];

            /// <summary>
            /// The CW1 arrays hold a second set of scale factor, modulation format and codeword
            /// enables, kept separate from the arrays without the suffix.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstScaleFactorCW1V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstModFormatCW1V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstCW0EnabledV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstCW1EnabledV = new float[0];

            /// <summary>
            /// Per-layer enable arrays for layers 1 to 3, plus an active array. All start empty.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstLayer1EnabledV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstLayer2EnabledV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstLayer3EnabledV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstActiveV = new float[0];

            /// <summary>
            /// Uplink per-user arrays for cell id, RNTI, system frame number, and group or sequence
            /// hopping. There is no length tie to LteUlSelectedUser.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteULUserCellIDV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteULUserRntiV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteULUserSystemFrameNumberV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteULUserGrpHopV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteULUserSeqHopV = new float[0];
            /// <summary>
            /// PUSCH per-entry arrays covering DMRS, hopping, sync slot and mirroring. Values such
            /// as hopping enables are still floats here.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHUseChannelParamsV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHnDMRS1V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHnDMRS2V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHDeltaSSV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHFreqHoppingV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHFreqHoppingOffsetV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHFreqHoppingNsbV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHSyncSlotModeV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHSyncSlotV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHDmrsAlphaV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHDmrsGroupNumberV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHDmrsSeqNumberV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHDmrsScaleFactorV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUSCHMirroringV = new float[0];

            /// <summary>
            /// PUCCH channel-parameter arrays. The arrays that start at LtePUCCHEnabledV are a
            /// separate group with their own lengths.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHUseChannelParamsV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHNRB2V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHNCS1V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHDeltaShiftV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHN1V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHN2V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHSyncSlotModeV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHSyncSlotV = new float[0];

            /// <summary>
            /// PUCCH allocation arrays: enable, length, resource block, slot, format, cyclic-shift
            /// values, user allocation, activity and scale factors. LteAutoDetectPUCCHV sits at the
            /// end of this group.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHEnabledV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHLengthV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHRBV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHSlotV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHFormatV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHAlphaV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHOSIdxV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHDmrsAlphaV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHDmrsOSIdxV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHDmrsGroupNumberV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHUserAllocV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHActiveV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHScaleFactorV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePUCCHDmrsScaleFactorV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteAutoDetectPUCCHV = new float[0];

            /// <summary>
            /// PRACH arrays for activity, first RB, configuration index, root sequence, cyclic
            /// shift, preamble id, scale factor and sync resource.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHActiveV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHFirstRBV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHConfigIdxV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHLogicalRootSeqIdxV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHCyclicShiftSetV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHCyclicShiftConfigV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHPreambleIDV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHScaleFactorV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LtePRACHSyncResourceV = new float[0];

            /// <summary>
            /// SRS arrays for activity, sync slot, cyclic shift, bandwidth configuration, hopping,
            /// subframe configuration, scale factor, and the UpPTS and NraS values.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSActiveV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSSyncSlotModeV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSSyncSlotV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSCyclicShiftV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSBandwidthConfigV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSBandwidthV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSSubcarOffsetV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSHoppingBandwidthV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSFreqDomainPositionV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSSubframeConfigV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSScaleFactorV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSConfigurationIndexV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSMaxUpPtsV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSNraS1V = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteSRSNraS6V = new float[0];
            /// <summary>
            /// Second-frame copies of the data burst slot, activity, length, enable, modulation,
            /// scale, RB and user allocation arrays. Nothing in this class reads
            /// LteUseSecondFrameAlloc to decide whether they apply.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstSlotSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstActiveSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstLengthSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstEnabledSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstModFormatSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstScaleFactorSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstRBSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstUserAllocSecondFrameV = new float[0];
            /// <summary>
            /// UE-specific RS arrays: activity, inclusion, scale factors for both frames, user
            /// RNTI, antenna port index and nSCID. All start empty.
            /// </summary>
            [Category("Bebop LTE Parameters")]
            public float[] LteUserSpecificRSActiveV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteUserSpecificRSIncludeV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstScaleFactorUESpecificRSV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteUserRNTIV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteDataBurstScaleFactorUESpecificRSSecondFrameV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteUserSpecificRSAntennaPortIndexV = new float[0];
            [Category("Bebop LTE Parameters")]
            public float[] LteUserNscidV = new float[0];
            #endregion
        }
        /// <summary>
        /// The private setter means only this class replaces the instance, which happens in
        /// DoConstructVariables. Until that method has run the property is null, and each later run
        /// swaps in a new object with default values, so references held to the old one no longer
        /// reach the current settings.
        /// </summary>
        public BebopHandlerParam BebopHandler { get; private set; }    // Parameters that are only used by the BebopHandler
        #endregion
    }
}
