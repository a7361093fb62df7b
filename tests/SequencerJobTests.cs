using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Mac.Tests
{
    /// <summary>List-sequencer jobs run as `MacHost sequence` runs them (ListSequencerMac through MacFactory).</summary>
    public class SequencerJobTests
    {
        internal static Dictionary<string, string> Sequence(out int exitCode, params string[] args)
        {
            return Sequence(out exitCode, null, args);
        }

        /// <summary>As Sequence, with the program handing the sequencer settings of its own in prepare.</summary>
        static Dictionary<string, string> Sequence(out int exitCode, Action<Agilent.SA.MAC.ListSequencerMac> prepare, params string[] args)
        {
            StringWriter output = new StringWriter();
            exitCode = MacHost.Program.Sequence(new List<string>(args), output, prepare);
            return HostRun.ParseResults(output.ToString());
        }

        /// <summary>A 10 kHz tone at 0.1 V for the first half of the points, then at 0.05 V.</summary>
        static string TwoLevelTone(double sampleRate, int points)
        {
            return IqFile.Signal(n => System.Numerics.Complex.FromPolarCoordinates(n < points / 2 ? 0.1 : 0.05,
                2 * Math.PI * 10e3 * n / sampleRate), sampleRate, points);
        }

        [Fact]
        public void PowerAccumulationMeasuresTheTonePower()
        {
            string iq = IqFile.Tone(0.1, 100e3);
            int exitCode;
            var results = Sequence(out exitCode, "--iq", iq, "--radio", "NONE", "--meas", "PowerAccumulation");
            Assert.Equal(0, exitCode);
            // Result 3 of the Basic power measurement is the Tx power (ListSequencerBasicTxPowerResults.TxPower).
            Assert.Equal(IqFile.ToneDbm(0.1), double.Parse(results["0.0.PowerAccumulation.3"], CultureInfo.InvariantCulture), 2);
        }

        [Fact]
        public void PhaseFreqErrorMeasuresTheToneOffset()
        {
            int exitCode;
            var results = Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 100e3), "--radio", "NONE", "--meas", "PhaseFreqError");
            Assert.Equal(0, exitCode);
            // Result 1 is the frequency error (ListSequencerBasicPhaseFreqResults.FreqError); 0 is the limit verdict.
            Assert.Equal(100e3, double.Parse(results["0.0.PhaseFreqError.1"], CultureInfo.InvariantCulture), 0);
            Assert.Equal("1", results["0.0.PhaseFreqError.0"]);
        }

        [Fact]
        public void PhaseFreqErrorMeasuresThePhaseDeviation()
        {
            // A 100 kHz tone phase-modulated by 0.1 rad at 10 kHz: its mean deviation from the fitted line is 0.2/pi rad.
            string iq = IqFile.Signal(n => System.Numerics.Complex.FromPolarCoordinates(0.1,
                2 * Math.PI * 100e3 * n / 1e6 + 0.1 * Math.Sin(2 * Math.PI * 10e3 * n / 1e6)), 1e6, 10000);
            int exitCode;
            var results = Sequence(out exitCode, "--iq", iq, "--radio", "NONE", "--meas", "PhaseFreqError");
            Assert.Equal(0, exitCode);
            // Result 2 is the phase error in degrees (ListSequencerBasicPhaseFreqResults.PhaseError).
            Assert.Equal(0.2 / Math.PI * 180 / Math.PI, double.Parse(results["0.0.PhaseFreqError.2"], CultureInfo.InvariantCulture), 0.1);
        }

        [Fact]
        public void RawIqDataGivesTheTonePower()
        {
            int exitCode;
            // The step captures at 80 MHz: whole cycles of the tone in the file resample without a break.
            var results = Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 100e3, 1e6, 4000), "--radio", "NONE",
                "--meas", "BasicIQData");
            Assert.Equal(0, exitCode);
            // Result 6 is the average amplitude in dBm (ListSequencerBasicIQDataResults.AvgAmp).
            Assert.Equal(IqFile.ToneDbm(0.1), double.Parse(results["0.0.BasicIQData.6"], CultureInfo.InvariantCulture), 2);
        }

        // WLAN's SEM takes the 100 kHz RBW of its standard (the program's setting).
        [Theory]
        [InlineData("NONE", "BasicPsd", null)]
        [InlineData("WLAN", "Sem", "Wlan.Sem.SemChanResBw=100e3")]
        public void SpectrumMaskFindsTheTonePowerAndFrequency(string radio, string meas, string setting)
        {
            int exitCode;
            var args = new List<string> { "--iq", IqFile.Tone(0.1, 100e3, 10e6, 10000), "--radio", radio, "--meas", meas };
            if (setting != null)
                args.Add(setting);
            var results = Sequence(out exitCode, args.ToArray());
            Assert.Equal(0, exitCode);
            // Result 1 is the reference (channel) power, read as noise (0.24 dB below a tone's power), 2 the peak frequency.
            Assert.InRange(double.Parse(results["0.0." + meas + ".1"], CultureInfo.InvariantCulture), IqFile.ToneDbm(0.1) - 0.5, IqFile.ToneDbm(0.1));
            Assert.InRange(double.Parse(results["0.0." + meas + ".2"], CultureInfo.InvariantCulture), 1e9 + 95e3, 1e9 + 105e3);
        }

        // At another channel RBW WLAN's SEM makes no 100 kHz trace: the step marks it unavailable and measures on.
        [Fact]
        public void WlanSemMeasuresAtAnotherChannelRbw()
        {
            int exitCode;
            var results = Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 100e3, 10e6, 10000), "--radio", "WLAN", "--meas", "Sem",
                "Wlan.Sem.SemChanResBw=30e3");
            Assert.Equal(0, exitCode);
            Assert.InRange(double.Parse(results["0.0.Sem.1"], CultureInfo.InvariantCulture), IqFile.ToneDbm(0.1) - 0.5, IqFile.ToneDbm(0.1));
        }

        [Fact]
        public void BluetoothObwFindsTheToneOffset()
        {
            int exitCode;
            var results = Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 100e3), "--radio", "Bluetooth", "--meas", "Occupied");
            Assert.Equal(0, exitCode);
            // Result 2 is the transmit frequency error (ListSequencerObwResults.TransmitFreqError).
            Assert.InRange(double.Parse(results["0.0.Occupied.2"], CultureInfo.InvariantCulture), 99e3, 101e3);
        }

        [Theory]
        [InlineData("Bluetooth", "Bluetooth.BtObw.ObwResolutionBW")]
        [InlineData("WLAN", "Wlan.Obw.ObwResolutionBW")]
        public void ObwIsNarrowOnAToneAndTheBandWidthOnNoise(string radio, string rbwSetting)
        {
            // 2.5 MHz sampling: a 2 MHz spectrum. A tone, then noise flat over +-500 kHz (1001 tones of random phase,
            // 1 ms periodic); with a 10 kHz RBW the tone's 99 % bandwidth is about 2.2 RBW, the noise's about 990 kHz.
            Random random = new Random(1);
            double[] phases = new double[1001];
            for (int k = 0; k < phases.Length; k++)
                phases[k] = 2 * Math.PI * random.NextDouble();
            foreach (bool noise in new[] { false, true })
            {
                string iq = IqFile.Signal(n =>
                {
                    System.Numerics.Complex v = 0;
                    for (int k = noise ? 0 : 600; k < (noise ? phases.Length : 601); k++)
                        v += System.Numerics.Complex.FromPolarCoordinates(0.1 / Math.Sqrt(noise ? phases.Length : 1),
                            2 * Math.PI * (k - 500) * 1e3 * n / 2.5e6 + phases[k]);
                    return v;
                }, 2.5e6, 2500);
                int exitCode;
                var results = Sequence(out exitCode, "--iq", iq, "--radio", radio, "--meas", "Occupied", rbwSetting + "=10000");
                Assert.Equal(0, exitCode);
                // Result 1 is the occupied bandwidth (ListSequencerObwResults.OccupiedBandwidth).
                double obw = double.Parse(results["0.0.Occupied.1"], CultureInfo.InvariantCulture);
                if (noise)
                    Assert.InRange(obw, 960e3, 1020e3);
                else
                    Assert.InRange(obw, 10e3, 40e3);
            }
        }

        [Fact]
        public void AveragingTwoCapturesGivesTheirMeanPower()
        {
            // 1 ms of a 10 kHz tone at 0.1 V, then 1 ms at 0.05 V: two 1 ms averages see one level each.
            string iq = TwoLevelTone(1e6, 2000);
            int exitCode;
            var results = Sequence(out exitCode, "--iq", iq, "--radio", "NONE", "--meas", "PowerAccumulation", "AverageCount=2");
            Assert.Equal(0, exitCode);
            // The Tx power (result 3) averaged in linear power.
            double mean = 10 * Math.Log10((Math.Pow(10, IqFile.ToneDbm(0.1) / 10) + Math.Pow(10, IqFile.ToneDbm(0.05) / 10)) / 2);
            Assert.Equal(mean, double.Parse(results["0.0.PowerAccumulation.3"], CultureInfo.InvariantCulture), 2);
        }

        [Theory]
        [InlineData("Wcdma")]
        [InlineData("LteFdd")]
        [InlineData("Evdo")]
        [InlineData("Cdma2k")]
        public void CellularAcpIsRefusedWithoutTheSequenceAnalyzerLicence(string radio)
        {
            // The program hands ACP its channel table (one 3.84 MHz carrier); the measurement then needs the
            // sequence-analyzer licence, which is refused: a measurement error and no results.
            var carrier = new Agilent.SA.MAC.AcpChannelParameters { Name = "Carrier", IsEnable = true, IsCarrier = true, IntegBW = 3.84e6 };
            var table = new System.Collections.Hashtable { { carrier.Name, carrier } };
            int exitCode;
            var results = Sequence(out exitCode, lseq =>
            {
                var acp = radio == "Wcdma" ? lseq.Wcdma.Acp : radio == "LteFdd" ? lseq.LteFdd.Acp : radio == "Evdo" ? lseq.Evdo.Acp : lseq.Cdma2k.Acp;
                acp.ChannelParametersTable = table;
            }, "--iq", IqFile.Tone(0.1, 100e3, 12.5e6, 10000), "--radio", radio, "--meas", "Acp");
            Assert.Equal(0, exitCode);
            Assert.Contains("MEAS_MEASUREMENT_ERROR", results["SequenceIntegrity"]);
        }

        [Theory]
        [InlineData("Acp")]
        [InlineData("IBEM")]
        public void BluetoothChannelPowerFindsTheToneChannel(string meas)
        {
            // The Bluetooth band measurements capture at 2.441 GHz; the tone 1 MHz above lies in the 2.442 GHz channel.
            int exitCode;
            var results = Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 1e6, 100e6, 10000), "--radio", "Bluetooth",
                "--meas", meas, "Frequency=2.442e9", "Duration=0.0001");
            Assert.Equal(0, exitCode);
            // Result 2 is the Tx channel power (ListSequencerBtPowerResults.TxRefPower).
            Assert.Equal(IqFile.ToneDbm(0.1), double.Parse(results["0.0." + meas + ".2"], CultureInfo.InvariantCulture), 1);
        }

        [Fact]
        public void BluetoothAcpTakesTheNearestChannelAsTheTxChannel()
        {
            // A Tx frequency 200 kHz off the 2.442 GHz channel centre: that channel, holding the tone, is the Tx channel.
            int exitCode;
            var results = Sequence(out exitCode, "--iq", IqFile.Tone(0.1, 1e6, 100e6, 10000), "--radio", "Bluetooth",
                "--meas", "Acp", "Frequency=2.4422e9", "Duration=0.0001");
            Assert.Equal(0, exitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), double.Parse(results["0.0.Acp.2"], CultureInfo.InvariantCulture), 1);
        }

        [Fact]
        public void MeasurementsRunOnAPoolThreadNamedBefore()
        {
            // The task manager runs each measurement on a pool thread, which keeps a name once given (set only once).
            bool ran = false;
            var action = new Agilent.SA.MAC.SequenceMeasAction("Sequencer Analyzer.Acp");
            action.AddWorkingItem(() => ran = true);
            var thread = new System.Threading.Thread(() => { System.Threading.Thread.CurrentThread.Name = "Basic Meas 0"; action.ProcessWorkingList(); });
            thread.Start();
            thread.Join();
            Assert.True(ran);
        }

        [Fact]
        public void BluetoothIbspMeasuresTheEdrPacketChannel()
        {
            // A 2-DH1 packet at 0.05 V on a 10 mV noise floor, 1 MHz below the 2.441 GHz capture: in the 2.440 GHz
            // channel, 2 MHz from the Tx channel, so summed whole (band 4; the step's 11 MHz capture's first whole channel
            // is 2.436 GHz). Its EDR part holds 76 % (-1.2 dB) of its power there; the spectrum, the mean plus about three
            // deviations over the FFT windows and peak-held at the edges, reads up to 3.7 dB more.
            string iq = BluetoothVideoJobTests.WriteIq(BluetoothVideoJobTests.BluetoothPacket(0.05, -1e6, 0.05), 10e6, 1e-2);
            int exitCode;
            var results = Sequence(out exitCode, "--iq", iq, "--radio", "Bluetooth", "--meas", "IBSP", "Frequency=2.442e9", "Duration=0.0007");
            Assert.Equal(0, exitCode);
            Assert.Equal("INTEGRITY_OK", results["SequenceIntegrity"]);
            double[] bands = results["0.0.IBSP." + (int)Agilent.SA.MAC.ListSequencerBtPowerResults.BandPowersArray].Trim('[', ']')
                .Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Assert.InRange(bands[4] - IqFile.ToneDbm(0.05), -1.2, 2.5);
        }

        [Fact]
        public void DiscretePAvTMeasuresTheStepBetweenTwoLevels()
        {
            // 2 ms at 625 kHz: a 10 kHz tone at 0.1 V for 1 ms, then at 0.05 V (6.02 dB lower).
            string iq = TwoLevelTone(625e3, 1250);
            int exitCode;
            var results = Sequence(out exitCode, "--iq", iq, "--radio", "NONE", "--meas", "DiscretePvT", "Duration=0.002",
                "BasicDiscretePAvTFilterType=Narrow", "BasicDiscretePAvTStepCount=2",
                "BasicDiscretePAvTIntervalCenterTime=0.0005,0.0015", "BasicDiscretePAvTIntervalWidth=0.0004,0.0004");
            Assert.Equal(0, exitCode);
            // Result 1 is the power per step: the first absolute (dBm), the others relative to it; result 3 the frequency.
            string[] power = results["0.0.DiscretePvT.1"].Trim('[', ']').Split(',');
            Assert.Equal(IqFile.ToneDbm(0.1), double.Parse(power[0], CultureInfo.InvariantCulture), 2);
            Assert.Equal(20 * Math.Log10(0.5), double.Parse(power[1], CultureInfo.InvariantCulture), 2);
            Assert.StartsWith("[10000,", results["0.0.DiscretePvT.3"]);
        }
    }
}
