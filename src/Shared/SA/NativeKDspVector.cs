/*
 * Uses a plain float[] as the exchange format between KArrayFloat and DspVector, with a factory
 * that builds these vectors from a NativeKArrayFactory.
 */
using Shared.SA.KArray;

namespace Shared.SA
{
    internal class NativeKDspVector : KDspVector
    {
        public NativeKDspVector(NativeKArrayFactory arrayFactory) : base(arrayFactory)
        {
        }

        /// <summary>
        /// Each read wraps DspVector.Data in a new NativeKArrayFloat instead of caching one.
        /// </summary>
        public override KArrayFloat FloatData => ArrayFactory.WrapFloatArray(DspVector.Data);

        public override void SetData(KArrayFloat data, bool isComplex)
        {
            SetData(data, isComplex, data.Length);
        }

        public override void SetData(KArrayFloat data, bool isComplex, int points)
        {
            // data must wrap a float[]; a segment-backed array throws InvalidCastException.
            DspVector.SetData((float[])data.InnerArray, isComplex, points);
        }
    }

    internal class NativeKDspVectorFactory : KDspVectorFactory
    {
        public NativeKDspVectorFactory(NativeKArrayFactory arrayFactory) : base(arrayFactory)
        {
        }

        public override KDspVector Create()
        {
            return new NativeKDspVector((NativeKArrayFactory)ArrayFactory);
        }
    }
}
