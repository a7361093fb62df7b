// Stand-in for the analyzer's current input settings (Agilent.SA.Types input proxies): the RF input is active, there
// is no baseband IQ hardware, and IQ volts are referred to 50 ohms.
using System;

namespace Agilent.SA.Types
{
    public interface IBbiqInputProperties
    {
        bool HasBbiqHw { get; }
        BbiqSignalInput BbiqSignalInput { get; }
        double BbiqReferenceImpedance { get; }
        BbiqInputImpedance InputImpedanceI { get; }
        BbiqInputImpedance InputImpedanceQ { get; }
        BbiqInputConfig InputConfigI { get; }
        BbiqInputConfig InputConfigQ { get; }
        double InputSkewI { get; }
        double InputSkewQ { get; }
        double ExtGainI { get; }
        double ExtGainQ { get; }
        bool ExtGainQCoupled { get; }
    }

    public interface IActiveSignalInput
    {
        bool RfIsActive { get; }
        bool BasebaseIsActive { get; }
        bool RequiresImpedanceCorrection { get; }
        double GetVoltsSqToDbm();
        float GetVoltsSqToDbmAsFloat();
    }

    /// <summary>Baseband IQ input settings of the stand-in device (no baseband hardware).</summary>
    public class BbiqInputProperties : IBbiqInputProperties
    {
        public bool HasBbiqHw { get; set; }
        public BbiqSignalInput BbiqSignalInput { get; set; } = BbiqSignalInput.IQ;
        public double BbiqReferenceImpedance { get; set; } = 50.0;
        public BbiqInputImpedance InputImpedanceI { get; set; }
        public BbiqInputImpedance InputImpedanceQ { get; set; }
        public BbiqInputConfig InputConfigI { get; set; }
        public BbiqInputConfig InputConfigQ { get; set; }
        public double InputSkewI { get; set; }
        public double InputSkewQ { get; set; }
        public double ExtGainI { get; set; }
        public double ExtGainQ { get; set; }
        public bool ExtGainQCoupled { get; set; }
    }

    /// <summary>The active signal input: RF, volts into ReferenceImpedance ohms.</summary>
    public class ActiveSignalInput : IActiveSignalInput
    {
        public bool RfIsActive { get; set; } = true;
        public bool BasebaseIsActive { get; set; }
        public bool RequiresImpedanceCorrection { get; set; }
        public double ReferenceImpedance { get; set; } = 50.0;

        /// <summary>dB to add to 10*log10(V^2) for dBm: 10*log10(1000 / R).</summary>
        public double GetVoltsSqToDbm()
        {
            return 10.0 * Math.Log10(1000.0 / ReferenceImpedance);
        }

        public float GetVoltsSqToDbmAsFloat()
        {
            return (float)GetVoltsSqToDbm();
        }
    }

    public static class BbiqInputCurrentProxy
    {
        public static IBbiqInputProperties SystemCurrentPropertyValues { get; set; } = new BbiqInputProperties();
    }

    public static class ActiveSignalInputCurrentProxy
    {
        public static IActiveSignalInput SystemCurrentPropertyValues { get; set; } = new ActiveSignalInput();
    }
}
