/*
 * Runs a measurement after IQ acquisition by copying its settings into an engine from a subclass,
 * running the engine, and copying back the frequency offset, initial amplitude and phase, and
 * per-step arrays. The measurement then raises its completed event unless it was aborted.
 * PAvTEngine owns the result arrays: enabling allocates them empty, Setup clears the abort flag
 * and resizes them to StepCount, and disabling or disposing releases them. So Initialize must
 * create the engine and Enabled must be set true before a run can size or fill any array. Static
 * helpers estimate a frequency offset from the slope of the unwrapped phase of interleaved IQ
 * samples.
 */
using System;
using System.ComponentModel;

using Agilent.SA.MAC;
using Agilent.SA.Utils;
using Agilent.SA.Instrument.Shared;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// class of MAC measurement
    /// </summary>
    [MacEngine("PAvT Measurement Class", "Measurement")]
    public abstract class PAvT : MacIQMeasBase
    {
        /// <summary>
        /// Serializes the prepare or release step in the Enabled setter so toggling from two
        /// threads does not interleave them.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Null until Initialize calls CreatePAvTEngine, and null again after Dispose.
        /// </summary>
        protected PAvTEngine _pavtEngine;
        /// <summary>
        /// Lets Dispose run its body only once.
        /// </summary>
        private bool _isDisposed = false;

        public PAvT() : base()
        {
        }

        /// <summary>
        /// Called from Initialize, so each Initialize replaces the engine.
        /// </summary>
        protected abstract PAvTEngine CreatePAvTEngine();

        /// <summary>
        /// The measurement setting to define how many tones are existed in the burst.
        /// </summary>
        [Category("PAvT Parameters")]
        public int StepCount
        {
            // Copied to the engine, whose Setup resizes all three result arrays to this count;
            // Initialize sets it to 1.
            get;
            set;
        }

        /// <summary>
        /// The measurement setting to define if the frequency offset would be estimated.
        /// </summary>
        [Category("PAvT Parameters")]
        public bool EstimateFreqOffset
        {
            get;
            set;
        }

        /// <summary>
        /// The frequency offset of the signal.
        /// </summary>
        [Category("PAvT Parameters")]
        public double FreqOffset
        {
            // Both an input and an output: SetupMeasEngine passes it to the engine, and
            // ExecuteMeasEngine overwrites it with the engine's value after each run, so an
            // estimated offset carries into the next setup.
            get;
            set;
        }

        /// <summary>
        /// The array of the discultinuities.
        /// </summary>
        [Category("PAvT Results")]
        public SingleArray TimeArray
        {
            // Null after Initialize; after each run it refers to the engine's time array.
            get;
            protected set;
        }

        /// <summary>
        /// The initial amplitude of the signal.
        /// </summary>
        [Category("PAvT Results")]
        public float InitAmplitude
        {
            get;
            protected set;
        }

        /// <summary>
        /// The array of the amplitude.
        /// </summary>
        [Category("PAvT Results")]
        public SingleArray AmplitudeArray
        {
            get;
            protected set;
        }

        /// <summary>
        /// The initial phase of the signal.
        /// </summary>
        [Category("PAvT Results")]
        public float InitPhase
        {
            get;
            protected set;
        }

        /// <summary>
        /// The array of the phase.
        /// </summary>
        [Category("PAvT Results")]
        public SingleArray PhaseArray
        {
            get;
            protected set;
        }

        /// <summary>
        /// Enabled or diabled the MAC object
        /// </summary>
        public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			// The base state changes first, then the engine's, so the engine allocates or releases
			// its arrays in step with the measurement.
			set
			{
				base.Enabled = value;
				// The engine does not exist before Initialize, so it is skipped then.
				if(null != this._pavtEngine)
				{
                    _pavtEngine.Enabled = value;
                }
                // The prepare and release methods called here belong to this measurement, not the
                // engine; the engine does its own work inside its own Enabled setter.
                lock (_lock)
                {
                    if(value)
				    {
				        PrepareResources();
				    }
				    else
				    {
				        ReleaseResources(); 
                    }
                }
			}
        }

        /// <summary>
        /// The engine made here starts with Enabled false, and only the Enabled setter turns it on,
        /// so Execute does nothing until then.
        /// </summary>
        public override void Initialize(IMac acqHandler)
        {
            base.Initialize(acqHandler);

            // Initialize the measurement settings
            StepCount = 1;
            EstimateFreqOffset = false;
            FreqOffset = 0;

            // Initialize the PAvT possible results
            InitPhase = 0;
            InitAmplitude = 0;
            TimeArray = null;
            AmplitudeArray = null;
            PhaseArray = null;
            _pavtEngine = CreatePAvTEngine();
        }

        /// <summary>
        /// Sets the engine's abort flag, which makes a later Execute return without running until
        /// Setup clears the flag.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            this._pavtEngine.Abort();
        }

        /// <summary>
        /// Skips everything if aborted or if there is no IQ acquisition handler.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if(this.m_Aborted) return;

            if (m_IQAcqHandler == null)
                return;

            SetupMeasEngine();

            ExecuteMeasEngine();
            
            // The abort flag is checked again because an abort can arrive while the engine runs.
            if (!this.m_Aborted) SafeInvokeCompletedEvent(this, EventArgs.Empty);

        }

        /// <summary>
        /// The engine is disposed only on the managed path, but the reference is dropped either
        /// way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(this._isDisposed) return;

            if (disposing && (null != this._pavtEngine))
            {
                this._pavtEngine.Dispose();
            }
            this._pavtEngine = null;
            base.Dispose(disposing);
            this._isDisposed = true;
        }

        /// <summary>
        /// Setup of the measurement: initialize the inputs and MAC object
        /// because of derived classes; variations in platform width as well as PAvT width
        /// complicate this.
        /// </summary>
        virtual protected void SetupMeasEngine()
        {
            this._pavtEngine.IQData = this.m_IQAcqHandler.DataFloatEx2;
            // Sample rate is the reciprocal of the sample interval: an interval of 1e-8 s gives
            // 1e8 Hz.
            this._pavtEngine.SampleRate = 1 / this.m_IQAcqHandler.SampleInterval;
            this._pavtEngine.StepCount = this.StepCount;
            this._pavtEngine.FreqOffset = this.FreqOffset;
            this._pavtEngine.EstimateFreqOffset = this.EstimateFreqOffset;
            // Must come after the assignments above, since it sizes the result arrays from
            // StepCount.
            this._pavtEngine.Setup();
            return;
        }

        /// <summary>
        /// Execution of the measurement
        /// Because of different behavior because of PAvT width and platform configurations
        /// there are many derived classes; derived classes must override this method
        /// but the override should call the parent also.
        /// </summary>
        virtual protected void ExecuteMeasEngine()
        {
            // Execute can return without running if the engine is disabled or aborted; the copies
            // below then take whatever the engine still holds.
            this._pavtEngine.Execute();
            this.FreqOffset = this._pavtEngine.FreqOffset;
            this.InitAmplitude = this._pavtEngine.InitAmplitude;
            this.InitPhase = this._pavtEngine.InitPhase;
            this.AmplitudeArray = this._pavtEngine.AmplitudeArray;
            this.PhaseArray = this._pavtEngine.PhaseArray;
            this.TimeArray = this._pavtEngine.TimeArray;
            return;
        }
    }

    /// <summary>
    ///   Base class for MAC engine
    /// </summary>
    public abstract class PAvTEngine : DisposableMarshalByRefBase, IMac
    {
        #region Fields
        private Object _lock = new Object();
        /// <summary>
        /// Set by Abort, cleared by Setup; derived ExecuteTask can read it.
        /// </summary>
        protected bool _aborted;
        protected bool _enabled;
        private bool _isDisposed = false;
        /// <summary>
        /// These three arrays are null until PrepareResources runs, and null again after
        /// ReleaseResources or Dispose.
        /// </summary>
        private SingleArray _timeArray;
        private SingleArray _amplitudeArray;
        private SingleArray _phaseArray;

        #endregion

        #region Properties

        public SingleArray IQData
        {
            get;
            set;
        }

        public double SampleRate
        {
            get;
            set;
        }

        public int StepCount
        {
            get;
            set;
        }

        public bool EstimateFreqOffset
        {
            get;
            set;
        }

        public double FreqOffset
        {
            get;
            set;
        }

        public float InitAmplitude
        {
            get;
            protected set;
        }
        
        public float InitPhase
        {
            get;
            protected set;
        }

        public SingleArray TimeArray { get { return this._timeArray; } }
        public SingleArray AmplitudeArray { get { return this._amplitudeArray; } }
        public SingleArray PhaseArray { get { return this._phaseArray; } }

        #endregion

        #region Methods

        protected PAvTEngine()
            : base()
        {
        }

        protected abstract void ExecuteTask();

        /// <summary>
        /// Completed is raised only when ExecuteTask actually ran.
        /// </summary>
        public void Execute()
        {
            if (!this.Enabled)
                return;
            if (_aborted)
                return;
            this.ExecuteTask();
            if (this.Completed != null)
                this.Completed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Aborted is raised at once, even when no task is running.
        /// </summary>
        public void Abort()
        {
            _aborted = true;
            if (this.Aborted != null)
                this.Aborted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resets the abort state and sizes the result arrays to the step count.
        /// </summary>

        public void Setup()
        {
            // Resize needs the arrays to exist, so the engine must have been enabled first.
            _aborted = false;
            this._amplitudeArray.Resize(this.StepCount);
            this._phaseArray.Resize(this.StepCount);
            this._timeArray.Resize(this.StepCount);
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // The flag is set before taking the lock, so Execute can see the new value before
                // resources are prepared or released.
                _enabled = value;
                lock (_lock)
                {
                    if (value)
                        PrepareResources();
                    else
                        ReleaseResources();
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (this._isDisposed) return;

            if (disposing)
            {
                ArrayUtil.Release(ref _timeArray);
                ArrayUtil.Release(ref _amplitudeArray);
                ArrayUtil.Release(ref _phaseArray);
            }

            this.IQData = null;
            base.Dispose(disposing);
            this._isDisposed = true;
        }

        protected virtual void PrepareResources()
        {
            // FreqOffset becomes NaN on both enable and disable; SetupMeasEngine sets it again
            // before each run.
            this.FreqOffset = double.NaN;
            // Arrays start at length zero and get their real size in Setup.
            _amplitudeArray = ArrayUtil.Allocate(_amplitudeArray, 0);
            _phaseArray = ArrayUtil.Allocate(_phaseArray, 0);
            _timeArray = ArrayUtil.Allocate(_timeArray, 0);
        }
        protected virtual void ReleaseResources()
        {
            this.FreqOffset = double.NaN;
            ArrayUtil.Release(ref _timeArray);
            ArrayUtil.Release(ref _amplitudeArray);
            ArrayUtil.Release(ref _phaseArray);
        }

        #endregion

        #region static methods

        public static double EstimateFrequencyOffset(SingleArray iqData, double sampleRate)
        {
            SingleArray phase = CreatePhaseVec(iqData, 0, iqData.Length / 2);
            UnwrapPhase(phase);
            double inter, slope;
            LeastSqMethod(phase, out inter, out slope);
            if(null != phase) (phase as IDisposable).Dispose();
            phase = null;
            return slope * sampleRate / (2 * Math.PI);
        }


        public static SingleArray CreatePhaseVec(SingleArray src, int offset, int length)
        {
            if (src.Length < offset * 2 + length * 2)
            {
                return null;
            }
            SingleArray phaseVec = new SingleArray(length);
            for (int i = offset; i < offset + length; ++i)
            {
                if (src[i * 2 + 1] != 0 || src[i * 2] != 0)
                {
                    phaseVec[i - offset] = (float)Math.Atan2(src[i * 2 + 1], src[i * 2]);
                }
                else
                {
                    phaseVec[i - offset] = 0;
                }
            }
            return phaseVec;
        }

        /// <summary>
        /// Works in place, adding the running correction a to each value and removing any jump of
        /// at least π from the previous unwrapped value. For example, 3.0 followed by -3.0 differ
        /// by -6.0, so 2π is added and the second value becomes about 3.283.
        /// </summary>
        public static void UnwrapPhase(SingleArray phase)
        {
            double a = 0;
            for (int i = 1; i < phase.Length; ++i)
            {
                phase[i] += (float)a;
                double difference = phase[i] - phase[i - 1];

                if (difference >= Math.PI)
                {
                    a += (-2 * Math.PI);
                    phase[i] += (float)(-2 * Math.PI);
                }
                else if (difference <= -Math.PI)
                {
                    a += (2 * Math.PI);
                    phase[i] += (float)(2 * Math.PI);
                }
            }
        }

        /// <summary>
        /// Fits y = intercept + slope·i by closed-form least squares, with the index as x. For the
        /// values 1, 3, 5, the slope is 2 and the intercept is 1. With one value, both fractions
        /// are 0/0 and give NaN.
        /// </summary>
        public static void LeastSqMethod(SingleArray inVec, out double intercept, out double slope)
        {
            int count = inVec.Length;
            double x = 0, xx = 0, y = 0, xy = 0;

            for (int i = 0; i < count; ++i)
            {
                x += i;
                xx += i * (double)i;
                y += inVec[i];
                xy += i * inVec[i];
            }

            slope = (count * xy - x * y) / (count * xx - x * x);
            intercept = (xx * y - xy * x) / (count * xx - x * x);
        }

        #endregion


        #region MAC members
        /// <summary>
        /// Raised by Execute after ExecuteTask returns; Aborted is raised by Abort.
        /// </summary>
        public event System.EventHandler Completed;

        public event System.EventHandler Aborted;
        #endregion
    }

    /// <summary>
    /// 
    ///   Wideband OBT: 2.7G real sampling DAC OBT, and from the OBT wideband
    /// </summary>
    [MacEngineAttribute("Wideband Obt PAvT Measurement Class", "Measurement")]
    public class WidebandObtPAvT : PAvT
    {
        private bool _isDisposed = false;
        
        public WidebandObtPAvT() : base()
        {
        }

        protected override PAvTEngine CreatePAvTEngine()
        {
            // Checks in debug builds only that the IF input is being used as the RF input.
            AssertUtil.DebugAssert("CreatePAvTEngine", IoUtils.IsIfioAsRfio);
            return new WidebandObtPAvTEngine();
        }

        /// <summary>
        /// The base setup runs first so that the optimization mode set next is not overwritten by
        /// it.
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();
            // We want to make sure we're using good hardware signal path settings for PAvT measurements.
            // We're doing this for all pavt measurements (e.g. burst average, per frame av power)
            // regardless of their specific settings.
            this.m_IQAcqHandler.SignalPathOptimizationMode = PhysicsEnums.SignalPathOptimizationMode.PAvT;
        }

        /// <summary>
        /// The engine is disposed by the base Dispose; this override only keeps its own run-once
        /// flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._isDisposed) return;

            base.Dispose(disposing);
            this._isDisposed = true;
        }
    }

}
