/*
 * Wraps an occupied-bandwidth calculation engine in a measurement that can acquire a spectrum,
 * calculate on it, or both, depending on the MacMode given to the constructor. Initialize creates
 * the acquisition handlers and/or the calculation engine for that mode. SetupTask restores the
 * mode, fills the previous trace with float.MinValue and configures noise corrections. ExecuteTask
 * refreshes the engine setup and either runs the base acquisition or, in CalcOnly, calls
 * DoPostProcess directly. DoPostProcess copies the acquired trace, runs the engine through a
 * nested setup assistant, copies results into the string-keyed m_Variables dictionary and can
 * count carriers whose channel power exceeds -50 dBm.
 */
namespace Agilent.SA.MAC {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.MAC.AverageEnums;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using System.Diagnostics;


    /// <summary>
    /// Occupied bandwidth calculations per the current calculation engine, as well
    /// as an acquisition MAC updated to support those calculations.
    /// </summary>
    [MacEngine("Occupied Bandwidth Measurement Class", "Measurement")]
    public class Obw : MacGateSweptMeasBase, IOccupiedBWCalcUser, INamedComponent {

        #region Definitions
        /// <summary>
        /// All acquires and calculates; AcqOnly never creates the calculation engine; CalcOnly
        /// skips acquisition setup, and ExecuteTask then calls DoPostProcess itself.
        /// </summary>
        public enum MacMode {
            All,
            AcqOnly,
            CalcOnly
        }

        /// <summary>
        /// Each constant equals a key added in ConstructVariables, so callers can reach m_Variables
        /// entries without literal strings.
        /// </summary>
        public static class NameStrings {
            public const string SpectrumTrace = "SpectrumTrace";
            public const string OccpiedBW = "OccupiedBW";
            public const string TotalPower = "TotalPower";
            public const string TransmitFreqError = "TransmitFreqError";
            public const string XdbBandwidth = "XdbBandwidth";
            public const string CenterOfOBWRange = "CenterOfOBWRange";
            public const string MaxPower = "MaxPower";
            public const string CenterOfXdBRange = "CenterOfXdBRange";
            public const string LowerObwAbsPower = "LowerObwAbsPower";
            public const string UpperObwAbsPower = "UpperObwAbsPower";
            public const string XdBAtFrequency = "XdBAtFrequency";

            public const string SyncTrace = "SyncTrace";
            public const string ZeroSpanTrace = "ZeroSpanTrace";
            public const string NumberOfDetectedCarriers = "NumberOfDetectedCarriers";

            public const string AvgHoldNumber = "AvgHoldNumber";
            public const string AvgMode = "AvgMode";
            public const string AvgType = "AvgType";
            public const string MaxHoldOnOff = "MaxHoldOnOff";

            public const string EnabledMultiCarrier = "EnabledMultiCarrier";
            public const string InfoPerCarrierCollection = "InfoPerCarrierCollection";
            public const string NumberOfCarriers = "NumberOfCarriers";
        }


        #endregion

        #region Member variables

        /// <summary>
        /// Cleared at the start of every ExecuteTask and set only once DoPostProcess gets past its
        /// first abort check.
        /// </summary>
        private bool m_dataValid;
        private bool m_disposed;

        /// <summary>
        /// Receives a copy of the acquired trace in DoPostProcess and is handed to the engine
        /// through the setup assistant's TraceData.
        /// </summary>
        private IArraySegmentExWrapper<float> _spectralTrace = new ArraySegmentExWrapper<float>(new ArraySegmentEx<float>());
        private ArraySegmentEx<float> _previousSpectralTrace = new ArraySegmentEx<float>();
        /// <summary>
        /// Created lazily, either by the OBWEngine setter or at the end of Initialize, whichever
        /// runs first.
        /// </summary>
        private ObwEngineSetupAssistant m_ObwEngineSetupAssistant;

        private OccupiedBWCalcEngine m_OccupiedBWEngine;
        /// <summary>
        /// Kept so Dispose can detach exactly the delegate that Initialize attached.
        /// </summary>
        private EventHandler m_OccupiedBWEngineAbortedEventHandler;
        /// <summary>
        /// Created on the first calculating ExecuteTask with multi-carrier enabled, then reused
        /// until Dispose.
        /// </summary>
        private ChannelPowerEngine _chpEngine;
        
