using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    /// <summary>What the hardware stand-ins owe the jobs: the file at one RF for a run, captures at the rate and IF
    /// bandwidth asked for, the correction sets an engine owns. (The FFT scaling src's callers assume: CellularJobTests'
    /// CombinedGsm ORFS carrier.)</summary>
    public class StandInTests
    {
        // The carrier tracking captures the file at the centre, which places it there; the spot sweep 100 kHz up sees
        // the -40 dBc spur 100 kHz up in the file, through its 1 kHz RBW: -40 dBc in 1 kHz, -70 dBc/Hz.
        [Fact]
        public void SpotSweepSeesTheSpurWhereTheCaptureLeftTheFile()
        {
            SpotFrequency spot = null;
            string file = IqFile.Signal(n => 0.1 + Complex.FromPolarCoordinates(0.001, 2 * Math.PI * 100e3 * n / 1e6),
                1e6, 4000);
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpotFrequency", file, m => spot = (SpotFrequency)m,
                "SpotOffset=100e3", "ResolutionBW=1000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(-70, spot.SSB, 1);
        }

        // A 1 MHz OBW span with a 10 kHz RBW asks the step for about 1 MHz of IF bandwidth; the capture of 10 MHz
        // noise brings that much, which the step's spectrum spans: 99 % of the power lies in 99 % of it.
        [Fact]
        public void SequencerObwSpansTheIfBandwidthAskedFor()
        {
            Random random = new Random(3);
            Func<double> gauss = () =>
                Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
            string noise = IqFile.Signal(n => new Complex(gauss(), gauss()) * 0.05, 10e6, 20000);
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", noise, "--radio", "WLAN", "--meas", "Occupied",
                "Duration=0.001", "Wlan.Obw.ObwSpan=1e6", "Wlan.Obw.ObwResolutionBW=10000");
            Assert.Equal(0, exitCode);
            Assert.InRange(double.Parse(results["0.0.Occupied.1"], CultureInfo.InvariantCulture), 0.96e6, 1.0e6);
        }

        // A swept scan of a range handed in: the range's own sweep handler gets the engine's correction groups, and
        // its trace peaks at the tone, 20 kHz above the range's centre, at the tone's power.
        [Fact]
        public void FreqScanSweepsTheRangeHandedIn()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.FreqScan", IqFile.Tone(0.1, 20e3, 1e6, 4000), m =>
                ((FreqScan)m).RangeParametersArray = new ArrayList { new FreqScan.RangeParameters { RangeNumber = 1,
                    StartFrequency = 0.9999e9, StopFrequency = 1.0001e9, Points = 201, ResolutionBW = 1e3,
                    ResolutionBWX = 1e3, VideoBandwidth = 1e3, SweepTime = 0.01 } }, "ScanMode=Swept");
            Assert.Equal(0, run.ExitCode);
            // MacHost prints the range's results record: "[1={RangeNumber=1, ValidPoints=201, ResultTrace=[[...], ...]}]".
            string text = run.Results["RangeResultsTable"];
            text = text.Substring(text.IndexOf("ResultTrace=[[") + 14);
            double[] trace = text.Substring(0, text.IndexOf(']')).Split(',').Take(201).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(120, Array.IndexOf(trace, trace.Max()));
            Assert.Equal(IqFile.ToneDbm(0.1), trace.Max(), 1);
        }
    }
}
