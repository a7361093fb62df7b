namespace Agilent.SA.MAC
{
    using System;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.BackusDsp;
    using Agilent.SA.Dsp;
    
    internal class BasicPhaseFreqMeasEngine : MeasEngineBase
    {
        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        public BasicPhaseFreqMeasEngine(string name)
            : base(name)
        {
            mPhaseResult = Double.NaN;
            mPhaseTrace = new ArraySegmentEx<float>();
        }

        #endregion constructors

        #region run functions
       
        /// <summary>
        /// Calculate the FM and phase error measurements
        /// </summary>
        /// <param name="iqSamples">An ArraySegmentEx of float IQ samples data for the FM measurement</param>
        /// <param name="sampleInterval">the sample interval of the acquisition</param>
        /// <param name="measDescriptor">The measurment descriptor (should be an instance of BasicPhaseFreqMeasurementDescriptor</param>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            
            // The input holds interleaved I,Q pairs, so the sample count is half the float count;
            // an odd trailing float is ignored.
            int numSamples = iqSamples.Length / 2;

            // temporary phase trace for calculation
            mPhaseTrace = new ArraySegmentEx<float>();
            // The phase trace is reallocated on every run, so a trace read earlier is not updated
            // by a later calculation.
            this.AllocSegment<float>(mPhaseTrace, numSamples);

            // Convert voltage trace to UnwrappedPhase
            TraceComplexVoltsToPhase(iqSamples, mPhaseTrace, sampleInterval);

            // Unwrapped the phase trace
            DspVector phase = new DspVector();
            // The DspVector wraps mPhaseTrace, so the in-place unwrap below changes mPhaseTrace
            // itself, and the fit loops read the unwrapped values.
            phase.SetData(mPhaseTrace, false, numSamples);
            // Unwrapping must come before the fit, because a wrapped trace jumps by 2*pi and would
            // bend the least-squares line.
            phase.Inplace_Unwrap();

            //FM calculation
            float m = 0;
            float b = 0;
            float xy = 0;
            float x = 0;
            float y = 0;
            float x2 = 0;
            float t = 0; //x axis

            // summation
            for (int i = 0; i < numSamples; i++)
            {
                // Time runs from zero at the first sample, so the intercept b is the fitted phase
                // at the start of the segment.
                t = (float)(sampleInterval * i);
                xy += t * mPhaseTrace[i];
                x += t;
                y += mPhaseTrace[i];
                x2 += Agilent.SA.Dsp.MathUtilities.Square(t);
            }

            // Least-squares slope of phase against time in rad/s. With one sample, or a zero
            // sampleInterval, the denominator is zero and the result is NaN or infinite.
            m = (numSamples * xy - x * y) / (numSamples * x2 - Agilent.SA.Dsp.MathUtilities.Square(x));
            b = (x2 * y - xy * x) / (numSamples * x2 - Agilent.SA.Dsp.MathUtilities.Square(x));
            // Dividing rad/s by 2*pi gives Hz; for example a slope of 6283.2 rad/s gives about
            // 1000 Hz.
            float frequency = m / (float)(2.0 * Math.PI);
            mFrequencyResult = frequency;

            //phase error calculation
            float sumError = 0;
            for (int i = 0; i < numSamples; i++)
            {
                float idealPhase = m * (float)(sampleInterval * i) + b;
                float error = idealPhase - mPhaseTrace[i];
                sumError += Math.Abs(error);
            }
            // Zero samples make this 0/0, so the phase result is NaN.
            float avgError = sumError / numSamples;
            float phaseError = avgError * (float)(180.0 / Math.PI);
            mPhaseResult = phaseError;

            phase.Dispose();
            phase = null;
            
        }


        /// <summary>
        /// Writes one wrapped phase in radians (-pi..pi) per IQ pair; dstData.Length sets how many
        /// pairs are read, so srcData must hold at least twice that many floats.
        /// </summary>
        public static void TraceComplexVoltsToPhase(ArraySegmentEx<float> srcData, ArraySegmentEx<float> dstData, double sampleInterval)
        {
            int srcIndex = 0;

            int length = dstData.Length;

            float I = 0.0f; // temporary in-phase component.
            float Q = 0.0f; // temporary quadrature component.
            int i;
            for (i = 0; i < length; i++, srcIndex += 2)
            {
                I = srcData[srcIndex]; // get the in-ohase component.
                Q = srcData[srcIndex + 1]; // get the quadrature component.

                if (I == 0.0f)
                    dstData[i] = 0.0f;
                else
                    dstData[i] = (float)Math.Atan2(Q, I);
            }
        }

        #endregion

        #region properties

        internal double Phase
        {
            get { return mPhaseResult; }
        }

        internal double Frequency
        {
            get { return mFrequencyResult; }
        }
        #endregion properties

        #region data

        private double mFrequencyResult;
        private double mPhaseResult;
        private ArraySegmentEx<float> mPhaseTrace;
    
        #endregion data
    }
}
