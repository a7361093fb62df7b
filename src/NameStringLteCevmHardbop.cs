/*
 * Holds string constants naming the LTE hardbop settings and results. Most values repeat the names
 * of matching properties on HardbopControlLteHandler, so a key can be paired with a property by
 * its text. The exceptions are noted below.
 */
namespace Agilent.SA.MAC
{
    public class NameStringLteCevmHardbop
    {
        public const string HardbopLteCevm = "HardbopLteCevm"; //read only
        /// <summary>
        /// These constant names begin with Is, but their string values do not.
        /// </summary>
        public const string IsHardbopFPGAImageStoredForDownlink = "HardbopFPGAImageStoredForDownlink"; //read only
        public const string IsHardbopFPGAImageStoredForUplink = "HardbopFPGAImageStoredForUplink"; //read only
        public const string IsHardbopFPGAImageLoaded = "HardbopFPGAImageLoaded"; //read only
        public const string CurrentFPGAImageNumber = "CurrentFPGAImageNumber"; //read only

        /// <summary>
        /// Same names as the diagnostic properties that the handler's Initialize sets.
        /// </summary>
        public const string DiagHardbopNoHW = "DiagHardbopNoHW";
        public const string DiagHardbopOnly = "DiagHardbopOnly";
        public const string DoSaveFileIQRawdata = "DoSaveFileIQRawdata";
        public const string ThresholdToSaveIQRawdata = "ThresholdToSaveIQRawdata";

        public const string HardbopRegInputScale = "HardbopRegInputScale";
        public const string HardbopRegAutoScale = "HardbopRegAutoScale";
        public const string HardbopRegFFTScale = "HardbopRegFFTScale";
        public const string HardbopRegSSSAlign = "HardbopRegSSSAlign";
        public const string HardbopRegRSTracking = "HardbopRegRSTracking";
        public const string HardbopRegEq = "HardbopRegEq";
        public const string HardbopRegEqAdapt = "HardbopRegEqAdapt";
        public const string HardbopRegEqStepSize = "HardbopRegEqStepSize";
        /// <summary>
        /// The handler property holding the output select is named HardbopOutputSelect, which
        /// differs from this value.
        /// </summary>
        public const string HardbopRegOutputSelect = "HardbopRegOutputSelect";

        public const string HardbopReg1 = "HardbopReg1";
        public const string HardbopReg2 = "HardbopReg2";
        public const string HardbopReg3 = "HardbopReg3";
        public const string HardbopReg4 = "HardbopReg4";

        public const string HardbopSSSV0 = "HardbopSSSV0";   
        public const string HardbopSSSV5 = "HardbopSSSV5";
        
        // result for Hardbop LTE
        public const string HardbopSyncCorrIndex = "HardbopSyncCorrIndex";
        public const string HardbopSyncSF0 = "HardbopSyncSF0";
        public const string HardbopSyncIndexDelayCounter = "HardbopSyncIndexDelayCounter";
    }
}
