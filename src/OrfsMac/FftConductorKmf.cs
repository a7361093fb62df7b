using System;
using Agilent.SA.BackusDsp;
using Shared.SA;
using Shared.SA.KArray;

namespace Agilent.SA.MAC.OrfsMac
{
    /// <summary>
    /// Runs the forward chain (copy, Tukey window, zero-pad, FFT or DFT, swap halves) and the
    /// inverse chain on interleaved I/Q float arrays, where one complex point takes two floats.
    /// </summary>
    public class FftConductorKmf : IDisposable
    {
        const int IQFactor = 2;

        private KDspVector _dspVector = null;
        private KArrayFloat FftData { get; set; }
        private KArrayFloat CalcData { get; set; }
        private KArrayFloat IFftData { get; set; }
        public KArrayFloat RawData { get; set; }
        public int FftLengthInPoints { get; set; }
        public double AlphaForTukeyWindow { get; set; }
        public WindowType WindowShape { get; set; }
        public int IFftLength { get; set; }
        public int NumberOfValidPoints { get; set; }
        public double WindowZeroPadRatio { get; private set; }

        private readonly int _maxFftPoints;
        private double _zeroPaddedDataLength;
        private readonly KDspVectorFactory _dspVectorFactory;
        global::Shared.SA.KArray.KArrayFactory _arrayFactory;

        public FftConductorKmf(global::Shared.SA.KArray.KArrayFactory arrayFactory, KDspVectorFactory dspVectorFactory, int maxFftPoints)
        {
            _arrayFactory = arrayFactory;
            // Sized for the largest FFT as interleaved I/Q, so 4096 points need 8192 floats.
            CalcData = arrayFactory.AllocFloatArray(maxFftPoints * IQFactor);
            _dspVectorFactory = dspVectorFactory;
            _maxFftPoints = maxFftPoints;
        }

