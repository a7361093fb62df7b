using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Defines the inputoutput for zero span sa measurement
    /// </summary>
    public class ZeroSpanSAInputOutputProperties : SAInputOutputProperties
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="variables">auto variables</param>
        public ZeroSpanSAInputOutputProperties(IVariables variables) :base(variables,null){}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="variables">auto variables</param>
        /// <param name="debugName">debug name of measurement</param>
        public ZeroSpanSAInputOutputProperties(IVariables variables, string debugName) : base(variables, debugName) { }

        /// <summary>
        /// TrigOutMode Trigger1 Out: No mapping to hardware, always no trigger out
        /// </summary>
        public override TrigOutMode Trigger1Out
        {
            // The getter always reports no trigger out and the setter discards the requested
            // value, so Trigger1 output cannot be changed for this measurement.
            get { return TrigOutMode.NoTrigOut; }
            set { base.Trigger1Out = TrigOutMode.NoTrigOut; }
        }

        /// <summary>
        /// Slope Trigger1 Out Polarity
        /// </summary>
        public override Slope Trigger1OutPolarity
        {
            // Polarity is pinned to positive; any value assigned is replaced before reaching the
            // base property.
            get { return Slope.Positive; }
            set { base.Trigger1OutPolarity = Slope.Positive; }
        }

        /// <summary>
        /// TrigOutMode Trigger2 Out: to hardware "SA Meas" in XDS Configuration
        /// </summary>
        public override TrigOutMode Trigger2Out
        {
            // Trigger2 is always driven as RF burst; the setter ignores its argument and writes
            // RfBurst to the base.
            get { return TrigOutMode.RfBurst; }
            set { base.Trigger2Out = TrigOutMode.RfBurst; }
        }

        /// <summary>
        /// Slope Trigger2 Out Polarity: to hardware "SA Meas" in XDS Configuration
        /// </summary>
        public override Slope Trigger2OutPolarity
        {
            // Polarity is fixed positive for the same reason as Trigger2Out, so callers cannot
            // invert it.
            get { return Slope.Positive; }
            set { base.Trigger2OutPolarity = Slope.Positive; }
        }
    }
}
