/*
 * Runs MAC measurements through HostRun against synthetic IQ files, mostly a single tone of
 * amplitude 0.1 at some offset from the file's centre, and checks the named results the host
 * reports. Each test builds a file with IqFile.Tone or IqFile.Signal and passes it, the
 * measurement's type name, an optional callback that configures the measurement object before the
 * run, and "Name=value" settings. Results are read by name through Number, Numbers or Results, or
 * from a trace copied in a Completed handler. One test changes the shared platform database and
 * puts the value back in a finally block.
 */
using Agilent.SA.MAC;
using Xunit;

namespace Mac.Tests
{
    /// <summary>
    /// Every test asserts ExitCode 0 before reading a result, so a failing run is reported as that
    /// and not as a result mismatch.
    /// </summary>
    public class SweptJobTests
    {
        [Fact]
        public void ObwFindsToneAtItsPower()
        {
            // The tone has amplitude 0.1 and sits 100 kHz above the file's centre;
            // IqFile.ToneDbm(0.1) gives the power each tone test expects.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Obw", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            // With precision 1, xUnit compares both values rounded to one decimal place, so a tone
            // power off by about 0.05 dB or less passes.
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
        }

        [Fact]
        public void ChannelPowerIntegratesToneInsideBand()
        {
            // A 500 kHz band about the centre reaches 250 kHz either side, so it holds the tone at
            // +100 kHz; precision 0 then allows about half a dB.
            HostRun run = HostRun.Run("Agilent.SA.MAC.ChannelPower", IqFile.Tone(0.1, 100e3),
                "IntegrationBW=500000", "ResolutionBW=10000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("ChannelPowerResult"), 0);
        }

        [Fact]
        public void ChannelPowerRefusesBandWiderThanSpan()
        {
            // The default 5 MHz integration band does not fit the 1 MHz span: the engine reports -999.
            HostRun run = HostRun.Run("Agilent.SA.MAC.ChannelPower", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            // Compared exactly, and with exit code 0: the engine reports the refusal as a result
            // value, not as a failed run.
            Assert.Equal(-999, run.Number("ChannelPowerResult"));
        }

        [Fact]
        public void RfPowerFindsTonePeak()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.RfPower", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("TracePeak"), 1);
        }

        // Power meter mode set up twice, then turned off, gives back the coupling it found (AC).
        [Fact]
        public void RfPowerRestoresCouplingAfterPowerMeterMode()
        {
            RfPower meas = null;
            // The callback runs before the measurement does, so the two Setup calls and the switch
            // back happen on the object the run then uses.
            HostRun run = HostRun.Run("Agilent.SA.MAC.RfPower", IqFile.Tone(0.1, 100e3), m =>
            {
                meas = (RfPower)m;
                meas.UsePowerMeter = true;
                // The second Setup runs while power meter mode is already on; the AC reading
                // afterwards holds only if this repeat does not lose the coupling found by the
                // first.
                meas.Setup();
                meas.Setup();
                meas.UsePowerMeter = false;
            });
            Assert.Equal(0, run.ExitCode);
            // DCCoupled false is the AC coupling the measurement started with.
            Assert.False(meas.AcqHandler.SAInputOutputs.DCCoupled);
        }

        [Fact]
        public void ZeroSpanMeasuresTonePower()
        {
            // Offset 0 puts the tone at the centre frequency the zero-span measurement sits on;
            // PowerCalcEnable asks for the Power result.
            HostRun run = HostRun.Run("Agilent.SA.MAC.ZeroSpan", IqFile.Tone(0.1, 0.0),
                "DataAmount=1001", "PowerCalcEnable=true");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("Power"), 1);
        }