        /// <summary>
        /// Mode passed to the constructor; Initialize and SetupTask copy it back into Mode, so a
        /// value set on the public Mode lasts only until the next of those calls.
        /// </summary>
        private MacMode m_ModeByUser;

        /// <summary>
        /// Static, so SetupTask on every Obw instance is serialized on this one lock.
        /// </summary>
        private static object m_LockValue = new object();

        /// <summary>
        /// Compared with each carrier's channel power in DetectMultiCarriers.
        /// </summary>
        private const double _thresholdOfDetectCarrier = -50; //[dBm]

        #endregion

        #region Interfaces
        #region IOccupiedBWCalcUser

        /// <summary>
        /// OccupiedBW Engine as an IPNNCalcEngine and IOccupiedBWCalcEngine
        /// </summary>
        public OccupiedBWCalcEngine OBWEngine {
            get { return m_OccupiedBWEngine; }
            // Makes sure an assistant exists and points it at the new engine; when the assistant
            // is created here, its base constructor already sees the just-assigned field.
            set {
                m_OccupiedBWEngine = value;
                if (m_ObwEngineSetupAssistant == null) {
                    m_ObwEngineSetupAssistant = new ObwEngineSetupAssistant(this);
                }
                m_ObwEngineSetupAssistant.ObwCalcEngine = value;
            }
        }


        #endregion
        #endregion

        #region Properties

        public override bool Enabled {
            get {
               return base.Enabled;
            }
            // Forwards the flag to the engine when one exists; enabling empties both traces,
            // disabling hands over to ReleaseResources.
            set {
                base.Enabled = value;
                if (OBWEngine != null) {
                    OBWEngine.Enabled = value;
                }

                if (value) {
                    PrepareResources();
                }
                else {
                    ReleaseResources();
                }
            }
        }

        /// <summary>
        /// Only sets both trace lengths to zero; SetupTask later sizes the previous trace to
        /// DataAmount.
        /// </summary>
        public override void PrepareResources() {
            _spectralTrace.Resize(0);
            _previousSpectralTrace.Resize(0);
        }

        /// <summary>
        /// Requests 20001-element segments for both traces and then sets their lengths to zero
        /// until data arrives.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args) {
            base.OnAllocateArraySegments(sender, args);

            AllocSegment(_spectralTrace, 20001).Resize(0);
            AllocSegment(_previousSpectralTrace, 20001).Resize(0);
        }

        public MacMode Mode { get; set; }

        [Category("OccupiedBW Parameters")]
        public bool DataValid { get { return m_dataValid; } }

        /// <summary>
        /// NoiseBW/IP3Bandwidth
        /// </summary>
        [Category("OccupiedBW Parameters")]
        public double NoiseBwRatio {
            // Defaults to 1.06 and is also passed as NoiseBW to the channel power engine for every
            // carrier.
            get { return (double)m_Variables["NoiseBwRatio"].Value; }
            set { m_Variables["NoiseBwRatio"].Value = value; }
        }

        [Category("OccupiedBW Parameters")]
        public double OBWPercentagePwr {
            get { return (double)m_Variables["ObwPercentagePwr"].Value; }
            set { m_Variables["ObwPercentagePwr"].Value = value; }
        }

        [Category("OccupiedBW Parameters")]
        public double Xdb {
            get { return (double)m_Variables["Xdb"].Value; }
            set { m_Variables["Xdb"].Value = value; }
        }

        [Category("OccupiedBW Parameters")]
        public OccupiedBWCalcEngine.AverageTypeSelection AverageType {
            // Converted in SetupTask for noise corrections and passed to the engine by
            // OnSetupForExecute.
            get { return (OccupiedBWCalcEngine.AverageTypeSelection)m_Variables["AvgType"].Value; }
            set { m_Variables["AvgType"].Value = value; }
        }

        [Category("OccupiedBW Parameters")]
        public int AverageHoldNumber {
            // Defaults to 10; passed to the noise correction trace update in SetupTask.
            get { return (int)m_Variables["AvgHoldNumber"].Value; }
            set { m_Variables["AvgHoldNumber"].Value = value; }
        }

        [Category("OccupiedBW Parameters")]
        public bool MaxHoldOnOff {
            // Copied to the engine's MaxHoldOn each time the assistant's OnSetup runs.
            get { return (bool)m_Variables["MaxHoldOnOff"].Value; }
            set { m_Variables["MaxHoldOnOff"].Value = value; }
        }

