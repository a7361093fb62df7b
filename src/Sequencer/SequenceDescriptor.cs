/*
 * Holds the ordered acquisition descriptors of one list sequence, turns them into the
 * Physics-level ListSequenceAcquisitionInfo array, and gathers their results into sequence-wide
 * integrity and pass/fail values. A run goes OnReady (clears results and arms the completion
 * counter), OnSetup, then PopulateAquisitionInfo, after which the acquisitions raise Completed or
 * Aborted events that AddAcquisition subscribed this class to. The completion that empties the
 * counter, or any completion after an abort, calls PostProcess, which ORs each acquisition's
 * integrity into the sequence and folds their pass/fail values. mSyncObj guards the counter and
 * the abort call made from those handlers. Reset, also reached by enabling or disabling the
 * descriptor, aborts, detaches, disposes and clears every acquisition.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Agilent.Physics;
using Agilent.SA.Types;
using TriggerSource = Agilent.Physics.TriggerSource;

namespace Agilent.SA.MAC.Sequencer
{

    [Serializable]
    public class SequenceDescriptor : MacEngineBase, ILseqDescriptor
    {
        #region Constructors

        public SequenceDescriptor(IArrayManagerObserver parentArrayMgrObserver, IVariables macVariables)
        {
            // Kept as the concrete Variables type because SeqAnalyzerOpMode indexes it by name; an
            // argument of any other type leaves the field null.
            m_Variables = macVariables as Variables;

            mSequenceIntegrity = IntegrityResult.INTEGRITY_OK;
            mSetupIntegrity = IntegrityResult.INTEGRITY_OK;
            // -1 marks "no pass/fail result yet"; UpdateSequencePassFail only ever replaces it
            // with 0 or 1.
            mSequencePassFail = -1;
            mSyncObj = new object();
            mAcquisitions = new List<AcquisitionDescriptor>();
            // Each instance gets a fresh Guid here; Dispose later sets it back to Guid.Empty.
            mUniqueIdentifier = Guid.NewGuid();
            AddParentArrayManagerObserver(parentArrayMgrObserver);
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Called by Measurement Object when releasing resources
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            // A second call returns at once, so acquisitions are not disposed twice and
            // base.Dispose runs only once.
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Only on explicit disposal are the acquisitions touched: each one's handlers are
                // detached before it is disposed, so it cannot call back into this sequence during
                // or after its own disposal; null entries are skipped.
                if ( mAcquisitions != null )
                {
                    foreach (AcquisitionDescriptor acq in mAcquisitions)
                    {
                        if (acq != null)
                        {
                            acq.Completed -= OnAcquisitionCompleted;
                            acq.Aborted -= OnAcquisitionAborted;
                            acq.Dispose();
                        }
                    }
                    mAcquisitions.Clear();
                }
            }
            // These fields are cleared even on the finalizer path (disposing false), where the
            // acquisitions themselves are left alone.
            mSyncObj = null;
            mAcquisitions = null;
            mUniqueIdentifier = Guid.Empty;

            base.Dispose(disposing);
            // The flag is set only after base.Dispose has returned.
            m_disposed = true;
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Reflects the base class's abort flag, which OnReady clears at the start of each run.
        /// </summary>
        public bool   HasAborted
        {
            get { return m_Aborted; }
        }

        public IArrayManagerObserverImpl LseqArrayManagerObserver
        {
            get
            {
                return ArrayManagerObserver;
            }
        }

        /// <summary>
        /// Gets the 'Unique Identifer' associated with this sequence.
        /// </summary>
        public Guid UniqueIdentifier
        {
            get
            {
                return mUniqueIdentifier;
            }
        }

        /// <summary>
        /// Gets the number of acquisitions contained in this sequence.
        /// </summary>
        public int NumberOfAcquisitions
        {
            get
            {
                return mAcquisitions.Count;
            }
        }

        /// <summary>
        /// Gets/Sets the state of the sequence integrity
        /// </summary>
        public IntegrityResult SequenceIntegrity
        {
            get { return mSequenceIntegrity; }
            set { mSequenceIntegrity = value; }
        }

        /// <summary>
        /// Gets/Sets the state of the setup integrity
        /// </summary>
        public IntegrityResult SetupIntegrity
        {
            get { return mSetupIntegrity;  }
            set { mSetupIntegrity = value; }
        }

        public override bool Enabled
        {
            get
            {
                return (base.Enabled);
            }
            set
            {
                // Enabling and disabling both end in Reset, through PrepareResources and
                // ReleaseResources, so either change aborts the sequence and disposes and empties
                // its acquisition list; acquisitions must be added again afterwards.
                base.Enabled = value;

                if (value == true)
                {
                    PrepareResources();
                }
                else
                {
                    ReleaseResources();
                }
            }
        }


        /// <summary>
        /// Gets the sequence row result. DBL_MAX = pass, -1 = notSet
        /// </summary>
        public double SequencePassFail
        {
            get
            {
                // Stays -1 until PostProcess folds in an acquisition result of 0 or 1, then holds
                // 0 or 1 as UpdateSequencePassFail decides.
                return mSequencePassFail;
            }
        }

        /// <summary>
        /// Gets the 'Sequence Analyzer Operation Mode' (SLO or IQ)
        /// </summary>
        public ListSequencerOperationMode SeqAnalyzerOpMode
        {
            get
            {
                // Read anew on every access from the "List Seq Operation Mode" variable and cast
                // to the enum, so OnSetup re-evaluates it for each acquisition.
                return (ListSequencerOperationMode)m_Variables["List Seq Operation Mode"].Value;
            }
        }

        /// <summary>
        /// Gets an acquisition descriptor object given its index.
        /// </summary>
        /// <param name="index">Index of the acquisition to be retrieved.</param>
        /// <returns>Acquisition descriptor if successfull, otherwise null.</returns>
        public AcquisitionDescriptor Acquisition(int index)
        {
            AcquisitionDescriptor acq = null;
            // Indexes outside 0..count-1 return null instead of throwing; e.g. with 3
            // acquisitions, index 3 or -1 gives null.
            if ((index < NumberOfAcquisitions) && (index >= 0))
            {
                acq = mAcquisitions[index];
            }
            return acq;
        }

        /// <summary>
        /// Gets an acquisition descriptor object given the 'Identifier' of acquisition.
        /// </summary>
        /// <param name="identifier">Unique identifer use to locate an acquisition object.</param>
        /// <returns>Acquisition descriptor if successfull, otherwise null.</returns>
        public AcquisitionDescriptor Acquisition(Guid identifier)
        {
            AcquisitionDescriptor acq = null;
            // Linear search by Guid; the first match wins and no match returns null.
            foreach (AcquisitionDescriptor item in mAcquisitions)
            {
                if (identifier.Equals(item.UniqueIdentifier))
                {
                    acq = item;
                    break;
                }
            }
            return acq;
        }

      /// <summary>
      /// added to support getting descriptor for measurement in spectrum acquisition. Returns
      /// null on error.
      /// </summary>
      /// <param name="acquisitionNumber"></param>
      /// <param name="analysisStepNumber"></param>
      /// <param name="measurementType"></param>
      /// <returns></returns>
      public MeasurementDescriptorBase GetMeasurement(int acquisitionNumber, int analysisStepNumber, ListSequencerMeasBitMap measurementType)
        {
            MeasurementDescriptorBase meas = null;
            // Any exception thrown during the lookup is swallowed below, so callers get null both
            // for "not found" and for a failure.
            try
            {

                // find acquisition with this number
                AcquisitionDescriptor acq = null;
                // Matches on AcquisitionNumber, not on list position; the first acquisition
                // carrying that number is used.
                foreach (AcquisitionDescriptor item in mAcquisitions)
                {
                    if (item.AcquisitionNumber == acquisitionNumber)
                    {
                        acq = item;
                        break;
                    }
                }

                // find anal step
                AnalysisStepDescriptor anal = null;
                if (acq != null)
                {
                    // Searches only the logical analysis steps of the acquisition found above, by
                    // AnalysisStepNumber; if no acquisition matched, anal stays null and null is
                    // returned.
                    for (int analIdx = 0; analIdx < acq.NumberOfLogicalAnalysisSteps; analIdx++)
                    {
                        AnalysisStepDescriptor candidate = acq.LogicalAnalysisStep(analIdx);
                        if (candidate.AnalysisStepNumber == analysisStepNumber)
                        {
                            anal = candidate;
                            break;
                        }
                    }
                }

                // get meas
                if (anal != null)
                {
                    // The lookup by measurement type is left to the analysis step; its result,
                    // possibly null, is returned as is.
                    meas = anal.GetMeasurement(measurementType);
                }
            }
            catch (Exception)
            {
                // not sure what to do with this, we just return null
            }
            return meas;
        }

        /// <summary>
        /// overload that validates that could be the case user promised to put the proper radio standard in
        /// the subblock
        /// </summary>
        /// <param name="acquisitionNumber"></param>
        /// <param name="analysisStepNumber"></param>
        /// <param name="measurementType"></param>
        /// <param name="radioStandard"></param>
        /// <returns></returns>
        public MeasurementDescriptorBase GetMeasurementAndVerifyRadioStandard(int acquisitionNumber, 
            int analysisStepNumber, ListSequencerMeasBitMap measurementType, 
            ListSequencerRadioStandard radioStandard)
        {
            MeasurementDescriptorBase result = null;
            // Reuses the plain lookup, then keeps the measurement only if the radio standard of
            // the acquisition owning its analysis step equals radioStandard; a miss or a mismatch
            // both yield null.
            MeasurementDescriptorBase meas = GetMeasurement(acquisitionNumber, analysisStepNumber, measurementType);
            if (meas != null)
            {
                var anal = meas.AnalysisStep as AnalysisStepDescriptor;
                if (radioStandard == anal.CurrentAcquisition.RadioStandard)
                {
                    result = meas;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds an acquisition descriptor to the sequene descriptor.
        /// </summary>
        /// <param name="ad">The acquisition descriptor to be added.</param>
        public void AddAcquisition(AcquisitionDescriptor ad)
        {
            // The descriptor joins the list first, then its physical power-accumulation
            // measurements and analysis-step order are refreshed, which PopulateAquisitionInfo
            // later reads through PhysicalPowerAccMeas.
            mAcquisitions.Add(ad);
            ad.UpdatePhysicalPowerAccMeasurement();
            ad.ResortPhysicalAnalysisStep();
            // Subscribing here is what feeds the completion counter and abort handling; an
            // acquisition added after OnReady is not counted among the completions awaited.
            ad.Completed += OnAcquisitionCompleted;
            ad.Aborted += OnAcquisitionAborted;
        }

        /// <summary>
        /// Initialize any cooperating objects associatd with each acquisition.
        /// </summary>
        public void ConstructCooperation()
        {
            // Forwards to each acquisition in list order; nothing is set at sequence level.
            foreach (AcquisitionDescriptor acqu in mAcquisitions)
            {
                acqu.ConstructCooperation();
            }
        }

        /// <summary>
        /// Prepares the sequence and its acquisitions for a new run.
        /// </summary>
        public void OnReady()
        {
            // Previous run results are cleared before the acquisitions are readied.
            mSequenceIntegrity = IntegrityResult.INTEGRITY_OK;
            mSequencePassFail = -1;
            foreach (AcquisitionDescriptor acq in mAcquisitions)
            {
                acq.OnReady();
            }
            // The counter is armed with the current list size, so OnReady must come after the last
            // AddAcquisition and before the run starts.
            mNumberOfAcquisitionCompletionsRemaining = mAcquisitions.Count;
            // Clears the abort flag that both event handlers test.
            m_Aborted = false;
        }

        /// <summary>
        /// Sets up each acquisition of the sequence.
        /// </summary>
        public void OnSetup()
        {
            // In IQ mode each acquisition gets SlowIQSetup right after its own OnSetup, before the
            // next acquisition is set up.
            foreach (AcquisitionDescriptor acq in mAcquisitions)
            {
                acq.OnSetup();
                if (SeqAnalyzerOpMode == ListSequencerOperationMode.IQ)
                {
                    acq.SlowIQSetup();
                }
            }
            // Setup integrity is reset to OK only after every acquisition is set up; PostProcess
            // later ORs it into the sequence integrity.
            mSetupIntegrity = IntegrityResult.INTEGRITY_OK;
        }

        public override string ToString()
        {
            string description = null;
            // Invariant culture keeps the header identical on any locale; each acquisition then
            // appends its own text under the ACQUISITION LIST heading.
            description = string.Format(CultureInfo.InvariantCulture,
                                 "Sequence contains {0} acquisitions.\r\n    (Identifer: {1})\r\n",
                                 NumberOfAcquisitions, mUniqueIdentifier);
            if (mAcquisitions != null)
            {
                description += "\r\nACQUISITION LIST\r\n";
                foreach (AcquisitionDescriptor acq in mAcquisitions)
                {
                    description += acq.ToString();
                }
            }
            return description;
        }

        /// <summary>
        /// Geth maximum IFBw.
        /// </summary>
        public double MaxIFBW
        {
            // Written only by PopulateAquisitionInfo: the largest IFBW sent to any acquisition, or
            // its power channel IFBW; negative infinity if that call saw no acquisitions.
            get { return mMaxIFBW;  }
        }

        /// <summary>
        /// Converts the .NET definition of a filter shape to the Physics equivalent.
        /// </summary>
        /// <param name="FilterType">.NET filter shape</param>
        /// <returns>Physics filter shape</returns>
        private ChannelFilterShapeEnum ConvertToPhysicsFilterShape(ListSequencerBandwidthFilterType FilterType)
        {
            ChannelFilterShapeEnum cncFilterShap;

            // Unknown filter types fall back to flat top, the same shape as Rectangular.
            switch (FilterType)
            {
                case ListSequencerBandwidthFilterType.Rectangular:
                    cncFilterShap = ChannelFilterShapeEnum.ChannelFilterShapeFlatTop;
                    break;
                case ListSequencerBandwidthFilterType.Gaussian:
                    cncFilterShap = ChannelFilterShapeEnum.ChannelFilterShapeOrder5;
                    break;
                case ListSequencerBandwidthFilterType.Blackman:
                    cncFilterShap = ChannelFilterShapeEnum.ChannelFilterShapeOrder3;
                    break;
                case ListSequencerBandwidthFilterType.FFT:
                    cncFilterShap = ChannelFilterShapeEnum.ChannelFilterShapeMethod2;
                    break;
                default:
                    cncFilterShap = ChannelFilterShapeEnum.ChannelFilterShapeFlatTop;
                    break;
            }
            return cncFilterShap;
        }

        private ExternalSignalInput ConvertToPhysicsExternalSignalInput(MultiportAdapterInputPort MPAdapterinputPort)
        {
            ExternalSignalInput physExtSigInput;

            // Port0 maps to automatic input selection and PortN to InputN; any other value falls
            // back to Input1.
            switch (MPAdapterinputPort)
            {
                case MultiportAdapterInputPort.Port0:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputAutomatic;
                    break;
                case MultiportAdapterInputPort.Port1:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput1;
                    break;
                case MultiportAdapterInputPort.Port2:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput2;
                    break;
                case MultiportAdapterInputPort.Port3:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput3;
                    break;
                case MultiportAdapterInputPort.Port4:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput4;
                    break;
                case MultiportAdapterInputPort.Port5:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput5;
                    break;
                case MultiportAdapterInputPort.Port6:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput6;
                    break;
                case MultiportAdapterInputPort.Port7:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput7;
                    break;
                case MultiportAdapterInputPort.Port8:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput8;
                    break;
                default:
                    physExtSigInput = ExternalSignalInput.ExternalSignalInputInput1;
                    break;
            }
            return physExtSigInput;
        }

        /// <summary>
        /// Populate the acquisition info array of structures.
        /// </summary>
        /// <param name="acqInfoArray"></param>
        /// <param name="rfburstSlope"></param>
        /// <param name="videoSlope"></param>
        /// <param name="ext1Slope"></param>
        /// <param name="ext1Level"></param>
        /// <param name="ext2Slope"></param>
        /// <param name="ext2Level"></param>
        /// <param name="ext3Slope"></param>
        /// <param name="ext3Level"></param>
        /// <param name="ext4Slope"></param>
        /// <param name="ext4Level"></param>
        /// <param name="trig1Polarity"></param>
        /// <param name="trig1OutType"></param>
        /// <param name="trig2Polarity"></param>
        /// <param name="trig2OutType"></param>
        /// <param name="trig3Polarity"></param>
        /// <param name="trig3OutType"></param>
        /// <param name="trig4Polarity"></param>
        /// <param name="trig4OutType"></param>
        /// <param name="triggerTimeOut"></param>
        /// <param name="triggerTimeOutState"></param>
        /// <param name="trigHoldoffState"></param>
        /// <param name="trigHoldoffType"></param>
        /// <param name="trigHoldoffTime"></param>
        /// <param name="mpAdapterInputMode"></param>
        /// <param name="mpAdapterGlobalInputPort"></param>
        /// <param name="sequencerInputMode"></param>
        /// <param name="globalInputPort"></param>
        public virtual void PopulateAquisitionInfo(ListSequenceAcquisitionInfo[] acqInfoArray,
                                                   Slope rfburstSlope, Slope videoSlope,
                                                   Slope ext1Slope, double ext1Level,
                                                   Slope ext2Slope, double ext2Level,
                                                   Slope ext3Slope, double ext3Level,
                                                   Slope ext4Slope, double ext4Level,
                                                   Slope trig1Polarity, ListSequencerTriggerOutputType trig1OutType,
                                                   Slope trig2Polarity, ListSequencerTriggerOutputType trig2OutType,
                                                   Slope trig3Polarity, ListSequencerTriggerOutputType trig3OutType,
                                                   Slope trig4Polarity, ListSequencerTriggerOutputType trig4OutType,
                                                   double triggerTimeOut, bool triggerTimeOutState,
                                                   bool trigHoldoffState,
                                                   ListSequencerTrigHoldoffType trigHoldoffType, double trigHoldoffTime,
                                                   ListSequencerParmMode mpAdapterInputMode,
                                                   MultiportAdapterInputPort mpAdapterGlobalInputPort,
                                                   ListSequencerParmMode sequencerInputMode,
                                                   RfInputPort globalInputPort,
                                                   System.Collections.Hashtable platformDatabase = null)
        {
            // A null array returns at once, leaving acquisitions and MaxIFBW unchanged; otherwise
            // the array needs at least NumberOfAcquisitions slots, since slot ls is written for
            // each acquisition index.
            if (acqInfoArray == null)
            {
                return;
            }

            // The optimized-bandwidth RF burst source is used only when the platform database
            // holds this key and its value casts to true.
            bool useOptimizedRfBurst = false;
            if(platformDatabase != null && platformDatabase.Contains("RfBurstTriggerBandwidthAvail"))
                useOptimizedRfBurst = (bool)platformDatabase["RfBurstTriggerBandwidthAvail"];
            
            // Each input slope and output polarity is converted once, before the loop, since they
            // are global parameters shared by all acquisitions; any value other than
            // Slope.Positive maps to negative.
            TriggerSlope rfburstSlp = rfburstSlope == Slope.Positive ? TriggerSlope.TriggerSlopePositive : TriggerSlope.TriggerSlopeNegative;
            TriggerSlope videoSlp = videoSlope == Slope.Positive ? TriggerSlope.TriggerSlopePositive : TriggerSlope.TriggerSlopeNegative;
            TriggerSlope ext1Slp = ext1Slope == Slope.Positive ? TriggerSlope.TriggerSlopePositive : TriggerSlope.TriggerSlopeNegative;
            TriggerSlope ext2Slp = ext2Slope == Slope.Positive ? TriggerSlope.TriggerSlopePositive : TriggerSlope.TriggerSlopeNegative;
            TriggerSlope ext3Slp = ext3Slope == Slope.Positive ? TriggerSlope.TriggerSlopePositive : TriggerSlope.TriggerSlopeNegative;
            TriggerSlope ext4Slp = ext4Slope == Slope.Positive ? TriggerSlope.TriggerSlopePositive : TriggerSlope.TriggerSlopeNegative;
            TriggerOutPolarity trig1Polar = trig1Polarity == Slope.Positive ? TriggerOutPolarity.TriggerOutPolarityPositive : TriggerOutPolarity.TriggerOutPolarityNegative;
            TriggerOutPolarity trig2Polar = trig2Polarity == Slope.Positive ? TriggerOutPolarity.TriggerOutPolarityPositive : TriggerOutPolarity.TriggerOutPolarityNegative;
            TriggerOutPolarity trig3Polar = trig3Polarity == Slope.Positive ? TriggerOutPolarity.TriggerOutPolarityPositive : TriggerOutPolarity.TriggerOutPolarityNegative;
            TriggerOutPolarity trig4Polar = trig4Polarity == Slope.Positive ? TriggerOutPolarity.TriggerOutPolarityPositive : TriggerOutPolarity.TriggerOutPolarityNegative;

            // Starts at negative infinity so the first IFBW seen becomes the maximum.
            mMaxIFBW = Double.NegativeInfinity;

            // Each acquisition gets a fresh info object in the slot with its own index; the actual
            // IFBW and sample interval chosen are also written back onto the acquisition.
            for (int ls = 0; ls < NumberOfAcquisitions; ls++)
            {
                AcquisitionDescriptor acq = Acquisition(ls);
                ListSequenceAcquisitionInfo acqInfo = new ListSequenceAcquisitionInfo();
                acqInfoArray[ls] = acqInfo;
                acqInfo.AcquisitionId = acq.UniqueIdentifier;
                acqInfo.CenterFrequency = acq.Frequency;
                acqInfo.AcquisitionTime = acq.ActualDesiredAcquisitionDuration;
                acqInfo.AcquisitionRecovery = acq.TransitionTime;
                // The required IFBW is clamped to the largest allowed at the center frequency;
                // e.g. a 40 MHz requirement against a 25 MHz limit sends 25 MHz, which also
                // becomes acq.ActualIFBw.
                acqInfo.IFBW = Math.Min(acq.IFBWRequired, SampleRateConstants.GetMaxIFBW(acq.Frequency));
                acqInfo.SampleTime = acq.SampleIntervalRequired;
                acq.ActualIFBw = acqInfo.IFBW;
                acq.ActualSampleInterval = acqInfo.SampleTime;
                if (acqInfo.IFBW > mMaxIFBW)
                {
                    mMaxIFBW = acqInfo.IFBW;
                }
                // The combined video and distributed power capture is chosen only when the
                // acquisition has a basic power measurement and nothing on the main channel.
                if (acq.HasNoMeasOnMainCh && acq.HasBasicPowerMeas)
                    acqInfo.CaptureType = CaptureType.CaptureVideoAndDistributedUltraPower;
                else
                    acqInfo.CaptureType = CaptureType.CaptureVideo;
                // Default shape; replaced by a user filter further down when the acquisition has a
                // basic PAvT measurement.
                acqInfo.ChannelFilterShape = ChannelFilterShapeEnum.ChannelFilterShapeFlatTop;

                // The sign of InputGain picks the path: zero bypasses the attenuator; a negative
                // gain becomes electronic attenuation of its magnitude, e.g. -10 gives
                // ElecAttenuation 10 with bypass off; a gain equal to the low or high preamp
                // constant selects that preamp; any other positive gain falls back to normal
                // preamp with bypass.
                if (acq.InputGain == 0)
                {
                    acqInfo.ElecAttenuation = 0.0;
                    acqInfo.ElecAttBypass = true;
                    acqInfo.PreAmpMode = PreAmpMode.PreAmpModeNormal;
                }
                else if (acq.InputGain < 0)
                {
                    acqInfo.ElecAttenuation = -acq.InputGain;
                    acqInfo.ElecAttBypass = false;
                    acqInfo.PreAmpMode = PreAmpMode.PreAmpModeNormal;
                }
                else if (acq.InputGain == PathGainLossParams.PreAmpGainLow)
                {
                    acqInfo.ElecAttenuation = 0.0;
                    acqInfo.ElecAttBypass = true;
                    acqInfo.PreAmpMode = PreAmpMode.PreAmpModeLowGain;
                }
                else if (acq.InputGain == PathGainLossParams.PreAmpGainHigh)
                {
                    acqInfo.ElecAttenuation = 0.0;
                    acqInfo.ElecAttBypass = true;
                    acqInfo.PreAmpMode = PreAmpMode.PreAmpModeHighGain;
                }
                else
                {
                    acqInfo.ElecAttenuation = 0.0;
                    acqInfo.ElecAttBypass = true;
                    acqInfo.PreAmpMode = PreAmpMode.PreAmpModeNormal;
                }

                // The external receiver preamp follows the acquisition's multiport adapter preamp
                // setting.
                acqInfo.ExternalRxPreampOn = acq.MPAdapterPreamp;

                // Each trigger source brings its own level and slope: RF burst, video and
                // fixed-bandwidth RF burst use the acquisition's level minus its amplitude
                // correction (e.g. level -20 with correction 3 sends -23), the external inputs use
                // the global per-port level and slope passed in, and immediate or unknown sources
                // send level 0 with positive slope.
                switch (acq.TriggerSource)
                {
                    case ListSequencerTriggerInput.RFBurst:
                        if (useOptimizedRfBurst)
                        {
                            acqInfo.TriggerSource = TriggerSource.TriggerSourceRFBurstAtOptBW;
                        }
                        else
                        {
                            acqInfo.TriggerSource = TriggerSource.TriggerSourceRFBurst;
                        }
                        acqInfo.TriggerLevel = acq.TriggerLevel - acq.AmpCorrection;
                        acqInfo.TriggerSlope = rfburstSlp;
                        break;
                    case ListSequencerTriggerInput.External2:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceExternal2;
                        acqInfo.TriggerLevel = ext2Level;
                        acqInfo.TriggerSlope = ext2Slp;
                        break;
                    case ListSequencerTriggerInput.External:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceExternal1;
                        acqInfo.TriggerLevel = ext1Level;
                        acqInfo.TriggerSlope = ext1Slp;
                        break;
                    case ListSequencerTriggerInput.External3:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceExternal3;
                        acqInfo.TriggerLevel = ext3Level;
                        acqInfo.TriggerSlope = ext3Slp;
                        break;
                    case ListSequencerTriggerInput.External4:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceExternal4;
                        acqInfo.TriggerLevel = ext4Level;
                        acqInfo.TriggerSlope = ext4Slp;
                        break;
                    case ListSequencerTriggerInput.Immediate:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceImmediate;
                        acqInfo.TriggerLevel = 0.0;
                        acqInfo.TriggerSlope = TriggerSlope.TriggerSlopePositive;
                        break;
                    case ListSequencerTriggerInput.Video:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceVideo;
                        acqInfo.TriggerLevel = acq.TriggerLevel - acq.AmpCorrection;
                        acqInfo.TriggerSlope = videoSlp;
                        break;
                    case ListSequencerTriggerInput.RFBurstAtFixedBW:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceRFBurstAtFixedBW;
                        acqInfo.TriggerLevel = acq.TriggerLevel - acq.AmpCorrection;
                        acqInfo.TriggerSlope = videoSlp;
                        break;
                    default:
                        acqInfo.TriggerSource = TriggerSource.TriggerSourceNone;
                        acqInfo.TriggerLevel = 0.0;
                        acqInfo.TriggerSlope = TriggerSlope.TriggerSlopePositive;
                        break;
                }
                // A disabled timeout is sent as 0.
                if (triggerTimeOutState)
                {
                    acqInfo.TriggerTimeout = triggerTimeOut;
                }
                else
                {
                    acqInfo.TriggerTimeout = 0;
                }

                acqInfo.TriggerDelay = acq.TriggerDelay;
                acqInfo.TriggerHoldoff = acq.TriggerHoldoff;

                // Holdoff off clears both glitch masks; when on, glitch rejection puts the holdoff
                // time in the low mask and the MVSA power-sweep type puts it in the high mask,
                // while any other holdoff type leaves both masks as the new info object holds
                // them.
                if (trigHoldoffState == false)
                {
                    acqInfo.TriggerGlitchMaskHigh = 0.0;
                    acqInfo.TriggerGlitchMaskLow = 0.0;
                }
                else
                {
                    if (trigHoldoffType == ListSequencerTrigHoldoffType.GlitchRejection)
                    {
                        acqInfo.TriggerGlitchMaskHigh = 0.0;
                        acqInfo.TriggerGlitchMaskLow = trigHoldoffTime;
                    }
                    else if (trigHoldoffType == ListSequencerTrigHoldoffType.UseWithMVSAPwrSweep)
                    {
                        acqInfo.TriggerGlitchMaskHigh = trigHoldoffTime;
                        acqInfo.TriggerGlitchMaskLow = 0.0;
                    }
                }

                // All four trigger outputs map the same way: periodic pulse becomes a timer
                // output, while condition-true and any unknown type become a condition output.
                switch (trig1OutType)
                {
                    case ListSequencerTriggerOutputType.ConditionTrue:
                        acqInfo.Trigger1Output = TriggerOutType.TriggerOutCondition;
                        break;
                    case ListSequencerTriggerOutputType.PeriodicPulse:
                        acqInfo.Trigger1Output = TriggerOutType.TriggerOutTimer;
                        break;
                    default:
                        acqInfo.Trigger1Output = TriggerOutType.TriggerOutCondition;
                        break;
                }
                acqInfo.Trigger1OutputPolarity = trig1Polar;

                switch (trig2OutType)
                {
                    case ListSequencerTriggerOutputType.ConditionTrue:
                        acqInfo.Trigger2Output = TriggerOutType.TriggerOutCondition;
                        break;
                    case ListSequencerTriggerOutputType.PeriodicPulse:
                        acqInfo.Trigger2Output = TriggerOutType.TriggerOutTimer;
                        break;
                    default:
                        acqInfo.Trigger2Output = TriggerOutType.TriggerOutCondition;
                        break;
                }
                acqInfo.Trigger2OutputPolarity = trig2Polar;

                switch (trig3OutType)
                {
                    case ListSequencerTriggerOutputType.ConditionTrue:
                        acqInfo.Trigger3Output = TriggerOutType.TriggerOutCondition;
                        break;
                    case ListSequencerTriggerOutputType.PeriodicPulse:
                        acqInfo.Trigger3Output = TriggerOutType.TriggerOutTimer;
                        break;
                    default:
                        acqInfo.Trigger3Output = TriggerOutType.TriggerOutCondition;
                        break;
                }
                acqInfo.Trigger3OutputPolarity = trig3Polar;

                switch (trig4OutType)
                {
                    case ListSequencerTriggerOutputType.ConditionTrue:
                        acqInfo.Trigger4Output = TriggerOutType.TriggerOutCondition;
                        break;
                    case ListSequencerTriggerOutputType.PeriodicPulse:
                        acqInfo.Trigger4Output = TriggerOutType.TriggerOutTimer;
                        break;
                    default:
                        acqInfo.Trigger4Output = TriggerOutType.TriggerOutCondition;
                        break;
                }
                acqInfo.Trigger4OutputPolarity = trig4Polar;
                
                // Only an Internal output trigger sets InternalTriggerOutput; None, External1 and
                // unknown values clear it.
                switch (acq.OutputTrigger)
                {
                    case ListSequencerTriggerOutput.None:
                    case ListSequencerTriggerOutput.External1:
                        acqInfo.InternalTriggerOutput = false;
                        break;
                    case ListSequencerTriggerOutput.Internal:
                        acqInfo.InternalTriggerOutput = true;
                        break;
                    default:
                        acqInfo.InternalTriggerOutput = false;
                        break;
                }
                // Global mode applies the single passed-in multiport adapter port to every
                // acquisition, otherwise each acquisition's own port is used; the RF signal input
                // just below follows the same rule.
                if (mpAdapterInputMode == ListSequencerParmMode.Global)
                    acqInfo.ExternalRxInSwitch = ConvertToPhysicsExternalSignalInput(mpAdapterGlobalInputPort);
                else
                    acqInfo.ExternalRxInSwitch = ConvertToPhysicsExternalSignalInput(acq.MPAdapterInputPort);

                if (sequencerInputMode == ListSequencerParmMode.Global)
                    acqInfo.SignalInput = MacEnumConverter.ToPhysicsEnum(RFSignalInput.RFInput, globalInputPort);
                else
                    acqInfo.SignalInput = MacEnumConverter.ToPhysicsEnum(RFSignalInput.RFInput, acq.AcqSignalInputPort);

                // Power accumulations are sent only for acquisitions with a basic power
                // measurement, and their power channel IFBW also counts toward MaxIFBW.
                if (acq.HasBasicPowerMeas)
                {
                    if (acq.PwrChIFBWRequired > mMaxIFBW)
                    {
                        mMaxIFBW = acq.PwrChIFBWRequired;
                    }
                    acqInfo.NumPowerAccumulations = acq.NumberOfPowerAccumulations;
                    acqInfo.PowerAccumulationInfo = new PowerAccumulationInfo[acq.NumberOfPowerAccumulations];

                    // PowerAccGap is written back onto each measurement as the idle time before
                    // the next one: next offset minus this offset minus this interval, e.g.
                    // offsets 0 and 1 ms with a 0.5 ms interval give 0.5 ms. The last one runs to
                    // the end of the whole averaged capture, (duration + transition) × average
                    // count − offset − interval, e.g. (2 + 0.1) × 1 − 1 − 0.5 = 0.6 ms;
                    // overlapping windows yield a negative gap.
                    for (int pwrAcc = 0; pwrAcc < acq.NumberOfPowerAccumulations; pwrAcc++)
                    {
                        var powerAccumAnalStep = acq.PhysicalPowerAccMeas(pwrAcc).AnalysisStep as AnalysisStepDescriptor;

                        if (pwrAcc < acq.NumberOfPowerAccumulations - 1)
                        {
                            var nextPowerAccumAnalStep = acq.PhysicalPowerAccMeas(pwrAcc + 1).AnalysisStep as AnalysisStepDescriptor;
                            acq.PhysicalPowerAccMeas(pwrAcc).PowerAccGap = nextPowerAccumAnalStep.MeasurementOffset
                                                                           - powerAccumAnalStep.MeasurementOffset
                                                                           - powerAccumAnalStep.MeasurementInterval;
                        }
                        else
                        {
                            acq.PhysicalPowerAccMeas(pwrAcc).PowerAccGap = (acq.AcquisitionDuration + acq.TransitionTime) * acq.AverageCount
                                                                           - powerAccumAnalStep.MeasurementOffset
                                                                           - powerAccumAnalStep.MeasurementInterval;
                        }
                        acqInfo.PowerAccumulationInfo[pwrAcc] = new PowerAccumulationInfo();
                        acqInfo.PowerAccumulationInfo[pwrAcc].PowerAccDelay = powerAccumAnalStep.MeasurementOffset;
                        acqInfo.PowerAccumulationInfo[pwrAcc].PowerAccTime = powerAccumAnalStep.MeasurementInterval;
                        acqInfo.PowerAccumulationInfo[pwrAcc].IFBW = acq.PwrChIFBWRequired;
                        acqInfo.PowerAccumulationInfo[pwrAcc].SampleTime = acq.PwrChSampleIntervalRequired;
                        acqInfo.PowerAccumulationInfo[pwrAcc].ChannelFilterShape = ConvertToPhysicsFilterShape(acq.PwrChFilterType);
                        // The filter bandwidth is given relative to the power channel IFBW and
                        // scaled by 0.8; e.g. a 5 MHz filter on a 10 MHz IFBW gives 0.8 × 0.5 =
                        // 0.4.
                        acqInfo.PowerAccumulationInfo[pwrAcc].ChannelFilterBandwidth = 0.8 * acq.PwrChFilterBW / acq.PwrChIFBWRequired;
                        acqInfo.PowerAccumulationInfo[pwrAcc].ChannelFilterAlpha = acq.PwrChFilterAlpha;
                    }
                }
                else
                {
                    acqInfo.NumPowerAccumulations = 0;
                }
                // A basic PAvT measurement switches the main channel to the acquisition's user
                // filter taps, replacing the flat top set earlier.
                if (acq.HasBasicPAvTMeas)
                {
                    acqInfo.ChannelFilterShape = ChannelFilterShapeEnum.ChannelFilterShapeUser;
                    acqInfo.ChannelFilterTapCount = acq.ChFilterTapCount;
                    acqInfo.ChannelFilterTaps = acq.ChFilterTaps;
                }

                // WLAN phase-noise optimization needs a WLAN EVM measurement and a
                // PhaseNoiseOptimizationEnable entry that casts to true; every other case
                // optimizes for speed.
                if (acq.HasWlanEvmMeas && platformDatabase != null && platformDatabase.Contains("PhaseNoiseOptimizationEnable"))
                {
                    if ((bool) platformDatabase["PhaseNoiseOptimizationEnable"])
                    {
                        acqInfo.SignalPathOptimization = SignalPathOptimizationMode.OptimizeForWLANPhaseNoise;
                    }
                    else
                    {
                        acqInfo.SignalPathOptimization = SignalPathOptimizationMode.OptimizeForSpeed;
                    }
                }
                else
                {
                    acqInfo.SignalPathOptimization = SignalPathOptimizationMode.OptimizeForSpeed;
                }
            }
        }

        protected override void AbortTask()
        {
            // The base abort runs first, then each acquisition is told to abort in list order.
            base.AbortTask();

            foreach (var acq in mAcquisitions)
            {
                acq.Abort();
            }
        }


        /// <summary>
        /// Handles the acquisition 'Aborted' event.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="args">Arguments associated with the event. </param>
        protected void OnAcquisitionAborted(object sender, EventArgs args)
        {
            // Acts only while the sequence has not yet aborted; Abort is called under mSyncObj,
            // the same lock OnAcquisitionCompleted holds while updating the counter.
            if (!m_Aborted)
            {
                lock (mSyncObj)
                {
                    Abort();
                }
                // The sequence's own Aborted event is raised on a separate task, so the
                // acquisition that raised Aborted does not wait on this sequence's subscribers.
                Task.Factory.StartNew(() =>
                {
                    SafeInvokeAbortedEvent(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// Handle the acquisition 'Completed' event.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="args">Arguments associated with the event.</param>
        protected void OnAcquisitionCompleted(object sender, EventArgs args)
        {
            bool finished = false;

            // The decrement and zero test happen together under the lock, so only the completion
            // that brings the counter to 0 sees finished; e.g. with 3 acquisitions, the third
            // completion does.
            lock (mSyncObj)
            {
                mNumberOfAcquisitionCompletionsRemaining--;
                finished = 0 == mNumberOfAcquisitionCompletionsRemaining;
            }

            // After an abort, each further completion also resets the results and reruns
            // PostProcess without waiting for the rest.
            if (finished || m_Aborted)
            {
                // Results are reset before PostProcess so they are accumulated from scratch each
                // time it runs.
                mSequenceIntegrity = IntegrityResult.INTEGRITY_OK;
                mSequencePassFail = -1;
                PostProcess();
            }
        }

        public void UpdateSequencePassFail(AcquisitionDescriptor aqd)
        {
            // Folds one acquisition result into the sequence: from unset (-1) a 0 or 1 is taken as
            // is; from 0 only a 1 moves it; 1 is never changed; acquisition values other than 0 or
            // 1 are ignored. E.g. results 0, 1, 0 give -1 → 0 → 1 → 1.
            if (mSequencePassFail == -1)
            {
                if (aqd.AcquisitionPassFail == 0)
                {
                    mSequencePassFail = 0;
                }
                else if (aqd.AcquisitionPassFail == 1)
                {
                    mSequencePassFail = 1;
                }
            }
            else
            {
                if ((mSequencePassFail == 0) && (aqd.AcquisitionPassFail == 1))
                {
                    mSequencePassFail = 1;
                }
            }
        }

        /// <summary>
        /// Post process the results of individual acquisitions and accumlate for the entire sequence.
        /// </summary>
        public void PostProcess()
        {
            // Integrity is accumulated by bitwise OR, so a flag raised by any acquisition, or by
            // setup, stays set; pass/fail is folded in list order.
            foreach (AcquisitionDescriptor acq in mAcquisitions)
            {
                mSequenceIntegrity |= acq.AcquisitionIntegrity;
                UpdateSequencePassFail(acq);
            }
            mSequenceIntegrity |= mSetupIntegrity;
        }

        /// <summary>
        /// Fit internal buffers to representative dataset.
        /// </summary>
        public void ResetBuffer()
        {
            // The float and double array managers are both emptied before observers are told to
            // allocate segments again.
            GetArrayManager<float>().ClearSegments();
            GetArrayManager<double>().ClearSegments();
            ArrayManagerObserver.RaiseAllocateArraySegmentsEvent();
        }

        /// <summary>
        /// Reset sequence (tears-down sequence).
        /// </summary>
        public void Reset()
        {
            // Results are cleared and the sequence aborted before acquisitions are disposed; the
            // shared task manager is reset only if one exists.
            mSequenceIntegrity = IntegrityResult.INTEGRITY_OK;
            mSequencePassFail = -1;
            Abort();

            if (SequenceTaskMgr.TaskMgr != null)
            {
                SequenceTaskMgr.TaskMgr.Reset();
            }

            // Handlers are detached before each Dispose so disposed acquisitions cannot reach this
            // sequence; the list ends empty, so NumberOfAcquisitions becomes 0.
            foreach (AcquisitionDescriptor acq in mAcquisitions)
            {
                acq.Completed -= OnAcquisitionCompleted;
                acq.Aborted -= OnAcquisitionAborted;
                acq.Dispose();
            }
            mAcquisitions.Clear();
        }

        /// <summary>
        /// Declares no variables of its own; the operation mode is read from the variable set given
        /// to the constructor.
        /// </summary>
        protected override void ConstructVariables()
        {
        }

        /// <summary>
        /// Both resource hooks simply call Reset; the Enabled setter picks one or the other.
        /// </summary>
        public override void PrepareResources()
        {
            Reset();
        }
        public override void ReleaseResources()
        {
            Reset();
        }

        #endregion

        #region Instance Fields

        /// <summary>
        /// Largest IFBW from the last PopulateAquisitionInfo call.
        /// </summary>
        private double mMaxIFBW;
        /// <summary>
        /// Acquisitions in add order; this is also the slot order of the info array.
        /// </summary>
        private List<AcquisitionDescriptor> mAcquisitions;
        private Guid mUniqueIdentifier;
        private bool m_disposed;
        /// <summary>
        /// Completions still awaited in the current run; armed by OnReady, decremented under
        /// mSyncObj.
        /// </summary>
        private int mNumberOfAcquisitionCompletionsRemaining;
        private IntegrityResult mSequenceIntegrity;
        private IntegrityResult mSetupIntegrity;
        /// <summary>
        /// -1 while unset, otherwise 0 or 1.
        /// </summary>
        private double mSequencePassFail;
        /// <summary>
        /// Lock object for the completion counter and the abort call.
        /// </summary>
        private object mSyncObj;

        #endregion
    }
}
