/*
 * Exposes the settings of one list-sequencer measurement, the one the constructor marks with
 * ListSequencerMeasBitMap.TDSCDMA_CDP, as typed properties over a name-keyed variable store held
 * by MeasInterfaceBase. DoConstructVariables registers each variable with Add, giving a key
 * string, a type and a default. Each property then reads or writes the entry under its key through
 * this[key].Value and casts it to its own type. The class keeps no fields of its own, so the store
 * is its only state, and every property assumes its key is already registered with a value of the
 * type it casts to. Some entries, the outputs and implementation variables, have no property in
 * this class.
 */
namespace Agilent.SA.MAC.Sequencer {
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Runtime;
    using Agilent.SA.Types;

    /// <summary>
    /// Adds nothing but the variable set and its accessors: the store, the indexer and Add are all
    /// used from MeasInterfaceBase.
    /// </summary>
    public class TdscdmaCdpInterface : MeasInterfaceBase {
        /// <summary>
        /// Passes the TDSCDMA_CDP member of ListSequencerMeasBitMap to the base constructor; no
        /// variables are created here, since registration happens in DoConstructVariables.
        /// </summary>
        public TdscdmaCdpInterface()
            : base(ListSequencerMeasBitMap.TDSCDMA_CDP) {
        }

        #region Custom Properties
        /// <summary>
        /// The Category attribute from System.ComponentModel only groups the property in designers
        /// such as a PropertyGrid; it plays no part in how the value is stored or looked up.
        /// </summary>
        [Category("Cdp Handler Parameters")]
        public bool DisableFilterDelayTruncation {
            // The (bool) cast unboxes, and in C# unboxing succeeds only when the stored object is
            // exactly a bool; the registered default true and this setter both store bools, so the
            // types stay in step.
            get { return (bool)this["DisableFilterDelayTruncation"].Value; }
            set { this["DisableFilterDelayTruncation"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public float Alpha {
            // Defaults to 0.22f. The getter needs a boxed float: if a boxed double such as 0.22
            // were stored under this key, unboxing it as float would throw InvalidCastException
            // even though the number fits.
            get { return (float)this["Alpha"].Value; }
            set { this["Alpha"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public float SignalChipRate {
            // The lookup uses the exact key text, so the string here must match the one passed to
            // Add character for character, including case.
            get { return (float)this["SignalChipRate"].Value; }
            set { this["SignalChipRate"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool SpectralInversion {
            // Defaults to true, as registered in DoConstructVariables.
            get { return (bool)this["SpectralInversion"].Value; }
            set { this["SpectralInversion"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool Enable8PSKFeatures {
            get { return (bool)this["Enable8PSKFeatures"].Value; }
            set { this["Enable8PSKFeatures"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool EnableHSDPAFeatures {
            // Enable8PSKFeatures starts false while this flag starts true; the two are independent
            // keys and neither setter touches the other.
            get { return (bool)this["EnableHSDPAFeatures"].Value; }
            set { this["EnableHSDPAFeatures"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int ModFormatIDMode {
            // Any int is stored as given; this setter does no range check on the mode number.
            get { return (int)this["ModFormatIDMode"].Value; }
            set { this["ModFormatIDMode"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int[] ModFormatUserEntryV {
            // The default is a zero-length int array, so a fresh instance returns an empty array,
            // not null; the setter does not reject null, and a null stored here comes back as
            // null.
            get { return (int[])this["ModFormatUserEntryV"].Value; }
            set { this["ModFormatUserEntryV"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameNumberUnderTest {
            // This entry defaults to 1 while TdscdmaSubFrameUnderTest below defaults to 0; they
            // are separate keys, and setting one leaves the other unchanged.
            get { return (int)this["TdscdmaSubFrameNumberUnderTest"].Value; }
            set { this["TdscdmaSubFrameNumberUnderTest"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameUnderTest {
            get { return (int)this["TdscdmaSubFrameUnderTest"].Value; }
            set { this["TdscdmaSubFrameUnderTest"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public string TdscdmaSlotUnderTest {
            // Held as text, default "TS1", unlike the int TdTimeSlot further down; the string is
            // stored as given with no parsing or check.
            get { return (string)this["TdscdmaSlotUnderTest"].Value; }
            set { this["TdscdmaSlotUnderTest"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum {
            // Separate from the numbered TdscdmaMaxUserNum0 to TdscdmaMaxUserNum6 entries below;
            // all eight start at 0 and none is derived from another.
            get { return (int)this["TdscdmaMaxUserNum"].Value; }
            set { this["TdscdmaMaxUserNum"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int ActiveIDThresholdSettingMode {
            get { return (int)this["ActiveIDThresholdSettingMode"].Value; }
            set { this["ActiveIDThresholdSettingMode"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public float ActiveIDPowerThreshold {
            // Stored as float, default 0.0f; setting it does not change
            // ActiveIDThresholdSettingMode, which is its own int entry.
            get { return (float)this["ActiveIDPowerThreshold"].Value; }
            set { this["ActiveIDPowerThreshold"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaScrambleCodeID {
            get { return (int)this["TdscdmaScrambleCodeID"].Value; }
            set { this["TdscdmaScrambleCodeID"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaBaseMidAmbleID {
            get { return (int)this["TdscdmaBaseMidAmbleID"].Value; }
            set { this["TdscdmaBaseMidAmbleID"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool PhaseRotateEstimateFlag {
            // The key starts with a lower-case p while the property name starts with an upper-case
            // P; the key matches its registration, so code using the key directly must spell it
            // this way.
            get { return (bool)this["phaseRotateEstimateFlag"].Value; }
            set { this["phaseRotateEstimateFlag"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int FrequencyReference {
            get { return (int)this["FrequencyReference"].Value; }
            set { this["FrequencyReference"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int UpDnSwitchPoint {
            get { return (int)this["UpDnSwitchPoint"].Value; }
            set { this["UpDnSwitchPoint"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaDLPilotID {
            get { return (int)this["TdscdmaDLPilotID"].Value; }
            set { this["TdscdmaDLPilotID"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool EvmIncludingIQOffset {
            get { return (bool)this["EvmIncludingIQOffset"].Value; }
            set { this["EvmIncludingIQOffset"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool UseMultiChannelEstimator {
            get { return (bool)this["UseMultiChannelEstimator"].Value; }
            set { this["UseMultiChannelEstimator"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int ActiveIDMode {
            get { return (int)this["ActiveIDMode"].Value; }
            set { this["ActiveIDMode"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int[] ActiveStatusV {
            // Starts as a zero-length int array, like the other int vector entries.
            get { return (int[])this["ActiveStatusV"].Value; }
            set { this["ActiveStatusV"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int MidambleShiftPowerMode {
            get { return (int)this["MidambleShiftPowerMode"].Value; }
            set { this["MidambleShiftPowerMode"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int[] MidambleShiftsCodeChannelEntryV {
            get { return (int[])this["MidambleShiftsCodeChannelEntryV"].Value; }
            set { this["MidambleShiftsCodeChannelEntryV"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public float[] PhaseRotateCodeChannelEntryV {
            // A float vector, unlike the int vector entries around it, so the array assigned here
            // must be a float[] for the getter's cast to succeed.
            get { return (float[])this["PhaseRotateCodeChannelEntryV"].Value; }
            set { this["PhaseRotateCodeChannelEntryV"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool TdscdmaMidAmbleDerivationDirection {
            get { return (bool)this["TdscdmaMidAmbleDerivationDirection"].Value; }
            set { this["TdscdmaMidAmbleDerivationDirection"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameBoundaryStart {
            get { return (int)this["TdscdmaSubFrameBoundaryStart"].Value; }
            set { this["TdscdmaSubFrameBoundaryStart"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaSubFrameOffset {
            get { return (int)this["TdscdmaSubFrameOffset"].Value; }
            set { this["TdscdmaSubFrameOffset"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaSOADLPilotID {
            get { return (int)this["TdscdmaSOADLPilotID"].Value; }
            set { this["TdscdmaSOADLPilotID"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaULPilotID {
            get { return (int)this["TdscdmaULPilotID"].Value; }
            set { this["TdscdmaULPilotID"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaRelativeTimingReference {
            get { return (int)this["TdscdmaRelativeTimingReference"].Value; }
            set { this["TdscdmaRelativeTimingReference"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum0 {
            get { return (int)this["TdscdmaMaxUserNum0"].Value; }
            set { this["TdscdmaMaxUserNum0"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum1 {
            get { return (int)this["TdscdmaMaxUserNum1"].Value; }
            set { this["TdscdmaMaxUserNum1"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum2 {
            get { return (int)this["TdscdmaMaxUserNum2"].Value; }
            set { this["TdscdmaMaxUserNum2"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum3 {
            get { return (int)this["TdscdmaMaxUserNum3"].Value; }
            set { this["TdscdmaMaxUserNum3"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum4 {
            get { return (int)this["TdscdmaMaxUserNum4"].Value; }
            set { this["TdscdmaMaxUserNum4"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum5 {
            get { return (int)this["TdscdmaMaxUserNum5"].Value; }
            set { this["TdscdmaMaxUserNum5"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int TdscdmaMaxUserNum6 {
            get { return (int)this["TdscdmaMaxUserNum6"].Value; }
            set { this["TdscdmaMaxUserNum6"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public float ActiveSlotThresholdIndB {
            // A float with default 0.0f.
            get { return (float)this["ActiveSlotThresholdIndB"].Value; }
            set { this["ActiveSlotThresholdIndB"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool NoPilot {
            get { return (bool)this["NoPilot"].Value; }
            set { this["NoPilot"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool TDSCDMAMultiCarrierFilterOn {
            // The property name is spelled TDSCDMA in capitals but the key is
            // TdscdmaMultiCarrierFilterOn, matching its registration; the store goes by the key,
            // not the property name.
            get { return (bool)this["TdscdmaMultiCarrierFilterOn"].Value; }
            set { this["TdscdmaMultiCarrierFilterOn"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int MidambleShiftMode {
            get { return (int)this["MidambleShiftMode"].Value; }
            set { this["MidambleShiftMode"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int[] MidambleShiftsUserEntryV {
            get { return (int[])this["MidambleShiftsUserEntryV"].Value; }
            set { this["MidambleShiftsUserEntryV"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool FrameTriggerOn {
            // FrameTriggerOn and FrameTriggerDelayInSeconds are separate entries; setting the
            // delay does not switch the trigger flag, which starts false.
            get { return (bool)this["FrameTriggerOn"].Value; }
            set { this["FrameTriggerOn"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public float FrameTriggerDelayInSeconds {
            get { return (float)this["FrameTriggerDelayInSeconds"].Value; }
            set { this["FrameTriggerDelayInSeconds"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public bool CarrierFreqShiftFlag {
            // CarrierFreqShiftFlag and CarrierFreqOffset are likewise separate; the flag starts
            // false and the offset 0.0f, and neither setter changes the other.
            get { return (bool)this["CarrierFreqShiftFlag"].Value; }
            set { this["CarrierFreqShiftFlag"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public float CarrierFreqOffset {
            get { return (float)this["CarrierFreqOffset"].Value; }
            set { this["CarrierFreqOffset"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int DemodAnalysisCodeIndex {
            // DemodAnalysisCodeIndex and DemodAnalysisCodeLevel are registered in the opposite
            // order to these properties; that has no bearing here, because each is reached by its
            // own key.
            get { return (int)this["DemodAnalysisCodeIndex"].Value; }
            set { this["DemodAnalysisCodeIndex"].Value = value; }
        }

        [Category("Cdp Handler Parameters")]
        public int DemodAnalysisCodeLevel {
            get { return (int)this["DemodAnalysisCodeLevel"].Value; }
            set { this["DemodAnalysisCodeLevel"].Value = value; }
        }

        /// <summary>
        /// This flag, the next one and the five limits carry no Category, so a PropertyGrid shows
        /// them under its default Misc group; their keys contain spaces and must be copied exactly.
        /// </summary>
        public bool TdscdmaCdpFastAlgorithm {
            get { return (bool)this["Advanced Tdscdma Cdp Fast Algorithm"].Value; }
            set { this["Advanced Tdscdma Cdp Fast Algorithm"].Value = value; }
        }

        public bool TdscdmaCdpPreFrequencyEstimationFlag {
            get { return (bool)this["Advanced Tdscdma Cdp PreFrequency Estimation Flag"].Value; }
            set { this["Advanced Tdscdma Cdp PreFrequency Estimation Flag"].Value = value; }
        }

        public double RmsEvmLimit {
            // The five limit properties cast to double, not float, so whatever is stored under
            // their keys must be a boxed double for the getters to succeed.
            get { return (double)this["TDSCDMA MODACC RMS EVM Limit"].Value; }
            set { this["TDSCDMA MODACC RMS EVM Limit"].Value = value; }
        }

        public double PeakEvmLimit {
            get { return (double)this["TDSCDMA MODACC Peak EVM Limit"].Value; }
            set { this["TDSCDMA MODACC Peak EVM Limit"].Value = value; }
        }

        public double RhoLimit {
            get { return (double)this["TDSCDMA MODACC Rho (Composite) Limit"].Value; }
            set { this["TDSCDMA MODACC Rho (Composite) Limit"].Value = value; }
        }

        public double PeakCdeLimit {
            get { return (double)this["TDSCDMA MODACC Peak CDE Limit"].Value; }
            set { this["TDSCDMA MODACC Peak CDE Limit"].Value = value; }
        }

        public double FreqErrorLimit {
            get { return (double)this["TDSCDMA MODACC Freq Error Limit"].Value; }
            set { this["TDSCDMA MODACC Freq Error Limit"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public int AnalysisSubFrame {
            // The properties in this group use the "TdCdp Calculating Parameters" category, which
            // keeps them apart from the handler parameters above in a PropertyGrid.
            get { return (int)this["AnalysisSubFrame"].Value; }
            set { this["AnalysisSubFrame"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public int TdTimeSlot {
            get { return (int)this["TdTimeSlot"].Value; }
            set { this["TdTimeSlot"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public bool Normalize {
            // Defaults to true.
            get { return (bool)this["Normalize"].Value; }
            set { this["Normalize"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public int SpreadCodeLen {
            // SpreadCodeLen and DispSpreadCodeLen both start at 16 but are distinct keys, so
            // changing one through its property leaves the other at its own value.
            get { return (int)this["SpreadCodeLen"].Value; }
            set { this["SpreadCodeLen"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public int CodeChannel {
            get { return (int)this["CodeChannel"].Value; }
            set { this["CodeChannel"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public int DispSpreadCodeLen {
            get { return (int)this["DispSpreadCodeLen"].Value; }
            set { this["DispSpreadCodeLen"].Value = value; }
        }

        [Category("TdCdp Calculating Parameters")]
        public bool Composite {
            // Defaults to true.
            get { return (bool)this["Composite"].Value; }
            set { this["Composite"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Registers every variable with its default. The explicit type argument of each Add fixes
        /// the type the value is stored as, and that type must match the cast in the matching
        /// property: Add&lt;float&gt;("Alpha", 0.22f) pairs with the (float) cast in Alpha. The
        /// section comments only group the calls.
        /// </summary>
        protected override void DoConstructVariables() {
            // Zero-length arrays serve as defaults, so vector entries start empty rather than
            // null. intArr backs four entries and floatArr two; a zero-length array has no element
            // that could be written through one entry and seen through another.
            int[] intArr = new int[0];
            float[] floatArr = new float[0];
            double[] doubleArr = new double[0];
            bool[] boolArr = new bool[0];

            // General
            this.Add<bool>("DisableFilterDelayTruncation", true);
            this.Add<float>("Alpha", 0.22f);
            // 1.28e6f is 1,280,000 as a float literal; the f suffix is needed because Add<float>
            // would not accept the double literal 1.28e6.
            this.Add<float>("SignalChipRate", 1.28e6f);
            this.Add<bool>("SpectralInversion", true);
            this.Add<bool>("Enable8PSKFeatures", false);
            this.Add<bool>("EnableHSDPAFeatures", true);

            this.Add<int>("ModFormatIDMode", 0);
            this.Add<int[]>("ModFormatUserEntryV", intArr);
            this.Add<int>("TdscdmaSubFrameNumberUnderTest", 1);
            this.Add<int>("TdscdmaSubFrameUnderTest", 0);
            this.Add<string>("TdscdmaSlotUnderTest", "TS1");
            this.Add<int>("TdscdmaMaxUserNum", 0);
            this.Add<int>("ActiveIDThresholdSettingMode", 0);
            this.Add<float>("ActiveIDPowerThreshold", 0.0f);
            this.Add<int>("TdscdmaScrambleCodeID", 0);
            this.Add<int>("TdscdmaBaseMidAmbleID", 0);
            this.Add<int>("ActiveIDMode", 0);
            this.Add<int[]>("ActiveStatusV", intArr);
            // Lower-case key, matching the string used in the PhaseRotateEstimateFlag getter and
            // setter.
            this.Add<bool>("phaseRotateEstimateFlag", true);
            this.Add<int>("FrequencyReference", 0);
            this.Add<int>("UpDnSwitchPoint", 0);
            this.Add<int>("TdscdmaDLPilotID", 0);
            this.Add<bool>("EvmIncludingIQOffset", true);
            this.Add<bool>("UseMultiChannelEstimator", true);
            this.Add<int>("MidambleShiftPowerMode", 0);
            this.Add<int[]>("MidambleShiftsCodeChannelEntryV", intArr);
            this.Add<float[]>("PhaseRotateCodeChannelEntryV", floatArr);
            this.Add<bool>("TdscdmaMidAmbleDerivationDirection", false);
            this.Add<int>("TdscdmaSubFrameBoundaryStart", 0);
            this.Add<int>("TdscdmaSubFrameOffset", 0);
            this.Add<int>("TdscdmaSOADLPilotID", 0);
            this.Add<int>("TdscdmaULPilotID", 0);
            this.Add<int>("TdscdmaRelativeTimingReference", 0);
            this.Add<int>("TdscdmaMaxUserNum0", 0);
            this.Add<int>("TdscdmaMaxUserNum1", 0);
            this.Add<int>("TdscdmaMaxUserNum2", 0);
            this.Add<int>("TdscdmaMaxUserNum3", 0);
            this.Add<int>("TdscdmaMaxUserNum4", 0);
            this.Add<int>("TdscdmaMaxUserNum5", 0);
            this.Add<int>("TdscdmaMaxUserNum6", 0);
            this.Add<float>("ActiveSlotThresholdIndB", 0.0f);
            this.Add<bool>("NoPilot", false);
            // Registered as TdscdmaMultiCarrierFilterOn, the same spelling the
            // TDSCDMAMultiCarrierFilterOn property looks up.
            this.Add<bool>("TdscdmaMultiCarrierFilterOn", true);
            this.Add<int>("MidambleShiftMode", 0);
            this.Add<int[]>("MidambleShiftsUserEntryV", intArr);
            this.Add<bool>("FrameTriggerOn", false);
            this.Add<float>("FrameTriggerDelayInSeconds", 0.0f);
            this.Add<bool>("CarrierFreqShiftFlag", false);
            this.Add<float>("CarrierFreqOffset", 0.0f);
            this.Add<int>("DemodAnalysisCodeLevel", 0);
            this.Add<int>("DemodAnalysisCodeIndex", 0);

            //Outputs;
            this.Add<float[]>("PhaseShiftV", floatArr);
            // PhaseShiftV, PassFail and "Bebop Error ID" have no property in this class; they
            // start as an empty float array, false and 0.
            this.Add<bool>("PassFail", false);
            this.Add<int>("Bebop Error ID", 0);

            // impl vars
            this.Add<double>("SampleRate", 0.0d);
            // The only call to Add without a type argument, with a null default, so unlike the
            // other calls it names no type for its entry.
            this.Add("BebopServer", null);
            this.Add<bool>("Interpolation", false);
            // IQPointsOffset and IQPoints both start at 0; like the other implementation variables
            // in this group, they have no property here.
            this.Add<int>("IQPointsOffset", 0);
            this.Add<int>("IQPoints", 0);
            this.Add<bool>("IQRotation", false);
            this.Add<bool>("IQBackTrace", false);

            // Td Cdp Calculating vars
            this.Add<int>("DispSpreadCodeLen", 16);
            this.Add<bool>("Composite", true);
            this.Add<int>("TdTimeSlot", 0);
            this.Add<int>("AnalysisSubFrame", 0);
            this.Add<bool>("Normalize", true);
            this.Add<int>("SpreadCodeLen", 16);
            this.Add<int>("CodeChannel", 0);
            // These two keys must match, spaces included, the strings in the
            // TdscdmaCdpFastAlgorithm and TdscdmaCdpPreFrequencyEstimationFlag accessors; both
            // flags start false.
            this.Add<bool>("Advanced Tdscdma Cdp Fast Algorithm", false);
            this.Add<bool>("Advanced Tdscdma Cdp PreFrequency Estimation Flag", false);
        }
    }
}
