// Stand-in for the analyzer platform's trace class (Agilent.SA.Types Spectrum, SpectrumMetaData, SpectrumCollection):
// a trace of NumPoints levels Y (dBm) spread evenly over StartFreq..StopFreq (bucket 0 at StartFreq, the last at
// StopFreq), with the sweep settings that made it and the analyzer state (MetaData) it was taken in.
using System;
using Agilent.SA.GPSA;

namespace Agilent.SA.Types
{
    /// <summary>The levels of a trace; Spectrum is one.</summary>
    public class SpectrumCollection
    {
        private double[] m_y;

        public SpectrumCollection(int numPoints)
        {
            m_y = new double[Math.Max(0, numPoints)];
        }

        /// <summary>Level of each bucket in dBm.</summary>
        public double[] Y
        {
            get { return m_y; }
            protected set { m_y = value ?? new double[0]; }
        }
    }

    /// <summary>The analyzer state a trace was taken in.</summary>
    public class SpectrumMetaData
    {
        public ScaleType xscaleType { get; set; }
        public double atten { get; set; }
        public bool preampState { get; set; }
        public PreampBand preampBand { get; set; }
        public TriggerSource triggerSource { get; set; }
        public double triggerDelay { get; set; }
        public double triggerLevel { get; set; }
        public Slope triggerSlope { get; set; }
        public PhaseNoiseOpt phaseNoiseOpt { get; set; }
        public LowHigh sweptIfGain { get; set; }
        public FftIfGainUI fftIfGain { get; set; }
        public InputCoupling inputCoupling { get; set; }
        public double fftWidth { get; set; }
        public double extRefFreq { get; set; }
        public RFSignalInput signalInput { get; set; }
        public double rflOffset { get; set; }
        public double extAmpGain { get; set; }
    }

    /// <summary>A swept or FFT trace: NumPoints levels in dBm over StartFreq..StopFreq.</summary>
    public class Spectrum : SpectrumCollection
    {
        private double m_startFreq;
        private double m_stopFreq;

        public Spectrum(int numPoints) : base(numPoints)
        {
        }

        public int NumPoints
        {
            get { return Y.Length; }
        }

        /// <summary>How many buckets from 0 hold measured data.</summary>
        public int NumValidPoints { get; set; }

        public double StartFreq
        {
            get { return m_startFreq; }
        }

        public double StopFreq
        {
            get { return m_stopFreq; }
        }

        /// <summary>Moves the trace to centre on value, keeping its span.</summary>
        public double CenterFreq
        {
            get { return (m_startFreq + m_stopFreq) / 2.0; }
            set { SetCFSpan(value, Span); }
        }

        /// <summary>Widens or narrows the trace about its centre.</summary>
        public double Span
        {
            get { return m_stopFreq - m_startFreq; }
            set { SetCFSpan(CenterFreq, value); }
        }

        public AverageType AverageType { get; set; }
        public Detector DetectorMode { get; set; }
        public double Rbw { get; set; }
        public double Vbw { get; set; }
        public RbwShape RbwShape { get; set; }
        public double SweepTime { get; set; }
        public AcquisitionTech AcquisitionTech { get; set; }
        public SpectrumMetaData MetaData { get; set; }

        public void SetCFSpan(double centerFreq, double span)
        {
            m_startFreq = centerFreq - span / 2.0;
            m_stopFreq = centerFreq + span / 2.0;
        }

        /// <summary>Gives the trace numPoints buckets, keeping the valid levels that still fit.</summary>
        public void Resize(int numPoints)
        {
            double[] y = new double[Math.Max(0, numPoints)];
            int keep = Math.Min(Math.Max(0, NumValidPoints), Math.Min(y.Length, Y.Length));
            Array.Copy(Y, y, keep);
            Y = y;
            NumValidPoints = keep;
        }

        /// <summary>Drops the measured data; the frequency axis and settings stay.</summary>
        public void ClearScans()
        {
            Array.Clear(Y, 0, Y.Length);
            NumValidPoints = 0;
        }

        /// <summary>Point index of freq, fractional (0 at StartFreq, NumPoints - 1 at StopFreq).</summary>
        public double FindBucket(double freq)
        {
            double span = Span;
            if (NumPoints < 2 || span == 0)
            {
                return 0.0;
            }
            return (freq - m_startFreq) / span * (NumPoints - 1);
        }

        /// <summary>Level at a fractional point index, linear between points, held at the ends.</summary>
        public double FindInterpolatedY(double bucket)
        {
            double[] y = Y;
            if (y.Length == 0)
            {
                return 0.0;
            }
            if (y.Length == 1 || double.IsNaN(bucket) || bucket <= 0)
            {
                return y[0];
            }
            if (bucket >= y.Length - 1)
            {
                return y[y.Length - 1];
            }
            int i = (int)Math.Floor(bucket);
            double f = bucket - i;
            return y[i] + f * (y[i + 1] - y[i]);
        }

        /// <summary>Nearest point index to freq, within 0..NumPoints - 1.</summary>
        public int FindIFromVal(double freq)
        {
            double bucket = Math.Round(FindBucket(freq), MidpointRounding.AwayFromZero);
            if (double.IsNaN(bucket) || bucket < 0)
            {
                return 0;
            }
            return (int)Math.Min(bucket, Math.Max(0, NumPoints - 1));
        }
    }
}
