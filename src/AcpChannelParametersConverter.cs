/*
 * Assigns each channel entry in ChannelParametersTable the reference it is measured against,
 * chosen by PowerRefType: the outermost carriers for left and right offsets, a shared block of
 * carriers for maximum-power selection, one flagged reference carrier, or fixed manual values.
 * Callers set the properties and then call Execute, which writes its results back into the same
 * entry objects and returns nothing. Most branches first scan the table to find the reference,
 * then walk it again. On that second pass they replace every entry's reference index lists with
 * fresh empty ones and fill them for enabled entries only.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// AcpChannelParametersConverter
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design", 
        "CA1062:Validate arguments of public methods", 
        Justification = "This class is internal class for MAC. " +
                        "This does not support public security.")]
    public class AcpChannelParametersConverter
    {
        /// <summary>
        /// Elements are cast to AcpChannelParameters as each loop enumerates them, so an element of
        /// any other type throws InvalidCastException during Execute.
        /// </summary>
        public ArrayList ChannelParametersTable { get; set; }

        public AclrPowerRefTypeSelection PowerRefType { get; set; }

        /// <summary>
        /// Read only by the CarrierIndex branch, where it adds the requirement that the reference
        /// entry also be a carrier.
        /// </summary>
        public bool UseCarrierAsReference { get; set; }

        /// <summary>
        /// This and ManualPsdReference are read only by the Manual branch, which copies them
        /// unchanged into each enabled entry.
        /// </summary>
        public double ManualPowerReference { get; set; }

        public double ManualPsdReference { get; set; }

        public void Execute()
        {
            // Checked before the switch, so an unset table fails for every reference type,
            // including an unsupported one.
            if (this.ChannelParametersTable == null)
            {
                throw new NullReferenceException(
                    "ChannelParametersTable is null.");
            }

            switch (this.PowerRefType)
            {
                case AclrPowerRefTypeSelection.LeftAndRight:
                    // These stay -1 when no enabled entry is flagged leftmost or rightmost, and
                    // that -1 is then added as the reference index for the offsets on that side.
                    int leftRefCarrierIndex = -1;
                    int rightRefCarrierIndex = -1;

                    // find left/right most carriers
                    foreach (AcpChannelParameters channelParam
                        in this.ChannelParametersTable)
                    {
                        // Only enabled entries count, and if several are flagged leftmost or
                        // rightmost, the last one in table order wins.
                        if (channelParam.IsEnable)
                        {
                            if (channelParam.IsLeftmostCarrier)
                            {
                                leftRefCarrierIndex
                                    = (int)channelParam.CarrierIndex;
                            }

                            if (channelParam.IsRightmostCarrier)
                            {
                                rightRefCarrierIndex
                                    = (int)channelParam.CarrierIndex;
                            }
                        }
                    }

                    // set reference indices
                    foreach (AcpChannelParameters channelParam 
                        in this.ChannelParametersTable)
                    {
                        // Lists are replaced on every entry, enabled or not, so references from a
                        // previous Execute never carry over. Disabled entries end with empty lists
                        // and keep their previous ReferenceType.
                        channelParam.ReferenceBlockIndices = 
                            new List<int>();
                        channelParam.ReferenceCarrierIndices = 
                            new List<int?>();

                        if (channelParam.IsEnable)
                        {
                            channelParam.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Carrier;

                            // An enabled entry that is neither a left nor a right side offset,
                            // such as a carrier, gets ReferenceType Carrier with an empty carrier
                            // index list.
                            if (channelParam.IsLeftSideOffset)
                            {
                                channelParam.ReferenceCarrierIndices.Add(leftRefCarrierIndex);
                            }
                            else if (channelParam.IsRightSideOffset)
                            {
                                channelParam.ReferenceCarrierIndices.Add(rightRefCarrierIndex);
                            }
                        }
                    }

                    break;

                case AclrPowerRefTypeSelection.MaxPwrCarrier:
                    List<int?> carrierIndexList = new List<int?>();

                    // get all carrier indices
                    foreach (AcpChannelParameters channelParam 
                        in this.ChannelParametersTable)
                    {
                        // Unlike the other scans, this one does not check IsEnable; only IsCarrier
                        // and carrier power presence decide membership.
                        if (channelParam.IsCarrier && channelParam.IsCarrierPowerPresent)
                        {
                             carrierIndexList.Add(channelParam.CarrierIndex);
                        }
                    }

                    // One block holds all collected carriers. Every enabled entry refers to block
                    // 0 of this same list object, so they all share one block table instance.
                    List<IList<int?>> blockInfoList = new List<IList<int?>>();
                    blockInfoList.Add(carrierIndexList);

                    // set reference indices.
                    // Since it does not contain offset measurement, all 
                    // reference indices are the same.
                    foreach (AcpChannelParameters channelParam 
                        in this.ChannelParametersTable)
                    {
                        channelParam.ReferenceBlockIndices = 
                            new List<int>();
                        channelParam.ReferenceCarrierIndices = 
                            new List<int?>();

                        if (channelParam.IsEnable)
                        {
                            channelParam.ReferenceType = 
                                AcpReferencePowerKeeper.SpecifyReferenceType
                                .MaxPowerInBlock;
                            channelParam.ReferenceBlockIndices.Add(0);
                            channelParam.BlockInformationsTable = 
                                blockInfoList;
                        }
                    }

                    break;

                case AclrPowerRefTypeSelection.CarrierIndex:
                    // Remains -1 when no enabled entry matches, or when the matching entry's
                    // CarrierIndex is null.
                    int refCarrierIndex = -1;

                    // find a channel for which IsReference returns true
                    foreach (AcpChannelParameters channelParam 
                        in this.ChannelParametersTable)
                    {
                        if (channelParam.IsEnable)
                        {
                            // The inner IsReference check applies in both cases. With
                            // UseCarrierAsReference the entry must be both a carrier and flagged
                            // as reference; otherwise the reference flag alone is enough. The last
                            // match in table order wins.
                            if (this.UseCarrierAsReference && channelParam.IsCarrier || !this.UseCarrierAsReference && channelParam.IsReference)
                            {
                                if (channelParam.IsReference)
                                {
                                    refCarrierIndex = channelParam.CarrierIndex ?? -1;
                                }
                            }
                        }
                    }

                    // set reference indices
                    foreach (AcpChannelParameters channelParam 
                        in this.ChannelParametersTable)
                    {
                        channelParam.ReferenceBlockIndices = 
                            new List<int>();
                        channelParam.ReferenceCarrierIndices = 
                            new List<int?>();
                        if (channelParam.IsEnable)
                        {
                            channelParam.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Carrier;
                            // Every enabled entry, including the reference carrier itself, gets
                            // the same single index.
                            channelParam.ReferenceCarrierIndices.Add(refCarrierIndex);
                        }
                    }

                    break;

                // No scan is needed because the reference values come straight from the manual
                // properties.
                case AclrPowerRefTypeSelection.Manual:
                    foreach (AcpChannelParameters channelParam 
                        in this.ChannelParametersTable)
                    {
                        channelParam.ReferenceBlockIndices = 
                            new List<int>();
                        channelParam.ReferenceCarrierIndices = 
                            new List<int?>();

                        if (channelParam.IsEnable)
                        {
                            channelParam.ReferenceType = 
                                AcpReferencePowerKeeper
                                .SpecifyReferenceType.Manual;
                            channelParam.ReferenceManualPowerInDbm
                                = this.ManualPowerReference;
                            channelParam
                                .ReferenceManualPsdInDbmPerHz
                                = this.ManualPsdReference;
                        }
                    }

                    break;

                default:
                    // Reached for any PowerRefType value without a case; the message begins with
                    // that value's name or number.
                    throw new ArgumentOutOfRangeException(
                        this.PowerRefType
                        + "is invalid.");
            }
        }
    }
}
