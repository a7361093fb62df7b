/*
 * Collects string constants for the module name and a set of keys; apart from ClteMacName, every
 * value is spelled exactly like its constant's identifier, so the key text can be read straight
 * from the name.
 */
namespace Agilent.SA.MAC.LteCevm
{
    /// <summary>
    /// Because these are public const strings, their values are copied into referencing assemblies
    /// at compile time, so changing one means rebuilding every assembly that uses it.
    /// </summary>
    public class NameStrings {
        /// <summary>
        /// The only constant whose text differs from its identifier.
        /// </summary>
        public const string ClteMacName = "LteCevm";

        public const string EnableHardbop       = "EnableHardbop";
        public const string LimitedModeNoSync   = "LimitedModeNoSync";
        public const string RawIqDataFloat      = "RawIqDataFloat";
        public const string ResTimeOffset       = "ResTimeOffset";

        public const string EnableBer           = "EnableBer";
        public const string BerOperation        = "BerOperation";
        public const string BerOpLength         = "BerOpLength";
        public const string BerInitialSyncAuto  = "BerInitialSyncAuto";
        public const string BerPNData           = "BerPNData";
        public const string BerPNSyncAuto       = "BerPNSyncAuto";
        public const string BerPNSyncInitState  = "BerPNSyncInitState";
        public const string BerDecoderEnable    = "BerDecoderEnable";
        public const string BerDecoderModulation= "BerDecoderModulation";
        public const string BerDecoderNRB       = "BerDecoderNRB";
        public const string BerDecoderTBS       = "BerDecoderTBS";
        public const string BerDecoderIter      = "BerDecoderIter";
        public const string BerOsr              = "BerOsr";
        public const string BerFilePath         = "BerFilePath";
        public const string BerFilename         = "BerFilename";
        public const string BerFilenameQ        = "BerFilenameQ";
        public const string BerFileIQSeparated  = "BerFileIQSeparated";
        public const string BerFileFormat       = "BerFileFormat";
        public const string BerEvmEnable        = "BerEvmEnable";

        /// <summary>
        /// A separate block of Ber-prefixed keys follows the blank line; each value still equals
        /// its identifier.
        /// </summary>
        public const string BerTotalTestBits    = "BerTotalTestBits";
        public const string BerErrorBits        = "BerErrorBits";
        public const string BerTotalBlocks      = "BerTotalBlocks";
        public const string BerBlockErrors      = "BerBlockErrors";
        public const string BerNumOfResync      = "BerNumOfResync";
        public const string BerFirstSyncLoc     = "BerFirstSyncLoc";
        public const string BerEvm              = "BerEvm";
        public const string BerFreqErr          = "BerFreqErr";
    }
}
