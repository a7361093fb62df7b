using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.MAC;
using Agilent.SA.MAC.AverageEnums;

namespace Agilent.SA.MAC.ListPowerStepMac
{
    public class ResultsConductor
    {
        /// <summary>
        /// Capacity, in I/Q points, requested from the array manager for each segment in
        /// PrepareResources.
        /// </summary>
        private readonly int m_MaxAcqPoints;
        /// <summary>
        /// Used twice in the V² conversions: as the multiplier of 10*log10 and as the +10 dB offset
        /// added afterwards, so 1 V² maps to 10*0+10 = 10 dBm. The 20*log10 voltage formulas reuse
        /// it only as the offset.
        /// </summary>
        private const double VOLTS_SQ_TO_0DBM_FOR_50OHM = 10.0;

        #region Public Properties

        /// <summary>
        /// Input impedance in ohms. Any value other than 50 makes ExtractIQData scale the samples
        /// by sqrt(impedance/50) before power is computed.
        /// </summary>
        private double m_RFInputImpedance = 50.0;
        public bool AverageState { get { return m_AverageState; } set { m_AverageState = value; } }
        public AverageType AverageType { get { return m_AverageType; } set { m_AverageType = value; } }
        public int AverageNumber { get { return m_AverageNumber; } set { m_AverageNumber = value; } }
        /// <summary>
        /// Set by the caller before Go. A value below 2, or averaging switched off, starts a new
        /// averaging run: segments may be resized and max hold is reset to the current peak.
        /// </summary>
        public int AverageCount { get { return m_AverageCount; } set { m_AverageCount = value; } }
        public double RFInputImpedance { get { return m_RFInputImpedance; } set { m_RFInputImpedance = value; } }
        public int ActualIQPoints { get { return m_ActualIQPoints; } }
        public double SampleInterval { get { return m_SampleInterval; } }
        public double SampleRate { get { return m_SampleRate; } }
        /// <summary>
        /// These three, with MeanCurPwr, are per-sample power extremes and the mean of the current
        /// acquisition in dBm, taken from the impedance-scaled samples before averaging. They stay
        /// at double.MinValue when averaging is on and AverageType matches none of the handled
        /// cases.
        /// </summary>
        public double MinCurRfEnvPwr { get { return m_MinCurRfEnvPwr; } }
        public double MaxCurRfEnvPwr { get { return m_MaxCurRfEnvPwr; } }
        public double MeanCurPwr { get { return m_MeanCurPwr; } }
        public double MaxCurIQPwr { get { return m_MaxCurIQPwr; } }
        public double MeanAvgPwr { get { return m_MeanAvgPwr; } }
        /// <summary>
        /// In dB: MaxHoldPwr minus MeanAvgPwr.
        /// </summary>
        public double PeakToMeanRatio { get { return m_PeakToMeanRatio; }}
        public double MaxHoldPwr { get { return m_MaxHoldPwr_dBm; } }

        /// <summary>
        /// After Go this is the caller's array, or a scaled interleaved copy when RFInputImpedance
        /// is not 50. It is null after ReleaseResources.
        /// </summary>
        public float[] IQ_Volts{	get{ return this.m_IQ_Volts; } }
        public ArraySegmentEx<float> I_Volts
        {
            get { return this.m_I_Volts; }
        }
        public ArraySegmentEx<float> Q_Volts
        {
            get { return this.m_Q_Volts; }
        }

        /// <summary>
        /// Per-point dBm trace. It holds the averaged result when averaging is on and the current
        /// acquisition otherwise.
        /// </summary>
        public ArraySegmentEx<float> IQ_dBm_Avg
        {
            get { return this.m_IQ_dBm_Avg; }
        }


        #endregion

        #region Private Member Variables

        private bool m_AverageState;
        private AverageType m_AverageType;
        private int m_AverageNumber;
        private int m_AverageCount;

        private int m_ActualIQPoints;
        private double m_SampleInterval;
        private double m_SampleRate;

