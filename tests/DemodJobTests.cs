using System;
using System.IO;
using System.Linq;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    public class DemodJobTests
    {
        [Fact]
        public void PvTWlanAveragesToneOverBurstTime()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvTWlan", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["BurstFound"]);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MeanPower"), 1);
        }

        /// <summary>A burst time longer than the capture (10.7 ms) averages the trace, not what lies past its end.</summary>
        [Fact]
        public void PvTWlanAveragesNoFurtherThanTheTrace()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvTWlan", IqFile.Tone(0.1, 100e3), "BurstTime=0.02");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MeanPower"), 1);
        }

        [Fact]
        public void QpskevmKeepsFileSamples()
        {
            // Asked for 800 kHz of IF bandwidth, the job captures at the file's 1 MHz.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Qpskevm", IqFile.Tone(0.1, 250e3), "IFBW=8e5");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(1e6, run.Number("SampleRate"));
            double[] iq = run.Numbers("IqRawData");
            // A quarter of the sample rate: the second sample is a quarter turn on.
            Assert.Equal(0.1, iq[0], 4);
            Assert.Equal(0.0, iq[2], 4);
            Assert.Equal(0.1, iq[3], 4);
        }

        [Fact]
        public void PvTFindsBurstAboveFloor()
        {
            // A 2 ms burst from 1 ms on: the window opens 0.2 ms (the display margin) before it.
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvT", Bursts(1e6, 12000, 1000, 2000, 5000), "NoiseFloor=-100",
                "IFBW=8e5", "StepsToExecute=IqAcqAndBurstSync");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["BurstFound"]);
            Assert.Equal(0.8e-3, run.Number("LatestDisplayStartTime"), 9);
            Assert.Equal(0.2e-3, run.Numbers("BurstStartTime")[0], 9);
            Assert.Equal(2e-3, run.Numbers("BurstWidthTime")[0], 5);
            // The threshold is ThresholdLevel (-20 dB) under the burst's peak.
            Assert.Equal(IqFile.ToneDbm(0.1) - 20, run.Numbers("BurstThresholdResult")[0], 3);
        }

        [Fact]
        public void GmskEdgePvTFindsNormalBurstInSlotZero()
        {
            // 543 us bursts once a 4.615 ms frame, in time slot 0.
            HostRun run = HostRun.Run("Agilent.SA.MAC.GmskEdgePvT", Bursts(1e6, 12000, 200, 543, 4615), "NoiseFloor=-100",
                "IFBW=8e5");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["BurstFound"]);
            Assert.Equal(543e-6, run.Numbers("BurstWidthTime")[0], 5);
            Assert.Equal(IqFile.ToneDbm(0.1) - 30, run.Numbers("BurstThresholdResult")[0], 3);
        }

        [Fact]
        public void GmskEdgePvTStartsTheDisplayAtSlotZeroWhenTheFirstBurstIsInSlotTwo()
        {
            // One burst a frame, in time slot 2: the display backs up two slots (2 x 577 points) from it.
            HostRun run = HostRun.Run("Agilent.SA.MAC.GmskEdgePvT", Bursts(1e6, 12000, 1454, 543, 4615), "NoiseFloor=-100",
                "IFBW=8e5", "MaxNumOfBurstsToFind=8", "TimeSlot=2");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["BurstFound"]);
            Assert.Equal(2 * 577e-6, run.Numbers("BurstStartTime")[0], 9);
        }

        [Fact]
        public void PvT1xevFindsIdleSlotBurst()
        {
            // Pilot/MAC bursts of 182 us in the middle of each 833 us half slot.
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvT1xev", Bursts(1e6, 28000, 525, 182, 833), "IFBW=8e5",
                "StepsToExecute=IqAcqAndBurstSync");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["BurstFound"]);
            Assert.Equal(325e-6, run.Numbers("BurstStartTime")[0], 9);
            Assert.Equal(183e-6, run.Numbers("BurstWidthTime")[0], 9);
            Assert.Equal(IqFile.ToneDbm(0.1) - 20, run.Numbers("BurstThresholdResult")[0], 3);
        }

        [Fact]
        public void AnalogDemodRFSpectrumPeaksAtTone()
        {
            // Demodulation (and so the AF spectrum) is the engine's, in buffers of the demodulation the program names
            // (MeasName); the RF spectrum is this side's FFT of its capture of the file. A 400 kHz span plans a 500 kHz
            // capture of the 1 MHz file: the 100 kHz tone lies at 500 + 100/400 * 1000, the flat top of the 3 kHz RBW a
            // point either side.
            AnalogDemod meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.AnalogDemod", IqFile.Tone(0.1, 100e3, 1e6, 4000),
                m => meas = (AnalogDemod)m, "MeasName=FM", "RFSpectrumSpan=4e5", "RFSpectrumRBW=3e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(2e-6, run.Number("SampleInterval_PreDemod"));
            double[] spectrum = meas.RFSpectrum.ToArray();
            int peak = Array.IndexOf(spectrum, spectrum.Max());
            Assert.InRange(peak, 749, 751);
            Assert.InRange(spectrum[peak] - IqFile.ToneDbm(0.1), -0.2, 0.2);
        }

        [Fact]
        public void AnalogDemodRdsTakesTheStereoBuffers()
        {
            // FM RDS demodulates in the stereo buffers (enableFMStereo), as FMStereo does; the RF spectrum is this side's.
            AnalogDemod meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.AnalogDemod", IqFile.Tone(0.1, 100e3, 1e6, 4000),
                m => meas = (AnalogDemod)m, "MeasName=FMRDS", "enableFMStereo=true", "RFSpectrumSpan=4e5", "RFSpectrumRBW=3e3");
            Assert.Equal(0, run.ExitCode);
            double[] spectrum = meas.RFSpectrum.ToArray();
            Assert.InRange(Array.IndexOf(spectrum, spectrum.Max()), 749, 751);
        }

        // Pulse metrics, their statistics, histograms and trends come from the engine; the power trace and the PDF of
        // the magnitude are this side's, computed from the capture when the program asks for the results.
        [Fact]
        public void PulseAnalysisTracesFileCapture()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.PulseAnalysis", IqFile.Tone(0.1, 250e3), "IFBW=8e5");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.1, run.Numbers("IqRawData")[3], 4);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Numbers("RawTimeTrace")[0], 3);
            // 0.1 V in bins of PdfXRange/2000 = 0.005 V: bin 20 holds every sample.
            Assert.Equal(100, run.Numbers("PdfTrace")[20], 3);
        }

        // Playback reads a window of a recording file (header, misc items, segment tags, then float I,Q pairs) at the
        // capture's rate (1 MHz, asked by 800 kHz of IF bandwidth): 1 ms is 1000 samples of the recording's 0.05 V
        // tone, not the file's 0.1 V.
        [Fact]
        public void PulseAnalysisPlaysRecordingFileWindow()
        {
            string recording = Path.Combine(Path.GetTempPath(), "mac-rec-" + Guid.NewGuid().ToString("N") + ".bin");
            using (BinaryWriter writer = new BinaryWriter(File.Create(recording)))
            {
                writer.Write(new byte[16]);
                writer.Write(0L);
                writer.Write(0L);
                writer.Write(3000 * 8L);
                for (int n = 0; n < 3000; n++)
                {
                    writer.Write((float)(0.05 * Math.Cos(2 * Math.PI * 0.1 * n)));
                    writer.Write((float)(0.05 * Math.Sin(2 * Math.PI * 0.1 * n)));
                }
            }
            HostRun run = HostRun.Run("Agilent.SA.MAC.PulseAnalysis", IqFile.Tone(0.1, 250e3), "IFBW=8e5",
                "IsPlaying=true", "RecordingFilename=" + recording, "WindowLength=1e-3", "PlaybackStop=3e-3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(1000, run.Numbers("RawTimeTrace").Length);
            Assert.Equal(IqFile.ToneDbm(0.05), run.Numbers("RawTimeTrace")[0], 3);
            Assert.Equal(100, run.Numbers("PdfTrace")[10], 3);
            Assert.Equal(1e-3, run.Number("CurrentPosition"), 9);
        }

        [Fact]
        public void DigitalDemodCapturesOneSymbolMore()
        {
            // The engine needs one symbol past the requested time: 1 ms at 1 Msymbol/s is 1001 samples.
            HostRun run = HostRun.Run("Agilent.SA.MAC.DigitalDemod", IqFile.Tone(0.1, 250e3), "IFBW=8e5",
                "AcquisitionTime=0.001",
                "DecodingState=true", "DecodingProfile=ZigBee", "RadioStandard=ZigBee");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(1001, run.Number("ActualAcquisitedPoints"));
            Assert.Equal(0.1, run.Numbers("IqRawData")[3], 4);
            // The ZigBee decoder runs on the engine's demodulated bits (none from the stand-in): no frame, packet failed.
            Assert.Equal("True", run.Results["IsDecodePacketFailed"]);
        }

        [Fact]
        public void PvTTdscdmaFindsSlotZero()
        {
            // A 675 us burst in TS0 of each 5 ms subframe, which starts after the 0.2 ms margin and 0.3 ms heading.
            HostRun run = HostRun.Run("Agilent.SA.MAC.PvTTdscdma", Bursts(1e6, 20000, 500, 675, 5000), "NoiseFloor=-100",
                "TD PvT AverageCount=0",
                "TD Expect Slot Start Time=0,675e-6,825e-6,950e-6,1625e-6,2300e-6,2975e-6,3650e-6,4325e-6",
                "TD Expect Slot Width Time=675e-6,75e-6,125e-6,675e-6,675e-6,675e-6,675e-6,675e-6,675e-6");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["SlotFound"]);
            Assert.InRange(run.Numbers("SlotWidthTime")[0], 665e-6, 685e-6);
            Assert.Equal(-999, run.Numbers("SlotPower")[1]);
            // The burst's power, raised by the Gaussian-filter correction src applies (20 log10 1.0785742 = 0.66 dB).
            Assert.Equal(IqFile.ToneDbm(0.1) + 0.66, run.Number("MeanPower"), 1);
        }

        [Fact]
        public void AudioHandsFileSamplesToEngine()
        {
            // Audio keeps its source as typed properties; a File source sends the samples straight to the engine.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Audio", IqFile.Tone(0.1, 100e3), "NumPoints=4000");
            Assert.Equal(0, run.ExitCode);
            double[] samples = run.Numbers("AudioAcqData");
            Assert.Equal(0.1, samples[0], 4);
            Assert.Equal(0.1 * Math.Cos(2 * Math.PI * 0.1), samples[1], 4);
        }

        /// <summary>0.1 V bursts of a 100 kHz tone on a 1e-4 V floor: on for width samples every period from start. The PvT
        /// jobs capture a 1 MHz file at its rate when asked for 800 kHz of IF bandwidth (IFBW=8e5).</summary>
        static string Bursts(double sampleRate, int points, int start, int width, int period)
        {
            return IqFile.Signal(n => System.Numerics.Complex.FromPolarCoordinates(
                n >= start && (n - start) % period < width ? 0.1 : 1e-4, 2 * Math.PI * 100e3 * n / sampleRate), sampleRate, points);
        }
    }
}
