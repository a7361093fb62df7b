using System;
using System.Globalization;
using System.Linq;
using System.Collections;
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    public class IqPowerJobTests
    {
        [Fact]
        public void CcdfAveragePowerIsTonePower()
        {
            // The file at the job's capture rate (1.5 MHz IF bandwidth, 1.875 MHz): its samples come as they are.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Ccdf", IqFile.Tone(0.1, 100e3, 1.875e6));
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
            HostRun run = HostRun.Run("Agilent.SA.MAC.ListPowerStep", IqFile.Tone(0.1, 100e3, 1.875e6));
            Assert.Equal(0, run.ExitCode);
            // The job reads power as 10*log10(V^2) + 10 dB (its VOLTS_SQ_TO_0DBM_FOR_50OHM convention).
            Assert.Equal(10 * Math.Log10(0.1 * 0.1) + 10, run.Number("MeanCurPwr"), 1);
            Assert.Equal(0.1, run.Number("MaxCurIQPwr"), 3);
        }

        [Fact]
        public void ListPowerStepMeanFollowsTheInputImpedance()
        {
            // At 75 ohm the job scales the volts by sqrt(75 / 50): the mean reads 10*log10(1.5) dB higher.
            HostRun run = HostRun.Run("Agilent.SA.MAC.ListPowerStep", IqFile.Tone(0.1, 100e3, 1.875e6), "RFInputImpedance=75");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(10 * Math.Log10(0.1 * 0.1 * 1.5) + 10, run.Number("MeanCurPwr"), 1);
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
        public void TxPowerManualBurstWidthLongerThanTheCaptureTakesAllOfIt()
        {
            // A 0.7 ms burst late in the 2 ms capture, measured over a manual width of 3 ms: the window ends at the
            // capture's end and takes all of it, so the burst's power over the whole capture.
            string path = IqFile.Signal(n => System.Numerics.Complex.FromPolarCoordinates(n >= 1200 && n < 1900 ? 0.1 : 1e-4,
                2 * Math.PI * 5e3 * n / 1e6), 1e6, 2000);
            HostRun run = HostRun.Run("Agilent.SA.MAC.TxPower", path, "MeasMethod=MeasuredBurstWidth",
                "MeasuredBurstWidthAutoMan=false", "BurstWidthInput=0.003");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1) + 10 * Math.Log10(0.35), run.Number("CurrentOutputPwr_Averaged"), 0.1);
        }

        [Fact]
        public void EtcTimingPeakIsTonePeak()
        {
            // Buffering is on by default and BufferCount numbers the capture (1 for the first); the file is at the
            // 12.5 MHz the job captures at.
            HostRun run = HostRun.Run("Agilent.SA.MAC.EtcTiming", IqFile.Tone(0.1, 100e3, 12.5e6), "BufferCount=1");
            Assert.Equal(0, run.ExitCode);
            // The job reads the peak voltage into 100 ohm.
            Assert.Equal(10 * Math.Log10(0.1 * 0.1 / 100 / 0.001), run.Number("PeakPower_dBm"), 1);
        }

        [Fact]
        public void TdscdmaIqFindsSlotZeroBurstPower()
        {
            // Slot 0: 662.5 us on, 50 us after the capture starts (the pre-trigger), at 1 MHz.
            string path = IqFile.Signal(n => System.Numerics.Complex.FromPolarCoordinates(n >= 50 && n < 713 ? 0.1 : 1e-5,
                2 * Math.PI * 5e3 * n / 1e6), 1e6, 6000);
            HostRun run = HostRun.Run("Agilent.SA.MAC.TdscdmaIq", path, "NoiseFloor=-60");
            Assert.Equal(0, run.ExitCode);
            Assert.StartsWith("[True, False", run.Results["SlotActiveState"]);
            // Without the RRC filter the samples carry the job's 1.0785742 amplitude correction.
            Assert.Equal(IqFile.ToneDbm(0.1) + 20 * Math.Log10(1.0785742), run.Numbers("SlotPower")[0], 1);
        }

        [Fact]
        public void TdscdmaIqBelowTheNoiseFloorFindsNoSlot()
        {
            // A tone at -67 dBm, under the -60 dBm noise floor: the carrier's slot power is that of no active slot.
            HostRun run = HostRun.Run("Agilent.SA.MAC.TdscdmaIq", IqFile.Tone(1e-4, 5e3, 1e6, 6000), "NoiseFloor=-60");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(-999, run.Numbers("SlotPower")[0]);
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
            HostRun run = HostRun.Run("Agilent.SA.MAC.Waveform", IqFile.Tone(0.1, 100e3, 12.5e6));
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

        /// <summary>The channel table a program hands ACP: a carrier at the centre and its lower and upper neighbours.</summary>
        static void CarrierAndAdjacentChannels(IMac meas)
        {
            Aclr aclr = (Aclr)meas;
            double width = aclr.Span / 3;
            double rbw = aclr.AcpVariables.ResolutionBw_IbwSpeed;
            double vbw = aclr.AcpVariables.VideoBw_IbwSpeed;
            aclr.ChannelParametersTable = new ArrayList
            {
                new AcpChannelParameters { Name = "Carrier", IsEnable = true, IsCarrier = true, CarrierIndex = 0,
                    IsCarrierPowerPresent = true, IsReference = true, IsLeftmostCarrier = true, IsRightmostCarrier = true,
                    CenterFrequency = aclr.CenterFrequency, IntegBW = width, InfoBW = rbw, VideoBW = vbw },
                new AcpChannelParameters { Name = "LowerOffset", IsEnable = true, IsLeftSideOffset = true,
                    CenterFrequency = aclr.CenterFrequency - width, IntegBW = width, InfoBW = rbw, VideoBW = vbw },
                new AcpChannelParameters { Name = "UpperOffset", IsEnable = true, IsRightSideOffset = true,
                    CenterFrequency = aclr.CenterFrequency + width, IntegBW = width, InfoBW = rbw, VideoBW = vbw },
            };
        }

        [Theory]
        [InlineData("IQ")]
        [InlineData("IbwSpeed")]
        [InlineData("FASTPOWER")]
        public void AclrCarrierIsTonePowerAndAdjacentChannelsAreLow(string method)
        {
            // The program hands a carrier and two adjacent channels, each a third of the 1 MHz span. The swept
            // trace is read through the Gaussian RBW's noise bandwidth (the code's 1.06 factor). The file is sampled
            // at 6.25 MHz, the rate of the IQ method's 5 MHz IF bandwidth: its capture is the 8192 points it plans.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Aclr", IqFile.Tone(0.1, 0, 6.25e6, 8192), CarrierAndAdjacentChannels,
                "MeasurementMethod=" + method, "TraceUpdateOn=true,false,false", "NoiseBandwidth=1.06");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TotalCarrierPower"), 1);
            Assert.True(RelativePower(run, "LowerOffset") < -40);
            Assert.True(RelativePower(run, "UpperOffset") < -40);
        }

        [Fact]
        public void AclrReportsTheReferenceCarrierIndex()
        {
            // The program numbers its one carrier 1; the job reports that carrier as its reference.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Aclr", IqFile.Tone(0.1, 0, 6.25e6, 8192), meas =>
            {
                CarrierAndAdjacentChannels(meas);
                ((AcpChannelParameters)((Aclr)meas).ChannelParametersTable[0]).CarrierIndex = 1;
            }, "MeasurementMethod=IbwSpeed", "TraceUpdateOn=true,false,false", "NoiseBandwidth=1.06");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(1, run.Number("ReferenceCarrierIndex"));
        }

        [Fact]
        public void AclrRbwCarrierIsTonePower()
        {
            // A carrier and a -20 dBc tone 300 kHz above it; channels 300 kHz apart (a third of a 900 kHz span), each one
            // zero-span acquisition at its centre through an RBW of its 100 kHz width. The file's signal sits at the
            // measurement's centre frequency (--rf), whichever channel the job sweeps first.
            string file = IqFile.Signal(n => 0.1 + System.Numerics.Complex.FromPolarCoordinates(0.01, 2 * Math.PI * 300e3 * n / 1e6));
            HostRun run = HostRun.Run("Agilent.SA.MAC.Aclr", file, meas =>
            {
                CarrierAndAdjacentChannels(meas);
                foreach (AcpChannelParameters channel in ((Aclr)meas).ChannelParametersTable)
                    channel.IntegBW = 100e3;
            }, "--rf", "50e6", "MeasurementMethod=RBW", "Span=900e3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TotalCarrierPower"), 1);
            Assert.Equal(-20, RelativePower(run, "UpperOffset"), 1);
            Assert.True(RelativePower(run, "LowerOffset") < -40);
        }

        [Fact]
        public void ApdHistogramHoldsTonePower()
        {
            // Place the tone on histogram bin 4 (bins are 0.1881 dB, bin 512 at CenterAmptd), among the printed values.
            double center = IqFile.ToneDbm(0.1) + 508 * 0.1881;
            HostRun run = HostRun.Run("Agilent.SA.MAC.Apd", IqFile.Tone(0.1, 100e3, 12.5e6),
                "CenterAmptd=" + center.ToString("R", CultureInfo.InvariantCulture));
            Assert.Equal(0, run.ExitCode);
            double[] histogram = run.Numbers("HistogramData");
            int peak = Array.IndexOf(histogram, histogram.Max());
            Assert.Equal(4, peak);
            Assert.Equal(histogram.Sum(), histogram[peak]);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Numbers("ApdXTrace")[peak], 1);
        }

        [Fact]
        public void ApdTracesReadBeforeTheRunAreEmpty()
        {
            double[][] before = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.Apd", IqFile.Tone(0.1, 100e3, 12.5e6),
                meas => before = new[] { ((Apd)meas).HistogramData, ((Apd)meas).ApdXTrace, ((Apd)meas).ApdYTrace });
            Assert.Equal(0, run.ExitCode);
            Assert.All(before, trace => Assert.Empty(trace));
        }

        /// <summary>Power relative to the reference of the named channel, from the printed results table.</summary>
        private static double RelativePower(HostRun run, string channel)
        {
            string table = run.Results["ChannelResultsTable"];
            int at = table.IndexOf(channel + ": ");
            Assert.True(at >= 0, table);
            string[] words = table.Substring(at + channel.Length + 2).Split(' ');
            return double.Parse(words[2], CultureInfo.InvariantCulture);
        }
    }
}