        private double m_MinCurRfEnvPwr;
        private double m_MaxCurRfEnvPwr;
        private double m_MeanCurPwr;
        private double m_MaxCurIQPwr;
        private double m_MeanAvgPwr;
        private double m_PeakToMeanRatio;

        private const double INITIAL_MAX_DBM = -1000000.0;
        private const double INITIAL_MIN_DBM = 1000000.0;
        private double m_MaxHoldPwr_dBm;
                
        private float[] m_IQ_Volts;

        private ArrayManager<float> m_ArrayManager;
        private ArraySegmentEx<float> m_I_Volts = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_Q_Volts = new ArraySegmentEx<float>();
        /// <summary>
        /// m_Cur and m_Avg are working traces whose units depend on AverageType. They hold V² for
        /// Rms, Maximum and Minimum, dBm in m_Cur for Log, and volts for Scalar. m_Avg ends in the
        /// linear form (V² or V) that CalcAveragedMeanPower reads.
        /// </summary>
        private ArraySegmentEx<float> m_Cur = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_Avg = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_IQ_dBm_Avg = new ArraySegmentEx<float>();

        #endregion

        #region Constructors
        /// <summary>
        /// Only stores its arguments. The segments receive storage in PrepareResources, which must
        /// run before Go.
        /// </summary>
        public ResultsConductor(ArrayManager<float> arrayManager, int maxAcqPts = 4194304)
        {
            m_ArrayManager = arrayManager;
            m_MaxAcqPoints = maxAcqPts;
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// iqData holds actualAcqPts pairs as I0, Q0, I1, Q1, and so on. It is kept by reference,
        /// not copied, unless impedance scaling replaces it. The steps depend on their order:
        /// segments are sized before extraction writes into them, AverageTraces sets the current
        /// maximum that CalcMaxHoldPwr reads, and CalcAveragedMeanPower subtracts from the max
        /// hold. A zero sampleInterval throws from CalcSampleRate after the I/Q traces have already
        /// been updated.
        /// </summary>
        public void Go(float[] iqData, double sampleInterval, int actualAcqPts)
        {
            m_IQ_Volts = iqData;
            m_SampleInterval = sampleInterval;
            m_ActualIQPoints = actualAcqPts;

            // Resize arrays
            ResizeArrays();

            // Extract data
            ExtractIQData();

            // Calc sample rate
            CalcSampleRate();

            // Average
            AverageTraces();

            // Max hold for power
            CalcMaxHoldPwr();

            // Calc averaged power
            CalcAveragedMeanPower();

            return;
        }

        /// <summary>
        /// Each segment gets m_MaxAcqPoints of capacity but a length of 0, and keeps that length
        /// until ResizeArrays sets it to the acquisition length.
        /// </summary>
        public void PrepareResources()
        {
            // I, Q volts
            m_ArrayManager.AllocSegment(m_I_Volts, m_MaxAcqPoints);
            m_I_Volts.Resize(0);

            m_ArrayManager.AllocSegment(m_Q_Volts, m_MaxAcqPoints);
            m_Q_Volts.Resize(0);

            // Cur, Avg
            m_ArrayManager.AllocSegment(m_Cur, m_MaxAcqPoints);
            m_Cur.Resize(0);

            m_ArrayManager.AllocSegment(m_Avg, m_MaxAcqPoints);
            m_Avg.Resize(0);

            // IQ_dBm_Avg
            m_ArrayManager.AllocSegment(m_IQ_dBm_Avg, m_MaxAcqPoints);
            m_IQ_dBm_Avg.Resize(0);

            return;
        }

        /// <summary>
        /// Drops the reference to the sample array and sets every segment length to 0 without
        /// calling the array manager.
        /// </summary>
        public void ReleaseResources()
        {
            m_IQ_Volts = null;
            m_I_Volts.Resize(0);
            m_Q_Volts.Resize(0);
            m_Cur.Resize(0);
            m_Avg.Resize(0);
            m_IQ_dBm_Avg.Resize(0);
            return;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lengths change only at the start of an averaging run (count below 2) or with averaging
        /// off. While a run continues they are held, so m_Avg keeps the size of the data it
        /// accumulates. Example: 1000 points with AverageCount 1 sets all five segments to 1000,
        /// and a later call with AverageCount 3 leaves them at 1000.
        /// </summary>
        private void ResizeArrays()
        {
            if (!m_AverageState || m_AverageCount < 2)
            {
                if (m_I_Volts.Length != m_ActualIQPoints)
                {
                    m_I_Volts.Resize(m_ActualIQPoints);
                }
                if (m_Q_Volts.Length != m_ActualIQPoints)
                {
                    m_Q_Volts.Resize(m_ActualIQPoints);
                }
                if (m_Cur.Length != m_ActualIQPoints)
                {
                    m_Cur.Resize(m_ActualIQPoints);
                }
                if (m_Avg.Length != m_ActualIQPoints)
                {
                    m_Avg.Resize(m_ActualIQPoints);
                }
                if (m_IQ_dBm_Avg.Length != m_ActualIQPoints)
                {
                    m_IQ_dBm_Avg.Resize(m_ActualIQPoints);
                }
            }
        }

        private void ExtractIQData()
        {
            float maxIQpwr = 0;
            for (int i = 0; i < m_ActualIQPoints; i++)
            {
                m_I_Volts[i] = m_IQ_Volts[i * 2];
                m_Q_Volts[i] = m_IQ_Volts[i * 2 + 1];

                // Extract Max IQ pwr
                float maxI = Math.Abs(m_I_Volts[i]);
                float maxQ = Math.Abs(m_Q_Volts[i]);

                if (maxI > maxIQpwr)
                    maxIQpwr = maxI;
                if (maxQ > maxIQpwr)
                    maxIQpwr = maxQ;
            }
            m_MaxCurIQPwr = maxIQpwr;
            double normalInput = 50.0;

            // Scaling a voltage by sqrt(Z/50) scales power by Z/50. For 75 ohms the factor is
            // about 1.2247 and every dBm value rises by about 1.76 dB. Because the comparison is
            // exact, a value of 50.0 skips the scaling pass entirely.
            double scalar = Math.Sqrt(m_RFInputImpedance / normalInput);
            if (m_RFInputImpedance != normalInput)
            {
                // A new array is built instead of writing into iqData. The caller's buffer stays
                // unscaled, while m_IQ_Volts, which AverageTraces reads, holds the scaled pairs.
                float[] scaledIQ = new float[m_ActualIQPoints * 2];
                for (int i = 0; i < m_ActualIQPoints; i++)
                {
                    I_Volts[i] = (float)((float)I_Volts[i] * scalar);
                    Q_Volts[i] = (float)((float)Q_Volts[i] * scalar);
                    scaledIQ[i * 2] = I_Volts[i];
                    scaledIQ[i * 2 + 1] = Q_Volts[i];
                }
                m_IQ_Volts = scaledIQ;
            }
                   
        }

        /// <summary>
        /// The rate is the reciprocal of the interval; 1e-6 s gives 1e6 samples per second. A zero
        /// interval throws instead of producing infinity.
        /// </summary>
        private void CalcSampleRate()
        {
            if (m_SampleInterval != 0)
                m_SampleRate = 1.0 / m_SampleInterval;
            else
                throw new Exception("m_SampleInterval must not be zero.");

            return;
        }

        /// <summary>
        /// Each handled mode converts the current samples into m_Cur in the domain it averages in,
        /// then combines m_Cur into the running result with MathUtilities.VectorAverage and
        /// m_AverageCount. It then fills the other representation, so m_IQ_dBm_Avg ends in dBm and
        /// m_Avg in linear units. The conversion helpers also return the current mean, minimum and
        /// maximum power in dBm through their out parameters.
        /// </summary>
        private void AverageTraces()
        {
            // Initialize
            m_MeanCurPwr = double.MinValue;
            m_MinCurRfEnvPwr = double.MinValue;
            m_MaxCurRfEnvPwr = double.MinValue;

            // With averaging off, the else branch writes the current dBm trace straight into
            // m_IQ_dBm_Avg and leaves m_Cur and m_Avg untouched.
            if (m_AverageState)
            {
                switch (m_AverageType)
                {
                    case AverageType.Rms:
                        {
                            this.ConvertIQComplexToMagSqr(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                                          out m_MeanCurPwr,
                                                          out m_MinCurRfEnvPwr,
                                                          out m_MaxCurRfEnvPwr);
                            MathUtilities.VectorAverage<float>(m_Cur, m_Avg,
                                                               m_AverageCount,
                                                               MathUtilities.VectorAverageType.Mean);
                            this.ConvertMagSqrTodBm(m_Avg, m_IQ_dBm_Avg);
                            break;
                        }
                    // Averages dB values and then converts the dB result back to V², so m_Avg
                    // stays linear for CalcAveragedMeanPower. For a plain mean this reads lower
                    // than Rms on varying signals. Points at 10 and -10 dBm average to 0 dBm here,
                    // while their V² values of 1 and 0.01 average to 0.505 V², about 7 dBm.
                    case AverageType.Log:
                        {
                            this.ConvertIQComplexToDBm(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                                       out m_MeanCurPwr,
                                                       out m_MinCurRfEnvPwr,
                                                       out m_MaxCurRfEnvPwr);
                            MathUtilities.VectorAverage<float>(m_Cur, m_IQ_dBm_Avg,
                                                               m_AverageCount,
                                                               MathUtilities.VectorAverageType.Mean);
                            this.ConvertDbmToMagSqr(m_IQ_dBm_Avg, m_Avg);
                            break;
                        }
                    // Averages voltage magnitudes, so the dBm trace uses the 20*log10 form of
                    // ConvertVoltToDBm.
                    case AverageType.Scalar:
                        {
                            this.ConvertIQComplexToMag(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                                       out m_MeanCurPwr,
                                                       out m_MinCurRfEnvPwr,
                                                       out m_MaxCurRfEnvPwr);
                            MathUtilities.VectorAverage<float>(m_Cur, m_Avg,
                                                               m_AverageCount,
                                                               MathUtilities.VectorAverageType.Mean);
                            this.ConvertVoltToDBm(m_Avg, m_IQ_dBm_Avg);
                            break;
                        }
                    // Keeps a per-point extreme of V² instead of a mean. Since log is monotonic,
                    // the same points win as they would in dBm.
                    case AverageType.Maximum:
                        {
                            this.ConvertIQComplexToMagSqr(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                                          out m_MeanCurPwr,
                                                          out m_MinCurRfEnvPwr,
                                                          out m_MaxCurRfEnvPwr);
                            MathUtilities.VectorAverage<float>(m_Cur, m_Avg,
                                                               m_AverageCount,
                                                               MathUtilities.VectorAverageType.Maximum);
                            this.ConvertMagSqrTodBm(m_Avg, m_IQ_dBm_Avg);
                            break;
                        }
                    case AverageType.Minimum:
                        {
                            this.ConvertIQComplexToMagSqr(m_IQ_Volts, m_Cur, m_ActualIQPoints,
                                                          out m_MeanCurPwr,
                                                          out m_MinCurRfEnvPwr,
                                                          out m_MaxCurRfEnvPwr);
                            MathUtilities.VectorAverage<float>(m_Cur, m_Avg,
                                                               m_AverageCount,
                                                               MathUtilities.VectorAverageType.Minimum);
                            this.ConvertMagSqrTodBm(m_Avg, m_IQ_dBm_Avg);
                            break;
                        }
                    // An unhandled type leaves m_Avg and m_IQ_dBm_Avg as the previous Go left
                    // them.
                    default:
                        break;
                }
            }
            else
            {
                // average state = none
                this.ConvertIQComplexToDBm(m_IQ_Volts, m_IQ_dBm_Avg, m_ActualIQPoints,
                                           out m_MeanCurPwr,
                                           out m_MinCurRfEnvPwr,
                                           out m_MaxCurRfEnvPwr);

            }
                
           
        }

        /// <summary>
        /// During an averaging run the held value only rises: with -5 dBm held, a current -7 dBm
        /// keeps -5 and a current -3 replaces it. Outside a run (count below 2 or averaging off) it
        /// is reset to the current peak, which also seeds the next run.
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
        /// With averaging on, the mean is taken over the linear m_Avg trace and converted to dB
        /// afterwards. Scalar uses the 20*log10 form because m_Avg holds volts in that mode. An
        /// unhandled type keeps the previous m_MeanAvgPwr.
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
                            m_MeanAvgPwr = GetMeanOfTrace(m_Avg, false);
                            break;
                        }
                    case AverageType.Scalar:
                        {
                            m_MeanAvgPwr = GetMeanOfTrace(m_Avg, true);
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

            // Peak-to-mean in dB; a max hold of -2 dBm over a mean of -10 dBm gives 8.
            m_PeakToMeanRatio = m_MaxHoldPwr_dBm - m_MeanAvgPwr;
        }

        /// <summary>
        /// 10*log(mag^2) + 10
        /// </summary>
        private void ConvertMagSqrTodBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            // Loops over input.Length, so output must be at least as long. A V² of 0 gives
            // negative infinity. Example: 0.1 V² gives 10*(-1)+10 = 0 dBm.
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = (float)(VOLTS_SQ_TO_0DBM_FOR_50OHM * Math.Log10((double)input[i]) + 
                                                                 VOLTS_SQ_TO_0DBM_FOR_50OHM);
            }
        }

