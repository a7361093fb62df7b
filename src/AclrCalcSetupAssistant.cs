/*
 * Prepares input for the calculation engine from its user's state. Each enabled channel power
 * engine is run by the fast power method or the IBW method. Their power and PSD are then copied
 * into a fresh table of result rows on the engine, and one reference carrier's index, power and
 * PSD are picked out according to the user's power reference type. SetupAclrEngineIbwMethod must
 * run after the channel power calculation, because CreateChannelResultsTable reads each engine's
 * ChannelPower and PowerSpectralDensity at the moment it is called. The chosen reference values
 * stay on the assistant for later reading.
 */
using System.Collections;
using System.Linq;

namespace Agilent.SA.MAC
{
    public class AclrCalcSetupAssistant : IAclrCalcSetupAssistant
    {
        public IAclrCalcEngineUser User { get; set; }
        public IAclrCalcEngine Engine { get; set; }

        public AclrPowerRefTypeSelection PowerRefType { get; set; }

        public int ReferenceCarrierIndex { get; set; }
        public double ReferenceCarrierPower { get; set; }
        public double ReferenceCarrierPsd { get; set; }

        /// <summary>
        /// The leftmost and rightmost values are reset and filled only on the LeftAndRight path;
        /// the other reference types leave whatever an earlier call stored.
        /// </summary>
        public int LeftmostReferenceCarrierIndex { get; set; }

        public double LeftmostReferenceCarrierPower { get; set; }
        public double LeftmostReferenceCarrierPsd { get; set; }

        public int RightmostReferenceCarrierIndex { get; set; }

        public double RightmostReferenceCarrierPower { get; set; }
        public double RightmostReferenceCarrierPsd { get; set; }

        public AclrCalcSetupAssistant(IAclrCalcEngineUser user, IAclrCalcEngine engine)
        {
            User = user;
            Engine = engine;
        }

        /// <summary>
        /// Runs every enabled channel power engine that the user has not marked done. Each engine
        /// gets the whole acquisition trace as its data, and its ChannelPower is taken from the
        /// user's fast power list before Execute(true) is called.
        /// </summary>
        public void CalculateChannelPowerFastPowerMethod()
        {
            var numOfIterations = 0;

            foreach (var entry in User.ChannelPowerEngines)
            {
                var channelPowerEngine = entry.Value;
                if (channelPowerEngine.Enabled && !User.IsDone(channelPowerEngine))
                {
                    channelPowerEngine.TraceDataArraySegmentFloat = User.AcquisitionTrace.InnerObject;
                    // FastPowerChannelIndex must be a valid position in FastPowerMeasurements for
                    // every engine that reaches this line.
                    channelPowerEngine.ChannelPower = User.FastPowerMeasurements[channelPowerEngine.FastPowerChannelIndex];
                    channelPowerEngine.Execute(true);

                    numOfIterations++;
                }
            }
        }

