using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Mac.Tests
{
    /// <summary>MacHost's part as the program's: settings reach the measurement's own properties, results print whole.</summary>
    public class HostProgramTests
    {
        // MAMEngine keeps its RBW in a property of its own: 50 kHz (not its 200 Hz default) widens the Gaussian filter, so
        // a point 20 kHz from a tone reads it 3.01 * (2 * 20 / 50)^2 dB down.
        [Fact]
        public void MamEngineResolutionBWWidensItsFilter()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.MAMEngine", IqFile.Tone(0.1, -100e3), "Span=200000", "DataAmount=601",
                "ResolutionBW=50000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1) - 3.0103 * 0.64, run.Numbers("Data")[60], 1);
        }

        // Mode sets ISDB-T's mode (not another variable ending in "Mode"): mode 3's 1.008 ms symbols at 8 MHz, 4 symbols and
        // 2 more, guard 1/4, make the capture time. A bare end of a variable's name sets nothing.
        [Fact]
        public void IsdbtModeSetsTheCaptureTime()
        {
            string tone = IqFile.Tone(0.1, 100e3, 10e6);
            HostRun run = HostRun.Run("Agilent.SA.MAC.ISDBTEvmMac", tone, "Mode=3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(6 * 1.25 * 0.001008 * 6 / 8, run.Number("AcquisitionTime"), 9);
            Assert.NotEqual(0, MacHost.Program.Run(new List<string> { "Agilent.SA.MAC.ISDBTEvmMac", "--iq", tone, "mmMode=3" }, TextWriter.Null));
        }

        // A file without a carrier: the tracking finds none, and the status bit tells which.
        [Fact]
        public void SpotFrequencyWithoutCarrierPrintsIncorrectCarrier()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpotFrequency", IqFile.Signal(n => 0), "CarrierTracking=true");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("False", run.Results["CarrierFound"]);
            Assert.Equal("[IncorrectCarrier=Incorrect Carrier]", run.Results["StatusBits"]);
        }
    }
}
