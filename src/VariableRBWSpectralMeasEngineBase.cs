/*
 * Computes spectra at several resolution bandwidths from one block of IQ samples, keeping one
 * 3001-point float trace per RBW in a dictionary keyed by the RBW value. A run clears the traces,
 * sets the span from the IF bandwidth, and calls the derived class's ConfigureRbw, which can
 * register RBWs through AddResultTrace. CalculateSpectrum then fills each trace, either by
 * repeated FFT passes through FftSweepProcessor (XOBT) or by one Bebop handler task, adding the
 * acquisition amplitude correction. The derived DoMeasSpecificCalculations reads the traces before
 * they are cleared again. Cooperated runs scale span and point count by the cooperation count and
 * have the descriptor save the spectrum, leaving the measurement-specific step to
 * DoCooperatedMeasSpecificCalculations.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.GPSA;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Agilent.SA.MAC
{

    public abstract class VariableRBWSpectralMeasEngineBase : MeasEngineBase
    {
        private FftSweepProcessor _converter;

        /// <summary>
        /// Created lazily on first read. The setter accepts a processor only while none exists, so
        /// an injected processor must be set before the first read, or InvalidOperationException is
        /// thrown.
        /// </summary>
        private FftSweepProcessor Converter
        {
            get { return _converter ?? (_converter = new FftSweepProcessor(this.ArrayManagerObserver, false)); }
            set
            {
                if (_converter != null)
                    throw new InvalidOperationException("Converter is already constructed or injected.");
                _converter = value;
            }
        }


        internal XobtFftDirective EngineFftDirective
        {
            get { return mXobtFftDirective; }
        }

        /// <summary>
        /// The two six-element RBW buffers match the Bebop limit of six results and are resized
        /// down to the RBW count on each run. The Bebop handler is created only when an
        /// IBebopServer service is found; without it m_SpectrumBebopHandler stays null, and the
        /// non-XOBT path asserts on that.
        /// </summary>
        internal VariableRBWSpectralMeasEngineBase(String name, Hashtable platformConfig)
            : base(name)
        {
            m_rbwv = new ArrayManager<float>(new float[6]).GetSegment(6);
            m_rbwIndexv = new ArrayManager<float>(new float[6]).GetSegment(6);
            mXobtFftDirective = new XobtFftDirective(platformConfig, this.ArrayManagerObserver, FftConfigType.FFTTYPE_VARIABLERBW);
            _platformConfig = platformConfig;

            mWorkTrace = new Spectrum[1];
            mWorkTrace[0] = new Spectrum(3001);
            mWorkTrace[0].AverageType = AverageType.LinearPower;
            mWorkTrace[0].MetaData = new SpectrumMetaData();

            mResultTraces = new Dictionary<double, IArraySegmentExWrapper<float>>();

            // XOBT is the default, so the FFT path is used unless FftMethod is changed.
            mFftMethod = ListSequencerSpectrumFftMethod.XOBT;
            mTimeStampState = false;

            IBebopServer bebopServices = InstrumentServiceProvider.GetService<IBebopServer>();
            if (bebopServices != null)
            {
                m_SpectrumBebopHandler = new LseqSpectrumBebopHandler(true, bebopServices);
                m_SpectrumBebopHandler.Initialize(null);
                m_BebopHandlerBase = m_SpectrumBebopHandler;
            }
        }


        /// <summary>
        /// Zero or negative RBWs throw. A repeated RBW is ignored, so each RBW owns exactly one
        /// 3001-point trace. Keys are doubles compared exactly, so 1e6 and 1000000.0001 make two
        /// traces.
        /// </summary>
        public void AddResultTrace(double rbw)
        {
            if (rbw <= 0)
                throw new ArgumentOutOfRangeException("Resulotion BW must be greater than 0");

            if (!mResultTraces.ContainsKey(rbw))
            {
                IArraySegmentExWrapper<float> trace = new ArraySegmentExWrapper<float>(new ArraySegmentEx<float>());
                AllocSegment(trace, 3001);
                mResultTraces.Add(rbw, trace);
            }

        }

        /// <summary>
        /// Returns null for an unregistered RBW. Because every run clears the dictionary after the
        /// measurement-specific step, traces are reachable only during that step.
        /// </summary>
        public IArraySegmentExWrapper<float> GetResultTrace(double rbw)
        {
            IArraySegmentExWrapper<float> trace = null;

            if (mResultTraces.ContainsKey(rbw))
            {
                trace = mResultTraces[rbw];
            }

            return trace;

        }


        protected void CleareResultTraces()
        {
            mResultTraces.Clear();
        }


        /// <summary>
        /// Single-run path: the cooperation count is 1, so Span and SpectrumPoints report one span
        /// and 3001 points.
        /// </summary>
        public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            mMaxCooperatedCount = 1;

            CleareResultTraces();

            mSweepParams.Span = ActualIFBw * 0.9996667777407531;

            // for variable rbw
            mCooperationSpan = mSweepParams.Span;
            mCooperationSpectrumfPoints = 3001;

            // Traces are cleared just above, so CalculateSpectrum does nothing unless ConfigureRbw
            // registers at least one RBW.
            ConfigureRbw();

            CalculateSpectrum(iqSamples, sampleInterval, measDescriptor);

            DoMeasSpecificCalculations(measDescriptor);
            CleareResultTraces();


        }

        /// <summary>
        /// Cooperated path: the count comes from the descriptor, and the spectrum is saved through
        /// the primary cooperator instead of running the measurement-specific step here.
        /// </summary>
        public override void RunCooperatedCalcuation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            mMaxCooperatedCount = measDescriptor.PrimaryMaxCooperatedCount;

            // Flag a measurement error when the FFT count is calculated to 12 or more.
            if (11 < mMaxCooperatedCount)
            {
                mIntegrityResult |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                return;
            }
            CleareResultTraces();

            mSweepParams.Span = ActualIFBw * 0.9996667777407531;

            if (!OverlappedSpectrumState)
            {
                // Without overlap each cooperated span adds a full span and 3001 points, e.g.
                // count 4 gives 4 spans and 12004 points.
                mCooperationSpan = mSweepParams.Span * mMaxCooperatedCount;
                mCooperationSpectrumfPoints = 3001 * mMaxCooperatedCount;
            }
            else
            {
                // With overlap only floor(count/2) spans count, sharing end points: count 4 or 5
                // gives 2 spans and 3000*2+1 = 6001 points; count 1 gives span 0 and 1 point.
                mCooperationSpan = mSweepParams.Span * Math.Floor(mMaxCooperatedCount / 2d);
                mCooperationSpectrumfPoints = (int)(3000 * Math.Floor(mMaxCooperatedCount / 2d) + 1);
            }

            ConfigureRbw();

            CalculateSpectrum(iqSamples, sampleInterval, measDescriptor);

            VariableRBWSpectralMeasDescriptorBase localMeasDiscriptor = measDescriptor.PrimaryCooperator as VariableRBWSpectralMeasDescriptorBase;

            localMeasDiscriptor.SaveCooperatedSpectrum(measDescriptor);
            CleareResultTraces();

        }

        /// <summary>
        /// Runs the derived calculation for a cooperated measurement, then clears the result traces
        /// as the other run paths do.
        /// </summary>
        public void DoCooperatedMeasSpecificCalculations(VariableRBWSpectralMeasDescriptorBase measDescriptor)
        {

            DoMeasSpecificCalculations(measDescriptor);
            CleareResultTraces();

        }

        protected abstract void DoMeasSpecificCalculations(MeasurementDescriptorBase measDescriptor);



        protected abstract void ConfigureRbw();

        protected SweepParms mSweepParams;
        protected double mCooperationSpan;
        protected int mCooperationSpectrumfPoints;
        protected Dictionary<double, IArraySegmentExWrapper<float>> mResultTraces;
        protected Spectrum[] mWorkTrace;

        /// <summary>
        /// Copies the current sweep parameters into the work trace's metadata and settings before
        /// each spectrum calculation. The valid point count is reset to zero, and the trace is
        /// resized only when its length differs from DataAmount.
        /// </summary>
        private void SetupTraceObject()
        {
            mWorkTrace[0].ClearScans(); // Query needs vertial and frequency axis.
            SpectrumMetaData spectrumMetaData = mWorkTrace[0].MetaData;
            {
                spectrumMetaData.xscaleType = ScaleType.SCALE_LOG;
                spectrumMetaData.atten = mSweepParams.TotalAtten;
                spectrumMetaData.preampState = mSweepParams.PreampState;
                spectrumMetaData.preampBand = mSweepParams.PreampBand;
                spectrumMetaData.triggerSource = mSweepParams.TriggerType;
                spectrumMetaData.triggerDelay = mSweepParams.TriggerDelay;
                spectrumMetaData.triggerLevel = mSweepParams.TriggerLevel;
                spectrumMetaData.triggerSlope = mSweepParams.TriggerSlope;
                spectrumMetaData.phaseNoiseOpt = mSweepParams.PhaseNoiseOpt;
                spectrumMetaData.sweptIfGain = mSweepParams.SweptIfGain;
                spectrumMetaData.fftIfGain = mSweepParams.FftIfGain;
                spectrumMetaData.inputCoupling = mSweepParams.SAInputOutputs.DCCoupled ? InputCoupling.DC : InputCoupling.AC;
                spectrumMetaData.fftWidth = mSweepParams.FftWidth;
                spectrumMetaData.extRefFreq = mSweepParams.SAInputOutputs.ExternalReferenceFrequency;
                spectrumMetaData.signalInput = mSweepParams.SAInputOutputs.RFSignalInput;
                spectrumMetaData.rflOffset = mSweepParams.RflOffset;
                spectrumMetaData.extAmpGain = mSweepParams.ExtAmpGain;
            }
            mWorkTrace[0].NumValidPoints = 0;
            if (mWorkTrace[0].NumPoints != mSweepParams.DataAmount)
            {
                mWorkTrace[0].Resize(mSweepParams.DataAmount);
            }
            mWorkTrace[0].MetaData = spectrumMetaData;
            mWorkTrace[0].AverageType = mSweepParams.VbwAvgType1;
            mWorkTrace[0].AcquisitionTech = mSweepParams.AcquisitionTech;
            mWorkTrace[0].Vbw = mSweepParams.VideoBW1;
            mWorkTrace[0].Rbw = mSweepParams.ResolutionBW;
            mWorkTrace[0].RbwShape = mSweepParams.RbwShape;
            mWorkTrace[0].Span = mSweepParams.Span;
            mWorkTrace[0].SetCFSpan(mSweepParams.CenterFrequency, mSweepParams.Span);
            mWorkTrace[0].SweepTime = mSweepParams.SweepTime;
            mWorkTrace[0].DetectorMode = mSweepParams.Detector1;
        }
        internal Dictionary<double, IArraySegmentExWrapper<float>> ResultTraces { get { return mResultTraces; } }
        internal SweepParms SweepParams
        {
            set
            {
                mSweepParams = value;

            }
            get
            {
                return mSweepParams;
            }
        }

        public double Span
        {
            get { return mCooperationSpan; }
        }

        public int SpectrumPoints
        {
            get { return mCooperationSpectrumfPoints; }
        }

        protected int mMaxCooperatedCount;

        public ListSequencerSpectrumFftMethod FftMethod
        {
            get { return mFftMethod; }
            set { mFftMethod = value; }
        }
        public bool TimeStampState
        {
            get { return mTimeStampState; }
            set { mTimeStampState = value; }
        }
        /// <summary>
        /// Static, so one setting is shared by every engine instance and changes how all later
        /// cooperated runs size their span.
        /// </summary>
        public static bool OverlappedSpectrumState
        {
            get { return mOverlappedSpectrumState; }
            set { mOverlappedSpectrumState = value; }
        }

        private const double NatBwToChunkSpacingRatio = 1.0;
        private XobtFftDirective mXobtFftDirective;
        private readonly Hashtable _platformConfig;
        private ListSequencerSpectrumFftMethod mFftMethod;
        private bool mTimeStampState;
        private static bool mOverlappedSpectrumState;
        private LseqSpectrumBebopHandler m_SpectrumBebopHandler;
        private ArraySegmentEx<float> m_rbwv;
        private ArraySegmentEx<float> m_rbwIndexv;

        /// <summary>
        /// Fills every registered trace for the current sweep parameters and leaves them untouched
        /// when the dictionary is empty, when more than six RBWs are registered on the Bebop path,
        /// or when Bebop reports an error.
        /// </summary>
        private void CalculateSpectrum(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
        {
            SetupTraceObject();

            if (mResultTraces.Count == 0)
            {
                return;
            }
            double amplitudeCorrection = measDescriptor.AnalysisStep.AcqAmpCorr;


            if (mFftMethod == ListSequencerSpectrumFftMethod.XOBT)
            {
                foreach (KeyValuePair<double, IArraySegmentExWrapper<float>> rbwTrace in mResultTraces)
                {
                    // The RBW is written into both the work trace and the sweep parameters, so the
                    // directive is configured for this RBW.
                    mWorkTrace[0].Rbw = rbwTrace.Key;
                    mSweepParams.ResolutionBW = rbwTrace.Key;

                    mXobtFftDirective.ConfigureFFtDirective(mSweepParams, ActualIFBw, iqSamples.Length);

                    int numFFTEngines = 1;
                    int averageLen = mXobtFftDirective.IqSamplesPerWindow;
                    int iqSamplesSize = iqSamples.Length;

                    var iqBuff = iqSamples.InnerArray();
                    var offset = iqSamples.InnerLowerBound;

                    Converter.Setup(mXobtFftDirective.Spec, mWorkTrace);

                    int compoundAveragePasses = mXobtFftDirective.Spec.averagePasses;
                    // Last start offset that still leaves room for a full window of 2*averageLen
                    // floats inside the buffer.
                    int iqIncrement = iqSamplesSize - (2 * averageLen);

                    for (int numCompoundAverages = 0; numCompoundAverages < compoundAveragePasses; numCompoundAverages++)
                    {
                        // Pass n starts n windows in, rounded down to an even float index and
                        // clamped to the last full window. With averageLen 1000, 5000 floats and 4
                        // passes the starts are 0, 2000, 3000 and 3000.
                        int iqConsumed = numCompoundAverages * (2 * averageLen);
                        if ((iqConsumed % 2) == 1)
                        {
                            iqConsumed--;
                        }

                        iqConsumed = Math.Min(iqConsumed, iqIncrement);

                        Converter.Execute(iqBuff, offset + iqConsumed, 2 * averageLen, 1, numFFTEngines, double.MinValue);

                        // The value passed to Execute grows by one on each pass, starting at 1.
                        ++numFFTEngines;
                    }

                    // The processed work trace is copied into this RBW's float trace with the
                    // amplitude correction added.
                    double[] spA = mWorkTrace[0].Y;
                    var r = rbwTrace.Value;
                    for (int i = 0; i < spA.Length; i++)
                    {
                        r[i] = (float)(spA[i] + amplitudeCorrection);
                    }
                }
            }
            else
            {
                AssertUtil.DebugAssert("Bebop handler cannot be NULL", m_SpectrumBebopHandler != null);
                // The parallel mode chosen below overrides the value SetupBebopHandler writes, so
                // it must come after that call.
                SetupBebopHandler();
                if (mFftMethod == ListSequencerSpectrumFftMethod.MULTIPARALLEL)
                {
                    m_SpectrumBebopHandler.parallelModeType = 1;
                }
                else
                {
                    m_SpectrumBebopHandler.parallelModeType = 0;
                }

                m_SpectrumBebopHandler.Data = iqSamples;
                // The point count is half the float count of the sample buffer. The span is the
                // sampling rate divided by 1.25: a 10 ns interval gives 100 MHz and an 80 MHz
                // span.
                m_SpectrumBebopHandler.AcquisitionPoints = (int)(iqSamples.Length / 2);
                m_SpectrumBebopHandler.SamplingFrequency = 1.0 / sampleInterval;
                m_SpectrumBebopHandler.span = m_SpectrumBebopHandler.SamplingFrequency / 1.25;
                int bucketsCount = mResultTraces.Count;
                const int MaxBuckets = 6;     // Bebop allows maximum 6 results
                // With more than six RBWs the method returns before the task runs, leaving the
                // traces unfilled and the integrity result unchanged.
                if (bucketsCount > MaxBuckets)
                {
                    return;
                }
                m_rbwv.Resize(bucketsCount);
                m_rbwIndexv.Resize(bucketsCount);
                int k = 0;
                // RBWs go into the buffer as floats in dictionary order, each paired with its
                // position 0..n-1 as its index.
                foreach (KeyValuePair<double, IArraySegmentExWrapper<float>> rbwTrace in mResultTraces)
                {
                    float rbwValue = (float)rbwTrace.Key;
                    m_rbwv[k] = rbwValue;
                    m_rbwIndexv[k] = k;

                    ++k;
                }
                m_SpectrumBebopHandler.RBWV = m_rbwv.StdArray;
                m_SpectrumBebopHandler.RBWIndex = m_rbwIndexv;

                m_SpectrumBebopHandler.ExecuteTask();

                // Process Bebop errors resulting from running variable RBW analysis
                mIntegrityResult = BebopErrorToIntegrityResult(m_SpectrumBebopHandler.Error);
                if (mIntegrityResult != IntegrityResult.INTEGRITY_OK)
                {
                    return;
                }

                // Each trace finds the result bucket whose RBW matches its key, then copies that
                // bucket's data plus the amplitude correction.
                int bucketIndex = 0;
                foreach (KeyValuePair<double, IArraySegmentExWrapper<float>> rbwTrace in mResultTraces)
                {
                    for (int i = 0; i < mResultTraces.Count; i++)
                    {
                        if (m_rbwv[i] == rbwTrace.Key)
                        {
                            bucketIndex = i;
                            break;
                        }
                    }

                    var r = rbwTrace.Value;
                    for (int i = 0; i < rbwTrace.Value.Length; i++)
                    {
                        r[i] = (m_SpectrumBebopHandler.bucketsV[bucketIndex].Data)[i] + (float)amplitudeCorrection;
                    }

                    bucketIndex++;
                }
            }
        }

        /// <summary>
        /// Maps RBW shape and detector to Bebop settings. FLATTOP gets its own window code and
        /// every other shape shares GAUSSIAN's. AVG_POWER_MODE gets its own interpolation code and
        /// every other detector shares NORMAL_MODE's. The bucket count of 3001 matches the length
        /// of each result trace.
        /// </summary>
        private void SetupBebopHandler()
        {
            if (mSweepParams.RbwShape == RbwShape.GAUSSIAN)
                m_SpectrumBebopHandler.windowType = 1;
            else if (mSweepParams.RbwShape == RbwShape.FLATTOP)
                m_SpectrumBebopHandler.windowType = 3;
            else
                m_SpectrumBebopHandler.windowType = 1;

            if (mSweepParams.Detector1 == Detector.NORMAL_MODE)
                m_SpectrumBebopHandler.detectorInterp = 0;
            else if (mSweepParams.Detector1 == Detector.AVG_POWER_MODE)
                m_SpectrumBebopHandler.detectorInterp = 1;
            else
                m_SpectrumBebopHandler.detectorInterp = 0;

            m_SpectrumBebopHandler.averageType = 0; // LOG - use value average (log-scale result)
            m_SpectrumBebopHandler.enableInterpolation = true;
            m_SpectrumBebopHandler.numOfBuckets = 3001;      // supports 3001 points
            m_SpectrumBebopHandler.singleChunkExt = false;
            m_SpectrumBebopHandler.parallelModeType = 2; // 0 - PARALLEL_NONE - slow, 1 - PARALLEL_MULTIBLOCK, 2 - PARALLEL_NORMAL - fast
        }
    }
}
