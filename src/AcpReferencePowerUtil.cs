/*
 * Finds the strongest carrier with power present among one block's carriers and appends its index
 * to the caller's list, or appends -1 when the block has no such carrier. Searching blocks in
 * order therefore leaves exactly one entry per block, in block order.
 */
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    public class AcpReferencePowerUtil
    {
        public void AddMaxPowerCarriersInBlocksToList(
            IEnumerable<AcpChannelResults> channelResultsTable, 
            IList<int?> blockInformation, 
            ICollection<int?> outputCarrierIndices)
        {
            int? maxPowerCarrierIndex = FindMaxPowerCarrier(channelResultsTable, blockInformation);
            if (maxPowerCarrierIndex != null)
            {
                outputCarrierIndices.Add(maxPowerCarrierIndex);
            }
            else
            {
                outputCarrierIndices.Add(-1); //Signifies there is no carrier channel
            }
        }

        private static int? FindMaxPowerCarrier(IEnumerable<AcpChannelResults> channelResultsTable, ICollection<int?> blockInformation)
        {
            int? maxPowerCarrierIndex = null;
            // Starting at negative infinity lets any finite power win. The strict greater-than
            // keeps the first row in table order on a tie, and a NaN power never wins.
            double maxAbsoluteChannelPower = double.NegativeInfinity;

            foreach (AcpChannelResults acpChannelResults in channelResultsTable)
            {
                if (IsActiveCarrierForMaxPower(acpChannelResults))
                {
                    // A row belongs to the block when its non-null carrier index appears in the
                    // block's list.
                    bool isCarrierInBlock = acpChannelResults.CarrierIndex != null
                                         && blockInformation.Contains(acpChannelResults.CarrierIndex);
                    if (isCarrierInBlock && acpChannelResults.AbsolutePower > maxAbsoluteChannelPower)
                    {
                        maxAbsoluteChannelPower = acpChannelResults.AbsolutePower;
                        maxPowerCarrierIndex = acpChannelResults.CarrierIndex;
                    }
                }
            }
            return maxPowerCarrierIndex;
        }

        private static bool IsActiveCarrierForMaxPower(AcpChannelResults channelResults)
        {
            return channelResults.IsCarrier && channelResults.IsCarrierPowerPresent;
        }
    }
}
