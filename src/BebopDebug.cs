/*
 * Dumps Bebop handler state into files in a given folder for offline inspection. Parameter and
 * output tables become tab-separated key/value text files, and each vector value is written to its
 * own "<key>.txt" beside them. The "variableSampledV" input is written as raw binary floats, and
 * optionally as two-column ASCII. Each public Store method creates the folder if needed and
 * overwrites existing files. StoreAdhXml and CreateAdhWriter produce the XML form through
 * BebopAdhWriter instead; the latter leaves disposal to the caller so that several handlers can
 * share one file.
 */
using System;
using System.IO;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Agilent.Common.MemoryManager;
using Bebop;

namespace Agilent.SA.MAC
{
	public static class BebopDebug
	{
		public static void StoreBebopParams(BebopHandlerBase bebopHandle, string filePath)
		{
			// Returns without creating the folder or the file when any link is missing.
			if (bebopHandle == null || bebopHandle.BebopInterface == null || bebopHandle.BebopInterface.ParameterData == null)
				return;

			// check folder
			DirectoryInfo dir = new DirectoryInfo(filePath);
			if (!dir.Exists)
				dir.Create();

			// Paths are joined by concatenation with a backslash separator.
			string fileName = filePath + "\\BebopParams.txt";


			System.Collections.Hashtable paramData = bebopHandle.BebopInterface.ParameterData;
			using (Stream fs = File.Open(fileName, FileMode.Create))
			using (StreamWriter sw = new StreamWriter(fs))
			{
				foreach (object key in paramData.Keys)
				{
					// A null value is treated as a string, so it reaches the empty-string case
					// below and is written as two quote characters.
					Type objType = (paramData[key] == null) ? typeof(string) : paramData[key].GetType();
					string strVal;
					if (objType == typeof(string))
					{
						strVal = (string)paramData[key];
						if (strVal == null || strVal == String.Empty)
							strVal = "\"\"";
					}
					else if (objType == typeof(int))
					{
						strVal = ((int)paramData[key]).ToString();
					}
					else if (objType == typeof(float))
					{
						strVal = ((float)paramData[key]).ToString();
					}
					else if (objType == typeof(double))
					{
						strVal = ((double)paramData[key]).ToString();
					}
					else if (objType == typeof(bool))
					{
						strVal = ((bool)paramData[key]).ToString();
					}
					else if (objType == typeof(Bebop.ManagedVector))
					{
						Bebop.ManagedVector mVec = (Bebop.ManagedVector)paramData[key];

						// Vector data of any other type gets no companion file, but it still gets
						// the file-reference line below.
						if (mVec.Data is float[])
						{
							StoreBebopManagedVector(String.Format("{0}\\{1}.txt", filePath, key), (float[])mVec.Data);
						}
						else if (mVec.Data is Agilent.Common.MemoryManager.ArraySegmentEx<float>)
						{
							StoreBebopManagedVector(String.Format("{0}\\{1}.txt", filePath, key), ((Agilent.Common.MemoryManager.ArraySegmentEx<float>)mVec.Data).StdArray);
						}
						else if (mVec.Data is Keysight.NativeMemory.Arrays.NativeArray<float>)
						{
							StoreBebopManagedVector(String.Format("{0}\\{1}.txt", filePath, key), ((Keysight.NativeMemory.Arrays.NativeArray<float>)mVec.Data).ToArray());
						}

						// The same reference label is written for every vector, whatever its Type
						// says.
						strVal = String.Format("{0}.txt ASCII_INPUT BEBOP_REAL", key);
					}
					else if (objType == typeof(Bebop.ManagedBitVector))
					{
						Bebop.ManagedBitVector mVec = (Bebop.ManagedBitVector)paramData[key];
						// Bit vector data is cast directly to bool[], so segment-backed bit
						// vectors are not handled here.
						StoreBebopManagedBitVector(String.Format("{0}\\{1}.txt", filePath, key), (bool[])mVec.Data);
						strVal = String.Format("{0}.txt ASCII_INPUT BEBOP_REAL", key);
					}
					else
					{
						strVal = "ManagedVec(Not supported)";
					}

					// One line per key, with the key and value separated by a tab; lines follow
					// Hashtable enumeration order, which is not fixed.
					sw.WriteLine("{0}\t{1}", key, strVal);
				}
			}
		}

		/// <summary>
		/// Writes only the binary file; the ASCII copy is skipped.
		/// </summary>
		public static void StoreBebopInputSignal(BebopHandlerBase bebopHandle, string filePath)
		{
			StoreBebopInputSignal(bebopHandle, filePath, false);
		}

