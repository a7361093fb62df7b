/*
 * Connects a MAC handler to a Bebop calculation server. A derived class registers its output
 * elements in shared hashtables through AddAppOutputDataElements. Input samples held in the
 * handler's variable store are wrapped in a ManagedVector and handed to the Bebop interface.
 * Results are copied back out to a table the caller supplies. Turning Enabled on reserves two
 * float segments, empties both hashtables and has the derived class fill them again; turning it
 * off empties the tables and sets the segments back to zero length. GetOutputData copies only
 * after SetInputData has been accepted, and MccNames supplies the variable keys used throughout.
 */
using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SAPhysics.Interfaces17;
using Bebop;
using Agilent.SAPhysics.Interfaces20;
using Keysight.SA.InstConfInterfaces;

namespace Agilent.SA.MAC
{
    public abstract class MccBebopHandlerBase : BebopHandlerBase
    {
        /// <summary>
        /// Serializes the prepare/release work in the Enabled setter so concurrent toggles cannot
        /// interleave segment allocation with table clearing.
        /// </summary>
        private object _lock = new Object();

        /// <summary>
        /// Result of the last setInputData call made by SetInputData. It is false until one
        /// succeeds and is left unchanged while the handler is aborted, so GetOutputData copies
        /// nothing until input has been accepted.
        /// </summary>
        private bool _noError;

        /// <summary>
        /// Called right after both hashtables are cleared, in PrepareResources and in Initialize,
        /// so the derived class always registers into empty tables.
        /// </summary>
        protected abstract void AddAppOutputDataElements();


        /// <summary>
        /// Data buffer reference with data
        /// </summary>
        public ArraySegmentEx<float> Data { get; set;}

        /// <summary>
        /// Both tables are emptied together by ClearBebopInterfaceHashtable. _outputData is the
        /// table GetOutputData walks, unwrapping Managed vector types to their raw Data.
        /// </summary>
        protected Hashtable _parameterData = new Hashtable();
        protected Hashtable _outputData = new Hashtable();
        /// <summary>
        /// Reused across SetInputData calls: its fields are overwritten each time and no new vector
        /// is built.
        /// </summary>
        protected ManagedVector _inputDataVector = new ManagedVector();


        /// <summary>
        /// PrepareResources reserves 2,000,000 floats for each of these. ReleaseResources only sets
        /// their length back to zero and does not call AllocSegment.
        /// </summary>
        protected ArraySegmentEx<float> _measV = new ArraySegmentEx<float>();
        protected ArraySegmentEx<float> _refV = new ArraySegmentEx<float>();

       
        public MccBebopHandlerBase(IBebopServer bebopServer)
            : base(bebopServer)
        {
        }

        /// <summary>
        /// The order matters. Segments are allocated first, then the tables are emptied, and only
        /// then are output elements added, so entries from an earlier session never survive into
        /// the new one.
        /// </summary>
        public override void PrepareResources()
        {
            // Trigger a new update / Refresh
            DoOnAllocateArraySegments();

            // Clear
            ClearBebopInterfaceHashtable();

            // Recreate
            AddAppOutputDataElements();
        }

        public override void ReleaseResources()
        {
            ClearBebopInterfaceHashtable();

            ClearArrayElements();

        }

        private void DoOnAllocateArraySegments()
        {
            // Reserves room for 2,000,000 floats in the measurement segment through the shared
            // float array manager. The reference segment below gets the same size.
            GetArrayManager<float>().AllocSegment(_measV, 2000000);
            // upon allocation sets the length to allocated size
            _measV.Resize(0);

            GetArrayManager<float>().AllocSegment(_refV, 2000000);
            // upon allocation sets the length to allocated size
            _refV.Resize(0);
        }

        /// <summary>
        /// Initializes the bebop interface (called at app manager preset) 
        /// </summary>
        /// <param name="handler"></param>
        public override void Initialize(IMac handler)
        {

            // Unlike PrepareResources, preset only rebuilds the tables and leaves the float
            // segments as they are.
            ClearBebopInterfaceHashtable();

            AddAppOutputDataElements();
        }

        /// <summary>
        /// Seeds the variable store with the keys SetInputData reads: Data starts null, DataLength
        /// starts at -999 and AcquisitionPoints at 20000, until something else overwrites them in
        /// the store.
        /// </summary>
        protected override void ConstructVariables()
        {
            // dynamic constructor for the Data buffer reference
            var initArraySegF = new float[1];
            var initArrayManagerF = new ArrayManager<float>(initArraySegF);
            initArrayManagerF.AllocSegment(this.initArraySegF, initArraySegF.Length);
            // use this value as the default
            this.m_Variables.Add(MccNames.Data, null);

            // the length of the data buffer
            this.m_Variables.Add(MccNames.DataLength, -999);

            // number of acquisition points to collect per IQ measurement
            this.m_Variables.Add(MccNames.AcquisitionPoints, 20000);
        }

