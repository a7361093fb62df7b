using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using System;
using System.Diagnostics;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    public class OrfsFftConductor : ArrayManagementBase
    {
        #region Class level Declarations
        private const int RawDataMultipleOfRealPrts = 2;
        private const int FftMultipleOfRealPrts = 2;
        private const int DataLengthByTwo = 2;
        private const double Base = 2.0;

        /// <summary>
        /// FFT Object that performs FFT on the Time domain data
        /// </summary>
        private DspVector m_dspVector;

        /// <summary>
        /// Raw time domain data that will be passed to FFT.
        /// </summary>
        private ArraySegmentEx<float> m_rawData = null;

        /// <summary>
        /// FFT length in points.
        /// </summary>
        private int m_fftLengthInPoints;

        private readonly int MAX_FFT_POINTS;
        private double m_alphaForTukeyWindow;
        private WindowType m_windowShape;
        private int m_iFftLength;
        private int m_numberOfValidPoints;
        private double m_windowZeroPadRatio;
        #endregion

        #region ArraySegments Used in Class
        /// <summary>
        /// Calculation data
        /// </summary>
        private ArraySegmentEx<float> m_calcData = null;

        /// <summary>
        /// The Frequency domain data
        /// </summary>
        private ArraySegmentEx<float> m_fftData = null;

        double m_zeroPaddedDataLength;

        private ArraySegmentEx<float> m_iFftData = null;
        #endregion Array Segements Used in Class

        #region Public Properties
        /// <summary>
        /// Raw data where FFT needs to be executed.
        /// </summary>
        public ArraySegmentEx<float> RawData
        {
            get { return m_rawData; }
            set { m_rawData = value; }
        }

        /// <summary>
        ///  FFT length in points.
        /// </summary>
        public int FftLengthInPoints
        {
            set 
            { 
                m_fftLengthInPoints = value; 
            }
        }

        /// <summary>
        /// Alpha value for Tukey window.
        /// </summary>
        public double AlphaForTukeyWindow
        {
            set
            {
                m_alphaForTukeyWindow = value;
            }
        }

        /// <summary>
        /// Sets the Shape of Window to be applied to data before FFT
        /// </summary>
        public WindowType WindowShape
        {
            set 
            { 
                m_windowShape = value; 
            }           
        }
        /// <summary>
        /// Length of the IFft
        /// </summary>
        public int IFftLength
        {
            set
            {
                m_iFftLength = value;
            }
        }

        public int NumberOfValidPoints
        {
            set
            {
                m_numberOfValidPoints = value;
            }
        }

        /// <summary>
        /// ratio between window and zero padded data length calculated inside.
        /// </summary>
        public double WindowZeroPadRatio
        {
            get
            {
                return m_windowZeroPadRatio;
            }
        }
        #endregion Properties

        

        #region Public Methods

        public OrfsFftConductor(int max_fft_points)
        {
            MAX_FFT_POINTS = max_fft_points;

            // Allocate arrays
            m_calcData = new ArraySegmentEx<float>();   
            m_fftData = new ArraySegmentEx<float>();   
            m_iFftData = new ArraySegmentEx<float>();
        }

        /// <summary>
        /// Called by ArrayManagementBase, these array segments are private member variables of this instance.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="args">EventArgs Class</param>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // Call base method
            base.OnAllocateArraySegments(sender, args);

            // Each buffer holds interleaved real and imaginary parts, so the float capacity is
            // twice the maximum complex point count.
            AllocSegment(m_calcData, MAX_FFT_POINTS * RawDataMultipleOfRealPrts);
            AllocSegment(m_fftData, MAX_FFT_POINTS * FftMultipleOfRealPrts);
            AllocSegment(m_iFftData, MAX_FFT_POINTS * FftMultipleOfRealPrts);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_dspVector != null)
                {
                    m_dspVector.Dispose();
                }
            }

            m_dspVector = null;

            // Base disposal releases the array segments, so it has to come after the DSP vector
            // that wraps m_calcData is released.
            base.Dispose(disposing);    // must be LAST in this method
        }

        /// <summary>
        /// Executes forward FFT on the raw data.
        /// </summary>
        /// <returns>The frequency domain data.</returns>
        public ArraySegmentEx<float> GoForward()
        {
            ExecuteFft();
            return m_fftData;
        }

        /// <summary>
        /// Executes inverse FFT on the raw data.
        /// </summary>
        /// <returns>Inverse FFT</returns>
        public ArraySegmentEx<float> GoInvers()
        {
            ExecuteIFft();
            return m_iFftData;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Prepare Resources
        /// </summary>
        public void PrepareResources()
        {
            // Restores the full calculation buffer after ReleaseResources shrinks it to zero; this
            // must run before the next forward FFT.
            m_calcData.Resize(MAX_FFT_POINTS * RawDataMultipleOfRealPrts);
        }

        /// <summary>
        /// Release all the resources
        /// </summary>
        public void ReleaseResources()
        {
            m_fftData.Resize(0);
            m_iFftData.Resize(0);
            m_calcData.Resize(0);

            if (m_dspVector != null)
            {
                m_dspVector.Clear();
            }
        }

        /// <summary>
        /// Perform FFT using BackusDsp library
        /// </summary>
        private void ExecuteFft()
        {
            // Failures are logged and swallowed, so on error GoForward returns whatever m_fftData
            // held previously.
            try
            {
                // Create the DSP
                if (m_dspVector == null)
                    m_dspVector = new DspVector(m_calcData);

                // Limit the FFT length to the maximum number of points
                if (m_fftLengthInPoints > MAX_FFT_POINTS)
                    m_fftLengthInPoints = MAX_FFT_POINTS;

                // RAW data length
                int rawDataLength = m_rawData.Length;

                // Copy data to buffer
                m_rawData.CopyTo(m_calcData, 0, 0, rawDataLength);

                // Copy data to dsp vector
                m_dspVector.SetData(m_calcData, true, rawDataLength / RawDataMultipleOfRealPrts);

                // Data is in IQ format
                m_dspVector.IsComplex = true;

                // The Tukey window is applied before zero padding, so only the real samples are
                // tapered and the padding stays zero.
                _WindowCorrType windowCorr = _WindowCorrType.windowCorrCoherentGain |
                                             _WindowCorrType.windowCorrEquivalentNoiseBW;


                m_dspVector.Inplace_WindowTukey(m_alphaForTukeyWindow, (WindowCorrType)windowCorr);
               
                // Setting the points to actual number of samples that we got (we will pad them to nice shape later)
                m_dspVector.Points = rawDataLength / RawDataMultipleOfRealPrts;

                // ZeroPad
                _ZeroPadType zeroPad =  _ZeroPadType.noCorrection |
                                        _ZeroPadType.ifov2;
                // Padding runs only when the raw length differs from the requested FFT length; the
                // requested length is already clamped to MAX_FFT_POINTS above.
                if (rawDataLength != m_fftLengthInPoints * RawDataMultipleOfRealPrts)
                    m_dspVector.Inplace_ZeroPad2(m_fftLengthInPoints, (ZeroPadType)zeroPad);

                // ZeroPadLenght
                m_zeroPaddedDataLength = m_dspVector.Points * (double)RawDataMultipleOfRealPrts;

                // This is the fraction of the transform that carries data. For example, 600 raw
                // floats padded to 1024 floats gives 0.5859.
                m_windowZeroPadRatio = rawDataLength / m_zeroPaddedDataLength;

                // Number of complex points
                int total = (int)(m_zeroPaddedDataLength / DataLengthByTwo);

                // Compute bits to represent length
                // FFT requires the length to be a power of 2
                int bitsToRepresentLength = (int)Math.Ceiling(Math.Log(total, Base));

                // Return the 2^bits
                int nextPowerOfTwo = (int)Math.Pow(Base, bitsToRepresentLength);

                // With 1024 complex points, log2 is exactly 10 and the fast FFT path runs; with
                // 600 points, 600 is not 1024, so the slower DFT runs instead.
                if (total == nextPowerOfTwo)
                {
                    // Length is a power of two: use FFT
                    m_dspVector.Inplace_FFT(DirectionType.dirForward);
                }
                else
                {
                    // Otherwise use DFT
                    m_dspVector.Inplace_DFT(DirectionType.dirForward);
                }

                // Swapping the halves moves DC to the centre of the output, so bin 0 is the most
                // negative frequency.
                m_dspVector.Inplace_SwapHalves();

                // The output length is taken from the vector after padding, counted as interleaved
                // floats.
                int size = m_dspVector.Points * 2;

                m_dspVector.ArraySegmentFloat.CopyTo(m_fftData, 0, 0, size, true);
            }
            catch (Exception eObj)
            {
                Agilent.SA.SystemInternal.MessageLogger.Instance.Publish(
                            "OrfsFftConductor.ExecuteFFT ",
                            EventLogEntryType.Error,
                            eObj.Message.ToString());
            }
        }
        
        /// <summary>
        /// Perform IFFT using BackusDsp library to get OOB Image
        /// </summary>
        private void ExecuteIFft()
        {
            // This method reuses m_dspVector created by ExecuteFft, so GoForward must have run at
            // least once before GoInvers.
            try
            {
                // Copy data to DSP
                m_dspVector.SetData(RawData, true, m_numberOfValidPoints / 2);

                // Force the number of valid points to be even.
                if (m_numberOfValidPoints % 2 != 0)
                {
                    // The point count is rounded up to even after SetData has already used the
                    // unrounded value halved by integer division; only Points below sees the
                    // adjusted count.
                    m_numberOfValidPoints++;
                }

                m_dspVector.Points = m_numberOfValidPoints / 2;

                // ZeroPad
                _ZeroPadType zeroPad = _ZeroPadType.noCorrection |
                                        _ZeroPadType.ifov2;
                // The inverse transform always uses the radix-2 FFT, so m_iFftLength is expected
                // to be a power of two.
                m_dspVector.Inplace_ZeroPad2(m_iFftLength, (ZeroPadType)zeroPad);

                // Calculating  IFFT
                m_dspVector.Inplace_FFT(DirectionType.dirInverse);

                int outSize = m_dspVector.Points * 2;

                m_dspVector.ArraySegmentFloat.CopyTo(m_iFftData, 0, 0, outSize, true);
            }
            catch (Exception eObj)
            {
                Agilent.SA.SystemInternal.MessageLogger.Instance.Publish(
                            "OrfsFftConductor.ExecuteIFft ",
                            EventLogEntryType.Error,
                            eObj.Message.ToString());
            }
        }
        
        #endregion
    }
}
