// Stand-in for the analyzer platform's swept-analysis types (Agilent.SA.GPSA): enums and small types of the sweep
// engine's settings, with the members src names.
using System;

namespace Agilent.SA.GPSA
{
    /// <summary>Video (VBW) averaging scale of a swept trace.</summary>
    public enum AverageType
    {
        Off = 0,
        Auto = 1,
        Log = 2,
        Logarithmic = Log,
        Video = Log,
        Power = 3,
        VideoPower = Power,
        Rms = Power,
        PowerAvg = Power,
        LinearPower = Power,
        Voltage_RMS = Power,
        Voltage = 4,
        Scalar = Voltage,
        Maximum = 5,
        Minimum = 6,
        None = Off,
        LogAvg = Log,
        // The video filter on the log scale, with no trace averaging on top.
        Filtering = Log,
        LinearVoltage = Voltage,
        LINEAR = Power,
    }

    /// <summary>Shape of the resolution bandwidth filter.</summary>
    public enum RbwShape
    {
        Normal = 0,
        Gaussian = 1,
        GAUSSIAN = Gaussian,
        Flat = 2,
        FlatTop = Flat,
        FLATTOP = Flat,
        LTE_3GPP_BS = 3,
    }

    /// <summary>How the RBW filter bandwidth is specified.</summary>
    public enum RbwFilterBw
    {
        Db3 = 0,
        Db6 = 1,
        Noise = 2,
        Impulse = 3,
    }

    /// <summary>Kind of trace a detector feeds.</summary>
    public enum TraceType
    {
        ClearWrite = 0,
        Average = 1,
        MaxHold = 2,
        MinHold = 3,
    }

    /// <summary>Rule that chooses swept or FFT acquisition when the choice is automatic.</summary>
    public enum SwpTypeAutoRule
    {
        Speed = 0,
        DynamicRange = 1,
        NoChange = 2,
    }

    /// <summary>Rule for the automatic sweep time.</summary>
    public enum SwpTimeAutoRule
    {
        Normal = 0,
        Accuracy = 1,
        StimulusResponse = 2,
        NoChange = 3,
        ModeSweepNoFFT = 4,
    }

    /// <summary>Swept IF gain.</summary>
    public enum LowHigh
    {
        Low = 0,
        High = 1,
    }

    /// <summary>FFT IF gain as shown to the user.</summary>
    public enum FftIfGainUI
    {
        AutoFftGain = 0,
        Low = 1,
        Normal = 2,
        MaxAutoGainControl = 3,
    }

    /// <summary>Where a sweep takes its signal from and which built-in signal it simulates.</summary>
    public static class SweepSpec
    {
        public enum DataSourceType
        {
            Local = 0,
            LAN = 1,
            Simulation = 2,
            File = 3,
        }

        public enum SimulationType
        {
            Normal = 0,
            SingleToneCw = 1,
            Noise = 2,
            Pulse = 3,
        }
    }

    /// <summary>Raised with the errors of a failed acquisition.</summary>
    public class AcquisitionErrorsEventArgs : EventArgs
    {
        public AcquisitionErrorsEventArgs(Agilent.Physics.PhysicsInformation[] errors)
        {
            Errors = errors ?? new Agilent.Physics.PhysicsInformation[0];
        }

        public Agilent.Physics.PhysicsInformation[] Errors { get; private set; }
    }

    public delegate void AcquisitionErrorHandler(object sender, AcquisitionErrorsEventArgs args);
}
