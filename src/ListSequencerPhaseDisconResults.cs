/*
 * Names nine results, each with one QueryName string, at implicit values 0 (Number_Of_Slot)
 * through 8 (Slot_Power). Reordering the members changes those values.
 */
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.MAC
{
    public enum ListSequencerPhaseDisconResults
    {
        [QueryName("NumOfSlot")]
        Number_Of_Slot,
        [QueryName("Phase")]
        Phase,
        [QueryName("PhaseDiscon")]
        Phase_Discon,
        [QueryName("RmsEvm")]
        RMS_EVM,
        [QueryName("PhaseErr")]
        Phase_Error,
        [QueryName("RmsMagErr")]
        RMS_Mag_Error,
        [QueryName("FreqErr")]
        Freq_Error,
        [QueryName("IqOffset")]
        IQ_Offset,
        [QueryName("SlotPwr")]
        Slot_Power,
    }
}
