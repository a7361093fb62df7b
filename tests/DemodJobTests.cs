using Xunit;

namespace Mac.Tests
{
    public class DemodJobTests
    {
        [Fact]
        public void PvTWlanAveragesToneOverBurstTime()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvTWlan", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["BurstFound"]);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MeanPower"), 1);
        }

        [Fact]
        public void GmskEdgePvTGivesToneMagnitudeSquared()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.GmskEdgePvT", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.01, run.Numbers("IQ_Data_MagSqr")[0], 4);
        }

        [Fact]
        public void QpskevmKeepsFileSamples()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.Qpskevm", IqFile.Tone(0.1, 250e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(1e6, run.Number("SampleRate"));
            double[] iq = run.Numbers("IqRawData");
            // A quarter of the sample rate: the second sample is a quarter turn on.
            Assert.Equal(0.1, iq[0], 4);
            Assert.Equal(0.0, iq[2], 4);
            Assert.Equal(0.1, iq[3], 4);
        }

        [Fact]
        public void PvTGivesToneMagnitudeSquared()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvT", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.01, run.Numbers("IQ_Data_MagSqr")[0], 4);
            Assert.Equal(1e-6, run.Number("Actual_SampleInterval"), 9);
        }

        [Fact]
        public void PvT1xevRunsOnFileSampleInterval()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvT1xev", IqFile.Tone(0.1, 100e3, 2e6));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.5e-6, run.Number("Actual_SampleInterval"), 9);
        }
    }
}
