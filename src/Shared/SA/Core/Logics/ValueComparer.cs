/*
 * Compares doubles with a tolerance. CheckIf dispatches on ValueCompare.Is to one of five
 * predicates that shift the boundary by Epsilon, and it throws ArgumentOutOfRangeException for any
 * other enum value.
 */
using System;

namespace Shared.SA.Core.Logics
{
    internal class ValueComparer
    {
        /// <summary>
        /// Epsilon value for CheckIf method.
        /// If absolute value of (a - b) of CheckIf(a, ValueCompare.Is.method, b) is less than Epsilon value, it's estimated algorithmically as 0 in CheckIf() method.
        /// </summary>
        public double Epsilon { get; set; }

        public ValueComparer(double epsilon = 1e-05)
        {
            Epsilon = epsilon;
        }

        public bool CheckIf(double a, ValueCompare.Is method, double b)
        {
            switch (method)
            {
                case ValueCompare.Is.EqualTo: return EqaulTo(a, b);
                case ValueCompare.Is.LessThan: return LessThan(a, b);
                case ValueCompare.Is.LessThanEqualTo: return LessThanEqualTo(a, b);
                case ValueCompare.Is.GreaterThan: return GreaterThan(a, b);
                case ValueCompare.Is.GreaterThanEqualTo: return GreaterThanEqualTo(a, b);
                default: throw new ArgumentOutOfRangeException(nameof(method), method, null);
            }
        }

        public int Is { get; set; }

        public bool EqaulTo(double a, double b)
        {
            // The test is strict: a difference of exactly Epsilon does not count as equal.
            return Math.Abs(a - b) < Epsilon;
        }

        public bool LessThan(double a, double b)
        {
            // a must be below b by more than Epsilon; with 1e-05, 1.0 is not less than 1.000005.
            return a < b - Epsilon;
        }

        public bool LessThanEqualTo(double a, double b)
        {
            // Also true when a exceeds b by up to Epsilon; e.g. any value up to 1e-05 compared
            // with 0.
            return a <= b + Epsilon;
        }

        public bool GreaterThan(double a, double b)
        {
            return a > b + Epsilon;
        }

        public bool GreaterThanEqualTo(double a, double b)
        {
            return a >= b - Epsilon;
        }
    }
}
