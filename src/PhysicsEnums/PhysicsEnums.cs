namespace Agilent.SA.MAC.PhysicsEnums {
    /// <summary>
    /// Specifies ADC Auto Range mode.
    /// </summary>
    public enum ADCAutoRangeMode {
        /// <summary>
        /// Auto and High share 2, and AutoPeak and Low share 3, so converting 2 or 3 to a name
        /// gives either member; compare values, not names.
        /// </summary>
        Auto = 2,
        AutoPeak = 3,
        AutoPeakLock = 4,
        Fixed = 1,
        None = 0,
        High = 2,
        Low = 3,
    }

    /// <summary>
    /// Specifies the accumulation mode.
    /// </summary>
    public enum AccumulationMode {
        Off = 0,
        VectorAverage = 1,
        Histogram = 2,
        VectorHistogram = 3,
    }

    /// <summary>
    /// Specifies the acquisition packing.
    /// </summary>
    public enum AcquisitionPacking {
        Auto = 0,
        Short = 1,
        Medium = 2,
        Long = 3,
    }

    /// <summary>
    /// Specifies the ADC dither.
    /// </summary>
    public enum AdcDither {
        /// <summary>
        /// Off is zero and Auto 2; the same layout as Auto and OffOnAuto.
        /// </summary>
        Auto = 2,
        On = 1,
        Off = 0,
    }

    /// <summary>
    /// Auto, off or on.
    /// </summary>
    public enum Auto {
        Auto = 2,
        OFF = 0,
        ON = 1,
    }

    /// <summary>
    /// Auto or manual.
    /// </summary>
    public enum AutoManual {
        /// <summary>
        /// Auto is 1 and Manual zero, so a default AutoManual is Manual.
        /// </summary>
        Auto = 1,
        Manual = 0,
    }

    /// <summary>
    /// Specifies the channel filter shape.
    /// </summary>
    public enum ChannelFilterShapeEnum {
        None = 0,
        RaisedCosine = 1,
        RootCosine = 2,
        ShortNyquist = 3,
        RootShortNyquist = 4,
        Gaussian = 5,
        Custom = 6,
    }

    /// <summary>
    /// Specifies the channel filter tap mode.
    /// </summary>
    public enum ChannelFilterTapMode {
        Real = 0,
        Complex = 1,
    }

    /// <summary>
    /// Specifies the data format.
    /// </summary>
    public enum DataFormat {
        /// <summary>
        /// Value 1 is a complex vector format missing from DataFormatSwept, which keeps the same
        /// numbers for the rest.
        /// </summary>
        Double = 0,
        ComplexVector = 1,
        Float = 2,
    }

    /// <summary>
    /// Specifies the swept data format.
    /// </summary>
    public enum DataFormatSwept {
        Double = 0,
        Float = 2,
    }

    /// <summary>
    /// Specifies the detector mode.
    /// </summary>
    public enum DetectorMode {
        /// <summary>
        /// NegativePeak and Pit share 2, so either name may appear when a value is printed.
        /// </summary>
        Average = 0,
        MaxMin = 5,
        Peak = 1,
        NegativePeak = 2,
        Pit = 2,
        RosenFell = 4,
        Sample = 3,
        QuasiPeak = 6,
        EmiAverage = 8,
        RmsAverage = 7,
        CcEmiPeak = 9,
        CcEmiPit = 10,
        CcEmiAverage = 11,
    }

    /// <summary>
    /// Specifies the external reference lock bandwidth.
    /// </summary>
    public enum ExtRefLockBwType {
        Narrow = 0,
        Wide = 1,
        XWide = 2,
        /// <summary>
        /// 999 stays apart from the real bandwidths and means the system setting is used.
        /// </summary>
        UseSystemSetting = 999,
    }

    /// <summary>
    /// Specifies the frequency reference.
    /// </summary>
    public enum FrequencyReferenceType {
        Internal = 0,
        External = 1,
        Sense = 2,
        Pulse = 3,
    }

    /// <summary>
    /// Specifies the gate control.
    /// </summary>
    public enum GateControl {
        Edge = 0,
        Level = 1,
    }

    /// <summary>
    /// Specifies the gate method.
    /// </summary>
    public enum GateMethod {
        /// <summary>
        /// Video is zero, so a default gate method is Video, not LO.
        /// </summary>
        LO = 1,
        Video = 0,
        Fft = 2,
    }

    /// <summary>
    /// Specifies the gate polarity.
    /// </summary>
    public enum GatePolarity {
        Positive = 0,
        Negative = 1,
    }

    /// <summary>
    /// Specifies the gate source.
    /// </summary>
    public enum GateSource {
        /// <summary>
        /// Values 7 and 10 to 19 are unused; the protocol and PXI sources start at 20.
        /// </summary>
        Free = 0,
        Line = 1,
        ExtRear = 2,
        ExtFront = 3,
        Video = 4,
        RFBurst = 5,
        Period = 6,
        Alarm = 8,
        Lan = 9,
        ProtEvt = 20,
        ProtChDetEvt = 21,
        ProtFrameEvt = 22,
        Pxi0 = 23,
        Pxi1 = 24,
        Pxi2 = 25,
        Pxi3 = 26,
        Pxi4 = 27,
        Pxi5 = 28,
        Pxi6 = 29,
        Pxi7 = 30,
    }
    // Passed as SASweepAcqHandler's maxDataAmount: its trace size.
    public static class PowerExitStatus { public const int PWRBUSY = SASweepAcqHandler.MAX_DATA_AMOUNT, ZEROSPAN = SASweepAcqHandler.MAX_DATA_AMOUNT; }
}
