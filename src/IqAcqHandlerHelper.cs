/*
 * Picks an IF signal path and oversample ratio for a requested IF bandwidth from per-path
 * capability tables held in hardware data. GetIFCapabilities reads six Hashtables and the
 * arbitrary-sample-rate flag from a HwDataHandler into an IFCapabilities. GetIFSelectionInfo walks
 * those tables in a fixed order for the selection scheme and takes the first path whose "MaxIFBw"
 * is at least the bandwidth. The result carries that path and the reciprocal of the table's
 * "OverSampleRatio", or nulls when automation is off.
 */
using Agilent.Physics;
using Agilent.SA.BackusDsp;
using Agilent.SA.MAC;
using MiscEnums = Agilent.SA.MAC.MiscEnums;

public static class IQAcqHandlerHelper
{
    /// <summary>
    /// Each guarded test needs its table to be non-null, and each table lookup unboxes "MaxIFBw" or
    /// "OverSampleRatio" straight to double, so those entries must be boxed doubles; a missing key
    /// or a boxed int throws. Because the test is &lt;=, a bandwidth equal to a path's limit
    /// selects that path.
    /// </summary>
    public static IFSelectionInfo GetIFSelectionInfo(double ifBw,
        MiscEnums.IFAutomationType ifAutomationType,
        MiscEnums.IFPathSelectionScheme ifPathSelectionScheme, IFCapabilities ifCapabilities)
    {
        // Stays 1.0 only if the scheme matches neither case below; every branch replaces it with 1
        // / the table's "OverSampleRatio", so a stored 1.25 gives 0.8.
        var overSampleRatio = 1.0;
        // With automation None nothing is selected, and the call falls through to the all-null
        // result at the end.
        if (ifAutomationType != MiscEnums.IFAutomationType.None)
        {
            var B10MCapabilities = ifCapabilities.B10MCapabilities;
            var B25MCapabilities = ifCapabilities.B25MCapabilities;
            var B40MCapabilities = ifCapabilities.B40MCapabilities;
            var Capabilities = ifCapabilities.Capabilities;
            var ExtendedCapabilities = ifCapabilities.ExtendedCapabilities;
            var AuxWBCapabilities = ifCapabilities.AuxWBCapabilities;
            var isArbitrarySampleRateEnabled = ifCapabilities.IsArbitrarySampleRateEnabledIn;

            IFTypes? ifPath = null;
            double? overSampleRatioOut = null;
            double? overSampleRatioIn = null;
            // Without arbitrary sample rate the path is fixed to Unified and both ratios stay
            // null.
            if (isArbitrarySampleRateEnabled)
            {
                switch (ifPathSelectionScheme)
                {
                    // Scheme A tries the 10M, 25M and 40M paths first, then the standard and
                    // extended WBDIF tables, and otherwise takes AuxWB without checking its limit.
                    // With example limits 10e6, 25e6 and 40e6 on the three narrow tables, an ifBw
                    // of 30e6 fails 10M and 25M and lands on DIFB40M.
                    case MiscEnums.IFPathSelectionScheme.A:
                        if ((B10MCapabilities != null) && ifBw <= (double)B10MCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.DIFB10M;
                            overSampleRatio = 1.0/(double) B10MCapabilities["OverSampleRatio"];
                        }
                        else if ((B25MCapabilities != null) && ifBw <= (double)B25MCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.DIFB25M;
                            overSampleRatio = 1.0 / (double)B25MCapabilities["OverSampleRatio"];
                        }
                        else if ((B40MCapabilities != null) && ifBw <= (double)B40MCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.DIFB40M;
                            overSampleRatio = 1.0/(double) B40MCapabilities["OverSampleRatio"];
                        }
                        else if ((Capabilities != null) && ifBw <= (double)Capabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.WBDIF;
                            overSampleRatio = 1.0 / (double)Capabilities["OverSampleRatio"];
                        }
                        else if ((ExtendedCapabilities != null) && ifBw <= (double)ExtendedCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.WBDIF;
                            overSampleRatio = 1.0 / (double)ExtendedCapabilities["OverSampleRatio"];
                        }
                        else
                        {
                            ifPath = IFTypes.AuxWBDIF;
                            overSampleRatio = 1.0 / (double)AuxWBCapabilities["OverSampleRatio"];
                        }
                        break;

                    // Scheme B leaves DIFB40M out of the ordered checks and uses it as the
                    // unchecked last resort after AuxWB. With the same example limits, 30e6 goes
                    // to WBDIF or AuxWB if either allows it, and reaches DIFB40M only when neither
                    // does.
                    case MiscEnums.IFPathSelectionScheme.B:
                        if ((B10MCapabilities != null) && ifBw <= (double)B10MCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.DIFB10M;
                            overSampleRatio = 1.0/(double) B10MCapabilities["OverSampleRatio"];
                        }
                        else if ((B25MCapabilities != null) && ifBw <= (double)B25MCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.DIFB25M;
                            overSampleRatio = 1.0 / (double)B25MCapabilities["OverSampleRatio"];
                        }
                        else if ((Capabilities != null) && ifBw <= (double)Capabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.WBDIF;
                            overSampleRatio = 1.0 / (double)Capabilities["OverSampleRatio"];
                        }
                        else if ((ExtendedCapabilities != null) && ifBw <= (double)ExtendedCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.WBDIF;
                            overSampleRatio = 1.0 / (double)ExtendedCapabilities["OverSampleRatio"];
                        }
                        else if ((AuxWBCapabilities != null) && ifBw <= (double)AuxWBCapabilities["MaxIFBw"])
                        {
                            ifPath = IFTypes.AuxWBDIF;
                            overSampleRatio = 1.0 / (double)AuxWBCapabilities["OverSampleRatio"];
                        }
                        else
                        {
                            ifPath = IFTypes.DIFB40M;
                            overSampleRatio = 1.0 / (double)B40MCapabilities["OverSampleRatio"];
                        }
                        break;
                }
                // The input ratio is always set on this path; the output ratio stays null when
                // automation covers only the IF path.
                overSampleRatioIn = overSampleRatio;
                if (ifAutomationType != MiscEnums.IFAutomationType.IFPathOnly)
                    overSampleRatioOut = overSampleRatio;
            }
            else
                ifPath = IFTypes.Unified;

            var ifSelectionInfo = new IFSelectionInfo(ifPath, overSampleRatioIn, overSampleRatioOut);
            return ifSelectionInfo;
        }

        return new IFSelectionInfo(null, null, null);
    }

