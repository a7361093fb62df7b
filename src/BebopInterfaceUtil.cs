using Agilent.SA.InstInterfaces;
using Bebop;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	public class BebopInterfaceUtil
	{
		/// <summary>
		/// The typed getters seed a boxed default of the target type, then cast the returned
		/// object. A type mismatch throws InvalidCastException.
		/// </summary>
		public static double GetOutputDataInDouble(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			double result = 0;
			object obj = result;
			bebopInterface.getOutputData(name, ref obj);
			result = (double)obj;
			return result;
		}

		public static float GetOutputDataInFloat(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			float result = 0;
			object obj = result;
			bebopInterface.getOutputData(name, ref obj);
			result = (float)obj;
			return result;
		}

		public static int GetOutputDataInInt(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			int result = 0;
			object obj = result;
			bebopInterface.getOutputData(name, ref obj);
			result = (int)obj;
			return result;
		}

		public static bool GetOutputDataInBool(ManagedBebopInterfaceWrapper bebopInterface, string name)
		{
			bool result = false;
			object obj = result;
			bebopInterface.getOutputData(name, ref obj);
			result = (bool)obj;
			return result;
		}

		/// <summary>
		/// The caller's vector is boxed and filled through the reference. The result is cast from
		/// vector.Data, so the backing data must be float[].
		/// </summary>
		public static float[] GetOutputDataInArray(ManagedBebopInterfaceWrapper bebopInterface, string name, ref ManagedVector vector)
		{
			object obj = vector;
			bebopInterface.getOutputData(name, ref obj);
			float[] result = (float[])vector.Data;
			return result;
		}


	}
}
