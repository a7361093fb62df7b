/*
 * Frequency and size constants for the channel power measurements: band edges, 1 MHz channel
 * spacing from a first channel at 2402 MHz, start and stop offsets, a half bandwidth, and FFT
 * point and channel-count limits.
 */
namespace Agilent.SA.MAC
{
    public class BTAcpConstants
    {
        public const int MAX_FFT_POINTS = 0x20000;
        public const int MAX_CHANNEL_NUM = 0x4f;
        public const double MIN_START_FREQ = 2401000000.0;
        public const double MAX_STOP_FREQ = 2480450000.0;
        public const float VOLTS_TO_DBM = 10f;
        public const double START_FTEQ_OFFSET = 550000.0;
        public const double STOP_FTEQ_OFFSET = 450000.0;
        public const double HALF_IBW = 50000.0;
        public const double CHANNEL_SPACE = 1000000.0;
        public const double START_CHANNEL_FREQUENCY = 2402000000.0;
        public BTAcpConstants() { }
    }
}
