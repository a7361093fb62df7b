/*
 * Turns the raw output of a BasicEvmMeasEngine run into stored values, display strings and limit
 * verdicts. Prepare reads the IF bandwidth, the modulation format and three limits from the shared
 * variable table. SetupMeasEngine copies the remaining setup variables onto the engine.
 * CollectResultsFromMeasEngine then pulls the engine's numbers, turning its ±999 markers into NaN
 * and scaling frequency error by 1e6 over the frequency given to the constructor.
 * CalculateAverages folds several runs into this instance, and CalculatePassFailTestResults
 * depends on Prepare having run, because it compares against the limits Prepare loads. NaN marks a
 * value that is not available, and -1 marks a verdict that was not evaluated.
 */
using System;
using System.Collections.Generic;

using Agilent.TMFrameworkInternal;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using System.Globalization;

namespace Agilent.SA.MAC
{
    #region BasicEVM

    public class BasicEvmMeasurementDescriptor : MeasurementDescriptorNotThreadSafe
    {
        #region Member Variables

        // Measurements
        public double mSymbolRmsEvmRes;
        /// <summary>
        /// These result fields are public and are also wrapped by the properties below. Each holds
        /// NaN until CollectResultsFromMeasEngine stores an engine value that is not a ±999 marker.
        /// </summary>
        public double mSymbolPeakEvmRes;
        public double mSymbolOffsetRmsEvmRes;
        public double mSymbolOffsetPeakEvmRes;
        public double mFrequencyErrorInPpmRes;
        public double mSymbolRateErrorRes;
        public double mFrequencyDeviationRes;

        // calculated results
        private double mInfoBandwidth;
        /// <summary>
        /// Written by Prepare as 1.25 times mInfoBandwidth; the sample interval Prepare reports is
        /// its reciprocal.
        /// </summary>
        private double mMinSampleFreq;

        /// <summary>
        /// This is the divisor in the ppm conversion. Because it is readonly, it is fixed for the
        /// descriptor's life. A zero here makes every frequency error infinite, or NaN when the
        /// error is also zero.
        /// </summary>
        private readonly double m_frequency;

        // Pass/Fail Results
        private double m_freqErrorPassFail;
        /// <summary>
        /// Verdicts use -1 for not evaluated, 0 for pass and 1 for fail. ClearPassFail resets them
        /// and CalculatePassFailTestResults sets them.
        /// </summary>
        private double m_symbolClockErrorPassFail;
        private double m_rmsEvmPassFail;

        // Setup variables
        protected ListSequencerBasicEvmModulationFormat m_modulationFormat;

        // Limits
        protected double m_limitFreqError;
        /// <summary>
        /// These limits are loaded only by Prepare. Until then they are 0, so any nonzero result
        /// whose value is available would fail its check.
        /// </summary>
        protected double m_limitSymbolClockError;
        protected double m_limitRmsEvm;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// The engine is created before DoClearMeasurementResults runs, so every result starts as
        /// NaN. m_frequency is assigned afterwards, which is harmless because clearing does not
        /// touch it.
        /// </summary>
        public BasicEvmMeasurementDescriptor(
            IAnalysisStepCompletion analysisStep,
            IVariables macVariables,
            double frequency)
            : base(ListSequencerMeasBitMap.BasicEvm, analysisStep, macVariables, MeasRadioDeviceSupported.BOTH)
        {
            mMeasEngine = BasicEvmMeasEngine.CreateInstance(mMeasurementName);
            DoClearMeasurementResults();
            m_frequency = frequency;
        }

        #endregion // Constructor

        #region Class Properties

        public double SymbolRmsEvmRes { get { return mSymbolRmsEvmRes; } set { mSymbolRmsEvmRes = value; } }
        public double SymbolPeakEvmRes { get { return mSymbolPeakEvmRes; } set { mSymbolPeakEvmRes = value; } }
        public double SymbolOffsetRmsEvmRes { get { return mSymbolOffsetRmsEvmRes; } set { mSymbolOffsetRmsEvmRes = value; } }
        public double SymbolOffsetPeakEvmRes { get { return mSymbolOffsetPeakEvmRes; } set { mSymbolOffsetPeakEvmRes = value; } }
        public double FrequencyErrorInPpmRes { get { return mFrequencyErrorInPpmRes; } set { mFrequencyErrorInPpmRes = value; } }
        public double FrequencyDeviationRes { get { return mFrequencyDeviationRes; } set { mFrequencyDeviationRes = value; } }
        public double SymbolRateErrorRes { get { return mSymbolRateErrorRes; } set { mSymbolRateErrorRes = value; } }