		public static void StoreBebopInputSignal(BebopHandlerBase bebopHandle, string filePath, bool isAscii)
		{
			if (bebopHandle == null || bebopHandle.BebopInterface == null)
				return;

			// check folder
			DirectoryInfo dir = new DirectoryInfo(filePath);
			if (!dir.Exists)
				dir.Create();

			string fileName = filePath + "\\BebopInputSignal.bin";

			System.Collections.Hashtable paramIn = new System.Collections.Hashtable();
			bebopHandle.BebopInterface.getInputData(paramIn, true);
			// Only the "variableSampledV" entry is stored. A missing key yields null, and that
			// case is skipped below.
			Bebop.ManagedVector mInVec = (Bebop.ManagedVector)paramIn["variableSampledV"];

			// When the vector is absent, no binary file is written, but the ASCII step still runs
			// if requested.
			if (mInVec != null && mInVec.Data != null)
			{
				// store in binary
				StoreBebopManagedVectorBin(fileName, (float[])mInVec.Data);
			}


			if (isAscii)
			{
				// store in ASCII
				StoreBebopInputSignalAscii(bebopHandle, filePath);
			}
		}

		public static void StoreBebopInputSignalAscii(BebopHandlerBase bebopHandle, string filePath)
		{
			if (bebopHandle == null || bebopHandle.BebopInterface == null)
				return;

			// check folder
			DirectoryInfo dir = new DirectoryInfo(filePath);
			if (!dir.Exists)
				dir.Create();

			// Each line holds one pair of floats in two columns.
			string fileName = filePath + "\\BebopInputSignal.prn";

			System.Collections.Hashtable paramIn = new System.Collections.Hashtable();
			bebopHandle.BebopInterface.getInputData(paramIn, true);
			Bebop.ManagedVector mInVec = (Bebop.ManagedVector)paramIn["variableSampledV"];
			if (mInVec == null)
				return;

			// store in ASCII
			StoreBebopManagedVectorComplex(fileName, (float[])mInVec.Data);
		}

		private static void StoreBebopManagedBitVector(string fileName, bool[] vec)
		{
			// Null or empty input creates no file at all.
			if (vec == null || vec.Length < 1)
				return;
			using (Stream fs = File.Open(fileName, FileMode.Create))
			using (StreamWriter sw = new StreamWriter(fs))
			{
				// The last element is written without a trailing newline, so the file ends on the
				// final value.
				for (int i = 0; i < vec.Length - 1; i++)
				{
					sw.WriteLine("{0}", vec[i]);
				}
				sw.Write("{0}", vec[vec.Length - 1]);
			}
		}

		private static void StoreBebopManagedVector(string fileName, float[] vec)
		{
			// The file is opened before the null check, so null or empty input leaves an empty
			// file behind.
			using (Stream fs = File.Open(fileName, FileMode.Create))
			{
				if (vec == null || vec.Length < 1)
					return;
				using (StreamWriter sw = new StreamWriter(fs))
				{
					for (int i = 0; i < vec.Length - 1; i++)
					{
						sw.WriteLine("{0}", vec[i]);
					}
					sw.Write("{0}", vec[vec.Length - 1]);
				}
			}
		}

		private static void StoreBebopManagedVectorComplex(string fileName, float[] vec)
		{
			// At least one pair is needed; fewer than 2 floats writes nothing.
			if (vec == null || vec.Length < 2)
				return;

			FileInfo fileInfo = new FileInfo(fileName);
			if (!fileInfo.Directory.Exists)
				fileInfo.Directory.Create();

			using (Stream fs = File.Open(fileName, FileMode.Create))
			{
				using (StreamWriter sw = new StreamWriter(fs))
				{
					// Floats are read as interleaved pairs. Example: 5 floats give numData 2,
					// written as lines (v0 v1) and (v2 v3); the odd trailing v4 is not written.
					long numData = vec.Length / 2;
					for (long i = 0; i < numData - 1; i++)
					{
						sw.WriteLine("{0}    {1}", vec[2 * i], vec[2 * i + 1]);
					}
					// Unlike the other text writers, this one ends with a newline after the last
					// pair.
					sw.WriteLine("{0}    {1}", vec[2 * (numData - 1)], vec[2 * (numData - 1) + 1]);
				}
			}
		}

		private static void StoreBebopManagedVectorBin(string fileName, float[] vec)
		{
			if (vec == null)
				return;

			FileInfo fileInfo = new FileInfo(fileName);
			if (!fileInfo.Directory.Exists)
				fileInfo.Directory.Create();

			using (Stream fs = File.Open(fileName, FileMode.Create))
			using (BinaryWriter sw = new System.IO.BinaryWriter(fs, System.Text.Encoding.Unicode))
			{
				foreach (float x in vec)
				{
					sw.Write(x);
				}
			}
		}

