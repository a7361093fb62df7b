using Agilent.SA.GPSA;
using Agilent.SA.Physics;
using Agilent.SA.BackusDsp;
using Agilent.SA.Types;
using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using System.Diagnostics;
using Agilent.SA.Instrument.Services;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is a Swept measurement that measures Harmonics of the input signal over a range of frequencies. 
    /// For the most part, it measures at the CenterFrequency, a parameter inherited from SweptMeasBase,
    /// but modifies CF for each harmonic measured.
    /// It is capable of simulating data for testing purposes over a range of frequencies if desired.
    /// </summary>
    public class Harmonics : MacSweptMeasBase
    {
        private const int MaxHarmonics = 10;
        private const int SegmentSize = 400;
        private const string GenSimDataEvent = "GSD";

        // Harmonics Variables
        protected Spec m_spec = new Spec();

        /// <summary>Local names for sharing purposes</summary>
        public class LocalNames
        {
            /// <summary>Collection of bool indicating if harmonic number should be calculated</summary>
            public const string HarmonicEnabled = "HarmonicEnabled";
            /// <summary>Collection of double for Center Frequencies of each harmonic</summary>
            public const string HarmonicFrequency = "HarmonicFrequency";
            /// <summary>Collection of double for Sweep Times of each harmonic</summary>
            public const string HarmonicSweepTime = "HarmonicSweepTime";
            /// <summary>Collection of double for RBWs of each harmonic</summary>
            public const string HarmonicResBW = "HarmonicResBW";
            /// <summary>Collection of bool indicating if RBW was clamped during setup</summary>
            public const string HarmonicResBWClamped = "HarmonicResBWClamped";
            // True->Peak value detection, false->avg detection
            /// <summary>Detector mode peak if true and avg if false</summary>
            public const string PeakHarmonics = "PeakHarmonics";
            /// <summary>Simulated Data if true</summary>
            public const string SimulatedData = "SimulatedData";
            /// <summary>Add Noise To Simulated Data</summary>
            public const string SimulatedDataNoise = "SimulatedDataNoise";
            /// <summary>Collection of results for each harmonic</summary>
            public const string HarmonicPower = "HarmonicPower";
            /// <summary>Collections of data for each harmonic</summary>
            public const string HarmonicSegments = "HarmonicSegments";
            /// <summary>Result of the Total Harmonic Distortion calculation</summary>
            public const string THD = "THD";
        }

        /// <summary>
        /// Provides the harmonic data for the instrument
        /// </summary>
        protected class Spec
        {
            public ValObject HarmonicEnabled = new ValObject(LocalNames.HarmonicEnabled, new bool[MaxHarmonics]);
            public ValObject HarmonicFrequency = new ValObject(LocalNames.HarmonicFrequency, new double[MaxHarmonics]);
            public ValObject HarmonicSweepTime = new ValObject(LocalNames.HarmonicSweepTime, new double[MaxHarmonics]);
            public ValObject HarmonicResBW = new ValObject(LocalNames.HarmonicResBW, new double[MaxHarmonics]);
            public ValObject HarmonicResBWClamped = new ValObject(LocalNames.HarmonicResBWClamped, new bool[MaxHarmonics]);
            public ValObject PeakHarmonics = new ValObject(LocalNames.PeakHarmonics, false);
            public ValObject SimulatedData = new ValObject(LocalNames.SimulatedData, false);
            public ValObject SimulatedDataNoise = new ValObject(LocalNames.SimulatedDataNoise, false);
            public ValObject HarmonicPower = new ValObject(LocalNames.HarmonicPower, new double[MaxHarmonics]);
            public ValObject HarmonicSegments = new ValObject(LocalNames.HarmonicSegments, new ArraySegmentEx<float>[MaxHarmonics].Initialize(() => { return new ArraySegmentEx<float>(); }));
            public ValObject THD = new ValObject(LocalNames.THD, 0.0);
        }

        private Hashtable m_statusBits = new Hashtable();

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Harmonics()
        {
            Name = "Harmonics";
            // Registers the handler that LaunchAcquisition signals when simulating.
            m_Thread.AddMethod(GenSimDataEvent, new EngineThread.EventDelegate(GenerateFakeData));
            // Must exist before PrepareResources, which wraps this array in m_dspStat.
            m_dspStatResult = new double[1];
            m_debug = new TraceSwitch(m_Name, m_Name);
        }

        /// <summary>
        /// This is called by the framework when the InstrumentState is set to Pre_Initialized.
        /// It adds the names of each of the Harmonic variables to the measurement's variable collection.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            PutSpecInVariables();

            // internal state variables
            m_Variables.Add("StatusBits", m_statusBits);
            // These internal flags are stored in the variable collection for lookup by name, as
            // the status table is.
            m_Variables.Add("IfDithering", false);
            m_Variables.Add("ImageProtection", false);

            // Some settings that we always want.
            DataAmount = SegmentSize;
            Span = 0;
            VideoBW = 50E6;

            CenterFrequency = 200E6;
            SweepTime = 20E-3;
            for (int i = 0; i < MaxHarmonics; ++i)
            {
                HarmonicEnabled[i] = true;
                // Defaults place harmonic n at (n+1) times the fundamental, capped at 26.5 GHz;
                // from 200 MHz this gives 200 MHz to 2 GHz.
                HarmonicFrequency[i] = Math.Min(CenterFrequency * (i + 1), 26.5E9);
                HarmonicResBW[i] = 100E3;
                HarmonicSweepTime[i] = 1E-6;
            }

            DataSourceLocationType = PhysicsEnums.LocationType.Local;
            SimulatedData = true;
            SimulatedDataNoise = false;
        }

    #region Resources

        /// <summary>
        /// Called when the measurement is initialized. It allocates the segments that are used to store
        /// data for each Harmonic. It also allocates DSP vectors that can be reused after each segment is measured.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            for (int i = 0; i < MaxHarmonics; ++i)
            {
                // One plot slice per possible harmonic is allocated up front, whether or not it is
                // enabled.
                AllocSegment(HarmonicSegments[i], SegmentSize);
            }

            m_dsp = new DspVector();
            // m_dspStat wraps m_dspStatResult, so statistics written through it land in that
            // one-element array read in DoPostProcess.
            m_dspStat = new DspVector(m_dspStatResult, false, 1, 1.0);
        }

        /// <summary>
        /// Releases memory allocated for the DSP vectors.
        /// </summary>
        public override void ReleaseResources()
        {
            if (m_dsp != null)
            {
                m_dsp.Dispose();
                m_dsp = null;
            }
            if (m_dspStat != null)
            {
                m_dspStat.Dispose();
                m_dspStat = null;
            }

            // The DSP vectors are released before the base releases its resources.
            base.ReleaseResources();
        }

        /// <summary>
        /// Disposes this measurement, If this is Dispose(true) then it calls ReleaseResources()
        /// and disposes the DSP vectors. Finally it calls Dispose(bool) on its parent class to 
        /// perform the final Dispose.
        /// </summary>
        /// <param name="disposing">Indicates how Dispose() is being called</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }

            // Cleared even when not disposing so no DSP vector is reached through this object
            // after disposal.
            m_dsp = null;
            m_dspStat = null;
            base.Dispose(disposing);
        }

    #endregion

    #region Variables

        /// <summary>
        /// Returns the number of harmonics that have been measured.
        /// </summary>
        public int NumValidSegments { get { return m_lastValid; } }
        /// <summary>
        /// Hashtable of statusbits to display on the user interface.
        /// </summary>
        public Hashtable StatusBits { get { return (Hashtable)m_Variables["StatusBits"].Value; } }

    #endregion

    #region Execute

        /// <summary>
        /// Called each time the measurement is initialized, this configures the acquisition
        /// and the A/D.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLineIf(m_debug.TraceVerbose, "SetupTask", m_Name);

            SetPhysicsIOParams();
            // Detector follows PeakHarmonics, which also picks max or mean in DoPostProcess; the
            // two must agree.
            DetectorMode = PeakHarmonics ? PhysicsEnums.DetectorMode.Peak : PhysicsEnums.DetectorMode.Average;
            // Turn on filtering to handle the calculation methods
            m_AcqHandler.VbwAvgType = Agilent.SA.GPSA.AverageType.Filtering;

            m_AcqHandler.ADCDither = true;
            SetPhysicsParams();
            // Marks IO settings as applied so they are not pushed again before the next change.
            IoSettings.Dirty = false;
            Utilities.SteppedBucketParameterSetup(m_AcqHandler, m_Variables);
        }

        /// <summary>
        /// Executes the swept measure
        /// </summary>
        override public void Execute()
        {
            Trace.WriteLineIf(m_debug.TraceVerbose, "Execute", m_Name);
            // Reset before every run so the harmonic walk restarts from the first enabled harmonic
            // and earlier results are not reported as current.
            m_harm = -1;
            m_lastValid = 0;
            m_statusBits.Clear();
            for (int i = 0; i < MaxHarmonics; ++i)
            {
                // NaN marks harmonics not measured in this run, such as disabled ones or ones
                // skipped by an abort.
                HarmonicPower[i] = double.NaN;
            }
            THD = double.NaN;

            base.Execute();
        }

        /// <summary>
        /// Configures and launches the acquisition of the next active harmonic, or completes
        /// the measurement when no active harmonics remain.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLineIf(m_debug.TraceVerbose, "ExecuteTask", m_Name);

            if (m_Aborted)
            {
                return;
            }

            // m_harm starts at -1 from Execute, so the first call lands on the lowest enabled
            // harmonic; MaxHarmonics means none remain.
            m_harm = GetNextActiveHarmonic(m_harm);
            // Did we finish all active harmonics?
            if (m_harm >= MaxHarmonics)
            {
                CompleteMeasurement();
                return;
            }

            // configure the acqusition for each harmonic
            m_AcqHandler.CenterFrequency = HarmonicFrequency[m_harm];
            // Zero span holds the analyzer at the harmonic frequency for the whole sweep time.
            m_AcqHandler.Span = 0;
            m_AcqHandler.SweepTime = HarmonicSweepTime[m_harm];
            m_AcqHandler.ResolutionBW = HarmonicResBW[m_harm];
            // Kept at 50 MHz so the video filter stays wider than any harmonic RBW and does not
            // smooth the detected power.
            m_AcqHandler.VideoBW = 50E6; // Set VBW above RBW for each harmonic.
            m_AcqHandler.Setup();

            // Setup is complete. Start acquisition.
            LaunchAcquisition();
        }

        /// <summary>
        /// This measurement doesn't use partial data so an empty override is required
        /// </summary>
        protected override void DoPartialDataProcess()
        {
        }

        /// <summary>
        /// Called after each segment of data is taken.
        /// </summary>
        protected override void DoPostProcess()
        {
            Trace.WriteLineIf(m_debug.TraceVerbose, "DoPostProcess", m_Name);

            if (m_Aborted)
            {
                return;
            }

            // Status flags are merged for each harmonic, so later harmonics overwrite earlier
            // values with the same key.
            MergeStatusBits();

            // Copy data from the acquisiton into the final data buffer required for plotting
            ArraySegmentEx<float> floatRawBuf = HarmonicSegments[m_harm];
            float[] floatRawArray = floatRawBuf.InnerArray();
            int startIndex = floatRawBuf.InnerLowerBound;
            int endIndex = startIndex + SegmentSize;

            double[] acqData;
            int fakeDataSource;
            if (SimulatedData)
            {
                acqData = m_fakeData.Y;
                fakeDataSource = 0;
                m_dsp.SetData(m_fakeData.Y);
            }
            else
            {
                acqData = m_AcqHandler.Data;
                fakeDataSource = 0;
                m_dsp.SetData(m_AcqHandler.Data);
            }
            // Exactly SegmentSize points are processed, so the acquired or simulated buffer must
            // hold at least that many values.
            m_dsp.Points = SegmentSize;

            // Fills this harmonic's slice of the shared plot buffer, starting at its lower bound,
            // with SegmentSize points copied in order from index 0 of the source.
            for (int i = startIndex; i < endIndex; ++i)
            {
                float tmp = (float)acqData[fakeDataSource++];
                floatRawArray[i] = tmp;
            }

            m_dspStat.SetData(m_dspStatResult);
            m_dspStat.Points = 1;
            if (PeakHarmonics)
            {
                // Peak mode takes the largest point of the segment; no delog is needed because max
                // is the same in dB and linear.
                m_dspStat.Stat_Max(m_dsp);
            }
            else
            {
                // To avg we must delog the log data and average and log that result to get the final value.
                m_dsp.Inplace_Scale(0.1);
                // The mean is taken on linear power and converted back, because averaging dB
                // values directly would give a lower, log-biased result. Example: -10 and -30 dBm
                // average to 0.0505 linear, about -13 dBm, not -20.
                m_dsp.Inplace_Exp10();
                m_dspStat.Stat_Mean(m_dsp);
                m_dspStat.Inplace_Decibels(10);
            }
            HarmonicPower[m_harm] = m_dspStatResult[0];
            if (m_debug.TraceVerbose)
            {
                Trace.WriteLine("Power[" + m_harm + "] = " + HarmonicPower[m_harm], m_Name);
            }
            // Counts finished harmonics, which is not their index: with harmonics 0 and 3 enabled,
            // two results give 2.
            m_lastValid++;
            EventHelper.SafeInvokeEvent(SegmentComplete, this, EventArgs.Empty);

            // Each finished segment starts the next enabled harmonic; this chain ends when
            // ExecuteTask finds no more and calls CompleteMeasurement.
            ExecuteTask();
        }

        /// <summary>
        /// Signal a new acquisition. If we are using simulated data we don't actually acquire.
        /// Instead we synthesize the data.
        /// </summary>
        protected void LaunchAcquisition()
        {
            if (SimulatedData)
            {
                // In simulation no hardware sweep runs; GenerateFakeData runs on the engine thread
                // in its place.
                m_Thread.SignalEvent(GenSimDataEvent);
            }
            else
            {
                base.ExecuteTask();
            }
        }

        /// <summary>
        /// Calculates Total Harmonic Distortion as the ratio, in dB, of the summed power
        /// of the other active harmonics to the power of the fundamental.
        /// </summary>
        protected void CalculateTHD()
        {
            // Without the fundamental there is no reference power, so THD stays NaN.
            if (HarmonicEnabled[0] == false)
            {
                // THD is ignored totally if h0 is disabled.
                return;
            }

            // Powers are in dB, so they are converted to linear before summing; adding dB values
            // directly would be meaningless.
            double pa = Delog(HarmonicPower[0]);
            double powerTotal = 0;

            int harmonicToProcess = 0;
            // The scan starts after index 0, so the fundamental is the denominator and never part
            // of the sum. Only enabled harmonics are added; disabled ones keep the NaN written by
            // Execute but are skipped here.
            while ((harmonicToProcess = GetNextActiveHarmonic(harmonicToProcess)) < MaxHarmonics)
            {
                powerTotal += Delog(HarmonicPower[harmonicToProcess]);
            }
            // If no harmonic past the fundamental is enabled the sum stays 0 and THD keeps the NaN
            // set by Execute.
            if (powerTotal == 0)
            {
                // No valid harmonic powers.
                return;
            }

            // THD is 10*log10(sum of harmonic powers above the fundamental / fundamental power).
            // Example: fundamental -10 dBm (0.1 mW), harmonics -20 dBm and -30 dBm (0.01 + 0.001
            // mW) give 10*log10(0.011/0.1) = about -9.6 dB.
            double ratio = powerTotal / pa;
            THD = 10 * Math.Log10(ratio);
            if (m_debug.TraceVerbose)
            {
                Trace.WriteLine("THD = " + THD, m_Name);
            }
        }

        /// <summary>
        /// Calls the CalculateTHD and informs the registered engine this measurement is complete.
        /// </summary>
        protected void CompleteMeasurement()
        {
            Trace.WriteLineIf(m_debug.TraceVerbose, "CompleteMeasurement", m_Name);

            CalculateTHD();
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies any status flags the acquisition set to those held by this measurement.
        /// </summary>
        protected void MergeStatusBits()
        {
            if (m_AcqHandler == null)
            {
                return;
            }
            Hashtable src = m_AcqHandler.StatusBits;
            Hashtable dest = m_statusBits;
            foreach (DictionaryEntry it in src)
            {
                // Existing keys are overwritten and none are removed; Execute clears the table at
                // the start of each run.
                dest[it.Key] = it.Value;
            }
        }

        /// <summary>
        /// Converts a dB value to linear power: 0 dBm gives 1.0, -10 dBm gives 0.1, -30 dBm gives
        /// 0.001.
        /// </summary>
        private static double Delog(double dbm)
        {
            return Math.Pow(10, dbm / 10);
        }

        /// <summary>
        /// Pass in start, the number of the last active harmonic. Move to the next harmonic after
        /// the start. If start is -1 the next harmonic is 0. Returns the number of the next active
        /// harmonic greater than start, or MaxHarmonics if there are no more active harmonics.
        /// </summary>
        /// <param name="start">The number of the last active harmonic.</param>
        /// <returns>The next active harmonic after start.</returns>
        protected int GetNextActiveHarmonic(int start)
        {
            // Starting at start + 1 lets -1 select harmonic 0 and keeps a found harmonic from
            // being returned again.
            int next = start + 1;
            // As long as less than max try to find active harmonics.
            for (; next < MaxHarmonics; ++next)
            {
                if (HarmonicEnabled[next])
                {
                    break;
                }
            }

            return next;
        }

        private void GenerateFakeData()
        {
            // Created once and reused, so every harmonic overwrites the same SegmentSize-point
            // buffer.
            if (m_fakeData == null)
            {
                m_fakeData = new Spectrum(SegmentSize);
            }

            // Pretend the results are a line gradually sloping down from 0 dbm for each succeding harmonic.
            double level = -10 - 10 * m_harm;
            level = Math.Max(-80, level);
            m_dsp.SetData(m_fakeData.Y);
            m_dsp.Create_Line(0, level);
            m_fakeData.CenterFreq = m_AcqHandler.CenterFrequency;

            //add some noise to simulated data
            if (SimulatedDataNoise)
            {
                // A new Random per call uses a time-based seed, so calls made close together can
                // repeat the same noise.
                Random rand = new Random();
                double[] dat = m_fakeData.Y;
                int start = 0;
                int end = start + SegmentSize;
                for(int i=start; i<end; i++)
                {
                    // Noise spread is proportional to the harmonic index, so harmonic 0 gets none
                    // and harmonic 4 varies by ±2 dB.
                    dat[i] = dat[i] + (rand.NextDouble()-0.5)*m_harm;
                }
            }

            // Signals completion before the ampcor step below, so an aborted run gets no AcqDone
            // but still has that step applied.
            if (!m_Aborted)
            {
                m_Thread.SignalEvent("AcqDone");
            }

            //Emulate processing as it would happen in the source if we were using hardware
            //If UseMPAdapter is false, don't call acqusition pipe , call ampcor handler here as the old code
            if (!IoSettings.UseMPAdapter)
            {
                // The ampcor path chosen must match the one a hardware acquisition would use, so
                // simulated data is corrected the same way.
                m_AcqHandler.SweepEngine.AmpcorHandler.Execute(m_fakeData, 0, SegmentSize);
            }
            else
            {
                //if UseMPAdapter is true, call the mps_adapter to process ampcor
                m_AcqHandler.SweepEngine.MPAdapterAmpcorHandler.Execute(m_fakeData, 0, SegmentSize);
            }
        }

    #endregion

    #region Generated Harmonics Property Setters and Getters

        /// <summary>
        /// Registers each of the Harmonics variables in the measurement's variable collection.
        /// </summary>
        protected void PutSpecInVariables()
        {
            m_Variables[LocalNames.HarmonicEnabled] = m_spec.HarmonicEnabled;
            m_Variables[LocalNames.HarmonicFrequency] = m_spec.HarmonicFrequency;
            m_Variables[LocalNames.HarmonicSweepTime] = m_spec.HarmonicSweepTime;
            m_Variables[LocalNames.HarmonicResBW] = m_spec.HarmonicResBW;
            m_Variables[LocalNames.HarmonicResBWClamped] = m_spec.HarmonicResBWClamped;
            m_Variables[LocalNames.PeakHarmonics] = m_spec.PeakHarmonics;
            m_Variables[LocalNames.SimulatedData] = m_spec.SimulatedData;
            m_Variables[LocalNames.SimulatedDataNoise] = m_spec.SimulatedDataNoise;
            m_Variables[LocalNames.HarmonicPower] = m_spec.HarmonicPower;
            m_Variables[LocalNames.HarmonicSegments] = m_spec.HarmonicSegments;
            m_Variables[LocalNames.THD] = m_spec.THD;
        }

        /// <summary>
        /// When executing this array of bools is used to determine whether to execute a specific harmonic
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public bool[] HarmonicEnabled
        {
            get { return (bool[])m_spec.HarmonicEnabled.Value; }
            set { m_spec.HarmonicEnabled.Value = value; }
        }

        /// <summary>
        /// Set before executing this array of doubles determines what center frequency each harmonic will be made at
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public double[] HarmonicFrequency
        {
            get { return (double[])m_spec.HarmonicFrequency.Value; }
            set { m_spec.HarmonicFrequency.Value = value; }
        }

        /// <summary>
        /// Set before executing this array of doubles determines what sweep time will be used for each harmonic
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public double[] HarmonicSweepTime
        {
            get { return (double[])m_spec.HarmonicSweepTime.Value; }
            set { m_spec.HarmonicSweepTime.Value = value; }
        }

        /// <summary>
        /// Set before executing, this array of doubles determines what RBW should be used for each harmonic
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public double[] HarmonicResBW
        {
            get { return (double[])m_spec.HarmonicResBW.Value; }
            set { m_spec.HarmonicResBW.Value = value; }
        }

        /// <summary>
        /// After executing, this array of bools will indicate whether the harmonics' RBW was 
        /// clamped during setup.
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public bool[] HarmonicResBWClamped
        {
            get { return (bool[])m_spec.HarmonicResBWClamped.Value; }
            set { m_spec.HarmonicResBWClamped.Value = value; }
        }

        /// <summary>
        /// Configures acqHandler to set detector to peak, otherwise the acqHandler will set detector to avg.
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public bool PeakHarmonics
        {
            get { return (bool)m_spec.PeakHarmonics.Value; }
            set { m_spec.PeakHarmonics.Value = value; }
        }

        /// <summary>
        /// Uses real data if connecting to acqHandler, otherwise synthesizes simulated data
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public bool SimulatedData
        {
            get { return (bool)m_spec.SimulatedData.Value; }
            set { m_spec.SimulatedData.Value = value; }
        }

        /// <summary>
        /// Add Noise To Simulated Data
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public bool SimulatedDataNoise
        {
            get { return (bool)m_spec.SimulatedDataNoise.Value; }
            set { m_spec.SimulatedDataNoise.Value = value; }
        }

        /// <summary>
        /// Output variable after executing results for Harmonics Power over frequency are available here
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public double[] HarmonicPower
        {
            get { return (double[])m_spec.HarmonicPower.Value; }
            set { m_spec.HarmonicPower.Value = value; }
        }

        /// <summary>
        /// Output variable after executing results for Harmonics Segments for each captured Harmonic
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public ArraySegmentEx<float>[] HarmonicSegments
        {
            get { return (ArraySegmentEx<float>[])m_spec.HarmonicSegments.Value; }
            set { m_spec.HarmonicSegments.Value = value; }
        }

        /// <summary>
        /// Output variable after executing measurement results are available for the Total Harmonic Distortion
        /// </summary>
        [System.ComponentModel.Category("Harmonics Variables")]
        public double THD
        {
            get { return (double)m_spec.THD.Value; }
            set { m_spec.THD.Value = value; }
        }

    #endregion

        private int m_harm;
        private int m_lastValid;

        private Spectrum m_fakeData;
        private DspVector m_dsp;
        private DspVector m_dspStat;
        private double[] m_dspStatResult;
        public event EventHandler SegmentComplete;
        private System.Diagnostics.TraceSwitch m_debug;

    }
}
