/*
 * Measures noise against a log-spaced offset axis around a carrier. Trace point i sits at offset
 * StartOffset·(StopOffset/StartOffset)^(i/(TracePoints−1)). The axis is split into regions: IQ/FFT
 * regions from StartOffset up to the smaller of AmRejectionOffset and StopOffset, then one or two
 * swept regions up to StopOffset. SetupTask may run a carrier search, runs the carrier-tracking
 * engine to choose attenuation and IF gain, then builds both condition lists and a bucket-index
 * table used when TracePointsMagnifyRatio is not 1. ExecuteTask queues the conditions and
 * LaunchNextAcquisition starts one at a time; each completion handler copies the data and passes
 * it to a worker method, which starts the next acquisition before writing dB values into RawTrace.
 * RegionFinished raises Newdata while regions remain and Completed once every region is marked,
 * and spur search and DANL cancellation reuse the same region lists.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.GPSA;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Interfaces;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using ExtRefLockBwType = Agilent.SA.MAC.PhysicsEnums.ExtRefLockBwType;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;
using SizeT = System.UInt32;
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Owns an IQ acquirer, a swept acquirer, a carrier search engine, a carrier tracking engine
    /// and an FFT engine, and chains their Completed events into its own flow. Every public
    /// parameter is a typed view of a named entry in m_Variables, so the type of the default value
    /// registered in ConstructVariables fixes the type each getter unboxes to.
    /// </summary>
    [MacEngineAttribute("Log Plot Measurement Class", "Measurement")]
    public class LogPlot : MacMeasBase, ISAInputOutput
    {
        /// <summary>
        /// Holds the pending IQAcqCondition and SweepAcqCondition objects for one execution.
        /// ExecuteTask fills it, and LaunchNextAcquisition dequeues one entry per call.
        /// LaunchNextAcquisition is reached from ExecuteTask and from the m_Thread worker methods,
        /// which is why the queue is a synchronized wrapper.
        /// </summary>
        private Queue m_acqQueue = Queue.Synchronized(new Queue());
        /// <summary>
        /// Holds one raw IQ buffer per region number, reused across runs. ReleaseResources only
        /// resizes each buffer to zero and never removes entries, and IQAcqHandler_Completed
        /// regrows a buffer when a region needs more samples than it holds.
        /// </summary>
        Dictionary<Int32, ArraySegmentEx<float>> m_iqRawDataTable = new Dictionary<Int32, ArraySegmentEx<float>>();
        /// <summary>
        /// Holds one double array per sweep region number. SweepAcqHandler_Completed replaces an
        /// array only when it is missing or shorter than the handler's valid bucket count, so an
        /// array can be longer than the data currently in it.
        /// </summary>
        Hashtable m_sweepRawDataTable = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Monitor object that SetupTask waits on while the carrier search runs and that
        /// m_cpSearchEngine_Completed pulses.
        /// </summary>
        object m_lockObj = new Object();
        /// <summary>
        /// Maps region start and stop bucket numbers, counted in unmagnified trace points, to
        /// indices in the magnified RawTrace. It is rebuilt in every SetupTask and read by
        /// GetActualBucket only when TracePointsMagnifyRatio is not 1, so only bucket numbers that
        /// are region edges have entries.
        /// </summary>
        Dictionary<int, int> _bucketNumConversionTable = new Dictionary<int, int>();

        /// <summary>
        /// Registers three worker methods under string names so the completion handlers can hand
        /// work to m_Thread through SignalEvent. Those names must match the strings passed to
        /// SignalEvent exactly. The shared SA input/output settings are created over m_Variables
        /// here, so they exist before Initialize adds the children to their replicate list.
        /// </summary>
        public LogPlot()
        {
            m_Thread.AddMethod("ExecuteFftEngine", new EngineThread.EventDelegateWithArg(this.ExecuteFftEngine));
            m_Thread.AddMethod("ProcessSweptTrace", new EngineThread.EventDelegateWithArg(this.ProcessSweptTrace));
            m_Thread.AddMethod("ProcessOutofPulseRegion", new EngineThread.EventDelegateWithArg(this.ProcessOutofPulseRegion));
            m_ioSettings = new SAInputOutputProperties(m_Variables, "LogPlot");
        }

        #region Measurement member variables
        /// <summary>
        /// Starting FFT length for the first region. CalculateFftRegionSpecs quarters it in pulse
        /// mode and doubles it whenever the previous region spanned fewer than 100 buckets, and
        /// CalcIQAcqCondition may double it further.
        /// </summary>
        private const int INITIAL_FFT_LENGTH = 2048;
        /// <summary>
        /// Used only to size a region's first raw IQ buffer, which is MAX_FFT_LENGTH·3 = 98304
        /// floats.
        /// </summary>
        internal const int MAX_FFT_LENGTH = 32768;
        /// <summary>
        /// When AutoTune is on and CenterFrequency + StopOffset exceeds this value,
        /// ExecuteCarrierTrackingEngine turns off electronic attenuation for the tracking engine.
        /// </summary>
        private const double BAND_ZERO_LIMIT = 3.6e+9;
        /// <summary>
        /// Multiplies the nominal data rate to give the requested IF bandwidth, so the IF bandwidth
        /// starts at half of 0.98·fftLength·minDisplayBucket.
        /// </summary>
        internal const double FFT_OVERWRAP_RATIO = 0.5;
        internal const double FFT_OVERWRAP_TIMES = 2; // (1/FFT_OVERWRAP_RATIO)
        /// <summary>
        /// IQ acquisitions request 1.5× a condition's AcqPoints. The raw buffer then holds
        /// DataLength·1.5 = 3·AcqPoints floats; for example, AcqPoints 4096 gives 6144 requested
        /// points and 12288 floats.
        /// </summary>
        internal const double IQ_ACQ_LENGTH_FACTOR = 1.5;
        /// <summary>
        /// Scales fftLength·minDisplayBucket into the nominal data rate that CalcIQAcqCondition
        /// compares against the previewed sample rate.
        /// </summary>
        private const double FFT_SAMPLERATE_FACTOR = 0.98;
        /// <summary>
        /// Lower bound for where a second sweep region may start. A StopOffset below this value
        /// always yields a single sweep region.
        /// </summary>
        private const double MIN_2ND_SWEEP_START_FREQ = 15e6;
        /// <summary>
        /// Noise-bandwidth ratio that GetNoiseBwRatio returns when the RBW is not an exact key of
        /// the hardware RBW noise table.
        /// </summary>
        private const double NoiseBW_Factor_Default = 1.06;
        #endregion

        #region NamesStrings
        /// <summary>
        /// Key strings for m_Variables and HwCapabilityTable. Lookups are by string, so a key here
        /// must equal the literal used in ConstructVariables and in the property getters.
        /// </summary>
        public class NameStrings
        {
            // Variable Strings
            public const string AutoTune = "AutoTune";

            public const string CenterFrequency = "CenterFrequency";
            public const string CarrierDrift = "CarrierDrift";
            public const string CarrierTracking = "CarrierTracking";
            public const string CarrierPower = "CarrierPower";
            public const string CancelledTrace = "CancelledTrace";
            public const string ReferenceTrace = "ReferenceTrace";
            public const string StartOffset = "StartOffset";
            public const string StopOffset = "StopOffset";
            public const string AmRejectionOffset = "AmRejectionOffset";
            public const string TracePoints = "TracePoints";
            public const string Rbw = "Rbw";
            public const string Vbw = "Vbw";
            public const string VbwRbwRatio = "VbwRbwRatio";
            public const string SpanRbwRatio = "SpanRbwRatio";
            public const string SpanRbwRatioAuto = "SpanRbwRatioAuto";
            public const string Threshold = "Threshold";
            public const string MeasType = "MeasType";
            public const string AttenAuto = "AttenAuto";

            public const string ElecAtten = "ElecAtten";
            public const string MechAtten = "MechAtten";
            public const string SecondInputAtten = "SecondInputAtten";
            public const string ElecAttenEnable = "ElecAttenEnable";
            public const string RFInputPowerRange = "RFInputPowerRange";
            public const string RFInputPowerRangingExists = "RFInputPowerRangingExists";

            public const string OverdriveMAtten = "OverdriveMAtten";
            public const string MaxDriveLevel = "MaxDriveLevel";
            public const string SearchSpan = "SearchSpan";
            public const string SearchAccuracy = "SearchAccuracy";
            public const string MechAttenStepSize = "MechAttenStepSize";
            public const string AttenAdjustMethod = "AttenAdjustMethod";
            public const string ResourceLock = "ResourceLock";
            /// <summary>
            /// The key contains a space, and the NoiseCorrections property and ConstructVariables
            /// use the same spaced literal.
            /// </summary>
            public const string NoiseCorrections = "Noise Corrections";
            public const string LowBandSwitchBypass = "LowBandSwitchBypass";
            public const string UsePreSelector = "UsePreSelector";
            public const string AutoDetectLOSwitchingFreq = "AutoDetectLOSwitchingFreq";
            public const string MinMAttenValue = "MinMAttenValue";
            public const string HWStartFrequency = "HWStartFrequency";
            public const string HWStopFrequency = "HWStopFrequency";
            public const string LicensedMaxIFBw = "LicensedMaxIFBw";
            public const string SignalIDEnable = "SignalIDEnable";
            public const string IsPulseMode = "IsPulseMode";
            public const string PulseMaxOffset = "PulseMaxOffset";
            public const string MinCarrierPower = "MinCarrierPower";
            public const string CombineFFTRegZeroAndOne = "CombineFFTRegZeroAndOne";
            public const string TracePointsMagnifyRatio = "TracePointsMagnifyRatio";
            public const string ExtRefLockSwitchFreq = "ExtRefLockSwitchFreq";
            public const string IsOptimizeExtRefLockBWType = "IsOptimizeExtRefLockBWType";

            // Output
            public const string CarrierFound = "CarrierFound";

            // Special Parameter Output
            public const string FftAvgNumFactor = "FftAvgNumFactor";
            public const string AMRejection = "AMRejection";
            public const string DisplayBucketWidthLimit = "DisplayBucketWidthLimit";

            // Physics variable
            public const string PhysicsSourceLocation = "DataSourceLocation";
            public const string PhysicsLocationType = "DataSourceLocationType";
            public const string PhysicsDataSimulationType = "DataSourceSimulationType";
            public const string PhysicsServerLocation = "PhysicsServerLocation";

            public const string AmplitudeAdjustment = "AmplitudeAdjustment";
            public const string ExternalAtten = "ExternalAtten";
            public const string StatusBits = "StatusBits";
            public const string RawTrace = "RawTrace";

            // HW Capability Table
            public const string HwGaussianRbwNoiseTable = "HwGaussianRbwNoiseTable";
            public const string HwLoModeSwitchFrequency = "HwLoModeSwitchFrequency";
            public const string HwMaxFrequency = "HwMaxFrequency";
            public const string HwMaxMechAtten = "HwMaxMechAtten";
            public const string HwMaxRBWWithPreFilter = "HwMaxRBWWithPreFilter";
            public const string HwRecommendedLoMode = "HwRecommendedLoMode";
            public const string DifCapabilities = "DifCapabilities";
            public const string HwCapabilityTable = "HwCapabilityTable";
            public const string StaticLoMode = "StaticLoMode";
            /// <summary>
            /// Unlike the consts above, these are static readonly fields. ConstructVariables and
            /// the low-pass filter properties use them as keys directly.
            /// </summary>
            public static readonly string LowPassFilterState = "LowPassFilterState";
            public static readonly string LowPassFilterMargin = "LowPassFilterMargin";
            public static readonly string LowPassFilterMode = "LowPassFilterMode";
        }


        #endregion //NameStrings

        #region Variables
        /// <summary>
        /// Registers every variable with its default value. Each getter later unboxes to the exact
        /// type stored here, for example an int for ExtRefLockSwitchFreq and a double for
        /// TracePointsMagnifyRatio, so storing a value of another numeric type under a key would
        /// make its getter throw.
        /// </summary>
        protected override void ConstructVariables()
        {
            // COMMON
            m_Variables.Add("AmpcorHandler", new AmpcorHandler(AmpcorPhysicsUtil.AmpcorDefaultNumber));
            // The multi-port adapter correction handler is built with 16 entries, and
            // GetMPAdapterAmpcorValue walks all of them.
            m_Variables.Add("MPAdapterAmpcorHandler", new MPAdapterAmpcorHandler(16));

            // LOG PLOT SPECIFIC
            // Input
            m_Variables.Add("AutoTune", false);
            // Used as the carrier frequency for every acquisition. ExecuteCarrierTrackingEngine
            // moves it by the tracked DeltaFrequency when carrier tracking is on in phase-noise
            // mode, and SetupTask overwrites it with the search result when AutoTune is on.
            m_Variables.Add("CenterFrequency", 1e9);
            m_Variables.Add("CarrierDrift", 0d);
            m_Variables.Add("CarrierTracking", false);
            m_Variables.Add("CarrierPower", 0d);
            // DoDANLCancellation acts only when this array has the same length as RawTrace, so
            // this empty default disables cancellation until the caller sets a reference.
            m_Variables.Add("ReferenceTrace", new Double[0]);
            // StartOffset and StopOffset set the ends of the log axis. Both must be positive and
            // differ, because the bucket formulas divide by log10(StopOffset/StartOffset).
            m_Variables.Add("StartOffset", 100e3);
            m_Variables.Add("StopOffset", 1e6);
            m_Variables.Add("AmRejectionOffset", 1e6);
            // Sets the unmagnified bucket count. With the defaults 100 kHz to 1 MHz and 601
            // points, bucket 300 maps to 100e3·10^0.5 ≈ 316 kHz. A value of 1 makes the bucket
            // formulas divide by zero.
            m_Variables.Add("TracePoints", 601);
            m_Variables.Add("Rbw", 0d);
            m_Variables.Add("Vbw", 0d);
            m_Variables.Add("VbwRbwRatio", 1d);
            // Written back by CalculateSweepRegionSpecs and RegionFinished, so after a run it
            // reports the ratio actually used rather than the value entered.
            m_Variables.Add("SpanRbwRatio", 106d);
            m_Variables.Add("SpanRbwRatioAuto", true);
            m_Variables.Add("MeasType", Agilent.SA.MAC.LogPlot.MeasType.PhaseNoise);
            m_Variables.Add("Threshold", 0.01);
            m_Variables.Add("AttenAuto", true);

            m_Variables.Add("ElecAtten", 0d);
            m_Variables.Add("MechAtten", 0d);
            m_Variables.Add("SecondInputAtten", 20d);
            m_Variables.Add("ElecAttenEnable", true);
            m_Variables.Add("OverdriveMAtten", true);
            m_Variables.Add("RFInputPowerRange", new RFInputPowerRange());
            m_Variables.Add("MaxDriveLevel", 0d);
            m_Variables.Add("SearchSpan", 0d);
            m_Variables.Add("SearchAccuracy", CarrierTrackingEngine.Accuracy.Med);
            m_Variables.Add("MechAttenStepSize", 2d);
            m_Variables.Add("AttenAdjustMethod", CarrierTrackingEngine.AdjustMethod.MAttenAndEAtten);
            m_Variables.Add("ResourceLock", Guid.Empty);
            m_Variables.Add("Noise Corrections", false);
            m_Variables.Add("LowBandSwitchBypass", false);
            m_Variables.Add("UsePreSelector", true);
            m_Variables.Add("AutoDetectLOSwitchingFreq", true);
            m_Variables.Add("MinMAttenValue", 0d);
            m_Variables.Add("HWStartFrequency", 0d);
            m_Variables.Add("HWStopFrequency", 0d);
            m_Variables.Add("LicensedMaxIFBw", 0d);
            m_Variables.Add("SignalIDEnable", false);
            m_Variables.Add("IsPulseMode", false);
            // Offset below which pulse mode treats IQ regions as being in the pulse region.
            // CalculateFftRegionSpecs ends the pulse region at the first IQ acquisition that
            // reaches this offset.
            m_Variables.Add("PulseMaxOffset", 1e9);
            m_Variables.Add("MinCarrierPower", -50d);
            m_Variables.Add("CombineFFTRegZeroAndOne", false);
            m_Variables.Add("TracePointsMagnifyRatio", 1d);
            // Stored as an int, and the ExtRefLockSwitchFreq getter unboxes it as Int32.
            m_Variables.Add("ExtRefLockSwitchFreq", 0);
            m_Variables.Add("IsOptimizeExtRefLockBWType", false);

            // Output
            m_Variables.Add("CarrierFound", false);

            // Special Parameters
            m_Variables.Add("FftAvgNumFactor", 20d);
            m_Variables.Add("AMRejection", true);
            // Lower bound, in hertz, on the display bucket width that CalcIQAcqCondition uses to
            // size the data rate.
            m_Variables.Add("DisplayBucketWidthLimit", 0.2);

            // The trigger settings below are passed straight to the carrier tracking engine in
            // ExecuteCarrierTrackingEngine. The TriggerSource value is used there only during
            // ExecuteTask's phase-noise re-track; other tracking runs force a free trigger.
            m_Variables.Add("AutoTriggerTime", 0.0);
            m_Variables.Add("AutoTrigger", false);
            m_Variables.Add("TriggerDelay", 0.0);
            m_Variables.Add("TriggerDelayState", false);
            m_Variables.Add("TriggerHoldoff", 0.0);
            m_Variables.Add("TriggerHoldoffMode", false);
            m_Variables.Add("TriggerSlope", TriggerSlope.Positive);
            m_Variables.Add("TriggerSource", TriggerSource.Free);
            m_Variables.Add("TriggerLevel", 0d);
            m_Variables.Add("FrameTriggerPeriod", 0d);
            m_Variables.Add("FrameTrigOffsetOnce", 0d);
            m_Variables.Add("FrameTriggerSync", PeriodTrigSyncSource.None);
            m_Variables.Add("PreAmpMode", PreAmpMode.Off);

            m_Variables.Add("PreSelectorOffset", 0d);

            // Physics Variables
            m_Variables.Add("DataSourceSimulationType", SimulationType.Normal);
            m_Variables.Add("DataSourceLocation", "PSA3");
            m_Variables.Add("DataSourceLocationType", LocationType.Simulation);
            m_Variables.Add("PhysicsServerLocation", "localhost");

            m_Variables.Add("AmplitudeAdjustment", 0d);
            m_Variables.Add("RawTrace", new double[0]);
            m_Variables.Add("CancelledTrace", new double[0]);

            // SetupTask and ExecuteCarrierTrackingEngine clear this table, and the acquirers'
            // completion handlers merge their own status bits into it.
            m_Variables.Add("StatusBits", new Hashtable());

            // Empty by default. The capability entries that SetupTask and the region calculators
            // cast directly must be added before the first setup.
            m_Variables.Add("HwCapabilityTable", new Hashtable());
            m_Variables.Add("StaticLoMode", StaticLoModeType.Auto);

            m_Variables.Add(NameStrings.LowPassFilterState, true);
            m_Variables.Add(NameStrings.LowPassFilterMargin, 0.1);
            m_Variables.Add(NameStrings.LowPassFilterMode, LowPassFilterModeType.Highest);

            // The key contains a space and is read by AverageNumber. It caps _averageCounter in
            // ExecuteTask.
            m_Variables.Add("Average Number", 10);

        }
        #endregion // Variables
        #region DisposeableMethods
        bool m_disposed = false;
        /// <summary>
        /// Repeated calls return at once. With disposing true, each child's Completed handler is
        /// removed before the child is disposed, so a late completion cannot call back into this
        /// object. The tracking engine has no handler to remove because it is run synchronously.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {

                // This object is not removed from the HeapBufferManager
                // because this object shares its data buffer with the
                // SAInputOutputSettings object.  Because the resources
                // are shared, don't do anything in the SAInputOutputSettings
                // object.  Handle the object removal here:
                if (m_ioSettings != null)
                {
                    m_ioSettings.RemoveAllFromReplicateList();
                }


                // Release each object
                if (m_sweepAcqHandler != null)
                {
                    m_sweepAcqHandler.Completed -= this.m_sweepAcqCompletedEventHandler;
                    m_sweepAcqHandler.Dispose();
                }
                if (m_iqAcqHandler != null)
                {
                    m_iqAcqHandler.Completed -= this.m_iqAcqCompletedEventHandler;
                    m_iqAcqHandler.Dispose();
                }
                if (m_logPlotFftEngine != null)
                {
                    m_logPlotFftEngine.Completed -= this.m_logPlotFftEngineCompletedEventHandler;
                    m_logPlotFftEngine.Dispose();
                }
                if (m_carrierSearchEngine != null)
                {
                    m_carrierSearchEngine.Completed -= this.m_carrierSearchEngineCompletedEventHandler;
                    m_carrierSearchEngine.Dispose();
                }
                if (m_carrierTrackingEngine != null)
                {
                    m_carrierTrackingEngine.Dispose();
                }
            }

            // The references are cleared even when disposing is false, so any later use of this
            // object sees null children rather than disposed ones.
            m_ioSettings = null;
            m_sweepAcqHandler = null;
            m_iqAcqHandler = null;
            m_logPlotFftEngine = null;
            m_carrierSearchEngine = null;
            m_carrierTrackingEngine = null;

            base.Dispose(disposing);
            m_disposed = true;
        }
        #endregion

        #region Initialization and ReleaseResources
        /// <summary>
        /// Each Completed delegate is stored in a field so Dispose can detach the same delegate
        /// instance that Initialize attached.
        /// </summary>
        IQAcqHandler m_iqAcqHandler;
        System.EventHandler m_iqAcqCompletedEventHandler;
        SASweepAcqHandler m_sweepAcqHandler;
        System.EventHandler m_sweepAcqCompletedEventHandler;
        CarrierSearchEngine m_carrierSearchEngine;
        System.EventHandler m_carrierSearchEngineCompletedEventHandler;
        CarrierTrackingEngine m_carrierTrackingEngine;
        LogPlotFftEngine m_logPlotFftEngine;
        System.EventHandler m_logPlotFftEngineCompletedEventHandler;

        // These few lines of data are used to implement the shared input output settings
        protected CopyFromSystemOnSetupType m_CopyFromSystemOnSetup;
        /// <summary>
        /// Shared SA input/output settings. Initialize adds every child's settings to its replicate
        /// list, and ApplySAInputOutputSettings pushes these values to all of them.
        /// </summary>
        protected SAInputOutputProperties m_ioSettings;

        // Measurement variables
        ArrayList m_iqAcqConditionList;
        ArrayList m_sweepAcqConditionList;

        /// <summary>
        /// GetRbw walks this table in ascending key order and takes the value of the last entry
        /// whose key does not exceed the region's start frequency.
        /// </summary>
        SortedDictionary<double, double> m_prefilterRbwTable; // Key: Rbw upper limit, value: max Rbw when prefilter is in use

        /// <summary>
        /// The condition currently being acquired. The completion handlers read these fields, which
        /// works because LaunchNextAcquisition is called once per finished region, so only one
        /// acquisition is outstanding at a time.
        /// </summary>
        IQAcqCondition m_targetFftCondition;
        SweepAcqCondition m_targetSweepCondition;

        /// <summary>
        /// Lowest and highest RawTrace indices filled in the current execution. ExecuteTask resets
        /// them to int.MaxValue and int.MinValue, and RegionFinished widens them and reports them
        /// in Newdata.
        /// </summary>
        int m_startIndex;
        int m_stopIndex;
        /// <summary>
        /// One flag per region, with FFT regions first and sweep regions after them. SetupTask
        /// sizes it, ExecuteTask clears it, and RegionFinished sets entries.
        /// </summary>
        bool[] m_regionAvailable;

        /// <summary>
        /// The children are created and their Completed events hooked before ConstructRelations and
        /// SetupDefaultParameters, because both methods reach into the children's variables and
        /// properties. The buffer dictionaries are created last, and ReleaseResources calls Clear
        /// on them, so Initialize must run before any release.
        /// </summary>
        public override void Initialize(IMac acqHandler)
        {
            // Instantiate iqAcqHandler
            m_iqAcqHandler = new IQAcqHandler(PhysicsServerLocation);
            m_iqAcqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_iqAcqCompletedEventHandler = new EventHandler(this.IQAcqHandler_Completed);
            m_iqAcqHandler.Completed += m_iqAcqCompletedEventHandler;
            m_iqAcqHandler.Initialize(null);

            // Instantiate sweepAcqHandler
            m_sweepAcqHandler = new SASweepAcqHandler(PhysicsServerLocation, 40001, DataFormatSwept.Double, false);
            m_sweepAcqHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_sweepAcqCompletedEventHandler = new EventHandler(this.SweepAcqHandler_Completed);
            m_sweepAcqHandler.Completed += m_sweepAcqCompletedEventHandler;
            m_sweepAcqHandler.Initialize(null);

            // Instantiate Carrier Search Engine & Tracking Engine
            m_carrierSearchEngine = new CarrierSearchEngine(PhysicsServerLocation, m_arrManObserver);
            m_carrierSearchEngineCompletedEventHandler = new EventHandler(this.m_cpSearchEngine_Completed);
            m_carrierSearchEngine.Completed += m_carrierSearchEngineCompletedEventHandler;
            m_carrierSearchEngine.Initialize(null);
            m_carrierTrackingEngine = new CarrierTrackingEngine(PhysicsServerLocation);
            m_carrierTrackingEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_carrierTrackingEngine.Initialize(null);

            // Instantiate LogPlotFftEngine
            m_logPlotFftEngine = new LogPlotFftEngine();
            m_logPlotFftEngineCompletedEventHandler = new EventHandler(this.LogPlotFftEngine_Completed);
            m_logPlotFftEngine.Completed += m_logPlotFftEngineCompletedEventHandler;
            m_logPlotFftEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            m_logPlotFftEngine.Initialize(null);

            // Measurement variables
            m_iqAcqConditionList = ArrayList.Synchronized(new ArrayList());
            m_sweepAcqConditionList = ArrayList.Synchronized(new ArrayList());

            // Construct relationships
            ConstructRelations();

            // Set default parameters
            SetupDefaultParameters();

            // Each child is set to copy system settings once and ask for options, then added to
            // the replicate list. ApplySAInputOutputSettings then pushes the current shared values
            // to all four at once.
            m_iqAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
            m_ioSettings.AddToReplicateList(m_iqAcqHandler.SAInputOutputs);
            m_sweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
            m_ioSettings.AddToReplicateList(m_sweepAcqHandler.SAInputOutputs);
            m_carrierSearchEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
            m_ioSettings.AddToReplicateList(m_carrierSearchEngine.SAInputOutputs);
            m_carrierTrackingEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
            m_ioSettings.AddToReplicateList(m_carrierTrackingEngine.SAInputOutputs);
            ApplySAInputOutputSettings();

            // This starting electronic attenuation is replaced in DoFftAcquisition before every IQ
            // acquisition.
            m_iqAcqHandler.ElecAttBypass = false;
            m_iqAcqHandler.ElecAttenuation = 5d;

            // Example of the lookup in GetRbw: a region starting at 200 kHz passes the 21500 and
            // 142000 keys and stops at 586000, so its RBW is capped at 27000. Below 21500 no entry
            // applies and the RBW from the hardware table is left uncapped.
            m_prefilterRbwTable = new SortedDictionary<double, double>();
            m_prefilterRbwTable.Add(21500, 3900);
            m_prefilterRbwTable.Add(142000, 27000);
            m_prefilterRbwTable.Add(586000, 160000);
            m_prefilterRbwTable.Add(1686000, 390000);
            m_prefilterRbwTable.Add(5800000, 8000000);

            _fftBufferArrayDictionary = new Dictionary<int, float[]>();
            _sweepBufferArrayDictionary = new Dictionary<int, float[]>();
            _averagedFftResultDictionary = new Dictionary<int, float[]>();
            _averagedSweepResultDictionary = new Dictionary<int, float[]>();
            _powerAndFreqInFftRegionDictionary = new SortedDictionary<float, float>();
            _powerAndFreqInSweepRegionDictionary = new SortedDictionary<float, float>();
            _psdAndFreqInFftRegionDictionary = new SortedDictionary<float, float>();
            _peakOffsetFreqAndResultsDictionary = new SortedDictionary<double, SpuriousTableResults>();
        }

        /// <summary>
        /// Ties the simulation type, location type and data source location of each of the four
        /// children to this measurement's variables, so one setting here drives them all.
        /// </summary>
        private void ConstructRelations()
        {
            // This code ensures that the SA physics (emulated or not) correctly sees the
            // simulation state, physics server and file specification.
            Utilities.CoupleVariables(m_Variables, m_iqAcqHandler.Variables, NameStrings.PhysicsDataSimulationType);
            Utilities.CoupleVariables(m_Variables, m_iqAcqHandler.Variables, NameStrings.PhysicsLocationType);
            Utilities.CoupleVariables(m_Variables, m_iqAcqHandler.Variables, NameStrings.PhysicsSourceLocation);

            Utilities.CoupleVariables(m_Variables, m_sweepAcqHandler.Variables, NameStrings.PhysicsDataSimulationType);
            Utilities.CoupleVariables(m_Variables, m_sweepAcqHandler.Variables, NameStrings.PhysicsLocationType);
            Utilities.CoupleVariables(m_Variables, m_sweepAcqHandler.Variables, NameStrings.PhysicsSourceLocation);

            Utilities.CoupleVariables(m_Variables, m_carrierSearchEngine.Variables, NameStrings.PhysicsDataSimulationType);
            Utilities.CoupleVariables(m_Variables, m_carrierSearchEngine.Variables, NameStrings.PhysicsLocationType);
            Utilities.CoupleVariables(m_Variables, m_carrierSearchEngine.Variables, NameStrings.PhysicsSourceLocation);

            Utilities.CoupleVariables(m_Variables, m_carrierTrackingEngine.Variables, NameStrings.PhysicsDataSimulationType);
            Utilities.CoupleVariables(m_Variables, m_carrierTrackingEngine.Variables, NameStrings.PhysicsLocationType);
            Utilities.CoupleVariables(m_Variables, m_carrierTrackingEngine.Variables, NameStrings.PhysicsSourceLocation);
        }

        /// <summary>
        /// The sweep defaults to the average detector with Gaussian RBW. The IQ acquirer is set to
        /// Float format, which matches IQAcqHandler_Completed reading DataFloat.
        /// </summary>
        private void SetupDefaultParameters()
        {
            m_carrierSearchEngine.FullRangeSearch = true;

            m_sweepAcqHandler.LoMode = LOMode.SLN;
            m_sweepAcqHandler.DetectorMode = DetectorMode.Average;
            m_sweepAcqHandler.ResolutionBWType = "Gaussian";
            m_sweepAcqHandler.ADCDither = true;
            m_sweepAcqHandler.LowNoiseTuning = Agilent.SA.Types.OnOffAuto.On;
            m_sweepAcqHandler.UpdateMechAttenInExtMixing = true;

            m_iqAcqHandler.LowNoiseTuning = true;
            m_iqAcqHandler.DataFormat = Agilent.SA.MAC.PhysicsEnums.DataFormat.Float;
            m_iqAcqHandler.IFAutomation = MiscEnums.IFAutomationType.IFPathOnly;
            m_iqAcqHandler.IFPathSelectionScheme = MiscEnums.IFPathSelectionScheme.A;
        }
        /// <summary>
        /// Reallocates RawTrace only when its length differs from GetResultLength, so a repeated
        /// call with unchanged settings keeps the same array.
        /// </summary>
        public override void PrepareResources()
        {
            if (RawTrace == null || RawTrace.Length != GetResultLength())
            {
                RawTrace = new Double[GetResultLength()];
            }
        }
        /// <summary>
        /// Magnifies the gaps between trace points, not the points themselves. For example,
        /// TracePoints 601 with ratio 4 gives 600·4 + 1 = 2401, and ratio 1 gives TracePoints.
        /// </summary>
        private int GetResultLength()
        {
            return (int)Math.Round((TracePoints - 1) * TracePointsMagnifyRatio + 1);
        }

        /// <summary>
        /// Drops the result traces and empties the working tables but keeps each region's IQ buffer
        /// entry, resized to zero. _peakOffsetFreqAndResultsDictionary is left as it is; SetupTask
        /// clears it.
        /// </summary>
        public override void ReleaseResources()
        {
            // SetupTask reads RawTrace.Length before anything else touches it, so after a release
            // PrepareResources, run through Enabled = true, must come before the next setup.
            RawTrace = null;
            ReferenceTrace = null;
            CancelledTrace = null;

            m_regionAvailable = null;

            foreach (KeyValuePair<Int32, ArraySegmentEx<float>> item in m_iqRawDataTable)
            {
                item.Value.Resize(0);
            }

            if (m_sweepRawDataTable != null)
            {
                m_sweepRawDataTable.Clear();
            }
            if (m_iqAcqConditionList != null)
            {
                m_iqAcqConditionList.Clear();
            }
            if (m_sweepAcqConditionList != null)
            {
                m_sweepAcqConditionList.Clear();
            }

            _fftBufferArrayDictionary.Clear();
            _sweepBufferArrayDictionary.Clear();
            _averagedFftResultDictionary.Clear();
            _averagedSweepResultDictionary.Clear();
            _powerAndFreqInFftRegionDictionary.Clear();
            _psdAndFreqInFftRegionDictionary.Clear();
            _powerAndFreqInSweepRegionDictionary.Clear();
        }

        /// <summary>
        /// Runs once per setup, in this order: shared settings, optional carrier search, carrier
        /// tracking, region planning, bucket-table build, then the acquirer and FFT engine setups.
        /// Region planning needs the LO switching frequency that tracking may detect, so tracking
        /// has to come first.
        /// </summary>
        protected override void SetupTask()
        {
            // With the optimisation off, IQ acquisitions use the system's external reference lock
            // bandwidth. With it on, each IQ condition carries its own type, which
            // DoFftAcquisition applies.
            if (!IsOptimizeExtRefLockBWType)
            {
                m_iqAcqHandler.ExtRefLockBwType = ExtRefLockBwType.UseSystemSetting;
            }

            SetPhysicsIOParams();

            StatusBits.Clear();

            // The RawTrace is only reallocated (and Initialized) if the length is incorrect.
            if (RawTrace.Length != GetResultLength())
            {
                PrepareResources();
            }
            // Need to reinitialize to min values for post processing. Could be skipped for speed during realtime processing.
            for (int ii = 0; ii < RawTrace.Length; ii++)
            {
                RawTrace[ii] = double.MinValue;
            }
            if (CancelledTrace != null)
            {
                for (int ii = 0; ii < CancelledTrace.Length; ii++)
                {
                    CancelledTrace[ii] = double.MinValue;
                }
            }

            // The search is made synchronous here. Execute is called while m_lockObj is held, then
            // Monitor.Wait releases the lock for up to 10 s until m_cpSearchEngine_Completed
            // pulses it. On timeout the search is aborted, and CenterFrequency is still read from
            // the engine.
            if (AutoTune)
            {
                m_carrierSearchEngine.HWStartFrequency = this.HWStartFrequency;
                m_carrierSearchEngine.HWStopFrequency = this.HWStopFrequency;
                m_carrierSearchEngine.SecondInputAttenuation = SecondInputAtten;

                m_carrierSearchEngine.Setup();
                lock (m_lockObj)
                {
                    m_carrierSearchEngine.Execute();
                    if (!Monitor.Wait(m_lockObj, 1000 * 10))
                    {
                        AssertUtil.DebugAssert(Name, false, "CpSearchEngine timeout occured!");
                        m_carrierSearchEngine.Abort();
                    }
                }
                CenterFrequency = m_carrierSearchEngine.CenterFrequency;
            }

            // First tracking pass: attenuation is calculated by the engine rather than fixed, with
            // a free-running trigger and the user's starting attenuation values.
            m_carrierTrackingEngine.CarrierFound = false;
            m_carrierTrackingEngine.ElecAttenForAcq = this.ElecAtten;
            m_carrierTrackingEngine.MechAttenForAcq = this.MechAtten;
            m_carrierTrackingEngine.SecondInputAttenForAcq = this.SecondInputAtten;
            m_carrierTrackingEngine.TriggerSource = TriggerSource.Free;
            m_carrierTrackingEngine.CalculateAttenValue = true;

            m_carrierTrackingEngine.HwCapabilityTable = this.HwCapabilityTable;
            m_carrierTrackingEngine.MinCarrierPower = this.MinCarrierPower;

            m_carrierTrackingEngine.IFGainOffset = 0;
            // With auto-detection off, or when both LO modes are the same, no switching frequency
            // is searched and one LO mode is chosen for tracking. The high-offset mode is used
            // when the table's switching frequency lies below StopOffset. Otherwise detection is
            // Narrow when the low-offset mode is Default and Wide for any other mode.
            if (!AutoDetectLOSwitchingFreq || LoModeForHighOffset == LoModeForLowOffset)
            {
                m_carrierTrackingEngine.DetectLOSwitchingFrequency = CarrierTrackingEngine.LOSwitchingFreqRange.None;
                if ((double)HwCapabilityTable[NameStrings.HwLoModeSwitchFrequency] < StopOffset)
                {
                    m_carrierTrackingEngine.LoMode = LoModeForHighOffset;
                }
                else
                {
                    m_carrierTrackingEngine.LoMode = LoModeForLowOffset;
                }
            }
            else
            {
                if (LoModeForLowOffset == Agilent.SA.MAC.PhysicsEnums.LOMode.Default)
                {
                    m_carrierTrackingEngine.DetectLOSwitchingFrequency = CarrierTrackingEngine.LOSwitchingFreqRange.Narrow;
                }
                else
                {
                    m_carrierTrackingEngine.DetectLOSwitchingFrequency = CarrierTrackingEngine.LOSwitchingFreqRange.Wide;
                }
            }

            // The tracking result supplies the IF gain offset. It is copied to both acquirers and
            // back into the tracking engine, so later tracking runs in LaunchNextAcquisition use
            // the same offset.
            ExecuteCarrierTrackingEngine();
            m_iqAcqHandler.IFGainOffset = m_carrierTrackingEngine.CalculatedIFGainOffset;
            m_sweepAcqHandler.IFGainOffset = m_carrierTrackingEngine.CalculatedIFGainOffset;
            m_carrierTrackingEngine.IFGainOffset = m_carrierTrackingEngine.CalculatedIFGainOffset;

            // A detected switching frequency overwrites the table entry, so
            // CalculateFftRegionSpecs below and later setups use the detected value.
            if (m_carrierTrackingEngine.DetectLOSwitchingFrequency != CarrierTrackingEngine.LOSwitchingFreqRange.None)
            {
                HwCapabilityTable[NameStrings.HwLoModeSwitchFrequency] = m_carrierTrackingEngine.LOSwitchingFreq;
            }

            // AutoTune is cleared after the first setup, so the carrier search runs again only
            // when a caller sets it again.
            AutoTune = false;

            m_iqAcqConditionList.Clear();
            m_sweepAcqConditionList.Clear();

            // Three layouts are possible. If StopOffset ≤ AmRejectionOffset, all regions are FFT
            // regions. If StartOffset ≥ AmRejectionOffset, all are sweep regions. Otherwise FFT
            // regions cover the axis up to AmRejectionOffset and sweep starts at the offset of the
            // last FFT region's stop bucket; CalculateSweepAcqCondition then moves a non-zero
            // start bucket on by one so the two do not share a point.
            if (StartOffset < AmRejectionOffset)
            {
                if (StopOffset <= AmRejectionOffset)
                {
                    CalculateFftRegionSpecs(StopOffset);
                }
                else
                {
                    // CalculateFftRegionSpecs returns the stop bucket of the last region it added,
                    // or 0 when it added none. In the second case the sweep starts at bucket 0,
                    // the StartOffset point.
                    Int32 startBucketOfLastFftRegion = CalculateFftRegionSpecs(AmRejectionOffset);
                    CalculateSweepRegionSpecs(GetOffsetFreqFromBucket(startBucketOfLastFftRegion));
                }
            }
            else
            {
                CalculateSweepRegionSpecs(StartOffset);
            }

            // Merges the first two FFT regions: region 0 is dropped, the new first region is
            // stretched down to bucket 0, and every Region is decremented to keep Region equal to
            // the list index. For example, regions 0[0..3], 1[4..20] and 2[21..80] become 0[0..20]
            // and 1[21..80].
            if (CombineFFTRegZeroAndOne && m_iqAcqConditionList.Count > 1)
            {
                m_iqAcqConditionList.RemoveAt(0);
                ((IQAcqCondition)m_iqAcqConditionList[0]).StartBucket = 0;
                foreach (IQAcqCondition acqCondition in m_iqAcqConditionList)
                {
                    acqCondition.Region--;
                }
            }

            // Each region's start maps to one past the previous region's last magnified index, and
            // its stop maps to round((stop + 0.5)·ratio), capped at the last RawTrace index. With
            // ratio 4, a region 0..3 maps to 0..14 and the next region 4..20 maps to 15..82. For
            // regions wider than one bucket, this lays the magnified regions end to end.
            _bucketNumConversionTable.Clear();
            int currentIndex = -1;
            Debug.Assert(m_iqAcqConditionList.Count == 0 || ((IQAcqCondition)m_iqAcqConditionList[0]).StartBucket == 0);
            foreach (IQAcqCondition acqCondition in m_iqAcqConditionList)
            {
                _bucketNumConversionTable[acqCondition.StartBucket] = (currentIndex + 1);
                if (acqCondition.StartBucket != acqCondition.StopBucket)
                {
                    currentIndex = (int)Math.Round((acqCondition.StopBucket + 0.5) * TracePointsMagnifyRatio);
                    currentIndex = Math.Min(RawTrace.Length - 1, currentIndex);
                    _bucketNumConversionTable[acqCondition.StopBucket] = currentIndex;
                }
            }
            foreach (SweepAcqCondition acqCondition in m_sweepAcqConditionList)
            {
                _bucketNumConversionTable[acqCondition.StartBucket] = (currentIndex + 1);
                if (acqCondition.StartBucket != acqCondition.StopBucket)
                {
                    currentIndex = (int)Math.Round((acqCondition.StopBucket + 0.5) * TracePointsMagnifyRatio);
                    currentIndex = Math.Min(RawTrace.Length - 1, currentIndex);
                    _bucketNumConversionTable[acqCondition.StopBucket] = currentIndex;
                }
            }
            // Per-setup resets: one completion flag per region, the average counter, the spur
            // table and the averaged spur buffers. Averaging therefore restarts after every setup,
            // not after every execution.
            m_regionAvailable = new Boolean[m_iqAcqConditionList.Count + m_sweepAcqConditionList.Count];
            _averageCounter = 0;
            _peakOffsetFreqAndResultsDictionary.Clear();
            foreach (KeyValuePair<int, float[]> pair in _averagedFftResultDictionary)
            {
                Array.Clear(pair.Value, 0, pair.Value.Length);
            }
            foreach (KeyValuePair<int, float[]> pair in _averagedSweepResultDictionary)
            {
                Array.Clear(pair.Value, 0, pair.Value.Length);
            }

            // Signal identification is requested only when the input is the hardware IF input and
            // SignalIDEnable is set.
            m_sweepAcqHandler.SignalIdActive = m_ioSettings.RFSignalInput == Agilent.SA.Types.RFSignalInput.Hardware_IF_Input && SignalIDEnable;
            // The RF input power range is forwarded only when the hardware reports power ranging.
            // The same check guards the other ranging-specific branches in this class.
            if (HwCapabilityTable.SafeGet(NameStrings.RFInputPowerRangingExists, false))
            {
                m_iqAcqHandler.RFInputPowerRange = RFInputPowerRange;
                m_sweepAcqHandler.RFInputPowerRange = RFInputPowerRange;
            }

            // The acquirers are set up only after the IF gain offset and power range have been
            // applied. The sweep acquirer is set up again before each sweep in DoSweepAcquisition.
            m_iqAcqHandler.Setup();
            m_sweepAcqHandler.Setup();

            // The FFT engine receives the same condition list object, not a copy, so it sees the
            // regions as planned above.
            m_logPlotFftEngine.IQAcqConditionList = m_iqAcqConditionList;
            m_logPlotFftEngine.IsAmRejectionEnabled = AMRejection;
            m_logPlotFftEngine.RecommendedWindowType = RecommendedWindowType;
            // The engine gets the magnify ratio rounded up to a power of two. For example, 3
            // becomes 4, 4 stays 4, and 1 becomes 2^0 = 1.
            m_logPlotFftEngine.TracePointsMagnifyRatio = (int)Math.Pow(2, Math.Ceiling(Math.Log(TracePointsMagnifyRatio, 2)));
            m_logPlotFftEngine.IsLowpassFilterEnabled = LowPassFilterState;
            m_logPlotFftEngine.LowpassFilterCutoffMargin = LowPassFilterMargin;
            m_logPlotFftEngine.Setup();

            // Both DANLAtten and DANLRemoval switch the FFT engine to its DANL method, while only
            // DANLAtten changes the attenuation below.
            m_logPlotFftEngine.IsDANLMethod = (MeasurementType != MeasType.PhaseNoise);

            // DANLAtten reports 0 dB electronic attenuation and the hardware's maximum mechanical
            // attenuation, or 999 when power ranging exists. DoFftAcquisition and
            // DoSweepAcquisition apply the same rule to the hardware. Other types report the FFT
            // attenuation chosen by tracking.
            if (MeasurementType == MeasType.DANLAtten)//DANL w/ atten
            {
                ElecAtten = 0d;
                MechAtten = (double)HwCapabilityTable[NameStrings.HwMaxMechAtten];
                if (HwCapabilityTable.SafeGet(NameStrings.RFInputPowerRangingExists, false))
                {
                    MechAtten = 999d;
                }
            }
            else
            {
                ElecAtten = m_carrierTrackingEngine.ElecAttenForFFT;
                MechAtten = m_carrierTrackingEngine.MechAttenForFFT;
            }
            m_ioSettings.Dirty = false;
        }

        /// <summary>
        /// Takes the lock before pulsing, as Monitor requires, which wakes the Monitor.Wait in
        /// SetupTask.
        /// </summary>
        private void m_cpSearchEngine_Completed(object sender, EventArgs e)
        {
            lock (m_lockObj)
            {
                Monitor.Pulse(m_lockObj);
            }
        }

        /// <summary>
        /// Stops the tracking engine, both acquirers and the FFT engine before the base abort.
        /// m_Aborted then stops LaunchNextAcquisition and RegionFinished from going further.
        /// </summary>
        protected override void AbortTask()
        {
            m_carrierTrackingEngine.Abort();
            m_iqAcqHandler.Abort();
            m_sweepAcqHandler.Abort();
            m_logPlotFftEngine.Abort();
            base.AbortTask();
        }

        /// <summary>
        /// When enabling, RawTrace is prepared before the children are enabled. When disabling,
        /// resources are released only after every child has been disabled.
        /// </summary>
        public override Boolean Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                if (base.Enabled)
                {
                    this.PrepareResources();
                }
                m_carrierSearchEngine.Enabled = base.Enabled;
                m_carrierTrackingEngine.Enabled = base.Enabled;
                m_iqAcqHandler.Enabled = base.Enabled;
                m_sweepAcqHandler.Enabled = base.Enabled;
                m_logPlotFftEngine.Enabled = base.Enabled;
                if (!base.Enabled)
                {
                    this.ReleaseResources();
                }
            }
        }
        #endregion
        #region Parameter calculators
        /// <summary>
        /// Builds FFT regions from StartOffset up to stopOffset. Each pass sizes an IQ acquisition
        /// from the bucket width at the region's start. The region then covers offsets up to half
        /// the achieved IF bandwidth, cut short at stopOffset, PulseMaxOffset, the LO switching
        /// frequency or the external reference switch frequency, whichever applies first. The upper
        /// offset becomes a fractional bucket, and the region takes the whole buckets from one past
        /// the previous region up to its floor.
        /// </summary>
        private Int32 CalculateFftRegionSpecs(double stopOffset)
        {

            IQAcqCondition fftCond = new IQAcqCondition();
            // Determine FFT length
            Int32 fftLength = INITIAL_FFT_LENGTH;			// Initial length
            if (IsPulseMode) { fftLength /= 4; }            // Avoid crossing pulse ON/OFF boundary
            Int32 region = 0;
            // prevStopFreq holds the first bucket of the region being built, and prevStopBucket
            // holds the fractional stop bucket of the last region. With prevStopBucket at −1, the
            // first region starts at bucket 0. The MinValue start keeps the first pass from
            // doubling the FFT length.
            double prevStopFreq = double.MinValue;
            double prevStopBucket = -1.0;
            double startFreq = StartOffset;
            bool isInPulseRegion = IsPulseMode && StartOffset < this.PulseMaxOffset;
            // Cast without a check, so the capability table must hold this entry, possibly
            // replaced by the detected value in SetupTask.
            double loSwitchingFreq = (double)HwCapabilityTable[NameStrings.HwLoModeSwitchFrequency];
            // If StartOffset is already at or above the switching frequency, every region uses the
            // high-offset LO mode.
            bool isHighLoMode = (StartOffset >= loSwitchingFreq);
            bool isOptimizeExtRefLockBW = (StartOffset >= ExtRefLockSwitchFreq);
            int prevStop1stRegion = 0;

            // The loop ends once the offset of the last region's stop bucket reaches stopOffset.
            // Before the first pass fftCond.StopBucket is 0, so the check starts at StartOffset.
            while (this.GetOffsetFreqFromBucket(fftCond.StopBucket) < stopOffset)
            {
                // Compares the previous region's width in buckets, its fractional stop minus its
                // start, against 100. For example, a region spanning buckets 0 to 42.7 makes the
                // next region use twice the FFT length.
                if (prevStopBucket - prevStopFreq < 100) { fftLength *= 2; }
                prevStopFreq = Math.Floor(prevStopBucket) + 1;//all region(point) starts from integer

                // Width in hertz of the first bucket of the new region, but no less than
                // DisplayBucketWidthLimit. With the defaults this is about 100e3·(10^(1/600) − 1)
                // ≈ 384 Hz at bucket 0.
                double minDisplayBucket = Math.Max(DisplayBucketWidthLimit, this.GetOffsetFreqFromBucket(prevStopFreq + 1) - this.GetOffsetFreqFromBucket(prevStopFreq));
                // Passes PulseMaxOffset·2.4 as the largest IF bandwidth allowed while the region
                // is still in the pulse region.
                fftCond = CalcIQAcqCondition(fftLength, minDisplayBucket, region, startFreq, PulseMaxOffset * 2.0 * 1.2);
                // The region reaches up to half the achieved IF bandwidth, which also becomes the
                // start offset passed to CalcIQAcqCondition on the next pass.
                startFreq = fftCond.IfBw / 2.0;
                if (startFreq > stopOffset)
                {
                    startFreq = stopOffset;
                }  //Don't exceed stop

                fftCond.IsInPulseRegion = isInPulseRegion;
                if (isInPulseRegion && startFreq > this.PulseMaxOffset)
                {
                    startFreq = this.PulseMaxOffset;
                    isInPulseRegion = false; 				// Stop pulse region at first IQ acq that includes the PulseMaxOffset
                }

                // Once any region starts above the switching frequency, isHighLoMode stays true,
                // so all later regions keep the high-offset LO mode.
                if (isHighLoMode || this.GetOffsetFreqFromBucket(prevStopFreq) > loSwitchingFreq)
                {
                    fftCond.LOMode = LoModeForHighOffset;
                    isHighLoMode = true;
                }
                else
                {
                    fftCond.LOMode = LoModeForLowOffset;

                }
                // A region that would cross the switching frequency is cut off there. The next
                // region then starts on the high-offset side and uses the high-offset LO mode.
                if (!isHighLoMode && startFreq > loSwitchingFreq)
                {
                    startFreq = loSwitchingFreq;
                    isHighLoMode = true;//switch to board for low loMode
                }

                // Same split as the LO mode, for the external reference lock bandwidth: Wide below
                // ExtRefLockSwitchFreq and Narrow from the region that crosses it onward.
                if (IsOptimizeExtRefLockBWType)
                {
                    if (isOptimizeExtRefLockBW || this.GetOffsetFreqFromBucket(prevStopFreq) > ExtRefLockSwitchFreq)
                    {
                        fftCond.ExtRefLockBwType = ExtRefLockBwType.Narrow;
                        isOptimizeExtRefLockBW = true;
                    }
                    else
                    {
                        fftCond.ExtRefLockBwType = ExtRefLockBwType.Wide;
                    }
                    if (!isOptimizeExtRefLockBW && startFreq > ExtRefLockSwitchFreq)
                    {
                        startFreq = ExtRefLockSwitchFreq;
                        isOptimizeExtRefLockBW = true;
                    }
                }

                // Converts the upper offset to a fractional bucket. With the defaults, 316.2 kHz
                // gives 600·0.5/1 = 300.
                prevStopBucket = (TracePoints - 1) * Math.Log10(startFreq / StartOffset) / Math.Log10(StopOffset / StartOffset);
                fftCond.StartBucket = (int)prevStopFreq;
                fftCond.StopBucket = (int)Math.Floor(prevStopBucket);
                // A region that would hold no whole bucket ends the loop and is not added to the
                // list.
                if (fftCond.StopBucket <= fftCond.StartBucket)
                {
                    if (startFreq < stopOffset)
                    {
                        prevStopBucket = fftCond.StartBucket;
                        fftCond.StopBucket = (int)prevStopBucket;
                        if (IsPulseMode && !isInPulseRegion)
                        {
                            // This is the case where there is a
                            // a first trace point outside a pulse region
                            fftCond.IsInPulseRegion = false;
                        }
                    }
                    break;
                }

                m_iqAcqConditionList.Add(fftCond);
                prevStop1stRegion = fftCond.StopBucket;
                region++;
            }
            // This is the stop bucket of the last added region, or 0 if the first pass already
            // produced an empty region.
            return prevStop1stRegion;
        }

        /// <summary>
        /// Starts from a data rate of 0.98·fftLength·minDisplayBucket and an IF bandwidth of half
        /// that, capped by the DIF capabilities. For example, 2048 points at 384.5 Hz gives about
        /// 771.7 kHz and a 385.8 kHz IF bandwidth. The loop then adjusts the bandwidth until a
        /// preview of the IQ acquirer reports a usable sample rate.
        /// </summary>
        private IQAcqCondition CalcIQAcqCondition(Int32 fftLength, double minDisplayBucket, Int32 region, double startFreq, double maxIFBWforPulse)
        {
            // Calculate IF BW
            double nominalDataRate = (FFT_SAMPLERATE_FACTOR) * fftLength * minDisplayBucket;
            double maxIFBWfromDifCapabilities = GetMaxIFBwFromDifCapabilitiesAndAMRejectionOffset();
            double ifBw = Math.Min(nominalDataRate * (FFT_OVERWRAP_RATIO), maxIFBWfromDifCapabilities);

            //Execute Preview until obtaining substitute values for the given arguments
            for (int count = 0; ; )
            {
                // After 201 passes the loop gives up with a debug assertion, and the condition is
                // built from the settings last previewed.
                if (count > 200)
                {
                    AssertUtil.DebugAssert("LogPlot:CalcIQAcqCondition", count > 500, "Faild to escape from the loop");
                    break;
                }
                count++;
                //Increase fftLength automatically
                if (ifBw < startFreq * 2.0)
                {
                    fftLength *= 2;
                    nominalDataRate = (FFT_SAMPLERATE_FACTOR) * fftLength * minDisplayBucket;
                    ifBw = Math.Min(nominalDataRate * (FFT_OVERWRAP_RATIO), maxIFBWfromDifCapabilities);
                }

                // Each preview leaves these settings on the shared IQ acquirer. DoFftAcquisition
                // later sets IFBW again from the chosen condition.
                m_iqAcqHandler.IFBW = ifBw;
                m_iqAcqHandler.FilterShape = RBWType.FlatTop;
                m_iqAcqHandler.SampleTime = 0;
                m_iqAcqHandler.PreviewSettings();

                // Find the SampleRate (1/sampleInterval)
                double sampleRate = 1 / m_iqAcqHandler.SampleInterval;
                //adjust Ifbw not to be in the flat region
                bool isIfbwAllowedInCoveragedOfOnePointPulse = ((IsPulseMode && startFreq < PulseMaxOffset && m_iqAcqHandler.ActualIFBw > maxIFBWforPulse));
                // The IF bandwidth shrinks by 10% per pass while the previewed sample rate exceeds
                // the nominal data rate. It also shrinks while a pulse-region acquisition has an
                // actual IF bandwidth above maxIFBWforPulse.
                if (sampleRate > nominalDataRate || isIfbwAllowedInCoveragedOfOnePointPulse)
                {
                    //reduce IFBW until obtaining valid sampling rate
                    ifBw *= 0.9;
                }
                else
                {
                    // Good sample rate exists!
                    break;
                }
            }

            // The returned condition records the achieved IF bandwidth and sample rate, with the
            // nominal data rate as RequiredSampleRate and the possibly doubled fftLength as
            // AcqPoints. The averaging number is 1, and the buckets and LO mode are placeholders
            // that CalculateFftRegionSpecs overwrites.
            double sampleRat = 1 / m_iqAcqHandler.SampleInterval;
            //Make IQ Acquisition condition
            return new IQAcqCondition(region, m_iqAcqHandler.ActualIFBw, nominalDataRate, sampleRat, fftLength, 1, 0, 0, 0, LOMode.Default);
        }

        /// <summary>
        /// Returns the smallest MaxIFBw among DIF capability entries whose half-bandwidth reaches
        /// AmRejectionOffset, or double.MaxValue when none does. For example, with
        /// AmRejectionOffset 1 MHz, entries of 1 MHz and 10 MHz give 10 MHz, because 1 MHz/2 is
        /// below the offset.
        /// </summary>
        private double GetMaxIFBwFromDifCapabilitiesAndAMRejectionOffset()
        {
            Hashtable[] dif = (Hashtable[])HwCapabilityTable[NameStrings.DifCapabilities];
            double availableIFBw = double.MaxValue;
            foreach (Hashtable difCap in dif)
            {
                if (difCap["MaxIFBw"] != null)
                {
                    double ifBw = (double)difCap["MaxIFBw"];
                    if (AmRejectionOffset <= (ifBw / 2) && ifBw < availableIFBw)
                    {
                        availableIFBw = ifBw;
                    }
                }
            }
            return availableIFBw;
        }

        #region Parameter calculators Sweep
        /// <summary>
        /// In auto mode the RBW candidate is 0.119·startFreq; otherwise it is the span divided by
        /// the entered SpanRbwRatio. The achieved ratio is written back to SpanRbwRatio in both
        /// modes. The entered ratio is kept in a local copy first, so the second region in manual
        /// mode still uses the user's value.
        /// </summary>
        private void CalculateSweepRegionSpecs(double startFreq)
        {
            double rbw = 0;
            double spanRbwRatio = SpanRbwRatio;
            if (SpanRbwRatioAuto)
            {
                rbw = GetRbw(0.119 * startFreq, startFreq);
                SpanRbwRatio = (StopOffset - startFreq) / rbw;
            }
            else
            {
                rbw = GetRbw((StopOffset - startFreq) / spanRbwRatio, startFreq);
                SpanRbwRatio = (StopOffset - startFreq) / rbw;
            }
            // One sweep covers everything when the RBW is at least 820 kHz, the span ratio
            // StopOffset/startFreq is under 4, or StopOffset is below MIN_2ND_SWEEP_START_FREQ.
            if (rbw >= 820e3 || (StopOffset / startFreq < 4) || StopOffset < MIN_2ND_SWEEP_START_FREQ)
            {
                var acqCond = CalculateSweepAcqCondition(0, startFreq, StopOffset, rbw);//calc all sweep condition at once
                m_sweepAcqConditionList.Add(acqCond);
                return;
            }

            // The split point is the geometric mean of the start and stop, but no lower than 15
            // MHz. For example, 1 MHz to 100 MHz gives √1e14 = 10 MHz, which is raised to 15 MHz.
            double secondStart = Math.Max(Math.Sqrt(startFreq * StopOffset), MIN_2ND_SWEEP_START_FREQ);
            SweepAcqCondition acqCondition = CalculateSweepAcqCondition(0, startFreq, secondStart, rbw);
            m_sweepAcqConditionList.Add(acqCondition);

            if (SpanRbwRatioAuto)
            {
                // The second region gets its own RBW, sized from its own start frequency.
                rbw = GetRbw(0.119 * secondStart, secondStart);
            }
            else
            {
                rbw = GetRbw((StopOffset - secondStart) / spanRbwRatio, secondStart);
            }
            acqCondition = CalculateSweepAcqCondition(1, secondStart, StopOffset, rbw);
            m_sweepAcqConditionList.Add(acqCondition);
        }
        /// <summary>
        /// Snaps the candidate to the hardware RBW table, then applies the prefilter cap for this
        /// start frequency. If the snapped value exceeds the cap, the cap itself is snapped.
        /// GetRbwFromHwTable rounds up to a table entry, so the result can sit slightly above the
        /// cap.
        /// </summary>
        private double GetRbw(double candidate, double startFreq)
        {
            double builtInRbw = GetRbwFromHwTable(candidate);
            double builtInRbwUpperLimit = builtInRbw;//limit by prefilter's rbw
            foreach (KeyValuePair<double, double> pair in m_prefilterRbwTable)
            {
                if (pair.Key > startFreq) { break; }
                builtInRbwUpperLimit = pair.Value;
            }
            if (builtInRbw > builtInRbwUpperLimit)
            {
                builtInRbw = GetRbwFromHwTable(builtInRbwUpperLimit);
            }
            return builtInRbw;
        }

        /// <summary>
        /// When the LO cannot sweep, the candidate is returned unchanged. Otherwise candidates
        /// above 1 MHz become 1 MHz, exact keys are returned as they are, others round up to the
        /// next larger key, and values above every key get the largest key. An empty table returns
        /// NaN.
        /// </summary>
        private double GetRbwFromHwTable(double candidate)
        {
            if (!IoUtils.IsLOCanSweep)
            {
                return candidate;
            }

            if (candidate > 1e6)
            {
                return 1e6;
            }
            SortedList rbwNoiseTable = (SortedList)HwCapabilityTable[NameStrings.HwGaussianRbwNoiseTable];    // RBW vs BWnoise ratio
            if (rbwNoiseTable.Count != 0)
            {
                if (rbwNoiseTable.ContainsKey(candidate))
                {
                    return candidate;
                }

                foreach (DictionaryEntry entry in rbwNoiseTable)
                {
                    if ((double)entry.Key > candidate)
                    {
                        return (double)entry.Key;
                    }
                }
                return (double)rbwNoiseTable.GetKey(rbwNoiseTable.Count - 1);
            }
            AssertUtil.DebugAssert(Name, false, "GaussianRbwNoiseTable is empty");
            return double.NaN;
        }

        /// <summary>
        /// Needs an exact key match. GetRbwFromHwTable normally returns table keys, but a candidate
        /// returned unchanged or clamped to 1 MHz may miss and get 1.06 instead.
        /// </summary>
        private double GetNoiseBwRatio(double rbw)
        {
            SortedList rbwNoiseTable = (SortedList)HwCapabilityTable[NameStrings.HwGaussianRbwNoiseTable]; // RBW vs BWnoise ratio
            if (!rbwNoiseTable.Contains(rbw)) { return NoiseBW_Factor_Default; }
            return (double)rbwNoiseTable[rbw];
        }

        /// <summary>
        /// Widens the region by two bucket widths at each end and tunes to CenterFrequency plus the
        /// middle of the widened offsets. The handler is set up and previewed so its automatic
        /// sweep time can act as a minimum. For example, rbw 10 kHz, a 4 kHz start bucket width and
        /// factor 20 give a rate of 10e3·4e3/44 ≈ 909 kHz/s, so a 9 MHz span sweeps in about 9.9 s
        /// with ceil(5·9e6/4e3) = 11250 points.
        /// </summary>
        private SweepAcqCondition CalculateSweepAcqCondition(int region, double startFreq, double stopFreq, double rbw)
        {
            int startBucket = (int)Math.Floor((TracePoints - 1) * Math.Log10(startFreq / StartOffset) / Math.Log10(StopOffset / StartOffset));
            int stopBucket = (int)Math.Floor((TracePoints - 1) * Math.Log10(stopFreq / StartOffset) / Math.Log10(StopOffset / StartOffset));
            double startBucketWidth = GetOffsetFreqFromBucket(startBucket + 1) - GetOffsetFreqFromBucket(startBucket);
            double stopBucketWidth = GetOffsetFreqFromBucket(stopBucket) - GetOffsetFreqFromBucket(stopBucket - 1);

            startFreq -= (startBucketWidth * 2);
            stopFreq += (stopBucketWidth * 2);
            double span = stopFreq - startFreq;
            double centerFreq = (startFreq + stopFreq) / 2 + CenterFrequency;

            m_sweepAcqHandler.CenterFrequency = centerFreq;
            m_sweepAcqHandler.Span = span;
            m_sweepAcqHandler.ResolutionBW = rbw;
            m_sweepAcqHandler.Setup();
            m_sweepAcqHandler.PreviewSettings();

            double dataCreationRate = rbw * startBucketWidth / ((2.2) * FftAvgNumFactor);
            double sweepTime = span / dataCreationRate;
            if (!Double.IsNaN(m_sweepAcqHandler.AutoSweepTimeSec) && sweepTime < m_sweepAcqHandler.AutoSweepTimeSec)
            {
                sweepTime = m_sweepAcqHandler.AutoSweepTimeSec;
            }
            // Aims for about five sweep points per start bucket width, capped at 15000 before
            // magnification and at 40001 after.
            int sweepPoints = (int)Math.Ceiling(5.0 * span / startBucketWidth);
            if (sweepPoints > 15000) { sweepPoints = 15000; }
            // A non-zero start bucket is moved on by one, so a sweep following FFT regions starts
            // just past the last FFT bucket.
            if (startBucket != 0) { startBucket++; }
            sweepPoints = (int)Math.Min(40001, Math.Round(sweepPoints * TracePointsMagnifyRatio));
            return new SweepAcqCondition(region, rbw, centerFreq, CenterFrequency, span, sweepTime, sweepPoints, startBucket, stopBucket, null);
        }

        /// <summary>
        /// Copies the inputs into the tracking engine and runs it. The external attenuation is the
        /// amplitude correction at CenterFrequency minus AmplitudeAdjustment. The results are read
        /// straight after Execute, and StatusBits is cleared first, so bits collected before this
        /// call are lost.
        /// </summary>
        private void ExecuteCarrierTrackingEngine()
        {
            StatusBits.Clear();
            m_carrierTrackingEngine.CenterFrequency = CenterFrequency;
            m_carrierTrackingEngine.ElecAttenEnable = ElecAttenEnable;
            m_carrierTrackingEngine.OverdriveMAtten = OverdriveMAtten;
            m_carrierTrackingEngine.MaxDriveLevel = MaxDriveLevel;
            m_carrierTrackingEngine.SearchSpan = SearchSpan;
            m_carrierTrackingEngine.SearchAccuracy = SearchAccuracy;
            m_carrierTrackingEngine.MechAttenStepSize = MechAttenStepSize;
            double ampcor = m_ioSettings.UseMPAdapter ?
                GetMPAdapterAmpcorValue(CenterFrequency) : GetAmpcorValue(CenterFrequency);
            m_carrierTrackingEngine.ExternalAtten = -1 * AmplitudeAdjustment + ampcor;
            m_carrierTrackingEngine.UsePreSelector = UsePreselector;
            m_carrierTrackingEngine.LowBandSwitchBypass = LowBandSwitchBypass;
            m_carrierTrackingEngine.MinMAttenValue = MinMAttenValue;

            if (HwCapabilityTable.SafeGet(NameStrings.RFInputPowerRangingExists, false))
            {
                m_carrierTrackingEngine.RFInputPowerRange = RFInputPowerRange;
            }

            // AutoTune always uses combined mechanical and electronic adjustment, and also drops
            // electronic attenuation when the top offset passes BAND_ZERO_LIMIT. Without AutoTune
            // the user's AttenAdjustMethod applies.
            if (AutoTune)
            {
                if (CenterFrequency + StopOffset > BAND_ZERO_LIMIT)
                {
                    m_carrierTrackingEngine.ElecAttenEnable = false;
                }
                m_carrierTrackingEngine.AttenAdjustMethod = CarrierTrackingEngine.AdjustMethod.MAttenAndEAtten;
            }
            else
            {
                m_carrierTrackingEngine.AttenAdjustMethod = AttenAdjustMethod;
            }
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

            m_carrierTrackingEngine.PreAmpMode = PreAmpMode;

            m_carrierTrackingEngine.PreSelectorOffset = PreSelectorOffset;

            m_carrierTrackingEngine.Setup();
            m_carrierTrackingEngine.Execute();

            foreach (DictionaryEntry entry in m_carrierTrackingEngine.StatusBits)
            {
                StatusBits[entry.Key] = entry.Value;
            }

            // The carrier power goes to the FFT engine as well as to the CarrierPower output,
            // which later scales the FFT results and the mixer-level corrections.
            m_logPlotFftEngine.CarrierPower = m_carrierTrackingEngine.CarrierPower;
            CarrierFound = m_carrierTrackingEngine.CarrierFound;
            CarrierPower = m_carrierTrackingEngine.CarrierPower;
            // In phase-noise mode with tracking on and a carrier found, the drift is added to
            // CenterFrequency. Each sweep condition's tuning frequency moves by the same delta,
            // and CarrierFrequency is updated so swept offsets stay measured from the new carrier.
            // IQ conditions store no frequency because DoFftAcquisition reads CenterFrequency
            // itself.
            if (CarrierTracking && (MeasurementType == MeasType.PhaseNoise) && m_carrierTrackingEngine.CarrierFound)
            {
                CenterFrequency += m_carrierTrackingEngine.DeltaFrequency;
                for (int regionIndex = 0; regionIndex < m_sweepAcqConditionList.Count; regionIndex++)
                {
                    SweepAcqCondition sweepCond = (SweepAcqCondition)m_sweepAcqConditionList[regionIndex];
                    sweepCond.AcqCenterFrequency += m_carrierTrackingEngine.DeltaFrequency;
                    sweepCond.CarrierFrequency = CenterFrequency;
                    m_sweepAcqConditionList[regionIndex] = sweepCond;
                }
            }

        }
        #endregion

        #endregion //"Parameter calculators"
        #region FFT acquirer
        /// <summary>
        /// Starts one execution. The FFT spur dictionaries are cleared, the average count is
        /// raised, the index range and region flags are reset, and every condition is queued. In
        /// phase-noise mode the carrier is tracked once more before the first acquisition.
        /// </summary>
        protected override void ExecuteTask()
        {
            _powerAndFreqInFftRegionDictionary.Clear();
            _psdAndFreqInFftRegionDictionary.Clear();
            // The count grows by one per execution until it reaches AverageNumber, and SetupTask
            // resets it to 0. It is passed to the spur search as its averaging count.
            if (_averageCounter < AverageNumber) { _averageCounter++; }

            m_startIndex = int.MaxValue;
            m_stopIndex = int.MinValue;
            Array.Clear(m_regionAvailable, 0, m_regionAvailable.Length);

            // The FFT regions are queued from the highest region down, with one entry per average,
            // and the sweep regions follow in order. Conditions built in CalcIQAcqCondition start
            // with AvgNumber 1.
            m_acqQueue.Clear();
            for (int region = m_iqAcqConditionList.Count - 1; region >= 0; region--) // Descending order so that AM rejection is low-to-high
            {
                for (int avgCount = 0; avgCount < ((IQAcqCondition)m_iqAcqConditionList[region]).AvgNumber; avgCount++)
                {
                    IQAcqCondition cond = (IQAcqCondition)m_iqAcqConditionList[region];
                    cond.AvgCount = avgCount;
                    m_acqQueue.Enqueue(cond);
                }
            }
            for (int region = 0; region < m_sweepAcqConditionList.Count; region++)
            {
                m_acqQueue.Enqueue(m_sweepAcqConditionList[region]);
            }

            // This re-track keeps the FFT attenuation chosen in SetupTask (CalculateAttenValue
            // off), uses the user's trigger source, and skips LO switching detection.
            if (MeasurementType == MeasType.PhaseNoise)
            {
                m_carrierTrackingEngine.ElecAttenForAcq = m_carrierTrackingEngine.ElecAttenForFFT;
                m_carrierTrackingEngine.MechAttenForAcq = m_carrierTrackingEngine.MechAttenForFFT;
                m_carrierTrackingEngine.TriggerSource = TriggerSource;
                m_carrierTrackingEngine.CalculateAttenValue = false;
                m_carrierTrackingEngine.DetectLOSwitchingFrequency = CarrierTrackingEngine.LOSwitchingFreqRange.None;
                ExecuteCarrierTrackingEngine();
            }

            // With no carrier found, Completed is raised at once without acquiring, and RawTrace
            // keeps whatever values it already held.
            if (!CarrierFound)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else
            {
                LaunchNextAcquisition();
            }
        }

        /// <summary>
        /// Dequeues one condition and starts it; an empty queue or an abort does nothing.
        /// Out-of-pulse regions in pulse mode go straight to ProcessOutofPulseRegion without
        /// acquiring. IQ regions may re-track the carrier with the region's LO mode first.
        /// </summary>
        private void LaunchNextAcquisition()
        {
            if (!m_Aborted)
            {
                if (m_acqQueue.Count > 0)
                {
                    AcqConditionBase condition = (AcqConditionBase)m_acqQueue.Dequeue();
                    if (IsPulseMode && !condition.IsInPulseRegion)
                    {
                        m_Thread.SignalEvent("ProcessOutofPulseRegion", condition);
                        return;
                    }
                    if (condition is IQAcqCondition)
                    {
                        if (CarrierTracking && MeasurementType == MeasType.PhaseNoise)
                        {
                            m_carrierTrackingEngine.CenterFrequency = CenterFrequency;
                            m_carrierTrackingEngine.TriggerSource = TriggerSource.Free;
                            m_carrierTrackingEngine.LoMode = ((IQAcqCondition)condition).LOMode;
                            ExecuteCarrierTrackingEngine();
                        }
                        DoFftAcquisition((IQAcqCondition)condition);
                    }
                    else
                    {
                        DoSweepAcquisition((SweepAcqCondition)condition);
                    }
                }
            }
        }

        /// <summary>
        /// Records the condition as the current FFT target and loads it into the IQ acquirer. The
        /// completion is handled by IQAcqHandler_Completed.
        /// </summary>
        private void DoFftAcquisition(IQAcqCondition condition)
        {
            if (InstrumentEventLogger.IsRecording)
            {
                Dictionary<string, object> properties = new Dictionary<string, object>();
                PropertyInfo[] info = condition.GetType().GetProperties();
                foreach (PropertyInfo prop in info)
                {
                    object value = prop.GetValue(condition, null);
                    if (value != null)
                    {
                        properties[prop.Name] = value.ToString();
                    }
                }
                InstrumentEventLogger.SendXRayInformation("DoFftAcquisition:" + condition.Region, properties);
            }
            m_targetFftCondition = condition;
            m_iqAcqHandler.CenterFrequency = this.CenterFrequency;
            m_iqAcqHandler.IFBW = condition.IfBw;
            // Requests 1.5× the FFT length; for example, 4096 points gives 6144.
            m_iqAcqHandler.AcquisitionPoints = (Int32)(condition.AcqPoints * IQ_ACQ_LENGTH_FACTOR);
            m_iqAcqHandler.LOMode = condition.LOMode;
            // The amplitude correction at CenterFrequency comes from the multi-port adapter tables
            // or the normal tables, depending on the shared input setting.
            double ampcor = m_ioSettings.UseMPAdapter ?
                GetMPAdapterAmpcorValue(CenterFrequency) : GetAmpcorValue(CenterFrequency);
            m_iqAcqHandler.ExternalAtten = -1d * AmplitudeAdjustment + ampcor;

            m_iqAcqHandler.LowBandSwitchBypass = this.LowBandSwitchBypass;
            m_iqAcqHandler.UsePreSelector = this.UsePreselector;
            m_iqAcqHandler.ResourceLock = this.ResourceLock;
            m_iqAcqHandler.PreAmpMode = this.PreAmpMode;

            m_iqAcqHandler.PreSelectorOffset = this.PreSelectorOffset;

            m_iqAcqHandler.ExtRefLockBwType = condition.ExtRefLockBwType;

            // Same attenuation rule as SetupTask: tracking's FFT values, or 0 dB electronic with
            // maximum (or 999) mechanical attenuation for DANLAtten.
            if (MeasurementType != MeasType.DANLAtten)
            {
                m_iqAcqHandler.ElecAttenuation = m_carrierTrackingEngine.ElecAttenForFFT;
                m_iqAcqHandler.MechAttenuation = m_carrierTrackingEngine.MechAttenForFFT;
            }
            else
            {
                m_iqAcqHandler.ElecAttenuation = 0d;
                m_iqAcqHandler.MechAttenuation = (double)HwCapabilityTable[NameStrings.HwMaxMechAtten];
                if (HwCapabilityTable.SafeGet(NameStrings.RFInputPowerRangingExists, false))
                {
                    m_iqAcqHandler.MechAttenuation = 999d;
                }
            }

            m_iqAcqHandler.SecondInputAttenuation = SecondInputAtten;

            // With a file data source, each region reads its own raw data file, named with the
            // region number.
            if (PhysicsLocationType == LocationType.File)
            {
                m_iqAcqHandler.DataSourceLocation = @"C:\temp\Rawdatas\IqRawData" + condition.Region.ToString() + ".txt";
            }
            if (!m_Aborted)
            {
                m_iqAcqHandler.Execute();
                if (MeasurementType != MeasType.DANLAtten)
                {
                    ElecAtten = m_carrierTrackingEngine.ElecAttenForFFT;
                    MechAtten = m_carrierTrackingEngine.MechAttenForFFT;
                }
            }
        }

        /// <summary>
        /// Records the condition as the current sweep target and loads its RBW, VBW
        /// (RBW·VbwRbwRatio), tuning frequency, span, time and point count into the swept acquirer.
        /// Setup is repeated before each sweep here, whereas the IQ acquirer is set up only in
        /// SetupTask. SweepAcqHandler_Completed handles the result.
        /// </summary>
        private void DoSweepAcquisition(SweepAcqCondition condition)
        {
            if (InstrumentEventLogger.IsRecording)
            {
                Dictionary<string, object> properties = new Dictionary<string, object>();
                PropertyInfo[] info = condition.GetType().GetProperties();
                foreach (PropertyInfo prop in info)
                {
                    object value = prop.GetValue(condition, null);
                    if (value != null)
                    {
                        properties[prop.Name] = value.ToString();
                    }
                }
                InstrumentEventLogger.SendXRayInformation("DoSweepAcquisition:" + condition.Region, properties);
            }
            m_targetSweepCondition = condition;

            // The attenuation outputs show the sweep values while a sweep runs. RegionFinished
            // sets them back to the FFT values when the measurement completes.
            if (MeasurementType != MeasType.DANLAtten)
            {
                ElecAtten = m_carrierTrackingEngine.ElecAttenForSweep;
                MechAtten = m_carrierTrackingEngine.MechAttenForSweep;
            }

            m_sweepAcqHandler.ResolutionBW = condition.Rbw;
            m_sweepAcqHandler.VideoBW = condition.Rbw * VbwRbwRatio;
            m_sweepAcqHandler.CenterFrequency = condition.AcqCenterFrequency;
            m_sweepAcqHandler.Span = condition.Span;
            m_sweepAcqHandler.SweepTime = condition.SweepTime;
            m_sweepAcqHandler.DataAmount = condition.SweepPoints;

            m_sweepAcqHandler.SweepEngine.AmpcorHandler = (IAmpcorHandler)AmpcorHandler;
            m_sweepAcqHandler.SweepEngine.MPAdapterAmpcorHandler = (IMPAdapterAmpcorHandler)MPAdapterAmpcorHandler;
            m_sweepAcqHandler.AmplitudeAdjustment = AmplitudeAdjustment;
            m_sweepAcqHandler.LowBandSwitchBypass = this.LowBandSwitchBypass;
            m_sweepAcqHandler.UsePreSelector = this.UsePreselector;
            m_sweepAcqHandler.ResourceLock = this.ResourceLock;
            m_sweepAcqHandler.NoiseCorrections = this.NoiseCorrections;

            m_sweepAcqHandler.PreAmpMode = this.PreAmpMode;

            m_sweepAcqHandler.PreSelectorOffset = PreSelectorOffset;

            if (MeasurementType != MeasType.DANLAtten)
            {
                m_sweepAcqHandler.ElecAttenuation = m_carrierTrackingEngine.ElecAttenForSweep;
                m_sweepAcqHandler.MechAttenuation = m_carrierTrackingEngine.MechAttenForSweep;
            }
            else
            {
                m_sweepAcqHandler.ElecAttenuation = 0;
                m_sweepAcqHandler.MechAttenuation = (double)HwCapabilityTable[NameStrings.HwMaxMechAtten];
                if (HwCapabilityTable.SafeGet(NameStrings.RFInputPowerRangingExists, false))
                {
                    m_sweepAcqHandler.MechAttenuation = 999d;
                }
            }
            m_sweepAcqHandler.SecondInputAttenuation = SecondInputAtten;

            if (PhysicsLocationType == LocationType.File)
            {
                m_sweepAcqHandler.DataSourceLocation = @"C:\temp\Rawdatas\SweptRawData" + condition.Region.ToString() + ".txt";
            }

            if (!m_Aborted)
            {
                m_sweepAcqHandler.Setup();
                m_sweepAcqHandler.Execute();

                if (MeasurementType != MeasType.DANLAtten)
                {
                    ElecAtten = m_carrierTrackingEngine.ElecAttenForSweep;
                    MechAtten = m_carrierTrackingEngine.MechAttenForSweep;
                }
            }
        }

        /// <summary>
        /// Raises an exception if fewer points arrived than the condition's AcqPoints. A
        /// higher-than-planned sample rate is only written to the trace log. The IQ data is copied
        /// into the region's reusable buffer, 3·AcqPoints floats long, which is allocated at 98304
        /// floats on first use and regrown when too small. Status bits are merged, and the
        /// condition is handed to ExecuteFftEngine on m_Thread.
        /// </summary>
        private void IQAcqHandler_Completed(object sender, EventArgs e)
        {
            if (m_iqAcqHandler.ActualAcquisitionPoints < m_targetFftCondition.AcqPoints)
            {
                throw new Exception(@"Actual acquisition points is lower than the requested value.");
            }
            if (1 / m_iqAcqHandler.SampleInterval > m_targetFftCondition.SampleRate)
            {
                double rate = (1 / m_iqAcqHandler.SampleInterval) / m_targetFftCondition.SampleRate;
                Trace.WriteLine(@"SampleRate is higher than the requested value: rate =" + rate.ToString());
            }

            // Store the data in the local table.
            if (!m_iqRawDataTable.ContainsKey(m_targetFftCondition.Region))
            {
                m_iqRawDataTable[m_targetFftCondition.Region] = new ArraySegmentEx<float>();
                AllocSegment(m_iqRawDataTable[m_targetFftCondition.Region], MAX_FFT_LENGTH * 3);
            }
            ArraySegmentEx<float> rawData = m_iqRawDataTable[m_targetFftCondition.Region];
            Int32 length = (Int32)(m_targetFftCondition.DataLength * IQ_ACQ_LENGTH_FACTOR);
            if (rawData.MaxLength < length)
            {
                //The length of the m_iqAcqHandler is different from the previous one -> Alloc new segment
                GetArrayManager<float>().ClearSegment(rawData);
                AllocSegment(rawData, length);
            }
            if (rawData.Length != length)
            {
                rawData.Resize(length);
            }
            rawData.CopyFrom(m_iqAcqHandler.DataFloat, 0, 0, (Int32)(m_targetFftCondition.DataLength * IQ_ACQ_LENGTH_FACTOR));
            m_targetFftCondition.RawData = rawData;

            foreach (DictionaryEntry entry in m_iqAcqHandler.StatusBits)
            {
                StatusBits[entry.Key] = entry.Value;
            }

            // Launch the FFT very soon.
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("ExecuteFftEngine", m_targetFftCondition);
            }
        }

        /// <summary>
        /// The cutoff depends on LowPassFilterMode. All uses the offset of this region's stop
        /// bucket. Highest uses the smaller of StopOffset and AmRejectionOffset for every region.
        /// Any other value raises an exception.
        /// </summary>
        private void ExecuteFftEngine(object arg)
        {
            // Fire off the next IQ acq ASAP to minimize VCO slew!
            LaunchNextAcquisition();
            IQAcqCondition maxFftCondition = (IQAcqCondition)arg;
            switch (LowPassFilterMode)
            {
                case (LowPassFilterModeType.All):
                    m_logPlotFftEngine.LowpassFilterCutoffFreq = GetOffsetFreqFromBucket(maxFftCondition.StopBucket);
                    break;
                case (LowPassFilterModeType.Highest):
                    m_logPlotFftEngine.LowpassFilterCutoffFreq = Math.Min(StopOffset, AmRejectionOffset);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(@"Not supported LowPassFilterMode Type:" + this.LowPassFilterMode);
            }
            m_logPlotFftEngine.Execute(maxFftCondition);
        }

        /// <summary>
        /// Merges the status bits and copies NumValidBuckets values into the region's reusable
        /// array, then hands the condition to ProcessSweptTrace. Unlike the IQ path, an abort drops
        /// the data before anything is stored.
        /// </summary>
        private void SweepAcqHandler_Completed(object sender, EventArgs e)
        {
            if (m_Aborted)
            {
                return;
            }
            foreach (DictionaryEntry entry in m_sweepAcqHandler.StatusBits)
            {
                StatusBits[entry.Key] = entry.Value;
            }

            if (!m_sweepRawDataTable.Contains(m_targetSweepCondition.Region)
                || ((double[])m_sweepRawDataTable[m_targetSweepCondition.Region]).Length < m_sweepAcqHandler.NumValidBuckets)
            {
                m_sweepRawDataTable[m_targetSweepCondition.Region] = new double[m_sweepAcqHandler.NumValidBuckets];
            }

            m_targetSweepCondition.Data = (double[])m_sweepRawDataTable[m_targetSweepCondition.Region];
            Array.Copy(m_sweepAcqHandler.Data, m_targetSweepCondition.Data, m_sweepAcqHandler.NumValidBuckets);

            m_Thread.SignalEvent("ProcessSweptTrace", m_targetSweepCondition);
        }

        /// <summary>
        /// Turns the FFT result for one region into RawTrace values. Each output point averages the
        /// FFT bins between its bucket edges, divides by the window's noise bandwidth (fftBin·ENBW)
        /// and by a power reference, and takes 10·log10. The sender is the condition the FFT engine
        /// finished.
        /// </summary>
        private void LogPlotFftEngine_Completed(object sender, EventArgs e)
        {
            IQAcqCondition condition = (IQAcqCondition)sender;

            double fftBin = condition.SampleRate / condition.ResultLength; // FFT is 2-sided
            double nbw = fftBin * DspVector.Misc_WindowEnbw(RecommendedWindowType, condition.AcqPoints);
            ArraySegmentEx<float> avgTrace = condition.FFTResult;

            double peakXIndex = 0;
            double actualPowerLevel; // V^2
            bool isHwSupportRFInputPowerRanging = HwCapabilityTable.SafeGet(NameStrings.RFInputPowerRangingExists, false);
            if (MeasurementType == MeasType.PhaseNoise) //Calculate peak position 
            {
                int regionHalf = 0; //This is the index of the beginning of the second half of the FFT output. This is where the results are negative frequencies.

                // The peak search starts only in the second half of the FFT when the IF bandwidth
                // exceeds CenterFrequency, at bin ceil((SampleRate − CenterFrequency)/2/fftBin).
                if (condition.IfBw > CenterFrequency)
                {
                    regionHalf = (int)Math.Ceiling((condition.SampleRate - CenterFrequency) / 2 / fftBin);
                }

                // With AM rejection, or in DANL modes, the reference bin is the middle of the
                // result and the power reference is 1. Without AM rejection in phase-noise mode,
                // the reference is the carrier power turned into V², 10^((CarrierPower −
                // GetVoltsSqToDbm())/10). With tracking on, the reference bin is the peak found by
                // a coarse maximum and a three-point refinement.
                if (AMRejection)
                {
                    peakXIndex = (int)Math.Round((condition.ResultLength - 1) / 2d);
                    actualPowerLevel = 1.0;
                }
                else
                {
                    if (CarrierTracking) // May not be necessary b/c we've already been tracking the carrier in the region of the FFT.
                    {
                        int P_start = FindPeakIndex(avgTrace, condition.ResultLength, regionHalf); // Find peak coarse
                        if (P_start > 0 && P_start < condition.ResultLength - 1)
                        {
                            CarrierTrackingEngine.CalcPeakIndex(new double[] { P_start - 1, avgTrace[P_start - 1] },
                                new double[] { P_start, avgTrace[P_start] },
                                new double[] { P_start + 1, avgTrace[P_start + 1] }, out peakXIndex); // Find peak fine
                        }
                        else
                        {
                            peakXIndex = 0;
                        }
                    }
                    else
                    {
                        peakXIndex = (int)Math.Round((condition.ResultLength - 1) / 2d);
                    }
                    actualPowerLevel = Math.Pow(10, (CarrierPower - ActiveInput.GetVoltsSqToDbm()) / 10);
                }
            }
            else // carrier power is not known, so raw value is calculated by refering 0 in FFT. This is because raw value is in dBm.
            {
                peakXIndex = (int)Math.Round((condition.ResultLength - 1) / 2d);
                actualPowerLevel = 1.0;
            }
            if (isHwSupportRFInputPowerRanging && MeasurementType != MeasType.PhaseNoise && !AMRejection) { actualPowerLevel = Math.Pow(10, (CarrierPower - ActiveInput.GetVoltsSqToDbm()) / 10); }

            // Integer ratio of the result length to the acquired points. Each bin is divided by it
            // before summing.
            int scalingFactorForZeroPad = condition.ResultLength / condition.AcqPoints;
            double startFreq, stopFreq;
            // Walks the magnified RawTrace indices of the region. Edges at i ± 0.5 become
            // fractional bin positions, offset in hertz divided by fftBin, measured from the
            // reference bin. Summing stops when AccumulateFreqDomainTrace returns null, so later
            // indices keep their previous values.
            for (int i = GetActualBucket(condition.StartBucket); i <= GetActualBucket(condition.StopBucket); i++) // From each output sample (bucket), get an output value in the log plot.
            {
                startFreq = GetOffsetFreqFromBucket(i - 0.5, TracePointsMagnifyRatio); // "Bucket" = output sample
                stopFreq = GetOffsetFreqFromBucket(i + 0.5, TracePointsMagnifyRatio);
                double delX1 = startFreq / fftBin + peakXIndex;
                double delX2 = stopFreq / fftBin + peakXIndex; // find the X index in magResults array corresponding to the specific freq bin offset values

                double? sum = LogPlotUtilities.AccumulateFreqDomainTrace(delX1, delX2, avgTrace.Length, (int index) => { return (double)(avgTrace[index] / scalingFactorForZeroPad); }, (double d) => d);
                if (sum == null) break;
                // Average bin power per hertz of noise bandwidth, relative to the power reference.
                // A sum equal to (delX2 − delX1)·nbw·actualPowerLevel gives 0 dB.
                RawTrace[i] = 10.0 * Math.Log10((double)sum / ((delX2 - delX1) * nbw * actualPowerLevel));
                // For DANLAtten without power ranging, the value becomes an absolute level:
                // converted from V² to dBm, then corrected by the maximum mechanical attenuation
                // and by the FFT mixer level, CarrierPower minus FFT attenuation.
                if (MeasurementType == MeasType.DANLAtten && !isHwSupportRFInputPowerRanging)
                {
                    RawTrace[i] += ActiveInput.GetVoltsSqToDbm();
                    RawTrace[i] -= (double)HwCapabilityTable[NameStrings.HwMaxMechAtten]; // Substitute "ElecAtten=0dB, MechAtten=Max, Mixerlevel=caliblevel" for calibration level
                    RawTrace[i] -= MixerLevelForFft(); // This compensates for atten setting
                }
            }

            if (SpurSearchState)
            {
                SearchSpuriousInFftRegion(condition, fftBin, nbw, peakXIndex, avgTrace, actualPowerLevel);
            }
            RegionFinished(condition.Region, AcqMethod.FFT);
        }

        /// <summary>
        /// Hands the FFT bins inside this region's bucket edges to the spur search. The stop of the
        /// searched range is AmRejectionOffset rather than the region's own top. Bin frequencies
        /// outside the edges are pulled halfway toward them; for example, with 100 Hz bins and an
        /// edge at 1030 Hz, a bin at 1000 Hz is placed at (1030 + 1100)/2 = 1065 Hz.
        /// </summary>
        private void SearchSpuriousInFftRegion(IQAcqCondition condition, double fftBin, double nbw, double peakXIndex, ArraySegmentEx<float> avgTrace, double referenceY)
        {
            double startBucketFreq = GetOffsetFreqFromBucket(GetActualBucket(condition.StartBucket) - 0.5, TracePointsMagnifyRatio);
            double stopBucketFreq = GetOffsetFreqFromBucket(GetActualBucket(condition.StopBucket) + 0.5, TracePointsMagnifyRatio);

            int startBucketPos = (int)Math.Floor(startBucketFreq / fftBin + peakXIndex);
            int stopBucketPos = (int)Math.Ceiling(stopBucketFreq / fftBin + peakXIndex);

            int length = stopBucketPos - startBucketPos + 1;

            AllocateBuffer(_averagedFftResultDictionary, condition.Region, length);

            LogPlotSpuriousSearchParams param = new LogPlotSpuriousSearchParams
            {
                NumAverage = _averageCounter,
                MeasStart = startBucketFreq,
                MeasStop = AmRejectionOffset,
                NumFreqPoints = length,
                IsFft = true,
                ThresholdFactor = _spurThresholdFactor,
                MinThreshold = _spurMinThreshold,
                CarrierPower = 10 * Math.Log10(referenceY),

                GetMagPowerFunc = (int i) => avgTrace[i + startBucketPos],
                GetTraceFreqFunc = (int i) =>
                {
                    double freq = ((startBucketPos - (int)peakXIndex) + i) * fftBin;
                    if (freq < startBucketFreq)
                    {
                        freq = (startBucketFreq + (freq + fftBin)) / 2;
                    }
                    if (freq > stopBucketFreq)
                    {
                        freq = (stopBucketFreq + (freq - fftBin)) / 2;
                    }
                    return (float)freq;
                },
                CreatePsdAction = (float freq, float power) => _psdAndFreqInFftRegionDictionary.Add(freq, power - (float)(10 * Math.Log10(nbw))),
                AvgResult = _averagedFftResultDictionary[condition.Region],
                PowerAndFreqDic = _powerAndFreqInFftRegionDictionary
            };
            LogPlotSpuriousSearch logPlotSpuriousSearch = new LogPlotSpuriousSearch(null)
            {
                Params = param
            };
            UpdateSpuriousResultDic(condition.Region, CenterFrequency, _fftBufferArrayDictionary, _psdAndFreqInFftRegionDictionary, logPlotSpuriousSearch);
        }

        /// <summary>
        /// Allocates a new zeroed array only when the region has none or the length changed, so a
        /// length change discards any averaged values kept in that region's buffer.
        /// </summary>
        private static void AllocateBuffer(Dictionary<int, float[]> traceBufferDictionary, int regionNumber, int length)
        {
            bool containsRegion = traceBufferDictionary.ContainsKey(regionNumber);
            bool allocateBuffer = (!containsRegion || traceBufferDictionary[regionNumber].Length != length);
            if (allocateBuffer)
            {
                traceBufferDictionary[regionNumber] = new float[length];
            }
        }

        /// <summary>
        /// Removes stored peaks strictly between the two frequencies. The keys are copied to a list
        /// first because a SortedDictionary cannot be changed while it is enumerated.
        /// </summary>
        private void RemovePeakOffsetInRegion(double startBucketFreq, double stopBucketFreq)
        {
            var offsetFreqList = (from pair in _peakOffsetFreqAndResultsDictionary
                                  where pair.Key > startBucketFreq && pair.Key < stopBucketFreq
                                  select pair.Key).ToList();

            foreach (double offsetFreq in offsetFreqList)
            {
                _peakOffsetFreqAndResultsDictionary.Remove(offsetFreq);
            }
        }

        /// <summary>
        /// Hands a decimated copy of the sweep to the spur search, keeping about one point per
        /// third of an RBW. The factor is floor(length·Rbw/(3·width)), roughly Rbw/(3·bin); for
        /// example, 30 kHz RBW with 1 kHz bins keeps every 10th point, and the factor is never
        /// below 1. Points are converted from dB to linear, and indices past the trace return null.
        /// </summary>
        private void SearchSpuriousInSweepRegion(SweepAcqCondition condition, double bin, double[] avgTrace, double carrierPower)
        {
            _powerAndFreqInSweepRegionDictionary.Clear();
            double startSweepFreq = condition.AcqCenterFrequency - condition.Span / 2 - condition.CarrierFrequency;
            double startBucketFreq = GetOffsetFreqFromBucket(GetActualBucket(condition.StartBucket) - 0.5, TracePointsMagnifyRatio);
            double stopBucketFreq = GetOffsetFreqFromBucket(GetActualBucket(condition.StopBucket) + 0.5, TracePointsMagnifyRatio);

            int startBucketPos = (int)Math.Floor((startBucketFreq - startSweepFreq) / bin);
            int stopBucketPos = (int)Math.Ceiling((stopBucketFreq - startSweepFreq) / bin);
            int length = stopBucketPos - startBucketPos + 1;
            int decimationFactor = (int)Math.Floor(length * condition.Rbw / (3.0 * (stopBucketFreq - startBucketFreq)));
            if (decimationFactor == 0)
            {
                decimationFactor = 1;
            }

            int numFreqPointsForMaxSearch = length / decimationFactor;
            AllocateBuffer(_averagedSweepResultDictionary, condition.Region, numFreqPointsForMaxSearch);
            LogPlotSpuriousSearchParams param = new LogPlotSpuriousSearchParams
            {
                NumAverage = _averageCounter * 3,
                MeasStart = startBucketFreq,
                MeasStop = stopBucketFreq,
                NumFreqPoints = numFreqPointsForMaxSearch,
                SweptResBandwidth = condition.Rbw,
                SweptVideoBandwidth = condition.Rbw * VbwRbwRatio,
                IsFft = false,
                ThresholdFactor = _spurThresholdFactor,
                MinThreshold = _spurMinThreshold,
                CarrierPower = carrierPower,
                GetMagPowerFunc = (int i) =>
                {
                    int index = i * decimationFactor + startBucketPos;
                    return index >= avgTrace.Length ? default(float?) : (float)Math.Pow(10, avgTrace[index] / 10);
                },
                GetTraceFreqFunc = (int i) =>
                {
                    double freq = startBucketFreq + bin * (i * decimationFactor);
                    if (freq < startBucketFreq)
                    {
                        freq = (startBucketFreq + (freq + bin)) / 2;
                    }
                    if (freq > stopBucketFreq)
                    {
                        freq = (stopBucketFreq + (freq - bin)) / 2;
                    }
                    return (float)freq;
                },
                CreatePsdAction = null,
                AvgResult = _averagedSweepResultDictionary[condition.Region],
                PowerAndFreqDic = _powerAndFreqInSweepRegionDictionary
            };
            LogPlotSpuriousSearch logPlotSpuriousSearch = new LogPlotSpuriousSearch(null)
            {
                Params = param
            };
            UpdateSpuriousResultDic(condition.Region, condition.AcqCenterFrequency, _sweepBufferArrayDictionary, _powerAndFreqInSweepRegionDictionary, logPlotSpuriousSearch);
        }
        /// <summary>
        /// Averages the new data and copies the frequency-sorted values into the region's buffer.
        /// FFT regions other than region 0 stop there. FFT regions are queued from the highest
        /// region down, so region 0 comes last, and the FFT dictionaries, cleared only in
        /// ExecuteTask, still hold what earlier FFT regions added. Peaks are then searched, stored
        /// peaks in the measured range are dropped, and the new ones are registered.
        /// </summary>
        private void UpdateSpuriousResultDic(int regionNum,
                                             double centerFreq,
                                             Dictionary<int, float[]> bufferArrayDictionary,
                                             SortedDictionary<float, float> traceAndFreqDic,
                                             LogPlotSpuriousSearch logPlotSpuriousSearch)
        {
            logPlotSpuriousSearch.CalculateAverage();

            AllocateBuffer(bufferArrayDictionary, regionNum, traceAndFreqDic.Count);
            traceAndFreqDic.Values.CopyTo(bufferArrayDictionary[regionNum], 0);

            if (logPlotSpuriousSearch.Params.IsFft && regionNum != 0)
            {
                return;
            }

            var spuriousPeakFreqAndHeightDic = logPlotSpuriousSearch.SearchSpurious(bufferArrayDictionary[regionNum]);
            RemovePeakOffsetInRegion(logPlotSpuriousSearch.Params.MeasStart, logPlotSpuriousSearch.Params.MeasStop);

            RegisterSpurious(logPlotSpuriousSearch.Params.PowerAndFreqDic, spuriousPeakFreqAndHeightDic, centerFreq);

            if (InstrumentEventLogger.IsRecording)
            {
                Dictionary<string, object> properties = new Dictionary<string, object>();
                var offsetFreqList = _peakOffsetFreqAndResultsDictionary.Keys.ToArray();
                var powerList = _peakOffsetFreqAndResultsDictionary.Values.Select(val => val.Power).ToArray();
                var jitterList = _peakOffsetFreqAndResultsDictionary.Values.Select(val => val.Jitter).ToArray();
                properties.Add("OffsetFreq", offsetFreqList);
                properties.Add("Power", powerList);
                properties.Add("Jitter", jitterList);
                InstrumentEventLogger.SendXRayInformation("PeakOffsetFreqAndPowerDictionaryOnExecute", properties);
            }
        }
        /// <summary>
        /// Refines each spur index with a parabola through its neighbours when the index is
        /// interior and both neighbours are spaced within 0.01 Hz of each other; otherwise the
        /// point is used as it is. Jitter is √(2·10^(P/10))/fc/2π; for example, P = −60 and fc = 1
        /// GHz give about 2.25e−13. When two spurs share a key, the first one kept wins.
        /// </summary>
        private void RegisterSpurious(SortedDictionary<float, float> orderedPowerAndFreqInAllRegionDictionary,
                                      Dictionary<int, double> spuriousXIndicesAndHeights,
                                      double centerFrequency)
        {
            List<float> powerList = orderedPowerAndFreqInAllRegionDictionary.Values.ToList();
            List<float> freqList = orderedPowerAndFreqInAllRegionDictionary.Keys.ToList();
            foreach (var spuriousPair in spuriousXIndicesAndHeights)
            {
                double peakOffsetFreq = 0;
                double peakPower = 0;

                var peakIndex = spuriousPair.Key;
                bool canCalculateParabola = peakIndex > 0 && peakIndex < powerList.Count - 1 &&
                                            Math.Abs((freqList[peakIndex] - freqList[peakIndex - 1]) - (freqList[peakIndex + 1] - freqList[peakIndex])) <= 0.01f;

                if (!canCalculateParabola)
                {
                    peakOffsetFreq = freqList[peakIndex];
                    peakPower = powerList[peakIndex];
                }
                else
                {
                    LogPlotSpuriousSearchUtility.CalcPeakOffsetFreqAndPower(freqList[peakIndex - 1], powerList[peakIndex - 1],
                                                                            freqList[peakIndex], powerList[peakIndex],
                                                                            freqList[peakIndex + 1], powerList[peakIndex + 1],
                                                                            out peakOffsetFreq, out peakPower);
                }
                peakOffsetFreq = LogPlotSpuriousSearchUtility.CorrectSpuriousOffsetFreqWithinOffsetRange(peakOffsetFreq, StartOffset, StopOffset);

                double jitter = Math.Sqrt(2 * Math.Pow(10, (peakPower / 10))) / centerFrequency / (2 * Math.PI);
                if (!_peakOffsetFreqAndResultsDictionary.ContainsKey(peakOffsetFreq))
                    _peakOffsetFreqAndResultsDictionary.Add(peakOffsetFreq, new SpuriousTableResults { Power = peakPower, Jitter = jitter, SpuriousHeight = spuriousPair.Value });
            }

            if (InstrumentEventLogger.IsRecording)
            {
                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("Freq & Power", orderedPowerAndFreqInAllRegionDictionary.ToArray());
                properties.Add("Freq", orderedPowerAndFreqInAllRegionDictionary.Keys.ToArray());
                properties.Add("Power", orderedPowerAndFreqInAllRegionDictionary.Values.ToArray());
                InstrumentEventLogger.SendXRayInformation("OrderedPowerAndFreqInAllRegionDictionaryOnSpuriousSearch", properties);
            }
        }

        /// <summary>
        /// Starts the next acquisition first, then fills this sweep region of RawTrace. Each sample
        /// is converted from dB to linear relative to the carrier, averaged over the sweep points
        /// inside each bucket, and divided by the noise bandwidth (noise ratio·RBW). For example, a
        /// 10 kHz RBW missing from the table uses 10.6 kHz.
        /// </summary>
        private void ProcessSweptTrace(object arg)
        {
            LaunchNextAcquisition();
            SweepAcqCondition condition = (SweepAcqCondition)arg;
            double startSweepFreq = condition.AcqCenterFrequency - (condition.Span / 2) - condition.CarrierFrequency;
            double bin = condition.Span / (condition.SweepPoints - 1);
            double nbw = GetNoiseBwRatio(condition.Rbw) * condition.Rbw;
            double[] avgTrace = condition.Data;
            double startFreq = 0;
            double stopFreq = 0;
            double startVbPosition = 0;
            double stopVbPosition = 0;
            var isHwSupportRFInputPowerRanging = HwCapabilityTable.SafeGet(NameStrings.RFInputPowerRangingExists, false);

            // DANLAtten uses a zero reference so the sweep values stay absolute, and the
            // corrections below then remove the attenuation or the measured carrier power.
            double carrierPower = this.m_carrierTrackingEngine.CarrierPower;
            if (MeasurementType == MeasType.DANLAtten)
            {
                carrierPower = 0;
            }

            for (int i = GetActualBucket(condition.StartBucket); i <= GetActualBucket(condition.StopBucket); i++)
            {
                startFreq = GetOffsetFreqFromBucket(i - 0.5, TracePointsMagnifyRatio);
                stopFreq = GetOffsetFreqFromBucket(i + 0.5, TracePointsMagnifyRatio);
                startVbPosition = (startFreq - startSweepFreq) / bin;
                stopVbPosition = (stopFreq - startSweepFreq) / bin;

                double? sum = LogPlotUtilities.AccumulateFreqDomainTrace(startVbPosition, stopVbPosition, avgTrace.Length, (int index) => { return avgTrace[index]; }, (double d) => { return Math.Pow(10, (d - carrierPower) / 10); });
                // When the bucket range runs past the sweep data the loop stops, leaving the
                // remaining indices unchanged.
                if (sum == null) break;

                RawTrace[i] = 10 * Math.Log10((double)sum / ((stopVbPosition - startVbPosition) * nbw));
                if (MeasurementType == MeasType.DANLAtten)
                {
                    if (!isHwSupportRFInputPowerRanging)
                    {
                        RawTrace[i] -= (double)HwCapabilityTable[NameStrings.HwMaxMechAtten];
                        RawTrace[i] -= MixerLevelForSweep();
                    }
                    else
                    {
                        RawTrace[i] -= CarrierPower; //"Spectrum / MA no atten, input ovld level / mixer level, ignore ref line, atten on, noise present"
                    }
                }
            }

            if (SpurSearchState)
            {
                SearchSpuriousInSweepRegion(condition, bin, avgTrace, CarrierPower);
            }

            RegionFinished(condition.Region, AcqMethod.Sweep);
        }

        /// <summary>
        /// With a magnify ratio of 1, bucket numbers are already RawTrace indices. Otherwise only
        /// region start and stop buckets registered in SetupTask can be looked up, and any other
        /// number raises KeyNotFoundException.
        /// </summary>
        private int GetActualBucket(int bucketNum)
        {
            if (TracePointsMagnifyRatio.Equals(1)) { return bucketNum; }

            return _bucketNumConversionTable[bucketNum];
        }

        /// <summary>
        /// Starts the next acquisition, marks the region's RawTrace points as having no data, and
        /// finishes the region without acquiring.
        /// </summary>
        private void ProcessOutofPulseRegion(object arg)
        {
            LaunchNextAcquisition();
            AcqConditionBase condition = (AcqConditionBase)arg;
            for (int i = GetActualBucket(condition.StartBucket); i <= GetActualBucket(condition.StopBucket); i++)
            {
                RawTrace[i] = double.MinValue;
            }

            RegionFinished(condition.Region, condition.AcqMethod);
        }

        /// <summary>
        /// Widens the filled index range with this region, marks it done (sweep regions after the
        /// FFT flags) and raises Newdata while any region is still outstanding. When all are done
        /// it restores the FFT attenuation outputs and raises Completed. FFT regions report Rbw and
        /// Vbw as 0, and sweep regions report their own RBW, VBW and span ratio. After an abort the
        /// flag is set but neither event fires.
        /// </summary>
        private void RegionFinished(int region, AcqMethod method)
        {
            if (AcqMethod.FFT == method)
            {
                Rbw = 0d;
                Vbw = 0d;
                var iqAcqCondition = (IQAcqCondition)m_iqAcqConditionList[region];
                if (GetActualBucket(iqAcqCondition.StartBucket) < m_startIndex)
                {
                    m_startIndex = GetActualBucket(iqAcqCondition.StartBucket);
                }
                if (GetActualBucket(iqAcqCondition.StopBucket) > m_stopIndex)
                {
                    m_stopIndex = GetActualBucket(iqAcqCondition.StopBucket);
                }
            }
            else
            {
                var sweepAcqCondition = (SweepAcqCondition)m_sweepAcqConditionList[region];
                if (GetActualBucket(sweepAcqCondition.StartBucket) < m_startIndex)
                {
                    m_startIndex = GetActualBucket(sweepAcqCondition.StartBucket);
                }
                if (GetActualBucket(sweepAcqCondition.StopBucket) > m_stopIndex)
                {
                    m_stopIndex = GetActualBucket(sweepAcqCondition.StopBucket);
                }

                Rbw = sweepAcqCondition.Rbw;
                Vbw = sweepAcqCondition.Rbw * VbwRbwRatio;
                SpanRbwRatio = sweepAcqCondition.Span / sweepAcqCondition.Rbw;

                region += m_iqAcqConditionList.Count;
            }

            // Checks if there are still regions missing before the log plot measurement is done
            m_regionAvailable[region] = true;
            if (!m_Aborted)
            {
                foreach (bool available in m_regionAvailable)
                {
                    if (!available)
                    {
                        EventHelper.SafeInvokeEvent(Newdata, this, new LogPlotNewDataEventArgs(m_startIndex, m_stopIndex));
                        return;
                    }
                }
                ElecAtten = m_carrierTrackingEngine.ElecAttenForFFT;
                MechAtten = m_carrierTrackingEngine.MechAttenForFFT;
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cancels the reference noise floor from the given trace over every region's RawTrace
        /// index range. If RawTrace and ReferenceTrace are missing or differ in length,
        /// CancelledTrace is set to null instead.
        /// </summary>
        public void DoDANLCancellation(double[] input)
        {
            if (RawTrace != null && ReferenceTrace != null && RawTrace.Length == ReferenceTrace.Length)
            {
                foreach (IQAcqCondition iqAcqCondition in m_iqAcqConditionList)
                {
                    SubtractDanlFromTarget(input, GetActualBucket(iqAcqCondition.StartBucket), GetActualBucket(iqAcqCondition.StopBucket));
                }
                foreach (SweepAcqCondition sweepAcqCondition in m_sweepAcqConditionList)
                {
                    SubtractDanlFromTarget(input, GetActualBucket(sweepAcqCondition.StartBucket), GetActualBucket(sweepAcqCondition.StopBucket));
                }
            }
            else
            {
                CancelledTrace = null;
            }
        }
        /// <summary>
        /// Reallocates CancelledTrace only when its length differs from the input, so points
        /// outside the regions, or holding double.MinValue, keep their previous or zero value.
        /// Inputs are floored at Reference + Threshold, which keeps the log argument positive. For
        /// example, with a −100 dB reference and 0.01 threshold, −99 gives −105.9, and −100.005 is
        /// floored to −99.99, giving about −126.4.
        /// </summary>
        private void SubtractDanlFromTarget(double[] input, int start, int stop)
        {
            if (CancelledTrace == null || CancelledTrace.Length != input.Length)
            {
                CancelledTrace = new double[input.Length];
            }

            for (int i = start; i <= stop; i++)
            {
                if (input[i] != double.MinValue)
                {
                    double newPower = 0;
                    double noisePower = Math.Pow(10, (ReferenceTrace[i] / 10));
                    if (input[i] > ReferenceTrace[i] + Threshold)
                    {
                        newPower = Math.Pow(10, (input[i] / 10));
                    }
                    else
                    {
                        newPower = Math.Pow(10, ((ReferenceTrace[i] + Threshold) / 10));
                    }

                    CancelledTrace[i] = 10 * Math.Log10(newPower - noisePower);
                }
            }
        }
        #endregion

        /// <summary>
        /// Mixer level is the carrier power minus the electronic and mechanical attenuation chosen
        /// by tracking, once for FFT settings and once for sweep settings. The DANLAtten branches
        /// subtract it.
        /// </summary>
        private double MixerLevelForFft()
        {
            return CarrierPower - m_carrierTrackingEngine.ElecAttenForFFT - m_carrierTrackingEngine.MechAttenForFFT;
        }
        private double MixerLevelForSweep()
        {
            return CarrierPower - m_carrierTrackingEngine.ElecAttenForSweep - m_carrierTrackingEngine.MechAttenForSweep;
        }
        /// <summary>
        /// Geometric mapping from bucket to offset. A ratio argument lets the same formula take
        /// magnified RawTrace indices; for example, with ratio 4, index 1200 maps to the same
        /// offset as bucket 300.
        /// </summary>
        public double GetOffsetFreqFromBucket(double bucket, double tracePointsMgnifyRatio = 1)
        {
            return StartOffset * Math.Pow(StopOffset / StartOffset, bucket / ((TracePoints - 1) * tracePointsMgnifyRatio));
        }

        /// <summary>
        /// Inverse of GetOffsetFreqFromBucket over the magnified length, floored and capped at the
        /// last RawTrace index. Offsets below StartOffset give negative buckets because there is no
        /// lower clamp.
        /// </summary>
        public int GetBucketFromOffsetFreq(double freq)
        {
            int bucket = (int)Math.Floor(GetdBucketFromOffsetFreqInDouble(freq));
            return Math.Min(bucket, GetResultLength() - 1);
        }

        /// <summary>
        /// Same inverse as GetBucketFromOffsetFreq, but rounded to the nearest bucket.
        /// </summary>
        public int GetRoundedBucketFromOffsetFreq(double freq)
        {
            int bucket = (int)Math.Round(GetdBucketFromOffsetFreqInDouble(freq));
            return Math.Min(bucket, GetResultLength() - 1);
        }

        private double GetdBucketFromOffsetFreqInDouble(double freq)
        {
            return (GetResultLength() - 1) * Math.Log10(freq / StartOffset) / Math.Log10(StopOffset / StartOffset);
        }

        /// <summary>
        /// Returns the index of the largest value from startIndex on, keeping the first on ties, or
        /// the middle of the trace when startIndex is past the end.
        /// </summary>
        private int FindPeakIndex(ArraySegmentEx<float> input, int length, int startIndex) // Finds the index of the max each point of the sampled FFT data (after carrier shifted to zero Hz)
        {
            if (startIndex >= length) { return length / 2; }
            int peakIndex = -1;
            double peakValue = Double.MinValue;
            for (int i = startIndex; i < length; i++)
            {
                if (input[i] > peakValue)
                {
                    peakIndex = i;
                    peakValue = input[i];
                }
            }
            return peakIndex;
        }

        /// <summary>
        /// Sums the correction of every enabled table that has data, each rebuilt at the given
        /// frequency with zero span so its first Y value is the correction there. Each call changes
        /// the handlers' CenterFreq and Span.
        /// </summary>
        private double GetAmpcorValue(double cf)
        {
            double ampcor = 0;
            for (int ii = 0; ii < AmpcorHandler.Length; ii++)
            {
                if (AmpcorHandler[ii].On && AmpcorHandler[ii].Spectrum != null)
                {
                    AmpcorHandler[ii].CenterFreq = cf;
                    AmpcorHandler[ii].Span = 0;
                    AmpcorHandler[ii].BuildFromXY();
                    ampcor += ((IXYData)AmpcorHandler[ii].Spectrum).Y[0];
                }
            }
            return ampcor;
        }

        private double GetMPAdapterAmpcorValue(double cf)
        {
            double ampcor = 0;
            for (int ii = 0; ii < MPAdapterAmpcorHandler.Length; ii++)
            {
                if (MPAdapterAmpcorHandler[ii].On && MPAdapterAmpcorHandler[ii].Spectrum != null)
                {
                    MPAdapterAmpcorHandler[ii].CenterFreq = cf;
                    MPAdapterAmpcorHandler[ii].Span = 0;
                    MPAdapterAmpcorHandler[ii].BuildFromXY();
                    ampcor += ((IXYData)MPAdapterAmpcorHandler[ii].Spectrum).Y[0];
                }
            }
            return ampcor;
        }

        #region Variables

        #region Variables_CommonAmongMACs

        /// <summary> Ampcor engine handling structure.</summary>
        [System.ComponentModel.Category("Spot Frequency Parameters")]
        public AmpcorHandler AmpcorHandler
        {
            get { return (AmpcorHandler)m_Variables["AmpcorHandler"].Value; }
        }

        /// <summary> Ampcor engine handling structure.</summary>
        [System.ComponentModel.Category("Spot Frequency Parameters")]
        public MPAdapterAmpcorHandler MPAdapterAmpcorHandler
        {
            get { return (MPAdapterAmpcorHandler)m_Variables["MPAdapterAmpcorHandler"].Value; }
        }
        #endregion

        #region Variables_ForLogPlot
        #region Inputs

        [System.ComponentModel.Category("Log Plot Parameters")]
        public bool AutoTune
        {
            get { return (bool)m_Variables["AutoTune"].Value; }
            set { m_Variables["AutoTune"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double CenterFrequency
        {
            get { return (double)m_Variables["CenterFrequency"].Value; }
            // ExecuteCarrierTrackingEngine writes this property when carrier tracking moves the
            // carrier, and SetupTask writes it after an AutoTune search.
            set { m_Variables["CenterFrequency"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double CarrierDrift
        {
            get { return (double)m_Variables["CarrierDrift"].Value; }
            set { m_Variables["CarrierDrift"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public bool CarrierTracking
        {
            get { return (bool)m_Variables["CarrierTracking"].Value; }
            set { m_Variables["CarrierTracking"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double CarrierPower
        {
            get { return (double)m_Variables["CarrierPower"].Value; }
            set { m_Variables["CarrierPower"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Guid ResourceLock
        {
            get { return (Guid)m_Variables["ResourceLock"].Value; }
            set { m_Variables["ResourceLock"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean NoiseCorrections
        {
            get { return (Boolean)m_Variables["Noise Corrections"].Value; }
            set { m_Variables["Noise Corrections"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean LowBandSwitchBypass
        {
            get { return (Boolean)m_Variables["LowBandSwitchBypass"].Value; }
            set { m_Variables["LowBandSwitchBypass"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean UsePreselector
        {
            get { return (Boolean)m_Variables["UsePreSelector"].Value; }
            set { m_Variables["UsePreSelector"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double FftAvgNumFactor
        {
            get { return (double)m_Variables["FftAvgNumFactor"].Value; }
            set { m_Variables["FftAvgNumFactor"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double ElecAtten
        {
            get { return (double)m_Variables["ElecAtten"].Value; }
            set { m_Variables["ElecAtten"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double MechAtten
        {
            get { return (double)m_Variables["MechAtten"].Value; }
            set { m_Variables["MechAtten"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double SecondInputAtten
        {
            get { return (double)m_Variables["SecondInputAtten"].Value; }
            set { m_Variables["SecondInputAtten"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public MeasType MeasurementType
        {
            // Stored under "MeasType" in m_Variables, not under the property's own name.
            get { return (MeasType)m_Variables["MeasType"].Value; }
            set { m_Variables["MeasType"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean AttenAuto
        {
            get { return (Boolean)m_Variables["AttenAuto"].Value; }
            set { m_Variables["AttenAuto"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean AMRejection
        {
            get { return (Boolean)m_Variables["AMRejection"].Value; }
            set { m_Variables["AMRejection"].Value = value; }
        }


        [System.ComponentModel.Category("Log Plot Parameters")]
        public double[] ReferenceTrace
        {
            get { return (double[])m_Variables["ReferenceTrace"].Value; }
            set { m_Variables["ReferenceTrace"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double StartOffset
        {
            get { return (Double)m_Variables["StartOffset"].Value; }
            set { m_Variables["StartOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double StopOffset
        {
            get { return (Double)m_Variables["StopOffset"].Value; }
            set { m_Variables["StopOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double AmRejectionOffset
        {
            get { return (Double)m_Variables["AmRejectionOffset"].Value; }
            set { m_Variables["AmRejectionOffset"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double Threshold
        {
            get { return (Double)m_Variables["Threshold"].Value; }
            set { m_Variables["Threshold"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Int32 TracePoints
        {
            get { return (Int32)m_Variables["TracePoints"].Value; }
            // Together with TracePointsMagnifyRatio this sets RawTrace's length through
            // GetResultLength. Changing either makes the next SetupTask reallocate RawTrace.
            set { m_Variables["TracePoints"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double SearchSpan
        {
            get { return (double)m_Variables["SearchSpan"].Value; }
            set { m_Variables["SearchSpan"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public CarrierTrackingEngine.Accuracy SearchAccuracy
        {
            get { return (CarrierTrackingEngine.Accuracy)m_Variables["SearchAccuracy"].Value; }
            set { m_Variables["SearchAccuracy"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double MechAttenStepSize
        {
            get { return (double)m_Variables["MechAttenStepSize"].Value; }
            set { m_Variables["MechAttenStepSize"].Value = value; }
        }
        #region Physics Related Public Members

        [System.ComponentModel.Category("Log Plot Parameters")]
        public SimulationType PhysicsSimulationType
        {
            get { return (SimulationType)m_Variables["DataSourceSimulationType"].Value; }
            set { m_Variables["DataSourceSimulationType"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public LocationType PhysicsLocationType
        {
            get { return (LocationType)m_Variables["DataSourceLocationType"].Value; }
            set { m_Variables["DataSourceLocationType"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public string PhysicsServerLocation
        {
            get { return (string)m_Variables["PhysicsServerLocation"].Value; }
            set { m_Variables["PhysicsServerLocation"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public string PhysicsSourceLocation
        {
            get { return (string)m_Variables["DataSourceLocation"].Value; }
            set { m_Variables["DataSourceLocation"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Double Rbw
        {
            get { return (Double)m_Variables["Rbw"].Value; }
            set { m_Variables["Rbw"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Double Vbw
        {
            get { return (Double)m_Variables["Vbw"].Value; }
            set { m_Variables["Vbw"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Double VbwRbwRatio
        {
            get { return (Double)m_Variables["VbwRbwRatio"].Value; }
            set { m_Variables["VbwRbwRatio"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Double SpanRbwRatio
        {
            get { return (Double)m_Variables["SpanRbwRatio"].Value; }
            set { m_Variables["SpanRbwRatio"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean SpanRbwRatioAuto
        {
            get { return (Boolean)m_Variables["SpanRbwRatioAuto"].Value; }
            set { m_Variables["SpanRbwRatioAuto"].Value = value; }
        }

        #endregion

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double ExternalAtten
        {
            get { return (Double)m_Variables["ExternalAtten"].Value; }
            set { m_Variables["ExternalAtten"].Value = value; }
        }


        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean ElecAttenEnable
        {
            get { return (Boolean)m_Variables["ElecAttenEnable"].Value; }
            set { m_Variables["ElecAttenEnable"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public IRFInputPowerRange RFInputPowerRange
        {
            // Read with SafeGetValue, while the setter indexes the variable directly, so the key
            // must already exist when setting.
            get { return m_Variables.SafeGetValue<IRFInputPowerRange>(NameStrings.RFInputPowerRange); }
            set { m_Variables[NameStrings.RFInputPowerRange].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean OverdriveMAtten
        {
            get { return (Boolean)m_Variables["OverdriveMAtten"].Value; }
            set { m_Variables["OverdriveMAtten"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double MinMAttenValue
        {
            get { return (Double)m_Variables["MinMAttenValue"].Value; }
            set { m_Variables["MinMAttenValue"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double MaxDriveLevel
        {
            get { return (Double)m_Variables["MaxDriveLevel"].Value; }
            set { m_Variables["MaxDriveLevel"].Value = value; }
        }


        [System.ComponentModel.Category("Log Plot Parameters")]
        public double AmplitudeAdjustment
        {
            get { return (double)m_Variables["AmplitudeAdjustment"].Value; }
            set { m_Variables["AmplitudeAdjustment"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double DisplayBucketWidthLimit
        {
            get { return (double)m_Variables["DisplayBucketWidthLimit"].Value; }
            set { m_Variables["DisplayBucketWidthLimit"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public StaticLoModeType StaticLoMode
        {
            get { return (StaticLoModeType)m_Variables["StaticLoMode"].Value; }
            set { m_Variables["StaticLoMode"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean LowPassFilterState
        {
            get { return (Boolean)m_Variables[NameStrings.LowPassFilterState].Value; }
            set { m_Variables[NameStrings.LowPassFilterState].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public Double LowPassFilterMargin
        {
            get { return (Double)m_Variables[NameStrings.LowPassFilterMargin].Value; }
            set { m_Variables[NameStrings.LowPassFilterMargin].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public LowPassFilterModeType LowPassFilterMode
        {
            get { return (LowPassFilterModeType)m_Variables[NameStrings.LowPassFilterMode].Value; }
            set { m_Variables[NameStrings.LowPassFilterMode].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Boolean AutoDetectLOSwitchingFreq
        {
            get { return (Boolean)m_Variables["AutoDetectLOSwitchingFreq"].Value; }
            set { m_Variables["AutoDetectLOSwitchingFreq"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double HWStartFrequency
        {
            get { return (Double)m_Variables["HWStartFrequency"].Value; }
            set { m_Variables["HWStartFrequency"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double HWStopFrequency
        {
            get { return (Double)m_Variables["HWStopFrequency"].Value; }
            set { m_Variables["HWStopFrequency"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double LicensedMaxIFBw
        {
            get { return (Double)m_Variables["LicensedMaxIFBw"].Value; }
            set { m_Variables["LicensedMaxIFBw"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public bool SignalIDEnable
        {
            get { return (Boolean)m_Variables["SignalIDEnable"].Value; }
            set { m_Variables["SignalIDEnable"].Value = value; }
        }


        [System.ComponentModel.Category("Log Plot Parameters")]
        public bool IsPulseMode
        {
            get { return (Boolean)m_Variables["IsPulseMode"].Value; }
            set { m_Variables["IsPulseMode"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double PulseMaxOffset
        {
            get { return (Double)m_Variables["PulseMaxOffset"].Value; }
            set { m_Variables["PulseMaxOffset"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public double MinCarrierPower
        {
            get { return (Double)m_Variables["MinCarrierPower"].Value; }
            set { m_Variables["MinCarrierPower"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public bool CombineFFTRegZeroAndOne
        {
            get { return (Boolean)m_Variables["CombineFFTRegZeroAndOne"].Value; }
            set { m_Variables["CombineFFTRegZeroAndOne"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public int ExtRefLockSwitchFreq
        {
            // Unboxed as Int32 because ConstructVariables stores an int here, although the value
            // is compared with double offsets in CalculateFftRegionSpecs.
            get { return (Int32)m_Variables["ExtRefLockSwitchFreq"].Value; }
            set { m_Variables["ExtRefLockSwitchFreq"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Parameters")]
        public bool IsOptimizeExtRefLockBWType
        {
            get { return (Boolean)m_Variables["IsOptimizeExtRefLockBWType"].Value; }
            set { m_Variables["IsOptimizeExtRefLockBWType"].Value = value; }
        }

        #endregion
        #region Outputs

        [System.ComponentModel.Category("Log Plot Results")]
        public bool CarrierFound
        {
            get { return (bool)m_Variables["CarrierFound"].Value; }
            set { m_Variables["CarrierFound"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public CarrierTrackingEngine.AdjustMethod AttenAdjustMethod
        {
            get { return (CarrierTrackingEngine.AdjustMethod)m_Variables["AttenAdjustMethod"].Value; }
            set { m_Variables["AttenAdjustMethod"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public double[] RawTrace
        {
            get { return (double[])m_Variables["RawTrace"].Value; }
            set { m_Variables["RawTrace"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public double[] CancelledTrace
        {
            get { return (double[])m_Variables["CancelledTrace"].Value; }
            set { m_Variables["CancelledTrace"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Parameters")]
        public Hashtable HwCapabilityTable
        {
            get { return (Hashtable)m_Variables["HwCapabilityTable"].Value; }
            set { m_Variables["HwCapabilityTable"].Value = value; }
        }

        /// <summary>
        /// Used only in log plot measurement to magnify X-axis A variable stands for X axis distance between fft samples
        /// </summary>
        [System.ComponentModel.Category("Log Plot Parameters")]
        public double TracePointsMagnifyRatio
        {
            get { return (double)m_Variables["TracePointsMagnifyRatio"].Value; }
            set { m_Variables["TracePointsMagnifyRatio"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
            set { m_Variables["StatusBits"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public double AutoTriggerTime
        {
            get { return (double)m_Variables["AutoTriggerTime"].Value; }
            set { m_Variables["AutoTriggerTime"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public bool AutoTriggerState
        {
            // Backed by the "AutoTrigger" key, which differs from the property name.
            get { return (Boolean)m_Variables["AutoTrigger"].Value; }
            set { m_Variables["AutoTrigger"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public double TriggerDelay
        {
            get { return (double)m_Variables["TriggerDelay"].Value; }
            set { m_Variables["TriggerDelay"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public bool TriggerDelayState
        {
            get { return (Boolean)m_Variables["TriggerDelayState"].Value; }
            set { m_Variables["TriggerDelayState"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public double TriggerHoldoff
        {
            get { return (double)m_Variables["TriggerHoldoff"].Value; }
            set { m_Variables["TriggerHoldoff"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public bool TriggerHoldoffMode
        {
            get { return (Boolean)m_Variables["TriggerHoldoffMode"].Value; }
            set { m_Variables["TriggerHoldoffMode"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public TriggerSlope TriggerSlope
        {
            get { return (TriggerSlope)m_Variables["TriggerSlope"].Value; }
            set { m_Variables["TriggerSlope"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public TriggerSource TriggerSource
        {
            get { return (TriggerSource)m_Variables["TriggerSource"].Value; }
            set { m_Variables["TriggerSource"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public double TriggerLevel
        {
            get { return (double)m_Variables["TriggerLevel"].Value; }
            set { m_Variables["TriggerLevel"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public double FrameTrigPeriod
        {
            get { return (double)m_Variables["FrameTriggerPeriod"].Value; }
            set { m_Variables["FrameTriggerPeriod"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public double FrameTrigOffsetOnce
        {
            get { return (double)m_Variables["FrameTrigOffsetOnce"].Value; }
            set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
        }
        [System.ComponentModel.Category("Log Plot Results")]
        public PeriodTrigSyncSource FrameTrigSync
        {
            get { return (PeriodTrigSyncSource)m_Variables["FrameTriggerSync"].Value; }
            set { m_Variables["FrameTriggerSync"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public PreAmpMode PreAmpMode
        {
            get { return (PreAmpMode)m_Variables["PreAmpMode"].Value; }
            set { m_Variables["PreAmpMode"].Value = value; }
        }


        [System.ComponentModel.Category("Log Plot Results")]
        public double PreSelectorOffset
        {
            get { return (double)m_Variables["PreSelectorOffset"].Value; }
            set { m_Variables["PreSelectorOffset"].Value = value; }
        }

        [System.ComponentModel.Category("Log Plot Results")]
        public Int32 AverageNumber
        {
            // Caps _averageCounter, which ExecuteTask raises by one per run and the spur search
            // uses as its averaging count.
            get { return (Int32)m_Variables["Average Number"].Value; }
            set { m_Variables["Average Number"].Value = value; }
        }
        #region structures
        /// <summary> Type of measurement: Log plot or DANL.</summary>
        public enum MeasType
        {
            /// <summary>Log plot</summary>
            PhaseNoise,
            /// <summary>
            /// DANLAtten fixes attenuation at 0 dB electronic and maximum mechanical and converts
            /// results to absolute levels. DANLRemoval only switches the FFT engine to its DANL
            /// method and keeps the attenuation chosen by tracking.
            /// </summary>
            DANLAtten,
            /// <summary>DANL fixed atten</summary>
            DANLRemoval
        }
        #endregion

        #region proparties
        /// <summary>
        /// Spur search switch and thresholds. They are plain fields, not m_Variables entries, and
        /// are passed into each LogPlotSpuriousSearchParams.
        /// </summary>
        bool _spurSearchState = false;
        double _spurThresholdFactor = 0;
        double _spurMinThreshold = 0;

        /// <summary>
        /// Per-region spur buffers keyed by region number. The averaged buffers are zeroed in
        /// SetupTask and reallocated by AllocateBuffer only when their length changes.
        /// </summary>
        int _averageCounter;
        Dictionary<int, float[]> _fftBufferArrayDictionary;
        Dictionary<int, float[]> _sweepBufferArrayDictionary;
        Dictionary<int, float[]> _averagedFftResultDictionary;
        Dictionary<int, float[]> _averagedSweepResultDictionary;
        SortedDictionary<float, float> _powerAndFreqInFftRegionDictionary;
        SortedDictionary<float, float> _psdAndFreqInFftRegionDictionary;
        SortedDictionary<float, float> _powerAndFreqInSweepRegionDictionary;
        SortedDictionary<double, SpuriousTableResults> _peakOffsetFreqAndResultsDictionary;

        /// <summary>
        /// Raised by RegionFinished with LogPlotNewDataEventArgs carrying the lowest and highest
        /// RawTrace indices filled so far.
        /// </summary>
        public event EventHandler Newdata;

        [Category("Log Plot Results")]
        public SortedDictionary<double, SpuriousTableResults> PeakOffsetFreqAndResultsDictionary
        {
            get { return _peakOffsetFreqAndResultsDictionary; }
        }

        [Category("Log Plot Parameter For Debug")]
        public double SpurThresholdFactor
        {
            get { return _spurThresholdFactor; }
            set { _spurThresholdFactor = value; }
        }
        [Category("Log Plot Parameter For Debug")]
        public double SpurMinThreshold
        {
            get { return _spurMinThreshold; }
            set { _spurMinThreshold = value; }
        }
        [Category("Log Plot Parameter For Debug")]
        public bool SpurSearchState
        {
            get { return _spurSearchState; }
            set { _spurSearchState = value; }
        }
        #endregion
        #endregion
        #endregion
        #endregion
        #region "Internally used data"
        [Category("Log Plot Results For Debug")]
        public ArrayList IqAcqConditionList
        {
            get { return m_iqAcqConditionList; }
        }
        [Category("Log Plot Results For Debug")]
        public ArrayList SweepAcqConditionList
        {
            get { return m_sweepAcqConditionList; }
        }
        /// <summary>
        /// Only Auto reads the hardware's recommended list, using entry 0 for low offsets. Other
        /// settings cast their numeric value straight to LOMode, so SLN = 0 through DLW = 3 become
        /// the LOMode members with those values.
        /// </summary>
        private LOMode LoModeForLowOffset
        {
            get
            {
                StaticLoModeType staticLoMode = this.StaticLoMode;
                if (staticLoMode > StaticLoModeType.DLW && staticLoMode == StaticLoModeType.Auto)
                {
                    var loModeList = (List<LOMode>)HwCapabilityTable[NameStrings.HwRecommendedLoMode];
                    return loModeList[0];
                }
                else
                {
                    return (LOMode)this.StaticLoMode;
                }
            }
        }
        /// <summary>
        /// Same as LoModeForLowOffset, but takes entry 1 of the recommended list for offsets above
        /// the switching frequency.
        /// </summary>
        private LOMode LoModeForHighOffset
        {
            get
            {
                StaticLoModeType staticLoMode = this.StaticLoMode;
                if (staticLoMode > StaticLoModeType.DLW && staticLoMode == StaticLoModeType.Auto)
                {
                    var loModeList = (List<LOMode>)HwCapabilityTable[NameStrings.HwRecommendedLoMode];
                    return loModeList[1];
                }
                else
                {
                    return (LOMode)this.StaticLoMode;
                }
            }
        }
        /// <summary>
        /// FlatTop is chosen when both recommended LO modes are equal or the low-offset mode is
        /// Default. With XO it is Uniform unless AM rejection is on. For other modes it is
        /// MinimumSideLobe unless AM rejection is on or the type is DANLAtten. The recommended list
        /// needs at least two entries.
        /// </summary>
        private WindowType RecommendedWindowType
        {
            get
            {
                var loModeList = (List<LOMode>)HwCapabilityTable[NameStrings.HwRecommendedLoMode];
                if (loModeList[0] == loModeList[1])
                {
                    return WindowType.FlatTop;
                }
                else
                {
                    if (loModeList[0] == LOMode.Default)
                    {
                        return WindowType.FlatTop;
                    }
                    else if (loModeList[0] == LOMode.XO)
                    {
                        return this.AMRejection ? WindowType.FlatTop : WindowType.Uniform;
                    }
                    else
                    {
                        return (this.AMRejection || this.MeasurementType == MeasType.DANLAtten) ? WindowType.FlatTop : WindowType.MinimumSideLobe;
                    }
                }
            }
        }
        #endregion
        #region Constants
        public enum AcqMethod { FFT, Sweep };
        public enum LowPassFilterModeType { All, Highest };
        /// <summary>
        /// Auto is 10 so it stays clear of the four fixed modes, whose values are cast directly to
        /// LOMode.
        /// </summary>
        public enum StaticLoModeType { Auto = 10, SLN = 0, SLW = 1, DLN = 2, DLW = 3 };
        #endregion
        #region AcqCondition
        /// <summary>
        /// Common region data: Region is also the region's index in its condition list, and
        /// StartBucket and StopBucket are unmagnified bucket numbers that GetActualBucket turns
        /// into RawTrace indices.
        /// </summary>
        public class AcqConditionBase
        {
            protected Int32 m_region;
            protected Int32 m_startBucket;
            protected Int32 m_stopBucket;
            public Int32 Region
            {
                get { return m_region; }
                set { m_region = value; }
            }
            public Int32 StartBucket
            {
                get { return m_startBucket; }
                set { m_startBucket = value; }
            }
            public Int32 StopBucket
            {
                get { return m_stopBucket; }
                set { m_stopBucket = value; }
            }
            public AcqMethod AcqMethod { get; protected set; }
            public Boolean IsInPulseRegion { get; set; }

        }
        /// <summary>
        /// Defines LP acquisition conditions.
        /// </summary>
        public class IQAcqCondition : AcqConditionBase
        {
            /// <summary>
            /// RawData receives the copied IQ samples in IQAcqHandler_Completed, and FFTResult and
            /// ResultLength are read in LogPlotFftEngine_Completed.
            /// </summary>
            private double m_ifBw, m_requiredSampleRate, m_sampleRate;
            private Int32 m_resultLength, m_acqPoints, m_avgNumber, m_avgCount;
            private LOMode m_loMode;
            private ArraySegmentEx<float> m_rawData, m_fftResult;

            /// <summary>
            /// Marks the condition as an FFT acquisition using the system's external reference lock
            /// bandwidth until CalculateFftRegionSpecs assigns a type.
            /// </summary>
            public IQAcqCondition()
            {
                this.AcqMethod = AcqMethod.FFT;
                this.ExtRefLockBwType = ExtRefLockBwType.UseSystemSetting;
            }

            public IQAcqCondition(Int32 region, double ifBw, double requiredSampleRate, double sampleRate, Int32 acqPoints, Int32 avgNumber, Int32 avgCount,
                                  Int32 startBucket, Int32 stopBucket, LOMode loMode)
                : this()
            {
                m_region = region;
                m_ifBw = ifBw;
                m_requiredSampleRate = requiredSampleRate;
                m_sampleRate = sampleRate;
                m_acqPoints = acqPoints;
                m_avgNumber = avgNumber;
                m_avgCount = avgCount;
                m_startBucket = startBucket;
                m_stopBucket = stopBucket;
                m_loMode = loMode;
                m_rawData = null;
                m_fftResult = null;
                m_resultLength = 0;
            }

            public double IfBw
            {
                get { return m_ifBw; }
                set { m_ifBw = value; }
            }
            public double RequiredSampleRate
            {
                get { return m_requiredSampleRate; }
                set { m_requiredSampleRate = value; }
            }
            public double SampleRate
            {
                get { return m_sampleRate; }
                set { m_sampleRate = value; }
            }
            public Int32 AcqPoints
            {
                get { return m_acqPoints; }
                set { m_acqPoints = value; }
            }
            public Int32 AvgNumber
            {
                get { return m_avgNumber; }
                set { m_avgNumber = value; }
            }
            public Int32 AvgCount
            {
                get { return m_avgCount; }
                set { m_avgCount = value; }
            }
            public LOMode LOMode
            {
                get { return m_loMode; }
                set { m_loMode = value; }
            }
            public ExtRefLockBwType ExtRefLockBwType { get; set; }

            public ArraySegmentEx<float> RawData
            {
                get { return m_rawData; }
                set { m_rawData = value; }
            }
            public ArraySegmentEx<float> FFTResult
            {
                get { return m_fftResult; }
                set { m_fftResult = value; }
            }
            public Int32 DataLength
            {
                //FFT in Pna takes length for 2-sided. IQ acq length is desired length * FFT_OVERWRAP_TIMES.
                //The actual length can be shorter than the desired length slightly.
                get { return AcqPoints * 2; }
            }
            public Int32 ResultLength
            {
                get { return m_resultLength; }
                set { m_resultLength = value; }
            }
            /// <summary>
            /// Produces a one-line summary of the acquisition settings and display buckets, with
            /// frequencies in E4 format.
            /// </summary>
            public override String ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"IFBW:");
                sb.Append(IfBw.ToString(@"E4"));
                sb.Append(@", SampleRate:");
                sb.Append(SampleRate.ToString(@"E4"));
                sb.Append(@", AcqPoints:");
                sb.Append(AcqPoints.ToString(@""));
                sb.Append(@", LOMode:");
                sb.Append(LOMode.ToString());
                sb.Append(@", PllLockBwType:");
                sb.Append(ExtRefLockBwType.ToString());
                sb.Append(@", StartDispBucket:");
                sb.Append(StartBucket.ToString(@""));
                sb.Append(@", StopDispBucket:");
                sb.Append(StopBucket.ToString(@""));
                return sb.ToString();
            }
        }
        /// <summary>
        /// Defines swept acquisition conditions.
        /// </summary>
        public class SweepAcqCondition : AcqConditionBase
        {
            /// <summary>
            /// AcqCenterFrequency is the absolute tuning frequency and CarrierFrequency the carrier
            /// it is measured from. Their difference minus half the span gives the offset of the
            /// first sweep point.
            /// </summary>
            private double m_rbw, m_acqCenterFrequency, m_carrierFrequency, m_span, m_sweepTime;
            private Int32 m_sweepPoints;
            private double[] m_data;

            public SweepAcqCondition(Int32 region, double rbw, double centerFrequency, double carrierFrequency, double span, double sweepTime,
                                     Int32 sweepPoints, Int32 startBucket, Int32 stopBucket,
                                     double[] data)
            {
                this.AcqMethod = AcqMethod.Sweep;
                m_region = region;
                m_rbw = rbw;
                m_acqCenterFrequency = centerFrequency;
                m_carrierFrequency = carrierFrequency;
                m_span = span;
                m_sweepTime = sweepTime;
                m_sweepPoints = sweepPoints;
                m_startBucket = startBucket;
                m_stopBucket = stopBucket;
                m_data = data;
            }

            public double Rbw
            {
                get { return m_rbw; }
                set { m_rbw = value; }
            }
            public double AcqCenterFrequency
            {
                get { return m_acqCenterFrequency; }
                set { m_acqCenterFrequency = value; }
            }
            public double CarrierFrequency
            {
                get { return m_carrierFrequency; }
                set { m_carrierFrequency = value; }
            }
            public double Span
            {
                get { return m_span; }
                set { m_span = value; }
            }
            public double SweepTime
            {
                get { return m_sweepTime; }
                set { m_sweepTime = value; }
            }
            public Int32 SweepPoints
            {
                get { return m_sweepPoints; }
                set { m_sweepPoints = value; }
            }
            public double[] Data
            {
                get { return m_data; }
                set { m_data = value; }
            }
            /// <summary>
            /// Start and stop are derived from the tuning frequency and span, so they are absolute
            /// frequencies, not offsets.
            /// </summary>
            public override String ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(@"AcqCF:");
                sb.Append(AcqCenterFrequency.ToString(@"E10"));
                sb.Append("CarrierFreq:");
                sb.Append(CarrierFrequency.ToString(@"E10"));
                sb.Append(@", Span:");
                sb.Append(Span.ToString(@"E8"));
                sb.Append(@", StartFreq:");
                sb.Append((AcqCenterFrequency - (0.5 * Span)).ToString(@"E10"));
                sb.Append(@", StopFreq:");
                sb.Append((AcqCenterFrequency + (0.5 * Span)).ToString(@"E10"));
                sb.Append(@", Rbw:");
                sb.Append(Rbw.ToString(@"E4"));
                sb.Append(@", SweepTime:");
                sb.Append(SweepTime.ToString(@"E4"));
                sb.Append(@", SweepPoints:");
                sb.Append(SweepPoints.ToString(@""));
                sb.Append(@", StartDispBucket:");
                sb.Append(StartBucket.ToString(@""));
                sb.Append(@", StopDispBucket:");
                sb.Append(StopBucket.ToString(@""));
                return sb.ToString();
            }
        }
        #endregion

        /// <summary>
        /// One row of the spur table: refined power, jitter derived from that power, and the height
        /// reported by the spur search.
        /// </summary>
        public class SpuriousTableResults
        {
            public double Power { get; set; }
            public double Jitter { get; set; }

            public double SpuriousHeight { get; set; }
        }

        /// <summary>
        /// Carries the RawTrace index range filled so far, as tracked by RegionFinished.
        /// </summary>
        public class LogPlotNewDataEventArgs : System.EventArgs
        {
            private Int32 m_startIndex;
            private Int32 m_stopIndex;
            public LogPlotNewDataEventArgs(Int32 startIndex, Int32 stopIndex)
            {
                m_startIndex = startIndex;
                m_stopIndex = stopIndex;
            }
            public Int32 StartIndex { get { return m_startIndex; } }
            public Int32 StopIndex { get { return m_stopIndex; } }
        }

        #region ISAInputOutput Members

        /// <summary>
        /// OnceAndAskSAToOverrideOptions is stored as OnceAndUseLocalOptions, and
        /// SetPhysicsIOParams copies system parameters only for that stored value. Every child is
        /// set back to OnceAndAskSAForOptions whatever value is given.
        /// </summary>
        [System.ComponentModel.Category("Measurement Control")]
        public virtual CopyFromSystemOnSetupType CopyFromSystemOnSetup
        {
            get { return m_CopyFromSystemOnSetup; }
            set
            {
                CopyFromSystemOnSetupType storedValue = value;
                if (storedValue == CopyFromSystemOnSetupType.OnceAndAskSAToOverrideOptions)
                    storedValue = CopyFromSystemOnSetupType.OnceAndUseLocalOptions;
                m_CopyFromSystemOnSetup = storedValue;
                if (m_iqAcqHandler != null)
                {
                    m_iqAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
                }
                if (m_sweepAcqHandler != null)
                {
                    m_sweepAcqHandler.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
                }
                if (m_carrierSearchEngine != null)
                {
                    m_carrierSearchEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
                }
                if (m_carrierTrackingEngine != null)
                {
                    m_carrierTrackingEngine.CopyFromSystemOnSetup = CopyFromSystemOnSetupType.OnceAndAskSAForOptions;
                }
            }
        }

        /// <summary>
        /// Pushes the shared settings to every child settings object added in Initialize.
        /// </summary>
        public void ApplySAInputOutputSettings()
        {
            m_ioSettings.ApplySettingsToReplicateList();
        }

        public ISAInputOutputSettings SAInputOutputs
        {
            get { return m_ioSettings; }
        }

        // A method used to copy the inputs from the GUI when the measurement is
        // re-setup regardless of whether the measurement parameters are dirty.
        // Just in case the user is using multiple measurements on once, each
        // unique measurement keeps up to date with an identical copy of
        // the settings.
        protected virtual void SetPhysicsIOParams()
        {
            // System parameters are copied in only for OnceAndUseLocalOptions, but the settings
            // are reapplied to the children on every setup either way.
            if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.OnceAndUseLocalOptions)
                m_ioSettings.CopySystemParameterValues();
            ApplySAInputOutputSettings();
        }
        #endregion

    }
}
