using System;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    /// <summary>Faults seen from MacHost by use: results stored in one type or place and read in another.</summary>
    public class MeasurementFaultTests
    {
        /// <summary>Result getters that threw on every read (the stored type differed from the getter's cast) give a value.</summary>
        [Theory]
        [InlineData("Agilent.SA.MAC.RhoWcdmaMac", "TDpchSr", "NumOfActiveChannelsSr", "GlobalErrorV", "NormalizedCDPV",
            "SymbolPeakEVMIndex", "TDPCHNumPilotBits", "GlobalRho", "GlobalRmsEVM")]
        [InlineData("Agilent.SA.MAC.CdpWcdma", "GlobalErrorV", "SymbolErrorV", "UnnormalizedCDPV")]
        [InlineData("Agilent.SA.MAC.CombinedWcdma", "GlobalErrorV", "NormalizedCDPV", "TDPCHNumPilotBits", "NumOfActiveChannelsSr")]
        [InlineData("Agilent.SA.MAC.RLRhoCdma1xevMac", "GlobalErrorV", "UnnormalizedCDPV")]
        [InlineData("Agilent.SA.MAC.CdpCdma2k", "SymbolPowerDispVr")]
        [InlineData("Agilent.SA.MAC.BTAcpSweep", "GuardIntervalStart", "BurstFallingEdge")]
        public void FormerlyThrowingGettersGiveAValue(string type, params string[] getters)
        {
            IMac kept = null;
            HostRun run = HostRun.Run(type, IqFile.Tone(0.05, 100e3), meas => kept = meas,
                type == "Agilent.SA.MAC.CombinedWcdma" ? CellularJobTests.OneHoppingFrequency : new string[0]);
            Assert.Equal(0, run.ExitCode);
            foreach (string getter in getters)
                Assert.NotNull(kept.GetType().GetProperty(getter).GetValue(kept, null));
        }

        /// <summary>The raw IQ trace FSP IQ keeps is the file's (at the job's 12.5 MS/s), and its squared magnitude the tone's.</summary>
        [Fact]
        public void FspIqRawIqIsTheFiles()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.FSPIqMac", IqFile.Tone(0.1, 125e3, 12.5e6, 4000));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.1 * Math.Sin(2 * Math.PI * 0.01), run.Numbers("RawIQData")[3], 6);
            Assert.Equal(0.01, run.Numbers("RawIQDataMagSqr")[1], 6);
        }

        /// <summary>With no steps asked for, the wideband engine takes none and the job ends with empty step results.</summary>
        [Fact]
        public void WidebandObtPAvTWithNoStepsTakesNone()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.WidebandObtPAvT", IqFile.Tone(0.1, 0), "StepCount=0");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("[]", run.Results["AmplitudeArray"]);
        }

        /// <summary>
        /// The reverse link, set as the program sets it (the radio link, then Initialize again for the changed radio),
        /// demodulates through the uplink engine and keeps the file's samples.
        /// </summary>
        [Fact]
        public void CdpCdma2kUplinkRunsThroughTheEngine()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.CdpCdma2k", IqFile.Tone(0.05, 125e3), "RadioLink=cdma2kUplink",
                "InitializeMode=RADIO_DEV_CHANGED");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.05 * Math.Sin(2 * Math.PI * 125e3 / run.Number("SampleRateSr")), run.Numbers("IqRawDataVr")[3], 6);
        }

        /// <summary>Sequencer WLAN EVM of the OFDM (11a) and DSSS (11b) engines runs to the end.</summary>
        [Theory]
        [InlineData("WlessLAN11a")]
        [InlineData("WlessLAN11b")]
        public void SequencerWlanEvmRuns(string radio)
        {
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 1e6, 50e6, 10000), "--radio", radio,
                "--meas", "EVM", "Duration=0.0002");
            Assert.Equal(0, exitCode);
            Assert.Equal("INTEGRITY_OK", results["SequenceIntegrity"]);
        }

        /// <summary>A capture buffer of interleaved I,Q counts one acquisition point a sample pair.</summary>
        [Fact]
        public void EvdoReverseLinkCountsCaptureBufferPoints()
        {
            object points = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.Cdp1xEvdoReverselink", IqFile.Tone(0.05, 100e3, 3.84e6, 32768),
                meas => meas.Completed += (s, e) => points = ((IMacEngine)meas).Variables["ActualAcquisitionPointsSr"].Value,
                "DataSource=CaptureBuffer");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(32768, points);
        }
    }
}
