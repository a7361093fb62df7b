/*
 * Windows, zero-pads and Fourier-transforms one block of interleaved complex float samples through
 * a single reused DspVector. It publishes the windowed block, the half-swapped spectrum, the
 * window's ENBW and the ratio of windowed to padded length. Callers set the input and setting
 * properties, call PrepareResources, then call Go. Go runs ExecuteFFT and returns the same FftData
 * segment every time, so its contents change on the next call. Initialize, Setup and Execute all
 * throw, so Go is the only entry point. Failures inside the transform go to AssertUtil.DebugAssert
 * and are not rethrown.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.Utils;
using Agilent.SA.BackusDsp;

using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;


namespace Agilent.SA.MAC.FFT
{
    public class FftConductor : MacEngineBase
    {
        #region Member Variable

        /// <summary>
        /// DSP worker created from RawData on the first Go and reused after that; each run points
        /// it at m_calcData through SetData.
        /// </summary>
        private DspVector m_dsp = null;
        private bool m_disposed;
        #endregion
        #region IO Members

        /// <summary>
        /// Interleaved I/Q floats, so 2N floats hold N complex points; inputs longer than 1048576
        /// floats make Go skip the transform.
        /// </summary>
        private ArraySegmentEx<float> m_RawData;
        /// <summary>
        /// The raw data that will be transformed to the FFT results
        /// </summary>
        public ArraySegmentEx<float> RawData
        {
            get
            {
                return m_RawData;
            }
            set
            {
                m_RawData = value;
            }
        }

        private double m_RawDataInterval;
        /// <summary>
        /// The raw data sample interval
        /// </summary>
        public double RawDataInterval
        {
            set { m_RawDataInterval = value; }
        }

        /// <summary>
        /// Zero-padding happens only when this differs from FftLengthInPoints; the two setters are
        /// compared with each other, never with the raw data length.
        /// </summary>
        private int m_WindowLengthInPoints;
        /// <summary>
        /// The Samples Count not included the zero padding points
        /// </summary>
        public int WindowLengthInPoints
        {
            set { m_WindowLengthInPoints = value; }
        }

        private int m_FftLengthInPoints;
        /// <summary>
        /// The Samples Count contained the zero padding points
        /// </summary>
        public int FftLengthInPoints
        {
            set { m_FftLengthInPoints = value; }
        }

        private WindowType m_WindowShape;
        /// <summary>
        /// The window shape used to window the raw data to FFT.
        /// </summary>
        public WindowType WindowShape
        {
            set { m_WindowShape = value; }
        }

        private WindowCorrType m_WindowCorrType = WindowCorrType.DSP_WINDOW_NORMALIZED;
        /// <summary>
        /// The window correction type used when windowing the raw data
        /// </summary>
        public WindowCorrType WindowCorr
        {
            set { m_WindowCorrType = value; }
        }

        private ZeroPadType m_ZeroPadType = ZeroPadType.DSP_ZeroPadEnd;
        /// <summary>
        /// The zero pad type used when zero padding the data
        /// </summary>
        public ZeroPadType ZeroPadMode
        {
            set { m_ZeroPadType = value; }
        }

        /// <summary>
        /// Recomputed only when the window shape or the raw length differs from the previous run.
        /// </summary>
        private double m_ENBW;
        /// <summary>
        /// The equivalent noise bandwidth of the window type
        /// </summary>
        public double ENBW
        {
            get
            {
                return m_ENBW;
            }
        }

        /// <summary>
        /// Example: 2000 windowed floats padded to 4096 points (8192 floats) gives about 0.244.
        /// </summary>
        private double m_WindowZeroPadRatio;
        /// <summary>
        /// The ratio of used raw data points and total zero padded data points.
        /// </summary>
        public double WindowZeroPadRatio
        {
            get
            {
                return m_WindowZeroPadRatio;
            }
        }

        private ArraySegmentEx<float> m_WindowedData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftData = new ArraySegmentEx<float>();

        /// <summary>
        /// The FFT result 
        /// </summary>
        public ArraySegmentEx<float> FftData
        {
            get
            {
                return m_FftData;
            }
        }

        public ArraySegmentEx<float> WindowedData
        {
            get
            {
                return m_WindowedData;
            }            
            
        }
        #endregion

        #region FFT Calculating Variable
        /// <summary>
        /// Working copy of RawData; windowing, padding and the transform run in place on this
        /// buffer, not on the caller's segment.
        /// </summary>
        private ArraySegmentEx<float> m_calcData = new ArraySegmentEx<float>();

        /// <summary>
        /// Cache key for the ENBW. m_lastrawDataCount starts at 0 and empty input returns before
        /// the ENBW step, so the first real run always computes it, even when the shape matches
        /// this default.
        /// </summary>
        private WindowType m_lastWindowShape = WindowType.DSP_WindowKaiserBessel_P7_95dB;//For caching the ENBW
        private double m_ZeroPaddedDataLength;
        private int m_lastrawDataCount;
        #endregion

        #region Constructor and Destructor

        public FftConductor()
            : base()
        {
            // Static flag, so it affects every DspVector user, not just this instance.
            DspVector.IsCache = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless; the worker is disposed only on the explicit
            // path.
            if (m_disposed) { return; }
            if (disposing && m_dsp != null)
            {
                m_dsp.Dispose();
            }
            m_dsp = null;

            base.Dispose (disposing);

            m_disposed = true;
        }

        #endregion

        #region IMacEngineImplement interface impl
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // Allocated at 2097152 floats, but PrepareResources and ExecuteFFT resize it to
            // 1048576 before use.
            AllocSegment(m_calcData, 2097152);
            AllocSegment(m_FftData, 1048576);
            AllocSegment(m_WindowedData, 1048576);
        }


        public override void Initialize(IMac handler)
        {
            throw new NotSupportedException();
        }

        protected override void ConstructVariables()
        {

        }

        public override void Setup()
        {
            throw new NotSupportedException();
        }

        public override void Execute()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This function must be called after the PrepareResources
        /// </summary>
        /// <returns>The FFT result</returns>
        public ArraySegmentEx<float> Go()
        {
            // Any failure inside ExecuteFFT is swallowed, so the returned segment may still hold
            // the previous spectrum.
            ExecuteFFT();

            return m_FftData;
        }

        #endregion

        #region DataProcess

        public override void PrepareResources()
        {
            base.PrepareResources();

            // Sets the working buffer to 1048576 floats, the largest input ExecuteFFT accepts.
            if (m_calcData.Length != 1048576)
            {
                m_calcData.Resize(1048576);
            }
        }

        public override void ReleaseResources()
        {
            if (m_dsp != null)
            {
                // Only clears the worker's data and keeps the instance, so the next Go reuses it
                // without SetData needing a new object.
                m_dsp.Clear();
            }

            base.ReleaseResources();
        }

        private void ExecuteFFT()
        {
            try
            {
                if (m_dsp == null)
                {
                    m_dsp = new DspVector(m_RawData);
                }

                // Resize the calcData if the length is changed
                try
                {
                    if (m_calcData.Length != 1048576)
                    {
                        m_calcData.Resize(1048576);
                    }
                }
                catch (Exception ex)
                {
                    // A failed resize is only reported; the run carries on with whatever length
                    // the buffer has.
                    AssertUtil.DebugAssert("ExecuteFFT", false, "Exception Caught in FftConductor", ex.ToString());
                }

                int rawDataLength = m_RawData.Length;
                if (rawDataLength > 1048576)
                {
                    // Oversized input returns silently, leaving FftData, WindowedData and ENBW
                    // from the previous run.
                    return;
                }

                m_RawData.CopyTo(m_calcData, 0, 0, rawDataLength);

                // WindowedData is resized before the empty check, so an empty input leaves it
                // empty while FftData keeps the last spectrum.
                if (m_WindowedData.Length != rawDataLength)
                {
                    m_WindowedData.Resize(rawDataLength);
                }

                if (rawDataLength == 0)
                {
                    return;
                }

                //Window the time trace data and settings are same as the window design.
                m_dsp.SetData(m_calcData, true, rawDataLength / 2);
                // Delta stays 1.0 while windowing; RawDataInterval applies only during the
                // transform and is reset to 1.0 afterwards.
                m_dsp.Delta = 1.0;
                m_dsp.IsComplex = true;
                // Applied in place to rawDataLength / 2 complex points, using the same count that
                // SetData received.
                m_dsp.Inplace_Window2(m_WindowShape, m_WindowCorrType, rawDataLength / 2);


                m_dsp.ArraySegmentFloat.CopyTo(m_WindowedData, 0, 0, rawDataLength);


                //Calculate the ENBW of the window type
                if (m_lastWindowShape != m_WindowShape || m_lastrawDataCount != rawDataLength)
                {
                    m_ENBW = DspVector.Misc_WindowEnbw(m_WindowShape, rawDataLength / 2);
                    m_lastWindowShape = m_WindowShape;
                    m_lastrawDataCount = rawDataLength;
                }

                //Zero pad the windowed data
                m_dsp.Points = m_WindowedData.Length / 2;

                // Padding target is in complex points, so 4096 here yields 8192 floats.
                if (m_WindowLengthInPoints != m_FftLengthInPoints)
                {
                    //Pad the zeros up to the FFT length
                    m_dsp.Inplace_ZeroPad2(m_FftLengthInPoints, m_ZeroPadType);
                }

                // Length in floats after any padding; it is the denominator of WindowZeroPadRatio.
                m_ZeroPaddedDataLength = m_dsp.Points * 2;

                m_WindowZeroPadRatio = (double)m_WindowedData.Length / m_ZeroPaddedDataLength;

                //Do the FFT transform
                int n = ConvertUtil.SafeConvertToInt32(m_ZeroPaddedDataLength / 2.0);
                // Power-of-two test: n = 1024 gives e = 10 and m = 1024, so FFT runs; n = 1000
                // also gives m = 1024, so the slower DFT runs.
                int e = (int)Math.Ceiling(Math.Log(n, 2));
                int m = (int)Math.Pow(2, e);
                m_dsp.Delta = m_RawDataInterval;

                if (n == m)
                {
                    m_dsp.Inplace_FFT(DirectionType.DSP_DirForward);
                }
                else
                {
                    m_dsp.Inplace_DFT(DirectionType.DSP_DirForward);
                }

                //Need to swap the halves of the data                   
                m_dsp.Delta = 1.0;
                // The two halves of the transformed spectrum are exchanged before it is copied
                // out.
                m_dsp.Inplace_SwapHalves();

                // Output length follows the padded point count, not the raw length.
                int fftDataLength = m_dsp.Points * 2;
                if (m_FftData.Length != fftDataLength)
                {
                    m_FftData.Resize(fftDataLength);
                }

                m_dsp.ArraySegmentFloat.CopyTo(m_FftData, 0, 0, fftDataLength);
            }
            catch (Exception ex)
            {
                string rawData;

                // Builds the diagnostic text from the raw array; the exception itself is not
                // rethrown.
                float[] raw = m_RawData == null ? null : m_RawData.StdArray;

                if (raw == null)
                {
                    rawData = "rawData is null";
                }
                else
                {
                    rawData = "rawData.Length is : " + raw.Length;
                }

                AssertUtil.DebugAssert("ExecuteFFT", false, "Exception Caught in FftConductor", rawData, ex);
            }

        }

        #endregion
    }
}
