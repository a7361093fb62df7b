using System;
using System.Collections;
using Bebop;
using Agilent.SA.Types;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces;
using Agilent.SAPhysics.Interfaces.Block;
using Agilent.SAPhysics.Interfaces.Common;
using Agilent.SA.Physics.Dsp;

namespace Agilent.SA.MAC.Msr
{
	/// <summary>
	/// Utility class for CalcEngineEvdo and CacEngineTdSCDMA
	/// </summary>
	internal class CalcEngineEvdoUtility
	{
        /// <summary>
        /// When using a bebop output of a vector, this method will not allow the Bebop output to be null. 
        /// Ensures that the reference is of type where Data = float[] and Length = 0 if it does not exist currently.
        /// </summary>
        /// <param name="keyName">Key in the hashtable to bebop type</param>
        /// <param name="paramTable">hashtable to check</param>
        internal static void AddBebopVectorIfNotExist(string keyName, Hashtable paramTable)
        {
            // A missing key or a value of any other type is replaced, so later casts of Data to
            // float[] always succeed.
            if (paramTable[keyName] == null || !(paramTable[keyName] is ManagedVector))
            {
                ManagedVector mV = new ManagedVector();
                // One zero element rather than an empty array, so readers of the vector never see
                // a zero-length Data.
                mV.Data = new float[] { 0 };
                paramTable[keyName] = mV;
            }
            else
            {
                ManagedVector mV = paramTable[keyName] as ManagedVector;
                float[] vector = mV.Data as float[];
                // Data that is not a float[] also counts as empty here and is replaced in place,
                // keeping the existing ManagedVector object.
                if (vector == null || vector.Length == 0)
                {
                    vector = new float[] { 0 };
                    mV.Data = vector;
                }
            }
        }

        /// <summary>
        /// This method will not allow the Bebop output to be null. 
        /// Ensures that the reference is of type where Data = bool[] and CodeWordLength = 1 and Length = 0 if it does not exist currently.
        /// </summary>
        /// <param name="keyName">Key in the hashtable to bebop type</param>
        /// <param name="paramTable">hashtable to check</param>
        internal static void AddBebopBitVectorIfNotExist(string keyName, Hashtable paramTable)
        {
            // Same rule as the float version: anything that is not a ManagedBitVector is replaced
            // outright.
            if (paramTable[keyName] == null || !(paramTable[keyName] is ManagedBitVector))
            {
                ManagedBitVector mV = new ManagedBitVector();
                mV.Data = new bool[] { false };
                paramTable[keyName] = mV;
            }
            else
            {
                ManagedBitVector mV = paramTable[keyName] as ManagedBitVector;
                bool[] vector = mV.Data as bool[];
                // Non-bool[] Data is treated as empty and replaced with a single false element.
                if (vector == null || vector.Length == 0)
                {
                    vector = new bool[] { false };
                    mV.Data = vector;
                }
            }
        }


        // This is a quicker method for putting data into a bebop vector.
        // PutRealMeasResultIntoBebopParam seems to have a bug that does not change the length of the existing bebop vector
        // For instance, if outputNeighborRscpArray ha 10 elements the first time and now has 6, it is still 10 elements and we will see NaN's at the end
        internal static void PutVectorIntoBebopVector(float[] srcArray, string bebopString, Hashtable paramTable)
        {
            float[] dstArray;

            // get a reference to the Parameter ManagedVector
            ManagedVector stateMV = paramTable[bebopString] as ManagedVector;
            // Creates and stores the vector on first use so callers never need to pre-register the
            // key.
            if (stateMV == null)
            {
                stateMV = new ManagedVector();
                paramTable[bebopString] = stateMV;
            }
            // get a reference to the data array
            if (stateMV.Data == null || stateMV.Length != srcArray.Length)
            {
                dstArray = new float[srcArray.Length];
            }
            else
            {
                // Same length: the existing buffer is reused and overwritten, avoiding an
                // allocation each acquisition.
                dstArray = (float[])stateMV.Data;
            }
            // copy the meas data into the destination array
            Array.Copy(srcArray, dstArray, srcArray.Length);
            stateMV.Data = dstArray;
            // Length is set explicitly because a reused ManagedVector may still carry the previous
            // length or start index.
            stateMV.Length = dstArray.Length;
            stateMV.DataStartIndex = 0;
        }

        // This is a quicker method for putting data into a bebop bit vector.
        internal static void PutVectorIntoBebopBitVector(bool[] srcArray, string bebopString, Hashtable paramTable, int codeWordLength = 1)
        {
            bool[] dstArray;

            // get a reference to the Parameter ManagedBitVector
            ManagedBitVector stateMV = paramTable[bebopString] as ManagedBitVector;
            if (stateMV == null)
            {
                stateMV = new ManagedBitVector();
                paramTable[bebopString] = stateMV;
            }
            // get a reference to the data array
            if (stateMV.Data == null || (stateMV.Length * stateMV.CodeWordLength) != srcArray.Length)
            {
                dstArray = new bool[srcArray.Length];
            }
            else
            {
                dstArray = (bool[])stateMV.Data;
            }
            // copy the meas data into the destination array
            Array.Copy(srcArray, dstArray, srcArray.Length);
            stateMV.Data = dstArray;
            // Length counts codewords, not bits: 30 bools with codeWordLength 3 give Length 10. A
            // remainder is dropped by integer division.
            stateMV.Length = dstArray.Length / codeWordLength;
            stateMV.CodeWordLength = codeWordLength;
        }

        /// <summary>
        /// Running linear average kept in outputTable under key; -999.0 and NaN mark invalid inputs
        /// and give a NaN result.
        /// </summary>
        internal static double AveragingLinearSub(string key, Hashtable outputTable, double newValue, int averageCount)
        {
            double result = double.NaN;

            // no averaging if averageCount is less than 1
            if (averageCount <= 1)
            {
                // With averageCount 1 or less the value is taken as is, and any previous average
                // is discarded.
                if ((newValue != -999.0) && (!double.IsNaN(newValue)))
                {
                    result = newValue;
                }
            }
            else 
            {
                // grab the last value
                double oldValue = (double)outputTable[key];

                // if there was a liner average, make new value = average(avg * (N-1), new meas) / N
                if ((newValue != -999.0) && (!double.IsNaN(newValue)) &&
                    !double.IsNaN(oldValue))
                {
                    // Example: old 2.0, new 5.0, count 3 gives (2*2+5)/3 = 3.0. An invalid new
                    // value or NaN old value makes the stored average NaN.
                    result = ((oldValue * (averageCount - 1)) + newValue) / averageCount;
                }
            }

            // update the output table
            outputTable[key] = result;

            // return the result
            return result;
        }
	}
}
