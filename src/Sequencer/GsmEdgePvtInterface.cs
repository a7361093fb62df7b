/*
 * Registers the named settings of a list-sequencer power versus time measurement, each with a
 * default, and exposes four of them as typed properties. The properties read and write the same
 * table through the indexer, and each getter casts the stored object straight back to its type.
 * The time-offset default is cloned from a static array, so each instance edits its own copy and
 * never the shared defaults.
 */
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Holds the setup of the GSM/EDGE power versus time list-sequencer measurement. The keys and
    /// types are the ones PVTMeasurementDescriptor reads back (through this object's indexer) when
    /// it sets up PVTMeasEngine, so each key here must match its reader character for character.
    /// </summary>
    public class GsmEdgePvtInterface : GsmCommonMeasInterface
    {
        /// <summary>
        /// Default offsets (seconds) from the start of the useful part at which the burst power is
        /// reported: three on the rising edge, the useful part, three on the falling edge.
        /// </summary>
        private static readonly double[] s_DefaultTimeOffsets =
        {
            -28e-6, -18e-6, -10e-6, 0.0, 100e-6, 200e-6, 300e-6,
            542.8e-6, 552.8e-6, 560.8e-6, 570.8e-6, 580.8e-6
        };

        /// <summary>
        /// The constructor only hands the base class the Pvt value of ListSequencerMeasBitMap;
        /// every setting comes from DoConstructVariables.
        /// </summary>
        public GsmEdgePvtInterface() : base(ListSequencerMeasBitMap.Pvt)
        {
        }

        public GmskEdgePvT.MeasModeEnum MeasMode
        {
            // This is an unboxing cast, so the stored object must be exactly a MeasModeEnum, as
            // DoConstructVariables adds it, or the getter throws InvalidCastException.
            get { return (GmskEdgePvT.MeasModeEnum)this[ListSequencerMac.NameStrings.EPVT.MeasMode].Value; }
            // The setter stores the value unchecked, so any enum value, even one outside the
            // defined names, is kept as given.
            set { this[ListSequencerMac.NameStrings.EPVT.MeasMode].Value = value; }
        }

        public PvT.BurstSyncType BurstSync
        {
            // This key is a string literal, whereas MeasMode and LimitTest use
            // ListSequencerMac.NameStrings constants. It must match the literal passed to Add in
            // DoConstructVariables exactly, or the indexer finds another entry.
            get { return (PvT.BurstSyncType)this["BurstSync"].Value; }
            set { this["BurstSync"].Value = value; }
        }

        public double BurstSearchThreshold
        {
            // The default is added as the double -30.0, so this unboxing cast works. Storing an
            // int under this key, such as -30, would make this getter throw.
            get { return (double)this["BurstSearchThreshold"].Value; }
            set { this["BurstSearchThreshold"].Value = value; }
        }

        public bool LimitTest
        {
            // LimitTest defaults to true, so a new interface runs the limit test unless a caller
            // turns it off.
            get { return (bool)this[ListSequencerMac.NameStrings.EPVT.LimitTest].Value; }
            set { this[ListSequencerMac.NameStrings.EPVT.LimitTest].Value = value; }
        }

        /// <summary>
        /// The type of each default fixes the type a reader must cast to. TimeSlot's 0 is an int
        /// and must be read as int, while SlotMarginTime's 0.0 is a double.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // Burst and timing setup (defaults as the stand-alone GSM/EDGE PvT measurement).
            Add("BurstType", GsmBurstType.NormalBurst);
            Add("TimeslotLength", GsmTimeSlotLength._157_156_Bits);
            Add("BurstSync", PvT.BurstSyncType.RFAmptd);
            // This threshold and burstThresholdInDB further down are separate entries that share
            // the value -30.0, so changing one leaves the other as it is.
            Add("BurstSearchThreshold", -30.0);
            Add("TimeSlotStateOn", false);
            Add("TimeSlot", 0);
            Add("TSC", 0);
            // With TSC auto-detection on, the TSC value of 0 below is only a default.
            // ManualMethodStateOn is off as well, so the manual method and manual modulation
            // schemes that follow are stored but start unused.
            Add("TSCStateAutoDet", true);
            Add("ManualMethod", GsmManualMethod.TSC);
            Add("ManualMethodStateOn", false);
            Add("ManualModSchemeForNormal", GsmBurstMode.EdgeModeNormalQpsk);
            Add("ManualModSchemeForHsr", GsmBurstMode.EdgeModeHighSymbolRateQpsk);
            // 0.2e-3 s is 200 microseconds. ExtraHeadingCaptureTime below is 0.3e-3 s, which is
            // 300 microseconds.
            Add("DisplayMarginTime", 0.2e-3);
            Add("NoiseFloor", 0.0);
            Add("ExtraHeadingCaptureTime", 0.3e-3);
            // One GSM timeslot: 15/26 ms.
            Add("ExpectedBurstSlotTime", 15.0 / 26.0 * 1e-3);
            Add("FilterShape", PhysicsEnums.RBWType.Gaussian);

            // Mode, limits and mask.
            Add(ListSequencerMac.NameStrings.EPVT.MeasMode, GmskEdgePvT.MeasModeEnum.GMSK);
            Add(ListSequencerMac.NameStrings.EPVT.IsEdgeEvo, false);
            Add(ListSequencerMac.NameStrings.EPVT.IsEdgeEvoOsc, false);
            Add(ListSequencerMac.NameStrings.EPVT.IsEstimatedCarrierPwrMode, false);
            Add(ListSequencerMac.NameStrings.EPVT.SlotMarginTime, 0.0);
            Add(ListSequencerMac.NameStrings.EPVT.LimitTest, true);
            Add(ListSequencerMac.NameStrings.EPVT.LimitMaskType, LimitMaskType.STANDARD);
            Add(ListSequencerMac.NameStrings.EPVT.ModScheme, GsmModSchemeType.Gmsk);
            Add(ListSequencerMac.NameStrings.EPVT.ModSchemeAuto, true);
            Add(ListSequencerMac.NameStrings.EPVT.ModSchemeHsrAuto, true);
            Add(ListSequencerMac.NameStrings.EPVT.PwrCtrlLvlStateAutorange, true);
            Add(ListSequencerMac.NameStrings.EPVT.MaskRefPowerAuto, true);
            Add(ListSequencerMac.NameStrings.EPVT.MaskRefPowerType, GsmMaskRefPowerType.ESTIMATED);
            Add(ListSequencerMac.NameStrings.EPVT.MaskRefPower, 0.0);
            Add(ListSequencerMac.NameStrings.EPVT.MaskRefOffset, 0.0);
            // Each mask starts as three empty arrays with a point count of 0. A caller that fills
            // the lists must update the matching Points entry, because the count is stored
            // separately from the array lengths.
            Add(ListSequencerMac.NameStrings.EPVT.LowerMaskAbsAmpList, new double[0]);
            Add(ListSequencerMac.NameStrings.EPVT.LowerMaskRelAmpList, new double[0]);
            Add(ListSequencerMac.NameStrings.EPVT.LowerMaskTimePointsList, new double[0]);
            Add(ListSequencerMac.NameStrings.EPVT.LowerMaskPoints, 0);
            Add(ListSequencerMac.NameStrings.EPVT.UpperMaskAbsAmpList, new double[0]);
            Add(ListSequencerMac.NameStrings.EPVT.UpperMaskRelAmpList, new double[0]);
            Add(ListSequencerMac.NameStrings.EPVT.UpperMaskTimePointsList, new double[0]);
            Add(ListSequencerMac.NameStrings.EPVT.UpperMaskPoints, 0);

            // Advanced settings.
            Add("Advanced Gsm PVT Time Offsets", (double[])s_DefaultTimeOffsets.Clone());
            // The advanced decimation and sample-rate switches all start off.
            Add("Advanced Gsm PVT Decimate State", false);
            Add("Advanced Gsm PVT Time Offsets Filter Non Decimated Samples", false);
            Add("Advanced Gsm PVT High Sample Rate", false);

            // Demodulator settings handed on to the VSA engine (as the EDGE EVM interface).
            Add("symbolRate", 270833.335);
            // The symbol rate above times these 4 samples per symbol gives 1,083,333.34 samples
            // per second.
            Add("samplesPerSymbol", 4);
            Add("multiCarrierTolerantFilterOnFlag", false);
            Add("useDefaultGrayCodeWords", false);
            Add("ampmCurveFitOrder", 7);
            Add("gatedAnalysisFlag", false);
            Add("codeWordLength", 2);
            Add("slotSyncMode", 0);
            Add("spectralInversionFlag", false);
            Add("manualTscIndex", 0);
            Add("useClientCodeWords", false);
            Add("derivedSpecFlag", false);
            Add("syncMode", 0);
            Add("compensatePolarTimeSkew", false);
            Add("manualSlotIndex", 0);
            Add("manualSymbolDelay", 0);
            Add("onePortNAMode", 0);
            Add("tscSyncMode", 2);
            Add("mAryModemPhaseOffset", 0.0);
            Add("amamCurveFitOrder", 7);
            Add("burstThresholdInDB", -30.0);
            Add("leastSignificantBitFirst", false);
            // This value is a float (1.0f), not a double, so a reader must unbox it as float.
            Add("iqVectorRatio", 1.0f);
            Add("compensateDroop", true);
            Add("demodEdgeSlotFlag", true);
            Add("demodGsmNormalSlotFlag", true);
            Add("demodGsmAccessSlotFlag", false);
            Add("demodGsmSyncSlotFlag", false);
            Add("demodEdgeNb16QamSlotFlag", false);
            Add("demodEdgeNb32QamSlotFlag", false);
            Add("demodEdgeHbQpskSlotFlag", false);
            Add("demodEdgeHb16QamSlotFlag", false);
            Add("demodEdgeHb32QamSlotFlag", false);
            Add("demodOscDLSlotFlag", false);
            Add("highSymbolRateModeFlag", false);
            Add("enableEvoFeatures", false);
            Add("highSymbolRateFilterType", 0);
            Add("autoModFmt_NonTscSync", false);
            Add("burstFormatForNonTsc", 0);
            // Selective sync for TSC sync starts off. Every per-slot select flag under it, and
            // under the non-TSC group below, also starts false.
            Add("SelectiveSyncForTscSyncFlag", false);
            Add("SSyncTsc_selectNb8PskSlotFlag", false);
            Add("SSyncTsc_selectNb16QamSlotFlag", false);
            Add("SSyncTsc_selectNb32QamSlotFlag", false);
            Add("SSyncTsc_selectHbQpskSlotFlag", false);
            Add("SSyncTsc_selectHb16QamSlotFlag", false);
            Add("SSyncTsc_selectHb32QamSlotFlag", false);
            Add("SSyncTsc_selectNbGmskSlotFlag", false);
            Add("SSyncTsc_selectAccessGmskSlotFlag", false);
            Add("SSyncTsc_selectSyncGmskSlotFlag", false);
            Add("SSyncTsc_selectNbOscDLSlotFlag", false);
            Add("SelectiveSyncForNonTscSyncFlag", false);
            Add("SSyncNonTsc_selectNsrGmskFlag", false);
            Add("SSyncNonTsc_selectNsr8PskFlag", false);
            Add("SSyncNonTsc_selectNsr16QamFlag", false);
            Add("SSyncNonTsc_selectNsr32QamFlag", false);
            Add("SSyncNonTsc_selectNsrOscDlFlag", false);
            Add("SSyncNonTsc_selectHsrQpskFlag", false);
            Add("SSyncNonTsc_selectHsr16QamFlag", false);
            Add("SSyncNonTsc_selectHsr32QamFlag", false);
            // This is the last entry. A new key added here must also be read under the exact same
            // name, or its value is never used.
            Add("freqEstMethodInTscSyncBlock", 0);
        }
    }
}
