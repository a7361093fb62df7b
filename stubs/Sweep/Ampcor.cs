// Stand-in for the analyzer platform's amplitude corrections (Agilent.SA.GPSA ampcor handlers): tables of
// frequency/level corrections; a table that is On adds its levels (dB) to a trace, interpolated at the trace's buckets.
using System;

namespace Agilent.SA.GPSA
{
    /// <summary>Correction levels built for a trace's buckets.</summary>
    public class AmpcorTrace : Agilent.SA.Types.IXYData
    {
        public AmpcorTrace(int points)
        {
            Y = new double[Math.Max(0, points)];
        }

        public double[] Y { get; set; }
        /// <summary>Frequencies of the first and last buckets (Hz).</summary>
        public double StartFreq { get; set; }
        public double StopFreq { get; set; }

        /// <summary>Fractional bucket index of a frequency (0 at StartFreq, the last bucket at StopFreq).</summary>
        public double FindBucket(double freq)
        {
            int points = Y.Length;
            if (points < 2 || StopFreq == StartFreq)
            {
                return 0.0;
            }
            return (freq - StartFreq) / (StopFreq - StartFreq) * (points - 1);
        }
    }

    /// <summary>One correction table: frequencies X (Hz) and levels Y (dB).</summary>
    public class Ampcor
    {
        public Ampcor()
        {
            X = new double[0];
            Y = new double[0];
            NumPoints = 1;
            AppliedToPort = true;
        }

        public bool On { get; set; }
        public bool AppliedToPort { get; set; }
        public double[] X { get; set; }
        public double[] Y { get; set; }
        public double CenterFreq { get; set; }
        public double Span { get; set; }
        public int NumPoints { get; set; }
        public AmpcorTrace Spectrum { get; private set; }

        /// <summary>Builds Spectrum: the table interpolated (linear in frequency) at NumPoints buckets over CenterFreq +/- Span/2.</summary>
        public void BuildFromXY()
        {
            int points = Math.Max(1, NumPoints);
            var trace = new AmpcorTrace(points);
            trace.StartFreq = points > 1 ? CenterFreq - Span / 2.0 : CenterFreq;
            trace.StopFreq = points > 1 ? CenterFreq + Span / 2.0 : CenterFreq;
            for (int i = 0; i < points; i++)
            {
                double f = points > 1 ? CenterFreq - Span / 2.0 + i * Span / (points - 1) : CenterFreq;
                trace.Y[i] = Interpolate(f);
            }
            Spectrum = trace;
        }

        private double Interpolate(double f)
        {
            int n = Math.Min(X.Length, Y.Length);
            if (n == 0)
            {
                return 0.0;
            }
            if (f <= X[0])
            {
                return Y[0];
            }
            for (int i = 1; i < n; i++)
            {
                if (f <= X[i])
                {
                    double w = X[i] > X[i - 1] ? (f - X[i - 1]) / (X[i] - X[i - 1]) : 1.0;
                    return Y[i - 1] + w * (Y[i] - Y[i - 1]);
                }
            }
            return Y[n - 1];
        }

        public void CopyFrom(Ampcor other)
        {
            On = other.On;
            AppliedToPort = other.AppliedToPort;
            X = (double[])other.X.Clone();
            Y = (double[])other.Y.Clone();
            CenterFreq = other.CenterFreq;
            Span = other.Span;
            NumPoints = other.NumPoints;
            Spectrum = other.Spectrum;
        }
    }

    public interface IAmpcorHandler
    {
        Ampcor this[int index] { get; }
        int Length { get; }
        bool ApplyCorrections { get; set; }
        void SetTo(IAmpcorHandler other);
        void SetCenterFreqAll(double centerFrequency);
        void SetSpanAll(double span);
        void SetNumPointsAll(int points);
        void Execute(object data, int start, int count);
    }

    public interface IMPAdapterAmpcorHandler : IAmpcorHandler
    {
    }

    public interface IAmpcorGroupHandler : IAmpcorHandler
    {
    }

    /// <summary>A set of correction tables; Execute adds the tables that are On to a trace.</summary>
    public class AmpcorHandler : IAmpcorHandler
    {
        private readonly Ampcor[] m_tables;

        public AmpcorHandler(int count)
        {
            m_tables = new Ampcor[Math.Max(0, count)];
            for (int i = 0; i < m_tables.Length; i++)
            {
                m_tables[i] = new Ampcor();
            }
            ApplyCorrections = true;
        }

        public Ampcor this[int index]
        {
            get { return m_tables[index]; }
        }

        public int Length
        {
            get { return m_tables.Length; }
        }

        public bool ApplyCorrections { get; set; }

        public void SetTo(IAmpcorHandler other)
        {
            if (other == null || ReferenceEquals(other, this))
            {
                return;
            }
            ApplyCorrections = other.ApplyCorrections;
            for (int i = 0; i < Math.Min(Length, other.Length); i++)
            {
                m_tables[i].CopyFrom(other[i]);
            }
        }

        public void SetCenterFreqAll(double centerFrequency)
        {
            foreach (Ampcor table in m_tables)
            {
                table.CenterFreq = centerFrequency;
                table.BuildFromXY();
            }
        }

        public void SetSpanAll(double span)
        {
            foreach (Ampcor table in m_tables)
            {
                table.Span = span;
                table.BuildFromXY();
            }
        }

        public void SetNumPointsAll(int points)
        {
            foreach (Ampcor table in m_tables)
            {
                table.NumPoints = points;
                table.BuildFromXY();
            }
        }

        /// <summary>Adds the levels of the tables that are On to data[start .. start+count) (a double[] or float[] in dB).</summary>
        public void Execute(object data, int start, int count)
        {
            if (!ApplyCorrections)
            {
                return;
            }
            foreach (Ampcor table in m_tables)
            {
                if (!table.On || !table.AppliedToPort)
                {
                    continue;
                }
                if (table.Spectrum == null || table.Spectrum.Y.Length < count)
                {
                    table.NumPoints = count;
                    table.BuildFromXY();
                }
                double[] y = table.Spectrum.Y;
                var doubles = data as double[];
                var floats = data as float[];
                for (int i = 0; i < count; i++)
                {
                    if (doubles != null && start + i < doubles.Length)
                    {
                        doubles[start + i] += y[i];
                    }
                    else if (floats != null && start + i < floats.Length)
                    {
                        floats[start + i] += (float)y[i];
                    }
                }
            }
        }
    }

    /// <summary>Corrections of the multiport adapter's ports.</summary>
    public class MPAdapterAmpcorHandler : AmpcorHandler, IMPAdapterAmpcorHandler
    {
        public MPAdapterAmpcorHandler(int count) : base(count)
        {
        }
    }

    /// <summary>A group of corrections for one device.</summary>
    public class AmpcorGroupHandler : AmpcorHandler, IAmpcorGroupHandler
    {
        public AmpcorGroupHandler(int count) : base(count)
        {
        }
    }
}
