using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.Types;
using Agilent.SA.GPSA;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is a base class for all spectral measurements that need to vary the RBW during an FFT sweep.
    /// </summary>
    public abstract class VariableRBWSpectralMeasDescriptorBase : MeasurementDescriptorNotThreadSafe
    {
        /// <summary>
        /// Span is divided in place by GetSpanForCooperation, so after that call it holds this
        /// measurement's share, not the full span.
        /// </summary>
        protected double mSpan;
        protected double mResolutionBW;
        protected double mMaximumResBW;
        protected double mVideoBW;
        protected double mNoiseBWRatio;
        protected RbwShape mRbwShape;
        protected Detector mDetector;
        protected double mFrequency;
        internal SweepParms mSweepParams;
        private bool m_disposed;
        /// <summary>
        /// Keyed by frequency, one merged power trace per frequency; allocated only for the Primary
        /// measurement, so it stays null on Preceding and Secondary instances.
        /// </summary>
        protected Dictionary<double, IArraySegmentExWrapper<float>> mMergedResultTraces;

        /// <summary>
        /// Constructor for a Variable RBW Spectral Measurement Descriptor.
        /// </summary>
        /// <param name="numericMeasurementType">The type of numeric measurement</param>
        /// <param name="analysisStep">The analysis step that controls this descriptor</param>
        /// <param name="macvariables">A dictionary, by name, of all variable values for the measurements</param>
        /// <param name="frequency">The center frequency to do the measurement at</param>
        protected VariableRBWSpectralMeasDescriptorBase(ListSequencerMeasBitMap numericMeasurementType, IAnalysisStepCompletion analysisStep, IVariables macvariables, double frequency)
            : base(numericMeasurementType, analysisStep, macvariables, MeasRadioDeviceSupported.BOTH)
        {
            mFrequency = frequency;
            mSweepParams = new SweepParms();
            mSupportedCooperationMethod = CooperationMethod.SPAN;
            // -1 leaves the cooperation count unset until the cooperation setup assigns it;
            // GetSpanForCooperation and SaveCooperatedSpectrum both divide or size by it, so they
            // rely on it having been set first.
            mMaxCooperatedCount = -1;
           
            // Only the primary gathers other measurements' traces, so only it needs the merge
            // dictionary.
            if (this.CooperationType == ListSequencerCooperationType.Primary)
            {
                mMergedResultTraces = new Dictionary<double, IArraySegmentExWrapper<float>>();
            }
        }

        /// <summary>
        /// Overrides the Dispose method such that this measurement can do some of the cleanup required at shut down.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Dispose can be called more than once; the flag makes later calls return without
            // touching the cleared fields or calling base again.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Merged buffers are released only on an explicit dispose; they are not touched
                // from a finalizer path.
                this.CleareMergedSpectrum();
            }

            mSweepParams = null;
            mMergedResultTraces = null;

            base.Dispose(disposing);
            // The flag is set only after base.Dispose returns, so if base throws, a later call
            // will run the cleanup again.
            m_disposed = true;
        }

        /// <summary>
        /// Method that clears the list of merged power traces.
        /// </summary>
        public virtual void CleareMergedSpectrum()
        {
            // Non-primary measurements never create the dictionary, and it is null after Dispose,
            // so a null dictionary is treated as nothing to clear.
            if (mMergedResultTraces == null)
            {
                return;
            }

            foreach (KeyValuePair<double, IArraySegmentExWrapper<float>> pair in this.mMergedResultTraces)
            {
                if (pair.Value != null)
                {
                    // Dropping KeepAlive lets the memory manager reclaim each buffer, which was
                    // pinned when it was added in SaveCooperatedSpectrum.
                    pair.Value.KeepAlive = false;
                }
            }

            // The dictionary is emptied even when a value was null, so the next run always starts
            // allocating afresh.
            this.mMergedResultTraces.Clear();
        }

        /// <summary>
        /// Method that updates the associated measurement engine with the correct spectrum.
        /// </summary>
        public void UpdateMergedSpectrum()
        {
            VariableRBWSpectralMeasEngineBase engine = this.mMeasEngine as VariableRBWSpectralMeasEngineBase;
            // The merged traces are added to the engine by key, so the engine's result traces must
            // be empty first. A leftover frequency would make Add throw on the duplicate key.
            Utils.AssertUtil.DebugAssert("Result trace is cleared", engine.ResultTraces.Count == 0);
            foreach (KeyValuePair<double, IArraySegmentExWrapper<float>> entry in this.mMergedResultTraces)
            {
                double frequency = entry.Key;
                IArraySegmentExWrapper<float> powerBuf = entry.Value;
                // The same buffer objects are shared with the engine rather than copied.
                // CompleteCooperation drops their KeepAlive right after the engine calculation.
                engine.ResultTraces.Add(frequency, powerBuf);
            }
        }

        /// <summary>
        /// This method is called right before execution of the first cooperated measurement.
        /// </summary>
        public override void ConstructCooperation()
        {
            base.ConstructCooperation();

            // Cooperated Measurements do not have knowledge when the second or more cooperated measurements may execute.
            // They only know to construct as the first one will wait.
            // Update the cooperation index in the primary measurement only
            if (CooperationType == ListSequencerCooperationType.Preceding)
            {
                // A preceding measurement advances the primary's index to one past its own. The
                // next cooperator then knows how many have run before it.
                this.PrimaryCooperator.CooperatedIndex = this.CooperatedIndex + 1;
            }
            else if (CooperationType == ListSequencerCooperationType.Secondary)
            {
                // We need this secondary cooperated measurement to know its own cooperatedIndex.
                this.CooperatedIndex = PrimaryCooperator.CooperatedIndex + this.CooperatedIndex + 1;
                // So set the count to be the number of predecessors
                this.PrimaryMaxCooperatedCount = CooperatedIndex + 1;
            }
        }

        /// <summary>
        /// Protected method to create the directive, sweep params, and minimum required IF BW.
        /// </summary>
        /// <param name="minRequiredSampleInterval">The returned value for the minimum required Sample Interval</param>
        /// <param name="minRequiredIFBW">The returned value for the minimum required IF BW</param>
        protected void CreateDirectiveAndSweepParams(out double minRequiredSampleInterval, out double minRequiredIFBW)
        {
            mSweepParams.AcquisitionTech = AcquisitionTech.ChannelCorrectedFFT;
            mSweepParams.CenterFrequency = this.mFrequency;
            // 3001 points per sweep; SaveCooperatedSpectrum assumes this exact size when it
            // offsets and sizes the merged buffers.
            mSweepParams.DataAmount = 3001;
            mSweepParams.Detector1 = this.mDetector;
            mSweepParams.FftPerSpan = 1;
            // Dividing by a value just under 1 widens the FFT width slightly beyond the maximum IF
            // bandwidth for this frequency.
            mSweepParams.FftWidth = SampleRateConstants.GetMaxIFBW(this.mFrequency) / .9996667777407531;
            mSweepParams.RbwShape = this.mRbwShape;
            mSweepParams.ResolutionBW = this.mResolutionBW;
            mSweepParams.Span = this.mSpan;
            mSweepParams.VbwAvgType1 = AverageType.Rms;
            mSweepParams.VideoBW1 = this.mVideoBW;
            mSweepParams.TotalAtten = 0;
            mSweepParams.PreampState = false;
            mSweepParams.PreampBand = PreampBand.AllOff;
            mSweepParams.PhaseNoiseOpt = PhaseNoiseOpt.Opt010;
            mSweepParams.SweptIfGain = LowHigh.Low;
            mSweepParams.FftIfGain = FftIfGainUI.AutoFftGain;

            ((ISAInputOutputProperties)mSweepParams.SAInputOutputs).DCCoupled = false;
            ((ISAInputOutputProperties)mSweepParams.SAInputOutputs).ExternalReferenceFrequency = 10000000;
            ((ISAInputOutputProperties)mSweepParams.SAInputOutputs).RFSignalInput = RFSignalInput.RF;

            mSweepParams.RflOffset = 0.0;
            mSweepParams.ExtAmpGain = 0.0;
            mSweepParams.TriggerType = Agilent.SA.Types.TriggerSource.Immediate;
            mSweepParams.TriggerDelay = 0.0;
            mSweepParams.TriggerLevel = 0.0;
            mSweepParams.TriggerSlope = Slope.Positive;

            // Span, RBW and the other fields must all be set before this call, because the
            // directive computes the minimal requirement from mSweepParams.
            this.Directive.GetMinimalRequirement(this.mSweepParams, this.mMaximumResBW, out minRequiredIFBW, out minRequiredSampleInterval);
            // The IF bandwidth is scaled by the FFTs per span, which gives the requirement for the
            // whole span.
            minRequiredIFBW = minRequiredIFBW * this.Directive.FftPerSpan;
            // The directive hands back a rate, and it is inverted here into an interval. For
            // example, 100e6 becomes 10e-9 s.
            minRequiredSampleInterval = 1 / minRequiredSampleInterval;
        }

        /// <summary>
        /// Divides the span among the cooperated measurements.
        /// </summary>
        protected void GetSpanForCooperation()
        {
            VariableRBWSpectralMeasDescriptorBase primaryMeas = this.PrimaryCooperator as VariableRBWSpectralMeasDescriptorBase;
            if (primaryMeas != null)
            {
                if (this.CanCooperated || primaryMeas.CanCooperated)
                {
                    if (!VariableRBWSpectralMeasEngineBase.OverlappedSpectrumState)
                    {
                        // When slices do not overlap, each measurement covers 1/N of the span.
                        // With N=4 and a 40 MHz span, each covers 10 MHz.
                        this.mSpan = this.mSpan / primaryMeas.mMaxCooperatedCount;
                    }
                    else
                    {
                        // When slices overlap, the span is divided by floor(N/2). With N=5, the
                        // divisor is 2, so each slice covers half the span and neighbouring slices
                        // overlap by half.
                        this.mSpan = this.mSpan / Math.Floor(primaryMeas.mMaxCooperatedCount / 2.0);
                    }
                }
            }
        }

        /// <summary>
        /// This method is called by RunMeasurementAndCalculateResults at the start of the measurement.
        /// </summary>
        protected override void PrepareCooperation()
        {
            Utils.AssertUtil.DebugAssert("I must be Primary Measurement", this.CooperationType == ListSequencerCooperationType.Primary);
            // Traces from a previous run are dropped so that merging starts from empty buffers.
            this.CleareMergedSpectrum();
        }

        /// <summary>
        /// This method is called by RunMeasurementAndCalculateResults after the completion of the measurement.
        /// </summary>
        protected override void CompleteCooperation()
        {
            // The order matters: traces go into the engine first, then the engine calculates, and
            // only after that are the buffers released.
            this.UpdateMergedSpectrum();

            (this.mMeasEngine as VariableRBWSpectralMeasEngineBase).DoCooperatedMeasSpecificCalculations(this);
            this.CleareMergedSpectrum();
        }

        /// <summary>
        /// Current measurement saves the result from other measurement.
        /// This method is called by other measurement to cause the primary measurement.
        /// </summary>
        /// <param name="cooperatedMeas">Cooperating measurement</param>
        public void SaveCooperatedSpectrum(MeasurementDescriptorBase cooperatedMeas)
        {
            Utils.AssertUtil.DebugAssert("I must be Primary Measurement", this.CooperationType == ListSequencerCooperationType.Primary);
            VariableRBWSpectralMeasDescriptorBase cooperatedVarRbwSpectralMeas = cooperatedMeas as VariableRBWSpectralMeasDescriptorBase;
            if (!VariableRBWSpectralMeasEngineBase.OverlappedSpectrumState)
            {
                // Slices without overlap sit end to end. Slice k lands at 3001*k, so slice 2
                // starts at 6002.
                int srcDestIndex = 3001 * cooperatedMeas.CooperatedIndex;

                VariableRBWSpectralMeasEngineBase cooperatedMeasEngine = cooperatedVarRbwSpectralMeas.mMeasEngine as VariableRBWSpectralMeasEngineBase;
                foreach (KeyValuePair<double, IArraySegmentExWrapper<float>> entry in cooperatedMeasEngine.ResultTraces)
                {
                    double frequency = entry.Key;
                    IArraySegmentExWrapper<float> cooperatedPowerBuf = entry.Value;
                    IArraySegmentExWrapper<float> mergedPowerBuf = null;

                    if (!this.mMergedResultTraces.ContainsKey(frequency))
                    {
                        mergedPowerBuf = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                        // The buffer holds every slice at full length. The primary's
                        // mMaxCooperatedCount therefore has to be final before the first save.
                        AllocSegment<float>(mergedPowerBuf, 3001 * mMaxCooperatedCount);
                        // The merged buffer is kept alive until CleareMergedSpectrum releases it.
                        mergedPowerBuf.KeepAlive = true;
                        this.mMergedResultTraces.Add(frequency, mergedPowerBuf);
                    }
                    else
                    {
                        mergedPowerBuf = this.mMergedResultTraces[frequency];
                    }

                    cooperatedPowerBuf.CopyTo<float>(mergedPowerBuf, srcDestIndex);
                }
            }
            else
            {
                VariableRBWSpectralMeasEngineBase cooperatedMeasEngine = cooperatedVarRbwSpectralMeas.mMeasEngine as VariableRBWSpectralMeasEngineBase;
                foreach (KeyValuePair<double, IArraySegmentExWrapper<float>> entry in cooperatedMeasEngine.ResultTraces)
                {
                    double frequency = entry.Key;
                    IArraySegmentExWrapper<float> cooperatedPowerBuf = entry.Value;
                    IArraySegmentExWrapper<float> mergedPowerBuf = null;
                    
                    if (!this.mMergedResultTraces.ContainsKey(frequency))
                    {
                        mergedPowerBuf = new ArraySegmentExWrapper<float>(new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
                        // Overlapping slices advance by 1500 points. With N=4, floor(4/2)*3000+1
                        // gives 6001 points.
                        int factor = (int)((Math.Floor(this.mMaxCooperatedCount / 2.0) * 3000) + 1);
                        AllocSegment<float>(mergedPowerBuf, factor);
                        mergedPowerBuf.KeepAlive = true;
                        this.mMergedResultTraces.Add(frequency, mergedPowerBuf);

                        for (int i = 0; i < factor; i++)
                        {
                            // Each point is seeded with MaxValue so that the minimum-merge below
                            // takes any measured value on the first write.
                            mergedPowerBuf[i] = float.MaxValue;
                        }
                    }
                    else
                    {
                        mergedPowerBuf = this.mMergedResultTraces[frequency];
                    }

                    int iSourceStartIndex = 0;
                    int iSourceStopIndex = 0;
                    int iDestinationStartIndex = 0;

                    if (cooperatedMeas.CooperatedIndex == 0)
                    {   // First measurement: source data [1500, 3000]
                        // Slice 0 contributes only its upper half, source points 1500 to 3000,
                        // placed at destination 0.
                        iSourceStartIndex = 1500;
                        iDestinationStartIndex = 0;
                        iSourceStopIndex = 1501;
                    }
                    else if (cooperatedMeas.CooperatedIndex == this.mMaxCooperatedCount - 1)
                    {   // Last measurement: source data [0, 1500]
                        iSourceStartIndex = 0;
                        // The last slice contributes its lower half, source points 0 to 1500. With
                        // N=4 and index 3, it starts at 1500*2 = 3000.
                        iDestinationStartIndex = (1500 * (cooperatedMeas.CooperatedIndex - 1));
                        iSourceStopIndex = 1501;
                    }
                    else
                    {   // Meas(i) : source data [0, 3000]
                        iSourceStartIndex = 0;
                        iDestinationStartIndex = (1500 * (cooperatedMeas.CooperatedIndex - 1));
                        // Middle slices copy all 3001 points starting at 1500*(index-1). For index
                        // 1 that covers destination 0 to 3000, which overlaps slice 0.
                        iSourceStopIndex = 3001;
                    }

                    for (int index = 0; index < iSourceStopIndex; index++)
                    {
                        // Where slices overlap, the smaller power wins, so the merge result does
                        // not depend on the order of arrival.
                        if (mergedPowerBuf[iDestinationStartIndex + index] > cooperatedPowerBuf[iSourceStartIndex + index])
                        {
                            mergedPowerBuf[iDestinationStartIndex + index] = cooperatedPowerBuf[iSourceStartIndex + index];
                        }
                    }
                }
            }
        }

        #region Public methods

        /// <summary>
        /// Internal XobtFftDirective property.
        /// </summary>
        internal XobtFftDirective Directive
        {
            get
            { 
                // This is a direct cast, so it throws InvalidCastException if the engine is of a
                // different type.
                VariableRBWSpectralMeasEngineBase engine = (VariableRBWSpectralMeasEngineBase)this.mMeasEngine;
                return engine.EngineFftDirective;
            }
        }

        /// <summary>
        /// Internal Sweep Params property.
        /// </summary>
        internal SweepParms SweepParams
        {
            get
            { 
                return this.mSweepParams;
            }
        }
        #endregion
    }
}
