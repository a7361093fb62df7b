/*
 * For every enabled row of a channel results table, computes the reference power and PSD it is
 * measured against and its power and PSD relative to them. It also computes the summed power and
 * PSD of the carriers that count toward the total. Each row picks its reference in one of three
 * ways: fixed values, the summed power of listed carriers, or the strongest carrier in each of its
 * blocks. For the last way, FindMaxPowerChannelIndexInBlock must run before CalculatePowers,
 * because it rewrites each such row's ReferenceCarrierIndices with the per-block winners that the
 * later step sums.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// 계산 엔진이 현재 어떤 레퍼런스의 어떤 파워로 동작중인지 들고있습니다.
    /// 계산하는 곳이랑 파워를 넘기는 곳은 있는데, 레퍼런스를 직접적으로
    /// 들고 있는 곳은 이곳 뿐입니다.
    /// </summary>
    public class AcpReferencePowerKeeper : IAcpReferencePowerKeeper
    {
        private AcpReferencePowerUtil _acpReferencePowerUtil;
        public double TotalCarrierPower { get; private set; }
        public double TotalCarrierPSD { get; private set; }

        /// <summary>
        /// Holds the per-block winners of the last MaxPowerInBlock row that was searched, one entry
        /// per referenced block, with -1 for a block without a carrier. It is replaced for each
        /// such row, not merged, and stays null until a row is processed.
        /// </summary>
        public List<int?> MaxPowerCarriersInBlocks { get; private set; }

        private AcpReferencePowerUtil AcpReferencePowerUtil
        {
            get { return _acpReferencePowerUtil ?? (_acpReferencePowerUtil = new AcpReferencePowerUtil()); }
            set { _acpReferencePowerUtil = value; }
        }

        public enum SpecifyReferenceType
        {
            //If the user selects a regular carrier channel with 
            //this reference type, the reference block is it's
            //own block.
            //If a mask measures the reference channel and this
            //channel is in two blocks, it's fine.  First we
            //determine which block has the max power and then
            //find which reference carrier has the max power in
            //this block.
            MaxPowerInBlock,

            //If the user selects a regular carrier channel with 
            //this reference type, the reference block is it's
            //own block.
            //If a mask measures the reference channel and this
            //channel is in two blocks, the reference power is
            //the sum of powers for ALL carriers referenced.  All
            //means the reference carriers are both combined.
            Carrier,

            //Reference is manually set.
            //Users set reference with "Fixed Reference".
            //Manual is referred to in the remarks as "Fixed Reference"
            Manual
        }

        /// <summary>
        /// For each row that uses MaxPowerInBlock and has block indices, looks up each block's
        /// carrier list and appends that block's strongest carrier with power present. For example,
        /// take a row with blocks [0, 2], where block 0 holds carriers {1, 2} with carrier 2 at -3
        /// dBm beating carrier 1 at -5 dBm, and block 2 holds {5}. That row gets
        /// ReferenceCarrierIndices [2, 5].
        /// </summary>
        public void FindMaxPowerChannelIndexInBlock(ArrayList channelResultsTable)
        {
            var results = channelResultsTable.Cast<AcpChannelResults>().ToArray();

            foreach (var channelResults in results)
            {
                if (channelResults.ReferenceType == SpecifyReferenceType.MaxPowerInBlock
                    && channelResults.ReferenceBlockIndices != null)
                {
                    var maxPowerCarriersInBlocks = new List<int?>();

                    foreach (var block in channelResults.ReferenceBlockIndices)
                    {
                        // BlockInformationsTable needs an entry for every referenced block number,
                        // because it is indexed by that number and not by position in
                        // ReferenceBlockIndices.
                        IList<int?> blockInformation = channelResults.BlockInformationsTable[block];
                        AcpReferencePowerUtil.AddMaxPowerCarriersInBlocksToList(results, blockInformation, maxPowerCarriersInBlocks);
                    }

                    // The row gets a new list instead of appending to the one copied from the
                    // parameters, so the parameters' own list is left as it was.
                    channelResults.ReferenceCarrierIndices = maxPowerCarriersInBlocks;
                    MaxPowerCarriersInBlocks = maxPowerCarriersInBlocks;
                }
            }
        }

        /// <summary>
        /// Makes a single pass over the table. Each enabled row adds to the carrier totals if it is
        /// eligible, then gets its reference power and PSD from the table and its relative values.
        /// Disabled rows have their power fields set to NaN instead.
        /// </summary>
        public void CalculatePowers(ArrayList channelResultsTable)
        {
            Double totalCarrierPowerInMilliWatt = 0.0;
            Double totalCarrierIntegBw = 0.0;

            foreach (AcpChannelResults currentChannelResults in channelResultsTable)
            {
                if (currentChannelResults.Enabled)
                {
                    if (IsActiveCarrierForTotalPower(currentChannelResults))
                    {
                        // Powers are summed in linear milliwatts. For example, two carriers at 0
                        // dBm give 1 + 1 = 2 mW, which the total below converts back to about 3.01
                        // dBm.
                        totalCarrierPowerInMilliWatt += Math.Pow(10, (currentChannelResults.AbsolutePower / 10));
                        totalCarrierIntegBw += currentChannelResults.IntegBw;
                    }

                    // The reference power and PSD are both taken before the check below clears
                    // this row's list when no reference power was found, so that clearing affects
                    // only later lookups.
                    currentChannelResults.ReferencePowerInDbm = CalculateReferencePower(currentChannelResults, channelResultsTable);

                    currentChannelResults.ReferencePsdInDbmPerHz = CalculateReferencePsdInDbmPerHz(currentChannelResults, channelResultsTable);

                    if (Double.IsNaN(currentChannelResults.ReferencePowerInDbm))
                    {
                        //If we didn't find a valid reference, then we shouldn't use the
                        //ReferenceCarrierIndices.  We clear this reference carrier indices
                        //so ACP won't use this channel for computing the reference power/psd
                        currentChannelResults.ReferenceCarrierIndices.Clear();
                    }

                    // A NaN reference makes both relative values NaN as well.
                    currentChannelResults.RelativePower = currentChannelResults.AbsolutePower - currentChannelResults.ReferencePowerInDbm;

                    currentChannelResults.RelativePsd = currentChannelResults.AbsolutePsd - currentChannelResults.ReferencePsdInDbmPerHz;
                }
                else
                {
                    SetNanToChannelResults(currentChannelResults);
                }
            }

            // A zero sum means no carrier counted, so the total is NaN rather than negative
            // infinity, and the PSD stays NaN because NaN plus anything is NaN. Otherwise the PSD
            // spreads the total over the summed integration bandwidth. For example, 2 mW over two
            // 5 MHz carriers gives 3.01 - 70, about -66.99 dBm/Hz.
            TotalCarrierPower = totalCarrierPowerInMilliWatt == 0.0 ? double.NaN : (10.0 * Math.Log10(totalCarrierPowerInMilliWatt));
            TotalCarrierPSD = TotalCarrierPower + (10.0 * Math.Log10(1.0 / totalCarrierIntegBw));
        }

        /// <summary>
        /// Disabled rows keep their reference settings; only these six power fields are blanked.
        /// </summary>
        private static void SetNanToChannelResults(AcpChannelResults channelResults)
        {
            channelResults.RelativePower = Double.NaN;
            channelResults.AbsolutePower = Double.NaN;
            channelResults.AbsolutePsd = Double.NaN;
            channelResults.RelativePsd = Double.NaN;
            channelResults.ReferencePowerInDbm = Double.NaN;
            channelResults.ReferencePsdInDbmPerHz = Double.NaN;
        }

        /// <summary>
        /// Subtracts a reference power from the row's own power using the same three reference
        /// types. It sums listed carriers without the power present filter. For MaxPowerInBlock,
        /// each block number is also used as a position in ReferenceCarrierIndices: block numbers
        /// [0, 1] pick the first and second listed carriers.
        /// </summary>
        private double CalculateRelativePower(AcpChannelResults currentChannelResults, ArrayList channelResultsTable)
        {
            double currentChannelPowerInDb = currentChannelResults.AbsolutePower;
            double referencePowerInDb = Double.NaN;

            if (currentChannelResults.ReferenceType == SpecifyReferenceType.Manual)
            {
                referencePowerInDb = currentChannelResults.ReferenceManualPowerInDbm;
            }
            else if (currentChannelResults.ReferenceType == SpecifyReferenceType.Carrier)
            {
                Double referencePowerInMilliWatt = 0.0;

                foreach (AcpChannelResults results in channelResultsTable)
                {
                    if (currentChannelResults.ReferenceCarrierIndices.Contains(results.CarrierIndex))
                    {
                        referencePowerInMilliWatt += Math.Pow(10, (results.AbsolutePower / 10));
                    }
                }

                referencePowerInDb = referencePowerInMilliWatt == 0.0 ? double.NaN : (10.0 * Math.Log10(referencePowerInMilliWatt));
            }
            else if (currentChannelResults.ReferenceType == SpecifyReferenceType.MaxPowerInBlock)
            {
                Double referencePowerInMilliWatt = 0.0;
                foreach (int index in currentChannelResults.ReferenceBlockIndices)
                {
                    foreach (AcpChannelResults results in channelResultsTable)
                    {
                        if (currentChannelResults.ReferenceCarrierIndices[index] == results.CarrierIndex)
                        {
                            referencePowerInMilliWatt += Math.Pow(10, (results.AbsolutePower / 10));
                        }
                    }
                }

                referencePowerInDb = referencePowerInMilliWatt == 0.0 ? double.NaN : (10.0 * Math.Log10(referencePowerInMilliWatt));
            }
            else
            {
                throw new System.ArgumentOutOfRangeException(currentChannelResults.ReferenceType + @" is not valid.");
            }

            return currentChannelPowerInDb - referencePowerInDb;
        }

        /// <summary>
        /// Returns the row's reference power in dBm. This is either the manual value or the linear
        /// sum of the listed carriers that have power present. Carrier and MaxPowerInBlock differ
        /// only in how the list was filled. For example, two listed carriers at -3 dBm each sum to
        /// about 0 dBm.
        /// </summary>
        private double CalculateReferencePower(AcpChannelResults currentChannelResults, ArrayList channelResultsTable)
        {
            double referencePowerInDb = Double.NaN;

            if (currentChannelResults.ReferenceType == SpecifyReferenceType.Manual)
            {
                referencePowerInDb = currentChannelResults.ReferenceManualPowerInDbm;
            }
            else if (currentChannelResults.ReferenceType == SpecifyReferenceType.Carrier)
            {
                Double referencePowerInMilliWatt = 0.0;

                foreach (AcpChannelResults results in channelResultsTable)
                {
                    // Contains compares nullable ints, so a row with a null index matches only if
                    // the list itself holds a null.
                    if (currentChannelResults.ReferenceCarrierIndices.Contains(results.CarrierIndex)
                        && results.IsCarrierPowerPresent)
                    {
                        referencePowerInMilliWatt += Math.Pow(10, (results.AbsolutePower / 10));
                    }
                }

                referencePowerInDb = referencePowerInMilliWatt == 0.0 ? double.NaN : (10.0 * Math.Log10(referencePowerInMilliWatt));
            }
            else if (currentChannelResults.ReferenceType == SpecifyReferenceType.MaxPowerInBlock)
            {
                var referenceCarrierIndices = currentChannelResults.ReferenceCarrierIndices;
                var channelResults = channelResultsTable.Cast<AcpChannelResults>();

                var referencePower =
                    channelResults
                        .Where(r => r.IsCarrierPowerPresent && referenceCarrierIndices.Contains(r.CarrierIndex))
                        .Sum(r => Math.Pow(10, r.AbsolutePower / 10));

                // An empty list, or one with no listed carrier that has power present, leaves the
                // sum at zero, so the reference is NaN.
                referencePowerInDb = referencePower == 0 ? double.NaN : (10.0 * Math.Log10(referencePower));
            }
            else
            {
                throw new System.ArgumentOutOfRangeException(currentChannelResults.ReferenceType + @" is not valid.");
            }

            return referencePowerInDb;
        }

        /// <summary>
        /// Computes the relative PSD with the same reference choices. The reference PSD is the
        /// summed linear power converted to dBm plus 10·log10 of one over the summed integration
        /// bandwidth.
        /// </summary>
        private double CalculateRelativePsd(AcpChannelResults currentChannelResults, ArrayList channelResultsTable)
        {
            double currentChannelPsdInDbmPerHz = currentChannelResults.AbsolutePsd;

            double referencePsdInDbmPerHz;

            if (currentChannelResults.ReferenceType == SpecifyReferenceType.Manual)
            {
                return currentChannelPsdInDbmPerHz - currentChannelResults.ReferenceManualPsdInDbmPerHz;
            }

            if (currentChannelResults.ReferenceType == SpecifyReferenceType.Carrier)
            {
                Double referencePowerInMilliWatt = 0.0;
                Double referenceIntegBW = 0.0;

                foreach (AcpChannelResults results in channelResultsTable)
                {
                    if (currentChannelResults.ReferenceCarrierIndices.Contains(results.CarrierIndex))
                    {
                        referencePowerInMilliWatt += Math.Pow(10, (results.AbsolutePower / 10));
                        referenceIntegBW += results.IntegBw;
                    }
                }

                var referencePowerInDb = referencePowerInMilliWatt == 0.0
                    ? double.NaN
                    : (10.0 * Math.Log10(referencePowerInMilliWatt));
                referencePsdInDbmPerHz = referencePowerInDb + (10.0 * Math.Log10(1.0 / referenceIntegBW));

                return currentChannelPsdInDbmPerHz - referencePsdInDbmPerHz;
            }

            if (currentChannelResults.ReferenceType == SpecifyReferenceType.MaxPowerInBlock)
            {
                Double referencePowerInMilliWatt = 0.0;
                Double referenceIntegBW = 0.0;
                foreach (int index in currentChannelResults.ReferenceBlockIndices)
                {
                    foreach (AcpChannelResults results in channelResultsTable)
                    {
                        if (currentChannelResults.ReferenceCarrierIndices[index] == results.CarrierIndex)
                        {
                            referencePowerInMilliWatt += Math.Pow(10, (results.AbsolutePower / 10));
                            referenceIntegBW += results.IntegBw;
                        }
                    }
                }

                var referencePowerInDb = referencePowerInMilliWatt == 0.0
                    ? double.NaN
                    : (10.0 * Math.Log10(referencePowerInMilliWatt));
                referencePsdInDbmPerHz = referencePowerInDb + (10.0 * Math.Log10(1.0 / referenceIntegBW));

                return currentChannelPsdInDbmPerHz - referencePsdInDbmPerHz;
            }

            throw new System.ArgumentOutOfRangeException(currentChannelResults.ReferenceType + @" is not valid.");
        }

        /// <summary>
        /// The reference PSD is the reference carriers' summed power spread over their summed
        /// integration bandwidth. For example, one carrier at 0 dBm over 5 MHz gives 0 + 10·log10(1
        /// / 5e6), about -66.99 dBm/Hz. Manual returns the stored value directly.
        /// </summary>
        private double CalculateReferencePsdInDbmPerHz(AcpChannelResults currentChannelResults, ArrayList channelResultsTable)
        {
            double referencePsdInDbmPerHz = 0.0;

            if (currentChannelResults.ReferenceType == SpecifyReferenceType.Manual)
            {
                referencePsdInDbmPerHz = currentChannelResults.ReferenceManualPsdInDbmPerHz;
            }
            else if (currentChannelResults.ReferenceType == SpecifyReferenceType.Carrier)
            {
                Double referencePowerInMilliWatt = 0.0;
                Double referenceIntegBW = 0.0;

                foreach (AcpChannelResults results in channelResultsTable)
                {
                    if (currentChannelResults.ReferenceCarrierIndices.Contains(results.CarrierIndex)
                        && results.IsCarrierPowerPresent)
                    {
                        referencePowerInMilliWatt += Math.Pow(10, (results.AbsolutePower / 10));
                        referenceIntegBW += results.IntegBw;
                    }
                }

                var referencePowerInDb = referencePowerInMilliWatt == 0.0
                    ? double.NaN
                    : (10.0 * Math.Log10(referencePowerInMilliWatt));
                referencePsdInDbmPerHz = referencePowerInDb + (10.0 * Math.Log10(1.0 / referenceIntegBW));
            }
            else if (currentChannelResults.ReferenceType == SpecifyReferenceType.MaxPowerInBlock)
            {
                Double referencePowerInMilliWatt = 0.0;
                Double referenceIntegBW = 0.0;

                var channelResults = channelResultsTable.Cast<AcpChannelResults>();
                // Each listed index is looked up as the first carrier row with that index, and
                // Value requires every entry to be non-null. An index with no matching carrier
                // row, or whose row has no power present, adds nothing to either sum.
                foreach (int? referenceCarrierIndex in currentChannelResults.ReferenceCarrierIndices)
                {
                    int refCarrierIndex = referenceCarrierIndex.Value;
                    var reference =
                        channelResults.FirstOrDefault(r => r.IsCarrier && (r.CarrierIndex == refCarrierIndex));

                    if (reference != null && reference.IsCarrierPowerPresent)
                    {
                        referencePowerInMilliWatt += Math.Pow(10, (reference.AbsolutePower / 10));
                        referenceIntegBW += reference.IntegBw;
                    }
                }

                var referencePowerInDb = referencePowerInMilliWatt == 0.0
                    ? double.NaN
                    : (10.0 * Math.Log10(referencePowerInMilliWatt));
                // When nothing was added, both sums are zero, so the power is NaN and the PSD
                // stays NaN.
                referencePsdInDbmPerHz = referencePowerInDb + (10.0 * Math.Log10(1.0 / referenceIntegBW));
            }
            else
            {
                throw new System.ArgumentOutOfRangeException(currentChannelResults.ReferenceType + @" is not valid.");
            }

            return referencePsdInDbmPerHz;
        }

        /// <summary>
        /// A carrier counts toward the totals only if it has power present and
        /// ContributeToCarrierTotalPower is still on. The max power search ignores that last flag.
        /// </summary>
        private static bool IsActiveCarrierForTotalPower(AcpChannelResults channelResults)
        {
            return channelResults.IsCarrier
                   && channelResults.IsCarrierPowerPresent
                   && channelResults.ContributeToCarrierTotalPower;
        }
    }
}
