/*
 * Constant names grouped by analysis type, each string identical to its identifier. Because they
 * are consts, their values are fixed into any referencing assembly when it is built, so renaming a
 * value requires rebuilding every caller. A changed string also stops matching anything that
 * stores or looks up the old text. Members outside a region sit directly in the class, so the
 * regions only group them and carry no meaning.
 */
namespace Agilent.SA.MAC
{
    public class SweepNameStrings
    {
        #region TRM Strings

        /// <summary>
        /// Each value spells its own identifier, so adding a name means repeating it exactly on
        /// both sides.
        /// </summary>
        public const string Impedance = "Impedance";
        public const string TxFrequency = "TxFrequency";
        public const string StartFrequency = "StartFrequency";
        public const string ClearPeakHold = "ClearPeakHold";
        public const string GuardInterval = "GuardInterval";
        public const string TimeGuardDelay = "TimeGuardDelay";
        public const string BandPowers = "BandPowers";
        public const string TxRefIndex = "TxRefIndex";
        public const string TxRefPower = "TxRefPower";
        public const string Pos500kHzTxPower = "Pos500kHzTxPower";
        public const string Neg500kHzTxPower = "Neg500kHzTxPower";
        public const string OutputBinPower = "OutputBinPower";
        public const string BandPowersStartFreq = "BandPowersStartFreq";
        public const string BandPowersStopFreq = "BandPowersStopFreq";
        public const string ErrorStatus = "ErrorStatus";
        public const string IQ_Data_dBm = "IQ_Data_dBm";
        public const string ZeroSpanTrace = "ZeroSpanTrace";

        #endregion

        #region SignalAnalysis Strings

        /// <summary>
        /// This group holds a single name.
        /// </summary>
        public const string SpecTraceOut = "SpecTraceOut";

        #endregion

        #region IQ50_Analysis Strings

        /// <summary>
        /// The IQ trace data for a specific capture
        /// </summary>
        public const string IQ_Raw_Data = "IQ_Raw_Data";

        /// <summary>
        /// This entry shares the IQ50 group with IQ_Raw_Data.
        /// </summary>
        public const string MaxRfEnvPower = "MaxRfEnvPower";

        #endregion

        /// <summary>
        /// The five names from here to NoiseBwRatio belong to no region.
        /// </summary>
        public const string GuardIntervalStart = "GuardIntervalStart";

        public const string BurstFallingEdge = "BurstFallingEdge";

        public const string DetectType = "DetectType";

        public const string FftOverlapFactor = "FftOverlapFactor";

        public const string NoiseBwRatio = "NoiseBwRatio";
        #region PowerCal56_Analysis

        /// <summary>
        /// These are the 1 MHz counterparts of the 500 kHz TRM entries above.
        /// </summary>
        public const string Pos1MHzTxPower = "Pos1MHzTxPower";
        public const string Neg1MHzTxPower = "Neg1MHzTxPower";
        #endregion
    }

}
