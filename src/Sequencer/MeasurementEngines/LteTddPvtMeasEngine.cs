using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// Power versus time calculation of the LTE TDD list-sequencer measurement. The envelope of
    /// the capture (volts squared) is searched for the burst (the region within 30 dB of the peak);
    /// from it come the mean (on) power, the off power before and after the burst (outside the
    /// ramp margins), the ramp up and ramp down times between the configured levels, and the
    /// envelope in dBm for display. A cooperated run (two captures, one around the burst and one
    /// for the off power) hands its range to the primary descriptor, which merges the traces and
    /// calls DoCooperatedMeasSpecificCalculations.
    /// </summary>
    internal class LteTddPvtMeasEngine : MeasEngineBase
    {
        private const double LIMIT_LEVEL = 2.511886e-16;      // -186 dBm floor for log of zero
        private const double BURST_SEARCH_DB = 30.0;           // burst = within 30 dB of the peak
        private const double DEFAULT_RAMP_START_DB = -30.0;    // used when no ramp levels are set
        private const double DEFAULT_RAMP_END_DB = -3.0;
        private const double DEFAULT_RAMP_MARGIN = 20e-6;      // time excluded around each ramp
        private const int MIN_OFF_POWER_POINTS = 2;

        /// <summary>
        /// Where the burst is expected and where it was found, in seconds and in points.
        /// </summary>
        public class BurstSearchElement
        {
            public bool IsActive { get; set; }
            public double ExpectedBurstStart { get; set; }
            public int ExpectedBurstStartN { get; set; }
            public double ExpectedBurstWidth { get; set; }
            public int ExpectedBurstWidthN { get; set; }
            public int ActualBurstStartN { get; set; }
            public int ActualBurstWidthN { get; set; }
            public int RampDownPoint { get; set; }
            public int StartPointOfPrimary { get; set; }
            public int StopPointOfPrimary { get; set; }
            public int PrimaryBurstWidthN { get; set; }
            public double PrimaryBurstWidth { get; set; }
        }

        private static LteTddPvtMeasEngine s_Instance;

        public static LteTddPvtMeasEngine CreateInstance(string name)
        {
            if (s_Instance == null)
            {
                s_Instance = new LteTddPvtMeasEngine(name);
            }
            return s_Instance;
        }

        private LteTddPvtMeasEngine(string name) : base(name)
        {
            targetBurst = new BurstSearchElement();
        }

        #region settings
        public BurstSearchElement targetBurst;
        public bool isAverageComplete;
        public bool insufficientOffPowerBeforeLength;
        public bool insufficientOffPowerAfterLength;

        public double OffPowerMeasurementBW { get; set; }
        public int StartSlot { get; set; }
        public int SlotNum { get; set; }
        public double RampTimeLength { get; set; }
        public double UEOffPowerLimit { get; set; }
        public double MaxRampDownTime { get; set; }
        public double MaxRampUpTime { get; set; }
        public double RampUpStartLevel { get; set; }
        public double RampUpEndLevel { get; set; }
        public double RampDownStartLevel { get; set; }
        public double RampDownEndLevel { get; set; }
        public RadioDevice RadioDevice { get; set; }
        public int PointsInResultTrace { get; set; }
        public double AmpCorr { get; set; }
        #endregion

        #region results
        public double ActualSampleInterval { get; private set; }
        public int ActualAcquisitionPoints { get; private set; }
        public double DecimatedAcquisitionTime { get; private set; }
        public int DecimatedAcquisitionPoints { get; private set; }
        public double DecimatedSampleInterval { get; private set; }
        public double MaxPower { get; private set; }
        public double MinPower { get; private set; }
        public double MeanPower { get; private set; }
        public double OffPower { get; private set; }
        public double OffPowerAfter { get; private set; }
        public double RampUpStartTime { get; private set; }
        public double RampUpStopTime { get; private set; }
        public double RampUpTime { get; private set; }
        public double RampDownStartTime { get; private set; }
        public double RampDownStopTime { get; private set; }
        public double RampDownTime { get; private set; }
        public double TriggerDiffTime { get; private set; }
        public bool SlotFound { get; private set; }
        public int NumOfSlotsFound { get; private set; }
        public double SlotStartTime { get; private set; }
        public double SlotWidthTime { get; private set; }
        /// <summary>Envelope in dBm, at most PointsInResultTrace points (peak of each bin).</summary>
        public float[] IqdBm { get; private set; }
        /// <summary>Envelope of the last capture in volts squared, one value a sample.</summary>
        public ArraySegmentEx<float> RawMagSqrData { get; set; }
        /// <summary>Merged (and averaged) envelope handed over by the primary descriptor.</summary>
        public ArraySegmentEx<float> CombinedMagSqrDataAvg { get; set; }
        /// <summary>Start and width (points) of the burst found in the last capture.</summary>
        public int StartPoint { get; set; }
        public int WidthPoints { get; set; }
        #endregion

        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            AmpCorr = measDescriptor.AnalysisStep != null ? measDescriptor.AnalysisStep.AcqAmpCorr : 0.0;
            int n = PrepareEnvelope(iqSamples, sampleInterval);
            int start, width;
            if (!FindBurst(RawMagSqrData, n, out start, out width))
            {
                SlotFound = false;
                NumOfSlotsFound = 0;
                mIntegrityResult |= IntegrityResult.MEAS_BURST_NOT_FOUND;
                return;
            }
            StartPoint = start;
            WidthPoints = width;
            Analyze(RawMagSqrData, n, start, width);
        }

        public override void RunCooperatedCalcuation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            AmpCorr = measDescriptor.AnalysisStep != null ? measDescriptor.AnalysisStep.AcqAmpCorr : 0.0;
            int n = PrepareEnvelope(iqSamples, sampleInterval);
            int start, width;
            SlotFound = FindBurst(RawMagSqrData, n, out start, out width);
            NumOfSlotsFound = SlotFound ? 1 : 0;
            if (!SlotFound)
            {
                mIntegrityResult |= IntegrityResult.MEAS_BURST_NOT_FOUND;
                return;
            }
            if (RadioDevice == RadioDevice.BTS)
            {
                // For a BTS the off period (the gap between bursts) is the region of interest:
                // it ends at the found burst start.
                StartPoint = start;
                WidthPoints = Math.Max(0, Math.Min(start, n - width));
            }
            else
            {
                StartPoint = start;
                WidthPoints = width;
            }
            LteTddPvtMeasDescriptor primary = measDescriptor.PrimaryCooperator as LteTddPvtMeasDescriptor;
            if (primary != null)
            {
                if (RadioDevice == RadioDevice.BTS)
                {
                    primary.SaveCooperatedRangeResults_Bts(measDescriptor);
                }
                else
                {
                    primary.SaveCooperatedRangeResults_Ms(measDescriptor);
                }
            }
        }

        /// <summary>
        /// Computes the results from the merged envelope the primary descriptor handed over
        /// (CombinedMagSqrDataAvg, StartPoint, WidthPoints).
        /// </summary>
        public void DoCooperatedMeasSpecificCalculations(LteTddPvtMeasDescriptor measDescriptor)
        {
            ArraySegmentEx<float> trace = CombinedMagSqrDataAvg;
            if (trace == null || trace.Length == 0)
            {
                mIntegrityResult |= IntegrityResult.MEAS_INSUFFICIENT_DATA;
                return;
            }
            int n = trace.Length;
            int start = targetBurst.IsActive ? targetBurst.ActualBurstStartN : StartPoint;
            int width = targetBurst.IsActive ? targetBurst.ActualBurstWidthN : WidthPoints;
            start = Math.Max(0, Math.Min(start, n - 1));
            width = Math.Max(1, Math.Min(width, n - start));
            Analyze(trace, n, start, width);
        }

        /// <summary>
        /// Magnitude squared of the interleaved I,Q samples into RawMagSqrData; returns the count.
        /// </summary>
        private int PrepareEnvelope(ArraySegmentEx<float> iqSamples, double sampleInterval)
        {
            int n = iqSamples.Length / 2;
            ActualSampleInterval = sampleInterval;
            ActualAcquisitionPoints = n;
            DecimatedSampleInterval = sampleInterval;
            DecimatedAcquisitionPoints = n;
            DecimatedAcquisitionTime = sampleInterval * n;
            if (RawMagSqrData == null || RawMagSqrData.MaxLength < n)
            {
                RawMagSqrData = new ArrayManager<float>(new float[Math.Max(n, 1)]).GetSegment(Math.Max(n, 1));
            }
            RawMagSqrData.Resize(n);
            for (int i = 0; i < n; i++)
            {
                float re = iqSamples[2 * i];
                float im = iqSamples[2 * i + 1];
                RawMagSqrData[i] = re * re + im * im;
            }
            return n;
        }

        /// <summary>
        /// The burst is the span from the first to the last sample within BURST_SEARCH_DB of the
        /// peak. Not found when the capture is empty, flat (no off region) or silent.
        /// </summary>
        private static bool FindBurst(ArraySegmentEx<float> magSqr, int n, out int start, out int width)
        {
            start = 0;
            width = 0;
            double peak = 0.0;
            for (int i = 0; i < n; i++)
            {
                peak = Math.Max(peak, magSqr[i]);
            }
            if (n == 0 || peak <= LIMIT_LEVEL)
            {
                return false;
            }
            double threshold = peak * Math.Pow(10.0, -BURST_SEARCH_DB / 10.0);
            int first = -1, last = -1;
            for (int i = 0; i < n; i++)
            {
                if (magSqr[i] >= threshold)
                {
                    if (first < 0)
                    {
                        first = i;
                    }
                    last = i;
                }
            }
            if (first <= 0 && last >= n - 1)
            {
                return false;   // no transition inside the capture
            }
            start = first;
            width = last - first + 1;
            return true;
        }

        private void Analyze(ArraySegmentEx<float> magSqr, int n, int start, int width)
        {
            double dt = ActualSampleInterval;
            double toDbm = ActiveInput.GetVoltsSqToDbm() + AmpCorr;
            int stop = start + width - 1;

            SlotFound = true;
            NumOfSlotsFound = 1;
            SlotStartTime = start * dt;
            SlotWidthTime = width * dt;
            TriggerDiffTime = targetBurst.ExpectedBurstStartN != 0 || targetBurst.ExpectedBurstStart != 0
                ? SlotStartTime - targetBurst.ExpectedBurstStart
                : 0.0;

            double sum = 0.0, max = 0.0, min = double.MaxValue;
            for (int i = start; i <= stop; i++)
            {
                sum += magSqr[i];
                max = Math.Max(max, magSqr[i]);
                min = Math.Min(min, magSqr[i]);
            }
            double mean = sum / width;
            MeanPower = ToDbm(mean, toDbm);
            MaxPower = ToDbm(max, toDbm);
            MinPower = ToDbm(min, toDbm);

            // Off power: outside the burst and its ramp margins.
            int margin = (int)Math.Ceiling((RampTimeLength > 0 ? RampTimeLength : DEFAULT_RAMP_MARGIN) / dt);
            int beforeEnd = start - margin;
            int afterStart = stop + margin + 1;
            insufficientOffPowerBeforeLength |= beforeEnd < MIN_OFF_POWER_POINTS;
            insufficientOffPowerAfterLength |= (n - afterStart) < MIN_OFF_POWER_POINTS;
            OffPower = MeanDbm(magSqr, 0, beforeEnd, toDbm);
            OffPowerAfter = MeanDbm(magSqr, afterStart, n, toDbm);

            // Ramp times between the configured levels (dB relative to the mean on power).
            double upStart = RampUpStartLevel, upEnd = RampUpEndLevel;
            if (upStart >= upEnd)
            {
                upStart = DEFAULT_RAMP_START_DB;
                upEnd = DEFAULT_RAMP_END_DB;
            }
            double downStart = RampDownStartLevel, downEnd = RampDownEndLevel;
            if (downEnd >= downStart)
            {
                downStart = DEFAULT_RAMP_END_DB;
                downEnd = DEFAULT_RAMP_START_DB;
            }
            int upFrom = CrossingBefore(magSqr, start, mean * Math.Pow(10, upStart / 10));
            int upTo = CrossingAfter(magSqr, start, stop, mean * Math.Pow(10, upEnd / 10));
            RampUpStartTime = upFrom * dt;
            RampUpStopTime = upTo * dt;
            RampUpTime = Math.Max(0, upTo - upFrom) * dt;
            int downFrom = CrossingBeforeEnd(magSqr, start, stop, mean * Math.Pow(10, downStart / 10));
            int downTo = CrossingAfterEnd(magSqr, stop, n, mean * Math.Pow(10, downEnd / 10));
            RampDownStartTime = downFrom * dt;
            RampDownStopTime = downTo * dt;
            RampDownTime = Math.Max(0, downTo - downFrom) * dt;

            MakeDisplayTrace(magSqr, n, toDbm);
        }

        private static double ToDbm(double magSqr, double toDbm)
        {
            return 10.0 * Math.Log10(Math.Max(magSqr, LIMIT_LEVEL)) + toDbm;
        }

        private static double MeanDbm(ArraySegmentEx<float> magSqr, int from, int to, double toDbm)
        {
            if (to - from <= 0)
            {
                return double.NaN;
            }
            double sum = 0.0;
            for (int i = from; i < to; i++)
            {
                sum += magSqr[i];
            }
            return ToDbm(sum / (to - from), toDbm);
        }

        // Last point before the burst start still below the level (start of the rise).
        private static int CrossingBefore(ArraySegmentEx<float> magSqr, int start, double level)
        {
            int i = start;
            while (i > 0 && magSqr[i] >= level)
            {
                i--;
            }
            return i;
        }

        // First point from the burst start at or above the level (end of the rise).
        private static int CrossingAfter(ArraySegmentEx<float> magSqr, int start, int stop, double level)
        {
            for (int i = start; i <= stop; i++)
            {
                if (magSqr[i] >= level)
                {
                    return i;
                }
            }
            return stop;
        }

        // Last point before the burst end at or above the level (start of the fall).
        private static int CrossingBeforeEnd(ArraySegmentEx<float> magSqr, int start, int stop, double level)
        {
            for (int i = stop; i >= start; i--)
            {
                if (magSqr[i] >= level)
                {
                    return i;
                }
            }
            return start;
        }

        // First point after the burst end below the level (end of the fall).
        private static int CrossingAfterEnd(ArraySegmentEx<float> magSqr, int stop, int n, double level)
        {
            int i = stop;
            while (i < n - 1 && magSqr[i] >= level)
            {
                i++;
            }
            return i;
        }

        private void MakeDisplayTrace(ArraySegmentEx<float> magSqr, int n, double toDbm)
        {
            int points = PointsInResultTrace > 0 ? Math.Min(PointsInResultTrace, n) : n;
            float[] trace = new float[points];
            for (int p = 0; p < points; p++)
            {
                int from = (int)((long)p * n / points);
                int to = Math.Max(from + 1, (int)((long)(p + 1) * n / points));
                double peak = 0.0;
                for (int i = from; i < to; i++)
                {
                    peak = Math.Max(peak, magSqr[i]);
                }
                trace[p] = (float)ToDbm(peak, toDbm);
            }
            IqdBm = trace;
        }

        internal override void Reset()
        {
            base.Reset();
            SlotFound = false;
            NumOfSlotsFound = 0;
        }
    }
}
