/*
 * Runs the swept part of an ORFS measurement as a chain of acquisitions: ExecuteSweptMeas
 * configures and starts one acquisition, and ProcessSweptResults takes each result, counts
 * averages and calls ExecuteSweptMeas again to start the next pass. Reference power is measured
 * first at zero span, for the Bspc class once per carrier at each of 30, 100 and 300 kHz RBW, and
 * the frequency scan follows. Boolean flags shared by both methods record which pass is current.
 * Scan traces are averaged into one of several trace buffers depending on the limit-exception
 * settings, and exception bands are flattened to their mean level and later copied back into the
 * spectrum trace.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.Collections.Generic;
    using Agilent.Common.MemoryManager;
    using Agilent.SA.MAC.PhysicsEnums;
    using Agilent.SA.RathMath;
    using Agilent.SA.Types;
    using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
    using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

    public partial class Orfs : MacMeasBase, ISAInputOutput
    {
        /// <summary>
        /// Fills the m_internal* acquisition settings for one zero-span reference-power acquisition
        /// at centerFrequency with the given RBW and VBW; ExecuteSweptMeas calls it before handing
        /// the settings to the sweep handler. The LO mode is only recomputed when setLoMode is
        /// true, which ExecuteSweptMeas requests only for non-Bspc classes, so Bspc passes keep
        /// whatever LO mode was already set.
        /// </summary>
        private void SetupSweptReferencePowerMeasParams(double centerFrequency, double rbw, double vbw, bool setLoMode = false)
        {
            // When the periodic timer is used, triggering comes from the internal period timer
            // synchronised to the RF burst; otherwise the user's trigger source and frame sync
            // source are copied unchanged.
            if (UsePeriodicTimerForAcquisition())
            {
                m_internalTriggerSource = TriggerSource.Period;
                m_internalPeriodicTrigSyncSource = PeriodTrigSyncSource.RFBurst;
            }
            else
            {
                m_internalTriggerSource = TriggerSourceSelection;
                m_internalPeriodicTrigSyncSource = FrameTriggerSyncSource;
            }

            // Each reference acquisition requests DtdSweptPoints points; ProcessSweptResults later
            // rejects any result with fewer valid buckets and repeats the acquisition.
            DataAmount = DtdSweptPoints;
            m_internalGateState = false;
            m_internalSweepTime = 576.923076923077e-6;
            m_internalElecAttenuation = ElecAttenuation;
            // A span of 0 keeps the acquisition at the single centre frequency, so the trace is
            // power over time at that carrier rather than a spectrum; the same zero span is passed
            // to the LO mode selection below.
            m_internalSweptSpan = 0.0;
            SetSweptRbw(rbw, vbw);
            // Average detection is applied to every point of the reference trace, whatever RBW is
            // used.
            m_internalDetectorMode = DetectorMode.Average;
            m_internalSweptCenterFrequency = centerFrequency;

            // The LO mode is derived from Auto, the phase-noise option, the zero span and digitize
            // acquisition through the platform database.
            if (setLoMode)
                m_internalLOMode = Utilities.GetLoMode(LOMode.Auto, PhaseNoiseOpt, m_internalSweptSpan, AcquisitionTech.Digitize, PlatformDatabase);
        }

        /// <summary>
        /// Copies one row of a two-row float array into an ArraySegmentEx, writing straight into
        /// the segment's backing array starting at its InnerLowerBound. Row 0 or 1 is chosen by
        /// negPos, and the row length must equal the segment length. For example a 2x5 source with
        /// negPos 1 and a segment of length 5 at lower bound 10 writes source[1,0..4] to backing
        /// elements 10..14.
        /// </summary>
        private void CopyTrace(float[,] sourceTrace, ArraySegmentEx<float> destinationTrace, int negPos)
        {
            if (sourceTrace == null || destinationTrace == null)
                throw new ArgumentNullException("sourceTrace or destinationTrace");

            if (sourceTrace.GetLength(1) != destinationTrace.Length)
                throw new ArgumentException("Lengh(1) of sourceTrace is differnt from that of destinationTrace");

            // Only rows 0 and 1 are accepted, so the source is expected to hold exactly a
            // negative-side and a positive-side trace.
            if (negPos < 0 || 1 < negPos)
                throw new ArgumentOutOfRangeException("negPos must be 0 or 1");

            float[] dstArray = destinationTrace.InnerArray();
            // Writing through the inner array needs the segment's offset; indexing from 0 would
            // overwrite data that belongs in front of this segment.
            int index = destinationTrace.InnerLowerBound;
            for (int count = 0; count < destinationTrace.Length; count++)
            {
                dstArray[index++] = sourceTrace[negPos, count];
            }
        }

        /// <summary>
        /// Element-by-element narrowing copy from double to float; both arrays must be non-null and
        /// of equal length, and values lose precision beyond float range or resolution.
        /// </summary>
        private void CopyTrace(double[] sourceTrace, float[] destinationTrace)
        {
            if (sourceTrace == null || destinationTrace == null)
                throw new ArgumentNullException("sourceTrace or destinationTrace");

            if (sourceTrace.Length != destinationTrace.Length)
                throw new ArgumentException("Lengh of sourceTrace is differnt from that of destinationTrace");

            for (int count = 0; count < destinationTrace.Length; count++)
            {
                destinationTrace[count] = (float)(sourceTrace[count]);
            }
        }

        /// <summary>
        /// Chooses the settings for the next acquisition from the pass flags, pushes them to the
        /// sweep handler, runs Setup and then Execute. ProcessSweptResults calls this again after
        /// each completed pass, so the sequence advances by re-entering here rather than by a loop.
        /// </summary>
        private void ExecuteSweptMeas()
        {
            if (!m_sweptReferencePowerMeasured)
            {
                if (BtsClass == GsmBtsClass.Bspc)
                {
                    // Carrier offsets are relative values and RefCarrier is 1-based, so the
                    // carrier under test is placed relative to the reference carrier. Example:
                    // offsets {-400e3, 0, 400e3}, RefCarrier 2 and carrier index 0 give
                    // CenterFrequency - 400 kHz.
                    double centerFreq = CenterFrequency + CarrierFrequencyOffsetList[m_sweptReferencePowerCarrierIndex] - CarrierFrequencyOffsetList[RefCarrier - 1];
                    // RBW passes run in a fixed order, 30 kHz, then 100 kHz, then 300 kHz; each
                    // flag is set by ProcessSweptResults only after every carrier has been
                    // measured at that RBW.
                    if (!m_sweptReferencePowerMeasuredFor30kRbw)
                    {
                        SetupSweptReferencePowerMeasParams(centerFreq, 30e3, 30e3);
                    }
                    else if (!m_sweptReferencePowerMeasuredFor100kRbw)
                    {
                        SetupSweptReferencePowerMeasParams(centerFreq, 100e3, 100e3);
                    }
                    else if (!m_sweptReferencePowerMeasuredFor300kRbw)
                    {
                        SetupSweptReferencePowerMeasParams(centerFreq, 300e3, 300e3);
                    }
                }
                else
                {
                    // Non-Bspc classes measure a single reference at the centre frequency with 30
                    // kHz RBW, and only this path recomputes the LO mode.
                    SetupSweptReferencePowerMeasParams(CenterFrequency, 30e3, 30e3, setLoMode:true);
                }
            }
            else
            {
                // Once reference power is complete, every later pass uses the frequency-scan
                // settings, whose RBW and span are set elsewhere.
                SetupSweptFrequencyScanMeasParams();
            }

            // The m_internal* values chosen above only reach the hardware through this hand-off,
            // so it must come after the setup calls and before Setup.
            HandleSweptParametersToSweepAcqHandler();

            // An abort raised during Setup stops here, so no acquisition starts and
            // ProcessSweptResults is not reached for this pass.
            m_sweepAcqHandler.Setup();
            if (m_Aborted)
                return;

            m_sweepAcqHandler.Execute();
        }

        /// <summary>
        /// Called after each acquisition completes. In the reference phase it runs CalcResults,
        /// stores per-carrier reference powers and moves to the next carrier, RBW or the scan
        /// phase. In the scan phase it averages the trace into the buffer for the current pass,
        /// applies exception and intermod compensation, reports progress and, after m_averageNumber
        /// averages, starts the next pass or publishes completion.
        /// </summary>
        private void ProcessSweptResults()
        {
            // Errors, warnings and status bits are copied from the handler first, because the
            // out-of-range check below reads the measurement's own StatusBits.
            SetErrorsAndWarnings(m_sweepAcqHandler.ErrorsAndWarnings);
            SetStatusBits(m_sweepAcqHandler.StatusBits);

            //If there is an out of range issue, we will enter Process Final Callback
            if (StatusBits.ContainsKey(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
            {
                // A frequency-out-of-range result ends the measurement at once: the completed
                // event fires and no averaging, progress or further acquisition takes place.
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            // True once all reference-power passes are done; from here on each result is a
            // frequency-scan trace.
            if (m_sweptReferencePowerMeasured)
            {
                // While more averages remain after this one, the next sweep is started before the
                // current data in ExData is averaged below.
                if (m_averageCount + 1 < m_averageNumber)
                {
                    if (m_Aborted)
                        return;

                    m_sweepAcqHandler.Execute();
                }

                if (MeasTypeSelection == MeasType.Modulation && BtsClass == GsmBtsClass.Bspc)
                {
                    if (!WidebandNoise)
                    {
                        // With narrow scans and limit exceptions there are two passes: the first
                        // averages into SweptSpectrumTrace, and the second, started once
                        // m_sweptFreqScanMeasuredFor30kRbwForException is set, averages into the
                        // exception buffers and compensates.
                        if (MultiCarrierLimitException)
                        {
                            if (!m_sweptFreqScanMeasuredFor30kRbwForException)
                                SweptSpectrumTrace = AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptAverageTrace, m_sweptTempTrace, m_sweptTempAverageTrace);
                            else
                            {
                                // These locals collect the ref outputs of
                                // CompensateTraceForException before being copied to the
                                // Exception* properties.
                                int[] exceptionLowerStartPoint = null;
                                int[] exceptionUpperStartPoint = null;
                                int[] exceptionLowerStopPoint = null;
                                int[] exceptionUpperStopPoint = null;
                                int[] exceptionLowerPointModeList = null;
                                int[] exceptionUpperPointModeList = null;
                                int numOfLowerExceptionPoints = 0;
                                int numOfUpperExceptionPoints = 0;

                                // The return value is discarded here; the averaged exception trace
                                // is read from m_sweptExcepTempAvgTrace in the following call.
                                AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptExcepAvgTrace, m_sweptTempTrace, m_sweptExcepTempAvgTrace);

                                CompensateTraceForException(SweptSpectrumTrace, m_sweptExcepTempAvgTrace, SweptSpan, WidebandNoise, 
                                    m_lowerMostCarrFreq, m_upperMostCarrFreq, CarrFreqAllocation, NonContiguousRegionSelection,
                                    NumOfCarriers, CarrFreqAllocBreakPt, RefCarrier, ModulationAverageMethod, CenterFrequency, WidebandSweptStartFreq, CarrierFrequencyOffsetList,
                                    ExceptionLowerFreqArray, ExceptionUpperFreqArray, ExceptionLowerFreqBandModeArray, ExceptionUpperFreqBandModeArray,
                                    ref exceptionLowerStartPoint, ref exceptionUpperStartPoint, ref exceptionLowerStopPoint, ref exceptionUpperStopPoint,
                                    ref exceptionLowerPointModeList, ref exceptionUpperPointModeList, ref numOfLowerExceptionPoints, ref numOfUpperExceptionPoints
                                    );

                                // The computed exception point ranges are stored on the
                                // measurement so they can be read after this method returns.
                                ExceptionLowerStartPoint = exceptionLowerStartPoint;
                                ExceptionUpperStartPoint = exceptionUpperStartPoint;
                                ExceptionLowerStopPoint = exceptionLowerStopPoint;
                                ExceptionUpperStopPoint = exceptionUpperStopPoint;
                                ExceptionLowerPointModeList = exceptionLowerPointModeList;
                                ExceptionUpperPointModeList = exceptionUpperPointModeList;
                                NumOfLowerExceptionPoints = numOfLowerExceptionPoints;
                                NumOfUpperExceptionPoints = numOfUpperExceptionPoints;
                            }
                        }
                        else
                        {
                            SweptSpectrumTrace = AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptAverageTrace, m_sweptTempTrace, m_sweptTempAverageTrace);
                        }
                    }
                    else
                    {
                        // Adaptive limit exceptions with wideband noise need extra 30 kHz scans
                        // before the main one: contiguous allocation uses one extra scan into
                        // trace 2, non-contiguous allocation uses a lower scan into trace 2 and an
                        // upper scan into trace 3.
                        if (MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                            && CarrFreqAllocation == GsmCarrFreqAllocation.Contiguous && !m_sweptFreqScanMeasuredFor30kRbwForAdaptive)
                        {
                            SweptSpectrumTrace2 = AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptAverageTrace2, m_sweptTempTrace2, m_sweptTempAverageTrace2);                            
                        }
                        else if (MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                            && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous
                            && !m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive && !m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive)
                        {
                            SweptSpectrumTrace2 = AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptAverageTrace2, m_sweptTempTrace2, m_sweptTempAverageTrace2);
                        }
                        else if (MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                            && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous
                            && m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive && !m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive)
                        {
                            // The lower scan has finished and the upper one has not, so this pass
                            // is the non-contiguous upper scan and goes into trace 3.
                            SweptSpectrumTrace3 = AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptAverageTrace3, m_sweptTempTrace3, m_sweptTempAverageTrace3);
                        }
                        else
                        {
                            // Final or only wideband pass: the main trace is averaged here and
                            // then compensated for non-adaptive exceptions and intermod
                            // frequencies.
                            SweptSpectrumTrace = AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptAverageTrace, m_sweptTempTrace, m_sweptTempAverageTrace);

                            // Non-adaptive exceptions use the same exception averaging and
                            // compensation as the narrow second pass, but within the single
                            // wideband pass.
                            if (MultiCarrierLimitException && TestLimitExceptionRuleType != TestLimitExceptionType.Adaptive)
                            {
                                int[] exceptionLowerStartPoint = null;
                                int[] exceptionUpperStartPoint = null;
                                int[] exceptionLowerStopPoint = null;
                                int[] exceptionUpperStopPoint = null;
                                int[] exceptionLowerPointModeList = null;
                                int[] exceptionUpperPointModeList = null;
                                int numOfLowerExceptionPoints = 0;
                                int numOfUpperExceptionPoints = 0;

                                AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptExcepAvgTrace, m_sweptTempTrace, m_sweptExcepTempAvgTrace);

                                CompensateTraceForException(SweptSpectrumTrace, m_sweptExcepTempAvgTrace, SweptSpan, WidebandNoise,
                                    m_lowerMostCarrFreq, m_upperMostCarrFreq, CarrFreqAllocation, NonContiguousRegionSelection,
                                    NumOfCarriers, CarrFreqAllocBreakPt, RefCarrier, ModulationAverageMethod, CenterFrequency, WidebandSweptStartFreq, CarrierFrequencyOffsetList,
                                    ExceptionLowerFreqArray, ExceptionUpperFreqArray, ExceptionLowerFreqBandModeArray, ExceptionUpperFreqBandModeArray,
                                    ref exceptionLowerStartPoint, ref exceptionUpperStartPoint, ref exceptionLowerStopPoint, ref exceptionUpperStopPoint,
                                    ref exceptionLowerPointModeList, ref exceptionUpperPointModeList, ref numOfLowerExceptionPoints, ref numOfUpperExceptionPoints
                                    );

                                ExceptionLowerStartPoint = exceptionLowerStartPoint;
                                ExceptionUpperStartPoint = exceptionUpperStartPoint;
                                ExceptionLowerStopPoint = exceptionLowerStopPoint;
                                ExceptionUpperStopPoint = exceptionUpperStopPoint;
                                ExceptionLowerPointModeList = exceptionLowerPointModeList;
                                ExceptionUpperPointModeList = exceptionUpperPointModeList;
                                NumOfLowerExceptionPoints = numOfLowerExceptionPoints;
                                NumOfUpperExceptionPoints = numOfUpperExceptionPoints;
                            }

                            // Intermod compensation applies only to multicarrier configurations.
                            if (GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers))
                            {
                                if (MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive)
                                {
                                    double f1, f2;

                                    // Adaptive mode treats the allocation as non-contiguous and
                                    // compensates twice: first the outer region between the lowest
                                    // and highest carriers, with frequencies converted to absolute
                                    // values relative to the reference carrier.
                                    f1 = CarrierFrequencyOffsetList[0] - CarrierFrequencyOffsetList[RefCarrier - 1] + CenterFrequency;
                                    f2 = CarrierFrequencyOffsetList[NumOfCarriers - 1] - CarrierFrequencyOffsetList[RefCarrier - 1] + CenterFrequency;
                                    CompensateTraceForIMFreq(SweptSpan, m_sweptPointInterval, InterModFreqList, f1, f2, GsmCarrFreqAllocation.NonContiguous, NonContiguousRegion.Outer);

                                    // Then the inner region, bounded by the carrier at
                                    // CarrFreqAllocBreakPt and the one just below it in the list,
                                    // taken as the edges of the gap between the two carrier
                                    // groups.
                                    f1 = CarrierFrequencyOffsetList[CarrFreqAllocBreakPt] - CarrierFrequencyOffsetList[RefCarrier - 1] + CenterFrequency;
                                    f2 = CarrierFrequencyOffsetList[CarrFreqAllocBreakPt - 1] - CarrierFrequencyOffsetList[RefCarrier - 1] + CenterFrequency;
                                    CompensateTraceForIMFreq(SweptSpan, m_sweptPointInterval, InterModFreqList, f1, f2, GsmCarrFreqAllocation.NonContiguous, NonContiguousRegion.Inner);
                                }
                                else
                                {
                                    // Other modes use the stored extreme carrier frequencies and
                                    // the configured allocation and region directly.
                                    CompensateTraceForIMFreq(SweptSpan, m_sweptPointInterval, InterModFreqList, m_lowerMostCarrFreq, m_upperMostCarrFreq, CarrFreqAllocation, NonContiguousRegionSelection);
                                }
                            }

                            // Exception ranges are written back last, after the intermod
                            // compensation, by copying exception-trace points into the spectrum
                            // trace.
                            if (MultiCarrierLimitException && TestLimitExceptionRuleType != TestLimitExceptionType.Adaptive)
                            {
                                GenerateSweptSpectrumTraceForException(ExceptionLowerStartPoint, ExceptionLowerStopPoint, SweptSpectrumTrace, m_sweptExcepTempAvgTrace);
                                GenerateSweptSpectrumTraceForException(ExceptionUpperStartPoint, ExceptionUpperStopPoint, SweptSpectrumTrace, m_sweptExcepTempAvgTrace);
                            }
                        }
                    }
                }
                else
                {
                    SweptSpectrumTrace = AverageSweptTrace(m_sweepAcqHandler.ExData.InnerObject, m_sweptAverageTrace, m_sweptTempTrace, m_sweptTempAverageTrace);
                }

                // The count is incremented after averaging, so the progress formulas and the
                // completion check below see the number of finished averages.
                m_averageCount++;
                
                if (BtsClass == GsmBtsClass.Bspc)
                {
                    if (MeasTypeSelection == MeasType.Modulation)
                    {
                        if (!WidebandNoise && MultiCarrierLimitException)
                        {
                            m_sweptExcepNarrowProgressCounter++;
                            // Scan averages are weighted nine units each and reference
                            // acquisitions one unit each; the burst-based term NumOfCarriers *
                            // AverageBursts is added for Bspc. Example: counter 2, reference
                            // counter 30, 3 carriers, 10 bursts and m_total 200 give 100 * (18 +
                            // 30 + 30) / 200 = 39%.
                            AveragePercentage = 100.0 * (m_sweptExcepNarrowProgressCounter * 9 + m_sweptRefMeasProgressCounter + NumOfCarriers * AverageBursts) / m_total;
                        }
                        else if (MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive)
                        {
                            // Adaptive progress also counts the extra scans already finished, each
                            // worth m_averageNumber averages of nine units.
                            AveragePercentage = 100.0 * (m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive * m_averageNumber * 9 + m_averageCount * 9 + m_sweptRefMeasProgressCounter + NumOfCarriers * AverageBursts) / m_total;
                        }
                        else
                        {
                            // Example: m_averageCount 4, reference counter 30, 2 carriers, 10
                            // bursts and m_total 150 give 100 * (36 + 30 + 20) / 150 = 57.3%.
                            AveragePercentage = 100.0 * (m_averageCount * 9 + m_sweptRefMeasProgressCounter + NumOfCarriers * AverageBursts) / m_total;
                        }
                    }
                    else
                    {
                        // For non-modulation Bspc measurements each scan average counts as one
                        // unit, plus twice the burst term.
                        AveragePercentage = 100.0 * (m_averageCount + 2 * NumOfCarriers * AverageBursts) / m_total;
                    }
                }
                else
                {
                    if (MeasTypeSelection == MeasType.Modulation)
                    {
                        // Example for non-Bspc modulation: m_averageCount 3, reference counter 5
                        // and m_total 50 give 100 * (27 + 5) / 50 = 64%.
                        AveragePercentage = 100.0 * (m_averageCount * 9 + m_sweptRefMeasProgressCounter) / m_total;
                    }
                    else
                    {
                        AveragePercentage = 100.0 * m_averageCount / m_total;
                    }
                }

                // Partial updates are raised only while averaging is enabled and the measurement
                // has not been aborted.
                if ((!m_Aborted) && (AverageState))
                    EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);

                // All averages for this pass are done; choose the next pass, resetting the count
                // so the next pass averages from zero.
                if (m_averageCount == m_averageNumber)
                {
                    if (MeasTypeSelection == MeasType.Modulation && BtsClass == GsmBtsClass.Bspc)
                    {
                        // Start the narrow exception pass; ExecuteSweptMeas recomputes settings
                        // and the next result is averaged into the exception buffers.
                        if (!WidebandNoise && MultiCarrierLimitException && !m_sweptFreqScanMeasuredFor30kRbwForException)
                        {
                            m_sweptFreqScanMeasuredFor30kRbwForException = true;
                            m_averageCount = 0;

                            ExecuteSweptMeas();
                        }
                        else if (WidebandNoise && MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                            && CarrFreqAllocation == GsmCarrFreqAllocation.Contiguous && !m_sweptFreqScanMeasuredFor30kRbwForAdaptive)
                        {
                            // Count 1 records one extra adaptive scan finished, which the progress
                            // formula above multiplies by m_averageNumber.
                            m_sweptFreqScanMeasuredFor30kRbwForAdaptive = true;
                            m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive = 1;
                            m_averageCount = 0;

                            ExecuteSweptMeas();
                        }
                        else if (WidebandNoise && MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                            && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous
                            && !m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive && !m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive)
                        {
                            // The lower scan flag is set first, so the next result is taken as the
                            // upper scan.
                            m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive = true;
                            m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive = 1;
                            m_averageCount = 0;

                            ExecuteSweptMeas();
                        }
                        else if (WidebandNoise && MultiCarrierLimitException && TestLimitExceptionRuleType == TestLimitExceptionType.Adaptive
                            && CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguous
                            && m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive && !m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive)
                        {
                            // Count 2 covers both extra scans; the next pass falls through to the
                            // main wideband trace.
                            m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive = true;
                            m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive = 2;
                            m_averageCount = 0;

                            ExecuteSweptMeas();
                        }
                        else
                        {
                            // All pass flags are cleared before completion so the next measurement
                            // begins again with the first pass.
                            m_sweptFreqScanMeasuredFor30kRbwForException = false;
                            m_sweptFreqScanMeasuredFor30kRbwForAdaptive = false;
                            m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive = false;
                            m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive = false;
                            m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive = 0;

                            PublishMacCompleteEvent();
                        }
                    }
                    else
                    {
                        // Measurements without extra passes clear the same flags and complete
                        // after a single scan pass.
                        m_sweptFreqScanMeasuredFor30kRbwForException = false;
                        m_sweptFreqScanMeasuredFor30kRbwForAdaptive = false;
                        m_sweptLowerFreqScanMeasuredFor30kRbwForAdaptive = false;
                        m_sweptUpperFreqScanMeasuredFor30kRbwForAdaptive = false;
                        m_sweptFreqScanMeasuredCountFor30kRbwForAdaptive = 0;

                        PublishMacCompleteEvent();
                    }
                }
            }
            else
            {
                // When this flag is set, the first result is dropped without processing and one
                // more acquisition is started; only the following result is used.
                if (m_sweptReferencePowerBlankAcq)
                {
                    m_sweptReferencePowerBlankAcq = false;

                    if (m_Aborted)
                        return;

                    m_sweepAcqHandler.Execute();
                    return;
                }

                //
                // Output results for simplified ORFS measurement
                //
                /////////////////////////////////////////
                // Sweep Abs
                TraceUnit dUnit = TraceUnit.Log;
                // Number of valid points the handler actually returned in this acquisition.
                int validPoints = m_sweepAcqHandler.NumValidBuckets;

                //Arm issue for ORFS.			
                if (validPoints < DtdSweptPoints)
                {
                    // Too few points means the result is dropped: the full setup and acquisition
                    // are repeated for the same carrier and RBW, and m_averageCount is not
                    // advanced.
                    System.Diagnostics.Trace.WriteLine("ProcessSingleOffsetResults(): SASweepAcqHandler.NumValidBuckets is too small. (value = " + validPoints + ")");
                    ExecuteSweptMeas();
                    return;
                }

                // As in the scan phase, the next reference acquisition is started before this one
                // is processed, as long as more averages remain.
                if (m_averageCount + 1 < m_averageNumber)
                {
                    if (m_Aborted)
                        return;

                    m_sweepAcqHandler.Execute();
                }

                // The trace is sized to the returned point count, and the copy is skipped for an
                // empty buffer.
                m_dtdTrace.Resize(validPoints);

                // Check for Zero-Length Trace
                if (m_sweepAcqHandler.ExData.Length > 0)
                {
                    m_sweepAcqHandler.ExData.CopyTo(m_dtdTrace);
                }
                // The actual sweep time reported by the handler is kept for this result.
                m_actualSweepTime = m_sweepAcqHandler.ActualSweepTime;

                // Copy the swept trace into m_Trace
                //
                if (m_averageCount != m_averageNumber - 1)
                {
                    // Intermediate averages pass to CalcResults the RBW of the pass in progress,
                    // from the same flag order ExecuteSweptMeas used, with 30 kHz for non-Bspc.
                    double measRbw = 30e3;
                    if (BtsClass == GsmBtsClass.Bspc)
                    {
                        if (!m_sweptReferencePowerMeasuredFor30kRbw) measRbw = 30e3;
                        else if (!m_sweptReferencePowerMeasuredFor100kRbw) measRbw = 100e3;
                        else if (!m_sweptReferencePowerMeasuredFor300kRbw) measRbw = 300e3;
                    }
                    else measRbw = 30e3;

                    //If it is the average count (m_averageCount) is not the last one (averageNumber - 1), 
                    //then just call CalcResults and do not proceed to the process necessary for the last one.
                    CalcResults(m_dtdTrace, dUnit, m_info[0], 0, measRbw, measRbw, false, m_averageNumber);

                    // The reference progress counter also advances on every acquisition, so with
                    // m_averageNumber 10 and 3 carriers one RBW pass adds 30 units.
                    m_averageCount++;
                    m_sweptRefMeasProgressCounter++;

                    if (BtsClass == GsmBtsClass.Bspc)
                    {
                        AveragePercentage = 100.0 * (m_sweptRefMeasProgressCounter + NumOfCarriers * AverageBursts) / m_total;
                    }
                    else
                    {
                        AveragePercentage = 100.0 * m_sweptRefMeasProgressCounter / m_total;
                    }

                    if ((!m_Aborted) && (AverageState))
                    {
                        EventHelper.SafeInvokeEvent(AvgCounterUpdated, this, EventArgs.Empty);
                    }
                }
                else
                {
                    //If it is the average count (m_averageCount) is the last one (averageNumber - 1), 
                    //then call CalcResults and process all of the necessary for the last one.
                    if (BtsClass == GsmBtsClass.Bspc)
                    {
                        // On the last average, the first ModDBm value from CalcResults becomes the
                        // reference power of the current carrier in the list for the current RBW.
                        if (!m_sweptReferencePowerMeasuredFor30kRbw)
                        {
                            // Handle the final measurement for 30kHz RBW case
                            CalcResults(m_dtdTrace, dUnit, m_info[0], 0, 30e3, 30e3, false, m_averageNumber);
                            ModCarrRefPowerList[m_sweptReferencePowerCarrierIndex] = m_info[0].ModDBm[0];                            
                        }
                        else if (!m_sweptReferencePowerMeasuredFor100kRbw)
                        {
                            // Handle the final measurement for m_measRbw = 100kHz case
                            CalcResults(m_dtdTrace, dUnit, m_info[0], 0, 100e3, 100e3, false, m_averageNumber);
                            ModCarrRefPowerFor100kRbwList[m_sweptReferencePowerCarrierIndex] = m_info[0].ModDBm[0];
                        }
                        else if (!m_sweptReferencePowerMeasuredFor300kRbw)
                        {
                            // Handle the final measurement for m_measRbw = 300kHz case
                            CalcResults(m_dtdTrace, dUnit, m_info[0], 0, 300e3, 300e3, false, m_averageNumber);
                            ModCarrRefPowerFor300kRbwList[m_sweptReferencePowerCarrierIndex] = m_info[0].ModDBm[0];
                        }

                        // Moving to the next carrier; the check below resets this index when it
                        // reaches NumOfCarriers.
                        m_sweptReferencePowerCarrierIndex++;
                    }
                    else
                    {
                        // For BSS case
                        // Handle the final measurement
                        CalcResults(m_dtdTrace, dUnit, m_info[0], 0, 30e3, 30e3, false, m_averageNumber);
                        // Non-Bspc measures only one reference, at 30 kHz RBW, in slot 0.
                        ModCarrRefPowerList[0] = m_info[0].ModDBm[0];

                        // The 100 kHz and 300 kHz slots are filled with -999.0 because those
                        // passes are not run for this class.
                        ModCarrRefPowerFor100kRbwList[0] = -999.0;
                        ModCarrRefPowerFor300kRbwList[0] = -999.0;
                    }

                    m_sweptRefMeasProgressCounter++;

                    if (BtsClass == GsmBtsClass.Bspc)
                    {
                        AveragePercentage = 100.0 * (m_sweptRefMeasProgressCounter + NumOfCarriers * AverageBursts) / m_total;
                    }
                    else
                    {
                        AveragePercentage = 100.0 * m_sweptRefMeasProgressCounter / m_total;
                    }

                    if ((!m_Aborted) && (AverageState))
                    {
                        EventHelper.SafeInvokeEvent(AvgCounterUpdated, this, EventArgs.Empty);
                    }

                    if (BtsClass == GsmBtsClass.Bspc)
                    {
                        // An RBW pass ends only after every carrier has been measured; until then
                        // the next call measures the next carrier at the same RBW.
                        if (m_sweptReferencePowerCarrierIndex == NumOfCarriers)
                        {
                            if (!m_sweptReferencePowerMeasuredFor30kRbw)
                            {
                                // Switch to the 100 kHz pass and restart from carrier 0; ModRbw
                                // and ModVbw in m_info[0] follow the RBW of the next pass.
                                m_sweptReferencePowerMeasuredFor30kRbw = true;
                                m_sweptReferencePowerCarrierIndex = 0;
                                m_info[0].ModRbw = 100e3;
                                m_info[0].ModVbw = 100e3;
                            }
                            else if (!m_sweptReferencePowerMeasuredFor100kRbw)
                            {
                                m_sweptReferencePowerMeasuredFor100kRbw = true;
                                m_sweptReferencePowerCarrierIndex = 0;
                                m_info[0].ModRbw = 300e3;
                                m_info[0].ModVbw = 300e3;
                            }
                            else if (!m_sweptReferencePowerMeasuredFor300kRbw)
                            {
                                m_sweptReferencePowerMeasuredFor300kRbw = true;
                            }

                    
                            // After the 300 kHz pass, reference measurement is finished and
                            // m_info[0] is restored to 30 kHz for the frequency scan.
                            if (m_sweptReferencePowerMeasuredFor30kRbw && m_sweptReferencePowerMeasuredFor100kRbw && m_sweptReferencePowerMeasuredFor300kRbw)
                            {
                                m_sweptReferencePowerMeasured = true;
                                m_info[0].ModRbw = 30e3;
                                m_info[0].ModVbw = 30e3;
                            }
                        }
                    }
                    else
                    {
                        // Non-Bspc completes reference measurement after its single 30 kHz
                        // reference.
                        m_sweptReferencePowerMeasured = true;
                    }
                    
                    // The count restarts for the next carrier, RBW or scan pass, and the recursive
                    // call starts that acquisition.
                    m_averageCount = 0;

                    ExecuteSweptMeas();
                }
            }
        }

        /// <summary>
        /// Copies every point j from each start index up to its stop index, inclusive and
        /// ascending, from the exception-averaged trace into the spectrum trace. Points outside the
        /// shorter of the two traces are skipped, so out-of-range indices are ignored instead of
        /// throwing.
        /// </summary>
        private void GenerateSweptSpectrumTraceForException(int[] exceptionStartPoint, int[] exceptionStopPoint,
            ArraySegmentEx<float> sweptSpectrumTrace, ArraySegmentEx<float> sweptExcepTempAvgTrace)
        {
            // Nothing is copied when there are no start points or when the start and stop arrays
            // differ in length.
            if (exceptionStartPoint == null || exceptionStartPoint.Length != exceptionStopPoint.Length)
                return;

            int minNumOfPoints = Math.Min(sweptSpectrumTrace.Count, sweptExcepTempAvgTrace.Count);
            for (int i = 0; i < exceptionStartPoint.Length; i++)
            {
                // Example: start {10}, stop {12} and both traces of 1001 points copy points 10, 11
                // and 12.
                for (int j = exceptionStartPoint[i]; j <= exceptionStopPoint[i]; j++)
                {
                    if (0 <= j && j < minNumOfPoints)
                        sweptSpectrumTrace[j] = sweptExcepTempAvgTrace[j];
                }
            }
        }

        /// <summary>
        /// Flattens each narrow exception band in the trace to its mean level and returns the point
        /// ranges it changed. Lower-band offsets are measured from the upper-most carrier and
        /// upper-band offsets, which are handled as negative values, from the lower-most carrier.
        /// Each band spans its exception frequency ±100 kHz, limited to offsets between 600 kHz and
        /// 1.8 MHz, and is mapped to trace indices around the centre point.
        /// </summary>
        private void CompensateInnerTraceForExceptionNarrow(ArraySegmentEx<float> trace, double span, 
            double lowerMostFreqOffset, double upperMostFreqOffset,
            double[] exceptionLowerFreqArray, double[] exceptionUpperFreqArray, 
            int[] exceptionLowerFreqBandModeArray, int[] exceptionUpperFreqBandModeArray, 
            ref int[] exceptionLowerStartPoint, ref int[] exceptionUpperStartPoint, 
            ref int[] exceptionLowerStopPoint, ref int[] exceptionUpperStopPoint, 
            ref int[] exceptionLowerPointModeList, ref int[] exceptionUpperPointModeList, 
            ref int numOfLowerExceptionPoints, ref int numOfUpperExceptionPoints,
            ModAverage modulationAverageMethod)
        {
            List<int> exceptionStartPointList = new List<int>();
            List<int> exceptionStopPointList = new List<int>();
            List<int> exceptionPointModeList = new List<int>();

            int numOfPoints = trace.Length;
            // The point spacing comes from SweptSpan over numOfPoints - 1 intervals. Example: a 4
            // MHz span with 1001 points gives 4 kHz per point.
            double pointInterval = SweptSpan / (numOfPoints - 1);
            bool lastOne = false;

            // Lower band
            for (int exceptionIndex = 0; exceptionIndex < exceptionLowerFreqArray.Length; exceptionIndex++)
            {
                // The band starts 100 kHz below the exception frequency and is moved up to 600 kHz
                // if lower; because the exceptions are scanned in order, the first start at or
                // beyond 1.8 MHz stops the loop and ignores the rest.
                double freqOffset = exceptionLowerFreqArray[exceptionIndex] - 100e3;
                if (freqOffset < 600e3)
                {
                    freqOffset = 600e3;
                }
                else if (freqOffset >= 1.8e6)
                {
                    break;
                }

                // Rounded to the nearest point by ceil(x - 0.5) from the centre index. Example:
                // 1001 points, 4 kHz spacing, upper-most offset 0 and an exception at 800 kHz give
                // start offset 700 kHz and index 500 + ceil(174.5) = 675.
                int index = numOfPoints / 2 + (int)(Math.Ceiling((upperMostFreqOffset + freqOffset) / pointInterval - 0.5));
                if (index > numOfPoints - 1)
                {
                    break;
                }

                // The band ends 100 kHz above the exception frequency; an end at or past 1.8 MHz
                // is capped there and marked so the stop point is pulled back by one. Example:
                // exception 1.75 MHz is capped to 1.8 MHz, giving 500 + 450 = 950, then 949.
                freqOffset = exceptionLowerFreqArray[exceptionIndex] + 100e3;
                if (freqOffset >= 1.8e6)
                {
                    freqOffset = 1.8e6;
                    lastOne = true;
                }
                int indexStop = numOfPoints / 2 + (int)(Math.Ceiling((upperMostFreqOffset + freqOffset) / pointInterval - 0.5));
                // The stop point is limited to the last trace point.
                indexStop = (indexStop >= (numOfPoints - 1)) ? numOfPoints - 1 : indexStop;
                if (lastOne)
                {
                    indexStop--;
                    lastOne = false;
                }
                    

                exceptionStartPointList.Add(index);
                exceptionStopPointList.Add(indexStop);
                // Each band records its start, stop and the band mode given for that exception.
                exceptionPointModeList.Add(exceptionLowerFreqBandModeArray[exceptionIndex]);

                // Mean over points index..indexStop. With PowerAverage, each dB value is converted
                // to linear power after subtracting the volts-squared-to-dBm offset, then the mean
                // is converted back; otherwise the dB values are averaged directly. Example with
                // offset 0: -50 and -60 dB give linear 1e-5 and 1e-6, mean 5.5e-6, or -52.6 dB,
                // against -55 dB for the plain mean.
                int count = 0;
                float averageDecade = 0;
                for (int j = index; j <= indexStop; j++)
                {
                    if (modulationAverageMethod == ModAverage.PowerAverage)
                    {
                        float powMW = (float)Math.Pow(10, ((trace[j]) - ActiveInput.GetVoltsSqToDbm()) / 10);
                        averageDecade = averageDecade + powMW;
                    }
                    else
                    {
                        averageDecade = averageDecade + trace[j];
                    }
                    
                    count++;
                }

                double averagePower;
                if (count != 0)
                {
                    averagePower = (averageDecade / count);
                    if (modulationAverageMethod == ModAverage.PowerAverage)
                    {
                        averagePower = (10 * Math.Log10(averagePower)) + ActiveInput.GetVoltsSqToDbm();
                    }
                }
                else
                {
                    // No points were summed when the stop lies before the start; the level at the
                    // start index is used and the fill loop below then writes nothing.
                    averagePower = trace[index];
                }                

                // Every point of the band is overwritten with the mean, producing a flat level
                // across the exception band.
                for (int j = index; j <= indexStop; j++)
                {
                    trace[j] = (float)averagePower;
                }
            }

            // Lower-band results are returned and the shared lists are cleared so the upper band
            // can reuse them.
            exceptionLowerStartPoint = exceptionStartPointList.ToArray();
            exceptionLowerStopPoint = exceptionStopPointList.ToArray();
            exceptionLowerPointModeList = exceptionPointModeList.ToArray();
            numOfLowerExceptionPoints = exceptionLowerStartPoint.Length;
            exceptionStartPointList.Clear();
            exceptionStopPointList.Clear();
            exceptionPointModeList.Clear();

            // Upper band
            lastOne = false;
            for (int exceptionIndex = 0; exceptionIndex < exceptionUpperFreqArray.Length; exceptionIndex++)
            {
                // Upper-band exceptions are handled as negative offsets, so the start lies 100 kHz
                // nearer the carrier; a start closer than 600 kHz is moved out to -600 kHz, and
                // the first start at or beyond 1.8 MHz ends the loop.
                double freqOffset = exceptionUpperFreqArray[exceptionIndex] + 100e3;
                double freqOffsetAbs = Math.Abs(freqOffset);
                if (freqOffsetAbs < 600e3)
                {
                    freqOffset = -600e3;
                }
                else if (freqOffsetAbs >= 1.8e6)
                {
                    break;
                }

                // Rounded with floor(x + 0.5) on the negative side of the centre. Example: 1001
                // points, 4 kHz spacing, lower-most offset 0 and an exception at -800 kHz give
                // start -700 kHz and index 500 + floor(-174.5) = 325.
                int index = numOfPoints / 2 + (int)(Math.Floor((lowerMostFreqOffset + freqOffset) / pointInterval + 0.5));
                // A start at or before point 0 ends the loop, so this and any later upper
                // exceptions are not processed.
                if (index <= 0)
                {
                    break;
                }

                // The band end lies 100 kHz further out; at or beyond 1.8 MHz it is capped at -1.8
                // MHz and marked so the stop point moves one point back toward the carrier.
                freqOffset = exceptionUpperFreqArray[exceptionIndex] - 100e3;
                if (Math.Abs(freqOffset) >= 1.8e6)
                {
                    freqOffset = -1.8e6;
                    lastOne = true;
                }

                // Example: -900 kHz gives 500 + floor(-224.5) = 275; negative results are limited
                // to point 0.
                int indexStop = numOfPoints / 2 + (int)(Math.Floor((lowerMostFreqOffset + freqOffset) / pointInterval + 0.5));
                indexStop = (indexStop < 0) ? 0 : indexStop;
                if (lastOne)
                {
                    indexStop++;
                    lastOne = false;
                }

                exceptionStartPointList.Add(index);
                exceptionStopPointList.Add(indexStop);
                exceptionPointModeList.Add(exceptionUpperFreqBandModeArray[exceptionIndex]);

                int count = 0;
                float averageDecade = 0;
                // Upper bands run downward from the start index to the stop index, so here start
                // is the larger index; the same averaging rules as the lower band apply.
                for (int j = index; j >= indexStop; j--)
                {
                    if (modulationAverageMethod == ModAverage.PowerAverage)
                    {
                        float powMW = (float)Math.Pow(10, ((trace[j]) - ActiveInput.GetVoltsSqToDbm()) / 10);
                        averageDecade = averageDecade + powMW;
                    }
                    else
                    {
                        averageDecade = averageDecade + trace[j];
                    }
                    
                    count++;
                }

                double averagePower;
                if (count != 0)
                {
                    averagePower = (averageDecade / count);
                    if (modulationAverageMethod == ModAverage.PowerAverage)
                    {
                        averagePower = (10 * Math.Log10(averagePower)) + ActiveInput.GetVoltsSqToDbm();
                    }
                }
                else
                {
                    averagePower = trace[index];
                }

                for (int j = index; j >= indexStop; j--)
                {
                    trace[j] = (float)averagePower;
                }
            }

            // Upper-band ranges are returned with start above stop, in the same order as the
            // exceptions that produced them.
            exceptionUpperStartPoint = exceptionStartPointList.ToArray();
            exceptionUpperStopPoint = exceptionStopPointList.ToArray();
            exceptionUpperPointModeList = exceptionPointModeList.ToArray();
            numOfUpperExceptionPoints = exceptionUpperStartPoint.Length;
        }

    }
}
