using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SA.GPSA;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.Physics;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The purpose of this class is to act as a descriptor for the Occupied bandwidth measurements.
    /// As such is extends MeasurementDescriptorBase and implements the required abstraction methods.
    /// </summary>
    public class OBWMeasurementDescriptor : VariableRBWSpectralMeasDescriptorBase //Derived from MeasurementDescriptorBase
    {
        private ObwInterface m_ObwVariables;

        // Measurement results
        double mObwResult;
        double mTransmitFreqErrorResult;
        double mXdBBandwidthResult;

        // Pass/fail settings
        bool mObwPassFailOn;
        double mObwLimit;
        
        double mXdB;
        double mObwPercentagePower;
        double mTxFrequency;
        // FFT method.
        public static ListSequencerSpectrumFftMethod FftMethod { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        public OBWMeasurementDescriptor(IAnalysisStepCompletion analysisStep, ObwInterface macVariables,
            Hashtable platformConfig, double frequency)
            : base(ListSequencerMeasBitMap.sqclOccBandwidth,
            analysisStep, macVariables, frequency)
        {
            m_ObwVariables = macVariables;
            // The engine must exist before the base class can run, set up or release it. Both
            // constructors create it here.
            mMeasEngine = OBWMeasEngine.CreateInstance(mMeasurementName, platformConfig);
            if (m_ObwVariables.Name == null)
            {
                m_ObwVariables.Name = mMeasurementName;
            }
            mTxFrequency = frequency;

            // Starts with NaN results and a -1 verdict, so values read before any run format as
            // "---".
            DoClearMeasurementResults();
            
        }

        public static bool TimeStampState { get; set; }

        /// <summary>
        /// ctor for optional Tx frequency property
        /// </summary>
        public OBWMeasurementDescriptor(IAnalysisStepCompletion analysisStep, 
            ObwInterface macVariables, Hashtable platformConfig, 
            double txFrequency, double centerFrequency)
            : base(ListSequencerMeasBitMap.sqclOccBandwidth,
            analysisStep, macVariables, centerFrequency)
        {
            m_ObwVariables = macVariables;
            mMeasEngine = OBWMeasEngine.CreateInstance(mMeasurementName, platformConfig);
            if (m_ObwVariables.Name == null)
            {
                m_ObwVariables.Name = mMeasurementName;
            }
            mTxFrequency = txFrequency;

            DoClearMeasurementResults();

        }

        protected override void CreateVariables()
        {
        }

        /// <summary>
        /// Set the variables (class derived from IVariables).
        /// Must be of the correct type.
        /// Assigns the standard member variable and
        /// sets the derived class's one to point at it as well (to save casting all the time).
        /// </summary>
        /// <param name="value"></param>
        protected override void SetVariables(IVariables value)
        {
            if (value is ObwInterface)
            {
                base.SetVariables(value);
                m_ObwVariables = value as ObwInterface;
                return;
            }
            Utils.AssertUtil.DebugAssert(GetType().Name + ".SetVariables()", false,
                "Variables must be of type ObwInterface for this class", "", null);
        }


        /// <summary>
        /// Prepare for execution of this descriptor, recalculating settings based
        /// on the variables etc.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            mSpan = m_ObwVariables.ObwSpan;
            mResolutionBW = m_ObwVariables.ObwResolutionBW;
            mMaximumResBW = mResolutionBW;
            mVideoBW = m_ObwVariables.ObwVideoBW;
            mNoiseBWRatio = m_ObwVariables.ObwNoiseBwRatio;
            mObwPercentagePower = m_ObwVariables.ObwOBWPercentagePwr;
            mXdB = m_ObwVariables.Xdb;
            // Throws if the variable's text is not the name of an RbwShape value.
            mRbwShape = (RbwShape)Enum.Parse(typeof(RbwShape), m_ObwVariables.ObwResolutionBWType);
            mDetector = m_ObwVariables.ObwDetectorMode;
            mObwLimit = m_ObwVariables.ObwLimit;
            mObwPassFailOn = m_ObwVariables.ObwLimitOn;

            // Span and RBW have to be set before the sweep parameters and sample-interval
            // requirements are derived from them.
            GetSpanForCooperation();
            CreateDirectiveAndSweepParams(out minRequiredSampleInterval, out minRequiredIFBW);

            // The noise IF bandwidth requirement is simply taken to be the same as the minimum IF
            // bandwidth.
            maxRequiredIFBWNoise = minRequiredIFBW;
        }




        /// <summary>
        /// Prepare the measurement engine for the task    
        /// </summary>
        /// <returns></returns>
        protected override bool SetupMeasEngine()
        {
            bool setupOk = true;

            OBWMeasEngine measEngine = (OBWMeasEngine)mMeasEngine;
            
            measEngine.SweepParams = mSweepParams;
            measEngine.TxFrequency = mTxFrequency;
            measEngine.OBWPercentagePwr = mObwPercentagePower;
            measEngine.NoiseBwRatio = mNoiseBWRatio;
            measEngine.Xdb = mXdB;
            measEngine.FftMethod = FftMethod;
            // FftMethod and TimeStampState are static, so one setting applies to every OBW
            // descriptor.
            measEngine.TimeStampState = TimeStampState;

            setupOk = true;

            return setupOk;
        }

        /// <summary>
        /// Gets a formatted form of the measurement result, e.g. with the frequency converted to
        /// kHz for display
        /// </summary>
        /// <param name="resultNumber"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string formattedResult = null;
            System.IFormatProvider fmt = Agilent.TMFrameworkInternal.EngineeringFormatter.Default;

            
            switch ((ListSequencerObwResults)resultNumber)
            {
                case ListSequencerObwResults.ObwPassFail:
                    // 0 is Pass, any other value except -1 is Fail, and -1 shows as "---".
                    formattedResult = (mMeasOverallPassFail == -1) ? "---" : ((0.0 == mMeasOverallPassFail) ? "Pass" : "Fail");
                    break;
                case ListSequencerObwResults.OccupiedBandwidth:
                    formattedResult = NotAvailable(mObwResult) ? "--- Hz"
                        : string.Format(fmt, "{0:A4}Hz", mObwResult / 1.0);
                    break;
                case ListSequencerObwResults.TransmitFreqError:
                    formattedResult = NotAvailable(mTransmitFreqErrorResult) ? "--- Hz"
                        : string.Format(fmt, "{0:A4}Hz", mTransmitFreqErrorResult / 1.0);
                    break;
                case ListSequencerObwResults.XdBBandwidth:
                    formattedResult = NotAvailable(mXdBBandwidthResult) ? "--- Hz"
                        : string.Format(fmt, "{0:A4}Hz", mXdBBandwidthResult / 1.0);
                    break;
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture, "Unexpected ListSequencerObwResults selector value {0}", resultNumber));
            }

            return formattedResult;
        }


        /// <summary>
        /// Gets the measurement result value
        /// </summary>
        /// <param name="resultNumber">e.g. value from eLIST_SEQUENCER_OBW_RESULTS</param>
        /// <param name="extension">not used, for compatibility with base class</param>
        /// <returns></returns>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double val = double.NaN;

            switch ((ListSequencerObwResults)resultNumber)
            {
                case ListSequencerObwResults.ObwPassFail:
                    val = mMeasOverallPassFail;
                    break;
                case ListSequencerObwResults.OccupiedBandwidth:
                    val = mObwResult;
                    break;
                case ListSequencerObwResults.TransmitFreqError:
                    val = mTransmitFreqErrorResult;
                    break;
                case ListSequencerObwResults.XdBBandwidth:
                    val = mXdBBandwidthResult;
                    break;
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture, "Unexpected ListSequencerObwResults selector value {0}", resultNumber));
            }
            return val;
        }

        /// <summary>
        /// Calculates the average measurement resylt values, amongst the list of objects supplied
        /// </summary>
        /// <param name="measurements"></param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int doneCount = 0;
            // Throws InvalidCastException before the null check if an element isn't an OBW
            // descriptor. A null element reaches the check and throws ApplicationException.
            foreach (OBWMeasurementDescriptor obw in measurements)
            {
                // The running count starts at 1 for the first element, so each result is averaged
                // with the incoming ones in turn.
                doneCount++;
                if (obw == null)
                {
                    throw new ApplicationException("Unrecognised measurement descriptor type in OBW CalcualteAverages");
                }

                
                // Pass/fail skipped for this measurement.

                mObwResult = AveragingRemove.DoAverage(obw.mObwResult, mObwResult, doneCount, AveragingMethod.Linear);
                mTransmitFreqErrorResult = AveragingRemove.DoAverage(obw.mTransmitFreqErrorResult, mTransmitFreqErrorResult, doneCount, AveragingMethod.Linear);
                mXdBBandwidthResult = AveragingRemove.DoAverage(obw.mXdBBandwidthResult, mXdBBandwidthResult, doneCount, AveragingMethod.Linear);

            }
        }



        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        private void DoClearMeasurementResults()
        {

            // Pass/fail skipped for this measurement.

            mMeasOverallPassFail = -1;

            mObwResult = double.NaN;
            mTransmitFreqErrorResult = double.NaN;
            mXdBBandwidthResult = double.NaN;
        }


        /// <summary>
        /// Gets the results from the calculation in the measurement engine
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            OBWMeasEngine measEngine = (OBWMeasEngine)mMeasEngine;

            // Shouldn't be called when integrity has some measurement-error bits set
            mMeasurementIntegrity |= measEngine.Integrity;

            mObwResult = measEngine.ObwResult;
            mTransmitFreqErrorResult = measEngine.TransmitFreqErrorResult;
            mXdBBandwidthResult = measEngine.XdBBandwidthResult;
        }



        /// <summary>
        /// The limit is checked only when enabled, passing when the bandwidth is at most the limit.
        /// With the check off the verdict stays -1 and no failure is reported.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            //default: that all the pass/fail tests pass
            mMeasOverallPassFail = -1;

            bool limitCheckFail = false;

            if (mObwPassFailOn == true)
            {
                // A NaN bandwidth compares false here, so a result that is not available counts as
                // a limit failure.
                bool measurementWithinLimit = mObwResult <= mObwLimit;
                limitCheckFail |= !measurementWithinLimit;
                mMeasOverallPassFail = Convert.ToDouble(!measurementWithinLimit);
            }


            return limitCheckFail;
        }
    }
}
