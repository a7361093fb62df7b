// Stand-in for the VSA engine's enums and constants (namespace Bebop): the members src names, as the
// engine's codes (src casts them to int and compares them with what the engine reports).
namespace Bebop
{
    /// <summary>Mediator/algorithm codes reported by reportError().</summary>
    public enum BebopMedAlgErrors
    {
        /// <summary>Codes from here up are warnings (values out of range, alignment), not failures.</summary>
        OUT_OF_RANGE = 4000,

        /// <summary>Informational: init() skipped the intermediate parameter validation.</summary>
        BEB_MEAS_OMIT_INTERMEDIATE_PARAMETER_VALIDATION = 4009,
    }

    /// <summary>Result codes of the engine's measurements.</summary>
    public enum BebopError
    {
        None = 0,
        FrameOffsetNotAvailable = 1,
        InvalidWaveform = 2,
        BebopInternalError = 3,
    }

    /// <summary>Result codes of the multi-standard measurements.</summary>
    public enum MsrError
    {
        Overload = 100,
    }

    public enum MeasureResult
    {
        Pass = 0,
        Fail = 1,
    }

    /// <summary>LTE synchronisation: primary/secondary sync signals, reference signals per antenna count.</summary>
    public enum LteSyncType
    {
        Psss = 0,
        Rss = 1,
        Rs1 = 2,
        Rs2 = 3,
        Rs4 = 4,
        Rs8 = 6,
    }

    public enum LteCyclicPrefixLengthMode
    {
        Normal = 0,
        Extended = 1,
    }

    public enum SamplePropertyLteAntennaPort
    {
        Antenna1 = 1,
        Antenna2 = 2,
        Antenna4 = 4,
    }

    /// <summary>Constants of the modulation-accuracy measurements.</summary>
    public static class MeasModAccBebopConsts
    {
        /// <summary>Bits of the 42-bit long code mask.</summary>
        public const int MAX_PN_42 = 42;
    }
}
