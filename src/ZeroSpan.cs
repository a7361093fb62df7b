/*
 * Drives a zero-span measurement through two sweep acquisition handlers: a pre-acquisition that
 * records a period-triggered trace into UnseenTraceData, and a main acquisition that fills
 * TraceData and, optionally, the power results. Settings live as named entries in m_Variables.
 * SetupTask copies them into private fields with CopyParameters and pushes those fields into both
 * handlers before calling each handler's Setup. Initialize must run first, because it creates or
 * adopts the handlers and subscribes to their events. Handler callbacks copy results and then
 * signal named events on m_Thread, which calls the methods registered in the constructor to raise
 * PreAcqCompleted, NewDataReady and the base completion event.
 */
using System;
using System.Collections;

using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.GPSA;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
    [MacEngineAttribute("ZeroSpan Class", "Measurement")]
    public class ZeroSpan : MacMeasBase, ISAInputOutput
    {
        #region NameStrings
        /// <summary>
        /// Key names for m_Variables entries. The properties and setup code below use string
        /// literals directly, so renaming a constant here does not rename the stored entry. Some
        /// keys, such as "Peak Power" and "Noise Corrections", contain spaces. Some entries, such
        /// as UsePreSelector and AutoTrigger, have no constant here.
        /// </summary>
        public class NameStrings
        {
            /// <summary>
            /// Several constants do not share their key's spelling: the Physics* constants hold
            /// DataSource* keys, and NumberOfValidPoints holds "NumValidBuckets".
            /// </summary>
            public const string PhysicsServerLocation = "PhysicsServerLocation";
            public const string PhysicsSourceLocation = "DataSourceLocation";
            public const string PhysicsLocationType = "DataSourceLocationType";
            public const string PhysicsSimulationType = "DataSourceSimulationType";
            public const string ResourceLock = "ResourceLock";
            public const string ReferenceLevel = "ReferenceLevel";
            public const string ScalePerDiv = "ScalePerDiv";

            public const string NoiseCorrections = "Noise Corrections";

            public const string DetectorMode = "DetectorMode";
            public const string ResolutionBandwidth = "ResolutionBW";
            public const string VideoBandwidth = "VideoBW";
            public const string ResolutionBandwidthType = "ResolutionBWType";
            public const string CenterFrequency = "CenterFrequency";
            public const string SweepTime = "SweepTime";
            public const string DataAmount = "DataAmount";
            public const string PhaseNoiseOption = "PhaseNoiseOpt";
            public const string LoMode = "LOMode";
            public const string MechAttenuation = "MechAttenuation";
            public const string ElecAttenuation = "ElecAttenuation";
            public const string ElecAttenBypass = "ElecAttBypass";
            public const string AmplitudeAdjustment = "AmplitudeAdjustment";

            public const string FeGain = "FrontEndGain";
            public const string FeGainMode = "FrontEndGainMode";

            public const string TriggerSource = "TriggerSource";
            public const string TriggerLevel = "TriggerLevel";
            public const string PreAcqTriggerLevel = "PreAcqTriggerLevel";
            public const string TriggerSlope = "TriggerSlope";
            public const string TriggerDelay = "TriggerDelay";
            public const string TriggerDelayState = "TriggerDelayState";

            public const string AverageState = "AverageState";
            public const string AverageNumber = "AverageNumber";
            public const string AverageMode = "AverageMode";

            public const string TraceData = "TraceData";
            public const string NumberOfValidPoints = "NumValidBuckets";
            public const string UnseenTraceData = "UnseenTraceData";

            public const string PowerCalcEnable = "PowerCalcEnable";
            public const string PowerCalcThresh = "PowerCalcThresh";
            public const string PowerCalcPeriod = "PowerCalcPeriod";
            public const string Power = "Power";
            public const string AvgPower = "AvgPower";
            public const string PeakPower = "Peak Power";

            public const string TrigGlitchMaskToFrameTrigSyncGlitchMask = "TrigGlitchMaskToFrameTrigSyncGlitchMask";
            public const string SweepAllowFft = "SweepAllowFft";
        };
        #endregion

        /// <summary>
        /// Selects the weight CalcAvgPower passes to NumericAverage. With Expornential, once
        /// AverageCount exceeds AverageNumber the weight is capped at AverageNumber. Below that
        /// cap, and in Repeat mode, the weight is the current AverageCount.
        /// </summary>
        public enum AverageModeSelection
        {
            Repeat          = 1,
            Expornential    = 0,
        };
        
        /// <summary>
        /// Averaging weight read by CalcAvgPower. In this class only the AverageCount setter
        /// changes it, so whoever drives the averaging must set it between results.
        /// </summary>
        private int m_averageCount = 0;
        private object m_lockObj = new object();
        private bool m_disposed = false;
        /// <summary>
        /// Status bits gathered from the main handler across the data updates of one execution.
        /// ExecuteTask and ReleaseResources clear it. After CopyResults the StatusBits entry refers
        /// to this same table, so readers of StatusBits see it grow and empty.
        /// </summary>
        private Hashtable m_localStatusBits = new Hashtable();

        /// <summary>
        /// Main acquisition handler: either the one passed to Initialize or one created there. It
        /// is null before Initialize and after Dispose.
        /// </summary>
        SASweepAcqHandler m_acqHandler;
        /// <summary>
        /// The subscribed delegates are kept in fields so Dispose can remove exactly the instances
        /// that Initialize added.
        /// </summary>
        System.EventHandler m_acqDoneEventHandler;
        System.EventHandler m_acqNewDataEventHandler;
        System.EventHandler m_acqAbortedEventHandler;

        /// <summary>
        /// Pre-acquisition handler, always created new by Initialize. Its Completed event fills
        /// UnseenTraceData and leads to PreAcqCompleted.
        /// </summary>
        SASweepAcqHandler m_preAcqHandler;
        System.EventHandler m_preAcqDoneEventHandler;

        /// <summary>
        /// Input/output settings bound to m_Variables. Initialize adds both handlers'
        /// SAInputOutputs to its replicate list, so ApplySAInputOutputSettings pushes the same
        /// settings into each handler.
        /// </summary>
        protected ZeroSpanSAInputOutputProperties m_ioSettings;
        /// <summary>
        /// Read by SetPhysicsIOParams: only Always makes setup copy system parameter values first.
        /// The property setter turns IfDirty into Always.
        /// </summary>
        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;

        /// <summary>
        /// Snapshot fields that CopyParameters fills at each setup, so both setup methods mostly
        /// work from one consistent copy. The initializers here only matter before the first
        /// SetupTask.
        /// </summary>
        private string m_physicsServerLocation = "localhost";
        private string m_physicsSourceLocation = "";
        private PhysicsEnums.LocationType m_physicsLocationType = PhysicsEnums.LocationType.Local;
        private PhysicsEnums.SimulationType m_physicsSimulationType = PhysicsEnums.SimulationType.Normal;

        /// <summary>
        /// Snapshot of ResourceLock used by the pre-acquisition; SetupAcqHandler reads the property
        /// live instead.
        /// </summary>
        Guid m_ResourceLock = Guid.Empty;

        double m_RefLevel = 0.0;
        double m_ScaleDiv = 10.0;
        bool m_NoiseCorrections = false;
        bool m_UsePreSelector = true;
        bool m_LowBandSwitchBypass = false;

        PhysicsEnums.DetectorMode m_detectorMode = PhysicsEnums.DetectorMode.RosenFell;
        PhysicsEnums.RBWType m_resolutionBandwidthType = PhysicsEnums.RBWType.Gaussian;
        double m_resolutionBandwidth = 100000.0;
        double m_videoBandwidth = 1000000.0;
        double m_centerFrequency = 0.0;
        double m_sweepTime = 0.0;
        int m_dataAmount = 0;
        int m_phaseNoiseOpt = 3;
        /// <summary>
        /// Holds the same Hashtable reference as the PlatformDatabase entry after CopyParameters,
        /// not a copy of its contents.
        /// </summary>
        System.Collections.Hashtable m_platformDatabase;
        PhysicsEnums.LOMode m_loMode = PhysicsEnums.LOMode.Default;
        double m_mechAtten = 6.0;

        double m_elecAtten = 0.0;
        bool m_elecAttenBypass = false;

        double m_amplitudeAdjustment = 0.0;

        /// <summary>
        /// SetupAcqHandler uses this to choose the main handler's trigger type. The pre-acquisition
        /// ignores it and always uses a period trigger.
        /// </summary>
        PhysicsEnums.TriggerSource m_triggerSource = PhysicsEnums.TriggerSource.ExtRear;
        double m_triggerLevel = 2.0;
        PhysicsEnums.TriggerSlope m_triggerSlope = PhysicsEnums.TriggerSlope.Positive;
        double m_triggerDelay = 0.0;
        bool m_triggerDelayState = false;
        double m_triggerHoldoff = 0.0;
        bool m_triggerHoldoffMode = false;
        TriggerHoldoffType m_triggerHoldoffType = TriggerHoldoffType.Time; // time type is default
        
        /// <summary>
        /// Frame trigger snapshot. The main handler receives period, offset and sync only when the
        /// trigger source is Frame or Period. The pre-acquisition always receives period, offset
        /// and the low glitch mask, but its sync is fixed to RFBurst.
        /// </summary>
        double m_frameTriggerPeriod = 20e-3;
        double m_frameTriggerOffsetOnce = 0;
        PhysicsEnums.PeriodTrigSyncSource m_frameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.None;
        double m_frameTriggerSyncGlichMaskLo = 0;

        /// <summary>
        /// Trigger level for the pre-acquisition only, copied from PreAcqTriggerLevel. The main
        /// acquisition uses m_triggerLevel.
        /// </summary>
        double m_preAcqLevel = -20.0;

        double m_FeGain = 0.0;
        ManualAutoOff m_FeGainMode = ManualAutoOff.Off;


        /// <summary>
        /// Copied from SweepAllowFft and given to both handlers. For the main handler it can also
        /// change the span; see SetupAcqHandler.
        /// </summary>
        bool m_allowFft = false;


        #region Properties
		/// <summary>
		/// A plain field rather than an m_Variables entry, so it is not created in
		/// ConstructVariables and CopyParameters does not copy it.
		/// </summary>
		public int AverageCount
        {
            get { return m_averageCount; }
            set { m_averageCount = value; }
        }

        /// <summary>
        /// Each property below reads or writes its m_Variables entry directly and casts on read, so
        /// the stored value must keep the type ConstructVariables gave it. For example, storing an
        /// int in a double entry makes the getter throw InvalidCastException. A change reaches the
        /// handlers only at the next SetupTask.
        /// </summary>
        public String PhysicsServerLocation
        {
            get { return (String)m_Variables["PhysicsServerLocation"].Value; }
            set { m_Variables["PhysicsServerLocation"].Value = value; }
        }
        public String PhysicsSourceLocation
        {
            get { return (String)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }
        public PhysicsEnums.LocationType PhysicsLocationType
        {
            get { return (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }
        public PhysicsEnums.SimulationType PhysicsSimulationType
        {
            get { return (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }

        public Guid ResourceLock
        {
            get { return (Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }

        /// <summary>
        /// Read with SafeGetValue instead of a cast. It is passed to the main handler at setup, but
        /// not to the pre-acquisition.
        /// </summary>
        public IRFInputPowerRange RFInputPowerRange
        {
            get { return m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); }
            set { m_Variables["RFInputPowerRange"].Value = value; }
        }

        public double ReferenceLevel
        {
            get { return (double)m_Variables["ReferenceLevel"].Value; }
            set { m_Variables["ReferenceLevel"].Value = value; }
        }
        public double ScalePerDiv
        {
            get { return (double)m_Variables["ScalePerDiv"].Value; }
            set { m_Variables["ScalePerDiv"].Value = value; }
        }

        public bool NoiseCorrections
        {
            get { return (bool)m_Variables["Noise Corrections"].Value; }
            set { m_Variables["Noise Corrections"].Value = value; }
        }

        public PhysicsEnums.DetectorMode DetectorMode
        {
            get { return (PhysicsEnums.DetectorMode)m_Variables["DetectorMode"].Value; }
            set { m_Variables["DetectorMode"].Value = value; }
        }
        public double ResolutionBandwidth
        {
            get { return (double)m_Variables["ResolutionBW"].Value; }
            set { m_Variables["ResolutionBW"].Value = value; }
        }
        public double VideoBandwidth
        {
            get { return (double)m_Variables["VideoBW"].Value; }
            set { m_Variables["VideoBW"].Value = value; }
        }
        public PhysicsEnums.RBWType ResolutionBandwidthType
        {
            get { return (PhysicsEnums.RBWType)m_Variables["ResolutionBWType"].Value; }
            set { m_Variables["ResolutionBWType"].Value = value; }
        }

        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            set { m_Variables["CenterFrequency"].Value = value; }
        }
        public double SweepTime
        {
            get { return (double)m_Variables["SweepTime"].Value; }
            set { m_Variables["SweepTime"].Value = value; }
        }
        public int DataAmount
        {
            get { return (int)m_Variables["DataAmount"].Value; }
            set { m_Variables["DataAmount"].Value = value; }
        }
        public int PhaseNoiseOption
        {
            get { return (int)m_Variables["PhaseNoiseOpt"].Value; }
            set { m_Variables["PhaseNoiseOpt"].Value = value; }
        }
        public PhysicsEnums.LOMode LOMode
        {
            get { return (PhysicsEnums.LOMode)m_Variables["LOMode"].Value; }
            set { m_Variables["LOMode"].Value = value; }
        }
        public double MechAttenuation
        {
            get { return (double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }

        public double ElecAttenuation
        {
            get { return (double)m_Variables["ElecAttenuation"].Value; }
            set { m_Variables["ElecAttenuation"].Value = value; }
        }
        public bool ElecAttenBypass
        {
            get { return (bool)m_Variables["ElecAttBypass"].Value; }
            set { m_Variables["ElecAttBypass"].Value = value; }
        }

        public double AmplitudeAdjustment
        {
            get { return (double)m_Variables["AmplitudeAdjustment"].Value; }
            set { m_Variables["AmplitudeAdjustment"].Value = value; }
        }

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
        /// SetupAcqHandler reads this live, while the pre-acquisition gets the copy in
        /// m_UsePreSelector. Within SetupTask both hold the same value, because CopyParameters runs
        /// just before.
        /// </summary>
        public bool UsePreSelector
        {
            get { return (bool)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }
        public bool LowBandSwitchBypass
        {
            get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
        }

        public PhysicsEnums.TriggerSource TriggerSource
        {
            get { return (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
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
        /// <summary>
        /// AutoTriggerTime and AutoTrigger have no snapshot fields; both setup methods read them
        /// straight from m_Variables.
        /// </summary>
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

        public double TriggerHoldoff
        {
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set { m_Variables["TriggerHoldoff"].Value = value; }
        }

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
        public double FrameTrigPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }
        public double FrameTrigOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }
        public PhysicsEnums.PeriodTrigSyncSource FrameTrigSync
        {
            get { return (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }
        /// <summary>
        /// Backed by the FrameTrigSyncGlichMaskLo entry, the same one CopyParameters copies into
        /// m_frameTriggerSyncGlichMaskLo for the pre-acquisition's low glitch mask.
        /// </summary>
        public double FrameTrigSyncHoldoff
        {
            get { return (double)m_Variables["FrameTrigSyncGlichMaskLo"].Value; }
            set { m_Variables["FrameTrigSyncGlichMaskLo"].Value = value; }
        }

        /// <summary>
        /// Level for the pre-acquisition's period trigger. It defaults to -20.0, against 2.0 for
        /// TriggerLevel on the main acquisition.
        /// </summary>
        public double PreAcqTriggerLevel
        {
            get { return (double)m_Variables["PreAcqTriggerLevel"].Value; }
            set { m_Variables["PreAcqTriggerLevel"].Value = value; }
        }

        public bool AverageState
        {
            get { return (bool)m_Variables["AverageState"].Value; }
            set { m_Variables["AverageState"].Value = value; }
        }
        public int AverageNumber
        {
            get { return (int)m_Variables["AverageNumber"].Value; }
            set { m_Variables["AverageNumber"].Value = value; }
        }

        /// <summary>
        /// Read by CalcAvgPower together with AverageNumber and AverageCount; it has no effect
        /// while AverageState is false.
        /// </summary>
        public AverageModeSelection AverageMode
        {
            get { return (AverageModeSelection)m_Variables["AverageMode"].Value; }
            set { m_Variables["AverageMode"].Value = value; }
        }
        public bool PowerCalcEnable
        {
            get { return (bool)m_Variables["PowerCalcEnable"].Value; }
            set { m_Variables["PowerCalcEnable"].Value = value; }
        }
        /// <summary>
        /// Offset added to the trace maximum to form CalcPower's threshold. The default -6.0 counts
        /// samples less than 6 below the peak. A value of 0 or more leaves no sample strictly above
        /// the threshold.
        /// </summary>
        public double PowerCalcThresh
        {
            get { return (double)m_Variables["PowerCalcThresh"].Value; }
            set { m_Variables["PowerCalcThresh"].Value = value; }
        }
        public bool SweepAllowFft
        {
            get { return (bool)m_Variables["SweepAllowFft"].Value; }
            set { m_Variables["SweepAllowFft"].Value = value; }
        }
        #endregion

        #region Public Variables
        /// <summary>
        /// Main trace buffer, null until the first CopyResults. Its array is reused while the
        /// length stays the same, so anyone holding the reference sees later updates in place.
        /// </summary>
        public double[] TraceData
        {
            get { return (double[])m_Variables["TraceData"].Value; }
            set { m_Variables["TraceData"].Value = value; }
        }

        public int NumberOfValidPoints
        {
            get { return (int)m_Variables["NumValidBuckets"].Value; }
            set { m_Variables["NumValidBuckets"].Value = value; }
        }
        /// <summary>
        /// Read-only results written by CalcPower, CalcAvgPower and CalcPeakPower; -999.0 marks
        /// that there is no result.
        /// </summary>
        public double Power
        {
            get { return (double)m_Variables["Power"].Value; }
        }
        public double AvgPower
        {
            get { return (double)m_Variables["AvgPower"].Value; }
        }
        public double PeakPower
        {
            get { return (double)m_Variables["Peak Power"].Value; }
        }
        /// <summary>
        /// Number of samples CalcPower averaged. A value of 0 means no result, and makes
        /// CalcAvgPower keep its previous average when averaging is on.
        /// </summary>
        public int PowerCalcPeriod
        {
            get { return (int)m_Variables["PowerCalcPeriod"].Value; }
        }
        
        /// <summary>
        /// Pre-acquisition trace, filled by OnPreAcqDone with the same reuse-or-clone rule as
        /// TraceData. It is null until the first pre-acquisition completes.
        /// </summary>
        public double[] UnseenTraceData
        {
            get { return (double[])m_Variables["UnseenTraceData"].Value; }
            set { m_Variables["UnseenTraceData"].Value = value; }
        }
        
        /// <summary>
        /// Null until CopyResults runs; after that it is the same Hashtable as m_localStatusBits.
        /// </summary>
        public System.Collections.Hashtable StatusBits
        {
            get { return (System.Collections.Hashtable)m_Variables["StatusBits"].Value; }
        }
        /// <summary>
        /// A null assignment is rejected with a debug assertion and the previous table stays. The
        /// initial value comes from IoUtils.SystemPlatformDatabase in ConstructVariables.
        /// </summary>
        public Hashtable PlatformDatabase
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
                    AssertUtil.DebugAssert("ZeroSpan.PlatformDatabase",
                                            false,
                                            "Given PlatformDatabase is invalid(null).");
                }
            }
        }

        /// <summary>
        /// Only SetupAcqHandler passes this on, to the main handler; PreSetupTask does not set it.
        /// </summary>
        public bool TrigGlitchMaskToFrameTrigSyncGlitchMask   // Needed for WiMAX
        {
            get { return (bool)m_Variables["TrigGlitchMaskToFrameTrigSyncGlitchMask"].Value; }
            set { m_Variables["TrigGlitchMaskToFrameTrigSyncGlitchMask"].Value = value; }
        }
        #endregion

        #region Constructor, Dispose
        /// <summary>
        /// Registers the engine-thread methods under the names that PreExecute and the handler
        /// callbacks signal, so the public events fire from m_Thread. The names must match the
        /// strings passed to SignalEvent exactly.
        /// </summary>
        public ZeroSpan()
        {
            m_Thread.AddMethod("PreExecute", new EngineThread.EventDelegate(PreExecuteTask));
            m_Thread.AddMethod("PreExecuteDone", new EngineThread.EventDelegate(PreAcqDone));
            m_Thread.AddMethod("NewDataReady", new EngineThread.EventDelegate(NewTraceDataReady));
            m_Thread.AddMethod("AcqDone", new EngineThread.EventDelegate(AcqDone));
            m_ioSettings = new ZeroSpanSAInputOutputProperties(m_Variables, "ZeroSpan");
        }

        /// <summary>
        /// Creates every named entry with its default value. The boxed type of each default fixes
        /// the type the property casts expect, so 0 and 0.0 are not interchangeable here. Result
        /// entries start as null or -999.0 until the first acquisition fills them.
        /// </summary>
        protected override void ConstructVariables()
        {
            m_Variables.Add("PhysicsServerLocation", "");                          // Hostname of Physics Server
            m_Variables.Add("DataSourceLocation", "");                             // Hostname of Data Source
            m_Variables.Add("DataSourceLocationType", PhysicsEnums.LocationType.Local);     // Type of Data Source
            m_Variables.Add("DataSourceSimulationType", PhysicsEnums.SimulationType.Normal); // Simulation type
            m_Variables.Add("ResourceLock", Guid.Empty);

            m_Variables.Add("ReferenceLevel", 0.0);                       // Units defined for the trace
            m_Variables.Add("ScalePerDiv", 10.0);                         // Units defined for the trace

            m_Variables.Add("Noise Corrections", false);                  // Controls use of Noise Correction

            m_Variables.Add("DetectorMode", PhysicsEnums.DetectorMode.RosenFell);
            m_Variables.Add("ResolutionBW", 100000.0);                    // The available values are SO database dependant.
            m_Variables.Add("VideoBW", 1000000.0);
            m_Variables.Add("ResolutionBWType", PhysicsEnums.RBWType.Gaussian);        // Filter RBW type

            m_Variables.Add("CenterFrequency", 0.0);
            m_Variables.Add("SweepTime", 0.0);
            m_Variables.Add("DataAmount", 0);                            // will not be changed by ZeroSpan physics module
            m_Variables.Add("PhaseNoiseOpt", 3); // Parameter which will be modified by Phase Noise Switcher
            m_Variables.Add("PlatformDatabase", IoUtils.SystemPlatformDatabase);
            m_Variables.Add("LOMode",            PhysicsEnums.LOMode.Default);
            m_Variables.Add("MechAttenuation",        6.0);

            m_Variables.Add("ElecAttenuation",   0.0);
            m_Variables.Add("ElecAttBypass",   false);

            m_Variables.Add("AmplitudeAdjustment", 0.0); // dB

            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("LowBandSwitchBypass", false);
            m_Variables.Add("TriggerSource", PhysicsEnums.TriggerSource.ExtRear);
            m_Variables.Add("TriggerLevel", 2.0);
            m_Variables.Add("TriggerSlope", PhysicsEnums.TriggerSlope.Positive);
            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("AutoTriggerTime", 1.0);
            m_Variables.Add("AutoTrigger", true);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);                // Holdoff enable flag
            m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.Time);              // Holdoff type
            m_Variables.Add("FrameTriggerPeriod", 20e-3);                // trigger period 
            m_Variables.Add("FrameTrigOffsetOnce", 0.0);               // The offset in seconds
            m_Variables.Add("FrameTriggerSync", PhysicsEnums.PeriodTrigSyncSource.None);        // set trigger source of frame trigger
            m_Variables.Add("FrameTrigSyncGlichMaskLo", 0.0);              // set Trigger GlitchMaskLo where syncronization will be reset
            m_Variables.Add("PreAcqTriggerLevel", -20.0);                // trigger level used for pre-acquisition

            m_Variables.Add("FrontEndGain", 0.0);
            m_Variables.Add("FrontEndGainMode", ManualAutoOff.Off);

            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange()); // Input power range of the Digitizer

            m_Variables.Add("AmpcorHandler",            new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            m_Variables.Add("MPAdapterAmpcorHandler",   new MPAdapterAmpcorHandler(16));

            m_Variables.Add("AverageState", false);
            // With these defaults, enabled averaging runs in Repeat mode, so the weight is always
            // AverageCount itself.
            m_Variables.Add("AverageNumber", 10);
            m_Variables.Add("AverageMode", AverageModeSelection.Repeat);
            m_Variables.Add("TraceData", null);                                      // Traces Buffer
            m_Variables.Add("NumValidBuckets", 0);                                                    // Adc Sampling
            m_Variables.Add("UnseenTraceData", null);                                             // Traces Buffer (Pre Data)
            m_Variables.Add("PowerCalcEnable", false);
            m_Variables.Add("PowerCalcThresh", -6.0);

            m_Variables.Add("PowerCalcPeriod", 0);
            m_Variables.Add("Power", -999.0);
            m_Variables.Add("AvgPower", -999.0);
            m_Variables.Add("Peak Power", -999.0);

            m_Variables.Add("StatusBits", null);
            m_Variables.Add("TrigGlitchMaskToFrameTrigSyncGlitchMask", false);

            m_Variables.Add("SweepAllowFft", false);
        }
        /// <summary>
        /// Release resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes the stored delegates before disposing each handler, so no callback
            // reaches a disposed measurement. The references are cleared even when disposing is
            // false. m_disposed turns any later call into a no-op.
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_ioSettings != null)
                        m_ioSettings.RemoveAllFromReplicateList();
                    if (m_acqHandler != null)
                    {
                        m_acqHandler.Completed -= m_acqDoneEventHandler;
                        m_acqHandler.Newdata -= m_acqNewDataEventHandler;
                        m_acqHandler.Aborted -= m_acqAbortedEventHandler;
                        m_acqHandler.Dispose();
                    }
                
                    if (m_preAcqHandler != null)
                    {
                        m_preAcqHandler.Completed -= m_preAcqDoneEventHandler;
                        m_preAcqHandler.Dispose();
                    }
                }
                m_ioSettings = null;
                m_acqHandler = null;
                m_preAcqHandler = null;
                base.Dispose(disposing);
                m_disposed = true;
            }
        }
        #endregion

		#region Measurement Functions
        /// <summary>
        /// Enabled
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // The new state goes to the base first, then to each handler that exists. The
                // branch reads base.Enabled back, so resources follow the state the base accepted.
                // Disabling clears the collected status bits through ReleaseResources.
                base.Enabled = value;

                if (m_acqHandler != null)
                    m_acqHandler.Enabled = value;

                if (m_preAcqHandler != null)
                    m_preAcqHandler.Enabled = value;

                if (base.Enabled)
                {
                    //lock the resource
                    this.PrepareResources();
                }
                else
                {
                    //release the resource
                    ReleaseResources();
                }
            }
        }

        public override void PrepareResources()
        {
            //Acq Tread performs the resource checking
            return;
        }
        /// <summary>
        /// Releasing only clears the status bits that CopyResults collected; both handlers stay
        /// attached and subscribed.
        /// </summary>
        public override void ReleaseResources()
        {
            m_localStatusBits.Clear();
            return;
        }
        /// <summary>
        /// The base abort runs first, then both handlers abort. A null handler, as before
        /// Initialize, is skipped.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            //abort the acqsequence
            if (m_acqHandler != null)
                m_acqHandler.Abort();
            //abort the presequence
            if (m_preAcqHandler != null)
                m_preAcqHandler.Abort();
        }

        /// <summary>
        /// Adopts the given handler if it is an SASweepAcqHandler. Otherwise it creates a main
        /// handler with FFT sweep off and links it to this measurement's array manager observer. An
        /// adopted handler keeps its own FFT setting and observer, and the pre-acquisition handler
        /// is always created new.
        /// </summary>
        public override void Initialize(IMac handler)
        {

            if (handler is SASweepAcqHandler)
            {
                m_acqHandler = (SASweepAcqHandler)handler;
            }
            else
            {
                //attach the main acquisition
                m_acqHandler = new SASweepAcqHandler(this.PhysicsServerLocation, 40001,
                    DataFormatSwept.Double,
                    false);
                m_acqHandler.SweepAllowFft = false; //default is false.
                m_acqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            }
            
            m_acqDoneEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnAcqDone), true);
            m_acqHandler.Completed += m_acqDoneEventHandler;
            m_acqNewDataEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnNewDataReady), true);
            m_acqHandler.Newdata += m_acqNewDataEventHandler;
            m_acqAbortedEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnAcqAborted), true);
            m_acqHandler.Aborted += m_acqAbortedEventHandler;

            //attach the pre trigger acquisition
            m_preAcqHandler = new SASweepAcqHandler(this.PhysicsServerLocation, 40001,
                DataFormatSwept.Double,
                false);
            m_preAcqHandler.SweepAllowFft = false; //default is false.
            m_preAcqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            
            m_preAcqDoneEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnPreAcqDone), true);
            m_preAcqHandler.Completed += m_preAcqDoneEventHandler;
            
            // Neither child copies system parameters itself. Values reach them only through this
            // measurement's replicate list, which is filled below and applied once at the end.
            m_acqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Never;
            m_preAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Never;
            
            m_acqHandler.SAInputOutputs.DebugName = "ZeroSpan-Acq";
            m_preAcqHandler.SAInputOutputs.DebugName = "ZeroSpan-Pre";

            m_ioSettings.AddToReplicateList(m_acqHandler.SAInputOutputs);
            m_ioSettings.AddToReplicateList( m_preAcqHandler.SAInputOutputs);
            ApplySAInputOutputSettings();

        }

        /// <summary>
        /// The order matters. SetPhysicsIOParams updates the shared I/O settings. CopyParameters
        /// then takes the snapshot both setup methods read. The pre-acquisition is set up before
        /// the main one. Dirty is cleared only after both Setup calls return, so an exception
        /// leaves it set.
        /// </summary>
        protected override void SetupTask()
        {
            SetPhysicsIOParams();
            CopyParameters();
            PreSetupTask();
            SetupAcqHandler();

            m_ioSettings.Dirty = false;
        }

        /// <summary>
        /// Public entry for the pre-acquisition: it signals the engine thread, which calls
        /// PreExecuteTask, and it does nothing once aborted. PreAcqCompleted is raised later, after
        /// the pre-acquisition's data has been copied.
        /// </summary>
        public void PreExecute()
        {
            if (!m_Aborted)
                m_Thread.SignalEvent("PreExecute");
        }
        /// <summary>
        /// Setup the acquisition handler
        /// </summary>
        private void SetupAcqHandler()
        {
            //first the phyiscs relevant items
            m_acqHandler.TrigGlitchMaskToFrameTrigSyncGlitchMask = this.TrigGlitchMaskToFrameTrigSyncGlitchMask;   // Needed for WiMAX
            
            // Most values come from the snapshot fields. ResourceLock, NoiseCorrections,
            // ReferenceLevel, ScalePerDiv, UsePreSelector, LowBandSwitchBypass, RFInputPowerRange,
            // the glitch-mask flag and the auto trigger entries are read live from m_Variables.
            // Within SetupTask both sources hold the same values.
            m_acqHandler.DataSourceLocation = m_physicsSourceLocation;
            m_acqHandler.DataSourceLocationType = m_physicsLocationType;
            m_acqHandler.DataSourceSimulationType = m_physicsSimulationType;

            m_acqHandler.ResourceLock = ResourceLock;

            m_acqHandler.NoiseCorrections = NoiseCorrections;
            m_acqHandler.ReferenceLevel = this.ReferenceLevel;
            m_acqHandler.ScalePerDiv = this.ScalePerDiv;
            m_acqHandler.UsePreSelector = UsePreSelector;
            m_acqHandler.LowBandSwitchBypass = LowBandSwitchBypass;
            m_acqHandler.DetectorMode = m_detectorMode;

            m_acqHandler.ResolutionBW = m_resolutionBandwidth;
            m_acqHandler.VideoBW = m_videoBandwidth;
            
            // Maps the filter enum to the handler's string names. An unknown value raises a debug
            // assertion and falls back to Gaussian.
            switch (m_resolutionBandwidthType)
            {
                case PhysicsEnums.RBWType.Gaussian:
                    m_acqHandler.ResolutionBWType = "Gaussian";
                    break;
                case PhysicsEnums.RBWType.FlatTop:
                    m_acqHandler.ResolutionBWType = "Flattop";
                    break;
                default:
                    AssertUtil.DebugAssert("Setup", false, "Unknown Filter Type");
                    m_acqHandler.ResolutionBWType = "Gaussian";
                    break;
            }

            m_acqHandler.CenterFrequency = m_centerFrequency;

            // Span 0 makes this a zero-span acquisition at CenterFrequency; the FFT check below
            // may change it to 1.0.
            m_acqHandler.Span = 0.0;
            m_acqHandler.SweepTime = m_sweepTime;
            m_acqHandler.DataAmount = m_dataAmount;
            m_acqHandler.PhaseNoiseOpt = m_phaseNoiseOpt;
            m_acqHandler.PlatformDatabase = m_platformDatabase;
            // The LO mode is resolved from the requested mode, the phase noise option and the
            // platform database. It uses the live PlatformDatabase property, while the handler
            // itself received the m_platformDatabase snapshot.
            m_acqHandler.LoMode = Utilities.GetLoMode(m_loMode, m_phaseNoiseOpt, 0.0, AcquisitionTech.ZeroSpan, this.PlatformDatabase);
            m_acqHandler.MechAttenuation = m_mechAtten;

            m_acqHandler.ElecAttenuation = m_elecAtten;
            m_acqHandler.BypassElecAttenuation = m_elecAttenBypass;
            m_acqHandler.AmplitudeAdjustment = m_amplitudeAdjustment;
            m_acqHandler.IFMixACPFilter = false;
            
            m_acqHandler.FeGain = m_FeGain;
            m_acqHandler.FeGainMode = m_FeGainMode;
            m_acqHandler.RFInputPowerRange = this.RFInputPowerRange;

            // Only Frame and Period set the frame trigger fields on the handler; for other sources
            // those fields keep whatever the handler already held. Sources not listed fall back to
            // Free.
            switch (m_triggerSource)
            {
                case PhysicsEnums.TriggerSource.Free:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
                    break;
                case PhysicsEnums.TriggerSource.Line:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Line;
                    break;
                case PhysicsEnums.TriggerSource.ExtFront:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtFront;
                    break;
                case PhysicsEnums.TriggerSource.ExtRear:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ExtRear;
                    break;
                case PhysicsEnums.TriggerSource.RFBurst:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.RFBurst;
                    
                    break;
                case PhysicsEnums.TriggerSource.Frame:
                case PhysicsEnums.TriggerSource.Period:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Period;
                    m_acqHandler.FrameTriggerPeriod = m_frameTriggerPeriod;
                    m_acqHandler.FrameTrigOffsetOnce = m_frameTriggerOffsetOnce;
                    m_acqHandler.FrameTriggerSync = m_frameTriggerSync;
                    break;
                case PhysicsEnums.TriggerSource.ProtocolFrameDataAligned:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.ProtocolFrameDataAligned;

                    break;
                case PhysicsEnums.TriggerSource.Pxi0:
                case PhysicsEnums.TriggerSource.Pxi1:
                case PhysicsEnums.TriggerSource.Pxi2:
                case PhysicsEnums.TriggerSource.Pxi3:
                case PhysicsEnums.TriggerSource.Pxi4:
                case PhysicsEnums.TriggerSource.Pxi5:
                case PhysicsEnums.TriggerSource.Pxi6:
                case PhysicsEnums.TriggerSource.Pxi7:

                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Pxi;
                    // The backplane line is the source's offset from Pxi0, so Pxi3 gives 3 as long
                    // as Pxi0 through Pxi7 are numbered consecutively.
                    m_acqHandler.PxiBackplaneTriggerLine = (int)m_triggerSource - (int)PhysicsEnums.TriggerSource.Pxi0;
                    break;
                case PhysicsEnums.TriggerSource.Internal:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Internal;
                    break;
                default:
                    m_acqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Free;
                    break;

            }
            m_acqHandler.TriggerLevel = m_triggerLevel;
            m_acqHandler.TriggerSlope = m_triggerSlope;
            m_acqHandler.TriggerDelay = m_triggerDelay;
            m_acqHandler.TriggerDelayState = m_triggerDelayState;
            m_acqHandler.AutoTriggerTime = (double)m_Variables["AutoTriggerTime"].Value;
            m_acqHandler.AutoTrigger = (bool)m_Variables["AutoTrigger"].Value;
            m_acqHandler.TriggerHoldoff = m_triggerHoldoff;
            m_acqHandler.TriggerHoldoffMode = m_triggerHoldoffMode;
            m_acqHandler.TriggerHoldoffType = m_triggerHoldoffType;
            
            m_acqHandler.SweepAllowFft = m_allowFft;
            // Example: with SweepAllowFft true on hardware where HwRxCFreqAndPwrRangeSettable
            // returns false, the span becomes 1.0 instead of 0.0. With SweepAllowFft false the
            // span stays 0.0.
            if ((m_acqHandler.SweepAllowFft) && (!IoUtils.HwRxCFreqAndPwrRangeSettable()))
            {
                m_acqHandler.Span = 1.0; // FFT off, CF and Power range are parametric, and 1 Hz for rough span = roughly ZT.
            }
            
            m_acqHandler.Setup();   // But this setup call needs to go last; otherwise we don't initiate pre-acq
        }
        
        /// <summary>
        /// Setup the pre acquisition handler
        /// </summary>
        private void PreSetupTask()
        {
            //first the phyiscs relevant items
            m_preAcqHandler.DataSourceLocation = m_physicsSourceLocation;
            m_preAcqHandler.DataSourceLocationType = m_physicsLocationType;
            m_preAcqHandler.DataSourceSimulationType = m_physicsSimulationType;

            // Unlike SetupAcqHandler, every value here comes from the snapshot except the auto
            // trigger entries and the PlatformDatabase used for the LO mode. AmplitudeAdjustment
            // and RFInputPowerRange are not passed.
            m_preAcqHandler.ResourceLock = m_ResourceLock;

            m_preAcqHandler.NoiseCorrections = m_NoiseCorrections;
            m_preAcqHandler.ReferenceLevel = m_RefLevel;
            m_preAcqHandler.ScalePerDiv = m_ScaleDiv;
            // The pre-acquisition receives the same preselector and low-band bypass values.
            m_preAcqHandler.UsePreSelector = m_UsePreSelector;
            m_preAcqHandler.LowBandSwitchBypass = m_LowBandSwitchBypass;
            m_preAcqHandler.DetectorMode = m_detectorMode;

            m_preAcqHandler.ResolutionBW = m_resolutionBandwidth;
            m_preAcqHandler.VideoBW = m_videoBandwidth;

            switch (m_resolutionBandwidthType)
            {
                case PhysicsEnums.RBWType.Gaussian:
                    m_preAcqHandler.ResolutionBWType = "Gaussian";
                    break;
                case PhysicsEnums.RBWType.FlatTop:
                    m_preAcqHandler.ResolutionBWType = "Flattop";
                    break;
                default:
                    AssertUtil.DebugAssert("Setup", false, "Unknown Filter Type");
                    m_preAcqHandler.ResolutionBWType = "Gaussian";
                    break;
            }

            m_preAcqHandler.CenterFrequency = m_centerFrequency;
            m_preAcqHandler.Span = 0.0;
            m_preAcqHandler.SweepTime = m_sweepTime;
            m_preAcqHandler.DataAmount = m_dataAmount;
            m_preAcqHandler.PhaseNoiseOpt = m_phaseNoiseOpt;
            m_preAcqHandler.PlatformDatabase = m_platformDatabase;
            m_preAcqHandler.LoMode = Utilities.GetLoMode(m_loMode, m_phaseNoiseOpt, 0.0, AcquisitionTech.ZeroSpan, this.PlatformDatabase);
            m_preAcqHandler.MechAttenuation = m_mechAtten;

            m_preAcqHandler.ElecAttenuation = m_elecAtten;
            m_preAcqHandler.BypassElecAttenuation = m_elecAttenBypass;
            
            m_preAcqHandler.IFMixACPFilter = false;

            m_preAcqHandler.FeGain = m_FeGain;
            m_preAcqHandler.FeGainMode = m_FeGainMode;

            // The pre-acquisition always uses a period trigger synced to RFBurst, whatever
            // TriggerSource says. It takes the main trigger's slope and holdoff, but uses its own
            // level, no delay and a zero high glitch mask.
            m_preAcqHandler.TriggerType = Agilent.SA.Types.TriggerSource.Period;
            m_preAcqHandler.FrameTriggerPeriod = m_frameTriggerPeriod;
            m_preAcqHandler.FrameTrigOffsetOnce = m_frameTriggerOffsetOnce;
            m_preAcqHandler.FrameTriggerSync = PhysicsEnums.PeriodTrigSyncSource.RFBurst;
            m_preAcqHandler.FrameTriggerSyncGlichMaskHi = 0;
            m_preAcqHandler.FrameTriggerSyncGlichMaskLo = m_frameTriggerSyncGlichMaskLo;
            m_preAcqHandler.TriggerLevel = m_preAcqLevel;
            m_preAcqHandler.TriggerSlope = m_triggerSlope;
            m_preAcqHandler.TriggerDelay = 0;
            m_preAcqHandler.TriggerDelayState = false;
            m_preAcqHandler.AutoTriggerTime = (double)m_Variables["AutoTriggerTime"].Value;
            m_preAcqHandler.AutoTrigger = (bool)m_Variables["AutoTrigger"].Value;
            m_preAcqHandler.TriggerHoldoff = m_triggerHoldoff;
            m_preAcqHandler.TriggerHoldoffMode = m_triggerHoldoffMode;
            m_preAcqHandler.TriggerHoldoffType = m_triggerHoldoffType;
            
            m_preAcqHandler.SweepAllowFft = m_allowFft; 
            
            m_preAcqHandler.Setup();
        }

        /// <summary>
        /// Copy parameters from container
        /// </summary>
        private void CopyParameters()
        {
            // Takes a snapshot of the settings the setup methods use, so a change to m_Variables
            // after this point waits for the next SetupTask. A null location string throws
            // NullReferenceException at Clone, and a wrongly typed value throws at its cast.
            m_physicsServerLocation = (string)((string)m_Variables["PhysicsServerLocation"].Value).Clone();
            m_physicsSourceLocation = (string)((string)m_Variables["DataSourceLocation"].Value).Clone();
            m_physicsLocationType = (PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value;
            m_physicsSimulationType = (PhysicsEnums.SimulationType)m_Variables["DataSourceSimulationType"].Value;

            m_ResourceLock = (Guid)m_Variables["ResourceLock"].Value;

            m_RefLevel = (double)m_Variables["ReferenceLevel"].Value;
            m_ScaleDiv = (double)m_Variables["ScalePerDiv"].Value;
            m_UsePreSelector = (bool)m_Variables["UsePreSelector"].Value;
            m_LowBandSwitchBypass = (bool)m_Variables["LowBandSwitchBypass"].Value;
            m_NoiseCorrections = (bool)m_Variables["Noise Corrections"].Value;
            m_detectorMode = (PhysicsEnums.DetectorMode)m_Variables["DetectorMode"].Value;
            m_resolutionBandwidth = (double)m_Variables["ResolutionBW"].Value;
            m_videoBandwidth = (double)m_Variables["VideoBW"].Value;
            m_resolutionBandwidthType = (PhysicsEnums.RBWType)m_Variables["ResolutionBWType"].Value;
            m_centerFrequency = (double)m_Variables["CenterFrequency"].Value;
            m_sweepTime = (double)m_Variables["SweepTime"].Value;
            m_dataAmount = (int)m_Variables["DataAmount"].Value;
            m_phaseNoiseOpt = (int)m_Variables["PhaseNoiseOpt"].Value;
            m_platformDatabase = (Hashtable)m_Variables["PlatformDatabase"].Value;
            m_loMode = (PhysicsEnums.LOMode)m_Variables["LOMode"].Value;
            m_mechAtten = (double)m_Variables["MechAttenuation"].Value;
            m_elecAtten = (double)m_Variables["ElecAttenuation"].Value;
            m_elecAttenBypass = (bool)m_Variables["ElecAttBypass"].Value;
            m_amplitudeAdjustment = (double)m_Variables["AmplitudeAdjustment"].Value;

            m_triggerSource = (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
            m_triggerLevel = (double)m_Variables["TriggerLevel"].Value;
            m_triggerSlope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            m_triggerDelay = (double)m_Variables["TriggerDelay"].Value;
            m_triggerDelayState = (bool)m_Variables["TriggerDelayState"].Value;

            // Front-end gain is read through its properties, which perform the same casts as the
            // lines around them.
            m_FeGain = this.FeGain;
            m_FeGainMode = this.FeGainMode;
            m_triggerHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            m_triggerHoldoffMode = (bool)m_Variables["TriggerHoldoffMode"].Value;
            m_triggerHoldoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;

            m_frameTriggerPeriod = (double)m_Variables["FrameTriggerPeriod"].Value;
            m_frameTriggerOffsetOnce = (double)m_Variables["FrameTrigOffsetOnce"].Value;
            m_frameTriggerSync = (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            m_frameTriggerSyncGlichMaskLo = (double)m_Variables["FrameTrigSyncGlichMaskLo"].Value;

            m_preAcqLevel = (double)m_Variables["PreAcqTriggerLevel"].Value;
			m_allowFft = (bool)m_Variables["SweepAllowFft"].Value;

        }
        /// <summary>
        /// Copy Results to container
        /// </summary>
        private void CopyResults()
        {
            // Merges the handler's status bits into the local table, keeping the first value seen
            // for each key within one execution. It then publishes the table itself as StatusBits.
            foreach (DictionaryEntry de in m_acqHandler.StatusBits)
            {
                if (!m_localStatusBits.Contains(de.Key))
                {
                    m_localStatusBits.Add(de.Key, de.Value);
                }

            }
            m_Variables["StatusBits"].Value = m_localStatusBits;
            double[] localTraceData = (double[])m_Variables["TraceData"].Value;
            
            // Only copy the trace data if the sizes are different, so that we can update the TraceData pointer
            // but not be recopying data on every update of the trace (i.e. avoid data copying unless needed)
            if (localTraceData == null || localTraceData.Length != m_acqHandler.Data.Length)
                m_Variables["TraceData"].Value = (double[])m_acqHandler.Data.Clone();
            else
                m_acqHandler.Data.CopyTo(localTraceData, 0);
                
            m_Variables["NumValidBuckets"].Value = m_acqHandler.NumValidBuckets;
        }

        /// <summary>
        /// Runs on the engine thread for the PreExecute signal and checks m_Aborted again at that
        /// point before starting the pre-acquisition.
        /// </summary>
        private void PreExecuteTask()
        {
            if (!m_Aborted)
                m_preAcqHandler.Execute();
        }

        /// <summary>
        /// Clears the status bits before the main acquisition starts, so CopyResults collects only
        /// this run's bits. Results arrive through OnNewDataReady and OnAcqDone.
        /// </summary>
        protected override void ExecuteTask()
        {
            if (m_Aborted)
                return;
            //execute the acqsequence
            m_localStatusBits.Clear();
            m_acqHandler.Execute();
        }
        /// <summary>
        /// Calc the Average Power
        /// </summary>
        public void CalcPower()
        {
            // Averages the trace in linear power over the samples strictly above the peak plus
            // PowerCalcThresh. It stores the result in dB in Power and the sample count in
            // PowerCalcPeriod. Example: a trace of -10, -12, -20 with threshold -6 gives a cutoff
            // of -16, so two samples count. (0.1 + 0.0631) / 2 = 0.0816, and 10·log10 of that is
            // about -10.89.
            double[] localTraceData = (double[])m_Variables["TraceData"].Value;
            // A missing or empty trace reports -999.0 and a count of 0 instead of throwing.
            if (localTraceData == null || localTraceData.Length == 0)
            {
                m_Variables["Power"].Value = -999.0;
                m_Variables["PowerCalcPeriod"].Value = 0;
                return;
            }
            // Starting from double.MinValue lets the first sample become the maximum even when
            // every value is very negative.
            double max = double.MinValue;
            foreach (double r in localTraceData)
            {
                if (r > max)
                    max = r;
            }
            int y = 0;
            double pww = 0.0;

            double threshold = max + (double)m_Variables["PowerCalcThresh"].Value;
            foreach (double r in localTraceData)
            {
                // The comparison is strictly greater, so with PowerCalcThresh at 0 even the peak
                // sample fails and Power becomes -999.0.
                if (r > threshold)
                {
                    y++;
                    // Each dB value is converted to linear power before summing, so the mean is
                    // taken over powers, not over dB values.
                    pww += System.Math.Pow(10.0, r / 10.0);
                }
            }

            if (y > 0)
            {
                pww /= y;
                m_Variables["Power"].Value = 10.0 * System.Math.Log10(pww);
            }
            else
            {
                m_Variables["Power"].Value = -999.0;
            }

            m_Variables["PowerCalcPeriod"].Value = y;
        }
        /// <summary>
        /// Calc the Peak Power
        /// </summary>
        public void CalcPeakPower()
        {
            // Stores the largest trace value as Peak Power, or -999.0 for a missing or empty
            // trace. It is public and not part of the OnAcqDone sequence.
            double[] localTraceData = (double[])m_Variables["TraceData"].Value;
            if (localTraceData == null || localTraceData.Length == 0)
            {
                m_Variables["Peak Power"].Value = -999.0;
                return;
            }
            double max = double.MinValue;
            foreach (double r in localTraceData)
            {
                if (r > max)
                    max = r;
            }

            m_Variables["Peak Power"].Value = max;
        }
        /// <summary>
        /// Calc the Average Power
        /// </summary>
        private void CalcAvgPower()
        {
            // With averaging off, AvgPower simply mirrors Power, including the -999.0 marker.
            if ((bool)m_Variables["AverageState"].Value == false)
            {
                m_Variables["AvgPower"].Value = m_Variables["Power"].Value;
                return;
            }
            // When no samples qualified, the previous average is kept rather than mixing in the
            // -999.0 marker.
            if ((int)m_Variables["PowerCalcPeriod"].Value == 0)
            {
                return;
            }
            // Both values are converted to linear power so the average is taken over powers. The
            // first average starts from -999.0, which becomes 10^-99.9 and barely counts.
            double current = System.Math.Pow(10.0, (double)m_Variables["Power"].Value / 10.0);
            double last = System.Math.Pow(10.0, (double)m_Variables["AvgPower"].Value / 10.0);

            double post;
            // Example: in Expornential mode with AverageNumber 10 and AverageCount 15, the weight
            // is 10. With AverageCount 4, or in Repeat mode, the weight is the count itself.
            if ((AverageMode == AverageModeSelection.Expornential) && (m_averageCount > this.AverageNumber))
                post = (double)Agilent.SA.MathLib.Averaging.NumericAverage(current, last, AverageNumber);
            else
                post = (double)Agilent.SA.MathLib.Averaging.NumericAverage(current, last, m_averageCount);
            m_Variables["AvgPower"].Value = 10.0 * System.Math.Log10(post);
        }
        
        /// <summary>
        /// Callback for a finished pre-acquisition. It copies the data into UnseenTraceData with
        /// the same reuse-or-clone rule as CopyResults, then hands off to the engine thread, which
        /// raises PreAcqCompleted through PreAcqDone.
        /// </summary>
        private void OnPreAcqDone(object sender, System.EventArgs e)
        {
            if (m_Aborted)
                return;

            double[] localTraceData = (double[])m_Variables["UnseenTraceData"].Value;

            // Only copy the trace data if the sizes are different, so that we can update the TraceData pointer
            // but not be recopying data on every update of the trace (i.e. avoid data copying unless needed)
            if (localTraceData == null || localTraceData.Length != m_preAcqHandler.Data.Length)
                m_Variables["UnseenTraceData"].Value = (double[])m_preAcqHandler.Data.Clone();
            else
                m_preAcqHandler.Data.CopyTo(localTraceData, 0);

            // now signal the engine thread that acquisition is completed
            if (!m_Aborted)
                m_Thread.SignalEvent("PreExecuteDone");
        }

        /// <summary>
        /// Runs on the engine thread for the PreExecuteDone signal and raises PreAcqCompleted with
        /// null event args.
        /// </summary>
        private void PreAcqDone()
        {
            if (!m_Aborted)
            {
                EventHelper.SafeInvokeEvent(this.PreAcqCompleted, this, null);
            }
        }
        /// <summary>
        /// Main completion callback. Results are copied and power is computed before the AcqDone
        /// signal, so Completed handlers see the final TraceData, Power and AvgPower. CalcPower
        /// must run before CalcAvgPower, which reads the Power and PowerCalcPeriod it writes.
        /// </summary>
        private void OnAcqDone(object sender, System.EventArgs e)
        {
            if (!m_Aborted)
            {
                CopyResults();
                // With PowerCalcEnable off, Power, AvgPower and PowerCalcPeriod keep whatever
                // values they last held.
                if ((bool)m_Variables["PowerCalcEnable"].Value == true)
                {
                    CalcPower();
                    CalcAvgPower();
                }
            }

            // now signal the engine thread that acquisition is completed
            if (!m_Aborted)
                m_Thread.SignalEvent("AcqDone");
        }

        /// <summary>
        /// Raises the base completion event from the engine thread once OnAcqDone has finished
        /// copying and calculating.
        /// </summary>
        private void AcqDone()
        {
            if (!m_Aborted)
                this.SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Callback for intermediate data; the copy itself is deferred to NewTraceDataReady on the
        /// engine thread.
        /// </summary>
        private void OnNewDataReady(object sender, System.EventArgs e)
        {
            if (!m_Aborted)
                m_Thread.SignalEvent("NewDataReady");
        }
        /// <summary>
        /// CopyResults runs even after an abort, but NewDataReady is raised only when the
        /// measurement is not aborted.
        /// </summary>
        private void NewTraceDataReady()
        {
            CopyResults();
            if (!m_Aborted)
                EventHelper.SafeInvokeEvent(this.NewDataReady, this, null);
        }

        /// <summary>
        /// Forwards the handler's abort as this measurement's aborted event. Unlike the other
        /// callbacks, it does not check m_Aborted.
        /// </summary>
        private void OnAcqAborted(object sender, System.EventArgs e)
        {
            this.SafeInvokeAbortedEvent(this, System.EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Raised from NewTraceDataReady with null args after each intermediate copy into
        /// TraceData.
        /// </summary>
        public event System.EventHandler NewDataReady;
        /// <summary>
        /// Raised from PreAcqDone once UnseenTraceData holds the latest pre-acquisition trace.
        /// </summary>
        public event System.EventHandler PreAcqCompleted;

        /// <summary>
        /// Set this only after Initialize: the setter writes to both handlers and throws
        /// NullReferenceException while they are null.
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set
            {
                m_CopyFromSystemOnSetup = (value == CopyFromSystemOnSetupType.IfDirty) ? CopyFromSystemOnSetupType.Always : value;     // "IfDirty" isn't valid, in case it gets set here
                // The Measurement driver should really not have the ability to update this setting in the children!
                // But since it does, let's protect ourselves.
                m_acqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Never;
                m_preAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.Never;
            }
        }

        /// <summary>
        /// Pushes the current settings into every SAInputOutputs on the replicate list, which after
        /// Initialize means both handlers'.
        /// </summary>
        public virtual void ApplySAInputOutputSettings()
        {
            m_ioSettings.ApplySettingsToReplicateList();
        }

        /// <summary>
        /// Returns null after Dispose, which clears m_ioSettings.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs { get { return m_ioSettings; } }

        /// <summary>
        /// Called first in SetupTask. With Always it refreshes the settings from system values
        /// before replicating them; otherwise it replicates the settings as they stand.
        /// </summary>
        protected virtual void SetPhysicsIOParams()
        {
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Always)
                m_ioSettings.CopySystemParameterValues();

            ApplySAInputOutputSettings();
        }
    }
}
