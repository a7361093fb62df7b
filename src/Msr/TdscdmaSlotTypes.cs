namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Positions in a TD-SCDMA subframe as the per-slot vectors index them (nine entries):
    /// TS0, the downlink pilot (DwPTS), the uplink pilot (UpPTS), then TS1 to TS6.
    /// </summary>
    public enum TdscdmaSlotTypes
    {
        TS0 = 0,
        DwPTS = 1,
        UpPTS = 2,
        TS1 = 3,
        TS2 = 4,
        TS3 = 5,
        TS4 = 6,
        TS5 = 7,
        TS6 = 8,
    }
}
