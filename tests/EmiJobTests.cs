using System.Globalization;
using Xunit;

namespace Mac.Tests
{
    public class EmiJobTests
    {
        // A tone 100 kHz below centre sits on the first point of a 200 kHz span.
        private static string EdgeTone()
        {
            return IqFile.Tone(0.1, -100e3);
        }

        /// <summary>First value of the first trace of a printed array of traces, "[[a, b, ...], ...]".</summary>
        private static double FirstPoint(HostRun run, string name)
        {
            string text = run.Results[name].TrimStart('[');
            return double.Parse(text.Substring(0, text.IndexOf(',')), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void DisturbanceAnalyzerTraceReadsTone()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.DisturbanceAnalyzer", EdgeTone(), "Span=200000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), FirstPoint(run, "TraceResults"), 1);
        }

        [Fact]
        public void FreqScanFixedTraceReadsTone()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.FreqScan", EdgeTone(), "Span=200000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), FirstPoint(run, "ResultTrace"), 1);
        }

        [Fact]
        public void StripChartTraceReadsTone()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.StripChart", EdgeTone(), "Span=200000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), FirstPoint(run, "TraceResults"), 1);
        }

        [Fact]
        public void MamEngineTraceReadsTone()
        {
            // Its default DataAmount of 0 means "no data"; 601 points fit its 1000-point traces.
            HostRun run = HostRun.Run("Agilent.SA.MAC.MAMEngine", EdgeTone(), "Span=200000", "DataAmount=601");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(601, run.Number("NumValidPoints"));
            Assert.Equal(IqFile.ToneDbm(0.1), run.Numbers("Data")[0], 1);
        }
    }
}
