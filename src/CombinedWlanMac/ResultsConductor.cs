using System;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;
using System.Runtime.InteropServices;

namespace Agilent.SA.MAC.CombinedWlanMac
{
    /// <summary>
    /// All FFT results are calculated in this class.  This includes extracting the I and Q data arrays,
    /// calculating the Magnitude Squared number (and Log10) from I and Q, and calculating the... 
    /// MagSqr and magSqrLog arrays from the Complex input data.
    /// </summary>
    public class ResultsConductor
    {

        #region Constants

        /// <summary>
        /// 0 dBm in 50 ohms corresponds to adding 10 dB to 10*log10(V^2); ConvertToLog10 uses the
        /// literal 10.
        /// </summary>
        public const double VOLTS_SQ_TO_0DBM_FOR_50OHM = 10.000; // 0 dBm == 10.0V^2
        #endregion

        #region Member Variables
        
        private ArraySegmentEx<float> m_IQData_Volts;
        private ArraySegmentEx<float> m_FullFftData_Volts;
        private int m_ActualIQVoltsPts;
        private double m_MaxFftPwr;
        private double m_MaxIQPwr;
        private double m_SampleRate;
        private double m_Span_SampleRate_Ratio;
        private int m_FftPointsFull;
        private int m_FftIQPairPointsUsed;

        #region calculated vars
        /// <summary>
        /// calculated tIme domain data
        /// </summary>
        private ArraySegmentEx<float> m_IData_Volts = new ArraySegmentEx<float>();
        /// <summary>
        /// calculated tIme domain data
        /// </summary>
        private ArraySegmentEx<float> m_QData_Volts = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_IQData_MagSqr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_IQData_MagSqrLog = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftData_Volts = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftData_MagSqr = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftData_MagSqrLog = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_Phase = new ArraySegmentEx<float>();

        #endregion

        private int _maxIqPts;

        #endregion


        #region Properties

        /// <summary>
        /// This is the time domain X and Y data (I and Q) taken from the Backus 
        /// [I1, Q1, I2, Q2...In, Qn]
        /// units: Volts
        /// </summary>
        public ArraySegmentEx<float> IQData_Volts
        {
            get { return m_IQData_Volts; }
            set { m_IQData_Volts = value; }
        }

        public ArraySegmentEx<float> FftData_Volts
        {
            get { return m_FftData_Volts; }
            set { m_FftData_Volts = value; }
        }

        public int ActualIQVoltsPts
        {
            get { return m_ActualIQVoltsPts; }
            set { m_ActualIQVoltsPts = value; }
        }

        public ArraySegmentEx<float> IData_Volts
        {
            get { return m_IData_Volts; }
        }

        public ArraySegmentEx<float> QData_Volts
        {
            get { return m_QData_Volts; }
        }

        public ArraySegmentEx<float> IQData_MagSqr
        {
            get { return m_IQData_MagSqr; }
        }

        public ArraySegmentEx<float> IQData_MagSqrLog
        {
            get { return m_IQData_MagSqrLog; }
        }


        /// <summary>
        /// This is the frequency domain X and Y data taken from an FFT of "IQ_Volts"
        /// </summary>
        public ArraySegmentEx<float> FftData_MagSqr
        {
            get { return m_FftData_MagSqr; }
        }

        public ArraySegmentEx<float> FftData_MagSqrLog
        {
            get { return m_FftData_MagSqrLog; }
        }

        public ArraySegmentEx<float> Phase
        {
            get { return m_Phase; }
        }

        /// <summary>
        /// The sample rate of the acquisition (1/sampleInterval)
        /// </summary>
        public double SampleRate
        {
            get { return m_SampleRate; }
        }

        public double Span_SampleRate_Ratio
        {
            get { return m_Span_SampleRate_Ratio; }
        }


        public int FftPointsFull
        {
            get { return (m_FftPointsFull / 2); }
        }

        public int FftPointsUsed
        {
            get
            {
                int length = m_FftIQPairPointsUsed;
                int max_length = m_FftData_MagSqrLog.Length;
                if (length > max_length) length = max_length;
                return length;
            }
        }

        public double MaxFftPwr
        {
            get { return m_MaxFftPwr; }
        }

        public double MaxIQPwr
        {
            get { return m_MaxIQPwr; }
        }

        #endregion

        private ArrayManager<double> _arrMgrDouble;
        private ArrayManager<float> _arrMgrFloat;

        #region public functions

        public ResultsConductor(ArrayManager<float> arrayMgr, ArrayManager<double> arrayMgrD, int maxIQPoints)
        {
            _arrMgrFloat = arrayMgr;
            _arrMgrDouble = arrayMgrD;
            _maxIqPts = maxIQPoints;
        }

