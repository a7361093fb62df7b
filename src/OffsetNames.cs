/*
 * Supplies fourteen offset keys, a lower and an upper entry for each of channels A to G.
 * AcpResultsPacket adds these after the carrier keys.
 */
namespace Agilent.SA.MAC
{
    internal class OffsetNames
    {
        internal static string[] Names =
                {"ChannelA_Lower",
                 "ChannelA_Upper",
                 "ChannelB_Lower",
                 "ChannelB_Upper",
                 "ChannelC_Lower",
                 "ChannelC_Upper",
                 "ChannelD_Lower",
                 "ChannelD_Upper",
                 "ChannelE_Lower",
                 "ChannelE_Upper",
                 "ChannelF_Lower",
                 "ChannelF_Upper",
                 "ChannelG_Lower",
                 "ChannelG_Upper",};
    }
}
