/*
 * Shared helpers for the measurement. The Bebop readers copy named outputs from a result Hashtable
 * into arrays or scalars. A missing entry or a wrong type gives an empty array, negative infinity
 * or int.MinValue instead of an exception. Other helpers map spreading lengths to code levels,
 * convert magnitude-squared data to a dB trace while finding its peak, and merge status tables.
 * TdMacErrorTable maps numeric error ids to TdMacErrorInfo records, with a fallback record for ids
 * it does not know. TdMacErrorEventArgs carries an id, a text and a level.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Bebop;

namespace Agilent.SA.MAC
{
    // TdErrorLevel is declared in MeasScience.EnumsAndNames.cs.

    public class TdMacUitilities
    {
        /// <summary>
        /// On success the caller's reference is set to whatever array Data returns, with no
        /// element-by-element copy. Every failure path allocates a new empty array.
        /// </summary>
        public static void PutBebopVectorIntoArray(Hashtable outputData, ref float[] array, string bebopString)
        {
            // If the string doesn't return a result from Bebop, return an empty array
            if (outputData[bebopString] == null)
            {
                array = new float[0];
                return;
            }
            // Check which Bebop type it is; ManagedVector is 1D array; Managed2DVector is 2D array
            if (outputData[bebopString] is ManagedVector)
            {
                var managedVector = (ManagedVector)outputData[bebopString];
                object data = managedVector.Data;
                if (data is float[])
                {
                    array = ( float[] )(( ManagedVector )outputData[bebopString]).Data;
                }
                else
                {
                    array = new float[0];
                }
            }
            else
            {
                array = new float[0];
            }
        }

        /// <summary>
        /// Fills a caller-owned ArraySegmentEx in place, copying at most MaxLength values. For
        /// example, 3000 source values into a segment with MaxLength 2048 leave 2048.
        /// </summary>
        public static void PutBebopVectorIntoArray(Hashtable outputData, ArraySegmentEx<float> array, string bebopString)
        {
            // If the string doesn't return a result from Bebop, return an empty array
            if (outputData[bebopString] == null)
            {
                // Resizing to zero marks "no result" without replacing the caller's buffer.
                array.Resize( 0);
                return;
            }
            // Check which Bebop type it is; ManagedVector is 1D array; Managed2DVector is 2D array
            if (outputData[bebopString] is ManagedVector)
            {
                var managedVector = (ManagedVector)outputData[bebopString];
                object data = managedVector.Data;
                if (data is float[])
                {
                    float[] inputArray = (float[])(((ManagedVector)outputData[bebopString]).Data);
                    int length = inputArray.Length;
                    if (length > array.MaxLength)
                    {
                        length = array.MaxLength;
                    }
                    array.Resize(length);
                    for (int i = 0; i < length; ++i)
                    {
                        array[i] = inputArray[i];
                    }
                }
                else
                {
                    array.Resize(0);
                }
            }
            else
            {
                array.Resize(0);
            }
        }

        /// <summary>
        /// Same contract as the 1D float reader, but only a Managed2DVector is accepted, and its
        /// data is taken as a flat float array.
        /// </summary>
        public static void PutBebop2DVectorIntoArray(Hashtable outputData, ref float[] array, string bebopString)
        {
            // If the string doesn't return a result from Bebop, return an empty array
            if (outputData[bebopString] == null)
            {
                array = new float[0];
                return;
            }
            // Check which Bebop type it is; ManagedVector is 1D array; Managed2DVector is 2D array
            if (outputData[bebopString] is Managed2DVector)
            {
                var managedVector = (Managed2DVector) outputData[bebopString];
                object data = managedVector.Data;
                if (data is float[])
                {
                    array = (float[]) (((Managed2DVector) outputData[bebopString]).Data);
                }
                else
                {
                    array = new float[0];
                }
            }
            else
            {
                array = new float[0];
            }
        }

        /// <summary>
        /// Same contract for bit vectors; anything other than a ManagedBitVector with bool data
        /// gives an empty array.
        /// </summary>
        public static void PutBebopBitVectorIntoArray(Hashtable outputData, ref bool[] array, string bebopString)
        {
            // If the string doesn't return a result from Bebop, return an empty array
            if (outputData[bebopString] == null)
            {
                array = new bool[0];
                return;
            }
            // Check which Bebop type it is; ManagedVector is 1D array; Managed2DVector is 2D array
            if (outputData[bebopString] is ManagedBitVector)
            {
                var managedVector = (ManagedBitVector) outputData[bebopString];
                object data = managedVector.Data;
                if (data is bool[])
                {
                    array = (bool[]) (((ManagedBitVector) outputData[bebopString]).Data);
                }
                else
                {
                    array = new bool[0];
                }
            }
            else
            {
                array = new bool[0];
            }
        }


        // Bebop can pass floats or doubles; this takes whichever data type, casts to double, and puts it in the variables
        // hashtable; you can then do a VariableIn on a dataset of type double
        public static void PutBebopVectorIntoDoubleArray(Hashtable outputData, ref double[] dstArray, string bebopString)
        {
            // If the string doesn't return a result from Bebop, return an empty array
            if (outputData[bebopString] == null)
            {
                dstArray = new double[0];
                return;
            }
            // Check which Bebop type it is; ManagedVector is 1D array; Managed2DVector is 2D array
            if (outputData[bebopString] is ManagedVector)
            {
                var managedVector = (ManagedVector)outputData[bebopString];
                object data = managedVector.Data;
                if (data is float[])
                {
                    float[] srcArray = (float[])((ManagedVector)outputData[bebopString]).Data;
                    if (srcArray != null)
                    {
                        // The existing destination is reused when its length already matches;
                        // otherwise a new array is allocated, which is why the parameter is passed
                        // by ref.
                        if (dstArray == null || dstArray.Length != srcArray.Length)
                        {
                            dstArray = new double[srcArray.Length];
                        }
                        for (int i = 0; i < srcArray.Length; ++i)
                        {
                            dstArray[i] = srcArray[i];
                        }
                    }
                    else
                        dstArray = new double[0];
                }
                else if (data is double[])
                {
                    // Double data takes the same path as float data, so callers always receive
                    // doubles.
                    double[] srcArray = (double[])((ManagedVector)outputData[bebopString]).Data;
                    if (srcArray != null)
                    {
                        if (dstArray == null || dstArray.Length != srcArray.Length)
                        {
                            dstArray = new double[srcArray.Length];
                        }
                        for (int i = 0; i < srcArray.Length; ++i)
                        {
                            dstArray[i] = srcArray[i];
                        }
                    }
                    else 
                        dstArray = new double[0];
                }
                else
                    dstArray = new double[0];
            }
            else
                dstArray = new double[0];
        }

        // If the bebop return value is null, return double.NegativeInfinity
        public static void GetBebopDoubleValue(Hashtable outputData, ref double dstValue, string bebopString)
        {
            if (outputData[bebopString] == null)
            {
                dstValue = double.NegativeInfinity;
                return;
            }
            // Unboxing throws InvalidCastException if a present entry is not a boxed double, for
            // example a boxed float.
            dstValue = (double)outputData[bebopString];
        }

        // If the bebop return value is null, return int.MinValue
        public static void GetBebopIntValue(Hashtable outputData, ref int dstValue, string bebopString)
        {
            if (outputData[bebopString] == null)
            {
                dstValue = int.MinValue;
                return;
            }
            // Likewise, a present entry must be a boxed int, or the unbox throws.
            dstValue = (int)outputData[bebopString];
        }

        /// <summary>
        /// Returns log2 of the lengths 1, 2, 4, 8 and 16, giving 0 to 4. Every other length gives
        /// level 1, the same as length 2.
        /// </summary>
        public static int SpreadCodeLengthToCodeLevel(int length)
        {
            int codeLevel;
            switch (length)
            {
                case 1:
                    codeLevel = 0;
                    break;
                case 2:
                    codeLevel = 1;
                    break;
                case 4:
                    codeLevel = 2;
                    break;
                case 8:
                    codeLevel = 3;
                    break;
                case 16:
                    codeLevel = 4;
                    break;
                default:
                    codeLevel = 1;
                    break;
            }
            return codeLevel;
        }

        // Function to make time domain data and calculate peak at the same time
        public static double ConvertToLog10(int captureLength, int frontBoundary, double[] input, double[] output)
        {
            double max = double.NegativeInfinity;
            // The volts-squared-to-dBm factor is read once per call and applied to every point.
            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

            for (int i = 0; i < captureLength; i++)
            {
                if ((frontBoundary + i) < input.Length)
                    output[i] = Utilities.TranslateVoltSqrToDb(input[frontBoundary + i], false, 0, voltsSqToDbm);
                else
                    output[i] = 0;
                if (output[i] > max) max = output[i];
            }

            return max;
        }

        /// <summary>
        /// Float overload with the same padding and maximum rules; converted values are narrowed to
        /// float before they are stored and compared.
        /// </summary>
        public static double ConvertToLog10(int captureLength, int frontBoundary,
            ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            double max = double.NegativeInfinity;
            double voltsSqToDbm = ActiveInput.GetVoltsSqToDbm();

            for (var i = 0; i < captureLength; i++)
            {
                if ((frontBoundary + i) < input.Length)
                    output[i] = (float)Utilities.TranslateVoltSqrToDb(input[frontBoundary + i], false, 0, voltsSqToDbm);
                else
                    output[i] = 0.0f;
                if(output[i] > max) max = output[i];
            }

            return max;
        }

        // Copy status table, from 1st parameter into 2nd parameter (source, dest)
        public static void CopyStatusTable(Hashtable sourceTable, Hashtable destTable)
        {
            // Hashtable.Add throws ArgumentException if the destination already holds a key from
            // the source, so the tables must not share status bits.
            foreach(StatusBit sb in sourceTable.Keys)
            {
                destTable.Add(sb, sourceTable[sb]);
            }
        }
    }

    // Helper class for the MAC error table.
    public class TdMacErrorInfo
    {
        /// <summary>
        /// Only the error text can change after construction; id, level and status bit are fixed.
        /// </summary>
        readonly int m_id;
        string m_error;
        readonly TdErrorLevel m_level;
        readonly StatusBit m_status_id;

        public TdMacErrorInfo(int id, TdErrorLevel level, string error, StatusBit status_id)
        {
            m_id = id;
            m_error = error;
            m_level = level;
            m_status_id = status_id;
        }

        public int Id
        {
            get { return m_id; }
        }

        public string Error
        {
            get { return m_error; }
            set
            {
                m_error = value;
            }
        }

        public TdErrorLevel Level
        {
            get { return m_level; }
        }

        public StatusBit StatusId
        {
            get { return m_status_id; }
        }
    }

    // This is a table of user defined error and detailed error descriptions.
    public class TdMacErrorTable
    {
        #region Member variables
        /// <summary>
        /// Template for ids missing from the table; GetErrorInfo builds a new record from it rather
        /// than returning it directly.
        /// </summary>
        readonly TdMacErrorInfo m_unknownError;
        readonly Hashtable m_errorTable = new Hashtable();
        #endregion

        #region Public functions
        // Construct the look up table.
        public TdMacErrorTable()
        {
            // Unknown errors use id 30000 with no status bit; GetErrorInfo appends the requested
            // id to this text.
            m_unknownError = new TdMacErrorInfo(30000, TdErrorLevel.ERROR, "Unknown Bebop error: ", null);

            // Ids 1 to 8 are informational and carry no status bit; later entries raise a
            // questionable-integrity status bit.
            m_errorTable.Add(1, new TdMacErrorInfo(1, TdErrorLevel.INFO, "Downlink pilot found", null));
            m_errorTable.Add(2, new TdMacErrorInfo(2, TdErrorLevel.INFO, "Uplink pilot found", null));
            m_errorTable.Add(3, new TdMacErrorInfo(3, TdErrorLevel.INFO, "One slot found", null));
            m_errorTable.Add(4, new TdMacErrorInfo(4, TdErrorLevel.INFO, "Two slots found", null));
            m_errorTable.Add(5, new TdMacErrorInfo(5, TdErrorLevel.INFO, "Three slots found", null));
            m_errorTable.Add	(6, new TdMacErrorInfo(6, TdErrorLevel.INFO, "Four slots found", null));
            m_errorTable.Add(7, new TdMacErrorInfo(7, TdErrorLevel.INFO, "Five slots found", null)); 
            m_errorTable.Add(8, new TdMacErrorInfo(8, TdErrorLevel.INFO, "Six slots found", null));
            m_errorTable.Add(9, new TdMacErrorInfo(9, TdErrorLevel.WARNING, "Midamble sync fail", StatusQuestionableIntegritySignal.SyncError));
            m_errorTable.Add(10, new TdMacErrorInfo(10, TdErrorLevel.ERROR, "Data interval too short", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(11, new TdMacErrorInfo(11, TdErrorLevel.WARNING, "No active channel", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(12, new TdMacErrorInfo(12, TdErrorLevel.WARNING, "No Pilot burst", StatusQuestionableIntegritySignal.SyncError));
            m_errorTable.Add(13, new TdMacErrorInfo(13, TdErrorLevel.WARNING, "Not an active slot", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(15, new TdMacErrorInfo(15, TdErrorLevel.ERROR, "No full subframe found", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(16, new TdMacErrorInfo(16, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(17, new TdMacErrorInfo(17, TdErrorLevel.WARNING, "Sync code not found", StatusQuestionableIntegritySignal.SyncError));
            m_errorTable.Add(21, new TdMacErrorInfo(21, TdErrorLevel.WARNING, "No freq ref pilot burst", StatusQuestionableIntegritySignal.SyncError));
            m_errorTable.Add(10000, new TdMacErrorInfo(10000, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(10001, new TdMacErrorInfo(10001, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(10002, new TdMacErrorInfo(10002, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(10003, new TdMacErrorInfo(10003, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(10004, new TdMacErrorInfo(10004, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(10005, new TdMacErrorInfo(10005, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(10006, new TdMacErrorInfo(10006, TdErrorLevel.ERROR, "", StatusQuestionableIntegritySignal.DemodError));
            m_errorTable.Add(20000, new TdMacErrorInfo(20000, TdErrorLevel.WARNING, "No time ref pilot burst", StatusQuestionableIntegritySignal.TimingError));
        }

        // Lookup the error info from the table. This can't fail because we initialize it with an unknown error.
        public TdMacErrorInfo GetErrorInfo(int index)
        {
            // Known ids return the stored record itself, so setting Error on it changes the text
            // for later lookups. Unknown ids get a new record; for example, 42 gives "Unknown
            // Bebop error: 42".
            if (m_errorTable.ContainsKey(index))
            {
                return (TdMacErrorInfo)m_errorTable[index];
            }
            return new TdMacErrorInfo(m_unknownError.Id, m_unknownError.Level, m_unknownError.Error + index, m_unknownError.StatusId);
        }
        #endregion
    }
    /// <summary>
    /// Immutable payload for error events: id, text and level are fixed by the constructor.
    /// </summary>
    public class TdMacErrorEventArgs : EventArgs
    {
        #region Member variables
        readonly int m_id;
        readonly TdErrorLevel m_level;
        readonly string m_error;
        #endregion

        #region Public functions
        public TdMacErrorEventArgs(int id, string error, TdErrorLevel level)
        {
            m_id = id;
            m_error = error;
            m_level = level;
        }

        public int Id
        {
            get { return m_id; }
        }

        public string Error
        {
            get { return m_error; }
        }

        public TdErrorLevel Level
        {
            get { return m_level; }
        }
        #endregion
    }
}
