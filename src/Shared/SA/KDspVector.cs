/*
 * Wraps a native DspVector in an abstract class whose subclasses decide how its float data is
 * exposed as KArrayFloat and how KArrayFloat data is passed back in. The shared members forward to
 * the DspVector that the constructor creates and that Dispose releases. A KDspVectorFactory holds
 * the array factory that each concrete vector is built with.
 */
using System;
using Shared.SA.KArray;
using Agilent.SA.BackusDsp;

namespace Shared.SA
{
    public abstract class KDspVector : IDisposable
    {
        public abstract KArrayFloat FloatData { get; }
        public abstract void SetData(KArrayFloat data, bool isComplex);
        public abstract void SetData(KArrayFloat data, bool isComplex, int points);

        protected KDspVector(KArrayFactory arrayFactory)
        {
            ArrayFactory = arrayFactory;
            // Each KDspVector owns one DspVector for its whole life; it is created here and
            // released only through Dispose.
            DspVector = new DspVector();
        }

        protected KArrayFactory ArrayFactory { get; }

        protected DspVector DspVector { get; }

        public bool IsComplex
        {
            get { return DspVector.IsComplex; }
            set { DspVector.IsComplex = value; }
        }

        public int Points {
            get { return DspVector.Points; }
            set { DspVector.Points = value; }
        }

        public void Clear()
        {
            DspVector.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// An override must call this base version for the DspVector to be disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DspVector?.Dispose();
            }
        }

        internal void Inplace_WindowTukey(double alphaForTukeyWindow, WindowCorrType windowCorrType)
        {
            DspVector.Inplace_WindowTukey(alphaForTukeyWindow, windowCorrType);
        }

        internal void Inplace_ZeroPad2(int fftLengthInPoints, ZeroPadType zeroPadType)
        {
            DspVector.Inplace_ZeroPad2(fftLengthInPoints, zeroPadType);
        }

        internal void Inplace_FFT(DirectionType direction)
        {
            DspVector.Inplace_FFT(direction);
        }

        internal void Inplace_DFT(DirectionType directionType)
        {
            DspVector.Inplace_DFT(directionType);
        }

        public void Inplace_SwapHalves()
        {
            DspVector.Inplace_SwapHalves();
        }
    }

    public abstract class KDspVectorFactory
    {
        protected KDspVectorFactory(KArrayFactory arrayFactory)
        {
            ArrayFactory = arrayFactory;
        }

        protected KArrayFactory ArrayFactory { get; }

        /// <summary>
        /// Each call returns a new vector that the factory keeps no reference to, so disposing it
        /// is up to the caller.
        /// </summary>
        public abstract KDspVector Create();
    }
}
