using System;

using Keysight.NativeMemory.Arrays;
using Agilent.SA;
using Agilent.SA.Utils;
using Agilent.SA.BackusDsp;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC
{
    //---------------------------------------

    // measurement science object
    // no instrument io!

    //---------------------------------------
    public class MagPhsDeltaFftConductor : DisposableBase
    {
        private DspVector m_dsp = null;
        /// <summary>
        /// The single-channel buffer is resized to this array's full length, so it has the same
        /// number of floats as this interleaved record.
        /// </summary>
        private SingleArray m_RawData = null; // interleaved I and Q, so 1/2 as many samples!
        private SingleArray m_RawSingleChannelData = null; //used for the I or the Q channel, so same size as half of m_RawData.
        private double m_RawDataInterval;
        private int m_WindowLengthInPoints;
        private int m_FftLengthInPoints;
        private WindowType m_WindowShape;
        private SingleArray m_IFftData = null;
        private SingleArray m_QFftData = null;
        private SingleArray m_calcData;
        private double m_ZeroPaddedDataLength;

        public SingleArray RawData
        {
            get
            {
                return m_RawData;
            }
            set
            {
                // PrepareResources must run before this setter, because it resizes
                // m_RawSingleChannelData and would fail on null.
                m_RawData = value;
                // The sizes must match: CopyRawToSingleChannelData asserts equal lengths and
                // writes one (value, 0) pair per source sample.
                m_RawSingleChannelData.Resize(m_RawData.Length);
            }
        }
        public double RawDataInterval { set { m_RawDataInterval = value; } }
        public int WindowLengthInPoints { set { m_WindowLengthInPoints = value; } }
        public int FftLengthInPoints { set { m_FftLengthInPoints = value; } }
        public WindowType WindowShape { set { m_WindowShape = value; } }
        public SingleArray IFftData
        {
            get { return m_IFftData; }
        }
        public SingleArray QFftData
        {
            get { return m_QFftData; }
        }

        public MagPhsDeltaFftConductor()
        {
        }

        // IDisposable override
        protected override void Dispose(bool disposing)
        {
            // dispose managed resources
            if (disposing)
            {
                if (m_dsp != null) m_dsp.Dispose();
            }
            m_dsp = null;
            // call base dispose
            base.Dispose(disposing);
        }

        public SingleArray Go()
        {
            ExecuteIFFT();
            ExecuteQFFT();
            return m_IFftData;
        }

        public void PrepareResources()
        {
            // These are placeholder sizes. Each buffer is resized to the real record length when
            // it is used.
            m_calcData = ArrayUtil.Allocate(m_calcData, 1);

            m_IFftData = ArrayUtil.Allocate(m_IFftData, 1);
            m_QFftData = ArrayUtil.Allocate(m_QFftData, 1);
            m_RawSingleChannelData = ArrayUtil.Allocate(m_RawSingleChannelData, 1);


        }




        public void ReleaseResources()
        {
            ArrayUtil.Release(ref m_RawSingleChannelData);
            ArrayUtil.Release(ref m_calcData);
            ArrayUtil.Release(ref m_IFftData);
            ArrayUtil.Release(ref m_QFftData);
            // The DSP vector is only cleared here and is kept for reuse. It is disposed only in
            // Dispose.
            if (m_dsp!=null) m_dsp.Clear();
        }

        /// <summary>
        /// Builds a complex record from one channel, leaving the imaginary part zero. For example,
        /// raw I0 Q0 I1 Q1 with index 1 gives Q0 0 Q1 0.
        /// </summary>
        private unsafe void CopyRawToSingleChannelData(int realSrcIndex)

        {
            AssertUtil.DebugAssert("MagPhsDeltaFftConductor.CopyRawToSingleChannelData", m_RawData.Length == m_RawSingleChannelData.Length,
                "RawData vs SingleChannelRawData array size mismatch");
            int realSrc = realSrcIndex;

            unsafe
            {
                float* realDstPtr = m_RawSingleChannelData.AsPointer();
                float* realSrcPtr = m_RawData.AsPointer();
                // The loop advances ix twice per pass: once after the real part is written and
                // once in the loop header.
                for (int ix = 0; ix < m_RawSingleChannelData.Length; ix++)
                {
                    realDstPtr[ix] = realSrcPtr[realSrc];
                    realSrc += 2;
                    ix++;
                    realDstPtr[ix] = 0.0f;
                }
            }
        }
        private void ExecuteIFFT()
        {
            CopyRawToSingleChannelData(0);
            ExecuteFFT(m_IFftData);
        }
        private void ExecuteQFFT()
        {
            // Offset 1 selects the Q samples.
            CopyRawToSingleChannelData(1);
            ExecuteFFT(m_QFftData);
        }

        private void ExecuteFFT(SingleArray fftData)
        {
            try
            {
                // The vector is created once and then reused for every later call, with new data
                // supplied by SetData.
                if (m_dsp == null) m_dsp = new DspVector(m_RawSingleChannelData);

                int count = m_RawSingleChannelData.Length;
                if (count == 0)
                {
                    // An empty record leaves fftData unchanged from its previous contents.
                    return;
                }

                // make private copy so we can modify as needed
                m_calcData.Resize(count);
                NativeArray.CopyTo(m_RawSingleChannelData, m_calcData, 0, 0, count, false);
                // The data is complex, so the point count is half the float count.
                m_dsp.SetData(m_calcData, true, count / 2);

                // do FFT
                m_dsp.Delta = 1.0;
                m_dsp.IsComplex = true;
                // The window covers only the captured points and is applied before any zero
                // padding.
                m_dsp.Inplace_Window2(m_WindowShape, WindowCorrType.Rms, count / 2);

                m_dsp.Points = count / 2;

                // if FFT and Window sizes are differnt, zero pad!
                if (m_WindowLengthInPoints != m_FftLengthInPoints)
                {
                    // Zeros are appended after the windowed data, which gives m_FftLengthInPoints
                    // complex points.
                    m_dsp.Inplace_ZeroPad2(m_FftLengthInPoints, ZeroPadType.ZeroPad_Append);
                }
                // MPD: This is the number of real points in the time record that goes in to the FFT. 
                // m_dsp.Points is the number of complex (I and Q pairs) points in the record.
                // m_zeroPaddedDataLength is used further down at the start of post-dsp MPD processing. 
                m_ZeroPaddedDataLength = m_dsp.Points * 2;
                // This is the complex point count used to choose the transform.
                int countZero = ConvertUtil.SafeConvertToInt32(m_ZeroPaddedDataLength / 2);
                int nExp = (int)Math.Ceiling(Math.Log(countZero, 2));
                // This is the smallest power of two that is at least countZero. For example, 1000
                // gives nExp 10 and nPts 1024.
                int nPts = (int)Math.Pow(2, nExp);

                // setup proper fft
                m_dsp.Delta = m_RawDataInterval;
                // do FFT directly on time data: there won't be any alias because this is already filtered in hardware and/or Matlab

                // MEXA-1332/OC-278, change MPD FFT from NFFT 128k Points, if trace data is in time domain short records will be zero padding to NFFT size
                if (countZero == nPts)
                {
                    // The radix-2 FFT is used only when the length is an exact power of two, such
                    // as 1024.
                    m_dsp.Inplace_FFT(DirectionType.Forward);
                }
                else
                {
                    // Other lengths, such as 1000, use the DFT, so the record is not padded
                    // further.
                    m_dsp.Inplace_DFT(DirectionType.Forward);
                }
                // Delta is restored to 1.0 after the transform.
                m_dsp.Delta = 1.0;


                // This moves the zero-frequency bin to the centre of the spectrum.
                m_dsp.Inplace_SwapHalves();

                // convert to trace data, limit to required points
                int fftTotalSize = m_dsp.Points * 2;
                fftData.Resize(fftTotalSize);
                // fftData holds interleaved (re, im) pairs, two floats per bin.
                NativeArray.CopyTo(m_dsp.NativeArrayFloat, fftData, 0, 0, fftTotalSize, false);
            }
            catch (Exception e)
            {
                // Any exception is reported through a debug assert and then passed on to the
                // caller.
                AssertUtil.DebugAssert("ExecuteFFT", false, "Exception Caught in MagPhsDeltaFftConductor", e.ToString());
                throw;
            }
        }
    }
}
