/*
 * Low-pass filters a block of interleaved I/Q floats in the frequency domain around its strongest
 * spectral line, writing the result back into Input. Initialize must run first to create the
 * shared DspVector that both transforms use in turn. Execute(condition) runs a forward transform
 * with halves swapped so DC sits mid-array, keeps only the bins within the cutoff of the peak bin,
 * then swaps back and inverse transforms. _magData holds the trimmed spectrum between the two
 * transforms and grows only when a longer block arrives.
 */
using System;
using System.Collections.Generic;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes;

namespace Agilent.SA.MAC
{
    internal class LogPlotLowPassFilterEngine : MacEngineBase
    {
        private DspVector _dsp;
        private ArraySegmentEx<float> _magData;
        private bool _enabled = false;
        public ArraySegmentEx<float> Input
        {
            get;
            set;
        }
        public double CutOffFrequency
        {
            get;
            set;
        }
        public double CutOffMarginRatio
        {
            get;
            set;
        }
        /// <summary>
        /// Turning the engine off empties _magData and clears _dsp, so a disabled engine keeps no
        /// sample memory.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                if (!_enabled)
                {
                    if(_magData != null)
                    {
                        _magData.Resize(0);

                    }
                    if(_dsp != null)
                    {
                        _dsp.Clear();

                    }
                }
            }
        }

        /// <summary>
        /// Disabling before disposal releases the buffers through the Enabled setter first.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Enabled = false;
                if (_dsp != null)
                {
                    _dsp.Dispose();
                }
            }
            _dsp = null;
            base.Dispose(disposing);
        }

        public override void Initialize(IMac handler)
        {
            _dsp = new DspVector(typeof(float));
        }
        
        public override void Execute()
        {
        }

        public override void Setup()
        {
        }

        protected override void ConstructVariables()
        {
        }

        public void Execute(LogPlot.IQAcqCondition condition)
        {
            // The cutoff is widened by the margin ratio; filtering happens only when half the IF
            // bandwidth exceeds it, otherwise Input is left unchanged.
            double limit = CutOffFrequency * (1 + CutOffMarginRatio);
            if (condition.IfBw / 2 > limit)
            {
                // Two floats per complex sample, so the bin count is half the float count.
                int length = condition.DataLength / 2;
                ArraySegmentEx<float> fftResult = DoFft(this.Input, length);
                if (_magData == null)
                {
                    _magData = new ArraySegmentEx<float>();
                }
                // Reallocates only when the buffer is too small; a buffer that is already larger
                // is reused.
                if (_magData.MaxLength < fftResult.MaxLength)
                {
                    this.GetArrayManager<float>().ClearSegment(_magData);
                    this.AllocSegment<float>(_magData, fftResult.MaxLength);
                }

                int carrierIndex = FindCarrierIndex(length, fftResult);

                // Bin width in Hz. Example: SampleRate 10 MHz and length 1000 give 10 kHz bins; a
                // 25 kHz limit gives filterSize 3, so with the carrier at bin 500, bins 497 to 502
                // survive and all others are zeroed.
                double delta = condition.SampleRate / length;
                int filterSize = (int)Math.Ceiling(limit / delta);
                // If the carrier lies within filterSize of either end, that side's range is empty
                // and the loop does nothing.
                ZeroPadFftResult(0, carrierIndex - filterSize, fftResult);
                ZeroPadFftResult(carrierIndex + filterSize, length, fftResult);

                // The spectrum is held in _magData, its own buffer, before _dsp is loaded again
                // for the inverse transform.
                _magData.CopyFrom<float>(fftResult, 0, 0, length * 2, true);
                if (InstrumentEventLogger.IsRecording)
                {
                    var logArgs = new Dictionary<string, Object>();
                    logArgs["Length"] = _magData.Length;
                    float[] x = new float[length];
                    for (int i = 0; i < x.Length; ++i)
                    {
                        x[i] = MathUtilities.Square(_magData[2 * i]) + MathUtilities.Square(_magData[2 * i + 1]);
                    }
                    logArgs["Data"] = x;
                    InstrumentEventLogger.SendXRayInformation("ZeroPadded FFT Data:" + condition.Region, logArgs);
                }

                ArraySegmentEx<float> restored = DoIFft(_magData, length);
                // Overwrites the caller's Input in place with the filtered samples.
                this.Input.CopyFrom<float>(restored, 0, 0, length * 2, true);
                if (InstrumentEventLogger.IsRecording)
                {
                    var logArgs = new Dictionary<string, Object>();
                    logArgs["Length"] = condition.RawData.Length;
                    logArgs["Data"] = condition.RawData.ToArray();
                    InstrumentEventLogger.SendXRayInformation("Filtered IQ Data:" + condition.Region, logArgs);
                }
            }
        }

        /// <summary>
        /// Returns the first bin of greatest power; on ties the lower index wins, and zero length
        /// gives 0.
        /// </summary>
        private static int FindCarrierIndex(int dataLength, ArraySegmentEx<float> fftResult)
        {
            double maxPower = Double.MinValue;
            int returnIndex = 0;
            for (int i = 0; i < dataLength; i++)
            {
                double power = MathUtilities.Square(fftResult[2 * i]) + MathUtilities.Square(fftResult[2 * i + 1]);
                if (power > maxPower)
                {
                    returnIndex = i;
                    maxPower = power;
                }
            }
            return returnIndex;
        }

        private static void ZeroPadFftResult(int startIndex, int stopIndex, ArraySegmentEx<float> fftResult)
        {
            for (int i = startIndex; i < stopIndex; i++)
            {
                fftResult[i * 2] = 0;
                fftResult[i * 2 + 1] = 0;
            }
        }


        /// <summary>
        /// Performs inverse DFT to data.
        /// </summary>
        private ArraySegmentEx<float> DoIFft(ArraySegmentEx<float> data, int dataLength)
        {
            _dsp.SetData(data, true, dataLength);
            _dsp.Delta = 1;
            // Swapping halves first undoes the centering applied after the forward transform.
            _dsp.Inplace_SwapHalves();
            DoFftOrDft(dataLength, DirectionType.INVERSE);
            ArraySegmentEx<float> outData = _dsp.ArraySegmentFloat;
            return outData;
        }

        /// <summary>
        ///  Performs DFT to data.
        /// </summary>
        private ArraySegmentEx<float> DoFft(ArraySegmentEx<float> data, int dataLength)
        {
            _dsp.SetData(data, true, dataLength);
            _dsp.Delta = 1;
            DoFftOrDft(dataLength, DirectionType.FORWARD);
            _dsp.Inplace_SwapHalves();
            return _dsp.ArraySegmentFloat;
        }

        private void DoFftOrDft(int dataLength, DirectionType directionType)
        {
            int length = dataLength;
            // Uses the FFT when the length is a power of two, otherwise the DFT. Example: 1024
            // gives k 10 and size 1024, so FFT; 1000 also gives size 1024, which differs, so DFT.
            int k = (int)Math.Ceiling(Math.Log(length, 2)); // for labview: exponent = floor(log2(length(inData)-1))+1;
            Double tmp = MathUtilities.Pow(2, k);
            Int32 size = (Int32)tmp;

            if (length == size)
            {
                _dsp.Inplace_FFT(directionType);
            }
            else
            {
                _dsp.Inplace_DFT(directionType);
            }
        }
    }
}
