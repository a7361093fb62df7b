namespace Agilent.SA.MAC.Sequencer
{
    #region AvgSlotTypeEnum
    /// <summary>
    /// Averaging slot type.
    /// </summary>
    public enum AvgSlotTypeEnum
    {
        /// <summary>
        /// 1st half slot. (normal)
        /// </summary>
        Half1stSlot = 0,

        /// <summary>
        /// 2nd half slot. (alternative)
        /// </summary>
        Half2ndSlot = 1,

        /// <summary>
        /// Whole slot.
        /// </summary>
        FullSlot = 2
    }
    #endregion
}
