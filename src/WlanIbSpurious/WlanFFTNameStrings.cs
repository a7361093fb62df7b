/*
 * Collects the key names of the measurement's variables as constants, so the code that writes a
 * value and the code that reads it use a single spelling.
 */
namespace Agilent.SA.MAC.WlanIbSpurious
{
    /// <summary>
    /// Names of the variables used by the WLAN FFT measurement.
    /// </summary>
    public class WlanFFTNameStrings
    {
        /// <summary>
        /// Each constant's value is the key text itself, except where noted below.
        /// </summary>
        public const string ClearPeakHold = "ClearPeakHold";
        public const string BandPowers = "BandPowers";
        public const string FftBandPowers = "FftBandPowers";
        public const string CaptureSuccess = "CaptureSuccess";
        public const string TxRefIndex = "TxRefIndex";
        public const string TxRefPower = "TxRefPower";
        /// <summary>
        /// This value matches the key
        /// "TotalPower".
        /// </summary>
        public const string TotalPower = "TotalPower";
        public const string Pos1TxPower = "Pos1TxPower";
        public const string Neg1TxPower = "Neg1TxPower";
        public const string Pos2TxPower = "Pos2TxPower";
        public const string Neg2TxPower = "Neg2TxPower";
        public const string BandPowersStartFreq = "BandPowersStartFreq";
        public const string BandPowersStopFreq = "BandPowersStopFreq";
        public const string ErrorStatus = "ErrorStatus";
        /// <summary>
        /// The value differs from the identifier. A lookup through IQ_Data_dBm finds the entry
        /// keyed IQ_Data_MagSqr.
        /// </summary>
        public const string IQ_Data_dBm = "IQ_Data_MagSqr";
        public const string RF_Envelope = "RF_Envelope";
        public const string FftData_MagSqr = "FftData_MagSqr";
        public const string IQ_Raw_Data = "IQ_Raw_Data";
        public const string MaxRfEnvPower = "MaxRfEnvPower";
        public const string GuardIntervalStart = "GuardIntervalStart";
        public const string BurstFallingEdge = "BurstFallingEdge";
        public const string DetectType = "DetectType";
        public const string FftOverlapFactor = "FftOverlapFactor";
        public const string SyncStep = "SyncStep";
        public const string RFEnvelopeRbw = "RFEnvelopeRbw";
        public const string MeasMethod = "MeasMethod";
    }
}
