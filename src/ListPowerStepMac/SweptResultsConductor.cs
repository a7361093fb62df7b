/*
 * Processes one swept power trace whose values are treated as dB. It produces a current trace and
 * an averaged trace, each kept in dB and linear form, plus scalar results: the current minimum,
 * maximum and power-averaged mean, a max-hold peak, the averaged mean and their peak-to-mean
 * difference. PrepareResources must run first to obtain fixed-capacity segments. Go then copies
 * the input, sizes the working traces, converts to linear, derives the sample rate, averages
 * according to AverageType and computes the scalars in a fixed order. Averaged traces and max hold
 * persist across Go calls while averaging is on and AverageCount is 2 or more.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.MAC;
using Agilent.SA.MAC.AverageEnums;

namespace Agilent.SA.MAC.ListPowerStepMac
{
    public class SweptResultsConductor
    {
        /// <summary>
        /// The maximum number of sweep points this instance can handle (since we must pre-allocate our
        /// arrays).
        /// </summary>
        private readonly int m_MaxSweepPoints;

        #region Public Properties

        public bool AverageState { get { return m_AverageState; } set { m_AverageState = value; } }
        public AverageType AverageType { get { return m_AverageType; } set { m_AverageType = value; } }
        public int AverageNumber { get { return m_AverageNumber; } set { m_AverageNumber = value; } }
        /// <summary>
        /// Below 2, or with averaging off, Go treats the trace as the start of a run: working
        /// traces are resized and max hold is reset.
        /// </summary>
        public int AverageCount { get { return m_AverageCount; } set { m_AverageCount = value; } }
        public int ActualSweptPoints { get { return m_SweepPoints; } }
        public double SweepTime { get { return m_SweepTime; } }
        public double SampleRate { get { return m_SampleRate; } }
        public double MinCurRfEnvPwr { get { return m_MinCurRfEnvPwr; } }
        public double MaxCurRfEnvPwr { get { return m_MaxCurRfEnvPwr; } }
        public double MeanCurPwr { get { return m_MeanCurPwr; } }
        public double MeanAvgPwr { get { return m_MeanAvgPwr; } }
        public double PeakToMeanRatio { get { return m_PeakToMeanRatio; } }
        public double MaxHoldPwr { get { return m_MaxHoldPwr_dBm; } }
        /// <summary>
        /// The caller's input copied in double precision and resized to each call's point count.
        /// </summary>
        public ArraySegmentEx<Double> SweptTrace {
            get { return m_sweptTrace; }
        }
        public ArraySegmentEx<float> AvgTrace
        {
            get { return m_Avg; }
   		}
        /// <summary>
        /// Linear averaged trace. Only Rms, Log or averaging off update it, so after Maximum or
        /// Minimum it holds what an earlier call left.
        /// </summary>
        public ArraySegmentEx<float> LinerAvgTrace
        {
            get { return m_linAvg; }
        }
        /// <summary>
        /// Current trace in dB. In Rms mode it is rebuilt from the linear values, so it can differ
        /// from the input by float rounding.
        /// </summary>
        public ArraySegmentEx<float> CurrentTrace
        {
            get { return m_Cur;  }
        }

        #endregion

        #region Private Member Variables

        private bool m_AverageState;
        private AverageType m_AverageType;
        private int m_AverageNumber;
        private int m_AverageCount;

        private int m_SweepPoints;
        private double m_SweepTime;
        private double m_SampleRate;

        private double m_MinCurRfEnvPwr;
        private double m_MaxCurRfEnvPwr;
        private double m_MeanCurPwr;
        private double m_MeanAvgPwr;
        private double m_PeakToMeanRatio;

        private const double INITIAL_MAX_DBM = -1000000.0;
        private const double INITIAL_MIN_DBM = 1000000.0;
        private double m_MaxHoldPwr_dBm;

        private ArrayManager<float> m_ArrayManager;
        private ArrayManager<double> m_ArrayManagerDouble;
        private ArraySegmentEx<double> m_sweptTrace = new ArraySegmentEx<double>();
        private ArraySegmentEx<float> m_Cur = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_Avg = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_linCur = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_linAvg = new ArraySegmentEx<float>();

        #endregion

        #region Constructors
        /// <summary>
        /// Only stores its arguments. The segments receive storage in PrepareResources.
        /// </summary>
        public SweptResultsConductor(ArrayManager<float> arrayManager, ArrayManager<double> arrayManagerDouble, int maxSweepPoints = 15000)
        {
            m_ArrayManager = arrayManager;
            m_ArrayManagerDouble = arrayManagerDouble;
            m_MaxSweepPoints = maxSweepPoints;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The copy into m_sweptTrace runs first and on every call. ResizeArrays comes before
        /// ConvertTrace because the conversion writes by index. AverageTraces may rewrite m_Cur and
        /// m_linCur, so the current statistics are taken after it, and CalcMaxHoldPwr needs the
        /// maximum those statistics produce.
        /// </summary>
        public void Go(double[] sweptData, double sweepTime, int actualSweptPts)
        {
            // Swept trace
            m_sweptTrace.Resize(actualSweptPts);
            m_sweptTrace.CopyFrom(sweptData, 0, 0, actualSweptPts);

            m_SweepTime = sweepTime;
            m_SweepPoints = actualSweptPts;

            // Resize arrays
            ResizeArrays();

            // Convert to dBm
            ConvertTrace();

            // Calc sample rate
            CalcSampleRate();

            // Average
            AverageTraces();

            // Find current Mean power
            CalcCurrentMinMaxMeanPower();

            // Max hold for power
            CalcMaxHoldPwr();

            // Calc averaged power
            CalcAveragedMeanPower();

            return;
        }

        /// <summary>
        /// m_Cur, m_Avg and m_sweptTrace start at length 0. The two linear workspaces are not
        /// resized here and get the sweep length from ResizeArrays.
        /// </summary>
        public void PrepareResources()
        {
            // Cur, Avg trace
            m_ArrayManager.AllocSegment(m_Cur, m_MaxSweepPoints);
            m_Cur.Resize(0);

            m_ArrayManager.AllocSegment(m_Avg, m_MaxSweepPoints);
            m_Avg.Resize(0);

            // Temporary workspace
            m_ArrayManager.AllocSegment(m_linCur, m_MaxSweepPoints);
            m_ArrayManager.AllocSegment(m_linAvg, m_MaxSweepPoints);

            // Swept trace
            m_ArrayManagerDouble.AllocSegment(m_sweptTrace, m_MaxSweepPoints);
            m_sweptTrace.Resize(0);

            return;
        }

        public void ReleaseResources()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lengths change only outside an averaging run, so the averaged traces keep their size
        /// while accumulating. m_sweptTrace is sized separately in Go.
        /// </summary>
        private void ResizeArrays()
        {
            if (!m_AverageState || m_AverageCount < 2)
            {
                if (m_Cur.Length != m_SweepPoints)
                {
                    m_Cur.Resize(m_SweepPoints);
                }
                if (m_Avg.Length != m_SweepPoints)
                {
                    m_Avg.Resize(m_SweepPoints);
                }
                if (m_linCur.Length != m_SweepPoints)
                {
                    m_linCur.Resize(m_SweepPoints);
                }
                if (m_linAvg.Length != m_SweepPoints)
                {
                    m_linAvg.Resize(m_SweepPoints);
                }
            }
        }

        private void CalcSampleRate()
        {
            // The interval is the sweep time divided over the gaps between points: 1 s over 1001
            // points gives 1 ms and a rate of 1000 per second. A zero sweep time with more than
            // one point throws.
            double sampInt = m_SweepTime / (m_SweepPoints - 1);
            if (sampInt != 0)
                m_SampleRate = 1.0 / sampInt;
            else
                throw new Exception("m_SampleInterval must not be zero.");
            return;
        }

        /// <summary>
        /// Copies each dB value into m_Cur as a float and its linear power 10^(dB/10) into
        /// m_linCur; -10 dB gives 0.1.
        /// </summary>
        private void ConvertTrace()
        {
            // Convert to Liner scale
            double oneTrace;
            double linTrace;
            for (int i = 0; i < m_SweepPoints; ++i)
            {
                oneTrace = m_sweptTrace[i];
                linTrace = Math.Pow(10.0, (oneTrace / 10.0));

                m_Cur[i] = (float)oneTrace ;
                m_linCur[i] = (float)linTrace;
            }
        }

        /// <summary>
        /// Rms averages linear powers and rebuilds both dB traces from them. Log averages dB values
        /// and rebuilds both linear traces. Maximum and Minimum work only on the dB traces, which
        /// picks the same points as linear would. Scalar matches no case, so m_Avg keeps its
        /// previous content.
        /// </summary>
        private void AverageTraces()
        {
            if (m_AverageState)
            {
                switch (m_AverageType)
                {
                    case AverageType.Rms:
                        {
                            MathUtilities.VectorAverage<float>(m_linCur, m_linAvg, m_AverageCount, MathUtilities.VectorAverageType.Mean);
                            this.ConvertTodBmTrace(m_linCur, m_Cur);
                            this.ConvertTodBmTrace(m_linAvg, m_Avg);
                            break;
                        }
                    case AverageType.Log:
                        {
                            MathUtilities.VectorAverage<float>(m_Cur, m_Avg, m_AverageCount, MathUtilities.VectorAverageType.Mean);
                            this.ConvertToLinerTrace(m_Cur, m_linCur);
                            this.ConvertToLinerTrace(m_Avg, m_linAvg);
                            break;
                        }
                    case AverageType.Maximum:
                        {
                            MathUtilities.VectorAverage<float>(m_Cur, m_Avg, m_AverageCount, MathUtilities.VectorAverageType.Maximum);
                            break;
                        }
                    case AverageType.Minimum:
                        {
                            MathUtilities.VectorAverage<float>(m_Cur, m_Avg, m_AverageCount, MathUtilities.VectorAverageType.Minimum);
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                // With averaging off, the averaged traces are copies of the current ones.
                m_Cur.CopyTo(m_Avg);
                m_linCur.CopyTo(m_linAvg);
            }
        }

        /// <summary>
        /// Same rule as for acquisitions: the held value only rises during a run and is reset to
        /// the current maximum otherwise. With -20 dB held, a current -25 keeps -20.
        /// </summary>
        private void CalcMaxHoldPwr()
        {
            if (m_AverageState && m_AverageCount >= 2)
            {
                if (m_MaxHoldPwr_dBm < m_MaxCurRfEnvPwr)
                    m_MaxHoldPwr_dBm = m_MaxCurRfEnvPwr;
            }
            else
            {
                m_MaxHoldPwr_dBm = m_MaxCurRfEnvPwr;
            }
        }

        /// <summary>
        /// Scans m_Cur, the dB trace as AverageTraces left it, for its extremes. The mean is
        /// power-averaged through GetMeanOfTrace, not the arithmetic mean of the dB values. The
        /// double.MinValue assignments are overwritten before the method returns.
        /// </summary>
        private void CalcCurrentMinMaxMeanPower()
        {
            // Calc current power
            m_MeanCurPwr = double.MinValue;
            m_MinCurRfEnvPwr = double.MinValue;
            m_MaxCurRfEnvPwr = double.MinValue;

            float maxPwr = float.MinValue;
            float minPwr = float.MaxValue;
            for (int i = 0; i < m_Cur.Length; ++i)
            {
                if (maxPwr < m_Cur[i])
                    maxPwr = m_Cur[i];
                if (minPwr > m_Cur[i])
                    minPwr = m_Cur[i];
            }
            // Calc Mean of trace
            m_MeanCurPwr = GetMeanOfTrace(m_Cur);

            m_MinCurRfEnvPwr = minPwr;
            m_MaxCurRfEnvPwr = maxPwr;
        }

        /// <summary>
        /// Scalar falls to the default, leaving m_MeanAvgPwr from the previous call, and
        /// PeakToMeanRatio is still recomputed from it.
        /// </summary>
        private void CalcAveragedMeanPower()
        {
            if (m_AverageState)
            {
                switch (m_AverageType)
                {
                    case AverageType.Rms:
                    case AverageType.Log:
                    case AverageType.Maximum:
                    case AverageType.Minimum:
                        {
                            m_MeanAvgPwr = GetMeanOfTrace(m_Avg);
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                m_MeanAvgPwr = m_MeanCurPwr;
            }

            m_PeakToMeanRatio = m_MaxHoldPwr_dBm - m_MeanAvgPwr;
        }

        /// <summary>
        /// 10*log(lin)
        /// </summary>
        private void ConvertTodBmTrace(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            // Plain 10*log10 with no +10 offset, unlike the acquisition conversions, because these
            // traces are already in dB and linear power; 0.1 gives -10.
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = (float)(10*Math.Log10((double)input[i]));
            }
        }

        private void ConvertToLinerTrace(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                // Inverse of ConvertTodBmTrace: -20 gives 0.01.
                output[i] = (float)(Math.Pow(10, ((double)input[i]/10)));
            }
        }
        /// <summary>
        /// Calculates the mean power of the trace in linear scale and returns it in dBm.
        /// </summary>
        private double GetMeanOfTrace(ArraySegmentEx<float> inputArray)
        {
            // Averages in linear power. Values of -10 and -20 dB become 0.1 and 0.01, whose mean
            // of 0.055 is about -12.6 dB, not the -15 an average of dB values would give.
            float onePeak_dBmVal;
            double onePeakValue;
            double meanValue = 0;
            for (int i = 0; i < inputArray.Length; ++i)
            {
                onePeak_dBmVal = inputArray[i];
                onePeakValue = Math.Pow(10, (onePeak_dBmVal / 10));

                meanValue += onePeakValue;
            }
            double mean = meanValue / inputArray.Length;

            return 10 * Math.Log10(mean);
        }
        #endregion
    }
}
