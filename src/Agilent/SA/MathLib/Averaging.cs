namespace Agilent.SA.MathLib
{
    using System;

    /// <summary>
    /// Provides simple averaging algorithm
    /// </summary>
    public class Averaging
    {
        /// <summary>
        /// Synchronization object, for use with lock(obj)
        /// </summary>
        private static object _synch = new object();

        /// <summary>
        /// Averages an input trace into the averaged trace
        /// </summary>
        public static void TraceAverage(Array inputTrace, Array averagedTrace, int currentCount)
        {
            // One static lock serialises every averaging call across all instances, including the
            // nested NumericAverage calls from ComplexNumericAverage; the lock is re-entrant on
            // the same thread.
            lock (_synch)
            {
                if (currentCount <= 0)
                {
                    throw new Exception("currentCount must be larger than 0");
                }

                // Only the overlapping prefix is averaged; any extra elements in the longer array
                // are left untouched.
                int k = Math.Min(inputTrace.Length, averagedTrace.Length);
                for (int i = 0; i < k; ++i)
                {
                    // Running mean: new = (x + old*(n-1))/n. With n=1 the old value drops out, so
                    // the first sweep seeds the average. For example, old 4, x 10, n 3 gives
                    // (10+8)/3 = 6.
                    double weightedSum = ((double)inputTrace.GetValue(i) 
                        + ((double)averagedTrace.GetValue(i) * (currentCount - 1)));
                    
                    averagedTrace.SetValue(weightedSum / currentCount, i);
                }
            }
        }

        /// <summary>
        /// Averages objects using numeric averaging
        /// </summary>
        public static object NumericAverage(
                                object input,
                                object averagedVal,
                                int currentCount)
        {
            lock (_synch)
            {
                if (currentCount <= 0)
                {
                    throw new FormatException("currentCount must be larger than 0");
                }

                // The inputs must be boxed doubles; a boxed int or float throws
                // InvalidCastException on unboxing.
                double weightedSum = ((double)input + ((double)averagedVal
                                    * (currentCount - 1)));

                return weightedSum / currentCount;
            }
        }

        #region ComplexMath

        /// <summary>
        /// Averages a complex number
        /// </summary>
        /// <param name="comp">Complex to be averaged</param>
        /// <param name="avgComp">Current average value</param>
        /// <param name="avgNum">Number of averages so far</param>
        /// <returns>Averaged complex number</returns>
        public static Complex ComplexNumericAverage(Complex comp, Complex avgComp, int avgNum)
        {
            // Real and imaginary parts are averaged independently with the same running-mean
            // formula, which equals averaging the complex values.
            lock (_synch)
            {
                if (avgNum <= 0)
                {
                    throw new FormatException("currentCount must be larger than 0");
                }

                // Just average real and imaginary separately
                return new Complex(0d, 0d)
                    {
                        Real = (double)NumericAverage(
                                            comp.Real,
                                            avgComp.Real,
                                            avgNum),
                        Imaginary = (double)NumericAverage(
                                            comp.Imaginary,
                                            avgComp.Imaginary,
                                            avgNum)
                    };
            }
        }

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public Averaging()
        {
        }
    }
}