        /// <summary>
        /// Each segment is allocated at its maximum capacity and then set to length 0, so later
        /// Resize calls stay within that capacity.
        /// </summary>
        public void PrepareResources()
        {
            // pre-allocate the necessary arrays
            _arrMgrFloat.AllocSegment(m_IData_Volts, _maxIqPts);
            m_IData_Volts.Resize(0);
            _arrMgrFloat.AllocSegment(m_QData_Volts, _maxIqPts);
            m_QData_Volts.Resize(0);
            _arrMgrFloat.AllocSegment(m_IQData_MagSqr, _maxIqPts);
            m_IQData_MagSqr.Resize(0);
            _arrMgrFloat.AllocSegment(m_IQData_MagSqrLog, _maxIqPts);
            m_IQData_MagSqrLog.Resize(0);

            _arrMgrFloat.AllocSegment(m_FftData_Volts, Constants.MAX_FFT_POINTS*2);
            m_FftData_Volts.Resize(0);
            _arrMgrFloat.AllocSegment(m_FftData_MagSqr, Constants.MAX_FFT_POINTS);
            m_FftData_MagSqr.Resize(0);
            _arrMgrFloat.AllocSegment(m_FftData_MagSqrLog, Constants.MAX_FFT_POINTS);
            m_FftData_MagSqrLog.Resize(0);
            _arrMgrFloat.AllocSegment(m_Phase, Constants.MAX_FFT_POINTS);
            m_Phase.Resize(0);
        }

        public void ReleaseResources()
        {
        }

        public void CalculateIQResults(ArraySegmentEx<float> iqData, int actualAcqPts)
        {
            m_ActualIQVoltsPts = actualAcqPts;
            m_IQData_Volts = iqData;
            ExtractIQDataFromComplexData();
        }

        /// <summary>
        /// This function needs to be called after CalculateIQResults has been called
        /// (because it uses the IQ voltage results)
        /// </summary>
        /// <param name="fftData"></param>
        public void CalculateFftResults(ArraySegmentEx<float> fftData)
        {
            m_FullFftData_Volts = fftData;
            if (m_FullFftData_Volts == null || m_FullFftData_Volts.Length == 0)
            {
                return;
            }

            // Segments are created by field initializers, so this branch is never taken; the
            // segments still need PrepareResources to have capacity.
            if (m_FftData_Volts == null)
            {
                PrepareResources();
            }

            // populate m_FftData_Volts
            GetValidSpanData();

            // An early return in GetValidSpanData leaves the length from the previous call, which
            // may be 0 after PrepareResources.
            if (m_FftData_Volts.Length <= 0)
            {
                return;
            }

            // calculate MagSqr'd and 10logMagSqr'd data from the Volts data
            if (m_FftData_MagSqr.Length != m_FftData_Volts.Length / 2)
                m_FftData_MagSqr.Resize(m_FftData_Volts.Length / 2);
            // MagSqr must be filled before the log pass, and ConvertToLog10 also sets MaxFftPwr.
            ConvertToMagSqr(m_FftData_Volts, m_FftData_MagSqr);

            if (m_FftData_MagSqrLog.Length != m_FftData_MagSqr.Length)
                m_FftData_MagSqrLog.Resize(m_FftData_MagSqr.Length);
            ConvertToLog10(m_FftData_MagSqr, m_FftData_MagSqrLog);

            if (m_Phase.Length != m_FftData_Volts.Length / 2)
                m_Phase.Resize(m_FftData_Volts.Length / 2);
            // Phase per I,Q pair is computed from the same span-limited volts data.
            GetPhase(m_FftData_Volts, m_Phase, true);
        }

        public void CalculateSampleRate(double sampleInterval, double span)
        {
            if (sampleInterval != 0.0)
            {
                m_SampleRate = 1 / sampleInterval;
            }

            // Unlike the native conductor, this class keeps no span, only the clamped ratio.
            if (span > SampleRate)
            {
                span = m_SampleRate;
                m_Span_SampleRate_Ratio = span / m_SampleRate;
            }
            else
            {
                m_Span_SampleRate_Ratio = span / m_SampleRate;
            }
        }

        #endregion

        #region private conversion functions

        private void ExtractIQDataFromComplexData()
        {
            // resize if necessary
            if (m_IData_Volts.Length != m_ActualIQVoltsPts)
            {
                m_IData_Volts.Resize(m_ActualIQVoltsPts);
            }

            // resize if necessary
            if (m_QData_Volts.Length != m_ActualIQVoltsPts)
            {
                m_QData_Volts.Resize(m_ActualIQVoltsPts);
            }

            // resize if necessary
            if (m_IQData_MagSqr.Length != m_ActualIQVoltsPts)
            {
                m_IQData_MagSqr.Resize(m_ActualIQVoltsPts);
            }

            // resize if necessary
            if (m_IQData_MagSqrLog == null || m_IQData_MagSqrLog.Length != m_ActualIQVoltsPts)
            {
                m_IQData_MagSqrLog.Resize(m_ActualIQVoltsPts);
            }

            double maxPwr = 0.0;
            for (int iqIndex = 0; iqIndex < m_ActualIQVoltsPts; ++iqIndex)
            {
                // Y = volts
                m_IData_Volts[iqIndex] = m_IQData_Volts[iqIndex*2];  // I
                m_QData_Volts[iqIndex] = m_IQData_Volts[iqIndex*2 + 1];  // Q

                //// max I, Q
                double absIvolts = Math.Abs(m_IData_Volts[iqIndex]);
                double absQvolts = Math.Abs(m_QData_Volts[iqIndex]);

                if (absIvolts > maxPwr)
                {
                    maxPwr = absIvolts;
                }
                if (absQvolts > maxPwr)
                {
                    maxPwr = absQvolts;
                }

                //// magnitude squared
                m_IQData_MagSqr[iqIndex] = m_IData_Volts[iqIndex]*m_IData_Volts[iqIndex] + m_QData_Volts[iqIndex]*m_QData_Volts[iqIndex];
            }
            m_MaxIQPwr = maxPwr;

            //// Calculate 10Log ArrayXdBm
            ConvertToLog10(m_IQData_MagSqr, m_IQData_MagSqrLog);
        }

