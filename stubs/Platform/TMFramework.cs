// Stand-in for the measurement framework's helpers (Agilent.TMFrameworkInternal): the engineering-notation
// number formatter and small maths helpers.
using System;
using System.Globalization;

namespace Agilent.TMFrameworkInternal
{
    /// <summary>
    /// Formats numbers in engineering notation with an SI prefix: format "A&lt;n&gt;" gives n significant digits,
    /// e.g. string.Format(EngineeringFormatter.Default, "{0:A4}s", 1.5e-6) is "1.500 us". Other formats are
    /// the invariant culture's.
    /// </summary>
    public sealed class EngineeringFormatter : IFormatProvider, ICustomFormatter
    {
        private static readonly EngineeringFormatter s_default = new EngineeringFormatter();
        private static readonly string[] s_prefixes = { "y", "z", "a", "f", "p", "n", "u", "m", "", "k", "M", "G", "T", "P", "E", "Z", "Y" };

        public static EngineeringFormatter Default
        {
            get { return s_default; }
        }

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg == null)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(format) && (format[0] == 'A' || format[0] == 'a') && IsNumber(arg))
            {
                int digits;
                if (!int.TryParse(format.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out digits) || digits < 1)
                {
                    digits = 4;
                }
                return FormatEngineering(Convert.ToDouble(arg, CultureInfo.InvariantCulture), digits);
            }
            IFormattable formattable = arg as IFormattable;
            return formattable != null ? formattable.ToString(format, CultureInfo.InvariantCulture) : arg.ToString();
        }

        private static bool IsNumber(object arg)
        {
            return arg is double || arg is float || arg is decimal || arg is int || arg is long || arg is short
                || arg is uint || arg is ulong || arg is ushort || arg is byte || arg is sbyte;
        }

        private static string FormatEngineering(double value, int digits)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
            if (value == 0.0)
            {
                return (0.0).ToString("F" + (digits - 1), CultureInfo.InvariantCulture) + " ";
            }
            int exponent = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3.0) * 3;
            exponent = Math.Max(-24, Math.Min(24, exponent));
            double mantissa = value / Math.Pow(10.0, exponent);
            // Rounding to the digits asked for may carry the mantissa to 1000: move to the next prefix.
            int intDigits = Math.Abs(mantissa) < 10 ? 1 : (Math.Abs(mantissa) < 100 ? 2 : 3);
            double rounded = Math.Round(mantissa, Math.Max(0, digits - intDigits));
            if (Math.Abs(rounded) >= 1000.0 && exponent < 24)
            {
                exponent += 3;
                mantissa = value / Math.Pow(10.0, exponent);
                intDigits = 1;
            }
            int decimals = Math.Max(0, digits - intDigits);
            return mantissa.ToString("F" + decimals, CultureInfo.InvariantCulture) + " " + s_prefixes[exponent / 3 + 8];
        }
    }

    public static class EngMath
    {
        public static double Abs(double value)
        {
            return Math.Abs(value);
        }

        /// <summary>e raised to a complex power.</summary>
        public static Agilent.SA.Complex Exp(Agilent.SA.Complex value)
        {
            return Agilent.SA.Complex.Exp(value);
        }
    }
}