        /// <summary>
        /// The getter reads m_Enabled directly. The setter first lets the base class record the new
        /// state, then, under _lock, prepares resources on true and releases them on false. Setting
        /// true twice allocates segments and rebuilds the tables both times.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                base.Enabled = value;
                lock (this._lock)
                {
                    if (value == true)
                    {
                        // send any variables necessary
                        // analog acquisition profile
                        // the base handler uses these Set Bebop variables to base setting
                        // can't use this.Data = ...
                        PrepareResources();
                    }
                    else
                    {
                        // release any variables necessary
                        ReleaseResources();
                    }
                }
            }
        }

        #region Helpers
        protected virtual void SetInputData()
        {
            // Data and DataLength are read from the variable store. DataLength is unboxed with an
            // int cast, so it must hold a boxed int or the cast throws InvalidCastException.
            this._inputDataVector.Data = this.m_Variables[MccNames.Data].Value;
            this._inputDataVector.Type = "Complex";
            this._inputDataVector.Length = (int)this.m_Variables[MccNames.DataLength].Value;
            this._inputDataVector.DataStartIndex = 0;

            // Now set the input data
            object inputObj = _inputDataVector;
            // When the handler has been aborted nothing is sent, and _noError keeps its previous
            // value.
            if (!this.m_aborted)
            {
                this._noError = BebopInterface.setInputData("variableSampledV", inputObj);
            }
        }

        /// <summary>
        /// Copies only when the last SetInputData was accepted. ManagedVector, ManagedBitVector and
        /// Managed2DVector entries contribute their Data arrays, and any other value is stored as
        /// is. Keys already in outputData that are absent from _outputData are left untouched.
        /// </summary>
        public void GetOutputData(Hashtable outputData)
        {
            if (this._noError == true)
            {
                // transfer data from the output array provided by bebop to the one given to the DLL
                foreach (String str in _outputData.Keys)
                {
                    if (_outputData[str] is ManagedVector)
                    {
                        outputData[str] = ((ManagedVector)_outputData[str]).Data;
                    }
                    else if (_outputData[str] is ManagedBitVector)
                    {
                        outputData[str] = ((ManagedBitVector)_outputData[str]).Data;
                    }
                    else if (_outputData[str] is Managed2DVector)
                    {
                        outputData[str] = ((Managed2DVector)_outputData[str]).Data;
                    }
                    else
                    {
                        outputData[str] = _outputData[str];
                    }
                }
            }
        }
        public void ClearBebopInterfaceHashtable()
        {
            _parameterData.Clear();
            _outputData.Clear();
        }

        /// <summary>
        /// Only resets the logical lengths of both segments to zero.
        /// </summary>
        public void ClearArrayElements()
        {
            _measV.Resize(0);
            _refV.Resize(0);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Helper method to save typing
        /// </summary>
        /// <param name="srcArray"></param>
        /// <param name="bebopString"></param>
        protected void PutVectorIntoBebopBitVector(bool[] srcArray, String bebopString, Hashtable paramTable, int codeWordLength = 1)
        {
            bool[] newArray;
            // The key must map to a ManagedBitVector. A missing key and a value of another type
            // both give null and raise the exception below.
            ManagedBitVector vector = paramTable[bebopString] as ManagedBitVector;

            if (vector == null)
            {
                throw new Exception("Don't find " + bebopString + "in Bebop.");
            }

            // The existing array is reused only when its size equals the source length. That size
            // is taken as the stored Length times the CodeWordLength stored by the previous call,
            // not the one passed now. Otherwise a fresh array of the source length is allocated.
            if (vector.Data == null || vector.Length * vector.CodeWordLength != srcArray.Length)
            {
                newArray = new bool[srcArray.Length];
            }
            else
            {
                newArray = (bool[])vector.Data;
            }

            Array.Copy(srcArray, newArray, srcArray.Length);

            vector.Data = newArray;
            // Length counts code words, not bits: 12 bits with codeWordLength 4 give Length 3.
            vector.Length = newArray.Length / codeWordLength;
            vector.CodeWordLength = codeWordLength;
        }

        protected void PutVectorIntoBebopVector(float[] srcArray, String bebopString, Hashtable paramTable, bool isComplex)
        {
            float[] newArray;
            ManagedVector vector = paramTable[bebopString] as ManagedVector;

            if (vector == null)
            {
                throw new Exception("Don't find " + bebopString + "in Bebop.");
            }

            // Reuse happens only when the stored Length equals the source length. Length is set
            // from the float count even for complex data, so it counts floats, not complex
            // samples.
            if (vector.Data == null || vector.Length != srcArray.Length)
            {
                newArray = new float[srcArray.Length];
            }
            else
            {
                newArray = (float[])vector.Data;
            }

            Array.Copy(srcArray, newArray, srcArray.Length);

            vector.Data = newArray;
            vector.Length = newArray.Length;
            vector.DataStartIndex = 0;
            if (isComplex == true)
            {
                vector.Type = "Complex";
            }
            else
            {
                vector.Type = "Real";
            }
        }

        /// <summary>
        /// Int32 overload: Array.Copy widens each value to float, so magnitudes beyond 2^24 lose
        /// precision; 16777217 is stored as 16777216. Type is not set here and keeps whatever an
        /// earlier call gave it.
        /// </summary>
        protected void PutVectorIntoBebopVector(Int32[] srcArray, String bebopString, Hashtable paramTable)
        {
            float[] newArray;
            ManagedVector vector = paramTable[bebopString] as ManagedVector;

            if (vector == null)
            {
                throw new Exception("Don't find " + bebopString + "in Bebop.");
            }

            if (vector.Data == null || vector.Length != srcArray.Length)
            {
                newArray = new float[srcArray.Length];
            }
            else
            {
                newArray = (float[])vector.Data;
            }

            Array.Copy(srcArray, newArray, srcArray.Length);

            vector.Data = newArray;
            vector.Length = newArray.Length;
            vector.DataStartIndex = 0;
        }
        #endregion

    }


    /// <summary>
    /// Instruments Variables names
    /// </summary>
    public class MccNames
    {
        public MccNames() { }

        /// <summary>
        /// raw I/Q input data
        /// </summary>
        public static readonly string IqRawDataV = "IqRawDataV";

        /// <summary>
        /// Holds analog acquisition data if created.
        /// </summary>
        public static readonly string Data = "Data";

        /// <summary>
        /// Amount of valid data
        /// </summary>
        public static readonly string DataLength = "DataLength";

        /// <summary>
        /// Number of acquisition points
        /// </summary>
        public static readonly string AcquisitionPoints = "AcquisitionPoints";
    }
}
