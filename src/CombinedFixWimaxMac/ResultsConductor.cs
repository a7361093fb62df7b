using System;

namespace Agilent.SA.MAC.CombinedFixWimaxMac
{
    /// <summary>
    /// I/Q and FFT result processing
    /// </summary>
    public class ResultsConductor
    {
        private int m_actualIqVoltsPoints;
        private double[] m_iqDataInVolts;
        private double[] m_iqDataInMagSqr;

        private double[] m_fullFftDataInVolts;
        private double[] m_fftDataInVolts;
        private double m_sampleRate;
        private double m_spanSampleRateRatio;

        private int m_fftPointsFull;
        private int m_fftIQPairPointsUsed;
        
        /// <summary>
        /// This 10 is used both as the dB multiplier and as an added offset; changing it changes
        /// both at once.
        /// </summary>
        public const double VOLTS_SQ_TO_0DBM_FOR_50OHM = (10.0);   //dBm = 10 * log( volts^2 / VOLTS_SQ_TO_0DBM_FOR_50OHM ) 	

        /// <summary>
        /// I/Q data points in Volts
        /// </summary>
        public double[] IqDataInVolts
        {
            get { return m_iqDataInVolts; }
            set { m_iqDataInVolts = value; }
        }

        /// <summary>
        /// Y-axis values before converting to Log10
        /// </summary>
        public double[] FftDataInVolts
        {
            get { return m_fftDataInVolts; }
            set { m_fftDataInVolts = value; }
        }

        /// <summary>
        /// Number of acquired I/Q points
        /// </summary>
        public int ActualIqVoltsPoints
        {
            get { return m_actualIqVoltsPoints; }
            set { m_actualIqVoltsPoints = value; }
        }

        /// <summary>
        /// I/Q data in mag-squared
        /// </summary>
        public double[] IqDataInMagSqr
        {
            get { return m_iqDataInMagSqr; }
        }

        /// <summary>
        /// Sample rate
        /// </summary>
        public double SampleRate
        {
            get { return m_sampleRate; }
        }

        /// <summary>
        /// Ratio between span and sample rate
        /// </summary>
        public double SpanSampleRateRatio
        {
            get { return m_spanSampleRateRatio; }
        }