		public static void StoreBebopHwSetupData(string fileName)
		{
			// currnetly this is empty, 2012/11/21
		}

		public static void StoreBebopOutputs(BebopHandlerBase bebopHandle, string filePath)
		{
			if (bebopHandle == null || bebopHandle.BebopInterface == null)
				return;

			// check folder
			DirectoryInfo dir = new DirectoryInfo(filePath);
			if (!dir.Exists)
				dir.Create();

			string fileName = filePath + "\\BebopOutputs.txt";

			// Same per-key format as StoreBebopParams, except that native-array vectors get no
			// companion file and empty strings are written as they are.
			System.Collections.Hashtable paramOut = bebopHandle.BebopInterface.OutputData;
			using (Stream fs = File.Open(fileName, FileMode.Create))
			using (StreamWriter sw = new StreamWriter(fs))
			{
				foreach (object key in paramOut.Keys)
				{
					Type objType = (paramOut[key].GetType());
					string strVal;
					if (objType == typeof(string))
					{
						strVal = (string)paramOut[key];
					}
					else if (objType == typeof(int))
					{
						strVal = ((int)paramOut[key]).ToString();
					}
					else if (objType == typeof(float))
					{
						strVal = ((float)paramOut[key]).ToString();
					}
					else if (objType == typeof(double))
					{
						strVal = ((double)paramOut[key]).ToString();
					}
					else if (objType == typeof(bool))
					{
						strVal = ((bool)paramOut[key]).ToString();
					}
					else if (objType == typeof(Bebop.ManagedVector))
					{
						Bebop.ManagedVector mVec = (Bebop.ManagedVector)paramOut[key];

						if (mVec.Data is float[])
						{
							StoreBebopManagedVector(String.Format("{0}\\{1}.txt", filePath, key), (float[])mVec.Data);
						}
						else if (mVec.Data is Agilent.Common.MemoryManager.ArraySegmentEx<float>)
						{
							StoreBebopManagedVector(String.Format("{0}\\{1}.txt", filePath, key), ((Agilent.Common.MemoryManager.ArraySegmentEx<float>)mVec.Data).StdArray);
						}

						strVal = String.Format("{0}.txt ASCII_INPUT BEBOP_REAL", key);
					}
					else if (objType == typeof(Bebop.ManagedBitVector))
					{
						Bebop.ManagedBitVector mVec = (Bebop.ManagedBitVector)paramOut[key];
						StoreBebopManagedBitVector(String.Format("{0}\\{1}.txt", filePath, key), (bool[])mVec.Data);
						strVal = String.Format("{0}.txt ASCII_INPUT BEBOP_REAL", key);
					}
					else
					{
						strVal = "ManagedVec(Not supportted)";
					}

					sw.WriteLine("{0}\t{1}", key, strVal);
				}
			}
		}

		/// <summary>
		/// Store debugging ADH output file. ADH official result format can be read by DevTrace tool.
		/// </summary>
		/// <param name="bebopHandler"></param>
		/// <param name="fileName"></param>
		/// <param name="testName"></param>
		/// <param name="comment"></param>
		public static void StoreAdhXml(BebopHandlerBase bebopHandler, String fileName, string testName = null, string comment = null)
		{
			// bebopHandler is dereferenced here, before WriteSequence checks it for null, so it
			// must not be null when testName is omitted.
			if (testName == null) testName = bebopHandler.Name;

			// The writer is disposed as soon as this one handler's sequence is written.
			using (BebopAdhWriter writer = new BebopAdhWriter(fileName, testName, comment))
			{
				writer.WriteSequence(bebopHandler);
			}
		}

		/// <summary>
		/// Create ADH file writer. You can write BebopHandler multiple times to single ADH file for debugging purpose
		/// Do not forget to release the returned writer to dispose BebopAdhWriter
		/// Use it as follows
		/// <code>
		///		using(BebopAdhWriter writer = BebopDebug.CreateAdhWriter(fileName, testName, comment)){
		///			writer.WriteSequence(bebopHandler1);
		///			// add additional bebop handlers and write them into the same file
		///			writer.WriteSequence(bebopHandler2);
		///			writer.WriteSequence(bebopHandler3);
		///		}
		///		</code>
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="testName"></param>
		/// <param name="comment"></param>
		/// <returns></returns>
		public static BebopAdhWriter CreateAdhWriter(String fileName, string testName = null, string comment = null)
		{
			// The caller owns the returned writer and must dispose it after its last WriteSequence
			// call.
			return new BebopAdhWriter(fileName, testName, comment);
		}
	}
}
