using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.NativeMemory.Arrays;
using LOMode = Agilent.SA.MAC.PhysicsEnums.LOMode;
using TriggerSource = Agilent.SA.Types.TriggerSource;

namespace Agilent.SA.MAC
{
    using Physics = Agilent.Physics;

    /// <summary>
    /// A collection of utilities focused on measurements.
    /// </summary>
    public static class Utilities
    { 
        private const float _dBmFLOOR = -999f;

        private const double VoltSqrFloor = 2.5e-15;

        #region Event Helper Methods

        /// <summary>
        /// Copy the value from the source variable to the destination variable,
        /// and hook the ChangeCallback method onto the destination if the source 
        /// variable updates its value. This permits the living-link formulas to 
        /// change the source variable and have it reflected on the destination
        /// variable, and ultimately have the user-interface updated to reflect 
        /// the change.
        /// </summary>
        /// <param name="src">Provides the source value</param>
        /// <param name="srcValName">the name of the source value</param>
        /// <param name="dst">Provides the destination</param>
        /// <param name="dstValName">the name of the destination value</param>
        public static void CoupleVariables(IVariables src, string srcValName, IVariables dst, string dstValName)
        {
            // Both names must exist in their collections, because the indexers are used without
            // any check.
            IValObject srcValObj = src[srcValName];
            IValObject dstValObj = dst[dstValName];

            // The value is copied once here, so the destination is current even before the source
            // next changes.
            dstValObj.Value = srcValObj.Value;
            // Each call adds another handler. Coupling the same pair twice makes the callback fire
            // twice, and the handler is never removed here.
            srcValObj.Changed += dstValObj.ChangeCallback;
        }

        /// <summary>
        /// Copy the value from the source variable to the destination variable,
        /// and hook the ChangeCallback method onto the destination if the source 
        /// variable updates its value. This permits the living-link formulas to 
        /// change the source variable and have it reflected on the destination
        /// variable, and ultimately have the user-interface updated to reflect 
        /// the change.
        /// </summary>
        /// <param name="src">Provides the source value</param>
        /// <param name="dst">Provides the destination</param>
        /// <param name="valName">the name of the source and destination values</param>
        public static void CoupleVariables(IVariables src, IVariables dst, string valName)
        {
            IValObject srcValObj = src[valName];
            IValObject dstValObj = dst[valName];

            dstValObj.Value = srcValObj.Value;
            srcValObj.Changed += dstValObj.ChangeCallback;
        }

        #endregion

        #region Volts-squared to dB Conversion

        /// <summary>
        /// Converts a volts squared value to dB, using the volts squared to dBm factor of the active input.
        /// </summary>
        public static double TranslateVoltSqrToDb(double voltSqrVal, bool isRelative = false, double dbOffset = 0.0)
        {
            // The factor is read from the active input on every call.
            return TranslateVoltSqrToDb(voltSqrVal, isRelative, dbOffset, ActiveInput.GetVoltsSqToDbm());
        }

        /// <summary>
        /// Converts a volts squared value to dB. A relative value is returned without the
        /// volts squared to dBm factor and without the offset.
        /// </summary>
        public static double TranslateVoltSqrToDb(double voltSqrVal, bool isRelative, double dbOffset, double voltsSqToDbm)
        {
            // Clamping to the floor keeps Log10 finite for zero or negative inputs. The floor is
            // 10 * log10(2.5e-15), about -146 dB before the factor is added.
            if (voltSqrVal < VoltSqrFloor)
                voltSqrVal = VoltSqrFloor;

            double result;
            if (isRelative)
                result = 10.0 * System.Math.Log10(voltSqrVal);
            else
                result = 10.0 * System.Math.Log10(voltSqrVal) + voltsSqToDbm - dbOffset;

            return result;
        }

        /// <summary>
        /// Base 10 logarithm of a volts squared value, limited to a minimum value.
        /// </summary>
        public static double Log10(double voltSqrVal)
        {
            if (voltSqrVal < VoltSqrFloor)
                voltSqrVal = VoltSqrFloor;

            return System.Math.Log10(voltSqrVal);
        }

        #endregion

        #region Array Utilities

        /// <summary>
        /// Helper method to "Allocate" an array variable 
        /// IF that variable is either null or if its specified
        /// "newLength" is different from the current variable length 
        /// </summary>
        /// <typeparam name="T">datatype of the array to be allocated</typeparam>
        /// <param name="original">is the variable which will be allocated</param>
        /// <param name="newLength">is the new Length of the array variable</param>
        public static void AllocateArray<T>(ref T[] original, int newLength)
        {
            // A request for length 0 never shrinks an existing array. A new zero-length array is
            // made only when the original is null.
            if ((original == null) || ((original.Length != newLength) && (newLength != 0)))
            {
                original = new T[newLength];
            }
        }

        public static void AllocateArrayIfGreaterThanCurrent<T>(ref T[] original, int newLength)
        {
            // Only grows the array. A longer array is kept, so callers must track the used length
            // themselves.
            if (original == null || (original.Length < newLength && newLength != 0))
                original = new T[newLength];
        }

        /// <summary>
        /// Copies a float array into a double array.
        /// </summary>
        /// <param name="dArray"></param>
        /// <param name="fArray"></param>
        public static void CopyFromFloatToDouble(double[] dArray, float[] fArray)
        {
            //Assumes the arrays are previously allocated and contention issues handled
            //outside this method
            int countDestination = System.Math.Min(dArray.Length, fArray.Length);

            // Only the shorter length is copied, and the tail of a longer destination is left
            // unchanged.
            for (int i = 0; i < countDestination; i++)
            {
                dArray[i] = fArray[i];
            }
        }

        /// <summary>
        /// Copies a bool array into a double array.
        /// </summary>
        /// <param name="dArray"></param>
        /// <param name="bArray"></param>
        public static void CopyFromBoolToDouble(double[] dArray, bool[] bArray)
        {
            //Assumes the arrays are previously allocated and contention issues handled
            //outside this method

            int countDestination = System.Math.Min(dArray.Length, bArray.Length);

            for (int i = 0; i < countDestination; i++)
            {
                if (bArray[i])
                {
                    dArray[i] = 1d;
                }
                else
                {
                    dArray[i] = 0d;
                }
            }
        }

