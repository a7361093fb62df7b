// Stand-in for the physics layer's enums (Agilent.Physics, Agilent.SAPhysics.*): the members src names. Where src's
// Agilent.SA.MAC.PhysicsEnums holds an enum of the same meaning, its members keep those numbers (src casts between them).

namespace Agilent.Physics
{
    public enum IFTypes
    {
        Auto = 0,
        Narrow = 1,
        Wide = 2,
        Medium = 3,
        DIF10 = 4,
        DIF25 = 5,
        AuxWide = 6,
        External = 7,
        ADCDirect = 100,
        ADC_10MHz = 101,
        ADC_25MHz = 102,
        AUTO = 103,
        AuxWBDIF = 104,
        DIFB10M = 105,
        DIFB25M = 106,
        DIFB40M = 107,
        MEDIUM = 108,
        NARROW = 109,
        Narrowband = 110,
        NonWideband = 111,
        SplitWideBand = 112,
        Unified = 113,
        WBDIF = 114,
        WIDE = 115,
        WideBand10 = 116,
        WideBand25 = 117,
        WideBand40 = 118,
        WideBand401 = 119,
        Wideband = 120,
        Zoom = 121
    }
}

namespace Agilent.Physics
{
    public enum TriggerOutType
    {
        Gate = 0,
        GateTrigger = 1,
        MainTrigger = 2,
        Measuring = 3,
        OddEvenTracePoint = 4,
        Off = 5,
        Programmable = 6,
        SourcePatternTrigger = 7,
        SourcePointTrigger = 8,
        SquaredUpVideo = 9,
        Sweeping = 10,
        TriggerOutCondition = 11,
        TriggerOutTimer = 12
    }
}

namespace Agilent.Physics
{
    public enum TriggerSource
    {
        Adc = 20,
        Cal = 17,
        ExtFront = 2,
        ExtRear = 3,
        Frame = 8,
        Free = 0,
        Freq = 22,
        Get = 15,
        HOZ = 12,
        Input1Level = 25,
        Input2Level = 26,
        Interp = 19,
        Line = 1,
        LogMag = 5,
        Opt1 = 10,
        Opt2 = 11,
        Osc = 18,
        Period = 7,
        Phase = 21,
        ReceiverAMagnitude = 27,
        ReceiverBMagnitude = 28,
        RFBurst = 6,
        Source = 16,
        TV = 9,
        VertAll = 14,
        VertOddEven = 13,
        Video = 4,
        LxiAlarm = 29,
        LxiLanEvent = 30,
        ReceiverARealLevel = 31,
        ReceiverAImagLevel = 32,
        ReceiverBRealLevel = 33,
        ReceiverBImagLevel = 34,
        Internal = 44,
        FMT = 46,
        Ext3 = 47,
        Ext4 = 48,
        ProtocolEvent = 51,
        ProtocolChanDetection = 49,
        ProtocolFrameDataAligned = 50,
        Pxi0 = 52,
        Pxi1 = 53,
        Pxi2 = 54,
        Pxi3 = 55,
        Pxi4 = 56,
        Pxi5 = 57,
        Pxi6 = 58,
        Pxi7 = 59,
        AuxExt1 = 60,
        VideoHighLevelDuration = 61,
        EXTERNAL = 100,
        External2 = 101,
        FrameTrigger = 102,
        IFMagnitude = 103,
        Immediate = Free,
        Itri = 105,
        Lxi1_Alarm = 106,
        Lxi2_LanEvent = 107,
        ProtocolBestChannel = 108,
        ProtocolChannelDetection = 109,
        Pxi = 110,
        TriggerSourceExternal1 = 111,
        TriggerSourceExternal2 = 112,
        TriggerSourceExternal3 = 113,
        TriggerSourceExternal4 = 114,
        TriggerSourceImmediate = 115,
        TriggerSourceNone = 116,
        TriggerSourceRFBurst = 117,
        TriggerSourceRFBurstAtFixedBW = 118,
        TriggerSourceRFBurstAtOptBW = 119,
        TriggerSourceVideo = 120,
        TvSync = 121,
        WBBurst = 122,
        WBIFMagnitude = 123,
        WBRFBurst = 124
    }
}

