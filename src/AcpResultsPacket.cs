/*
 * Holds one ACP result set: carrier totals, the reference carrier power and PSD, a carrier count
 * and per-channel PowerResults. The per-channel entries are keyed by the 12 carrier names and 14
 * offset names. All 26 entries are created once at construction with NaN and are reset in place by
 * ResetResult, so the dictionary keys never change. The ACP engine then overwrites and enables
 * only the entries it has results for.
 */
using System;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    // Result packet for acp
    internal class AcpResultsPacket
    {
        /// <summary>
        /// NaN marks a value that has not been measured, as distinct from a real zero.
        /// </summary>
        private const double INITIALISATION_VALUE = Double.NaN;

        /// <summary>
        /// Equals the 12 entries in CarrierNames.
        /// </summary>
        private const int MAX_CARRIERS = 12; 

        // Overall Carrier Result
        internal double TotalCarrierPower { get; set; }
        internal double ReferenceCarrierPower { get; set; }

        internal double TotalCarrierPSD { get; set; }
        internal double ReferenceCarrierPSD { get; set; }

        // Number of carrier detected
        internal int NumberOfCarriers { get; set; }

        internal double ResultCenterFreq { get; set; }
        
        // Individual results
        internal Dictionary<string, PowerResults> ResultValues;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so names must be unique across both the carrier
        /// and offset lists.
        /// </summary>
        internal AcpResultsPacket()
        {
            ResultValues = new Dictionary<string, PowerResults>();

            foreach (string carrierName in CarrierNames.Names)
            {
                ResultValues.Add(carrierName, new PowerResults(INITIALISATION_VALUE));
            }
            foreach (string offsetName in OffsetNames.Names)
            {
                ResultValues.Add(offsetName, new PowerResults(INITIALISATION_VALUE));
            }

            NumberOfCarriers = 0;
        }

        /// <summary>
        /// Resets existing PowerResults objects rather than replacing them, so references already
        /// held to entries remain valid.
        /// </summary>
        internal void ResetResult()
        {
            TotalCarrierPower = INITIALISATION_VALUE;
            ReferenceCarrierPower = INITIALISATION_VALUE;

            TotalCarrierPSD = INITIALISATION_VALUE;
            ReferenceCarrierPSD = INITIALISATION_VALUE;

            NumberOfCarriers = 0;
            ResultCenterFreq = INITIALISATION_VALUE;

            foreach (KeyValuePair<string, PowerResults> powerResults in ResultValues)
            {
                powerResults.Value.ResetResult(INITIALISATION_VALUE);
            }
        }
    }

    internal class PowerResults
    {
        internal PowerResults(double initialisationValue)
        {
            Initialise(initialisationValue);
        }

        internal void Initialise(double initialisationValue)
        {
            ResetResult(initialisationValue);
        }


        internal double AbsolutePower { get; set; }
        internal double AbsolutePSD { get; set; }
        internal double RelativePower { get; set; }
        internal double RelativePSD { get; set; }
        internal bool IsCarrier { get; set; }
        internal bool Enabled { get; set; }

        /// <summary>
        /// Disables the entry and clears the carrier flag along with setting the four values, so
        /// only entries written afterwards show as enabled.
        /// </summary>
        internal void ResetResult(double initialisationValue)
        {
            AbsolutePower = initialisationValue;
            AbsolutePSD = initialisationValue;
            RelativePower = initialisationValue;
            RelativePSD = initialisationValue;
            IsCarrier = false;
            Enabled = false;

        }
    }
}
