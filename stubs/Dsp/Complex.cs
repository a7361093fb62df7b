// Stand-in for the analyzer's complex number library (Agilent.SA.Complex): a mutable complex value type.
using System;

namespace Agilent.SA
{
    /// <summary>Complex number with settable parts. A value type, so copies are independent.</summary>
    public struct Complex
    {
        /// <summary>Anything that offers real and imaginary parts.</summary>
        public interface IComplex
        {
            double Real { get; set; }
            double Imaginary { get; set; }
        }

        public Complex(double real, double imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }

        public double Real { get; set; }

        public double Imaginary { get; set; }

        public double Magnitude => Math.Sqrt(Real * Real + Imaginary * Imaginary);

        public double Phase => Math.Atan2(Imaginary, Real);

        public Complex Conjugate() => new Complex(Real, -Imaginary);

        public static Complex operator +(Complex a, Complex b) => new Complex(a.Real + b.Real, a.Imaginary + b.Imaginary);

        public static Complex operator -(Complex a, Complex b) => new Complex(a.Real - b.Real, a.Imaginary - b.Imaginary);

        public static Complex operator -(Complex a) => new Complex(-a.Real, -a.Imaginary);

        public static Complex operator *(Complex a, Complex b) =>
            new Complex(a.Real * b.Real - a.Imaginary * b.Imaginary, a.Real * b.Imaginary + a.Imaginary * b.Real);

        public static Complex operator *(Complex a, double k) => new Complex(a.Real * k, a.Imaginary * k);

        public static Complex operator /(Complex a, Complex b)
        {
            double d = b.Real * b.Real + b.Imaginary * b.Imaginary;
            return new Complex((a.Real * b.Real + a.Imaginary * b.Imaginary) / d, (a.Imaginary * b.Real - a.Real * b.Imaginary) / d);
        }

        public static Complex operator /(Complex a, double k) => new Complex(a.Real / k, a.Imaginary / k);

        public static Complex Exp(Complex z)
        {
            double m = Math.Exp(z.Real);
            return new Complex(m * Math.Cos(z.Imaginary), m * Math.Sin(z.Imaginary));
        }

        public override string ToString() => "(" + Real + ", " + Imaginary + ")";
    }
}
