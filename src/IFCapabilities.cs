/*
 * Holds a set of IF capability tables, one Hashtable for each named group, together with a flag
 * for arbitrary sample rate. The constructor stores each argument as given, with no null checks,
 * and private setters fix the references after construction. b10MCapabilities comes last, after
 * the boolean, so callers must watch the argument order.
 */
namespace Agilent.SA.MAC
{
    using System.Collections;
    using Agilent.Physics;

    public class IFCapabilities
    {
        /// <summary>
        /// The Hashtables are kept by reference, so later changes the caller makes to them show
        /// through these properties.
        /// </summary>
        public IFCapabilities(Hashtable b25MCapabilities,
                              Hashtable b40MCapabilities,
                              Hashtable capabilities,
                              Hashtable extendedCapabilities,
                              Hashtable auxWBCapabilities,
                              bool isArbitrarySampleRateEnabledIn,
                              Hashtable b10MCapabilities)
        {
            B25MCapabilities = b25MCapabilities;
            B40MCapabilities = b40MCapabilities;
            Capabilities = capabilities;
            ExtendedCapabilities = extendedCapabilities;
            AuxWBCapabilities = auxWBCapabilities;
            IsArbitrarySampleRateEnabledIn = isArbitrarySampleRateEnabledIn;
            B10MCapabilities = b10MCapabilities;
        }

        public Hashtable B25MCapabilities { get; private set; }

        public Hashtable B40MCapabilities { get; private set; }

        public Hashtable Capabilities { get; private set; }
        public Hashtable ExtendedCapabilities { get; private set; }

        public Hashtable AuxWBCapabilities { get; private set; }

        public bool IsArbitrarySampleRateEnabledIn { get; private set; }

        public Hashtable B10MCapabilities { get; private set; }
    }
}
