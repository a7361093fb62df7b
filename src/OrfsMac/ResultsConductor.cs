/*
 * Turns acquired I/Q samples and FFT output into the two float segments this class exposes.
 * IqDataInMagSqr holds one magnitude-squared value per complex sample, and FftDataInVolts holds a
 * centred window of an interleaved I/Q spectrum. Both segments are sized through an
 * ArrayManagerObserver when it raises AllocateArraySegments. CalculateSampleRate must run before
 * CalculateFftResults, because the window width comes from SpanSampleRateRatio. The log helpers
 * convert between magnitude squared and a 10·log10 scale, shifted by the offset from
 * ActiveInput.GetVoltsSqToDbm.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.OrfsMac
{
    public class ResultsConductor : IArrayManager
    {
        /// <summary>
        /// Fixed at construction; it sets the allocated capacity of both segments.
        /// </summary>
        private readonly int MAX_FFT_SIZE;

        ArraySegmentEx<float> m_iqDataInMagSqr = new ArraySegmentEx<float>();
        ArraySegmentEx<float> m_fftDataInVolts = new ArraySegmentEx<float>();
        public ArraySegmentEx<float> FftDataInVolts { get { return m_fftDataInVolts; } }
        public ArraySegmentEx<float> IqDataInMagSqr { get { return m_iqDataInMagSqr; } }
        double m_sampleRate;
        public double SampleRate { get { return m_sampleRate; } }
        /// <summary>
        /// Stays 0 until CalculateSampleRate runs. It is at most 1 whenever the sample rate is
        /// positive, because span is clamped to the sample rate.
        /// </summary>
        double m_spanSampleRateRatio; // span / samplerate
        public double SpanSampleRateRatio { get { return m_spanSampleRateRatio; } }
        ArrayManagerObserver m_arrManObserver;

        #region Constructor

        /// <summary>
        /// Hooks the allocation handler to a new observer and links that observer to the caller's
        /// parent, so parent-driven allocation reaches OnAllocateArraySegments.
        /// </summary>
        public ResultsConductor(IArrayManagerObserverImpl parentArrManObserver, int max_fft_points)
        {
            MAX_FFT_SIZE = max_fft_points;
            m_arrManObserver = new ArrayManagerObserver();
            m_arrManObserver.AllocateArraySegments += new EventHandler(OnAllocateArraySegments);
            m_arrManObserver.AddParentArrayManagerObserver(parentArrManObserver);
        }

        #endregion // Constructor


        #region IArrayManager Members

        void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // FFT data is interleaved I,Q, so it needs two floats per point, while magnitude
            // squared needs one.
            AllocSegment<float>(m_fftDataInVolts, MAX_FFT_SIZE * 2); // x2 because it is IQ fft (complex) data
            AllocSegment<float>(m_iqDataInMagSqr, MAX_FFT_SIZE);
        }

        public void PrepareResources()
        {
        }

        public void ReleaseResources()
        {
            m_iqDataInMagSqr.Resize(0);
            m_fftDataInVolts.Resize(0);
        }

        #endregion // IArrayManager Members


        /// <summary>
        /// iqData must hold at least 2 × actualAcqPts interleaved floats starting at its lower
        /// bound.
        /// </summary>
        public void CalculateIqResults(ArraySegmentEx<float> iqData, int actualAcqPts)
        {
            ExtractIqDataFromComplexData(iqData, actualAcqPts);
        }

        public void CalculateFftResults(ArraySegmentEx<float> fftData)
        {
            // if segment contains no data just exit
            if (fftData == null || fftData.Length == 0)
                return;

            GetValidSpanData(fftData);
        }

        public void CalculateSampleRate(double sampleInterval, double span)
        {            
            // A zero interval leaves the previous sample rate in place. Example: interval 1e-6
            // gives rate 1e6; span 2e5 gives ratio 0.2, while span 2e6 is clamped and gives ratio
            // 1.
            if (sampleInterval != 0) m_sampleRate = 1 / sampleInterval;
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

        #region convert to magnitude squared routines

        void ExtractIqDataFromComplexData(
                    ArraySegmentEx<float> iqData, int actualAcqPts)
        {
            // The segment is reused as is when its length already matches, and resized only when
            // it differs.
            if (m_iqDataInMagSqr.Length != actualAcqPts)
            {               
                m_iqDataInMagSqr.Resize(actualAcqPts);             
            }

            float[] iqSegment = iqData.InnerArray();
            float[] iqDataSegment = m_iqDataInMagSqr.InnerArray();

            int srcOffset = iqData.InnerLowerBound;
            int destOffset = m_iqDataInMagSqr.InnerLowerBound;
            for (int i = 0; i < actualAcqPts; ++i)
            {
                float realVal = iqSegment[srcOffset++];
                float imagVal = iqSegment[srcOffset++];
                // A zero sample gets a small positive floor, so ConvertToLog10 yields a finite
                // value instead of its -999.9 sentinel.
                if (realVal != 0 || imagVal != 0)
                    iqDataSegment[destOffset++] = realVal * realVal + imagVal * imagVal;
                else
                    iqDataSegment[destOffset++] = 1e-13f;
            }
        }

        public void GetValidSpanData(ArraySegmentEx<float> fftData)
        {
            // Worked example: length 1024 gives 512 pairs and nCenter 511 + 2 = 513, lowered to
            // 512. A ratio of 0.2 gives floor(102.4) = 102, so iStart = 410 and 206 floats are
            // copied from index 410.
            int n = fftData.Length;
            if (n % 2 != 0)
                n++;
            int numFftDataPairs = n / 2;
            int nCenter = numFftDataPairs - 1;

            nCenter += 2;

            if (nCenter % 2 != 0)
                nCenter--;

            // CAL NOTE: Only x/(Fd/2)% of the trace is valid because other sections are "stack-up" value from IFFT which is not reliable.
            //                 i actually feel that only x/Fd% of the trace is valid...
            // Valid index is slightly bigger than 1/2 span u/o test which corresponds 1/2 x/(Fd) span (instead of 1/2 x/(Fd/2)Fd)
            int halfResolutionBandwidth = (int)System.Math.Floor(SpanSampleRateRatio * numFftDataPairs);
            if (halfResolutionBandwidth % 2 != 0)
            {
                halfResolutionBandwidth++;
            }
            // iStart can go negative when the ratio is near 1, because halfResolutionBandwidth
            // then approaches the pair count.
            int iStart = nCenter - halfResolutionBandwidth;

            int validNFFTDataPairs = (halfResolutionBandwidth + 1) * 2;
            // clamp - to make sure we don't go out of bounds (Since we got the calc_resl, we should be correct!)
            if (fftData.Length < iStart + validNFFTDataPairs)
            {
                // Clamps to the input length past the start; when that leaves nothing to copy, the
                // output stays as it was.
                validNFFTDataPairs = (fftData.Length - 1 - iStart);
                if (validNFFTDataPairs <= 0)
                {
                    return;
                }
            }
            fftData.CopyTo(m_fftDataInVolts, iStart, 0,
                        validNFFTDataPairs,
                        true);
        }

        public void ConvertToLog10(ArraySegmentEx<float> input,
                                   ArraySegmentEx<float> output)
        {
            // Each value becomes 10·log10(v) plus the offset. For example, v = 1e-3 gives -30 plus
            // the offset. Values at or below zero get the -999.9 sentinel.
            double sqToDbm = ActiveInput.GetVoltsSqToDbm();

            float[] inputSegment = input.InnerArray();
            float[] outputSegment = output.InnerArray();
            int destOffset = output.InnerLowerBound;
            // The loop walks the inner array from the input's lower bound and writes from the
            // output's lower bound, so the output must have room for input.Length values.
            for (int i = input.InnerLowerBound; i < input.InnerLowerBound + input.Length; ++i)
            {
                float inputVal = inputSegment[i];
                if (inputVal <= 0)
                {
                    outputSegment[destOffset++] = -999.9f;
                }
                else
                {
                    double inputD = (double)inputVal;
                    double outputD = 10 * System.Math.Log10(inputD) + sqToDbm;
                    outputSegment[destOffset++] = (float)outputD;
                }
            }
        }

        public void Log10ToMagSqr(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            double sqToDbm = ActiveInput.GetVoltsSqToDbm();

            float[] inputSegment = input.InnerArray();
            float[] outputSegment = output.InnerArray();
            int destOffset = output.InnerLowerBound;
            for (int i = input.InnerLowerBound; i < input.InnerLowerBound + input.Length; ++i)
            {
                float inputVal = inputSegment[i];
                // This inverts ConvertToLog10: 10^((x − offset)/10). Example: x = offset − 30
                // gives 1e-3.
                float outputMagSqr = (float)Math.Pow(10, (inputVal - sqToDbm) / 10);
                outputSegment[destOffset++] = outputMagSqr;
            }
        }
        /// <summary>
        /// This overload reads the input through its indexer from logical index 0, not through the
        /// inner array, but writes the same way as the float overload.
        /// </summary>
        public void Log10ToMagSqr(ArraySegmentEx<double> input, ArraySegmentEx<float> output)
        {
            double sqToDbm = ActiveInput.GetVoltsSqToDbm();

            float[] outputSegment = output.InnerArray();
            int destOffset = output.InnerLowerBound;
            for (int i = 0; i < input.Length; ++i)
            {
                float outputMagSqr = (float)Math.Pow(10, (input[i] - sqToDbm) / 10);
                outputSegment[destOffset++] = outputMagSqr;
            }
        }

        #endregion // convert to magnitude squared routines

        /// <summary>
        /// Allocation goes through the observer, which returns the segment it sized.
        /// </summary>
        protected ArraySegmentEx<T> AllocSegment<T>(ArraySegmentEx<T> segmentToAllocate, int maxLength)
        {
            return m_arrManObserver.AllocSegment<T>(segmentToAllocate, maxLength);
        }

        /// <summary>
        /// Links another parent observer in the same way the constructor links the first one.
        /// </summary>
        public void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            m_arrManObserver.AddParentArrayManagerObserver(parentArrManObserver);
        }
    }
}
