using System;
using Agilent.SA.BackusDsp;
using Agilent.SA.SystemInternal;

namespace Agilent.SA.MAC.OrfsMac
{
    /// <summary>
    /// Generic form of the transform chain; the array storage T is reached only through the
    /// operations factories, and sizing comes from FftConductorArrays.
    /// </summary>
    public class FftConductor<T> : IDisposable where T : new()
    {
        const int IQFactor = 2;

        private DspVector _dspVector = null;
        private T FftData { get { return _fftConductorArrays.FftData; } }
        private T CalcData { get { return _fftConductorArrays.CalcData; } }
        private T IFftData { get { return _fftConductorArrays.IFftData; } }
        public T RawData { get; set; }
        public int FftLengthInPoints { get; set; }
        public double AlphaForTukeyWindow { get; set; }
        public WindowType WindowShape { get; set; }
        public int IFftLength { get; set; }
        public int NumberOfValidPoints { get; set; }
        public double WindowZeroPadRatio { get; private set; }

        private readonly int _maxFftPoints;
        private double _zeroPaddedDataLength;
        private readonly ArrayOperationsFactory<T> _arrayOperationsFactory;
        private readonly DspVectorToArrayOperationsFactory<T> _dspVectorToArrayOperationsFactory;
        private readonly FftConductorArrays<T> _fftConductorArrays;

        public FftConductor(
            ArrayOperationsFactory<T> arrayOperationsFactory, 
            DspVectorToArrayOperationsFactory<T> dspVectorToArrayOperationsFactory, 
            FftConductorArrays<T> fftConductorArrays)
        {
            _arrayOperationsFactory = arrayOperationsFactory;
            _dspVectorToArrayOperationsFactory = dspVectorToArrayOperationsFactory;
            _fftConductorArrays = fftConductorArrays;
            _maxFftPoints = fftConductorArrays.MaxFftPoints;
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
                if (null != _dspVector)
                {
                    _dspVector.Dispose();
                }
            }
            _dspVector = null;
        }
        #endregion


        /// <summary>
        /// Just Do It! I just need the result.
        /// </summary>
        public T GoForward()
        {
            ExecuteFft();
            return FftData;
        }

        public T GoInvers()
        {
            ExecuteIFft();
            return IFftData;
        }

        public void PrepareResources()
        {
            // Restores full capacity after ReleaseResources has shrunk the arrays to zero.
            Wrap(CalcData).Resize(_maxFftPoints * IQFactor);
        }

        public void ReleaseResources()
        {
            Wrap(FftData).Resize(0);
            Wrap(IFftData).Resize(0);
            Wrap(CalcData).Resize(0);
            if (null != _dspVector) _dspVector.Clear();
        }

        #region Fft

        /// <summary>
        /// Perform ZeorPad, Window, FFT, SwapHalves
        /// </summary>
        private void ExecuteFft()
        {
            try
            {
                if (null == _dspVector)
                {
                    // The vector is created once, bound to CalcData, and then reused.
                    _dspVector = _dspVectorToArrayOperationsFactory.CreateEmpty().CreateWith(CalcData).DspVector;
                }

                if (FftLengthInPoints > _maxFftPoints) FftLengthInPoints = _maxFftPoints;
                // RawData.Count param equals the capture points count
                int rawDataCount = Wrap(RawData).GetCount();
                // Copies the whole RawData into CalcData with no clamp here, so the array
                // operations decide what happens when RawData is longer.
                Wrap(RawData).CopyTo(CalcData);

                Wrap(_dspVector).SetData(CalcData, true, rawDataCount / 2);    
                _dspVector.IsComplex = true;     //must be set true so that the dsp.points set can be done, points=points/2

                const int resultinplace = 34;
                _dspVector.Inplace_WindowTukey(AlphaForTukeyWindow, (WindowCorrType)resultinplace);

                _dspVector.Points = rawDataCount / 2;

                // Zero-padding runs only when the capture differs from the requested length.
                if (rawDataCount != FftLengthInPoints * 2)
                {
                    // Note: MSPectra ZeropadType valid for copying & total up the whole length
                    var resultZeroPad2 = 258;
                    _dspVector.Inplace_ZeroPad2(FftLengthInPoints, (ZeroPadType)resultZeroPad2);
                }

                _zeroPaddedDataLength = _dspVector.Points * 2;

                WindowZeroPadRatio = rawDataCount / _zeroPaddedDataLength;
                var zeroPaddedDataComplexLength = (int)(_zeroPaddedDataLength / 2);
                // Power of two uses the FFT and other lengths use the DFT: 1000 points take the
                // DFT and 1024 points take the FFT.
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
                // Centres the zero-frequency bin in the trace.
                _dspVector.Inplace_SwapHalves();

                var fftLength = _dspVector.Points * 2;
                _dspVectorToArrayOperationsFactory.CreateFor(_dspVector).CopyTo(FftData, fftLength);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the caller still gets FftData as it stood
                // before the failure.
                MessageLogger.Instance.Publish("FftConductor.ExecuteFFT ", System.Diagnostics.EventLogEntryType.Error, e.ToString());
                // exception handler
            }
        }

        private void ExecuteIFft()
        {
            try
            {
                // Uses the vector created by ExecuteFft, so calling this first fails and is only
                // logged.
                _dspVectorToArrayOperationsFactory.CreateFor(_dspVector).SetData(RawData, true, NumberOfValidPoints / 2);

                // An odd float count is rounded up to a whole complex pair.
                if (NumberOfValidPoints % 2 != 0)
                    NumberOfValidPoints++;

                _dspVector.Points = NumberOfValidPoints / 2;

                // truncate signal here
                var resultZeroPad2 = 258;
                _dspVector.Inplace_ZeroPad2(IFftLength, (ZeroPadType)resultZeroPad2);
                _dspVector.Inplace_FFT(DirectionType.DirRev);    // Note: n.b. the real data also gets modified as well! ... after performing FFT, we will
                // drop this reference 

                var iffDataLength = _dspVector.Points * 2;
                _dspVectorToArrayOperationsFactory.CreateFor(_dspVector).CopyTo(IFftData, iffDataLength);
            }
            catch (Exception e)
            {
                MessageLogger.Instance.Publish("FftConductor.ExecuteIFft ", System.Diagnostics.EventLogEntryType.Error, e.ToString());
            }
        }

        private ArrayOperations<T> Wrap(T fftData)
        {
            return _arrayOperationsFactory.CreateFor(fftData);
        }

        private DspVectorToArrayOperations<T> Wrap(DspVector dspVector)
        {
            return _dspVectorToArrayOperationsFactory.CreateFor(dspVector);
        }


        #endregion

    }
}
