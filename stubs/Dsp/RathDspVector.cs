// Stand-in for the analyzer's second DSP vector library (Agilent.SA.RathMath): a DspVector over a caller's data.
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;

namespace Agilent.SA.RathMath
{
    /// <summary>DspVector over all of a caller's segment, worked on in place.</summary>
    public class RathDspVector : DspVector
    {
        public RathDspVector(ArraySegmentEx<float> data, bool isComplex)
            : base(data, isComplex, isComplex ? data.Length / 2 : data.Length)
        {
        }

        public RathDspVector(float[] data, bool isComplex)
            : base(data, isComplex, isComplex ? data.Length / 2 : data.Length)
        {
        }

        /// <summary>scale*log10(x/reference) + offset, e.g. (10, 1, volts-squared-to-dBm) turns V^2 into dBm.</summary>
        public void Inplace_Decibels(double scale, double reference, double offset)
        {
            Inplace_Scale(1.0 / reference);
            Inplace_Decibels(scale);
            Inplace_Offset(offset);
        }
    }
}
