/*
 * Turns one block of interleaved I/Q float samples into timing and amplitude measurements. Go
 * copies the block and runs a symmetric in-place pre-filter over it. A cosine-polynomial
 * interpolator then brings it to SamplesPerSymbol points per symbol. The result is converted to
 * magnitudes, aligned to a rising threshold crossing, scaled, and written into one slot of an
 * accumulation buffer. Metrics are computed over a copy of all slots up to that one and exposed
 * through read-only properties. Every working segment comes from the two array managers, so
 * PrepareResources must run before Go, with SymbolRate, SamplesPerSymbol and ResultLength set
 * first.
 */
using System;

using Agilent.Common.MemoryManager;



namespace Agilent.SA.MAC.EtcTimingMAC
{
    /// <summary>
    /// This class does all the wizardry:
    /// Aligning, Resampling, and Calculating
    /// </summary>
    public class ResultsConductor
    {

        /// <summary>
        /// Constructor, which holds the ArrayManager instances
        /// </summary>
        /// <param name="floatMgr"></param>
        /// <param name="doubleMgr"></param>
        public ResultsConductor(ArrayManager<float> floatMgr, ArrayManager<double> doubleMgr)
        {
            // The managers supply storage for every working segment; nothing is taken from them
            // until PrepareResources.
            _MgrFloat = floatMgr;
            _MgrDouble = doubleMgr;

        }


        /// <summary>
        /// Input position, in complex samples, on which the first interpolated point is centred.
        /// PreCompensate also runs over this many fewer samples so its read-ahead stays inside the
        /// block.
        /// </summary>
        private const int _Settling = 15;

        /// <summary>
        /// Sizes requested from the managers: RESULT_SIZE for the per-block working segments,
        /// BUFFER_SIZE for the slotted result buffer and its copy.
        /// </summary>
        private const int RESULT_SIZE = 10000;
        private const int BUFFER_SIZE = 500000;
        #region Local storage used for GO()

        /// <summary>
        /// Symbols kept per slot; times _SamplesPerSymbol it gives the aligned length, e.g. 100
        /// symbols at 8 samples per symbol is 800 points.
        /// </summary>
        private int _ResultLength;
        private int _SamplesPerSymbol;
        private double _SymbolRate;
        private double _SampleInterval;
        private int _BufferCount;
        /// <summary>
        /// When true, Go writes slot _BufferCount - 1; when false it always writes slot 0.
        /// </summary>
        private bool _BufferState;

        private ArrayManager<float> _MgrFloat;
        private ArrayManager<double> _MgrDouble;

        private ArraySegmentEx<float> _InputAsFloat = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _ResampledInput = new ArraySegmentEx<float>();
        private ArraySegmentEx<double> _ResampledAsDouble = new ArraySegmentEx<double>();
        private ArraySegmentEx<double> _MagData = new ArraySegmentEx<double>();
        private ArraySegmentEx<double> _AlignedMagData = new ArraySegmentEx<double>();
        /// <summary>
        /// _ResultBuffer keeps the aligned, normalized slots. _ResultBufferCopy is what
        /// CalculateMetrics centres in place and ResultData exposes, so the stored slots stay
        /// uncentred for later calls.
        /// </summary>
        private ArraySegmentEx<double> _ResultBuffer = new ArraySegmentEx<double>();
        private ArraySegmentEx<double> _ResultBufferCopy = new ArraySegmentEx<double>();
 
        /// <summary>
        /// Pre-filter window of 15 complex samples held as 30 interleaved floats, plus coefficient
        /// storage for both filters.
        /// </summary>
        private ArraySegmentEx<float> _PrecompensatorStates = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _PrecompensatorCoeffs = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _ResamplerCoeffs = new ArraySegmentEx<float>();

        /// <summary>
        /// Results of the most recent Go call, read through the properties below.
        /// </summary>
        private double _TimeRatio;
        private double _AmplitudeRatio;
        private double _AmplitudeRatioDB;
        private double _ModulationIndexInner;
        private double _ModulationIndexOuter;
        private double _OnOffRatioInnerDB;
        private double _OnOffRatioOuterDB;
        private double _Threshold;
        private double _PeakPower_dBm;

        #endregion