        /// <summary>
        /// 10^[(dbm - 10) / 10]
        /// </summary>
        private void ConvertDbmToMagSqr(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            // Inverse of ConvertMagSqrTodBm: 0 dBm gives 10^(-1) = 0.1 V².
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = (float)Math.Pow(VOLTS_SQ_TO_0DBM_FOR_50OHM,
                                            (input[i] - VOLTS_SQ_TO_0DBM_FOR_50OHM) / 
                                            VOLTS_SQ_TO_0DBM_FOR_50OHM);
            }
        }

        /// <summary>
        /// mag^2 (V^2)
        /// </summary>
        private void ConvertIQComplexToMagSqr(float[] IQComplex, ArraySegmentEx<float> output, int numPoints,
                                                                out double meanPwrCurdBm,
                                                                out double minPwrCurdBm,
                                                                out double maxPwrCurdBm)
        {
            // Checks run before any write. IQComplex needs 2*numPoints values and output needs
            // numPoints slots, or an exception is thrown.
            if (null == IQComplex)
                throw new ArgumentNullException("ResultsConductor.ConvertIQComplexToMagSqr(): IQComplex is null");
            if (null == output)
                throw new ArgumentNullException("ResultsConductor.ConvertIQComplexToMagSqr(): output is null");
            if (IQComplex.Length < (2 * numPoints))
                throw new ArgumentOutOfRangeException("IQComplex.Length(" + IQComplex.Length + ") must be >= 2 * numPoints(" + numPoints + ")");
            if (output.Length < numPoints)
                throw new ArgumentOutOfRangeException("output.Length(" + output.Length +") must be >= numPoints(" + numPoints + ")");

            // For min and max pwr calc
            double meanMagSqr = 0;
            double minMagSqr = double.MaxValue;
            double maxMagSqr = double.MinValue;
            for (int i = 0; i < numPoints; i++)
            {
                // mag is the squared magnitude I²+Q²: (0.3, 0.4) gives 0.25 V², reported as
                // 10*log10(0.25)+10, about 3.98 dBm.
                double mag = (IQComplex[2 * i]     * IQComplex[2 * i]) +
                             (IQComplex[2 * i + 1] * IQComplex[2 * i + 1]);
                output[i] = (float)mag;
                meanMagSqr += mag;
                if (minMagSqr > mag)
                    minMagSqr = mag;
                if (maxMagSqr < mag)
                    maxMagSqr = mag;
            }
            // Min, max pwr calc
            if (numPoints > 0)
                meanPwrCurdBm = VOLTS_SQ_TO_0DBM_FOR_50OHM * (Math.Log10(meanMagSqr / numPoints)) + VOLTS_SQ_TO_0DBM_FOR_50OHM;
            else
                meanPwrCurdBm = -999.0;
            // Minimum and maximum are per-sample powers. The mean is the power of the averaged V²,
            // not an average of dBm values, and a numPoints of 0 reports -999 for it.
            minPwrCurdBm = VOLTS_SQ_TO_0DBM_FOR_50OHM * Math.Log10(minMagSqr) + VOLTS_SQ_TO_0DBM_FOR_50OHM;
            maxPwrCurdBm = VOLTS_SQ_TO_0DBM_FOR_50OHM * Math.Log10(maxMagSqr) + VOLTS_SQ_TO_0DBM_FOR_50OHM;
        }

        /// <summary>
        /// mag (V)
        /// </summary>
        private void ConvertIQComplexToMag(float[] IQComplex, ArraySegmentEx<float> output, int numPoints, 
                                                        out double meanPwrCurdBm, 
                                                        out double minPwrCurdBm,
                                                        out double maxPwrCurdBm)
        {
            // The statistics come from the V² pass, so the out values stay in power dBm even
            // though output is then turned into volts; 0.25 V² becomes 0.5 V.
            this.ConvertIQComplexToMagSqr(IQComplex, output, numPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
            // sqrt to get actual magnitude
            for (int i = 0; i < numPoints; ++i)
            {
                output[i] = (float)Math.Sqrt(output[i]);
            }
        }

        /// <summary>
        /// 10 * log(mag^2) + 10
        /// </summary>
        private void ConvertIQComplexToDBm(float[] IQComplex, ArraySegmentEx<float> output, int numPoints, 
                                                        out double meanPwrCurdBm, 
                                                        out double minPwrCurdBm,
                                                        out double maxPwrCurdBm)
        {
            // Writes V² first and converts it in place, using the same formula as
            // ConvertMagSqrTodBm but only over numPoints.
            this.ConvertIQComplexToMagSqr(IQComplex, output, numPoints, out meanPwrCurdBm, out minPwrCurdBm, out maxPwrCurdBm);
            // convert to dBm
            for (int i = 0; i < numPoints; ++i)
            {
                output[i] = (float)(VOLTS_SQ_TO_0DBM_FOR_50OHM * Math.Log10(output[i]) + VOLTS_SQ_TO_0DBM_FOR_50OHM);
            }
        }

        /// <summary>
        /// 20*log(mag) + 10
        /// </summary>
        private void ConvertVoltToDBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                // 20*log10(V) equals 10*log10(V²), so 0.5 V gives about 3.98 dBm, matching the V²
                // path.
                output[i] = (float)(20.0 * Math.Log10((double)input[i]) + 
                                                        VOLTS_SQ_TO_0DBM_FOR_50OHM);
            }
        }

        /// <summary>
        /// Use MathUtilities.Mean() to calculate mean power of comming power trace.
        /// </summary>
        private double GetMeanOfTrace<T>(ArraySegmentEx<T> inputArray, bool isVolt)
        {
            // Averages the linear values first and converts afterwards. For Scalar, the 20*log10
            // form turns the mean magnitude in volts into power dBm.
            double mean = Agilent.SA.Dsp.MathUtilities.Mean<T>(inputArray, 0, inputArray.Length);
            double mean_dBm;
            if (isVolt)
                mean_dBm = 20.0 * Math.Log10(mean) + VOLTS_SQ_TO_0DBM_FOR_50OHM;
            else
                mean_dBm = VOLTS_SQ_TO_0DBM_FOR_50OHM * Math.Log10(mean) + VOLTS_SQ_TO_0DBM_FOR_50OHM;

            return mean_dBm;
        }
        #endregion
    }
}
