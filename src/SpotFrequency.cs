/*
 * Runs a spot-frequency measurement that reports a single noise figure, SSB, for one offset from a
 * carrier; it does this by driving three child engines: a carrier power search, a carrier tracker
 * and a swept acquisition handler. Initialize builds the children, couples their data-source
 * variables and sets up shared I/O settings. SetupTask can auto-tune the centre frequency, then
 * runs the tracker to pick LO switching and attenuation. ExecuteTask tunes the acquisition handler
 * to CenterFrequency + SpotOffset and starts it. The handler's Completed event signals
 * ProcessResult on the engine thread, which turns the trace into SSB relative to CarrierPower.
 * Every parameter lives in m_Variables under a string key, and the properties cast those stored
 * values.
 */
using System;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;

    using Agilent.SA.GPSA;
    using Agilent.SA.MAC.PhysicsEnums;
    using Agilent.SA.Utils;

    /// <summary>
    /// The attribute registers the class as a measurement engine under the given display text and
    /// category.
    /// </summary>
    [MacEngine("Spot Frequency Measurement Class", "Measurement")]
    public class SpotFrequency : MacMeasBase, ISAInputOutput
    {
        #region Constant
        /// <summary>
        /// SpotOffset threshold for the acquisition handler's LowNoiseTuning. Offsets below 600 kHz
        /// turn it On and offsets at or above it turn it Off.
        /// </summary>
        const double YTF_BFC_SWITCHING_FREQ = 600e3;
        /// <summary>
        /// Used only while AutoTune is set. If CenterFrequency + SpotOffset is above 3.6 GHz,
        /// electronic attenuation on the tracker is disabled.
        /// </summary>
        const double BAND_ZERO_LIMIT = 3600e6;
        /// <summary>
        /// Offsets below this 1 MHz value use the tracker's FFT attenuation values, and offsets at
        /// or above it use the sweep values. SetLoMode also uses it to choose the SLN LO mode.
        /// </summary>
        const double FFT_SWEEP_BOUNDARY = 1e6;
        #endregion

        /// <summary>
        /// Monitor object shared by SetupTask, AbortTask, ExecuteTask and
        /// OnCarrierPowerSearchEngineCompleted. It pairs Monitor.Wait with Monitor.Pulse and
        /// serialises abort against starting the sweep.
        /// </summary>
        private object m_lockObj = new object();

        /// <summary>
        /// Either created by Initialize or supplied by its caller. Its Completed event drives
        /// ProcessResult through OnSweepAcqCompleted.
        /// </summary>
        private SASweepAcqHandler m_sweepAcqHandler;
        /// <summary>
        /// The delegate instance is kept so Dispose can detach exactly the same handler that
        /// Initialize attached.
        /// </summary>
        private EventHandler m_sweepAcqHandlerCompletedEventHandler;
        /// <summary>
        /// Runs only when AutoTune is set. SetupTask blocks on m_lockObj until this engine's
        /// Completed event pulses it or 10 s pass.
        /// </summary>
        private CarrierSearchEngine m_carrierPowerSearchEngine;
        /// <summary>
        /// The stored delegate lets Dispose unsubscribe the same instance before disposing the
        /// engine.
        /// </summary>
        private EventHandler m_carrierPowerSearchEngineCompletedEventHandler;
        /// <summary>
        /// Called synchronously through ExecuteCarrierTrackingEngine. Its attenuation, carrier
        /// power, carrier-found flag and delta frequency feed both the acquisition settings and the
        /// SSB calculation.
        /// </summary>
        private CarrierTrackingEngine m_carrierTrackingEngine;

        /// <summary>
        /// Backing value for CopyFromSystemOnSetup. SetPhysicsIOParams copies system parameters
        /// only when this is None.
        /// </summary>
        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;
        /// <summary>
        /// Created in the constructor with the "SpotFreq" prefix over m_Variables. Initialize adds
        /// all three child engines' I/O settings to its replicate list, so applying settings pushes
        /// them to every child.
        /// </summary>
        protected SAInputOutputProperties m_ioSettings;
        /// <summary>
        /// Guards Dispose so that a second call returns at once instead of unsubscribing and
        /// disposing the children again.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Selects how attenuation is chosen and corrected. PhaseNoise re-tracks the carrier on
        /// every execute. DANLAtten forces zero electronic and maximum mechanical attenuation, then
        /// corrects for the difference in ProcessResult. DANLRemoval uses the tracked attenuation
        /// without re-tracking in ExecuteTask.
        /// </summary>
        public enum MeasType
        {
            PhaseNoise = 0,
            DANLAtten = 1,
            DANLRemoval = 2,
        }

        /// <summary>
        /// Registers ProcessResult on the engine thread under the event name "ProcessResult", which
        /// OnSweepAcqCompleted later signals. The I/O settings object is bound to the same
        /// m_Variables store that ConstructVariables fills.
        /// </summary>
        public SpotFrequency()
        {
            m_Thread.AddMethod("ProcessResult", new EngineThread.EventDelegate(ProcessResult));
			m_ioSettings = new SAInputOutputProperties(m_Variables, "SpotFreq");
        }

        /// <summary>
        /// Each key's initial value fixes its boxed type, and the property getters unbox to exactly
        /// that type. Doubles are therefore written as 0d or 2d, because an int literal would make
        /// the (double) cast throw InvalidCastException.
        /// </summary>
        protected override void ConstructVariables()
        {
            // GetAmpcorValue sums across this handler's entries, and ExecuteCarrierTrackingEngine
            // reads it when the multiport adapter is not in use.
            m_Variables.Add("AmpcorHandler", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            // Used in place of AmpcorHandler by ExecuteCarrierTrackingEngine when
            // m_ioSettings.UseMPAdapter is true.
            m_Variables.Add("MPAdapterAmpcorHandler", new MPAdapterAmpcorHandler(16));

            // While AutoTune is set, ExecuteCarrierTrackingEngine overrides this with
            // MAttenAndEAtten regardless of the stored value.
            m_Variables.Add("AttenAdjustMethod", CarrierTrackingEngine.AdjustMethod.MAttenAndEAtten);
            m_Variables.Add("AutoTune", false);
            m_Variables.Add("CenterFrequency", 1e9);
            m_Variables.Add("SpotOffset", 0d);
            m_Variables.Add("ResolutionBW", 0d);
            m_Variables.Add("Vbw", 0d);
            m_Variables.Add("VbwRbwRatio", 0d);
            m_Variables.Add("SweepTime", 0d);
            m_Variables.Add("SweepTimeAuto", true);
            m_Variables.Add("CarrierPower", 0d);
            m_Variables.Add("CarrierTracking", false);
            m_Variables.Add("DeltaFrequencyTrace", 0d);
            // Defaults to the FFT_SWEEP_BOUNDARY value. The FFT/sweep decisions in this class
            // compare SpotOffset against the constant itself.
            m_Variables.Add("MaxOffsetForFFTs", FFT_SWEEP_BOUNDARY);
            m_Variables.Add("AttenAuto", true);
            m_Variables.Add("ElecAttenuation", 0d);
            m_Variables.Add("MechAttenuation", 0d);
            // Passed to the search engine, the tracker and the acquisition handler as their second
            // input attenuation.
            m_Variables.Add("SecondInputAttenuation", 20d);
            m_Variables.Add("ElecAttenEnable", true);
            // The property reads this through SafeGetValue. Children receive it only when
            // HwCapabilityTable reports RFInputPowerRangingExists.
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange());
            m_Variables.Add("SearchSpan", 0d);
            m_Variables.Add("SearchAccuracy", CarrierTrackingEngine.Accuracy.Med);
            m_Variables.Add("MechAttenStepSize", 2d);
            m_Variables.Add("MeasurementType", MeasType.PhaseNoise);
            // Guid.Empty is the default lock token. The value is forwarded unchanged to the
            // tracker and the acquisition handler.
            m_Variables.Add("ResourceLock", Guid.Empty);
            m_Variables.Add("ReferenceLevel", 0d);
            m_Variables.Add("ScalePerDiv", 10d);

            // The key contains a space, and NameStrings.NoiseCorrections matches it exactly.
            m_Variables.Add("Noise Corrections", false);
            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("LowBandSwitchBypass", false);
            m_Variables.Add("AutoDetectLOSwitchingFreq", true);

            m_Variables.Add("HWStartFrequency", 0d);
            m_Variables.Add("HWStopFrequency", 0d);
            // Forwarded to the tracker as the threshold it uses to decide CarrierFound.
            m_Variables.Add("MinCarrierPower", -50d);
            m_Variables.Add("CarrierFound", false);

            // Physics Parameters
            m_Variables.Add("PreAmpMode", PreAmpMode.Off);
            m_Variables.Add("PreSelectorOffset", 0d);
            m_Variables.Add("AutoTriggerTime", 0d);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("TriggerDelay", 0d);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerHoldoff", 0d);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("TriggerSlope", TriggerSlope.Positive);
            m_Variables.Add("TriggerSource", TriggerSource.Free);
            m_Variables.Add("TriggerLevel", 0d);
            m_Variables.Add("FrameTriggerPeriod", 0d);
            m_Variables.Add("FrameTrigOffsetOnce", 0d);
            m_Variables.Add("FrameTriggerSync", PeriodTrigSyncSource.None);

            m_Variables.Add("Multiport Adapter Used", false);
            m_Variables.Add("DataSourceSimulationType", SimulationType.Normal);
            m_Variables.Add("DataSourceLocation", "PSA3");
            m_Variables.Add("DataSourceLocationType", LocationType.Simulation);
            m_Variables.Add("PhysicsServerLocation", "localhost");
            m_Variables.Add("SSB", 0d);
            // Cleared and refilled on each setup and tracking run from the children's StatusBits,
            // with child keys overwriting any existing entries.
            m_Variables.Add("StatusBits", new Hashtable());
            m_Variables.Add("AmplitudeAdjustment", 0d);
            // Starts empty but must be filled before SetupTask runs. SetupTask, ExecuteTask,
            // SetLoMode and ProcessResult read HwRecommendedLoMode, HwLoModeSwitchFrequency,
            // HwMaxMechAtten and HwGaussianRbwNoiseTable by direct cast, so a missing key throws.
            m_Variables.Add("HwCapabilityTable", new Hashtable());
        }

        /// <summary>
        /// String keys shared with callers. Most match the m_Variables keys above.
        /// RFInputPowerRangingExists and the Hw-prefixed names other than HwCapabilityTable are
        /// looked up inside HwCapabilityTable instead.
        /// </summary>
        public class NameStrings
        {
            public const string AttenAdjustMethod = "AttenAdjustMethod";
            public const string AutoTune = "AutoTune";
            public const string CenterFrequency = "CenterFrequency";
            public const string ResolutionBW = "ResolutionBW";
            public const string SpotOffset = "SpotOffset";
            public const string Vbw = "Vbw";
            public const string VbwRbwRatio = "VbwRbwRatio";
            public const string SweepTime = "SweepTime";
            public const string SweepTimeAuto = "SweepTimeAuto";
            public const string CarrierPower = "CarrierPower";
            public const string CarrierTracking = "CarrierTracking";
            public const string DeltaFrequency = "DeltaFrequencyTrace";
            public const string MaxOffsetForFFTs = "MaxOffsetForFFTs";
            public const string AttenAuto = "AttenAuto";
            public const string ElecAtten = "ElecAttenuation";
            public const string MechAtten = "MechAttenuation";
            public const string SecondInputAtten = "SecondInputAttenuation";
            public const string ElecAttenEnable = "ElecAttenEnable";
            public const string RFInputPowerRange = "RFInputPowerRange";
            /// <summary>
            /// Looked up in HwCapabilityTable with SafeGet defaulting to false. When the flag is
            /// absent, RFInputPowerRange is not passed on.
            /// </summary>
            public const string RFInputPowerRangingExists = "RFInputPowerRangingExists";
            public const string SearchSpan = "SearchSpan";
            public const string SearchAccuracy = "SearchAccuracy";
            public const string MechAttenStepSize = "MechAttenStepSize";
            public const string MeasType = "MeasurementType";
            public const string ExternalReferenceFrequency = "ExternalReferenceFrequency";
            public const string FrequencyReferenceSource = "FrequencyReferenceSource";
            public const string ResourceLock = "ResourceLock";
            public const string NoiseCorrections = "Noise Corrections";
            public const string ReferenceLevel = "ReferenceLevel";
            public const string ScalePerDiv = "ScalePerDiv";

            public const string UsePreSelector = "UsePreSelector";
            public const string LowBandSwitchBypass = "LowBandSwitchBypass";
            public const string AutoDetectLOSwitchingFreq = "AutoDetectLOSwitchingFreq";

            public const string HWStartFrequency = "HWStartFrequency";
            public const string HWStopFrequnency = "HWStopFrequency";
            public const string MinCarrierPower = "MinCarrierPower";
            public const string CarrierFound = "CarrierFound";

            // Physics Parameters
            public const string PhysicsSourceLocation = "DataSourceLocation";
            public const string PhysicsLocationType = "DataSourceLocationType";
            public const string PhysicsDataSimulationType = "DataSourceSimulationType";
            public const string PhysicsServerLocation = "PhysicsServerLocation";
            public const string SSB = "SSB";
            public const string AmplitudeAdjustment = "AmplitudeAdjustment";
            /// <summary>
            /// Key for a SortedList of RBW values inside HwCapabilityTable, which
            /// GetNearestGaussianRbw searches in ascending key order.
            /// </summary>
            public const string HwGaussianRbwNoiseTable = "HwGaussianRbwNoiseTable";
            public const string HwLoModeSwitchFrequency = "HwLoModeSwitchFrequency";
            public const string HwMaxFrequency = "HwMaxFrequency";
            public const string HwMaxMechAtten = "HwMaxMechAtten";
            public const string HwRecommendedLoMode = "HwRecommendedLoMode";
            public const string HwCapabilityTable = "HwCapabilityTable";
        }

        /// <summary>
        /// Read-only: callers change the entries of the stored handler, not the handler itself.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public AmpcorHandler AmpcorHandler
        {
            get { return (AmpcorHandler)m_Variables["AmpcorHandler"].Value; }
        }

        [Category("Spot Frequency Parameters")]
        public MPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get { return (MPAdapterAmpcorHandler)m_Variables["MPAdapterAmpcorHandler"].Value; }
        }

        [Category("Spot Frequency Parameters")]
        public double AmplitudeAdjustment
        {
            get { return (double)m_Variables["AmplitudeAdjustment"].Value; }
            set { m_Variables["AmplitudeAdjustment"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public CarrierTrackingEngine.AdjustMethod AttenAdjustMethod
        {
            get { return (CarrierTrackingEngine.AdjustMethod)m_Variables["AttenAdjustMethod"].Value; }
            set { m_Variables["AttenAdjustMethod"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public bool AutoTune
        {
            get { return (bool)m_Variables["AutoTune"].Value; }
            set { m_Variables["AutoTune"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            set { m_Variables["CenterFrequency"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double ResolutionBW
        {
            get { return (double)m_Variables["ResolutionBW"].Value; }
            set
            {
                m_Variables["ResolutionBW"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public double SpotOffset
        {
            get { return (double)m_Variables["SpotOffset"].Value; }
            set { m_Variables["SpotOffset"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double Vbw
        {
            get { return (double)m_Variables["Vbw"].Value; }
            set { m_Variables["Vbw"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double VbwRbwRatio
        {
            get { return (double)m_Variables["VbwRbwRatio"].Value; }
            set { m_Variables["VbwRbwRatio"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double SweepTime
        {
            get { return (double)m_Variables["SweepTime"].Value; }
            set { m_Variables["SweepTime"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public bool SweepTimeAuto
        {
            get { return (bool)m_Variables["SweepTimeAuto"].Value; }
            set { m_Variables["SweepTimeAuto"].Value = value; }
        }

        /// <summary>
        /// Overwritten by every ExecuteCarrierTrackingEngine run with the tracker's measured
        /// carrier power. ProcessResult subtracts it from each trace point.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public double CarrierPower
        {
            get { return (double)m_Variables["CarrierPower"].Value; }
            set { m_Variables["CarrierPower"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public bool CarrierTracking
        {
            get { return (bool)m_Variables["CarrierTracking"].Value; }
            set { m_Variables["CarrierTracking"].Value = value; }
        }

        /// <summary>
        /// Stored under the key "DeltaFrequencyTrace". SetupTask resets it to 0, and ExecuteTask
        /// adds the tracker's delta to it on each PhaseNoise run while CarrierTracking is on.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public double DeltaFrequency
        {
            get { return (double)m_Variables["DeltaFrequencyTrace"].Value; }
            set { m_Variables["DeltaFrequencyTrace"].Value = value; }
        }

        /// <summary>
        /// Stored only; the offset comparisons in this class use the FFT_SWEEP_BOUNDARY constant.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public double MaxOffsetForFFTs
        {
            get { return (double)m_Variables["MaxOffsetForFFTs"].Value; }
            set { m_Variables["MaxOffsetForFFTs"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double ElecAtten
        {
            get { return (double)m_Variables["ElecAttenuation"].Value; }
            set { m_Variables["ElecAttenuation"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double MechAtten
        {
            get { return (double)m_Variables["MechAttenuation"].Value; }
            set { m_Variables["MechAttenuation"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double SecondInputAtten
        {
            get { return (double)m_Variables["SecondInputAttenuation"].Value; }
            set { m_Variables["SecondInputAttenuation"].Value = value; }
        }

        /// <summary>
        /// Set from the tracker after each tracking run. In PhaseNoise mode a false value ends
        /// ExecuteTask early with no sweep.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public bool CarrierFound
        {
            get { return (bool)m_Variables["CarrierFound"].Value; }
            set { m_Variables["CarrierFound"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public bool ElecAttenEnable
        {
            get { return (bool)m_Variables["ElecAttenEnable"].Value; }
            set { m_Variables["ElecAttenEnable"].Value = value; }
        }

        /// <summary>
        /// Unlike the other getters, this uses SafeGetValue rather than a direct cast of the stored
        /// value.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public IRFInputPowerRange RFInputPowerRange
        {
            get { return m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); }
            set { m_Variables["RFInputPowerRange"].Value = value; }
        }

        /// <summary>
        /// Read by SetupTask, ExecuteTask and ProcessResult, so changing it between setup and
        /// execute mixes attenuation choices from different modes.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public MeasType MeasurementType
        {
            get { return (MeasType)m_Variables["MeasurementType"].Value; }
            set { m_Variables["MeasurementType"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public CarrierTrackingEngine.Accuracy SearchAccuracy
        {
            get { return (CarrierTrackingEngine.Accuracy)m_Variables["SearchAccuracy"].Value; }
            set { m_Variables["SearchAccuracy"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double MechAttenStepSize
        {
            get { return (double)m_Variables["MechAttenStepSize"].Value; }
            set { m_Variables["MechAttenStepSize"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double SearchSpan
        {
            get { return (double)m_Variables["SearchSpan"].Value; }
            set { m_Variables["SearchSpan"].Value = value; }
        }

        /// <summary>
        /// Forwarded to both the tracker and the acquisition handler.
        /// </summary>
        [Category("Log Plot Parameters")]
        public Guid ResourceLock
        {
            get { return (Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double TriggerDelay
        {
            get { return (double)m_Variables["TriggerDelay"].Value; }
            set
            {
                m_Variables["TriggerDelay"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public bool TriggerDelayState
        {
            get { return (bool)m_Variables["TriggerDelayState"].Value; }
            set { m_Variables["TriggerDelayState"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double TriggerHoldoff
        {
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set
            {
                m_Variables["TriggerHoldoff"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public bool TriggerHoldoffMode
        {
            get { return (bool)m_Variables["TriggerHoldoffMode"].Value; }
            set { m_Variables["TriggerHoldoffMode"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public TriggerSlope TriggerSlope
        {
            get { return (TriggerSlope)m_Variables["TriggerSlope"].Value; }
            set
            {
                m_Variables["TriggerSlope"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public TriggerSource TriggerSource
        {
            get { return (TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double TriggerLevel
        {
            get { return (double)m_Variables["TriggerLevel"].Value; }
            set
            {
                m_Variables["TriggerLevel"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public double FrameTrigPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double FrameTrigOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set
            {
                m_Variables["FrameTrigOffsetOnce"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public PeriodTrigSyncSource FrameTrigSync
        {
            get { return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }

        [Category("Log Plot Parameters")]
        public bool NoiseCorrections
        {
            get { return (bool)m_Variables["Noise Corrections"].Value; }
            set { m_Variables["Noise Corrections"].Value = value; }
        }

        [Category("Log Plot Parameters")]
        public bool UsePreSelector
        {
            get { return (bool)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }

        [Category("Log Plot Parameters")]
        public bool LowBandSwitchBypass
        {
            get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
        }

        [Category("Log Plot Parameters")]
        public bool AutoDetectLOSwitchingFreq
        {
            get { return (bool)m_Variables["AutoDetectLOSwitchingFreq"].Value; }
            set { m_Variables["AutoDetectLOSwitchingFreq"].Value = value; }
        }

        /// <summary>
        /// Besides being read, the table is written by SetupTask, which stores the tracker's
        /// detected LO switching frequency under HwLoModeSwitchFrequency.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public Hashtable HwCapabilityTable
        {
            get { return (Hashtable)m_Variables["HwCapabilityTable"].Value; }
            set
            {
                m_Variables["HwCapabilityTable"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public FrequencyReferenceType FrequencyReferenceSource
        {
            get { return (FrequencyReferenceType)m_Variables["FrequencyReferenceSource"].Value; }
            set { m_Variables["FrequencyReferenceSource"].Value = value; }
        }

        [Category("Log Plot Parameters")]
        public double ReferenceLevel
        {
            get { return (double)m_Variables["ReferenceLevel"].Value; }
            set
            {
                m_Variables["ReferenceLevel"].Value = value;
            }
        }

        [Category("Log Plot Parameters")]
        public double ScalePerDiv
        {
            get { return (double)m_Variables["ScalePerDiv"].Value; }
            set { m_Variables["ScalePerDiv"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public SimulationType PhysicsSimulationType
        {
            get { return (SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public LocationType PhysicsLocationType
        {
            get { return (LocationType)m_Variables["DataSourceLocationType"].Value; }

            set
            {
                m_Variables["DataSourceLocationType"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public string PhysicsServerLocation
        {
            get { return (string)m_Variables["PhysicsServerLocation"].Value; }
            set
            {
                m_Variables["PhysicsServerLocation"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public string PhysicsSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }

            set { m_Variables["DataSourceLocation"].Value = value; }
        }

        /// <summary>
        /// Written only by ProcessResult. It holds the mean of the trace's carrier-relative,
        /// per-hertz power in dB, with each point treated as linear power.
        /// </summary>
        [Category("Spot Frequency Results")]
        public double SSB
        {
            get { return (double)m_Variables["SSB"].Value; }
            set { m_Variables["SSB"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double AutoTriggerTime
        {
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set
            {
                m_Variables["AutoTriggerTime"].Value = value;
            }
        }

        /// <summary>
        /// Stored under the key "AutoTrigger" and forwarded to the tracker as AutoTriggerState.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public bool AutoTriggerState
        {
            get { return (bool)m_Variables["AutoTrigger"].Value; }
            set { m_Variables["AutoTrigger"].Value = value; }
        }

        /// <summary>
        /// The setter replaces the stored table. SetupTask and ExecuteCarrierTrackingEngine then
        /// clear and merge into whichever table is current.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
            set { m_Variables["StatusBits"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public PreAmpMode PreAmpMode
        {
            get { return (PreAmpMode)m_Variables["PreAmpMode"].Value; }
            set
            {
                m_Variables["PreAmpMode"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public double PreSelectorOffset
        {
            get { return (double)m_Variables["PreSelectorOffset"].Value; }
            set { m_Variables["PreSelectorOffset"].Value = value; }
        }

        /// <summary>
        /// Used only while AutoTune is set, where it is handed to the carrier power search engine
        /// together with HWStopFrequency.
        /// </summary>
        [Category("Spot Frequency Parameters")]
        public double HWStartFrequency
        {
            get { return (double)m_Variables["HWStartFrequency"].Value; }
            set
            {
                m_Variables["HWStartFrequency"].Value = value;
            }
        }

        [Category("Spot Frequency Parameters")]
        public double HWStopFrequency
        {
            get { return (double)m_Variables["HWStopFrequency"].Value; }
            set { m_Variables["HWStopFrequency"].Value = value; }
        }

        [Category("Spot Frequency Parameters")]
        public double MinCarrierPower
        {
            get { return (double)m_Variables["MinCarrierPower"].Value; }
            set
            {
                m_Variables["MinCarrierPower"].Value = value;
            }
        }

        /// <summary>
        /// Detaches each child's Completed handler before disposing it, so a late completion cannot
        /// call back into this object. The fields are nulled even when disposing is false, and the
        /// disposed flag is set only after base.Dispose returns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_ioSettings != null)
                {
                    // Unhooks the child I/O settings that Initialize added, so later settings
                    // changes are no longer replicated to them.
                    m_ioSettings.RemoveAllFromReplicateList();
                }

                if (m_carrierPowerSearchEngine != null)
                {
                    m_carrierPowerSearchEngine.Completed -= m_carrierPowerSearchEngineCompletedEventHandler;
                    m_carrierPowerSearchEngine.Dispose();
                }

                if (m_carrierTrackingEngine != null)
                {
                    m_carrierTrackingEngine.Dispose();
                }

                if (m_sweepAcqHandler != null)
                {
                    m_sweepAcqHandler.Completed -= m_sweepAcqHandlerCompletedEventHandler;
                    m_sweepAcqHandler.Dispose();
                }
            }

            m_ioSettings = null;
            m_carrierPowerSearchEngine = null;
            m_carrierTrackingEngine = null;
            m_sweepAcqHandler = null;

            base.Dispose(disposing);

            m_disposed = true;
        }

        /// <summary>
        /// Order matters here. ConstructRelations and SetupDefaultParameters need all three
        /// children to exist already. The CopyFromSystemOnSetup setter needs them to push
        /// NotAllVariables. The replicate list must be filled before ApplySAInputOutputSettings
        /// pushes settings. A non-null AcqHandler must be a SASweepAcqHandler, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public override void Initialize(IMac AcqHandler)
        {
            m_carrierPowerSearchEngine = new CarrierSearchEngine(this.PhysicsServerLocation, m_arrManObserver);
            m_carrierPowerSearchEngineCompletedEventHandler = OnCarrierPowerSearchEngineCompleted;
            m_carrierPowerSearchEngine.Completed += m_carrierPowerSearchEngineCompletedEventHandler;
            // The search engine is initialised with no acquisition handler of its own.
            m_carrierPowerSearchEngine.Initialize(null);
            m_carrierPowerSearchEngine.SAInputOutputs.DebugName = "SpotFreq-CarrierPwr";

            m_carrierTrackingEngine = new CarrierTrackingEngine(this.PhysicsServerLocation);
            // Lets the tracker report array updates through this measurement's observer.
            this.m_carrierTrackingEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_carrierTrackingEngine.Initialize(null);
            m_carrierTrackingEngine.SAInputOutputs.DebugName = "SpotFreq-CarrierTrck";

            if (AcqHandler == null)
            {
                // With no handler supplied, one is created against the same physics server
                // location as the other children.
                m_sweepAcqHandler = new SASweepAcqHandler(this.PhysicsServerLocation, 40001, DataFormatSwept.Double, false);
                m_sweepAcqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            }
            else
            {
                // A supplied handler is adopted as-is and is not given this measurement's array
                // manager observer.
                m_sweepAcqHandler = (SASweepAcqHandler)AcqHandler;
            }
            
            m_sweepAcqHandler.SAInputOutputs.DebugName = "SpotFreq-Sweep";
            m_sweepAcqHandlerCompletedEventHandler = OnSweepAcqCompleted;
            m_sweepAcqHandler.Completed += m_sweepAcqHandlerCompletedEventHandler;

            this.ConstructRelations();
            this.SetupDefaultParameters();

            // Reassigns the current value through the setter so that it propagates NotAllVariables
            // to the now-existing children.
            this.CopyFromSystemOnSetup = m_CopyFromSystemOnSetup;

            // Hook up the SAInputOutputs Replicate List
            m_ioSettings.AddToReplicateList(m_carrierPowerSearchEngine.SAInputOutputs);
            m_ioSettings.AddToReplicateList(m_carrierTrackingEngine.SAInputOutputs);
            m_ioSettings.AddToReplicateList(m_sweepAcqHandler.SAInputOutputs);
            
            // Pushes the current I/O settings to all three children right away, before any
            // SetupTask runs.
            this.ApplySAInputOutputSettings();
        }

        /// <summary>
        /// Couples the three data-source variables between this measurement and each child, so all
        /// three engines stay on the same simulation type, location type and location.
        /// </summary>
        private void ConstructRelations()
        {
            Utilities.CoupleVariables(m_Variables, m_sweepAcqHandler.Variables, "DataSourceSimulationType");
            Utilities.CoupleVariables(m_Variables, m_sweepAcqHandler.Variables, "DataSourceLocationType");
            Utilities.CoupleVariables(m_Variables, m_sweepAcqHandler.Variables, "DataSourceLocation");

            Utilities.CoupleVariables(m_Variables, m_carrierPowerSearchEngine.Variables, "DataSourceSimulationType");
            Utilities.CoupleVariables(m_Variables, m_carrierPowerSearchEngine.Variables, "DataSourceLocationType");
            Utilities.CoupleVariables(m_Variables, m_carrierPowerSearchEngine.Variables, "DataSourceLocation");

            Utilities.CoupleVariables(m_Variables, m_carrierTrackingEngine.Variables, "DataSourceSimulationType");
            Utilities.CoupleVariables(m_Variables, m_carrierTrackingEngine.Variables, "DataSourceLocationType");
            Utilities.CoupleVariables(m_Variables, m_carrierTrackingEngine.Variables, "DataSourceLocation");
        }

        /// <summary>
        /// Fixed acquisition and search defaults that no property of this class exposes. Span 0
        /// makes the acquisition sit at a single tuned frequency.
        /// </summary>
        private void SetupDefaultParameters()
        {
            m_carrierPowerSearchEngine.FullRangeSearch = true;
            m_sweepAcqHandler.DetectorMode = DetectorMode.Average;
            m_sweepAcqHandler.ResolutionBWType = "Gaussian";
            m_sweepAcqHandler.ADCDither = true;
            m_sweepAcqHandler.Span = 0;
            m_sweepAcqHandler.LowNoiseTuning = Agilent.SA.Types.OnOffAuto.On;
            m_sweepAcqHandler.UpdateMechAttenInExtMixing = true;
        }

        /// <summary>
        /// SetupTask uses AutoTune once. It searches for the carrier, runs the tracker with
        /// AutoTune still true so the 3.6 GHz and attenuation-method overrides apply, then clears
        /// AutoTune. Later setups therefore keep the found CenterFrequency.
        /// </summary>
        protected override void SetupTask()
        {
            this.SetPhysicsIOParams();
            // Clears status left from the previous run before any child adds new bits.
            this.StatusBits.Clear();

            if (this.AutoTune)
            {
                m_carrierPowerSearchEngine.HWStartFrequency = this.HWStartFrequency;
                m_carrierPowerSearchEngine.HWStopFrequency = this.HWStopFrequency;
                m_carrierPowerSearchEngine.SecondInputAttenuation = this.SecondInputAtten;

                // Setup runs outside the lock, and only Execute and the wait run under it.
                m_carrierPowerSearchEngine.Setup();
                lock (m_lockObj)
                {
                    // Monitor.Wait releases m_lockObj while waiting, so
                    // OnCarrierPowerSearchEngineCompleted or AbortTask can take the lock and Pulse
                    // it. A false return means 10000 ms passed with no pulse.
                    m_carrierPowerSearchEngine.Execute();
                    if (Monitor.Wait(m_lockObj, 10000) == false)
                    {
                        AssertUtil.DebugAssert(this.Name, false, "CarrierPowerSearchEngine timeout occured!");
                        // After a timeout the search is aborted and CenterFrequency is still
                        // copied from whatever the engine holds.
                        m_carrierPowerSearchEngine.Abort();
                    }
                }

                this.CenterFrequency = m_carrierPowerSearchEngine.CenterFrequency;
            }

            m_carrierTrackingEngine.ElecAttenForAcq = this.ElecAtten;
            m_carrierTrackingEngine.MechAttenForAcq = this.MechAtten;
            m_carrierTrackingEngine.SecondInputAttenForAcq = this.SecondInputAtten;
            m_carrierTrackingEngine.TriggerSource = TriggerSource.Free;
            // True here makes the tracker compute the FFT and sweep attenuations that are applied
            // below. ExecuteTask later runs it with false and reuses those values.
            m_carrierTrackingEngine.CalculateAttenValue = true;
            m_carrierTrackingEngine.HwCapabilityTable = this.HwCapabilityTable;
            m_carrierTrackingEngine.MinCarrierPower = this.MinCarrierPower;

            // Must be a List<LOMode> with at least two entries, since index 1 is read. Entry 0 is
            // used below the switching frequency, and entry 1 up to the FFT boundary.
            List<LOMode> loModeList = (List<LOMode>)this.HwCapabilityTable["HwRecommendedLoMode"];

            // Switching detection is skipped when it is turned off, or when both recommended modes
            // are equal. Example: [Default, Default] gives None. [Default, X] with X different
            // gives Narrow. [Y, X] with Y not Default gives Wide.
            if ((!this.AutoDetectLOSwitchingFreq) || (loModeList[0] == loModeList[1]))
            {
                m_carrierTrackingEngine.DetectLOSwitchingFrequency = CarrierTrackingEngine.LOSwitchingFreqRange.None;
                //update sweepAcqHandler and carrierTrackingEngine LoMode for no-switching-band hardware whose can't use slow-sweep
                SetLoMode(loModeList);
            }
            else if (loModeList[0] == LOMode.Default)
            {
                m_carrierTrackingEngine.DetectLOSwitchingFrequency = CarrierTrackingEngine.LOSwitchingFreqRange.Narrow;
            }
            else
            {
                m_carrierTrackingEngine.DetectLOSwitchingFrequency = CarrierTrackingEngine.LOSwitchingFreqRange.Wide;
            }

            // Runs synchronously with the LO mode and detection range chosen above, and updates
            // CarrierPower, CarrierFound and possibly CenterFrequency.
            this.ExecuteCarrierTrackingEngine();

            if (m_carrierTrackingEngine.DetectLOSwitchingFrequency != CarrierTrackingEngine.LOSwitchingFreqRange.None)
            {
                // Stores the detected frequency so that SetLoMode in ExecuteTask splits LO modes
                // at it.
                this.HwCapabilityTable["HwLoModeSwitchFrequency"] = m_carrierTrackingEngine.LOSwitchingFreq;
            }

            this.AutoTune = false;

            // Publishes the attenuation the acquisition will use, following the same three-way
            // choice as ExecuteTask. For example, SpotOffset 500 kHz under PhaseNoise takes the
            // FFT values.
            if (this.MeasurementType == MeasType.DANLAtten)
            {
                this.ElecAtten = 0;
                this.MechAtten = (double)this.HwCapabilityTable["HwMaxMechAtten"];
            }
            else if (this.SpotOffset < FFT_SWEEP_BOUNDARY)
            {
                this.ElecAtten = m_carrierTrackingEngine.ElecAttenForFFT;
                this.MechAtten = m_carrierTrackingEngine.MechAttenForFFT;
            }
            else
            {
                this.ElecAtten = m_carrierTrackingEngine.ElecAttenForSweep;
                this.MechAtten = m_carrierTrackingEngine.MechAttenForSweep;
            }

            // Starts tracking drift from zero for the executes that follow this setup.
            this.DeltaFrequency = 0d;

            // Marks the I/O settings as in step with the children after this setup.
            m_ioSettings.Dirty = false;
        }

        /// <summary>
        /// The tracker is aborted outside the lock because it runs synchronously and holds no
        /// monitor. The search and sweep aborts and the Pulse happen under m_lockObj, which wakes a
        /// SetupTask waiting on the search.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();

            m_carrierTrackingEngine.Abort();
            lock (m_lockObj)
            {
                m_carrierPowerSearchEngine.Abort();
                m_sweepAcqHandler.Abort();
                Monitor.Pulse(m_lockObj);
            }
        }

        /// <summary>
        /// Setting this mirrors the base's resulting Enabled value onto all three children. It
        /// dereferences the children, so Initialize must have run first.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                this.m_carrierTrackingEngine.Enabled = base.Enabled;
                this.m_carrierPowerSearchEngine.Enabled = base.Enabled;
                this.m_sweepAcqHandler.Enabled = base.Enabled;
            }
        }

        public override void PrepareResources()
        {
        }

        public override void ReleaseResources()
        {
        }

        /// <summary>
        /// Takes the lock and pulses so the Monitor.Wait in SetupTask returns true before its 10 s
        /// timeout.
        /// </summary>
        private void OnCarrierPowerSearchEngineCompleted(object sender, EventArgs e)
        {
            lock (m_lockObj)
            {
                Monitor.Pulse(m_lockObj);
            }
        }
        /// <summary>
        /// Runs on completion of the acquisition handler. If not aborted, it merges the handler's
        /// status bits and hands off to ProcessResult on the engine thread rather than computing
        /// here.
        /// </summary>
        private void OnSweepAcqCompleted(object sender, EventArgs e)
        {
            if (!m_Aborted)
            {
                foreach (DictionaryEntry entry in m_sweepAcqHandler.StatusBits)
                {
                    StatusBits[entry.Key] = entry.Value;
                }
				
				m_Thread.SignalEvent("ProcessResult");
            }
        }

        /// <summary>
        /// For PhaseNoise, the carrier is re-tracked first, using the FFT attenuation as the
        /// acquisition attenuation and the user's trigger source. The sweep is then set at
        /// CenterFrequency + SpotOffset and started. Completion arrives later through
        /// OnSweepAcqCompleted.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLine("Enter ExecuteTask()");

            if (m_Aborted)
            {
                return;
            }

            List<LOMode> loModeList = (List<LOMode>)this.HwCapabilityTable["HwRecommendedLoMode"];
            // LO modes are reapplied on every execute because SetupTask may have changed
            // HwLoModeSwitchFrequency.
            SetLoMode(loModeList);

            if (this.MeasurementType == MeasType.PhaseNoise)
            {
                m_carrierTrackingEngine.ElecAttenForAcq = m_carrierTrackingEngine.ElecAttenForFFT;
                m_carrierTrackingEngine.MechAttenForAcq = m_carrierTrackingEngine.MechAttenForFFT;
                m_carrierTrackingEngine.TriggerSource = this.TriggerSource;
                // False keeps the attenuation values computed during SetupTask instead of
                // recalculating them.
                m_carrierTrackingEngine.CalculateAttenValue = false;
                this.ExecuteCarrierTrackingEngine();

                // With no carrier there is nothing to reference, so the Completed event fires
                // directly and no sweep runs.
                if (!CarrierFound)
                {
                    Trace.WriteLine("Complete");
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }

                if (this.CarrierTracking)
                {
                    // ExecuteCarrierTrackingEngine has already moved CenterFrequency by this
                    // delta. This line also keeps a running total in DeltaFrequency.
                    this.DeltaFrequency += m_carrierTrackingEngine.DeltaFrequency;
                }
            }
				
            // Same attenuation choice as in SetupTask, applied here to the acquisition handler
            // itself. ProcessResult undoes the DANLAtten difference.
            if (this.MeasurementType == MeasType.DANLAtten)
            {
                m_sweepAcqHandler.ElecAttenuation = 0;
                m_sweepAcqHandler.MechAttenuation = (double)this.HwCapabilityTable["HwMaxMechAtten"];
            }
            else if (this.SpotOffset < FFT_SWEEP_BOUNDARY)
            {
                m_sweepAcqHandler.ElecAttenuation = m_carrierTrackingEngine.ElecAttenForFFT;
                m_sweepAcqHandler.MechAttenuation = m_carrierTrackingEngine.MechAttenForFFT;
            }
            else
            {
                m_sweepAcqHandler.ElecAttenuation = m_carrierTrackingEngine.ElecAttenForSweep;
                m_sweepAcqHandler.MechAttenuation = m_carrierTrackingEngine.MechAttenForSweep;
            }
			
            m_sweepAcqHandler.SecondInputAttenuation = SecondInputAtten;

            // Example: SpotOffset 100 kHz sets LowNoiseTuning On, while 600 kHz or 1 MHz sets it
            // Off.
            if (SpotOffset < YTF_BFC_SWITCHING_FREQ)
            {
                m_sweepAcqHandler.LowNoiseTuning = Agilent.SA.Types.OnOffAuto.On;
            }
            else
            {
                m_sweepAcqHandler.LowNoiseTuning = Agilent.SA.Types.OnOffAuto.Off;
            }

            // The acquisition is tuned to the offset point, not to the carrier. For example, a 1
            // GHz carrier with a 10 kHz offset gives 1.00001 GHz.
            m_sweepAcqHandler.CenterFrequency = CenterFrequency + SpotOffset;
            m_sweepAcqHandler.ResolutionBW = ResolutionBW;
            m_sweepAcqHandler.VideoBW = Vbw;
            m_sweepAcqHandler.SweepTime = SweepTime;
            m_sweepAcqHandler.UsePreSelector = UsePreSelector;
            m_sweepAcqHandler.LowBandSwitchBypass = LowBandSwitchBypass;

            m_sweepAcqHandler.SweepEngine.AmpcorHandler = AmpcorHandler;
            m_sweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler = MPAdapterAmpcorHandler;

            m_sweepAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;

            m_sweepAcqHandler.PreAmpMode = PreAmpMode;
            m_sweepAcqHandler.PreSelectorOffset = PreSelectorOffset;

            if (this.HwCapabilityTable.SafeGet<bool>("RFInputPowerRangingExists", false))
            {
                m_sweepAcqHandler.RFInputPowerRange = RFInputPowerRange;
            }
            m_sweepAcqHandler.ResourceLock = this.ResourceLock;
            m_sweepAcqHandler.ReferenceLevel = this.ReferenceLevel;
            m_sweepAcqHandler.ScalePerDiv = this.ScalePerDiv;
            m_sweepAcqHandler.NoiseCorrections = this.NoiseCorrections;

            // Taking the same lock as AbortTask means an abort either sees a started handler or is
            // seen here through m_Aborted before Setup runs.
            lock (m_lockObj)
            {
                if (m_Aborted)
                {
                    return;
                }

                m_sweepAcqHandler.Setup();
                m_sweepAcqHandler.Execute();
            }
        }

        /// <summary>
        /// Splits the offset range at HwLoModeSwitchFrequency and at 1 MHz. With a switching
        /// frequency of 100 kHz, an offset of 10 kHz uses entry 0, 500 kHz uses entry 1, and 2 MHz
        /// uses SLN. If the switching frequency is at or above 1 MHz, entry 1 is never chosen.
        /// </summary>
        private void SetLoMode(List<LOMode> loModeList)
        {
            if (SpotOffset < (double)this.HwCapabilityTable["HwLoModeSwitchFrequency"])
            {
                m_sweepAcqHandler.LoMode = loModeList[0];
                m_carrierTrackingEngine.LoMode = loModeList[0];
            }
            else if (SpotOffset < FFT_SWEEP_BOUNDARY)
            {
                m_sweepAcqHandler.LoMode = loModeList[1];
                m_carrierTrackingEngine.LoMode = loModeList[1];
            }
            else
            {
                m_sweepAcqHandler.LoMode = LOMode.SLN;
                m_carrierTrackingEngine.LoMode = LOMode.SLN;
            }
        }

        /// <summary>
        /// Converts the trace to a carrier-relative noise density. Each point becomes linear power
        /// relative to CarrierPower and the DANL attenuation correction, divided by the effective
        /// RBW, then averaged and returned to dB. Example: point -100 dBm, carrier 0 dBm,
        /// correction 0, RBW 1 kHz gives 1e-10 / 1000 = 1e-13, so SSB is -130.
        /// </summary>
        private void ProcessResult()
        {
            double rbw = GetNearestGaussianRbw(ResolutionBW);
            double cnr = 0;
            double attenValue = 0;

            // In DANLAtten the trace was taken with more attenuation than the tracked setting.
            // Example: sweep 0 + 70 dB and FFT 10 + 20 dB gives 40 dB, which is subtracted from
            // each point.
            if (MeasurementType == MeasType.DANLAtten)
            {
                attenValue = m_sweepAcqHandler.ElecAttenuation + m_sweepAcqHandler.MechAttenuation;
                if (SpotOffset < FFT_SWEEP_BOUNDARY)
                {
                    attenValue -= m_carrierTrackingEngine.ElecAttenForFFT + m_carrierTrackingEngine.MechAttenForFFT;
                }
                else
                {
                    attenValue -= m_carrierTrackingEngine.ElecAttenForSweep + m_carrierTrackingEngine.MechAttenForSweep;
                }
            }

            for (int index = 0; index < m_sweepAcqHandler.Data.Length; index++)
            {
                cnr += Math.Pow(10.0, (m_sweepAcqHandler.Data[index] - CarrierPower - attenValue) / 10.0) / rbw;
            }

            // An empty Data array makes this 0/0, so cnr and SSB become NaN.
            cnr /= m_sweepAcqHandler.Data.Length;
            SSB = 10 * Math.Log10(cnr);

            // An aborted run still computes SSB but raises no Completed event.
            if (!m_Aborted)
            {
                Trace.WriteLine("Complete");
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies this measurement's parameters into the tracker, runs it synchronously and pulls
        /// back its status bits, CarrierFound and CarrierPower. Because it clears StatusBits first,
        /// bits merged earlier in the same run are dropped.
        /// </summary>
        private void ExecuteCarrierTrackingEngine()
        {
            this.StatusBits.Clear();

            m_carrierTrackingEngine.CenterFrequency = CenterFrequency;
            m_carrierTrackingEngine.ElecAttenEnable = ElecAttenEnable;
            // Amplitude correction at the carrier frequency, summed over the active handlers of
            // whichever set the I/O settings select.
            double ampcorValue = m_ioSettings.UseMPAdapter ? this.GetMPAdapterAmpcorValue(CenterFrequency) : this.GetAmpcorValue(CenterFrequency);
            // Example: AmplitudeAdjustment 3 dB and a correction of 1.5 dB give an external
            // attenuation of -1.5 dB.
            m_carrierTrackingEngine.ExternalAtten = -1.0 * AmplitudeAdjustment + ampcorValue;
            m_carrierTrackingEngine.OverdriveMAtten = false;
            m_carrierTrackingEngine.SearchSpan = SearchSpan;
            m_carrierTrackingEngine.SearchAccuracy = SearchAccuracy;
            m_carrierTrackingEngine.MechAttenStepSize = MechAttenStepSize;
            m_carrierTrackingEngine.AttenAdjustMethod = AttenAdjustMethod;
            m_carrierTrackingEngine.ResourceLock = ResourceLock;
            m_carrierTrackingEngine.UsePreSelector = UsePreSelector;
            m_carrierTrackingEngine.LowBandSwitchBypass = LowBandSwitchBypass;
            if (this.HwCapabilityTable.SafeGet<bool>("RFInputPowerRangingExists", false))
            {
                m_carrierTrackingEngine.RFInputPowerRange = this.RFInputPowerRange;
            }

            if (this.AutoTune)
            {
                // Example: a 3.5 GHz carrier with a 200 MHz offset is 3.7 GHz, above the limit, so
                // electronic attenuation is turned off for this tracking run only.
                if (this.CenterFrequency + this.SpotOffset > BAND_ZERO_LIMIT)
                {
                    m_carrierTrackingEngine.ElecAttenEnable = false;
                }

                m_carrierTrackingEngine.AttenAdjustMethod = CarrierTrackingEngine.AdjustMethod.MAttenAndEAtten;
            }
            else
            {
                m_carrierTrackingEngine.AttenAdjustMethod = this.AttenAdjustMethod;
            }

            // Physics
            m_carrierTrackingEngine.PreAmpMode = this.PreAmpMode;
            m_carrierTrackingEngine.PreSelectorOffset = PreSelectorOffset;
            m_carrierTrackingEngine.AutoTriggerTime = AutoTriggerTime;
            m_carrierTrackingEngine.AutoTriggerState = AutoTriggerState;
            m_carrierTrackingEngine.TriggerDelay = TriggerDelay;
            m_carrierTrackingEngine.TriggerDelayState = TriggerDelayState;
            m_carrierTrackingEngine.TriggerHoldoff = TriggerHoldoff;
            m_carrierTrackingEngine.TriggerHoldoffMode = TriggerHoldoffMode;
            m_carrierTrackingEngine.TriggerSlope = TriggerSlope;
            m_carrierTrackingEngine.TriggerLevel = TriggerLevel;
            m_carrierTrackingEngine.FrameTrigPeriod = FrameTrigPeriod;
            m_carrierTrackingEngine.FrameTrigOffsetOnce = FrameTrigOffsetOnce;
            m_carrierTrackingEngine.FrameTrigSync = FrameTrigSync;

            m_carrierTrackingEngine.Setup();
            m_carrierTrackingEngine.Execute();

            foreach (DictionaryEntry entry in m_carrierTrackingEngine.StatusBits)
            {
                this.StatusBits[entry.Key] = entry.Value;
            }

            CarrierFound = m_carrierTrackingEngine.CarrierFound;
            CarrierPower = m_carrierTrackingEngine.CarrierPower;

            // The centre moves by the tracker's delta, so the next tracking run and the
            // acquisition both start from the corrected carrier.
            if (this.CarrierTracking)
            {
                CenterFrequency += m_carrierTrackingEngine.DeltaFrequency;
            }
        }

        /// <summary>
        /// Returns the candidate unchanged when IoUtils.IsLOCanSweep is false. Otherwise it walks
        /// the table's ascending keys. With keys 1k, 3k, 10k and 30k: 3k is returned as-is, 5k
        /// becomes 10k, and 100k becomes 30k. The match uses exact double equality.
        /// </summary>
        public double GetNearestGaussianRbw(double candidate)
        {
            if (IoUtils.IsLOCanSweep == false)
                return candidate;

            SortedList gaussianRbwNoiseTable = (SortedList)this.HwCapabilityTable["HwGaussianRbwNoiseTable"];
            if (gaussianRbwNoiseTable.Count != 0)
            {
                if (gaussianRbwNoiseTable.ContainsKey(candidate))
                    return candidate;
                foreach (DictionaryEntry entry in gaussianRbwNoiseTable)
                {
                    if ((double)entry.Key > candidate)
                        return (double)entry.Key;
                }
                // if there was no Rbw greater than the one requested, then return the greatest I have
                return (double)gaussianRbwNoiseTable.GetKey(gaussianRbwNoiseTable.Count - 1);
            }
            else
            {
                // An empty table yields NaN, which makes every term in ProcessResult NaN.
                AssertUtil.DebugAssert(this.Name, false, "GaussianRbwNoistTable is empty");
                return double.NaN;
            }
        }

        /// <summary>
        /// For each handler that is On and has a spectrum, it rebuilds that spectrum at cf with
        /// zero span and adds its first Y value. The result is 0 when no handler qualifies. Each
        /// handler's CenterFreq and Span are left changed.
        /// </summary>
        private double GetAmpcorValue(double cf)
        {
            double value = 0;
            for (int index = 0; index < AmpcorHandler.Length; index++)
            {
                if (AmpcorHandler[index].On && AmpcorHandler[index].Spectrum != null)
                {
                    AmpcorHandler[index].CenterFreq = cf;
                    AmpcorHandler[index].Span = 0;
                    AmpcorHandler[index].BuildFromXY();
                    value += ((IXYData)AmpcorHandler[index].Spectrum).Y[0];
                }
            }
            return value;
        }

        /// <summary>
        /// Same summation as GetAmpcorValue but over the multiport adapter handlers, and it
        /// likewise leaves their CenterFreq and Span changed.
        /// </summary>
        private double GetMPAdapterAmpcorValue(double cf)
        {
            double value = 0;
            for (int index = 0; index < MPAdapterAmpcorHandler.Length; index++)
            {
                if (MPAdapterAmpcorHandler[index].On && MPAdapterAmpcorHandler[index].Spectrum != null)
                {
                    MPAdapterAmpcorHandler[index].CenterFreq = cf;
                    MPAdapterAmpcorHandler[index].Span = 0;
                    MPAdapterAmpcorHandler[index].BuildFromXY();
                    value += ((IXYData)MPAdapterAmpcorHandler[index].Spectrum).Y[0];
                }
            }
            return value;
        }

        /// <summary>
        /// AllVariables is stored as None, which makes SetPhysicsIOParams copy system parameters on
        /// every setup. The children are always set to NotAllVariables, whatever value is assigned
        /// here.
        /// </summary>
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set
            {
                CopyFromSystemOnSetupType newCopySetup = value;
                if (newCopySetup == CopyFromSystemOnSetupType.AllVariables)
                    newCopySetup = CopyFromSystemOnSetupType.None;

                m_CopyFromSystemOnSetup = newCopySetup;
                if (m_sweepAcqHandler != null)
                    m_sweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NotAllVariables;
                if (m_carrierPowerSearchEngine != null)
                    m_carrierPowerSearchEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NotAllVariables;
                if (m_carrierTrackingEngine != null)
                    m_carrierTrackingEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.NotAllVariables;
            }
        }

        /// <summary>
        /// Pushes the current I/O settings to every child on the replicate list that Initialize
        /// filled.
        /// </summary>
        public virtual void ApplySAInputOutputSettings()
        {
            m_ioSettings.ApplySettingsToReplicateList();
        }

        /// <summary>
        /// Runs at the start of each SetupTask. When the mode is None, it first refreshes the
        /// settings from system values, then replicates them to the children.
        /// </summary>
        protected virtual void SetPhysicsIOParams()
        {
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.None)
            {
                m_ioSettings.CopySystemParameterValues();
            }

            this.ApplySAInputOutputSettings();
        }

        /// <summary>
        /// Exposes the same settings object the children replicate from. It is null after Dispose.
        /// </summary>
        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_ioSettings; }
        }
    }
}