        /// <summary>
        /// Sets every element of a bool array to the given value.
        /// </summary>
        /// <param name="boolArray"></param>
        /// <param name="initValue"></param>
        public static void InitBoolArray(ref bool[] boolArray, bool initValue)
        {
            //Assumes the arrays are previously allocated and contention issues handled
            //outside this method
            int arrayLength = boolArray.Length;

            for (int i = 0; i < arrayLength; i++)
            {
                boolArray[i] = initValue;
            }
        }

        /// <summary>
        /// Used to compare 2 float vectors of arbitrary length.
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <returns></returns>
        public static bool IsVectorChanged(float[] vec1, float[] vec2)
        {
            bool isChanged = false;

            //Make sure we don't walk off the end if the arrays are 
            //of different lengths. Just compare the length of the smallest.

            int compareLength = System.Math.Min(vec1.Length, vec2.Length);

            for (int i = 0; i < compareLength; i++)
            {
                // Floats are compared exactly, so NaN elements always count as changed.
                if (vec1[i] != vec2[i])
                {
                    isChanged = true;
                }

            }

            return isChanged;
        }

        #endregion

        #region Spans support

        #region TraceAdjustment Methods
        public static void TraceAdjustment<T>(T[] src, int srcLength, ref T[] dst, double adjustment)
            where T : IEquatable<T>
        {
            // The full-trace overloads process indexes 0 to srcLength - 1, so srcLength must not
            // exceed the length of src.
            if (src == null || src.Length == 0)
                return;

            TraceAdjustment<T>(src, srcLength, ref dst, 0, srcLength - 1, adjustment);
        }

        public static void TraceAdjustment<T>(T[] src, int srcLength, ArraySegmentEx<T> dst, double adjustment)
            where T : IEquatable<T>
        {
            if (src == null || src.Length == 0)
                return;

            TraceAdjustment<T>(src, srcLength, dst, 0, srcLength - 1, adjustment);
        }

        public static void TraceAdjustment<T>(T[] src, int srcLength, ref T[] dst, int startIndex, int endIndex, double adjustment)
            where T : IEquatable<T>
        {
            if (src == null || srcLength == 0)
                return;

            // dst is sized to srcLength, which leaves startIndex..endIndex within bounds as long
            // as endIndex < srcLength.
            AllocateArray(ref dst, srcLength); // re-allocates the dst array when necessary

            // A zero adjustment is a plain copy. Only the given index range is written, and any
            // other elements of a reused dst keep their old values.
            if (adjustment == 0.0)
            {
                System.Array.Copy(src, startIndex, dst, startIndex, endIndex - startIndex + 1);
            }
            else if (typeof(T) == typeof(float))
            {
                // T has been checked to be float at run time, so both casts succeed. An adjusted
                // value is src minus the adjustment.
                float[] fSrc = src as float[],
                    fDst = dst as float[];
                float fAdj = (float)adjustment;

                for (int i = startIndex; i <= endIndex; ++i)
                    fDst[i] = fSrc[i] - fAdj;
            }
            else if (typeof(T) == typeof(double))
            {
                double[] dSrc = src as double[],
                    dDst = dst as double[];

                for (int i = startIndex; i <= endIndex; ++i)
                    dDst[i] = dSrc[i] - adjustment;
            }
            else
                AssertUtil.DebugAssert("Agilent.SA.MAC.Utilities.TraceAdjustment<T>()", false,
                    "supports only float and double, but T=" + typeof(T).ToString() + " was specified");
        }

        public static void TraceAdjustment<T>(T[] src, int srcLength, ArraySegmentEx<T> dst, int startIndex, int endIndex, double adjustment)
            where T : IEquatable<T>
        {
            if (src == null || srcLength == 0)
                return;

            // Resize must come before indexing, because writes go through the segment's own
            // indexes startIndex..endIndex.
            dst.Resize(srcLength); // Resize the dst array when necessary

            if (adjustment == 0.0)
            {
                dst.CopyFrom(src, startIndex, startIndex, endIndex - startIndex + 1);
            }
            else if (typeof(T) == typeof(float))
            {
                float[] fSrc = src as float[];
                ArraySegmentEx<float> fDst = dst as ArraySegmentEx<float>;
                float fAdj = (float)adjustment;

                for (int i = startIndex; i <= endIndex; ++i)
                    fDst[i] = fSrc[i] - fAdj;
            }
            else if (typeof(T) == typeof(double))
            {
                double[] dSrc = src as double[];
                ArraySegmentEx<double> dDst = dst as ArraySegmentEx<double>;

                for (int i = startIndex; i <= endIndex; ++i)
                    dDst[i] = dSrc[i] - adjustment;
            }
            else
                AssertUtil.DebugAssert("Agilent.SA.MAC.Utilities.TraceAdjustment<T>()", false,
                    "supports only float and double, but T=" + typeof(T).ToString() + " was specified");
        }

        // Converts a double trace into a float trace while applying the adjustment.
        public static void TraceAdjustment(double[] src, int srcLength, ArraySegmentEx<float> dst, int startIndex, int endIndex,
            double adjustment)
        {
            if (src == null || srcLength == 0)
                return;

            dst.Resize(srcLength); // Resize the dst array when necessary

            if (adjustment == 0.0)
            {
                // The double values are copied into the float segment by CopyFrom, and with no
                // adjustment no explicit cast is made here.
                dst.CopyFrom((Array) src, startIndex, startIndex, endIndex - startIndex + 1);
            }
            else
            {
                float fAdj = (float)adjustment;
                for (int i = startIndex; i <= endIndex; ++i)
                    dst[i] = (float)src[i] - fAdj;
            }
        }

        #endregion

        #region IQ-volts/powers to magnitude-vector/power-vector/phase-vector conversion

        /// <summary>
        /// Source holds interleaved I/Q pairs (re, im, re, im, ...). Each destination point takes
        /// one pair, so the source must be twice the destination length.
        /// </summary>
        public static void TraceComplexVoltsToMagSq(ArraySegmentEx<float> src, ArraySegmentEx<float> dst)
        {
            AssertUtil.DebugAssert("MAC.Utilities.TraceComplexVoltsToMagSq()", (src != null && dst != null && src.Length == dst.Length * 2),
                 "TraceComplexVoltsToMagSq src.Length to be twice dst.Length");

            float[] iqArray = src.InnerArray();
            int iqIndex = src.InnerLowerBound;
            float[] magSqvArray = dst.InnerArray();
            int dstUpperBound = dst.InnerUpperBound;
            float Re = 0.0f;
            float Im = 0.0f;

            // The loop runs up to the segment's inner upper bound, and the source index advances
            // two places for every destination point.
            for (int i = dst.InnerLowerBound; i < dstUpperBound; i++)
            {
                Re = iqArray[iqIndex++];
                Im = iqArray[iqIndex++];

                // calculate the mag-squared from the real and imaginary parts
                magSqvArray[i] = (Re * Re) + (Im * Im);
            }
        }

