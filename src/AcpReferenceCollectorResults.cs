/*
 * Bundles the results of a reference measurement into one object whose values are set only by the
 * constructor: power in dBm, power spectral density per hertz and per megahertz, integrated
 * bandwidth and carrier indices.
 */
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    public class AcpReferenceCollectorResults
    {
        public double PowerInDBm { get; private set; }
        public double PsdInDBmPerHz { get; private set; }
        public double PsdInDBmPerMHz { get; private set; }
        public double IntegratedBW { get; private set; }
        /// <summary>
        /// Entries may be null.
        /// </summary>
        public List<int?> CarrierIndices { get; private set; }

        public AcpReferenceCollectorResults(double powerInDBm, double psdInDBmPerHz, double psdInDBmPerMHz, double integratedBW, List<int?> carrierIndices)
        {
            this.PowerInDBm = powerInDBm;
            this.PsdInDBmPerHz = psdInDBmPerHz;
            this.PsdInDBmPerMHz = psdInDBmPerMHz;
            this.IntegratedBW = integratedBW;
            this.CarrierIndices = carrierIndices;
        }
    }
}
