// Stand-in for the analyzer platform's channel plan (Agilent.SA.Types ChannelPlan): the frequency range of a radio
// band for a device. No band tables are loaded, so a band's range is unknown and reads NaN.
namespace Agilent.SA.Types
{
    public class ChannelPlan
    {
        private static readonly ChannelPlan s_Instance = new ChannelPlan();

        public static ChannelPlan Instance
        {
            get { return s_Instance; }
        }

        /// <summary>Lowest frequency (Hz) of the band for the device; NaN when the band is unknown.</summary>
        public double MinFrequency(string band, RadioDevice device)
        {
            return double.NaN;
        }

        /// <summary>Highest frequency (Hz) of the band for the device; NaN when the band is unknown.</summary>
        public double MaxFrequency(string band, RadioDevice device)
        {
            return double.NaN;
        }
    }
}
