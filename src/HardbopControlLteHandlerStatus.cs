using System.Collections;
using Agilent.SAPhysics.IQPairs;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Reading back the hard channel estimator's results after an acquisition: the status register
    /// (sync correlation index and index delay counter) and, with SSS-aligned output, the SF0 flag.
    /// </summary>
    public partial class HardbopControlLteHandler
    {
        /// <summary>
        /// SSS-aligned output (output select 3) reads the status register, then switches the read
        /// selection to SF0 and reads it; the handler asks to be called again between the steps.
        /// </summary>
        private void HardbopEventSubPrcessSSSAligned(ref FeldsparHardbopControl control)
        {
            if (!isReadStatusOnGoing)
            {
                _hardbopRegisterControl.SetupHardbopStatusRead(ref control);
                control.CallAgain = true;
                isReadStatusOnGoing = true;
            }
            else if (!isReadSF0OnGoing)
            {
                SaveHardbopSpecificResults(ref control);
                _hardbopRegisterControl.SetupHardbopReadSF0(ref control, _controlRegHBValue);
                control.CallAgain = true;
                isReadSF0OnGoing = true;
            }
            else
            {
                _hbLteSF0RegOut = ReadRegisterValue(control, _hbLteSF0RegOut);
                HardbopSyncSF0 = _hbLteSF0RegOut & 0x1;
                control.CallAgain = false;
                isReadStatusOnGoing = false;
                isReadSF0OnGoing = false;
            }
        }

        /// <summary>
        /// Takes the status register just read: bits 0-19 are the sync correlation index, bits
        /// 20-27 the sync index delay counter.
        /// </summary>
        private void SaveHardbopSpecificResults(ref FeldsparHardbopControl control)
        {
            _hbLteStatusRegOut = ReadRegisterValue(control, _hbLteStatusRegOut);
            HardbopSyncCorrIndex = _hbLteStatusRegOut & HardbopLteRegisterAccessControl.MASK_HB_SYNC_CORR_INDEX;
            HardbopSyncIndexDelayCounter = (_hbLteStatusRegOut >> HardbopLteRegisterAccessControl.BIT_POS_SYNC_INDEX_DELAY_COUNTER)
                & HardbopLteRegisterAccessControl.MASK_HB_SYNC_INDEX_DELAY_COUNTER;
        }

        /// <summary>
        /// The value of the last register read queued on the control; the previous value when there is none.
        /// </summary>
        private static int ReadRegisterValue(FeldsparHardbopControl control, int previous)
        {
            ArrayList pairs = control.RegisterReadWriteAddressValuePairs;
            if (pairs != null)
            {
                for (int i = pairs.Count - 1; i >= 0; i--)
                {
                    FeldsparHardbopControl.RegisterAddressValueSpec spec = pairs[i] as FeldsparHardbopControl.RegisterAddressValueSpec;
                    if (spec != null && !spec.RegisterWrite)
                    {
                        return spec.Value;
                    }
                }
            }
            return previous;
        }
    }
}
