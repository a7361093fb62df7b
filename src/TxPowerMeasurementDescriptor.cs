/*
 * Defines a WLAN transmit-power measurement descriptor that reads sweep settings, integration
 * bandwidth and two limits from variables, configures its power engine, and turns the engine's
 * channel power and peak density per MHz into numeric and text results. Prepare must run before
 * SetupMeasEngine, which hands the engine the values Prepare stored. CollectResultsFromMeasEngine
 * and CalculateAverages copy channel power and spectral density from the engine.
 * CalculatePassFailTestResults compares those values with the limits, and every pass/fail field
 * uses -1 for not evaluated, 0 for pass and 1 for fail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Agilent.SAPhysics.Interfaces12;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;
using Agilent.SA.GPSA;
using Agilent.SA.MAC;
using Root = Keysight.Ccl.Api;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// TxPowerMeasurementDescriptor declaration
    /// </summary>
    public class TxPowerMeasurementDescriptor : VariableRBWSpectralMeasDescriptorBase
   {
       ListSequencerRadioStandard mRadioStandard;
        /// <summary>
        /// Holds NaN until a value is copied from the engine.
        /// </summary>
        double mChannelPowerResult;
        double mPowerSpectralDensityResult;
        /// <summary>
        /// When false, CalculatePassFailTestResults leaves every pass/fail field at -1.
        /// </summary>
        bool mTxpPassFailOn;
        double mTxpPwrLimit;
        double mTxpPSDLimit;
        bool mEnablePeakDensityPerMHz;
        double mTxpIntegrationBW;

        
        /// <summary>
        /// Per-limit verdicts: -1 not evaluated, 0 below the limit, 1 at or above it.
        /// </summary>
        double mTxpPwrPassFail;    
        double mTxpPSDPassFail;  
     
        /// <summary>
        /// Constructor
        /// </summary>
        public TxPowerMeasurementDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, Hashtable platformConfig, IAcquisition acquisition, double frequency)
            : base((ListSequencerMeasBitMap)MeasKeys.TxPower, analysisStep, macVariables,frequency)
        {
            // SetupMeasEngine, CollectResultsFromMeasEngine and CalculateAverages all cast
            // mMeasEngine to TxPowerMeasEngine, so the engine must be of that type.
            this.mMeasEngine = TxPowerMeasEngine.CreateInstance(mMeasurementName, platformConfig);
            mRadioStandard = acquisition.RadioStandard;
            // Starts with NaN results and all verdicts at -1, so verdicts read before any
            // measurement format as "---".
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Prepare
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard, out double minRequiredSampleInterval, out double minRequiredIFBW, out double maxRequiredIFBWNoise)
        {
            mSpan = (double)m_Variables["Span"].Value;
            mResolutionBW = (double)m_Variables["ResolutionBW"].Value;
            mVideoBW = (double)m_Variables["VideoBW"].Value;
            mNoiseBWRatio = (double)m_Variables["NoiseBwRatio"].Value;
            String rbwType = (String)m_Variables["ResolutionBWType"].Value;
            // Enum.Parse needs the text to match an RbwShape name exactly and throws
            // ArgumentException otherwise.
            mRbwShape = (RbwShape)(Enum.Parse(typeof(RbwShape), rbwType));
            mDetector = (Detector)m_Variables["DetectorMode"].Value;
           
            // Keys must match exactly, spaces included, and each value must unbox to the exact
            // type cast here.
            mTxpPwrLimit = (double)m_Variables["TXP Power limit"].Value;
            mTxpPSDLimit = (double)m_Variables["TXP PSD limit"].Value;
            mTxpPassFailOn = (bool)m_Variables["WLAN TXP limit on"].Value;
            mEnablePeakDensityPerMHz = (bool)m_Variables["EnablePeakDensityPerMHz"].Value;
            mTxpIntegrationBW = (double)m_Variables["IntegrationBW"].Value;


            // The out values set here are replaced next by span-based ones; mSweepParams is later
            // passed to the engine in SetupMeasEngine.
            CreateDirectiveAndSweepParams(out minRequiredSampleInterval, out minRequiredIFBW);

            minRequiredIFBW = mSpan;
            // Samples at 1.25 times the span: a 40 MHz span gives 1 / 50e6, a 20 ns interval.
            minRequiredSampleInterval = 1 / (minRequiredIFBW * 1.25);
            maxRequiredIFBWNoise = minRequiredIFBW;

            // Caps only the noise bandwidth at the maximum IF bandwidth for mFrequency; the
            // minimum IF bandwidth stays equal to the span.
            double maxIFBW = SampleRateConstants.GetMaxIFBW(mFrequency);
            if (maxRequiredIFBWNoise > maxIFBW)
                maxRequiredIFBWNoise = maxIFBW;
        }

        /// <summary>
        /// SetupMeasEngine
        /// </summary>
        protected override  bool SetupMeasEngine()
        {
            bool requiresMeasurement = true;

            TxPowerMeasEngine measEngine = (TxPowerMeasEngine)this.mMeasEngine;
            measEngine.SweepParams = mSweepParams;
            // These values are stored by Prepare; before Prepare runs they hold the default 0 and
            // false.
            measEngine.IntegrationBW = mTxpIntegrationBW;
            measEngine.NoiseBWRatio = mNoiseBWRatio;
            measEngine.EnablePeakDensityPerMHz = mEnablePeakDensityPerMHz;
            return requiresMeasurement;
        }

        /// <summary>
        /// GetFormattedMeasurementResult
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            string resultString = null;
            // The result number is cast to the WLAN result enum; any value outside the five cases
            // throws.
            switch ((ListSequencerWLANTxPowerResults)resultNumber)
            {
                case ListSequencerWLANTxPowerResults.Overall_PassFail:
                    // -1 shows "---", 0 shows Pass and anything else shows Fail, for example 1
                    // after a limit was exceeded.
                    resultString = (mMeasOverallPassFail == -1) ? "---" : (0 == mMeasOverallPassFail) ? "Pass" : "Fail";
                    break;

                case ListSequencerWLANTxPowerResults.ChannelPower:
                    // When NotAvailable is true for the value, dashes are shown followed by the
                    // unit.
                    resultString = NotAvailable(mChannelPowerResult) ? "--- dBm" : String.Format(EngineeringFormatter.Default, "{0:A4}dBm", mChannelPowerResult);
                    break;

                case ListSequencerWLANTxPowerResults.PeakDensityPerMHz:
                    resultString = NotAvailable(mPowerSpectralDensityResult) ? "--- dBm/MHz" : String.Format(EngineeringFormatter.Default, "{0:A4}dBm/MHz", mPowerSpectralDensityResult);
                    break;


                case ListSequencerWLANTxPowerResults.channelPower_PassFail:
                    resultString = (mTxpPwrPassFail == -1) ? "---" : (0 == mTxpPwrPassFail) ? "Pass" : "Fail"; 
                    break;

                case ListSequencerWLANTxPowerResults.PeakDensityPerMHz_PassFail:
                    resultString = (mTxpPSDPassFail == -1) ? "---" : (0 == mTxpPSDPassFail) ?"Pass" : "Fail";
                    break;

                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                        "Unexpected ListSequencerObwResults selector value {0}",
                        resultNumber));
            }
            return resultString;
        }

        /// <summary>
        /// GetMeasurementResult
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            // NaN is only the starting value; an unmatched selector throws before anything is
            // returned.
            double returnDoubleResult = double.NaN;
            switch ((ListSequencerWLANTxPowerResults)resultNumber)
            {
                case ListSequencerWLANTxPowerResults.Overall_PassFail:
                    // Verdicts are returned as the raw -1, 0 or 1 codes rather than text.
                    returnDoubleResult = mMeasOverallPassFail;
                    break;

                case ListSequencerWLANTxPowerResults.ChannelPower:
                    returnDoubleResult = mChannelPowerResult;
                    break;

                case ListSequencerWLANTxPowerResults.PeakDensityPerMHz:
                    returnDoubleResult = mPowerSpectralDensityResult;
                    break;

                case ListSequencerWLANTxPowerResults.channelPower_PassFail:
                    returnDoubleResult = mTxpPwrPassFail;
                    break;

                case ListSequencerWLANTxPowerResults.PeakDensityPerMHz_PassFail:
                    returnDoubleResult = mTxpPSDPassFail;
                    break;

                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                        "Unexpected ListSequencerWLANTxpowerResults selector value {0}",
                        resultNumber));
            }
            return returnDoubleResult;
        }
        /// <summary>
        /// CalculateAverages
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            TxPowerMeasEngine measEngine = (TxPowerMeasEngine)this.mMeasEngine;
            // Overwrites the stored results with the engine's current channel power and spectral
            // density.
            mChannelPowerResult = measEngine.ChannelPower;
            mPowerSpectralDensityResult = measEngine.PowerSpectralDensity;
          
        }

        /// <summary>
        /// ClearMeasurementResults
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }
        private void DoClearMeasurementResults()
        {
            // Clearing also resets the two per-limit pass/fail values to not evaluated.
            mMeasOverallPassFail = -1;
            mTxpPwrPassFail = -1;
            mTxpPSDPassFail = -1;
            // NaN results compare false against the limits, so a pass/fail run before fresh
            // results marks both limits as failed.
            mChannelPowerResult = double.NaN;
            mPowerSpectralDensityResult = double.NaN;
            
        }
        /// <summary>
        /// CollectResultsFromMeasEngine
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            TxPowerMeasEngine measEngine = (TxPowerMeasEngine)this.mMeasEngine;
            // OR-ing accumulates integrity bits, so a flag set by any collection stays set in
            // mMeasurementIntegrity.
            mMeasurementIntegrity |= measEngine.Integrity;
            mChannelPowerResult = measEngine.ChannelPower;
            mPowerSpectralDensityResult = measEngine.PowerSpectralDensity;
           
        }
        /// <summary>
        /// CalculatePassFailTestResults
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            // Resetting first means that, with limits off, all three verdicts read -1 instead of a
            // previous run's values.
            mMeasOverallPassFail = -1;
            mTxpPwrPassFail = -1;
            mTxpPSDPassFail = -1;
           

            bool passFail = false;
            if (mTxpPassFailOn)
            {
                // The comparison is strict: with a 20 dBm limit, 19.9 dBm passes (0) and 20 dBm
                // fails (1).
                if (mChannelPowerResult < mTxpPwrLimit)
                {
                    bool passTXPPower = true;
                    mTxpPwrPassFail = Convert.ToDouble(!passTXPPower);
                }
                else
                {
                    bool failTXPPower = false;
                    mTxpPwrPassFail = Convert.ToDouble(!failTXPPower);
                }
                // Peak density per MHz is checked the same way against its own limit.
                if (mPowerSpectralDensityResult < mTxpPSDLimit)
                {
                    bool passTXPPSD = true;
                    mTxpPSDPassFail =  Convert.ToDouble(!passTXPPSD);

                }
                else
                {
                    bool failTXPPSD = false;
                    mTxpPSDPassFail = Convert.ToDouble(!failTXPPSD);
                }
                // The overall verdict passes only if both values are below their limits; either
                // value at or above its limit, or NaN, makes passFail true.
                if (mChannelPowerResult < mTxpPwrLimit && mPowerSpectralDensityResult < mTxpPSDLimit)
                {
                    passFail = false;
                }
                else
                {
                    passFail = true;
                    
                }
                // passFail true is stored as 1, so the overall verdict uses the same encoding as
                // the per-limit fields.
                mMeasOverallPassFail = Convert.ToDouble(passFail);
            }
            // Returns true on failure, and false on a pass or when limits are off.
            return passFail;
        }

    }
}
