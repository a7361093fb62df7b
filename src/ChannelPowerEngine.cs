/*
 * Computes the power of a spectrum trace inside an integration band, and that power's spectral
 * density. Inputs and outputs live in the base class's m_Variables table, which the properties
 * wrap. Execute can convert a double trace into the float segment, then snapshots the settings and
 * maps the band edges to whole and fractional trace samples. It sums linear power over those
 * samples, converts the sum to dB, derives the density, stores both values and raises the
 * completed event. A fast path derives only the density from an already stored ChannelPower, and
 * CalculateBinPower recomputes both outputs for a chosen center frequency without raising events.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Agilent.Common.MemoryManager;
using Shared.SA.Core.Engines;
using Shared.SA.Core.Logics;
using Shared.SA.KArray;

#endregion region

namespace Agilent.SA.MAC
{
    /// <summary>
    /// After a run, results are read back through the ChannelPower and PowerSpectralDensity
    /// properties.
    /// </summary>
    public class ChannelPowerEngine : MacEngineBase, IChannelPowerEngine
    {
        /// <summary>
        /// Sets how trace samples are linearized: Watt samples are summed as they are, and DBm
        /// samples are first converted to linear with 10^(x/10).
        /// </summary>
        public enum AmpltdUnit { Watt, DBm };

        /// <summary>
        /// Setup clears this flag. Execute sets it when the result asks for a callback, and
        /// CalculateBinPower sets it on every route.
        /// </summary>
        bool m_IsDone = false;
        /// <summary>
        /// When true, the WLAN density engine is used instead of dividing channel power by the PSD
        /// bandwidth.
        /// </summary>
        bool m_enablePeakDensityPerMHz = false;

        /// <summary>
        /// Keys into m_Variables. Each property below reads and writes the entry under one of these
        /// names, and ConstructVariables adds those entries.
        /// </summary>
        public new class NameStrings
        {
            public const String TraceData = "TraceData";
            public const String TraceDataArraySegmentFloat = "TraceDataArraySegmentFlat";
            public const String TraceStartFrequency = "TraceStartFrequency";
            public const String TraceStopFrequency = "TraceStopFrequency";
            public const String IbwCenterFrequency = "IbwCenterFrequency";
            public const String IntegrationBW = "IntegrationBW";
            public const String ResolutionBW = "ResolutionBW";
            public const String NoiseBW = "NoiseBW";
            public const String PsdBW = "PsdBW";
            public const String ChannelPower = "ChannelPower";
            public const String PowerSpectralDensity = "PowerSpectralDensity";
            public const String AmpltdCompensationForIQPower = "AmpltdCompensationForIQPower";
            public const String TraceAmpltdUnit = "TraceAmpltdUnit";
        }

        /// <summary>
        /// Outcome of one ExecutePowerCalc run. A value of -999 in both fields marks a failed
        /// calculation.
        /// </summary>
        public class ChannelPowerResult
        {
            /// <summary>
            /// Failure that Execute stores without marking the run done or raising the completed
            /// event. It is returned when no float trace is set.
            /// </summary>
            public static ChannelPowerResult InvalidResults { get; } = new ChannelPowerResult(-999, -999, false);
            /// <summary>
            /// Failure that still completes the run. It is returned when the band lies outside the
            /// trace, the indices are out of range or the power is not finite.
            /// </summary>
            public static ChannelPowerResult InvalidResultsWithCallback { get; } = new ChannelPowerResult(-999, -999);

            public double ChannelPower { get; }

            public double PowerSpectralDensity { get; }

            /// <summary>
            /// When false, Execute still writes the values but neither sets IsDone nor fires the
            /// completed event.
            /// </summary>
            public bool CallCallback { get; }

            public ChannelPowerResult(double channelPower, double powerSpectralDensity, bool callCallback = true)
            {
                ChannelPower = channelPower;
                PowerSpectralDensity = powerSpectralDensity;
                CallCallback = callCallback;
            }
        }

        /// <summary>
        /// Snapshot of the property values, taken once per Execute so the calculation works from a
        /// single set of settings.
        /// </summary>
        private class ChannelPowerParameters
        {
            public double TraceStartFrequency { get; }

            public double TraceStopFrequency { get; }

            public double IbwCenterFrequency { get; }

            public double Ibw { get; }

            public double PsdBw { get; }

            public double Nbw { get; }

            public double ResBW { get; }

            public ChannelPowerParameters(double traceStartFrequency, double traceStopFrequency, double ibwCenterFrequency, double ibw, double psdBw, double nbw, double resBw)
            {
                TraceStartFrequency = traceStartFrequency;
                TraceStopFrequency = traceStopFrequency;
                IbwCenterFrequency = ibwCenterFrequency;
                Ibw = ibw;
                PsdBw = psdBw;
                Nbw = nbw;
                ResBW = resBw;
            }
        }

        /// <summary>
        /// The float trace wrapped as a KArrayFloat, together with the number of intervals between
        /// its samples (sample count minus one).
        /// </summary>
        private class InputTraces
        {
            public KArrayFloat TraceDataFloat { get; }

            public int NumBinIntervals { get; }

            public InputTraces(KArrayFloat traceDataFloat, int numBinIntervals)
            {
                TraceDataFloat = traceDataFloat;
                NumBinIntervals = numBinIntervals;
            }
        }

        #region IEngine Members

        /// <summary>
        /// gets or sets the IsDone property which gets or sets the done flag
        /// </summary>
        public bool IsDone
        {
            get { return m_IsDone; }
            set { m_IsDone = value; }
        }

        /// <summary>
        /// gets or sets the flag to enable peak power density per MHz
        /// </summary>
        public bool EnablePeakDensityPerMHz
        {
            get { return m_enablePeakDensityPerMHz; }
            set { m_enablePeakDensityPerMHz = value; }
        }

        /// <summary>
        /// Set after the first Dispose call.
        /// </summary>
        private bool m_disposed;

        #endregion

        /// <summary>
        /// TraceDataLength starts at -1. A double-array Execute copies that many samples, so with
        /// the default the parallel copy loop has no iterations.
        /// </summary>
        public ChannelPowerEngine()
        {
            TraceDataLength = -1;

        }

        public ChannelPowerEngine(String name)
            : this()
        {
            m_Name = name;

        }

        #region implementation of MacEngineBase

        /// <summary>
        /// Construct all of the variables
        /// </summary>
        protected override void ConstructVariables()
        {
            // Add all of the input parameters
            m_Variables.Add(NameStrings.TraceData, null);
            m_Variables.Add(NameStrings.TraceDataArraySegmentFloat, null);
            // These defaults describe a 997–1003 MHz trace with a 5 MHz band centered at 1 GHz.
            // The band edges, 997.5 and 1002.5 MHz, lie inside the span and pass the range check
            // in ExecutePowerCalc.
            m_Variables.Add(NameStrings.TraceStartFrequency, 997000000.0);
            m_Variables.Add(NameStrings.TraceStopFrequency, 1003000000.0);
            m_Variables.Add(NameStrings.IbwCenterFrequency, 1000000000.0);
            m_Variables.Add(NameStrings.IntegrationBW, 5000000.0);
            m_Variables.Add(NameStrings.ResolutionBW, 1000000.0);
            // The scaled power is divided by this value, so 1.0 leaves it unchanged.
            m_Variables.Add(NameStrings.NoiseBW, 1.0);
            // A non-positive value makes the density calculations use the integration bandwidth
            // instead.
            m_Variables.Add(NameStrings.PsdBW, 0.0);

            // Add output parameter
            m_Variables.Add(NameStrings.ChannelPower, 0.0);
            m_Variables.Add(NameStrings.PowerSpectralDensity, 0.0);
            // This dB offset is added to the power Execute computes. In DBm mode it is also
            // subtracted from each sample before linearizing, so for dB traces it cancels out of
            // the result.
            m_Variables.Add(NameStrings.AmpltdCompensationForIQPower, 0.0);
            // DBm by default, so samples are treated as dB values unless this is set to Watt.
            m_Variables.Add(NameStrings.TraceAmpltdUnit, AmpltdUnit.DBm);

        }

        #region IDisposable Members

        protected override void Dispose(Boolean disposing)
        {
            // Calls after the first one return here, so base.Dispose runs only once.
            if (m_disposed)
                return;

            base.Dispose(disposing);

            m_disposed = true;
        }

        #endregion

        /// <summary>
        /// Runs the base abort first, then raises the aborted event.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();

            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        #endregion

        #region implementation of IEngine

        /// <summary>
        /// Nothing is taken from the handler; every input comes through the properties.
        /// </summary>
        public override void Initialize(IMac handler)
        {
        }

        /// <summary>
        /// Clears the done flag so the next run's completion can be observed. The previous outputs
        /// are left in place.
        /// </summary>
        public override void Setup()
        {
            m_IsDone = false;
        }

        /// <summary>
        /// Treats the input as a double array, so TraceData is converted into the float segment
        /// before the calculation.
        /// </summary>
        public override void Execute()
        {

            Execute(typeof(double[]));

        }

        /// <summary>
        /// Runs the fast path, which derives only the density from the ChannelPower already stored.
        /// </summary>
        public void Execute(bool fastPowerMethod)
        {

            Execute(typeof(ArraySegmentEx<float>), true);
        }

        /// <summary>
        /// Hides the base Execute(Type) and runs the full calculation without the fast path.
        /// </summary>
        public new void Execute(System.Type dataType)
        {
            Execute(dataType, false);
        }

        /// <summary>
        /// Input data type should be a double array or ArraySegmentEx<float>[] array.
        /// 
        /// 1. Traditional power measurement adopts input data type as a double array
        /// 2. Fast power measurement adopts input data type as ArraySegmentEx<float>[] array containing 
        ///    Complex valued IQ data.
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="fastPowerMethod"></param>
        public void Execute(System.Type dataType, bool fastPowerMethod)
        {
            // The fast path reads ChannelPower as an input, so that value has to be stored
            // beforehand. This path computes only the density and always marks the run done.
            if (fastPowerMethod)
            {
                // When PsdBW is zero or negative, the integration bandwidth is used instead.
                var psd = (double)m_Variables[NameStrings.PsdBW].Value;
                if (psd <= 0)
                {
                    psd = (double)m_Variables[NameStrings.IntegrationBW].Value;
                }
                // Density in dB per Hz is the power minus 10*log10(bandwidth). For example, -23.01
                // dBm over 5 MHz gives -23.01 - 66.99 = -90.0.
                var density = ChannelPower + (10 * Math.Log10(1f / psd));

                // If both bandwidths are zero, 1/0 gives infinity and the density is stored as
                // -999.
                if (Double.IsNaN(density) || Double.IsInfinity(density))
                {
                    m_Variables[NameStrings.PowerSpectralDensity].Value = -999d;
                }
                else
                {
                    m_Variables[NameStrings.PowerSpectralDensity].Value = density;
                }

                m_IsDone = true;
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // Only typeof(double[]) maps to Double. Any other type counts as Float and uses
            // TraceDataArraySegmentFloat exactly as already set.
            var arrayDataType = GetArrayDataType(dataType);

            if (arrayDataType.Equals(ArrayDataType.Double))
            {
                // The segment is created on first use and reused on later runs.
                if (TraceDataArraySegmentFloat == null)
                {
                    TraceDataArraySegmentFloat = new ArraySegmentEx<float>();
                }

                // The storage is reallocated only when its MaxLength is smaller than the needed
                // length; otherwise the existing buffer is reused.
                if (TraceDataArraySegmentFloat.MaxLength < TraceDataLength)
                {
                    AllocSegment(TraceDataArraySegmentFloat, TraceDataLength);
                }
                TraceDataArraySegmentFloat.Resize(TraceDataLength);
                CopyDoubleTraceToFloatArraySegment();
            }

            // Both the snapshot and GetInputTraces are taken after any conversion, so they see the
            // freshly filled segment.
            var resParameters = new ChannelPowerParameters(TraceStartFrequency, TraceStopFrequency, IbwCenterFrequency, IntegrationBW, PsdBW, NoiseBW, ResolutionBW);

            var result = ExecutePowerCalc(resParameters, IsDataTypeInvalid(), GetInputTraces());

            // Both outputs are written even for failed results, so -999 replaces the previous
            // values whether or not the run is marked done.
            m_Variables[NameStrings.ChannelPower].Value = result.ChannelPower;
            m_Variables[NameStrings.PowerSpectralDensity].Value = result.PowerSpectralDensity;

            if (result.CallCallback)
            {
                m_IsDone = true;
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each parallel iteration converts one sample and writes its own slot, offset by the
        /// segment's InnerLowerBound within the backing array, so no two iterations write the same
        /// element. TraceData must hold at least TraceDataLength values.
        /// </summary>
        private void CopyDoubleTraceToFloatArraySegment()
        {
            Parallel.For(0, TraceDataLength, i =>
            {
                var outerLowerBound = TraceDataArraySegmentFloat.InnerLowerBound;
                var itemValue = Convert.ToSingle(TraceData[i]);
                TraceDataArraySegmentFloat.InnerArray()[outerLowerBound + i] = itemValue;
            });
        }

        /// <summary>
        /// Maps the requested input type to an array kind. Any type other than the two recognized
        /// ones gets the default, Float.
        /// </summary>
        private static ArrayDataType GetArrayDataType(Type dataType, ArrayDataType defaultValue = ArrayDataType.Float)
        {
            var arrayType = defaultValue;
            if (dataType == typeof(double[]))
            {
                arrayType = ArrayDataType.Double;
            }
            else if (dataType == typeof(ArraySegmentEx<float>))
            {
                arrayType = ArrayDataType.Float;
            }

            return arrayType;
        }

        #region execute power calc

        /// <summary>
        /// Returns InvalidResults when no float trace is set. Returns InvalidResultsWithCallback
        /// when the band leaves the trace, the indices are out of range or the power is not finite.
        /// Otherwise returns the power in dB and its density.
        /// </summary>
        private ChannelPowerResult ExecutePowerCalc(ChannelPowerParameters parameters, bool isDataTypeInvalid, InputTraces inputTraces)
        {
            var power = 0d;
            var psdPower = 0d;

            var traceStartFrequency = parameters.TraceStartFrequency;
            var traceStopFrequency = parameters.TraceStopFrequency;
            var ibwCenterFreqeuncy = parameters.IbwCenterFrequency;
            var ibw = parameters.Ibw;
            var psdBW = parameters.PsdBw;
            var nbw = parameters.Nbw;
            var resBw = parameters.ResBW;

            // The full span of the trace, divided by the interval count below to give the spacing
            // between samples.
            var traceStep = traceStopFrequency - traceStartFrequency;
            var voltsSqToDbmForIQData = VoltsSqToDbmForIQData;

            // This check comes before inputTraces is used, because GetInputTraces returns null
            // when no segment is set.
            if (isDataTypeInvalid)
            {
                return ChannelPowerResult.InvalidResults;
            }

            var floatArray = inputTraces.TraceDataFloat;
            var numBinIntervals = inputTraces.NumBinIntervals;

            var ibwStartFreq = ibwCenterFreqeuncy - ibw / 2.0;
            var ibwStopFreqeuncy = ibwCenterFreqeuncy + ibw / 2.0;

            // Only the local copy changes here; the PsdBW property keeps its value, unlike in
            // CalculateBinPower.
            if (psdBW <= 0.0)
            {
                psdBW = ibw;
            }

            // The whole band must lie within the trace span.
            if (ibwStartFreq < traceStartFrequency || ibwStopFreqeuncy > traceStopFrequency)
            {
                return ChannelPowerResult.InvalidResultsWithCallback;
            }

            // With the default 6 MHz span and, say, 7 samples (6 intervals), stepFreq is 1 MHz,
            // and a 1 MHz resolution bandwidth then gives a scaling of 1.
            var stepFreq = traceStep / numBinIntervals;
            // The ratio of sample spacing to resolution bandwidth, which multiplies the summed
            // linear power before the dB conversion.
            var scaling = stepFreq / resBw;


            double startIndexDouble, stopIndexDouble;
            int startIndex, stopIndex;
            double fractionalStartBucket, fractionalStopBucket;
            // Returns false when the band's sample indices fall outside the trace or an edge
            // fraction leaves the range [0, 1).
            if (!CalculateRanges(traceStartFrequency, stepFreq, numBinIntervals, ibwStartFreq, ibwStopFreqeuncy,
                out startIndexDouble, out stopIndexDouble, out startIndex, out stopIndex, out fractionalStartBucket,
                out fractionalStopBucket))
            {
                return ChannelPowerResult.InvalidResultsWithCallback;
            }



            // The sum is linear: samples fully inside the band count once, and the two edge
            // samples count by the fraction of them inside the band.
            var linTotalPower =
                CalculateLinTotalPower(floatArray, startIndexDouble, stopIndexDouble, startIndex, stopIndex,
                    fractionalStartBucket, fractionalStopBucket, voltsSqToDbmForIQData, TraceAmpltdUnit);

            // Example: five full samples at -30 dBm, with scaling 1 and NoiseBW 1, give 10*log10(5
            // * 0.001) = -23.01 dBm. For DBm traces the offset added here cancels the one
            // subtracted from each sample.
            var localPower = (10f * Math.Log10(linTotalPower * scaling / nbw)) + voltsSqToDbmForIQData;

            // A zero sum makes the log -infinity and a negative one makes it NaN; either is
            // reported as an invalid result.
            if (Double.IsNaN(localPower) || Double.IsInfinity(localPower))
            {
                return ChannelPowerResult.InvalidResultsWithCallback;
            }

            power = localPower;

            double? calculatedPsdPower;
            // The WLAN engine receives the trace, the band edges and the sample geometry. The
            // simple engine needs only the computed power and the PSD bandwidth.
            if (m_enablePeakDensityPerMHz)
            {
                var powerUnit = GetAmpltdUnit();

                var wlanWorker = new WlanPsdCalcEngine(new WlanPsdCalcParam(floatArray,
                    ibwStartFreq, ibwStopFreqeuncy, traceStartFrequency, traceStopFrequency,
                    startIndex, fractionalStartBucket, stepFreq, numBinIntervals, voltsSqToDbmForIQData,
                    scaling, nbw, powerUnit));
                calculatedPsdPower = wlanWorker.Execute();
            }
            else
            {
                var worker = new SimplePsdCalcEngine(new SimplePsdCalcParams(localPower, psdBW));
                calculatedPsdPower = worker.Execute();
            }

            // A null, NaN or infinite density becomes -999, while the valid channel power is still
            // returned.
            var psdIsInvalid = !calculatedPsdPower.HasValue
                || Double.IsNaN(calculatedPsdPower.Value)
                || Double.IsInfinity(calculatedPsdPower.Value);

            psdPower = psdIsInvalid ? -999 : calculatedPsdPower.Value;

            return new ChannelPowerResult(power, psdPower);
        }

        /// <summary>
        /// Translates the trace unit into the matching enum used by the WLAN density engine. A
        /// value outside the two members throws ArgumentOutOfRangeException.
        /// </summary>
        private IntegratedPowerCalcEngineUtilities.AmpltdUnit GetAmpltdUnit()
        {
            IntegratedPowerCalcEngineUtilities.AmpltdUnit powerUnit;
            switch (TraceAmpltdUnit)
            {
                case AmpltdUnit.Watt:
                    powerUnit = IntegratedPowerCalcEngineUtilities.AmpltdUnit.Watt;
                    break;
                case AmpltdUnit.DBm:
                    powerUnit = IntegratedPowerCalcEngineUtilities.AmpltdUnit.DBm;
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Not supported {nameof(AmpltdUnit)}:{TraceAmpltdUnit}");
            }

            return powerUnit;
        }

        /// <summary>
        /// Wraps the float segment for the calculation, or returns null when no segment is set.
        /// </summary>
        private InputTraces GetInputTraces()
        {
            InputTraces result = null;

            ArraySegmentEx<float> traceData = null;
            if (TraceDataArraySegmentFloat != null)
            {
                traceData = TraceDataArraySegmentFloat;
            }

            if (traceData == null)
            {
                return result;
            }

            // N samples bound N-1 intervals; for example, 7 samples over 6 MHz give 1 MHz steps.
            var traceLength = traceData.Length - 1;

            var floatArray = new ArraySegmentExKArrayFloat(traceData, new ArrayManagerObserver());
            result = new InputTraces(floatArray, traceLength);

            return result;
        }

        /// <summary>
        /// A run is invalid exactly when no float segment is present, the same condition under
        /// which GetInputTraces returns null.
        /// </summary>
        private bool IsDataTypeInvalid()
        {
            return TraceDataArraySegmentFloat == null;
        }

        #endregion

        #region CalculateBinPower

        /// <summary>
        /// Turns a sample index into a center frequency: with a 997 MHz start and 1 MHz steps,
        /// index 3 gives 1000 MHz. The segment's Length is read directly, so the segment has to be
        /// set. Passing the widest bounds keeps the valid index range at 1 through Length-2.
        /// </summary>
        public void CalculateBinPower(double startFrequency, int index)
        {
            var numBinIntervals = TraceDataArraySegmentFloat.Length - 1;
            var stepFreq = (TraceStopFrequency - TraceStartFrequency) / numBinIntervals;

            var targetFrequency = startFrequency + index * stepFreq;

            CalculateBinPower(targetFrequency, Double.MinValue, Double.MaxValue);
        }

        // targetfrequency is the center frequency that will be used to compute 
        // the start and stop frequencies of the channel.
        public void CalculateBinPower(double targetFrequency, double validStartFrequency, double validStopFrequency)
        {
            // Set when the edge fractions or the final power are out of range. This is the only
            // route that writes -999 into both outputs.
            var resultIsInvalid = false;

            var localTraceData = TraceDataArraySegmentFloat;
            // With no segment, an empty one or a non-positive IntegrationBW, nothing is computed.
            // Only IsDone is set, and the previous outputs stay in place.
            if (localTraceData != null)
            {
                if (localTraceData.Length != 0)
                {
                    var numBinIntervals = localTraceData.Length - 1;
                    var traceStep = TraceStopFrequency - TraceStartFrequency;
                    // A single-sample trace keeps the full span as its step; the numBinIntervals
                    // == 0 branch below handles that case.
                    if (numBinIntervals > 0)
                        traceStep /= numBinIntervals;

                    var ibwStartFreq = targetFrequency - IntegrationBW / 2.0;
                    var ibwStopFreqeuncy = targetFrequency + IntegrationBW / 2.0;

                    if (IntegrationBW > 0.0)
                    {
                        if (PsdBW <= 0.0)
                        {
                            // Unlike ExecutePowerCalc, this writes the fallback back into the
                            // PsdBW property, so it persists for later calls.
                            PsdBW = IntegrationBW;
                        }

                        // Sample i sits at TraceStartFrequency + i*traceStep and covers i-0.5 to
                        // i+0.5. These two values are the band edges on that scale.
                        var startIndexDouble = (ibwStartFreq - TraceStartFrequency) / traceStep;
                        var stopIndexDouble = (ibwStopFreqeuncy - TraceStartFrequency) / traceStep;

                        // startIndex is the first sample lying fully inside the band and stopIndex
                        // the last. For example, edges at 0.8 and 5.3 give 2 and 4.
                        var startIndex = (int)Math.Ceiling(startIndexDouble + 0.5);
                        var stopIndex = (int)Math.Floor(stopIndexDouble - 0.5);

                        // These are the parts of the edge samples inside the band. With edges 0.8
                        // and 5.3, sample 1 contributes 2-0.5-0.8 = 0.7 and sample 5 contributes
                        // 5.3-4.5 = 0.8.
                        var firstFraction = startIndex - 0.5 - startIndexDouble;
                        var lastFraction = stopIndexDouble - (stopIndex + 0.5);

                        // A fraction outside [0, 1) marks the result invalid. Bounds given in the
                        // wrong order skip the calculation without that mark.
                        if (firstFraction < 0 || firstFraction >= 1 || lastFraction < 0 || lastFraction >= 1)
                        {
                            resultIsInvalid = true;
                        }
                        else if (!(validStartFrequency > validStopFrequency))
                        {
                            // The range of samples the trace may contribute directly. Samples
                            // outside it are filled from the nearest allowed edge sample.
                            var validStartIndex = 1;

                            if (validStartFrequency > TraceStartFrequency)   // Must be greater than 0
                            {
                                validStartIndex = (int)Math.Ceiling((validStartFrequency - TraceStartFrequency) / traceStep);
                            }

                            // Leaves room for the stop-edge fraction read at stopIndex + 1, which
                            // must still be within the trace.
                            var validStopIndex = localTraceData.Length - 2;

                            if (validStopFrequency < TraceStopFrequency)   // Must be lesser than numElements - 2
                            {
                                validStopIndex = (int)Math.Floor((validStopFrequency - TraceStartFrequency) / traceStep);
                            }

                            var linearPower = 0.0;

                            // Done calculating the fraction if we are trying to calculate a valid ACLR(ie we have to extend the waveform)
                            if (startIndex < validStartIndex)   // Calculate spectrum outside start boundary region{ first 1 element }
                            {
                                // Each full sample missing before validStartIndex reuses the power
                                // of sample validStartIndex-1. For example, startIndex 1 with
                                // validStartIndex 3 adds 2 times that sample's power, then clamps
                                // startIndex.
                                linearPower += (validStartIndex - startIndex) * Math.Pow(10.0, localTraceData[validStartIndex - 1] / 10f);
                                startIndex = validStartIndex;
                            }

                            if (stopIndex > validStopIndex) // Calculate spectrum outside end boundary region{ last 1 element }
                            {
                                // Mirror of the start case: each sample beyond validStopIndex
                                // reuses the power of sample validStopIndex+1.
                                linearPower += (stopIndex - validStopIndex) * Math.Pow(10.0, localTraceData[validStopIndex + 1] / 10f);
                                stopIndex = validStopIndex;
                            }
                            // End of calculating the fraction if we are trying to calculate a valid ACLR(ie we have to extend the waveform)

                            for (var index = startIndex; index <= stopIndex; index++)
                            {
                                // Trace values are treated as dB and converted to linear with
                                // 10^(x/10).
                                linearPower += Math.Pow(10.0, localTraceData[index] / 10f);
                            }

                            if (numBinIntervals > 0)
                            {
                                // The normal case, which includes a band that only straddles a
                                // sample boundary (startIndex one past stopIndex). Each edge
                                // sample adds its fraction.
                                if (startIndex <= stopIndex + 1)
                                {
                                    linearPower += firstFraction * Math.Pow(10.0, localTraceData[startIndex - 1] / 10f);
                                    linearPower += lastFraction * Math.Pow(10.0, localTraceData[stopIndex + 1] / 10f);
                                }
                                else if (startIndex == stopIndex + 2)
                                {
                                    // The band lies inside a single sample, and its width in
                                    // samples is lastFraction-(1-firstFraction). For example,
                                    // edges 2.7 and 3.2 give 0.7-0.2 = 0.5 of sample 3.
                                    var change = lastFraction - (1.0 - firstFraction);
                                    if (change > 0.0)
                                    {
                                        linearPower += change * Math.Pow(10.0, localTraceData[startIndex - 1] / 10f);
                                    }
                                    else
                                    {
                                        // A non-positive width returns without writing any output
                                        // or -999, so the previous values remain.
                                        m_IsDone = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    // Any larger gap between the indices also returns with the
                                    // outputs unchanged.
                                    m_IsDone = true;
                                    return;
                                }
                            }
                            else
                            {
                                // With one sample, its power is weighted by the band width in
                                // steps, which here equals IntegrationBW divided by the span.
                                linearPower = (stopIndexDouble - startIndexDouble) * Math.Pow(10.0, localTraceData[0] / 10f);
                            }

                            // Unlike ExecutePowerCalc, no VoltsSqToDbmForIQData offset is applied,
                            // and the trace is always treated as dB.
                            var calculatedPower = 10f * Math.Log10(linearPower * (traceStep / ResolutionBW) / NoiseBW);

                            if (Double.IsNaN(calculatedPower) || Double.IsInfinity(calculatedPower))
                            {
                                resultIsInvalid = true;
                            }
                            else
                            {
                                ChannelPower = calculatedPower;

                                // The density subtracts 10*log10(PsdBW). A failure here sets only
                                // the density to -999 and keeps the channel power.
                                var psdValue = calculatedPower + (10f * Math.Log10(1f / PsdBW));

                                if (Double.IsNaN(psdValue) || Double.IsInfinity(psdValue))
                                {
                                    PowerSpectralDensity = -999;
                                }
                                else
                                {
                                    PowerSpectralDensity = psdValue;
                                }
                            }
                        }
                    }
                }
            }

            if (resultIsInvalid)
            {
                ChannelPower = -999;
                PowerSpectralDensity = -999;
            }

            // Reached on every route except the early returns above, which set the flag
            // themselves.
            m_IsDone = true;
        }

        /// <summary>
        /// Calculates the start and stop indices using floor and cieling functions.
        /// </summary>
        /// <param name="traceStartFrequency"></param>
        /// <param name="stepFreq"></param>
        /// <param name="numBinIntervals"></param>
        /// <param name="ibwStartFreq"></param>
        /// <param name="ibwStopFreqeuncy"></param>
        /// <param name="startIndexDouble"></param>
        /// <param name="stopIndexDouble"></param>
        /// <param name="startIndex"></param>
        /// <param name="stopIndex"></param>
        /// <param name="fractionalStartBucket"></param>
        /// <param name="fractionalStopBucket"></param>
        /// <returns></returns>
        private static bool CalculateRanges(double traceStartFrequency, double stepFreq, double numBinIntervals,
    double ibwStartFreq, double ibwStopFreqeuncy, out double startIndexDouble, out double stopIndexDouble,
    out int startIndex, out int stopIndex, out double fractionalStartBucket,
    out double fractionalStopBucket)
        {
            // Band edges expressed in sample units. With a 1 MHz step starting at 997 MHz, edges
            // at 997.5 and 1002.5 MHz give 0.5 and 5.5.
            startIndexDouble = (ibwStartFreq - traceStartFrequency) / stepFreq;
            stopIndexDouble = (ibwStopFreqeuncy - traceStartFrequency) / stepFreq;

            // Sample i covers i-0.5 to i+0.5, so edges at 0.5 and 5.5 give samples 1 through 5
            // fully inside the band.
            startIndex = (int)Math.Ceiling(startIndexDouble + 0.5);
            stopIndex = (int)Math.Floor(stopIndexDouble - 0.5);

            // Zeroed so the out values are defined when the method returns false early.
            fractionalStartBucket = fractionalStopBucket = 0.0f;

            // For example, edges at 2.7 and 3.2 give indices 4 and 2, which places the whole band
            // inside sample 3.
            if (startIndex - stopIndex == 2)
            {
                // NOTE: the center line is inside the bandwith boondaries and is an
                // integral bin

                var centerIndex = startIndex - 1;

                // The center sample must be one of the numBinIntervals+1 trace samples.
                if ((centerIndex < 0) || (centerIndex > numBinIntervals))
                {
                    return false;
                }
            }
            else
            {
                // These ranges keep the edge reads at startIndex-1 and stopIndex+1 within samples
                // 0 through numBinIntervals.
                if ((startIndex < 1) || (startIndex > (numBinIntervals + 1)))
                {
                    return false;
                }

                if ((stopIndex < -1) || (stopIndex >= numBinIntervals))
                {
                    return false;
                }
            }

            // For edges at 0.5 and 5.5 both fractions are 0, so the five full samples make up the
            // 5 MHz band. A fraction outside [0, 1) means the indices are inconsistent.
            fractionalStartBucket = startIndex - 0.5 - startIndexDouble;
            fractionalStopBucket = stopIndexDouble - (stopIndex + 0.5);

            if (fractionalStartBucket < 0.0 || fractionalStartBucket >= 1.0)
            {
                return false;
            }

            if (fractionalStopBucket < 0.0 || fractionalStopBucket >= 1.0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns LinTotalPower calculated with bin specific method.
        /// </summary>
        /// <param name="traceDataFloat"></param>
        /// <param name="startIndexDouble"></param>
        /// <param name="stopIndexDouble"></param>
        /// <param name="startIndex"></param>
        /// <param name="stopIndex"></param>
        /// <param name="fractionalStartBucket"></param>
        /// <param name="fractionalStopBucket"></param>
        /// <param name="voltsSqToDbm"></param>
        /// <param name="traceAmpltdUnit"></param>
        /// <returns></returns>
        private static double CalculateLinTotalPower(KArrayFloat traceDataFloat,
            double startIndexDouble, double stopIndexDouble, int startIndex, int stopIndex, double fractionalStartBucket,
            double fractionalStopBucket, double voltsSqToDbm, AmpltdUnit traceAmpltdUnit)
        {
            // A unit outside both cases leaves the sum at 0, which the caller's finiteness check
            // reports as invalid.
            var linTotalPower = 0d;
            // The starting sum of 0 is passed through the parameter object and used as the initial
            // value of the sum.
            var parameters = new CalcLinearPowerInWattParams(startIndexDouble, stopIndexDouble, startIndex, stopIndex, fractionalStartBucket, fractionalStopBucket, linTotalPower);

            switch (traceAmpltdUnit)
            {
                case AmpltdUnit.Watt:
                    linTotalPower = CalcLinearTotalPowerInWatt(traceDataFloat, parameters);
                    break;
                case AmpltdUnit.DBm:
                    linTotalPower = CalcLinearTotalPowerInDbm(voltsSqToDbm, traceDataFloat, parameters);
                    break;
            }

            return linTotalPower;
        }

        private static double CalcLinearTotalPowerInDbm(double voltsSqToDbm, KArrayFloat floatArray, CalcLinearPowerInWattParams parameters)
        {
            var startIndexDouble = parameters.StartIndexDouble;
            var stopIndexDouble = parameters.StopIndexDouble;
            var startIndex = parameters.StartIndex;
            var stopIndex = parameters.StopIndex;
            var fractionalStartBucket = parameters.FractionalStartBucket;
            var fractionalStopBucket = parameters.FractionalStopBucket;
            var linTotalPower = parameters.LinTotalPower;

            // Each sample has the dB offset removed before linearizing; the caller adds it back
            // after taking the log.
            for (var index = startIndex; index <= stopIndex; index++)
            {
                linTotalPower += Math.Pow(10, (floatArray[index] - voltsSqToDbm) / 10.0);
            }

            // When the band sits inside one sample, the loop above adds nothing. The sample's
            // power times the band width in samples then replaces the sum.
            if (startIndex - stopIndex == 2)
            {
                // NOTE: start and stop fraction are 1 - DBL_MIN
                linTotalPower =
                        Math.Pow(10, ((floatArray[startIndex - 1] - voltsSqToDbm) / 10.0))
                        * (stopIndexDouble - startIndexDouble);
            }
            else
            {
                // Each edge sample contributes in proportion to the part of it inside the band.
                linTotalPower += fractionalStartBucket * Math.Pow(10, ((floatArray[startIndex - 1] - voltsSqToDbm) / 10.0));
                linTotalPower += fractionalStopBucket * Math.Pow(10, (floatArray[stopIndex + 1] - voltsSqToDbm) / 10.0);
            }

            return linTotalPower;
        }

        private static double CalcLinearTotalPowerInWatt(KArrayFloat floatArray, CalcLinearPowerInWattParams parameters)
        {
            var startIndexDouble = parameters.StartIndexDouble;
            var stopIndexDouble = parameters.StopIndexDouble;
            var startIndex = parameters.StartIndex;
            var stopIndex = parameters.StopIndex;
            var fractionalStartBucket = parameters.FractionalStartBucket;
            var fractionalStopBucket = parameters.FractionalStopBucket;
            var linTotalPower = parameters.LinTotalPower;

            // Watt samples are already linear, so they are summed directly with no offset.
            for (var index = startIndex; index <= stopIndex; index++)
            {
                linTotalPower += floatArray[index];
            }

            // The same single-sample case as the dB variant, using the raw linear value.
            if (startIndex - stopIndex == 2)
            {
                // NOTE: start and stop fraction are 1 - DBL_MIN
                linTotalPower = floatArray[startIndex - 1] *
                                        (stopIndexDouble - startIndexDouble);
            }
            else
            {
                linTotalPower += fractionalStartBucket * floatArray[startIndex - 1];

                linTotalPower += fractionalStopBucket * floatArray[stopIndex + 1];
            }

            return linTotalPower;
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Double-valued trace that a double-array Execute converts into
        /// TraceDataArraySegmentFloat. The calculation itself does not read it.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double[] TraceData
        {
            get
            {
                return (double[])m_Variables[NameStrings.TraceData].Value;
            }
            set
            {
                m_Variables[NameStrings.TraceData].Value = value;
            }
        }

        //
        // len  TraceData[] Array,  Normally, TraceData.Length-1
        //
        [Category("ChannelPowerEngine Parameters")]
        public int TraceDataLength { get; set; }

        /// <summary>
        /// The float trace that both calculations read. Setting it directly lets a non-double
        /// Execute use data supplied by the caller.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public ArraySegmentEx<float> TraceDataArraySegmentFloat
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.TraceDataArraySegmentFloat].Value;
            }
            set
            {
                m_Variables[NameStrings.TraceDataArraySegmentFloat].Value = value;
            }
        }

        /// <summary>
        /// Frequency of sample 0. Together with TraceStopFrequency it fixes the spacing of all
        /// samples.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double TraceStartFrequency
        {
            get
            {
                return (double)m_Variables[NameStrings.TraceStartFrequency].Value;
            }
            set
            {
                m_Variables[NameStrings.TraceStartFrequency].Value = value;
            }
        }

        /// <summary>
        /// Frequency of the last sample.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double TraceStopFrequency
        {
            get
            {
                return (double)m_Variables[NameStrings.TraceStopFrequency].Value;
            }
            set
            {
                m_Variables[NameStrings.TraceStopFrequency].Value = value;
            }
        }

        /// <summary>
        /// Center of the band used by Execute. CalculateBinPower uses its own target frequency
        /// instead.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double IbwCenterFrequency
        {
            get
            {
                return (double)m_Variables[NameStrings.IbwCenterFrequency].Value;
            }
            set
            {
                m_Variables[NameStrings.IbwCenterFrequency].Value = value;
            }
        }

        /// <summary>
        /// Width of the band in Hz. CalculateBinPower computes nothing when it is not positive.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double IntegrationBW
        {
            get
            {
                return (double)m_Variables[NameStrings.IntegrationBW].Value;
            }
            set
            {
                m_Variables[NameStrings.IntegrationBW].Value = value;
            }
        }

        /// <summary>
        /// Divides the sample spacing to form the scaling applied to the summed power.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double ResolutionBW
        {
            get
            {
                return (double)m_Variables[NameStrings.ResolutionBW].Value;
            }
            set
            {
                m_Variables[NameStrings.ResolutionBW].Value = value;
            }
        }

        /// <summary>
        /// Divides the scaled linear power before the dB conversion.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double NoiseBW
        {
            get
            {
                return (double)m_Variables[NameStrings.NoiseBW].Value;
            }
            set
            {
                m_Variables[NameStrings.NoiseBW].Value = value;
            }
        }

        /// <summary>
        /// Bandwidth the density is normalized to. A non-positive value falls back to
        /// IntegrationBW.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double PsdBW
        {
            get
            {
                return (double)m_Variables[NameStrings.PsdBW].Value;
            }
            set
            {
                m_Variables[NameStrings.PsdBW].Value = value;
            }
        }

        /// <summary>
        /// Backed by the AmpltdCompensationForIQPower entry. It is a dB offset added to the power
        /// Execute computes.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public double VoltsSqToDbmForIQData
        {
            get
            {
                return (double)m_Variables[NameStrings.AmpltdCompensationForIQPower].Value;
            }
            set
            {
                m_Variables[NameStrings.AmpltdCompensationForIQPower].Value = value;
            }
        }

        /// <summary>
        /// Selects dB or linear handling of samples in Execute. CalculateBinPower always treats
        /// samples as dB.
        /// </summary>
        [Category("ChannelPowerEngine Parameters")]
        public AmpltdUnit TraceAmpltdUnit
        {
            get
            {
                return (AmpltdUnit)m_Variables[NameStrings.TraceAmpltdUnit].Value;
            }
            set
            {
                m_Variables[NameStrings.TraceAmpltdUnit].Value = value;
            }
        }

        /// <summary>
        /// Output of the calculations and the input of the fast path. It is -999 after a failed
        /// run.
        /// </summary>
        [Category("ChannelPowerEngine Results")]
        public double ChannelPower
        {
            get
            {
                return (double)m_Variables[NameStrings.ChannelPower].Value;
            }
            set
            {
                m_Variables[NameStrings.ChannelPower].Value = value;
            }
        }

        /// <summary>
        /// Output in dB per Hz of PsdBW. It is -999 when the density is not finite.
        /// </summary>
        [Category("ChannelPowerEngine Results")]
        public double PowerSpectralDensity
        {
            get
            {
                return (double)m_Variables[NameStrings.PowerSpectralDensity].Value;
            }
            set
            {
                m_Variables[NameStrings.PowerSpectralDensity].Value = value;
            }
        }

        public int FastPowerChannelIndex { get; set; }
        #endregion Properties
    }
}
