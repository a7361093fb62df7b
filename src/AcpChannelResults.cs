/*
 * One row of the channel results table. It holds the identity and reference settings copied from a
 * channel's parameters, plus its measured absolute power and PSD. The reference power keeper
 * completes the row with the reference power and PSD and the values relative to them, and sets
 * every power field of a disabled row to NaN.
 */
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    public class AcpChannelResults
    {
        #region Properties

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public bool IsCarrier { get; set; }

        public int? CarrierIndex { get; set; }

        public bool IsReference { get; set; }

        public bool IsCarrierPowerPresent { get; set; }
        public bool ContributeToCarrierTotalPower { get; set; }

        public bool IsLeftmostCarrier { get; set; }
        public bool IsRightmostCarrier { get; set; }

        public bool IsLeftSideOffset { get; set; }
        public bool IsRightSideOffset { get; set; }

        public double IntegBw { get; set; }

        /// <summary>
        /// Powers are in dBm and relative values in dB. RelativePower is AbsolutePower minus
        /// ReferencePowerInDbm: for example, -45 dBm against a 0 dBm reference gives -45 dB.
        /// </summary>
        public double AbsolutePower { get; set; }
        public double RelativePower { get; set; }

        public double AbsolutePsd { get; set; }
        public double RelativePsd { get; set; }

        public AcpReferencePowerKeeper.SpecifyReferenceType ReferenceType { get; set; }
        public List<int> ReferenceBlockIndices { get; set; }
        public List<int?> ReferenceCarrierIndices { get; set; }
        public IList<IList<int?>> BlockInformationsTable { get; set; }

        public double ReferenceManualPowerInDbm { get; set; }
        public double ReferenceManualPsdInDbmPerHz { get; set; }

        public double ReferencePowerInDbm { get; set; }
        public double ReferencePsdInDbmPerHz { get; set; }
        #endregion

        /// <summary>The channel's name, absolute power and power relative to its reference, as results print.</summary>
        public override string ToString()
        {
            // The invariant culture keeps the decimal point the same whatever the system locale
            // is.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1} dBm {2} dB", Name, AbsolutePower, RelativePower);
        }
    }
}
