namespace Agilent.SA.MAC
{
    /// <summary>
    /// Result codes of the LTE demodulation as BebopLteHandler reports them (its Error property).
    /// The values are the engine's codes, the same as BebopLteHandler.BebopError.
    /// </summary>
    public enum LteResultCodes
    {
        /// <summary>No error.</summary>
        NoError = BebopLteHandler.BebopError.BEBOP_NO_ERROR,
        /// <summary>No primary sync signal found (sync correlation below the minimum).</summary>
        AlgovitNoPssFound = BebopLteHandler.BebopError.BEBOP_ERROR_NO_SYNC_CODE_FOUND,
    }

    /// <summary>
    /// Enumerated values of the LTE results as SCPI reports them.
    /// </summary>
    public static class LteScpiEnums
    {
        /// <summary>Outcome of a limit test (in-band emission, spectral flatness): 0 pass, 1 fail.</summary>
        public enum BebopLteLimitFailPass
        {
            Pass = 0,
            Fail = 1,
        }
    }

    /// <summary>LTE TDD uplink-downlink configurations 0 to 6 (3GPP TS 36.211 table 4.2-2).</summary>
    public enum TddLinkAllocation
    {
        LinkAllocation0 = 0,
        LinkAllocation1 = 1,
        LinkAllocation2 = 2,
        LinkAllocation3 = 3,
        LinkAllocation4 = 4,
        LinkAllocation5 = 5,
        LinkAllocation6 = 6,
    }

    /// <summary>LTE TDD special subframe configurations with normal cyclic prefix (3GPP TS 36.211 table 4.2-1).</summary>
    public enum TddSpecialSubframeConfiguration
    {
        SSF0CPNormal = 0,
        SSF1CPNormal = 1,
        SSF2CPNormal = 2,
        SSF3CPNormal = 3,
        SSF4CPNormal = 4,
        SSF5CPNormal = 5,
        SSF6CPNormal = 6,
        SSF7CPNormal = 7,
        SSF8CPNormal = 8,
        SSF9CPNormal = 9,
    }

    public partial class BebopLteHandler
    {
        // Indexes of the soft demapper's FSR factors (FsrDemapFactor is used as an array index).
        internal const byte DEMAP_FACTOR_1 = 0;
        internal const byte DEMAP_FACTOR_2 = 1;
        internal const byte DEMAP_FACTOR_4 = 2;
        internal const byte DEMAP_FACTOR_8 = 3;
    }

    /// <summary>LTE link direction as the engine's "lteLinkDirection" parameter holds it: 0 uplink, 1 downlink.</summary>
    public enum LinkDirection
    {
        Uplink = 0,
        Downlink = 1,
    }
}