        /// <summary>
        /// Runs each enabled, not-done channel power engine only once the sweep has passed the top
        /// of its integration band. When the RRC filter engine registered under the channel's name
        /// is enabled, the trace is passed through that filter first.
        /// </summary>
        public void CalculateChannelPowerIbwMethod()
        {
            foreach (var entry in User.ChannelPowerEngines)
            {
                var channelPowerEngine = entry.Value;
                var rrcFilterEngine = (IFreqDomainFilterEngine)User.RrcFilterEngines[channelPowerEngine.Name];
                if (channelPowerEngine.Enabled && !User.IsDone(channelPowerEngine))
                {
                    // The upper edge is the integration center plus half the integration
                    // bandwidth. For example, a center of 1.000 GHz with a 5 MHz IBW gives 1.0025
                    // GHz, and the channel is skipped until CurrentFrequency is at least that
                    // value.
                    var upperBoundFrequency = channelPowerEngine.IbwCenterFrequency + (channelPowerEngine.IntegrationBW / 2.0);
                    var currentFrequency = User.CurrentFrequency;

                    if (upperBoundFrequency <= currentFrequency)
                    {
                        if (rrcFilterEngine.Enabled)
                        {
                            // The filter is given the channel's offset from the overall center
                            // frequency, and ValidSweptPoints limits it to the points acquired so
                            // far. Its output spectrum then replaces the raw trace as the channel
                            // engine's input.
                            rrcFilterEngine.FilterOffset = channelPowerEngine.IbwCenterFrequency - User.CenterFrequency;
                            rrcFilterEngine.InSpectrumArraySegmentFloat = User.AcquisitionTrace.InnerObject;
                            rrcFilterEngine.ValidSweptPoints = User.NumValidPoints;
                            rrcFilterEngine.Execute();

                            channelPowerEngine.TraceDataArraySegmentFloat = rrcFilterEngine.OutSpectrumArraySegmentFloat;
                        }
                        else
                        {
                            channelPowerEngine.TraceDataArraySegmentFloat = User.AcquisitionTrace.InnerObject;
                        }

                        channelPowerEngine.Execute(typeof(Agilent.Common.MemoryManager.ArraySegmentEx<float>));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the result table, optionally searches for the maximum power carrier in each
        /// block, and then records the reference carrier for the chosen power reference type. With
        /// isSync true the search is skipped, so the MaxPwrCarrier case reads whatever
        /// MaxPowerCarriersInBlocks the keeper kept from an earlier call.
        /// </summary>
        public void SetupAclrEngineIbwMethod(bool isSync = false)
        {
            // The table must be on the engine before the search, because the search reads it back
            // from Engine.ChannelResultsTable.
            Engine.ChannelResultsTable = CreateChannelResultsTable();

            FindMaxPowerChannelIndexInBlock(isSync);

            PowerRefType = User.PowerRefType;
            var channelResultsTable = Engine.ChannelResultsTable;

            // NaN and -1 stay the result if no enabled row matches the chosen reference carrier.
            ReferenceCarrierIndex = -1;
            ReferenceCarrierPower = double.NaN;
            ReferenceCarrierPsd = double.NaN;

            switch (PowerRefType)
            {
                case AclrPowerRefTypeSelection.LeftAndRight:

                    LeftmostReferenceCarrierIndex = -1;
                    LeftmostReferenceCarrierPower = double.NaN;
                    LeftmostReferenceCarrierPsd = double.NaN;

                    RightmostReferenceCarrierIndex = -1;
                    RightmostReferenceCarrierPower = double.NaN;
                    RightmostReferenceCarrierPsd = double.NaN;

                    // Every enabled row is checked. If several rows carry the leftmost or
                    // rightmost flag, the last one in table order wins.
                    foreach (AcpChannelResults results in channelResultsTable)
                    {
                        if (results.Enabled)
                        {
                            if (results.IsLeftmostCarrier)
                            {
                                LeftmostReferenceCarrierIndex = (int)results.CarrierIndex;
                                LeftmostReferenceCarrierPower = results.AbsolutePower;
                                LeftmostReferenceCarrierPsd = results.AbsolutePsd;
                            }

                            if (results.IsRightmostCarrier)
                            {
                                RightmostReferenceCarrierIndex = (int)results.CarrierIndex;
                                RightmostReferenceCarrierPower = results.AbsolutePower;
                                RightmostReferenceCarrierPsd = results.AbsolutePsd;
                            }
                        }
                    }

                    break;

                case AclrPowerRefTypeSelection.MaxPwrCarrier:
                    // Takes the winning carrier of the first searched block only, so a search must
                    // already have left at least one entry in MaxPowerCarriersInBlocks. When no
                    // enabled row has that carrier index, the -1 and NaN defaults stay.
                    int maxPowerCarriersInBlock = (int)Engine.ReferencePowerKeeper.MaxPowerCarriersInBlocks[0];
                    foreach (AcpChannelResults results in channelResultsTable)
                    {
                        if (results.Enabled)
                        {
                            if (results.CarrierIndex == maxPowerCarriersInBlock)
                            {
                                ReferenceCarrierIndex = maxPowerCarriersInBlock;
                                ReferenceCarrierPower = results.AbsolutePower;
                                ReferenceCarrierPsd = results.AbsolutePsd;
                            }
                        }
                    }

                    break;

                case AclrPowerRefTypeSelection.CarrierIndex:
                    // The index comes from the reference lists stored on the rows, not from the
                    // user. It is -1 when no listed carrier is enabled and has power present.
                    int carrierIndex = GetReferenceCarrierIndexFromChannelResults(channelResultsTable);
                    foreach (AcpChannelResults results in channelResultsTable)
                    {
                        if (results.Enabled)
                        {
                            if (results.CarrierIndex == carrierIndex)
                            {
                                ReferenceCarrierIndex = carrierIndex;
                                ReferenceCarrierPower = results.AbsolutePower;
                                ReferenceCarrierPsd = results.AbsolutePsd;
                            }
                        }
                    }

                    break;

                // Manual takes the user's fixed power and PSD and leaves ReferenceCarrierIndex at
                // -1.
                case AclrPowerRefTypeSelection.Manual:
                    ReferenceCarrierPower = User.PowerReference;
                    ReferenceCarrierPsd = User.PsdReference;
                    break;

                default:
                    // Any other enum value throws, after the result table and reference defaults
                    // have already been reset.
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// This determines which carrier is was used as a reference
        /// </summary>
        /// <remarks>
        /// This gets the reference carrier index in a roundabout way.  We
        /// just store what the reference carrier indices were for the ChannelResults.
        /// Since its the same reference for everyone, we can get it from a non-reference
        /// ChannelResults.
        /// </remarks>
        private static int GetReferenceCarrierIndexFromChannelResults(ArrayList channelResultsTable)
        {
            int referenceCarrier = -1;
            var referenceCarrierIndices = new System.Collections.Generic.List<int?>();

            foreach (AcpChannelResults acpChannelResults in channelResultsTable)
            {
                if (acpChannelResults.ReferenceCarrierIndices != null)
                    referenceCarrierIndices.AddRange(acpChannelResults.ReferenceCarrierIndices);
            }

            // Worked example: rows listing reference carriers {2} and {2, 3} give the unique set
            // {2, 3}. The loop below then returns the first row in table order with carrier index
            // 2 or 3 that is enabled and has power present, so table order decides, not the order
            // of the lists.
            var uniqueCarrierIndices = referenceCarrierIndices.Distinct().ToArray();

            foreach (AcpChannelResults results in channelResultsTable)
            {
                bool isInList = uniqueCarrierIndices.Contains(results.CarrierIndex);

                // The null check keeps the cast from failing, because a null CarrierIndex could
                // still match a null entry gathered from the lists.
                if (isInList && results.Enabled && results.IsCarrierPowerPresent && results.CarrierIndex != null)
                {
                    referenceCarrier = (int)results.CarrierIndex;
                    break;
                }
            }

            return referenceCarrier;
        }

        /// <summary>
        /// Grind out the channel with the maximum reference power
        /// </summary>
        private void FindMaxPowerChannelIndexInBlock(bool isSync)
        {
            // When skipped, the keeper keeps its previous MaxPowerCarriersInBlocks, and each row
            // keeps the ReferenceCarrierIndices copied from its parameters.
            if (!isSync && User.PowerRefType == AclrPowerRefTypeSelection.MaxPwrCarrier)
            {
                Engine.ReferencePowerKeeper.FindMaxPowerChannelIndexInBlock(Engine.ChannelResultsTable);
            }
        }

        /// <summary>
        /// Creates one result row for each parameter entry whose name maps to an enabled, non-null
        /// channel power engine. Other entries get no row, so the table can hold fewer rows than
        /// the parameter table.
        /// </summary>
        public ArrayList CreateChannelResultsTable()
        {
            var channelResultsTable = new ArrayList();

            foreach (DictionaryEntry entry in User.ChannelParametersTable)
            {
                var params_ = entry.Value as AcpChannelParameters;

                if (User.ChannelPowerEngines.ContainsKey(params_.Name))
                {
                    var channelPowerEngine = User.ChannelPowerEngines[params_.Name];
                    if (channelPowerEngine != null && channelPowerEngine.Enabled)
                    {
                        // The row's Name comes from the entry key, not from params_.Name. The
                        // lists are shared, not copied, so clearing a row's
                        // ReferenceCarrierIndices empties the parameters' list as well. Power and
                        // PSD are captured from the engine at this moment.
                        var results = new AcpChannelResults
                        {
                            Name = (string)entry.Key,
                            Enabled = channelPowerEngine.Enabled,
                            IsCarrier = params_.IsCarrier,
                            CarrierIndex = params_.CarrierIndex,
                            IsCarrierPowerPresent = params_.IsCarrierPowerPresent,
                            ContributeToCarrierTotalPower = params_.ContributeToCarrierTotalPower,
                            ReferenceType = params_.ReferenceType,
                            ReferenceBlockIndices = params_.ReferenceBlockIndices,
                            ReferenceCarrierIndices = params_.ReferenceCarrierIndices,
                            BlockInformationsTable = params_.BlockInformationsTable,
                            ReferenceManualPowerInDbm = params_.ReferenceManualPowerInDbm,
                            ReferenceManualPsdInDbmPerHz = params_.ReferenceManualPsdInDbmPerHz,
                            IsReference = params_.IsReference,
                            IsLeftmostCarrier = params_.IsLeftmostCarrier,
                            IsRightmostCarrier = params_.IsRightmostCarrier,
                            IsLeftSideOffset = params_.IsLeftSideOffset,
                            IsRightSideOffset = params_.IsRightSideOffset,
                            IntegBw = params_.IntegBW,
                            AbsolutePower = channelPowerEngine.ChannelPower,
                            AbsolutePsd = channelPowerEngine.PowerSpectralDensity
                        };
                        channelResultsTable.Add(results);
                    }
                }
            }

            return channelResultsTable;
        }
    }
}
