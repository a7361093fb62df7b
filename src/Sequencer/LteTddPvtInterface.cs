/*
 * Holds the settings and results of a power-versus-time measurement in a store keyed by name,
 * which the class inherits from MeasInterfaceBase. The constructor passes the
 * ListSequencerMeasBitMap.LteTdFdd flag to the base. DoConstructVariables registers each input
 * setting with a default through Add. Every typed property is a thin wrapper: it reads
 * this[key].Value with a cast, or writes a value back under the same key. Settings and results
 * share this one store, so the key string or PvTTdscdma.NameStrings constant is the only link
 * between a property and its entry, and the getter's cast must match the type the stored value
 * has.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Keysight.SA.InstConfInterfaces;
using AverageType = Agilent.SA.GPSA.AverageType;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// The class has no fields of its own and all its state is the inherited keyed collection.
    /// Adding a setting therefore takes two edits: an Add call with a default of the right type,
    /// and a property that uses exactly the same key.
    /// </summary>
    public class LteTddPvtInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Passes ListSequencerMeasBitMap.LteTdFdd to the base constructor and sets no values
        /// itself; default values are registered only in DoConstructVariables.
        /// </summary>
        public LteTddPvtInterface()
            : base(ListSequencerMeasBitMap.LteTdFdd)
        {
        }
        /// <summary>
        /// Registers each input setting under its key, and the type of each literal must match its
        /// property's cast. For example, 0 boxes an int for the int properties, 0.0 a double and
        /// 0.0f a float. If the stored value keeps its literal type, writing 0.0 instead of 0.0f
        /// for a float key such as ActiveIDPowerThreshold makes its (float) getter throw
        /// InvalidCastException on the first read.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // One zero-length int array is passed to four Add calls: ModFormatUserEntryV,
            // ActiveStatusV, MidambleShiftsCodeChannelEntryV and MidambleShiftsUserEntryV. It has
            // no elements, so there is nothing in it to change through any of those keys.
            int[]   emptyIntArray   = new int[] { };
            // Default for PhaseRotateCodeChannelEntryV, typed float[] to match that property's
            // cast.
            float[]   emptyFloatArray = new float[] {};
            double[]  emptyDoubleArray     = new double[] {};
            // The double literal 4.5e6 is the default that InfoBW reads back with a (double) cast.
            Add("LTE TDD PVT Info BW", 4.5e6);
            // TD Start Slot and TD Slot Num are int keys, read by StartSlot and SlotNum, and both
            // start at 0.
            Add("TD Start Slot", 0);
            Add("TD Slot Num", 0);
            // The ramp and off-power settings from here through DownEndLevel all default to 0.0 as
            // doubles, matching the (double) casts in their properties.
            Add("RampTimeLength", 0.0);
            Add("UEOffPowerLimit", 0.0);
            Add("BTSOffPowerLimit", 0.0);
            Add("MaxRampUpTime", 0.0);
            Add("MaxRampDownTime", 0.0);
            Add("UpStartLevel", 0.0);
            Add("UpEndLevel", 0.0);
            Add("DownStartLevel", 0.0);
            Add("DownEndLevel", 0.0);
            Add("DisableFilterDelayTruncation", true);
            // Alpha, SamplingFrequency and SignalChipRate use the f suffix because their getters
            // cast to float; 7.5e6f and 1.28e6f are float literals, not doubles.
            Add("Alpha", 0.22f);
            Add("SamplingFrequency", 7.5e6f);
            Add("SignalChipRate", 1.28e6f);
            Add("SpectralInversion", true);
            Add("Enable8PSKFeatures", false);
            Add("EnableHSDPAFeatures", true);
            // ModFormatIDMode and the other mode keys (ActiveIDThresholdSettingMode, ActiveIDMode,
            // MidambleShiftPowerMode, MidambleShiftMode) are plain ints starting at 0; this class
            // does not check their ranges.
            Add("ModFormatIDMode", 0);
            Add("ModFormatUserEntryV", emptyIntArray);
            Add("TdscdmaSubFrameNumberUnderTest", 1);
            Add("TdscdmaSubFrameUnderTest", 0);
            // The only string-valued setting starts as the text TS1, and TdscdmaSlotUnderTest
            // reads it back with a (string) cast.
            Add("TdscdmaSlotUnderTest", "TS1");
            Add("TdscdmaMaxUserNum", 0);
            Add("ActiveIDThresholdSettingMode", 0);
            Add("ActiveIDPowerThreshold", 0.0f);
            Add("TdscdmaScrambleCodeID", 0);
            Add("TdscdmaBaseMidAmbleID", 0);
            // This key starts with a lowercase p, unlike the PhaseRotateEstimateFlag property;
            // both accessors of that property use this exact spelling.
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
            // Seven int keys, TdscdmaMaxUserNum0 through TdscdmaMaxUserNum6, each with its own
            // property. They are separate entries from the TdscdmaMaxUserNum key added above.
            Add("TdscdmaMaxUserNum0", 0);
            Add("TdscdmaMaxUserNum1", 0);
            Add("TdscdmaMaxUserNum2", 0);
            Add("TdscdmaMaxUserNum3", 0);
            Add("TdscdmaMaxUserNum4", 0);
            Add("TdscdmaMaxUserNum5", 0);
            Add("TdscdmaMaxUserNum6", 0);
            Add("ActiveSlotThresholdIndB", 0.0f);
            Add("NoPilot", false);
            Add("TdscdmaMultiCarrierFilterOn", true);
            Add("MidambleShiftMode", 0);
            Add("MidambleShiftsUserEntryV", emptyIntArray);
            // FrameTriggerOn and CarrierFreqShiftFlag are bools defaulting to false.
            // FrameTriggerDelayInSeconds and CarrierFreqOffset are floats, so their defaults are
            // written as 0.0f.
            Add("FrameTriggerOn", false);
            Add("FrameTriggerDelayInSeconds", 0.0f);
            Add("CarrierFreqShiftFlag", false);
            Add("CarrierFreqOffset", 0.0f);
            Add("TdTimeSlot", 0);
            // From here the keys are PvTTdscdma.NameStrings constants, not literals. The Add call
            // and its property stay in step as long as both use the same constant; the defaults
            // here are int 2000, bool false and double -60.0.
            Add(PvTTdscdma.NameStrings.PointsInResultTrace, 2000);
            Add(PvTTdscdma.NameStrings.RRCFilterIsUsed, false);
            Add(PvTTdscdma.NameStrings.NoiseFloor, -60.0);

            // Two nine-element double arrays, filled with zeros by the runtime, serve as defaults
            // for the expected slot start and width times. A read through ExpectSlotStartTime or
            // ExpectSlotWidthTime before any set yields nine zeros.
            double[] expectSlotStartTimes = new double[9];
            double[] expectSlotWidthTimes = new double[9];
            Add(PvTTdscdma.NameStrings.ExpectSlotStartTime, expectSlotStartTimes);
            Add(PvTTdscdma.NameStrings.ExpectSlotWidthTime, expectSlotWidthTimes);

            // A second zero-length double array, passed as the default to all six custom mask
            // vectors below.
            double[] emptyBoundingVector = new double[] { };
            Add("TDSCDMA PVT BebopDemod", true);
            // default(RadioDevice) gives that type's zero or null value, and the RadioDevice
            // property casts the stored value back to RadioDevice.
            Add("TDSCDMA PVT Radio Device", default(RadioDevice));
            Add("TDSCDMA PVT MBDFlag", true);
            // AverageType is the alias for Agilent.SA.GPSA.AverageType declared in the using
            // directives. The stored default and the AverageType property's cast therefore name
            // the same type.
            Add("TDSCDMA PVT AverageType", AverageType.Rms);
            Add("TDSCDMA PVT LimitTestOnOff", true);
            Add("TDSCDMA PVT MaskSelection", LimitMaskType.LimitMask3GppRel8);
            Add("TDSCDMA PVT Custom Lower Absolute Mask", emptyBoundingVector);
            // The key is spelled Ralative, and CustomLowMaskRel uses the same spelling in both
            // accessors. Changing it means changing all three strings together.
            Add("TDSCDMA PVT Custom Lower Ralative Mask", emptyBoundingVector);
            Add("TDSCDMA PVT Custom Lower Mask Time", emptyBoundingVector);
            // The lower and upper mask point counts both default to the int 4 and are read by
            // CustomLowMaskPoints and CustomUpMaskPoints.
            Add("TDSCDMA PVT Custom Lower Mask Points", 4);
            Add("TDSCDMA PVT Custom Upper Absolute Mask", emptyBoundingVector);
            Add("TDSCDMA PVT Custom Upper Relative Mask", emptyBoundingVector);
            Add("TDSCDMA PVT Custom Upper Mask Time", emptyBoundingVector);
            Add("TDSCDMA PVT Custom Upper Mask Points", 4);
       }

        /// <summary>
        /// Every property below follows one pattern. The getter casts this[key].Value to the
        /// declared type and the setter assigns the value under the same key. A value of another
        /// type stored under the key makes the getter throw InvalidCastException, and so does a
        /// double stored under an int key.
        /// </summary>
        public double InfoBW
        {
            get { return (double)(this["LTE TDD PVT Info BW"].Value); }
            set { this["LTE TDD PVT Info BW"].Value = value; }
        }
        /// <summary>
        /// SlotNum maps to the TD Slot Num key and StartSlot to TD Start Slot, so check the key
        /// string when editing either one.
        /// </summary>
        public int SlotNum
        {
            get { return (int)(this["TD Slot Num"].Value); }
            set { this["TD Slot Num"].Value = value; }
        }
        public int StartSlot
        {
            get { return (int)(this["TD Start Slot"].Value); }
            set { this["TD Start Slot"].Value = value; }
        }
        public double RampTimeLength
        {
            get { return (double)(this["RampTimeLength"].Value); }
            set { this["RampTimeLength"].Value = value; }
        }
        public double UEOffPowerLimit
        {
            get { return (double)(this["UEOffPowerLimit"].Value); }
            set { this["UEOffPowerLimit"].Value = value; }
        }
        public double BTSOffPowerLimit
        {
            get { return (double)(this["BTSOffPowerLimit"].Value); }
            set { this["BTSOffPowerLimit"].Value = value; }
        }
        public double MaxRampDownTime
        {
            get { return (double)(this["MaxRampDownTime"].Value); }
            set { this["MaxRampDownTime"].Value = value; }
        }
        public double MaxRampUpTime
        {
            get { return (double)(this["MaxRampUpTime"].Value); }
            set { this["MaxRampUpTime"].Value = value; }
        }
        /// <summary>
        /// The four ramp level properties use the shorter keys UpStartLevel, UpEndLevel,
        /// DownStartLevel and DownEndLevel rather than their own names.
        /// </summary>
        public double RampUpStartLevel
        {
            get { return (double)(this["UpStartLevel"].Value); }
            set { this["UpStartLevel"].Value = value; }
        }
        public double RampUpEndLevel
        {
            get { return (double)(this["UpEndLevel"].Value); }
            set { this["UpEndLevel"].Value = value; }
        }
        public double RampDownStartLevel
        {
            get { return (double)(this["DownStartLevel"].Value); }
            set { this["DownStartLevel"].Value = value; }
        }
        public double RampDownEndLevel
        {
            get { return (double)(this["DownEndLevel"].Value); }
            set { this["DownEndLevel"].Value = value; }
        }
        public bool DisableFilterDelayTruncation
        {
            get { return (bool)(this["DisableFilterDelayTruncation"].Value); }
            set { this["DisableFilterDelayTruncation"].Value = value; }
        }
        public float Alpha
        {
            get { return (float)(this["Alpha"].Value); }
            set { this["Alpha"].Value = value; }
        }
        public float SamplingFrequency
        {
            get { return (float)(this["SamplingFrequency"].Value); }
            set { this["SamplingFrequency"].Value = value; }
        }
        public float SignalChipRate
        {
            get { return (float)(this["SignalChipRate"].Value); }
            set { this["SignalChipRate"].Value = value; }
        }
        public bool SpectralInversion
        {
            get { return (bool)(this["SpectralInversion"].Value); }
            set { this["SpectralInversion"].Value = value; }
        }
        public bool Enable8PSKFeatures
        {
            get { return (bool)(this["Enable8PSKFeatures"].Value); }
            set { this["Enable8PSKFeatures"].Value = value; }
        }
        public bool EnableHSDPAFeatures
        {
            get { return (bool)(this["EnableHSDPAFeatures"].Value); }
            set { this["EnableHSDPAFeatures"].Value = value; }
        }
        public int ModFormatIDMode
        {
            get { return (int)this["ModFormatIDMode"].Value; }
            set { this["ModFormatIDMode"].Value = value;  }
        }
        /// <summary>
        /// Its default is the zero-length array registered in DoConstructVariables, and the getter
        /// casts the stored value to int[].
        /// </summary>
        public int[] ModFormatUserEntryV
        {
            get { return (int[]) this["ModFormatUserEntryV"].Value; }
            set { this["ModFormatUserEntryV"].Value = value;  }
        }
        public int TdscdmaSubFrameNumberUnderTest
        {
            get { return (int)this["TdscdmaSubFrameNumberUnderTest"].Value; }
            set { this["TdscdmaSubFrameNumberUnderTest"].Value = value;  }
        }
        public int TdscdmaSubFrameUnderTest
        {
            get { return (int)this["TdscdmaSubFrameUnderTest"].Value; }
            set { this["TdscdmaSubFrameUnderTest"].Value = value; }
        }
        /// <summary>
        /// Reads back the string registered with the default text TS1; a stored value of any other
        /// reference type fails the (string) cast.
        /// </summary>
        public string TdscdmaSlotUnderTest
        {
            get { return (string)this["TdscdmaSlotUnderTest"].Value; }
            set { this["TdscdmaSlotUnderTest"].Value = value;  }
        }
        /// <summary>
        /// Reads the TdscdmaMaxUserNum key, which is distinct from the seven numbered keys further
        /// down.
        /// </summary>
        public int TdscdmaMaxUserNum
        {
            get { return (int)(this["TdscdmaMaxUserNum"].Value); }
            set { this["TdscdmaMaxUserNum"].Value = value;  }
        }
        public int ActiveIDThresholdSettingMode
        {
            get { return (int)(this["ActiveIDThresholdSettingMode"].Value); }
            set { this["ActiveIDThresholdSettingMode"].Value = value;  }
        }
        public float ActiveIDPowerThreshold
        {
            get { return (float)(this["ActiveIDPowerThreshold"].Value); }
            set { this["ActiveIDPowerThreshold"].Value = value;  }
        }
        public int TdscdmaScrambleCodeID
        {
            get { return (int)(this["TdscdmaScrambleCodeID"].Value); }
            set { this["TdscdmaScrambleCodeID"].Value = value; }
        }
        public int TdscdmaBaseMidAmbleID
        {
            get { return (int)(this["TdscdmaBaseMidAmbleID"].Value); }
            set { this["TdscdmaBaseMidAmbleID"].Value = value; }
        }
        /// <summary>
        /// Maps to the key phaseRotateEstimateFlag, which starts with a lowercase p.
        /// </summary>
        public bool PhaseRotateEstimateFlag
        {
            get { return (bool)(this["phaseRotateEstimateFlag"].Value); }
            set { this["phaseRotateEstimateFlag"].Value = value; }
        }
        public int FrequencyReference
        {
            get { return (int)(this["FrequencyReference"].Value); }
            set { this["FrequencyReference"].Value = value; }
        }
        public int UpDnSwitchPoint
        {
            get { return (int)(this["UpDnSwitchPoint"].Value); }
            set { this["UpDnSwitchPoint"].Value = value; }
        }
        public int TdscdmaDLPilotID
        {
            get { return (int)(this["TdscdmaDLPilotID"].Value); }
            set { this["TdscdmaDLPilotID"].Value = value; }
        }
        public bool EvmIncludingIQOffset
        {
            get { return (bool)(this["EvmIncludingIQOffset"].Value); }
            set { this["EvmIncludingIQOffset"].Value = value; }
        }
        public bool UseMultiChannelEstimator
        {
            get { return (bool)(this["UseMultiChannelEstimator"].Value); }
            set { this["UseMultiChannelEstimator"].Value = value; }
        }
        public int ActiveIDMode
        {
            get { return (int)this["ActiveIDMode"].Value; }
            set { this["ActiveIDMode"].Value = value; }
        }
        public int[] ActiveStatusV
        {
            get { return (int[])(this["ActiveStatusV"].Value); }
            set { this["ActiveStatusV"].Value = value; }
        }
        public int MidambleShiftPowerMode
        {
            get { return (int)this["MidambleShiftPowerMode"].Value; }
            set { this["MidambleShiftPowerMode"].Value = value; }
        }
        public int[] MidambleShiftsCodeChannelEntryV
        {
            get { return (int[])(this["MidambleShiftsCodeChannelEntryV"].Value); }
            set { this["MidambleShiftsCodeChannelEntryV"].Value = value; }
        }
        public float[] PhaseRotateCodeChannelEntryV
        {
            get { return (float[])(this["PhaseRotateCodeChannelEntryV"].Value); }
            set { this["PhaseRotateCodeChannelEntryV"].Value = value; }
        }
        public bool TdscdmaMidAmbleDerivationDirection
        {
            get { return (bool)(this["TdscdmaMidAmbleDerivationDirection"].Value); }
            set { this["TdscdmaMidAmbleDerivationDirection"].Value = value; }
        }
        public int TdscdmaSubFrameBoundaryStart
        {
            get { return (int)this["TdscdmaSubFrameBoundaryStart"].Value; }
            set { this["TdscdmaSubFrameBoundaryStart"].Value = value; }
        }
        public int TdscdmaSubFrameOffset
        {
            get { return (int)this["TdscdmaSubFrameOffset"].Value; }
            set { this["TdscdmaSubFrameOffset"].Value = value; }
        }
        public int TdscdmaSOADLPilotID
        {
            get { return (int)this["TdscdmaSOADLPilotID"].Value; }
            set { this["TdscdmaSOADLPilotID"].Value = value; }
        }
        public int TdscdmaULPilotID
        {
            get { return (int)this["TdscdmaULPilotID"].Value; }
            set { this["TdscdmaULPilotID"].Value = value; }
        }
        public int TdscdmaRelativeTimingReference
        {
            get { return (int)this["TdscdmaRelativeTimingReference"].Value; }
            set { this["TdscdmaRelativeTimingReference"].Value = value; }
        }
        public int TdscdmaMaxUserNum0
        {
            get { return (int)this["TdscdmaMaxUserNum0"].Value; }
            set { this["TdscdmaMaxUserNum0"].Value = value; }
        }
        public int TdscdmaMaxUserNum1
        {
            get { return (int)this["TdscdmaMaxUserNum1"].Value; }
            set { this["TdscdmaMaxUserNum1"].Value = value; }
        }
        public int TdscdmaMaxUserNum2
        {
            get { return (int)this["TdscdmaMaxUserNum2"].Value; }
            set { this["TdscdmaMaxUserNum2"].Value = value; }
        }
        public int TdscdmaMaxUserNum3
        {
            get { return (int)this["TdscdmaMaxUserNum3"].Value; }
            set { this["TdscdmaMaxUserNum3"].Value = value; }
        }
        public int TdscdmaMaxUserNum4
        {
            get { return (int)this["TdscdmaMaxUserNum4"].Value; }
            set { this["TdscdmaMaxUserNum4"].Value = value; }
        }
        public int TdscdmaMaxUserNum5
        {
            get { return (int)this["TdscdmaMaxUserNum5"].Value; }
            set { this["TdscdmaMaxUserNum5"].Value = value; }
        }
        public int TdscdmaMaxUserNum6
        {
            get { return (int)this["TdscdmaMaxUserNum6"].Value; }
            set { this["TdscdmaMaxUserNum6"].Value = value; }
        }
        public float ActiveSlotThresholdIndB
        {
            get { return (float)(this["ActiveSlotThresholdIndB"].Value); }
            set { this["ActiveSlotThresholdIndB"].Value = value; }
        }
        public bool NoPilot
        {
            get { return (bool)(this["NoPilot"].Value); }
            set { this["NoPilot"].Value = value; }
        }
        /// <summary>
        /// Reads the TDSCDMA PVT MBDFlag key, which is registered among the TDSCDMA PVT entries and
        /// defaults to true.
        /// </summary>
        public bool MBDFlag
        {
            get { return (bool)(this["TDSCDMA PVT MBDFlag"].Value); }
            set { this["TDSCDMA PVT MBDFlag"].Value = value; }
        }
        /// <summary>
        /// The property name capitalizes TDSCDMA, while the key it reads is
        /// TdscdmaMultiCarrierFilterOn, as registered in DoConstructVariables.
        /// </summary>
        public bool TDSCDMAMultiCarrierFilterOn
        {
            get { return (bool)(this["TdscdmaMultiCarrierFilterOn"].Value); }
            set { this["TdscdmaMultiCarrierFilterOn"].Value = value; }
        }
        public int MidambleShiftMode
        {
            get { return (int)this["MidambleShiftMode"].Value; }
            set { this["MidambleShiftMode"].Value = value; }
        }
        public int[] MidambleShiftsUserEntryV
        {
            get { return (int[])(this["MidambleShiftsUserEntryV"].Value); }
            set { this["MidambleShiftsUserEntryV"].Value = value; }
        }
        public bool FrameTriggerOn
        {
            get { return (bool)(this["FrameTriggerOn"].Value); }
            set { this["FrameTriggerOn"].Value = value; }
        }
        /// <summary>
        /// The property takes and returns float, not double. A value put under this key by any path
        /// other than this setter must be a float, or the getter's cast fails.
        /// </summary>
        public float FrameTriggerDelayInSeconds
        {
            get { return (float)(this["FrameTriggerDelayInSeconds"].Value); }
            set { this["FrameTriggerDelayInSeconds"].Value = value; }
        }
        public bool CarrierFreqShiftFlag
        {
            get { return (bool)(this["CarrierFreqShiftFlag"].Value); }
            set { this["CarrierFreqShiftFlag"].Value = value; }
        }
        public float CarrierFreqOffset
        {
            get { return (float)(this["CarrierFreqOffset"].Value); }
            set { this["CarrierFreqOffset"].Value = value; }
        }
        public int TdTimeSlot
        {
            get { return (int)(this["TdTimeSlot"].Value); }
            set { this["TdTimeSlot"].Value = value; }
        }
        /// <summary>
        /// Returns the value default(RadioDevice) produced in DoConstructVariables until something
        /// sets it.
        /// </summary>
        public RadioDevice RadioDevice
        {
            get { return (RadioDevice)this["TDSCDMA PVT Radio Device"].Value; }
            set { this["TDSCDMA PVT Radio Device"].Value = value; }
        }
        public bool BebopDemod
        {
            get { return (bool)this["TDSCDMA PVT BebopDemod"].Value; }
            set { this["TDSCDMA PVT BebopDemod"].Value = value; }
        }
        public bool LimitTestOnOff
        {
            get { return (bool)this["TDSCDMA PVT LimitTestOnOff"].Value; }
            set { this["TDSCDMA PVT LimitTestOnOff"].Value = value; }
        }
        public LimitMaskType MaskSelection
        {
            get { return (LimitMaskType)this["TDSCDMA PVT MaskSelection"].Value; }
            set { this["TDSCDMA PVT MaskSelection"].Value = value; }
        }
        /// <summary>
        /// Each of the six custom mask properties starts from the zero-length array registered for
        /// its key in DoConstructVariables.
        /// </summary>
        public double[] CustomLowMaskAbs
        {
            get { return (double[])this["TDSCDMA PVT Custom Lower Absolute Mask"].Value; }
            set { this["TDSCDMA PVT Custom Lower Absolute Mask"].Value = value; }
        }
        public double[] CustomLowMaskRel
        {
            get { return (double[])this["TDSCDMA PVT Custom Lower Ralative Mask"].Value; }
            set { this["TDSCDMA PVT Custom Lower Ralative Mask"].Value = value; }
        }
        public double[] CustomLowMaskTime
        {
            get { return (double[])this["TDSCDMA PVT Custom Lower Mask Time"].Value; }
            set { this["TDSCDMA PVT Custom Lower Mask Time"].Value = value; }
        }

        public int CustomLowMaskPoints 
        {
            get { return (int)this["TDSCDMA PVT Custom Lower Mask Points"].Value; }
            set { this["TDSCDMA PVT Custom Lower Mask Points"].Value = value; }
        }
        public double[] CustomUpMaskAbs
        {
            get { return (double[])this["TDSCDMA PVT Custom Upper Absolute Mask"].Value; }
            set { this["TDSCDMA PVT Custom Upper Absolute Mask"].Value = value; }
        }
        public double[] CustomUpMaskRel
        {
            get { return (double[])this["TDSCDMA PVT Custom Upper Relative Mask"].Value; }
            set { this["TDSCDMA PVT Custom Upper Relative Mask"].Value = value; }
        }
        public double[] CustomUpMaskTime
        {
            get { return (double[])this["TDSCDMA PVT Custom Upper Mask Time"].Value; }
            set { this["TDSCDMA PVT Custom Upper Mask Time"].Value = value; }
        }

        public int CustomUpMaskPoints 
        {
            get { return (int)this["TDSCDMA PVT Custom Upper Mask Points"].Value; }
            set { this["TDSCDMA PVT Custom Upper Mask Points"].Value = value; }
        }
        /// <summary>
        /// RrcFilterIsUsed, PointsInResultTrace, NoiseFloor and the two ExpectSlot properties use
        /// NameStrings constants that DoConstructVariables registers, with defaults false, 2000,
        /// -60.0 and nine-element zero arrays.
        /// </summary>
        public bool RrcFilterIsUsed
        {
            get { return (bool)(this[PvTTdscdma.NameStrings.RRCFilterIsUsed].Value); }
            set { this[PvTTdscdma.NameStrings.RRCFilterIsUsed].Value = value; }
        }
        public AverageType AverageType
        {
            get { return (AverageType)this["TDSCDMA PVT AverageType"].Value; }
            set { this["TDSCDMA PVT AverageType"].Value = value; }
        }

        public int PointsInResultTrace
        {
            get { return (int)this[PvTTdscdma.NameStrings.PointsInResultTrace].Value; }
            set { this[PvTTdscdma.NameStrings.PointsInResultTrace].Value = value; }
        }

        public double NoiseFloor
        {
            get { return (double)this[PvTTdscdma.NameStrings.NoiseFloor].Value; }
            set { this[PvTTdscdma.NameStrings.NoiseFloor].Value = value; }
        }

        public double[] ExpectSlotStartTime
        {
            get { return (double[])this[PvTTdscdma.NameStrings.ExpectSlotStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.ExpectSlotStartTime].Value = value; }
        }

        public double[] ExpectSlotWidthTime
        {
            get { return (double[])this[PvTTdscdma.NameStrings.ExpectSlotWidthTime].Value; }
            set { this[PvTTdscdma.NameStrings.ExpectSlotWidthTime].Value = value; }
        }

        /// <summary>
        /// From here to the end, the keys are NameStrings constants that DoConstructVariables does
        /// not add, so these entries get no default from this class. Each getter's cast still
        /// requires the stored value to have the declared type, a double for this one.
        /// </summary>
        public double ActualSampleInterval
        {
            get { return (double)this[PvTTdscdma.NameStrings.Actual_SampleInterval].Value; }
            set { this[PvTTdscdma.NameStrings.Actual_SampleInterval].Value = value; }
        }
        public double DecimatedAcquisitionTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.Decimated_AcquisitionTime].Value; }
            set { this[PvTTdscdma.NameStrings.Decimated_AcquisitionTime].Value = value; }
        }
        /// <summary>
        /// The only int among the decimated acquisition values; a double stored here would make the
        /// (int) unboxing throw.
        /// </summary>
        public int DecimatedAcquisitionPoints
        {
            get { return (int)this[PvTTdscdma.NameStrings.Decimated_AcquisitionPoints].Value; }
            set { this[PvTTdscdma.NameStrings.Decimated_AcquisitionPoints].Value = value; }
        }
        public double DecimatedSampleInterval
        {
            get { return (double)this[PvTTdscdma.NameStrings.Decimated_SampleInterval].Value; }
            set { this[PvTTdscdma.NameStrings.Decimated_SampleInterval].Value = value; }
        }
        public double TriggerDiffTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.TriggerDiffTime].Value; }
            set { this[PvTTdscdma.NameStrings.TriggerDiffTime].Value = value; }
        }
        public double MeanPower
        {
            get { return (double)this[PvTTdscdma.NameStrings.MeanPower].Value; }
            set { this[PvTTdscdma.NameStrings.MeanPower].Value = value; }
        }
        /// <summary>
        /// RampUpTime and RampDownTime are separate keys from their start and stop times. Nothing
        /// in this class derives one from the others, so code that stores them must keep them
        /// consistent.
        /// </summary>
        public double RampUpStartTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.RampUpStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampUpStartTime].Value = value; }
        }
        public double RampUpStopTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.RampUpStopTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampUpStopTime].Value = value; }
        }
        public double RampUpTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.RampUpTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampUpTime].Value = value; }
        }
        public double RampDownStartTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.RampDownStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampDownStartTime].Value = value; }
        }
        public double RampDownStopTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.RampDownStopTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampDownStopTime].Value = value; }
        }
        public double RampDownTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.RampDownTime].Value; }
            set { this[PvTTdscdma.NameStrings.RampDownTime].Value = value; }
        }

        /// <summary>
        /// Cast to ArraySegmentEx&lt;float&gt; from Agilent.Common.MemoryManager; any other stored
        /// type throws on read.
        /// </summary>
        public ArraySegmentEx<float> IqDataMagSqr
        {
            get { return (ArraySegmentEx<float>)this[PvTTdscdma.NameStrings.IQ_Data_MagSqr].Value; }
            set { this[PvTTdscdma.NameStrings.IQ_Data_MagSqr].Value = value; }
        }

        /// <summary>
        /// SlotFound is a bool stored beside SlotStartTime, SlotWidthTime and SlotPower. This class
        /// does not tie those doubles to the flag, so reading them does not check SlotFound first.
        /// </summary>
        public bool SlotFound
        {
            get { return (bool)this[PvTTdscdma.NameStrings.SlotFound].Value; }
            set { this[PvTTdscdma.NameStrings.SlotFound].Value = value; }
        }
        public double SlotStartTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.SlotStartTime].Value; }
            set { this[PvTTdscdma.NameStrings.SlotStartTime].Value = value; }
        }
        public double SlotWidthTime
        {
            get { return (double)this[PvTTdscdma.NameStrings.SlotWidthTime].Value; }
            set { this[PvTTdscdma.NameStrings.SlotWidthTime].Value = value; }
        }
        public double SlotPower
        {
            get { return (double)this[PvTTdscdma.NameStrings.SlotPower].Value; }
            set { this[PvTTdscdma.NameStrings.SlotPower].Value = value; }
        }
    }
}
