/*
 * Computes the combined reference power and power spectral density of a chosen set of carriers
 * from their per-channel results. The single public method filters the results, sums the carrier
 * powers in linear units and divides by their total integration bandwidth. It then converts back
 * to logarithmic units and packages the outcome into an AcpReferenceCollectorResults.
 */
namespace Agilent.SA.MAC
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System;
    using System.Linq;

    /// <summary>
    /// AcpReferenceCalcUtil
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design", 
        "CA1062:Validate arguments of public methods", 
        Justification = "This class is internal class. " +
                        "This does not support public security.")]
    public class AcpReferenceCalcUtil
    {
        /// <summary>
        /// 10·log10(10^6) = 60, the dB step that turns a per-Hz density into a per-MHz density.
        /// </summary>
        private const double OffsetToMHz = 60.0;

        public AcpReferenceCollectorResults CalcRefPowerOfCarriers(IEnumerable<AcpChannelResults> channelResultsTable, List<int?> carrierIndicesToAccumulate)
        {
            // A result is kept only if it is a carrier, its CarrierIndex appears in
            // carrierIndicesToAccumulate, carrier power is present and it is enabled. A null entry
            // in the list matches carriers whose CarrierIndex is null.
            List<AcpChannelResults> targetCarriers = 
                channelResultsTable.Where(
                    c => (!c.IsCarrier || !carrierIndicesToAccumulate.Contains(c.CarrierIndex) || !PowerExistsForReference(c)) ? false : c.Enabled)
                    .ToList();

            double carrierPowerInMilliW;

            if (targetCarriers.Any())
            {
                // dBm powers are converted to milliwatts before summing; two carriers at 0 dBm
                // give 2 mW, which converts back to about 3.01 dBm.
                carrierPowerInMilliW = targetCarriers.Sum(
                    c => Math.Pow(10.0, c.AbsolutePower / 10.0));
            }
            else
            {
                // With no carriers selected, NaN flows through: the bandwidth sums to 0, the
                // density is NaN, and every logarithmic value is NaN.
                carrierPowerInMilliW = double.NaN;
            }

            double integratedBw = targetCarriers.Sum(c => c.IntegBw);
            double psdInWPerHz =
                carrierPowerInMilliW / integratedBw;

            double carrierPowerInDBm
                = ConvertToDBm(carrierPowerInMilliW);
            double psdInDBmPerHz
                = ConvertToDBm(psdInWPerHz);
            double psdInDBmPerMHz
                = psdInDBmPerHz + OffsetToMHz;

            var carrierIndices =
                targetCarriers.Select(c => c.CarrierIndex).ToList();

            AcpReferenceCollectorResults results =
                new AcpReferenceCollectorResults(
                    carrierPowerInDBm,
                    psdInDBmPerHz,
                    psdInDBmPerMHz,
                    integratedBw,
                    carrierIndices);

            return results;
        }

        private static double ConvertToDBm(double powerInMilliW)
        {
            // By Math.Log10, zero power gives negative infinity and negative input gives NaN.
            return Math.Log10(powerInMilliW) * 10;
        }

        private static bool PowerExistsForReference(AcpChannelResults c)
        {
            return c.IsCarrierPowerPresent && c.Enabled;
        }
    }
}