        public static void TraceComplexVoltsToMagSq(ArraySegmentEx<double> src, ArraySegmentEx<double> dst)
        {
            AssertUtil.DebugAssert("MAC.Utilities.TraceComplexVoltsToMagSq()", (src != null && dst != null && src.Length == dst.Length * 2),
                 "TraceComplexVoltsToMagSq src.Length to be twice dst.Length");

            double[] iqArray = src.InnerArray();
            int iqIndex = src.InnerLowerBound;
            double[] magSqvArray = dst.InnerArray();
            int dstUpperBound = dst.InnerUpperBound;
            double Re = 0.0;
            double Im = 0.0;

            for (int i = dst.InnerLowerBound; i < dstUpperBound; i++)
            {
                Re = iqArray[iqIndex++];
                Im = iqArray[iqIndex++];

                // calculate the mag-squared from the real and imaginary parts
                magSqvArray[i] = (Re * Re) + (Im * Im);
            }
        }

        /// <summary>
        /// The phase is in radians, in the range -pi to pi. A zero real part always gives phase 0,
        /// even when the imaginary part is non-zero.
        /// </summary>
        public static void TraceComplexVoltsToPhase(ArraySegmentEx<float> src, ArraySegmentEx<float> dst)
        {
            AssertUtil.DebugAssert("MAC.Utilities.TraceComplexVoltsToPhase()", (src != null && dst != null && src.Length == dst.Length * 2),
                 "TraceComplexVoltsToMagSq src.Length to be twice dst.Length");

            float[] iqArray = src.InnerArray();
            int iqIndex = src.InnerLowerBound;
            float[] phaseArray = dst.InnerArray();
            int dstUpperBound = dst.InnerUpperBound;
            float Re = 0.0f;
            float Im = 0.0f;

            for (int i = dst.InnerLowerBound; i < dstUpperBound; i++)
            {
                Re = iqArray[iqIndex++];
                Im = iqArray[iqIndex++];

                // calculate the phase from the arctan of the real and imaginary parts
                if (Re == 0.0f)
                    phaseArray[i] = 0.0f;
                else
                {
                    // Perform the arctan calculation in double.
                    phaseArray[i] = (float)(System.Math.Atan2(Im, Re));
                }
            }
        }

        public static void TraceComplexVoltsToPhase(ArraySegmentEx<double> src, ArraySegmentEx<double> dst)
        {
            AssertUtil.DebugAssert("MAC.Utilities.TraceComplexVoltsToPhase()", (src != null && dst != null && src.Length == dst.Length * 2),
                 "TraceComplexVoltsToMagSq src.Length to be twice dst.Length");

            double[] iqArray = src.InnerArray();
            int iqIndex = src.InnerLowerBound;
            double[] phaseArray = dst.InnerArray();
            int dstUpperBound = dst.InnerUpperBound;
            double Re = 0.0;
            double Im = 0.0;

            for (int i = dst.InnerLowerBound; i < dstUpperBound; i++)
            {
                Re = iqArray[iqIndex++];
                Im = iqArray[iqIndex++];

                // calculate the phase from the arctan of the real and imaginary parts
                if (Re == 0.0)
                    phaseArray[i] = 0.0;
                else
                {
                    phaseArray[i] = System.Math.Atan2(Im, Re);
                }
            }
        }

        /// <summary>
        /// There is no length check. The source must hold two values per destination point, and phs
        /// must have at least as many points as dst.
        /// </summary>
        public static void TraceComplexVoltsToMagSqPhase(ArraySegmentEx<float> src, ArraySegmentEx<float> dst,
            ArraySegmentEx<float> phs)
        {
            float[] srcArray = src.InnerArray();
            int srcIndex = src.InnerLowerBound;
            float[] dstArray = dst.InnerArray();
            int dstIndex = dst.InnerUpperBound;
            float[] phsArray = phs.InnerArray();
            int phsIndex = phs.InnerLowerBound;
            float Re = 0.0f;
            float Im = 0.0f;

            for (int i = dst.InnerLowerBound; i < dstIndex; i++)
            {
                Re = srcArray[srcIndex++];
                Im = srcArray[srcIndex++];

                // calculate the mag-squared from the real and imaginary parts
                dstArray[i] = Re * Re + Im * Im;

                // calculate the phase from the arctan of the real and imaginary parts
                if (Re == 0.0f)
                    phsArray[phsIndex++] = 0.0f;
                else
                // Perform the arctan calculation in double.
                {
                    phsArray[phsIndex++] = (float)System.Math.Atan2(Im, Re);
                }
            }

        }

        /// <summary>
        /// Unsafe pointer access with no bounds checks. src must hold 2 * dst.Length values and phs
        /// dst.Length values.
        /// </summary>
        public static unsafe void TraceComplexVoltsToMagSqPhase(NativeArray<float> src,
            NativeArray<float> dst, NativeArray<float> phs)
        {
            int srcIndex = 0;
            int dstLength = dst.Length;
            int phsIndex = 0;
            float Re = 0.0f;
            float Im = 0.0f;

            float* srcArray = NativeArray.AsPointer(src);
            float* dstArray = NativeArray.AsPointer(dst);
            float* phsArray = NativeArray.AsPointer(phs);

            for (int i = 0; i < dstLength; i++)
            {
                Re = srcArray[srcIndex++];
                Im = srcArray[srcIndex++];

                // calculate the mag-squared from the real and imaginary parts
                dstArray[i] = Re * Re + Im * Im;

                // calculate the phase from the arctan of the real and imaginary parts
                if (Re == 0.0f)
                    phsArray[phsIndex++] = 0.0f;
                else
                // Perform the arctan calculation in double.
                {
                    phsArray[phsIndex++] = (float)System.Math.Atan2(Im, Re);
                }
            }

        }