        /// <summary>
        /// Allocates each segment from its manager at the listed size, then leaves every one at
        /// length zero for Go to resize.
        /// </summary>
        public void PrepareResources()
        {
            InitAndResize(_InputAsFloat, RESULT_SIZE);
            InitAndResize(_ResampledInput, RESULT_SIZE);
            InitAndResize(_ResampledAsDouble, RESULT_SIZE);
            InitAndResize(_MagData, RESULT_SIZE);
            InitAndResize(_AlignedMagData, RESULT_SIZE);
            InitAndResize(_ResultBuffer, BUFFER_SIZE);
            InitAndResize(_ResultBufferCopy, BUFFER_SIZE);

            InitAndResize(_PrecompensatorStates, 30);
            InitAndResize(_PrecompensatorCoeffs, 8);
            InitAndResize(_ResamplerCoeffs, 8);

            ZeroAll();
        }

        /// <summary>
        /// Only resets segment lengths through ZeroAll.
        /// </summary>
        public void ReleaseResources()
        {
            ZeroAll();

        }

        private void InitAndResize(ArraySegmentEx<float> array, int length)
        {
            _MgrFloat.AllocSegment(array, length);
            this.ResizeToZero(array);
        }

        private void InitAndResize(ArraySegmentEx<double> array, int length)
        {
            _MgrDouble.AllocSegment(array, length);
            this.ResizeToZero(array);
        }

        private void ResizeToZero<T>(ArraySegmentEx<T> array)
        {
            array.Resize(0);
        }
        /// <summary>
        /// Skips the Resize call when the length already matches; PreCompensate hits this on every
        /// block.
        /// </summary>
        private void ResizeIfNecessary<T>(ArraySegmentEx<T> array, int length)
        {
            if (array.Length != length)
            {
                array.Resize(length);
            }
        }

        private void ZeroAll()
        {
            this.ResizeToZero(_InputAsFloat);
            this.ResizeToZero(_ResampledInput);
            this.ResizeToZero(_ResampledAsDouble);
            this.ResizeToZero(_MagData);
            this.ResizeToZero(_AlignedMagData);
            this.ResizeToZero(_ResultBuffer);
            this.ResizeToZero(_ResultBufferCopy);
            this.ResizeToZero(_PrecompensatorStates);
            this.ResizeToZero(_PrecompensatorCoeffs);
            this.ResizeToZero(_ResamplerCoeffs);
        }

       


        #region Main Go function

        /// <summary>
        /// The main workhorse of this program.
        /// 1. Resamples the input to a full multiple of symbol rate
        /// 2. Aligns the input data to zero crossings
        /// 3. Normalizes the data to +/-1
        /// 4. Calculates
        /// 5. Save the relevant data for post processing
        /// </summary>
        public void Go(float [] _InputData, double sampleInterval, int actualIQPoints)
        {
            // actualIQPoints counts floats, not complex samples, since every later step reads I/Q
            // pairs.
            _SampleInterval = sampleInterval;
            int start = 0;
            int stop = actualIQPoints;
            int len = stop - start;

            // Copy input data to a new sig for resampling
            // Using interpolation because decimation won't work here
            _InputAsFloat.Resize(len);
            _InputAsFloat.CopyFrom(_InputData, start, 0, len);

            // resampleRatio is following the post precompensation convention
            double resampleRatio = _SymbolRate * _SamplesPerSymbol * _SampleInterval;
            // resampleRatio is output samples per input sample: symbol rate 1e6, 8 samples per
            // symbol and a 0.25e-6 s interval give 2, so the interpolator steps half an input
            // sample per output.
            Resample(_InputAsFloat, resampleRatio, ref _ResampledInput);
            int resampledLen = _ResampledInput.Length;

            // Interpolation is done in float; magnitudes and metrics are done in double.
            _ResampledAsDouble.Resize(resampledLen);
            for (int i = 0; i < resampledLen; i++)
                _ResampledAsDouble[i] = (double)_ResampledInput[i];

            GetMagnitudeFromInterleavedRealImag(_ResampledAsDouble, ref _MagData);

            double vPeak;

            // Align also returns the midpoint of minimum and maximum magnitude as _Threshold and
            // the largest magnitude as vPeak.
            int offset = Align(_MagData, _SamplesPerSymbol, _ResultLength,
                out _Threshold, out vPeak, ref _AlignedMagData);

            // For example vPeak 1 gives 10·log10(1/100/0.001) = 10 dBm.
            double peakPower_dBm = 10.0 * Math.Log10((vPeak * vPeak) / 100 / 0.001);

            // Dividing by max + min puts the midpoint at 0.5: magnitudes from 1 to 3 become 0.25
            // to 0.75. All-zero magnitudes make the divisor zero and the data NaN.
            Normalize(ref _AlignedMagData, _Threshold * 2.0);
            
            int alignedLength = _ResultLength * _SamplesPerSymbol;
            int bufferLength = 1;
            if (_BufferState)
            {
                bufferLength = _BufferCount;
            }

            // Slot 0, from buffering off or a count of 1, also restarts peak-power tracking. A
            // BufferCount of 3 writes at offset 2·alignedLength and analyses three slots.
            int bufferIndex = bufferLength - 1;

            // on the first buffer entry, reset the peak power
            if (bufferIndex == 0)
            {
                _PeakPower_dBm = -999;
            }
            // Sized to cover slots 0 through bufferIndex, so the metrics see every slot up to the
            // one just written.
            _ResultBuffer.Resize(bufferLength * alignedLength);
            _AlignedMagData.CopyTo(_ResultBuffer, 0, bufferIndex * alignedLength, alignedLength);

            // Copy the result buffer for reporting
            _ResultBuffer.CopyTo(_ResultBufferCopy);
            // Keeps the largest peak seen since slot 0 was last written.
            _PeakPower_dBm = Math.Max(_PeakPower_dBm, peakPower_dBm);
            // ...for reporting the measured values
            CalculateMetrics(_ResultBufferCopy, _SamplesPerSymbol);

        }
        #endregion

