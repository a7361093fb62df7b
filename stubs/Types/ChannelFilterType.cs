// Stand-in for the analyzer platform's channel filter shape enum (Agilent.SA.Types ChannelFilterType), as a list
// sequencer acquisition carries it for the discrete power-versus-time channel filter.
namespace Agilent.SA.Types
{
    public enum ChannelFilterType
    {
        None = 0,
        Rrc = 1,
        Gaussian = 2,
    }
}
