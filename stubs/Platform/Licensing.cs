// Stand-in for the analyzer platform's licence look-ups (Agilent.SA.LogicalLicenseInterfaces.LicenseUtil):
// the stand-in instrument holds no licences, so every look-up refuses. No key, setting or date changes that.
namespace Agilent.SA.LogicalLicenseInterfaces
{
    /// <summary>The sequence-analyzer licence flavours a measurement may ask for.</summary>
    public enum SequenceAnalyzerType
    {
        BTS6 = 0,
        UE6 = 1,
    }

    public static class LicenseUtil
    {
        /// <summary>Whether the licence feature carries the flag; always false: nothing is licensed.</summary>
        public static bool IsFlagLicensed(string feature, SequenceAnalyzerType flag)
        {
            return false;
        }
    }
}
