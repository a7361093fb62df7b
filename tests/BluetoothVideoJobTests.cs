using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Agilent.SA.MAC;
using Agilent.SA.MAC.CaptureBufferEnums;
using Keysight.NativeMemory.Arrays;
using Xunit;

namespace Mac.Tests
{
    public class BluetoothVideoJobTests
    {
        // The digital video EVM jobs demodulate through the VSA engine; the IQ they hand it is their capture of the file,
        // at its 10 MHz when asked for 8 MHz of IF bandwidth.
        [Theory]
        [InlineData("Agilent.SA.MAC.EVMDigitalVideoMac", "IqRawDataVr")]
        [InlineData("Agilent.SA.MAC.DVBT2EVMMac", "IqRawDataVr")]
        [InlineData("Agilent.SA.MAC.ISDBTEvmMac", "IqRawDataV")]
        [InlineData("Agilent.SA.MAC.DTMBEvmMac", "IqRawDataVr")]
        [InlineData("Agilent.SA.MAC.CMMBEvmMac", "IqRawDataV")]
        [InlineData("Agilent.SA.MAC.MediaFLOEvmMac", "IqRawDataV")]
        public void VideoEvmReadsTheFileIq(string type, string rawData)
        {
            HostRun run = HostRun.Run(type, IqFile.Tone(0.1, 100e3, 10e6), "IFBW=8e6");
            Assert.Equal(0, run.ExitCode);
            double[] iq = run.Numbers(rawData);
            double phase = 2 * Math.PI * 100e3 / 10e6;
            Assert.Equal(0.1, iq[0], 5);
            Assert.Equal(0.0, iq[1], 5);
            Assert.Equal(0.1 * Math.Cos(phase), iq[2], 5);
            Assert.Equal(0.1 * Math.Sin(phase), iq[3], 5);
        }

