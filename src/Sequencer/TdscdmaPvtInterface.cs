/*
 * Gives the TD-SCDMA power-versus-time list-sequencer measurement typed, named properties over the
 * base class's string-keyed store. DoConstructVariables registers each key with a default value
 * through Add. Each property then reads that entry through this[key].Value and casts it to the
 * property's type, and writes it back the same way. The key string in a property and in its Add
 * call must match exactly. The boxed default also fixes which type a getter can unbox. Input
 * settings use literal keys, and most output values use the constants in PvTTdscdma.NameStrings.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using AverageType = Agilent.SA.GPSA.AverageType;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Every property is a thin wrapper: the getter unboxes or casts the stored object, and the
    /// setter boxes the new value without any range or length check. Changing a property's type
    /// therefore means changing the default type passed to Add as well.
    /// </summary>
    public class TdscdmaPvtInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Only passes the TdscdmaPvt bit-map flag to the base constructor. The entries that the
        /// properties read are created in the DoConstructVariables override, not here.
        /// </summary>
        public TdscdmaPvtInterface()
            : base(ListSequencerMeasBitMap.TdscdmaPvt)
        {
        }

        public bool DisableFilterDelayTruncation
        {
            // An explicit cast from object to bool is an unboxing. If the stored value is not a
            // boxed bool, it throws InvalidCastException, and a null value throws
            // NullReferenceException.
            get { return (bool) this["DisableFilterDelayTruncation"].Value; }
            // The bool is boxed into the shared entry as it is. Later readers of the same key,
            // through this property or the indexer, see the new value.
            set { this["DisableFilterDelayTruncation"].Value = value; }
        }

        public float Alpha
        {
            // The default is registered as 0.22f, a float literal. Unboxing with (float) would
            // throw if a double had been stored under "Alpha".
            get { return (float) this["Alpha"].Value; }
            set { this["Alpha"].Value = value; }
        }

        public float SamplingFrequency
        {
            // Registered as 7.5e6f. The float type of the default lets this cast succeed.
            get { return (float) this["SamplingFrequency"].Value; }
            set { this["SamplingFrequency"].Value = value; }
        }

        public float SignalChipRate
        {
            get { return (float) this["SignalChipRate"].Value; }
            set { this["SignalChipRate"].Value = value; }
        }

        public bool SpectralInversion
        {
            get { return (bool) this["SpectralInversion"].Value; }
            set { this["SpectralInversion"].Value = value; }
        }

        public bool Enable8PSKFeatures
        {
            get { return (bool) this["Enable8PSKFeatures"].Value; }
            set { this["Enable8PSKFeatures"].Value = value; }
        }

        public bool EnableHSDPAFeatures
        {
            get { return (bool) this["EnableHSDPAFeatures"].Value; }
            set { this["EnableHSDPAFeatures"].Value = value; }
        }

        /// <summary>
        /// Any int is accepted. Its default is 0, and nothing in this class maps the number to a
        /// meaning or rejects values outside a range.
        /// </summary>
        public int ModFormatIDMode
        {
            get { return (int) this["ModFormatIDMode"].Value; }
            set { this["ModFormatIDMode"].Value = value; }
        }

        public int[] ModFormatUserEntryV
        {
            // A reference cast of a null value gives null rather than throwing. The default,
            // though, is a zero-length int array, so callers see Length 0 until a setter stores
            // something else.
            get { return (int[]) this["ModFormatUserEntryV"].Value; }
            set { this["ModFormatUserEntryV"].Value = value; }
        }

        public int TdscdmaSubFrameNumberUnderTest
        {
            get { return (int) this["TdscdmaSubFrameNumberUnderTest"].Value; }
            set { this["TdscdmaSubFrameNumberUnderTest"].Value = value; }
        }

        public int TdscdmaSubFrameUnderTest
        {
            get { return (int) this["TdscdmaSubFrameUnderTest"].Value; }
            set { this["TdscdmaSubFrameUnderTest"].Value = value; }
        }

        public string TdscdmaSlotUnderTest
        {
            // The default is the string "TS1". The value is stored as free text, so any string,
            // including null, can be written.
            get { return (string) this["TdscdmaSlotUnderTest"].Value; }
            set { this["TdscdmaSlotUnderTest"].Value = value; }
        }

        public int TdscdmaMaxUserNum
        {
            // Kept separate from the seven numbered keys TdscdmaMaxUserNum0 to TdscdmaMaxUserNum6.
            // Each of these has its own entry, and each defaults to 0.
            get { return (int) this["TdscdmaMaxUserNum"].Value; }
            set { this["TdscdmaMaxUserNum"].Value = value; }
        }

        public int ActiveIDThresholdSettingMode
        {
            get { return (int) this["ActiveIDThresholdSettingMode"].Value; }
            set { this["ActiveIDThresholdSettingMode"].Value = value; }
        }

        public float ActiveIDPowerThreshold
        {
            get { return (float) this["ActiveIDPowerThreshold"].Value; }
            set { this["ActiveIDPowerThreshold"].Value = value; }
        }

        public int TdscdmaScrambleCodeID
        {
            get { return (int) this["TdscdmaScrambleCodeID"].Value; }
            set { this["TdscdmaScrambleCodeID"].Value = value; }
        }

        public int TdscdmaBaseMidAmbleID
        {
            get { return (int) this["TdscdmaBaseMidAmbleID"].Value; }
            set { this["TdscdmaBaseMidAmbleID"].Value = value; }
        }

        public bool PhaseRotateEstimateFlag
        {
            // The key begins with a lower-case p, unlike the property name. It must stay identical
            // to the name given to Add in DoConstructVariables, or the pair no longer refer to the
            // same entry.
            get { return (bool) this["phaseRotateEstimateFlag"].Value; }
            set { this["phaseRotateEstimateFlag"].Value = value; }
        }

        public int FrequencyReference
        {
            get { return (int) this["FrequencyReference"].Value; }
            set { this["FrequencyReference"].Value = value; }
        }

        public int UpDnSwitchPoint
        {
            get { return (int) this["UpDnSwitchPoint"].Value; }
            set { this["UpDnSwitchPoint"].Value = value; }
        }

        public int TdscdmaDLPilotID
        {
            get { return (int) this["TdscdmaDLPilotID"].Value; }
            set { this["TdscdmaDLPilotID"].Value = value; }
        }

        public bool EvmIncludingIQOffset
        {
            get { return (bool) this["EvmIncludingIQOffset"].Value; }
            set { this["EvmIncludingIQOffset"].Value = value; }
        }

        public bool UseMultiChannelEstimator
        {
            get { return (bool) this["UseMultiChannelEstimator"].Value; }
            set { this["UseMultiChannelEstimator"].Value = value; }
        }

        public int ActiveIDMode
        {
            get { return (int) this["ActiveIDMode"].Value; }
            set { this["ActiveIDMode"].Value = value; }
        }

        public int[] ActiveStatusV
        {
            // Defaults to an empty int array, the same array object that is also passed to Add for
            // several other vector keys.
            get { return (int[]) this["ActiveStatusV"].Value; }
            set { this["ActiveStatusV"].Value = value; }
        }

        public int MidambleShiftPowerMode
        {
            get { return (int) this["MidambleShiftPowerMode"].Value; }
            set { this["MidambleShiftPowerMode"].Value = value; }
        }

        public int[] MidambleShiftsCodeChannelEntryV
        {
            get { return (int[]) this["MidambleShiftsCodeChannelEntryV"].Value; }
            set { this["MidambleShiftsCodeChannelEntryV"].Value = value; }
        }

        /// <summary>
        /// The only float-array setting. Its default is a zero-length float array, and unboxing a
        /// double array here would fail.
        /// </summary>
        public float[] PhaseRotateCodeChannelEntryV
        {
            get { return (float[]) this["PhaseRotateCodeChannelEntryV"].Value; }
            set { this["PhaseRotateCodeChannelEntryV"].Value = value; }
        }

        public bool TdscdmaMidAmbleDerivationDirection
        {
            get { return (bool) this["TdscdmaMidAmbleDerivationDirection"].Value; }
            set { this["TdscdmaMidAmbleDerivationDirection"].Value = value; }
        }

        public int TdscdmaSubFrameBoundaryStart
        {
            get { return (int) this["TdscdmaSubFrameBoundaryStart"].Value; }
            set { this["TdscdmaSubFrameBoundaryStart"].Value = value; }
        }

        public int TdscdmaSubFrameOffset
        {
            get { return (int) this["TdscdmaSubFrameOffset"].Value; }
            set { this["TdscdmaSubFrameOffset"].Value = value; }
        }

        public int TdscdmaSOADLPilotID
        {
            get { return (int) this["TdscdmaSOADLPilotID"].Value; }
            set { this["TdscdmaSOADLPilotID"].Value = value; }
        }

        public int TdscdmaULPilotID
        {
            get { return (int) this["TdscdmaULPilotID"].Value; }
            set { this["TdscdmaULPilotID"].Value = value; }
        }

        public int TdscdmaRelativeTimingReference
        {
            get { return (int) this["TdscdmaRelativeTimingReference"].Value; }
            set { this["TdscdmaRelativeTimingReference"].Value = value; }
        }

        public int TdscdmaMaxUserNum0
        {
            // One of seven numbered entries, 0 through 6, registered one by one with a default of
            // 0. Adding an eighth needs both a property and an Add call.
            get { return (int) this["TdscdmaMaxUserNum0"].Value; }
            set { this["TdscdmaMaxUserNum0"].Value = value; }
        }

        public int TdscdmaMaxUserNum1
        {
            get { return (int) this["TdscdmaMaxUserNum1"].Value; }
            set { this["TdscdmaMaxUserNum1"].Value = value; }
        }

        public int TdscdmaMaxUserNum2
        {
            get { return (int) this["TdscdmaMaxUserNum2"].Value; }
            set { this["TdscdmaMaxUserNum2"].Value = value; }
        }

        public int TdscdmaMaxUserNum3
        {
            get { return (int) this["TdscdmaMaxUserNum3"].Value; }
            set { this["TdscdmaMaxUserNum3"].Value = value; }
        }

        public int TdscdmaMaxUserNum4
        {
            get { return (int) this["TdscdmaMaxUserNum4"].Value; }
            set { this["TdscdmaMaxUserNum4"].Value = value; }
        }

        public int TdscdmaMaxUserNum5
        {
            get { return (int) this["TdscdmaMaxUserNum5"].Value; }
            set { this["TdscdmaMaxUserNum5"].Value = value; }
        }

        public int TdscdmaMaxUserNum6
        {
            get { return (int) this["TdscdmaMaxUserNum6"].Value; }
            set { this["TdscdmaMaxUserNum6"].Value = value; }
        }

        public float ActiveSlotThresholdIndB
        {
            // A float whose default is 0f. The name suggests decibels, but no conversion is made
            // here.
            get { return (float) this["ActiveSlotThresholdIndB"].Value; }
            set { this["ActiveSlotThresholdIndB"].Value = value; }
        }

        public bool NoPilot
        {
            get { return (bool) this["NoPilot"].Value; }
            set { this["NoPilot"].Value = value; }
        }

        #region Test Definitions

        public bool MBDFlag
        {
            // Keys in this group mostly carry a "TDSCDMA PVT " prefix, while several do not. Each
            // property must use its key exactly as DoConstructVariables registers it.
            get { return (bool) this["TDSCDMA PVT MBDFlag"].Value; }
            set { this["TDSCDMA PVT MBDFlag"].Value = value; }
        }

        public bool TDSCDMAMultiCarrierFilterOn
        {
            // The key is spelled "TdscdmaMultiCarrierFilterOn", in different case from the
            // property name. Renaming the property leaves the key unchanged.
            get { return (bool) this["TdscdmaMultiCarrierFilterOn"].Value; }
            set { this["TdscdmaMultiCarrierFilterOn"].Value = value; }
        }

        public int MidambleShiftMode
        {
            get { return (int) this["MidambleShiftMode"].Value; }
            set { this["MidambleShiftMode"].Value = value; }
        }

        public int[] MidambleShiftsUserEntryV
        {
            get { return (int[]) this["MidambleShiftsUserEntryV"].Value; }
            set { this["MidambleShiftsUserEntryV"].Value = value; }
        }

        public bool FrameTriggerOn
        {
            get { return (bool) this["FrameTriggerOn"].Value; }
            set { this["FrameTriggerOn"].Value = value; }
        }

        public float FrameTriggerDelayInSeconds
        {
            // Stored as a float with a default of 0.0f. A double written directly through the
            // indexer would make this getter throw.
            get { return (float) this["FrameTriggerDelayInSeconds"].Value; }
            set { this["FrameTriggerDelayInSeconds"].Value = value; }
        }

        public bool CarrierFreqShiftFlag
        {
            get { return (bool) this["CarrierFreqShiftFlag"].Value; }
            set { this["CarrierFreqShiftFlag"].Value = value; }
        }

        public float CarrierFreqOffset
        {
            get { return (float) this["CarrierFreqOffset"].Value; }
            set { this["CarrierFreqOffset"].Value = value; }
        }

        public int TdTimeSlot
        {
            get { return (int) this["TdTimeSlot"].Value; }
            set { this["TdTimeSlot"].Value = value; }
        }

        public bool BebopDemod
        {
            get { return (bool) this["TDSCDMA PVT BebopDemod"].Value; }
            set { this["TDSCDMA PVT BebopDemod"].Value = value; }
        }

        public bool Decimation
        {
            get { return (bool) this["TDSCDMA PVT Decimation"].Value; }
            set { this["TDSCDMA PVT Decimation"].Value = value; }
        }

        public bool MomentumCriterion
        {
            // Reads the key "TDSCDMA PVT 8960 Criterion". The property name and the key share no
            // wording, so search by the key string when tracing this setting.
            get { return (bool) this["TDSCDMA PVT 8960 Criterion"].Value; }
            set { this["TDSCDMA PVT 8960 Criterion"].Value = value; }
        }

        public bool LimitTestOnOff
        {
            get { return (bool) this["TDSCDMA PVT LimitTestOnOff"].Value; }
            set { this["TDSCDMA PVT LimitTestOnOff"].Value = value; }
        }

        public LimitMaskType MaskSelection
        {
            // An enum unboxing: the stored default is LimitMaskType.CustHCP10, so the cast gets
            // back the same enum type that was boxed.
            get { return (LimitMaskType) this["TDSCDMA PVT MaskSelection"].Value; }
            set { this["TDSCDMA PVT MaskSelection"].Value = value; }
        }

        public double[] CustomLowMaskAbs
        {
            // All six custom mask arrays default to zero length. Absolute, relative and time
            // values are kept in separate arrays, with no code here that keeps their lengths
            // equal.
            get { return (double[]) this["TDSCDMA PVT Custom Lower Absolute Mask"].Value; }
            set { this["TDSCDMA PVT Custom Lower Absolute Mask"].Value = value; }
        }

        public double[] CustomLowMaskRel
        {
            // The key is spelled "Ralative" here and in its Add call, while the upper mask uses
            // "Relative". The two keys cannot be built from each other by swapping Lower for
            // Upper.
            get { return (double[]) this["TDSCDMA PVT Custom Lower Ralative Mask"].Value; }
            set { this["TDSCDMA PVT Custom Lower Ralative Mask"].Value = value; }
        }

        public double[] CustomLowMaskTime
        {
            get { return (double[]) this["TDSCDMA PVT Custom Lower Mask Time"].Value; }
            set { this["TDSCDMA PVT Custom Lower Mask Time"].Value = value; }
        }

        public int CustomLowMaskPoints
        {
            // Defaults to 4 even though the mask arrays start empty. Nothing in this class checks
            // the count against the arrays' lengths.
            get { return (int) this["TDSCDMA PVT Custom Lower Mask Points"].Value; }
            set { this["TDSCDMA PVT Custom Lower Mask Points"].Value = value; }
        }

        public double[] CustomUpMaskAbs
        {
            get { return (double[]) this["TDSCDMA PVT Custom Upper Absolute Mask"].Value; }
            set { this["TDSCDMA PVT Custom Upper Absolute Mask"].Value = value; }
        }

        public double[] CustomUpMaskRel
        {
            get { return (double[]) this["TDSCDMA PVT Custom Upper Relative Mask"].Value; }
            set { this["TDSCDMA PVT Custom Upper Relative Mask"].Value = value; }
        }

        public double[] CustomUpMaskTime
        {
            get { return (double[]) this["TDSCDMA PVT Custom Upper Mask Time"].Value; }
            set { this["TDSCDMA PVT Custom Upper Mask Time"].Value = value; }
        }

        public int CustomUpMaskPoints
        {
            // Like the lower count, it defaults to 4 and is stored as an int with no bounds.
            get { return (int) this["TDSCDMA PVT Custom Upper Mask Points"].Value; }
            set { this["TDSCDMA PVT Custom Upper Mask Points"].Value = value; }
        }
        #endregion

        // properties of output data:
        public bool RrcFilterIsUsed
        {
            // Output values use constants from PvTTdscdma.NameStrings instead of literals. The
            // property and its Add call therefore stay in step as long as both name the same
            // constant.
            get { return (bool) this[PvTTdscdma.NameStrings.RRCFilterIsUsed].Value; }
            set { this[PvTTdscdma.NameStrings.RRCFilterIsUsed].Value = value; }
        }

        public AverageType AverageType
        {
            // AverageType here is the alias for Agilent.SA.GPSA.AverageType from the using
            // directives, not another type of that name. Its default is AverageType.Power.
            get { return (AverageType) this["TDSCDMA PVT AverageType"].Value; }
            set { this["TDSCDMA PVT AverageType"].Value = value; }
        }

        public int PointsInResultTrace
        {
            // Its default is 2000, registered as an int.
            get { return (int) this[PvTTdscdma.NameStrings.PointsInResultTrace].Value; }
            set { this[PvTTdscdma.NameStrings.PointsInResultTrace].Value = value; }
        }

        public double NoiseFloor
        {
            // Registered as -60.0, a double literal, which matches this (double) cast. A float
            // default would make this getter throw.
            get { return (double) this[PvTTdscdma.NameStrings.NoiseFloor].Value; }
            set { this[PvTTdscdma.NameStrings.NoiseFloor].Value = value; }
        }

        public int StartSlot
        {
            // Together with SlotNum, whose default is 1, this starts from slot 0 covering one
            // slot.
            get { return (int) this[PvTTdscdma.NameStrings.StartSlot].Value; }
            set { this[PvTTdscdma.NameStrings.StartSlot].Value = value; }
        }

        public int SlotNum
        {
            get { return (int) this[PvTTdscdma.NameStrings.SlotNum].Value; }
            set { this[PvTTdscdma.NameStrings.SlotNum].Value = value; }
        }

        public double[] ExpectSlotStartTime
        {
            // The default is a nine-element double array with every entry 0.0. The width array is
            // a separate nine-element array of the same shape.
            get { return (double[]) this[PvTTdscdma.NameStrings.ExpectSlotStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.ExpectSlotStartTime].Value = value; }
        }

        public double[] ExpectSlotWidthTime
        {
            get { return (double[]) this[PvTTdscdma.NameStrings.ExpectSlotWidthTime].Value; }
            set { this[PvTTdscdma.NameStrings.ExpectSlotWidthTime].Value = value; }
        }

        public double ActualSampleInterval
        {
            // DoConstructVariables registers no default under this name, nor under the decimation,
            // trigger, power and ramp keys that follow. These entries hold only what a setter or
            // other code stores.
            get { return (double) this[PvTTdscdma.NameStrings.Actual_SampleInterval].Value; }
            set { this[PvTTdscdma.NameStrings.Actual_SampleInterval].Value = value; }
        }

        public double DecimatedAcquisitionTime
        {
            // Uses the same kind of NameStrings constant as the other outputs and has no default
            // here, so its value comes from whatever last set it.
            get { return (double) this[PvTTdscdma.NameStrings.Decimated_AcquisitionTime].Value; }
            set { this[PvTTdscdma.NameStrings.Decimated_AcquisitionTime].Value = value; }
        }

        public int DecimatedAcquisitionPoints
        {
            get { return (int) this[PvTTdscdma.NameStrings.Decimated_AcquisitionPoints].Value; }
            set { this[PvTTdscdma.NameStrings.Decimated_AcquisitionPoints].Value = value; }
        }

        public double DecimatedSampleInterval
        {
            get { return (double) this[PvTTdscdma.NameStrings.Decimated_SampleInterval].Value; }
            set { this[PvTTdscdma.NameStrings.Decimated_SampleInterval].Value = value; }
        }

        public double TriggerDiffTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.TriggerDiffTime].Value; }
            set { this[PvTTdscdma.NameStrings.TriggerDiffTime].Value = value; }
        }

        public double MeanPower
        {
            get { return (double) this[PvTTdscdma.NameStrings.MeanPower].Value; }
            set { this[PvTTdscdma.NameStrings.MeanPower].Value = value; }
        }

        public double RampUpStartTime
        {
            // Stored as a double, as are the stop time and the ramp time that follow. Their values
            // are independent entries, and this class does not compute one from another.
            get { return (double) this[PvTTdscdma.NameStrings.RampUpStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampUpStartTime].Value = value; }
        }

        public double RampUpStopTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.RampUpStopTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampUpStopTime].Value = value; }
        }

        public double RampUpTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.RampUpTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampUpTime].Value = value; }
        }

        public double RampDownStartTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.RampDownStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampDownStartTime].Value = value; }
        }

        public double RampDownStopTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.RampDownStopTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampDownStopTime].Value = value; }
        }

        public double RampDownTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.RampDownTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampDownTime].Value = value; }
        }

        public ArraySegmentEx<float> IqDataMagSqr
        {
            // ArraySegmentEx<float> comes from the Agilent.Common.MemoryManager namespace imported
            // above. The cast is a reference cast, so a null entry gives null.
            get { return (ArraySegmentEx<float>) this[PvTTdscdma.NameStrings.IQ_Data_MagSqr].Value; }
            set { this[PvTTdscdma.NameStrings.IQ_Data_MagSqr].Value = value; }
        }

        // ramp up/down/burst
        public bool SlotFound
        {
            // SlotFound and the SlotStartTime, SlotWidthTime and SlotPower entries that follow
            // also get no default in DoConstructVariables.
            get { return (bool) this[PvTTdscdma.NameStrings.SlotFound].Value; }
            set { this[PvTTdscdma.NameStrings.SlotFound].Value = value; }
        }

        public double SlotStartTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.SlotStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.SlotStartTime].Value = value; }
        }

        public double SlotWidthTime
        {
            get { return (double) this[PvTTdscdma.NameStrings.SlotWidthTime].Value; }
            set { this[PvTTdscdma.NameStrings.SlotWidthTime].Value = value; }
        }

        public double SlotPower
        {
            get { return (double) this[PvTTdscdma.NameStrings.SlotPower].Value; }
            set { this[PvTTdscdma.NameStrings.SlotPower].Value = value; }
        }


        /// <summary>
        /// Registers every input setting and some output values under their keys with a default.
        /// The boxed type of each default is what the matching getter must unbox, so change both
        /// together.
        /// </summary>
        protected override void DoConstructVariables()
        {
            #region Variables for the preparser

            // Each array has zero length. The same int-array instance is passed to several Add
            // calls, and the float and double ones to theirs.
            var emptyIntArray = new int[] { };
            var emptyFloatArray = new float[] { };
            var emptyDoubleArray = new double[] { };

            Add("DisableFilterDelayTruncation", true);
            // The f suffix keeps the value a float so that the (float) cast in Alpha succeeds.
            // Without it the literal would be a double.
            Add("Alpha", 0.22f);
            Add("SamplingFrequency", 7.5e6f);
            Add("SignalChipRate", 1.28e6f);
            Add("SpectralInversion", true);
            Add("Enable8PSKFeatures", false);
            Add("EnableHSDPAFeatures", true);
            Add("ModFormatIDMode", 0);
            Add("ModFormatUserEntryV", emptyIntArray);
            Add("TdscdmaSubFrameNumberUnderTest", 1);
            Add("TdscdmaSubFrameUnderTest", 0);
            // The default slot is stored as the text "TS1" rather than a number, matching the
            // string property.
            Add("TdscdmaSlotUnderTest", "TS1");
            Add("TdscdmaMaxUserNum", 0);
            Add("ActiveIDThresholdSettingMode", 0);
            Add("ActiveIDPowerThreshold", 0f);
            Add("TdscdmaScrambleCodeID", 0);
            Add("TdscdmaBaseMidAmbleID", 0);
            // The lower-case spelling here is the one the PhaseRotateEstimateFlag property looks
            // up.
            Add("phaseRotateEstimateFlag", true);
            Add("FrequencyReference", 0);
            Add("UpDnSwitchPoint", 0);
            Add("TdscdmaDLPilotID", 0);
            Add("EvmIncludingIQOffset", true);
            Add("UseMultiChannelEstimator", true);
            Add("ActiveIDMode", 0);
            Add("ActiveStatusV", emptyIntArray);
            Add("MidambleShiftPowerMode", 0);
            Add("MidambleShiftsCodeChannelEntryV", emptyIntArray);
            Add("PhaseRotateCodeChannelEntryV", emptyFloatArray);
            Add("TdscdmaMidAmbleDerivationDirection", false);
            Add("TdscdmaSubFrameBoundaryStart", 0);
            Add("TdscdmaSubFrameOffset", 0);
            Add("TdscdmaSOADLPilotID", 0);
            Add("TdscdmaULPilotID", 0);
            Add("TdscdmaRelativeTimingReference", 0);
            // Seven separate entries with default 0, numbered 0 through 6, each read by its own
            // property.
            Add("TdscdmaMaxUserNum0", 0);
            Add("TdscdmaMaxUserNum1", 0);
            Add("TdscdmaMaxUserNum2", 0);
            Add("TdscdmaMaxUserNum3", 0);
            Add("TdscdmaMaxUserNum4", 0);
            Add("TdscdmaMaxUserNum5", 0);
            Add("TdscdmaMaxUserNum6", 0);
            Add("ActiveSlotThresholdIndB", 0f);
            Add("NoPilot", false);
            // This key, in this exact case, is the one TDSCDMAMultiCarrierFilterOn reads.
            Add("TdscdmaMultiCarrierFilterOn", true);
            Add("MidambleShiftMode", 0);
            Add("MidambleShiftsUserEntryV", emptyIntArray);
            Add("FrameTriggerOn", false);
            // 0.0f and the 0.0f below keep these values floats. A plain 0.0 would box a double and
            // make the float getters throw.
            Add("FrameTriggerDelayInSeconds", 0.0f);
            Add("CarrierFreqShiftFlag", false);
            Add("CarrierFreqOffset", 0.0f);
            Add("TdTimeSlot", 0);

            // Output-side entries registered under NameStrings constants, with 2000 points, no RRC
            // filter and a -60.0 noise floor as defaults.
            Add(PvTTdscdma.NameStrings.PointsInResultTrace, 2000);
            Add(PvTTdscdma.NameStrings.RRCFilterIsUsed, false);
            Add(PvTTdscdma.NameStrings.NoiseFloor, -60.0);
            // Both arrays have nine elements, all 0.0, and are separate instances, so one can be
            // replaced without touching the other.
            var slotStartTime = new double[9];
            var slotWidthTime = new double[9];
            Add(PvTTdscdma.NameStrings.StartSlot, 0);
            Add(PvTTdscdma.NameStrings.SlotNum, 1);
            Add(PvTTdscdma.NameStrings.ExpectSlotStartTime, slotStartTime);
            Add(PvTTdscdma.NameStrings.ExpectSlotWidthTime, slotWidthTime);

            // A separate zero-length array used only for the six custom mask entries below.
            var emptyMaskArray = new double[] { };
            Add("TDSCDMA PVT BebopDemod", true);
            Add("TDSCDMA PVT Decimation", true);
            Add("TDSCDMA PVT 8960 Criterion", true);
            Add("TDSCDMA PVT MBDFlag", true);
            // AverageType resolves to the GPSA enum alias imported at the top.
            Add("TDSCDMA PVT AverageType", AverageType.Power);
            Add("TDSCDMA PVT LimitTestOnOff", true);
            // CustHCP10 is the starting mask choice. The custom arrays below start empty whichever
            // mask is selected.
            Add("TDSCDMA PVT MaskSelection", LimitMaskType.CustHCP10);
            Add("TDSCDMA PVT Custom Lower Absolute Mask", emptyMaskArray);
            Add("TDSCDMA PVT Custom Lower Ralative Mask", emptyMaskArray);
            Add("TDSCDMA PVT Custom Lower Mask Time", emptyMaskArray);
            // Both point counts default to 4, while their mask arrays start with zero elements.
            Add("TDSCDMA PVT Custom Lower Mask Points", 4);
            Add("TDSCDMA PVT Custom Upper Absolute Mask", emptyMaskArray);
            Add("TDSCDMA PVT Custom Upper Relative Mask", emptyMaskArray);
            Add("TDSCDMA PVT Custom Upper Mask Time", emptyMaskArray);
            Add("TDSCDMA PVT Custom Upper Mask Points", 4);
        
            #endregion
        }
    }
}
