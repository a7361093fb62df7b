namespace Agilent.SA.MAC.BTIbem
{
    /// <summary>
    /// Class of Constants
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Maximum number of FFT points
        /// </summary>
        public const int MAX_FFT_POINTS = 131072;

        /// <summary>
        /// Maximum number of channels
        /// </summary>
        public const int MAX_CHANNEL_NUM = 81;

        /// <summary>
        /// Minimum start frequency
        /// </summary>
        public const double MIN_START_FREQ = 2.4e9;

        /// <summary>
        /// Maximum stop frequency
        /// </summary>
        public const double MAX_STOP_FREQ = 2.48245e9;
        
        /// <summary>
        /// Volts to dBm conversion factor
        /// </summary>
        public const float VOLTS_TO_DBM = 10;

        /// <summary>
        /// Start frequency offset
        /// </summary>
        public const double START_FTEQ_OFFSET = 550e3;

        /// <summary>
        /// Stop frequency offset
        /// </summary>
        public const double STOP_FTEQ_OFFSET = 450e3;

        /// <summary>
        /// Half of the integration bandwidth
        /// </summary>
        public const double HALF_IBW = 50e3;

        /// <summary>
        /// Channel spacing
        /// </summary>
        public const double CHANNEL_SPACE = 1e6;
    }
}
