namespace Agilent.SA.MAC.ListInfo {
    /// <summary>
    /// Specifies the gate source for list sweeps.
    /// </summary>
    public enum ListInfoGateSource {
        /// <summary>
        /// These numbers differ from PhysicsEnums.GateSource, e.g. ExtRear is 4 here and 2 there,
        /// so map by name, not by value.
        /// </summary>
        None = 0,
        ExtFront = 3,
        ExtRear = 4,
        Line = 1,
        Period = 6,
        RFBurst = 5,
        TV = 7,
        Video = 2,
    }
}
