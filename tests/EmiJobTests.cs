using Xunit;

namespace Mac.Tests
{
    public class EmiJobTests
    {
        [Fact]
        public void DisturbanceAnalyzerRunsToTheEnd()
        {
            // Its traces come from the acquisition handler's detectors; the post-process must finish
            // with only the first trace present.
            HostRun run = HostRun.Run("Agilent.SA.MAC.DisturbanceAnalyzer", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
        }
    }
}
