namespace Agilent.SA.MAC
{
    /// <summary>
    /// Settings of the power step (phase discontinuity) measurement.
    /// </summary>
    public static class PowerStep
    {
        /// <summary>What is measured in each slot.</summary>
        public enum MeasTypeEnum
        {
            SlotPower = 0,
            SlotPhase = 1,
            PRACHPower = 2,
        }

        /// <summary>How the power is measured.</summary>
        public enum MeasMethodEnum
        {
            ChipPower = 0,
        }

        /// <summary>Uplink slot format used for synchronisation; Auto lets the demodulator find it.</summary>
        public enum SlotFormatEnum
        {
            Auto = 0,
            SF0 = 1,
            SF1 = 2,
            SF2 = 3,
            SF3 = 4,
            SF4 = 5,
            SF5 = 6,
        }
    }
}
