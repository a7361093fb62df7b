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
    }
}
