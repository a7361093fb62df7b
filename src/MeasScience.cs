/*
 * Two swept spectrum measurements for analog cable TV channels, both built on MacGateSweptMeasBase
 * and keeping every parameter and result in the shared m_Variables table behind typed properties.
 * Each one copies its acquisition settings into the acquisition handler's table during Initialize,
 * then receives sweep data through DoPartialDataProcess, DoTraceProcess and DoPostProcess.
 * AnalogCATVCarrier restarts the acquisition from DoPostProcess until 50 sweeps have been averaged
 * in linear power. It then searches the averaged dBm trace for the vision, chroma and first audio
 * carrier peaks and reports chroma and audio relative to vision. AnalogCATVModDepth copies each
 * sweep into its trace and leaves post-processing to the base class.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.SA.Types;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Carrier level measurement whose DoPostProcess is a small state machine driven by m_AvgCount,
    /// so each run is many acquisitions and not one. LuminanceFreq, ChromaFreq, Audio1Freq and the
    /// three search ranges must be in the same units as CenterFrequency and Span, because
    /// AnalysisTrace subtracts and divides them directly.
    /// </summary>
    [MacEngine("Analog CATV Carrier Measurement Class", "Measurement")]
    public class AnalogCATVCarrier : MacGateSweptMeasBase
    {
        #region Constructors

        public AnalogCATVCarrier()
        {
            m_Enabled = true;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Holds the latest sweep in dBm, and after each averaging step the running average in dBm.
        /// It is the buffer exposed through the Trace result and the one AnalysisTrace searches.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_interAvgTrace = new ArraySegmentEx<double>();
        /// <summary>
        /// Holds the seed sweep in dBm after the first pass. In later passes it holds the new sweep
        /// converted to linear power and then the running linear average, which the next pass
        /// copies into m_interAvgPrevTrace.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_interAvgTempTrace = new ArraySegmentEx<double>();
        /// <summary>
        /// Holds the previous running average as linear power, read by the blend loop in
        /// DoPostProcess.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<double> m_interAvgPrevTrace = new ArraySegmentEx<double>();
        private bool m_disposed = false;
        /// <summary>
        /// Number of sweeps already folded into the average. 0 means the next DoPostProcess seeds a
        /// new average, and 50 means the next call finishes the run.
        /// </summary>
        private int m_AvgCount = 0;
        #endregion

        #region Public Property

        [Category("Analog CATV Carrier Parameters")]
        public Double LuminanceFreq
        {
            get { return ((double)m_Variables["LuminanceFreq"].Value); }
            set { m_Variables["LuminanceFreq"].Value = value; }
        }
        [Category("Analog CATV Carrier Parameters")]
        public Double ChromaFreq
        {
            get { return ((double)m_Variables["ChromaFreq"].Value); }
            set { m_Variables["ChromaFreq"].Value = value; }
        }
        [Category("Analog CATV Carrier Parameters")]
        public Double Audio1Freq
        {
            get { return ((double)m_Variables["Audio1Freq"].Value); }
            set { m_Variables["Audio1Freq"].Value = value; }
        }
        [Category("Analog CATV Carrier Parameters")]
        public Double LuminaceSearchRange
        {
            get { return ((double)m_Variables["LuminaceSearchRange"].Value); }
            set { m_Variables["LuminaceSearchRange"].Value = value; }
        }
        [Category("Analog CATV Carrier Parameters")]
        public Double ChromaSearchRange
        {
            get { return ((double)m_Variables["ChromaSearchRange"].Value); }
            set { m_Variables["ChromaSearchRange"].Value = value; }
        }
        [Category("Analog CATV Carrier Parameters")]
        public Double Audio1SearchRange
        {
            get { return ((double)m_Variables["Audio1SearchRange"].Value); }
            set { m_Variables["Audio1SearchRange"].Value = value; }
        }
        #endregion

        #region Results Properties
        /// <summary>
        /// After analysis this is the peak vision level plus a fixed 46.9897 offset, or -999 when
        /// no result was found.
        /// </summary>
        [Category("Analog CATV Carrier Results")]
        public Double ResVisionLevel
        {
            get { return ((double)m_Variables["ResVisionLevel"].Value); }
            set { m_Variables["ResVisionLevel"].Value = value; }
        }
        /// <summary>
        /// After analysis this is the vision peak minus the chroma peak, so a chroma carrier 10 dB
        /// below vision reads 10.
        /// </summary>
        [Category("Analog CATV Carrier Results")]
        public Double ResChromaLevel
        {
            get { return ((double)m_Variables["ResChromaLevel"].Value); }
            set { m_Variables["ResChromaLevel"].Value = value; }
        }
        [Category("Analog CATV Carrier Results")]
        public Double ResAudio1Level
        {
            get { return ((double)m_Variables["ResAudio1Level"].Value); }
            set { m_Variables["ResAudio1Level"].Value = value; }
        }

        /// <summary>
        /// Absolute frequency of the vision peak bin after analysis. ResChromaFreq and
        /// ResAudio1Freq are offsets from this value.
        /// </summary>
        [Category("Analog CATV Carrier Results")]
        public Double ResVisionFreq
        {
            get { return ((double)m_Variables["ResVisionFreq"].Value); }
            set { m_Variables["ResVisionFreq"].Value = value; }
        }
        [Category("Analog CATV Carrier Results")]
        public Double ResChromaFreq
        {
            get { return ((double)m_Variables["ResChromaFreq"].Value); }
            set { m_Variables["ResChromaFreq"].Value = value; }
        }
        [Category("Analog CATV Carrier Results")]
        public Double ResAudio1Freq
        {
            get { return ((double)m_Variables["ResAudio1Freq"].Value); }
            set { m_Variables["ResAudio1Freq"].Value = value; }
        }
        /// <summary>
        /// Returns whatever object is stored under "Trace"; Initialize rebinds it to
        /// m_interAvgTrace, so callers see the averaging buffer in place.
        /// </summary>
        [Category("Analog CATV Carrier Results")]
        public ArraySegmentEx<double> Trace
        {
            get { return ((ArraySegmentEx<double>)m_Variables["Trace"].Value); }
        }

        /// <summary>
        /// Bucket count from the acquisition handler, refreshed on every partial and full trace.
        /// AnalysisTrace takes its point count from the handler directly.
        /// </summary>
        [Category("Analog CATV Carrier Results")]
        public int NumValidBuckets
        {
            get { return ((int)m_Variables["NumValidBuckets"].Value); }
        }
        [Category("Analog CATV Carrier Results")]
        public Hashtable ErrorsAndWarnings
        {
            get { return ((Hashtable)m_Variables["ErrorsAndWarnings"].Value); }
        }
        [Category("Analog CATV Carrier Results")]
        public Hashtable StatusBits
        {
            get { return ((Hashtable)m_Variables["StatusBits"].Value); }
        }
        #endregion

        #region public class

        /// <summary>
        /// Keys for m_Variables. They must match the strings used in ConstructVariables and the
        /// property accessors exactly, including the spelling LuminaceSearchRange.
        /// </summary>
        public class NameStrings
        {
            public const String LuminanceFreq = "LuminanceFreq";
            public const String ChromaFreq = "ChromaFreq";
            public const String Audio1Freq = "Audio1Freq";
            public const String LuminaceSearchRange = "LuminaceSearchRange";
            public const String ChromaSearchRange = "ChromaSearchRange";
            public const String Audio1SearchRange = "Audio1SearchRange";
            public const String ResVisionLevel = "ResVisionLevel";
            public const String ResChromaLevel = "ResChromaLevel";
            public const String ResAudio1Level = "ResAudio1Level";
            public const String ResVisionFreq = "ResVisionFreq";
            public const String ResChromaFreq = "ResChromaFreq";
            public const String ResAudio1Freq = "ResAudio1Freq";
            public const String Trace = "Trace";
            public const String NumValidBuckets = "NumValidBuckets";
            public const String SyncTrace = "SyncTrace";
            public const String ZeroSpanTrace = "ZeroSpanTrace";
        }
        #endregion

        #region overriden DiscoverableBlock members
        /// <summary>
        /// Registers this measurement's parameters and results on top of the base variables. Every
        /// property accessor above casts the stored value, so these defaults fix the stored types:
        /// double, int, or a reference that may be null.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            // Add variables for parameter plist to Variables.
            m_Variables.Add("LuminanceFreq", 0.0);
            m_Variables.Add("ChromaFreq", 0.0);
            m_Variables.Add("Audio1Freq", 0.0);
            m_Variables.Add("LuminaceSearchRange", 0.0);
            m_Variables.Add("ChromaSearchRange", 0.0);
            m_Variables.Add("Audio1SearchRange", 0.0);
            m_Variables.Add("ResVisionLevel", 0.0);
            m_Variables.Add("ResChromaLevel", 0.0);
            m_Variables.Add("ResAudio1Level", 0.0);
            m_Variables.Add("ResVisionFreq", 0.0);
            m_Variables.Add("ResChromaFreq", 0.0);
            m_Variables.Add("ResAudio1Freq", 0.0);
            // Binds the Trace result to the averaging buffer itself, so the buffer's contents
            // change in place as sweeps are processed.
            m_Variables.Add("Trace", m_interAvgTrace);
            m_Variables.Add("NumValidBuckets", 0);
            // Both stay null until the first DoTraceProcess stores the handler's tables.
            m_Variables.Add("ErrorsAndWarnings", null);
            m_Variables.Add("StatusBits", null);
            // Registered with null values; no code in this class assigns them.
            m_Variables.Add("SyncTrace", null);
            m_Variables.Add("ZeroSpanTrace", null);
        }
        protected override void Dispose(Boolean disposing)
        {
            if (m_disposed == true) { return; }   // preclude double Dispose    

            base.Dispose(disposing);

            m_disposed = true;
        }


        /// <summary>
        /// Must run before any sweep. It builds the handler's settings table from the current
        /// variables, initializes the handler, and then points Trace back at m_interAvgTrace.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            if (m_disposed == true)
                throw new ObjectDisposedException("AnalogCATVCarrier");

            base.Initialize(handler);

            InitializePhysicsParams();
            // The settings table is in place before the handler's own Initialize is called.
            this.m_AcqHandler.Initialize(null);

            m_Variables[NameStrings.Trace].Value = m_interAvgTrace;
        }

        /// <summary>
        /// Builds a new Hashtable on each call and replaces the handler's whole table with it.
        /// ADCDither and LOMode are fixed values; every other entry takes its value from the base
        /// variable of the same name as it stands when this runs.
        /// </summary>
        private void InitializePhysicsParams()
        {
            Hashtable pList = new Hashtable();

            pList.Add("ADCDither", OnOffHighAuto.Off);
            pList.Add("LOMode", LOMode.Default);
            pList.Add("CenterFrequency", m_Variables["CenterFrequency"].Value);
            pList.Add("DataAmount", m_Variables["DataAmount"].Value);
            pList.Add("DetectorMode", m_Variables["DetectorMode"].Value);
            pList.Add("IfHighGain", m_Variables["IfHighGain"].Value);
            pList.Add("PreSelectorOffset", m_Variables["PreSelectorOffset"].Value);
            pList.Add("PreAmpMode", m_Variables["PreAmpMode"].Value);
            pList.Add("ResolutionBW", m_Variables["ResolutionBW"].Value);
            pList.Add("Span", m_Variables["Span"].Value);
            pList.Add("SweepTime", m_Variables["SweepTime"].Value);

            pList.Add("ElecAttBypass", m_Variables["ElecAttBypass"].Value);
            pList.Add("ElecAttenuation", m_Variables["ElecAttenuation"].Value);
            pList.Add("MechAttenuation", m_Variables["MechAttenuation"].Value);
            pList.Add("AutoTrigger", m_Variables["AutoTrigger"].Value);
            pList.Add("AutoTriggerTime", m_Variables["AutoTriggerTime"].Value);
            pList.Add("TriggerDelay", m_Variables["TriggerDelay"].Value);
            pList.Add("TriggerDelayState", m_Variables["TriggerDelayState"].Value);
            pList.Add("TriggerLevel", m_Variables["TriggerLevel"].Value);
            pList.Add("TriggerSlope", m_Variables["TriggerSlope"].Value);
            pList.Add("TriggerHoldoff", m_Variables["TriggerHoldoff"].Value);
            pList.Add("TriggerHoldoffMode", m_Variables["TriggerHoldoffMode"].Value);
            pList.Add("DataSourceLocation", m_Variables["DataSourceLocation"].Value);
            pList.Add("DataSourceLocationType", m_Variables["DataSourceLocationType"].Value);
            pList.Add("DataSourceSimulationType", m_Variables["DataSourceSimulationType"].Value);
            this.m_AcqHandler.Variables.Table = pList;
        }


        protected override void SetupTask()
        {
            if (m_disposed == true)
                throw new ObjectDisposedException("Analog CATV Carrier");
            // Resets the averaging state so every new run begins with a seed sweep, even if a
            // previous run was cut off partway through.
            m_AvgCount = 0;
            base.SetupTask();
        }

        /// <summary>
        /// Gives each of the three averaging buffers room for MAX_ACQUISITION_POINTS values. The
        /// loops in DoPostProcess resize them to the actual sweep length.
        /// </summary>
        public override void PrepareResources()
        {
            this.AllocSegment(this.m_interAvgTrace, MAX_ACQUISITION_POINTS);
            this.AllocSegment(this.m_interAvgTempTrace, MAX_ACQUISITION_POINTS);
            this.AllocSegment(this.m_interAvgPrevTrace, MAX_ACQUISITION_POINTS);
        }

        public override void ReleaseResources()
        {

            throw new Exception("The method or operation is not implemented.");
        }
        #endregion


        #region handler events

        /// <summary>
        /// Intermediate data path: overwrites m_interAvgTrace with the handler's current data,
        /// updates the bucket count, and raises Newdata unless the run was aborted. During
        /// averaging this replaces the displayed running average with raw data until DoPostProcess
        /// blends it in.
        /// </summary>
        protected override void DoPartialDataProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DoPartialDataProcess", "MonitorSpectrum");

            this.m_interAvgTrace.CopyFrom(this.m_AcqHandler.Data);
            this.m_Variables[NameStrings.NumValidBuckets].Value = this.m_AcqHandler.NumValidBuckets;

            if (!m_Aborted)
                EventHelper.SafeInvokeEvent(this.Newdata, this, EventArgs.Empty);
        }

        /// <summary>
        /// Full-trace data path: stores the handler's data in m_interAvgTrace and publishes its
        /// bucket count, error and warning table, and status bits. DoPostProcess treats
        /// m_interAvgTrace as the newest sweep in dBm.
        /// </summary>
        protected override void DoTraceProcess()
        {
            this.m_interAvgTrace.CopyFrom(this.m_AcqHandler.Data);
            this.m_Variables[NameStrings.NumValidBuckets].Value = this.m_AcqHandler.NumValidBuckets;
            this.m_Variables["ErrorsAndWarnings"].Value = this.m_AcqHandler.ErrorsAndWarnings;
            this.m_Variables["StatusBits"].Value = this.m_AcqHandler.StatusBits;
        }

        /// <summary>
        /// Averages 50 sweeps as a running mean of linear power. Count 0 saves the sweep as the
        /// seed. Counts 1 to 49 each fold in one more sweep and start another acquisition. At count
        /// 50 the average is written back in dBm, analysed, and handed to the base post-processing.
        /// </summary>
        protected override void DoPostProcess()
        {
            // Seed pass: there is nothing to blend yet, so the dBm sweep is copied unchanged and
            // converted only on the next pass.
            if (m_AvgCount == 0)
            {
                if (this.m_interAvgTempTrace.Length != m_interAvgTrace.Length)
                    this.m_interAvgTempTrace.Resize(m_interAvgTrace.Length);
                for (int i = 0; i < this.m_interAvgTrace.Length; i++)
                    this.m_interAvgTempTrace[i] = m_interAvgTrace[i];
                m_AvgCount++;
                // Starts the next acquisition, so DoPostProcess runs again with the incremented
                // count and the base DoPostProcess is not reached in this pass.
                m_AcqHandler.Execute();
            }
            else if (m_AvgCount < 50)
            {
                if (this.m_interAvgTempTrace.Length != m_interAvgTrace.Length)
                    this.m_interAvgTempTrace.Resize(m_interAvgTrace.Length);
                if (this.m_interAvgPrevTrace.Length != m_interAvgTrace.Length)
                    this.m_interAvgPrevTrace.Resize(m_interAvgTrace.Length);
                // The held trace is placed in m_interAvgPrevTrace as linear power (converted from
                // dBm after the seeding sweep, copied as already linear afterwards) and the new
                // sweep is converted into m_interAvgTempTrace. This must happen before the blend
                // loop, which reads both buffers as linear power. Both buffers are first resized
                // to the sweep length so the indexes line up.
                if (m_AvgCount == 1)
                    ConvertDbmToWatt(this.m_interAvgTempTrace, this.m_interAvgPrevTrace);
                else
                    for (int i = 0; i < this.m_interAvgTrace.Length; i++)
                        this.m_interAvgPrevTrace[i] = m_interAvgTempTrace[i];
                ConvertDbmToWatt(this.m_interAvgTrace, this.m_interAvgTempTrace);

                // Running mean: new/(n+1) + prev*n/(n+1). With n = 2, prev = 3 (the mean of 2 and
                // 4) and a new value of 6, the result is 2 + 2 = 4, the mean of 2, 4 and 6.
                for (int i = 0; i < this.m_interAvgTrace.Length; i++)
                    this.m_interAvgTempTrace[i] = m_interAvgTempTrace[i] / (m_AvgCount + 1) + m_interAvgPrevTrace[i] * m_AvgCount / (m_AvgCount + 1);
                // Writes the linear average back into m_interAvgTrace in dBm, so the exposed trace
                // shows the average so far while m_interAvgTempTrace keeps the linear value for
                // the next pass.
                ConvertWattToDBm(m_interAvgTempTrace, m_interAvgTrace);
                m_AvgCount++;
                m_AcqHandler.Execute();
            }
            else
            {
                // last average
                ConvertWattToDBm(m_interAvgTempTrace, m_interAvgTrace);
                // Uses the handler's bucket count as the number of points in the averaged trace.
                AnalysisTrace(m_AcqHandler.NumValidBuckets);
                // Cleared before base post-processing so the next cycle starts again from a seed
                // sweep.
                m_AvgCount = 0;
                base.DoPostProcess();
            }

        }

        /// <summary>
        /// Converts each dB value x to linear power 10^(x/10): 0 dBm becomes 1 and -30 dBm becomes
        /// 0.001. It writes input.Length entries, so output must be at least as long as input.
        /// </summary>
        void ConvertDbmToWatt(ArraySegmentEx<double> input, ArraySegmentEx<double> output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                double tmp = Math.Pow(10.0, input[i] / 10.0);
                output[i] = (float)tmp;

            }
        }

        /// <summary>
        /// Inverse of ConvertDbmToWatt: 1 becomes 0 and 0.001 becomes -30. Math.Log10 returns
        /// negative infinity for 0 and NaN for negative input, and those values pass straight into
        /// the output.
        /// </summary>
        void ConvertWattToDBm(ArraySegmentEx<double> input, ArraySegmentEx<double> output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = 10.0 * Math.Log10(input[i]);
            }
        }

        /// <summary>
        /// Finds the highest bin inside each carrier's search window of m_interAvgTrace. It then
        /// reports vision in absolute terms and chroma and audio relative to vision. All three
        /// carriers must lie strictly inside the swept span; otherwise every result is -999.
        /// </summary>
        void AnalysisTrace(int NumberOfPoints)
        {
            double tmpStart = CenterFrequency - Span / 2;
            double tmpStop = CenterFrequency + Span / 2;
            // Width of one bin. For example, a span of 10 MHz over 1000 points gives 10 kHz per
            // bin, with a start of 95 MHz for a 100 MHz center.
            double tmpSpan = Span / NumberOfPoints;
            int iTmp;
            ResVisionLevel = -999;
            ResChromaLevel = -999;
            ResAudio1Level = -999;
            // The non-short-circuit & evaluates every comparison. A carrier sitting exactly on a
            // span edge fails the strict test.
            if (LuminanceFreq > tmpStart & LuminanceFreq < tmpStop &
                ChromaFreq > tmpStart & ChromaFreq < tmpStop &
                Audio1Freq > tmpStart & Audio1Freq < tmpStop)
            {
                // First bin of the window, rounded up. With LuminanceFreq 97 MHz, a 1 MHz range, a
                // 95 MHz start and 10 kHz bins, this is ceil(150) = 150, and the loop checks
                // ceil(100) = 100 bins: 150 through 249.
                iTmp = (int)Math.Ceiling((LuminanceFreq - LuminaceSearchRange / 2 - tmpStart) / tmpSpan);
                for (int i = 0; i < (int)Math.Ceiling(this.LuminaceSearchRange / tmpSpan); i++)
                {
                    // Bins outside the trace are skipped. Because the comparison is strict and the
                    // start value is -999, a window with no bin above -999 leaves the level at
                    // -999 and the frequency at whatever value it held before this call.
                    if (iTmp + i >= 0 && iTmp + i < NumberOfPoints && this.m_interAvgTrace[(int)(iTmp + i)] > ResVisionLevel)
                    {
                        this.ResVisionLevel = this.m_interAvgTrace[(int)(iTmp + i)];
                        // Stored as an offset from the span start. Only the vision frequency has
                        // tmpStart added back at the end.
                        this.ResVisionFreq = tmpSpan * (iTmp + i);
                    }
                }
                iTmp = (int)Math.Ceiling((ChromaFreq - ChromaSearchRange / 2 - tmpStart) / tmpSpan);
                for (int i = 0; i < (int)Math.Ceiling(this.ChromaSearchRange / tmpSpan); i++)
                {
                    if (iTmp + i >= 0 && iTmp + i < NumberOfPoints && this.m_interAvgTrace[(int)(iTmp + i)] > ResChromaLevel)
                    {
                        this.ResChromaLevel = this.m_interAvgTrace[(int)(iTmp + i)];
                        this.ResChromaFreq = tmpSpan * (iTmp + i);
                    }
                }
                iTmp = (int)Math.Ceiling((Audio1Freq - Audio1SearchRange / 2 - tmpStart) / tmpSpan);
                for (int i = 0; i < (int)Math.Ceiling(this.Audio1SearchRange / tmpSpan); i++)
                {
                    if (iTmp + i >= 0 && iTmp + i < NumberOfPoints && this.m_interAvgTrace[(int)(iTmp + i)] > ResAudio1Level)
                    {
                        this.ResAudio1Level = this.m_interAvgTrace[(int)(iTmp + i)];
                        this.ResAudio1Freq = tmpSpan * (iTmp + i);
                    }
                }
                // Chroma and audio become differences from the vision peak, in both level and
                // frequency. These use the vision level before the fixed offset below is added.
                ResChromaLevel = ResVisionLevel - ResChromaLevel;
                ResChromaFreq -= ResVisionFreq;
                ResAudio1Level = ResVisionLevel - ResAudio1Level;
                ResAudio1Freq -= ResVisionFreq;
                // The offset applies only to the absolute vision level, after the relative values
                // have been computed.
                ResVisionLevel += 46.9897;
                ResVisionFreq += tmpStart;
            }
            else
            {
                // A carrier outside the span gives no results at all, frequencies included.
                ResVisionLevel = -999;
                ResVisionFreq = -999;
                ResChromaLevel = -999;
                ResChromaFreq = -999;
                ResAudio1Level = -999;
                ResAudio1Freq = -999;
            }

        }

        /// <summary>
        /// Capacity reserved for each buffer in PrepareResources.
        /// </summary>
        public const int MAX_ACQUISITION_POINTS = 40000;
        /// <summary>
        /// Raised from DoPartialDataProcess for each intermediate trace while the run is not
        /// aborted.
        /// </summary>
        public event EventHandler Newdata;

        #endregion
    }

    /// <summary>
    /// Single-sweep companion to AnalogCATVCarrier: it shares the settings table setup and data
    /// copying, but DoPostProcess passes straight to the base class with no averaging or carrier
    /// search.
    /// </summary>
    [MacEngine("Analog CATV Modulation Depth Measurement Class", "Measurement")]
    public class AnalogCATVModDepth : MacGateSweptMeasBase
    {
        #region Public Fields

        #endregion

        #region Constructors

        public AnalogCATVModDepth()
        {
            m_Enabled = true;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Receives each sweep's data and is exposed through the Trace result.
        /// </summary>
        private ArraySegmentEx<double> m_Trace = new ArraySegmentEx<double>();
        private bool m_disposed = false;

        #endregion

        #region Public Property

        [Category("Analog CATV Carrier Parameters")]
        public Double LuminanceFreq
        {
            get { return ((double)m_Variables["LuminanceFreq"].Value); }
            set { m_Variables["LuminanceFreq"].Value = value; }
        }

        #endregion

        #region Results Properties
        [Category("Analog CATV Carrier Results")]
        public Double ResModDepth
        {
            get { return ((double)m_Variables["ResModDepth"].Value); }
            set { m_Variables["ResModDepth"].Value = value; }
        }

        [Category("Analog CATV Carrier Results")]
        public ArraySegmentEx<double> Trace
        {
            get { return ((ArraySegmentEx<double>)m_Variables["Trace"].Value); }
        }

        [Category("Analog CATV Carrier Results")]
        public int NumValidBuckets
        {
            get { return ((int)m_Variables["NumValidBuckets"].Value); }
        }
        [Category("Analog CATV Carrier Results")]
        public Hashtable ErrorsAndWarnings
        {
            get { return ((Hashtable)m_Variables["ErrorsAndWarnings"].Value); }
        }
        [Category("Analog CATV Carrier Results")]
        public Hashtable StatusBits
        {
            get { return ((Hashtable)m_Variables["StatusBits"].Value); }
        }
        #endregion

        #region public class

        public class NameStrings
        {
            public const String LuminanceFreq = "LuminanceFreq";
            public const String ResModDepth = "ResModDepth";
            public const String Trace = "Trace";
            public const String NumValidBuckets = "NumValidBuckets";
        }
        #endregion

        #region overriden DiscoverableBlock members
        /// <summary>
        /// Registers this measurement's parameter and result variables. The defaults fix the types
        /// that the property casts expect.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            // Add variables for parameter plist to Variables.
            m_Variables.Add("LuminanceFreq", 0.0);
            m_Variables.Add("ResModDepth", 0.0);
            // Binds the Trace result to m_Trace itself, so the contents of the same buffer change
            // in place.
            m_Variables.Add("Trace", m_Trace);
            m_Variables.Add("NumValidBuckets", 0);
            m_Variables.Add("ErrorsAndWarnings", null);
            m_Variables.Add("StatusBits", null);
        }
        protected override void Dispose(Boolean disposing)
        {
            if (m_disposed == true) { return; }   // preclude double Dispose    

            base.Dispose(disposing);

            m_disposed = true;
        }


        /// <summary>
        /// Same order as the carrier measurement: check disposal, run base initialization, build
        /// and install the settings table, initialize the handler, then rebind Trace to m_Trace.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            if (m_disposed == true)
                throw new ObjectDisposedException("AnalogCATVCarrier");

            base.Initialize(handler);

            InitializePhysicsParams();
            this.m_AcqHandler.Initialize(null);
            m_Variables[NameStrings.Trace].Value = m_Trace;
        }

        /// <summary>
        /// Builds the same settings table as the carrier measurement: ADCDither and LOMode are
        /// fixed, and every other entry is read from the base variable of the same name at call
        /// time.
        /// </summary>
        private void InitializePhysicsParams()
        {
            Hashtable pList = new Hashtable();

            pList.Add("ADCDither", OnOffHighAuto.Off);
            pList.Add("LOMode", LOMode.Default);
            pList.Add("CenterFrequency", m_Variables["CenterFrequency"].Value);
            pList.Add("DataAmount", m_Variables["DataAmount"].Value);
            pList.Add("DetectorMode", m_Variables["DetectorMode"].Value);
            pList.Add("IfHighGain", m_Variables["IfHighGain"].Value);
            pList.Add("PreSelectorOffset", m_Variables["PreSelectorOffset"].Value);
            pList.Add("PreAmpMode", m_Variables["PreAmpMode"].Value);
            pList.Add("ResolutionBW", m_Variables["ResolutionBW"].Value);
            pList.Add("Span", m_Variables["Span"].Value);
            pList.Add("SweepTime", m_Variables["SweepTime"].Value);

            pList.Add("ElecAttBypass", m_Variables["ElecAttBypass"].Value);
            pList.Add("ElecAttenuation", m_Variables["ElecAttenuation"].Value);
            pList.Add("MechAttenuation", m_Variables["MechAttenuation"].Value);
            pList.Add("AutoTrigger", m_Variables["AutoTrigger"].Value);
            pList.Add("AutoTriggerTime", m_Variables["AutoTriggerTime"].Value);
            pList.Add("TriggerDelay", m_Variables["TriggerDelay"].Value);
            pList.Add("TriggerDelayState", m_Variables["TriggerDelayState"].Value);
            pList.Add("TriggerLevel", m_Variables["TriggerLevel"].Value);
            pList.Add("TriggerSlope", m_Variables["TriggerSlope"].Value);
            pList.Add("TriggerHoldoff", m_Variables["TriggerHoldoff"].Value);
            pList.Add("TriggerHoldoffMode", m_Variables["TriggerHoldoffMode"].Value);
            pList.Add("DataSourceLocation", m_Variables["DataSourceLocation"].Value);
            pList.Add("DataSourceLocationType", m_Variables["DataSourceLocationType"].Value);
            pList.Add("DataSourceSimulationType", m_Variables["DataSourceSimulationType"].Value);
            this.m_AcqHandler.Variables.Table = pList;
        }


        /// <summary>
        /// No averaging counter to reset here; only the disposal check runs before the base setup.
        /// </summary>
        protected override void SetupTask()
        {
            if (m_disposed == true)
                throw new ObjectDisposedException("Analog CATV ModDepth");

            base.SetupTask();
        }

        /// <summary>
        /// Gives m_Trace room for MAX_ACQUISITION_POINTS values.
        /// </summary>
        public override void PrepareResources()
        {
            this.AllocSegment(this.m_Trace, MAX_ACQUISITION_POINTS);
        }
        #endregion


        #region handler events

        /// <summary>
        /// Copies intermediate data into m_Trace, updates the bucket count, and raises Newdata
        /// unless the run was aborted.
        /// </summary>
        protected override void DoPartialDataProcess()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DoPartialDataProcess", "Analog CATV ModDepth");

            this.m_Trace.CopyFrom(this.m_AcqHandler.Data);
            this.m_Variables[NameStrings.NumValidBuckets].Value = this.m_AcqHandler.NumValidBuckets;

            if (!m_Aborted)
                EventHelper.SafeInvokeEvent(this.Newdata, this, EventArgs.Empty);
        }

        /// <summary>
        /// Stores the completed sweep and the handler's bucket count, error and warning table, and
        /// status bits.
        /// </summary>
        protected override void DoTraceProcess()
        {
            this.m_Trace.CopyFrom(this.m_AcqHandler.Data);
            this.m_Variables[NameStrings.NumValidBuckets].Value = this.m_AcqHandler.NumValidBuckets;
            this.m_Variables["ErrorsAndWarnings"].Value = this.m_AcqHandler.ErrorsAndWarnings;
            this.m_Variables["StatusBits"].Value = this.m_AcqHandler.StatusBits;
        }

        /// <summary>
        /// Adds nothing to the base post-processing, so each acquisition completes the run once.
        /// </summary>
        protected override void DoPostProcess()
        {
            base.DoPostProcess();
        }

        /// <summary>
        /// Same dB-to-linear conversion as in AnalogCATVCarrier: 10^(x/10) for each of input.Length
        /// entries.
        /// </summary>
        void ConvertDbmToWatt(ArraySegmentEx<double> input, ArraySegmentEx<double> output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                double tmp = Math.Pow(10.0, input[i] / 10.0);
                output[i] = (float)tmp;

            }
        }

        /// <summary>
        /// Same linear-to-dB conversion as in AnalogCATVCarrier. Zero input gives negative
        /// infinity.
        /// </summary>
        void ConvertWattToDBm(ArraySegmentEx<double> input, ArraySegmentEx<double> output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = 10.0 * Math.Log10(input[i]);
            }
        }

        /// <summary>
        /// Capacity reserved for m_Trace in PrepareResources.
        /// </summary>
        public const int MAX_ACQUISITION_POINTS = 40000;
        public event EventHandler Newdata;

        #endregion
    }
}
