/*
 * Runs the single-offset measurement as a state machine numbered by m_singleOffsetProgress, in
 * which each step either configures and starts a zero-span swept acquisition or folds the acquired
 * trace into averages. SetupSingleOffsetMeas and ResetSingleOffsetParams fill the two-entry m_info
 * table (entry 0 is the reference at zero offset, entry 1 the chosen offset), the average counts
 * and the progress total before the first step. ExecuteSingleOffsetMeas picks the next stage and
 * calls SetupAndExecuteSingleOffsetAquisition to tune and start the sweep;
 * ProcessSingleOffsetResults averages the returned trace into the m_info entry for that stage and
 * then calls ExecuteSingleOffsetMeas again, so each processed acquisition advances the sequence.
 * Reference power is measured before the offset, and modulation before switching within each, and
 * progress 10 publishes completion. GetFilter separately builds complex filter coefficients per
 * RBW and keeps them in a bounded cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Agilent.Common.MemoryManager;
using Keysight.NativeMemory.Arrays;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Agilent.SA.Types.Attributes;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces10;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces13;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces9;
using Keysight.SA.InstConfInterfaces;
using Keysight.SAPhysics.Interfaces30;
using Keysight.SA.Data;
using Agilent.SA.Types;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics;
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.MAC
{
    public partial class Orfs : MacMeasBase, ISAInputOutput
    {
       
        /// <summary>
        /// This function is called to create data and fill buffers up to filterSingleSide points
        /// filterSingleSide points: distance away from the center frequency.
        /// gets recalculated every time rbw is changed
        /// Get the Filter Coefficient Buffer, compute if required.
        /// This routine will allocate the Coeff. Array for the number of coefficients based on the
        /// smallest arraySize
        /// Calculated on the fly as necessary.  One Filter for every Rbw is calculated by
        /// getFilter. 
        /// </summary>
        /// <param name="rbw"></param>
        /// <param name="validDataLength"></param>
        /// <param name="filterSingleSide"></param>
        /// <returns></returns>
        private float[] GetFilter(double rbw, int validDataLength, out int filterSingleSide)
        {
            // Resetting the Filter
            m_syncTunedFilterMop.NumberOfPoles = 5;
            // The shared filter object is reconfigured on every call, cache hits included, so
            // Freq3dB below reflects the requested rbw before the bandwidth is derived from it.
            m_syncTunedFilterMop.Rbw = rbw;
            m_syncTunedFilterMop.CalcFreq3dB();

            // The 3 dB frequency is scaled by 2 * sqrt(10^0.6 - 1), about 3.453. Example: a
            // Freq3dB of 10e3 gives a filterBandwidth of roughly 34,530 Hz.
            double filterBandwidth = 2.0 * m_syncTunedFilterMop.Freq3dB * Math.Sqrt(Math.Pow(10.0, 0.6) - 1);
            // delta_f is the frequency spacing between points of a validDataLength-long record at
            // m_sampleRate; with m_sampleRate 1e6 and validDataLength 1000 it is 1000 Hz.
            double delta_f = m_sampleRate / validDataLength;
            // Half the bandwidth in whole bins, truncated toward zero: continuing the example,
            // 17,265 / 1000 gives filterSingleSide = 17. The out value is set before the cache
            // lookup, so callers receive it on a cache hit as well.
            filterSingleSide = (int)((filterBandwidth * 0.5) / delta_f);

            // The number of coefficients depends on the filterSingleSide which depends on the rbw and validDataLength
            int coeffAllocLength = ((filterSingleSide * 2) + 1) * 2;

            // Each of the 2 * filterSingleSide + 1 bins holds a real and an imaginary float, so
            // the example needs 35 * 2 = 70 floats. localCoeff stays null unless the cache yields
            // a match.
            float[] localCoeff = null;

            // Looping through existing filter collection
            foreach (RbwFilterCoefType filter in m_filterCoef)
            {
                // A cached entry is reused only if its Rbw is exactly equal and its length
                // matches, so the same rbw with a different validDataLength or sample rate builds
                // a new entry. The loop does not stop at the first match; the last matching entry
                // in the list wins.
                if ((filter.Rbw == rbw) && (filter.Coeffs != null) && (filter.Coeffs.Length == coeffAllocLength))
                {
                    localCoeff = filter.Coeffs;
                }
            }

            // If there is no filter with given specification
            if (localCoeff == null)
            {
                float[] coeff = new float[coeffAllocLength];

                int i = 0;
                // Bins run from -filterSingleSide to +filterSingleSide, but filterFreq is negated,
                // so the first real/imag pair is the response at +filterSingleSide * delta_f and
                // the last at -filterSingleSide * delta_f; the center bin starts at index 2 *
                // filterSingleSide.
                for (int n = -filterSingleSide; n <= filterSingleSide; n++)
                {
                    double filterFreq = -n * delta_f;
                    // Operate evaluates the filter at one frequency and leaves the complex
                    // response in Real and Imag, which are read here before the next Operate call
                    // overwrites them.
                    m_syncTunedFilterMop.Operate(filterFreq);
                    double real = m_syncTunedFilterMop.Real;
                    double imag = m_syncTunedFilterMop.Imag;
                    coeff[i++] = (float)real;
                    coeff[i++] = (float)imag;
                }

                // When the cache has reached MAX_RBWFILTER_BUFFER entries it is emptied completely
                // before the new filter is added, rather than losing a single entry.
                if (m_filterCoef.Count >= MAX_RBWFILTER_BUFFER)
                {
                    m_filterCoef.Clear();
                }

                // Add the filter with the given configuration
                m_filterCoef.Add(new RbwFilterCoefType(rbw, coeff));

                // The returned array is the same instance held in the cache, so any change a
                // caller makes to it would be seen by later lookups for that rbw.
                localCoeff = coeff;
            }

            return localCoeff;
        }

        /// <summary>
        /// Setup for single offset measurement
        /// </summary>
        private void SetupSingleOffsetMeas()
        {
            // Reference-power average count: with ReferencePowerAverageState true it is
            // AverageBursts when averaging is on and 1 otherwise; with it false, the separate
            // ReferencePowerAverage value is used.
            if (ReferencePowerAverageState)
            {
                if (AverageState)
                {
                    m_refPwrAvgNumber = AverageBursts;
                }
                else
                {
                    m_refPwrAvgNumber = 1;
                }
            }
            else
            {
                m_refPwrAvgNumber = ReferencePowerAverage;
            }

            //Over-write the average type based on the VBW average type dialog selection
            SetupVbwAvgType();

            // Fast averaging applies only to the Modulation measurement type; for Switching and
            // ModAndSwitch neither fast-average flag is assigned here, so each keeps its previous
            // value. The offset flag is set only when more than one offset average is requested.
            if (FastAverage && MeasTypeSelection == MeasType.Modulation)
            {
                if (m_averageNumber > 1)
                {
                    m_execOffsetFastAverage = true;
                }
                else
                {
                    m_execOffsetFastAverage = false;
                }

                if (m_refPwrAvgNumber > 1)
                {
                    m_execRefPwrFastAverage = true;
                    // Fast reference averaging halves the count, rounding up: 5 becomes 3, 4
                    // becomes 2 and 2 becomes 1. This runs before the m_total calculation below,
                    // so progress totals use the reduced count.
                    m_refPwrAvgNumber = (m_refPwrAvgNumber + 1) / 2;
                }
                else
                {
                    m_execRefPwrFastAverage = false;
                }
            }
            else if (!FastAverage && MeasTypeSelection == MeasType.Modulation)
            {
                m_execOffsetFastAverage = false;
                m_execRefPwrFastAverage = false;
            }

            // Allow single offset measurements:
            //   1) Only modulation
            //   2) Only switching
            //   3) Both modulation and switching
            m_info = m_singleOffsetInfo;
            // The table has two entries for this measurement: index 0 is the reference at zero
            // offset and index 1 the single offset.
            m_numberOfOffsets = 2;
            bool mod;
            bool sw;
            // Maps the measurement type to which of modulation and switching run; any type other
            // than Switching and ModAndSwitch, Modulation included, measures modulation only. The
            // same pair of flags is written into both table entries, so reference and offset
            // stages are selected together.
            switch (MeasTypeSelection)
            {
                case MeasType.Switching:
                    mod = false;
                    sw = true;
                    break;
                case MeasType.ModAndSwitch:
                    mod = true;
                    sw = true;
                    break;
                default:
                    mod = true;
                    sw = false;
                    break;
            }

            // Modulation and switching offsets are the same
            m_info[0].ModOffset = 0;
            // Entry 0 is the carrier itself at zero offset for both modulation and switching,
            // using the first RBW of each list.
            m_info[0].TransOffset = 0;
            m_info[0].ModRbw = ModulationOffsetRbw[0];
            // Modulation VBW is set equal to its RBW, while switching VBW is three times its RBW;
            // for example a 30 kHz switching RBW gives a 90 kHz VBW.
            m_info[0].ModVbw = m_info[0].ModRbw;
            m_info[0].TransRbw = SwitchingOffsetRbw[0];
            m_info[0].TransVbw = m_info[0].TransRbw * 3;
            m_info[0].ModSel = mod;
            m_info[0].TransSel = sw;
            m_info[1].ModOffset = SingleOffsetFrequency;
            m_info[1].TransOffset = SingleOffsetFrequency;
            // For a multi-carrier BTS with the single-offset modulation exception, the offset uses
            // a fixed 200 kHz RBW and VBW instead of the second list entry;
            // ProcessSingleOffsetResults also passes 200e3 to CalcResults when the exception
            // holds.
            if (BtsClass == GsmBtsClass.MultiCarrier && IsSingleOffsetModException)
            {
                m_info[1].ModRbw = 200e3;
                m_info[1].ModVbw = 200e3;
            }
            else
            {
                m_info[1].ModRbw = ModulationOffsetRbw[1];
                m_info[1].ModVbw = ModulationOffsetRbw[1];
            }
            m_info[1].TransRbw = SwitchingOffsetRbw[1];
            m_info[1].TransVbw = m_info[1].TransRbw * 3;
            m_info[1].ModSel = mod;
            m_info[1].TransSel = sw;

            // Setup average counts
            int numOfNonBcchCarriers = (BtsClass == GsmBtsClass.VAMOSMixed) ? 1 : NumOfCarriers;
            // Total acquisitions for progress: reference averages per carrier plus the offset
            // averages, doubled when both modulation and switching run. Example: m_refPwrAvgNumber
            // 5, three carriers and m_averageNumber 10 give 5 * 3 + 10 = 25, or 50 for
            // ModAndSwitch. VAMOSMixed counts as one carrier here regardless of NumOfCarriers.
            int refPwerTotal = m_refPwrAvgNumber * numOfNonBcchCarriers + m_averageNumber;
            m_total = (MeasTypeSelection == MeasType.ModAndSwitch) ? refPwerTotal * 2 : refPwerTotal;

            // Multi-carrier adds NumOfCarriers * AverageBursts more counts;
            // ExecuteSingleOffsetMeas adds the same amount to the numerator of AveragePercentage,
            // so that share shows as already done.
            if (BtsClass == GsmBtsClass.MultiCarrier)
            {
                m_total += NumOfCarriers * AverageBursts;   // For BCCH carrier
            }

            TotalProgressCount = m_total;

            // Setup Data Amount parameter
            switch (MeasTypeSelection)
            {
                // The trace length chosen here matches the size ProcessSingleOffsetResults gives
                // SingleOffsetModulationTrace for the same measurement type.
                case MeasType.ModAndSwitch:
                case MeasType.Switching:
                    DataAmount = SWEPT_POINTS;
                    break;
                default:
                    DataAmount = DtdSweptPoints;
                    break;
            }

            m_internalGateState = false;

            if ((MeasTypeSelection == MeasType.Modulation))
            {
                // Sweep time depends only on whether the type is pure Modulation; the value for
                // the other types is eight times the modulation value.
                m_internalSweepTime = 0.576923076923077e-3;
            }
            else
            {
                m_internalSweepTime = 4.615384615384616e-3;
            }

            // Setup for each sweep
            m_sweepAcqHandler.Setup();
            // m_dtdNegPos selects row 0 of the two-row trace arrays and the index into the dBm and
            // dBc result arrays used in ProcessSingleOffsetResults.
            m_dtdNegPos = 0;
        }

        /// <summary>
        /// Resets the offset and reference power parameters
        /// </summary>
        private void ResetSingleOffsetParams()
        {
            // Progress 0 makes the next ExecuteSingleOffsetMeas call start with the reference
            // stage, and clearing both done flags lets that stage run modulation and switching
            // again.
            m_singleOffsetProgress = 0;
            m_carrierIndex = 0;
            m_doneWithMod = false;
            m_doneWithTrans = false;
            // SingleOffsetResults holds four values filled at the end of the offset stage:
            // modulation relative and absolute in slots 0 and 1, switching relative and absolute
            // in slots 2 and 3. A slot whose measurement type is not selected keeps -999.0.
            for (int i = 0; i < 4; ++i)
            {
                SingleOffsetResults[i] = -999.0;
            }

            // Cleared so that ModulationSection is reallocated and refilled only when the final
            // modulation offset acquisition is processed.
            ModulationSection = null;
        }

        private void SetupVbwAvgType()
        {
            // With automatic VBW averaging on a VXA radio device, the VBW average type follows the
            // modulation averaging method; otherwise it follows the explicit VbwAvgType. In both
            // branches log-power averaging maps to Log and every other choice to RMS.
            if (VbwAvgTypeAuto &&
                RadioDevice == RadioDevice.VXA)
            {
                if (ModulationAverageMethod == ModAverage.LogPowerAverage)
                {
                    m_internalVbwAvgType = Agilent.SA.GPSA.AverageType.Log; //Log
                }
                else
                {
                    m_internalVbwAvgType = Agilent.SA.GPSA.AverageType.Rms; //RMS
                }
            }
            else
            {
                if (VbwAvgType == ModAverage.LogPowerAverage)
                {
                    m_internalVbwAvgType = Agilent.SA.GPSA.AverageType.Log; //Log
                }
                else
                {
                    m_internalVbwAvgType = Agilent.SA.GPSA.AverageType.Rms; //RMS
                }
            }
        }
        
        /// <summary>
        /// All the data neccesary for a single offset measurement has been gathered.
        /// Do the computations and store the results
        /// </summary>
        private void ExecuteSingleOffsetMeas()
        {
            // An abort stops the sequence here, which also ends any chain of recursive calls
            // below.
            if (m_Aborted) return;

            Trace.WriteLine("ExecuteSingleOffsetMeas(): Progress = " + m_singleOffsetProgress.ToString() + " Count = " + m_averageCount.ToString());

            // States: 0 chooses the next reference sub-stage; 1, 3, 6 and 8 mean a sub-stage's
            // first acquisition has just been processed and step to 2, 4, 7 and 9, which count
            // acquisitions and either request another or finish the sub-stage; 5 chooses the next
            // offset sub-stage; 10 completes. Transitions that need no acquisition recurse
            // straight into the next state.
            switch (m_singleOffsetProgress)
            {
                case 0:
                    // Reset Average Count for each of the different conditions and setup for fast averaging if used.

                    m_averageCount = 0;

                    // Reference stages use the reference fast-average setting; state 5 swaps in
                    // the offset setting.
                    m_execFastAverage = m_execRefPwrFastAverage;

                    // Modulation on reference
                    if (m_info[0].ModSel && !m_doneWithMod)
                    {
                        // Modulation reference runs before switching reference; m_doneWithMod
                        // keeps state 0 from repeating it once it has finished.
                        m_singleOffsetProgress = 1;
                        SetupAndExecuteSingleOffsetAquisition();
                        break;
                    }

                    // Switching on reference
                    if (m_info[0].TransSel && !m_doneWithTrans)
                    {
                        m_singleOffsetProgress = 3;
                        SetupAndExecuteSingleOffsetAquisition();
                        break;
                    }

                    // Both references are done or not selected, so the done flags are cleared for
                    // reuse by the offset stage before moving to state 5.
                    m_doneWithMod = false;
                    m_doneWithTrans = false;
                    m_singleOffsetProgress = 5;
                    ExecuteSingleOffsetMeas();
                    break;

                // No counting happens in these states: they only step to the counting state that
                // follows (2, 4, 7 or 9), which then counts the acquisition just processed under
                // the earlier number.
                case 1:
                case 3:
                case 6:
                case 8:
                    ++m_singleOffsetProgress;
                    ExecuteSingleOffsetMeas();
                    break;

                // m_averageCount counts processed acquisitions, and ProcessSingleOffsetResults saw
                // the value from before this increment; with m_refPwrAvgNumber 3, acquisitions are
                // processed at counts 0, 1 and 2 and the sub-stage ends when the count here
                // reaches 3.
                case 2:
                    // Modulation reference
                    m_averageCount++;
                    m_progressCounter++;

                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        // Multi-carrier progress example: with m_total 50, NumOfCarriers 2 and
                        // AverageBursts 10, the first acquisition shows 100 * (1 + 20) / 50 = 42
                        // percent.
                        AveragePercentage = 100.0 * (m_progressCounter + NumOfCarriers * AverageBursts) / m_total; // Account for BCCH carrier
                    }
                    else
                    {
                        AveragePercentage = 100.0 * m_progressCounter / m_total;
                    }

                    // Intermediate results are published only while averaging is on and the
                    // measurement has not been aborted.
                    if (!m_Aborted && AverageState)
                    {
                        EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
                    }

                    if (m_averageCount == m_refPwrAvgNumber)
                    {
                        // Multi-carrier references are measured one carrier at a time, each with
                        // its own full set of averages, before the reference power is chosen.
                        if (BtsClass == GsmBtsClass.MultiCarrier)
                        {
                            ++m_carrierIndex;

                            // After the last carrier the index returns to 0 for later stages, and
                            // the reference power comes either from the manual ModRefPower or from
                            // the per-carrier results.
                            if (m_carrierIndex >= NumOfCarriers)
                            {
                                m_doneWithMod = true;
                                m_carrierIndex = 0;
                                if (!ModRefPowerAuto)
                                {
                                    m_info[0].ModDBm[0] = ModRefPower;
                                    m_info[0].ModDBm[1] = ModRefPower;
                                }
                                else
                                {
                                    if (PowerRefCarrierType == PowRefCarrierType.MaxPowerCarrier)
                                    {
                                        // Max-power mode picks the highest CarrPowerList value
                                        // among carriers marked present; if none is present
                                        // ActualRefCarrier stays 1. ActualRefCarrier is one-based,
                                        // hence the - 1 when indexing ModCarrRefPowerList below.
                                        double maxPower = Double.MinValue;
                                        ActualRefCarrier = 1;
                                        for (int carrierIndex = 0; carrierIndex < NumOfCarriers; carrierIndex++)
                                        {
                                            if (CarrierPwrPresentArray[carrierIndex] == YesNoType.Yes &&
                                                CarrPowerList[carrierIndex] > maxPower)
                                            {
                                                maxPower = CarrPowerList[carrierIndex];
                                                ActualRefCarrier = carrierIndex + 1;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise the configured RefCarrier is used directly,
                                        // also one-based.
                                        ActualRefCarrier = RefCarrier;
                                    }
                                    m_info[0].ModDBm[0] = ModCarrRefPowerList[ActualRefCarrier - 1];
                                    m_info[0].ModDBm[1] = m_info[0].ModDBm[0];
                                }
                            }

                            // Returning to state 0 resets m_averageCount; while m_doneWithMod is
                            // still false it restarts the modulation reference for the next
                            // carrier, whose frequency comes from m_carrierIndex.
                            m_singleOffsetProgress = 0;
                            ExecuteSingleOffsetMeas();
                        }
                        else
                        {
                            // Single carrier: the reference power is the manual value or the one
                            // result ProcessSingleOffsetResults stored in ModCarrRefPowerList[0].
                            if (!ModRefPowerAuto)
                            {
                                m_info[0].ModDBm[0] = ModRefPower;
                                m_info[0].ModDBm[1] = ModRefPower;
                            }
                            else
                            {
                                m_info[0].ModDBm[0] = ModCarrRefPowerList[0];
                                m_info[0].ModDBm[1] = m_info[0].ModDBm[0];
                            }
                            m_doneWithMod = true;
                            m_singleOffsetProgress = 0;
                            ExecuteSingleOffsetMeas();
                        }
                    }
                    else
                    {
                        // More averages are needed: progress stays 2, for which
                        // SetupAndExecuteSingleOffsetAquisition changes no settings and simply
                        // starts another sweep.
                        SetupAndExecuteSingleOffsetAquisition();
                    }
                    break;
                // Switching reference counting mirrors state 2, using the switching reference
                // power fields and lists instead.
                case 4:
                    // Switching Reference
                    m_averageCount++;
                    m_progressCounter++;

                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        AveragePercentage = 100.0 * (m_progressCounter + NumOfCarriers * AverageBursts) / m_total; // Account for BCCH carrier
                    }
                    else
                    {
                        AveragePercentage = 100.0 * m_progressCounter / m_total;
                    }

                    if (!m_Aborted && AverageState)
                    {
                        EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
                    }
                     
                    if (m_averageCount == m_refPwrAvgNumber)
                    {
                        if (BtsClass == GsmBtsClass.MultiCarrier)
                        {
                            ++m_carrierIndex;

                            if (m_carrierIndex >= NumOfCarriers)
                            {
                                m_doneWithTrans = true;
                                m_carrierIndex = 0;

                                if (!TransRefPowerAuto)
                                {
                                    m_info[0].TransDBm[0] = TransRefPower;
                                    m_info[0].TransDBm[1] = TransRefPower;
                                }
                                else
                                {
                                    if (PowerRefCarrierType == PowRefCarrierType.MaxPowerCarrier)
                                    {
                                        // Max-power mode here takes the largest
                                        // TransCarrRefPowerList value across all NumOfCarriers
                                        // entries; ActualRefCarrier is not updated in this branch.
                                        double maxPower = Double.MinValue;
                                        for (int carrierIndex = 0; carrierIndex < NumOfCarriers; carrierIndex++)
                                        {
                                            if (TransCarrRefPowerList[carrierIndex] > maxPower)
                                            {
                                                maxPower = TransCarrRefPowerList[carrierIndex];
                                            }
                                        }
                                        m_info[0].TransDBm[0] = maxPower;
                                    }
                                    else
                                    {
                                        // RefCarrier is one-based, so carrier 1 reads index 0.
                                        m_info[0].TransDBm[0] = TransCarrRefPowerList[RefCarrier - 1];
                                    }
                                    m_info[0].TransDBm[1] = m_info[0].TransDBm[0];
                                }
                            }

                            m_singleOffsetProgress = 0;
                            ExecuteSingleOffsetMeas();
                        }
                        else
                        {
                            if (!TransRefPowerAuto)
                            {
                                m_info[0].TransDBm[0] = TransRefPower;
                                m_info[0].TransDBm[1] = TransRefPower;
                            }
                            else
                            {
                                // Single carrier uses the value stored in TransCarrRefPowerList[0]
                                // by the final switching reference acquisition.
                                m_info[0].TransDBm[0] = TransCarrRefPowerList[0];
                                m_info[0].TransDBm[1] = m_info[0].TransDBm[0];
                            }
                            m_doneWithTrans = true;
                            m_singleOffsetProgress = 0;
                            ExecuteSingleOffsetMeas();
                        }
                    }
                    else
                    {
                        SetupAndExecuteSingleOffsetAquisition();
                    }
                    break;
                case 5:
                    // Reset Average Count, turn off Modulation on Reference, turn off Switch on Reference, turn on average on single offset
                    m_averageCount = 0;

                    // Offset stages switch to the offset fast-average flag; the done flags were
                    // cleared in state 0, so they now track the offset sub-stages.
                    m_execFastAverage = m_execOffsetFastAverage;

                    // Offset modulation runs before offset switching; once both are done or
                    // unselected, state 10 completes the measurement.
                    if (m_info[1].ModSel && !m_doneWithMod)
                    {
                        m_singleOffsetProgress = 6;
                        SetupAndExecuteSingleOffsetAquisition();
                        break;
                    }
                    else if (m_info[1].TransSel && !m_doneWithTrans)
                    {
                        m_singleOffsetProgress = 8;
                        SetupAndExecuteSingleOffsetAquisition();
                        break;
                    }
                    else
                    {
                        m_singleOffsetProgress = 10;
                        ExecuteSingleOffsetMeas();
                    }
                    break;
                // Offset modulation counting: the limit is m_averageNumber rather than the
                // reference count, and there is no per-carrier loop because the offset is measured
                // once.
                case 7:
                    // Modulation Measurement
                    m_averageCount++;
                    m_progressCounter++;

                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        AveragePercentage = 100.0 * (m_progressCounter + NumOfCarriers * AverageBursts) / m_total; // Account for BCCH carrier
                    }
                    else
                    {
                        AveragePercentage = 100.0 * m_progressCounter / m_total;
                    }

                    if (!m_Aborted && AverageState)
                    {
                        EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
                    }

                    if (m_averageCount == m_averageNumber)
                    {
                        // Going back to state 5 lets it start offset switching next, if selected,
                        // with the count reset.
                        m_doneWithMod = true;
                        m_singleOffsetProgress = 5;
                        ExecuteSingleOffsetMeas();
                    }
                    else
                    {
                        SetupAndExecuteSingleOffsetAquisition();
                    }
                    break;
                // Offset switching counting mirrors state 7 and likewise returns to state 5, which
                // then reaches state 10.
                case 9:
                    // Switching Measurement
                    m_averageCount++;
                    m_progressCounter++;

                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        AveragePercentage = 100.0 * (m_progressCounter + NumOfCarriers * AverageBursts) / m_total; // Account for BCCH carrier
                    }
                    else
                    {
                        AveragePercentage = 100.0 * m_progressCounter / m_total;
                    }

                    if (!m_Aborted && AverageState)
                    {
                        EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
                    }

                    if (m_averageCount == m_averageNumber)
                    {
                        m_doneWithTrans = true;
                        m_singleOffsetProgress = 5;
                        ExecuteSingleOffsetMeas();
                    }
                    else
                    {
                        SetupAndExecuteSingleOffsetAquisition();
                    }
                    break;
                case 10:
                    //Publish COMPLETE event
                    PublishMacCompleteEvent();
                    break;
            }
        }

        /// <summary>
        /// Ease the work.  Performs all the setup and data aquistion
        /// </summary>
        private void SetupAndExecuteSingleOffsetAquisition()
        {
            // Attenuation is reset to the configured value on every call, so reference sweeps use
            // it unchanged while the offset cases below recompute it from the offset.
            m_internalElecAttenuation = ElecAttenuation;

            double minimumFreq = 0;

            // multiCarrier is a second test, beyond BtsClass, that must also hold for the
            // non-contiguous inner-region carrier choice below.
            bool multiCarrier = GsmDefs.IsMultiCarrier(BtsClass, NumOfCarriers);

            // Only the first-acquisition states 1, 3, 6 and 8 configure the sweep; the counting
            // states 2, 4, 7 and 9 fall to default and rerun the sweep with the settings left by
            // the matching first state.
            switch (m_singleOffsetProgress)
            {
                case 1:
                    // Reference stages sweep in zero span on the carrier, with the average
                    // detector for both modulation and switching.
                    m_internalSweptSpan = 0;
                    SetSweptRbw(m_info[0].ModRbw, m_info[0].ModVbw);

                    m_internalDetectorMode = DetectorMode.Average;
                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        // For multi-carrier the sweep is tuned to the carrier selected by
                        // m_carrierIndex, which ExecuteSingleOffsetMeas advances after each
                        // carrier's averages.
                        m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[m_carrierIndex];
                    }
                    else
                    {
                        m_internalSweptCenterFrequency = CenterFrequency;
                    }
                    // Reference sweeps pass 0 as the minimum frequency to the LO mode choice,
                    // whereas offset sweeps pass a value derived from the offset distance.
                    m_internalLOMode = Utilities.GetLoMode(LOMode.Auto, PhaseNoiseOpt, 0, default(AcquisitionTech), 
                        this.PlatformDatabase);
                    // Parameters are handed to the acquisition handler before its Setup, so Setup
                    // sees the values assigned above.
                    HandleSweptParametersToSweepAcqHandler();
                    m_sweepAcqHandler.Setup();

                    break;
                // Switching reference: same tuning as the modulation reference but with the
                // switching RBW and VBW.
                case 3:
                    m_internalSweptSpan = 0;
                    SetSweptRbw(m_info[0].TransRbw, m_info[0].TransVbw);

                    m_internalDetectorMode = DetectorMode.Average;
                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset + CarrierFrequencyOffsetList[m_carrierIndex];
                    }
                    else
                    {
                        m_internalSweptCenterFrequency = CenterFrequency;
                    }
                    m_internalLOMode = Utilities.GetLoMode(LOMode.Auto, PhaseNoiseOpt, 0, default(AcquisitionTech), 
                        this.PlatformDatabase);
                    HandleSweptParametersToSweepAcqHandler();
                    m_sweepAcqHandler.Setup();
                    break;
                case 6:
                    m_internalSweptSpan = 0;
                    SetSweptRbw(m_info[1].ModRbw, m_info[1].ModVbw);

                    m_internalDetectorMode = DetectorMode.Average;
                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        // Positive offsets are measured from the last carrier in
                        // CarrierFrequencyOffsetList and negative offsets from the first. Example:
                        // center 900 MHz, zero CenterFrequencyOffset, carrier offsets -600, 0 and
                        // +600 kHz, and SingleOffsetFrequency +400 kHz tune to 901.0 MHz.
                        if (SingleOffsetFrequency >= 0)
                        {
                            if (multiCarrier &&
                                CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguousFCUtility &&
                                NonContiguousRegionSelection == NonContiguousRegion.Inner)
                            {
                                // In the inner region of a non-contiguous allocation, a positive
                                // offset is taken from the carrier at CarrFreqAllocBreakPt - 1 and
                                // a negative one from the carrier at CarrFreqAllocBreakPt, the two
                                // list entries on either side of the break point.
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[CarrFreqAllocBreakPt - 1] + SingleOffsetFrequency;
                            }
                            else
                            {
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[NumOfCarriers - 1] + SingleOffsetFrequency;
                            }
                        }
                        else
                        {
                            if (multiCarrier &&
                                CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguousFCUtility &&
                                NonContiguousRegionSelection == NonContiguousRegion.Inner)
                            {
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[CarrFreqAllocBreakPt] + SingleOffsetFrequency;
                            }
                            else
                            {
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[0] + SingleOffsetFrequency;
                            }
                        }
                    }
                    else
                    {
                        // Single carrier: the offset is applied directly, so 900 MHz with a -400
                        // kHz offset tunes to 899.6 MHz.
                        m_internalSweptCenterFrequency = CenterFrequency + SingleOffsetFrequency;
                    }

                    // Offset sweeps compute attenuation from the offset magnitude, so positive and
                    // negative offsets of the same size get the same setting.
                    m_internalElecAttenuation = CalcElecAttenuation(Math.Abs(SingleOffsetFrequency),
                        ElecAttenuation, BypassElecAttenuation);

                    // minimumFreq is twice the distance from the nominal center plus the RBW; in
                    // the 901.0 MHz example with a 30 kHz RBW it is 2 * 1e6 + 30e3 = 2.03e6 Hz.
                    minimumFreq = (Math.Abs(m_internalSweptCenterFrequency - CenterFrequency) * 2) + m_info[1].ModRbw;
                    m_internalLOMode = Utilities.GetLoMode(LOMode.Auto, PhaseNoiseOpt, minimumFreq,
                                                  default(AcquisitionTech), this.PlatformDatabase);
                    // Trigger parameters are overwritten only for the offset sweeps, not for the
                    // reference sweeps.
                    OverwriteInternalTriggerParameters();
                    HandleSweptParametersToSweepAcqHandler();
                    m_sweepAcqHandler.Setup();
                    break;
                case 8:
                    m_internalSweptSpan = 0;
                    SetSweptRbw(m_info[1].TransRbw, m_info[1].TransVbw);

                    // Offset switching uses the peak detector, whereas the switching reference in
                    // state 3 uses the average detector.
                    m_internalDetectorMode = DetectorMode.Peak;
                    if (BtsClass == GsmBtsClass.MultiCarrier)
                    {
                        if (SingleOffsetFrequency >= 0)
                        {
                            if (multiCarrier &&
                                CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguousFCUtility &&
                                NonContiguousRegionSelection == NonContiguousRegion.Inner)
                            {
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[CarrFreqAllocBreakPt - 1] + SingleOffsetFrequency;
                            }
                            else
                            {
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[NumOfCarriers - 1] + SingleOffsetFrequency;
                            }
                        }
                        else
                        {
                            if (multiCarrier &&
                                CarrFreqAllocation == GsmCarrFreqAllocation.NonContiguousFCUtility &&
                                NonContiguousRegionSelection == NonContiguousRegion.Inner)
                            {
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[CarrFreqAllocBreakPt] + SingleOffsetFrequency;
                            }
                            else
                            {
                                m_internalSweptCenterFrequency = CenterFrequency + CenterFrequencyOffset +
                                    CarrierFrequencyOffsetList[0] + SingleOffsetFrequency;
                            }
                        }
                    }
                    else
                    {
                        m_internalSweptCenterFrequency = CenterFrequency + SingleOffsetFrequency;
                    }

                    m_internalElecAttenuation = CalcElecAttenuation(Math.Abs(SingleOffsetFrequency),
                        ElecAttenuation, BypassElecAttenuation);

                    // Same minimum-frequency rule as offset modulation, using the switching RBW.
                    minimumFreq = (Math.Abs(m_internalSweptCenterFrequency - CenterFrequency) * 2) + m_info[1].TransRbw;
                    m_internalLOMode = Utilities.GetLoMode(LOMode.Auto, PhaseNoiseOpt, minimumFreq,
                                                  default(AcquisitionTech), this.PlatformDatabase);
                    OverwriteInternalTriggerParameters();
                    HandleSweptParametersToSweepAcqHandler();
                    m_sweepAcqHandler.Setup();
                    break;
                default:
                    break;
            }

            // An abort during setup prevents the sweep from starting.
            if (m_Aborted) return;

            // Starts the sweep; the acquired data is read back from the handler by
            // ProcessSingleOffsetResults.
            m_sweepAcqHandler.Execute();
        }

        private void ProcessSingleOffsetResults()
        {
            int sweptLength;
            // Every averaging and result call below receives TraceUnit.Log.
            TraceUnit traceUnit = TraceUnit.Log;
            try
            {
                // Errors, warnings and status bits are taken from the handler before any check, so
                // the out-of-range test below sees this acquisition's status.
                SetErrorsAndWarnings(m_sweepAcqHandler.ErrorsAndWarnings);
                SetStatusBits(m_sweepAcqHandler.StatusBits);

                // A frequency out of range ends the measurement: the completed event is raised and
                // ExecuteSingleOffsetMeas is not called, so the state machine stops at its current
                // progress.
                if (StatusBits.ContainsKey(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
                {
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }

                sweptLength = m_sweepAcqHandler.NumValidBuckets;

                // A sweep shorter than DtdSweptPoints is not averaged; control goes straight back
                // to ExecuteSingleOffsetMeas, which advances from the current progress as it would
                // after a processed acquisition.
                if (sweptLength < DtdSweptPoints)
                {
                    Trace.WriteLine("ProcessSingleOffsetResults(): SASweepAcqHandler.NumValidBuckets is too small. (value = " + sweptLength.ToString() + ")");
                    ExecuteSingleOffsetMeas();
                    return;
                }

                // Copies the power values from the BebopTrace struct into another to be further modified.
                m_dtdTrace.Resize(sweptLength);

                // m_dtdTrace was just resized to the valid length; handler data is copied into it
                // only when there is some.
                if (m_sweepAcqHandler.ExData.Length != 0)
                {
                    m_sweepAcqHandler.ExData.CopyTo(m_dtdTrace);
                }

                // The actual sweep time is kept for the time-step calculation of ModulationSection
                // below.
                m_actualSweepTime = m_sweepAcqHandler.ActualSweepTime;

                // Average the traces over the number set by the user
                switch (m_singleOffsetProgress)
                {
                    // Cases follow the progress at the time the sweep was requested: 1 and 2 are
                    // the modulation reference, 3 and 4 the switching reference, 6 and 7 offset
                    // modulation, 8 and 9 offset switching.
                    case 1:
                    case 2:
                        // The two-row average trace is reallocated only when missing or when the
                        // sweep length changed, and a new array starts zeroed.
                        if (m_info[0].ModAverageTrace == null || m_info[0].ModAverageTrace.GetLength(1) != sweptLength)
                        {
                            m_info[0].ModAverageTrace = new float[2, sweptLength];
                        }

                        // This test detects the final acquisition of the sub-stage, because
                        // ExecuteSingleOffsetMeas increments m_averageCount only after processing;
                        // with m_refPwrAvgNumber 4, the acquisition processed at count 3 is the
                        // final one.
                        if (m_averageCount != m_refPwrAvgNumber - 1)
                        {
                            AverageSingleOffsetTrace(m_dtdTrace, traceUnit, m_info[0], m_dtdNegPos, m_currentRbw, m_currentVbw);
                            CalcResults(m_dtdTrace, traceUnit, m_info[0],
                                m_dtdNegPos, m_currentRbw, m_currentVbw, false, m_refPwrAvgNumber, -1, false);
                        }
                        else
                        {
                            // On the final reference acquisition the resulting ModDBm becomes that
                            // carrier's reference power, which ExecuteSingleOffsetMeas then reads
                            // from ModCarrRefPowerList.
                            if (BtsClass == GsmBtsClass.MultiCarrier)
                            {
                                AverageSingleOffsetTrace(m_dtdTrace, traceUnit, m_info[0], m_dtdNegPos, m_currentRbw, m_currentVbw);
                                CalcResults(m_dtdTrace, traceUnit, m_info[0],
                                    m_dtdNegPos, m_currentRbw, m_currentVbw, false, m_refPwrAvgNumber, -1, false);
                                ModCarrRefPowerList[m_carrierIndex] = m_info[0].ModDBm[0];
                                ModCarrRbwListForSingleOffset[m_carrierIndex] = m_currentRbw;

                                // Exact comparisons: only an RBW of exactly 100 kHz or 300 kHz
                                // updates these extra lists; any other RBW leaves both unchanged.
                                if (m_currentRbw == 100e3)
                                {
                                    ModCarrRefPowerFor100kRbwList[m_carrierIndex] = m_info[0].ModDBm[0];
                                }
                                else if (m_currentRbw == 300e3)
                                {
                                    ModCarrRefPowerFor300kRbwList[m_carrierIndex] = m_info[0].ModDBm[0];
                                }
                            }
                            else
                            {
                                AverageSingleOffsetTrace(m_dtdTrace, traceUnit, m_info[0], m_dtdNegPos, m_currentRbw, m_currentVbw);
                                CalcResults(m_dtdTrace, traceUnit, m_info[0],
                                    m_dtdNegPos, m_currentRbw, m_currentVbw, false, m_refPwrAvgNumber, -1, false);
                                ModCarrRefPowerList[0] = m_info[0].ModDBm[0];
                                ModCarrRbwListForSingleOffset[0] = m_currentRbw;
                            }
                        }
                        break;
                    case 3:
                    case 4:
                        if (m_info[0].TransPeakHoldTrace == null ||
                            m_info[0].TransPeakHoldTrace.GetLength(1) != sweptLength)
                        {
                            m_info[0].TransPeakHoldTrace = new float[2, sweptLength];
                        }

                        // An Average-type switching reference asks CalcResults for averaged power;
                        // any other type passes false.
                        bool switchingAverageRefPower = TransRefPowerTypeSelection == TransRefPowerType.Average;

                        // The switching reference does not call AverageSingleOffsetTrace; only
                        // CalcResults runs for each acquisition.
                        if (m_averageCount != m_refPwrAvgNumber - 1)
                        {
                            CalcResults(m_dtdTrace, traceUnit, m_info[0],
                                m_dtdNegPos, m_currentRbw, m_currentVbw, switchingAverageRefPower, m_refPwrAvgNumber, -1, false);
                        }
                        else
                        {
                            if (BtsClass == GsmBtsClass.MultiCarrier)
                            {
                                CalcResults(m_dtdTrace, traceUnit, m_info[0],
                                    m_dtdNegPos, m_currentRbw, m_currentVbw, switchingAverageRefPower, m_refPwrAvgNumber, -1, false);
                                // Per-carrier switching reference powers are stored here and read
                                // by state 4 of ExecuteSingleOffsetMeas.
                                TransCarrRefPowerList[m_carrierIndex] = m_info[0].TransDBm[0];
                                TransCarrRbwListForSingleOffset[m_carrierIndex] = m_currentRbw;
                            }
                            else
                            {
                                CalcResults(m_dtdTrace, traceUnit, m_info[0],
                                    m_dtdNegPos, m_currentRbw, m_currentVbw, switchingAverageRefPower, m_refPwrAvgNumber, -1, false);
                                TransCarrRefPowerList[0] = m_info[0].TransDBm[0];
                                TransCarrRbwListForSingleOffset[0] = m_currentRbw;
                            }
                        }
                        break;
                    case 6:
                    case 7:
                        if (m_info[1].ModAverageTrace == null || m_info[1].ModAverageTrace.GetLength(1) != sweptLength)
                        {
                            m_info[1].ModAverageTrace = new float[2, sweptLength];
                        }

                        // The published modulation trace is sized to match the DataAmount chosen
                        // in SetupSingleOffsetMeas for the same measurement type.
                        switch (MeasTypeSelection)
                        {
                            case MeasType.ModAndSwitch:
                            case MeasType.Switching:
                                if (SingleOffsetModulationTrace.Length != SWEPT_POINTS)
                                {
                                    SingleOffsetModulationTrace.Resize(SWEPT_POINTS);
                                }
                                break;
                            default:
                                if (SingleOffsetModulationTrace.Length != DtdSweptPoints)
                                {
                                    SingleOffsetModulationTrace.Resize(DtdSweptPoints);
                                }
                                break;
                        }

                        if (m_averageCount != m_averageNumber - 1)
                        {
                            AverageSingleOffsetTrace(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, m_currentRbw, m_currentVbw);
                            // With the modulation exception, CalcResults is given the fixed 200
                            // kHz RBW and VBW that SetupSingleOffsetMeas may also have chosen for
                            // the sweep.
                            if (IsSingleOffsetModException)
                                CalcResults(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, 200e3, 200e3, false, m_averageNumber, -1, IsSingleOffsetModException);
                            else
                                CalcResults(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, m_currentRbw, m_currentVbw, false, m_averageNumber, -1, false);
                            // With log-power averaging the averaged row is copied directly into
                            // the published trace; otherwise it is copied into m_dtdTrace,
                            // overwriting the working trace, and converted to log10 from there.
                            if (ModulationAverageMethod == ModAverage.LogPowerAverage)
                            {
                                CopyTrace(m_info[1].ModAverageTrace, SingleOffsetModulationTrace, m_dtdNegPos);
                            }
                            else
                            {
                                CopyTrace(m_info[1].ModAverageTrace, m_dtdTrace, m_dtdNegPos);
                                m_resultsConductor.ConvertToLog10(m_dtdTrace, SingleOffsetModulationTrace); // update modulation trace
                            }
                        }
                        else
                        {
                            AverageSingleOffsetTrace(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, m_currentRbw, m_currentVbw);
                            if (IsSingleOffsetModException)
                                CalcResults(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, 200e3, 200e3, false, m_averageNumber, -1, IsSingleOffsetModException);
                            else
                                CalcResults(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, m_currentRbw, m_currentVbw, false, m_averageNumber, -1, false);

                            // Auto reference: slot 0 is the dBc value from CalcResults and the
                            // reference power is recovered as dBm - dBc, so -60 dBm and -65 dBc
                            // give 5 dBm. Manual: slot 0 is dBm minus ModRefPower, so -60 - 10 =
                            // -70.
                            if (ModRefPowerAuto)
                            {
                                SingleOffsetResults[0] = m_info[1].ModDBc[m_dtdNegPos];
                                ModRefPower = m_info[1].ModDBm[m_dtdNegPos] - m_info[1].ModDBc[m_dtdNegPos];
                            }
                            else
                            {
                                SingleOffsetResults[0] = m_info[1].ModDBm[m_dtdNegPos] - ModRefPower;
                            }
                            SingleOffsetResults[1] = m_info[1].ModDBm[m_dtdNegPos];


                            // The three ModulationSection values divide m_modStart1, m_modStart2
                            // and m_modWidth by the trace's points-per-second rate: 1001 points
                            // over 0.5e-3 s give a timeStep of 2e6, so a value of 200 becomes
                            // 1e-4.
                            if (ModulationSection == null) ModulationSection = new double[3];
                            double timeStep = (m_dtdTrace.Length - 1) / m_actualSweepTime;
                            ModulationSection[0] = m_modStart1 / timeStep;
                            ModulationSection[1] = m_modStart2 / timeStep;
                            ModulationSection[2] = m_modWidth / timeStep;

                            if (ModulationAverageMethod == ModAverage.LogPowerAverage)
                            {
                                CopyTrace(m_info[1].ModAverageTrace, SingleOffsetModulationTrace, m_dtdNegPos);
                            }
                            else
                            {
                                CopyTrace(m_info[1].ModAverageTrace, m_dtdTrace, m_dtdNegPos);
                                m_resultsConductor.ConvertToLog10(m_dtdTrace, SingleOffsetModulationTrace); // update modulation trace
                            }
                        }
                        break;
                    case 8:
                    case 9:
                        if (m_info[1].TransPeakHoldTrace == null ||
                            m_info[1].TransPeakHoldTrace.GetLength(1) != sweptLength)
                        {
                            m_info[1].TransPeakHoldTrace = new float[2, sweptLength];
                        }

                        // Offset switching averages and calculates on each acquisition like offset
                        // modulation, but fills its result slots only on the final one.
                        if (m_averageCount != m_averageNumber - 1)
                        {
                            AverageSingleOffsetTrace(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, m_currentRbw, m_currentVbw);
                            CalcResults(m_dtdTrace, traceUnit, m_info[1],
                                m_dtdNegPos, m_currentRbw, m_currentVbw, false, m_averageNumber, -1, false);
                        }
                        else
                        {
                            AverageSingleOffsetTrace(m_dtdTrace, traceUnit, m_info[1], m_dtdNegPos, m_currentRbw, m_currentVbw);
                            CalcResults(m_dtdTrace, traceUnit, m_info[1],
                                m_dtdNegPos, m_currentRbw, m_currentVbw, false, m_averageNumber, -1, false);

                            // Same relative and absolute split as modulation, in slots 2 and 3; in
                            // auto mode TransRefPower is recovered as dBm - dBc.
                            if (TransRefPowerAuto)
                            {
                                SingleOffsetResults[2] = m_info[1].TransDBc[m_dtdNegPos];
                                TransRefPower = m_info[1].TransDBm[m_dtdNegPos] - m_info[1].TransDBc[m_dtdNegPos];
                            }
                            else
                            {
                                SingleOffsetResults[2] = m_info[1].TransDBm[m_dtdNegPos] - TransRefPower;
                            }
                            SingleOffsetResults[3] = m_info[1].TransDBm[m_dtdNegPos];
                        }

                        // Unlike the result slots, the published switching trace is refreshed from
                        // the peak-hold row after every offset switching acquisition.
                        if (SingleOffsetSwitchingTrace.Length != SWEPT_POINTS)
                        {
                            SingleOffsetSwitchingTrace.Resize(SWEPT_POINTS);
                        }
                        CopyTrace(m_info[1].TransPeakHoldTrace, SingleOffsetSwitchingTrace, m_dtdNegPos);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged and rethrown, so the closing ExecuteSingleOffsetMeas
                // call is skipped and the sequence stops.
                Trace.WriteLine("ProcessSingleOffsetResults() caught exception: " + ex.Message);
                throw;
            }

            // Normal exit returns control to the state machine, which counts this acquisition and
            // either requests another or moves on.
            ExecuteSingleOffsetMeas();
        }
    }
}
