/*
 * Turns a per-bin LTE channel frequency response into a complex impulse response for an equalizing
 * filter. Execute checks that the caller-filled EqChFreqResponse holds NumberOfPoints interleaved
 * (re, im) bins, inverts each bin in place, and lays out an input frequency axis and response.
 * When the measured span is narrower than TargetSampleRate, the response is padded with its edge
 * values. Magnitude and phase are then interpolated linearly onto a FilterLength-point grid spaced
 * TargetSampleRate / FilterLength apart. They are rebuilt as complex values and inverse-FFT'd into
 * FilterImpulseResponse. OnAllocateArraySegments must supply segment storage before the first
 * Execute.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;

namespace Agilent.SA.MAC
{
    using System;

    public class LteFreqChResponseConverter : IDisposable
    {
        public const int NUM_OF_LTE_FFT_MAX_BINS = 2048;
        public const double LTE_BIN_BW = 15000;
        /// <summary>
        /// Uplink bins sit half a bin (7500 Hz) off DC, so SetupXIn shifts the uplink frequency
        /// axis by this amount; downlink uses no shift.
        /// </summary>
        public const double LTE_FFT_BIN_DC_OFFSET_UPLINK = LTE_BIN_BW / 2;
        public const int FELDSPAR_MAX_CHANNEL_FILTER_LENGTH = 256;
        /// <summary>
        /// 2048 bins plus the 256-point maximum filter length gives the 2304-point capacity
        /// requested for the X input segment.
        /// </summary>
        public const int MAX_LENGTH_OF_INPUT_VECTOR = NUM_OF_LTE_FFT_MAX_BINS + FELDSPAR_MAX_CHANNEL_FILTER_LENGTH;
        /// <summary>
        /// These wrappers own no data of their own; Execute rebinds them with SetData, and _vectorY
        /// and _vectorResult are each rebound to several buffers in turn.
        /// </summary>
        private DspVector _vectorX;
        private DspVector _vectorXNew;
        private DspVector _vectorY;
        private DspVector _vectorY2D;
        private DspVector _vectorResult;
        /// <summary>
        /// Y segments hold interleaved complex values (even index real, odd index imaginary);
        /// _eqResponseXIn holds one real frequency per point.
        /// </summary>
        private ArraySegmentEx<double> _eqResponseXIn;
        private ArraySegmentEx<double> _eqResponseY0In;
        private ArraySegmentEx<double> _eqResponseYIn;
        private ArraySegmentEx<double> _eqResponseYIn2D;
        private ArraySegmentEx<double> _eqResponseYInMag;
        private ArraySegmentEx<double> _eqResponseYInPhase;
        /// <summary>
        /// Outputs on the FilterLength grid: _eqResponseYOut is interleaved complex with 2 *
        /// FilterLength doubles, the others one double per grid point.
        /// </summary>
        private double[] _eqResponseXOut;
        private double[] _eqResponseYOut;
        private double[] _eqResponseYOutCos;
        private double[] _eqResponseYOutSin;
        private double[] _eqResponseYOutReal;
        private double[] _eqResponseYOutImag;
        private double[] _eqResponseYOutMag;
        private double[] _eqResponseYOutPhase;

        public LteFreqChResponseConverter(IArrayManagerObserverImpl arrManagerObserver)
        {
            _eqResponseXIn = new ArraySegmentEx<double>();
            _eqResponseY0In = new ArraySegmentEx<double>();
            _eqResponseYIn = new ArraySegmentEx<double>();
            _eqResponseYIn2D = new ArraySegmentEx<double>();
            _eqResponseYInMag = new ArraySegmentEx<double>();
            _eqResponseYInPhase = new ArraySegmentEx<double>();

            _vectorX = new DspVector();
            _vectorXNew = new DspVector();
            _vectorY2D = new DspVector();
            _vectorY = new DspVector();
            _vectorResult = new DspVector();

            // The arrays below are sized from FilterLength here, so it must stay at or below 256
            // afterwards; a larger value would make SetupXOut write past _eqResponseXOut.
            FilterLength = FELDSPAR_MAX_CHANNEL_FILTER_LENGTH;
            _eqResponseXOut = new double[FilterLength];
            _eqResponseYOut = new double[FilterLength * 2];
            _eqResponseYOutCos = new double[FilterLength];
            _eqResponseYOutSin = new double[FilterLength];
            _eqResponseYOutReal = new double[FilterLength];
            _eqResponseYOutImag = new double[FilterLength];
            _eqResponseYOutMag = new double[FilterLength];
            _eqResponseYOutPhase = new double[FilterLength];
        }

        public void OnAllocateArraySegments(IArrayManagerObserverImpl arrManagerObserver)
        {
            // Each Y segment is requested at 2 * (2048 + 256) = 4608 doubles, i.e. 2304
            // interleaved complex points, matching the X capacity.
            arrManagerObserver.AllocSegment(_eqResponseXIn, MAX_LENGTH_OF_INPUT_VECTOR);
            arrManagerObserver.AllocSegment(_eqResponseY0In, NUM_OF_LTE_FFT_MAX_BINS * 2 + FELDSPAR_MAX_CHANNEL_FILTER_LENGTH * 2);
            arrManagerObserver.AllocSegment(_eqResponseYIn, NUM_OF_LTE_FFT_MAX_BINS * 2 + FELDSPAR_MAX_CHANNEL_FILTER_LENGTH * 2);
            arrManagerObserver.AllocSegment(_eqResponseYIn2D, NUM_OF_LTE_FFT_MAX_BINS * 2 + FELDSPAR_MAX_CHANNEL_FILTER_LENGTH * 2);
            arrManagerObserver.AllocSegment(_eqResponseYInMag, NUM_OF_LTE_FFT_MAX_BINS * 2 + FELDSPAR_MAX_CHANNEL_FILTER_LENGTH * 2);
            arrManagerObserver.AllocSegment(_eqResponseYInPhase, NUM_OF_LTE_FFT_MAX_BINS * 2 + FELDSPAR_MAX_CHANNEL_FILTER_LENGTH * 2);
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up managed and unmanaged resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the DspVector wrappers are disposed when called from Dispose(); the fields are
            // nulled either way, so a second Dispose skips every call.
            if (disposing)
            {
                if (_vectorX != null)
                {
                    _vectorX.Dispose();
                }

                if (_vectorXNew != null)
                {
                    _vectorXNew.Dispose();
                }

                if (_vectorY != null)
                {
                    _vectorY.Dispose();
                }

                if (_vectorY2D != null)
                {
                    _vectorY2D.Dispose();
                }

                if (_vectorResult != null)
                {
                    _vectorResult.Dispose();
                }
            }

            _vectorX = null;
            _vectorXNew = null;
            _vectorY = null;
            _vectorY2D = null;
            _vectorResult = null;
        }

        #endregion

        #region Properties

        public double TargetSampleRate { get; set; }

        public bool IsMirror { get; set; }

        public Int32 NumberOfPoints { get; set; }

        public Agilent.SA.Types.EqualizerResponseLinkType Link { get; set; }

        public Int32 FilterLength { get; set; }

        /// <summary>
        /// Callers fill this segment with NumberOfPoints complex bins before Execute; Execute
        /// overwrites it with the reciprocal response, so it must be refilled before each run.
        /// </summary>
        public ArraySegmentEx<double> EqChFreqResponse
        {
            get { return _eqResponseY0In; }
        }

        /// <summary>
        /// Interleaved complex taps, centred on index FilterLength / 2 after Execute.
        /// </summary>
        public double[] FilterImpulseResponse
        {
            get { return _eqResponseYOut; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false without touching any buffer when validation fails; otherwise runs the
        /// whole pipeline and returns true.
        /// </summary>
        public bool Execute()
        {
            if (!IsEqualizerChFreqResponseValid())
            {
                return false;
            }
            // Replaces every bin H with 1/H, so the filter built below compensates the measured
            // channel.
            InvertVector(_eqResponseY0In);

            // calculate vector size
            int requiredVectorSize = SetupInputVectors();

            // X array
            _vectorX.SetData(_eqResponseXIn);
            _vectorX.IsComplex = false;

            // XNew array
            _vectorXNew.SetData(_eqResponseXOut);
            _vectorXNew.IsComplex = false;

            // 2d array
            _eqResponseYIn2D.Resize(requiredVectorSize);
            // Scratch buffer of one double per input point, handed to both interpolation calls
            // below.
            _vectorY2D.SetData(_eqResponseYIn2D);
            _vectorY2D.IsComplex = false;

            // Magnitude
            _eqResponseYInMag.Resize(requiredVectorSize * 2);
            // YIn is copied rather than converted in place so the phase pass below still starts
            // from the complex data.
            _eqResponseYIn.CopyTo(_eqResponseYInMag, 0);

            _vectorY.SetData(_eqResponseYInMag);
            _vectorY.IsComplex = true;
            _vectorY.Inplace_Magnitude();

            _vectorResult.SetData(_eqResponseYOutMag);
            _vectorResult.IsComplex = false;
            // Linear interpolation of the magnitude from the input axis _vectorX onto the filter
            // grid _vectorXNew, written into _eqResponseYOutMag.
            _vectorResult.Misc_Interpolate(_vectorXNew, _vectorX, _vectorY, _vectorY2D, InterpType.Linear);


            // Phase
            _eqResponseYInPhase.Resize(requiredVectorSize * 2);
            _eqResponseYIn.CopyTo(_eqResponseYInPhase, 0);

            _vectorY.SetData(_eqResponseYInPhase);
            _vectorY.IsComplex = true;
            // Magnitude and phase are interpolated separately instead of real and imaginary parts,
            // then recombined as mag*cos(phase) and mag*sin(phase).
            _vectorY.Inplace_Phase();

            _vectorResult.SetData(_eqResponseYOutPhase);
            _vectorResult.IsComplex = false;
            _vectorResult.Misc_Interpolate(_vectorXNew, _vectorX, _vectorY, _vectorY2D, InterpType.Linear);

            // Cosine
            _eqResponseYOutPhase.CopyTo(_eqResponseYOutCos, 0);

            _vectorResult.SetData(_eqResponseYOutCos);
            _vectorResult.IsComplex = false;
            _vectorResult.Inplace_Cosine();

            // Sine
            _eqResponseYOutPhase.CopyTo(_eqResponseYOutSin, 0);

            _vectorResult.SetData(_eqResponseYOutSin);
            _vectorResult.IsComplex = false;
            _vectorResult.Inplace_Sine();

            MultiplyVector(_eqResponseYOutCos, _eqResponseYOutMag, _eqResponseYOutReal);
            MultiplyVector(_eqResponseYOutSin, _eqResponseYOutMag, _eqResponseYOutImag);
            // Interleaves the real and imaginary parts into _eqResponseYOut, which then goes
            // through the inverse FFT in place.
            CombineRealDataToComplex(_eqResponseYOutReal, _eqResponseYOutImag, _eqResponseYOut);

            _vectorResult.SetData(_eqResponseYOut, true);

            // The grid runs from bin -FilterLength/2 upward, so the first swap moves DC to index 0
            // before the FFT and the second recentres the taps so the peak sits near index
            // FilterLength/2.
            _vectorResult.Inplace_SwapHalves();
            _vectorResult.Inplace_FFT(DirectionType.Inverse);
            _vectorResult.Inplace_SwapHalves();

            // normalize
            MultiplyVectorByScalar(_eqResponseYOut, 1.0 / FilterLength);

            // Conjugating the taps mirrors the filter's spectrum about DC.
            if (IsMirror)
            {
                Conjugate(_eqResponseYOut);

            }

            return true;
        }

        public double GetTimeShiftAdjustmentInSample()
        {
            // Integer division before widening: a 256-tap filter gives 128.0, the centre the
            // swapped impulse response is aligned to.
            return FilterLength / 2;
        }

        private int SetupInputVectors()
        {
            double lteXOffset =
                Link == Agilent.SA.Types.EqualizerResponseLinkType.Uplink ? LTE_FFT_BIN_DC_OFFSET_UPLINK : 0;
            int oneAdjustmentForDownlink = Link == Agilent.SA.Types.EqualizerResponseLinkType.Downlink ? 1 : 0;

            int numOfPoints;
            int requiredPoints;

            // When 15 kHz * (NumberOfPoints - 1) covers TargetSampleRate, the measured bins are
            // used as they are; otherwise the axis is widened to ceil((TargetSampleRate / 2) /
            // 15000) bins on each side.
            if (IsLteFFTBINWidthEnough())
            {
                // Downlink example, 1201 points: (1201 - 1) / 2 = 600, giving 1200 axis points
                // from -600 to 599 bins plus a final point at +600 added by SetupXIn.
                numOfPoints = (NumberOfPoints - oneAdjustmentForDownlink) / 2; // half - 1 for the downlink case
                requiredPoints = NumberOfPoints;
            }
            else
            {
                // Example: 1200 points at 30.72 MHz span 17.985 MHz, too narrow; 15.36e6 / 15000 =
                // 1024, so requiredPoints = 2048.
                double dRequiredNumOfBins = (TargetSampleRate / 2.0) / LTE_BIN_BW;
                numOfPoints = (int)Math.Ceiling(dRequiredNumOfBins);
                requiredPoints = numOfPoints * 2;
            }

            SetupXIn(numOfPoints, requiredPoints, lteXOffset);

            if (IsLteFFTBINWidthEnough())
            {
                SetupYIn();
            }
            else
            {
                // Pads the already inverted response out to requiredPoints, so the padding repeats
                // the inverted edge bins.
                SetupYInWithExtrapolation(NumberOfPoints, requiredPoints);
            }

            SetupXOut();

            return requiredPoints;
        }

        private void SetupXOut()
        {
            // Example: 30.72 MHz and 256 taps give 120 kHz spacing, a grid from -15.36 MHz to
            // +15.24 MHz.
            int nPoints = FilterLength / 2;
            double fftBinRBW = GetTargetFFTBinRBW();

            for (int i = -nPoints; i < nPoints; i++)
            {
                _eqResponseXOut[i + nPoints] = fftBinRBW * i;
            }
        }

        private void SetupXIn(Int32 requiredHalfNumOfBins, Int32 requiredPoints, double xInOffset)
        {
            _eqResponseXIn.Resize(requiredPoints);
    
            // real points
            for (int i = -requiredHalfNumOfBins; i < requiredHalfNumOfBins; i++)
            {
                // Fills indices 0 to 2 * requiredHalfNumOfBins - 1 with multiples of 15 kHz,
                // symmetric about DC apart from the uplink offset.
                _eqResponseXIn[i + requiredHalfNumOfBins] = LTE_BIN_BW * i + xInOffset;
            }

            // The last unreal point, with the LTE frequency resolution of 15000Hz.
            if (requiredPoints > requiredHalfNumOfBins * 2)
            {
                // Only reached when requiredPoints is odd, which adds one point at
                // +requiredHalfNumOfBins bins to close the axis.
                _eqResponseXIn[requiredPoints - 1] = LTE_BIN_BW * requiredHalfNumOfBins + xInOffset;
            }
        }

        private void SetupYIn()
        {
            _eqResponseY0In.CopyTo(_eqResponseYIn);
        }

        private void SetupYInWithExtrapolation(Int32 lteNumOfFFTBINs, Int32 requiredPoints)
        {
            _eqResponseYIn.Resize(requiredPoints * 2);
            // Despite their names, these hold the real and imaginary parts of the first and last
            // complex bins, repeated as flat padding on each side.
            double leftPoint_x = _eqResponseY0In[0];
            double leftPoint_y = _eqResponseY0In[1];
            double rightPoint_x = _eqResponseY0In[(lteNumOfFFTBINs * 2 - 1) - 1];
            double rightPoint_y = _eqResponseY0In[(lteNumOfFFTBINs * 2 - 1)];
            // Any odd padding point goes to the left: 2048 - 1201 = 847 gives 423 right and 424
            // left.
            int bufferRight = (requiredPoints - lteNumOfFFTBINs) / 2;
            int bufferLeft = (requiredPoints - lteNumOfFFTBINs) - bufferRight;

            for (int i = 0; i < bufferLeft; i++)
            {
                _eqResponseYIn[2 * i] = leftPoint_x;
                _eqResponseYIn[2 * i + 1] = leftPoint_y;
            }

            for (int i = 0; i < lteNumOfFFTBINs; i++)
            {
                _eqResponseYIn[2 * (bufferLeft + i)] = _eqResponseY0In[2 * i];
                _eqResponseYIn[2 * (bufferLeft + i) + 1] = _eqResponseY0In[2 * i + 1];
            }

            for (int i = 0; i < bufferRight; i++)
            {
                _eqResponseYIn[2 * (bufferLeft + lteNumOfFFTBINs + i)] = rightPoint_x;
                _eqResponseYIn[2 * (bufferLeft + lteNumOfFFTBINs + i) + 1] = rightPoint_y;
            }
        }

        private bool IsEqualizerChFreqResponseValid()
        {
            // The response must be non-empty and hold exactly NumberOfPoints complex bins, i.e.
            // twice as many doubles.
            if (NumberOfPoints <= 0)
            {
                return false;
            }

            if (EqChFreqResponse.Length == 0)
            {
                return false;
            }

            int numFreqResponseLinesToUse = EqChFreqResponse.Length/2;
            if (numFreqResponseLinesToUse != NumberOfPoints)
            {
                return false;
            }

            return true;
        }

        private double GetLteFFTBandWidth()
        {
            // Span between the first and last bin centres: 1200 bins give 15000 * 1199 = 17.985
            // MHz.
            return LTE_BIN_BW * (NumberOfPoints - 1);
        }

        private double GetTargetFFTBinRBW()
        {
            return TargetSampleRate / FilterLength;
        }

        private bool IsLteFFTBINWidthEnough()
        {
            double bandWidth = GetLteFFTBandWidth();
            // Equality counts as wide enough and selects the path without padding.
            if (bandWidth >= TargetSampleRate)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void InvertVector(ArraySegmentEx<double> vector)
        {
            int iNumPoints = vector.Length/2;
            for (int i = 0; i < iNumPoints; i++)
            {
                double real = vector[2*i];
                double imag = vector[2*i + 1];
                // A zero bin makes magSqr zero; double division does not throw, so that bin
                // becomes non-finite.
                double magSqr = real*real + imag*imag;
                vector[2*i]     = 1.0/magSqr *   vector[2 * i];
                vector[2*i + 1] = 1.0/magSqr * (-vector[2 * i + 1]);
            }
        }

        private void MultiplyVector(double[] vectorIn, double[] multiplier, double[] vectorOut)
        {
            // Processes only up to the shortest of the three arrays; extra elements of vectorOut
            // are left untouched.
            int length = Math.Min(Math.Min(vectorIn.Length, vectorOut.Length), multiplier.Length);

            for (int i = 0; i < length; i++)
            {
                vectorOut[i] = multiplier[i] * vectorIn[i];
            }

        }

        private void CombineRealDataToComplex(double[] sourceReal, double[] sourceImag, double[] dest)
        {
            int length = Math.Min(sourceReal.Length, sourceImag.Length);
            // dest holds interleaved pairs, so only dest.Length / 2 complex values can be written.
            length = Math.Min(dest.Length / 2, length);

            for (int i = 0; i < length; ++i)
            {
                dest[2 * i] = sourceReal[i];
                dest[2 * i + 1] = sourceImag[i];
            }
        }

        private void MultiplyVectorByScalar(double[] vector, double multiplier)
        {
            for (int i = 0; i < vector.Length; i++)
            {
                vector[i] = multiplier * vector[i];
            }
        }

        private void Conjugate(double[] vector)
        {
            int iNumPoints = vector.Length / 2;
            for (int i = 0; i < iNumPoints; ++i)
            {
                // Negates only the odd indices, the imaginary parts.
                vector[2 * i + 1] = -vector[2 * i + 1];
            }
        }
        #endregion
    }
}
