/*
 * Abstract base for a swept spectrum measurement that keeps its settings in a string-keyed
 * variable table and pushes them to a sweep acquisition handler. Initialize either adopts the
 * handler it is given or creates one, links the I/O settings to it, wraps and subscribes six
 * handler events, and passes the amplitude-correction handlers to the sweep engine. On each setup
 * it optionally copies system I/O values, applies the I/O settings, copies every variable into the
 * handler and then calls the handler's Setup; execute then starts acquisition. Handler events are
 * turned into named signals on the measurement thread, which runs the partial-data, post-process
 * and overload hooks that derived classes supply. Dispose removes the same delegate instances it
 * added and releases the handler.
 */
using Agilent.Physics;
using Agilent.SA.Dsp;
using Agilent.SA.GPSA;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SAPhysics;
using Keysight.NativeMemory.Arrays;
using Keysight.Physics;
using System;
using System.Collections;
using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;
using LOMode = Agilent.SA.MAC.PhysicsEnums.LOMode;
using PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode;
using SignalPathOptimizationMode = Agilent.Physics.SignalPathOptimizationMode;
using TriggerSlope = Agilent.SA.MAC.PhysicsEnums.TriggerSlope;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TraceType = Agilent.SA.GPSA.TraceType;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Do not change class or property names unless instructed to do so, this class provides basis for tight coupling with the SAMgrData
    /// Instrument which derive their virtual methods from
    /// </summary>
    public abstract class MacSweptMeasBase : MacMeasBase, ISAInputOutput
    {
        /// <summary>
        /// Guards Dispose so that the replicate-list cleanup, the event removal and the handler
        /// disposal run at most once, even if Dispose is called repeatedly.
        /// </summary>
        bool m_disposed = false;

        /// <summary>
        /// Assigned only in Initialize, so it is null before Initialize and again after Dispose.
        /// Members that use it without a null check (the Enabled setter, PipelinedAcqEnabled, the
        /// CopyFromSystemOnSetup setter and SetPhysicsParams) need Initialize to have run first.
        /// </summary>
        protected ISASweepAcqHandler m_AcqHandler;

        /// <summary>
        /// The wrapped delegates are kept in fields because removing an event subscription needs
        /// the very delegate instance that was added; Initialize fills these six and Dispose uses
        /// the same six to unsubscribe.
        /// </summary>
        private EventHandler m_acqCompletedEventHandler;
        private EventHandler m_acqNewdataEventHandler;
        private EventHandler m_acqAbortedEventHandler;
        private EventHandler m_acqADCOverloadEventHandler;
        private EventHandler m_acqRFPreselOverloadEventHandler;
        private EventHandler m_acqUsbPreampOverloadEventHandler;

        /// <summary>
        /// With the default ProcessCopy, SetPhysicsIOParams copies system parameter values into the
        /// I/O settings on every setup. Initialize and the CopyFromSystemOnSetup setter translate
        /// this value before giving it to the handler, so the handler's mode is not simply a copy
        /// of this field.
        /// </summary>
        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ProcessCopy;
        /// <summary>
        /// Created on first use by the IoSettings getter. SAInputOutputs returns this field
        /// directly and so gives null until something has read IoSettings.
        /// </summary>
        protected ISAInputOutputSettings m_ioSettings = null;
        /// <summary>
        /// Read only when Initialize builds its own SASweepAcqHandler, so a change made through
        /// DataFormatSweptMeas must happen before Initialize to affect that handler; a handler
        /// passed in to Initialize is used with whatever format it already has.
        /// </summary>
        private DataFormatSwept formatType = DataFormatSwept.Double;

        /// <summary>
        /// Stays null unless a derived measurement calls InitializeNoiseCorrectionsHelper.
        /// SetPhysicsParams tests it on every setup to decide whether the handler applies noise
        /// corrections itself.
        /// </summary>
        private NoiseCorrectionsHelper _noiseCorrectionsHelper = null;

        protected int m_iobCustomOutput = 31;

        /// <summary>
        /// The string keys pair each named event on the measurement thread with the method it runs.
        /// OnAcqDone, OnNewDataReady and the three overload handlers signal exactly these names, so
        /// a key changed here must be changed in the matching SignalEvent call too.
        /// </summary>
        protected MacSweptMeasBase()
        {
            m_Thread.AddMethod("AcqDone", PostProcess);
            m_Thread.AddMethod("NewDataReady", PartialDataProcess);
            m_Thread.AddMethod("ADCOverload", DoADCOverload);
            m_Thread.AddMethod("RFPreselOverload", DoRFPreselOverload);
            m_Thread.AddMethod("UsbPreampOverload", DoUsbPreampOverload);
        }

        /// <summary>
        /// Managed cleanup runs only when disposing is true: the I/O settings first drop every
        /// replicated target, then the six stored delegates are removed from the handler, and only
        /// then is the handler disposed. Removing the subscriptions before disposing means the
        /// handler no longer holds references back to this measurement. The two references are
        /// cleared in both paths, and the base class does its own work before the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                // The object has already been disposed
                return;
            }
            if (disposing == true)
            {
                if (m_ioSettings != null)
                {
                    m_ioSettings.RemoveAllFromReplicateList();
                }
                if (m_AcqHandler != null)
                {
                    m_AcqHandler.Completed -= m_acqCompletedEventHandler;
                    m_AcqHandler.Newdata -= m_acqNewdataEventHandler;
                    m_AcqHandler.Aborted -= m_acqAbortedEventHandler;
                    m_AcqHandler.ADCOverload -= m_acqADCOverloadEventHandler;
                    m_AcqHandler.RFPreselOverload -= m_acqRFPreselOverloadEventHandler;
                    m_AcqHandler.UsbPreampOverload -= m_acqUsbPreampOverloadEventHandler;
                    m_AcqHandler.Dispose();
                }
            }

            //Set disposables to null.
            m_ioSettings = null;
            m_AcqHandler = null;

            //Do base class work
            base.Dispose(disposing);

            m_disposed = true;
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                // Stores the value in the base first and then forwards the base's resulting
                // Enabled, not the raw value, so the handler follows whatever the base accepted.
                // The handler is dereferenced without a check, so this setter needs Initialize to
                // have run.
                m_AcqHandler.Enabled = Enabled;
            }
        }

        /// <summary>
        /// A special handler helps process noise corrections
        /// </summary>
        protected NoiseCorrectionsHelper NoiseCorrectionsHelper
        {
            get
            {
                return _noiseCorrectionsHelper;
            }
        }


        #region public parameters

        // traditional accessors
        public int DataAmount
        {
            get
            {
                // Every accessor in this region reads or writes the shared variable table by
                // string key and unboxes with a cast, so the object stored under a key must be
                // boxed as exactly the cast type; for example "DataAmount" starts as the int 601.
                // Values set through these properties reach the handler only when SetupTask calls
                // SetPhysicsParams.
                return (Int32)m_Variables["DataAmount"].Value;
            }
            set
            {
                m_Variables["DataAmount"].Value = value;
            }
        }
        public double SweepTime
        {
            get
            {
                return (double)m_Variables["SweepTime"].Value;
            }
            set
            {
                m_Variables["SweepTime"].Value = value;
            }
        }
        public double CenterFrequency
        {
            get
            {
                return (double)m_Variables["CenterFrequency"].Value;
            }
            set
            {
                m_Variables["CenterFrequency"].Value = value;
            }
        }
        /// <summary>
        /// SetPhysicsParams reads this value back from the handler to choose the update interval: a
        /// span of 0.0 gives an interval of 0.0, any other span gives 50 ms.
        /// </summary>
        public double Span
        {
            get
            {
                return (double)(m_Variables["Span"].Value);
            }
            set
            {
                m_Variables["Span"].Value = value;
            }
        }
        public LOMode LOMode
        {
            get
            {
                return (LOMode)(m_Variables["LOMode"].Value);
            }
            set
            {
                m_Variables["LOMode"].Value = value;
            }
        }
        public bool LowBandSwitchBypass
        {
            get
            {
                return (bool)(m_Variables["LowBandSwitchBypass"].Value);
            }
            set
            {
                m_Variables["LowBandSwitchBypass"].Value = value;
            }
        }
        public int NumberOfDetectors
        {
            get
            {
                // The property name differs from its key: it works on "SimultaneousTraces", which
                // SetPhysicsParams sends as SimultaneousTraces. The separate "NumDetectors"
                // variable, sent as NumDetectors, has no accessor in this class and keeps its
                // default of 1 unless set through the table.
                return (int)(m_Variables["SimultaneousTraces"].Value);
            }
            set
            {
                m_Variables["SimultaneousTraces"].Value = value;
            }
        }
        public DetectorMode DetectorMode
        {
            get
            {
                return (DetectorMode)(m_Variables["DetectorMode"].Value);
            }
            set
            {
                m_Variables["DetectorMode"].Value = value;
            }
        }
        public DetectorMode Detector2Mode
        {
            get
            {
                return (DetectorMode)(m_Variables["Detector2Mode"].Value);
            }
            set
            {
                m_Variables["Detector2Mode"].Value = value;
            }
        }
        public DetectorMode Detector3Mode
        {
            get
            {
                return (DetectorMode)(m_Variables["Detector3Mode"].Value);
            }
            set
            {
                m_Variables["Detector3Mode"].Value = value;
            }
        }
        public DetectorMode IFFFTDetectorMode
        {
            get
            {
                return (DetectorMode)(m_Variables["IFFFTDetectorMode"].Value);
            }
            set
            {
                m_Variables["IFFFTDetectorMode"].Value = value;
            }
        }
        public double FftOverlapRatio
        {
            get
            {
                return (double)(m_Variables["FftOverlapRatio"].Value);
            }
            set
            {
                m_Variables["FftOverlapRatio"].Value = value;
            }
        }
        public double FeGain
        {
            get
            {
                // Stored under "FrontEndGain". Several accessors here use keys that differ from
                // their property names, for example MechAttenuation, ElecAttBypass, IfHighGain and
                // AutoTrigger, so code that indexes the variable table directly must use the key,
                // not the property name.
                return (double)(m_Variables["FrontEndGain"].Value);
            }
            set
            {
                m_Variables["FrontEndGain"].Value = value;
            }
        }
        public ManualAutoOff FeGainMode
        {
            get
            {
                return (ManualAutoOff)(m_Variables["FrontEndGainMode"].Value);
            }
            set
            {
                m_Variables["FrontEndGainMode"].Value = value;
            }
        }
        public double MechanicalAttenuation
        {
            get
            {
                return (double)(m_Variables["MechAttenuation"].Value);
            }
            set
            {
                m_Variables["MechAttenuation"].Value = value;
            }
        }
        public bool MechanicalAttenuationBypass
        {
            get
            {
                return (bool)(m_Variables["MechAttenBypass"].Value);
            }
            set
            {
                m_Variables["MechAttenBypass"].Value = value;
            }
        }
        public double MaxMixerLevel
        {
            get
            {
                return (double)(m_Variables["MaxMixerLevel"].Value);
            }
            set
            {
                m_Variables["MaxMixerLevel"].Value = value;
            }
        }
        public double ElectricalAttenuation
        {
            get
            {
                return (double)(m_Variables["ElecAttenuation"].Value);
            }
            set
            {
                m_Variables["ElecAttenuation"].Value = value;
            }
        }
        public bool ElectricalAttenuationBypass
        {
            get
            {
                return (bool)(m_Variables["ElecAttBypass"].Value);
            }
            set
            {
                m_Variables["ElecAttBypass"].Value = value;
            }
        }
        public double SecondInputAttenuation
        {
            get
            {
                return (double)(m_Variables["SecondInputAttenuation"].Value);
            }
            set
            {
                m_Variables["SecondInputAttenuation"].Value = value;
            }
        }


        public IRFInputPowerRange RFInputPowerRange
        {
            get
            {
                // Unlike the other getters this one reads through SafeGetValue with the interface
                // type instead of indexing and casting; SetPhysicsParams reads the value the same
                // way.
                return m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange");
            }
            set
            {
                m_Variables["RFInputPowerRange"].Value = value;
            }
        }

        public TriggerSource TriggerSource
        {
            get
            {
                // SetPhysicsParams does not pass this value on as stored; it converts it into the
                // handler's TriggerType and also derives the handler's PXI backplane line from it.
                return (TriggerSource)m_Variables["TriggerSource"].Value;
            }
            set
            {
                m_Variables["TriggerSource"].Value = value;
            }
        }
        public double TriggerLevel
        {
            get
            {
                return (double)m_Variables["TriggerLevel"].Value;
            }
            set
            {
                m_Variables["TriggerLevel"].Value = value;
            }
        }
        public TriggerSlope TriggerSlope
        {
            get
            {
                return (TriggerSlope)m_Variables["TriggerSlope"].Value;
            }
            set
            {
                m_Variables["TriggerSlope"].Value = value;
            }
        }
        public bool TriggerDelayState
        {
            get
            {
                return (bool)m_Variables["TriggerDelayState"].Value;
            }
            set
            {
                m_Variables["TriggerDelayState"].Value = value;
            }
        }
        public double TriggerDelay
        {
            get
            {
                return (double)m_Variables["TriggerDelay"].Value;
            }
            set
            {
                m_Variables["TriggerDelay"].Value = value;
            }
        }
        public double TriggerHoldoff
        {
            get
            {
                return (double)m_Variables["TriggerHoldoff"].Value;
            }
            set
            {
                m_Variables["TriggerHoldoff"].Value = value;
            }
        }
        public bool TriggerHoldoffMode
        {
            get
            {
                return (bool)m_Variables["TriggerHoldoffMode"].Value;
            }
            set
            {
                m_Variables["TriggerHoldoffMode"].Value = value;
            }
        }
        public bool TriggerAutoState
        {
            get
            {
                // Stored under "AutoTrigger" and forwarded to the handler's AutoTrigger; the
                // companion time is stored under "AutoTriggerTime".
                return (bool)m_Variables["AutoTrigger"].Value;
            }
            set
            {
                m_Variables["AutoTrigger"].Value = value;
            }
        }
        public double TriggerAutoTime
        {
            get
            {
                return (double)m_Variables["AutoTriggerTime"].Value;
            }
            set
            {
                m_Variables["AutoTriggerTime"].Value = value;
            }
        }
        public bool ZeroSpanTrigDelayCompensation
        {
            get
            {
                return (bool)m_Variables["ZeroSpanTrigDelayCompensation"].Value;
            }
            set
            {
                m_Variables["ZeroSpanTrigDelayCompensation"].Value = value;
            }
        }

        public double FrameTriggerPeriod
        {
            get
            {
                // Default is 0.02, i.e. a 20 ms frame trigger period, forwarded unchanged as
                // FrameTriggerPeriod.
                return (double)m_Variables["FrameTriggerPeriod"].Value;
            }
            set
            {
                m_Variables["FrameTriggerPeriod"].Value = value;
            }
        }
        public PeriodTrigSyncSource FrameTriggerSyncSource
        {
            get
            {
                return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            }
            set
            {
                m_Variables["FrameTriggerSync"].Value = value;
            }
        }
        public double FrameTriggerOffsetOnce
        {
            get
            {
                return (double)m_Variables["FrameTrigOffsetOnce"].Value;
            }
            set
            {
                m_Variables["FrameTrigOffsetOnce"].Value = value;
            }
        }

        public RfBurstTriggerLevelType RFBurstTriggerLevelType
        {
            get
            {
                return (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value;
            }
            set
            {
                m_Variables["RfBurstTriggerLevelType"].Value = value;
            }
        }
        public RfBurstTriggerBandwidth RFBurstTriggerBandwidth
        {
            get
            {
                return (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value;
            }
            set
            {
                m_Variables["RfBurstTriggerBandwidth"].Value = value;
            }
        }

        public int TvTriggerLine
        {
            get
            {
                // The TV trigger keys contain spaces ("TV Trigger Line", "TV Trigger Field", "TV
                // Trigger Standard"); the line defaults to 17.
                return (int)m_Variables["TV Trigger Line"].Value;
            }
            set
            {
                m_Variables["TV Trigger Line"].Value = value;
            }
        }
        public TVTriggerField TvTriggerField
        {
            get
            {
                return (TVTriggerField)m_Variables["TV Trigger Field"].Value;
            }
            set
            {
                m_Variables["TV Trigger Field"].Value = value;
            }
        }
        public TVTriggerStandard TvTriggerStandard
        {
            get
            {
                return (TVTriggerStandard)m_Variables["TV Trigger Standard"].Value;
            }
            set
            {
                m_Variables["TV Trigger Standard"].Value = value;
            }
        }

        public double VideoBW
        {
            get
            {
                return (double)m_Variables["VideoBW"].Value;
            }
            set
            {
                m_Variables["VideoBW"].Value = value;
            }
        }
        public double VideoBW2
        {
            get
            {
                return (double)m_Variables["VideoBW2"].Value;
            }
            set
            {
                m_Variables["VideoBW2"].Value = value;
            }
        }
        public double VideoBW3
        {
            get
            {
                return (double)m_Variables["VideoBW3"].Value;
            }
            set
            {
                m_Variables["VideoBW3"].Value = value;
            }
        }
        public double ResolutionBW
        {
            get
            {
                return (double)m_Variables["ResolutionBW"].Value;
            }
            set
            {
                m_Variables["ResolutionBW"].Value = value;
            }
        }
        public string ResolutionBWType
        {
            get
            {
                // A free-form string, default "Gaussian", forwarded to the handler as it stands
                // with no check here.
                return (string)m_Variables["ResolutionBWType"].Value;
            }
            set
            {
                m_Variables["ResolutionBWType"].Value = value;
            }
        }

        public PreAmpMode PreAmpMode
        {
            get
            {
                return (PreAmpMode)m_Variables["PreAmpMode"].Value;
            }
            set
            {
                m_Variables["PreAmpMode"].Value = value;
            }
        }
        public bool IFGain
        {
            get
            {
                // Despite the property name this is a boolean, stored under "IfHighGain" and
                // forwarded as IfHighGain.
                return (bool)m_Variables["IfHighGain"].Value;
            }
            set
            {
                m_Variables["IfHighGain"].Value = value;
            }
        }
        public bool IFGainAuto
        {
            get
            {
                return (bool)m_Variables["IfGainAuto"].Value;
            }
            set
            {
                m_Variables["IfGainAuto"].Value = value;
            }
        }
        public double PreSelectorOffset
        {
            get
            {
                return (double)m_Variables["PreSelectorOffset"].Value;
            }
            set
            {
                m_Variables["PreSelectorOffset"].Value = value;
            }
        }
        public bool UsePreselector
        {
            get
            {
                return (bool)m_Variables["UsePreSelector"].Value;
            }
            set
            {
                m_Variables["UsePreSelector"].Value = value;
            }
        }

        public SweepTimeAutoRule SweepTimeAutoRule
        {
            get
            {
                return (SweepTimeAutoRule)m_Variables["SweepTimeAutoRule"].Value;
            }
            set
            {
                m_Variables["SweepTimeAutoRule"].Value = value;
            }
        }

        public Guid ResourceLock
        {
            get
            {
                return (Guid)m_Variables["ResourceLock"].Value;
            }
            set
            {
                m_Variables["ResourceLock"].Value = value;
            }
        }

        public bool ApplyAmplCorrections
        {
            get
            {
                return (bool)m_Variables["ApplyAmplCorrections"].Value;
            }
            set
            {
                m_Variables["ApplyAmplCorrections"].Value = value;
            }
        }
        public bool ApplyMPAdapterAmplCorrections
        {
            get
            {
                return (bool)m_Variables["ApplyMPAdapterAmplCorrections"].Value;
            }
            set
            {
                m_Variables["ApplyMPAdapterAmplCorrections"].Value = value;
            }
        }
        // noise corrections
        public bool NoiseCorrections
        {
            get
            {
                // This flag reaches the handler only while NoiseCorrectionsHelper is null; once a
                // helper exists, SetPhysicsParams sends false to the handler whatever is stored
                // here.
                return (bool)m_Variables["Noise Corrections"].Value;
            }
            set
            {
                m_Variables["Noise Corrections"].Value = value;
            }
        }
        public bool NoiseCorrectionsAdaptive
        {
            get
            {
                return (bool)m_Variables["NoiseCorrectionsAdaptive"].Value;
            }
            set
            {
                m_Variables["NoiseCorrectionsAdaptive"].Value = value;
            }
        }
        public bool AverageState
        {
            get
            {
                return (bool)m_Variables["Average State"].Value;
            }
            set
            {
                m_Variables["Average State"].Value = value;
            }
        }
        public int AverageCounter
        {
            get
            {
                return (int)m_Variables["Average Counter"].Value;
            }
            set
            {
                m_Variables["Average Counter"].Value = value;
            }
        }

        public double ReferenceLevel
        {
            get
            {
                return (double)m_Variables["ReferenceLevel"].Value;
            }
            set
            {
                m_Variables["ReferenceLevel"].Value = value;
            }
        }
        public double ScalePerDiv
        {
            get
            {
                return (double)m_Variables["ScalePerDiv"].Value;
            }
            set
            {
                m_Variables["ScalePerDiv"].Value = value;
            }
        }
        public bool SignalIdActive
        {
            get
            {
                return (bool)m_Variables["SignalIdActive"].Value;
            }
            set
            {
                m_Variables["SignalIdActive"].Value = value;
            }
        }
        public ImageProtectMode ImageProtect
        {
            get
            {
                return (ImageProtectMode)m_Variables["ImageProtect"].Value;
            }
            set
            {
                m_Variables["ImageProtect"].Value = value;
            }
        }
        public TraceType[] ActiveTraceType
        {
            get
            {
                // The default is null, so this getter returns null until a trace type array is
                // set, and SetPhysicsParams forwards that null to ActiveTraceTypes unchanged.
                return (TraceType[])m_Variables["ActiveTraceType"].Value;
            }
            set
            {
                m_Variables["ActiveTraceType"].Value = value;
            }
        }

        // server values

        public String PhysicsServerLocation
        {
            get
            {
                return (String)m_Variables["PhysicsServerLocation"].Value;
            }
            set
            {
                m_Variables["PhysicsServerLocation"].Value = value;
            }
        }

        public String DataSourceLocation
        {
            get
            {
                return (String)m_Variables["DataSourceLocation"].Value;
            }
            set
            {
                m_Variables["DataSourceLocation"].Value = value;
            }
        }

        public LocationType DataSourceLocationType
        {
            get
            {
                return (LocationType)m_Variables["DataSourceLocationType"].Value;
            }
            set
            {
                m_Variables["DataSourceLocationType"].Value = value;
            }
        }
        public SimulationType DataSourceSimulationType
        {
            get
            {
                return (SimulationType)m_Variables["DataSourceSimulationType"].Value;
            }
            set
            {
                m_Variables["DataSourceSimulationType"].Value = value;
            }
        }

        public bool PipelinedAcqEnabled
        {
            get
            {
                // Not kept in the variable table: it reads and writes the handler directly, so it
                // needs the handler from Initialize and is not re-sent by SetPhysicsParams on
                // setup.
                return m_AcqHandler.PipelinedAcqEnabled;
            }
            set
            {
                m_AcqHandler.PipelinedAcqEnabled = value;
            }
        }
        public double AmplitudeAdjustment //amplitude adjustment in dB
        {
            get
            {
                return (double)m_Variables["AmplitudeAdjustment"].Value;
            }
            set
            {
                m_Variables["AmplitudeAdjustment"].Value = value;
            }

        }

        //call SetupOnly() example
        public bool SetupOnly
        {
            get
            {
                // Copied to the handler's SetupOnly on every setup by SetPhysicsParams.
                return (bool)m_Variables["SetupOnly"].Value;
            }
            set
            {
                m_Variables["SetupOnly"].Value = value;
            }
        }
        public ISASweepAcqHandler AcqHandler
        {
            get
            {
                // Null before Initialize and after Dispose.
                return m_AcqHandler;
            }
        }
        public IAmpcorHandler AmpcorHandler
        {
            get
            {
                // The stored object is cast to the concrete AmpcorHandler class before being
                // returned as the interface, so the object under "AmpcorHandler" must be that
                // class or this getter throws InvalidCastException. InitializeAmpCorHandler passes
                // the result to the sweep engine.
                return (AmpcorHandler)m_Variables["AmpcorHandler"].Value;
            }
        }
        public IAmpcorGroupHandler[] AmpcorGroupHandler
        {
            get
            {
                // Returns the array object held under "AmpcorGroupHandler"; the cast itself makes
                // no copy. ConstructVariables fills it with ten group handlers.
                return (IAmpcorGroupHandler[])m_Variables["AmpcorGroupHandler"].Value;
            }
        }
        public IMPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get
            {
                // Cast to the concrete MPAdapterAmpcorHandler class before being returned as the
                // interface, in the same way as AmpcorHandler.
                return (MPAdapterAmpcorHandler)m_Variables["MPAdapterAmpcorHandler"].Value;
            }
        }

        public virtual Hashtable PlatformDatabase
        {
            get
            {
                return (Hashtable)m_Variables["PlatformDatabase"].Value;
            }
            set
            {
                // A null value is refused: the stored database stays unchanged and a debug
                // assertion is raised instead. Initialize hands the stored database to the
                // handler.
                if (value != null)
                {
                    m_Variables["PlatformDatabase"].Value = value;
                }
                else
                {
                    AssertUtil.DebugAssert("MacSweptMeasBase.PlatformDatabase", false, "Given PlatformDatabase is invalid(null).", "", null);
                }
            }
        }

        public EmcStandard EmcStandard
        {
            get
            {
                // Default is EmiMilStd4462; stored only in the variable table here.
                return (EmcStandard)m_Variables["EmcStandard"].Value;
            }
            set
            {
                m_Variables["EmcStandard"].Value = value;
            }

        }

        //UncompensatedRBW Parameter and modelbased parameters for analog demod
        public double UncompensatedRBW
        {
            get
            {
                return (double)(m_Variables["UncompensatedRBW"].Value);
            }
            set
            {
                m_Variables["UncompensatedRBW"].Value = value;
            }
        }

        public bool BandLimitExtension
        {
            get
            {
                return (bool)(m_Variables["BandLimitExtension"].Value);
            }
            set
            {
                m_Variables["BandLimitExtension"].Value = value;
            }

        }

        public bool AD_AudioEnable
        {
            get
            {
                // The AD_ properties map to keys starting with "Analog Demod"; SetPhysicsParams
                // forwards all six to the handler's AD_ properties.
                return (bool)(m_Variables["Analog Demod Audio Enable"].Value);
            }
            set
            {
                m_Variables["Analog Demod Audio Enable"].Value = value;
            }
        }

        public double AD_RBW3dB
        {
            get
            {
                // Stored as a double; ConstructVariables casts the default 75000 to double because
                // a plain int literal would be boxed as int and this (double) unbox would then
                // throw.
                return (double)(m_Variables["Analog Demod 3dB RBW"].Value);
            }
            set
            {
                m_Variables["Analog Demod 3dB RBW"].Value = value;
            }
        }

        public DemodType AD_DemodType
        {
            get
            {
                return (DemodType)(m_Variables["Analog Demod Demod Type"].Value);
            }
            set
            {
                m_Variables["Analog Demod Demod Type"].Value = value;
            }
        }

        public bool AD_Continuous
        {
            get
            {
                return (bool)(m_Variables["Analog Demod Continuous Mode"].Value);
            }
            set
            {
                m_Variables["Analog Demod Continuous Mode"].Value = value;
            }
        }

        public bool AD_DeEmphasisEnable
        {
            get
            {
                return (bool)(m_Variables["Analog Demod DeEmphasis Enable"].Value);
            }
            set
            {
                m_Variables["Analog Demod DeEmphasis Enable"].Value = value;
            }
        }

        public double AD_DeEmphasis
        {
            get
            {
                return (double)(m_Variables["Analog Demod DeEmphasis"].Value);
            }
            set
            {
                m_Variables["Analog Demod DeEmphasis"].Value = value;
            }
        }
        #endregion



        #region MacMeasBase Overrides
        /// <summary>
        /// Builds the acquisition side of the measurement. Because a new handler is built from
        /// PhysicsServerLocation, DataFormatSweptMeas and m_supportSteppedBucket, those must be set
        /// before this call; the variable table must already hold "PlatformDatabase" and the three
        /// ampcor entries, which are read near the end.
        /// </summary>
        public override void Initialize(IMac acqHandler)
        {
            // Any IMac that is not an ISASweepAcqHandler, and null, takes the else branch, so such
            // an argument is not used at all and a fresh handler is created instead.
            if ((acqHandler != null) && (acqHandler is ISASweepAcqHandler))
            {
                m_AcqHandler = (ISASweepAcqHandler)acqHandler;
            }
            else
            {
                m_AcqHandler = new SASweepAcqHandler(PhysicsServerLocation, 40001, formatType, m_supportSteppedBucket);
            }

            // The handler reports to the same array manager observer that the measurement uses,
            // which InitializeNoiseCorrectionsHelper also passes to its helper.
            m_AcqHandler.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_AcqHandler.SAInputOutputs.DebugName = GetType().Name + "SweepAcq"; //debug name that will show up in debugger
            // append default input/output settings to replicate list
            IoSettings.ApplySettings(((ISAInputOutput)m_AcqHandler).SAInputOutputs);
            // The handler's I/O settings first receive the current values, then join the replicate
            // list, so every later ApplySettingsToReplicateList call from setup keeps them in
            // step; Dispose empties this list.
            IoSettings.AddToReplicateList(((ISAInputOutput)m_AcqHandler).SAInputOutputs);


            // copy from system onsetup flag will be kept at this class and will NOT be propagated.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.UserEvent)
            {
                // A UserEvent mode on the measurement makes the handler do the system copy itself
                // (ProcessCopy); any other mode, including the default ProcessCopy, gives the
                // handler NoChange because the measurement then does the copy in
                // SetPhysicsIOParams. The field on this class keeps its own value unchanged.
                m_AcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.ProcessCopy;
            }
            else
            {
                m_AcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoChange;
            }
            //Updating of the Platform database before initialization of the handler

            m_AcqHandler.PlatformDatabase = PlatformDatabase;

            // decorate event handlers to deal with the fac bit exception
            m_acqCompletedEventHandler = EventHandlerFactory.Create(OnAcqDone, true);
            // Each callback is wrapped by EventHandlerFactory.Create, and the wrapped delegate is
            // stored so that Dispose can remove exactly that instance. Aborted is routed to
            // SafeInvokeAbortedEvent rather than to a signal on the measurement thread.
            m_acqNewdataEventHandler = EventHandlerFactory.Create(OnNewDataReady, true);
            m_acqAbortedEventHandler = EventHandlerFactory.Create(SafeInvokeAbortedEvent, true);
            m_acqADCOverloadEventHandler = EventHandlerFactory.Create(OnADCOverload, true);
            m_acqRFPreselOverloadEventHandler = EventHandlerFactory.Create(OnRFPreselOverload, true);
            m_acqUsbPreampOverloadEventHandler = EventHandlerFactory.Create(OnUsbPreampOverload, true);


            // register event handler
            m_AcqHandler.Completed += m_acqCompletedEventHandler;
            // Six events are subscribed here and the same six are removed in Dispose, so an event
            // added here needs a matching removal there.
            m_AcqHandler.Newdata += m_acqNewdataEventHandler;
            m_AcqHandler.Aborted += m_acqAbortedEventHandler;
            m_AcqHandler.ADCOverload += m_acqADCOverloadEventHandler;
            m_AcqHandler.RFPreselOverload += m_acqRFPreselOverloadEventHandler;
            m_AcqHandler.UsbPreampOverload += m_acqUsbPreampOverloadEventHandler;

            // Initializing AmpcorHandler
            InitializeAmpCorHandler();

            // Initializing MPAdapterAmpcorHandler
            InitializeMPAdapterAmpCorHandler();

            //Initializing AmpcorGroupHandler
            InitializeAmpCorGroupHandler();
        }
        /// <summary>
        /// This method is used to pass the AmpcorHandler
        /// </summary>
        protected void InitializeAmpCorHandler()
        {
            // The three InitializeAmp... methods write into the handler's SweepEngine, so they
            // must run after m_AcqHandler is assigned; the objects they pass come from the
            // variable table filled in ConstructVariables.
            m_AcqHandler.SweepEngine.AmpcorHandler = AmpcorHandler;
        }
        /// <summary>
        /// This method is used to pass MPAdapterAmpcorHandler
        /// </summary>
        protected void InitializeMPAdapterAmpCorHandler()
        {
            m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler = MPAdapterAmpcorHandler;
        }
        /// <summary>
        /// This method is used to pass AmpcorGroupHandler
        /// </summary>
        protected void InitializeAmpCorGroupHandler()
        {
            m_AcqHandler.SweepEngine.AmpcorGroupHandler = AmpcorGroupHandler;
        }
        /// <summary>
        /// Noise corrections processor need to be initialized before starting data processing
        /// </summary>
        protected void InitializeNoiseCorrectionsHelper()
        {
			    // Called by derived measurements, not by this class. Once the helper exists,
			    // SetPhysicsParams forces the handler's NoiseCorrections off; the helper shares
			    // the measurement's ArrayManagerObserver.
			    _noiseCorrectionsHelper = new NoiseCorrectionsHelper(ArrayManagerObserver);
        }
        protected override void AbortTask()
        {
            // Base abort work runs before the handler is told to abort; the null check lets an
            // abort arrive before Initialize or after Dispose without touching a handler.
            base.AbortTask();
            if ((m_AcqHandler != null))
            {
                m_AcqHandler.Abort();
            }
        }


        protected override void SetupTask()
        {
            // I/O settings are copied and applied even when no handler exists. With a handler, all
            // variables are written before Setup so the handler sets up with the current values;
            // Dirty is cleared last to mark the I/O settings as applied.
            SetPhysicsIOParams();
            if ((m_AcqHandler != null))
            {
                SetPhysicsParams();
                m_AcqHandler.Setup();
            }

            IoSettings.Dirty = false;
        }

        protected override void ExecuteTask()
        {
            // An aborted measurement does not start the handler even if setup has completed.
            if (!m_Aborted && (m_AcqHandler != null))
            {
                m_AcqHandler.Execute();
            }
        }
        #endregion

        #region event handlers
        protected virtual void OnNewDataReady(object sender, EventArgs e)
        {
            // Does no processing itself: it signals the measurement thread, which runs
            // PartialDataProcess registered under the same name in the constructor. Events that
            // arrive after an abort are dropped.
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("NewDataReady");
            }
        }
        protected virtual void OnADCOverload(object sender, EventArgs e)
        {
            // Same pattern as OnNewDataReady: an overload event becomes a named signal, and
            // DoADCOverload later runs on the measurement thread unless the measurement has been
            // aborted.
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("ADCOverload");
            }
        }
        protected virtual void OnRFPreselOverload(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("RFPreselOverload");
            }
        }
        protected virtual void OnUsbPreampOverload(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("UsbPreampOverload");
            }
        }
        protected virtual void PartialDataProcess()
        {
            // Overridable wrapper run on the measurement thread for each "NewDataReady" signal;
            // the actual work is the abstract DoPartialDataProcess supplied by the derived
            // measurement.
            DoPartialDataProcess();
        }
        /// <summary>
        /// Empty defaults: overload signals reach these three methods on the measurement thread and
        /// have no effect unless a derived class overrides them.
        /// </summary>
        protected virtual void DoADCOverload()
        {
        }
        protected virtual void DoRFPreselOverload()
        {
        }
        protected virtual void DoUsbPreampOverload()
        {
        }
        protected virtual void OnAcqDone(object sender, EventArgs e)
        {
            // Signals "AcqDone", which makes the measurement thread run PostProcess and so
            // DoPostProcess; after an abort the completion is dropped and no post-processing runs.
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("AcqDone");
            }
        }

        #endregion
        #region helper methods
        virtual protected void PostProcess()
        {
            // Overridable wrapper run on the measurement thread for each "AcqDone" signal; derived
            // classes do the final processing in DoPostProcess.
            DoPostProcess();
        }
        /// <summary>
        /// Every derived measurement must supply both hooks: partial processing for each new-data
        /// event and final processing when the acquisition completes.
        /// </summary>
        abstract protected void DoPartialDataProcess();
        abstract protected void DoPostProcess();
        #endregion

        #region protected methods
        protected override void ConstructVariables()
        {
            // Creates every key that the accessors, Initialize and SetPhysicsParams read, each
            // with a default of the type they cast to; a key read elsewhere but missing here would
            // leave those lookups without a value.
            m_Variables.Add("AmpcorHandler", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            m_Variables.Add("MPAdapterAmpcorHandler", new MPAdapterAmpcorHandler(16));
            //Length of 10 is selected arbitrarily and its limit can be increased
            AmpcorGroupHandler[] tmpArray = new AmpcorGroupHandler[10];
            // Builds ten group handlers, each constructed with the argument 9, stored as a single
            // array under "AmpcorGroupHandler".
            for (int idx = 0; idx < 10; idx++)
            {
                tmpArray[idx] = new AmpcorGroupHandler(9);
            }
            m_Variables.Add("AmpcorGroupHandler", tmpArray);
            m_Variables.Add("DataAmount", 601);
            m_Variables.Add("SweepTime", 1.0e+0);
            m_Variables.Add("SweepTimeAutoRule", SweepTimeAutoRule.Normal);
            m_Variables.Add("CenterFrequency", 5.0e+7);						//50 MHz
            m_Variables.Add("Span", 1.0e+6);									//start at 50, stop at 51MHz
            m_Variables.Add("LOMode", LOMode.Auto);
            m_Variables.Add("LowBandSwitchBypass", false);
            // "SimultaneousTraces" (used by NumberOfDetectors) and "NumDetectors" are separate
            // entries, both starting at 1, and are sent to different handler properties.
            m_Variables.Add("SimultaneousTraces", 1);
            m_Variables.Add("DetectorMode", DetectorMode.RosenFell);
            m_Variables.Add("Detector2Mode", DetectorMode.RosenFell);
            m_Variables.Add("Detector3Mode", DetectorMode.RosenFell);
            m_Variables.Add("IFFFTDetectorMode", DetectorMode.Sample);
            m_Variables.Add("NumDetectors", 1);
            m_Variables.Add("FrontEndGain", 0.0);
            m_Variables.Add("FrontEndGainMode", ManualAutoOff.Off);
            m_Variables.Add("MechAttenuation", 10.0); //default muliple of 5 for E4443A
            m_Variables.Add("MechAttenBypass", false); //default to not bypass mechanical atten
            m_Variables.Add("ElecAttBypass", false); //default to not bypass electrical atten
            m_Variables.Add("ElecAttenuation", 0.0); //default muliple of 5 for E4443A
            m_Variables.Add("SecondInputAttenuation", 20.0); //default muliple of 5 for E4443A
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange()); // default to low band for E4443A
			m_Variables.Add("MaxMixerLevel", -10.0);
            m_Variables.Add("TriggerSource", TriggerSource.Free);
            //Default PXI backplane line is 0
            m_Variables.Add("PxiBackplaneTriggerLine", 0);
            m_Variables.Add("TriggerLevel", 0.5);
            m_Variables.Add("TriggerSlope", TriggerSlope.Positive);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("ZeroSpanTrigDelayCompensation", false);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);  // on/off
            m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.Time); // time/position
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("AutoTriggerTime", 0.0);
            m_Variables.Add("FrameTriggerPeriod", 0.02); //frame trigger period of 20ms
            m_Variables.Add("FrameTriggerSync", PeriodTrigSyncSource.None);
            m_Variables.Add("FrameTrigOffsetOnce", 0.0);
            m_Variables.Add("RfBurstTriggerLevelType", RfBurstTriggerLevelType.Absolute);
            m_Variables.Add("RfBurstTriggerBandwidth", RfBurstTriggerBandwidth.OneMHz);
            m_Variables.Add("TV Trigger Line", 17); //used for TV Trigger
            m_Variables.Add("TV Trigger Field", TVTriggerField.Odd); //used for TV Trigger
            m_Variables.Add("TV Trigger Standard", TVTriggerStandard.NTSCPAL); //used for TV Trigger			
            m_Variables.Add("VideoBW", 1.0e+6);  // 1.0 MHz
            m_Variables.Add("VideoBW2", 1.0e+6);  // 1.0 MHz
            m_Variables.Add("VideoBW3", 1.0e+6);  // 1.0 MHz
            m_Variables.Add("ResolutionBW", 1.0e+6);  // 1.0 MHz
            m_Variables.Add("ResolutionBWType", "Gaussian");
            m_Variables.Add("PreAmpMode", PreAmpMode.Off);  // 'Off' is default
            m_Variables.Add("IfHighGain", false);
            m_Variables.Add("IfGainAuto", false);
            m_Variables.Add("PreSelectorOffset", 0.0);  // 0.0 MHz.
            m_Variables.Add("UsePreSelector", true);// default to use preslector
            m_Variables.Add("PhysicsServerLocation", "localhost");
            m_Variables.Add("DataSourceSimulationType", SimulationType.Noise);
            m_Variables.Add("DataSourceLocation", "");
            m_Variables.Add("DataSourceLocationType", LocationType.Simulation);
            m_Variables.Add("AmplitudeAdjustment", 0.0);
            m_Variables.Add("ResourceLock", Guid.Empty);
            m_Variables.Add("ApplyAmplCorrections", false);
            m_Variables.Add("ApplyMPAdapterAmplCorrections", false);
            // Corrections
            m_Variables.Add("Noise Corrections", false);
            m_Variables.Add("NoiseCorrectionsAdaptive", false);
            // Average
            m_Variables.Add("Average State", false);
            m_Variables.Add("Average Counter", 0);

            // Display Setup
            m_Variables.Add("ReferenceLevel", 0.0);				// Display Reference Level
            m_Variables.Add("ScalePerDiv", 10.0);					//Display Scale per division
            m_Variables.Add("SignalIdActive", false);				//default to signal_id off
            m_Variables.Add("ImageProtect", ImageProtectMode.Off);
            // Null by default; see ActiveTraceType.
            m_Variables.Add("ActiveTraceType", null);

            m_Variables.Add("SetupOnly", false);

            // Defaults for MTS analog demod based measurements

            m_Variables.Add("Analog Demod Audio Enable", false);
            m_Variables.Add("Analog Demod 3dB RBW", (double)75000);
            m_Variables.Add("Analog Demod Demod Type", DemodType.FM);
            m_Variables.Add("Analog Demod Continuous Mode", true);
            m_Variables.Add("Analog Demod DeEmphasis Enable", false); // default off
            m_Variables.Add("Analog Demod DeEmphasis", 25.0e-6); // 25us default (OPT 002)

            // defautls FftOverlapRatio
            m_Variables.Add("FftOverlapRatio", 0.75);
            // Starts as the system platform database from IoUtils; Initialize passes this value to
            // the handler.
            m_Variables.Add("PlatformDatabase", IoUtils.SystemPlatformDatabase);
            m_Variables.Add("EmcStandard", EmcStandard.EmiMilStd4462);
            m_Variables.Add("UncompensatedRBW", 1.0e+6);
			m_Variables.Add("BandLimitExtension", false);

        }
        /// <summary>
        /// Set instrument mode physics parameters partition
        /// </summary>
        protected virtual void SetPhysicsParams()
        {
            // Copies each variable to the handler on every setup, reading the table directly
            // rather than through the public properties. An override that adds parameters can call
            // this and then set its own values.
            m_AcqHandler.DataAmount = (Int32)m_Variables["DataAmount"].Value;
            m_AcqHandler.SweepTime = (double)m_Variables["SweepTime"].Value;
            m_AcqHandler.CenterFrequency = (double)m_Variables["CenterFrequency"].Value;
            m_AcqHandler.Span = (double)m_Variables["Span"].Value;
            m_AcqHandler.LowBandSwitchBypass = (bool)m_Variables["LowBandSwitchBypass"].Value;

            // Sent from "SimultaneousTraces", whereas NumDetectors just below comes from the
            // separate "NumDetectors" variable.
            m_AcqHandler.SimultaneousTraces = (int)m_Variables["SimultaneousTraces"].Value;
            m_AcqHandler.DetectorMode = (DetectorMode)m_Variables["DetectorMode"].Value;
            m_AcqHandler.Detector2Mode = (DetectorMode)m_Variables["Detector2Mode"].Value;
            m_AcqHandler.Detector3Mode = (DetectorMode)m_Variables["Detector3Mode"].Value;
            m_AcqHandler.IFFFTDetectorMode = (DetectorMode)m_Variables["IFFFTDetectorMode"].Value;
            m_AcqHandler.NumDetectors = (int)m_Variables["NumDetectors"].Value;
            m_AcqHandler.BypassMechAttenuation = (bool)m_Variables["MechAttenBypass"].Value;
            m_AcqHandler.FeGain = (double)m_Variables["FrontEndGain"].Value;
            m_AcqHandler.FeGainMode = (ManualAutoOff)m_Variables["FrontEndGainMode"].Value;
            m_AcqHandler.MechAttenuation = (double)m_Variables["MechAttenuation"].Value;
            m_AcqHandler.BypassElecAttenuation = (bool)m_Variables["ElecAttBypass"].Value;
            m_AcqHandler.MaxMixerLevel = (double)m_Variables["MaxMixerLevel"].Value;

            //  Two stage power handling
            m_AcqHandler.ElecAttenuation = (double)m_Variables["ElecAttenuation"].Value;
            m_AcqHandler.SecondInputAttenuation = (double)m_Variables["SecondInputAttenuation"].Value;
            // Read through SafeGetValue, the same way as the RFInputPowerRange getter.
            m_AcqHandler.RFInputPowerRange = m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange");

            // Reads TriggerSource through the property and maps it with Utilities into a different
            // enum type, so the handler's TriggerType is never the stored value itself.
            m_AcqHandler.TriggerType = ConvertedTriggerSource(TriggerSource);
            //Special handling for Pxi Backplane PXI triggers return 0 if not PXI trigger
            m_AcqHandler.PxiBackplaneTriggerLine = ConvertedPxiTriggerLine(TriggerSource);
            m_AcqHandler.TriggerLevel = (double)m_Variables["TriggerLevel"].Value;
            m_AcqHandler.TriggerSlope = (TriggerSlope)m_Variables["TriggerSlope"].Value;
            m_AcqHandler.TriggerDelayState = (bool)m_Variables["TriggerDelayState"].Value;
            m_AcqHandler.TriggerDelay = (double)m_Variables["TriggerDelay"].Value;
            m_AcqHandler.TriggerHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            m_AcqHandler.TriggerHoldoffMode = (bool)m_Variables["TriggerHoldoffMode"].Value;
            m_AcqHandler.ZeroSpanTrigDelayCompensation = (bool)m_Variables["ZeroSpanTrigDelayCompensation"].Value;
            m_AcqHandler.AutoTrigger = (bool)m_Variables["AutoTrigger"].Value;
            m_AcqHandler.AutoTriggerTime = (double)m_Variables["AutoTriggerTime"].Value;
            m_AcqHandler.FrameTriggerPeriod = (double)m_Variables["FrameTriggerPeriod"].Value;
            m_AcqHandler.FrameTriggerSync = (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            m_AcqHandler.FrameTrigOffsetOnce = (double)m_Variables["FrameTrigOffsetOnce"].Value;
            m_AcqHandler.RFBurstTriggerBandwidth = (RfBurstTriggerBandwidth)m_Variables["RfBurstTriggerBandwidth"].Value;
            m_AcqHandler.RfBurstTriggerLevelType = (RfBurstTriggerLevelType)m_Variables["RfBurstTriggerLevelType"].Value;

            m_AcqHandler.TvTriggerLine = (int)m_Variables["TV Trigger Line"].Value;
            m_AcqHandler.TvTriggerField = (TVTriggerField)m_Variables["TV Trigger Field"].Value;
            m_AcqHandler.TvTriggerStandard = (TVTriggerStandard)m_Variables["TV Trigger Standard"].Value;
            m_AcqHandler.VideoBW = (double)m_Variables["VideoBW"].Value;
            m_AcqHandler.VideoBW2 = (double)m_Variables["VideoBW2"].Value;
            m_AcqHandler.VideoBW3 = (double)m_Variables["VideoBW3"].Value;
            m_AcqHandler.ResolutionBW = (double)m_Variables["ResolutionBW"].Value;
            m_AcqHandler.ResolutionBWType = (string)m_Variables["ResolutionBWType"].Value;
            m_AcqHandler.PreAmpMode = (PreAmpMode)m_Variables["PreAmpMode"].Value;
            m_AcqHandler.IfHighGain = (bool)m_Variables["IfHighGain"].Value;
            m_AcqHandler.IfGainAuto = (bool)m_Variables["IfGainAuto"].Value;
            m_AcqHandler.PreSelectorOffset = (double)m_Variables["PreSelectorOffset"].Value;
            m_AcqHandler.UsePreSelector = (bool)m_Variables["UsePreSelector"].Value;
            m_AcqHandler.SweepTimeAutoRule = (SweepTimeAutoRule)m_Variables["SweepTimeAutoRule"].Value;

            m_AcqHandler.ResourceLock = (Guid)m_Variables["ResourceLock"].Value;

            m_AcqHandler.ReferenceLevel = (double)m_Variables["ReferenceLevel"].Value;
            m_AcqHandler.ScalePerDiv = (double)m_Variables["ScalePerDiv"].Value;
            m_AcqHandler.SignalIdActive = (bool)m_Variables["SignalIdActive"].Value;
            m_AcqHandler.ImageProtect = (ImageProtectMode)m_Variables["ImageProtect"].Value;
            m_AcqHandler.ActiveTraceTypes = (TraceType[])m_Variables["ActiveTraceType"].Value;
            m_AcqHandler.ApplyAmplCorrections = (bool)m_Variables["ApplyAmplCorrections"].Value;
            m_AcqHandler.ApplyMPAdapterAmplCorrections = (bool)m_Variables["ApplyMPAdapterAmplCorrections"].Value;

            // do NOT apply noise corrections in physics layer if noise corrections helper has been instantiated by measurement
            bool needMacHelpProc = (NoiseCorrectionsHelper != null);
            // Worked cases: "Noise Corrections" true with no helper sends true; true with a helper
            // sends false; false sends false either way. The adaptive flag and the averaging
            // settings are passed unchanged in every case.
            m_AcqHandler.NoiseCorrections = ((bool)m_Variables["Noise Corrections"].Value) && !needMacHelpProc;
            m_AcqHandler.NoiseCorrectionsAdaptive = (bool)m_Variables["NoiseCorrectionsAdaptive"].Value;
            m_AcqHandler.AverageState = (bool)m_Variables["Average State"].Value;
            m_AcqHandler.AverageCount = (int)m_Variables["Average Counter"].Value;



            // Physics server location partition
            m_AcqHandler.DataSourceSimulationType = (SimulationType)m_Variables["DataSourceSimulationType"].Value;
            m_AcqHandler.DataSourceLocation = (string)m_Variables["DataSourceLocation"].Value;
            m_AcqHandler.DataSourceLocationType = (LocationType)m_Variables["DataSourceLocationType"].Value;
            m_AcqHandler.AmplitudeAdjustment = (double)m_Variables["AmplitudeAdjustment"].Value;
            // The signal path optimization mode is fixed to Accuracy on every setup and is not
            // taken from any variable.
            m_AcqHandler.SignalPathOptimizationMode = SignalPathOptimizationMode.Accuracy;

			//UncompensatedRBW Parameter and model-based parameters for analog demod
			m_AcqHandler.BandLimitExtension = (bool)m_Variables["BandLimitExtension"].Value;
			m_AcqHandler.LoMode = (LOMode)m_Variables["LOMode"].Value;
            // Tests the span just written to the handler from "Span": with Span 0.0 the update
            // interval becomes 0.0, with Span 1.0e+6 it becomes 0.05 s.
            if (m_AcqHandler.Span == 0.0)
            {
                m_AcqHandler.UpdateInterval = 0.0;
            }
            else
            { // always live update at 50ms 
                m_AcqHandler.UpdateInterval = 50.0e-3;
            }

            // DO NOT DELETE - call SetupOnly() function
            m_AcqHandler.SetupOnly = (bool)m_Variables["SetupOnly"].Value;


            // Defaults for MTS analog demod based measurements

            m_AcqHandler.AD_AudioEnable = (bool)m_Variables["Analog Demod Audio Enable"].Value;
            m_AcqHandler.AD_RBW3dB = (double)m_Variables["Analog Demod 3dB RBW"].Value;
            m_AcqHandler.AD_DemodType = (DemodType)m_Variables["Analog Demod Demod Type"].Value;
            m_AcqHandler.AD_Continuous = (bool)m_Variables["Analog Demod Continuous Mode"].Value;
            m_AcqHandler.AD_DeEmphasisEnable = (bool)m_Variables["Analog Demod DeEmphasis Enable"].Value;
            m_AcqHandler.AD_DeEmphasis = (double)m_Variables["Analog Demod DeEmphasis"].Value;
            //FFT Overlap Ratio
            m_AcqHandler.FftOverlapRatio = (double)m_Variables["FftOverlapRatio"].Value;

        }

        /// <summary>
        /// This function convert power sense enum to physical trigger source value
        /// </summary>
        /// <param name="triggerSource">power sense specific enum</param>
        /// <returns>converted trigger source instance</returns>
        public Agilent.SA.Types.TriggerSource ConvertedTriggerSource(Agilent.SA.MAC.PhysicsEnums.TriggerSource triggerSource)
        {
            // Thin wrapper over Utilities.ConvertedTriggerSource; SetPhysicsParams uses it to
            // produce the handler's TriggerType.
            return Utilities.ConvertedTriggerSource(triggerSource);
        }
        /// <summary>
        /// Method that returns PxiBackplaneLine value from TriggerSource.
        /// If the trigger source is not PXI TriggerSource,0 is returned.
        /// </summary>
        /// <param name="triggerSource">power sense specific enum</param>
        /// <returns>physical trigger source line or 0 if not triggered from PXI line</returns>
        public int ConvertedPxiTriggerLine(Agilent.SA.MAC.PhysicsEnums.TriggerSource triggerSource)
        {
            // Thin wrapper over Utilities.ConvertToPxiTriggerLine; SetPhysicsParams uses it to
            // produce the handler's PXI backplane line from the same trigger source.
            return Utilities.ConvertToPxiTriggerLine(triggerSource);
        }



        #endregion
        #region ISAInputOutput implementation
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_CopyFromSystemOnSetup;
            }
            set
            {
                // The field always keeps the value given. The handler receives UserEvent unchanged
                // and NoChange for every other value, whereas Initialize maps UserEvent to
                // ProcessCopy; the setter dereferences the handler and so needs Initialize to have
                // run.
                m_CopyFromSystemOnSetup = value;
                if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.UserEvent)
                {
                    m_AcqHandler.CopyFromSystemOnSetup = value;
                }
                else
                {
                    m_AcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NoChange;
                }
            }
        }
        public virtual void ApplySAInputOutputSettings()
        {
            // Pushes the I/O settings to every object on the replicate list, which Initialize
            // seeds with the handler's SAInputOutputs.
            IoSettings.ApplySettingsToReplicateList();
        }
        public ISAInputOutputSettings SAInputOutputs
        {
            get
            {
                // Returns the field as it stands and does not create it, so this gives null until
                // IoSettings has been read at least once.
                return this.m_ioSettings;
            }
        }
        public ISAInputOutputSettings IoSettings
        {
            get
            {
                // The default settings object is bound to the same variable table and named after
                // the runtime type with "Settings" appended.
                if (m_ioSettings == null)
                {
                    m_ioSettings = new SAInputOutputProperties(m_Variables, GetType().Name + "Settings");
                }
                return m_ioSettings;
            }
            set
            {
                // Only the first assignment takes effect: once the field is set, either here or by
                // the getter's lazy creation, later values are ignored without error. Initialize
                // reads IoSettings, so a replacement must be assigned before Initialize and before
                // any other read.
                if (m_ioSettings == null)
                {
                    m_ioSettings = value;
                }
            }
        }
        public DataFormatSwept DataFormatSweptMeas
        {
            get
            {
                return formatType;
            }
            set
            {
                // Only read by Initialize when it creates its own handler; see the formatType
                // field.
                formatType = value;
            }
        }
        #endregion

        #region private utilities
        /// <summary>
        /// Set acquisition plug-in object parameters
        /// </summary>
        protected virtual void SetPhysicsIOParams()
        {
            // In ProcessCopy mode system values are copied into the settings before they are
            // applied, so the copied values reach the handler's replicated settings in the same
            // pass; other modes apply the settings as they already are.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.ProcessCopy)
            {
                IoSettings.CopySystemParameterValues();
            }
            ApplySAInputOutputSettings();
        }
        #endregion
    }
}