        [Category("OccupiedBW Parameters")]
        internal ArraySegmentEx<float> PreviousSpectrumTrace {
            get { return _previousSpectralTrace; }
        }

        [Category("OccupiedBW Parameters")]
        public bool IfDithering {
            get { return (bool)m_Variables["IfDithering"].Value; }
            set { m_Variables["IfDithering"].Value = value; }
        }

        [Category("OccupiedBW Parameters")]
        public bool ImageProtection {
            get { return (bool)m_Variables["ImageProtection"].Value; }
            set { m_Variables["ImageProtection"].Value = value; }
        }
        #endregion
        #region ResultProperties

        [Category("OccupiedBW Results")]
        public ArraySegmentEx<float> SpectrumTrace { get { return (ArraySegmentEx<float>)m_Variables["SpectrumTrace"].Value; } }

        [Category("OccupiedBW Results")]
        public double OccupiedBWResult { get { return (double)m_Variables["OccupiedBW"].Value; } }

        [Category("OccupiedBW Results")]
        public double TotalPowerResult { get { return (double)m_Variables["TotalPower"].Value; } }

        [Category("OccupiedBW Results")]
        public double TransmitFreqErrorResult { get { return (double)m_Variables["TransmitFreqError"].Value; } }

        [Category("OccupiedBW Results")]
        public double XdbBandwidthResult { get { return (double)m_Variables["XdbBandwidth"].Value; } }

        [Category("OccupiedBW Results")]
        public double CenterOfOBWRangeResult { get { return (double)m_Variables["CenterOfOBWRange"].Value; } }

        [Category("OccupiedBW Results")]
        public double MaxPower { get { return (double)m_Variables["MaxPower"].Value; } }

        [Category("OccupiedBW Results")]
        public double CenterOfXdBRangeResult { get { return (double)m_Variables["CenterOfXdBRange"].Value; } }

        [Category("OccupiedBW Results")]
        public double LowerObwAbsPowerResult { get { return (double)m_Variables["LowerObwAbsPower"].Value; } }

        [Category("OccupiedBW Results")]
        public double UpperObwAbsPowerResult { get { return (double)m_Variables["UpperObwAbsPower"].Value; } }

        [Category("OccupiedBW Results")]
        public double XdBAtFrequencyResult { get { return (double)m_Variables["XdBAtFrequency"].Value; } }

        /// <summary>
        /// Written from the acquisition handler in DoPostProcess; null until then.
        /// </summary>
        [Category("OccupiedBW Results")]
        public Hashtable StatusBits { get { return (Hashtable)m_Variables["StatusBits"].Value; } }

        /// <summary>
        /// Written by DoSyncTraceProcess; the zero-span trace below is written by
        /// DoZeroSpanTraceProcess in the same way.
        /// </summary>
        [Category("OccupiedBW Results")]
        public ArraySegmentEx<double> SyncTrace { get { return (ArraySegmentEx<double>)m_Variables["SyncTrace"].Value; } }

