/*
 * Bridges a name-keyed variable table to one swept-buckets physics request. Each parameter lives
 * in m_Variables, and a setter bound to its name translates the value into the request and returns
 * what the variable keeps. The constructor must build the request first, then seed every variable
 * from the request's defaults, then bind the setters. Setup and PreviewSettings push input/output
 * routing into the request, and Execute starts a sweep on the physics server or through a playback
 * notifier. Both routes end in OnAcqCompleted, which copies the sweep into a reused trace buffer,
 * applies amplitude and correction offsets, publishes Data and the results, and raises completion
 * unless aborted.
 */
#define TRACE

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;
using Agilent.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.GPSA.Rules;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.ListInfo;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.Physics;
using Agilent.SAPhysics.SweptBuckets;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Acts as a measurement engine step and exposes input/output routing. Every public parameter
    /// property is a typed cast over an m_Variables entry. Writing one runs the setter bound to
    /// that name in ConstructRelations, when there is one.
    /// </summary>
    public class SweepAcqHandler : MacEngineBase, ISAInputOutput
    {
        /// <summary>
        /// Keys into m_Variables. Each string must match the one used in AddParameters and
        /// ConstructRelations exactly. A constant name is not always its key: NoiseCorrections maps
        /// to a key containing a space, and FeGain/FeGainMode map to FrontEndGain/FrontEndGainMode.
        /// Several variables, such as IFGain, TriggerSource and ImageShiftType, are keyed by
        /// literals instead of these constants.
        /// </summary>
        public class NameStrings
        {
            // Parameters
            public const string ADCDither = "ADCDither";
            public const string ReferenceLevel = "ReferenceLevel";
            public const string ScalePerDiv = "ScalePerDiv";
            public const string CenterFrequency = "CenterFrequency";
            public const string DataAmount = "DataAmount";
            public const string DetectorMode = "DetectorMode";
            public const string LOMode = "LOMode";
            public const string ResolutionBW = "ResolutionBW";
            public const string ResolutionBWType = "ResolutionBWType";
            public const string VideoBW = "VideoBW";
            public const string Span = "Span";
            public const string SweepTime = "SweepTime";
            public const string SweepTimeAutoRule = "SweepTimeAutoRule";
            public const string UsePreSelector = "UsePreSelector";
            public const string NoiseCorrections = "Noise Corrections";
            public const string NoiseCorrectionLimit = "NoiseCorrectionLimit";
            public const string LowNoiseTuning = "LowNoiseTuning";
            public const string LowBandSwitchBypass = "LowBandSwitchBypass";
            public const string GateMethod = "GateMethod";
            public const string GateSource = "GateSource";
            public const string GateControl = "GateControl";
            public const string GatePolarity = "GatePolarity";
            public const string GateDelay = "GateDelay";
            public const string GateDelayCompensation = "GateDelayCompensation";
            public const string GateDuration = "GateDuration";
            public const string GateLevel = "GateLevel";
            public const string GateHoldoff = "GateHoldoff";
            public const string GateHoldoffAuto = "GateHoldoffAuto";
            public const string GateHoldoffType = "GateHoldoffType";
            public const string GateRecoveryMode = "GateRecoveryMode";
            public const string HWAccListSweepConfig = "HWAccListSweepConfig";
            public const string ResourceLock = "ResourceLock";
            public const string DataSourceLocation = "DataSourceLocation";
            public const string DataSourceLocationType = "DataSourceLocationType";
            public const string DataSourceSimulationType = "DataSourceSimulationType";
            public const string ActualSweepTime = "ActualSweepTime";
            public const string Data = "Data";
            public const string TriggerTime = "TriggerTime";
            public const string RfBurstTriggerBandwidth = "RfBurstTriggerBandwidth";
            public const string RfBurstTriggerLevelType = "RfBurstTriggerLevelType";
            public const string NumValidBuckets = "NumValidBuckets";
            public const string SelectedAutorangeMode = "SelectedAutorangeMode";
            public const string SelectedDitherState = "SelectedDitherState";
            public const string MaximumSweepRateInHzPerSec = "MaximumSweepRateInHzPerSec";
            public const string MechAttenuation = "MechAttenuation";
            public const string ElecAttenuation = "ElecAttenuation";
            public const string SecondInputAttenuation = "SecondInputAttenuation";
            public const string PreAmpMode = "PreAmpMode";
            public const string FeGain = "FrontEndGain";
            public const string FeGainMode = "FrontEndGainMode";
            public const string StatusBits = "StatusBits";
            public const string AmplitudeAdjustment = "AmplitudeAdjustment";
        }

        /// <summary>
        /// The single physics request that every setter writes into. It is created in
        /// GetPhysicsInterface and stays alive for the handler's lifetime. Dispose unsubscribes its
        /// events, disposes it and sets it to null, so no setter, Setup or Execute may run after
        /// Dispose.
        /// </summary>
        private SweptBucketsRequest m_Inputs;
        /// <summary>
        /// Input/output routing state built over the same variable table with the "SweepAcq" name.
        /// Setup reapplies it only while its Dirty flag is set, and ApplySAInputOutputSettings
        /// clears that flag after pushing the values into the request.
        /// </summary>
        private SAInputOutputProperties m_IoSettings;
        /// <summary>
        /// Written only through CopyFromSystemOnSetup. When it is CopySystemState, both Setup and
        /// PreviewSettings first pull the system's current IO values into m_IoSettings. The
        /// property setter never leaves it at CopySystemOnAbort.
        /// </summary>
        private CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;

        private object m_LockValue = new object();

        // acquisition complete event handler
        private CompleteEventHandler m_CompleteEventHandler;

        // abort complete event handler
        private AbortCompleteEventHandler m_AbortCompleteEventHandler;

        // new data event handler
        private NewDataEventHandler m_NewDataEventHandler;

        // trigger event handler
        private EventHandler m_TriggerEventHandler;

        // new data event
        public event EventHandler Newdata;

        // buffer to hold the data before it goes to the variables
        private double[] m_traceBuffer;
        
        // GUID for resource locking
        Guid m_ResourceHandle = Guid.Empty;

        // dispose flag
        private bool m_disposed = false;

        // instument event notifier
        private IInstrumentEventNotifier m_instEventNotifier;

        /// <summary>
        /// Holds the delegate the constructor adds to the notifier's SendPhysicsComplete event.
        /// Dispose removes it from that event.
        /// </summary>
        private EventHandler<PhysicsCompleteEventArgs> m_instEventNotifier_SendPhysicsCompleteEventHandler;

        // playback trigger for the notifier
        private volatile bool m_isPlayback;
        /// <summary>
        /// A fresh identifier generated by each playback Execute.
        /// OnInstEventNotifier_SendPhysicsComplete ignores any reply whose ID differs, so a stale
        /// reply from an earlier playback request is not taken as this sweep's data.
        /// </summary>
        private Guid m_playbackRequestId;

        #region Parameters

        /// <summary>
        /// Correction sets applied when the MP adapter is not in use. Setup rebuilds each active
        /// entry for the current sweep. OnAcqCompleted then adds each active entry's Spectrum.Y to
        /// the trace point by point. Null, the initial value, turns this path off.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public AmpcorHandler AmpcorHandler
        {
            get
            {
                return (AmpcorHandler) m_Variables["AmpcorHandler"].Value;
            }
            set
            {
                m_Variables["AmpcorHandler"].Value = value;
            }
        }

        /// <summary>
        /// Counterpart of AmpcorHandler, used only while m_IoSettings.UseMPAdapter is true. Setup
        /// always rebuilds it with the center frequency and span, even during a list sweep.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public MPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get
            {
                return (MPAdapterAmpcorHandler)m_Variables["MPAdapterAmpcorHandler"].Value;
            }
            set
            {
                m_Variables["MPAdapterAmpcorHandler"].Value = value;
            }
        }

        /// <summary>
        /// Offset applied to every trace point in OnAcqCompleted. The default of 0.0 skips the
        /// adjustment and copies the raw data unchanged. Any other value is narrowed to float
        /// before it is applied.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public double AmplitudeAdjustment
        {
            get
            {
                return (double)m_Variables[NameStrings.AmplitudeAdjustment].Value;
            }
            set
            {
                m_Variables[NameStrings.AmplitudeAdjustment].Value = value;
            }
        }

// ReSharper disable InconsistentNaming
        [Category("SweepAcqHandler Parameters")]
        public bool ADCDither
        { 
            // Any stored state other than Off, including High and Auto, reads as true. Writing
            // true stores On, so a caller that round-trips through this bool view replaces High or
            // Auto with On.
            get
            {
                return (OnOffHighAuto) m_Variables[NameStrings.ADCDither].Value != OnOffHighAuto.Off; 
            }
            set
            {
                m_Variables[NameStrings.ADCDither].Value = value ? OnOffHighAuto.On : OnOffHighAuto.Off;
            }
        }