        /// <summary>
        /// Caluculates the offset required to align the resampled data.
        /// </summary>
        private int Align(ArraySegmentEx<double> mags, int samplesPerSymbol, int resultLength,
            out double threshold, out double vPeak, ref ArraySegmentEx<double> aligned)
        {
            // Threshold and peak come from the whole magnitude record, not only the first stop
            // points.
            double min, max;
            GetMaxAndMin(mags, out min, out max);
            threshold = (max + min) / 2.0;
            vPeak = max;

            int offset = 0;
            int sign = 0;
            int oldSign = 0;
            bool foundCrossing = false;

            int stop = resultLength * samplesPerSymbol;

            // set the oldSign intially for a POSITIVE zero crossing detection
            oldSign = Math.Sign(mags[0] - threshold);

            // find a POSITIVE zero crossing first
            for (int i = 1; i < stop; i++)
            {
                // A rising crossing needs the sign to increase, e.g. -1 to 0 or +1; falling
                // crossings are passed over.
                sign = Math.Sign(mags[i] - threshold);
                if (sign != oldSign && sign > oldSign)
                {
                    offset = i;
                    foundCrossing = true;
                    break;
                }
                else
                {
                    oldSign = sign;
                }
            }

            // Adding half a symbol and reducing modulo samplesPerSymbol moves the crossing to
            // mid-symbol. With 8 samples, a crossing at 13 gives (13 + 4) % 8 = 1, so after the
            // shift it sits at 12, position 4 of its symbol. Without a crossing the shift is 0.
            offset += (samplesPerSymbol / 2);
            if (!foundCrossing)
                offset = 0;
            offset = offset % samplesPerSymbol;
            aligned.Resize(stop);
            // Copies stop points starting at offset, so mags needs at least stop + offset points.
            mags.CopyTo(aligned, offset, 0, stop);
            return offset;

        }


