/*
 * Exposes the settings of a GSM loopback bit error rate measurement as typed properties over a
 * store of named variables inherited from MeasInterfaceBase. Each property reads or writes one
 * entry through the string indexer and unboxes its Value to the declared type. Because of that
 * unboxing, an entry must hold exactly that type, or the getter throws InvalidCastException.
 * DoConstructVariables registers the backing entries with their defaults, and the getters depend
 * on those keys already being present.
 */
namespace Agilent.SA.MAC.Sequencer
{
    using System.ComponentModel;
    using Agilent.SA.MAC;
    using Agilent.SA.Types;

    /// <summary>
    /// Groups three advanced loopback display options with a region of lower-level handler
    /// parameters. Both groups live in the same variable store.
    /// </summary>
    public class GsmLoopbackBerInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Hands the base class the "GSM" label and the GsmLoopbackBer flag from
        /// ListSequencerMeasBitMap. No variables are set up here; the defaults come from
        /// DoConstructVariables.
        /// </summary>
        public GsmLoopbackBerInterface()
            : base( "GSM", ListSequencerMeasBitMap.GsmLoopbackBer )
        { }

        public bool ShowMatchedPatternID
        {
            get
            {
                // The key must match the one registered in DoConstructVariables character for
                // character, spaces included. A different spelling would name a different entry.
                return (bool)this["Advanced GSM or EDGE LBER Show Matched Pattern ID"].Value;
            }

            set
            {
                this["Advanced GSM or EDGE LBER Show Matched Pattern ID"].Value = value;
            }
        }

        public bool ShowDiscardBits
        {
            get
            {
                // The entry is created with a boxed bool false, so this unboxing succeeds on a
                // freshly built instance.
                return (bool)this["Advanced Gsm LBER Show Discard bits"].Value;
            }

            set
            {
                this["Advanced Gsm LBER Show Discard bits"].Value = value;
            }
        }

        public double DiscardThreshold
        {
            get
            {
                // The key is spelled "Threashold" here and in DoConstructVariables, and the two
                // must stay identical. The default 0.2 is boxed as a double, which matches this
                // cast; a float stored under this key would make the getter throw.
                return (double)this["Advanced Gsm LBER Threashold"].Value;
            }

            set
            {
                this["Advanced Gsm LBER Threashold"].Value = value;
            }
        }

