using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Agilent.SA.MAC;
using Agilent.SA.MAC.LteCevm.CoderLTE;
using Xunit;

namespace Mac.Tests
{
    /// <summary>MacHost's part as the program's: settings reach the measurement's own properties, results print whole;
    /// LTE BER decodes with the transport block sizes of 3GPP TS 36.213.</summary>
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

        // The decoder's sizes (TS 36.212 5.1.2 to 5.1.4) for two entries of the TBS table. I_TBS 0 at 1 PRB: 16 bits, one
        // code block of the smallest turbo size, 40; QPSK over 12 data symbols of 12 carriers gives it 288 coded bits.
        // I_TBS 26 at 110 PRB: 75376 bits, with the CRC 75400 > 6144, so 13 blocks of 5824 (each with a CRC of its own);
        // 64QAM gives 95040 coded bits, 15840 symbols shared out 1218 each to the first 7 blocks and 1219 to the other 6.
        [Theory]
        [InlineData(0, 1, enum_Modulation.QPSK, 16, 1, 40, 288, 288)]
        [InlineData(26, 110, enum_Modulation.QAM64, 75376, 13, 5824, 6 * 1218, 6 * 1219)]
        public void LteDecoderSizesFollowTheTbsTable(int iTbs, int nPrb, enum_Modulation modulation, int tbs, int blocks, int k,
            int firstE, int lastE)
        {
            Type type = typeof(MacFactory).Assembly.GetType("Agilent.SA.MAC.LteCevm.CoderLTE.LtePhyParam");
            object param = Activator.CreateInstance(type, true);
            Func<string, object> get = name => type.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(param, null);
            Action<string, object> set = (name, value) => type.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(param, value, null);
            set("I_TBS", iTbs);
            set("N_PRB", nPrb);
            set("Modulation", modulation);
            Assert.Equal(tbs, get("TransportBlockSize"));
            Assert.Equal(blocks, get("C"));
            Assert.All((int[])get("K"), size => Assert.Equal(k, size));
            int[] e = (int[])get("E");
            Assert.Equal(new[] { firstE, lastE }, new[] { e[0], e[blocks - 1] });
            Assert.Equal(get("H"), e.Sum());
        }

        // BER from MacHost: the handler's uplink direction, set by path, keeps BER on; it reads its own file (the project's
        // layout serves: a one-value line is passed over) at 1.4 MHz's 1.92 MS/s times 2. The engine demaps each 10 ms
        // frame (20 slots, 38400 samples) into the zero soft bits of all 6 resource blocks as QPSK, 10 subframes of the
        // decoder's 6-RB code word; the file holds two frames and the window after them (76861 samples), not a third,
        // so 20 transport blocks of I_TBS 5 (504 bits) decode. All-zero soft bits decide the all-zero code word, whose
        // CRC holds, and lock the PN9 search on its all-zero state: no CRC failure, no bit error.
        [Fact]
        public void LteBerRunsFromMacHost()
        {
            string file = IqFile.Tone(0.1, 100e3, 3.84e6, 77000);
            HostRun run = HostRun.Run("Agilent.SA.MAC.LteCevmMac", file, "EnableBer=True", "BerDecoderEnable=True",
                "BebopHandler.LteLinkDirection=2", "BebopHandler.LteTransmissionBW=1", "BerDecoderTBS=5", "BerDecoderNRB=6",
                "BerFilePath=" + Path.GetDirectoryName(file), "BerFilename=" + Path.GetFileName(file));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(new double[] { 20, 0, 20 * 504, 0 }, new[] { "BerTotalBlocks", "BerBlockErrors", "BerTotalTestBits",
                "BerErrorBits" }.Select(run.Number));
        }
    }
}
