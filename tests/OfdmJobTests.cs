using System;
using System.IO;
using System.Text;
using Xunit;

namespace Mac.Tests
{
    public class OfdmJobTests
    {
        /// <summary>The job reports the rate of its capture: 1.25 x its 25 MHz IF bandwidth, whatever the file's.</summary>
        [Fact]
        public void SpectralFlatnessWlanReportsItsCaptureRate()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpectralFlatnessWlan", IqFile.Tone(0.1, 100e3, 2e6));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(31.25e6, run.Number("SampleRate"), 0);
        }

        [Fact]
        public void CombinedFixWimaxEnvelopePeakIsTheTone()
        {
            // The envelope is 10 log(I^2 + Q^2) plus this job's 10 dB (0.1 V^2 is 0 dBm): 0.01 V^2 gives -10 dBm.
            // A tone of whole cycles in the file, which the job's 1.5625 MHz capture resamples without a break.
            HostRun run = HostRun.Run("Agilent.SA.MAC.CombinedFixWimax", IqFile.Tone(0.1, 100e3, 10e6, 4000), "RfEnvelopeOn=True");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(-10, run.Number("MaxRfEnvPower"), 2);
        }

        /// <summary>LTE EVM keeps the file's samples as its raw IQ trace (demodulation goes through the engine).</summary>
        [Theory]
        [InlineData("Agilent.SA.MAC.LteCevmMac")]
        [InlineData("Agilent.SA.MAC.LteCevmMacFdd")]
        public void LteCevmKeepsTheFileSamples(string type)
        {
            HostRun run = HostRun.Run(type, IqFile.Tone(0.05, 100e3, 10e6));
            Assert.Equal(0, run.ExitCode);
            double[] iq = run.Numbers("RawIqDataFloat");
            Assert.Equal(0.05, iq[0], 6);
            Assert.Equal(0.05 * System.Math.Cos(2 * System.Math.PI * 0.01), iq[2], 6);
            Assert.Equal(0.05 * System.Math.Sin(2 * System.Math.PI * 0.01), iq[3], 6);
        }

