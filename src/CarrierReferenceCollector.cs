/*
 * Computes the reference from a chosen list of carriers. Execute passes CarrierIndices and the
 * channel results to the shared calculator and copies its power, density, bandwidth and used
 * carrier indices into the base properties.
 */
using System.Collections.Generic;
using Agilent.SA.MAC.BTAcpEnums;
using System.Collections.ObjectModel;
using Agilent.SA.Physics;

namespace Agilent.SA.MAC
{
    public class CarrierReferenceCollector : ReferenceCollectorBase, IReferenceCollector
    {
        public List<int?> CarrierIndices { get; set; }


        public override void Execute(IEnumerable<AcpChannelResults> channelResultsTable)
        {
            var results = this.AcpReferenceCalcUtil.CalcRefPowerOfCarriers(channelResultsTable, CarrierIndices);

            PowerInDBm = results.PowerInDBm;
            PsdInDBmPerHz = results.PsdInDBmPerHz;
            PsdInDBmPerMHz = results.PsdInDBmPerMHz;
            IntegratedBW = results.IntegratedBW;
            IntegratedCarrierIndices = new ReadOnlyCollection<int?>(results.CarrierIndices);
        }
    }
}
