/*
 * Averages or accumulates measurement results across repeated acquisitions, both for scalar
 * entries in Hashtables and for float vectors held in ArraySegmentEx buffers. It also
 * post-processes the CP length and sync type into CalcEngineOutputData. In every averaging method,
 * an averageCount of 1 or less marks the first acquisition and seeds the stored value. Higher
 * counts combine the new value with the one already stored, so calls must run in count order
 * against the same output table or vector. AverageType, AverageMode and AverageNumber pick the
 * averaging rule, and INVALID_RESULT_VALUE or NaN inputs give NaN unless a default is supplied.
 */
using System;
using System.Collections;
using Agilent.SA.MAC.Msr;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC.LteAdv
{
    public partial class BebopCalcEngineLteAdv : Agilent.SA.MAC.Msr.BebopCalcEngine
    {
        #region Methods
        /// <summary>
        /// Takes the new value from inputTable under the same key that is written in outputTable. A
        /// missing key, or an entry that is not a boxed double, makes the unboxing cast throw.
        /// </summary>
        protected void AveragingLinearSub(string key, Hashtable outputTable, Hashtable inputTable, int averageCount)
        {
            var newValue = (double)inputTable[key];
            AveragingLinearSub(key, outputTable, newValue, averageCount);
        }
        /// <summary>
        /// Running linear average that overwrites outputTable[key]. If AverageType is 2, the larger
        /// of the old and new values is kept. If AverageMode is 0 and the count exceeds
        /// AverageNumber, the weight is fixed at 1/AverageNumber. Otherwise the result is the
        /// cumulative mean. Example: old 4, new 10, count 3 gives (4*2+10)/3 = 6. With AverageMode
        /// 0 and AverageNumber 2, the same inputs give (4*1+10)/2 = 7.
        /// </summary>
        protected void AveragingLinearSub(string key, Hashtable outputTable, double newValue, int averageCount)
        {
            double av = double.NaN;

            // The first acquisition stores the valid new value, or NaN. A stored NaN then stays
            // NaN on every later call, because the branch below needs a non-NaN old value.
            if (averageCount <= 1)
            {
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue))
                {
                    av = newValue;
                }
            }
            else
            {
                // For counts above 1, outputTable must already hold a boxed double under key,
                // seeded by the count-1 call. Otherwise the unboxing throws.
                double oldValue = (double)outputTable[key];
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue) && !double.IsNaN(oldValue))
                {
                    if (AverageType == 2)
                    {
                        av = Math.Max(oldValue, newValue);
                    }
                    else if ((AverageMode == 0) && (averageCount > AverageNumber))
                    {
                        // Once the count passes AverageNumber, the old average stands for
                        // AverageNumber-1 samples. The newest sample keeps a 1/AverageNumber share
                        // instead of shrinking to 1/averageCount.
                        av = (oldValue * (AverageNumber - 1) + newValue) / AverageNumber;
                    }
                    else
                    {
                        av = (oldValue * (averageCount - 1) + newValue) / averageCount;
                    }
                }
            }

            outputTable[key] = av;
        }

        /// <summary>
        /// Averages a dB-scale result in linear power and stores the result in dB, adding powOffs
        /// to every new value before use. Example: old 0 dB (1 in linear terms), new 10 dB with
        /// powOffs 0 (10 linear), count 2. This gives (1+10)/2 = 5.5, stored as 10*log10(5.5) ≈
        /// 7.40 dB, not the 5 dB an arithmetic mean would give.
        /// </summary>
        public void AveragingPowerSub(string key, Hashtable outputTable, Hashtable inputTable, double powOffs, int averageCount)
        {
            double av = double.NaN;

            var newValue = (double)inputTable[key];
            if (averageCount <= 1)
            {
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue))
                {
                    // The seed already includes powOffs, so later calls treat the stored value as
                    // offset-corrected and do not add powOffs to it again.
                    av = newValue + powOffs;
                }
            }
            else
            {
                double oldValue = (double)outputTable[key];
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue) && !double.IsNaN(oldValue))
                {
                    if (AverageType == 2)
                    {
                        // The max path compares the new value with powOffs against an old value
                        // that has it, so both are on the same scale.
                        av = Math.Max(oldValue , newValue + powOffs);
                    }
                    else
                    {
                        // Converts the stored dB value to linear power (10^(dB/10)), so that
                        // averaging happens in the linear domain.
                        double value = Math.Pow(10, oldValue / 10);
                        double newPow = Math.Pow(10, (newValue + powOffs) / 10);
                        if ((AverageMode == 0) && (averageCount > AverageNumber))
                        {
                            av = (value * (AverageNumber - 1) + newPow) / AverageNumber;
                            // Converts the linear average back to dB. A mean of zero would give
                            // negative infinity here.
                            av = Math.Log10(av) * 10;
                        }
                        else
                        {
                            av = (value * (averageCount - 1) + newPow) / (averageCount);
                            av = Math.Log10(av) * 10;
                        }
                    }
                }
            }
            outputTable[key] = av;
        }

        /// <summary>
        /// Passes int.MaxValue as the length cap, so a segment of any non-zero length is averaged.
        /// The array overload's default cap of 50 does not apply.
        /// </summary>
        public void AverageVectorLinear(int averageCount, ArraySegmentEx<float> arrayEvmPerUserV, ArraySegmentEx<float> EvmPerUserV, float fDef = float.NaN)
        {
            AverageVectorLinear(averageCount, arrayEvmPerUserV.ToArray(), EvmPerUserV, int.MaxValue, fDef);
        }

        /// <summary>
        /// Element-wise running average of arrayEvmPerUserV into EvmPerUserV, using the same rules
        /// as AveragingLinearSub. fDef, when not NaN, stands in for invalid elements instead of
        /// letting NaN spread. Inputs longer than intMax (default 50) are not averaged.
        /// </summary>
        public void AverageVectorLinear(int averageCount, Array arrayEvmPerUserV, ArraySegmentEx<float> EvmPerUserV, int intMax = 50, float fDef = float.NaN)
        {
            // Null, empty or over-long input skips averaging. A null input leaves the target
            // untouched. An empty or over-long input clears the target to length 0.
            if (arrayEvmPerUserV != null && arrayEvmPerUserV.Length > 0 && arrayEvmPerUserV.Length <= intMax)
            {
                if (averageCount <= 1)
                {
                    // On the first acquisition the input is copied into the target before the
                    // loop. The loop then overwrites each copied element by index with its
                    // validated value.
                    EvmPerUserV.CopyFrom(arrayEvmPerUserV, 0, 0, arrayEvmPerUserV.Length, true);
                }

                for (int i = 0; i < arrayEvmPerUserV.Length; ++i)
                {
                    float av = fDef;
                    // GetValue returns the element boxed, so the cast to float needs an array
                    // whose element type is float.
                    var newValue = (float)arrayEvmPerUserV.GetValue(i);               

                    // First acquisition: a valid element is taken as is, and an invalid one
                    // becomes fDef (NaN by default).
                    if (averageCount <= 1)
                    {
                        if (newValue != INVALID_RESULT_VALUE && !float.IsNaN(newValue))
                        {
                            av = (float)newValue;
                        }
                        else if(!float.IsNaN(fDef))
                        {
                            av = fDef;
                        }
                    }
                    else
                    {
                        // Later acquisitions read the previous average at the same index, so the
                        // target must be at least as long as the input.
                        float oldValue = EvmPerUserV[i];
                        if (newValue != INVALID_RESULT_VALUE && !float.IsNaN(newValue) && !float.IsNaN(oldValue))
                        {
                            if (AverageType == 2)
                            {
                                av = Math.Max(oldValue, newValue);
                            }
                            else if ((AverageMode == 0) && (averageCount > AverageNumber))
                            {
                                av = (oldValue * (AverageNumber - 1) + newValue) / AverageNumber;
                            }
                            else
                            {
                                av = (oldValue * (averageCount - 1) + newValue) / averageCount;
                            }
                        }
                        else
                        {
                            // Fallback when either side is invalid. With a non-NaN fDef, the
                            // invalid side is replaced and the average moves toward fDef. Example:
                            // fDef 0, old 4, new NaN, count 2 gives (4*1+0)/2 = 2. With fDef NaN,
                            // the substitution yields NaN, and the arithmetic and Math.Max below
                            // then produce NaN.
                            if (!float.IsNaN(fDef))
                            {
                                if (newValue == INVALID_RESULT_VALUE || float.IsNaN(newValue))
                                {
                                    newValue = fDef;
                                }

                                if (float.IsNaN(oldValue))
                                {
                                    oldValue = fDef;
                                }
                            }
                            else if (newValue == INVALID_RESULT_VALUE)
                            {
                                newValue = fDef;
                            }
                            if (AverageType == 2)
                            {
                                av = Math.Max(oldValue, newValue);
                            }
                            else if ((AverageMode == 0) && (averageCount > AverageNumber))
                            {
                                av = (oldValue * (AverageNumber - 1) + newValue) / AverageNumber;
                            }
                            else
                            {
                                av = (oldValue * (averageCount - 1) + newValue) / averageCount;
                            }
                        }
                    }

                    EvmPerUserV[i] = av;
                }
            }
            else
            {
                if (arrayEvmPerUserV != null)
                {
                    // Length 0 marks the vector as holding no result for this acquisition.
                    EvmPerUserV.Resize(0);
                }
            }
        }

        /// <summary>
        /// Keeps a running sum in outputTable[key] rather than a mean. Example: valid values 3, 5
        /// and 2 at counts 1, 2 and 3 leave 10. One invalid value stores NaN, and every later count
        /// then stays NaN.
        /// </summary>
        public void AccumulateSub(string key, Hashtable outputTable, Hashtable inputTable, int averageCount)
        {
            double av = double.NaN;

            var newValue = (double)inputTable[key];
            if (averageCount <= 1)
            {
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue))
                {
                    av = newValue;
                }
            }
            else
            {
                double oldValue = (double)outputTable[key];
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue) && !double.IsNaN(oldValue))
                {
                    av = oldValue + newValue;
                }
            }

            outputTable[key] = av;
        }

        public void AccumulateVector(int averageCount, Array arrayEvmPerUserV, ArraySegmentEx<float> targetArraySegmentEx)
        {
            // av is declared outside the loop and reset for each element, so an invalid element
            // is written as NaN.
            float av = float.NaN;
            float newValue = 0f;
            // Has no null or length check, unlike AverageVectorLinear. For counts above 1 the
            // target must already be at least as long as the input.
            if (averageCount <= 1)
            {
                targetArraySegmentEx.CopyFrom(arrayEvmPerUserV, 0, 0, arrayEvmPerUserV.Length, true);
            }

            for (int i = 0; i < arrayEvmPerUserV.Length; ++i)
            {
                newValue = (float)arrayEvmPerUserV.GetValue(i);
                av = float.NaN;
                if (averageCount <= 1)
                {
                    if (newValue != INVALID_RESULT_VALUE && !float.IsNaN(newValue))
                    {
                        av = (float)newValue;
                    }
                }
                else
                {
                    // Element i of the target holds the sum up to the previous acquisition. Adding
                    // the new element extends the running total.
                    float oldValue = (float)targetArraySegmentEx[i];
                    if (newValue != INVALID_RESULT_VALUE && !float.IsNaN(newValue) && !float.IsNaN(oldValue))
                    {
                        av = oldValue + newValue;
                    }
                }

                targetArraySegmentEx[i] = av;
            }
        }

        /// <summary>
        /// Rewrites, in place, each element equal to INVALID_RESULT_VALUE or NaN to fDef and leaves
        /// valid elements alone. With the default fDef, the invalid marker becomes NaN.
        /// </summary>
        public void ReplaceInvalidResultWithDefaultValue(ArraySegmentEx<float> arrayResultV, float fDef = float.NaN)
        {
            float value = fDef;
            float av = fDef;

            for (int i = 0; i < arrayResultV.Length; ++i)
            {
                value = arrayResultV[i];
                if (value == INVALID_RESULT_VALUE || float.IsNaN(value))
                {
                    av = fDef;
                    arrayResultV[i] = av;
                }
            }
        }

        /// <summary>
        /// Turns the detected CP length mode into 1 or 2 and stores it in CalcEngineOutputData.
        /// NB-IoT is always 1. Otherwise the detected mode minus one is used: a detected 2 gives 1,
        /// and a detected 4 gives 3, which is out of range.
        /// </summary>
        public int DoPostProcessCPLength(Hashtable bebopOutputData)
        {
            // The cast requires bebopOutputData to hold a boxed int under "lteDetCpLengthMode"
            // whenever the current standard is not NB-IoT.
            int outCpExt = IsCurrentNBIoT ? 1: ((int)bebopOutputData["lteDetCpLengthMode"] - 1);

            // Out-of-range values return INVALID_RESULT_INTVALUE but store double NaN, so readers
            // of "lteDetCpLengthMode" may see either a boxed int or a boxed double.
            if ((outCpExt < 1) || (outCpExt > 2))
            {
                outCpExt = INVALID_RESULT_INTVALUE;
                CalcEngineOutputData["lteDetCpLengthMode"] = double.NaN;
            }
            else
            {
                CalcEngineOutputData["lteDetCpLengthMode"] = outCpExt;
            }

            return outCpExt;
        }

        /// <summary>
        /// For downlink with lteSyncType 2, the stored sync type is replaced by a code taken from
        /// lteAntennaPort. Ports 1, 2 and 3 map to 20, 21 and 22, and any other port maps to 23.
        /// Example: port 2 gives 21. Uplink, or any other sync type, passes through unchanged. The
        /// result is both returned and written to CalcEngineOutputData.
        /// </summary>
        public int DoPostProcessSyncType(bool isDL)
        {
            int outSyncType = (int)ParameterData["lteSyncType"];

            if ((isDL == true) && (outSyncType == 2))
            {
                switch ((int)ParameterData["lteAntennaPort"])
                {
                    case 1:
                        outSyncType = 20;
                        break;
                    case 2:
                        outSyncType = 21;
                        break;
                    case 3:
                        outSyncType = 22;
                        break;
                    default:
                        outSyncType = 23;
                        break;
                }
            }

            CalcEngineOutputData["lteSyncType"] = outSyncType;

            return outSyncType;
        }

        /// <summary>
        /// Copies through the protected copy constructor and hands the same _arrayManagerObserver
        /// to the copy.
        /// </summary>
        public override object Clone()
        {
            return new BebopCalcEngineLteAdv(this, _arrayManagerObserver);
        }
        #endregion

        #region Container for SafeGetParameterOutputData
        /// <summary>
        /// When GetValueWithNoException is true, a missing key returns default(T), for example 0,
        /// false or null. When it is false, the dictionary indexer and cast run directly. In both
        /// modes, a key present with a value of another type fails the cast.
        /// </summary>
        public T SafeGetParameterOutputData<T>(IDictionary dict, string key)
        {
            if (GetValueWithNoException)
            {
                if (dict.Contains(key))
                {
                    return (T) dict[key];
                }

                return default(T);
            }

            return (T) dict[key];
        }

        /// <summary>
        /// Same as the overload above, but a missing key returns defValue, so the caller chooses
        /// the fallback instead of default(T).
        /// </summary>
        public T SafeGetParameterOutputData<T>(IDictionary dict, string key, T defValue)
        {
            if (GetValueWithNoException)
            {
                if (dict.Contains(key))
                {
                    return (T) dict[key];
                }

                return defValue;
            }

            return (T) dict[key];
        }

        /// <summary>
        /// Returns the vector's Data only when it already is a T, for example a float[], and
        /// otherwise returns default(T). Callers must therefore expect null for reference types.
        /// </summary>
        public T ConvertManagedVectorToArray<T>(Bebop.ManagedVector mv)
        {
            if (mv.Data is T)
            {
                return (T)(object) mv.Data;
            }

            return default(T);
        }
        #endregion
    }
}
