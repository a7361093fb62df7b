namespace Agilent.SA.MAC.IbSpurious
{
    /// <summary>
    /// Agilent.SA.MAC.IbSpurious.FFTNameStrings contains static strings used in Data and Variable Names.
    /// </summary>
    public class FFTNameStrings
    {
        /// <summary>
        /// Input Impedance Configuration Variable
        /// </summary>
        public const string Impedance = "Impedance"; //Ohms

        /// <summary>
        /// Transmitter Carrier Frequency
        /// </summary>
        public const string TxFrequency = "TxFrequency";
        
        /// <summary>
        /// Clear peak hold
        /// </summary>
        public const string ClearPeakHold = "ClearPeakHold";
        
        
        /// <summary>
        /// Guard Interval for EDR packets
        /// </summary>
        public const string GuardInterval = "GuardInterval";
       
        /// <summary>
        /// Variability in the timing of the start of the guard interval for EDR packets
        /// </summary>
        public const string TimeGuardDelay = "TimeGuardDelay";

        public const string BandPowers = "BandPowers";
        public const string FftBandPowers = "FftBandPowers";

        ///////////////////////////////////////////////////////////////////////////
        //
        //            RESULTS
        //

        /// <summary>
        /// Whether EDR is found
        /// </summary>
        public const string EDRSyncFound = "EDRSyncFound";

        public const string AverageNumber = "AverageNumber";
        public const string AverageState = "AverageState";

        /// <summary>
        /// The channel index that is the closest to the transmitter carrier frequency.
        /// </summary>
        public const string TxRefIndex = "TxRefIndex";

        /// <summary>
        /// Power of the BT channel.  If there is a transmission on a MHz multiple of the TxRefIndex,
        /// then this TxRefPower will contain that value.  Otherwise, N/A will be displayed.
        /// </summary>
        public const string TxRefPower = "TxRefPower";
        /// <summary>
        /// Power of the channel that is 500 kHz higher than TxRefIndex
        /// </summary>
        public const string Pos500kHzTxPower = "Pos500kHzTxPower";
        /// <summary>
        /// Power of the channel that is 500 kHz lower than TxRefIndex
        /// </summary>
        public const string Neg500kHzTxPower = "Neg500kHzTxPower";
        /// <summary>
        /// BandPowersStartFreq
        /// </summary>
        public const string BandPowersStartFreq = "BandPowersStartFreq";
        /// <summary>
        /// BandPowersStopFreq
        /// </summary>
        public const string BandPowersStopFreq = "BandPowersStopFreq";
        /// <summary>
        /// Status
        /// </summary>
        public const string ErrorStatus = "ErrorStatus";
        /// <summary>
        /// The output bin power
        /// </summary>
        public const string IQ_Data_dBm = "IQ_Data_MagSqr";
        /// <summary>
        /// data
        /// </summary>
        public const string RF_Envelope = "RF_Envelope";

        /// <summary>
        /// This constant reads "FftData_MagSqr", while IQ_Data_dBm above maps to "IQ_Data_MagSqr".
        /// Lookups that use these names must use the string values, not the constant names.
        /// </summary>
        public const string FftData_MagSqr = "FftData_MagSqr";
        public const string IQ_Raw_Data = "IQ_Raw_Data";
       
        /// <summary>
        /// Max RfEnvelope power 
        /// </summary>
        public const string MaxRfEnvPower = "MaxRfEnvPower";
        /// <summary>
        /// The Guard Interval Start Time
        /// </summary>
        public const string GuardIntervalStart = "GuardIntervalStart";
        /// <summary>
        /// The Burst Falling Time
        /// </summary>
        public const string BurstFallingEdge = "BurstFallingEdge";
        /// <summary>
        /// Detector type
        /// </summary>
        public const string DetectType = "DetectType";
        /// <summary>
        /// FFT Overlap Factor
        /// </summary>
        public const string FftOverlapFactor = "FftOverlapFactor";
        public const string SyncStep = "SyncStep";

        /// <summary>
        /// RFEnvelope Rbw
        /// </summary>
        public const string RFEnvelopeRbw = "RFEnvelopeRbw";
        /// <summary>
        /// Measurement method V2 or V3
        /// </summary>
        public const string MeasMethod = "MeasMethod";
    }
}