        [Fact]
        public void ListSweepPowerStepFindsTonePeak()
        {
            HostRun run = HostRun.Run("Agilent.SA.MAC.ListSweepPowerStep", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxCurRfEnvPwr"), 1);
        }

        [Fact]
        public void MonitorSpectrumTracePeaksAtToneOnDefaults()
        {
            // The default one trace: the measurement copies the second and third traces as empty ones.
            float[] trace = null;
            // Completed fires after the run, so the handler copies the first result trace while it
            // is still filled; the assertions read that copy.
            HostRun run = HostRun.Run("Agilent.SA.MAC.MonitorSpectrum", IqFile.Tone(0.1, 100e3), meas =>
                meas.Completed += (s, e) => trace = ((Agilent.SA.MAC.MonitorSpectrum)meas).ResultTrace[0].InnerObject.ToArray());
            Assert.Equal(0, run.ExitCode);
            // 601 buckets is the measurement's default trace length.
            Assert.Equal(601, run.Number("NumValidBuckets"));
            Assert.Equal(IqFile.ToneDbm(0.1), System.Linq.Enumerable.Max(trace), 1);
        }

        [Fact]
        public void FreqCounterCountsToneInFirstBand()
        {
            // The first band sweeps 10 kHz to 300 kHz around the file: the tone 100 kHz above its centre is at 255 kHz.
            HostRun run = HostRun.Run("Agilent.SA.MAC.FreqCounter", IqFile.Tone(0.1, 100e3));
            Assert.Equal(0, run.ExitCode);
            // A window of 250 Hz either side of 255 kHz.
            Assert.InRange(run.Number("CounterResult"), 255e3 - 250, 255e3 + 250);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("MaxPower"), 1);
        }

        [Fact]
        public void ToiFromTwoTonesAndTheirThirdOrderProducts()
        {
            // Tones at -7 dBm, products 40 dB below them: intercept -7 + 40 / 2 = 13 dBm.
            string path = IqFile.Signal(n =>
            {
                System.Numerics.Complex v = 0;
                // Each tuple is (offset in Hz, amplitude): tones at ±50 kHz and products at ±150
                // kHz, where 2 × 50 − (−50) = 150; amplitude 0.001 against 0.1 is 20·log10(100) =
                // 40 dB down.
                foreach (var tone in new[] { (-50e3, 0.1), (50e3, 0.1), (-150e3, 0.001), (150e3, 0.001) })
                {
                    // n * 1e-6 takes sample n as n microseconds, that is, 1 MHz sampling.
                    v += System.Numerics.Complex.FromPolarCoordinates(tone.Item2, 2 * System.Math.PI * tone.Item1 * n * 1e-6);
                }
                return v;
            });
            // DoZSpan=false leaves the swept results as the final ones.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Toi", path, "DoZSpan=false");
            Assert.Equal(0, run.ExitCode);
            // The file's centre is 1 GHz, so the upper tone is at 1 GHz + 50 kHz.
            Assert.Equal(1e9 + 50e3, run.Number("UpperToneFreq"), 0);
            Assert.Equal(IqFile.ToneDbm(0.1), run.Number("LowerToneAmpl"), 1);
            Assert.Equal(13.0, run.Number("TOI"), 0);
        }

        [Fact]
        public void ToiWithoutFrequencyCounterGoesOnToZeroSpan()
        {
            // Without a frequency counter the swept tone frequencies stay, and the zero-span steps (on by default) end
            // the run.
            System.Collections.Hashtable db = Agilent.SA.Utils.IoUtils.SystemPlatformDatabase;
            // The database is a shared static table: the change reaches every measurement that
            // reads it until the finally block sets it back.
            db["FrequencyCountAvailable"] = false;
            try
            {
                // Only the two tones, with no products, and default settings, so the zero-span
                // steps run after the sweep.
                HostRun run = HostRun.Run("Agilent.SA.MAC.Toi", IqFile.Signal(n =>
                    System.Numerics.Complex.FromPolarCoordinates(0.1, -2 * System.Math.PI * 50e3 * n * 1e-6) +
                    System.Numerics.Complex.FromPolarCoordinates(0.1, 2 * System.Math.PI * 50e3 * n * 1e-6)));
                Assert.Equal(0, run.ExitCode);
                Assert.Equal(1e9 + 50e3, run.Number("UpperToneFreq"), 0);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests see the counter available
                // again.
                db["FrequencyCountAvailable"] = true;
            }
        }

        [Fact]
        public void FSPSweepTraceReadsToneAtCentre()
        {
            // A 2 kHz span inside the 10 kHz resolution filter: every point reads the tone's power.
            HostRun run = HostRun.Run("Agilent.SA.MAC.FSPSweepMac", IqFile.Tone(0.1, 0), "Span=2000", "ResolutionBW=10000");
            Assert.Equal(0, run.ExitCode);
            // Every one of the trace's points must round to the tone's power in whole dB.
            Assert.All(run.Numbers("SpectrumTrace"), v => Assert.Equal(IqFile.ToneDbm(0.1), v, 0));
            // "[]" is the error list printed empty.
            Assert.Equal("[]", run.Results["ErrorStatus"]);
        }

