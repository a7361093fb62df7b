/*
 * Replaces NaN or infinite values with a configurable value, -999 unless changed, and returns
 * finite values unchanged.
 */
using System;

namespace Agilent.SA.MAC
{
    public class ValueConverter
    {
        public const double Negative999 = -999.0;

        private Double _invalidValue = Negative999;
        public double InvalidValue
        {
            get { return _invalidValue; }
            set { _invalidValue = value; }
        }

        public Double ConvertToInvalidValueIfRequired(double value)
        {
            if (Double.IsNaN(value) || Double.IsInfinity(value))
            {
                return InvalidValue;
            }

            return value;
        }
    }
}
