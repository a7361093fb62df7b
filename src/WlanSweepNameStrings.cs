/*
 * Holds the string keys under which WLAN sweep variables are stored, gathered in one class so that
 * code using the same variable refers to a single shared constant.
 */
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Name strings of WLAN sweep mac variables.
    /// </summary>
    public class WlanSweepNameStrings
    {
        /// <summary>
        /// Each constant's value matches its own identifier exactly, so a key reads the same in
        /// code as in the stored variable set.
        /// </summary>
        public const string Impedance = "Impedance";
        public const string TxFrequency = "TxFrequency";
        public const string StartFrequency = "StartFrequency";
        public const string ClearPeakHold = "ClearPeakHold";
        public const string BandPowers = "BandPowers";
        public const string OutputBinPower = "OutputBinPower";
        public const string ErrorStatus = "ErrorStatus";
        public const string IQ_Data_dBm = "IQ_Data_dBm";
        public const string ZeroSpanTrace = "ZeroSpanTrace";
        public const string SpecTraceOut = "SpecTraceOut";
        public const string SpecTrace10khz = "SpecTrace10khz";
        public const string IQ_Raw_Data = "IQ_Raw_Data";
        public const string MaxRfEnvPower = "MaxRfEnvPower";
        public const string DetectType = "DetectType";
        public const string NoiseBwRatio = "NoiseBwRatio";
        public const string TotalPower = "TotalPower";
    }
}