// ReSharper restore InconsistentNaming

        [Category("SweepAcqHandler Parameters")]
        public OnOffHighAuto ADCDitherState
        {
            // Full four-state view of the same variable that ADCDither reads. SetADCDither maps
            // each state one-to-one onto the request's dither mode.
            get
            {
                return (OnOffHighAuto)m_Variables[NameStrings.ADCDither].Value;
            }
            set
            {
                m_Variables[NameStrings.ADCDither].Value = value;
            }
        }

        /// <summary>
        /// Besides reaching the request, this value is read by Setup for the correction sets and by
        /// SetLOMode when it resolves the LO mode.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public double CenterFrequency
        {
            get
            {
                return (double)m_Variables[NameStrings.CenterFrequency].Value;
            }
            set
            {
                m_Variables[NameStrings.CenterFrequency].Value = value;
            }
        }

        /// <summary>
        /// Number of trace points requested. Setup also copies it into every active correction set
        /// as NumPoints before rebuilding it.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public int DataAmount
        {
            get
            {
                return (int)m_Variables[NameStrings.DataAmount].Value;
            }
            set
            {
                m_Variables[NameStrings.DataAmount].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.DetectorMode DetectorMode
        {
            get
            {
                return (PhysicsEnums.DetectorMode)m_Variables[NameStrings.DetectorMode].Value;
            }
            set
            {
                m_Variables[NameStrings.DetectorMode].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public string DataSourceLocation
        {
            get
            {
                return (string)m_Variables[NameStrings.DataSourceLocation].Value;
            }
            set
            {
                m_Variables[NameStrings.DataSourceLocation].Value = value;
            }
        }

        
        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.LocationType DataSourceLocationType
        {
            get
            {
                return (PhysicsEnums.LocationType)m_Variables[NameStrings.DataSourceLocationType].Value;
            }
            set
            {
                m_Variables[NameStrings.DataSourceLocationType].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.SimulationType DataSourceSimulationType
        {
            get
            {
                return (PhysicsEnums.SimulationType)m_Variables[NameStrings.DataSourceSimulationType].Value;
            }
            set
            {
                m_Variables[NameStrings.DataSourceSimulationType].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double FeGain
        {
            get
            {
                return (double)m_Variables[NameStrings.FeGain].Value;
            }
            set
            {
                m_Variables[NameStrings.FeGain].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public ManualAutoOff FeGainMode
        {
            get
            {
                return (ManualAutoOff) m_Variables[NameStrings.FeGainMode].Value;
            }
            set
            {
                m_Variables[NameStrings.FeGainMode].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double MechAttenuation
        {
            get
            {
                return (double)m_Variables[NameStrings.MechAttenuation].Value;
            }
            set
            {
                m_Variables[NameStrings.MechAttenuation].Value = value;
            }
        }

        /// <summary>
        /// Writing exactly 0 also turns on the request's electronic attenuator bypass, and any
        /// other value turns it off. EAttenBypass therefore follows the last attenuation written
        /// here.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public double ElecAttenuation
        {
            get
            {
                return (double)m_Variables[NameStrings.ElecAttenuation].Value;
            }
            set
            {
                m_Variables[NameStrings.ElecAttenuation].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double SecondInputAttenuation
        {
            get
            {
                return (double) m_Variables[NameStrings.SecondInputAttenuation].Value;
            }
            set
            {
                m_Variables[NameStrings.SecondInputAttenuation].Value = value;
            }
        }

        /// <summary>
        /// Like CenterFrequency, it feeds both the correction sets in Setup and the LO mode
        /// resolution in SetLOMode.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public double Span
        {
            get
            {
                return (double)m_Variables[NameStrings.Span].Value;
            }
            set
            {
                m_Variables[NameStrings.Span].Value = value;
            }
        }

        /// <summary>
        /// After a write, this holds the LO mode that SetLOMode resolved and sent, which need not
        /// be the value the caller wrote.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.LOMode LOMode
        {
            get
            {
                return (PhysicsEnums.LOMode)m_Variables[NameStrings.LOMode].Value;
            }
            set
            {
                m_Variables[NameStrings.LOMode].Value = value;
            }
        }

        /// <summary>
        /// Read by SetLOMode, so an LO mode written before a bandwidth change was resolved against
        /// the old bandwidth.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public double ResolutionBW
        {
            get
            {
                return (double)m_Variables[NameStrings.ResolutionBW].Value;
            }
            set
            {
                m_Variables[NameStrings.ResolutionBW].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.RBWType ResolutionBWType
        {
            get
            {
                return (PhysicsEnums.RBWType)m_Variables[NameStrings.ResolutionBWType].Value;
            }
            set
            {
                m_Variables[NameStrings.ResolutionBWType].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double SweepTime
        {
            get
            {
                return (double)m_Variables[NameStrings.SweepTime].Value;
            }
            set
            {
                m_Variables[NameStrings.SweepTime].Value = value;
            }
        }

        /// <summary>
        /// Only Accuracy turns on the request's sweep accuracy mode. Every other rule turns it off.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.SweepTimeAutoRule SweepTimeAutoRule
        {
            get
            {
                return (PhysicsEnums.SweepTimeAutoRule)m_Variables[NameStrings.SweepTimeAutoRule].Value;
            }
            set
            {
                m_Variables[NameStrings.SweepTimeAutoRule].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public bool UsePreSelector
        {
            get
            {
                return (bool)m_Variables[NameStrings.UsePreSelector].Value;
            }
            set
            {
                m_Variables[NameStrings.UsePreSelector].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public bool LowNoiseTuning
        {
            get
            {
                return (bool)m_Variables[NameStrings.LowNoiseTuning].Value;
            }
            set
            {
                m_Variables[NameStrings.LowNoiseTuning].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double VideoBW
        {
            get
            {
                return (double)m_Variables[NameStrings.VideoBW].Value;
            }
            set
            {
                m_Variables[NameStrings.VideoBW].Value = value;
            }
        }

        /// <summary>
        /// Keyed by the literal "IFGain", which is not in NameStrings.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public double IFGain
        {
            get
            {
                return (double)m_Variables["IFGain"].Value;
            }
            set
            {
                m_Variables["IFGain"].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.PhysicsGateMethod GateMethod
        {
            get
            {
                return (PhysicsEnums.PhysicsGateMethod)m_Variables[NameStrings.GateMethod].Value;
            }
            set
            {
                m_Variables[NameStrings.GateMethod].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.PhysicsGateSource GateSource
        {
            get
            {
                return (PhysicsEnums.PhysicsGateSource)m_Variables[NameStrings.GateSource].Value;
            }
            set
            {
                m_Variables[NameStrings.GateSource].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.GateControl GateControl
        {
            get
            {
                return (PhysicsEnums.GateControl)m_Variables[NameStrings.GateControl].Value;
            }
            set
            {
                m_Variables[NameStrings.GateControl].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.GatePolarity GatePolarity
        {
            get
            {
                return (PhysicsEnums.GatePolarity)m_Variables[NameStrings.GatePolarity].Value;
            }
            set
            {
                m_Variables[NameStrings.GatePolarity].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double GateDelay
        {
            get
            {
                return (double)m_Variables[NameStrings.GateDelay].Value;
            }
            set
            {
                m_Variables[NameStrings.GateDelay].Value = value;
            }
        }

        /// <summary>
        /// AddParameters seeds this with the physics-side None value. The setter then stores the
        /// value converted back from the request.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public GateDelayCompensation GateDelayCompensation
        {
            get
            {
                return (GateDelayCompensation)m_Variables[NameStrings.GateDelayCompensation].Value;
            }
            set
            {
                m_Variables[NameStrings.GateDelayCompensation].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double GateDuration
        {
            get
            {
                return (double)m_Variables[NameStrings.GateDuration].Value;
            }
            set
            {
                m_Variables[NameStrings.GateDuration].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double GateLevel
        {
            get
            {
                return (double)m_Variables[NameStrings.GateLevel].Value;
            }
            set
            {
                m_Variables[NameStrings.GateLevel].Value = value;
            }
        }

        /// <summary>
        /// Interpreted through GateHoldoffType. The same number becomes either the high or the low
        /// gate glitch mask. It is not sent at all when the type is None.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public double GateHoldoff
        {
            get
            {
                return (double)m_Variables[NameStrings.GateHoldoff].Value;
            }
            set
            {
                m_Variables[NameStrings.GateHoldoff].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.AutoManual GateHoldoffAuto
        {
            get
            {
                return (PhysicsEnums.AutoManual)m_Variables[NameStrings.GateHoldoffAuto].Value;
            }
            set
            {
                m_Variables[NameStrings.GateHoldoffAuto].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public TriggerHoldoffType GateHoldoffType
        {
            get
            {
                return (TriggerHoldoffType)m_Variables[NameStrings.GateHoldoffType].Value;
            }
            set
            {
                m_Variables[NameStrings.GateHoldoffType].Value = value;
            }
        }

        /// <summary>
        /// The setter only records this in m_ResourceHandle. It reaches the request when
        /// ApplySAInputOutputSettings resolves it.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public Guid ResourceLock
        {
            get
            {
                return (Guid)m_Variables[NameStrings.ResourceLock].Value;
            }
            set
            {
                m_Variables[NameStrings.ResourceLock].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double ReferenceLevel
        {
            get
            {
                return (double)m_Variables[NameStrings.ReferenceLevel].Value;
            }
            set
            {
                m_Variables[NameStrings.ReferenceLevel].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double ScalePerDiv
        {
            get
            {
                return (double)m_Variables[NameStrings.ScalePerDiv].Value;
            }
            set
            {
                m_Variables[NameStrings.ScalePerDiv].Value = value;
            }
        }

        /// <summary>
        /// Keyed as "Noise Corrections", with a space. It defaults to false.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public bool NoiseCorrections
        {
            get
            {
                return (bool)m_Variables[NameStrings.NoiseCorrections].Value;
            }
            set
            {
                m_Variables[NameStrings.NoiseCorrections].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public double NoiseCorrectionLimit
        {
            get
            {
                return (double) m_Variables[NameStrings.NoiseCorrectionLimit].Value;
            }
            set
            {
                m_Variables[NameStrings.NoiseCorrectionLimit].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public bool LowBandSwitchBypass
        {
            get
            {
                return (bool)m_Variables[NameStrings.LowBandSwitchBypass].Value;
            }
            set
            {
                m_Variables[NameStrings.LowBandSwitchBypass].Value = value;
            }
        }

        /// <summary>
        /// A non-null, non-empty array makes Setup treat the sweep as a list sweep. Writing null
        /// resets the request's list to empty and stores null.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public ListSweepInfo[] HWAccListSweepConfig
        {
            get
            {
                return (ListSweepInfo[])m_Variables[NameStrings.HWAccListSweepConfig].Value;
            }
            set
            {
                m_Variables[NameStrings.HWAccListSweepConfig].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
        public PhysicsEnums.AutoManual GateRecoveryMode
        {
            get
            {
                return (PhysicsEnums.AutoManual)m_Variables[NameStrings.GateRecoveryMode].Value;
            }
            set
            {
                m_Variables[NameStrings.GateRecoveryMode].Value = value;
            }
        }

        /// <summary>
        /// ApplySAInputOutputSettings writes false to the request's ImageShiftMixing, so the value
        /// sent depends on whether this setter or that method ran last.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public bool ImageShiftMixing
        {
            get
            {
                return (bool)m_Variables["ImageShiftMixing"].Value;
            }
            set
            {
                m_Variables["ImageShiftMixing"].Value = value;
            }
        }

        /// <summary>
        /// Has no setter binding. SetImageShiftType reads it, so a change here reaches the request
        /// only on the next ImageShiftType write.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public ImageShiftMixingLockEnum ImageShiftMixingLock
        {
            get
            {
                return (ImageShiftMixingLockEnum)m_Variables["ImageShiftMixingLock"].Value;
            }
            set
            {
                m_Variables["ImageShiftMixingLock"].Value = value;
            }
        }

        /// <summary>
        /// Keeps the value written even when ImageShiftMixingLock makes SetImageShiftType send a
        /// different shift to the request.
        /// </summary>
        [Category("SweepAcqHandler Parameters")]
        public ImageShiftFrequency ImageShiftType
        {
            get
            {
                return (ImageShiftFrequency)m_Variables["ImageShiftType"].Value;
            }
            set
            {
                m_Variables["ImageShiftType"].Value = value;
            }
        }

        [Category("SweepAcqHandler Parameters")]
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


        #endregion

        #region Results

        /// <summary>
        /// Result written by PreviewSettings and OnAcqCompleted from the physics outputs. It is
        /// null until one of them runs.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public double ActualSweepTime
        {
            get
            {
                return (double)m_Variables[NameStrings.ActualSweepTime].Value;
            }
            set
            {
                m_Variables[NameStrings.ActualSweepTime].Value = value;
            }
        }

        /// <summary>
        /// Refers to m_traceBuffer itself, which is reused across sweeps. A caller holding this
        /// array sees it overwritten by the next completion. It can also be longer than
        /// NumValidBuckets when an earlier sweep was longer.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public double[] Data
        {
            get
            {
                return (double[])m_Variables[NameStrings.Data].Value;
            }
            set
            {
                m_Variables[NameStrings.Data].Value = value;
            }
        }

        /// <summary>
        /// Predicted by PreviewSettings and replaced by each completed sweep. It starts at 0.0.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public double MaximumSweepRateInHzPerSec
        {
            get
            {
                return (double)m_Variables[NameStrings.MaximumSweepRateInHzPerSec].Value;
            }
            set
            {
                m_Variables[NameStrings.MaximumSweepRateInHzPerSec].Value = value;
            }
        }

        /// <summary>
        /// Length of the last sweep's raw data. Use this rather than Data.Length, which can exceed
        /// it.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public int NumValidBuckets
        {
            get
            {
                return (int)m_Variables[NameStrings.NumValidBuckets].Value;
            }
            set
            {
                m_Variables[NameStrings.NumValidBuckets].Value = value;
            }
        }

        /// <summary>
        /// An empty string until the first completion copies the outputs' trigger time.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public string TriggerTime
        {
            get
            {
                return (string)m_Variables[NameStrings.TriggerTime].Value;
            }
            set
            {
                m_Variables[NameStrings.TriggerTime].Value = value;
            }
        }

        /// <summary>
        /// Besides being stored, this switches the request's burst source between RFBurst and
        /// WBRFBurst and feeds the glitch-mask calculation.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public RfBurstTriggerBandwidth RfBurstTriggerBandwidth
        {
            get
            {
                return (RfBurstTriggerBandwidth)m_Variables[NameStrings.RfBurstTriggerBandwidth].Value;
            }
            set
            {
                m_Variables[NameStrings.RfBurstTriggerBandwidth].Value = value;
            }
        }

        [Category("SweepAcqHandler Results")]
        public RfBurstTriggerLevelType RfBurstTriggerLevelType
        {
            get
            {
                return (RfBurstTriggerLevelType)m_Variables[NameStrings.RfBurstTriggerLevelType].Value;
            }
            set
            {
                m_Variables[NameStrings.RfBurstTriggerLevelType].Value = value;
            }
        }


        [Category("SweepAcqHandler Results")]
        public string SelectedAutorangeMode
        {
            get
            {
                return (string)m_Variables[NameStrings.SelectedAutorangeMode].Value;
            }
            set
            {
                m_Variables[NameStrings.SelectedAutorangeMode].Value = value;
            }
        }

        [Category("SweepAcqHandler Results")]
        public bool SelectedDitherState
        {
            get
            {
                return (bool)m_Variables[NameStrings.SelectedDitherState].Value;
            }
            set
            {
                m_Variables[NameStrings.SelectedDitherState].Value = value;
            }
        }

        /// <summary>
        /// Keyed by error number. It is cleared at the start of Execute and in PreviewSettings,
        /// then filled by ReportPhysicsErrors and by the ADC overload entry in OnAcqCompleted.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public Hashtable ErrorsAndWarnings
        {
            get
            {
                return (Hashtable) m_Variables["ErrorsAndWarnings"].Value;
            }
            set
            {
                m_Variables["ErrorsAndWarnings"].Value = value;
            }
        }

        /// <summary>
        /// Cleared at each Execute. OnAcqCompleted adds the ADC over-range entry with
        /// Hashtable.Add, which throws if that key is already present.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public Hashtable StatusBits
        {
            get
            {
                return (Hashtable)m_Variables[NameStrings.StatusBits].Value;
            }
            set
            {
                m_Variables[NameStrings.StatusBits].Value = value;
            }
        }
        #endregion

        #region Trigger
        /// <summary>
        /// AutoTriggerTime and AutoTrigger have no setter binding, so this class stores them but
        /// never sends them to the request.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public double AutoTriggerTime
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

        [Category("SweepAcqHandler Results")]
        public bool AutoTriggerState
        {
            get
            {
                return (bool)m_Variables["AutoTrigger"].Value;
            }
            set
            {
                m_Variables["AutoTrigger"].Value = value;
            }
        }

        /// <summary>
        /// Not always sent as written. SetTriggerHoldoffValues may subtract a glitch mask from it
        /// before writing the request's TriggerDelay.
        /// </summary>
        [Category("SweepAcqHandler Results")]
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

        /// <summary>
        /// Stored only. No setter is bound and SetTriggerHoldoffValues never reads it, so the delay
        /// is sent whatever this state holds.
        /// </summary>
        [Category("SweepAcqHandler Results")]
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

        /// <summary>
        /// With a holdoff type of MaxInputFrequency or MaxInputTime, this value becomes a glitch
        /// mask and the request's holdoff is sent as 0. With None, it is sent as the holdoff
        /// itself.
        /// </summary>
        [Category("SweepAcqHandler Results")]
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

        [Category("SweepAcqHandler Results")]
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

        [Category("SweepAcqHandler Results")]
        public TriggerHoldoffType TriggerHoldoffType
        {
            get
            {
                return (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            }
            set
            {
                m_Variables["TriggerHoldoffType"].Value = value;
            }
        }

        /// <summary>
        /// Decides whether a high or a low glitch mask shortens the delay, which is why its setter
        /// recomputes the whole trigger timing.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public PhysicsEnums.TriggerSlope TriggerSlope
        {
            get
            {
                return (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            }
            set
            {
                m_Variables["TriggerSlope"].Value = value;
            }
        }

        /// <summary>
        /// Writing RFBurst while the burst bandwidth is Wideband sends the wideband burst source to
        /// the request. This variable still keeps the value written.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public PhysicsEnums.TriggerSource TriggerSource
        {
            get
            {
                return (PhysicsEnums.TriggerSource)m_Variables["TriggerSource"].Value;
            }
            set
            {
                m_Variables["TriggerSource"].Value = value;
            }
        }

        [Category("SweepAcqHandler Results")]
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

        /// <summary>
        /// Sent to the request as its CompensateZeroSpanTriggerDelay flag.
        /// </summary>
        [Category("SweepAcqHandler Results")]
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

        /// <summary>
        /// Keyed as "FrameTriggerPeriod" and has no setter binding, so it is stored but not sent to
        /// the request by this class.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public double FrameTrigPeriod
        {
            get
            {
                return (double)m_Variables["FrameTriggerPeriod"].Value;
            }
            set
            {
                m_Variables["FrameTriggerPeriod"].Value = value;
            }
        }

        [Category("SweepAcqHandler Results")]
        public double FrameTrigOffsetOnce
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

        /// <summary>
        /// Has no setter binding. SetTriggerHoldoffValues reads it, so a change reaches the glitch
        /// masks only when a trigger setter next runs.
        /// </summary>
        [Category("SweepAcqHandler Results")]
        public PhysicsEnums.PeriodTrigSyncSource FrameTrigSync
        {
            get
            {
                return (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;
            }
            set
            {
                m_Variables["FrameTriggerSync"].Value = value;
            }
        }
        #endregion

        #region Preamp & Preselector

        [Category("SweepAcqHandler Results")]
        public PhysicsEnums.PreAmpMode PreAmpMode
        {
            get
            {
                return (PhysicsEnums.PreAmpMode)m_Variables[NameStrings.PreAmpMode].Value;
            }
            set
            {
                m_Variables[NameStrings.PreAmpMode].Value = value;
            }
        }

        [Category("SweepAcqHandler Results")]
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

        #endregion Preamp & Preselector
        /// <summary>
        /// Get the inputs
        /// </summary>
        public PhysicsRequest Inputs
        {
            // Exposes the live request, not a copy. Changes made through it bypass the variable
            // table and its setters.
            get
            {
                return m_Inputs;
            }
        }
        
        /// <summary>
        /// elec attenuator bypass
        /// </summary>
        public bool EAttenBypass
        {
            // Reads and writes the request directly, with no variable behind it. The next
            // ElecAttenuation write overrides it.
            get
            {
                return m_Inputs.ElecAttBypass;
            }
            set
            {
                m_Inputs.ElecAttBypass = value;
            }
        }

        /// <summary>
        /// Platform database
        /// </summary>
        public virtual Hashtable PlatformDatabase
        {
            // Passed to Utilities.GetLoMode by SetLOMode. It is null until a caller sets it.
            get
            {
                return (Hashtable)m_Variables["PlatformDatabase"].Value;
            }
            set
            {
                m_Variables["PlatformDatabase"].Value = value;
            }
        }

        #region Setters
        
        /// <summary>
        /// Maps each of the four states onto the request's dither mode. It returns the request's
        /// value, so that is what the variable keeps.
        /// </summary>
        private object SetADCDither(object nval)
        {
            switch ((OnOffHighAuto)nval)
            {
                case OnOffHighAuto.Auto:
                    m_Inputs.ADCDither = ADCDitherMode.Auto;
                    break;
                case OnOffHighAuto.High:
                    m_Inputs.ADCDither = ADCDitherMode.High;
                    break;
                case OnOffHighAuto.Off:
                    m_Inputs.ADCDither = ADCDitherMode.Off;
                    break;
                case OnOffHighAuto.On:
                    m_Inputs.ADCDither = ADCDitherMode.On;
                    break;
            }

            return m_Inputs.ADCDither;
        }

        /// <summary>
        /// Does not re-resolve the LO mode. SetLOMode reads CenterFrequency only when the LO mode
        /// itself is written.
        /// </summary>
        private object SetCenterFrequency(object nval)
        {
            m_Inputs.CenterFrequency = (double)nval;

            return m_Inputs.CenterFrequency;
        }

        private object SetDataAmount(object nval)
        {
            m_Inputs.DataAmount = (int) nval;
            return m_Inputs.DataAmount;
        }


        private object SetDataSourceLocation(object nval)
        {
            m_Inputs.DataSourceLocation = (string) nval;
            return m_Inputs.DataSourceLocation;
        }

        private object SetDataSourceLocationType(object nval)
        {
            m_Inputs.DataSourceLocationType = (Agilent.Physics.DataSource.LocationType)nval;
            return m_Inputs.DataSourceLocationType;
        }

        private object SetDataSourceSimulationType(object nval)
        {
            m_Inputs.DataSourceSimulationType = (Agilent.Physics.DataSource.SimulationType)nval;
            return m_Inputs.DataSourceSimulationType;
        }

        
        /// <summary>
        /// The VBW averaging type follows the detector: LogAmp selects magnitude averaging, and
        /// every other detector selects linear-voltage averaging. Setting the detector therefore
        /// always overwrites VBWAverageType1 as well.
        /// </summary>
        private object SetDetectorMode(object nval)
        {
            m_Inputs.DetectorMode1 = (Agilent.Physics.DetectorMode) nval;

            if (m_Inputs.DetectorMode1 == Agilent.Physics.DetectorMode.LogAmp)
            {
                m_Inputs.VBWAverageType1 = Agilent.Physics.VBWAverageType.Magnitude;
            }
            else
            {
                m_Inputs.VBWAverageType1 = Agilent.Physics.VBWAverageType.VoltageLin;
            }

            return m_Inputs.DetectorMode1;
        }

        /// <summary>
        /// Resolves the requested mode against the stored CenterFrequency, Span, ResolutionBW and
        /// PlatformDatabase through Utilities.GetLoMode. Those variables must already hold their
        /// new values when LOMode is written. Execute later rewrites the request's LO mode again in
        /// ApplySAInputOutputEnforceSettings.
        /// </summary>
        private object SetLOMode(object nval)
        {
            PhysicsEnums.LOMode newVal = Utilities.GetLoMode((PhysicsEnums.LOMode) nval, CenterFrequency, Span, 
                        ResolutionBW, AcquisitionTech.None, PlatformDatabase, false);

            m_Inputs.LOMode = MacEnumConverter.ToPhysicsEnum(newVal);

            return m_Inputs.LOMode;
        }


        private object SetMechAttenuation(object nval)
        {
            m_Inputs.MechAttenuation = (double) nval;

            return m_Inputs.MechAttenuation;
        }
        private object SetSecondInputAttenuation(object nval)
        {
            m_Inputs.SecondInputAttenuation = (double) nval;

            return m_Inputs.SecondInputAttenuation;
        }

        private object SetFeGain(object nval)
        {
            m_Inputs.AutoFeGain = (double) nval;

            return m_Inputs.AutoFeGain;
        }


        /// <summary>
        /// Auto and Manual both set the request's AutoFeGainMode to true, and only Off sets it to
        /// false. The request keeps just that flag, so the enum is returned unchanged to be stored.
        /// </summary>
        private object SetFeGainMode(object nval)
        {
            switch ((ManualAutoOff)nval)
            {
                case ManualAutoOff.Auto:
                    m_Inputs.AutoFeGainMode = true;
                    break;
                case ManualAutoOff.Manual:
                    m_Inputs.AutoFeGainMode = true;
                    break;
                case ManualAutoOff.Off:
                    m_Inputs.AutoFeGainMode = false;
                    break;
            }
            
            return nval;
        }



        /// <summary>
        /// An exact 0 turns on the electronic attenuator bypass. Any other value, even 0.001,
        /// clears it. The attenuation itself is written to the request in both cases.
        /// </summary>
        private object SetElecAttenuation(object nval)
        {
            double elecAten = (double) nval;
            if (elecAten == 0)
            {
                m_Inputs.ElecAttBypass = true;
            }
            else
            {
                m_Inputs.ElecAttBypass = false;
            }
            
            m_Inputs.ElecAttenuation = (double) nval;

            return m_Inputs.ElecAttenuation;
        }

        private object SetSpan(object nval)
        {
            m_Inputs.Span = (double) nval;

            return m_Inputs.Span;
        }

        private object SetResolutionBW(object nval)
        {
            m_Inputs.ResolutionBW = (double) nval;

            return m_Inputs.ResolutionBW;
        }

        /// <summary>
        /// Only Gaussian and FlatTop change the request. Any other value leaves the request's
        /// filter type as it was, while the variable still stores the new value.
        /// </summary>
        private object SetResolutionBWType(object nval)
        {
            PhysicsEnums.RBWType requestValue = (PhysicsEnums.RBWType)nval;

            switch (requestValue)
            {
                case PhysicsEnums.RBWType.Gaussian:
                    m_Inputs.RBWType = Agilent.Physics.RBWType.Gaussian;
                    break;
                case PhysicsEnums.RBWType.FlatTop:
                    m_Inputs.RBWType = Agilent.Physics.RBWType.FlatTop;
                    break;
            }

            return nval;
        }

        /// <summary>
        /// Sets only the first VBW channel. Its averaging type is chosen separately by
        /// SetDetectorMode.
        /// </summary>
        private object SetVideoBW(object nval)
        {
            m_Inputs.VideoBW1 = (double) nval;

            return m_Inputs.VideoBW1;
        }

        private object SetSweepTime(object nval)
        {
            m_Inputs.SweepTime = (double) nval;

            return m_Inputs.SweepTime;
        }


        /// <summary>
        /// Only Accuracy turns on the request's accuracy mode. Normal and any other rule turn it
        /// off. The rule itself is returned for storage because the request keeps only the flag.
        /// </summary>
        private object SetSweepTimeAutoRule(object nval)
        {
            PhysicsEnums.SweepTimeAutoRule newSweepTimeAutoRule = (PhysicsEnums.SweepTimeAutoRule) nval;

            if (newSweepTimeAutoRule == PhysicsEnums.SweepTimeAutoRule.Accuracy)
            {
                m_Inputs.SweepAccuracyMode = true;
            }
            else
            {
                m_Inputs.SweepAccuracyMode = false;
            }

            return nval;
        }


        private object SetUsePreSelector(object nval)
        {
            m_Inputs.UsePreSelector = (bool) nval;

            return m_Inputs.UsePreSelector;
        }

        private object SetLowNoiseTuning(object nval)
        {
            m_Inputs.YtfLowNoise = (bool) nval;

            return m_Inputs.YtfLowNoise;
        }

        private object SetPreAmpMode(object nval)
        {
            m_Inputs.PreAmpMode = (Agilent.Physics.PreAmpMode) nval;

            return m_Inputs.PreAmpMode;
        }
        
        private object SetPreselectorOffset(object nval)
        {
            m_Inputs.PreSelectorOffset = (double) nval;

            return m_Inputs.PreSelectorOffset;
        }
        

        private object SetIFGain(object nval)
        {
            m_Inputs.IFGain = (double) nval;

            return m_Inputs.IFGain;
        }

        /// <summary>
        /// None, LO and Video map onto the matching request values. Any other method leaves the
        /// request's gate method unchanged.
        /// </summary>
        private object SetGateMethod(object nval)
        {
            PhysicsEnums.PhysicsGateMethod requestValue = (PhysicsEnums.PhysicsGateMethod)nval;

            switch (requestValue)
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

        /// <summary>
        /// The eight listed sources map one-to-one onto the request. An unlisted value leaves the
        /// request's gate source as it was, while the variable still stores it.
        /// </summary>
        private object SetGateSource(object nval)
        {
            PhysicsEnums.PhysicsGateSource requestValue = (PhysicsEnums.PhysicsGateSource)nval;
            switch (requestValue)
            {
                case PhysicsEnums.PhysicsGateSource.None:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.None;
                    break;

                case PhysicsEnums.PhysicsGateSource.RFBurst:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.RFBurst;
                    break;
                
                case PhysicsEnums.PhysicsGateSource.ExtFront:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.ExtFront;
                    break;

                case PhysicsEnums.PhysicsGateSource.ExtRear:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.ExtRear;
                    break;

                case PhysicsEnums.PhysicsGateSource.Period:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Period;
                    break;

                case PhysicsEnums.PhysicsGateSource.Line:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Line;
                    break;

                case PhysicsEnums.PhysicsGateSource.TV:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.TV;
                    break;

                case PhysicsEnums.PhysicsGateSource.Video:
                    m_Inputs.GateSource = Agilent.Physics.GateSource.Video;
                    break;

            }

            return nval;
        }

        /// <summary>
        /// Edge and Level map onto the request's gate type. Any other value is stored without
        /// changing the request.
        /// </summary>
        private object SetGateControl(object nval)
        {
            PhysicsEnums.GateControl requestValue = (PhysicsEnums.GateControl)nval;
            switch (requestValue)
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
            PhysicsEnums.GatePolarity requestValue = (PhysicsEnums.GatePolarity)nval;
            switch (requestValue)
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
            m_Inputs.GateDelay = (double) nval;

            return m_Inputs.GateDelay;
        }

        /// <summary>
        /// Converts the value to the request's form and back again, so the variable stores what the
        /// request holds after the round trip rather than the raw input.
        /// </summary>
        private object SetGateDelayCompensation(object nval)
        {
            m_Inputs.GateCompensationMode = PhysicsTypeRules.GateDelayCompensationToPhysics((GateDelayCompensation) nval);

            return PhysicsTypeRules.GateDelayCompensationFromPhysics(m_Inputs.GateCompensationMode);
        }

        private object SetGateDuration(object nval)
        {
            m_Inputs.GateDuration = (double) nval;

            return m_Inputs.GateDuration;
        }

        private object SetGateLevel(object nval)
        {
            m_Inputs.GateLevel = (double) nval;

            return m_Inputs.GateLevel;
        }

        /// <summary>
        /// Combines the new holdoff with the stored GateHoldoffType. SetGateHoldoffType does the
        /// reverse, so the masks stay right whichever of the two is written last.
        /// </summary>
        private object SetGateHoldoff(object nval)
        {
            double newGateHoldoff = (double)nval;

            TriggerHoldoffType type = (TriggerHoldoffType)m_Variables[NameStrings.GateHoldoffType].Value;
            SetGateHoldoffValues(newGateHoldoff, type);

            return newGateHoldoff;
        }

        /// <summary>
        /// Manual selects manual gate holdoff. Auto and any unexpected value both fall back to
        /// Auto.
        /// </summary>
        private object SetGateHoldoffAuto(object nval)
        {
            PhysicsEnums.AutoManual requestValue = (PhysicsEnums.AutoManual)nval;
            switch (requestValue)
            {
                case PhysicsEnums.AutoManual.Manual:
                    m_Inputs.GateHoldOffMode = GateHoldOffMode.Manual;
                    break;
                case PhysicsEnums.AutoManual.Auto:
                    m_Inputs.GateHoldOffMode = GateHoldOffMode.Auto;
                    break;
                default:
                    m_Inputs.GateHoldOffMode = GateHoldOffMode.Auto;
                    break;
            }
            return nval;
        }

        private object SetGateHoldoffType(object nval)
        {
            double currHoldoff = (double)m_Variables[NameStrings.GateHoldoff].Value;

            TriggerHoldoffType newType = (TriggerHoldoffType)nval;
            SetGateHoldoffValues(currHoldoff, newType);

            return newType;
        }

        /// <summary>
        /// Routes the holdoff into one gate glitch mask and zeroes the other. For holdoff 1e-6:
        /// MaxInputFrequency gives high 1e-6 and low 0, MaxInputTime gives high 0 and low 1e-6, and
        /// None gives 0 for both, so the holdoff then has no effect on the request.
        /// </summary>
        private void SetGateHoldoffValues(double holdoff, TriggerHoldoffType type)
        {
            double maskHigh = 0, maskLow = 0;

            switch (type)
            {
                case TriggerHoldoffType.MaxInputFrequency:
                    maskHigh = holdoff;
                    break;
                case TriggerHoldoffType.MaxInputTime:
                    maskLow = holdoff;
                    break;
                case TriggerHoldoffType.None:
                    break;
            }

            m_Inputs.GateGlitchMaskHigh = maskHigh;
            m_Inputs.GateGlitchMaskLow = maskLow;
        }

        private object SetGateRecoveryMode(object nval)
        {
            PhysicsEnums.AutoManual requestValue = (PhysicsEnums.AutoManual)nval;
            switch (requestValue)
            {
                case PhysicsEnums.AutoManual.Auto:
                    m_Inputs.GateRecoveryMode = Agilent.Physics.GateRecoveryMode.Auto;
                    break;

                case PhysicsEnums.AutoManual.Manual:
                    m_Inputs.GateRecoveryMode = Agilent.Physics.GateRecoveryMode.Manual;
                    break;
            }

            return nval;
        }

        /// <summary>
        /// Only records the handle. The request receives it through ResolveResourceHandles when
        /// ApplySAInputOutputSettings next runs, which Setup does only while the IO settings are
        /// dirty.
        /// </summary>
        private object SetResourceLock(object nval)
        {
            m_ResourceHandle = (Guid) nval;
            return nval;
        }

        /// <summary>
        /// Returns the input rather than reading the request back, so the variable keeps exactly
        /// what was written. The scale, noise, band-switch and image setters below do the same.
        /// </summary>
        private object SetReferenceLevel(object nval)
        {
            m_Inputs.RefLevel = (double)nval;
            return nval;
        }

        private object SetScalePerDiv(object nval)
        {
            m_Inputs.ScalePerDiv = (double)nval;
            return nval;
        }

        private object SetNoiseCorrections(object nval)
        {
            m_Inputs.NoiseCorrectionOn = (bool) nval;
            return nval;
        }

        private object SetNoiseCorrectionLimit(object nval)
        {
            m_Inputs.NoiseCorrectionLimit = (double) nval;
            return nval;
        }

        private object SetLowBandSwitchBypass(object nval)
        {
            m_Inputs.LowBandSwitchBypass = (bool) nval;
            return nval;
        }

        private object SetImageShiftMixing(object nval)
        {
            m_Inputs.ImageShiftMixing = (bool) nval;
            return nval;
        }

        /// <summary>
        /// When the lock is Auto, the requested shift is sent. Any other lock replaces it with the
        /// shift PhysicsTypeRules derives from the lock. The requested value is stored either way,
        /// so the variable may differ from what the request uses.
        /// </summary>
        private object SetImageShiftType(object nval)
        {
            ImageShiftMixingLockEnum lockEnum = (ImageShiftMixingLockEnum)m_Variables["ImageShiftMixingLock"].Value;
            m_Inputs.ImageShiftType = lockEnum == ImageShiftMixingLockEnum.Auto ? (ImageShiftFrequency)nval : PhysicsTypeRules.ToPhysics(lockEnum, false);
            return nval;
        }

        private object SetImageProtect(object nval)
        {
            m_Inputs.ImageProtect = (ImageProtectMode)nval;
            return nval;
        }

        /// <summary>
        /// Copies each entry's ListInfo into the request's array, reallocating it only when the
        /// length changes. With equal lengths the existing array is overwritten in place: a 3-entry
        /// list after a 3-entry list reuses it, while after a 5-entry list a new 3-element array is
        /// allocated.
        /// </summary>
        private object SetHWAccListSweepConfig(object nval)
        {
            // This is a "reset" 
            if (nval == null)
            {
                // Null is the reset case. The request gets an empty list and null is stored, which
                // Setup treats as no list sweep.
                m_Inputs.HWAccListSweepConfig = new HWAccListSweepInfo[0];
                return null;
            }

            ListSweepInfo [] acqListSweepConfig = (ListSweepInfo [])nval;
            if (m_Inputs.HWAccListSweepConfig.Length != acqListSweepConfig.Length)
            {
                m_Inputs.HWAccListSweepConfig = new HWAccListSweepInfo[acqListSweepConfig.Length];
            }

            try
            {
                for (int i = 0; i < acqListSweepConfig.Length; i++)
                {
                    m_Inputs.HWAccListSweepConfig[i] = acqListSweepConfig[i].ListInfo;
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so the caller still sees the original exception. Entries
                // copied before the failure remain in the request's array.
                Trace.WriteLine("SASweepAcqHandler.SetHWAccListSweepConfig caught exception: " + ex.Message);
                throw;
            }
        
            return nval;
        }

        /// <summary>
        /// Goes straight to the request. Unlike the frame period and sync values, it has its own
        /// setter binding.
        /// </summary>
        private object SetFrameTrigOffsetOnce(object nval)
        {
            m_Inputs.FrameTrigOffsetOnce = (double) nval;
            return m_Inputs.FrameTrigOffsetOnce;
        }


        /// <summary>
        /// Rebuilds all trigger timing from the stored holdoff, type and slope plus the new delay,
        /// because the delay actually sent can be reduced by a glitch mask.
        /// </summary>
        private object SetTriggerDelay(object nval)
        {
            double currHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType type = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            PhysicsEnums.TriggerSlope slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;

            double newDelay = (double)nval;


            SetTriggerHoldoffValues(currHoldoff, type, slope, newDelay);

            return newDelay;
        }


        /// <summary>
        /// Like the other trigger timing setters, it passes its own new value explicitly and reads
        /// the rest from the variables. The variable being set is not updated until this setter
        /// returns.
        /// </summary>
        private object SetTriggerHoldoff(object nval)
        {
            double newHoldoff = (double)nval;

            TriggerHoldoffType type = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            PhysicsEnums.TriggerSlope slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            double delay = (double)m_Variables["TriggerDelay"].Value;

            SetTriggerHoldoffValues(newHoldoff, type, slope, delay);

            return newHoldoff;
        }


        /// <summary>
        /// Goes straight to the request and does not feed SetTriggerHoldoffValues.
        /// </summary>
        private object SetTriggerHoldoffMode(object nval)
        {
            m_Inputs.TriggerHoldoffMode = (bool) nval;
            return m_Inputs.TriggerHoldoffMode;
        }

        /// <summary>
        /// Reads the stored holdoff, slope and delay and passes the new type, so switching type
        /// re-routes the existing holdoff into the other mask.
        /// </summary>
        private object SetTriggerHoldoffType(object nval)
        {
            double currHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType newType = (TriggerHoldoffType)nval;
            PhysicsEnums.TriggerSlope slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;
            double delay = (double)m_Variables["TriggerDelay"].Value;

            SetTriggerHoldoffValues(currHoldoff, newType, slope, delay);

            return newType;
        }

        /// <summary>
        /// Used by the source and burst-bandwidth setters, which pass their new value as an
        /// override because their variable is not yet updated. Every other input comes from the
        /// stored variables.
        /// </summary>
        private void UpdateTriggerHoldoffValues(object sourceValue = null, object bandwidthValue = null)
        {

            double currHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType type = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            double delay = (double)m_Variables["TriggerDelay"].Value;
            PhysicsEnums.TriggerSlope slope = (PhysicsEnums.TriggerSlope)m_Variables["TriggerSlope"].Value;

            SetTriggerHoldoffValues(currHoldoff, type, slope, delay, sourceValue, bandwidthValue);
        }

        /// <summary>
        /// Computes the request's trigger delay, holdoff, and trigger and frame-sync glitch masks
        /// together. A base mask comes from source and bandwidth, the holdoff is then folded in by
        /// type, and the masks are cleared for sources that take none. Example: RFBurst, Wideband,
        /// MaxInputFrequency, holdoff 1e-6, Positive slope and delay 5e-6 give trigger masks 1e-6
        /// high and 2e-07 low, frame masks 1e-6 and 0, holdoff 0 and delay 4e-6.
        /// </summary>
        private void SetTriggerHoldoffValues(double holdoff, TriggerHoldoffType type, PhysicsEnums.TriggerSlope slope, double delay, object sourceValue = null, object bandwidthValue = null)
        {
            // Frame sync is read from the stored variables, not from the request; so are the
            // source and the burst bandwidth, unless their setters pass the new ones.
            PhysicsEnums.TriggerSource source = (PhysicsEnums.TriggerSource)(sourceValue ?? m_Variables["TriggerSource"].Value);
            RfBurstTriggerBandwidth triggerBandwidth = (RfBurstTriggerBandwidth)(bandwidthValue ?? m_Variables[NameStrings.RfBurstTriggerBandwidth].Value);
            PhysicsEnums.PeriodTrigSyncSource frameTrigSync = (PhysicsEnums.PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value;

            double triggerMaskHigh = 0, triggerMaskLow = 0;
            double frameMaskHigh = 0, frameMaskLow = 0;

            // A wideband RF burst source starts both trigger masks at 2e-07. The holdoff step
            // below can only raise them, through Math.Max.
            if (source == PhysicsEnums.TriggerSource.RFBurst &&
                triggerBandwidth == RfBurstTriggerBandwidth.Wideband)
            {
                triggerMaskHigh = 2e-07;
                triggerMaskLow = 2e-07;
            }
            else if (source == PhysicsEnums.TriggerSource.Period || source == PhysicsEnums.TriggerSource.Frame)
            {
                // Period and Frame sources get a frame-sync mask only when the bandwidth is
                // Wideband and the sync source is an RF or wideband burst.
                if (triggerBandwidth == RfBurstTriggerBandwidth.Wideband)
                {
                    if (frameTrigSync == PhysicsEnums.PeriodTrigSyncSource.RFBurst ||
                        frameTrigSync == PhysicsEnums.PeriodTrigSyncSource.WBBurst)
                    {
                        frameMaskHigh = 2e-07;
                        frameMaskLow = 2e-07;
                    }
                }
            }

            switch (type)
            {
                // The holdoff becomes a minimum high mask, and the request holdoff is sent as 0.
                // With a positive slope, the delay is shortened by the trigger high mask for
                // Period or Frame sources and by the frame high mask otherwise.
                case TriggerHoldoffType.MaxInputFrequency:
                    triggerMaskHigh = Math.Max(triggerMaskHigh, holdoff);
                    frameMaskHigh = Math.Max(frameMaskHigh, holdoff);
                    holdoff = 0;

                    if (slope == PhysicsEnums.TriggerSlope.Positive)
                    {
                        if (source == PhysicsEnums.TriggerSource.Period || source == PhysicsEnums.TriggerSource.Frame)
                        {
                            delay = delay - triggerMaskHigh;
                        }
                        else
                        {
                            delay = delay - frameMaskHigh;
                        }
                    }
                    break;
                // Mirror of the case above for the low masks. Here the delay is shortened only on
                // a negative slope.
                case TriggerHoldoffType.MaxInputTime:
                    triggerMaskLow = Math.Max(triggerMaskLow, holdoff);
                    frameMaskLow = Math.Max(frameMaskLow, holdoff);
                    holdoff = 0;

                    if (slope == PhysicsEnums.TriggerSlope.Negative)
                    {
                        if (source == PhysicsEnums.TriggerSource.Period || source == PhysicsEnums.TriggerSource.Frame)
                        {
                            delay = delay - triggerMaskLow;
                        }
                        else
                        {
                            delay = delay - frameMaskLow;
                        }
                    }

                    break;
                case TriggerHoldoffType.None:
                    break;
            }

            // Free-run and external sources take no glitch masks at all. Period or Frame sources
            // synced to an external input drop theirs too.
            switch (source)
            {
                case PhysicsEnums.TriggerSource.Free:
                case PhysicsEnums.TriggerSource.ExtFront:
                case PhysicsEnums.TriggerSource.ExtRear:
                    triggerMaskHigh = 0;
                    triggerMaskLow = 0;
                    frameMaskHigh = 0;
                    frameMaskLow = 0;
                    break;
                case PhysicsEnums.TriggerSource.Frame:
                case PhysicsEnums.TriggerSource.Period:
                    if (frameTrigSync == PhysicsEnums.PeriodTrigSyncSource.ExtFront ||
                        frameTrigSync == PhysicsEnums.PeriodTrigSyncSource.ExtRear)
                    {
                        triggerMaskHigh = 0;
                        triggerMaskLow = 0;
                        frameMaskHigh = 0;
                        frameMaskLow = 0;
                    }
                    break;
                default:
                    break;
            }

            // All six request fields are written on every call, so changing any one input
            // refreshes the whole set.
            m_Inputs.TriggerDelay = delay;
            m_Inputs.TriggerHoldoff = holdoff;

            m_Inputs.TriggerGlitchMaskHigh = triggerMaskHigh;
            m_Inputs.TriggerGlitchMaskLow = triggerMaskLow;

            m_Inputs.FrameTrigSyncGlitchMaskHigh = frameMaskHigh;
            m_Inputs.FrameTrigSyncGlitchMaskLow = frameMaskLow;

        }
        private object SetTriggerLevel(object nval)
        {
            m_Inputs.TriggerLevel = (double)nval;

            return m_Inputs.TriggerLevel;
        }

        /// <summary>
        /// Recomputes the timing with the new slope first, because the slope decides whether the
        /// delay is shortened. It then maps Positive or Negative onto the request; any other value
        /// leaves the request's slope as it was.
        /// </summary>
        private object SetTriggerSlope(object nval)
        {
            PhysicsEnums.TriggerSlope slope = (PhysicsEnums.TriggerSlope)nval;

            double currHoldoff = (double)m_Variables["TriggerHoldoff"].Value;
            TriggerHoldoffType type = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            double delay = (double)m_Variables["TriggerDelay"].Value;

            SetTriggerHoldoffValues(currHoldoff, type, slope, delay);

            switch (slope)
            {
                case PhysicsEnums.TriggerSlope.Positive:
                    m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Positive;
                    break;

                case PhysicsEnums.TriggerSlope.Negative:
                    m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Negative;
                    break;
            }

            return nval;
        }

        /// <summary>
        /// The boxed value is unboxed as the request's trigger-source type, carrying its numeric
        /// value across. RFBurst with a Wideband bandwidth is sent as the wideband burst source
        /// instead.
        /// </summary>
        private object SetTriggerSource(object nval)
        {
            Agilent.Physics.TriggerSource source = (Agilent.Physics.TriggerSource)nval;

            if (source == Agilent.Physics.TriggerSource.RFBurst && RfBurstTriggerBandwidth == RfBurstTriggerBandwidth.Wideband)
            {
                // override the source with the WB burst trigger
                source = Agilent.Physics.TriggerSource.WBRFBurst;
            }
            m_Inputs.TriggerSource = source;

            // The masks depend on the source, so they are rebuilt here from the new one; the
            // variable stores it only after this setter returns.
            UpdateTriggerHoldoffValues(nval);

            return nval;
        }

        /// <summary>
        /// Keeps the request's burst source in step with the bandwidth. Wideband turns RFBurst into
        /// WBRFBurst, and Normal turns WBRFBurst back into RFBurst; other sources are left alone.
        /// The two checks test different bandwidths, so at most one of them changes the source.
        /// </summary>
        private object SetRfBurstTriggerBandwidth(object nval)
        {
            RfBurstTriggerBandwidth bandwidth = (RfBurstTriggerBandwidth)nval;
            if ((m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.RFBurst) &&
                (bandwidth == RfBurstTriggerBandwidth.Wideband))
            {
                m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.WBRFBurst;
            }
            if ((m_Inputs.TriggerSource == Agilent.Physics.TriggerSource.WBRFBurst) &&
                (bandwidth == RfBurstTriggerBandwidth.Normal))
            {
                m_Inputs.TriggerSource = Agilent.Physics.TriggerSource.RFBurst;
            }

            // The masks are rebuilt from the new bandwidth; the variable stores it only after this
            // setter returns.
            UpdateTriggerHoldoffValues(null, nval);

            return nval;
        }

        /// <summary>
        /// Only Relative sets the request's relative wideband burst flag. Absolute, or any other
        /// value, clears it.
        /// </summary>
        private object SetRfBurstTriggerLevelType(object nval)
        {
            RfBurstTriggerLevelType type = (RfBurstTriggerLevelType)nval;
            m_Inputs.RelativeWBBurstTrigger = type == RfBurstTriggerLevelType.Relative;
            return nval;
        }


        private object SetZeroSpanTrigDelayCompensation(object nval)
        {
            m_Inputs.CompensateZeroSpanTriggerDelay = (bool)nval;

            return nval;
        }
        #endregion
        /// <summary>
        /// Default constructor accepting localhost as the default
        /// physics server
        /// </summary>
        public SweepAcqHandler():this("localhost")
        {
        }

        /// <summary>
        /// Constructor accepting a specified physics server name
        /// </summary>
        /// <param name="hostName"></param>
        public SweepAcqHandler(string hostName)
        {
            // Add in the error reference table entries for this engine
            Assembly physicsAssembly = Assembly.GetExecutingAssembly();
            // Registers this assembly's physics error descriptions, keyed by its version, in the
            // shared errors and warnings table.
            PhysicsErrorInfo errInfo = new PhysicsErrorInfo(physicsAssembly.GetName().Version);
            ErrorsAndWarningsTable table = ErrorsAndWarningsTable.GetInstance();
            table.AddItemsToReferenceTable(errInfo, Category.Physics);

            m_IoSettings = new SAInputOutputProperties(m_Variables, "SweepAcq");

            // The request must exist before AddParameters, which seeds most variables from its
            // defaults. The variables must exist before ConstructRelations binds setters to them.
            GetPhysicsInterface(hostName);
            AddParameters();
            ConstructRelations();

            // Assigned after the setters are bound, so it runs through SetUsePreSelector and also
            // reaches the request.
            UsePreSelector = true;

            // register for playback Physics events from the remote instrument
            m_instEventNotifier = InstrumentServiceProvider.GetService<IInstrumentEventNotifier>();
            m_instEventNotifier_SendPhysicsCompleteEventHandler = OnInstEventNotifier_SendPhysicsComplete;
            // Subscribed for the handler's whole life. Playback completions arrive through this
            // event rather than through the request's Complete event.
            m_instEventNotifier.SendPhysicsComplete += m_instEventNotifier_SendPhysicsCompleteEventHandler;
        }

        /// <summary>
        /// Uses a physics server registered with InstrumentServiceProvider when one exists, and
        /// otherwise connects by host name.
        /// </summary>
        private void GetPhysicsInterface(string hostName)
        {
            PhysicsRequestFactory physicsRequestFactory = null;

            IPhysicsServer physicsServer = InstrumentServiceProvider.GetService<IPhysicsServer>();
            if (physicsServer == null)
            {
                physicsRequestFactory = new PhysicsRequestFactory(hostName);
            }
            else
            {
                physicsRequestFactory = new PhysicsRequestFactory(physicsServer);
            }

            // The "SweptBuckets" name selects the request kind. The cast throws if the factory
            // returns any other request type.
            m_Inputs = (SweptBucketsRequest)physicsRequestFactory.ConstructRequest("SweptBuckets");
            // Each handler is wrapped by EventShim or PhysicsResultShim, and the wrapper is kept
            // in a field so Dispose can remove the same instance it subscribed.
            m_CompleteEventHandler = EventShim.Create(new CompleteEventHandler(OnAcqCompleted));
            m_AbortCompleteEventHandler = PhysicsResultShim.Create(new AbortCompleteEventHandler(OnAbortCompleted));
            m_NewDataEventHandler = EventShim.Create(new NewDataEventHandler(OnNewdataAcquisited));
            m_TriggerEventHandler = PhysicsResultShim.Create(new EventHandler(OnTriggered));

			m_Inputs.Complete += m_CompleteEventHandler;
            m_Inputs.AbortComplete += m_AbortCompleteEventHandler;
            m_Inputs.NewData += m_NewDataEventHandler;
			m_Inputs.Trigger += m_TriggerEventHandler;
        }


        #region Construction

        /// <summary>
        /// Left empty. Variables are added by AddParameters from the constructor instead, once the
        /// request exists.
        /// </summary>
        protected override void ConstructVariables()
        {
        }

        /// <summary>
        /// Seeds each variable from the request's current value where one exists, so the table
        /// starts in agreement with the request. The rest get fixed defaults, such as the Free
        /// trigger source, Positive slope, None holdoff types and an empty list sweep. No setter
        /// runs here, since none is bound yet.
        /// </summary>
        private void AddParameters()
        {
            m_Variables.Add("AmpcorHandler", null);
            m_Variables.Add("MPAdapterAmpcorHandler", null);

            m_Variables.Add(NameStrings.ADCDither, m_Inputs.ADCDither);
            m_Variables.Add(NameStrings.ReferenceLevel, m_Inputs.RefLevel);
            m_Variables.Add(NameStrings.ScalePerDiv, m_Inputs.ScalePerDiv);
            m_Variables.Add(NameStrings.CenterFrequency, m_Inputs.CenterFrequency);
            m_Variables.Add(NameStrings.DataAmount, m_Inputs.DataAmount);
            m_Variables.Add(NameStrings.DetectorMode, m_Inputs.DetectorMode1);
            m_Variables.Add(NameStrings.LOMode, m_Inputs.LOMode);
            m_Variables.Add(NameStrings.ResolutionBW, m_Inputs.ResolutionBW);
            m_Variables.Add(NameStrings.ResolutionBWType, m_Inputs.RBWType);
            m_Variables.Add(NameStrings.VideoBW, m_Inputs.VideoBW1);
            m_Variables.Add("IFGain", m_Inputs.IFGain);
            m_Variables.Add(NameStrings.Span, m_Inputs.Span);
            m_Variables.Add(NameStrings.SweepTime, m_Inputs.SweepTime);
            m_Variables.Add(NameStrings.SweepTimeAutoRule, PhysicsEnums.SweepTimeAutoRule.Normal);
            m_Variables.Add(NameStrings.UsePreSelector, m_Inputs.UsePreSelector);
            m_Variables.Add(NameStrings.LowNoiseTuning, m_Inputs.YtfLowNoise);

            m_Variables.Add(NameStrings.DataSourceLocation, m_Inputs.DataSourceLocation);
            m_Variables.Add(NameStrings.DataSourceLocationType, m_Inputs.DataSourceLocationType);
            m_Variables.Add(NameStrings.DataSourceSimulationType, m_Inputs.DataSourceSimulationType);
            m_Variables.Add(NameStrings.FeGain, m_Inputs.AutoFeGain);
            m_Variables.Add(NameStrings.FeGainMode, ManualAutoOff.Off);
            m_Variables.Add(NameStrings.MechAttenuation, m_Inputs.MechAttenuation);
            m_Variables.Add(NameStrings.ElecAttenuation, m_Inputs.ElecAttenuation);
            m_Variables.Add(NameStrings.SecondInputAttenuation, m_Inputs.SecondInputAttenuation);
            m_Variables.Add(NameStrings.PreAmpMode, m_Inputs.PreAmpMode);
            m_Variables.Add("PreSelectorOffset", m_Inputs.PreSelectorOffset);
            m_Variables.Add(NameStrings.AmplitudeAdjustment, 0.0);

            m_Variables.Add(NameStrings.NoiseCorrections, false);
            // This default limit sits only in the variable. The request receives a limit only when
            // the variable is next written.
            m_Variables.Add(NameStrings.NoiseCorrectionLimit, 12.0);
            m_Variables.Add(NameStrings.LowBandSwitchBypass, false);
            m_Variables.Add("ImageShiftMixing", false);
            m_Variables.Add("ImageShiftMixingLock", ImageShiftMixingLockEnum.Auto);
            m_Variables.Add("ImageShiftType", m_Inputs.ImageShiftType);
            m_Variables.Add("ImageProtect", m_Inputs.ImageProtect);

            m_Variables.Add(NameStrings.GateMethod, m_Inputs.GateMethod);
            m_Variables.Add(NameStrings.GateSource, m_Inputs.GateSource);
            m_Variables.Add(NameStrings.GateControl, m_Inputs.GateType);
            m_Variables.Add(NameStrings.GatePolarity, m_Inputs.GateSlope);
            m_Variables.Add(NameStrings.GateDelay, m_Inputs.GateDelay);
            m_Variables.Add(NameStrings.GateDelayCompensation, Agilent.Physics.GateCompensationMode.None);
            m_Variables.Add(NameStrings.GateDuration, m_Inputs.GateDuration);
            m_Variables.Add(NameStrings.GateLevel, m_Inputs.GateLevel);
            m_Variables.Add(NameStrings.GateHoldoff, m_Inputs.GateHoldOff);
            m_Variables.Add(NameStrings.GateHoldoffAuto, m_Inputs.GateHoldOffMode);
            m_Variables.Add(NameStrings.GateHoldoffType, TriggerHoldoffType.None);
            m_Variables.Add(NameStrings.GateRecoveryMode, m_Inputs.GateRecoveryMode);
            m_Variables.Add(NameStrings.ResourceLock, Guid.Empty);

            m_Variables.Add(NameStrings.HWAccListSweepConfig, new ListSweepInfo[0]);
            // ActualSweepTime, Data, NumValidBuckets and the selection results start as null. They
            // are filled by PreviewSettings or by the first completed sweep.
            m_Variables.Add(NameStrings.ActualSweepTime, null);

            m_Variables.Add(NameStrings.Data, null);
            m_Variables.Add(NameStrings.NumValidBuckets, null);
            m_Variables.Add(NameStrings.TriggerTime, "");

            m_Variables.Add(NameStrings.RfBurstTriggerBandwidth, RfBurstTriggerBandwidth.Normal);
            m_Variables.Add(NameStrings.RfBurstTriggerLevelType, RfBurstTriggerLevelType.Absolute);
            m_Variables.Add(NameStrings.SelectedAutorangeMode, null);
            m_Variables.Add(NameStrings.SelectedDitherState, null);
            m_Variables.Add(NameStrings.MaximumSweepRateInHzPerSec, 0.0);

            // These two tables are created once and then cleared in place, so callers holding a
            // reference keep seeing the updates.
            m_Variables.Add("ErrorsAndWarnings", new Hashtable());
            m_Variables.Add(NameStrings.StatusBits, new Hashtable());

            m_Variables.Add("AutoTriggerTime", 0.0);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.None);
            m_Variables.Add("TriggerSlope", PhysicsEnums.TriggerSlope.Positive);
            m_Variables.Add("TriggerSource", PhysicsEnums.TriggerSource.Free);
            m_Variables.Add("TriggerLevel", 0.0);
            m_Variables.Add("ZeroSpanTrigDelayCompensation", false);
            m_Variables.Add("FrameTriggerPeriod", 0.0);
            m_Variables.Add("FrameTrigOffsetOnce", 0.0);
            m_Variables.Add("FrameTriggerSync", PhysicsEnums.PeriodTrigSyncSource.None);

            m_Variables.Add("PlatformDatabase", null);
        }

        /// <summary>
        /// This binds each variable to its setter, which updates the request and returns the value
        /// actually stored. Names added in AddParameters without a binding here, such as
        /// AutoTrigger, FrameTriggerPeriod or ImageShiftMixingLock, are stored but never sent by a
        /// setter of their own (the lock is read when ImageShiftType is set).
        /// </summary>
        private void ConstructRelations()
        {
            m_Variables[NameStrings.ADCDither].Setter 
                                += new SetValueHandler(SetADCDither);
            m_Variables[NameStrings.CenterFrequency].Setter 
                                += new SetValueHandler(SetCenterFrequency);
            m_Variables[NameStrings.DataAmount].Setter 
                                += new SetValueHandler(SetDataAmount);
            m_Variables[NameStrings.DetectorMode].Setter 
                                += new SetValueHandler(SetDetectorMode);
            m_Variables["IFGain"].Setter
                                += new SetValueHandler(SetIFGain);
            m_Variables[NameStrings.LOMode].Setter              
                                += new SetValueHandler(SetLOMode);
            m_Variables[NameStrings.ResolutionBW].Setter        
                                += new SetValueHandler(SetResolutionBW);
            m_Variables[NameStrings.ResolutionBWType].Setter    
                                += new SetValueHandler(SetResolutionBWType);
            m_Variables[NameStrings.Span].Setter                
                                += new SetValueHandler(SetSpan);
            m_Variables[NameStrings.SweepTime].Setter           
                                += new SetValueHandler(SetSweepTime);
            m_Variables[NameStrings.SweepTimeAutoRule].Setter
                                += new SetValueHandler(SetSweepTimeAutoRule);
            m_Variables[NameStrings.UsePreSelector].Setter      
                                += new SetValueHandler(SetUsePreSelector);
            m_Variables[NameStrings.LowNoiseTuning].Setter
                                += new SetValueHandler(SetLowNoiseTuning);
            m_Variables[NameStrings.LowBandSwitchBypass].Setter 
                                += new SetValueHandler(SetLowBandSwitchBypass);
            m_Variables[NameStrings.VideoBW].Setter
                                += new SetValueHandler(SetVideoBW);

            m_Variables[NameStrings.FeGain].Setter              
                                += new SetValueHandler(SetFeGain);
            m_Variables[NameStrings.FeGainMode].Setter          
                                += new SetValueHandler(SetFeGainMode);
            m_Variables[NameStrings.MechAttenuation].Setter     
                                += new SetValueHandler(SetMechAttenuation);
            m_Variables[NameStrings.ElecAttenuation].Setter     
                                += new SetValueHandler(SetElecAttenuation);
            m_Variables[NameStrings.PreAmpMode].Setter          
                                += new SetValueHandler(SetPreAmpMode);
            m_Variables["PreSelectorOffset"].Setter          
                                += new SetValueHandler(SetPreselectorOffset);

            m_Variables[NameStrings.GateMethod].Setter          
                                += new SetValueHandler(SetGateMethod);
            m_Variables[NameStrings.GateSource].Setter          
                                += new SetValueHandler(SetGateSource);
            m_Variables[NameStrings.GateControl].Setter         
                                += new SetValueHandler(SetGateControl);
            m_Variables[NameStrings.GatePolarity].Setter        
                                += new SetValueHandler(SetGatePolarity);
            m_Variables[NameStrings.GateDelay].Setter           
                                += new SetValueHandler(SetGateDelay);
            m_Variables[NameStrings.GateDelayCompensation].Setter
                                += new SetValueHandler(SetGateDelayCompensation);
            m_Variables[NameStrings.GateDuration].Setter        
                                += new SetValueHandler(SetGateDuration);
            m_Variables[NameStrings.GateLevel].Setter           
                                += new SetValueHandler(SetGateLevel);
            m_Variables[NameStrings.GateHoldoff].Setter         
                                += new SetValueHandler(SetGateHoldoff);
            m_Variables[NameStrings.GateHoldoffAuto].Setter     
                                += new SetValueHandler(SetGateHoldoffAuto);
            m_Variables[NameStrings.GateHoldoffType].Setter     
                                += new SetValueHandler(SetGateHoldoffType);
            m_Variables[NameStrings.GateRecoveryMode].Setter    
                                += new SetValueHandler(SetGateRecoveryMode);

            m_Variables[NameStrings.ResourceLock].Setter
                                += new SetValueHandler(SetResourceLock);

            m_Variables[NameStrings.NoiseCorrections].Setter    
                                += new SetValueHandler(SetNoiseCorrections);
            m_Variables[NameStrings.NoiseCorrectionLimit].Setter
                                += new SetValueHandler(SetNoiseCorrectionLimit);

            m_Variables[NameStrings.ReferenceLevel].Setter      
                                += new SetValueHandler(SetReferenceLevel);
            m_Variables[NameStrings.ScalePerDiv].Setter         
                                += new SetValueHandler(SetScalePerDiv);
            
            m_Variables["ImageShiftMixing"].Setter    
                                += new SetValueHandler(SetImageShiftMixing);
            m_Variables["ImageShiftType"].Setter      
                                += new SetValueHandler(SetImageShiftType);
            m_Variables["ImageProtect"].Setter
                                += new SetValueHandler(SetImageProtect);

            m_Variables[NameStrings.HWAccListSweepConfig].Setter
                                += new SetValueHandler(SetHWAccListSweepConfig);

            m_Variables[NameStrings.RfBurstTriggerBandwidth].Setter 
                                += new SetValueHandler(SetRfBurstTriggerBandwidth);
            m_Variables[NameStrings.RfBurstTriggerLevelType].Setter 
                                += new SetValueHandler(SetRfBurstTriggerLevelType);

            m_Variables["TriggerDelay"].Setter        
                                += new SetValueHandler(SetTriggerDelay);
            m_Variables["TriggerHoldoff"].Setter      
                                += new SetValueHandler(SetTriggerHoldoff);
            m_Variables["TriggerHoldoffMode"].Setter  
                                += new SetValueHandler(SetTriggerHoldoffMode);
            m_Variables["TriggerHoldoffType"].Setter  
                                += new SetValueHandler(SetTriggerHoldoffType);
            m_Variables["TriggerLevel"].Setter        
                                += new SetValueHandler(SetTriggerLevel);
            m_Variables["TriggerSlope"].Setter        
                                += new SetValueHandler(SetTriggerSlope);
            m_Variables["TriggerSource"].Setter       
                                += new SetValueHandler(SetTriggerSource);
            m_Variables["ZeroSpanTrigDelayCompensation"].Setter
                                += new SetValueHandler(SetZeroSpanTrigDelayCompensation);
            m_Variables["FrameTrigOffsetOnce"].Setter        
                                += new SetValueHandler(SetFrameTrigOffsetOnce);
            m_Variables[NameStrings.DataSourceLocation].Setter
                                += new SetValueHandler(SetDataSourceLocation);
            m_Variables[NameStrings.DataSourceLocationType].Setter
                                += new SetValueHandler(SetDataSourceLocationType);
            m_Variables[NameStrings.DataSourceSimulationType].Setter
                                += new SetValueHandler(SetDataSourceSimulationType);

        }

        #endregion

        #region MacEngineBase
        /// <summary>
        /// Do one-time resource locking
        /// </summary>
        public override void PrepareResources()
        {
        }

        /// <summary>
        /// Release one-time locked resources
        /// </summary>
        public override void ReleaseResources()
        {
        }

        /// <summary>
        /// Cleanup the enabled state to allow inactive tasks to do cleanup
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // Disabling aborts any running sweep and drops the trace buffer and Data, so the
                // next completion allocates a fresh buffer.
                base.Enabled = value;
                if (Enabled == false)
                {
                    m_Inputs.Abort();
                    m_traceBuffer = null;
                    Data = null;
                }
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="handler"></param>
        public override void Initialize(IMac handler)
        {
        }

        /// <summary>
        /// Setup
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", Diagnostics.TraceCategories.SweepAcqHandler);

            // Get the system states of the IO if requested
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.CopySystemState)
            {
                m_IoSettings.CopySystemParameterValues();
            }

            // See if any IO parameters have been manually set and apply them
            if (m_IoSettings.Dirty)
            {
                // Applied only when dirty, unlike PreviewSettings, which always applies. The
                // resource lock and other IO routing reach the request only here or in
                // PreviewSettings.
                ApplySAInputOutputSettings();
            }

            // To ensure HWAccListSweepConfig gets used
            bool isListSweep = false;
            // A list sweep means a non-null, non-empty list config. Null is what the reset setter
            // stores.
            if (HWAccListSweepConfig != null && HWAccListSweepConfig.Length > 0)
                isListSweep = true;

            if (AmpcorHandler != null)
            {
                for (int i = 0; i < AmpcorHandler.Length; i++)
                {
                    if (AmpcorHandler[i].On)
                    {
                        // For a list sweep, the correction is built at the first list entry's
                        // frequency with zero span; otherwise at the current center and span. Each
                        // active set is rebuilt on every Setup with the current DataAmount as its
                        // point count.
                        AmpcorHandler[i].CenterFreq = !isListSweep ?  CenterFrequency : HWAccListSweepConfig[0].Frequency;
                        AmpcorHandler[i].Span = !isListSweep ? Span : 0.0;
                        AmpcorHandler[i].NumPoints = DataAmount;
                        AmpcorHandler[i].BuildFromXY();
                    }
                }
            }

            if (MPAdapterAmpcorHandler != null)
            {
                for (int i = 0; i < MPAdapterAmpcorHandler.Length; i++)
                {
                    if (MPAdapterAmpcorHandler[i].On)
                    {
                        // MP adapter corrections always use the center and span, even during a
                        // list sweep.
                        MPAdapterAmpcorHandler[i].CenterFreq = CenterFrequency;
                        MPAdapterAmpcorHandler[i].Span = Span;
                        MPAdapterAmpcorHandler[i].NumPoints = DataAmount;
                        MPAdapterAmpcorHandler[i].BuildFromXY();
                    }
                }
            }

            // Clearing the abort flag lets OnAcqCompleted publish the next sweep's results. While
            // the flag stays set, completions are ignored.
            m_Aborted = false;
        }

        /// <summary>
        /// Runs the request's settings preview without sweeping. It applies the IO settings
        /// unconditionally, asks the request to preview, and copies the possibly adjusted IO values
        /// back into m_IoSettings. It then stores the predicted results and any physics errors.
        /// Unlike Execute, it does not enforce the service LO mode.
        /// </summary>
        public void PreviewSettings()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PreviewSettings", Diagnostics.TraceCategories.SweepAcqHandler);

            // make sure we are clear to preview
            AssertUtil.DebugAssert("SweepAcqHandler.PreviewSettings()",
                m_Inputs != null,
                "m_Inputs is null");

            // Get the system states of the IO if requested
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.CopySystemState)
            {
                m_IoSettings.CopySystemParameterValues();
            }

            // Apply the SA setting
            ApplySAInputOutputSettings();

            // Preview the PAL settings
            Agilent.SAPhysics.SweptBuckets.CompleteEventArgs outputs =
                    m_Inputs.PreviewSettings();

            // perform IO manual adjustments
            VerifySAInputOutputSettings();

            this.ActualSweepTime = outputs.ActualSweepTime;
            this.SelectedAutorangeMode = outputs.SelectedAutorangeMode;
            this.SelectedDitherState = outputs.SelectedDitherState;
            this.MaximumSweepRateInHzPerSec = outputs.MaximumSweepRateInHzPerSec;

            // Cleared after the preview call, so only this preview's messages remain.
            ErrorsAndWarnings.Clear();

            // update the errors and warnings, if they are present
            if (outputs.ResultInformation.Length > 0)
            {
                Diagnostics.ReportPhysicsErrors(outputs.ResultInformation,
                      "SweepAcqHandler.PreviewSettings", ErrorsAndWarnings);
            }
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", Diagnostics.TraceCategories.SweepAcqHandler);

            // This marks the segment start the current thread. This pair will log all the physics acquire
            ScpiDiagLogger.SegmentStart(this, Diagnostics.TraceCategories.Execute, null, "SweepAcqHandler.Execute-In");

            // Both tables are cleared before the sweep starts. OnAcqCompleted relies on StatusBits
            // being empty when it adds the ADC over-range entry.
            ErrorsAndWarnings.Clear();
            StatusBits.Clear();

            // Rewrites the request's LO mode right before processing, so a non-Normal service LO
            // mode overrides whatever SetLOMode chose.
            ApplySAInputOutputEnforceSettings();

            // if the notifier is going to record notify it
            if (m_instEventNotifier.IsRecording)
            {
                // When recording, every non-null request parameter is captured by reflection as a
                // name-to-string map and sent as the BEGIN record. OnAcqCompleted sends the
                // matching END record.
                Dictionary<string, object> summpary = new Dictionary<string, object>();
                PropertyInfo[] pi = this.m_Inputs.PhysicsParameters.GetType().GetProperties();
                foreach (PropertyInfo info in pi)
                {
                    object val = info.GetValue(this.m_Inputs.PhysicsParameters, null);
                    if (val != null)
                    {
                        summpary[info.Name] = val.ToString();
                    }
                }
                m_instEventNotifier.SendPhysicsInformation(
                    Diagnostics.TraceCategories.SweepAcqHandler, 
                    summpary,
                    PhysicsState.BEGIN,
                    null, null);
            }

            // In playback the notifier stands in for the physics server. A fresh ID is stored
            // before the request goes to the notifier, so the completion callback can match the
            // reply. m_isPlayback is volatile because that callback reads it.
            if (this.m_instEventNotifier.IsPlayback)
            {
                // trigger an exectution of the physics server for playback
                m_isPlayback = true;
                m_playbackRequestId = Guid.NewGuid();
                this.m_instEventNotifier.PhysicsProcessRequest(this.m_playbackRequestId);
            }
            else
            {
                // Clearing the flag makes the notifier callback ignore any late playback reply.
                m_isPlayback = false;

                // trigger a normal execution of the physics server
                m_Inputs.Process();
            }
        }

        /// <summary>
        /// Perform physics server abort.  Called when a MEB abort is received by
        /// the measurement
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", Diagnostics.TraceCategories.SweepAcqHandler);

            // Base handling runs first, then the request is aborted and listeners are notified.
            // OnAcqCompleted drops completions while m_Aborted is set.
            base.AbortTask();

            m_Inputs.Abort();

            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Implementation of the IDisposable interface
        /// </summary>
        /// <param name="disposing">true if called from Dispose and
        /// false it called from the finalizer</param>
        protected override void Dispose(bool disposing)
        {
            // Repeat calls return immediately, so the handlers are removed and the request is
            // disposed at most once.
            if (m_disposed)
            {
                return;
            }

            // clean up managed resources
            if (disposing)
            {
                // Removes the same wrapped handlers that GetPhysicsInterface added, then disposes
                // the request.
                if (m_Inputs != null)
                {
                    m_Inputs.Complete -= m_CompleteEventHandler;
                    m_Inputs.AbortComplete -= m_AbortCompleteEventHandler;
                    m_Inputs.NewData -= m_NewDataEventHandler;
                    m_Inputs.Trigger -= m_TriggerEventHandler;
                    m_Inputs.Dispose();
                }

                if (m_instEventNotifier != null)
                {
                    m_instEventNotifier.SendPhysicsComplete -= m_instEventNotifier_SendPhysicsCompleteEventHandler;
                }
            }

            // we can't dispose of a cross-appdomain proxy,
            // but we can get rid of the reference
            m_Inputs = null;

            // The reference is dropped on the finalizer path too, where the request's events are
            // not unsubscribed.
            base.Dispose(disposing);

            m_disposed = true;
        }

        /// <summary>
        ///  Called when the Physics Server indicates new data is available.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="output"></param>
        private void OnNewdataAcquisited(
            object sender,
            object output)
        {
            // Forwards the physics new-data notification as this handler's Newdata event with no
            // payload. Trace data is copied only at completion.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnNewdataAcquisited", Diagnostics.TraceCategories.SweepAcqHandler);

            // fire an event to indicate new data
            EventHelper.SafeInvokeEvent(this.Newdata, this, null);
        }

        /// <summary>
        /// Called when the Physics Server indicates an abort completion.
        /// </summary>
        /// <param name="sender">Who called the event</param>
        /// <param name="output">The data payload from the physics server</param>
        private void OnAbortCompleted(
            object sender,
            object output)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAbortCompleted", Diagnostics.TraceCategories.SweepAcqHandler);

            // Closes the diagnostic segment opened in Execute, marked as aborted.
            ScpiDiagLogger.SegmentStop(this, Diagnostics.TraceCategories.Execute, "Aborted", "SweepAcqHandler.AcqComplete");

            PhysicsResultEventArgs physResult = (PhysicsResultEventArgs)output;
            // Only the first result entry's number is checked; any other number is traced as a
            // failed abort and nothing more is done. The cast requires a PhysicsResultEventArgs
            // with at least one entry, or it throws.
            if (physResult.ResultInformation[0].Number != 100)
            {
                Trace.WriteLine("Failed to Aborting Physics", ToString());
            }
        }

        /// <summary>
        /// Called when the PhysicsServer has completed an acquisition.
        /// </summary>
        /// <param name="sender">Who called the event</param>
        /// <param name="output">The data payload from the physics server</param>
        private void OnAcqCompleted(
            object sender,
            object output)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqCompleted", Diagnostics.TraceCategories.SweepAcqHandler);

            // Early out if the call is being ignored as aborted
            if (m_Aborted)
            {
                // Completions after an abort are dropped before any result or Data is touched.
                return;
            }

            Agilent.SAPhysics.SweptBuckets.CompleteEventArgs outputs =
                (Agilent.SAPhysics.SweptBuckets.CompleteEventArgs)output;

            // When recording, the outputs are captured twice: as a name-to-string summary by
            // reflection, and as a BinaryFormatter blob of the whole object. Both are sent with a
            // copy of the raw trace as the END record.
            if (m_instEventNotifier.IsRecording)
            {
                // encode the inframe data
                Dictionary<string, object> summary = new Dictionary<string, object>();

                PropertyInfo[] pi = outputs.GetType().GetProperties();
                foreach (PropertyInfo info in pi)
                {
                    object val = info.GetValue(outputs, null);
                    if (val != null)
                    {
                        summary.Add(info.Name, info.GetValue(outputs, null).ToString());
                    }
                }

                using (MemoryStream outFrameStream = new MemoryStream())
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(outFrameStream, outputs);

                    // The trace buffer only grows. It is reallocated when missing or shorter than
                    // the new data and otherwise reused, so its tail can hold points from an
                    // earlier, longer sweep.
                    if (m_traceBuffer == null || m_traceBuffer.Length < outputs.Data1.Length)
                    {
                        m_traceBuffer = new double[outputs.Data1.Length];
                    }

                    outputs.Data1.CopyTo(m_traceBuffer, 0);

                    m_instEventNotifier.SendPhysicsInformation(
                        Diagnostics.TraceCategories.SweepAcqHandler,
                        summary,
                        PhysicsState.END,
                        outFrameStream.ToArray(),
                        m_traceBuffer);
                }
            }

            this.ActualSweepTime = outputs.ActualSweepTime;
            // The raw data length gives the count of meaningful points in the reused buffer.
            this.NumValidBuckets = outputs.Data1.Length;
            this.SelectedAutorangeMode = outputs.SelectedAutorangeMode;
            this.SelectedDitherState = outputs.SelectedDitherState;
            this.MaximumSweepRateInHzPerSec = outputs.MaximumSweepRateInHzPerSec;
            this.TriggerTime = outputs.TriggerTime;

            // With a non-zero adjustment, Utilities.TraceAdjustment writes the adjusted points
            // into m_traceBuffer by ref. The adjustment passes through float and back to double,
            // so 0.1 arrives as 0.100000001490116.
            if (this.AmplitudeAdjustment != 0.0)
            {
                // Have to adjust the amplitude, so do that
                Utilities.TraceAdjustment(outputs.Data1, outputs.Data1.Length, ref m_traceBuffer, (double)(float)this.AmplitudeAdjustment);
            }
            else
            {
                // Without adjustment, the raw points are copied in. A 401-point sweep after a
                // 1001-point one fills the first 401 entries and leaves the other 600 as they
                // were.
                if (m_traceBuffer == null || m_traceBuffer.Length < this.NumValidBuckets)
                {
                    m_traceBuffer = new double[this.NumValidBuckets];
                }

                outputs.Data1.CopyTo(m_traceBuffer, 0);
            }

            // Ampcore correct
            if (AmpcorHandler != null && !m_IoSettings.UseMPAdapter)
            {
                for (int i = 0; i < AmpcorHandler.Length; i++)
                {
                    if (AmpcorHandler[i].On && AmpcorHandler[i].Spectrum != null)
                    {
                        for (int j = 0; j < AmpcorHandler[i].Spectrum.Y.Length; j++)
                        {
                            m_traceBuffer[j] += AmpcorHandler[i].Spectrum.Y[j];
                        }
                    }
                }
            }
            else if (MPAdapterAmpcorHandler != null && m_IoSettings.UseMPAdapter)
            {
                for (int i = 0; i < MPAdapterAmpcorHandler.Length; i++)
                {
                    if (MPAdapterAmpcorHandler[i].On && MPAdapterAmpcorHandler[i].Spectrum != null)
                    {
                        for (int j = 0; j < MPAdapterAmpcorHandler[i].Spectrum.Y.Length; j++)
                        {
                            m_traceBuffer[j] += MPAdapterAmpcorHandler[i].Spectrum.Y[j];
                        }
                    }                    
                }
            }

            // Data is set to the buffer itself, not a copy, so later sweeps are written into the
            // same array that listeners hold.
            Data = m_traceBuffer;

            ScpiDiagLogger.SegmentStop(this, Diagnostics.TraceCategories.Execute, null, "SweepAcqHandler.AcqComplete");

            // If not aborted, invoke the event
            if (m_Aborted == false)
            {
                // m_Aborted is read again here. An abort set while the trace was being processed
                // suppresses error reporting and the completion event, although Data has already
                // been updated.
                if (outputs.ADCOverRange)
                {
                    // The overload warning is added only if its key is absent. The status entry is
                    // added with Hashtable.Add, which depends on Execute having cleared
                    // StatusBits.
                    if (!ErrorsAndWarnings.ContainsKey((int)ErrorMessage.E1084))
                    {
                        ErrorsAndWarnings[(int)ErrorMessage.E1084] = "OverLoad ADC";
                    }

                    StatusBits.Add(StatusQuestionableIntegrity.ADCOverRange, "ADC Over Range");
                }

                // update the errors and warnings, if they are present
                if (outputs.ResultInformation.Length > 0)
                {
                    Diagnostics.ReportPhysicsErrors(outputs.ResultInformation,
                        "SweepAcqHandler.OnAcqCompleted", ErrorsAndWarnings);
                }

                // Raised last, after Data, the results and the errors are all in place.
                SafeInvokeCompletedEvent(this, EventArgs.Empty);

            }
        }

        /// <summary>
        /// Turns a matching playback reply into an ordinary completion. The result table becomes
        /// completion args, the notifier's current raw trace goes into them, and OnAcqCompleted
        /// runs as if the physics server had finished.
        /// </summary>
        private void OnInstEventNotifier_SendPhysicsComplete(object sender, PhysicsCompleteEventArgs e)
        {
            // only care about playback events
            // and only care about our physics messages
            if (!m_isPlayback || m_playbackRequestId != e.ID)
            {
                return;
            }

            // we have our physics event args
            CompleteEventArgs args = m_instEventNotifier.CreatePhysicsCompleteArgs<CompleteEventArgs>(e.ResultArgsTable);
            // Cloned so these args own their trace rather than sharing the notifier's array.
            args.SetData1((double[]) m_instEventNotifier.CurrentRawData1.Clone());

            // take the completion event
            this.OnAcqCompleted(null, args);

        }

        /// <summary>
        /// Called when the the Sweep Trigger physics server event occurrs.
        /// </summary>
        /// <param name="sender">Who called the event</param>
        /// <param name="msvc">Passed through arguments</param>
        private void OnTriggered(object sender,
                                 EventArgs msvc)
        {
            // Relays the physics trigger as this handler's triggered event, without data.
            SafeInvokeTriggeredEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by Execute just before processing. A Normal service LO mode sends the stored
        /// LOMode; any other service mode is sent in its place.
        /// </summary>
        protected void ApplySAInputOutputEnforceSettings()
        {
            if (m_IoSettings.ServiceLoMode == ServiceLoModeType.Normal)
            {
                this.m_Inputs.LOMode = MacEnumConverter.ToPhysicsEnum(LOMode);
            }
            else
            {
                this.m_Inputs.LOMode = MacEnumConverter.ToPhysicsEnum(m_IoSettings.ServiceLoMode);
            }
        }
        #region ISAInputOutput
        /// <summary>
        /// Set/Get Input/Output copy from system on setup type
        /// </summary>
        public CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get
            {
                return m_CopyFromSystemOnSetup;
            }
            set
            {
                // CopySystemOnAbort is stored as CopySystemState. Setup and PreviewSettings then
                // copy system values on every run, and reading back never returns
                // CopySystemOnAbort.
                m_CopyFromSystemOnSetup =
                    value == CopyFromSystemOnSetupType.CopySystemOnAbort ?
                        CopyFromSystemOnSetupType.CopySystemState :
                        value;
            }
        }

        /// <summary>
        /// Apply the IO properties to the Physics module
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            // SameAsCurrentSystem is called only under verbose tracing, before the values are
            // pushed.
            if (m_IoSettings.TraceSwitch.TraceVerbose)
            {
                m_IoSettings.SameAsCurrentSystem();
            }

            // Pushes every IO routing value from m_IoSettings into the request, including the
            // resource handle resolved from the stored lock GUID.
            this.m_Inputs.AnalogOutType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.ResolvedAnalogOut);
            this.m_Inputs.ArbIFOutFreq = m_IoSettings.AuxIFFreq;
            this.m_Inputs.AuxIFOutType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.AuxIFOut);
            this.m_Inputs.DCCoupled = m_IoSettings.DCCoupled;
            this.m_Inputs.ExternalReferenceFrequency = m_IoSettings.ExternalReferenceFrequency;
            this.m_Inputs.ExternalReferenceLockBWType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.ExternalReferenceFreqLockBW);
            this.m_Inputs.FrequencyReferenceSource = MacEnumConverter.ToPhysicsEnum(m_IoSettings.FrequencyReferenceSource);
            this.m_Inputs.SignalInput = MacEnumConverter.ToPhysicsEnum(m_IoSettings.RFSignalInput, m_IoSettings.RFInputPort);
            this.m_Inputs.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);
            this.m_Inputs.Trigger1Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1Out);
            this.m_Inputs.Trigger1OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1OutPolarity);
            this.m_Inputs.Trigger2Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2Out);
            this.m_Inputs.Trigger2OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2OutPolarity); ;
            this.m_Inputs.UseRFPreselector = m_IoSettings.UseRFPreselector;
            this.m_Inputs.MixerSetup = m_IoSettings.MixerSetup;
            // Always writes false, overriding any value SetImageShiftMixing sent earlier, each
            // time these settings are applied.
            this.m_Inputs.ImageShiftMixing = false;

            // The same UseMPAdapter flag also decides which correction family OnAcqCompleted
            // applies.
            this.m_Inputs.UseExternalSwitchBox = m_IoSettings.UseMPAdapter;
            this.m_Inputs.ExternalRxInSwitch = MacEnumConverter.ToPhysicsEnum(m_IoSettings.MPAdapterInputPort);
            this.m_Inputs.ExternalRxPreampOn = m_IoSettings.MPAdapterPreamp;

            this.m_Inputs.IOBCustomOutput = m_IoSettings.IobCustomOutput;
         
            // With Dirty cleared, Setup skips reapplying until an IO value is marked changed
            // again.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Reverse of ApplySAInputOutputSettings, used after a preview. It copies what the request
        /// now holds back into m_IoSettings, so adjustments made during the preview become visible.
        /// The resource handle and image shift are not copied back.
        /// </summary>
        private void VerifySAInputOutputSettings()
        {
            // For preview usage with some modes they may need to be adjusted
            if (m_IoSettings.AnalogOutConflict == false && m_IoSettings.AnalogOut != AnalogOutMode.PhaseNoise)
            {
                // Analog out is copied back only when there is no analog-out conflict and the mode
                // is not PhaseNoise. Otherwise the stored setting keeps the value it had.
                m_IoSettings.AnalogOut = MacEnumConverter.ToSystemEnum(this.m_Inputs.AnalogOutType);
            }

            m_IoSettings.AuxIFFreq = this.m_Inputs.ArbIFOutFreq;
            m_IoSettings.AuxIFOut = MacEnumConverter.ToSystemEnum(this.m_Inputs.AuxIFOutType);
            m_IoSettings.DCCoupled = this.m_Inputs.DCCoupled;
            m_IoSettings.ExternalReferenceFrequency = this.m_Inputs.ExternalReferenceFrequency;
            m_IoSettings.ExternalReferenceFreqLockBW = MacEnumConverter.ToSystemEnum(this.m_Inputs.ExternalReferenceLockBWType);
            m_IoSettings.FrequencyReferenceSource = MacEnumConverter.ToSystemEnum(this.m_Inputs.FrequencyReferenceSource);
            m_IoSettings.RFSignalInput = MacEnumConverter.ToSystemEnum(this.m_Inputs.SignalInput);
            m_IoSettings.Trigger1Out = MacEnumConverter.ToSystemEnum(this.m_Inputs.Trigger1Output);
            m_IoSettings.Trigger1OutPolarity = MacEnumConverter.ToSystemEnum(this.m_Inputs.Trigger1OutputPolarity);
            m_IoSettings.Trigger2Out = MacEnumConverter.ToSystemEnum(this.m_Inputs.Trigger2Output);
            m_IoSettings.Trigger2OutPolarity = MacEnumConverter.ToSystemEnum(this.m_Inputs.Trigger2OutputPolarity);
            m_IoSettings.UseRFPreselector = this.m_Inputs.UseRFPreselector;
            m_IoSettings.MixerSetup = this.m_Inputs.MixerSetup;

            m_IoSettings.UseMPAdapter = this.m_Inputs.UseExternalSwitchBox;
            m_IoSettings.MPAdapterInputPort = MacEnumConverter.ToSystemEnum(this.m_Inputs.ExternalRxInSwitch);
            m_IoSettings.MPAdapterPreamp = this.m_Inputs.ExternalRxPreampOn;

            m_IoSettings.IobCustomOutput = this.m_Inputs.IOBCustomOutput;

        }

        /// <summary>
        /// Get the SAInputOutputProperties
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get
            {
                return m_IoSettings;
            }
        }
        #endregion

    }
}
