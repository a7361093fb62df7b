namespace Agilent.SA.MAC.CombinedWlanMac
{
    /// <summary>
    /// This class holds constants that will be used throughout the code
    /// </summary>
    public class Constants
    {

        public const float VOLTS_SQ_TO_0DBM_FOR_50OHM = 10.0F; 

        /// <summary>
        /// 16384 * 2 = 32768 complex points; the FFT and volts buffers hold twice this many floats.
        /// </summary>
        public const int MAX_FFT_POINTS = 16384* 2;

        public Constants()
        {
        }
    }
}
