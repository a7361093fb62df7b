using System;
using System.Globalization;
using System.IO;
using System.Text;
using Xunit;

namespace Mac.Tests
{
    public class IqPowerJobTests
    {
        [Fact]
        public void CcdfAveragePowerIsTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.Ccdf", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("AveragePower"), 1);
            // A tone's envelope is flat: no sample lies above its average.
            Assert.Equal(0.0, run.Number("PeakResPower"), 2);
        }

        [Fact]
        public void FspIqAveragePowerIsTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.FSPIqMac", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("AveragePower"), 1);
        }

        [Fact]
        public void ListPowerStepMeanIsTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.ListPowerStep", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            // The job reads power as 10*log10(V^2) + 10 dB (its VOLTS_SQ_TO_0DBM_FOR_50OHM convention).
            Assert.Equal(10 * Math.Log10(0.1 * 0.1) + 10, run.Number("MeanCurPwr"), 1);
            Assert.Equal(0.1, run.Number("MaxCurIQPwr"), 3);
        }

        [Fact]
        public void TxPowerIsTonePower()
        {
            // The tone sits well inside the job's channel low-pass filter.
            HostRun run = HostRun.Run("Agilent.SA.MAC.TxPower", IqFile.Tone(0.1, 5e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("CurrentOutputPwr_Averaged"), 1);
        }

        [Fact]
        public void EtcTimingPeakIsTonePeak()
        {
            // Buffering is on by default and BufferCount numbers the capture (1 for the first).
            HostRun run = HostRun.Run("Agilent.SA.MAC.EtcTiming", IqFile.Tone(0.1, 100e3), "BufferCount=1");
            Assert.Equal(0, run.ExitCode);
            // The job reads the peak voltage into 100 ohm.
            Assert.Equal(10 * Math.Log10(0.1 * 0.1 / 100 / 0.001), run.Number("PeakPower_dBm"), 1);
        }

        [Fact]
        public void TdscdmaIqFindsSlotZeroBurstPower()
        {
            // Slot 0: 662.5 us on, 50 us after the capture starts (the pre-trigger), at 1 MHz.
            string path = Path.Combine(Path.GetTempPath(), "mac-burst-" + Guid.NewGuid().ToString("N") + ".txt");
            StringBuilder text = new StringBuilder("1E-06\n");
            for (int n = 0; n < 6000; n++)
            {
                double a = n >= 50 && n < 713 ? 0.1 : 1e-5;
                text.Append((a * Math.Cos(2 * Math.PI * 5e3 * n / 1e6)).ToString("R", CultureInfo.InvariantCulture)).Append('\t')
                    .AppendLine((a * Math.Sin(2 * Math.PI * 5e3 * n / 1e6)).ToString("R", CultureInfo.InvariantCulture));
            }
            File.WriteAllText(path, text.ToString());
            HostRun run = HostRun.Run("Agilent.SA.MAC.TdscdmaIq", path, "NoiseFloor=-60");
            Assert.Equal(0, run.ExitCode);
            Assert.StartsWith("[True, False", run.Results["SlotActiveState"]);
            // Without the RRC filter the samples carry the job's 1.0785742 amplitude correction.
            Assert.Equal(IqFile.ToneDbm(0.1) + 20 * Math.Log10(1.0785742), run.Numbers("SlotPower")[0], 1);
        }

        [Fact]
        public void ComplexSpectrumPeakIsTonePower()
        {
            // The tone sits on FFT bin 100 of 1024, so no scalloping loss.
            HostRun run = HostRun.Run("Agilent.SA.MAC.ComplexSpectrum", IqFile.Tone(0.1, 100 * 1e6 / 1024));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxFftPwr"), 1);
        }

        [Fact]
        public void WaveformMeanIsTonePower()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.Waveform", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MeanCurPwr"), 1);
            Assert.Equal(0.0, run.Number("PeakToMeanRatio"), 3);
        }

        [Fact]
        public void WidebandObtPAvTFirstStepIsTonePower()
        {
            // One step, no frequency offset: a steady carrier at the centre frequency.
            HostRun run = HostRun.Run("Agilent.SA.MAC.WidebandObtPAvT", IqFile.Tone(0.1, 0));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("InitAmplitude"), 1);
            Assert.Equal(0.0, run.Number("InitPhase"), 1);
        }
    }
}
