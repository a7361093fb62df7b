// Stand-in for the analyzer platform's global trace switch (Agilent.SA.Diagnostics.TraceSwitch), which src
// reads as TraceSwitch.TraceInfo after `using Agilent.SA.Diagnostics`: it reports the levels of the MAC's own
// switch, Agilent.SA.MAC.Diagnostics.TraceSwitch, so both follow one setting.
namespace Agilent.SA.Diagnostics
{
    public static class TraceSwitch
    {
        public static bool TraceError
        {
            get { return Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceError; }
        }

        public static bool TraceWarning
        {
            get { return Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceWarning; }
        }

        public static bool TraceInfo
        {
            get { return Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceInfo; }
        }

        public static bool TraceVerbose
        {
            get { return Agilent.SA.MAC.Diagnostics.TraceSwitch.TraceVerbose; }
        }
    }
}
