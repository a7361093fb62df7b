/*
 * Holds the key strings under which the handler's AddAppOutputDataElements registers result
 * containers in _outputData, the collection Execute passes to getOutputData. Only the string
 * values act as keys, so a constant can be renamed but its value must stay. Callers in other
 * assemblies compile these const values in.
 */
namespace Agilent.SA.MAC
{
    public class NR5GEvmBebopOutputNames
    {
        public const string DetectedNumCarriers = "nrDetNumCarriers";
        public const string FOfmdMeasV = "fofdmMeasV";
        public const string FOfdmRefV = "fofdmRefV";
        /// <summary>
        /// Registered by the handler with an empty float array rather than a fixed length.
        /// </summary>
        public const string FOfdmBurstInfoV = "flexOfdmBurstInfoV";
        public const string FOfdmEvm = "fofdmEVM";
        public const string FOfdmPeakEvm = "fofdmEVMPk";
        public const string FOfdmPilotEvm = "fofdmPilotEVM";
        public const string FOfdmDataEvm = "fofdmDataEVM";
        public const string FOfdmPmblEvm = "flexofdmPmblEVM";
        public const string FOfdmFreqError = "fofdmFreqErr";
        public const string FOfdmSymClkError = "fofdmSymClkErr";
        public const string FOfdmCpe = "fofdmCPE";
        public const string FOfdmSyncCorrection = "fofdmSyncCorr";
        public const string FOfdmIqOffset = "fofdmIQOffset";
        public const string FOfdmIqQuadError = "fofdmIQQuadErr";
        public const string FOfdmIqGainImb = "fofdmIQGainImb";
        public const string FOfdmIqTimeSkew = "fofdmIQTimingSkew";
    }
}
