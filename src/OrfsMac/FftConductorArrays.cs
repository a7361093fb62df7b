using System;
using Agilent.Common.MemoryManager;
 
namespace Agilent.SA.MAC.OrfsMac
{
    /// <summary>
    /// Pool of Arrays for the FftConductor
    /// </summary>
    /// <typeparam name="T">The type of array to manage</typeparam>
    public abstract class FftConductorArrays<T> where T : new()
    {
        protected FftConductorArrays(Int32 maxFftPoints)
        {
            MaxFftPoints = maxFftPoints;

            FftData = new T();
            IFftData = new T();
            CalcData = new T();
        }

        /// <summary>
        /// Manages allocating and freeing underlying arrays
        /// </summary>
        public abstract void Allocate();

        /// <summary>
        /// Holds the calculated values of the FFT. 
        /// </summary>
        public T FftData { get; protected set; }

        /// <summary>
        /// This holds the calculated values of the FFT.
        /// IFFT stands for Interleaved-FFT
        /// </summary>
        public T IFftData { get; protected set; }

        /// <summary>
        /// This holds the a scratch pad of the point-by-point calculation of the FFT.
        /// </summary>
        public T CalcData { get; protected set; }

        /// <summary>
        /// The maximum number of FFT points supported
        /// </summary>
        public Int32 MaxFftPoints { get; private set; }
    }

    class FftConductorArraySegmentExArrays<T> : FftConductorArrays<ArraySegmentEx<T>>
    {
        readonly ArrayManagerObserver _arrayManagerObserver;
        readonly IArrayManagerObserverImpl _parentObserver;

        public FftConductorArraySegmentExArrays(IArrayManagerObserverImpl parentObserver, Int32 maxFftPoints)
            : base(maxFftPoints)
        {
            _parentObserver = parentObserver;
            _arrayManagerObserver = new ArrayManagerObserver();
            _arrayManagerObserver.AddParentArrayManagerObserver(_parentObserver);
            // Allocation is driven by the parent array manager's event, so the segments get
            // storage only when the parent allocates.
            _arrayManagerObserver.AllocateArraySegments += (sender, args) => Allocate();
        }

        public override void Allocate()
        {
            // Twice MaxFftPoints so each buffer can hold interleaved real and imaginary values for
            // a full-size FFT.
            _arrayManagerObserver.AllocSegment(FftData, MaxFftPoints * 2);
            _arrayManagerObserver.AllocSegment(IFftData, MaxFftPoints * 2);
            _arrayManagerObserver.AllocSegment(CalcData, MaxFftPoints * 2);
        }
    }
}