        public static void TraceComplexVoltsToMagSqPhase(ArraySegmentEx<double> src, ArraySegmentEx<double> dst,
            ArraySegmentEx<double> phs)
        {
            double[] srcArray = src.InnerArray();
            int srcIndex = src.InnerLowerBound;
            double[] dstArray = dst.InnerArray();
            int dstIndex = dst.InnerUpperBound;
            double[] phsArray = phs.InnerArray();
            int phsIndex = phs.InnerLowerBound;
            double Re = 0.0;
            double Im = 0.0;

            for (int i = dst.InnerLowerBound; i < dstIndex; i++)
            {
                Re = srcArray[srcIndex++];
                Im = srcArray[srcIndex++];

                // calculate the mag-squared from the real and imaginary parts
                dstArray[i] = Re * Re + Im * Im;

                // calculate the phase from the arctan of the real and imaginary parts
                if (Re == 0.0)
                    phsArray[phsIndex++] = 0.0;
                else
                {
                    phsArray[phsIndex++] = System.Math.Atan2(Im, Re);
                }
            }
        }
        #endregion

        #region VoltsSq-to-Dbm Conversion
        /// <summary>
        /// Conversion from volts squared trace pointer to dBm values, while also returning the max.
        /// </summary>
        /// <param name="src">the source trace, must be exactly the length of the destination trace</param>
        /// <param name="dst">the destination trace, must be exactly the length of the source trace</param>
        /// <returns>The maximum dBm value from the destination trace</returns>
        public static float TraceVoltsSqToDBm(ArraySegmentEx<float> src, ArraySegmentEx<float> dst)
        {
            AssertUtil.DebugAssert( "MAC.Utilities.TraceVoltsSqToDBm()", (src != null && dst != null && src.Length == dst.Length), 
                    "TraceVoltsSqToDBm expects arrays of equal length");

            // The returned maximum starts at the -999 dBm floor, so an empty trace, or one where
            // every value is floored, returns -999.
            float maxTrace = _dBmFLOOR; // Set max = floor initially;

            // With baseband inactive, the fixed 50-ohm conversion factor is used instead of the
            // active input's factor.
            float voltsSqvToDbm =
                ActiveInput.BasebandIsActive
                    ? ActiveInput.GetVoltsSqToDbmAsFloat()
                    : (float) PowerCalcUtil.VOLTS_SQ_TO_0DBM_FOR_50OHM_F;

            float floor = 0.0f;

            float[] srcArray = src.InnerArray();
            int srcUpperBound = src.InnerUpperBound;
            float[] dstArray = dst.InnerArray();
            int dstIndex = dst.InnerLowerBound;
            float srcValueV2 = floor;
            float dstValueDbm = 0.0f;

            for (int i = src.InnerLowerBound; i < srcUpperBound; i++)
            {
                srcValueV2 = srcArray[i];

                // With a float floor of 0, zero and negative values map to -999 dBm.
                if (srcValueV2 <= floor)
                    dstValueDbm = _dBmFLOOR;
                else
                {
                    // For example, 1e-3 V² gives 10 * log10(1e-3) = -30 dB, to which the
                    // volts-squared to dBm factor is added.
                    dstValueDbm = 10.0f * (float) System.Math.Log10(srcValueV2) + voltsSqvToDbm;
                }

                if (dstValueDbm > maxTrace) 
                    maxTrace = dstValueDbm;

                dstArray[dstIndex++] = dstValueDbm;
            }          

            return maxTrace;
        }


        public static unsafe float TraceVoltsSqToDBm(NativeArray<float> src, NativeArray<float> dst)
        {
            AssertUtil.DebugAssert("MAC.Utilities.TraceVoltsSqToDBm()",
                (src != null && dst != null && src.Length == dst.Length),
                "TraceVoltsSqToDBm expects arrays of equal length");

            float maxTrace = _dBmFLOOR; // Set max = floor initially;

            float voltsSqvToDbm =
                ActiveInput.BasebandIsActive
                    ? ActiveInput.GetVoltsSqToDbmAsFloat()
                    : (float)PowerCalcUtil.VOLTS_SQ_TO_0DBM_FOR_50OHM_F;

            float floor = 0.0f;

            int dstIndex = 0;
            float srcValueV2 = floor;
            float dstValueDbm = 0.0f;

            float* srcArray = NativeArray.AsPointer(src);
            float* dstArray = NativeArray.AsPointer(dst);

            for (int i = 0; i < src.Length; i++)
            {
                srcValueV2 = srcArray[i];

                if (srcValueV2 <= floor)
                    dstValueDbm = _dBmFLOOR;
                else
                {
                    dstValueDbm = 10.0f * (float) System.Math.Log10(srcValueV2) + voltsSqvToDbm;
                }

                if (dstValueDbm > maxTrace)
                    maxTrace = dstValueDbm;

                dstArray[dstIndex++] = dstValueDbm;
            }

            return maxTrace;
        }

        public static double TraceVoltsSqToDBm(ArraySegmentEx<double> src, ArraySegmentEx<double> dst)
        {
            AssertUtil.DebugAssert("MAC.Utilities.TraceVoltsSqToDBm()", (src != null && dst != null && src.Length == dst.Length), 
                    "TraceVoltsSqToDBm expects arrays of equal length");

            double maxTrace = _dBmFLOOR; // Set max = floor initially;
            
            double voltsSqvToDbm =
                ActiveInput.BasebandIsActive
                    ? ActiveInput.GetVoltsSqToDbm()
                    : PowerCalcUtil.VOLTS_SQ_TO_0DBM_FOR_50OHM;

            // The double overload floors any value below 1e-90 to -999 dBm, so a zero input never
            // reaches Log10.
            double floor = 1e-90;

            double[] srcArray = src.InnerArray();
            int srcUpperBound = src.InnerUpperBound;
            double[] dstArray = dst.InnerArray();
            int dstIndex = dst.InnerLowerBound;
            double srcValueV2 = floor;
            double dstValueDbm = 0.0;

            for (int i = src.InnerLowerBound; i < srcUpperBound; i++)
            {
                srcValueV2 = srcArray[i];

                if (srcValueV2 < floor)
                    dstValueDbm = _dBmFLOOR;
                else
                {
                    dstValueDbm = 10.0 * System.Math.Log10(srcValueV2) + voltsSqvToDbm;
                }

                if (dstValueDbm > maxTrace) maxTrace = dstValueDbm;

                dstArray[dstIndex++] = dstValueDbm;
            }

            return maxTrace;
        }
        #endregion

        #endregion

        #region LO Setting Utilities

