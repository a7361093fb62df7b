using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Mac.Tests
{
    /// <summary>WLAN list-sequencer jobs (WLANListSequencerMac, chosen by a WlessLAN standard; ListSequencerMac for WLAN) run as `MacHost sequence` runs them.</summary>
    public class WlanSequencerJobTests
    {
        // A 1 MHz tone sampled at 50 MHz (whole cycles in the file); the WLAN steps capture 20 MHz of it at 25 MHz.
        static string Tone()
        {
            return IqFile.Tone(0.1, 1e6, 50e6, 10000);
        }

        // TxPower's result 0 is the channel power (ListSequencerWLANTxPowerResults.ChannelPower). The general
        // sequencer's WLAN radio (ListSequencerMac) has no main-channel measurement here: its capture and power
        // channel take the WLAN EVM interface's 802.11a IF bandwidth (25 MHz); result 3 is the Tx power.
        [Theory]
        [InlineData("WlessLAN11a", "TxPower", 0)]
        [InlineData("WLAN", "PowerAccumulation", 3)]
        public void PowerMeasuresTheTonePower(string radio, string meas, int result)
        {
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", Tone(), "--radio", radio, "--meas", meas, "Duration=0.0002");
            Assert.Equal(0, exitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), double.Parse(results["0.0." + meas + "." + result], CultureInfo.InvariantCulture), 0.25);
        }

        [Fact]
        public void TxPowerIntegratesOverTheIntegrationBandwidthSet()
        {
            // The 1 MHz tone lies outside a 1 MHz integration band about the carrier.
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", Tone(), "--radio", "WlessLAN11a", "--meas", "TxPower",
                "Duration=0.0002", "WLAN11AG.TxPower.IntegrationBW=1e6");
            Assert.Equal(0, exitCode);
            Assert.True(double.Parse(results["0.0.TxPower.0"], CultureInfo.InvariantCulture) < IqFile.ToneDbm(0.1) - 30);
        }

        [Fact]
        public void SpectrumPeaksAtTheTone()
        {
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", Tone(), "--radio", "WlessLAN11a", "--meas", "Spectrum", "Duration=0.0002");
            Assert.Equal(0, exitCode);
            // The trace: 3001 points over the capture's 20 MHz IF bandwidth about the centre.
            double[] trace = results["0.0.Spectrum.0"].Trim('[', ']').Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(3001, trace.Length);
            int peak = Array.IndexOf(trace, trace.Max());
            Assert.Equal(IqFile.ToneDbm(0.1), trace[peak], 1);
            Assert.InRange((peak - 1500) * 20e6 / 3000, 1e6 - 30e3, 1e6 + 30e3);
        }

        [Fact]
        public void CombinedSemMeasuresTheToneInTheStitchedSpectrum()
        {
            // Three acquisitions (carrier, one 20 MHz spectrum span above, one below) are stitched into a 60 MHz
            // trace; the program's SEM settings describe it (60 MHz span, the spectrum's 100 kHz RBW). 25 MHz
            // sampling gives the 20 MHz spectrum span.
            int exitCode;
            var results = SequencerJobTests.Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 1e6, 25e6, 10000), "--radio", "WlessLAN11a", "--meas", "Spectrum",
                "Duration=0.0002", "Acquisitions=3", "WLAN11AG.SEM.SemChanSpan=60e6", "WLAN11AG.SEM.SemChanResBw=100e3");
            Assert.Equal(0, exitCode);
            // Result 1 is the reference channel power (read as noise, 0.24 dB below a tone's), 2 the peak frequency.
            Assert.InRange(double.Parse(results["CombinedSem.0.1"], CultureInfo.InvariantCulture), IqFile.ToneDbm(0.1) - 0.5, IqFile.ToneDbm(0.1));
            Assert.InRange(double.Parse(results["CombinedSem.0.2"], CultureInfo.InvariantCulture), 1e9 + 1e6 - 30e3, 1e9 + 1e6 + 30e3);
        }
    }
}
