namespace Agilent.SA.MAC
{
    public partial class WlanEvmMac : MacIQMeasBase
    {
        /// <summary>
        /// Positions in the scalar results table (ModScalerReslutsTable) read by name.
        /// </summary>
        public enum PropertyPosition
        {
            /// <summary>Result length in symbols (the same slot as USERINFO_ELEMENT_COUNT).</summary>
            NUM_OF_SYMBOLS_POS = USERINFO_ELEMENT_COUNT,
            /// <summary>Length of the table.</summary>
            SCALER_RESULTS_TALBE_LEN = WlanEvmMac.SCALER_RESULTS_TALBE_LEN,
        }

        /// <summary>
        /// Values of the "ofdm11acMIMOUsageType" setting: 0 SU-MIMO, 1 SS-MIMO, 2 MU-MIMO.
        /// </summary>
        public enum MIMOUsageType
        {
            SU = 0,
            MIMO = 1,
            MU = 2,
        }
    }
}