        [Fact]
        public void FSPSweepWithNoTraceDataCompletesWithThePlaceholderTrace()
        {
            // A handler that publishes its trace only as a segment leaves Data empty: the sweep ends on -999s.
            HostRun run = HostRun.Run("Agilent.SA.MAC.FSPSweepMac", IqFile.Tone(0.1, 0), "AcqHandler.UseArraySegmentEx=true");
            Assert.Equal(0, run.ExitCode);
            // The placeholder keeps the default 601-point length.
            Assert.Equal(601, run.Numbers("SpectrumTrace").Length);
            Assert.All(run.Numbers("SpectrumTrace"), v => Assert.Equal(-999, v));
        }

        [Fact]
        public void HarmonicsReadsToneAtFundamental()
        {
            // The file sits at the fundamental: harmonic 1 reads the tone, the others nothing.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Harmonics", IqFile.Tone(0.1, 0), "SimulatedData=false");
            Assert.Equal(0, run.ExitCode);
            // Ten harmonics are measured even though only the first has a signal.
            Assert.Equal(10, run.Number("NumValidSegments"));
            Assert.Equal(IqFile.ToneDbm(0.1), run.Numbers("HarmonicPower")[0], 1);
            // Harmonic 2, twice the file's centre, lies outside the captured band, so it reads
            // below -100 dBm.
            Assert.True(run.Numbers("HarmonicPower")[1] < -100);
        }

        [Fact]
        public void SemMeasuresCarrierAndQuietOffsets()
        {
            // The program hands one reference carrier at 1 GHz and an offset pair 300 to 450 kHz away.
            HostRun run = HostRun.Run("Agilent.SA.MAC.Sem", IqFile.Tone(0.1, 0), meas =>
            {
                var sem = (Agilent.SA.MAC.Sem)meas;
                // One reference carrier, whose 200 kHz integration band about 1 GHz holds the tone
                // at the centre.
                sem.RefCarriers = new System.Collections.Generic.List<Agilent.SA.MAC.Sem.RefCarrier>
                {
                    new Agilent.SA.MAC.Sem.RefCarrier
                    {
                        CenterFrequency = 1e9, Span = 400e3, IntegBW = 200e3, ResBW = 10e3, VideoBW = 100e3,
                        SweepTime = 1e-3, CalcRefTraceLength = 1001, NoiseBWRatio = 1,
                        PowerReferenceType = Agilent.SA.MAC.Sem.PowerReferenceTypeEnum.MaxPower,
                        CarrierParameters = new System.Collections.Generic.List<Agilent.SA.MAC.Sem.RefCarrier.CarrierParameter>
                        {
                            new Agilent.SA.MAC.Sem.RefCarrier.CarrierParameter { CenterFrequency = 1e9, Span = 400e3, IntegBW = 200e3 },
                        },
                    },
                };
                var offsets = new System.Collections.Generic.List<Agilent.SA.MAC.Sem.OffsetParameter>();
                // Negative first: the lower offset, 450 to 300 kHz below the carrier, fills result
                // slot 0 and the upper one slot 5.
                foreach (bool neg in new[] { true, false })
                {
                    offsets.Add(new Agilent.SA.MAC.Sem.OffsetParameter
                    {
                        StartFreq = neg ? 1e9 - 450e3 : 1e9 + 300e3, StopFreq = neg ? 1e9 - 300e3 : 1e9 + 450e3,
                        SweepTime = 1e-3, ResBW = 10e3, VideoBW = 100e3, MeasBW = 1, CalcTraceLength = 1001, NoiseBWRatio = 1,
                        LimitAbsStart = -30, LimitAbsStop = -30, LimitRelStart = -30, LimitRelStop = -30,
                        ResultOffsetIndex = neg ? 0 : 5, IsNeg = neg,
                    });
                }
                // Replaces the measurement's whole offset table with these two entries.
                sem.OffsetParametersTable = offsets;
            });
            Assert.Equal(0, run.ExitCode);
            // The total power comes back in linear units; 10·log10 turns it to dBm for the
            // comparison to the tone.
            Assert.Equal(IqFile.ToneDbm(0.1), 10 * System.Math.Log10(run.Number("MsrTotalPowerLinear")), 0);
            Assert.True(run.Numbers("OffsetIntegLevel")[0] < -100 && run.Numbers("OffsetIntegLevel")[5] < -100);
            // An offset level under -100 against -30 limits gives a margin far below zero.
            Assert.True(run.Numbers("OffsetMinMargin")[0] < 0);
        }

