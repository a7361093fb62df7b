/*
 * Runs a swept spectrum measurement that publishes three float traces, plus sync and zero-span
 * traces, through its variable table. Initialize seeds the acquisition handler's variable table
 * from the measurement's own variables. SetPhysicsParams and the sync and zero-span setters then
 * adjust the handlers, forcing FFT sweeps and a flattop, peak-detected bandwidth when the LO
 * cannot sweep. The three trace segments are created and sized when the base raises its allocate
 * callback, emptied in PrepareResources, and filled by copying from the acquisition handler on
 * each partial or final result. Partial results also raise Newdata unless the measurement was
 * aborted.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    [MacEngine("MonitorSpectrum Measurement Class", "Measurement")]
    public class MonitorSpectrum : MacGateSweptMeasBase
    {
        private bool m_disposed;

        /// <summary>
        /// Raised after each partial result has been copied into the result traces, and only when
        /// the measurement has not been aborted.
        /// </summary>
        public event EventHandler Newdata;

        [Category("Monitor Spectrum Parameters")]
        public SignalPathOptimizationMode SignalPathOptMode
        {
            // Stored under the "Freq Conversion Type" key, whose default is registered in
            // ConstructVariables; SetPhysicsParams reads it to choose the handler's signal path
            // mode.
            get { return (SignalPathOptimizationMode)(m_Variables["Freq Conversion Type"].Value); }
            set { m_Variables["Freq Conversion Type"].Value = value; }
        }

        [Category("Monitor Spectrum Results")]
        public IArraySegmentExWrapper<float>[] ResultTrace
        {
            // The variable holds the same array object as _resultTraceArray, so wrappers created
            // later in OnAllocateArraySegments are visible here without reassigning the variable.
            get { return (IArraySegmentExWrapper<float>[])m_Variables["ResultTrace"].Value; }
            set { m_Variables["ResultTrace"].Value = value; }
        }

        [Category("Monitor Spectrum Results")]
        public int NumValidBuckets
        {
            // Set from the acquisition handler after every partial and final trace copy, so it
            // describes the trace contents last copied.
            get { return (int)m_Variables["NumValidBuckets"].Value; }
            private set { m_Variables["NumValidBuckets"].Value = value; }
        }

        [Category("Monitor Spectrum Results")]
        public Hashtable ErrorsAndWarnings
        {
            get { return (Hashtable)m_Variables["ErrorsAndWarnings"].Value; }
            private set { m_Variables["ErrorsAndWarnings"].Value = value; }
        }

        [Category("Monitor Spectrum Results")]
        public Hashtable StatusBits
        {
            get { return (Hashtable)m_Variables["StatusBits"].Value; }
            private set { m_Variables["StatusBits"].Value = value; }
        }

        [Category("Monitor Spectrum Results")]
        public double[] SyncTrace
        {
            // Holds the sync handler's Data reference as of the last DoSyncTraceProcess call, and
            // null before the first one.
            get { return (double[])m_Variables["SyncTrace"].Value; }
        }

        [Category("Monitor Spectrum Results")]
        public double[] ZeroSpanTrace
        {
            get { return (double[])m_Variables["ZeroSpanTrace"].Value; }
        }

        private const int NumberOfTraces = 3;
        /// <summary>
        /// Index 0, 1 and 2 receive DataFloatEx, Data2FloatEx and Data3FloatEx; the entries stay
        /// null until the first allocate callback.
        /// </summary>
        private IArraySegmentExWrapper<float>[] _resultTraceArray = new IArraySegmentExWrapper<float>[NumberOfTraces];


        public MonitorSpectrum() : base()
        {
            m_Enabled = true;
            // The process methods read only the float accessors of the acquisition handler.
            this.DataFormatSweptMeas = DataFormatSwept.Float;
        }

        protected override void ConstructVariables()
        {
            // The base call must come first because InitializePhysicsParams later reads keys such
            // as CenterFrequency and Span that the base registers.
            base.ConstructVariables();   // Call the base class to construct the Acq Sweep parameters

            m_Variables.Add("ResultTrace", _resultTraceArray);
            m_Variables.Add("NumValidBuckets", 0);
            m_Variables.Add("ErrorsAndWarnings", null);
            m_Variables.Add("StatusBits", null);
            m_Variables.Add("SyncTrace", null);
            m_Variables.Add("ZeroSpanTrace", null);

            // Mac specific variables
            m_Variables.Add("Freq Conversion Type", FreqConversionType.Auto);

            // Phase Noise Option: Fast (long[] data) or Slow (double[] data)
            m_Variables.Add("PhaseNoiseOpt", PhaseNoiseOption.None);
        }

        /// <summary>
        /// Repeated calls return early, so the base is disposed only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            base.Dispose(disposing);
            m_disposed = true;
        }

        public override void Initialize(IMac handler)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("MonitorSpectrum");
            }

            // The base call must run before the physics setup, which dereferences m_AcqHandler,
            // and the handler's own Initialize runs only after its variable table has been
            // replaced.
            base.Initialize(handler);

            InitializePhysicsParams();
            m_AcqHandler.UseArraySegmentEx = true;
            m_AcqHandler.Initialize(null);
        }

        private void InitializePhysicsParams()
        {
            // Builds a fresh table and swaps it in whole, so the handler sees only these entries;
            // Hashtable.Add throws if a key is added twice.
            Hashtable motherTable = new Hashtable();

            motherTable.Add("ADCDither", OnOffHighAuto.Auto);
            motherTable.Add("LOMode", LOMode.Default);

            // Initialize the physics after ADCDither and LOMode entries are defined above, but before the generic entries below.
            motherTable.Add("CenterFrequency", m_Variables["CenterFrequency"].Value);
            motherTable.Add("DataAmount", m_Variables["DataAmount"].Value);
            motherTable.Add("DetectorMode", m_Variables["DetectorMode"].Value);
            motherTable.Add("IfHighGain", m_Variables["IfHighGain"].Value);
            motherTable.Add("PreSelectorOffset", m_Variables["PreSelectorOffset"].Value);
            motherTable.Add("PreAmpMode", m_Variables["PreAmpMode"].Value);
            motherTable.Add("ResolutionBW", m_Variables["ResolutionBW"].Value);
            motherTable.Add("Span", m_Variables["Span"].Value);
            motherTable.Add("SweepTime", m_Variables["SweepTime"].Value);
            motherTable.Add("ElecAttBypass", m_Variables["ElecAttBypass"].Value);
            motherTable.Add("ElecAttenuation", m_Variables["ElecAttenuation"].Value);
            motherTable.Add("MechAttenuation", m_Variables["MechAttenuation"].Value);
            motherTable.Add("SecondInputAttenuation", m_Variables["SecondInputAttenuation"].Value);
            motherTable.Add("AutoTrigger", m_Variables["AutoTrigger"].Value);
            motherTable.Add("AutoTriggerTime", m_Variables["AutoTriggerTime"].Value);
            motherTable.Add("TriggerDelay", m_Variables["TriggerDelay"].Value);
            motherTable.Add("TriggerDelayState", m_Variables["TriggerDelayState"].Value);
            motherTable.Add("TriggerLevel", m_Variables["TriggerLevel"].Value);
            motherTable.Add("TriggerSlope", m_Variables["TriggerSlope"].Value);
            motherTable.Add("TriggerHoldoff", m_Variables["TriggerHoldoff"].Value);
            motherTable.Add("TriggerHoldoffMode", m_Variables["TriggerHoldoffMode"].Value);
            motherTable.Add("DataSourceLocation", m_Variables["DataSourceLocation"].Value);
            motherTable.Add("DataSourceLocationType", m_Variables["DataSourceLocationType"].Value);
            motherTable.Add("DataSourceSimulationType", m_Variables["DataSourceSimulationType"].Value);

            ((Variables)m_AcqHandler.Variables).Table = motherTable;
        }

        /// <Summary>
        /// Setup for single sweep / continuous sweep
        /// </Summary>
        protected override void SetupTask()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("MonitorSpectrum");
            }

            base.SetupTask();
        }

        public override void PrepareResources()
        {
            // Shrinks every allocated trace to zero length so readers see no stale points before
            // new data arrives; entries not yet allocated are skipped.
            for (int i = 0; i < NumberOfTraces; ++i)
            {
                if (ResultTrace[i] != null)
                    ResultTrace[i].Resize(0);
            }
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            for (int i = 0; i < NumberOfTraces; ++i)
            {
                // Wrappers are created only on the first callback; later callbacks reuse them and
                // only allocate their segment again, each time with 20001 points.
                if (_resultTraceArray[i] == null)
                    _resultTraceArray[i] = new ArraySegmentExWrapper<float>(new ArraySegmentEx<float>());
                AllocSegment(_resultTraceArray[i], 20001);
            }
        }

        public override void ReleaseResources()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        protected override void DoPartialDataProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DoPartialDataProcess", "MonitorSpectrum");

            // All three copies complete before NumValidBuckets is published, so a Newdata handler
            // reads a bucket count that matches the traces.
            m_AcqHandler.DataFloatEx.CopyTo(_resultTraceArray[0]);
            m_AcqHandler.Data2FloatEx.CopyTo(_resultTraceArray[1]);
            m_AcqHandler.Data3FloatEx.CopyTo(_resultTraceArray[2]);

            m_Variables["NumValidBuckets"].Value = m_AcqHandler.NumValidBuckets;
            if (!m_Aborted)
            {
                EventHelper.SafeInvokeEvent(Newdata, this, EventArgs.Empty);
            }
        }

        protected override void DoSyncTraceProcess()
        {
            // Stores the handler's array reference rather than a copy.
            m_Variables["SyncTrace"].Value = SyncTraceAcqHandler.Data;
        }

        protected override void DoZeroSpanTraceProcess()
        {
            m_Variables["ZeroSpanTrace"].Value = ZeroSpanAcqHandler.Data;
        }

        protected override void DoTraceProcess()
        {
            // Final results copy the same three traces as partial ones and also publish errors and
            // status bits, but raise no Newdata event.
            m_AcqHandler.DataFloatEx.CopyTo(_resultTraceArray[0]);
            m_AcqHandler.Data2FloatEx.CopyTo(_resultTraceArray[1]);
            m_AcqHandler.Data3FloatEx.CopyTo(_resultTraceArray[2]);

            m_Variables["NumValidBuckets"].Value = m_AcqHandler.NumValidBuckets;
            m_Variables["ErrorsAndWarnings"].Value = m_AcqHandler.ErrorsAndWarnings;
            m_Variables["StatusBits"].Value = m_AcqHandler.StatusBits;
        }

        /// <summary>
        /// Setup the physics params
        /// </summary>
        protected override void SetPhysicsParams()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetPhysicsParams", "MonitorSpectrum");
            base.SetPhysicsParams();


            // When the platform's LO cannot sweep, FFT sweeping is enabled and forced, and the FFT
            // gate length is marked as forced.
            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                m_AcqHandler.SweepAllowFft = true;
                m_AcqHandler.SweepMode = MAC.PhysicsEnums.SweepMode.FFT;
                m_AcqHandler.GateLengthFftForced = true;
            }

            // set signal path optimization mode for analyzers without stepped buckets
            ISystemApplication sysapp = InstrumentServiceProvider.GetService<ISystemApplication>();
            // The mapping runs only for analyzer-family products without stepped buckets; other
            // platforms keep whatever mode the base set.
            if (sysapp.ProductFamily == Keysight.SA.InstConfInterfaces.ProductFamilyEnum.Analyzer && !IoUtils.IsSteppedBucketsAvailable)
            {
                // Auto writes 0, and the three explicit modes each write their own fixed physics
                // enum value; any other value leaves the handler's mode unchanged.
                if (SignalPathOptMode == SignalPathOptimizationMode.Auto)
                {
                    //Picking up the deafult value
                    m_AcqHandler.SignalPathOptimizationMode = 0;
                }
                else if (SignalPathOptMode == SignalPathOptimizationMode.SingleHighSide)
                {
                    m_AcqHandler.SignalPathOptimizationMode = (Agilent.Physics.SignalPathOptimizationMode)16;
                }
                else if (SignalPathOptMode == SignalPathOptimizationMode.SingleLowSide)
                {
                    m_AcqHandler.SignalPathOptimizationMode = (Agilent.Physics.SignalPathOptimizationMode)32;
                }
                else if (SignalPathOptMode == SignalPathOptimizationMode.ImageProtect)
                {
                    m_AcqHandler.SignalPathOptimizationMode = (Agilent.Physics.SignalPathOptimizationMode)2;
                }                
            }
        }

        public override void SetSyncPhysicsParameters()
        {
            base.SetSyncPhysicsParameters();
            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                // Bandwidth is the smaller of the span and the platform's MaxIFBW; for example, a
                // 10e6 span with a MaxIFBW of 25e6 gives 10e6.
                SyncTraceAcqHandler.ResolutionBW = Math.Min(Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                SyncTraceAcqHandler.ResolutionBWType = "Flattop";
                SyncTraceAcqHandler.DetectorMode = DetectorMode.Peak;
            }
        }

        public override void SetZeroSpanPhysicsParameters()
        {
            base.SetZeroSpanPhysicsParameters();
            if (!PlatformUtils.LOCanSweep(PlatformDatabase))
            {
                // Uses the same span-limited flattop, peak-detected setting as the sync trace, so
                // both auxiliary traces are taken with matching filters.
                ZeroSpanAcqHandler.ResolutionBW = Math.Min(Span, PlatformDatabase.SafeGet<double>("MaxIFBW"));
                ZeroSpanAcqHandler.ResolutionBWType = "Flattop";
                ZeroSpanAcqHandler.DetectorMode = DetectorMode.Peak;
            }
        }

        /// <summary>
        /// Constants that match the variable keys registered in ConstructVariables, so callers can
        /// look up results without literal strings.
        /// </summary>
        public class NameStrings
        {
            public const string ResultTrace = "ResultTrace";
            public const string NumValidBuckets = "NumValidBuckets";
            public const string SyncTrace = "SyncTrace";
            public const string ZeroSpanTrace = "ZeroSpanTrace";
        }
    }
}