        /// <summary>
        /// With no platform database the result is Default, not Auto.
        /// </summary>
        public static LOMode GetSemLOMode(double cf, double span, double rbw, AcquisitionTech sweepType, bool isBestDynamicRange, Hashtable platformDB)
        {
            LOMode loMode = LOMode.Default;

            if (platformDB != null)
            {
                ILoMapping loMapping = (ILoMapping)platformDB["LOMapping"];

                int puRule;
                if (isBestDynamicRange)
                {
                    switch (sweepType)
                    {
                        case AcquisitionTech.FFT:
                        case AcquisitionTech.FFTwithPeak:
                        case AcquisitionTech.FFTwithPeakAndAverage:
                            // For best dynamic range, FFT sweeps always use rule 2.
                            puRule = 2;
                            break;
                        default:
                            puRule = loMapping.AutoRule(cf, span, rbw);
                            // A rule of 3 from the auto rule is lowered to 2 under best dynamic
                            // range.
                            if (puRule == 3)
                                puRule = 2;
                            break;
                    }
                }
                else
                {
                    switch (sweepType)
                    {
                        case AcquisitionTech.FFT:
                        case AcquisitionTech.FFTwithPeak:
                        case AcquisitionTech.FFTwithPeakAndAverage:
                            puRule = loMapping.AutoRule_SemFft();
                            break;
                        default:
                            puRule = loMapping.AutoRule_SemSwept(cf, span, rbw);
                            break;
                    }
                }

                Physics.LOMode platformLoMode = loMapping.Mapping(puRule, sweepType, span, Double.NaN, PNOMappingTable.LoMappingTable);
                loMode = platformLoMode.ToMacEnum();
            }

            return loMode;
        }

        public static LOMode GetSemLOMode(double closestOffsetFreq, double farthestOffsetFreq, AcquisitionTech sweepType, bool isBestDynamicRange, Hashtable platformDB)
        {
            LOMode loMode = LOMode.Default;

            if (platformDB != null)
            {
                ILoMapping loMapping = (ILoMapping)platformDB["LOMapping"];

                int puRule;
                if (isBestDynamicRange)
                {
                    switch (sweepType)
                    {
                        case AcquisitionTech.FFT:
                        case AcquisitionTech.FFTwithPeak:
                        case AcquisitionTech.FFTwithPeakAndAverage:
                            puRule = 2;
                            break;
                        default:
                            puRule = loMapping.AutoRule_ACP(closestOffsetFreq, farthestOffsetFreq);
                            break;
                    }
                }
                else
                {
                    switch (sweepType)
                    {
                        case AcquisitionTech.FFT:
                        case AcquisitionTech.FFTwithPeak:
                        case AcquisitionTech.FFTwithPeakAndAverage:
                            puRule = loMapping.AutoRule_SemFft();
                            break;
                        default:
                            puRule = loMapping.AutoRule_SemSwept(closestOffsetFreq, farthestOffsetFreq);
                            break;
                    }
                }

                // The distance between the two offsets is passed to the mapping in place of the
                // span.
                double offset = Math.Abs(farthestOffsetFreq - closestOffsetFreq);
                Physics.LOMode platformLoMode = loMapping.Mapping(puRule, sweepType, offset, Double.NaN, PNOMappingTable.LoMappingTable);
                loMode = platformLoMode.ToMacEnum();
            }

            return loMode;
        }

