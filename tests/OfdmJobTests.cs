using Xunit;

namespace Mac.Tests
{
    public class OfdmJobTests
    {
        [Fact]
        public void SpectralFlatnessWlanTakesTheFileSampleRate()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpectralFlatnessWlan", IqFile.Tone(0.1, 100e3, 2e6));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(2e6, run.Number("SampleRate"), 0);
        }

        [Fact]
        public void CombinedFixWimaxRunsToCompleted()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.CombinedFixWimax", IqFile.Tone(0.1, 100e3, 10e6));
            Assert.Equal(0, run.ExitCode);
        }
    }
}
