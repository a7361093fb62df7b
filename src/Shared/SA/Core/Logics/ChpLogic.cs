/*
 * Measures channel power over a band centred on a trace and tests it against limits. DoMeasurement
 * draws traces from the supplied delegate and can run the RRC filter engine on the measured trace.
 * It then asks the integrated-power engine for the power between CenterFreq ±
 * IntegrationBandwidth/2, derives a per-hertz density, and compares each value with its optional
 * limit. ChpParameters carries the settings in, ChpTrace describes a trace's frequency axis, and
 * ChpResults carries the outcome.
 */
using System;
using System.Threading;

namespace Shared.SA.Core.Logics
{
    internal class ChpParameters
    {
        public int AverageNumber { get; set; }
        public bool IsAverageEnabled { get; set; }
        public double IntegrationBandwidth { get; set; }
        public bool IsRrcFilterEnabled { get; set; }
        public double RrcFilterAlpha { get; set; }
        public double RrcFilterBandwidth { get; set; }
        public bool DoPowerLimitTest { get; set; }
        public double PowerLimit { get; set; }
        public bool DoPsdLimitTest { get; set; }
        public double PsdLimit { get; set; }
    }

    internal class ChpResults
    {
        public ChpResults(double channelPower, double channelPsdPower, LimitTestResult powerLimitTestResult,
            LimitTestResult psdLimitTestResult)
        {
            ChannelPower = channelPower;
            ChannelPsdPower = channelPsdPower;
            PowerLimitTestResult = powerLimitTestResult;
            PsdLimitTestResult = psdLimitTestResult;
        }

        public double ChannelPower { get; }
        public double ChannelPsdPower { get; }
        public LimitTestResult PowerLimitTestResult { get; }
        public LimitTestResult PsdLimitTestResult { get; }

        /// <summary>
        /// NotTested marks a limit test that is switched off in ChpParameters.
        /// </summary>
        public enum LimitTestResult
        {
            NotTested,
            Pass,
            Fail
        }
    }

    internal class ChpLogic
    {
        private readonly IRrcFilterEngine _rrcFilterEngine;
        private readonly IIntegratedPowerCalcEngine _integratedPowerCalcEngine;
        /// <summary>
        /// Called once per averaging pass to obtain a fresh trace.
        /// </summary>
        private readonly Func<ChpTrace> _getChpTraceFunc;

        public ChpLogic(IRrcFilterEngine rrcFilterEngine, IIntegratedPowerCalcEngine integratedPowerCalcEngine, Func<ChpTrace> getChpTraceFunc)
        {
            _rrcFilterEngine = rrcFilterEngine;
            _integratedPowerCalcEngine = integratedPowerCalcEngine;
            _getChpTraceFunc = getChpTraceFunc;
        }

        public ChpResults DoMeasurement(CancellationToken cancellationToken, ChpParameters parameters)
        {
            // With averaging off there is one pass; with it on there is at least one. So
            // AverageNumber 0 or less still gives one pass, and chpTrace is non-null after the
            // loop.
            int averageNumber = parameters.IsAverageEnabled ? Math.Max(1, parameters.AverageNumber) : 1;
            ChpTrace chpTrace = null;
            for (int i = 0; i < averageNumber; i++)
            {
                chpTrace = _getChpTraceFunc();
                // Every fetched trace must span at least IntegrationBandwidth, or
                // ArgumentOutOfRangeException is thrown; the trace from the final pass is the one
                // measured below.
                if (chpTrace.Span < parameters.IntegrationBandwidth)
                {
                    throw new ArgumentOutOfRangeException($"input trace is narrower than IntegrationBandwidth({parameters.IntegrationBandwidth} Hz)");
                }
            }

            // Run RRC Filter engine
            if (parameters.IsRrcFilterEnabled)
            {
                // RrcFilterBandwidth goes in as the engine's symbol rate. The shown
                // RrcFilterEngine rewrites the trace values in place, so the integration below
                // reads the filtered data.
                _rrcFilterEngine.ApplyRrcFilter(new RrcFilterEngineParam(
                    chpTrace.Trace,
                    chpTrace.XStartFreq, chpTrace.XStopFreq,
                    chpTrace.CenterFreq,
                    parameters.RrcFilterBandwidth,
                    parameters.RrcFilterAlpha));
            }

            // The window is CenterFreq ± half the bandwidth; e.g. a 1 GHz centre and 5 MHz
            // bandwidth give 997.5 to 1002.5 MHz. The shown engine returns NaN if that window
            // leaves the trace.
            var channelPower = _integratedPowerCalcEngine.CalcIntegratedPower(new IntegratedPowerCalcParam(
                chpTrace.Trace,
                chpTrace.XStartFreq, chpTrace.XStopFreq,
                chpTrace.CenterFreq - parameters.IntegrationBandwidth * 0.5,
                chpTrace.CenterFreq + parameters.IntegrationBandwidth * 0.5,
                chpTrace.EquivalentNoiseBW));

            // Subtracting 10·log10(bandwidth) spreads the power over one hertz; e.g. 5 MHz gives
            // about 67.0 dB, so −20 becomes about −87.0.
            var channelPsdPower = channelPower - Math.Log10(parameters.IntegrationBandwidth) * 10;
            var powerLimitTestResult = parameters.DoPowerLimitTest ? LimitTest(channelPower, parameters.PowerLimit) : ChpResults.LimitTestResult.NotTested;
            var psdLimitTestResult = parameters.DoPsdLimitTest ? LimitTest(channelPsdPower, parameters.PsdLimit) : ChpResults.LimitTestResult.NotTested;

            return new ChpResults(channelPower, channelPsdPower, powerLimitTestResult, psdLimitTestResult);
        }
        private static ChpResults.LimitTestResult LimitTest(double channelPower, double limit)
        {
            // Fails when the value is at or above the limit. NaN also fails, because !(NaN <
            // limit) is true.
            var isFail = !(channelPower < limit);
            if (isFail) return ChpResults.LimitTestResult.Fail;
            
            return ChpResults.LimitTestResult.Pass;
        }
    }

    internal class ChpTrace
    {
        public KArray.KArrayFloat Trace { get; }
        /// <summary>
        /// trace start freq in Hz
        /// </summary>
        public double XStartFreq { get; }
        /// <summary>
        /// trace delta freq in Hz
        /// </summary>
        public double XDeltaFreq { get; }
        /// <summary>
        /// Not tied to the start and stop frequencies; nothing here checks that it lies inside the
        /// trace.
        /// </summary>
        public double CenterFreq { get; }
        public double EquivalentNoiseBW { get; }
        /// <summary>
        /// trace stop freq in Hz
        /// </summary>
        public double XStopFreq => XStartFreq + Span;
        /// <summary>
        /// Frequency distance from the first point to the last; e.g. 1001 points 10 kHz apart give
        /// 10 MHz, so XStopFreq is the frequency of the last point.
        /// </summary>
        public double Span => XDeltaFreq * (Trace.Length - 1);
        /// <param name="xStartFreq">trace start freq in Hz</param>
        /// <param name="xDeltaFreq">trace delta freq in Hz</param>
        public ChpTrace(KArray.KArrayFloat trace, double xStartFreq, double xDeltaFreq, double centerFreq, double enbw)
        {
            Trace = trace;
            XStartFreq = xStartFreq;
            XDeltaFreq = xDeltaFreq;
            CenterFreq = centerFreq;
            EquivalentNoiseBW = enbw;
        }
    }
}
