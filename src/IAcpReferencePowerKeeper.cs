/*
 * Declares computing carrier power and PSD totals from a results table, and per-block
 * maximum-power carrier indices, which are nullable.
 */
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    public interface IAcpReferencePowerKeeper
    {
        void CalculatePowers(ArrayList channelResultsTable);
        void FindMaxPowerChannelIndexInBlock(ArrayList channelResultsTable);

        double TotalCarrierPower { get; }
        double TotalCarrierPSD { get; }
        List<int?> MaxPowerCarriersInBlocks { get; }
    }
}
