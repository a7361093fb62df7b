// Stand-in for the analyzer platform's status-register bits (Agilent.SA.Types.StatusBit and the
// StatusQuestionable*/StatusOperation tables). A measurement keeps its raised bits as keys of a Hashtable.
namespace Agilent.SA.Types
{
    /// <summary>One bit of a SCPI status register: the register it belongs to, its bit number and its name.</summary>
    [System.Serializable]
    public sealed class StatusBit
    {
        public StatusBit(string register, int bit, string name)
        {
            Register = register;
            Bit = bit;
            Name = name;
        }

        public string Register { get; private set; }

        public int Bit { get; private set; }

        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            StatusBit other = obj as StatusBit;
            return other != null && other.Register == Register && other.Bit == Bit;
        }

        public override int GetHashCode()
        {
            return (Register ?? string.Empty).GetHashCode() * 31 + Bit;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Questionable integrity register.</summary>
    public static class StatusQuestionableIntegrity
    {
        private const string Reg = "QuestionableIntegrity";
        public static readonly StatusBit MeasurementError = new StatusBit(Reg, 0, "MeasurementError");
        public static readonly StatusBit ADCOverRange = new StatusBit(Reg, 1, "ADCOverRange");
        public static readonly StatusBit InputOverload = new StatusBit(Reg, 2, "InputOverload");
        public static readonly StatusBit MeasInvalidFreqOutOfRange = new StatusBit(Reg, 3, "MeasInvalidFreqOutOfRange");
        public static readonly StatusBit RFPreselectorOverRange = new StatusBit(Reg, 4, "RFPreselectorOverRange");
        public static readonly StatusBit SettingModified = new StatusBit(Reg, 5, "SettingModified");
        public static readonly StatusBit UsbPreampOverload = new StatusBit(Reg, 6, "UsbPreampOverload");
        public static readonly StatusBit TriggerProblem = new StatusBit(Reg, 7, "TriggerProblem");
        public static readonly StatusBit MemoryProblem = new StatusBit(Reg, 8, "MemoryProblem");
        public static readonly StatusBit InsufficientData = new StatusBit(Reg, 9, "InsufficientData");
        public static readonly StatusBit IOError = new StatusBit(Reg, 10, "IOError");
        public static readonly StatusBit ADCOverRangeIQ = new StatusBit(Reg, 11, "ADCOverRangeIQ");
        public static readonly StatusBit OverVoltageIQ = new StatusBit(Reg, 12, "OverVoltageIQ");
    }

    /// <summary>Questionable integrity signal register.</summary>
    public static class StatusQuestionableIntegritySignal
    {
        private const string Reg = "QuestionableIntegritySignal";
        public static readonly StatusBit DemodError = new StatusBit(Reg, 0, "DemodError");
        public static readonly StatusBit SyncError = new StatusBit(Reg, 1, "SyncError");
        public static readonly StatusBit BurstNotFound = new StatusBit(Reg, 2, "BurstNotFound");
        public static readonly StatusBit SlotError = new StatusBit(Reg, 3, "SlotError");
        public static readonly StatusBit SignalTooNoisy = new StatusBit(Reg, 4, "SignalTooNoisy");
        public static readonly StatusBit TimingError = new StatusBit(Reg, 5, "TimingError");
        public static readonly StatusBit IncorrectCarrier = new StatusBit(Reg, 6, "IncorrectCarrier");
    }

    /// <summary>Operation register.</summary>
    public static class StatusOperation
    {
        private const string Reg = "Operation";
        public static readonly StatusBit Settling = new StatusBit(Reg, 1, "Settling");
    }
}

namespace Agilent.SA.Types.StatusBits
{
    // src imports this namespace (DigitalDemod.cs); the bits themselves are in Agilent.SA.Types.
    internal static class StatusBitsNamespace
    {
    }
}