        public static LOMode GetLoMode(LOMode requestedLoMode, double cf, double span, double rbw,
            AcquisitionTech sweepType, Hashtable platformDB, bool preventFastTuning = false)
        {
            int puRule;
            LOMode loMode = LOMode.Auto;

            // Any explicit mode, or a missing platform database, returns the requested mode
            // unchanged.
            if (requestedLoMode == LOMode.Auto && platformDB != null)
            {
                ILoMapping loMapping = (ILoMapping)platformDB["LOMapping"];

                switch (sweepType)
                {
                    case AcquisitionTech.FFT:
                    case AcquisitionTech.FFTwithPeak:
                    case AcquisitionTech.FFTwithPeakAndAverage:
                        puRule = 2;
                        break;
                    default:
                        puRule = loMapping.AutoRule(cf, span, rbw);
                        break;
                }

                // Rule 3 is lowered to 2 only when the caller asks to prevent fast tuning.
                if (preventFastTuning && puRule == 3)
                    puRule = 2;

                Physics.LOMode platformLoMode = loMapping.Mapping(puRule, sweepType, span, Double.NaN, PNOMappingTable.LoMappingTable);
                loMode = platformLoMode.ToMacEnum();
            }
            else
            {
                loMode = requestedLoMode;
            }

            return loMode;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void VerifyLOModesAreSame(ISASweepAcqHandler acqHandler1, ISASweepAcqHandler acqHandler2)
        {
        }

        /// <summary>
        /// LO modes other than DLN and Default map to option 1.
        /// </summary>
        public static int GetPhaseNoiseOption(LOMode loMode)
        {
            int phaseNoiseOpt;
            switch (loMode)
            {
                case LOMode.DLN:
                    phaseNoiseOpt = 2;
                    break;
                case LOMode.Default:
                    phaseNoiseOpt = 3;
                    break;
                default:
                    phaseNoiseOpt = 1;
                    break;
            }

            return phaseNoiseOpt;
        }


        public static LOMode GetLoMode(double start, double stop, AcquisitionTech sweepType, Hashtable platformDB)
        {
            LOMode loMode = LOMode.Auto;

            if (platformDB != null)
            {
                // A missing "PhaseNoiseOptAvail" entry counts as false, which leaves the mode at
                // Auto.
                bool phaseNoiseOptAvailable = platformDB.ContainsKey("PhaseNoiseOptAvail") ? (bool)platformDB["PhaseNoiseOptAvail"] : false;

                if (phaseNoiseOptAvailable && platformDB.ContainsKey("LOMapping"))
                {
                    ILoMapping loMapping = (ILoMapping)platformDB["LOMapping"];

                    int puRule = loMapping.AutoRule(start, stop);
                    Physics.LOMode platformLoMode = loMapping.Mapping(puRule, sweepType, (stop - start), Double.NaN, PNOMappingTable.LoMappingTable);
                    loMode = platformLoMode.ToMacEnum();
                }
            }

            return loMode;
        }

        /// <summary>
        /// In module LO opt, when user select opt 413 or 420, phase noise opt of SPM cal should be 'no phase noise'.
        /// </summary>
        /// <param name="requestedLoMode"></param>
        /// <param name="phaseNoiseOpt"></param>
        /// <param name="span"></param>
        /// <param name="sweepType"></param>
        /// <param name="platformDB"></param>
        /// <returns></returns>
        public static LOMode GetLoMode(LOMode requestedLoMode, int phaseNoiseOpt, double span, AcquisitionTech sweepType, Hashtable platformDB)
        {
            LOMode loMode = LOMode.Auto;

            if (requestedLoMode == LOMode.Auto && platformDB != null)
            {
                bool phaseNoiseOptAvailable = platformDB.ContainsKey("PhaseNoiseOptAvail") ? (bool)platformDB["PhaseNoiseOptAvail"] : false;

                if (phaseNoiseOptAvailable && platformDB.ContainsKey("LOMapping"))
                {
                    ILoMapping loMapping = (ILoMapping)platformDB["LOMapping"];
                    // The caller's phaseNoiseOpt is passed straight to the mapping as the rule,
                    // with no auto rule applied.
                    Physics.LOMode platformLoMode = loMapping.Mapping(phaseNoiseOpt, sweepType, span, Double.NaN, PNOMappingTable.LoMappingTable);
                    loMode = platformLoMode.ToMacEnum();
                }
            }
            else
            {
                loMode = requestedLoMode;
            }

            return loMode;
        }

        #endregion

        #region Support Merged VBW

        public class RegionTraceHolder
        {
            public double TraceStartFreq { get; private set; }
            public double TraceStopFreq { get; private set; }
            public double RegionStartFrequency { get; private set; }
            public double RegionStopFrequency { get; private set; }
            public ArraySegmentEx<float> Trace { get; private set; }
            public ArraySegmentEx<float> Limit1 { get; private set; }
            public ArraySegmentEx<float> Limit2 { get; private set; }
            public ArraySegmentEx<float> Limit3 { get; private set; }

            public RegionTraceHolder(double traceStartFreq, double traceStopFreq,
                                     double regionStartFreq, double regionStopFreq,
                                     ArraySegmentEx<float> trace, ArraySegmentEx<float> limit1, ArraySegmentEx<float> limit2,
                                     ArraySegmentEx<float> limit3 = null)
            {
                TraceStartFreq = traceStartFreq;
                TraceStopFreq = traceStopFreq;
                RegionStartFrequency = regionStartFreq;
                RegionStopFrequency = regionStopFreq;
                Trace = trace;
                Limit1 = limit1;
                Limit2 = limit2;
                Limit3 = limit3;
            }
        }

        public static void AddRegionTraceToMergedTrace(RegionTraceHolder regionTrace, RegionTraceHolder outputTrace)
        {
            double traceStartFreq = regionTrace.TraceStartFreq;
            double traceStopFreq = regionTrace.TraceStopFreq;
            double regionStartFrequency = regionTrace.RegionStartFrequency;
            double regionStopFrequency = regionTrace.RegionStopFrequency;
            ArraySegmentEx<float> traceData = regionTrace.Trace;
            ArraySegmentEx<float> limitData1 = regionTrace.Limit1;
            ArraySegmentEx<float> limitData2 = regionTrace.Limit2;
            ArraySegmentEx<float> limitData3 = regionTrace.Limit3;

            double outputTraceStartFreq = outputTrace.RegionStartFrequency;
            double outputTraceStopFreq = outputTrace.RegionStopFrequency;
            ArraySegmentEx<float> outputTraceData = outputTrace.Trace;
            ArraySegmentEx<float> outputLimitData1 = outputTrace.Limit1;
            ArraySegmentEx<float> outputLimitData2 = outputTrace.Limit2;
            ArraySegmentEx<float> outputLimitData3 = outputTrace.Limit3;

            // Do the frequency ranges of the region and the trace intersect ?
            if ((regionStartFrequency < outputTraceStartFreq || regionStartFrequency > outputTraceStopFreq) &&
                (regionStopFrequency < outputTraceStartFreq || regionStopFrequency > outputTraceStopFreq) &&
                !(regionStartFrequency < outputTraceStartFreq && regionStopFrequency > outputTraceStopFreq))
                return;

            // The region trace is placed into the output trace at the offset of its frequencies:
            // 1) If it has one point per output point, it is copied as it is.
            // 2) If it has more points, it is decimated by taking the peaks of the points each output point covers.
            // 3) If it has fewer points, the nearest region point is taken for each output point.
            // If the TraceData is null, the lengths are taken from the first limit line.

            int outputTraceLength = outputTraceData != null ? outputTraceData.Length : outputLimitData1.Length;
            int traceDataLength = traceData != null ? traceData.Length : limitData1.Length;

            int traceIndexStart = 0;
            int traceIndexStop = 0;
            int outputTraceIndexStart = 0;
            int outputTraceIndexStop = 0;
            double outputTraceSampleSpanf = 0.0;
            double traceSampleSpan = 0.0;

            // For a one-point trace the sample span stays 0, which avoids dividing by zero.
            if ((outputTraceLength - 1) != 0)
                outputTraceSampleSpanf = (outputTraceStopFreq - outputTraceStartFreq) / (outputTraceLength - 1);

            if ((traceDataLength - 1) != 0)
                traceSampleSpan = (traceStopFreq - traceStartFreq) / (traceDataLength - 1);

            // With a zero output span every index stays 0, so decimationCount is 1.
            if (outputTraceSampleSpanf != 0)
            {
                // Resolve the indexes of the trace's and the region's start and stop within the output array.
                outputTraceIndexStart = (int) System.Math.Round((traceStartFreq - outputTraceStartFreq) / outputTraceSampleSpanf);
                outputTraceIndexStop = (int) System.Math.Round((traceStopFreq - outputTraceStartFreq) / outputTraceSampleSpanf);

                // In spite of their names, traceIndexStart and traceIndexStop are indexes into the
                // output array. They mark the region's own edges, which may lie inside the trace's
                // edges.
                traceIndexStart = (int) System.Math.Round((regionStartFrequency - outputTraceStartFreq) / outputTraceSampleSpanf);
                traceIndexStop = (int) System.Math.Round((regionStopFrequency - outputTraceStartFreq) / outputTraceSampleSpanf);
            }

            // Number of output points covered by the region's trace.
            int decimationCount = outputTraceIndexStop - outputTraceIndexStart + 1;

            if (traceDataLength == decimationCount)
            {
                // One region point per output point: restrict the copy to the region and to the output trace.

                int traceIndexBegin = 0;
                if (traceIndexStart > outputTraceIndexStart)
                {
                    decimationCount -= (traceIndexStart - outputTraceIndexStart);
                    traceIndexBegin = traceIndexStart - outputTraceIndexStart;
                    outputTraceIndexStart = traceIndexStart;
                }
                if (traceIndexStop < outputTraceIndexStop)
                {
                    decimationCount -= (outputTraceIndexStop - traceIndexStop);
                    outputTraceIndexStop = traceIndexStop;
                }

                // When the trace begins before the output start, its leading points are skipped,
                // so the copy begins at output index 0.
                if (outputTraceIndexStart < 0)
                {
                    decimationCount += outputTraceIndexStart;
                    traceIndexBegin -= outputTraceIndexStart;
                    outputTraceIndexStart = 0;
                }
                // Trims the copy so it never writes past the end of the output.
                if (outputTraceIndexStart + decimationCount > outputTraceLength)
                    decimationCount = outputTraceLength - outputTraceIndexStart;

                int traceIndexLength = decimationCount;
                int destIndexBegin = outputTraceIndexStart;

                if (traceIndexLength > 0)
                {
                    if (traceData != null)
                        traceData.CopyTo((IArraySegmentEx<float>) outputTraceData, traceIndexBegin, destIndexBegin,
                            traceIndexLength);
                    // The limit copies test only the output limit, so a non-null output limit
                    // needs a non-null region limit of the same kind.
                    if (outputLimitData1 != null)
                        limitData1.CopyTo((IArraySegmentEx<float>) outputLimitData1, traceIndexBegin, destIndexBegin,
                            traceIndexLength);
                    if (outputLimitData2 != null)
                        limitData2.CopyTo((IArraySegmentEx<float>) outputLimitData2, traceIndexBegin, destIndexBegin,
                            traceIndexLength);
                    if (outputLimitData3 != null)
                        limitData3.CopyTo((IArraySegmentEx<float>) outputLimitData3, traceIndexBegin, destIndexBegin,
                            traceIndexLength);
                }
            }
            else if (traceDataLength > decimationCount)
            {
                // There will be less points in the output trace than in the region data so we need to
                // decimate the region trace by a peak extraction of the points each output point covers.

                if (traceIndexStart < 0) traceIndexStart = 0; // Safety
                if (traceIndexStop >= outputTraceLength) traceIndexStop = outputTraceLength - 1;

                // The lower edge of the first output bin, half a bin below that point's frequency.
                double regionLowerBound = outputTraceStartFreq + outputTraceSampleSpanf *
                                          (traceIndexStart - 0.5);
                // The -1 makes the first inner pass start at the region index nearest half a bin
                // below the first output point, since each pass starts one past the previous end
                // index.
                int ii = (int) System.Math.Round((regionLowerBound - traceStartFreq) / traceSampleSpan) -
                        1;

                // Decimate the region's trace and add it to the output trace.
                if (traceData != null)
                {
                    // Output points are filled in pairs, the region points under both points of a
                    // pair being scanned once, so each step advances two output points.
                    for (int i = traceIndexStart; i <= traceIndexStop; i += 2)
                    {

                        int iStart = ii + 1;
                        int range = 2;
                        // On the last output point the pair holds only that point, so the scan
                        // covers half a bin on each side and no second point is written.
                        if (i == traceIndexStop)
                            range = 1;
                        // End of the scan window, half a bin past the last output point of the
                        // pair. For example, with an output start of 1000 Hz, a 10 Hz output bin,
                        // i = 4 and range = 2, the window ends at 1000 + 10 * 5.5 = 1055 Hz.
                        double windowStopFreq = outputTraceStartFreq + outputTraceSampleSpanf * (i + range - 0.5);
                        // ii carries over to the next pair, so consecutive windows meet with no
                        // gap and no overlap.
                        ii = (int) System.Math.Round((windowStopFreq - traceStartFreq) / traceSampleSpan);


                        int startIndex = iStart;
                        int endIndex = ii;

                        if (startIndex < 0) startIndex = 0; // safety check protecting from below range of region
                        if (endIndex >= traceDataLength) endIndex = traceDataLength - 1; // safety check protecting from above the range


                        // After clamping, a start index past the region data means there is
                        // nothing left to scan for this or any later pair.
                        if (startIndex >= traceDataLength)
                            // We should never be above the traceDataLength, but in case we are, just break.
                        {
                            break;
                        }


                        float windowMin = traceData[startIndex];
                        float windowMax = windowMin;

                        for (int j = startIndex + 1; j <= endIndex; ++j)
                        {
                            float tempValue = traceData[j];

                            if (windowMin > tempValue)
                                windowMin = tempValue;

                            if (windowMax < tempValue)
                                windowMax = tempValue;
                        }

                        // The maximum goes into the first point of the pair, the minimum into the second.
                        outputTraceData[i] = windowMax;

                        // Only a full pair writes its second point, and never past the end of the
                        // output trace.
                        if (((i < outputTraceLength - 1) && (2 - range == 0)))
                            outputTraceData[i + 1] = windowMin;
                    }
                }

                // Limit lines are not peak-decimated. Each output point takes the region point
                // nearest its own frequency.
                if (outputLimitData1 != null || outputLimitData2 != null || outputLimitData3 != null)
                {
                    for (int i = traceIndexStart; i <= traceIndexStop; ++i)
                    {
                        double temp_frequency = outputTraceStartFreq + outputTraceSampleSpanf * i;
                        int indexJump = (int) System.Math.Round((temp_frequency - traceStartFreq) / traceSampleSpan);

                        // A couple extra checks, sort of a safety
                        if (indexJump < 0)
                            indexJump = 0;
                        else if (indexJump > (traceDataLength - 2))
                            indexJump = traceDataLength - 1;

                        if (outputLimitData1 != null)
                            outputLimitData1[i] = limitData1[indexJump];

                        if (outputLimitData2 != null)
                            outputLimitData2[i] = limitData2[indexJump];

                        if (outputLimitData3 != null)
                            outputLimitData3[i] = limitData3[indexJump];
                    }
                }
            }
            else if (traceDataLength < decimationCount)
            {
                // The region data is less than the output, no decimation needed, the nearest region
                // point is taken for each output point within the region.

                if (traceIndexStart < 0) traceIndexStart = 0;
                if (traceIndexStop >= outputTraceLength) traceIndexStop = outputTraceLength - 1;

                // No clamping of indexJump is done here, so the region must cover every output
                // point between the clamped indexes.
                for (int i = traceIndexStart; i <= traceIndexStop; ++i)
                {
                    double temp_frequency = outputTraceStartFreq + outputTraceSampleSpanf * i;
                    // Nearest region point for the output frequency. For example, with an output
                    // start of 1000 Hz, a 10 Hz output bin, i = 3, a trace start of 1000 Hz and a
                    // 20 Hz region bin, the index is Round(30 / 20) = Round(1.5) = 2, since
                    // Math.Round rounds halves to the even value.
                    int indexJump = (int) System.Math.Round((temp_frequency - traceStartFreq) / traceSampleSpan);

                    if (traceData != null)
                        outputTraceData[i] = traceData[indexJump];
                    if (outputLimitData1 != null)
                        outputLimitData1[i] = limitData1[indexJump];
                    if (outputLimitData2 != null)
                        outputLimitData2[i] = limitData2[indexJump];
                    if (outputLimitData3 != null)
                        outputLimitData3[i] = limitData3[indexJump];
                }
            }
        }

        #endregion

        #region TriggerSource Conversion

        /// <summary>
        /// Function to convert the MAC enumerator for device trigger source to the SA enumerator.
        /// </summary>
        /// <param name="triggerSource"></param>
        /// <returns></returns>
        public static TriggerSource ConvertedTriggerSource(PhysicsEnums.TriggerSource triggerSource)
        {
            switch(triggerSource)
            {
                case PhysicsEnums.TriggerSource.Free:
                    return TriggerSource.Free;
                case PhysicsEnums.TriggerSource.Video:
                    return TriggerSource.Video;
                case PhysicsEnums.TriggerSource.Line:
                    return TriggerSource.Line;
                case PhysicsEnums.TriggerSource.ExtFront:
                    return TriggerSource.ExtFront;
                case PhysicsEnums.TriggerSource.ExtRear:
                    return TriggerSource.ExtRear;
                case PhysicsEnums.TriggerSource.RFBurst:
                    return TriggerSource.RFBurst;
                // Both Period and Frame map to Frame, so the conversion cannot be reversed for
                // these two.
                case PhysicsEnums.TriggerSource.Period:
                case PhysicsEnums.TriggerSource.Frame:
                    return TriggerSource.Frame;
                case PhysicsEnums.TriggerSource.ProtocolEvent:
                    return TriggerSource.ProtocolEvent;
                case PhysicsEnums.TriggerSource.ProtocolChanDetection:
                    return TriggerSource.ProtocolChannelDetection;
                case PhysicsEnums.TriggerSource.ProtocolFrameDataAligned:
                    return TriggerSource.ProtocolBestChannel;
                case PhysicsEnums.TriggerSource.LxiAlarm:
                    return TriggerSource.Lxi1_Alarm;
                case PhysicsEnums.TriggerSource.LxiLanEvent:
                    return TriggerSource.Lxi2_LanEvent;
                case PhysicsEnums.TriggerSource.TV:
                    return TriggerSource.TvSync;
                case PhysicsEnums.TriggerSource.Ext3:
                    return TriggerSource.Ext3;
                case PhysicsEnums.TriggerSource.Ext4:
                    return TriggerSource.Ext4;
                // All PXI lines map to Pxi0. The line number is read separately through
                // ConvertToPxiTriggerLine.
                case PhysicsEnums.TriggerSource.Pxi0:
                case PhysicsEnums.TriggerSource.Pxi1:
                case PhysicsEnums.TriggerSource.Pxi2:
                case PhysicsEnums.TriggerSource.Pxi3:
                case PhysicsEnums.TriggerSource.Pxi4:
                case PhysicsEnums.TriggerSource.Pxi5:
                case PhysicsEnums.TriggerSource.Pxi6:
                case PhysicsEnums.TriggerSource.Pxi7:
                    return TriggerSource.Pxi0;
                case PhysicsEnums.TriggerSource.Internal:
                    return TriggerSource.Itri;
                default:
                    // Unlisted sources fall back to Free, with no assertion raised.
                    return TriggerSource.Free;
            }
        }
        
        public static int ConvertToPxiTriggerLine(PhysicsEnums.TriggerSource triggerSource)
        {
            switch(triggerSource)
            {
                case PhysicsEnums.TriggerSource.Pxi0:
                    return 0;
                case PhysicsEnums.TriggerSource.Pxi1:
                    return 1;
                case PhysicsEnums.TriggerSource.Pxi2:
                    return 2;
                case PhysicsEnums.TriggerSource.Pxi3:
                    return 3;
                case PhysicsEnums.TriggerSource.Pxi4:
                    return 4;
                case PhysicsEnums.TriggerSource.Pxi5:
                    return 5;
                case PhysicsEnums.TriggerSource.Pxi6:
                    return 6;
                case PhysicsEnums.TriggerSource.Pxi7:
                    return 7;
                default:
                    // Non-PXI sources return 0, which is the same value as Pxi0.
                    return 0;
            }
        }

        /// <summary>
        /// Translate the 'local' RBWType enum to the filter type name that is
        /// passed to the HAL. Unsupported types are reported and mapped to Gaussian.
        /// </summary>
        /// <returns>rbwFilterType HAL name</returns>
        public static string ConverteRBWType(PhysicsEnums.RBWType rbwType)
        {
            switch (rbwType)
            {
                case PhysicsEnums.RBWType.Gaussian:
                    return "Gaussian";
                case PhysicsEnums.RBWType.FlatTop:
                    return "Flattop";
                default:
                    AssertUtil.DebugAssert("Unsupported RBWType is specified:" + rbwType, false, "");
                    return "Gaussian";
            }
        }
        #endregion

        #region Sequence Analyzer License Check
        public static bool CheckSequenceAnalyzerLicense(SequenceAnalyzerType value)
        {
            return LicenseUtil.IsFlagLicensed("SequenceAnalyzer", value);
        }
        #endregion

        public static void SteppedBucketParameterSetup(ISASweepAcqHandler handler, IVariables variables)
        {
            if (handler == null)
                return;
            if (variables == null)
                return;
            // Each setting is copied only where the platform supports it. The variable must hold a
            // bool, because the cast is unchecked.
            if (IoUtils.IsImageProtectionAvailable)
                handler.SweepEngine.Inputs.ImageProtection = (bool) variables["ImageProtection"].Value;

            if (IoUtils.IsIfDitheringAvailable)
                handler.SweepEngine.Inputs.IfDithering = (bool) variables["IfDithering"].Value;
        }
    }
}