        // calculates the 10logAB of each element in an array and then ... adds 10dB to get it into 
        // the DB of a 50 Ohm impedance system.
        // the minumum value return is -999.9990234375, the maximum "Max Float"
        private void ConvertToLog10(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            double maxFftPwr = -999.999023437500; 
            for (int iPt = 0; iPt < input.Length; iPt++)
            {
                // 10 log10(V^2) + 10 converts volts squared to dBm in 50 ohms; e.g. 1 V^2 gives 10
                // dBm.
                output[iPt] = 10.0f * (float)Math.Log10((double)input[iPt]) + 10.0f;

                if (output[iPt] > maxFftPwr)
                {
                    maxFftPwr = output[iPt];
                }
            }

            m_MaxFftPwr = maxFftPwr;
        }

        private void ConvertToMagSqr(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            // Loops on the output length, so the input must hold at least twice as many floats.
            for (int pointIndex = 0; pointIndex < output.Length; pointIndex++)
            {
                output[pointIndex] = input[pointIndex * 2] * input[pointIndex * 2] + input[pointIndex * 2 + 1] * input[pointIndex * 2 + 1];
            }
        }

        private void CompensateForImpedance(ArraySegmentEx<float> data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] += 10.0f;
            }
        }

        private void CopyArrayData(ArraySegmentEx<float> input, ArraySegmentEx<float> output, int data_length)
        {
            for (int i = 0; i < data_length; i++)
            {
                output[i] = input[i];
            }
        }

        #endregion

        #region Utility Functions
        public void GetValidSpanData()
        {
            // if there is valid span data in the middle of the data array
            // (specified by the span / sample rate) then pull it into:
            //
            // m_FftData_MagSqr  
            // AND return the max I/Q pwr found in the active span region
            // AND set the number of valid points within m_FftData_Volts

            m_FftPointsFull = m_FullFftData_Volts.Length;
            if (m_FftPointsFull % 2 != 0)
            {
                m_FftPointsFull++;
            }

            int startIndex, endIndex, startIndex_I;

            // Same centre and span arithmetic as the native conductor; 8192 floats gives start
            // 4096 before subtracting the half-width.
            int centerPairNum_I = m_FftPointsFull / 2;
            startIndex_I = (centerPairNum_I - 1);           // mid point (zero-based) of the array
            
            //align starting bin number on i,q boundary... if odd, then set back one
            startIndex_I += 2;             // doing this is confusing... we dont know why we entered here
            if (startIndex_I % 2 != 0)
            {
                startIndex_I--;
            }

            int numStartStopPts_I = (int)Math.Floor(m_Span_SampleRate_Ratio * centerPairNum_I);
            if (numStartStopPts_I % 2 != 0) 
            { 
                numStartStopPts_I ++;
            }

            startIndex = startIndex_I - numStartStopPts_I; // move to the left to data start
            endIndex = startIndex_I + numStartStopPts_I; // move to the right -1 to data end 

            int resizeLength = (numStartStopPts_I + 1) * 2; // 1 length total = start + and extra length for the middle point
            if (m_FullFftData_Volts.Length < resizeLength + startIndex) // the resultant array will be too long if this < 0
            {
                resizeLength = m_FullFftData_Volts.Length - startIndex - 1;
                if (resizeLength <= 0)
                {   // we arent getting any valid data... just return
                    return;
                }
            }

            if (m_FftData_Volts.Length != resizeLength)
            {
                m_FftData_Volts.Resize(resizeLength);
            }
            // NOTE: we are using the array [][] indexing to remove error from the copy
            for (int i = 0; i < resizeLength; i++)
            {
                m_FftData_Volts[i] = m_FullFftData_Volts[i + startIndex];
            }

            m_FftIQPairPointsUsed = (numStartStopPts_I + 1);
        }

        public void GetPhase(ArraySegmentEx<float> data_array, ArraySegmentEx<float> phaseArray, bool IsComplex)
        {
            // Writes one phase per I,Q pair, so phaseArray needs half the length of data_array.
            for (int i = 0; i < data_array.Length / 2; i++)
            {
                //Check for divide by zero
                if (data_array[i] == 0)
                {
                    phaseArray[i] = 0;
                }
                else
                {
                    //phase = Atan(Q/I) = Atan(data_array[2i +1]/data_array[2i])
                    phaseArray[i] = (float)Math.Atan2(data_array[(int)(2 * i + 1)], data_array[(int)(2 * i)]);
                }
            }
        }
        #endregion
    }
}
