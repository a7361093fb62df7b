// Stand-in for the analyzer platform's physics variable-name tables (Agilent.Common.MemoryManager):
// the names under which IQ acquisition settings are kept. They match the keys the IQ acquisition
// handlers (IQAcqHandler, RfAndBbIQAcqHandler) and MacIQMeasBase use for their variables.
namespace Agilent.Common.MemoryManager
{
    public static class PhysicsVariableNames
    {
        public const string PhysicsADCDither = "ADCDither";
        public const string PhysicsAcquisitionPoints = "AcquisitionPoints";
        public const string PhysicsAcquisitionTime = "AcquisitionTime";
        public const string PhysicsAutoTrigger = "AutoTrigger";
        public const string PhysicsAutoTriggerTime = "AutoTriggerTime";
        public const string PhysicsCenterFrequency = "CenterFrequency";
        public const string PhysicsDataFormat = "DataFormat";
        public const string PhysicsDataSimulationType = "DataSourceSimulationType";
        public const string PhysicsDataSourceLocation = "DataSourceLocation";
        public const string PhysicsDataSourceLocationType = "DataSourceLocationType";
        public const string PhysicsElecAttBypass = "ElecAttBypass";
        public const string PhysicsElecAttenuation = "ElecAttenuation";
        public const string PhysicsExternalAtten = "ExternalAtten";
        public const string PhysicsFilterShape = "FilterShape";
        public const string PhysicsFrameTrigOffsetOnce = "FrameTrigOffsetOnce";
        public const string PhysicsFrameTriggerPeriod = "FrameTriggerPeriod";
        public const string PhysicsFrameTriggerSync = "FrameTriggerSync";
        public const string PhysicsIFBW = "IFBW";
        public const string PhysicsIFGain = "IFGain";
        public const string PhysicsIFType = "IFType";
        public const string PhysicsIfDithering = "IfDithering";
        public const string PhysicsImageProtection = "ImageProtection";
        public const string PhysicsLOMode = "LOMode";
        public const string PhysicsMechAttenuation = "MechAttenuation";
        public const string PhysicsPreAmpMode = "PreAmpMode";
        public const string PhysicsPreFilterBW = "PreFilterBW";
        public const string PhysicsPreFilterEnable = "PreFilterEnable";
        public const string PhysicsPreSelectorOffset = "PreSelectorOffset";
        // The resolution filter type is the handler's FilterShape variable (of type RBWType).
        public const string PhysicsRBWType = "FilterShape";
        public const string PhysicsRFGain = "RFGain";
        public const string PhysicsSampleTime = "SampleTime";
        public const string PhysicsSecondInputAttenuation = "SecondInputAttenuation";
        public const string PhysicsServerLocation = "PhysicsServerLocation";
        public const string PhysicsStatusBits = "StatusBits";
        public const string PhysicsTimeCorrections = "TimeCorrections";
        public const string PhysicsTriggerDelay = "TriggerDelay";
        public const string PhysicsTriggerDelayPoints = "TriggerDelayPoints";
        public const string PhysicsTriggerDelayState = "TriggerDelayState";
        public const string PhysicsTriggerHoldoff = "TriggerHoldoff";
        public const string PhysicsTriggerLevel = "TriggerLevel";
        public const string PhysicsTriggerSlope = "TriggerSlope";
        public const string PhysicsTriggerSource = "TriggerSource";
        public const string PhysicsTriggerTimeout = "TriggerTimeout";
        public const string PhysicsVideoDecimation = "VideoDecimation";
        public const string PhysicsVideoDecimationMode = "VideoDecimationMode";
    }

    public static class PhysicsPropertyTables
    {
        // Each member's name is the variable name of that physics setting.
        public enum PhysicsProperty
        {
            CenterFrequency,
            AcquisitionTime,
            AcquisitionPoints,
            TriggerSource,
            TriggerLevel,
            TriggerDelay,
            TriggerHoldoff,
        }
    }
}