    /// <summary>
    /// Because of the "as" casts, any variable whose value is not a Hashtable becomes null, and
    /// GetIFSelectionInfo then skips that path in its guarded checks.
    /// </summary>
    public static IFCapabilities GetIFCapabilities(HwDataHandler hwDataHandler)
    {
        var B10MCapabilities = hwDataHandler.Variables["DIFB10MCapabilities"].Value as System.Collections.Hashtable;
        var B25MCapabilities = hwDataHandler.Variables["DIFB25MCapabilities"].Value as System.Collections.Hashtable;
        var B40MCapabilities = hwDataHandler.Variables["DIFB40MCapabilities"].Value as System.Collections.Hashtable;
        var Capabilities = hwDataHandler.Variables["WBDIFCapabilities"].Value as System.Collections.Hashtable;
        var ExtendedCapabilities =
            hwDataHandler.Variables["WBDIFExtendedCapabilities"].Value as System.Collections.Hashtable;
        var AuxWBCapabilities = hwDataHandler.Variables["AuxWBDIFCapabilities"].Value as System.Collections.Hashtable;
        var isArbitrarySampleRateEnabled = hwDataHandler.IsArbitrarySampleRateEnabled();
        // B10M goes last, after the arbitrary-sample-rate flag, rather than first like the other
        // tables.
        return new IFCapabilities(B25MCapabilities, B40MCapabilities, Capabilities, ExtendedCapabilities,
            AuxWBCapabilities, isArbitrarySampleRateEnabled, B10MCapabilities);
    }
} 
