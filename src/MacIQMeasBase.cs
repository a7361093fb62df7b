/*
 * Defines an abstract IQ measurement base that keeps every acquisition setting as a named entry in
 * the shared variable table, exposes each entry as a typed property, and drives an
 * RfAndBbIQAcqHandler through setup, execution, abort and disposal. Initialize must run before
 * anything touches the handler. It obtains or creates the handler, passes it the APD flag,
 * platform database and copy policy, registers the IO settings for replication, and subscribes to
 * the handler's Completed, NewData and Aborted events. Each SetupTask applies the IO settings,
 * copies the measurement's variables into the handler's variables of the same names (adding
 * amplitude-correction values to external attenuation in APD use), and then calls the handler's
 * Setup. When the handler reports data, the event callbacks signal the engine thread, which runs
 * the derived class's ExecutePostAcqProcess or ExecuteNewAcqProcess.
 */
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.Dsp;
using Agilent.SA.GPSA;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics;
using Agilent.SAPhysics.FrequencyMaskTrigger;
using Keysight.NativeMemory.Arrays;
using Keysight.SA.InstConfInterfaces;
using System;
using System.Collections;

#pragma warning disable 0618
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Abstract base class for IQ analyzer measurements. Contains all parameters that
    /// are applicable to IQ analyzer measurements and connection with acquisition handlers.
    /// All IQ analyzer measurements must inherit this class.
    /// </summary>
    public abstract class MacIQMeasBase : MacMeasBase, ISAInputOutput
    {
        ///<summary>
        ///The amount of RF power increase in dB collapsing back of video bandwidth region. The value increases 0.5 dB of trigger level
        ///to avoid spurious trigger set from noise maximum value.
        ///</summary>
        public const double MarginRfBurstRelTriggerInDB = 0.5;

        // acquisition handler related variables
        protected RfAndBbIQAcqHandler m_IQAcqHandler;     
		/// <summary>
		/// The three wrapped delegates live in fields so that Dispose can detach the same instances
		/// that InitializeCommon attached to the handler's Completed, NewData and Aborted events.
		/// </summary>
		private EventHandler m_acqCompletedEventHandler;
		private EventHandler m_acqNewDataEventHandler;
        private EventHandler m_acqAbortedEventHandler;

        // hardware settings
        protected SAInputOutputProperties m_IoSettings = null;

        // For observing Physics paramters
        protected Hashtable m_IqPhysicsParameterTable;

        /// <summary>
        /// Set only at the very end of Dispose, so a second Dispose call returns at once and does
        /// not unsubscribe or dispose the handler again.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Measurement-side copy policy. Initialize and the CopyFromSystemOnSetup setter hand
        /// ExecuteAutoWhenChanged to the handler unchanged and turn every other value into
        /// ExecuteAutoAlways. SetPhysicsIOParams copies system parameter values itself only when
        /// this field is Always.
        /// </summary>
        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ExecuteAutoWhenChanged;

        /// <summary>
        /// The setter writes the acquisition handler's flag before the base flag, so it
        /// dereferences m_IQAcqHandler and needs Initialize to have created it; the getter reads
        /// only the base state.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                m_IQAcqHandler.Enabled = value;
                base.Enabled = value;
            }
        }

        #region Constructor, destructor

        /// <summary>
        /// The engine thread and the IO settings object are prepared here, before any handler
        /// exists, so derived constructors can rely on both.
        /// </summary>
        protected MacIQMeasBase()
            : base()
        {
            // The key "AcqDone" must match the string that OnAcqDataReady passes to SignalEvent,
            // and "AcqNewData" the one OnAcqNewData passes; these names are the only link between
            // the handler's events and the post-processing methods.
            m_Thread.AddMethod("AcqDone", new EngineThread.EventDelegate(ExecutePostAcqProcess));
            // GetType() returns the runtime type even inside the base constructor, so a derived
            // class named ChannelMeas gets IO settings named "ChannelMeasSettings", bound to the
            // same m_Variables table.
            m_IoSettings = new SAInputOutputProperties(m_Variables, GetType().Name+"Settings");
            m_Thread.AddMethod("AcqNewData", new EngineThread.EventDelegate(ExecuteNewAcqProcess));
        }

        #endregion Constructor, destructor

        #region Initialization

        /// <summary>
        /// Protected void ConstructVariables()
        /// Override the ConstructVariables function to add new parameteres
        /// These variables that are attached to a measurement are accessible from outside
        /// the assembly for this measurement.
        /// </summary>
        protected override void ConstructVariables()
        {
            // Every key registered here is later read by a property cast or copied to the handler
            // in SetupParameterForIqAcqHandler. The boxed default fixes the type that each getter
            // unboxes, so AcquisitionPoints must stay int, FastCaptureLength long, and the
            // frequency entries double.
            m_Variables.Add("AmpcorHandler", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            m_Variables.Add("MPAdapterAmpcorHandler", new MPAdapterAmpcorHandler(16));
            // Ten group handlers, each built with the argument 9. InitializeCommon,
            // SetupParameterForIqAcqHandler, GetPhysicsAmpcorGroupIDs and GetAmpcorGroupValue all
            // loop over indices 0 to 9, so this count has to change together with those loops.
            var ag = new AmpcorGroupHandler[10];
            for (int index = 0; index < 10; index++)
            {
                // [ampcorIndex /   serialoptionsWdcid/ modeldependent]
                ag[index] = new AmpcorGroupHandler(9);
            }

            // Stored as an AmpcorGroupHandler[] but read back by the AmpcorGroupHandler property
            // as IAmpcorGroupHandler[]. The cast relies on array covariance, which holds because
            // the elements are reference types implementing that interface.
            m_Variables.Add("AmpcorGroupHandler", ag);
            m_Variables.Add("RecycleData", PhysicsEnums.OffLowMedHigh.High);
            m_Variables.Add("RFGain", 0.0);
            m_Variables.Add("TriggerDelayPoints", 0);
            m_Variables.Add("DataSourceLocation", "dummy");
            m_Variables.Add("DataSourceLocationType", PhysicsEnums.LocationType.Local);
            m_Variables.Add("DataSourceSimulationType", PhysicsEnums.SimulationType.Normal);

            // The default centre frequency depends on the hardware flag: 16e9 Hz when
            // IoUtils.IsIfioAsRfio is true and 1e9 Hz otherwise. Both CenterFrequency and
            // RFCenterFrequency receive the same value, so the routed CenterFrequency getter
            // matches the RF entry from the start.
            if (IoUtils.IsIfioAsRfio)
            {
                m_Variables.Add("CenterFrequency", 16.0e9);
                m_Variables.Add("RFCenterFrequency", 16.0e9);
            }
            else
            {
                m_Variables.Add("CenterFrequency", 1.0e9);
                m_Variables.Add("RFCenterFrequency", 1.0e9);
            }
            m_Variables.Add("ElecAttBypass", false);
            m_Variables.Add("ElecAttenuation", 0.0);
            m_Variables.Add("FrameTriggerPeriod", 0.000001);
            m_Variables.Add("FrameTriggerSync", PhysicsEnums.PeriodTrigSyncSource.None);
            m_Variables.Add("FrameTrigSyncRfBurstBandwidth", RfBurstTriggerBandwidth.Auto);
            m_Variables.Add("FrameTrigOffsetOnce", 0.0);
            m_Variables.Add("LOMode", PhysicsEnums.LOMode.Auto);
            m_Variables.Add("LowBandSwitchBypass", false);
            m_Variables.Add("MechAttenuation", 10.0);
            m_Variables.Add("MechAttenBypass", false);
            m_Variables.Add("SecondInputAttenuation", 20.0);
            m_Variables.Add("FrontEndGain", 0.0);
            m_Variables.Add("FrontEndGainMode", ManualAutoOff.Off);
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange());
            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("PreSelectorOffset", 0.0);

            // Starts as an empty array rather than null. SetupParameterForIqAcqHandler forwards
            // this entry and all the gate entries below only while this key is present in the
            // table.
            m_Variables.Add("HWAccListIqConfig", new ListInfo.ListIqInfo[0]);
            m_Variables.Add("GateRecoveryMode", PhysicsEnums.AutoManual.Auto);
            m_Variables.Add("GateMethod", PhysicsEnums.PhysicsGateMethod.None);
            m_Variables.Add("GateLevel", 5.0);
            m_Variables.Add("GateControl", PhysicsEnums.GateControl.Edge);
            m_Variables.Add("GatePolarity", PhysicsEnums.GatePolarity.Positive);
            m_Variables.Add("GateDelay", 0.0);

            m_Variables.Add("ResourceLock", Guid.Empty);

            m_Variables.Add("BBAuxChannelBandwidth", 10.0e6);
            m_Variables.Add("BBAuxChannelCenterFrequency", 0.0);
            m_Variables.Add("BBCenterFrequency", 0.0);
            m_Variables.Add("BBGainRangeI", BbiqGainRange.Auto);
            m_Variables.Add("BBGainRangeQ", BbiqGainRange.Auto);

            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.Standard);
            m_Variables.Add("TriggerLevel", 0.0);
            m_Variables.Add("TriggerSlope", PhysicsEnums.TriggerSlope.Positive);
            m_Variables.Add("TriggerSource", PhysicsEnums.TriggerSource.Free);
            m_Variables.Add("AutoTriggerTime", 0.0);
            m_Variables.Add("AutoTrigger", false);
            // Both tables start empty. OnAcqDataReady replaces StatusBits with the handler's table
            // when it cuts post-processing short for an out-of-range frequency.
            m_Variables.Add("ErrorsAndWarnings", new Hashtable());
            m_Variables.Add("StatusBits", new Hashtable());

            m_Variables.Add("ADCDirect", false);
            m_Variables.Add("ADCDither", PhysicsEnums.AdcDither.Off);
            m_Variables.Add("LoDither", false);
            m_Variables.Add("LoMixingMode", ImageShiftMixingLockEnum.Normal);
            m_Variables.Add("AcquisitionPoints", 0);
            m_Variables.Add("AcquisitionTime", 0.0);
            m_Variables.Add("DataFormat", PhysicsEnums.DataFormat.Float);
            m_Variables.Add("ExternalAtten", 0.0);
            m_Variables.Add("FilterShape", PhysicsEnums.RBWType.FlatTop);
            m_Variables.Add("ChannelFilterShape", PhysicsEnums.ChannelFilterShapeEnum.None);
            m_Variables.Add("ChannelFilterAlpha", 0.5);
            m_Variables.Add("ChannelFilterBandwidth", 10.0e6);
            m_Variables.Add("IFBW", 10.0e6);
            m_Variables.Add("IFGain", 0.0);
            m_Variables.Add("IFType", PhysicsEnums.IFTypes.Narrow);
            m_Variables.Add("IFTypeAuto", MiscEnums.IFAutomationType.None);
            m_Variables.Add("IFPathSelectionScheme", MiscEnums.IFPathSelectionScheme.B);
            m_Variables.Add("PreFilterBW", 10.0e6);
            m_Variables.Add("PreFilterEnable", PhysicsEnums.PreFilterEnable.Off);
            m_Variables.Add("SampleTime", 0.0);
            m_Variables.Add("VideoDecimation", 1);
            m_Variables.Add("VideoDecimationMode", PhysicsEnums.AutoManual.Manual);
            m_Variables.Add("TimeCorrections", PhysicsEnums.OnOff.On);
            m_Variables.Add("TriggerTimeout", 0.0);

            // Acquisition Results
            m_Variables.Add("ActualAcquisitionPoints", 0);
            // Result entries: the read-only properties ActualAcquisitionPoints, ActualIFBw,
            // ActualAcqTime and Data only read them, and no method in this class writes them after
            // construction.
            m_Variables.Add("ActualIFBW", 10.0e6);
            m_Variables.Add("ActualAcqTime", 0.0);
            m_Variables.Add("TriggerInterpolatorTime", 0.0);
            m_Variables.Add("Data", new double[0]);
            m_Variables.Add("SampleInterval", 0.0);
            m_Variables.Add("ArbitrarySampleRate", false);

            m_Variables.Add("ExtendIfFlatness", false);

            m_Variables.Add("PhysicsServerLocation", "localhost");
            m_Variables.Add("PreAmpMode", PhysicsEnums.PreAmpMode.Off);

            m_Variables.Add("RfBurstTriggerLevelType", Agilent.SA.Types.RfBurstTriggerLevelType.Fixed);
            m_Variables.Add("RfBurstTriggerBandwidth", RfBurstTriggerBandwidth.Auto);

            m_Variables.Add("AccumulationMode", PhysicsEnums.AccumulationMode.Off);
            m_Variables.Add("AccumulationCount", 1);
            m_Variables.Add("AccumulationPeriod", 0);

            m_Variables.Add("ClippingLevel", -999.0);
            m_Variables.Add("DBFS", -999.0);

            // Frequency Mask Trigger
            m_Variables.Add("FrequencyMaskTriggerSetup", new FrequencyMaskTriggerSetup());

            // TriggerTimeQualify
            m_Variables.Add("TriggerTimeQualificationCriterion", TriggerTimeQualificationCriteria.None);
            m_Variables.Add("TriggerTimeQualifyDuration1", 0.0);
            m_Variables.Add("TriggerTimeQualifyDuration2", 0.0);

            m_Variables.Add("FastCaptureActivated", false);
            // The 0L literal boxes a long, which matches the (long) unboxing in FastCaptureLength;
            // a plain 0 would box an int and make that getter throw InvalidCastException.
            m_Variables.Add("FastCaptureLength", 0L);
            m_Variables.Add("FastCaptureDataFormat", FastCaptureDataFormatType.Reserved);


            // Hooks CenterFrequency so that its reads and writes go through GetCenterFrequency and
            // SetCenterFrequency. These route to BBCenterFrequency or RFCenterFrequency depending
            // on which input is active, so CenterFrequency acts as an alias rather than a value of
            // its own.
            m_Variables["CenterFrequency"].Getter += new GetValueHandler(GetCenterFrequency);
            m_Variables["CenterFrequency"].Setter += new SetValueHandler(SetCenterFrequency);

            // SA MAC Platform DB
            m_Variables.Add("PlatformDatabase", IoUtils.SystemPlatformDatabase);

            // SmartPhone IQ Playback Measurement
            m_Variables.Add("Shift", 1.0e0);
            m_Variables.Add("Offset", 2.09715200000000e6); // Each ACLR signal BW measurement
            m_Variables.Add("MeasurementTime", 1.0e0);
            m_Variables.Add("CenterAmptd", -50.0e0);
            m_Variables.Add("SingleCapture", true);

            // SetupOnly and the five entries above it are forwarded to handler variables of the
            // same names at the end of SetupParameterForIqAcqHandler; this class reads them
            // nowhere else.
            m_Variables.Add("SetupOnly", false);
        }

        /// <summary>
        /// Each property from here on is a typed view over one m_Variables entry. The getter
        /// unboxes with an exact cast, so a value of another type stored through the table directly
        /// makes it throw InvalidCastException. A value set here reaches the handler only when the
        /// next SetupTask copies it over.
        /// </summary>
        public double BBAuxChannelBandwidth
        {
            get { return (double)m_Variables["BBAuxChannelBandwidth"].Value; }
            set { m_Variables["BBAuxChannelBandwidth"].Value = value; }
        }

        public double BBAuxChannelCenterFrequency
        {
            get { return (double)m_Variables["BBAuxChannelCenterFrequency"].Value; }
            set { m_Variables["BBAuxChannelCenterFrequency"].Value = value; }
        }

        public double BBCenterFrequency
        {
            get { return (double)m_Variables["BBCenterFrequency"].Value; }
            set { m_Variables["BBCenterFrequency"].Value = value; }
        }

        /// <summary>
        /// Because of the hooks installed in ConstructVariables, reading returns BBCenterFrequency
        /// or RFCenterFrequency, and writing stores into one of them, depending on
        /// ActiveInput.BasebandIsActive at the time of the call.
        /// </summary>
        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            set { m_Variables["CenterFrequency"].Value = value; }
        }

        /// <summary>
        /// This entry, not CenterFrequency, is what the handler receives as RFCenterFrequency
        /// during setup. Setting CenterFrequency changes it only while the baseband input is
        /// inactive.
        /// </summary>
        public double RFCenterFrequency
        {
            get { return (double)m_Variables["RFCenterFrequency"].Value; }
            set { m_Variables["RFCenterFrequency"].Value = value; }
        }

        public string DataSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }

        public PhysicsEnums.LocationType DataSourceLocationType
        {
            get { return (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }

        public PhysicsEnums.SimulationType DataSourceSimulationType
        {
            get { return (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }

        public bool ElecAttBypass
        {
            get { return (bool)m_Variables["ElecAttBypass"].Value; }
            set { m_Variables["ElecAttBypass"].Value = value; }
        }

        public double ElecAttenuation
        {
            get { return (double)m_Variables["ElecAttenuation"].Value; }
            set { m_Variables["ElecAttenuation"].Value = value; }
        }

        /// <summary>
        /// Copied to the handler together with FrameTriggerPeriod, FrameTrigOffsetOnce and
        /// FrameTrigSyncRfBurstBandwidth on every setup; this class applies no checks to any of
        /// them.
        /// </summary>
        public PhysicsEnums.PeriodTrigSyncSource FrameTriggerSync
        {
            get { return (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }
        public RfBurstTriggerBandwidth FrameTrigSyncRfBurstBandwidth
        {
            get { return (RfBurstTriggerBandwidth)m_Variables["FrameTrigSyncRfBurstBandwidth"].Value; }
            set
            {
                m_Variables["FrameTrigSyncRfBurstBandwidth"].Value = value;
            }
        }

        public double FrameTriggerPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }

        public double FrameTrigOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }

        public PhysicsEnums.LOMode LOMode
        {
            get { return (PhysicsEnums.LOMode)m_Variables["LOMode"].Value; }
            set { m_Variables["LOMode"].Value = value; }
        }

        public bool LowBandSwitchBypass
        {
            get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
        }

        /// <summary>
        /// The property names differ from the stored keys: FeGain uses "FrontEndGain", and
        /// FeGainMode below uses "FrontEndGainMode". These are the keys copied to the handler.
        /// </summary>
        public double FeGain
        {
            get { return (double)m_Variables["FrontEndGain"].Value; }
            set { m_Variables["FrontEndGain"].Value = value; }
        }

        public ManualAutoOff FeGainMode
        {
            get { return (ManualAutoOff)m_Variables["FrontEndGainMode"].Value; }
            set { m_Variables["FrontEndGainMode"].Value = value; }
        }

        /// <summary>
        /// Forwarded to the handler only when IoUtils.RFInputPowerRangingAvailable is true;
        /// otherwise a value set here stays in the measurement and is never used.
        /// </summary>
        public IRFInputPowerRange RFInputPowerRange
        {
            get { return (IRFInputPowerRange)m_Variables["RFInputPowerRange"].Value; }
            set { m_Variables["RFInputPowerRange"].Value = value; }
        }
        public double MechAttenuation
        {
            get { return (double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }

        /// <summary>
        /// Stored under the shorter key "MechAttenBypass", which is also the handler key it is
        /// copied to.
        /// </summary>
        public bool MechanicalAttenuationBypass
        {
            get { return (bool)m_Variables["MechAttenBypass"].Value; }
            set { m_Variables["MechAttenBypass"].Value = value; }
        }

        public double SecondInputAttenuation
        {
            get { return (double)m_Variables["SecondInputAttenuation"].Value; }
            set { m_Variables["SecondInputAttenuation"].Value = value; }
        }

        public bool UsePreSelector
        {
            get { return (bool)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }

        public double PreSelectorOffset
        {
            get { return (double)m_Variables["PreSelectorOffset"].Value; }
            set { m_Variables["PreSelectorOffset"].Value = value; }
        }

        /// <summary>
        /// The gate settings that follow are forwarded together with this list, all inside the same
        /// check that the "HWAccListIqConfig" key exists.
        /// </summary>
        public ListInfo.ListIqInfo[] HWAccListIqConfig
        {
            get { return (ListInfo.ListIqInfo[])m_Variables["HWAccListIqConfig"].Value; }
            set { m_Variables["HWAccListIqConfig"].Value = value; }
        }

        public PhysicsEnums.AutoManual GateRecoveryMode
        {
            get { return (PhysicsEnums.AutoManual)m_Variables["GateRecoveryMode"].Value; }
            set { m_Variables["GateRecoveryMode"].Value = value; }
        }

        public PhysicsEnums.PhysicsGateMethod GateMethod
        {
            get { return (PhysicsEnums.PhysicsGateMethod)m_Variables["GateMethod"].Value; }
            set { m_Variables["GateMethod"].Value = value; }
        }

        public double GateLevel
        {
            get { return (double)m_Variables["GateLevel"].Value; }
            set { m_Variables["GateLevel"].Value = value; }
        }

        public PhysicsEnums.GateControl GateControl
        {
            get { return (PhysicsEnums.GateControl)m_Variables["GateControl"].Value; }
            set { m_Variables["GateControl"].Value = value; }
        }

        public PhysicsEnums.GatePolarity GatePolarity
        {
            get { return (PhysicsEnums.GatePolarity)m_Variables["GatePolarity"].Value; }
            set { m_Variables["GatePolarity"].Value = value; }
        }

        public double GateDelay
        {
            get { return (double)m_Variables["GateDelay"].Value; }
            set { m_Variables["GateDelay"].Value = value; }
        }

        public Guid ResourceLock
        {
            get { return (Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }

        public double TriggerDelay
        {
            get { return (double)m_Variables["TriggerDelay"].Value; }
            set { m_Variables["TriggerDelay"].Value = value; }
        }

        public bool TriggerDelayState
        {
            get { return (bool)m_Variables["TriggerDelayState"].Value; }
            set { m_Variables["TriggerDelayState"].Value = value; }
        }

        public int TriggerDelayPoints
        {
            get { return (int)m_Variables["TriggerDelayPoints"].Value; }
            set { m_Variables["TriggerDelayPoints"].Value = value; }
        }

        public double TriggerHoldoff
        {
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set { m_Variables["TriggerHoldoff"].Value = value; }
        }

        /// <summary>
        /// Gates TriggerHoldoff. When this is false, setup sends 0.0 as the handler's holdoff
        /// whatever TriggerHoldoff holds; when true, it sends the stored holdoff unchanged.
        /// </summary>
        public bool TriggerHoldoffMode
        {
            get { return (bool)m_Variables["TriggerHoldoffMode"].Value; }
            set { m_Variables["TriggerHoldoffMode"].Value = value; }
        }

        public TriggerHoldoffType TriggerHoldoffType
        {
            get { return (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value; }
            set { m_Variables["TriggerHoldoffType"].Value = value; }
        }

        public double TriggerLevel
        {
            get { return (double)m_Variables["TriggerLevel"].Value; }
            set { m_Variables["TriggerLevel"].Value = value; }
        }

        public PhysicsEnums.TriggerSlope TriggerSlope
        {
            get { return (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value; }
            set { m_Variables["TriggerSlope"].Value = value; }
        }

        /// <summary>
        /// Besides being forwarded, the source decides two things here: FMT makes setup forward
        /// FrequencyMaskTriggerSetup, and RFBurst with a Relative level type enables the margin
        /// logic in SyncTriggerLevel and UpdateTriggerLevel.
        /// </summary>
        public PhysicsEnums.TriggerSource TriggerSource
        {
            get { return (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
        }

        public double AutoTriggerTime
        {
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }

        public bool AutoTrigger
        {
            get { return (bool)m_Variables["AutoTrigger"].Value; }
            set { m_Variables["AutoTrigger"].Value = value; }
        }

        public Hashtable ErrorsAndWarnings
        {
            get { return (Hashtable)m_Variables["ErrorsAndWarnings"].Value; }
            set { m_Variables["ErrorsAndWarnings"].Value = value; }
        }

        /// <summary>
        /// OnAcqDataReady overwrites this entry with the handler's status table when the handler
        /// flags MeasInvalidFreqOutOfRange.
        /// </summary>
        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
            set { m_Variables["StatusBits"].Value = value; }
        }

        public bool ADCDirect
        {
            get { return (bool)m_Variables["ADCDirect"].Value; }
            set { m_Variables["ADCDirect"].Value = value; }
        }

        public PhysicsEnums.AdcDither ADCDither
        {
            get { return (PhysicsEnums.AdcDither)m_Variables["ADCDither"].Value; }
            set { m_Variables["ADCDither"].Value = value; }
        }

        public bool LoDither
        {
            get { return (bool)m_Variables["LoDither"].Value; }
            set { m_Variables["LoDither"].Value = value; }
        }

        public ImageShiftMixingLockEnum LoMixingMode
        {
            get { return (ImageShiftMixingLockEnum)m_Variables["LoMixingMode"].Value; }
            set { m_Variables["LoMixingMode"].Value = value; }
        }

        /// <summary>
        /// Set accumulation mode, physics enum type
        /// </summary>
        public PhysicsEnums.AccumulationMode AccumulationMode
        {
            get { return (PhysicsEnums.AccumulationMode)m_Variables["AccumulationMode"].Value; }
            set { m_Variables["AccumulationMode"].Value = value; }
        }

        /// <summary>
        /// The number of accumulations to average over.
        /// </summary>
        public int AccumulationCount
        {
            get { return (int)m_Variables["AccumulationCount"].Value; }
            set { m_Variables["AccumulationCount"].Value = value; }
        }

        /// <summary>
        /// Set accumulation repeat period, number of points
        /// </summary>
        public int AccumulationPeriod
        {
            get { return (int)m_Variables["AccumulationPeriod"].Value; }
            set { m_Variables["AccumulationPeriod"].Value = value; }
        }

        /// <summary>
        /// Sent to the handler only while TriggerSource is FMT; for any other source setup writes
        /// null into the handler's entry, so the handler never sees a stale mask.
        /// </summary>
        public FrequencyMaskTriggerSetup FrequencyMaskTriggerSetup
        {
            get { return (FrequencyMaskTriggerSetup)m_Variables["FrequencyMaskTriggerSetup"].Value; }
            set { m_Variables["FrequencyMaskTriggerSetup"].Value = value; }
        }

        public TriggerTimeQualificationCriteria TriggerTimeQualificationCriterion
        {
            get { return (TriggerTimeQualificationCriteria)m_Variables["TriggerTimeQualificationCriterion"].Value; }
            set { m_Variables["TriggerTimeQualificationCriterion"].Value = value; }
        }

        public double TriggerTimeQualifyDuration1
        {
            get { return (double)m_Variables["TriggerTimeQualifyDuration1"].Value; }
            set { m_Variables["TriggerTimeQualifyDuration1"].Value = value; }
        }

        public double TriggerTimeQualifyDuration2
        {
            get { return (double)m_Variables["TriggerTimeQualifyDuration2"].Value; }
            set { m_Variables["TriggerTimeQualifyDuration2"].Value = value; }
        }

        public int AcquisitionPoints
        {
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        public double AcquisitionTime
        {
            get { return (double)m_Variables["AcquisitionTime"].Value; }
            set { m_Variables["AcquisitionTime"].Value = value; }
        }

        public PhysicsEnums.DataFormat DataFormat
        {
            get { return (PhysicsEnums.DataFormat)m_Variables["DataFormat"].Value; }
            set { m_Variables["DataFormat"].Value = value; }
        }

        public double ExternalAtten
        {
            get { return (double)m_Variables["ExternalAtten"].Value; }
            set { m_Variables["ExternalAtten"].Value = value; }
        }

        public PhysicsEnums.RBWType FilterShape
        {
            get { return (PhysicsEnums.RBWType)m_Variables["FilterShape"].Value; }
            set { m_Variables["FilterShape"].Value = value; }
        }

        public PhysicsEnums.ChannelFilterShapeEnum ChannelFilterShape
        {
            get { return (PhysicsEnums.ChannelFilterShapeEnum)m_Variables["ChannelFilterShape"].Value; }
            set { m_Variables["ChannelFilterShape"].Value = value; }
        }

        public double ChannelFilterAlpha
        {
            get { return (double)m_Variables["ChannelFilterAlpha"].Value; }
            set { m_Variables["ChannelFilterAlpha"].Value = value; }
        }

        public double ChannelFilterBandwidth
        {
            get { return (double)m_Variables["ChannelFilterBandwidth"].Value; }
            set { m_Variables["ChannelFilterBandwidth"].Value = value; }
        }

        public double IFBW
        {
            get { return (double)m_Variables["IFBW"].Value; }
            set { m_Variables["IFBW"].Value = value; }
        }

        public bool ExtendIfFlatness
        {
            get { return (bool)m_Variables["ExtendIfFlatness"].Value; }
            set { m_Variables["ExtendIfFlatness"].Value = value; }
        }

        public double IFGain
        {
            get { return (double)m_Variables["IFGain"].Value; }
            set { m_Variables["IFGain"].Value = value; }
        }

        public PhysicsEnums.IFTypes IFType
        {
            get { return (PhysicsEnums.IFTypes)m_Variables["IFType"].Value; }
            set { m_Variables["IFType"].Value = value; }
        }

        public MiscEnums.IFAutomationType IFTypeAuto
        {
            get { return (MiscEnums.IFAutomationType)m_Variables["IFTypeAuto"].Value; }
            set { m_Variables["IFTypeAuto"].Value = value; }
        }

        public MiscEnums.IFPathSelectionScheme IFPathSelectionScheme
        {
            get { return (MiscEnums.IFPathSelectionScheme)m_Variables["IFPathSelectionScheme"].Value; }
            set { m_Variables["IFPathSelectionScheme"].Value = value; }
        }

        public double PreFilterBW
        {
            get { return (double)m_Variables["PreFilterBW"].Value; }
            set { m_Variables["PreFilterBW"].Value = value; }
        }

        public PhysicsEnums.PreFilterEnable PreFilterEnable
        {
            get { return (PhysicsEnums.PreFilterEnable)m_Variables["PreFilterEnable"].Value; }
            set { m_Variables["PreFilterEnable"].Value = value; }
        }

        public double SampleTime
        {
            get { return (double)m_Variables["SampleTime"].Value; }
            set { m_Variables["SampleTime"].Value = value; }
        }

        public int VideoDecimation
        {
            get { return (int)m_Variables["VideoDecimation"].Value; }
            set { m_Variables["VideoDecimation"].Value = value; }
        }

        public PhysicsEnums.AutoManual VideoDecimationMode
        {
            get { return (PhysicsEnums.AutoManual)m_Variables["VideoDecimationMode"].Value; }
            set { m_Variables["VideoDecimationMode"].Value = value; }
        }

        public PhysicsEnums.OnOff TimeCorrections
        {
            get { return (PhysicsEnums.OnOff)m_Variables["TimeCorrections"].Value; }
            set { m_Variables["TimeCorrections"].Value = value; }
        }

        public double TriggerTimeout
        {
            get { return (double)m_Variables["TriggerTimeout"].Value; }
            set { m_Variables["TriggerTimeout"].Value = value; }
        }

        /// <summary>
        /// acquisition result of the number of points. Valid after completion of the measurement.
        /// </summary>
        public int ActualAcquisitionPoints
        {
            // Read-only and never written by this class after construction, so it reports the
            // registered default of 0 unless the entry is changed through the variable table.
            get { return (int)m_Variables["ActualAcquisitionPoints"].Value; }
        }

        /// <summary>
        /// acquisition result of IFBW. Valid after completion of the measurement.
        /// </summary>
        public double ActualIFBw { get { return (double)m_Variables["ActualIFBW"].Value; } }

        /// <summary>
        /// acquisition result time. Valid after completion of the measurement.
        /// </summary>
        public double ActualAcqTime
        {
            get { return (double)m_Variables["ActualAcqTime"].Value; }
        }

        public double TriggerInterpolatorTime
        {
            get { return (double)m_Variables["TriggerInterpolatorTime"].Value; }
            set { m_Variables["TriggerInterpolatorTime"].Value = value; }
        }

        /// <summary>
        /// Returns the array held in the table, which starts as an empty array rather than null.
        /// </summary>
        public double[] Data
        {
            get { return (double[])m_Variables["Data"].Value; }
        }

        public float[] DataFloat
        {
            get { return (float[])m_Variables["DataFloat"].Value; }
        }

        public double SampleInterval
        {
            get { return (double)m_Variables["SampleInterval"].Value; }
            set { m_Variables["SampleInterval"].Value = value; }
        }

        public bool ArbitrarySampleRate
        {
            get { return (bool)m_Variables["ArbitrarySampleRate"].Value; }
            set { m_Variables["ArbitrarySampleRate"].Value = value; }
        }

        public string PhysicsServerLocation
        {
            get { return (string)m_Variables["PhysicsServerLocation"].Value; }
            set { m_Variables["PhysicsServerLocation"].Value = value; }
        }

        public PhysicsEnums.PreAmpMode PreAmpMode
        {
            get { return (PhysicsEnums.PreAmpMode)m_Variables["PreAmpMode"].Value; }
            set { m_Variables["PreAmpMode"].Value = value; }
        }

        /// <summary>
        /// It indicates the bandwidth of RF Burst trigger.
        /// When the trigger source is RF Burst, this option can be specified.
        /// </summary>
        public RfBurstTriggerLevelType RfBurstTriggerLevelType
        {
            // Together with TriggerSource set to RFBurst, the value Relative turns on the half-dB
            // margin handling in SyncTriggerLevel and UpdateTriggerLevel; setup also forwards it
            // through this same property.
            get { return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value; }
            set { m_Variables["RfBurstTriggerLevelType"].Value = value; }
        }

        /// <summary>
        /// It indicates the bandwidth of RF Burst trigger.
        /// When the trigger source is RF Burst, this option can be specified.
        /// </summary>
        public RfBurstTriggerBandwidth RfBurstTriggerBandwidth
        {
            get { return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value; }
            set { m_Variables["RfBurstTriggerBandwidth"].Value = value; }
        }

        /// <summary>
        /// Stored and forwarded under "BBGainRangeI"; BbiqQRange below uses "BBGainRangeQ".
        /// </summary>
        public BbiqGainRange BbiqIRange
        {
            get { return (BbiqGainRange)m_Variables["BBGainRangeI"].Value; }
            set { m_Variables["BBGainRangeI"].Value = value; }
        }

        public BbiqGainRange BbiqQRange
        {
            get { return (BbiqGainRange)m_Variables["BBGainRangeQ"].Value; }
            set { m_Variables["BBGainRangeQ"].Value = value; }
        }

        /// <summary>
        /// Has no table entry and lives only on the handler. Before Initialize it reads as true and
        /// silently ignores writes.
        /// </summary>
        public bool BBUsePrecalculatedPointsToSampleRate
        {
            get { return m_IQAcqHandler == null ? true : m_IQAcqHandler.BBUsePrecalculatedPointsToSampleRate; }
            set
            {
                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.BBUsePrecalculatedPointsToSampleRate = value;
                }
            }
        }

        /// <summary>
        /// Also lives only on the handler and is not part of the copy made during setup, so a
        /// change takes effect at once on the handler.
        /// </summary>
        public bool PipelinedAcqEnabled
        {
            get { return m_IQAcqHandler.PipelinedAcqEnabled; }
            set { m_IQAcqHandler.PipelinedAcqEnabled = value; }
        }

        /// <summary>
        /// Read-only view with the registered default of -999.0; no method in this class writes it.
        /// </summary>
        public double ClippingLevel
        {
            get { return (double)m_Variables["ClippingLevel"].Value; }
        }

        public double DbFS
        {
            get { return (double)m_Variables["DBFS"].Value; }
        }

        public bool FastCaptureActivated
        {
            get { return (bool)m_Variables["FastCaptureActivated"].Value; }
            set { m_Variables["FastCaptureActivated"].Value = value; }
        }
        public long FastCaptureLength
        {
            get { return (long)m_Variables["FastCaptureLength"].Value; }
            set { m_Variables["FastCaptureLength"].Value = value; }
        }
        public FastCaptureDataFormatType FastCaptureDataFormat
        {
            get { return (FastCaptureDataFormatType)m_Variables["FastCaptureDataFormat"].Value; }
            set { m_Variables["FastCaptureDataFormat"].Value = value; }
        }

        /// <summary>
        /// Returns Ampcor Handler for future modifications.
        /// Invalid when MP Adapter is used.
        /// </summary>
        public AmpcorHandler AmpcorHandler
        {
            get { return (AmpcorHandler)m_Variables["AmpcorHandler"].Value; }
        }

        public MPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get { return (MPAdapterAmpcorHandler)m_Variables["MPAdapterAmpcorHandler"].Value; }
        }

        /// <summary>
        /// Index i selects a group, and the correction helpers use element [8] of each group as
        /// that group's correction entry.
        /// </summary>
        public IAmpcorGroupHandler[] AmpcorGroupHandler
        {
            get { return (IAmpcorGroupHandler[])m_Variables["AmpcorGroupHandler"].Value; }
        }

        /// <summary>
        /// Only non-null values are stored. This setter does not forward to the handler, which
        /// receives the database once, during Initialize.
        /// </summary>
        public virtual Hashtable PlatformDatabase
        {
            get { return (Hashtable)m_Variables["PlatformDatabase"].Value; }
            set
            {
                if (value != null)
                {
                    m_Variables["PlatformDatabase"].Value = value;
                }
                else
                {
                    // On null input the debug assertion reports the problem and the previous
                    // database stays in place.
                    AssertUtil.DebugAssert("MacIQMeasBase.PlatformDatabase", false,
                                           "Given PlatformDatabase is invalid(null).", "", null);
                }
            }
        }

        public double Offset
        {
            get { return (double)m_Variables["Offset"].Value; }
            set { m_Variables["Offset"].Value = value; }
        }

        public double Shift
        {
            get { return (double)m_Variables["Shift"].Value; }
            set { m_Variables["Shift"].Value = value; }
        }

        public double MeasurementTime
        {
            get { return (double)m_Variables["MeasurementTime"].Value; }
            set { m_Variables["MeasurementTime"].Value = value; }
        }

        public double CenterAmptd
        {
            get { return (double)m_Variables["CenterAmptd"].Value; }
            set { m_Variables["CenterAmptd"].Value = value; }
        }

        public bool SingleCapture
        {
            get { return (bool)m_Variables["SingleCapture"].Value; }
            set { m_Variables["SingleCapture"].Value = value; }
        }

        public bool SetupOnly
        {
            get { return (bool)m_Variables["SetupOnly"].Value; }
            set { m_Variables["SetupOnly"].Value = value; }
        }

		/// <summary>
		/// Yields null before Initialize and after Dispose, because the null-conditional operator
		/// stops at the missing handler.
		/// </summary>
		public HwDataHandler HwDataHandler
		{
			get
			{ return m_IQAcqHandler?.HwDataHandler; }
		}
        #endregion Initialization

        #region Public Methods and Properties

		/// <summary>
		/// The single-argument form always initializes for non-APD use.
		/// </summary>
		public override void Initialize(IMac acqHandler)
        {
            Initialize(acqHandler, false);
        }

        /// <summary>
        /// The order matters: the handler must exist before it is configured, IsApd and
        /// PlatformDatabase are set before the handler's own Initialize, IO replication is set up
        /// after that, and InitializeCommon comes last, once the handler is fully ready.
        /// </summary>
        public void Initialize(IMac acqHandler, bool isApd)
        {
            CreateConcreteIQAcqHandler(acqHandler);
            // SetupParameterForIqAcqHandler reads this flag on every setup to decide whether
            // amplitude-correction values are added to ExternalAtten.
            m_IQAcqHandler.IsApd = isApd;
            m_IQAcqHandler.PlatformDatabase = PlatformDatabase;
            m_IQAcqHandler.Initialize(null);
            // Same mapping as the CopyFromSystemOnSetup setter: ExecuteAutoWhenChanged passes
            // through unchanged, and any other policy, including Always, becomes ExecuteAutoAlways
            // on the handler.
            m_IQAcqHandler.CopyFromSystemOnSetup =
                m_CopyFromSystemOnSetup ==
                    CopyFromSystemOnSetupType.ExecuteAutoWhenChanged
                    ? CopyFromSystemOnSetupType.ExecuteAutoWhenChanged
                    : CopyFromSystemOnSetupType.ExecuteAutoAlways;

            // Registers the handler's IO outputs as replication targets and then pushes the
            // current settings to them at once. Dispose removes every entry from this list again.
            m_IoSettings.AddToReplicateList(m_IQAcqHandler.SAInputOutputs);
            ApplySAInputOutputSettings();
            InitializeCommon();
        }

        /// <summary>
        /// A handler passed in is adopted by reference, not copied, so this measurement disposes it
        /// in Dispose. Any other argument, null included, leads to a new handler.
        /// </summary>
        protected virtual void CreateConcreteIQAcqHandler(IMac acqHandler)
        {
            if (acqHandler != null && acqHandler is RfAndBbIQAcqHandler)
            {
                m_IQAcqHandler = (RfAndBbIQAcqHandler)acqHandler;
            }
            else
            {
                // Uses PhysicsServerLocation, which is "localhost" unless it is changed before
                // Initialize runs.
                m_IQAcqHandler = new RfAndBbIQAcqHandler(PhysicsServerLocation);
            }
            // Attaches the base class's array-manager observer to whichever handler was chosen,
            // adopted or new.
            m_IQAcqHandler.AddParentArrayManagerObserver(m_arrManObserver);
        }

        /// <summary>
        /// Must run after the handler exists. It attaches the three event callbacks and hands the
        /// handler all three correction collections in a neutral state.
        /// </summary>
        protected virtual void InitializeCommon()
        {
            m_acqCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnAcqDataReady), true);

            m_acqNewDataEventHandler = EventHandlerFactory.Create(new EventHandler(OnAcqNewData), true);

            // Aborted events go straight to the base SafeInvokeAbortedEvent, with no engine-thread
            // hop, unlike Completed and NewData.
            m_acqAbortedEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeAbortedEvent), true);

            m_IQAcqHandler.Completed += m_acqCompletedEventHandler;
            m_IQAcqHandler.NewData += m_acqNewDataEventHandler;
            m_IQAcqHandler.Aborted += m_acqAbortedEventHandler;

            // Every correction collection starts with corrections off, span 0 and one point.
            // SetupParameterForIqAcqHandler later checks ApplyCorrections to choose a branch, so
            // all of them start on its no-correction path.
            AmpcorHandler.ApplyCorrections = false;
            AmpcorHandler.SetSpanAll(0.0);
            AmpcorHandler.SetNumPointsAll(1);
            m_IQAcqHandler.AmpcorHandler = AmpcorHandler;

            MPAdapterAmpcorHandler.ApplyCorrections = false;
            MPAdapterAmpcorHandler.SetSpanAll(0.0);
            MPAdapterAmpcorHandler.SetNumPointsAll(1);
            m_IQAcqHandler.MPAdapterAmpcorHandler = MPAdapterAmpcorHandler;

            // Same neutral state for each of the ten group handlers before the array goes to the
            // handler.
            for (int ampcorIndex = 0; ampcorIndex < 10; ampcorIndex++)
            {
                AmpcorGroupHandler[ampcorIndex].ApplyCorrections = false;
                AmpcorGroupHandler[ampcorIndex].SetSpanAll(0.0);
                AmpcorGroupHandler[ampcorIndex].SetNumPointsAll(1);
            }
            m_IQAcqHandler.AmpcorGroupHandler = AmpcorGroupHandler;
        }

        /// <summary>
        /// Order: IO settings are applied first, then the measurement values are copied into the
        /// handler, then the handler's Setup runs, and only afterwards is the settings Dirty flag
        /// cleared.
        /// </summary>
        protected override void SetupTask()
        {
            SetPhysicsIOParams();

            SetupParameterForIqAcqHandler();
            m_IQAcqHandler.Setup();
            // Cleared only after the handler's Setup returns, so if Setup throws, the settings
            // stay marked as changed.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Skipped when the measurement is already aborted or has no handler, for example after
        /// Dispose.
        /// </summary>
        protected override void ExecuteTask()
        {
            if (!m_Aborted && m_IQAcqHandler != null)
            {
                m_IQAcqHandler.Execute();
            }
        }

        /// <summary>
        /// The base abort runs first, then the handler is told to abort if it exists.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            if (m_IQAcqHandler != null)
                m_IQAcqHandler.Abort();
        }

        /// <summary>
        /// Idempotent through m_disposed. The managed branch unregisters replication, detaches the
        /// three callbacks and disposes the handler, while both paths drop the two references
        /// before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (m_IoSettings != null)
                {
                    m_IoSettings.RemoveAllFromReplicateList();
                }
                if (m_IQAcqHandler != null)
                {
                    // Detaches the exact delegate instances stored during InitializeCommon before
                    // disposing, so the disposed handler no longer calls back into this
                    // measurement.
                    m_IQAcqHandler.Completed -= m_acqCompletedEventHandler;
                    m_IQAcqHandler.NewData -= m_acqNewDataEventHandler;
                    m_IQAcqHandler.Aborted -= m_acqAbortedEventHandler;

                    m_IQAcqHandler.Dispose();
                }
            }
            // The references are dropped on both paths, so later calls find null and the
            // null-checking members such as ExecuteTask, AbortTask and HwDataHandler do nothing.
            m_IoSettings = null;
            m_IQAcqHandler = null;
            base.Dispose(disposing);
            m_disposed = true;
        }

        #endregion Public Methods and Properties

        #region Protected Methods

        /// <summary>
        /// Runs on the handler's Completed event. Unless the measurement was aborted, it either
        /// signals post-processing on the engine thread or, for an out-of-range frequency, finishes
        /// at once.
        /// </summary>
        protected virtual void OnAcqDataReady(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                // An out-of-range frequency skips ExecutePostAcqProcess entirely: the handler's
                // status bits are published and Completed is raised directly with null event
                // arguments.
                if (m_IQAcqHandler.StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
                {
                    m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
                    SafeInvokeCompletedEvent(this, null);
                    return;
                }
                // Hands the rest of the work to the engine thread, which runs
                // ExecutePostAcqProcess as registered in the constructor.
                m_Thread.SignalEvent("AcqDone");
            }
        }

        /// <summary>
        /// Relays each NewData event to the engine thread as "AcqNewData", which runs
        /// ExecuteNewAcqProcess; events that arrive after an abort are dropped.
        /// </summary>
        protected virtual void OnAcqNewData(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("AcqNewData");
            }
        }

        /// <summary>
        /// Derived classes turn the finished acquisition into results here. It runs on the engine
        /// thread, never for aborted runs and never for out-of-range runs.
        /// </summary>
        protected abstract void ExecutePostAcqProcess();

        /// <summary>
        /// No-op by default; override it to process partial data as NewData events arrive.
        /// </summary>
        protected virtual void ExecuteNewAcqProcess()
        {
        }

        /// <summary>
        /// Returns the physics correction IDs that match standard correction entries which are On
        /// and AppliedToPort. For example, if entries 0 and 2 are enabled and the physics list
        /// holds IDs whose indices are 2 and 5, only the ID with index 2 is returned.
        /// </summary>
        protected virtual string[] GetPhysicsAmpcorIDs(string[] ampcorOnInPhysics)
        {
            if (ampcorOnInPhysics == null)
            {
                return null;
            }

            var physicsIDs = new ArrayList();

            for (int index = 0; index < AmpcorHandler.Length; index++)
            {
                bool ampcorIn = false;
                if (AmpcorHandler[index].On && AmpcorHandler[index].AppliedToPort)
                {
                    // The inner loop stops at the first match, so each entry contributes at most
                    // one ID even if several physics IDs map to the same index.
                    for (int index2 = 0; index2 < ampcorOnInPhysics.Length && ampcorIn == false; index2++)
                    {
                        if (index == AmpcorPhysicsUtil.GetAmpcorIndex(ampcorOnInPhysics[index2]))
                        {
                            ampcorIn = true;
                            physicsIDs.Add(ampcorOnInPhysics[index2]);
                        }
                    }
                }
            }
            // Returns an empty array when nothing matches; null comes back only for null input.
            return (string[])physicsIDs.ToArray(typeof(string));
        }

        /// <summary>
        /// Same matching as GetPhysicsAmpcorIDs, but for MP adapter entries, whose physics index is
        /// shifted by AmpcorDefaultNumber.
        /// </summary>
        protected virtual string[] GetPhysicsMPAdapterAmpcorIDs(string[] ampcorOnInPhysics)
        {
            if (ampcorOnInPhysics == null)
            {
                return null;
            }

            var physicsIDs = new ArrayList();

            for (int index = 0; index < MPAdapterAmpcorHandler.Length; index++)
            {
                bool ampcorIn = false;
                if (MPAdapterAmpcorHandler[index].On && MPAdapterAmpcorHandler[index].AppliedToPort)
                {
                    for (int index2 = 0; index2 < ampcorOnInPhysics.Length && ampcorIn == false; index2++)
                    {
                        // MP adapter entry i is numbered after the standard entries in the physics
                        // index space: entry 0 matches physics index AmpcorDefaultNumber, entry 1
                        // the next one, and so on.
                        if (index + AmpcorPhysicsUtil.AmpcorDefaultNumber ==
                            AmpcorPhysicsUtil.GetAmpcorIndex(ampcorOnInPhysics[index2]))
                        {
                            ampcorIn = true;
                            physicsIDs.Add(ampcorOnInPhysics[index2]);
                        }
                    }
                }
            }
            return (string[])physicsIDs.ToArray(typeof(string));
        }

        /// <summary>
        /// Group version of the ID lookup: group index 0 to 9 is compared with the physics index,
        /// using only element [8] of each group.
        /// </summary>
        protected virtual string[] GetPhysicsAmpcorGroupIDs(string[] ampcorOnInPhysics)
        {
            if (ampcorOnInPhysics == null)
            {
                return null;
            }

            var physicsIDs = new ArrayList();

            for (int ampcorIndex = 0; ampcorIndex < 10; ampcorIndex++)
            {
                // [ampcorIndex / serialoptionsWdcid / modeldependent]
                if (AmpcorGroupHandler[ampcorIndex][8].On)
                {
                    // The group takes part when its element [8] is On. As in the other lookups, at
                    // most one physics ID is collected per group.
                    bool ampcorIn = false;
                    for (int index2 = 0; index2 < ampcorOnInPhysics.Length && ampcorIn == false; index2++)
                    {
                        if (ampcorIndex == AmpcorPhysicsUtil.GetAmpcorIndex(ampcorOnInPhysics[index2]))
                        {
                            ampcorIn = true;
                            physicsIDs.Add(ampcorOnInPhysics[index2]);
                        }
                    }
                }
            }
            return (string[])physicsIDs.ToArray(typeof(string));
        }

        /// <summary>
        /// Sums the first spectrum value of each standard correction that is On, AppliedToPort, not
        /// already applied by physics and has a spectrum. For example, entries with values 1.5 and
        /// -0.5, neither applied by physics, give 1.0.
        /// </summary>
        protected virtual double GetAmpcorValue(string[] ampcorOnInPhysics)
        {
            double ampcorValue = 0;

            for (int index = 0; index < AmpcorHandler.Length; index++)
            {
                if (AmpcorHandler[index].On && AmpcorHandler[index].AppliedToPort
                    && AmpcorPhysicsUtil.AmpcorAppliedByPhysics(ampcorOnInPhysics, index) == false
                    && AmpcorHandler[index].Spectrum != null)
                {
                    // Only Y[0] is used, which matches InitializeCommon giving each entry one
                    // point and zero span.
                    ampcorValue += AmpcorHandler[index].Spectrum.Y[0];
                }
            }
            return ampcorValue;
        }

        /// <summary>
        /// MP adapter counterpart of GetAmpcorValue; the physics-applied test uses the index
        /// shifted by AmpcorDefaultNumber, as in the ID lookup.
        /// </summary>
        protected virtual double GetMPAdapterAmpcorValue(string[] ampcorOnInPhysics)
        {
            double ampcorValue = 0;

            for (int index = 0; index < MPAdapterAmpcorHandler.Length; index++)
            {
                if (MPAdapterAmpcorHandler[index].On && MPAdapterAmpcorHandler[index].AppliedToPort
                    && AmpcorPhysicsUtil.AmpcorAppliedByPhysics(ampcorOnInPhysics,
                        index + AmpcorPhysicsUtil.AmpcorDefaultNumber) == false
                    && MPAdapterAmpcorHandler[index].Spectrum != null)
                {
                    ampcorValue += MPAdapterAmpcorHandler[index].Spectrum.Y[0];
                }
            }
            return ampcorValue;
        }

        /// <summary>
        /// Group counterpart: adds Y[0] of element [8] for every group that is On, AppliedToPort,
        /// not applied by physics and has a spectrum, across all ten groups.
        /// </summary>
        protected virtual double GetAmpcorGroupValue(string[] ampcorOnInPhysics)
        {
            double ampcorValue = 0;

            for (int ampcorIndex = 0; ampcorIndex < 10; ampcorIndex++)
            {
                // [ampcorIndex / serialoptionsWdcid / modeldependent]
                if (AmpcorGroupHandler[ampcorIndex][8].On && AmpcorGroupHandler[ampcorIndex][8].AppliedToPort
                    && AmpcorPhysicsUtil.AmpcorAppliedByPhysics(ampcorOnInPhysics, ampcorIndex) == false
                    && AmpcorGroupHandler[ampcorIndex][8].Spectrum != null)
                {
                    ampcorValue += AmpcorGroupHandler[ampcorIndex][8].Spectrum.Y[0];
                }
            }
            return ampcorValue;
        }

        /// <summary>
        /// Assigns Physics-independent parameters to PhysicsAcqHandler.
        /// </summary>
        protected virtual void SetupParameterForIqAcqHandler()
        {
            // Apart from the correction branch, the trigger holdoff and the FMT selection, each
            // statement copies one measurement entry to the handler entry with the same key, so
            // the keys used here must exist on both sides.
            m_IQAcqHandler.Variables["DataSourceLocation"].Value = m_Variables["DataSourceLocation"].Value;
            m_IQAcqHandler.Variables["DataSourceLocationType"].Value
                = m_Variables["DataSourceLocationType"].Value;
            m_IQAcqHandler.Variables["DataSourceSimulationType"].Value
                = m_Variables["DataSourceSimulationType"].Value;

            m_IQAcqHandler.Variables["ResourceLock"].Value = m_Variables["ResourceLock"].Value;

            m_IQAcqHandler.Variables["RFCenterFrequency"].Value = m_Variables["RFCenterFrequency"].Value;

            m_IQAcqHandler.Variables["MechAttenuation"].Value = m_Variables["MechAttenuation"].Value;
            m_IQAcqHandler.Variables["MechAttenBypass"].Value = m_Variables["MechAttenBypass"].Value;
            m_IQAcqHandler.Variables["SecondInputAttenuation"].Value = m_Variables["SecondInputAttenuation"].Value;
            m_IQAcqHandler.Variables["FrontEndGain"].Value = m_Variables["FrontEndGain"].Value;
            m_IQAcqHandler.Variables["FrontEndGainMode"].Value = m_Variables["FrontEndGainMode"].Value;
            m_IQAcqHandler.Variables["LowBandSwitchBypass"].Value = m_Variables["LowBandSwitchBypass"].Value;
            m_IQAcqHandler.Variables["ElecAttBypass"].Value = m_Variables["ElecAttBypass"].Value;
            m_IQAcqHandler.Variables["ElecAttenuation"].Value = m_Variables["ElecAttenuation"].Value;

            // System parameter values are copied first so that UseMPAdapter, read just below,
            // reflects the current system state.
            m_IoSettings.CopySystemParameterValues();
            // Exactly one correction source is chosen: standard corrections when they are on and
            // no MP adapter is used, MP adapter corrections when those are on and the adapter is
            // used, and otherwise the groups.
            if (AmpcorHandler.ApplyCorrections && m_IoSettings.UseMPAdapter == false)
            {
                string[] phyAmpcorOn = AmpcorPhysicsUtil.GetONAmpcorFromPhysics();

                // Only in APD use is the summed correction added to ExternalAtten. For example, 10
                // dB external attenuation plus 1.0 dB of corrections sends 11.0 to the handler;
                // for non-APD use the handler gets the plain value and only the matching
                // correction IDs.
                if (m_IQAcqHandler.IsApd)
                {
                    m_IQAcqHandler.Variables["ExternalAtten"].Value
                        = (double)m_Variables["ExternalAtten"].Value + GetAmpcorValue(phyAmpcorOn);
                }
                else
                {
                    m_IQAcqHandler.Variables["ExternalAtten"].Value = m_Variables["ExternalAtten"].Value;
                }
                m_IQAcqHandler.AmpcorIDs = GetPhysicsAmpcorIDs(phyAmpcorOn);
            }
            else if (MPAdapterAmpcorHandler.ApplyCorrections && m_IoSettings.UseMPAdapter)
            {
                string[] phyMPAdapterAmpcorOn = AmpcorPhysicsUtil.GetONAmpcorFromPhysics();

                if (m_IQAcqHandler.IsApd)
                {
                    m_IQAcqHandler.Variables["ExternalAtten"].Value = (double)m_Variables["ExternalAtten"].Value
                                                                      + GetMPAdapterAmpcorValue(phyMPAdapterAmpcorOn);
                }
                else
                {
                    m_IQAcqHandler.Variables["ExternalAtten"].Value = m_Variables["ExternalAtten"].Value;
                }
                m_IQAcqHandler.AmpcorIDs = GetPhysicsMPAdapterAmpcorIDs(phyMPAdapterAmpcorOn);
            }
            else
            {
                // Stays false unless some group has ApplyCorrections set while no MP adapter is in
                // use; if it stays false, the fallback below clears the correction IDs.
                bool isApplyCorrections = false;
                for (int ampcorIndex = 0; ampcorIndex < 10; ampcorIndex++)
                {
                    // Each matching group writes ExternalAtten and AmpcorIDs again. Each pass sums
                    // or collects over all ten groups, not just the current one.
                    if (AmpcorGroupHandler[ampcorIndex].ApplyCorrections && m_IoSettings.UseMPAdapter == false)
                    {
                        isApplyCorrections = true;
                        string[] phyAmpcorOn = AmpcorPhysicsUtil.GetONAmpcorFromPhysics();
                        if (m_IQAcqHandler.IsApd)
                        {
                            m_IQAcqHandler.Variables["ExternalAtten"].Value =
                                (double)m_Variables["ExternalAtten"].Value + GetAmpcorGroupValue(phyAmpcorOn);
                        }
                        else
                        {
                            m_IQAcqHandler.Variables["ExternalAtten"].Value = m_Variables["ExternalAtten"].Value;
                        }
                        m_IQAcqHandler.AmpcorIDs = GetPhysicsAmpcorGroupIDs(phyAmpcorOn);
                    }
                }

                // No correction source is active: the handler gets the plain external attenuation
                // and null IDs, clearing any IDs left by an earlier setup.
                if (!isApplyCorrections)
                {
                    m_IQAcqHandler.Variables["ExternalAtten"].Value = m_Variables["ExternalAtten"].Value;
                    m_IQAcqHandler.AmpcorIDs = null;
                }
            }

            // RFInputPowerRange is forwarded only on hardware where IoUtils reports power ranging
            // as available.
            if (IoUtils.RFInputPowerRangingAvailable)
            {
                m_IQAcqHandler.Variables["RFInputPowerRange"].Value = m_Variables["RFInputPowerRange"].Value;
            }

            m_IQAcqHandler.Variables["UsePreSelector"].Value = m_Variables["UsePreSelector"].Value;
            m_IQAcqHandler.Variables["PreSelectorOffset"].Value = m_Variables["PreSelectorOffset"].Value;

            m_IQAcqHandler.Variables["PreAmpMode"].Value = m_Variables["PreAmpMode"].Value;

            // The gate settings are forwarded only while the HWAccListIqConfig key exists, so a
            // derived class that removes that key also stops the gate values from being sent.
            if (m_Variables.Contains("HWAccListIqConfig"))
            {
                m_IQAcqHandler.Variables["HWAccListIqConfig"].Value = m_Variables["HWAccListIqConfig"].Value;
                m_IQAcqHandler.Variables["GateRecoveryMode"].Value = m_Variables["GateRecoveryMode"].Value;
                m_IQAcqHandler.Variables["GateMethod"].Value = m_Variables["GateMethod"].Value;
                m_IQAcqHandler.Variables["GateLevel"].Value = m_Variables["GateLevel"].Value;
                m_IQAcqHandler.Variables["GateControl"].Value = m_Variables["GateControl"].Value;
                m_IQAcqHandler.Variables["GatePolarity"].Value = m_Variables["GatePolarity"].Value;
                m_IQAcqHandler.Variables["GateDelay"].Value = m_Variables["GateDelay"].Value;
            }

            m_IQAcqHandler.Variables["IFTypeAuto"].Value = m_Variables["IFTypeAuto"].Value;
            m_IQAcqHandler.Variables["IFPathSelectionScheme"].Value = m_Variables["IFPathSelectionScheme"].Value;

            m_IQAcqHandler.Variables["IFBW"].Value = m_Variables["IFBW"].Value;
            m_IQAcqHandler.Variables["SampleTime"].Value = m_Variables["SampleTime"].Value;

            m_IQAcqHandler.Variables["ChannelFilterAlpha"].Value = m_Variables["ChannelFilterAlpha"].Value;
            m_IQAcqHandler.Variables["ChannelFilterBandwidth"].Value =
                m_Variables["ChannelFilterBandwidth"].Value;

            m_IQAcqHandler.Variables["FilterShape"].Value = m_Variables["FilterShape"].Value;
            m_IQAcqHandler.Variables["ChannelFilterShape"].Value = m_Variables["ChannelFilterShape"].Value;

            m_IQAcqHandler.Variables["PreFilterEnable"].Value = m_Variables["PreFilterEnable"].Value;
            m_IQAcqHandler.Variables["PreFilterBW"].Value = m_Variables["PreFilterBW"].Value;

            m_IQAcqHandler.Variables["IFType"].Value = m_Variables["IFType"].Value;

            m_IQAcqHandler.Variables["ArbitrarySampleRate"].Value = m_Variables["ArbitrarySampleRate"].Value;
            m_IQAcqHandler.Variables["ExtendIfFlatness"].Value = m_Variables["ExtendIfFlatness"].Value;

            m_IQAcqHandler.Variables["BBAuxChannelBandwidth"].Value = m_Variables["BBAuxChannelBandwidth"].Value;
            m_IQAcqHandler.Variables["BBAuxChannelCenterFrequency"].Value
                = m_Variables["BBAuxChannelCenterFrequency"].Value;
            m_IQAcqHandler.Variables["BBCenterFrequency"].Value = m_Variables["BBCenterFrequency"].Value;
            m_IQAcqHandler.Variables["BBGainRangeI"].Value = m_Variables["BBGainRangeI"].Value;
            m_IQAcqHandler.Variables["BBGainRangeQ"].Value = m_Variables["BBGainRangeQ"].Value;

            m_IQAcqHandler.Variables["AcquisitionTime"].Value = m_Variables["AcquisitionTime"].Value;
            m_IQAcqHandler.Variables["AcquisitionPoints"].Value = m_Variables["AcquisitionPoints"].Value;
            m_IQAcqHandler.Variables["DataFormat"].Value = m_Variables["DataFormat"].Value;
            m_IQAcqHandler.Variables["VideoDecimation"].Value = m_Variables["VideoDecimation"].Value;
            m_IQAcqHandler.Variables["VideoDecimationMode"].Value = m_Variables["VideoDecimationMode"].Value;

            m_IQAcqHandler.Variables["ADCDirect"].Value = m_Variables["ADCDirect"].Value;
            m_IQAcqHandler.Variables["ADCDither"].Value = m_Variables["ADCDither"].Value;
            m_IQAcqHandler.Variables["LoDither"].Value = m_Variables["LoDither"].Value;

            m_IQAcqHandler.Variables["LoMixingMode"].Value = m_Variables["LoMixingMode"].Value;

            m_IQAcqHandler.Variables["IFGain"].Value = m_Variables["IFGain"].Value;
            m_IQAcqHandler.Variables["RFGain"].Value = m_Variables["RFGain"].Value;
            m_IQAcqHandler.Variables["RecycleData"].Value = m_Variables["RecycleData"].Value;
            m_IQAcqHandler.Variables["TriggerSource"].Value = m_Variables["TriggerSource"].Value;
            m_IQAcqHandler.Variables["TriggerLevel"].Value = m_Variables["TriggerLevel"].Value;
            m_IQAcqHandler.Variables["TriggerDelay"].Value = m_Variables["TriggerDelay"].Value;
            m_IQAcqHandler.Variables["TriggerDelayState"].Value = m_Variables["TriggerDelayState"].Value;
            m_IQAcqHandler.Variables["TriggerDelayPoints"].Value = m_Variables["TriggerDelayPoints"].Value;
            m_IQAcqHandler.Variables["TriggerSlope"].Value = m_Variables["TriggerSlope"].Value;
            m_IQAcqHandler.Variables["FrameTriggerPeriod"].Value = m_Variables["FrameTriggerPeriod"].Value;
            m_IQAcqHandler.Variables["FrameTrigOffsetOnce"].Value = m_Variables["FrameTrigOffsetOnce"].Value;
            m_IQAcqHandler.Variables["FrameTriggerSync"].Value = m_Variables["FrameTriggerSync"].Value;
            m_IQAcqHandler.Variables["FrameTrigSyncRfBurstBandwidth"].Value = m_Variables["FrameTrigSyncRfBurstBandwidth"].Value;
            m_IQAcqHandler.Variables["TriggerTimeout"].Value = m_Variables["TriggerTimeout"].Value;
            m_IQAcqHandler.Variables["RfBurstTriggerBandwidth"].Value = m_Variables["RfBurstTriggerBandwidth"].Value;
            // Uses the property instead of the table entry, which reads the same
            // "RfBurstTriggerLevelType" key.
            m_IQAcqHandler.Variables["RfBurstTriggerLevelType"].Value = RfBurstTriggerLevelType;
            // With holdoff mode off, 0.0 is sent. For example, TriggerHoldoff 0.002 with the mode
            // false reaches the handler as 0.0, and with the mode true as 0.002.
            if ((bool)m_Variables["TriggerHoldoffMode"].Value == true)
            {
                m_IQAcqHandler.Variables["TriggerHoldoff"].Value = m_Variables["TriggerHoldoff"].Value;
            }
            else
            {
                m_IQAcqHandler.Variables["TriggerHoldoff"].Value = 0.0;
            }
            // Guarded by a key check, so a table without TriggerHoldoffType leaves the handler's
            // value untouched.
            if (m_Variables.Contains("TriggerHoldoffType"))
            {
                m_IQAcqHandler.Variables["TriggerHoldoffType"].Value = m_Variables["TriggerHoldoffType"].Value;
            }
            m_IQAcqHandler.Variables["AutoTriggerTime"].Value = m_Variables["AutoTriggerTime"].Value;
            m_IQAcqHandler.Variables["AutoTrigger"].Value = m_Variables["AutoTrigger"].Value;

            // Setup Frequency Mask Trigger setup
            m_IQAcqHandler.Variables["FrequencyMaskTriggerSetup"].Value = (TriggerSource == PhysicsEnums.TriggerSource.FMT) ? (FrequencyMaskTriggerSetup)m_Variables["FrequencyMaskTriggerSetup"].Value : null;

            // Setup TriggerTimeQualify parameter
            m_IQAcqHandler.Variables["TriggerTimeQualificationCriterion"].Value =
                m_Variables["TriggerTimeQualificationCriterion"].Value;
            m_IQAcqHandler.Variables["TriggerTimeQualifyDuration1"].Value =
                m_Variables["TriggerTimeQualifyDuration1"].Value;
            m_IQAcqHandler.Variables["TriggerTimeQualifyDuration2"].Value =
                m_Variables["TriggerTimeQualifyDuration2"].Value;

            m_IQAcqHandler.Variables["TimeCorrections"].Value = m_Variables["TimeCorrections"].Value;
            m_IQAcqHandler.Variables["LOMode"].Value = m_Variables["LOMode"].Value;

            m_IQAcqHandler.Variables["AccumulationMode"].Value = m_Variables["AccumulationMode"].Value;
            m_IQAcqHandler.Variables["AccumulationCount"].Value = m_Variables["AccumulationCount"].Value;
            m_IQAcqHandler.Variables["AccumulationPeriod"].Value = m_Variables["AccumulationPeriod"].Value;

            // Reads back the handler's BBAuxChannelBandwidth after the value was written to it
            // earlier in this method, so the measurement holds whatever value the handler keeps.
            m_Variables["BBAuxChannelBandwidth"].Value = m_IQAcqHandler.Variables["BBAuxChannelBandwidth"].Value;

            // Agilent.SA.Meas.Multistd AMN measurment:set for fastcapture
            m_IQAcqHandler.Variables["FastCaptureActivated"].Value = m_Variables["FastCaptureActivated"].Value;
            m_IQAcqHandler.Variables["FastCaptureLength"].Value = m_Variables["FastCaptureLength"].Value;
            m_IQAcqHandler.Variables["FastCaptureDataFormat"].Value = m_Variables["FastCaptureDataFormat"].Value;

            m_IQAcqHandler.Variables["UsePreSelector"].Value = m_Variables["UsePreSelector"].Value;
            m_IQAcqHandler.Variables["UsePreSelector"].Value = m_Variables["UsePreSelector"].Value;
            m_IQAcqHandler.Variables["UsePreSelector"].Value = m_Variables["UsePreSelector"].Value;

            // SmartPhone IQ Playback ACLR
            m_IQAcqHandler.Variables["Offset"].Value = m_Variables["Offset"].Value;
            m_IQAcqHandler.Variables["Shift"].Value = m_Variables["Shift"].Value;
            m_IQAcqHandler.Variables["MeasurementTime"].Value = m_Variables["MeasurementTime"].Value;
            m_IQAcqHandler.Variables["CenterAmptd"].Value = m_Variables["CenterAmptd"].Value;
            m_IQAcqHandler.Variables["SingleCapture"].Value = m_Variables["SingleCapture"].Value;
            m_IQAcqHandler.Variables["SetupOnly"].Value = m_Variables["SetupOnly"].Value;

            // Always forced to Auto; no measurement variable controls this handler entry.
            m_IQAcqHandler.Variables["SignalPathOptimizationMode"].Value = PhysicsEnums.SignalPathOptimizationMode.Auto;
        }

        /// <summary>
        /// Acts only for an RFBurst source with a Relative level type. Auto bandwidth keeps the
        /// handler's level when it is within MarginRfBurstRelTriggerInDB of the measurement's, Wide
        /// always overwrites it, and any other bandwidth leaves it alone.
        /// </summary>
        protected virtual void SyncTriggerLevel()
        {
            if ((PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value
                == PhysicsEnums.TriggerSource.RFBurst
                && (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value
                == RfBurstTriggerLevelType.Relative)
            {
                switch (RfBurstTriggerBandwidth)
                {
                    case RfBurstTriggerBandwidth.Auto:
                        // Avoid spurious trigger
                        // When the RF Burst bandwidth is Auto, physics architect may increase TriggerLevel from indicated measurement value.
                        double diffLevel = (double)m_IQAcqHandler.Variables["TriggerLevel"].Value - (double)m_Variables["TriggerLevel"].Value;
                        // Example: handler 10.3 and measurement 10.0 give a difference of 0.3,
                        // below 0.5, so 10.3 is kept. Handler 11.0 gives 1.0, so the handler is
                        // reset to 10.0.
                        if (Math.Abs(diffLevel) < MarginRfBurstRelTriggerInDB)
                        {
                            // If the difference of physics TriggerLevel and measurement value is small, keep the physics TriggerLevel to avoid spurious trigger.
                            return;
                        }
                        // A difference of 0.5 or more falls through to the common overwrite after
                        // the switch.
                        break;

                    case RfBurstTriggerBandwidth.Wide:
                        break;

                    default:
                        // Bandwidths other than Auto and Wide leave the handler's trigger level
                        // untouched.
                        return;
                }

                // Update tri level except above cases
                m_IQAcqHandler.Variables["TriggerLevel"].Value = m_Variables["TriggerLevel"].Value;
            }
        }

        /// <summary>
        /// Same conditions as SyncTriggerLevel, but compared against a caller-supplied earlier
        /// handler level. When that level is within 0.5 dB of the measurement's, it is written back
        /// into the handler instead of the measurement value.
        /// </summary>
        protected virtual void UpdateTriggerLevel(double previousTriggerLevel)
        {
            if ((PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value
                == PhysicsEnums.TriggerSource.RFBurst
                && (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value
                == RfBurstTriggerLevelType.Relative)
            {
                switch (RfBurstTriggerBandwidth)
                {
                    // Example: previous level 5.2 and measurement 5.0 differ by 0.2, so the
                    // handler gets 5.2. A previous level of 6.0 differs by 1.0, so the code falls
                    // through and the handler gets 5.0.
                    case RfBurstTriggerBandwidth.Auto:
                        // Avoid spurious trigger
                        // When the RF Burst bandwidth is Auto, physics architect may increase TriggerLevel from indicated measurement value.
                        if (Math.Abs(previousTriggerLevel - (double)m_Variables["TriggerLevel"].Value) <
                            MarginRfBurstRelTriggerInDB)
                        {
                            // If the difference of physics TriggerLevel and measurement value is small, then sync tri level to avoid spurious trigger.
                            m_IQAcqHandler.Variables["TriggerLevel"].Value = previousTriggerLevel;

                            return;
                        }
                        break;

                    case RfBurstTriggerBandwidth.Wide:
                        break;

                    default:
                        return;
                }

                // Update tri level except above cases
                m_IQAcqHandler.Variables["TriggerLevel"].Value = m_Variables["TriggerLevel"].Value;
            }
        }

        /// <summary>
        /// Get CenterFrequency
        /// </summary>
        /// <returns></returns>
        protected virtual object GetCenterFrequency()
        {
            // Returns the baseband or RF centre frequency depending on the active input at the
            // moment of the call, so the same CenterFrequency read can change after the input
            // switches.
            return ActiveInput.BasebandIsActive ? m_Variables["BBCenterFrequency"].Value : m_Variables["RFCenterFrequency"].Value;
        }

        /// <summary>
        /// Set CenterFrequency
        /// </summary>
        /// <param name="nval"></param>
        /// <returns></returns>
        protected virtual object SetCenterFrequency(object nval)
        {
            // Writes only the entry for the active input; the other centre frequency keeps its
            // value. The cast to double throws if the new value is not a boxed double.
            if (ActiveInput.BasebandIsActive)
            {
                m_Variables["BBCenterFrequency"].Value = (double)nval;
            }
            else
            {
                m_Variables["RFCenterFrequency"].Value
                    = (double)nval;
            }
            // Reads back through the getter so the caller receives the value now stored in the
            // active-input entry.
            return GetCenterFrequency();
        }

        #endregion Protected Methods

        /// <summary>
        /// Behavior to update system parameters on setup to physics acquisition handler.
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            // Needs an initialized handler, since the new policy is pushed to it at once using the
            // same mapping as Initialize.
            set
            {
                m_CopyFromSystemOnSetup = value;
                m_IQAcqHandler.CopyFromSystemOnSetup =
                    m_CopyFromSystemOnSetup ==
                        CopyFromSystemOnSetupType.ExecuteAutoWhenChanged
                        ? CopyFromSystemOnSetupType.ExecuteAutoWhenChanged
                        : CopyFromSystemOnSetupType.ExecuteAutoAlways;
            }
        }

        #region ISAInputOutput
        /// <summary>
        /// Pushes the IO settings to every registered replication target, which Initialize
        /// populated with the handler's IO outputs.
        /// </summary>
        public virtual void ApplySAInputOutputSettings()
        {
            m_IoSettings.ApplySettingsToReplicateList();
        }

        /// <summary>
        /// Exposes the settings object itself, so changes made through it mark the settings dirty
        /// until the next SetupTask clears the flag.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_IoSettings; }
        }

        #endregion
        /// <summary>
        /// Apply SAInputOutputSettings to actual running Physics parameters
        /// </summary>
        protected virtual void SetPhysicsIOParams()
        {
            // Only the Always policy copies system values here. SetupParameterForIqAcqHandler
            // copies them again later in the same setup regardless of the policy.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Always)
            {
                m_IoSettings.CopySystemParameterValues();
            }
            // Runs on every setup, so the handler's IO outputs receive the current settings before
            // the measurement values are copied.
            ApplySAInputOutputSettings();
        }

        #region ISAInputOuput upper/lower command serivce

        /// <summary>
        /// Get Data from Fast Capture Buffer. 
        /// </summary>
        /// <param name="fastCaptureRequest">Hashtable. FastCapture reqest setting pack.
        /// </param>
        /// <param name="fastCaptureBuffer">
        /// Buffer to be filled in with the captured FastCapture samples in Float type only.        
        /// </param>
        /// <returns>TRUE : Get Data from Fast Capture Buffer successfully
        /// FALSE: Can not get proper Data from Fast Capture Buffer</returns>  
        public bool GetFastCaptureData(Hashtable fastCaptureRequest, ArraySegmentEx<float> fastCaptureBuffer)
        {
            // Passes the request and the caller's float buffer straight to the handler and returns
            // its success flag; the buffer is filled by the handler.
            bool res = false;
            res = m_IQAcqHandler.RequestFastCaptureData(fastCaptureRequest, fastCaptureBuffer);
            return res;
        }

        #endregion
    }
}
