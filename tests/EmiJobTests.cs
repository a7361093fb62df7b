using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Agilent.SA.MAC;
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
            HostRun run = HostRun.Run("Agilent.SA.MAC.DisturbanceAnalyzer", EdgeTone(), "Span=200000", "SimultaneousTraces=2");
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

        [Fact]
        public void NoiseFigureFromHotAndColdFiles()
        {
            // The cold trace is the host's file, the hot one the measurement's NoiseSourceOnSimFile: 6.02 dB apart,
            // a Y factor of 4. With 15 dB ENR and a 290 K cold source the noise figure is 15 - 10 log(Y - 1). The program
            // chooses the user calibration (InteralCal=false).
            HostRun run = HostRun.Run("Agilent.SA.MAC.NoiseFigureMac", IqFile.Tone(0.1, 100e3),
                "NoiseSourceOnSimFile=" + IqFile.Tone(0.2, 100e3), "MeasENRValue=15", "MeasTcold=290", "MeasValid=true",
                "LossBeforeDUTValue=1", "LossAfterDUTValue=1", "InteralCal=false");
            Assert.Equal(0, run.ExitCode);
            double[] results = run.Numbers("ResultArray");
            Assert.Equal(15 - 10 * Math.Log10(3), results[8], 3);
            // Uncorrected cold power in dB over kT0B (4 MHz RBW).
            Assert.Equal(IqFile.ToneDbm(0.1) - 10 * Math.Log10(4e6) + 173.9772, results[11], 1);
        }

        [Fact]
        public void SpotFrequencyTracksCarrierOfTone()
        {
            // The carrier tracking finds the tone 20 kHz above centre at its power and moves the centre onto it (on
            // setup); the tracking of the run itself then finds it there.
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpotFrequency", IqFile.Tone(0.1, 20e3, 1e6, 4000), "CarrierTracking=true");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["CarrierFound"]);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("CarrierPower"), 2);
            Assert.Equal(1e9 + 20e3, run.Number("CenterFrequency"), 20.0);
            Assert.Equal(0, run.Number("DeltaFrequency"), 20.0);
        }

        [Fact]
        public void SpotFrequencyTracksCarrierWhereRfPlacesFile()
        {
            // The file's signal sits 50 kHz above the 1 GHz centre (--rf): the tone, 20 kHz above that, is tracked there.
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpotFrequency", IqFile.Tone(0.1, 20e3, 1e6, 4000), "--rf", "1.00005e9",
                "CarrierTracking=true");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(1e9 + 70e3, run.Number("CenterFrequency"), 20.0);
        }

        [Fact]
        public void SpotFrequencyAutoTuneFindsCarrierWithoutFrequencyCounter()
        {
            // On an instrument without frequency counting the carrier search ends on its full-range sweep, at once
            // (the job waits up to 10 s for it).
            System.Collections.Hashtable db = Agilent.SA.Utils.IoUtils.SystemPlatformDatabase;
            db["FrequencyCountAvailable"] = false;
            try
            {
                var watch = System.Diagnostics.Stopwatch.StartNew();
                HostRun run = HostRun.Run("Agilent.SA.MAC.SpotFrequency", IqFile.Tone(0.1, 20e3, 1e6, 4000), "AutoTune=true");
                Assert.Equal(0, run.ExitCode);
                Assert.InRange(watch.Elapsed.TotalSeconds, 0, 5);
                Assert.Equal("True", run.Results["CarrierFound"]);
                Assert.Equal(IqFile.ToneDbm(0.1), run.Number("CarrierPower"), 2);
            }
            finally
            {
                db["FrequencyCountAvailable"] = true;
            }
        }

        // A 0.1 V carrier with a -40 dBc spur 300 kHz above it. With AM rejection (the default) the job measures the
        // phase: a spur of phase modulation (sidebands of -40 dBc each, peak phase 0.02 rad) reads -40 dBc; without it a
        // single-sideband spur does (with AM rejection it would show only its phase half, each sideband -46 dBc). The
        // phase-noise trace (601 points log-spaced over the 100 kHz to 1 MHz offsets) peaks at the spur's offset.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LogPlotFindsSpurAtItsOffsetAndLevel(bool amRejection)
        {
            Func<int, double> turn = n => 2 * Math.PI * 300e3 * n / 1e6;
            string file = IqFile.Signal(n => amRejection
                ? System.Numerics.Complex.FromPolarCoordinates(0.1, 0.02 * Math.Sin(turn(n)))
                : 0.1 + System.Numerics.Complex.FromPolarCoordinates(0.001, turn(n)));
            // With a File source LogPlot reads each offset region's recording from C:\temp\Rawdatas (on Linux, a file of
            // that name in the working directory).
            for (int region = 0; region < 8; region++)
                File.Copy(file, @"C:\temp\Rawdatas\IqRawData" + region + ".txt", true);
            LogPlot logPlot = null;
            double[] trace = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.LogPlot", file, m =>
            {
                logPlot = (LogPlot)m;
                m.Completed += (s, e) => trace = (double[])logPlot.RawTrace.Clone();
            }, "AMRejection=" + amRejection, "SpurSearchState=true");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), logPlot.CarrierPower, 2);
            int peak = Array.IndexOf(trace, trace.Max());
            Assert.Equal(300e3, 100e3 * Math.Pow(10, peak / 600.0), 3e3);
            // MacHost prints each spur's results record under its offset: "300049.9={Power=-39.9, ...}".
            var spur = System.Text.RegularExpressions.Regex.Matches(run.Results["PeakOffsetFreqAndResultsDictionary"], @"([\d.E+]+)=\{Power=([^,]+)")
                .Cast<System.Text.RegularExpressions.Match>().First(m => Math.Abs(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) - 300e3) < 3e3);
            Assert.InRange(double.Parse(spur.Groups[2].Value, CultureInfo.InvariantCulture), -41, -39);
        }

        [Fact]
        public void TunedRfLvlAveragesToneLevel()
        {
            // Range 1 asks the program for a power meter reading (CalFactor1Needed); with none attached the program
            // marks the read done and the stable measurement ends.
            // A carrier at the tuned frequency, inside the job's 1 kHz IF.
            HostRun run = HostRun.Run("Agilent.SA.MAC.TunedRfLvl", IqFile.Tone(0.1, 0), m =>
            {
                TunedRfLvl trfl = (TunedRfLvl)m;
                trfl.CalFactor1Needed += (s, e) =>
                {
                    trfl.PwrMtrReadDone = true;
                    trfl.MeasMode = Agilent.SA.Types.TunedRfLvlMeasMode.Stable;
                };
            }, "Rbw=1000", "SnrThreshold=40");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("AveragePower"), 3);
        }
    }
}