namespace Agilent.Physics
{
    public enum TriggerSlope
    {
        Negative = 1,
        Positive = 0,
        Falling = 100,
        Rising = 101,
        TriggerSlopeNegative = 102,
        TriggerSlopePositive = 103
    }
}

namespace Agilent.Physics
{
    public enum ExternalSignalInput
    {
        Eight = 0,
        ExternalSignalInputAutomatic = 1,
        ExternalSignalInputInput1 = 2,
        ExternalSignalInputInput2 = 3,
        ExternalSignalInputInput3 = 4,
        ExternalSignalInputInput4 = 5,
        ExternalSignalInputInput5 = 6,
        ExternalSignalInputInput6 = 7,
        ExternalSignalInputInput7 = 8,
        ExternalSignalInputInput8 = 9,
        Five = 10,
        Four = 11,
        One = 12,
        Seven = 13,
        Six = 14,
        Three = 15,
        Two = 16
    }
}

namespace Agilent.Physics
{
    public enum ChannelFilterShapeEnum
    {
        None = 0,
        RaisedCosine = 1,
        RootCosine = 2,
        ShortNyquist = 3,
        RootShortNyquist = 4,
        Gaussian = 5,
        Custom = 6,
        ChannelFilterShapeFlatTop = 100,
        ChannelFilterShapeMethod2 = 101,
        ChannelFilterShapeOrder3 = 102,
        ChannelFilterShapeOrder5 = 103,
        ChannelFilterShapeUser = 104,
        CosineFlattop = 105,
        Flattop = 106,
        Gauss = 107,
        TwoThirds_BW_106_MHz = 108
    }
}

namespace Agilent.Physics
{
    public enum SignalPathOptimizationMode
    {
        Auto = 0,
        Normal = 1,
        ImageProtect = 2,
        PhaseNoise = 8,
        SingleHighSide = 16,
        SingleLowSide = 32,
        PAvT = 64,
        Accuracy = 100,
        Acquisition = 101,
        ImageProtectionMode = 102,
        None = 103,
        OptimizeForSpeed = 104,
        OptimizeForWLANPhaseNoise = 105,
        PAvTMode = 106,
        PhaseNoiseMode = 107,
        Sensitivity = 108,
        Wideband = 109
    }
}

namespace Agilent.Physics
{
    public enum TriggerOutPolarity
    {
        Positive = 0,
        Negative = 1,
        TriggerOutPolarityNegative = 100,
        TriggerOutPolarityPositive = 101
    }
}

namespace Agilent.Physics
{
    public enum PreAmpMode
    {
        Full = 2,
        Low = 1,
        Off = 0,
        On = 100,
        PreAmpModeHighGain = 101,
        PreAmpModeLowGain = 102,
        PreAmpModeNormal = 103
    }
}

namespace Agilent.Physics
{
    public enum SignalInput
    {
        COMB322p5MHz = 0,
        CW4800MHz = 1,
        CW50MHz = 2,
        ExternalIF = 3,
        MainRf = 4
    }
}

namespace Agilent.Physics
{
    public enum GateType
    {
        Edge = 0,
        Level = 1,
        GateEdge = 100,
        GateLevel = 101
    }
}

namespace Agilent.Physics
{
    public enum GateSlope
    {
        Positive = 0,
        Negative = 1
    }
}

namespace Agilent.Physics
{
    public enum RBWType
    {
        Gaussian = 0,
        FlatTop = 1,
        FLAT = 100,
        Flattop = 101,
        GAUSS = 102,
        Normal = 103
    }
}