        /// <summary>
        /// Number of I/Q pairs in the full FFT data
        /// </summary>
        public int FftPointsFull
        {
            get { return m_fftPointsFull / 2; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ResultsConductor()
        {
        }

        /// <summary>
        /// Clean or release the resources.
        /// </summary>
        public void PrepareTrace()
        {
            m_iqDataInVolts = new double[0];
            m_iqDataInMagSqr = new double[0];
            m_fullFftDataInVolts = new double[0];
            m_fftDataInVolts = new double[0];
        }

        /// <summary>
        /// Clean trace
        /// </summary>
        public void ClearTrace()
        {
            m_iqDataInVolts = null;
            m_iqDataInMagSqr = null;
            m_fullFftDataInVolts = null;
            m_fftDataInVolts = null;
        }

        /// <summary>
        /// Calculate Y-axis values before converting to Log10
        /// </summary>
        /// <param name="iqData"></param>
        /// <param name="actualAcqPts"></param>
		public void CalculateIqResults(double[] iqData, int actualAcqPts)
        {
            m_actualIqVoltsPoints = actualAcqPts;
            // The I/Q array is kept by reference, not copied.
            m_iqDataInVolts = iqData;            

            // compute mag^2
            ExtractIqDataFromComplexData();
        }

        /// <summary>
        /// Retrieve the FFT data in the valid span
        /// </summary>
        /// <param name="fftData"></param>
        public void CalculateFftResults(double[] fftData)
        {
            if (m_fftDataInVolts == null)
            {
                m_fftDataInVolts = new double[0];
            }
            m_fullFftDataInVolts = fftData;

            //exit when array is empty
            if ((m_fullFftDataInVolts == null) || (m_fullFftDataInVolts.Length == 0))
            {
                return;
            }

            // retrieve data in valid span
            GetValidSpanData();

            //exit when array is empty
            if ((m_fftDataInVolts.Length == 0))
            {
                return;
            }
        }

        /// <summary>
        /// Sample rate calculation
        /// </summary>
        /// <param name="sampleInterval"></param>
        /// <param name="span"></param>
		public void CalculateSampleRate(double sampleInterval, double span)
        {
            //SampleRate calculation
            if (sampleInterval != 0)
                m_sampleRate = 1 / sampleInterval;

            //Ratio between span and sample rate
            if (span > m_sampleRate)
            {
                span = m_sampleRate;
                m_spanSampleRateRatio = span / m_sampleRate;
            }
            else
            {
                m_spanSampleRateRatio = span / m_sampleRate;
            }
        }

        /// <summary>
        /// Compute mag-squared of the I/Q data
        /// </summary>
        private void ExtractIqDataFromComplexData()
        {
			// Computer New m_IqDataInMagSqr here
            Utilities.AllocateArray<double>(ref m_iqDataInMagSqr, m_actualIqVoltsPoints);

            int iqIndex = 0;
            // Each point reads two values, so iqData must hold at least twice actualAcqPts
            // doubles.
            for (int j = 0; j < m_actualIqVoltsPoints; j++)
            {
                double iValue = m_iqDataInVolts[iqIndex++];
                double qValue = m_iqDataInVolts[iqIndex++];

                //fail safe
                if ((iValue != 0) || (qValue != 0))
                {
                    m_iqDataInMagSqr[j] = iValue * iValue + qValue * qValue;
                }
                else
                {
                    // A zero sample is stored as 1e-13 so that a later log stays finite.
                    m_iqDataInMagSqr[j] = 1E-13;
                }
            }
        }

        /// <summary>
        /// Cutting Spectrum data
        /// </summary>
        public void GetValidSpanData()
        {
            // Get count of pairs
            m_fftPointsFull = m_fullFftDataInVolts.Length;

            // An odd float count is rounded up so it divides into whole I/Q pairs.
            if ((m_fftPointsFull % 2) != 0)
            {
                m_fftPointsFull++;
            }

            // these should be the starting and ending indices for the pre-truncated data 
            int nStartIndex, nEndIndex;

            int actualPairPoints = m_fftPointsFull / 2;
            int nCenterIndex = actualPairPoints - 1;   //because of zero span, center index isn't integer. so round out this center index

            //to keep it consistent w/ getting array data, round up this center index
            //+2 is added for oscillation trace 
            nCenterIndex += 2;
            if ((nCenterIndex % 2) != 0)
                --nCenterIndex;

            // E.g. a ratio of 0.25 with 2048 pairs gives 512, so doubles from 1536 up are taken,
            // (512+1)*2 = 1026 in all.
            int nPairsBothSides = (int)System.Math.Floor(m_spanSampleRateRatio * actualPairPoints);

            if ((nPairsBothSides % 2) != 0)
                nPairsBothSides++;

            nStartIndex = nCenterIndex - nPairsBothSides;
            nEndIndex = nCenterIndex + nPairsBothSides;

            //array to contain the valid span data
            int iNewLength = (nPairsBothSides + 1) * 2;

            //This only happens if user didn't set valid span
            if (m_fullFftDataInVolts.Length < iNewLength + nStartIndex)
            {
                // If the span reaches past the end of the input, the length is cut to what follows
                // the start index, less one value, so the loop stays in range.
                iNewLength = m_fullFftDataInVolts.Length - nStartIndex - 1;

                if (iNewLength <= 0)
                    return;
            }

            Utilities.AllocateArray<double>(ref m_fftDataInVolts, iNewLength);

            for (int i = 0; i < iNewLength; i++)
            {
                m_fftDataInVolts[i] = m_fullFftDataInVolts[i + nStartIndex];
            }

            // Num of valid point in pair
            m_fftIQPairPointsUsed = nPairsBothSides + 1;
        }

        /// <summary>
        /// Log conversion
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        public void ConvertToLog10(double[] input, double[] output)
        {
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == 0)
                {
                    // Zero power is mapped to a fixed floor value instead of the negative infinity
                    // Log10 would give.
                    output[i] = -9142.0;
                }
                else
                {
                    // This is 10*log10(x)+10, e.g. an input of 0.1 gives 0 dB.
                    output[i] = ((VOLTS_SQ_TO_0DBM_FOR_50OHM) * (Math.Log10(input[i]))) + VOLTS_SQ_TO_0DBM_FOR_50OHM;
                }
            }
        }

        /// <summary>
        /// mag-squard conversion
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        public void ConvertToMagSqr(double[] input, double[] output)
        {
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = (input[(i * 2)] * input[(i * 2)]) + (input[(i * 2) + 1] * input[(i * 2) + 1]);
            }
        }

        /// <summary>
        /// Log to mag-squared conversion
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        public void Log10ToMagSqr(double[] input, double[] output)
        {
            for (int i = 0; i < output.Length; i++)
            {
                // Inverse of ConvertToLog10: an input of 0 dB gives 10^-1 = 0.1.
                output[i] = Math.Pow(VOLTS_SQ_TO_0DBM_FOR_50OHM, ((input[i] - VOLTS_SQ_TO_0DBM_FOR_50OHM) / VOLTS_SQ_TO_0DBM_FOR_50OHM));
            }
        }

        /// <summary>
        /// Log to mag-squard conversion 2 demension
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <param name="offsetIndex"></param>
        public void Log10ToMagSqr2Dimension(double[,] input, double[,] output, int offsetIndex)
        {
            // Length on a 2D array counts every element, so half of it is the row length only when
            // the array has exactly two rows.
            for (int i = 0; i < output.Length / 2; i++)
            {
                output[offsetIndex, i] = Math.Pow(VOLTS_SQ_TO_0DBM_FOR_50OHM, ((input[offsetIndex, i] - VOLTS_SQ_TO_0DBM_FOR_50OHM) / VOLTS_SQ_TO_0DBM_FOR_50OHM));
            }
        }

        /// <summary>
        /// Compensate for non 50 ohm systems
        /// </summary>
        /// <param name="data"></param>
        private void CompensateForImpedance(double[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // Adds the fixed 10 dB offset to every value in place.
                data[i] += (VOLTS_SQ_TO_0DBM_FOR_50OHM);
            }
        }

        /// <summary>
        /// Copy array data
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <param name="data_length"></param>
        private void CopyArrayData(double[] input, double[] output, int data_length)
        {
            for (int i = 0; i < data_length; ++i)
            {
                output[i] = input[i];
            }
        }
    }
}
