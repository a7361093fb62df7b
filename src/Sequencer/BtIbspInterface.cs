/*
 * Extends BtAcpInterface with four double settings. DoConstructVariables registers them with
 * defaults in the base's named variable table, and typed properties read and write them by name.
 */
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    public class BtIbspInterface : BtAcpInterface
    {
        /// <summary>
        /// Each property reaches the entry registered under the identical name in
        /// DoConstructVariables and unboxes its Value as a double, so names and types must match
        /// there.
        /// </summary>
        public double RelativeLimit{ get { return (double)this["RelativeLimit"].Value; } set { this["RelativeLimit"].Value = value; } }
        public double TimeGuardDelay { get { return (double)this["TimeGuardDelay"].Value; } set { this["TimeGuardDelay"].Value = value; } }
        public double Pos500kHzTxPower { get { return (double)this["Pos500kHzTxPower"].Value; } set { this["Pos500kHzTxPower"].Value = value; } }
        public double Neg500kHzTxPower { get { return (double)this["Neg500kHzTxPower"].Value; } set { this["Neg500kHzTxPower"].Value = value; } }

        public BtIbspInterface(ListSequencerMeasBitMap measBitMap) : base(measBitMap) { }

        protected override void DoConstructVariables()
        {
            // The base registers its variables first, and the four settings below are then added
            // alongside them.
            base.DoConstructVariables();

            // Bluetooth Specific Settings
            Add<double>("RelativeLimit", -26.0);
            // RelativeLimit defaults to -26.0 and TimeGuardDelay to -5.0, and both 500 kHz power
            // values start at 0.0.
            Add<double>("TimeGuardDelay", -5.0);
            Add<double>("Pos500kHzTxPower", 0.0);
            Add<double>("Neg500kHzTxPower", 0.0);
        }
    }
}
