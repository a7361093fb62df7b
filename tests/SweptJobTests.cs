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
            HostRun run = HostRun.Run("Agilent.SA.MAC.ZeroSpan", IqFile.Tone(0.1, 100e3),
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
    }
}