        #endregion // Class Properties

        #region Measurement Descriptor Private methods

        /// <summary>
        /// Resets only the seven measured values. Limits and verdicts are left as they are;
        /// ClearPassFail handles the verdicts separately.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mSymbolRmsEvmRes = double.NaN;
            mSymbolPeakEvmRes = double.NaN;
            mSymbolOffsetRmsEvmRes = double.NaN;
            mSymbolOffsetPeakEvmRes = double.NaN;
            mFrequencyErrorInPpmRes = double.NaN;
            mFrequencyDeviationRes = double.NaN;
            mSymbolRateErrorRes = double.NaN;
        }

        #endregion // Measurement Descriptor Private methods

        #region Measurement Descriptor Base class overrides

        /// <summary>
        /// Worked example: a digital IF bandwidth of 10 MHz gives mMinSampleFreq = 12.5 MHz and a
        /// required sample interval of 80 ns. The same 10 MHz is reported as both the minimum IF
        /// bandwidth and the noise bandwidth ceiling.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard,
            out double minRequiredSampleInterval,
            out double minRequiredIFBW,
            out double maxRequiredIFBWNoise)
        {
            BasicEvmMeasEngine measEngine = mMeasEngine as BasicEvmMeasEngine;
            // These casts unbox the variables. Each limit and bandwidth variable must therefore
            // hold a boxed double; a boxed int or float stored there would throw
            // InvalidCastException.
            mInfoBandwidth = (double)m_Variables["Basic Evm Digital IF BW"].Value;
            minRequiredIFBW = mInfoBandwidth;
            maxRequiredIFBWNoise = minRequiredIFBW;

            mMinSampleFreq = 1.25 * minRequiredIFBW;
            minRequiredSampleInterval = 1.0 / mMinSampleFreq;

            // The format is cached because CalculatePassFailTestResults checks it to decide
            // whether the RMS EVM limit applies at all.
            m_modulationFormat = (ListSequencerBasicEvmModulationFormat)m_Variables["Basic EVM Flexible Modulation Format"].Value;
            m_limitFreqError = (double)m_Variables["Basic EVM Limit Freq Error"].Value;
            m_limitSymbolClockError = (double)m_Variables["Basic EVM Limit Symbol Clock Error"].Value;
            m_limitRmsEvm = (double)m_Variables["Basic EVM Limit Rms Evm"].Value;
        }

        // Collect Raw Results From Measurement Engine
        protected override void CollectResultsFromMeasEngine()
        {
            // A direct cast, so an engine of any other type throws InvalidCastException here.
            BasicEvmMeasEngine measEngine = (BasicEvmMeasEngine)mMeasEngine;
            // retrieve warnings or errors from MEAS ENGINE
            mMeasurementIntegrity |= measEngine.Integrity;

            // Only this engine run's integrity decides whether values are taken; the OR above
            // keeps flags already present in mMeasurementIntegrity. A run with any warning or
            // error clears every value to NaN instead of keeping partial results.
            if (measEngine.Integrity == IntegrityResult.INTEGRITY_OK)
            {
                mSymbolRmsEvmRes = ConverResultFromBebop(measEngine.SymbolRmsEvmRes);
                mSymbolPeakEvmRes = ConverResultFromBebop(measEngine.SymbolPeakEvmRes);
                mSymbolOffsetRmsEvmRes = ConverResultFromBebop(measEngine.SymbolOffsetRmsEvmRes);
                mSymbolOffsetPeakEvmRes = ConverResultFromBebop(measEngine.SymbolOffsetPeakEvmRes);
                // Example: an engine frequency error of 500 with m_frequency = 1e9 gives 500 × 1e6
                // / 1e9 = 0.5 ppm. A ±999 marker becomes NaN first and stays NaN through the
                // scaling.
                mFrequencyErrorInPpmRes = ConverResultFromBebop(measEngine.FrequencyErrorRes) * 1e6/m_frequency;
                mSymbolRateErrorRes = ConverResultFromBebop(measEngine.SymbolRateErrorRes);
                mFrequencyDeviationRes = ConverResultFromBebop(measEngine.FrequencyDeviationRes);
            }
            else
            {
                DoClearMeasurementResults();
            }
        }

        /// <summary>
        /// Clears only the measured values. Verdicts remain until the next
        /// CalculatePassFailTestResults call resets them through ClearPassFail.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// A numeric case shows "---" with its unit when NotAvailable reports the value missing;
        /// otherwise it formats the value with EngineeringFormatter's A4 specifier. Verdict cases
        /// print "---" for -1, "Pass" for 0 and "Fail" for any other value.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, Object extension = null)
        {
            string retVal = null;
            IFormatProvider provider = EngineeringFormatter.Default;

            // Casting an int to the enum does not validate it. Any number without a case therefore
            // reaches the default branch and throws ApplicationException.
            ListSequencerBasicEvmResults index = (ListSequencerBasicEvmResults)resultNumber;
            switch (index)
            {
                case ListSequencerBasicEvmResults.Overall_PassFail:
                    retVal = (mMeasOverallPassFail != -1) ? ((0 == mMeasOverallPassFail) ? "Pass" : "Fail") : "---";
                    break;
                case ListSequencerBasicEvmResults.FreqError:
                    retVal = NotAvailable(FrequencyErrorInPpmRes) ? "--- ppm" : string.Format(provider, "{0:A4}ppm", FrequencyErrorInPpmRes);
                    break;
                case ListSequencerBasicEvmResults.FreqDeviation:
                    retVal = NotAvailable(FrequencyDeviationRes) ? "--- Hz" : string.Format(provider, "{0:A4}Hz", FrequencyDeviationRes);          
                    break;
                case ListSequencerBasicEvmResults.SymbolRateError:
                    retVal = NotAvailable(SymbolRateErrorRes) ? "--- ppm" : string.Format(provider, "{0:A4}ppm", SymbolRateErrorRes);        
                    break;
                case ListSequencerBasicEvmResults.symbolPeakEVM:
                    retVal = NotAvailable(SymbolPeakEvmRes) ? "--- %" : string.Format(provider, "{0:A4}%", SymbolPeakEvmRes);                   
                    break;
                case ListSequencerBasicEvmResults.symbolRmsEVM:
                    retVal = NotAvailable(mSymbolRmsEvmRes) ? "--- %" : string.Format(provider, "{0:A4}%", mSymbolRmsEvmRes);
                    break;
                case ListSequencerBasicEvmResults.symbolOffsetPeakEVM:
                    retVal = NotAvailable(mSymbolOffsetPeakEvmRes) ? "--- %" : string.Format(provider, "{0:A4}%", mSymbolOffsetPeakEvmRes);
                    break;
                case ListSequencerBasicEvmResults.symbolOffsetRmsEVM:
                    retVal = NotAvailable(mSymbolOffsetRmsEvmRes) ? "--- %" : string.Format(provider, "{0:A4}%", mSymbolOffsetRmsEvmRes);
                    break;
                case ListSequencerBasicEvmResults.FreqError_Limit_PassFail:
                    retVal = (m_freqErrorPassFail != -1) ? ((0 == m_freqErrorPassFail) ? "Pass" : "Fail") : "---";
                    break;
                // The RMS EVM verdict sits under the offset RMS result because
                // CalculatePassFailTestResults tests mSymbolOffsetRmsEvmRes.
                case ListSequencerBasicEvmResults.symbolOffsetRmsEVM_Limit_PassFail:
                    retVal = (m_rmsEvmPassFail != -1) ? ((0 == m_rmsEvmPassFail) ? "Pass" : "Fail") : "---";
                    break;
                case ListSequencerBasicEvmResults.SymbolRateError_Limit_PassFail:
                    retVal = (m_symbolClockErrorPassFail != -1) ? ((0 == m_symbolClockErrorPassFail) ? "Pass" : "Fail") : "---";
                    break;    
                // Unknown result request.
                default:
                    throw new System.ApplicationException(
                        string.Format(CultureInfo.InvariantCulture,
                        "Unexpected BasicEvmResultSelection value {0}", resultNumber));
            }

             return retVal;
        }

        /// <summary>
        /// Returns the stored numbers unformatted: NaN for missing values, and -1, 0 or 1 for
        /// verdicts. Unlisted numbers throw, as in the formatted version.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, Object extension = null)
        {
            double retVal = double.NaN;

            ListSequencerBasicEvmResults index = (ListSequencerBasicEvmResults)resultNumber;
            switch (index)
            {
                case ListSequencerBasicEvmResults.FreqError:
                    retVal = mFrequencyErrorInPpmRes;
                    break;
                case ListSequencerBasicEvmResults.FreqDeviation:
                    retVal = mFrequencyDeviationRes;
                    break;
                case ListSequencerBasicEvmResults.SymbolRateError:
                    retVal = mSymbolRateErrorRes;
                    break;
                case ListSequencerBasicEvmResults.symbolPeakEVM:
                    retVal = mSymbolPeakEvmRes;
                    break;
                case ListSequencerBasicEvmResults.symbolRmsEVM:
                    retVal = mSymbolRmsEvmRes;
                    break;
                case ListSequencerBasicEvmResults.symbolOffsetPeakEVM:
                    retVal = mSymbolOffsetPeakEvmRes;
                    break;
                case ListSequencerBasicEvmResults.symbolOffsetRmsEVM:
                    retVal = mSymbolOffsetRmsEvmRes;
                    break;
                case ListSequencerBasicEvmResults.FreqError_Limit_PassFail:
                    retVal = m_freqErrorPassFail;
                    break;
                case ListSequencerBasicEvmResults.SymbolRateError_Limit_PassFail:
                    retVal = m_symbolClockErrorPassFail;
                    break;
                case ListSequencerBasicEvmResults.symbolOffsetRmsEVM_Limit_PassFail:
                    retVal = m_rmsEvmPassFail;
                    break;
                case ListSequencerBasicEvmResults.Overall_PassFail:
                    retVal = this.mMeasOverallPassFail;
                    break;    
                // Unknown result request.
                default:
                    throw new System.ApplicationException(
                        string.Format(CultureInfo.InvariantCulture,
                        "Unexpected BasicEvmResultSelection value {0}", resultNumber));
            }
            return retVal;

        }

        #endregion // Measurement Descriptor Base class overrides

        #region IMeasurementDescriptor methods

        /// <summary>
        /// Folds every descriptor in the list into this instance's fields in list order, passing a
        /// counter that is 1 for the first item. Peak EVM values use MaxHold; all other results use
        /// Linear averaging. The foreach cast throws InvalidCastException if the list holds another
        /// descriptor type, and an empty list leaves the fields unchanged.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int avgCounter = 0;
            foreach (BasicEvmMeasurementDescriptor wiMeas in measurements)
            {
                avgCounter++;
                mSymbolPeakEvmRes = AveragingRemove.DoAverage(
                    wiMeas.mSymbolPeakEvmRes,
                    mSymbolPeakEvmRes,
                    avgCounter,
                    AveragingMethod.MaxHold);

                mSymbolRmsEvmRes = AveragingRemove.DoAverage(
                    wiMeas.mSymbolRmsEvmRes,
                   mSymbolRmsEvmRes,
                   avgCounter,
                   AveragingMethod.Linear);

                mSymbolOffsetPeakEvmRes = AveragingRemove.DoAverage(
                    wiMeas.mSymbolOffsetPeakEvmRes,
                    mSymbolOffsetPeakEvmRes,
                    avgCounter,
                   AveragingMethod.MaxHold);

                mSymbolOffsetRmsEvmRes = AveragingRemove.DoAverage(
                    wiMeas.mSymbolOffsetRmsEvmRes,
                   mSymbolOffsetRmsEvmRes,
                   avgCounter,
                   AveragingMethod.Linear);

                mFrequencyErrorInPpmRes = AveragingRemove.DoAverage(
                    wiMeas.mFrequencyErrorInPpmRes,
                    mFrequencyErrorInPpmRes,
                    avgCounter,
                    AveragingMethod.Linear);

                mSymbolRateErrorRes = AveragingRemove.DoAverage(
                   wiMeas.mSymbolRateErrorRes,
                   mSymbolRateErrorRes,
                   avgCounter,
                   AveragingMethod.Linear);

                mFrequencyDeviationRes = AveragingRemove.DoAverage(
                  wiMeas.mFrequencyDeviationRes,
                  mFrequencyDeviationRes,
                  avgCounter,
                  AveragingMethod.Linear);
            }
        }

        public override void CalculateAmplitudeCorrectedResults(double AcqAmpCorr)
        {
            // nothing to correct
        }

        /// <summary>
        /// Overall starts at 0 and any failed check sets it to 1. A check whose value is missing
        /// gets -1 and leaves the overall result alone. Comparisons are on magnitude and inclusive:
        /// with a 10 ppm limit, -10 ppm passes and 10.01 ppm fails. The method returns false on
        /// every path; the verdicts live in the fields that the result getters read.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            ClearPassFail();
            this.mMeasOverallPassFail = 0;

            // Freq Error
            if (NotAvailable(mFrequencyErrorInPpmRes))
                m_freqErrorPassFail = -1;
            else if (Math.Abs(mFrequencyErrorInPpmRes) <= m_limitFreqError)
                m_freqErrorPassFail = 0;
            else
            {
                m_freqErrorPassFail = 1;
                this.mMeasOverallPassFail = 1;
            }


            // Symbol Clock Error
            if (NotAvailable(mSymbolRateErrorRes))
                m_symbolClockErrorPassFail = -1;
            else if (Math.Abs(mSymbolRateErrorRes) <= m_limitSymbolClockError)
                m_symbolClockErrorPassFail = 0;
            else
            {
                m_symbolClockErrorPassFail = 1;
                this.mMeasOverallPassFail = 1;
            }


            // RMS EVM
            if (m_modulationFormat == ListSequencerBasicEvmModulationFormat.Fixed)
            {
                if (NotAvailable(mSymbolOffsetRmsEvmRes))
                    m_rmsEvmPassFail = -1;
                else if (Math.Abs(mSymbolOffsetRmsEvmRes) <= m_limitRmsEvm)
                    m_rmsEvmPassFail = 0;
                else
                {
                    m_rmsEvmPassFail = 1;
                    this.mMeasOverallPassFail = 1;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the setup variables on each call and copies them onto the engine. It returns true
        /// on every path.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            bool retVal = true;
            mLimitCheckFail = false;
            // The as-cast gives null for any other engine type, and the first assignment below
            // then throws NullReferenceException.
            BasicEvmMeasEngine measEngine = (mMeasEngine as BasicEvmMeasEngine);

            measEngine.FlexModulationFormat = (ListSequencerBasicEvmModulationFormat)m_Variables["Basic EVM Flexible Modulation Format"].Value;

            measEngine.SymbolRate = (double)m_Variables["Basic EVM Symbol Rate"].Value;

            measEngine.MeasInterval = (int)m_Variables["Basic EVM Meas Interval"].Value;

            measEngine.CodeWordLength = (int)m_Variables["Basic EVM Code Word Length"].Value;

            measEngine.CompensateIQOffset = (bool)m_Variables["Basic EVM Compensate IQ Offset"].Value;

            measEngine.SyncMode = (int)m_Variables["Basic EVM Sync Mode"].Value;

            measEngine.RefFilter = (ListSequencerBasicEvmRefFilter)m_Variables["Basic EVM Ref Filter"].Value;

            // Alpha is unboxed as double and then narrowed to float, because a boxed double cannot
            // be unboxed directly to float.
            measEngine.Alpha = (float)(double)m_Variables["Basic EVM Alpha"].Value;

            return retVal;
        }

        #endregion // IMeasurementDescriptor methods

        #region Private helper methods

        //Converting BEBOP results as NaN
        private double ConverResultFromBebop(double bebopValue)
        {
            // Only the exact values -999.0 and 999.0 become NaN; nearby values such as 998.9 pass
            // through unchanged.
            if ((bebopValue != -999.0) && (bebopValue != 999.0))
                return bebopValue;
            else
                return double.NaN;
        }

        /// <summary>
        /// Marks every verdict, including the overall one, as not evaluated.
        /// </summary>
        private void ClearPassFail()
        {
            mMeasOverallPassFail = -1;
            m_freqErrorPassFail = -1;
            m_symbolClockErrorPassFail = -1;
            m_rmsEvmPassFail = -1;
        }
        #endregion // Private helper methods
    }

    #endregion //BasicEVM
}
