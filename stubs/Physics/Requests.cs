// Stand-in for the analyzer's baseband IQ, APD, audio digitizer and hardware capability requests
// (Agilent.SAPhysics.BBIQ, .Apd, .MMRXInputDigitizer, .HWCapability): they keep what the MAC sets and deliver the IQ
// file's samples (DataSourceLocationType File) on their own thread.
using System;
using System.Collections;
using Agilent.Physics;
using Agilent.Physics.DataSource;

namespace Agilent.SAPhysics.BBIQ
{
    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public double[] SampleRate { get; set; } = new double[2];
        public int[] AcquisitionPoints { get; set; } = new int[2];
        public double[] TriggerInterpolatorTime { get; set; } = new double[2];
        public bool[] ADCOverRange { get; set; } = new bool[2];
        public bool[] InputOverload { get; set; } = new bool[2];
        /// <summary>Interleaved I,Q of channel A (volts) after an acquisition.</summary>
        public float[] Data { get; set; }
    }

    /// <summary>Baseband IQ acquisition: channel A gets the file's samples; the sample rate is the file's.</summary>
    public class BBIQRequest : FileSourceRequest
    {
        public event EventHandler<CompleteEventArgs> Complete;

        public int[] BlockSize { get; set; } = new int[2];
        public int[] BlocksPerCapture { get; set; } = { 1, 1 };
        public InputModeEnum[] InputMode { get; set; } = new InputModeEnum[2];
        public InputConfigEnum[] InputConfig { get; set; } = new InputConfigEnum[2];
        public InputImpedanceEnum[] InputImpedance { get; set; } = new InputImpedanceEnum[2];
        public OutputDataTypeEnum[] OutputDataType { get; set; } = new OutputDataTypeEnum[2];
        public double[] ExternalAtten { get; set; } = new double[2];
        public double[] CenterFrequency { get; set; } = new double[2];
        public double[] ChannelFilterAlpha { get; set; } = new double[2];
        public double[] ChannelFilterBandwidth { get; set; } = new double[2];
        public double[] ChannelFilterDelay { get; set; } = new double[2];
        public ChannelFilterShapeEnum[] ChannelFilterShape { get; set; } = new ChannelFilterShapeEnum[2];
        public int[] ChannelFilterTapCount { get; set; } = new int[2];
        public double[] ChannelFilterTapsReceiverChA { get; set; } = new double[0];
        public double[] ChannelFilterTapsReceiverChB { get; set; } = new double[0];
        public global::Agilent.SAPhysics.CapturePlayback.ChannelFilterTapMode[] ChannelFilterMode { get; set; } = new global::Agilent.SAPhysics.CapturePlayback.ChannelFilterTapMode[2];
        public double[] GainRange { get; set; } = new double[2];
        public double[] PhaseShift { get; set; } = new double[2];
        public double[] SampleRate { get; set; } = new double[2];
        public double[] Skew { get; set; } = new double[2];
        public AccumulationModeEnum[] AccumulationMode { get; set; } = new AccumulationModeEnum[2];
        public CaptureBitPackingEnum[] CaptureBitPacking { get; set; } = new CaptureBitPackingEnum[2];
        public OffLowMedHigh RecycleData { get; set; }
        public bool ADCDither { get; set; }
        public double TriggerDelay { get; set; }
        public TriggerSource TriggerSource { get; set; }
        public double TriggerTimeout { get; set; }
        public DataFormat DataFormat { get; set; }
        public double TriggerHoldoff { get; set; }
        public double TriggerLevel { get; set; }
        public double TriggerLevelStable { get; set; }
        public int TriggerPeriod { get; set; }
        public double TriggerPeriodTimeShiftIncrement { get; set; }
        public TriggerSlope TriggerSlope { get; set; }
        public bool DeepCapture { get; set; }
        public SimulationType DataSourceSimulationType { get; set; }
        public double ExternalReferenceFrequency { get; set; }
        public ExternalReferenceLockBWType ExternalReferenceLockBWType { get; set; }
        public FrequencyReferenceType FrequencyReferenceSource { get; set; }
        public TriggerOutType Trigger1Output { get; set; }
        public TriggerOutPolarity Trigger1OutputPolarity { get; set; }
        public TriggerOutType Trigger2Output { get; set; }
        public TriggerOutPolarity Trigger2OutputPolarity { get; set; }
        public bool LowFreqAnalyzerScaling { get; set; }
        public Guid CaptureID { get; set; }

        public CompleteEventArgs PreviewSettings()
        {
            float[] samples;
            return Make(false, out samples);
        }

        private CompleteEventArgs Make(bool acquire, out float[] samples)
        {
            samples = null;
            var args = new CompleteEventArgs();
            PhysicsInformation error;
            IqFileData data = ReadSource(out error);
            if (error != null)
            {
                args.ResultInformation = new[] { error };
                return args;
            }
            double rate = data != null ? 1.0 / data.SampleInterval : (SampleRate[0] > 0 ? SampleRate[0] : 30e6);
            int points = Math.Max(0, BlockSize[0]) * Math.Max(1, BlocksPerCapture[0]);
            if (points == 0)
            {
                points = 1024;
            }
            args.SampleRate = new[] { rate, rate };
            args.AcquisitionPoints = new[] { points, 0 };
            if (acquire)
            {
                samples = IqFileSource.Acquire(data, points);
                args.Data = samples;
            }
            return args;
        }

        protected override void Run()
        {
            float[] samples;
            CompleteEventArgs args = Make(true, out samples);
            if (CaptureID != Guid.Empty && samples != null)
            {
                CaptureStore.Store(CaptureID, samples, 1.0 / args.SampleRate[0]);
            }
            if (!Aborted)
            {
                Complete?.Invoke(this, args);
            }
        }
    }
}

