/*
 * Declares a contract that maps one double to another through f.
 */
namespace Agilent.SA.Measurements.DigitalVideo
{
    public interface IDoubleFunction
    {
        double f(double x);
    }
}
