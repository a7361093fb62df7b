using Agilent.SA.BackusDsp;
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.SystemInternal;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC.CombinedWcdmaMac
{
    /// <summary>
    /// FFT data processing
    /// </summary>
    public class ResultsConductor : MacEngineBase
    {
        #region Fields

        /// <summary>
        /// Refers to the caller's full spectrum; CalculateFftResults replaces it on every call and
        /// never copies it.
        /// </summary>
        Agilent.Common.MemoryManager.ArraySegmentEx<float> m_FullFftData_Volts;

        private double m_SampleRate;
        private double m_Span_SampleRate_Ratio;
        private int m_FftPointsFull;
        private int m_FftIQPairPointsUsed;

        #endregion

        #region Public Properties
        /// <summary>
        /// I/Q FFT data in Volts
        /// </summary>
        public ArraySegmentEx<float> FftData_Volts
        {
            get { return m_FftData_Volts; }
            set { m_FftData_Volts = value; }
        }

        /// <summary>
        /// Created during Calculation I/Q FFT data in mag-squared
        /// </summary>
        public ArraySegmentEx<float> FftData_MagSqr
        {
            get { return m_FftData_MagSqr; }
        }

        /// <summary>
        /// Created during Calculation I/Q FFT data in Log(mag-squared)
        /// </summary>
        public ArraySegmentEx<float> FftData_MagSqrLog
        {
            get { return m_FftData_MagSqrLog; }
        }

        /// <summary>
        /// Phase of the calculated FFT data
        /// </summary>
        public ArraySegmentEx<float> Phase
        {
            get { return m_Phase; }
        }

        /// <summary>
        /// Sample rate
        /// </summary>
        public double SampleRate
        {
            get { return m_SampleRate; }
        }

        /// <summary>
        /// Ratio between span and sample rate
        /// </summary>
        public double Span_SampleRate_Ratio
        {
            get { return m_Span_SampleRate_Ratio; }
        }

        /// <summary>
        /// Number of I/Q pairs in the full FFT data
        /// </summary>
        public int FftPointsFull
        {
            get { return m_FftPointsFull / 2; }
        }

        /// <summary>
        /// actual fft length const to MIN(m_FftIQPairPointsUsed , m_FftData_MagSqrLog.Length)
        /// </summary>
        public int FftPointsUsed
        {
            get
            {
                // Capped by the log buffer length because that buffer is only as long as the
                // caller has filled it; after PrepareResources it is 0, so this returns 0.
                int points = m_FftIQPairPointsUsed;

                int nLengthInLog10 = m_FftData_MagSqrLog.Length;
                if (points > nLengthInLog10)
                    points = nLengthInLog10;

                return points;
            }
        }
        #endregion

        #region Private Fields

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_FftData_Volts = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_FftData_MagSqr = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_FftData_MagSqrLog = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_Phase = new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        #endregion


        /// <summary>
        /// Default constructor
        /// </summary>
        public ResultsConductor()
        {
        }

        /// <summary>
        /// Initialize Variables
        /// </summary>
        protected override void ConstructVariables()
        {
        }

        /// <summary>
        /// Handle event - allocation array segments
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void OnAllocateArraySegments(object sender, System.EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            
            // Volts holds interleaved I/Q, so it needs twice the floats of the per-bin buffers;
            // 131072 bins need 262144 floats.
            AllocSegment(m_FftData_Volts, 131072 * 2);
            AllocSegment(m_FftData_MagSqr, 131072);
            AllocSegment(m_FftData_MagSqrLog, 131072);
            AllocSegment(m_Phase, 131072);
        }

        /// <summary>
        /// Alloc resource arr
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            // Only the logical length is reset to 0; the segments allocated above keep their
            // capacity for reuse.
            m_FftData_Volts.Resize(0);
            m_FftData_MagSqr.Resize(0);
            m_FftData_MagSqrLog.Resize(0);
            m_Phase.Resize(0);
        }

        /// <summary>
        /// Release resource arr
        /// </summary>
        public override void ReleaseResources()
        {
            base.ReleaseResources();
        }

        /// <summary>
        /// Execute FFT
        /// </summary>
        /// <param name="fftData"></param>
        public void CalculateFftResults(ArraySegmentEx<float> fftData)
        {
            CalculateFftResults(fftData, null, 0);
        }

        /// <summary>
        /// Execute FFT and add result to the ArraySegment
        /// </summary>
        /// <param name="fftData"></param>
        /// <param name="magSqrData"></param>
        /// <param name="destinationIndex"></param>
        public void CalculateFftResults(ArraySegmentEx<float> fftData, ArraySegmentEx<float> magSqrData, int destinationIndex)
        {
            // Assign array reference
            m_FullFftData_Volts = fftData;
            // An empty or null spectrum leaves every derived buffer as it was from the previous
            // call.
            if (m_FullFftData_Volts == null || m_FullFftData_Volts.Length == 0)
                return;
            // Make sure array objects are initialized.
            if (m_FftData_Volts == null)
                PrepareResources();
            // Retrieve data in valid span
            GetValidSpanData();
            // GetValidSpanData returns without resizing when the input is too short, so a length
            // of 0 here means nothing was cut.
            if (m_FftData_Volts.Length <= 0)
                return;

            // mag-squared computation
            if (magSqrData == null)
            {
                // Two floats per bin, so a 2050-float span gives 1025 power values.
                int destinationLength = m_FftData_Volts.Length / 2;

                if (m_FftData_MagSqr.Length != destinationLength)
                    m_FftData_MagSqr.Resize(destinationLength);

                ConvertToMagSqr(m_FftData_Volts, m_FftData_MagSqr);
            }
            else
            {
                // The length used is the new span's bin count, two floats per bin.
                ConvertToMagSqrAndAdd(m_FftData_Volts, magSqrData, destinationIndex, m_FftData_Volts.Length / 2);
            }

        }

        /// <summary>
        /// Calculate sample rate
        /// </summary>
        /// <param name="sampleInterval"></param>
        /// <param name="span"></param>
        public void CalculateSampleRate(double sampleInterval, double span)
        {
            //SampleRate calculation
            if (sampleInterval != 0)
                m_SampleRate = 1 / sampleInterval;

            //Ratio between span and sample rate
            if (span > SampleRate)
            {
                // The span is clamped to the sample rate, which pins the ratio at 1; otherwise the
                // ratio is span over rate, e.g. 10 MHz over 40 MHz gives 0.25.
                span = m_SampleRate;
                m_Span_SampleRate_Ratio = span / m_SampleRate;
            }
            else
            {
                m_Span_SampleRate_Ratio = span / m_SampleRate;
            }
        }

        /// <summary>
        /// Cut FFT result to valid span
        /// </summary>
        public void GetValidSpanData()
        {
            // Get count of pairs
            m_FftPointsFull = m_FullFftData_Volts.Length;

            // An odd float count is rounded up so it divides into whole I/Q pairs.
            if ((m_FftPointsFull % 2) != 0)
            {
                m_FftPointsFull++;
            }

            // these should be the starting and ending indices for the pre-truncated data 
            int nStartIndex, nEndIndex;

            int actualPairPoints = m_FftPointsFull / 2;
            // Worked example: 4096 floats give 2048 pairs, center 2047, +2 gives 2049, odd so
            // 2048.
            int nCenterIndex = actualPairPoints - 1;   //because of zero span, center index isn't integer. so round out this center index

            //to keep it consistent w/ getting array data, round up this center index
            //+2 is added for oscillation trace 
            nCenterIndex += 2;
            if ((nCenterIndex % 2) != 0)
                --nCenterIndex;

            // With ratio 0.25 and 2048 pairs this is 512, even, so the copy starts at float 1536
            // and takes (512+1)*2 = 1026 floats.
            int nPairsBothSides = (int)System.Math.Floor(m_Span_SampleRate_Ratio * actualPairPoints);

            if ((nPairsBothSides % 2) != 0)
                nPairsBothSides++;

            nStartIndex = nCenterIndex - nPairsBothSides;
            nEndIndex = nCenterIndex + nPairsBothSides;

            //array to contain the valid span data
            int iNewLength = (nPairsBothSides + 1) * 2;

            //This only happens if user didn't set valid span
            if (m_FullFftData_Volts.Length < iNewLength + nStartIndex)
            {
                // When the requested span reaches past the end of the input, the length is cut to
                // what follows the start index, less one float, so the copy cannot run off the end.
                iNewLength = m_FullFftData_Volts.Length - nStartIndex - 1;

                if (iNewLength <= 0)
                    return;
            }

            if (m_FftData_Volts.Length != iNewLength)
                m_FftData_Volts.Resize(iNewLength);

            // The start index is center minus pairs, counted in floats, so the window taken is not
            // symmetric around the center in pair units.
            m_FullFftData_Volts.CopyTo(
                m_FftData_Volts,
                nStartIndex,
                0,
                iNewLength);

            // Num of valid point in pair
            m_FftIQPairPointsUsed = nPairsBothSides + 1;
        }

        /// <summary>
        /// Get result phase
        /// </summary>
        /// <param name="data_array"></param>
        /// <param name="phaseArray"></param>
        /// <param name="IsComplex"></param>
        public void GetPhase(ArraySegmentEx<float> data_array, ArraySegmentEx<float> phaseArray, bool IsComplex)
        {
            for (int i = 0; i < (data_array.Length / 2); i++)
            {
                if (data_array[i] == 0)
                {
                    phaseArray[i] = 0;
                }
                else
                {
                    phaseArray[i] = (float)System.Math.Atan2(data_array[2 * i + 1], data_array[2 * i]);
                }
            }
        }

        /// <summary>
        /// Result Log conversion
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        public static void ConvertToLog10(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            // The dBm offset is read once per call, so every bin in one conversion uses the same
            // input setting.
            float VoltsSqToDbm = ActiveInput.GetVoltsSqToDbmAsFloat();
            for (int i = 0; i < input.Length; i++)
            {
                // A zero input gives Log10 of 0, which is negative infinity; no floor is applied
                // here.
                output[i] = 10.0f * (float)System.Math.Log10(input[i]) + VoltsSqToDbm;
            }
        }

        /// <summary>
        /// Result mag-squared conversion
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        private static void ConvertToMagSqr(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            float[] inputArray = input.InnerArray();
            float[] outputArray = output.InnerArray();

            int inputOffsetIndex = input.InnerLowerBound;
            int outputOffsetIndex = output.InnerLowerBound;

            // Output length sets how many pairs are read, so the input must hold at least twice
            // that many floats.
            for (int index = 0; index < output.Length; index++)
            {
                // InnerArray is the shared backing store, so indexes are shifted by each segment's
                // lower bound.
                int indexIQ = index * 2 + inputOffsetIndex;
                var vI = inputArray[indexIQ];
                var vQ = inputArray[indexIQ + 1];
                outputArray[index + outputOffsetIndex] = vI * vI + vQ * vQ;
            }
        }

        /// <summary>
        /// Result mag-squared conversion and add
        /// </summary>
        /// <param name="iqDataVolts"></param>
        /// <param name="linSpectrum"></param>
        /// <param name="destinationIndex"></param>
        /// <param name="length"></param>
        private static void ConvertToMagSqrAndAdd(ArraySegmentEx<float> iqDataVolts, ArraySegmentEx<float> linSpectrum, int destinationIndex, int length)
        {
            float[] inputArray = iqDataVolts.InnerArray();
            float[] outputArray = linSpectrum.InnerArray();

            int inputOffsetIndex = iqDataVolts.InnerLowerBound;
            int outputOffsetIndex = linSpectrum.InnerLowerBound + destinationIndex;

            for (int index = 0; index < length; index++)
            {
                int indexIQ = index * 2 + inputOffsetIndex;
                var vI = inputArray[indexIQ];
                var vQ = inputArray[indexIQ + 1];
                // Adds onto what is already in the destination, so the caller must clear the
                // spectrum before the first accumulation.
                outputArray[index + outputOffsetIndex] += vI * vI + vQ * vQ;
            }
        }

        /// <summary>
        /// Averaging in Log domain
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <param name="denominator"></param>
        public static void DivideAndConvertToLog10(ArraySegmentEx<float> input, ArraySegmentEx<float> output, float denominator)
        {
            double VoltsSqToDbm = ActiveInput.GetVoltsSqToDbm();
            float[] inputArray = input.InnerArray();
            float[] outputArray = output.InnerArray();

            int inputOffsetIndex = input.InnerLowerBound;
            int outputOffsetIndex = output.InnerLowerBound;

            for (int i = 0; i < input.Count; i++)
            {
                // Dividing by the count of summed spectra turns the sum into a linear average
                // before the log; a denominator of 0 gives infinity.
                double dblValue = 10.0 * System.Math.Log10((double)(inputArray[i + inputOffsetIndex] / denominator)) + VoltsSqToDbm;
                outputArray[i + outputOffsetIndex] = (float)dblValue;
            }
        }
    }
}
