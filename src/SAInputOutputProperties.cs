/*
 * Holds the analyzer's input/output settings as plain values: RF input and port, coupling, aux IF
 * and analog outputs, frequency reference, trigger outputs, external mixer, multiport adapter and
 * amplitude corrections. A Dirty flag is set by every setter that goes through Set. One static
 * instance stands for the system's settings. A measurement's copy pulls from it with
 * CopySystemParameterValues, and ApplySettings pushes the copy back into it and clears the copy's
 * Dirty flag. CopyFrom does all the copying and goes through the setters, so the receiver becomes
 * dirty. A replicate list lets one instance push its values into other registered instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>A measurement or handler that takes the analyzer's input/output settings.</summary>
    public interface ISAInputOutput
    {
        CopyFromSystemOnSetupType CopyFromSystemOnSetup { get; set; }
        ISAInputOutputSettings SAInputOutputs { get; }
    }

    /// <summary>
    /// The settings as values: every write marks them dirty. The system's settings are one shared instance
    /// (<see cref="System"/>) that each measurement copies on setup.
    /// </summary>
    public class SAInputOutputPropertiesBase : ISAInputOutputSettings
    {
        /// <summary>
        /// Other settings objects that ApplySettingsToReplicateList copies into; AddToReplicateList
        /// keeps out null, this object and duplicates.
        /// </summary>
        private readonly List<ISAInputOutputProperties> m_replicates = new List<ISAInputOutputProperties>();
        /// <summary>
        /// A single static instance shared by every user of the type; each measurement copies from
        /// it and writes back into it.
        /// </summary>
        private static readonly SAInputOutputPropertiesBase s_system = new SAInputOutputPropertiesBase();

        private RFSignalInput m_rfSignalInput;
        private RfInputPort m_rfInputPort;
        private bool m_dcCoupled;
        private double m_auxIFFreq;
        private AuxIFOutMode m_auxIFOut;
        private AnalogOutMode m_analogOut;
        /// <summary>
        /// Defaults to 10 MHz.
        /// </summary>
        private double m_extRefFreq = 10e6;
        private ExtRefLockBwType m_extRefLockBw;
        private ReferenceOscillator m_freqRefSource;
        private TrigOutMode m_trigger1Out, m_trigger2Out, m_trigger3Out, m_trigger4Out, m_pxiOut;
        private Slope m_trigger1Pol, m_trigger2Pol, m_trigger3Pol, m_trigger4Pol, m_pxiPol;
        private bool m_useRFPreselector;
        /// <summary>
        /// Never null: it starts as a new setup, and the setter replaces null with a new one.
        /// </summary>
        private Agilent.Physics.MixerSetup m_mixerSetup = new Agilent.Physics.MixerSetup();
        private bool m_useMPAdapter;
        private MultiportAdapterInputPort m_mpAdapterInputPort;
        private bool m_mpAdapterPreamp;
        private int m_iobCustomOutput;
        private int m_pxiLine;
        private ServiceLoModeType m_serviceLoMode;

        public SAInputOutputPropertiesBase()
        {
            // DebugName starts as the runtime type name; SAInputOutputProperties replaces it with
            // the name it is given.
            DebugName = GetType().Name;
            TraceSwitch = new TraceSwitch("SAInputOutput", "input/output settings");
            // A new set of settings counts as not yet applied.
            Dirty = true;
        }

        /// <summary>The analyzer's own settings, which measurements copy.</summary>
        public static SAInputOutputPropertiesBase System
        {
            get { return s_system; }
        }

        /// <summary>DC coupling is the only coupling that reads as true.</summary>
        public static bool ToBool(InputCoupling ic)
        {
            // Compares the member's name, so any other coupling, and a renamed DC member, gives
            // false.
            return ic.ToString() == "DC";
        }

        public string DebugName { get; set; }
        public bool Dirty { get; set; }
        public TraceSwitch TraceSwitch { get; private set; }
        public bool AnalogOutConflict { get; set; }
        public Agilent.Physics.IFTypes MixerSetupIFType { get; set; }
        public Guid SystemResourcesLock { get; set; }

        private T Set<T>(T value)
        {
            // Dirty is set on every write, even when the new value equals the old one; writing the
            // same RFSignalInput twice still leaves Dirty true.
            Dirty = true;
            return value;
        }

        public RFSignalInput RFSignalInput { get { return m_rfSignalInput; } set { m_rfSignalInput = Set(value); } }
        public RfInputPort RFInputPort { get { return m_rfInputPort; } set { m_rfInputPort = Set(value); } }
        public bool DCCoupled { get { return m_dcCoupled; } set { m_dcCoupled = Set(value); } }
        public double AuxIFFreq { get { return m_auxIFFreq; } set { m_auxIFFreq = Set(value); } }
        public AuxIFOutMode AuxIFOut { get { return m_auxIFOut; } set { m_auxIFOut = Set(value); } }
        public AnalogOutMode AnalogOut { get { return m_analogOut; } set { m_analogOut = Set(value); } }
        /// <summary>
        /// During a conflict this reports default(AnalogOutMode), the enum's zero value, while the
        /// stored choice stays in m_analogOut.
        /// </summary>
        public AnalogOutMode ResolvedAnalogOut { get { return AnalogOutConflict ? default(AnalogOutMode) : m_analogOut; } }
        public double ExternalReferenceFrequency { get { return m_extRefFreq; } set { m_extRefFreq = Set(value); } }
        public ExtRefLockBwType ExternalReferenceFreqLockBW { get { return m_extRefLockBw; } set { m_extRefLockBw = Set(value); } }
        public ReferenceOscillator FrequencyReferenceSource { get { return m_freqRefSource; } set { m_freqRefSource = Set(value); } }
        /// <summary>
        /// Only the trigger 1 and trigger 2 members are virtual; CopyFrom assigns through them, so
        /// an override's setter also runs when settings are copied.
        /// </summary>
        public virtual TrigOutMode Trigger1Out { get { return m_trigger1Out; } set { m_trigger1Out = Set(value); } }
        public virtual Slope Trigger1OutPolarity { get { return m_trigger1Pol; } set { m_trigger1Pol = Set(value); } }
        public virtual TrigOutMode Trigger2Out { get { return m_trigger2Out; } set { m_trigger2Out = Set(value); } }
        public virtual Slope Trigger2OutPolarity { get { return m_trigger2Pol; } set { m_trigger2Pol = Set(value); } }
        public TrigOutMode Trigger3Out { get { return m_trigger3Out; } set { m_trigger3Out = Set(value); } }
        public Slope Trigger3OutPolarity { get { return m_trigger3Pol; } set { m_trigger3Pol = Set(value); } }
        public TrigOutMode Trigger4Out { get { return m_trigger4Out; } set { m_trigger4Out = Set(value); } }
        public Slope Trigger4OutPolarity { get { return m_trigger4Pol; } set { m_trigger4Pol = Set(value); } }
        public TrigOutMode PxiAnaTriggerOut { get { return m_pxiOut; } set { m_pxiOut = Set(value); } }
        public Slope PxiAnaTriggerOutPolarity { get { return m_pxiPol; } set { m_pxiPol = Set(value); } }
        public int PxiAnaTriggerOutLine { get { return m_pxiLine; } set { m_pxiLine = Set(value); } }
        public bool UseRFPreselector { get { return m_useRFPreselector; } set { m_useRFPreselector = Set(value); } }
        public Agilent.Physics.MixerSetup MixerSetup { get { return m_mixerSetup; } set { m_mixerSetup = Set(value ?? new Agilent.Physics.MixerSetup()); } }
        public bool UseMPAdapter { get { return m_useMPAdapter; } set { m_useMPAdapter = Set(value); } }
        public MultiportAdapterInputPort MPAdapterInputPort { get { return m_mpAdapterInputPort; } set { m_mpAdapterInputPort = Set(value); } }
        public bool MPAdapterPreamp { get { return m_mpAdapterPreamp; } set { m_mpAdapterPreamp = Set(value); } }
        public int IobCustomOutput { get { return m_iobCustomOutput; } set { m_iobCustomOutput = Set(value); } }
        public ServiceLoModeType ServiceLoMode { get { return m_serviceLoMode; } set { m_serviceLoMode = Set(value); } }
        /// <summary>
        /// The amplitude correction properties and the flags above skip Set: writing them leaves
        /// Dirty unchanged, CopyFrom does not copy them and SameAsCurrentSystem does not compare
        /// them.
        /// </summary>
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

        /// <summary>Copies every setting from another set of settings.</summary>
        public void CopyFrom(SAInputOutputPropertiesBase source)
        {
            // Copying from null or from itself does nothing and leaves Dirty as it was.
            if (source == null || ReferenceEquals(source, this))
            {
                return;
            }
            RFSignalInput = source.RFSignalInput;
            RFInputPort = source.RFInputPort;
            DCCoupled = source.DCCoupled;
            AuxIFFreq = source.AuxIFFreq;
            AuxIFOut = source.AuxIFOut;
            AnalogOut = source.AnalogOut;
            // AnalogOutConflict is copied so that ResolvedAnalogOut on the receiver gives the same
            // answer as on the source.
            AnalogOutConflict = source.AnalogOutConflict;
            ExternalReferenceFrequency = source.ExternalReferenceFrequency;
            ExternalReferenceFreqLockBW = source.ExternalReferenceFreqLockBW;
            FrequencyReferenceSource = source.FrequencyReferenceSource;
            Trigger1Out = source.Trigger1Out;
            Trigger1OutPolarity = source.Trigger1OutPolarity;
            Trigger2Out = source.Trigger2Out;
            Trigger2OutPolarity = source.Trigger2OutPolarity;
            Trigger3Out = source.Trigger3Out;
            Trigger3OutPolarity = source.Trigger3OutPolarity;
            Trigger4Out = source.Trigger4Out;
            Trigger4OutPolarity = source.Trigger4OutPolarity;
            PxiAnaTriggerOut = source.PxiAnaTriggerOut;
            PxiAnaTriggerOutPolarity = source.PxiAnaTriggerOutPolarity;
            PxiAnaTriggerOutLine = source.PxiAnaTriggerOutLine;
            UseRFPreselector = source.UseRFPreselector;
            // Called on this object's own MixerSetup with the source's, not through the MixerSetup
            // setter.
            MixerSetup.DeepCopy(source.MixerSetup);
            MixerSetupIFType = source.MixerSetupIFType;
            UseMPAdapter = source.UseMPAdapter;
            MPAdapterInputPort = source.MPAdapterInputPort;
            MPAdapterPreamp = source.MPAdapterPreamp;
            IobCustomOutput = source.IobCustomOutput;
            ServiceLoMode = source.ServiceLoMode;
        }

        /// <summary>Takes the system's settings; they are dirty (to be applied) when they differ from the current ones.</summary>
        public void CopySystemParameterValues()
        {
            // The system's own instance has nothing to copy from itself.
            if (ReferenceEquals(this, s_system))
            {
                return;
            }
            // The comparison must come before the copy, because once the values are copied they
            // always match.
            bool same = SameAsCurrentSystem();
            bool wasDirty = Dirty;
            CopyFrom(s_system);
            // CopyFrom leaves Dirty true through the setters, so it is set again here: a clean
            // copy equal to the system stays clean, a clean copy that differed becomes dirty, and
            // a dirty copy stays dirty.
            Dirty = wasDirty || !same;
        }

        public bool SameAsCurrentSystem()
        {
            SAInputOutputPropertiesBase s = s_system;
            // Compares only these settings with the system's. Trigger 3 and 4 outputs, the PXI
            // trigger output, the mixer setup, the service LO mode and the conflict flag are not
            // compared, and the doubles must match exactly.
            return RFSignalInput.Equals(s.RFSignalInput) && RFInputPort.Equals(s.RFInputPort) && DCCoupled == s.DCCoupled
                && AuxIFFreq == s.AuxIFFreq && AuxIFOut.Equals(s.AuxIFOut) && AnalogOut.Equals(s.AnalogOut)
                && ExternalReferenceFrequency == s.ExternalReferenceFrequency
                && ExternalReferenceFreqLockBW.Equals(s.ExternalReferenceFreqLockBW)
                && FrequencyReferenceSource.Equals(s.FrequencyReferenceSource)
                && Trigger1Out.Equals(s.Trigger1Out) && Trigger1OutPolarity.Equals(s.Trigger1OutPolarity)
                && Trigger2Out.Equals(s.Trigger2Out) && Trigger2OutPolarity.Equals(s.Trigger2OutPolarity)
                && UseRFPreselector == s.UseRFPreselector && UseMPAdapter == s.UseMPAdapter
                && MPAdapterInputPort.Equals(s.MPAdapterInputPort) && MPAdapterPreamp == s.MPAdapterPreamp
                && IobCustomOutput == s.IobCustomOutput;
        }

        /// <summary>Makes these settings the system's settings.</summary>
        public void ApplySettings()
        {
            // The copy goes through the system instance's setters, so the system's own Dirty flag
            // ends up true while this object's is cleared.
            s_system.CopyFrom(this);
            Dirty = false;
        }

        /// <summary>Copies these settings into another handler's settings.</summary>
        public void ApplySettings(ISAInputOutputSettings target)
        {
            // A target that is not a SAInputOutputPropertiesBase, or is this object, is left
            // alone; otherwise the copy leaves the target dirty.
            var t = target as SAInputOutputPropertiesBase;
            if (t != null && !ReferenceEquals(t, this))
            {
                t.CopyFrom(this);
            }
        }

        /// <summary>
        /// Does nothing here; a subclass can override it.
        /// </summary>
        public virtual void SetupVariables(object variables)
        {
        }

        public void AddToReplicateList(ISAInputOutputProperties settings)
        {
            if (settings != null && !ReferenceEquals(settings, this) && !m_replicates.Contains(settings))
            {
                m_replicates.Add(settings);
            }
        }

        public void RemoveFromReplicateList(ISAInputOutputProperties settings)
        {
            // List.Remove does nothing when the settings were never added.
            m_replicates.Remove(settings);
        }

        public void RemoveAllFromReplicateList()
        {
            m_replicates.Clear();
        }

        /// <summary>Copies these settings into every settings object on the replicate list.</summary>
        public void ApplySettingsToReplicateList()
        {
            // Entries that are not SAInputOutputPropertiesBase are skipped; each one copied into
            // becomes dirty through its setters.
            foreach (ISAInputOutputProperties settings in m_replicates)
            {
                var target = settings as SAInputOutputPropertiesBase;
                if (target != null)
                {
                    target.CopyFrom(this);
                }
            }
        }

        /// <summary>A new external mixer setup for the given IF path.</summary>
        public void GetNewMixerSetup(Agilent.Physics.IFTypes ifType)
        {
            // Goes through the MixerSetup setter, so the settings become dirty, and
            // MixerSetupIFType is set to the same IF type.
            MixerSetup = new Agilent.Physics.MixerSetup { IFType = ifType };
            MixerSetupIFType = ifType;
        }

        /// <summary>The resource handle to use: the given one, or the system's lock when none is given.</summary>
        public Guid ResolveResourceHandles(Guid handle)
        {
            // Guid.Empty means no handle was given, so the system instance's SystemResourcesLock
            // is returned in its place.
            return handle != Guid.Empty ? handle : s_system.SystemResourcesLock;
        }
    }

    /// <summary>Input/output settings of one engine, named after it and kept with its variables.</summary>
    public class SAInputOutputProperties : SAInputOutputPropertiesBase
    {
        private readonly IVariables m_variables;

        public SAInputOutputProperties(IVariables variables, string name)
        {
            // The base constructor has already set DebugName and Dirty before these lines run.
            m_variables = variables;
            DebugName = name;
            // Starts from the system's current values.
            CopySystemParameterValues();
            // Set after the copy, so a new engine's settings count as not yet applied even when
            // they equal the system's.
            Dirty = true;
        }

        /// <summary>
        /// Takes no copy of the system's settings: the fields keep their declared defaults and
        /// Dirty stays true from the base constructor.
        /// </summary>
        public SAInputOutputProperties()
        {
        }
    }
}
