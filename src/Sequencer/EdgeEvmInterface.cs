/*
 * Keeps the settings for one EDGE EVM step of the list sequencer as named, typed entries held by
 * the GsmCommonMeasInterface base, and exposes each entry as a strongly typed property.
 * DoConstructVariables registers every key with its type and default value. Each property getter
 * then reads that entry through the base indexer and casts its Value, and each setter writes back
 * into the same entry. The properties form three groups: analysis settings, tail-bit strings kept
 * in ordinary fields, and limit and format settings whose keys come from
 * ListSequencerMac.NameStrings.EEVM. Because a property and its Add call share only a key and a
 * type, both must be spelled and typed the same.
 */
using System.ComponentModel;


using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;

using Agilent.SA.MAC;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// One sequencer measurement's parameter surface. State lives in the base class's keyed
    /// entries, not in fields, except for the twelve tail-bit strings. Properties that carry a
    /// Category attribute are grouped under "EdgeEvm Parameters" by a System.ComponentModel-aware
    /// grid. The Limit, burst and modulation properties carry no Category, so a property grid shows
    /// them in its default group.
    /// </summary>
    public class EdgeEvmInterface : GsmCommonMeasInterface
    {
        /// <summary>
        /// The EdgeEvm bit-map value is handed to the base to tag which measurement this interface
        /// describes. The constructor body is empty, so every default comes from
        /// DoConstructVariables rather than from here.
        /// </summary>
        public EdgeEvmInterface() : base(ListSequencerMeasBitMap.EdgeEvm)
        { }

        /// <summary>
        /// Stored as a double with a default of 270833.335. Combined with the default of 4 samples
        /// per symbol, that is about 1083333.34 samples per second. Neither setter checks the other
        /// value, so the two can be set independently to any number.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public double SymbolRate { get { return (double)(this["symbolRate"].Value); } set { this["symbolRate"].Value = value; } }

        /// <summary>
        /// Integer count of samples per symbol, default 4. The setter accepts zero or negative
        /// values without complaint. Any check on this value has to happen wherever it is consumed.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int SamplesPerSymbol { get { return (int)(this["samplesPerSymbol"].Value); } set { this["samplesPerSymbol"].Value = value; }}

        /// <summary>
        /// Returns the bool array stored under the key, cast from Value. The default is a
        /// one-element array holding false. Nothing here ties its length to CodeWordLength, whose
        /// default is 2, so keeping the two consistent is up to the caller.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool[] StateCodeWordBitV { get { return (bool[])(this["stateCodeWordBitV"].Value); } set { this["stateCodeWordBitV"].Value = value; } }

        /// <summary>
        /// Boolean analysis switches like this one all follow the same pattern. Get unboxes Value
        /// as bool, and set stores the new bool under the same key. Their defaults are all false
        /// except CompensateDroop and DemodEdgeNb8PskSlot.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool MultiCarrierTolerantFilterOnFlag { get { return (bool)(this["multiCarrierTolerantFilterOnFlag"].Value); } set { this["multiCarrierTolerantFilterOnFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool UseDefaultGrayCodeWords { get { return (bool)(this["useDefaultGrayCodeWords"].Value); } set { this["useDefaultGrayCodeWords"].Value = value; } }

        /// <summary>
        /// The AM/PM curve-fit order and the AM/AM order further down both default to 7. Both are
        /// plain ints with no range check in the setter.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int AmpmCurveFitOrder { get { return (int)(this["ampmCurveFitOrder"].Value); } set { this["ampmCurveFitOrder"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool GatedAnalysisFlag { get { return (bool)(this["gatedAnalysisFlag"].Value); } set { this["gatedAnalysisFlag"].Value = value; } }

        /// <summary>
        /// Default is 2. It is stored independently of StateCodeWordBitV and of the
        /// UseDefaultGrayCodeWords and UseClientCodeWords switches.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int CodeWordLength { get { return (int)(this["codeWordLength"].Value); } set { this["codeWordLength"].Value = value; } }

        /// <summary>
        /// SlotSyncMode, SyncMode and TscSyncMode are untyped integer selectors. They default to 0,
        /// 0 and 2 respectively. The setters pass any int through, so valid codes are defined
        /// wherever the values are interpreted.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int SlotSyncMode { get { return (int)(this["slotSyncMode"].Value); } set { this["slotSyncMode"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SpectralInversionFlag { get { return (bool)(this["spectralInversionFlag"].Value); } set { this["spectralInversionFlag"].Value = value; } }

        /// <summary>
        /// ManualTscIndex, ManualSlotIndex and ManualSymbolDelay all default to 0. They are plain
        /// ints with no bounds enforced here.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int ManualTscIndex { get { return (int)(this["manualTscIndex"].Value); } set { this["manualTscIndex"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool UseClientCodeWords { get { return (bool)(this["useClientCodeWords"].Value); } set { this["useClientCodeWords"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool DerivedSpecFlag { get { return (bool)(this["derivedSpecFlag"].Value); } set { this["derivedSpecFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public int SyncMode { get { return (int)(this["syncMode"].Value); } set { this["syncMode"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool CompensatePolarTimeSkew { get { return (bool)(this["compensatePolarTimeSkew"].Value); } set { this["compensatePolarTimeSkew"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public int ManualSlotIndex { get { return (int)(this["manualSlotIndex"].Value); } set { this["manualSlotIndex"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public int ManualSymbolDelay { get { return (int)(this["manualSymbolDelay"].Value); } set { this["manualSymbolDelay"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public int OnePortNAMode { get { return (int)(this["onePortNAMode"].Value); } set { this["onePortNAMode"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public int TscSyncMode { get { return (int)(this["tscSyncMode"].Value); } set { this["tscSyncMode"].Value = value; } }

        /// <summary>
        /// Phase offset stored as a double, default 0.0. The getter's double cast matches the
        /// double type argument used when the key is registered.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public double MAryModemPhaseOffset { get { return (double)(this["mAryModemPhaseOffset"].Value); } set { this["mAryModemPhaseOffset"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public int AmamCurveFitOrder { get { return (int)(this["amamCurveFitOrder"].Value); } set { this["amamCurveFitOrder"].Value = value; } }

        /// <summary>
        /// Burst detection threshold in dB, default -30. It is a double, and positive values are
        /// not rejected.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public double BurstThresholdInDB { get { return (double)(this["burstThresholdInDB"].Value); } set { this["burstThresholdInDB"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool LeastSignificantBitFirst { get { return (bool)(this["leastSignificantBitFirst"].Value); } set { this["leastSignificantBitFirst"].Value = value; } }

        /// <summary>
        /// The only float-typed entry. The getter casts Value to float, and the key is registered
        /// with Add&lt;float&gt;. Changing either side alone would make the unboxing cast fail on
        /// read.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public float IqVectorRatio { get { return (float)(this["iqVectorRatio"].Value); } set { this["iqVectorRatio"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool CompensateDroop { get { return (bool)(this["compensateDroop"].Value); } set { this["compensateDroop"].Value = value; } }

        /// <summary>
        /// The keys for the three GSM slot flags end in "Flag" while the property names do not.
        /// Renaming a property must not change the key string, or it will no longer match its Add
        /// call.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodGsmNormalSlot { get { return (bool)(this["demodGsmNormalSlotFlag"].Value); } set { this["demodGsmNormalSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool DemodGsmAccessSlot { get { return (bool)(this["demodGsmAccessSlotFlag"].Value); } set { this["demodGsmAccessSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool DemodGsmSyncSlot { get { return (bool)(this["demodGsmSyncSlotFlag"].Value); } set { this["demodGsmSyncSlotFlag"].Value = value; } }

        /// <summary>
        /// Backed by the key "demodEdgeSlotFlag", not a name containing Nb8Psk. This is the only
        /// demodulation flag registered as true, so by default only narrow-band 8-PSK slots are
        /// enabled.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeNb8PskSlot { get { return ((bool)(this["demodEdgeSlotFlag"].Value)); } set { this["demodEdgeSlotFlag"].Value = value; } }

        /// <summary>
        /// The Nb properties map to narrow-band keys and the Hb ones to wide-band keys, as the
        /// registration comments label them. Each maps one-to-one onto a key of the same stem
        /// ending in "Flag", and each defaults to false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeNb16QamSlot { get { return (bool)(this["demodEdgeNb16QamSlotFlag"].Value); } set { this["demodEdgeNb16QamSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeNb32QamSlot { get { return (bool)(this["demodEdgeNb32QamSlotFlag"].Value); } set { this["demodEdgeNb32QamSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeHbQpskSlot { get { return (bool)(this["demodEdgeHbQpskSlotFlag"].Value); } set { this["demodEdgeHbQpskSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeHb16QamSlot { get { return (bool)(this["demodEdgeHb16QamSlotFlag"].Value); } set { this["demodEdgeHb16QamSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeHb32QamSlot { get { return (bool)(this["demodEdgeHb32QamSlotFlag"].Value); } set { this["demodEdgeHb32QamSlotFlag"].Value = value; } }

        /// <summary>
        /// Flag for the OSC downlink slot type, default false. It sits alongside the other
        /// demodulation flags but uses its own key.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodOscDLSlotFlag { get { return (bool)(this["demodOscDLSlotFlag"].Value); } set { this["demodOscDLSlotFlag"].Value = value; } }

        /// <summary>
        /// HighSymbolRateModeFlag and EnableEvoFeatures are independent booleans, both false by
        /// default. Nothing here turns on the Hb demodulation flags when the high-symbol-rate mode
        /// is set.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool HighSymbolRateModeFlag { get { return (bool)(this["highSymbolRateModeFlag"].Value); } set { this["highSymbolRateModeFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool EnableEvoFeatures { get { return (bool)(this["enableEvoFeatures"].Value); } set { this["enableEvoFeatures"].Value = value; } }

        /// <summary>
        /// The property name differs from its key "highSymbolRateFilterType". The value is an int
        /// filter selector with default 0.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int HsrPulseShapeFilter { get { return (int)(this["highSymbolRateFilterType"].Value); } set { this["highSymbolRateFilterType"].Value = value; } }

        /// <summary>
        /// AutoModFmt_NonTscSync and BurstFormatForNonTsc default to false and 0. The setters do
        /// not link them to each other or to the selective-sync flags.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool AutoModFmt_NonTscSync { get { return (bool)(this["autoModFmt_NonTscSync"].Value); } set { this["autoModFmt_NonTscSync"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public int BurstFormatForNonTsc { get { return (int)(this["burstFormatForNonTsc"].Value); } set { this["burstFormatForNonTsc"].Value = value; } }

        /// <summary>
        /// The master switch for selective TSC sync. The SSyncTsc_select flags below each pick one
        /// slot type: narrow-band 8PSK, 16QAM and 32QAM, wide-band QPSK, 16QAM and 32QAM, the three
        /// GMSK slot kinds, and OSC DL. These keys begin with a capital S, unlike most other keys,
        /// and must be matched exactly. All default to false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool SelectiveSyncForTscSyncFlag { get { return (bool)(this["SelectiveSyncForTscSyncFlag"].Value); } set { this["SelectiveSyncForTscSyncFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb8PskSlotFlag { get { return (bool)(this["SSyncTsc_selectNb8PskSlotFlag"].Value); } set { this["SSyncTsc_selectNb8PskSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb16QamSlotFlag { get { return (bool)(this["SSyncTsc_selectNb16QamSlotFlag"].Value); } set { this["SSyncTsc_selectNb16QamSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb32QamSlotFlag { get { return (bool)(this["SSyncTsc_selectNb32QamSlotFlag"].Value); } set { this["SSyncTsc_selectNb32QamSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHbQpskSlotFlag { get { return (bool)(this["SSyncTsc_selectHbQpskSlotFlag"].Value); } set { this["SSyncTsc_selectHbQpskSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHb16QamSlotFlag { get { return (bool)(this["SSyncTsc_selectHb16QamSlotFlag"].Value); } set { this["SSyncTsc_selectHb16QamSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHb32QamSlotFlag { get { return (bool)(this["SSyncTsc_selectHb32QamSlotFlag"].Value); } set { this["SSyncTsc_selectHb32QamSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNbGmskSlotFlag { get { return (bool)(this["SSyncTsc_selectNbGmskSlotFlag"].Value); } set { this["SSyncTsc_selectNbGmskSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectAccessGmskSlotFlag { get { return (bool)(this["SSyncTsc_selectAccessGmskSlotFlag"].Value); } set { this["SSyncTsc_selectAccessGmskSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectSyncGmskSlotFlag { get { return (bool)(this["SSyncTsc_selectSyncGmskSlotFlag"].Value); } set { this["SSyncTsc_selectSyncGmskSlotFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNbOscDLSlotFlag { get { return (bool)(this["SSyncTsc_selectNbOscDLSlotFlag"].Value); } set { this["SSyncTsc_selectNbOscDLSlotFlag"].Value = value; } }

        /// <summary>
        /// The master switch for selective non-TSC sync. The SSyncNonTsc_select flags below pick
        /// between normal-symbol-rate GMSK, 8PSK, 16QAM, 32QAM and OSC DL, and high-symbol-rate
        /// QPSK, 16QAM and 32QAM. All default to false, and none of them is checked against the TSC
        /// group.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool SelectiveSyncForNonTscSyncFlag { get { return (bool)(this["SelectiveSyncForNonTscSyncFlag"].Value); } set { this["SelectiveSyncForNonTscSyncFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsrGmskFlag { get { return (bool)(this["SSyncNonTsc_selectNsrGmskFlag"].Value); } set { this["SSyncNonTsc_selectNsrGmskFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr8PskFlag { get { return (bool)(this["SSyncNonTsc_selectNsr8PskFlag"].Value); } set { this["SSyncNonTsc_selectNsr8PskFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr16QamFlag { get { return (bool)(this["SSyncNonTsc_selectNsr16QamFlag"].Value); } set { this["SSyncNonTsc_selectNsr16QamFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr32QamFlag { get { return (bool)(this["SSyncNonTsc_selectNsr32QamFlag"].Value); } set { this["SSyncNonTsc_selectNsr32QamFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsrOscDlFlag { get { return (bool)(this["SSyncNonTsc_selectNsrOscDlFlag"].Value); } set { this["SSyncNonTsc_selectNsrOscDlFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsrQpskFlag { get { return (bool)(this["SSyncNonTsc_selectHsrQpskFlag"].Value); } set { this["SSyncNonTsc_selectHsrQpskFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsr16QamFlag { get { return (bool)(this["SSyncNonTsc_selectHsr16QamFlag"].Value); } set { this["SSyncNonTsc_selectHsr16QamFlag"].Value = value; } }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsr32QamFlag { get { return (bool)(this["SSyncNonTsc_selectHsr32QamFlag"].Value); } set { this["SSyncNonTsc_selectHsr32QamFlag"].Value = value; } }

        /// <summary>
        /// An int selector whose codes are documented where the key is registered. The setter does
        /// not restrict the value to those codes.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int FreqEstMethodInTscSyncBlock { get { return (int)(this["freqEstMethodInTscSyncBlock"].Value); } set { this["freqEstMethodInTscSyncBlock"].Value = value; } }

        /// <summary>
        /// The twelve tail-bit properties that follow differ from the rest of the class. They read
        /// and write member fields directly instead of keyed entries. As a result they get no
        /// default from DoConstructVariables and do not travel with the base class's named values.
        /// There is a pair, _1 and _2, for each of narrow-band 8PSK, 16QAM and 32QAM and wide-band
        /// QPSK, 16QAM and 32QAM.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public string TailBitsNB8PSK_1 { get { return m_tailBitsStr_NB8PSK_1; } set { m_tailBitsStr_NB8PSK_1 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB8PSK_2 { get { return m_tailBitsStr_NB8PSK_2; } set { m_tailBitsStr_NB8PSK_2 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB16QAM_1 { get { return m_tailBitsStr_NB16QAM_1; } set { m_tailBitsStr_NB16QAM_1 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB16QAM_2 { get { return m_tailBitsStr_NB16QAM_2; } set { m_tailBitsStr_NB16QAM_2 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB32QAM_1 { get { return m_tailBitsStr_NB32QAM_1; } set { m_tailBitsStr_NB32QAM_1 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB32QAM_2 { get { return m_tailBitsStr_NB32QAM_2; } set { m_tailBitsStr_NB32QAM_2 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHBQPSK_1 { get { return m_tailBitsStr_HBQPSK_1; } set { m_tailBitsStr_HBQPSK_1 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHBQPSK_2 { get { return m_tailBitsStr_HBQPSK_2; } set { m_tailBitsStr_HBQPSK_2 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHB16QAM_1 { get { return m_tailBitsStr_HB16QAM_1; } set { m_tailBitsStr_HB16QAM_1 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHB16QAM_2 { get { return m_tailBitsStr_HB16QAM_2; } set { m_tailBitsStr_HB16QAM_2 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHB32QAM_1 { get { return m_tailBitsStr_HB32QAM_1; } set { m_tailBitsStr_HB32QAM_1 = value; } }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHB32QAM_2 { get { return m_tailBitsStr_HB32QAM_2; } set { m_tailBitsStr_HB32QAM_2 = value; } }

        /// <summary>
        /// Limit-test switch, registered as false, followed by the numeric limits. All these keys
        /// are shared constants from NameStrings.EEVM rather than literals. Every limit is
        /// registered with a default of 0, so a limit that is never set stays at zero.
        /// </summary>
        public bool LimitTest { get { return (bool)(this[ListSequencerMac.NameStrings.EEVM.LimitTest].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitTest].Value = value; } }
        /// <summary>
        /// RMS EVM limits for the base default modulation, split by BTS or MS and by normal or
        /// extreme conditions. That gives four values, each a double read and written through its
        /// EEVM key.
        /// </summary>
        public double LimitEvmRmsBtsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormal].Value = value; } }
        public double LimitEvmRmsBtsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtreme].Value = value; } }
        public double LimitEvmRmsMsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormal].Value = value; } }
        public double LimitEvmRmsMsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtreme].Value = value; } }

        /// <summary>
        /// RMS EVM limits for normal-symbol-rate 16QAM and 32QAM. That is 2 modulations × BTS/MS ×
        /// normal/extreme, for eight properties, all defaulting to 0.
        /// </summary>
        public double LimitEvmRmsBtsNormalNsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalNsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalNsrQam16].Value = value; } }
        public double LimitEvmRmsBtsNormalNsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalNsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalNsrQam32].Value = value; } }
        public double LimitEvmRmsBtsExtremeNsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeNsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeNsrQam16].Value = value; } }
        public double LimitEvmRmsBtsExtremeNsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeNsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeNsrQam32].Value = value; } }
        public double LimitEvmRmsMsNormalNsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam16].Value = value; } }
        public double LimitEvmRmsMsNormalNsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam32].Value = value; } }
        public double LimitEvmRmsMsExtremeNsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam16].Value = value; } }
        public double LimitEvmRmsMsExtremeNsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam32].Value = value; } }

        /// <summary>
        /// RMS EVM limits for high-symbol-rate QPSK, 16QAM and 32QAM. That is 3 modulations ×
        /// BTS/MS × normal/extreme, for twelve properties, all defaulting to 0.
        /// </summary>
        public double LimitEvmRmsBtsNormalHsrQpsk { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQpsk].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQpsk].Value = value; } }
        public double LimitEvmRmsBtsNormalHsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQam16].Value = value; } }
        public double LimitEvmRmsBtsNormalHsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQam32].Value = value; } }
        public double LimitEvmRmsBtsExtremeHsrQpsk { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQpsk].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQpsk].Value = value; } }
        public double LimitEvmRmsBtsExtremeHsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQam16].Value = value; } }
        public double LimitEvmRmsBtsExtremeHsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQam32].Value = value; } }
        public double LimitEvmRmsMsNormalHsrQpsk { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQpsk].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQpsk].Value = value; } }
        public double LimitEvmRmsMsNormalHsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam16].Value = value; } }
        public double LimitEvmRmsMsNormalHsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam32].Value = value; } }
        public double LimitEvmRmsMsExtremeHsrQpsk { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQpsk].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQpsk].Value = value; } }
        public double LimitEvmRmsMsExtremeHsrQam16 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam16].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam16].Value = value; } }
        public double LimitEvmRmsMsExtremeHsrQam32 { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam32].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam32].Value = value; } }
        
        /// <summary>
        /// Peak EVM limits, one for each combination of BTS or MS and normal or extreme. There is
        /// no per-modulation variant here, unlike the RMS limits.
        /// </summary>
        public double LimitEvmPeakBtsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakBtsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakBtsNormal].Value = value; } }
        public double LimitEvmPeakBtsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakBtsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakBtsExtreme].Value = value; } }
        public double LimitEvmPeakMsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsNormal].Value = value; } }
        public double LimitEvmPeakMsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsExtreme].Value = value; } }

        /// <summary>
        /// 95th-percentile EVM limits, using the same four BTS/MS × normal/extreme slots as the
        /// peak limits. All default to 0.
        /// </summary>
        public double LimitEvm95percentBtsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentBtsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentBtsNormal].Value = value; } }
        public double LimitEvm95percentBtsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentBtsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentBtsExtreme].Value = value; } }
        public double LimitEvm95percentMsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsNormal].Value = value; } }
        public double LimitEvm95percentMsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsExtreme].Value = value; } }

        /// <summary>
        /// IQ offset limits for the same four combinations. They are stored as doubles with no sign
        /// or range check.
        /// </summary>
        public double LimitIqOffsetBtsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetBtsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetBtsNormal].Value = value; } }
        public double LimitIqOffsetBtsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetBtsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetBtsExtreme].Value = value; } }
        public double LimitIqOffsetMsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsNormal].Value = value; } }
        public double LimitIqOffsetMsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsExtreme].Value = value; } }

        /// <summary>
        /// Frequency-error limits. The BTS side has separate Micro and Pico values for both normal
        /// and extreme conditions, giving six values, while the MS side has only two.
        /// </summary>
        public double LimitFreqErrBtsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsNormal].Value = value; } }
        public double LimitFreqErrBtsMicroNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsMicroNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsMicroNormal].Value = value; } }
        public double LimitFreqErrBtsPicoNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsPicoNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsPicoNormal].Value = value; } }
        public double LimitFreqErrBtsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsExtreme].Value = value; } }
        public double LimitFreqErrBtsMicroExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsMicroExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsMicroExtreme].Value = value; } }
        public double LimitFreqErrBtsPicoExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsPicoExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsPicoExtreme].Value = value; } }
        public double LimitFreqErrMsNormal { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsNormal].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsNormal].Value = value; } }
        public double LimitFreqErrMsExtreme { get { return (double)(this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsExtreme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsExtreme].Value = value; } }

        /// <summary>
        /// The property names drop the "Limit" prefix their keys carry: BurstType reads
        /// LimitBurstType, ModScheme reads LimitModScheme, and so on. The integer codes are noted
        /// at their registration.
        /// </summary>
        public int BurstType { get { return (int)(this[ListSequencerMac.NameStrings.EEVM.LimitBurstType].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitBurstType].Value = value; } }
        public int ModScheme { get { return (int)(this[ListSequencerMac.NameStrings.EEVM.LimitModScheme].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitModScheme].Value = value; } }
        /// <summary>
        /// The auto-detection flags for the normal-rate and high-rate modulation schemes default to
        /// false. They are stored separately from the ModScheme and ModSchemeHsr integers they sit
        /// beside.
        /// </summary>
        public bool ModSchemeAuto { get { return (bool)(this[ListSequencerMac.NameStrings.EEVM.LimitModSchemeAuto].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitModSchemeAuto].Value = value; } }
        public int ModSchemeHsr { get { return (int)(this[ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsr].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsr].Value = value; } }
        public bool ModSchemeHsrAuto { get { return (bool)(this[ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsrAuto].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsrAuto].Value = value; } }
        /// <summary>
        /// The ManualMethod, SresModSchemeNum and TestCondition integers are read and written
        /// as-is. Their defaults are 1, 0 and 0.
        /// </summary>
        public int ManualMethod { get { return (int)(this[ListSequencerMac.NameStrings.EEVM.LimitManualMethod].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitManualMethod].Value = value; } }
        public int SresModSchemeNum { get { return (int)(this[ListSequencerMac.NameStrings.EEVM.LimitSresModSchemeNum].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitSresModSchemeNum].Value = value; } }
        public int TestCondition { get { return (int)(this[ListSequencerMac.NameStrings.EEVM.LimitTestCondition].Value); } set { this[ListSequencerMac.NameStrings.EEVM.LimitTestCondition].Value = value; } }

        #region engine-facing code

        /// <summary>
        /// Registers every keyed entry this class reads, each with a type argument and a default.
        /// The type argument for each key equals the cast used by its getter: double, int, bool,
        /// float or bool[]. A new property needs a matching Add here with the same key and type, or
        /// its getter's unboxing cast will fail. The tail-bit strings are the only properties with
        /// no entry here.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // Defaults held in locals before being passed to Add. The symbol rate and samples per
            // symbol give about 1083333.34 samples per second. The burst threshold is -30 dB and
            // both curve-fit orders are 7.
            double symbolRate = 270833.335;
            int samplesPerSymbol = 4;
            double burstThresholdInDB = -30;
            int ampmCurveFitOrder = 7;
            int amamCurveFitOrder = 7;
            // A one-element array whose single element is false. This is what StateCodeWordBitV
            // returns until it is replaced.
            bool[] stateCodeWordBitV = new bool[1];

            //Diag mode parameters
            this.Add<double>("symbolRate", symbolRate);
            // Registration order here does not follow property declaration order. Lookups go by
            // key, so only the key text and type need to line up with the properties.
            this.Add<int>("samplesPerSymbol", samplesPerSymbol);
            this.Add<bool[]>("stateCodeWordBitV", stateCodeWordBitV);
            this.Add<bool>("multiCarrierTolerantFilterOnFlag", false);
            this.Add<bool>("useDefaultGrayCodeWords", false);
            this.Add<int>("ampmCurveFitOrder", ampmCurveFitOrder);
            this.Add<bool>("gatedAnalysisFlag", false);
            this.Add<int>("codeWordLength", 2);
            this.Add<int>("slotSyncMode", 0);
            this.Add<bool>("spectralInversionFlag", false);
            this.Add<int>("manualTscIndex", 0);
            this.Add<bool>("useClientCodeWords", false);
            this.Add<bool>("derivedSpecFlag", false);
            this.Add<int>("syncMode", 0);
            this.Add<bool>("compensatePolarTimeSkew", false);
            this.Add<int>("manualSlotIndex", 0);
            this.Add<int>("manualSymbolDelay", 0);
            this.Add<int>("onePortNAMode", 0);
            this.Add<int>("tscSyncMode", 2);
            this.Add<double>("mAryModemPhaseOffset", 0.0);
            this.Add<int>("amamCurveFitOrder", amamCurveFitOrder);
            this.Add<double>("burstThresholdInDB", burstThresholdInDB);
            this.Add<bool>("leastSignificantBitFirst", false);
            // The integer literal 1 converts to 1.0f because the type argument is float. That
            // keeps the stored value consistent with the float cast in IqVectorRatio.
            this.Add<float>("iqVectorRatio", 1);
            // Along with demodEdgeSlotFlag, this is one of only two analysis booleans registered
            // as true. Every other flag in this block starts as false.
            this.Add<bool>("compensateDroop", true);

            // demodEdgeSlotFlag == demodNb8PskSlotFlag, slot in MPSK Narrow band
            //This parameter to enable demodulation of 8-PSK normal slot in narrow band
            this.Add<bool>("demodEdgeSlotFlag", true); 
            // Every slot flag after demodEdgeSlotFlag starts false. By default, then, narrow-band
            // 8-PSK is the only slot kind selected for demodulation.
            this.Add<bool>("demodEdgeNb16QamSlotFlag", false);  // NPSK Narrow band
            this.Add<bool>("demodEdgeNb32QamSlotFlag", false);  // NPSK Narrow band
            this.Add<bool>("demodEdgeHbQpskSlotFlag", false);   //NPSK Wide band
            this.Add<bool>("demodEdgeHb16QamSlotFlag", false);  // NPSK Wide band
            this.Add<bool>("demodEdgeHb32QamSlotFlag", false);  // NPSK Wide band
            this.Add<bool>("demodOscDLSlotFlag", false); // OSCDL
            this.Add<bool>("demodGsmNormalSlotFlag", false); // NGMSK 
            this.Add<bool>("demodGsmAccessSlotFlag", false); // AGMSK
            this.Add<bool>("demodGsmSyncSlotFlag", false); // SGMSK
            // The high-symbol-rate mode, the filter type selector and the non-TSC format settings
            // all start off or at 0.
            this.Add<bool>("highSymbolRateModeFlag", false);
            this.Add<bool>("enableEvoFeatures", false);
            this.Add<int>("highSymbolRateFilterType", 0);
            this.Add<bool>("autoModFmt_NonTscSync", false);
            this.Add<int>("burstFormatForNonTsc", 0);
            // Both selective-sync master switches and all their per-slot select flags are
            // registered as false. With these defaults, no slot subset is selected for either sync
            // path.
            this.Add<bool>("SelectiveSyncForTscSyncFlag", false);
            this.Add<bool>("SSyncTsc_selectNb8PskSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectNb16QamSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectNb32QamSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectHbQpskSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectHb16QamSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectHb32QamSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectNbGmskSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectAccessGmskSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectSyncGmskSlotFlag", false);
            this.Add<bool>("SSyncTsc_selectNbOscDLSlotFlag", false);
            this.Add<bool>("SelectiveSyncForNonTscSyncFlag", false);
            this.Add<bool>("SSyncNonTsc_selectNsrGmskFlag", false);
            this.Add<bool>("SSyncNonTsc_selectNsr8PskFlag", false);
            this.Add<bool>("SSyncNonTsc_selectNsr16QamFlag", false);
            this.Add<bool>("SSyncNonTsc_selectNsr32QamFlag", false);
            this.Add<bool>("SSyncNonTsc_selectNsrOscDlFlag", false);
            this.Add<bool>("SSyncNonTsc_selectHsrQpskFlag", false);
            this.Add<bool>("SSyncNonTsc_selectHsr16QamFlag", false);
            this.Add<bool>("SSyncNonTsc_selectHsr32QamFlag", false);
            this.Add<int>("freqEstMethodInTscSyncBlock", 0); // 0: 2H method(default) 1: 1H method


            // MAC
            this.Add<bool>(ListSequencerMac.NameStrings.EEVM.LimitTest, false);
            // Limit values from here on start at 0. All BTS limits are registered before all MS
            // limits, which differs from the order the properties are declared in.
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtreme, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalNsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalNsrQam32, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeNsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeNsrQam32, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQpsk, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsNormalHsrQam32, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQpsk, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsBtsExtremeHsrQam32, 0);

            // Peak and 95th-percentile BTS limits, registered alongside the RMS limits with the
            // same zero default.
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmPeakBtsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmPeakBtsExtreme, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvm95percentBtsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvm95percentBtsExtreme, 0);

            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitIqOffsetBtsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitIqOffsetBtsExtreme, 0);

            // The six BTS frequency-error limits, including the Micro and Pico variants. All start
            // at 0.
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsMicroNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsPicoNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsExtreme, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsMicroExtreme, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrBtsPicoExtreme, 0);
            
            // The MS limit set mirrors the BTS RMS, peak, 95th-percentile and IQ offset groups. It
            // has no Micro or Pico frequency-error variants.
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtreme, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalNsrQam32, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeNsrQam32, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQpsk, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsNormalHsrQam32, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQpsk, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam16, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmRmsMsExtremeHsrQam32, 0);

            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvmPeakMsExtreme, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitEvm95percentMsExtreme, 0);

            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitIqOffsetMsExtreme, 0);
            
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsNormal, 0);
            this.Add<double>(ListSequencerMac.NameStrings.EEVM.LimitFreqErrMsExtreme, 0);

            this.Add<int>(ListSequencerMac.NameStrings.EEVM.LimitBurstType, 1);  // 1: Normal 2: Access 3: Sync (GSM only)
            this.Add<int>(ListSequencerMac.NameStrings.EEVM.LimitModScheme, 1);  // GSM 1: GMSK, EDGE 0: 8PSK 1: 16QAM 2: 32QAM
            this.Add<bool>(ListSequencerMac.NameStrings.EEVM.LimitModSchemeAuto, false);  // EDGE only
            this.Add<int>(ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsr, 1);  // GSM 1: GMSK, EDGE 0: QPSK 1: 16QAM 2: 32QAM
            this.Add<bool>(ListSequencerMac.NameStrings.EEVM.LimitModSchemeHsrAuto, false);  // EDGE only
            this.Add<int>(ListSequencerMac.NameStrings.EEVM.LimitManualMethod, 1); // 1 Static
            // Starts at 0. No code comment documents its codes, and the ModSchemeNum property
            // passes any int through.
            this.Add<int>(ListSequencerMac.NameStrings.EEVM.LimitSresModSchemeNum, 0);
            this.Add<int>(ListSequencerMac.NameStrings.EEVM.LimitTestCondition, 0); // 0 Normal
        }
        #endregion
    }
}