namespace Agilent.Physics
{
    public enum CaptureBitPackingEnum
    {
        CaptureBitPacking12Bit = 0,
        CaptureBitPacking16Bit = 1,
        CaptureBitPacking18Bit = 2,
        CaptureBitPackingNone = 3,
        Data32 = 4,
        None = 5,
        Pack32BitLittleEndian = 6
    }
}

namespace Agilent.Physics
{
    public enum FrequencyReferenceType
    {
        Internal = 0,
        External = 1,
        Sense = 2,
        Pulse = 3
    }
}

namespace Agilent.Physics
{
    public enum RFPresel_CalPathEnum
    {
        Calibrated = 0,
        DigitalSynthMode = 1,
        None = 2
    }
}

namespace Agilent.Physics
{
    public enum GateRecoveryMode
    {
        Auto = 0,
        Manual = 1
    }
}

namespace Agilent.Physics
{
    public enum AuxIFOutType
    {
        IFOut = 0,
        IFPresel = 1,
        Off = 2,
        Spectrogram = 3,
        Trigger = 4,
        VRIFOutput = 5
    }
}

namespace Agilent.Physics
{
    public enum ExternalReferenceLockBWType
    {
        Narrow = 0,
        Wide = 1,
        XWide = 2,
        UseSystemSetting = 999
    }
}

namespace Agilent.Physics
{
    public enum TriggerTimeQualificationCriteria
    {
        None = 0
    }
}

namespace Agilent.Physics
{
    public enum AnalogOutType
    {
        FmDemodulator = 0,
        Off = 1,
        PhaseNoise = 2,
        Tuning = 3
    }
}

namespace Agilent.Physics
{
    public enum AccumulationModeEnum
    {
        Off = 0,
        VectorAverage = 1,
        Histogram = 2,
        VectorHistogram = 3,
        None = 100
    }
}

namespace Agilent.Physics
{
    public enum OutputDataTypeEnum
    {
        IQ = 0,
        Polar = 1,
        Log = 2,
        MagSquared = 3,
        VIDEOinLIN = 4
    }
}

namespace Agilent.Physics
{
    public enum OnOff
    {
        On = 1,
        Off = 0,
        Auto = 2
    }
}

namespace Agilent.Physics
{
    public enum AutoManual
    {
        Auto = 1,
        Manual = 0
    }
}

namespace Agilent.Physics
{
    public enum DetectorMode
    {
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
        LogAmp = 100
    }
}

namespace Agilent.Physics
{
    public enum GateSource
    {
        None = 0,
        Line = 1,
        Video = 2,
        ExtFront = 3,
        ExtRear = 4,
        RFBurst = 5,
        Period = 6,
        TV = 7,
        Pxi0 = 14,
        Pxi1 = 15,
        Pxi2 = 16,
        Pxi3 = 17,
        Pxi4 = 18,
        Pxi5 = 19,
        Pxi6 = 20,
        Pxi7 = 21,
        EmproChannelEvent = 100,
        EmproEvent = 101,
        EmproFrameEvent = 102,
        Free = 103,
        Internal = 104
    }
}

namespace Agilent.Physics
{
    public enum ADCDitherMode
    {
        Auto = 2,
        On = 1,
        Off = 0,
        High = 100
    }
}

namespace Agilent.Physics
{
    public enum PeriodTrigSyncSource
    {
        ExtFront = 1,
        ExtRear = 2,
        None = 0,
        RFBurst = 3,
        Video = 4,
        WBBurst = 5,
        Ext3 = 6,
        Ext4 = 7,
        Pxi0 = 8,
        Pxi1 = 9,
        Pxi2 = 10,
        Pxi3 = 11,
        Pxi4 = 12,
        Pxi5 = 13,
        Pxi6 = 14,
        Pxi7 = 15
    }
}

namespace Agilent.Physics
{
    public enum GateMethod
    {
        None = 0,
        LO = 1,
        Video = 2
    }
}

namespace Agilent.Physics
{
    public enum OffLowMedHigh
    {
        Off = 0,
        Low = 1,
        Med = 2,
        High = 3,
        Medium = 100
    }
}

