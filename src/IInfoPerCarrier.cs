/*
 * Internal carrier descriptor: settable on/off flag, read-only frequency and bandwidth.
 */
namespace Agilent.SA.MAC
{
    internal interface IInfoPerCarrier
    {
        bool IsCarrierOn { get; set; }
        double CarrierFrequency { get; }
        double Bandwidth { get; }
    }
}