        /// <summary>
        /// Works in place on the buffer copy. It centres the data and finds zero crossings inside
        /// each symbol to bound the crossing band in time. It then samples every second symbol at
        /// the derived clock position to bound the levels in amplitude.
        /// </summary>
        private void CalculateMetrics(ArraySegmentEx<double> magnitudes, int samplesPerSymbol)
        {
            int len = magnitudes.Length;

            // -----------------------------------
            // Resubtract the midpoint from the magnitudes
            double min, max;
            GetMaxAndMin(magnitudes, out min, out max);
            double midpoint = (max + min) / 2.0;

            // After this the values straddle zero, and they stay centred in ResultData.
            int i = 0;
            for (i = 0; i < len; i++)
            {
                magnitudes[i] -= midpoint;
            }

            // -----------------------------------
            // Determine the time-bounding by extrapolating to zero
            double prevPoint;
            double thisPoint;
            double yDelta;
            double xOffset;
            int symCount;
            int symIndex;
            double xOut;


            // Crossing positions as fractions of a symbol. Even-numbered symbols track the
            // earliest (xExIfLt0) and latest (xInIfGt0) crossing; odd-numbered ones the latest
            // (xInIfLt0) and earliest (xExIfGt0). The start values stand if no crossing updates
            // them.
            double xExIfLt0 = 1.0;
            double xInIfGt0 = 0.0;

            double xInIfLt0 = 0.0;
            double xExIfGt0 = 1.0;

            prevPoint = magnitudes[0];

            for (i = 1; i < len; i++)
            {
                thisPoint = magnitudes[i];

                // Sample pairs straddling a symbol boundary are skipped, so each counted crossing
                // lies inside one symbol period.
                if ((i % samplesPerSymbol != 0) && (Math.Sign(thisPoint) != Math.Sign(prevPoint)))
                {

                    symCount = i / samplesPerSymbol;

                    yDelta = (thisPoint - prevPoint);
                    // Linear interpolation: prev -0.2 and this 0.6 give xOffset 0.25; at symIndex
                    // 3 with 8 samples per symbol, xOut = 3.25 / 8 ≈ 0.406.
                    xOffset = (0 - prevPoint) / yDelta;
                    symIndex = (i - 1) % samplesPerSymbol;
                    xOut = (symIndex + xOffset) / samplesPerSymbol;


                    if ((symCount % 2) == 0)
                    {
                        xExIfLt0 = Math.Min(xExIfLt0, xOut);
                        xInIfGt0 = Math.Max(xInIfGt0, xOut);
                    }

                    else
                    {
                        xInIfLt0 = Math.Max(xInIfLt0, xOut);
                        xExIfGt0 = Math.Min(xExIfGt0, xOut);
                    }
                }
                prevPoint = thisPoint;

            }

            // Converts back to samples, with odd-symbol bounds moved one symbol later. With 8
            // samples per symbol, even crossings 3.5 to 4.5 and odd crossings 3.6 to 4.4 give
            // tInner = 12.4 - 3.5 = 8.9 and tOuter = 11.6 - 4.5 = 7.1.
            xExIfLt0 *= samplesPerSymbol;
            xInIfGt0 *= samplesPerSymbol;
            xInIfLt0 *= samplesPerSymbol;
            xInIfLt0 += samplesPerSymbol;
            xExIfGt0 *= samplesPerSymbol;
            xExIfGt0 += samplesPerSymbol;

            double tInner = xInIfLt0 - xExIfLt0;
            double tOuter = xExIfGt0 - xInIfGt0;

            // Equals 1 when both widths match; the example gives 14.2 / 16 = 0.8875. With no
            // crossings at all, tInner is 0 and the ratio is 2.
            _TimeRatio = 2 * tOuter / (tInner + tOuter);
            // End of of Time Ratio Calculation


            // -----------------------------------
            // Determine the amplitude bounding by extrapolating to the clock
            double symClock = (xInIfLt0 + xExIfLt0) / 2;
            // symClock is the mean of the even-symbol earliest and odd-symbol latest crossing, in
            // samples. For symClock 7.95 the index is 8 and the fraction 0.95, so each level is
            // interpolated 95% of the way from sample 7 to sample 8.
            int symClockIndex = (int)Math.Floor(symClock) + 1;

            double symClockFrac = symClock - ((double)symClockIndex - 1);

            // The positive group starts its maximum at 0 and minimum at MaxValue. The negative
            // group starts its minimum at 0 and maximum at MinValue. These start values survive if
            // a group gets no samples.
            double aMaxInIfLt0 = double.MinValue;
            double aMinInIfLt0 = 0;
            double aMinInIfGt0 = double.MaxValue;
            double aMaxInIfGt0 = 0;
            double aOut;

            int skip = 2; // s/b even
            int doublePoint = samplesPerSymbol * skip;

            // Steps two symbols at a time (16 points at 8 samples per symbol), visiting the same
            // phase of every other symbol.
            for (i = symClockIndex; i < len; i += doublePoint)
            {

                thisPoint = magnitudes[i];
                prevPoint = magnitudes[i - 1];

                yDelta = thisPoint - prevPoint;
                aOut = prevPoint + yDelta * symClockFrac;

                // Grouped by the sign of the later sample, not of the interpolated value.
                if (thisPoint > 0)
                {
                    aMaxInIfGt0 = Math.Max(aMaxInIfGt0, aOut);
                    aMinInIfGt0 = Math.Min(aMinInIfGt0, aOut);
                }
                else
                {
                    aMinInIfLt0 = Math.Min(aMinInIfLt0, aOut);
                    aMaxInIfLt0 = Math.Max(aMaxInIfLt0, aOut);
                }


            }

            // undo the midpoint subtraction
            aMaxInIfGt0 += midpoint;
            aMinInIfLt0 += midpoint;
            aMinInIfGt0 += midpoint;
            aMaxInIfLt0 += midpoint;


            // After the midpoint is restored, positives 0.9 to 0.95 and negatives 0.05 to 0.1 give
            // inner 0.9 and outer 0.8, so AmplitudeRatio is 1.6 / 1.7 ≈ 0.94.
            double aInnerLt0 = aMaxInIfGt0 - aMinInIfLt0;
            double aOuterGt0 = aMinInIfGt0 - aMaxInIfLt0;

            _AmplitudeRatio = 2 * aOuterGt0 / (aInnerLt0 + aOuterGt0);
            _AmplitudeRatioDB = 20 * Math.Log10(_AmplitudeRatio);

            // In the same example the outer index is 0.9 / 1.0 = 0.9 and the inner 0.8 / 1.0 =
            // 0.8. The inner on/off ratio is 20·log10(0.9 / 0.1) ≈ 19.1 dB and the outer
            // 20·log10(0.95 / 0.05) ≈ 25.6 dB.
            _ModulationIndexOuter = (aMaxInIfGt0 - aMinInIfLt0) / (aMaxInIfGt0 + aMinInIfLt0);
            _ModulationIndexInner = (aMinInIfGt0 - aMaxInIfLt0) / (aMinInIfGt0 + aMaxInIfLt0);

            _OnOffRatioInnerDB = 20 * Math.Log10(aMinInIfGt0 / aMaxInIfLt0);
            _OnOffRatioOuterDB = 20 * Math.Log10(aMaxInIfGt0 / aMinInIfLt0);
        }


