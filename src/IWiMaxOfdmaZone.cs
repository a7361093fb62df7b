namespace Agilent.SA.MAC
{
    /// <summary>
    /// Describes an OFDMA zone.
    /// </summary>
    public interface IWiMaxOfdmaZone
    {
        /// <summary>
        /// Clears the zone to its default state; the overload taking a size also resizes it.
        /// </summary>
        void Reset();
        int GetAmcBinsPerSubch();
        /// <summary>
        /// Whether the zone takes part in analysis; NumActiveBursts counts only active bursts.
        /// </summary>
        bool Active { get; set; }
        WiMaxVsaOFDMAAmcType AmcType { get; set; }
        int Gap { get; set; }
        int Index { get; set; }
        int LastSymInFrame { get; set; }
        int NumBursts { get; }
        /// <summary>
        /// Gets the number of active bursts.
        /// </summary>
        int NumActiveBursts { get; }
        /// <summary>
        /// Gets or sets the number of subchannels.
        /// </summary>
        int NumSubchannels { get; set; }
        /// <summary>
        /// Returns the number of symbols in a slot.
        /// </summary>
        int SymbolsPerSlot { get; }
        /// <summary>
        /// Resets the zone and sizes it to nNewSize entries.
        /// </summary>
        void Reset(int nNewSize);
        /// <summary>
        /// Name of the zone.
        /// </summary>
        string Name { get; set; }
        int PermBase { get; set; }
        int SymbolLength { get; set; }
        int SymbolOffset { get; set; }
        bool UseBands { get; }
        WiMaxVsaOFDMAWrapType WrapType { get; set; }
        int MaxSymbolIndex { get; }
        int MinSymbolIndex { get; }
        int TotalSubchSymbolPairs { get; }
        /// <summary>
        /// Write-only setters; the matching read-only properties above return what these store for
        /// the zone.
        /// </summary>
        int PutMaxSymbolIndex { set; }
        int PutMinSymbolIndex { set; }
        int PutTotalSubchSymbolPairs { set; }
        bool PutUseBands { set; }
        /// <summary>
        /// Takes an untyped value, so the type of the stored entry is not checked by the interface.
        /// </summary>
        void Insert(int index, object value);
        int GetMaxNumSubch();
    }
}
