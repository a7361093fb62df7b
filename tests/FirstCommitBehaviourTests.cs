using System;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    /// <summary>Jobs whose first-commit behaviour came back (issue 24).</summary>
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

        /// <summary>A Video or RF-burst trigger starts the capture 100 us early; the engine's timing of a slot on time,
        /// 100 us (plus the interpolator time) into the capture, reads 0 chips once that margin is taken off. The RF
        /// trigger (the video high-level-duration source) leaves the capture at the trigger, where the slot reads 0.</summary>
        [Theory]
        [InlineData("Video", 1e-4)]
        [InlineData("RFBurst", 1e-4)]
        [InlineData("RF", 0.0)]
        public void TdEvmTriggeredSlotOnTimeReadsZeroChips(string source, double margin)
        {
            TdEvm meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.TdEvm", IqFile.Tone(0.05, 100e3), m => meas = (TdEvm)m, "TriggerSource=" + source);
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(-margin, (double)meas.Variables["TriggerDelay"].Value);
            double interp = margin == 0 ? 0 : (double)meas.Variables["TriggerInterpolatorTimeSr"].Value;
            meas.Variables["ActiveSlotIndicatorV"].Value = new float[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 };
            meas.Variables["TdscdmaAbsSubFrameRoughTimingV"].Value = new float[] { (float)(margin + interp), 0, 0, 0, 0, 0, 0, 0, 0 };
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
