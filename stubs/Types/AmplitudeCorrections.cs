// Stand-in for the analyzer platform's amplitude correction tables (Agilent.SA.Types AmplitudeCorrections and the
// multiport adapter's MPAdapterAmplitudeCorrections): no correction tables are loaded, so every correction is 0 dB.
namespace Agilent.SA.Types
{
    /// <summary>User amplitude corrections of an RF input, in dB at a frequency.</summary>
    public class AmplitudeCorrections
    {
        public double GetAmplitudeCorrection(double frequency, RfInputPort port)
        {
            return 0.0;
        }
    }

    /// <summary>Amplitude corrections of a multiport adapter input, in dB at a frequency.</summary>
    public class MPAdapterAmplitudeCorrections
    {
        public double GetMPAdapterAmplitudeCorrection(double frequency, MultiportAdapterInputPort port)
        {
            return 0.0;
        }
    }
}
