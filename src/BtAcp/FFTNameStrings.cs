using System;

namespace Agilent.SA.MAC.BtAcp
{
    /// <summary>
    /// Fft results data name
    /// </summary>
    public class FFTNameStrings
    {
        /// <summary>
        /// Impedance, O dB/50 Ohm, 6.02 dB/75 Ohm.
        /// </summary>
        public const string Impedance = "Impedance";
        /// <summary>
        /// Transmit Frequency
        /// </summary>
        public const string TxFrequency = "TxFrequency";
        /// <summary>
        /// Clear Peak Hold
        /// </summary>
        public const string ClearPeakHold = "ClearPeakHold";
        /// <summary>
        /// Guard Interval
        /// </summary>
        public const string GuardInterval = "GuardInterval";
        /// <summary>
        /// Band Powers
        /// </summary>
        public const string BandPowers = "BandPowers";
        /// <summary>
        /// Average Number
        /// </summary>
        public const string AverageNumber = "AverageNumber";
        /// <summary>
        /// Average State
        /// </summary>
        public const string AverageState = "AverageState";
        /// <summary>
        /// Trace Average Type
        /// </summary>
        public const string TraceAverageType = "TraceAverageType";
        /// <summary>
        /// Used for Power/Channel.
        /// </summary>
        public const string TxRefIndex = "TxRefIndex";
        /// <summary>
        /// Tx Power Ref
        /// </summary>
        public const string TxRefPower = "TxRefPower";
        /// <summary>
        /// Pos1MHz
        /// </summary>
        public const string Pos1MHzTxPower = "Pos1MHzTxPower";
        /// <summary>
        /// Neg1MHz
        /// </summary>
        public const string Neg1MHzTxPower = "Neg1MHzTxPower";
        /// <summary>
        /// Band Powers Start Frequency
        /// </summary>
        public const string BandPowersStartFreq = "BandPowersStartFreq";
        /// <summary>
        /// Band Powers Stop Frequency
        /// </summary>
        public const string BandPowersStopFreq = "BandPowersStopFreq";
        /// <summary>
        /// Error status
        /// </summary>
        public const string ErrorStatus = "ErrorStatus";
        /// <summary>
        /// I/Q Data in dBm
        /// </summary>
        public const string IQ_Data_dBm = "IQ_Data_dBm";
        /// <summary>
        /// FFT in Mag Square
        /// </summary>
        public const string FftData_MagSqr = "FftData_MagSqr";
        /// <summary>
        /// I/Q Raw Data
        /// </summary>
        public const string IQ_Raw_Data = "IQ_Raw_Data";
        /// <summary>
        /// RF Envelope Power.
        /// </summary>
        public const string MaxRfEnvPower = "MaxRfEnvPower";
        /// <summary>
        /// Guard Interval Start
        /// </summary>
        public const string GuardIntervalStart = "GuardIntervalStart";
        /// <summary>
        /// Burst Falling Edge
        /// </summary>
        public const string BurstFallingEdge = "BurstFallingEdge";
        /// <summary>
        /// Physics Detecttype
        /// </summary>
        public const string DetectType = "DetectType";
        /// <summary>
        /// Fft overlap factor
        /// </summary>
        public const string FftOverlapFactor = "FftOverlapFactor";
        /// <summary>
        /// RF Envelope 
        /// </summary>
        public const string RF_Envelope = "RF_Envelope";
        /// <summary>
        /// RF Env RBW
        /// </summary>
        public const string RFEnvelopeRbw = "RFEnvelopeRbw";
        /// <summary>
        /// Fft measure method
        /// </summary>
        public const string FftMeasMethod = "FftMeasMethod";
        /// <summary>
        /// Total Channel
        /// </summary>
        public const string TotalChannel = "TotalChannel";
        /// <summary>
        /// LimitTest State
        /// </summary>
        public const string LimitTestState = "LimitTestState";
        /// <summary>
        /// FarLimit
        /// </summary>
        public const string FarLimit = "FarLimit";
        /// <summary>
        /// NearLimit
        /// </summary>
        public const string NearLimit = "NearLimit";
        /// <summary>
        /// NumOfExceptions
        /// </summary>
        public const string NumOfExceptions = "NumOfExceptions";
        /// <summary>
        /// RelativeLimit
        /// </summary>
        public const string RelativeLimit = "RelativeLimit";
        /// <summary>
        /// TimeGuardDelay
        /// </summary>
        public const string TimeGuardDelay = "TimeGuardDelay";
        /// <summary>
        /// Pos500kHz
        /// </summary>
        public const string Pos500kHzTxPower = "Pos500kHzTxPower";
        /// <summary>
        /// Neg500kHz
        /// </summary>
        public const string Neg500kHzTxPower = "Neg500kHzTxPower";
    }
}