namespace Agilent.Physics
{
    public enum LOMode
    {
        Default = 1,
        DLN = 2,
        DLW = 3,
        SLN = 0,
        SLW = 1,
        SLM = 4,
        LNW = 5,
        FLL = 6,
        WBM = 7,
        WBW = 8,
        XO = 9,
        CIA = 10,
        Auto = 99,
        FixedLowBand = 100,
        Fixed_LO = 101,
        Increment = 102,
        Offset = 103,
        Suppress = 104
    }
}

namespace Agilent.Physics
{
    public enum RFPresel_BandLockEnum
    {
        None = 0
    }
}

namespace Agilent.Physics
{
    public enum AutoRangingMode
    {
        MANUAL_MECH = 0,
        MANUAL_NO_MECH = 1
    }
}

namespace Agilent.Physics.DataSource
{
    public enum LocationType
    {
        Local = 0,
        LAN = 1,
        File = 2,
        Simulation = 3,
        Disk = 100,
        Engine = 101,
        Hardware = 102,
        LocalInstrument = 103,
        None = 104,
        Normal = 105,
        Notset = 106
    }
}

namespace Agilent.Physics.DataSource
{
    public enum SimulationType
    {
        Normal = 0,
        Noise = 1,
        CW = 2,
        Pulse = 3,
        ADS = 4,
        Burst = 100,
        CalTone = 101,
        DualTone = 102,
        Mixed = 103,
        NoSimulation = 104,
        None = 105,
        PerfectData = 106,
        Replay = 107,
        SingleChannel = 108,
        SingleToneCw = 109,
        Triggered = 110
    }
}

namespace Agilent.Physics
{
    public enum PowerMeasurementMethod
    {
        Ibw = 0
    }
}

namespace Agilent.SAPhysics.IQPairs
{
    public enum DataFormat
    {
        Short = 0,
        complex128 = 1
    }
}

namespace Agilent.SAPhysics.IQPairs
{
    public enum PreFilterEnable
    {
        Auto = 2,
        Manual = 1,
        Off = 0
    }
}

namespace Agilent.SAPhysics.BBIQ
{
    public enum DataFormat
    {
        Double = 0,
        Float = 1
    }
}

namespace Agilent.SAPhysics.BBIQ
{
    public enum InputModeEnum
    {
        Input1 = 0,
        Input1And2 = 1,
        Input2 = 2,
        InputDisabled = 3,
        Inputs1And2 = 4
    }
}

namespace Agilent.SAPhysics.BBIQ
{
    public enum InputConfigEnum
    {
        Differential = 0,
        SingleEnded = 1
    }
}

namespace Agilent.SAPhysics.BBIQ
{
    public enum InputImpedanceEnum
    {
        FiftyOhm = 0,
        OneMOhm = 1
    }
}

namespace Agilent.SAPhysics.CapturePlayback
{
    public enum DataFormatEnum
    {
        Complex64 = 0,
        Float = 1,
        Format32Bits = 2,
        Format8Bits = 3,
        Samples = 4
    }
}

namespace Agilent.SAPhysics.CapturePlayback
{
    public enum OperationEnum
    {
        Abort = 0,
        CleanupCaptures = 1,
        Clear = 2,
        Download = 3,
        Measure = 4,
        ReturnSamples = 5,
        Storage = 6
    }
}

namespace Agilent.SAPhysics.CapturePlayback
{
    public enum ChannelFilterTapMode
    {
        Real = 0,
        Complex = 1
    }
}

namespace Agilent.SAPhysics.MMRXInputDigitizer
{
    public enum MMRXInputMode
    {
        FIF = 0,
        NormalBnc = 1
    }
}

namespace Agilent.SAPhysics.MMRXInputDigitizer
{
    public enum MMRXInputMeasurementMode
    {
        ADCLevel = 0,
        Autorange = 1,
        Max = 2,
        SignalLowOnly = 3
    }
}

