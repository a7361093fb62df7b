// Stand-in for the analyzer platform's measurement settings types (Agilent.SA.MAC, platform assembly): the
// copy-from-system choice and the input/output settings interfaces that the platform's SweepParms exposes.
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>When a measurement copies the system (instrument) settings into its own on Setup; None is the default.</summary>
    public enum CopyFromSystemOnSetupType
    {
        None = 0,
        ALL = 1,
        All = 2,
        AllVariables = 3,
        Always = 4,
        AlwaysCopy = 5,
        AppAndCaps = 6,
        Auto = 7,
        Copy = 8,
        CopyFromSystem = 9,
        CopyOnSetup = 10,
        CopyOnce = 11,
        CopySystemOnAbort = 12,
        CopySystemParametersOnSetup = 13,
        CopySystemState = 14,
        Default = 15,
        DoNotCopyOnSetup = 16,
        DoNotUpdate = 17,
        DontCopy = 18,
        DontUpdateSAInputOutputPropertiesOnSetup = 19,
        Enabled = 20,
        ExecuteAutoAlways = 21,
        ExecuteAutoWhenChanged = 22,
        ExplcitlyCreatedIfNotExisting = 23,
        FromDeviceSettings = 24,
        IfDirty = 25,
        LastValue = 26,
        ManuallyMaintained = 27,
        Never = 28,
        No = 29,
        NoChange = 30,
        NoCopy = 31,
        NotAllVariables = 32,
        Off = 33,
        On = 34,
        Once = 35,
        OnceAndAskSAForOptions = 36,
        OnceAndAskSAToOverrideOptions = 37,
        OnceAndUseLocalOptions = 38,
        PhysicsOnly = 39,
        PreserveRemote = 40,
        ProcessCopy = 41,
        Query = 42,
        QuickOnly = 43,
        Store = 44,
        SystemCompatibleSelectedAcquisition = 45,
        SystemToEngine = 46,
        UpdateSAInputOutputPropertiesOnSetup = 47,
        UseStateMgr = 48,
        UseSystemParameter = 49,
        UserEvent = 50,
        Yes = 51,
        eCopyFromSystem = 52,
        eNoCopyFromSystem = 53,
    }

    /// <summary>The analyzer's input/output settings (RF input, references, trigger outputs, adapters).</summary>
    public interface ISAInputOutputProperties
    {
        RFSignalInput RFSignalInput { get; set; }
        RfInputPort RFInputPort { get; set; }
        bool DCCoupled { get; set; }
        double AuxIFFreq { get; set; }
        AuxIFOutMode AuxIFOut { get; set; }
        AnalogOutMode AnalogOut { get; set; }
        bool AnalogOutConflict { get; set; }
        double ExternalReferenceFrequency { get; set; }
        ExtRefLockBwType ExternalReferenceFreqLockBW { get; set; }
        ReferenceOscillator FrequencyReferenceSource { get; set; }
        TrigOutMode Trigger1Out { get; set; }
        Slope Trigger1OutPolarity { get; set; }
        TrigOutMode Trigger2Out { get; set; }
        Slope Trigger2OutPolarity { get; set; }
        bool UseRFPreselector { get; set; }
        Agilent.Physics.MixerSetup MixerSetup { get; set; }
        Agilent.Physics.IFTypes MixerSetupIFType { get; set; }
        bool UseMPAdapter { get; set; }
        MultiportAdapterInputPort MPAdapterInputPort { get; set; }
        bool MPAdapterPreamp { get; set; }
        int IobCustomOutput { get; set; }
        System.Guid SystemResourcesLock { get; set; }
        // Amplitude corrections of the RF input and of the multiport adapter: on/off, applied or not,
        // logarithmic (true) or linear frequency interpolation, the devices on the RF I/O ports, the port,
        // and the table (X frequencies in Hz, Y corrections in dB).
        bool AmpcorState { get; set; }
        bool AmpcorApplyCorrections { get; set; }
        bool AmpcorFrequencyInterpolation { get; set; }
        string AmpcorRFIO1Device { get; set; }
        string AmpcorRFIO2Device { get; set; }
        RfInputPort AmpcorRfPort { get; set; }
        double[] AmpcorX { get; set; }
        double[] AmpcorY { get; set; }
        bool MPAdapterAmpcorState { get; set; }
        bool MPAdapterAmpcorApplyCorrections { get; set; }
        bool MPAdapterAmpcorFrequencyInterpolation { get; set; }
        string MPAdapterAmpcorRFIO0Device { get; set; }
        string MPAdapterAmpcorRFIO1Device { get; set; }
        string MPAdapterAmpcorRFIO2Device { get; set; }
        string MPAdapterAmpcorRFIO3Device { get; set; }
        string MPAdapterAmpcorRFIO4Device { get; set; }
        string MPAdapterAmpcorRFIO5Device { get; set; }
        string MPAdapterAmpcorRFIO6Device { get; set; }
        string MPAdapterAmpcorRFIO7Device { get; set; }
        MultiportAdapterInputPort MPAdapterAmpcorRfPort { get; set; }
        double[] MPAdapterAmpcorX { get; set; }
        double[] MPAdapterAmpcorY { get; set; }
    }

    /// <summary>Input/output settings of one measurement, copied from and compared with the system's.</summary>
    public interface ISAInputOutputSettings : ISAInputOutputProperties
    {
        string DebugName { get; set; }
        bool Dirty { get; set; }
        void CopySystemParameterValues();
        bool SameAsCurrentSystem();
        void ApplySettings();
        /// <summary>Copies these settings into another handler's settings.</summary>
        void ApplySettings(ISAInputOutputSettings target);
        /// <summary>Adds the settings' variables to a measurement's variables (the caller's IVariables).</summary>
        void SetupVariables(object variables);
        void AddToReplicateList(ISAInputOutputProperties settings);
        void RemoveFromReplicateList(ISAInputOutputProperties settings);
        void RemoveAllFromReplicateList();
        void ApplySettingsToReplicateList();
        void GetNewMixerSetup(Agilent.Physics.IFTypes ifType);
    }

    /// <summary>Plain input/output settings that the sweep settings hold until the MAC changes them.</summary>
    internal sealed class PlainSAInputOutputSettings : ISAInputOutputSettings
    {
        private Agilent.Physics.MixerSetup m_mixerSetup = new Agilent.Physics.MixerSetup();

        public PlainSAInputOutputSettings()
        {
            DebugName = "SweepParms";
            ExternalReferenceFrequency = 10.0e6;
        }

        public RFSignalInput RFSignalInput { get; set; }
        public RfInputPort RFInputPort { get; set; }
        public bool DCCoupled { get; set; }
        public double AuxIFFreq { get; set; }
        public AuxIFOutMode AuxIFOut { get; set; }
        public AnalogOutMode AnalogOut { get; set; }
        public bool AnalogOutConflict { get; set; }
        public double ExternalReferenceFrequency { get; set; }
        public ExtRefLockBwType ExternalReferenceFreqLockBW { get; set; }
        public ReferenceOscillator FrequencyReferenceSource { get; set; }
        public TrigOutMode Trigger1Out { get; set; }
        public Slope Trigger1OutPolarity { get; set; }
        public TrigOutMode Trigger2Out { get; set; }
        public Slope Trigger2OutPolarity { get; set; }
        public bool UseRFPreselector { get; set; }
        public Agilent.Physics.MixerSetup MixerSetup { get { return m_mixerSetup; } set { m_mixerSetup = value; } }
        public Agilent.Physics.IFTypes MixerSetupIFType { get; set; }
        public bool UseMPAdapter { get; set; }
        public MultiportAdapterInputPort MPAdapterInputPort { get; set; }
        public bool MPAdapterPreamp { get; set; }
        public int IobCustomOutput { get; set; }
        public string DebugName { get; set; }
        public bool Dirty { get; set; }
        public System.Guid SystemResourcesLock { get; set; }
        public bool AmpcorState { get; set; }
        public bool AmpcorApplyCorrections { get; set; }
        public bool AmpcorFrequencyInterpolation { get; set; }
        public string AmpcorRFIO1Device { get; set; }
        public string AmpcorRFIO2Device { get; set; }
        public RfInputPort AmpcorRfPort { get; set; }
        public double[] AmpcorX { get; set; }
        public double[] AmpcorY { get; set; }
        public bool MPAdapterAmpcorState { get; set; }
        public bool MPAdapterAmpcorApplyCorrections { get; set; }
        public bool MPAdapterAmpcorFrequencyInterpolation { get; set; }
        public string MPAdapterAmpcorRFIO0Device { get; set; }
        public string MPAdapterAmpcorRFIO1Device { get; set; }
        public string MPAdapterAmpcorRFIO2Device { get; set; }
        public string MPAdapterAmpcorRFIO3Device { get; set; }
        public string MPAdapterAmpcorRFIO4Device { get; set; }
        public string MPAdapterAmpcorRFIO5Device { get; set; }
        public string MPAdapterAmpcorRFIO6Device { get; set; }
        public string MPAdapterAmpcorRFIO7Device { get; set; }
        public MultiportAdapterInputPort MPAdapterAmpcorRfPort { get; set; }
        public double[] MPAdapterAmpcorX { get; set; }
        public double[] MPAdapterAmpcorY { get; set; }

        public void CopySystemParameterValues()
        {
        }

        public bool SameAsCurrentSystem()
        {
            return !Dirty;
        }

        public void ApplySettings()
        {
            Dirty = false;
        }

        public void ApplySettings(ISAInputOutputSettings target)
        {
            if (target == null || ReferenceEquals(target, this))
            {
                return;
            }
            target.RFSignalInput = RFSignalInput;
            target.RFInputPort = RFInputPort;
            target.DCCoupled = DCCoupled;
            target.AuxIFFreq = AuxIFFreq;
            target.AuxIFOut = AuxIFOut;
            target.AnalogOut = AnalogOut;
            target.ExternalReferenceFrequency = ExternalReferenceFrequency;
            target.ExternalReferenceFreqLockBW = ExternalReferenceFreqLockBW;
            target.FrequencyReferenceSource = FrequencyReferenceSource;
            target.Trigger1Out = Trigger1Out;
            target.Trigger1OutPolarity = Trigger1OutPolarity;
            target.Trigger2Out = Trigger2Out;
            target.Trigger2OutPolarity = Trigger2OutPolarity;
            target.UseRFPreselector = UseRFPreselector;
            target.MixerSetupIFType = MixerSetupIFType;
            target.UseMPAdapter = UseMPAdapter;
            target.MPAdapterInputPort = MPAdapterInputPort;
            target.MPAdapterPreamp = MPAdapterPreamp;
            target.IobCustomOutput = IobCustomOutput;
        }

        public void SetupVariables(object variables)
        {
        }

        public void AddToReplicateList(ISAInputOutputProperties settings)
        {
        }

        public void RemoveFromReplicateList(ISAInputOutputProperties settings)
        {
        }

        public void RemoveAllFromReplicateList()
        {
        }

        public void ApplySettingsToReplicateList()
        {
        }

        public void GetNewMixerSetup(Agilent.Physics.IFTypes ifType)
        {
            MixerSetupIFType = ifType;
            m_mixerSetup = new Agilent.Physics.MixerSetup();
        }
    }
}