        /// <summary>Initialized a second time, as the program may, the MediaFLO job still runs and reads the file.</summary>
        [Fact]
        public void MediaFLOEvmRunsWhenInitializedAgain()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.MediaFLOEvmMac", IqFile.Tone(0.1, 100e3, 10e6),
                m => ((Agilent.SA.MAC.IMacEngine)m).Initialize(null), "IFBW=8e6");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.1, run.Numbers("IqRawDataV")[0], 5);
        }

        /// <summary>The ISDB-T reference holds each DQPSK segment's eight points, with the two 4/3 points last.</summary>
        [Fact]
        public void IsdbtReferenceHoldsTheDqpskPoints()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.ISDBTEvmMac", IqFile.Tone(0.1, 100e3, 10e6), "IFBW=8e6");
            Assert.Equal(0, run.ExitCode);
            double[] reference = run.Numbers("ReferenceV");
            Assert.Equal(1.0, Math.Sqrt(reference[0] * reference[0] + reference[1] * reference[1]), 5);
            Assert.Equal(-4.0 / 3.0, reference[reference.Length - 2], 5);
        }

        // Bluetooth ACP and in-band emission integrate the FFT spectrum into 1 MHz channels; TxFrequency names the
        // channel at the centre (1 GHz) holding the tone; the zero-padded FFT reads it at its power. With a capture time
        // set, the RF envelope (allocated with the measurement's resources) peaks at the tone's power in V^2.
        [Theory]
        [InlineData("Agilent.SA.MAC.BTAcpFFT")]
        [InlineData("Agilent.SA.MAC.IbemFFT")]
        public void BluetoothFftChannelHoldsTonePower(string type)
        {
            HostRun run = HostRun.Run(type, IqFile.Tone(0.1, 250e3, 10e6, 8000), "TxFrequency=1e9", "AcquisitionTime=5e-4");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TxRefPower"), 1);
            Assert.Equal(0.1 * 0.1, run.Number("MaxRfEnvPower"), 6);
        }

        // A TxFrequency 200 kHz off the 1 GHz channel centre still names that channel, the nearest, as the Tx channel.
        [Fact]
        public void BTAcpFFTTakesTheNearestChannelAsTheTxChannel()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.BTAcpFFT", IqFile.Tone(0.1, 250e3, 10e6, 8000), "TxFrequency=1.0002e9",
                "AcquisitionTime=5e-4");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TxRefPower"), 1);
        }

        // The fast method reads a steady tone (52 windows of 478 points at 12.5 MHz) at its power: the windows' spread
        // is nothing.
        [Fact]
        public void BTAcpFFTFastMethodReadsASteadyToneAtItsPower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.BTAcpFFT", IqFile.Tone(0.1, 250e3, 12.5e6, 25000), "TxFrequency=1e9",
                "AcquisitionTime=2e-3", "FftMeasMethod=Fast");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TxRefPower"), 1);
        }

        // The fast method takes its statistics from the windows between the first and last eight, which it peak-holds: a
        // burst over those middle windows, silent in the edge ones, reads at its power (its edges' splatter, peak-held,
        // adds a little).
        [Fact]
        public void BTAcpFFTFastMethodReadsABurstOverTheMiddleWindowsAtItsPower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.BTAcpFFT", IqFile.Signal(n => n >= 8 * 478 && n < 44 * 478
                ? System.Numerics.Complex.FromPolarCoordinates(0.1, 2 * Math.PI * 250e3 * n / 12.5e6) : 0, 12.5e6, 25000),
                "TxFrequency=1e9", "AcquisitionTime=2e-3", "FftMeasMethod=Fast");
            Assert.Equal(0, run.ExitCode);
            Assert.InRange(run.Number("TxRefPower"), IqFile.ToneDbm(0.1) - 0.5, IqFile.ToneDbm(0.1) + 0.5);
        }

        // The swept forms sum ten 100 kHz zero-span buckets a channel; the file sits at TxFrequency (2402 MHz, --rf), so a
        // tone 950 kHz up lies in the +1 MHz channel (2402.5 to 2403.5 MHz). With an RBW well under the bucket spacing
        // only its own bucket sees it, and the channel holds the tone's power.
        [Theory]
        [InlineData("Agilent.SA.MAC.BTAcpSweep")]
        [InlineData("Agilent.SA.MAC.IbemSweep")]
        public void BluetoothSweepChannelHoldsTonePower(string type)
        {
            HostRun run = HostRun.Run(type, IqFile.Tone(0.05, 950e3, 10e6, 8192), "--rf", "2.402e9", "ResolutionBW=30e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05), run.Number("Pos1MHzTxPower"), 0.2);
        }

        // The +1 MHz channel's first bucket (2402.55 MHz) is swept there too, not at TxFrequency: a tone 550 kHz up
        // sits in it.
        [Fact]
        public void IbemSweepChannelFirstBucketHoldsTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.IbemSweep", IqFile.Tone(0.05, 550e3, 10e6, 8192), "--rf", "2.402e9",
                "ResolutionBW=30e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05), run.Number("Pos1MHzTxPower"), 0.2);
        }

        // The channel the job sweeps (IndexToExecute, by default 1: the +1 MHz channel) follows the envelope capture at
        // TxFrequency and starts at its lowest bucket (2402.55 MHz), which holds a tone 550 kHz up.
        [Fact]
        public void BTAcpSweepMeasuresTheChannelsFirstBucket()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.BTAcpSweep", IqFile.Tone(0.05, 550e3, 10e6, 8192), "ResolutionBW=30e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05), run.Number("Pos1MHzTxPower"), 0.2);
        }

        // In-band spurious averages the upper five 100 kHz buckets of the +1 MHz channel: a tone 1.25 MHz up sits in
        // one of them (RBW under the spacing), so the result is its power less 10*log10(5).
        [Fact]
        public void IbspSweepUpperHalfAveragesTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.Ibsp.IbspSweep", IqFile.Tone(0.05, 1250e3, 10e6, 8192),
                "--rf", "2.402e9", "ResolutionBW=30e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05) - 10 * Math.Log10(5), run.Number("Pos500kHzTxPower"), 1);
        }

        [Fact]
        public void TransmitAnalysisEnvelopePeakIsToneMagnitude()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", IqFile.Tone(0.05, 250e3, 10e6, 8192), "IFBW=8e6");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.05 * 0.05, run.Number("MaxRfEnvPower"), 6);
        }

        // A burst, then silence: the silent samples' power reads the -999 dBm floor.
        [Fact]
        public void TransmitAnalysisFloorsSilentSamples()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", IqFile.Signal(n => n < 512 ? 0.05 : 0, 10e6, 8192),
                "IFBW=8e6");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(-999, run.Numbers("IQ_Data_MagSqrLog").Min());
        }

        // A trigger delay of -1.5 samples: the spectrum's window starts on a whole sample, so the tone 250 kHz up
        // peaks 250 kHz above the centre bin (51 of 103) of the 1024-point FFT at 10 MHz.
        [Fact]
        public void TransmitAnalysisSpectrumKeepsTheToneSideWithAPreTrigger()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", IqFile.Tone(0.05, 250e3, 10e6, 8192), "IFBW=8e6",
                "TriggerDelay=-1.5e-7");
            Assert.Equal(0, run.ExitCode);
            double[] spectrum = run.Numbers("FftData_MagSqrLog");
            Assert.Equal(51 + Math.Round(250e3 / (10e6 / 1024)), Array.IndexOf(spectrum, spectrum.Max()));
        }

        // The Exm form merges AcquisitionNumber acquisitions, DeltaCenterFreq apart, into TotalChannel bands. The file
        // sits at the first acquisition's centre (TxFrequency), so a tone 3 MHz down shows in one band; the second
        // acquisition, 7 MHz up, sees it 10 MHz down, outside its 10 MHz capture. (With the default 81 channels in one
        // acquisition the capture must span 81 MHz; a narrower one leaves too few bands to merge, and the run aborts.)
        [Fact]
        public void IbemFFTExmMergesStepsIntoBands()
        {
            float[] bands = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.IbemFFTExm", IqFile.Tone(0.1, -3e6, 10e6, 8192),
                m => m.Completed += (s, e) => bands = ((BTAcpFFT)m).BandPowers.ToArray(), "TxFrequency=1e9",
                "AcquisitionNumber=2", "TotalChannel=14", "DeltaCenterFreq=7e6");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), bands.Max(), 1);
            Assert.Single(bands, b => b > IqFile.ToneDbm(0.1) - 40);
        }

        // In-band spurious measures an EDR burst from its guard interval (found from the DPSK sync 131 symbols after
        // the rising edge) to its falling edge. Burst: 1 ms of a 0.1 V carrier from 0.2 ms, with the ten sync symbols'
        // phase steps, on a 10 mV noise floor. The falling edge is found at 1.2 ms, and the 1 MHz channel holding the
        // carrier (2 MHz from TxFrequency, so summed whole) holds its power; the edge windows, peak-held, add the
        // sync's phase steps to it, so up to 2.5 dB more.
        [Fact]
        public void IbspFFTMeasuresTheBurstChannel()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.IbspFFT", EdrBurst(0.1, 2000, 10000, 30000), "TxFrequency=1.002e9",
                "IFBW=8e6");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("NoError", run.Results["BluetoothResult_ErrorStatus"]);
            Assert.Equal(1.2e-3, run.Number("BurstFallingEdge"), 5);
            double excess = run.Numbers("BandPowers")[3] - IqFile.ToneDbm(0.1);
            Assert.True(excess > -0.5 && excess < 2.5, excess.ToString());
        }

        // A basic-rate DH1 packet (GFSK, 0.05 V) with a 30 kHz carrier offset: the demodulator finds the preamble and
        // access code, reads the header, and the output power is the burst's power, the initial carrier frequency
        // the offset, and the 1010 payload shows no drift from it. The capture time is set (without one the capture
        // stand-in takes 1024 points, ending before the packet).
        [Fact]
        public void TransmitAnalysisMeasuresGfskPacket()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", WriteIq(BluetoothPacket(0.05, 30e3, 0), 10e6),
                "AcquisitionTime=7e-4");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("NoError", run.Results["BluetoothResult_ErrorStatus"]);
            Assert.Equal("DH1", run.Results["BluetoothResult_PacketType"]);
            Assert.Equal(IqFile.ToneDbm(0.05), run.Number("BluetoothResult_AvgPower"), 1);
            Assert.True(Math.Abs(run.Number("BluetoothResult_CarrierFreq") - 30e3) < 2e3, run.Results["BluetoothResult_CarrierFreq"]);
            Assert.True(Math.Abs(run.Number("BluetoothResult_MaxDrift")) < 3e3, run.Results["BluetoothResult_MaxDrift"]);
        }

        // An EDR 2-DH1 packet: after the GFSK header (type 4) and the guard, the DPSK sync is found in the frequency of
        // the file's samples, so the packet is EDR. Its pi/4-DQPSK payload, 27 bytes of 0x0F, decodes to 216 bits whose
        // first 16 read 0x0F0F; the DPSK part, at half the amplitude, reads 6 dB under the GFSK part (the phase steps
        // through the receive filter take up to 0.3 dB more). DEVM is the engine's: its run leaves no error.
        [Fact]
        public void TransmitAnalysisDecodesEdrPacket()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", WriteIq(BluetoothPacket(0.05, 0, 0.025), 10e6),
                "AcquisitionTime=7e-4");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("NoError", run.Results["BluetoothResult_ErrorStatus"]);
            Assert.Equal("EDR2DH1", run.Results["BluetoothResult_PacketType"]);
            Assert.Equal(216, run.Number("BluetoothResult_MeasuredBits"));
            Assert.Equal(0x0F0F, run.Number("BluetoothResult_Payload"));
            Assert.Equal(IqFile.ToneDbm(0.05), run.Number("BluetoothResult_GFSKAvgPower"), 1);
            Assert.InRange(run.Number("BluetoothResult_GFSKAvgPower") - run.Number("BluetoothResult_DPSKAvgPower"), 5.9, 6.4);
        }

        // DataSource = CaptureBuffer: the program hands a measurement that has made a live capture a stored one (the
        // file's samples doubled) with its timing, and the analysis reads the buffer: the header 6 dB over the file's.
        [Fact]
        public void TransmitAnalysisAnalysesCaptureBuffer()
        {
            List<double> iq = BluetoothPacket(0.05, 0, 0.05);
            SingleArray buffer = new SingleArray(iq.Count);
            for (int i = 0; i < iq.Count; i++)
                buffer[i] = (float)(2 * iq[i]);
            HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", WriteIq(iq, 10e6), meas =>
            {
                TransmitAnalysis analysis = (TransmitAnalysis)meas;
                ManualResetEvent live = new ManualResetEvent(false);
                analysis.Completed += (s, e) => live.Set();
                analysis.Setup();
                analysis.Execute();
                Assert.True(live.WaitOne(TimeSpan.FromSeconds(60)));
                analysis.CaptureBuffer = buffer;
                analysis.DataSource = DataSourceType.CaptureBuffer;
                analysis.SaveCaptureResults(new Hashtable { { "ActualAcquisitionPoints", iq.Count / 2 },
                    { "SampleInterval", 1e-7 }, { "ActualAcqTime", iq.Count / 2 * 1e-7 }, { "ActualIFBW", 8e6 } });
            }, "AcquisitionTime=7e-4");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("EDR2DH1", run.Results["BluetoothResult_PacketType"]);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("BluetoothResult_GFSKAvgPower"), 1);
        }

        /// <summary>A carrier burst at 10 MS/s with the EDR sync's ten differential phase steps (+-3 pi/4) at symbols
        /// 132..141 of the burst, on a 10 mV noise floor.</summary>
        private static string EdrBurst(double amplitude, int start, int length, int points)
        {
            int[] sync = { 1, -1, 1, -1, 1, -1, -1, 1, 1, 1 };
            double phase = 0;
            List<double> iq = new List<double>();
            for (int n = 0; n < points; n++)
            {
                int k = n - start;
                double a = k >= 0 && k < length ? amplitude : 0;
                if (k >= 0 && k % 10 == 0 && k / 10 >= 132 && k / 10 < 142)
                    phase += sync[k / 10 - 132] * 3 * Math.PI / 4;
                iq.Add(a * Math.Cos(phase));
                iq.Add(a * Math.Sin(phase));
            }
            return WriteIq(iq, 10e6, 1e-2);
        }

        /// <summary>A Bluetooth packet at 10 samples a symbol, 200 symbols of silence each side: 1 Msym/s GFSK (modulation
        /// index 0.32, Gaussian BT 0.5) with a carrier offset: preamble 1010, a 64-bit sync word ending 001101, trailer
        /// 0101, an 18-bit header (type 4: DH1, or 2-DH1 when EDR) sent three times a bit; then with edrAmplitude 0 a
        /// 27-byte payload and CRC of 1010..., else the EDR part at edrAmplitude: 5 guard symbols, the reference symbol,
        /// the ten sync symbols (+-3 pi/4 steps), a pi/4-DQPSK payload (16-bit header, 27 bytes 0x0F, CRC) and 2
        /// trailer symbols.</summary>
        internal static List<double> BluetoothPacket(double amplitude, double offsetHz, double edrAmplitude)
        {
            Random random = new Random(3);
            List<int> bits = new List<int> { 1, 0, 1, 0, 1 };
            for (int i = 0; i < 57; i++)
                bits.Add(random.Next(2));
            bits.AddRange(new[] { 0, 0, 1, 1, 0, 1, 0, 1, 0, 1 });
            int[] header = { 1, 0, 0, 0, 0, 1, 0, 1, 0, 1, 0, 1, 1, 0, 0, 1, 0, 1 };   // LT_ADDR, TYPE 4 LSB first, ...
            foreach (int b in header)
                bits.AddRange(new[] { b, b, b });
            List<double> steps = new List<double>();
            if (edrAmplitude == 0)
            {
                bits.AddRange(new[] { 0, 1, 0 });
                for (int i = 0; i < 5; i++)
                    bits.Add((27 >> i) & 1);
                for (int i = 0; i < 27 * 8 + 16; i++)
                    bits.Add(1 - i % 2);
            }
            else
            {
                steps.AddRange(new double[6]);
                foreach (int sign in new[] { 1, -1, 1, -1, 1, -1, -1, 1, 1, 1 })
                    steps.Add(sign * 3 * Math.PI / 4);
                List<int> payload = new List<int>();
                for (int i = 0; i < 16 + 27 * 8 + 16; i++)
                    payload.Add(i >= 16 && i < 16 + 27 * 8 ? (0x0F >> (i % 8)) & 1 : i % 2);
                double[] dqpsk = { Math.PI / 4, -Math.PI / 4, 3 * Math.PI / 4, -3 * Math.PI / 4 };   // bits 00, 10, 01, 11
                for (int i = 0; i < payload.Count; i += 2)
                    steps.Add(dqpsk[payload[i] + 2 * payload[i + 1]]);
                steps.AddRange(new[] { Math.PI / 4, Math.PI / 4 });
            }

            const int sps = 10, lead = 200;
            int gfskEnd = (lead + bits.Count) * sps, end = gfskEnd + steps.Count * sps;
            double[] nrz = new double[gfskEnd + lead * sps];
            for (int i = 0; i < bits.Count; i++)
                for (int j = 0; j < sps; j++)
                    nrz[(lead + i) * sps + j] = bits[i] == 1 ? 1 : -1;
            double sigma = Math.Sqrt(Math.Log(2)) / (2 * Math.PI * 0.5) * sps;
            double[] taps = new double[4 * sps + 1];
            double sum = 0;
            for (int k = 0; k < taps.Length; k++)
                sum += taps[k] = Math.Exp(-0.5 * Math.Pow((k - 2 * sps) / sigma, 2));
            List<double> iq = new List<double>();
            double phase = 0;
            for (int n = 0; n < end + lead * sps; n++)
            {
                if (n < gfskEnd)
                {
                    double shaped = 0;
                    for (int k = 0; k < taps.Length; k++)
                    {
                        int m = n + k - 2 * sps;
                        if (m >= 0 && m < nrz.Length)
                            shaped += taps[k] / sum * nrz[m];
                    }
                    phase += 2 * Math.PI * 0.32 * 0.5e6 * shaped / 10e6;
                }
                else if (n < end && (n - gfskEnd) % sps == 0)
                {
                    phase += steps[(n - gfskEnd) / sps];
                }
                double a = n < lead * sps || n >= end ? 0 : n < gfskEnd ? amplitude : edrAmplitude;
                iq.Add(a * Math.Cos(phase + 2 * Math.PI * offsetHz * n / 10e6));
                iq.Add(a * Math.Sin(phase + 2 * Math.PI * offsetHz * n / 10e6));
            }
            return iq;
        }

        /// <summary>The samples, I and Q each plus uniform noise of that peak-to-peak width.</summary>
        internal static string WriteIq(List<double> iq, double sampleRate, double noise = 0)
        {
            Random random = new Random(1);
            return IqFile.Signal(n => new System.Numerics.Complex(iq[2 * n] + noise * (random.NextDouble() - 0.5),
                iq[2 * n + 1] + noise * (random.NextDouble() - 0.5)), sampleRate, iq.Count / 2);
        }
    }
}
