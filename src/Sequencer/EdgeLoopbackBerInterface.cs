/*
 * Exposes the settings of an EDGE loopback bit-error-rate measurement for the list sequencer as
 * typed properties over a keyed parameter store inherited from GsmCommonMeasInterface. The
 * constructor passes the standard "EDGE" and the LoopbackBER entry of ListSequencerMeasBitMap to
 * the base, and DoConstructVariables registers each store key with a type and a default value.
 * Nearly every property reads and writes one registered entry by its string key and casts the
 * stored object back to the declared type. The key spelling and the registered type must therefore
 * agree with the accessor. The tail-bit string properties are the exception: they keep their
 * values in fields and never touch the store.
 */
namespace Agilent.SA.MAC.Sequencer
{
    using Agilent.SA.Types;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Each store-backed property is a thin typed view. The getter casts or unboxes
    /// base[key].Value, and the setter writes the value back under the same key. A value written
    /// through the setter therefore reads back through the getter as long as the entry keeps the
    /// declared type. The Category attributes group the properties in a property grid; the three
    /// advanced LBER display settings carry no Category.
    /// </summary>
    public class EdgeLoopbackBerInterface : GsmCommonMeasInterface
    {
        /// <summary>
        /// The constructor only identifies the measurement to the base and sets no parameters.
        /// Every default a caller sees comes from the Add calls in DoConstructVariables.
        /// </summary>
        public EdgeLoopbackBerInterface() : base("EDGE", ListSequencerMeasBitMap.LoopbackBER)
        {
        }

        /// <summary>
        /// This is the first of four pattern slots, keyed bitPatternID1 to bitPatternID4. Each is
        /// registered with null as its initial value, so the getter can return null until a pattern
        /// is assigned. Casting null to bool[] succeeds, so the null reaches the caller rather than
        /// raising an exception; check for it before reading Length or indexing.
        /// </summary>
        [Category("Edge LBER Bebop Handler Parameters")]
        public bool[] BitPatternID1
        {
            get
            {
                return (bool[]) base["bitPatternID1"].Value;
            }
            set
            {
                base["bitPatternID1"].Value = value;
            }
        }

        /// <summary>
        /// Second pattern slot, key bitPatternID2. It has the same null initial value and the same
        /// null handling as BitPatternID1.
        /// </summary>
        [Category("Edge LBER Bebop Handler Parameters")]
        public bool[] BitPatternID2
        {
            get
            {
                return (bool[]) base["bitPatternID2"].Value;
            }
            set
            {
                base["bitPatternID2"].Value = value;
            }
        }

        /// <summary>
        /// Third pattern slot, key bitPatternID3, which also starts from null.
        /// </summary>
        [Category("Edge LBER Bebop Handler Parameters")]
        public bool[] BitPatternID3
        {
            get
            {
                return (bool[]) base["bitPatternID3"].Value;
            }
            set
            {
                base["bitPatternID3"].Value = value;
            }
        }

        /// <summary>
        /// Fourth pattern slot, key bitPatternID4, which also starts from null.
        /// </summary>
        [Category("Edge LBER Bebop Handler Parameters")]
        public bool[] BitPatternID4
        {
            get
            {
                return (bool[]) base["bitPatternID4"].Value;
            }
            set
            {
                base["bitPatternID4"].Value = value;
            }
        }

        /// <summary>
        /// Registered as int with a default of 2. The (int) unbox in the getter requires the entry
        /// to hold a boxed int exactly. A boxed long or short stored under this key would throw
        /// InvalidCastException, so write it through this setter or as an int.
        /// </summary>
        [Category("Edge LBER Bebop Handler Parameters")]
        public int LoopbackMode
        {
            get
            {
                return (int) base["loopbackMode"].Value;
            }
            set
            {
                base["loopbackMode"].Value = value;
            }
        }

        /// <summary>
        /// The key "MCSNumber" starts with capitals, unlike the camel-case keys around it. Keep the
        /// spelling identical to the Add call in DoConstructVariables, otherwise the getter and
        /// setter would look up a name that was never registered. Default 0.
        /// </summary>
        [Category("Edge LBER Bebop Handler Parameters")]
        public int MCSNumber
        {
            get
            {
                return (int) base["MCSNumber"].Value;
            }
            set
            {
                base["MCSNumber"].Value = value;
            }
        }

