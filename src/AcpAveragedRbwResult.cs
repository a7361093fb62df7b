/*
 * Holds a Power value and a PSD value as plain settable doubles.
 */
namespace Agilent.SA.MAC
{
    public class AcpAveragedRbwResult
    {
        public double Power { get; set; }
        public double PSD { get; set; }
        public AcpAveragedRbwResult() { }
    }
}
