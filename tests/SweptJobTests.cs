using Xunit;

namespace Mac.Tests
{
    public class SweptJobTests
    {
        [Fact]
        public void ObwFindsToneAtItsPower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.Obw", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
        }

        [Fact]
        public void ChannelPowerIntegratesToneInsideBand()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.ChannelPower", IqFile.Tone(0.1, 100e3),
                "IntegrationBW=500000", "ResolutionBW=10000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("ChannelPowerResult"), 0);
        }

        [Fact]
        public void ChannelPowerRefusesBandWiderThanSpan()
        {
            // The default 5 MHz integration band does not fit the 1 MHz span: the engine reports -999.
            HostRun run = HostRun.Run("Agilent.SA.MAC.ChannelPower", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(-999, run.Number("ChannelPowerResult"));
        }

        [Fact]
        public void RfPowerFindsTonePeak()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.RfPower", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TracePeak"), 1);
        }

        [Fact]
        public void ZeroSpanMeasuresTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.ZeroSpan", IqFile.Tone(0.1, 0.0),
                "DataAmount=1001", "PowerCalcEnable=true");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("Power"), 1);
        }

        [Fact]
        public void ListSweepPowerStepFindsTonePeak()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.ListSweepPowerStep", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxCurRfEnvPwr"), 1);
        }

        [Fact]
        public void MonitorSpectrumCompletesWithOneTrace()
        {
            // One simultaneous trace (the default): traces 2 and 3 are left out instead of failing the run.
            HostRun run = HostRun.Run("Agilent.SA.MAC.MonitorSpectrum", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(601, run.Number("NumValidBuckets"));
        }

        [Fact]
        public void FreqCounterCountsToneInFirstBand()
        {
            // The first band sweeps 10 kHz to 300 kHz around the file: the tone 100 kHz above its centre is at 255 kHz.
            HostRun run = HostRun.Run("Agilent.SA.MAC.FreqCounter", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.InRange(run.Number("CounterResult"), 255e3 - 250, 255e3 + 250);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
        }

        [Fact]
        public void ToiFromTwoTonesAndTheirThirdOrderProducts()
        {
            // Tones at -7 dBm, products 40 dB below them: intercept -7 + 40 / 2 = 13 dBm.
            string path = System.IO.Path.GetTempFileName();
            var text = new System.Text.StringBuilder("1E-06\n");
            for (int n = 0; n < 4096; n++)
            {
                System.Numerics.Complex v = 0;
                foreach (var tone in new[] { (-50e3, 0.1), (50e3, 0.1), (-150e3, 0.001), (150e3, 0.001) })
                {
                    v += System.Numerics.Complex.FromPolarCoordinates(tone.Item2, 2 * System.Math.PI * tone.Item1 * n * 1e-6);
                }
                text.Append(v.Real.ToString("R", System.Globalization.CultureInfo.InvariantCulture)).Append('\t')
                    .AppendLine(v.Imaginary.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            }
            System.IO.File.WriteAllText(path, text.ToString());
            HostRun run = HostRun.Run("Agilent.SA.MAC.Toi", path, "DoZSpan=false");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(1e9 + 50e3, run.Number("UpperToneFreq"), 0);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("LowerToneAmpl"), 1);
            Assert.Equal(13.0, run.Number("TOI"), 0);
        }

        [Fact]
        public void FSPSweepTraceReadsToneAtCentre()
        {
            // A 2 kHz span inside the 10 kHz resolution filter: every point reads the tone's power.
            HostRun run = HostRun.Run("Agilent.SA.MAC.FSPSweepMac", IqFile.Tone(0.1, 0), "Span=2000", "ResolutionBW=10000");
            Assert.Equal(0, run.ExitCode);
            Assert.All(run.Numbers("SpectrumTrace"), v => Assert.Equal(IqFile.ToneDbm(0.1), v, 0));
        }
    }
}