        [Fact]
        public void SpuriousEmissionFindsToneAboveLimit()
        {
            // The program hands one range of 1 MHz about 1 GHz and reads the range results when the run completes.
            System.Collections.ArrayList records = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.SpuriousEmission", IqFile.Tone(0.1, 100e3), meas =>
            {
                var spur = (Agilent.SA.MAC.SpuriousEmission)meas;
                // Appends one range to the list the measurement already holds.
                spur.RangeParametersArray.Add(new Agilent.SA.MAC.SpuriousEmission.RangeParameters
                {
                    StartFrequency = 1e9 - 500e3, StopFrequency = 1e9 + 500e3, ResolutionBandwith = 10e3, VideoBandwidth = 10e3,
                    Points = 1001, MaxSpuriousNumber = 10,
                });
                // Reads the first range's records once the run completes.
                meas.Completed += (s, e) =>
                    records = ((Agilent.SA.MAC.SpuriousEmission.RangeResults)spur.RangeResultsTable[0]).ResultsRecords;
            });
            Assert.Equal(0, run.ExitCode);
            // Assert.Single fails unless the range found exactly one spur, the tone, and returns
            // that record.
            var peak = (Agilent.SA.MAC.SpuriousEmissionEngine.ResultRecord)Assert.Single(records);
            Assert.Equal(1e9 + 100e3, peak.Frequency, 0);
            Assert.Equal(IqFile.ToneDbm(0.1), peak.Amplitude, 1);
            // False: the tone fails the range's limit test.
            Assert.False(peak.TestResult);
        }

        [Fact]
        public void AnalogCATVCarrierFindsVisionChromaAndAudio()
        {
            // Vision at 50.1 MHz, chroma 20 dB below at 49.8 MHz, audio 10 dB below at 50.3 MHz; vision in dBmV (50 ohm).
            string path = IqFile.Signal(n => System.Numerics.Complex.FromPolarCoordinates(0.1, 2 * System.Math.PI * 100e3 * n * 1e-6)
                + System.Numerics.Complex.FromPolarCoordinates(0.01, -2 * System.Math.PI * 200e3 * n * 1e-6)
                + System.Numerics.Complex.FromPolarCoordinates(0.1 / System.Math.Sqrt(10), 2 * System.Math.PI * 300e3 * n * 1e-6));
            // Each search range is 50 kHz about the frequency set for its carrier.
            HostRun run = HostRun.Run("Agilent.SA.MAC.AnalogCATVCarrier", path, "ResolutionBW=10000",
                "LuminanceFreq=50100000", "ChromaFreq=49800000", "Audio1Freq=50300000",
                "LuminaceSearchRange=50000", "ChromaSearchRange=50000", "Audio1SearchRange=50000");
            Assert.Equal(0, run.ExitCode);
            // 46.99 dB converts dBm to dBmV in 50 ohm.
            Assert.Equal(IqFile.ToneDbm(0.1) + 46.99, run.Number("ResVisionLevel"), 0);
            Assert.InRange(run.Number("ResVisionFreq"), 50.1e6 - 2e3, 50.1e6 + 2e3);
            // Chroma and audio come back as dB below vision: amplitude 0.01 is 20 dB under 0.1,
            // and 0.1/√10 is 10 dB under.
            Assert.Equal(20, run.Number("ResChromaLevel"), 0);
            Assert.Equal(10, run.Number("ResAudio1Level"), 0);
            // The audio frequency is reported relative to vision: 50.3 − 50.1 MHz = 200 kHz.
            Assert.InRange(run.Number("ResAudio1Freq"), 200e3 - 2e3, 200e3 + 2e3);
        }

