using System;
using Xunit;

namespace Mac.Tests
{
    public class BluetoothVideoJobTests
    {
        // The digital video EVM jobs demodulate through the VSA engine; the IQ they hand it is read from the file.
        [Theory]
        [InlineData("Agilent.SA.MAC.EVMDigitalVideoMac", "IqRawDataVr")]
        [InlineData("Agilent.SA.MAC.DVBT2EVMMac", "IqRawDataVr")]
        [InlineData("Agilent.SA.MAC.ISDBTEvmMac", "IqRawDataV")]
        [InlineData("Agilent.SA.MAC.DTMBEvmMac", "IqRawDataVr")]
        [InlineData("Agilent.SA.MAC.CMMBEvmMac", "IqRawDataV")]
        [InlineData("Agilent.SA.MAC.MediaFLOEvmMac", "IqRawDataV")]
        public void VideoEvmReadsTheFileIq(string type, string rawData)
        {
            HostRun run = HostRun.Run(type, IqFile.Tone(0.1, 100e3, 10e6));
            Assert.Equal(0, run.ExitCode);
            double[] iq = run.Numbers(rawData);
            double phase = 2 * Math.PI * 100e3 / 10e6;
            Assert.Equal(0.1, iq[0], 5);
            Assert.Equal(0.0, iq[1], 5);
            Assert.Equal(0.1 * Math.Cos(phase), iq[2], 5);
            Assert.Equal(0.1 * Math.Sin(phase), iq[3], 5);
        }

        // Bluetooth ACP and in-band emission integrate the FFT spectrum into 1 MHz channels; TxFrequency names the
        // channel at the centre (1 GHz) holding the tone; the zero-padded FFT reads it at its power.
        [Theory]
        [InlineData("Agilent.SA.MAC.BTAcpFFT")]
        [InlineData("Agilent.SA.MAC.IbemFFT")]
        public void BluetoothFftChannelHoldsTonePower(string type)
        {
            HostRun run = HostRun.Run(type, IqFile.Tone(0.1, 250e3, 10e6, 8192), "TxFrequency=1e9");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TxRefPower"), 1);
        }

        // The swept forms sum ten 100 kHz zero-span buckets a channel; the file sits at TxFrequency (2402 MHz), so a
        // tone 950 kHz up lies in the +1 MHz channel (2402.5 to 2403.5 MHz). With an RBW well under the bucket spacing
        // only its own bucket sees it, and the channel holds the tone's power.
        [Theory]
        [InlineData("Agilent.SA.MAC.BTAcpSweep")]
        [InlineData("Agilent.SA.MAC.IbemSweep")]
        public void BluetoothSweepChannelHoldsTonePower(string type)
        {
            HostRun run = HostRun.Run(type, IqFile.Tone(0.05, 950e3, 10e6, 8192), "ResolutionBW=30e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05), run.Number("Pos1MHzTxPower"), 0.2);
        }

        // In-band spurious averages the upper five 100 kHz buckets of the +1 MHz channel: a tone 1.25 MHz up sits in
        // one of them (RBW under the spacing), so the result is its power less 10*log10(5).
        [Fact]
        public void IbspSweepUpperHalfAveragesTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.Ibsp.IbspSweep", IqFile.Tone(0.05, 1250e3, 10e6, 8192),
                "ResolutionBW=30e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05) - 10 * Math.Log10(5), run.Number("Pos500kHzTxPower"), 1);
        }

        [Fact]
        public void TransmitAnalysisEnvelopePeakIsToneMagnitude()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.TransmitAnalysis", IqFile.Tone(0.05, 250e3, 10e6, 8192));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.05 * 0.05, run.Number("MaxRfEnvPower"), 6);
        }
    }
}
