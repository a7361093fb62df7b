namespace Agilent.SA.MAC.BlueTooth
{
    /// <summary>
    /// Sweep result date name
    /// </summary>
    public class SweepNameStrings
    {
        /// <summary>
        /// to keep syntrace results
        /// </summary>
        public const string SyncTrace = "SyncTrace";
        /// <summary>
        /// to keep zero span datas
        /// </summary>
        public const string ZeroSpanTrace = "ZeroSpanTrace";
        /// <summary>
        /// Impedance, O dB/50 Ohm, 6.02 dB/75 Ohm.
        /// </summary>
        public const string Impedance = "Impedance";
        /// <summary>
        /// TxFrequency
        /// </summary>
        public const string TxFrequency = "TxFrequency";
        /// <summary>
        /// Sweep start frequency
        /// </summary>
        public const string StartFrequency = "StartFrequency";
        /// <summary>
        /// Clear peak hold when true.
        /// </summary>
        public const string ClearPeakHold = "ClearPeakHold";
        /// <summary>
        /// Guard interval of GSM
        /// </summary>
        public const string GuardInterval = "GuardInterval";
        /// <summary>
        /// Band power
        /// </summary>
        public const string BandPowers = "BandPowers";
        /// <summary>
        /// Used for Power/Channel.
        /// </summary>
        public const string TxRefIndex = "TxRefIndex";
        /// <summary>
        /// Tx Power Ref
        /// </summary>
        public const string TxRefPower = "TxRefPower";
        /// <summary>
        /// +500KHz Power
        /// </summary>
        public const string Pos500kHzTxPower = "Pos500kHzTxPower";
        /// <summary>
        /// -500KHz Power
        /// </summary>
        public const string Neg500kHzTxPower = "Neg500kHzTxPower";
        /// <summary>
        /// The original name is outputBinPower.
        /// Which is sweep Bin out put power. 
        /// </summary>
        public const string OutputBinPower = "OutputBinPower";
        /// <summary>
        /// Band power start frequency
        /// </summary>
        public const string BandPowersStartFreq = "BandPowersStartFreq";
        /// <summary>
        /// Band power stop frequency
        /// </summary>
        public const string BandPowersStopFreq = "BandPowersStopFreq";
        /// <summary>
        /// Error status will be one if error is found.
        /// </summary>
        public const string ErrorStatus = "ErrorStatus";
        /// <summary>
        /// I/Q Data in dBm
        /// </summary>
        public const string IQ_Data_dBm = "IQ_Data_dBm";
        /// <summary>
        /// Ref level value.
        /// </summary>
        public const string SpecTraceOut = "SpecTraceOut";
        /// <summary>
        /// I/Q Raw Data from physics.
        /// </summary>
        public const string IQ_Raw_Data = "IQ_Raw_Data";
        /// <summary>
        /// RF envelop max value.
        /// </summary>
        public const string MaxRfEnvPower = "MaxRfEnvPower";
        /// <summary>
        /// Guard interval start of GSM.
        /// </summary>
        public const string GuardIntervalStart = "GuardIntervalStart";
        /// <summary>
        /// Burst falling edge.
        /// </summary>
        public const string BurstFallingEdge = "BurstFallingEdge";
        /// <summary>
        /// Detect type used in physics config.
        /// </summary>
        public const string DetectType = "DetectType";
        /// <summary>
        /// FFT overlap factor.
        /// </summary>
        public const string FftOverlapFactor = "FftOverlapFactor";
        /// <summary>
        /// NoiseBwRatio will be used during both FFT and Sweep calculation
        /// </summary>
        public const string NoiseBwRatio = "NoiseBwRatio";
    }
}