        /// <summary>
        /// Resample the inputData by resampleRatio using interpolation
        /// </summary>
       private void Resample(ArraySegmentEx<float> inputData, double resampleRatio, ref ArraySegmentEx<float> resampledPoints)
        {

            // dataLen counts complex samples. Holding back 30 keeps the 13-point interpolation
            // window, starting from sample 15, inside the block: 1000 samples at ratio 2 give
            // floor(970·2) = 1940 outputs, or 3880 floats.
            int dataLen = inputData.Length / 2;
            int resampledDataLen = dataLen;
            resampledDataLen -= (30);
            resampledDataLen = (int)Math.Floor((resampledDataLen * resampleRatio));
            resampledPoints.Resize(resampledDataLen * 2);


            // Filters in place, so the interpolator reads pre-filtered samples.
            PreCompensate(ref inputData, dataLen - _Settling);

            ResampleData(inputData, _Settling, ref resampledPoints, resampledDataLen, resampleRatio);

        }


        /// <summary>
        /// Symmetric 15-tap filter on interleaved data. Coefficient 0 weights the centre sample and
        /// coefficient j the pair j samples either side. Sample k is rewritten from the original
        /// samples k-7 to k+7 held in the window, so the first 7 and last 8 samples keep their
        /// input values.
        /// </summary>
        private void PreCompensate(ref ArraySegmentEx<float> data, int dataLen)
        {
            _PrecompensatorCoeffs.Resize(8);

            _PrecompensatorCoeffs[0] = 1.6205449F;
            _PrecompensatorCoeffs[1] = -0.5698102F;
            _PrecompensatorCoeffs[2] = 0.44016272F;
            _PrecompensatorCoeffs[3] = -0.2825616F;
            _PrecompensatorCoeffs[4] = 0.14808458F;
            _PrecompensatorCoeffs[5] = -0.05388043F;
            _PrecompensatorCoeffs[6] = 0.028559431F;
            _PrecompensatorCoeffs[7] = -0.007087877F;

            int pos = 7;

            int numTaps = 2 * pos + 1;

            this.ResizeIfNecessary(_PrecompensatorStates, 2 * numTaps);

            // Reads stay 8 samples ahead of writes, so no sample is overwritten before it has
            // entered the window.
            int readPos = 0;
            int writePos = pos;
            int ptr1;
            int ptr2;

            for (int i = 0; i < numTaps; i++)
            {
                _PrecompensatorStates[2 * i] = data[2 * readPos];
                _PrecompensatorStates[2 * i + 1] = data[2 * readPos + 1];
                readPos++;
            }

            for (int i = 0; i < dataLen; i++)
            {
                data[2 * writePos] = _PrecompensatorStates[2 * pos] * _PrecompensatorCoeffs[0];
                data[2 * writePos + 1] = _PrecompensatorStates[2 * pos + 1] * _PrecompensatorCoeffs[0];

                ptr1 = pos - 1; ptr2 = pos + 1;
                for (int j = 1; j <= pos; j++)
                {
                    data[2 * writePos] += (_PrecompensatorStates[2 * ptr1] + _PrecompensatorStates[2 * ptr2]) * _PrecompensatorCoeffs[j];
                    data[2 * writePos + 1] += (_PrecompensatorStates[2 * ptr1 + 1] + _PrecompensatorStates[2 * ptr2 + 1]) * _PrecompensatorCoeffs[j];
                    ptr1--;
                    ptr2++;
                }

                // Slides the window by one complex sample, then loads the next original sample at
                // its end.
                for (int j = 0; j < (numTaps - 1); j++)
                {
                    _PrecompensatorStates[2 * j] = _PrecompensatorStates[2 * (j + 1)];
                    _PrecompensatorStates[2 * j + 1] = _PrecompensatorStates[2 * (j + 1) + 1];
                }

                _PrecompensatorStates[2 * (numTaps - 1)] = data[2 * readPos];
                _PrecompensatorStates[2 * (numTaps - 1) + 1] = data[2 * readPos + 1];
                readPos++;
                writePos++;
            }
        }