        #region IDisposable impl
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_dspVector != null)
                {
                    _dspVector.Dispose();
                }
            }
            // Cleared on both paths, so the next transform creates a new vector from the factory.
            _dspVector = null;
        }
        #endregion

        /// <summary>
        /// Just Do It! I just need the result.
        /// </summary>
        public KArrayFloat GoForward()
        {
            ExecuteFft();
            return FftData;
        }

        public KArrayFloat GoInvers()
        {
            ExecuteIFft();
            return IFftData;
        }

        public void PrepareResources()
        {
            // Restores the full capacity that ReleaseResources shrinks to zero; ExecuteFft copies
            // only Min(RawData.Count, CalcData.Count) floats, so a run without this copies
            // nothing.
            CalcData.Resize(_maxFftPoints * IQFactor);
        }

        public void ReleaseResources()
        {
            // Each array may still be null here if no transform has run yet.
            if (null != FftData) FftData.Resize(0);
            if (null != IFftData) IFftData.Resize(0);
            if (null != CalcData) CalcData.Resize(0);
            if (null != _dspVector) _dspVector.Clear();
        }

        #region Clear Block

        public void ClearTrace()
        {
            if (null != _dspVector) _dspVector.Clear();
        }

        #endregion

        #region Fft

        /// <summary>
        /// Perform ZeorPad, Window, FFT, SwapHalves
        /// </summary>
        private void ExecuteFft()
        {
            try
            {
                // The vector is created lazily and then reused across calls until Dispose.
                if (null == _dspVector)
                {
                    _dspVector = _dspVectorFactory.Create();
                }

                // Caps the requested length so the padded output never exceeds the maximum the
                // arrays were sized for.
                if (FftLengthInPoints > _maxFftPoints) FftLengthInPoints = _maxFftPoints;
                // RawData.Count param equals the capture points count
                int rawDataCount = Math.Min(RawData.Count, CalcData.Count);

                // Copies no more than CalcData holds, so a capture longer than the maximum FFT is
                // cut off rather than overflowing.
                var rawDataCopyAmount = Math.Min(RawData.Count, CalcData.Count);
                RawData.CopyTo(0, CalcData, 0, rawDataCopyAmount);

                // Point counts are complex pairs, so the float count is halved: 2000 floats give
                // 1000 points.
                _dspVector.SetData(CalcData, true, rawDataCount / 2);    
                _dspVector.IsComplex = true;     //must be set true so that the dsp.points set can be done, points=points/2

                const int resultinplace = 34;
                _dspVector.Inplace_WindowTukey(AlphaForTukeyWindow, (WindowCorrType)resultinplace);

                // Sets the point count again after windowing, to the copied length in complex
                // points.
                _dspVector.Points = rawDataCount / 2;

                // Zero-padding runs only when the capture differs from the requested length; a
                // capture of exactly FftLengthInPoints pairs is used as is.
                if (rawDataCount != FftLengthInPoints * 2)
                {
                    // Note: MSPectra ZeropadType valid for copying & total up the whole length
                    var resultZeroPad2 = 258;
                    _dspVector.Inplace_ZeroPad2(FftLengthInPoints, (ZeroPadType)resultZeroPad2);
                }

                _zeroPaddedDataLength = _dspVector.Points * 2;

                // Fraction of the transformed length that holds real samples, for example 1000
                // floats padded to 2048 gives about 0.488.
                WindowZeroPadRatio = rawDataCount / _zeroPaddedDataLength;
                var zeroPaddedDataComplexLength = (int)(_zeroPaddedDataLength / 2);
                // Tests for a power of two: 1000 points round up to 1024 and differ, so the DFT
                // branch runs; 1024 points match, so the FFT runs.
                var log = (int)(Math.Ceiling(Math.Log(zeroPaddedDataComplexLength, 2)));
                int nFFTSize = (int)Math.Pow(2, log);
                if (zeroPaddedDataComplexLength == nFFTSize)
                {
                    _dspVector.Inplace_FFT(DirectionType.DirFwd);
                }
                else
                {
                    // When Log2 operation for the size of FFT is not 0
                    // you just need to swithc to DFT. This is achieved in the engine level. Although the 
                    // engine implied that the loss of accuracy is expected. 

                    // The alternative solution is to use
                    // Autodata MaxFftLength would always a power of 2, so we apply FFT here
                    // after we performed Zeropad.

                    // We implies here that 1 complex data is actully composed of (I,Q) which is 2 actual data. 

                    // Consequently, when we interpolate to insert 1 complex data, there would supposed to 
                    // be 2 actual Real data inserted.  
                    _dspVector.Inplace_DFT(DirectionType.DirFwd);
                }
                // Moves the zero-frequency bin from the start to the middle of the trace.
                _dspVector.Inplace_SwapHalves();

                var fftLength = _dspVector.Points * 2;

                if (null == FftData)
                {
                    // The output array is allocated on first use and only resized after that.
                    FftData = _arrayFactory.AllocFloatArray(fftLength);
                }
                FftData.Resize(fftLength);

                // Any exception is swallowed, so on failure the caller gets FftData from the last
                // good run, or null before the first one.
                _dspVector.FloatData.CopyTo(0, FftData, 0, fftLength);
            }
            catch (Exception)
            {
                // exception handler
            }
        }

        private void ExecuteIFft()
        {
            try
            {
                if (null == _dspVector)
                {
                    _dspVector = _dspVectorFactory.Create();
                }

                // Takes NumberOfValidPoints as a float count and rounds an odd count up to a whole
                // pair before halving: 7 becomes 8, giving 4 points.
                _dspVector.SetData(RawData, true, NumberOfValidPoints / 2);

                if (NumberOfValidPoints % 2 != 0)
                    NumberOfValidPoints++;

                _dspVector.Points = NumberOfValidPoints / 2;

                // truncate signal here
                var resultZeroPad2 = 258;
                // Pads or truncates to IFftLength complex points before the reverse transform.
                _dspVector.Inplace_ZeroPad2(IFftLength, (ZeroPadType)resultZeroPad2);
                _dspVector.Inplace_FFT(DirectionType.DirRev);    // Note: n.b. the real data also gets modified as well! ... after performing FFT, we will
                // drop this reference 

                var iffDataLength = _dspVector.Points * 2;

                // Any exception is swallowed, so on failure the caller gets IFftData from the last
                // good run, or null before the first one.
                if (null == IFftData)
                {
                    IFftData = _arrayFactory.AllocFloatArray(iffDataLength);
                }

                IFftData.Resize(iffDataLength);

                _dspVector.FloatData.CopyTo(0, IFftData, 0, iffDataLength);
            }
            catch (Exception)
            {
                // exception handler
            }
        }

        #endregion

    }
}
