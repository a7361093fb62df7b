/*
 * Turns the per-subframe analysis outputs in a shared IVariables store into the "Calculated..."
 * results that are shown to the user. CalcResults keeps the store in m_variables, then runs the
 * SOA stage and then the DSP stage. The order matters because the DSP stage reads
 * CalculatedTimeSlotIndex and CalculatedTimeOffsetV, which the SOA stage writes. The SOA stage
 * cuts the selected subframe out of whole-capture vectors, using negative infinity or zero when a
 * source is too short. It then finds the first active slot, extracts the I/Q and dB envelope
 * traces from that point, and converts slot timings to chips against the chosen reference. The DSP
 * stage turns global dB impairments into linear ratios, copies peak code-domain error results for
 * non-sync slots, and builds the normalized or raw I/Q trace.
 */
using System;
using System.Xml.Serialization;
using Agilent.Common.MemoryManager;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.TMFrameworkInternal;
using PE = Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
    // This class wraps the result calculation functions.
    public class TdEvmCalculateResult
    {
        /// <summary>
        /// Seconds subtracted from each absolute slot time under trigger timing reference, except
        /// for video high-level-duration triggers.
        /// </summary>
        public const double TrigDelayMargin = 0.0001;
        /// <summary>
        /// Capacity of the filtered subframe buffer, and the stride between subframes in the
        /// whole-capture filtered vector.
        /// </summary>
        const int MaxPotentialSubframePointCount = 25728;
        /// <summary>
        /// Stride of the per-slot vectors: subframe s owns entries s*9 through s*9+8, so subframe 2
        /// uses indices 18 to 26.
        /// </summary>
        const int NumberSlotsASubframe = 9;
        /// <summary>
        /// Used to size the capture in samples and to remove the analysis subframe's start time
        /// from absolute slot times.
        /// </summary>
        const double subframeDurationInSeconds = 0.005;
        /// <summary>
        /// Chips per second; multiplying seconds by it gives chips, and 7.8125e-07 below is its
        /// reciprocal, one chip in seconds.
        /// </summary>
        const double chipRate = 1.28e6;
        IVariables m_variables;
        /// <summary>
        /// Nominal chip offset of each slot's start inside the subframe, indexed in the same order
        /// as the per-slot vectors.
        /// </summary>
        static readonly int[] SlotBoundary = new int[9]{0, 864, 1056, 1216, 2080, 2944, 3808, 4672, 5536};
        /// <summary>
        /// Maps a code level index to its spreading length, the inverse of
        /// SpreadCodeLengthToCodeLevel for lengths 1 to 16.
        /// </summary>
        static readonly int[] CodeLevelTable = new int[5]{1, 2, 4, 8, 16};
        static readonly Complex Rot45Deg = EngMath.Exp(new Complex(0, 45 * (Math.PI / 180)));

        /// <summary>
        /// Compared against the integer TdscdmaRelativeTimingReference variable, so the numeric
        /// values must stay as they are.
        /// </summary>
        public enum TimingRefType
        {
            Trigger = 0,
            DwPTS = 1,
            UpPTS = 2
        }

        #region Public Functions
        // Calculate results
        public void CalcResults(IVariables variables)
        {
            // Every helper reads through this field, so it must be assigned before either stage
            // runs.
            m_variables = variables;
            CalcSoaResults();
            CalcDspResults();
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Copies the analysis subframe's slice out of each whole-capture vector into the
        /// fixed-size Calculated vectors, derives the DwPTS and UpPTS flags and the slot index, and
        /// ends with CalcCaptureTimeResults, which needs all of these.
        /// </summary>
        private void CalcSoaResults()
        {
            float[] tempVec;
            double[] cmpyVector;
            int[] cmpyIarray;
            int subframe = (int)m_variables["AnalysisSubFrame"].Value;
            // Start of the subframe inside the filtered vector; for example, subframe 1 starts at
            // sample 25728.
            int arraySubframePttn = subframe*MaxPotentialSubframePointCount;

            // Filter
            ArraySegmentEx<float> TdCdFilteredResampledSubFrame = m_variables["TdscdmaFilteredResampledSubFrameV"].Value as ArraySegmentEx<float>;
            ArraySegmentEx<float> filtered = m_variables["CalculatedFilteredSubFrameV"].Value as ArraySegmentEx<float>;
            // The buffer is forced to full capacity so that every index written below exists and
            // the displayed length is constant.
            if (filtered.Length != MaxPotentialSubframePointCount)
            {
                filtered.Resize(MaxPotentialSubframePointCount);
            }
            var endIndex = arraySubframePttn+MaxPotentialSubframePointCount;
            // The slice is copied only when the whole subframe exists in the source; otherwise
            // every point becomes negative infinity, so no partial data is shown.
            if (TdCdFilteredResampledSubFrame.Length >= endIndex)
            {
                for (int n = 0; n < MaxPotentialSubframePointCount; n++)
                {
                    filtered[n] = TdCdFilteredResampledSubFrame[n+arraySubframePttn];
                }
            }
            else
            {
                for (int n = 0; n < MaxPotentialSubframePointCount; n++)
                {
                    filtered[n] = float.NegativeInfinity;
                }
            }
            // Conversion of the TD power values into double-type arrays.
            tempVec = (float[])m_variables["TotalSignalPowerInDBmV"].Value;
            cmpyVector = (double[])m_variables["CalculatedTotalPwrV"].Value;
            // One past the last slot of this subframe; for example, subframe 1 needs a source of
            // at least 18 entries.
            endIndex = subframe*NumberSlotsASubframe + NumberSlotsASubframe;
            if (tempVec.Length >= endIndex)
            {
                for (int n = 0; n < NumberSlotsASubframe; n++)
                {
                    // Float dB values are widened to double; the destination arrays are expected
                    // to hold at least nine entries.
                    cmpyVector[n] = tempVec[n + subframe * NumberSlotsASubframe];
                }
            }
            else
            {
                for (int n = 0; n < NumberSlotsASubframe; n++)
                {
                    cmpyVector[n] = double.NegativeInfinity;
                }
            }
            // The midamble, left-half data and right-half data powers below follow the same
            // slice-or-negative-infinity pattern as the total power.
            tempVec = (float[])m_variables["TotalSignalMidAmblePowerInDBmV"].Value;
            cmpyVector = (double[])m_variables["CalculatedMidPwrV"].Value;
            endIndex = subframe*NumberSlotsASubframe + NumberSlotsASubframe;
            if (tempVec.Length >= endIndex)
            {
                for (int n = 0; n < NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = tempVec[n + subframe * NumberSlotsASubframe];
                }
            }
            else
            {
                for (int n = 0;n < NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = double.NegativeInfinity;
                }
            }

            tempVec = (float[])m_variables["TotalSignalLHDataPowerInDBmV"].Value;
            cmpyVector = (double[])m_variables["CalculatedLHDatPwrV"].Value;
            endIndex = subframe*NumberSlotsASubframe + NumberSlotsASubframe;
            if (tempVec.Length >= endIndex)
            {
                for (int n = 0; n < NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = tempVec[n + subframe * NumberSlotsASubframe];
                }
            }
            else
            {
                for (int n = 0;n < NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = double.NegativeInfinity;
                }
            }

            tempVec = (float[])m_variables["TotalSignalRHDataPowerInDBmV"].Value;
            cmpyVector = (double[])m_variables["CalculatedRHDatPwrV"].Value;
            endIndex = subframe*NumberSlotsASubframe + NumberSlotsASubframe;
            if (tempVec.Length >= endIndex)
            {
                for (int n = 0; n < NumberSlotsASubframe; n++)
                {
                    cmpyVector[n] = tempVec[n + subframe * NumberSlotsASubframe];
                }
            }
            else
            {
                for (int n = 0; n < NumberSlotsASubframe; n++)
                {
                    cmpyVector[n] = double.NegativeInfinity;
                }
            }

            // Conversion of the timing offset values into a double-type array.

            tempVec = (float[])m_variables["TdscdmaSubFrameRoughTimingV"].Value;
            // Rough per-slot timing, copied here as a starting value; CalcCaptureTimeResults
            // overwrites it when any slot is active.
            cmpyVector = (double[])m_variables["CalculatedTimeOffsetV"].Value;
            endIndex = subframe*NumberSlotsASubframe + NumberSlotsASubframe;
            if (tempVec.Length >= endIndex)
            {
                for(int n = 0;n<NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = tempVec[n + subframe * NumberSlotsASubframe];
                }
            }
            else
            {
                for(int n = 0;n<NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = double.NegativeInfinity;
                }
            }

            tempVec = (float[])m_variables["TdscdmaAbsSubFrameRoughTimingV"].Value;
            // Absolute slot times in seconds; CalcCaptureTimeResults uses them to locate the first
            // active slot and to compute trigger-referenced offsets.
            cmpyVector = (double[])m_variables["CalculatedTimeOffsetAbsV"].Value;
            endIndex = subframe*NumberSlotsASubframe + NumberSlotsASubframe;
            if (tempVec.Length >= endIndex)
            {
                for(int n = 0;n<NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = tempVec[n + subframe * NumberSlotsASubframe];
                }
            }
            else
            { 
                for(int n = 0;n<NumberSlotsASubframe;n++)
                {
                    cmpyVector[n] = double.NegativeInfinity;
                }
            }

            tempVec = (float[])m_variables["ActiveSlotIndicatorV"].Value;
            cmpyIarray = (int[])m_variables["CalculatedActiveSlotFlagV"].Value;
            endIndex =  subframe*NumberSlotsASubframe + NumberSlotsASubframe-1;
            if (tempVec.Length >= endIndex)
            {
                for (int n = 0; n < NumberSlotsASubframe; n++)
                {
                    // The float indicator is truncated to int, and later code treats only an exact
                    // 1 as active.
                    cmpyIarray[n] = (int)tempVec[n + subframe * NumberSlotsASubframe];
                }
            }
            else
            {
                // With every slot marked inactive, CalcCaptureTimeResults skips I/Q extraction and
                // timing conversion.
                for (int n = 0; n < NumberSlotsASubframe; n++)
                {
                    cmpyIarray[n] = 0;
                }
            }
           
            // Convert to bool type
            m_variables["CalculatedDwptsActiveFlag"].Value = (cmpyIarray[1] == 1 ? true : false);
            m_variables["CalculatedUpptsActiveFlag"].Value = (cmpyIarray[2] == 1 ? true : false);

            // set the time slot that is undergoing analysis
            switch ((int)m_variables["TdTimeSlot"].Value)
            {
                // Maps the user's slot selection to a position in the per-slot vectors: selections
                // 1 to 6 map to 3 to 8, selections 7 and 8 map to 1 and 2, and unknown values fall
                // back to 0. For example, selection 3 gives index 5.
                case 0: m_variables["CalculatedTimeSlotIndex"].Value = 0; break;
                case 1: m_variables["CalculatedTimeSlotIndex"].Value = 3; break;
                case 2: m_variables["CalculatedTimeSlotIndex"].Value = 4; break;
                case 3: m_variables["CalculatedTimeSlotIndex"].Value = 5; break;
                case 4: m_variables["CalculatedTimeSlotIndex"].Value = 6; break;
                case 5: m_variables["CalculatedTimeSlotIndex"].Value = 7; break;
                case 6: m_variables["CalculatedTimeSlotIndex"].Value = 8; break;
                case 7: m_variables["CalculatedTimeSlotIndex"].Value = 1; break;
                case 8: m_variables["CalculatedTimeSlotIndex"].Value = 2; break;
                default: m_variables["CalculatedTimeSlotIndex"].Value = 0; break;
            }
            // Runs last because it reads the active flags, the timing vectors and the DwPTS/UpPTS
            // flags filled above.
            CalcCaptureTimeResults();


        }

        /// <summary>
        /// Uses the first active slot to choose where the I/Q extraction starts, then rewrites
        /// CalculatedTimeOffsetV in chips according to the relative timing reference. It also sets
        /// CalculatedError when the chosen pilot reference is missing.
        /// </summary>
        private void CalcCaptureTimeResults()
        {
            double sampleRate = (double)m_variables["SampleRate"].Value;
            int subframe = (int)m_variables["AnalysisSubFrame"].Value;
            int subframeUnderTest = (int)m_variables["TdscdmaSubFrameNumberUnderTest"].Value;
            // Samples spanning the subframes under test; for example, 2 subframes at 10 MS/s give
            // 0.005*2*1e7 = 100000.
            int captureLength = (int)(subframeDurationInSeconds*subframeUnderTest*sampleRate);
            bool need_iq_extraction;
            int[] cmpyIarray = (int[])m_variables["CalculatedActiveSlotFlagV"].Value;
            var tempVec = (double[])m_variables["CalculatedTimeOffsetAbsV"].Value;
            var cmpyVector = (double[])m_variables["CalculatedTimeOffsetV"].Value;
            int frontBoundary = 0;

            int timingRef = (int)m_variables["TdscdmaRelativeTimingReference"].Value;
            var triggerSource = (PE.TriggerSource)m_variables["TriggerSource"].Value;
            var trigDelayState = (bool)m_variables["TriggerDelayState"].Value;
            var trigDelay = (double)m_variables["TriggerDelay"].Value;
            var trigInterpSr = (double)m_variables["TriggerInterpolatorTimeSr"].Value;

            need_iq_extraction = false;

            // Find first active slot
            for (int n = 0; n < NumberSlotsASubframe; n++)
            {
                if (cmpyIarray[n] == 1)
                {
                    // Sample offset of the first active slot's nominal subframe start: absolute
                    // time, minus the analysis subframe's start, minus the slot's chip offset in
                    // seconds, times the sample rate. For example, slot 0 at 0.0001 s in subframe
                    // 0 at 1e7 S/s gives 1000.
                    frontBoundary = (int)((tempVec[n] - subframeDurationInSeconds*subframe-SlotBoundary[n]*7.8125e-07)*sampleRate);
                    need_iq_extraction = true;
                    break;
                }
            }
            // A slot found earlier than its nominal position would give a negative index, so
            // extraction starts at the capture start instead.
            if (frontBoundary < 0)
                frontBoundary = 0;

            // When no slot is active, nothing below runs, and the timing vector keeps the rough
            // values copied in CalcSoaResults.
            if (need_iq_extraction == true)
            {
                ExtractIQDataFromComplexData(captureLength, frontBoundary);

                #region Convert timing values
                // Convert offset
                bool dwptsPresent = (bool)m_variables["CalculatedDwptsActiveFlag"].Value;
                bool upptsPresent = (bool)m_variables["CalculatedUpptsActiveFlag"].Value;
                // A pilot reference is usable only if it is selected and its flag was set from the
                // slot indicators.
                bool dwptsRef = timingRef == (int)TimingRefType.DwPTS && dwptsPresent;
                bool upptsRef = timingRef == (int)TimingRefType.UpPTS && upptsPresent;

                // Indicate error if reference can't be found
                if (timingRef == (int)TimingRefType.DwPTS && !dwptsPresent)
                {
                    // 20000 is the "No time ref pilot burst" warning in TdMacErrorTable.
                    m_variables["CalculatedError"].Value = 20000;
                }
                else if (timingRef == (int)TimingRefType.UpPTS && !upptsPresent)
                {
                    m_variables["CalculatedError"].Value = 20000;
                }
                else
                    m_variables["CalculatedError"].Value = 0;

                // Relative timings are already in seconds, so they are only scaled to chips in
                // place.
                if (dwptsRef || upptsRef)
                {
                    for (int n = 0; n < NumberSlotsASubframe; n++)
                    {
                        // units of seconds, convert to chips
                        cmpyVector[n] = chipRate * cmpyVector[n];
                    }
                }
                else if (timingRef == (int)TimingRefType.Trigger)
                {
                    for (int n = 0; n < NumberSlotsASubframe; n++)
                    {
                        // Remove the trigger delay margin and interpolator time for triggered measurements.
                        if (triggerSource != PE.TriggerSource.VideoHighLevelDuration)
                        {
                            // Absolute seconds, less the trigger margin and interpolator time,
                            // converted to chips and reduced by the slot's nominal start. For
                            // example, 0.0002 s with no interpolator time gives 0.0001*1.28e6 =
                            // 128 chips for slot 0.
                            cmpyVector[n] = chipRate * (tempVec[n] - TrigDelayMargin - trigInterpSr) - SlotBoundary[n];
                        }
                        else
                        {
                            cmpyVector[n] = chipRate * tempVec[n] - SlotBoundary[n];
                        }
                    }
                }
                else
                {
                    // Reached for an unrecognized reference, or when DwPTS/UpPTS is selected but
                    // absent, in which case the error was already set above.
                    for (int n = 0; n < NumberSlotsASubframe; n++)
                    {
                        cmpyVector[n] = double.NegativeInfinity;
                    }
                }

                // Set inactive slots to negative infinity
                for (int n = 0; n < NumberSlotsASubframe; n++)
                {
                    // Applied after every branch, so inactive slots never show a timing value
                    // whatever reference was used.
                    if (cmpyIarray[n] == 0)
                    {
                        cmpyVector[n] = double.NegativeInfinity;
                    }
                }
                #endregion
            }
        }

        private void ExtractIQDataFromComplexData(int captureLength, int frontBoundary)
        {
            // Extract the IQ data from the complex data
            
            var complexData = m_variables["IqRawData"].Value as ArraySegmentEx<float>;
            var iData = m_variables["CalculatedIDataVoltsV"].Value as ArraySegmentEx<float>;
            var qData = m_variables["CalculatedQDataVoltsV"].Value as ArraySegmentEx<float>;
            var sqrMag = m_variables["CalculatedIQDataMagSqrV"].Value as ArraySegmentEx<float>;
            var sqrMagLog = m_variables["CalculatedIQDataMagSqrLogV"].Value as ArraySegmentEx<float>;
            int numIq = (int)m_variables["ActualAcquisitionPoints"].Value;
            double maxVoltage = 0.0;
            
            // complexData must hold at least 2*numIq floats for the indexing below.
            iData.Resize(numIq);
            qData.Resize(numIq);
            sqrMag.Resize(numIq);
            // Sized by capture length rather than numIq; ConvertToLog10 writes 0 for positions
            // past the end of the squared data.
            sqrMagLog.Resize(captureLength);
            for (int n = 0; n < numIq; n++)
            {
                iData[n] = complexData[n*2];
                qData[n] = complexData[n*2 + 1];
                var realVoltage = Math.Abs(iData[n]);
                var imagVoltage = Math.Abs(qData[n]);
                if (realVoltage > maxVoltage)
                {
                    maxVoltage = realVoltage;
                }

                if (imagVoltage > maxVoltage)
                {
                    maxVoltage = imagVoltage;
                }

                // Magnitude squared
                sqrMag[n] = iData[n]*iData[n] + qData[n]*qData[n];
                
            }

            // Find the max from the current data
            m_variables["CalculatedMaxCurIQPwr"].Value = maxVoltage;
            // Convert to log10, starting at the front boundary of the first active slot.
            m_variables["CalculatedMaxCurRfEnvPwr"].Value = TdMacUitilities.ConvertToLog10(captureLength,
                frontBoundary, sqrMag,
                sqrMagLog);
        }

        /// <summary>
        /// Works from values that the DSP routines do not produce. It fills the global impairment
        /// ratios, the peak code-domain error results (skipped for sync-slot selections), and the
        /// selected slot's time offset, then builds the I/Q trace.
        /// </summary>
        private void CalcDspResults()
        {
            double iqOffsetDb = (double)m_variables["GlobalIQOffset"].Value;
            // The store holds a float here; it is unboxed as float and then widened.
            double gainImbDb = (float)m_variables["GlobalIqGainImbalanceInDb"].Value;
            int slotIndex = (int)m_variables["CalculatedTimeSlotIndex"].Value;
            var offsetArr = (double[])m_variables["CalculatedTimeOffsetV"].Value;
            // The above results are not calculated by called DSP routines,
            // so we set up the results now before DSP.

            // Calculated Global Quality Params
            m_variables["CalculatedGlobalIQOffset"].Value = Math.Pow(10, (iqOffsetDb / 20));
            m_variables["CalculatedGlobalGainImb"].Value = Math.Pow(10, (gainImbDb / 20));

            // If not a sync slot
            if ((int)m_variables["TdTimeSlot"].Value < (int)TdMacTypes.TdScdmaTimeSlotSelect.Sync)
            {
                // Make cde results floating point rather than single
                m_variables["CalculatedPeakCdeValue"].Value = (double)(float)m_variables["PeakCdeValue"].Value;
                // The level is accepted only in 0 to 4, where it maps to spreading length 1 to 16
                // (level 3 gives 8); anything else is reported as int.MinValue.
                int codeLevel = (int)m_variables["PeakCdeCodeLevel"].Value;
                if (codeLevel >= 0 && codeLevel < CodeLevelTable.Length)
                {
                    m_variables["CalculatedPeakCdeCodeLevel"].Value =
                        CodeLevelTable[(int)m_variables["PeakCdeCodeLevel"].Value];
                }
                else
                {
                    m_variables["CalculatedPeakCdeCodeLevel"].Value = int.MinValue;
                }
                m_variables["CalculatedPeakCdeCodeIndex"].Value = (int)m_variables["PeakCdeCodeIndex"].Value;
                // The boxed float must be unboxed as float before widening, because unboxing
                // straight to double throws.
                m_variables["CalculatedPeakActiveCdeValue"].Value = (double)(float)m_variables["PeakActiveCdeValue"].Value;
                codeLevel = (int)m_variables["PeakActiveCdeCodeLevel"].Value;
                if (codeLevel >= 0 && codeLevel < CodeLevelTable.Length)
                {
                    m_variables["CalculatedPeakActiveCdeCodeLevel"].Value =
                        CodeLevelTable[(int)m_variables["PeakActiveCdeCodeLevel"].Value];
                }
                else
                {
                    m_variables["CalculatedPeakActiveCdeCodeLevel"].Value = int.MinValue;
                }
                
                m_variables["CalculatedPeakActiveCdeCodeIndex"].Value = (int)m_variables["PeakActiveCdeCodeIndex"].Value;
            }

            


            // slotIndex comes from the switch in CalcSoaResults, so it is always in 0 to 8 and
            // within the nine-entry vector.
            m_variables["CalculatedSlotTimeOffset"].Value = offsetArr[slotIndex];

            CreateIqTrace();


        }
        // Pack IQ trace to the RMS magnitude of the global reference
        private void CreateIqTrace()
        {

            ArraySegmentEx<float> iTrace;
            ArraySegmentEx<float> qTrace;

            // Both global vectors hold interleaved I,Q pairs; the four destination buffers are
            // caller-owned and resized in place.
            var globalReferenceIq = m_variables["GlobalReferenceV"].Value as ArraySegmentEx<float>;
            var globalDecisionData = m_variables["GlobalDecisionPointV"].Value as ArraySegmentEx<float>;
            var normIFlat = m_variables["CalculatedNormalizedITraceV"].Value as ArraySegmentEx<float>;
            var normQFlat = m_variables["CalculatedNormalizedQTraceV"].Value as ArraySegmentEx<float>;
            var unnormIFlat = m_variables["CalculatedUnnormalizedITraceV"].Value as ArraySegmentEx<float>;
            var unnormQFlat = m_variables["CalculatedUnnormalizedQTraceV"].Value as ArraySegmentEx<float>;
            int n;
            // Just in case GlobalDecisionPointV is totally wrong.
            int generatedPointCount = globalDecisionData.Length / 2;
            float globalRefV2;
            float rmsReferenceIq;

            // The error path still creates a trace through the trace manager, so the display is
            // updated even without data.
            if (globalReferenceIq.Length == 0 || globalDecisionData.Length == 0)
            {
                // These errors are already being flagged.   We can't show
                // the trace, but globalQuantVar is still OK.
                SubProcPolarTraceArraymanager.CreateTraceAfterError(m_variables);
                return;
            }

            // The caller-owned normalized buffer cannot grow past MaxLength, so extra decision
            // points are dropped.
            if (generatedPointCount > normIFlat.MaxLength)
            {
                generatedPointCount = normIFlat.MaxLength;
            }
            // Calculate the ref RMS magnitude
            globalRefV2 = 0;
            // Sums I^2+Q^2 over whole pairs only; stopping at Length-1 keeps n+1 in range.
            for (n = 0; n < globalReferenceIq.Length - 1; n += 2)
            {
                globalRefV2 += globalReferenceIq[n] * globalReferenceIq[n] + globalReferenceIq[n + 1] * globalReferenceIq[n + 1];
            }
            // Dividing by Length/2 gives mean power per complex point. For example, pairs (3,4)
            // and (0,0) give 25*2/4 = 12.5, an RMS of about 3.54.
            rmsReferenceIq = (float)Math.Sqrt(globalRefV2 * 2 / globalReferenceIq.Length);

            // Pack global results into UI arrays; depends on how many points desired
            if (rmsReferenceIq == 0)
            {
                // A zero RMS would make the normalization divide by zero, so the error trace is
                // produced instead.
                SubProcPolarTraceArraymanager.CreateTraceAfterError(m_variables);
                return;
            }
            // All four buffers take the same length so that either trace pair can be chosen below.
            normIFlat.Resize(generatedPointCount);
            normQFlat.Resize(generatedPointCount);
            unnormIFlat.Resize(generatedPointCount);
            unnormQFlat.Resize(generatedPointCount);

            // Iterates over the decision data only up to generatedPointCount, which may have
            // been capped to MaxLength.
            for (n = 0; n < generatedPointCount * 2; n += 2)
            {
                normIFlat[n/2] = (globalDecisionData[n])/rmsReferenceIq;
                normQFlat[n/2] = (globalDecisionData[n + 1])/rmsReferenceIq;
                unnormIFlat[n / 2] = (globalDecisionData[n]);
                unnormQFlat[n / 2] = (globalDecisionData[n+1]);
            }

            // Both trace pairs are always filled; the Normalize flag only chooses which one is
            // handed to the trace manager.
            if ((bool)(m_variables["Normalize"].Value))
            {
                iTrace = normIFlat;
                qTrace = normQFlat;
            }
            else
            {
                iTrace = unnormIFlat;
                qTrace = unnormQFlat;
            }

            // ... and create IQ Trace
            SubProcPolarTraceArraymanager.CreateIqTrace(iTrace, qTrace,
                m_variables);
            

        }
        #endregion
    }
}
