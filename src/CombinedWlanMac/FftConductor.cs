/*
 * Turns an interleaved I/Q record into a complex spectrum. Callers set RawData, RawDataInterval,
 * WindowLengthInPoints, FftLengthInPoints and WindowShape, call PrepareResources so the working
 * segments get storage from the shared float array manager, then call Go. Go windows the samples,
 * zero-pads when the window and FFT lengths differ, runs an FFT or a DFT, swaps halves and copies
 * the result into FftData. ENBW, WindowZeroPadRatio and WindowedData are left as side results. One
 * DspVector is built on the first Go and reused until Dispose.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Utils;
using System;

namespace Agilent.SA.MAC.CombinedWlanMac
{
    public class FftConductor : DisposableBase
    {
        /// <summary>
        /// Built from the first RawData seen by Go; later calls only reload its contents through
        /// SetData.
        /// </summary>
        private DspVector m_dsp;
        private ArraySegmentEx<float> m_RawData;
        private double m_RawDataInterval;
        private int m_WindowLengthInPoints;
        private int m_FftLengthInPoints;
        private WindowType m_WindowShape;
        private double m_ENBW;
        private double m_WindowZeroPadRatio;
        /// <summary>
        /// Counted in floats, twice the I/Q pair count, after any zero padding.
        /// </summary>
        private double m_ZeroPaddedDataLength;
        private ArrayManager<float> _arrayManagerF;
        public ArraySegmentEx<float> RawData
        {
            get { return m_RawData; }
            set { m_RawData = value; }
        }

        public double RawDataInterval
        {
            set { m_RawDataInterval = value; }
        }

        public int WindowLengthInPoints
        {
            set { m_WindowLengthInPoints = value; }
        }

        public int FftLengthInPoints
        {
            set { m_FftLengthInPoints = value; }
        }

        public WindowType WindowShape
        {
            set { m_WindowShape = value; }
        }

        public double ENBW
        {
            get { return m_ENBW; }
        }

        public double WindowZeroPadRatio
        {
            get { return m_WindowZeroPadRatio; }
        }

        private ArraySegmentEx<float> m_WindowedData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_calcData = new ArraySegmentEx<float>();

        public ArraySegmentEx<float> FftData
        {
            get { return m_FftData; }
        }

        public ArraySegmentEx<float> WindowedData
        {
            get { return m_WindowedData; }
        }

        public FftConductor(ArrayManager<float> arrayMgr)
        {
            _arrayManagerF = arrayMgr;
        }

        protected override void Dispose(bool disposing)
        {
            // The DspVector is disposed only on explicit disposal, but the reference is dropped in
            // both cases.
            if (disposing && m_dsp != null)
            {
                m_dsp.Dispose();
            }
            m_dsp = null;
            base.Dispose(disposing);
        }


        public ArraySegmentEx<float> Go()
        {
            ExecuteFFT();
            return m_FftData;
        }

        /// <summary>
        /// Must run before Go: calcData gets room for 4 x MAX_FFT_POINTS floats, enough for the 2 x
        /// MAX_FFT_POINTS floats that ExecuteFFT sizes it to.
        /// </summary>
        public void PrepareResources()
        {
            // should not have to re-allocate these...
            _arrayManagerF.AllocSegment(m_calcData, Constants.MAX_FFT_POINTS*4);
            _arrayManagerF.AllocSegment(m_FftData, Constants.MAX_FFT_POINTS*2);
            _arrayManagerF.AllocSegment(m_WindowedData, Constants.MAX_FFT_POINTS*2);
        }


        /// <summary>
        /// Clears the DspVector's contents but keeps the instance; the segments from
        /// PrepareResources are not handed back to the manager here.
        /// </summary>
        public void ReleaseResources()
        {
            if (m_dsp != null)
            {
                m_dsp.Clear();
            }
        }

        private void ExecuteFFT()
        {
            try
            {
                if (m_dsp == null)
                {
                    m_dsp = new DspVector(m_RawData);
                }

                try
                {
                    // The work buffer is held at 65536 floats (32768 I/Q pairs) and zeroed, so
                    // every position past the copied raw data reads as zero.
                    if (m_calcData.Length != Constants.MAX_FFT_POINTS*2)
                    {
                        m_calcData.Resize(Constants.MAX_FFT_POINTS*2);
                    }
                    m_calcData.Clear();
                }
                catch (Exception e)
                {
                    AssertUtil.DebugAssert("ExecuteFFT", false, "Exception Caught in FftConductor", e.ToString());
                }
                // Length counts floats, so numRawDataPts/2 below is the number of I/Q pairs.
                int numRawDataPts = m_RawData.Length;
                m_RawData.CopyTo(m_calcData, 0, 0, numRawDataPts);

                if (m_WindowedData.Length != numRawDataPts)
                {
                    m_WindowedData.Resize(numRawDataPts);
                }

                // Window Data with Window Shape (I,Q), I and Q are interleaved.
                m_dsp.SetData(m_calcData, true, numRawDataPts/2);
                m_dsp.Delta = 1.0;
                m_dsp.IsComplex = true;
                // The window runs over pairs with no amplitude correction; the windowed copy keeps
                // the raw float count.
                m_dsp.Inplace_Window2(m_WindowShape, WindowCorrType.None, numRawDataPts/2);
                m_dsp.ArraySegmentFloat.CopyTo(m_WindowedData, 0, 0, numRawDataPts);


                // ENBW is computed from the pair count passed to the window.
                m_ENBW = DspVector.Misc_WindowEnbw(m_WindowShape, numRawDataPts/2);

                // The point count is set back to pairs so zero padding and the transform see only
                // the windowed samples, not the whole work buffer.
                m_dsp.Points = m_WindowedData.Length/2; // the points here should really be frame points... 1/2 the total data points

                if (m_WindowLengthInPoints != m_FftLengthInPoints)
                {
                    m_dsp.Inplace_ZeroPad2(m_FftLengthInPoints, ZeroPadType.Stuffing);
                }
                m_ZeroPaddedDataLength = m_dsp.Points*2.0;

                // Example: 1600 windowed floats padded to 1024 pairs (2048 floats) gives 0.78125.
                m_WindowZeroPadRatio = m_WindowedData.Length/m_ZeroPaddedDataLength;


                int rawPoints = (int)(m_ZeroPaddedDataLength/2.0);

                // Power-of-two test: 1024 pairs gives ceil(log2) = 10 and 2^10 = 1024, so the FFT
                // runs; 1000 pairs also rounds up to 1024, which differs, so the DFT runs.
                double numDFFTPoints3276 = Math.Ceiling(Math.Log(rawPoints,2));
                int numFFTPoints3276 = (int) Math.Pow(2.0, numDFFTPoints3276);

                // Delta carries the sample interval only for the transform and is reset to 1.0
                // right after it.
                m_dsp.Delta = m_RawDataInterval;
                if (rawPoints == numFFTPoints3276)
                {
                    m_dsp.Inplace_FFT(DirectionType.Forward);
                }
                else
                {
                    // If not a power of 2, then it is a DFT.
                    m_dsp.Inplace_DFT(DirectionType.Forward);
                }

                m_dsp.Delta = 1.0;
                // Swapping halves puts the zero-frequency bin in the middle of the output.
                m_dsp.Inplace_SwapHalves();

                // Output Volts results (I, Q interleaved)
                var resultLength = m_dsp.Points*2;
                if (m_FftData.Length != resultLength)
                {
                    m_FftData.Resize(resultLength);
                }
                // The result stays I/Q interleaved, two floats per bin.
                m_dsp.ArraySegmentFloat.CopyTo(m_FftData, 0, 0, resultLength);
            }
            catch (Exception e)
            {
                // A failure is only reported through a debug assert, so Go then returns FftData
                // holding whatever it held before.
                AssertUtil.DebugAssert("ExecuteFFT", false, "Exception Caught in FftConductor", e.ToString());
            }

        }

    }
}
