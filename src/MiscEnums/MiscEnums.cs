namespace Agilent.SA.MAC.MiscEnums {
    /// <summary>
    /// Absolute or relative.
    /// </summary>
    public enum AbsRel {
        /// <summary>
        /// Absolute is zero and therefore the default.
        /// </summary>
        Absolute = 0,
        Relative = 1,
    }

    /// <summary>
    /// Auto or manual.
    /// </summary>
    public enum AutoMan {
        Auto = 0,
        Man = 1,
    }

    /// <summary>
    /// Specifies the IF automation type.
    /// </summary>
    public enum IFAutomationType {
        /// <summary>
        /// The two channel filter variants differ only in how a flattop filter is treated: as no
        /// filter or as an optimised shape.
        /// </summary>
        None = 0,
        IFPathOnly = 1,
        IFPathAndChannelFilter_FlattopAsNone = 2,
        IFPathAndChannelFilter_FlattopAsOptimizedShape = 3,
    }

    /// <summary>
    /// Specifies the IF path selection scheme.
    /// </summary>
    public enum IFPathSelectionScheme {
        A = 0,
        B = 1,
    }

    /// <summary>
    /// Off, on or auto.
    /// </summary>
    public enum OffOnAuto {
        /// <summary>
        /// Auto is 2 here; AutoMan uses 0 for Auto, so the two cannot be cast into each other.
        /// </summary>
        Off = 0,
        On = 1,
        Auto = 2,
    }

    /// <summary>
    /// On or off.
    /// </summary>
    public enum OnOff {
        /// <summary>
        /// On is zero and Off one, the reverse of OffOnAuto and of a bool, so never convert with a
        /// cast.
        /// </summary>
        On = 0,
        Off = 1,
    }
}
