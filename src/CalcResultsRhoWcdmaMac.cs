/*
 * Runs the downlink or uplink power, error and channel EVM calculations, chosen by the radio link
 * name, then marks which slots are active and counts them.
 */
using System;
using System.Collections;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    public class CalcResultsRhoWcdmaMac : WcdmaCalcResults
    {
        public const int NUM_OF_MERGIN_SLOTS = 1;

        public static void Execute(string RadioLink, IVariables CalcData, Hashtable CalcEnvironment)
        {
            if (RadioLink == "WCDMADownlink")
            {
                WcdmaCalcResults.ProcDownlink.SubProcPowerAndError(CalcData, CalcEnvironment);
                WcdmaCalcResults.ProcDownlink.SubProcChannelEvm(CalcData, CalcEnvironment);
            }
            else
            {
                WcdmaCalcResults.ProcUplink.SubProcPowerAndError(CalcData, CalcEnvironment);
                WcdmaCalcResults.ProcUplink.SubProcChannelEvm(CalcData, CalcEnvironment);
            }

            CalcActiveChannelsAndSlots(CalcData);
        }

        /// <summary>
        /// A slot counts as active unless its composite analysis error code equals 11. Example: 3
        /// slots with codes [0, 11, 0] give [true, false, true] and a count of 2. Slots past
        /// totalNumSlots stay false because the array is reset first, and the same array object is
        /// written back.
        /// </summary>
        public static void CalcActiveChannelsAndSlots(IVariables CalcData)
        {
            // Both arrays must hold at least totalNumSlots entries.
            int totalNumSlot = Convert.ToInt32(CalcData[NameStrings.totalNumSlots].Value);
            bool[] isActiveSlotVrArray = (bool[])CalcData[NameStrings.IsActiveSlotVr].Value;
            Utilities.InitBoolArray(ref isActiveSlotVrArray, false);

            int[] errorCompositeInSlotArray = (int[])CalcData[NameStrings.ErrorCompositeAnalysisInSlot].Value;
            int activeSlotCnt = 0;

            for (int slot = 0; slot < totalNumSlot; slot++)
            {
                if (errorCompositeInSlotArray[slot] != 11)
                {
                    isActiveSlotVrArray[slot] = true;
                    activeSlotCnt++;
                }
                else
                    isActiveSlotVrArray[slot] = false;
            }

            CalcData[NameStrings.NumOfActiveSlotsSr].Value = activeSlotCnt;
            CalcData[NameStrings.IsActiveSlotVr].Value = isActiveSlotVrArray;
        }
    }
}