        [Fact]
        public void AnalogCATVModDepthTraceFollowsEnvelope()
        {
            // A carrier amplitude-modulated 50 % at 1 kHz, seen in zero span: the trace swings between 1.5 and 0.5
            // times the carrier's voltage. The code leaves ResModDepth to its reader; the trace is what it measures.
            string path = IqFile.Signal(n => 0.1 * (1 + 0.5 * System.Math.Cos(2 * System.Math.PI * 1e3 * n * 1e-6)));
            double[] trace = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.AnalogCATVModDepth", path, meas =>
                meas.Completed += (s, e) => trace = ((Agilent.SA.MAC.AnalogCATVModDepth)meas).Trace.ToArray(),
                "Span=0", "SweepTime=0.004", "ResolutionBW=100000");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(601, run.Number("NumValidBuckets"));
            // 10^(x/20) turns the dB trace back into voltage.
            double max = System.Math.Pow(10, System.Linq.Enumerable.Max(trace) / 20);
            double min = System.Math.Pow(10, System.Linq.Enumerable.Min(trace) / 20);
            // Traced through: max 1.5 and min 0.5 times the carrier give (1.5 − 0.5) / (1.5 + 0.5)
            // = 0.5.
            Assert.Equal(0.5, (max - min) / (max + min), 1);
        }

        [Fact]
        public void MonitorSpectrumIFModeTracePeaksAtTone()
        {
            // The default 1 MHz span in 2001 points: the tone 100 kHz above centre peaks at point 1200.
            double[] trace = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.MonitorSpectrumIFMode", IqFile.Tone(0.1, 100e3), meas =>
                meas.Completed += (s, e) => trace = ((Agilent.SA.MAC.MonitorSpectrumIFMode)meas).TraceResults[0].ToArray());
            Assert.Equal(0, run.ExitCode);
            double peak = System.Linq.Enumerable.Max(trace);
            Assert.Equal(IqFile.ToneDbm(0.1), peak, 1);
            // 1 MHz over 2000 intervals is 500 Hz a point; centre index 1000 plus 100 kHz / 500 Hz
            // = 1200.
            Assert.Equal(1200, System.Array.IndexOf(trace, peak));
        }

        // The auto trigger time given reaches the acquisition handler with the auto trigger.
        [Fact]
        public void MonitorSpectrumIFModeHandsAutoTriggerTimeToHandler()
        {
            MonitorSpectrumIFMode meas = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.MonitorSpectrumIFMode", IqFile.Tone(0.1, 100e3),
                m => meas = (MonitorSpectrumIFMode)m, "AutoTrigger=true", "AutoTriggerTime=0.5");
            Assert.Equal(0, run.ExitCode);
            Assert.True(meas.AcqHandler.AutoTrigger);
            Assert.Equal(0.5, meas.AcqHandler.AutoTriggerTime);
        }

        // The swept handler's image shift mixing lock reads back as the lock it holds (Auto by default).
        [Fact]
        public void SweepAcqHandlerReadsImageShiftMixingLock()
        {
            SweepAcqHandler handler = null;
            // SweepAcqHandler runs as the job itself, and the callback keeps it for reading after
            // the run.
            HostRun run = HostRun.Run("Agilent.SA.MAC.SweepAcqHandler", IqFile.Tone(0.1, 100e3), m => handler = (SweepAcqHandler)m);
            Assert.Equal(0, run.ExitCode);
            // Compared by enum name.
            Assert.Equal("Auto", handler.ImageShiftMixingLock.ToString());
        }

        // The image shift type given reaches the sweep request; a mixing lock other than Auto sets the shift it names.
        [Fact]
        public void SweepAcqHandlerSendsImageShiftType()
        {
            SweepAcqHandler handler = null;
            HostRun run = HostRun.Run("Agilent.SA.MAC.SweepAcqHandler", IqFile.Tone(0.1, 100e3), m => handler = (SweepAcqHandler)m,
                "ImageShiftType=PlusShift");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("PlusShift", ((Agilent.SAPhysics.SweptBuckets.SweptBucketsRequest)handler.Inputs).ImageShiftType.ToString());
            // A second run reassigns handler, so the assertion below reads the new one.
            run = HostRun.Run("Agilent.SA.MAC.SweepAcqHandler", IqFile.Tone(0.1, 100e3), m => handler = (SweepAcqHandler)m,
                "ImageShiftMixingLock=OffsetMinus250MHz", "ImageShiftType=PlusShift");
            Assert.Equal(0, run.ExitCode);
            // With the lock set to OffsetMinus250MHz, the PlusShift asked for is sent as
            // MinusShift.
            Assert.Equal("MinusShift", ((Agilent.SAPhysics.SweptBuckets.SweptBucketsRequest)handler.Inputs).ImageShiftType.ToString());
        }
    }
}
