/*
 * Designs a windowed-sinc low-pass FIR filter and applies it to complex sample data. Settings and
 * data live in the base class's named variable table and are exposed through typed properties;
 * toggling Enabled allocates or drops scratch state. Setup must run before Execute. It builds
 * 2*Delay+1 taps, zero-pads them to 2048 points, and measures where the magnitude response falls 3
 * dB below DC. It then rebuilds the taps with a scaled cutoff so that point lands at half the pass
 * band. Execute, holding the same lock as Setup, convolves the input with those taps in one of
 * three data layouts and publishes OutputData.
 */
using System;
using Agilent.SA.BackusDsp;
using Agilent.Common.MemoryManager;
using Agilent.SAPhysics.IQPairs.Interfaces;
using Agilent.SA.Instrument;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Dsp;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class is a low pass (LPF) filter creation object.
    /// Once setup, the filter can be re-applied to the same equal length data.
    /// </summary>
    public class DspFilterEngine:MacEngineBase
    {
        /// <summary>
        /// Keys into the base class's variable table; every typed property reads and writes the
        /// entry under one of these keys, and the constructor seeds all of them.
        /// </summary>
        public class NameStrings
        {
            public const string Delay = "Delay";
            public const string PassBand = "PassBand";
            public const string FilterTap = "FilterTap";
            public const string SampleRate = "SampleRate";
            public const string WindowShape = "WindowShape";
            public const string InputDataLength = "InputDataLength";
            public const string OutputDataLength = "OutputDataLength";
            public const string InputData = "InputData";
            public const string OutputData = "OutputData";
            public const string InAndOutDataType = "InAndOutDataType";
        }


        #region Consts
        /// <summary>
        /// Length of the zero-padded tap buffer that Setup transforms; its frequency bins are
        /// SampleRate/2048 apart, and FilterTap must not exceed it for the centred copy to fit.
        /// </summary>
        private const int ZERO_PAD_SIZE = 2048;

        /// <summary>
        /// Final windowed taps read by Execute; null until Setup runs, and null again after
        /// ReleaseResources.
        /// </summary>
        private double[] m_impResponse;
        /// <summary>
        /// Unwindowed sinc taps, first for the nominal cutoff and then overwritten with the
        /// rescaled cutoff.
        /// </summary>
        private double[] m_inverseFftedFilterShape;
        /// <summary>
        /// Windowed taps for the nominal cutoff, used only to measure the response before
        /// rescaling.
        /// </summary>
        private double[] m_windowingedResponse;
        private ArraySegmentEx<double> m_zeroPaddedResponse = new ArraySegmentEx<double>();
        private ArraySegmentEx<double> m_magResponse = new ArraySegmentEx<double>();
        private ArraySegmentEx<double> m_fftedVec = new ArraySegmentEx<double>();
        private object m_lockValue = new object();
        /// <summary>
        /// Performs the transform in Setup; it is cleared by ReleaseResources and disposed by
        /// Dispose.
        /// </summary>
        private DspVector m_dsp = new DspVector(typeof(double));
        #endregion

        /// <summary>
        /// The seeded defaults let the typed getters' unboxing casts succeed before any setter
        /// runs. Their types matter: Delay must stay an int and PassBand a double, because unboxing
        /// requires the exact type.
        /// </summary>
        public DspFilterEngine()
        {
            m_Variables.Add(NameStrings.Delay, 0);
            m_Variables.Add(NameStrings.PassBand, 0.0);
            m_Variables.Add(NameStrings.SampleRate, 0.0);
            m_Variables.Add(NameStrings.FilterTap, 0);
            m_Variables.Add(NameStrings.WindowShape, WindowShape.Hamming);
            m_Variables.Add(NameStrings.InputDataLength, 0);
            m_Variables.Add(NameStrings.OutputDataLength, 0);
            m_Variables.Add(NameStrings.InputData, new double[1]);
            m_Variables.Add(NameStrings.OutputData, new double[1]);
            m_Variables.Add(NameStrings.InAndOutDataType, InAndOutType.Complex);
        }

        /// <summary>
        /// The DspVector is disposed only on the explicit path, but its reference is dropped in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_dsp != null)
                {
                    m_dsp.Dispose();
                }
            }
            m_dsp = null;
            base.Dispose(disposing);
        }

        # region Construct Variables
        protected override void ConstructVariables()
        {
        }
        #endregion

        #region Public Properties

        public int Delay
        {
            get { return (int)(m_Variables[NameStrings.Delay].Value); }
            set { m_Variables[NameStrings.Delay].Value = value; }
        }

        public int FilterTap
        {
            get { return (int)(m_Variables[NameStrings.FilterTap].Value); }
            set { m_Variables[NameStrings.FilterTap].Value = value; }
        }

        public int InputDataLength
        {
            get { return (int)(m_Variables[NameStrings.InputDataLength].Value); }
            set { m_Variables[NameStrings.InputDataLength].Value = value; }
        }

        public int OutputDataLength
        {
            get { return (int)(m_Variables[NameStrings.OutputDataLength].Value); }
            set { m_Variables[NameStrings.OutputDataLength].Value = value; }
        }

        public Object InputData
        {
            get { return m_Variables[NameStrings.InputData].Value; }
            set { m_Variables[NameStrings.InputData].Value = value; }
        }

        public InAndOutType InAndOutDataType
        {
            get { return (InAndOutType)(m_Variables[NameStrings.InAndOutDataType].Value); }
            set { m_Variables[NameStrings.InAndOutDataType].Value = value; }
        }

        public Object OutputData
        {
            get
            {
                lock (m_lockValue)
                {
                    return m_Variables[NameStrings.OutputData].Value;
                }
            }
            set { m_Variables[NameStrings.OutputData].Value = value; }
        }

        public double PassBand
        {
            get { return (double)(m_Variables[NameStrings.PassBand].Value); }
            set { m_Variables[NameStrings.PassBand].Value = value; }
        }

        public double SampleRate
        {
            get { return (double)(m_Variables[NameStrings.SampleRate].Value); }
            set { m_Variables[NameStrings.SampleRate].Value = value; }
        }

        public WindowShape WindowType
        {
            get { return (WindowShape)(m_Variables[NameStrings.WindowShape].Value); }
            set { m_Variables[NameStrings.WindowShape].Value = value; }
        }
        #endregion

        #region implementation IMac

        public override void Initialize(IMac obj)
        {
        }

        /// <summary>
        /// Allocates the three scratch segments at 4, 2 and 1 times ZERO_PAD_SIZE and resizes each
        /// to length zero; Setup later resizes them to 2048, 4096 and 2048 elements before use.
        /// </summary>
        public override void PrepareResources()
        {
            this.AllocSegment(m_zeroPaddedResponse, ZERO_PAD_SIZE * 4);
            m_zeroPaddedResponse.Resize(0);


            this.AllocSegment(m_fftedVec, ZERO_PAD_SIZE * 2);
            m_fftedVec.Resize(0);

            this.AllocSegment(m_magResponse, ZERO_PAD_SIZE);
            m_magResponse.Resize(0);
        }

        /// <summary>
        /// Drops the tap arrays and both data references, so Setup has to run again before Execute;
        /// Setup's null checks then reallocate the arrays.
        /// </summary>
        public override void ReleaseResources()
        {
            m_impResponse = null;
            m_inverseFftedFilterShape = null;
            m_windowingedResponse = null;
            m_Variables[NameStrings.InputData].Value = null;
            m_Variables[NameStrings.OutputData].Value = null;
            if (m_dsp != null)
            {
                m_dsp.Clear();
            }
        }

        public override void Setup()
        {
            lock (m_lockValue)
            {
                // Preconditions: PassBand must be non-zero and not above SampleRate; otherwise an
                // exception is thrown before any state changes.
                if (PassBand == 0) throw new Exception("PassBand can not be 0.0 Hz");

                if (PassBand > SampleRate)
                {
                    throw new Exception("SampleRate: " + SampleRate.ToString() + " is less than required rate against the PassBand: " + PassBand.ToString());
                }

                // An odd tap count centres the sinc on index Delay; e.g. Delay 10 gives 21 taps
                // with the peak at index 10. FilterTap is written back to the variable table, so
                // Execute uses the same count.
                FilterTap = 2 * Delay + 1;

                // construct impulse response
                if (m_impResponse == null || m_impResponse.Length != FilterTap)
                {
                    m_impResponse = new double[FilterTap];
                }
                // Nominal cutoff is half the pass band; e.g. PassBand 1 MHz gives Fc 500 kHz.
                double Fc = PassBand / 2;

                #region Inverse Fourier Trans FilterShape
                if (m_inverseFftedFilterShape == null || m_inverseFftedFilterShape.Length != FilterTap)
                {
                    m_inverseFftedFilterShape = new double[FilterTap];
                }
                // Tap i is A*sin(x)/x with x = 2*pi*Fc*(i-Delay)/SampleRate and A =
                // PassBand/SampleRate; e.g. PassBand 1 MHz at 4 MHz gives A 0.25. At i == Delay, x
                // is 0, and the limit value A is used instead of dividing by zero.
                double A = (double)(PassBand) / (double)(SampleRate);
                double x = 0.0;
                for (int i = 0; i < FilterTap; i++)
                {
                    x = 2 * Math.PI * Fc * (i - Delay) / (double)(SampleRate);
                    if (x != 0.0)
                    {
                        m_inverseFftedFilterShape[i] = A * Math.Sin(x) / x;
                    }
                    else
                    {
                        m_inverseFftedFilterShape[i] = A;
                    }
                }
                #endregion

                #region Windowing
                if (m_windowingedResponse == null || m_windowingedResponse.Length != FilterTap)
                {
                    m_windowingedResponse = new double[FilterTap];
                }
                // One window coefficient per tap; the same window is applied again to the rescaled
                // taps at the end.
                var window = FourierTransform.CreateWindowVecotor(WindowType, (int)(FilterTap));

                for (int i = 0; i < FilterTap; i++)
                {
                    m_windowingedResponse[i] = window[i] * m_inverseFftedFilterShape[i];
                }
                #endregion

                #region Zero Pad
                m_zeroPaddedResponse.Resize((int)ZERO_PAD_SIZE);
                m_zeroPaddedResponse.Clear();
                // Centres the windowed taps in a zeroed 2048-point buffer at offset
                // floor((2048-FilterTap)/2), e.g. 1013 for 21 taps; the shift changes only phase,
                // and Setup reads only magnitude.
                m_zeroPaddedResponse.CopyFrom(m_windowingedResponse, 0, (int)(Math.Floor((ZERO_PAD_SIZE - FilterTap) / 2.0)), FilterTap);

                #endregion

                #region FFT'ed to assess the filter shape (to get the exact -3 dB location using FFT)
                // Loads the 2048 zero-padded points into the DspVector as real data for the
                // transform below.
                m_dsp.SetData(m_zeroPaddedResponse, false, ZERO_PAD_SIZE);
                m_dsp.Delta = 1.0;
                m_dsp.IsComplex = false;

                // Use the FFT when the sample length is a power of 2, otherwise a real DFT
                int n = ZERO_PAD_SIZE;
                // nfft is 2 raised to the ceiling of log2(n); when it equals n, n is a power of
                // two.
                int x1 = (int)(Math.Ceiling(Math.Log(n, 2)));
                int nfft = (int)(Math.Pow(2, x1));


                if (n == nfft)
                {
                    m_dsp.Inplace_FFT(DirectionType.Forward);
                }
                else
                {
                    m_dsp.Inplace_RealDFT();
                }


                // Copies 2*2048 values out of the transform; the loop reads them as interleaved
                // real and imaginary pairs and turns pair i into bin i's magnitude in dB,
                // 20*log10(sqrt(re^2+im^2)).
                m_fftedVec.Resize(ZERO_PAD_SIZE * 2);
                m_dsp.ArraySegmentDouble.CopyTo(m_fftedVec, 0, 0, ZERO_PAD_SIZE * 2);
                m_magResponse.Resize((int)(ZERO_PAD_SIZE));

                for (int i = 0; i < ZERO_PAD_SIZE; i++)
                {
                    m_magResponse[i] = Math.Sqrt(m_fftedVec[2 * i] * m_fftedVec[2 * i] + m_fftedVec[2 * i + 1] * m_fftedVec[2 * i + 1]);

                    // A bin of exactly zero magnitude becomes negative infinity dB here.
                    m_magResponse[i] = 20 * Math.Log10(m_magResponse[i]);
                }
                // m_zeroPaddedResponse, m_fftedVec, and m_magResponse are not released, but the lifetime of the arrays will be the same as this MAC

                #endregion

                #region rescale the filter shape so that its -3 dB point matches the pass band edge

                // find the -3 dB point
                double target3dB = m_magResponse[0] - 3.0;

                //search from the lowpass pole 
                int target3dBIndex = 0;

                // Searches upward from bin 1 for the first bin more than 3 dB below DC and keeps
                // the bin before it, so the crossing lies between target3dBIndex and the next bin.
                // If no bin below 1023 drops that far, the index stays 0, and bins 0 and 1 are
                // used.
                for (int i = 1; i < 1023; i++)
                {
                    if (m_magResponse[i] < target3dB)
                    {
                        target3dBIndex = i - 1;
                        break;
                    }
                }

                // interpolate to find the -3 dB location
                double mag1 = m_magResponse[target3dBIndex];
                double mag2 = m_magResponse[target3dBIndex + 1];

                // Linear interpolation in dB between the two bins; e.g. with DC at 0 dB, bins at
                // -2.0 and -4.0 put the crossing 0.5 bin past target3dBIndex.
                double finalTargetLocation = target3dBIndex + (target3dB - mag1) / (mag2 - mag1);

                // ratio of the target band edge to the measured -3 dB frequency
                double Fc2 = Fc / (SampleRate / ZERO_PAD_SIZE * finalTargetLocation);
                // Fc2 is Fc divided by the measured -3 dB frequency, which is the interpolated bin
                // times SampleRate/2048. E.g. at 2.048 MHz each bin is 1 kHz, so with Fc 500 kHz
                // and a crossing at bin 400, Fc2 is 1.25. A is scaled by the same factor as the
                // sinc argument.
                A = PassBand * Fc2 / (double)(SampleRate);

                // Rebuilds the unwindowed taps with cutoff Fc*Fc2, again using A where x is zero.
                for (int i = 0; i < FilterTap; i++)
                {
                    x = 2 * Math.PI * Fc * Fc2 * (i - Delay) / (double)(SampleRate);
                    if (x != 0)
                    {
                        m_inverseFftedFilterShape[i] = A * Math.Sin(x) / x;
                    }
                    else
                    {
                        m_inverseFftedFilterShape[i] = A;
                    }
                }

                # endregion

                // Applies the same window to produce the taps that Execute uses;
                // m_windowingedResponse keeps the pre-rescale version.
                for (int i = 0; i < FilterTap; i++)
                {
                    m_impResponse[i] = window[i] * m_inverseFftedFilterShape[i];
                }

            }
        }

        /// <summary>
        /// Uses m_impResponse and FilterTap from the last Setup. For each output i, every branch
        /// sums input sample i+j times tap j over all taps, separately for the real and imaginary
        /// parts.
        /// </summary>
        public override void Execute()
        {
            lock (m_lockValue)
            {
                if (InAndOutDataType == InAndOutType.InterleavedDouble)
                {
                    // Interleaved layout: element 2k is the real part and 2k+1 the imaginary part
                    // of sample k, and InputDataLength counts samples, not doubles. The output has
                    // InputDataLength - FilterTap samples; e.g. 100 samples and 21 taps give 79
                    // samples, or 158 doubles.
                    var data = (double[])InputData;
                    var outdata = (double[])m_Variables[NameStrings.OutputData].Value;
                    OutputDataLength = InputDataLength - FilterTap;

                    // When the input is no longer than the filter, the input array itself is
                    // published unfiltered with its own length, and the method returns without
                    // raising the completed event.
                    if (OutputDataLength <= 0)
                    {
                        OutputDataLength = InputDataLength;
                        m_Variables[NameStrings.OutputData].Value = InputData;
                        return;
                    }

                    // The previous output array is reused when it has room, so its length can
                    // exceed 2*OutputDataLength; OutputDataLength gives the valid count.
                    if (outdata == null || outdata.Length < OutputDataLength * 2)
                    {
                        outdata = new double[OutputDataLength * 2];
                    }

                    double real = 0, img = 0;

                    for (int i = 0; i < InputDataLength - FilterTap; i++)
                    {
                        real = 0;
                        img = 0;
                        for (int j = 0; j < FilterTap; j++)
                        {
                            real += data[(i + j) * 2] * m_impResponse[j];
                            img += data[(i + j) * 2 + 1] * m_impResponse[j];
                        }
                        outdata[(i) * 2] = real;
                        outdata[(i) * 2 + 1] = img;
                    }

                    m_Variables[NameStrings.OutputData].Value = outdata;
                }
                else if (InAndOutDataType == InAndOutType.Complex)
                {
                    // Complex layout: the length comes from the array itself, and InputDataLength
                    // and OutputDataLength are not updated. Input shorter than FilterTap passes
                    // through unchanged; input exactly FilterTap long yields an empty output
                    // array.
                    var data = (Complex[])InputData;
                    var dataLen = data.Length;
                    var outdata = (Complex[])m_Variables[NameStrings.OutputData].Value;
                    // If dataLen is less than FilterTap, the input is passed through unfiltered.
                    if (dataLen < FilterTap)
                    {
                        m_Variables[NameStrings.OutputData].Value = InputData;
                        return;
                    }
                    // The previous output array is reused only when its length matches exactly.
                    if(outdata==null || outdata.Length!=(dataLen - FilterTap))
                    {
                        outdata = new Complex[dataLen - FilterTap];
                    }

                    var ret = new Complex(0.0, 0.0);

                    for (int i = 0; i < dataLen - FilterTap; i++)
                    {
                        ret.Real = 0.0;
                        ret.Imaginary = 0.0;
                        for (int j = 0; j < FilterTap; j++)
                        {
                            ret.Real += data[i + j].Real * m_impResponse[j];
                            ret.Imaginary += data[i + j].Imaginary * m_impResponse[j];
                        }
                        outdata[i] = ret;
                    }

                    m_Variables[NameStrings.OutputData].Value = outdata;
                }
                else if (InAndOutDataType == InAndOutType.InterleavedArraySegmentFloat)
                {
                    // Interleaved like the double case, but the existing output segment is resized
                    // to 2*OutputDataLength floats and written in place rather than replaced; sums
                    // are accumulated in double and narrowed to float.
                    var data = (ArraySegmentEx<float>)InputData;
                    var outdata = (ArraySegmentEx<float>)(OutputData);
                    OutputDataLength = InputDataLength - FilterTap;

                    // For short input, the input is copied into the output segment when its
                    // MaxLength can hold 2*InputDataLength floats; otherwise the input segment
                    // itself is published as output.
                    if (OutputDataLength <= 0)
                    {
                        OutputDataLength = InputDataLength;

                        if (outdata == null || outdata.MaxLength < OutputDataLength * 2)
                        {
                            m_Variables[NameStrings.OutputData].Value = InputData;
                            return;
                        }

                        data.CopyTo(outdata);
                        return;
                    }
                    
                    outdata.Resize(OutputDataLength * 2);

                    double real = 0, img = 0;

                    for (int i = 0; i < InputDataLength - FilterTap; i++)
                    {
                        real = 0;
                        img = 0;
                        for (int j = 0; j < FilterTap; j++)
                        {
                            real += data[(i + j) * 2] * m_impResponse[j];
                            img += data[(i + j) * 2 + 1] * m_impResponse[j];
                        }
                        outdata[(i) * 2] = (float)real;
                        outdata[(i) * 2 + 1] = (float)img;
                    }
                }
                // Reached only by the filtering paths; each pass-through case above returns early,
                // so no completed event is raised for those cases.
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        #endregion


        #region Override Enabled

        /// <summary>
        /// Enables/Disables the MAC and prepares or releases its resources accordingly.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Stores the flag first, then allocates or releases scratch state; disabling drops the
            // taps, so Setup must run again after re-enabling.
            set
            {
                base.Enabled = value;      
                if (value)
                {
                    PrepareResources();
                }
                else
                {
                    ReleaseResources();
                }
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// Chooses Execute's data layout: InputData must then hold double[], Complex[] or
        /// ArraySegmentEx&lt;float&gt; respectively, or the cast throws.
        /// </summary>
        public enum InAndOutType
        {
            Complex,
            InterleavedDouble,
            InterleavedArraySegmentFloat
        }

        /// <summary>
        /// Passed to the window helper in Setup; the constructor's default is Hamming.
        /// </summary>
        public enum WindowShape
        {
            Rect = 0, 
            Flat = 1, 
            Cosine = 2,
            Hamming = 3,
            Kaiser = 4
        }
        #endregion

    }
}
