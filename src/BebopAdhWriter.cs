/*
 * Serializes Bebop sequence data (setup parameters and execution inputs) into an XML results
 * document through the base writer's _writer, and adds handlers for managed vector, bit vector and
 * 2D vector values. The constructor registers those three handlers in the base lookup table, keyed
 * by value type. WriteSequence(handler) reads the mediator, measurement, parameter table and input
 * table from the handler's interface. For an "ltea" mediator with more than one carrier it gathers
 * one parameter table and one input table per carrier and writes them as one setup and one exec.
 * Otherwise it defers to the string-based overload, which writes either one batch exec element or
 * a setup/exec pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
	#region BebopAdhWriter class

	/// <summary>
	/// BebopAdhWriter stores XML results to a file which is imported in DevTrace
	/// </summary>
	public class BebopAdhWriter : BebopAdhWriterBase
	{
		/// <summary>
		/// Set after the first Dispose so that base disposal runs only once.
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// These delegates are the same instances stored in the lookup table by InitializeLUT.
		/// </summary>
		private WriteMethod xSAWriteVec;
		private WriteMethod xSAWriteBitVec;
		private WriteMethod xSAWrite2DVec;

		/// <summary>
		/// testname and comment may be null; they are passed unchanged to the base constructor.
		/// </summary>
		public BebopAdhWriter(string filename, string testname = null, string comment = null)
			: base(filename, testname, comment)
		{
			InitializeLUT();
		}

		/// <summary>
		/// Maps each Bebop managed value type to the method that serializes it; the wrappers match
		/// the WriteMethod signature and ignore their writer argument.
		/// </summary>
		private void InitializeLUT()
		{
			// vector type
			this.xSAWriteVec = new WriteMethod(this.WriteVecForxSAWrappper);
			_WriteMethodLUT.Add(typeof(Bebop.ManagedVector), xSAWriteVec);

			// Bit vector type
			this.xSAWriteBitVec = new WriteMethod(this.WriteBitVecForxSAWrappper);
			_WriteMethodLUT.Add(typeof(Bebop.ManagedBitVector), xSAWriteBitVec);

			// 2D vector type
			this.xSAWrite2DVec = new WriteMethod(this.Write2DVecForxSAWrappper);
			_WriteMethodLUT.Add(typeof(Bebop.Managed2DVector), xSAWrite2DVec);
		}

		public void WriteSequence(BebopHandlerBase bebopHandler)
		{
			// If any link is missing, an XML comment is written in place of data, so the output
			// still records the call.
			if (bebopHandler == null || bebopHandler.BebopInterface == null || bebopHandler.BebopInterface.ParameterData == null)
			{
				_writer.WriteComment("No data available.");
				return;
			}

			Hashtable input = new Hashtable();
			// Filled before the carrier check so the single-table path below can reuse it.
			bebopHandler.BebopInterface.getInputData(input, true);

			string mediator = bebopHandler.BebopInterface.getMediator();
			bool isLTEaTransceiver = false;
			// Only mediators whose name begins with "ltea" can take the per-carrier path.
			if (mediator.StartsWith("ltea"))
			{
				isLTEaTransceiver = true;
			}
			String facade = bebopHandler.BebopInterface.getMeasurement();

			Hashtable parameter = bebopHandler.BebopInterface.ParameterData;
			int numberOfCarrier = 0;
			// When the key is absent, numberOfCarrier stays 0 and the single-table path is taken;
			// the cast expects a boxed int.
			if (parameter.Contains("lteNumCarriers"))
			{
				// Carrier Summing
				numberOfCarrier = (int)parameter["lteNumCarriers"];
			}
			// Example: mediator "ltea…" with lteNumCarriers = 3 gathers three parameter tables and
			// three input tables; a non-"ltea" mediator with 3 carriers still takes the else
			// branch.
			if (isLTEaTransceiver && numberOfCarrier > 1)
			{
				Hashtable[] multiParameter = new Hashtable[numberOfCarrier];
				Hashtable[] multiInput = new Hashtable[numberOfCarrier];
				for (int carrier = 0; carrier < numberOfCarrier; carrier++)
				{
					// The switch selects which carrier the following getParameterData and
					// getInputData calls read, so it must come before both; the interface is left
					// on the last carrier.
					bebopHandler.BebopInterface.switchCarrierHashtable(carrier);
					multiParameter[carrier] = new Hashtable();
					bebopHandler.BebopInterface.getParameterData(multiParameter[carrier], true);
					multiInput[carrier] = new Hashtable();
					bebopHandler.BebopInterface.getInputData(multiInput[carrier], true);
				}
				WriteSetup(mediator, facade, -1, multiParameter);
				WriteExec(mediator, facade, -1, multiInput);
			}
			else
			{
				// Uses ParameterData directly rather than a fresh copy, together with the input
				// table filled above.
				WriteSequence(mediator, facade, -1, bebopHandler.BebopInterface.ParameterData, input);
			}
		}

		public void WriteSequence(string mediator, string facade, int facade_idx, IDictionary parameter, IDictionary input)
		{ 
			// If specific action is told from mediator's BEBOP action file, generate code accordingly
			if (_BATCH_MEDIATOR_LUT.ContainsKey(mediator) && _BATCH_MEDIATOR_LUT[mediator].ContainsKey(facade))
			{
				WriteBatchAction(mediator, facade, facade_idx, _BATCH_MEDIATOR_LUT[mediator][facade], parameter, input);
			}
			else
			{
				WriteSetup(mediator, facade, facade_idx, new IDictionary[] { parameter });
				WriteExec(mediator, facade, facade_idx, new IDictionary[] { input });
			}
		}

		private void WriteBatchAction(string mediator, string facade, int facade_idx, string batch, IDictionary parameter, IDictionary input)
		{
			// Parameters and inputs both go inside this one exec element, after its action
			// attributes and timestamp.
			_writer.WriteStartElement("exec");
			WriteActionAttr(mediator, facade, facade_idx, false, batch);
			WriteTimeStamp();
			WriteVarSets("parameter", new IDictionary[] { parameter });
			WriteVarSets("input", new IDictionary[] { input });
			_writer.WriteEndElement();
		}

		/// <summary>
		/// The override and the lookup-table wrapper share WriteVecForxSA, so both routes produce
		/// the same XML.
		/// </summary>
		protected override void WriteVec(String id, object val)
		{
			WriteVecForxSA(id, val);
		}

		private void WriteVecForxSAWrappper(BebopAdhWriterBase writer, String id, object val)
		{
			WriteVecForxSA(id, val);
		}

		private void WriteVecForxSA(String id, object val)
		{
			// Assumption:
			// Data member is an instance of any of: float[], ArraySegmentEx<float>, NativeArray<float>, ArraySegmentEx<double>
			// Vec data should be in float

			Bebop.ManagedVector managedVector = (Bebop.ManagedVector)val;
			// The type is compared exactly, so any other type, including derived ones, is reported
			// through WriteUnknownParam.
			Type type = managedVector.Data.GetType();
			if (type != typeof(float[]) && type != typeof(ArraySegmentEx<float>) && type != typeof(ArraySegmentEx<double>) && type != typeof(Keysight.NativeMemory.Arrays.NativeArray<float>))
			{
				WriteUnknownParam(id, type);
				return;
			}

			// The comparison ignores case, so "Complex" also selects complex_vec.
			bool isComplex = string.Compare(managedVector.Type, "complex", true) == 0;
			_writer.WriteStartElement(isComplex ? "complex_vec" : "real_vec");
			_writer.WriteAttributeString("id", id);

			int length = 0;
			bool zerocrossing = false;
			IEnumerable<float> vec = null;
			if (type == typeof(float[]))
			{
				float[] vectorData = (float[])managedVector.Data;

				length = vectorData.Length;
				vec = vectorData;

				// For complex data Length counts floats, two per sample, so len is halved: Length
				// 200 writes len="100". A Length of 0 writes no len attribute.
				if (managedVector.Length != 0)
				{
					int vecLen = isComplex 
						? (managedVector.Length / 2)
						: managedVector.Length;
					_writer.WriteAttributeString("len", vecLen.ToString());
				}
				if (managedVector.DataStartIndex != 0)
				{
					_writer.WriteAttributeString("start", managedVector.DataStartIndex.ToString());
					// zerocrossing is set only for complex data with an odd start, e.g. start 3.
					// It is then passed to both the external and the inline complex writer.
					zerocrossing = isComplex && managedVector.DataStartIndex % 2 != 0;
				}
			}
			else if (type == typeof(Keysight.NativeMemory.Arrays.NativeArray<float>))
			{
				Keysight.NativeMemory.Arrays.NativeArray<float> nativeFArray = (Keysight.NativeMemory.Arrays.NativeArray<float>)managedVector.Data;
				length = nativeFArray.Length;
				vec = nativeFArray;
			}
			else if (type == typeof(ArraySegmentEx<float>))
			{
				ArraySegmentEx<float> segment = (ArraySegmentEx<float>)managedVector.Data;
				length = segment.Length;
				vec = segment;
			}
			else
			{
				ArraySegmentEx<double> segment = (ArraySegmentEx<double>)managedVector.Data;
				// vec stays null here, so this type never takes the external-vector branch below.
				length = segment.Length;
				// RTB-10536: internal_source_gen_adh.xml test 32769 probelem. We decide not to output ArraySegmentEx<double> contents in XML.
			}

			// Example: 4096 floats in any of the three enumerable cases go to WriteExternalVec;
			// exactly 2048 stays inline.
			if (length > 2048 && vec != null)
			{
				// Too long vector;
				WriteExternalVec(id, vec, zerocrossing);
			}
				// regular vector
			else if (isComplex)
			{
				// The inline writers receive the raw Data object, not vec, so double segments are
				// handled here.
				WriteComplexVec(managedVector.Data as IEnumerable, zerocrossing);
			}
			else
			{
				WriteRealVec(managedVector.Data as IEnumerable);
			}

			// Closes the complex_vec or real_vec element on every path that passed the type check.
			_writer.WriteEndElement();
		}

		private void WriteBitVecForxSAWrappper(BebopAdhWriterBase writer, String id, object val)
		{
			WriteBitVecForxSA(id, val);
		}

		protected override void WriteBitVec(String id, object val)
		{
			WriteBitVecForxSA(id, val);
		}

		private void WriteBitVecForxSA(String id, object val)
		{
			Bebop.ManagedBitVector managedBitVector = (Bebop.ManagedBitVector)val;
			Type type = managedBitVector.Data.GetType();
			if (type != typeof(bool[]) && type != typeof(ArraySegmentEx<bool>))
			{
				WriteUnknownParam(id, type);
				return;
			}

			// BitVec implements 2D bool vec. But managed wrapper interface only provides 1D bool vec.

			// Determine bitvec sizes to be passed to WriteBitVec()
			int bitPerCode = Math.Max(1, managedBitVector.CodeWordLength);
			int numCodes = 0;
			if (type == typeof(bool[]))
			{
				bool[] vectorData = (bool[])managedBitVector.Data;
				// Example: 24 bools, CodeWordLength 8 and Length 0 give 3 codes. A positive Length
				// is used directly as the code count.
				numCodes = (managedBitVector.Length > 0) ? managedBitVector.Length : (vectorData.Length / bitPerCode);
			}
			else
			{
				ArraySegmentEx<bool> segment = (ArraySegmentEx<bool>)managedBitVector.Data;
				// The managed Length is ignored for segments; the count comes only from the
				// segment size.
				numCodes = segment.Length / bitPerCode;
			}

			WriteBitVec(managedBitVector.Data as IEnumerable<bool>, id, bitPerCode, numCodes);
		}

		private void Write2DVecForxSAWrappper(BebopAdhWriterBase writer, String id, object val)
		{
			Write2DVec(id, val);
		}

		private void Write2DVec(String id, object val)
		{
			Bebop.Managed2DVector managed2DVector = (Bebop.Managed2DVector)val;
			// 2D vectors are not serialized. An unknown-parameter record is written instead, and
			// it is passed the vector object rather than its type.
			WriteUnknownParam(id, managed2DVector);
		}

		protected override void Dispose(bool disposing)
		{
			// A second call, e.g. an explicit Dispose inside a using block, returns here without
			// disposing the base again.
			if (_disposed) { return; }
			base.Dispose(disposing);
			_disposed = true;
		}
	}

	#endregion BebopAdhWriter class
}
