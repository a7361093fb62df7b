/*
 * Static helpers that read one named Bebop output into a typed value. Each helper boxes a default
 * of the wanted type, passes the box by ref to getOutputData, and unboxes whatever comes back.
 */
using Agilent.SA.InstInterfaces;
using Bebop;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	public class BebopInterfaceUtil
	{
		public static double GetOutputDataInDouble(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			double result = 0;
			object boxedValue = result;
			bebopInterface.getOutputData(name, ref boxedValue);
			// Unboxing needs the exact type: an output stored as a boxed float throws here rather
			// than widening to double.
			result = (double)boxedValue;
			return result;
		}

		public static float GetOutputDataInFloat(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			float result = 0;
			object boxedValue = result;
			bebopInterface.getOutputData(name, ref boxedValue);
			result = (float)boxedValue;
			return result;
		}

		public static int GetOutputDataInInt(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			int result = 0;
			object boxedValue = result;
			bebopInterface.getOutputData(name, ref boxedValue);
			result = (int)boxedValue;
			return result;
		}

		public static bool GetOutputDataInBool(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			bool result = false;
			object boxedValue = result;
			bebopInterface.getOutputData(name, ref boxedValue);
			result = (bool)boxedValue;
			return result;
		}

		/// <summary>
		/// The array is read from the caller's vector, not from boxedValue, so only changes made to
		/// that vector object are seen. Its Data must be a float[] or the cast throws.
		/// </summary>
		public static float[] GetOutputDataInArray(ManagedBebopInterfaceWrapper bebopInterface, string name, ref ManagedVector vector)
		{
			object boxedValue = vector;
			bebopInterface.getOutputData(name, ref boxedValue);
			return (float[])vector.Data;
		}


	}
}
