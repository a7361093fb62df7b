/*
 * Adapts KDspVector to a DspVector whose float data lives in an ArraySegmentEx segment. That data
 * is exposed as a segment-backed KArrayFloat, and segment-backed arrays are passed back in through
 * SetData. A matching factory builds these vectors from the segment array factory.
 */
using Agilent.Common.MemoryManager;
using Shared.SA.Core.Xsa.Dsp;
using Shared.SA.KArray;

namespace Shared.SA
{
    internal class ArraySegmentExKDspVector : KDspVector
    {
        public ArraySegmentExKDspVector(ArraySegmentExKArrayFactory arrayFactory) : base(arrayFactory)
        {
        }

        private KArrayFloat _floatData;
        private object _floatDataSource;

        public override KArrayFloat FloatData
        {
            get
            {
                var segment = DspVector.ArraySegmentFloat;
                // The wrapper is cached and rebuilt only on first use, or when DspVector returns a
                // segment that is not Equals to the one last wrapped, so repeated reads give the
                // same KArrayFloat.
                if (_floatData == null || !Equals(_floatDataSource, segment))
                {
                    _floatData = ArrayFactory.WrapFloatArray(segment);
                    _floatDataSource = segment;
                }
                return _floatData;
            }
        }

        public override void SetData(KArrayFloat data, bool isComplex)
        {
            SetData(data, isComplex, data.Length);
        }

        public override void SetData(KArrayFloat data, bool isComplex, int points)
        {
            // The cast needs data to be segment-backed, such as an array from
            // ArraySegmentExKArrayFactory; a KArrayFloat over a plain float[] throws
            // InvalidCastException.
            DspVector.SetData((ArraySegmentEx<float>)data.InnerArray, isComplex, points);
        }
    }
}

namespace Shared.SA.Core.Xsa.Dsp
{
    // ReSharper disable once UnusedMember.Global
    internal class ArraySegmentExKDspVectorFactory : KDspVectorFactory
    {
        public ArraySegmentExKDspVectorFactory(ArraySegmentExKArrayFactory arrayFactory) : base(arrayFactory)
        {
        }

        public override KDspVector Create()
        {
            // The cast holds because the constructor accepts only an ArraySegmentExKArrayFactory.
            return new ArraySegmentExKDspVector((ArraySegmentExKArrayFactory)ArrayFactory);
        }
    }
}