        /// <summary>
        /// Builds each output from 13 inputs around position accum, counted in input samples from
        /// offset. Each weight is a degree-7 polynomial in cos(fe·d), where d is the input's
        /// distance from accum. For accum 2.3, the centre rounds to 2, inputs offset-4 to offset+8
        /// are used, and d runs from -6.3 to 5.7.
        /// </summary>
        private void ResampleData(ArraySegmentEx<float> inData, int offset, ref ArraySegmentEx<float> outData, int outDataLen, double resampleRatio)
        {

            _ResamplerCoeffs.Resize(8);

            _ResamplerCoeffs[0] = 0.05334389F;
            _ResamplerCoeffs[1] = 0.09948841F;
            _ResamplerCoeffs[2] = -0.5523586F;
            _ResamplerCoeffs[3] = -0.96833587F;
            _ResamplerCoeffs[4] = 0.29091427F;
            _ResamplerCoeffs[5] = 1.1917465F;
            _ResamplerCoeffs[6] = 0.6030844F;
            _ResamplerCoeffs[7] = 0.072126865F;

            float fe = 0.48332193F;

            double accum = 0.0;
            double stepSize = 1.0 / resampleRatio;

            int numTaps = 8;
            int outArrayIndex = 0;
            int currIdx;
            int startIdx;
            int finishIdx;

            for (int i = 0; i < outDataLen; i++)
            {
                currIdx = (int)Math.Floor(accum + 0.5);
                startIdx = currIdx - 6;
                finishIdx = currIdx + 6;

                float real = 0;
                float imag = 0;

                float alpha;

                int idx = offset + startIdx;
                float ndx;
                float idlt;
                for (ndx = (float)(startIdx - accum); ndx <= (float)(finishIdx - accum); ndx++)
                {
                    alpha = (float)Math.Cos(fe * (ndx));

                    int j = numTaps - 1;
                    idlt = _ResamplerCoeffs[j] * alpha;

                    // Horner steps j = 6 down to 1; with coefficient 0 added after the loop, the
                    // weight is c0 + c1·a + … + c7·a^7.
                    while ((j = j - 1) > 0)
                    {
                        idlt = (idlt + _ResamplerCoeffs[j]) * alpha;
                    }

                    idlt = idlt + _ResamplerCoeffs[0];
                    real += inData[2 * idx] * idlt;
                    imag += inData[2 * idx + 1] * idlt;
                    idx++;
                }

                outData[outArrayIndex++] = real;
                outData[outArrayIndex++] = imag;

                // accum grows by 1/resampleRatio per output; at ratio 2 outputs fall at 0, 0.5,
                // 1.0 input samples.
                accum += stepSize;

            }
        }


