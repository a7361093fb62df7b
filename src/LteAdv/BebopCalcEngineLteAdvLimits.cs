namespace Agilent.SA.MAC.LteAdv
{
    /// <summary>
    /// Buffer capacities of the decode tables and the engine's error codes.
    /// </summary>
    public partial class BebopCalcEngineLteAdv
    {
        /// <summary>Slots of all the frames kept in one acquisition (20 slots a frame).</summary>
        private const int MaxNumSlots = MaxDecodedFrames * 20;
        /// <summary>Frames of one original acquisition that the per-frame decode results cover.</summary>
        private const int NumberOfFramesPerOrigAcquisition = MaxDecodedFrames;
        /// <summary>Uplink control or shared channels reported per component carrier.</summary>
        private const int MaxUlChannelsPerCC = MaxDecodedPusch > MaxDecodedPucch ? MaxDecodedPusch : MaxDecodedPucch;
        /// <summary>CQI/PMI words per component carrier: each PUSCH channel holds up to NumPuschWordsPerCqi words.</summary>
        private const int MaxCqiPmisPerCC = MaxUlChannelsPerCC * NumPuschWordsPerCqi;

        /// <summary>
        /// Error codes the engine reports (BebopHandler.Error). 17 is the engine's "no sync code
        /// found"; 18 asks for more captures (demodulation length). Every code other than NoError
        /// and SyncError is reported as a demodulation error.
        /// </summary>
        internal enum ErrorCode
        {
            NoError = 0,
            SyncError = 17,
            DemodLengthError = 18,
            DecimatedRatioError = 19,
        }
    }
}