        #region Secret Bebop Meas Parameters
        [Category("Bebop Pfer Handler Parameters")]
        public int LoopbackMode
        {
            // The default of 2 comes from DoConstructVariables. Any int is stored unchanged, since
            // no range check is done here.
            get { return (int)this["loopbackMode"].Value; }
            set { this["loopbackMode"].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool[] BitPatternID1
        {
            // The pattern entry starts as null, and casting null to bool[] gives null without an
            // exception. Callers therefore get null until an array is assigned.
            get { return (bool[])this["bitPatternID1"].Value; }
            set { this["bitPatternID1"].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool[] BitPatternID2
        {
            get { return (bool[])this["bitPatternID2"].Value; }
            set { this["bitPatternID2"].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool[] BitPatternID3
        {
            get { return (bool[])this["bitPatternID3"].Value; }
            set { this["bitPatternID3"].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public bool[] BitPatternID4
        {
            get { return (bool[])this["bitPatternID4"].Value; }
            set { this["bitPatternID4"].Value = value; }
        }

        [Category("Bebop Pfer Handler Parameters")]
        public string FlexModulationFormat
        {
            // The value is stored as given, so a null string assigned here reads back as null.
            get { return (string)this["flexModulationFormat"].Value; }
            set { this["flexModulationFormat"].Value = value; }
        }

        /// <summary>
        /// Input symbol Rate in symbols per second
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public float SymbolRate
        {
            // The entry holds a boxed float, so it unboxes directly. Storing a double under
            // "symbolRate" would make this cast fail.
            get { return (float)this["symbolRate"].Value; }
            set { this["symbolRate"].Value = value; }
        }

        /// <summary>
        /// IF Carrier Frequency in Hertz
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public float IfFrequency
        {
            // The default is 0.0f, kept as a float so that this unboxing matches.
            get { return (float)this["ifFrequency"].Value; }
            set { this["ifFrequency"].Value = value; }
        }
        /// <summary>
        /// Controls if to do Auto SYnc or not
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool AutoSync
        {
            get { return (bool)this["autoSync"].Value; }
            set { this["autoSync"].Value = value; }
        }
        /// <summary>
        /// carrier mode
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public int CarrierMode
        {
            // The default is 0. The int is passed through without validation.
            get { return (int)this["carrierMode"].Value; }
            set { this["carrierMode"].Value = value; }
        }
        /// <summary>
        /// sync mode
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public int SyncMode
        {
            get { return (int)this["syncMode"].Value; }
            set { this["syncMode"].Value = value; }
        }
        /// <summary>
        /// Flag to enable GSM half bit alignment
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool BurstAlignGsmHalfBitOffsetFlag
        {
            // Starts false, so half-bit alignment is off unless a caller sets it.
            get { return (bool)this["burstAlignGSMHalfBitOffsetFlag"].Value; }
            set { this["burstAlignGSMHalfBitOffsetFlag"].Value = value; }
        }
        /// <summary>
        /// Controls if to do measurement Hard bits
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool DemodBitsComputeFlag
        {
            // This entry, together with the IQ constellation and IQ offset flags, starts true;
            // spectral inversion and T0-only start false.
            get { return (bool)this["demodBitsComputeFlag"].Value; }
            set { this["demodBitsComputeFlag"].Value = value; }
        }
        /// <summary>
        /// Controls if to do measurement IQ Constellation
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool IqConstellationComputeFlag
        {
            get { return (bool)this["IQConstellationComputeFlag"].Value; }
            set { this["IQConstellationComputeFlag"].Value = value; }
        }
        /// <summary>
        /// Controls if to do measurement IQ Offset
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool IqOffsetComputeFlag
        {
            get { return (bool)this["IQOffsetComputeFlag"].Value; }
            set { this["IQOffsetComputeFlag"].Value = value; }
        }
        /// <summary>
        /// enables inversion of the spectrum before processing.
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool SpectralInversionFlag
        {
            get { return (bool)this["spectralInversionFlag"].Value; }
            set { this["spectralInversionFlag"].Value = value; }
        }
        /// <summary>
        /// Controls if to measurement T0
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool T0OnlyComputeFlag
        {
            get { return (bool)this["T0OnlyComputeFlag"].Value; }
            set { this["T0OnlyComputeFlag"].Value = value; }
        }
        [Category("Bebop Pfer Handler Parameters")]
        public int TimeSlotNo
        {
            // The default is 0. No bound is checked against any slot count here.
            get { return (int)this["timeSlotNo"].Value; }
            set { this["timeSlotNo"].Value = value; }
        }
        /// <summary>
        /// Flag to enable time slot match
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool TimeSlotOnFlag
        {
            // Starts false, so by default no time slot is matched.
            get { return (bool)this["timeSlotOnFlag"].Value; }
            set { this["timeSlotOnFlag"].Value = value; }
        }
        /// <summary>
        /// Time Slot Type
        /// Specifies moveGSM  or moveEDGE  when enabled
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public int TimeSlotType
        {
            get { return (int)this["timeSlotType"].Value; }
            set { this["timeSlotType"].Value = value; }
        }
        /// <summary>
        /// External Trigger Pre-Trigger Points:
        /// 0 indicates no external trigger pre-points
        /// Pre-Trigger Points is in-terms of symbols
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public int PreTriggerPoints
        {
            // The default is 0, written into the store by DoConstructVariables.
            get { return (int)this["preTriggerPoints"].Value; }
            set { this["preTriggerPoints"].Value = value; }
        }
        /// <summary>
        /// Indicates if filter is set, ON or OFF.
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
        public bool MultiCarrierTolerantFilterOnFlag
        {
            // Starts false.
            get { return (bool)this["multiCarrierTolerantFilterOnFlag"].Value; }
            set { this["multiCarrierTolerantFilterOnFlag"].Value = value; }
        }
        /// <summary>
        /// Indicates Acquisition point of UI.
        /// </summary>
        [Category("Bebop Pfer Handler Parameters")]
    public int AcquisitionPoints {
      // Reads the entry keyed "AcquisitionPoints" and unboxes it as an int.
      get { return (int)this["AcquisitionPoints"].Value; }
      set { this["AcquisitionPoints"].Value = value; }
    }
        #endregion

        /// <summary>
        /// Registers each default with a boxed value whose runtime type matches the cast in its
        /// property. A mismatch here would only show up later, as an exception inside that
        /// property's getter.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // The value is built as a double and narrowed to float when it is added. A float keeps
            // about seven significant digits, so 270833.3333 is stored as roughly 270833.34.
            double filterOneSymbolBandwidth = (double)270833.3333;

            // The modulation format defaults to the string "GSM".
            Add("flexModulationFormat", "GSM");
            Add("symbolRate", (float)filterOneSymbolBandwidth);
            Add("ifFrequency", 0.0f);
            Add("autoSync", true);
            Add("carrierMode", 0);
            Add("syncMode", 0);

            Add("burstAlignGSMHalfBitOffsetFlag", false);
            Add("demodBitsComputeFlag", true);
            Add("IQConstellationComputeFlag", true);
            Add("IQOffsetComputeFlag", true);
            Add("spectralInversionFlag", false);
            Add("T0OnlyComputeFlag", false);
            Add("timeSlotNo", 0);
            Add("timeSlotOnFlag", false);
            Add("timeSlotType", 0);
            Add("preTriggerPoints", 0);
            Add("multiCarrierTolerantFilterOnFlag", false);

            // The four bit patterns below are added through the Variables type with null values.
            // They therefore stay empty until arrays are assigned.
            Add("loopbackMode", 2);
            ((Variables)this).Add("bitPatternID1", null);
            ((Variables)this).Add("bitPatternID2", null);
            ((Variables)this).Add("bitPatternID3", null);
            ((Variables)this).Add("bitPatternID4", null);

            // These three keys are the long strings used by ShowMatchedPatternID, ShowDiscardBits
            // and DiscardThreshold. Both display flags start false, and the threshold starts at
            // the double 0.2.
            Add("Advanced GSM or EDGE LBER Show Matched Pattern ID", false);
            Add("Advanced Gsm LBER Show Discard bits", false);
            Add("Advanced Gsm LBER Threashold", 0.2);
        }
    }
}
