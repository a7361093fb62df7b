namespace Agilent.SA.MAC
{
    /// <summary>
    /// Codes the VSA engine's GSM slot synchronisation (run by BebopPferHandler) reports through reportError()
    /// when it finds no slot to sync to. GmskEdgePvT compares BebopPferHandler.Error with them.
    /// </summary>
    public static class BebopSlotSyncHandler
    {
        public enum BebopSlotSyncError
        {
            NoError = 0,
            ExplicitTSCSyncIndexGsmNoSync = 2010,
            Normal_2ndSlotSearch_NoSync = 2011,
        }
    }

    /// <summary>
    /// Codes the VSA engine's EDGE/GSM demodulation (run by EdgeEvmBebopHandler) reports through reportError();
    /// the same GSM codes as the other GSM handlers (1000 no burst, 1001 sync not found, 1003 no burst in the
    /// specified timeslot).
    /// </summary>
    public static class BebopEdgeEVMHandler
    {
        public enum BebopEdgeEvmError
        {
            NoError = 0,
            NoBurstFound = 1000,
            NoSyncWordFound = 1001,
            BurstTooShort = 1002,
            NoTimeSlotFoundForTDMA = 1003,
        }
    }
}
