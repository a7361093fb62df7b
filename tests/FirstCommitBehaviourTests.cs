using System;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    /// <summary>Jobs whose first-commit behaviour came back.</summary>
    public class FirstCommitBehaviourTests
    {
        /// <summary>A tone 400 kHz off the carrier (offset 3 of the default list): the offset's side that holds it
        /// reads its power, low or high alike. Full-frame modulation without the Gate method is not gated: a tone on
        /// the carrier reads its power.</summary>
        [Theory]
        [InlineData(-400e3, 13, "ModAndSwitch")]
        [InlineData(400e3, 15, "ModAndSwitch")]
        [InlineData(0, 1, "FullFrameMod")]
        public void OrfsOffsetSideReadsTheTonePower(double toneHz, int result, string measType)
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.Orfs", IqFile.Tone(0.05, toneHz), CellularJobTests.OrfsTables,
                "MeasTypeSelection=" + measType);
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05), run.Numbers("MultiOffsetResults")[result], 1);
        }

        /// <summary>A slot's burst (675 us on of 5 ms, 1 ms into the file) triggers the capture. A Video or RF-burst
        /// trigger starts it 100 us early, the RF trigger (the video high-level-duration source) at the trigger: the
        /// burst's time in the data TdEvm took, as the engine's slot timing, reads 0 chips either way.</summary>
        [Theory]
        [InlineData("Video")]
        [InlineData("RFBurst")]
        [InlineData("RF")]
        [InlineData("VideoHighLevelDuration")]
        public void TdEvmTriggeredBurstReadsZeroChips(string source)
        {
            TdEvm meas = null;
            string burst = IqFile.Signal(n => n >= 12500 && n < 12500 + 8438 ? 0.1 : 0, 12.5e6, 62500);
            HostRun run = HostRun.Run("Agilent.SA.MAC.TdEvm", burst, m => meas = (TdEvm)m, "TriggerSource=" + source,
                "TriggerLevel=-30", "AcquisitionPoints=4096");
            Assert.Equal(0, run.ExitCode);
            int edge = 0;
            while (meas.IqRawData[2 * edge] < 0.05)
                edge++;
            meas.Variables["ActiveSlotIndicatorV"].Value = new float[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 };
            meas.Variables["TdscdmaAbsSubFrameRoughTimingV"].Value = new float[] { (float)(edge / meas.SampleRate), 0, 0, 0, 0, 0, 0, 0, 0 };
            meas.ReprocessResults();
            Assert.Equal(0, meas.CalculatedTimeOffsetV[0], 2);
        }

        /// <summary>A sweep completes with the tone's trace; an engine pass that ends after an abort raises no
        /// Completed.</summary>
        [Fact]
        public void FSPSweepRaisesNoCompletedAfterAnAbort()
        {
            FSPSweepMac meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.FSPSweepMac", IqFile.Tone(0.1, 0), m => meas = (FSPSweepMac)m,
                "Span=2000", "ResolutionBW=10000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Numbers("SpectrumTrace")[0], 0);
            bool completed = false;
            meas.Completed += (s, e) => completed = true;
            meas.Abort();
            meas.FSPSwpEngine.Execute();
            Assert.False(completed);
        }

        /// <summary>With a capture-buffer source, the Triggered simulation type reads the file of one value a line;
        /// the rate is the file's.</summary>
        [Fact]
        public void SpectralFlatnessWlanTriggeredCaptureBufferReadsTheFile()
        {
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "5E-07\n" + string.Concat(System.Linq.Enumerable.Repeat("0.1\n0\n", 4096)));
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpectralFlatnessWlan", path, "DataSource=CaptureBuffer",
                "DataSourceSimulationType=Triggered");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(2e6, run.Number("SampleRate"));
        }
    }
}
