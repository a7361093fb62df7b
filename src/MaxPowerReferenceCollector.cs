using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Agilent.SA.MAC
{
    public class MaxPowerReferenceCollector : ReferenceCollectorBase
    {
        /// <summary>
        /// One list of carrier indices per block. Null entries are allowed by the type.
        /// </summary>
        public List<List<int?>> BlockInformationTable { get; set; }

        public override void Execute(IEnumerable<AcpChannelResults> channelResultsTable)
        {
            var acpReferencePowerUtil = new AcpReferencePowerUtil();
            var allCarrierIndices = new List<int?>();
            // BlockInformationTable must be set before Execute, because a null table throws here.
            foreach (var blockInfoList in BlockInformationTable)
            {
                // I know that I'm calling the method below the exact same number of times as the number of blocks/rows, but 
                // I like the way the method is coded, and for now, where there are really only a couple of rows and maybe 10
                // carriers, this loop is not going to slow it down noticeably.
                acpReferencePowerUtil.AddMaxPowerCarriersInBlocksToList(channelResultsTable, blockInfoList, allCarrierIndices);
            }

            // The power of the strongest carrier from each block, gathered into allCarrierIndices,
            // is combined into the reference.
            var results = this.AcpReferenceCalcUtil.CalcRefPowerOfCarriers(channelResultsTable, allCarrierIndices);

            PowerInDBm = results.PowerInDBm;
            PsdInDBmPerHz = results.PsdInDBmPerHz;
            PsdInDBmPerMHz = results.PsdInDBmPerMHz;
            IntegratedBW = results.IntegratedBW;
            IntegratedCarrierIndices = new ReadOnlyCollection<int?>(results.CarrierIndices);
        }
    }
}
