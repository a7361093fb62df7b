/*
 * Exposes a power-step measurement's parameters as typed properties over named entries kept by
 * MeasInterfaceBase, which DoConstructVariables seeds with defaults. Each getter reads
 * base[key].Value and casts it to the property type, and each setter writes the value back under
 * the same key, so the class keeps no state of its own. The key strings in the accessors and in
 * Add must match exactly. The boxed type stored under a key must also be the exact type that the
 * getter unboxes to.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer;

namespace Agilent.SA.MAC.Sequencer
{
    public class PhaseDiscConInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Passes a fixed ListSequencerMeasBitMap value, cast from an integer, to the base
        /// constructor. No other setup happens here.
        /// </summary>
        public PhaseDiscConInterface() : base((ListSequencerMeasBitMap)16384) { }

        /// <summary>
        /// The property name drops the leading 3gpp of its key. Lookups use only the key string, so
        /// the key here and the one given to Add must be kept in step by hand.
        /// </summary>
        [Category("PowerStep Parameters")]
        public int UplinkLongScramblingCodeNumber
        {
            get { return (int)base["3gppUplinkLongScramblingCodeNumber"].Value; }
            set { base["3gppUplinkLongScramblingCodeNumber"].Value = value; }
        }

        [Category("PowerStep Parameters")]
        public float SignalChipRate
        {
            get { return (float)base["signalChipRate"].Value; }
            set { base["signalChipRate"].Value = value; }
        }

        [Category("PowerStep Parameters")]
        public int ActiveIDMode
        {
            get { return (int)base["activeIDMode"].Value; }
            set { base["activeIDMode"].Value = value; }
        }

        [Category("PowerStep Parameters")]
        public float[] ActiveFlagUserEntryV
        {
            // The default is a one-element array holding 0, so a fresh instance returns a non-null
            // array here.
            get { return (float[])base["activeFlagUserEntryV"].Value; }
            set { base["activeFlagUserEntryV"].Value = value; }
        }

        [Category("PowerStep Parameters")]
        public int EvmLengthInChips
        {
            get { return (int)base["evmLengthInChips"].Value; }
            set { base["evmLengthInChips"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public bool SkipRxFilter
        {
            get { return (bool)base["skipRxFilter"].Value; }
            set { base["skipRxFilter"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public bool CalculateEVMWithoutHeadAndTail
        {
            get { return (bool)base["calculateEVMWithoutHeadAndTail"].Value; }
            set { base["calculateEVMWithoutHeadAndTail"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public PowerStep.MeasTypeEnum MeasType
        {
            get { return (PowerStep.MeasTypeEnum)base["MeasType"].Value; }
            set { base["MeasType"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public PowerStep.MeasMethodEnum MeasMethod
        {
            get { return (PowerStep.MeasMethodEnum)base["MeasMethod"].Value; }
            set { base["MeasMethod"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double RRCFilterAlpha
        {
            get { return (double)base["RRCFilterAlpha"].Value; }
            set { base["RRCFilterAlpha"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public int SyncStartSlot
        {
            get { return (int)base["SyncStartSlot"].Value; }
            set { base["SyncStartSlot"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public bool SyncStartSlotState
        {
            get { return (bool)base["SyncStartSlotState"].Value; }
            set { base["SyncStartSlotState"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public PowerStep.SlotFormatEnum SlotFormat
        {
            get { return (PowerStep.SlotFormatEnum)base["SlotFormat"].Value; }
            set { base["SlotFormat"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double SlotOffset
        {
            get { return (double)base["SlotOffset"].Value; }
            set { base["SlotOffset"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double MeasDelay
        {
            get { return (double)base["MeasDelay"].Value; }
            set { base["MeasDelay"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double MeasInterval
        {
            get { return (double)base["MeasInterval"].Value; }
            set { base["MeasInterval"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double PCGLength
        {
            get { return (double)base["PCGLength"].Value; }
            set { base["PCGLength"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public int PreambleSignature
        {
            get { return (int)base["PreambleSignature"].Value; }
            set { base["PreambleSignature"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double PreambleLength
        {
            get { return (double)base["PreambleLength"].Value; }
            set { base["PreambleLength"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double MessageLength
        {
            get { return (double)base["MessageLength"].Value; }
            set { base["MessageLength"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double MeasOffset
        {
            get { return (double)base["MeasOffset"].Value; }
            set { base["MeasOffset"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double OffPowerInterval
        {
            get { return (double)base["OffPowerInterval"].Value; }
            set { base["OffPowerInterval"].Value = value; }
        }
        [Category("PowerStep Parameters")]
        public double PrachNoiseFloor
        {
            // The key is spelled PRACHNoiseFloor while the property is PrachNoiseFloor. Only the
            // key string matters for the lookup, and it matches the one given to Add.
            get { return (double)base["PRACHNoiseFloor"].Value; }
            set { base["PRACHNoiseFloor"].Value = value; }
        }

        /// <summary>
        /// Registers each key that the properties above read, together with its default, so every
        /// accessor finds an entry whose boxed type matches its cast.
        /// </summary>
        protected override void DoConstructVariables()
        {
            Add("3gppUplinkLongScramblingCodeNumber", 0);
            // The float cast makes the boxed default a float, which the SignalChipRate getter can
            // unbox. Stored as the double 3.84e6, the (float) unbox would throw
            // InvalidCastException.
            Add("signalChipRate", (float)(3.84e6));
            Add("activeIDMode", BebopPowerStepHandler.ActiveIDModeType.FULL_AUTO);
            Add("activeFlagUserEntryV", new float[1]);
            Add("evmLengthInChips", 2560);
            Add("calculateEVMWithoutHeadAndTail", true);
            Add("RRCFilterAlpha", (double).22);
            Add("skipRxFilter", false);
            // The enum defaults are boxed as their own enum types, which match the enum casts in
            // the MeasType, MeasMethod and SlotFormat getters.
            Add("MeasType", PowerStep.MeasTypeEnum.SlotPower);
            Add("MeasMethod", PowerStep.MeasMethodEnum.ChipPower);
            Add("SyncStartSlot", 0);                 // Set Sync Start Slot to 0
            Add("SyncStartSlotState", false);        // Set Sync Start Slot State to false
            Add("SlotFormat", PowerStep.SlotFormatEnum.SF0);
            // Like the other double defaults, this explicit cast matters: Add("SlotOffset", 0)
            // without it would box an int, and the SlotOffset getter's (double) unbox would then
            // throw InvalidCastException.
            Add("SlotOffset", (double)0);
            Add("MeasDelay", (double)96);
            Add("MeasInterval", (double)2368);
            Add("PCGLength", (double)2560);
            Add("PreambleSignature", 0);
            Add("PreambleLength", (double)4096);
            Add("MessageLength", (double).02);
            Add("MeasOffset", (double)96);
            Add("OffPowerInterval", (double)2368);
            // The value -69 is stored as a double, so a fresh PrachNoiseFloor getter returns
            // -69.0.
            Add("PRACHNoiseFloor", (double)-69);
        }
    }
}
