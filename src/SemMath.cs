using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Math 코드만 모아두는 클래스
    /// </summary>
    internal static class SemMath
    {
        /// <summary>
        /// Frequencies within 1e-9 Hz count as equal, so a region edge matching the trace edge
        /// skips interpolation.
        /// </summary>
        public const double Epsilon = 1e-9;
        
        public static bool AreEqual(double a, double b)
        {
            return Math.Abs(a - b) < Epsilon;
        }
    }
}