        [Category("OccupiedBW Results")]
        public ArraySegmentEx<double> ZeroSpanTrace { get { return (ArraySegmentEx<double>)m_Variables["ZeroSpanTrace"].Value; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Defaults to acquiring and calculating.
        /// </summary>
        public Obw()
            : this(MacMode.All) {
        }

        /// <summary>
        /// Stores the mode twice: once as the value to restore and once as the working Mode.
        /// </summary>
        public Obw(MacMode mode) {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor Obw()", "ObwMac");
            m_ModeByUser = mode;
            Mode = mode;
        }

        #endregion

        #region Setup

        /// <summary>
        /// Add occupied bandwidth calculation related variables to the dictionary object.
        /// </summary>
        protected override void ConstructVariables() {
            // Runs first so base entries exist; ResolutionBW, DataSourceLocationType and
            // TriggerHoldoffType, read later in this class, are not added below.
            base.ConstructVariables();
            //OccupiedBW Calc
            m_Variables.Add("NoiseBwRatio", 1.06);
            m_Variables.Add("AvgHoldNumber", 10);
            m_Variables.Add("AvgMode", "Exp");
            m_Variables.Add("AvgType", OccupiedBWCalcEngine.AverageTypeSelection.Average);
            m_Variables.Add("ObwPercentagePwr", 99.0);
            m_Variables.Add("Xdb", -26.0);
            m_Variables.Add("MaxHoldOnOff", false);

            // Results
            m_Variables.Add("OccupiedBW", 0.0);
            // -999.0 stands in for total power until a calculation writes a real value.
            m_Variables.Add("TotalPower", -999.0);
            m_Variables.Add("TransmitFreqError", 0.0);
            m_Variables.Add("XdbBandwidth", 0.0);
            m_Variables.Add("SpectrumTrace", null);
            m_Variables.Add("CenterOfOBWRange", 0.0);
            m_Variables.Add("MaxPower", 0.0);
            m_Variables.Add("CenterOfXdBRange", 0.0);
            m_Variables.Add("LowerObwAbsPower", 0.0);
            m_Variables.Add("UpperObwAbsPower", 0.0);
            m_Variables.Add("XdBAtFrequency", 0.0);

            // Written only by DetectMultiCarriers.
            m_Variables.Add("NumberOfDetectedCarriers", 0);

            m_Variables.Add("StatusBits", null);

            m_Variables.Add("SyncTrace", null);
            m_Variables.Add("ZeroSpanTrace", null);

            // Multi-Carrier
            m_Variables.Add("EnabledMultiCarrier", false);
            // Must match the number of entries in InfoPerCarrierCollection; DetectMultiCarriers
            // checks this with a debug-only assertion.
            m_Variables.Add("NumberOfCarriers", 1);
            // Must hold an IList<InfoPerCarrier> before a multi-carrier run; otherwise the as-cast
            // yields null and reading Count throws NullReferenceException.
            m_Variables.Add("InfoPerCarrierCollection", null);

            m_Variables.Add("IfDithering", false);
            m_Variables.Add("ImageProtection", false);
        }

        #endregion

        #region  IDisposable

        /// <summary>
        /// Guarded by m_disposed so repeated calls do nothing; the engines are disposed only when
        /// called with disposing true, but the references are dropped on both paths.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (m_disposed) {
                return;
            }
            if (disposing) {
                if (m_OccupiedBWEngine != null) {
                    // Detaches before disposing so the engine holds no reference back to this
                    // object.
                    m_OccupiedBWEngine.Aborted -= m_OccupiedBWEngineAbortedEventHandler;
                    m_OccupiedBWEngine.Dispose();
                }

                if (_chpEngine != null) {
                    _chpEngine.Dispose();
                }
            }

            m_OccupiedBWEngine = null;
            _chpEngine = null;
            
            m_ObwEngineSetupAssistant = null;

            base.Dispose(disposing);
            // Set after the base call, so an exception from the base leaves the object able to
            // retry disposal.
            m_disposed = true;
        }

        #endregion


        #region  Executable

