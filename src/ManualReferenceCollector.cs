/*
 * Uses a reference level entered by the user. Execute ignores the channel results and copies the
 * manual values into the outputs.
 */
using System.Collections.Generic;
using Agilent.SA.MAC.BTAcpEnums;

namespace Agilent.SA.MAC
{
    public class ManualReferenceCollector : ReferenceCollectorBase
    {
        private const double OffsetToMHz = 60;

        public double ManualPowerInDBm { get; set; }
        public double ManualPsdInDBmPerHz { get; set; }

        public override void Execute(IEnumerable<AcpChannelResults> channelResultsTable)
        {
            PowerInDBm = ManualPowerInDBm;
            PsdInDBmPerHz = ManualPsdInDBmPerHz;
            // 60 dB is the factor of 10^6 between per-Hz and per-MHz density.
            PsdInDBmPerMHz = ManualPsdInDBmPerHz + OffsetToMHz;
            IntegratedBW = double.NaN;
        }
    }
}
