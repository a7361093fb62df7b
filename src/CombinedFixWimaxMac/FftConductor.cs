using Agilent.SA.BackusDsp;
using System;
using System.Diagnostics;
using Agilent.SA.SystemInternal;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC.CombinedFixWimaxMac
{
    /// <summary>
    /// FFT data processing
    /// </summary>
    public class FftConductor : DisposableBase
    {
        /// <summary>
        /// Created lazily on the first forward FFT; the inverse FFT reuses it and fails if no
        /// forward FFT has run.
        /// </summary>
        private DspVector m_dspVector = null;

        private double[] m_rawData = null;
        private double m_rawDataInterval;
        private int m_fftLengthInPoints;
        private int m_fftLengthInPointsMaximum;
        private WindowType m_windowShape;
        private int m_iFftLength;
        private int m_numberOfValidPoints;

        /// <summary>
        /// Real-number ratio, e.g. 1000 raw floats padded to 2048 give about 0.488.
        /// </summary>
        private double m_windowZeroPadRatio;     // the ratio between window original length to zero padded length.

        private double[] m_fftData = null;
        private double[] m_calcData = null;
        private double m_zeroPaddedDataLength;

        private double m_offsetFrequency;
        private double m_rbw;
        private double[] m_iFftData = null;

        /// <summary>
        /// RawData
        /// </summary>
        public double[] RawData
        {
            get { return m_rawData; }
            set { m_rawData = value; }
        }

        /// <summary>
        /// Raw data sample interval
        /// </summary>
        public double RawDataInterval
        {
            set { m_rawDataInterval = value; }
        }

        /// <summary>
        /// FFT length in points
        /// </summary>
        public int FftLengthInPoints
        {
            set { m_fftLengthInPoints = value; }
        }

        /// <summary>
        /// Offset frequency
        /// </summary>
        public double OffsetFrequency
        {
            set { m_offsetFrequency = value; }
        }

        /// <summary>
        /// RBW
        /// </summary>
        public double RBW
        {
            set { m_rbw = value; }
        }

        /// <summary>
        /// Maximum FFT length in points
        /// </summary>
        public int FftLengthInPointsMaximum
        {
            set { m_fftLengthInPointsMaximum = value; }
        }

        /// <summary>
        /// Window shape
        /// </summary>
        public WindowType WindowShape
        {
            set { m_windowShape = value; }
        }

        /// <summary>
        /// Inverse FFT length
        /// </summary>
        public int IFftLength
        {
            set { m_iFftLength = value; }
        }

        /// <summary>
        /// Number of valid points for the inverse FFT
        /// </summary>
        public int NumberOfValidPoints
        {
            set { m_numberOfValidPoints = value; }
        }

        /// <summary>
        /// Ratio between window original length and zero padded length
        /// </summary>
        public double WindowZeroPadRatio
        {
            get { return m_windowZeroPadRatio; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FftConductor() : base()
        {

        }


        /// <summary>
        /// Fast Fourier transform
        /// </summary>
        public double[] GoForward()
        {
            ExecuteFft();

            return m_fftData;
        }

        /// <summary>
        /// Inverse Fast Fourier transform
        /// </summary>
        public double[] GoInvers()
        {
            ExecuteIFft();

            return m_iFftData;
        }

        /// <summary>
        /// Allocate empty result arrays
        /// </summary>
        public void PrepareResources()
        {
            m_fftData = new double[0];
            m_iFftData = new double[0];
            m_calcData = new double[0];
        }

        /// <summary>
        /// Release result arrays and clear the DSP vector
        /// </summary>
        public void ReleaseResources()
        {
            m_fftData = null;
            m_iFftData = null;
            m_rawData = null;
            m_calcData = null;
            // Clear DSPVector
            if (m_dspVector != null)
            {
                m_dspVector.Clear();
            }
        }

        private void ExecuteFft()
        {
            try
            {
                if (m_dspVector == null)
                    m_dspVector = new DspVector(typeof(double));
                // There are buffer overrun issues with the DspVector.  We will add acrue 
                // validation here...  All data we work with is composed of doubles and 
                // defaults to 0d.  We will pro-active allocate the maximum size of the necessary
                // buffers and clear them.  Then, we will copy what ever is needed into the buffer.
                // This does not add any real value however it will help to minimize headaches later
                // (like when we open a file save from one platform and open it on another)
                int actualNumberOfPoints;
                try
                {
                    // A requested length above the maximum raises the maximum to 2^20 points, so
                    // the work buffer grows to 2^21 doubles.
                    if (m_fftLengthInPoints > m_fftLengthInPointsMaximum)
                    {
                        // This will really help with the fix I found about not setting the max points.
                        m_fftLengthInPointsMaximum = 1048576;       // 2^20
                    }

                    // Twice the point count because each complex point takes a real and an
                    // imaginary double.
                    Utilities.AllocateArray<double>(ref m_calcData, m_fftLengthInPointsMaximum * 2);       // the length needs to be twice the FFT length. Real and Imaginary.            
                }
                catch (Exception e)
                {
                    // The failure is logged and execution goes on, so the copy below can then
                    // throw, which the outer handler logs.
                    MessageLogger.Instance.Publish("Cgsm FftConductor.ExecuteFFT ", EventLogEntryType.Error, e.Message.ToString());
                }

                // Operating on IQ data rather than a complex data set.  Therefore
                // data arrangement will be I then  Q then I then Q.. etc... so we
                // divide by 2 to get complex numbers.
                actualNumberOfPoints = m_rawData.Length;
                // Copy the actual data over to large buffer  (this may not be the fix to a bigger problem which we have not seen)
                Array.Copy(m_rawData, 0, m_calcData, 0, actualNumberOfPoints);
                // Make sure next operation execute with valid number of points only
                m_dspVector.SetData(m_calcData, isComplex: true, points: actualNumberOfPoints / 2);
                // Raw data is interleaved I/Q, so the point count is half the array length.
                m_dspVector.IsComplex = true;
                // use inplace_window function to smooth the data at begining and end of the data set.
                int type = (int)WindowCorrType.WCT_Real;        // This yeilds precise results.
                // The Tukey window with 0.25 tapers only the ends, so samples near the center keep
                // full weight.
                m_dspVector.Inplace_WindowTukey(0.25, (WindowCorrType)type);

                // Making actual number of times inplace_window is operating.
                m_dspVector.Points = actualNumberOfPoints / 2;

                int zeroPadType = (int)(ZeroPadType.ZP_COMPLEX | ZeroPadType.ZP_PRESERVE_DIM);   // as long as specified as complex data, The implementation type will not matter in this case.(FFT or DFT)

                //zero pad
                if (actualNumberOfPoints != m_fftLengthInPoints * 2)
                {
                    // Padding is skipped only when the raw data already holds exactly the
                    // requested number of complex points.
                    m_dspVector.Inplace_ZeroPad2(m_fftLengthInPoints, (ZeroPadType)zeroPadType);
                }

                // ZeroPading increase the Data points. 
                m_zeroPaddedDataLength = m_dspVector.Points * 2;

                //Figure out the window zero pad ratio.
                m_windowZeroPadRatio = actualNumberOfPoints / m_zeroPaddedDataLength;

                // Get the count of the number of complex numbers.
                int arrayLength = (int)(m_zeroPaddedDataLength / 2);

                //Figure out how to call (FFT or DFT)
                int logResult = (int)System.Math.Ceiling(System.Math.Log(arrayLength, 2.0f));

                // Power of two uses the FFT; other lengths fall back to the DFT, e.g. 1000 points
                // gives 1024 so 1000 takes the DFT.
                int nextResult = (int)System.Math.Pow(2, logResult);

                if (arrayLength == nextResult)
                    m_dspVector.Inplace_FFT(DirectionType.Forward);
                else
                    m_dspVector.Inplace_DFT(DirectionType.Forward);

                // Swapping halves puts zero frequency in the middle, which the span trimming in
                // ResultsConductor relies on.
                m_dspVector.Inplace_SwapHalves();
                int resultPoints = m_dspVector.Points * 2;

                // Make sure we have our outputs the correct size always.
                Utilities.AllocateArray<double>(ref m_fftData, resultPoints);
                System.Array.Copy(m_dspVector.Data, 0, m_fftData, 0, resultPoints);

            }
            catch (Exception e)
            {
                // Any error is logged and the previous result array is returned unchanged.
                MessageLogger.Instance.Publish("Cwlan FftConductor.ExecuteFFT ", EventLogEntryType.Error, e.Message.ToString());
            }

        }

        private void ExecuteIFft()
        {
            try
            {
                // These are complex numbers with a real part and an imaginary part.
                m_dspVector.SetData(RawData, isComplex: true, points: m_numberOfValidPoints / 2);

                // if there's ever an odd number of points, add one
                if (m_numberOfValidPoints % 2 != 0)
                    m_numberOfValidPoints++;

                // An odd count of valid doubles is rounded up so it divides into whole complex
                // points, e.g. 1001 becomes 1001 doubles made into 501 points.
                m_dspVector.Points = m_numberOfValidPoints / 2;

                int zeroPadType = (int)(ZeroPadType.ZP_COMPLEX | ZeroPadType.ZP_PRESERVE_DIM);   // as long as specified as complex data, The implementation type will not matter in this case.(FFT or DFT)

                //zero pad
                m_dspVector.Inplace_ZeroPad2(m_iFftLength, (ZeroPadType)zeroPadType);

                // The inverse always uses the FFT, so IFftLength should be a power of two.
                m_dspVector.Inplace_FFT(DirectionType.Inverse);
                int resultPoints = m_dspVector.Points * 2;

                // Make sure we have our outputs the correct size always.
                Utilities.AllocateArray<double>(ref m_iFftData, resultPoints);
                Array.Copy(m_dspVector.Data, 0, m_iFftData, 0, resultPoints);

            }
            catch (Exception e)
            {
                MessageLogger.Instance.Publish("Cgsm FftConductor.ExecuteIFft ", EventLogEntryType.Error, e.Message.ToString());
            }

        }

        #region Clean-up

        /// <summary>
        /// Dispose for force cleanness
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_dspVector != null)
                    m_dspVector.Dispose();
            }

            // Cleared whether or not disposing, so a later forward FFT would create a new vector.
            m_dspVector = null;

            base.Dispose(disposing);
        }

        #endregion
    }
}
