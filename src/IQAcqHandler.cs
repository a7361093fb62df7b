/*
 * Wraps a physics IQ pairs request so a measurement can set up, run and read back an IQ
 * acquisition through named variables. Each property reads or writes an entry in m_Variables. The
 * relation setters attached in ConstructRelations turn those values into fields of m_Inputs, and
 * some of them also adjust related fields such as glitch masks, IF type or attenuator bypass.
 * Setup copies the system input/output settings and prepares the acquisition buffer. Execute then
 * settles fast capture, amplitude correction and request limits before processing, and the physics
 * completion callbacks publish data, errors and status bits. A second capture-playback request,
 * paired with an AutoResetEvent, downloads fast-capture and segmented-capture data after a run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Threading;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.Physics.DataSource;
using Agilent.Physics.Interfaces.DataSource;
using Agilent.Physics.Interfaces.RfIqAcq;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.Constants;
using Agilent.SA.GPSA.Rules;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.ListInfo;
using Agilent.SA.Physics.InstConfInterfaces;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics;
using Agilent.SAPhysics.CapturePlayback;
using Agilent.SAPhysics.DataMarshalling;
using Agilent.SAPhysics.FrequencyMaskTrigger;
using Agilent.SAPhysics.IQPairs;
using Agilent.SAPhysics.OsnMaskTrigger;
using Agilent.SAPhysics.PowerRanging;
using Keysight.NativeMemory;
using Keysight.NativeMemory.Arrays;
using Keysight.Physics;
using Keysight.SA.Instrument.Shared.OE;
using CompleteEventArgs = Agilent.SAPhysics.CapturePlayback.CompleteEventArgs;
using EventShim = Agilent.SAPhysics.CapturePlayback.EventShim;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Summary description for IQAcqHandler.
    /// </summary>
    public class IQAcqHandler : MacEngineBase, ISAInputOutput, IIQAcqHandler, IDisposable
    {
        /// <summary>
        /// Resource lock taken from the ResourceLock variable. It is always passed through
        /// m_IoSettings.ResolveResourceHandles before it goes to the IQ pairs request or the
        /// capture-playback request.
        /// </summary>
        private Guid m_ResourceHandle = Guid.Empty;
        /// <summary>
        /// Identifier of the latest fast capture. SetFastCaptureParameters makes a new one on each
        /// fast-capture Execute, and the download methods use it to name the capture they read, so
        /// they must follow such an Execute.
        /// </summary>
        private Guid m_FastCapureID = Guid.Empty;
        /// <summary>
        /// The IQ pairs physics request that the relation setters write into and that the
        /// acquisition buffer is built on. GetPhysicsInterface creates it before any variable
        /// exists, because AddParameters takes most of its defaults from it.
        /// </summary>
        protected IQPairsRequest m_Inputs;
        /// <summary>
        /// Request used only to read back fast and segmented captures. It stays null when capture
        /// playback is disabled, and then the capture download methods have nothing to call.
        /// </summary>
        private CapturePlaybackRequest m_CapturePlaybackReq;
        /// <summary>
        /// Set by OnCapturePlaybackCompleted and waited on by the capture download methods. Each of
        /// them resets it right before Process, so a signal left by an earlier completion cannot
        /// release a new wait.
        /// </summary>
        private AutoResetEvent m_physicsWait = new AutoResetEvent(false);
        private SAInputOutputProperties m_IoSettings;
        /// <summary>
        /// Acquisition buffer that processes the request and raises Complete with the data. Derived
        /// classes can supply another buffer type through CreateConcreteRfIQAcqBuffer.
        /// </summary>
        protected RfIQAcqBuffer m_AcqBuffer;
        /// <summary>
        /// Hardware data handler owned by this instance. It is set up and executed once in
        /// GetPhysicsInterface, so its capability variables can be read later by the IF flatness
        /// and IF selection code.
        /// </summary>
        private HwDataHandler m_hwDataHandler;
        private IAmpcorHandler m_ampcorHandler;
        private IMPAdapterAmpcorHandler m_mpAdapterAmpcorHandler;
        private IAmpcorGroupHandler[] m_ampcorGroupHandler;

        /// <summary>
        /// Delegate instances are kept in fields so that Dispose can detach exactly the ones that
        /// were attached.
        /// </summary>
        private AcqBufferBase.AcqBufferCompleteEventHandler m_CompleteEventHandler;
        private AbortCompleteEventHandler m_AbortCompleteEventHandler;
        private EventHandler m_TriggeredEventHandler;
        private CompleteEventHandler m_CapturePlaybackEventHandler;
        /// <summary>
        /// Result of the last capture-playback completion. It is cleared to null before each
        /// request, so a null after the wait means no completion arrived.
        /// </summary>
        private CompleteEventArgs m_lastPlayback;

        /// <summary>
        /// The CopyFromSystemOnSetup setter never stores On, because it converts On to Off.
        /// </summary>
        private CopyFromSystemOnSetupType m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Off;
        private bool m_disposed;
        private WaitForTriggerEventHandler m_WaitForTriggerEventHandler;
        /// <summary>
        /// Segment count reported by the Measure step of RequestSegmentedCaptureInfo.
        /// OnCapturePlaybackCompleted writes it when a completion carries no client buffers.
        /// </summary>
        private int _capturedSegments;
        /// <summary>
        /// Native copy of ExDataFloat. DataFloatEx2 creates it on first read, and OnAcqCompleted
        /// refreshes it only once it exists; _dataFloatEx2Length holds the length it was allocated
        /// for, so a different size forces a new allocation.
        /// </summary>
        private SingleArray _dataFloatEx2;
        private long _dataFloatEx2Length;

        #region ----- Properties -----

        [Category("IQAcqHandler Parameters")]
        public int AcquisitionPoints
        {
            // Like the other parameter getters, this one unboxes the stored value, so the stored
            // type must match exactly. Values reach m_Inputs through the Setter registered under
            // the same name in ConstructRelations.
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double AcquisitionTime
        {
            get { return (double)m_Variables["AcquisitionTime"].Value; }
            set { m_Variables["AcquisitionTime"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool ADCDirect
        {
            get { return (bool)m_Variables["ADCDirect"].Value; }
            set { m_Variables["ADCDirect"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.AdcDither ADCDither
        {
            get { return (PhysicsEnums.AdcDither)m_Variables["ADCDither"].Value; }
            set { m_Variables["ADCDither"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool LoDither
        {
            get { return (bool)m_Variables["LoDither"].Value; }
            set { m_Variables["LoDither"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public ImageShiftMixingLockEnum LoMixingMode
        {
            get { return (ImageShiftMixingLockEnum)m_Variables["LoMixingMode"].Value; }
            set { m_Variables["LoMixingMode"].Value = value; }
        }
        public string[] AmpcorIDs
        {
            // Not kept in m_Variables: it reads and writes the request's ExtAmpCorIDs directly.
            // GetPhysicsInterface starts that list as an empty array, and the amplitude correction
            // code treats it as the corrections physics already applies.
            get { return m_Inputs.ExtAmpCorIDs; }
            set { m_Inputs.ExtAmpCorIDs = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public IAmpcorHandler AmpcorHandler
        {
            get { return m_ampcorHandler; }
            set { m_ampcorHandler = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public IMPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get { return m_mpAdapterAmpcorHandler; }
            set { m_mpAdapterAmpcorHandler = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public IAmpcorGroupHandler[] AmpcorGroupHandler
        {
            get { return m_ampcorGroupHandler; }
            set { m_ampcorGroupHandler = value; }
        }

        [Category("IQAcqHandler Parameters")]
        public bool ArbitrarySampleRate
        {
            get { return (bool)m_Variables["ArbitrarySampleRate"].Value; }
            set { m_Variables["ArbitrarySampleRate"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool AutoAttenuator
        {
            get { return (bool)m_Variables["AutoAttenuator"].Value; }
            set { m_Variables["AutoAttenuator"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            set
            {
                // Besides storing the value, the setter copies it into the first entry of
                // RFInputPowerRange.CenterFrequency. That way the front-end setup from
                // SetupRFInputPowerRange uses the same centre frequency. The range object's array
                // must therefore have at least one entry.
                m_Variables["CenterFrequency"].Value = value;
                RFInputPowerRange.CenterFrequency[0] = value;
            }
        }
        [Category("IQAcqHandler Parameters")]
        public double ChannelFilterAlpha
        {
            get { return (double)m_Variables["ChannelFilterAlpha"].Value; }
            set { m_Variables["ChannelFilterAlpha"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double ChannelFilterBandwidth
        {
            get { return (double)m_Variables["ChannelFilterBandwidth"].Value; }
            set { m_Variables["ChannelFilterBandwidth"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double ChannelFilterBandwidthRatio
        {
            get { return (double)m_Variables["ChannelFilterBandwidthRatio"].Value; }
            set { m_Variables["ChannelFilterBandwidthRatio"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.ChannelFilterShapeEnum ChannelFilterShape
        {
            get { return (PhysicsEnums.ChannelFilterShapeEnum)m_Variables["ChannelFilterShape"].Value; }
            set { m_Variables["ChannelFilterShape"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.ChannelFilterTapMode ChannelFilterMode
        {
            get { return (PhysicsEnums.ChannelFilterTapMode)m_Variables["ChannelFilterMode"].Value; }
            set { m_Variables["ChannelFilterMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double[] ChannelFilterTaps
        {
            get { return (double[])m_Variables["ChannelFilterTaps"].Value; }
            set { m_Variables["ChannelFilterTaps"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int ChannelFilterTapCount
        {
            get { return (int)m_Variables["ChannelFilterTapCount"].Value; }
            set { m_Variables["ChannelFilterTapCount"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double ChannelFilterDelay
        {
            get { return (double)m_Variables["ChannelFilterDelay"].Value; }
            set { m_Variables["ChannelFilterDelay"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.DataFormat DataFormat
        {
            get { return (PhysicsEnums.DataFormat)m_Variables["DataFormat"].Value; }
            set { m_Variables["DataFormat"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public string DataSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.LocationType DataSourceLocationType
        {
            get { return (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.SimulationType DataSourceSimulationType
        {
            get { return (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool ElecAttBypass
        {
            get { return (bool)m_Variables["ElecAttBypass"].Value; }
            set { m_Variables["ElecAttBypass"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double ElecAttenuation
        {
            get { return (double)m_Variables["ElecAttenuation"].Value; }
            set { m_Variables["ElecAttenuation"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool ExtendIfFlatness
        {
            get { return (bool)m_Variables["ExtendIfFlatness"].Value; }
            set { m_Variables["ExtendIfFlatness"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double ExternalAtten
        {
            get { return (double)m_Variables["ExternalAtten"].Value; }
            set { m_Variables["ExternalAtten"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.ExtRefLockBwType ExtRefLockBwType
        {
            get { return (PhysicsEnums.ExtRefLockBwType)m_Variables["ExtRefLockBwType"].Value; }
            set { m_Variables["ExtRefLockBwType"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.RBWType FilterShape
        {
            get { return (PhysicsEnums.RBWType)m_Variables["FilterShape"].Value; }
            set { m_Variables["FilterShape"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool ForceFrameTrigSync
        {
            get { return (bool)m_Variables["ForceFrameTrigSync"].Value; }
            set { m_Variables["ForceFrameTrigSync"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double FrameTriggerPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.PeriodTrigSyncSource FrameTriggerSync
        {
            get { return (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public RfBurstTriggerBandwidth FrameTrigSyncRfBurstBandwidth
        {
            get { return (RfBurstTriggerBandwidth)m_Variables["FrameTrigSyncRfBurstBandwidth"].Value; }
            set { m_Variables["FrameTrigSyncRfBurstBandwidth"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double FrameTrigOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public FrequencyMaskTriggerSetup FrequencyMaskTriggerSetup
        {
            get { return (FrequencyMaskTriggerSetup)m_Variables["FrequencyMaskTriggerSetup"].Value; }
            set { m_Variables["FrequencyMaskTriggerSetup"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public TriggerTimeQualificationCriteria TriggerTimeQualificationCriterion
        {
            get { return (TriggerTimeQualificationCriteria)m_Variables["TriggerTimeQualificationCriterion"].Value; }
            set { m_Variables["TriggerTimeQualificationCriterion"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerTimeQualifyDuration1
        {
            get { return (double)m_Variables["TriggerTimeQualifyDuration1"].Value; }
            set { m_Variables["TriggerTimeQualifyDuration1"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerTimeQualifyDuration2
        {
            get { return (double)m_Variables["TriggerTimeQualifyDuration2"].Value; }
            set { m_Variables["TriggerTimeQualifyDuration2"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.AccumulationMode AccumulationMode
        {
            get { return (PhysicsEnums.AccumulationMode)m_Variables["AccumulationMode"].Value; }
            set { m_Variables["AccumulationMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int AccumulationCount
        {
            get { return (int)m_Variables["AccumulationCount"].Value; }
            set { m_Variables["AccumulationCount"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int AccumulationPeriod
        {
            get { return (int)m_Variables["AccumulationPeriod"].Value; }
            set { m_Variables["AccumulationPeriod"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double IFBW
        {
            get { return (double)m_Variables["IFBW"].Value; }
            set { m_Variables["IFBW"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double IFGain
        {
            get { return (double)m_Variables["IFGain"].Value; }
            set { m_Variables["IFGain"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int IFGainOffset
        {
            get { return (int)m_Variables["IFGainOffset"].Value; }
            set { m_Variables["IFGainOffset"].Value = value; }
        }
        public MiscEnums.IFAutomationType IFAutomation
        {
            // IF automation is stored under the variable name IFTypeAuto. Many relation setters
            // check it to decide whether a user value is applied to the request or ignored.
            get { return (MiscEnums.IFAutomationType)m_Variables["IFTypeAuto"].Value; }
            set { m_Variables["IFTypeAuto"].Value = value; }
        }
        public MiscEnums.IFPathSelectionScheme IFPathSelectionScheme
        {
            // Selection scheme passed to IQAcqHandlerHelper when SelectIFTypeOnIFBW picks the IF
            // path; it has no relation setter of its own.
            get { return (MiscEnums.IFPathSelectionScheme)m_Variables["IFPathSelectionScheme"].Value; }
            set { m_Variables["IFPathSelectionScheme"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.IFTypes IFType
        {
            get { return (PhysicsEnums.IFTypes)m_Variables["IFType"].Value; }
            set { m_Variables["IFType"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.LOMode LOMode
        {
            get { return (PhysicsEnums.LOMode)m_Variables["LOMode"].Value; }
            set { m_Variables["LOMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool LowBandSwitchBypass
        {
            get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double MechAttenuation
        {
            get { return (double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double SecondInputAttenuation
        {
            get { return (double)m_Variables["SecondInputAttenuation"].Value; }
            set { m_Variables["SecondInputAttenuation"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double FeGain
        {
            // Stored under the variable name FrontEndGain, whose setter writes the request's
            // AutoFeGain.
            get { return (double)m_Variables["FrontEndGain"].Value; }
            set { m_Variables["FrontEndGain"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public ManualAutoOff FeGainMode
        {
            get { return (ManualAutoOff)m_Variables["FrontEndGainMode"].Value; }
            set { m_Variables["FrontEndGainMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public IRFInputPowerRange RFInputPowerRange
        {
            // The setter replaces the whole range object. SetupRFInputPowerRange reads the first
            // entry of each of its arrays, and a null object clears the front-end setup.
            get { return (IRFInputPowerRange) m_Variables["RFInputPowerRange"].Value; }
            set { m_Variables["RFInputPowerRange"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool MechAttBypass
        {
            // Stored under MechAttenBypass, which AddParameters starts at false rather than
            // copying from the request.
            get { return (bool)m_Variables["MechAttenBypass"].Value; }
            set { m_Variables["MechAttenBypass"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.PreAmpMode PreAmpMode
        {
            get { return (PhysicsEnums.PreAmpMode)m_Variables["PreAmpMode"].Value; }
            set { m_Variables["PreAmpMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double PreFilterBW
        {
            get { return (double)m_Variables["PreFilterBW"].Value; }
            set { m_Variables["PreFilterBW"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.PreFilterEnable PreFilterEnable
        {
            get { return (PhysicsEnums.PreFilterEnable)m_Variables["PreFilterEnable"].Value; }
            set { m_Variables["PreFilterEnable"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool UsePreSelector
        {
            get { return (bool)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double PreSelectorOffset
        {
            get { return (double)m_Variables["PreSelectorOffset"].Value; }
            set { m_Variables["PreSelectorOffset"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool LowNoiseTuning
        {
            get { return (bool)m_Variables["LowNoiseTuning"].Value; }
            set { m_Variables["LowNoiseTuning"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double SampleTime
        {
            get { return (double)m_Variables["SampleTime"].Value; }
            set { m_Variables["SampleTime"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerDelay
        {
            get { return (double)m_Variables["TriggerDelay"].Value; }
            set { m_Variables["TriggerDelay"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool TriggerDelayState
        {
            get { return (bool)m_Variables["TriggerDelayState"].Value; }
            set { m_Variables["TriggerDelayState"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerHoldoff
        {
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set { m_Variables["TriggerHoldoff"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public TriggerHoldoffType TriggerHoldoffType
        {
            get { return (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value; }
            set { m_Variables["TriggerHoldoffType"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerLevel
        {
            get { return (double)m_Variables["TriggerLevel"].Value; }
            set { m_Variables["TriggerLevel"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.TriggerSlope TriggerSlope
        {
            get { return (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value; }
            set { m_Variables["TriggerSlope"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.TriggerSource TriggerSource
        {
            get { return (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value; }
            set{ m_Variables["TriggerSource"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public RfBurstTriggerBandwidth RfBurstTriggerBandwidth
        {
            get { return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value; }
            set { m_Variables["RfBurstTriggerBandwidth"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public RfBurstTriggerLevelType RfBurstTriggerLevelType
        {
            get { return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value; }
            set { m_Variables["RfBurstTriggerLevelType"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool UseTriggerGlitchMask
        {
            get { return (bool)m_Variables["UseTriggerGlitchMask"].Value; }
            set { m_Variables["UseTriggerGlitchMask"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerGlitchMaskHi
        {
            get { return (double)m_Variables["TriggerGlitchMaskHi"].Value; }
            set { m_Variables["TriggerGlitchMaskHi"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerGlitchMaskLo
        {
            get { return (double)m_Variables["TriggerGlitchMaskLo"].Value; }
            set { m_Variables["TriggerGlitchMaskLo"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double TriggerTimeout
        {
            // Reads and writes the AutoTriggerTime variable, so this property and AutoTriggerTime
            // share one value and one setter, SetTriggerTimeout.
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double AutoTriggerTime
        {
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool AutoTrigger
        {
            get { return (bool)m_Variables["AutoTrigger"].Value; }
            set { m_Variables["AutoTrigger"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int VideoDecimation
        {
            get { return (int)m_Variables["VideoDecimation"].Value; }
            set { m_Variables["VideoDecimation"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.AutoManual VideoDecimationMode
        {
            get { return (PhysicsEnums.AutoManual)m_Variables["VideoDecimationMode"].Value; }
            set { m_Variables["VideoDecimationMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.OnOff TimeCorrections
        {
            get { return (PhysicsEnums.OnOff)m_Variables["TimeCorrections"].Value; }
            set { m_Variables["TimeCorrections"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public ListIqInfo[] HWAccListIqConfig
        {
            get
            {
                return (ListIqInfo[])m_Variables["HWAccListIqConfig"].Value;
            }
            set { m_Variables["HWAccListIqConfig"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.AutoManual GateRecoveryMode
        {
            get { return (PhysicsEnums.AutoManual)m_Variables["GateRecoveryMode"].Value; }
            set { m_Variables["GateRecoveryMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.PhysicsGateMethod GateMethod
        {
            get { return (PhysicsEnums.PhysicsGateMethod)m_Variables["GateMethod"].Value; }
            set { m_Variables["GateMethod"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double GateLevel
        {
            get { return (double)m_Variables["GateLevel"].Value; }
            set { m_Variables["GateLevel"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.GateControl GateControl
        {
            get
            {
                return (PhysicsEnums.GateControl)m_Variables["GateControl"].Value;
            }
            set
            {
                m_Variables["GateControl"].Value = value;
            }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.GatePolarity GatePolarity
        {
            get { return (PhysicsEnums.GatePolarity)m_Variables["GatePolarity"].Value; }
            set { m_Variables["GatePolarity"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double GateDelay
        {
            get { return (double)m_Variables["GateDelay"].Value; }
            set { m_Variables["GateDelay"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.GateSource GateSource
        {
            get { return (PhysicsEnums.GateSource)m_Variables["GateSource"].Value; }
            set { m_Variables["GateSource"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double GateDuration
        {
            get
            {
                return (double)m_Variables["GateDuration"].Value;
            }
            set { m_Variables["GateDuration"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool FastCaptureActivated
        {
            // Checked by Execute to decide between the fast-capture parameters and
            // RestoreNonFastCaptureParameters; its setter also switches the request's DeepCapture
            // flag.
            get { return (bool)m_Variables["FastCaptureActivated"].Value; }
            set { m_Variables["FastCaptureActivated"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public long FastCaptureLength
        {
            get { return (long)m_Variables["FastCaptureLength"].Value; }
            set
            {
                // Values above int.MaxValue are clamped, because SetFastCaptureParameters converts
                // the length to an int. For example, 3,000,000,000 is stored as 2,147,483,647.
                // Negative values are stored unchanged.
                var fastCaptureLength = value;
                if (fastCaptureLength > int.MaxValue)
                {
                    fastCaptureLength = int.MaxValue;
                } 
                m_Variables["FastCaptureLength"].Value = fastCaptureLength;
            }
        }
        [Category("IQAcqHandler Parameters")]
        public FastCaptureDataFormatType FastCaptureDataFormat
        {
            get { return (FastCaptureDataFormatType)m_Variables["FastCaptureDataFormat"].Value; }
            set { m_Variables["FastCaptureDataFormat"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool SegmentedCaptureActivated
        {
            // Segment settings are sent to the request only when this is set and
            // FastCaptureActivated is also set.
            get { return (bool)m_Variables["SegmentedCaptureActivated"].Value; }
            set { m_Variables["SegmentedCaptureActivated"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int SegmentCount
        {
            get { return (int)m_Variables["SegmentCount"].Value; }
            set { m_Variables["SegmentCount"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double SegmentTimeout
        {
            get { return (double)m_Variables["SegmentTimeout"].Value; }
            set { m_Variables["SegmentTimeout"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double SegmentPreTrigger
        {
            get { return (double)m_Variables["SegmentPreTrigger"].Value; }
            set { m_Variables["SegmentPreTrigger"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int SegmentPreTriggerPoints
        {
            get { return (int)m_Variables["SegmentPreTriggerPoints"].Value; }
            set { m_Variables["SegmentPreTriggerPoints"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double SegmentPostTrigger
        {
            get { return (double)m_Variables["SegmentPostTrigger"].Value; }
            set { m_Variables["SegmentPostTrigger"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int SegmentPostTriggerPoints
        {
            get { return (int)m_Variables["SegmentPostTriggerPoints"].Value; }
            set { m_Variables["SegmentPostTriggerPoints"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.TriggerSource SegmentTrigger
        {
            get { return (PhysicsEnums.TriggerSource)m_Variables["SegmentTrigger"].Value; }
            set { m_Variables["SegmentTrigger"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double SegmentTriggerLevel
        {
            get { return (double)m_Variables["SegmentTriggerLevel"].Value; }
            set { m_Variables["SegmentTriggerLevel"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.TriggerSlope SegmentTriggerSlope
        {
            get { return (PhysicsEnums.TriggerSlope)m_Variables["SegmentTriggerSlope"].Value; }
            set { m_Variables["SegmentTriggerSlope"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool FixedSegmentLength
        {
            get { return (bool)m_Variables["FixedSegmentLength"].Value; }
            set { m_Variables["FixedSegmentLength"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public double SegmentLength
        {
            get { return (double)m_Variables["SegmentLength"].Value; }
            set { m_Variables["SegmentLength"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public int SegmentLengthPoints
        {
            get { return (int)m_Variables["SegmentLengthPoints"].Value; }
            set { m_Variables["SegmentLengthPoints"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public bool FastSegmentRearm
        {
            get { return (bool)m_Variables["FastSegmentRearm"].Value; }
            set { m_Variables["FastSegmentRearm"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public Guid ResourceLock
        {
            // Setting this only updates m_ResourceHandle; the handle is resolved and sent later
            // with the I/O settings or a capture-playback request.
            get { return (Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public PhysicsEnums.SignalPathOptimizationMode SignalPathOptimizationMode
        {
            // Read through SafeGetValue instead of the direct unboxing cast the other getters use.
            get { return m_Variables.SafeGetValue<PhysicsEnums.SignalPathOptimizationMode>("SignalPathOptimizationMode"); }
            set { m_Variables["SignalPathOptimizationMode"].Value = value; }
        }
        [Category("IQAcqHandler Parameters")]
        public Boolean PipelinedAcqEnabled
        {
            // Read by RestoreNonFastCaptureParameters on every normal Execute. The Changed handler
            // also pushes it to the buffer as soon as it changes.
            get { return (Boolean)m_Variables["PipelinedAcqEnabled"].Value; }
            set { m_Variables["PipelinedAcqEnabled"].Value = value; }
        }

        public virtual Hashtable PlatformDatabase
        {
            get { return (Hashtable)m_Variables["PlatformDatabase"].Value; }
            set
            {
                // A null database is not stored. The previous value stays, and a debug assertion
                // reports the attempt.
                if (value != null)
                {
                    m_Variables["PlatformDatabase"].Value = value;
                }
                else
                {
                    AssertUtil.DebugAssert("IQAcqHandler.PlatformDatabase", false, "Given PlatformDatabase is invalid(null).");
                }
            }
        }

        #endregion

        #region ----- Results -----

        [Category("IQAcqHandler Results")]
        public int ActualAcquisitionPoints
        {
            // Result variables start as null in AddParameters. Getters like this one, which unbox
            // to a value type, can only be read after PreviewSettings or a completed acquisition
            // has stored a value.
            get { return (int)m_Variables["ActualAcquisitionPoints"].Value; }
            set { m_Variables["ActualAcquisitionPoints"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public double ActualIFBw
        {
            get { return (double)m_Variables["ActualIFBW"].Value; }
            set { m_Variables["ActualIFBW"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public double ActualAcqTime
        {
            get { return (double)m_Variables["ActualAcqTime"].Value; }
            set { m_Variables["ActualAcqTime"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public double TriggerInterpolatorTime
        {
            get { return (double)m_Variables["TriggerInterpolatorTime"].Value; }
            set { m_Variables["TriggerInterpolatorTime"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public float[] DataFloat
        {
            get { return (float[])m_Variables["DataFloat"].Value; }
            // Written only by OnAcqCompleted and cleared by the Enabled setter. It holds the inner
            // array behind ExDataFloat.
            private set { m_Variables["DataFloat"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public ArraySegmentEx<float> ExDataFloat
        {
            get { return (ArraySegmentEx<float>)m_Variables["ExDataFloat"].Value; }
            private set { m_Variables["ExDataFloat"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public SingleArray DataFloatEx2
        {
            get
            {
                // Built only on first read, as a native copy of the ExDataFloat segment starting
                // at its inner lower bound. It therefore needs a completed float acquisition to
                // have stored ExDataFloat. Later acquisitions refresh the copy in OnAcqCompleted,
                // and disabling the handler or Dispose frees it.
                if (_dataFloatEx2 == null)
                {
                    _dataFloatEx2 = new SingleArray(ExDataFloat.Length);
                    _dataFloatEx2Length = ExDataFloat.Length;
                    NativeArray.CopyFrom(_dataFloatEx2, ExDataFloat.InnerArray(), ExDataFloat.InnerLowerBound,
                                         0, ExDataFloat.Length, true);
                }
                return _dataFloatEx2;
            }
        }
        [Category("IQAcqHandler Results")]
        public Dictionary<string, double[]> DataRemoteList
        {
            get { return (Dictionary<string, double[]>)m_Variables["DataRemoteList"].Value; }
            set { m_Variables["DataRemoteList"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public Dictionary<string, float[]> DataFloatRemoteList
        {
            get { return (Dictionary<string, float[]>)m_Variables["DataFloatRemoteList"].Value; }
            set { m_Variables["DataFloatRemoteList"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady> ExDataRemoteList
        {
            get { return (Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady>)m_Variables["ExDataRemoteList"].Value; }
            set { m_Variables["ExDataRemoteList"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public double SampleInterval
        {
            get { return (double)m_Variables["SampleInterval"].Value; }
            set { m_Variables["SampleInterval"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public double ClippingLevel
        {
            get { return (double)m_Variables["ClippingLevel"].Value; }
            set { m_Variables["ClippingLevel"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public double DBFS
        {
            get { return (double)m_Variables["DBFS"].Value; }
            set { m_Variables["DBFS"].Value = value; }
        }

        [Category("IQAcqHandler Results")]
        public Hashtable ErrorsAndWarnings
        {
            get { return (Hashtable)m_Variables["ErrorsAndWarnings"].Value; }
            set { m_Variables["ErrorsAndWarnings"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
            set { m_Variables["StatusBits"].Value = value; }
        }
        [Category("IQAcqHandler Results")]
        public FeldsparHardbopControl HardbopControl {
            // Passes straight through to the request's HardbopControl with no variable, so no
            // relation setter is involved.
            get { return m_Inputs.HardbopControl; }
            set { m_Inputs.HardbopControl = value; }
        }
        [Category("IQAcqHandler Results")]
        public double NoiseFloor
        {
            get { return (double)m_Variables["NoiseFloor"].Value; }
            set { m_Variables["NoiseFloor"].Value = value; }
        }

        #endregion

        #region ----- Relations -----

        private object SetAcquisitionPoints(object nval)
        {
            // Relation setters receive the new variable value boxed, write it into m_Inputs and
            // return what the request now holds. Each cast must match the boxed type exactly, or
            // it throws InvalidCastException.
            m_Inputs.AcquisitionPoints = (int)nval;
            return m_Inputs.AcquisitionPoints;
        }
        private object SetAcquisitionTime(object nval)
        {
            m_Inputs.AcquisitionTime = (double)nval;
            return m_Inputs.AcquisitionTime;
        }
        private object SetADCDirect(object nval)
        {
            m_Inputs.ADCDirect = (bool)nval;
            return m_Inputs.ADCDirect;
        }
        private object SetADCDither(object nval)
        {
            // Maps the MAC dither enum to the physics one. Any value other than Auto or On,
            // including unknown values, becomes Off.
            if ((PhysicsEnums.AdcDither)nval == PhysicsEnums.AdcDither.Auto)
            {
                m_Inputs.ADCDither = ADCDitherMode.Auto;
            }
            else if ((PhysicsEnums.AdcDither)nval == PhysicsEnums.AdcDither.On)
            {
                m_Inputs.ADCDither = ADCDitherMode.On;
            }
            else
            {
                m_Inputs.ADCDither = ADCDitherMode.Off;
            }
            return m_Inputs.ADCDither;
        }
        private object SetLoDither(object nval)
        {
            m_Inputs.LoDithering = (bool)nval;
            return m_Inputs.LoDithering;
        }
        private object SetLoMxingMode(object nval)
        {
            // Off and any mode not listed both give NoShift, the same result as ZeroHz.
            var loMode = (ImageShiftMixingLockEnum)nval;
            ImageShiftFrequency imageShift;
            switch (loMode)
            {
                case ImageShiftMixingLockEnum.ZeroHz: { imageShift = ImageShiftFrequency.NoShift; } break;
                case ImageShiftMixingLockEnum.OffsetPlus250MHz: { imageShift = ImageShiftFrequency.PlusShift; } break;
                case ImageShiftMixingLockEnum.OffsetMinus250MHz: { imageShift = ImageShiftFrequency.MinusShift; } break;
                case ImageShiftMixingLockEnum.UserDefined: {imageShift = ImageShiftFrequency.User; } break;
                case ImageShiftMixingLockEnum.Off:
                default: {imageShift = ImageShiftFrequency.NoShift; } break;
            }
            m_Inputs.ImageShiftType = imageShift;
            return m_Inputs.ImageShiftType;
        }
        private object SetAccumulationMode(object nval)
        {
            m_Inputs.AccumulationMode = (AccumulationModeEnum)nval;
            return m_Inputs.AccumulationMode;
        }
        private object SetAccumulationCount(object nval)
        {
            m_Inputs.AccumulationCount = (int)nval;
            return m_Inputs.AccumulationCount;
        }
        private object SetAccumulationPeriod(object nval)
        {
            m_Inputs.AccumulationPeriod = (int)nval;
            return m_Inputs.AccumulationPeriod;
        }
        private object SetArbitrarySampleRate(object nval)
        {
            // The user value is applied only when IF automation is None. Under any automation the
            // request keeps its flag, which SetIFTypeAutomation may already have forced true.
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None)
            {
                m_Inputs.ArbitrarySampleRate = (bool)nval;
            }
            return m_Inputs.ArbitrarySampleRate;
        }
        private object SetAutoAttenuator(object nval)
        {
            m_Inputs.AutoAttenuator = (bool)nval;
            return m_Inputs.AutoAttenuator;
        }
        private object SetCenterFrequency(object nval)
        {
            m_Inputs.CenterFrequency = (double)nval;
            return m_Inputs.CenterFrequency;
        }
        private object SetChannelFilterAlpha(object nval)
        {
            // Channel filter settings apply only when IF automation is None or IFPathOnly.
            // Otherwise the value is ignored and the request's current value is returned, because
            // SetFilterShape and SelectIFTypeOnIFBW write these fields in the automatic modes.
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None
                || IFAutomation == MiscEnums.IFAutomationType.IFPathOnly)
            {
                m_Inputs.ChannelFilterAlpha = (double)nval;
            }
            return m_Inputs.ChannelFilterAlpha;
        }
        private object SetChannelFilterBandwidth(object nval)
        {
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None
                || IFAutomation == MiscEnums.IFAutomationType.IFPathOnly)
            {
                m_Inputs.ChannelFilterBandwidth = (double)nval;
            }
            return m_Inputs.ChannelFilterBandwidth;
        }
        private object SetChannelFilterShape(object nval)
        {
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None
                || IFAutomation == MiscEnums.IFAutomationType.IFPathOnly)
            {
                m_Inputs.ChannelFilterShape = (ChannelFilterShapeEnum)nval;
            }
            return m_Inputs.ChannelFilterShape;
        }
        private object SetChannelFilterMode(object nval)
        {
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None
                || IFAutomation == MiscEnums.IFAutomationType.IFPathOnly)
            {
                m_Inputs.ChannelFilterMode = (ChannelFilterTapMode)nval;
            }
            return m_Inputs.ChannelFilterMode;
        }
        private object SetChannelFilterDelay(object nval)
        {
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None
                || IFAutomation == MiscEnums.IFAutomationType.IFPathOnly)
            {
                m_Inputs.ChannelFilterDelay = (double)nval;
            }
            return m_Inputs.ChannelFilterDelay;
        }
        private object SetChannelFilterTapCount(object nval)
        {
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None
                || IFAutomation == MiscEnums.IFAutomationType.IFPathOnly)
            {
                m_Inputs.ChannelFilterTapCount = (int)nval;
            }
            return m_Inputs.ChannelFilterTapCount;
        }
        private object SetChannelFilterTaps(object nval)
        {
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None
                || IFAutomation == MiscEnums.IFAutomationType.IFPathOnly)
            {
                m_Inputs.ChannelFilterTaps = (double[])nval;
            }
            return m_Inputs.ChannelFilterTaps;
        }
        private object SetDataFormat(object nval)
        {
            m_Inputs.DataFormat = (Agilent.SAPhysics.IQPairs.DataFormat)nval;
            return m_Inputs.DataFormat;
        }
        private object SetDataSourceLocation(object nval)
        {
            m_Inputs.DataSourceLocation = (string)nval;
            return m_Inputs.DataSourceLocation;
        }
        private object SetDataSourceLocationType(object nval)
        {
            m_Inputs.DataSourceLocationType = (LocationType)nval;
            return m_Inputs.DataSourceLocationType;
        }
        private object SetDataSourceSimulationType(object nval)
        {
            m_Inputs.DataSourceSimulationType = (SimulationType)nval;
            return m_Inputs.DataSourceSimulationType;
        }
        private object SetElecAttBypass(object nval)
        {
            m_Inputs.ElecAttBypass = (bool)nval;
            return m_Inputs.ElecAttBypass;
        }
        private object SetElecAttenuation(object nval)
        {
            // Zero attenuation puts the electronic attenuator in bypass, and any other value takes
            // it out of bypass. For example, 0 dB gives bypass true and 6 dB gives false. The
            // bypass goes through its own variable and SetElecAttBypass before the attenuation
            // itself is stored.
            var elecAttenuation = (double)nval;
            if (elecAttenuation == 0)
            {
                ElecAttBypass = true;
            }
            else
            {
                ElecAttBypass = false;
            }
            m_Inputs.ElecAttenuation = (double)nval;
            return m_Inputs.ElecAttenuation;
        }
        private object SetExtendIfFlatness(object nval)
        {
            // Only a wideband IF can extend flatness. For any other IF type the request is forced
            // to false, whatever was asked.
            m_Inputs.ExtendIfFlatness = (bool)nval;
            if (m_Inputs.IFType != Agilent.Physics.IFTypes.Wideband)
            {
                m_Inputs.ExtendIfFlatness = false;
                return m_Inputs.ExtendIfFlatness;
            }
            // When the hardware reports WBDIFCapabilities, the requested value is overridden.
            // Extension turns on exactly when IFBW lies strictly between MaxIFBw and 165e6. For
            // example, with a MaxIFBw of 40e6, an IFBW of 100e6 gives true and 25e6 gives false.
            // Without that table the requested value stays.
            var ifFlatnessCapability = m_hwDataHandler.Variables["WBDIFCapabilities"].Value as Hashtable;
            if (ifFlatnessCapability != null)
            {
                var maxBw = (double)ifFlatnessCapability["MaxIFBw"];
                if (IFBW > maxBw && IFBW < 165e6)
                {
                    m_Inputs.ExtendIfFlatness = true;
                }
                else
                {
                    m_Inputs.ExtendIfFlatness = false;
                }
            }
            return m_Inputs.ExtendIfFlatness;
        }
        private object SetExternalAtten(object nval)
        {
            m_Inputs.ExternalAtten = (double)nval;
            return m_Inputs.ExternalAtten;
        }
        private object SetFilterShape(object nval)
        {
            // In automatic channel filter modes (anything other than None and IFPathOnly), the RBW
            // shape also drives the channel filter. Normal selects the TwoThirds shape, and
            // Flattop depends on which automation variant is active. The RBW shape itself is
            // stored in every case.
            if (IFAutomation != (int)MiscEnums.IFAutomationType.None
                && IFAutomation != MiscEnums.IFAutomationType.IFPathOnly)
            {
                switch ((RBWType)nval)
                {
                    case RBWType.Normal:
                        m_Inputs.ChannelFilterShape = ChannelFilterShapeEnum.TwoThirds_BW_106_MHz;
                        break;
                    // Flattop under any automation type other than the two listed leaves the
                    // channel filter as it was.
                    case RBWType.Flattop:
                        switch (IFAutomation)
                        {
                            case MiscEnums.IFAutomationType.IFPathAndChannelFilter_FlattopAsOptimizedShape:
                                // change the Channel Filter setting, don't change the IF Path
                                m_Inputs.ChannelFilterShape = ChannelFilterShapeEnum.CosineFlattop;
                                m_Inputs.ChannelFilterAlpha = 0.1;
                                break;
                            case MiscEnums.IFAutomationType.IFPathAndChannelFilter_FlattopAsNone:
                                // change the Channel Filter setting, don't change the IF Path
                                m_Inputs.ChannelFilterShape = ChannelFilterShapeEnum.None;
                                break;
                        }
                        break;
                }
            }
            m_Inputs.FilterShape = (RBWType)nval;
            return m_Inputs.FilterShape;
        }
        private object SetForceFrameTrigSync(object nval)
        {
            m_Inputs.ForceFrameTrigSync = (bool)nval;
            return m_Inputs.ForceFrameTrigSync;
        }
        private object SetFrameTriggerPeriod(object nval)
        {
            m_Inputs.FrameTriggerPeriod = (double)nval;
            return m_Inputs.FrameTriggerPeriod;
        }
        private object SetFrameTriggerSync(object nval)
        {
            // Frame trigger sync and its burst bandwidth are two variables that feed one request
            // field. Each setter combines its new value with the other's stored value and maps the
            // pair in CommonFrameTriggerSync.
            var frameTrigSync = (PhysicsEnums.PeriodTrigSyncSource)nval;
            var frameTrigSyncRfBurstBw = (RfBurstTriggerBandwidth)m_Variables["FrameTrigSyncRfBurstBandwidth"].Value;
            CommonFrameTriggerSync(frameTrigSync, frameTrigSyncRfBurstBw);
            return nval;
        }
        private object SetFrameTriggerSyncRfBurstBandwidth(object nval)
        {
            var frameTrigSyncRfBurstBw = (RfBurstTriggerBandwidth)nval;
            var frameTrigSync = (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            CommonFrameTriggerSync(frameTrigSync, frameTrigSyncRfBurstBw);
            return nval;
        }
        private void CommonFrameTriggerSync(PhysicsEnums.PeriodTrigSyncSource pts, RfBurstTriggerBandwidth bw)
        {
            // RFBurst becomes WBBurst when the burst bandwidth is Wideband, and RFBurst otherwise.
            // Every other listed source maps to the physics value of the same name, and an
            // unlisted source leaves the request unchanged.
            switch (pts)
            {
                case PhysicsEnums.PeriodTrigSyncSource.None:
                    m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.None;
                    break;
                case PhysicsEnums.PeriodTrigSyncSource.ExtRear:
                    m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.ExtRear;
                    break;
                case PhysicsEnums.PeriodTrigSyncSource.ExtFront:
                    m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.ExtFront;
                    break;
                case PhysicsEnums.PeriodTrigSyncSource.RFBurst:
                    if (bw == RfBurstTriggerBandwidth.Wideband)
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.WBBurst;
                    }
                    else
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.RFBurst;
                    }
                    break;
                case PhysicsEnums.PeriodTrigSyncSource.Pxi0:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi0;
                        break;
                    }
                case PhysicsEnums.PeriodTrigSyncSource.Pxi1:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi1;
                        break;
                    }
                case PhysicsEnums.PeriodTrigSyncSource.Pxi2:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi2;
                        break;
                    }
                case PhysicsEnums.PeriodTrigSyncSource.Pxi3:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi3;
                        break;
                    }
                case PhysicsEnums.PeriodTrigSyncSource.Pxi4:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi4;
                        break;
                    }
                case PhysicsEnums.PeriodTrigSyncSource.Pxi5:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi5;
                        break;
                    }
                case PhysicsEnums.PeriodTrigSyncSource.Pxi6:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi6;
                        break;
                    }
                case PhysicsEnums.PeriodTrigSyncSource.Pxi7:
                    {
                        m_Inputs.FrameTriggerSync = Agilent.Physics.PeriodTrigSyncSource.Pxi7;
                        break;
                    }                
            }
        }
        private object SetFrameTrigOffsetOnce(object nval)
        {
            m_Inputs.FrameTrigOffsetOnce = (double)nval;
            return m_Inputs.FrameTrigOffsetOnce;
        }
        private object SetIFBW(object nval)
        {
            // IFBW is stored first, then SelectIFTypeOnIFBW may change the IF type, the channel
            // filter bandwidth and ChannelFilterBandwidthRatio from the same bandwidth.
            m_Inputs.IFBW = (double)nval;
            SelectIFTypeOnIFBW((double)nval);
            return m_Inputs.IFBW;
        }
        private object SetIFGain(object nval)
        {
            // The requested gain passes through IoUtils.DetermineIfGain, so the request may hold a
            // different value from the one written.
            m_Inputs.IFGain = IoUtils.DetermineIfGain((double)nval);
            return m_Inputs.IFGain;
        }
        private object SetIFGainOffset(object nval)
        {
            m_Inputs.IFGainOffset = (int)nval;
            return m_Inputs.IFGainOffset;
        }
        private object SetIFType(object nval)
        {
            // IF type is taken from the user only when IF automation is None. Otherwise
            // SelectIFTypeOnIFBW chooses it from the IF bandwidth.
            if (IFAutomation == (int)MiscEnums.IFAutomationType.None)
            {
                m_Inputs.IFType = (Agilent.Physics.IFTypes)nval;
            }
            return m_Inputs.IFType;
        }
        private object SetIFTypeAutomation(object nval)
        {
            // Turning on any IF automation forces ArbitrarySampleRate true in the request. Because
            // of the OR, setting automation back to None does not clear it.
            var ifAutomation = (MiscEnums.IFAutomationType)nval;
            m_Inputs.ArbitrarySampleRate |= ifAutomation != MiscEnums.IFAutomationType.None;
            return nval;
        }
        private object SetLOMode(object nval)
        {
            // The MAC LO mode is resolved through Utilities.GetLoMode with the platform database
            // before conversion. Execute writes LOMode again in ApplySAInputOutputEnforceSettings,
            // either converting LOMode directly or using the service LO mode.
            var loMode = Utilities.GetLoMode((PhysicsEnums.LOMode)nval, 0.0, 0.0, 0.0, AcquisitionTech.Spectrum,
                PlatformDatabase, false);
            m_Inputs.LOMode = MacEnumConverter.ToPhysicsEnum(loMode);
            return m_Inputs.LOMode;
        }
        private object SetLowNoiseTuning(object nval)
        {
            m_Inputs.YtfLowNoise = (bool)nval;
            return m_Inputs.YtfLowNoise;
        }
        private object SetLowBandSwitchBypass(object nval)
        {
            m_Inputs.LowBandSwitchBypass = (bool)nval;
            return nval;
        }
        private object SetFeGain(object nval)
        {
            m_Inputs.AutoFeGain = (double)nval;
            return m_Inputs.AutoFeGain;
        }
        private object SetFeGainMode(object nval)
        {
            // Applied only when IoUtils reports that auto front-end gain is available. Auto and On
            // both enable it, and Off disables it. The incoming value is returned in every case.
            if (IoUtils.AutoFeGainAvailable())
            {
                switch ((ManualAutoOff)nval)
                {
                    case ManualAutoOff.Auto:
                        {
                            m_Inputs.AutoFeGainMode = true;
                            break;
                        }
                    case ManualAutoOff.On:
                        {
                            m_Inputs.AutoFeGainMode = true;
                            break;
                        }
                    case ManualAutoOff.Off:
                        {
                            m_Inputs.AutoFeGainMode = false;
                            break;
                        }
                }
            }

            return nval;
        }

        /// <summary>
        /// Called by Setup and PreviewSettings after the I/O settings are applied, so
        /// m_Inputs.SignalInput is current. Without power ranging nothing changes, and with no
        /// range object the front-end setup is cleared. Otherwise a setup is computed from the
        /// first entry of each range array plus the software amplitude correction, and the computed
        /// noise floor is published.
        /// </summary>
        public void SetupRFInputPowerRange()
        {
            if (IoUtils.RFInputPowerRangingAvailable)
            {
                if (RFInputPowerRange == null)
                {
                    m_Inputs.FrontEndSetup = null;
                }
                else
                {
                    // Starting value for the out parameter, matching the NoiseFloor default in
                    // AddParameters.
                    var noiseFloor = -151.0;

                    m_Inputs.FrontEndSetup = RFInputPowerRangeUtils.CalcFrontEndSetup(out noiseFloor,
                        RFInputPowerRange.CenterFrequency[0],
                        RFInputPowerRange.PeakPower[0],
                        RFInputPowerRange.PeakToAveragePowerRatio[0],
                        RFInputPowerRange.MixerLevelOffset[0],
                        RFInputPowerRange.RangingMode[0],
                        m_Inputs.SignalInput,
                        RFInputPowerRange.FeGain[0],
                        ApplyAmplitudeCorrectionWithoutHwSupport(), AmpcorIDs);

                    NoiseFloor = noiseFloor;
                }
            }
        }

        private object SetMechAttenuation(object nval)
        {
            // The attenuation is always stored. Where a single limited attenuator exists, the
            // front-end setup is also rebuilt from it. When power ranging is available,
            // SetupRFInputPowerRange runs later in Setup and overwrites FrontEndSetup.
            var mechAtten = (double) nval;
            m_Inputs.MechAttenuation = mechAtten;
            if (IoUtils.SingleLimitedAttenIsAvailable)
            {
                var finalMechAtten = AttenuationMappingUtils.CalcFrontEndSetup(mechAtten);
                m_Inputs.FrontEndSetup = finalMechAtten;
            }

            return mechAtten;
        }

        private object SetMechAttBypass(object nval)
        {
            m_Inputs.MechanicalAttenuatorBypass = (bool)nval;
            return nval;
        }
        private object SetSecondInputAttenuation(object nval)
        {
            var atten = (double)nval;
            // The second input's attenuation reaches the request only while the RF input uses port
            // RF2. The value is returned either way, so it is kept for later.
            if (m_IoSettings.RFSignalInput == RFSignalInput.RF && m_IoSettings.RFInputPort == RfInputPort.RF2)
            {
                m_Inputs.SecondInputAttenuation = atten;
            }
            return atten;
        }
        private object SetPreAmpMode(object nval)
        {
            m_Inputs.PreAmpMode = (Agilent.Physics.PreAmpMode)nval;
            return m_Inputs.PreAmpMode;
        }
        private object SetPreFilterBW(object nval)
        {
            m_Inputs.PreFilterBW = (double)nval;
            return m_Inputs.PreFilterBW;
        }
        private object SetPreFilterEnable(object nval)
        {
            m_Inputs.PreFilterEnable = (Agilent.SAPhysics.IQPairs.PreFilterEnable)nval;
            return m_Inputs.PreFilterEnable;
        }
        private object SetPreSelectorOffset(object nval)
        {
            m_Inputs.PreSelectorOffset = (double)nval;
            return m_Inputs.PreSelectorOffset;
        }
        private object SetRecycleData(object nval)
        {
            // High and any unlisted level both map to High.
            switch ((PhysicsEnums.OffLowMedHigh)nval)
            {
                case PhysicsEnums.OffLowMedHigh.Off:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Off;
                    break;
                case PhysicsEnums.OffLowMedHigh.Low:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Low;
                    break;
                case PhysicsEnums.OffLowMedHigh.Med:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Medium;
                    break;
                case PhysicsEnums.OffLowMedHigh.High:
                default:
                    m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.High;
                    break;
            }
            return nval;
        }
        private object SetRFGain(object nval)
        {
            m_Inputs.RFGain = (double)nval;
            return m_Inputs.RFGain;
        }
        private object SetSampleTime(object nval)
        {
            m_Inputs.SampleTime = (double)nval;
            return m_Inputs.SampleTime;
        }
        private object SetTimeCorrections(object nval)
        {
            m_Inputs.TimeCorrections = (Agilent.Physics.OnOff)nval;
            return m_Inputs.TimeCorrections;
        }
        private object SetTriggerDelay(object nval)
        {
            // Delay, holdoff, holdoff type and slope feed one calculation. Each of their setters
            // takes its new value, reads the other three from the stored variables and recomputes
            // every trigger output together.
            var holdoff = (double)m_Variables["TriggerHoldoff"].Value;
            var type = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            var slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            var delay = (double)nval;
            SetTriggerHoldoffValues(holdoff, type, slope, delay);
            return delay;
        }
        private object SetTriggerDelayPoints(object nval)
        {
            m_Inputs.TriggerDelayPoints = (int)nval;
            return m_Inputs.TriggerDelayPoints;
        }
        private object SetTriggerHoldoff(object nval)
        {
            var holdoff = (double)nval;
            var type = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            var slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            var delay = (double)m_Variables["TriggerDelay"].Value;
            SetTriggerHoldoffValues(holdoff, type, slope, delay);
            return holdoff;
        }
        private object SetTriggerHoldoffType(object nval)
        {
            var holdoff = (double)m_Variables["TriggerHoldoff"].Value;
            var type = (TriggerHoldoffType)nval;
            var slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            var delay = (double)m_Variables["TriggerDelay"].Value;
            SetTriggerHoldoffValues(holdoff, type, slope, delay);
            return type;
        }
        /// <summary>
        /// Recomputes the trigger outputs from stored variables only. It runs through
        /// OnChangeRfBurstTriggerBandwidth once a new bandwidth is stored.
        /// </summary>
        private void UpdateTriggerHoldoffValues()
        {
            var holdoff = (double)m_Variables["TriggerHoldoff"].Value;
            var type = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            var delay = (double)m_Variables["TriggerDelay"].Value;
            var slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            SetTriggerHoldoffValues(holdoff, type, slope, delay);
        }
        private void SetTriggerHoldoffValues(double holdoff, TriggerHoldoffType type, PhysicsEnums.TriggerSlope slope, double delay)
        {
            // The trigger source comes from the stored variable here. SetTriggerSource calls
            // SetTriggerHoldoffParams directly with its incoming value instead.
            var triggerSource = (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
            SetTriggerHoldoffParams(holdoff, type, slope, delay, triggerSource);
        }
        /// <summary>
        /// Turns the user holdoff into glitch masks and a delay adjustment, then writes delay,
        /// holdoff and the four masks to the request. Pre- and post-trigger holdoff never reach the
        /// request as holdoff: they become the high or low mask, and the holdoff sent is zero.
        /// </summary>
        private void SetTriggerHoldoffParams(double holdoff, TriggerHoldoffType type, PhysicsEnums.TriggerSlope slope, double delay, PhysicsEnums.TriggerSource triggerSource)
        {
            var bw = (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value;
            var pts = (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            var forceFrameTrigSync = (bool)m_Variables["ForceFrameTrigSync"].Value;
            var glitchMaskHigh = 0.0;
            var glitchMaskLow = 0.0;
            var frameTrigSyncGlitchMaskHigh = 0.0;
            var frameTrigSyncGlitchMaskLow = 0.0;

            // for wideband bursts, we use fixed values for the glitch masks
            if (triggerSource == PhysicsEnums.TriggerSource.RFBurst && bw == RfBurstTriggerBandwidth.Wideband)
            {
                glitchMaskHigh = 200E-9;
                glitchMaskLow = 200E-9;
                if (forceFrameTrigSync)
                {
                    frameTrigSyncGlitchMaskHigh = 200E-9;
                    frameTrigSyncGlitchMaskLow = 200E-9;
                }
            }
            else if (triggerSource == PhysicsEnums.TriggerSource.Period || triggerSource == PhysicsEnums.TriggerSource.Frame)
            {
                if (bw == RfBurstTriggerBandwidth.Wideband && (pts == PhysicsEnums.PeriodTrigSyncSource.RFBurst || pts == PhysicsEnums.PeriodTrigSyncSource.WBBurst))
                {
                    frameTrigSyncGlitchMaskHigh = 200E-9;
                    frameTrigSyncGlitchMaskLow = 200E-9;
                }
            }

            switch (type)
            {
                // Pre-trigger holdoff widens the high masks to at least the holdoff, and with a
                // positive slope the delay is shortened by the relevant high mask. Example:
                // wideband RF burst, holdoff 1e-6 s, delay 0 and positive slope give
                // glitchMaskHigh 1e-6, holdoff 0 and delay -1e-6.
                case TriggerHoldoffType.PreTrigger:
                    glitchMaskHigh = Math.Max(glitchMaskHigh, holdoff);
                    frameTrigSyncGlitchMaskHigh = Math.Max(frameTrigSyncGlitchMaskHigh, holdoff);

                    holdoff = 0.0;
                    if (slope == (int)PhysicsEnums.TriggerSlope.Positive)
                    {
                        if ((triggerSource == PhysicsEnums.TriggerSource.Period || triggerSource == PhysicsEnums.TriggerSource.Frame))
                        {
                            delay -= frameTrigSyncGlitchMaskHigh;
                        }
                        else
                        {
                            delay -= glitchMaskHigh;
                        }
                    }
                    break;
                // Post-trigger is the mirror case, using the low masks and a negative slope.
                // Example: a frame trigger synced to an RF burst at wideband bandwidth, holdoff
                // 50e-9 and negative slope give frameTrigSyncGlitchMaskLow max(200e-9, 50e-9) =
                // 200e-9 and glitchMaskLow 50e-9, and the delay drops by 200e-9.
                case TriggerHoldoffType.PostTrigger:
                    glitchMaskLow = Math.Max(glitchMaskLow, holdoff);
                    frameTrigSyncGlitchMaskLow = Math.Max(frameTrigSyncGlitchMaskLow, holdoff);

                    holdoff = 0.0;
                    if (slope == PhysicsEnums.TriggerSlope.Negative)
                    {
                        if ((triggerSource == PhysicsEnums.TriggerSource.Period || triggerSource == PhysicsEnums.TriggerSource.Frame))
                        {
                            delay -= frameTrigSyncGlitchMaskLow;
                        }
                        else
                        {
                            delay -= glitchMaskLow;
                        }
                    }
                    break;
                // Delay type leaves the holdoff and delay as given.
                case TriggerHoldoffType.Delay:
                    break;
            }

            // Glitch Mask High is only for triggers that have been Pre-Canceled
            // so, I'm making sure that we elect the extended glitch masks
            // only if the setup is appropriate.
            // Glitch Mask Lo is for Post-Cancel setups only.
            switch(triggerSource)
            {
                // Covers free, external, internal and PXI sources, plus frame or period triggers
                // synced to an external or PXI line. For these, every mask is zeroed unless the
                // holdoff type is pre- or post-trigger. Other sources, including RF burst and
                // frame or period sync from None or a burst, keep their masks.
                case PhysicsEnums.TriggerSource.Free:
                case PhysicsEnums.TriggerSource.ExtFront:
                case PhysicsEnums.TriggerSource.ExtRear:
                case PhysicsEnums.TriggerSource.Internal:
                case PhysicsEnums.TriggerSource.Pxi0:
                case PhysicsEnums.TriggerSource.Pxi1:
                case PhysicsEnums.TriggerSource.Pxi2:
                case PhysicsEnums.TriggerSource.Pxi3:
                case PhysicsEnums.TriggerSource.Pxi4:
                case PhysicsEnums.TriggerSource.Pxi5:
                case PhysicsEnums.TriggerSource.Pxi6:
                case PhysicsEnums.TriggerSource.Pxi7:
                case PhysicsEnums.TriggerSource.Frame when (pts == PhysicsEnums.PeriodTrigSyncSource.ExtFront || pts == PhysicsEnums.PeriodTrigSyncSource.ExtRear || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi0 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi1 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi2 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi3 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi4 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi5 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi6 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi7):
                case PhysicsEnums.TriggerSource.Period when (pts == PhysicsEnums.PeriodTrigSyncSource.ExtFront || pts == PhysicsEnums.PeriodTrigSyncSource.ExtRear || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi0 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi1 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi2 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi3 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi4 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi5 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi6 || pts == PhysicsEnums.PeriodTrigSyncSource.Pxi7):
                    if (type != TriggerHoldoffType.PreTrigger && type != TriggerHoldoffType.PostTrigger)
                    {
                        glitchMaskHigh = 0.0;
                        glitchMaskLow = 0.0;
                        frameTrigSyncGlitchMaskHigh = 0.0;
                        frameTrigSyncGlitchMaskLow = 0.0;
                    }
                    break;
                default:
                    break;
            }
            
            // All six outputs come from this one calculation and replace any masks written earlier
            // by SetTriggerGlitchMaskHi or SetTriggerGlitchMaskLo.
            m_Inputs.TriggerDelay = delay;
            m_Inputs.TriggerHoldoff = holdoff;
            m_Inputs.TriggerGlitchMaskHigh = glitchMaskHigh;
            m_Inputs.TriggerGlitchMaskLow = glitchMaskLow;
            m_Inputs.FrameTrigSyncGlitchMaskHigh = frameTrigSyncGlitchMaskHigh;
            m_Inputs.FrameTrigSyncGlitchMaskLow = frameTrigSyncGlitchMaskLow;            
        }
        
        private object SetTriggerLevel(object nval)
        {
            m_Inputs.TriggerLevel = (double)nval;
            return m_Inputs.TriggerLevel;
        }
        private object SetTriggerSlope(object nval)
        {
            // The holdoff outputs are recomputed with the new slope before the slope is mapped.
            // Slopes other than Positive and Negative leave the request's slope unchanged.
            var slope = (PhysicsEnums.TriggerSlope)nval;
            var holdoff = (double)m_Variables["TriggerHoldoff"].Value;
            var holdoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            var delay = (double)m_Variables["TriggerDelay"].Value;
            SetTriggerHoldoffValues(holdoff, holdoffType, slope, delay);
            if (slope == PhysicsEnums.TriggerSlope.Positive)
            {
                m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Rising;
            }
            else if (slope == PhysicsEnums.TriggerSlope.Negative)
            {
                m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Falling;
            }
            return nval;
        }
        private object SetTriggerSource(object nval)
        {
            // A user RF burst source is sent as WBBurst when the wideband burst bandwidth is
            // selected. The holdoff mask logic below gets the user's source.
            var triggerSource = (Agilent.Physics.TriggerSource)nval;
            if (triggerSource == Agilent.Physics.TriggerSource.RFBurst && RfBurstTriggerBandwidth == RfBurstTriggerBandwidth.Wideband)
            {
                triggerSource = Agilent.Physics.TriggerSource.WBBurst;
            }
            
            // With a narrowband IF, a WBIFMagnitude source is sent as IFMagnitude.
            if (m_Inputs.IFType == Agilent.Physics.IFTypes.Narrowband && triggerSource == Agilent.Physics.TriggerSource.WBIFMagnitude)
            {
                triggerSource = Agilent.Physics.TriggerSource.IFMagnitude;
            }

            m_Inputs.TriggerSource = triggerSource;
            var holdoff = (double)m_Variables["TriggerHoldoff"].Value;
            var holdoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            var delay = (double)m_Variables["TriggerDelay"].Value;
            var slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            SetTriggerHoldoffParams(holdoff, holdoffType, slope, delay, (PhysicsEnums.TriggerSource)(Agilent.Physics.TriggerSource)nval);
            return nval;
        }
        private object SetRfBurstTriggerBandwidth(object nval)
        {
            var bw = (RfBurstTriggerBandwidth)nval;
            // Switches only between RFBurst and WBBurst, and only when the request already holds
            // one of them. Other sources are left alone.
            if (m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.RFBurst && bw == RfBurstTriggerBandwidth.Wideband)
            {
                m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.WBBurst;
            }
            if (m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.WBBurst && bw == RfBurstTriggerBandwidth.Narrowband)
            {
                m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.RFBurst;
            }
            // The 200 ns wideband masks depend on the bandwidth, so the holdoff outputs are
            // rebuilt by OnChangeRfBurstTriggerBandwidth once the new value is stored.
            return nval;
        }
        private void OnChangeRfBurstTriggerBandwidth(object sender, EventArgs e)
        {
            UpdateTriggerHoldoffValues();
        }
        private  object SetRfBurstTriggerLevelType(object nval)
        {
            var level = (RfBurstTriggerLevelType)nval;
            // The level type is sent as a flag that is true only for Relative.
            m_Inputs.RelativeWBBurstTrigger = level == RfBurstTriggerLevelType.Relative;
            return nval;
        }
        private object SetTriggerGlitchMaskHi(object nval)
        {
            // Explicit glitch masks are applied only while UseTriggerGlitchMask is set. Any later
            // trigger holdoff recalculation replaces them.
            if (UseTriggerGlitchMask)
            {
                var glitchMaskHi = (double)nval;
                m_Inputs.TriggerGlitchMaskHigh = glitchMaskHi;
            }
            return nval;
        }
        private object SetTriggerGlitchMaskLo(object nval)
        {
            if (UseTriggerGlitchMask)
            {
                var glitchMaskLo = (double)nval;
                m_Inputs.TriggerGlitchMaskLow = glitchMaskLo;
            }
            return nval;
        }
        private object SetTriggerTimeout(object nval)
        {
            var timeout = (double)nval;
            // The auto trigger time reaches the request only while AutoTrigger is on. Otherwise it
            // is only stored, for SetAutoTrigger to use later.
            if ((bool)m_Variables["AutoTrigger"].Value == true)
            {
                m_Inputs.TriggerTimeout = (double)nval;
            }
            return timeout;
        }
        private object SetAutoTrigger(object nval)
        {
            var auto = (bool)nval;
            // Turning auto trigger on copies the stored AutoTriggerTime into the request, and
            // turning it off sends a timeout of 0.
            if (auto == true)
            {
                m_Inputs.TriggerTimeout = (double)m_Variables["AutoTriggerTime"].Value;
            }
            else
            {
                m_Inputs.TriggerTimeout = 0.0;
            }
            return auto;
        }
        private object SetFrequencyMaskTriggerSetup(object nval)
        {
            m_Inputs.FrequencyMaskTriggerSetup = (FrequencyMaskTriggerSetup)nval;
            return m_Inputs.FrequencyMaskTriggerSetup;
        }
        private object SetTriggerTimeQualificationCriterion(object nval)
        {
            m_Inputs.TriggerTimeQualificationCriterion = (TriggerTimeQualificationCriteria)nval;
            return m_Inputs.TriggerTimeQualificationCriterion;
        }
        private object SetTriggerTimeQualifyDuration1(object nval)
        {
            m_Inputs.TriggerTimeQualifyDuration1 = (double)nval;
            return m_Inputs.TriggerTimeQualifyDuration1;
        }
        private object SetTriggerTimeQualifyDuration2(object nval)
        {
            m_Inputs.TriggerTimeQualifyDuration2 = (double)nval;
            return m_Inputs.TriggerTimeQualifyDuration2;
        }
        private object SetUsePreSelector(object nval)
        {
            m_Inputs.UsePreSelector = (bool)nval;
            return m_Inputs.UsePreSelector;
        }
        private object SetVideoDecimation(object nval)
        {
            m_Inputs.VideoDecimation = (int)nval;
            return m_Inputs.VideoDecimation;
        }
        private object SetVideoDecimationMode(object nval)
        {
            m_Inputs.VideoDecimationMode = (Agilent.Physics.AutoManual)nval;
            return m_Inputs.VideoDecimationMode;
        }
        private object SetHWAccListIqConfig(object nval)
        {
            // Null clears the request's list to an empty array and returns null as the stored
            // value.
            if (nval == null)
            {
                m_Inputs.HWAccListIQConfig = new HWAccListIQInfo[0];
                return null;
            }

            var unpackedNewValues = (ListIqInfo[]) nval;

            // A new array is allocated only when the count changes. With the same count, the
            // request's existing array is overwritten in place.
            if (m_Inputs.HWAccListIQConfig.Length != unpackedNewValues.Length)
            {
                m_Inputs.HWAccListIQConfig = new HWAccListIQInfo[unpackedNewValues.Length];
            }

            try
            {
                for (int i = 0; i < unpackedNewValues.Length; i++)
                {
                    m_Inputs.HWAccListIQConfig[i] = unpackedNewValues[i].ListInfo;
                }
            }
            catch (Exception e)
            {
                // The failure is traced and rethrown. Entries before the failing index may already
                // have been replaced.
                Trace.WriteLine("IQAcqHandler.SetHWAccListIqConfig caught exception: " + e.Message);
                throw;
            }

            return nval;
        }
        /// <summary>
        /// Like the other gate setters, this maps enums one to one. A value with no case leaves the
        /// request field as it was.
        /// </summary>
        private object SetGateRecoveryMode(object nval)
        {
            var mode = (PhysicsEnums.AutoManual)nval;
            switch (mode)
            {
                case PhysicsEnums.AutoManual.Manual:
                    m_Inputs.GateRecoveryMode = Agilent.Physics.GateRecoveryMode.Manual;
                    break;
                case PhysicsEnums.AutoManual.Auto:
                    m_Inputs.GateRecoveryMode = Agilent.Physics.GateRecoveryMode.Auto;
                    break;
            }
            return nval;
        }
        private object SetGateMethod(object nval)
        {
            var method = (PhysicsEnums.PhysicsGateMethod)nval;
            switch (method)
            {
                case PhysicsEnums.PhysicsGateMethod.None:
                    m_Inputs.GateMethod = Agilent.Physics.GateMethod.None;
                    break;
                case PhysicsEnums.PhysicsGateMethod.LO:
                    m_Inputs.GateMethod = Agilent.Physics.GateMethod.LO;
                    break;
                case PhysicsEnums.PhysicsGateMethod.Video:
                    m_Inputs.GateMethod = Agilent.Physics.GateMethod.Video;
                    break;
            }
            return nval;
        }
        private object SetGateLevel(object nval)
        {
            m_Inputs.GateLevel = (double)nval;
            return m_Inputs.GateLevel;
        }

        private object SetGateControl(object nval)
        {
            var gateControl = (PhysicsEnums.GateControl)nval;
            switch (gateControl)
            {
                case PhysicsEnums.GateControl.Edge:
                    m_Inputs.GateType = Agilent.Physics.GateType.Edge;
                    break;
                case PhysicsEnums.GateControl.Level:
                    m_Inputs.GateType = Agilent.Physics.GateType.Level;
                    break;
            }

            return nval;
        }

        private object SetGatePolarity(object nval)
        {
            var polarity = (PhysicsEnums.GatePolarity)nval;
            switch (polarity)
            {
                case PhysicsEnums.GatePolarity.Positive:
                    m_Inputs.GateSlope = Agilent.Physics.GateSlope.Positive;
                    break;
                case PhysicsEnums.GatePolarity.Negative:
                    m_Inputs.GateSlope = Agilent.Physics.GateSlope.Negative;
                    break;
            }
            return nval;
        }

        private object SetGateDelay(object nval)
        {
            m_Inputs.GateDelay = (double)nval;
            return m_Inputs.GateDelay;
        }

        private object SetGateSource(object nval)
        {
            var source = (PhysicsEnums.GateSource)nval;
            switch (source)
            {
                case PhysicsEnums.GateSource.ExtFront:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.ExtFront;
                    break;
                case PhysicsEnums.GateSource.ExtRear:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.ExtRear;
                    break;
                case PhysicsEnums.GateSource.Line:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Line;
                    break;
                case PhysicsEnums.GateSource.Period:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Period;
                    break;
                case PhysicsEnums.GateSource.ProtEvt:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.EmproEvent;
                    break;
                case PhysicsEnums.GateSource.ProtChDetEvt:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.EmproChannelEvent;
                    break;
                case PhysicsEnums.GateSource.ProtFrameEvt:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.EmproFrameEvent;
                    break;
                case PhysicsEnums.GateSource.RFBurst:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.RFBurst;
                    break;
                case PhysicsEnums.GateSource.Video:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Video;
                    break;
                case PhysicsEnums.GateSource.Free:
                    // The MAC Free gate source maps to the physics Internal source.
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Internal;
                    break;
                case PhysicsEnums.GateSource.Pxi0:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi0;
                    break;
                case PhysicsEnums.GateSource.Pxi1:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi1;
                    break;
                case PhysicsEnums.GateSource.Pxi2:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi2;
                    break;
                case PhysicsEnums.GateSource.Pxi3:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi3;
                    break;
                case PhysicsEnums.GateSource.Pxi4:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi4;
                    break;
                case PhysicsEnums.GateSource.Pxi5:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi5;
                    break;
                case PhysicsEnums.GateSource.Pxi6:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi6;
                    break;
                case PhysicsEnums.GateSource.Pxi7:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Pxi7;
                    break;
            }
            return nval;
        }

        private object SetGateDuration(object nval)
        {
            m_Inputs.GateDuration = (double)nval;
            return m_Inputs.GateDuration;
        }
        private object SetResourceLock(object nval)
        {
            // The lock is only kept here. It is resolved and sent with the I/O settings and with
            // the capture-playback requests.
            m_ResourceHandle = (Guid)nval;
            return nval;
        }
        private void OnChangePipelinedAcqEnabled(object sender, EventArgs e)
        {
            // Runs after the variable changes and pushes the flag straight to the buffer. Execute
            // sets the buffer flag again: false for fast capture, or this variable's value
            // otherwise.
            m_AcqBuffer.PipelinedAcqEnabled = (bool)((ValObject)sender).Value;
        }
        private object SetRFPreselBandLock(object nval)
        {
            m_Inputs.RFPresel_BandLock = PhysicsTypeRules.ToPhysics((RFPreselBandLock)nval);
            return m_Inputs.RFPresel_BandLock;
        }
        private object SetRFPreselCalPath(object nval)
        {
            m_Inputs.RFPresel_CalPath = PhysicsTypeRules.ToPhysics((RfPreselCalibratorType)nval);
            return m_Inputs.RFPresel_CalPath;
        }
        private object SetRFPreselDDSFrequency(object nval)
        {
            m_Inputs.RFPresel_DDSFrequency = (double)nval;
            return m_Inputs.RFPresel_DDSFrequency;
        }
        private object SetRFPreselTuningFrequency(object nval)
        {
            m_Inputs.RFPresel_FilterTuningFrequency = (double)nval;
            return m_Inputs.RFPresel_FilterTuningFrequency;
        }
        private object SetExtRefLockBwType(object nval)
        {
            // UseSystemSetting leaves the request unchanged. ApplySAInputOutputSettings then fills
            // it from the system's lock bandwidth.
            if (!nval.Equals(PhysicsEnums.ExtRefLockBwType.UseSystemSetting))
                m_Inputs.ExternalReferenceLockBWType = MacEnumConverter.ToPhysicsEnum((PhysicsEnums.ExtRefLockBwType)nval);
            return nval;
        }
        private object SetFastCaptureActivated(object nval)
        {
            // DeepCapture is the flag CheckRequest and OnAcqCompleted test to skip the normal
            // limits and data publishing.
            m_Inputs.DeepCapture = (bool)nval;
            return m_Inputs.DeepCapture;
        }
        private object SetSegmentedCaptureActivated(object nval)
        {
            m_Inputs.SegmentedCapture = (bool)nval;
            return m_Inputs.SegmentedCapture;
        }
        private object SetSignalPathOptimizationMode(object nval)
        {
            var mode = (PhysicsEnums.SignalPathOptimizationMode) nval;
            switch (mode)
            {
                case PhysicsEnums.SignalPathOptimizationMode.Auto:
                {
                    m_Inputs.SignalPathOptimization = Agilent.Physics.SignalPathOptimizationMode.Auto;
                    break;
                }
                case PhysicsEnums.SignalPathOptimizationMode.Normal:
                {
                    m_Inputs.SignalPathOptimization = Agilent.Physics.SignalPathOptimizationMode.Normal;
                    break;
                }
                case PhysicsEnums.SignalPathOptimizationMode.ImageProtect:
                {
                    m_Inputs.SignalPathOptimization = Agilent.Physics.SignalPathOptimizationMode.ImageProtectionMode;
                    break;
                }
                case PhysicsEnums.SignalPathOptimizationMode.PhaseNoise:
                {
                    m_Inputs.SignalPathOptimization = Agilent.Physics.SignalPathOptimizationMode.PhaseNoiseMode;
                    break;
                }
                case PhysicsEnums.SignalPathOptimizationMode.PAvT:
                {
                    m_Inputs.SignalPathOptimization = Agilent.Physics.SignalPathOptimizationMode.PAvTMode;
                    break;
                }
                default:
                {
                    // An unsupported mode only raises a debug assertion and leaves the request's
                    // optimization mode unchanged.
                    AssertUtil.DebugAssert("IQAcqHandler.SetSignalPathOptimizationMode", false, mode.ToString() + " is not supported.");
                    break;
                }
            }
            return nval;
        }

        #endregion

        #region ----- Construction/Destruction -----

        /// <summary>
        ///		Creates a new instance of IQAcqHandler
        /// </summary>
        public IQAcqHandler() : this("localhost")
        {
        }

        /// <summary>
        /// Order matters here. m_IoSettings is built on m_Variables first, then GetPhysicsInterface
        /// creates the request, buffer and hardware handler that AddParameters reads its defaults
        /// from. Relations are attached only after every variable exists, so the defaults added
        /// before that pass through no setter.
        /// </summary>
        public IQAcqHandler(string hostName)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "IQAcqHandler(" + hostName + ")", "IQAcqHandler");

            // Registers this assembly's physics error descriptions, keyed by its version, in the
            // shared errors-and-warnings table.
            Assembly asm = Assembly.GetExecutingAssembly();
            PhysicsErrorInfo pecNpAq = new PhysicsErrorInfo(asm.GetName().Version);
            ErrorsAndWarningsTable eawTable = ErrorsAndWarningsTable.GetInstance();
            eawTable.AddItemsToReferenceTable(pecNpAq, Category.Physics);

            m_IoSettings = new SAInputOutputProperties(m_Variables, "IQAcq");
            GetPhysicsInterface(hostName);

            AddParameters();
            ConstructRelations();

            // Set after ConstructRelations, so the value also goes through SetUsePreSelector into
            // the request.
            this.UsePreSelector = true;
        }
        /// <summary>
        /// Should never be called: All variables are constructed in AddParameters().
        /// </summary>
        protected override void ConstructVariables()
        { }

        /// <summary>
        /// Creates every variable, mostly seeded from the request's current values, so the
        /// variables and the request start in agreement. Some defaults are chosen here instead,
        /// such as IF automation None, holdoff type Delay, narrowband burst bandwidth, segment
        /// settings and an empty list configuration. Result entries start as null or fixed
        /// placeholders until a preview or an acquisition fills them.
        /// </summary>
        private void AddParameters()
        {
            m_Variables.Add("AcquisitionPoints", m_Inputs.AcquisitionPoints);
            m_Variables.Add("AcquisitionTime", m_Inputs.AcquisitionTime);
            m_Variables.Add("ADCDirect", m_Inputs.ADCDirect);
            m_Variables.Add("ADCDither", m_Inputs.ADCDither);
            m_Variables.Add("LoDither", m_Inputs.LoDithering);
            m_Variables.Add("LoMixingMode", m_Inputs.ImageShiftType);
            // This default comes from the hardware handler, not from the request.
            m_Variables.Add("ArbitrarySampleRate", m_hwDataHandler.IsArbitrarySampleRateEnabled());
            m_Variables.Add("AutoAttenuator", m_Inputs.AutoAttenuator);
            m_Variables.Add("CenterFrequency", m_Inputs.CenterFrequency);
            m_Variables.Add("ChannelFilterAlpha", m_Inputs.ChannelFilterAlpha);
            m_Variables.Add("ChannelFilterBandwidth", m_Inputs.ChannelFilterBandwidth);
            m_Variables.Add("ChannelFilterBandwidthRatio", 1.0);
            m_Variables.Add("ChannelFilterShape", m_Inputs.ChannelFilterShape);
            m_Variables.Add("ChannelFilterMode", m_Inputs.ChannelFilterMode);
            m_Variables.Add("ChannelFilterDelay", 0.0);
            m_Variables.Add("ChannelFilterTapCount", 256);
            m_Variables.Add("ChannelFilterTaps", new Double[1]);
            m_Variables.Add("DataFormat", m_Inputs.DataFormat);
            m_Variables.Add("DataSourceLocation", m_Inputs.DataSourceLocation);
            m_Variables.Add("DataSourceLocationType", m_Inputs.DataSourceLocationType);
            m_Variables.Add("DataSourceSimulationType", m_Inputs.DataSourceSimulationType);
            m_Variables.Add("ElecAttBypass", m_Inputs.ElecAttBypass);
            m_Variables.Add("ElecAttenuation", m_Inputs.ElecAttenuation);
            m_Variables.Add("ExternalAtten", m_Inputs.ExternalAtten);
            m_Variables.Add("ExtendIfFlatness", m_Inputs.ExtendIfFlatness);
            m_Variables.Add("FilterShape", m_Inputs.FilterShape);
            m_Variables.Add("ForceFrameTrigSync", m_Inputs.ForceFrameTrigSync);
            m_Variables.Add("FrameTriggerPeriod", m_Inputs.FrameTriggerPeriod);
            m_Variables.Add("FrameTriggerSync", m_Inputs.FrameTriggerSync);
            m_Variables.Add("FrameTrigSyncRfBurstBandwidth", RfBurstTriggerBandwidth.Narrowband);
            m_Variables.Add("FrameTrigOffsetOnce", m_Inputs.FrameTrigOffsetOnce);
            m_Variables.Add("FrequencyMaskTriggerSetup", m_Inputs.FrequencyMaskTriggerSetup);
            m_Variables.Add("TriggerTimeQualificationCriterion", m_Inputs.TriggerTimeQualificationCriterion);
            m_Variables.Add("TriggerTimeQualifyDuration1", m_Inputs.TriggerTimeQualifyDuration1);
            m_Variables.Add("TriggerTimeQualifyDuration2", m_Inputs.TriggerTimeQualifyDuration2);
            m_Variables.Add("AccumulationMode", m_Inputs.AccumulationMode);
            m_Variables.Add("AccumulationCount", m_Inputs.AccumulationCount);
            m_Variables.Add("AccumulationPeriod", m_Inputs.AccumulationPeriod);
            m_Variables.Add("IFBW", m_Inputs.IFBW);
            m_Variables.Add("IFGain", m_Inputs.IFGain);
            m_Variables.Add("IFGainOffset", m_Inputs.IFGainOffset);
            m_Variables.Add("IFType", m_Inputs.IFType);
            m_Variables.Add("IFTypeAuto", MiscEnums.IFAutomationType.None);
            m_Variables.Add("IFPathSelectionScheme", MiscEnums.IFPathSelectionScheme.B);
            m_Variables.Add("LOMode", m_Inputs.LOMode);
            m_Variables.Add("LowBandSwitchBypass", m_Inputs.LowBandSwitchBypass);
            m_Variables.Add("LowNoiseTuning", m_Inputs.YtfLowNoise);
            m_Variables.Add("FrontEndGain", m_Inputs.AutoFeGain);
            m_Variables.Add("FrontEndGainMode", ManualAutoOff.Off);
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange());
            m_Variables.Add("MechAttenuation", m_Inputs.MechAttenuation);
            m_Variables.Add("MechAttenBypass", false);
            m_Variables.Add("SecondInputAttenuation", m_Inputs.SecondInputAttenuation);
            m_Variables.Add("PreAmpMode", m_Inputs.PreAmpMode);
            m_Variables.Add("PreFilterBW", m_Inputs.PreFilterBW);
            m_Variables.Add("PreFilterEnable", m_Inputs.PreFilterEnable);
            m_Variables.Add("PreSelectorOffset", m_Inputs.PreSelectorOffset);
            m_Variables.Add("RecycleData", m_Inputs.RecycleData);
            m_Variables.Add("RFGain", m_Inputs.RFGain);
            m_Variables.Add("SampleTime", m_Inputs.SampleTime);
            m_Variables.Add("TimeCorrections", m_Inputs.TimeCorrections);
            m_Variables.Add("TriggerDelay", m_Inputs.TriggerDelay);
            m_Variables.Add("TriggerDelayState", true);
            m_Variables.Add("TriggerDelayPoints", m_Inputs.TriggerDelayPoints);
            m_Variables.Add("TriggerHoldoff", m_Inputs.TriggerHoldoff);
            m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.Delay);
            m_Variables.Add("TriggerLevel", m_Inputs.TriggerLevel);
            m_Variables.Add("TriggerSlope", m_Inputs.TriggerSlope);
            m_Variables.Add("TriggerSource", m_Inputs.TriggerSource);
            m_Variables.Add("RfBurstTriggerBandwidth", RfBurstTriggerBandwidth.Narrowband);
            m_Variables.Add("RfBurstTriggerLevelType", RfBurstTriggerLevelType.Absolute);
            m_Variables.Add("UseTriggerGlitchMask", false);
            m_Variables.Add("TriggerGlitchMaskHi", 0.0);
            m_Variables.Add("TriggerGlitchMaskLo", 0.0);
            m_Variables.Add("AutoTriggerTime", m_Inputs.TriggerTimeout);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("TriggerTimeout", 0.0);
            m_Variables.Add("UsePreSelector", m_Inputs.UsePreSelector);
            m_Variables.Add("VideoDecimation", m_Inputs.VideoDecimation);
            m_Variables.Add("VideoDecimationMode", m_Inputs.VideoDecimationMode);
            m_Variables.Add("HWAccListIqConfig", new ListIqInfo[0]);
            m_Variables.Add("GateRecoveryMode", PhysicsEnums.AutoManual.Auto);
            m_Variables.Add("GateMethod", m_Inputs.GateMethod);
            m_Variables.Add("GateLevel", m_Inputs.GateLevel);
            m_Variables.Add("GateControl", m_Inputs.GateType);
            m_Variables.Add("GatePolarity", m_Inputs.GateSlope);
            m_Variables.Add("GateDelay", m_Inputs.GateDelay);
            m_Variables.Add("GateSource", m_Inputs.GateSource);
            m_Variables.Add("GateDuration", m_Inputs.GateDuration);
            m_Variables.Add("ResourceLock", Guid.Empty);
            m_Variables.Add("PipelinedAcqEnabled", m_AcqBuffer.PipelinedAcqEnabled);
            m_Variables.Add("RFPreselBandLock", m_Inputs.RFPresel_BandLock);
            m_Variables.Add("RFPreselCalPath", m_Inputs.RFPresel_CalPath);
            m_Variables.Add("RFPreselDDSFrequency", m_Inputs.RFPresel_DDSFrequency);
            m_Variables.Add("RFPreselTuningFrequency", m_Inputs.RFPresel_FilterTuningFrequency);
            m_Variables.Add("FastCaptureActivated", false);
            m_Variables.Add("FastCaptureLength", (long)0);
            m_Variables.Add("FastCaptureDataFormat", CaptureBitPackingEnum.None);
            m_Variables.Add("SegmentedCaptureActivated", false);
            m_Variables.Add("SegmentCount", 0);
            m_Variables.Add("SegmentTimeout", -1.0);
            m_Variables.Add("SegmentPreTrigger", 0.0);
            m_Variables.Add("SegmentPreTriggerPoints", 0);
            m_Variables.Add("SegmentPostTrigger", 0.0);
            m_Variables.Add("SegmentPostTriggerPoints", 0);
            m_Variables.Add("SegmentTrigger", PhysicsEnums.TriggerSource.Video);
            m_Variables.Add("SegmentTriggerLevel", m_Inputs.SegmentTriggerLevel);
            m_Variables.Add("SegmentTriggerSlope", m_Inputs.SegmentTriggerSlope);
            m_Variables.Add("FixedSegmentLength", false);
            m_Variables.Add("SegmentLength", 0.0);
            m_Variables.Add("SegmentLengthPoints", 0);
            m_Variables.Add("FastSegmentRearm", false);

            m_Variables.Add("SignalPathOptimizationMode", PhysicsEnums.SignalPathOptimizationMode.Normal);
            m_Variables.Add("ExtRefLockBwType", PhysicsEnums.ExtRefLockBwType.UseSystemSetting);

            // These result entries start as null. Getters that unbox them to a value type throw
            // until they are filled.
            m_Variables.Add("ActualAcquisitionPoints", null);
            m_Variables.Add("ActualAcqTime", null);
            m_Variables.Add("ActualIFBW", null);
            m_Variables.Add("DataFloat", null);
            m_Variables.Add("ExDataFloat", null);
            m_Variables.Add("Errors", null);
            m_Variables.Add("SampleInterval", null);
            m_Variables.Add("ClippingLevel", -900.0);
            m_Variables.Add("DBFS", -900.0);
            m_Variables.Add("TriggerInterpolatorTime", null);
            m_Variables.Add("ErrorsAndWarnings", new Hashtable());
            m_Variables.Add("StatusBits", new Hashtable());
            m_Variables.Add("PlatformDatabase", IoUtils.SystemPlatformDatabase);
            m_Variables.Add("NoiseFloor", -151.0);

            m_Variables.Add("DataRemoteList", new Dictionary<string, double[]>());
            m_Variables.Add("DataFloatRemoteList", new Dictionary<string, float[]>());
            m_Variables.Add("ExDataRemoteList", new Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady>());
        }
        /// <summary>
        /// Attaches a Setter to each variable that must reach the request. Variables without one,
        /// such as the segment settings and the fast capture length, are read directly when Execute
        /// needs them. The last two registrations use Changed instead, which runs once the value is
        /// stored.
        /// </summary>
        private void ConstructRelations()
        {
            m_Variables["AcquisitionPoints"].Setter += SetAcquisitionPoints;
            m_Variables["AcquisitionTime"].Setter += SetAcquisitionTime;
            m_Variables["ADCDirect"].Setter += SetADCDirect;
            m_Variables["ADCDither"].Setter += SetADCDither;
            m_Variables["LoDither"].Setter += SetLoDither;
            m_Variables["LoMixingMode"].Setter += SetLoMxingMode;
            m_Variables["ArbitrarySampleRate"].Setter += SetArbitrarySampleRate;
            m_Variables["AutoAttenuator"].Setter += SetAutoAttenuator;
            m_Variables["CenterFrequency"].Setter += SetCenterFrequency;
            m_Variables["ChannelFilterAlpha"].Setter += SetChannelFilterAlpha;
            m_Variables["ChannelFilterBandwidth"].Setter += SetChannelFilterBandwidth;
            m_Variables["ChannelFilterShape"].Setter += SetChannelFilterShape;
            m_Variables["ChannelFilterMode"].Setter += SetChannelFilterMode;
            m_Variables["ChannelFilterDelay"].Setter += SetChannelFilterDelay;
            m_Variables["ChannelFilterTapCount"].Setter += SetChannelFilterTapCount;
            m_Variables["ChannelFilterTaps"].Setter += SetChannelFilterTaps;
            m_Variables["DataFormat"].Setter += SetDataFormat;
            m_Variables["DataSourceLocation"].Setter += SetDataSourceLocation;
            m_Variables["DataSourceLocationType"].Setter += SetDataSourceLocationType;
            m_Variables["DataSourceSimulationType"].Setter += SetDataSourceSimulationType;
            m_Variables["ElecAttBypass"].Setter += SetElecAttBypass;
            m_Variables["ElecAttenuation"].Setter += SetElecAttenuation;
            m_Variables["ExternalAtten"].Setter += SetExternalAtten;
            m_Variables["ExtendIfFlatness"].Setter += SetExtendIfFlatness;
            m_Variables["FilterShape"].Setter += SetFilterShape;
            m_Variables["ForceFrameTrigSync"].Setter += SetForceFrameTrigSync;
            m_Variables["FrameTriggerPeriod"].Setter += SetFrameTriggerPeriod;
            m_Variables["FrameTriggerSync"].Setter += SetFrameTriggerSync;
            m_Variables["FrameTrigSyncRfBurstBandwidth"].Setter += SetFrameTriggerSyncRfBurstBandwidth;
            m_Variables["FrameTrigOffsetOnce"].Setter += SetFrameTrigOffsetOnce;
            m_Variables["AccumulationMode"].Setter += SetAccumulationMode;
            m_Variables["AccumulationCount"].Setter += SetAccumulationCount;
            m_Variables["AccumulationPeriod"].Setter += SetAccumulationPeriod;
            m_Variables["IFBW"].Setter += SetIFBW;
            m_Variables["IFGain"].Setter += SetIFGain;
            m_Variables["IFGainOffset"].Setter += SetIFGainOffset;
            m_Variables["IFType"].Setter += SetIFType;
            m_Variables["IFTypeAuto"].Setter += SetIFTypeAutomation;
            m_Variables["LOMode"].Setter += SetLOMode;
            m_Variables["LowBandSwitchBypass"].Setter += SetLowBandSwitchBypass;
            m_Variables["LowNoiseTuning"].Setter += SetLowNoiseTuning;
            m_Variables["FrontEndGain"].Setter += SetFeGain;
            m_Variables["FrontEndGainMode"].Setter += SetFeGainMode;
            m_Variables["MechAttenuation"].Setter += SetMechAttenuation;
            m_Variables["MechAttenBypass"].Setter += SetMechAttBypass;
            m_Variables["SecondInputAttenuation"].Setter += SetSecondInputAttenuation;
            m_Variables["PreAmpMode"].Setter += SetPreAmpMode;
            m_Variables["PreFilterBW"].Setter += SetPreFilterBW;
            m_Variables["PreFilterEnable"].Setter += SetPreFilterEnable;
            m_Variables["PreSelectorOffset"].Setter += SetPreSelectorOffset;
            m_Variables["RecycleData"].Setter += SetRecycleData;
            m_Variables["RFGain"].Setter += SetRFGain;
            m_Variables["SampleTime"].Setter += SetSampleTime;
            m_Variables["TimeCorrections"].Setter += SetTimeCorrections;
            m_Variables["TriggerDelay"].Setter += SetTriggerDelay;
            m_Variables["TriggerDelayPoints"].Setter += SetTriggerDelayPoints;
            m_Variables["TriggerHoldoff"].Setter += SetTriggerHoldoff;
            m_Variables["TriggerHoldoffType"].Setter += SetTriggerHoldoffType;
            m_Variables["TriggerLevel"].Setter += SetTriggerLevel;
            m_Variables["TriggerSlope"].Setter += SetTriggerSlope;
            m_Variables["TriggerSource"].Setter += SetTriggerSource;
            m_Variables["RfBurstTriggerBandwidth"].Setter += SetRfBurstTriggerBandwidth;
            m_Variables["RfBurstTriggerLevelType"].Setter += SetRfBurstTriggerLevelType;
            m_Variables["TriggerGlitchMaskHi"].Setter += SetTriggerGlitchMaskHi;
            m_Variables["TriggerGlitchMaskLo"].Setter += SetTriggerGlitchMaskLo;
            m_Variables["AutoTriggerTime"].Setter += SetTriggerTimeout;
            m_Variables["AutoTrigger"].Setter += SetAutoTrigger;
            m_Variables["FrequencyMaskTriggerSetup"].Setter += SetFrequencyMaskTriggerSetup;
            m_Variables["TriggerTimeQualificationCriterion"].Setter += SetTriggerTimeQualificationCriterion;
            m_Variables["TriggerTimeQualifyDuration1"].Setter += SetTriggerTimeQualifyDuration1;
            m_Variables["TriggerTimeQualifyDuration2"].Setter += SetTriggerTimeQualifyDuration2;
            m_Variables["UsePreSelector"].Setter += SetUsePreSelector;
            m_Variables["VideoDecimation"].Setter += SetVideoDecimation;
            m_Variables["VideoDecimationMode"].Setter += SetVideoDecimationMode;
            m_Variables["HWAccListIqConfig"].Setter += SetHWAccListIqConfig;
            m_Variables["GateRecoveryMode"].Setter += SetGateRecoveryMode;
            m_Variables["GateMethod"].Setter += SetGateMethod;
            m_Variables["GateLevel"].Setter += SetGateLevel;
            m_Variables["GateControl"].Setter += SetGateControl;
            m_Variables["GatePolarity"].Setter += SetGatePolarity;
            m_Variables["GateDelay"].Setter += SetGateDelay;
            m_Variables["GateSource"].Setter += SetGateSource;
            m_Variables["GateDuration"].Setter += SetGateDuration;
            m_Variables["ResourceLock"].Setter += SetResourceLock;
            m_Variables["RFPreselBandLock"].Setter += SetRFPreselBandLock;
            m_Variables["RFPreselCalPath"].Setter += SetRFPreselCalPath;
            m_Variables["RFPreselDDSFrequency"].Setter += SetRFPreselDDSFrequency;
            m_Variables["RFPreselTuningFrequency"].Setter += SetRFPreselTuningFrequency;
            m_Variables["ExtRefLockBwType"].Setter += SetExtRefLockBwType;
            m_Variables["FastCaptureActivated"].Setter += SetFastCaptureActivated;
            m_Variables["SegmentedCaptureActivated"].Setter += SetSegmentedCaptureActivated;
            m_Variables["SignalPathOptimizationMode"].Setter += SetSignalPathOptimizationMode;
            m_Variables["PipelinedAcqEnabled"].Changed += OnChangePipelinedAcqEnabled;
            m_Variables["RfBurstTriggerBandwidth"].Changed += OnChangeRfBurstTriggerBandwidth;
        }
        /// <summary>
        /// Builds the default buffer on m_Inputs and registers the base class's array manager
        /// observer with it. Derived classes can return another buffer, such as the remote one
        /// AttachRemoteTimeoutEventHandler expects.
        /// </summary>
        protected virtual RfIQAcqBuffer CreateConcreteRfIQAcqBuffer(string hostName)
        {
            RfIQAcqBuffer buffer = new RfIQAcqBuffer(m_Inputs);
            // Observe ArrayManager
            buffer.AddParentArrayManagerObserver(m_arrManObserver);

            return buffer;
        }

        #region Physics.IPhysicsRequestBase

        public void GetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName = null)
        {
            // Parameter access is delegated to the acquisition buffer.
            m_AcqBuffer.GetPhysicsRequestParameterValue(dicPar, parName);
        }
        public void SetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName)
        {
            m_AcqBuffer.SetPhysicsRequestParameterValue(dicPar, parName);
        }

        #endregion
        #region Physics.IPhysicsRequestRx

        public void AttachRemoteTimeoutEventHandler(EventHandler ev, bool add = true)
        {
            // Needs the buffer to be a RemoteRfIQAcqBuffer. With the default buffer the cast
            // throws InvalidCastException.
            if (add)
			{
                ((RemoteRfIQAcqBuffer)m_AcqBuffer).RemoteTimeoutEventHandler += ev.Invoke;
            }
			else
			{
                ((RemoteRfIQAcqBuffer)m_AcqBuffer).RemoteTimeoutEventHandler -= ev.Invoke;
            }
        }
        
        #endregion

        protected virtual PhysicsRequestFactory CreateConcretePhysicsRequestFactory(string hostName)
        {
            // Uses the registered IPhysicsServer service when there is one, and otherwise connects
            // by host name.
            PhysicsRequestFactory factory = null;
            var physicsServer = InstrumentServiceProvider.GetService<IPhysicsServer>();
            if (physicsServer == null)
            {
                factory = new PhysicsRequestFactory(hostName);
            }
            else
            {
                factory = new PhysicsRequestFactory(physicsServer);
            }

            return factory;
        }
        /// <summary>
        /// Creates the IQ pairs request, the optional capture-playback request, the acquisition
        /// buffer and the hardware data handler. It then attaches the completion, abort, trigger
        /// and wait-for-trigger handlers. The request defaults set here, such as complex128 data
        /// and an empty ampcor list, are what AddParameters later copies into the variables.
        /// </summary>
        private void GetPhysicsInterface(string hostName)
        {
            PhysicsRequestFactory rf = CreateConcretePhysicsRequestFactory(hostName);
            m_Inputs = (IQPairsRequest)rf.ConstructRequest("IQPairs");
            m_Inputs.ExtAmpCorIDs = new string[] { };
            m_Inputs.DataSourceLocationType = LocationType.Disk;
            m_Inputs.DataSourceLocation = "";
            m_Inputs.DataSourceSimulationType = SimulationType.SingleChannel;
            // The capture-playback request exists only when capture playback is not disabled. If
            // construction then returns null, the handler fails at once.
            if (!IoUtils.IsCapturePlaybackDisabled)
            {
                m_CapturePlaybackReq = (CapturePlaybackRequest)rf.ConstructRequest("CapturePlayback");
                if (m_CapturePlaybackReq == null)
                {
                    throw new System.NullReferenceException("IQAcqHandler: Unable to create CapturePlayback request");
                }
            }
            m_Inputs.DataFormat = Agilent.SAPhysics.IQPairs.DataFormat.complex128;
            m_AcqBuffer = CreateConcreteRfIQAcqBuffer(hostName);

            // Create an IQAcqHandler-specific HWDH
            m_hwDataHandler = new HwDataHandler(hostName);
            // Set up and executed immediately, so capability variables such as WBDIFCapabilities
            // are filled before any setter reads them.
            m_hwDataHandler.Setup();
            m_hwDataHandler.Execute();

            m_CompleteEventHandler = OnAcqCompleted;
            m_AcqBuffer.Complete += m_CompleteEventHandler;
            // Physics callbacks are wrapped with PhysicsResultShim or EventShim before being
            // attached, and the wrapped delegates are the ones kept for detaching.
            m_AbortCompleteEventHandler = PhysicsResultShim.Create(new AbortCompleteEventHandler(OnAbortCompleted));
            m_Inputs.AbortComplete += m_AbortCompleteEventHandler;
            m_TriggeredEventHandler = PhysicsResultShim.Create(new EventHandler(OnTriggered));
            m_Inputs.Triggered += m_TriggeredEventHandler;
            m_WaitForTriggerEventHandler = PhysicsResultShim.Create(new WaitForTriggerEventHandler(OnWaitingForTrigger));
            m_Inputs.WaitForTrigger += m_WaitForTriggerEventHandler;
            if (m_CapturePlaybackReq != null)
            {
                m_CapturePlaybackEventHandler = EventShim.Create(new CompleteEventHandler(OnCapturePlaybackCompleted));
                m_CapturePlaybackReq.Complete += m_CapturePlaybackEventHandler;
            }
        }
        /// <summary>
        /// Left empty, so re-initialisation keeps the physics request and its settings.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            // do nothing -- don't reset the physics interface
        }

        /// <summary>
        /// Runs only once; a second call returns immediately. With disposing true, each owned
        /// object has its handlers detached before it is disposed. The references are cleared in
        /// both cases, then the base class disposes and the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
			if (m_disposed == true)
			{
				return;
			}

			// If disposing equals true, dispose all managed 
            // and unmanaged resources.
            if(disposing)
            {
                // Detach the event and delete the PhysicsIQAcqBuffer.
                if (m_AcqBuffer != null)
                {
                    m_AcqBuffer.Complete -= m_CompleteEventHandler;
                    m_AcqBuffer.Dispose();
                }
                if (m_Inputs != null)
                {
                    m_Inputs.AbortComplete -= m_AbortCompleteEventHandler;
                    m_Inputs.WaitForTrigger -= m_WaitForTriggerEventHandler;
                    m_Inputs.Triggered -= m_TriggeredEventHandler;
                    m_Inputs.Dispose();
                }
                if (m_CapturePlaybackReq != null)
                {
                    m_CapturePlaybackReq.Complete -= m_CapturePlaybackEventHandler;
                    m_CapturePlaybackReq.Dispose();
                }
                if (m_hwDataHandler != null)
                {
                    m_hwDataHandler.Dispose();
                }
                if (m_physicsWait != null)
                {
                    m_physicsWait.Close();
                }
                if (_dataFloatEx2 != null)
                {
                    _dataFloatEx2.Dispose();
                }
            }
            
            m_AcqBuffer = null;
			m_Inputs = null;
		    m_CapturePlaybackReq = null;
            m_hwDataHandler = null;

            m_physicsWait = null;
            _dataFloatEx2 = null;

            // Call Dispose in the base class.
            base.Dispose(disposing);
            m_disposed = true;
        }


        #endregion

        #region ----- Methods -----

		public override bool Enabled 
        { 
            get
            { 
                return base.Enabled; 
            }
            // Disabling aborts any acquisition and drops all published data. The native copy is
            // disposed and set to null, so DataFloatEx2 rebuilds it on its next read.
            set
            {
                // Set enabled property on base class
                base.Enabled = value;
                
                // Reset values on disabled
                if (base.Enabled == false)
                {
                    Abort();

                    // Clear Acq buffers, etc.
                    DataFloat = null;
                    ExDataFloat = null;
                    if (_dataFloatEx2 != null)
                    {
                        _dataFloatEx2.Dispose();
                        _dataFloatEx2 = null;
                    }
                    DataRemoteList.Clear();
                    DataFloatRemoteList.Clear();
                }

                // On both enable and disable set the Acq buffer enabled property:
                // Enable/disable must be set on acq buffer AFTER Abort/Enable and reset up data
                if (m_AcqBuffer != null)
                {
                    m_AcqBuffer.Enabled = base.Enabled;
                }
            }
        }

        /// <summary>
        /// Setup IQAcqHandler
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "IQAcqHandler");
            // System input/output values are copied on every Setup while CopyFromSystemOnSetup
            // holds Off.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Off)
            {
                m_IoSettings.CopySystemParameterValues();
            }

            // Special case: GetMixerSetup function cannot implement verification, mus do here.
            if (m_IoSettings.RFSignalInput == RFSignalInput.UnknownInput &&
                m_Inputs.IFType != SAInputOutputs.MixerSetupIFType)
            {
                SAInputOutputs.GetNewMixerSetup(m_Inputs.IFType);
            }

            // Settings are pushed to the request only when they are marked dirty, and
            // ApplySAInputOutputSettings clears that mark.
            if (m_IoSettings.Dirty == true)
            {
                ApplySAInputOutputSettings();
            }
            
            // A narrowband burst source is sent as the wideband burst source when the IF is
            // wideband or ADC direct, whatever the burst bandwidth variable holds.
            if (m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.RFBurst)
            {
                if (m_Inputs.IFType == Agilent.Physics.IFTypes.Wideband || m_Inputs.IFType == Agilent.Physics.IFTypes.ADCDirect)
                {
                    m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.WBBurst;
                }
            }

            // The power range setup uses the signal input just applied. The buffer is set up last
            // so it sees every request change, and the aborted flag is cleared for the next run.
            SetupRFInputPowerRange();

            m_AcqBuffer.Setup();

            m_Aborted = false;
        }
        /// <summary>
        /// Physics IQPairs.Process(autoExecute = false)
        /// </summary>
        public void PreviewSettings()
        {
            // Unlike Setup, this always applies the I/O settings before letting the request
            // preview them. VerifySAInputOutputSettings copies any values physics adjusted back
            // into m_IoSettings. The preview's sample interval, acquisition time, point count and
            // IF bandwidth are then published as results.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PreviewSettings", "IQAcqHandler");
            AssertUtil.DebugAssert("IQAcqHandler.PreviewSettings()", m_Inputs != null, "m_Inputs is null");
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Off)
            {
                m_IoSettings.CopySystemParameterValues();
            }

            ApplySAInputOutputSettings();
            SetupRFInputPowerRange();
            
            // Process the request
            Agilent.SAPhysics.IQPairs.CompleteEventArgs args = m_Inputs.PreviewSettings();

            // Verify the request
            VerifySAInputOutputSettings();

            // Return the IQPairs-specific preview information
            SampleInterval = args.SampleInterval;
            ActualAcqTime = args.ActualAcqTime;
            ActualAcquisitionPoints = args.AcquisitionPoints;
            ActualIFBw = args.ActualIFBW;

            // Errors left from an earlier run are cleared before the preview's own result
            // information is reported.
            ErrorsAndWarnings.Clear();
            if (args.ResultInformation.Length != 0)
            {
                Diagnostics.ReportPhysicsErrors(args.ResultInformation,
                    "IQAcqHandler.PreviewSettings",
                    ErrorsAndWarnings);
            }
            
        }

        /// <summary>
        /// Stop the acquisition and post async results.
        /// </summary>
        protected override void AbortTask()
        {
			// Nothing is aborted after disposal, because the buffer reference has been cleared by
			// then.
			if (m_disposed)	{ return; }

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "IQAcqHandler");
            ScpiDiagLogger.Mark(this, "Execute", "Aborting");
            base.AbortTask();
            
            // Try to stop the physics layer...
            // THIS WILL PRODUCE AN ERROR IF PHY DOESN'T FIND ANY RUN TO ABORT. 
            // DON'T PRODUCE A WORSE ERROR BY THROWING AN EXCEPTION!
            m_AcqBuffer.Abort();

            // Post a fake Physics layer aborted async result so the
            // client application thinks its talking to real hardware.

            // Post results from the SCPI thread
            SafeInvokeAbortedEvent(this, System.EventArgs.Empty);
        }

        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "IQAcqHandler");
            ScpiDiagLogger.SegmentStart(this, "Execute", null, "IQAcqHandler.Execute");
            // Each run starts unaborted and with status bits cleared. OnAcqCompleted adds the bits
            // for this run.
            m_Aborted = false;

            StatusBits.Clear();
            // With the RESOURCELOCK feature enabled, an empty resource handle produces a
            // Trace.Assert failure.
            if (UnsupportedFeature.Enabled("RESOURCELOCK"))
            {
                if (m_Inputs.ResourceHandle == Guid.Empty)
                {
                    Trace.Assert(m_Inputs.ResourceHandle != Guid.Empty);
                }
            }

            // Segment parameters are sent only with fast capture. Without it bit packing, point
            // count and pipelining are restored, and the segment settings stay on the request.
            if (FastCaptureActivated)
            {
                SetFastCaptureParameters();
                if (SegmentedCaptureActivated)
                {
                    SetSegmentedCaptureParamters();
                }
            }
            else
            {
                RestoreNonFastCaptureParameters();
            }

            // The LO mode is enforced, then the request's external attenuation is replaced with
            // ExternalAtten plus any software amplitude correction. The sum is rebuilt from the
            // ExternalAtten variable on each run, so repeated runs do not accumulate. Example:
            // ExternalAtten 10 dB and one active correction whose first Y value is -2 give 8 dB.
            ApplySAInputOutputEnforceSettings();
            m_Inputs.ExternalAtten = ApplyAmplitudeCorrectionWithoutHwSupport();
            CheckRequest();

            // Instrument Event Logger
            if (InstrumentEventLogger.IsRecording)
            {
                // While the event logger records, every public property of the request is logged
                // as text. Properties whose getters throw or return null are skipped.
                Dictionary<string, object> items = new Dictionary<string, object>();
                var propertyInfos = m_Inputs.GetType().GetProperties();
                foreach (var propertyInfo in propertyInfos)
                {
                    object value = null;
                    try
                    {
                        value = propertyInfo.GetValue(m_Inputs, null);
                    }
                    catch { }
                    if (value != null)
                    {
                        items[propertyInfo.Name] = value.ToString();
                    }
                }

                InstrumentEventLogger.SendXRayInformation("IQAcqHandler:Execute", items);
            }

            // Process AcqBuffer
            m_AcqBuffer.Process();
        }

        /// <summary>
        /// These virtual members throw in this class, so only an override in a derived handler can
        /// make them usable.
        /// </summary>
        public virtual void ExecuteSetupOnly()
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.ExecuteSetupOnly()");
        }

        public virtual void AdjustRemoteAcqDataBufferAndIPAddress(string ipAddress, int instrumentPort)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.SetAcqBufferRemoteIPAddress(string)");
        }

        public virtual void AbortState(bool doAbort = true)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.AbortState()");
        }

        public virtual void AdjustRemoteAcqDataBufferAndIPAddress(string ipAddress, int instrumentPort, int chassisID, bool isGroupMaster)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.AdjustRemoteAcqDataBufferAndIPAddress(string, int, int, bool)");
        }

        public virtual void ConfigLocalSpecificParameters(Dictionary<string, object> dic = null)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.ConfigLocalSpecificParameters()");
        }

        public virtual void ConfigLocalSyncRoute(SyncConfig sc)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.ConfigLocalSyncRoute(SyncConfig)");
        }

        public virtual void ConfigLocalRemoteList(string ipAddr)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.ConfigLocalRemoteList(string)");
        }

        public virtual void ConfigRemoteSpecificParameters(Dictionary<string, object> dic = null)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.ConfigRemoteSpecificParameters()");
        }

        public virtual void ConfigGroupSystemRemoteList(string ipAddr)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.ConfigGroupSystemRemoteList(string)");
        }

        public virtual void ConfigMaster2SpecificParameters(Dictionary<string, object> dic = null)
        {
            throw new InvalidOperationException("Cannot call IQAcqHandler.ConfigMaster2SpecificParameters()");
        }

        /// <summary>
        /// Downloads part of the last fast capture into the caller's buffer and waits with no
        /// timeout for OnCapturePlaybackCompleted. It needs the capture-playback request, so it
        /// cannot work while capture playback is disabled. The table must hold Int64 values under
        /// IqSize and StartIndex, or the unboxing casts throw.
        /// </summary>
        public bool RequestFastCaptureData(Hashtable captureRequest, ArraySegmentEx<float> fastCaptureBuffer)
        {
            bool returnValue = false;
            m_CapturePlaybackReq.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);

            // Example: IqSize 1000 and StartIndex 500 ask for 1000 points at offset index 500 of
            // the capture named by m_FastCapureID.
            Int64 acqPoints = (Int64)captureRequest[FastCaptureRequests.IqSize];
            Int64 offsetIndex = (Int64)captureRequest[FastCaptureRequests.StartIndex];

            ClientSideBuffer data = new ClientSideBuffer(
                fastCaptureBuffer,
                acqPoints,                  // Length
                offsetIndex,                // OffsetIndex
                0,                          // Stride
                0,                          // SegmentIndex
                0,                          // TraceIndex
                m_FastCapureID              // CaptureID
            );

            // The download buffer list is emptied and holds only this caller's buffer before
            // Process runs.
            m_CapturePlaybackReq.DataFormat = Agilent.SAPhysics.CapturePlayback.DataFormatEnum.Complex64;

            m_CapturePlaybackReq.DataMarshallingObject.ClearBuffers();
            m_CapturePlaybackReq.DataMarshallingObject.AddBuffer(data);

            // The last result is cleared and the event reset before Process, so only this
            // request's completion can release the wait and supply a result.
            m_lastPlayback = null;

            m_physicsWait.Reset();

            m_CapturePlaybackReq.Process();

            m_physicsWait.WaitOne();

            // Success needs both a completion and its SuccessfulOperation flag.
            if (m_lastPlayback != null && (bool)m_lastPlayback.SuccessfulOperation == true)
            {
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Makes two round trips on the capture-playback request. First, a Measure with no client
        /// buffers reports the number of captured segments. Then a Download fills one tag per
        /// segment into the caller's array. The first wait gives up after 1 s and the second after
        /// 10 s.
        /// </summary>
        public bool RequestSegmentedCaptureInfo(int numberOfSegments, ref SegmentedCaptureTagBuffer[] segmentedCaptureTagBuffer)
        {
            m_CapturePlaybackReq.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);
            m_CapturePlaybackReq.Operation = OperationEnum.Measure;
            m_CapturePlaybackReq.DataMarshallingObject.ClearBuffers();
            m_CapturePlaybackReq.CaptureID = m_FastCapureID;
            m_physicsWait.Reset();
            m_CapturePlaybackReq.Process();
            m_physicsWait.WaitOne(1000);

            // When no segments are reported, no download is attempted and false is returned.
            if (_capturedSegments == 0)
            {
                return false;
            }

            // If the capture holds a different number of segments than requested, the caller's
            // array is replaced with a new one of the captured size, which the caller sees through
            // ref. Example: 4 requested and 3 captured give a new array of 3 empty tags.
            if (_capturedSegments != numberOfSegments)
            {
                segmentedCaptureTagBuffer = Enumerable.Range(0, _capturedSegments)
                                                      .Select(seg => new SegmentedCaptureTagBuffer())
                                                      .ToArray();
            }

            var tag = new ClientSideBuffer(segmentedCaptureTagBuffer, segmentedCaptureTagBuffer.Length, 0,
                    0, 2, 0, m_FastCapureID);

            // The Download uses a new marshalling object that holds only the tag buffer, in place
            // of the request's own.
            var dataMarshallingObject = new DataMarshallingObject();
            dataMarshallingObject.AddBuffer(tag);

            m_CapturePlaybackReq.Operation = OperationEnum.Download;
            m_CapturePlaybackReq.DataFormat = Agilent.SAPhysics.CapturePlayback.DataFormatEnum.Complex64;
            m_CapturePlaybackReq.DataMarshallingObject = dataMarshallingObject;

            m_lastPlayback = null;
            m_physicsWait.Reset();
            m_CapturePlaybackReq.Process();
            m_physicsWait.WaitOne(10000);

            // A timeout also returns false, because m_lastPlayback then stays null.
            return (m_lastPlayback != null && m_lastPlayback.SuccessfulOperation == true);
        }

        /// <summary>
        /// This method receives physics aborted asynchronous results and post them returns to the client.
        /// This method is called on the Physics layer thread, NOT the SCPI thread.
        /// </summary>
        public void OnAbortCompleted(object sender, object args1)
        {
            // Only the first result entry is checked. Any number other than 100 there is traced,
            // and nothing is posted to the client.
            ScpiDiagLogger.SegmentStop(this, "Execute", "Aborted", "IQAcqHandler.AcqComplete");
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAbortCompleted", "IQAcqHandler");
            PhysicsResultEventArgs physicsArgs = (PhysicsResultEventArgs)args1;
            if (physicsArgs.ResultInformation[0].Number != 100)
            {
                // Physics trouble abort
                Trace.WriteLine("Physics had a trouble in aborting");
            }
        }

        /// <summary>
        /// Hook for derived handlers. It runs after each float acquisition is published and before
        /// the completed event.
        /// </summary>
        protected virtual void RemoteDataProcess()
        { }

        /// <summary>
        /// Ignores completions after an abort. Otherwise it publishes the result attributes, the
        /// float data unless deep capture is on, and the error and status information, then raises
        /// the completed event.
        /// </summary>
        private void OnAcqCompleted(object sender, AcqBufferBase.AcqBufferEventArgs output)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqCompleted", "IQAcqHandler");
            if (m_Aborted)
            {
                return;
            }

            RfIQAcqBuffer.RfIQAcqBufferEventArgs outputThis = output as RfIQAcqBuffer.RfIQAcqBufferEventArgs;

            // When the auxiliary IF output is Video and the IF is not split wideband, float data
            // is overwritten with float.Epsilon for twice AcquisitionPoints values, capped at the
            // array length. Example: 1000 points and a 1500-float array blank all 1500 values.
            if (m_IoSettings.AuxIFOut == AuxIFOutMode.Video && m_Inputs.IFType != Agilent.Physics.IFTypes.SplitWideBand)
            {
                if (this.DataFormat == PhysicsEnums.DataFormat.Float)
                {
                    int ap = outputThis.Attributes.AcquisitionPoints;
                    float[] data = outputThis.DataFloat.InnerArray();
                    for (int i = 0, len = Math.Min(data.Length, ap * 2); i < len; i++)
                    {
                        data[i] = float.Epsilon;
                    }
                }
                else
                {
                    AssertUtil.DebugAssert("IQAcqHandler.OnAcqCompleted", false, "DataFormat(" + DataFormat.ToString() + ") is not supported.");
                }
            }

            // Instrument Event Logger
            if (InstrumentEventLogger.IsRecording)
            {
                Dictionary<string, object> items = new Dictionary<string, object>();
                items.Add("SampleInterval", outputThis.Attributes.SampleInterval);
                items.Add("ActualAcqTime", outputThis.Attributes.ActualAcqTime);
                items.Add("ActualAcquisitionPoints", outputThis.Attributes.AcquisitionPoints);
                items.Add("ActualIFBw", outputThis.Attributes.ActualIFBW);
                items.Add("TriggerInterpolatorTime", outputThis.Attributes.TriggerInterpolatorTime);
                items.Add("ClippingLevel", outputThis.Attributes.InputClippingLevel);
                InstrumentEventLogger.SendXRayInformation("IQAcqHandler:AcqComplete", items);
            }

            // Post results from the SCPI thread
            ErrorsAndWarnings.Clear();
            // Results are stored through their variables. DataFormat is also overwritten with the
            // format the buffer reported.
            SampleInterval = outputThis.Attributes.SampleInterval;
            ActualAcqTime = outputThis.Attributes.ActualAcqTime;
            ActualAcquisitionPoints = outputThis.Attributes.AcquisitionPoints;
            DataFormat = outputThis.DataFormat;
            ActualIFBw = outputThis.Attributes.ActualIFBW;
            TriggerInterpolatorTime = outputThis.Attributes.TriggerInterpolatorTime;
            ClippingLevel = outputThis.Attributes.InputClippingLevel;
            DBFS = outputThis.Attributes.DBFS;

            // Deep capture completions publish no data here; that data is read later through
            // RequestFastCaptureData.
            if (m_Inputs.DeepCapture == false)
            {
                if (this.DataFormat == PhysicsEnums.DataFormat.Float)
                {
                    ExDataFloat = outputThis.DataFloat;
                    DataFloat = ExDataFloat.InnerArray();
                    // The existing native copy is refreshed in place, and rebuilt only when the
                    // point count changes.
                    if (_dataFloatEx2 != null)
                    {
                        if (_dataFloatEx2Length != ExDataFloat.Length)
                        {
                            _dataFloatEx2.Dispose();
                            _dataFloatEx2 = new SingleArray(ExDataFloat.Length);
                            _dataFloatEx2Length = ExDataFloat.Length;
                        }
                        NativeArray.CopyFrom(_dataFloatEx2, ExDataFloat.InnerArray(), ExDataFloat.InnerLowerBound, 0,
                                             ExDataFloat.Length, true);
                    }
                    RemoteDataProcess();
                }
                else
                {
                    AssertUtil.DebugAssert("IQAcqHandler.OnAcqCompleted", false, "DataFormat(" + DataFormat.ToString() + ") is not supported.");
                }
            }

            ScpiDiagLogger.SegmentStop(this, "Execute", null, "IQAcqHandler.AcqComplete");

            // Errors and status bits are posted, and the completed event raised, only if no abort
            // arrived while the results above were being published.
            if (!m_Aborted)
            {
                // Added for 1084 Overload ADC error
                if (outputThis.Attributes.ADCOverRange && !ErrorsAndWarnings.ContainsKey(1084))
                {
                    ErrorsAndWarnings[1084] = "OverLoad ADC";
                }
                // When 1084 carries that text, the platform database picks the status bit:
                // InputOverload where the high-power protection breaker exists, and ADCOverRange
                // otherwise.
                if (ErrorsAndWarnings.ContainsKey(1084) && (string)ErrorsAndWarnings[1084] == "OverLoad ADC")
                {
	                // Green Line is for reset beaker...there the ADCOverRange is in parallel with the BreakerTrippedEvent as it was forseen that the
	                // ADCOverLoad would trip the breaker.
                    if (PlatformDatabase.SafeGet<bool>("RFInputHighPowerProtectionBreakerExists"))
                    {
                        StatusBits.Add(StatusQuestionableIntegrity.InputOverload, String.Empty); // no bit is needed
                    }
                    else 
                    {
                        StatusBits.Add(StatusQuestionableIntegrity.ADCOverRange, "ADC Over Range");
                    }
                }

                // USB Preamp Overload
                var physicsStatusProvider = InstrumentServiceProvider.GetService<IPhysicsStatusProvider>();
                var usbPreampOverloaded = physicsStatusProvider.UsbPreampOverloadStatus();
                if (usbPreampOverloaded)
                {
                    if (!ErrorsAndWarnings.ContainsKey(1086))
                    {
                        ErrorsAndWarnings[1086] = "Overload USB Preamp";
                    }
                    StatusBits.Add(StatusQuestionableIntegrity.UsbPreampOverload, "USB Preamp Overload");
                }

                // Result number 7 sets at most one status bit per run: MeasInvalidFreqOutOfRange
                // when its text mentions CenterFrequency, and MeasurementError otherwise. The
                // result list is reported only when that bit is newly added. Each entry with any
                // other number reports the whole list.
                if (outputThis.Attributes.ResultInformation.Length != 0)
                {
                    foreach (PhysicsInformation phyInfo in outputThis.Attributes.ResultInformation)
                    {
                        switch (phyInfo.Number)
                        {
                            case 7: // DataError_
                                if (phyInfo.OptionalText.Contains("CenterFrequency"))
                                {
                                    if (StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange) == false)
                                    {
                                        StatusBits.Add(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange, "");
                                        Diagnostics.ReportPhysicsErrors(outputThis.Attributes.ResultInformation, "IQAcqHandler.OnAqcCompleted", ErrorsAndWarnings);
                                    }
                                }
                                else if (StatusBits.Contains(StatusQuestionableIntegrity.MeasurementError) == false)
                                {
                                    StatusBits.Add(StatusQuestionableIntegrity.MeasurementError, "");
                                    Diagnostics.ReportPhysicsErrors(outputThis.Attributes.ResultInformation, "IQAcqHandler.OnAqcCompleted", ErrorsAndWarnings);
                                }
                                break;
                            default:
                                Diagnostics.ReportPhysicsErrors(outputThis.Attributes.ResultInformation, "IQAcqHandler.OnAqcCompleted", ErrorsAndWarnings);
                                break;
                        }
                    }
                }

                // Raised only once all results, errors and status bits are in place.
                SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
            }
        }
        private void OnWaitingForTrigger(object sender, object args1)
        {
            // Wait-for-trigger and triggered notifications are forwarded as this handler's own
            // events with empty arguments.
            SafeInvokeWaitForTriggerEvent(this, System.EventArgs.Empty);
        }
        private void OnTriggered(object sender, System.EventArgs msvc)
        {
            SafeInvokeTriggeredEvent(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Releases the wait in the capture download methods. A completion for a Clear operation
        /// returns without signalling.
        /// </summary>
        private void OnCapturePlaybackCompleted(object sender, object output)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnCapturePlaybackCompleted", "IQAcqHandler");

            if (m_CapturePlaybackReq.Operation == OperationEnum.Clear)
            {
                return;
            }

            // A completion with no client buffers comes from the Measure step. Element 2 of the
            // first capture's AcquisitionPoints is stored as the captured segment count.
            CompleteEventArgs derivedArgs = output as CompleteEventArgs;
            if (derivedArgs != null)
            {
                if (derivedArgs.DataMarshallingObject == null || derivedArgs.DataMarshallingObject.ClientBuffers.Count == 0)
                {
                    _capturedSegments = derivedArgs.CapturesFound[0].AcquisitionPoints[2];
                }
            }

            // The result is stored before Set, so the waiting thread can read it as soon as it
            // wakes.
            m_lastPlayback = (CompleteEventArgs)output;
            m_physicsWait.Set();
        }

        /// <summary>
        /// Identifier of the capture made by the last fast-capture Execute. It is Guid.Empty until
        /// such a run has happened.
        /// </summary>
        public Guid FastCaptureID
        {
            get
            {
                return m_FastCapureID;
            }
        }

        private void SetFastCaptureParameters()
        {
            // Each fast-capture run gets a new capture ID and sends the clamped FastCaptureLength
            // as the point count, along with the chosen bit packing.
            m_FastCapureID = Guid.NewGuid();
            m_Inputs.CaptureID = m_FastCapureID;
            m_Inputs.AcquisitionPoints = Convert.ToInt32(FastCaptureLength);
            m_Inputs.CaptureBitPacking = MacEnumConverter.ToPhysicsEnum(FastCaptureDataFormat);

            // Pipeline acquisition is not compatible with Fast Capture
            m_AcqBuffer.PipelinedAcqEnabled = false;
        }

        /// <summary>
        /// Copies the segment variables into the request all at once. They have no relation
        /// setters, and Execute sends them only together with fast capture.
        /// </summary>
        private void SetSegmentedCaptureParamters()
        {
            m_Inputs.SegmentCount = SegmentCount;
            m_Inputs.SegmentTimeout = SegmentTimeout;
            m_Inputs.SegmentPreTrigger = SegmentPreTrigger;
            m_Inputs.SegmentPreTriggerPoints = SegmentPreTriggerPoints;
            m_Inputs.SegmentPostTrigger = SegmentPostTrigger;
            m_Inputs.SegmentPostTriggerPoints = SegmentPostTriggerPoints;
            m_Inputs.SegmentTrigger = (Agilent.Physics.TriggerSource)SegmentTrigger;
            m_Inputs.SegmentTriggerLevel = SegmentTriggerLevel;
            m_Inputs.SegmentTriggerSlope = (Agilent.Physics.TriggerSlope)SegmentTriggerSlope;
            m_Inputs.FixedSegmentLength = FixedSegmentLength;
            m_Inputs.SegmentLength = SegmentLength;
            m_Inputs.SegmentLengthPoints = SegmentLengthPoints;
            m_Inputs.FastSegmentRearm = FastSegmentRearm;
        }

        /// <summary>
        /// Undoes SetFastCaptureParameters for a normal run: no bit packing, the user's point
        /// count, and pipelining as set in PipelinedAcqEnabled.
        /// </summary>
        private void RestoreNonFastCaptureParameters()
        {
            m_Inputs.CaptureBitPacking = Agilent.Physics.CaptureBitPackingEnum.None;
            m_Inputs.AcquisitionPoints = AcquisitionPoints;
            m_AcqBuffer.PipelinedAcqEnabled = PipelinedAcqEnabled;
        }

        /// <summary>
        /// Asks IQAcqHandlerHelper for an IF choice from the bandwidth, automation mode, selection
        /// scheme and the hardware's IF capabilities, then applies only the parts it returned.
        /// </summary>
        private void SelectIFTypeOnIFBW(double ifBw)
        {
            var ifSelectionInfo = IQAcqHandlerHelper.GetIFSelectionInfo(ifBw, IFAutomation, IFPathSelectionScheme,
                IQAcqHandlerHelper.GetIFCapabilities(m_hwDataHandler));
            // ChannelFilterBandwidthRatio is set through its variable. IF type and channel filter
            // bandwidth go straight into the request, bypassing SetIFType and the channel filter
            // setters with their automation checks.
            SetNullableValue(ifSelectionInfo.ChannelFilterBandwidthRatio, x => ChannelFilterBandwidthRatio = x);
            SetNullableValue(ifSelectionInfo.IFType, x => m_Inputs.IFType = x);
            SetNullableValue(ifSelectionInfo.InputsChannelFilterBandwidth, x => m_Inputs.ChannelFilterBandwidth = x);
        }

        /// <summary>
        /// Calls the setter only when the nullable has a value, so a null field leaves the current
        /// setting unchanged.
        /// </summary>
        private static void SetNullableValue<T>(Nullable<T> nullableValue, Action<T> setterAction) where T : struct
        {
            if (nullableValue != null)
            {
                setterAction(nullableValue.Value);
            }
        }

        /// <summary>
        /// Skips every check for deep capture. Time-based requests have AcquisitionTime capped at
        /// what the IF buffer can hold, and point-based requests have their point count capped at
        /// 8,000,000.
        /// </summary>
        private void CheckRequest()
        {
            if (m_Inputs.DeepCapture)
            {
                // no fastcapture checks are done here
                return;
            }

            // when the user changes the acquisition time, we need to re-calculate
            // acquisition points taking into account the sample rate and max IF buffer limits
            double availableSampleRate = ActiveIFDatabase.GetMaxSampleRate(m_Inputs.IFType);
            int maxPoints = ActiveIFDatabase.GetMaxIqPoints(m_Inputs.IFType);
            int acqPoints = m_Inputs.AcquisitionPoints;
            // Worked example: points 0, time 10e-3 s and IFBW 40e6. The bandwidth asks for 1.25 ×
            // 40e6 = 50e6 samples/s; if the IF allows only 30e6, the rate becomes 30e6 and
            // sampleTime 1/30e6 s. With at most 1,000,000 points, maxTime is about 33.3e-3 s, so
            // 10e-3 s stays.
            if (m_Inputs.AcquisitionPoints == 0 && m_Inputs.AcquisitionTime != 0)
            {
                double sampleTime = m_Inputs.SampleTime;
                // With IFBW 0 the request's own SampleTime is used. A non-positive available rate
                // leaves the derived rate uncapped.
                if (m_Inputs.IFBW != 0)
                {
                    var sampleRateConstrainedByBW = 1.25 * m_Inputs.IFBW;
                    var limitedSampleRate = sampleRateConstrainedByBW;
                    if (availableSampleRate > 0 && limitedSampleRate > availableSampleRate)
                    {
                        limitedSampleRate = availableSampleRate;
                    }

                    sampleTime = 1.0 / limitedSampleRate;
                }
                // Without a sample time no limit can be computed, so the request is left as it is.
                if (sampleTime == 0)
                {
                    return;
                }
                var maxTime = maxPoints * sampleTime;
                if (m_Inputs.AcquisitionTime > maxTime)
                {
                    m_Inputs.AcquisitionTime = maxTime;
                }
            }
            else
            {
                // This branch also runs when both points and time are 0, which leaves the points
                // at 0.
                m_Inputs.AcquisitionPoints = Math.Min(8000000, acqPoints);
            }
        }


        #endregion

        #region ISAInputOutputs implementation

        public CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            // On is stored as Off, so Setup and PreviewSettings keep copying system values in that
            // case.
            set { m_CopyFromSystemOnSetup = value == CopyFromSystemOnSetupType.On ? CopyFromSystemOnSetupType.Off : value; }
        }

        /// <summary>
        /// Pushes the instrument's I/O settings from m_IoSettings into the request: reference,
        /// signal input, resource handle, trigger and PXI outputs, mixer setup and multiport
        /// adapter settings. Clearing Dirty at the end lets Setup skip this step until the settings
        /// change again.
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            // SameAsCurrentSystem is called only under verbose tracing.
            if (m_IoSettings.TraceSwitch.TraceVerbose)
            {
                m_IoSettings.SameAsCurrentSystem();
            }
            m_Inputs.ArbIFOutFreq = m_IoSettings.AuxIFFreq;
            m_Inputs.AuxIFOutType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.AuxIFOut);
            m_Inputs.DCCoupled = m_IoSettings.DCCoupled;
            m_Inputs.ExternalReferenceFrequency = m_IoSettings.ExternalReferenceFrequency;
            // The system lock bandwidth is used only when ExtRefLockBwType is UseSystemSetting. An
            // explicit choice was already written by SetExtRefLockBwType.
            if (ExtRefLockBwType == PhysicsEnums.ExtRefLockBwType.UseSystemSetting)
            {
                m_Inputs.ExternalReferenceLockBWType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.ExternalReferenceFreqLockBW);
            }
            m_Inputs.FrequencyReferenceSource = MacEnumConverter.ToPhysicsEnum(m_IoSettings.FrequencyReferenceSource);
            m_Inputs.SignalInput = MacEnumConverter.ToPhysicsEnum(m_IoSettings.RFSignalInput, m_IoSettings.RFInputPort);
            m_Inputs.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);
            m_Inputs.Trigger1Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1Out);
            m_Inputs.Trigger1OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1OutPolarity);
            m_Inputs.Trigger2Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2Out);
            m_Inputs.Trigger2OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2OutPolarity);
            m_Inputs.Trigger3Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger3Out);
            m_Inputs.Trigger3OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger3OutPolarity);
            m_Inputs.Trigger4Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger4Out);
            m_Inputs.Trigger4OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger4OutPolarity);
            m_Inputs.UseRFPreselector = m_IoSettings.UseRFPreselector;
            // The settings' mixer setup is copied into the request's existing mixer setup object
            // with DeepCopy.
            m_Inputs.MixerSetup.DeepCopy(m_IoSettings.MixerSetup);
            m_Inputs.UseExternalSwitchBox = m_IoSettings.UseMPAdapter;
            m_Inputs.ExternalRxInSwitch = MacEnumConverter.ToPhysicsEnum(m_IoSettings.MPAdapterInputPort);
            m_Inputs.ExternalRxPreampOn = m_IoSettings.MPAdapterPreamp;
            m_Inputs.PxiTriggerOutput = MacEnumConverter.ToPhysicsEnum(m_IoSettings.PxiAnaTriggerOut);
            m_Inputs.PxiTriggerOutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.PxiAnaTriggerOutPolarity);
            m_Inputs.PxiTriggerOutputIndex = m_IoSettings.PxiAnaTriggerOutLine;
            m_Inputs.CustomUserPortEnabled = true;
            m_Inputs.IOBCustomOutput = m_IoSettings.IobCustomOutput;

            m_IoSettings.Dirty = false;
        }
        /// <summary>
        /// Called by Execute. A service LO mode other than Disabled takes precedence over the
        /// user's LOMode.
        /// </summary>
        protected void ApplySAInputOutputEnforceSettings()
        {
            if (m_IoSettings.ServiceLoMode == ServiceLoModeType.Disabled)
            {
                m_Inputs.LOMode = MacEnumConverter.ToPhysicsEnum(LOMode);
            }
            else
            {
                m_Inputs.LOMode = MacEnumConverter.ToPhysicsEnum(m_IoSettings.ServiceLoMode);
            }
        }

        /// <summary>
        /// Runs after a preview and copies most fields back in the reverse direction of
        /// ApplySAInputOutputSettings, so values physics changed show up in m_IoSettings. Some
        /// fields, such as the resource handle and the PXI trigger outputs, are not copied back.
        /// </summary>
        private void VerifySAInputOutputSettings()
        {
            m_IoSettings.AuxIFFreq = m_Inputs.ArbIFOutFreq;
            m_IoSettings.AuxIFOut = MacEnumConverter.ToSystemEnum(m_Inputs.AuxIFOutType);
            m_IoSettings.DCCoupled = m_Inputs.DCCoupled;
            m_IoSettings.ExternalReferenceFrequency = m_Inputs.ExternalReferenceFrequency;
            m_IoSettings.ExternalReferenceFreqLockBW = MacEnumConverter.ToSystemEnum(m_Inputs.ExternalReferenceLockBWType);
            m_IoSettings.FrequencyReferenceSource = MacEnumConverter.ToSystemEnum(m_Inputs.FrequencyReferenceSource);
            m_IoSettings.RFSignalInput = MacEnumConverter.ToSystemEnum(m_Inputs.SignalInput);
            m_IoSettings.Trigger1Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger1Output);
            m_IoSettings.Trigger1OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger1OutputPolarity);
            m_IoSettings.Trigger2Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger2Output);
            m_IoSettings.Trigger2OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger2OutputPolarity);
            m_IoSettings.Trigger3Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger3Output);
            m_IoSettings.Trigger3OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger3OutputPolarity);
            m_IoSettings.Trigger4Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger4Output);
            m_IoSettings.Trigger4OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger4OutputPolarity);
            m_IoSettings.UseRFPreselector = m_Inputs.UseRFPreselector;
            m_IoSettings.MixerSetup.DeepCopy(m_Inputs.MixerSetup);
            m_IoSettings.UseMPAdapter = m_Inputs.UseExternalSwitchBox;
            m_IoSettings.MPAdapterInputPort = MacEnumConverter.ToSystemEnum(m_Inputs.ExternalRxInSwitch);
            m_IoSettings.MPAdapterPreamp = m_Inputs.ExternalRxPreampOn;
            m_IoSettings.IobCustomOutput = m_Inputs.IOBCustomOutput;
        }

        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_IoSettings; }
        }

        #endregion

        public HwDataHandler HwDataHandler
        {
            get { return m_hwDataHandler; }
        }

        /// <summary>
        /// Picks the correction set by adapter use: the normal handlers when the multiport adapter
        /// is off, and the adapter handlers when it is on, each only if present with
        /// ApplyCorrections set. The result is ExternalAtten plus the summed corrections physics
        /// does not apply; otherwise it is just ExternalAtten.
        /// </summary>
        public double ApplyAmplitudeCorrectionWithoutHwSupport() {
            double extAtten = 0;
            if(AmpcorHandler != null && AmpcorHandler.ApplyCorrections == true && m_IoSettings.UseMPAdapter==false) {
                UpdateAmplitudeCorrectionValues();
                extAtten = ExternalAtten + GetAmpcorValue(AmpcorIDs);
            } else if (MPAdapterAmpcorHandler != null && MPAdapterAmpcorHandler.ApplyCorrections == true && m_IoSettings.UseMPAdapter == true) {
                UpdateMPAdapterAmplitudeCorrectionValues();
                extAtten = ExternalAtten + GetMPAdapterAmpcorValue(AmpcorIDs);
            } else {
                extAtten = ExternalAtten;
            }
            return extAtten;
        }

        /// <summary>
        /// Rebuilds each correction at CenterFrequency with zero span, so GetAmpcorValue reads
        /// values built for the current tuning.
        /// </summary>
        private void UpdateAmplitudeCorrectionValues()
        {
            for(int i=0;i<AmpcorHandler.Length;i++) {
                AmpcorHandler[i].CenterFreq = CenterFrequency;
                AmpcorHandler[i].Span = 0;
                AmpcorHandler[i].BuildFromXY();
            }
        }
        private void UpdateMPAdapterAmplitudeCorrectionValues()
        {
            for(int i=0;i<MPAdapterAmpcorHandler.Length;i++) {
                MPAdapterAmpcorHandler[i].CenterFreq = CenterFrequency;
                MPAdapterAmpcorHandler[i].Span = 0;
                MPAdapterAmpcorHandler[i].BuildFromXY();
            }
        }

        /// <summary>
        /// Keeps the IDs from ampcorOnInPhysics whose index, from AmpcorPhysicsUtil.GetAmpcorIndex,
        /// matches a handler that is on and applied to the port. Each handler takes at most one
        /// matching ID, and the result follows handler order. Null input returns null.
        /// </summary>
        protected virtual string[] GetPhysicsAmpcorIDs(string[] ampcorOnInPhysics)
        {
            if (ampcorOnInPhysics == null) return null;

            ArrayList physicsAmpcorIDs = new ArrayList();
            for (int i = 0; i < AmpcorHandler.Length; i++)
            {
                if (AmpcorHandler[i].On && AmpcorHandler[i].AppliedToPort)
                {
                    for (int j = 0, found = 0; j < ampcorOnInPhysics.Length && found == 0; j++)
                    {
                        if (i == AmpcorPhysicsUtil.GetAmpcorIndex(ampcorOnInPhysics[j]))
                        {
                            found = 1;
                            physicsAmpcorIDs.Add(ampcorOnInPhysics[j]);
                        }
                    }
                }
            }
            return (string[])physicsAmpcorIDs.ToArray(typeof(string));
        }
        
        /// <summary>
        /// Works like GetPhysicsAmpcorIDs, except adapter handler i matches physics index i plus
        /// AmpcorDefaultNumber. For example, if AmpcorDefaultNumber were 4, adapter handler 0 would
        /// match index 4.
        /// </summary>
        protected virtual string[] GetPhysicsMPAdapterAmpcorIDs(string[] ampcorOnInPhysics)
        {
            if (ampcorOnInPhysics == null) return null;
            
            ArrayList physicsAmpcorIDs = new ArrayList();
            for (int i = 0; i < MPAdapterAmpcorHandler.Length; i++)
            {
                if (MPAdapterAmpcorHandler[i].On && MPAdapterAmpcorHandler[i].AppliedToPort)
                {
                    for (int j = 0, found = 0; j < ampcorOnInPhysics.Length && found == 0; j++)
                    {
                        if (i + AmpcorPhysicsUtil.AmpcorDefaultNumber == AmpcorPhysicsUtil.GetAmpcorIndex(ampcorOnInPhysics[j]))
                        {
                            found = 1;
                            physicsAmpcorIDs.Add(ampcorOnInPhysics[j]);
                        }
                    }
                }
            }
            return (string[])physicsAmpcorIDs.ToArray(typeof(string));
        }

		
        /// <summary>
        /// Applies the software amplitude correction that WIP supports but physcis does not.
        /// Caller must replace its ExtAtten with the value returned from this function.
        ///
        /// As of physics 10.33, physics does not apply amplitude correction from WIP.
        /// SCPI does; so we add any amplitude correction that physics doesn't support
        /// to ExtAtten and let PHY apply the signed attenuation.
        /// </summary>
        /// <returns>returns new attenuation value to apply without hw support</returns>
        protected virtual double GetAmpcorValue(string[] ampcorOnInPhysics) {
            // Sums the first Y value of each correction that is on, applied to the port, has a
            // spectrum and is not applied by physics. Example: two such corrections at -1.5 and
            // 0.5 give -1.0.
            double extAtten = 0;

            for (int i = 0; i < AmpcorHandler.Length; i++)
            {
                if (AmpcorHandler[i].On && AmpcorHandler[i].AppliedToPort &&
                    AmpcorPhysicsUtil.AmpcorAppliedByPhysics(ampcorOnInPhysics, i) == false &&
                    AmpcorHandler[i].Spectrum != null)
                {
                    extAtten += AmpcorHandler[i].Spectrum.Y[0];
                }
            }

            return extAtten;
        }
        /// <summary>
        /// Adapter version: handler i is checked against physics index i plus AmpcorDefaultNumber,
        /// and the first Y values are summed the same way.
        /// </summary>
        protected virtual double GetMPAdapterAmpcorValue(string[] ampcorOnInPhysics)
        {
            double extAtten = 0;

            for (int i = 0; i < MPAdapterAmpcorHandler.Length; i++)
            {
                if (MPAdapterAmpcorHandler[i].On && MPAdapterAmpcorHandler[i].AppliedToPort &&
                    AmpcorPhysicsUtil.AmpcorAppliedByPhysics(ampcorOnInPhysics, i + AmpcorPhysicsUtil.AmpcorDefaultNumber) == false &&
                    MPAdapterAmpcorHandler[i].Spectrum != null)
                {
                    extAtten += MPAdapterAmpcorHandler[i].Spectrum.Y[0];
                }
            }
            return extAtten;
        }
    }
}
