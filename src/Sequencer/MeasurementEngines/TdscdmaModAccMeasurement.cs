namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// TD-SCDMA timing constants of the modulation accuracy calculation: the subframe length and
    /// the chip period (chip rate 1.28 Mchip/s).
    /// </summary>
    internal static class TdscdmaModAccMeasurement
    {
        /// <summary>Subframe length in seconds (5 ms).</summary>
        public const double Tframe = 5e-3;

        /// <summary>Chip period in seconds (1 / 1.28e6 = 0.78125 us).</summary>
        public const double Tchip = 1.0 / 1.28e6;
    }
}
