/*
 * Holds shared preamp gain, band boundary and maximum frequency values as static properties that
 * read zero until set.
 */
namespace Agilent.SA.MAC
{
    public class PathGainLossParams
    {
        public static double PreAmpGainHigh { get; set; }
        public static double PreAmpGainLow { get; set; }
        public static double PreAmpFreqBandBoundary { get; set; }
        public static double EAttenFreqBandBoundary { get; set; }
        public static double FreqMax { get; set; }
    }
}
