using System;
using System.Collections.Generic;
using Agilent.SA.Utils;
using Agilent.SA.BackusDsp;

using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;
using Keysight.NativeMemory;


namespace Agilent.SA.MAC.FFT
{
    /// <summary>
    /// Same pipeline as FftConductor, but the buffers are native SingleArray objects that are
    /// allocated in PrepareResources and released in ReleaseResources.
    /// </summary>
    public class NativeFftConductor : MacEngineBase
    {
        #region Member Variable

        private DspVector m_dsp = null;
        private bool m_disposed;
        #endregion
        #region IO Members

        /// <summary>
        /// Interleaved I/Q floats, so the point count is half the length.
        /// </summary>
        private SingleArray m_RawData;
        /// <summary>
        /// The raw data that will be transformed to the FFT results
        /// </summary>
        public SingleArray RawData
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

        private SingleArray m_WindowedData;
        private SingleArray m_FftData;

        /// <summary>
        /// The FFT result 
        /// </summary>
        public SingleArray FftData
        {
            get
            {
                return m_FftData;
            }
        }

        public SingleArray WindowedData
        {
            get
            {
                return m_WindowedData;
            }            
            
        }
        #endregion

        #region FFT Calculating Variable
        private SingleArray m_calcData;

        private WindowType m_lastWindowShape = WindowType.DSP_WindowKaiserBessel_P7_95dB;//For caching the ENBW
        private double m_ZeroPaddedDataLength;
        private int m_lastrawDataCount;
        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Sets caching on the static DspVector, so this affects every DspVector in the process.
        /// </summary>
        public NativeFftConductor()
            : base()
        {
            DspVector.IsCache = true;
        }

        protected override void Dispose(bool disposing)
        {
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
        public SingleArray Go()
        {
            ExecuteFFT();

            return m_FftData;
        }

        #endregion

        #region DataProcess

        public override void PrepareResources()
        {
            base.PrepareResources();

            // Starts each buffer at one element; ExecuteFFT resizes all three to the real lengths
            // on each call.
            m_FftData = ArrayUtil.Allocate(m_FftData, 1);
            m_WindowedData = ArrayUtil.Allocate(m_WindowedData, 1);
            m_calcData = ArrayUtil.Allocate(m_calcData, 1);
        }

        public override void ReleaseResources()
        {
            if (m_dsp != null)
            {
                m_dsp.Clear();
            }

            // Released arrays must not be used afterwards; Go() needs another PrepareResources
            // first.
            ArrayUtil.Release(ref m_FftData);
            ArrayUtil.Release(ref m_WindowedData);
            ArrayUtil.Release(ref m_calcData);

            base.ReleaseResources();
        }

        private void ExecuteFFT()
        {
            try
            {
                if (m_dsp == null)
                {
                    // Created once from the first RawData and reused; later calls feed it through
                    // SetData.
                    m_dsp = new DspVector(m_RawData);
                }

                int rawDataLength = m_RawData.Length;
                // Oversized or empty input returns before any buffer changes, so the previous
                // results stay in place.
                if (rawDataLength > 1048576)
                {
                    return;
                }

                if (rawDataLength == 0)
                {
                    return;
                }

                m_calcData.Resize(rawDataLength);
                // Copies into a private buffer so the in-place window, pad and FFT steps leave
                // RawData unchanged.
                NativeArray.CopyTo(m_RawData, m_calcData, 0, 0, rawDataLength, false);

                m_WindowedData.Resize(rawDataLength);

                
                //Window the time trace data and settings are same as the window design.
                m_dsp.SetData(m_calcData, true, rawDataLength / 2);
                // Delta is 1 while windowing so the window is not scaled by the sample interval.
                m_dsp.Delta = 1.0;
                m_dsp.IsComplex = true;
                m_dsp.Inplace_Window2(m_WindowShape, m_WindowCorrType, rawDataLength / 2);
                NativeArray.CopyTo(m_dsp.NativeArrayFloat, m_WindowedData, 0, 0, rawDataLength, false);

                //Calculate the ENBW of the window type
                if (m_lastWindowShape != m_WindowShape || m_lastrawDataCount != rawDataLength)
                {
                    // Recomputed only when the window shape or the length changes.
                    m_ENBW = DspVector.Misc_WindowEnbw(m_WindowShape, rawDataLength / 2);
                    m_lastWindowShape = m_WindowShape;
                    m_lastrawDataCount = rawDataLength;
                }

                //Zero pad the windowed data
                m_dsp.Points = m_WindowedData.Length / 2;

                if (m_WindowLengthInPoints != m_FftLengthInPoints)
                {
                    //Pad the zeros up to the FFT length
                    m_dsp.Inplace_ZeroPad2(m_FftLengthInPoints, m_ZeroPadType);
                }

                m_ZeroPaddedDataLength = m_dsp.Points * 2;

                m_WindowZeroPadRatio = (double)m_WindowedData.Length / m_ZeroPaddedDataLength;

                //Do the FFT transform
                int n = ConvertUtil.SafeConvertToInt32(m_ZeroPaddedDataLength / 2.0);
                // FFT only for power-of-two point counts; for example 1000 points fall back to the
                // DFT because the next power of two is 1024.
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
                // Swapping the halves centres the zero-frequency bin.
                m_dsp.Inplace_SwapHalves();

                int fftDataLength = m_dsp.Points * 2;
                m_FftData.Resize(fftDataLength);

                NativeArray.CopyTo(m_dsp.NativeArrayFloat, m_FftData, 0, 0, fftDataLength, false);
            }
            catch (Exception ex)
            {
                string rawData;

                // A released array has a zero handle, so it is reported as null.
                if (m_RawData == null || m_RawData.Handle == IntPtr.Zero)
                {
                    rawData = "rawData is null";
                }
                else
                {
                    rawData = "rawData.Length is : " + m_RawData.Length;
                }

                AssertUtil.DebugAssert("ExecuteFFT", false, "Exception Caught in FftConductor", rawData, ex);
            }

        }

        #endregion
    }
}
