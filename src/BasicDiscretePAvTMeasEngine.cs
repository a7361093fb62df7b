using System;
using Agilent.Physics;
using Agilent.Common.MemoryManager;
using Common;
using Agilent.SA.Dsp;
using Agilent.SA.Types;
using Agilent.SAPhysics;
using System.IO.Ports;
using Agilent.SA.Instrument;
using DspVector = Agilent.SA.BackusDsp.DspVector;
using DirectionType = Agilent.SA.BackusDsp.DirectionType;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Only one instance is ever built, through CreateInstance, and the static helpers read
    /// FilterType from that instance.
    /// </summary>
    internal class BasicDiscretePAvTMeasEngine : MeasEngineBase
    {
        internal const int MAX_DISCRET_PAVT_STEP_COUNT = 512;
        /// <summary>
        /// Filter lengths are in samples at mSampleRate; LocateStep divides them by mSampleRate to
        /// trim that much time off each step window, so the filter's settling response is left out
        /// of the measurement.
        /// </summary>
        internal const int COMMON_FILTER_LEN = 63;
        internal const int WIDER_FILTER_LEN  = 14;
        internal const int NARROW_FILTER_LEN = 23;
        internal const int VNARROW_FILTER_LEN = 37;
        internal const int ENARROW_FILTER_LEN = 129;
        /// <summary>
        /// Trigger uncertainty in decimated samples; RunCalculation turns it into seconds, and that
        /// time is added to every step centre when windows are located.
        /// </summary>
        internal const int TRIGGER_UNCERTAINTY = 10;
        /// <summary>
        /// Singleton set by CreateInstance; DecimationQ and RunCalculation read FilterType from
        /// this instance rather than from this.
        /// </summary>
        private static BasicDiscretePAvTMeasEngine m_BasicDiscretePAvTMeasEngineInstance;
        
        /// <summary>
        /// One IQ record after carrier removal: Iq holds interleaved samples, fAmplitude the
        /// natural log of the reference amplitude, fPhase the start phase and fFrequency the
        /// carrier in Hz that was removed (0 when frequency and phase are not measured).
        /// </summary>
        private struct IqSamples
        {
            internal ArraySegmentEx<float> Iq;
            internal double fAmplitude;
            internal double fPhase;
            internal double fFrequency;
        }

        /// <summary>
        /// These point at the descriptor's RelPower, RelFreq and RelPhase arrays, so results are
        /// written straight into the descriptor, one entry per step.
        /// </summary>
        private float[] mAmpliResult;
        private float[] mFreqResult;
        private float[] mPhaseResult;

        /// <summary>
        /// Output of SincDiscriminator: linear amplitude, phase in radians and frequency in Hz, all
        /// NaN when no estimate could be made.
        /// </summary>
        private struct StepResult
        {
            internal double fAmplitude;
            internal double fPhase;
            internal double fFrequency;
        }

        /// <summary>
        /// Magnitude of the centred FFT and the index of the first bin holding its largest value.
        /// </summary>
        private struct MagnitudeSpectrum
        {
            internal int maximumIdx;
            internal ArraySegmentEx<float> magResponse;
        }
        /// <summary>
        /// Fit state for one step under the model s(t) = exp(Amplitude + Frequency * t):
        /// Amplitude.Real is log amplitude, Amplitude.Imaginary phase in radians, Frequency.Real a
        /// decay rate and Frequency.Imaginary an angular frequency in rad/s. terations holds the
        /// pass budget going into LmsEstimator and the passes used coming out.
        /// </summary>
        private struct LmsEstimate
        {
            internal Complex Amplitude;
            internal Complex Frequency;
            internal int terations;
        }
        /// <summary>
        /// Timing of one step in seconds: centre relative to the trigger, and full width.
        /// </summary>
        private struct StepCalStep
        {
            internal double fCenter;
            internal double fSize;
        }
        /// <summary>
        /// Number of steps to measure; IntervalCentertime, IntervalWidth and the descriptor's
        /// result arrays must each hold at least this many entries.
        /// </summary>
        internal int StepCount
        {
            get;
            set;
        }
        /// <summary>
        /// Step centre times in seconds relative to the trigger; entry 0 also supplies the carrier
        /// estimate and the phase reference time.
        /// </summary>
        internal double[] IntervalCentertime
        {
            get;
            set;
        }
        /// <summary>
        /// Step widths in seconds; LocateStep shortens each one by the filter length before cutting
        /// out samples.
        /// </summary>
        internal double[] IntervalWidth
        {
            get;
            set;
        }
        /// <summary>
        /// Selects sample rate, decimation, filter length and whether frequency and phase are
        /// measured; FilterLenQ holds the mapping.
        /// </summary>
        internal Agilent.SA.Types.ListSequencerDiscretePAvTFilterType FilterType
        {
            get;
            set;
        }

        internal Agilent.SA.Types.ListSequencerBasicDiscretePAvTMeasType BasicDiscretePAvTMeaseType
        {
            get;
            set;
        }

        /// <summary>
        /// Offset in dB added to step 0's absolute power after the volts-squared-to-dBm conversion.
        /// </summary>
        internal double AmpCorrction
        {
            get;
            set;
        }
        /// <summary>
        /// Processing rate before decimation: 7.5e6 Hz for Common, 625000 Hz otherwise. It is
        /// static because the static helpers (LocateStep, TimeOffset, SpectralComponents,
        /// LmsEstimator) read it, so RunCalculation must set it before any of them run.
        /// </summary>
        protected static double mSampleRate;
        /// <summary>
        /// True for Wider, Narrow and VNarrow; written only by FilterLenQ.
        /// </summary>
        private bool mFreqPhaseMeas;

        /// <summary>
        /// Returns the one shared instance; name is used only on the first call and ignored
        /// afterwards.
        /// </summary>
        public static BasicDiscretePAvTMeasEngine CreateInstance(string name)
        {
            if (m_BasicDiscretePAvTMeasEngineInstance == null)
            {
                m_BasicDiscretePAvTMeasEngineInstance = new BasicDiscretePAvTMeasEngine(name);
            }
            return m_BasicDiscretePAvTMeasEngineInstance;
        }
        
        private BasicDiscretePAvTMeasEngine(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Resets integrity, binds the descriptor's result arrays, sets mSampleRate from
        /// FilterType, rejects null or too-short input with an integrity code, and otherwise runs
        /// MeaseSteps. The cast throws InvalidCastException if the descriptor is of another type.
        /// </summary>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval,
                            MeasurementDescriptorBase measDescriptor)
        {
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            BasicDiscretePAvTMeasurementDescriptor DiscretePAvTDescriptor = (BasicDiscretePAvTMeasurementDescriptor)measDescriptor;
            mAmpliResult = DiscretePAvTDescriptor.RelPower;
            mFreqResult = DiscretePAvTDescriptor.RelFreq;
            mPhaseResult = DiscretePAvTDescriptor.RelPhase;

            // sampleRate is the rate of the incoming record and is used only for the trigger
            // uncertainty; for example, with Q = 4 and a record at 625000 Hz, the uncertainty is
            // 10 * 4 / 625000 = 64 µs.
            double sampleRate = 1.0 / sampleInterval;
            if (m_BasicDiscretePAvTMeasEngineInstance.FilterType == Agilent.SA.Types.ListSequencerDiscretePAvTFilterType.Common)
            {
                mSampleRate = 7.5e6;
            }
            else
            {
                mSampleRate = 625000.0;
            }

            //Estimate trigger uncertainty
            double fTriggerUncertainty = TRIGGER_UNCERTAINTY * DecimationQ() / sampleRate;

            if (null == iqSamples)
            {
                mIntegrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
                return;
            }
            if (iqSamples.Length < 2)
            {
                mIntegrityResult = IntegrityResult.MEAS_INSUFFICIENT_DATA;
                return;
            }

            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            MeaseSteps(iqSamples, fTriggerUncertainty);
        }

        /// <summary>
        /// Runs in order: decimate, remove the carrier using step 0, cut out all steps, fit each
        /// step, calibrate. It returns early, leaving the result arrays untouched, if step 0 or any
        /// later step does not fit in the record.
        /// </summary>
        private void MeaseSteps(ArraySegmentEx<float> iqSamples, double fTrigger)
        {
            int LocalLenth = iqSamples.Length;
            int iDecimationQ = DecimationQ();
            // Lengths are counted in floats, and every Q-th complex pair is kept. Example: Q = 4
            // and 800 floats (400 pairs) give iNewLength 200, and output pair k is input pair 4k.
            // Copying in place works because each destination index is never above its source
            // index.
            int iNewLength = (int)System.Math.Floor((double)(LocalLenth / iDecimationQ));

            //decimation to save LocalLenth
            for (int iCnt = 0; iCnt < iNewLength / 2; iCnt++)
            {
                iqSamples[iCnt*2] = iqSamples[iCnt * 2 * iDecimationQ];
                iqSamples[iCnt * 2 + 1] = iqSamples[iCnt * 2 * iDecimationQ + 1];
            }
            iqSamples.Resize(iNewLength);

            //remove frequency error
            StepCalStep AStepParameter = new StepCalStep();
            AStepParameter.fCenter = IntervalCentertime[0];
            AStepParameter.fSize = IntervalWidth[0];
            // RemoveFrequencyError calls FilterLenQ, which sets mFreqPhaseMeas, so this call must
            // stay ahead of everything that reads mFreqPhaseMeas.
            IqSamples Input = RemoveFrequencyError(iqSamples, AStepParameter, fTrigger);
            if (mIntegrityResult == IntegrityResult.MEAS_INSUFFICIENT_DATA)
            {
                return;
            }

            //Step extraction
            int filterlen = FilterLenQ();
            int[] allSptesOffset;
            // Steps are located in the rotated record, with offsets in decimated samples from
            // record start. If Input.Iq is null, LocateStep returns null for step 0 and
            // insufficient data is reported.
            ArraySegmentEx<float>[] StepsArray = LocateAllSteps(StepCount, Input.Iq, IntervalCentertime,
                                IntervalWidth, fTrigger, filterlen, out allSptesOffset, out mIntegrityResult);
            if (mIntegrityResult == IntegrityResult.MEAS_INSUFFICIENT_DATA)
            {
                return;
            }

            //Estimate for Step
            for (int iStepCount = 0; iStepCount < StepCount; iStepCount++)
            {
                LmsEstimate result = new LmsEstimate();
                // Pass budget for the fit; a result is accepted only when LmsEstimator reports
                // fewer passes than this.
                int iterations = 20;
                double fTimeOffset = 0.0;
                double fTime = 0.0;
                fTimeOffset = TimeOffset(allSptesOffset[iStepCount]);
                // Time of the step's first sample relative to its nominal centre, so the fitted
                // phase refers to the centre; for example, offset 100 at 6.4 µs per sample gives
                // 640 µs, less the trigger time and the centre.
                fTime = fTimeOffset - fTrigger - IntervalCentertime[iStepCount];
                // Starting point: the real part is ln of the step's RMS amplitude and the
                // imaginary part its mean phase (0 when phase is off); frequency starts at zero
                // because the carrier was already rotated out.
                Complex Estimate = MagnitudeAndPhase(StepsArray[iStepCount], mFreqPhaseMeas);
                result.Amplitude.Real = Estimate.Real;
                result.Amplitude.Imaginary = Estimate.Imaginary;
                result.Frequency.Real = 0.0;
                result.Frequency.Imaginary = 0.0;
                result.terations = iterations;
                if (mFreqPhaseMeas)
                {
                    LmsEstimate Output = LmsEstimator(fTime, result, StepsArray[iStepCount]);
                    if (Output.terations < iterations) {
                        mIntegrityResult |= IntegrityResult.INTEGRITY_OK;
                        // The fitted log amplitude goes back to linear and is squared for power;
                        // the frequency adds the residual angular frequency, converted to Hz, to
                        // the carrier removed earlier.
                        double fMagnitude = Math.Exp(Output.Amplitude.Real);
                        mAmpliResult[iStepCount] = (float)(fMagnitude * fMagnitude); //W
                        mFreqResult[iStepCount] = (float)(Input.fFrequency + Output.Frequency.Imaginary / 2.0 / Math.PI);
                        mPhaseResult[iStepCount] = (float)Output.Amplitude.Imaginary;
                    } else {
                        // Without convergence, power still comes from the initial RMS estimate,
                        // frequency and phase become NaN, and the measurement-error flag is or-ed
                        // in.
                        double fMagnitude = Math.Exp(result.Amplitude.Real);
                        mAmpliResult[iStepCount] = (float)(fMagnitude * fMagnitude); //W
                        mPhaseResult[iStepCount] = float.NaN;
                        mFreqResult[iStepCount] = float.NaN;             
                        mIntegrityResult |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                    }
                }
                else
                {
                    double fMagnitude = Math.Exp(result.Amplitude.Real);
                    mAmpliResult[iStepCount] = (float)(fMagnitude * fMagnitude); //W
                }
            }
            // Input.fFrequency is passed as sampleFreq so the calibration can separate step 0's
            // residual offset from the removed carrier.
            CalibrateStepResults(IntervalCentertime, Input.fFrequency, mFreqPhaseMeas);
        }

        /// <summary>
        /// Unwraps in place: whenever the raw difference between neighbours exceeds ±π, later
        /// points are shifted by ∓2π, and every point is made relative to the original first value.
        /// Example: {3.0, -3.0} becomes {0, 0.283}.
        /// </summary>
        private void UnWrapPhase(float[] phaseArray, int size)
        {
            float offfactor = 0;
            int end = size - 1;
            // Captures the first value before the loop overwrites it with 0.
            float phaseMaxTM = float.NaN;
            if (size > 0)
                phaseMaxTM = phaseArray[0];
            for (int iCnt = 0; iCnt < end; iCnt++)
            {
                double offset = phaseArray[iCnt + 1] - phaseArray[iCnt];
                phaseArray[iCnt] += offfactor - phaseMaxTM; //unwrap each point by offfactor and calibrate diff to designed diff

                if (Math.PI < offset)
                {
                    offfactor -= (float)(2 * Math.PI);
                }
                else if (offset < -Math.PI)
                {
                    offfactor += (float)(2 * Math.PI);
                }
            }
            phaseArray[end] += offfactor - phaseMaxTM; //unwrap each point by offfactor
        }

        /// <summary>
        /// Gauss-Newton fit of s(t) = exp(a + f t) with complex a and f. Each pass linearizes
        /// around the current model m(t) and builds the normal equations [Σt²|m|² Σt|m|²; Σt|m|²
        /// Σ|m|²][Δf; Δa] = Σ[t; 1](y·conj(m) − |m|²), then solves them and adds the update. A null
        /// or empty step returns the estimate unchanged, with terations one above the budget, which
        /// the caller treats as failure.
        /// </summary>
        private static LmsEstimate LmsEstimator(double fTiming, LmsEstimate Est, ArraySegmentEx<float> stepIqSamples)
        {
            LmsEstimate NextPosible;
            NextPosible.Amplitude = Est.Amplitude;
            NextPosible.Frequency = Est.Frequency;
            NextPosible.terations = Est.terations;
            if (null != stepIqSamples && stepIqSamples.Length > 0)
            {
                const int NUMUNKNOWNS = 2;
                const float Epsilon = 1.0e-1f;
                const float FrequencyAccuracyRequired = 1.0e-3f;
                ComplexLinearSystem AComplexLinearSystem = new ComplexLinearSystem(NUMUNKNOWNS);
                float AmplitudeAccuracyRequired = 1.0e-3f;
                // Log-amplitude step equal to 0.001 dB: 0.001 / 20 · ln 10 ≈ 1.15e-4.
                double fdecibles = AmplitudeAccuracyRequired / 20.0 * System.Math.Log(10.0);
                float AmpAccuracyMinVolts = (float)fdecibles;
                // Decimated sample period, for example 4 / 625000 = 6.4 µs.
                double T = DecimationQ() / mSampleRate;
                int iterations = Est.terations;
                bool Estimated = false;
                int counter = 0;
                for (; counter < iterations && !Estimated; counter++)
                {
                    int i = 0;
                    
                    AComplexLinearSystem.Zero();
                    // Only the upper triangle of A is summed, and its imaginary parts stay at the
                    // zero set by Zero().
                    for (i = 0; (i < stepIqSamples.Length / 2); i++)
                    {
                        double time = fTiming + i * T;
                        double magnitude = Math.Exp(NextPosible.Amplitude.Real + (time * NextPosible.Frequency.Real));
                        double phase = NextPosible.Amplitude.Imaginary + (time * NextPosible.Frequency.Imaginary);
                        double realmod = magnitude * Math.Cos(phase);
                        double imgmod = magnitude * Math.Sin(phase);
                        double timetesaqus = time * time;
                        double den = realmod * realmod + imgmod * imgmod;
                        AComplexLinearSystem.A[0][0].Real += timetesaqus * den;
                        AComplexLinearSystem.A[0][1].Real += time * den;
                        AComplexLinearSystem.A[1][1].Real += den;

                        Complex iqSample = new Complex(stepIqSamples[2 * i], stepIqSamples[2 * i + 1]);
                        double numreal = (iqSample.Real * realmod) + (iqSample.Imaginary * imgmod) - den;
                        double numimg = iqSample.Imaginary * realmod - iqSample.Real * imgmod;
                        AComplexLinearSystem.b[0].Real += time * numreal;
                        AComplexLinearSystem.b[0].Imaginary += time * numimg;
                        AComplexLinearSystem.b[1].Real += numreal;
                        AComplexLinearSystem.b[1].Imaginary += numimg;
                    }
                    // A is symmetric, so the lower off-diagonal element is copied rather than
                    // summed.
                    AComplexLinearSystem.A[1][0].Real = AComplexLinearSystem.A[0][1].Real;

                    // Solve overwrites A and b, which is why they are rebuilt from Zero() on every
                    // pass. A singular system leaves x as NaN, the estimate turns NaN, and the
                    // test below never passes, so the loop runs to its budget.
                    AComplexLinearSystem.Solve();
                    NextPosible.Frequency.Real += ((Complex)AComplexLinearSystem.x[0]).Real;
                    NextPosible.Frequency.Imaginary += ((Complex)AComplexLinearSystem.x[0]).Imaginary;
                    NextPosible.Amplitude.Real += ((Complex)AComplexLinearSystem.x[1]).Real;
                    NextPosible.Amplitude.Imaginary += ((Complex)AComplexLinearSystem.x[1]).Imaginary;
                    // Converges when 0.1 × the angular-frequency step plus the phase step is under
                    // 1e-3 and the log-amplitude step is under AmpAccuracyMinVolts.
                    if (Epsilon * Math.Abs((double)AComplexLinearSystem.x[0].Imaginary)
                                            + Math.Abs((double)AComplexLinearSystem.x[1].Imaginary)
                                            < FrequencyAccuracyRequired
                        && Math.Abs(AComplexLinearSystem.x[1].Real) < AmpAccuracyMinVolts)
                    {
                        Estimated = true;
                    }
                }
                // counter is incremented after the converging pass, so it counts that pass too.
                NextPosible.terations = counter;
            }
            else
            {
                NextPosible.terations++;
            }
            return NextPosible;
        }
        
        /// <summary>
        /// The real part is ln(sqrt(mean |s|²)), the log of the RMS amplitude; for example, a mean
        /// power of 4 gives ln 2 ≈ 0.693. When requested, the imaginary part averages the sample
        /// phases plus a running multiple of 2π that changes whenever consecutive raw phases jump
        /// by more than π.
        /// </summary>
        private static Complex MagnitudeAndPhase(ArraySegmentEx<float> stepIqSamples, bool mFreqPhaseMeas)
        {
            Complex phaseandmagnitude;
            phaseandmagnitude = new Complex();
            int sampleCount = stepIqSamples.Length / 2;
            double power = 0.0;
            for (int iCnt = 0; iCnt < sampleCount; iCnt++)
            {
                double power_real = stepIqSamples[2*iCnt];
                double power_imag = stepIqSamples[2 * iCnt + 1];
                power = power + power_real * power_real + power_imag * power_imag; 
            }
            //average power to ruducte noise 
            power = power / sampleCount;
            // Halving the log of power gives the log of amplitude, matching the
            // exp(Amplitude.Real) model in LmsEstimator.
            phaseandmagnitude.Real = (System.Math.Log(power)) / 2.0;
            if (mFreqPhaseMeas)
            {
                double lastphase = System.Math.Atan2((double)stepIqSamples[1], (double)stepIqSamples[0]);
                double offfactor = 0.0;
                double twopi = 2 * Math.PI;
                double sum = 0.0;        //mean phase 
                for (int i = 0; i < sampleCount; i++)
                {
                    float real = stepIqSamples[2*i];
                    float imag = stepIqSamples[2 * i + 1];
                    double thisPhase = System.Math.Atan2((double)imag, (double)real);
                    double onePieceOfOffset = thisPhase - lastphase;
                    sum += thisPhase + offfactor;
                    lastphase = thisPhase;
                    if (Math.PI < onePieceOfOffset)
                    {
                        offfactor -= twopi;
                    }
                    else if (onePieceOfOffset < -Math.PI)
                    {
                        offfactor += twopi;
                    }

                }
                //take the average mean phase 
                phaseandmagnitude.Imaginary = sum / sampleCount;
            }
            else
            {
                phaseandmagnitude.Imaginary = 0;
            }
            return phaseandmagnitude;
        }
        
        /*
         *  private methods
         */

        private static int DecimationQ()
        {
            // Gives 1 for Common and 4 otherwise; with mSampleRate this makes the effective rates
            // 7.5 MHz or 156.25 kHz.
            if (m_BasicDiscretePAvTMeasEngineInstance.FilterType == Agilent.SA.Types.ListSequencerDiscretePAvTFilterType.Common)
            {
                return 1;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        /// Estimates the carrier from the first step window and rotates the whole record by it.
        /// When frequency and phase are off, the record passes through with frequency 0; when the
        /// discriminator returns NaN phase, the returned Iq stays null.
        /// </summary>
        private IqSamples RemoveFrequencyError(ArraySegmentEx<float> iqSamples, StepCalStep Timing, double fTrigger)
        {
            IqSamples returnData = new IqSamples();
            // FilterLenQ also sets mFreqPhaseMeas, which is tested below.
            int iFilterLen = FilterLenQ();

            //locate step
            int iStepOffset = 0;
            int fftLen = -1;
            // get the first Timing period
            ArraySegmentEx<float> stepIqSamples = LocateStep(iqSamples, Timing.fCenter, Timing.fSize, fTrigger, iFilterLen, out iStepOffset);
            if (null == stepIqSamples)
            {
                mIntegrityResult = IntegrityResult.MEAS_INSUFFICIENT_DATA;
                return returnData;
            }

            //if phase and frequency measurement are needed
            if (mFreqPhaseMeas)
            {
                StepResult Reference = SincDiscriminator(stepIqSamples, out fftLen);

                if(!double.IsNaN(Reference.fPhase))
                {
                    // fTime is the centre of the FFT block; subtracting 2π f t refers the phase
                    // back to the record's first sample, which is where Rotate starts counting.
                    double fTime = TimeToCenter(fftLen, iStepOffset);
                    double fStartPhase = 0.0;
                    Reference.fPhase = Reference.fPhase - 2.0 * Math.PI * Reference.fFrequency * fTime - fStartPhase;

                    //normalize and rotate
                    returnData.Iq = Rotate(iqSamples, Reference);
                    // Natural log, to match the log amplitude used in LmsEstimate.
                    returnData.fAmplitude = Math.Log(Reference.fAmplitude);
                    returnData.fPhase = fStartPhase;
                    returnData.fFrequency = Reference.fFrequency;
                }
                return returnData;
            }

            returnData.Iq = iqSamples;
            return returnData;
        }
        /// <summary>
        /// Multiplies each sample by exp(−j(2π f n T + φ)) into a newly allocated segment, so a
        /// tone at Ref.fFrequency with phase Ref.fPhase at the first sample ends up at 0 Hz with
        /// zero phase.
        /// </summary>
        private ArraySegmentEx<float> Rotate(ArraySegmentEx<float> Iq, StepResult Ref)
        {
            int iLength = Iq.Length;

            ArraySegmentEx<float> Original = new ArraySegmentEx<float>();
            AllocSegment(Original,iLength);
             
            double fSamplePeriod = DecimationQ() / mSampleRate;
            double phaseIncrement = 2.0 * Math.PI * Ref.fFrequency * fSamplePeriod;
            double phase = 0.0;
            double cosPhase = 0.0;
            double sinPhase = 0.0;
            double fI = 0.0;
            double fQ = 0.0;

            for (int iCnt = 0; iCnt < iLength / 2; iCnt++)
            {
                phase = iCnt * phaseIncrement + Ref.fPhase;
                cosPhase = Math.Cos(phase);
                sinPhase = Math.Sin(phase);
                fI = Iq[iCnt * 2];
                fQ = Iq[iCnt * 2 + 1];

                Original[iCnt * 2] = (float)(fI * cosPhase + fQ * sinPhase);
                Original[iCnt * 2 + 1] = (float)(fQ * cosPhase - fI * sinPhase);
            }
            return Original;
        }
        /// <summary>
        /// Maps FilterType to a filter length and, as a side effect, sets mFreqPhaseMeas: Wider,
        /// Narrow and VNarrow measure frequency and phase, while ENarrow and Common measure power
        /// only. Any other value throws ApplicationException.
        /// </summary>
        private int FilterLenQ()
        {
            int filterLen = 0;
            switch (FilterType)
            {
                case ListSequencerDiscretePAvTFilterType.Wider:
                    filterLen = WIDER_FILTER_LEN;
                    mFreqPhaseMeas = true;
                    break;
                case ListSequencerDiscretePAvTFilterType.Narrow:
                    filterLen = NARROW_FILTER_LEN;
                    mFreqPhaseMeas = true;
                    break;
                case ListSequencerDiscretePAvTFilterType.VNarrow:
                    filterLen = VNARROW_FILTER_LEN;
                    mFreqPhaseMeas = true;
                    break;
                case ListSequencerDiscretePAvTFilterType.ENarrow:
                    filterLen = ENARROW_FILTER_LEN;
                    mFreqPhaseMeas = false;
                    break;
                case ListSequencerDiscretePAvTFilterType.Common:
                    filterLen = COMMON_FILTER_LEN;
                    mFreqPhaseMeas = false;
                    break;
                default:
                    throw new System.ApplicationException(string.Format("Unexpected BasicIQDataResultSelection value {0}",
                        FilterType));
            }
            return filterLen;
        }

        // This function extracts the step from iqSamples centered at calCenter, shortened
        // by the response of the filter with length filterLen. Returns null if the step
        // spans beyond the end of the IQ section.
        // stepOffset is the first sample of the step in iqSamples, set by the function.
        private static ArraySegmentEx<float> LocateStep(
                        ArraySegmentEx<float> iqSamples, double calCenter, double calSize, double fTrigger, int filterLen, out int stepOffset)

        {
            // stepStartTime is the usable window length, the width minus the filter length in
            // seconds. Example for Narrow: 1 ms − 23/625000 = 963.2 µs, which at 156250 Hz is
            // floor(150.5) = 150 samples starting half a window before the trigger-shifted centre.
            double stepStartTime = calSize - filterLen / mSampleRate;
            double resampleRate = mSampleRate / DecimationQ();
            int stepLen = (int)System.Math.Floor(stepStartTime * resampleRate);
            int iStart = (int)System.Math.Ceiling((fTrigger + calCenter - stepStartTime / 2) * resampleRate);
            ArraySegmentEx<float> step = null;
            stepOffset = -1;
            // The window must start at or after sample 0 and end strictly before the last complex
            // sample; offsets are in complex samples and are doubled for float indices.
            if (0 <= iStart && null != iqSamples && 0 < stepLen && iStart + stepLen < iqSamples.Length / 2)
            {
                step = iqSamples.GetSubArray(iStart * 2, stepLen * 2);
                stepOffset = iStart;
            }
            else
            {
                step = null;
                stepOffset = -1;
            }
            return step;
        }

        /// <summary>
        /// Locates each step in order and stops at the first one that does not fit, setting
        /// measIntegrity; later entries stay null and their offsets stay 0.
        /// </summary>
        private static ArraySegmentEx<float>[] LocateAllSteps(int stepCount, ArraySegmentEx<float> iqSamples,
            double[] calCenter, double[] calSize, double fTrigger, int filterLen, 
            out int[] allStepsOffset, out IntegrityResult measIntegrity)
                {
            ArraySegmentEx<float>[] stepAll = new ArraySegmentEx<float>[stepCount];
            allStepsOffset = new int[stepCount];
            measIntegrity = IntegrityResult.INTEGRITY_OK;
            for (int stepIndex = 0; stepIndex < stepCount; stepIndex++)
                        {
                stepAll[stepIndex] = LocateStep(iqSamples, calCenter[stepIndex], calSize[stepIndex],
                                        fTrigger, filterLen, out allStepsOffset[stepIndex]);
                if (null == stepAll[stepIndex])
                        {
                    measIntegrity = IntegrityResult.MEAS_INSUFFICIENT_DATA;
                    break;
                }
            }
            return stepAll;
        }

        /// <summary>
        /// Largest power of two not above dataLen, for example 150 → 2^7 = 128, so the FFT never
        /// reads past the step.
        /// </summary>
        private static int MinPowerOfTwo(int dataLen)
        {
            int fftLen = 0;
            fftLen = (int)System.Math.Pow(2, System.Math.Floor(System.Math.Log(dataLen) / System.Math.Log(2)));
            return fftLen;
        }

        /// <summary>
        /// Copies the step's first fftLen complex samples, runs a forward FFT and swaps halves so
        /// bin fftLen/2 is 0 Hz. The complex spectrum is copied before SpectralComponents runs
        /// because MagnitudeResponse overwrites dsp with magnitudes.
        /// </summary>
        private StepResult SincDiscriminator(ArraySegmentEx<float> stepIqSamples, out int fftLen)
        {
            StepResult rslt;
            rslt.fAmplitude = double.NaN;
            rslt.fFrequency = double.NaN;
            rslt.fPhase = double.NaN;
            fftLen = -1;

            if (null != stepIqSamples && stepIqSamples.Length > 0)
            {
                int stepLen = stepIqSamples.Length / 2;
                fftLen = MinPowerOfTwo(stepLen);
                ArraySegmentEx<float> myStep = new ArraySegmentEx<float>();
                AllocSegment<float>(myStep, fftLen*2);
                stepIqSamples.CopyTo(myStep, 0, 0, fftLen*2, true);
                
                DspVector dsp = new DspVector(myStep, true, fftLen);
                
                dsp.Inplace_FFT(DirectionType.Forward);
                dsp.Inplace_SwapHalves();

                ArraySegmentEx<float> fftspan = new ArraySegmentEx<float>();
                AllocSegment<float>(fftspan, fftLen * 2);
                dsp.ArraySegmentFloat.CopyTo(fftspan, 0, 0, fftLen * 2);
                rslt = SpectralComponents(fftspan, dsp);
                dsp.Dispose();
                dsp = null;
            }
            return rslt;
        }

        /// <summary>
        /// With p the lower of the peak bin and its larger neighbour, and R and d2 the upper and
        /// lower magnitudes, d1 = R/(R+d2) is the fractional offset above p. Example: N = 128 and a
        /// peak at 70 with an equal right neighbour give d1 = 0.5 and a frequency of (70.5 −
        /// 64)/128 × 156250 ≈ 7934.6 Hz.
        /// </summary>
        private static StepResult SpectralComponents(ArraySegmentEx<float> spectrum, DspVector dsp)
        {

            StepResult fComps;
            fComps.fAmplitude = double.NaN;
            fComps.fFrequency = double.NaN;
            fComps.fPhase = double.NaN;

            if (1 < spectrum.Length && null != spectrum)
            {
                MagnitudeSpectrum Amplitude = MagnitudeResponse(dsp);
                if ((null != Amplitude.magResponse) && (Amplitude.magResponse.Length == spectrum.Length / 2))
                {
                    int iFftSize = Amplitude.magResponse.Length;
                    int max = Amplitude.maximumIdx;
                    double d1, d2, R;
                    // A peak at either edge has no neighbour on one side, so frequency and
                    // amplitude stay NaN there, but phase is still computed.
                    if (0 < max && max < iFftSize - 1)
                    {
                        d1 = Amplitude.magResponse[max];
                        d2 = d1;
                        R = d1;
                        if (Amplitude.magResponse[max - 1] < Amplitude.magResponse[max + 1])
                        {
                            R = Amplitude.magResponse[max + 1];
                        }
                        else
                        {
                            d2 = Amplitude.magResponse[--max];
                        }

                        d1 = 0.5 * ((R - d2) / (R + d2) + 1);

                        fComps.fFrequency = (d1 + max - iFftSize / 2) / iFftSize * BasicDiscretePAvTMeasEngine.mSampleRate / DecimationQ();
                        // If the pair moved to the left neighbour, the distance from the peak bin
                        // is 1 − d1; dividing by the sinc of that distance corrects the peak's
                        // scalloping loss, and dividing by N removes the FFT gain.
                        if (Amplitude.maximumIdx != max)
                        {
                            d1 = 1.0 - d1;
                        }
                        fComps.fAmplitude = Amplitude.magResponse[Amplitude.maximumIdx] / iFftSize / Sinc(d1);
                    }
                    int iMaxIndex = Amplitude.maximumIdx;
                    double Re = spectrum[2 * iMaxIndex];
                    double Im = spectrum[2 * iMaxIndex + 1];
                    int offsetFromCtr = iMaxIndex - iFftSize / 2;
                    // Rotates the peak bin by π · (bin offset from centre) / N before taking its
                    // angle.
                    double angle = Math.PI / iFftSize * offsetFromCtr;
                    double cos = Math.Cos(angle);
                    double sin = Math.Sin(angle);
                    double reMod = Re * cos + Im * sin;
                    double imMod = (Im * cos) - (Re * sin);
                    fComps.fPhase = Math.Atan2(imMod, reMod);
                }
            }
            return fComps;
        }

        /// <summary>
        /// Converts dsp to magnitudes in place and returns that same storage trimmed to Points
        /// values, together with the index of the first largest value. If dsp has no data,
        /// magResponse stays null and the caller skips it.
        /// </summary>
        private static MagnitudeSpectrum MagnitudeResponse(DspVector dsp)
        {
            MagnitudeSpectrum returnSpectrum;
            returnSpectrum = new MagnitudeSpectrum();
            int size = dsp.Points;
            returnSpectrum.maximumIdx = 0;
            if (null != dsp.Data && dsp.Points > 0)
            {
                dsp.Inplace_Magnitude();
                returnSpectrum.magResponse = dsp.ArraySegmentFloat;

                //trim the array in place (adjust its length)
                returnSpectrum.magResponse.Resize(size);

                //Find the maximum.
                float maxmag = float.MinValue;
                int max = -1;
                for (int iCnt = 0; iCnt < returnSpectrum.magResponse.Length; iCnt++)
    {
                    if (returnSpectrum.magResponse[iCnt] > maxmag)
                    {
                        maxmag = returnSpectrum.magResponse[iCnt];
                        max = iCnt;
                    }
                }
                returnSpectrum.maximumIdx = max;
            }
            return returnSpectrum;
        }
        /// <summary>
        /// Normalized sinc, sin(πx)/(πx), with value 1 at x = 0.
        /// </summary>
        private static double Sinc(double fX)
        {
            double dDenom = Math.PI * fX;
            if (fX != 0)
            {
                return Math.Sin(dDenom) / dDenom;
            }
            return 1.0;
        }

        /// <summary>
        /// Radians to degrees wrapped into [−180, 180); for example 270° → IEEERemainder(450, 360)
        /// = 90 → −90°.
        /// </summary>
        private float Degrees(float fRadians)
        {
            float fDegrees = (float)(fRadians * 180f / Math.PI);
            float HALF_OF_FULL_CIRCLE = (float)(180.0);
            float FULL_CIRCLE = (float)(360.0);
            fDegrees = (float)Math.IEEERemainder(fDegrees + HALF_OF_FULL_CIRCLE, FULL_CIRCLE) - HALF_OF_FULL_CIRCLE;
            if (HALF_OF_FULL_CIRCLE <= fDegrees)
            {	// Should never happen with ProposedRemainder policy
                fDegrees -= FULL_CIRCLE;
            }
            if (fDegrees < -HALF_OF_FULL_CIRCLE)
            {	// Needed if remainder not within IEEE 754 spec
                fDegrees += FULL_CIRCLE;
            }
            return fDegrees;
        }

        /// <summary>
        /// Converts a decimated sample index to seconds from record start: index × Q / mSampleRate.
        /// </summary>
        private static double TimeOffset(int stepOffset)
        {

            double stepTime = 0;
            double samplePeriod = DecimationQ() / mSampleRate;
            stepTime = stepOffset * samplePeriod;
            return stepTime;
        }

        /// <summary>
        /// Time of the centre of an FFT block starting at stepOffset; for example, offset 100,
        /// fftLen 128 and 6.4 µs per sample give 640 + 64 × 6.4 = 1049.6 µs.
        /// </summary>
        private static double TimeToCenter(int fftLen, int stepOffset)
        {
            double stepTime = TimeOffset(stepOffset);
            double fTime = 0.0;
            double samplePeriod = DecimationQ() / mSampleRate;
            fTime = stepTime + System.Math.Floor(fftLen / 2.0) * samplePeriod;
            return fTime;

        }

        /// <summary>
        /// Power becomes dB relative to step 0, frequency becomes the offset from step 0, and phase
        /// becomes the step phase minus step 0's phase minus what step 0's residual frequency would
        /// add between the two centres, in degrees. Step 0 keeps its absolute frequency, gets phase
        /// 0, and is converted to dBm last because the other steps divide by its linear power.
        /// </summary>
        private void CalibrateStepResults(double[] centerTime, double sampleFreq, bool mFreqPhaseMeas)
        {
            if (null != mAmpliResult && null != mFreqResult && StepCount > 0)
            {
                // report carrier frequency
                double radPerSec = (mFreqResult[0] - sampleFreq) * 2 * Math.PI;
                // radPerSec is step 0's residual angular frequency, its fitted frequency minus the
                // removed carrier; the reference phase and time are saved before step 0's phase is
                // set to 0.
                double refPhase = mPhaseResult[0];
                double refTime = centerTime[0];

                mPhaseResult[0] = 0;
                for (int iCnt = 1; iCnt < StepCount; iCnt++)
                {
                    // Linear ratio to step 0, for example 0.5 → −3.01 dB.
                    mAmpliResult[iCnt] = ConvertToDecibels(mAmpliResult[iCnt] / mAmpliResult[0]);

                    // report deviation from carrier frequency
                    if (mFreqPhaseMeas)
                    {
                        mFreqResult[iCnt] = mFreqResult[iCnt] - mFreqResult[0];
                        mPhaseResult[iCnt] = Degrees((float)(mPhaseResult[iCnt]
                            - refPhase - radPerSec * (centerTime[iCnt] - refTime)));
                    }
                    else
                    {
                        mFreqResult[iCnt] = float.NaN;
                        mPhaseResult[iCnt] = float.NaN;  
                    }
                }

                // Offset from volts squared to dBm for the active input, added together with
                // AmpCorrction.
                double dBm = ActiveInput.GetVoltsSqToDbm();
                mAmpliResult[0] = (float)(ConvertToDecibels(mAmpliResult[0]) + dBm + AmpCorrction);
            }
        }

        /// <summary>
        /// Converts power to decibels.
        /// </summary>
        private float ConvertToDecibels(float fpower)
        {
            float fMag = 0;

            if (!float.IsNaN(fpower))
            {
                double fBase = 10;  //only 10 for now 
                double dbMin = -100;
                double dbMax = 100;
                // The limits are 10^−10 and 10^10, so results lie within [−100, 100] dB; NaN input
                // returns 0.
                float fMagMin = (float)Math.Pow(fBase, dbMin / fBase);
                float fMagMax = (float)Math.Pow(fBase, dbMax / fBase);

                // Clip and refine range to try to keep single precision floating point precision of Log10() below.
                fMag = RestrictRange(fpower, fMagMin, fMagMax);
                // Convert fMag to db.
                fMag = (float)(fBase * Math.Log10(fMag) );

            }

            return fMag;
        }

        /// <summary>
        /// Clamps into [fLowLimit, fUpLimit]; NaN passes through unchanged.
        /// </summary>
        float RestrictRange(float fValue, float fLowLimit, float fUpLimit)
        {
            if (!float.IsNaN(fValue))
            {
                if (fValue < fLowLimit)
                    fValue = fLowLimit;
                else if (fUpLimit < fValue)
                    fValue = fUpLimit;
            }
            return fValue;
        }


    }
}
