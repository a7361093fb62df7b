// Stand-in for the analyzer's equalizer response service (Agilent.SA.InstInterfaces.IEqualizerResponseContainer):
// the channel frequency response another measurement left behind. No such service is registered by default.
using Agilent.Common.MemoryManager;

namespace Agilent.SA.InstInterfaces
{
    public interface IEqualizerResponseContainer
    {
        Agilent.SA.Types.EqualizerResponseLinkType Link { get; }

        int NumberOfPoints { get; }

        void CopyTo(ArraySegmentEx<double> destination);
    }
}
