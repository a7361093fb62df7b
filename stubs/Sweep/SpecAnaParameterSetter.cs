// Stand-in for the analyzer platform's swept-analysis parameter helper (Agilent.SA.GPSA SpecAnaParameterSetter):
// sets the FFT width of a sweep, held to the widest the platform database allows.
using System;
using System.Collections;

namespace Agilent.SA.GPSA
{
    public static class SpecAnaParameterSetter
    {
        /// <summary>Sets the FFT width to the width asked, no wider than the database's "MaxFftWidth" when it has one.</summary>
        public static void SetFftWidth(SweepParms spec, Hashtable platformDatabase, double width)
        {
            double limit = double.MaxValue;
            if (platformDatabase != null && platformDatabase["MaxFftWidth"] is double max && max > 0)
            {
                limit = max;
            }
            spec.FftWidth = Math.Min(width, limit);
        }
    }
}