        /// <summary>The LTE-Advanced and multi-standard EVM jobs demodulate one carrier (handed in by MacHost) through
        /// the engine; the carrier's pre-demodulation time trace is the capture, the file's samples.</summary>
        [Theory]
        [InlineData("Agilent.SA.MAC.LteAdvEvmMac")]
        [InlineData("Agilent.SA.MAC.MsrCevmMac")]
        public void CarrierEvmTimeTraceIsTheFileSamples(string type)
        {
            float[] iq = new float[4];
            HostRun run = HostRun.Run(type, IqFile.Tone(0.05, 100e3, 10e6), m =>
            {
                var engine = m is Agilent.SA.MAC.LteAdvEvmMac ? ((Agilent.SA.MAC.LteAdvEvmMac)m).CalcEngines[0]
                    : (Agilent.SA.MAC.Msr.BebopCalcEngine)((Agilent.SA.MAC.MsrCevmMac)m).CalcEngines[0];
                engine.IsRawMainTimeActive = true;
                m.Completed += (s, e) => ((Agilent.Common.MemoryManager.ArraySegmentEx<float>)engine.CalcEngineOutputData["ltePreDemodTimeV"]).CopyTo(iq, 0, 0, 4);
            });
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.05, iq[0], 6);
            Assert.Equal(0.05 * System.Math.Cos(2 * System.Math.PI * 0.01), iq[2], 6);
            Assert.Equal(0.05 * System.Math.Sin(2 * System.Math.PI * 0.01), iq[3], 6);
        }

        [Fact]
        public void WlanFftSemReadsItsOneValueALineFile()
        {
            // This job reads its own layout: the sample interval, then I and Q on lines of their own.
            StringBuilder text = new StringBuilder("3.3333333333333335E-08\n");
            for (int n = 0; n < 4096; n++)
                text.Append("0.1\n0\n");
            string path = Path.Combine(Path.GetTempPath(), "mac-col-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text.ToString());
            Agilent.SA.MAC.WlanFftSemMac meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanFftSemMac", path, m => meas = (Agilent.SA.MAC.WlanFftSemMac)m,
                "DataSourceSimulationType=Replay");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("True", run.Results["CaptureSuccess"]);
            Assert.Equal(4096, run.Number("ActualAcquisitionPoints"));
            // A constant I of 0.1 V is a tone at the centre: the middle of the 5001-point spectrum.
            Assert.Equal(IqFile.ToneDbm(0.1), meas.m_instSpectrum[2500], 1);
            // The file's spectrum is the measurement's trace.
            Assert.Equal(IqFile.ToneDbm(0.1), meas.SemSpectrumV[2500], 1);
        }

        [Fact]
        public void WlanFftSemFirstAveragedRunSeedsTheAverage()
        {
            // With averaging on, the first run's capture starts the average (count 1): the trace is the tone's power.
            StringBuilder text = new StringBuilder("3.3333333333333335E-08\n");
            for (int n = 0; n < 4096; n++)
                text.Append("0.1\n0\n");
            string path = Path.Combine(Path.GetTempPath(), "mac-col-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text.ToString());
            Agilent.SA.MAC.WlanFftSemMac meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanFftSemMac", path, m => meas = (Agilent.SA.MAC.WlanFftSemMac)m,
                "DataSourceSimulationType=Replay", "Average State=True", "Average Number=2");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), meas.SemSpectrumV[2500], 1);
        }

        [Fact]
        public void WlanIbspFftPowersAreTheTones()
        {
            // 8 channels of 1 MHz across an 8 MHz capture (at 10 MHz from the 50 MHz file): a 0.1 V tone at -2.35 MHz
            // falls in channel 1, a 0.05 V one at +0.6 MHz in channel 4 (whole cycles in the file).
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanIbspFFT", IqFile.Signal(n =>
                System.Numerics.Complex.FromPolarCoordinates(0.1, -2 * Math.PI * 2.35e6 * n / 50e6)
                + System.Numerics.Complex.FromPolarCoordinates(0.05, 2 * Math.PI * 0.6e6 * n / 50e6), 50e6, 10000),
                "TotalSpan=8e6", "IFBW=8e6", "ChanBW=1e6", "ResolutionBW=100000");
            Assert.Equal(0, run.ExitCode);
            double[] channels = run.Numbers("ChanPowers");
            Assert.Equal(8, channels.Length);
            Assert.Equal(IqFile.ToneDbm(0.1), channels[1], 0);
            Assert.Equal(IqFile.ToneDbm(0.05), channels[4], 0);
            Assert.True(channels[5] < IqFile.ToneDbm(0.05) - 30);
        }

        [Fact]
        public void WlanIbspSweepChannelPowerIsTheTone()
        {
            // Channel 0 after the envelope at TxFrequency: 100 bins of 10 kHz (the program's RBW and the bin RBW) from
            // 473.505 MHz; the tone is at 474.1 MHz.
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanIbsp.WlanIbspSweep", IqFile.Tone(0.1, 100e3),
                "IndexToExecute=0", "TotalChannel=1", "TxFrequency=474e6", "StartFrequency=473.505e6", "ChanBW=1e6", "ResolutionBW=10e3");
            Assert.Equal(0, run.ExitCode);
            Assert.InRange(run.Numbers("BandPowers")[0], IqFile.ToneDbm(0.1) - 0.2, IqFile.ToneDbm(0.1) + 0.2);
            Assert.InRange(run.Number("TotalPower"), IqFile.ToneDbm(0.1) - 0.2, IqFile.ToneDbm(0.1) + 0.2);
        }

        /// <summary>
        /// The flexible OFDM jobs acquire and demodulate with the capture and carrier settings the program hands over
        /// (one capture of 100 us, one carrier: one guard interval, empty tables) and run to the end through the engine.
        /// </summary>
        [Theory]
        [InlineData("Agilent.SA.MAC.NR5GEvm", typeof(Agilent.SA.MAC.NR5GEvmDemodSetting))]
        [InlineData("Agilent.SA.MAC.CustomOfdm", typeof(Agilent.SA.MAC.CustomOfdmDemodSetting))]
        public void FlexOfdmEvmAcquiresTheCapture(string type, Type settingType)
        {
            string iq = IqFile.Tone(0.05, 100e3, 10e6);
            HostRun run = HostRun.Run(type, iq, m =>
            {
                object setting = Activator.CreateInstance(settingType);
                foreach (System.Reflection.PropertyInfo property in settingType.GetProperties())
                {
                    if (property.PropertyType.IsArray && property.CanWrite)
                        property.SetValue(setting, Array.CreateInstance(property.PropertyType.GetElementType(), 0));
                }
                settingType.GetProperty("GuardIntervalPerSymbol").SetValue(setting, new[] { 0.125f });
                Agilent.SA.MAC.MccMacIQMeasBase meas = (Agilent.SA.MAC.MccMacIQMeasBase)m;
                meas.DemodSettings.Add((Agilent.SA.MAC.IMccDemodSetting)setting);
                meas.AcqConfigs.Add(new Agilent.SA.MAC.Msr.IQAcqConfigWithAtten
                    { DataSourceLocation = Path.GetFullPath(iq), AcquisitionTime = 100e-6 });
            });
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(100e-6, run.Number("ActualAquisitionTime"), 9);
            Assert.Equal(0.05, run.Numbers("IqRawData")[0], 6);
        }

        /// <summary>A capture config taken twice (RunNumber 2) is demodulated with its own carrier's settings on each run.</summary>
        [Theory]
        [InlineData("CustomOfdm")]
        [InlineData("NR5GEvm")]
        public void CaptureConfigTakenTwiceIsDemodulatedEachRun(string type)
        {
            string iq = IqFile.Tone(0.05, 100e3, 10e6);
            HostRun run = HostRun.Run("Agilent.SA.MAC." + type, iq, m =>
            {
                var setting = (Agilent.SA.MAC.IMccDemodSetting)Activator.CreateInstance(m.GetType().Assembly.GetType("Agilent.SA.MAC." + type + "DemodSetting"));
                foreach (System.Reflection.PropertyInfo property in setting.GetType().GetProperties())
                {
                    if (property.PropertyType.IsArray && property.CanWrite)
                        property.SetValue(setting, Array.CreateInstance(property.PropertyType.GetElementType(), 0));
                }
                setting.GetType().GetProperty("GuardIntervalPerSymbol").SetValue(setting, new[] { 0.125f });
                Agilent.SA.MAC.MccMacIQMeasBase meas = (Agilent.SA.MAC.MccMacIQMeasBase)m;
                meas.DemodSettings.Add(setting);
                meas.AcqConfigs.Add(new Agilent.SA.MAC.Msr.IQAcqConfigWithAtten
                    { DataSourceLocation = Path.GetFullPath(iq), AcquisitionTime = 100e-6, RunNumber = 2 });
            });
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.05, run.Numbers("IqRawData")[0], 6);
        }

        /// <summary>The job reports the rate of its capture: 1.25 x its 10 MHz IF bandwidth, not the file's 20 MHz.</summary>
        [Fact]
        public void WlanEvmReportsItsCaptureRate()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanEvmMac", IqFile.Tone(0.05, 100e3, 20e6));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(12.5e6, run.Number("SampleRate"), 0);
            Assert.Equal(80e-9, run.Number("Actual_SampleInterval"), 12);
        }

        /// <summary>
        /// A two-segment standard made from a file of one value a line takes segment 1's values, then segment 2's, and
        /// the job ends once the engine has run on them.
        /// </summary>
        [Fact]
        public void WlanEvmTwo80CaptureFromFileFillsBothSegments()
        {
            StringBuilder text = new StringBuilder("1E-08\n");
            for (int n = 1; n <= 16; n++)
                text.Append(n).Append('\n');
            string path = Path.Combine(Path.GetTempPath(), "mac-col-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text.ToString());
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanEvmMac", path, "DataSource=CaptureBuffer",
                "DataSourceSimulationType=MakeCaptureFromFile", "RadioStd=AC80p80");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6, 7, 8 }, run.Numbers("IqRawDataVr"));
            Assert.Equal(new double[] { 9, 10, 11, 12, 13, 14, 15, 16 }, run.Numbers("IqRawDataVrSeg2"));
            Assert.Equal("True", run.Results["BebopSuccess"]);
        }

        /// <summary>With no linked analyzers the local capture is the whole capture: the job takes the file's samples.</summary>
        [Fact]
        public void WlanEvmMimoCapturesWithNoRemoteInstruments()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanEvmMimoMac", IqFile.Tone(0.05, 125e3, 20e6, 4000));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(0.05 * Math.Sin(2 * Math.PI * 125e3 / run.Number("SampleRate")), run.Numbers("IqRawDataVr")[3], 6);
        }

        /// <summary>Mobile WiMAX modulation accuracy runs past the engine to its own power measurement of the region.</summary>
        [Fact]
        public void WiMaxOfdmaModAccChannelPowerIsTheTone()
        {
            // The analysed region (6.72 ms by default) must lie within the capture for its spectrum to hold the file.
            // Its channel power is kept in a variable only, which the host prints under its name.
            HostRun run = HostRun.Run("Agilent.SA.MAC.WiMaxOfdmaModAccMac", IqFile.Tone(0.1, 100e3, 10e6), "AcquisitionTime=0.01");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("WiMAX-OFDMA Channel Power"), 1);
        }

        /// <summary>An instance made for acquisition only, switched to the full mode before Setup, runs it to its channel power.</summary>
        [Fact]
        public void WiMaxOfdmaAcquisitionOnlyInstanceRunsTheFullMode()
        {
            string iqFile = IqFile.Tone(0.1, 100e3, 10e6);
            Agilent.Physics.InputSignal.Start(iqFile, double.NaN);
            var meas = new Agilent.SA.MAC.WiMaxOfdmaModAccMac(Agilent.SA.MAC.WiMaxOfdmaModAccMac.WiMaxModAccMode.IqAcqOnly)
            {
                BebopServer = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IBebopServer>()
            };
            meas.Initialize(null);
            meas.AddParentArrayManagerObserver(new Agilent.SA.MAC.ArrayManagerObserver());
            meas.DataSourceLocationType = Agilent.SA.MAC.PhysicsEnums.LocationType.File;
            meas.DataSourceLocation = Path.GetFullPath(iqFile);
            meas.AcquisitionTime = 0.01;
            meas.Enabled = true;
            meas.PrepareResources();
            meas.Mode = Agilent.SA.MAC.WiMaxOfdmaModAccMac.WiMaxModAccMode.All;
            var done = new System.Threading.ManualResetEvent(false);
            meas.Completed += (s, e) => done.Set();
            meas.Setup();
            meas.Execute();
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            Assert.Equal(IqFile.ToneDbm(0.1), (double)meas.Variables["WiMAX-OFDMA Channel Power"].Value, 1);
        }

        /// <summary>A demodulator handed to Initialize stays with its owner, enabled, when the measurement is disposed.</summary>
        [Fact]
        public void WiMaxOfdmaDisposeLeavesAGivenEngineToItsOwner()
        {
            var server = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IBebopServer>();
            var engine = new Agilent.SA.MAC.BebopOfdmaEvmHandler(server);
            var meas = new Agilent.SA.MAC.WiMaxOfdmaModAccMac { BebopServer = server };
            meas.Initialize(engine);
            meas.Enabled = true;
            meas.Dispose();
            Assert.True(engine.Enabled);
        }

        /// <summary>Max-hold averaging of the first run holds the spectral flatness of every subcarrier.</summary>
        [Fact]
        public void WiMaxOfdmaMaxHoldFlatnessCoversTheSubcarriers()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.WiMaxOfdmaModAccMac", IqFile.Tone(0.1, 100e3, 10e6),
                "AcquisitionTime=0.01", "AvgStateOn=true", "AverageType=Maximum");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(run.Number("NumSubcarriers"), run.Numbers("Averaged ABS Spectral Flatness Amplitude").Length);
        }

        /// <summary>An uplink burst wrapped by symbol passes over an inactive ranging region instead of colliding with it.</summary>
        [Fact]
        public void WiMaxOfdmaUplinkBurstWrapsPastInactiveRanging()
        {
            var zone = new Agilent.SA.MAC.WiMaxOfdmaUplinkZone { SymbolLength = 12, LastSymInFrame = 20, WrapType = Agilent.SA.MAC.WiMaxVsaOFDMAWrapType.vsaOFDMAWrapTypeSym };
            zone.Add(new Agilent.SA.MAC.WiMaxOfdmaUplinkBurst { UplinkBurstType = Agilent.SA.MAC.WiMaxVsaOFDMAUplinkBurstType.vsaOFDMAUplinkBurstTypeCDMA, Active = false, SymInterval = 3, SubchInterval = 2 });
            zone.Add(new Agilent.SA.MAC.WiMaxOfdmaUplinkBurst { AllocType = Agilent.SA.MAC.WiMaxVsaOFDMABurstAllocType.vsaOFDMABurstAllocTypeWrap, SymInterval = 12 });
            zone.Update();
            HostRun run = HostRun.Run("Agilent.SA.MAC.WiMaxOfdmaModAccMac", IqFile.Tone(0.1, 100e3, 10e6),
                m => ((Agilent.SA.MAC.IMacEngine)m).Variables["Uplink Zone Info (WiMaxUplinkZone class)"].Value = zone,
                "AcquisitionTime=0.01", "wmanOfdmaLinkType=vsaOFDMASubFrameTypeUp", "Definition=vsaOFDMADefinitionMapFile");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("False", run.Results["ZoneCollision"]);
        }

        /// <summary>An uplink zone that holds no bursts yet is measured, with no active burst.</summary>
        [Fact]
        public void WiMaxOfdmaUplinkZoneWithoutBurstsRuns()
        {
            var zone = new Agilent.SA.MAC.WiMaxOfdmaUplinkZone { SymbolLength = 12, LastSymInFrame = 20 };
            zone.Update();
            HostRun run = HostRun.Run("Agilent.SA.MAC.WiMaxOfdmaModAccMac", IqFile.Tone(0.1, 100e3, 10e6),
                m => ((Agilent.SA.MAC.IMacEngine)m).Variables["Uplink Zone Info (WiMaxUplinkZone class)"].Value = zone,
                "AcquisitionTime=0.01", "wmanOfdmaLinkType=vsaOFDMASubFrameTypeUp");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("False", run.Results["ActiveBurstExist"]);
        }

        [Fact]
        public void WlanFftSemMimoFileSpectrumIsKeptPerChannel()
        {
            // Two channels (SemMIMOType Mimo) stored one after the other, one value a line: constant I of 0.1 V, then
            // 0.05 V (tones at the centre, the middle of the 5001-point spectrum). The file path computes each
            // channel's spectrum in turn into the same trace, so the last channel's stays there, and merges each
            // channel's spectrum into its own result.
            StringBuilder text = new StringBuilder("5E-08\n");
            for (int n = 0; n < 8192; n++)
                text.Append(n < 4096 ? "0.1\n0\n" : "0.05\n0\n");
            string path = Path.Combine(Path.GetTempPath(), "mac-col-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text.ToString());
            Agilent.SA.MAC.WlanFftSemMIMOMac meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.WlanFftSemMIMOMac", path, m => meas = (Agilent.SA.MAC.WlanFftSemMIMOMac)m,
                "SemMIMOType=Mimo", "DataSourceSimulationType=None");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.05), meas.m_traceSegments[0].Y[2500], 1);
            Assert.Equal(IqFile.ToneDbm(0.1), meas.SemSpectrumMIMOChanV[0][2500], 1);
            Assert.Equal(IqFile.ToneDbm(0.05), meas.SemSpectrumMIMOChanV[1][2500], 1);
            // Each channel holds 4096 of the file's samples.
            Assert.Equal(4096, run.Number("ActualAcquisitionPoints"));
        }
    }
}
