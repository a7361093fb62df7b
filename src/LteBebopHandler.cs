/*
 * Drives an external analysis engine through BebopInterface and turns its per-slot result arrays
 * into pass/fail verdicts with margins. Setup loads the configuration and parameter tables and
 * initializes the engine once, until _initRequired is set again. Execute feeds complex samples,
 * runs the engine and collects output tables; ExecuteWithoutBebopGo only collects outputs. When
 * AcqInAggregatedBW is true, each of these loops over ParameterDataList, switching the engine's
 * active carrier table by index before every set or get, so ParameterDataList and OutputDataList
 * must line up index by index. The static helpers reduce in-band emission data per resource block
 * and spectrum flatness data per subcarrier to a worst-case dB margin and where it occurs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.RathMath;
using Agilent.Common.MemoryManager;
using Bebop;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.Msr;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// LteBebopHandler calls the Bebop directly, using the APIs, whereas
    /// MsrBebopHandler works using a combination of enums and Hashtables.
    /// This has the advantage of avoiding value typing a lot of the values.
    /// </summary>
    internal class LteBebopHandler: MsrBebopHandler
    {
        /// <summary>
        /// Selects the multi-carrier path in Setup, Execute and ExecuteWithoutBebopGo. When true,
        /// the tables in ParameterDataList and OutputDataList are sent to and read from the engine,
        /// and _parameterData and OutputData are not.
        /// </summary>
        public bool AcqInAggregatedBW
        {
            get;
            set;
        }
        /// <summary>
        /// One parameter table per carrier, in carrier order: the list index is the number passed
        /// to switchCarrierHashtable. Its Count sets how many carriers are configured, fed with
        /// samples and read back.
        /// </summary>
        public List<System.Collections.Hashtable> ParameterDataList
        {
            get;
            set;
        }
        /// <summary>
        /// Filled per carrier by Execute and ExecuteWithoutBebopGo through OutputDataList[j], never
        /// by Add. It must already hold at least ParameterDataList.Count tables when the aggregated
        /// path runs, or the indexer throws. The constructor leaves it empty.
        /// </summary>
        public List<System.Collections.Hashtable> OutputDataList
        {
            get;
            set;
        }
        public LteBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
            // The LteAdvEvm default matters in the single-carrier path of Setup, which then
            // switches to carrier table 0 before applying parameters.
            _bopConfiguration = MsrBopConfiguration.LteAdvEvm;
            this.AcqInAggregatedBW = false;
            ParameterDataList = new List<System.Collections.Hashtable>();
            OutputDataList = new List<System.Collections.Hashtable>();
        }

        // =========================================================================================
        #region Public methods

        /// <summary>
        /// Set up the Bebop for execution.
        /// 
        /// Note: Call only once before Execute() if only level or frequency has changed.
        /// Call once followed by multiple MultiSlotDemod.Execute() if:
        /// - capture length or
        /// - port12Swap or
        /// - port34Swap or
        /// - transmissionDirection or
        /// - resourceBlockBalance or
        /// - subcarrierSpacing or
        /// - including PRACH region or:
        /// - transmission bandwidth on one carrier
        /// has changed.
        /// </summary>
        public override void Setup()
        {
            // effectively: ensure that parameterData is valid, might have changed the TB
            // if called multiple times without Execute() in between, will do nothing on subsequent calls
            if (_initRequired)
            {
                // Unboxes a Hashtable entry, so a missing key or a value that is not a boxed int
                // throws here, before any engine call.
                int linkDirection = (int)ParameterData["lteLinkDirection"];
                // configure Bebop SW licensing
                _noError = SetBopConfiguration(this.BebopInterface, this.BopConfiguration, linkDirection);

                // Listeners may abort here. The early return leaves _initRequired true, so the
                // next Setup call runs the whole configuration again.
                OnBopConfigurationApplied(EventArgs.Empty);
                if (m_aborted)
                {
                    return;
                }

                if (this.AcqInAggregatedBW)
                {
                    // Carrier numbers start at 0 and follow list order. Every carrier's table is
                    // loaded before the single init call that follows the loop.
                    int carrierNumber = 0;
                    foreach (Hashtable item in ParameterDataList)
                    {
                        BebopInterface.switchCarrierHashtable(carrierNumber);
                        _noError &= BebopInterface.setParameterData(item);
                        carrierNumber++;
                    }
                    _noError &= BebopInterface.init();
                }
                else
                {
                    // obtain resampler parameters etc. to use in Execute()
                    _bopHWSetupData.Clear();
                    // The hardware setup table is cleared and filled before the parameters are
                    // applied, then filled again after init. Execute does not read it, so it is
                    // left for callers.
                    _noError &= BebopInterface.getHWSetupData(_bopHWSetupData, true);

                    // ensure that all parameters are used inside the advanced EVM for measurement
                    if (this.BopConfiguration == MsrBopConfiguration.LteAdvEvm)
                        BebopInterface.switchCarrierHashtable(0); // MsrLteAdvEvmParameters.CARRIER_LTE
                    // Under any configuration other than LteAdvEvm no carrier switch happens, so
                    // the parameters go to whichever carrier table is currently active in the
                    // engine.
                    _noError &= BebopInterface.setParameterData(_parameterData);
                    _noError &= BebopInterface.init();

                    _noError &= BebopInterface.getHWSetupData(_bopHWSetupData, true);
                }
                // Cleared even when _noError is false, so a failed setup is not retried until
                // something sets _initRequired again.
                _initRequired = false;
            }
        }

        /// <summary>
        /// get all available output
        /// call only after Setup(), otherwise behavior is unpredictable
        /// </summary>
        public override void Execute()
        {
            // A single vector wraps InputData. In aggregated mode the same object is handed to
            // every carrier, so all carriers analyze the same sample buffer.
            Bebop.ManagedVector v = new ManagedVector();
            v.Data = InputData;
            v.Type = "Complex";
            v.Length = InputData.Length;

            // The loop bound i is taken once from ParameterDataList.Count. For example, with three
            // tables, carriers 0, 1 and 2 each get the input vector.
            if (this.AcqInAggregatedBW)
            {
                for (int i = ParameterDataList.Count, j = 0; j < i; j++)
                {
                    BebopInterface.switchCarrierHashtable(j);
                    _noError &= BebopInterface.setInputData("variableSampledV", v);
                }
            }
            else
            {
                _noError &= BebopInterface.setInputData("variableSampledV", v);
            }
            // Order matters: inputs are set, then initFPU, then go. The result of go is not ANDed
            // into _noError; engine errors are reported through Error instead.
            _noError &= BebopInterface.initFPU();
            
            BebopInterface.go();

            Error = BebopInterface.reportError();

            if (this.AcqInAggregatedBW)
            {
                for (int i = ParameterDataList.Count, j = 0; j < i; j++)
                {
                    BebopInterface.switchCarrierHashtable(j);
                    // Each carrier's outputs land in the table at the same index as its
                    // parameters.
                    _noError &= BebopInterface.getOutputData(OutputDataList[j], false);
                }
            }
            else
            {
                _noError &= BebopInterface.getOutputData(OutputData, false);
            }
        }

        /// <summary>
        /// Reads outputs exactly as the second half of Execute does, but supplies no input and does
        /// not run the engine, so it returns whatever the engine last computed.
        /// </summary>
        public override void ExecuteWithoutBebopGo()
        {
            if (this.AcqInAggregatedBW)
            {
                for (int i = ParameterDataList.Count, j = 0; j < i; j++)
                {
                    BebopInterface.switchCarrierHashtable(j);
                    _noError &= BebopInterface.getOutputData(OutputDataList[j], false);
                }
            }
            else
            {
                _noError &= BebopInterface.getOutputData(OutputData, false);
            }
        }

        /// <summary>
        /// Calculate final result for 36.523-1 In-band emission
        /// </summary>
        /// <param name="eInBandEmissionsV"></param>
        /// <param name="eInBandLimitsV"></param>
        /// <param name="eChanTypeV"></param>
        /// <param name="transmissionBW"></param>
        /// <param name="prachActive"></param>
        /// <param name="isForCA"></param>
        /// <param name="marginInDB"></param>
        /// <param name="marginAtSlot"></param>
        /// <param name="marginAtRB"></param>
        internal static bool CalcInBandEmissionsResult(ArraySegmentEx<float> eInBandEmissionsV,
            ArraySegmentEx<float> eInBandLimitsV,
            ArraySegmentEx<float> eChanTypeV,
            int transmissionBW,
            bool prachActive,
            bool isForCA,
            int measOffsetInSlots,
            int analysisStartSlotIdx,
            int measIntervalInSlots,
            out double marginInDB,
            out int marginAtSlot,
            out int marginAtRB)
        {
            // Invalid input yields NaN and -999 positions together with false, the same return
            // value as a failed test; callers tell the two apart by the NaN margin.
            if (eInBandEmissionsV == null || eInBandLimitsV == null || eChanTypeV == null)
            {
                marginInDB = Double.NaN;
                marginAtSlot = -999;
                marginAtRB = -999;
                return false;
            }
            ArraySegmentEx<float> eInBandEmissions = eInBandEmissionsV;
            ArraySegmentEx<float> eInBandLimits = eInBandLimitsV;
            ArraySegmentEx<float> eChanType = eChanTypeV;
            // All three arrays are flattened slot by slot with numOfRB entries per slot, indexed
            // slotIdx * numOfRB + rbIdx, and must have equal lengths.
            int totalLength = eInBandEmissionsV.Length;
            if (eInBandEmissions == null || eInBandLimits == null || eChanType == null || eInBandLimitsV.Length != totalLength || eChanTypeV.Length != totalLength)
            {
                marginInDB = Double.NaN;
                marginAtSlot = -999;
                marginAtRB = -999;
                return false;
            }
            // Example: transmissionBW 4 gives 50 RBs, so 1000 entries give 20 slots. With isForCA
            // the slot count comes from measIntervalInSlots instead, and the RB count is derived:
            // 1000 entries over 10 slots give 100 RBs. Integer division drops any remainder, and
            // measIntervalInSlots must be positive.
            int numOfRB = NumberOfRB(transmissionBW);
            int totalNumOfSlot = totalLength / numOfRB;
            if (isForCA)
            {
                totalNumOfSlot = measIntervalInSlots;
                numOfRB = totalLength / totalNumOfSlot;
            }
            // account for SA main requesting backup data
            int measOffset = measOffsetInSlots;
            // Reported slot positions are shifted by analysisStart plus measOffset, so they count
            // from the start of the acquired data rather than from the first analyzed slot.
            int analysisStart = analysisStartSlotIdx;
            bool pass = true;
            int rbIdx, slotIdx;
            marginInDB = 0.0;
            marginAtRB = 0;
            marginAtSlot = 0;
            // First decide based on limit line whether it is a PASS or FAIL
            for (slotIdx = 0; slotIdx < totalNumOfSlot; slotIdx++)
            {
                for (rbIdx = 0; rbIdx < numOfRB; rbIdx++)
                {
                    // Only cells whose channel code IsUlInactive are examined; all others are
                    // ignored. A limit of zero or below means no limit for that cell. The scan
                    // stops at the first cell whose emission exceeds its limit.
                    if (IsUlInactive((int)eChanType[slotIdx * numOfRB + rbIdx]))
                    {
                        if (eInBandLimits[slotIdx * numOfRB + rbIdx] > 0
                            && eInBandEmissions[slotIdx * numOfRB + rbIdx] > eInBandLimits[slotIdx * numOfRB + rbIdx])
                        {
                            pass = false;
                            break;
                        }
                    }
                }

                if (!pass)
                    break;
            }
            // Pass margin: the smallest limit-to-emission power ratio in dB, over inactive cells
            // where both values are positive. Example: limit 2 and emission 1 give 10*log10(2) ≈
            // 3.01 dB, which is reported as -3.01 dB after negation. If no cell qualifies, pass
            // stays true with margin 0 at slot 0, RB 0.
            if (pass)
            {
                // pass, so PASS-margin, find the smallest margin
                for (slotIdx = 0; slotIdx < totalNumOfSlot; slotIdx++)
                {
                    for (rbIdx = 0; rbIdx < numOfRB; rbIdx++)
                    {
                        if (IsUlInactive((int)eChanType[slotIdx * numOfRB + rbIdx]))
                        {
                            float limit = eInBandLimits[slotIdx * numOfRB + rbIdx];
                            float emission = eInBandEmissions[slotIdx * numOfRB + rbIdx];
                            if (!(limit <= 0) && !(emission <= 0))
                            {
                                // Zero serves as the not-yet-set marker, so the first qualifying
                                // cell seeds the search. A cell that yields exactly 0 dB leaves
                                // the marker in place, and the next qualifying cell replaces it.
                                if (Math.Abs(marginInDB) < 1e-14)
                                {
                                    marginInDB = 10.0 * Math.Log10(limit / emission);
                                    marginAtRB = rbIdx;
                                    marginAtSlot = slotIdx + analysisStart + measOffset;
                                }
                                else
                                    if (10.0 * Math.Log10(limit / emission) < marginInDB)
                                    {
                                        marginInDB = 10.0 * Math.Log10(limit / emission);
                                        marginAtRB = rbIdx;
                                        marginAtSlot = slotIdx + analysisStart + measOffset;
                                    }
                            }
                        }
                    }
                }
                // Negation makes a passing margin zero or negative, while a failing margin stays
                // positive, so the sign matches the verdict.
                marginInDB = -marginInDB;
            }
            else
            {
                // fail, so FAIL-margin, find the largest margin
                for (slotIdx = 0; slotIdx < totalNumOfSlot; slotIdx++)
                {
                    // Fail margin: the largest emission-to-limit ratio in dB, using the same cell
                    // filter. Example: emission 4 and limit 1 give 10*log10(4) ≈ 6.02 dB at that
                    // slot and RB. Cells that are under their limit still take part but lose to
                    // the failing cell.
                    for (rbIdx = 0; rbIdx < numOfRB; rbIdx++)
                    {
                        if (IsUlInactive((int)eChanType[slotIdx * numOfRB + rbIdx]))
                        {
                            float limit = eInBandLimits[slotIdx * numOfRB + rbIdx];
                            float emission = eInBandEmissions[slotIdx * numOfRB + rbIdx];
                            if (!(limit <= 0) && !(emission <= 0))
                            {
                                if (Math.Abs(marginInDB) < 1e-14)
                                {
                                    marginInDB = 10.0 * Math.Log10(emission / limit);
                                    marginAtRB = rbIdx;
                                    marginAtSlot = slotIdx + analysisStart + measOffset;
                                }
                                else
                                    if (10.0 * Math.Log10(emission / limit) > marginInDB)
                                    {
                                        marginInDB = 10.0 * Math.Log10(emission / limit);
                                        marginAtRB = rbIdx;
                                        marginAtSlot = slotIdx + analysisStart + measOffset;
                                    }
                            }
                        }
                    }
                }
            }
            return pass;
        }

        /// <summary>
        /// The caller supplies eEqPerSlotVTemp as scratch space. It is resized and overwritten with
        /// magnitudes, and an input with fewer than one value is rejected with a NaN margin and
        /// -999 positions.
        /// </summary>
        internal static bool CalcSpectrumFlatnessResult(ArraySegmentEx<float> eEqPerSlotV,
            ArraySegmentEx<float> eEqPerSlotVTemp,
            ArraySegmentEx<float> eSpectrumFlatnessLimitsV,
            int transmissionBW,
            int measOffsetInSlots,
            int analysisStartSlotIdx,
            out double marginInDB,
            out int marginAtSlot,
            out int marginAtSC)
        {
            if (eEqPerSlotV == null || eSpectrumFlatnessLimitsV == null || eEqPerSlotV.Length < 1)
            {
                marginInDB = Double.NaN;
                marginAtSlot = -999;
                marginAtSC = -999;
                return false;
            }

            // calculate the magnitude number first
            ArraySegmentEx<float> eSpectrumFlatnessLimits = eSpectrumFlatnessLimitsV;
            ArraySegmentEx<float> eEqPerSlot = eEqPerSlotV;
            // eEqPerSlotV holds interleaved real and imaginary pairs, so there is one magnitude
            // per pair. Example: 2400 floats give 1200 magnitudes; with an odd length, the last
            // value is dropped.
            eEqPerSlotVTemp.Resize(eEqPerSlotV.Length / 2);
            ArraySegmentEx<float> eEqPerSlotTempMagnitude = eEqPerSlotVTemp;
            int idx = 0;
            for (int i = 0; i < eEqPerSlotTempMagnitude.Length; i++)
            {
                double real = eEqPerSlot[idx++];
                double imag = eEqPerSlot[idx++];
                eEqPerSlotTempMagnitude[i] = (float)Math.Sqrt(real * real + imag * imag);
            }
            // calculate the result by using magnitude number
            int numOfSC = NumberOfSubcarrier(transmissionBW);
            int numOfSCPerSegment = 12;
            int numOfSegment = numOfSC / numOfSCPerSegment;
            // Example: transmissionBW 3 gives 25 RBs, or 300 subcarriers, so 1200 magnitudes give
            // 4 slots. Any remainder is ignored.
            int totalNumOfSlot = eEqPerSlotTempMagnitude.Length / numOfSC;
            // account for SA main requesting backup data
            int measOffset = measOffsetInSlots;
            int analysisStart = analysisStartSlotIdx;
            bool pass = true;
            int scIdx, slotIdx;
            marginInDB = 0.0;
            marginAtSC = 0;
            marginAtSlot = 0;
            // First decide based on limit line whether it is a PASS or FAIL
            for (slotIdx = 0; slotIdx < totalNumOfSlot; slotIdx++)
            {
                // The limits table holds 6 floats per slot. Offsets 2 and 4 are subcarrier
                // boundaries, offsets 1, 3 and 5 are the limits of the three ranges, and offset 0
                // is not read. Example: a slot holding [x, L1, 100, L3, 200, L5] tests subcarriers
                // 0–99 against L1, 100–199 against L3 and the rest against L5. A boundary of -1
                // extends its range to the last subcarrier.
                int startIdxOfSL = 6 * slotIdx + 0;
                for (scIdx = 0; scIdx < numOfSC; scIdx++)
                {
                    // The pass check compares linear magnitudes with the limits directly, without
                    // converting to dB. Unlike the in-band check, it has no filter on channel type
                    // or on non-positive values.
                    if ((double)scIdx < eSpectrumFlatnessLimits[startIdxOfSL + 2] || (double)eSpectrumFlatnessLimits[startIdxOfSL + 2] == -1)
                    {
                        if ((double)eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] > (double)eSpectrumFlatnessLimits[startIdxOfSL + 1])
                        {
                            pass = false;
                        }
                    }
                    else if (scIdx < (double)eSpectrumFlatnessLimits[startIdxOfSL + 4] || (double)eSpectrumFlatnessLimits[startIdxOfSL + 4] == -1)
                    {
                        if ((double)eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] > (double)eSpectrumFlatnessLimits[startIdxOfSL + 3])
                        {
                            pass = false;
                        }
                    }
                    else
                    {
                        if ((double)eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] > (double)eSpectrumFlatnessLimits[startIdxOfSL + 5])
                        {
                            pass = false;
                        }
                    }

                    if (!pass)
                        break;
                }

                if (!pass)
                    break;
            }
            if (pass)
            {
                // pass, so PASS-margin, find the smallest margin
                for (slotIdx = 0; slotIdx < totalNumOfSlot; slotIdx++)
                {
                    int startIdxOfSL = 6 * slotIdx + 0;
                    for (scIdx = 0; scIdx < numOfSC; scIdx++)
                    {
                        if (scIdx < (double)eSpectrumFlatnessLimits[startIdxOfSL + 2] || (double)eSpectrumFlatnessLimits[startIdxOfSL + 2] == -1)
                        {
                            // Amplitude ratio, hence 20*log10: limit 2 over magnitude 1 gives ≈
                            // 6.02 dB. Only this first-range branch treats 0 as not yet set; the
                            // other two ranges replace the value only when their result is lower
                            // than the current margin.
                            if (Math.Abs(marginInDB) < 1e-14)
                            {
                                marginInDB = 20.0 * Math.Log10(eSpectrumFlatnessLimits[startIdxOfSL + 1] / eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx]);
                                // Subcarriers are reported relative to the band center. With 300
                                // subcarriers, index 0 is reported as -150 and index 150 as 0.
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                            else if (20.0 * Math.Log10(eSpectrumFlatnessLimits[startIdxOfSL + 1] / eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx]) < marginInDB)
                            {
                                marginInDB = 20.0 * Math.Log10(eSpectrumFlatnessLimits[startIdxOfSL + 1] / eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx]);
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                        }
                        else if (scIdx < (double)eSpectrumFlatnessLimits[startIdxOfSL + 4] || (double)eSpectrumFlatnessLimits[startIdxOfSL + 4] == -1)
                        {
                            if (20.0 * Math.Log10(eSpectrumFlatnessLimits[startIdxOfSL + 3] / eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx]) < marginInDB)
                            {
                                marginInDB = 20.0 * Math.Log10(eSpectrumFlatnessLimits[startIdxOfSL + 3] / eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx]);
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                        }
                        else
                        {
                            if (20.0 * Math.Log10(eSpectrumFlatnessLimits[startIdxOfSL + 5] / eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx]) < marginInDB)
                            {
                                marginInDB = 20.0 * Math.Log10(eSpectrumFlatnessLimits[startIdxOfSL + 5] / eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx]);
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                        }
                    }
                }
                // Negated so that a passing flatness margin is zero or negative, matching the sign
                // used for in-band emission.
                marginInDB = -marginInDB;
            }
            else
            {
                // fail, so FAIL-margin, find the largest margin
                for (slotIdx = 0; slotIdx < totalNumOfSlot; slotIdx++)
                {
                    int startIdxOfSL = 6 * slotIdx + 0;
                    for (scIdx = 0; scIdx < numOfSC; scIdx++)
                    {
                        if ((double)scIdx < eSpectrumFlatnessLimits[startIdxOfSL + 2] || (double)eSpectrumFlatnessLimits[startIdxOfSL + 2] == -1)
                        {
                            if (Math.Abs(marginInDB) < 1e-14)
                            {
                                // Fail margin: the largest magnitude-to-limit ratio in dB.
                                // Example: magnitude 2 over limit 1 gives ≈ 6.02 dB. As in the
                                // pass branch, only the first range seeds from the zero marker.
                                marginInDB = 20.0 * Math.Log10(eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] / eSpectrumFlatnessLimits[startIdxOfSL + 1]);
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                            else if (20.0 * Math.Log10(eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] / eSpectrumFlatnessLimits[startIdxOfSL + 1]) > marginInDB)
                            {
                                marginInDB = 20.0 * Math.Log10(eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] / eSpectrumFlatnessLimits[startIdxOfSL + 1]);
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                        }
                        else if ((double)scIdx < eSpectrumFlatnessLimits[startIdxOfSL + 4] || (double)eSpectrumFlatnessLimits[startIdxOfSL + 4] == -1)
                        {
                            if (20.0 * Math.Log10(eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] / eSpectrumFlatnessLimits[startIdxOfSL + 3]) > marginInDB)
                            {
                                marginInDB = 20.0 * Math.Log10(eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] / eSpectrumFlatnessLimits[startIdxOfSL + 3]);
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                        }
                        else
                        {
                            if (20.0 * Math.Log10(eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] / eSpectrumFlatnessLimits[startIdxOfSL + 5]) > marginInDB)
                            {
                                marginInDB = 20.0 * Math.Log10(eEqPerSlotTempMagnitude[slotIdx * numOfSC + scIdx] / eSpectrumFlatnessLimits[startIdxOfSL + 5]);
                                marginAtSC = scIdx - numOfSC / 2;
                                marginAtSlot = slotIdx + analysisStart + measOffset;
                            }
                        }
                    }
                }
            }
            eEqPerSlotTempMagnitude = null;
            return pass;
        }

        /// <summary>
        /// Returns 12 subcarriers per RB for bandwidth indexes 1 to 6. Any other index falls back
        /// to 100 RBs, or 1200 subcarriers. This mapping must stay in step with NumberOfRB, since
        /// the two calculations rely on the same index.
        /// </summary>
        private static int NumberOfSubcarrier(int transmissionBWIndex)
        {
            int numberOfRb = 100;
            switch (transmissionBWIndex)
            {
                // 1.4MHz
                case 1:
                    numberOfRb = 6;
                    break;
                // 3MHz
                case 2:
                    numberOfRb = 15;
                    break;
                // 5MHz
                case 3:
                    numberOfRb = 25;
                    break;
                // 10MHz
                case 4:
                    numberOfRb = 50;
                    break;
                // 15MHz
                case 5:
                    numberOfRb = 75;
                    break;
                // 20MHz
                case 6:
                    numberOfRb = 100;
                    break;
            }
            return numberOfRb * 12;
        }
        /// <summary>
        /// Same index-to-RB mapping as NumberOfSubcarrier, without the factor of 12. Example: index
        /// 2 gives 15 RBs, and an unknown index gives 100.
        /// </summary>
        private static int NumberOfRB(int transmissionBWIndex)
        {
            int numberOfRb = 100;
            switch (transmissionBWIndex)
            {
                // 1.4MHz
                case 1:
                    numberOfRb = 6;
                    break;
                // 3MHz
                case 2:
                    numberOfRb = 15;
                    break;
                // 5MHz
                case 3:
                    numberOfRb = 25;
                    break;
                // 10MHz
                case 4:
                    numberOfRb = 50;
                    break;
                // 15MHz
                case 5:
                    numberOfRb = 75;
                    break;
                // 20MHz
                case 6:
                    numberOfRb = 100;
                    break;
            }
            return numberOfRb;
        }
        /// <summary>
        /// Decides which cells the in-band emission result considers: channel codes 20, 22 and 32,
        /// plus every code above 301. All other codes, including 301 itself, return false.
        /// </summary>
        private static bool IsUlInactive(int chanType)
        {
            bool isInactive = false;
            switch (chanType)
            {
                case 20:      //chan_ul_guard_period
                case 22:      //chan_srs
                case 32:      //chan_ul_dmrs_dtx               // any new "inactive" chan channel added will change the in-band emission measurement result too. so please remember to double-check the 36.523 in-band emission measurement.
                    isInactive = true;
                    break;
                default:
                    if (chanType > 301)
                        isInactive = true;
                    break;
            }
            return isInactive;
        }
        /// <summary>
        /// Returns true for codes 23, 30, 34 and 37, and for 150 through 199. Every other code
        /// returns false, including the codes above 301 that IsUlInactive accepts.
        /// </summary>
        private static bool IsUlUnused(int chanType)
        {
            bool isUnused = false;
            switch (chanType)
            {
                case 23:      //chan_prach
                case 30:      //chan_pucch_format_0, added this channel may change the result of in-band emission RBIndex location.
                case 37:      //chan_pucch_format_5, added this channel may change the result of in-band emission RBIndex location.
                    isUnused = true;
                    break;
                default:
                    if (chanType == 34 || (chanType >= 150 && chanType < 200))
                        isUnused = true;
                    break;
            }
            return isUnused;
        }
        #endregion
    }
}
