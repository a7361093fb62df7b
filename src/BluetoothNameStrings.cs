/*
 * Defines named string constants under fixed identifiers so that other code can refer to the same
 * text without retyping it. Most values repeat their field name exactly, but a few differ, so go
 * by the value and not the field name when matching text.
 */
namespace Agilent.SA.MAC
{
    /// <summary>
    /// These are const fields, so the C# compiler copies each value into every assembly that uses
    /// it. Changing a value therefore needs those assemblies rebuilt, or they keep the old text.
    /// </summary>
    public class BluetoothNameStrings
    {
        public const string Impedance = "Impedance";
        /// <summary>
        /// Unlike most entries, this value contains spaces and differs from its field name. Code
        /// comparing by value must use "IQ Data dBm" exactly.
        /// </summary>
        public const string IQ_Data_dBm = "IQ Data dBm";

        /// <summary>
        /// The field name carries a Bluetooth prefix that the value lacks. A caller matching text
        /// sees "DemodDataLength", and the entry below follows the same pattern.
        /// </summary>
        public const string BluetoothDemodDataLength = "DemodDataLength";

        public const string BluetoothDemodData = "DemodData";

        public const string DemodBitsBin = "DemodBitsBin";

        public const string LEAdvA = "LEAdvA";

        public const string BlockFreqErrorV = "BlockFreqErrorV";

        public const string PeakDEVMV = "PeakDEVMV";

        public const string RmsDEVMV = "RmsDEVMV";

        public const string ErrorStatus = "ErrorStatus";

        public const string PacketType = "PacketType";

        public const string PacketTypeInput = "PacketTypeInput";

        public const string IQCompensation = "IQCompensation";

        public const string Payload = "Payload";

        public const string PayloadLength = "PayloadLength";

        public const string BurstSyncType = "BurstSyncType";

        public const string GFSKAvgPower = "GFSKAvgPower";

        public const string DPSKAvgPower = "DPSKAvgPower";

        public const string MeasuredBits = "MeasuredBits";

        public const string ErrorBits = "ErrorBits";

        public const string BER = "BER";


        public const string Init99DEVM = "Init99DEVM";

        public const string Limit8DPSK = "Limit8DPSK";

        /// <summary>
        /// The value matches this field name letter for letter, so the name is used as it stands.
        /// </summary>
        public const string LimistDQPSK = "LimistDQPSK";

        public const string LicensedBluetoothBFP = "LicensedBluetoothBFP";

        public const string LicensedBluetooth3FP = "LicensedBluetooth3FP";


        public const string HeaderFreqOffset = "HeaderFreqOffset";
        public const string MaxPosBlockFreqError = "MaxPosBlockFreqError";
        public const string MaxNegBlockFreqError = "MaxNegBlockFreqError";
        public const string MaxRmsDEVM = "MaxRmsDEVM";
        public const string MaxPeakDEVM = "MaxPeakDEVM";
        public const string NinetyNinthPercentileDEVM = "NinetyNinthPercentileDEVM";
        public const string DEVM99PassPercent = "DEVM99PassPercent";

        public const string GuardInterval = "GuardInterval";

        public const string BlocksIterated = "BlocksIterated";
        public const string PeakPower = "PeakPower";
        public const string AvgPower = "AvgPower";
        public const string CarrierFreq = "CarrierFreq";
        public const string DeltaF1Avg = "DeltaF1Avg";
        public const string DeltaF1Groups = "DeltaF1Groups";
        public const string DeltaF2Avg = "DeltaF2Avg";
        public const string DeltaF2Passes = "DeltaF2Passes";
        public const string DeltaF2Groups = "DeltaF2Groups";
        /// <summary>
        /// These four cover each pairing of Max or Min with DF1 or DF2.
        /// </summary>
        public const string MaxDF1Max = "MaxDF1Max";
        public const string MaxDF2Max = "MaxDF2Max";
        public const string MinDF1Max = "MinDF1Max";
        public const string MinDF2Max = "MinDF2Max";
        public const string MaxFreq = "MaxFreq";
        public const string MaxDrift = "MaxDrift";
        public const string MaxDriftRate = "MaxDriftRate";
        public const string NumGroups = "NumGroups";


        public const string MaxRfEnvPower = "MaxRfEnvPower";
        public const string ActualRfSpectrumRBW = "ActualRfSpectrumRBW";
        public const string OccupiedBW = "OccupiedBW";
        /// <summary>
        /// Start and stop markers come in pairs sharing a prefix: OutputPower, GFSK and DPSK.
        /// </summary>
        public const string OutputPowerStartMarker = "OutputPowerStartMarker";
        public const string OutputPowerStopMarker = "OutputPowerStopMarker";
        public const string GFSKStartMarker = "GFSKStartMarker";
        public const string GFSKStopMarker = "GFSKStopMarker";
        public const string DPSKStartMarker = "DPSKStartMarker";
        public const string DPSKStopMarker = "DPSKStopMarker";
    }
}
