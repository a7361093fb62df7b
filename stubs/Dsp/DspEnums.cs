// Stand-in for the analyzer's DSP vector library (Agilent.SA.BackusDsp): the option enums and small types its calls take.
using System;

namespace Agilent.SA.BackusDsp
{
    /// <summary>Window shapes. Several names of the same shape share a value.</summary>
    public enum WindowType
    {
        Uniform = 0,
        None = 0,
        RectangularForTest = 0,
        Hann = 1,
        Hanning = 1,
        Hamming = 2,
        Blackman = 3,
        BlackmanHarris = 4,
        MinimumSideLobe = 5,
        Gaussian = 6,
        GaussianTop = 7,
        KaiserBessel = 8,
        KaiserBessel70dB = 9,
        DSP_WindowKaiserBessel_P7_95dB = 10,
        kKaiser4pt46 = 11,
        Tukey = 12,
        FlatTop70dB = 13,
        FlatTop = 21,
        FLATTOP = 21,
        Flattop = 21,
        FlatTopSymmetric = 21,
        FLAT_TOP_4_0 = 21,
    }

    /// <summary>Window correction flags of the DSP library's COM interface (cast to WindowCorrType by callers).</summary>
    [System.Flags]
    public enum _WindowCorrType
    {
        windowCorrNone = 0,
        windowCorrCoherentGain = 1,
        windowCorrEquivalentNoiseBW = 2,
    }

    /// <summary>Zero padding flags of the DSP library's COM interface (cast to ZeroPadType by callers): noCorrection |
    /// ifov2 is the 258 that the other ORFS conductors write as a number; ifov2 puts half the zeros before the data.</summary>
    [System.Flags]
    public enum _ZeroPadType
    {
        noCorrection = 2,
        ifov2 = 256,
    }

    /// <summary>How a window is scaled: not at all, or to mean 1 so a tone reads its amplitude (and power).</summary>
    public enum WindowCorrType
    {
        None = 0,
        WindowCorrFactorOff = 0,
        Amptd = 1,
        Voltage = 1,
        Field = 1,
        AdaptiveAmplitude = 1,
        DSP_WINDOW_NORMALIZED = 1,
        WCT_Real = 1,
        PowerCorrection = 2,
        Rms = 2,
    }

    /// <summary>Zero padding: zeros go after the data (half before it with _ZeroPadType.ifov2); plainly appended ones are no
    /// data (Inplace_ZeroPad2).</summary>
    [Flags]
    public enum ZeroPadType
    {
        ZeroPadAppend = 0,
        ZeroPad_Append = 0,
        DSP_ZeroPadEnd = 0,
        PadTimeDataEnd = 0,
        Controlled = 1,
        Stuffing = 2,
        ZP_COMPLEX = 4,
        ZP_PRESERVE_DIM = 8,
    }

    public enum DirectionType
    {
        Forward = 0,
        FORWARD = 0,
        DirFwd = 0,
        dirForward = 0,
        DSP_DirForward = 0,
        Inverse = 1,
        INVERSE = 1,
        DirRev = 1,
        dirInverse = 1,
    }

    public enum CubicSplineType { Natural = 0, FirstDerivative = 1, SecondDerivative = 2 }

    public enum ResampleType { Linear = 0, Cosine = 1, PowerCosine = 2 }

    [Flags]
    public enum ResampleLookupType { None = 0, Complex = 1 }

    public enum FirFilterType { LowPass = 0, HighPass = 1, BandPass = 2, BandStop = 3 }

    public enum Fir2FilterType { Hilbert = 0, Differentiator = 1 }

    public enum RandType { Uniform = 0, Gaussian = 1 }

    public enum HwFilterType { None = 0 }

    public enum AverageType { Mean = 0, Rms = 1, Maximum = 2, Minimum = 3, Exponential = 4 }

    public enum DftControlType { Magnitude = 0, Complex = 1, Power = 2 }

    [Flags]
    public enum AddCosType { Real = 0, Complex = 1 }

    public enum DctType { Forward = 0, Inverse = 1 }

    public enum EdgeType { Rising = 0, Falling = 1 }

    public enum InterpType { Linear = 0, CubicSpline = 1 }

    public enum PeakType { Max = 0, Min = 1 }

    /// <summary>Resampling filter taps kept between calls.</summary>
    public class DspResampleCoef
    {
        public double Ratio { get; set; }
        public int Taps { get; set; }
    }

    /// <summary>Resampler position kept between calls.</summary>
    public class DspResampleState
    {
        public double Position { get; set; }
    }
}
