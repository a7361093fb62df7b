using System;
using System.Linq;
using Keysight.NativeMemory.Arrays;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC.FFT
{
    /// <summary>
    /// All FFT results are calculated in this class.  This includes extracting the I and Q data arrays,
    /// calculating the Magnitude Squared number (and Log10) from I and Q, and calculating the... 
    /// MagSqr and magSqrLog arrays from the Complex input data.
    /// </summary>
    public class NativeFftResultsConductor
    {
        #region Member Variables

        private SingleArray m_IQData_Volts;
        private SingleArray m_FullFftData_Volts;
        private int m_ActualIQVoltsPts;

        #region calculated vars
        /// <summary>
        /// calculated tIme domain data
        /// </summary>
        private SingleArray m_IQData_MagSqr;
        /// <summary>
        /// calculated tIme domain data
        /// </summary>
        private SingleArray m_IQData_MagSqrLog;
        private SingleArray m_FftData_Volts;
        private SingleArray m_FftData_MagSqr;
        private SingleArray m_FftData_MagSqrLog;
        private SingleArray m_Phase;
        private double m_MaxFftPwr;
        private double m_MaxIQPwr;
        private double m_MaxRfPwr;
        private double m_SampleRate;
        private double m_Span_SampleRate_Ratio;
        private double m_Span;
        private int m_FftPointsFull;
        private int m_FftIQPairPointsUsed;
        private int m_startBinNumber_I;
        #endregion

        #endregion


        #region Properties

        /// <summary>
        /// This is the time domain X and Y data (I and Q) taken from the Backus 
        /// [I1, Q1, I2, Q2...In, Qn]
        /// units: Volts
        /// </summary>
        public SingleArray IQData_Volts
        {
            get { return m_IQData_Volts; }
            set { m_IQData_Volts = value; }
        }

        public SingleArray FftData_Volts
        {
            get { return m_FftData_Volts; }
            set { m_FftData_Volts = value; }
        }

        public int ActualIQVoltsPts
        {
            get { return m_ActualIQVoltsPts; }
            set { m_ActualIQVoltsPts = value; }
        }

        public SingleArray IQData_MagSqr
        {
            get { return m_IQData_MagSqr; }
        }

        public SingleArray IQData_MagSqrLog
        {
            get { return m_IQData_MagSqrLog; }
        }

        /// <summary>
        /// This is the frequency domain X and Y data taken from an FFT of "IQ_Volts"
        /// </summary>
        public SingleArray FftData_MagSqr
        {
            get { return m_FftData_MagSqr; }
        }

        public SingleArray FftData_MagSqrLog
        {
            get { return m_FftData_MagSqrLog; }
        }

        public SingleArray Phase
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

        public double Span
        {
            get { return m_Span; }
        }

        public int FftPointsFull
        {
            // Reported as complex pairs, so half the stored interleaved float count, which was
            // rounded up to even.
            get { return (m_FftPointsFull / 2); }
        }

        /// <summary>
        /// Pairs kept from the span, capped at the dBm trace length in case the kept span was
        /// shortened for a short input.
        /// </summary>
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

        public double MaxRfPwr
        {
            get { return m_MaxRfPwr; }
        }

        /// <summary>
        /// Float index into the full interleaved FFT array where the kept span starts; an index
        /// into I/Q floats, not bins.
        /// </summary>
        public int ValidDataStartIndex
        {
            get { return m_startBinNumber_I; }
        }

        #endregion


        #region public functions

        public NativeFftResultsConductor()
        {
        }

        public void PrepareResources()
        {
            // pre-allocate the necessary arrays
            m_IQData_MagSqr = ArrayUtil.Allocate(m_IQData_MagSqr, 1);
            m_IQData_MagSqrLog = ArrayUtil.Allocate(m_IQData_MagSqrLog, 1);

            m_FftData_Volts = ArrayUtil.Allocate(m_FftData_Volts, 1);
            m_FftData_MagSqr = ArrayUtil.Allocate(m_FftData_MagSqr, 1);
            m_FftData_MagSqrLog = ArrayUtil.Allocate(m_FftData_MagSqrLog, 1);
            m_Phase = ArrayUtil.Allocate(m_Phase, 1);
        }

        public void ReleaseResources()
        {
            ArrayUtil.Release(ref m_IQData_MagSqr);
            ArrayUtil.Release(ref m_IQData_MagSqrLog);

            ArrayUtil.Release(ref m_FftData_Volts);
            ArrayUtil.Release(ref m_FftData_MagSqr);
            ArrayUtil.Release(ref m_FftData_MagSqrLog);
            ArrayUtil.Release(ref m_Phase);
        }

        /// <summary>
        /// Expects iqData to hold at least 2 * actualAcqPts floats interleaved as I,Q; each point
        /// reads two values.
        /// </summary>
        public void CalculateIQResults(SingleArray iqData, int actualAcqPts)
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
        public void CalculateFftResults(SingleArray fftData)
        {
            m_FullFftData_Volts = fftData;
            // Null or empty input returns early and leaves every earlier FFT result and peak as
            // they were.
            if (m_FullFftData_Volts == null || m_FullFftData_Volts.Length == 0)
            {
                return;
            }

            // Lazy allocation covers callers that never ran PrepareResources; all result arrays
            // start at length 1 and are resized below.
            if (m_FftData_Volts == null)
            {
                PrepareResources();
            }

            // populate m_FftData_Volts
            GetValidSpanData();

            // GetValidSpanData may return early without resizing, so this guards against an empty
            // span.
            if (m_FftData_Volts.Length <= 0)
            {
                return;
            }

            // calculate MagSqr'd and 10logMagSqr'd data from the Volts data
            if (m_FftData_MagSqr.Length != m_FftData_Volts.Length / 2)
                m_FftData_MagSqr.Resize(m_FftData_Volts.Length / 2);
            // One phase and one magnitude value per I,Q pair, so both are half the interleaved
            // length.
            m_Phase.Resize(m_FftData_Volts.Length / 2);
            m_FftData_MagSqrLog.Resize(m_FftData_MagSqr.Length);

            Utilities.TraceComplexVoltsToMagSqPhase(m_FftData_Volts, m_FftData_MagSqr, m_Phase);
            // The peak dBm comes from this conversion, so the trace must be filled before
            // MaxFftPwr is read.
            m_MaxFftPwr = Utilities.TraceVoltsSqToDBm(m_FftData_MagSqr, m_FftData_MagSqrLog);
        }

        public void CalculateSampleRate(double sampleInterval, double span)
        {
            // A zero interval keeps the previous sample rate rather than dividing by zero.
            if (sampleInterval != 0.0)
            {
                m_SampleRate = 1 / sampleInterval;
            }

            // The span is clamped to the sample rate, so the ratio never exceeds 1; e.g. span 20e6
            // at 10e6 samples/s gives ratio 1.0.
            if (span > SampleRate)
            {
                span = m_SampleRate;
                m_Span_SampleRate_Ratio = span / m_SampleRate;
            }
            else
            {
                m_Span_SampleRate_Ratio = span / m_SampleRate;
            }
            m_Span = span;
        }

        #endregion

        #region private conversion functions

        private void ExtractIQDataFromComplexData()
        {
            // resize if necessary
            m_IQData_MagSqr.Resize(m_ActualIQVoltsPts);
            m_IQData_MagSqrLog.Resize(m_ActualIQVoltsPts);

            // Peaks start at 0, so an empty or all-zero capture reports 0 rather than a negative
            // value.
            double maxRfPwr = 0.0;
            double maxIQPwr = 0.0;
            int rawDataIndex = 0;
            float iData_Volts, qData_Volts;

            for (int iqIndex = 0; iqIndex < m_ActualIQVoltsPts; ++iqIndex)
            {
                // Y = volts
                iData_Volts = m_IQData_Volts.At(rawDataIndex++); // I
                qData_Volts = m_IQData_Volts.At(rawDataIndex++); // Q

                //// max I, Q
                double absIvolts = Math.Abs(iData_Volts);
                double absQvolts = Math.Abs(qData_Volts);

                if (absIvolts > maxIQPwr)
                {
                    maxIQPwr = absIvolts;
                }
                if (absQvolts > maxIQPwr)
                {
                    maxIQPwr = absQvolts;
                }
                //// max Rf
                float magSqr;
                m_IQData_MagSqr.At(iqIndex, magSqr =  iData_Volts * iData_Volts + qData_Volts * qData_Volts);
                if (magSqr > maxRfPwr) // vector magnitude... Pythagorum Theorum
                {
                    maxRfPwr = magSqr;
                }
            }

            m_MaxIQPwr = maxIQPwr;
            m_MaxRfPwr = maxRfPwr;

            //// Calculate 10Log ArrayXdBm
            Utilities.TraceVoltsSqToDBm(m_IQData_MagSqr, m_IQData_MagSqrLog);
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
            // Rounds an odd float count up so it halves into a whole pair count.
            if (m_FftPointsFull % 2 != 0)
            {
                m_FftPointsFull++;
            }

            int endIndex_I, centerBinNumber_I;

            // Example: 8192 floats gives centerPairNum_I 4096, then centerBinNumber_I 4095 + 2 =
            // 4097, made even as 4096.
            int centerPairNum_I = ConvertUtil.SafeConvertToInt32((double)(m_FftPointsFull / 2));
            centerBinNumber_I = (centerPairNum_I - 1);           // mid point (zero-based) of the array

            //align starting bin number on i,q boundary... if odd, then set back one
            centerBinNumber_I += 2;             // doing this is confusing... we dont know why we entered here
            if (centerBinNumber_I % 2 != 0)
            {
                centerBinNumber_I--;
            }

            int numStartStopPts_I = (int)Math.Floor(m_Span_SampleRate_Ratio * centerPairNum_I);
            if (numStartStopPts_I % 2 != 0)
            {
                numStartStopPts_I++;
            }

            // With the example numbers the copy starts at float 2048, which goes negative if the
            // half-width exceeds the center.
            m_startBinNumber_I = centerBinNumber_I - numStartStopPts_I; // move to the left to data start
            endIndex_I = centerBinNumber_I + numStartStopPts_I; // move to the right -1 to data end 

            // Both halves plus one centre pair; half-width 2048 gives 4098 floats, i.e. 2049
            // pairs.
            int resizeLength = (numStartStopPts_I + 1) * 2; // 1 length total = start + and extra length for the middle point
            // If the span would take the whole array or more, fall back to one float less than the
            // input.
            if (m_FullFftData_Volts.Length <= resizeLength) // the resultant array will be too long if this < 0
            {
                resizeLength = m_FullFftData_Volts.Length - 1;
                if (resizeLength <= 0)
                {   // we arent getting any valid data... just return
                    return;
                }
            }

            m_FftData_Volts.Resize(resizeLength);
            // copy with offsets
            NativeArray.CopyTo(m_FullFftData_Volts, m_FftData_Volts, m_startBinNumber_I, 0, resizeLength, false);

            // Set only after a successful copy; the early return above leaves the previous count.
            m_FftIQPairPointsUsed = (numStartStopPts_I + 1);
        }
        #endregion
    }
}
