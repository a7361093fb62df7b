// Stand-in for small platform helpers: the user's data folder (Agilent.FileUtils), filling a list with one
// value (Agilent.SA.Instrument.Shared.Utils.ListValueUtil) and the alignment-data request's commands
// (Agilent.SAPhysics.AlignmentData.CommandType).
using System;
using System.Collections.Generic;

namespace Agilent
{
    public static class FileUtils
    {
        /// <summary>The user's personal (documents) folder.</summary>
        public static string GetPersonalFolder()
        {
            return GetPersonalFolder(Environment.SpecialFolderOption.None);
        }

        public static string GetPersonalFolder(Environment.SpecialFolderOption option)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal, option);
        }
    }
}

namespace Agilent.SA.Instrument.Shared.Utils
{
    public static class ListValueUtil
    {
        /// <summary>Sets every element of list (over its current length) to value.</summary>
        public static void Fill<T>(IList<T> list, T value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = value;
            }
        }
    }
}

namespace Agilent.SAPhysics.AlignmentData
{
    /// <summary>What an alignment-data request asks the hardware for.</summary>
    public enum CommandType
    {
        GetMechAttenuation = 0
    }
}
