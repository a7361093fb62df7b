/*
 * Supplies the twelve carrier keys used to create the AcpResultsPacket entries that the ACP engine
 * matches against by channel name.
 */
namespace Agilent.SA.MAC
{
    internal class CarrierNames
    {
        internal static string[] Names = 
                {"Carrier0",
                 "Carrier1",
                 "Carrier2",
                 "Carrier3",
                 "Carrier4",
                 "Carrier5",
                 "Carrier6",
                 "Carrier7",
                 "Carrier8",
                 "Carrier9",
                 "Carrier10",
                 "Carrier11"};

    }   
}
