// Stand-in for the analyzer's DSP library windows (Agilent.SA.BackusDsp / Agilent.SA.Dsp.FourierTransform):
// window shapes, their correction factors and bandwidths, computed.
using System;
using Agilent.SA.BackusDsp;

namespace Agilent.SA.BackusDsp
{
    /// <summary>Window shapes (DFT-even, peak about 1) and their figures.</summary>
    public static class DspWindows
    {
        public static double[] Create(WindowType type, int n)
        {
            double[] w = new double[Math.Max(n, 0)];
            for (int i = 0; i < w.Length; i++)
            {
                w[i] = Shape(type, (double)i / n);
            }
            return w;
        }

        /// <summary>Window value at x = n/N in [0, 1).</summary>
        public static double Shape(WindowType type, double x)
        {
            double z = 2 * Math.PI * x;
            switch (type)
            {
                case WindowType.Hann: return 0.5 - 0.5 * Math.Cos(z);
                case WindowType.Hamming: return 0.54 - 0.46 * Math.Cos(z);
                case WindowType.Blackman: return 0.42 - 0.5 * Math.Cos(z) + 0.08 * Math.Cos(2 * z);
                case WindowType.BlackmanHarris:
                case WindowType.MinimumSideLobe:
                    return Cosines(z, 0.35875, 0.48829, 0.14128, 0.01168);
                case WindowType.Gaussian: return Gauss(x, 0.2);
                case WindowType.GaussianTop: return Gauss(x, 0.15);
                case WindowType.KaiserBessel: return Kaiser(x, 3.0 * Math.PI);
                case WindowType.KaiserBessel70dB: return Kaiser(x, 0.1102 * (70 - 8.7));
                case WindowType.DSP_WindowKaiserBessel_P7_95dB: return Kaiser(x, 0.1102 * (95 - 8.7));
                case WindowType.kKaiser4pt46: return Kaiser(x, 4.46 * Math.PI);
                case WindowType.Tukey: return Tukey(x, 0.5);
                case WindowType.FlatTop70dB: return Cosines(z, 1.0, 1.90796, 1.07349, 0.18199) / 4.16344;
                case WindowType.FlatTop:
                    return Cosines(z, 0.21557895, 0.41663158, 0.277263158, 0.083578947, 0.006947368) / 1.000000003;
                default: return 1.0;
            }
        }

        static double Cosines(double z, params double[] a)
        {
            double sum = 0;
            for (int k = 0; k < a.Length; k++)
            {
                sum += ((k & 1) == 0 ? a[k] : -a[k]) * Math.Cos(k * z);
            }
            return sum;
        }

        /// <summary>Gaussian with standard deviation sigma as a fraction of the window length.</summary>
        public static double Gauss(double x, double sigma)
        {
            double t = (x - 0.5) / sigma;
            return Math.Exp(-0.5 * t * t);
        }

        public static double Kaiser(double x, double beta)
        {
            double t = 2 * x - 1;
            return BesselI0(beta * Math.Sqrt(Math.Max(0, 1 - t * t))) / BesselI0(beta);
        }

        public static double Tukey(double x, double alpha)
        {
            if (alpha <= 0) return 1.0;
            double h = alpha / 2;
            if (x < h) return 0.5 - 0.5 * Math.Cos(Math.PI * x / h);
            if (x > 1 - h) return 0.5 - 0.5 * Math.Cos(Math.PI * (1 - x) / h);
            return 1.0;
        }

        public static double BesselI0(double x)
        {
            double sum = 1, term = 1, q = x * x / 4;
            for (int k = 1; k < 500 && term > sum * 1e-17; k++)
            {
                term *= q / ((double)k * k);
                sum += term;
            }
            return sum;
        }

        /// <summary>
        /// Scale factor of a window correction: the amplitude and the power corrections give the window mean 1, so a
        /// tone reads its amplitude and its power (callers that read noise divide by the window's noise bandwidth
        /// themselves, as LogPlot does); a value that is no correction type (the ORFS conductors' in-place
        /// combinations) leaves the window as it is.
        /// </summary>
        public static double Correction(double[] w, WindowCorrType corr)
        {
            if (w.Length == 0 || (corr != WindowCorrType.Amptd && corr != WindowCorrType.PowerCorrection)) return 1.0;
            double s = 0;
            foreach (double v in w)
            {
                s += v;
            }
            return s != 0 ? w.Length / s : 1.0;
        }

        /// <summary>Equivalent noise bandwidth in bins: N * sum(w^2) / sum(w)^2.</summary>
        public static double Enbw(double[] w)
        {
            double s = 0, s2 = 0;
            foreach (double v in w)
            {
                s += v;
                s2 += v * v;
            }
            return s != 0 ? w.Length * s2 / (s * s) : 1.0;
        }

        /// <summary>Width in bins where the window's power response is 3 dB below its peak.</summary>
        public static double Bandwidth3dB(double[] w)
        {
            double peak = Response(w, 0);
            double lo = 0, hi = 0.01;
            while (Response(w, hi) > peak / 2 && hi < w.Length / 2.0) { lo = hi; hi *= 2; }
            for (int i = 0; i < 60; i++)
            {
                double mid = (lo + hi) / 2;
                if (Response(w, mid) > peak / 2) lo = mid; else hi = mid;
            }
            return lo + hi;
        }

        /// <summary>Power response |W(f)|^2 at f bins from the centre.</summary>
        static double Response(double[] w, double bins)
        {
            double re = 0, im = 0;
            for (int i = 0; i < w.Length; i++)
            {
                double ph = -2 * Math.PI * bins * i / w.Length;
                re += w[i] * Math.Cos(ph);
                im += w[i] * Math.Sin(ph);
            }
            return re * re + im * im;
        }
    }
}

namespace Agilent.SA.Dsp
{
    /// <summary>Window tables of the Fourier transform library.</summary>
    public static class FourierTransform
    {
        /// <summary>Window shapes the measurements offer.</summary>
        public enum WindowShape
        {
            Uniform,
            Hanning,
            Hamming,
            Blackman,
            BlackmanHarris,
            BlackmanHarris_70_7,
            Gaussian,
            GaussianTop,
            KaiserBessel,
            KaiserBessel70dB,
            FlatTop,
        }

        static double[] s_bw3dB;

        /// <summary>3 dB bandwidth in bins of each WindowType, indexed by its value.</summary>
        public static double[] WindowBw3dB
        {
            get
            {
                if (s_bw3dB == null)
                {
                    double[] bw = new double[32];
                    for (int i = 0; i < bw.Length; i++)
                    {
                        bw[i] = DspWindows.Bandwidth3dB(DspWindows.Create((WindowType)i, 1024));
                    }
                    s_bw3dB = bw;
                }
                return s_bw3dB;
            }
        }

        /// <summary>Window of n points, peak 1, for a shape given by name (Rect, Flat, Cosine, Hamming, Kaiser, or any WindowType name).</summary>
        public static double[] CreateWindowVecotor(Enum shape, int n)
        {
            WindowType type;
            switch (shape.ToString())
            {
                case "Rect": type = WindowType.Uniform; break;
                case "Flat": type = WindowType.FlatTop; break;
                case "Cosine": type = WindowType.Hann; break;
                case "Kaiser": type = WindowType.KaiserBessel; break;
                default:
                    if (!Enum.TryParse(shape.ToString(), out type)) type = WindowType.Uniform;
                    break;
            }
            double[] w = new double[n];
            for (int i = 0; i < n; i++)
            {
                w[i] = DspWindows.Shape(type, n > 1 ? (double)i / (n - 1) : 0.5);
            }
            return w;
        }
    }
}
