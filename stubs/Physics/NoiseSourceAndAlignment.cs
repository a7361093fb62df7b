// Stand-in for the analyzer physics layer's noise source, alignment, alignment-data and status requests
// (Agilent.SAPhysics.NoiseSource, .Alignment, .AlignmentData, .PhysicsStatus; Agilent.Physics.EepromFormatType).
// The noise source's power state is a setting of the stand-in instrument (NoiseSourceRequest.InstrumentPowerOn);
// alignments have nothing to align and complete at once; no smart noise source is connected.
using System;
using System.Collections;

namespace Agilent.Physics
{
    /// <summary>Layout of a noise source's ENR EEPROM.</summary>
    public enum EepromFormatType
    {
        HP346Format = 0,
        SNSFormat = 1,
    }
}

namespace Agilent.SAPhysics.NoiseSource
{
    using Agilent.Physics;

    public enum NoiseSourceType
    {
        NSBox = 0,
        A346B = 1,
        NG346Series = 2,
    }

    public delegate void CompleteEventHandler(object sender, object args);

    public static class NoiseSourceShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        /// <summary>False when the noise source adapter did not answer.</summary>
        public bool ValidHardware { get; set; }
        /// <summary>Noise source temperature in kelvin (a temperature read).</summary>
        public double Temperature { get; set; }
    }

    /// <summary>Switches the noise source on or off; the stand-in instrument keeps the state.</summary>
    public class NoiseSourceRequest : PhysicsRequest
    {
        // The state of the stand-in instrument's noise source, as the last processed request left it.
        private static volatile bool s_powerOn;

        public event CompleteEventHandler Complete;

        public static bool InstrumentPowerOn
        {
            get { return s_powerOn; }
        }

        public bool PowerOn { get; set; }
        public NoiseSourceType NoiseSourceType { get; set; }
        public EepromFormatType EepromFormatType { get; set; }
        public bool TemperatureReadOn { get; set; }

        protected override void Run()
        {
            s_powerOn = PowerOn;
            var args = new CompleteEventArgs();
            args.ValidHardware = true;
            // Room temperature (the standard 290 K reference) for a temperature read.
            args.Temperature = 290.0;
            Complete?.Invoke(this, args);
        }
    }
}

namespace Agilent.SAPhysics.Alignment
{
    using Agilent.Physics;

    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        /// <summary>What the alignment hands back (for a preselector peak, the adjustment found).</summary>
        public object OutputData { get; set; }
    }

    /// <summary>An alignment by name; the stand-in device needs none, so it completes at once.</summary>
    public class AlignmentRequest : PhysicsRequest
    {
        public AlignmentRequest(string name)
        {
            Name = name;
        }

        public event CompleteEventHandler Complete;

        public string Name { get; private set; }
        public object Data { get; set; }

        protected override void Run()
        {
            var args = new CompleteEventArgs();
            // A preselector peak of the stand-in finds no adjustment to make.
            args.OutputData = 0.0;
            Complete?.Invoke(this, args);
        }
    }
}

namespace Agilent.SAPhysics.AlignmentData
{
    using Agilent.Physics;

    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public double OutputData { get; set; }
    }

    /// <summary>
    /// Reads alignment data. GetMechAttenuation: the mechanical attenuator's aligned value of table entry Index
    /// (1-based, 2 dB steps); the stand-in's attenuator is exact, so it is the nominal (Index - 1) * 2 dB.
    /// </summary>
    /// <summary>
    /// Direct read of an alignment data table entry (file number, 1-based index). The DANL tables (620 the RF input,
    /// 621 the multiport adapter) read the thermal noise floor, -174 dBm/Hz, since the file source adds no noise;
    /// every other entry reads 0.0 (boxed double).
    /// </summary>
    public class AlignmentDataAccess
    {
        public AlignmentDataAccess(string hostName)
        {
        }

        public object ReadValue(int fileNumber, int index)
        {
            return fileNumber == 620 || fileNumber == 621 ? -174.0 : 0.0;
        }
    }

    public class AlignmentDataRequest : PhysicsRequest
    {
        public event CompleteEventHandler Complete;

        public CommandType Command { get; set; }
        public int FileNumber { get; set; }
        public int Index { get; set; }

        protected override void Run()
        {
            var args = new CompleteEventArgs();
            args.OutputData = (Index - 1) * 2.0;
            Complete?.Invoke(this, args);
        }
    }
}

namespace Agilent.SAPhysics.PhysicsStatus
{
    using Agilent.Physics;

    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public bool SNSConnected { get; private set; }

        public void SetSNSConnected(bool connected)
        {
            SNSConnected = connected;
        }
    }

    /// <summary>Status of the stand-in instrument: no smart noise source is connected.</summary>
    public class PhysicsStatusRequest : PhysicsRequest
    {
        public event CompleteEventHandler Complete;

        protected override void Run()
        {
            Complete?.Invoke(this, new CompleteEventArgs());
        }
    }
}