        protected override void SetupTask() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "ObwMac");

            // Mode restore, previous-trace fill and handler setup happen as one unit under the
            // static lock.
            lock (m_LockValue) {
                Mode = m_ModeByUser;

                // Sized to the current DataAmount and filled with float.MinValue; with DataAmount
                // 1001, all 1001 entries become float.MinValue.
                _previousSpectralTrace.Resize(DataAmount);
                for (int i = 0; i < DataAmount; i++) {
                    _previousSpectralTrace[i] = float.MinValue;
                }

                base.SetupTask();

                if (m_OccupiedBWEngine != null) {
                    // The engine is null in AcqOnly, so the flag is forwarded only when it exists.
                    m_OccupiedBWEngine.NoiseCorrections = this.NoiseCorrections;
                }

                if (this.NoiseCorrections) {
                    // Maps the engine's average selection to the acquisition's averaging enum
                    // before refreshing the correction trace.
                    AverageType averageType = ConvertAvgType(AverageType);

                    NoiseCorrectionsHelper.UpdateCorrectionTrace(m_AcqHandler, AverageState, averageType, AverageHoldNumber);
                }

                // Also called from SetPhysicsParams, so the stepped-bucket settings are applied at
                // both points.
                Utilities.SteppedBucketParameterSetup(m_AcqHandler, m_Variables);
            }
        }

        /// <summary>
        /// NonAverage and Average both map to Rms, MaxHold to Maximum and MinHold to Minimum; any
        /// other value throws ArgumentOutOfRangeException with the value's text as parameter name.
        /// </summary>
        private AverageType ConvertAvgType(OccupiedBWCalcEngine.AverageTypeSelection averageType) {

            switch (averageType) {
                case OccupiedBWCalcEngine.AverageTypeSelection.NonAverage:
                    return AverageEnums.AverageType.Rms;
                case OccupiedBWCalcEngine.AverageTypeSelection.Average:
                    return AverageEnums.AverageType.Rms;
                case OccupiedBWCalcEngine.AverageTypeSelection.MaxHold:
                    return AverageEnums.AverageType.Maximum;
                case OccupiedBWCalcEngine.AverageTypeSelection.MinHold:
                    return AverageEnums.AverageType.Minimum;
                default:
                    throw new ArgumentOutOfRangeException(averageType.ToString(), averageType, "Not supported avgtype");
            }
        }

        protected override void ExecuteTask() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "ObwMac");
            m_dataValid = false;

            bool IsMultiCarrierEnabled = (bool)m_Variables["EnabledMultiCarrier"].Value;

            // Needed only when calculating: in AcqOnly the engine was never created, so OnSetup
            // and Setup would fail.
            if (Mode != MacMode.AcqOnly) { //ie CalcOnly or All
             // Steady state information may have changed since setup.  Update the member variables
                m_ObwEngineSetupAssistant.OnSetup();
                // Get the engine ready.
                m_OccupiedBWEngine.Setup();
                // Created once and kept for later executions; DetectMultiCarriers relies on it
                // existing.
                if (IsMultiCarrierEnabled) {
                    if (_chpEngine == null) {
                        _chpEngine = new ChannelPowerEngine();
                    }
                }
            }
            // Acquisition runs only when not aborted; in CalcOnly the calculation uses whatever
            // AcqHandler currently holds.
            if (Mode != MacMode.CalcOnly) { // ie AcqOnly or All
                if (!m_Aborted) {
                    base.ExecuteTask();
                }
                // else we'll just drop out at the end.
            }
            else { // just do calcs,  since acq is external to this mac instance
                if (!m_Aborted) {
                    DoPostProcess();
                }
            }
        }

        /// <summary>
        /// Base abort first, then the engine, which is null in AcqOnly.
        /// </summary>
        protected override void AbortTask() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Abort", "ObwMac");
            base.AbortTask();
            if (OBWEngine != null) {
                OBWEngine.Abort();
            }
        }

        #endregion
        #region IMac

        public override void Initialize(IMac handler) {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "ObwMac");

            // Restores the constructor's mode before choosing which parts to build.
            Mode = m_ModeByUser;

            // Runs before the engine is created so the helper can be handed to it below.
            InitializeNoiseCorrectionsHelper();

            // Only modes that acquire set up handlers; all three use ArraySegmentEx so ExData can
            // be read by the trace callbacks.
            if (Mode != MacMode.CalcOnly) { // ie AcqOnly or All
                base.Initialize(handler);

                m_AcqHandler.Initialize(null);
                m_AcqHandler.UseArraySegmentEx = true;
                SyncTraceAcqHandler.UseArraySegmentEx = true;
                ZeroSpanAcqHandler.UseArraySegmentEx = true;
            }
            if (Mode != MacMode.AcqOnly) { // ie All or CalcOnly

                // A new engine is created on every Initialize call, linked to this object's array
                // manager observer.
                m_OccupiedBWEngine = new OccupiedBWCalcEngine();
                m_OccupiedBWEngine.AddParentArrayManagerObserver(ArrayManagerObserver);

                // Wire the bubblin' events

                m_OccupiedBWEngineAbortedEventHandler = EventHandlerFactory.Create(new EventHandler(SafeInvokeAbortedEvent), true);
                // The wrapped handler is stored so Dispose can remove the same instance.
                m_OccupiedBWEngine.Aborted += m_OccupiedBWEngineAbortedEventHandler;

                // Shares the helper built by InitializeNoiseCorrectionsHelper with the engine.
                m_OccupiedBWEngine.NoiseCorrectionsHelper = NoiseCorrectionsHelper;
            }
            // When created here, the assistant receives m_OccupiedBWEngine as it stands now, which
            // is null in AcqOnly.
            if (m_ObwEngineSetupAssistant == null) {
                m_ObwEngineSetupAssistant = new ObwEngineSetupAssistant(this);
            }
        }

        #endregion

        #region  IOccupiedBWCalcUser

        /// <summary>
        /// Defaults the data type to double[].
        /// </summary>
        public void CalcObw() {
            CalcObw(typeof(double[]));
        }

        /// <summary>
        /// Requires an engine, so only usable after Initialize in All or CalcOnly; steady-state
        /// values are refreshed first, then the engine calculates and results are copied.
        /// </summary>
        public void CalcObw(Type dataType) {
            // The steady state values could be updated between the call to Initialize and the call to this method.
            m_ObwEngineSetupAssistant.OnSetup();
            m_OccupiedBWEngine.CalcObw(dataType);
            GetResults();
        }

        /// <summary>
        /// Copies every engine result into m_Variables under the same keys the result properties
        /// read.
        /// </summary>
        private void GetResults() {
            m_Variables["SpectrumTrace"].Value = OBWEngine.TraceDataArraySegmentFloat.InnerObject;

            m_Variables["OccupiedBW"].Value = OBWEngine.OccupiedBW;
            m_Variables["TotalPower"].Value = OBWEngine.TotalPower;
            m_Variables["TransmitFreqError"].Value = OBWEngine.TransmitFreqError;
            m_Variables["XdbBandwidth"].Value = OBWEngine.XdbBandwidth;
            m_Variables["CenterOfOBWRange"].Value = OBWEngine.CenterOfOBWRange;
            m_Variables["MaxPower"].Value = OBWEngine.MaxPower;
            m_Variables["CenterOfXdBRange"].Value = OBWEngine.CenterOfXdBRange;
            m_Variables["LowerObwAbsPower"].Value = OBWEngine.LowerObwAbsPower;
            m_Variables["UpperObwAbsPower"].Value = OBWEngine.UpperObwAbsPower;
            m_Variables["XdBAtFrequency"].Value = OBWEngine.XdBAtFrequency;
        }

        /// <summary>
        /// Adds MaxHold and per-execution trace, average type and count on top of the shared
        /// calculation setup.
        /// </summary>
        private class ObwEngineSetupAssistant : OccupiedBWCalcSetupAssistant {

            private Obw m_parent;

            /// <summary>
            /// The base receives the parent's engine field as it is at construction time.
            /// </summary>
            public ObwEngineSetupAssistant(Obw parent)
                : base(parent, parent.m_OccupiedBWEngine) {
                m_parent = parent;
            }

            /// <summary>
            /// Set by DoPostProcess just before OnSetupForExecute hands it to the engine.
            /// </summary>
            public IArraySegmentExWrapper<float> TraceData { get; set; }

            public override void OnSetup() {
                base.OnSetup();

                // Runs after the base setup so the max-hold flag is applied on top of it.
                m_calcEngine.MaxHoldOn = m_parent.MaxHoldOnOff;
            }

            /// <summary>
            /// Does not call the base; AverageCount is updated only while averaging is on,
            /// otherwise the engine keeps its previous count.
            /// </summary>
            public override void OnSetupForExecute() {
                m_calcEngine.TraceDataArraySegmentFloat = TraceData;// spectrum trace
                m_calcEngine.AverageType = m_obwUser.AverageType;
                if (m_obwUser.AverageState) {
                    m_calcEngine.AverageCount = m_obwUser.AverageCounter;
                }
            }
        }
        #endregion

        #region  Acquisition

        protected override void SetPhysicsParams() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetPhysicsParams", "ObwMac");
            base.SetPhysicsParams();

            // Sweep Gated Parameters
            if ((PhysicsEnums.LocationType)m_Variables["DataSourceLocationType"].Value != PhysicsEnums.LocationType.File) {
                // Automatic sweep mode is enabled only when the data does not come from a file.
                m_AcqHandler.SweepModeAuto = true;
            }

            // On platforms whose LO cannot sweep, FFT mode is forced with gate length tied to
            // sweep time, and the trigger holdoff type comes from m_Variables.
            if (!PlatformUtils.LOCanSweep(PlatformDatabase)) {
                m_AcqHandler.SweepAllowFft = true;
                m_AcqHandler.SweepMode = PhysicsEnums.SweepMode.FFT;    // Only mechanically tuned analyzers can sweep PXI
                m_AcqHandler.GateLengthFftForced = true;                // Force to sweep time
                m_AcqHandler.TriggerHoldoffType = (TriggerHoldoffType)m_Variables["TriggerHoldoffType"].Value;
            }

            Utilities.SteppedBucketParameterSetup(m_AcqHandler, m_Variables);
        }

        public override void SetSyncPhysicsParameters() {
            base.SetSyncPhysicsParameters();

            if (!PlatformUtils.LOCanSweep(PlatformDatabase)) {
                // RBW is capped at the platform's MaxIFBW: with Span 200 MHz and MaxIFBW 160 MHz
                // it is 160 MHz; with Span 10 MHz it is 10 MHz.
                SyncTraceAcqHandler.ResolutionBW = Math.Min(Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                SyncTraceAcqHandler.ResolutionBWType = "Flattop";
                SyncTraceAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            }
        }
        public override void SetZeroSpanPhysicsParameters() {
            base.SetZeroSpanPhysicsParameters();

            if (!PlatformUtils.LOCanSweep(PlatformDatabase)) {
                // Same cap and filter settings as the sync trace, applied to the zero-span
                // handler.
                ZeroSpanAcqHandler.ResolutionBW = Math.Min(Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                ZeroSpanAcqHandler.ResolutionBWType = "Flattop";
                ZeroSpanAcqHandler.DetectorMode = PhysicsEnums.DetectorMode.Peak;
            }
        }

        #region Acquisition Callback


        /// <summary>
        /// Partial data is ignored; all work happens in DoPostProcess.
        /// </summary>
        protected override void DoPartialDataProcess() {
            // nothing
        }

        protected override void DoSyncTraceProcess() {
            // Stores the handler's inner segment, so readers see the sync handler's buffer.
            m_Variables["SyncTrace"].Value = SyncTraceAcqHandler.ExData.InnerObject;
        }

        protected override void DoZeroSpanTraceProcess() {
            m_Variables["ZeroSpanTrace"].Value = ZeroSpanAcqHandler.ExData.InnerObject;
        }

        /// <summary>
        /// Trace callbacks do nothing; the full trace is handled in DoPostProcess.
        /// </summary>
        protected override void DoTraceProcess() {
            // nothing
        }

        protected override void DoPostProcess() {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqDataReady", "ObwMac");

            // Read before the abort check, from the same key ExecuteTask reads.
            bool IsMultiCarrierEnabled = (bool)m_Variables["EnabledMultiCarrier"].Value;
            
            // On abort, the data stays invalid and no completed event is raised.
            if (m_Aborted) {
                return;
            }
            m_dataValid = true;

            if (AcqHandler != null) {
                // Copies the acquired trace into _spectralTrace, which the engine then reads, and
                // records the handler's status bits.
                AcqHandler.ExData.CopyTo(_spectralTrace.InnerObject);
                m_Variables["StatusBits"].Value = AcqHandler.StatusBits;
            }

            if (Mode != MacMode.AcqOnly) {     // CalcOnly or All
                // Trace must be assigned before OnSetupForExecute, which passes it to the engine.
                m_ObwEngineSetupAssistant.TraceData = _spectralTrace;

                m_ObwEngineSetupAssistant.OnSetupForExecute();

                // Abort checks around Execute skip results and the completed event when an abort
                // arrives between stages.
                if (m_Aborted) { return; }

                OBWEngine.Execute(typeof(ArraySegmentEx<float>));

                if (m_Aborted) { return; }

                GetResults();

                // Relies on _chpEngine, which ExecuteTask creates in calculating modes before this
                // method runs.
                if (IsMultiCarrierEnabled)
                    DetectMultiCarriers();
            }
            // Raised in every mode, including AcqOnly, whenever no abort cut the processing short.
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }


        #region MultiCarrier

        // if MultiCarrierEnabled is False, do nothing.
        // get number of carriers 
        // get the infoPerCarrierCollection
        // make floatlist_ChannelPower & floatlist_PowerSpectralDensity which count is equal to num.
        // setup chp
        // execute chp
        // get channelpower and power spectral density value
        // if power > Threshold, num_ofcarriers++
        // finish

        public struct InfoPerCarrier : IInfoPerCarrier {
            /// <summary>
            /// Plain value type; IndexOf in DetectMultiCarriers matches entries by field equality.
            /// </summary>
            private bool _IsCarrierOn;
            private double _CarrierFrequency;
            private double _Bandwidth;
            private int _FormatID;

            public InfoPerCarrier(bool isCarrierOn, double carrierFrequency, double bandWidth, int formatID) {
                _IsCarrierOn = isCarrierOn;
                _CarrierFrequency = carrierFrequency;
                _Bandwidth = bandWidth;
                _FormatID = formatID;
            }

            public bool IsCarrierOn {
                get { return _IsCarrierOn; }
                set { _IsCarrierOn = value; }
            }

            public double CarrierFrequency {
                get { return _CarrierFrequency; }
                set { _CarrierFrequency = value; }
            }

            public double Bandwidth {
                get { return _Bandwidth; }
                set { _Bandwidth = value; }
            }
            public int FormatID {
                get { return _FormatID; }
                set { _FormatID = value; }
            }
        }


        /// <summary>
        /// Runs the channel power engine once per carrier over the engine's float trace and counts
        /// carriers whose channel power exceeds the threshold.
        /// </summary>
        private void DetectMultiCarriers() {
            int numberOfCarriers = (int)m_Variables["NumberOfCarriers"].Value;
            // Pre-filled with zeros so results can be stored by index in carrier order.
            List<double> floatList_ChannelPower = new List<double>(numberOfCarriers);
            List<double> floatList_PowerSpectralDensity = new List<double>(numberOfCarriers);

            for (int i = 0; i < numberOfCarriers; i++) {
                floatList_ChannelPower.Add(0d);
                floatList_PowerSpectralDensity.Add(0d);
            }

            var infoPerCarrierCollection = m_Variables["InfoPerCarrierCollection"].Value as IList<InfoPerCarrier>;

            // Only a debug assertion; in release builds a count mismatch is not caught here.
            AssertUtil.DebugAssert("ChannelPower", infoPerCarrierCollection.Count == numberOfCarriers);

            int numberOfDetectedCarrier = 0;
            
            foreach (var infoPerCarrier in infoPerCarrierCollection) {
                // Carrier at 1 GHz with 10 MHz bandwidth gives start 995 MHz, stop 1005 MHz, IBW
                // center 1 GHz and integration and PSD bandwidth 10 MHz.
                _chpEngine.TraceStartFrequency = infoPerCarrier.CarrierFrequency - infoPerCarrier.Bandwidth / 2;
                _chpEngine.TraceStopFrequency = infoPerCarrier.CarrierFrequency + infoPerCarrier.Bandwidth / 2;
                _chpEngine.IbwCenterFrequency = infoPerCarrier.CarrierFrequency;
                _chpEngine.IntegrationBW = infoPerCarrier.Bandwidth;
                _chpEngine.PsdBW = infoPerCarrier.Bandwidth;
                _chpEngine.ResolutionBW = (double)m_Variables["ResolutionBW"].Value;
                _chpEngine.NoiseBW = (double)m_Variables["NoiseBwRatio"].Value;

                // Get the underlying trace data
                _chpEngine.Setup();
                _chpEngine.TraceDataLength = m_AcqHandler.DataAmount;

                // Uses the same float trace the OBW engine just processed.
                _chpEngine.TraceDataArraySegmentFloat = OBWEngine.TraceDataArraySegmentFloat.InnerObject;

                // Returning here leaves NumberOfDetectedCarriers at its previous value.
                if (m_Aborted) { return; }

                _chpEngine.Execute(typeof(ArraySegmentEx<float>));

                // IndexOf compares by value, so two identical carrier entries both resolve to the
                // first index and share one slot.
                int index = infoPerCarrierCollection.IndexOf(infoPerCarrier);
                floatList_ChannelPower[index] = _chpEngine.ChannelPower;
                floatList_PowerSpectralDensity[index] = _chpEngine.PowerSpectralDensity;

                // Strictly greater: -49.9 dBm counts as a carrier, exactly -50 dBm does not.
                if (floatList_ChannelPower[index] > _thresholdOfDetectCarrier)
                    numberOfDetectedCarrier++;
            }
            // Only the count is stored; the per-carrier power and density lists are discarded.
            m_Variables["NumberOfDetectedCarriers"].Value = numberOfDetectedCarrier;
        }
        #endregion
        #endregion // Acquisition Callback
        #endregion // Acquisition        
    }
}
