// Stand-in for the analyzer platform's amplitude-correction bookkeeping (Agilent.SA.Utils.AmpcorPhysicsUtil):
// which correction tables the physics layer applies itself. The stand-in physics applies none.
using System;

namespace Agilent.SA.Utils
{
    public static class AmpcorPhysicsUtil
    {
        /// <summary>Number of user amplitude-correction tables per handler.</summary>
        public static int AmpcorDefaultNumber
        {
            get { return 4; }
        }

        /// <summary>
        /// Index of the correction an ID names: IDs end in the 1-based table number ("Ampcor3" is index 2);
        /// -1 for an ID without a number.
        /// </summary>
        public static int GetAmpcorIndex(string ampcorId)
        {
            if (string.IsNullOrEmpty(ampcorId))
            {
                return -1;
            }
            int start = ampcorId.Length;
            while (start > 0 && char.IsDigit(ampcorId[start - 1]))
            {
                start--;
            }
            int number;
            if (start == ampcorId.Length || !int.TryParse(ampcorId.Substring(start), out number))
            {
                return -1;
            }
            return number - 1;
        }

        /// <summary>Whether one of the IDs the physics applies names the correction at index.</summary>
        public static bool AmpcorAppliedByPhysics(string[] ampcorOnInPhysics, int index)
        {
            if (ampcorOnInPhysics == null)
            {
                return false;
            }
            foreach (string id in ampcorOnInPhysics)
            {
                if (GetAmpcorIndex(id) == index)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>IDs of the corrections the physics layer applies: none on the stand-in.</summary>
        public static string[] GetONAmpcorFromPhysics()
        {
            return new string[0];
        }
    }
}
