/*
 * Applies a root-raised-cosine power shape in place to a dB trace centred on CenterFrequency.
 * Points within (1−α)·SymbolRate/2 of the centre are left alone, and points at or beyond
 * (1+α)·SymbolRate/2 are forced to float.MinValue. Points between receive a dB correction. Invalid
 * input returns early and leaves the trace untouched.
 */
using System;
using Shared.SA.KArray;

namespace Shared.SA.Core.Logics
{
    internal class RrcFilterEngineParam
    {
        public RrcFilterEngineParam(KArrayFloat trace, double traceStartFrequency, double traceStopFrequency,
            double centerFrequency, double symbolRate, double rollOffFactor)
        {
            Trace = trace;
            TraceStartFrequency = traceStartFrequency;
            TraceStopFrequency = traceStopFrequency;
            CenterFrequency = centerFrequency;
            SymbolRate = symbolRate;
            RollOffFactor = rollOffFactor;
        }

        public KArrayFloat Trace { get; }
        public double TraceStartFrequency { get; }
        public double TraceStopFrequency { get; }
        public double CenterFrequency { get; }
        public double SymbolRate { get; }
        public double RollOffFactor { get; }
    }

    internal class RrcFilterEngine : IRrcFilterEngine
    {
        public void ApplyRrcFilter(RrcFilterEngineParam rrcFilterEngineParam)
        {
            // Check the validity of RRC filter engine param.
            bool isTraceValidate = rrcFilterEngineParam.Trace == null || rrcFilterEngineParam.Trace.Count <= 1;
            bool isTraceRangeInvalidate = rrcFilterEngineParam.TraceStartFrequency >= rrcFilterEngineParam.TraceStopFrequency;
            if (isTraceValidate || isTraceRangeInvalidate)
            {
                return;
            }

            // The roll-off factor must lie in 0..1 and the symbol rate must be positive.
            if (rrcFilterEngineParam.RollOffFactor < 0 ||
                rrcFilterEngineParam.RollOffFactor > 1 ||
                rrcFilterEngineParam.SymbolRate <= 0)
            {
                return;
            }
            
            // This holds the point count, not the last index, hence the − 1 when deriving the
            // step.
            int maxPointsIndex = rrcFilterEngineParam.Trace.Count;
            double binStepFreq = (rrcFilterEngineParam.TraceStopFrequency - rrcFilterEngineParam.TraceStartFrequency) / (maxPointsIndex - 1);

            // E.g. SymbolRate 3.84e6 and roll-off 0.22 keep the trace flat out to 1.4976 MHz from
            // centre and cut it off from 2.3424 MHz.
            double firstChannelBandwidthStartFreq = (1.0 - rrcFilterEngineParam.RollOffFactor) * 0.5 * rrcFilterEngineParam.SymbolRate;
            double transitionBandwidthStopFreq = (1.0 + rrcFilterEngineParam.RollOffFactor) * 0.5 * rrcFilterEngineParam.SymbolRate;
            double symbolDuration = 1.0 / rrcFilterEngineParam.SymbolRate;

            for (var index = 0; index < maxPointsIndex; index++)
            {
                double freq = rrcFilterEngineParam.TraceStartFrequency + binStepFreq * index;
                double freqDiff = Math.Abs(freq - rrcFilterEngineParam.CenterFrequency);
                if (freqDiff >= transitionBandwidthStopFreq)
                {
                    // The lowest float makes the point vanish once it is converted to linear
                    // power.
                    rrcFilterEngineParam.Trace[index] = float.MinValue;
                    continue;
                }

                if (freqDiff > firstChannelBandwidthStartFreq)
                {
                    // The ratio falls from 1 at the inner edge to 0 at the outer edge, passing 0.5
                    // (about −3.01 dB) where |f|·T = 0.5. With a roll-off of 0 both edges
                    // coincide, so this branch is never reached and the division never meets a
                    // zero roll-off.
                    double correctionRatio = (1.0 - Math.Sin(Math.PI * ((freqDiff * symbolDuration) - 0.5) / rrcFilterEngineParam.RollOffFactor)) * 0.5;
                    double correctionValueInDb = 10.0 * Math.Log10(correctionRatio);
                    rrcFilterEngineParam.Trace[index] += (float)correctionValueInDb;
                }
            }
        }
    }
}
