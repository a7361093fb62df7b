/*
 * Turns interleaved complex float data into result traces. The spectrum gets magnitude squared,
 * log values and phase, and the time-domain IQ record gets magnitude squared, log values and two
 * peaks. The spectrum path depends on call order: CalculateSampleRate sets the span-to-sample-rate
 * ratio. CalculateFftResults then cuts a slice of that width, centered on the middle pair of the
 * full spectrum, and converts it. CalculateIQResults does not depend on the others and processes
 * the whole IQ record. Output segments are allocated by PrepareResources from the supplied
 * ArrayManager and resized in place afterwards, so held references see new contents after each
 * calculation.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.Utils;

using Agilent.Common.MemoryManager;


namespace Agilent.SA.MAC.FFT
{
    public class FftResultsConductor
    {
        #region Member Variable
        private ArraySegmentEx<float> m_IQData_Volts;
        /// <summary>
        /// Full spectrum passed to CalculateFftResults; GetValidSpanData copies the span slice out
        /// of it.
        /// </summary>
        private ArraySegmentEx<float> m_FullFftData_Volts;

        /// <summary>
        /// Return value of the log conversion of the spectrum slice.
        /// </summary>
        private double m_MaxFftPwr;
        private double m_MaxIQPwr;
        /// <summary>
        /// Largest I*I+Q*Q over the IQ record.
        /// </summary>
        private double m_MaxRfPwr; 

        private double m_SampleRate;
        /// <summary>
        /// At most 1, because CalculateSampleRate clamps the span to the sample rate.
        /// </summary>
        private double m_Span_SampleRate_Ratio;
        private double m_Span;

        /// <summary>
        /// Float count of the full spectrum, rounded up to even; FftPointsFull halves it into
        /// pairs.
        /// </summary>
        private int m_FftPointsFull;
        private int m_FftIQPairPointsUsed;
        
        /// <summary>
        /// Float index into the full spectrum where the slice begins, exposed as
        /// ValidDataStartIndex.
        /// </summary>
        private int m_startBinNumber_I;
        private int m_ActualIQVoltsPts;

        /// <summary>
        /// Capacity of the IQ result segments allocated in PrepareResources.
        /// </summary>
        private int _maxIqPoints;

        #endregion

        #region IO Members
        public ArraySegmentEx<float> IQData_Volts
        {
            get
            {
                return m_IQData_Volts;
            }
            set
            {
                m_IQData_Volts = value;
            }
        }

        /// <summary>
        /// Exposes the span slice, not the full spectrum; setting it to null makes the next
        /// CalculateFftResults rerun PrepareResources.
        /// </summary>
        public ArraySegmentEx<float> FftData_Volts
        {
            get
            {
                return m_FftData_Volts;
            }
            set
            {
                m_FftData_Volts = value;
            }
        }

        public int ActualIQVoltsPts
        {
            get { return m_ActualIQVoltsPts; }
            set { m_ActualIQVoltsPts = value; }
        }

        private ArraySegmentEx<float> m_IQData_MagSqr = new ArraySegmentEx<float>();
        public ArraySegmentEx<float> IQData_MagSqr
        {
            get
            {
                return m_IQData_MagSqr;
            }
        }

        private ArraySegmentEx<float> m_IQData_MagSqrLog = new ArraySegmentEx<float>();
        public ArraySegmentEx<float> IQData_MagSqrLog
        {
            get
            {
                return m_IQData_MagSqrLog;
            }
        }

        private ArraySegmentEx<float> m_FftData_Volts = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftData_MagSqr = new ArraySegmentEx<float>();
        public ArraySegmentEx<float> FftData_MagSqr
        {
            get
            {
                return m_FftData_MagSqr;
            }
        }

        private ArraySegmentEx<float> m_FftData_MagSqrLog = new ArraySegmentEx<float>();
        public ArraySegmentEx<float> FftData_MagSqrLog
        {
            get
            {
                return m_FftData_MagSqrLog;
            }
        }

        private ArraySegmentEx<float> m_Phase = new ArraySegmentEx<float>();
        public ArraySegmentEx<float> Phase
        {
            get
            {
                return m_Phase;
            }
        }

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
            get
            {
                // Example: 2049 floats are rounded to 2050, giving 1025.
                return m_FftPointsFull / 2;
            }
        }

        public int FftPointsUsed
        {
            get
            {
                int fftPointsUsed = m_FftIQPairPointsUsed;
                int tempDataLength = m_FftData_MagSqrLog.Length;
                // Example with ratio 1 and 2048 floats: 1025 pairs are counted, but the slice is
                // trimmed to 2047 floats, giving 1023 log values, so 1023 is returned.
                if (fftPointsUsed > tempDataLength)
                {
                    fftPointsUsed = tempDataLength;
                }
                return fftPointsUsed;
            }
        }

        public double MaxFftPwr
        {
            get
            {
                return m_MaxFftPwr;
            }
        }

        public double MaxIQPwr
        {
            get
            {
                return m_MaxIQPwr;
            }
        }

        public double MaxRfPwr
        {
            get
            {
                return m_MaxRfPwr;
            }
        }

        public int ValidDataStartIndex
        {
            get { return m_startBinNumber_I; }
        }
        #endregion

        #region Constructor and Destructor

        public FftResultsConductor(ArrayManager<float> arrayMgr, int maxIQPoints)
        {
            _arrayManagerFloat = arrayMgr;
            _maxIqPoints = maxIQPoints;
        }

        #endregion

        #region IMacEngineImplement interface impl

        public void PrepareResources()
        {
            _arrayManagerFloat.AllocSegment(m_IQData_MagSqr, _maxIqPoints);
            _arrayManagerFloat.AllocSegment(m_IQData_MagSqrLog, _maxIqPoints);
            // The slice can reach 1048576 floats; the magnitude, log and phase segments hold one
            // value per complex pair, hence 524288.
            _arrayManagerFloat.AllocSegment(m_FftData_Volts, 1048576);
            _arrayManagerFloat.AllocSegment(m_FftData_MagSqr, 524288);
            _arrayManagerFloat.AllocSegment(m_FftData_MagSqrLog, 524288);
            _arrayManagerFloat.AllocSegment(m_Phase, 524288);
        }

        /// <summary>
        /// Nothing is released; the segments stay with the ArrayManager.
        /// </summary>
        public void ReleaseResources()
        {

        }

        #endregion

        #region FFT Process
        private ArrayManager<float> _arrayManagerFloat; 
        

        public void CalculateIQResults(ArraySegmentEx<float> iqData, int actualAcqPts)
        {
            // actualAcqPts counts complex pairs, so iqData must hold at least twice that many
            // floats.
            m_ActualIQVoltsPts = actualAcqPts;
            m_IQData_Volts = iqData;
            ExtractIQDataFromComplexData();
        }

        public void CalculateFftResults(ArraySegmentEx<float> fftData)
        {
            m_FullFftData_Volts = fftData;

            if ((m_FullFftData_Volts == null) || (m_FullFftData_Volts.Length == 0))
            {
                // Null or empty input returns early and leaves all previous spectrum results in
                // place.
                return;
            }

            if (m_FftData_Volts == null)
            {
                m_FftData_Volts = new ArraySegmentEx<float>();
                // PrepareResources allocates every segment again, including the IQ ones, not just
                // this one.
                this.PrepareResources();
            }

            // Relies on Span_SampleRate_Ratio, so CalculateSampleRate must run first.
            GetValidSpanData();

            if (m_FftData_Volts.Length <= 0)
            {
                return;
            }

            // Magnitude and phase hold one value per interleaved pair, so they are half the slice
            // length.
            if (m_FftData_MagSqr.Length != m_FftData_Volts.Length / 2)
            {
                m_FftData_MagSqr.Resize(m_FftData_Volts.Length / 2);
            }

            if (m_Phase.Length != m_FftData_Volts.Length / 2)
            {
                m_Phase.Resize(m_FftData_Volts.Length / 2);
            }

            if (m_FftData_MagSqrLog.Length != m_FftData_MagSqr.Length)
            {
                m_FftData_MagSqrLog.Resize(m_FftData_MagSqr.Length);
            }            

            Utilities.TraceComplexVoltsToMagSqPhase(m_FftData_Volts, m_FftData_MagSqr, m_Phase);

            m_MaxFftPwr = Utilities.TraceVoltsSqToDBm(m_FftData_MagSqr, m_FftData_MagSqrLog);
        }

        public void CalculateSampleRate(double sampleInterval, double span)
        {
            // A zero interval keeps the previous sample rate instead of dividing by zero.
            if (sampleInterval != 0)
            {
                m_SampleRate = 1.0 / sampleInterval;
            }

            // Example: interval 1e-6 gives rate 1e6; span 2e5 gives ratio 0.2, while span 2e6 is
            // clamped to 1e6 and gives ratio 1.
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
        
        /// <summary>
        /// Calculates the IQ magnitude squared values and their log values.
        /// </summary>
        private void ExtractIQDataFromComplexData()
        {            
            // If m_IQData_MagSqr was not properly sized or allocated before, do it now.
            if (m_IQData_MagSqr.Length != m_ActualIQVoltsPts)
            {
                m_IQData_MagSqr.Resize(m_ActualIQVoltsPts);
            }

            if ((m_IQData_MagSqrLog == null) || (m_IQData_MagSqrLog.Length != m_ActualIQVoltsPts))
            {
                m_IQData_MagSqrLog.Resize(m_ActualIQVoltsPts);
            }

            // Calculate: I^2+Q^2, and keep the largest one value.                      
            double maxPwrSq = 0;
            double maxVolt = 0;
            int j = 0;
            float real = 0f, image = 0f;
            
            for (int i = 0; i < m_ActualIQVoltsPts; i++)
            {
                real = m_IQData_Volts[j++];
                image = m_IQData_Volts[j++];
                double realAbs = Math.Abs(real);
                double imageAbs = Math.Abs(image);

                if (realAbs > maxVolt)
                {
                    maxVolt = realAbs;
                }

                if (imageAbs > maxVolt)
                {
                    maxVolt = imageAbs;
                }

                m_IQData_MagSqr[i] = real * real + image * image;

                if (m_IQData_MagSqr[i] > maxPwrSq)
                {
                    maxPwrSq = m_IQData_MagSqr[i];
                }                
            }

            // Both peaks start at 0, so an all-zero or empty record reports 0 for each.
            m_MaxIQPwr = maxVolt;
            m_MaxRfPwr = maxPwrSq;

            // The returned maximum is not used on this path.
            Utilities.TraceVoltsSqToDBm(m_IQData_MagSqr, m_IQData_MagSqrLog);          
        }

        public void GetValidSpanData()
        {
            m_FftPointsFull = m_FullFftData_Volts.Length;            

            if (m_FftPointsFull % 2 != 0)
            {
                m_FftPointsFull++;
            }

            int halfFftPoints, spanUsedFftPairPoints;

            int fullFftPairPoints = ConvertUtil.SafeConvertToInt32(m_FftPointsFull/2);

            // Center float index: 1024 pairs give 1023 + 2 = 1025, made even as 1024, which is the
            // first float of pair 512.
            int centerPair = fullFftPairPoints - 1;

            // let center line pair pnt be at index 0, 1 and not at 1, 2..
            centerPair += 2;

            if (centerPair % 2 != 0)
            {
                centerPair--;
            }

            // Pairs covered by the span, floored and then made even; ratio 0.5 with 1024 pairs
            // gives 512.
            spanUsedFftPairPoints = (int)Math.Floor(Span_SampleRate_Ratio * fullFftPairPoints);

            if (spanUsedFftPairPoints % 2 != 0)
            {
                spanUsedFftPairPoints++;
            }

            // this is number of pair data pnt
            halfFftPoints = spanUsedFftPairPoints;

            // Half the span's pair count is stepped back in floats, i.e. half as many pairs: 1024
            // - 512 = 512, which is pair 256.
            m_startBinNumber_I = centerPair - halfFftPoints;

            // this is number of pair (data) pnt
            int spanPntTmp = (halfFftPoints + 1) * 2;

            // last pair may go over fftDataPts
            if (m_FullFftData_Volts.Length < spanPntTmp + m_startBinNumber_I)
            {
                // Trimmed to one float under what follows the start bin; if that leaves nothing,
                // the span buffer keeps its old contents.
                spanPntTmp = m_FullFftData_Volts.Length - m_startBinNumber_I - 1;
                                
                if (spanPntTmp <= 0)
                {
                    // Returning here also leaves m_FftIQPairPointsUsed and the slice from the
                    // previous call unchanged.
                    return;
                }
            }

            // Continuing the example, (512 + 1) * 2 = 1026 floats fit in 2048, so pairs 256 to 768
            // are copied with pair 512 in the middle.
            if (m_FftData_Volts.Length != spanPntTmp)
            {
                m_FftData_Volts.Resize(spanPntTmp);
            }

            m_FullFftData_Volts.CopyTo(m_FftData_Volts, m_startBinNumber_I, 0, spanPntTmp);

            // Counts the center pair as well, so a 512-pair span reports 513.
            m_FftIQPairPointsUsed = halfFftPoints + 1;
        }
        #endregion
    }
}
