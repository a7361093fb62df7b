/*
 * Defines the common contract for the measurement methods: an enum of the four method kinds, an
 * abort flag that only subclasses can write, and the Setup, Execute and post-processing steps that
 * each method implements.
 */
namespace Agilent.SA.MAC
{
    public abstract class MeasurementMethodStrategy
    {
        public enum MeasurementMethodType
        {
            IBW,
            RBW,
            IQ,
            FASTPOWER,
       }

        public bool IsAborted { get; protected set; }

        public abstract MeasurementMethodType MeasurementMethodValue();
        public abstract void Abort();
        public abstract void Setup(Aclr acpMac);
        public abstract void Execute();
        public abstract void PostProcess(Aclr acpMac);
        public abstract void SyncPostProcess(Aclr acpMac);
    }
}
