/*
 * Turns interleaved I/Q records into a power spectrum for each region. Execute copies the raw
 * record into that region's input buffer. With AM rejection on, it may low-pass filter the record
 * and then replaces it with a detrended phase signal. It then windows, zero-pads and transforms
 * the record through one shared DspVector and adds |X|² into the region's result buffer. Two
 * passes are averaged before the result is attached to the condition and the completed event
 * fires. Initialize must run first to create the low-pass engine, and the Enabled setter
 * preallocates or empties the buffers.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;

using Agilent.SA.Dsp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using IMac = Agilent.SA.MAC.IMac;

namespace Agilent.SA.MAC
{
    public class LogPlotFftEngine : MacEngineBase
    {
        #region F F T  E n g i n e
        #region Backup Fields
        private LogPlotLowPassFilterEngine _lowPassFilterEngine;
        private ArrayList m_iqAcqConditionList;
        private bool m_isDANLMethod;
        private double m_carrierPower;
        private bool m_amRejection = true;
        /// <summary>
        /// Both buffer maps are keyed by condition.Region, and their segments are reused from call
        /// to call, so each region keeps its own input and result storage.
        /// </summary>
        private Dictionary<int, ArraySegmentEx<float>> m_inputDataBuffer = new Dictionary<int, ArraySegmentEx<float>>();
        private Dictionary<int, ArraySegmentEx<float>> m_resultDataBuffer = new Dictionary<int, ArraySegmentEx<float>>();

        private WindowType m_windowType;
        /// <summary>
        /// AbortTask sets this and Execute reads it only after both passes, so an abort suppresses
        /// delivery of the result but not the computation itself.
        /// </summary>
        private volatile bool m_aborted;
        private DspVector m_dsp;
        #endregion
        /// <summary>
        /// Costructer
        /// </summary>
        public LogPlotFftEngine()
            : base()
        {
            m_dsp = new DspVector(typeof(float));
        }
        /// <summary>
        /// The child DSP and filter engines are disposed only on explicit disposal, but both
        /// references are dropped in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_dsp != null)
                {
                    m_dsp.Dispose();
                }
                if (_lowPassFilterEngine != null)
                {
                    _lowPassFilterEngine.Dispose();
                }
            }
            m_dsp = null;
            _lowPassFilterEngine = null;
            base.Dispose(disposing);


        }


        #region User Variables Initialize
        protected override void ConstructVariables()
        {
           
        }
        #endregion

        public ArrayList IQAcqConditionList
        {
            set { m_iqAcqConditionList = value; }
        }

        public bool IsDANLMethod
        {
            get { return m_isDANLMethod; }
            set { m_isDANLMethod = value; }
        }

        public double CarrierPower
        {
            get { return m_carrierPower; }
            set { m_carrierPower = value; }
        }

        public bool IsAmRejectionEnabled
        {
            get { return m_amRejection; }
            set { m_amRejection = value; }
        }

        public WindowType RecommendedWindowType
        {
            get { return m_windowType; }
            set { m_windowType = value; }
        }

        public bool IsLowpassFilterEnabled { set; get; }
        /// <summary>
        /// These two properties forward to the filter engine, so they can be used only after
        /// Initialize has created it.
        /// </summary>
        public double LowpassFilterCutoffMargin
        {
            get { return _lowPassFilterEngine.CutOffMarginRatio; }
            set { _lowPassFilterEngine.CutOffMarginRatio = value; }
        }
        public double LowpassFilterCutoffFreq
        {
            get { return _lowPassFilterEngine.CutOffFrequency; }
            set { _lowPassFilterEngine.CutOffFrequency = value; }
        }
        /// <summary>
        /// This is the zero-padding factor: an acquisition of N complex points yields N times this
        /// many spectrum points.
        /// </summary>
        public int TracePointsMagnifyRatio { set; get; }

        #region MacEngineBase Members
        public override void Initialize(IMac acqHandler)
        {
            _lowPassFilterEngine = new LogPlotLowPassFilterEngine();
            _lowPassFilterEngine.AddParentArrayManagerObserver(ArrayManagerObserver);
            _lowPassFilterEngine.Initialize(null);
        }

        public override void Setup()
        {
            // Clearing the flag lets the next Execute deliver its result.
            m_aborted = false;
        }

        public override void Execute() { }

        protected override void AbortTask()
        {
            if (m_aborted == false)
            {
                m_aborted = true;
            }
        }

        public override bool Enabled
        {
            get
            {
                // This reads false whatever value was last assigned.
                return false;
            }
            set
            {
                // Enabling grows any region buffers that already exist to fixed capacities: 524288
                // floats for input and 262144 for results. Disabling shrinks them to zero length,
                // so capacity stays with the array manager while the data views are emptied.
                if (value == true)
                {
                    foreach (var item in m_inputDataBuffer)
                    {
                        AllocSegment(item.Value, 524288);
                    }
                    foreach (var item in m_resultDataBuffer)
                    {
                        AllocSegment(item.Value, 262144);
                    }
                   
                    _lowPassFilterEngine.Enabled = true;
                }
                else
                {
                    foreach (var item in m_inputDataBuffer)
                    {
                        item.Value.Resize(0);
                    }
                    foreach (var item in m_resultDataBuffer)
                    {
                        item.Value.Resize(0);
                    }
                    m_dsp.Clear();
               
                    _lowPassFilterEngine.Enabled = false;
                }
            }
        }



        public void Execute(LogPlot.IQAcqCondition condition)
        {

           
            int acqPoints = condition.DataLength / 2;
            condition.ResultLength = acqPoints*TracePointsMagnifyRatio;

            if (!m_resultDataBuffer.ContainsKey(condition.Region))
            {
                m_resultDataBuffer[condition.Region] = new ArraySegmentEx<float>();
                AllocSegment(m_resultDataBuffer[condition.Region], 262144);
            }
            var resultFftSegment = m_resultDataBuffer[condition.Region];
            // The segment is rebuilt only when its capacity is too small, and otherwise only
            // resized. For example, 1024 points with a ratio of 8 need 8192 floats, which fits the
            // default 262144.
            if (resultFftSegment.MaxLength < condition.ResultLength)
            {
                GetArrayManager<float>().ClearSegment(resultFftSegment);
                AllocSegment(resultFftSegment, condition.ResultLength);
            }
            if (resultFftSegment.Length != condition.ResultLength)
            {
                resultFftSegment.Resize(condition.ResultLength);
            }

            // The loop runs two passes, count 0 and 1, whose spectra are averaged into the result.
            for (int count = 0; count < 2.0; ++count)
            {
                if (!m_inputDataBuffer.ContainsKey(condition.Region))
                {
                    m_inputDataBuffer[condition.Region] = new ArraySegmentEx<float>();
                    AllocSegment(m_inputDataBuffer[condition.Region], 524288);
                }
                var inputSegment = m_inputDataBuffer[condition.Region];
                // DataLength times the ratio equals the interleaved float count of the zero-padded
                // record, so capacity is checked against that even though the length is set to
                // DataLength.
                if (inputSegment.MaxLength < condition.DataLength * TracePointsMagnifyRatio)
                {
                    GetArrayManager<float>().ClearSegment(inputSegment);
                    AllocSegment(inputSegment, condition.DataLength * TracePointsMagnifyRatio);
                }
                if (inputSegment.Length != condition.DataLength)
                {
                    inputSegment.Resize(condition.DataLength);
                }

                // The offset argument is 0 on the first pass and DataLength/2 on the second.
                condition.RawData.CopyTo(inputSegment, (int)(count*condition.DataLength*0.5), 0, condition.DataLength);


                // With AM rejection on, the filtered record is replaced by phase-only data, so
                // amplitude variation does not reach the spectrum.
                if (m_amRejection)
                {
                    if (IsLowpassFilterEnabled)
                    {
                        _lowPassFilterEngine.Input = inputSegment;
                        _lowPassFilterEngine.Execute(condition);
                    }
                    DoAtan2Calculation(inputSegment, acqPoints);
                    
                }

               
                if (InstrumentEventLogger.IsRecording)
                {
                    Dictionary<string, object> actionArgs = new Dictionary<string, object>();
                    actionArgs["Length"] = inputSegment.Length;
                    actionArgs["Data"] = inputSegment.ToArray();
                    
                    InstrumentEventLogger.SendXRayInformation("AtanResult:" +condition.Region, actionArgs);
                }
               
                m_dsp.SetData(inputSegment, true, acqPoints);
                m_dsp.Delta = 1.0;
                // The window uses power correction so the summed |X|² keeps the signal's power
                // level. Zero-padding to acqPoints × ratio then interpolates the spectrum.
                m_dsp.Inplace_Window2(RecommendedWindowType, WindowCorrType.PowerCorrection, acqPoints);
                m_dsp.Inplace_ZeroPad2(acqPoints * TracePointsMagnifyRatio, ZeroPadType.Controlled);
                int zeropadSigLen = acqPoints;

                // The test is made on the unpadded acqPoints. For 1024, log2 is 10, 2^10 = 1024,
                // so the FFT runs. For 1000, the ceiling gives 10, 1024 ≠ 1000, so the slower DFT
                // runs.
                int log2ZeropadSigLength =(int)System.Math.Ceiling(System.Math.Log(zeropadSigLen,2));
                int dftfftThresholdPoints = (int)(Agilent.SA.Dsp.MathUtilities.Pow(2, log2ZeropadSigLength));

                if (zeropadSigLen == dftfftThresholdPoints)
                {
                    m_dsp.Inplace_FFT(DirectionType.Forward);
                }
                else
                {
                    m_dsp.Inplace_DFT(DirectionType.Forward);
                }


                // Swapping halves moves zero frequency to the centre of the trace.
                m_dsp.Inplace_SwapHalves();
                var fftSegment = m_dsp.ArraySegmentFloat;

                // The result is cleared only on the first pass, so the second pass adds onto the
                // first.
                if (count == 0)
                {
                    resultFftSegment.Clear();
                }

                // This is integer division. A ResultLength of 4096 over AcqPoints of 1024 gives 4,
                // and a non-whole ratio is truncated.
                int compress = condition.ResultLength / condition.AcqPoints;
                for (int i = 0; i < condition.ResultLength; ++i)
                {
                    // Each output bin reads the interleaved re/im pair at 2i and 2i+1. Halving
                    // each pass's power and summing the two passes yields their mean, scaled by
                    // compress.
                    resultFftSegment[i] +=(float)((MathUtilities.Square(fftSegment[i * 2]) +
                                 MathUtilities.Square(fftSegment[i * 2 + 1])) * compress / 2);
                }

            }



            // An aborted run leaves FFTResult unset and raises no completed event.
            if (!m_aborted)
            {
              
                if (InstrumentEventLogger.IsRecording )
                {
                    Dictionary<string, object> actionArgs = new Dictionary<string, object>();
                    actionArgs["Length"] = resultFftSegment.Length;
                    actionArgs["FFTResult"] = resultFftSegment.ToArray();

                    InstrumentEventLogger.SendXRayInformation("FFTCalculationResult:"+ condition.Region, actionArgs);
                }
                Trace.WriteLine("TraceAveraged"); 
                condition.FFTResult = resultFftSegment;
                SafeInvokeCompletedEvent(condition, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The even slots of the interleaved buffer are rewritten as phase, the phase is unwrapped,
        /// and a least-squares line is fitted and subtracted from it. The residual is mapped to a
        /// real signal, and the odd slots are zeroed.
        /// </summary>
        private static void DoAtan2Calculation(ArraySegmentEx<float> input, int dataLength)
        {
            double beta_0 = 0.0;
            double beta_1 = 0.0;

            double Sxy = 0.0;
            double Sx2 = 0.0;
            double Sx = 0.0;
            double Sy = 0.0;
            double x = 0.0;
            int turn = 0;
            // The first sample's phase is computed before the loop because each step compares the
            // current phase with the previous one.
            input[0] = (float)Math.Atan2(input[1], input[0]);
            for (int i = 1; i < dataLength; ++i)
            {
                input[2 * i] = (float)Math.Atan2(input[2 * i + 1], input[2 * i]);
                // At this point the previous slot still holds its raw phase in (−π, π]. Its unwrap
                // offset, turn × 2π, is applied one step late, once the jump into the current
                // sample is known.
                if (Math.Abs(input[2 * i] - input[2 * (i - 1)]) <= Math.PI)
                {
                    input[2 * (i - 1)] += turn * 2 * (float)Math.PI;
                }
                else
                {
                    // For example, a raw phase going from 3.0 to −3.0 jumps by 6.0, which is more
                    // than π. The current value is lower, so turn rises, and the later +2π carries
                    // the phase on to about 3.28.
                    double overPeriod = input[2 * (i - 1)];
                    input[2 * (i - 1)] += turn * 2 * (float)Math.PI;
                    if (input[2 * i] < overPeriod)
                    {
                        turn++;
                    }
                    else if (input[2 * i] > overPeriod)
                    {
                        turn--;
                    }
                }

                // Regression sums use the sample index as x and the unwrapped phase as y. The last
                // sample is added after the loop because its offset is only final there.
                x = i - 1;

                Sxy += x * input[2 * (i - 1)];
                Sx += x;
                Sy += input[2 * (i - 1)];
                Sx2 += MathUtilities.Square(x);


            }
            input[2 * (dataLength - 1)] += turn * 2 * (float)Math.PI;
            x = dataLength - 1;

            Sxy += x * input[2 * (dataLength - 1)];
            Sx += x;
            Sy += input[2 * (dataLength - 1)];
            Sx2 += MathUtilities.Square(x);

            // beta_0 is the slope and beta_1 the intercept of the least-squares line. The fit
            // needs at least two points, because with one both denominators are zero.
            beta_0 = (dataLength * Sxy - Sx * Sy) / (dataLength * Sx2 - MathUtilities.Square(Sx));
            beta_1 = (Sx2 * Sy - Sxy * Sx) / (dataLength * Sx2 - MathUtilities.Square(Sx));
            for (int i = 0; i < dataLength; ++i)
            {
                input[i * 2] -= (float)(beta_0 * i + beta_1);
                // sqrt(2 − 2cos φ) equals 2|sin(φ/2)|. With the sign of φ restored it tracks the
                // residual phase for small φ and stays bounded for large φ.
                input[i * 2] = (float)(Math.Sign(input[i * 2]) * Math.Sqrt(2 - 2 * Math.Cos(input[i * 2])));
                input[i * 2 + 1] = 0;
            }
        }


        #endregion
        #endregion


    }

   
}