        /// <summary>
        /// Uses a spaced, descriptive key rather than a camel-case one, and has no Category
        /// attribute, so a property grid shows it outside the LBER and EdgeEvm groups. Default
        /// false.
        /// </summary>
        public bool ShowDiscardBits
        {
            get
            {
                return (bool) base["Advanced Edge LBER Show Discard bits"].Value;
            }
            set
            {
                base["Advanced Edge LBER Show Discard bits"].Value = value;
            }
        }

        /// <summary>
        /// Same style as ShowDiscardBits: a spaced key, no Category, and a default of false.
        /// </summary>
        public bool ShowMatchedPatternID
        {
            get
            {
                return (bool) base["Advanced GSM or EDGE LBER Show Matched Pattern ID"].Value;
            }
            set
            {
                base["Advanced GSM or EDGE LBER Show Matched Pattern ID"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false, registered alongside burstFormatForNonTsc.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool AutoModFmt_NonTscSync
        {
            get
            {
                return (bool) base["autoModFmt_NonTscSync"].Value;
            }
            set
            {
                base["autoModFmt_NonTscSync"].Value = value;
            }
        }

        /// <summary>
        /// Reads the amamCurveFitOrder entry. The AM/PM order lives in a separate entry, so setting
        /// this property leaves AmpmCurveFitOrder at its own value.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int AmamCurveFitOrder
        {
            get
            {
                return (int) base["amamCurveFitOrder"].Value;
            }
            set
            {
                base["amamCurveFitOrder"].Value = value;
            }
        }

        /// <summary>
        /// Independent of AmamCurveFitOrder; the two share a default but not storage.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int AmpmCurveFitOrder
        {
            get
            {
                return (int) base["ampmCurveFitOrder"].Value;
            }
            set
            {
                base["ampmCurveFitOrder"].Value = value;
            }
        }

        /// <summary>
        /// Stored as double with a default of -30.0. The setter always stores a double, which keeps
        /// the (double) unbox in the getter valid.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public double BurstThresholdInDB
        {
            get
            {
                return (double) base["burstThresholdInDB"].Value;
            }
            set
            {
                base["burstThresholdInDB"].Value = value;
            }
        }

        /// <summary>
        /// Int entry with a default of 0.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int BurstFormatForNonTsc
        {
            get
            {
                return (int) base["burstFormatForNonTsc"].Value;
            }
            set
            {
                base["burstFormatForNonTsc"].Value = value;
            }
        }

        /// <summary>
        /// Default 2. This class does not check it against StateCodeWordBitV or UseClientCodeWords,
        /// so any agreement between them is up to the caller.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int CodeWordLength
        {
            get
            {
                return (int) base["codeWordLength"].Value;
            }
            set
            {
                base["codeWordLength"].Value = value;
            }
        }

        /// <summary>
        /// Only two boolean entries default to true: this one and demodEdgeSlotFlag, which sits
        /// behind DemodEdgeNb8PskSlot.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool CompensateDroop
        {
            get
            {
                return (bool) base["compensateDroop"].Value;
            }
            set
            {
                base["compensateDroop"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool CompensatePolarTimeSkew
        {
            get
            {
                return (bool) base["compensatePolarTimeSkew"].Value;
            }
            set
            {
                base["compensatePolarTimeSkew"].Value = value;
            }
        }

        /// <summary>
        /// The demod slot properties drop the Flag suffix that their keys carry. This one maps to
        /// demodEdgeHb16QamSlotFlag; search by key when tracing where the value is used.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeHb16QamSlot
        {
            get
            {
                return (bool) base["demodEdgeHb16QamSlotFlag"].Value;
            }
            set
            {
                base["demodEdgeHb16QamSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodEdgeHb32QamSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeHb32QamSlot
        {
            get
            {
                return (bool) base["demodEdgeHb32QamSlotFlag"].Value;
            }
            set
            {
                base["demodEdgeHb32QamSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodEdgeHbQpskSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeHbQpskSlot
        {
            get
            {
                return (bool) base["demodEdgeHbQpskSlotFlag"].Value;
            }
            set
            {
                base["demodEdgeHbQpskSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodEdgeNb16QamSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeNb16QamSlot
        {
            get
            {
                return (bool) base["demodEdgeNb16QamSlotFlag"].Value;
            }
            set
            {
                base["demodEdgeNb16QamSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodEdgeNb32QamSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeNb32QamSlot
        {
            get
            {
                return (bool) base["demodEdgeNb32QamSlotFlag"].Value;
            }
            set
            {
                base["demodEdgeNb32QamSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodEdgeSlotFlag, whose name contains no 8Psk. Of all the demod slot
        /// entries, only this one defaults to true.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodEdgeNb8PskSlot
        {
            get
            {
                return (bool) base["demodEdgeSlotFlag"].Value;
            }
            set
            {
                base["demodEdgeSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodGsmAccessSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodGsmAccessSlot
        {
            get
            {
                return (bool) base["demodGsmAccessSlotFlag"].Value;
            }
            set
            {
                base["demodGsmAccessSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodGsmNormalSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodGsmNormalSlot
        {
            get
            {
                return (bool) base["demodGsmNormalSlotFlag"].Value;
            }
            set
            {
                base["demodGsmNormalSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Maps to key demodGsmSyncSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodGsmSyncSlot
        {
            get
            {
                return (bool) base["demodGsmSyncSlotFlag"].Value;
            }
            set
            {
                base["demodGsmSyncSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Unlike the other demod slot properties, this one keeps the Flag suffix in its property
        /// name. It maps to demodOscDLSlotFlag, default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DemodOscDLSlotFlag
        {
            get
            {
                return (bool) base["demodOscDLSlotFlag"].Value;
            }
            set
            {
                base["demodOscDLSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool DerivedSpecFlag
        {
            get
            {
                return (bool) base["derivedSpecFlag"].Value;
            }
            set
            {
                base["derivedSpecFlag"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool EnableEvoFeatures
        {
            get
            {
                return (bool) base["enableEvoFeatures"].Value;
            }
            set
            {
                base["enableEvoFeatures"].Value = value;
            }
        }

        /// <summary>
        /// Int entry with a default of 0. No range is checked here.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int FreqEstMethodInTscSyncBlock
        {
            get
            {
                return (int) base["freqEstMethodInTscSyncBlock"].Value;
            }
            set
            {
                base["freqEstMethodInTscSyncBlock"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool GatedAnalysisFlag
        {
            get
            {
                return (bool) base["gatedAnalysisFlag"].Value;
            }
            set
            {
                base["gatedAnalysisFlag"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false. It is stored independently of
        /// HsrPulseShapeFilter, and this class does not link the two.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool HighSymbolRateModeFlag
        {
            get
            {
                return (bool) base["highSymbolRateModeFlag"].Value;
            }
            set
            {
                base["highSymbolRateModeFlag"].Value = value;
            }
        }

        /// <summary>
        /// The property name differs from its key, highSymbolRateFilterType, so search for the key
        /// rather than the property name when tracing its use. Default 0.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int HsrPulseShapeFilter
        {
            get
            {
                return (int) base["highSymbolRateFilterType"].Value;
            }
            set
            {
                base["highSymbolRateFilterType"].Value = value;
            }
        }

        /// <summary>
        /// This is the only float entry: it is registered with Add&lt;float&gt; and 1f, and the
        /// getter unboxes with (float). Registering it as Add&lt;double&gt;(..., 1.0) would make
        /// this getter throw InvalidCastException, because unboxing requires the exact stored type.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public float IqVectorRatio
        {
            get
            {
                return (float) base["iqVectorRatio"].Value;
            }
            set
            {
                base["iqVectorRatio"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool LeastSignificantBitFirst
        {
            get
            {
                return (bool) base["leastSignificantBitFirst"].Value;
            }
            set
            {
                base["leastSignificantBitFirst"].Value = value;
            }
        }

        /// <summary>
        /// ManualSlotIndex, ManualSymbolDelay and ManualTscIndex all default to 0. Each is passed
        /// through without a range check, so out-of-range values are stored as given.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int ManualSlotIndex
        {
            get
            {
                return (int) base["manualSlotIndex"].Value;
            }
            set
            {
                base["manualSlotIndex"].Value = value;
            }
        }

        /// <summary>
        /// Int entry with a default of 0, with no bounds applied here.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int ManualSymbolDelay
        {
            get
            {
                return (int) base["manualSymbolDelay"].Value;
            }
            set
            {
                base["manualSymbolDelay"].Value = value;
            }
        }

        /// <summary>
        /// Int entry with a default of 0, with no bounds applied here.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int ManualTscIndex
        {
            get
            {
                return (int) base["manualTscIndex"].Value;
            }
            set
            {
                base["manualTscIndex"].Value = value;
            }
        }

        /// <summary>
        /// Int entry with a default of 0.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int OnePortNAMode
        {
            get
            {
                return (int) base["onePortNAMode"].Value;
            }
            set
            {
                base["onePortNAMode"].Value = value;
            }
        }

        /// <summary>
        /// Defaults to 2, while syncMode and slotSyncMode default to 0. The three are independent
        /// entries.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int TscSyncMode
        {
            get
            {
                return (int) base["tscSyncMode"].Value;
            }
            set
            {
                base["tscSyncMode"].Value = value;
            }
        }

        /// <summary>
        /// Default 4. With the default SymbolRate of 270833.335, this gives 4 × 270833.335 ≈
        /// 1,083,333.34 samples per second, which is not the registered samplingFrequency of
        /// 2,500,000.0. This class derives neither value from the other, so changing
        /// SamplesPerSymbol or SymbolRate leaves samplingFrequency as it was.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int SamplesPerSymbol
        {
            get
            {
                return (int) base["samplesPerSymbol"].Value;
            }
            set
            {
                base["samplesPerSymbol"].Value = value;
            }
        }

        /// <summary>
        /// Pairs by name with the eight SSyncNonTsc_select* entries. This class stores each of them
        /// independently and enforces no relation between them. Default false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool SelectiveSyncForNonTscSyncFlag
        {
            get
            {
                return (bool) base["SelectiveSyncForNonTscSyncFlag"].Value;
            }
            set
            {
                base["SelectiveSyncForNonTscSyncFlag"].Value = value;
            }
        }

        /// <summary>
        /// Pairs by name with the ten SSyncTsc_select* entries, each stored on its own. Default
        /// false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool SelectiveSyncForTscSyncFlag
        {
            get
            {
                return (bool) base["SelectiveSyncForTscSyncFlag"].Value;
            }
            set
            {
                base["SelectiveSyncForTscSyncFlag"].Value = value;
            }
        }

        /// <summary>
        /// Stored as double with a default of 270833.335. Assigning an int-typed value through the
        /// setter still boxes a double, because the property type converts it first.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public double SymbolRate
        {
            get
            {
                return (double) base["symbolRate"].Value;
            }
            set
            {
                base["symbolRate"].Value = value;
            }
        }

        /// <summary>
        /// Int entry with a default of 0.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int SyncMode
        {
            get
            {
                return (int) base["syncMode"].Value;
            }
            set
            {
                base["syncMode"].Value = value;
            }
        }

        /// <summary>
        /// Int entry with a default of 0.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public int SlotSyncMode
        {
            get
            {
                return (int) base["slotSyncMode"].Value;
            }
            set
            {
                base["slotSyncMode"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool SpectralInversionFlag
        {
            get
            {
                return (bool) base["spectralInversionFlag"].Value;
            }
            set
            {
                base["spectralInversionFlag"].Value = value;
            }
        }

        /// <summary>
        /// The SSyncNonTsc_* properties use their keys verbatim as property names, including the
        /// capital S and the underscore. All eight default to false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsr16QamFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectHsr16QamFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectHsr16QamFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsr32QamFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectHsr32QamFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectHsr32QamFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectHsrQpskFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectHsrQpskFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectHsrQpskFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr16QamFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectNsr16QamFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectNsr16QamFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr32QamFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectNsr32QamFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectNsr32QamFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsr8PskFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectNsr8PskFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectNsr8PskFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsrGmskFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectNsrGmskFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectNsrGmskFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncNonTsc_selectNsrOscDlFlag
        {
            get
            {
                return (bool) base["SSyncNonTsc_selectNsrOscDlFlag"].Value;
            }
            set
            {
                base["SSyncNonTsc_selectNsrOscDlFlag"].Value = value;
            }
        }

        /// <summary>
        /// The ten SSyncTsc_* properties also mirror their keys exactly, and all of them default to
        /// false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectAccessGmskSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectAccessGmskSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectAccessGmskSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHb16QamSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectHb16QamSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectHb16QamSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHb32QamSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectHb32QamSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectHb32QamSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectHbQpskSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectHbQpskSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectHbQpskSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb16QamSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectNb16QamSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectNb16QamSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb32QamSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectNb32QamSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectNb32QamSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNb8PskSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectNb8PskSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectNb8PskSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNbGmskSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectNbGmskSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectNbGmskSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectNbOscDLSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectNbOscDLSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectNbOscDLSlotFlag"].Value = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public bool SSyncTsc_selectSyncGmskSlotFlag
        {
            get
            {
                return (bool) base["SSyncTsc_selectSyncGmskSlotFlag"].Value;
            }
            set
            {
                base["SSyncTsc_selectSyncGmskSlotFlag"].Value = value;
            }
        }

        /// <summary>
        /// The tail-bit strings bypass the keyed store and read and write a field directly. They
        /// therefore have no Add call in DoConstructVariables, get no default there, and cannot be
        /// reached by key through base[...].
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public string TailBitsHB16QAM_1
        {
            get
            {
                return this.m_tailBitsStr_HB16QAM_1;
            }
            set
            {
                this.m_tailBitsStr_HB16QAM_1 = value;
            }
        }

        /// <summary>
        /// Each burst type has a _1 and a _2 string, each backed by its own field. No parsing or
        /// length check happens here, so any string, null included, is stored as given.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public string TailBitsHB16QAM_2
        {
            get
            {
                return this.m_tailBitsStr_HB16QAM_2;
            }
            set
            {
                this.m_tailBitsStr_HB16QAM_2 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHB32QAM_1
        {
            get
            {
                return this.m_tailBitsStr_HB32QAM_1;
            }
            set
            {
                this.m_tailBitsStr_HB32QAM_1 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHB32QAM_2
        {
            get
            {
                return this.m_tailBitsStr_HB32QAM_2;
            }
            set
            {
                this.m_tailBitsStr_HB32QAM_2 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHBQPSK_1
        {
            get
            {
                return this.m_tailBitsStr_HBQPSK_1;
            }
            set
            {
                this.m_tailBitsStr_HBQPSK_1 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsHBQPSK_2
        {
            get
            {
                return this.m_tailBitsStr_HBQPSK_2;
            }
            set
            {
                this.m_tailBitsStr_HBQPSK_2 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB16QAM_1
        {
            get
            {
                return this.m_tailBitsStr_NB16QAM_1;
            }
            set
            {
                this.m_tailBitsStr_NB16QAM_1 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB16QAM_2
        {
            get
            {
                return this.m_tailBitsStr_NB16QAM_2;
            }
            set
            {
                this.m_tailBitsStr_NB16QAM_2 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB32QAM_1
        {
            get
            {
                return this.m_tailBitsStr_NB32QAM_1;
            }
            set
            {
                this.m_tailBitsStr_NB32QAM_1 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB32QAM_2
        {
            get
            {
                return this.m_tailBitsStr_NB32QAM_2;
            }
            set
            {
                this.m_tailBitsStr_NB32QAM_2 = value;
            }
        }

        /// <summary>
        /// The NB8PSK pair follows the same direct-field pattern as the other tail-bit properties.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public string TailBitsNB8PSK_1
        {
            get
            {
                return this.m_tailBitsStr_NB8PSK_1;
            }
            set
            {
                this.m_tailBitsStr_NB8PSK_1 = value;
            }
        }

        [Category("EdgeEvm Parameters")]
        public string TailBitsNB8PSK_2
        {
            get
            {
                return this.m_tailBitsStr_NB8PSK_2;
            }
            set
            {
                this.m_tailBitsStr_NB8PSK_2 = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false. It is stored independently of
        /// UseDefaultGrayCodeWords, and this class does not make them exclusive.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool UseClientCodeWords
        {
            get
            {
                return (bool) base["useClientCodeWords"].Value;
            }
            set
            {
                base["useClientCodeWords"].Value = value;
            }
        }

        /// <summary>
        /// Registered with a one-element array holding false rather than with null. The getter
        /// therefore yields [false] until a new array is assigned.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool[] StateCodeWordBitV
        {
            get
            {
                return (bool[]) base["stateCodeWordBitV"].Value;
            }
            set
            {
                base["stateCodeWordBitV"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool MultiCarrierTolerantFilterOnFlag
        {
            get
            {
                return (bool) base["multiCarrierTolerantFilterOnFlag"].Value;
            }
            set
            {
                base["multiCarrierTolerantFilterOnFlag"].Value = value;
            }
        }

        /// <summary>
        /// Boolean entry with a default of false.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public bool UseDefaultGrayCodeWords
        {
            get
            {
                return (bool) base["useDefaultGrayCodeWords"].Value;
            }
            set
            {
                base["useDefaultGrayCodeWords"].Value = value;
            }
        }

        /// <summary>
        /// Double entry with a default of 0.0.
        /// </summary>
        [Category("EdgeEvm Parameters")]
        public double MAryModemPhaseOffset
        {
            get
            {
                return (double) base["mAryModemPhaseOffset"].Value;
            }
            set
            {
                base["mAryModemPhaseOffset"].Value = value;
            }
        }

        /// <summary>
        /// The key is spelled "Advanced Edge LBER Threashold", matching its Add call exactly. The
        /// getter and setter must keep that spelling. Stored as double with a default of 0.2, and
        /// it has no Category.
        /// </summary>
        public double DiscardThreshold
        {
            get
            {
                return (double) base["Advanced Edge LBER Threashold"].Value;
            }
            set
            {
                base["Advanced Edge LBER Threashold"].Value = value;
            }
        }

        /// <summary>
        /// Registers each keyed entry with its type and default through base.Add. Each Add&lt;T&gt;
        /// fixes the type the matching getter casts to: int for modes and indices, double for
        /// rates, thresholds and offsets, float only for iqVectorRatio, bool for flags, and bool[]
        /// for code words. The four bitPatternID entries use the Add overload without a type
        /// argument and pass null.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // samplingFrequency is registered from this value, but no property in this class
            // exposes it. It can only be reached by key.
            double defaultSamplingFrequency = 2500000.0;
            // Feeds symbolRate. Together with defaultSamplesPerSymbol it gives about 1,083,333.34
            // samples per second, which nothing here reconciles with defaultSamplingFrequency.
            double defaultSymbolRate = 270833.335;
            int defaultSamplesPerSymbol = 4;
            // Default for burstThresholdInDB, stored as a double.
            double defaultBurstThresholdInDB = -30.0;
            // Both curve fit orders default to 7. defaultAmpmCurveFitOrder feeds the AM/PM order and defaultAmamCurveFitOrder feeds the
            // AM/AM order.
            int defaultAmpmCurveFitOrder = 7;
            int defaultAmamCurveFitOrder = 7;
            // A one-element array, so StateCodeWordBitV starts as [false].
            bool[] defaultCodeWordBits = new bool[1];
            base.Add<double>("symbolRate", defaultSymbolRate);
            base.Add<int>("samplesPerSymbol", defaultSamplesPerSymbol);
            base.Add<bool[]>("stateCodeWordBitV", defaultCodeWordBits);
            base.Add<bool>("multiCarrierTolerantFilterOnFlag", false);
            base.Add<bool>("useDefaultGrayCodeWords", false);
            base.Add<double>("samplingFrequency", defaultSamplingFrequency);
            base.Add<int>("ampmCurveFitOrder", defaultAmpmCurveFitOrder);
            base.Add<bool>("gatedAnalysisFlag", false);
            // Default code word length of 2, independent of the one-element stateCodeWordBitV
            // above.
            base.Add<int>("codeWordLength", 2);
            base.Add<int>("slotSyncMode", 0);
            base.Add<bool>("spectralInversionFlag", false);
            base.Add<int>("manualTscIndex", 0);
            base.Add<bool>("useClientCodeWords", false);
            base.Add<bool>("derivedSpecFlag", false);
            base.Add<int>("syncMode", 0);
            base.Add<bool>("compensatePolarTimeSkew", false);
            base.Add<int>("manualSlotIndex", 0);
            base.Add<int>("manualSymbolDelay", 0);
            base.Add<int>("onePortNAMode", 0);
            // The only sync-related mode that does not default to 0.
            base.Add<int>("tscSyncMode", 2);
            base.Add<double>("mAryModemPhaseOffset", 0.0);
            base.Add<int>("amamCurveFitOrder", defaultAmamCurveFitOrder);
            base.Add<double>("burstThresholdInDB", defaultBurstThresholdInDB);
            base.Add<bool>("leastSignificantBitFirst", false);
            // The literal 1f keeps the stored type float, matching the (float) cast in
            // IqVectorRatio.
            base.Add<float>("iqVectorRatio", 1f);
            // Together with demodEdgeSlotFlag on the next line, this is one of only two boolean
            // entries that start as true.
            base.Add<bool>("compensateDroop", true);
            // This key backs DemodEdgeNb8PskSlot.
            base.Add<bool>("demodEdgeSlotFlag", true);
            base.Add<bool>("demodEdgeNb16QamSlotFlag", false);
            base.Add<bool>("demodEdgeNb32QamSlotFlag", false);
            base.Add<bool>("demodEdgeHbQpskSlotFlag", false);
            base.Add<bool>("demodEdgeHb16QamSlotFlag", false);
            base.Add<bool>("demodEdgeHb32QamSlotFlag", false);
            base.Add<bool>("demodOscDLSlotFlag", false);
            base.Add<bool>("demodGsmNormalSlotFlag", false);
            base.Add<bool>("demodGsmAccessSlotFlag", false);
            base.Add<bool>("demodGsmSyncSlotFlag", false);
            base.Add<bool>("highSymbolRateModeFlag", false);
            base.Add<bool>("enableEvoFeatures", false);
            base.Add<int>("highSymbolRateFilterType", 0);
            base.Add<bool>("autoModFmt_NonTscSync", false);
            base.Add<int>("burstFormatForNonTsc", 0);
            base.Add<bool>("SelectiveSyncForTscSyncFlag", false);
            base.Add<bool>("SSyncTsc_selectNb8PskSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectNb16QamSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectNb32QamSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectHbQpskSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectHb16QamSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectHb32QamSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectNbGmskSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectAccessGmskSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectSyncGmskSlotFlag", false);
            base.Add<bool>("SSyncTsc_selectNbOscDLSlotFlag", false);
            base.Add<bool>("SelectiveSyncForNonTscSyncFlag", false);
            base.Add<bool>("SSyncNonTsc_selectNsrGmskFlag", false);
            base.Add<bool>("SSyncNonTsc_selectNsr8PskFlag", false);
            base.Add<bool>("SSyncNonTsc_selectNsr16QamFlag", false);
            base.Add<bool>("SSyncNonTsc_selectNsr32QamFlag", false);
            base.Add<bool>("SSyncNonTsc_selectNsrOscDlFlag", false);
            base.Add<bool>("SSyncNonTsc_selectHsrQpskFlag", false);
            base.Add<bool>("SSyncNonTsc_selectHsr16QamFlag", false);
            base.Add<bool>("SSyncNonTsc_selectHsr32QamFlag", false);
            base.Add<int>("freqEstMethodInTscSyncBlock", 0);
            // LoopbackMode starts at 2.
            base.Add<int>("loopbackMode", 2);
            // A null initial value for each pattern, so BitPatternID1 to BitPatternID4 can read
            // back null until assigned.
            base.Add("bitPatternID1", null);
            base.Add("bitPatternID2", null);
            base.Add("bitPatternID3", null);
            base.Add("bitPatternID4", null);
            // Keep this spelling in step with the MCSNumber accessor.
            base.Add<int>("MCSNumber", 0);
            base.Add<bool>("Advanced GSM or EDGE LBER Show Matched Pattern ID", false);
            base.Add<bool>("Advanced Edge LBER Show Discard bits", false);
            // This spelling must match DiscardThreshold's accessor exactly. The default is 0.2.
            base.Add<double>("Advanced Edge LBER Threashold", 0.2);
        }
    }
}
