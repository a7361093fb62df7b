// Stand-in for the analyzer platform's enums that src names beside the memory manager (the gaps map files them under
// Agilent.Common.MemoryManager; their callers resolve them through the namespaces below).
namespace Agilent.SA.Types
{
    /// <summary>
    /// MIMO setups; the value is the number of channels (analyzers) the callers split and loop over. The SEM setups
    /// count the analyzers at 80 MHz (their callers double them at 160 MHz: Mimo 4, OneExpand 2, EightChanMimo 8).
    /// </summary>
    public enum WlanMimoType
    {
        MT1x1 = 1,
        MT2x2 = 2,
        MT3x3 = 3,
        MT4x4 = 4,
        MT6x6 = 6,
        MT8x8 = 8,
        Mimo = 2,
        EightChanMimo = 4,
        OneExpand = 1,
    }

    public enum AbsRelAndOrType
    {
        AND = 0,
        AND_INDEP = 1,
        OR = 2,
        OR_INDEP = 3,
    }

    public enum WlanRuSize
    {
        S26 = 0,
        S52 = 1,
        S106 = 2,
        S242 = 3,
        S484 = 4,
        S996 = 5,
        S1992 = 6,
    }

    public enum YesNo
    {
        No = 0,
        Yes = 1,
    }

    public enum ListSequencerSimulationFileType
    {
        BinaryFloat = 0,
        File_Bin = 1,
        Iq = 2,
        PowerFloatMsr = 3,
        Waveform = 4,
    }

    public enum ListSequencerSimulationState
    {
        Off = 0,
        CaptureForSimulation = 1,
        Ddc = 2,
        Ddc2 = 3,
        Normal = 4,
        ReadFromCache = 5,
        ReadFromFile = 6,
        SimSaveDataFileAndExit = 7,
    }

    public enum GsmBurstAlign
    {
        Right = 0,
        T0 = 1,
    }

    public enum GsmIncludeExclude
    {
        Exclude = 0,
        Include = 1,
    }

    public enum GsmCarrier
    {
        GSM = 0,
    }

    public enum GsmCarrierBandpassFilter
    {
        BandPassOff = 0,
    }

    public enum ListSequencerResultType
    {
        ShortFormTable = 0,
    }

    public static class WcdmaCodeSearch
    {
        public enum WcdmaChannelType
        {
            BASE_CPICH = 0,
        }
    }

    /// <summary>Names of the acquisition variables.</summary>
    public static class EnumStatics
    {
        public const string TriggerDelay = "TriggerDelay";
        public const string AcquisitionPoints = "AcquisitionPoints";
        public const string AcquisitionTime = "AcquisitionTime";
        public const string TriggerDelayState = "TriggerDelayState";
        public const string TriggerSource = "TriggerSource";
        public const string AutoTriggerTime = "AutoTriggerTime";
        public const string AutoTrigger = "AutoTrigger";
        public const string StatusBits = "StatusBits";
        public const string ADCDither = "ADCDither";
        public const string ExternalAtten = "ExternalAtten";
        public const string FilterShape = "FilterShape";
        public const string FrameTriggerPeriod = "FrameTriggerPeriod";
        public const string FrameTriggerSync = "FrameTriggerSync";
        public const string FrameTrigOffsetOnce = "FrameTrigOffsetOnce";
        public const string LOMode = "LOMode";
        public const string PreFilterBW = "PreFilterBW";
        public const string PreFilterEnable = "PreFilterEnable";
        public const string TimeCorrections = "TimeCorrections";
        public const string TriggerDelayPoints = "TriggerDelayPoints";
        public const string TriggerHoldoff = "TriggerHoldoff";
        public const string TriggerHoldoffType = "TriggerHoldoffType";
        public const string TriggerLevel = "TriggerLevel";
        public const string TriggerSlope = "TriggerSlope";
        public const string TriggerTimeout = "TriggerTimeout";
        public const string PreSelectorOffset = "PreSelectorOffset";
        public const string VideoDecimationMode = "VideoDecimationMode";
        public const string VideoDecimation = "VideoDecimation";
        public const string CenterFrequency = "CenterFrequency";
        public const string DataFormat = "DataFormat";
        public const string ElecAttBypass = "ElecAttBypass";
        public const string ElecAttenuation = "ElecAttenuation";
        public const string IFBW = "IFBW";
        public const string IFGain = "IFGain";
        public const string MechAttenuation = "MechAttenuation";
        public const string RFGain = "RFGain";
        public const string PreAmpMode = "PreAmpMode";
    }
}

namespace Agilent.SAPhysics.MMRXInputDigitizer
{
    public enum GainRangeSetting
    {
        SignalFull = 0,
        ZeroDb = 1,
        NegativeFiftyDb = 2,
    }
}

namespace Agilent.SA.Physics
{
    /// <summary>Index of each probability in the percent-power results, 10 % first.</summary>
    public enum PowerPercentType
    {
        PROB_10 = 0,
        PROB_1 = 1,
        PROB_0_1 = 2,
        PROB_0_01 = 3,
        PROB_0_001 = 4,
        PROB_0_0001 = 5,
    }
}
