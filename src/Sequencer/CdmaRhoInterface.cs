/*
 * Holds the settings of the Cdma2kModAcc measurement for the MAC sequencer as named values in the
 * MeasInterfaceBase store, with no field of its own. DoConstructVariables registers every setting
 * with a default under a string key. Each public property then writes the stored value under that
 * same key, or reads it and casts it back to the property's type. The keys in DoConstructVariables
 * and in the accessors must match character for character, because a property finds its value only
 * by that text.
 */
using System;
using System.ComponentModel;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Implements the MAC Sequencer interface for Cdma2kModAcc
    /// </summary>
    public class CdmaRhoInterface : MeasInterfaceBase
    {
        /// <summary>
        /// constructor for class
        /// </summary>
        public CdmaRhoInterface()
            : base(Agilent.SA.Types.ListSequencerMeasBitMap.Cdma2kModAcc)
        {
        }

        /// <summary>
        /// Required construction of private members
        /// </summary>
        protected override void DoConstructVariables()
        {
            // Measurement Parameters
            Add("DemodExecutionMode", Cdma2kDemodCommon.DemodExecutionModeType.DEMOD_RESTARTING);
            // Each Add pairs a key with a default whose runtime type comes from the literal or its
            // cast, such as (float)0 or (double)0. Keep that type the same as the one the matching
            // getter casts to, since the getter unboxes the stored value with that cast.
            Add("DemodFlowMode", Cdma2kDemodCommon.DemodFlowModeType.SLOT_BY_SLOT);
            Add("CDMA RadioLink", "WCDMAUplink");
            Add("activeIDMode", Cdma2kDemodCommon.ActiveIDModeType.FULL_AUTO);
            // Stored as float 0 so that CdmaRhoActiveIDPowerThresholdInDB can cast it back to
            // float.
            Add("activeIDPowerThresholdInDB", (float)0);
            // Stored as float 0.15; the (float) cast makes the boxed value a float rather than a
            // double.
            Add("alpha", (float)0.15);
            // Code level defaults are 7 here for peak CDE, 2 for each minimum and 9 for the
            // maximum below; nothing in this class checks that a minimum stays at or below the
            // maximum.
            Add("codeLevelForPkCDE", 7);
            Add("codeWordLength", 2);
            // PCG interval 1 and offset 0 are separate entries, so setting one leaves the other
            // unchanged.
            Add("demodAnalysisPCGInterval", 1);
            Add("demodAnalysisPCGOffset", 0);
            // The three flags below default to true, unlike spectralInversion,
            // useMultiChannelEstimator and the Rc1 & Rc2 entry, which start false.
            Add("doPreFrequencyEstimationFlag", true);
            Add("enableHSDPAFeatures", true);
            Add("evmIncludingIQOffset", true);
            Add("maximumCodeLevel", 9);
            Add("minimumCodeLevelDownlink", 2);
            Add("minimumCodeLevelUplink", 2);
            Add("pnOffset", 0);
            // 1.2288e6 is the cdma2000 chip rate of 1.2288 Mcps, stored as a float.
            Add("signalChipRate", (float)1.2288e6);
            Add("spectralInversion", false);
            // The default is a C2kSyncModeDownlinkType value, while
            // CdmaRhoSyncModeSelectionDownlink reads and writes this entry as Int32.
            Add("syncModeSelectionDownlink", Cdma2kDemodCommon.C2kSyncModeDownlinkType.F_PICH);
            // Slot count defaults to 15 and is stored as Int32.
            Add("totalNumSlots", 15);
            Add("useMultiChannelEstimator", false);
            // The key ends in a space, and CdmaRhoRc1Rc2State uses the identical text, trailing
            // space included; both places must change together.
            Add("Rc1 & Rc2 ", false);
            Add("LongCodeMaskMs", (double) 0);
            // Each of the six limit entries defaults to 0 as a double, which matches the double
            // casts in the limit properties at the end of the class.
            Add("CDMA RHO RMS EVM Limit", (double)0);
            Add("CDMA RHO Peak EVM Limit", (double)0);
            Add("CDMA RHO Rho (Composite) Limit", (double)0);
            Add("CDMA RHO Peak CDE Limit", (double)0);
            Add("CDMA RHO Timing Error Limit",(double) 0);
            Add("CDMA RHO Phase Error Limit",(double) 0);
            
        }

        /// <summary>
        /// CategoryAttribute puts this and the other ModAcc properties under one group in a
        /// property grid.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public String CdmaRhoRadioLink
        {
            set { this["CDMA RadioLink"].Value = value; }
            get { return (String)this["CDMA RadioLink"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Cdma2kDemodCommon.DemodExecutionModeType CdmaRhoDemodExecutionMode
        {
            set { this["DemodExecutionMode"].Value = value; }
            get { return (Cdma2kDemodCommon.DemodExecutionModeType)this["DemodExecutionMode"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Cdma2kDemodCommon.DemodFlowModeType CdmaRhoDemodFlowMode
        {
            set { this["DemodFlowMode"].Value = value; }
            get { return (Cdma2kDemodCommon.DemodFlowModeType)this["DemodFlowMode"].Value; }
        }

        /// <summary>
        /// Reads and writes the activeIDMode entry as Int32, while DoConstructVariables stores an
        /// ActiveIDModeType default under that key.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoActiveIDMode
        {
            set { this["activeIDMode"].Value = value; }
            get { return (Int32)this["activeIDMode"].Value; }
        }
        /// <summary>
        /// The setter stores the float as given, so the getter's float cast matches whatever was
        /// last set.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public float CdmaRhoActiveIDPowerThresholdInDB
        {
            set { this["activeIDPowerThresholdInDB"].Value = value; }
            get { return (float)this["activeIDPowerThresholdInDB"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public float CdmaRhoAlpha
        {
            set { this["alpha"].Value = value; }
            get { return (float)this["alpha"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoCodeLevelForPkCDE
        {
            set { this["codeLevelForPkCDE"].Value = value; }
            get { return (Int32)this["codeLevelForPkCDE"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoCodeWordLength
        {
            set { this["codeWordLength"].Value = value; }
            get { return (Int32)this["codeWordLength"].Value; }
        }

        /// <summary>
        /// The interval and the offset below are independent entries, with defaults 1 and 0.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoDemodAnalysisPCGInterval
        {
            set { this["demodAnalysisPCGInterval"].Value = value; }
            get { return (Int32)this["demodAnalysisPCGInterval"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoDemodAnalysisPCGOffset
        {
            set { this["demodAnalysisPCGOffset"].Value = value; }
            get { return (Int32)this["demodAnalysisPCGOffset"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public bool CdmaRhoDoPreFrequencyEstimationFlag
        {
            set { this["doPreFrequencyEstimationFlag"].Value = value; }
            get { return (bool)this["doPreFrequencyEstimationFlag"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public bool CdmaRhoEnableHSDPAFeatures
        {
            set { this["enableHSDPAFeatures"].Value = value; }
            get { return (bool)this["enableHSDPAFeatures"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public bool CdmaRhoEvmIncludingIQOffset
        {
            set { this["evmIncludingIQOffset"].Value = value; }
            get { return (bool)this["evmIncludingIQOffset"].Value; }
        }

        /// <summary>
        /// The maximum defaults to 9. The downlink and uplink minimums below default to 2 each and
        /// are stored separately.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoMaximumCodeLevel
        {
            set { this["maximumCodeLevel"].Value = value; }
            get { return (Int32)this["maximumCodeLevel"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoMinimumCodeLevelDownlink
        {
            set { this["minimumCodeLevelDownlink"].Value = value; }
            get { return (Int32)this["minimumCodeLevelDownlink"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoMinimumCodeLevelUplink
        {
            set { this["minimumCodeLevelUplink"].Value = value; }
            get { return (Int32)this["minimumCodeLevelUplink"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoPnOffset
        {
            set { this["pnOffset"].Value = value; }
            get { return (Int32)this["pnOffset"].Value; }
        }
        /// <summary>
        /// Reads and writes the chip rate as float, matching the float default of 1.2288e6.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public float CdmaRhoSignalChipRate
        {
            set { this["signalChipRate"].Value = value; }
            get { return (float)this["signalChipRate"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public bool CdmaRhoSpectralInversion
        {
            set { this["spectralInversion"].Value = value; }
            get { return (bool)this["spectralInversion"].Value; }
        }

        /// <summary>
        /// Reads and writes as Int32 the entry whose default is the F_PICH enum value.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoSyncModeSelectionDownlink
        {
            set { this["syncModeSelectionDownlink"].Value = value; }
            get { return (Int32)this["syncModeSelectionDownlink"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public Int32 CdmaRhoTotalNumSlots
        {
            set { this["totalNumSlots"].Value = value; }
            get { return (Int32)this["totalNumSlots"].Value; }
        }

        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public bool CdmaRhoUseMultiChannelEstimator
        {
            set { this["useMultiChannelEstimator"].Value = value; }
            get { return (bool)this["useMultiChannelEstimator"].Value; }
        }

        /// <summary>
        /// Wraps the entry whose key has a trailing space, and defaults to false.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public bool CdmaRhoRc1Rc2State
        {
            set
            {
                this["Rc1 & Rc2 "].Value = value;
            }
            get
            {
                return (bool)this["Rc1 & Rc2 "].Value;
            }
        }

        /// <summary>
        /// Stored as double, default 0, unlike the float-typed settings above.
        /// </summary>
        [CategoryAttribute("Cdma2k ModAcc Parameters")]
        public double CdmaRhoLongCodeMaskMs
        {
            set
            {
                this["LongCodeMaskMs"].Value = value;
            }
            get
            {
                return (double)this["LongCodeMaskMs"].Value;
            }
        }

        /// <summary>
        /// The limit properties have no CategoryAttribute, so a property grid lists them outside
        /// the Cdma2k ModAcc Parameters group.
        /// </summary>
        public double CdmaRhoRmsEvmLimit
        {
            get
            {
                // The double cast relies on the entry holding a double, as set by
                // DoConstructVariables and by this setter.
                return (double)this["CDMA RHO RMS EVM Limit"].Value;
            }
            set { this["CDMA RHO RMS EVM Limit"].Value = value; }
        }

        public double CdmaRhoPeakEvmLimit
        {
            get
            {
                return (double)this["CDMA RHO Peak EVM Limit"].Value;
            }
            set { this["CDMA RHO Peak EVM Limit"].Value = value; }
        }

        /// <summary>
        /// Uses the key text containing "(Composite)", which must match the Add call exactly.
        /// </summary>
        public double CdmaRhoRhoLimit
        {
            get
            {
                return (double)this["CDMA RHO Rho (Composite) Limit"].Value;
            }
            set { this["CDMA RHO Rho (Composite) Limit"].Value = value; }
        }

        public double CdmaRhoPeakCdeLimit
        {
            get
            {
                return (double)this["CDMA RHO Peak CDE Limit"].Value;
            }
            set { this["CDMA RHO Peak CDE Limit"].Value = value; }
        }

        public double CdmaRhoTimingErrorLimit
        {
            get
            {
                return (double)this["CDMA RHO Timing Error Limit"].Value;
            }
            set { this["CDMA RHO Timing Error Limit"].Value = value; }
        }

        /// <summary>
        /// Last of the six limits, with a default of 0 as a double.
        /// </summary>
        public double CdmaRhoPhaseErrorLimit
        {
            get
            {
                return (double)this["CDMA RHO Phase Error Limit"].Value;
            }
            set { this["CDMA RHO Phase Error Limit"].Value = value; }
        }

    }
}
