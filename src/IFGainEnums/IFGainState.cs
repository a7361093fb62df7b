namespace Agilent.SA.MAC.IFGainEnums {
    /// <summary>
    /// Specifies the IF gain state.
    /// </summary>
    public enum IFGainState {
        /// <summary>
        /// Autorange is zero and therefore the default state.
        /// </summary>
        Autorange = 0,
        High = 1,
        Low = 2,
    }
}
