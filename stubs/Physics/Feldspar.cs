// Stand-in for the analyzer's FPGA acquisition control (Agilent.SAPhysics.IQPairs.FeldsparHardbopControl): there is
// no FPGA here; the control keeps the receiver state and the register accesses that the MAC hands it. Nothing in the
// stand-in acquires through it, so its events are never raised.
using System.Collections;
using Agilent.Physics;

namespace Agilent.SAPhysics.IQPairs
{
    /// <summary>Handler of one step of a hardware-controlled acquisition; info is a FeldsparHardbopControl.HardbopEventType.</summary>
    public delegate void HardbopEventHandler(ref FeldsparHardbopControl sender, object info);

    public class FeldsparHardbopControl
    {
        /// <summary>The acquisition steps at which the control calls the MAC back.</summary>
        public enum HardbopEventType
        {
            LateConfigure,
            SetupTrigger,
            VerifyTrigger,
            PostAcquire,
        }

        /// <summary>One register access: a write of Value to Address, or a read from Address into Value.</summary>
        public class RegisterAddressValueSpec
        {
            public uint Address { get; set; }
            public int Value { get; set; }
            public bool RegisterWrite { get; set; }
        }

        /// <summary>Receiver state the MAC sets up for the next acquisition.</summary>
        public FeldsparHardbopStateHolder NewState { get; } = new FeldsparHardbopStateHolder();

        /// <summary>Receiver state in force (the one last applied).</summary>
        public FeldsparHardbopStateHolder CurrentState { get; } = new FeldsparHardbopStateHolder();

        /// <summary>Register accesses (RegisterAddressValueSpec) to perform, in order.</summary>
        public ArrayList RegisterReadWriteAddressValuePairs { get; set; }

        /// <summary>Set by a handler to be called again for the same step.</summary>
        public bool CallAgain { get; set; }

        public event HardbopEventHandler LateConfigureEvent;
        public event HardbopEventHandler SetupTriggerEvent;
        public event HardbopEventHandler VerifyTriggerEvent;
        public event HardbopEventHandler PostAcquireEvent;
    }

    public static class HardbopEventHandlerShim
    {
        public static HardbopEventHandler Create(HardbopEventHandler handler)
        {
            return handler;
        }
    }

    public static class EventShim
    {
        public static FeldsparHardbopControl CreateHardbopControl()
        {
            return new FeldsparHardbopControl();
        }
    }
}