namespace Agilent.SAPhysics.Apd
{
    public class CompleteEventArgs : RfAcquisitionEventArgs
    {
        public bool RFPreselInputOverload { get; set; }
        /// <summary>Histogram of sample power: 2048 bins of 0.09405 dB, bin 1024 at CenterAmptd (dBm); even bins are filled.</summary>
        public double[] Data { get; set; }
    }

    /// <summary>APD acquisition: the histogram of the power of the file's samples (volts into 50 ohms).</summary>
    public class ApdRequest : RfAcquisitionRequest
    {
        public const int Bins = 2048;
        public const double BinWidthDb = 0.1881;

        public event EventHandler<CompleteEventArgs> Complete;

        public global::Agilent.SAPhysics.IQPairs.DataFormat DataFormat { get; set; }
        public double Shift { get; set; }
        public double MeasTime { get; set; }
        public double CenterAmptd { get; set; }
        public double Offset { get; set; }
        public bool SingleCapture { get; set; }
        public bool SetupOnly { get; set; }

        public CompleteEventArgs PreviewSettings()
        {
            return Preview<CompleteEventArgs>();
        }

        /// <summary>Counts each sample's power (dBm) into the even bins around CenterAmptd.</summary>
        public static double[] MakeHistogram(float[] iq, double centerDbm)
        {
            var histogram = new double[Bins];
            for (int i = 0; i + 1 < iq.Length; i += 2)
            {
                double watts = ((double)iq[i] * iq[i] + (double)iq[i + 1] * iq[i + 1]) / 50.0;
                double dbm = watts > 0 ? 10 * Math.Log10(watts * 1000) : double.NegativeInfinity;
                double bin = 512 + Math.Round((dbm - centerDbm) / BinWidthDb);
                int index = (int)Math.Max(0, Math.Min(Bins / 2 - 1, double.IsNegativeInfinity(bin) ? 0 : bin));
                histogram[index * 2] += 1;
            }
            return histogram;
        }

        protected override void Run()
        {
            PhysicsInformation error;
            IqFileData data = ReadSource(out error);
            AcquisitionPlan plan = Plan(data);
            CompleteEventArgs args = MakeArgs<CompleteEventArgs>(plan, error);
            float[] samples = error != null ? new float[0] : Acquire(data, plan);
            args.Data = MakeHistogram(samples, CenterAmptd);
            if (CaptureID != Guid.Empty)
            {
                CaptureStore.Store(CaptureID, samples, plan.SampleInterval);
            }
            if (!Aborted)
            {
                Complete?.Invoke(this, args);
            }
        }
    }
}

namespace Agilent.SAPhysics.MMRXInputDigitizer
{
    public enum DataFormat
    {
        Float = 0,
        Double = 1,
        RealInt8 = 2,
        RealInt16 = 3,
        RealInt32 = 4
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public double SampleInterval { get; set; }
        public int AcquisitionPoints { get; set; }
        public double EstimatedFreq { get; set; }
        public bool ADCOverRange { get; set; }
        public bool FIROverRange { get; set; }
        public bool AcquisitionSigLow { get; set; }
        public double MeasuredVrms { get; set; }
        public double MeasuredDcOffset { get; set; }
        /// <summary>The audio samples (the file's I samples, volts).</summary>
        public float[] Data { get; set; }
    }

    /// <summary>Audio digitizer: hands on the file's I samples, with their RMS, DC offset and an estimate of the frequency.</summary>
    public class MMRXInputDigitizerRequest : FileSourceRequest
    {
        public event EventHandler<CompleteEventArgs> Complete;

