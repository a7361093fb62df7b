namespace Agilent.SA.MAC.EdgeEvmCommon
{
    /// <summary>
    /// Pulse-shape filter chosen for normal-symbol-rate bursts (the "normalSymbolRateFilterType"
    /// setting); 0, no filtering, is the default the handlers start with.
    /// </summary>
    public enum NsrPulseShaping
    {
        enumNoFiltering = 0,
        enumDefinedInFile = 1
    }

    /// <summary>
    /// Filter type passed to the demodulation engine as "vamosFilterType": 0 leaves the engine's
    /// standard filter, the others switch filtering off or use the user-defined coefficients.
    /// </summary>
    public enum enumVamosFilterType
    {
        enumStandardFilter = 0,
        enumNoFiltering = 1,
        enumDefinedInFile = 2
    }
}
