/*
 * Tests that drive the analyzer's acquisition handlers (IQ, APD, swept) from IQ text files, an FFT
 * conductor on a synthetic tone, and the sequence-analyzer licence check. Each handler is prepared
 * in the same order: Initialize, an array-manager observer, Enabled, a file data source, a point
 * count, then Setup, and for IQ also PreviewSettings. It is then executed and checked through its
 * outputs. Run turns the handlers' Completed and Aborted events into one pass or fail result with
 * a time limit.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Agilent.SA.BackusDsp;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC;
using Agilent.SA.MAC.FFT;
using Xunit;

namespace Mac.Tests
{
    /// <summary>The stand-ins for the analyzer platform, each through the src code that joins it.</summary>
    public class PlatformTests
    {
        /// <summary>
        /// Handlers are attached before execute is called, so an event raised inside execute is
        /// still caught. Aborted wakes the wait but leaves completed false, so the result is true
        /// only when Completed fires within 20 s. The handlers are never detached from the engine.
        /// </summary>
        static bool Run(IMac engine, Action execute)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            bool completed = false;
            engine.Completed += (s, e) => { completed = true; done.Set(); };
            engine.Aborted += (s, e) => done.Set();
            execute();
            return done.WaitOne(TimeSpan.FromSeconds(20)) && completed;
        }

        /// <summary>
        /// Drops the first line and any empty lines, splits each line on tabs and flattens all
        /// values into one array in file order. For example, "0.1\t0" adds 0.1 and 0. The invariant
        /// culture makes '.' the decimal separator on any locale.
        /// </summary>
        static float[] Samples(string iqFile)
        {
            return File.ReadAllLines(iqFile).Skip(1).Where(l => l.Length > 0)
                .SelectMany(l => l.Split('\t').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture))).ToArray();
        }

        /// <summary>
        /// Setup and PreviewSettings run only after every setting is assigned, so both see the file
        /// source and the point count.
        /// </summary>
        static RfAndBbIQAcqHandler IqHandler(string iqFile, int points)
        {
            RfAndBbIQAcqHandler handler = new RfAndBbIQAcqHandler("localhost");
            handler.Initialize(null);
            handler.AddParentArrayManagerObserver(new ArrayManagerObserver());
            handler.Enabled = true;
            handler.DataSourceLocationType = Agilent.SA.MAC.PhysicsEnums.LocationType.File;
            handler.DataSourceLocation = iqFile;
            handler.AcquisitionPoints = points;
            handler.Setup();
            handler.PreviewSettings();
            return handler;
        }

        // The IQ path reads the file (src's LocationType File reaches physics as File), into segments.
        [Fact]
        public void IqAcquisitionReturnsFileSamplesInSegments()
        {
            string tone = IqFile.Tone(0.1, 100e3, 1e6, 512);
            RfAndBbIQAcqHandler handler = IqHandler(tone, 1000);
            Assert.True(Run(handler, handler.Execute));
            float[] file = Samples(tone);
            Assert.Equal(1e-6, handler.SampleInterval, 12);
            Assert.Equal(1000, handler.ActualAcquisitionPoints);
            Assert.True(handler.ExDataFloat.MaxLength >= 2000);
            // The 1000 acquired points give 2000 interleaved floats. The modulo lets a file
            // shorter than that repeat. If the file held 1024 floats, index 1500 would be compared
            // with file[476].
            for (int i = 0; i < 2000; i++)
                Assert.Equal(file[i % file.Length], handler.ExDataFloat[i], 5);
        }

        [Fact]
        public void IqAcquisitionOfMissingFileReportsPhysicsError()
        {
            // The run may abort, so its result is ignored. The test checks only that some error or
            // warning was recorded.
            RfAndBbIQAcqHandler handler = IqHandler("/no/such/file.txt", 1000);
            Run(handler, handler.Execute);
            Assert.NotEmpty(handler.ErrorsAndWarnings.Keys.Cast<object>());
        }

        // A preview reads back from physics the external reference lock bandwidth it was given (Narrow).
        [Fact]
        public void IqPreviewKeepsExternalReferenceLockBandwidth()
        {
            IQAcqHandler handler = new IQAcqHandler("localhost");
            handler.Initialize(null);
            handler.PreviewSettings();
            Assert.Equal(Agilent.SA.Types.ExtRefLockBwType.Narrow, handler.SAInputOutputs.ExternalReferenceFreqLockBW);
        }

        // A normal APD acquisition after a fast capture uses the user's point count again.
        [Fact]
        public void ApdAcquisitionAfterFastCaptureUsesUserPoints()
        {
            ApdAcqHandler handler = new ApdAcqHandler("localhost");
            handler.Initialize(null);
            handler.AddParentArrayManagerObserver(new ArrayManagerObserver());
            handler.Enabled = true;
            handler.DataSourceLocationType = Agilent.SA.MAC.PhysicsEnums.LocationType.File;
            handler.DataSourceLocation = IqFile.Tone(0.1, 100e3, 1e6, 512);
            handler.DataFormat = Agilent.SA.MAC.PhysicsEnums.DataFormat.Float;
            handler.AcquisitionPoints = 1000;
            handler.Setup();
            // An AutoResetEvent clears after each successful wait, so the second wait needs a
            // fresh NewData from the second Execute.
            AutoResetEvent data = new AutoResetEvent(false);
            handler.NewData += (s, e) => data.Set();
            handler.FastCaptureActivated = true;
            handler.FastCaptureLength = 3000;
            handler.Execute();
            Assert.True(data.WaitOne(TimeSpan.FromSeconds(20)));
            handler.FastCaptureActivated = false;
            handler.Execute();
            Assert.True(data.WaitOne(TimeSpan.FromSeconds(20)));
            // The total histogram count must equal the 1000 user points, not the earlier
            // 3000-point fast capture.
            Assert.Equal(1000, handler.Histogram.Sum());
        }

        // A swept acquisition gives the tone as the peak at its frequency, at its power.
        [Fact]
        public void SweptAcquisitionFindsToneAtItsFrequencyAndPower()
        {
            SASweepAcqHandler handler = new SASweepAcqHandler("localhost");
            handler.Initialize(null);
            handler.AddParentArrayManagerObserver(new ArrayManagerObserver());
            handler.Enabled = true;
            handler.DataSourceLocationType = Agilent.SA.MAC.PhysicsEnums.LocationType.File;
            handler.DataSourceLocation = IqFile.Tone(0.1, 100e3);
            handler.CenterFrequency = 1e9;
            handler.Span = 1e6;
            handler.DataAmount = 1001;
            handler.Setup();
            Assert.True(Run(handler, handler.Execute));
            double[] trace = handler.Data;
            // 1001 points over a 1 MHz span are 1 kHz apart, with the centre at index 500. A tone
            // 100 kHz above centre lands at 500 + 100 = 600, and the range allows ±2 points.
            int peak = Array.IndexOf(trace, trace.Max());
            Assert.InRange(peak, 598, 602);
            Assert.Equal(IqFile.ToneDbm(0.1), trace[peak], 0);
        }

        // src's FFT conductor, on segments from the memory chain, finds a tone's bin and level
        // through a Hann window with its amplitude correction, and the window's noise bandwidth.
        [Fact]
        public void FftConductorFindsToneBinLevelAndWindowEnbw()
        {
            const int n = 1024, bin = 100;
            ArraySegmentEx<float> raw = new ArraySegmentEx<float>(new float[2 * n]);
            for (int i = 0; i < n; i++)
            {
                // Interleaved I/Q of a complex exponential at exactly bin 100 with amplitude 0.1,
                // so all of its energy falls in one bin before windowing.
                raw[2 * i] = (float)(0.1 * Math.Cos(2 * Math.PI * bin * i / n));
                raw[2 * i + 1] = (float)(0.1 * Math.Sin(2 * Math.PI * bin * i / n));
            }
            FftConductor fft = new FftConductor();
            fft.AddParentArrayManagerObserver(new ArrayManagerObserver());
            fft.PrepareResources();
            fft.RawData = raw;
            fft.RawDataInterval = 1e-6;
            fft.WindowLengthInPoints = n;
            fft.FftLengthInPoints = n;
            fft.WindowShape = WindowType.Hann;
            fft.WindowCorr = WindowCorrType.DSP_WINDOW_NORMALIZED;
            ArraySegmentEx<float> spectrum = fft.Go();
            Assert.Equal(1048576, spectrum.MaxLength);
            Assert.Equal(2 * n, spectrum.Length);
            double[] mag = Enumerable.Range(0, n).Select(k => Math.Sqrt(spectrum[2 * k] * spectrum[2 * k] + spectrum[2 * k + 1] * spectrum[2 * k + 1])).ToArray();
            // The peak is expected at n/2 + bin = 612, which means zero frequency sits at the
            // middle of the returned spectrum. After the normalized window correction, that peak
            // is expected to read the tone's 0.1 amplitude.
            Assert.Equal(n / 2 + bin, Array.IndexOf(mag, mag.Max()));
            Assert.Equal(0.1, mag[n / 2 + bin], 4);
            // The Hann window's equivalent noise bandwidth is 1.5 bins.
            Assert.Equal(1.5, fft.ENBW, 2);
        }

        // The sequence analyzer's licence is refused for both radio devices.
        [Fact]
        public void SequenceAnalyzerLicenceIsRefused()
        {
            Assert.False(Utilities.CheckSequenceAnalyzerLicense(SequenceAnalyzerType.BTS6));
            Assert.False(Utilities.CheckSequenceAnalyzerLicense(SequenceAnalyzerType.UE6));
        }
    }
}