        public MMRXInputMode InputMode { get; set; }
        public bool ADCDither { get; set; }
        public bool DCCoupled { get; set; }
        public GainRangeSetting GainSetting { get; set; }
        public MMRXInputMeasurementMode MeasurementMode { get; set; }
        public int NumPoints { get; set; }
        public int RequestedDecimation { get; set; }
        public DataFormat DataFormat { get; set; }
        public SimulationType DataSourceSimulationType { get; set; }

        public CompleteEventArgs PreviewSettings()
        {
            return Make(false);
        }

        private CompleteEventArgs Make(bool acquire)
        {
            var args = new CompleteEventArgs();
            PhysicsInformation error;
            IqFileData data = ReadSource(out error);
            if (error != null)
            {
                args.ResultInformation = new[] { error };
                return args;
            }
            int points = NumPoints > 0 ? NumPoints : 1024;
            args.SampleInterval = data != null ? data.SampleInterval : 1.0 / 100e3;
            args.AcquisitionPoints = points;
            if (!acquire)
            {
                return args;
            }
            float[] iq = IqFileSource.Acquire(data, points);
            var audio = new float[points];
            double sum = 0, sumSq = 0;
            int crossings = 0;
            for (int i = 0; i < points; i++)
            {
                audio[i] = iq[2 * i];
                sum += audio[i];
            }
            double mean = points > 0 ? sum / points : 0;
            for (int i = 0; i < points; i++)
            {
                double v = audio[i] - mean;
                sumSq += v * v;
                if (i > 0 && (audio[i - 1] - mean < 0) != (v < 0))
                {
                    crossings++;
                }
            }
            args.Data = audio;
            args.MeasuredDcOffset = mean;
            args.MeasuredVrms = points > 0 ? Math.Sqrt(sumSq / points) : 0;
            args.EstimatedFreq = points > 1 ? crossings / (2.0 * (points - 1) * args.SampleInterval) : 0;
            return args;
        }

        protected override void Run()
        {
            CompleteEventArgs args = Make(true);
            if (!Aborted)
            {
                Complete?.Invoke(this, args);
            }
        }
    }
}

namespace Agilent.SAPhysics.HWCapability
{
    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public double MaxElecAtten { get; set; }
        public double MaxMechAtten { get; set; }
        public double MaxElecAttenFreq { get; set; }
        public Hashtable RBWNoiseBW { get; set; }
        public Hashtable[] DIFCapability { get; set; }
        /// <summary>LO modes for offsets below and above LoModeSwitchFrequency.</summary>
        public System.Collections.Generic.List<LOMode> RecommendedLoMode { get; set; }
        public double LoModeSwitchFrequency { get; set; }
    }

    /// <summary>The capabilities of the stand-in device: a 25 MHz and a 160 MHz IQ path, a swept IF path with APD, 24 dB electronic and 70 dB mechanical attenuation, Gaussian RBWs, one LO mode.</summary>
    public class HWCapabilityRequest : PhysicsRequest
    {
        public CompleteEventArgs PreviewSettings()
        {
            // The swept filter is Gaussian at any RBW (1-3-10 steps listed): noise bandwidth = sqrt(pi / ln 2) / 2 * RBW.
            var gaussian = new SortedList();
            double noiseRatio = Math.Sqrt(Math.PI / Math.Log(2)) / 2;
            for (double rbw = 1; rbw <= 3e6; rbw *= 10)
            {
                gaussian[rbw] = noiseRatio;
                gaussian[3 * rbw] = noiseRatio;
            }
            var noise = new Hashtable { { "Flattop", new SortedList() }, { "Normal", gaussian } };
            return new CompleteEventArgs
            {
                MaxElecAtten = 24,
                MaxMechAtten = 70,
                MaxElecAttenFreq = 3.6e9,
                RBWNoiseBW = noise,
                // One LO, one mode at every offset: no switch point.
                RecommendedLoMode = new System.Collections.Generic.List<LOMode> { LOMode.Default, LOMode.Default },
                LoModeSwitchFrequency = double.PositiveInfinity,
                DIFCapability = new[]
                {
                    Dif("DIF25", 25e6, 45e6),
                    Dif("WBDIF", 160e6, 200e6),
                    // The swept IF path with the APD histogram hardware (the Apd request).
                    Dif("SweptT2", 25e6, 45e6),
                },
            };
        }

        private static Hashtable Dif(string name, double maxIfbw, double maxRate)
        {
            return new Hashtable
            {
                { "Name", name },
                { "MaxIFBw", maxIfbw },
                { "MaxSampleRate", maxRate },
                { "OverSampleRatio", maxRate / maxIfbw },
                { "MinSampleRate", 1.0 },
                { "SampleRateEnabled", true },
                { "CapturePlaybackSupported", true },
                { "MaxIQPoints", 1 << 26 },
                { "MinIQPoints", 1 },
            };
        }

        protected override void Run()
        {
        }
    }
}