        /// <summary>
        /// Minimum starts at MaxValue and maximum at 0; an empty segment returns those. For
        /// non-negative magnitudes the zero start does not change the maximum.
        /// </summary>
        private void GetMaxAndMin(ArraySegmentEx<double> data, out double min, out double max)
        {
            min = double.MaxValue;
            max = 0;

            int dataLen = data.Length;
            double value;

            for (int i = 0; i < dataLen; i++)
            {
                value = data[i];
                if (value < min) min = value;
                if (value > max) max = value;
            }
        }

        /// <summary>
        /// Converts a interleaved I-Q sequence in doubles to a sequence of doubles representing the magnitude
        /// </summary>
        private void GetMagnitudeFromInterleavedRealImag(ArraySegmentEx<double> realImag, ref ArraySegmentEx<double> mags)
        {
            // An unpaired trailing value is dropped by the integer division.
            int numSamples = realImag.Length / 2;
            mags.Resize(numSamples);
            double real;
            double imag;
            double magnitude;
            int interleavedArrayIndex = 0; // index in the interleaved array where current sample is stored
            for (int i = 0; i < numSamples; i++)
            {
                real = realImag[interleavedArrayIndex++];
                imag = realImag[interleavedArrayIndex++];
                magnitude = Math.Sqrt(real * real + imag * imag);
                mags[i] = magnitude;

            }
        }

        private void Normalize(ref ArraySegmentEx<double> data, double normalizeFactor)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] /= normalizeFactor;
            }

        }

        #region Properties to get and set relevant measurements

        /// <summary>
        /// ResultLength, SamplesPerSymbol and SymbolRate are read by Go. A SamplesPerSymbol of 0
        /// makes the integer modulo in Align throw.
        /// </summary>
        public int ResultLength
        {
            get { return _ResultLength; }
            set { _ResultLength = value; }
        }
        public int SamplesPerSymbol
        {
            get { return _SamplesPerSymbol; }
            set { _SamplesPerSymbol = value; }
        }
        public double SymbolRate
        {
            get { return _SymbolRate; }
            set { _SymbolRate = value; }
        }
        /// <summary>
        /// The 1-based slot Go writes when BufferState is true.
        /// </summary>
        public int BufferCount
        {
            get { return _BufferCount; }
            set { _BufferCount = value; }
        }
        public bool BufferState
        {
            get { return _BufferState; }
            set { _BufferState = value; }
        }
        /// <summary>
        /// Matches the 30 complex samples Resample holds back, so outputs number (input pairs - 30)
        /// × ratio, rounded down.
        /// </summary>
        internal int ResamplerSettlingLength
        {
            get { return 30; }
        }
        /// <summary>
        /// The centred copy last processed by CalculateMetrics; its length is the number of slots
        /// analysed × ResultLength × SamplesPerSymbol.
        /// </summary>
        public ArraySegmentEx<double> ResultData
        {
            get { return _ResultBufferCopy; }
        }
        public double SampleInterval
        {
            get { return _SampleInterval; }
        }

        public double AmplitudeRatio
        {
            get { return _AmplitudeRatio; }
        }
        public double AmplitudeRatioDB
        {
            get { return _AmplitudeRatioDB; }
        }
        public double TimeRatio
        {
            get { return _TimeRatio; }
        }
        public double ModulationIndexInner
        {
            get { return _ModulationIndexInner; }
        }
        public double ModulationIndexOuter
        {
            get { return _ModulationIndexOuter; }
        }
        public double OnOffRatioInnerDB
        {
            get { return _OnOffRatioInnerDB; }
        }
        public double OnOffRatioOuterDB
        {
            get { return _OnOffRatioOuterDB; }
        }
        /// <summary>
        /// In magnitude units before normalization.
        /// </summary>
        public double Threshold
        {
            get { return _Threshold; }
        }

        public double PeakPower_dBm
        {
            get { return _PeakPower_dBm; }
        }
        #endregion
    }
}
