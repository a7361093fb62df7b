using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Mac.Tests
{
    /// <summary>List-sequencer demodulation steps (EVM through the VSA engine stand-in) run as `MacHost sequence` runs them.</summary>
    public class SequencerEvmJobTests
    {
        [Fact]
        public void BasicEvmRunsThroughTheEngine()
        {
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 100e3), "--radio", "NONE", "--meas", "BasicEvm");
            Assert.Equal(0, exitCode);
            Assert.Equal("INTEGRITY_OK", results["SequenceIntegrity"]);
            // Result 1 is the frequency error in ppm, worked out from the engine's (empty) frequency error.
            Assert.Equal("0", results["0.0.BasicEvm.1"]);
        }

        [Fact]
        public void BluetoothEvmFindsNoPacketInATone()
        {
            // The EVM step is added by the GeneralModAcc bit and answers to BTEVM.
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 100e3), "--radio", "Bluetooth", "--meas", "GeneralModAcc,BTEVM");
            Assert.Equal(0, exitCode);
            Assert.Equal("INTEGRITY_OK", results["SequenceIntegrity"]);
            // Result 20 is the radio format: no packet found leaves it not available.
            Assert.Equal("-999", results["0.0.BTEVM.20"]);
        }

        [Fact]
        public void WlanModAccuracyRunsThroughTheEngine()
        {
            // A tone sampled at 50 MHz gives the IF bandwidth WLAN needs; the step reads the OFDM outputs to the end.
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 1e6, 50e6, 10000), "--radio", "WLAN",
                "--meas", "GeneralModAcc,BwWlanTerminalEvm", "Duration=0.0002");
            Assert.Equal(0, exitCode);
            Assert.Equal("INTEGRITY_OK", results["SequenceIntegrity"]);
            Assert.False(results.ContainsKey("Conflict"));
            // Result 0 is the frequency error, the engine's (empty) value.
            Assert.Equal("0", results["0.0.BwWlanTerminalEvm.0"]);
        }

        [Theory]
        [InlineData("GSM", "Pfer")]
        [InlineData("EDGE", "Pvt,Orfs,Evm,GsmLoopbackBer")]
        public void GsmModeStepsAreRefusedByTheLicenceCheck(string radio, string meas)
        {
            // GSM finds its mode interface (GSM and Gsm name one standard), as EDGE steps do in one sequence; each step
            // builds its measurement and is refused by the licence check.
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 100e3), "--radio", radio, "--meas", meas);
            Assert.Equal(0, exitCode);
            foreach (string step in meas.Split(','))
                Assert.True(results.ContainsKey("0.0." + step + ".0"), step);
            Assert.Equal("MEAS_MEASUREMENT_ERROR", results["SequenceIntegrity"]);
        }

        [Fact]
        public void WlanSwitchMimoEvmMergesTwoAntennas()
        {
            // A primary acquisition and one cooperating (a further antenna) are analysed as one two-stream burst:
            // streams 1 and 2 get a verdict (pass on the engine's empty EVM), stream 3 none.
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 1e6, 50e6, 10000), "--radio", "WLAN",
                "--meas", "WLANSwitchMimoEvm", "Duration=0.0002", "Acquisitions=2", "Cooperation=OPT_AUX");
            Assert.Equal(0, exitCode);
            Assert.Equal("INTEGRITY_OK", results["SequenceIntegrity"]);
            Assert.Equal(new[] { "0", "0", "0", "-1" }, new[] { 0, 1, 2, 3 }.Select(r => results["0.0.WLANSwitchMimoEvm." + r]));
        }
    }
}
