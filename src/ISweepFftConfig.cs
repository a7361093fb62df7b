/*
 * Exposes a settable flag allowing FFT for sweeps, together with the sweep's FFT configuration
 * type.
 */
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public interface ISweepFftConfig
    {
        bool SweepAllowFft { get; set; }

        FftConfigType SweepFftConfigType { get; set; }
    }
}
